/*
 * Shows the details of a time-data list view model and lets a tapped booking's remark be edited.
 * Tapping an entry opens a remark editor only when the remark field is configured on and the
 * booking is still editable. When the editor saves, the page raises LadeDetailsNeu so its owner
 * can reload the details.
 */
using System;
using Fentetor.App2.Services;
using Fentetor.App2.ViewModels;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZeitdatenDetailsPage : ContentPage
    {
        private readonly bool _bemerkungEditierbar;
        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;
        private readonly Fentetor.Apps.Common.Logging.Logger _logger;
        private IZeitdatenListViewModel _zlvm;

        public IZeitdatenListViewModel Zlvm
        {
            get => _zlvm;
            set
            {
                _zlvm = value;
                // Every assignment rebinds the page, so swapping the view model refreshes what the
                // XAML shows.
                BindingContext = Zlvm;
            }
        }

        public ZeitdatenDetailsPage(IZeitdatenListViewModel zlvm, bool bemerkungEditierbar, IDatabaseService db,
            AppKonfig konfig, Fentetor.Apps.Common.Logging.Logger logger)
        {
            Zlvm = zlvm;
            _bemerkungEditierbar = bemerkungEditierbar;
            _db = db;
            _konfig = konfig;
            _logger = logger;
            // Zlvm is assigned first, so the binding context already exists when the XAML elements
            // are created.
            InitializeComponent();
        }

        public EventHandler LadeDetailsNeu;

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A configured remark-field value of 0 turns remark editing off entirely.
            if (_konfig.GetKonfig<int>(AppKonfig.Bemerkungsfeld).Wert == 0)
            {
                return;
            }

            // This cast throws InvalidCastException if a tapped item is any other type.
            var vm = (ZeitdatenBuchungsdetailsViewModel)e.Item;
            // Editing is refused for a non-editable page, or for a booking that is both
            // transferred and has an end time. A transferred booking without Bis stays editable.
            if (!_bemerkungEditierbar || (vm.Zeitbuchung.IstUebertragen && vm.Zeitbuchung.Bis.HasValue))
            {
                return;
            }

            var zlItem = new ZeitdatenListItem(vm.Zeitbuchung, vm.Bemerkung);
            var zbs = new ZeitbuchungService(_db, _konfig, _logger);
            var p = new BemerkungEditierenPage(zlItem, zbs);
            p.Speichern += EditPageOnSpeichern;
            await Navigation.PushAsync(p);
        }

        private void EditPageOnSpeichern()
        {
            // The event args are null, and nothing happens if no handler is attached.
            LadeDetailsNeu?.Invoke(this, null);
        }
    }
}
