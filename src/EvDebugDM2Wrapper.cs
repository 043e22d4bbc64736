using System;

namespace DM2WebLib {
    /// <summary>
    /// Wraps the managed logger and stamps each message with the current user and job id. Messages
    /// use "###" when there is no function name or user.
    /// </summary>
    public class EvDebugDM2Wrapper {
	    private const string DEFAULTSTRING = "###";
		private readonly ManagedLogging.ManagedLogger _logger = null;
        private static EvDebugDM2Wrapper _staticLoggerObject = null;
        private string _moduleName = null;
        private UInt64 _oJobId = 0;

        public string ModuleName {
            get {
                if (_moduleName == null)
                    _moduleName = "";
                return _moduleName;
            }
            set { _moduleName = value; }
        }

        public int GetLogLevel() {
            return _logger.GetLogLevel;
        }

        public bool IsVerbose {
            get { return GetLogLevel() >= 5; }
        }

        public bool IsLOG_10 {
            get { return GetLogLevel() >= 10; }
        }

        public bool IsLOG_WCF_DIAGNOSTIC {
            get { return GetLogLevel() >= 20; }
        }

        /// <summary>
        /// The value is unsigned, so the negative check never fires. A stored zero falls back to
        /// the job id held for the current thread.
        /// </summary>
        public UInt64 oJobId {
            get {
                // Make sure that the value of oJobId is not negative, if it is, set it to zero
                if (_oJobId < 0)
                    _oJobId = 0;
                return _oJobId == 0 ? ThreadSpecific.JobId : _oJobId;
            }
            set { _oJobId = value; }
        }

        /// <summary>
        /// Setup failures of type SystemException are swallowed, so the object can exist with an
        /// uninitialised logger. A null or empty application name falls back to the logger's own
        /// application name.
        /// </summary>
        public EvDebugDM2Wrapper(string virtualMachine, string applicationName) {
            if (_logger == null)
                _logger = new ManagedLogging.ManagedLogger();

            _logger.Focus = virtualMachine;
            try {
                SetCLRThreadPoolSizeBasedOnAppPoolQueueLength();
                _logger.Initialize((applicationName == null || applicationName.Length == 0) ? _logger.LoggerApplicationName : applicationName);
            } catch (System.SystemException) {
            }
        }

        /// <summary>
        /// This constructor and the parameterless one skip Initialize; call initialize before
        /// logging.
        /// </summary>
        public EvDebugDM2Wrapper(string virtualMachine) {
            _logger = new ManagedLogging.ManagedLogger();
            _logger.Focus = virtualMachine;
        }

        public EvDebugDM2Wrapper() {
            _logger = new ManagedLogging.ManagedLogger();
        }

        public void setFocus(string virtualMachine) {
            _logger.Focus = virtualMachine;
        }

        /// <summary>
        /// Stores the job id on the logger and here too, so that oJobId returns it instead of the
        /// thread's job id.
        /// </summary>
        public void setJobId(UInt64 oJobId) {
            _logger.JobId = oJobId;
            this._oJobId = oJobId;
        }

        public void initialize(string applicationName) {
            SetCLRThreadPoolSizeBasedOnAppPoolQueueLength();
            _logger.Initialize(applicationName);
        }

        /// <summary>
        /// IIS has runtime adatpting capabilities that automatically increases and descreases the number of application pool worker
        /// Given this, our strategy is to leave it up to IIS to decide the number of App-pool worker threads we permit at a time.
        /// In addition to this we set the CLR's ThreadPool max thread count to 2X the average application user request queue length.
        /// Our understanding is that this will prevent IIS's autoscaling mechanism from opening up more App-Pool Workers .
        /// This will avoid resource contention and there by get the most out of available resources.
        /// </summary>
        private void SetCLRThreadPoolSizeBasedOnAppPoolQueueLength() {
            // Example: a queue length of 50 caps the pool at 100 worker threads.
            int appAppPoolQueueLength = DM2WebLib.Utils.CvWebSvcWrapper.GetCurrentRequestApplicationPoolQueueLength();

            // Only overried the thread count if queue length has been properly determined
		    // A value of less than or equal to zero is suspicious 
            if (appAppPoolQueueLength > 0)
                _logger.MaxWorkerThreadsForThreadPool = appAppPoolQueueLength* 2;
        }

        /// <summary>
        ///  if this method is called, then this class will identify itself and use a shared memory block
        /// </summary>
        /// <param name="isShared"></param>
        public void setAccessMethodShared(bool isShared) {
            _logger.setAccessMethodShared(isShared);
        }

