/*
 * Decides, for each queued trigger, which data the app exchanges with the server, builds the web
 * service requests for it, and writes the server's answers back into the local SQLite database.
 * PruefeUebertragungIntern takes the head of UebertragungQueueItems and asks ErmittleAufgaben for
 * five flags. It then calls the Erzeuge…Request(s) methods, which append requests to one shared
 * list and attach a response callback to each, and hands that list to an IDatenuebertragungTask.
 * The callbacks (Setze…Status, Verarbeite…) mark sent records as transferred, store received data
 * and record Datenabgleich instants, which later runs use as "changed since" bounds. The task is
 * given this object as runner, so it reports through Report, LogFromTask, HandleException and
 * OnTaskStopped. The last two drop the started head item and move on to the next one.
 */
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Models;
using Fentetor.Apps.Common.Resources;
using Fentetor.App2.Functions;
using Fentetor.App2.Helper;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.DatabaseLayer.SQLite;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.BusinessLayer.Functions;
using Fentetor.BusinessLayer.WebServiceAccess;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Fentetor.BusinessLayer.WebServiceAccess.Requests;
using Fentetor.Utils;
using Fentetor.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using NodaTime;
using NodaTime.Text;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;
using Fentetor.App2.Models.Exceptions;
using Fentetor.Apps.Common.Helper;

namespace Fentetor.App2.Services
{

    /// <summary>
    /// Acts both as the runner that decides and starts transfers and as the progress sink for the
    /// running task. Only one transfer runs at a time: while the queue head is marked as started,
    /// PruefeUebertragungIntern returns without starting anything.
    /// </summary>
    public class DatenuebertragungService : IDatenuebertragungRunner, IProgress<ProgressReport>
    {
        /// <summary>
        /// Signature of the callback passed in by the creator; HandleException forwards every task
        /// exception to it before the queue moves on.
        /// </summary>
        public delegate void ErrorHandler(Exception ex);

        /// <summary>
        /// Public so other code can format dates in the same day.month.year form that every web
        /// service item in this class uses for date strings.
        /// </summary>
        public static readonly LocalDatePattern DatePatternDeutsch = LocalDatePattern.CreateWithInvariantCulture("dd.MM.yyyy");
        /// <summary>
        /// Used only for the start time of form time entries, so those are sent without seconds,
        /// unlike Zeitbuchung times, which use TimeFormatSeconds.
        /// </summary>
        private static readonly LocalTimePattern TimePatternMinutes = LocalTimePattern.CreateWithInvariantCulture("HH:mm");
        public const string DateFormatDeutsch = "dd.MM.yyyy";
        private const string TimeFormatMinutes = "HH:mm";
        private const string TimeFormatSeconds = "HH:mm:ss";

        private readonly IApp _app;
        /// <summary>
        /// The service's own database connection, opened in the constructor; all response callbacks
        /// read and write through it, even when the request builders were given a different dbServ.
        /// </summary>
        private readonly IDatabaseService _dbServ;
        private readonly Konfig _konfig;
        private readonly Logger _logger;
        /// <summary>
        /// Receives exceptions reported by the running task; see HandleException.
        /// </summary>
        private readonly ErrorHandler _errorHandler;
        /// <summary>
        /// Shared App2 logic for the interval check, the request handler and the processing of
        /// received master and capture data.
        /// </summary>
        private readonly DatenuebertragungHelper _helper;

        /// <summary>
        /// Raised by Report for every progress step of the running transfer so the UI can show
        /// which kind of data is being exchanged.
        /// </summary>
        public event EventHandler<AppDataTransferEventArgs> AppDataTransfer;
        /// <summary>
        /// Work queue of transfer triggers. Index 0 is the running or next item, and new triggers
        /// are expected to be appended at the end. Items are removed when a transfer ends, fails to
        /// build or has nothing to send.
        /// </summary>
        public List<DatenuebertragungQueueItem> UebertragungQueueItems { get; } = new List<DatenuebertragungQueueItem>();

        /// <summary>
        /// Opening the database and loading the configuration happen here, so constructing the
        /// service already needs the ISQLite dependency to be registered.
        /// </summary>
        public DatenuebertragungService(IApp app, Logger logger, ErrorHandler errorHandler)
        {
            _app = app;
            _logger = logger;
            _errorHandler = errorHandler;
            _dbServ = DependencyService.Get<ISQLite>().OpenDatabase(logger);
            // Configuration is read from the same database connection that the callbacks later
            // write to, so stored settings and sync state stay consistent.
            _konfig = new AppKonfig(_dbServ, _logger);
            _helper = new DatenuebertragungHelper(_konfig, EAppType.App2, _logger);
        }

        /// <summary>
        /// Maps a trigger reason to five flags saying which request groups to build. Each reason
        /// sets its own base flags. Three rules then apply in order: media follow movement data if
        /// AbgleichMedienMitZeitdaten is set, the WLAN-only setting clears media without WLAN (even
        /// for a manual trigger), and files follow master data only when the form feature is on.
        /// Example: Zeitbuchung with NachBuchungZeitdaten=true, NachBuchungStammdaten=false,
        /// MedienMitZeitdaten=true and NurWLAN=true on mobile data gives bewegungsdaten=true,
        /// eingabedaten=true, stammdaten=false, dateien=false, medien=false.
        /// </summary>
        public void ErmittleAufgaben(
            IDatabaseService dbServ,
            EGrund grund,
            out bool bewegungsdaten,
            out bool eingabedaten,
            out bool stammdaten,
            out bool dateien,
            out bool medien)
        {
            // Defaults used when the state check is skipped or fails: no open booking and no WLAN,
            // which blocks media under the WLAN-only setting.
            bool offeneBuchung = false, imWLAN = false;

            // If the device's employee is missing from the database, the exception can come from
            // the employee lookup inside ErmittleZustand before the WLAN check runs. In that case
            // imWLAN keeps its false default and the reasons are evaluated as if nothing were
            // running.
            try
            {
                // For an error-triggered run only master data are reloaded, so the state is not
                // needed; skipping it also avoids the employee lookup, which may fail after a data
                // error.
                if (grund != EGrund.Fehler)
                    ErmittleZustand(dbServ, out offeneBuchung, out imWLAN);
            }
            catch (MitarbeiterGeraeteIdNichtInDatenbankException ex)
            {
                _logger.Error(GetType(), $"Kein Mitarbeiter für die GeräteId {ex.GeraeteId}");
            }

            // eingabedaten is not reset here because it is assigned unconditionally from
            // bewegungsdaten at the end.
            bewegungsdaten = false;
            stammdaten = false;
            dateien = false;
            medien = false;

            // Manual transfer sends movement and master data and media; files are added further
            // down only through the master-data rule.
            if (grund == EGrund.Manuell)
            {
                _logger.Debug(GetType(), "Datenübertragung manuell -> alles übertragen");
                bewegungsdaten = true;
                stammdaten = true;
                medien = true;
            }
            else if (grund == EGrund.Medien)
            {
                // Explicit media trigger: under the WLAN-only setting without WLAN the user is
                // told why and all flags stay false, so the queue item is dropped as "nothing to
                // transfer".
                if (_konfig.GetKonfig<bool>(Apps.Common.Konfiguration.Konfig.AbgleichMedienNurWLAN).Wert && !imWLAN)
                {
                    _logger.Debug(GetType(), "Medienübertragung manuell, WLAN-Einschränkung aktiv und aktuell kein WLAN");
                    _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResourcesCommon.DatenuebertragungKeineUebertragungOhneWlan);
                }
                else
                {
                    //Nur wenn es auch Medien zu übertragen gibt
                    var medienZuUebertragen = dbServ.GetMedien(n => !n.IstUebertragen)?.ToList();
                    // Media upload also sends movement and master data, but only when at least one
                    // stored medium is not yet transferred; otherwise a toast is shown and all
                    // flags stay false.
                    if (medienZuUebertragen != null && medienZuUebertragen.Count > 0)
                    {
                        _logger.Debug(GetType(), "Medienübertragung manuell, im WLAN oder keine WLAN-Einschränkung");
                        bewegungsdaten = true;
                        stammdaten = true;
                        medien = true;
                    }
                    else
                    {
                        // The null-conditional call lets this branch run even when no popup
                        // handler is registered.
                        DependencyService.Get<IPopupHandler>()?.ShowActionToast(AppResourcesCommon.DatenuebertragungKeineFotos);
                        _logger.Debug(GetType(), "Medienübertragung manuell, aber keine Medien zu übertragen");
                    }
                }
            }
            else if (grund == EGrund.Formular)
            {
                // Only bewegungsdaten is set here; eingabedaten is derived from it at the end,
                // which is how the form data get sent.
                _logger.Debug(GetType(), "Neues Formular -> Bewegungsdaten und Eingabedaten übertragen");
                bewegungsdaten = true;
            }
            else if (grund == EGrund.Feierabendbuchung)
            {
                // End-of-work trigger: movement and master data are each controlled by their own
                // setting, so both, one or neither may be sent.
                _logger.Debug(GetType(), "Nach Arbeitsende -> abhängig von entspr. Einstellungen übertragen");
                bewegungsdaten = _konfig.GetKonfig<bool>(AppKonfig.AbgleichArbeitsendeZeitdaten).Wert;
                stammdaten = _konfig.GetKonfig<bool>(AppKonfig.AbgleichArbeitsendeStammdaten).Wert;
            }
            else if (grund == EGrund.Appstart || grund == EGrund.Appresume)
            {
                // Start and resume share one rule set that depends on credentials and on whether a
                // booking is currently open.
                ErmittleAufgabenAppstartAppresume(dbServ, ref bewegungsdaten, ref stammdaten, ref medien, offeneBuchung);
            }
            else if (grund == EGrund.Urlaubsantrag)
            {
                _logger.Debug(GetType(), "Neuer Urlaubsantrag -> Bewegungsdaten übertragen");
                bewegungsdaten = true;
            }
            else if (grund == EGrund.Zeitbuchung)
            {
                _logger.Debug(GetType(), "Nach Buchung -> abhängig von entspr. Einstellungen übertragen");
                bewegungsdaten = _konfig.GetKonfig<bool>(AppKonfig.AbgleichNachBuchungZeitdaten).Wert;
                stammdaten = _konfig.GetKonfig<bool>(AppKonfig.AbgleichNachBuchungStammdaten).Wert;
            }
            else if (grund == EGrund.Fehler)
            {
                _logger.Debug(GetType(), "Aufgrund eines Fehlers sollen nur die Stammdaten neu geladen werden");
                stammdaten = true;
            }

