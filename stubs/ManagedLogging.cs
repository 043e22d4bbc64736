// Stand-in for ManagedLogging.ManagedLogger, the native debug logger: appends formatted lines to
// <DM2_LOG_DIR>/<application name>.log. The level comes from DM2_LOG_LEVEL (default 1); a line is
// written when its level is at most that. It never calls back into the library.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ManagedLogging
{
    public class ManagedLogger
    {
        private static readonly object fileLock = new object();
        private int logLevel = -1;

        public string Focus { get; set; }
        public ulong JobId { get; set; }
        public string LoggerApplicationName { get; set; } = Process.GetCurrentProcess().ProcessName;
        public int MaxWorkerThreadsForThreadPool { get; set; }
        public int MaxLogFiles { get; private set; }
        public bool IsShared { get; private set; }

        public int GetLogLevel
        {
            get
            {
                if (logLevel < 0)
                {
                    int level;
                    logLevel = int.TryParse(Environment.GetEnvironmentVariable("DM2_LOG_LEVEL"), out level) ? level : 1;
                }
                return logLevel;
            }
        }

        public static string LogFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("DM2_LOG_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "DM2Logs") : dir;
            }
        }

        public void Initialize(string applicationName)
        {
            if (!string.IsNullOrEmpty(applicationName))
                LoggerApplicationName = applicationName;
            Directory.CreateDirectory(LogFolder);
        }

        public void Initialize(string applicationName, int maxLogFiles, int a, int b, bool c, bool d, string e, bool f)
        {
            MaxLogFiles = maxLogFiles;
            Initialize(applicationName);
        }

        public string GetLogFileName()
        {
            return LoggerApplicationName;
        }

        /// <summary>Reads the level again on the next check.</summary>
        public void ResetLogParameters()
        {
            logLevel = -1;
        }

        public void setAccessMethodShared(bool isShared)
        {
            IsShared = isShared;
        }

        public void LogFunction(int level, string function, ulong jobId, string message, params object[] args)
        {
            if (level <= GetLogLevel)
                Write(string.Empty, function, jobId, message, args);
        }

        public void LogModuleFunction(int level, string user, string function, ulong jobId, string message, params object[] args)
        {
            if (level <= GetLogLevel)
                Write(user, function, jobId, message, args);
        }

        public void LogModuleFunction(string user, string function, ulong jobId, string message, params object[] args)
        {
            Write(user, function, jobId, message, args);
        }

        private void Write(string user, string function, ulong jobId, string message, object[] args)
        {
            string text = args == null || args.Length == 0 ? message : string.Format(message, args);
            string line = string.Format("{0,-6} {1,-5} {2:MM/dd HH:mm:ss.fff} {3,-8} {4} {5} {6} {7}",
                Environment.ProcessId, Environment.CurrentManagedThreadId, DateTime.Now,
                jobId == 0 ? JobId : jobId, Focus, user, function, text);
            string file = Path.Combine(LogFolder, LoggerApplicationName + ".log");
            lock (fileLock)
            {
                Directory.CreateDirectory(LogFolder);
                File.AppendAllText(file, line + Environment.NewLine);
            }
        }
    }
}
