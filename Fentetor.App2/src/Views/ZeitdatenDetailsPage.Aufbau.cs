/*
 * Builds the time-data details page in code: a bound title, a summary grid of start, end, break
 * and working times, a tappable list of time bookings bound to Zbvm, and a day bar shown when
 * FromAnwesenheitsliste is true. Helpers make labels, place views in grid cells and look up
 * resources.
 */
using Fentetor.App2.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    public partial class ZeitdatenDetailsPage : ContentPage
    {
        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, "Titel");

            Resources.Add("TextVorhanden2VisibleConverter", new Functions.TextVorhanden2VisibleConverter());
            Resources.Add("CollectionVisibleConverter", new Functions.CollectionVisibleConverter());

            var detailLabelStyle = new Style(typeof(Label));
            detailLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
            detailLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = StaticResource("FarbeTextNormal") });
            Resources.Add("ZeitbuchungDetailLabel", detailLabelStyle);

            var content = new StackLayout
            {
                BackgroundColor = (Color)StaticResource("FarbeHintergrundPage"),
                Padding = new Thickness(15, 0, 0, 30)
            };

            content.Children.Add(CreateHeaderLabel("Zusammenfassung"));

            var summaryGrid = new Grid
            {
                Margin = new Thickness(-15, 0, -15, 0),
                Padding = new Thickness(30, 0, 0, 0),
                BackgroundColor = (Color)StaticResource("FarbeHintergrundLabel")
            };
            summaryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            summaryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            summaryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            summaryGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            summaryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            summaryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            AddToGrid(summaryGrid, new Label { Text = Translate("ZeitdatenArbeitsbeginn") }, 0, 0);
            AddToGrid(summaryGrid, CreateBoundLabel("VonText"), 0, 1);
            AddToGrid(summaryGrid, new Label { Text = Translate("ZeitdatenArbeitsende") }, 1, 0);
            AddToGrid(summaryGrid, CreateBoundLabel("BisText"), 1, 1);
            AddToGrid(summaryGrid, new Label { Text = Translate("ZeitdatenPause") }, 2, 0);
            AddToGrid(summaryGrid, CreateBoundLabel("PausenzeitText"), 2, 1);

            var separator = new BoxView { HeightRequest = 1, Color = Color.Black };
            Grid.SetColumnSpan(separator, 2);
            AddToGrid(summaryGrid, separator, 3, 0);

            AddToGrid(summaryGrid, new Label { Text = Translate("ZeitbuchungArbeitszeit") }, 4, 0);
            AddToGrid(summaryGrid, CreateBoundLabel("ArbeitszeitText"), 4, 1);

            var unbezahltCaption = new Label { Text = Translate("ZeitbuchungUnbezahlteArbeitszeit") };
            unbezahltCaption.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("UnbezahlteArbeitszeitText", converter: (IValueConverter)StaticResource("TextVorhanden2VisibleConverter")));
            AddToGrid(summaryGrid, unbezahltCaption, 5, 0);

            var unbezahltValue = CreateBoundLabel("UnbezahlteArbeitszeitText");
            unbezahltValue.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("UnbezahlteArbeitszeitText", converter: (IValueConverter)StaticResource("TextVorhanden2VisibleConverter")));
            AddToGrid(summaryGrid, unbezahltValue, 5, 1);

            content.Children.Add(summaryGrid);

            content.Children.Add(CreateHeaderLabel("Zeitbuchungen"));

            var listView = new ListView
            {
                BackgroundColor = (Color)StaticResource("FarbeHintergrundPage"),
                HasUnevenRows = true,
                Margin = new Thickness(-15, 0, 0, 0)
            };
            listView.SetBinding(ListView.ItemsSourceProperty, "Zbvm");
            listView.ItemTapped += ListView_OnItemTapped;
            listView.ItemTemplate = new DataTemplate(CreateZeitbuchungCell);
            content.Children.Add(listView);

            var tagGrid = new Grid
            {
                BackgroundColor = (Color)StaticResource("FarbeHintergrundLabel"),
                Margin = new Thickness(-15, 0, 0, 0),
                Padding = new Thickness(30, 5, 30, 5)
            };
            tagGrid.SetBinding(VisualElement.IsVisibleProperty, "FromAnwesenheitsliste");
            tagGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            tagGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            tagGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tagGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var minusButton = new ImageButton
            {
                Source = "pfeil_links_weiss.png",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = (Color)StaticResource("FarbeHintergrundButton")
            };
            minusButton.SetBinding(ImageButton.CommandProperty, "MinusCommand");
            Grid.SetColumn(minusButton, 0);
            tagGrid.Children.Add(minusButton);

            var tagLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            };
            tagLabel.SetBinding(Label.TextProperty, "TagStamp");
            Grid.SetColumn(tagLabel, 1);
            tagGrid.Children.Add(tagLabel);

            var plusButton = new ImageButton
            {
                Source = "pfeil_rechts_weiss.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = (Color)StaticResource("FarbeHintergrundButton")
            };
            plusButton.SetBinding(ImageButton.CommandProperty, "PlusCommand");
            Grid.SetColumn(plusButton, 2);
            tagGrid.Children.Add(plusButton);

            content.Children.Add(tagGrid);

            Content = content;
        }

        private Label CreateHeaderLabel(string textKey)
        {
            return new Label
            {
                Text = Translate(textKey),
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = (Color)StaticResource("FarbeHintergrundPage")
            };
        }

        private static Label CreateBoundLabel(string path)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        private static void AddToGrid(Grid grid, View view, int row, int column)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            grid.Children.Add(view);
        }

        /// <summary>
        /// Page resources are checked first, so the converters and style added above are found
        /// there. Other keys, such as the colors, come from Application.Current.Resources.
        /// </summary>
        private object StaticResource(string key)
        {
            return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Each list row gets a new ZeitbuchungZelle that carries this page in parentValues.
        /// </summary>
        private object CreateZeitbuchungCell() => new ZeitbuchungZelle { parentValues = new object[] { this } }.LoadDataTemplate();
    }
}
