/*
 * Converts data between three shapes (web service items, SQLite table rows and business-layer
 * domain objects) for Fehlzeit, Leistung, Arbeitsplan, Auftrag, Auftragsordner and Handauftrag.
 * StoreLeistungen, StoreArbeitsplaene, StoreAuftraege and StoreAuftragsordner replace a whole
 * table. Each one first turns the incoming items into rows with a CreateDBTables helper, then
 * deletes every existing row and inserts the new ones. Read methods query through GetObject,
 * GetObjects or _dbConn.Find and map each row back with a CreateBOImpl helper, while the Check
 * methods only report whether a table holds any row at all. All of them share the connection
 * _dbConn.
 */
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.DatabaseLayer.SQLite.Tables;
using SQLite;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using NodaTime;
using NodaTime.Text;
using System.Globalization;
using Fentetor.Utils;
using JetBrains.Annotations;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.DatabaseLayer.SQLite.DBSchema;
using Arbeitsplan = Fentetor.DatabaseLayer.SQLite.Tables.Arbeitsplan;
using Auftrag = Fentetor.DatabaseLayer.SQLite.Tables.Auftrag;
using Auftragsordner = Fentetor.DatabaseLayer.SQLite.Tables.Auftragsordner;
using Leistung = Fentetor.DatabaseLayer.SQLite.Tables.Leistung;