            //Medien evtl. mitübertragen
            if (bewegungsdaten && _konfig.GetKonfig<bool>(AppKonfig.AbgleichMedienMitZeitdaten).Wert)
            {
                // Coupling only adds media; the WLAN check below can still remove them.
                _logger.Debug(GetType(), "Medienübertragung weil an Zeitdaten gekoppelt");
                medien = true;
            }
            //Medien nur im WLAN?
            if (_konfig.GetKonfig<bool>(Apps.Common.Konfiguration.Konfig.AbgleichMedienNurWLAN).Wert && !imWLAN)
            {
                // Applied after every reason, so the WLAN-only setting has the last word on media
                // for all triggers.
                _logger.Debug(GetType(), "Keine Medienübertragung weil nicht im WLAN");
                medien = false;
            }

            //Eingabedaten vorhanden?
            if (_konfig.GetKonfig<bool>(AppKonfig.FeatureFormular).Wert)
            {
                // Resource files travel with master data, but only when the form feature is
                // enabled; otherwise dateien keeps the false set above.
                dateien = stammdaten;
            }
            // Form and material data (Eingabedaten) are always sent together with movement data,
            // never on their own.
            eingabedaten = bewegungsdaten;
            _logger.Debug(GetType(), $"-> bewegungsdaten={bewegungsdaten}, eingabedaten={eingabedaten}, stammdaten={stammdaten}, dateien={dateien}, medien={medien}");
        }

        /// <summary>
        /// Fills the flags for app start and resume; without stored credentials it returns early
        /// and leaves the caller's false values untouched. With an open booking a full sync happens
        /// only when the helper's interval check passes. Without one the start-of-work settings
        /// decide movement and master data, and media stay false here.
        /// </summary>
        private void ErmittleAufgabenAppstartAppresume(IDatabaseService dbServ, ref bool zeitbuchungen, ref bool stammdaten, ref bool medien,
            bool offeneBuchung)
        {
            if (!EinstellungenHelper.HatZugangsdaten(_konfig))
            {
                _logger.Debug(GetType(), "Keine Datenübertragung weil keine Zugangsdaten");
                return;
            }

            if (offeneBuchung)
            {
                _logger.Debug(GetType(), "Tagsüber mit laufender Buchung -> prüfen, ob abgeglichen werden soll");
                if (_helper.PruefeAbgleichintervall(dbServ))
                {
                    _logger.Debug(GetType(), "Intervall seit letztem Abgleich überschritten -> Gesamtabgleich machen");
                    zeitbuchungen = true;
                    stammdaten = true;
                    medien = true;
                }
                else
                {
                    _logger.Debug(GetType(), "Zeitabh. Übertr. nicht aktiviert oder Intervall seit letztem Abgleich nicht überschritten.");
                }
            }
            else
            {
                _logger.Debug(GetType(), "Vor Arbeitsbeginn -> abhängig von entspr. Einstellungen übertragen");
                zeitbuchungen = _konfig.GetKonfig<bool>(AppKonfig.AbgleichArbeitsbeginnZeitdaten).Wert;
                stammdaten = _konfig.GetKonfig<bool>(AppKonfig.AbgleichArbeitsbeginnStammdaten).Wert;
            }
        }

        /// <summary>
        /// Gathers the two facts the reason rules depend on. An open booking is only looked up when
        /// the core master data exist, because the employee lookup needs them. WLAN counts as
        /// present when WiFi is among the connectivity plugin's reported connection types, even if
        /// other types are also active.
        /// </summary>
        private void ErmittleZustand(IDatabaseService dbServ, out bool offeneBuchung, out bool imWLAN)
        {
            offeneBuchung = false;
            if (HatStammdaten(dbServ))
            {
                RessourceId mitarbId = MitarbeiterService.GetMitarbeiterId(_konfig, dbServ);
                // Any unfinished time booking of the device's employee counts as a running
                // workday.
                offeneBuchung = dbServ.GetZeitbuchungenOffenVonMitarbeiter(mitarbId).Any();
            }

            ConnectionType wlan = ConnectionType.WiFi;
            IEnumerable<ConnectionType> connectedViaCollection = Plugin.Connectivity.CrossConnectivity.Current.ConnectionTypes;
            imWLAN = connectedViaCollection.Contains(wlan);
        }

        /// <summary>
        /// True only when orders, services and employees all pass their checks; other master data
        /// are not required for this decision.
        /// </summary>
        private static bool HatStammdaten(IDatabaseService dbServ) =>
            //Limitierung auf Kernstammdaten; andere Stammdaten sind optional
            //Gibt es ausreichend Aufträge, Leistungen und Mitarbeiter, oder würde eine Erfassung scheitern?
            dbServ.CheckAuftraege() && dbServ.CheckLeistungen() && dbServ.CheckMitarbeiter();

        /// <summary>
        /// Builds the handler that executes the request list, identifying the device type and
        /// passing this assembly to the helper.
        /// </summary>
        public WebServiceRequestHandler CreateWebServiceRequestHandler()
        {
            return _helper.CreateWebServiceRequestHandler(
                EGeraetetyp.FentetorApp2,
                typeof(DatenuebertragungService).GetTypeInfo().Assembly);
        }

