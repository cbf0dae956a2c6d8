/*
 * Builds the display texts for an info screen: company and device ids with the employee name, app
 * version and contact block, device, OS, culture and time zone details, and a license notice.
 * DatenLaden recomputes all of them on construction and whenever DatenNeuLaden is called.
 * SendeLogfilesAsync asks for confirmation and storage permission, writes access and device data
 * into the log, and packs the log files and the SQLite database into a timestamped ZIP in the
 * media directory. It then opens a mail with that ZIP attached. _worker keeps a second run from
 * starting while one is active.
 */
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.App2.Resources;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using NodaTime;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Fentetor.App2.Views;
using Fentetor.App2.Functions;
using Xamarin.Essentials;
namespace Fentetor.App2.ViewModels
{
    public class InfoViewModel : IInfoViewModel
    {
        public string FirmenId { get; set; }
        public string AppkennungMitarbeiter { get; set; }
        public string MitarbeiterName { get; set; }
        public string Zugangsdaten { get; set; }

        public string AppName { get; set; }

        public string AppInfo { get; set; }
        public string AppVersion { get; set; }

        public string InfoGeraet { get; set; }

        public string InfoLizenz { get; set; }

        /// <summary>
        /// Null until the first diagnostic run; afterwards it holds the unwrapped task of the
        /// latest run and is read only by the guard in SendeLogfilesAsync.
        /// </summary>
        private Task _worker;

        private readonly IDatabaseService _database;
        private readonly App _app;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;

        public InfoViewModel(App app, IDatabaseService database, AppKonfig konfig, Logger logger)
        {
            _app = app;
            _database = database;
            _konfig = konfig;
            _logger = logger;
            DatenLaden();
        }

        public void DatenNeuLaden()
        {
            DatenLaden();
        }

        /// <summary>
        /// Each call rebuilds every text from scratch. The properties are plain auto-properties
        /// without change notifications, so a bound view shows new values only when it reads them
        /// again.
        /// </summary>
        private void DatenLaden()
        {
            try
            {
                // If a config read or the employee lookup throws, the exception is discarded and
                // FirmenId, MitarbeiterName and AppkennungMitarbeiter keep their earlier values,
                // null on the first call; the concatenations below then treat null as empty text.
                FirmenId = _konfig.Get<int>(Konfig.FirmenId).ToString();
                var appkennung = _konfig.Get<int>(Konfig.GeraeteId);
                IMitarbeiter Ma = _database.GetMitarbeiterMitApp2Id(appkennung);
                MitarbeiterName = (Ma != null) ? Ma.VollerName : AppResourcesCommon.MitarbeiterUnbekannt;
                // The device id from the configuration doubles as the employee's app id; id 17
                // with no matching employee gives "17 (" followed by the unknown-employee text and
                // ")".
                AppkennungMitarbeiter = $"{appkennung} ({MitarbeiterName})";
            }
            catch (Exception) {}
  
            Zugangsdaten = AppResourcesCommon.InfoFirmenId + FirmenId + Environment.NewLine;
            Zugangsdaten = Zugangsdaten + AppResourcesCommon.InfoAppkennung + AppkennungMitarbeiter + Environment.NewLine;

            Type myType = typeof(InfoViewModel);
            AssemblyName assemblyName = myType.GetTypeInfo().Assembly.GetName();
            // The version comes from the assembly that contains this class and is shown with all
            // four parts, for example 1.2.0.0.
            AppVersion = assemblyName.Version.ToString();

            AppName = AppResources.AppTitel;
            AppInfo = AppResourcesCommon.InfoVersion + AppVersion;
            AppInfo = AppInfo + Environment.NewLine + Environment.NewLine;
            AppInfo = AppInfo + "Musterfirma GmbH" + Environment.NewLine;
            AppInfo = AppInfo + "Musterstraße 1" + Environment.NewLine;
            AppInfo = AppInfo + "D-12345 Musterstadt" + Environment.NewLine;
            AppInfo = AppInfo + "+49-000-00000-0" + Environment.NewLine;
            AppInfo = AppInfo + "support@musterfirma.example";

            IDeviceInfo deviceInfo = CrossDeviceInfo.Current;

            InfoGeraet = "Manufacturer: " + deviceInfo.Manufacturer + Environment.NewLine;
            InfoGeraet = InfoGeraet + "Model: " + deviceInfo.Model + Environment.NewLine;
            InfoGeraet = InfoGeraet + "Platform: " + deviceInfo.Platform.ToString() + Environment.NewLine;
            InfoGeraet = InfoGeraet + "OS Version: " + deviceInfo.Version + Environment.NewLine;
            InfoGeraet = InfoGeraet + "Culture: " + CultureInfo.CurrentCulture.Name + Environment.NewLine;
            // The device's default zone is looked up in NodaTime's TZDB provider, and its string
            // form is the zone id.
            DateTimeZone timezone = DateTimeZoneProviders.Tzdb.GetSystemDefault();
            InfoGeraet = InfoGeraet + "TimeZone: " + timezone;


            InfoLizenz = "This app uses icons copyright (c) 2014, Austin Andrews (http://materialdesignicons.com/), with Reserved Font Name Material Design Icons. Copyright (c) 2014, Google (http://www.google.com/design/) uses the license at https://github.com/google/material-design-icons/blob/master/LICENSE";
        }




