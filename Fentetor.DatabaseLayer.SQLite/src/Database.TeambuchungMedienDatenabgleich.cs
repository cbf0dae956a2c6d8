/*
 * Converts team bookings, time booking groups, media, resource files and data syncs between domain
 * objects and SQLite table rows for the Database class. Store methods build DBTables rows from
 * domain objects and hand them to the shared save helpers; for new objects they then read the UUID
 * the helper wrote into the row's Id and copy it back. Load methods fetch rows, with children
 * where needed, through SQLiteNetExtensions and rebuild domain objects. GUIDs are kept as strings,
 * dates as ISO text and instants as Unix ticks. The Create methods only build unsaved objects, so
 * ids appear after the matching Store call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using NodaTime;
using SQLite;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using BODomainimpl = Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.DatabaseLayer.SQLite.Tables;
using NodaTime.Text;
using SQLiteNetExtensions.Extensions;
using DBTables = Fentetor.DatabaseLayer.SQLite.Tables;

#region Codeanalyse
// ReSharper disable ArrangeThisQualifier
// ReSharper disable PossibleMultipleEnumeration
// ReSharper disable PossibleNullReferenceException
// ReSharper disable ConvertToConstant.Local
// ReSharper disable UnusedVariable
#endregion
namespace Fentetor.DatabaseLayer.SQLite
{
    public partial class Database :  IDatabaseService, IArbeitsplanRepository, IAuftragRepository, IFehlzeitRepository, ISaldolisteRepository, IAuftragsdatenRepository, IDatenabgleichRepository, IFormularRepository, IFormularzwischenstandRepository, IKonfigurationRepository, ILeistungRepository, IMediumRepository, IMitarbeiterRepository, IRessourcendateiRepository, IUrlaubsantragRepository, IZeitbuchungRepository, ITextbausteinRepository, IUebernachtungsRepository, IMaterialstammRepository, ITerminlisteRepository, IDisposable
    {
        #region Teambuchungen

        /// <summary>
        /// Builds an unsaved booking with Guid.Empty as its id, tied to the team's id;
        /// StoreTeambuchung later gives it a real id.
        /// </summary>
        public ITeambuchung CreateTeambuchung(ITeam team)
        {
            return  new BODomainimpl.Teambuchung(Guid.Empty, team.Id);
        }

        public void StoreTeambuchung(ITeambuchung teambuchung)
        {
            // The row carries the booking's Zeitbuchungen as child rows, so they are saved along
            // with it.
            var tb = CreateDBTablesTeambuchung(teambuchung);

            SaveObjectWithUuidAndChildren(tb);

            // 'neue' Id (= UUID) setzen
            if (teambuchung.Id == Guid.Empty)
            {
                // The id is read back only when the booking had none; an existing id stays as it
                // was. The row's Id text must be valid GUID text here, or Guid.Parse throws.
                Guid neueId = Guid.Parse(tb.Id);
                teambuchung.Id = neueId;
            }
        }

        /// <summary>
        /// Guid.Empty becomes an empty string instead of its all-zero text form. The save helper
        /// thus sees a row without an id.
        /// </summary>
        private static DBTables.Teambuchung CreateDBTablesTeambuchung(ITeambuchung teambuchung)
        {
            return new DBTables.Teambuchung
            {
                Id = teambuchung.Id != Guid.Empty ? teambuchung.Id.ToString() : "",
                TeamId = teambuchung.TeamId.ToString(),
                // Zeitbuchungen
                Zeitbuchungen = teambuchung.Zeitbuchungen
                                            .Select(zb =>
                                            {
                                                // Each child Zeitbuchung goes through the shared
                                                // converter, the same one StoreZeitbuchungsgruppe
                                                // uses.
                                                return CreateDBTablesZeitbuchung(zb);
                                            })
                                            .ToList(),
            };
        }

        public IEnumerable<ITeambuchung> GetOffeneTeambuchungen(List<Guid> offeneTeambuchungenIds)
        {
            // The Id column holds text, so the GUIDs are turned into strings before the Contains
            // filter compares them. An empty list matches no row.
            var stringGuids = offeneTeambuchungenIds.Select(oti => oti.ToString()).ToList();
            
            // The false argument loads only direct children, the Zeitbuchungen, and not their own
            // relations. The list is built at once, so the result does not depend on the
            // connection later.
            return _dbConn.GetAllWithChildren<DBTables.Teambuchung>(t => stringGuids.Contains(t.Id), false)
                .Select(dbobj =>
                {
                    return CreateBOImplTeambuchung(dbobj);
                })
                .ToList();
        }

        private static BODomainimpl.Teambuchung CreateBOImplTeambuchung(DBTables.Teambuchung dbobj)
        {
            // Both ids are parsed with Guid.Parse, so each stored row needs valid GUID text in Id
            // and TeamId.
            return new BODomainimpl.Teambuchung(
                Guid.Parse(dbobj.Id), 
                Guid.Parse(dbobj.TeamId),
                dbobj.Zeitbuchungen.Select(zb =>
                {
                    return CreateBOImplZeitbuchung(zb);
                })
                .ToList());
        }
        #endregion

        #region Zeitbuchungsgruppen

        public IZeitbuchungsgruppe CreateZeitbuchungsgruppe(RessourceId erfasserId, LocalDate datum)
        {
            // Like CreateTeambuchung, this returns an unsaved group with Guid.Empty. It gets its
            // real id only through StoreZeitbuchungsgruppe.
            return new BODomainimpl.Zeitbuchungsgruppe(Guid.Empty , datum, erfasserId);
        }

        public void StoreZeitbuchungsgruppe(IZeitbuchungsgruppe zbg)
        {
            // Leere starnge als Id sollen unterschiedliche Uuid-Objekte ergeben
            var dbZeitbuchungsgruppe = new DBTables.Zeitbuchungsgruppe
                            {
                                Id = zbg.Id != Guid.Empty ? zbg.Id.ToString() : "",
                                Datum = LocalDatePattern.Iso.Format(zbg.Datum),
                                ErfasserId = zbg.ErfasserId.Value,
                                Teams = zbg.Teams?.Select(t =>
                                                                new DBTables.Team
                                                                {
                                                                    Id = t.Id.ToString(),
                                                                    ZeitbuchungsgruppeId = t.ZeitbuchungsgruppeId.ToString()
                                                                })
                                                                .ToList(),
                                Zeitbuchungen = zbg.Zeitbuchungen?.Select(zb =>
                                {
                                    // Teams and Zeitbuchungen use null-conditional Select, so a
                                    // null collection on the group leaves that row property null
                                    // instead of failing.
                                    return CreateDBTablesZeitbuchung(zb);
                                })
                                .ToList()
                            };

            // The group row and its child team and booking rows are saved together. After this
            // call the row's Id holds the UUID read below.
            SaveObjectWithUuidAndChildren(dbZeitbuchungsgruppe);

            // 'neue' Id (= UUID) setzen
            if (zbg.Id == Guid.Empty)
            {
                // The generated UUID goes back into the domain object only for new groups, so
                // later saves update the same row.
                Guid neueId = Guid.Parse(dbZeitbuchungsgruppe.Id);
                zbg.Id = neueId;
            }
        }

        public IEnumerable<IZeitbuchungsgruppe> GetZeitbuchungsgruppen(IReadOnlyCollection<ITeambuchung> teambuchungen)
        {
            // Each team booking stands for one group, the ZeitbuchungsgruppeId of its first
            // Zeitbuchung. A team booking with no Zeitbuchungen makes First throw. The sequence is
            // lazy and is evaluated inside the query filter.
            var teambuchungenIds = teambuchungen.Select(tb => tb.Zeitbuchungen.Select(zb => zb.ZeitbuchungsgruppeId).First().ToString());

            // The true argument loads children recursively: teams, their members and team
            // bookings, and the group's Zeitbuchungen.
            return _dbConn.GetAllWithChildren<DBTables.Zeitbuchungsgruppe>(zbg => teambuchungenIds.Contains(zbg.Id), true)
                .Select(dbobj =>
                {
                    return CreateBOImplZeitbuchungsgruppe(dbobj);
                })
                .ToList();
        }

        public IEnumerable<IZeitbuchungsgruppe> GetZeitbuchungsgruppen(IReadOnlyCollection<Guid> zbgIds)
        {
            // The ids become strings to match the text Id column. As above, the query loads
            // children recursively.
            var zbgStringIds = zbgIds.Select(id => id.ToString());

            return _dbConn.GetAllWithChildren<DBTables.Zeitbuchungsgruppe>(zbg => zbgStringIds.Contains(zbg.Id), true)
                .Select(dbobj =>
                {
                    return CreateBOImplZeitbuchungsgruppe(dbobj);
                })
                .ToList();
        }

        private static BODomainimpl.Zeitbuchungsgruppe CreateBOImplZeitbuchungsgruppe(DBTables.Zeitbuchungsgruppe dbobj)
        {
            // The date goes back through the same ISO pattern StoreZeitbuchungsgruppe used. For
            // example, "2021-03-05" becomes LocalDate 2021-03-05. Value throws if the stored text
            // does not parse.
            return new BODomainimpl.Zeitbuchungsgruppe(
                Guid.Parse(dbobj.Id),
                LocalDatePattern.Iso.Parse(dbobj.Datum).Value,
                dbobj.ErfasserId,
                dbobj.Teams.Select(t =>
                {
                    return CreateBOTeam(t);
                })
                .ToList(),
                dbobj.Zeitbuchungen.Select(zb =>
                {
                    return CreateBOImplZeitbuchung(zb);
                })
                .ToList());
        }

        /// <summary>
        /// Builds a domain team from a row. The Select projections are deferred and only run when
        /// the sequences are enumerated. When the row has no member or booking collection, null is
        /// passed on.
        /// </summary>
        private static BODomainimpl.Team CreateBOTeam(DBTables.Team t)
        {
            Guid id = Guid.Parse(t.Id);
            Guid zeitbuchungsgruppenId = Guid.Parse(t.ZeitbuchungsgruppeId);
            IEnumerable<BODomainimpl.Mitarbeiter> teammitglieder = t.Teammitglieder?.Select(m => CreateBOImplMitarbeiter(m));
            IEnumerable<BODomainimpl.Teambuchung> teambuchungen = t.Teambuchungen?.Select(tb => CreateBOImplTeambuchung(tb));

            return new BODomainimpl.Team(id, zeitbuchungsgruppenId, teammitglieder, teambuchungen);
        }

        #endregion

        #region Medien

        public IMedium CreateOrGetMedium(string dateipfad, string mimetype, string typ, ZonedDateTime zeitstempel, int? auftragsId, Guid? handauftragsId, int erfasserId, Guid? formularId, int leistungsId, string bemerkung,
                                          bool istUebertragen)
        {
            // The lookup uses the file path. An existing row gives only its Id and path to the
            // result; every other field comes from the arguments.
            var dbmedium = _dbConn.Find<DBTables.Medium>(n => n.Dateipfad == dateipfad);

            // Nothing is written here; the medium is saved only by StoreMedien.
            BODomainimpl.Medium result = new BODomainimpl.Medium
            {
                Dateipfad = dateipfad,
                Mimetype = mimetype,
                Typ = typ,
                Zeitstempel = zeitstempel,
                AuftragsId = auftragsId,
                HandauftragsId = handauftragsId,
                ErfasserId = erfasserId,
                FormularId = formularId,
                LeistungsId = leistungsId,
                Bemerkung = bemerkung,
                IstUebertragen = istUebertragen
            };

            // With no row for the path, the result keeps the default Id, so a later store treats
            // it as new.
            if (dbmedium != null)
            {
                result.Id = dbmedium.Id;
                result.Dateipfad = dbmedium.Dateipfad;
            }

            return result;
        }

        /// <summary>
        /// Every medium row is loaded and converted, and the predicate then filters in memory. Any
        /// domain property can be tested this way, at the cost of reading the whole table.
        /// </summary>
        public IEnumerable<IMedium> GetMedien(Func<IMedium, bool> predicate)
        {
            // The n => true filter returns every row.
            IEnumerable<DBTables.Medium> bosNotFiltered = GetObjects<DBTables.Medium>(n => true);

            List<BODomainimpl.Medium> tmp = new List<BODomainimpl.Medium>();

            foreach (var dboitem in bosNotFiltered)
            {
                BODomainimpl.Medium domobj = new BODomainimpl.Medium
                {
                    Id = dboitem.Id,
                    Dateipfad = dboitem.Dateipfad,
                    Mimetype = dboitem.Mimetype,
                    Typ = dboitem.Typ,
                    Zeitstempel = new ZonedDateTime(Instant.FromUnixTimeTicks(dboitem.ZeitstempelInstant), DateTimeZoneProviders.Tzdb.GetZoneOrNull(dboitem.ZeitstempelTimeZoneId)),
                    AuftragsId = dboitem.AuftragsId == 0? null : dboitem.AuftragsId,
                    HandauftragsId = string.IsNullOrWhiteSpace(dboitem.HandauftragsId) ? null : Guid.Parse(dboitem.HandauftragsId),
                    ErfasserId = dboitem.ErfasserId,
                    FormularId = string.IsNullOrWhiteSpace(dboitem.FormularId) ? null : Guid.Parse(dboitem.FormularId),
                    LeistungsId = dboitem.LeistungsId,
                    Bemerkung = dboitem.Bemerkung,
                    IstUebertragen = dboitem.IstUebertragen
                };
                tmp.Add(domobj);
            }
            // The Where is lazy over the finished list, so the predicate runs each time the result
            // is enumerated.
            return tmp.Where(predicate);
        }

        /// <summary>
        /// Reverses the mapping in GetMedien. The instant is stored as Unix ticks and the zone by
        /// its id, so ZonedDateTime can be rebuilt. For example, one second after the epoch is
        /// stored as 10,000,000 ticks. A null AuftragsId is stored as 0, which GetMedien reads back
        /// as null.
        /// </summary>
        public void StoreMedien(IEnumerable<IMedium> objectlist)
        {
            List<DBTables.Medium> tmp = new List<DBTables.Medium>();

            foreach (var domitem in objectlist)
            {
                // Null HandauftragsId and FormularId stay null. GetMedien also maps empty or
                // whitespace text to null.
                tmp.Add(new DBTables.Medium
                {
                    Id = domitem.Id,
                    Dateipfad = domitem.Dateipfad,
                    Mimetype = domitem.Mimetype,
                    Typ = domitem.Typ,
                    ZeitstempelInstant = domitem.Zeitstempel.ToInstant().ToUnixTimeTicks(),
                    ZeitstempelTimeZoneId = domitem.Zeitstempel.Zone.Id,
                    AuftragsId = domitem.AuftragsId ?? 0,
                    HandauftragsId = domitem.HandauftragsId?.ToString(),
                    ErfasserId = domitem.ErfasserId.Value,
                    FormularId = domitem.FormularId?.ToString(),
                    LeistungsId = domitem.LeistungsId,
                    Bemerkung = domitem.Bemerkung,
                    IstUebertragen = domitem.IstUebertragen
                });
            }

            SaveObjects(tmp, true);
        }

        public int DeleteMedien(IEnumerable<int> idList)
        {
            // The ids are copied into a list before being passed on. The returned int comes
            // straight from DeleteObjects.
            return DeleteObjects<DBTables.Medium>(idList.ToList(), true);
        }
        #endregion

        #region RessourceDatei

        public IRessourcendatei CreateOrGetRessourcendatei(Instant zeitstempel, string dateiname, string dateityp, string titel)
        {
            // The file name is the match key. An existing row gives only Id and Dateiname; the
            // timestamp, type and title come from the arguments.
            var dbressource = _dbConn.Find<DBTables.Ressourcendatei>(n => n.Dateiname == dateiname);

            BODomainimpl.Ressourcendatei result = new BODomainimpl.Ressourcendatei
            {
                Zeitstempel = zeitstempel,
                Dateiname = dateiname,
                Dateityp = dateityp,
                Titel = titel
            };

            // Without a match, the returned object keeps its default Id and is not stored until
            // StoreRessourcendateien.
            if (dbressource != null)
            {
                result.Id = dbressource.Id;
                result.Dateiname = dbressource.Dateiname;
            }

            return result;
        }

        /// <summary>
        /// Reads the whole table, converts each row and filters with the predicate in memory, like
        /// GetMedien.
        /// </summary>
        public IEnumerable<IRessourcendatei> GetRessourcendateien(Func<IRessourcendatei, bool> predicate)
        {
            IEnumerable<DBTables.Ressourcendatei> bosNotFiltered = GetObjects<DBTables.Ressourcendatei>(n => true);

            List<BODomainimpl.Ressourcendatei> tmp = new List<BODomainimpl.Ressourcendatei>();

            foreach (var dboitem in bosNotFiltered)
            {
                BODomainimpl.Ressourcendatei domobj = new BODomainimpl.Ressourcendatei
                {
                    Id = dboitem.Id,
                    Zeitstempel = Instant.FromUnixTimeTicks(dboitem.Zeitstempel),
                    Dateiname = dboitem.Dateiname,
                    Dateityp = dboitem.Dateityp,
                    Titel = dboitem.Titel
                };
                tmp.Add(domobj);
            }
            return tmp.Where(predicate);
        }

        public void DeleteAllRessourcendateien()
        {
            // Removes every resource file row, whatever its content.
            DeleteAllObjects<DBTables.Ressourcendatei>(true);
        }

        /// <summary>
        /// Each domain resource file becomes a row with its Instant as Unix ticks, then all are
        /// saved in one call.
        /// </summary>
        public void StoreRessourcendateien(IEnumerable<IRessourcendatei> objectlist)
        {
            List<DBTables.Ressourcendatei> tmp = new List<DBTables.Ressourcendatei>();

            foreach (var domitem in objectlist)
            {
                tmp.Add(new DBTables.Ressourcendatei
                {
                    Id = domitem.Id,
                    Zeitstempel = domitem.Zeitstempel.ToUnixTimeTicks(),
                    Dateiname = domitem.Dateiname,
                    Dateityp = domitem.Dateityp,
                    Titel = domitem.Titel
                });
            }

            SaveObjects(tmp, true);
        }
        #endregion

        #region Datenabgleiche

        /// <summary>
        /// Abgleichtyp is stored as the text from its ToString call, and the timestamp as Unix
        /// ticks.
        /// </summary>
        public void StoreDatenabgleiche(IEnumerable<IDatenabgleich> objectlist)
        {
            List<DBTables.Datenabgleich> tmp = new List<DBTables.Datenabgleich>();

            foreach (var domitem in objectlist)
            {
                tmp.Add(new DBTables.Datenabgleich()
                {
                    Id = domitem.Id,
                    Abgleichtyp = domitem.Abgleichtyp.ToString(),
                    ZeitstempelInstant = domitem.Zeitstempel.ToUnixTimeTicks(),
                });
            }
            SaveObjects(tmp, true);
        }

        /// <summary>
        /// Single-object version of StoreDatenabgleiche with the same field mapping, saved through
        /// SaveObject.
        /// </summary>
        public void StoreDatenabgleich(IDatenabgleich da)
        {
            var dbo = new DBTables.Datenabgleich
            {
                Id = da.Id,
                Abgleichtyp = da.Abgleichtyp.ToString(),
                ZeitstempelInstant = da.Zeitstempel.ToUnixTimeTicks(),
            };

            SaveObject(dbo, true);
        }
        #endregion
    }
}
