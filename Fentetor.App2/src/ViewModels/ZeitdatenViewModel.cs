/*
 * Loads the current employee's time bookings from the database and turns them into per-day detail
 * view models and per-day groups of finished bookings for binding. LadeZeitbuchungenAsync does the
 * work on a background thread. It either rebuilds both collections for the configured number of
 * past days, or, for a today-only refresh, updates or inserts today's detail view model on the
 * main thread. The start of the employee's open booking is remembered between calls, so a change
 * to it forces a full rebuild. After loading, both collection properties are announced through
 * OnPropertyChanged, whose UWP branch swallows handler exceptions.
 */
using Fentetor.App2.Functions;
using Fentetor.App2.Services;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Utils.Extensions;
using NodaTime;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using AppResources = Fentetor.App2.Resources.AppResources;
using Device = Xamarin.Forms.Device;
using System;
using System.Threading.Tasks;

namespace Fentetor.App2.ViewModels
{
    public class ZeitdatenViewModel : INotifyPropertyChanged
    {
        private readonly IAlertHandler _app;
        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;
        private readonly ZeitbuchungService _zeitbuchungService;
        /// <summary>
        /// Set after each successful load to the detail view model count minus one, so it becomes
        /// -1 when no day was loaded.
        /// </summary>
        public int LetzterZdvmIndex { get; set; }

        /// <summary>
        /// Start of the open booking seen at the last load, or null when there was none. Each load
        /// compares it with the current open booking to decide whether a today-only refresh is
        /// enough.
        /// </summary>
        private ZonedDateTime? _geladeneOffeneBuchungVon;

        public ObservableCollection<ZeitdatenDetailsViewModel> ZeitdatenDetailsViewModels { get; set; } = new ObservableCollection<ZeitdatenDetailsViewModel>();
        public ObservableCollection<Grouping<DateTime, ZeitdatenListItem>> ZeitdatenListitems { get; set; } = new ObservableCollection<Grouping<DateTime, ZeitdatenListItem>>();

        private readonly List<IMitarbeiter> _mitarbeiterliste = new List<IMitarbeiter>();

        /// <summary>
        /// Leaves every service field null and the employee list empty.
        /// </summary>
        public ZeitdatenViewModel()
        {
        }

        public ZeitdatenViewModel(IAlertHandler app, IDatabaseService db, AppKonfig konfig, Logger logger, ZeitbuchungService zeitbuchungService)
        {
            _app = app;
            _db = db;
            _konfig = konfig;
            _logger = logger;
            _zeitbuchungService = zeitbuchungService;

            // All employees are read once here, sorted by full name.
            _mitarbeiterliste = _db.GetAlleMitarbeiter().OrderBy(m => m.VollerName).ToList();
        }

        /// <summary>
        /// Replaces the collection with a new instance rather than clearing it, so a bound view
        /// sees the change only once PropertyChanged is raised for this property.
        /// </summary>
        public void ClearZeitdatenViewModels() => ZeitdatenDetailsViewModels = new ObservableCollection<ZeitdatenDetailsViewModel>();

