/*
 * Maps three kinds of records between domain interfaces and SQLite table rows: sync markers
 * (Datenabgleich), leave requests (Urlaubsantrag) and forms (Formular) with their material and
 * time bookings. Dates are stored as invariant-culture text using DbDateFormat, instants as Unix
 * ticks and enums by name, and the readers reverse each of these conversions. The CreateOrGet
 * methods build a domain object from their arguments and look up a row by key; if one exists, they
 * copy its id and sometimes its stored timestamp, but they write nothing. The Store methods
 * convert the domain objects to rows and save them; the single-object variants then write a
 * generated id back to the domain object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.DatabaseLayer.SQLite.DBSchema;
using Fentetor.DatabaseLayer.SQLite.Tables;
using NodaTime;
using NodaTime.Text;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace Fentetor.DatabaseLayer.SQLite
{
    /// <summary>
    ///   <para>SQLite implementation of the database service</para>
    /// </summary>
    public partial class Database :
        IDatabaseService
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
        #region Domainmodel-Implementation Datenabgleich

        /// <summary>
        /// Nothing is saved here. If a row with the same type name exists, only its Id is copied;
        /// the timestamp always remains the argument and never the stored value.
        /// </summary>
        public IDatenabgleich CreateOrGetDatenabgleich(Abgleichtyp abgleichtyp, Instant zeitstempel)
        {
            var abgleichtypStr = abgleichtyp.ToString();
            // The type is stored by enum name, so the name is computed before the predicate and
            // the lookup compares plain strings.
            var datenabgleich = _dbConn.Find<Datenabgleich>(n => n.Abgleichtyp == abgleichtypStr);

            var da = new Fentetor.BusinessLayer.Domainmodel.Implementation.Datenabgleich
            {
                Zeitstempel = zeitstempel,
                Abgleichtyp = abgleichtyp
            };

            if (datenabgleich != null)
            {
                da.Id = datenabgleich.Id;
                // Enum.Parse throws if the stored name no longer matches any Abgleichtyp member.
                da.Abgleichtyp = (Abgleichtyp)Enum.Parse(typeof(Abgleichtyp), datenabgleich.Abgleichtyp);
            }
           return da;
       }

        /// <summary>
        /// Returns null when no row has this type name, and the caller must handle that;
        /// GetAbgleichzeitpunktOrDefault does.
        /// </summary>
        public IDatenabgleich GetDatenabgleich(Abgleichtyp abgleichtyp)
        {
            var abgleichStr = abgleichtyp.ToString();
            var dbda = this.GetObject<Datenabgleich>(n => n.Abgleichtyp == abgleichStr);

            if (dbda == null)
            {
                return null;
            }
            return (new Fentetor.BusinessLayer.Domainmodel.Implementation.Datenabgleich
            {
                Id = dbda.Id,
                Abgleichtyp = (Abgleichtyp)Enum.Parse(typeof(Abgleichtyp), dbda.Abgleichtyp),
                Zeitstempel = Instant.FromUnixTimeTicks(dbda.ZeitstempelInstant)
            });
        }

        /// <summary>
        /// Falls back to the Unix epoch when no sync record exists. Passing that epoch to the
        /// GeaendertSeit queries compares against 0 ticks, so every row stamped after 1970 is
        /// returned.
        /// </summary>
        public Instant GetAbgleichzeitpunktOrDefault(Abgleichtyp abgleichtyp)
        {
            var abgleichzeitpunkt = Instant.FromUnixTimeTicks(0);

            var dga = GetDatenabgleich(abgleichtyp);
            var instant = dga?.Zeitstempel;

            if (instant != null)
            {
                abgleichzeitpunkt = instant.Value;
            }

            return abgleichzeitpunkt;
        }

        public void DeleteDatenabgleiche(IEnumerable<int> idList)
        {
            // The ids are int keys here, whereas Urlaubsantrag and Formular rows are keyed by Guid
            // strings.
            this.DeleteObjects<Datenabgleich>(idList.ToList());
        }

        #endregion


        #region Domainmodel-Implementation Urlaubsantrag

        public void StoreUrlaubsantraege(IEnumerable<IUrlaubsantrag> objectlist)
        {
            // The list is materialized before saving so that each row is converted once. Only the
            // single-object overload copies generated ids back to the domain objects.
            var uaList = objectlist.Select(ua => CreateDBTablesUrlaubsantrag(ua)).ToList();
            this.SaveObjectsWithUuid(uaList);
        }

        public void StoreUrlaubsantrag(IUrlaubsantrag ua)
        {
            var uaEnt = CreateDBTablesUrlaubsantrag(ua);
            // An empty Guid is turned into an empty Id string, and the id is read back from the
            // row after the save, so Guid.Parse below depends on the save having filled it in.
            this.SaveObjectWithUuid(uaEnt);

            // save id
            if (ua.Id == Guid.Empty)
            {
                ua.Id = Guid.Parse(uaEnt.Id);
            }
        }

        /// <summary>
        /// Dates use DbDateFormat with the invariant culture, so the stored text does not depend on
        /// device settings. Enums are stored as their names and the change timestamp as Unix ticks.
        /// CreateBOImplUrlaubsantrag parses these exact forms back.
        /// </summary>
        private static Urlaubsantrag CreateDBTablesUrlaubsantrag(IUrlaubsantrag ua)
        {
            // Arguments are positional and must keep the order of the Urlaubsantrag table
            // constructor; swapping two string dates would compile but corrupt the data.
            return (new Urlaubsantrag(
                ua.Id != Guid.Empty ? ua.Id.ToString() : ""
                , ua.VonDatum.ToString(DbDateFormat, DateTimeFormatInfo.InvariantInfo)
                , ua.BisDatum.ToString(DbDateFormat, DateTimeFormatInfo.InvariantInfo)
                , ua.Tagesbewertung.ToString()
                , ua.Antragsdatum.ToString(DbDateFormat, DateTimeFormatInfo.InvariantInfo)
                , ua.Antragstatus.ToString()
                , ua.AntragstellerId.Value
                , ua.GenehmigerVollerName
                , ua.BemerkungAntragsteller
                , ua.BemerkungGenehmiger
                , ua.Vertretung
                , ua.LetzteAenderungZeitpunkt.ToUnixTimeTicks()
            ));
        }

        /// <summary>
        /// Overload with an explicit change time: even for an existing row, the caller's
        /// letzterBearbeitungszeitpunkt is kept. The row found by uuid only supplies its Id, which
        /// matches uuid.
        /// </summary>
        public IUrlaubsantrag CreateOrGetUrlaubsantrag(Guid uuid, EUrlaubsantragstatus antragstatus, RessourceId antragstellerId, LocalDate antragsdatum, string bemerkungAntragsteller, string bemerkungGenehmiger, string genehmigerVollerName, string vertretung, LocalDate vonDatum, LocalDate bisDatum, ETagesbewertung tagesbewertung, Instant letzterBearbeitungszeitpunkt)
        {
            // get object from db
            var uuidStr = uuid.ToString();
            var urlaubsantragDb = _dbConn.Find<Urlaubsantrag>(n => n.Id == uuidStr);

            var ua = new Fentetor.BusinessLayer.Domainmodel.Implementation.Urlaubsantrag(
                uuid,
                vonDatum, bisDatum, tagesbewertung, Abbautyp.Zeitausgleich, // Abbautyp ist nur in der Zeiterfassung relevant, kann hier auf Zeitausgleich oder auch als Default auf Ueberstunden gesetzt werden.
                antragsdatum, antragstatus, antragstellerId.Value, bemerkungAntragsteller, bemerkungGenehmiger, genehmigerVollerName, vertretung, letzterBearbeitungszeitpunkt);

            // save Id in urlaubsantrag-object
            if (urlaubsantragDb != null)
            {
                ua.Id = Guid.Parse(urlaubsantragDb.Id);
            }
            return ua;
        }
        /// <summary>
        ///   Gibt einen Urlaubsantrag mit gesetzter Uuid zurueck.
        ///   Hierbei wird der aktuelle Zeitpunkt als Bearbeitungszeitpunkt gesetzt.
        /// </summary>
        public IUrlaubsantrag CreateOrGetUrlaubsantrag(Guid uuid, EUrlaubsantragstatus antragstatus, RessourceId antragstellerId, LocalDate antragsdatum, string bemerkungAntragsteller, string bemerkungGenehmiger, string genehmigerVollerName, string vertretung, LocalDate vonDatum, LocalDate bisDatum, ETagesbewertung tagesbewertung)
        {
            // get object from db
            var uuidStr = uuid.ToString();
            var urlaubsantragDb = _dbConn.Find<Urlaubsantrag>(n => n.Id == uuidStr);

            var ua = new Fentetor.BusinessLayer.Domainmodel.Implementation.Urlaubsantrag(
                uuid,
                vonDatum, bisDatum, tagesbewertung, Abbautyp.Zeitausgleich, // Abbautyp ist nur in der Zeiterfassung relevant, kann hier auf Zeitausgleich oder auch als Default auf Ueberstunden gesetzt werden.
                antragsdatum, antragstatus, antragstellerId.Value, bemerkungAntragsteller, bemerkungGenehmiger, genehmigerVollerName, vertretung);

            // save Id in urlaubsantrag-object
            if (urlaubsantragDb != null)
            {
                ua.Id = Guid.Parse(urlaubsantragDb.Id);
                // For an existing row, the stored change time replaces the one the constructor
                // set, so rebuilding a known request keeps its recorded time. New requests keep
                // the constructor's value.
                ua.LetzteAenderungZeitpunkt = Instant.FromUnixTimeTicks(urlaubsantragDb.LetzterBearbeitungszeitpunktInstant);
            }

            return ua;
        }

        public IEnumerable<IUrlaubsantrag> GetUrlaubsantraege(Func<IUrlaubsantrag, bool> predicate)
        {
            // Loads every row and converts each one, then filters in memory, because the predicate
            // works on domain objects and cannot become SQL. Select and Where are deferred, so the
            // conversion runs on enumeration.
            return this.GetObjects<Urlaubsantrag>(n => true)
                .Select(CreateBOImplUrlaubsantrag)
                .Where(predicate);
        }

        public IEnumerable<IUrlaubsantrag> GetUrlaubsantraegeGeaendertSeit(Instant neuerAls)
        {
            var neuerAlsTicks = neuerAls.ToUnixTimeTicks();
            // The comparison is strict: a request stamped exactly at neuerAls is left out. With
            // neuerAls at 1000 ticks, a row at 1000 is skipped and a row at 1001 is returned.
            return this.GetObjects<Urlaubsantrag>(n => n.LetzterBearbeitungszeitpunktInstant > neuerAlsTicks)
                .Select(CreateBOImplUrlaubsantrag);
        }

        /// <summary>
        /// The inverse of CreateDBTablesUrlaubsantrag. Parse(...).Value throws on date text that
        /// does not match DbDatePattern, and Enum.Parse throws on unknown names. Abbautyp is not
        /// stored and is always set to Zeitausgleich.
        /// </summary>
        private static Fentetor.BusinessLayer.Domainmodel.Implementation.Urlaubsantrag
            CreateBOImplUrlaubsantrag(Urlaubsantrag dbobj)
        {
            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Urlaubsantrag(
                Guid.Parse(dbobj.Id), DbDatePattern.Parse(dbobj.VonDatum).Value, DbDatePattern.Parse(dbobj.BisDatum).Value,
                (ETagesbewertung)Enum.Parse(typeof(ETagesbewertung), dbobj.Tagesbewertung),
                Abbautyp.Zeitausgleich,
                DbDatePattern.Parse(dbobj.Antragsdatum).Value, (EUrlaubsantragstatus)Enum.Parse(typeof(EUrlaubsantragstatus), dbobj.Antragstatus),
                dbobj.AntragstellerId, dbobj.BemerkungAntragsteller, dbobj.BemerkungGenehmiger, dbobj.GenehmigerVollerName,
                dbobj.Vertretung, Instant.FromUnixTimeTicks(dbobj.LetzterBearbeitungszeitpunktInstant));
        }

        public int DeleteUrlaubsantraege(IEnumerable<Guid> guidList)
        {
            // Guid.ToString gives the same text that CreateDBTablesUrlaubsantrag stores, so the
            // strings match the keys. The return value is whatever count DeleteObjects reports.
            var idStrList = guidList.Select(i => i.ToString());
            return this.DeleteObjects<Urlaubsantrag>(idStrList.ToList());
        }
        #endregion

        #region Domainmodel-Implementation Formular

        public void StoreFormulare(IEnumerable<IFormular> objectlist)
        {
            var formList = objectlist.Select(form => CreateDBTablesFormular(form)).ToList();
            // The batch path uses the ExistingChildren save helper, while StoreFormular uses the
            // plain WithChildren variant.
            this.SaveObjectsWithUuidAndExistingChildren(formList);
        }

        public void StoreFormular(IFormular formular)
        {
            var formEnt = CreateDBTablesFormular(formular);
            this.SaveObjectWithUuidAndChildren(formEnt);

            // save id
            if (formular.Id == Guid.Empty)
            {
                formular.Id = Guid.Parse(formEnt.Id);
            }
        }
        /// <summary>
        /// An empty Guid becomes a null Id here, not the empty string used for Urlaubsantrag. The
        /// ZonedDateTime is split into instant ticks and zone id so that CreateBOImplFormular can
        /// rebuild the same local time. Null optional ids and a null Leistungsdatum stay null.
        /// </summary>
        private static Formular CreateDBTablesFormular(IFormular form)
        {
            var newForm = new Formular
            {
                Id = form.Id != Guid.Empty ? form.Id.ToString() : null,
                FormularvorlageId = form.FormularvorlageId?.ToString(),
                Formulartyp = form.Formulartyp,
                ZeitstempelInstant = form.Zeitstempel.ToInstant().ToUnixTimeTicks(),
                ZeitstempelTimeZoneId = form.Zeitstempel.Zone.Id,
                AuftragsId = form.AuftragsId,
                HandauftragsId = form.HandauftragsId?.ToString(),
                ErfasserId = form.ErfasserId.Value,
                Adresse = form.Adresse,
                Projekt = form.Projekt,
                Leistungsdatum = form.Leistungsdatum?.ToString(DbDateFormat, DateTimeFormatInfo.InvariantInfo),
                Leistungsinfo = form.Leistungsinfo,
                Belegnummer = form.Belegnummer,
                Dateiname = form.Dateiname,
                Materialbuchungen = form.Materialbuchungen.Select(mb => CreateDBTablesMaterialbuchung(mb)).ToList(),
                Zeitbuchungen = form.Zeitbuchungen.Select(fzb => CreateDBTablesFormularZeitbuchung(fzb)).ToList()
            };

            return newForm;
        }

        /// <summary>
        /// Durations are cut to whole minutes by the int cast, so a Dauer of 90.5 minutes is stored
        /// as 90 and the seconds are lost. A null Von stays null, and MitarbeiterId is unwrapped to
        /// its inner value or null.
        /// </summary>
        private static FormularZeitbuchung CreateDBTablesFormularZeitbuchung(IFormularZeitbuchung fzb)
        {
            return (new FormularZeitbuchung
            {
                Id = fzb.Id.ToString(),
                FormularId = fzb.FormularId.ToString(),
                Datum = fzb.Datum.ToString(DbDateFormat, DateTimeFormatInfo.InvariantInfo),
                VonUhrzeit = fzb.Von?.ToString(DbTimeFormatMinutes, DateTimeFormatInfo.InvariantInfo),
                DauerMinuten = (int)fzb.Dauer.ToDuration().TotalMinutes,
                PauseMinuten = (int)fzb.Pause.ToDuration().TotalMinutes,
                MitarbeiterVollerName = fzb.MitarbeiterVollerName,
                MitarbeiterId = fzb.MitarbeiterId.HasValue ? fzb.MitarbeiterId.Value.Value : null,
                Personalnr = fzb.Personalnummer,
                Qualifikation = fzb.Qualifikation,
                Text1 = fzb.Text1,
                Text2 = fzb.Text2
            });
        }

        /// <summary>
        /// Works like the Urlaubsantrag variant. For an existing row, the stored timestamp and its
        /// time zone replace the zeitstempel argument, while all other fields come from the
        /// arguments.
        /// </summary>
        public IFormular CreateOrGetFormular(Guid uuid, Guid? formularvorlageId, int formulartyp, ZonedDateTime zeitstempel, int? auftragsId, Guid? handauftragsId,
            int erfasserId, string adresse, string projekt, LocalDate? leistungsdatum, string leistungsinfo, string belegnummer, string dateiname,
            IEnumerable<IMaterialbuchung> materialbuchungen, IEnumerable<IFormularZeitbuchung> zeitbuchungen)
        {
            // get formular from db
            var uuidStr = uuid.ToString();
            var formularDb = _dbConn.Find<Formular>(n => n.Id == uuidStr);

            var form = new Fentetor.BusinessLayer.Domainmodel.Implementation.Formular(
                uuid, formularvorlageId, formulartyp, zeitstempel, auftragsId, handauftragsId,
                erfasserId, adresse, projekt, leistungsdatum, leistungsinfo, belegnummer, dateiname,
                materialbuchungen, zeitbuchungen);

            // save some data of formular-db-object
            if (formularDb != null)
            {
                form.Id = Guid.Parse(formularDb.Id);
                // The Tzdb indexer throws if the stored zone id is unknown to the time-zone
                // database.
                form.Zeitstempel = new ZonedDateTime(Instant.FromUnixTimeTicks(formularDb.ZeitstempelInstant), DateTimeZoneProviders.Tzdb[formularDb.ZeitstempelTimeZoneId]);
            }
            return form;
        }

        public IEnumerable<IFormular> GetAlleFormulare()
        {
            // Passing false for the recursive flag loads the direct children, material and time
            // bookings, with each form, but not their own children.
            var dbList = _dbConn.GetAllWithChildren<Formular>(n => true, false);

            return dbList.Select(CreateBOImplFormular);
        }

        public IEnumerable<IFormular> GetFormulareGeaendertSeit(Instant neuerAls)
        {
            var nat = neuerAls.ToUnixTimeTicks();
            // Filters on the form's Zeitstempel ticks with the same strict greater-than rule as
            // the Urlaubsantrag query.
            var dbList = _dbConn.GetAllWithChildren<Formular>(n => n.ZeitstempelInstant > nat, false);

            return dbList.Select(CreateBOImplFormular);
        }

        private static IFormular CreateBOImplFormular(Formular form)
        {
            // The parse result's Success flag decides the value, so Leistungsdatum text that does
            // not match DbDatePattern yields null instead of throwing. This differs from the
            // Urlaubsantrag dates, which use Value directly.
            var leistungsdatumParser = DbDatePattern.Parse(form.Leistungsdatum);

            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Formular(
                Guid.Parse(form.Id)
                , form.FormularvorlageId == null ? null : Guid.Parse(form.FormularvorlageId)
                , form.Formulartyp
                , new ZonedDateTime(Instant.FromUnixTimeTicks(form.ZeitstempelInstant), DateTimeZoneProviders.Tzdb[form.ZeitstempelTimeZoneId])
                , form.AuftragsId
                , form.HandauftragsId == null ? null : Guid.Parse(form.HandauftragsId)
                , form.ErfasserId
                , form.Adresse
                , form.Projekt
                , leistungsdatumParser.Success ? leistungsdatumParser.Value : null
                , form.Leistungsinfo
                , form.Belegnummer
                , form.Dateiname
                , form.Materialbuchungen.Select(mb => CreateBOImplMaterialbuchung(mb)).ToList()
                , form.Zeitbuchungen.Select(fzb => CreateBOImplFormularZeitbuchung(fzb)).ToList());
        }

        #endregion
    }
}
