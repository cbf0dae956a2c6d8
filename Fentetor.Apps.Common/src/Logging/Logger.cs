/*
 * Writes JSON log lines through a writer obtained from a platform logger, opening that log on the
 * first client registration and closing it when the last client deregisters. Each severity method
 * funnels into one filter that drops messages above the configured level or while no writer is
 * open. A failed open is reported through the alert handler instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Fentetor.Apps.Common.Logging
{
    public struct LogLine
    {
        public LogLine(ELogLevel loglevel, string logclass, String message)
        {
            Timestamp = DateTime.UtcNow;
            LogLevel = loglevel;
            LogClass = logclass;
            Message = message;
        }

        public DateTime Timestamp { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ELogLevel LogLevel { get; set; }

        public string LogClass { get; set; }
        public string Message { get; set; }
    }

    public class Logger
    {
        /// <summary>
        /// Registered client ids used as a set, since the values are always true; its count decides
        /// when the log is opened and closed.
        /// </summary>
        private readonly Dictionary<string, bool> _benutzer;
        private readonly IAlertHandler _alertHandler;
        private readonly IPlatformLogger _platformLogger;
        private TextWriter _textWriter;
        private readonly JsonSerializerSettings _jsonSettings;

        public ELogLevel LogLevel { get; set; }

        public Logger(IAlertHandler alertHandler, IPlatformLogger platformLogger, string dirName)
        {
            _benutzer = new Dictionary<string, bool>();
            _alertHandler = alertHandler;
            _platformLogger = platformLogger;
            _platformLogger?.SetDirPath(dirName);
            // Local zone handling makes the UTC timestamps of LogLine appear in local time in the
            // JSON output.
            _jsonSettings = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };
            _jsonSettings.Converters.Add(new StringEnumConverter());
        }

        private String EvaluateLogFileName()
        {
            // Uses local time, so a log opened before midnight keeps its name, for example
            // "FentetorApp-20240131.log", until it is reopened.
            return "FentetorApp-" + DateTime.Now.ToString("yyyyMMdd") + ".log";
        }

        public void Error(Type logClass, String message)
        {
            WriteLog(ELogLevel.Error, logClass, message);
        }

        public void Warn(Type logClass, String message)
        {
            WriteLog(ELogLevel.Warn, logClass, message);
        }

        public void Info(Type logClass, String message)
        {
            WriteLog(ELogLevel.Info, logClass, message);
        }

        public void Debug(Type logClass, String message)
        {
            WriteLog(ELogLevel.Debug, logClass, message);
        }

        public void Trace(Type logClass, String message)
        {
            WriteLog(ELogLevel.Trace, logClass, message);
        }

        private void WriteLog(ELogLevel loglevel, Type logclass, String message)
        {
            // Compares enum values: a message passes when its level is numerically at most
            // LogLevel, so raising LogLevel lets more levels through.
            if (loglevel <= LogLevel)
            {
                if (_textWriter != null)
                {
                    var structure = new LogLine(loglevel, logclass.Name, message);
                    // Locking on the writer keeps lines from concurrent callers from interleaving.
                    lock (_textWriter)
                    {
                        _textWriter.WriteLine(JsonConvert.SerializeObject(structure, _jsonSettings));
                    }
                }
            }
        }

        public void RegisterClient(String clientId)
        {
            // Opening before the checks below lets the Debug messages of this call reach the new
            // log.
            if (_benutzer.Count == 0)
            {
                OpenLog();
            }

            if (_benutzer.ContainsKey(clientId))
            {
                Debug(GetType(), "RegisterClient(" + clientId + "), Client schon registriert!");
                return;
            }

            Debug(GetType(), "RegisterClient(" + clientId + ")");
            _benutzer.Add(clientId, true);
        }

        public void DeregisterClient(String clientId)
        {
            // Logged before removal, since removing the last client closes the log and later
            // messages would be dropped.
            Debug(GetType(), "DeregisterClient(" + clientId + ")");
            _benutzer.Remove(clientId);

            // Removing an unknown id changes nothing, but if the set is then empty the log is
            // closed again anyway.
            if (_benutzer.Count == 0)
            {
                CloseLog();
            }
        }

        public void OpenLog()
        {
            // Skipped when a writer is already open, so repeated calls keep the current file.
            if (_platformLogger != null && _textWriter == null)
            {
                try
                {
                    _platformLogger.OpenLog(EvaluateLogFileName());
                    _textWriter = _platformLogger.GetLogWriter();
                    Debug(GetType(), "Logfile geöffnet");
                }
                catch (Exception ex)
                {
                    // On failure the writer stays null, so logging is silently disabled until a
                    // later open succeeds.
                    _alertHandler.ShowAlert("Fehler", String.Format("Logfile '{0}' konnte nicht geöffnet werden! Fehler: {1}", EvaluateLogFileName(), ex.Message));
                }
            }
        }

        public void CloseLog()
        {
            // Written while the writer still exists, so the close is recorded in the file.
            Debug(GetType(), "Schließe Logfile");
            _platformLogger?.CloseLog();
            _textWriter = null;
        }
    }
}
