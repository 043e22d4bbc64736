using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Threading;
using ManagedLogging;

namespace DM2WebLib
{
    public class AuditLogger
    {
        public string ModuleName
        {
            get
            {
                if (_moduleName == null)
                    _moduleName = "";
                return _moduleName;
            }
            set
            {
                _moduleName = value;
            }
        }

        public int GetLogLevel()
        {
            return _logger.GetLogLevel;
        }

        public bool IsVerbose
        {
            get
            {
                return GetLogLevel() >= 5;
            }
        }
        public bool IsLOG_10
        {
            get
            {
                return GetLogLevel() >= 10;
            }
        }        

        public bool IsLOG_WCF_DIAGNOSTIC
        {
            get
            {
                return GetLogLevel() >= 20;
            }
        }

        private const string DEFAULTSTRING = "###";
        private readonly ManagedLogger _logger = null;
        static AuditLogger _staticObj = null;
        private string _moduleName = null;
		/// <summary>
		/// The field is unsigned, so the &lt; 0 check in the getter never matches.
		/// </summary>
		private ulong _oJobId = 0;
        public ulong oJobId
        {
            get
            {
                // This is trying to take into account the older code that had
                // negative jobIds.  REally the default val of _oJobId should be
                // 0 and if someone wants it to be zero, it should be 0
                if (_oJobId < 0)
                    _oJobId = 0;

                // A zero job id means unset; the value from ThreadSpecific for the current thread
                // is used instead.
                if (_oJobId == 0)
                    return ThreadSpecific.JobId;
                return _oJobId;
            }
            set
            {
                _oJobId = value;
            }
        }
        private static CultureInfo _oCulture = null;
        private const string USERNAMEFORMAT = "username=[{0}]";
        private const string OPERATIONNAMEFORMAT = "operation=[{0}]";

        /// <summary>
        /// Initializes a new instance of the <see cref="AuditLogger"/> class.
        /// </summary>
        /// <param name="instance">Instance.</param>
        /// <param name="applicationName">Application name.</param>
        private AuditLogger(string instance, string applicationName)
        {
            if (_logger == null)
                _logger = new ManagedLogger();
            _logger.Focus = instance;
            // Setup errors are swallowed, so the logger can exist without being initialized.
            try
            {
                _logger.Initialize(applicationName == null || applicationName.Length == 0 ?
                    _logger.LoggerApplicationName : applicationName,
                    dmConf.GetMaxLogFileForEdgeMonitor(),
                    10, 64, true, true, "", true);
            }
            catch (System.SystemException)
            {

            }
        }

        /// <summary>
        /// This constructor creates a logger from a statically scoped object.
        /// If the current file is deleted, this will create the new file.
        /// </summary>
        public AuditLogger()
        {
            _logger = getLogger()._logger;
        }

        public void setJobId(ulong oJobId)
        {
            _logger.JobId = oJobId;
            _oJobId = oJobId;
        }

        public void setAccessMethodShared(bool isShared)
        {
            _logger.setAccessMethodShared(isShared);
        }
        /// <summary>
        /// Gets the AuditLogger
        /// </summary>        
        public static AuditLogger getLogger()
        {
            string applicationName;

            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;

            // The first culture seen decides whether a suffix is used at all, but the suffix
            // always comes from the current thread's culture.
            if (_oCulture == null)
            {
                _oCulture = cultureInfo;
            }

            // Default US culture name is 'en-US', do nothing in this case
            if (_oCulture.Name != "en-US")
            {
                applicationName = "WebAuditServer" + "_" + cultureInfo.Name;
            }
            else
            {
                applicationName = "WebAuditServer";
            }

            if (_staticObj == null)
            {
                _staticObj = new AuditLogger(dmConf.getFocus(), applicationName);
            }

            if (!_staticObj._logger.GetLogFileName().Equals(applicationName, System.StringComparison.CurrentCultureIgnoreCase))
            {
                _staticObj = new AuditLogger(dmConf.getFocus(), applicationName);
            }

            return _staticObj;
        }


        public void ResetLogParameters()
        {
            if (_logger != null)
            {
                _logger.ResetLogParameters();

            }
        }

        /// <summary>
        /// Issues a debug statement.
        /// </summary>
        /// <param name="umessage">Message.</param>
        /// <param name="argList">Argument list.</param>
        public void debug(string umessage, params object[] argList)
        {
            _logger.LogModuleFunction(GetLoggedinUser(), DEFAULTSTRING,
                 oJobId, umessage, argList);
        }

        /// <summary>
        /// Debug Job
        /// </summary>
        /// <param name="function"></param>
        /// <param name="jobID"></param>
        /// <param name="umessage"></param>
        /// <param name="argList"></param>
        public void DebugJob(string function, ulong jobID, string umessage, params object[] argList)
        {
            _logger.LogModuleFunction(2, GetLoggedinUser(), function,
                 jobID, umessage, argList);
        }

        public void DebugJob(int DebugLvl, string function, ulong jobID, string umessage, params object[] argList)
        {
            _logger.LogModuleFunction(DebugLvl, GetLoggedinUser(), function,
                 jobID, umessage, argList);
        }

        /// <summary>
        /// Issues a debug statement.
        /// </summary>
        /// <param name="function">Function.</param>
        /// <param name="umessage">Message.</param>
        /// <param name="argList">Argument list.</param>
        public void Debug(string function, string umessage, params object[] argList)
        {
            _logger.LogModuleFunction(1, GetLoggedinUser(), function,
                  oJobId, umessage, argList);
        }