        /// <summary>
        /// Builds the movement-data requests and returns their count. The first request is a POST
        /// sent only when something is pending, counted as at most 1 however many categories
        /// contribute. The second is a GET that is always added. So the result is 1 when nothing is
        /// pending and 2 otherwise, and a movement-data run therefore always starts a transfer. The
        /// POST's callback marks the sent records as transferred; the GET's callback stores
        /// received manual orders and vacation requests.
        /// </summary>
        public int ErzeugeBewegungsdatenRequests(IDatabaseService dbServ, List<IWebServiceRequest> requests)
        {
            // resanz is used as a 0/1 flag for the POST request; several categories may set it,
            // but it never exceeds 1 before the GET is counted.
            int resanz = 0;
            // Taken before any data is read, so records changed while the request is being built
            // are newer than this instant and get picked up again by the next send.
            var bwdRequest = new ErfassungsdatenPostWebServiceRequest() { Abgleichzeitpunkt = SystemClock.Instance.GetCurrentInstant() };

            //Nur die nicht übernommenen Handaufträge werden gesendet
            List<IHandauftrag> hauftraege = dbServ.GetHandauftraege().Where(n => !n.IstUebertragen).ToList();
            // Manual orders are selected by their transferred flag rather than by time, so an
            // order stays pending until a response marks it.
            if (hauftraege.Count > 0)
            {
                var haWS = new List<HandauftraegeWebServiceItem>(hauftraege.Count);
                // Every manual order in one request gets today's date as begin, formatted as
                // day.month.year.
                string beginn = CommonFunctions.GetNow().Date.ToString(DateFormatDeutsch, null);

                // Looked up once outside the loop because all manual orders are sent on behalf of
                // the device's employee.
                RessourceId mitarbeiterId = MitarbeiterService.GetMitarbeiterId(_konfig, dbServ);

                foreach (IHandauftrag ha in hauftraege)
                {
                    HandauftraegeWebServiceItem wsha = CreateHandauftraegeWebServiceItem(beginn, ref mitarbeiterId, ha);

                    haWS.Add(wsha);
                }
                bwdRequest.HandauftraegeGesendet = haWS;
                resanz = 1;
            }

            // Untransferred bookings that belong to a group are not sent alone; their distinct
            // group memberships are collected here so the whole group structure can be sent. The
            // list may hold the same group id once per booking.
            IReadOnlyCollection<Guid> zbgruppenguids = dbServ.GetZeitbuchungenNichtUebertragen()?
                .Where(zb => zb.ZeitbuchungsgruppeId.HasValue)
                .Select(zb => zb.ZeitbuchungsgruppeId.Value)
                .ToList()
                .ToReadOnly();

            // A null booking list leaves zbgruppen null, which the check below treats like an
            // empty one.
            List<IZeitbuchungsgruppe> zbgruppen = zbgruppenguids != null ? dbServ.GetZeitbuchungsgruppen(zbgruppenguids).ToList() : null;
            // Inside each group only bookings that are not transferred and not of status Urlaub
            // are serialised, so a group may be sent with empty team bookings.
            if (zbgruppen != null && zbgruppen.Count > 0)
            {
                var zbgWS = new List<ZeitbuchungsgruppeWebServiceItem>(zbgruppen.Count);

                foreach (IZeitbuchungsgruppe zbg in zbgruppen)
                {
                    ZeitbuchungsgruppeWebServiceItem wszbg = CreateZeitbuchungsgruppeWebServiceItem(zbg);

                    zbgWS.Add(wszbg);
                }
                bwdRequest.ZeitbuchungsgruppenGesendet = zbgWS;
                resanz = 1;
            }

            // A second query returns the untransferred bookings without a group; together with the
            // grouped ones above each pending booking appears in exactly one part of the request.
            List<IZeitbuchung> zbs = dbServ.GetZeitbuchungenNichtUebertragen()?
                .Where(zb => zb.ZeitbuchungsgruppeId == null)
                .ToList();

            // Each booking here is serialised with database lookups for missing order, manual
            // order and service names.
            if (zbs != null && zbs.Count > 0)
            {
                var zbWS = new List<ZeitbuchungWebServiceItem>(zbs.Count);

                foreach (IZeitbuchung zb in zbs)
                {
                    ZeitbuchungWebServiceItem wszb = CreateZeitbuchungWebServiceItem(dbServ, zb);

                    zbWS.Add(wszb);
                }
                bwdRequest.ZeitbuchungenGesendet = zbWS;
                resanz = 1;
            }

            // Vacation requests and overnight bookings are selected by change time relative to the
            // last confirmed send, unlike manual orders and bookings, which use a flag.
            Instant abgleichSeit = dbServ.GetAbgleichzeitpunktOrDefault(Abgleichtyp.ErfassungsdatenSenden);
            List<IUrlaubsantrag> urlaubsantraege = dbServ.GetUrlaubsantraegeGeaendertSeit(abgleichSeit)?.ToList();

            if (urlaubsantraege != null && urlaubsantraege.Count > 0)
            {
                List<UrlaubsantragWebServiceItem> uaWS = urlaubsantraege.Select(CreateUrlaubsantragWebServiceItem).ToList();

                bwdRequest.UrlaubsantraegeGesendet = uaWS;
                resanz = 1;
            }

            // The overnight-booking query takes a UTC DateTime, so the Instant is converted first.
            IReadOnlyCollection<IUebernachtungsbuchung> dbub = dbServ.GetUebernachtungsbuchungenNeuerAls(abgleichSeit.ToDateTimeUtc())?.ToList();
            if (dbub != null && dbub.Count > 0)
            {
                List<UebernachtungsbuchungWebServiceItem> ubWS = dbub.Select(CreateUebernachtungsbuchungWebServiceItem).ToList();

                bwdRequest.UebernachtungsbuchungenGesendet = ubWS;
                resanz = 1;
            }

            // Only a non-empty POST is queued; an empty one would add nothing but a round trip.
            if (resanz == 1)
            {
                // Counts default to "0" for lists that were never assigned, since unused
                // categories stay null on the request.
                _logger.Info(GetType(), $"Es werden gesendet: {(bwdRequest.HandauftraegeGesendet != null ? bwdRequest.HandauftraegeGesendet.Count.ToString() : "0")} Handaufträge, {(bwdRequest.ZeitbuchungsgruppenGesendet != null ? bwdRequest.ZeitbuchungsgruppenGesendet.Count.ToString() : "0")} Zeitbuchungsgruppen, {(bwdRequest.ZeitbuchungenGesendet != null ? bwdRequest.ZeitbuchungenGesendet.Count.ToString() : "0")} Zeitbuchungen, {(bwdRequest.UrlaubsantraegeGesendet != null ? bwdRequest.UrlaubsantraegeGesendet.Count.ToString() : "0")} Urlaubsanträge, {(bwdRequest.UebernachtungsbuchungenGesendet != null ? bwdRequest.UebernachtungsbuchungenGesendet.Count.ToString() : "0")} Übernachtungsbuchungen");
                //Callback setzen, damit Datensätze als übertragen markiert werden
                bwdRequest.ProcessResponseEvent += SetzeBewegungsdatenStatus;
                // The callback is attached before the request is queued so it is in place when the
                // response is processed.
                requests.Add(bwdRequest);
                // Overnight bookings are marked as transferred and stored right here while the
                // request is built, before any server answer; the other categories are marked in
                // SetzeBewegungsdatenStatus.
                SpeichernUebertragungsInfo(dbub);
            }


            //Datenverarbeitung, nachdem Daten gesendet wurden
            Instant bewegungsdatenEmpf = _dbServ.GetAbgleichzeitpunktOrDefault(Abgleichtyp.ErfassungsdatenEmpfangen);

            //Der Abgleichzeitpunkt reicht, daher wird nicht geschaut, welche Handaufträge gesendet wurden bzw. gegengenutzt werden dürfen (Status 2/4).
            var erfassungRequest = new ErfassungsdatenGetWebServiceRequest
            {
                HandauftraegeNeuerAls = bewegungsdatenEmpf,
                UrlaubsantraegeNeuerAls = bewegungsdatenEmpf
            };
            // Both manual orders and vacation requests are fetched newer than the last successful
            // receive; VerarbeiteBewegungsdaten then advances that receive instant.
            erfassungRequest.ProcessResponseEvent += VerarbeiteBewegungsdaten;
            requests.Add(erfassungRequest);
            // The GET request is counted unconditionally, giving the 1-or-2 result described
            // above.
            resanz++;
            return resanz;
        }

        /// <summary>
        /// Sets the transferred flag on every passed overnight booking and stores them in one call
        /// through the service's own connection.
        /// </summary>
        private void SpeichernUebertragungsInfo(IReadOnlyCollection<IUebernachtungsbuchung> dbub)
        {
            foreach (IUebernachtungsbuchung dbu in dbub)
            {
                dbu.Uebertragen = true;
            }
            _dbServ.StoreUebernachtungsbuchungen(dbub);
        }

        /// <summary>
        /// Maps a vacation request to its web item. Dates are formatted as day.month.year, the
        /// reduction type is always Urlaub, and a blank approver name is sent as null instead of an
        /// empty or whitespace string.
        /// </summary>
        private static UrlaubsantragWebServiceItem CreateUrlaubsantragWebServiceItem(IUrlaubsantrag ua)
        {
            var antrag = new UrlaubsantragWebServiceItem
            {
                Uuid = ua.Id,
                VonDatum = DatePatternDeutsch.Format(ua.VonDatum),
                BisDatum = DatePatternDeutsch.Format(ua.BisDatum),
                Tagesbewertung = ua.Tagesbewertung,
                Abbautyp = Abbautyp.Urlaub,
                Antragsdatum = DatePatternDeutsch.Format(ua.Antragsdatum),
                Antragstatus = ua.Antragstatus,
                AntragstellerId = ua.AntragstellerId.Value,
                BemerkungAntragsteller = ua.BemerkungAntragsteller,
                BemerkungGenehmiger = ua.BemerkungGenehmiger,
                GenehmigerVollerName = !string.IsNullOrWhiteSpace(ua.GenehmigerVollerName)
                            ? ua.GenehmigerVollerName
                            : null,
                Vertretung = ua.Vertretung,
                LetzteAenderungZeitpunkt = ua.LetzteAenderungZeitpunkt,
                Abgleichszeitpunkt = ua.Abgleichszeitpunkt
            };
            return antrag;
        }

