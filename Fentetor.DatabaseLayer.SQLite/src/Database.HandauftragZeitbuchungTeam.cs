/*
 * Maps hand orders (Handauftrag), time bookings (Zeitbuchung) and teams between domain objects and
 * SQLite table rows inside the partial Database class. Reads go through GetObjects or _dbConn.Find
 * on the DBTables types, and each row is turned into a domain object by a CreateBOImpl method.
 * Writes go the other way through CreateDBTables methods and the SaveObjects helpers. Timestamps
 * are kept as Unix ticks plus a time zone id, GUIDs as strings and status enums as their names.
 * The Create methods only build objects in memory; the Store methods write them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Mitarbeiter = Fentetor.BusinessLayer.Domainmodel.Implementation.Mitarbeiter;
using Fentetor.DatabaseLayer.Common.Interfaces;
using SQLiteNetExtensions.Extensions;
using Fentetor.BusinessLayer.Functions;
using DBTables = Fentetor.DatabaseLayer.SQLite.Tables;

namespace Fentetor.DatabaseLayer.SQLite
{    

    public partial class Database : IDatabaseService, IArbeitsplanRepository, IAuftragRepository, IFehlzeitRepository, ISaldolisteRepository, IAuftragsdatenRepository, IDatenabgleichRepository,
        IFormularRepository, IFormularzwischenstandRepository, IKonfigurationRepository, ILeistungRepository, IMediumRepository,
        IMitarbeiterRepository, IRessourcendateiRepository, IUrlaubsantragRepository, IZeitbuchungRepository, ITextbausteinRepository, IUebernachtungsRepository, IMaterialstammRepository, ITerminlisteRepository, IDisposable
    {
        #region Handauftrag
        public IHandauftrag CreateOrGetHandauftrag(Guid uuid, int vaterId, string bezeichnung, Handauftragsstatus handauftragsstatus, bool istUebertragen)
        {
            // The Uuid column holds the Guid as a string, so the lookup compares against its
            // string form; Find yields null when no row matches.
            var uuidStr = uuid.ToString();
            var handauftrag = _dbConn.Find<DBTables.Handauftrag>(n => n.Uuid == uuidStr);
            // For an existing row, its fields are replaced in memory with the passed values before
            // conversion. The returned object therefore keeps the stored Id but carries the new
            // values. This method itself does not write the row.
            if (handauftrag != null)
            {
                handauftrag.VaterId = vaterId;
                handauftrag.Bezeichnung = bezeichnung;
                handauftrag.Handauftragsstatus = handauftragsstatus;
                handauftrag.IstUebertragen = istUebertragen;
                return CreateBOImplHandauftrag(handauftrag);
            }
                        
            // When no row exists, a fresh domain object is built with only the passed values and a
            // default Id. Nothing is stored here.
            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Handauftrag()
            {
                Uuid = uuid,
                VaterId = vaterId,
                Bezeichnung = bezeichnung,
                Handauftragsstatus = handauftragsstatus,
                IstUebertragen = istUebertragen
            };
        }

        public IHandauftrag GetHandauftragByUuid(Guid? uuid)
        {
            // A null uuid returns null at once, without touching the database.
            if (uuid == null) 
            { 
                return null;
            }
            var uuidStr = uuid.ToString();
            var handauftrag = _dbConn.Find<DBTables.Handauftrag>(n => n.Uuid == uuidStr);
            if (handauftrag != null)
            {
                return CreateBOImplHandauftrag(handauftrag);
            }
            return null;
        }

        public IEnumerable<IHandauftrag> GetHandauftraege()
        {
            
            // The filter ha => true reads every row. The Select is not materialized, so
            // CreateBOImplHandauftrag runs again each time the result is enumerated.
            return GetObjects<DBTables.Handauftrag>(ha => true).Select(ha =>
            {
                return CreateBOImplHandauftrag(ha);
            });
        }

        public int DeleteHandauftraegeUebertragen()
        {
            // Gathers the Ids of all rows marked as transferred, then deletes exactly those Ids in
            // one DeleteObjects call and returns its result.
            List<int> idList = GetObjects<DBTables.Handauftrag>(ha => ha.IstUebertragen == true).Select(ha =>
            {
                return ha.Id;
            }).ToList<int>();
            return DeleteObjects<DBTables.Handauftrag>(idList, true);
        }
        #endregion
        #region Zeitbuchung
        public IZeitbuchung CreateZeitbuchung(
            System.Guid uuid,
            AuftragId? auftragsId,
            Guid? handauftragsId,
            LeistungId leistungsId,
            RessourceId erfasserId,
            RessourceId mitarbeiterId,
            string ordnerpfad,
            string auftragsbezeichnung,
            string handauftragsbezeichnung,
            string leistungsbezeichnung,
            string bemerkung,
            Guid? teambuchungId,
            Guid? zeitbuchungsgruppeId,
            ZonedDateTime von,
            ZonedDateTime? bis,
            IGeoposition posVon,
            IGeoposition posBis,
            bool istFeierabend,
            bool istUebertragen,
            EZeitbuchungStatus status,
            bool ausserHaus,
            int? gefahreneKilometer)
        {
            // Only builds the domain object: Id keeps its default and nothing is saved until
            // StoreZeitbuchungen is called with it.
            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Zeitbuchung()
            {
                Uuid = uuid,
                Von = von,
                Bis = bis,
                AuftragsId = auftragsId,
                HandauftragsId = handauftragsId,
                LeistungsId = leistungsId,
                ErfasserId = erfasserId,
                MitarbeiterId = mitarbeiterId,
                Ordnerpfad = ordnerpfad,
                Auftragsbezeichnung = auftragsbezeichnung,
                Handauftragsbezeichnung = handauftragsbezeichnung,
                Leistungsbezeichnung = leistungsbezeichnung,
                Bemerkung = bemerkung,
                TeambuchungId = teambuchungId,
                ZeitbuchungsgruppeId = zeitbuchungsgruppeId,
                PosVon = posVon,
                PosBis = posBis,
                IstFeierabend = istFeierabend,
                IstUebertragen = istUebertragen,
                Status = status,
                AusserHaus = ausserHaus,
                GefahreneKilometer = gefahreneKilometer
            };
        }
       
        public IEnumerable<IZeitbuchung> GetZeitbuchungen(Func<IZeitbuchung, bool> predicate)
        {
            // Every row is loaded and converted, and ToList fixes the converted set before the
            // predicate runs in memory on domain objects. Unlike the other queries, rows with
            // status Geloescht are not excluded here unless the predicate does it.
            return 
                GetObjects<DBTables.Zeitbuchung>(n => true).Select(dbobj =>
                {
                    return CreateBOImplZeitbuchung(dbobj); 
                })
                .ToList()
                .Where(predicate);
        }

        public IEnumerable<IZeitbuchung> GetZeitbuchungenAbZeitpunktFuerMitarbeiter(Instant start, RessourceId mitarbeiterId)
        {
            // VonInstant is stored in Unix ticks (100 ns each), so start is converted the same
            // way; an instant one second after the epoch becomes 10,000,000. The >= keeps bookings
            // that start exactly at start.
            var startTicks = start.ToUnixTimeTicks();
            // Status is stored as the enum name, so soft-deleted rows are excluded by comparing
            // against that name.
            string geloschtStr = EZeitbuchungStatus.Geloescht.ToString();
            return GetObjects<DBTables.Zeitbuchung>(zb =>
                     zb.VonInstant >= startTicks
                     && zb.MitarbeiterId == mitarbeiterId.Value
                     && zb.Status != geloschtStr)
                     .Select(dbobj =>
                     {
                         return CreateBOImplZeitbuchung(dbobj);
                     }).ToList<IZeitbuchung>();
        }

        public IEnumerable<IZeitbuchung> GetZeitbuchungenOffenVonErfasser(RessourceId erfasserId)
        {
            string geloeschtStr = EZeitbuchungStatus.Geloescht.ToString();
            // Open means BisInstant is null, i.e. the booking has no end yet. This query matches
            // on ErfasserId, the recording resource, while GetZeitbuchungenOffenVonMitarbeiter
            // matches on MitarbeiterId.
            return GetObjects<DBTables.Zeitbuchung>(zb => zb.ErfasserId == erfasserId.Value && zb.BisInstant == null && zb.Status != geloeschtStr).Select(dbobj =>
            {
                return CreateBOImplZeitbuchung(dbobj);
            }).ToList<IZeitbuchung>();
        }

        public IEnumerable<IZeitbuchung> GetZeitbuchungenOffenVonMitarbeiter(RessourceId mitarbeiterId)
        {
            string geloeschtStr = EZeitbuchungStatus.Geloescht.ToString();
            return GetObjects<DBTables.Zeitbuchung>(zb => zb.MitarbeiterId == mitarbeiterId.Value && zb.BisInstant == null && zb.Status != geloeschtStr).Select(dbobj =>
            {
                return CreateBOImplZeitbuchung(dbobj);
            }).ToList<IZeitbuchung>();
        }

        public IEnumerable<IZeitbuchung> GetZeitbuchungenNichtUebertragen()
        {
            string geloeschtstr = EZeitbuchungStatus.Geloescht.ToString();
            // Selects bookings still waiting for transfer, again skipping soft-deleted ones.
            return GetObjects<DBTables.Zeitbuchung>(zb => zb.IstUebertragen == false && zb.Status != geloeschtstr)
                .Select(dbobj =>
                {
                    return CreateBOImplZeitbuchung(dbobj);
                }).ToList<IZeitbuchung>();
        }
        
        private static Zeitbuchung CreateBOImplZeitbuchung(DBTables.Zeitbuchung dbobj)
        {
            // Reverses CreateDBTablesZeitbuchung. A stored AuftragsId of 0 becomes null, and a
            // null Status falls back to Normal. Uuid and the optional Guid columns must hold
            // parseable Guid strings, and Status must be an enum name for Enum.Parse. The zone ids
            // must be known to the TZDB provider, because GetZoneOrNull returns null otherwise.
            var result = new Zeitbuchung()
            {
                Id = dbobj.Id,
                Uuid = Guid.Parse(dbobj.Uuid),
                Von = new ZonedDateTime(Instant.FromUnixTimeTicks(dbobj.VonInstant), DateTimeZoneProviders.Tzdb.GetZoneOrNull(dbobj.VonTimeZoneId)),
                AuftragsId = ((int?)(dbobj.AuftragsId) == 0 ? (int?)null : dbobj.AuftragsId),
                HandauftragsId = dbobj.HandauftragsId == null ? null : Guid.Parse(dbobj.HandauftragsId),
                LeistungsId = dbobj.LeistungsId,
                ErfasserId = dbobj.ErfasserId,
                MitarbeiterId = dbobj.MitarbeiterId,
                Ordnerpfad = dbobj.Ordnerpfad,
                Auftragsbezeichnung = dbobj.Auftragsbezeichnung,
                Handauftragsbezeichnung = dbobj.Handauftragsbezeichnung,
                Leistungsbezeichnung = dbobj.Leistungsbezeichnung,
                Bemerkung = dbobj.Bemerkung,
                TeambuchungId = dbobj.TeambuchungId == null ? null : Guid.Parse(dbobj.TeambuchungId),
                ZeitbuchungsgruppeId = dbobj.ZeitbuchungsgruppeId == null ? null : Guid.Parse(dbobj.ZeitbuchungsgruppeId),
                PosVon = CommonFunctions.GeopositionFromParameters(dbobj.PosVonBreite, dbobj.PosVonLaenge, dbobj.PosVonZeitstempelInstant, dbobj.PosVonGenauigkeit, dbobj.PosVonStatus),
                PosBis = CommonFunctions.GeopositionFromParameters(dbobj.PosBisBreite, dbobj.PosBisLaenge, dbobj.PosBisZeitstempelInstant, dbobj.PosBisGenauigkeit, dbobj.PosBisStatus),
                IstFeierabend = dbobj.IstFeierabend,
                IstUebertragen = dbobj.IstUebertragen,
                Status = dbobj.Status != null ? (EZeitbuchungStatus)Enum.Parse(typeof(EZeitbuchungStatus), dbobj.Status) : EZeitbuchungStatus.Normal,
                AusserHaus = dbobj.AusserHaus,
                GefahreneKilometer = dbobj.GefahreneKilometer

            };
            // Bis is only set when an end was stored; otherwise it stays unset, which is the open
            // state the Offen queries look for.
            if (dbobj.BisInstant != null)
            {
                result.Bis = new ZonedDateTime(Instant.FromUnixTimeTicks(dbobj.BisInstant.Value), DateTimeZoneProviders.Tzdb.GetZoneOrNull(dbobj.BisTimeZoneId));
            }

            return result;
        }      

        public void StoreZeitbuchungen(IEnumerable<IZeitbuchung> objectlist)
        {
            // All objects are converted first, and the whole list is handed to SaveObjects in a
            // single call.
            var dbtablelist = objectlist.Select(zb => CreateDBTablesZeitbuchung(zb)).ToList();
            SaveObjects(dbtablelist, true);
        }

        private static DBTables.Zeitbuchung CreateDBTablesZeitbuchung(IZeitbuchung zb)
        {
            double? PosVonBreite, PosVonLaenge;
            Instant? PosVonZeitstempel;
            int? PosVonGenauigkeit;
            string PosVonStatus;
            // Each geoposition is split into five nullable columns (latitude, longitude,
            // timestamp, accuracy, status). GetZeitbuchungen reassembles them with
            // GeopositionFromParameters.
            CommonFunctions.GeopositionToParameters(zb.PosVon, out PosVonBreite, out PosVonLaenge, out PosVonZeitstempel, out PosVonGenauigkeit, out PosVonStatus);
            double? PosBisBreite, PosBisLaenge;
            Instant? PosBisZeitstempel;
            int? PosBisGenauigkeit;
            string PosBisStatus;
            CommonFunctions.GeopositionToParameters(zb.PosBis, out PosBisBreite, out PosBisLaenge, out PosBisZeitstempel, out PosBisGenauigkeit, out PosBisStatus);

            // A null AuftragsId is stored as the Value of a default AuftragId, which
            // CreateBOImplZeitbuchung maps back from 0 to null. A null Bis leaves both BisInstant
            // and BisTimeZoneId null. A TeambuchungId or ZeitbuchungsgruppeId that is null or
            // Guid.Empty is stored as null, so the read side sees null for both cases.
            return new DBTables.Zeitbuchung
            {
                Id = zb.Id,
                Uuid = zb.Uuid.ToString(),
                VonInstant = zb.Von.ToInstant().ToUnixTimeTicks(),
                VonTimeZoneId = zb.Von.Zone.Id,
                BisInstant = zb.Bis?.ToInstant().ToUnixTimeTicks(),
                BisTimeZoneId = zb.Bis?.Zone.Id,
                AuftragsId = zb.AuftragsId.GetValueOrDefault().Value,
                HandauftragsId = zb.HandauftragsId?.ToString(),
                LeistungsId = zb.LeistungsId.Value,
                ErfasserId = zb.ErfasserId.Value,
                MitarbeiterId = zb.MitarbeiterId.Value,
                Ordnerpfad = zb.Ordnerpfad,
                Auftragsbezeichnung = zb.Auftragsbezeichnung,
                Handauftragsbezeichnung = zb.Handauftragsbezeichnung,
                Leistungsbezeichnung = zb.Leistungsbezeichnung,
                Bemerkung = zb.Bemerkung,
                TeambuchungId = (zb.TeambuchungId == null || zb.TeambuchungId == Guid.Empty) ? null : zb.TeambuchungId.ToString(),
                ZeitbuchungsgruppeId = (zb.ZeitbuchungsgruppeId == null || zb.ZeitbuchungsgruppeId == Guid.Empty) ? null : zb.ZeitbuchungsgruppeId.ToString(),
                PosVonBreite = PosVonBreite,
                PosVonLaenge = PosVonLaenge,
                PosVonZeitstempelInstant = PosVonZeitstempel?.ToUnixTimeTicks(),
                PosVonGenauigkeit = PosVonGenauigkeit,
                PosVonStatus = PosVonStatus,
                PosBisBreite = PosBisBreite,
                PosBisLaenge = PosBisLaenge,
                PosBisZeitstempelInstant = PosBisZeitstempel?.ToUnixTimeTicks(),
                PosBisGenauigkeit = PosBisGenauigkeit,
                PosBisStatus = PosBisStatus,
                IstFeierabend = zb.IstFeierabend,
                IstUebertragen = zb.IstUebertragen,
                Status = zb.Status.ToString(),
                AusserHaus = zb.AusserHaus,
                GefahreneKilometer = zb.GefahreneKilometer
            };
        }

        public int DeleteZeitbuchungen(IEnumerable<int> idList)
        {
            // The ids are copied into a list before being passed to DeleteObjects, whose result is
            // returned unchanged.
            return DeleteObjects<DBTables.Zeitbuchung>(idList.ToList<int>(), true);
        }
        #endregion
        #region Team
        public ITeam CreateTeam(Guid zeitbuchungsgruppeId, IEnumerable<RessourceId> mitarbeiterIds)
        {
            // Guid.Empty as the team id marks a team not yet stored; StoreTeam replaces it with
            // the generated id. The members are resolved through GetMitarbeiter from the given
            // ids.
            return new Team(Guid.Empty, zeitbuchungsgruppeId) { Teammitglieder = GetMitarbeiter(mitarbeiterIds) };
        }


        /// <summary>
        /// Teammitglieder and Teambuchungen can only be updated and must not be deleted.
        /// Otherwise foreign key constraint error!
        /// </summary>
        public void StoreTeam(ITeam team)
        {
            // A new team (Guid.Empty) gets an empty string as Id. A null Teambuchungen stays null
            // on the row instead of becoming an empty list.
            var dbTable = new DBTables.Team()
            {
                Id = team.Id != Guid.Empty ? team.Id.ToString() : "",
                ZeitbuchungsgruppeId = team.ZeitbuchungsgruppeId.ToString(),
                Teammitglieder = team.Teammitglieder.Select(tm => { return CreateDBTablesMitarbeiter(tm); }).ToList(),
                Teambuchungen = team.Teambuchungen?.Select(tb => { return CreateDBTablesTeambuchung(tb); }).ToList()
            };
            // After this call, dbTable.Id is parsed back as a Guid for new teams, so the save must
            // have filled in the empty Id.
            SaveObjectWithUuidAndExistingChildren(dbTable, true);
            // Only a new team gets its Id written back; an existing team keeps its Id.
            if (team.Id == Guid.Empty) {
                team.Id = Guid.Parse(dbTable.Id);
            }
        }

        public ITeam GetTeam(Guid teamId)
        {
            // FindWithChildren with recursive true loads the team together with its members and
            // bookings; a missing team gives null, which is passed on.
            var team = _dbConn.FindWithChildren<DBTables.Team>(teamId, true);
            if (team == null) { 
                return null;
            }
            // Converts the row and its loaded child lists back into domain objects, parsing both
            // string ids as Guids.
            return new Team(
                Guid.Parse(team.Id),
                Guid.Parse(team.ZeitbuchungsgruppeId),
                team.Teammitglieder.Select(tm => { return CreateBOImplMitarbeiter(tm); }).ToList(),
                team.Teambuchungen.Select(tb => { return CreateBOImplTeambuchung(tb); }).ToList());
        }
        #endregion
    }

    
}
