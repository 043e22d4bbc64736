/*
 * Authenticates a user against a Domino server through the native QSDK wrapper and records the
 * user's canonical name and NSF file name. DominoLogin validates its arguments, makes the native
 * call inside a QsdkWrapper scope, and on success copies the returned buffers into NSFFileName and
 * CanonicalName. RetrieveCanonicalName looks up only the canonical name, and it overwrites the
 * stored value only when it gets a non-empty result.
 */
using System;
using System.Text;
using DM2WebLib.Utils;
using QSDKApiCsWrapper;
using QSDKApiCsWrapper.QSDKApi;
namespace DM2WebLib.Security.domino
{
    public class DominoAuthenticator
    {
        private EvDebugDM2Wrapper debug;
       
        private bool isAuthenticated;
        string userName = string.Empty;
        string domainName = string.Empty;

        /// <summary>
        /// This is the initial capacity of the StringBuilder output buffers passed to the native
        /// calls.
        /// </summary>
        const int SIZE = 1024;

        public DominoAuthenticator()
        {
            debug = LogUtil.getLogger();
        }

        public bool DominoLogin(string userName, string password, string hostName, string domainName, int port)
        {
            string method = "DominoAuthenticator:DominoLogin";
            uint qsdkStatus = 0;

            // Every string argument must be non-empty and the port must be positive. Otherwise an
            // ArgumentException is thrown, and its message replaces the password with a
            // placeholder.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(hostName) && !string.IsNullOrEmpty(domainName) && port > 0)
            {
                this.userName = userName;
                this.domainName = domainName;
                StringBuilder sbFileName = new StringBuilder(SIZE);
                StringBuilder sbCname = new StringBuilder(SIZE);

                try
                {
                    // The native authentication call is made while a QsdkWrapper instance is
                    // alive, and that instance is disposed right after the call.
                    using (new QsdkWrapper( ))
                    {
                        qsdkStatus = QsdkApiWrapper.AuthenticateDominoUser(userName, userName.Length, password, password.Length, hostName, domainName,
                                                                                port, sbFileName, sbCname, dmConf.getInstanceName());
                    }
                    // Output properties are set only on BBNO_ERROR. A failed login leaves the
                    // values from any earlier call unchanged.
                    if (qsdkStatus == (uint)BBERRORS_T.BBNO_ERROR)
                    {
                        NSFFileName = sbFileName.ToString();
                        CanonicalName = sbCname.ToString();

                        // A successful login with an empty canonical name is still reported as
                        // success, and only a warning is logged.
                        if (string.IsNullOrEmpty(CanonicalName))
                        {
                            debug.DebugLvl(method, 1, "[Warning]: Could not fetch canonical Name for user [{0}]", userName);
                        }
                        else
                        {
                            debug.DebugLvl(method, 2, "Login succeeded to domino server for User:[{0}], HostName:[{1}] DomainName:[{2}] CanonicalName:[{3}] NSF FileName:[{4}]",
                                                            userName, hostName, domainName, CanonicalName, NSFFileName);
                        }
                    }
                    else
                    {
                        debug.DebugLvl(method, 1, "Unable to login to domino server for User:[{0}], HostName:[{1}] and DomainName:[{2}]", userName, hostName, domainName);
                    }

                }
                catch (Exception e)
                {
                    debug.logException(method, e);
                    // The exception is logged and then rethrown to the caller, so a native failure
                    // does not come back as false.
                    throw e;
                }
            }
            else
            {
                throw new ArgumentException(string.Format("One of the Arguments supplied was invalid.UserName[{0}], Pass:[{1}], HostName:[{2}], DomainName:[{3}]",userName,
                                            string.IsNullOrEmpty(password)?"Null/Empty":"XXX", hostName, domainName));
            }
            // The return value is true only when the native status was BBNO_ERROR.
            isAuthenticated = qsdkStatus == (uint)BBERRORS_T.BBNO_ERROR;
            return isAuthenticated;
        }

        public void RetrieveCanonicalName(string userName, string domainName)
        {
            string method = "DominoAuthenticator:GetCanonicalName";
            uint qsdkStatus = 0;


            // Empty arguments do not cause a throw. The request is only logged and CanonicalName
            // is left as it was.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(domainName))
            {
                try
                {
                    StringBuilder sbCanonicalName = new StringBuilder(SIZE);
                    using (new QsdkWrapper())
                    {
                        qsdkStatus = QsdkApiWrapper.LookupNotesUserInfo(userName, domainName, sbCanonicalName);
                    }
                    if (qsdkStatus == (uint)BBERRORS_T.BBNO_ERROR)
                    {
                        // An error status or an empty lookup result keeps the previous
                        // CanonicalName.
                        if (sbCanonicalName != null && !string.IsNullOrEmpty(sbCanonicalName.ToString()))
                        {
                            CanonicalName = sbCanonicalName.ToString();

                        }                        
                    }
                }
                catch (Exception e)
                {
                    debug.logException(method, e);
                    throw e;
                }
                
            }
            else
            {
                debug.DebugLvl(method, 1, "Unable to service the request as the User is not Authenticated");

            }



        }

        public string NSFFileName { get; set; }

        public string CanonicalName { get; set; }
    }

};