        /// <summary>
        /// Maps an overnight booking to its web item. The manual order id is re-parsed into a Guid
        /// from its string form, the status enum is sent as its integer value, and the UTC
        /// timestamp is sent as round-trip text with the zone id in a separate field.
        /// </summary>
        private static UebernachtungsbuchungWebServiceItem CreateUebernachtungsbuchungWebServiceItem(IUebernachtungsbuchung ub)
        {
            var result = new UebernachtungsbuchungWebServiceItem
            {
                Uuid = ub.Uuid,
                AuftragsId = ub.AuftragsId?.Value,
                HandauftragsId = ub.HandauftragsId != null ? new Guid(ub.HandauftragsId.ToString()) : null,
                Bemerkung = ub.Bemerkung,
                Datum = DatePatternDeutsch.Format(ub.Datum),
                RessourceId = ub.RessourceId.Value,
                StatusId = (int)ub.Status,
                ZeitstempelUtc = ub.ZeitstempelUtc.ToString("O", null), //"O" is the standard "Round-Trip" format
                ZeitstempelZone = ub.ZeitstempelZone,
                UebernachtungsartId = ub.UebernachtungsartId
            };
            return result;
        }

        /// <summary>
        /// Serialises a booking group as group, teams, team bookings and bookings. Every level's id
        /// is sent as a string, and the leaf bookings reuse CreateZeitbuchungWebServiceItem with
        /// the service's own database. Bookings already transferred or of status Urlaub are
        /// filtered out at the leaf level only, so teams and team bookings are always sent in full.
        /// </summary>
        private ZeitbuchungsgruppeWebServiceItem CreateZeitbuchungsgruppeWebServiceItem(IZeitbuchungsgruppe zbg)
        {
            var wszbg = new ZeitbuchungsgruppeWebServiceItem
            {
                Id = zbg.Id.ToString(),
                Datum = DatePatternDeutsch.Format(zbg.Datum),
                ErfasserId = zbg.ErfasserId.Value,
                Teams = zbg.Teams.Select(t => new TeamWebServiceItem
                {
                    Id = t.Id.ToString(),
                    ZeitbuchungsgruppeId = t.ZeitbuchungsgruppeId.ToString(),
                    Teambuchungen = t.Teambuchungen.Select(tb => new TeambuchungWebServiceItem
                    {
                        Id = tb.Id.ToString(),
                        TeamId = tb.TeamId.ToString(),
                        Zeitbuchungen = tb.Zeitbuchungen.Where(zb => !zb.IstUebertragen && zb.Status != EZeitbuchungStatus.Urlaub).
                            Select(zb => CreateZeitbuchungWebServiceItem(_dbServ, zb)).ToList()
                    }).ToList()
                }).ToList()
            };
            return wszbg;
        }

        /// <summary>
        /// Builds a manual-order item with the shared begin date and employee id. The status is set
        /// through the item's own converter method instead of an initializer property.
        /// </summary>
        private static HandauftraegeWebServiceItem CreateHandauftraegeWebServiceItem(string beginn, ref RessourceId mitarbeiterId, IHandauftrag ha)
        {
            var wsha = new HandauftraegeWebServiceItem
            {
                Bezeichnung = ha.Bezeichnung,
                Uuid = ha.Uuid.ToString(),
                VaterId = ha.VaterId,
                Beginn = beginn,
                MitarbeiterId = mitarbeiterId.Value
            };
            wsha.SetHandauftragsstatusDomainmodel(ha.Handauftragsstatus);
            return wsha;
        }

        /// <summary>
        /// Serialises a single time booking. Order, service and manual-order names are looked up in
        /// the database on every call, but names stored on the booking win over the looked-up ones.
        /// Start and end are sent both as Instants and as date, time and zone strings. Times
        /// include seconds, so 07:05:30 stays 07:05:30. An open booking (no Bis) sends null for all
        /// end fields.
        /// </summary>
        private static ZeitbuchungWebServiceItem CreateZeitbuchungWebServiceItem(IDatabaseService dbServ, IZeitbuchung zb)
        {
            IAuftragLike auftrag = dbServ.GetAuftragById(zb.AuftragsId);
            ILeistung leistung = dbServ.GetLeistung(zb.LeistungsId);
            // Stays null when the booking has no manual order or the manual order is not found.
            string hbez = null;
            if (zb.HandauftragsId != null)
            {
                hbez = dbServ.GetHandauftragByUuid(zb.HandauftragsId.Value)?.Bezeichnung;
            }

            // Each position is split into latitude, longitude, GPS timestamp, accuracy and status;
            // all five are nullable so a missing position can be sent as empty fields.
            CommonFunctions.GeopositionToParameters(zb.PosVon, out double? posVonBreite, out double? posVonLaenge, out Instant? gpsVonZeitstempel, out int? posVonGenauigkeit, out string posVonStatus);
            CommonFunctions.GeopositionToParameters(zb.PosBis, out double? posBisBreite, out double? posBisLaenge, out Instant? gpsBisZeitstempel, out int? posBisGenauigkeit, out string posBisStatus);

            // Both the group and team-booking ids are sent through ToString, so bookings without a
            // group also pass through this conversion.
            var wszb = new ZeitbuchungWebServiceItem
            {
                Id = zb.Id,
                Uuid = zb.Uuid.ToString(),
                AuftragsId = zb.AuftragsId?.Value,
                AuftragsBezeichnung = zb.Auftragsbezeichnung ?? auftrag?.BezeichnungGeraet,
                HandauftragsId = zb.HandauftragsId?.ToString(),
                HandauftragsBezeichnung = zb.Handauftragsbezeichnung ?? hbez,
                LeistungsId = zb.LeistungsId.Value,
                LeistungsBezeichnung = zb.Leistungsbezeichnung ?? leistung?.Bezeichnung,
                ErfasserId = zb.ErfasserId.Value,
                MitarbeiterId = zb.MitarbeiterId.Value,
                InstantStart = zb.Von.ToInstant(),
                InstantEnd = zb.Bis?.ToInstant(),
                VonDateString = DatePatternDeutsch.Format(zb.Von.Date),
                VonTimeString = zb.Von.LocalDateTime.ToString(TimeFormatSeconds, null),
                BisDateString = zb.Bis != null ? DatePatternDeutsch.Format(zb.Bis.Value.Date) : null,
                BisTimeString = zb.Bis?.LocalDateTime.ToString(TimeFormatSeconds, null),
                VonZeitzone = zb.Von.Zone.Id,
                BisZeitzone = zb.Bis?.Zone.Id,
                Bemerkung = zb.Bemerkung,
                TeambuchungId = zb.TeambuchungId.ToString(),
                ZeitbuchungsgruppeId = zb.ZeitbuchungsgruppeId.ToString(),

                PosVonBreite = posVonBreite,
                PosVonLaenge = posVonLaenge,
                GpsZeitstempelVonInstant = gpsVonZeitstempel,
                PosVonGenauigkeit = posVonGenauigkeit,
                PosVonStatus = posVonStatus,
                PosBisBreite = posBisBreite,
                PosBisLaenge = posBisLaenge,
                GpsZeitstempelBisInstant = gpsBisZeitstempel,
                PosBisGenauigkeit = posBisGenauigkeit,
                PosBisStatus = posBisStatus,
                IstFeierabend = zb.IstFeierabend,
                AusserHaus = zb.AusserHaus,
                GefahreneKilometer = zb.GefahreneKilometer
            };

            return wszb;
        }

