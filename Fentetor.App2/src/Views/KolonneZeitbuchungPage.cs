/*
 * Builds the time-booking page in code: registers converters and an info-box label style, adds
 * toolbar items, binds a new KolonneZeitbuchungViewModel, and places a carousel of Teams above a
 * button bound to ZeitBuchenCommand.
 */
using CarouselView.FormsPlugin.Abstractions;
using Fentetor.App2.Controls;
using Fentetor.App2.Functions;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using NodaTime;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    public partial class KolonneZeitbuchungPage : ContentPage
    {
        private ToolbarItem KolonneListe;
        private ToolbarItem KolonnePlus;
        private CarouselViewControl CarouselViewControl;
        private Button BuchenBt;

        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.MergedDictionaries.Add(new FentetorStyleXaml());
            resources.Add("ZonedDatetime2LaeuftSeitUhrzeitConverter", new ZonedDatetime2LaeuftSeitUhrzeitConverter());
            resources.Add("ZonedDatetime2BoolConverter", new ZonedDatetime2BoolConverter());
            resources.Add("BemerkungstextvorhandenConverter", new BemerkungstextvorhandenConverter());
            resources.Add("Bool2JaNeinStringConverter", new Bool2JaNeinStringConverter());
            resources.Add("GebuchteLeistung2ZeigeAusserHausConverter", new GebuchteLeistung2ZeigeAusserHausConverter());
            resources.Add("GebuchteLeistung2ZeigeKilometerConverter", new GebuchteLeistung2ZeigeKilometerConverter());
            resources.Add("TeamZusatzinfos2IsVisibleConverter", new TeamZusatzinfos2IsVisibleConverter());

            var infoBoxLabel = new Style(typeof(Label));
            infoBoxLabel.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            infoBoxLabel.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            infoBoxLabel.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            infoBoxLabel.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            infoBoxLabel.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = LookupResource("FarbeHintergrundInfoBox") });
            infoBoxLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            infoBoxLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = LookupResource("FontSizeKlein") });
            resources.Add("InfoBoxLabel", infoBoxLabel);

            Title = Translate("MenueZeitbuchung");
            BackgroundColor = (Color)LookupResource("FarbeHintergrundPage");

            KolonneListe = new ToolbarItem { IconImageSource = "kolonne_liste.png", StyleId = "KolonneListe" };
            KolonneListe.Clicked += SwitchAnsicht;
            ToolbarItems.Add(KolonneListe);

            KolonnePlus = new ToolbarItem { IconImageSource = "plus.png", StyleId = "KolonnePlus" };
            KolonnePlus.Clicked += TeamHinzufuegen_OnClicked;
            ToolbarItems.Add(KolonnePlus);

            var mitarbeiterHinzufuegen = new ToolbarItem { IconImageSource = "button_mitarbeiter_hinzufuegen.png" };
            mitarbeiterHinzufuegen.Clicked += MitarbeiterHinzufuegenButton_OnClicked;
            ToolbarItems.Add(mitarbeiterHinzufuegen);

            var feierabend = new ToolbarItem { IconImageSource = "menue_feierabend.png" };
            feierabend.Clicked += FeierabendButton_OnClicked;
            ToolbarItems.Add(feierabend);

            BindingContext = new KolonneZeitbuchungViewModel();

            var teamGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            CarouselViewControl = new CarouselViewControl
            {
                StyleId = "CarouselViewControl",
                Orientation = CarouselViewOrientation.Horizontal,
                Position = 0,
                InterPageSpacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IndicatorsShape = IndicatorsShape.Square,
                CurrentPageIndicatorTintColor = Color.Black,
                ShowArrows = true,
                ItemTemplate = new DataTemplate(LoadZeitbuchungTemplate)
            };
            Grid.SetRow(CarouselViewControl, 0);
            CarouselViewControl.SetBinding(CarouselViewControl.ItemsSourceProperty, "Teams");
            CarouselViewControl.SetBinding(CarouselViewControl.ShowIndicatorsProperty, "MultikolonneFreischaltung");
            teamGrid.Children.Add(CarouselViewControl);

            BuchenBt = new Button
            {
                StyleId = "BuchenBt",
                Text = Translate("ZeitbuchungBuchen"),
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(10, 5, 10, 10),
                Style = (Style)LookupResource("ButtonStyle")
            };
            Grid.SetRow(BuchenBt, 1);
            BuchenBt.SetBinding(Button.CommandProperty, "ZeitBuchenCommand");
            teamGrid.Children.Add(BuchenBt);

            var rootGrid = new Grid();
            rootGrid.Children.Add(teamGrid);
            Content = rootGrid;
        }

        private object LookupResource(string key)
        {
            // Page resources are checked first, and application resources are the fallback.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current?.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
