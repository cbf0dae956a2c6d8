/*
 * Manages log files in the app's personal data folder and cleans up older files left in a folder
 * on external storage. SetDirPath must run first, because every other member builds its paths from
 * the two folders it sets. OpenLog creates or appends to a log file and keeps one writer open
 * until CloseLog.
 */
using Android.OS;
using Fentetor.Apps.Common.Interfaces;
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace Fentetor.Apps.Common.Droid.PlatformServices
{
    public class LoggerAndroid : IPlatformLogger
    {
        #region Fields

        private TextWriter _logWriter;
        private string _dirPath;
        private string _oldDirPath;

        #endregion Fields

        #region Methods

        public void SetDirPath(string dirName)
        {
            // The external-storage folder is only read for listing and deleting old .log and .zip
            // files; new logs go to the personal folder.
            _oldDirPath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, dirName);
            var dataDirPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            _dirPath = Path.Combine(dataDirPath, dirName);
        }

        public string GetDirPath()
        {
            return _dirPath;
        }

        public TextWriter GetLogWriter()
        {
            return _logWriter;
        }

        public string[] GetOldLogFilenames()
        {
            return Directory.GetFiles(_oldDirPath, "*.log");
        }

        public string[] GetLogFilenames()
        {
            return Directory.GetFiles(_dirPath, "*.log");
        }

        private string[] GetDebugFilenames()
        {
            return Directory.GetFiles(_oldDirPath, "*.zip");
        }

        public int DeleteExpiredFiles(int dauer)
        {
            var fileAccess = DependencyService.Get<IFileAccess>();
            var anzahl = 0;

            // Each pass has its own catch, so a missing folder or a failed deletion in one pass
            // does not stop the others; the result is the sum of the counts from the passes that
            // succeed.
            try
            {
                var allDebugFiles = GetOldLogFilenames();
                anzahl = fileAccess.DeleteExpiredFiles(dauer, _oldDirPath, allDebugFiles);
            }
            catch (Exception) { }

            try
            {
                var allLogFiles = GetLogFilenames();
                anzahl += fileAccess.DeleteExpiredFiles(dauer, _dirPath, allLogFiles);
            }
            catch (Exception) { }

            try
            {
                var allOldDebugFiles = GetDebugFilenames();
                anzahl += fileAccess.DeleteExpiredFiles(dauer, _oldDirPath, allOldDebugFiles);
            }
            catch (Exception) { }

            return anzahl;
        }

        public string GetLogContent(string logfilename)
        {
            return File.OpenText(Path.Combine(_dirPath, logfilename)).ReadToEnd();
        }

        public void CloseLog()
        {
            // Clearing the field lets the next OpenLog open a writer again.
            _logWriter?.Close();
            _logWriter = null;
        }

        public void OpenLog(string logfilename)
        {
            string path = Path.Combine(_dirPath, logfilename);

            if (!Directory.Exists(_dirPath))
            {
                Directory.CreateDirectory(_dirPath);
            }

            // A missing file gets a new writer; an existing file is opened for appending only when
            // no writer is open, and otherwise the current writer is kept.
            if (!File.Exists(path))
            {
                _logWriter = new StreamWriter(File.Create(path));
            }
            else
            {
                if (_logWriter == null)
                {
                    _logWriter = new StreamWriter(File.Open(path, FileMode.Append));
                }
            }
        }

        #endregion Methods
    }
}