        /// <summary>
        /// Keeps one shared instance and replaces it whenever the requested name differs, ignoring
        /// case, from its current log file name. Callers asking for different names in turn keep
        /// rebuilding it. The check-and-set has no lock.
        /// </summary>
        public static EvDebugDM2Wrapper getLogger(string logfileName) {
            string loggerapplicationName = logfileName;
            // A null or empty name means "DM2Web".
            if (string.IsNullOrEmpty(logfileName)) {
                loggerapplicationName = "DM2Web";
            }
            if (_staticLoggerObject == null) {
                _staticLoggerObject = new EvDebugDM2Wrapper(dmConf.getFocus(), loggerapplicationName);
            }
            if (!(_staticLoggerObject._logger.GetLogFileName().Equals(loggerapplicationName, StringComparison.CurrentCultureIgnoreCase))) {
                _staticLoggerObject = new EvDebugDM2Wrapper(dmConf.getFocus(), loggerapplicationName);
            }
            return _staticLoggerObject;
        }

        public void ResetLogParameters() {
            if (_logger != null) {
                _logger.ResetLogParameters();
            }
        }

        /// <summary>
        /// This overload passes no level argument to the logger.
        /// </summary>
        public void debug(String umessage, params object[] argList) {
            _logger.LogModuleFunction(GetLoggedinUser(), DEFAULTSTRING, oJobId, umessage, argList);
        }

        public void DebugJob(string function, UInt64 jobID, string umessage, params object[] argList) {
            _logger.LogModuleFunction(2,
                                      GetLoggedinUser(), function, jobID, umessage, argList);
        }

        public void DebugJob(int DebugLvl, string function, UInt64 jobID, string umessage, params object[] argList) {
            _logger.LogModuleFunction(DebugLvl, GetLoggedinUser(), function, jobID, umessage, argList);
        }

        public void Debug(string function, string umessage, params object[] argList) {
            _logger.LogModuleFunction(1,
                                      GetLoggedinUser(), function, oJobId, umessage, argList);
        }

        /// <summary>
        /// Serialises the object only when the log level reaches DebugLvl, so no encoding cost is
        /// paid when the message would be dropped.
        /// </summary>
        public void DebugLvl(string function, int DebugLvl, object xmlObj) {
            if (_logger.GetLogLevel >= DebugLvl && xmlObj != null) {
                string xmlLogOutput = DM2WebLib.XMLHelper.encode(xmlObj);
                _logger.LogModuleFunction(GetLoggedinUser(), function, oJobId, xmlLogOutput);
            }
        }

        public void DebugLvl(string function, int DebugLvl, string umessage, params object[] argList) {
            _logger.LogModuleFunction(DebugLvl, GetLoggedinUser(), function, oJobId, umessage, argList);
        }

        public void DebugLvl(string function, int DebugLvl, ulong JobId, string umessage, params object[] argList) {
            _logger.LogModuleFunction(DebugLvl, GetLoggedinUser(), function, JobId, umessage, argList);
        }

        public void debugLvl(int DebugLvl, string umessage, params object[] argList) {
            _logger.LogModuleFunction(DebugLvl, GetLoggedinUser(), DEFAULTSTRING, oJobId, umessage, argList);
        }

        public void debugLvl(int DebugLvl, ulong JobId, string umessage, params object[] argList) {
            _logger.LogModuleFunction(DebugLvl, GetLoggedinUser(), DEFAULTSTRING, JobId, umessage, argList);
        }

        /// <summary>
        /// Errors are logged at level 1, the same level Debug uses, not at level 0.
        /// </summary>
        public void Error(string function, string umessage, params object[] argList) {
            _logger.LogModuleFunction(1,
                                      GetLoggedinUser(), function, oJobId, umessage, argList);
        }

        public void error(string umessage, params object[] argList) {
            _logger.LogModuleFunction(GetLoggedinUser(), DEFAULTSTRING, oJobId, umessage, argList);
        }
        /// <summary>
        /// Each present part goes out at level 0, so it is logged at every log level. exObj must
        /// not be null.
        /// </summary>
        public void logException(string function, Exception exObj) {
            if (exObj.Message != null) {
                _logger.LogModuleFunction(0,
                                          GetLoggedinUser(), function, oJobId,
                                          "Exception Message [{0}]", exObj.Message);
            }

            if (exObj.Source != null) {
                _logger.LogModuleFunction(0,
                                          GetLoggedinUser(), function, oJobId,
                                          "Exception Source [{0}]", exObj.Source);
            }

            if (exObj.InnerException != null) {
                _logger.LogModuleFunction(0,
                                          GetLoggedinUser(), function, oJobId,
                                          "Exception InnerException [{0}]", exObj.InnerException);
            }

            if (exObj.StackTrace != null) {
                _logger.LogModuleFunction(0,
                                          GetLoggedinUser(), function, oJobId,
                                          "Exception StackTrace [{0}]", exObj.StackTrace);
            }
        }

        private string GetLoggedinUser() {
            string userName = "";
            // Force value of user name to default string is its not set
            if (string.IsNullOrEmpty(ThreadSpecific.UserName)) {
                userName = DEFAULTSTRING;
            }
            else {
                userName = ThreadSpecific.UserName;
            }
            return userName;
        }

        public ManagedLogging.ManagedLogger Logger {
            get { return this._logger; }
        }
    }
}
