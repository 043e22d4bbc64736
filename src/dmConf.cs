/*
 * Static configuration access for the web search server. Settings for the current instance are
 * read from its registry through the native calls in readRegistry and readRegistryNumber, kept in
 * CacheImpl entries or static fields, and turned into flags, numbers, paths, URLs and database
 * connection strings. getFocus resolves the instance name once, and every read that passes a null
 * instance name reuses it. A process starts in web mode, where each connection string is built on
 * first use from registry data and a decrypted credential whose first two characters give the
 * length of the user name. Calling any SetDBInfo overload switches to service mode: the
 * connection, path and host getters then return the supplied values, and several lookups return
 * empty or false without touching the registry. Thin helpers also wrap the native encryption,
 * token and session calls, and Base64 conversion.
 */
using System;

using System.Collections.Generic;

using System.Data.SqlClient;

using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Configuration;
using CVManaged;
using DM2WebLib.Utils;
using DM2WebLib.DM2Cache;
using Microsoft.Win32;
using CvDotNetCoreStub;
using System.Threading;
using DM2WebLib.CustomGen;
using Newtonsoft.Json;
using MongoDB.Bson;
using MongoDB.Driver;
using AppMgrCppSharp;

namespace DM2WebLib
{
    /// <summary>
    /// Apart from GetDBDecryptString, every member is static. All callers therefore share one set
    /// of cached connection strings, one resolved instance name and one call mode for the life of
    /// the process.
    /// </summary>
    public class dmConf
    {
        #region MemberVariables
        /// <summary>
        /// In service mode this is derived from the commserv string by SetDBInfo. In web mode
        /// GetSRMDBConnectionString fills it once from the registry and then reuses it.
        /// </summary>
        static string m_srmdbConnectString = string.Empty;
        static string m_csdbConnectString = string.Empty;
        static string m_dm2ConnectString = string.Empty;
        static string m_clientHostName = string.Empty;
        static string m_clouddbConnectString = string.Empty;
        static string m_LGdbConnectString = string.Empty;
        /// <summary>
        /// Set after the first event-log warning in getFocus, so that warning is written at most
        /// once per process however often the focus lookup fails.
        /// </summary>
        static bool m_EventLogged = false;
        /// <summary>
        /// Registry value name chosen by AccessKey. It stays null until the first read and is then
        /// reused for the rest of the process.
        /// </summary>
        private static string m_AccessKey = null;
        /// <summary>
        /// Null means UseExecAccessForCSDB has not been read yet. After the first AccessKey read it
        /// always holds a value.
        /// </summary>
        private static bool? m_UseExecAccess = null;
        /// <summary>
        /// Bit mask tested against the platform-type registry number in getClientName. When the
        /// lowest bit is set, the client name comes from the CS category instead of the physical
        /// node name.
        /// </summary>
        private const int CVPI_PT_CS = 1;
        #endregion

        #region RegistryKeysAndValues
        /// <summary>
        /// Instance name that callers can set. getFocus uses it only while m_instanceName is still
        /// blank, ahead of the config file and the native focus lookup, so setting it after the
        /// first getFocus call has no effect.
        /// </summary>
        public static string externalInstanceName = string.Empty;
        /// <summary>
        /// Registry value names read through GetRegistryValue by IsInMemSessionMgmtEnabled and
        /// SessionCleanupTimeout below. They are public so that other code can refer to the same
        /// names.
        /// </summary>
        public const string IS_INMEM_SESSION_MGMT_ENABLED = "sIsInMemSessionMgmtEnabled";
        public const string SESSION_CLEANUP_TIMEOUT = "nSessionCleanupTimeout";
        #endregion

        /// <summary>
        /// Switches the whole class to service mode and stores the supplied values. From then on
        /// the connection-string, staging-path and host getters return these values instead of
        /// reading the registry. The method always returns true and performs no validation, so null
        /// arguments are stored as they are.
        /// </summary>
        public static bool SetDBInfo(String csdbConnectString, string dm2ConnectString, string stagingpath, String clienthostname, String instanceName)
        {
            m_csdbConnectString = csdbConnectString;
            m_dm2ConnectString = dm2ConnectString;
            // string.Replace is ordinal and case-sensitive. "server=H;database=commserv;" becomes
            // "server=H;database=srm;", but an upper-case "CommServ" would be left as is. A null
            // commserv string gives a null SRM string.
            m_srmdbConnectString = m_csdbConnectString != null ? m_csdbConnectString.Replace("commserv", "srm") : null;
            m_dm2StagingPath = stagingpath;
            m_clientHostName = clienthostname;
            m_instanceName = instanceName;
            // Nothing in this class sets the mode back to web mode, so service mode lasts for the
            // rest of the process.
            m_mode = CALLMODE.SERVICEMODE;
            return true;
        }

        /// <summary>
        /// Same as the five-argument overload, but also stores the cloud database string that
        /// GetCloudDBConnectionString returns in service mode. The LG string keeps whatever value
        /// it already had.
        /// </summary>
        public static bool SetDBInfo(String csdbConnectString, string dm2ConnectString,
            string cloudConnectString, string stagingpath, String clienthostname, String instanceName)
        {
            m_csdbConnectString = csdbConnectString;
            m_dm2ConnectString = dm2ConnectString;
            m_srmdbConnectString = m_csdbConnectString != null ? m_csdbConnectString.Replace("commserv", "srm") : null;
            m_dm2StagingPath = stagingpath;
            m_clientHostName = clienthostname;
            m_clouddbConnectString = cloudConnectString;
            m_instanceName = instanceName;
            m_mode = CALLMODE.SERVICEMODE;
            return true;
        }

        /// <summary>
        /// The fullest overload: it also stores the LG database string returned by
        /// GetLGDBConnectionString in service mode. The field assignments otherwise match the two
        /// overloads above.
        /// </summary>
        public static bool SetDBInfo(String csdbConnectString, string dm2ConnectString,
            string cloudConnectString, string LGConnectString, string stagingpath, String clienthostname, String instanceName)
        {
            m_csdbConnectString = csdbConnectString;
            m_dm2ConnectString = dm2ConnectString;
            m_srmdbConnectString = m_csdbConnectString != null ? m_csdbConnectString.Replace("commserv", "srm") : null;
            m_dm2StagingPath = stagingpath;
            m_clientHostName = clienthostname;
            m_clouddbConnectString = cloudConnectString;
            m_LGdbConnectString = LGConnectString;
            m_instanceName = instanceName;
            m_mode = CALLMODE.SERVICEMODE;
            return true;
        }

        /// <summary>
        /// The only instance member. In service mode it returns the stored commserv connection
        /// string and ignores encryptedValue. Otherwise it decrypts the value and returns the user
        /// and password joined by ";". It returns null when the native decrypt reports a nonzero
        /// code.
        /// </summary>
        public string GetDBDecryptString(string encryptedValue)
        {
            string sqlUser = string.Empty;
            string sqlPass = string.Empty;
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return m_csdbConnectString;
            }
            // The native call writes into this 1024-character buffer and receives its capacity by
            // reference as the size it may use.
            StringBuilder decryptString = new StringBuilder(1024);
            int bufferSize = decryptString.Capacity;
            int iRetValue = DecryptString(encryptedValue, ref decryptString, ref bufferSize);
            if (iRetValue != 0)
            {
                return null;
            }
            string decStr = string.Empty;
            if (decryptString != null)
            {
                decStr = decryptString.ToString();
                // The decrypted text starts with two decimal digits that give the user name's
                // length, followed by the user name and then the password. For "05adminpw123", the
                // length is 5, the user is "admin" and the password is "pw123". int.Parse throws
                // if those two characters are not digits.
                int userNameLength = int.Parse(decStr.Substring(0, 2));
                sqlUser = decStr.Substring(2, userNameLength);
                sqlPass = decStr.Substring(userNameLength + 2);
            }
            // The example above yields "admin;pw123". Because the password is taken as everything
            // after the user name, it may itself contain ";".
            return sqlUser + ";" + sqlPass;
        }

        public static string GetDBConnectionString()
        {
            // A null instance name makes every registry read inside fall back to getFocus.
            return GetDBConnectionString(null);
        }
        /// <summary>
        /// Method that returns contruction string used for EDGE and any other non-webserver functionalities
        /// </summary>
        /// <returns></returns>
        public static String GetCommServDBConnectionString()
        {
            // The cast picks the string overload over any other single-argument overload, so the
            // lookup uses the focus instance.
            return GetCommServDBConnectionString((string)null);
        }
        /// <summary>
        /// Method that returns contruction string used for Webserver functionality.
        /// </summary>
        /// <returns></returns>
        public static DBInfo GetCommServDBConnectionInfo()
        {
            // Each call reads the registry and decrypts again, whatever the mode, and nothing is
            // stored in m_csdbConnectString. It returns null when the credential value is missing
            // or decryption fails. Otherwise sUser holds the clear user name and sCred the clear
            // password.
            string sqlUser = string.Empty;
            DBInfo val = new DBInfo { sCred = string.Empty };
            String instanceName = getFocus();
            LogUtil.getLogger().DebugLvl("dmConf::GetCommServDBConnectionInfo()", 5
                , "CommServ database connection details not found in cache. Reading registry..");
            // sServer takes the raw sINSTANCE text. No port is appended here, unlike in
            // GetCommServDBConnectionString.
            val.sServer = readRegistry(instanceName, "Database", "sINSTANCE");
            // AccessKey decides whether the pEXECACCESS or the pACCESS credential is read.
            string encrypedstr = readRegistry(instanceName, "Database", AccessKey);
            StringBuilder decryptString = new StringBuilder(1024);
            int bufferSize = decryptString.Capacity;
            if (string.IsNullOrWhiteSpace(encrypedstr))
            {
                LogUtil.getLogger().DebugLvl("dmConf::GetCommServDBConnectionInfo()", 1
                    , " ERROR:: Connection Credential Cannot be found in the registry. For key [Database\\{0}]",AccessKey);
                return null;
            }
            int iRetValue = DecryptString(encrypedstr, ref decryptString, ref bufferSize);
            if (iRetValue != 0)
            {
                return null;
            }
            if (decryptString != null)
            {
                string decStr = decryptString.ToString();
                // Same two-digit length prefix as in GetDBDecryptString. For "03sapwd", sUser is
                // "sa" plus the next character, so the prefix must count exactly the user-name
                // characters.
                int userNameLength = int.Parse(decStr.Substring(0, 2));
                val.sUser = decStr.Substring(2, userNameLength);
                val.sCred = decStr.Substring(userNameLength + 2);
            }
            return val;
        }

        /// <summary>
        /// Method that returns the access key(pACCESS or pEXECACCESS) based on the registry setting.
        /// </summary>
        /// <returns>Registry key value to be used to fetch the access registry.</returns>
        private static string AccessKey
        {
            get
            {
                // Both fields are static, so the choice is made once per process and later
                // registry changes are not seen.
                if (string.IsNullOrEmpty(m_AccessKey))
                {
                    if (!m_UseExecAccess.HasValue)
                    {
                        bool useExecAccess = false;
                        // When the value is absent, the ?? makes it "True", so pEXECACCESS is used
                        // by default. bool.TryParse ignores case, so "false" and "FALSE" select
                        // pACCESS. An unparsable value such as "yes" leaves useExecAccess false,
                        // which also selects pACCESS.
                        bool.TryParse(readRegistry(null, "Database", "UseExecAccessForCSDB") ?? bool.TrueString, out useExecAccess);
                        m_UseExecAccess = useExecAccess;
                        LogUtil.getLogger().DebugLvl("dmConf:AccessKey", 1, "INFO: Registry UseExecAccessConnection value = [{0}]", m_UseExecAccess.Value);
                    }
                    // HasValue is always true at this point because the block above has just set
                    // the field.
                    m_AccessKey = m_UseExecAccess.HasValue && m_UseExecAccess.Value ? "pEXECACCESS" : "pACCESS";
                }
                return m_AccessKey;
            }
        }

        /// <summary>
        /// Method that returns construction string used for EDGE and any other non-webserver functionalities
        /// </summary>
        /// <returns></returns>
        public static String GetCommServDBConnectionString(String instanceName)
        {
            // Service mode returns the value SetDBInfo stored, even if it was null, and never
            // reads the registry.
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return m_csdbConnectString;
            }