        /// <summary>
        /// Issues a debug statement with the Debug Level Specified
        /// </summary>
        /// <param name="function"></param>
        /// <param name="umessage"></param>
        /// <param name="argList"></param>
        public void DebugLvl(string function, int DebugLvl, object xmlObj)
        {
            // The level is checked before encoding so the XML serialization cost is only paid when
            // the message will be written.
            if ((_logger.GetLogLevel >= DebugLvl) && (null != xmlObj))
            {
                //Encode the xml object to xml string and print it
                string strObjXml = XMLHelper.encode(xmlObj);
                _logger.LogModuleFunction(GetLoggedinUser(), function,
                  oJobId, strObjXml);
            }
        }
        public void DebugLvl(string function, int DebugLvl, string umessage, params object[] argList)
        {
            _logger.LogModuleFunction(DebugLvl, GetLoggedinUser(), function,
                  oJobId, umessage, argList);
        }
        public void DebugLvl(string function, int DebugLvl, ulong JobId, string umessage, params object[] argList)
        {
            _logger.LogModuleFunction(DebugLvl, GetLoggedinUser(), function,
                  JobId, umessage, argList);
        }

        public void debugLvl(int DebugLvl, string umessage, params object[] argList)
        {
            _logger.LogModuleFunction(DebugLvl, GetLoggedinUser(), DEFAULTSTRING,
                 oJobId, umessage, argList);
        }

        public void debugLvl(int DebugLvl, ulong JobId, string umessage, params object[] argList)
        {
            _logger.LogModuleFunction(DebugLvl, GetLoggedinUser(), DEFAULTSTRING,
                 JobId, umessage, argList);
        }


        /// <summary>
        /// Issues an error statement.  The error statement will be
        /// counted as a debug statement at the current debug level.
        /// The error code can also matter!
        /// </summary>
        /// <param name="function">Function.</param>
        /// <param name="umessage">Message.</param>
        /// <param name="argList">Argument list.</param>
        public void Error(string function, string umessage, params object[] argList)
        {
            _logger.LogModuleFunction(1, GetLoggedinUser(), function,
                 oJobId, umessage, argList);
        }

        /// <summary>
        /// Issues an error statement.  The error statement will be
        /// counted as a debug statement at the current debug level.
        /// The error code can also matter!
        /// </summary>
        /// <param name="umessage">Message.</param>
        /// <param name="argList">Argument list.</param>
        public void error(string umessage, params object[] argList)
        {
            _logger.LogModuleFunction(GetLoggedinUser(), DEFAULTSTRING,
                  oJobId, umessage, argList);
        }


        /// <summary>
        /// Describes an exception with the log.
        /// </summary>
        /// <param name="function">Function.</param>
        /// <param name="exObj">Ex object.</param>
        public void logException(string function, System.Exception exObj)
        {
            if (exObj.Message != null)
                _logger.LogFunction(0, function,
                     oJobId, "Exception Message [{0}]",
                     exObj.Message);

            if (exObj.Source != null)
                _logger.LogFunction(0, function,
                     oJobId, "Exception Source [{0}]",
                     exObj.Source);

            if (exObj.InnerException != null)
                _logger.LogFunction(0, function,
                     oJobId, "Exception InnerException [{0}]",
                     exObj.InnerException);

            if (exObj.StackTrace != null)
                _logger.LogFunction(0, function,
                     oJobId, "Exception StackTrace [{0}]",
                     exObj.StackTrace);
        }

        /// <summary>
        /// Gets the logged in user format.
        /// </summary>
        /// <returns>The loggedin user format.</returns>
        private string GetLoggedinUser()
        {
            string lUser = "";

            if (string.IsNullOrEmpty(ThreadSpecific.UserName))
            {
                lUser = DEFAULTSTRING;
            }
            else
            {
                lUser = ThreadSpecific.UserName;
            }

            return lUser;
        }

        /// <summary>
        /// Logs Audit at Level 1. By Default
        /// </summary>
        /// <param name="umessage"></param>
        /// <param name="argList"></param>
        public void AuditLog(string umessage, params object[] argList)
        {
            LogAudit(umessage, argList);
        }

        /// <summary>
        /// Logs Audit at Level 1. By Default
        /// </summary>        
        /// <param name="messageId"></param>
        /// <param name="argList"></param>
        private void LogAudit(string messageId, params object[] argList)
        {
            string message;
            ResourceManager rmResourceManager = new ResourceManager("DM2WebLib.ResConstants", typeof(AuditLogger).Assembly);

            try
            {
                message = rmResourceManager.GetString(messageId);
            }
            catch (CultureNotFoundException)
            {
                message = string.Format("Requested Message not Found for currently executing culture {0}",
                    _oCulture.Name);
            }
            catch (System.Exception exceptionObj)
            {
                message = "Exception Occurred While Processing Auditing - Error Details  - " + exceptionObj.ToString();
            }

            if (message == null)
            {
                message = "Requested Message not Found";
            }
            _logger.LogModuleFunction(1, GetLoggedinUser(), messageId,
                 oJobId, message, argList);
        }

        /// <summary>
        /// Auditing logging function for logging to Logs
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="OperationName"></param>
        /// <param name="Message"></param>
        public void AuditLogMsg(string username, string operationname, string message)
        {

            // An empty username falls back to the thread user, or to "###". A null username throws
            // here.
            if (!((username.Length) > 0))
                username = GetLoggedinUser();

            _logger.LogModuleFunction(1, string.Format(USERNAMEFORMAT, username),
                string.Format(OPERATIONNAMEFORMAT, operationname), oJobId, message);
        }
    }
}
