/*
 * Defines one contract for authenticating users against a directory and then querying it, so
 * callers need not know which kind of directory sits behind it. Authentication and bind methods
 * report success as a bool. Each directory kind has its own method, or a general method is steered
 * by an int serviceType and an isJumpCloud flag. Lookup methods return users, groups, SIDs, GUIDs
 * or mail data. The instance also carries user state as properties, several of them settable by
 * callers. It exposes connection handles from three libraries, two of which are paired with their
 * own search method.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using DM2WebLib.Security.utils;

namespace DM2WebLib.Security
{
    /// <summary>
    /// Active directory authentication interface, wraps the methods used for ActiveDirectory binding and authentication
    /// to be used irrespective of environment.
    /// </summary>
    public interface ADAuthenticator
    {
        string[] ADUserGroupCommonNames { get; }
        string[] ADUserGroupCommonNamesWithHostName { get; }
        string[] ADUserGroupNames { get; }
        List<ADObject> ADUserGroups { get; }
        /// <summary>
        /// GUID and SID are settable, so a caller can assign them directly as well as read them.
        /// </summary>
        string ADUserGUID { get; set; }
        string ADUserSID { get; set; }
        Dictionary<string, string> AttributeNameMap { get; set; }
        string BaseDN { get; set; }
        bool CacheMode { get; set; }
        string CurrentLoginFQUserName { get; }
        DirectoryEntry DirectoryEntry { get; }
        LdapConnection DynamicldapConnection { get; }
        string GUIDAttribute { get; }
        string GuidCommaDelimitedString { get; set; }
        string GuidGroupUsersCommaDelimitedString { get; set; }
        string GuidMembersCommaDelimitedString { get; set; }
        bool LiteMode { get; set; }
        string NamingAttribute { get; }
        string ResourceDomainUserDisplayName { get; set; }
        string SearchUserName { get; set; }
        string ServerName { get; set; }
        /// <summary>
        /// Holds a string array despite the name, so callers index it rather than treating it as a
        /// List.
        /// </summary>
        string[] SidArrayList { get; set; }
        string SidCommaDelimitedString { get; set; }
        /// <summary>
        /// Read-only, unlike the settable SID strings next to it, so callers cannot assign these
        /// exclusion variants through this interface.
        /// </summary>
        string SidCommaDelimitedStringExclWKSids { get; }
        string SidCommaDelimitedStringWithGrpMembers { get; set; }
        string SidCommaDelimitedStringWithGrpMembersExclWKSids { get; }
        string SMTPAddress { get; set; }
        string SMTPHistory { get; set; }
        string UserDisplayName { get; set; }

        /// <summary>
        /// serviceType defaults to 2 both here and in Bind, so the two agree when the argument is
        /// omitted.
        /// </summary>
        bool AuthenitcateConsideringTPPM(string userAlias, string pwd, string domain, bool bUseSSL, bool isJumpCloud = false, int serviceType = 2);
        bool AuthenticateDynamicLDAPUser(string loginUser, string loginPwd, string domain, bool useSSL);
        bool AuthenticateJumpCloudUser(string loginUser, string loginPwd, string domain, bool bUseSSL);
        /// <summary>
        /// Because entry is passed by ref, the implementation can replace the caller's
        /// DirectoryEntry variable, and the caller must pass an assigned one.
        /// </summary>
        bool AuthenticateOpenDirectoryUser(string username, string password, string domain, string hostname, ref DirectoryEntry entry);
        bool AuthenticateOpenLDAPUser(string loginUser, string loginPwd, string domain, bool bUseSSL);
        bool AuthenticateOracleUser(string loginUser, string loginPwd, string domain, bool bUseSSL);
        /// <summary>
        /// With four arguments, or a bool fifth argument, a call binds to this overload. An int
        /// fifth argument binds to the next one, for example AuthenticateUser(u, p, d, true, 2).
        /// </summary>
        bool AuthenticateUser(string userAlias, string pwd, string domain, bool bUseSSL, bool isJumpCloud = false);
        bool AuthenticateUser(string userAlias, string pwd, string domain, bool bUseSSL, int serviceType, string hostnameOrIp = "");
        bool AuthenticateUserForDynamicLDAPDirectory(string userAlias, string pwd, string domain, string hostNameOrIp);
        bool AuthenticateUserForOpenDirectory(string userAlias, string pwd, string domain, string hostNameOrIp);
        /// <summary>
        /// proxyHost defaults to null here and in BindForAd, but to an empty string in the
        /// per-directory bind methods. An omitted proxy therefore arrives differently depending on
        /// which method is called.
        /// </summary>
        bool Bind(string userAlias, string pwd, string domain, bool bUseSSL, string proxyHost = null, bool isJumpCloud = false, int serviceType = 2);
        bool BindDynamicLDAPUser(string loginUser, string loginPwd, string domain, bool bUseSSL, string proxyHost = "");
        bool BindForAd(string userAlias, string pwd, string domain, bool bUseSSL, string proxyHost = null, bool isJumpCloud = false);
        bool BindJumpCloudUser(string loginUser, string loginPwd, string domain, bool bUseSSL, string proxyHost = "");
        bool BindOpenLDAPUser(string loginUser, string loginPwd, string domain, bool bUseSSL, string proxyHost = "");
        bool BindOracleUser(string loginUser, string loginPwd, string domain, bool bUseSSL, string proxyHost = "");
        string CustomizeAttribute(string staticString);
        /// <summary>
        /// The interface does not extend IDisposable, so a using statement on an ADAuthenticator
        /// variable will not compile; callers must call Dispose explicitly.
        /// </summary>
        void Dispose();
        string DoesADContainSMTPAddress(string smtp, bool usePrimaryEmail = false);
        /// <summary>
        /// Null filter and propsToFetch are the defaults for this lookup and for the GetAll methods
        /// below.
        /// </summary>
        DirectoryGroupInfo FindGroup(string groupName, string filter = null, IEnumerable<string> propsToFetch = null);
        string GetADProperty(string domainName, string objectSamName, string adProperty, string cvSecondarsmtpDomainregKey);
        IEnumerable<DirectoryGroupInfo> GetAllGroups(string filter = null, IEnumerable<string> propsToFetch = null);
        IEnumerable<DirectoryServerInfo> GetAllServers(string dn, string filter = null, IEnumerable<string> propsToFetch = null);
        IEnumerable<DirectoryServiceInfo> GetAllServices(string filter = null, IEnumerable<string> propsToFetch = null);
        IEnumerable<DirectoryUserInfo> GetAllUsers(string filter = null, IEnumerable<string> propsToFetch = null);
        string GetCvSecondarySmtpAddress(string domainName, string userName);
        /// <summary>
        /// Results come back both as the returned array and through the ref string, and C# requires
        /// the ref variable to be assigned before the call.
        /// </summary>
        string[] GetGroupGUIDs(string userName, ref string semicolonDelimitedGUIDs);
        string GetGroupMemberGUIDs(string groupName);
        string[] GetGroupSIDs(string userName, ref string semicolonDelimitedSIDs);
        List<DirectoryUserInfo> GetGroupUsers(string groupName, IEnumerable<string> propsToFetch = null);
        /// <summary>
        /// Returns nothing, so the only result is whatever is written into the ref string.
        /// </summary>
        void GetGroupUsersGUIDS(string groupName, ref string semicolonDelimitedGUIDs);
        string[] GetGUIDs(ref string semicolonDelimitedGUIDs, List<string> dnList);
        string GetMemberGUIDs(string groupSAMName, bool onlyUsers = false);
        string GetMemberSIDs(string groupSAMName);
        string GetResourceDomainUserDisplayName(string objectSidOfAdminDomain);
        string[] GetSIDs(ref string semicolonDelimitedSIDs, List<string> dnList);
        DM2ContentIndexingMsg.CvEventUser GetSmtpAddrFromLegacyDN(string legacyDN);
        List<string> GetUserAliases(string user);
        string[] GetUserandGroupGUIDS(string userName, ref string semicolonDelimitedGUIDs);
        string[] GetUserandGroupSIDS(string userName, ref string semicolonDelimitedSIDs);
        void GetUserandMemberGUIDS(string userName, ref string semicolonDelimitedGUIDs);
        string GetUserDisplayName(string alias, ref string smtpAddress, ref string smtpHistory);
        string GetUserGUID(string userName);
        string GetUserSID(string userName);
        bool IsUserPresentinDIT(string userName);
        string ReplaceSpecialCharacters(string inputString);
        /// <summary>
        /// Returns the System.DirectoryServices.Protocols response type, the same library as
        /// DynamicldapConnection; the Novell counterpart is SearchLDAPUnix.
        /// </summary>
        SearchResponse SearchDynamicLDAP(string filter, string[] attributeList = null, string sortKey = null, int pageLimit = 10);
        /// <summary>
        /// Fully qualified because the using directive for System.DirectoryServices.Protocols makes
        /// the bare name LdapConnection mean the other type, the one returned by
        /// DynamicldapConnection.
        /// </summary>
        Novell.Directory.Ldap.LdapConnection UnixLDAP { get; }

        /// <summary>
        /// drebind defaults to true, so callers pass false explicitly to opt out.
        /// </summary>
        Novell.Directory.Ldap.LdapSearchResults SearchLDAPUnix(string filter, string[] attributeList = null,
                                                               string sortKey = null, int pageLimit = 10, bool drebind = true);
        List<string> GetObjectClass(string objectSamName);
    }
}
