/*
 * Shows one employee's appointments for a single day and lets the user step between days, search
 * all appointments and open detail or time-booking pages. Appointments come from a TerminService
 * built for an employee id read at construction. TermineNeueLaden filters the service's list to
 * the displayed day and turns each entry into a TerminListItem through CreateTerminListItem. The
 * day list is kept in _terminlisteNotSearched so that leaving search mode can restore it without
 * reloading. Changing DatumAngezeigt reloads the list, and DatenNeuLaden replaces the service.
 */
using NodaTime;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.App2.Views;
using System.ComponentModel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.Utils.Containers;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Resources;

namespace Fentetor.App2.ViewModels
{
    public class TerminlisteViewModel : INotifyPropertyChanged
    {
        #region Felder

        /// <summary>
        /// Passed on to the info and booking pages; the booking page opens with a job preselected
        /// in its tree.
        /// </summary>
        readonly ZeitbuchungViewModel _zeitbuchungViewModel;
        readonly IDatabaseService _db;
        readonly AppKonfig _konfig;
        readonly Logger _log;
        readonly IApp _app;
        /// <summary>
        /// Holds exactly one id, the current employee's, taken from configuration and database at
        /// construction and reused when the service is rebuilt.
        /// </summary>
        readonly List<RessourceId> _maIds;

        TerminService _terminService;
        DateTime _datumAngezeigt;
        bool _searchMode;
        /// <summary>
        /// Last day list built by TermineNeueLaden, shown again when search mode is switched off.
        /// </summary>
        IReadOnlyCollection<TerminListItem> _terminlisteNotSearched;
        IReadOnlyCollection<TerminListItem> _terminlisteItems;
        /// <summary>
        /// When set, the day buttons jump to the next or previous day that has appointments instead
        /// of moving by one day.
        /// </summary>
        bool _tageOhneTermineUeberspringen;

        #endregion

        #region Properties
        public DateTime DatumAngezeigt
        {
            get => _datumAngezeigt;
            set
            {
                // The comparison uses the full DateTime, so jumping to an appointment at another
                // time on the same day still reloads.
                if (_datumAngezeigt == value) return;

                _datumAngezeigt = value;
                TermineNeueLaden();
                OnPropertyChanged(nameof(DatumAngezeigt));
            }
        }

        public string SearchText { get; set; }
        public string ItemTooblarIcon { get; set; }
        /// <summary>
        /// Entering search mode empties the list until a search runs; leaving it clears the search
        /// text and restores the saved day list. NotSearchMode has a plain setter, so its change
        /// notification is raised here.
        /// </summary>
        public bool SearchMode
        {
            get => _searchMode;
            set
            {
                _searchMode = value;
                NotSearchMode = !value;

                if (value)
                {
                    ItemTooblarIcon = "menue_terminlist.png";

                    EmptyViewString = AppResources.TerminlisteEmptyOnSearch;
                    TerminlisteItems = new List<TerminListItem>();
                }
                else
                {
                    ItemTooblarIcon = "termin_search.png";

                    SearchText = "";
                    EmptyViewString = AppResources.TerminlisteEmptyOnDate;
                    TerminlisteItems = _terminlisteNotSearched;
                    OnPropertyChanged(SearchText);
                }
                OnPropertyChanged(nameof(EmptyViewString));
                OnPropertyChanged(nameof(SearchMode));
                OnPropertyChanged(nameof(NotSearchMode));
                OnPropertyChanged(nameof(ItemTooblarIcon));
            }
        }
        public bool NotSearchMode { get; set; }
        public string SearchPlaceHolder => AppResourcesCommon.Suche;
        public IReadOnlyCollection<TerminListItem> TerminlisteItems
        {
            get => _terminlisteItems;
            set 
            { 
                _terminlisteItems = value;
                OnPropertyChanged(nameof(TerminlisteItems));
            }
        }

