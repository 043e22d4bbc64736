/*
 * Checks whether loosely typed message objects carry the fields a request needs. Each check takes
 * an object and returns false unless it is the expected type. The full user check requires a name,
 * a GUID and a passing domain check. The CI server check's rules depend on the search provider
 * type.
 */
using DM2ContentIndexingMsg;

namespace DM2WebLib.Utils
{
    public static class MessageValidationUtil
    {
        public static bool isUserInfoSupplied(object oUserInfo)
        {
            bool status = false;
            // The is test is already false for null, so any other object, such as a string,
            // returns false instead of throwing.
            if (oUserInfo != null && oUserInfo is UserInfo)
            {
                status = !string.IsNullOrEmpty(((UserInfo)oUserInfo).userName);
            }
            return status;
        }

        public static bool isFullUserInfoSupplied(object oUserInfo)
        {
            bool status = false;
            if (oUserInfo != null && oUserInfo is UserInfo)
            {
                UserInfo userInfo = (UserInfo)oUserInfo;
                status = !string.IsNullOrEmpty(userInfo.userName) &&
                         !string.IsNullOrEmpty(userInfo.userGuid) &&
                         isFullDomainInfoSupplied(userInfo.domain);
            }
            return status;
        }

        public static bool isFullDomainInfoSupplied(object oDomainInfo)
        {
            bool status = false;
            if (oDomainInfo != null && oDomainInfo is DomainInfo)
            {
                DomainInfo domainInfo = (DomainInfo)oDomainInfo;
                // A domain passes only with a name, a service user, a non-empty password and a
                // positive serviceType.
                status = !string.IsNullOrEmpty(domainInfo.domainName) &&
                         !string.IsNullOrEmpty(domainInfo.serviceUserName) &&
                         !string.IsNullOrEmpty(domainInfo.servicePassword) &&
                         domainInfo.serviceType > 0;
            }
            return status;
        }

        public static bool isFullCIServerInfoSupplied(object oCIServerInfo)
        {
            bool status = false;
            if (oCIServerInfo != null && oCIServerInfo is CIServer)
            {
                CIServer ciServer = (CIServer)oCIServerInfo;
                // Elastic needs a client name and URL, Windows index search needs only a positive
                // clientId, and Azure needs a name, a URL and a positive cloudID; any other
                // provider type returns false.
                if (ciServer.type == SearchProvider.ELASTIC_SEARCH)
                {
                    status = !string.IsNullOrEmpty(ciServer.clientName) && !string.IsNullOrEmpty(ciServer.cIServerURL);
                }
                else if (ciServer.type == SearchProvider.WINDOWS_INDEX_SEARCH)
                {
                    status = ciServer.clientId > 0;
                }
                else if (ciServer.type == SearchProvider.AZURE_INDEX_SEARCH)
                {
                    status = !string.IsNullOrEmpty(ciServer.clientName) && !string.IsNullOrEmpty(ciServer.cIServerURL) && ciServer.cloudID > 0;
                }
            }
            return status;
        }

    }
}