        /// <summary>
        /// Callback for the movement-data POST. It sets the transferred flag on the manual orders
        /// and on the grouped and ungrouped bookings the request carried, then stores the send
        /// instant. Records that no longer match the local data are logged as errors and skipped,
        /// so the rest of the batch is still marked.
        /// </summary>
        public void SetzeBewegungsdatenStatus(IWebServiceRequest request)
        {
            // The cast throws for any other request type, since this callback is only attached to
            // the movement-data POST.
            var bwdRequest = (ErfassungsdatenPostWebServiceRequest)request;
            Check.NotNull(bwdRequest);
            _logger.Debug(GetType(), $"SetzeBewegungsdatenStatus()");

            // Manual orders are matched by their UUID string, parsed back into a Guid.
            if (bwdRequest.HandauftraegeGesendet != null)
            {
                var bwdhauft = new List<IHandauftrag>();
                foreach (HandauftraegeWebServiceItem req in bwdRequest.HandauftraegeGesendet)
                {
                    IHandauftrag hauft = _dbServ.GetHandauftragByUuid(new Guid(req.Uuid));
                    if (hauft != null)
                    {
                        hauft.IstUebertragen = true;
                        bwdhauft.Add(hauft);
                    }
                    else
                    {
                        _logger.Error(GetType(), $"Handauftrag UUID '{req.Uuid}' nicht gefunden in der SQLite-DB!");
                    }
                }

                // Stored as one batch after the loop; orders that were not found are simply absent
                // from the list.
                _dbServ.StoreHandauftraege(bwdhauft);
                _logger.Info(GetType(), $"{bwdRequest.HandauftraegeGesendet?.Count} Handaufträge auf übertragen gesetzt, UUIDs {string.Join(", ", bwdRequest.HandauftraegeGesendet?.Select(m => m.Uuid))}");
            }

            // Grouped bookings are matched by numeric id against the bookings that are still
            // untransferred, so a booking marked meanwhile by another path counts as not found and
            // is logged.
            if (bwdRequest.ZeitbuchungsgruppenGesendet != null)
            {
                // Loaded once and searched in memory for every sent booking, instead of one query
                // per booking.
                List<IZeitbuchung> dbzn = _dbServ.GetZeitbuchungenNichtUebertragen().ToList();
                var dbzb = new List<IZeitbuchung>();
                foreach (ZeitbuchungsgruppeWebServiceItem zbgWS in bwdRequest.ZeitbuchungsgruppenGesendet)
                {
                    foreach (TeamWebServiceItem tWS in zbgWS.Teams)
                    {
                        foreach (TeambuchungWebServiceItem tbWS in tWS.Teambuchungen)
                        {
                            foreach (ZeitbuchungWebServiceItem reqzb in tbWS.Zeitbuchungen)
                            {
                                // Match by local numeric Id; the request item carries the same Id
                                // copied in CreateZeitbuchungWebServiceItem.
                                IZeitbuchung zb = dbzn.FirstOrDefault(z => z.Id == reqzb.Id);
                                if (zb != null)
                                {
                                    zb.IstUebertragen = true;
                                    dbzb.Add(zb);
                                }
                                else
                                {
                                    _logger.Error(GetType(), $"Zeitbuchung ID {reqzb.Id} nicht gefunden in der SQLite-DB!");
                                }
                            }
                        }
                    }
                }

                // Saves all matched bookings of all groups in one call.
                _dbServ.StoreZeitbuchungen(dbzb);
                _logger.Info(GetType(), $"Zeitbuchungen in {bwdRequest.ZeitbuchungsgruppenGesendet.Count} Zeitbuchungsgruppen auf übertragen gesetzt");
            }

            // Reloads the untransferred list, so bookings already marked in the group branch above
            // are no longer candidates here.
            if (bwdRequest.ZeitbuchungenGesendet != null)
            {
                List<IZeitbuchung> dbzn = _dbServ.GetZeitbuchungenNichtUebertragen().ToList();
                var dbzb = new List<IZeitbuchung>();
                foreach (ZeitbuchungWebServiceItem reqzb in bwdRequest.ZeitbuchungenGesendet)
                {
                    IZeitbuchung zb = dbzn.FirstOrDefault(z => z.Id == reqzb.Id);
                    if (zb != null)
                    {
                        zb.IstUebertragen = true;
                        dbzb.Add(zb);
                    }
                    else
                    {
                        _logger.Error(GetType(), $"Zeitbuchung ID {reqzb.Id} nicht gefunden in der SQLite-DB!");
                    }
                }

                _dbServ.StoreZeitbuchungen(dbzb);
                _logger.Info(GetType(), $"{bwdRequest.ZeitbuchungenGesendet.Count} Zeitbuchungen auf übertragen gesetzt, IDs={string.Join(", ", bwdRequest.ZeitbuchungenGesendet.Select(m => m.Id))}");
            }

            // Vacation requests and overnight bookings have no per-record marking here, but their
            // presence still advances the send instant, which is what keeps them from being
            // selected again by change time.
            if (bwdRequest.HandauftraegeGesendet != null ||
                bwdRequest.ZeitbuchungsgruppenGesendet != null ||
                bwdRequest.ZeitbuchungenGesendet != null ||
                bwdRequest.UrlaubsantraegeGesendet != null ||
                bwdRequest.UebernachtungsbuchungenGesendet != null)
            {
                // Uses the instant captured when the request was built, not the response time, so
                // nothing changed during the transfer is skipped next time.
                IDatenabgleich da = _dbServ.CreateOrGetDatenabgleich(Abgleichtyp.ErfassungsdatenSenden, bwdRequest.Abgleichzeitpunkt);
                _dbServ.StoreDatenabgleich(da);
            }
        }

        /// <summary>
        /// Callback for one media request: marks each sent medium as transferred by id, logs ids
        /// that are no longer in the database, and stores the media sync instant.
        /// </summary>
        public void SetzeMedienStatus(IWebServiceRequest request)
        {
            var medienRequest = ((MedienWebServiceRequest)request);
            Check.NotNull(medienRequest);
            Check.NotNull(medienRequest.Medien);
            if (medienRequest.Medien != null)
            {
                var medien = new List<IMedium>();
                foreach (MedienWebServiceItem reqmed in medienRequest.Medien)
                {
                    // Filters the media table by id per item; each media request built in this
                    // class carries exactly one item.
                    IMedium med = _dbServ.GetMedien(m => m.Id == reqmed.Id).FirstOrDefault();
                    if (med != null)
                    {
                        med.IstUebertragen = true;
                        medien.Add(med);
                    }
                    else
                    {
                        _logger.Error(GetType(), $"Medium ID {reqmed.Id} nicht gefunden in der SQLite-DB!");
                    }
                }

                _dbServ.StoreMedien(medien);
                _logger.Info(GetType(), $"{medienRequest.Medien?.Count} Medien auf übertragen gesetzt, IDs {string.Join(", ", medienRequest.Medien?.Select(m => m.Id))}");

                // The media sync instant comes from the request's Abgleichzeitpunkt.
                IDatenabgleich da = _dbServ.CreateOrGetDatenabgleich(Abgleichtyp.Medien, medienRequest.Abgleichzeitpunkt);
                _dbServ.StoreDatenabgleich(da);
            }
        }

        /// <summary>
        /// Builds at most one POST with forms and order-only material bookings changed since the
        /// last confirmed input-data send and returns 0 or 1. Its callback advances that send
        /// instant only after the server has processed the request.
        /// </summary>
        public int ErzeugeEingabedatenRequests(IDatabaseService dbServ, List<IWebServiceRequest> requests)
        {
            int resanz = 0;

            // Captured before reading, so changes during the build are newer and get sent next
            // time.
            var eingRequest = new EingabedatenPostWebServiceRequest { Abgleichzeitpunkt = SystemClock.Instance.GetCurrentInstant() };

            //alles nach dem letztem Abgleich neuere
            Instant abgleichSeit = dbServ.GetAbgleichzeitpunktOrDefault(Abgleichtyp.EingabedatenSenden);

            // formulare?.Count > 0 is false for both a null result and an empty list.
            List<IFormular> formulare = dbServ.GetFormulareGeaendertSeit(abgleichSeit)?.ToList();
            if (formulare?.Count > 0)
            {
                List<FormularWebServiceItem> wsform = formulare.Select(CreateFormularWebServiceItem).ToList();

                // May remove forms whose PDF is empty or cannot be read, so wsform can end up
                // shorter than formulare and even empty.
                PdfsHinzufuegen(wsform);
                // If forms were dropped, the send time stays at its previous value so they are selected again.
                if (wsform.Count < formulare.Count)
                {
                    // Example: 3 changed forms, one PDF missing, gives 2 items; the request then
                    // carries the old send instant, so after a successful send the missing form
                    // still counts as changed and is selected again.
                    eingRequest.Abgleichzeitpunkt = abgleichSeit;
                }

                eingRequest.FormulareGesendet = wsform;
                resanz = 1;
            }

            // Material bookings that belong to a form are sent inside their form; this query is
            // limited to those tied only to an order.
            List<IMaterialbuchung> materialbuchungen = dbServ.GetMaterialbuchungenNurAuftragGeaendertSeit(abgleichSeit)?.ToList();
            if (materialbuchungen?.Count > 0)
            {
                List<MaterialbuchungWebServiceItem> wsmb = materialbuchungen.Select(CreateMaterialbuchungWebServiceItem).ToList();
                eingRequest.MaterialbuchungenGesendet = wsmb;
                resanz = 1;
            }

            // The request is queued even when every form was dropped, as long as the form list was
            // non-empty or material bookings exist.
            if (resanz == 1)
            {
                _logger.Info(GetType(), $"Es werden gesendet: {eingRequest.FormulareGesendet?.Count ?? 0} Formulare, {eingRequest.MaterialbuchungenGesendet?.Count ?? 0} Materialbuchungen ohne Formular");
                //Callback setzen, damit Datensätze als übertragen markiert werden
                eingRequest.ProcessResponseEvent += SetzeEingabedatenStatus;
                requests.Add(eingRequest);
            }

            return resanz;
        }

