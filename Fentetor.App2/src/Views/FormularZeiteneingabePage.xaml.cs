/*
 * A Xamarin.Forms page that lists the view model's table rows and lets the user edit a row, add a
 * row, scan, or open time data. Finished data goes back to the caller as a JSON string through the
 * constructor's callback. The constructor gives the view model its column JSON and publishes it to
 * the list cell before building the UI, so every row template and the header can reach it. Both
 * the Fertig button and the hardware back button end the input. The page then waits for
 * OnEingabeChecked, which closes it on success or shows the error text.
 */
using System;
using System.Threading.Tasks;
using Fentetor.App2.Models;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Logging;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormularZeiteneingabePage : ContentPage
    {
        private readonly Logger _logger;
        private readonly FormularZeiteneingabeViewModel _formularZeiteneingabeViewModel;
        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;

        /// <summary>
        /// Receives the row data as JSON when input is finished. What it does with the data is up
        /// to the caller.
        /// </summary>
        private readonly Action<string> _callbackEingabeFertig;

        public FormularZeiteneingabePage(FormularZeiteneingabeViewModel formularZeiteneingabeViewModel,
            Logger logger, JArray spaltenJson, Action<string> callbackEingabeFertig, IDatabaseService db, AppKonfig konfig)
        {
            _logger = logger;
            _callbackEingabeFertig = callbackEingabeFertig;
            _db = db;
            _konfig = konfig;
            _logger.Debug(GetType(), "FormularTabelleneingabePage()");
            _formularZeiteneingabeViewModel = formularZeiteneingabeViewModel;
            // Runs before the static assignment and InitializeComponent, so the column
            // configuration is already set when templates and bindings are built.
            _formularZeiteneingabeViewModel.SetzeSpaltenKonfig(spaltenJson);

            FormularZeiteneingabeListCell.TabellenViewModel = _formularZeiteneingabeViewModel;
            BindingContext = _formularZeiteneingabeViewModel;

            InitializeComponent();

            Title = AppResources.FormularZeitenBearbeiten;
            // The time data button shows only when the time recording setting is true.
            ZeitdatenButton.IsVisible = _konfig.Get<bool>(AppKonfig.ZeiterfassungAktiv);
            ScanButton.IsVisible = _formularZeiteneingabeViewModel.ScanActive;

            // This single cell instance produces both the header (true) and each row view (false).
            // The factory runs once per cell the ListView creates.
            FormularZeiteneingabeListCell listCell = new FormularZeiteneingabeListCell();
            EingabeListView.ItemTemplate = new DataTemplate(() =>
            {
                return new ViewCell{ View = listCell.CreateTemplate(false, listCell.BindingContext) };
            });

            EingabeListView.Header = listCell.CreateTemplate(true, null);

            EingabeListView.HorizontalOptions = LayoutOptions.FillAndExpand;
            EingabeListView.VerticalOptions = LayoutOptions.FillAndExpand;
            EingabeListView.Style = (Style) Application.Current.Resources["listStyle"];
            EingabeListView.SelectionMode = ListViewSelectionMode.None;
            // Binds to the view model's Zeilen property through the BindingContext set above.
            EingabeListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Zeilen");

            EingabeListView.ItemTapped += async (s, e) => { await OnListItemTapped(s, e); };
        }


        private void FormularZeiteneingabePage_OnAppearing(object sender, EventArgs e)
        {
            _formularZeiteneingabeViewModel.PageOnAppearing();
        }

        public async Task OnListItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Assumes every item is a FormularTabellenzeileEditModel. Any other item type throws
            // InvalidCastException here.
            FormularTabellenzeileEditModel
                selectedZeile = (FormularTabellenzeileEditModel) e.Item;
            ((ListView) sender).SelectedItem = null; // disable visual selection of item cell

            _logger.Info(GetType(), $"Zeile bearbeiten: {selectedZeile}");

            // The view model builds the edit page for the tapped row. This page only pushes it
            // onto the navigation stack.
            ContentPage zp = _formularZeiteneingabeViewModel.InitBearbeitenPage(selectedZeile);

            await Navigation.PushAsync(zp);
        }

        private async void OnHinzufuegenClicked(object sender, EventArgs eventArgs)
        {
            _logger.Debug(GetType(), "Zeile hinzufügen");

            
            ContentPage ep = _formularZeiteneingabeViewModel.InitHinzufuegenPage();

            await Navigation.PushAsync(ep);
        }

        private async void OnScanClicked(object sender, EventArgs eventArgs)
        {
            _logger.Debug(GetType(), "Scannen");

            await _formularZeiteneingabeViewModel.StartScanAsync();
        }

        private void OnFertigClicked(object sender, EventArgs eventArgs)
        {
            try
            {
                // Marks the data unchanged before reading the JSON and calling the callback. If
                // either step throws, an alert shows the exception message and the page stays
                // open.
                _formularZeiteneingabeViewModel.SetzeAufUnveraendert();
                _callbackEingabeFertig(_formularZeiteneingabeViewModel.GetDatenJson());
            }
            catch (Exception e)
            {
                // The alert is dispatched to the main thread so it can be shown from wherever the
                // failure was caught.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(Apps.Common.Resources.AppResourcesCommon.PopupHinweis, string.Format(AppResources.FormularDatenuebernahmeFehler, e.Message), Apps.Common.Resources.AppResourcesCommon.PopupButtonOK);
                });
            }
        }

        /// <summary>
        /// An empty string means the input passed its check, so the modal page is popped. Any other
        /// text, including null, is shown in an alert and the page stays open.
        /// </summary>
        internal void OnEingabeChecked(string fehler)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (fehler == "")
                {
                    await Navigation.PopModalAsync();
                }
                else
                {
                    await DisplayAlert(Apps.Common.Resources.AppResourcesCommon.PopupHinweis, fehler, Apps.Common.Resources.AppResourcesCommon.PopupButtonOK);
                }
            });
        }

        /// <summary>
        /// Returning true blocks the default back navigation. Closing happens only through
        /// OnEingabeChecked after the data has been handed over.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            OnFertigClicked(null, null);
            return true;
        }

        private async void Zeitdaten_OnClicked(object sender, EventArgs e)
        {
            ZeitdatenViewModel vm = _formularZeiteneingabeViewModel.ZeitdatenViewModel;
            // The load page is pushed before LoadData runs, so it is already visible while the
            // time data loads.
            DataLoadPage loadPage = new DataLoadPage(vm, true, _db, _konfig, _logger, true);
            await Navigation.PushAsync(loadPage);
            await loadPage.LoadData();
        }
    }
}
