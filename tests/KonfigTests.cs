/*
 * Checks AppKonfig against a real SQLite file: the defaults it reports before anything is stored,
 * the round trip through Speichern and Laden, type checks on keys, parsing of text values in
 * TrySet, and the access-data check of EinstellungenHelper. xUnit builds a new instance for each
 * test, so each test gets its own database file, which Dispose closes and deletes.
 */
using System;
using System.IO;
using Fentetor.App2;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.Apps.Common.Logging;
using Fentetor.DatabaseLayer.SQLite;
using SQLite;
using Xunit;

namespace Fentetor.Tests
{
    /// <summary>The settings rules the jobs rest on: AppKonfig over the database.</summary>
    public class KonfigTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format gives 32 hex digits without hyphens, so no two instances share a
        /// file.
        /// </summary>
        private readonly string _pfad = Path.Combine(Path.GetTempPath(), $"fentetor-{Guid.NewGuid():N}.db3");
        private readonly Database _db;
        private readonly Logger _logger = new Logger(null, null, "logs");

        public KonfigTests() => _db = new Database(new SQLiteConnection(_pfad), _logger);

        public void Dispose()
        {
            // Closed before the delete, so the file is no longer held open by the connection.
            _db.Dispose();
            File.Delete(_pfad);
        }

        [Fact]
        public void VorgabenUndGespeicherteWerte()
        {
            var konfig = new AppKonfig(_db, _logger);
            // A fresh instance reports the defaults without any call to Laden.
            Assert.True(konfig.Get(Konfig.AbgleichAppstart));
            Assert.Equal(180, konfig.Get(Konfig.AbgleichAppstartMinuten));
            Assert.False(konfig.Get(AppKonfig.FeatureFormular));

            konfig.Set(AppKonfig.ZeitdatenTage, 3);
            konfig.Set(AppKonfig.FeatureFormular, true);
            konfig.Speichern(_db);

            // A second instance sees the stored values only after Laden.
            var geladen = new AppKonfig(_db, _logger);
            geladen.Laden();
            Assert.Equal(3, geladen.Get(AppKonfig.ZeitdatenTage));
            Assert.True(geladen.Get(AppKonfig.FeatureFormular));
            // A key of the same name but of type int throws, so a value is bound to its setting's
            // type, not only to its name.
            Assert.Throws<InvalidCastException>(() => geladen.Get(new Fentetor.BusinessLayer.Data.TypedKey<int>(nameof(AppKonfig.FeatureFormular))));

            // A value back at its default is removed from the database and read as the default.
            geladen.Set(AppKonfig.ZeitdatenTage, 10);
            geladen.Speichern(_db);
            // Rows are matched by KeyId, which holds the setting's name.
            Assert.DoesNotContain(_db.GetKonfigurationen(), k => k.KeyId == nameof(AppKonfig.ZeitdatenTage));
        }

        [Fact]
        public void WertVomServerNurMitPassendemTyp()
        {
            var konfig = new AppKonfig(_db, _logger);
            Assert.True(konfig.TrySet(nameof(AppKonfig.FeatureFoto), "true"));
            Assert.True(konfig.Get(AppKonfig.FeatureFoto));
            Assert.True(konfig.TrySet(nameof(AppKonfig.ZeitdatenTage), "5"));
            Assert.Equal(5, konfig.Get(AppKonfig.ZeitdatenTage));

            // Text that does not parse to the setting's type, and an unknown name, return false
            // and leave the earlier values as they were.
            Assert.False(konfig.TrySet(nameof(AppKonfig.ZeitdatenTage), "fünf"));
            Assert.False(konfig.TrySet(nameof(AppKonfig.FeatureFoto), "ja"));
            Assert.False(konfig.TrySet("Unbekannt", "1"));
            Assert.Equal(5, konfig.Get(AppKonfig.ZeitdatenTage));
            Assert.True(konfig.Get(AppKonfig.FeatureFoto));
        }

        [Fact]
        public void ZugangsdatenVollstaendigNurMitAllenDrei()
        {
            var konfig = new AppKonfig(_db, _logger);
            Assert.False(EinstellungenHelper.HatZugangsdaten(konfig));
            konfig.Set(Konfig.FirmenId, 4711);
            konfig.Set(Konfig.GeraeteId, 101);
            // FirmenId and GeraeteId alone are not enough; the check passes only once Kennwort is
            // set as well.
            Assert.False(EinstellungenHelper.HatZugangsdaten(konfig));
            konfig.Set(Konfig.Kennwort, "verschluesselt");
            Assert.True(EinstellungenHelper.HatZugangsdaten(konfig));
        }
    }
}
