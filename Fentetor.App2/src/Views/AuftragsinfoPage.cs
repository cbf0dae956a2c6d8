/*
 * Builds a read-only order detail page from an AuftragsinfoViewModel, which becomes the binding
 * context, so every value label is bound by property path to that view model. InitPageContent lays
 * out a two-column grid, a stretching text column and an auto-sized column for the action buttons,
 * and adds one labelled section per field only if the view model already holds a value when the
 * page is built. The address, telephone and email sections each carry an image button bound to a
 * view-model command. The whole grid sits in a ScrollView so long descriptions can scroll.
 */
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Helper;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public class AuftragsinfoPage : ContentPage
    {
        private readonly AuftragsinfoViewModel _auftragsinfoViewModel;

        /// <summary>
        /// The view model must already be filled when the page is constructed, because
        /// InitPageContent decides which sections exist by reading its values directly.
        /// </summary>
        public AuftragsinfoPage(AuftragsinfoViewModel auftragsinfoViewModel)
        {
            Title = AppResources.Auftragsinfo;
            Style = (Style)Application.Current.Resources["pageStyle"];
            _auftragsinfoViewModel = auftragsinfoViewModel;
            BindingContext = _auftragsinfoViewModel;
            InitPageContent();
        }

        /// <summary>
        /// Section visibility is decided once here; a property that later changes from empty to
        /// filled updates no bound label, because its section was never added.
        /// </summary>
        private void InitPageContent()
        {
            Grid rootgrid =
                new Grid
                {
                    BackgroundColor = FentetorStyle.FarbeHintergrundPage,
                    Margin = new Thickness(FentetorStyle.AbstandGlobalLinks, 0, FentetorStyle.AbstandGlobalRechts, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)}
                    }
                };
            // "Bezeichnung" is passed as a binding path like the other label paths, not as display
            // text.
            GuiFunctions.AddRowBezeichnung("Bezeichnung", rootgrid);
            var lblAuftragsnummer = GuiFunctions.CreateLabelTextFett(AppResources.LabelNummer);
            var lblAuftragsnummerTb = GuiFunctions.CreateLabelBinding("Nummer", LineBreakMode.WordWrap);
            // Whitespace-only values count as empty, so a number of "  " produces no section.
            if (!string.IsNullOrWhiteSpace(_auftragsinfoViewModel.Nummer))
            {
                GuiFunctions.AddTwoViewsVertical(lblAuftragsnummer, lblAuftragsnummerTb, rootgrid);
            }
            var lblKundenname = GuiFunctions.CreateLabelTextFett(AppResources.AuftragKunde);
            var lblKundennameTb = GuiFunctions.CreateLabelBinding("Kundenname", LineBreakMode.WordWrap);
            if (!string.IsNullOrWhiteSpace(_auftragsinfoViewModel.Kundenname))
            {
                GuiFunctions.AddTwoViewsVertical(lblKundenname, lblKundennameTb, rootgrid);
            }
            var lblAnsprechpartner = GuiFunctions.CreateLabelTextFett(AppResources.AuftragAnsprechpartner);
            var lblAnsprechpartnerTb = GuiFunctions.CreateLabelBinding("Ansprechpartner", LineBreakMode.WordWrap);
            if (!string.IsNullOrWhiteSpace(_auftragsinfoViewModel.Ansprechpartner))
            {
                GuiFunctions.AddTwoViewsVertical(lblAnsprechpartner, lblAnsprechpartnerTb, rootgrid);
            }
            var lblAdresse = GuiFunctions.CreateLabelTextFett(AppResources.AuftragAdresse);
            var lblAdresseTb = GuiFunctions.CreateLabelBinding("Adresse", LineBreakMode.WordWrap);
            var bntKarte = GuiFunctions.CreateButton("button_karte.png", "NavigateCommand");
            // The address section uses the view model's own check rather than a string test, so it
            // can appear when only a position is known; its button is bound to NavigateCommand.
            if (_auftragsinfoViewModel.HatPositionOderAdresse())
            {
                GuiFunctions.AddViewAndTwoViews(lblAdresse, lblAdresseTb, bntKarte, rootgrid);
            }
            var lblTelefonnummer = GuiFunctions.CreateLabelTextFett(AppResources.AuftragTelefon);
            var lblTelefonnummerTb = GuiFunctions.CreateLabelBinding("Telefonnummer", LineBreakMode.WordWrap);
            var bntTelefonnummer = GuiFunctions.CreateButton("button_telefon.png", "TelCommand");
            if (!string.IsNullOrWhiteSpace(_auftragsinfoViewModel.Telefonnummer))
            {
                GuiFunctions.AddViewAndTwoViews(lblTelefonnummer, lblTelefonnummerTb, bntTelefonnummer, rootgrid);
            }
            var lblEmailadresse = GuiFunctions.CreateLabelTextFett(AppResources.AuftragEmail);
            var lblEmailadresseTb = GuiFunctions.CreateLabelBinding("Emailadresse", LineBreakMode.WordWrap);
            var bntEmailadresse = GuiFunctions.CreateButton("button_email.png", "MailCommand");
            if (!string.IsNullOrWhiteSpace(_auftragsinfoViewModel.Emailadresse))
            {
                GuiFunctions.AddViewAndTwoViews(lblEmailadresse, lblEmailadresseTb, bntEmailadresse, rootgrid);
            }
            var lblBeschreibung = GuiFunctions.CreateLabelTextFett(AppResources.LabelBeschreibung);
            var lblBeschreibungTb = GuiFunctions.CreateLabelBinding("Beschreibung", LineBreakMode.WordWrap);
            if (!string.IsNullOrWhiteSpace(_auftragsinfoViewModel.Beschreibung))
            {
                GuiFunctions.AddTwoViewsVertical(lblBeschreibung, lblBeschreibungTb, rootgrid);
            }
            // Wrapping in a ScrollView keeps sections with long wrapped text reachable on small
            // screens.
            Content = new ScrollView { Content = rootgrid };
        }
    }
}
