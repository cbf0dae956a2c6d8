/*
 * Builds a fixed catalog of SQLite schema changes in the constructor, keyed by the string form of
 * each change's Guid. Each Datenbankaenderung carries a label, a SQL script, an applied flag and
 * the Ids of the changes it builds on, so the entries form a dependency graph rooted at the
 * initial schema. The constructor creates every entry with a literal Guid and passes it to
 * AddAenderung, which inserts it into the public Datenbankaenderungen dictionary. Nothing here
 * executes SQL; the scripts are only stored as strings.
 */
using System;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.SQLite.DBSchema
{
    public class Schemaupdate
    {  
        /// <summary>
        /// Within this class the dictionary is filled only through AddAenderung. Field initializers
        /// run before the constructor body, so the dictionary already exists when the first
        /// AddAenderung call runs. Keys are Guid.ToString() output, which is lowercase with
        /// hyphens, e.g. "3e86037a-6311-4dee-9f7f-469eea70df62". A lookup using the uppercase
        /// literal as written below therefore finds nothing. The field is public and mutable, so
        /// any holder of the instance can add, replace or remove entries.
        /// </summary>
        public Dictionary<string, Datenbankaenderung> Datenbankaenderungen = new Dictionary<string, Datenbankaenderung>();

        /// <summary>
        /// Declares all 46 Guids up front so that AbhaengigVon lists can name any of them; each
        /// Guid becomes the Id of exactly one change. Entries are registered mostly in numeric
        /// order, but aenderung38 follows aenderung42 and aenderung46 precedes aenderung45. The
        /// prerequisite lists, not this order or the variable numbers, record which change must
        /// come first. Dictionary makes no promise about enumeration order.
        /// </summary>
        public Schemaupdate()
        {
            // The Ids are fixed literals parsed by the Guid(string) constructor, so every instance
            // produces the same keys. Editing a literal gives that change a different key, and a
            // malformed literal throws FormatException during construction.
            Guid aenderung1 = new Guid("3E86037A-6311-4DEE-9F7F-469EEA70DF62");
            Guid aenderung2 = new Guid("20C58592-B87A-450C-AF89-95705D3E42A7");
            Guid aenderung3 = new Guid("B69CCD02-5A5E-4204-B773-CBFDADDDB527");
            Guid aenderung4 = new Guid("CD172204-79BA-4536-B8D1-ED4648FC77BB");
            Guid aenderung5 = new Guid("73077331-B8D7-4EC5-A031-1E2E9F4443D5");
            Guid aenderung6 = new Guid("B0B722BB-0CAB-4D5B-B2EF-8F8E363975C3");
            Guid aenderung7 = new Guid("EAB903B0-E655-4681-97D6-A29CDD7673F1");
            Guid aenderung8 = new Guid("E72CB68A-ED75-4202-AC6D-0E8E8D2E1DA3");
            Guid aenderung9 = new Guid("E4D45F7B-4CC1-442D-8B3D-BA6B1C9E7BA2");
            Guid aenderung10 = new Guid("94929085-AD96-4DFE-9443-0C7D90D8AEA7");
            Guid aenderung11 = new Guid("96EF04BA-27F6-4840-8398-EA9AD549C7F5");
            Guid aenderung12 = new Guid("9DE8852F-8FA6-4E9D-8DA7-AE4E449BC457");
            Guid aenderung13 = new Guid("A9737EEF-C90C-43B7-B66A-E7BB16C258D5");
            Guid aenderung14 = new Guid("F2FD4012-9F0C-480F-B9C0-92933FF7A7BE");
            Guid aenderung15 = new Guid("936DA01F-9ABD-4D9D-80C7-02AF85C822A8");
            Guid aenderung16 = new Guid("14619A1F-1ED3-46EB-B17E-6CC26E80F40E");
            Guid aenderung17 = new Guid("35DE1E59-7A41-4BBE-974F-C997D3FD430A");
            Guid aenderung18 = new Guid("C850C00A-1C27-44EF-AD7A-688421D1FFE0");
            Guid aenderung19 = new Guid("B795234A-AE96-4D10-88AB-A185245066B1");
            Guid aenderung20 = new Guid("453788EF-AB6C-4AC7-BCE7-C1C990158AB2");
            Guid aenderung21 = new Guid("9C3F1AC9-235C-4C49-AE06-EE2AF477733E");
            Guid aenderung22 = new Guid("429AC87E-2FD0-4F2D-93DB-38AB9A2B9A6C");
            Guid aenderung23 = new Guid("C9C8026A-6837-4BD8-9884-71092333D4C3");
            Guid aenderung24 = new Guid("BBCE4AE6-1A83-4020-B02C-66C5BC83B8F9");
            Guid aenderung25 = new Guid("942595CE-523B-4000-8243-4A3E3D62FCBF");
            Guid aenderung26 = new Guid("5E11D9DC-B2F5-4F72-9BAB-7AB3A4BA1AF4");
            Guid aenderung27 = new Guid("E6E6FDD4-14ED-471E-8DF9-0165E4CBA8E2");
            Guid aenderung28 = new Guid("9AD53B77-B973-440B-A8F5-16DF06E6D13A");
            Guid aenderung29 = new Guid("30BC0EC4-2CFB-4DE3-88E5-FE02C2FBA87B");
            Guid aenderung30 = new Guid("2A50B9C1-EED2-443F-B512-D6A7F3C69405");
            Guid aenderung31 = new Guid("AEA9F51C-A577-4A3C-8595-A0C021E6FDCE");
            Guid aenderung32 = new Guid("533FDE5B-18BE-49B2-B286-070B5E0C0FF8");
            Guid aenderung33 = new Guid("F63EEAED-6309-4B08-877F-6EDF8380D553");
            Guid aenderung34 = new Guid("B1CCE8F9-C4B5-4E78-8C75-74F1BA25A2EA");
            Guid aenderung35 = new Guid("97E6DAC4-6592-40E9-8B68-55D68A64E036");
            Guid aenderung36 = new Guid("2321F394-8CF5-4E60-9AF8-21FC9CB1883D");
            Guid aenderung37 = new Guid("B97CB35A-9AF3-40CD-B565-AEA265022693");
            Guid aenderung38 = new Guid("A8F555A7-DDE3-45F8-9FC7-32FFF4C01CB1");
            Guid aenderung39 = new Guid("4171E873-CAFE-4490-A932-3AA5BEEE8E37");
            Guid aenderung40 = new Guid("4F82DB44-F524-4714-A296-FD31D5E28359");
            Guid aenderung41 = new Guid("E3A7EE4D-9B24-47A1-A9E3-D647FDA2B341");
            Guid aenderung42 = new Guid("56A1DD30-FBC5-417E-B52A-A78A0EEF8CF1");
            Guid aenderung43 = new Guid("AF59B9E2-3208-4D85-B862-612B96D0E89F");
            Guid aenderung44 = new Guid("8A2CDAAB-D8C6-4FF4-8D17-54A62B2DF7EA");
            Guid aenderung45 = new Guid("C0179DBF-0CB1-4F92-BFC7-1C41705384B8");
            Guid aenderung46 = new Guid("1BB1F20A-2047-449E-9101-6A9A64D29FF0");

            // This is the root of the dependency graph: the only entry built with Angewendet =
            // true and the only one with no prerequisites. Its script is empty, so it stands for
            // tables such as Zeitbuchung, Mitarbeiter, Leistung and Auftrag, which later changes
            // alter but no script here creates.
            AddAenderung(new Datenbankaenderung(aenderung1)
            {
                Bezeichnung = "Initiales Schema",
                AbhaengigVon = new List<Guid>(),
                Angewendet = true,
                SqlSkript = ""
            });

            // Id INTEGER PRIMARY KEY makes Id an alias of SQLite's rowid, so an insert that omits
            // Id receives the next rowid. VaterId carries no constraint; none of these scripts
            // declares a foreign key.
            AddAenderung(new Datenbankaenderung(aenderung2)
            {
                Bezeichnung = "Neue Tabelle Handauftrag",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Handauftrag (" +
                            "Id INTEGER PRIMARY KEY NOT NULL, " +
                            "Uuid TEXT, " +
                            "VaterId INTEGER, " +
                            "Bezeichnung TEXT, " +
                            "Handauftragsstatus INTEGER, " +
                            "IstUebertragen INTEGER)"
            });

            // Chaining this change after aenderung2 orders it after the Handauftrag table exists.
            // Each fragment ends with a space, so the concatenation reads "ALTER TABLE Zeitbuchung
            // ADD COLUMN HandauftragsId TEXT".
            AddAenderung(new Datenbankaenderung(aenderung3)
            {
                Bezeichnung = "Tabelle Zeitbuchung erweitern für Handaufträge",
                AbhaengigVon = new List<Guid>() { aenderung2 },
                SqlSkript = "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN HandauftragsId TEXT"
            });

            // Time is stored as an INTEGER instant plus a TEXT time-zone id; the same pair recurs
            // in Formular and Formularzwischenstand. This change depends only on the root, so its
            // order relative to aenderung2 is not fixed, although it also has a HandauftragsId
            // column.
            AddAenderung(new Datenbankaenderung(aenderung4)
            {
                Bezeichnung = "Neue Tabelle Medium",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Medium (" +
                            "Id INTEGER PRIMARY KEY NOT NULL, " +
                            "Dateipfad TEXT, " +
                            "Mimetype TEXT, " +
                            "Typ TEXT, " +
                            "ZeitstempelInstant INTEGER, " +
                            "ZeitstempelTimeZoneId TEXT, " +
                            "AuftragsId INTEGER, " +
                            "HandauftragsId TEXT, " +
                            "BautagesberichtsId TEXT, " +
                            "LeistungsId INTEGER, " +
                            "Bemerkung TEXT, " +
                            "IstUebertragen INTEGER)"
            });

            // This change is independent of everything but the root. Zeitstempel here is a single
            // INTEGER, not the instant-plus-zone pair used by Medium.
            AddAenderung(new Datenbankaenderung(aenderung5)
            {
                Bezeichnung = "Neue Tabelle Ressourcendatei",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Ressourcendatei (" +
                            "Id INTEGER PRIMARY KEY NOT NULL, " +
                            "Zeitstempel INTEGER, " +
                            "Dateiname TEXT, " +
                            "Dateityp TEXT, "+
                            "Titel TEXT)"
            });

            // SQLite's ALTER TABLE ADD COLUMN adds one column per statement, so each column gets
            // its own ALTER TABLE, joined by semicolons into one script string. The last statement
            // needs no trailing semicolon. Every multi-column change below follows this pattern.
            AddAenderung(new Datenbankaenderung(aenderung6)
            {
                Bezeichnung = "Tabelle Mitarbeiter erweitern um App2Id und FormId",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "ALTER TABLE Mitarbeiter " +
                            "ADD COLUMN App2Id INTEGER;" +
                            "ALTER TABLE Mitarbeiter " +
                            "ADD COLUMN FormId INTEGER"
            });

            // This is a standalone table holding a type text and an INTEGER instant; no other
            // script here names it.
            AddAenderung(new Datenbankaenderung(aenderung7)
            {
                Bezeichnung = "Neue Tabelle Datenabgleich",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Datenabgleich (" +
                            "Id INTEGER PRIMARY KEY NOT NULL, " +
                            "Abgleichtyp TEXT, " +
                            "ZeitstempelInstant INTEGER)"
            });


            // The added columns have no NOT NULL or DEFAULT, so existing Leistung rows read NULL
            // for all three flags. aenderung30 later builds on this change.
            AddAenderung(new Datenbankaenderung(aenderung8)
            {
                Bezeichnung = "Tabelle Leistung erweitern um IstPause, IstUnterschriftsAbnahme und IstFahrzeitRelevant",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "ALTER TABLE Leistung " +
                            "ADD COLUMN IstPause INTEGER;" +
                            "ALTER TABLE Leistung " +
                            "ADD COLUMN IstUnterschriftsAbnahme INTEGER;"+
                            "ALTER TABLE Leistung " +
                            "ADD COLUMN IstFahrzeitRelevant INTEGER"
            });

            // This extends the chain 1 → 2 → 3 → 9. Anything that depends on this change also
            // requires the Handauftrag table and the HandauftragsId column. Status is nullable
            // TEXT, so existing rows get NULL.
            AddAenderung(new Datenbankaenderung(aenderung9)
            {
                Bezeichnung = "Tabelle Zeitbuchung erweitern um Status",
                AbhaengigVon = new List<Guid>() { aenderung3 },
                SqlSkript = "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN Status TEXT"
            });

            // Adds eleven columns in eleven statements: a Uuid plus two position sets, Von and
            // Bis. Each set has REAL latitude and longitude, an INTEGER instant, an INTEGER
            // accuracy and a status. SQLite accepts a NOT NULL column on ADD COLUMN only with a
            // non-NULL default, so every existing row receives 'Undefiniert' in both status
            // columns. The other new columns start as NULL.
            AddAenderung(new Datenbankaenderung(aenderung10)
            {
                Bezeichnung = "Tabelle Zeitbuchung erweitern um Spalten für UUID und Position",
                AbhaengigVon = new List<Guid>() { aenderung9 },
                SqlSkript = "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN Uuid TEXT;"+
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN PosVonBreite REAL;"+
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN PosVonLaenge REAL;"+
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN PosVonZeitstempelInstant INTEGER;"+
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN PosVonGenauigkeit INTEGER;"+
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN PosVonStatus TEXT NOT NULL DEFAULT 'Undefiniert';"+
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN PosBisBreite REAL;"+
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN PosBisLaenge REAL;"+
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN PosBisZeitstempelInstant INTEGER;"+
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN PosBisGenauigkeit INTEGER;"+
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN PosBisStatus TEXT NOT NULL DEFAULT 'Undefiniert'"
            });


            // Dates are kept as TEXT, and only the last-edit time is an INTEGER instant.
            // aenderung19 later extends this table, so it must run first.
            AddAenderung(new Datenbankaenderung(aenderung11)
            {
                Bezeichnung = "Neue Tabelle Urlaubsantrag",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Urlaubsantrag (" +
                            "Id STRING PRIMARY KEY NOT NULL, " +
                            "VonDatum TEXT, " +
                            "BisDatum TEXT, " +
                            "Tagesbewertung TEXT, " +
                            "Antragsdatum TEXT, " +
                            "Antragstatus TEXT, " +
                            "AntragstellerId INTEGER, " +
                            "BemerkungAntragsteller TEXT, " +
                            "BemerkungGenehmiger TEXT, " +
                            "Vertretung TEXT, " +
                            "LetzterBearbeitungszeitpunktInstant INTEGER)"
            });

            // Creates two tables in one script; each Sonderbuchungseigenschaft row points at a
            // Sonderbuchung through SonderbuchungId. aenderung21 drops both tables again, so they
            // exist only between these two changes.
            AddAenderung(new Datenbankaenderung(aenderung12)
            {
                Bezeichnung = "Neue Tabellen Sonderbuchung und Sonderbuchungseigenschaft",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Sonderbuchung (" +
                            "Id INTEGER PRIMARY KEY NOT NULL, " +
                            "MitarbeiterId INTEGER, " +
                            "AuftragId INTEGER, " +
                            "LeistungId INTEGER, " +
                            "HandauftragId TEXT, " +
                            "BautagesberichtId TEXT, " +
                            "ZeitstempelInstant INTEGER NOT NULL, " +
                            "SonderbuchungstypId INTEGER NOT NULL);" +
                            "CREATE TABLE Sonderbuchungseigenschaft (" +
                            "Id INTEGER PRIMARY KEY NOT NULL, " +
                            "SonderbuchungId INTEGER NOT NULL," +
                            "EigenschaftKey TEXT NOT NULL," +
                            "EigenschaftStringValue TEXT)"
            });

            // This change depends on aenderung9, not aenderung10, so its order relative to
            // aenderung10 is not fixed; both only add distinct Zeitbuchung columns. Three of the
            // new columns have no declared type. SQLite accepts this, gives them BLOB affinity and
            // stores values as given, without conversion.
            AddAenderung(new Datenbankaenderung(aenderung13)
            {
                Bezeichnung = "Tabelle Zeitbuchung erweitern um Spalten für Ordnerpfad, Auftrags-, Handauftrags- und Leistungsbezeichnung",
                AbhaengigVon = new List<Guid>() { aenderung9 },
                SqlSkript = "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN Ordnerpfad TEXT;" +
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN Auftragsbezeichnung;" +
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN Handauftragsbezeichnung;" +
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN Leistungsbezeichnung"
            });

            // This is a single nullable TEXT column, so existing Mitarbeiter rows read NULL.
            AddAenderung(new Datenbankaenderung(aenderung14)
            {
                Bezeichnung = "Tabelle Mitarbeiter erweitern um Qualifikation",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "ALTER TABLE Mitarbeiter " +
                            "ADD COLUMN Qualifikation TEXT;"
            });

            // Every column except Id, NutzerId and LetzterBearbeitungszeitpunkt is TEXT, including
            // the all-day flag Ganztaegig. The later Termin table from aenderung43 uses BIT for
            // GanzerTag instead.
            AddAenderung(new Datenbankaenderung(aenderung15)
            {
                Bezeichnung = "Neue Tabelle Kalender",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Kalender (" +
                            "Id STRING PRIMARY KEY NOT NULL, " +
                            "VonDatum TEXT, " +
                            "BisDatum TEXT, " +
                            "DauerTermin TEXT, " +
                            "Betreff TEXT, " +
                            "NutzerId INTEGER, " +
                            "KalenderNutzer TEXT, " +
                            "Ganztaegig TEXT, " +
                            "Wiederholungen TEXT, " +
                            "BeschreibungTermin TEXT, " +
                            "Terminersteller TEXT, " +
                            "Ort TEXT, " +
                            "Erinnerung TEXT, " +
                            "TerminArt TEXT, " +
                            "LetzterBearbeitungszeitpunkt INTEGER)"
            });

            // Each row pairs a Gruppenfuehrer id with a Mitarbeiter id. There is no UNIQUE
            // constraint on the pair, so the same pair can appear more than once.
            AddAenderung(new Datenbankaenderung(aenderung16)
            {
                Bezeichnung = "Neue Tabelle GruppenfuehrerMitarbeiter",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE GruppenfuehrerMitarbeiter (" +
                            "Id INTEGER PRIMARY KEY NOT NULL, " +
                            "GruppenfuehrerId INTEGER NOT NULL, " +
                            "MitarbeiterId INTEGER NOT NULL);"
            });

            // This table has the same three-column shape as GruppenfuehrerMitarbeiter, with
            // ErfasserId taking the place of the Gruppenfuehrer id.
            AddAenderung(new Datenbankaenderung(aenderung17)
            {
                Bezeichnung = "Neue Tabelle LetzteMitarbeiterauswahl",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE LetzteMitarbeiterauswahl (" +
                            "Id INTEGER PRIMARY KEY NOT NULL, " +
                            "ErfasserId INTEGER NOT NULL, " +
                            "MitarbeiterId INTEGER NOT NULL);"
            });

            // Depends on aenderung13, and so transitively on aenderung9, aenderung3, aenderung2
            // and aenderung1. The three new tables use NOT NULL TEXT primary keys, which are not
            // rowid aliases, so every insert must supply Id. The three Zeitbuchung columns are
            // nullable, so existing bookings have no group, team or Erfasser.
            AddAenderung(new Datenbankaenderung(aenderung18)
            {
                Bezeichnung = "Neue Tabellen Zeitbuchungsgruppe, Team; Teambuchung, Erweiterung Zeitbuchung",
                AbhaengigVon = new List<Guid>() { aenderung13 },
                SqlSkript = "CREATE TABLE Zeitbuchungsgruppe (" +
                            "Id TEXT PRIMARY KEY NOT NULL, " +
                            "Datum TEXT NOT NULL, " +
                            "ErfasserId INTEGER NOT NULL);" +
                            "CREATE TABLE Team (" +
                            "Id TEXT PRIMARY KEY NOT NULL, " +
                            "ZeitbuchungsgruppeId TEXT NOT NULL);" +
                            "CREATE TABLE Teambuchung (" +
                            "Id TEXT PRIMARY KEY NOT NULL, " +
                            "TeamId TEXT NOT NULL);" +
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN ErfasserId INTEGER;" +
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN TeambuchungId TEXT;" +
                            "ALTER TABLE Zeitbuchung " +
                            "ADD COLUMN ZeitbuchungsgruppeId TEXT;"
            });

            // The dependency on aenderung11 orders this after Urlaubsantrag is created; ALTER
            // TABLE on a missing table fails.
            AddAenderung(new Datenbankaenderung(aenderung19)
            {
                Bezeichnung = "Tabelle Urlaubsantrag erweitern um GenehmigerVollerName",
                AbhaengigVon = new List<Guid>() { aenderung11 },
                SqlSkript = "ALTER TABLE Urlaubsantrag " +
                            "ADD COLUMN GenehmigerVollerName TEXT;"
            });

            // aenderung6, aenderung14 and this change all alter Mitarbeiter and depend only on the
            // root. Each adds distinct columns, so any order among them yields the same table.
            AddAenderung(new Datenbankaenderung(aenderung20)
            {
                Bezeichnung = "Tabelle Mitarbeiter erweitern um Mitarbeiterkürzel",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "ALTER TABLE Mitarbeiter " +
                            "ADD COLUMN Kuerzel TEXT;"
            });

            // Removes the tables aenderung12 created, together with their data. DROP TABLE without
            // IF EXISTS fails on a missing table, so the dependency on aenderung12 is what lets
            // this script run. Sonderbuchungseigenschaft, which holds SonderbuchungId, is dropped
            // before Sonderbuchung.
            AddAenderung(new Datenbankaenderung(aenderung21)
            {
                Bezeichnung = "Tabellen Sonderbuchung und Sonderbuchungseigenschaft löschen",
                AbhaengigVon = new List<Guid>() { aenderung12 },
                SqlSkript = "DROP TABLE Sonderbuchungseigenschaft;" +
                            "DROP TABLE Sonderbuchung;"
            });

            // This extends Medium from aenderung4. FormularId is TEXT, like the Id of the Formular
            // table, but this change does not depend on aenderung23. Without a foreign key, the
            // column can be added whether or not Formular exists.
            AddAenderung(new Datenbankaenderung(aenderung22)
            {
                Bezeichnung = "Tabelle Medium FormularId und ErfasserId anlegen",
                AbhaengigVon = new List<Guid>() { aenderung4 },
                SqlSkript = "ALTER TABLE Medium " +
                            "ADD COLUMN ErfasserId INTEGER;" +
                            "ALTER TABLE Medium " +
                            "ADD COLUMN FormularId TEXT;"
            });

            // aenderung24, aenderung25 and aenderung31 depend on this change. Time is again split
            // into an instant and a time-zone id, both NOT NULL here.
            AddAenderung(new Datenbankaenderung(aenderung23)
            {
                Bezeichnung = "Neue Tabelle Formular",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Formular (" +
                            "Id TEXT PRIMARY KEY NOT NULL, " +
                            "FormularvorlageId TEXT, " +
                            "Formulartyp INTEGER NOT NULL, " +
                            "ZeitstempelInstant INTEGER NOT NULL, " +
                            "ZeitstempelTimeZoneId TEXT NOT NULL, " +
                            "AuftragsId INTEGER, " +
                            "HandauftragsId TEXT, " +
                            "ErfasserId INTEGER NOT NULL, " +
                            "Adresse TEXT, " +
                            "Projekt TEXT, " +
                            "Leistungsdatum TEXT, " +
                            "Leistungsinfo TEXT, " +
                            "Belegnummer TEXTDateiname TEXT);"
            });

            // Menge and LetzteAenderungInstant are required. Gesamtpreis exists only until
            // aenderung34 rebuilds the table without it. Prices are added by aenderung27 and the
            // discount by aenderung33.
            AddAenderung(new Datenbankaenderung(aenderung24)
            {
                Bezeichnung = "Neue Tabelle Materialbuchung",
                AbhaengigVon = new List<Guid>() { aenderung23 },
                SqlSkript = "CREATE TABLE Materialbuchung (" +
                            "Id TEXT PRIMARY KEY NOT NULL, " +
                            "FormularId TEXT, " +
                            "AuftragsId INTEGER, " +
                            "HandauftragsId TEXT, " +
                            "ErfasserId INTEGER NOT NULL, " +
                            "MaterialId INTEGER, " +
                            "Materialbezeichnung TEXT, " +
                            "Artikelnummer TEXT, " +
                            "EinheitId INTEGER, " +
                            "Einheit TEXT, " +
                            "Menge REAL NOT NULL, " +
                            "Gesamtpreis REAL, " +
                            "LetzteAenderungInstant INTEGER NOT NULL);"
            });

            // Duration and pause are whole minutes in required INTEGER columns, while date and
            // start time are TEXT. aenderung28 later adds two free-text columns.
            AddAenderung(new Datenbankaenderung(aenderung25)
            {
                Bezeichnung = "Neue Tabelle FormularZeitbuchung",
                AbhaengigVon = new List<Guid>() { aenderung23 },
                SqlSkript = "CREATE TABLE FormularZeitbuchung (" +
                            "Id TEXT PRIMARY KEY NOT NULL, " +
                            "FormularId TEXT NOT NULL, " +
                            "Datum TEXT NOT NULL, " +
                            "VonUhrzeit TEXT, " +
                            "DauerMinuten INTEGER NOT NULL, " +
                            "PauseMinuten INTEGER NOT NULL, " +
                            "MitarbeiterVollerName TEXT, " +
                            "MitarbeiterId INTEGER, " +
                            "Personalnr TEXT, " +
                            "Qualifikation TEXT);"
            });

            // This single statement targets Auftrag, a table from the initial schema, so the root
            // is its only prerequisite.
            AddAenderung(new Datenbankaenderung(aenderung26)
            {
                Bezeichnung = "Tabelle Auftrag erweitern um AuftragsbezeichnungNormal",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "ALTER TABLE Auftrag ADD COLUMN AuftragsbezichnungNormal TEXT;"
            });

            // Explicit NULL is SQLite's default for a column anyway, so existing rows read NULL
            // for both prices. aenderung34 copies these two columns, which is why it sits after
            // this change in the chain.
            AddAenderung(new Datenbankaenderung(aenderung27)
            {
                Bezeichnung = "Tabelle Materialbuchung Einkaufspreis und Verkaufspreis anlegen",
                AbhaengigVon = new List<Guid>() { aenderung24 },
                SqlSkript = "ALTER TABLE Materialbuchung " +
                            "ADD COLUMN Einkaufspreis REAL NULL;" +
                            "ALTER TABLE Materialbuchung " +
                            "ADD COLUMN Verkaufspreis REAL NULL;"
            });

            // This builds on aenderung25; both new columns are nullable, so existing rows stay
            // unchanged.
            AddAenderung(new Datenbankaenderung(aenderung28)
            {
                Bezeichnung = "Tabelle FormularZeitbuchung erweitern um Text1 und Text2",
                AbhaengigVon = new List<Guid>() { aenderung25 },
                SqlSkript = "ALTER TABLE FormularZeitbuchung " +
                            "ADD COLUMN Text1 TEXT NULL;" +
                            "ALTER TABLE FormularZeitbuchung " +
                            "ADD COLUMN Text2 TEXT NULL;"
            });

            // Balances and working times mix INTEGER and REAL columns. The BIT type has no INT,
            // TEXT, BLOB or REAL marker in its name, so SQLite gives
            // UrlaubskontoBerechnungInStunden NUMERIC affinity, as it does every BIT column in
            // these scripts.
            AddAenderung(new Datenbankaenderung(aenderung29)
            {
                Bezeichnung = "Neue Tabelle Saldoliste",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Saldoliste (" +
                            "Id INT NOT NULL PRIMARY KEY, " +
                            "RessourceId INTEGER NOT NULL, " +
                            "Ueberstundenkontostand INTEGER NULL, " +
                            "ArbeitszeitAktuellerMonat INTEGER NOT NULL, " +
                            "ArbeitszeitVormonat  INTEGER NOT NULL, " +
                            "Monatssollzeit REAL NULL, " +
                            "UrlaubskontoBerechnungInStunden BIT NULL, " +
                            "Urlaubskontostand REAL NULL, " +
                            "Jahresurlaub REAL NULL, " +
                            "ResturlaubVorjahr REAL NULL, " +
                            "UrlaubGebucht REAL NULL, " +
                            "UrlaubGeplant REAL NULL, " +
                            "Zeitstempel TEXT NULL);"
            });

            // This builds on aenderung8, which added the first Leistung flags. The four new
            // columns are nullable, so existing rows read NULL until they are written.
            AddAenderung(new Datenbankaenderung(aenderung30)
            {
                Bezeichnung = "Tabelle Leistung erweitern um IstStandardpause, IstProduktiv, IstBezahlt, LeistungtypId",
                AbhaengigVon = new List<Guid>() { aenderung8 },
                SqlSkript = "ALTER TABLE Leistung " +
                            "ADD COLUMN IstStandardpause BIT;" +
                            "ALTER TABLE Leistung " +
                            "ADD COLUMN IstProduktiv BIT;" +
                            "ALTER TABLE Leistung " +
                            "ADD COLUMN IstBezahlt BIT;" +
                            "ALTER TABLE Leistung " +
                            "ADD COLUMN LeistungtypId INTEGER;"
            });

            // AUTOINCREMENT, allowed only on an INTEGER PRIMARY KEY, makes SQLite track the
            // highest Id in sqlite_sequence. Ids of deleted rows are therefore never reused.
            AddAenderung(new Datenbankaenderung(aenderung31)
            {
                Bezeichnung = "Neue Tabelle Formularzwischenstand",
                AbhaengigVon = new List<Guid>() { aenderung23 },
                SqlSkript = "CREATE TABLE Formularzwischenstand (" +
                            "Id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, " +
                            "Formularname TEXT NOT NULL, " +
                            "Formulartitel TEXT NOT NULL, " +
                            "ZeitstempelInstant INTEGER NOT NULL, " +
                            "ZeitstempelTimeZoneId TEXT NOT NULL, " +
                            "AuftragsId INTEGER, " +
                            "HandauftragsId TEXT, " +
                            "Auftragsbezeichnung TEXT NOT NULL, " +
                            "Eingabedaten TEXT NOT NULL);"
            });

            // A minimal table: an INTEGER rowid-alias Id and a required text.
            AddAenderung(new Datenbankaenderung(aenderung32)
            {
                Bezeichnung = "Neue Tabelle Textbaustein",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Textbaustein (" +
                            "Id INTEGER NOT NULL PRIMARY KEY," +
                            "Text TEXT NOT NULL);"
            });

            // DEFAULT 0 NOT NULL gives every existing Materialbuchung row a discount of 0.
            // aenderung34 later lifts the NOT NULL, which SQLite cannot do with ALTER TABLE.
            AddAenderung(new Datenbankaenderung(aenderung33)
            {
                Bezeichnung = "Neue Spalte RabattInProzent in Tabelle Materialbuchung",
                AbhaengigVon = new List<Guid>() { aenderung27 },
                SqlSkript = "ALTER TABLE Materialbuchung ADD COLUMN RabattInProzent REAL DEFAULT 0 NOT NULL;"
            });

            // Rebuilds Materialbuchung, because SQLite's ALTER TABLE cannot change a column's
            // nullability. The script renames the table, creates it again with RabattInProzent
            // REAL NULL, copies all rows and drops the renamed copy. foreign_keys is switched off
            // for the rebuild and on again before the drop. The new definition has no Gesamtpreis,
            // so those values are not copied. The copied price and discount columns must already
            // exist, hence the chain 24 → 27 → 33 → 34.
            AddAenderung(new Datenbankaenderung(aenderung34)
            {
                Bezeichnung = "Tabelle Materialbuchung RabattInProzent nullable",
                AbhaengigVon = new List<Guid>() { aenderung33 },
                SqlSkript = "PRAGMA foreign_keys=off;" +
                            "ALTER TABLE Materialbuchung RENAME TO _Materialbuchung_alt;" +
                            "CREATE TABLE Materialbuchung (" +
                            "Id TEXT PRIMARY KEY NOT NULL, " +
                            "FormularId TEXT, " +
                            "AuftragsId INTEGER, " +
                            "HandauftragsId TEXT, " +
                            "ErfasserId INTEGER NOT NULL, " +
                            "MaterialId INTEGER, " +
                            "Materialbezeichnung TEXT, " +
                            "Artikelnummer TEXT, " +
                            "EinheitId INTEGER, " +
                            "Einheit TEXT, " +
                            "Menge REAL NOT NULL, " +
                            "LetzteAenderungInstant INTEGER NOT NULL, " +
                            "Einkaufspreis REAL NULL, " +
                            "Verkaufspreis REAL NULL, " +
                            "RabattInProzent REAL NULL);" +
                            "INSERT INTO Materialbuchung (Id, FormularId, AuftragsId, HandauftragsId, ErfasserId, MaterialId, Materialbezeichnung, " +
                                "Artikelnummer, EinheitId, Einheit, Menge, LetzteAenderungInstant, Einkaufspreis, Verkaufspreis, RabattInProzent) " +
                                "SELECT Id, FormularId, AuftragsId, HandauftragsId, ErfasserId, MaterialId, Materialbezeichnung, Artikelnummer, EinheitId, " +
                                "Einheit, Menge, LetzteAenderungInstant, Einkaufspreis, Verkaufspreis, RabattInProzent " +
                                "FROM _Materialbuchung_alt;" +
                            "PRAGMA foreign_keys = on;" +
                            "DROP TABLE _Materialbuchung_alt;"
            });

            // Time is stored as a TEXT UTC value plus a TEXT zone, not as the INTEGER instant of
            // earlier tables. aenderung38 later adds the Uebertragen flag to this table.
            AddAenderung(new Datenbankaenderung(aenderung35)
            {
                Bezeichnung = "Neue Tabelle Uebernachtungsbuchung",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Uebernachtungsbuchung (" +
                            "Id TEXT PRIMARY KEY NOT NULL, " +
                            "Datum TEXT NOT NULL, " +
                            "RessourceId INTEGER NOT NULL, " +
                            "AuftragId INTEGER, " +
                            "HandauftragsId TEXT, " +
                            "ZeitstempelUtc TEXT NOT NULL, " +
                            "ZeitstempelZone TEXT NOT NULL, " +
                            "UebernachtungsartId INTEGER NOT NULL, " +
                            "Bemerkung TEXT, " +
                            "StatusId INTEGER NOT NULL);"
            });

            // Every column is required; AenderungszeitpunktUtc is declared as Text, which SQLite
            // treats the same as TEXT because type names are case-insensitive.
            AddAenderung(new Datenbankaenderung(aenderung36)
            {
                Bezeichnung = "Neue Tabelle Uebernachtungsart",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Uebernachtungsart (" +
                            "Id INTEGER PRIMARY KEY NOT NULL, " +
                            "Bezeichnung TEXT NOT NULL, " +
                            "AenderungszeitpunktUtc Text NOT NULL, " +
                            "StatusId INTEGER NOT NULL);"
            });

            // This change alters two initial-schema tables in one script, so it depends only on
            // the root. The NOT NULL columns need defaults under SQLite's ADD COLUMN rules.
            // Existing Zeitbuchung rows therefore get AusserHaus 0 and existing Leistung rows get
            // VerpflegungsmehraufwandId 2. GefahreneKilometer stays NULL.
            AddAenderung(new Datenbankaenderung(aenderung37)
            {
                Bezeichnung = "Tabelle Zeitbuchung um AusserHaus und GefahreneKilometer erweitern,Tabelle Leistung um VerpflegungsmehraufwandId erweitern",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "ALTER TABLE Zeitbuchung ADD COLUMN AusserHaus BIT DEFAULT(0) NOT NULL;" +
                            "ALTER TABLE Zeitbuchung ADD COLUMN GefahreneKilometer INTEGER NULL;" +
                            "ALTER TABLE Leistung ADD COLUMN VerpflegungsmehraufwandId INTEGER DEFAULT(2) NOT NULL;"
            });

            // aenderung39 is registered before aenderung38. It is the prerequisite of
            // Materialgruppe, Einheit and MaterialMaterialgruppe.
            AddAenderung(new Datenbankaenderung(aenderung39)
            {
                Bezeichnung = "Neue Tabelle Material",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Material (" +
                                 "Id INTEGER PRIMARY KEY NOT NULL," +
                                 "StandardeinheitId INTEGER NULL," +
                                 "Nummer TEXT NULL," +
                                 "Bezeichnung TEXT NOT NULL," +
                                 "Langtext TEXT NULL," +
                                 "Einkaufspreis REAL NULL," +
                                 "Verkaufspreis REAL NULL," +
                                 "StatusId INTEGER NOT NULL," +
                                 "LetzteAenderungUtc TEXT NOT NULL);"
            });
            // VaterId is nullable and unconstrained, so a group may have no parent. Nothing here
            // checks that it names an existing group.
            AddAenderung(new Datenbankaenderung(aenderung40)
            {
                Bezeichnung = "Neue ´Tabelle Materialgruppe",
                AbhaengigVon = new List<Guid>() { aenderung39 },
                SqlSkript = "CREATE TABLE Materialgruppe (" +
                                 "Id INTEGER PRIMARY KEY NOT NULL," +
                                 "VaterId INTEGER NULL," +
                                 "Bezeichnung TEXT NOT NULL," +
                                 "StatusId INTEGER NOT NULL);"
            });
            // Like Materialgruppe, this depends on aenderung39, though the script names no
            // Material column; the dependency only orders it after Material.
            AddAenderung(new Datenbankaenderung(aenderung41)
            {
                Bezeichnung = "Neue Tabelle Einheit",
                AbhaengigVon = new List<Guid>() { aenderung39 },
                SqlSkript = "CREATE TABLE Einheit (" +
                                    "Id INTEGER PRIMARY KEY NOT NULL," +
                                    "Kuerzel TEXT NOT NULL," +
                                    "StatusId INTEGER NOT NULL);"
            });
            // This is the only change with two prerequisites; each row links a Material id to a
            // Materialgruppe id. aenderung40 already depends on aenderung39, so listing
            // aenderung39 as well adds no further ordering.
            AddAenderung(new Datenbankaenderung(aenderung42)
            {
                Bezeichnung = "Neue Tabelle MaterialMaterialgruppe",
                AbhaengigVon = new List<Guid>() { aenderung39, aenderung40 },
                SqlSkript = "CREATE TABLE MaterialMaterialgruppe (" +
                                          "Id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT ," +
                                          "MaterialId INTEGER NOT NULL," +
                                          "MaterialgruppeId INTEGER NOT NULL);"
            });

            // Registered after aenderung42 although it uses the 38th Guid. Its only prerequisite
            // is aenderung35, which creates Uebernachtungsbuchung. Existing rows get Uebertragen 0
            // from the default.
            AddAenderung(new Datenbankaenderung(aenderung38)
            {
                Bezeichnung = "Tabelle Uebernachtungsbuchung um die Spalte Uebertragung erweitern",
                AbhaengigVon = new List<Guid>() { aenderung35 },
                SqlSkript = "ALTER TABLE Uebernachtungsbuchung ADD COLUMN Uebertragen BIT DEFAULT(0) NOT NULL;"
            });

            // Recurrence is spread over many nullable columns: interval, frequency, end date,
            // count, weekday flags, and day of month or week. Only the time span, GanzerTag,
            // TerminartId and the two update timestamps are required. aenderung44, aenderung45 and
            // aenderung46 depend on this change.
            AddAenderung(new Datenbankaenderung(aenderung43)
            {
                Bezeichnung = "Neue Tabelle Termin",
                AbhaengigVon = new List<Guid>() { aenderung1 },
                SqlSkript = "CREATE TABLE Termin (" +
                                      "Id INTEGER PRIMARY KEY NOT NULL," +
                                      "AuftragsId INTEGER NULL," +
                                      "VonUtc TEXT NOT NULL," +
                                      "BisUtc TEXT NOT NULL," +
                                      "Betreff TEXT NULL," +
                                      "Beschreibung TEXT NULL," +
                                      "Ort TEXT NULL," +
                                      "ErstellerNachname TEXT NULL," +
                                      "ErstellerVorname TEXT NULL," +
                                      "VerantwortlicherId INTEGER NULL," +
                                      "WiederholungsintervallId INTEGER NULL," +
                                      "Wiederholungsfrequenz INTEGER NULL," +
                                      "EndeDatum TEXT NULL," +
                                      "Wiederholungsanzahl INTEGER NULL," +
                                      "WochentagMontag BIT NULL," +
                                      "WochentagDienstag BIT NULL," +
                                      "WochentagMittwoch BIT NULL," +
                                      "WochentagDonnerstag BIT NULL," +
                                      "WochentagFreitag BIT NULL," +
                                      "WochentagSamstag BIT NULL," +
                                      "WochentagSonntag BIT NULL," +
                                      "TagDesMonats INTEGER NULL," +
                                      "TagDerWoche INTEGER NULL," +
                                      "UnterDerWoche BIT NULL," +
                                      "GanzerTag BIT NOT NULL," +
                                      "TerminartId INTEGER NOT NULL," +
                                      "LastUpdateUtc TEXT NOT NULL," +
                                      "Abgleichszeitpunkt TEXT NOT NULL);"
            });

            // The dependency on aenderung43 orders this after Termin. Every column is required,
            // including the colour text FarbeHex.
            AddAenderung(new Datenbankaenderung(aenderung44)
            {
                Bezeichnung = "Neue Tabelle Terminart",
                AbhaengigVon = new List<Guid>() { aenderung43 },
                SqlSkript = "CREATE TABLE Terminart (" +
                                        "Id INTEGER NOT NULL PRIMARY KEY," +
                                        "Bezeichnung TEXT NOT NULL," +
                                        "FarbeHex TEXT NOT NULL," +
                                        "Auslastungsrelevant BIT NOT NULL," +
                                        "StatusId INTEGER NOT NULL);"
            });

            // Registered before aenderung45; both depend only on aenderung43, so their relative
            // order is unconstrained. AUTOINCREMENT keeps Ids of deleted rows from being reused.
            AddAenderung(new Datenbankaenderung(aenderung46)
            {
                Bezeichnung = "Neue Tabelle TerminTombstone",
                AbhaengigVon = new List<Guid>() { aenderung43 },
                SqlSkript = "CREATE TABLE TerminTombstone (" +
                                        "Id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                                        "TombstoneIndex INTEGER NOT NULL," +
                                        "TerminId INTEGER NOT NULL);"
            });

            // This table links Mitarbeiter ids to Termin ids through an AUTOINCREMENT surrogate
            // Id. There is no UNIQUE constraint on the pair.
            AddAenderung(new Datenbankaenderung(aenderung45)
            {
                Bezeichnung = "Neue Tabelle MitarbeiterTermin",
                AbhaengigVon = new List<Guid>() { aenderung43 },
                SqlSkript = "CREATE TABLE MitarbeiterTermin (" +
                                        "Id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                                        "MitarbeiterId INTEGER NOT NULL," +
                                        "TerminId INTEGER NOT NULL);"
            });
        }

        /// <summary>
        /// Keys each change by aend.Id.ToString(), so a prerequisite Guid from AbhaengigVon
        /// resolves to its entry through the same ToString() call. Dictionary.Add throws
        /// ArgumentException on an existing key, so two changes sharing a Guid stop the
        /// constructor. A null aend throws NullReferenceException when its Id is read.
        /// </summary>
        private void AddAenderung(Datenbankaenderung aend)
        {
            this.Datenbankaenderungen.Add(aend.Id.ToString(), aend);
        }
    }
}
