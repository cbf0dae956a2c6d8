/*
 * A page where the user picks an order and a form, opens that form in a modal navigation page, and
 * manages saved interim states. The order picker binds to AuftragsBaumViewModel, and the form
 * choice goes through FormularListPage. Both pages share one FormularauswahlViewModel, which is
 * also this page's binding context. Interim states are reloaded every time the page appears.
 * Tapping a row reopens the stored state, and the bin icon deletes it after the user confirms.
 */
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.App2.Controls;
using Fentetor.App2.Functions;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.BusinessLayer.Domainmodel;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public class FormularauswahlPage : ContentPage
    {
        /// <summary>
        /// This command is shared by every delete icon in the interim-state list. The item template
        /// reads it when each cell is built, so it must exist before any rows are created.
        /// </summary>
        public Command<IFormularzwischenstand> DeleteZwischenstandCommand { get; }


        private Button _buttonFormularOeffnen;
        private readonly IApp _app;
        private readonly IDatabaseService _db;
        private readonly FormularauswahlViewModel _formularauswahlViewModel;
        private readonly FormularViewModel _formularViewModel;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;
        private readonly ZeitdatenViewModel _zeitdatenViewModel;


        public FormularauswahlPage(
            IApp app,
            FormularauswahlViewModel formularauswahlViewModel,
            FormularViewModel formularViewModel,
            ZeitdatenViewModel zeitdatenViewModel,
            AppKonfig konfig,
            Logger logger,
            IDatabaseService db)
        {
            _app = app;
            _formularauswahlViewModel = formularauswahlViewModel;
            _formularViewModel = formularViewModel;
            _zeitdatenViewModel = zeitdatenViewModel;
            _konfig = konfig;
            _logger = logger;
            _db = db;

            // Set before InitGui so the bindings it creates, such as Zwischenstaende and
            // GewaehltesFormularText, resolve against this view model.
            BindingContext = _formularauswahlViewModel;
            DeleteZwischenstandCommand = new Command<IFormularzwischenstand>(DeleteZwischenstandAsync);
            InitGui();

            // Runs once per page instance, after the controls and their bindings exist.
            _formularauswahlViewModel.KopiereVonZeitbuchung();
        }


        private async void DeleteZwischenstandAsync(IFormularzwischenstand zwischenstand)
        {
            // DisplayAlert with accept and cancel buttons returns true only for OK. Cancelling
            // leaves the interim state untouched.
            if (await DisplayAlert(
                AppResourcesCommon.PopupWarnung,
                AppResources.WarnungZwischenstandLoeschen,
                AppResourcesCommon.PopupButtonOK,
                AppResourcesCommon.PopupButtonAbbrechen))
            {
                _formularauswahlViewModel.DeleteZwischenstand(zwischenstand);
            }
        }


        protected override void OnAppearing()
        {
            // Called on every appearance, not just once, so the list reflects states changed while
            // another page was shown.
            _formularauswahlViewModel.LadeZwischenstaende();
            
            base.OnAppearing();
        }


        private void FormularAuswaehlen()
        {
            // With more than one form the user picks from a list. With none, a hint is shown. With
            // exactly one form this method does nothing.
            if (_formularauswahlViewModel.Formulare.Count > 1)
            {
                Navigation.PushAsync(new FormularListPage(_formularauswahlViewModel));
            }
            else if (_formularauswahlViewModel.Formulare.Count == 0)
            {
                DisplayAlert(AppResourcesCommon.PopupHinweis, AppResources.FormularAuswaehlenKeineVorhanden, AppResourcesCommon.PopupButtonOK);
            }
        }


        private async void FormularOeffnenAsync(object sender, System.EventArgs args)
        {
            var auftragsbaumItem = _formularauswahlViewModel.AuftragsBaumViewModel.GewaehlterAuftrag;

            // The order is checked before the form, so when both are missing only the order hint
            // appears.
            if (auftragsbaumItem == null)
            {
                await DisplayAlert(AppResourcesCommon.PopupHinweis, AppResources.FormularFehlerAuftragAuswaehlen, AppResourcesCommon.PopupButtonOK);
            }
            else if (_formularauswahlViewModel.GewaehltesFormular == null)
            {
                await DisplayAlert(AppResourcesCommon.PopupHinweis, AppResources.FormularFehlerFormularAuswaehlen, AppResourcesCommon.PopupButtonOK);
            }
            else
            {
                // Disabled while the modal page is pushed so repeated taps cannot open several
                // form pages. PushModalAsync completes once the page is shown, not when it is
                // closed, so the button is enabled again right away.
                _buttonFormularOeffnen.IsEnabled = false;

                _logger.Info(GetType(), $"FormularOeffnen für Auftrag '{auftragsbaumItem.Bezeichnung}', Formular '{_formularauswahlViewModel.GewaehltesFormular.Titel}");

                // The form page is wrapped in a NavigationPage so it has its own navigation bar
                // and stack inside the modal.
                await Navigation.PushModalAsync(new NavigationPage(new FormularPage(
                    _formularauswahlViewModel.GewaehltesFormular.Dateiname,
                    _formularauswahlViewModel.GewaehltesFormular.Titel,
                    null,
                    auftragsbaumItem,
                    _app,
                    _logger,
                    _formularViewModel,
                    _zeitdatenViewModel,
                    _db,
                    _konfig
                    ))
                {
                    BarTextColor = FentetorStyle.FarbeTextActionbar,
                    BarBackgroundColor = FentetorStyle.FarbeFentetorRot,
                });

                _buttonFormularOeffnen.IsEnabled = true;
            }
        }


        private void InitGui()
        {

            Title = AppResources.MenueFormulare;
            Style = (Style)Application.Current.Resources["pageStyle"];

            var layout = new StackLayout();

            // The order picker binds to the nested order-tree view model, not to the page's
            // context.
            var ctlAuftragswahl = new AuftragAuswahlControl
            {
                BindingContext = _formularauswahlViewModel.AuftragsBaumViewModel
            };
            layout.Children.Add(ctlAuftragswahl);

            var labelFormular = new Label { Text = AppResources.LabelFormular, Style = (Style)Application.Current.Resources["labelTitelGrossStyle"] };
            layout.Children.Add(labelFormular);

            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                FormularAuswaehlen();
            };
            // Given the tap recognizer, this adds a display for the view model's
            // GewaehltesFormularText to the layout; tapping it runs FormularAuswaehlen.
            GuiFunctions.AddLabelDaten("GewaehltesFormularText", tap, layout.Children);

            _buttonFormularOeffnen = new Button
            {
                Text = AppResources.FormularAusfuellen,
                IsEnabled = true,
                Style = (Style)Application.Current.Resources["buttonStyle"]
            };
            _buttonFormularOeffnen.Clicked += FormularOeffnenAsync;
            layout.Children.Add(_buttonFormularOeffnen);


            var layoutZwischenstaende = InitZwischenstaendeGui();
            layout.Children.Add(layoutZwischenstaende);

            // The scroll view wraps the whole stack so the picker, button and interim-state list
            // stay reachable on small screens.
            var scrollView = new ScrollView { Content = layout };

            Content = scrollView;

        }


        private StackLayout InitZwischenstaendeGui()
        {

            var layoutZwischenstaende = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            // The whole interim-state section is shown or hidden according to the Zwischenstaende
            // collection, converted by CollectionVisibleConverter.
            layoutZwischenstaende.SetBinding(View.IsVisibleProperty,
                nameof(_formularauswahlViewModel.Zwischenstaende), BindingMode.Default,
                new CollectionVisibleConverter());

            var labelZwischenstaende = new Label { Text = AppResources.LabelOffeneFormulare, Style = (Style)Application.Current.Resources["labelTitelGrossStyle"] };
            layoutZwischenstaende.Children.Add(labelZwischenstaende);

            // HasUnevenRows together with RowHeight -1 lets each row size itself to its grid's
            // content.
            var listZwischenstaende = new ListView
            {
                HasUnevenRows = true,
                RowHeight = -1
            };
            // Binds through the page's BindingContext, so the list tracks the view model's
            // Zwischenstaende property.
            listZwischenstaende.SetBinding(ItemsView<Cell>.ItemsSourceProperty,
                nameof(_formularauswahlViewModel.Zwischenstaende), BindingMode.Default);
            listZwischenstaende.ItemTemplate = new DataTemplate(() =>
            {
                // Layout: two auto-height rows, two equal star columns and a 30-unit column for
                // the bin icon.
                var grid = new Grid
                {
                    Margin = (Thickness)Application.Current.Resources["listCellPadding"]
                };

                // Tapping anywhere on the row reopens that interim state. The "." binding passes
                // the row's own item as the command parameter.
                var tap = new TapGestureRecognizer
                {
                    Command = new Command<IFormularzwischenstand>(ZwischenstandOeffnenAsync)
                };
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(tap);

                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Absolute) });


                var labelAuftrag = new Label
                {
                    LineBreakMode = LineBreakMode.MiddleTruncation,
                    FontSize = (double)Application.Current.Resources["FontSizeMittel"]
                };
                labelAuftrag.SetBinding(Label.TextProperty, nameof(IFormularzwischenstand.Auftragsbezeichnung));
                // Children.Add(view, left, right, top, bottom) uses exclusive right and bottom
                // bounds. Here the order name spans columns 0 and 1 of row 0.
                grid.Children.Add(labelAuftrag, 0, 2, 0, 1);

                var labelTitel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = (double)Application.Current.Resources["FontSizeKlein"]
                };
                labelTitel.SetBinding(Label.TextProperty, nameof(IFormularzwischenstand.Formulartitel));
                // Title goes to column 0, row 1, and the timestamp goes to column 1, row 1.
                grid.Children.Add(labelTitel, 0, 1);


                var labelDatum = new Label
                {
                    FontSize = (double)Application.Current.Resources["FontSizeKlein"]
                };
                // The timestamp is shown through ZonedDatetime2TimeOrDatetimeConverter, not as the
                // raw value.
                labelDatum.SetBinding(Label.TextProperty, nameof(IFormularzwischenstand.Zeitstempel), BindingMode.Default, new ZonedDatetime2TimeOrDatetimeConverter());
                grid.Children.Add(labelDatum, 1, 1);

                var imageDelete = new Image { Source = "button_muelleimer", Aspect = Aspect.AspectFit };
                // The bin icon fills column 2 across both rows (bounds 2–3 and 0–2). Its own
                // recognizer sends the row's item to DeleteZwischenstandCommand.
                grid.Children.Add(imageDelete, 2, 3, 0, 2);
                var tapDelete = new TapGestureRecognizer { Command = DeleteZwischenstandCommand };
                tapDelete.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                imageDelete.GestureRecognizers.Add(tapDelete);

                return new ViewCell
                {
                    View = grid
                };
            });

            layoutZwischenstaende.Children.Add(listZwischenstaende);

            return layoutZwischenstaende;

        }


        private async void ZwischenstandOeffnenAsync(IFormularzwischenstand formularzwischenstand)
        {
            // The form page is built from the stored interim state itself, not from an order and
            // form chosen on this page. It gets the same services and view models as a newly
            // opened form.
            var formularPage = FormularPage.VonZwischenstand(formularzwischenstand,
                _formularViewModel, _zeitdatenViewModel, _app, _logger, _db, _konfig);

            await Navigation.PushModalAsync(new NavigationPage(formularPage)
            {
                BarTextColor = FentetorStyle.FarbeTextActionbar,
                BarBackgroundColor = FentetorStyle.FarbeFentetorRot
            });

        }

    }
}