namespace Fentetor.DatabaseLayer.SQLite
{
    public partial class Database :
        IDatabaseService,
        IArbeitsplanRepository,
        IAuftragRepository,
        IFehlzeitRepository,
        ISaldolisteRepository,
        IAuftragsdatenRepository,
        IDatenabgleichRepository,
        IFormularRepository,
        IFormularzwischenstandRepository,
        IKonfigurationRepository,
        ILeistungRepository,
        IMediumRepository,
        IMitarbeiterRepository,
        IRessourcendateiRepository,
        IUrlaubsantragRepository,
        IZeitbuchungRepository,
        ITextbausteinRepository,
        IUebernachtungsRepository,
        IMaterialstammRepository,
        ITerminlisteRepository,
        IDisposable
    {
        #region Helper

        #region Fehlzeit

        /// <summary>
        /// The colour is stored as a hex string and rebuilt with Color.FromHex, so a column holding
        /// text that is not hex colour notation fails here rather than when the row was stored.
        /// </summary>
        private static IFehlzeit CreateBOImplFehlzeit(Fentetor.DatabaseLayer.SQLite.Tables.Fehlzeit dbobj)
        {
            var fehlzeit = new Fentetor.BusinessLayer.Domainmodel.Implementation.Fehlzeit
                               {
                                   Id = dbobj.Id,
                                   Bezeichnung = dbobj.Bezeichnung,
                                   Farbe = Xamarin.Forms.Color.FromHex(dbobj.Farbe),
                               };
            return fehlzeit;
        }

        #endregion Fehlzeit

        #region Leistung

        /// <summary>
        /// Every item becomes a fresh row with its id and flags copied unchanged, so the table
        /// mirrors exactly the list the web service sent.
        /// </summary>
        private void StoreLeistungen(IEnumerable<LeistungWebServiceItem> objectlist)
        {
            var leistungen = new List<Fentetor.DatabaseLayer.SQLite.Tables.Leistung>();
            foreach (var leistung in objectlist)
            {
                leistungen.Add(new Fentetor.DatabaseLayer.SQLite.Tables.Leistung
                {
                    Id = leistung.Id,
                    Bezeichnung = leistung.Bezeichnung,
                    IstMitarbeiterZugeordnet = leistung.IstMitarbeiterZugeordnet,
                    IstStandardpause = leistung.IstStandardpause,
                    IstUnterschriftsAbnahme = leistung.IstUnterschriftsAbnahme,
                    IstFahrzeitRelevant = leistung.IstFahrzeitRelevant,
                    LeistungstypId = leistung.LeistungstypId,
                    VerpflegungsmehraufwandId = leistung.VerpflegungsmehraufwandId
                });
            }

            // The row list is already complete at this point, so a failure while enumerating or
            // mapping the input leaves the old rows in place. Deleting before inserting means an
            // empty input leaves the Leistung table empty, and rows absent from the new list
            // vanish.
            DeleteAllObjects<Leistung>(false);
            // In sqlite-net the second argument of InsertAll is runInTransaction, so false stops
            // it from opening its own transaction around the batch.
            _dbConn.InsertAll(leistungen, false);
        }

        public IEnumerable<ILeistung> GetAlleLeistungen()
        {
            // The predicate that is always true fetches every row, and ToList hands callers a
            // fixed list instead of a query that would run again on each enumeration.
            return GetObjects<Leistung>(l => true).Select((Fentetor.DatabaseLayer.SQLite.Tables.Leistung dbobj) => CreateBOImplLeistung(dbobj)).ToList();
        }

        public ILeistung GetLeistung([CanBeNull] LeistungId? id)
        {
            // A missing id short-circuits to null without touching the database.
            if (id == null)
            {
                return null;
            }

            // The first Value unwraps the nullable; the second reads the raw key held by the
            // LeistungId, which is compared with the row's Id.
            var leistung = GetObject<Leistung>(l => l.Id == id.Value.Value);
            if (leistung != null)
            {
                return CreateBOImplLeistung(leistung);
            }

            return null;
        }

        /// <summary>
        /// Plain field-by-field copy from the table row to the domain object; no value is converted
        /// or defaulted.
        /// </summary>
        private static ILeistung CreateBOImplLeistung(Fentetor.DatabaseLayer.SQLite.Tables.Leistung dbobj)
        {
            var leistung = new Fentetor.BusinessLayer.Domainmodel.Implementation.Leistung
            {
                Id = dbobj.Id,
                Bezeichnung = dbobj.Bezeichnung,
                IstFahrzeitRelevant = dbobj.IstFahrzeitRelevant,
                IstMitarbeiterZugeordnet = dbobj.IstMitarbeiterZugeordnet,
                IstStandardpause = dbobj.IstStandardpause,
                IstUnterschriftsAbnahme = dbobj.IstUnterschriftsAbnahme,
                LeistungstypId = dbobj.LeistungstypId,
                VerpflegungsmehraufwandId = dbobj.VerpflegungsmehraufwandId
            };
            return leistung;
        }

        public bool CheckLeistungen()
        {
            // True as soon as at least one row exists, which tells callers whether Leistung data
            // has been loaded yet.
            return _dbConn.Table<Leistung>().Any();
        }

        #endregion Leistung

        #region Arbeitsplaene

        private void StoreArbeitsplaene(IEnumerable<ArbeitsplanWebServiceItem> objectlist)
        {
            // The Select is forced with ToList before the delete below, so the mapping has
            // finished before any row is removed.
            var arbeitsplaene = objectlist.Select(CreateDBTablesArbeitsplan).ToList();

            DeleteAllObjects<Arbeitsplan>(false);
            _dbConn.InsertAll(arbeitsplaene, false);
        }

        /// <summary>
        /// SQLite has no array column, so the Leistung ids are flattened to comma-separated text,
        /// for example [3, 7, 12] becomes "3,7,12". A null array is treated as empty and gives an
        /// empty string.
        /// </summary>
        private static Arbeitsplan CreateDBTablesArbeitsplan(ArbeitsplanWebServiceItem ap)
        {
            var arbeitsplan = new Arbeitsplan
            {
                Id = ap.Id,
                AuftragsId = ap.AuftragId,
                LeistungsIds = string.Join(",", ap.LeistungsIds ?? new int[0]),
                NurZugeordneteLeistungen = ap.NurZugeordneteLeistungen
            };
            return arbeitsplan;
        }

        public IArbeitsplan GetArbeitsplanFuerAuftrag([CanBeNull] AuftragId? auftragsId)
        {
            if (auftragsId == null)
            {
                return null;
            }

            // The table row is returned as is, as IArbeitsplan, with no domain-object conversion.
            // If several rows share the Auftrag id, GetObject decides which one comes back.
            return GetObject<Arbeitsplan>(ap => ap.AuftragsId == auftragsId.Value.Value);
        }

        public bool CheckArbeitsplaene()
        {
            return _dbConn.Table<Arbeitsplan>().Any();
        }

        #endregion Arbeitsplaene

        #region Auftrag

        /// <summary>
        /// Builds all rows first, then clears the Auftrag table and inserts them, the same
        /// replace-all order as the Leistung table.
        /// </summary>
        private void StoreAuftraege(IEnumerable<AuftraegeWebServiceItem> objectlist)
        {
            var auftraege = new List<Fentetor.DatabaseLayer.SQLite.Tables.Auftrag>();
            foreach (var auftr in objectlist)
            {
                auftraege.Add(CreateDBTablesAuftrag(auftr));
            }

            DeleteAllObjects<Auftrag>(false);
            _dbConn.InsertAll(auftraege, false);
        }

        private static Fentetor.DatabaseLayer.SQLite.Tables.Auftrag CreateDBTablesAuftrag(AuftraegeWebServiceItem auftr)
        {
            // Only the first contact entry of each kind is kept. A null Kontaktinfos list or a
            // missing kind yields null for that column, thanks to the null-conditional operators.
            var telefonnummer = auftr.Kontaktinfos?.FirstOrDefault(ki => ki.KontaktinfoartId == Kontaktinfoart.TelefonGeschaeftlichId)?.Info;
            var faxnummer = auftr.Kontaktinfos?.FirstOrDefault(ki => ki.KontaktinfoartId == Kontaktinfoart.FaxId)?.Info;
            var emailadresse = auftr.Kontaktinfos?.FirstOrDefault(ki => ki.KontaktinfoartId == Kontaktinfoart.EmailGeschaeftlichId)?.Info;
            // An Auftrag that names itself as parent gets VaterId 0, so Id 42 with VaterId 42 is
            // stored with VaterId 0. Note the swap: BezeichnungGeraet goes into the Bezeichnung
            // column and Bezeichnung into BezeichnungNormal, and CreateBOImplAuftrag reverses this
            // on read. Laendercode is not set here.
            var auftrag = new Fentetor.DatabaseLayer.SQLite.Tables.Auftrag
            {
                Id = auftr.Id,
                VaterId = (auftr.VaterId == auftr.Id) ? 0 : auftr.VaterId,
                Bezeichnung = auftr.BezeichnungGeraet,
                BezeichnungNormal = auftr.Bezeichnung,
                Beschreibung = auftr.Beschreibung,
                Nummer = auftr.Nummer,
                Beginn = auftr.Beginn,
                Ende = auftr.Ende,
                Kundenname = auftr.ObjektadresseKundenname,
                Ansprechpartner = auftr.ObjektadresseAnsprechpartner,
                Strasse = auftr.ObjektadresseStrasse,
                Hausnummer = auftr.ObjektadresseHausnummer,
                Postleitzahl = auftr.ObjektadressePostleitzahl,
                Ort = auftr.ObjektadresseOrt,
                Land = auftr.ObjektadresseLand,
                Latitude = auftr.PosBreite,
                Longitude = auftr.PosLaenge,
                Telefonnummer = telefonnummer,
                Faxnummer = faxnummer,
                Emailadresse = emailadresse
            };
            return auftrag;
        }

        public IAuftragLike GetAuftragById([CanBeNull] AuftragId? auftragsId)
        {
            if (auftragsId == null)
            {
                return null;
            }

            // Find with a predicate returns the first matching row or null, and null is passed on
            // to the caller unchanged.
            var dbobj = _dbConn.Find<Auftrag>(a => a.Id == auftragsId.Value.Value);
            if (dbobj != null)
            {
                return CreateBOImplAuftrag(dbobj);
            }

            return null;
        }

        public IReadOnlyCollection<IAuftragLike> GetAuftraegeByIds(IReadOnlyCollection<AuftragId> idList)
        {
            // An empty id list returns a new empty list at once, skipping the query.
            if (!idList.Any())
            {
                return new List<IAuftragLike>();
            }

            // The typed ids are reduced to their raw keys so that the predicate compares like with
            // like against the row's Id.
            var idValueList = idList.Select(id => id.Value);

            return
                GetObjects<Auftrag>(a => idValueList.Contains(a.Id))
                .Select(dbobj => CreateBOImplAuftrag(dbobj)).ToList();
        }

        public IEnumerable<IAuftragLike> GetAlleAuftraege()
        {
            // Loads every Auftrag row and maps each one; ToList materialises the result.
            return GetObjects<Auftrag>(n => true).Select(dbobj => CreateBOImplAuftrag(dbobj)).ToList();
        }

        private static IAuftragLike CreateBOImplAuftrag(Fentetor.DatabaseLayer.SQLite.Tables.Auftrag dbobj)
        {
            // DbDatePattern is a NodaTime pattern whose Parse reports failure through the result
            // instead of throwing. Below, a stored date that cannot be parsed becomes null rather
            // than an exception.
            var beginn = DbDatePattern.Parse(dbobj.Beginn);
            var ende = DbDatePattern.Parse(dbobj.Ende);

            // Every text field that is null in the table becomes an empty string, so domain code
            // reading an Auftrag's Kundendaten never sees null strings. Latitude and longitude are
            // parsed with the invariant culture, so "52.52" reads as 52.52 whatever the device
            // locale. A non-numeric string makes double.Parse throw a FormatException, and a null
            // column passes null to Geokoordinate.Create.
            var auftrag = new Fentetor.BusinessLayer.Domainmodel.Implementation.Auftrag
            {
                Id = dbobj.Id,
                VaterId = dbobj.VaterId,
                BezeichnungGeraet = dbobj.Bezeichnung,
                Beschreibung = dbobj.Beschreibung,
                Bezeichnung = dbobj.BezeichnungNormal,
                Nummer = dbobj.Nummer,
                Beginn = beginn.Success ? beginn.Value : null,
                Ende = ende.Success ? ende.Value : null,
                Kundendaten = new Kundendaten
                {
                    Adresse = new Adresse
                    {
                        Strasse = dbobj.Strasse ?? "",
                        Hausnummer = dbobj.Hausnummer ?? "",
                        Postleitzahl = dbobj.Postleitzahl ?? "",
                        Ort = dbobj.Ort ?? "",
                        Land = dbobj.Land ?? "",
                        Laendercode = dbobj.Laendercode ?? "",
                        Geokoordinate =
                            Geokoordinate.Create(
                                (dbobj.Latitude != null)
                                    ? double.Parse(dbobj.Latitude, CultureInfo.InvariantCulture.NumberFormat)
                                    : null,
                                (dbobj.Longitude != null)
                                    ? double.Parse(dbobj.Longitude, CultureInfo.InvariantCulture.NumberFormat)
                                    : null)

                    },
                    Kundenname = dbobj.Kundenname ?? "",
                    Ansprechpartner = dbobj.Ansprechpartner ?? "",
                    Telefonnummer = dbobj.Telefonnummer ?? "",
                    Faxnummer = dbobj.Faxnummer ?? "",
                    Emailadresse = dbobj.Emailadresse ?? ""
                },
            };
            return auftrag;
        }

        public bool CheckAuftraege()
        {
            return _dbConn.Table<Auftrag>().Any();
        }

        #endregion Auftrag

        #region Auftragsordner

        /// <summary>
        /// Same replace-all sequence as the other Store methods: build every row, delete all
        /// Auftragsordner rows, insert the new ones.
        /// </summary>
        private void StoreAuftragsordner(IEnumerable<AuftragsordnerWebServiceItem> objectlist)
        {
            var auftragsordner = new List<Auftragsordner>();
            foreach (var auftr in objectlist)
            {
                auftragsordner.Add(CreateDBTablesAuftragsordner(auftr));
            }

            DeleteAllObjects<Auftragsordner>(false);
            _dbConn.InsertAll(auftragsordner, false);
        }

        /// <summary>
        /// A null parent id is stored as 0. Unlike Auftrag, contact and address data arrive as flat
        /// fields, and an id equal to VaterId is kept as it is.
        /// </summary>
        private static Auftragsordner CreateDBTablesAuftragsordner(AuftragsordnerWebServiceItem auftr)
        {
            var ordner = new Auftragsordner
            {
                Id = auftr.Id,
                VaterId = auftr.VaterId ?? 0,
                Bezeichnung = auftr.BezeichnungGeraet,
                BezeichnungNormal = auftr.Bezeichnung,
                Beschreibung = auftr.Beschreibung,
                Nummer = auftr.Nummer,
                Beginn = auftr.Beginn,
                Ende = auftr.Ende,
                Strasse = auftr.Strasse,
                Hausnummer = auftr.Hausnummer,
                Postleitzahl = auftr.Postleitzahl,
                Ort = auftr.Ort,
                Land = auftr.Land,
                Laendercode = auftr.Laendercode,
                Latitude = auftr.PosBreite,
                Longitude = auftr.PosLaenge,
                Kundenname = auftr.Kundenname,
                Ansprechpartner = auftr.Ansprechpartner,
                Telefonnummer = auftr.Telefonnummer,
                Faxnummer = auftr.Faxnummer,
                Emailadresse = auftr.Emailadresse
            };
            return ordner;
        }

        public IAuftragLike GetAuftragsordnerById([CanBeNull] AuftragId? auftragsordnerId)
        {
            // A null id returns null without a query.
            if (auftragsordnerId == null)
                return null;

            // The first Auftragsordner row with that key, or null when none matches.
            var dbobj = _dbConn.Find<Auftragsordner>(ao => ao.Id == auftragsordnerId.Value.Value);
            if (dbobj != null)
            {
                return CreateBOImplAuftragsordner(dbobj);
            }

            return null;
        }

        public IEnumerable<IAuftragLike> GetAlleAuftragsordner()
        {
            // Loads and maps every Auftragsordner row into a materialised list.
            return GetObjects<Auftragsordner>(n => true).Select((dbobj) => CreateBOImplAuftragsordner(dbobj)).ToList();
        }

        /// <summary>
        /// Mirrors CreateBOImplAuftrag, including the Bezeichnung/BezeichnungNormal swap, the
        /// failure-tolerant date parsing and the invariant-culture coordinates. Unlike that method,
        /// null text columns stay null here instead of becoming empty strings. The concrete
        /// Auftragsordner it returns is handed out by the callers as IAuftragLike.
        /// </summary>
        private static Fentetor.BusinessLayer.Domainmodel.Implementation.Auftragsordner CreateBOImplAuftragsordner(
            Fentetor.DatabaseLayer.SQLite.Tables.Auftragsordner dbobj)
        {
            var beginn = DbDatePattern.Parse(dbobj.Beginn);
            var ende = DbDatePattern.Parse(dbobj.Ende);
            var auftragsordner =
                new Fentetor.BusinessLayer.Domainmodel.Implementation.Auftragsordner
                    {
                        Id = dbobj.Id,
                        VaterId = dbobj.VaterId,
                        BezeichnungGeraet = dbobj.Bezeichnung,
                        Bezeichnung = dbobj.BezeichnungNormal,
                        Beschreibung = dbobj.Beschreibung,
                        Nummer = dbobj.Nummer,
                        Beginn = beginn.Success ? beginn.Value : null,
                        Ende = ende.Success ? ende.Value : null,
                        Kundendaten = new Kundendaten
                        {
                            Adresse = new Adresse
                            {
                                Strasse = dbobj.Strasse,
                                Hausnummer = dbobj.Hausnummer,
                                Postleitzahl = dbobj.Postleitzahl,
                                Ort = dbobj.Ort,
                                Land = dbobj.Land,
                                Laendercode = dbobj.Laendercode,
                                Geokoordinate =
                                    Geokoordinate.Create(
                                        (dbobj.Latitude != null)
                                            ? double.Parse(dbobj.Latitude, CultureInfo.InvariantCulture.NumberFormat)
                                            : null,
                                        (dbobj.Longitude != null)
                                            ? double.Parse(dbobj.Longitude, CultureInfo.InvariantCulture.NumberFormat)
                                            : null)
                            },
                            Kundenname = dbobj.Kundenname,
                            Ansprechpartner = dbobj.Ansprechpartner,
                            Telefonnummer = dbobj.Telefonnummer,
                            Faxnummer = dbobj.Faxnummer,
                            Emailadresse = dbobj.Emailadresse
                        },
                    };

            return auftragsordner;
        }

        public bool CheckAuftragsordner()
        {
            return _dbConn.Table<Auftragsordner>().Any();
        }

        #endregion Auftragsordner

        #region Handauftrag

        /// <summary>
        /// Unlike the web service stores, this takes domain objects and writes them through
        /// SaveObjects without first deleting the table's rows.
        /// </summary>
        public void StoreHandauftraege(IEnumerable<IHandauftrag> objectlist)
        {
            var handauftraege =
                objectlist
                    .Select((IHandauftrag ha) => CreateDBTablesHandauftrag(ha))
                    .ToList();

            SaveObjects(handauftraege, true);
        }

        /// <summary>
        /// The Guid is stored as text via ToString, giving the 36-character hyphenated form that
        /// Guid.Parse in CreateBOImplHandauftrag reads back.
        /// </summary>
        private static Fentetor.DatabaseLayer.SQLite.Tables.Handauftrag CreateDBTablesHandauftrag(IHandauftrag ha)
        {
            var handauftrag = new Fentetor.DatabaseLayer.SQLite.Tables.Handauftrag
            {
                Id = ha.Id,
                Uuid = ha.Uuid.ToString(),
                VaterId = ha.VaterId,
                Bezeichnung = ha.Bezeichnung,
                Handauftragsstatus = ha.Handauftragsstatus,
                IstUebertragen = ha.IstUebertragen
            };
            return handauftrag;
        }

        /// <summary>
        /// Guid.Parse throws a FormatException if the stored Uuid text is not a valid Guid, and
        /// throws on null, so a bad row fails here instead of producing an empty id.
        /// </summary>
        private static IHandauftrag CreateBOImplHandauftrag(Fentetor.DatabaseLayer.SQLite.Tables.Handauftrag dbHa)
        {
            var handauftrag = new Fentetor.BusinessLayer.Domainmodel.Implementation.Handauftrag
            {
                Id = dbHa.Id,
                Uuid = Guid.Parse(dbHa.Uuid),
                VaterId = dbHa.VaterId,
                Bezeichnung = dbHa.Bezeichnung,
                Handauftragsstatus = dbHa.Handauftragsstatus,
                IstUebertragen = dbHa.IstUebertragen
            };
            return handauftrag;
        }

        #endregion Handauftrag
        #endregion Helper
    }
}