        public ICommand InfoCommand => new Command<TerminListItem>(async model =>
        {
            await OeffenInfoPageAsync(model);
        });
        public ICommand PlusCommand { get; }
        public ICommand SearchEnableCommand => new Command(() =>
        {
            SearchMode = !SearchMode;
        });
        public ICommand ZeitbuchungCommand => new Command<TerminListItem>(async model =>
        {
            await OeffenBuchungPageAsync(model);
        });
        public ICommand MinusCommand { get; }
        /// <summary>
        /// A search starts only for at least two characters: "a" does nothing, while "ab" searches.
        /// </summary>
        public ICommand SearchCommand => new Command(async () =>
        {
            if (!string.IsNullOrEmpty(SearchText))
                if (SearchText.Length > 1)
                    await SearchAsync(SearchText);
        });
        public string EmptyViewString { get; set; }

        #endregion

        public TerminlisteViewModel(ZeitbuchungViewModel zeitbuchungViewModel, IDatabaseService db, AppKonfig konfig, Logger log, IApp app)
        {
            PlusCommand = new Command(PlusClicked);
            MinusCommand = new Command(MinusClicked);

            _zeitbuchungViewModel = zeitbuchungViewModel;
            _db = db;
            _konfig = konfig;
            _log = log;
            _app = app;

            _tageOhneTermineUeberspringen = _konfig.Get<bool>(AppKonfig.TageOhneTermineUeberspringen);

            _maIds = new List<RessourceId>() { MitarbeiterService.GetMitarbeiterId(_konfig, _db) };
            _terminService = new TerminService(db, _maIds);
            // Must follow creation of the service, because TermineNeueLaden reads its lists;
            // setting SearchMode first sets the icon and the empty-view text.
            SearchMode = false;
            TermineNeueLaden();
        }

        private async void PlusClicked()
        {
            if (_tageOhneTermineUeberspringen)
            {
                // The search starts at midnight of the following day, so later appointments on the
                // displayed day are skipped. Example: with 3 May shown and appointments on 3 May
                // 14:00 and 7 May 09:00, the view jumps to 7 May 09:00.
                var gesuchtesDatum = LocalDate.FromDateTime(DatumAngezeigt.AddDays(1));
                if (_terminService.Terminliste.Any(t => t.Item1.Von >= gesuchtesDatum.AtMidnight()))
                {
                    // DatumAngezeigt takes the appointment's start including its time of day;
                    // TermineNeueLaden drops the time again.
                    DatumAngezeigt = _terminService.Terminliste.Where(t => t.Item1.Von >= gesuchtesDatum.AtMidnight()).OrderBy((t) => t.Item1.Von).First().Item1.Von.ToDateTimeUnspecified();
                }
                else
                {
                    await _app.ShowAlert(AppResources.KeineTermine, AppResources.KeineTermineZukunft);
                }
            }
            else
                DatumAngezeigt = DatumAngezeigt.AddDays(1);
        }

        private async void MinusClicked()
        {
            if (_tageOhneTermineUeberspringen)
            {
                // Only appointments before midnight of the displayed day count, and the latest one
                // wins. With 3 May shown, 2 May 23:00 is chosen over 30 April.
                var aktuellesDatum = LocalDate.FromDateTime(DatumAngezeigt);
                if (_terminService.Terminliste.Any(t => t.Item1.Von < aktuellesDatum.AtMidnight()))
                {
                    DatumAngezeigt = _terminService.Terminliste.Where(t => t.Item1.Von < aktuellesDatum.AtMidnight()).OrderByDescending((t) => t.Item1.Von).First().Item1.Von.ToDateTimeUnspecified();
                }
                else
                {
                    await _app.ShowAlert(AppResources.KeineTermine, AppResources.KeineTermineVergangenheit);
                }
            }
            else
                DatumAngezeigt = DatumAngezeigt.AddDays(-1);
        }

        private void TermineNeueLaden()
        {
            // Does nothing while the service has no appointment or type list, so the current items
            // stay as they are.
            if (_terminService.Artliste != null && _terminService.Terminliste != null)
            {
                var gewaehlteDatum = LocalDate.FromDateTime(DatumAngezeigt);

                // Keeps starts in the half-open range from midnight of the day to midnight of the
                // next. All-day entries come first, since true sorts after false and the order is
                // descending; then entries follow by start time.
                TerminlisteItems = _terminService.Terminliste
                    .Where(t => t.Item1.Von >= gewaehlteDatum.AtMidnight() && 
                                t.Item1.Von < gewaehlteDatum.PlusDays(1).AtMidnight())
                    .OrderByDescending(t => t.Item1.GanzerTag)
                    .ThenBy(t => t.Item1.Von)
                    .Select(t => CreateTerminListItem(t.Item1, false)).ToList();
                _terminlisteNotSearched = TerminlisteItems;
            }
        }

