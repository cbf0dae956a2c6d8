/*
 * Loads time bookings through the shared view model when the page appears, then replaces itself
 * with either the time data page or a no-data page. The appearing handler skips the load when the
 * page was opened from a form, which leaves calling LoadData to whoever opened it. After pushing
 * the next page it removes itself from the navigation stack, so going back never lands on it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Fentetor.App2.Functions;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fentetor.Apps.Common.Logging;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataLoadPage
    {
        private readonly ZeitdatenViewModel _zvm;
        private readonly bool _zeitdatenAuswaehlen;
        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;
        private readonly bool _fromFormular;

        public DataLoadPage(ZeitdatenViewModel zvm, bool zeitdatenAuswaehlen, IDatabaseService db, AppKonfig konfig, Logger logger, bool fromFormular = false)
        {
            _zvm = zvm;
            _zeitdatenAuswaehlen = zeitdatenAuswaehlen;
            _db = db;
            _konfig = konfig;
            _logger = logger;
            _fromFormular = fromFormular;

            InitializeComponent();
        }

        public async void DataLoadPage_OnAppearing(object sender, System.EventArgs e)
        {
            if (!_fromFormular)
            {
                await LoadData();
            }
        }

        public async Task LoadData()
        {
            // The flag passed to LadeZeitbuchungenAsync is true only when the view model already
            // holds detail entries; what the flag changes is decided inside the view model.
            if (_zvm.ZeitdatenDetailsViewModels.Any())
            {
                await _zvm.LadeZeitbuchungenAsync(true);
            }
            else
            {
                await _zvm.LadeZeitbuchungenAsync(false);
            }
            // Checked again after loading, because the load can still leave the list empty.
            if (_zvm.ZeitdatenDetailsViewModels.Any())
            {
                var page = new ZeitdatenPage(_zvm, _zeitdatenAuswaehlen, _db, _konfig, _logger);

                // Flattens every item of every group into (Id, IsChecked) pairs, so the next page
                // gets the checked states as they were when it opened.
                page.OldCheckedStates =
                    _zvm.ZeitdatenListitems.SelectMany(zli => zli.Select(z => new OldCheckedState(z.Id, z.IsChecked)))
                        .ToList();
                await Navigation.PushAsync(page);
            }
            else
            {
                await Navigation.PushAsync(new NoDataFoundPage());
            }

            // Runs after the push, so this loading page is gone from the back stack once the next
            // page is shown.
            Navigation.RemovePage(this);

        }
    }
}
