/*
 * Holds the editable rows of one time-entry table in a form and turns them into the JSON that is
 * saved. Rows arrive three ways: PageOnAppearing copies the checked bookings of the shared
 * ZeitdatenViewModel, InitHinzufuegenPage opens a page for a new row, and InitBearbeitenPage opens
 * one for an existing row. Both pages return their row through EingabeUebernehmen, which uses the
 * _bearbeiteteZeileIndex set by whichever Init*Page call opened the page, so that call must come
 * first. Accepting or deleting a row unchecks its booking in the dashboard list. GetDatenJson
 * expands each row into one record per selected employee.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.App2.Models;
using Fentetor.App2.Views;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NodaTime;
using Xamarin.Forms;
using FormularZeitenzeileModel = Fentetor.App2.Models.FormularZeitenzeileModel;
using Fentetor.App2.Resources;

namespace Fentetor.App2.ViewModels
{
    /// <summary>
    /// Zeilen is typed to the base edit model, but HoechstePosNr, the commands and GetDatenJson
    /// cast every row to FormularZeitenzeileEditModel, so rows of any other type make those casts
    /// throw.
    /// </summary>
    public class FormularZeiteneingabeViewModel: INotifyPropertyChanged
    {
        private readonly Logger _logger;
        private readonly IAlertHandler _app;
        /// <summary>
        /// Shape of the saved JSON: the table id plus the flat list of records built by
        /// GetDatenJson.
        /// </summary>
        private class Container
        {
            public int TabellenId;
            public IEnumerable<FormularZeitenzeileModel> Daten;
        }
        public ZeitdatenViewModel ZeitdatenViewModel { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public ObservableCollection<FormularTabellenzeileEditModel> Zeilen { get; set; }
        /// <summary>
        /// Fixed at false, and StartScanAsync returns a task that has already completed.
        /// </summary>
        public bool ScanActive => false;
        public ICommand VerschiebenCommand { get; }
        public ICommand LoeschenCommand { get; }
        /// <summary>
        /// Target of EingabeUebernehmen. It equals Zeilen.Count after InitHinzufuegenPage, which
        /// means append, and the list position of the edited row after InitBearbeitenPage, which
        /// means replace.
        /// </summary>
        private int _bearbeiteteZeileIndex;

        /// <summary>The highest PosNr of the rows, 0 without rows; new rows are numbered after it.</summary>
        private int HoechstePosNr => Zeilen.Select(z => ((FormularZeitenzeileEditModel) z).PosNr).DefaultIfEmpty().Max();

        /// <summary>
        /// Filled by SetzeSpaltenKonfig and handed to every edit page's view model and to the list
        /// cells.
        /// </summary>
        public List<SpaltenKonfigItem> SpaltenKonfig;
        /// <summary>
        /// With Ignore, Json.NET skips a property that would point back to an object already being
        /// written instead of throwing on the loop.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
                                                                    {
                                                                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                                                                    };

        /// <summary>
        /// Allowed column names (Item1) with the binding path each maps to (Item2). Here every name
        /// maps to itself, and names not listed are dropped by SetzeSpaltenKonfig.
        /// </summary>
        public static Tuple<string, string>[] MoeglicheSpalten =
        {
            Tuple.Create("Datum", "Datum"),
            Tuple.Create("Mitarbeiter", "Mitarbeiter"),
            Tuple.Create("Text1", "Text1"),
            Tuple.Create("Text2", "Text2"),
            Tuple.Create("Text3", "Text3"),
            Tuple.Create("Text4", "Text4"),
            Tuple.Create("Text5", "Text5"),
            Tuple.Create("Von", "Von"),
            Tuple.Create("Bis", "Bis"),
            Tuple.Create("Pause", "Pause"),
            Tuple.Create("Dauer", "Dauer"),
            Tuple.Create("PosNr", "PosNr"),
            Tuple.Create("Zahl1", "Zahl1"),
            Tuple.Create("Zahl2", "Zahl2"),
            Tuple.Create("Zahl3", "Zahl3"),
            Tuple.Create("Check1", "Check1"),
            Tuple.Create("Check2", "Check2"),
            Tuple.Create("Leistung", "Leistung"),
            Tuple.Create("Bemerkung", "Bemerkung")
        };

        private readonly IReadOnlyCollection<Models.FormularMitarbeiterModel> _mitarbeiterliste;
        private readonly int _benutzerMitarbeiterId;
        private readonly IDatabaseService _db;
        private readonly int _tabellenId;

        /// <summary>
        /// Nothing is loaded here: Init only creates empty collections, and rows come later from
        /// PageOnAppearing or the edit pages.
        /// </summary>
        public FormularZeiteneingabeViewModel(int tabellenId, IReadOnlyCollection<Models.FormularMitarbeiterModel> mitarbeiterliste, int benutzerMitarbeiterId, ZeitdatenViewModel zeitdatenViewModel, IDatabaseService db, IAlertHandler app, Logger logger)
        {
            ZeitdatenViewModel = zeitdatenViewModel;
            _tabellenId = tabellenId;
            _mitarbeiterliste = mitarbeiterliste;
            _benutzerMitarbeiterId = benutzerMitarbeiterId;
            _db = db;
            _app = app;
            _logger = logger;
            VerschiebenCommand = new Command((s)=>OnVerschiebenCommand(s));
            LoeschenCommand = new Command(async (s)=> await OnLoeschenCommandAsync(s));
            Init();
        }

        /// <summary>
        /// Resets to no columns and no rows, using new collection instances rather than clearing
        /// the old ones.
        /// </summary>
        public void Init()
        {
            SpaltenKonfig = new List<SpaltenKonfigItem>();
            Zeilen = new ObservableCollection<FormularTabellenzeileEditModel>();
        }

        /// <summary>
        /// Keeps the JSON order and takes "name" and "label" from each entry. For example,
        /// [{name:"Von",label:"Start"},{name:"Foo"}] gives one item, Von, with label Start and
        /// binding Von, and logs "Foo" as an unknown column.
        /// </summary>
        public void SetzeSpaltenKonfig(JArray spaltenJson)
        {
            
            SpaltenKonfig.Clear();
            foreach (var spalte in spaltenJson)
            {
                var spaltenname = spalte.Value<string>("name");
                var spaltenlabel = spalte.Value<string>("label");
                var moeglicheSpalte = MoeglicheSpalten.FirstOrDefault(s => s.Item1 == spaltenname);
                if (moeglicheSpalte != null)
                {
                    SpaltenKonfig.Add(new SpaltenKonfigItem
                    {
                        Name = spaltenname,
                        Label = spaltenlabel,
                        Binding = moeglicheSpalte.Item2
                    });
                }
                else
                {
                    _logger.Warn(GetType(), $"Unbekannte Spalte '{spaltenname}'!");
                }
            }
            // The field is static, so every list cell shares whichever configuration was set last,
            // across all instances.
            FormularZeiteneingabeListCell.SpaltenKonfig = SpaltenKonfig;
        }

        /// <summary>
        /// Moves a row one place up; the first row (index 0) or a row not in the list (index -1)
        /// stays where it is. The two rows swap their PosNr, which orders the saved rows.
        /// </summary>
        void OnVerschiebenCommand(object sender)
        {
            var zeile = (FormularZeitenzeileEditModel)sender;
            _logger.Debug(GetType(), $"OnVerschiebenCommand zeile: {zeile}");
            var index = Zeilen.IndexOf(zeile);
            if (index > 0)
            {
                var oben = (FormularZeitenzeileEditModel)Zeilen[index - 1];
                var posNr = zeile.PosNr;
                zeile.PosNr = oben.PosNr;
                oben.PosNr = posNr;
                // The PosNr swap comes before the move. With [A(1), B(2)], moving B gives B PosNr
                // 1 and A PosNr 2, so the list order and the PosNr order agree.
                Zeilen.Move(index, index - 1);
            }
        }

        async Task OnLoeschenCommandAsync(object sender)
        {
            var zeile = (FormularZeitenzeileEditModel)sender;
            _logger.Debug(GetType(), $"OnLoeschenCommand sender: {zeile}");

            // The row is removed only when the user confirms. Its booking is unchecked first, so
            // the next LadeAusgewaehlteZeitdaten does not add it back.
            if (await _app.ShowAlert(
                AppResourcesCommon.PopupBestaetigen,
                AppResources.FormularZeitenZeileLoeschen,
                AppResourcesCommon.ButtonJa,
                AppResourcesCommon.ButtonNein))
            {
                UncheckZeitbuchung(zeile);
                Zeilen.Remove(zeile);
            }
        }

        public ContentPage InitBearbeitenPage(FormularTabellenzeileEditModel zeile)
        {
            FormularZeitenzeileEditModel formularZeitenzeileEdit = (FormularZeitenzeileEditModel) zeile;
            // Found by reference: Equals of the row compares its times, so equal rows would match.
            _bearbeiteteZeileIndex = Zeilen.ToList().FindIndex(z => ReferenceEquals(z, zeile));
            // EingabeUebernehmen is passed as the callback, so the edited row is written back at
            // the index stored just above.
            var vm = new FormularZeitenBearbeitenViewModel(SpaltenKonfig, EingabeUebernehmen, _mitarbeiterliste, _logger)
                     {
                         Zeile = formularZeitenzeileEdit
                     };

            return new FormularZeitenBearbeitenPage(vm);
        }
        public void PageOnAppearing()
        {
            // Runs every time the page appears. Bookings that are still checked are offered again,
            // and the Equals check in AddAusgewaehlteZeitdaten keeps rows already present from
            // being duplicated.
            LadeAusgewaehlteZeitdaten();
        }

        public ContentPage InitHinzufuegenPage()
        {
            // Count as the index tells EingabeUebernehmen to append rather than replace.
            _bearbeiteteZeileIndex = Zeilen.Count;
            var neueZeile = new FormularZeitenzeileEditModel();
            FormularZeitenzeileEditModel letzteZeile;
            if (_bearbeiteteZeileIndex == 0)
            {
                // For the first row, a copy of the full employee list is made with only the
                // signed-in user's employee preselected. Because the copies are new objects,
                // ticking employees in the row leaves _mitarbeiterliste unchanged.
                var mitarbeiterliste =
                    _mitarbeiterliste.Select(m => new Models.FormularMitarbeiterModel(m.MitarbeiterId,
                                                                               m.Personalnummer,
                                                                               m.Anrede,
                                                                               m.Vorname,
                                                                               m.Nachname,
                                                                               m.Qualifikation,
                                                                               m.MitarbeiterId == _benutzerMitarbeiterId)).ToList();
                neueZeile.PosNr = 1;
                neueZeile.Datum = CommonFunctions.GetNow().Date;
                neueZeile.Mitarbeiter = mitarbeiterliste;
            }
            else
            {
                // Later rows copy the previous row's date and employee selection and start where
                // it ended. For example, if the last row has Bis 10:30, the new row gets Von
                // 10:30.
                letzteZeile = (FormularZeitenzeileEditModel)Zeilen[_bearbeiteteZeileIndex - 1];
                var mitarbeiterliste = letzteZeile.Mitarbeiter.Select(m => new Models.FormularMitarbeiterModel(m.MitarbeiterId,
                                                                                                        m.Personalnummer,
                                                                                                        m.Anrede,
                                                                                                        m.Vorname,
                                                                                                        m.Nachname,
                                                                                                        m.Qualifikation,
                                                                                                        m.Ausgewaehlt)).ToList();

                neueZeile.Datum = letzteZeile.Datum;
                neueZeile.Mitarbeiter = mitarbeiterliste;

                neueZeile.Von = letzteZeile.Bis;
                // With PosNr values 1, 3 and 2 in the list, the new row gets 4, even when rows
                // have been reordered.
                neueZeile.PosNr = HoechstePosNr + 1;
            }

            var vm = new FormularZeitenBearbeitenViewModel(SpaltenKonfig, EingabeUebernehmen, _mitarbeiterliste, _logger)
                     {
                         Zeile = neueZeile
                     };
            return new FormularZeitenBearbeitenPage(vm);
        }

        /// <summary>
        /// When the input is rejected, the method shows a hint and returns false. It returns true
        /// once the row is in Zeilen.
        /// </summary>
        public bool EingabeUebernehmen(FormularZeitenzeileEditModel zeile)
        {
            _logger.Debug(GetType(), $"EingabeUebernehmen in Index {_bearbeiteteZeileIndex}: {zeile}");
            // This runs before validation, so the row's booking is unchecked even when the input
            // is then rejected.
            UncheckZeitbuchung(zeile);

            // Without a Dauer, Von and Bis must be both set or both empty. Von 08:00 with no Bis
            // and no Dauer is rejected; the same row with a Dauer passes.
            if (zeile.Dauer == null &&
                ((zeile.Bis != null && zeile.Von == null) || 
                 (zeile.Von != null && zeile.Bis == null)))
            {
                _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.FormularFehlerGueltigerBeginn);
                return false;
            }

            // The pause must fit between Von and Bis. Von 08:00, Bis 09:00 and Pause 1:30 gives
            // one hour, which is less than the pause, so the row is rejected. A Bis of
            // default(LocalTime), which is midnight, skips this check.
            if (zeile.Bis != null && zeile.Bis != default(LocalTime) &&
                zeile.Von != null &&
                zeile.Pause != null &&
                (zeile.Bis.Value - zeile.Von.Value).ToDuration() < zeile.Pause.ToDuration())
            {
                _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.FormularFehlerPauseLaenge);
                return false;
            }
            
            // The index equals Count only when InitHinzufuegenPage set it, provided no row was
            // added or removed in between.
            if (_bearbeiteteZeileIndex == Zeilen.Count)
            {
                // wir fügen eine neue Zeile ein
                Zeilen.Add(zeile);
            }
            else
            {
                // wir ändern eine bestehende Zeile
                Zeilen[_bearbeiteteZeileIndex] = zeile;
            }
            return true;
        }

        /// <summary>Uncheckt eine zur Zeile gehörige Zeitbuchung in der Zeitenliste vom Zeiterfassungs-Dashboard.</summary>
        private void UncheckZeitbuchung(FormularZeitenzeileEditModel zeile)
        {
            // Rows entered by hand carry no booking id, so there is nothing to uncheck.
            if (zeile.ZeitbuchungsId == null)
            {
                return;
            }

            // Zeitbuchung uncheck'en
            foreach (var gruppierteZeitdatenItems in ZeitdatenViewModel.ZeitdatenListitems)
            {
                var zeitdatenItem = gruppierteZeitdatenItems.FirstOrDefault(zli => zli.Id == zeile.ZeitbuchungsId);
                if (zeitdatenItem != null)
                {
                    zeitdatenItem.IsChecked = false;
                }
            }
        }

        public Task StartScanAsync()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Clears every row's IsChanged flag, so IstEingabeVeraendert returns false until a row
        /// sets its flag again.
        /// </summary>
        public void SetzeAufUnveraendert()
        {
            foreach (var z in Zeilen)
            {
                z.IsChanged = false;
            }
        }

        public bool IstEingabeVeraendert()
        {
            return Zeilen.Any(z => z.IsChanged);
        }

        /// <summary>
        /// Each row yields one record per selected employee, and a row with no employee selected
        /// yields none. A row with PosNr 2 and employees X and Y selected gives two records, which
        /// the sort keeps next to each other.
        /// </summary>
        public string GetDatenJson()
        {
            var zeitenzeilen = new List<FormularZeitenzeileModel>();

            foreach (FormularZeitenzeileEditModel formularZeitenzeileEdit in Zeilen)
            {
                zeitenzeilen.AddRange(formularZeitenzeileEdit.Mitarbeiter.Where(m=>m.Ausgewaehlt).Select(formularMitarbeiterModel => new FormularZeitenzeileModel(
                    formularZeitenzeileEdit.Datum,
                    formularMitarbeiterModel,
                    formularZeitenzeileEdit.Text1,
                    formularZeitenzeileEdit.Text2,
                    formularZeitenzeileEdit.Text3,
                    formularZeitenzeileEdit.Text4,
                    formularZeitenzeileEdit.Text5,
                    formularZeitenzeileEdit.Zahl1,
                    formularZeitenzeileEdit.Zahl2,
                    formularZeitenzeileEdit.Zahl3,
                    formularZeitenzeileEdit.Check1,
                    formularZeitenzeileEdit.Check2,
                    formularZeitenzeileEdit.Von,
                    formularZeitenzeileEdit.Bis,
                    formularZeitenzeileEdit.Pause,
                    formularZeitenzeileEdit.Dauer,
                    formularZeitenzeileEdit.PosNr,
                    formularZeitenzeileEdit.Leistung)));
            }

            // The sort by PosNr makes the saved order follow the PosNr values that
            // OnVerschiebenCommand swaps.
            zeitenzeilen = zeitenzeilen.OrderBy(d => d.PosNr).ThenBy(d=>d.Mitarbeiter).ToList();
            var container = new Container
            {
                TabellenId = _tabellenId,
                Daten = zeitenzeilen
            };
            var containerJson = JsonConvert.SerializeObject(container, _jsonSettings);
            return containerJson;
        }

        public void LadeAusgewaehlteZeitdaten()
        {
            // Services flagged IstPause. Their bookings are entered as pause rather than as
            // working time.
            var pausen = _db.GetAlleLeistungen().Where(l => l.IstPause)
                .Select(l => new LeistungId(l.Id)).ToList();
            var gruppierteZeitdatenItems = ZeitdatenViewModel.ZeitdatenListitems;
            foreach (var gruppe in gruppierteZeitdatenItems)
            {
                // Only checked bookings are used, ordered by calendar date and then by start
                // instant, so new rows get ascending PosNr in time order.
                foreach (var zli in gruppe.Where(zli => zli.IsChecked).OrderBy(zli => zli.Zeitbuchung.Von.Date).ThenBy(zli => zli.Zeitbuchung.Von, ZonedDateTime.Comparer.Instant).ToList())
                {
                    var mitarbeiterIds = new List<int> { zli.MitarbeiterId.Value };
                    // For a group booking, the other members of the group's first team are
                    // selected in the row as well.
                    if (zli.Zeitbuchung.ZeitbuchungsgruppeId != null)
                    {
                        var zeitbuchungsgruppen = _db.GetZeitbuchungsgruppen(new List<Guid> { zli.Zeitbuchung.ZeitbuchungsgruppeId.Value });
                        mitarbeiterIds.AddRange(zeitbuchungsgruppen.First().Teams.First().Teammitglieder
                            .Where(m => m.Id != zli.MitarbeiterId.Value)
                            .Select(mi => mi.Id));
                    }
                    AddAusgewaehlteZeitdaten(mitarbeiterIds, pausen, zli);
                }
            }
        }

        /// <summary>
        /// Builds the row's employee list from _mitarbeiterliste, selecting exactly the ids in
        /// mitarbeiterIds. It then adds one row, or the split rows, unless an equal row already
        /// exists.
        /// </summary>
        void AddAusgewaehlteZeitdaten(IReadOnlyCollection<int> mitarbeiterIds, IReadOnlyCollection<LeistungId> pausenIds, ZeitdatenListItem zli)
        {
            var mitarbeiter = _mitarbeiterliste.Select(m => new Models.FormularMitarbeiterModel(m.MitarbeiterId,
                                                                                          m.Personalnummer,
                                                                                          m.Anrede,
                                                                                          m.Vorname,
                                                                                          m.Nachname,
                                                                                          m.Qualifikation,
                                                                                          mitarbeiterIds.Contains(m.MitarbeiterId))).ToList();
            // Used only for an open booking without Bis, whose row then ends at the current time
            // with seconds dropped.
            var jetzt = DateTime.Now;
            // Open bookings, and bookings whose start and end share the same day of the month,
            // become a single row. For example, 08:00 to 10:00 on the 3rd gives one row.
            if (zli.Zeitbuchung.Bis == null || zli.Zeitbuchung.Von.Day == zli.Zeitbuchung.Bis.Value.Day)
            {
                var fzem = new FormularZeitenzeileEditModel
                {
                    ZeitbuchungsId = zli.Id,
                    Mitarbeiter = mitarbeiter,
                    Bis = zli.Zeitbuchung.Bis?.TimeOfDay.CutSeconds() ?? new LocalTime(jetzt.Hour, jetzt.Minute),
                    Datum = zli.Zeitbuchung.Von.Date,
                    Pause = pausenIds.Contains(zli.LeistungId) ? Period.FromTicks(zli.DauerDuration.Ticks) : Period.Zero,
                    Von = zli.Zeitbuchung.Von.TimeOfDay.CutSeconds(),
                    Dauer = pausenIds.Contains(zli.LeistungId) ? Period.Zero : Period.FromTicks(zli.DauerDuration.Ticks),
                    Leistung = zli.Leistungsbezeichnung,
                    Bemerkung = !string.IsNullOrEmpty(zli.Bemerkung) ? zli.Bemerkung : "",
                    PosNr = HoechstePosNr + 1
                };
                // Equal rows are skipped, so repeated loading does not duplicate rows that were
                // added earlier.
                if (Zeilen.FirstOrDefault(z => z.Equals(fzem)) == null)
                {
                    Zeilen.Add(fzem);
                }
            }
            else
            {
                // den Tag auf den nächsten 00:00 Uhr splitten
                foreach (var fzem in zli.GesplitetZeitenzeileFuerFormular(mitarbeiter, pausenIds, HoechstePosNr))
                {
                    if (Zeilen.FirstOrDefault(z => z.Equals(fzem)) == null)
                    {
                        Zeilen.Add(fzem);
                    }
                }
            }
        }
    }
}