        /// <summary>
        /// Always returns true, even when loading failed, because failures are logged and shown as
        /// an alert inside the task instead of being thrown.
        /// </summary>
        public async Task<bool> LadeZeitbuchungenAsync(bool nurHeute)
        {
            await Task.Run(() =>
            {
                try
                {
                    var mitarbeiterId = MitarbeiterService.GetMitarbeiterId(_konfig, _db);
                    var heute = CommonFunctions.GetNow();

                    var offeneBuchung = _zeitbuchungService.GetOffeneBuchung(mitarbeiterId);

                    // A newly started, ended or changed open booking overrides a today-only
                    // request with a full rebuild. Example: a first call with no open booking
                    // compares null to null and keeps nurHeute. Once a booking is started, its
                    // start differs from the stored null, and all days are reloaded.
                    if (_geladeneOffeneBuchungVon != offeneBuchung?.Von)
                    {
                        nurHeute = false;
                        _geladeneOffeneBuchungVon = offeneBuchung?.Von;
                    }

                    // The start is midnight of the chosen date in the current time zone. With ZeitdatenTage =
                    // 7 and now Wednesday 15:00, loading begins at the previous Wednesday 00:00.
                    var von = (nurHeute ? heute.Date : heute.Minus(Duration.FromDays(_konfig.Get<int>(AppKonfig.ZeitdatenTage))).Date).AtStartOfDayInZone(heute.Zone).ToInstant();
                    // Bookings are sorted newest first by instant and grouped by the local date of
                    // their start, giving one immutable list per day.
                    var zeitbuchungenNachTagen = _db.GetZeitbuchungenAbZeitpunktFuerMitarbeiter(von, mitarbeiterId)
                        .OrderByDescending(z => z.Von, ZonedDateTime.Comparer.Instant)
                        .GroupBy(z => z.Von.Date)
                        .ToDictionaryReadOnly(g => g.Key, g => g.ToImmutableList());

                    var leistungen = _db.GetAlleLeistungen().ToList();
                    // Ids of pause and unpaid services are passed to each detail view model built
                    // below.
                    var pauseLeistungsIds = leistungen.Where(l => l.IstPause).Select(ll => ll.Id).ToList();
                    var unbezahlteLeistungsIds = leistungen.Where(l => !l.IstBezahlt).Select(l => l.Id).ToList();

                    // A full load starts from fresh collections, while a today-only refresh keeps
                    // the days already loaded.
                    if (!nurHeute)
                    {
                        ClearZeitdatenViewModels();
                        ZeitdatenListitems = new ObservableCollection<Grouping<DateTime, ZeitdatenListItem>>();
                    }

                    foreach (var zbTagDict in zeitbuchungenNachTagen)
                    {
                        var bhDatum = new DateTime(zbTagDict.Key.Year, zbTagDict.Key.Month, zbTagDict.Key.Day);
                        if (nurHeute)
                        {
                            // Collection changes for a today-only refresh run on the main thread,
                            // and the background thread blocks until they are done.
                            Device.InvokeOnMainThreadAsync(() =>
                            {
                                // Today's entry is found through any booking dated today. A found
                                // entry receives the new list; otherwise a new entry is inserted
                                // at the front as the newest day.
                                var zdvm = ZeitdatenDetailsViewModels.FirstOrDefault(vm => vm.Zeitbuchungen.Any(zb => zb.Von.Date == heute.Date));
                                if (zdvm != null) // wenn im memory cache schon vorhanden, dort neue Daten aus DB reinschreiben
                                {
                                    zdvm.Zeitbuchungen = zbTagDict.Value;
                                }
                                else
                                {
                                    ZeitdatenDetailsViewModels.Insert(0, new ZeitdatenDetailsViewModel(bhDatum, zbTagDict.Value, pauseLeistungsIds, unbezahlteLeistungsIds));
                                }
                            }).GetAwaiter().GetResult();
                        }
                        else
                        {
                            ZeitdatenDetailsViewModels.Add(new ZeitdatenDetailsViewModel(bhDatum, zbTagDict.Value, pauseLeistungsIds, unbezahlteLeistungsIds));

                            // Only days with at least one finished booking get a list group, and
                            // only their finished bookings appear in it. A day holding just the
                            // open booking shows up solely among the detail view models.
                            if (zbTagDict.Value.Any(v => v.Bis.HasValue))
                                ZeitdatenListitems.Add(new Grouping<DateTime, ZeitdatenListItem>(bhDatum, zbTagDict.Value.Where(v => v.Bis.HasValue).Select(GetZeitdatenListItem)));
                        }
                    }
                    LetzterZdvmIndex = ZeitdatenDetailsViewModels.Count -1;
                    // Both collection properties are announced.
                    OnPropertyChanged(nameof(ZeitdatenDetailsViewModels)); // Liste liegt hier im ViewModel, nicht in der View
                    OnPropertyChanged(nameof(ZeitdatenListitems));
                }
                catch (Exception ex)
                {
                    // The exception type, message and stack trace go to the log, while the alert
                    // shows only the type and message.
                    _logger.Error(GetType(), $"{ex.GetType().Name}: {ex.Message} @@@ {ex.StackTrace}");
                    _app.ShowAlert(AppResourcesCommon.PopupFehler, string.Format(AppResources.ZeitdatenOeffnenFehler, ex.GetType().Name,ex.Message));
                }
            });

            return true;
        }

        ZeitdatenListItem GetZeitdatenListItem(IZeitbuchung z)
        {
            return new ZeitdatenListItem(z, z.Bemerkung);
        }

        /// <summary>
        /// On UWP, exceptions thrown by handlers are written to the console and swallowed. On other
        /// platforms they propagate to the caller, which during loading is the catch block of the
        /// loading task.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // https://stackoverflow.com/questions/57317894/endinvoke-cannot-be-called-when-target-is-closed
            // https://stackoverflow.com/questions/54436899/mvvm-endinvoke-cannot-be-called-when-target-is-closed-uwp
            if (Device.RuntimePlatform == Device.UWP)
            {
                try
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            else
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

    }
}