        /// <summary>
        /// Loads each form's PDF from the media directory into the item. It iterates over a copy of
        /// the collection so removing items during the loop does not break enumeration. An empty
        /// file or any load error removes the form from the collection, and the error is logged
        /// with the file name.
        /// </summary>
        private void PdfsHinzufuegen(ICollection<FormularWebServiceItem> wsform)
        {
            //PDFs anhängen
            foreach (FormularWebServiceItem item in wsform.ToList())
            {
                try
                {
                    // Resolved per item; if the file service is missing, the resulting exception
                    // is caught below and drops that form.
                    IFileAccess fileAccess = DependencyService.Get<IFileAccess>();
                    string pdfpfad = System.IO.Path.Combine(fileAccess.GetMedienverzeichnis(), item.Dateiname);
                    byte[] pdfinhalt = fileAccess.Load(pdfpfad);
                    if (pdfinhalt.Length == 0)
                    {
                        _logger.Error(GetType(), $"Leere PDF-Datei, Formular wird nicht versendet: {pdfpfad}");
                        // The empty array is still assigned below, but the item is no longer part
                        // of the collection that gets sent.
                        wsform.Remove(item);
                    }
                    item.Pdf = pdfinhalt;
                }
                catch (Exception ex)
                {
                    _logger.Error(GetType(), $"Fehler beim Anhängen der PDF-Datei {item.Dateiname}, {ex.GetType().Name}: {ex.Message}");
                    wsform.Remove(item);
                }
            }
        }

        /// <summary>
        /// Maps a form with its nested material bookings and time entries. Ids are sent as strings,
        /// a missing service date becomes null, and the PDF is attached later by PdfsHinzufuegen.
        /// </summary>
        private static FormularWebServiceItem CreateFormularWebServiceItem(IFormular form)
        {
            return new FormularWebServiceItem
            {
                Uuid = form.Id.ToString(),
                FormularvorlageId = form.FormularvorlageId?.ToString(),
                Formulartyp = form.Formulartyp,
                Zeitstempel = form.Zeitstempel,
                AuftragsId = form.AuftragsId,
                HandauftragsId = form.HandauftragsId?.ToString(),
                ErfasserId = form.ErfasserId.Value,
                Adresse = form.Adresse,
                Projekt = form.Projekt,
                Leistungsdatum = form.Leistungsdatum != null ? DatePatternDeutsch.Format(form.Leistungsdatum.Value) : null,
                Leistungsinfo = form.Leistungsinfo,
                Belegnummer = form.Belegnummer,
                Dateiname = form.Dateiname,
                Materialbuchungen = form.Materialbuchungen.Select(CreateMaterialbuchungWebServiceItem).ToList(),
                Zeitbuchungen = form.Zeitbuchungen.Select(CreateFormularZeitbuchungWebServiceItem).ToList()
            };
        }

        /// <summary>
        /// Maps a material booking, including quantity, prices and discount percentage, with ids as
        /// strings and the last change as an Instant. It is used both for material bookings inside
        /// forms and for the standalone order-only ones.
        /// </summary>
        private static MaterialbuchungWebServiceItem CreateMaterialbuchungWebServiceItem(IMaterialbuchung mb)
        {
            return new MaterialbuchungWebServiceItem
            {
                Uuid = mb.Id.ToString(),
                FormularId = mb.FormularId?.ToString(),
                AuftragsId = mb.AuftragsId,
                HandauftragsId = mb.HandauftragsId?.ToString(),
                ErfasserId = mb.ErfasserId.Value,
                MaterialId = mb.MaterialId,
                Materialbezeichnung = mb.Materialbezeichnung,
                Artikelnummer = mb.Artikelnummer,
                EinheitId = mb.EinheitId,
                Einheit = mb.Einheit,
                Menge = mb.Menge,
                Einkaufspreis = mb.Einkaufspreis,
                Verkaufspreis = mb.Verkaufspreis,
                RabattInProzent = mb.RabattInProzent,
                LetzteAenderungInstant = mb.LetzteAenderung
            };
        }

        /// <summary>
        /// Maps a form time entry. The start time is formatted as hours and minutes, and duration
        /// and break are converted to whole minutes by truncation: a duration of 1 h 30 min 45 s
        /// becomes 90.
        /// </summary>
        private static FormularZeitbuchungWebServiceItem CreateFormularZeitbuchungWebServiceItem(IFormularZeitbuchung fzb)
        {
            return new FormularZeitbuchungWebServiceItem
            {
                Uuid = fzb.Id.ToString(),
                FormularId = fzb.FormularId.ToString(),
                Datum = DatePatternDeutsch.Format(fzb.Datum),
                VonUhrzeit = fzb.Von != null ? TimePatternMinutes.Format(fzb.Von.Value) : null,
                DauerMinuten = (int)fzb.Dauer.ToDuration().TotalMinutes,
                PauseMinuten = (int)fzb.Pause.ToDuration().TotalMinutes,
                MitarbeiterVollerName = fzb.MitarbeiterVollerName,
                MitarbeiterId = fzb.MitarbeiterId?.Value,
                Personalnummer = fzb.Personalnummer,
                Qualifikation = fzb.Qualifikation,
                Text1 = fzb.Text1,
                Text2 = fzb.Text2
            };
        }

        /// <summary>
        /// Callback for the input-data POST. There are no per-record flags here, because forms and
        /// material bookings are selected purely by change time. Storing the request's send instant
        /// is what marks them as sent.
        /// </summary>
        public void SetzeEingabedatenStatus(IWebServiceRequest request)
        {
            var eingRequest = (EingabedatenPostWebServiceRequest)request;
            Check.NotNull(eingRequest);
            _logger.Debug(GetType(), $"SetzeEingabedatenStatus()");

            // The send instant is kept from the request, which is the previous value when forms
            // were dropped for missing PDFs.
            if (eingRequest.FormulareGesendet != null || eingRequest.MaterialbuchungenGesendet != null)
            {
                IDatenabgleich da = _dbServ.CreateOrGetDatenabgleich(Abgleichtyp.EingabedatenSenden, eingRequest.Abgleichzeitpunkt);
                _dbServ.StoreDatenabgleich(da);
            }
        }

        /// <summary>
        /// Always adds exactly one master-data request and returns 1, computed as the growth of the
        /// list. It asks for everything newer than the last master-data sync; VerarbeiteStammdaten
        /// stores the new instant after processing.
        /// </summary>
        public int ErzeugeStammdatenRequest(IDatabaseService dbServ, List<IWebServiceRequest> requests)
        {
            int resanz = requests.Count;

            // The request's Abgleichzeitpunkt is taken now, before the server is asked, so changes
            // made on the server during the download fall into the next run.
            var stammRequest = new StammdatenWebServiceRequest
            {
                NeuerAls = dbServ.GetAbgleichzeitpunktOrDefault(Abgleichtyp.Stammdaten),
                Abgleichzeitpunkt = SystemClock.Instance.GetCurrentInstant()
            };

            stammRequest.ProcessResponseEvent += VerarbeiteStammdaten;
            requests.Add(stammRequest);
            // Counting by list growth keeps the return value correct even though requests may
            // already hold entries from earlier builders.
            return requests.Count - resanz;
        }

        /// <summary>
        /// Always adds one resource-file request and returns 1. The newer-than bound is the
        /// timestamp of the newest stored resource file in Unix ticks, or 0 when no file is stored
        /// yet.
        /// </summary>
        public int ErzeugeDateienRequests(IDatabaseService dbServ, List<IWebServiceRequest> requests)
        {
            int resanz = requests.Count;

            long lastModified = 0;
            // Loads all resource file records and takes the one with the latest timestamp.
            IRessourcendatei lastFile = dbServ.GetRessourcendateien(d => true).OrderByDescending(d => d.Zeitstempel).FirstOrDefault();
            if (lastFile != null)
            {
                lastModified = lastFile.Zeitstempel.ToUnixTimeTicks();
            }

            var dateienRequest = new DateienWebServiceRequest { NeuerAls = lastModified };
            dateienRequest.ProcessResponseEvent += VerarbeiteDateien;
            requests.Add(dateienRequest);
            return requests.Count - resanz;
        }

