/*
 * Holds the authentication helpers. isValidADUser checks credentials through an Authenticator
 * against the given AD server and turns any exception into false. setDominoEnvironment puts the
 * Lotus Notes install directory at the front of the process PATH so Domino native libraries can be
 * found before DominoAuthenticator is used.
 */
using System;

using System.Security;
using DM2WebLib.Utils;
using System.Security.Principal;
using Microsoft.Win32;
using System.Security.Cryptography;
using DM2WebLib.Security.domino;
namespace DM2WebLib.Security.utils
{
    public class ADObject
    {
        public string objectName { get; set; }
        public string objectGuid { get; set; }

    }
    public class AuthUtils
    {
        public static bool isValidADUser(string ADServer, string userID, string password, string domain, bool useSecureLDAP, out Authenticator security )
        {
            string methodName = "AuthUtils:isValidUser";
            LogUtil.getLogger().DebugLvl(methodName, 5, "Paramters received: ADServer:[{0}],User:[{1}],Domain:[{2}],SecuerLDAP:[{3}]....", ADServer, userID, domain, useSecureLDAP);

            bool success = false;
            // The new instance is assigned to the out parameter and is also disposed when the
            // using block ends. The caller therefore receives an object whose Dispose has already
            // run.
            security = new Authenticator();            
            using (security)
            {
                security.ADServerName = ADServer;
                try
                {
                    // The server name must be assigned before this call, because the
                    // authentication runs against ADServerName.
                    success = security.AuthenticateUserAgainstAD(userID, password, domain, useSecureLDAP);
                }
                catch (Exception e)
                {
                    LogUtil.getLogger().logException(methodName, e);
                    LogUtil.getLogger().DebugLvl(methodName, 1, "Failed login attempt for: ADServer:[{0}],User:[{1}],Domain:[{2}],SecuerLDAP:[{3}]", ADServer, userID, domain, useSecureLDAP);
                    // Exceptions are logged together with the user and server, and the caller sees
                    // only false.
                    success = false;
                }
            }
            LogUtil.getLogger().DebugLvl(methodName, 4, "Completed....");
            return success;
        }

        public static bool isValidADUser(string ADServer, string userID, string password, string domain, bool useSecureLDAP)

        {
            Authenticator security = null;
            // This overload drops the Authenticator that the full overload hands back.
            return AuthUtils.isValidADUser(ADServer, userID, password, domain, useSecureLDAP, out security  );
        }

        public static bool setDominoEnvironment()
        {
            string methodName = "AuthUtils:setDominoEnvironment";
            try
            {
                string lotusInstallPath = dmConf.getLotusNotesInstallDir();
                // A missing install directory setting returns false without touching PATH.
                if (string.IsNullOrEmpty(lotusInstallPath))
                {
                    LogUtil.getLogger().DebugLvl(methodName, 1, "The Lotus Domino environment could not be set");
                    return false;
                }

                LogUtil.getLogger().DebugLvl(methodName, 5, "The Domino install path from registry...:[{0}]", lotusInstallPath);
                // PATH is read under the name it is written back under (Linux names are case-sensitive)
                // and joined with the platform's separator (';' on Windows, ':' on Linux).
                string envPath = Environment.GetEnvironmentVariable("PATH");
                if (!String.IsNullOrEmpty(envPath))
                {
                    // This is a case-sensitive substring test, so the install directory is not
                    // added again if PATH already contains it anywhere.
                    if (!(envPath.Contains(lotusInstallPath)))
                    {
                        // Prepending puts the install directory ahead of every other PATH entry
                        // when the process searches for native libraries.
                        envPath = lotusInstallPath + System.IO.Path.PathSeparator + envPath;
                    }
                }

                LogUtil.getLogger().DebugLvl(methodName, 2, "The Domino environment set on path...:[{0}]", envPath);
                // The change applies only to the current process environment. When PATH was empty,
                // it is written back unchanged, without the install directory.
                Environment.SetEnvironmentVariable("PATH", envPath);

                return true;
            }
            catch (Exception e)
            {
                LogUtil.getLogger().logException(methodName, e);
            }
            return false;
        }
    }
}
