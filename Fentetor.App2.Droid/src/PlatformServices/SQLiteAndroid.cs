/*
 * Opens or creates the app's SQLite file in the personal folder and wraps the connection in the
 * database layer's Database service.
 */
using System;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Logging;
using Fentetor.DatabaseLayer.Common.Interfaces;
using SQLite;
using Database = Fentetor.DatabaseLayer.SQLite.Database;
using File = System.IO.File;

namespace Fentetor.App2.Droid.PlatformServices
{
    class SQLiteAndroid : ISQLite
    {
        public string Dateipfad { get; set; }
                
        private SQLiteConnection Connect()
        {
            var externalPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            System.IO.Directory.CreateDirectory(externalPath);

            // The path is rebuilt on every Connect, so any value assigned to Dateipfad beforehand
            // is overwritten.
            Dateipfad = System.IO.Path.Combine(externalPath, "FentetorApp2.db3");

            // FullMutex opens the connection in serialized mode so it can be shared across
            // threads; Create makes the file if it is missing.
            var db = new SQLiteConnection(Dateipfad, SQLiteOpenFlags.FullMutex | 
                                                     SQLiteOpenFlags.Create | 
                                                     SQLiteOpenFlags.ReadWrite);

            // Waits up to five seconds on a locked database before failing with a busy error.
            db.BusyTimeout = TimeSpan.FromSeconds(5);

            // Copies the write-ahead log into the main file and truncates the log at every open;
            // the returned value is not used.
            db.ExecuteScalar<string>("PRAGMA wal_checkpoint(TRUNCATE);");

            return db;
        }

        public IDatabaseService OpenDatabase(Logger logger)
        {
            // Every call opens a new connection; it is not cached.
            var connection = Connect();
            var database = new Database(connection, logger);
            return database;
        }
    }
}
