using System;
using System.Linq;

using DM2WebLib.Utils;

using CvDotNetCoreStub;

namespace DM2WebLib
{
    public class RegistryUtils
    {
        private const string galaxyKey = "Galaxy";
        private const string galaxyInstallerKey = "GalaxyInstaller";
        private const string HKEY_LOCAL_MACHINE = "HKEY_LOCAL_MACHINE";

        #region ${LINUX_HOME_KEY}
        /// <summary>
        /// This variable will be used create Unix relative path
        /// for linux platform.. Ex: /etc/subKeyPath/keyName
        /// This value reflects the unix /etc path
        /// </summary>
        private const String LINUX_HOME_KEY = "/etc";
        #endregion

        /// <summary>
        /// private c'tor
        /// </summary>
        /// <param name="location"></param>
        private RegistryUtils(string location)
        { }

        /// <summary>
        /// Read a specific key in the registry
        /// </summary>
        /// <param name="_instanceName">Instance Name</param>
        /// <param name="_sectionName">This could be the Process Name</param>
        /// <param name="_regKey">The registry key value to query</param>
        /// <returns>Value of the corresponding registry key</returns>
        public static string readRegistry(string _instanceName, string _sectionName, string _regKey)
        {
            string regKeyVal = string.Empty;

            EvDebugDM2Wrapper dbgLogger = LogUtil.getLogger();

            string keyToOpen = string.Format(@"{0}\{1}\{2}",
                                        galaxyKey,
                                        _instanceName,
                                        _sectionName);

            try
            {
                dbgLogger.DebugLvl("RegistryUtils::readRegistry",
                                 10,
                                 string.Format("Reading pelvevel registry key {0} from path [{1}]",
                                 _regKey,
                                 keyToOpen));

                using (CvRegistryKey cvKey = CvRegistry.OpenKey(keyToOpen))
                {
                    regKeyVal = cvKey.GetValue(_regKey);
                }
            }
            catch (Exception ex)
            {
                dbgLogger.DebugLvl("RegistryUtils::readRegistry",
                                    1,
                                    "Error in reading registry key: {0} from path {1}",
                                    _regKey,
                                    keyToOpen);

                dbgLogger.logException("RegistryUtils::readRegistry", ex);
            }

            return regKeyVal;
        }

        /// <summary>
        /// Fetch Installer registry key value for
        /// given key from the registry
        /// </summary>
        /// <param name="subKeyPath">
        ///             1.relative path to registry from GalaxyInstaller key
        ///             2.example: /Component 11/Installed/2
        /// </param>
        /// <param name="keyName">Actual registry key to get the value for</param>
        /// <returns></returns>
        public static string readInstallerRegistryValue(string subKeyPath, string keyName)
        {
            string subKeyValue = string.Empty;
            EvDebugDM2Wrapper LogMsg = null;

            try
            {
                LogMsg = LogUtil.getLogger();

                string subKey = string.Format(@"{0}\{1}", galaxyInstallerKey, subKeyPath);

                string keyDebugString = string.Format(@"{0}\{1}", HKEY_LOCAL_MACHINE, subKey);
                if (!ReflectionUtil.IsWindows())
                {
                    keyDebugString = string.Format(@"{0}/{1}", LINUX_HOME_KEY, subKey);
                }

                LogMsg.DebugLvl("RegistryUtils::readInstallerRegistryValue()",
                                    4,
                                    "Opening key [{0}] for sake of reading registry {1}",
                                    keyDebugString,
                                    keyName);

                using (CvRegistryKey cvKey = CvRegistry.OpenKey(subKey))
                {
                    subKeyValue = cvKey.GetValue(keyName);

                    LogMsg.DebugLvl("RegistryUtils::readInstallerRegistryValue()",
                                        4,
                                        "Returning value [{0}] after reading key [{1}] at path [{2}]",
                                        subKeyValue,
                                        keyName,
                                        keyDebugString);
                }
            }
            catch (Exception ex)
            {
                LogMsg.logException("RegistryUtils::readInstallerRegistryValue()", ex);
            }

            return subKeyValue;
        }
    }
}
