/*
 * Code-behind for a time data page that works in two modes: a read-only list of detail entries, or
 * a selectable list of all time bookings. Tapping a detail entry opens a details page; when that
 * page raises LadeDetailsNeu, bookings are reloaded and the page gets a new list view model built
 * from the remembered index. In selection mode, taps toggle IsChecked. Uebernehmen closes the
 * page, asking first if break services are checked. Verwerfen restores the saved checked states
 * before closing. The shared view model is the binding context and reloads each time the page
 * appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZeitdatenPage
    {
        // hier werden die OldCheckedState's gespeichert, damit die checkboxen wieder auf den alten stand gesetzt werden können,
        // falls der anwender die änderungen verwirft
        public List<OldCheckedState> OldCheckedStates { get; set; } = new List<OldCheckedState>();

        private readonly IDatabaseService _db;

        private readonly AppKonfig _konfig;
        private readonly Logger _logger;
        private readonly ZeitdatenViewModel _zvm;
        /// <summary>
        /// Position of the tapped entry, kept so LadeDetailsNeu can rebuild the details view model
        /// after reloading.
        /// </summary>
        private int _indexToReload;

        public ZeitdatenPage(ZeitdatenViewModel zvm, bool zeitdatenAuswaehlen, IDatabaseService db, AppKonfig konfig, Logger logger)
        {
            _zvm = zvm;
            _db = db;
            _konfig = konfig;
            _logger = logger;

            InitializeComponent();

            BindingContext = _zvm;

            // Exactly one of the two lists is shown, chosen by zeitdatenAuswaehlen.
            Lv.IsVisible = !zeitdatenAuswaehlen;
            AlleZeitbuchungenLv.IsVisible = zeitdatenAuswaehlen;

            // toolbaritems löschen, wenn datenanzeige
            if (!zeitdatenAuswaehlen)
            {
                // Only selection mode keeps the confirm and discard buttons.
                ToolbarItems.Remove(Uebernehmen);
                ToolbarItems.Remove(Verwerfen);
            }
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var detailsClickedViewModel = (ZeitdatenDetailsViewModel) e.Item;
            _indexToReload = _zvm.ZeitdatenDetailsViewModels.IndexOf(detailsClickedViewModel);
            var zdp = new ZeitdatenDetailsPage(
                new ZeitdatenZeitbuchungenListViewModel(_konfig, _zvm.ZeitdatenDetailsViewModels[_indexToReload]),
                true, _db, _konfig, _logger);
            zdp.LadeDetailsNeu += LadeDetailsNeu;
            await Navigation.PushAsync(zdp);
            // Clears the highlight so the row is not left selected on return.
            Lv.SelectedItem = null;
        }

        private async void LadeDetailsNeu(object sender, EventArgs e)
        {
            // The same index is reused after the reload, so the new model takes whatever entry now
            // sits at that position.
            await _zvm.LadeZeitbuchungenAsync(true);
            ((ZeitdatenDetailsPage)sender).Zlvm =
                new ZeitdatenZeitbuchungenListViewModel(_konfig, _zvm.ZeitdatenDetailsViewModels[_indexToReload]);
        }

        private async void ZeitdatenPage_OnAppearing(object sender, EventArgs e)
        {
            // Runs on every appearance, including the return from the details page.
            await _zvm.LadeZeitbuchungenAsync(true);
        }

        private void AlleZeitbuchungenLv_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (ZeitdatenListItem) AlleZeitbuchungenLv.SelectedItem;
            // Each tap flips the state, so tapping twice restores it.
            item.IsChecked = !item.IsChecked;
            AlleZeitbuchungenLv.SelectedItem = null;
        }

       

        private async void Uebernehmen_Clicked(object sender, EventArgs e)
        {
            bool pause = _konfig.Get<bool>(AppKonfig.BenutzerFormularPausenmeldung);

            if (pause)
            {
                var pauseLeistungen = _db.GetAlleLeistungen().Where(l => l.IstPause).Select(ll => ll.Id).ToList();

                var zdlis = _zvm.ZeitdatenListitems.SelectMany(zli => zli);

                // If any checked booking uses a break service, answering no leaves the page open.
                if (zdlis.Where(z => z.IsChecked).Any(z => pauseLeistungen.Contains(z.LeistungId.Value)))
                {
                    if (await DisplayAlert(AppResourcesCommon.PopupHinweis, AppResourcesCommon.PausenAusgewaehlt,
                        AppResourcesCommon.ButtonJa, AppResourcesCommon.ButtonNein))
                    {
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
            else
            {
                await Navigation.PopAsync();
            }
        }
         
        private async void Verwerfen_OnClicked(object sender, EventArgs e)
        {
            foreach (var zeitdatenListItem in _zvm.ZeitdatenListitems.SelectMany(zli => zli))
            {
                // Every list item needs a saved state with a matching Id; otherwise First throws.
                zeitdatenListItem.IsChecked = OldCheckedStates.First(ocs => ocs.Id == zeitdatenListItem.Id).IsChecked;
            }

            await Navigation.PopAsync();
        }
    }
}
