// Stand-in for the QSDKApiCsWrapper assembly (the SDK's managed wrapper) and, behind it, the Domino
// server it signs users in to: a process-wide session that QSDKInitialize_NOSTL opens and
// QSDKDeInitialize closes, and a directory of users that tests register with RegisterDominoUser.
// A login succeeds only for a registered user (in that domain) with the registered password, and
// returns the registered canonical name and mail file; nothing else is accepted.
using System;
using System.Collections.Generic;
using System.Text;

namespace QSDKApiCsWrapper
{
    public enum BBERRORS_T : uint
    {
        BBNO_ERROR = 0,
        /// <summary>A call was made with no session open.</summary>
        BBERR_NOT_INITIALIZED = 1,
        /// <summary>A required argument was empty.</summary>
        BBERR_INVALID_ARGUMENT = 2,
        /// <summary>The user is not known in that domain.</summary>
        BBERR_USER_NOT_FOUND = 3,
        /// <summary>The password does not match.</summary>
        BBERR_AUTHENTICATION_FAILED = 4
    }
}

namespace QSDKApiCsWrapper.QSDKApi
{
    public class QsdkApiWrapper
    {
        private class DominoUser
        {
            public string Password;
            public string CanonicalName;
            public string MailFile;
        }

        private static readonly object sync = new object();
        private static readonly Dictionary<string, DominoUser> users = new Dictionary<string, DominoUser>(StringComparer.OrdinalIgnoreCase);
        private static int sessions;

        /// <summary>For tests: makes the user known to the server of that domain.</summary>
        public static void RegisterDominoUser(string domainName, string userName, string password, string canonicalName, string mailFile)
        {
            lock (sync)
            {
                users[Key(userName, domainName)] = new DominoUser { Password = password, CanonicalName = canonicalName, MailFile = mailFile };
            }
        }

        public static void QSDKInitialize_NOSTL(string a, string instanceName, string b, string c, bool d, bool e, bool f)
        {
            lock (sync)
            {
                sessions++;
            }
        }

        public static void QSDKDeInitialize()
        {
            lock (sync)
            {
                if (sessions == 0)
                    throw new InvalidOperationException("QSDKDeInitialize called with no open session.");
                sessions--;
            }
        }

        /// <summary>Only the first userNameLength / passwordLength characters are the name and password.</summary>
        public static uint AuthenticateDominoUser(string userName, int userNameLength, string password, int passwordLength, string hostName, string domainName,
            int port, StringBuilder fileName, StringBuilder canonicalName, string instanceName)
        {
            if (string.IsNullOrEmpty(hostName) || port <= 0 || userName == null || password == null
                || userNameLength > userName.Length || passwordLength > password.Length)
                return (uint)BBERRORS_T.BBERR_INVALID_ARGUMENT;
            DominoUser user;
            uint status = Find(userName.Substring(0, userNameLength), domainName, out user);
            if (status != (uint)BBERRORS_T.BBNO_ERROR)
                return status;
            if (!string.Equals(user.Password, password.Substring(0, passwordLength), StringComparison.Ordinal))
                return (uint)BBERRORS_T.BBERR_AUTHENTICATION_FAILED;
            fileName.Clear().Append(user.MailFile);
            canonicalName.Clear().Append(user.CanonicalName);
            return (uint)BBERRORS_T.BBNO_ERROR;
        }

        public static uint LookupNotesUserInfo(string userName, string domainName, StringBuilder canonicalName)
        {
            DominoUser user;
            uint status = Find(userName, domainName, out user);
            if (status == (uint)BBERRORS_T.BBNO_ERROR)
                canonicalName.Clear().Append(user.CanonicalName);
            return status;
        }

        private static uint Find(string userName, string domainName, out DominoUser user)
        {
            user = null;
            lock (sync)
            {
                if (sessions == 0)
                    return (uint)BBERRORS_T.BBERR_NOT_INITIALIZED;
                if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(domainName))
                    return (uint)BBERRORS_T.BBERR_INVALID_ARGUMENT;
                return users.TryGetValue(Key(userName, domainName), out user) ? (uint)BBERRORS_T.BBNO_ERROR : (uint)BBERRORS_T.BBERR_USER_NOT_FOUND;
            }
        }

        private static string Key(string userName, string domainName)
        {
            return domainName + "\\" + userName;
        }
    }
}
