/*
 * Builds in code the visual for one material booking row in the tablet layout. The result is a
 * SwipeView whose content is a thin separator line above a two-row grid, with a delete item
 * revealed by swiping. Styles, colours and converters come from the first Page in parentValues,
 * falling back to the application's resources. Commands bind through the CollectionView's
 * BindingContext, while every data binding resolves against the row's own item. Each call to
 * LoadDataTemplate creates a new, independent set of views.
 */
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Fentetor.App2.Models;
using Fentetor.App2.Functions;
using Fentetor.DatabaseLayer.SQLite.DBSchema;
using Fentetor.DatabaseLayer.Common;

namespace Fentetor.App2.Views
{
    partial class MaterialbuchungenListPage
    {
        private sealed partial class TabletZeile
        {
            /// <summary>
            /// Must be set before LoadDataTemplate runs, because the method reads it first. The
            /// only thing taken from it is the first Page it contains, if any.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Returns one new SwipeView per call, so rows never share view instances.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Only the first Page found is used. If the array holds no Page, page is null and
                // every lookup goes to the application resources.
                var page = parentValues.OfType<Page>().FirstOrDefault();

                // Local lookup that tries the page's own resources first and otherwise indexes
                // Application.Current.Resources. The callers cast the result directly, so each key
                // must map to a value of the cast type.
                object Resource(string key) =>
                    page != null && page.Resources.TryGetValue(key, out var value)
                        ? value
                        : Application.Current.Resources[key];

                // Gives the command bindings a source whose BindingContext holds the commands,
                // since the row's own BindingContext is the booking item. When page is null this
                // is null too, and the bindings get no explicit source.
                var collectionView = page?.FindByName<Element>("CollectionView");

                // Loeschen
                var loeschenItem = new SwipeItem
                {
                    IconImageSource = "button_muelleimer.png",
                    BackgroundColor = (Color)Resource("FarbeSwipeLoeschen")
                };
                // The command path runs through the CollectionView's BindingContext, not the
                // row's.
                loeschenItem.SetBinding(
                    MenuItem.CommandProperty,
                    new Binding("BindingContext.LoeschenCommand", source: collectionView)
                );
                // The "." path passes the row's own item as the parameter, so the delete command
                // knows which booking to act on.
                loeschenItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                // The delete item's visibility depends on IstUebertragen, passed through the
                // NegateBoolConverter resource.
                loeschenItem.SetBinding(
                    SwipeItem.IsVisibleProperty,
                    "IstUebertragen",
                    converter: (IValueConverter)Resource("NegateBoolConverter")
                );

                // Uses the same pattern as the delete item. The command comes from the
                // CollectionView's BindingContext and the parameter is the row's item.
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.BearbeitenCommand", source: collectionView)
                );
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                // Trennlinie
                var trennlinie = new StackLayout
                {
                    HeightRequest = 1,
                    BackgroundColor = Color.Black
                };

                // The width of the price column is bound per item to PreisColumnLength, so each
                // row's item decides how much room the prices get.
                var preisColumn = new ColumnDefinition();
                preisColumn.SetBinding(ColumnDefinition.WidthProperty, "PreisColumnLength");