        /// <summary>
        /// Builds one media request per untransferred medium whose file still exists and returns
        /// how many were built. Media without a file are deleted from the database after the loop
        /// and the user is told the count. An exception for one medium is logged and skips only
        /// that medium, which stays pending for the next run.
        /// </summary>
        public int ErzeugeMedienRequests(IDatabaseService dbServ, List<IWebServiceRequest> requests)
        {
            int resanz = 0;

            // GetMedien can yield null; the check below treats null like an empty list.
            List<IMedium> zuUebertragendeMedien = dbServ.GetMedien(n => !n.IstUebertragen)?.ToList();
            var idsMedienOhneDatei = new List<int>();

            if (zuUebertragendeMedien != null && zuUebertragendeMedien.Count > 0)
            {
                // All media are sent under the device's employee, looked up once.
                RessourceId mitarbId = MitarbeiterService.GetMitarbeiterId(_konfig, dbServ);

                //In der Datenbank gespeicherten, aber nicht an den Server gesendeten Medien
                foreach (IMedium med in zuUebertragendeMedien)
                {
                    try
                    {
                        // A fresh list per medium, so each request carries exactly one item even
                        // though the capacity is sized for all media.
                        var medWS = new List<MedienWebServiceItem>(zuUebertragendeMedien.Count);

                        IFileAccess fileAccess = DependencyService.Get<IFileAccess>();
                        string medienPfad = System.IO.Path.Combine(fileAccess.GetMedienverzeichnis(), med.Dateipfad);
                        // The stored path is relative to the media directory; a missing file means
                        // the medium cannot ever be sent.
                        if (!fileAccess.FileExists(medienPfad))
                        {
                            // Collected instead of deleted here so the deletion happens in one
                            // call after the loop.
                            idsMedienOhneDatei.Add(med.Id);
                            continue;
                        }

                        // The stored ids are cast to the typed ids the lookups expect.
                        IAuftragLike auftrag = dbServ.GetAuftragById((AuftragId?)med.AuftragsId);
                        ILeistung leistung = dbServ.GetLeistung((LeistungId)med.LeistungsId);

                        // The folder name is sent as an empty string, while the manual-order name
                        // is looked up separately below.
                        string hbez = "";
                        string at = null;
                        if (med.HandauftragsId != null)
                        {
                            at = dbServ.GetHandauftragByUuid(med.HandauftragsId.Value)?.Bezeichnung;
                        }

                        // Dateipfad carries the full device path, Dateiname only its last segment,
                        // and OrdnerId falls back to 0 when the order is not found.
                        var medWSi = new MedienWebServiceItem
                        {
                            Id = med.Id,
                            Dateipfad = medienPfad,
                            Dateiname = System.IO.Path.GetFileName(medienPfad),
                            Mimetype = med.Mimetype,
                            OrdnerId = auftrag != null ? auftrag.VaterId : 0,
                            OrdnerBezeichnung = hbez,
                            AuftragsId = med.AuftragsId,
                            AuftragsBezeichnung = auftrag?.BezeichnungGeraet,
                            HandauftragsId = med.HandauftragsId?.ToString(),
                            HandauftragsBezeichnung = at,
                            FormularId = med.FormularId?.ToString(),
                            LeistungsId = med.LeistungsId,
                            LeistungsBezeichnung = leistung?.Bezeichnung,
                            MitarbeiterId = mitarbId.Value,
                            Bemerkung = med.Bemerkung,
                            InstantCreatedAt = med.Zeitstempel.ToInstant()
                        };
                        medWS.Add(medWSi);

                        var medRequest = new MedienWebServiceRequest { Medien = medWS };
                        medRequest.ProcessResponseEvent += SetzeMedienStatus;
                        requests.Add(medRequest);
                        // resanz counts requests, which here equals the number of media being
                        // sent.
                        resanz++;
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(GetType(), $"Fehler beim Versenden der Datei {med.Dateipfad}, {ex.GetType().Name}: {ex.Message}");
                    }
                }

                if (idsMedienOhneDatei.Any())
                {
                    // Deleting only happens when at least one file was missing, and the toast
                    // formats the number of removed records into the message.
                    dbServ.DeleteMedien(idsMedienOhneDatei);
                    DependencyService.Get<IPopupHandler>().ShowActionToast(string.Format(Resources.AppResources.BilderGeloescht, idsMedienOhneDatei.Count));
                }
                _logger.Info(GetType(), $"{resanz} Medien werden gesendet");
            }

            return resanz;
        }

        /// <summary>
        /// Callback for the capture-data GET: hands received manual orders and vacation requests to
        /// the helper, then stores the server's Abrufzeitpunkt as the new receive instant, which
        /// the next GET uses as its newer-than bound.
        /// </summary>
        public void VerarbeiteBewegungsdaten(IWebServiceRequest request)
        {
            ErfassungsdatenGetWebServiceRequest erfassungsdatenRequest = (ErfassungsdatenGetWebServiceRequest)request;
            Check.NotNull(erfassungsdatenRequest);
            _helper.VerarbeiteHandauftraege(_dbServ, erfassungsdatenRequest.HandauftraegeEmpfangen);
            _helper.VerarbeiteUrlaubsantraege(_dbServ, erfassungsdatenRequest.UrlaubsantraegeEmpfangen);

            _logger.Debug(GetType(), "Aktualisiere Abgleichzeitpunkt für Empfang von Erfassungsdaten/Bewegungsdaten");
            // The receive instant comes from the response rather than the device clock, so the
            // next request uses the server's point of reference.
            IDatenabgleich da = _dbServ.CreateOrGetDatenabgleich(Abgleichtyp.ErfassungsdatenEmpfangen, erfassungsdatenRequest.Abrufzeitpunkt);
            _dbServ.StoreDatenabgleich(da);
        }

        /// <summary>
        /// Callback for the master-data request. It passes each received group (orders, employees,
        /// configurations, text blocks, overnight types, materials, appointments) to the helper in
        /// a fixed sequence. Only after all of them have been processed does it store the request's
        /// instant as the new master-data sync point. If a helper call throws, the sync point is
        /// not advanced and the next run asks for the same period again.
        /// </summary>
        public void VerarbeiteStammdaten(IWebServiceRequest request)
        {
            var stammdatenRequest = (StammdatenWebServiceRequest)request;
            Check.NotNull(stammdatenRequest);

            // Orders are processed first, together with their folders, work plans, services,
            // absence types and balance lists.
            _helper.VerarbeiteAuftragsdaten(_dbServ,
                stammdatenRequest.Auftragsordner,
                stammdatenRequest.Auftraege,
                stammdatenRequest.Arbeitsplaene,
                stammdatenRequest.Leistungen,
                stammdatenRequest.Fehlzeiten,
                stammdatenRequest.Saldolisten);
            _helper.VerarbeiteMitarbeiterUndGruppenfuehrer(_dbServ,
                stammdatenRequest.Mitarbeiter,
                stammdatenRequest.GruppenfuehrerMitarbeiter);
            _helper.VerarbeiteKonfigurationen(_dbServ, stammdatenRequest.Konfigurationen);
            _helper.VerarbeiteTextbausteine(_dbServ, stammdatenRequest.Textbausteine);
            _helper.VerarbeiteUebernachtungsarten(_dbServ, stammdatenRequest.Uebernachtungsarten);
            _helper.VerarbeiteMaterialien(_dbServ,
                stammdatenRequest.Materialien,
                stammdatenRequest.MaterialienGeloescht,
                stammdatenRequest.Materialgruppen,
                stammdatenRequest.Einheiten);
            _helper.VerarbeiteTermindaten(_dbServ,
                stammdatenRequest.Terminarten,
                stammdatenRequest.Terminliste,
                stammdatenRequest.TermineGeloescht);

            IDatenabgleich da = _dbServ.CreateOrGetDatenabgleich(Abgleichtyp.Stammdaten, stammdatenRequest.Abgleichzeitpunkt);
            _dbServ.StoreDatenabgleich(da);
        }

        /// <summary>
        /// Callback for the resource-file request. A 304 Not Modified answer leaves the stored
        /// files as they are. Otherwise the directory is ensured and LoescheRessourcendateien is
        /// called on the database before the new set is saved. Each received file is decoded and
        /// checked, written to disk and recorded, and the records are then stored and the files
        /// copied by the file service.
        /// </summary>
        public void VerarbeiteDateien(IWebServiceRequest request)
        {
            DateienWebServiceRequest dateienRequest = (DateienWebServiceRequest)request;
            Check.NotNull(dateienRequest);
            // Checked before the file list, since a Not Modified answer carries no files.
            if (dateienRequest.ResponseCode == HttpStatusCode.NotModified)
            {
                _logger.Debug(GetType(), "Keine Änderung der Ressourcendateien");
                return;
            }

            _logger.Info(GetType(), $"Verarbeite {dateienRequest.Dateien?.Count} Ressourcen-Dateien");

            // A successful answer without a file list also changes nothing.
            if (dateienRequest.Dateien != null)
            {
                IFileAccess fileAccess = DependencyService.Get<IFileAccess>();
                // Missing file service or directory aborts before anything is deleted, so the old
                // resource files stay.
                if (fileAccess == null)
                {
                    _logger.Error(GetType(), "Kein DependencyService FileAccess gefunden!");
                    return;
                }

                string dir = fileAccess.GetRessourcenverzeichnis();
                try
                {
                    fileAccess.EnsureDirExists(dir);
                }
                catch (Exception ex)
                {
                    _logger.Error(GetType(), $"Verzeichnis '{dir}' konnte nicht angelegt werden, {ex.GetType().Name}!");
                    return;
                }

                // Runs before any new file is saved, so the stored set is replaced by the received
                // one rather than merged with it.
                CleanUpFunctions.LoescheRessourcendateien(_dbServ);

                var links = new List<IRessourcendatei>();
                foreach (DateiWebServiceItem it in dateienRequest.Dateien)
                {
                    // Convert.FromBase64String throws a FormatException for invalid base64, which
                    // leaves this callback at that item.
                    byte[] datei = Convert.FromBase64String(it.Daten);

                    _logger.Debug(GetType(), $"Datei Name='{it.Dateiname}' Typ='{it.Dateityp}' Titel='{it.Titel}' Zeitstempel='{it.CreatedAt}'");
                    // Only the first 200 characters of the encoded data, and below the first 200
                    // decoded bytes as UTF-8 text, are logged.
                    _logger.Debug(GetType(), $"Dateinhalt(base64)='{it.Daten.Substring(0, Math.Min(200, it.Daten.Length))}...'");
                    _logger.Debug(GetType(), $"Dateinhalt(raw)='{System.Text.Encoding.UTF8.GetString(datei, 0, Math.Min(200, datei.Length))}...'");

                    // Names containing "..", "/" or "\\" are skipped, so every saved file lands
                    // directly in the resource directory.
                    if (it.Dateiname.Contains("..") || it.Dateiname.Contains("/") || it.Dateiname.Contains("\\"))
                    {
                        _logger.Error(GetType(), $"Datei '{it.Dateiname}' wird übersprungen weil der Name Pfadangaben enthält!");
                        continue;
                    }

                    // 20 * 1024 * 1024 = 20,971,520 bytes; larger decoded files are skipped with
                    // an error log.
                    if (datei.Length > 20 * 1024 * 1024)
                    {
                        _logger.Error(GetType(), $"Datei '{it.Dateiname}' wird übersprungen weil sie größer als 20 MB ist!");
                        continue;
                    }

                    fileAccess.Save(System.IO.Path.Combine(dir, it.Dateiname), datei);
                    // CreatedAt is in Unix ticks, the same unit ErzeugeDateienRequests sends as
                    // its newer-than bound.
                    IRessourcendatei rd = _dbServ.CreateOrGetRessourcendatei(Instant.FromUnixTimeTicks(it.CreatedAt), it.Dateiname, it.Dateityp, it.Titel);
                    links.Add(rd);
                }

                // Records are stored in one call only for files that passed the checks and were
                // saved.
                _dbServ.StoreRessourcendateien(links);

                fileAccess.KopiereRessourcenDateien();
            }
        }

