/*
 * Builds the view tree for one carousel page in code and resolves styles, colors, thicknesses and
 * converters by resource key. LoadZeitbuchungTemplate creates each element, wires its bindings,
 * stacks the elements vertically and wraps them in a ScrollView. FindResource supplies every keyed
 * resource, checking the page's own dictionary before the application's. Bindings without an
 * explicit source resolve against the per-page context, while those that name CarouselViewControl
 * as source or converter parameter read state shared by all pages.
 */
namespace Fentetor.App2.Views
{
	using Fentetor.App2.Controls;
	using Fentetor.App2.Functions;
	using Fentetor.App2.ViewModels;
	using Fentetor.Apps.Common;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	public partial class KolonneZeitbuchungPage : ContentPage
	{
		/// <summary>
		/// Builds one carousel page: order/service picker, extra-info block, info box and employee
		/// tiles. The bindings expect a per-page context exposing ZbVm and MitarbeiterKachelViewModels,
		/// while page-wide state is read from CarouselViewControl's BindingContext.
		/// </summary>
		private object LoadZeitbuchungTemplate()
		{
			var auswahlControl = new AuftragLeistungAuswahlControl();
			// The picker gets ZbVm as its own context, so the two bindings that follow resolve
			// against ZbVm's order tree and service list.
			auswahlControl.SetBinding(BindableObject.BindingContextProperty, "ZbVm");
			auswahlControl.SetBinding(AuftragLeistungAuswahlControl.AuftragBaumViewModelProperty, "AuftragsbaumViewModel");
			auswahlControl.SetBinding(AuftragLeistungAuswahlControl.LeistungListViewModelProperty, "LeistungAuswahlViewModel");

			var zusatzinfoTitelLabel = new Label
			{
				Text = Translate("ZeitbuchungZusatzinformationen"),
				Style = FindResource<Style>("LabelTitelGrossStyle"),
				VerticalTextAlignment = TextAlignment.Center
			};
			// The converter receives the whole per-page context through the "." path and the
			// carousel control as its parameter, so visibility can depend on both. The grid below
			// uses the same converter and parameter, so the title and the block appear and
			// disappear together.
			zusatzinfoTitelLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding(".", converter: FindResource<IValueConverter>("TeamZusatzinfos2IsVisibleConverter"), converterParameter: CarouselViewControl));

			var zusatzinfoGrid = new Grid
			{
				BackgroundColor = FindResource<Color>("FarbeHintergrundLabel"),
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto }
				}
			};
			zusatzinfoGrid.SetBinding(VisualElement.IsVisibleProperty,
				new Binding(".", converter: FindResource<IValueConverter>("TeamZusatzinfos2IsVisibleConverter"), converterParameter: CarouselViewControl));

			var bearbeitenTap = new TapGestureRecognizer();
			// The command is read from the carousel's context, so one command serves every page.
			// The "." parameter binding hands it the per-page context, which tells it which page
			// was tapped.
			bearbeitenTap.SetBinding(TapGestureRecognizer.CommandProperty,
				new Binding("BindingContext.ZusatzinformationenBearbeitenCommand", source: CarouselViewControl));
			bearbeitenTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
			// Because the recognizer sits on the grid, a tap anywhere in the block fires it,
			// including on the arrow image.
			zusatzinfoGrid.GestureRecognizers.Add(bearbeitenTap);

			var ausserHausTitelLabel = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = FindResource<Style>("LabelInfoStyle"),
				Text = Translate("AusserHaus")
			};
			// Each info row puts its title in Auto column 0 and its value in star column 1, so the
			// value takes the remaining width. Row 0 holds the out-of-house pair, row 1 the
			// kilometers and row 2 the remark.
			Grid.SetRow(ausserHausTitelLabel, 0);
			Grid.SetColumn(ausserHausTitelLabel, 0);
			ausserHausTitelLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding(".", converter: FindResource<IValueConverter>("GebuchteLeistung2ZeigeAusserHausConverter"), converterParameter: CarouselViewControl));
			zusatzinfoGrid.Children.Add(ausserHausTitelLabel);

			var ausserHausWertLabel = new Label
			{
				Style = FindResource<Style>("LabelInfoStyle")
			};
			Grid.SetRow(ausserHausWertLabel, 0);
			Grid.SetColumn(ausserHausWertLabel, 1);
			// Title and value share the converter and parameter, so they are shown or hidden as a
			// pair.
			ausserHausWertLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding(".", converter: FindResource<IValueConverter>("GebuchteLeistung2ZeigeAusserHausConverter"), converterParameter: CarouselViewControl));
			// AusserHaus is read from the per-page context, not from ZbVm, and the converter turns
			// the boolean into display text.
			ausserHausWertLabel.SetBinding(Label.TextProperty,
				new Binding("AusserHaus", converter: FindResource<IValueConverter>("Bool2JaNeinStringConverter")));
			zusatzinfoGrid.Children.Add(ausserHausWertLabel);

			var kilometerTitelLabel = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = FindResource<Style>("LabelInfoStyle"),
				Text = Translate("GefahreneKilometer")
			};
			Grid.SetRow(kilometerTitelLabel, 1);
			Grid.SetColumn(kilometerTitelLabel, 0);
			kilometerTitelLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding(".", converter: FindResource<IValueConverter>("GebuchteLeistung2ZeigeKilometerConverter"), converterParameter: CarouselViewControl));
			zusatzinfoGrid.Children.Add(kilometerTitelLabel);

			var kilometerWertLabel = new Label
			{
				Style = FindResource<Style>("LabelInfoStyle")
			};
			Grid.SetRow(kilometerWertLabel, 1);
			Grid.SetColumn(kilometerWertLabel, 1);
			kilometerWertLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding(".", converter: FindResource<IValueConverter>("GebuchteLeistung2ZeigeKilometerConverter"), converterParameter: CarouselViewControl));
			// No converter is set, so the bound value is shown using the binding's default
			// conversion to text.
			kilometerWertLabel.SetBinding(Label.TextProperty, "GefahreneKilometer");
			zusatzinfoGrid.Children.Add(kilometerWertLabel);

			var bemerkungTitelLabel = new Label
			{
				Text = Translate("Bemerkung"),
				Style = FindResource<Style>("LabelInfoStyle")
			};
			Grid.SetRow(bemerkungTitelLabel, 2);
			Grid.SetColumn(bemerkungTitelLabel, 0);
			// Unlike the other rows, the remark row's visibility comes only from a carousel-wide
			// flag, so it is the same on every page.
			bemerkungTitelLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("BindingContext.BemerkungsFeldAnzeigen", source: CarouselViewControl));
			zusatzinfoGrid.Children.Add(bemerkungTitelLabel);

			var bemerkungWertLabel = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = FindResource<Style>("LabelInfoStyle"),
				LineBreakMode = LineBreakMode.TailTruncation
			};
			Grid.SetRow(bemerkungWertLabel, 2);
			Grid.SetColumn(bemerkungWertLabel, 1);
			bemerkungWertLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("BindingContext.BemerkungsFeldAnzeigen", source: CarouselViewControl));
			// Tail truncation keeps a long remark to a single cut-off line instead of letting it
			// grow the block.
			bemerkungWertLabel.SetBinding(Label.TextProperty,
				new Binding("Bemerkung", converter: FindResource<IValueConverter>("BemerkungstextvorhandenConverter")));
			zusatzinfoGrid.Children.Add(bemerkungWertLabel);

			var pfeilImage = new Image
			{
				Source = "pfeil_rechts",
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 20d,
				HeightRequest = 20d,
				Margin = FindResource<Thickness>("LabelDatenThickness")
			};
			Grid.SetRow(pfeilImage, 0);
			Grid.SetColumn(pfeilImage, 2);
			// Spanning rows 0 through 2 lets the arrow sit beside all three info rows in the Auto
			// column.
			Grid.SetRowSpan(pfeilImage, 3);
			zusatzinfoGrid.Children.Add(pfeilImage);

			var laeuftSeitLabel = new Label
			{
				Style = FindResource<Style>("InfoBoxLabel")
			};
			// Text and visibility both read ZbVm.ZeitstempelBuchung. The text converter's output
			// is seen only when the bool converter marks the label visible.
			laeuftSeitLabel.SetBinding(Label.TextProperty,
				new Binding("ZbVm.ZeitstempelBuchung", converter: FindResource<IValueConverter>("ZonedDatetime2LaeuftSeitUhrzeitConverter")));
			laeuftSeitLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("ZbVm.ZeitstempelBuchung", converter: FindResource<IValueConverter>("ZonedDatetime2BoolConverter")));

			var standortLabel = new Label
			{
				Style = FindResource<Style>("InfoBoxLabel")
			};
			// Both visibility and text come from the carousel's context, so the location line is
			// identical on every page.
			standortLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("BindingContext.PositionAktiv", source: CarouselViewControl));
			standortLabel.SetBinding(Label.TextProperty,
				new Binding("BindingContext.StandortText", source: CarouselViewControl));

			// This label has no bindings, so it is always visible with fixed translated text.
			var erklaerLabel = new Label
			{
				Text = Translate("KolonneZeitbuchungErklaerText"),
				Style = FindResource<Style>("InfoBoxLabel")
			};

			var infoBox = new StackLayout
			{
				BackgroundColor = FindResource<Color>("FarbeHintergrundInfoBox"),
				Orientation = StackOrientation.Vertical,
				Padding = FindResource<Thickness>("infoboxPadding"),
				Children = { laeuftSeitLabel, standortLabel, erklaerLabel }
			};

			// Tiles are laid out four per row, one per item in the per-page
			// MitarbeiterKachelViewModels, each built from MitarbeiterKachelTemplate.
			var mitarbeiterLayout = new ColumnStackLayout();
			mitarbeiterLayout.SetValue(ColumnStackLayout.ColumnCountProperty, 4);
			mitarbeiterLayout.SetValue(ColumnStackLayout.CollapsedRowCountProperty, 0);
			mitarbeiterLayout.SetBinding(ColumnStackLayout.ItemsSourceProperty, "MitarbeiterKachelViewModels");
			mitarbeiterLayout.SetValue(ColumnStackLayout.ItemDataTemplateProperty, MitarbeiterKachelTemplate);

			// The order of these children is the top-to-bottom order on screen.
			var content = new StackLayout
			{
				Children =
				{
					auswahlControl,
					zusatzinfoTitelLabel,
					zusatzinfoGrid,
					infoBox,
					mitarbeiterLayout
				}
			};

			// The ScrollView lets a page whose tiles exceed the screen height be scrolled.
			return new ScrollView { Content = content };
		}

		private T FindResource<T>(string key)
		{
			// Page resources take precedence over application resources with the same key. The
			// casts throw if the stored value is not of type T, and the application lookup fails
			// if neither dictionary holds the key.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return (T)value;
			return (T)Application.Current.Resources[key];
		}
	}
}
