/*
 * Each test gets its own database file in the temp folder: the constructor opens it and Dispose
 * removes it again. xUnit builds a new instance of the class for every test, so no test sees
 * another's rows. The tests cover three areas. The first is schema creation and the bookkeeping of
 * applied schema changes. The second is storing the master data from the stammdaten.json fixture
 * and reading them back, including the rollback of a failed store. The third is teams with their
 * team bookings.
 */
using System;
using System.IO;
using System.Linq;
using Fentetor.Apps.Common.Logging;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Fentetor.BusinessLayer.WebServiceAccess.Requests;
using Fentetor.DatabaseLayer.SQLite;
using Fentetor.DatabaseLayer.SQLite.DBSchema;
using Newtonsoft.Json.Linq;
using NodaTime;
using SQLite;
using Xunit;

namespace Fentetor.Tests
{
    /// <summary>The database layer on a file in a temp folder.</summary>
    public class DatenbankTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name ("N" format, no hyphens) keeps instances and parallel runs on
        /// separate files.
        /// </summary>
        private readonly string _pfad = Path.Combine(Path.GetTempPath(), $"fentetor-{Guid.NewGuid():N}.db3");
        private readonly SQLiteConnection _verbindung;
        private readonly Database _db;
        /// <summary>
        /// The Guid under which one applied schema change is recorded. The first test deletes that
        /// record to make SchemaUpdate apply the change again.
        /// </summary>
        private const string Aenderung45 = "c0179dbf-0cb1-4f92-bfc7-1c41705384b8";

        public DatenbankTests()
        {
            _verbindung = new SQLiteConnection(_pfad);
            _db = new Database(_verbindung, new Logger(null, null, "logs"));
        }

        public void Dispose()
        {
            // The database is disposed before its file is deleted.
            _db.Dispose();
            File.Delete(_pfad);
        }

        /// <summary>The master data as the server replacement serves them, decoded by the app's request.</summary>
        internal static StammdatenWebServiceRequest Stammdaten()
        {
            var datei = Path.Combine(AppContext.BaseDirectory, "stammdaten.json");
            // The fixture keeps every master data section as a property of the one "stammdaten"
            // object.
            var stammdaten = (JObject)JObject.Parse(File.ReadAllText(datei))["stammdaten"];
            var request = new StammdatenWebServiceRequest();
            // Each property becomes an object of its own inside a JArray, e.g. {"a":1,"b":2} turns
            // into [{"a":1},{"b":2}]. That array is the text given to DecodeJsonResponse.
            request.DecodeJsonResponse(new JArray(stammdaten.Properties().Select(p => new JObject(new JProperty(p.Name, p.Value)))).ToString());
            return request;
        }

        [Fact]
        public void NeueDatenbankHatTabellenUndSchemastand()
        {
            Assert.True(_db.PruefeKonsistenz());
            _db.SchemaUpdate();
            // A fresh database has no ReportAnDispo sync entry.
            Assert.Null(_db.GetDatenabgleich(Abgleichtyp.ReportAnDispo));

            // An update not yet applied (the table MitarbeiterTermin) is applied and recorded.
            _verbindung.Execute("DROP TABLE MitarbeiterTermin");
            // Removing both the table and its record makes the change count as not yet applied.
            _verbindung.Execute("DELETE FROM AngewendeteDatenbankaenderung WHERE Guid = ?", Aenderung45);
            _db.SchemaUpdate();
            Assert.NotEmpty(_verbindung.GetTableInfo("MitarbeiterTermin"));
            // Re-applying the change also leaves a ReportAnDispo sync entry.
            Assert.NotNull(_db.GetDatenabgleich(Abgleichtyp.ReportAnDispo));

            // A record with a Guid the code does not know makes SchemaUpdate throw instead of
            // going on.
            _verbindung.Execute("INSERT INTO AngewendeteDatenbankaenderung (Guid) VALUES (?)", Guid.NewGuid().ToString());
            Assert.Throws<UnknownSchemaUpdateException>(() => _db.SchemaUpdate());
        }