        /// <summary>
        /// Starts the transfer for the queue head if none is running. It returns when the queue is
        /// empty or the head is already marked as started. Otherwise it determines the tasks,
        /// builds the requests and starts the task. When nothing is to be sent or building fails,
        /// it removes the head and calls itself for the next item, so several empty triggers in a
        /// row are drained in one call.
        /// </summary>
        public void PruefeUebertragungIntern()
        {
            if (UebertragungQueueItems.Any())
            {
                // A started head means a transfer is in progress; the new trigger simply waits in
                // the queue until HandleUebertragungAbbruch moves on.
                if (UebertragungQueueItems[0].Gestartet)
                {
                    // Last() is the most recently queued trigger, which is the one being deferred.
                    _logger.Info(GetType(), $"Datenübertragung für Grund {UebertragungQueueItems.Last().Grund} wird eingereiht, da bereits eine Datenübertragung läuft");
                    return;
                }
            }
            else { return; }

            // The head is peeked, not removed; it stays in the queue for the whole transfer so
            // later calls see it as running.
            DatenuebertragungQueueItem naechstesItem = UebertragungQueueItems[0];
            try
            {
                // The service's own connection is passed as dbServ here, so builders and callbacks
                // work on the same database.
                ErmittleAufgaben(_dbServ, naechstesItem.Grund, out bool bewegungsdaten, out bool eingabedaten, out bool stammdaten, out bool dateien, out bool medien);
                var requests = new List<IWebServiceRequest>();
                int biwe = 0;
                int eiwe = 0;
                int stwe = 0;
                int diwe = 0;
                int miwe = 0;

                // Builders run in a fixed order (input data, master data, movement data, files,
                // media), which is the order the requests sit in the list.
                if (eingabedaten)
                {
                    eiwe = ErzeugeEingabedatenRequests(_dbServ, requests);
                }

                if (stammdaten)
                {
                    stwe = ErzeugeStammdatenRequest(_dbServ, requests);
                }

                //Bewegungsdaten von der App nach dem Server senden
                if (bewegungsdaten)
                {
                    biwe = ErzeugeBewegungsdatenRequests(_dbServ, requests);
                }

                if (dateien)
                {
                    diwe = ErzeugeDateienRequests(_dbServ, requests);
                }

                if (medien)
                {
                    miwe = ErzeugeMedienRequests(_dbServ, requests);
                }

                // Any non-zero count means at least one request exists; a movement-data or
                // master-data run always reaches this point with a positive count.
                if (biwe > 0 || eiwe > 0 || stwe > 0 || diwe > 0 || miwe > 0)
                {
                    WebServiceRequestHandler reqhandler = CreateWebServiceRequestHandler();
                    // The task receives the queue item and this runner; it is expected to report
                    // its end through OnTaskStopped or HandleException so the queue can advance.
                    DependencyService.Get<IDatenuebertragungTask>().StartTask(naechstesItem, this, reqhandler, requests, _logger);
                }
                else
                {
                    _logger.Info(GetType(), $"Keine Datenübertragung gestartet für Grund {naechstesItem.Grund}, da es nichts zu übertragen gibt");
                    // Nothing to send ends this trigger immediately.
                    UebertragungQueueItems.RemoveAt(0);
                    PruefeUebertragungIntern();
                }
            }
            catch (Exception ex)
            {
                // Any error while deciding or building drops the current trigger after logging it,
                // so one bad trigger cannot block the queue.
                _logger.Error(GetType(), $"{ex.GetType().Name}: {ex.Message} @@@ {ex.StackTrace}");
                UebertragungQueueItems.RemoveAt(0);
                PruefeUebertragungIntern();
            }
        }

        /// <summary>
        /// IProgress implementation: turns a progress step into a localized message with current
        /// and maximum step and raises AppDataTransfer.
        /// </summary>
        public void Report(ProgressReport progress)
        {
            OnAppDataTransfer(new AppDataTransferEventArgs(GetMeldung(progress), false, progress.CurrentStep, progress.MaxStep));
        }

        public void OnAppDataTransfer(AppDataTransferEventArgs e)
        {
            // The null-conditional invoke makes raising safe when no one has subscribed.
            AppDataTransfer?.Invoke(this, e);
        }

        /// <summary>
        /// Chooses the message by comparing the running request's type name with the nameof of each
        /// known request class, so CurrentStepName must equal the simple class name. Example: a
        /// step named "MedienWebServiceRequest" yields the media-sent message. Unknown names fall
        /// back to a generic message.
        /// </summary>
        private static string GetMeldung(ProgressReport progress)
        {
            switch (progress.CurrentStepName)
            {
                case nameof(DateienWebServiceRequest):
                    return AppResourcesCommon.DatenuebertragungRessourcendateien;
                case nameof(EingabedatenPostWebServiceRequest):
                    return AppResourcesCommon.DatenuebertragungEingabedatenGesendet;
                case nameof(EmpfangeUrlWebServiceRequest):
                    return AppResourcesCommon.DatenuebertragungServername;
                case nameof(ErfassungsdatenGetWebServiceRequest):
                    return AppResourcesCommon.DatenuebertragungErfassungsdatenEmpfangen;
                case nameof(ErfassungsdatenPostWebServiceRequest):
                    return AppResourcesCommon.DatenuebertragungErfassungsdatenGesendet;
                case nameof(MedienWebServiceRequest):
                    return AppResourcesCommon.DatenuebertragungMedienGesendet;
                case nameof(StammdatenWebServiceRequest):
                    return AppResourcesCommon.DatenuebertragungStammdaten;
                default:
                    return AppResourcesCommon.DatenuebertragungWeitereDaten;
            }
        }

        /// <summary>
        /// Lets the running task write to this service's log.
        /// </summary>
        public void LogFromTask(string msg)
        {
            _logger.Info(GetType(), msg);
        }

        /// <summary>
        /// Reports the task's exception to the creator first, then ends the current transfer and
        /// starts the next queued one.
        /// </summary>
        public void HandleException(Exception ex)
        {
            _errorHandler(ex);
            HandleUebertragungAbbruch();
        }

        /// <summary>
        /// Normal end of a task: frees the queue for the next trigger.
        /// </summary>
        public void OnTaskStopped()
        {
            HandleUebertragungAbbruch();
        }

        /// <summary>
        /// Reloads the configuration, so settings changed by received master data take effect in
        /// later decisions.
        /// </summary>
        public void DatenNeuLaden()
        {
            _konfig.Laden();
        }

        /// <summary>
        /// Removes the head only when it is marked as started, so a queued item that never ran is
        /// not lost, then tries to start the next item.
        /// </summary>
        private void HandleUebertragungAbbruch()
        {
            if (UebertragungQueueItems.Any() && UebertragungQueueItems[0].Gestartet)
            {
                UebertragungQueueItems.RemoveAt(0);
            }
            PruefeUebertragungIntern();
        }
    }
}
