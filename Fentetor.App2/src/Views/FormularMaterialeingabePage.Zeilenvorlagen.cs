/*
 * Builds the row views of the material list in code: one layout for tablets and one for phones.
 * Each binds its labels to the properties of the row's item and sends swipe-delete and tap-edit to
 * commands on the binding context of MaterialCollection. Both builders fetch colors, styles and a
 * converter through GetStaticResource, which looks in the page's resources before the
 * application's. Each call returns a new view tree: a swipe view holding the row content, with a
 * one-unit black divider stacked beneath it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Fentetor.App2.Functions;
using Fentetor.BusinessLayer;
using Fentetor.Apps.Common;
using NodaTime;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormularMaterialeingabePage : ContentPage
    {
        /// <summary>
        /// The phone row has no layout of its own here; it is exactly the view built by
        /// CreateMaterialItemView.
        /// </summary>
        private object LoadPhoneDataTemplate() => CreateMaterialItemView();

        // Tablet row: the item template of FormularMaterialeingabePage.xaml (kept out of the build).
        private object LoadTabletDataTemplate()
        {
            // Resources are resolved once per call and shared by every label built below. A
            // missing key or a wrong resource type throws here, before any view exists.
            double smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            Color normalTextColor = GetStaticResource<Color>("FarbeTextNormal");
            Style infoStyle = GetStaticResource<Style>("LabelInfoStyle");
            IValueConverter discountVisibleConverter = GetStaticResource<IValueConverter>("RabattEingegeben2VisibleConverter");

            var deleteItem = new SwipeItem { IconImageSource = "button_muelleimer.png", BackgroundColor = GetStaticResource<Color>("FarbeSwipeLoeschen") };
            // The binding source is MaterialCollection, so the path resolves DeleteCommand on that
            // control's binding context rather than on the row item, which is the cell's own
            // binding context.
            deleteItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.DeleteCommand", source: MaterialCollection));
            // The path "." passes the row's item itself as the parameter, so the command knows
            // which entry was swiped.
            deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

            var tapGesture = new TapGestureRecognizer();
            // Same pattern as the delete item: the command comes from MaterialCollection's binding
            // context and the parameter is the tapped row's item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditCommand", source: MaterialCollection));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var priceColumn = new ColumnDefinition();
            // The price column's width comes from PreisColumnLength on the collection's binding
            // context, so one value sizes this column in every tablet row.
            priceColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.PreisColumnLength", source: MaterialCollection));
            // Column 0 is a fixed 35 units. The 3-star and 8-star columns split the star space
            // 3:8, and they share it with the price column if its bound width is also a star
            // value.
            var grid = new Grid
            {
                RowSpacing = 1,
                Margin = GetStaticResource<Thickness>("ListCellPadding"),
                BackgroundColor = GetStaticResource<Color>("FarbeHintergrundLabel"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 35 },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                    priceColumn
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Local helper for the labels that share LabelInfoStyle; the price-row labels below
            // are built by hand because they use the small font and normal text color instead.
            Label BoundLabel(string path, string stringFormat = null)
            {
                var label = new Label { Style = infoStyle };
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                return label;
            }

            var positionLabel = BoundLabel("PosNr");
            positionLabel.HorizontalOptions = LayoutOptions.Center;
            // This overload takes left, right, top and bottom, with right and bottom exclusive, so
            // 0,1,0,2 places the label in column 0 spanning rows 0 and 1.
            grid.Children.Add(positionLabel, 0, 1, 0, 2);

            var unitQuantityLabel = BoundLabel("EinheitMenge");
            unitQuantityLabel.HorizontalOptions = LayoutOptions.Center;
            unitQuantityLabel.HorizontalTextAlignment = TextAlignment.Center;
            // Same span in column 1, so the unit and quantity stay vertically beside both the name
            // and the long text.
            grid.Children.Add(unitQuantityLabel, 1, 2, 0, 2);

            var nameLabel = BoundLabel("Bezeichnung");
            nameLabel.HorizontalOptions = LayoutOptions.Fill;
            nameLabel.LineBreakMode = LineBreakMode.MiddleTruncation;
            nameLabel.FontAttributes = FontAttributes.Bold;
            // This overload takes column then row: name in column 2 row 0, long text beneath it in
            // column 2 row 1.
            grid.Children.Add(nameLabel, 2, 0);

            var longTextLabel = BoundLabel("Langtext");
            longTextLabel.HorizontalOptions = LayoutOptions.Fill;
            longTextLabel.FontSize = smallFontSize;
            longTextLabel.LineBreakMode = LineBreakMode.MiddleTruncation;
            grid.Children.Add(longTextLabel, 2, 1);

            // "{0:c}" formats the total as currency in the current culture.
            var totalPriceLabel = BoundLabel("GesamtPreis", "{0:c}");
            totalPriceLabel.HorizontalOptions = LayoutOptions.Center;
            totalPriceLabel.FontAttributes = FontAttributes.Bold;
            grid.Children.Add(totalPriceLabel, 3, 0);

            var priceLabel = new Label { FontSize = smallFontSize, TextColor = normalTextColor };
            priceLabel.SetBinding(Label.TextProperty, new Binding("Preis", stringFormat: "{0:c}"));
            var separatorLabel = new Label { Text = "|", FontSize = smallFontSize, TextColor = normalTextColor };
            // The separator and the discount share the same converter on RabattInProzent, so both
            // show or hide together and the unit price never has a dangling "|".
            separatorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("RabattInProzent", converter: discountVisibleConverter));
            var discountLabel = new Label { FontSize = smallFontSize, TextColor = normalTextColor };
            // With RabattInProzent equal to 10 this shows "-10%".
            discountLabel.SetBinding(Label.TextProperty, new Binding("RabattInProzent", stringFormat: "-{0}%"));
            discountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("RabattInProzent", converter: discountVisibleConverter));
            var priceLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children = { priceLabel, separatorLabel, discountLabel }
            };
            // Unit price and discount sit under the bold total in the price column, row 1.
            grid.Children.Add(priceLayout, 3, 1);

            var contentLayout = new StackLayout { Children = { grid } };
            // The tap recognizer is on the content inside the swipe view, so tapping anywhere on
            // the row fires the edit command.
            contentLayout.GestureRecognizers.Add(tapGesture);

            // Spacing 0 keeps the one-unit black divider directly under the swipe view with no
            // gap.
            return new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new SwipeView { RightItems = new SwipeItems { deleteItem }, Content = contentLayout },
                    new StackLayout { HeightRequest = 1, BackgroundColor = Color.Black }
                }
            };
        }

        // Item layout of the material list; swipe deletes, tap edits the entry.
        private View CreateMaterialItemView()
        {
            // Same resource lookups as the tablet builder; the phone layout does not use
            // LabelInfoStyle.
            double smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            Color normalTextColor = GetStaticResource<Color>("FarbeTextNormal");
            // This one converter drives visibility for the total, the unit price, the separator
            // and the discount further down.
            IValueConverter discountVisibleConverter = GetStaticResource<IValueConverter>("RabattEingegeben2VisibleConverter");

            var rootLayout = new StackLayout { Spacing = 0 };

            var deleteItem = new SwipeItem
            {
                IconImageSource = ImageSource.FromFile("button_muelleimer.png")
            };
            // Delete and edit wiring matches the tablet row: commands from MaterialCollection's
            // binding context, parameter the row's item.
            deleteItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.DeleteCommand", source: MaterialCollection));
            deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            deleteItem.BackgroundColor = GetStaticResource<Color>("FarbeSwipeLoeschen");

            var swipeView = new SwipeView
            {
                RightItems = new SwipeItems { deleteItem }
            };

            var contentLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Spacing = 0
            };

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditCommand", source: MaterialCollection));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            contentLayout.GestureRecognizers.Add(tapGesture);

            // Columns split 0.7:3:10 of 13.7 star units, giving the position about 5%, the unit
            // and quantity about 22% and the texts and prices about 73% of the width.
            var grid = new Grid
            {
                Margin = GetStaticResource<Thickness>("ListCellPadding"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var positionLabel = new Label { HorizontalOptions = LayoutOptions.Start };
            Grid.SetRow(positionLabel, 0);
            Grid.SetColumn(positionLabel, 0);
            // The span of 2 covers rows 0 and 1 only, so row 2 in column 0 stays empty beside the
            // prices.
            Grid.SetRowSpan(positionLabel, 2);
            positionLabel.SetBinding(Label.TextProperty, new Binding("PosNr"));
            grid.Children.Add(positionLabel);

            var unitQuantityLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetRow(unitQuantityLabel, 0);
            Grid.SetColumn(unitQuantityLabel, 1);
            Grid.SetRowSpan(unitQuantityLabel, 2);
            unitQuantityLabel.SetBinding(Label.TextProperty, new Binding("EinheitMenge"));
            grid.Children.Add(unitQuantityLabel);

            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Fill,
                LineBreakMode = LineBreakMode.MiddleTruncation,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, new Binding("Bezeichnung"));
            grid.Children.Add(nameLabel);

            var longTextLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Fill,
                FontSize = smallFontSize,
                LineBreakMode = LineBreakMode.MiddleTruncation
            };
            Grid.SetRow(longTextLabel, 1);
            Grid.SetColumn(longTextLabel, 2);
            longTextLabel.SetBinding(Label.TextProperty, new Binding("Langtext"));
            grid.Children.Add(longTextLabel);

            // On phones the prices take a third row under the long text in the wide column, where
            // the tablet uses a separate price column.
            var priceLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(priceLayout, 2);
            Grid.SetColumn(priceLayout, 2);

            var totalPriceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = smallFontSize
            };
            totalPriceLabel.SetBinding(Label.TextProperty, new Binding("GesamtPreis", stringFormat: "{0:c}"));
            // The total's visibility follows Preis, not GesamtPreis, through the same converter,
            // so the total and unit price show or hide together.
            totalPriceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Preis", converter: discountVisibleConverter));
            priceLayout.Children.Add(totalPriceLabel);

            var priceLabel = new Label();
            priceLabel.SetBinding(Label.TextProperty, new Binding("Preis", stringFormat: "{0:c}"));
            priceLabel.FontSize = smallFontSize;
            priceLabel.TextColor = normalTextColor;
            // The unit price shares the total's visibility binding on Preis.
            priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Preis", converter: discountVisibleConverter));
            priceLayout.Children.Add(priceLabel);

            var separatorLabel = new Label
            {
                Text = "|",
                FontSize = smallFontSize,
                TextColor = normalTextColor
            };
            // Separator and discount follow RabattInProzent, as in the tablet row.
            separatorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("RabattInProzent", converter: discountVisibleConverter));
            priceLayout.Children.Add(separatorLabel);

            var discountLabel = new Label();
            // Formats the percentage as a negative figure, for example 15 becomes "-15%".
            discountLabel.SetBinding(Label.TextProperty, new Binding("RabattInProzent", stringFormat: "-{0}%"));
            discountLabel.FontSize = smallFontSize;
            discountLabel.TextColor = normalTextColor;
            discountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("RabattInProzent", converter: discountVisibleConverter));
            priceLayout.Children.Add(discountLabel);

            // A blank label in the small font stays visible at the end of the price row. When the
            // converter hides the other four labels, the row still keeps the height of one small
            // line.
            var spacerLabel = new Label
            {
                Text = " ",
                FontSize = smallFontSize
            };
            priceLayout.Children.Add(spacerLabel);

            grid.Children.Add(priceLayout);
            contentLayout.Children.Add(grid);
            // The views nest inward to outward: grid in content, content in swipe view, swipe view
            // in the root before the divider, so the divider lands below the row.
            swipeView.Content = contentLayout;
            rootLayout.Children.Add(swipeView);

            // A one-unit-high black StackLayout is the divider line between rows.
            var divider = new StackLayout
            {
                HeightRequest = 1,
                BackgroundColor = Color.Black
            };
            rootLayout.Children.Add(divider);

            return rootLayout;
        }

        /// <summary>
        /// Looks up a resource by key and casts it to T. A value of the wrong type throws
        /// InvalidCastException; for value types such as Color or Thickness, unboxing needs the
        /// exact stored type.
        /// </summary>
        private T GetStaticResource<T>(string key)
        {
            // The page's own dictionary is tried first, so a page resource overrides an
            // application resource with the same key.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (T)value;
            // Falls back to the application dictionary, whose indexer throws when the key exists
            // in neither place.
            return (T)Application.Current.Resources[key];
        }
    }
}