        [Fact]
        public void StammdatenUndTerminlisteWerdenGelesenWieGespeichert()
        {
            var s = Stammdaten();
            // Work plans without services: an empty list and none at all.
            s.Arbeitsplaene.ElementAt(1).LeistungsIds = null;
            s.Arbeitsplaene.ElementAt(2).LeistungsIds = new int[0];
            _db.StoreMitarbeiterMitGruppenfuehrern(s.Mitarbeiter, s.GruppenfuehrerMitarbeiter);
            _db.StoreAuftragsdaten(s.Auftragsordner, s.Auftraege, s.Arbeitsplaene, s.Leistungen, s.Fehlzeiten, s.Saldolisten);
            _db.StoreTerminliste(s.Terminliste);

            var auftrag = s.Auftraege.First();
            Assert.Equal(auftrag.Bezeichnung, _db.GetAuftragById(new AuftragId(auftrag.Id)).Bezeichnung);
            Assert.Equal(s.Auftraege.Count, _db.GetAlleAuftraege().Count());
            // The fixture's plan for order 1001 lists services 1 to 4.
            Assert.Equal(new[] { 1, 2, 3, 4 }, _db.GetArbeitsplanFuerAuftrag(new AuftragId(1001)).GetLeistungsIds());
            // Both a null list and an empty one read back as an empty list.
            Assert.Empty(_db.GetArbeitsplanFuerAuftrag(new AuftragId(1002)).GetLeistungsIds());
            Assert.Empty(_db.GetArbeitsplanFuerAuftrag(new AuftragId(1003)).GetLeistungsIds());
            Assert.NotNull(_db.GetSaldolisteFuerMitarbeiter(new RessourceId(s.Saldolisten.First().RessourceId)));
            var termine = _db.GetAlleTermineFuerMitarbeiter(new[] { new RessourceId(1) }).ToList();
            Assert.Contains(termine, t => t.Betreff == s.Terminliste.First().Betreff && t.Ressources.Contains(5));

            // A balance whose time stamp is not in ISO form fails the whole store: the data stay, and the next store runs.
            s.Saldolisten.First().ZeitstempelUtc = "13.12.2026 08:00";
            // The empty Auftraege array would clear the orders. StoreAuftragsdaten stores the
            // balances after the orders, though, and CreateDbSaldoliste throws there, so the one
            // transaction is rolled back and the order count below is unchanged.
            Assert.Throws<NodaTime.Text.UnparsableValueException>(() => _db.StoreAuftragsdaten(null, new AuftraegeWebServiceItem[0], null, null, null, s.Saldolisten));
            Assert.Equal(s.Auftraege.Count, _db.GetAlleAuftraege().Count());
            // After the rollback the connection is no longer in a transaction, so a new store
            // succeeds.
            _db.StoreMitarbeiterMitGruppenfuehrern(s.Mitarbeiter, s.GruppenfuehrerMitarbeiter);
        }

        [Fact]
        public void TeamMitMitgliedernUndBuchungen()
        {
            var s = Stammdaten();
            _db.StoreMitarbeiterMitGruppenfuehrern(s.Mitarbeiter, s.GruppenfuehrerMitarbeiter);
            var gruppe = _db.CreateZeitbuchungsgruppe(new RessourceId(1), new LocalDate(2026, 12, 14));
            _db.StoreZeitbuchungsgruppe(gruppe);
            // Employees 2 and 3 form the team of employee 1's group on 14 December.
            var team = _db.CreateTeam(gruppe.Id, new[] { new RessourceId(2), new RessourceId(3) });
            _db.StoreTeam(team);
            var teambuchung = _db.CreateTeambuchung(team);
            var von = new LocalDateTime(2026, 12, 14, 7, 0).InZoneLeniently(DateTimeZoneProviders.Tzdb["Europe/Berlin"]);
            // One booking per member, each starting at 07:00 Berlin time on order 1001.
            teambuchung.Zeitbuchungen = new[] { 2, 3 }.Select(ma => _db.CreateZeitbuchung(Guid.NewGuid(), new AuftragId(1001), null, new LeistungId(1),
                new RessourceId(1), new RessourceId(ma), "", "", "", "", "", teambuchung.Id, gruppe.Id, von, null, null, null, false, false,
                EZeitbuchungStatus.Offen, false, null)).ToList();
            _db.StoreTeambuchung(teambuchung);

            var gelesen = _db.GetTeam(team.Id);
            // Members and bookings may come back in any order, hence the sorting.
            Assert.Equal(new[] { 2, 3 }, gelesen.Teammitglieder.Select(m => m.Id).OrderBy(i => i));
            var gelesenBuchung = Assert.Single(gelesen.Teambuchungen);
            Assert.Equal(new[] { 2, 3 }, gelesenBuchung.Zeitbuchungen.Select(z => z.MitarbeiterId.Value).OrderBy(i => i));
        }
    }
}