        /// <summary>
        /// Returns false without doing anything when a run is still active, the user declines or
        /// storage permission is not granted. Otherwise it returns true once the run has ended,
        /// including when the ZIP failed and the error alert was shown.
        /// </summary>
        public async Task<bool> SendeLogfilesAsync()
        {
            if (_worker != null && !_worker.IsCompleted && !_worker.IsFaulted && !_worker.IsCanceled)
            {
                _logger.Debug(GetType(), "SendeLogfiles: Erstellung läuft schon");
                return false;
            }
            if (!await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResourcesCommon.InfoHinweisDiagnosedatenWirklichVersenden, AppResourcesCommon.ButtonJa, AppResourcesCommon.ButtonNein))
            {
                return false;
            }
            if (await CleanUpFunctions.CheckStoragePermissionAsync(_app, AppResources.DebugdatenSpeichernZugriff) != PermissionStatus.Granted)
            {
                return false;
            }
            // The task is created cold around an async lambda: the outer task ends when the lambda
            // first yields, while its unwrapped proxy covers the whole lambda. Assigning that
            // proxy to _worker before starting lets the guard see the run at once.
            var starter = new Task<Task>(async () =>
            {
                // Writing these texts to the log first puts them inside the ZIP.
                _logger.Info(GetType(), Zugangsdaten);
                _logger.Info(GetType(), InfoGeraet);

                _logger.Debug(GetType(), "SendeLogfiles: Schreibe ZIP");
                try
                {
                    // Die Logfileschreibzugriff muessen während der Diagnose-ZIP-Erstellung gesperrt werden, da ZipFile.CreateFromDirectory(...) sonst einen Fehler wirft wenn die Datei geändert wird
                    var platformLogger = DependencyService.Get<IPlatformLogger>(DependencyFetchTarget.GlobalInstance);
                    var fileaccess = DependencyService.Get<IFileAccess>(DependencyFetchTarget.GlobalInstance);

                    // The ZIP holds every log file and the database file. The -shm and -wal
                    // companions are added only when they exist, because in SQLite's WAL mode
                    // recent changes may still sit in the -wal file.
                    var logfiles = platformLogger.GetLogFilenames().ToList();
                    var dbfile = DependencyService.Get<ISQLite>(DependencyFetchTarget.GlobalInstance).Dateipfad;
                    var shmfile = dbfile + "-shm";
                    var walfile = dbfile + "-wal";
                    IEnumerable<string> filesToZip = logfiles.Append(dbfile);
                    if (fileaccess.FileExists(shmfile))
                    {
                        filesToZip = filesToZip.Append(shmfile);
                    }
                    if (fileaccess.FileExists(walfile))
                    {
                        filesToZip = filesToZip.Append(walfile);
                    }

                    // The media directory is created if needed so the ZIP can be written there.
                    fileaccess.EnsureDirExists(fileaccess.GetMedienverzeichnis());
                    ZonedDateTime n = CommonFunctions.GetNow();
                    
                    // The current time goes into the file name, so successive runs are told apart
                    // by their timestamp.
                    var zipfilename = System.IO.Path.Combine(fileaccess.GetMedienverzeichnis(), "FentetorApp2Diagnose_" + CommonFunctions.TimeForFilename(n) + ".zip");
                    // The log is closed only around SchreibeZip, so the entries written above are
                    // already on disk when the files are packed.
                    _logger.CloseLog();
                    fileaccess.SchreibeZip(filesToZip, zipfilename);
                    _logger.OpenLog();

                    _logger.Debug(GetType(), "SendeLogfiles: Mail öffnen");
                    SendeMail(zipfilename);

                    _logger.Debug(GetType(), "SendeLogfiles Ende");
                }
                catch (Exception ez)
                {
                    // Failures while listing files, zipping or starting the mail are shown with
                    // type and message and not rethrown, so the caller still gets true.
                    await _app.ShowAlert(AppResourcesCommon.PopupFehler, string.Format(AppResourcesCommon.InfoFehlerZip, ez.GetType().Name, ez.Message));
                }
                finally
                {
                    // Reopening here keeps logging running after a failed ZIP, when the OpenLog
                    // after SchreibeZip was skipped.
                    _logger.OpenLog();
                }

            });
            _worker = starter.Unwrap();
            starter.Start();
            // The main thread waits until the zip is written, as before; the rest (alert, finally)
            // is awaited so its exceptions are observed.
            Task.WaitAll(starter);
            await _worker;
            return true;
        }

        /// <summary>
        /// The diagnostic run may not be on the main thread, so composing the mail is posted to it;
        /// the ZIP is attached as application/zip, and the mail body contains its path.
        /// </summary>
        private void SendeMail(string filepath)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                MailFunctions.SendeMail(_app, _logger, false, "support@musterfirma.example", "", "", AppResourcesCommon.LogfileMailBetreff, string.Format(AppResourcesCommon.LogfileMailtext, filepath), filepath, "application/zip");
            });
        }

        public async Task EntwicklerfunktionenAsync()
        {
            // The page gets the view model held by the app instead of a new instance.
            await _app.OeffnePageAsync(new EntwicklerPage(_app.EntwicklerViewModel));
        }

    }
}
