/*
 * Drives the booking screen for clocking in, changing task and ending the day. The commands run
 * ZeitBuchenAsync or FeierabendBuchenAsync on a background task. These compare the selected order
 * and service with the employee's open booking and then fire ZeitBuchen into a Stateless state
 * machine. Two flags set beforehand pick the branch: BuchenMitAbschluss says whether the
 * completion page must open, and BuchenMitPosition whether a position must still arrive. Entry
 * actions open that page, start the position search, save through ZeitbuchungService, back-fill a
 * late position and start the transfer, each firing the next trigger until the machine is back in
 * Inaktiv. Property setters raise their notifications on the main thread because those background
 * tasks write them.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Fentetor.App2.Functions;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.App2.Views;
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
using Fentetor.Utils;
using NodaTime;
using Stateless;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

#endregion

namespace Fentetor.App2.ViewModels
{
    /// <summary>
    /// Preserve with AllMembers keeps the Xamarin linker from stripping any member of this class,
    /// including those reached only through bindings.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ZeitbuchungViewModel : INotifyPropertyChanged, IAuftragLeistungProvider
    {
        /// <summary>
        /// Each Buchung state combines the status of the completion input (Abschluss) and of the
        /// position (Pos). Inaktiv is the first member, so it is the default value of _buchungState
        /// and therefore the machine's starting state; it is entered at construction without
        /// running its OnEntry action.
        /// </summary>
        private enum State
        { /// <summary>
          ///     Start: Die App befindet sich im Standby-Zustand
          /// </summary>
            Inaktiv, /// <summary>
                     ///     Fehlende Abschlussangaben,
                     ///     Fehlende Position
                     /// </summary>
            BuchungAbschlussFehltPosFehlt, /// <summary>
                                           ///     Fehlende Abschlussangaben,
                                           ///     Position vorhanden
                                           /// </summary>
            BuchungAbschlussFehltPosDa, /// <summary>
                                        ///     Fehlende Abschlussangaben,
                                        ///     aber keine Position
                                        /// </summary>
            BuchungAbschlussFehltPosUnnoetig, /// <summary>
                                              ///     Abschlussangaben,
                                              ///     Fehlende Position
                                              /// </summary>
            BuchungAbschlussDaPosFehlt, /// <summary>
                                        ///     Keine Abschlussangaben,
                                        ///     Fehlende Position
                                        /// </summary>
            BuchungAbschlussUnnoetigPosFehlt, /// <summary>
                                              /// Position wird erwartet (nach Speicherung)
                                              /// </summary>
            PosErwarten, /// <summary>
                         /// Position wird nachgetragen
                         /// </summary>
            PosNachtragen, /// <summary>
                           ///     Buchungen werden durchgeführt
                           /// </summary>
            BuchungenDurchfuehren, /// <summary>
                                   /// Buchungen werden in die DB geschrieben
                                   /// </summary>
            BuchungenUebertragen
        }

        /// <summary>
        /// Triggers come from the public entry points (ZeitbuchungAbschliessen,
        /// AbschliessenAbbrechen, ProcessPosition) and from entry actions that fire the next step
        /// once they finish, such as SpeichernFertig after saving.
        /// </summary>
        private enum Trigger
        { /// <summary>
          ///     Das Einstempeln soll erfolgen.
          ///     Falls eine Position erfasst und nachgetragen werden soll,
          ///     wird sie in PositionEmpfangen abgewartet.
          /// </summary>
            ZeitBuchen, /// <summary>
                        ///     Die Abschlussangaben werden geschrieben.
                        /// </summary>
            ZeitbuchungAbschliessen, /// <summary>
                                     /// Beim Abschluss besteht der Wunsch der Bearbeitung auf diesem Screen beendet wird.
                                     /// </summary>
            AbschliessenAbbrechen, /// <summary>
                                   ///     Die (falls nötige) Position wurde empfangen
                                   ///     (und muss evt. noch in der DB nachgetragen werden).
                                   /// </summary>
            PositionEmpfangen, /// <summary>
                               ///     Die Position wurde nun nachgetragen.
                               /// </summary>
            PositionNachtragenFertig, /// <summary>
                                      ///     Die Speicherung der Buchungen wurde dann erfolgreich ausgeführt
                                      /// </summary>
            SpeichernFertig, /// <summary>
                             ///     Die Übertragung der Buchungen wurde bestätigt
                             /// </summary>
            UebertragungGestartet
        }


        public event PropertyChangedEventHandler PropertyChanged;
        public AuftragsBaumViewModel AuftragsbaumViewModel { get; set; }
        public LeistungListViewModel LeistungAuswahlViewModel { get; set; }
        /// <summary>
        /// Reads through to the child view models, so this reflects the current selection, not the
        /// open booking.
        /// </summary>
        public AuftragsbaumItem ZeitbuchungAuftrag => AuftragsbaumViewModel.GewaehlterAuftrag;
        public ILeistung ZeitbuchungLeistung => LeistungAuswahlViewModel.GewaehlteLeistung;
        /// <summary>
        /// Loaded by SetzeInfo for the current employee and set to null after a successful
        /// Feierabend booking; AuswahlGeaendert compares the selection against it.
        /// </summary>
        public IZeitbuchung OffeneBuchung { get; set; }

        /// <summary>
        /// Upper bound for Bemerkung, checked in ZeitbuchungAbschliessen before the state machine
        /// is fired.
        /// </summary>
        public static readonly int BemerkungMaxLaenge = 250;

        private ZonedDateTime _zeitstempelBuchung;

        /// <summary>
        /// Set to the current time at the start of each booking attempt and used as the booking
        /// instant when saving. The notification is posted to the main thread because the setter
        /// runs on a background task.
        /// </summary>
        public ZonedDateTime ZeitstempelBuchung
        {
            get => _zeitstempelBuchung;
            set
            {
                _zeitstempelBuchung = value;
                Device.BeginInvokeOnMainThread(() => OnPropertyChanged());
            }
        }

        /// <summary>
        ///     Ob es sich beim zu erfassenden Ereignis um einen Feierabend handelt.
        ///     Ist das der Fall, wird der <see cref="Auftrag" /> und die
        ///     <see cref="Leistung" /> auf <c>null</c> gesetzt.
        /// </summary>
        public bool IstFeierabend { get; set; }

        public string Bemerkung { get; set; }

        /// <summary>
        /// Filled by SetzeStatusPositionssucheAsync before ZeitBuchen is fired and replaced by
        /// ProcessPosition when the search delivers a result; the save and back-fill steps read it
        /// from here.
        /// </summary>
        public IGeoposition Position { get; private set; }

        private bool _buchenMoeglich = true;

        /// <summary>
        /// Gates both booking commands. It is set false while an attempt runs and true again on
        /// each early exit, on each caught error and on entering Inaktiv.
        /// </summary>
        public bool BuchenMoeglich
        {
            get => _buchenMoeglich;
            set
            {
                _buchenMoeglich = value;
                Device.BeginInvokeOnMainThread(() =>
                {
                    OnPropertyChanged();
                    // Both commands use BuchenMoeglich as their canExecute, so they must be told
                    // to re-query it; the null-conditional skips a command that has not been
                    // created yet.
                    ZeitBuchenCommand?.ChangeCanExecute();
                    FeierabendBuchenCommand?.ChangeCanExecute();
                });
            }
        }

        private string _status;

        public string Status
        {
            get => _status;
            set
            {
                // Equal values return early so no notification fires; value must not be null,
                // because Equals is called on it.
                if(value.Equals(_status, StringComparison.Ordinal))
                    return;

                _status = value;
                Device.BeginInvokeOnMainThread(() =>
                {
                    OnPropertyChanged();
                    // StatusAnzeigen is derived from Status, so it needs its own notification.
                    OnPropertyChanged("StatusAnzeigen");
                });
            }
        }

        public bool StatusAnzeigen => !string.IsNullOrWhiteSpace(Status);

        private string _standortText;

        public string StandortText
        {
            get => _standortText;
            set
            {
                // Same early return as Status; StandortSichtbar is derived from this text and is
                // notified alongside it.
                if(value.Equals(_standortText, StringComparison.Ordinal))
                    return;

                _standortText = value;
                Device.BeginInvokeOnMainThread(() =>
                {
                    OnPropertyChanged();
                    OnPropertyChanged("StandortSichtbar");
                });
            }
        }

        public bool StandortSichtbar => !string.IsNullOrWhiteSpace(StandortText);

        /// <summary>
        /// Chosen anew in each attempt by ZeitBuchenAsync or FeierabendBuchenAsync and read by the
        /// ZeitBuchen guards in Inaktiv to decide whether the completion page opens.
        /// </summary>
        private bool BuchenMitAbschluss { get; set; }

        /// <summary>
        ///     Enum abfragen ob Bemerkungsfeld angezeigt wird
        /// </summary>
        private bool BuchenMitBemerkung => _konfig.GetKonfig<int>(AppKonfig.Bemerkungsfeld).Wert != 0;

        /// <summary>
        ///     Abfragen ob das Feature Verpflegungsmehraufwand aktiv ist
        /// </summary>
        private bool HatVerpflegung => _konfig.GetKonfig<bool>(AppKonfig.FeatureVerpflegungsmehraufwand).Wert;

        /// <summary>
        /// Taken from the result of the geohelper's position status check. The guards read it to
        /// decide whether a position must still arrive, and the service receives it alongside
        /// Position.
        /// </summary>
        private bool BuchenMitPosition { get; set; }

        /// <summary>
        /// Derived from the Verpflegungsmehraufwand of the open booking's service, not of the new
        /// selection. It is reset to false when clocking in without an open booking.
        /// </summary>
        public bool AusserHaus { get; set; }

        /// <summary>
        /// Reset to null at the start of each attempt; this class only passes it on to the service.
        /// </summary>
        public int? GefahreneKilometer { get; set; }

        /// <summary>
        ///     Der Service der die Zeitbuchungen verwaltet.
        /// </summary>
        private readonly ZeitbuchungService _zeitbuchungService;

        private readonly IApp _app;
        private readonly DatenuebertragungViewModel _datenuebertragungViewModel;
        private readonly IDatabaseService _database;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;

        /// <summary>
        /// Built in the constructor from the same app, logger and configuration. It serves both the
        /// one-off position status check and the ongoing position search.
        /// </summary>
        private readonly GeopositionHelper _geohelper;

        /// <summary>
        ///     Der aktuelle Zustand der Statemachine
        /// </summary>
        private State _buchungState;

        /// <summary>
        /// Built over _buchungState through an accessor and a mutator, so that field, not the
        /// machine, holds the current state.
        /// </summary>
        private readonly StateMachine<State, Trigger> _stateMachine;

        public Command ZeitBuchenCommand { get; }

        public Command AuswahlZuruecksetzenCommand { get; }

        public Command FeierabendBuchenCommand { get; }

        /// <summary>
        /// False when there is no open booking. Also false when the order or service selection is
        /// incomplete, because IstAuswahlUnveraendert treats an incomplete selection as unchanged.
        /// </summary>
        public bool AuswahlGeaendert => OffeneBuchung != null && !IstAuswahlUnveraendert(OffeneBuchung);

        /// <summary>
        /// The state machine is set up before the commands exist. The commands' canExecute reads
        /// BuchenMoeglich, which starts as true from its field initializer.
        /// </summary>
        public ZeitbuchungViewModel(IApp app, ZeitbuchungService zeitbuchungService,
                                      AuftragsBaumViewModel auftragsbaumViewModel,
                                      LeistungListViewModel leistungAuswahlViewModel,
                                      DatenuebertragungViewModel datenuebertragungViewModel, IDatabaseService database,
                                      AppKonfig konfig, Logger logger)
        {
            _app = app;
            _zeitbuchungService = zeitbuchungService;
            AuftragsbaumViewModel = auftragsbaumViewModel;
            LeistungAuswahlViewModel = leistungAuswahlViewModel;
            _datenuebertragungViewModel = datenuebertragungViewModel;
            _database = database;
            _konfig = konfig;
            _logger = logger;

            _geohelper = new GeopositionHelper(_app, _logger, _konfig);

            _stateMachine = SetupStateMachine();

            ZeitBuchenCommand = new Command(ZeitBuchen, () => BuchenMoeglich);
            FeierabendBuchenCommand = new Command(FeierabendBuchen, () => BuchenMoeglich);
            AuswahlZuruecksetzenCommand = new Command(AuswahlZuruecksetzen);
        }

        /// <summary>
        /// AuswahlGeaendert is computed, so callers raise its notification after anything that
        /// changes the selection or the open booking.
        /// </summary>
        public void PruefeAuswahlGeaendert()
        {
            OnPropertyChanged(nameof(AuswahlGeaendert));
        }

        /// <summary>
        /// Reloads the open booking and restores its order and service selection with the reset
        /// flag set, then refreshes AuswahlGeaendert.
        /// </summary>
        private void AuswahlZuruecksetzen()
        {
            SetzeInfo(false, true);
            PruefeAuswahlGeaendert();
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // laufende properties-checks auf lokale Kopie kopieren
            var handler = PropertyChanged;

            // Property-Event
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Zeitbuchungszustandsmaschine

        /// <summary>
        /// With both flags set, the completion page opens and the position search starts; whichever
        /// finishes first picks the route. If the position comes first, the path runs through
        /// BuchungAbschlussFehltPosDa to BuchungenDurchfuehren. If completion comes first, the
        /// booking is saved at once in BuchungAbschlussDaPosFehlt, then the machine waits in
        /// PosErwarten and back-fills the position in PosNachtragen. Every saving path ends in
        /// BuchungenUebertragen, which returns to Inaktiv.
        /// </summary>
        private StateMachine<State, Trigger> SetupStateMachine()
        {
            // Initialer Zustand: Die Buchungszeit steht noch nicht fest
            var stateMachine = new StateMachine<State, Trigger>(() => _buchungState, ChangeState);

            // Automatischaktualisierung der Position, solange sie nur im
            // Status Inaktiv angefordert wird
            stateMachine.Configure(State.Inaktiv).OnEntry(SetzeAusgangszustand)
                        .PermitReentry(Trigger.PositionEmpfangen);

            // The four guards cover each combination of BuchenMitAbschluss and BuchenMitPosition
            // exactly once, so exactly one of them holds when ZeitBuchen fires. For example,
            // Abschluss true and Position false leads to BuchungAbschlussFehltPosUnnoetig.
            stateMachine.Configure(State.Inaktiv)
                        .PermitIf(Trigger.ZeitBuchen, State.BuchungAbschlussFehltPosFehlt,
                                  () => BuchenMitAbschluss && BuchenMitPosition);
            stateMachine.Configure(State.Inaktiv)
                        .PermitIf(Trigger.ZeitBuchen, State.BuchungAbschlussFehltPosUnnoetig,
                                  () => BuchenMitAbschluss && !BuchenMitPosition);
            stateMachine.Configure(State.Inaktiv)
                        .PermitIf(Trigger.ZeitBuchen, State.BuchungAbschlussUnnoetigPosFehlt,
                                  () => !BuchenMitAbschluss && BuchenMitPosition);
            stateMachine.Configure(State.Inaktiv)
                        .PermitIf(Trigger.ZeitBuchen, State.BuchungenDurchfuehren,
                                  () => !BuchenMitAbschluss && !BuchenMitPosition);

            // Entry opens the completion page and starts the position search, so the two can
            // finish in either order; the next state records which came first.
            stateMachine.Configure(State.BuchungAbschlussFehltPosFehlt)
                        .OnEntryAsync(StarteAbschlussAsync)
                        .OnEntry(() => StartePositionssuche())
                        .Permit(Trigger.PositionEmpfangen, State.BuchungAbschlussFehltPosDa)
                        .Permit(Trigger.ZeitbuchungAbschliessen, State.BuchungAbschlussDaPosFehlt)
                        .Permit(Trigger.AbschliessenAbbrechen, State.Inaktiv);
            // The position is already here, so completing leads straight to a full save.
            stateMachine.Configure(State.BuchungAbschlussFehltPosDa)
                        .Permit(Trigger.ZeitbuchungAbschliessen, State.BuchungenDurchfuehren)
                        .Permit(Trigger.AbschliessenAbbrechen, State.Inaktiv);
            // No position is needed, so only the completion page is opened.
            stateMachine.Configure(State.BuchungAbschlussFehltPosUnnoetig)
                        .OnEntryAsync(StarteAbschlussAsync)
                        .Permit(Trigger.ZeitbuchungAbschliessen, State.BuchungenDurchfuehren)
                        .Permit(Trigger.AbschliessenAbbrechen, State.Inaktiv);
            // Reached when completion arrived before the position. The booking is saved now and
            // the position is written later via PosErwarten; no search is started here because it
            // is still running from the previous state.
            stateMachine.Configure(State.BuchungAbschlussDaPosFehlt)
                        .OnEntryAsync(SpeichereBuchungenAsync)
                        .Permit(Trigger.SpeichernFertig, State.PosErwarten);
            // No completion page is needed: the booking is saved at once while the position search
            // starts, and the position is back-filled later.
            stateMachine.Configure(State.BuchungAbschlussUnnoetigPosFehlt)
                        .OnEntryAsync(SpeichereBuchungenAsync)
                        .OnEntry(() => StartePositionssuche())
                        .Permit(Trigger.SpeichernFertig, State.PosErwarten);

            // Waits only for the position; no other trigger is permitted here.
            stateMachine.Configure(State.PosErwarten)
                        .Permit(Trigger.PositionEmpfangen, State.PosNachtragen);
            // NachtragenDerPosition hands Position to the service and fires
            // PositionNachtragenFertig itself.
            stateMachine.Configure(State.PosNachtragen)
                        .OnEntry(NachtragenDerPosition)
                        .Permit(Trigger.PositionNachtragenFertig, State.BuchungenUebertragen);
            // Reached directly from Inaktiv when neither flag is set, or after completion when no
            // position is outstanding.
            stateMachine.Configure(State.BuchungenDurchfuehren)
                        .OnEntryAsync(SpeichereBuchungenAsync)
                        .Permit(Trigger.SpeichernFertig, State.BuchungenUebertragen);
            // Entry starts the transfer check and fires UebertragungGestartet, returning to
            // Inaktiv, whose entry re-enables the commands.
            stateMachine.Configure(State.BuchungenUebertragen)
                        .OnEntry(UebertrageBuchungen)
                        .Permit(Trigger.UebertragungGestartet, State.Inaktiv);

            return stateMachine;
        }

        /// <summary>
        /// State mutator for the machine: logs each transition with the old and the new state, then
        /// stores the new one in _buchungState.
        /// </summary>
        private void ChangeState(State state)
        {
            _logger.Debug(GetType(), "ChangeState von " + _buchungState + " zu " + state);
            _buchungState = state;
        }

        /// <summary>
        /// The background booking tasks fire through here because entry actions open pages and show
        /// alerts.
        /// </summary>
        private async Task TriggerStateMachineAsync(Trigger trigger)
        {
            // befeuern auf UI-Thread ausführen
            await ThreadingFunctions.RunOnMainThread(async () => { await _stateMachine.FireAsync(trigger); });
        }
        /// <summary>
        /// Entry action of Inaktiv; it runs on every return there, including the reentry caused by
        /// PositionEmpfangen.
        /// </summary>
        private void SetzeAusgangszustand()
        {
            BuchenMoeglich = true;
        }
        /// <summary>
        /// Passes this view model and the remark setting to the completion page. From the
        /// completion states, only ZeitbuchungAbschliessen or AbschliessenAbbrechen move the
        /// machine on.
        /// </summary>
        private async Task StarteAbschlussAsync()
        {
            await _app.OeffnePageAsync(new ZeitbuchungAbschliessenPage(this, BuchenMitBemerkung, _database));
        }

        /// <summary>
        /// Closes the current page and sends the machine back to Inaktiv, whose entry sets
        /// BuchenMoeglich again; neither call is awaited.
        /// </summary>
        public void AbschliessenAbbrechen()
        {
             _app.SchliesseAktuellePageAsync(false);
            _stateMachine.FireAsync(Trigger.AbschliessenAbbrechen);
        }

        /// <summary>
        /// UpdatePosition only refreshes the location text; ProcessPosition stores the position and
        /// fires PositionEmpfangen.
        /// </summary>
        private void StartePositionssuche()
        {
            _geohelper.StartePositionsermittlung(UpdatePosition, ProcessPosition);
        }

        /// <summary>
        /// Runs after the booking has already been saved, handing the late Position to the
        /// service's back-fill call before the machine moves on to the transfer.
        /// </summary>
        private void NachtragenDerPosition()
        {
            _zeitbuchungService.PositionNachtragen(Position);
            _stateMachine.FireAsync(Trigger.PositionNachtragenFertig);
        }

        /// <summary>
        /// IstFeierabend picks the transfer reason; it still holds the value from the attempt that
        /// led here.
        /// </summary>
        private void UebertrageBuchungen()
        {
            _datenuebertragungViewModel.PruefeUebertragung(IstFeierabend ? EGrund.Feierabendbuchung : EGrund.Zeitbuchung);

            _stateMachine.FireAsync(Trigger.UebertragungGestartet);
        }
        #endregion Zeitbuchungszustandsmaschine

        /// <summary>
        /// Refreshes OffeneBuchung, the selection, the status and the location text from stored
        /// data. fromHandauftrag chooses between restoring the open booking's selection and
        /// selecting the newest Handauftrag. Any exception is only logged, and fields already set
        /// before it keep their values.
        /// </summary>
        public void SetzeInfo(bool fromHandauftrag, bool zuruecksetzen)
        {
            try
            {
                OffeneBuchung = _zeitbuchungService.GetOffeneBuchung(
                    MitarbeiterService.GetMitarbeiterId(_konfig, _database));
                if(!fromHandauftrag)
                {
                    SetzeAuswahl(OffeneBuchung, zuruecksetzen);
                }
                else
                {
                    // Selects the Handauftrag with the highest Id, the one just saved. If none
                    // exists, the selection stays unchanged.
                    var ha = _database.GetHandauftraege().OrderByDescending(h => h.Id).FirstOrDefault();
                    if(ha != null)
                        AuftragsbaumViewModel.SetzeGewaehltenAuftrag(null, ha.Uuid, true);
                }

                SetzeStatusMessage(OffeneBuchung);

                StandortText = GeopositionHelper.UpdateStandortText(OffeneBuchung?.PosVon, true);
                // On UWP the location text is always cleared, which hides it there.
                if(Device.RuntimePlatform == Device.UWP)
                    StandortText = "";
            }
            catch(Exception exception)
            {
                _logger.Error(GetType(),
                                $"{exception.GetType().Name}: {exception.Message} @@@ {exception.StackTrace}");
            }
        }

        /// <summary>
        /// Without an open booking the current selection is left as it is.
        /// </summary>
        private void SetzeAuswahl(IZeitbuchung zb, bool zuruecksetzen)
        {
            if(zb == null)
                return;

            // Auftrag- oder Handauftragsauswahl
            AuftragsbaumViewModel.SetzeGewaehltenAuftrag(zb.AuftragsId, zb.HandauftragsId, zuruecksetzen);

            // Leistungsauswahl
            LeistungAuswahlViewModel.GewaehlteLeistung = _database.GetLeistung(zb.LeistungsId);
        }

        /// <summary>
        /// Takes the order and service from team details instead of an open booking, without the
        /// reset flag; td must not be null.
        /// </summary>
        public void SetzeAuswahl(Teamdetails td)
        {
            Check.NotNull(td, nameof(td));

            // Auftrag- oder Handauftragsauswahl
            AuftragsbaumViewModel.SetzeGewaehltenAuftrag(td.AuftragsId, td.HandauftragsId, false);

            // Leistungsauswahl
            LeistungAuswahlViewModel.GewaehlteLeistung = _database.GetLeistung(td.LeistungsId);
        }

        /// <summary>
        /// An empty Status also hides the status area through StatusAnzeigen.
        /// </summary>
        private void SetzeStatusMessage(IZeitbuchung zb)
        {
            if(zb != null)
            {
                Status = string.Format(AppResources.ZeitbuchungAktuell,
                    CommonFunctions.GetTimeIfTodayOrDateTime(zb.Von));
            }
            else
            {
                Status = "";
            }
        }

        /// <summary>
        /// Runs the booking on a background task so the command returns at once. The async lambda
        /// becomes an async void delegate, so the started task ends at its first await;
        /// ZeitBuchenAsync therefore handles all its errors itself.
        /// </summary>
        private void ZeitBuchen()
        {
            var task = new Task(
                async () => { await ZeitBuchenAsync(); });
            task.Start();
        }

        /// <summary>
        /// Books the current selection against the open booking. The same selection is refused, no
        /// open booking means clocking in, a change within the same minute overwrites the open
        /// booking, and any other change goes through the state machine with or without the
        /// completion page. Every early exit sets BuchenMoeglich back to true; the state machine
        /// paths leave that to Inaktiv.
        /// </summary>
        private async Task ZeitBuchenAsync()
        {
            try
            {
                // Ausgewählten Auftrag
                var gewaehlterAuftrag = AuftragsbaumViewModel.GewaehlterAuftrag;
                // Ausgewählte Leistung
                var gebuchteLeistung = LeistungAuswahlViewModel.GewaehlteLeistung;
                // Both an order and a service must be selected; otherwise the attempt stops before
                // the commands are disabled.
                if(gewaehlterAuftrag == null || gebuchteLeistung == null)
                {
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis,
                        AppResources.ZeitbuchungFehlerKeineAuswahl);
                    return;
                }

                // Per-attempt values are reset before any branch so nothing carries over from the
                // last attempt, including an IstFeierabend left by an end-of-day booking.
                BuchenMitAbschluss = false; // Annahme: Keine Abschlussbuchung nötig
                BuchenMoeglich = false;
                ZeitstempelBuchung = CommonFunctions.GetNow();
                Bemerkung = null;
                IstFeierabend = false;
                GefahreneKilometer = null;

                var mitarbeiterId = MitarbeiterService.GetMitarbeiterId(_konfig, _database);

                // Gibt es eine offene Zeitbuchung?
                var zeitbuchung = _zeitbuchungService.GetOffeneBuchung(mitarbeiterId);

                // Gibt es keine Änderungen?
                if(IstAuswahlUnveraendert(zeitbuchung))
                {
                    _logger.Debug(GetType(), "ZeitBuchenAsync() Auswahl unverändert");
                    _logger.Debug(GetType(),
                        "  Auswahl " + gewaehlterAuftrag + " " + gebuchteLeistung);

                    _logger.Debug(GetType(),
                        "  Laufende Buchung AuftragsId=" + (zeitbuchung?.AuftragsId) +
                        " HandauftragsId='" + (zeitbuchung?.HandauftragsId) + "'" +
                        " LeistungsId=" + zeitbuchung?.LeistungsId);

                    // Booking the same order and service again would change nothing, so the user
                    // is told and the commands are re-enabled.
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.ZeitbuchungKeineAenderung);

                    BuchenMoeglich = true;
                    return;
                }

                // Einstempeln ohne offene Buchung
                if(zeitbuchung == null)
                {
                    // Clocking in with no open booking: there is nothing to close, so
                    // BuchenMitAbschluss stays false and the machine either saves directly or
                    // saves and then waits for the position.
                    AusserHaus = false;
                    GefahreneKilometer = null;

                    _logger.Debug(GetType(), "ZeitBuchenAsync() Einstempeln ohne offene Buchung");
                    await SetzeStatusPositionssucheAsync();
                    await TriggerStateMachineAsync(Trigger.ZeitBuchen);
                    return;
                }

                // Für AusserHaus-Merkmal brauchen wir gebuchte Leistung
                var gebuchteLeistung2 = _database.GetLeistung(zeitbuchung.LeistungsId);

                // AusserHaus comes from the service of the booking being closed, which may differ
                // from the newly selected one.
                AusserHaus = GetLeistungAusserHaus(gebuchteLeistung2);

                // When IstSelbeMinute matches the open booking to ZeitstempelBuchung, that booking
                // is rewritten with the new order and service and saved in place instead of being
                // closed and followed by a new one. The state machine is not involved in this
                // case.
                if(zeitbuchung.IstSelbeMinute(ZeitstempelBuchung))
                {
                    _logger.Debug(GetType(), "ZeitBuchenAsync() Änderung der Auswahl innerhalb 1 Minute");

                    // Innerhalb einer Minute vorgenommene Buchungsänderungen als Buchungsausgleiche werten
                    // Setze neuen Auftrag oder Handauftrag
                    zeitbuchung.AuftragsId = gewaehlterAuftrag.AuftragsId ?? 0;
                    zeitbuchung.HandauftragsId = gewaehlterAuftrag.HandauftragsId;
                    // Und neue Leistung
                    zeitbuchung.LeistungsId = gebuchteLeistung.Id;
                    // Aktualisiere Auftrags- und Leistungsbezeichnung
                    zeitbuchung.Auftragsbezeichnung = gewaehlterAuftrag.Bezeichnung;
                    zeitbuchung.Leistungsbezeichnung = gebuchteLeistung.Bezeichnung;

                    _zeitbuchungService.SpeichereBuchung(zeitbuchung);

                    // The machine is bypassed here, so the transfer check is started directly.
                    _datenuebertragungViewModel.PruefeUebertragung(EGrund.Zeitbuchung);

                    BuchenMoeglich = true;
                    SetzeInfo(false, false);
                    PruefeAuswahlGeaendert();
                    return;
                }

                // Frage wg BuchenMitVerpflegung aufgeschoben, bis Leistung zeitbuchung.LeistungsId ermittelt
                if(BuchenMitBemerkung || BuchenMitVerpflegung(gebuchteLeistung2))
                {
                    // The completion page is needed; it is pre-filled with the remark of the open
                    // booking, fetched again here.
                    BuchenMitAbschluss = true;
                    _logger.Debug(GetType(),
                        "ZeitBuchenAsync() mit ZeitbuchungAbschliessen");
                    Bemerkung = _zeitbuchungService.GetOffeneBuchung(mitarbeiterId).Bemerkung;
                    await SetzeStatusPositionssucheAsync();
                    await TriggerStateMachineAsync(Trigger.ZeitBuchen);
                    return;
                }

                // There is no remark field and no extra input for the closed booking's service, so
                // the machine saves without opening the completion page.
                _logger.Debug(GetType(), "ZeitBuchenAsync() ohne ZeitbuchungAbschliessen");
                await SetzeStatusPositionssucheAsync();
                await TriggerStateMachineAsync(Trigger.ZeitBuchen);
            }
            catch(Exception exception)
            {
                _logger.Error(GetType(),
                    $"{exception.GetType().Name}: {exception.Message} @@@ {exception.StackTrace}");
                await _app.ShowAlert(AppResourcesCommon.PopupFehler,
                    string.Format(AppResources.ZeitbuchungFehler, exception.GetType().Name, exception.Message));
                BuchenMoeglich = true;
            }
        }

        /// <summary>
        /// Entry action of every saving state; IstFeierabend selects an end-of-day or a normal
        /// booking. Both paths show their errors themselves, and SpeichernFertig fires even after a
        /// failure, so the machine still moves on to waiting for the position or to the transfer.
        /// </summary>
        private async Task SpeichereBuchungenAsync()
        {
            if(IstFeierabend)
            {
                await FeierabendbuchungDurchfuehrenAsync();
            }
            else
            {
                try
                {
                    ZeitbuchungDurchfuehren();
                }
                catch(Exception exception)
                {
                    _logger.Error(GetType(),
                        $"{exception.GetType().Name}: {exception.Message} @@@ {exception.StackTrace}");
                    await _app.ShowAlert(AppResourcesCommon.PopupFehler,
                        string.Format(AppResources.ZeitbuchungFehler, exception.GetType().Name, exception.Message));
                }
            }

            await TriggerStateMachineAsync(Trigger.SpeichernFertig);
        }

        /// <summary>
        /// Books the current selection at ZeitstempelBuchung with the remark, the position and the
        /// per-attempt flags. Only a positive id counts as success and refreshes the screen; any
        /// other result leaves the screen unchanged.
        /// </summary>
        private void ZeitbuchungDurchfuehren()
        {
            // Ausgewählter Auftrag
            var gewaehlterAuftrag = AuftragsbaumViewModel.GewaehlterAuftrag;
            // Ausgewählte Leistung
            var gebuchteLeistung = LeistungAuswahlViewModel.GewaehlteLeistung;
            var gebuchteZeitbuchungsid = _zeitbuchungService.ZeitBuchen(ZeitstempelBuchung,
                gewaehlterAuftrag.AuftragsId, gewaehlterAuftrag.HandauftragsId,
                gebuchteLeistung.Id, Bemerkung, Position, BuchenMitPosition,
                AusserHaus, GefahreneKilometer);
            if(gebuchteZeitbuchungsid > 0)
            {
                SetzeInfo(false, false);
                PruefeAuswahlGeaendert();
            }
        }

        /// <summary>
        /// Returns true when the selection matches the booking or is incomplete. A match needs the
        /// same order (non-null, non-zero AuftragsId) or the same non-null HandauftragsId, plus the
        /// same LeistungsId. Example: a booking with AuftragsId 42 and LeistungsId 7 against
        /// selection 42 and service 7 gives true; service 9 gives false; a null booking gives
        /// false.
        /// </summary>
        private bool IstAuswahlUnveraendert(IZeitbuchung buchung)
        {
            // Ausgewählter Auftrag
            var gewaehlterAuftrag = AuftragsbaumViewModel.GewaehlterAuftrag;
            // Ausgewählte Leistung
            var gebuchteLeistung = LeistungAuswahlViewModel.GewaehlteLeistung;
            if(gewaehlterAuftrag == null || gebuchteLeistung == null)
                return true;

            if(((buchung?.AuftragsId != null && buchung.AuftragsId != 0
                 && buchung.AuftragsId == gewaehlterAuftrag.AuftragsId))
                || (buchung?.HandauftragsId != null
                    && buchung.HandauftragsId == gewaehlterAuftrag.HandauftragsId))
            {
                return buchung.LeistungsId == gebuchteLeistung.Id;
            }

            return false;
        }

        /// <summary>
        /// Checks the remark, then fires ZeitbuchungAbschliessen and closes the completion page,
        /// all on a background task. A failed check shows a hint and returns without firing, so the
        /// page stays open for correction.
        /// </summary>
        public void ZeitbuchungAbschliessen()
        {
            var task = new Task(async () =>
                                {
                                    try
                                    {
                                        // wenn Bemerkung 250 Zeichen überschreitet, Abbruch, weil max.Länge der 
                                        // Spalte geprüft werden muss
                                        if(Bemerkung?.Length > BemerkungMaxLaenge)
                                        {
                                            // Example: a 263-character remark exceeds the limit of
                                            // 250 by 13, and 13 is shown. A null remark passes,
                                            // because the lifted comparison with null is false.
                                            await _app.ShowAlert(AppResourcesCommon.PopupHinweis,
                                                string.Format(AppResources.ZeitbuchungBemerkungZuLang,
                                                    Bemerkung.Length - BemerkungMaxLaenge));
                                            return;
                                        }

                                        // Setting value 2 makes the remark mandatory; a remark of
                                        // only whitespace counts as empty.
                                        if(_konfig.GetKonfig<int>(AppKonfig.Bemerkungsfeld).Wert == 2
                                           && string.IsNullOrWhiteSpace(Bemerkung))
                                        {
                                            await _app.ShowAlert(AppResourcesCommon.PopupHinweis,
                                                AppResources.ZeitbuchungBemerkungPflicht);
                                            return;
                                        }

                                        _logger.Debug(GetType(), "ZeitbuchungAbschliessen()");

                                        // Fired before the page closes. The transition saves the
                                        // bookings, so a failure in it lands in the catch block,
                                        // which fires AbschliessenAbbrechen if the state permits it.
                                        await TriggerStateMachineAsync(Trigger.ZeitbuchungAbschliessen);
                                        await _app.SchliesseAktuellePageAsync(false);
                                    }
                                    catch(Exception exception)
                                    {
                                        _logger.Error(GetType(),
                                            $"{exception.GetType().Name}: {exception.Message} @@@ {exception.StackTrace}");
                                        await _app.ShowAlert(AppResourcesCommon.PopupFehler,
                                            string.Format(AppResources.ZeitbuchungFehler, exception.GetType().Name,
                                                exception.Message));
                                        // Only states that permit AbschliessenAbbrechen are reset
                                        // to Inaktiv; in any other state the machine stays where
                                        // the failure happened.
                                        if(_stateMachine.CanFire(Trigger.AbschliessenAbbrechen))
                                            await TriggerStateMachineAsync(Trigger.AbschliessenAbbrechen);
                                    }
                                });
            task.Start();
        }

        /// <summary>
        /// Same background pattern as ZeitBuchen; AuswahlGeaendert is refreshed after
        /// FeierabendBuchenAsync returns.
        /// </summary>
        private void FeierabendBuchen()
        {
            var task = new Task(
                async () =>
                {
                    await FeierabendBuchenAsync();
                    PruefeAuswahlGeaendert();
                });
            task.Start();
        }

        /// <summary>
        /// True only when the feature is on and the service either asks for employee input on its
        /// Verpflegungsmehraufwand or is travel-time relevant. Example: with the feature on, a
        /// service with Verpflegungsmehraufwand AusserHaus that is not travel-time relevant gives
        /// false, since that value asks for no input.
        /// </summary>
        private bool BuchenMitVerpflegung(ILeistung gebuchteLeistung)
        {
            return HatVerpflegung &&
                   (gebuchteLeistung.Verpflegungsmehraufwand == EVerpflegungsmehraufwand.MitarbeitereingabeAusserHaus ||
                    gebuchteLeistung.Verpflegungsmehraufwand == EVerpflegungsmehraufwand.MitarbeitereingabeBetriebsstaette ||
                    gebuchteLeistung.IstFahrzeitRelevant);
        }

        /// <summary>
        /// Maps the service's Verpflegungsmehraufwand to AusserHaus: both AusserHaus variants give
        /// true, and both Betriebsstaette variants give false. Any other value throws, which the
        /// calling try blocks turn into an error alert with BuchenMoeglich restored.
        /// </summary>
        private static bool GetLeistungAusserHaus(ILeistung gebuchteLeistung)
        {
            bool rc;
            switch(gebuchteLeistung.Verpflegungsmehraufwand)
            {
                case EVerpflegungsmehraufwand.AusserHaus:
                    rc = true;
                    break;
                case EVerpflegungsmehraufwand.Betriebsstaette:
                    rc = false;
                    break;
                case EVerpflegungsmehraufwand.MitarbeitereingabeBetriebsstaette:
                    rc = false;
                    break;
                case EVerpflegungsmehraufwand.MitarbeitereingabeAusserHaus:
                    rc = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return rc;
        }

        /// <summary>
        /// Ends the working day by closing the open booking. Unlike ZeitBuchenAsync it needs an
        /// open booking, refuses one from the same minute as too short, and always takes over the
        /// open booking's remark. The branch choice then follows ZeitBuchenAsync, and IstFeierabend
        /// makes the saving step call FeierabendbuchungDurchfuehrenAsync.
        /// </summary>
        private async Task FeierabendBuchenAsync()
        {
            try
            {
                BuchenMitAbschluss = false; // Annahme: Keine Abschlussbuchung nötig
                BuchenMoeglich = false;
                ZeitstempelBuchung = CommonFunctions.GetNow();
                // Feierabendbuchung
                IstFeierabend = true;
                GefahreneKilometer = null;

                // Gibt es einen Eintrag für mich?
                var mitarbeiterId = MitarbeiterService.GetMitarbeiterId(_konfig, _database);
                var zeitbuchung = _zeitbuchungService.GetOffeneBuchung(mitarbeiterId);

                Bemerkung = zeitbuchung?.Bemerkung;

                if(zeitbuchung == null)
                {
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.FeierabendKeineBuchung);
                    BuchenMoeglich = true;
                    return;
                }

                // Für AusserHaus-Merkmal brauchen wir gebuchte Leistung
                var gebuchteLeistung001 = _database.GetLeistung(zeitbuchung.LeistungsId);

                AusserHaus = GetLeistungAusserHaus(gebuchteLeistung001);

                // This check uses a fresh current time, not ZeitstempelBuchung.
                if(zeitbuchung.IstSelbeMinute(CommonFunctions.GetNow()))
                {
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.FeierabendBuchungZuKurz);
                    BuchenMoeglich = true;
                    return;
                }

                if(BuchenMitBemerkung || BuchenMitVerpflegung(gebuchteLeistung001))
                {
                    BuchenMitAbschluss = true;
                    _logger.Debug(GetType(), "FeierabendBuchen() mit ZeitbuchungAbschliessen");
                    await SetzeStatusPositionssucheAsync();
                    await TriggerStateMachineAsync(Trigger.ZeitBuchen);
                    return;
                }

                _logger.Debug(GetType(), "FeierabendBuchen() ohne ZeitbuchungAbschliessen");
                await SetzeStatusPositionssucheAsync();
                await TriggerStateMachineAsync(Trigger.ZeitBuchen);
            }
            catch(Exception exception)
            {
                _logger.Error(GetType(),
                    $"{exception.GetType().Name}: {exception.Message} @@@ {exception.StackTrace}");
                await _app.ShowAlert(AppResourcesCommon.PopupFehler,
                    string.Format(AppResources.ZeitbuchungFehler, exception.GetType().Name, exception.Message));
                BuchenMoeglich = true;
            }
        }

        /// <summary>
        /// On a positive id the open booking and both selections are cleared and Status shows the
        /// end time; this replaces the SetzeInfo refresh used for normal bookings.
        /// </summary>
        private async Task FeierabendbuchungDurchfuehrenAsync()
        {
            try
            {
                var geBu1 = _zeitbuchungService.FeierabendBuchen(ZeitstempelBuchung, Bemerkung, Position,
                    BuchenMitPosition, AusserHaus, GefahreneKilometer);
                if(geBu1 > 0)
                {
                    OffeneBuchung = null;
                    AuftragsbaumViewModel.GewaehlterAuftrag = null;
                    LeistungAuswahlViewModel.GewaehlteLeistung = null;
                    Status = string.Format(AppResources.ZeitbuchungFeierabend,
                        CommonFunctions.GetTimeIfTodayOrDateTime(ZeitstempelBuchung));
                }
            }
            catch(Exception exception)
            {
                _logger.Error(GetType(),
                    $"{exception.GetType().Name}: {exception.Message} @@@ {exception.StackTrace}");
                await _app.ShowAlert(AppResourcesCommon.PopupFehler,
                    string.Format(AppResources.FeierabendbuchungFehler, exception.GetType().Name, exception.Message));
            }
        }

        /// <summary>
        /// Asks the geohelper for the position status and stores both the flag that steers the
        /// machine and the initial position. An inactive NichtErfassteGeoposition clears the
        /// location text.
        /// </summary>
        private async Task SetzeStatusPositionssucheAsync()
        {
            var (result, geoposition) = await _geohelper.SetzeStatusPositionssucheAsync();

            BuchenMitPosition = result;
            Position = geoposition;

            if(geoposition is NichtErfassteGeoposition np && np.Status == ENichtErfassteGeopositionStatus.Inaktiv)
            {
                StandortText = "";
            }
            else
            {
                StandortText = GeopositionHelper.UpdateStandortText(geoposition, false);
            }

        }

        /// <summary>
        /// Callback of the position search that updates only the location text and leaves Position
        /// and the machine state untouched.
        /// </summary>
        public void UpdatePosition(IGeoposition pos)
        {
            _logger.Debug(GetType(), "UpdatePosition() pos: " + pos);
            StandortText = GeopositionHelper.UpdateStandortText(pos, false);
        }

        /// <summary>
        /// Stores the position and fires PositionEmpfangen on the main thread. In Inaktiv this is a
        /// reentry that runs SetzeAusgangszustand again; in a state with no rule for the trigger
        /// the machine throws, and the error is only logged.
        /// </summary>
        public void ProcessPosition(IGeoposition pos)
        {
            _logger.Debug(GetType(), "ProcessPosition() pos: " + pos);
            Position = pos;
            StandortText = GeopositionHelper.UpdateStandortText(pos, true);
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await _stateMachine.FireAsync(Trigger.PositionEmpfangen);
                }
                catch(Exception exception)
                {
                    _logger.Error(GetType(),
                        $"{exception.GetType().Name}: {exception.Message} @@@ {exception.StackTrace}");
                }
            });
        }
    }
}
