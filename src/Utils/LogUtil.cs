using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using DM2WebLib.DM2Cache;

namespace DM2WebLib.Utils
{
    /// <summary>
    /// Keeps one logger per application name, so one process can log under several application
    /// types.
    /// </summary>
    public class LogUtil
    {
        /// <summary>
        /// Levels for DebugLvl: a line is written when its level is at most the logger's level.
        /// </summary>
        public static class LogLvl
        {
            public const int Error = 1;
            public const int Info = 2;
            public const int Verbose = 5;
        }

        private static Dictionary<string, EvDebugDM2Wrapper> loggers = new Dictionary<string, EvDebugDM2Wrapper>();
        private static readonly ReaderWriterLockSlim lockObj = new ReaderWriterLockSlim();
        private static string defaultApplicationName = string.Empty;

        private static bool HasLogger(string appName)
        {
            lockObj.EnterReadLock();
            try { return loggers.ContainsKey(appName); }
            finally { lockObj.ExitReadLock(); }
        }

        private static EvDebugDM2Wrapper ReadLogger(string appName)
        {
            lockObj.EnterReadLock();
            try { return loggers[appName]; }
            finally { lockObj.ExitReadLock(); }
        }

        // Initializing the LogHelper for a unique AppType
        // In Single Binary it is possible to have multiple AppTypes
        public static void Initialize(string appName, string instanceName, bool isDefaultAppName)
        {
            Initialize(appName, instanceName, isDefaultAppName, 0);
        }

        // Initializing the LogHelper for a unique AppType
        // In Single Binary it is possible to have multiple AppTypes
        public static void Initialize(string appName, string instanceName, bool isDefaultAppName, UInt64 oJobId)
        {
            // A null or empty name falls back to the configured application name.
            if (string.IsNullOrEmpty(appName))
            {
                appName = dmConf.getApplicationName();
            }

            // Double-checked creation: the first check is made under the read lock, and the second,
            // under the write lock, stops two threads from both adding the same name, which would
            // make Dictionary.Add throw.
            if (!HasLogger(appName))
            {
                using (ReadWriterLockMgr reWrLock = new ReadWriterLockMgr(lockObj))
                {
                    reWrLock.WriteLock();
                    if (!loggers.ContainsKey(appName))
                    {
                        if (string.IsNullOrWhiteSpace(instanceName))
                        {
                            instanceName = dmConf.getFocus();
                        }

                        EvDebugDM2Wrapper logger = new EvDebugDM2Wrapper(instanceName, appName);
                        logger.ModuleName = appName;

                        // A job id of 0 means no job, so it is left unset on the logger.
                        if (oJobId > 0)
                        {
                            logger.setJobId(oJobId);
                        }

                        loggers.Add(appName, logger);

                        // Only the first successful initialisation of a name can make it the
                        // default. A later call for an already-registered name changes nothing,
                        // including the default.
                        if (isDefaultAppName)
                        {
                            defaultApplicationName = appName;
                        }
                    }
                }
            }
        }

        //
        // Returns logger instance based on appName. If appName is not initialized, initializes it
        //
        public static EvDebugDM2Wrapper getLogger(string appName)
        {
            // Resolution order: the given name, then the default name, then the configured
            // application name.
            if (string.IsNullOrEmpty(appName))
            {
                if (!string.IsNullOrWhiteSpace(defaultApplicationName))
                {
                    appName = defaultApplicationName;
                }
                else
                {
                    appName = dmConf.getApplicationName();
                }
            }

            // An unknown name is registered on first use with the configured instance and is never
            // made the default.
            if (!HasLogger(appName))
            {
                //Not Common Invokation. this would happen in case of GUI Service
                Initialize(appName, string.Empty, false);
            }

            return ReadLogger(appName);
        }

        //
        // Returns the default logger instance or first instance
        //
        public static EvDebugDM2Wrapper getLogger()
        {
            return getLogger(null);
        }

        /// <summary>
        /// The default logger as the caller's wrapper type.
        /// </summary>
        public static T getLogger<T>() where T : EvDebugDM2Wrapper
        {
            return (T)getLogger();
        }

        public static EvDebugDM2Wrapper getCurrentProcessLogger()
        {
            return getLogger(Process.GetCurrentProcess().ProcessName);
        }

        public static void LogTimeTaken(string function, DateTime begin, DateTime end, string customMessage)
        {
            LogTimeTaken(function, begin, end, 3, customMessage);
        }

        public static void LogTimeTaken(string function, DateTime begin, DateTime end, int useLevel, string customMessage)
        {
            // A level of 0 or below is raised to 3. The message shows the custom text first, then
            // the elapsed milliseconds.
            getLogger().DebugLvl(function,
               useLevel <= 0 ? 3 : useLevel,
                "{1}. Total time taken:[{0}]ms", (end - begin).TotalMilliseconds,
                customMessage);
        }

        /// <summary>
        /// Generic log utility to log object as json in the logs
        /// </summary>
        /// <param name="context">Caller context</param>
        /// <param name="prefix">Message which will be logged as prefix to the json string</param>
        /// <param name="obj">Object which need to be logged in JSON format</param>
        /// <param name="jobid">JobId of the job</param>
        /// <param name="level">Logging Level</param>
        public static void LogXMLObject(string context, string prefix, Object obj, UInt64 jobid = 0, int level = 5)
        {
            // The level check comes first so the object is not serialized when nothing would be
            // written.
            if (getLogger().Logger.GetLogLevel >= level &&
                obj != null)
            {
                getLogger().DebugLvl(context, level, jobid, "{0}: {1}", prefix, XMLHelper.encode(obj));
            }
        }
    }
}
