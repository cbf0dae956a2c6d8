/*
 * Deletes expired local data: log files through the platform logger, media records with their
 * files and ZIP files in the media directory, resource files with their records, and time
 * bookings. Each method reports a count, either logged or returned as text. Ages are given in
 * whole days (dauer), counted back from CommonFunctions.GetNow(). Media and ZIP deletion run only
 * after a blocking storage-permission check, and CheckStoragePermissionAsync can show an alert and
 * request that permission.
 */
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Utils.Extensions;
using NodaTime;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.App2.Resources;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Interfaces;
using System.Collections.Generic;
using System.IO;

namespace Fentetor.App2.Functions
{
    public class CleanUpFunctions
    {
        public static void CleanUpLogs(int dauer, Logger logger)
        {
            // The platform logger decides which files count as expired; only the returned count is
            // used here.
            int anzahl = DependencyService.Get<IPlatformLogger>().DeleteExpiredFiles(dauer);
            logger.Info(typeof(CleanUpFunctions), $"{anzahl} Log-Dateien älter als {dauer} Tage wurden gelöscht.");
        }

        public static void CleanUpMedien(int dauer, bool nurUebertrageneLoeschen, IDatabaseService db, Logger logger)
        {
            // Without storage permission no media file, media record or ZIP file is deleted; only
            // the note is logged.
            if (GetStoragePermission() != PermissionStatus.Granted)
            {
                logger.Info(typeof(CleanUpFunctions), "Keine Zugriffs-Berechtigung für Gerätespeicher");
                return;
            }

            // Cutoff instant: with dauer 30, a medium stamped 31 days before now is selected, and
            // one stamped 29 days before is kept.
            var deadLineDate = CommonFunctions.GetNow().Minus(Duration.FromDays(dauer));

            var resMedien = DeleteMedien(dauer, nurUebertrageneLoeschen, db, deadLineDate);

            var resLogZips = DeleteLogZips(dauer);

            logger.Info(typeof(CleanUpFunctions), $"{resMedien} {resLogZips}");
        }

        private static string DeleteMedien(int dauer, bool nurUebertrageneLoeschen, IMediumRepository db, ZonedDateTime deadLineDate)
        {
            // Compares by instant, so timestamps in different time zones are ordered by the actual
            // point in time.
            var comp = ZonedDateTime.Comparer.Instant;

            var medien = db.GetMedien(m => comp.Compare(m.Zeitstempel, deadLineDate) < 0).ToList();

            var fileAccess = DependencyService.Get<IFileAccess>();

            List<int> zuLoeschende = new List<int>();

            foreach (var m in medien)
            {
                // With nurUebertrageneLoeschen false every expired medium qualifies; with true
                // only those flagged as transferred.
                if (!nurUebertrageneLoeschen || m.IstUebertragen)
                {
                    string dstPath = Path.Combine(fileAccess.GetMedienverzeichnis(), m.Dateipfad);
                    // The id is collected even when the file is already gone, so records without a
                    // file are removed as well.
                    if (fileAccess.FileExists(dstPath))
                    {
                        fileAccess.Delete(dstPath);
                    }
                    zuLoeschende.Add(m.Id);
                }
            }

            // All collected records are removed in one call; the returned count, not medien.Count,
            // goes into the message.
            var anzahl = db.DeleteMedien(zuLoeschende);

            return $"{anzahl} Medien älter als {dauer} Tage wurden gelöscht.";
        }

        private static string DeleteLogZips(int dauer)
        {
            var fileAccess = DependencyService.Get<IFileAccess>();

            if (!fileAccess.DirExists(fileAccess.GetMedienverzeichnis()))
            {
                return "Debug-ZIPs löschen: Medienverzeichnis nicht vorhanden";
            }
            var fileListe = fileAccess.ListFiles(fileAccess.GetMedienverzeichnis(), "*.zip");
            // Only *.zip files in the media directory are passed; which are old enough is decided
            // by DeleteExpiredFiles from dauer, not by the cutoff computed in CleanUpMedien.
            var anzahl = fileAccess.DeleteExpiredFiles(dauer, fileAccess.GetMedienverzeichnis(), fileListe);
            return $"{anzahl} Debug-ZIPs älter als {dauer} Tage wurden gelöscht.";
        }

        public static string LoescheRessourcendateien(IDatabaseService db)
        {
            var fileAccess = DependencyService.Get<IFileAccess>();
            string medienValidDir = fileAccess.GetRessourcenverzeichnis();

            if (!fileAccess.DirExists(medienValidDir))
            {
                return $"{nameof(CleanUpFunctions)}.LoescheRessourcendateien(): Verzeichnis '{medienValidDir}' nicht gefunden.";
            }

            // Records are read into a list first, because their file names are needed before
            // DeleteAllRessourcendateien removes them.
            var ressourcendatei = db.GetRessourcendateien(d => true).ToList();

            foreach(var rd in ressourcendatei)
            {
                fileAccess.Delete(Path.Combine(medienValidDir, rd.Dateiname));
            }

            // The count is the number of records read, independent of how many files existed on
            // disk.
            db.DeleteAllRessourcendateien();
            return $"{ressourcendatei.Count} Ressourcendateien wurden gelöscht.";
        }

        public static void CleanUpZeitbuchungen(int dauer, bool nurUebertrageneLoeschen, IDatabaseService db, Logger logger)
        {
            var deadLineDate = CommonFunctions.GetNow().Minus(Duration.FromDays(dauer));
            var comp = ZonedDateTime.Comparer.Instant;

            // Same cutoff rule as for media, applied to the start time Von, with the transferred
            // filter inside the query.
            var zbs = nurUebertrageneLoeschen 
                ? db.GetZeitbuchungen(z => comp.Compare(z.Von, deadLineDate) < 0 && z.IstUebertragen).ToList()
                : db.GetZeitbuchungen(z => comp.Compare(z.Von, deadLineDate) < 0).ToList();

            var anzahl = db.DeleteZeitbuchungen(zbs.Select(z => z.Id));
            logger.Info(typeof(CleanUpFunctions), $"{anzahl} Zeitbuchungen älter als {dauer} Tage wurden gelöscht.");
        }


        /// <summary>
        /// Blocks the caller until the asynchronous check finishes; it only checks and never asks
        /// the user.
        /// </summary>
        public static PermissionStatus GetStoragePermission()
        {
            var tres = Fentetor.Utils.Extensions.Tasks.RunSync(async () => 
                await DependencyService.Get<IPlatformFunctions>().CheckStatusAsync<Permissions.StorageWrite>());

            return tres;
        }

        public static async Task<PermissionStatus> CheckStoragePermissionAsync(IAlertHandler alh, string nachfragetext)
        {
            PermissionStatus status = await DependencyService.Get<IPlatformFunctions>().CheckStatusAsync<Permissions.StorageWrite>();

            if (status != PermissionStatus.Granted)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    await alh.ShowAlert(AppResourcesCommon.PopupZugriffGeraetespeicher, nachfragetext);
                }

                // The request runs on the main thread, and its result replaces the checked status
                // returned to the caller.
                status = await ThreadingFunctions.RunOnMainThread(async () =>
                    await DependencyService.Get<IPlatformFunctions>().RequestAsync<Permissions.StorageWrite>());
            }

            return status;
        }
    }
}