                // Inhalt
                var grid = new Grid
                {
                    Margin = (Thickness)Resource("ListCellPadding"),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }, // Icons
                        new RowDefinition { Height = GridLength.Auto }  // Artikelnummer + Preise
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 10 },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                        preisColumn
                    }
                };

                // Icon Uebertragen
                var iconUebertragen = new Image
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Start
                };
                // The icon stays in the default row 0 and column 0 but spans both rows, so it sits
                // beside the name and the article number.
                Grid.SetRowSpan(iconUebertragen, 2);
                iconUebertragen.SetBinding(
                    Image.SourceProperty,
                    "IstUebertragen",
                    converter: (IValueConverter)Resource("Uebertragen2IconConverter")
                );
                grid.Children.Add(iconUebertragen);

                // Menge
                var mengeLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)Resource("labelInfoStyle")
                };
                Grid.SetRow(mengeLabel, 0);
                Grid.SetColumn(mengeLabel, 1);
                // The quantity spans both rows of column 1. Columns 1 and 2 share the width left
                // after the 10-unit column and the price column in a 1:5 ratio. For example, 600
                // units left over gives 100 to the quantity and 500 to the text.
                Grid.SetRowSpan(mengeLabel, 2);
                mengeLabel.SetBinding(Label.TextProperty, "MengeEinheit");
                grid.Children.Add(mengeLabel);

                // Materialkurztext
                var materialLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    LineBreakMode = LineBreakMode.MiddleTruncation,
                    FontAttributes = FontAttributes.Bold,
                    Style = (Style)Resource("labelInfoStyle")
                };
                Grid.SetRow(materialLabel, 0);
                Grid.SetColumn(materialLabel, 2);
                materialLabel.SetBinding(Label.TextProperty, "Materialbezeichnung");
                grid.Children.Add(materialLabel);

                // Artikelnummer
                var artikelnummerLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    LineBreakMode = LineBreakMode.MiddleTruncation,
                    Style = (Style)Resource("labelInfoStyle")
                };
                Grid.SetRow(artikelnummerLabel, 1);
                Grid.SetColumn(artikelnummerLabel, 2);
                artikelnummerLabel.SetBinding(Label.TextProperty, "Artikelnummer");
                grid.Children.Add(artikelnummerLabel);

                // GesamtPreis
                var gesamtPreisLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                    Style = (Style)Resource("labelInfoStyle")
                };
                Grid.SetRow(gesamtPreisLabel, 0);
                Grid.SetColumn(gesamtPreisLabel, 3);
                // The total price is hidden unless HatVerkaufspreis is true. The price stack below
                // uses the same binding.
                gesamtPreisLabel.SetBinding(VisualElement.IsVisibleProperty, "HatVerkaufspreis");
                // The "c" format renders the number as currency in the current culture.
                gesamtPreisLabel.SetBinding(Label.TextProperty, "GesamtPreis", stringFormat: "{0:c}");
                grid.Children.Add(gesamtPreisLabel);

                // Einzelpreis + Rabatt
                var preise = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(preise, 1);
                Grid.SetColumn(preise, 3);
                // Hiding the whole stack hides the unit price, the separator and the discount
                // together.
                preise.SetBinding(VisualElement.IsVisibleProperty, "HatVerkaufspreis");

                var einzelpreisLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = (Color)Resource("FarbeTextNormal")
                };
                einzelpreisLabel.SetBinding(Label.TextProperty, "Einzelpreis", stringFormat: "{0:c}");
                preise.Children.Add(einzelpreisLabel);

                var trennzeichenLabel = new Label
                {
                    Text = "|",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = (Color)Resource("FarbeTextNormal")
                };
                // Uses the same path and converter as rabattLabel, so the "|" appears only when
                // the discount label does.
                trennzeichenLabel.SetBinding(
                    VisualElement.IsVisibleProperty,
                    "RabattInProzent",
                    converter: (IValueConverter)Resource("RabattEingegeben2VisibleConverter")
                );
                preise.Children.Add(trennzeichenLabel);

                var rabattLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = (Color)Resource("FarbeTextNormal")
                };
                // Wraps the value as a negative percentage. For example, a RabattInProzent of 10
                // displays as "-10%".
                rabattLabel.SetBinding(Label.TextProperty, "RabattInProzent", stringFormat: "-{0}%");
                rabattLabel.SetBinding(
                    VisualElement.IsVisibleProperty,
                    "RabattInProzent",
                    converter: (IValueConverter)Resource("RabattEingegeben2VisibleConverter")
                );
                preise.Children.Add(rabattLabel);

                grid.Children.Add(preise);

                // Spacing 0 keeps the separator flush against the grid. The white background fills
                // the row behind the grid.
                var inhalt = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.White
                };
                // Attaching the tap to the outer stack makes a tap anywhere on the row content
                // trigger the edit command.
                inhalt.GestureRecognizers.Add(tapGestureRecognizer);
                // Adding the separator first places it above each row's grid.
                inhalt.Children.Add(trennlinie);
                inhalt.Children.Add(grid);

                // RightItems holds only the delete item, which is shown by swiping from the right
                // side of the row.
                return new SwipeView
                {
                    RightItems = new SwipeItems { loeschenItem },
                    Content = inhalt
                };
            }
        }
    }
}
