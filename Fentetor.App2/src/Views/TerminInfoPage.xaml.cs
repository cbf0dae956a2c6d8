/*
 * Builds a read-only appointment detail screen in code. The constructor stores the view model,
 * makes it the binding context, and then lays out a two-column grid of caption and value rows.
 * Values are shown through bindings by property name, but the view model's current values decide
 * which optional rows appear, so those choices are fixed when the page is built and do not react
 * to later changes. When order info is present, a toolbar item and a tappable order row call view
 * model commands. The grid is wrapped in a ScrollView so long text can scroll.
 */
using Xamarin.Forms;
using Fentetor.App2.Models;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common;

namespace Fentetor.App2.Views
{
    public class TerminInfoPage : ContentPage
    {
        private readonly TerminInfoViewModel _terminInfoViewModel;

        public TerminInfoPage(TerminInfoViewModel terminInfoViewModel)
        {
            _terminInfoViewModel = terminInfoViewModel;
            // Views created in InitPageContent take this context, so binding paths such as "Datum"
            // or "Betreff" resolve against the view model's properties.
            BindingContext = _terminInfoViewModel;
            InitPageContent();
        }

        private void InitPageContent()
        {
            BackgroundColor = FentetorStyle.FarbeHintergrundPage;

            // The same null check on TerminAuftragInfo also gates the order row further down, so
            // the time-booking button and the order link appear together or not at all.
            if (_terminInfoViewModel.TerminAuftragInfo != null)
            {
                ToolbarItem zeitbuchungTbI = new ToolbarItem
                {
                    IconImageSource = "menue_zeitbuchung",
                    Command = _terminInfoViewModel.ZeitbuchungCommand
                };
                ToolbarItems.Add(zeitbuchungTbI);
            }

            Grid terminGrid = new Grid()
            {
                BackgroundColor = FentetorStyle.FarbeHintergrundPage,
                Margin = new Thickness(FentetorStyle.AbstandGlobalLinks, 0, FentetorStyle.AbstandGlobalRechts, 0)
            };

            // The star column takes whatever width is left over, while the auto column below sizes
            // to its content.
            terminGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            terminGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

            //Bezeichnung
            GuiFunctions.AddRowBezeichnung("Betreff", terminGrid);

            //Datum
            GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelDatum),
                GuiFunctions.CreateLabelBinding("Datum", LineBreakMode.WordWrap), terminGrid);

            //Uhrzeit
            GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelDauer),
                GuiFunctions.CreateLabelBinding("Uhrzeit", LineBreakMode.WordWrap), terminGrid);

            //Beschreibung
            if (!string.IsNullOrWhiteSpace(_terminInfoViewModel.Beschreibung))
            {
                // The row is left out when the text is null, empty or only whitespace. For
                // example, "  " adds no row, and setting a value later will not add it.
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelBeschreibung),
                    GuiFunctions.CreateLabelBinding("Beschreibung", LineBreakMode.WordWrap), terminGrid);
            }

            //Terminart
            if (!string.IsNullOrWhiteSpace(_terminInfoViewModel.Terminart))
            {
                StackLayout layoutTerminart = new StackLayout() { Orientation = StackOrientation.Horizontal };
                // The colour is read once from ArtFarbe rather than bound, giving a fixed swatch
                // beside the bound type name.
                Frame terminartFrame = new Frame
                {
                    BackgroundColor = _terminInfoViewModel.ArtFarbe,
                    HasShadow = false,
                    WidthRequest = 10,
                    Padding = new Thickness(10),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Fill
                };

                layoutTerminart.Children.Add(terminartFrame);
                layoutTerminart.Children.Add(GuiFunctions.CreateLabelBinding("Terminart", LineBreakMode.WordWrap));
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelTerminart),
                    layoutTerminart, terminGrid);
            }

            //Ressourcen
            if (!string.IsNullOrWhiteSpace(_terminInfoViewModel.Ressourcen))
            {
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelRessourcen),
                    GuiFunctions.CreateLabelBinding("Ressourcen", LineBreakMode.WordWrap), terminGrid);
            }

            //Ersteller
            if (!string.IsNullOrWhiteSpace(_terminInfoViewModel.Ersteller))
            {
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelErsteller),
                    GuiFunctions.CreateLabelBinding("Ersteller", LineBreakMode.WordWrap), terminGrid);
            }

            //Verantwortlicher
            if (!string.IsNullOrWhiteSpace(_terminInfoViewModel.Verantwortlicher))
            {
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelVerantwortlicher),
                    GuiFunctions.CreateLabelBinding("Verantwortlicher", LineBreakMode.WordWrap), terminGrid);
            }

            //Ort
            if (!string.IsNullOrWhiteSpace(_terminInfoViewModel.TerminOrt))
            {
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelOrt),
                    GuiFunctions.CreateLabelBinding("TerminOrt", LineBreakMode.WordWrap), terminGrid);
            }

            //Auftrag
            if (_terminInfoViewModel.TerminAuftragInfo != null)
            {
                // StartAndExpand with zero spacing keeps the caption and the info icon packed
                // together at the left.
                StackLayout layoutAuftrag = new StackLayout() { Orientation = StackOrientation.Horizontal };
                layoutAuftrag.HorizontalOptions = LayoutOptions.StartAndExpand;
                layoutAuftrag.Spacing = 0;

                Label auftragLabel = GuiFunctions.CreateLabelTextFett(AppResources.LabelAuftrag);
                // This caption is set larger than the others, which makes the order row stand out
                // as the tappable one.
                auftragLabel.FontSize = 18;
                auftragLabel.VerticalTextAlignment = TextAlignment.Center;
                layoutAuftrag.Children.Add(auftragLabel);

                // Scale only shrinks how the image is drawn, not the space it takes in the layout.
                // The negative top and bottom margins cancel part of that reserved height so the
                // icon does not make the row taller.
                Image infoButton = new Image { Source = "button_info.png", Scale = 0.5, Margin = new Thickness(0, -10, 0, -10) };
                layoutAuftrag.Children.Add(infoButton);

                // One recognizer is attached to both the caption row and the value label, so
                // tapping either of them runs GoToAuftragInfo.
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer { Command = _terminInfoViewModel.GoToAuftragInfo };
                layoutAuftrag.GestureRecognizers.Add(tapGestureRecognizer);

                Label auftragsInfo = GuiFunctions.CreateLabelBinding("AuftragsBezeichnung", LineBreakMode.WordWrap);
                auftragsInfo.GestureRecognizers.Add(tapGestureRecognizer);

                GuiFunctions.AddTwoViewsVertical(layoutAuftrag, auftragsInfo, terminGrid);
            }

            // Page content is replaced here as the last step, after all rows have been added to
            // the grid.
            Content = new ScrollView() { Content = terminGrid };
        }

    }
}
