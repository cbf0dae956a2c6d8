/*
 * Builds the view cell for one time booking's details as a nine-row, three-column grid. Column 0
 * holds translated captions, column 1 holds values bound to the booking's properties, and an edit
 * image spans every row in column 2. Styles, resources, translations and the font size are all
 * resolved through CreateServiceProvider, which puts the cell's own elements in front of
 * parentValues. parentValues must be set before LoadDataTemplate runs, because
 * CreateServiceProvider reads its Length on every lookup.
 */
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Controls;
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Fentetor.App2.Views
{
	public partial class ZeitdatenDetailsPage : ContentPage
	{
		private sealed partial class ZeitbuchungZelle
		{
			/// <summary>
			/// Outer objects placed after the local elements in every target list, so resource
			/// lookups consider them only after the label, grid and cell.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// Used as the target property when a converter resource is resolved for a Binding,
			/// since a converter is not a bindable property of the element itself.
			/// </summary>
			private static readonly PropertyInfo BindingConverterProperty = typeof(BindingExtension).GetRuntimeProperty("Converter");

			/// <summary>
			/// Each call builds a new, independent cell. The name scope is attached to the cell
			/// before any resource is resolved, because every lookup below receives it.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var cell = new ViewCell();
				var root = new Grid();
				var names = new Xamarin.Forms.Internals.NameScope();
				Xamarin.Forms.Internals.NameScope.SetNameScope(cell, names);

				// The elements are passed innermost first: the grid, then the cell, and then
				// parentValues in CreateServiceProvider.
				root.BackgroundColor = (Color)ProvideResource("FarbeHintergrundLabel", VisualElement.BackgroundColorProperty, names, root, cell);
				root.HorizontalOptions = LayoutOptions.FillAndExpand;
				root.Padding = new Thickness(30, 5, 0, 5);
				root.RowSpacing = 0;
				// Rows 0 to 8 are used below. Adding a row means raising this count and the
				// image's RowSpan further down.
				for (int row = 0; row < 9; row++)
				{
					root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				}
				root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				// The star column takes the width left after the two Auto columns and holds the
				// edit image.
				root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				var labelAuftragsnummer = CreateDetailLabel(0, 0, root, cell, names);
				labelAuftragsnummer.Text = Translate("ZeitbuchungOrdner", names, labelAuftragsnummer, root, cell);
				// The caption and the path control in row 0 both use the same Ordnerpfad binding
				// and converter, so they are shown or hidden together.
				labelAuftragsnummer.SetBinding(VisualElement.IsVisibleProperty, new Binding("Ordnerpfad",
					converter: (IValueConverter)ProvideResource("CollectionVisibleConverter", BindingConverterProperty, names, labelAuftragsnummer, root, cell)));
				root.Children.Add(labelAuftragsnummer);

				// Built directly rather than through CreateDetailLabel, so it gets no
				// ZeitbuchungDetailLabel style.
				var controlAuftragsbezeichnung = new BindableAuftragsStackLayout();
				Grid.SetColumn(controlAuftragsbezeichnung, 1);
				Grid.SetRow(controlAuftragsbezeichnung, 0);
				controlAuftragsbezeichnung.LetzteZeileSchwarz = false;
				controlAuftragsbezeichnung.SetBinding(BindableAuftragsStackLayout.PfadteileProperty, new Binding("Ordnerpfad"));
				// "Medium" is converted through FontSizeConverter with a service provider, so the
				// converter can see the target property and element, just as it would when set
				// from markup.
				controlAuftragsbezeichnung.SetValue(BindableAuftragsStackLayout.FontSizeProperty,
					((IExtendedTypeConverter)new FontSizeConverter()).ConvertFromInvariantString("Medium",
						CreateServiceProvider(BindableAuftragsStackLayout.FontSizeProperty, names, controlAuftragsbezeichnung, root, cell)));
				controlAuftragsbezeichnung.SetBinding(VisualElement.IsVisibleProperty, new Binding("Ordnerpfad",
					converter: (IValueConverter)ProvideResource("CollectionVisibleConverter", BindingConverterProperty, names, controlAuftragsbezeichnung, root, cell)));
				root.Children.Add(controlAuftragsbezeichnung);

				// From here to row 8, each row pairs a translated caption in column 0 with a bound
				// value in column 1.
				var labelAuftrag = CreateDetailLabel(0, 1, root, cell, names);
				labelAuftrag.Text = Translate("LabelAuftrag", names, labelAuftrag, root, cell);
				root.Children.Add(labelAuftrag);

				var controlAuftrag = CreateDetailLabel(1, 1, root, cell, names);
				controlAuftrag.SetBinding(Label.TextProperty, new Binding("Auftragsbezeichnung"));
				root.Children.Add(controlAuftrag);

				var labelLeistung = CreateDetailLabel(0, 2, root, cell, names);
				labelLeistung.Text = Translate("ZeitbuchungLeistung", names, labelLeistung, root, cell);
				root.Children.Add(labelLeistung);

				var controlLeistung = CreateDetailLabel(1, 2, root, cell, names);
				controlLeistung.SetBinding(Label.TextProperty, new Binding("Leistungsbezeichnung"));
				root.Children.Add(controlLeistung);

				var labelBemerkung = CreateDetailLabel(0, 3, root, cell, names);
				labelBemerkung.Text = Translate("ZeitbuchungBemerkung", names, labelBemerkung, root, cell);
				// The caption and the value are both bound to HatBemerkung, so the note row is
				// hidden as a pair.
				labelBemerkung.SetBinding(VisualElement.IsVisibleProperty, new Binding("HatBemerkung"));
				root.Children.Add(labelBemerkung);

				var controlBemerkung = CreateDetailLabel(1, 3, root, cell, names);
				controlBemerkung.SetBinding(Label.TextProperty, new Binding("Bemerkung"));
				controlBemerkung.SetBinding(VisualElement.IsVisibleProperty, new Binding("HatBemerkung"));
				root.Children.Add(controlBemerkung);

				var labelVon = CreateDetailLabel(0, 4, root, cell, names);
				labelVon.Text = Translate("ZeitbuchungVon", names, labelVon, root, cell);
				root.Children.Add(labelVon);

				var controlVon = CreateDetailLabel(1, 4, root, cell, names);
				controlVon.SetBinding(Label.TextProperty, new Binding("Von"));
				root.Children.Add(controlVon);

				var labelBis = CreateDetailLabel(0, 5, root, cell, names);
				labelBis.Text = Translate("ZeitbuchungBis", names, labelBis, root, cell);
				root.Children.Add(labelBis);

				var controlBis = CreateDetailLabel(1, 5, root, cell, names);
				controlBis.SetBinding(Label.TextProperty, new Binding("Bis"));
				root.Children.Add(controlBis);

				var labelDauer = CreateDetailLabel(0, 6, root, cell, names);
				labelDauer.Text = Translate("ZeitdatenDauer", names, labelDauer, root, cell);
				root.Children.Add(labelDauer);

				var controlDauer = CreateDetailLabel(1, 6, root, cell, names);
				controlDauer.SetBinding(Label.TextProperty, new Binding("Dauer"));
				root.Children.Add(controlDauer);

				var labelStandortVon = CreateDetailLabel(0, 7, root, cell, names);
				labelStandortVon.Text = Translate("StandortVon", names, labelStandortVon, root, cell);
				// Rows 7 and 8 (the start and end location) are all tied to PositionAktiv, so both
				// rows hide together.
				labelStandortVon.SetBinding(VisualElement.IsVisibleProperty, new Binding("PositionAktiv"));
				root.Children.Add(labelStandortVon);

				var controlStandortVon = CreateDetailLabel(1, 7, root, cell, names);
				controlStandortVon.SetBinding(Label.TextProperty, new Binding("GpsVon"));
				controlStandortVon.SetBinding(VisualElement.IsVisibleProperty, new Binding("PositionAktiv"));
				root.Children.Add(controlStandortVon);

				var labelStandortBis = CreateDetailLabel(0, 8, root, cell, names);
				labelStandortBis.Text = Translate("StandortBis", names, labelStandortBis, root, cell);
				labelStandortBis.SetBinding(VisualElement.IsVisibleProperty, new Binding("PositionAktiv"));
				root.Children.Add(labelStandortBis);

				var controlStandortBis = CreateDetailLabel(1, 8, root, cell, names);
				controlStandortBis.SetBinding(Label.TextProperty, new Binding("GpsBis"));
				controlStandortBis.SetBinding(VisualElement.IsVisibleProperty, new Binding("PositionAktiv"));
				root.Children.Add(controlStandortBis);

				// Spans all nine rows in column 2 and is centred vertically, so it sits beside the
				// whole block. A fixed 30x30 request keeps its size independent of the image file.
				var buttonBemerkungEditieren = new Image();
				buttonBemerkungEditieren.Margin = new Thickness(0, 0, 5, 0);
				Grid.SetRow(buttonBemerkungEditieren, 0);
				Grid.SetRowSpan(buttonBemerkungEditieren, 9);
				Grid.SetColumn(buttonBemerkungEditieren, 2);
				buttonBemerkungEditieren.Source = ImageSource.FromFile("bemerkung_editieren.png");
				buttonBemerkungEditieren.HorizontalOptions = LayoutOptions.EndAndExpand;
				buttonBemerkungEditieren.VerticalOptions = LayoutOptions.Center;
				buttonBemerkungEditieren.WidthRequest = 30.0;
				buttonBemerkungEditieren.HeightRequest = 30.0;
				buttonBemerkungEditieren.SetBinding(VisualElement.IsVisibleProperty, new Binding("KannBemerkungBearbeiten"));
				root.Children.Add(buttonBemerkungEditieren);

				// The grid becomes the cell's content only after all children have been added, and
				// the cell is returned as object.
				cell.View = root;
				return cell;
			}

			/// <summary>
			/// Places and styles a label but does not add it to the grid, so callers must add it to
			/// root.Children. The style lookup passes the chain label, root, cell.
			/// </summary>
			private Label CreateDetailLabel(int column, int row, Grid root, ViewCell cell, Xamarin.Forms.Internals.INameScope names)
			{
				var label = new Label();
				Grid.SetColumn(label, column);
				Grid.SetRow(label, row);
				label.Style = (Style)ProvideResource("ZeitbuchungDetailLabel", VisualElement.StyleProperty, names, label, root, cell);
				return label;
			}

			/// <summary>
			/// The elements array is passed through unchanged, so the caller lists the target
			/// element first, then its ancestors. The result is cast to string with TextProperty as
			/// the reported target.
			/// </summary>
			private string Translate(string text, Xamarin.Forms.Internals.INameScope names, params object[] elements)
			{
				var extension = new TranslateExtension { Text = text };
				return (string)((IMarkupExtension)extension).ProvideValue(CreateServiceProvider(Label.TextProperty, names, elements));
			}

			/// <summary>
			/// Returns an untyped value, so callers cast it. property may be a BindableProperty or
			/// the PropertyInfo in BindingConverterProperty.
			/// </summary>
			private object ProvideResource(string key, object property, Xamarin.Forms.Internals.INameScope names, params object[] elements)
			{
				var extension = new StaticResourceExtension { Key = key };
				return extension.ProvideValue(CreateServiceProvider(property, names, elements));
			}

			/// <summary>
			/// A new provider is built for each lookup, and all of them share the same
			/// parentValues.
			/// </summary>
			private XamlServiceProvider CreateServiceProvider(object property, Xamarin.Forms.Internals.INameScope names, params object[] elements)
			{
				// For example, elements (label, root, cell) and two parentValues give an array of
				// five: indices 0 to 2 are the elements and 3 to 4 are parentValues.
				var targets = new object[elements.Length + parentValues.Length];
				elements.CopyTo(targets, 0);
				parentValues.CopyTo(targets, elements.Length);

				var valueTarget = new SimpleValueTargetProvider(targets, property, names);
				var serviceProvider = new XamlServiceProvider();
				// One target object serves both interfaces, so value-target and reference lookups
				// see the same element chain.
				serviceProvider.Add(typeof(IProvideValueTarget), valueTarget);
				serviceProvider.Add(typeof(IReferenceProvider), valueTarget);

				// These prefix mappings let type names with prefixes resolve during value
				// provision. Unknown prefixes are not mapped here.
				var namespaces = new XmlNamespaceResolver();
				namespaces.Add("", "http://xamarin.com/schemas/2014/forms");
				namespaces.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
				namespaces.Add("views", "clr-namespace:Fentetor.App2.Views;assembly=Fentetor.App2");
				namespaces.Add("functions", "clr-namespace:Fentetor.App2.Functions;assembly=Fentetor.App2");
				namespaces.Add("controls", "clr-namespace:Fentetor.Apps.Common.Controls;assembly=Fentetor.Apps.Common");
				// Types are resolved against the assembly that contains this class.
				serviceProvider.Add(typeof(IXamlTypeResolver), new XamlTypeResolver(namespaces, typeof(ZeitbuchungZelle).GetTypeInfo().Assembly));
				return serviceProvider;
			}
		}
	}
}
