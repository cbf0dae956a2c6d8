/*
 * Log storage contract: it sets and reads the log directory, supplies a TextWriter, and opens or
 * closes a named log. It can also list and read log files and delete expired ones by a tage count.
 */
using System.IO;

namespace Fentetor.Apps.Common.Interfaces
{
    public interface IPlatformLogger
    {
        void SetDirPath(string dirName);

        string GetDirPath();

        TextWriter GetLogWriter();

        int DeleteExpiredFiles(int tage);

        string GetLogContent(string logfilename);

        string[] GetLogFilenames();
        void OpenLog(string filename);
        void CloseLog();
    }
}