        /// <summary>
        /// An unknown appointment type falls back to the label background colour. All-day entries
        /// get a fixed text and an empty end time, which hides the end time in the item.
        /// </summary>
        public TerminListItem CreateTerminListItem(ITermin t, bool isSearch)
        {
            var art = _terminService.Artliste.FirstOrDefault(ta => ta.Id == t.TerminartId);
            var artFarbe = art != null ? (Color)art.Farbe : FentetorStyle.FarbeHintergrundLabel;

            string urspruengliche;
            string immer = "";
            if (t.GanzerTag == true)
            {
                urspruengliche = AppResources.UrlaubsantragGanzerTag;
            }
            else
            {
                // Times use the current culture's short time pattern, and the date below uses its
                // long date pattern.
                urspruengliche = t.Von.ToDateTimeUnspecified().ToString("t", CultureInfo.CurrentCulture);
                immer = t.Bis.ToDateTimeUnspecified().ToString("t", CultureInfo.CurrentCulture);
            }

            var datum = t.Von.Date.ToString("D", System.Globalization.CultureInfo.CurrentCulture);

            // Von is set separately because the constructor does not take it; the info and booking
            // pages need id and start together to find the appointment.
            return new TerminListItem(t.Id, urspruengliche, immer, datum, t.Betreff, artFarbe, t.AuftragPfad, isSearch) { Von = t.Von };
        }
        private async Task OeffenInfoPageAsync(TerminListItem item)
        {
            var itemPage = new TerminInfoPage(new TerminInfoViewModel(_terminService.GetTerminTupleByTerminId(item.Id, item.Von), _terminService, _zeitbuchungViewModel, _app, _db, _log, _konfig));
            await _app.OeffnePageAsync(itemPage);
        }
        private async Task SearchAsync(string searchText)
        {
            // Runs on a worker thread. Matching is a case-insensitive substring test over every
            // appointment of the service, not just the displayed day. It checks the subject, or
            // the device name of a linked entry when one is present. Results keep the service
            // list's order and are marked as search items.
            await Task.Run(() =>
            {
                if (!string.IsNullOrWhiteSpace(searchText))
                {
                    TerminlisteItems = _terminService.Terminliste
                        .Where(t => t.Item1
                        .Betreff
                        .ToLower()
                        .Contains(searchText.ToLower())
                            || (t.Item2.TryGet(out var a) && a.BezeichnungGeraet.ToLower().Contains(searchText.ToLower())))
                        .Select(t => CreateTerminListItem(t.Item1, true)).ToList();
                }
            });
        }

        private async Task OeffenBuchungPageAsync(TerminListItem item)
        {
            var termin = _terminService.GetTerminTupleByTerminId(item.Id, item.Von);

            // Without a linked entry only a notice is shown. With one, its id becomes the selected
            // job in the booking view model before the page opens, so the page starts on that job.
            if (termin.Item2.IsDefined())
            {
                var auftrag = termin.Item2.UnsafeGet();
                _zeitbuchungViewModel.AuftragsbaumViewModel.SetzeGewaehltenAuftrag((AuftragId)auftrag.Id, null, true);
                var BuchungenPage = new ZeitbuchungPage(_zeitbuchungViewModel, false, _app, _konfig, _log);
                await _app.OeffnePageAsync(BuchungenPage);
            }
            else
                await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.KeineAuftragZugeordnet);
        }

        public void DatenNeuLaden()
        {
            // Rereads the day-skipping setting before rebuilding the service for the same employee
            // id.
            _tageOhneTermineUeberspringen = _konfig.Get<bool>(AppKonfig.TageOhneTermineUeberspringen);
            // Only the service is replaced; the list on screen is rebuilt the next time
            // TermineNeueLaden runs, for example on a date change.
            _terminService = new TerminService(_db, _maIds);
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
