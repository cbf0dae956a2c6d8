/*
 * Turns web-service sync results into local storage. Each Verarbeite method logs what arrived,
 * filters or maps the items and hands them to the database service passed in per call; a null
 * collection is mostly logged as no change. The helper also decides whether a complete sync is due
 * at app start and builds the authenticated request handler from stored configuration. A static
 * method maps sync exceptions to user messages. Besides the configuration, app type and logger
 * given to the constructor it holds no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.App2.Services;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.BusinessLayer.Functions;
using Fentetor.BusinessLayer.WebServiceAccess;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Fentetor.DatabaseLayer.Common.Interfaces;
using NodaTime;
using NodaTime.Text;
using SQLite;
using HttpRequestException = System.Net.Http.HttpRequestException;
using TaskCanceledException = System.Threading.Tasks.TaskCanceledException;

namespace Fentetor.App2.Helper
{
    /// <summary>
    /// Hilfsklasse, die von DatenuebertragungService verwendet wird, um die Klasse nicht zu umfangreich zu machen
    /// </summary>
    public class DatenuebertragungHelper
    {
        /// <summary>
        /// Configuration store that supplies sync settings, credentials and ids, and receives the
        /// server values applied in VerarbeiteKonfigurationen.
        /// </summary>
        private readonly Konfig _konfig;
        /// <summary>
        /// The app type selects which configuration key types VerarbeiteKonfigurationen accepts.
        /// </summary>
        private readonly EAppType _apptyp;
        private readonly Logger _logger;



        public DatenuebertragungHelper(Konfig konfig, EAppType apptyp, Logger logger)
        {
            _konfig = konfig;
            _apptyp = apptyp;
            _logger = logger;
        }



        /// <summary>
        /// Returns whether a complete sync should run now. It is false when sync at app start is
        /// switched off and true when no complete sync was ever recorded. Otherwise it is true only
        /// if the last complete sync is older than the configured minutes. Example: with a 30
        /// minute interval at 10:00 the cutoff is 09:30, so a sync at 09:20 gives true and one at
        /// 09:45 gives false.
        /// </summary>
        public bool PruefeAbgleichintervall(IDatabaseService dbServ)
        {
            // Ist Abgleich beim Appstart aktiv?
            if (!_konfig.GetKonfig<bool>(Konfig.AbgleichAppstart).Wert)
            {
                return false;
            }

            // Only the complete-sync record counts here, and VerarbeiteAuftragsdaten writes it.
            IDatenabgleich letzterAbgleich = dbServ.GetDatenabgleich(Abgleichtyp.Komplett);
            // Es ist noch nie ein Abgleich gemacht worden
            if (letzterAbgleich == null)
            {
                return true;
            }
            Duration intervall =
                Duration.FromMinutes(_konfig.GetKonfig<int>(Konfig.AbgleichAppstartMinuten).Wert);
            Instant zeitpunktIntervall = SystemClock.Instance.GetCurrentInstant().Minus(intervall);

            // The comparison is strict, so a sync exactly at the cutoff still counts as recent.
            return letzterAbgleich.Zeitstempel < zeitpunktIntervall;
        }



        /// <summary>
        /// Builds the request handler from the stored company id, device id and password. The
        /// stored password is AES-decrypted from Base64 with the data key. The app assembly's
        /// version, packed into an integer, is passed along as well.
        /// </summary>
        public WebServiceRequestHandler CreateWebServiceRequestHandler(EGeraetetyp geraetetyp, Assembly appAssembly)
        {
            int firmenId = _konfig.Get<int>(Konfig.FirmenId);
            string kennwort = SystemCryptoFunctions.DecryptAesFromBase64(_konfig.Get<string>(Konfig.Kennwort), Konfig.PwFuerDaten);
            int geraeteId = _konfig.Get<int>(Konfig.GeraeteId);

            // The log line shows a fixed placeholder instead of the decrypted password.
            _logger.Debug(GetType(), $"firmenId={firmenId}, kennwort='sagichnicht', geraeteId={geraeteId}");

            var webServiceRequestHandler = new WebServiceRequestHandler(firmenId, kennwort, geraeteId, geraetetyp, CommonFunctions.PackVersionAsInteger(appAssembly));
            return webServiceRequestHandler;
        }



        /// <summary>
        /// Stores the whole order data set in one database call, passing null collections through
        /// unchanged. It then records a complete sync stamped with the current instant, which
        /// PruefeAbgleichintervall later compares against.
        /// </summary>
        public void VerarbeiteAuftragsdaten(IDatabaseService dbServ, IReadOnlyCollection<AuftragsordnerWebServiceItem> auftragsordner, 
            IReadOnlyCollection<AuftraegeWebServiceItem> auftraege, IReadOnlyCollection<ArbeitsplanWebServiceItem> arbeitsplaene,
            IReadOnlyCollection<LeistungWebServiceItem> leistungen, IReadOnlyCollection<FehlzeitWebServiceItem> fehlzeiten, 
            IReadOnlyCollection<SaldolisteWebServiceItem> saldolisten)
        {
            _logger.Debug(GetType(), auftragsordner != null ? $"Speichere {auftragsordner.Count} Auftragsordner" : "Keine Änderung bei Auftragsordnern");
            _logger.Debug(GetType(), auftraege != null ? $"Speichere {auftraege.Count} Aufträge" : "Keine Änderung bei Aufträgen");
            _logger.Debug(GetType(), arbeitsplaene != null ? $"Speichere {arbeitsplaene.Count} Arbeitspläne" : "Keine Änderung bei Arbeitsplänen");
            _logger.Debug(GetType(), leistungen != null ? $"Speichere {leistungen.Count} Leistungen" : "Keine Änderung bei Leistungen");
            _logger.Debug(GetType(), fehlzeiten != null ? $"Speichere {fehlzeiten.Count} Fehlzeiten" : "Keine Änderung bei Fehlzeiten");
            _logger.Debug(GetType(), saldolisten != null ? $"Speichere {saldolisten.Count} Saldolisten" : "Keine Änderung bei Saldolisten");
            dbServ.StoreAuftragsdaten(auftragsordner, auftraege, arbeitsplaene, leistungen, fehlzeiten, saldolisten);

            // The stamp is written only after storing succeeded. If StoreAuftragsdaten throws, the
            // old stamp stays and the next app start still sees the sync as due.
            IDatenabgleich datenabgleich = dbServ.CreateOrGetDatenabgleich(Abgleichtyp.Komplett, SystemClock.Instance.GetCurrentInstant());
            dbServ.StoreDatenabgleich(datenabgleich);
        }



        /// <summary>
        /// Deletes the manual orders already transferred, then stores the server's list. The delete
        /// runs even when the server sent null, in which case nothing new is stored.
        /// </summary>
        public void VerarbeiteHandauftraege(IDatabaseService dbServ, IReadOnlyCollection<HandauftraegeWebServiceItem> handauftraege)
        {
            int anzGeloescht = dbServ.DeleteHandauftraegeUebertragen();
            _logger.Debug(GetType(), $"Übertragene Handaufträge gelöscht: {anzGeloescht}");

            // With a null collection the count prints as empty because of the null-conditional
            // access.
            _logger.Debug(GetType(), $"Speichere {handauftraege?.Count} Handaufträge");
            if (handauftraege != null)
            {
                var liste = new List<IHandauftrag>();
                foreach (HandauftraegeWebServiceItem ha in handauftraege)
                {
                    // An invalid Uuid string makes Guid.Parse throw, so nothing from this batch is
                    // stored, though the delete above has already run. A missing parent id becomes
                    // 0.
                    IHandauftrag neuerHa = dbServ.CreateOrGetHandauftrag(Guid.Parse(ha.Uuid), ha.VaterId ?? 0, ha.Bezeichnung, ha.GetHandauftragsstatusDomainmodel(), true);
                    liste.Add(neuerHa);
                }
                dbServ.StoreHandauftraege(liste);
            }
        }



        /// <summary>
        /// Applies the server entries whose type matches this app type's setting or feature type,
        /// then saves the configuration once. Entries of other types are skipped, and a null
        /// collection changes and saves nothing.
        /// </summary>
        public void VerarbeiteKonfigurationen(IDatabaseService dbServ, IReadOnlyCollection<KonfigurationWebServiceItem> konfigurationen)
        {
            _logger.Debug(GetType(), $"Verarbeite {konfigurationen?.Count} Konfigurationen");
            if (konfigurationen != null)
            {
                // App2 key types are the default and a Form app switches to the Form ones. For
                // example, a Form app skips an entry typed Setting_App2.
                string settingTyp = "Setting_App2";
                string featureTyp = "Feature_App2";
                if (_apptyp == EAppType.Form)
                {
                    settingTyp = "Setting_Form";
                    featureTyp = "Feature_Form";
                }
                foreach (KonfigurationWebServiceItem kon in konfigurationen)
                {
                    // Verarbeite nur passenden Schlüsseltyp für beide App-Typen
                    if (kon.Typ != settingTyp && kon.Typ != featureTyp)
                    {
                        continue;
                    }

                    // TrySet decides per key whether the value is accepted; a rejected value is
                    // only logged, and the loop goes on.
                    if (_konfig.TrySet(kon.KeyId, kon.Wert))
                    {
                        _logger.Info(GetType(), $"Konfiguration Key='{kon.KeyId}' Wert='{kon.Wert}' gespeichert");
                    }
                    else
                    {
                        _logger.Info(GetType(), $"Konfiguration Key='{kon.KeyId}' Wert='{kon.Wert}' ignoriert");
                    }
                }
                _konfig.Speichern(dbServ);
            }
        }



        /// <summary>
        /// Drops duplicate employee ids before storing employees together with their group-leader
        /// links. Grouping keeps the first item per id in input order, so ids 5, 7, 5 store two
        /// employees and the first 5 wins. A null employee list is passed on as null.
        /// </summary>
        public void VerarbeiteMitarbeiterUndGruppenfuehrer(IDatabaseService dbServ, IReadOnlyCollection<MitarbeiterWebServiceItem> mitarbeiter,
            IReadOnlyCollection<GruppenfuehrerMitarbeiterWebServiceItem> gruppenfuehrerMitarbeiter)
        {
            List<MitarbeiterWebServiceItem> mitarbeiterOhneDoppelte = null;
            if (mitarbeiter != null)
            {
                mitarbeiterOhneDoppelte = mitarbeiter.GroupBy(m => m.Id).Select(ma => ma.First()).ToList();
                _logger.Debug(GetType(), $"Speichere {mitarbeiter.Count} ({mitarbeiterOhneDoppelte.Count} ohne doppelte) Mitarbeiter");
            }
            else
            {
                _logger.Debug(GetType(), $"VerarbeiteMitarbeiterUndGruppenfuehrer: mitarbeiter == null");
            }
            _logger.Debug(GetType(), gruppenfuehrerMitarbeiter != null ? $"Speichere {gruppenfuehrerMitarbeiter.Count} Gruppenfuehrer" : $"VerarbeiteMitarbeiterUndGruppenfuehrer: gruppenfuehrerMitarbeiter == null");
            dbServ.StoreMitarbeiterMitGruppenfuehrern(mitarbeiterOhneDoppelte, gruppenfuehrerMitarbeiter);
        }



        /// <summary>
        /// Converts leave requests to domain objects and stores them in one call, and null does
        /// nothing. Each of the three dates must parse with the German date pattern. Otherwise an
        /// ArgumentException naming the failing field stops the whole batch before anything is
        /// stored.
        /// </summary>
        public void VerarbeiteUrlaubsantraege(IDatabaseService dbServ, IReadOnlyCollection<UrlaubsantragWebServiceItem> urlaubsantraege)
        {
            _logger.Debug(GetType(), $"Speichere {urlaubsantraege?.Count} Urlaubsanträge");
            if (urlaubsantraege == null)
            {
                return;
            }
            var liste = new List<IUrlaubsantrag>();
            foreach (UrlaubsantragWebServiceItem ua in urlaubsantraege)
            {
                ParseResult<LocalDate> antragsdatum = DatenuebertragungService.DatePatternDeutsch.Parse(ua.Antragsdatum);
                ParseResult<LocalDate> vonDatum = DatenuebertragungService.DatePatternDeutsch.Parse(ua.VonDatum);
                ParseResult<LocalDate> bisDatum = DatenuebertragungService.DatePatternDeutsch.Parse(ua.BisDatum);
                if (!antragsdatum.Success)
                {
                    throw new ArgumentException("Datum konnte nicht geparsed werden", nameof(ua.Antragsdatum));
                }
                if (!vonDatum.Success)
                {
                    throw new ArgumentException("Datum konnte nicht geparsed werden", nameof(ua.VonDatum));
                }
                if (!bisDatum.Success)
                {
                    throw new ArgumentException("Datum konnte nicht geparsed werden", nameof(ua.BisDatum));
                }
                IUrlaubsantrag urlaubsantrag = dbServ.CreateOrGetUrlaubsantrag(ua.Uuid, ua.Antragstatus,
                    (RessourceId)ua.AntragstellerId, antragsdatum.Value, ua.BemerkungAntragsteller, ua.BemerkungGenehmiger, ua.GenehmigerVollerName, ua.Vertretung, vonDatum.Value, bisDatum.Value, ua.Tagesbewertung);
                liste.Add(urlaubsantrag);
            }
            dbServ.StoreUrlaubsantraege(liste);
        }



        /// <summary>
        /// Passes text templates straight to the database service; null is logged as no change but
        /// still passed on.
        /// </summary>
        public void VerarbeiteTextbausteine(IDatabaseService dbServ, IReadOnlyCollection<TextbausteinWebServiceItem> textbausteine)
        {
            _logger.Debug(GetType(), textbausteine != null ? $"Speichere {textbausteine.Count} Textbausteine" : "Keine Änderung bei Textbausteinen");
            dbServ.StoreTextbausteine(textbausteine);
        }



        /// <summary>
        /// Passes overnight-stay types straight to the database service; null is logged as no
        /// change but still passed on.
        /// </summary>
        public void VerarbeiteUebernachtungsarten(IDatabaseService dbServ, IReadOnlyCollection<UebernachtungsartWebServiceItem> uebernachtungsart)
        {
            _logger.Debug(GetType(), uebernachtungsart != null ? $"Speichere {uebernachtungsart.Count} Übernachtungsarten" : "Keine Änderung bei Übernachtungsarten");
            dbServ.StoreUebernachtungsarten(uebernachtungsart);
        }



        /// <summary>
        /// Stores units, material groups and materials in one call, then deletes materials by id.
        /// The flag records whether a material line was logged, so "no change" is written only when
        /// neither materials nor deletions arrived.
        /// </summary>
        public void VerarbeiteMaterialien(IDatabaseService dbServ, IReadOnlyCollection<MaterialWebServiceItem> materialien,
            IReadOnlyCollection<MaterialGeloeschtWebServiceItem> materialienGeloescht, IReadOnlyCollection<MaterialgruppeWebServiceItem> materialgruppen,
            IReadOnlyCollection<EinheitWebServiceItem> einheiten)
        {
            _logger.Debug(GetType(), einheiten != null ? $"Speichere {einheiten.Count} Einheiten" : "Keine Änderung bei Einheiten");
            _logger.Debug(GetType(), materialgruppen != null ? $"Speichere {materialgruppen.Count} Materialgruppen" : "Keine Änderung bei Materialgruppen");

            // Um später ein vernünftiges Log ausgeben zu können
            bool logAusgegeben = false;

            if (materialien != null)
            {
                _logger.Debug(GetType(), $"Speichere {materialien.Count} Materialien");
                logAusgegeben = true;
            }
            // This call runs even when all three collections are null.
            dbServ.StoreMaterialstamm(materialien, materialgruppen, einheiten);

            if (materialienGeloescht != null)
            {
                _logger.Debug(GetType(), $"Lösche {materialienGeloescht.Count} Materialien");
                logAusgegeben = true;
                // Deletion comes after the store call, so the deleted ids are applied last.
                dbServ.DeleteMaterialien(materialienGeloescht.Select(mt => mt.Id).ToList());
            }

            if (!logAusgegeben)
            {
                _logger.Debug(GetType(), "Keine Änderung bei Materialien");
            }
        }



        /// <summary>
        /// Stores appointment types unconditionally, then the appointment list and the deletions
        /// only when they are present. Unlike materials, a null appointment list skips its store
        /// call entirely.
        /// </summary>
        public void VerarbeiteTermindaten(IDatabaseService dbServ, IReadOnlyCollection<TerminartWebServiceItem> terminarten,
            IReadOnlyCollection<TerminlisteWebServiceItem> terminliste, IReadOnlyCollection<TermineGeloeschtWebServiceItem> termineGeloescht)
        {
            _logger.Debug(GetType(), terminarten != null ? $"Speichere {terminarten.Count} Terminarten" : "Keine Änderung bei Terminarten");

            dbServ.StoreTerminarten(terminarten);

            // Um später ein vernünftiges Log ausgeben zu können
            bool logAusgegeben = false;

            if (terminliste != null)
            {
                _logger.Debug(GetType(), $"Speichere {terminliste.Count} Termine");
                logAusgegeben = true;
                dbServ.StoreTerminliste(terminliste);
            }
            if (termineGeloescht != null)
            {
                _logger.Debug(GetType(), $"Lösche {termineGeloescht.Count} Termine");
                logAusgegeben = true;
                dbServ.DeleteTerminliste(termineGeloescht.Select(tg => tg.Id).ToList());
            }

            if (!logAusgegeben)
            {
                _logger.Debug(GetType(), "Keine Änderung bei Termine");
            }
        }



        /// <summary>
        /// Maps a sync exception to a user message and flags. Communication, credential,
        /// unknown-company and unreachable-server errors give a plain hint with no stack trace, and
        /// the credential and company cases also ask to open the settings. Database errors and all
        /// other exceptions give a formatted text with the exception type name and message, plus
        /// the stack trace.
        /// </summary>
        public static void AnalysiereException(Exception ex, out string fehlertext, out string stacktrace, out bool nurHinweis, out bool oeffneEinstellungen)
        {
            nurHinweis = false;
            oeffneEinstellungen = false;
            stacktrace = null;

            // Anzeige der Hinweistexte
            {
                // Fehler, ausgelöst durch die PCL
                if (ex is WebServiceAccessException || ex is TaskCanceledException || ex is System.IO.IOException)
                {
                    fehlertext = AppResourcesCommon.DatenuebertragungFehlerKommunikation;
                    nurHinweis = true;
                    return;
                }
                if (ex is WebServiceAuthenticationException)
                {
                    fehlertext = AppResourcesCommon.DatenuebertragungFehlerZugangsdaten;
                    nurHinweis = true;
                    oeffneEinstellungen = true;
                    return;
                }
                if (ex is WebServiceFirmaUnbekanntException)
                {
                    fehlertext = AppResourcesCommon.DatenuebertragungFehlerFirmaUnbekannt;
                    nurHinweis = true;
                    oeffneEinstellungen = true;
                    return;
                }
                if (ex is WebServiceNotReachableException || ex is System.Net.WebException || ex is HttpRequestException)
                {
                    fehlertext = AppResourcesCommon.DatenuebertragungFehlerServerNichtErreichbar;
                    nurHinweis = true;
                    return;
                }
            }

            // Anzeige des Fehlertextes mitsamt Stack Trace

            if (ex is SQLiteException)
            {
                fehlertext = string.Format(AppResourcesCommon.DatenuebertragungFehlerDatenbankSpeichern, ex.GetType().Name, ex.Message);
                stacktrace = ex.StackTrace;
                return;
            }
            fehlertext = string.Format(AppResourcesCommon.DatenuebertragungFehlerUnbekannt, ex.GetType().Name, ex.Message);
            stacktrace = ex.StackTrace;
        }
    }
}
