/*
 * A view model for booking crew time, where several teams of employees clock in, switch their
 * order and Leistung, or end the day together. It keeps two parallel sets of team view models.
 * AktiveTeams mirror the open team bookings in the shared ZeitbuchungService and have locked
 * member tiles. Teams are editable copies of them, plus any teams added through TeamAnlegen.
 * ZeitBuchen validates Teams against AktiveTeams and then books on a background task, where each
 * team is either amended in place, closed and reopened, or clocked in. FeierabendBuchen closes
 * every team's booking. After a booking, GeopositionHelper either runs a position search,
 * reporting through UpdatePosition and ProcessPosition, or the data transfer check starts at once.
 * BuchenMoeglich gates both booking commands while a booking is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Models;
using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.App2.Functions;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.App2.ViewModels.SubModels;
using Fentetor.App2.Views;
using NodaTime;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
    public class KolonneZeitbuchungViewModel : INotifyPropertyChanged, IAuftragLeistungProvider
    {
        private readonly IApp _app;
        private readonly DatenuebertragungViewModel _datenuebertragungViewModel;
        private readonly IDatabaseService _database;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;
        /// <summary>
        /// Created once in the constructor and handed to every ZeitbuchungViewModel and
        /// TeamViewModel built here, so all of them read and write the same open bookings.
        /// </summary>
        private readonly ZeitbuchungService _zbs;
        private readonly GeopositionHelper _geohelper;

        public delegate void MitarbeiterUebernehmen();

        /// <summary>
        /// Invoked first in ZeitBuchen, before the teams are validated. It does nothing while no
        /// handler has been assigned.
        /// </summary>
        public MitarbeiterUebernehmen MitarbeiterAuswahlUebernehmen;

        public KolonneMitarbeiterAuswahlViewModel Kmavm { get; set; }

        public bool MultikolonneFreischaltung { get; set; }

        /// <summary>
        /// Set by SetzeStatusPositionssucheAsync, passed into every booking call and cleared by
        /// ProcessPosition. It decides whether a position search or a direct transfer check follows
        /// a booking.
        /// </summary>
        private bool _positionSuche;
        /// <summary>
        /// Editable teams. LadeAktiveTeams fills this with copies of the active teams, and
        /// TeamAnlegen appends new ones that have no booking yet.
        /// </summary>
        public ObservableCollection<TeamViewModel> Teams { get; set; } = new ObservableCollection<TeamViewModel>();
        /// <summary>
        /// One view model per open team booking, with member selection locked. It is the reference
        /// that edited teams are compared against and the object whose bookings get closed.
        /// </summary>
        private ObservableCollection<TeamViewModel> _aktiveTeams = new ObservableCollection<TeamViewModel>();
        public static readonly int BemerkungMaxLaenge = 250;
        private AppKonfig.EBemerkungsfeld _bemerkungsfeldAnzeigen;

        /// <summary>
        /// True for every setting except Deaktiviert, so the field shows both when it is optional
        /// and when it is Pflichtfeld. Only Pflichtfeld makes validation require a note.
        /// </summary>
        public bool BemerkungsFeldAnzeigen => _bemerkungsfeldAnzeigen != AppKonfig.EBemerkungsfeld.Deaktiviert;

        private bool _buchenMoeglich = true;
        private ZonedDateTime? _buchungLaeuftSeit;
        private string _standortText;
        private bool _positionAktiv;
        private Zusatzinfos _zusatzinfos;

        public Zusatzinfos Zusatzinfos
        {
            get => _zusatzinfos;
            set
            {
                _zusatzinfos = value;
                OnPropertyChanged();
            }
        }

        public Command ZeitBuchenCommand { get; }
        public Command FeierabendBuchenCommand { get; }
        public Command<TeamViewModel> ZusatzinformationenBearbeitenCommand { get; }

        public ObservableCollection<TeamViewModel> AktiveTeams
        {
            get => _aktiveTeams;
            set
            {
                _aktiveTeams = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads Kmavm, which the parameterless constructor leaves null. Each read builds a new
        /// list sorted by last name.
        /// </summary>
        public List<IMitarbeiter> AlleAusgewaehltenMitarbeiter => Kmavm.AusgewaehlteMaViewModels
            .Select((m) => m.Mitarbeiter)
            .OrderBy(m => m.Nachname).ToList();

        public AuftragsbaumItem ZeitbuchungAuftrag
        {
            get
            {
                // Only defined for exactly one team; with zero teams or several teams there is no
                // single order, so the result is null.
                if (Teams.Count != 1) return null;
                return Teams[0].ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag;
            }
        }

        public ILeistung ZeitbuchungLeistung
        {
            get
            {
                if (Teams.Count != 1) return null;
                return Teams[0].ZbVm.LeistungAuswahlViewModel.GewaehlteLeistung;
            }
        }

        public ZonedDateTime? BuchungLaeuftSeit
        {
            get => _buchungLaeuftSeit;
            set
            {
                _buchungLaeuftSeit = value;
                OnPropertyChanged();
            }
        }
        public bool IstFeierabend { get; set; }

        public IGeoposition Position { get; private set; }

        public bool BuchenMoeglich
        {
            get
            {
                return _buchenMoeglich;
            }
            set
            {
                _buchenMoeglich = value;

                OnPropertyChanged();
                // The setter is also called from the background task in ImHintergrundBuchen. The
                // commands' CanExecute refresh is therefore posted to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ZeitBuchenCommand?.ChangeCanExecute();
                    FeierabendBuchenCommand?.ChangeCanExecute();
                });
            }
        }

        public string StandortText
        {
            get { return _standortText; }
            set
            {
                // A null value would throw here, which is why callers clear the text with an empty
                // string. Setting the same text again raises no change events.
                if (value.Equals(_standortText, StringComparison.Ordinal))
                    return;
                _standortText = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(StandortSichtbar));
            }
        }

        public bool StandortSichtbar => !string.IsNullOrWhiteSpace(StandortText);

        public bool PositionAktiv
        {
            get
            {
                return _positionAktiv;
            }
            set
            {
                _positionAktiv = value;
                OnPropertyChanged();
            }
        }

        public KolonneZeitbuchungViewModel()
        {
        }

        /// <summary>
        /// Only this constructor wires up the services and commands. The parameterless one leaves
        /// every field null.
        /// </summary>
        public KolonneZeitbuchungViewModel(IApp app, KolonneMitarbeiterAuswahlViewModel kmavm,
            DatenuebertragungViewModel datenuebertragungViewModel, IDatabaseService database, AppKonfig konfig,
            Logger logger)
        {
            _app = app;
            Kmavm = kmavm;
            _datenuebertragungViewModel = datenuebertragungViewModel;
            _database = database;
            _konfig = konfig;
            _logger = logger;
            _zbs = new ZeitbuchungService(_database, _konfig, _logger);
            _geohelper = new GeopositionHelper(_app, _logger, _konfig);

            ZeitBuchenCommand = new Command(ZeitBuchen, () => BuchenMoeglich);
            FeierabendBuchenCommand = new Command(FeierabendBuchen, () => BuchenMoeglich);
            ZusatzinformationenBearbeitenCommand = new Command<TeamViewModel>(ZusatzinformationenBearbeiten);

            // LadeAktiveTeams changes bound collections, so it is queued to the main thread. When
            // this object is built on the main thread, the queued load runs after DatenNeuLaden
            // below, so the teams receive the Zusatzinfos it computed.
            Device.BeginInvokeOnMainThread(LadeAktiveTeams);
            DatenNeuLaden();
        }

        /// <summary>
        /// Notes can only be edited for a team that already has an open booking. Without one, a
        /// toast is shown and no page opens.
        /// </summary>
        private void ZusatzinformationenBearbeiten(TeamViewModel team)
        {
            var offeneTeambuchung = _zbs.GetOffeneTeambuchungen().FirstOrDefault(ot => ot.TeamId == team.TeamId);
            if (offeneTeambuchung == null)
            {
                DependencyService.Get<IPopupHandler>()?.ShowActionToast(AppResources.TeamEinstempelnBemerkungMoeglich);
                return;
            }
            _app.OeffnePageAsync(new KolonnenbuchungZusatzinfoPage(team, offeneTeambuchung, BemerkungsFeldAnzeigen, _database, _app));
        }

        public void DatenNeuLaden()
        {
            // Position capture is active only when both the user setting and the feature flag are
            // true.
            PositionAktiv = _konfig.GetKonfig<bool>(AppKonfig.PositionAktiv).Wert && _konfig.GetKonfig<bool>(AppKonfig.FeaturePosition).Wert;
            MultikolonneFreischaltung = _konfig.GetKonfig<bool>(AppKonfig.FeatureMultikolonne).Wert;
            // The setting is stored as an int and cast straight to the enum.
            _bemerkungsfeldAnzeigen = (AppKonfig.EBemerkungsfeld)_konfig.GetKonfig<int>(AppKonfig.Bemerkungsfeld).Wert;
            OnPropertyChanged("BemerkungsFeldAnzeigen");

            // The four checks below cover every combination exactly once. For example, field
            // Deaktiviert with meal allowance off gives Keine, and field Pflichtfeld with meal
            // allowance on gives BemerkungUndVerpflegung.
            var verpflegungsMehraufwandFreischaltung = _konfig.GetKonfig<bool>(AppKonfig.FeatureVerpflegungsmehraufwand).Wert;
            if (!BemerkungsFeldAnzeigen && !verpflegungsMehraufwandFreischaltung)
            {
                Zusatzinfos = Zusatzinfos.Keine;
            }

            if (BemerkungsFeldAnzeigen && verpflegungsMehraufwandFreischaltung)
            {
                Zusatzinfos = Zusatzinfos.BemerkungUndVerpflegung;
            }

            if (!BemerkungsFeldAnzeigen && verpflegungsMehraufwandFreischaltung)
            {
                Zusatzinfos = Zusatzinfos.Verpflegung;
            }

            if (BemerkungsFeldAnzeigen && !verpflegungsMehraufwandFreischaltung)
            {
                Zusatzinfos = Zusatzinfos.Bemerkung;
            }

            OnPropertyChanged("PositionAktiv");
            OnPropertyChanged("MultikolonneFreischaltung");

            // Reloads the order tree and Leistung list of every team in both collections. It then
            // reselects the order each team remembers, passing false as the third argument.
            foreach (var team in Teams)
            {
                team.ZbVm.AuftragsbaumViewModel.DatenNeuLaden();
                team.ZbVm.AuftragsbaumViewModel.SetzeGewaehltenAuftrag(team.AuftragId, team.HandauftragUuid, false);
                team.ZbVm.LeistungAuswahlViewModel.DatenNeuLaden();
            }
            foreach (var team in AktiveTeams)
            {
                team.ZbVm.AuftragsbaumViewModel.DatenNeuLaden();
                team.ZbVm.AuftragsbaumViewModel.SetzeGewaehltenAuftrag(team.AuftragId, team.HandauftragUuid, false);
                team.ZbVm.LeistungAuswahlViewModel.DatenNeuLaden();
            }
        }

        private bool OffeneTeambuchungenVorhanden()
        {
            return _zbs.GetOffeneTeambuchungen().Any();
        }

        /// <summary>
        /// Rebuilds both collections from scratch, so any edits in Teams that were not booked are
        /// discarded.
        /// </summary>
        public void LadeAktiveTeams()
        {
            AktiveTeams.Clear();
            Teams.Clear();
            var offeneZbg = _zbs.GetOffeneZeitbuchungsgruppe();
            if (offeneZbg != null)
            {
                // Only teams of the open group that still have an open team booking are loaded.
                // GetOffeneTeambuchungen is queried again for each team.
                foreach (var t in offeneZbg.Teams.Where(t => _zbs.GetOffeneTeambuchungen().Select(tb => tb.TeamId).Contains(t.Id)))
                {
                    var teamdetails = t.GetTeamdetails();
                    var abvm = new AuftragsBaumViewModel(_app, _database, _konfig, _logger);
                    var lavm = new LeistungListViewModel(_database, _logger, _app);
                    var zbvm = new ZeitbuchungViewModel(_app, _zbs, abvm, lavm, _datenuebertragungViewModel, _database, _konfig, _logger);
                    var teamViewModel = new TeamViewModel(AlleAusgewaehltenMitarbeiter, teamdetails, zbvm, _zbs, Zusatzinfos);
                    // Members of an active team cannot be selected or deselected; changes happen
                    // only on the editable copy.
                    teamViewModel.MitarbeiterKachelViewModels.ForEach((m) => m.AuswahlAenderbar = false);
                    AktiveTeams.Add(teamViewModel);
                    OnPropertyChanged("AktiveTeams");

                    // Teamdetails neu anlegen, da sonst die Mitgliederauswahl synchronisiert wird
                    abvm = new AuftragsBaumViewModel(_app, _database, _konfig, _logger);
                    lavm = new LeistungListViewModel(_database, _logger, _app);
                    zbvm = new ZeitbuchungViewModel(_app, _zbs, abvm, lavm, _datenuebertragungViewModel, _database, _konfig, _logger);
                    var team = new TeamViewModel(AlleAusgewaehltenMitarbeiter, new Teamdetails(teamdetails), zbvm, _zbs, Zusatzinfos);
                    // Picks the team booking with the latest start among its time bookings, then
                    // that booking's first Zeitbuchung. For example, bookings starting at 8:00 and
                    // 9:30 give the 9:30 one. Max and First throw if a booking has no
                    // Zeitbuchungen or the team has no Teambuchungen.
                    var firstOffeneZeitbuchung = t.Teambuchungen.OrderByDescending(tb => tb.Zeitbuchungen.Max(zb => zb.Von.ToInstant())).First().Zeitbuchungen.First();
                    team.ZbVm.ZeitstempelBuchung = firstOffeneZeitbuchung.Von;
                    // Runs once per team, so with several teams the standort text shows the last
                    // team's start position.
                    StandortText = GeopositionHelper.UpdateStandortText(firstOffeneZeitbuchung.PosVon, true);
                    team.MitarbeiterAuswahlGeaendert += TeamModel_MitarbeiterAuswahlGeaendert;
                    Teams.Add(team);
                }
            }
            else
            {
                // No open group means no running booking, so the start time and location text are
                // cleared.
                BuchungLaeuftSeit = null;
                OnPropertyChanged(nameof(BuchungLaeuftSeit));
                StandortText = "";
            }
        }

        /// <summary>
        /// async void, called by the command. Only ValidierungOk leads to a booking, which then
        /// runs on a background task; every other status just shows its alert.
        /// </summary>
        public async void ZeitBuchen()
        {
            MitarbeiterAuswahlUebernehmen?.Invoke();

            // The edited teams are checked against the active ones. The note is required only when
            // the setting is Pflichtfeld.
            switch (ValidiereTeams(Teams.ToList(), AktiveTeams.ToList(), _zbs, _bemerkungsfeldAnzeigen == AppKonfig.EBemerkungsfeld.Pflichtfeld))
            {
                case Validierungsstatus.ValidierungOk:
                    ImHintergrundBuchen(ZeitBuchenAsync);
                    break;

                case Validierungsstatus.KeinAuftragLeistung:
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.KolonneFehlerKeineAuswahl);
                    break;

                case Validierungsstatus.EinzigesTeamKeineMitarbeiter:
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResourcesCommon.KeineMitarbeiterAusgewaehlt);
                    break;

                case Validierungsstatus.EinzigesTeamBuchungGleich:
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.ZeitbuchungKeineAenderung);
                    break;

                case Validierungsstatus.PlichtbemerkungFehlt:
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.KolonneBemerkungFehlt);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// Sorts every team into one of three groups in a first pass, then applies them in a fixed
        /// order: same-minute amendments, close-and-reopen changes, then new clock-ins. Position
        /// search or upload for new teams starts only after all of them are clocked in. The method
        /// then reloads both collections on the main thread and enables booking again.
        /// </summary>
        private async Task ZeitBuchenAsync()
        {
            var jetzt = CommonFunctions.GetNow();
            BuchenMoeglich = false;
            var einzustemplendeTeams = new List<TeamViewModel>();
            var selbeMinuteTeambuchungen = new List<ITeambuchung>();
            var normaleTeamaenderung = new List<TeamViewModel>();
            foreach (TeamViewModel team in Teams.ToList())
            {
                // Every team gets the same timestamp, so all bookings made in this run share one
                // time.
                team.ZbVm.ZeitstempelBuchung = jetzt;
                IstFeierabend = false;
                var gebuchtAuftrag = team.ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag;
                var gebuchteLeistung = team.ZbVm.LeistungAuswahlViewModel.GewaehlteLeistung;

                var aktivesTeam = AktiveTeams.FirstOrDefault(t => t.TeamId == team.TeamId);
                // A new team with members has no open booking yet. The clock-in waits until the
                // loop is done; position search or upload starts after it.
                if (aktivesTeam == null && team.Teammitglieder.Any())
                {
                    // Team ohne Buchung, noch keine Zeitbuchung vorhanden
                    _logger.Debug(GetType(), $"ZeitBuchenAsync() ohne offene Buchung");
                    // The position status is refreshed for each new team, but only the last result
                    // in Position and _positionSuche is used when the teams are clocked in below.
                    await SetzeStatusPositionssucheAsync();
                    einzustemplendeTeams.Add(team);
                }

                else if (aktivesTeam == null && !team.Teammitglieder.Any())
                {
                    // A new team without members is dropped and not booked. The loop iterates over
                    // a copy of Teams, so removing the team on the main thread does not disturb
                    // it.
                    Device.BeginInvokeOnMainThread(() => Teams.Remove(team));
                    continue;
                }

                // Team mit aktiver Zeitbuchung
                else
                {
                    // Looks up the open booking of an active team again in the service.
                    var aktiveTeambuchung = _zbs.GetOffeneTeambuchungen().FirstOrDefault(ot => ot.TeamId == team.TeamId);
                    if (aktiveTeambuchung == null)
                    {
                        _logger.Warn(GetType(), $"ZeitBuchenAsync() offeneTeambuchung nicht gefunden trotz aktivem Team!");
                        BuchenMoeglich = true;
                        // Returning here aborts the whole run. None of the groups collected so far
                        // are written, and the collections are not reloaded.
                        return;
                    }

                    // A change within the same minute does not create a new booking. Instead the
                    // open Zeitbuchungen get the new order and Leistung, and they are saved after
                    // the loop with TeambuchungAendern.
                    if (aktiveTeambuchung.IstSelbeMinute(team.ZbVm.ZeitstempelBuchung))
                    {
                        _logger.Debug(GetType(), $"ZeitBuchenAsync() Änderung der Auswahl innerhalb 1 Minute");
                        foreach (var zeitbuchung in aktiveTeambuchung.Zeitbuchungen)
                        {
                            // A hand order with no AuftragsId is stored as id 0, with its
                            // HandauftragsId on the next line.
                            zeitbuchung.AuftragsId = (AuftragId)gebuchtAuftrag.AuftragsId.GetValueOrDefault();
                            zeitbuchung.HandauftragsId = gebuchtAuftrag.HandauftragsId;
                            zeitbuchung.LeistungsId = (LeistungId)gebuchteLeistung.Id;
                            zeitbuchung.Auftragsbezeichnung = gebuchtAuftrag.Bezeichnung;
                            zeitbuchung.Leistungsbezeichnung = gebuchteLeistung.Bezeichnung;
                        }

                        selbeMinuteTeambuchungen.Add(aktiveTeambuchung);
                        continue;
                    }

                    _logger.Debug(GetType(), $"ZeitBuchenAsync() ohne ZeitbuchungAbschliessen");
                    normaleTeamaenderung.Add(team);
                }
            }

            foreach (var item in selbeMinuteTeambuchungen)
            {
                _zbs.TeambuchungAendern(item);
            }

            foreach (var item in normaleTeamaenderung)
            {
                // Each changed team closes its old bookings at jetzt and opens new ones. Each call
                // refreshes the position status itself.
                await ZeitbuchungDurchfuehrenAsync(false, jetzt, item);
            }

            foreach (var item in einzustemplendeTeams)
            {
                item.TeamEinstempeln(Position, _positionSuche);
            }

            // One position search, or one transfer check, covers all teams that were just clocked
            // in.
            if (einzustemplendeTeams.Any())
            {
                if (_positionSuche)
                    _geohelper.StartePositionsermittlung(UpdatePosition, ProcessPosition);
                else
                    _datenuebertragungViewModel.PruefeUebertragung(EGrund.Zeitbuchung);
            }

            await Device.InvokeOnMainThreadAsync(LadeAktiveTeams);

            BuchenMoeglich = true;
        }
        
        /// <summary>
        /// With nachAbschluss true, _positionSuche stays set only when Position is a
        /// NichtErfassteGeoposition with status Fehler; otherwise it is cleared. With false, the
        /// position status is fetched fresh.
        /// </summary>
        private async Task ZeitbuchungDurchfuehrenAsync(bool nachAbschluss, ZonedDateTime bisDateTime, TeamViewModel team)
        {
            if (nachAbschluss)
            {
                if (!(Position is NichtErfassteGeoposition nichtErfassteGeoposition) || nichtErfassteGeoposition.Status != ENichtErfassteGeopositionStatus.Fehler)
                    _positionSuche = false;
            }
            else
            {
                await SetzeStatusPositionssucheAsync();
            }

            var geaendertesTeam = team;
            if (geaendertesTeam == null) return;

            // The team must have an open booking; without a matching active team nothing is
            // booked.
            var aktiveTeam = AktiveTeams.FirstOrDefault(t => t.TeamId == geaendertesTeam.TeamId);
            if (aktiveTeam == null) return;


            var gebuchteLeistung = aktiveTeam.ZbVm.ZeitbuchungLeistung;
            // Uses the Leistung of the booking being closed. For example, AusserHaus sets the flag
            // to true and Betriebsstaette sets it to false, while both Mitarbeitereingabe values
            // keep what the user entered.
            if (gebuchteLeistung.Verpflegungsmehraufwand != EVerpflegungsmehraufwand.MitarbeitereingabeBetriebsstaette
                && gebuchteLeistung.Verpflegungsmehraufwand != EVerpflegungsmehraufwand.MitarbeitereingabeAusserHaus)
            {
                // Nur bei gültigem VMA AusserHaus überschreiben - bei kVA/Verpflegung bleibt der manuell gesetzte AusserHaus-Wert erhalten
                geaendertesTeam.AusserHaus = gebuchteLeistung.Verpflegungsmehraufwand == EVerpflegungsmehraufwand.AusserHaus;
            }

            // Same members means the old bookings are closed and a new booking is made for the
            // same team. Other non-empty members means the team is clocked in anew. No members
            // means the bookings are only closed.
            if (TeammitgliederGleich(aktiveTeam, geaendertesTeam, _zbs))
            {
                aktiveTeam.BuchungenAbschliessen(geaendertesTeam.Bemerkung, bisDateTime, Position, _positionSuche, geaendertesTeam.AusserHaus, geaendertesTeam.GefahreneKilometer);
                geaendertesTeam.TeambuchungAnlegen(Position, _positionSuche);
            }
            else if (geaendertesTeam.Teammitglieder.Any())
            {
                aktiveTeam.BuchungenAbschliessen(geaendertesTeam.Bemerkung, bisDateTime, Position, _positionSuche, geaendertesTeam.AusserHaus, geaendertesTeam.GefahreneKilometer);
                geaendertesTeam.TeamEinstempeln(Position, _positionSuche);
            }
            else
            {
                aktiveTeam.BuchungenAbschliessen(geaendertesTeam.Bemerkung, bisDateTime, Position, _positionSuche, geaendertesTeam.AusserHaus, geaendertesTeam.GefahreneKilometer);
            }

            // If a search is pending after closing, no search starts and no transfer check runs
            // either. Without a search, the transfer check runs right away.
            if (_positionSuche && !nachAbschluss)
                _geohelper.StartePositionsermittlung(UpdatePosition, ProcessPosition);

            else if (!_positionSuche)
                _datenuebertragungViewModel.PruefeUebertragung(EGrund.Zeitbuchung);
        }

        /// <summary>
        /// AusserHaus and MitarbeitereingabeAusserHaus count as away from home. Betriebsstaette and
        /// MitarbeitereingabeBetriebsstaette do not. Any other value throws.
        /// </summary>
        public static bool GetLeistungAusserHaus(ILeistung gebuchteLeistung)
        {
            switch (gebuchteLeistung.Verpflegungsmehraufwand)
            {
                case EVerpflegungsmehraufwand.AusserHaus:
                    return true;
                case EVerpflegungsmehraufwand.Betriebsstaette:
                    return false;
                case EVerpflegungsmehraufwand.MitarbeitereingabeBetriebsstaette:
                    return false;
                case EVerpflegungsmehraufwand.MitarbeitereingabeAusserHaus:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Does no checks itself; FeierabendBuchenAsync does them before booking.
        /// </summary>
        public void FeierabendBuchen()
        {
            ImHintergrundBuchen(FeierabendBuchenAsync);
        }

        /// <summary>
        /// Runs a booking on a background task; a failure is logged and booking is enabled again.
        /// </summary>
        private void ImHintergrundBuchen(Func<Task> buchen)
        {
            // The task is discarded, but every exception is caught inside it. BuchenMoeglich is
            // reset here only on failure, because the booking methods reset it themselves on
            // success.
            _ = Task.Run(async () =>
            {
                try
                {
                    await buchen();
                }
                catch (Exception exception)
                {
                    _logger.Error(GetType(), $"{exception.GetType().Name}: {exception.Message} @@@ {exception.StackTrace}");
                    BuchenMoeglich = true;
                }
            });
        }

        /// <summary>
        /// Checks run in this order: any open booking at all, the first team's open booking, the
        /// minimum length, the user's confirmation, and mandatory notes for every team. It then
        /// closes all bookings, returns to the main page and clears the first team's selection and
        /// the active teams.
        /// </summary>
        private async Task FeierabendBuchenAsync()
        {
            if (!OffeneTeambuchungenVorhanden())
            {
                await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.FeierabendKeineBuchung);
                return;
            }

            // Taken before the dialogs, so the end time is the moment the user tapped, not the
            // moment they confirmed.
            var jetzt = CommonFunctions.GetNow();
            
            // Needs at least one team; an empty Teams list throws here. Only this first team's
            // booking is used for the checks below.
            var geaendertesTeam = Teams[0];
            if (geaendertesTeam == null) return;
            
            var teambuchung = _zbs.GetOffeneTeambuchungen().FirstOrDefault(ot => ot.TeamId == geaendertesTeam.TeamId);
            if (teambuchung == null)
                return;
            
            // Compares against a fresh time rather than jetzt. A booking that started in the
            // current minute is too short to close.
            if (teambuchung.IstSelbeMinute(CommonFunctions.GetNow()))
            {
                await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.FeierabendBuchungZuKurz);
                return;
            }

            if (!await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResourcesCommon.AlleMitarbeiterFeierabend, 
                AppResourcesCommon.ButtonJa, AppResourcesCommon.ButtonNein))
                return;

            if (_bemerkungsfeldAnzeigen == AppKonfig.EBemerkungsfeld.Pflichtfeld)
            {
                // Here only a null or empty note counts as missing, while ValidiereTeams also
                // rejects a note made only of whitespace.
                if (Teams.Any(t => string.IsNullOrEmpty(t.Bemerkung)))
                {
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.KolonneBemerkungFehlt);
                    return;
                }
            }

            BuchenMoeglich = false;
            _logger.Debug(GetType(), $"FeierabendBuchen() ohne ZeitbuchungAbschliessen");
            await FeierabendbuchungDurchfuehrenAsync(false, jetzt);
            await _app.SetzeMainPageAsync();
            BuchenMoeglich = true;
            await Device.InvokeOnMainThreadAsync(() =>
            {
                Teams[0].ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag = null;
                Teams[0].ZbVm.LeistungAuswahlViewModel.GewaehlteLeistung = null;
                AktiveTeams.Clear();
            });
        }

        /// <summary>
        /// Errors are caught and shown in a dialog here, so they never reach the catch in
        /// ImHintergrundBuchen.
        /// </summary>
        private async Task FeierabendbuchungDurchfuehrenAsync(bool nachAbschluss, ZonedDateTime bisDateTime)
        {
            try
            {
                if (nachAbschluss)
                {
                    if (!(Position is NichtErfassteGeoposition nichtErfassteGeoposition) || nichtErfassteGeoposition.Status != ENichtErfassteGeopositionStatus.Fehler)
                        _positionSuche = false;
                }
                else
                {
                    await SetzeStatusPositionssucheAsync();
                }

                foreach (var geaendertesTeam in Teams)
                {
                    // The same AusserHaus rule as in ZeitbuchungDurchfuehrenAsync, applied to
                    // every team before its bookings are closed.
                    var gebuchteLeistung = geaendertesTeam.ZbVm.ZeitbuchungLeistung;
                    // Same AusserHaus rule as for a team change: the Mitarbeitereingabe values keep
                    // the value set by hand.
                    if (gebuchteLeistung.Verpflegungsmehraufwand != EVerpflegungsmehraufwand.MitarbeitereingabeBetriebsstaette
                        && gebuchteLeistung.Verpflegungsmehraufwand != EVerpflegungsmehraufwand.MitarbeitereingabeAusserHaus)
                    {
                        geaendertesTeam.AusserHaus = gebuchteLeistung.Verpflegungsmehraufwand == EVerpflegungsmehraufwand.AusserHaus;
                    }

                    // Unlike the team-change path, this passes true as the final argument when
                    // closing the bookings.
                    geaendertesTeam.BuchungenAbschliessen(geaendertesTeam.Bemerkung, bisDateTime, Position, _positionSuche, geaendertesTeam.AusserHaus, geaendertesTeam.GefahreneKilometer, true);
                }

                if (_positionSuche && !nachAbschluss)
                    _geohelper.StartePositionsermittlung(UpdatePosition, ProcessPosition);

                else if (!_positionSuche)
                    _datenuebertragungViewModel.PruefeUebertragung(EGrund.Feierabendbuchung);
            }
            catch (Exception exception)
            {
                _logger.Error(GetType(), $"{exception.GetType().Name}: {exception.Message} @@@ {exception.StackTrace}");
                await _app.ShowAlert(AppResourcesCommon.PopupFehler, string.Format(AppResources.FeierabendbuchungFehler, exception.GetType().Name, exception.Message));
            }
        }
        #region Vergleichen

        /// <summary>
        /// Two teams are equal only if their order, Leistung, hand order and members all match.
        /// Both teams must have a selected Leistung, which ValidiereTeams ensures for the edited
        /// team before it calls this.
        /// </summary>
        private static bool VergleicheTeams(TeamViewModel team1, TeamViewModel team2, ZeitbuchungService zbs)
        {
            var leistung1 = team1.ZbVm.LeistungAuswahlViewModel.GewaehlteLeistung.Id;
            var leistung2 = team2.ZbVm.LeistungAuswahlViewModel.GewaehlteLeistung.Id;

            var idAuftrag1 = team1.ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag?.AuftragsId;
            var idAuftrag2 = team2.ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag?.AuftragsId;

            var handauftragid1 = team1.ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag?.HandauftragsId;
            var handauftragid2 = team2.ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag?.HandauftragsId;

            return PruefeAuftragLeistungGleich(idAuftrag1, idAuftrag2, leistung1, leistung2, handauftragid1, handauftragid2)
                && TeammitgliederGleich(team1, team2, zbs);
        }

        /// <summary>
        /// Compares the three ids with lifted nullable equality, so two null ids count as equal.
        /// For example, two hand orders with no AuftragsId, the same Guid and Leistung 7 give true.
        /// </summary>
        public static bool PruefeAuftragLeistungGleich(int? team1AuftragId, int? team2AuftragId, int team1LeistungId, int team2LeistungId, Guid? team1HandauftragId, Guid? team2HandauftragId)
        {
            if (team1AuftragId != team2AuftragId) return false;

            if (team1LeistungId != team2LeistungId) return false;

            if (team1HandauftragId != team2HandauftragId) return false;
            return true;
        }

        /// <summary>
        /// Both teams must still match the members stored in the service under their TeamId and
        /// must match each other. Sets ignore order and duplicates. For example, with stored
        /// members {1,2} and edited members {1,3}, the counts match but the comparison with the
        /// stored set fails, so the result is false.
        /// </summary>
        private static bool TeammitgliederGleich(TeamViewModel team1, TeamViewModel team2, ZeitbuchungService zbs)
        {
            if (team1.Teammitglieder.Count != team2.Teammitglieder.Count)
                return false;

            var teammitgliederOffeneTeambuchung1 = new HashSet<int>(zbs.GetTeam(team1.TeamId).Teammitglieder.Select(tm => tm.Id));
            var teammitgliederOffeneTeambuchung2 = new HashSet<int>(zbs.GetTeam(team2.TeamId).Teammitglieder.Select(tm => tm.Id));
            
            var teammitgliederModel1 = new HashSet<int>(team1.Teammitglieder.Select(tm => tm.Id));
            var teammitgliederModel2 = new HashSet<int>(team2.Teammitglieder.Select(tm => tm.Id));

            bool istTeamModell1GleichGebuchteTeambuchung1 = HashSet<int>.CreateSetComparer().Equals(teammitgliederModel1, teammitgliederOffeneTeambuchung1);
            bool istTeammodell2GleichGebuchteTeambuchung2 = HashSet<int>.CreateSetComparer().Equals(teammitgliederModel2, teammitgliederOffeneTeambuchung2);

            if (!istTeamModell1GleichGebuchteTeambuchung1 || !istTeammodell2GleichGebuchteTeambuchung2)
                return false;

            return HashSet<int>.CreateSetComparer().Equals(teammitgliederModel1, teammitgliederModel2);
        }
        #endregion

        /// <summary>
        /// A new team is not in AktiveTeams, so the next ZeitBuchenAsync treats it as a team to
        /// clock in. The handler keeps each employee selected in one team at most.
        /// </summary>
        public void TeamAnlegen(List<IMitarbeiter> mitarbeiter)
        {
            var abvm = new AuftragsBaumViewModel(_app, _database, _konfig, _logger);
            var lavm = new LeistungListViewModel(_database, _logger, _app);
            var zbvm = new ZeitbuchungViewModel(_app, _zbs, abvm, lavm, _datenuebertragungViewModel, _database, _konfig, _logger);
            var teamViewModel = new TeamViewModel(AlleAusgewaehltenMitarbeiter, zbvm, _zbs, mitarbeiter, Zusatzinfos);
            teamViewModel.MitarbeiterAuswahlGeaendert += TeamModel_MitarbeiterAuswahlGeaendert;
            Teams.Add(teamViewModel);
            OnPropertyChanged("Teams");
        }

        #region Positionsermittlung

        /// <summary>
        /// Updates both fields used by the booking calls. When capture is inactive, the location
        /// text is blanked instead of being formatted.
        /// </summary>
        private async Task SetzeStatusPositionssucheAsync()
        {
            var (positionssuche, geoposition) = await _geohelper.SetzeStatusPositionssucheAsync();
            _positionSuche = positionssuche;
            Position = geoposition;
            if (geoposition is NichtErfassteGeoposition nichtErfassteGeoposition
                && nichtErfassteGeoposition.Status == ENichtErfassteGeopositionStatus.Inaktiv)
                StandortText = "";
            else
                StandortText = GeopositionHelper.UpdateStandortText(geoposition, false);
        }

        /// <summary>
        /// Callback for interim results during a search; only the displayed text changes.
        /// </summary>
        public void UpdatePosition(Fentetor.BusinessLayer.Domainmodel.IGeoposition pos)
        {
            _logger.Debug(GetType(), $"UpdatePosition() pos: {pos}");
            StandortText = GeopositionHelper.UpdateStandortText(pos, false);
        }

        /// <summary>
        /// Callback for the final result. It stores the position, fills it into the open bookings,
        /// ends the search and starts the transfer. The reason is Zeitbuchung while any open
        /// booking remains, otherwise Feierabendbuchung.
        /// </summary>
        public void ProcessPosition(Fentetor.BusinessLayer.Domainmodel.IGeoposition pos)
        {
            _logger.Debug(GetType(), $"ProcessPosition() pos: {pos}");
            Position = pos;
            StandortText = GeopositionHelper.UpdateStandortText(pos, true);
            _zbs.PositionNachtragen(pos);
            _positionSuche = false;
            _datenuebertragungViewModel.PruefeUebertragung(OffeneTeambuchungenVorhanden() ? EGrund.Zeitbuchung : EGrund.Feierabendbuchung);
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Deselects the employee in every team, then selects them in the team that raised the
        /// event. First throws if a team has no tile for that employee.
        /// </summary>
        private void TeamModel_MitarbeiterAuswahlGeaendert(IMitarbeiter mitarbeiter, TeamViewModel team)
        {
            foreach (TeamViewModel item in Teams)
            {
                item.MitarbeiterKachelViewModels.First(mkvm => mkvm.Mitarbeiter.Id == mitarbeiter.Id).Ausgewaehlt = false;
            }

            team.MitarbeiterKachelViewModels.First(mkvm => mkvm.Mitarbeiter.Id == mitarbeiter.Id).Ausgewaehlt = true;
        }
        
        /// <summary>
        /// Returns the first failure found, walking the teams in order. A team with no selected
        /// members and no order passes. The single-team rules apply only when exactly one team is
        /// listed, and the note is required only for teams that already have an open booking.
        /// </summary>
        public static Validierungsstatus ValidiereTeams(List<TeamViewModel> teams, List<TeamViewModel> aktiveTeams, ZeitbuchungService zbs, bool bemerkungPflichtfeld)
        {
            foreach (var teamViewModel in teams)
            {
                var auftrag = teamViewModel.ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag;
                var leistung = teamViewModel.ZbVm.LeistungAuswahlViewModel.GewaehlteLeistung;
                var mitarbeiterAusgewaehlt = teamViewModel.MitarbeiterKachelViewModels.Where(mk => mk.Ausgewaehlt).Select(m => m.Mitarbeiter).Any();

                // For example, with two teams, a second team that has members but no Leistung
                // returns KeinAuftragLeistung.
                if ((auftrag == null || leistung == null) && mitarbeiterAusgewaehlt)
                    return Validierungsstatus.KeinAuftragLeistung;

                if (teams.Count == 1)
                {
                    if (!mitarbeiterAusgewaehlt)
                        return Validierungsstatus.EinzigesTeamKeineMitarbeiter;

                    var aktivesTeam = aktiveTeams.FirstOrDefault(t => t.TeamId == teamViewModel.TeamId);
                    if (aktivesTeam != null && VergleicheTeams(teamViewModel, aktivesTeam, zbs))
                        return Validierungsstatus.EinzigesTeamBuchungGleich;
                }

                if (bemerkungPflichtfeld)
                {
                    var aktivesTeam = aktiveTeams.FirstOrDefault(t => t.TeamId == teamViewModel.TeamId);
                    // A note made only of whitespace counts as missing.
                    if (aktivesTeam != null && string.IsNullOrWhiteSpace(teamViewModel.Bemerkung))
                        return Validierungsstatus.PlichtbemerkungFehlt;
                }

            }

            return Validierungsstatus.ValidierungOk;
        }
    }
}
