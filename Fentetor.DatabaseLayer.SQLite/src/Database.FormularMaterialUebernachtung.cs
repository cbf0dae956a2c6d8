/*
 * Maps SQLite table rows to domain objects and back for form time bookings, forms, material
 * bookings, saved form interim states, text templates, overnight bookings and overnight kinds.
 * Each area uses the same pair of converters: CreateDBTables* turns a domain object into a row,
 * storing Guids as strings, instants as Unix ticks and dates as formatted text. CreateBOImpl*
 * rebuilds the domain object from such a row. The public methods combine these converters with the
 * shared helpers GetObjects, SaveObject, SaveObjectWithUuid, SaveObjectsWithUuid, DeleteObjects
 * and DeleteAllObjects, or with the connection _dbConn. Text templates and overnight kinds from
 * the web service are not merged: their table is emptied and then refilled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NodaTime;
using NodaTime.Text;
using SQLite;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using IFormularZeitbuchung = Fentetor.BusinessLayer.Domainmodel.IFormularZeitbuchung;
using Fentetor.DatabaseLayer.SQLite.Tables;
using Fentetor.BusinessLayer.WebServiceAccess;
using Fentetor.BusinessLayer.WebServiceAccess.Items;

namespace Fentetor.DatabaseLayer.SQLite
{
    /// <summary>
    /// Implementation des Interfaces zum Zugriff auf die Datenbank
    /// </summary>
    public partial class Database :   IDatabaseService
                            , IArbeitsplanRepository
                            , IAuftragRepository
                            , IFehlzeitRepository
                            , ISaldolisteRepository
                            , IAuftragsdatenRepository
                            , IDatenabgleichRepository
                            , IFormularRepository
                            , IFormularzwischenstandRepository
                            , IKonfigurationRepository
                            , ILeistungRepository
                            , IMediumRepository
                            , IMitarbeiterRepository
                            , IRessourcendateiRepository
                            , IUrlaubsantragRepository
                            , IZeitbuchungRepository
                            , ITextbausteinRepository
                            , IUebernachtungsRepository
                            , IMaterialstammRepository
                            , ITerminlisteRepository
                            , IDisposable
                            
    {
        #region FormularZeitbuchung

        /// <summary>
        /// Builds the domain time booking from a stored row by parsing its text columns. Guid.Parse
        /// throws on a malformed Id or FormularId, and taking .Value of the date parse result
        /// throws when Datum does not match DbDatePattern.
        /// </summary>
        private static IFormularZeitbuchung CreateBOImplFormularZeitbuchung(FormularZeitbuchung fzb)
        {
            // The start time is optional, so its parse result is checked for Success below instead
            // of reading .Value. An empty or unparsable VonUhrzeit therefore becomes null instead
            // of throwing.
            var dbUhrzeitVon = DbTimePatternMinutes.Parse(fzb.VonUhrzeit);
            var fzbId = Guid.Parse(fzb.Id);
            var fzbFomularId = Guid.Parse(fzb.FormularId);
            var fzbDatum = DbDatePattern.Parse(fzb.Datum).Value;
            var fzbUhrzeitVon = dbUhrzeitVon.Success ? dbUhrzeitVon.Value : (LocalTime?) null;
            LocalTime? fzbUhrzeitBis = null;
            // Period.FromMinutes keeps the count as minutes without normalising, so 90 stored
            // minutes give a period of 90 minutes, not 1 hour 30.
            var fzbDauer = Period.FromMinutes(fzb.DauerMinuten);
            var fzbPause = Period.FromMinutes(fzb.PauseMinuten);
            var fzbMitarb = fzb.MitarbeiterVollerName;
            // A null MitarbeiterId stays null; otherwise the int is converted to a RessourceId.
            var fzbMitarbId = fzb.MitarbeiterId.HasValue ? (RessourceId?) fzb.MitarbeiterId.GetValueOrDefault() : null;
            var fzbPeson = fzb.Personalnr;
            var fzbQualif = fzb.Qualifikation;
            var fzbText1 = fzb.Text1;
            var fzbText2 = fzb.Text2;

            var bo = new Fentetor.BusinessLayer.Domainmodel.Implementation.FormularZeitbuchung(fzbId,
                                              fzbFomularId,
                                              fzbDatum,
                                              fzbUhrzeitVon,
                                              fzbUhrzeitBis,
                                              fzbDauer,
                                              fzbPause,
                                              fzbMitarb,
                                              fzbMitarbId,
                                              fzbPeson,
                                              fzbQualif,
                                              fzbText1,
                                              fzbText2);
            return bo;
        }
        #endregion

        #region Formularverwaltung


        /// <summary>
        /// The Id column holds the Guid as a string, so each Guid is converted with ToString before
        /// the delete. Returns the count reported by DeleteObjects.
        /// </summary>
        public int DeleteFormulare(IEnumerable<Guid> guidList)
        {
            var idList = guidList.Select(i => i.ToString());
            return DeleteObjects<Formular>(idList, true);
        }

        #endregion FormularVerwaltung

        #region Materialbuchung

        /// <summary>
        /// Converts the booking to a row, saves it, and copies the row's Id back into the domain
        /// object. An Id that is set during saving therefore reaches the caller's object.
        /// </summary>
        public void StoreMaterialbuchung(IMaterialbuchung materialbuchung)
        {
            var dbMb = CreateDBTablesMaterialbuchung(materialbuchung);
            SaveObjectWithUuid(dbMb, true);
            // If the row still has no Id after saving, the domain object's Id is left as it was.
            if (!String.IsNullOrEmpty(dbMb.Id))
            {
                materialbuchung.Id = Guid.Parse(dbMb.Id);
            }
        }

        /// <summary>
        /// Guid.Empty is written as a null Id, which marks the row as not yet identified for
        /// SaveObjectWithUuid. The change time is stored as Unix ticks in 100 ns units, which is
        /// what the queries below compare against.
        /// </summary>
        private static Materialbuchung CreateDBTablesMaterialbuchung(IMaterialbuchung mb)
        {
            return new Materialbuchung
            {
                Id = mb.Id == Guid.Empty ? null : mb.Id.ToString(),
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
                LetzteAenderungInstant = mb.LetzteAenderung.ToUnixTimeTicks()
            };
        }

        /// <summary>
        /// Builds a material booking from the arguments and looks up a stored row with the same
        /// uuid. When such a row exists, only Id and LetzteAenderung are taken from it, and every
        /// other field keeps the value passed in. Nothing is written to the database here.
        /// </summary>
        public IMaterialbuchung CreateOrGetMaterialbuchung(Guid uuid, Guid? formularId, int? auftragsId, Guid? handauftragsId,
                                                 int erfasserId, int? materialId, string materialbezeichnung, string artikelnummer,
                                                 int? einheitId, string einheit, decimal menge, decimal? einkaufspreis, decimal? verkaufspreis,
                                                 decimal? rabattInProzent, Instant letzteAenderung)
        {
            var uuidStr = uuid.ToString();
            // Find returns null when no row has this Id, and the object then keeps the arguments
            // unchanged.
            var dbMaterialbuchung = _dbConn.Find<Materialbuchung>(m => m.Id == uuidStr);
            var bo = new Fentetor.BusinessLayer.Domainmodel.Implementation.Materialbuchung(uuid, formularId, auftragsId, handauftragsId,
                            erfasserId, materialId, materialbezeichnung, artikelnummer, einheitId, einheit, menge, einkaufspreis, verkaufspreis,
                            rabattInProzent, letzteAenderung);
            if (dbMaterialbuchung != null)
            {
                bo.Id = Guid.Parse(dbMaterialbuchung.Id);
                bo.LetzteAenderung = Instant.FromUnixTimeTicks(dbMaterialbuchung.LetzteAenderungInstant);
            }
            return bo;
        }


        /// <summary>
        /// Returns bookings not yet attached to a form. Only a null FormularId counts here, while
        /// GetAlleMaterialbuchungenOhneFormularFuerAuftrag also accepts an empty string.
        /// </summary>
        public IEnumerable<IMaterialbuchung> GetAlleMaterialbuchungenOhneFormular()
        {
            return GetObjects<Materialbuchung>(m => m.FormularId == null)
                .Select(CreateBOImplMaterialbuchung);
        }

        /// <summary>
        /// Both order keys are compared together, so a row matches only when its AuftragsId and
        /// HandauftragsId both equal the converted arguments. Its FormularId must also be null or
        /// empty.
        /// </summary>
        public IEnumerable<IMaterialbuchung> GetAlleMaterialbuchungenOhneFormularFuerAuftrag(AuftragId? auftrId, Guid? handauftragsId)
        {
            var haId = handauftragsId?.ToString();
            var aId = auftrId?.Value;
            return GetObjects<Materialbuchung>(n => n.AuftragsId == aId && n.HandauftragsId == haId && string.IsNullOrEmpty(n.FormularId))
                .Select(CreateBOImplMaterialbuchung);
        }

        /// <summary>
        /// Converts the instant to Unix ticks so the comparison runs on the stored
        /// LetzteAenderungInstant column. It is strictly greater, so a booking changed exactly at
        /// neuerAls is not returned.
        /// </summary>
        public IEnumerable<IMaterialbuchung> GetMaterialbuchungenNurAuftragGeaendertSeit(Instant neuerAls)
        {
            var nat = neuerAls.ToUnixTimeTicks();

            return GetObjects<Materialbuchung>(n => n.FormularId == null && n.LetzteAenderungInstant > nat)
                .Select(CreateBOImplMaterialbuchung);
        }

        /// <summary>
        /// Reverse of CreateDBTablesMaterialbuchung: string Ids become Guids, with null kept as
        /// null, and ticks become an Instant again.
        /// </summary>
        private static IMaterialbuchung CreateBOImplMaterialbuchung(Materialbuchung mb)
        {
            var bo = new Fentetor.BusinessLayer.Domainmodel.Implementation.Materialbuchung(
                Guid.Parse(mb.Id)
                , mb.FormularId != null ? Guid.Parse(mb.FormularId) : null
                , mb.AuftragsId
                , mb.HandauftragsId != null ? Guid.Parse(mb.HandauftragsId) : null
                , mb.ErfasserId, mb.MaterialId, mb.Materialbezeichnung, mb.Artikelnummer, mb.EinheitId, mb.Einheit, mb.Menge,
                mb.Einkaufspreis, mb.Verkaufspreis, mb.RabattInProzent,
                Instant.FromUnixTimeTicks(mb.LetzteAenderungInstant)
                );

            return bo;
        }


        public int DeleteMaterialbuchungen(IEnumerable<Guid> guidList)
        {
            var ids = guidList.Select(i => i.ToString());
            return DeleteObjects<Materialbuchung>(ids, true);
        }

        #endregion Materialbuchung

        #region Formularzwischenstand


        /// <summary>
        /// Lese Liste aller gespeicherten Formularzwischenstände
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IFormularzwischenstand> GetAlleFormularzwischenstaende()
        {
            // The predicate that is always true reads every row. ToList converts them all at once,
            // so the caller gets a finished list.
            var res =
                GetObjects<Formularzwischenstand>(
                                fz => true)
                    .Select(o => CreateBOImplFormularZwischenstand(o)).ToList();

            return res;
        }


        public IFormularzwischenstand CreateFormularzwischenstand(int? auftragsId,
            Guid? handauftragsId,
            string auftragsbezeichnung, string formularname, string formulartitel, ZonedDateTime zeitstempel, string eingabedaten)
        {
            // Id 0 marks an interim state that has not been stored yet. The object is only built
            // here, and StoreFormularzwischenstand persists it.
            var item = new Fentetor.BusinessLayer.Domainmodel.Implementation.Formularzwischenstand(0, // Noch keine ID
                                                             auftragsId,
                                                             handauftragsId,
                                                             auftragsbezeichnung,
                                                             formularname,
                                                             formulartitel,
                                                             zeitstempel,
                                                             eingabedaten);
            return item;
        }

        /// <summary>
        /// Rebuilds the time stamp from the stored instant ticks plus the time zone Id, looked up
        /// in the TZDB provider. That indexer throws for a zone Id it does not know.
        /// </summary>
        private static IFormularzwischenstand CreateBOImplFormularZwischenstand(Formularzwischenstand dbobj)
        {
            var item = new Fentetor.BusinessLayer.Domainmodel.Implementation.Formularzwischenstand(dbobj.Id,
                                                              dbobj.AuftragsId,
                                                              dbobj.HandauftragsId,
                                                              dbobj.Auftragsbezeichnung,
                                                              dbobj.Formularname,
                                                              dbobj.Formulartitel,
                                                              new ZonedDateTime(Instant.FromUnixTimeTicks(dbobj.ZeitstempelInstant),
                                                                    DateTimeZoneProviders.Tzdb[dbobj.ZeitstempelTimeZoneId]),
                                                              dbobj.Eingabedaten
                                                              );
            return item;
        }
        
        public void StoreFormularzwischenstand(IFormularzwischenstand zwischenstand)
        {
            // Unlike the material and overnight bookings, this uses SaveObject with the int Id
            // from the domain object.
            SaveObject<Formularzwischenstand>(CreateDBTablesFormularzwischenstand(zwischenstand), true);
        }

        /// <summary>
        /// The zoned time stamp is split into an instant in Unix ticks and the zone Id. Reading
        /// back therefore restores both the moment and the zone it was shown in.
        /// </summary>
        private static Formularzwischenstand CreateDBTablesFormularzwischenstand(IFormularzwischenstand z)
        {
            var item = new Formularzwischenstand()
            {
                Id = z.Id,
                AuftragsId = z.AuftragsId,
                HandauftragsId = z.HandauftragsId,
                Auftragsbezeichnung = z.Auftragsbezeichnung,
                Formularname = z.Formularname,
                Formulartitel = z.Formulartitel,
                ZeitstempelInstant = z.Zeitstempel.ToInstant().ToUnixTimeTicks(),
                ZeitstempelTimeZoneId = z.Zeitstempel.Zone.Id,
                Eingabedaten = z.Eingabedaten
            };

            return item;
        }

        /// <summary>
        /// Entferne einen gespeicherten Zwischenstand
        /// </summary>
        /// <returns>Anzahl der gelöschten Zwischenstände</returns>
        public int DeleteFormularzwischenstand(int zwischenstandId)
        {
            // The single Id is wrapped in a list for DeleteObjects. Per the summary, the result is
            // the number of deleted interim states.
            return DeleteObjects<Formularzwischenstand>(new List<int> {zwischenstandId}, true);
        }

        #endregion Formularzwischenstand



        #region Textbaustein

        /// <summary>
        /// A null list returns early and leaves the stored templates untouched. An empty list
        /// clears the table.
        /// </summary>
        public void StoreTextbausteine(IEnumerable<TextbausteinWebServiceItem> objectlist)
        {
            if (objectlist == null)
                return;

            // ToList converts all items before anything is deleted, so a failing conversion throws
            // while the old templates are still in place.
            var dbTextbausteine = objectlist.Select(CreateDBTablesTextbaustein).ToList();
            // Nach Abfrage der Webservices alle Textbausteine löschen bevor neue geladen werden:
            DeleteAllObjects<Textbaustein>(false);
            // Insert und Update arbeiten nacheinander:
            // Alle gelöschten Daten neu einfügen (entspricht Update):
            _dbConn.InsertAll(dbTextbausteine, false);
        }

        /// <summary>
        /// Only Id and Text are copied from the web service item.
        /// </summary>
        private static Textbaustein CreateDBTablesTextbaustein(TextbausteinWebServiceItem item)
        {
            return new Textbaustein
            {
                Id = item.Id,
                Text = item.Text,
            };
        }
        /// <summary>
        /// Reads every stored template and returns it as a finished list of domain objects.
        /// </summary>
        public IReadOnlyCollection<ITextbaustein> GetAlleTextbausteine()
        {
            var res =
                GetObjects<Textbaustein>(fz => true)
                    .Select(o => CreateBOImplTextbaustein(o)).ToList();

            return res;
        }

        private static ITextbaustein CreateBOImplTextbaustein(Textbaustein tb)
        {
            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Textbaustein(tb.Id, tb.Text);
        }

        #endregion Textbaustein

        #region Uebernachtung

        /// <summary>
        /// Every booking is converted first, then the whole list is saved with SaveObjectsWithUuid.
        /// </summary>
        public void StoreUebernachtungsbuchungen(IReadOnlyCollection<IUebernachtungsbuchung> objList)
        {
            var dbList = objList.Select(ub => CreateDBTablesUebernachtungsbuchung(ub)).ToList();
            SaveObjectsWithUuid(dbList, true);
        }

        /// <summary>
        /// An empty Uuid is written as an empty string here, where material bookings use null. The
        /// date uses DbDateFormat with invariant culture. The UTC time stamp is written with seven
        /// fractional digits and no zone suffix.
        /// </summary>
        private static Uebernachtungsbuchung CreateDBTablesUebernachtungsbuchung(IUebernachtungsbuchung ub)
        {
            return new Uebernachtungsbuchung {
                Id = (ub.Uuid == System.Guid.Empty) ? "" : ub.Uuid.ToString(),
                Bemerkung = ub.Bemerkung,
                Datum = ub.Datum.ToString(DbDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo),
                RessourceId = ub.RessourceId.Value,
                AuftragsId = ub.AuftragsId?.Value,
                HandauftragsId = ub.HandauftragsId?.ToString(),
                StatusId = (int)ub.Status,
                Uebertragen = ub.Uebertragen,
                UebernachtungsartId = ub.UebernachtungsartId,
                ZeitstempelUtc = ub.ZeitstempelUtc.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffff", System.Globalization.DateTimeFormatInfo.InvariantInfo),
                ZeitstempelZone = ub.ZeitstempelZone
            };
        }

        /// <summary>
        /// Übernachtungsbuchung im Status angelegt / noch nicht fertig editiert erzeugen.
        /// Erst wenn über invalidate entschieden wird, dass die Buchung nicht verworfen wird,
        /// wird die Buchung endgültig angelegt (damit besser diverse Prüfungen im Erfassungsformular möglich sind).
        /// Deshalb ist der Konstruktor niemals private.
        /// </summary>
        /// <param name="uuid">Id</param>
        /// <returns></returns>
        public IUebernachtungsbuchung CreateOrGetUebernachtungsbuchung(Guid uuid, LocalDate datum, RessourceId maId,
            AuftragId? auftragId, Guid? handauftragId, int artId, string bemerkung, EStatus status, string zeitstempelZone, DateTime zeitstempelUtc)
        {
            // Despite its name, this does not read the database. It always returns a new object
            // with the given values, and Uebertragen starts as false.
            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Uebernachtungsbuchung() {
                Uuid = uuid,
                Bemerkung = bemerkung,
                Datum = datum,
                RessourceId = maId,
                AuftragsId = auftragId,
                HandauftragsId = handauftragId,
                UebernachtungsartId = artId,
                Status = status,
                ZeitstempelUtc = zeitstempelUtc,
                ZeitstempelZone = zeitstempelZone,
                Uebertragen = false
            };
        }

        /// <summary>
        /// Alle Übernachtungsbuchungen eines Mitarbeiters absteigend nach Datum.
        /// </summary>
        /// <param name="maId"></param>
        /// <returns></returns>
        public IEnumerable<IUebernachtungsbuchung> GetUebernachtungsbuchungenFuerMitarbeiter(RessourceId maId)
        {
            // Rows are filtered by RessourceId in the query, and sorting by Datum descending then
            // happens in memory. OrderByDescending is deferred, so the work runs when the caller
            // enumerates.
            return 
                GetObjects<Uebernachtungsbuchung>(u => u.RessourceId == maId.Value)
                                .Select(CreateBOImplUebernachtungsbuchung)
                                .OrderByDescending(ub => ub.Datum);
        }

        /// <summary>
        /// ZeitstempelUtc is stored as text, so all rows are loaded and converted, then filtered in
        /// memory. DateTime.CompareTo compares ticks only and ignores Kind. A booking stamped
        /// exactly at neuerAls is excluded.
        /// </summary>
        public IEnumerable<IUebernachtungsbuchung> GetUebernachtungsbuchungenNeuerAls(DateTime neuerAls)
        {
            return
            GetObjects<Uebernachtungsbuchung>(ub => true)
                                .Select(CreateBOImplUebernachtungsbuchung)
                                .Where(ub => ub.ZeitstempelUtc.CompareTo(neuerAls) > 0);
        }

        /// <summary>
        /// Erzeugt eine Business-Object-Instanz einer Übernachtungsbuchung.
        /// </summary>
        /// <param name="ub"></param>
        /// <returns></returns>
        private static IUebernachtungsbuchung CreateBOImplUebernachtungsbuchung(Uebernachtungsbuchung ub)
        {
            // Reverses CreateDBTablesUebernachtungsbuchung. StatusId is cast straight to EStatus,
            // and the time stamp text is parsed with DateTime.Parse. Because the stored text
            // carries no zone suffix, the parsed value's Kind is not marked as UTC.
            var res = new Fentetor.BusinessLayer.Domainmodel.Implementation.Uebernachtungsbuchung() {
                Uuid = Guid.Parse(ub.Id),
                Bemerkung = ub.Bemerkung,
                Datum = DbDatePattern.Parse(ub.Datum).Value,
                RessourceId = new RessourceId(ub.RessourceId),
                AuftragsId = ub.AuftragsId != null ? (AuftragId?)ub.AuftragsId : null,
                HandauftragsId = ub.HandauftragsId != null ? Guid.Parse(ub.HandauftragsId) : null,
                Status = (EStatus)ub.StatusId,
                UebernachtungsartId = ub.UebernachtungsartId,
                ZeitstempelUtc = DateTime.Parse(ub.ZeitstempelUtc),
                ZeitstempelZone = ub.ZeitstempelZone,
                Uebertragen = ub.Uebertragen
            };
            return res;
        }

        /// <summary>
        /// The Ids are already strings, so they go to DeleteObjects unchanged. Returns the count
        /// reported by DeleteObjects.
        /// </summary>
        public int DeleteUebernachtungsbuchungen(IReadOnlyCollection<string> idList)
        {
            return DeleteObjects<Uebernachtungsbuchung>(idList, true);
        }


        /// <summary>
        /// Same replace-all scheme as StoreTextbausteine: null leaves the table alone, otherwise
        /// the table is cleared and refilled. Here the second InsertAll argument of sqlite-net is
        /// true, so the inserts run in one transaction.
        /// </summary>
        public void StoreUebernachtungsarten(IReadOnlyCollection<UebernachtungsartWebServiceItem> objectlist)
        {
            if (objectlist == null)
                return;

            var dbUebernachtungsarten = objectlist.Select(ua => CreateDBTablesUebernachtungsart(ua)).ToList();
            // Nach Abfrage der Webservices alle Übernachtungsarten löschen bevor neue geladen werden:
            DeleteAllObjects<Uebernachtungsart>(false);
            // Insert und Update arbeiten nacheinander:
            // Alle gelöschten Daten neu einfügen (entspricht Update):
            _dbConn.InsertAll(dbUebernachtungsarten, true);
        }

        /// <summary>
        /// Copies the four web service fields one to one, including the change time in UTC.
        /// </summary>
        private static Uebernachtungsart CreateDBTablesUebernachtungsart(UebernachtungsartWebServiceItem ua)
        {
            return new Uebernachtungsart {
                Id = ua.Id,
                Bezeichnung = ua.Bezeichnung,
                StatusId = ua.StatusId,
                AenderungszeitpunktUtc = ua.AenderungszeitpunktUtc
            };
        }
        #endregion Uebernachtung
    }
}