            // The registry path runs only while no string is cached. A built string is kept for
            // the process lifetime. The early returns below leave the field empty, so the next
            // call tries again.
            if (String.IsNullOrEmpty(m_csdbConnectString))
            {
                LogUtil.getLogger().DebugLvl("dmConf::GetCommServDBConnectionString()", 5, "CommServ Db Connection not found in cache. Reading registry..");
                String dbInstanceName = readRegistry(instanceName, "Database", "sINSTANCE");
                // nSQLAuthType 1 selects integrated Windows security. Any other value, including
                // the default 0 used when the value is absent, builds a user/password string.
                long sqlAuthType = readRegistryNumber(instanceName, "Database", "nSQLAuthType", 0);
                // -1 is a sentinel meaning "omit the port". With instance "H\I" and port 1433 the
                // string becomes "server=H\I,1433;database=commserv;Integrated Security=True;".
                // Without the value it is "server=H\I;database=commserv;…".
                long port = readRegistryNumber(instanceName, "Database", "nPort", -1);

                if (1 == sqlAuthType)
                {
                    m_csdbConnectString = "server=" + dbInstanceName;
                    if (port != -1)
                    {
                        m_csdbConnectString = m_csdbConnectString + "," + port;
                    }
                    m_csdbConnectString = m_csdbConnectString + ";database=commserv;Integrated Security=True;";
                }
                else //sql server authentication
                {
                    String sqlUser = String.Empty;
                    String sqlPass = String.Empty;
                    // The credential read here is pEXECACCESS or pACCESS, depending on AccessKey.
                    String encrypedstr = readRegistry(instanceName, "Database", AccessKey);
                    StringBuilder decryptString = new StringBuilder(1024);
                    int bufferSize = decryptString.Capacity;

                    if (String.IsNullOrWhiteSpace(encrypedstr))
                    {
                        LogUtil.getLogger().DebugLvl("dmConf::GetCommServDBConnectionString()", 1, " ERROR:: Connection string Cannot be found in the registry. For key [Database\\{0}]", AccessKey);
                        // A missing credential gives an empty string, while a failed decrypt below
                        // gives null. Callers that test only for null treat the two cases
                        // differently.
                        return String.Empty;
                    }
                    int iRetValue = DecryptString(encrypedstr, ref decryptString, ref bufferSize);
                    if (iRetValue != 0)
                    {
                        return null;
                    }

                    if (decryptString != null)
                    {
                        string decStr = decryptString.ToString();
                        // Same length-prefixed layout. A prefix that is not two digits makes
                        // int.Parse throw, and that exception is not caught here.
                        int userNameLength = int.Parse(decStr.Substring(0, 2));
                        sqlUser = decStr.Substring(2, userNameLength);
                        sqlPass = decStr.Substring(userNameLength + 2);
                    }

                    m_csdbConnectString = "server=" + dbInstanceName;
                    if (port != -1)
                    {
                        m_csdbConnectString = m_csdbConnectString + "," + port;
                    }
                    // Example: "server=H\I,1433;database=commserv;uid=admin;pwd=pw123;". The
                    // string is cached in the static field, so every later web-mode call returns
                    // the same string.
                    m_csdbConnectString = m_csdbConnectString + ";database=commserv;uid=" + sqlUser + ";pwd=" + sqlPass + ";";
                }
            }
            return m_csdbConnectString;
        }

        public static string GetSRMDBConnectionString()
        {
            // In service mode this is the string derived in SetDBInfo by the commserv→srm
            // replacement.
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return m_srmdbConnectString;
            }

            // Same lazy caching rule as the commserv string: only a fully built string is kept,
            // and the early returns leave the field empty for a retry.
            if (String.IsNullOrEmpty(m_srmdbConnectString))
            {
                LogUtil.getLogger().DebugLvl("dmConf::GetSRMDBConnectionString()", 5, "SRM Db Connection not found in cache. Reading registry..");

                // A null instance name means readRegistry resolves the focus instance. There is no
                // instanceName parameter and no port lookup here.
                String dbInstanceName = readRegistry(null, "Database", "sINSTANCE");

                String sqlUser = String.Empty;
                String sqlPass = String.Empty;
                // This method always reads the pACCESS value and does not consult AccessKey.
                String encrypedstr = readRegistry(null, "Database", "pACCESS");
                StringBuilder decryptString = new StringBuilder(1024);
                int bufferSize = decryptString.Capacity;
                                   

                if (String.IsNullOrWhiteSpace(encrypedstr))
                {
                    LogUtil.getLogger().DebugLvl("dmConf::GetSRMDBConnectionString()", 1, " ERROR:: Connection string Cannot be found in the registry. For key [Database\\pACCESS]");
                    return String.Empty;
                }
                int iRetValue = DecryptString(encrypedstr, ref decryptString, ref bufferSize);
                if (iRetValue != 0)
                {
                    return null;
                }

                if (decryptString != null)
                {
                    string decStr = decryptString.ToString();
                    int userNameLength = int.Parse(decStr.Substring(0, 2));
                    sqlUser = decStr.Substring(2, userNameLength);
                    sqlPass = decStr.Substring(userNameLength + 2);
                }

                // Example: "server=H\I;database=SRM;uid=admin;pwd=pw123;". The database name is
                // fixed and no port is added.
                m_srmdbConnectString = "server=" + dbInstanceName + ";database=SRM;uid=" + sqlUser + ";pwd=" + sqlPass + ";";
            }
            return m_srmdbConnectString;
        }

        /// <summary>
        /// Decrypts a length-prefixed credential, keeps the user name in clear text and re-encrypts
        /// the password through getEncryptedString, so sCred holds encrypted text. It returns null
        /// on a decrypt failure. If the re-encryption fails, sCred is null.
        /// </summary>
        public static DBInfo GetDecryptStringSqlAccessInfo(string sqlaccessinfo)
        {
            string sMethod = "dmConf:GetDecryptStringSqlAccessInfo";
            DBInfo objInfo = new DBInfo();

            StringBuilder decryptString = new StringBuilder(1024);
            int bufferSize = decryptString.Capacity;
            int iRetValue = 0;

            // The assignment inside the condition keeps the native return code for the log message
            // below.
            if ((iRetValue = DecryptString(sqlaccessinfo, ref decryptString, ref bufferSize)) != 0)
            {
                LogUtil.getLogger().DebugLvl(sMethod, 1, string.Format("Decrypt of password failed with return value {0} ", iRetValue));
                return null;
            }

            if (decryptString != null)
            {
                string decStr = decryptString.ToString();
                int userNameLength = int.Parse(decStr.Substring(0, 2));
                objInfo.sUser = decStr.Substring(2, userNameLength);
                // getEncryptedString returns null when the native encrypt reports a nonzero code.
                objInfo.sCred = getEncryptedString(decStr.Substring(userNameLength + 2));
            }

            return objInfo;
        }

        /// <summary>
        /// Thin wrapper over the native ANSI decrypt. Callers treat any nonzero result as failure
        /// and read the output buffer only on zero. size carries the buffer capacity in and may be
        /// updated by the native call.
        /// </summary>
        private static int DecryptString(String encryptedString, ref StringBuilder decryptedString, ref int size)
        {
            int retValue = (int)AppMgrCppSharp.QSDKApiCppSharp.QDecryptPasswordAnsi(encryptedString, decryptedString, ref size);
            return retValue;
        }

        /// <summary>
        /// The caller's size sets both the buffer capacity and the size passed to the native UTF-16
        /// decrypt. The return code is not checked, so whatever the buffer holds is returned.
        /// </summary>
        public static string DecryptInputStringUTF16(string encryptedString, ref int size)
        {
            StringBuilder decryptedString = new StringBuilder(size);
            AppMgrCppSharp.QSDKApiCppSharp.QDecryptPasswordUTF16(encryptedString, decryptedString, ref size);
            return decryptedString.ToString();
        }
        /// <summary>
        /// Returns the culture used to format database log values, kept in the Registry cache
        /// entity as a CultureInfo object so that it is built once.
        /// </summary>
        public static CultureInfo GetDBLogFormatCulture()
        {
            // The object is cached under the setting name with "Object" appended. The plain
            // setting name is used by GetAdditionalSetting for the raw string, so the two entries
            // stay apart.
            string cultureObjKey = string.Format("{0}Object", Constants.DB_LOG_FORMAT_CULTURE);
            CultureInfo culture = CacheImpl.Get(cultureObjKey, CacheImpl.CacheEntity.Registry) as CultureInfo;
            if (culture == null)
            {
              // The raw setting is read through GetAdditionalSetting with default "en-US", so an
              // absent registry value selects en-US.
              string cultureName = GetAdditionalSetting(Constants.DB_LOG_FORMAT_CULTURE, "en-US");
                // The current thread's culture is reused when the setting is empty, equals the
                // CFG_CURRENT_CULTURE marker, or names that same culture. For example, with
                // setting "en-US" on an "en-US" thread, no new CultureInfo is created.
                bool useCurrentCulture = string.IsNullOrEmpty(cultureName)
                    || string.Equals(cultureName, Constants.CFG_CURRENT_CULTURE)
                    || string.Equals(Thread.CurrentThread.CurrentCulture.Name, cultureName);
                if (!useCurrentCulture)
                {
                    try
                    {
                        // An unknown name such as "xx-bad" makes the constructor throw. The catch
                        // then logs the value and falls back to the current culture.
                        culture = new CultureInfo(cultureName);
                    }
                    catch
                    {
                        LogUtil.getLogger().DebugLvl("dmConf:GetDBLogFormatCulture"
                            , 2
                            , "Database log format region setting has unsupported value: {0}"
                            , cultureName);
                        useCurrentCulture = true;
                    }
                }
                if (useCurrentCulture)
                    culture = Thread.CurrentThread.CurrentCulture;
                // The culture taken from whichever thread first reached this point is cached and
                // returned to every later caller, whatever that caller's own thread culture is.
                CacheImpl.Add(cultureObjKey, culture, CacheImpl.CacheEntity.Registry);
                LogUtil.getLogger().DebugLvl("dmConf:GetDBLogFormatCulture"
                    , 4
                    , "Database log format region setting is [{0}]. Setting name = [{1}]"
                    , culture.Name
                    , Constants.DB_LOG_FORMAT_CULTURE);
            }
            return culture;
        }

        /// <summary>
        /// Pass-through to the native call. The caller supplies the output buffers and their size,
        /// and the native status is returned as an int without interpretation.
        /// </summary>
        public static int QSDKGetSessionIdFromToken_NOSTL(string token, StringBuilder sessionID, int sessionIdSize, StringBuilder csName)
        {
            int retVal = (int)AppMgrCppSharp.QSDKApiCppSharp.QSDKGetSessionIdFromToken_NOSTL(token, sessionID, sessionIdSize, csName);
            return retVal;
        }

        public static int QSDKConstructTokenWrapper_NOSTL(string csName, string csClientName, string userName, string guid,
                                        StringBuilder tokenVal, int tokenValSize)
        {
            // Pass-through to the native token builder. tokenVal must have room for tokenValSize
            // characters, and the native status is returned unchanged.
            int retVal = (int)AppMgrCppSharp.QSDKApiCppSharp.QSDKConstructTokenWrapper_NOSTL(csName, csClientName, userName, guid, tokenVal, tokenValSize);
            return retVal;
        }

        /// <summary>
        /// Returns the configured property name for mapping a user between domains, trimmed. The
        /// first call decides the value: either the registry text or the defaultValue passed on
        /// that call.
        /// </summary>
        public static string GetResourceDomainMappingProperty(string defaultValue)
        {
            string resourceDomaimmappingPropertyName = string.Empty;
            object registyVal = CacheImpl.Get(Constants.RESOURCE_DOMAIN_USER_MAPPING_PROP_KEY, CacheImpl.CacheEntity.Registry);
            if (registyVal == null)
            {
                string method = "GetResourceDomainMappingProperty";
                // Check that the registry value exists in registry. If it does not exist don't do anything with impersonation
                resourceDomaimmappingPropertyName = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.RESOURCE_DOMAIN_USER_MAPPING_PROP_KEY) ?? string.Empty;

                if (!string.IsNullOrWhiteSpace(resourceDomaimmappingPropertyName))
                {
                    resourceDomaimmappingPropertyName = resourceDomaimmappingPropertyName.Trim();
                    LogUtil.getLogger().DebugLvl(method, 2
                        , "Property name for mapping the user from the local domain to resource domain is [{0}]", resourceDomaimmappingPropertyName);
                }
                else
                {
                    resourceDomaimmappingPropertyName = defaultValue;
                    LogUtil.getLogger().DebugLvl(method, 2
                        , "Property name for mapping user from local domain to resource domain is not set. Default property will be used: [{0}]", defaultValue);
                }
                // Whatever was chosen is cached. A later call with a different defaultValue still
                // gets this cached text.
                CacheImpl.Add(Constants.RESOURCE_DOMAIN_USER_MAPPING_PROP_KEY, resourceDomaimmappingPropertyName, CacheImpl.CacheEntity.Registry);
            }
            else
            {
                // ToString on the cached object returns the string stored above unchanged.
                resourceDomaimmappingPropertyName = registyVal.ToString();
            }
            return resourceDomaimmappingPropertyName;
        }

        /// <summary>
        /// Get a string value for the given key from registry. Save to cache for subsequent usage.
        /// </summary>
        /// <param name="settingName"></param>
        /// <returns></returns>
        public static string GetAdditionalSetting(string settingName, 
            string defaultValue = "", 
            string section = CgConstants.WEBSEARCH_CAT)
        {
            // The cache key combines section and setting name through the mask, so the same
            // setting name in two sections gets two cache entries.
            var cacheKey = string.Format(Constants.MASK_ADDITIONAL_SETTING_CACHE_KEY, section, settingName);
            string value = CacheImpl.Get(cacheKey, CacheImpl.CacheEntity.Registry) as string;
            if (value == null)
            {
                // Log levels 0 and 0 are passed for any nonzero return code, including 771. Only a
                // null result, an absent or unreadable value, triggers the default. An empty
                // registry value is returned as "".
                value = readRegistry(null, section, settingName, 0, 0);
                if (value == null)
                {
                    value = defaultValue;
                }
                // The default is cached too, so a value added to the registry later is not seen
                // while this cache entry exists.
                CacheImpl.Add(cacheKey, value, CacheImpl.CacheEntity.Registry);
            }
            return value;
        }

        /// <summary>
        /// Reads one string value through the native registry API and returns null on any failure.
        /// logValueAtLevel and valueNotFoundLogAtLevel set how loudly failures are logged.
        /// </summary>
        private static String readRegistry(String instanceName, String _sectionName, String _regKey, int logValueAtLevel = 1, int valueNotFoundLogAtLevel = 10)
        {
            String regValue = null;
            String methodName = "dmConf:ReadRegistry";
            try
            {
                if (instanceName == null)
                {
                    // A null instance name resolves to the focus instance. Most callers in this
                    // class rely on this.
                    instanceName = getFocus();
                }
                // The value is limited to the 1024-character capacity passed as bufferSize.
                StringBuilder decryptString = new StringBuilder(1024);
                int bufferSize = decryptString.Capacity;

                int iRetValue = (int)AppMgrCppSharp.QSDKApiCppSharp.GetStringFromGalaxyRegistryAnsi(instanceName, _sectionName, _regKey, decryptString, ref bufferSize);
                if (iRetValue != 0)
                {
                    int logAtlevelFinal = logValueAtLevel;
                    // 0x303 is 771, the same code readRegistryNumber treats separately. It is
                    // logged at valueNotFoundLogAtLevel (default 10) instead of logValueAtLevel
                    // (default 1), so that code is quieter than other failures.
                    if (iRetValue == 0x303) // iRetValue for 771
                    {
                        logAtlevelFinal = valueNotFoundLogAtLevel;
                    }

                    LogUtil.getLogger().DebugLvl(methodName, logAtlevelFinal
                        , " Return code : [{0}] for Input -- InstanceName:[{1}], sectionName:[{2}],regKey:[{3}] ", iRetValue, instanceName, _sectionName, _regKey);
                }
                else
                {
                    // Only a zero return code produces a value. An existing but empty value comes
                    // back as "", not null.
                    regValue = decryptString.ToString();
                }
            }
            catch (Exception e)
            {
                LogUtil.getLogger().DebugLvl(methodName, 1
                    , " Inputs -- InstanceName:[{0}], sectionName:[{1}],regKey:[{2}]", instanceName, _sectionName, _regKey);
                LogUtil.getLogger().logException(methodName, e);
                // Exceptions from the native call or from getFocus are logged with the inputs and
                // turned into a null result instead of being thrown.
                regValue = null;
            }
            return regValue;
        }

        /// <summary>
        /// Reads one numeric value through the native registry API. defaultValue is returned when
        /// the call reports a nonzero code.
        /// </summary>
        private static long readRegistryNumber(String instanceName, String _sectionName, String _regKey, long defaultValue)
        {
            String methodName = "dmConf:readRegistryNumber";
            long _regValue = 0;

            try
            {
                if (instanceName == null)
                {
                    instanceName = getFocus();
                }

                // The native call writes straight into _regValue, which starts at 0.
                int iRetValue = (int)AppMgrCppSharp.QSDKApiCppSharp.GetNumberFromGalaxyRegistry(instanceName, _sectionName, _regKey, ref _regValue);
                if (iRetValue != 0)
                {
                    // The default applies only to a nonzero return code. If the call throws
                    // instead, the catch below leaves _regValue at whatever it held, normally 0,
                    // and that is returned.
                    _regValue = defaultValue;
                    int logAtlevelFinal = 1;
                    // Return code 771 is logged at level 5, every other failure at level 1.
                    if (771 == iRetValue)
                    {
                        logAtlevelFinal = 5;
                    }

                    LogUtil.getLogger().DebugLvl(methodName, logAtlevelFinal
                        , " Error Return code : [{0}] for Input -- InstanceName:[{1}], sectionName:[{2}],regKey:[{3}] ", iRetValue, instanceName, _sectionName, _regKey);
                }
            }
            catch (Exception e)
            {
                LogUtil.getLogger().DebugLvl(methodName, 1
                    , " Inputs -- InstanceName:[{0}], sectionName:[{1}],regKey:[{2}]", instanceName, _sectionName, _regKey);
                LogUtil.getLogger().logException(methodName, e);
            }

            return _regValue;
        }

        /// <summary>
        /// Returns the Base\dGALAXYTEMPDIR value, or an empty string in service mode. A missing
        /// value gives null.
        /// </summary>
        public static String getQSDKSessionFilePath()
        {
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return string.Empty;
            }
            return readRegistry(null, "Base", "dGALAXYTEMPDIR");
        }

        /// <summary>
        /// Looks up the CS client name, then reads the username stored under that client's Machines
        /// section. Service mode returns an empty string.
        /// </summary>
        public static String getRestoreFolderPathUsername()
        {
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return string.Empty;
            }
            // If the client name is missing, clientName is null and the lookup goes to the
            // "Machines\" section with nothing after the backslash.
            String clientName = readRegistry(null, "CommServe", "sCSCLIENTNAME");
            return readRegistry(null, "Machines\\" + clientName, "dJOBRESULTSDIR_Username");
        }

        /// <summary>
        /// Same two-step lookup as the username getter, but it has no service-mode check, so it
        /// always reads the registry.
        /// </summary>
        public static String getRestoreFolderPathPassword()
        {
            String clientName = readRegistry(null, "CommServe", "sCSCLIENTNAME");
            return readRegistry(null, "Machines\\" + clientName, "dJOBRESULTSDIR_Password");
        }

        /// <summary>
        /// Returns the CS host name and caches only a non-blank value. A blank or missing value is
        /// logged as an error and read again on every call. Service mode returns an empty string.
        /// </summary>
        public static String getCommServHostName()
        {
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return string.Empty;
            }
            string hostName = string.Empty;
            object o = CacheImpl.Get(Constants.CS_HOSTNAME, CacheImpl.CacheEntity.Registry);
            // The assignment inside the condition captures the cached text. The empty branch means
            // a non-blank cached value is returned as is.
            if (o != null
                    && (!string.IsNullOrWhiteSpace(hostName = o.ToString())))
            {
            }
            else
            {
                string method = "getCommServHostName";
                // The ?? keeps the result non-null, so callers get "" instead of null when the
                // value is absent.
                hostName = readRegistry(null, Constants.CS_CATEGORY, Constants.CS_HOSTNAME) ?? string.Empty;
                LogUtil.getLogger().DebugLvl(method, 2, " CS hostname [{0}]", hostName);
                if (!string.IsNullOrWhiteSpace(hostName))
                {
                    CacheImpl.Add(Constants.CS_HOSTNAME, hostName, CacheImpl.CacheEntity.Registry);
                }
                else
                {
                    LogUtil.getLogger().DebugLvl(method, 1, " ERROR: CS host name is empty ");
                }
            }
            return hostName;
        }

        /// <summary>
        /// Same caching rule as getCommServHostName, applied to the CS client name: non-blank
        /// values are cached, blanks are re-read each time.
        /// </summary>
        public static String getCommServClientName()
        {
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return string.Empty;
            }
            string clientName = string.Empty;
            object o = CacheImpl.Get(Constants.CS_CLIENTNAME, CacheImpl.CacheEntity.Registry);
            // As above, the assignment in the condition both reads the cache and decides whether
            // the registry must be consulted.
            if (o != null
                && (!string.IsNullOrWhiteSpace(clientName = o.ToString())))
            {
            }
            else
            {
                string method = "getCommServClientName";
                clientName = readRegistry(null, Constants.CS_CATEGORY, Constants.CS_CLIENTNAME) ?? string.Empty;
                LogUtil.getLogger().DebugLvl(method, 2, " CS clientname [{0}]", clientName);
                if (!string.IsNullOrWhiteSpace(clientName))
                {
                    CacheImpl.Add(Constants.CS_CLIENTNAME, clientName, CacheImpl.CacheEntity.Registry);
                }
                else
                {
                    LogUtil.getLogger().DebugLvl(method, 1, " ERROR: CS client name is empty ");
                }
            }
            return clientName;
        }

        /// <summary>
        /// Gets the client groups for FLA aggregate search. 
        /// </summary>
        /// <returns>The common delimited list of client group names</returns>
        public static string GetClientGroupsForFLAAggregate()
        {
            // Returns the client group names in lower case. When the registry value is blank or
            // missing, the lower-cased default list is used, and either result is cached.
            string clientGroups = string.Empty;
            object o = CacheImpl.Get(Constants.FLA_CLIENT_GROUP_CACHE_KEY, CacheImpl.CacheEntity.Registry);

            //Checking Cache for clientgroup name for solr facet search
            if (o == null || (string.IsNullOrWhiteSpace(clientGroups = o.ToString())))
            {
                clientGroups = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.FLA_CLIENT_GROUP_REG_KEY) ?? string.Empty;
                LogUtil.getLogger().DebugLvl("GetClientGroupsForFLAAggregate", 5
                    , "Fetched Client Groups [{0}] from registry key : [{1}]", Constants.FLA_CLIENT_GROUP_REG_KEY, clientGroups);

                if (string.IsNullOrWhiteSpace(clientGroups))
                {
                    // Lower-casing both sources lets callers compare group names without worrying
                    // about case.
                    clientGroups = Constants.FLA_CLIENT_GROUP_REG_DEFAULT_VALUES.ToLower();   // setting default values to the FLA client group name
                    LogUtil.getLogger().DebugLvl("GetClientGroupsForFLAAggregate", 5
                    , "[{0}] registry key value is Empty, Adding Default values. [{1}]", Constants.FLA_CLIENT_GROUP_REG_KEY, clientGroups);
                }
                else
                {
                    clientGroups = clientGroups.ToLower();
                }

                // The default list is cached too, so a registry value added later is not seen
                // while this cache entry exists.
                CacheImpl.Add(Constants.FLA_CLIENT_GROUP_CACHE_KEY, clientGroups, CacheImpl.CacheEntity.Registry);
            }
            else if (o != null && !string.IsNullOrWhiteSpace(clientGroups = o.ToString()))
            {
                // This branch runs only when the cached value is non-blank, and then simply
                // re-reads the same text.
                clientGroups = o.ToString();
            }
            return clientGroups;
        }

        /// <summary>
        /// A development-mode app setting, if present, names the registry value to read instead of
        /// the standard alias. Service mode returns an empty string.
        /// </summary>
        public static string getComplianceSite()
        {
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return string.Empty;
            }
            try
            {
                // AppSettingsReader.GetValue throws InvalidOperationException when the key is
                // missing, and that sends control to the catch below.
                string devKey = (string)new AppSettingsReader().GetValue(Constants.DEV_MODE_COMP_USER, typeof(System.String));

                // If the app setting exists but its registry value does not, this returns null and
                // does not fall back to the alias.
                return readRegistry(null, Constants.WEBSEARCH_CAT, devKey);
            }
            catch
            {
                // Normal path when no development key is configured: read the standard alias
                // value.
                return readRegistry(null, Constants.WEBSEARCH_CAT, Constants.COMP_ALIAS);
            }
        }

        /// <summary>
        /// Same development-override pattern as getComplianceSite, for the end-user site alias.
        /// </summary>
        public static String getEndUserSite()
        {
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return string.Empty;
            }
            try
            {
                String devKey = (String)new AppSettingsReader().GetValue(Constants.DEV_MODE_END_USER, typeof(System.String));
                return readRegistry(null, Constants.WEBSEARCH_CAT, devKey);
            }
            catch
            {
                return readRegistry(null, Constants.WEBSEARCH_CAT, Constants.EU_ALIAS);
            }
        }

        /// <summary>
        /// Same development-override pattern, for the XML viewer alias.
        /// </summary>
        public static String getXmlViewerAlias()
        {
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return string.Empty;
            }
            try
            {
                String devKey = (String)new AppSettingsReader().GetValue(Constants.DEV_MODE_XML_VIEWER, typeof(System.String));
                return readRegistry(null, Constants.WEBSEARCH_CAT, devKey);
            }
            catch
            {
                return readRegistry(null, Constants.WEBSEARCH_CAT, Constants.XML_VIEWER_ALIAS);
            }
        }

        /// <summary>
        /// Same development-override pattern, for the search admin site alias.
        /// </summary>
        public static String getSearchAdminSite()
        {
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return string.Empty;
            }
            try
            {
                String devKey = (String)new AppSettingsReader().GetValue(Constants.DEV_MODE_SEARCH_ADMIN, typeof(System.String));
                return readRegistry(null, Constants.WEBSEARCH_CAT, devKey);
            }
            catch
            {
                return readRegistry(null, Constants.WEBSEARCH_CAT, Constants.SEARCH_ADMIM_ALIAS);
            }
        }

        /// <summary>
        /// Tells whether MongoDB connections should use SSL. The decision is cached as a bool and
        /// read back by casting.
        /// </summary>
        private static bool IsMongoDbSSLEnabled()
        {
            bool enableMongoDbSSL = false;
            string enabledMongoSSL = string.Empty;
            object o = CacheImpl.Get(Constants.MONGODB_SSL_ENABLED, CacheImpl.CacheEntity.Registry);
            if (o == null)
            {
                enabledMongoSSL = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.MONGODB_SSL_ENABLED) ?? string.Empty;
                LogUtil.getLogger().DebugLvl("dmConf::IsMongoDbSSLEnabled", 5
                    , "Fetched Client Groups [{0}] from registry key : [{1}]", Constants.MONGODB_SSL_ENABLED, enableMongoDbSSL);

                // "True" and "true" reach the else-if, with TryParse having already set true. "",
                // "False" and "yes" all end up false. An absent value counts as blank.
                if (string.IsNullOrWhiteSpace(enabledMongoSSL) || bool.FalseString == enabledMongoSSL
                    || (!bool.TryParse(enabledMongoSSL, out enableMongoDbSSL)))
                {
                    enableMongoDbSSL = false;   // setting default values to MONGODB_SSL_ENABLED_DEFAULT_VALUES
                    LogUtil.getLogger().DebugLvl("dmConf::IsMongoDbSSLEnabled", 5
                    , "[{0}] registry key value is Empty, Adding Default values. [{1}]", Constants.MONGODB_SSL_ENABLED, enableMongoDbSSL);
                }
                else if (bool.TrueString == enabledMongoSSL)
                {
                    // Reached only for the exact text "True". Other true spellings were already
                    // set by TryParse above.
                    enableMongoDbSSL = true;
                }

                // The value is cached as a bool, which is what the cast in the else-branch
                // expects.
                CacheImpl.Add(Constants.MONGODB_SSL_ENABLED, enableMongoDbSSL, CacheImpl.CacheEntity.Registry);
            }
            else if (o != null)
            {
                // The cast assumes the cached object is a bool, which this method is the one to
                // store.
                enableMongoDbSSL = (bool)o;
            }
            return enableMongoDbSSL;
        }

        /// <summary>
        /// Returns the registry credential text for the dummy user and caches it with an expiry,
        /// unlike most settings here. An absent value is cached as "". The log records only the
        /// key, never the value.
        /// </summary>
        public static String GetGDPRDummyUserCred()
        {
            string dummyUserCred = string.Empty;
            object o = CacheImpl.Get(Constants.GDPR_DUMMY_USER_CRED_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null)
            {
                dummyUserCred = readRegistry(null, CgConstants.WEBSEARCH_CAT, Constants.GDPR_DUMMY_USER_CRED_KEY) ?? string.Empty;
                LogUtil.getLogger().DebugLvl("GetGDPRDummyUserCred", 10
                    , "Fetched dummy user details from registry key : [{0}]", Constants.GDPR_DUMMY_USER_CRED_KEY);

                // We don't know what we are storing in this valuemost likely it is the realy  user password, so adding to cache for only cache duration
                CacheImpl.AddWithExpiry(Constants.GDPR_DUMMY_USER_CRED_KEY, dummyUserCred, CacheImpl.CacheEntity.Registry);
            }
            else
            {
                dummyUserCred = o.ToString();
                LogUtil.getLogger().DebugLvl("GetGDPRDummyUserCred", 10
                    , "Got [{0}] registry key value from cache", Constants.GDPR_DUMMY_USER_CRED_KEY);
            }
            return dummyUserCred;
        }

        public static bool InventoryUpdateHandlersDone(int dsId)
        {
            bool isInventoryHandlersUpdated = false;
            // These per-datasource flags live in the default cache entity, keyed by dsId through
            // the mask. They are never read from the registry, so they are false until a setter
            // stores true.
            object o = CacheImpl.Get(string.Format(Constants.MASK_INVENTORY_DATASOURCE_UPDATE_HANLDERS_KEY,dsId));
            if (o != null)
            {
                // A cached value that does not parse leaves the flag false.
                bool.TryParse(o.ToString(), out isInventoryHandlersUpdated);
            }

            return isInventoryHandlersUpdated;
        }

        public static bool IsEdiscoveryDatasourceUpgraded(int dsId)
        {
            bool isEdiscoveryDatasourceUpgraded = false;
            // Same pattern as InventoryUpdateHandlersDone, with its own key mask.
            object o = CacheImpl.Get(string.Format(Constants.MASK_EDISCOVERY_DATASOURCE_UPGRADE_KEY, dsId));
            if (o != null)
            {
                bool.TryParse(o.ToString(), out isEdiscoveryDatasourceUpgraded);
            }

            return isEdiscoveryDatasourceUpgraded;
        }

        public static void SetInventoryHandlersUpdated(int dsId, bool isInventoryHandlersUpdated)
        {
            // Stores the flag under the key InventoryUpdateHandlersDone reads. It is a cache write
            // only, so the flag is lost whenever the cache entry goes.
            CacheImpl.Add(string.Format(Constants.MASK_INVENTORY_DATASOURCE_UPDATE_HANLDERS_KEY, dsId), isInventoryHandlersUpdated);
        }

        public static void SetEdiscoveryDatasourceUpgraded(int dsId, bool isEdiscoveryDatasourceUpgraded)
        {
            // Counterpart of IsEdiscoveryDatasourceUpgraded, with the same key mask.
            CacheImpl.Add(string.Format(Constants.MASK_EDISCOVERY_DATASOURCE_UPGRADE_KEY, dsId), isEdiscoveryDatasourceUpgraded);
        }

        /// <summary>
        /// Gets the MongoDB host, port and encrypted credential for a client from the commserv
        /// database through a stored procedure, and passes them to GetMongoDbConnectionString. When
        /// no connection string is available or no usable row comes back, the result is an empty
        /// string.
        /// </summary>
        private static string GetMongoConnectionStringFromCS(uint clientId = 0, String instanceName = "Instance001")
        {
            string dbInstanceName = string.Empty;
            string encryptedmongoCreds = string.Empty;
            string dbName = string.Empty;
            int port = 0;
            // In service mode this is the string given to SetDBInfo. Otherwise it is built from
            // the registry.
            string connectionString = GetCommServDBConnectionString();
            if (!string.IsNullOrWhiteSpace(connectionString))
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    string spName = "APPGetMongoConnectionString";
                    SqlParameter param1 = new SqlParameter("@clientId", SqlDbType.Int);
                    if (clientId == 0)
                    {                        
                        // A clientId of 0 is replaced with the local client's id from the native
                        // helper before the query runs.
                        CVClientIdManaged.getClientId(ref clientId);
                    }
                    param1.Value = clientId;

                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }

                    using (SqlCommand cmd = new SqlCommand(spName, conn) { CommandType = CommandType.StoredProcedure })
                    {
                        cmd.Parameters.Add(param1);
                        // SingleRow lets the provider stop after the first row, so the loop body
                        // runs at most once in practice.
                        System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.SingleRow);
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // A nonzero r_errorCode is only logged. The host stays empty, so
                                // the final result is an empty string.
                                if (dr.GetInt32(dr.GetOrdinal("r_errorCode")) != 0)
                                {
                                    string errorMsg = dr.GetString(dr.GetOrdinal("r_errorMessage"));
                                    LogUtil.getLogger().DebugLvl("dmConf::GetMongoConnectionStringFromCS", 1, "Error: [{0}] occurred while reading mongodb config", errorMsg);
                                }
                                else
                                {
                                    dbInstanceName = dr.GetString(dr.GetOrdinal("r_host"));                                    
                                    port = dr.GetInt32(dr.GetOrdinal("r_port"));
                                    encryptedmongoCreds = dr.GetString(dr.GetOrdinal("r_authcred"));
                                }
                            }
                        }
                    }
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            // The decryption and URL building happen outside the SQL connection's scope. An empty
            // host makes the result empty.
            return GetMongoDbConnectionString(dbInstanceName, port, encryptedmongoCreds);
        }

        /// <summary>
        /// Returns the MongoDB URL for a client, caching it per clientId in the one-hour cache
        /// entity. Exceptions from SQL, the native calls or URL building are logged, and an empty
        /// string is returned.
        /// </summary>
        public static string GetMongoConnectionString(uint clientId = 0, string instanceName = "Instance001")
        {
            string method = "dmConf::GetMongoConnectionString";
            string connectionString = string.Empty;
            try
            {
                // The key uses clientId as passed. A call with 0 and a call with the resolved id
                // therefore get separate cache entries.
                var cacheKey = string.Format(Constants.MONGO_CONNECTION_STRING_CACHE_KEY, clientId);
                object o = CacheImpl.Get(cacheKey);
                // A blank cached value counts as a miss, so an empty result stored earlier is
                // fetched again.
                if (o != null
                    && (!string.IsNullOrWhiteSpace(connectionString = o.ToString())))
                {
                }
                else
                {
                    connectionString = GetMongoConnectionStringFromCS(clientId, instanceName);                    
                    // The result is cached even when empty. The blank check above then treats it
                    // as a miss on the next call.
                    CacheImpl.Add(cacheKey, connectionString, CacheImpl.CacheEntity.OneHourObjects);
                }
            }
            catch (Exception e)
            {
                LogUtil.getLogger("WebServer").logException(method, e);
            }
            return connectionString;
        }

        /// <summary>
        /// Builds a MongoDB URL from host, port and an encrypted, length-prefixed credential. A
        /// blank host gives an empty string, and an empty credential gives a URL without a user.
        /// </summary>
        private static string GetMongoDbConnectionString(string mongoInstance,int mongoport, string encryptedMongoCred)
        {
            string mongoCred = string.Empty;
            string mongoPassword = string.Empty;
            if (!string.IsNullOrWhiteSpace(encryptedMongoCred))
            {
                // Same layout as the SQL credentials: two digits for the user name's length, then
                // the user name, then the password. "04userpass99" gives user "user" and password
                // "pass99".
                string decryptedCred = GetDecryptedPassword(encryptedMongoCred);
                int mongoUserLength = 0;
                // A prefix that is not numeric fails TryParse and leaves both parts empty, so no
                // user is written into the URL.
                if (int.TryParse(decryptedCred.Substring(0, 2), out mongoUserLength))
                {
                    mongoCred = decryptedCred.Substring(2, mongoUserLength);
                    mongoPassword = decryptedCred.Substring(2 + mongoUserLength);
                }
            }

            if (!string.IsNullOrWhiteSpace(mongoInstance))
            {
                MongoUrlBuilder connectionString = new MongoUrlBuilder();
                // Host and port go into the server address unchanged. A port of 0 from an empty
                // query result is passed as is.
                connectionString.Server = new MongoServerAddress(mongoInstance,mongoport);
                // Without a credential the URL names no user: the driver refuses an empty one.
                if (!string.IsNullOrEmpty(mongoCred))
                {
                    connectionString.Username = mongoCred;
                    connectionString.Password = mongoPassword;
                }
                // The SSL flag is looked up on every URL build, but IsMongoDbSSLEnabled itself
                // serves it from the cache after the first read.
                if (IsMongoDbSSLEnabled())
                {
                    connectionString.UseSsl = true;
                }
                return connectionString.ToMongoUrl().Url;
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the connection string for the DM2 database and caches it in m_dm2ConnectString.
        /// Service mode returns the string given to SetDBInfo.
        /// </summary>
        public static String GetDBConnectionString(String instanceName)
        {
            if (m_mode == CALLMODE.SERVICEMODE) {
                return m_dm2ConnectString;
            }

            // Same lazy rule as the commserv string: only a fully built string is kept, and the
            // early returns leave the field empty for a retry.
            if (String.IsNullOrEmpty(m_dm2ConnectString))
            {
                LogUtil.getLogger().DebugLvl("dmConf::GetDBConnectionString()", 5, "DM2 Connection not found in cache. Reading registry..");
                long sqlAuthType = readRegistryNumber(instanceName, "Database", "nSQLAuthType", 0);
                // The server comes from sDM2INSTANCE, and no port is read or appended for this
                // database.
                String dbInstanceName = readRegistry(instanceName, "Database", "sDM2INSTANCE");
                //Adding default name DM2 as DB_NAME as key to gets deleted from Registery by DM Manager.
                string dbName = string.Empty;
                try
                {
                    // The database name comes from the app config. When the key is missing,
                    // GetValue throws and the default name below is used.
                    dbName = (string)new AppSettingsReader().GetValue(Constants.DB_NAME, typeof(System.String));
                }
                catch
                {
                    dbName = Constants.DEFAULT_DB_NAME;
                }

                if (1 == sqlAuthType)
                {
                    // Example with integrated security: "server=H\I;database=<dbName>;Integrated
                    // Security=True;".
                    m_dm2ConnectString = String.Format("server={0};database={1};Integrated Security=True;", dbInstanceName, dbName);
                }
                else //sql server authentication
                {
                    String sqlUser = String.Empty;
                    String sqlPass = String.Empty;
                    // This database always uses its own pDM2ACCESS credential, not the one chosen
                    // by AccessKey.
                    String encrypedstr = readRegistry(instanceName, "Database", "pDM2ACCESS");
                    StringBuilder decryptString = new StringBuilder(1024);
                    int bufferSize = decryptString.Capacity;
                    if (String.IsNullOrWhiteSpace(encrypedstr))
                    {
                        LogUtil.getLogger().DebugLvl("dmConf::GetDBConnectionString()", 1
                            , " ERROR:: Connection string Cannot be found in the registry. For key [Database\\pDM2ACCESS]");
                        return String.Empty;
                    }
                    int iRetValue = 0;
                    // The assignment inside the test keeps the native code for the log line. A
                    // failure returns null, while a missing value above returns "".
                    if ((iRetValue = DecryptString(encrypedstr, ref decryptString, ref bufferSize)) != 0)
                    {
                        LogUtil.getLogger().DebugLvl("dmConf::GetDBConnectionString()", 1
                            , string.Format("Decrypt of password failed with return value {0} ", iRetValue));
                        return null;
                    }

                    if (decryptString != null)
                    {
                        string decStr = decryptString.ToString();
                        int userNameLength = int.Parse(decStr.Substring(0, 2));
                        sqlUser = decStr.Substring(2, userNameLength);
                        sqlPass = decStr.Substring(userNameLength + 2);
                    }

                    // Same user/password layout as the commserv string, with the configured
                    // database name in place of a fixed one.
                    m_dm2ConnectString = "server=" + dbInstanceName + ";database=" + dbName + ";uid=" + sqlUser + ";pwd=" + sqlPass + ";";
                }
            }
            return m_dm2ConnectString;
        }

        /// <summary>
        /// Encrypts clear text with the native ANSI routine. Null input gives null, and a nonzero
        /// native result also gives null. Empty input is passed to the native call.
        /// </summary>
        public static string getEncryptedString(string clearPassword)
        {
            if (clearPassword == null) return clearPassword;
            StringBuilder cryptString = new StringBuilder(1024);
            int bufferSize = cryptString.Capacity;
            uint iret = AppMgrCppSharp.QSDKApiCppSharp.QEncryptPasswordAnsi(clearPassword, cryptString, ref bufferSize);
            if (iret != 0) return null;
            return cryptString.ToString();
        }

        /// <summary>
        /// Service mode returns the host name stored by SetDBInfo. Otherwise it reads sHOSTNAME
        /// under the named Machines section, and a blank section name gives null.
        /// </summary>
        public static String getWebServerHostName(String sectionName)
        {
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return m_clientHostName;
            }
            if (!String.IsNullOrWhiteSpace(sectionName))
            {
                return readRegistry(null, "Machines\\" + sectionName, "sHOSTNAME");
            }
            return null;
        }

        /// <summary>
        /// Resolves the instance name used for every registry read that passes null. The first
        /// non-blank result is cached in m_instanceName for the rest of the process.
        /// </summary>
        public static string getFocus()
        {
            try
            {
                // Resolution runs only while the name is blank. The order is externalInstanceName,
                // then the config file, then the native focus call.
                if (String.IsNullOrWhiteSpace(m_instanceName))
                {
                    if (!String.IsNullOrEmpty(externalInstanceName))
                    {
                        m_instanceName = externalInstanceName;
                    }
                    else
                    {
                        m_instanceName = GetInstanceNameFromConfig();
                        if (String.IsNullOrWhiteSpace(m_instanceName))
                        {
                            // The native focus lookup is the last source tried before the
                            // hard-coded default below.
                            m_instanceName = CVFocusManaged.getFocus();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from the config or native lookup is swallowed. The warning goes to
                // the event log once per process, and the name then falls through to the default.
                if (!m_EventLogged)
                {
                    // The event-log source is the application name, so that source must be usable
                    // by this process.
                    EventLog.WriteEntry(getApplicationName(), String.Format("Application focus assumed as Instance001. Current Process Name: [{0}]", Process.GetCurrentProcess().ProcessName), EventLogEntryType.Warning);
                    m_EventLogged = true;
                }
            }
            if (String.IsNullOrWhiteSpace(m_instanceName))
            {
                // A fixed default keeps every later registry read pointed at some instance, even
                // when all lookups failed.
                m_instanceName = "Instance001";
            }
            return m_instanceName;
        }
        public static String GetInstanceNameFromConfig()
        {
            string instance = string.Empty;
            try
            {
                // A missing app-setting key throws inside GetValue. The empty catch then leaves
                // the result as "".
                instance = (string)new AppSettingsReader().GetValue(Constants.INSTANCE_NAME, typeof(System.String));
            }
            catch
            {
            }
            return instance;
        }

        public static String getApplicationName()
        {
            // Returns a constant, with no registry or config read.
            return DM2Constants.APPLICATION_NAME;
        }

        public static String getWebDBModuleName()
        {
            // Returns a constant module name, with no lookups.
            return Constants.DM2_DB_MODULE_NAME;
        }

        /// <summary>
        /// Service mode returns an empty string. In web mode a missing app-setting key is not
        /// caught here, so the InvalidOperationException reaches the caller.
        /// </summary>
        public static String getQinetixRelease()
        {
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return string.Empty;
            }
            return (String)new AppSettingsReader().GetValue(Constants.QINETIX_RELEASE, typeof(System.String));
        }

        public static int getEDRMPageSize()
        {
            // Starts at 0 so that a failed parse of the cached value falls into the reload branch
            // below.
            int pageSize = 0;
            object o = CacheImpl.Get(Constants.EDRM_PAGE_SIZE, CacheImpl.CacheEntity.AppSetting);
            // Only a cached positive integer is accepted. Zero, negative or unparsable values
            // trigger a reload from app config.
            if (o != null
                && int.TryParse(o.ToString(), out pageSize)
                && pageSize > 0)
            {
            }
            else
            {
                string method = "getEDRMPageSize";
                try
                {
                    string sPageSize = (string)new AppSettingsReader().GetValue(Constants.EDRM_PAGE_SIZE, typeof(System.String));
                    // Missing, unparsable or non-positive config values all become the default
                    // constant. For example, "0" or "abc" gives the default.
                    if (string.IsNullOrEmpty(sPageSize) || !int.TryParse(sPageSize, out pageSize) || pageSize <= 0)
                    {
                        pageSize = Constants.EDRM_PAGE_SIZE_DEFAULT_VALUE;
                    }
                }
                catch (Exception e)
                {
                    LogUtil.getLogger().DebugLvl(method, 1, e.Message);
                    pageSize = Constants.EDRM_PAGE_SIZE_DEFAULT_VALUE;
                }
                LogUtil.getLogger().DebugLvl(method, 3, " EDRM page size : [{0}]", pageSize);

                // The value is cached in the AppSetting entity, separate from registry-backed
                // settings.
                CacheImpl.Add(Constants.EDRM_PAGE_SIZE, pageSize, CacheImpl.CacheEntity.AppSetting);
            }
            return pageSize;
        }
        public static bool IsCheckinViaWS()
        {

            // Only presence matters. An existing but empty value counts as true, and nothing is
            // cached, so each call reads the registry.
            if (readRegistry(null, Constants.WEBSEARCH_CAT, Constants.MOSS_CAT) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decrypts an encrypted password to clear text. Null or empty input is logged as an error,
        /// and both that case and a nonzero native result give null.
        /// </summary>
        public static string GetDecryptedPassword(string serviceEncryptedPassword)
        {
            var logger = LogUtil.getLogger();
            if (string.IsNullOrEmpty(serviceEncryptedPassword))
            {
                string msg = "Input is blank.";
                logger.Error("dmConf:GetDecryptedPassword", msg);
                return null;
            }

            StringBuilder decryptString = new StringBuilder(1024);
            int bufferSize = decryptString.Capacity;
            // The buffer's 1024-character capacity caps the length of the decrypted text.
            if (AppMgrCppSharp.QSDKApiCppSharp.QDecryptPasswordAnsi(serviceEncryptedPassword, decryptString, ref bufferSize) != 0)
            {
                return null;
            }
            return decryptString.ToString();
        }

        public static String getBrowseServiceLocation()
        {
            // Not cached: every call reads the registry. An empty or missing value is replaced by
            // a fixed local default address.
            string value = readRegistry(getFocus(), Constants.WEBSEARCH_CAT, Constants.BROWSE_SERVICE_URL);
            if (string.IsNullOrEmpty(value))
            {
                value = "http://localhost/cvbrowse";
            }
            return value;
        }

        public static String getRScriptLocation()
        {
            // Not cached. The raw value is logged before an empty or missing value is replaced by
            // the default constant.
            string value = readRegistry(getFocus(), Constants.WEBSEARCH_CAT, Constants.RSCRIPT_LOCATION);
            LogUtil.getLogger().DebugLvl("getRScriptLocation", 2
                    , "rScriptUrl is : [{0}]", value);
            if (string.IsNullOrEmpty(value))
            {
                value = Constants.RSCRIPT_LOCATION_DEFAULT;
            }
            return value;
        }

        public static bool isFederation()
        {
            //Get Value from Cache if value is NULL from Registry
            bool federationEnabled = false;
            // The cached entry is a bool. Its ToString text "True" or "False" parses back with
            // bool.TryParse.
            object o = CacheImpl.Get(Constants.FEDERATION, CacheImpl.CacheEntity.Registry);
            if (o != null && bool.TryParse(o.ToString(), out federationEnabled))
            {
            }
            else
            {
                string method = "isFederation";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.FEDERATION);
                // Only the exact text "1" enables federation. "true" or "2" leaves it off.
                if (!string.IsNullOrWhiteSpace(sValue) && (sValue == "1"))
                {
                    federationEnabled = true;
                }
                LogUtil.getLogger().DebugLvl(method, 2
                , " Federation Search enabled : [{0}]", federationEnabled.ToString());
                // The outcome is cached either way, so a registry change is not seen while the
                // entry exists.
                CacheImpl.Add(Constants.FEDERATION, federationEnabled, CacheImpl.CacheEntity.Registry);
            }
            return federationEnabled;
        }

        public static bool isNewDownloadSeq()
        {
            //Get Value from Cache if value is NULL from Registry
            bool isNewDownload = false;
            // Same pattern as isFederation: only a registry value of exactly "1" turns the flag
            // on.
            object o = CacheImpl.Get(Constants.NEW_DOWNLOAD, CacheImpl.CacheEntity.Registry);
            if (o != null && bool.TryParse(o.ToString(), out isNewDownload))
            {
            }
            else
            {
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.NEW_DOWNLOAD);
                if (!string.IsNullOrWhiteSpace(sValue) && (sValue == "1"))
                {
                    isNewDownload = true;
                }
                LogUtil.getLogger().DebugLvl("isNewDownloadSeq", 2
                , " NewDownloadSeq enabled : [{0}]", isNewDownload.ToString());
                CacheImpl.Add(Constants.NEW_DOWNLOAD, isNewDownload, CacheImpl.CacheEntity.Registry);
            }
            return isNewDownload;
        }

        public static bool isNewExportSeq()
        {
            //Get Value from Cache if value is NULL from Registry
            bool isNewExport = true;
            // The default is true here, and only the exact text "0" turns it off. Any other value,
            // or none, keeps it on.
            object o = CacheImpl.Get(Constants.NEW_EXPORT, CacheImpl.CacheEntity.Registry);
            if (o != null && bool.TryParse(o.ToString(), out isNewExport))
            {
            }
            else
            {
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.NEW_EXPORT);
                if (!string.IsNullOrWhiteSpace(sValue) && (sValue == "0"))
                {
                    isNewExport = false;
                }
                LogUtil.getLogger().DebugLvl("isNewExportSeq", 2
                , " isNewExportSeq enabled : [{0}]", isNewExport.ToString());
                CacheImpl.Add(Constants.NEW_EXPORT, isNewExport, CacheImpl.CacheEntity.Registry);
            }
            return isNewExport;
        }


        public static int getEvMgrSPortNumber()
        {
            // Starts from the default port constant, which is returned when the value is absent or
            // empty.
            int iport = Constants.EVNT_MANAGER_SPORT;
            String sport = readRegistry(getFocus(), Constants.EMGR_CAT, Constants.EMGR_SPORT_KEY);
            if (!String.IsNullOrEmpty(sport))
            {
                // TryParse writes 0 on failure, so a non-numeric value such as "abc" returns 0
                // instead of the default. The result is not cached.
                Int32.TryParse(sport, out iport);
            }
            return iport;
        }

        public static Object getRegistryValue(String keyName, String valueName, Object defaultValue)
        {
            // Direct Windows registry read using a full key path that includes the hive.
            // Registry.GetValue returns null if the key is missing and defaultValue if only the
            // value is missing.
            return Microsoft.Win32.Registry.GetValue(keyName, valueName, defaultValue);
        }

        public static String getLotusNotesInstallDir()
        {
            // The "as String" cast gives null if the stored value is not a string, for example a
            // DWORD.
            return getRegistryValue(Constants.LOTUS_NOTES_REGISTRY, Constants.LOTUS_NOTES_PATH, String.Empty) as String;
        }

        /// <summary>
        /// Checks a single folder name, not a path, for a fixed set of reserved characters. Null or
        /// empty input counts as valid and returns false.
        /// </summary>
        public static bool containsInvalidCharacterForFolderCreation(string folderName)
        {
            if (String.IsNullOrEmpty(folderName))
            {
                return false;
            }
            // check if the folder name contains invalid character.
            if (folderName.Contains("\\")
                || folderName.Contains("/")
                || folderName.Contains(":")
                || folderName.Contains("*")
                || folderName.Contains("\"") // this is a single character
                || folderName.Contains("<")
                || folderName.Contains(">")
                || folderName.Contains("|"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Encode base64 string(given data encoded as base64 string)
        /// And then CVEncrypt, to make data secured.
        /// </summary>
        /// <param name="base64EncodedString">Base 64 encoded string.</param>
        /// <param name="onErrorReturnInput">Flag specifies what to do when errror occurs while encrypting
        /// value false - returns empty string value.
        /// value true - returns input ( base64EncodedString ) value.
        /// </param>
        /// <returns>CVEncrypted string</returns>
        public static string decodeBase64AndCVEncrypt(string base64EncodedString, bool onErrorReturnInput = false)
        {
            // Takes Base64 text, decodes it as UTF-8 and encrypts the clear text natively. Blank
            // input returns "", and failures return "" unless onErrorReturnInput asks for the
            // input back.
            string method = "dmConf:decodeBase64AndCVEncrypt";
            string returnValue = string.Empty;
            if (!string.IsNullOrWhiteSpace(base64EncodedString))
            {
                try
                {
                    // decodePass wraps any Base64 format error in a new Exception. The catch below
                    // only logs it, so processing continues to the fallback check.
                    string decodedValue = decodePass(base64EncodedString);
                    // A blank decoded value is not encrypted at all. A failed encryption gives
                    // null from getEncryptedString, and both cases reach the fallback check as
                    // blank.
                    returnValue = string.IsNullOrWhiteSpace(decodedValue) ? string.Empty : getEncryptedString(decodedValue);
                }
                catch (Exception ex)
                {
                    LogUtil.getLogger().logException(method, ex);
                }

                // With the flag set, the caller gets its original Base64 text back whenever
                // encryption produced nothing.
                if (string.IsNullOrWhiteSpace(returnValue) && onErrorReturnInput)
                {
                    returnValue = base64EncodedString;
                    LogUtil.getLogger().DebugLvl(method, 2
                    , "Encryption failed, using input as return value");
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Decrypts CV encrpted string value And Encode the value to base64 format.
        /// Usually used to return cli password value to client in base64 format.
        /// </summary>
        /// <param name="cvPwdString">CVPassword string. (for e.g cli password)</param>
        /// <param name="onErrorReturnInput">Flag specifies what to do when errror occurs while decrypting and/or 
        /// encoding values.
        /// value false - returns empty string value.
        /// value true - returns input ( cvPwdString ) value.
        /// </param>
        /// <returns>Base 64 ecoded string.</returns>
        public static string decodeCVPwdAndEncodeBase64(string cvPwdString, bool onErrorReturnInput = false)
        {
            // Reverse of decodeBase64AndCVEncrypt: decrypts natively, then encodes the clear text
            // as UTF-8 Base64. On failure the result is "" or the input, depending on
            // onErrorReturnInput.
            string returnValue = string.Empty;
            string method = "dmConf:decodeCVPwdAndEncodeBase64";
            if (!string.IsNullOrWhiteSpace(cvPwdString))
            {
                try
                {
                    string decryptedPassword = GetDecryptedPassword(cvPwdString);
                    // GetDecryptedPassword returns null for failures. That null counts as blank
                    // here and yields "" instead of an encoding attempt.
                    returnValue = string.IsNullOrWhiteSpace(decryptedPassword) ? string.Empty : encodePass(decryptedPassword);
                }
                catch (Exception ex)
                {
                    LogUtil.getLogger().logException(method, ex);
                }
                // The fallback log line includes the original input value.
                if (string.IsNullOrWhiteSpace(returnValue) && onErrorReturnInput)
                {
                    LogUtil.getLogger().DebugLvl(method, 2
                        , "Decryption failed, using input ({0}) as return value", cvPwdString);
                    returnValue = cvPwdString;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Encode base64 string(given data encoded as base64 string)
        /// And then CVEncrypt, to make data secured.
        /// </summary>
        /// <param name="base64EncodedString">Base 64 encoded string.</param>
        /// <param name="onErrorReturnInput">Flag specifies what to do when errror occurs while encrypting
        /// value false - returns empty string value.
        /// value true - returns input ( base64EncodedString ) value.
        /// </param>
        /// <returns>five part CVEncrypted string(chunks of encrypted data) separated by "."</returns>
        public static string decodeBase64AndCVEncryptChunks(string base64EncodedString, bool onErrorReturnInput = false)
        {
            // Processes dot-separated chunks one at a time. Blank input is returned unchanged, and
            // blank chunks between dots are dropped.
            string returnValue = base64EncodedString;
            if (!string.IsNullOrWhiteSpace(base64EncodedString))
            {
                StringBuilder returnBuilder = new StringBuilder();
                var chunks = base64EncodedString.Split('.').Where(eachChunk => !string.IsNullOrWhiteSpace(eachChunk));
                foreach (var eachChunk in chunks)
                {
                    // Each chunk is processed with onErrorReturnInput forced to true, so a chunk
                    // that fails comes back as its own input. The method's own flag is not passed
                    // on.
                    string eachChunkDecodedVal = decodeBase64AndCVEncrypt(eachChunk, true);
                    // Every chunk is followed by ".". For "QQ==.Qg==" the result is "E1.E2.",
                    // where E1 and E2 are the encrypted chunks, with a trailing dot.
                    returnBuilder.Append(eachChunkDecodedVal).Append(".");
                }

                // Input that has only dots and whitespace yields "", because every chunk was
                // filtered out.
                returnValue = returnBuilder.ToString();
            }

            return returnValue;
        }
        /// <summary>
        /// Decrypts CV encrpted string value And Encode the value to base64 format.
        /// Usually used to return cli password value to client in base64 format.
        /// </summary>
        /// <param name="cvPwdString">CVPassword string. (for e.g cli password)</param>
        /// <param name="onErrorReturnInput">Flag specifies what to do when errror occurs while decrypting and/or 
        /// encoding values.
        /// value false - returns empty string value.
        /// value true - returns input ( cvPwdString ) value.
        /// </param>
        /// <returns>Five part Base 64 ecoded string(chunks of encrypted data) separated by ".".</returns>
        public static string decodeCVPwdAndEncodeBase64Chunks(string cvPwdString, bool onErrorReturnInput = false)
        {
            // Reverse of decodeBase64AndCVEncryptChunks. Blank input is returned unchanged.
            string returnValue = cvPwdString;
            if (!string.IsNullOrWhiteSpace(cvPwdString))
            {
                var chunks = cvPwdString.Split('.');
                // Split always returns at least one element, so this test always passes.
                if (chunks.Length > 0)
                {
                    StringBuilder returnBuilder = new StringBuilder();
                    foreach (var eachChunk in chunks.Where(eachChunk => !string.IsNullOrWhiteSpace(eachChunk)))
                    {
                        // Unlike the encrypting variant, the caller's flag is passed through. With
                        // false, a failed chunk contributes "" followed by ".".
                        returnBuilder.Append(decodeCVPwdAndEncodeBase64(eachChunk, onErrorReturnInput)).Append(".");
                    }

                    returnValue = returnBuilder.ToString();
                }

            }
            return returnValue;
        }

        public static string EncodeBase64(string plainString)
        {
            // Plain UTF-8 Base64 encoding. Null input makes Encoding.GetBytes throw
            // ArgumentNullException, unlike encodePass, which passes null through.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainString));
        }

        public static string DecodeBase64(string encodedString)
        {
            // Malformed input makes Convert.FromBase64String throw FormatException, which is not
            // caught here.
            var data = Convert.FromBase64String(encodedString);
            return Encoding.UTF8.GetString(data);
        }

        public static bool isSkipAuth()
        {
            // Only presence matters: any value, even an empty one, makes this true. The result is
            // not cached.
            return readRegistry(null, Constants.WEBSEARCH_CAT, Constants.SKIP_AUTH_KEY) != null;
        }

        /// <summary>
        /// GetMaxLogFileForEdgeMonitor
        /// </summary>
        /// <returns>maximum number of log file for edge monitor</returns>
        public static int GetMaxLogFileForEdgeMonitor()
        {
            // Used only when neither the cache nor the registry supplies a value.
            int maxLogFileCount = 1000; // default value
            object maxLogFileCountObj = CacheImpl.Get(Constants.MAX_LOG_FILES_FOR_EDGE, CacheImpl.CacheEntity.Registry);
            // A cached value must parse as a positive integer. Otherwise the registry is read
            // again.
            if (maxLogFileCountObj == null || !int.TryParse(maxLogFileCountObj.ToString(), out maxLogFileCount) || maxLogFileCount <= 0)
            {
                string method = "GetMaxLogFileForEdgeMonitor";
                string registryMaxLogFileCount = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.MAX_LOG_FILES_FOR_EDGE);
                if (!string.IsNullOrEmpty(registryMaxLogFileCount))
                {
                    // A non-numeric registry value makes TryParse write 0. That 0 is cached and
                    // returned, and because the check above rejects values of 0 or less, it is
                    // read again on every call.
                    if (!int.TryParse(registryMaxLogFileCount, out maxLogFileCount))
                    {
                        LogUtil.getLogger().DebugLvl(method, 1, " ERROR: Failed to parse the maxLogFilesForEdge value found in Registry [{0}]", registryMaxLogFileCount);
                    }
                }

                LogUtil.getLogger().DebugLvl(method, 1, " MaxLogFilesForEdge value  : [{0}]", maxLogFileCount);
                // The value is cached whatever its source: the default 1000, a parsed registry
                // value, or 0.
                CacheImpl.Add(Constants.MAX_LOG_FILES_FOR_EDGE, maxLogFileCount, CacheImpl.CacheEntity.Registry);

            }
            return maxLogFileCount;
        }
        /// <summary>
        /// Is pruning enabled for CD policy with legal hold enabled. 
        /// </summary>
        public static bool IsPrunningEnabledForCDPolicyWithLegalHold()
        {
            // Not cached, so each call reads the registry. Only "true" in any letter case enables
            // pruning, and anything else, including an absent value, gives false.
            bool isEnabled = false;
            var prunePolicyItemsValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.SPRUNE_POLICY_ITEMS_REG);
            if (!string.IsNullOrWhiteSpace(prunePolicyItemsValue) && bool.TrueString.Equals(prunePolicyItemsValue, StringComparison.InvariantCultureIgnoreCase))
            {
                isEnabled = true;
            }
            return isEnabled;
        }

        public static bool IsSecurityDisabledForSuggestion()
        {
            // Cached boolean flag. Only a registry value equal to "true", ignoring case, sets it,
            // and the result is cached either way.
            bool isSecurityDisabled = false;
            object o = CacheImpl.Get(Constants.SUGGEST_WO_SECURITY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out isSecurityDisabled))
            {
                string method = "IsSecurityDisabledForSuggestion";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.SUGGEST_WO_SECURITY);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
                {
                    isSecurityDisabled = true;
                }
                LogUtil.getLogger().DebugLvl(method, 2
                , " Security disabled for suggestion : [{0}]", isSecurityDisabled.ToString());
                CacheImpl.Add(Constants.SUGGEST_WO_SECURITY, isSecurityDisabled, CacheImpl.CacheEntity.Registry);
            }
            return isSecurityDisabled;
        }

        /// <summary>
        /// Cached flag read from the registry value named by ALLOW_FAKE_USER. Only "true", ignoring
        /// case, enables it, and an absent or other value gives false.
        /// </summary>
        public static bool AllowFakeResourceDomainUser
        {
            get
            {
                bool allowFakeUser = false;
                string keyName = Constants.ALLOW_FAKE_USER;
                object o = CacheImpl.Get(keyName, CacheImpl.CacheEntity.Registry);
                if (o == null || !bool.TryParse(o.ToString(), out allowFakeUser))
                {
                    string method = "AllowFakeResourceDomainUser";
                    string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, keyName);
                    if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
                    {
                        allowFakeUser = true;
                    }
                    LogUtil.getLogger().DebugLvl(method, 2
                    , "Allow user with same alias on the resource domain  : [{0}]", allowFakeUser.ToString());
                    CacheImpl.Add(keyName, allowFakeUser, CacheImpl.CacheEntity.Registry);
                }
                return allowFakeUser;
            }
        }

        /// <summary>
        /// Method that returns Restore directory of the web server this is in singleton usage.
        /// </summary>
        /// <returns></returns>
        public static String getRestoreFolderPath()
        {
            // Service mode returns the staging path given to SetDBInfo, even if it is null.
            // Otherwise the path comes from the registry of the focus instance.
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return m_dm2StagingPath;
            }
            return getRestoreFolderPath(null);
        }
        /// <summary>
        /// Gets the restore folder path specified by the cache data files path setting.
        /// </summary>
        /// <param name="instanceName">The registry Instance path.</param>
        /// <returns></returns>
        public static string getRestoreFolderPath(string instanceName)
        {
            // Reads the cache data files path. The instanceName argument applies only to the
            // registry read, while the cache key does not include it, so the first instance's path
            // is served to later callers.
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return m_dm2StagingPath;
            }
            string restoreFolderPath = string.Empty;
            // The cache key is this literal, while the registry value name comes from
            // CACHE_DATA_FILES_PATH_REG_KEY.
            const string cacheKey = "szCacheDataFilesPath";
            object o = CacheImpl.Get(cacheKey, CacheImpl.CacheEntity.Registry);
            if (o != null
                && (!string.IsNullOrWhiteSpace(restoreFolderPath = o.ToString())))
            {
            }
            else
            {
                string method = "getRestoreFolderPath";
                restoreFolderPath = readRegistry(instanceName, CgConstants.WEBSEARCH_CAT, Constants.CACHE_DATA_FILES_PATH_REG_KEY) ?? string.Empty;
                LogUtil.getLogger().DebugLvl(method, 1, " Restore folder {0}", restoreFolderPath);
                if (!string.IsNullOrWhiteSpace(restoreFolderPath))
                {
                    // Only a non-blank path is cached. A blank one is read again on the next call.
                    CacheImpl.Add(cacheKey, restoreFolderPath, CacheImpl.CacheEntity.Registry);
                }
                else
                {
                    LogUtil.getLogger().DebugLvl(method, 1, " ERROR: Restore Cache directory folder is empty");
                }
            }
            // In web mode a blank result throws, so callers never get an empty restore path from
            // this overload.
            if (string.IsNullOrWhiteSpace(restoreFolderPath))
                throw new Exception("Restore cache directory folder is not set.");

            return restoreFolderPath;
        }

        public static string GetEngineNameForPreview()
        {
            // Despite its variable name, this holds the engine name read from
            // ENGINE_NAME_FOR_PREVIEW.
            string tempFileBasedBulkInsertFilePath = string.Empty;
            object o = CacheImpl.Get(Constants.ENGINE_NAME_FOR_PREVIEW, CacheImpl.CacheEntity.Registry);
            if (o == null)
            {
                string method = "GetEngineNameForPreview";
                tempFileBasedBulkInsertFilePath = readRegistry(null, CgConstants.WEBSEARCH_CAT, Constants.ENGINE_NAME_FOR_PREVIEW) ?? string.Empty;
                // A blank value is logged at level 2 and a set value at level 1.
                LogUtil.getLogger().DebugLvl(method, string.IsNullOrWhiteSpace(tempFileBasedBulkInsertFilePath) ? 2 : 1
                    , " Default EngineName for preview {0}", string.IsNullOrWhiteSpace(tempFileBasedBulkInsertFilePath) ? "is not set" : tempFileBasedBulkInsertFilePath);
                // An empty result is cached too, so a value added later is not seen while the
                // entry exists.
                CacheImpl.Add(Constants.ENGINE_NAME_FOR_PREVIEW, tempFileBasedBulkInsertFilePath, CacheImpl.CacheEntity.Registry);
            }
            else
            {
                tempFileBasedBulkInsertFilePath = o.ToString();
            }
            return tempFileBasedBulkInsertFilePath;
        }

        public static bool doIncrIndexForPreview()
        {
            // The default is true, and only an explicit "false", ignoring case, turns incremental
            // indexing off.
            bool doIncrementIndex = true;
            object o = CacheImpl.Get(Constants.DO_INCREMENT_INDEX, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out doIncrementIndex))
            {
                string method = "doIncrIndexForPreview";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.DO_INCREMENT_INDEX);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.FalseString.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
                {
                    doIncrementIndex = false;
                }
                LogUtil.getLogger().DebugLvl(method, 2
                , " Increment index for preview : [{0}]", doIncrementIndex.ToString());
                CacheImpl.Add(Constants.DO_INCREMENT_INDEX, doIncrementIndex, CacheImpl.CacheEntity.Registry);
            }
            return doIncrementIndex;
        }

        public static int getRetryCountForPreview()
        {
            // An absent or unparsable registry value leaves or restores this default constant.
            int retryCount = Constants.RETRY_COUNT_FOR_PREVIEW;

            object o = CacheImpl.Get(Constants.RETRY_COUNT_FOR_PREVIEW_KEY, CacheImpl.CacheEntity.Registry);
            // If a cached value fails to parse, TryParse sets retryCount to 0. A later missing
            // registry value then keeps that 0 instead of the default.
            if (o == null || !int.TryParse(o.ToString(), out retryCount))
            {
                string method = "getRetryCountForPreview";
                string sValue = readRegistry(null, CgConstants.WEBSEARCH_CAT, Constants.RETRY_COUNT_FOR_PREVIEW_KEY);
                if (!string.IsNullOrEmpty(sValue))
                {
                    // A registry value that does not parse is replaced by the default constant
                    // before caching.
                    if (!int.TryParse(sValue, out retryCount))
                    {
                        retryCount = Constants.RETRY_COUNT_FOR_PREVIEW;
                    }
                }
                LogUtil.getLogger().DebugLvl(method, 2
                , " Retry count for preview : [{0}]", retryCount);
                CacheImpl.Add(Constants.RETRY_COUNT_FOR_PREVIEW_KEY, retryCount, CacheImpl.CacheEntity.Registry);
            }
            return retryCount;
        }

        /// <summary>
        /// Get the value from registry for the Recall Mutex timeout
        /// </summary>
        /// <returns>Function to return value for timeout in ms</returns>
        public static int GetMutexTimeoutInMSForRetrieveAPI()
        {
            // The default is 0 when neither the cache nor the registry gives a number. A
            // non-numeric registry value also ends up as 0.
            int timeout = 0;
            object o = CacheImpl.Get(Constants.MUTEX_TIMEOUT_IN_MS_RET_API, CacheImpl.CacheEntity.Registry);
            if (o == null || !int.TryParse(o.ToString(), out timeout))
            {
                string value = readRegistry(null, CgConstants.WEBSEARCH_CAT, Constants.MUTEX_TIMEOUT_IN_MS_RET_API);
                if (!string.IsNullOrEmpty(value))
                {
                    Int32.TryParse(value, out timeout);
                }
                // The value is cached even when it is 0. The timeout is logged on every call,
                // whether or not it came from the cache.
                CacheImpl.Add(Constants.MUTEX_TIMEOUT_IN_MS_RET_API, timeout, CacheImpl.CacheEntity.Registry);
            }
            LogUtil.getLogger().DebugLvl("GetMutexTimeoutInMSForRetrieveAPI", 2
                   , "Timeout value : [{0}] ms", timeout);
            return timeout;
        }

        public static int GetMaxFolderCountForContentStore()
        {
            // Starts from the default constant. A non-numeric registry value makes TryParse
            // overwrite it with 0, and that 0 is cached.
            int maxFolderCount = Constants.MAX_FOLDERS_IN_CONTENT_STORE;

            object o = CacheImpl.Get(Constants.MAX_FOLDERS_IN_STORE, CacheImpl.CacheEntity.Registry);
            if (o == null || !int.TryParse(o.ToString(), out maxFolderCount))
            {
                string method = "GetMaxFolderCountForContentStore";
                string sValue = readRegistry(null, CgConstants.WEBSEARCH_CAT, Constants.MAX_FOLDERS_IN_STORE);
                if (!string.IsNullOrWhiteSpace(sValue))
                {
                    Int32.TryParse(sValue, out maxFolderCount);
                }
                LogUtil.getLogger().DebugLvl(method, 2
                , "Max folder count for Content Store : [{0}]", maxFolderCount);
                CacheImpl.Add(Constants.MAX_FOLDERS_IN_STORE, maxFolderCount, CacheImpl.CacheEntity.Registry);
            }
            return maxFolderCount;
        }

        public static Boolean IsDNCStepSkipped()
        {
            //Get Value from Cache if value is NULL from Registry
            bool skipDNCStep = false;
           // Reads from the AppSetting cache entity because the value comes from the app config,
           // not the registry.
           object o = CacheImpl.Get(Constants.SKIP_DNC_STEP, CacheImpl.CacheEntity.AppSetting);
            if (o == null || !bool.TryParse(o.ToString(), out skipDNCStep))
            {
                string method = "IsDNCStepSkipped";
                try
                {
                    string skipDNCStepString = (string)new AppSettingsReader().GetValue(Constants.SKIP_DNC_STEP, typeof(System.String));
                    // A missing, empty or non-boolean config value gives false. A missing key
                    // throws inside GetValue, and the catch below also gives false.
                    if (string.IsNullOrEmpty(skipDNCStepString) || !bool.TryParse(skipDNCStepString, out skipDNCStep))
                    {
                        skipDNCStep = false;
                    }
                }
                catch (Exception e)
                {
                    LogUtil.getLogger().DebugLvl(method, 3, e.Message);
                    skipDNCStep = false;
                }
                LogUtil.getLogger().DebugLvl(method, 1, "Skip DNC Step flag = [{0}]", skipDNCStep.ToString());
                CacheImpl.Add(Constants.SKIP_DNC_STEP, skipDNCStep, CacheImpl.CacheEntity.AppSetting);
            }
            return skipDNCStep;
        }

        /// <summary>
        /// Checks if GUID based search is enabled for file'system data.
        /// </summary>
        /// <returns></returns>
        public static Boolean IsSearchByUserAndGroupGUIDEnabled(bool special = false)
        {
            //Get Value from Cache if value is NULL from Registry
            bool enable = false;
            // With special set, both the cache key and the registry value name get the suffix
            // "Special", so the two variants are stored and read separately.
            string suffix = special ? "Special" : string.Empty;
            var cacheKey = Constants.DO_USE_GUID_FOR_MAILBOX_OWNERSHIP_KEY + suffix;
            object o = CacheImpl.Get(cacheKey, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out enable))
            {
                string method = "IsSearchByUserGUIDEnabled";
                // The same suffixed name is used as the registry value name, not only as the cache
                // key.
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, cacheKey);
                if (!string.IsNullOrWhiteSpace(value) && bool.TrueString.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    enable = true;
                }
                // The log template puts the suffix in {1} and the flag in {0}.
                LogUtil.getLogger().DebugLvl(method, 2, "SearchByUserGUID{1} enabled ? : [{0}]", enable.ToString(), suffix);
                CacheImpl.Add(cacheKey, enable, CacheImpl.CacheEntity.Registry);
            }
            return enable;
        }

        public static List<string> GetEdgeClientMessageList()
        {
            string logFunction = "GetEdgeClientMessageList";
            List<string> messageList = null;
            try
            {
                // The list is kept only in the cache (CIServer entity), never in the registry.
                // Null is returned when nothing has been added yet.
                object listObj = CacheImpl.Get(Constants.EDGE_CLIENT_CI_MESSAGE_LIST, CacheImpl.CacheEntity.CIServer);
                if (listObj != null && listObj is List<string>)
                {
                    messageList = listObj as List<string>;
                    LogUtil.getLogger().DebugLvl(logFunction, 10, "GetEdgeClientMessageList successful.");
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException(logFunction, ex);
            }
            return messageList;
        }

        public static bool AddMessageToEdgeClientList(string message)
        {
            string logFunction = "AddMessageToEdgeClientList";
            bool result = false;
            try
            {
                List<string> messageList = null;
                object listObj = CacheImpl.Get(Constants.EDGE_CLIENT_CI_MESSAGE_LIST, CacheImpl.CacheEntity.CIServer);
                // The cached list is changed in place and then stored again. Any caller holding
                // the list from GetEdgeClientMessageList sees the new message.
                if (listObj != null && listObj is List<string>)
                {
                    messageList = listObj as List<string>;
                }
                else
                {
                    messageList = new List<string>();
                }
                messageList.Add(message);
                // Re-adding replaces the cache entry with the same list object, or creates it the
                // first time.
                CacheImpl.Add(Constants.EDGE_CLIENT_CI_MESSAGE_LIST, messageList, CacheImpl.CacheEntity.CIServer);
                LogUtil.getLogger().DebugLvl(logFunction, 10, "AddMessageToEdgeClientList successful.");
                // Any exception while reading or updating the cache is logged and gives false.
                result = true;
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException(logFunction, ex);
            }
            return result;
        }

        public static Boolean IsGroupingEnabled()
        {
            // Cached flag. Only a registry value of "true", ignoring case, enables grouping, and
            // anything else caches false.
            bool enableGrouping = false;
            object o = CacheImpl.Get(Constants.ENABLE_GROUPING_FOR_MAILBOX, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out enableGrouping))
            {
                string method = "IsGroupingEnabled";
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.ENABLE_GROUPING_FOR_MAILBOX);
                if (!string.IsNullOrWhiteSpace(value) && bool.TrueString.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    enableGrouping = true;
                }
                LogUtil.getLogger().DebugLvl(method, 2, "enabled ? : [{0}]", enableGrouping.ToString());
                CacheImpl.Add(Constants.ENABLE_GROUPING_FOR_MAILBOX, enableGrouping, CacheImpl.CacheEntity.Registry);
            }
            return enableGrouping;
        }

        /// <summary>
        /// Checks if Content Indexing is enabled during UploadTasks or SilentTasks
        /// </summary>
        /// <returns></returns>
        public static Boolean IsContentIndexEnabled()
        {
            //Get Value from Cache if value is NULL from Registry
            bool indexingEnabled = false;
            // Same cached-flag pattern: only "true", ignoring case, enables content indexing, and
            // the result is cached either way.
            object o = CacheImpl.Get(Constants.ENABLE_CONTENT_INDEXING_DURING_UPLOAD, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out indexingEnabled))
            {
                string method = "IsContentIndexEnabled";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.ENABLE_CONTENT_INDEXING_DURING_UPLOAD);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
                {
                    indexingEnabled = true;
                }
                LogUtil.getLogger().DebugLvl(method, 2
                , "enabled ? : [{0}]", indexingEnabled.ToString());
                CacheImpl.Add(Constants.ENABLE_CONTENT_INDEXING_DURING_UPLOAD, indexingEnabled, CacheImpl.CacheEntity.Registry);
            }
            return indexingEnabled;
        }

        /// <summary>
        /// Performs database logging irrespective of the Job's DatabaseLogLvl state
        /// </summary>
        /// <returns></returns>
        public static Boolean IsPerformLoggingForceEnabled()
        {
            //Get Value from Cache if value is NULL from Registry
            bool performLoggingForce = false;
            // Cached flag. Only "true", ignoring case, forces database logging.
            object o = CacheImpl.Get(Constants.FORCE_DATABASE_LOGGING_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out performLoggingForce))
            {
                string method = "IsPerformLoggingForceEnabled";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.FORCE_DATABASE_LOGGING_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
                {
                    performLoggingForce = true;
                }
                LogUtil.getLogger().DebugLvl(method, 2, "enabled ? : [{0}]", performLoggingForce.ToString());
                CacheImpl.Add(Constants.FORCE_DATABASE_LOGGING_KEY, performLoggingForce, CacheImpl.CacheEntity.Registry);
            }
            return performLoggingForce;
        }
        public static Boolean IsSearchWithAlternateSMTP()
        {
            //Get Value from Cache if value is NULL from Registry
            bool searchByAlternateSMTP = false;
            // Cached flag for searching by alternate SMTP addresses. Only "true", ignoring case,
            // turns it on.
            object o = CacheImpl.Get(Constants.SEARCH_WITH_ALTERNATE_SMTP_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out searchByAlternateSMTP))
            {
                string method = "IsSearchWithAlternateSMTP";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.SEARCH_WITH_ALTERNATE_SMTP_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
                {
                    searchByAlternateSMTP = true;
                }
                LogUtil.getLogger().DebugLvl(method, 2, "enabled ? : [{0}]", searchByAlternateSMTP.ToString());
                CacheImpl.Add(Constants.SEARCH_WITH_ALTERNATE_SMTP_KEY, searchByAlternateSMTP, CacheImpl.CacheEntity.Registry);
            }
            return searchByAlternateSMTP;
        }

        public static Boolean IsFromFieldIncludedInMailboxOwnership()
        {
            //Get Value from Cache if value is NULL from Registry
            bool indexingEnabled = false;
            // Cached flag. Only "true", ignoring case, includes the From field in mailbox
            // ownership.
            object o = CacheImpl.Get(Constants.INCLUDE_FROM_IN_MAILBOX_OWNERSHIP_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out indexingEnabled))
            {
                string method = "IsFromFieldIncludedInMailboxOwnership";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.INCLUDE_FROM_IN_MAILBOX_OWNERSHIP_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
                {
                    indexingEnabled = true;
                }
                LogUtil.getLogger().DebugLvl(method, 2
                , "enabled ? : [{0}]", indexingEnabled.ToString());
                CacheImpl.Add(Constants.INCLUDE_FROM_IN_MAILBOX_OWNERSHIP_KEY, indexingEnabled, CacheImpl.CacheEntity.Registry);
            }
            return indexingEnabled;
        }

        public static bool IsDirSvcMigrationModeEnabledForMailbox()
        {
            // Cached flag for directory-service migration mode. Only "true", ignoring case, turns
            // it on, and the outcome is logged at level 1.
            bool directorySvcMigrationModeEnabled = false;
            object o = CacheImpl.Get(Constants.DIRECTORY_SERVICE_MIGRATION_MODE_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out directorySvcMigrationModeEnabled))
            {
                string method = "IsDirSvcMigrationModeSearchEnabled";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.DIRECTORY_SERVICE_MIGRATION_MODE_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
                {
                    directorySvcMigrationModeEnabled = true;
                }
                LogUtil.getLogger().DebugLvl(method, 1, "enabled ? : [{0}]", directorySvcMigrationModeEnabled.ToString());
                CacheImpl.Add(Constants.DIRECTORY_SERVICE_MIGRATION_MODE_KEY, directorySvcMigrationModeEnabled, CacheImpl.CacheEntity.Registry);
            }
            return directorySvcMigrationModeEnabled;
        }
        /// <summary>
        /// Get the registry value for bulk insert batch limit
        /// </summary>
        /// <returns>function to return the bulk insert batch limit </returns>
        public static int getBulkBatchLimit()
        {
            // Starts at 0, which is also returned when the value is absent, non-numeric or the
            // read throws.
            int limit = 0;
            try
            {
                string name = null;  //THIS FUNCTION IS NOT CACHED AND IS USED IN CACHE IMPLEMENTATION OTHERWISE
                // In service mode the stored instance name is used instead of letting readRegistry
                // fall back to getFocus.
                if (m_mode == CALLMODE.SERVICEMODE)
                {
                    name = m_instanceName;
                }
                // The section name is the literal "DM2WebSearchServer", not the WEBSEARCH_CAT
                // constant used elsewhere.
                string value = readRegistry(name, "DM2WebSearchServer", "sBulkBatchLimit");
                if (!string.IsNullOrEmpty(value))
                {
                    Int32.TryParse(value, out limit);
                }
            }
            catch (Exception e)
            {
                LogUtil.getLogger().logException("getBulkBatchLimit", e);
                limit = 0;
            }
            return limit;
        }

        public static int getLDAPBatchCount()
        {
            // Starts from the default batch count, which also replaces any value of 0 or less and
            // any failure.
            int batchCount = Constants.LDAP_BATCH_COUNT_DEFAULT_VALUE;
            try
            {
                object o = CacheImpl.Get(Constants.LDAP_BATCH_COUNT_KEY, CacheImpl.CacheEntity.Registry);
                // A cached value is accepted only as a positive integer. Anything else triggers
                // the registry read.
                if (o == null || !int.TryParse(o.ToString(), out batchCount) || batchCount <= 0)
                {
                    string name = null;
                    // Same service-mode rule as getBulkBatchLimit: the stored instance name is
                    // used instead of the focus fallback.
                    if (m_mode == CALLMODE.SERVICEMODE)
                    {
                        name = m_instanceName;
                    }
                    string method = "getLDAPBatchCount";
                    string value = readRegistry(name, Constants.WEBSEARCH_CAT, Constants.LDAP_BATCH_COUNT_KEY);
                    if (!string.IsNullOrEmpty(value))
                    {
                        Int32.TryParse(value, out batchCount);
                    }
                    // TryParse writes 0 on a non-numeric value, and this check turns that 0, or a
                    // negative number, back into the default.
                    if (batchCount <= 0)
                    {
                        batchCount = Constants.LDAP_BATCH_COUNT_DEFAULT_VALUE;
                    }
                    LogUtil.getLogger().DebugLvl(method, 2, " LDAP batch count (sLDAPBatchCount): [{0}]", batchCount);
                    CacheImpl.Add(Constants.LDAP_BATCH_COUNT_KEY, batchCount, CacheImpl.CacheEntity.Registry);
                }
            }
            catch (Exception e)
            {
                LogUtil.getLogger().logException("getLDAPBatchCount", e);
                batchCount = Constants.LDAP_BATCH_COUNT_DEFAULT_VALUE;
            }
            return batchCount;
        }

        /// <summary>
        /// Method that returns flag to determine if admin console trust should be updated before job startup. This should be left to 
        /// false. not promising this will exist forever.
        /// </summary>
        /// <returns></returns>
        public static bool isRefreshUserCredential()
        {
            // Starts false, which is the result for a missing, empty or non-boolean app setting.
            bool retValue = false;

            // Cached in the AppSetting entity because the value comes from the app config.
            object o = CacheImpl.Get(Constants.ALWAYS_UPDATE_USERCREDENTIAL, CacheImpl.CacheEntity.AppSetting);
            if (o == null || !bool.TryParse(o.ToString(), out retValue))
            {

                string method = "isRefreshUserCredential";
                try
                {
                    string value = (string)new AppSettingsReader().GetValue(Constants.ALWAYS_UPDATE_USERCREDENTIAL, typeof(System.String));
                    if (string.IsNullOrEmpty(value) || !bool.TryParse(value, out retValue))
                    {
                        retValue = false;
                    }
                }
                catch (Exception e)
                {
                    LogUtil.getLogger().DebugLvl(method, 3, e.Message);
                    retValue = false;
                }
                LogUtil.getLogger().DebugLvl(method, 2, "Update Usercredential always enabled = [{0}]", retValue.ToString());
                CacheImpl.Add(Constants.ALWAYS_UPDATE_USERCREDENTIAL, retValue, CacheImpl.CacheEntity.AppSetting);
            }

            return retValue;
        }
        
        public static bool enableFormatDBLogging()
        {


            // The value is stored in the Registry cache entity, while the raw read goes through
            // GetGenericBoolVal, which does no caching of its own.
            bool retValue = false;

            object o = CacheImpl.Get(Constants.DM2_USE_FORMATTED_QUERY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out retValue))
            {
                string method = "enableFormatDBLogging";

                // GetGenericBoolVal reads the DM2WebSearchServer section and returns false for an
                // absent or non-boolean value.
                retValue = dmConf.GetGenericBoolVal(Constants.DM2_USE_FORMATTED_QUERY, false);
                LogUtil.getLogger().DebugLvl(method, 5, "Enabling formatted sql logging : [{0}]", retValue.ToString());
                CacheImpl.Add(Constants.DM2_USE_FORMATTED_QUERY, retValue, CacheImpl.CacheEntity.Registry);
            }

            return retValue;
        }

        /// <summary>
        /// The instance name shared by all registry reads. It is set by SetDBInfo in service mode,
        /// or filled once by getFocus.
        /// </summary>
        static String m_instanceName = string.Empty;

        //staging path
        static string m_dm2StagingPath = string.Empty;

        /// <summary>
        /// Starts in web mode, and SetDBInfo is the only code here that changes it, to service
        /// mode.
        /// </summary>
        static CALLMODE m_mode = CALLMODE.WEBMODE;

        /// <summary>
        /// Reads through RegistryUtils for the focus instance, not through readRegistry. Any
        /// exception is logged and gives null.
        /// </summary>
        private static object GetRegistryValue(string section, string valueName)
        {
            try
            {
                return RegistryUtils.readRegistry(dmConf.getFocus(), section, valueName);
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException("dmConf::GetRegistryValue", ex);
            }
            return null;
        }

        /// <summary>
        /// Process-wide cached value for IsInMemSessionMgmtEnabled. Null until the first read.
        /// </summary>
        private static bool? isInMemSessionMgmtEnabled = null;
        public static bool IsInMemSessionMgmtEnabled
        {
            get
            {
                // Resolved once per process into the static field. No CacheImpl entry is involved,
                // so later registry changes are not seen.
                if (isInMemSessionMgmtEnabled == null || !isInMemSessionMgmtEnabled.HasValue)
                {
                    bool val;
                    object o = dmConf.GetRegistryValue(Constants.WEBSEARCH_CAT, IS_INMEM_SESSION_MGMT_ENABLED);
                    if (o == null || !bool.TryParse(o.ToString(), out val))
                    {
                        // An absent or non-boolean value enables in-memory session management by
                        // default.
                        isInMemSessionMgmtEnabled = true;
                    }
                    else
                    {
                        isInMemSessionMgmtEnabled = val;
                    }
                }
                return isInMemSessionMgmtEnabled.Value;
            }
        }

        /// <summary>
        /// Process-wide cached timeout in milliseconds. Null until the first read.
        /// </summary>
        private static int? sessionCleanupTimeout = null;
        public static int SessionCleanupTimeout
        {
            get
            {
                // Resolved once per process, like IsInMemSessionMgmtEnabled above.
                if (sessionCleanupTimeout == null || !sessionCleanupTimeout.HasValue)
                {
                    int val;
                    object o = dmConf.GetRegistryValue(Constants.WEBSEARCH_CAT, SESSION_CLEANUP_TIMEOUT);
                    if (o == null || !int.TryParse(o.ToString(), out val))
                    {
                        // The default is 4 × 60 × 1000 = 240000 ms, that is four minutes, used
                        // when the value is absent or not an integer.
                        sessionCleanupTimeout = 4 * 60 * 1000;
                    }
                    else
                    {
                        // The registry holds seconds. For example, 30 becomes 30000 ms. Zero or
                        // negative numbers are not replaced.
                        sessionCleanupTimeout = val * 1000;
                    }
                }
                return sessionCleanupTimeout.Value;
            }
        }

        /// <summary>
        /// Method that returns contruction string for cloud DB
        /// </summary>
        /// <returns></returns>
        public static String GetCloudDBConnectionString(String instanceName)
        {
            // Hold the user name and password parsed from the decrypted credential.
            String decryptinstring = String.Empty;
            String decryptoutstring = String.Empty;

            // Service mode returns the cloud string stored by the six- or seven-argument SetDBInfo
            // overload. The five-argument overload never sets it.
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return m_clouddbConnectString;
            }

            // Same lazy caching rule as the other connection strings: only a fully built string is
            // stored.
            if (String.IsNullOrEmpty(m_clouddbConnectString))
            {
                LogUtil.getLogger().DebugLvl("dmConf::GetCloudDBConnectionString()", 5, "Cloud Db Connection not found in cache. Reading registry..");

                string dbInstanceName = readRegistry(instanceName, Constants.DATABASE_CAT, Constants.CLOUDDB_INSTANCE_NAME);
                bool useCommserv = false;
                long port = -1;
                // When the cloud instance value is absent, the commserv instance is used instead.
                // That also switches to the commserv port and credential below.
                if (string.IsNullOrWhiteSpace(dbInstanceName))
                {
                    LogUtil.getLogger().DebugLvl("dmConf::GetCloudDBConnectionString()", 2, " ERROR:: Connection string Cannot be found in the registry for key [Database\\sCLOUDINSTANCE]. Use [Database\\sINSTANCE] instead.");
                    dbInstanceName = readRegistry(instanceName, Constants.DATABASE_CAT, Constants.DATABASE_INSTANCE_NAME);
                    if (string.IsNullOrWhiteSpace(dbInstanceName))
                    {
                        LogUtil.getLogger().DebugLvl("dmConf::GetCloudDBConnectionString()", 1, " ERROR:: Connection string Cannot be found in the registry key for [Database\\sCLOUDINSTANCE] and [Database\\sINSTANCE].");
                        return string.Empty;
                    }
                    else
                    {
                        // A port is read only on the fallback path. A dedicated cloud instance is
                        // always addressed without a port.
                        port = readRegistryNumber(instanceName, Constants.DATABASE_CAT, Constants.PORT_NAME, -1);
                        useCommserv = true;
                    }
                }

                // The auth type is shared with commserv: 1 selects integrated security, and any
                // other value selects user/password.
                long sqlAuthType = readRegistryNumber(instanceName, Constants.DATABASE_CAT, Constants.DATABASE_SQL_AUTH_TYPE, 0);

                if (1 == sqlAuthType)
                {
                    m_clouddbConnectString = "server=" + dbInstanceName;
                    if (port != -1)
                    {
                        m_clouddbConnectString = m_clouddbConnectString + "," + port;
                    }
                    // The database name is always "cvcloud", whichever server was chosen.
                    m_clouddbConnectString = m_clouddbConnectString + ";database=cvcloud;Integrated Security=True;";
                }
                else //sql server authentication
                {
                    // On the fallback path the commserv credential from AccessKey is used.
                    // Otherwise the dedicated cloud credential constant is used.
                    string accessKey = useCommserv ? AccessKey : Constants.DATABASE_CREDS_CLOUDDB; // Use pCLOUDACCESS in case of CloudDB else will use pACCESS or pEXECACCESS
                    string encrypedstr = readRegistry(instanceName, "Database", accessKey);
                    StringBuilder decryptString = new StringBuilder(1024);
                    int bufferSize = decryptString.Capacity;

                    if (String.IsNullOrWhiteSpace(encrypedstr))
                    {
                        LogUtil.getLogger().DebugLvl("dmConf::GetCloudDBConnectionString()", 1, " ERROR:: Connection string Cannot be found in the registry. For key [Database\\{0}]", accessKey);
                        // A missing credential gives "" and a decrypt failure gives null. Neither
                        // is cached, so the next call retries.
                        return String.Empty;
                    }
                    int iRetValue = DecryptString(encrypedstr, ref decryptString, ref bufferSize);
                    if (iRetValue != 0)
                    {
                        return null;
                    }

                    if (decryptString != null)
                    {
                        string decStr = decryptString.ToString();
                        // Same two-digit length-prefixed layout as the other stored credentials.
                        int userNameLength = int.Parse(decStr.Substring(0, 2));
                        decryptinstring = decStr.Substring(2, userNameLength);
                        decryptoutstring = decStr.Substring(userNameLength + 2);
                    }

                    m_clouddbConnectString = "server=" + dbInstanceName;
                    if (port != -1)
                    {
                        m_clouddbConnectString = m_clouddbConnectString + "," + port;
                    }
                    // Example on the fallback path:
                    // "server=H\I,1433;database=cvcloud;uid=admin;pwd=pw123;".
                    m_clouddbConnectString = m_clouddbConnectString + ";database=cvcloud;uid=" + decryptinstring + ";pwd=" + decryptoutstring + ";";
                }
            }
            return m_clouddbConnectString;
        }

        public static bool IsCloudDBConnectionStringExist()
        {
            // Not cached. True only when the dedicated cloud instance value is set and non-blank.
            // The commserv fallback used above does not count.
            bool isCloudDBConnectionStringExist = false;
            string dbInstanceName = readRegistry(null, Constants.DATABASE_CAT, Constants.CLOUDDB_INSTANCE_NAME);
            if (!(string.IsNullOrWhiteSpace(dbInstanceName)))
            {
                isCloudDBConnectionStringExist = true;
            }
            return isCloudDBConnectionStringExist;
        }

        /// <summary>
        /// Method that returns contruction string for LG DB
        /// </summary>
        /// <returns></returns>
        public static String GetLGDBConnectionString(String instanceName)
        {
            // Hold the parsed user name and password for the LG database string.
            String decryptinstring = String.Empty;
            String decryptoutstring = String.Empty;

            // Service mode returns the string given to the seven-argument SetDBInfo overload. It
            // stays empty if another overload was used.
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                return m_LGdbConnectString;
            }

            if (String.IsNullOrEmpty(m_LGdbConnectString))
            {
                LogUtil.getLogger().DebugLvl("dmConf::GetLGDBConnectionString()", 5, "LG Db Connection not found in cache. Reading registry..");
                // Only the instance name is read: there is no auth-type switch and no port, unlike
                // the commserv and cloud strings.
                String dbInstanceName = readRegistry(instanceName, Constants.DATABASE_CAT, Constants.LGDB_INATANCE_NAME);

                // The fixed pLGACCESS credential is always used, whatever AccessKey selects.
                String encrypedstr = readRegistry(instanceName, "Database", "pLGACCESS");
                StringBuilder decryptString = new StringBuilder(1024);
                int bufferSize = decryptString.Capacity;

                LogUtil.getLogger().DebugLvl("dmConf::GetLGDBConnectionString()", 5, " DBInstanceName [{0}]", dbInstanceName);

                if (String.IsNullOrWhiteSpace(encrypedstr))
                {
                    LogUtil.getLogger().DebugLvl("dmConf::GetLGDBConnectionString()", 1, " ERROR:: Connection string Cannot be found in the registry. For key [Database\\pLGACCESS]");
                    // A missing credential gives "" and a decrypt failure gives null. Neither is
                    // cached.
                    return String.Empty;
                }

                int iRetValue = DecryptString(encrypedstr, ref decryptString, ref bufferSize);


                if (iRetValue != 0)
                {
                    return null;
                }

                LogUtil.getLogger().DebugLvl("dmConf::GetLGDBConnectionString()", 5, " DecryptString [{0}]", encrypedstr);

                if (decryptString != null)
                {
                    string decStr = decryptString.ToString();
                    // Same length-prefixed layout: two digits give the length of the user name,
                    // and the rest is the password.
                    int userNameLength = int.Parse(decStr.Substring(0, 2));
                    decryptinstring = decStr.Substring(2, userNameLength);
                    decryptoutstring = decStr.Substring(userNameLength + 2);
                }

                LogUtil.getLogger().DebugLvl("dmConf::GetLGDBConnectionString()", 5, " DecryptString 111 [{0}]", encrypedstr);


                // The database name is fixed. The built string is cached in the static field for
                // later web-mode calls.
                m_LGdbConnectString = "server=" + dbInstanceName + ";database=CvLicGen;uid=" + decryptinstring + ";pwd=" + decryptoutstring + ";";



            }
            return m_LGdbConnectString;
        }

        /// <summary>
        /// Method that returns secondary smtp Address
        /// </summary>
        /// <returns></returns>
        public static string getCvSecondarySMTP()
        {
            // Not cached. It returns null when the registry value is absent.
            return readRegistry(null, Constants.WEBSEARCH_CAT, Constants.PROD_SMTP_ADDRESS);
        }

        public static string getCvSecondarySMTPDomain()
        {
            // Not cached. The domain for the secondary address is read the same way and is null
            // when absent.
            return readRegistry(null, Constants.WEBSEARCH_CAT, Constants.PROD_SMTP_ADDRESS_DOMAIN);
        }

        public static bool IsDiscoverySearchEnabledForDominoUsers()
        {
            string method = "IsDiscoverySearchEnabledForDominoUsers";
            bool enableFlag = false;
            // Cached flag. Only "true", ignoring case, enables the feature. The outcome is logged
            // on every call.
            object o = CacheImpl.Get(Constants.DO_DISCOVERY_FOR_DOMINO_USER_KEY, CacheImpl.CacheEntity.Registry);

            if (o == null ||  !bool.TryParse(o.ToString(), out enableFlag))
            {
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.DO_DISCOVERY_FOR_DOMINO_USER_KEY);
                if (!string.IsNullOrWhiteSpace(value) && bool.TrueString.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    enableFlag = true;
                }
                CacheImpl.Add(Constants.DO_DISCOVERY_FOR_DOMINO_USER_KEY, enableFlag, CacheImpl.CacheEntity.Registry);
            }
            LogUtil.getLogger().DebugLvl(method, 2, "Discovery search enabled for Domino user searches? :[{0}]", enableFlag.ToString());

            return enableFlag;
        }

        public static bool IsTppmRoutingAllowedForADServers()
        {
            string method = "dmConf::IsTppmRoutingAllowedForADServers";
            bool enableFlag = false;
            // Cached flag whose default is true, unlike most flags here.
            object o = CacheImpl.Get(Constants.DO_ENABLE_ADROUTING_VIA_TPPM_KEY, CacheImpl.CacheEntity.Registry);

            if (o == null || !bool.TryParse(o.ToString(), out enableFlag))
            {
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.DO_ENABLE_ADROUTING_VIA_TPPM_KEY);                
                //default value of this flag will be true
                if (string.IsNullOrWhiteSpace(value))
                {
                    enableFlag = true;
                    LogUtil.getLogger().DebugLvl(method, 4,
                        "Tppm routing not explicitly set, treating it as true by default.. You can set additional setting {0} to False to turn it off.", Constants.DO_ENABLE_ADROUTING_VIA_TPPM_KEY);
                }
                else
                {
                    // An explicit value enables the flag only when it is "true", ignoring case.
                    // Any other text, such as "no", turns it off.
                    enableFlag = bool.TrueString.Equals(value, StringComparison.InvariantCultureIgnoreCase);
                }
                CacheImpl.Add(Constants.DO_ENABLE_ADROUTING_VIA_TPPM_KEY, enableFlag, CacheImpl.CacheEntity.Registry);
                LogUtil.getLogger().DebugLvl(method, 3, "Tppm routing enabled for active directory connectivity? :[{0}]", enableFlag.ToString());
            }
            return enableFlag;
        }

        /// <summary>
        /// method to check if referral chasing is turned on
        /// </summary>
        /// <returns>true if referral chasing is enabled</returns>
        public static bool isReferralChasingTurnedOn()
        {
            string method = "dmConf::isReferralChasingTurnedOn";
            bool enableFlag = false;
            // The cache key is the registry value name, but the cached bool means the opposite of
            // that name: true means referral chasing is on.
            object o = CacheImpl.Get(Constants.DONT_TURN_ON_REFERRAL_KEY, CacheImpl.CacheEntity.Registry);

            if (o == null || !bool.TryParse(o.ToString(), out enableFlag))
            {
                // Read as a number from the CS category with default 1. Only the value 0 turns
                // referral chasing on, so 1, an absent value or any other number leaves it off.
                if (readRegistryNumber(null, CgConstants.CS_CATEGORY, Constants.DONT_TURN_ON_REFERRAL_KEY, 1) == 0)
                {
                    //value 0 means referral chasing is turned on
                    enableFlag = true;
                }
                CacheImpl.Add(Constants.DONT_TURN_ON_REFERRAL_KEY, enableFlag, CacheImpl.CacheEntity.Registry);
                LogUtil.getLogger().DebugLvl(method, 3, "Referral Chasing enabled for active directory connectivity? :[{0}]", enableFlag.ToString());
            }
            return enableFlag;
        }

        /// <summary>
        /// Gets the running port for TPPM
        /// </summary>
        /// <returns>
        /// The port number for TPPM. 0 would mean that no port 
        /// information is available in the REGISTRY and a 
        /// searchtoProxy interface needs to be opened. 
        /// Returns the TPPM port number if details are available in registry</returns>
        public static UInt32 GetTPPMRunningPort(string domain)
        {
            // 0 is returned when no port is known for the domain, and a 0 result is not cached.
            UInt32 port = 0;
            string method = "dmConf::GetTPPMRunningPort";
            // The same mask builds both the cache key and the registry value name from the domain.
            // Each domain is therefore looked up and cached separately.
            object o = CacheImpl.Get(string.Format(Constants.MASK_TPPM_RUN_PORT_KEY, domain), CacheImpl.CacheEntity.Registry);
            if (o != null && UInt32.TryParse(o.ToString(), out port))
            {
                LogUtil.getLogger().DebugLvl(method, 10, "Tppm PORT for {1} read from Cache :[{0}]", port, domain);
            }
            else
            {
                string regPort = readRegistry(null, Constants.WEBSEARCH_CAT, string.Format(Constants.MASK_TPPM_RUN_PORT_KEY, domain));
                // Only a value that parses as an unsigned integer is cached. An absent value, or
                // text such as "-1", is read again on every call.
                if (!string.IsNullOrWhiteSpace(regPort) && UInt32.TryParse(regPort, out port))
                {
                    LogUtil.getLogger().DebugLvl(method, 10, "Tppm PORT for {1} read from registry :[{0}]", port, domain);
                    CacheImpl.Add(string.Format(Constants.MASK_TPPM_RUN_PORT_KEY, domain), port, CacheImpl.CacheEntity.Registry);
                }
                else
                {
                    LogUtil.getLogger().DebugLvl(method, 2, "Can't find Tppm PORT for {0} either in registry or in cache", domain);
                }
            }
            return port;
        }

        /// <summary>
        /// Checks if JSON Faceting is being enabled as a service setting.
        /// </summary>
        /// <returns>True if JSONFaceting is enabled</returns>
        public static Boolean IsJSONFacetEnabled()
        {
            string method = "IsJSONFacetEnabled";
            bool enableFlag = false;
            // Cached flag. Only "true", ignoring case, enables JSON faceting, and the outcome is
            // logged on every call.
            object o = CacheImpl.Get(Constants.JSON_FACET_ENABLED_KEY, CacheImpl.CacheEntity.Registry);

            if (o == null || !bool.TryParse(o.ToString(), out enableFlag))
            {
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.JSON_FACET_ENABLED_KEY);
                if (!string.IsNullOrWhiteSpace(value) && bool.TrueString.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    enableFlag = true;
                }
                CacheImpl.Add(Constants.JSON_FACET_ENABLED_KEY, enableFlag, CacheImpl.CacheEntity.Registry);
            }
            LogUtil.getLogger().DebugLvl(method, 2, "Is JSON Facet enabled? :[{0}]", enableFlag.ToString());

            return enableFlag;
        }

        public static string GetTestCIServerList()
        {
            // The cast assumes the cached entry is a string, which this method always stores.
            string value = (string)CacheImpl.Get(Constants.TEST_CI_SERVER_LIST_REG_KEY, CacheImpl.CacheEntity.Registry);

            if (value == null)
            {
                string regValue = readRegistry(null, Constants.ANALYTICS_CAT, Constants.TEST_CI_SERVER_LIST_REG_KEY);
                if (!string.IsNullOrWhiteSpace(regValue))
                {
                    value = regValue;
                }
                else
                {
                    value = string.Empty;
                }
                // An empty string is cached when the value is absent, so a value added later is
                // not seen while the entry exists.
                CacheImpl.Add(Constants.TEST_CI_SERVER_LIST_REG_KEY, value, CacheImpl.CacheEntity.Registry);
            }

            return value;
        }

        public static bool UseGDPRProjectIdForFSClient()
        {
            // Cached flag. Only "true", ignoring case, makes file-system clients use the project
            // id.
            bool useGDPRProjectIdForFSClient = false;
            object o = CacheImpl.Get(Constants.ENABLE_GDPR_PROJECT_ID_FOR_FS, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out useGDPRProjectIdForFSClient))
            {
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.ENABLE_GDPR_PROJECT_ID_FOR_FS);
                if (!string.IsNullOrWhiteSpace(value) && bool.TrueString.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    useGDPRProjectIdForFSClient = true;
                }
                CacheImpl.Add(Constants.ENABLE_GDPR_PROJECT_ID_FOR_FS, useGDPRProjectIdForFSClient, CacheImpl.CacheEntity.Registry);
            }
            return useGDPRProjectIdForFSClient;
        }

        public static bool IsFSiFindEnabled()
        {
            // The default is true; a registry value other than "true" turns it off.
            bool iFindForFSEnabled = true;
            // This flag lives in the DMSetting cache entity, not the Registry entity used by most
            // flags here.
            object o = CacheImpl.Get(Constants.FS_IFIND_ENABLED_KEY, CacheImpl.CacheEntity.DMSetting);
            if (o == null || !bool.TryParse(o.ToString(), out iFindForFSEnabled))
            {
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.FS_IFIND_ENABLED_KEY);
                // A blank or absent value keeps the default true.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    iFindForFSEnabled = bool.TrueString.Equals(value, StringComparison.InvariantCultureIgnoreCase);
                }
                CacheImpl.Add(Constants.FS_IFIND_ENABLED_KEY, iFindForFSEnabled, CacheImpl.CacheEntity.DMSetting);
            }
            return iFindForFSEnabled;
        }

        public static int GetComplainceAppExportFilesExpiryDays()
        {
            // The default is 30 days, kept when the cache is empty and the registry has no value.
            // A cached value that fails to parse sets it to 0 first, and that 0 can then be
            // cached.
            int dayCount = 30;
            string method = "dmConf::GetComplainceAppExportFilesExpiryDays";
            object o = CacheImpl.Get(Constants.COMP_EXPORT_FILES_EXPIRY_DAYS, CacheImpl.CacheEntity.Registry);
            if (o != null && int.TryParse(o.ToString(), out dayCount))
            {
                LogUtil.getLogger().DebugLvl(method, 10, "GetComplainceAppExportFilesExpiryDays read from Cache :[{0}]", dayCount);
            }
            else
            {

                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.COMP_EXPORT_FILES_EXPIRY_DAYS);
                if (!string.IsNullOrWhiteSpace(value) && int.TryParse(value, out dayCount))
                {
                    LogUtil.getLogger().DebugLvl(method, 10, "GetComplainceAppExportFilesExpiryDays read from Cache :[{0}]", dayCount);
                }
                // The value is cached whatever its source, including the default.
                CacheImpl.Add(Constants.COMP_EXPORT_FILES_EXPIRY_DAYS, dayCount, CacheImpl.CacheEntity.Registry);
            }
            return dayCount;
        }

        public static bool IsRemoteDM2Enabled()
        {
            // Defaults to true. Only an explicit non-"true" value turns it off.
            return GetWebSearchServerRegistrySettingAsBoolean(CacheConsts.ENABLE_REMOTE_DM2_SUPPORT, true);
        }

        public static int GetCIContentPreviewTimeoutInMs()
        {
            // The default is 10000 ms, returned when neither the cache nor the registry gives an
            // integer.
            int timeoutInMs = 10000;
            string method = "dmConf::GetCIContentPreviewTimeoutInMs";
            // The cache key (CI_PREVIEW_TIMEOUT_KEY) differs from the registry value name read
            // below (CI_PREVIEW_TIMEOUT_REG_KEY).
            object o = CacheImpl.Get(Constants.CI_PREVIEW_TIMEOUT_KEY, CacheImpl.CacheEntity.Registry);
            if (o != null && int.TryParse(o.ToString(), out timeoutInMs))
            {
                LogUtil.getLogger().DebugLvl(method, 10, "GetCIContentPreviewTimeoutInMs read from Cache :[{0}]", timeoutInMs);
            }
            else
            {

                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.CI_PREVIEW_TIMEOUT_REG_KEY);
                if (!string.IsNullOrWhiteSpace(value) && int.TryParse(value, out timeoutInMs))
                {
                    LogUtil.getLogger().DebugLvl(method, 10, "GetCIContentPreviewTimeoutInMs read from Cache :[{0}]", timeoutInMs);
                    // Only a parsed registry value is cached. An absent value is read again on
                    // every call and returns the default.
                    CacheImpl.Add(Constants.CI_PREVIEW_TIMEOUT_KEY, timeoutInMs, CacheImpl.CacheEntity.Registry);
                }
                else
                {
                    LogUtil.getLogger().DebugLvl(method, 20, "Can't find GetCIContentPreviewTimeoutInMs either in registry or in cache");
                }
            }
            return timeoutInMs;
        }

        public static string GetMetricsUploadPath()
        {
            // Not cached. A null or whitespace-only value falls back to
            // Reports\MetricsUpload\Upload under the home directory.
            string metricsUploadPath = readRegistry(null, Constants.CLOUD_CAT, Constants.METRICS_UPLOAD_PATH);
            if (metricsUploadPath == null || metricsUploadPath.Trim().Length == 0)
            {
                // getGalaxyHomeDir may return "". In that case Path.Combine produces a relative
                // "Reports\MetricsUpload\Upload".
                metricsUploadPath = System.IO.Path.Combine(dmConf.getGalaxyHomeDir(), "Reports", "MetricsUpload", "Upload");
            }
            LogUtil.getLogger("WebServer").DebugLvl("dmConf::GetMerticsUploadPath", 3, "Metrics Upload Path: [{0}]", metricsUploadPath);
            return metricsUploadPath;
        }

        /// <summary>
        /// Gets the CRE port number.
        /// </summary>
        /// <param name="instanceName">Name of the instance.</param>
        /// <returns></returns>
        public static int GetCREPortNumber(string instanceName = null)
        {
            // Not cached. The number comes from readRegistryNumber with default 0, cast to int,
            // and a null instance name resolves to the focus instance.
            string method = "dmConf::GetCREPortNumber";
            int portNumber = 0;
            try
            {
                portNumber = (int)readRegistryNumber(instanceName, CgConstants.CATEGORY_SESSION, CgConstants.KEY_CRE_PORT_NUMBER, 0);
                LogUtil.getLogger().DebugLvl(method, 5, "CRE port number for instance:[{0}] is [{1}]", instanceName, portNumber);
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl(method, 1, "Unable to get CRE port number for instance:[{0}]", instanceName);
                LogUtil.getLogger().logException(method, ex);
            }
            return portNumber;
        }

        /// <summary>
        /// Gets the Autoregister value from registry. Default is 0.
        /// </summary>
        /// <param name="instanceName">Name of the instance.</param>
        /// <returns></returns>
        public static int GetAutoregisterValue(string instanceName = null)
        {
            // Same approach as GetCREPortNumber for the auto-register value. The default is 0.
            string method = "dmConf::GetAutoregisterValue";
            int autoregisterValue = 0;
            try
            {
                autoregisterValue = (int)readRegistryNumber(instanceName, CgConstants.CATEGORY_SESSION, CgConstants.KEY_AUTOREGISTER_VALUE, 0);
                LogUtil.getLogger().DebugLvl(method, 5, "nAutoRegister value for instance:[{0}] is [{1}]", instanceName, autoregisterValue);
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl(method, 1, "Unable to get nAutoRegister value for instance:[{0}]", instanceName);
                LogUtil.getLogger().logException(method, ex);
            }
            return autoregisterValue;
        }

        public static int GetWebServicePortNumber(String instanceName)
        {
            // Not cached. 0 is returned for an absent value or a failed read.
            int portNumber = 0;
            try
            {
                portNumber = (int)readRegistryNumber(instanceName, "Session", "nDM2WEBSITEPORT", 0);

            }
            catch (Exception e)
            {
                string method = "dmConf::GetWebServicePortNumber";
                LogUtil.getLogger().DebugLvl(method, 1, "Unable to get webservice port number for instance:[{0}]", instanceName);
                LogUtil.getLogger().logException(method, e);
            }
            return portNumber;
        }

        //function to get Webserver URL
        public static string GetWebServerURL(String protocol, bool forEndpointRouting = false)
        {
            // Stay empty in this method and appear only in the failure log line.
            string webServerURLForService = string.Empty;
            string clientName = string.Empty;
            string hostNameAsRegisteredInEndpointRouting = string.Empty;
            int portNumber = 0;
            try
            {
                // URLs are built only inside a web context. Otherwise the exception thrown below
                // is caught, and an empty string is returned.
                if (Utilities.isWebContext())
                {
                    // Both URLs target localhost on the configured web service port. The flag
                    // selects the DM2WebSvc path or the SearchSvc path.
                    if (forEndpointRouting)
                    {
                        webServerURLForService = string.Format("{0}://localhost:{1}/DM2WebSvc/CVWebService.svc", protocol, dmConf.GetWebServicePortNumber(dmConf.getInstanceName()));
                    }
                    else
                    {
                        webServerURLForService = string.Format("{0}://localhost:{1}/SearchSvc/CVWebService.svc", protocol, dmConf.GetWebServicePortNumber(dmConf.getInstanceName()));
                    }
                }
                else
                {
                    // Thrown only to reach the shared catch, so the caller sees "" instead of an
                    // exception.
                    throw new Exception("Current Process is not in web context");
                }
            }
            catch (Exception e)
            {
                LogUtil.getLogger().DebugLvl("dmConf::GetWebServerURL", 1, "Unable to construct webservice url:[{0}], clientName:[{1}], hostname:[{2}], portNumber:[{3}]", webServerURLForService, clientName, hostNameAsRegisteredInEndpointRouting, portNumber);
                LogUtil.getLogger().logException("dmConf::GetWebServerURL", e);
            }
            return webServerURLForService;
        }

        public static string ResetPasswordPage
        {
            get
            {
                // Used when the registry has no value for the page name.
                const string defaultValue = "resetPassword.jsp";
                string resetPasswordPage = string.Empty;
                object o = CacheImpl.Get(Constants.RESET_PASSWORD_PAGE_REG_KEY, CacheImpl.CacheEntity.Registry);
                // A blank cached value counts as a miss, and the registry is read again.
                if (o == null || string.IsNullOrWhiteSpace(resetPasswordPage = o.ToString()))
                {
                    // Unlike most reads here, the instance name is passed explicitly, though
                    // getInstanceName resolves to the same focus instance.
                    resetPasswordPage = readRegistry(dmConf.getInstanceName(), Constants.WEBSEARCH_CAT, Constants.RESET_PASSWORD_PAGE_REG_KEY) ?? string.Empty;
                    if (string.IsNullOrEmpty(resetPasswordPage))
                    {
                        resetPasswordPage = defaultValue;
                    }
                    // The default page name is cached too, so a registry value added later is not
                    // seen while the entry exists.
                    CacheImpl.Add(Constants.RESET_PASSWORD_PAGE_REG_KEY, resetPasswordPage, CacheImpl.CacheEntity.Registry);
                }
                return resetPasswordPage;
            }
        }

        /// <summary>
        /// Checks whether external authentication is enabled.
        /// </summary>
        /// <returns></returns>
        public static bool isExternalAuthenticationEnabled()
        {
            // Starts false, the result when the value is absent or not "1".
            bool externalAuthEnabled = false;
            object o = CacheImpl.Get(Constants.EXTERNAL_AUTH_ENABLED_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out externalAuthEnabled))
            {
                // Read through RegistryUtils instead of readRegistry. Only the exact text "1"
                // enables external authentication.
                string sValue = RegistryUtils.readRegistry(dmConf.getFocus(), Constants.WEBSEARCH_CAT, Constants.EXTERNAL_AUTH_ENABLED_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && (sValue == "1"))
                {
                    externalAuthEnabled = true;
                }
                CacheImpl.Add(Constants.EXTERNAL_AUTH_ENABLED_KEY, externalAuthEnabled, CacheImpl.CacheEntity.Registry);
            }

            LogUtil.getLogger().DebugLvl("isExternalAuthenticationEnabled", 5, "External Authentication is [{0}]", externalAuthEnabled ? "Enabled" : "Disabled");
            return externalAuthEnabled;
        }
        public static string ActiveMQAddress
        {
            get
            {
                // Returned as "" when neither the cache nor the registry has a non-blank value.
                // Blank results are not cached.
                string address = String.Empty;
                object o = CacheImpl.Get(Constants.ACTIVE_MQ_ADDRESS_REG_KEY, CacheImpl.CacheEntity.Registry);
                if (o == null || string.IsNullOrWhiteSpace(o.ToString()))
                {
                    // Read from the CS category through RegistryUtils for the focus instance.
                    string sValue = RegistryUtils.readRegistry(dmConf.getFocus(), CgConstants.CS_CATEGORY, Constants.ACTIVE_MQ_ADDRESS_REG_KEY);
                    if (!string.IsNullOrWhiteSpace(sValue))
                    {
                        address = sValue;
                        CacheImpl.Add(Constants.ACTIVE_MQ_ADDRESS_REG_KEY, address, CacheImpl.CacheEntity.Registry);
                    }
                }
                else
                {
                    address = o.ToString();
                }
                LogUtil.getLogger("WebServer").DebugLvl("dmConf::ActiveMQAddress", 5, "ActiveMQ topic address: {0}", address);
                return address;
            }
        }
        public static bool IsLocationTrackingEnabled
        {
            get
            {
                try
                {
                    // Cached as an int. The flag is on only when that int is 1.
                    object o = CacheImpl.Get(Constants.LOCATION_TRACKING_ENABLED_KEY, CacheImpl.CacheEntity.Registry);
                    // Starts at 1, so an absent registry value means tracking is enabled.
                    int enable = 1;
                    // A cached value that does not parse sets enable to 0 through TryParse. If the
                    // registry then has no value, the result is false.
                    if (o == null || string.IsNullOrWhiteSpace(o.ToString())
                        || !int.TryParse(o.ToString(), out enable))
                    {
                        string sValue = RegistryUtils.readRegistry(dmConf.getFocus(), CgConstants.WEBSEARCH_CAT, Constants.LOCATION_TRACKING_ENABLED_KEY);
                        if (!string.IsNullOrWhiteSpace(sValue)
                            && int.TryParse(sValue, out enable))
                        {
                            // Only a parsed registry value is cached. An absent one is read again
                            // on every call.
                            CacheImpl.Add(Constants.LOCATION_TRACKING_ENABLED_KEY, enable, CacheImpl.CacheEntity.Registry);
                        }
                    }
                    return enable == 1 ? true : false;
                }
                catch (Exception e)
                {
                    LogUtil.getLogger("WebServer").logException("dmConf::IsLocationTrackingEnabled", e);
                }
                // Reached only after an exception. Failures count as enabled.
                return true;
            }
        }

        public static bool IsDCubeDynamicFieldDisabled()
        {
            string method = "IsDCubeDynamicFieldDisabled";
            // Cached flag. Only "true", ignoring case, disables dynamic field retrieval, and the
            // outcome is logged on every call.
            bool isDisabled = false;
            object o = CacheImpl.Get(Constants.DCUBE_DISABLE_DYNAMIC_FIELD_KEY, CacheImpl.CacheEntity.Registry);

            if (o == null || !bool.TryParse(o.ToString(), out isDisabled))
            {
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.DCUBE_DISABLE_DYNAMIC_FIELD_KEY);
                if (!string.IsNullOrWhiteSpace(value) && bool.TrueString.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    isDisabled = true;
                }
                CacheImpl.Add(Constants.DCUBE_DISABLE_DYNAMIC_FIELD_KEY, isDisabled, CacheImpl.CacheEntity.Registry);
            }
            LogUtil.getLogger().DebugLvl(method, 2, "Is DCube Dynamic Field retrival disabled? :[{0}]", isDisabled.ToString());

            return isDisabled;
        }

        public static bool IsEnableTagFiltering()
        {
            string method = "IsEnableTagFiltering";
            // Cached flag. Only "true", ignoring case, enables tag filtering, and the outcome is
            // logged on every call.
            bool enableFlag = false;
            object o = CacheImpl.Get(Constants.TAG_ENABLED_REG_KEY, CacheImpl.CacheEntity.Registry);

            if (o == null || !bool.TryParse(o.ToString(), out enableFlag))
            {
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.TAG_ENABLED_REG_KEY);
                if (!string.IsNullOrWhiteSpace(value) && bool.TrueString.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    enableFlag = true;
                }
                CacheImpl.Add(Constants.TAG_ENABLED_REG_KEY, enableFlag, CacheImpl.CacheEntity.Registry);
            }
            LogUtil.getLogger().DebugLvl(method, 2, "Is Solr tagging enabled for reviewset? :[{0}]", enableFlag.ToString());

            return enableFlag;
        }

        /// <summary>
        /// Serves a registry boolean from the Registry cache entity. On a miss it reads the
        /// DM2WebSearchServer section through GetGenericBoolVal, which applies defaultValue for
        /// absent or non-boolean text.
        /// </summary>
        public static bool GetGenericBoolValWithCache(string key, bool defaultValue)
        {
            string method = "dmConf:GetGenericBoolValWithCache";
            bool ret = defaultValue;

            object o = CacheImpl.Get(key, CacheImpl.CacheEntity.Registry);
            // A cached entry that fails to parse makes TryParse set ret to false, but the
            // else-branch below overwrites it.
            if (o != null && bool.TryParse(o.ToString(), out ret))
            {
                LogUtil.getLogger().DebugLvl(method, 10, "{0} read from Cache :[{1}]", key, ret);
            }
            else
            {
                ret = dmConf.GetGenericBoolVal(key, defaultValue);
                LogUtil.getLogger().DebugLvl(method, 10, "Updating {0} key to cache with value [{0}]", ret);

                // The result is cached even when it is the default, so later registry changes are
                // not seen while the entry exists.
                CacheImpl.Add(key, ret, CacheImpl.CacheEntity.Registry);
            }

            return ret;
        }
        public static bool isFaceDetectionEnabledOnEdge()
        {
            //Get Value from Cache if value is NULL from Registry
            bool enabled = false;
            // Cached flag. Only "true", ignoring case, enables face detection, and the result is
            // logged at level 10.
            object o = CacheImpl.Get(Constants.ENABLE_FACE_DETECTION_EDGE, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out enabled))
            {
                string method = "isFaceDetectionEnabledOnEdge";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.ENABLE_FACE_DETECTION_EDGE);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
                {
                    enabled = true;
                }
                LogUtil.getLogger().DebugLvl(method, 10
                , "Check if face detection is enabled for edge drive : [{0}]", enabled.ToString());
                CacheImpl.Add(Constants.ENABLE_FACE_DETECTION_EDGE, enabled, CacheImpl.CacheEntity.Registry);
            }
            return enabled;
        }

        //This method is for Caching Edisocvery properties for the particular session
        public static Dictionary<string, string> GetPropertiesDictionary(int userId, int taskId, Func<int, int, Dictionary<string, string>> GetProperties)
        {
            // Returned empty when nothing is cached and no loader is given. That empty result is
            // not cached.
            Dictionary<string, string> edrmSaveSetAttributes = new Dictionary<string, string>();
            // The key is built from taskId only, so different userIds for the same task share one
            // cached dictionary.
            string cacheKey = String.Format(Constants.TASKNAME_CACHE_KEY, taskId);
            object o = CacheImpl.Get(cacheKey, CacheImpl.CacheEntity.EDiscoveryTaskCache);
            if (o != null)
            {
                // The cast assumes the entry was stored by this method as a string dictionary.
                edrmSaveSetAttributes = (Dictionary<string, string>)o;
            }
            else if (GetProperties != null)
            {
                edrmSaveSetAttributes = GetProperties(userId, taskId);
                // The loader's result is cached with an expiry argument of 180 in the task cache
                // entity. A null result would also be stored.
                CacheImpl.AddWithExpiry(cacheKey, edrmSaveSetAttributes, CacheImpl.CacheEntity.EDiscoveryTaskCache, 180);
            }
            return edrmSaveSetAttributes;
        }

        public static bool LogWebserverSessionInfo
        {
            get
            {
                try
                {
                    // Same int-flag pattern as IsLocationTrackingEnabled, but the default is 0, so
                    // logging is off unless the value is 1.
                    object o = CacheImpl.Get(Constants.LOG_WEBSERVER_SESSION_INFO_KEY, CacheImpl.CacheEntity.Registry);
                    int enable = 0;
                    if (o == null || string.IsNullOrWhiteSpace(o.ToString())
                        || !int.TryParse(o.ToString(), out enable))
                    {
                        string sValue = RegistryUtils.readRegistry(dmConf.getFocus(), CgConstants.WEBSEARCH_CAT, Constants.LOG_WEBSERVER_SESSION_INFO_KEY);
                        if (!string.IsNullOrWhiteSpace(sValue)
                            && int.TryParse(sValue, out enable))
                        {
                            CacheImpl.Add(Constants.LOG_WEBSERVER_SESSION_INFO_KEY, enable, CacheImpl.CacheEntity.Registry);
                        }
                    }
                    // Only the integer 1 enables session-info logging. Values such as 2 give
                    // false.
                    return enable == 1 ? true : false;
                }
                catch (Exception e)
                {
                    LogUtil.getLogger("WebServer").logException("dmConf::LogWebserverSessionInfo", e);
                }
                // Reached only after an exception. Failures count as disabled.
                return false;
            }
        }

        public static bool IsEdiscoveryNewCodeEnabled()
        {
            // Delegates to the shared cached boolean lookup with its own default constant.
            return GetWebSearchServerRegistrySettingAsBoolean(Constants.IS_EDISCOVERY_NEWCODE_ENABLED_KEY, Constants.IS_EDISCOVERY_NEWCODE_ENABLED_KEY_DEFAULT);
        }

        public static int GetMaxEmailsRestoreJobAllowedNumber()
        {
            // The long from the number lookup is cast to int. The number is cached in the Registry
            // entity.
            return (int)GetWebSearchServerRegistrySettingAsNumber(Constants.MAX_EMAIL_RESTORE_JOBS_ALLOWED_NUMBER_KEY,
                Constants.MAX_EMAIL_RESTORE_JOBS_ALLOWED_NUMBER_DEFAULT_VALUE);
        }

        public static bool OnlyShowEdiscoveryFsResult()
        {
            // Delegates to the shared cached boolean lookup, with the default taken from a
            // constant.
            return GetWebSearchServerRegistrySettingAsBoolean(Constants.ONLY_SHOW_FS_RESULT_IN_EDISCOVERY_CONSOLE_KEY,
                Constants.ONLY_SHOW_FS_RESULT_IN_EDISCOVERY_CONSOLE_DEFAULT_VALUE);
        }

        public static String GetWebServerCoreURL()
        {
            string cacheKey = "sWebServerCoreURL";

            // Kept in the default cache entity under a fixed key. The port is read only on the
            // first call while the entry exists.
            var retObj = CacheImpl.Get(cacheKey);
            if (retObj == null)
            {
                var wscUrl = string.Empty;
                var port = dmConf.GetWebServicePortNumber(dmConf.getInstanceName());
                wscUrl = string.Format("http://localhost:{0}/WebServerCore", port);
                CacheImpl.Add(cacheKey, wscUrl);
                return wscUrl;
            }
            return (string)retObj;
        }

        public static String GetWebServerCoreRoutingFilePath()
        {
            // Built by plain concatenation, so an empty home directory gives a path starting with
            // "\Base".
            return dmConf.getGalaxyHomeDir() + @"\Base\CVWebServerCoreRouting.conf";

        }

        public static Boolean IsLoggingRequestsSeparatelyEnabled()
        {
            string method = "dmConf::IsLoggingRequestsSeparatelyEnabled";
            string sValue = null;
            string regValue = "nLogRequestsInFile";
            bool isLoggingRequestsSeperatelyEnabled = false;
            // Reads the Windows registry directly under HKLM, using the Session key of the focus
            // instance. It is not cached.
            string regKey = string.Format(@"SOFTWARE\PelveVel Systems\Galaxy\{0}\Session", dmConf.getFocus());
            RegistryKey retKey;
            try
            {
                // CreateSubKey opens the key or creates it if missing, and needs write access to
                // HKLM. An access failure lands in the catch.
                retKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(regKey);
                if (retKey != null)
                {
                    sValue = retKey.GetValue(regValue)?.ToString();
                }
            }
            catch (Exception e)
            {
                LogUtil.getLogger().DebugLvl(method, 1, string.Format(" ERROR:: Accessing registry failed for key '{0}' and value '{1}'. Exception: {2}", regKey, regValue, e), new object[0]);
            }
            int logRequests;
            // Any nonzero integer enables separate request logging. A missing or non-numeric value
            // keeps it off.
            if(sValue != null && Int32.TryParse(sValue, out logRequests))
            {
                if(logRequests != 0)
                {
                    isLoggingRequestsSeperatelyEnabled = true;
                }
            }

            return isLoggingRequestsSeperatelyEnabled;
        }

        public static List<Tuple<string, string>> GetWebServerCoreExclusionListFromRegisty(out bool excludeAll)
        {
            // Reads a multi-string value from the instance's Session key. Entries of the form
            // "<method> <path>" become pairs, and a lone "/" sets excludeAll.
            string method = "dmConf::GetWebServerCoreExclusionListFromRegisty";
            string[] values = null;
            string regValue = "sWSCExcludeList";
            List<Tuple<string, string>> val = new List<Tuple<string, string>>();

            // excludeAll is false unless an entry equal to "/" is found, after trimming.
            excludeAll = false;
            
            string regKey = string.Format(@"SOFTWARE\PelveVel Systems\Galaxy\{0}\Session",dmConf.getFocus());
            try
            {
                RegistryKey retKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(regKey);
                if (retKey != null)
                {
                    // The cast expects a multi-string registry value. Any other type throws
                    // InvalidCastException, which the catch logs before continuing with no
                    // entries.
                    values = (string[])retKey.GetValue(regValue);
                }
            }
            catch (Exception e)
            {
                LogUtil.getLogger().DebugLvl(method, 1, string.Format(" ERROR:: Accessing registry failed for key '{0}' and value '{1}'. Exception: {2}", regKey, regValue, e), new object[0]);
            }
            if(values != null)
            {
                foreach (var item in values)
                {
                    if(item.Trim().Equals("/"))
                    {
                        excludeAll = true;
                    }else
                    {
                        // Entries are split on spaces and tabs with empty parts removed. "get
                        // /api/x" becomes ("GET", "/api/x"): the first token is upper-cased and
                        // the second is kept as written.
                        string[] kvp = item.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        val.Add(new Tuple<string, string>(kvp[0].ToUpper(), kvp[1]));
                    }
                }
            }
            
            return val;
        }

        /// <summary>
        /// Get the IIS internal Hostname, which will be used to communicate with the WSC .
        /// </summary>
        /// <returns>The Host name or the IP address of the internal IIS-Core communication OR empty string if the value is not present in the registry.</returns>
        public static string GetIISInternalHostname()
        {
            // Cached under a fixed key in the default entity. An empty cached string counts as a
            // miss.
            var iisInternalHostname = CacheImpl.Get("sIISInternalHostname") as string;
            if(string.IsNullOrEmpty(iisInternalHostname))
            {
                iisInternalHostname = readRegistry(dmConf.getFocus(), "Session", "sIISInternalHostname");
                if (string.IsNullOrEmpty(iisInternalHostname))
                {
                    // When the registry has no value, the IPv4 loopback address is used and
                    // cached.
                    iisInternalHostname = "127.0.0.1";
                }
                CacheImpl.Add("sIISInternalHostname", iisInternalHostname);
            }
            return iisInternalHostname;
        }

        public static bool IsWSCPrimary()
        {
            var isWSCPrimary = false;
            // The flag is cached as the string "True" or "False" and parsed back.
            var wscPrimary = (string)CacheImpl.Get("nWSCPrimary");
            if (string.IsNullOrEmpty(wscPrimary))
            {
                // Only the number 1 marks this node as primary. The default -1 and any other value
                // give false.
                isWSCPrimary = readRegistryNumber(dmConf.getFocus(), "Session", "nWSCPrimary", -1) == 1;
                CacheImpl.Add("nWSCPrimary", isWSCPrimary.ToString());
            }
            else
            {
                if(Boolean.TryParse(wscPrimary, out bool isPrimary))
                {
                    isWSCPrimary = isPrimary;
                }
            }

            return isWSCPrimary;
        }

        public static bool UseUPNAsMailAddress()
        {
            bool useUPN = true;
            // The raw text comes from GetAdditionalSetting with default "true", so an absent value
            // leaves the flag on.
            string sValue = GetAdditionalSetting(CgConstants.SUSERPRINCIPALNAMEASMAILID, "true");
            // Only "false", ignoring case, switches to not using the UPN. Any other text keeps it
            // on.
            if (!string.IsNullOrWhiteSpace(sValue) && bool.FalseString.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
            {
                useUPN = false;
            }
            LogUtil.getLogger().DebugLvl("UseUPNAsMailAddress", 5, "{0} : {1} ", CgConstants.SUSERPRINCIPALNAMEASMAILID, useUPN);
            return useUPN;
        }

        public static bool ShowAllSharepointBackupsets()
        {
            // Delegates to the shared cached boolean lookup, with a default of false.
            return GetWebSearchServerRegistrySettingAsBoolean(CgConstants.SHOW_ALL_SHAREPOINT_BACKUPSETS_KEY, false);
        }

        public static String getInstanceName()
        {
            // Alias of getFocus, so it returns the same process-wide instance name.
            return getFocus();
        }

        public static bool IsPartialResultAllowedInAnalytics()
        {
            // Cached flag. Only "true", ignoring case, allows partial analytics results, and a
            // read failure caches false.
            bool allowPartialResult = false;
            object o = CacheImpl.Get(CgConstants.ALLOW_PARTIAL_ANALYTICS_DATA_REG_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out allowPartialResult))
            {
                string method = "IsPartialResultAllowedInAnalytics";
                try
                {
                    string allowPartialString = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.ALLOW_PARTIAL_ANALYTICS_DATA_REG_KEY) ?? string.Empty;
                    if (!string.IsNullOrWhiteSpace(allowPartialString))
                    {
                        if (bool.TrueString.Equals(allowPartialString, CvStringComparison.InvariantCultureIgnoreCase))
                            allowPartialResult = true;
                    }
                }
                catch (Exception e)
                {
                    LogUtil.getLogger().DebugLvl(method, 3, e.Message);
                    allowPartialResult = false;
                }
                LogUtil.getLogger().DebugLvl(method, 5, "Is partial results allowed for analytics = [{0}]", allowPartialResult.ToString());
                CacheImpl.Add(CgConstants.ALLOW_PARTIAL_ANALYTICS_DATA_REG_KEY, allowPartialResult, CacheImpl.CacheEntity.Registry);
            }
            return allowPartialResult;
        }

        public static bool IsTermQuerySupported()
        {
            // Starts true, but a cached value that fails to parse overwrites it with false before
            // the registry read.
            bool enableTermQuery = true;
            object o = CacheImpl.Get(CgConstants.ENABLE_TERM_QUERY_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out enableTermQuery))
            {
                string method = "IsTermQuerySupported";
                try
                {
                    string enableTermQueryString = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.ENABLE_TERM_QUERY_KEY) ?? string.Empty;
                    // An absent or blank value takes the configured default constant. An explicit
                    // value is true only when it is "true", ignoring case.
                    if (string.IsNullOrWhiteSpace(enableTermQueryString))
                    {
                        enableTermQuery = CgConstants.ENABLE_TERM_QUERY_DEFAULT;
                        LogUtil.getLogger().DebugLvl(method, 5
                            , string.Format("{0} setting not explicitly set, treating it as true by default.", CgConstants.ENABLE_TERM_QUERY_KEY));
                    }
                    else
                    {
                        enableTermQuery = bool.TrueString.Equals(enableTermQueryString, CvStringComparison.InvariantCultureIgnoreCase);
                    }

                }
                catch (Exception e)
                {
                    LogUtil.getLogger().DebugLvl(method, 3, e.Message);
                }
                LogUtil.getLogger().DebugLvl(method, 5, "Is term query supported for security filters = [{0}]", enableTermQuery.ToString());
                // The value is cached whatever its source, including after a logged exception.
                CacheImpl.Add(CgConstants.ENABLE_TERM_QUERY_KEY, enableTermQuery, CacheImpl.CacheEntity.Registry);
            }
            return enableTermQuery;

        }

        public static bool AllowCustomRanking
        {
            get
            {
                // Cached flag. Only "true", ignoring case, allows custom ranking.
                bool allowCustomRanking = false;
                string keyName = CgConstants.ALLOW_CUSTOM_RANKING_KEY;
                object o = CacheImpl.Get(keyName, CacheImpl.CacheEntity.Registry);
                if (o == null || !bool.TryParse(o.ToString(), out allowCustomRanking))
                {
                    string method = "AllowCustomRanking";
                    string sValue = readRegistry(null, CgConstants.WEBSEARCH_CAT, keyName);
                    if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, CvStringComparison.InvariantCultureIgnoreCase))
                    {
                        allowCustomRanking = true;
                    }
                    LogUtil.getLogger().DebugLvl(method, 2, "Allow search results to be ranked by conv field  : [{0}]", allowCustomRanking.ToString());
                    CacheImpl.Add(keyName, allowCustomRanking, CacheImpl.CacheEntity.Registry);
                }
                return allowCustomRanking;
            }

            set
            {
                // The setter writes only to the cache, not to the registry. The value overrides
                // the registry until that cache entry goes, after which the getter reads the
                // registry again.
                CacheImpl.Add(CgConstants.ALLOW_CUSTOM_RANKING_KEY, value, CacheImpl.CacheEntity.Registry);
            }
        }

        public static double GetlogRefreshTimeinMS()
        {
            // Starts at 0, so a failed parse of the cached value triggers a reload.
            double logRefreshTimeInMS = 0d;
            object o = CacheImpl.Get(Constants.LOG_REFRESH_TIME_IN_MS_REG_KEY, CacheImpl.CacheEntity.Registry);
            // Only a positive cached number is accepted. Otherwise the registry is read again.
            if (o != null
                && double.TryParse(o.ToString(), out logRefreshTimeInMS)
                && logRefreshTimeInMS > 0d)
            { }
            else
            {
                string method = "GetlogRefreshTimeinMS";
                try
                {
                    string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.LOG_REFRESH_TIME_IN_MS_REG_KEY);
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        if (!double.TryParse(sValue, out logRefreshTimeInMS))
                        {
                            LogUtil.getLogger().DebugLvl(method, 1, " ERROR: Failed to parse the value found in Registry [{0}]", sValue);
                        }
                    }
                    // An absent, unparsable or non-positive value falls back to the default
                    // constant. For example, "-5" gives the default.
                    if (logRefreshTimeInMS <= 0d)
                    {
                        logRefreshTimeInMS = Constants.LOG_REFRESH_TIME_IN_MS_DEFAULT;
                    }
                    LogUtil.getLogger().DebugLvl(method, 2, " Log param refresh time interval value  : [{0}]ms", logRefreshTimeInMS);
                    CacheImpl.Add(Constants.LOG_REFRESH_TIME_IN_MS_REG_KEY, logRefreshTimeInMS, CacheImpl.CacheEntity.Registry);
                }
                catch (Exception ex)
                {
                    // If the read throws, the default is returned but not cached, so the next call
                    // tries again.
                    if (logRefreshTimeInMS <= 0d)
                    {
                        logRefreshTimeInMS = Constants.LOG_REFRESH_TIME_IN_MS_DEFAULT;
                    }
                    LogUtil.getLogger().logException(method, ex);
                }
            }
            return logRefreshTimeInMS;
        }

        public static int getTimeoutInMS()
        {
            // Starts at 0, so an absent or invalid value flows into the default check below.
            int timeout = 0;
            object o = CacheImpl.Get(Constants.QUERY_TIMEOUT_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !int.TryParse(o.ToString(), out timeout)
                || timeout <= 0)
            {
                string method = "getTimeoutInMS";
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.QUERY_TIMEOUT_KEY);
                if (!string.IsNullOrEmpty(value))
                {
                    if (!Int32.TryParse(value, out timeout))
                    {
                        LogUtil.getLogger().DebugLvl(method, 1, " ERROR: Failed to parse the timeout value found in Registry [{0}]", value);
                    }
                }
                // Non-positive or unparsable values become the default query timeout constant, and
                // that default is cached.
                if (timeout <= 0)
                {
                    timeout = Constants.QUERY_TIMEOUT_DEFAULT_VALUE;
                }
                LogUtil.getLogger().DebugLvl(method, 2, " QueryTimeout value  : [{0}]ms", timeout);
                CacheImpl.Add(Constants.QUERY_TIMEOUT_KEY, timeout, CacheImpl.CacheEntity.Registry);
            }
            return timeout;
        }

        public static string GetLanguageExtension(String language)
        {
            // The dictionary is built lazily on first use and kept in a static field for the
            // process.
            string ret = string.Empty;
            if (languageExtensions == null)
            {

                languageExtensions = new Dictionary<string, string>()
                    {
                        {"CHINESE SIMPLIFIED","zhs"},
                        {"CHINESE TRADITIONAL","zht"},
                        {"DUTCH","nld"},
                        {"FRENCH","fra"},
                        {"GERMAN","deu"},
                        {"ITALIAN","ita"},
                        {"JAPANESE","jpn"},
                        {"KOREAN","kor"},
                        {"RUSSIAN" ,"rus"},
                        {"SPANISH","spa"}
                    };
            }
            // Keys are upper-case and compared case-sensitively. "FRENCH" gives "fra", while
            // "French" or an unknown language gives null. A null argument makes TryGetValue throw
            // ArgumentNullException.
            languageExtensions.TryGetValue(language, out ret);
            return ret;
        }

        /// <summary>
        /// Null until GetLanguageExtension first runs and builds the table.
        /// </summary>
        private static Dictionary<string, string> languageExtensions = null;

        public static string encodePass(String dataTobeEncoded)
        {
            string returnValue = string.Empty;

            // Null or empty input is returned unchanged. decodePass instead returns "" for null.
            if (string.IsNullOrEmpty(dataTobeEncoded))
            {
                return dataTobeEncoded;
            }

            try
            {
                returnValue = Convert.ToBase64String(Encoding.UTF8.GetBytes(dataTobeEncoded));
            }
            catch (Exception ex)
            {
                // Any encoding exception is rethrown as a plain Exception that keeps only the
                // message.
                throw new Exception(string.Format("Error in base64Encode. Exception Message:[{0}]",
                    ex.Message)
                    );
            }

            return returnValue;
        }

        public static string DecryptInputString(string encryptedString, ref int size)
        {
            // The buffer capacity is fixed at 1024, while the caller's size is passed through to
            // the native call. The return code is not checked, so the buffer's contents are
            // returned as is.
            StringBuilder decryptedString = new StringBuilder(1024);
            AppMgrCppSharp.QSDKApiCppSharp.QDecryptPasswordAnsi(encryptedString, decryptedString, ref size);
            return decryptedString.ToString();
        }

        public static int getCIPreviewTimeoutInMS()
        {
            // Starts at 0, so missing, invalid or non-positive values end up at the default
            // constant.
            int timeout = 0;
            object o = CacheImpl.Get(CgConstants.CI_PREVIEW_TIMEOUT_REG_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !int.TryParse(o.ToString(), out timeout)
                || timeout <= 0)
            {
                string method = "getCIPreviewTimeoutInMS";
                string value = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.CI_PREVIEW_TIMEOUT_REG_KEY);
                if (!string.IsNullOrEmpty(value))
                {
                    if (!Int32.TryParse(value, out timeout))
                    {
                        LogUtil.getLogger().DebugLvl(method, 1, " ERROR: Failed to parse the timeout value found in Registry [{0}]", value);
                    }
                }
                // Non-positive or non-numeric values become the default preview timeout, and that
                // default is cached.
                if (timeout <= 0)
                {
                    timeout = CgConstants.CI_PREVIEW_TIMEOUT_DEFAULT_VALUE;
                }
                LogUtil.getLogger().DebugLvl(method, 2, " QueryTimeout value  : [{0}]ms", timeout);
                CacheImpl.Add(CgConstants.CI_PREVIEW_TIMEOUT_REG_KEY, timeout, CacheImpl.CacheEntity.Registry);
            }
            return timeout;
        }


        public static string GetContentPreviewServiceURL(ExtractorServiceCallMode callMode)
        {
            // The URL is cached separately for each call mode, under a key that adds the mode name
            // to a fixed prefix.
            string serviceURL = string.Empty;
            string cacheKey = string.Format("ContentPreviewServiceURL{0}", callMode.ToString());
            serviceURL = CacheImpl.Get(cacheKey) as string;
            if (string.IsNullOrEmpty(serviceURL))
            {
                StringBuilder sb = new StringBuilder();
                // Modes whose names start with "Rest" use the base URL format. Only the two
                // analysis modes get an extra path segment.
                if (callMode.ToString().StartsWith(ExtractorServiceCallMode.Rest.ToString()))
                {
                    // GetContentPreviewPortNumber throws when no port is configured. The exception
                    // reaches the caller and nothing is cached.
                    sb.AppendFormat(Constants.CONTENT_PREVIEW_SERVICE_URL_BASE_FORMAT, "localhost", GetContentPreviewPortNumber());
                    if (callMode == ExtractorServiceCallMode.RestDoAnalysis)
                    {
                        sb.Append("/messagequeue/DoAnalysis");
                    }
                    else if (callMode == ExtractorServiceCallMode.RestGetAnalysisResult)
                    {
                        sb.Append("/messagequeue/GetAnalysisResult");
                    }
                }
                else
                {
                    // Other modes put the mode name itself into the URL through the format
                    // constant.
                    sb.AppendFormat(Constants.CONTENT_PREVIEW_SERVICE_URL_FORMAT, "localhost", GetContentPreviewPortNumber(), callMode.ToString());
                }

                serviceURL = sb.ToString();
                CacheImpl.Add(cacheKey, serviceURL);
            }
            return serviceURL;

        }

        public static string decodePass(String dataTobeDecoded)
        {
            // Null or empty input returns "".
            string returnValue = string.Empty;

            if (string.IsNullOrEmpty(dataTobeDecoded))
            {
                return returnValue;
            }

            try
            {
                // Decodes the Base64 bytes as UTF-8 into an exactly sized character array. "QQ=="
                // decodes to "A".
                System.Text.Decoder utf8Decode = new System.Text.UTF8Encoding().GetDecoder();
                byte[] arrByteInData = Convert.FromBase64String(dataTobeDecoded);
                char[] ArrCharData = new char[utf8Decode.GetCharCount(arrByteInData, 0, arrByteInData.Length)];
                utf8Decode.GetChars(arrByteInData, 0, arrByteInData.Length, ArrCharData, 0);
                returnValue = new String(ArrCharData);
            }
            catch (Exception ex)
            {
                // Malformed Base64 or decoding errors are rethrown as a plain Exception with the
                // original message.
                throw new Exception(string.Format("Error in base64Decode. Exception Message:[{0}]",
                    ex.Message)
                    );

            }

            return returnValue;
        }

        public static Boolean IsCIFailedOnlyEnabled()
        {
            // Cached flag. Only "true", compared ignoring case under the current culture, enables
            // the failed-only mode.
            bool failedOnly = false;
            object o = CacheImpl.Get(Constants.ENABLE_CI_FAILED_ONLY_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out failedOnly))
            {
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.ENABLE_CI_FAILED_ONLY_KEY);
                if (!string.IsNullOrWhiteSpace(value) && bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    failedOnly = true;
                }
                CacheImpl.Add(Constants.ENABLE_CI_FAILED_ONLY_KEY, failedOnly, CacheImpl.CacheEntity.Registry);
            }
            return failedOnly;
        }

        public static Boolean IsCIDiagnosticEnabled()
        {
            // Cached flag. Only "true", ignoring case under the current culture, enables CI
            // diagnostics.
            bool isEnabled = false;
            object o = CacheImpl.Get(Constants.ENABLE_CI_DIAGNOSTIC_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out isEnabled))
            {
                string value = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.ENABLE_CI_DIAGNOSTIC_KEY);
                if (!string.IsNullOrWhiteSpace(value) && bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    isEnabled = true;
                }
                CacheImpl.Add(Constants.ENABLE_CI_DIAGNOSTIC_KEY, isEnabled, CacheImpl.CacheEntity.Registry);
            }
            return isEnabled;
        }

        public static bool isGenerateCommonPreviewEnabled()
        {
            // Delegates to the shared cached boolean lookup with its own default constant.
            return GetWebSearchServerRegistrySettingAsBoolean(CgConstants.ENABLE_FEATURE_COMMON_PREVIEW, CgConstants.ENABLE_FEATURE_COMMON_PREVIEW_DEFAULT);
        }

        public static long GetMediaAgentRegistrySettingAsNumber(string key, long defaultValue)
        {
            // Reads from the media agent category. cacheDefaultValue false means a value equal to
            // the default is not cached and is read again on every call.
            return GetRegistrySettingAsNumber(key, Constants.MEDIA_AGENT_CAT, defaultValue, false);
        }

        public static int GetContentPreviewPortNumber()
        {
            int portNumber = 0;
            Exception innerException = null;
            try
            {
                // The default is 0 and is not cached, so a missing port is looked up again on
                // every call.
                portNumber = (int)GetRegistrySettingAsNumber(Constants.CONTENT_PREVIEW_PORT_KEY, Constants.CONTENT_ANALYZER_CAT, 0, false);
            }
            catch (Exception ex)
            {
                // Any exception from the lookup is kept, so the exception thrown below can carry
                // it as the inner exception.
                LogUtil.getLogger().DebugLvl("dmConf::GetConentPreviewPortNumber", 1, "Content preview port number is out of range.. Error: [{0}]", ex.Message);
                innerException = ex;
            }
            
            // A port of 0 always throws. Callers never receive 0 from this method.
            if (portNumber == 0)
            {
                if (innerException != null)
                {
                    throw new Exception("Content extractor service port number not available.", innerException);
                }
                else
                {
                    throw new Exception("Content extractor service port number not available.");
                }   
            }
            return portNumber;
        }

        /// <summary>
        /// Fetches the Facets to be used in SOLR Queries from the registry
        /// </summary>
        /// <returns>The facet list containing choice for Facets set in registry</returns>
        public static string GetFacetsFromRegistry()
        {
            // Only non-blank lists are cached. A blank or missing value is read again on every
            // call and returned as "".
            string facetsList = string.Empty;
            object o = CacheImpl.Get(Constants.FACET_CHOICE_KEY, CacheImpl.CacheEntity.Registry);

            //Checking Cache for Facets List For Solr query
            if (o == null || (string.IsNullOrWhiteSpace(facetsList = o.ToString())))
            {
                facetsList = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.FACET_CHOICE_KEY) ?? string.Empty;
                LogUtil.getLogger().DebugLvl("GetFacetsFromRegistry", 2
                    , "Fetched facet list from [{0}] registry key : [{1}]", Constants.FACET_CHOICE_KEY, facetsList);

                if (!string.IsNullOrWhiteSpace(facetsList))
                {
                    CacheImpl.Add(Constants.FACET_CHOICE_KEY, facetsList, CacheImpl.CacheEntity.Registry);
                }
                else
                {
                    LogUtil.getLogger().DebugLvl("GetFacetsFromRegistry", 2
                        , "[{0}] registry key value is Empty", Constants.FACET_CHOICE_KEY);
                }
            }
            else
            {
                LogUtil.getLogger().DebugLvl("GetFacetsFromRegistry", 4
                    , "Got [{0}] registry key value from cache [{1}]", Constants.FACET_CHOICE_KEY, facetsList);
            }
            return facetsList;
        }
        

        public static bool IsKeepCollectDataEnabled()
        {
            // Cached flag. Only "true", ignoring case, keeps collected data.
            bool isEnabled = false;
            object o = CacheImpl.Get(Constants.KEEP_COLLECT_INFO_ENABLED_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out isEnabled))
            {
                string method = "IsKeepCollectDataEnabled";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.KEEP_COLLECT_INFO_ENABLED_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, CvStringComparison.InvariantCultureIgnoreCase))
                {
                    isEnabled = true;
                }
                LogUtil.getLogger().DebugLvl(method, 1, "Collect logs enabled for Edge : [{0}]", isEnabled.ToString());
                CacheImpl.Add(Constants.KEEP_COLLECT_INFO_ENABLED_KEY, isEnabled, CacheImpl.CacheEntity.Registry);
            }
            return isEnabled;
        }

        public static bool IsMonitoringDisabledForEdge()
        {
            // Despite the variable name, true here means monitoring is disabled. Only "true",
            // ignoring case, sets it.
            bool isEnabled = false;
            object o = CacheImpl.Get(Constants.DISABLE_MONITORING_FOR_EDGE_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out isEnabled))
            {
                string method = "IsMonitoringEnabledForEdge";
                string sValue = readRegistry(null, Constants.WEBSEARCH_CAT, Constants.DISABLE_MONITORING_FOR_EDGE_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, CvStringComparison.InvariantCultureIgnoreCase))
                {
                    isEnabled = true;
                }
                LogUtil.getLogger().DebugLvl(method, 1, "Monitoring disabled for Edge : [{0}]", isEnabled.ToString());
                CacheImpl.Add(Constants.DISABLE_MONITORING_FOR_EDGE_KEY, isEnabled, CacheImpl.CacheEntity.Registry);
            }
            return isEnabled;
        }

        /// <summary>
        /// Retrieves the value for the dGALAXYHOME registry key and caches it for subsequnet calls.
        /// </summary>
        /// <returns></returns>
        public static string getGalaxyHomeDir()
        {
            // Only a non-blank home directory is cached. A missing value is logged as an error,
            // read again on every call and returned as "".
            string galaxyHomeDir = string.Empty;
            object o = CacheImpl.Get(Constants.KEY_GALAXY_HOME, CacheImpl.CacheEntity.Registry);
            if (o == null || string.IsNullOrWhiteSpace(galaxyHomeDir = o.ToString()))
            {
                string method = "getGalaxyHomeDir";
                galaxyHomeDir = readRegistry(null, Constants.BASE_CAT, Constants.KEY_GALAXY_HOME) ?? string.Empty;
                LogUtil.getLogger().DebugLvl(method, 2, " Galaxy home path [{0}]", galaxyHomeDir);
                if (!string.IsNullOrWhiteSpace(galaxyHomeDir))
                {
                    CacheImpl.Add(Constants.KEY_GALAXY_HOME, galaxyHomeDir, CacheImpl.CacheEntity.Registry);
                }
                else
                {
                    LogUtil.getLogger().DebugLvl(method, 1, " ERROR: Galaxy home path is empty");
                }
            }
            return galaxyHomeDir;
        }

        /// <summary>
        /// Checks if a path contains invalid characters.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool containsInvalidPathChar(string path)
        {
            // Null or empty paths return false. Other paths are checked one character at a time
            // against the platform's invalid path characters plus '*' and '?'.
            if (!string.IsNullOrEmpty(path))
            {
                // Storing code points as ints makes the check a plain integer comparison. For
                // example, "a?b" hits '?' at index 1 and returns true.
                var invalidChars = System.IO.Path.GetInvalidPathChars().Select(item=>(int)(item)).ToList();
                //adding special chars
                invalidChars.Add((int)'*'); //Windows and Linux
                invalidChars.Add((int)'?'); //Windows       
                for (int i = 0; i < path.Length; i++)
                {
                    int c = (int)path[i];
                    if (invalidChars.Contains(c))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // retrieve Integer Values from here...
        public static int GetGenericIntVal(string key, int defaultValue)
        {
            // Starts at defaultValue, which is also the result when the value is absent,
            // non-numeric or the read throws.
            int value = defaultValue;
            try
            {
                string instanceName = null;  //THIS FUNCTION IS NOT CACHED AND IS USED IN CACHE IMPLEMENTATION OTHERWISE

                // In service mode the stored instance name is used. Otherwise readRegistry falls
                // back to getFocus.
                if (m_mode == CALLMODE.SERVICEMODE)
                {
                    instanceName = m_instanceName;
                }
                string valueString = readRegistry(instanceName, "DM2WebSearchServer", key);
                // A failed TryParse writes 0, so the default is restored here. "abc" gives
                // defaultValue, not 0.
                if (string.IsNullOrEmpty(valueString) || !int.TryParse(valueString, out value))
                {
                    value = defaultValue;
                }
                LogUtil.getLogger().DebugLvl("GetGenericIntVal", 5
                    , " Value returned [{0}] for input key [{1}]", value
                    , key);
            }
            catch
            {
                value = defaultValue;
            }

            return value;
        }

        public static bool GetWebSearchServerRegistrySettingAsBoolean(string key, bool defaultValue)
        {
            string method = "dmConf::GetWebSearchServerRegistrySetting";

            // Starts at defaultValue, the result when the registry value is absent or blank.
            bool returnValue = defaultValue;
            object o = CacheImpl.Get(key, CacheImpl.CacheEntity.Registry);
            bool valueFoundInCache = false;
            // A cached entry that fails to parse makes TryParse set returnValue to false. If the
            // registry then has no value, false is returned and cached instead of the default.
            if (o == null || !bool.TryParse(o.ToString(), out returnValue))
            {
                string value = readRegistry(null, CgConstants.WEBSEARCH_CAT, key);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // An explicit registry value is true only when it is "true", ignoring case.
                    // Any other text gives false.
                    returnValue = bool.TrueString.Equals(value, CvStringComparison.InvariantCultureIgnoreCase);
                }
                // The result is always cached, defaults included, so a registry change is not seen
                // while the entry exists.
                CacheImpl.Add(key, returnValue, CacheImpl.CacheEntity.Registry);
            }
            else
            {
                valueFoundInCache = true;
            }
            LogUtil.getLogger().DebugLvl(method, valueFoundInCache ? 10 : 3
                , "Value for web search server registry setting {0} is [{1}]. Found in cache: {2}"
                , key, returnValue.ToString(), valueFoundInCache ? "Yes" : "No");
            return returnValue;
        }

        public static long GetWebSearchServerRegistrySettingAsNumber(string key, long defaultValue)
        {
            // Delegates with cacheDefaultValue left at true, so even default results are cached.
            return GetRegistrySettingAsNumber(key, CgConstants.WEBSEARCH_CAT, defaultValue);

        }

        public static int GetGenericIntValWithCache(string key, int defaultValue)
        {
            string method = "dmConf:GetGenericIntValWithCache";
            int ret = defaultValue;

            // The cached number is used when it parses as an int. On a miss the registry is read
            // through GetGenericIntVal, which does not cache.
            object o = CacheImpl.Get(key, CacheImpl.CacheEntity.Registry);
            if (o != null && int.TryParse(o.ToString(), out ret))
            {
                LogUtil.getLogger().DebugLvl(method, 10, "{0} read from Cache :[{1}]", key, ret);
            }
            else
            {
                ret = dmConf.GetGenericIntVal(key, defaultValue);
                LogUtil.getLogger().DebugLvl(method, 2, "Updating {0} key to cache with value [{1}]", key, ret);

                // The result is cached even when it is the default, so a registry value added
                // later is not seen while the entry exists.
                CacheImpl.Add(key, ret, CacheImpl.CacheEntity.Registry);
            }

            return ret;
        }

        public static long GetDatabasePortNumber()
        {
            // Reads the database port with default 0, caching even the default, and logs at level
            // 10 on a registry read and 20 on a cache hit.
            return GetRegistrySettingAsNumber(Constants.DATABASE_PORT_KEY, Constants.DATABASE_CAT, 0, true, 10, 20);
        }

        private static long GetRegistrySettingAsNumber(string key, string section, long defaultValue, bool cacheDefaultValue = true, int logValueAtLevel = 3, int foundInCacheLogAtLevel = 10)
        {
            // Shared numeric lookup: the cache first, then readRegistryNumber for the instance
            // from getInstanceName, with the section chosen by the caller.
            string method = "dmConf::GetRegistrySettingAsNumber";
            long returnValue = defaultValue;
            object o = CacheImpl.Get(key, CacheImpl.CacheEntity.Registry);
            bool valueFoundInCache = false;
            // A cached entry that does not parse as a long makes TryParse set returnValue to 0
            // before the registry read replaces it.
            if (o == null || !long.TryParse(o.ToString(), out returnValue))
            {
                returnValue = readRegistryNumber(dmConf.getInstanceName(), section, key, defaultValue);
                // When cacheDefaultValue is false, a result equal to the default is not cached. A
                // missing value is then read again on every call.
                if (!(returnValue == defaultValue) || cacheDefaultValue)
                {
                    CacheImpl.Add(key, returnValue, CacheImpl.CacheEntity.Registry);
                }
                
            }
            else
            {
                valueFoundInCache = true;
            }
            LogUtil.getLogger().DebugLvl(method, valueFoundInCache ? foundInCacheLogAtLevel : logValueAtLevel
                , "Value of registry setting {0} is {1}. Found in cache: {2}. Reading section is {3}"
                , key, returnValue.ToString(), valueFoundInCache ? "Yes" : "No", section);

            return returnValue;
        }

        // retrieve Boolean values from here ...
        public static bool GetGenericBoolVal(string key, bool defaultValue)
        {
            // Starts at defaultValue, the result when the value is absent, non-boolean or the read
            // throws.
            bool value = defaultValue;
            try
            {
                string instanceName = null;  //THIS FUNCTION IS NOT CACHED AND IS USED IN CACHE IMPLEMENTATION OTHERWISE

                if (m_mode == CALLMODE.SERVICEMODE)
                {
                    instanceName = m_instanceName;
                }
                string valueString = readRegistry(instanceName, "DM2WebSearchServer", key);
                // A failed TryParse writes false, so the default is restored here. "yes" gives
                // defaultValue, not false.
                if (string.IsNullOrEmpty(valueString) || !bool.TryParse(valueString, out value))
                {
                    value = defaultValue;
                }
                LogUtil.getLogger().DebugLvl("GetGenericBoolVal", 5
                   , " Value returned [{0}] for input key [{1}]", value.ToString()
                    , key);
            }
            catch
            {
                value = defaultValue;
            }
            return value;
        }

        public static int getMaxStringSizetoPrintInVerbose()
        {
            // Starts at 0, so missing, invalid or non-positive values reach the default check
            // below.
            int timeout = 0;
            object o = CacheImpl.Get(CgConstants.MAX_NUMBER_OF_CHAR_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !int.TryParse(o.ToString(), out timeout)
                || timeout <= 0)
            {
                string method = "getMaxStringSizetoPrintInVerbose";
                string value = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.MAX_NUMBER_OF_CHAR_KEY);
                if (!string.IsNullOrEmpty(value))
                {
                    if (!Int32.TryParse(value, out timeout))
                    {
                        LogUtil.getLogger().DebugLvl(method, 1, " ERROR: Failed to parse the timeout value found in Registry [{0}]", value);
                    }
                }
                // Non-positive or non-numeric values become the default maximum string length, and
                // that default is cached.
                if (timeout <= 0)
                {
                    timeout = CgConstants.MAX_NUMBER_OF_CHAR_KEY_DEFAULT_VALUE;
                }
                LogUtil.getLogger().DebugLvl(method, 3, " Max size of string to be printed in VERBOSE : [{0}]", timeout);
                CacheImpl.Add(CgConstants.MAX_NUMBER_OF_CHAR_KEY, timeout, CacheImpl.CacheEntity.Registry);
            }
            return timeout;
        }

        public static string getClientName()
        {
            // Cached in the default entity under a fixed key. Any failure is logged and returns
            // "".
            string clientName = string.Empty;
            string method = "dmConf: getClientName";
            try
            {
                object onCache = CacheImpl.Get(Constants.CLIENT_NAME_KEY);
                if (onCache != null)
                {
                    clientName = (string)onCache;
                }
                else
                {
                    String focus = dmConf.getFocus();
                    // The platform-type number is masked with CVPI_PT_CS. A value of 3 has the bit
                    // set and reads the CS client name, while 2 reads the physical node name.
                    if ((readRegistryNumber(focus, Constants.BASE_CAT, Constants.PLATFORM_TYPE_KEY, 0) & CVPI_PT_CS) == CVPI_PT_CS)
                    {
                        LogUtil.getLogger().DebugLvl(method, 3, "This is a CS so reading the sCSCLIENTNAME");
                        clientName = readRegistry(focus, Constants.CS_CATEGORY, Constants.CS_CLIENTNAME);
                    }
                    else
                    {
                        LogUtil.getLogger().DebugLvl(method, 3, "This is not a CS so reading the sPhysicalNodeName");
                        // The empty section name makes the native call read this value outside any
                        // category.
                        clientName = readRegistry(focus, "", Constants.CLIENT_NAME);
                    }
                    // The result is cached even when null, and a cached null reads back as a miss
                    // on the next call.
                    CacheImpl.Add(Constants.CLIENT_NAME_KEY, clientName);
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException(method, ex);
                clientName = String.Empty;
            }

            return clientName;
        }

        public static Boolean IsFirewallCodeEnabled()
        {
            // Delegates to the shared cached boolean lookup with its own default constant.
            return GetWebSearchServerRegistrySettingAsBoolean(CgConstants.IS_FIREWALL_CODE_ENABLED_REGKEY, CgConstants.IS_FIREWALL_CODE_ENABLED_DEFAULT_VALUE);
        }

        public static bool IsFacetDisabled()
        {
            // Cached flag. Only "true", ignoring case, disables faceting, and the outcome is
            // logged.
            bool isDisabled = false;
            object o = CacheImpl.Get(CgConstants.DISABLE_FACET_REG_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out isDisabled))
            {
                string method = "IsFacetDisabled";
                string sValue = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.DISABLE_FACET_REG_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, CvStringComparison.InvariantCultureIgnoreCase))
                {
                    isDisabled = true;
                }
                LogUtil.getLogger().DebugLvl(method, 2, "Facet Disabled : [{0}]", isDisabled.ToString());
                CacheImpl.Add(CgConstants.DISABLE_FACET_REG_KEY, isDisabled, CacheImpl.CacheEntity.Registry);
            }
            return isDisabled;
        }

        /// <summary>
        ///  Returns Backup End time filter enabled or not
        /// </summary>
        /// <returns></returns>
        public static Boolean IsBackupEndTimeFilterEnabled()
        {
            // A cached value that fails to parse sets this to false before the registry read. A
            // missing registry value then keeps false.
            bool backupEndTimeFilter = true;    // BACKUP END TIME FILTER WILL ALWAYS BE AVAILABLE FOR ALL SEARCH
            object o = CacheImpl.Get(CgConstants.BACKUP_END_TIME_FILTER_KEY, CacheImpl.CacheEntity.Registry);
            if(o == null || !bool.TryParse(o.ToString(), out backupEndTimeFilter))
            {
                string sValue = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.BACKUP_END_TIME_FILTER_KEY);
                // Only an explicit "false", ignoring case, turns the filter off.
                if(!string.IsNullOrWhiteSpace(sValue) && bool.FalseString.Equals(sValue, CvStringComparison.InvariantCultureIgnoreCase))
                {
                    backupEndTimeFilter = false;
                }
                LogUtil.getLogger().DebugLvl("IsBackupEndTimeFilterEnabled", 2, " BackupEndTimeFilter enabled ? : [{0}]", backupEndTimeFilter.ToString());
                CacheImpl.Add(CgConstants.BACKUP_END_TIME_FILTER_KEY, backupEndTimeFilter, CacheImpl.CacheEntity.Registry);
            }
            return backupEndTimeFilter;
        }



        public static Boolean isDeleteFile()
        {
            //THIS FUNCTION IS NOT CACHED AND IS USED IN CACHE IMPLEMENTATION OTHERWISE
            if (m_mode == CALLMODE.SERVICEMODE)
            {
                // Service mode returns false without consulting the cache or the registry.
                return false;
            }

            //Get Value from Cache if value is NULL from Registry
            bool deleteFile = true;
            // In web mode the default is true, and only the exact text "0" turns file deletion
            // off.
            object o = CacheImpl.Get(CgConstants.DELETE_FILE_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out deleteFile))
            {
                string method = "isDeleteFile";
                string sValue = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.DELETE_FILE_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && sValue == "0")
                {
                    deleteFile = false;
                }
                LogUtil.getLogger().DebugLvl(method, 2
                , " delete temp(bulk insert) file enabled : [{0}]", deleteFile.ToString());
                CacheImpl.Add(CgConstants.DELETE_FILE_KEY, deleteFile, CacheImpl.CacheEntity.Registry);
            }
            return deleteFile;
        }

        public static Boolean isAllowDirectHttpResponseStreaming()
        {
            // Delegates to the shared cached boolean lookup with its own default constant.
            return GetWebSearchServerRegistrySettingAsBoolean(Constants.AllowDirectHttpResponseStreaming, Constants.ALLOW_DIRECT_HTTP_RESPONSE_STREAM_DEFAULT_VALUE);
        }


        public static int GetExpirationTimeInSec()
        {
            // The default is 1200 seconds, that is 20 minutes, and the result is not cached.
            int timeout = 1200;      // default value
            try
            {
                string instanceName = null;  //THIS FUNCTION IS NOT CACHED AND IS USED IN CACHE IMPLEMENTATION OTHERWISE

                if (m_mode == CALLMODE.SERVICEMODE)
                {
                    instanceName = m_instanceName;
                }
                string value = readRegistry(instanceName, "DM2WebSearchServer", "CacheExpirationTimeInSec");
                if (!string.IsNullOrEmpty(value))
                {
                    // A non-numeric value makes TryParse write 0, and the check below turns that
                    // 0, or any value of 0 or less, back into 1200.
                    Int32.TryParse(value, out timeout);
                }
            }
            catch
            {

            }

            if (timeout <= 0)
            {
                timeout = 1200;
            }

            return timeout;
        }

        public static string GetGenericStringVal(string key, string defaultValue)
        {
            // Starts at defaultValue, the result for an absent, blank or failed read.
            string value = defaultValue;
            try
            {
                string instanceName = null;  //THIS FUNCTION IS NOT CACHED AND IS USED IN CACHE IMPLEMENTATION OTHERWISE

                if (m_mode == CALLMODE.SERVICEMODE)
                {
                    instanceName = m_instanceName;
                }
                string valueString = readRegistry(instanceName, "DM2WebSearchServer", key);
                // Whitespace-only text counts as unset, so callers always get defaultValue instead
                // of blanks.
                if (string.IsNullOrWhiteSpace(valueString))
                {
                    value = defaultValue;
                }
                else
                {
                    value = valueString;
                }
                // The log message is built only when the log level is at least 5, which avoids
                // formatting work otherwise.
                if (LogUtil.getLogger().GetLogLevel() >= 5)
                {
                    string message = "";
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        message = string.Format("Custom value for key [{0}] is not set in  registry, so default value will be used by caller. ", key);
                    }
                    else
                    {
                        message = string.Format("Value returned [{0}] for input key [{1}]", value, key);
                    }

                    LogUtil.getLogger().DebugLvl("GetGenericStringVal", 5, message);
                }

            }
            catch
            {
                value = defaultValue;
            }
            return value;
        }

        public static string getJobResultsDirectory()
        {
            string method = "dmconf:getJobResultsDirectory";
            string retValue = null;
            try
            {
                // The Machines section is named by getClientName, which uses the CS client name on
                // a CS and the physical node name elsewhere.
                string clientName = dmConf.getClientName();
                retValue = readRegistry(null, "Machines\\" + clientName, "dJOBRESULTSDIR");

            }
            catch (Exception e)
            {
                LogUtil.getLogger().DebugLvl(method, 1, e.Message);
            }
            return retValue;
        }

        public static int GetExpirationTimeForCacheEntityInSec(string entityName, int defaultValue = 0)
        {
            // A positive defaultValue replaces the fixed 1200-second fallback.
            int timeout = (defaultValue <= 0) ? 1200 : defaultValue;      // default value
            try
            {
                string instanceName = null;  //THIS FUNCTION IS NOT CACHED AND IS USED IN CACHE IMPLEMENTATION OTHERWISE

                if (m_mode == CALLMODE.SERVICEMODE)
                {
                    instanceName = m_instanceName;
                }
                // The value name adds the entity name to a fixed prefix. For entity "X" the value
                // read is "CacheExpirationTimeInSecFor_X" under DM2WebSearchServer.
                string value = readRegistry(instanceName, "DM2WebSearchServer", string.Format("CacheExpirationTimeInSecFor_{0}"
                    , entityName));
                if (!string.IsNullOrEmpty(value))
                {
                    Int32.TryParse(value, out timeout);
                }
            }
            catch
            {

            }

            // Non-numeric or non-positive values fall back to a positive defaultValue, or else to
            // 1200. "-1" with default 600 gives 600.
            if (timeout <= 0)
            {
                if (defaultValue > 0)
                {
                    timeout = defaultValue;
                }
                else
                {
                    timeout = 1200;
                }
            }

            return timeout;
        }

        public static int GetPerfCounterLoggingIntervalInMS()
        {
            // Starts at 0, so missing, invalid or non-positive values reach the default check
            // below.
            int timeoutInMs = 0;
            object o = CacheImpl.Get(CgConstants.PERFMON_LOGGING_INTERVAL_MS_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !int.TryParse(o.ToString(), out timeoutInMs)
                || timeoutInMs <= 0)
            {
                string method = "GetPerfCounterLoggingIntervalInMS";
                string value = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.PERFMON_LOGGING_INTERVAL_MS_KEY);
                if (!string.IsNullOrEmpty(value))
                {
                    if (!Int32.TryParse(value, out timeoutInMs))
                    {
                        LogUtil.getLogger().DebugLvl(method, 1, " ERROR: Failed to parse the interval value found in Registry [{0}]", value);
                    }
                }
                // Non-positive or unparsable values become the default logging interval, and that
                // default is cached.
                if (timeoutInMs <= 0)
                {
                    timeoutInMs = CgConstants.PERFMON_LOGGING_INTERVAL_MS_DEFAULT_VALUE;
                }
                LogUtil.getLogger().DebugLvl(method, 1, " Perfmon logging interval  : [{0}]ms", timeoutInMs);
                CacheImpl.Add(CgConstants.PERFMON_LOGGING_INTERVAL_MS_KEY, timeoutInMs, CacheImpl.CacheEntity.Registry);
            }
            return timeoutInMs;
        }

        public static bool IsEdgePerfCountersEnabled()
        {
            // Cached flag. Only "true", ignoring case, enables the performance counters, and the
            // outcome is logged at level 1.
            bool isEnabled = false;
            object o = CacheImpl.Get(CgConstants.ENABLE_EDGE_PERF_COUNTERS_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out isEnabled))
            {
                string method = "IsEdgePerfCountersEnabled";
                string sValue = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.ENABLE_EDGE_PERF_COUNTERS_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.TrueString.Equals(sValue, CvStringComparison.InvariantCultureIgnoreCase))
                {
                    isEnabled = true;
                }
                LogUtil.getLogger().DebugLvl(method, 1, "Perfmon counters are enabled for Edge: [{0}]", isEnabled.ToString());
                CacheImpl.Add(CgConstants.ENABLE_EDGE_PERF_COUNTERS_KEY, isEnabled, CacheImpl.CacheEntity.Registry);
            }
            return isEnabled;
        }

        public static bool doSkipReparsePoint()
        {
            // The default is true. Only an explicit "false", ignoring case, stops skipping reparse
            // points.
            bool skipReparsePoint = true;
            object o = CacheImpl.Get(CgConstants.DO_SKIP_ITERATE_IN_REPARSE_POINT_KEY, CacheImpl.CacheEntity.Registry);
            if (o == null || !bool.TryParse(o.ToString(), out skipReparsePoint))
            {
                string method = "doSkipReparsePoint";
                string sValue = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.DO_SKIP_ITERATE_IN_REPARSE_POINT_KEY);
                if (!string.IsNullOrWhiteSpace(sValue) && bool.FalseString.Equals(sValue, CvStringComparison.InvariantCultureIgnoreCase))
                {
                    skipReparsePoint = false;
                }
                LogUtil.getLogger().DebugLvl(method, 1, " Skip iterating reparse point : [{0}]", skipReparsePoint.ToString());
                CacheImpl.Add(CgConstants.DO_SKIP_ITERATE_IN_REPARSE_POINT_KEY, skipReparsePoint, CacheImpl.CacheEntity.Registry);
            }
            return skipReparsePoint;
        }

        public static string GetDownloadCenterBoostParamsFromRegistry()
        {
            // Only non-blank parameters are cached. A missing value is read again on every call
            // and returned as "".
            string dcBoostParams = string.Empty;
            object o = CacheImpl.Get(CgConstants.DOWNLOAD_CENTER_BOOST_PARAMS_KEY, CacheImpl.CacheEntity.Registry);

            if (o == null || (string.IsNullOrWhiteSpace(dcBoostParams = o.ToString())))
            {
                dcBoostParams = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.DOWNLOAD_CENTER_BOOST_PARAMS_KEY) ?? string.Empty;
                LogUtil.getLogger().DebugLvl("GetDownloadCenterBoostParamsFromRegistry", 2
                    , "Fetched DownloadCenter boost parameters [{0}] from registry key : [{1}]", CgConstants.DOWNLOAD_CENTER_BOOST_PARAMS_KEY, dcBoostParams);

                if (!string.IsNullOrWhiteSpace(dcBoostParams))
                {
                    CacheImpl.Add(CgConstants.DOWNLOAD_CENTER_BOOST_PARAMS_KEY, dcBoostParams, CacheImpl.CacheEntity.Registry);
                }
                else
                {
                    LogUtil.getLogger().DebugLvl("GetDownloadCenterBoostParamsFromRegistry", 1
                    , "[{0}] registry key value is Empty", CgConstants.DOWNLOAD_CENTER_BOOST_PARAMS_KEY);
                }
            }
            else
            {
                LogUtil.getLogger().DebugLvl("GetDownloadCenterBoostParamsFromRegistry", 4
                    , "Got [{0}] registry key value from cache [{1}]", CgConstants.DOWNLOAD_CENTER_BOOST_PARAMS_KEY, dcBoostParams);
            }
            return dcBoostParams;
        }

        public static string GetWopiWebServerUrlFromRegistry()
        {
            // Same caching rule as the boost parameters: a non-blank URL is cached, and a blank
            // one is read again on every call.
            string wopiServerUrl = string.Empty;
            object o = CacheImpl.Get(CgConstants.WOPI_WEBSERVER_URL_KEY, CacheImpl.CacheEntity.Registry);

            if (o == null || string.IsNullOrWhiteSpace(wopiServerUrl = o.ToString()))
            {
                wopiServerUrl = readRegistry(null, CgConstants.WEBSEARCH_CAT, CgConstants.WOPI_WEBSERVER_URL_KEY) ?? string.Empty;
                LogUtil.getLogger().DebugLvl("GetWopiWebServerUrlFromRegistry", 2
                    , "Fetched WopiWebServerUrl [{0}] from registry", wopiServerUrl);

                if (!string.IsNullOrWhiteSpace(wopiServerUrl))
                {
                    CacheImpl.Add(CgConstants.WOPI_WEBSERVER_URL_KEY, wopiServerUrl, CacheImpl.CacheEntity.Registry);
                }
                else
                {
                    LogUtil.getLogger().DebugLvl("GetWopiWebServerUrlFromRegistry", 2
                    , "[{0}] registry key value is Empty", CgConstants.WOPI_WEBSERVER_URL_KEY);
                }
            }
            else
            {
                LogUtil.getLogger().DebugLvl("GetWopiWebServerUrlFromRegistry", 4
                    , "Got [{0}] registry key value from cache [{1}]", CgConstants.WOPI_WEBSERVER_URL_KEY, wopiServerUrl);
            }
            return wopiServerUrl;
        }

        //Function to get the customized EMO log path.
        public static string GetCustomizedEOMLogPath()
        {
            // One of three thin wrappers that pick a path type for GetEOMLogPath, which does the
            // reading and caching.
            return GetEOMLogPath(EOMLogPathType.Customized);
        }

        public static string GetIndexDirectoryPath()
        {
            // Selects the index directory path type.
            return GetEOMLogPath(EOMLogPathType.IndexDirectory);
        }

        public static string GetLogFilesFolderPath()
        {
            // Selects the event log folder, read from the event manager category instead of the
            // analytics category.
            return GetEOMLogPath(EOMLogPathType.LogFiles);
        }

        /// <summary>
        /// Gets the EOM customized log path from Registry.
        /// </summary>
        /// <returns></returns>
        private static string GetEOMLogPath(EOMLogPathType type)
        {
            // Stays "" for any path type the switch does not handle.
            string path = string.Empty;
            // The cache key adds the enum name to a mask, so each path type is cached separately.
            string cacheKey = string.Format(Constants.CURSTOMIZED_EOMLOG_PATH_CACHE_KEY, type.ToString());
            object o = CacheImpl.Get(cacheKey, CacheImpl.CacheEntity.Registry);
            if (o == null)
            {
                switch (type)
                {
                    case EOMLogPathType.Customized:
                        path = readRegistry(null, Constants.ANALYTICS_CAT, Constants.CUSTOMIZED_EOMLOG_PATH_REG_KEY) ?? string.Empty;
                        break;
                    case EOMLogPathType.IndexDirectory:
                        path = readRegistry(null, Constants.ANALYTICS_CAT, Constants.EOM_INDEX_PATH_REG_KEY) ?? string.Empty;
                        break;
                    case EOMLogPathType.LogFiles:
                        // Unlike the other two cases there is no ?? here, so an absent value
                        // leaves path null.
                        path = readRegistry(null, Constants.EVENT_MANAGER_CATEGORY, Constants.KEY_EVENT_LOG_FOLDER_IN_REGISTRY);
                        break;
                }

                LogUtil.getLogger().DebugLvl("dmConf::GetCustomizedEOMLogPath", 4
                    , string.Format(@"Fetched {0} [{1}] from registry", cacheKey, path), new object[0]);
                // The result is cached even when empty, so a registry value added later is not
                // seen while the entry exists.
                CacheImpl.Add(cacheKey, path, CacheImpl.CacheEntity.Registry);

            }
            else
            {
                // The cast assumes the cached entry is the string stored above.
                path = (string)o;
                LogUtil.getLogger().DebugLvl("dmConf::GetCustomizedEOMLogPath", 4
                    , string.Format("Got [{0}] registry key value from cache [{1}]", cacheKey, path), new object[0]);
            }
            return path;
        }
    }
}
