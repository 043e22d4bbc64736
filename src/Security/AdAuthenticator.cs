/*
 * Defines plain result records for directory groups, users, services and servers, and
 * Authenticator, a disposable wrapper that holds one platform-specific ADAuthenticator and
 * forwards logins and lookups to it. Callers configure it first: LiteMode, then ADServerName,
 * which builds the inner authenticator through ADAuthenticatorFactory. BaseDN and SearchUserName
 * are kept locally and pushed down whenever an inner object exists. Most identity properties, such
 * as SIDs, GUIDs, display name and SMTP data, read and write straight through to the inner object.
 * Some members return null when no server is set, while others dereference the inner object
 * directly and so need the server set first. Dispose releases the inner authenticator.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.IO;
using System.Net.Security;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Xml.Xsl;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Data.Common;
using System.Security;
using System.Collections;

using System.Security.Principal;
using DM2WebLib.Security.utils;
using DM2WebLib.Utils;

namespace DM2WebLib.Security
{
    /// <summary>
    /// Result shape returned by GetAllGroups and GetGroup. Props carries any extra attribute values
    /// beyond the named fields.
    /// </summary>
    public class DirectoryGroupInfo
    {
        public string GroupName { get; set; }
        public string GroupEmail { get; set; }
        public string GroupGuid { get; set; }
        public string GroupDN { get; set; }
        public Dictionary<string, string> Props { get; set; }
    }

    /// <summary>
    /// Result shape returned by GetAllUsers and GetGroupUsers.
    /// </summary>
    public class DirectoryUserInfo
    {
        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public string UserGuid { get; set; }
        public Dictionary<string, string> Props { get; set; }
    }

    /// <summary>
    /// Result shape returned by GetAllSPN.
    /// </summary>
    public class DirectoryServiceInfo
    {
        public string ServiceName { get; set; }
        public string ServiceEmail { get; set; }
        public string SPN { get; set; }
        public Dictionary<string, string> Props { get; set; }
    }

    /// <summary>
    /// Result shape returned by GetAllServers.
    /// </summary>
    public class DirectoryServerInfo
    {
        public string Name { get; set; }
        public string HostName { get; set; }
        public string CanonicalName { get; set; }
        public Dictionary<string, string> Props { get; set; }

    }

    /// <summary>
    /// Wraps one ADAuthenticator and keeps a little local state (lite-mode flag, base DN, search
    /// user and domain, user type). The inner object stays null until ADServerName is assigned.
    /// </summary>
    public class Authenticator : IDisposable
    {
        /// <summary>
        /// Only used for the level-1 message logged before the missing-server exception and the
        /// level-4 SMTP lookup traces.
        /// </summary>
        EvDebugDM2Wrapper debug = LogUtil.getLogger("WebServer");
        
        /// <summary>
        /// Replaced on each ADServerName assignment and disposed by Dispose.
        /// </summary>
        ADAuthenticator _adAuthenticator = null;
        /// <summary>
        /// Holds the domain part split off by the SearchUserName setter, or null when the value had
        /// no domain prefix.
        /// </summary>
        string _searchDomainName = null;
        /// <summary>
        /// Set by the SearchUserName setter, and also written directly by the authentication and
        /// presence methods, which skip the domain split.
        /// </summary>
        string _searchUserName = null;

        /// <summary>
        /// Read only by the ADServerName setter, so it decides how the next inner authenticator is
        /// built.
        /// </summary>
        bool _liteModeADAuth = false;
        /// <summary>
        /// Read by GetUserandGroupSIDS, which returns SIDs only for notSet or endUser.
        /// </summary>
        UserType _typeOfUser = UserType.notSet;

        /// <summary>
        /// Empty means none; the server setter only copies a non-empty value to a new inner
        /// authenticator.
        /// </summary>
        string _baseDN = "";
        /// <summary>
        /// Returns null before any server is set, rather than throwing.
        /// </summary>
        public string ADServerName 
        {
            get 
            {
                if (_adAuthenticator == null)
                    return null;
                return (_adAuthenticator.ServerName);
            }
            // Setting the server always replaces the inner authenticator, dropping anything it
            // held. A stored BaseDN is passed on to the new one. In lite mode the server is set as a property after
            // construction rather than passed to the constructor, so LiteMode must be set before
            // ADServerName for it to take effect.
            set 
            {
                if (!_liteModeADAuth)
                {
                    _adAuthenticator = ADAuthenticatorFactory.GetADAuthenticatorobject(value);
                }
                else
                {
                    _adAuthenticator = ADAuthenticatorFactory.GetADAuthenticatorobject();
                    _adAuthenticator.ServerName = value;
                }
                if (!string.IsNullOrEmpty(_baseDN))
                {
                    _adAuthenticator.BaseDN = _baseDN;
                }
            }
        }


        public bool LiteMode
        {
            get { return _liteModeADAuth; }
            set { _liteModeADAuth = value; }
        }

        public string BaseDN 
        {
            get { return _baseDN; }
            // The value is kept locally even when no authenticator exists yet, but it is only
            // pushed to one that already exists. Setting the server later builds a new
            // authenticator that is given this value.
            set 
            {
                _baseDN = value;
                if (_adAuthenticator != null)
                {
                    _adAuthenticator.BaseDN = value;
                }
            }
        }
        public string NamingAttribute
        {
            get
            {
                if (_adAuthenticator == null)
                    return null;
                return (_adAuthenticator.NamingAttribute);
            }
        }
        public string GUIDAttribute
        {
            get
            {
                if (_adAuthenticator == null)
                    return null;
                return (_adAuthenticator.GUIDAttribute);
            }
        }
        /// <summary>
        /// Reports the fully qualified name the inner authenticator records for the current login.
        /// </summary>
        public string ServiceUserName
        {
            get
            {
                if (_adAuthenticator == null)
                    return null;
                return (_adAuthenticator.CurrentLoginFQUserName);
            }
        }
        /// <summary>
        /// Returns only the user part, never the domain prefix.
        /// </summary>
        public string SearchUserName
        {
            get { return _searchUserName; }
            set 
            {
                
                // A null or empty value is ignored, so the earlier user and domain stay in place.
                if (value != null && value.Length > 0)
                {
                    // Takes everything after the last backslash. For "CORP\bob", LastIndexOf is 4
                    // and the user is "bob". With no backslash, LastIndexOf is -1, so Substring(0)
                    // keeps the whole value.
                    _searchUserName = value.Substring(value.LastIndexOf('\\')+1);
                    // The test is > 0, not >= 0, so "\bob" (backslash at index 0) gives user "bob"
                    // and a null domain instead of an empty one.
                    if (value.LastIndexOf('\\') > 0)
                    {
                        _searchDomainName = value.Substring(0, value.LastIndexOf('\\'));
                    }
                    else
                    {
                        _searchDomainName = null;
                    }
                    // Only the user part is passed down. The domain stays local and is used by
                    // FullyQualifiedSearchUserName.
                    if (_adAuthenticator != null)
                    {
                        _adAuthenticator.SearchUserName = _searchUserName;
                    }
                }
            }
        }


        public string FullyQualifiedSearchUserName
        {
            get
            {
                if (_searchDomainName == null || _searchDomainName.Length == 0)
                {
                    if (_searchUserName == null || _searchUserName.Length == 0)
                    {
                        return "";
                    }
                    else
                    {
                        return _searchUserName;
                    }
                }
                else
                {
                    if (_searchUserName == null || _searchUserName.Length == 0)
                    {
                        return "";
                    }
                    else
                    {
                        return _searchDomainName + "\\" + _searchUserName;
                    }
                }
            }
        }
        /// <summary>
        /// The SID, GUID-setter and profile properties from here on forward without a null check,
        /// so they need ADServerName set first.
        /// </summary>
        public string SIDsCommaDelimitedList
        {
            get { return _adAuthenticator.SidCommaDelimitedString; }
            set { _adAuthenticator.SidCommaDelimitedString = value; }
        }

        public string SIDsCommaDelimitedListExclWKSids
        {
            get { return _adAuthenticator.SidCommaDelimitedStringExclWKSids; }
        }

        public string SidCommaDelimitedStringWithGrpMembers
        {
            get { return _adAuthenticator.SidCommaDelimitedStringWithGrpMembers; }
            set { _adAuthenticator.SidCommaDelimitedStringWithGrpMembers = value; }
        }

        public string SidCommaDelimitedStringWithGrpMembersExclWKSids
        {
            get { return _adAuthenticator.SidCommaDelimitedStringWithGrpMembersExclWKSids; }
        }

        /// <summary>
        /// The getter is guarded and returns null without a server, but the setter is not.
        /// </summary>
        public string ADUserGUID
        {
            get
            {
                if (_adAuthenticator != null)
                {
                    return _adAuthenticator.ADUserGUID;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _adAuthenticator.ADUserGUID = value;
            }
        }


        public string ADUserAndGroupGUIDs
        {
            get
            {
                if (_adAuthenticator != null)
                {
                    return _adAuthenticator.GuidCommaDelimitedString;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _adAuthenticator.GuidCommaDelimitedString = value;
            }
        }

        public string ADGroupMembersGUIDs
        {
            get
            {
                if (_adAuthenticator != null)
                {
                    return _adAuthenticator.GuidMembersCommaDelimitedString;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _adAuthenticator.GuidMembersCommaDelimitedString = value;
            }
        }

        public string ADGroupUsersGUIDs
        {
            get
            {
                if (_adAuthenticator != null)
                {
                    return _adAuthenticator.GuidGroupUsersCommaDelimitedString;
                }
                else
                {
                    return null;
                }
            }
        }




        /// <summary>
        /// When the inner authenticator holds no SID yet, it looks one up for the current search
        /// user. This getter returns that result but does not store it here.
        /// </summary>
        public String UserSID
        {
            get
            {
                if (_adAuthenticator.ADUserSID == null)
                {
                    return _adAuthenticator.GetUserSID(_searchUserName);
                } 
                else
                {
                    return _adAuthenticator.ADUserSID;
                }
            }
            set
            {
                _adAuthenticator.ADUserSID = value;
            }
        }
        public String UserDisplayName
        {
            get
            {
                return _adAuthenticator.UserDisplayName;
            }
            set
            {
                _adAuthenticator.UserDisplayName = value;
            }
        }
        public String SMTPAddress
        {
            get
            {
                return _adAuthenticator.SMTPAddress;
            }
            set
            {
                _adAuthenticator.SMTPAddress = value;
            }
        }
        public String SMTPHistory
        {
            get
            {
                return _adAuthenticator.SMTPHistory;
            }
            set
            {
                _adAuthenticator.SMTPHistory = value;
            }
        }
        /// <summary>
        /// Array form of the SIDs held by the inner authenticator, read without a null check.
        /// </summary>
        public string [] SIDList
        {
            get 
            {
                return(_adAuthenticator.SidArrayList);
            }
        }

        /// <summary>
        /// Only gates GetUserandGroupSIDS in this class; other user types make that method return
        /// null.
        /// </summary>
        public UserType TypeOfUser
        {
            get { return _typeOfUser; }
            set { _typeOfUser = value; }
        }
        /// <summary>
        /// Group common names from the inner authenticator's last user lookup, with a second form
        /// that adds the host name.
        /// </summary>
        public string[] DirectoryUserGroupNames
        {
            get { return _adAuthenticator.ADUserGroupCommonNames; }
        }
        public string[] DirectoryUserGroupNamesWithHostName
        {
            get { return _adAuthenticator.ADUserGroupCommonNamesWithHostName; }
        }

        public List<ADObject> DirectoryUserGroups
        {
            get { return _adAuthenticator.ADUserGroups; }
        }



        bool isMailDomainAuthenticator = false;
        public bool isMailAuthenticator
        {
            get { return isMailDomainAuthenticator; }
            set { isMailDomainAuthenticator = value; }
        }



        /// <summary>
        /// Unlike UserSID, this getter returns null without a server and never falls back to a
        /// lookup. It only reports what the inner object holds.
        /// </summary>
        public String ADUserSID
        {
            get
            {
                if (_adAuthenticator != null)
                {
                    return _adAuthenticator.ADUserSID;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _adAuthenticator.ADUserSID = value;
            }
        }

        private bool IsDisposed { get; set; }

        /// <summary>
        /// Exposes the inner authenticator's directory handles. DynamicLDAPConnection returns its
        /// LDAP connection.
        /// </summary>
        public DirectoryEntry DirectoryEntry
        {
            get
            {
                return _adAuthenticator.DirectoryEntry;
            }
        }

        public LdapConnection DynamicLDAPConnection
        {
            get
            {
                return _adAuthenticator.DynamicldapConnection;
            }
        }

        public bool CacheMode
        {
            get
            {
                return _adAuthenticator.CacheMode;
            }
            set
            {
                _adAuthenticator.CacheMode = value;
            }
        }
        /// <summary>
        /// The getter returns null without a server, but the setter forwards directly and needs
        /// one.
        /// </summary>
        public Dictionary<string, string> AttributeMap
        {
            set
            {
                _adAuthenticator.AttributeNameMap = value;
            }
            get
            {
                if (_adAuthenticator == null)
                    return null;
                return (_adAuthenticator.AttributeNameMap);
            }
        }

        
        /// <summary>
        /// Leaves the inner authenticator null, so ADServerName must be assigned before any
        /// forwarding member is used.
        /// </summary>
        public Authenticator()
        {
            _adAuthenticator = null;
            _typeOfUser = UserType.notSet;
            IsDisposed = false;
        }

        #region IDisposable Members
        /// <summary>
        /// The IsDisposed flag makes a second call skip disposing the inner authenticator again.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                if (_adAuthenticator != null)
                {
                    _adAuthenticator.Dispose();
                }

                IsDisposed = true;
            }
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// Logs in through the configured inner authenticator and returns its verdict. The alias
        /// becomes the search user only if none was set, and it is stored as given, without the
        /// backslash split that the SearchUserName setter does.
        /// </summary>
        public bool AuthenticateAgainstAD(string userAlias, string pwd, string domain, bool bUseSecureLDAP, int serviceType = 0, string hostnameOrIp = "")
        {
            string strMethodName = "Authenticator:AuthenticateAgainstAD";
            if (_adAuthenticator == null)
            {
                debug.DebugLvl(strMethodName, 1, "Active Directory Server is not specified, Please set the server name");
                throw new ApplicationException("Active Directory Server is not specified, Please set the server name");
            }
            if (_searchUserName == null)
            {
                _searchUserName = userAlias;
            }

            // serviceType and hostnameOrIp pass through unchanged, with defaults 0 and "".
            return _adAuthenticator.AuthenticateUser(userAlias, pwd, domain, bUseSecureLDAP, serviceType, hostnameOrIp);
        }
        /// <summary>
        /// The configured server must exist, yet the login runs on a new authenticator built with
        /// the domain argument as its server name. Any state that login gathers stays on that new
        /// object, not on this instance.
        /// </summary>
        public bool AuthenticateUserAgainstAD(string userAlias, string pwd, string domain, bool bUseSecureLDAP)
        {
            string strMethodName = "Authenticator:AuthenticateUserAgainstAD";
            if (_adAuthenticator == null)
            {
                debug.DebugLvl(strMethodName, 1, "Active Directory Server is not specified, Please set the server name");
                throw new ApplicationException("Active Directory Server is not specified, Please set the server name");
            }
            bool bRes = false;
            var adAuthenticatorobject =ADAuthenticatorFactory.GetADAuthenticatorobject(domain);
            bRes = adAuthenticatorobject.AuthenticateUser(userAlias, pwd, domain, bUseSecureLDAP,false);
            // The alias is recorded as the search user only after a successful login, and only if
            // none was set.
            if (bRes)
            {
                if (_searchUserName == null)
                {
                    _searchUserName = userAlias;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Unlike the authentication methods, this always overwrites the search user with the
        /// alias, with no domain split, before asking the inner authenticator whether the user
        /// exists.
        /// </summary>
        public bool IsUserPresentinAD(string userAlias)
        {
            string strMethodName = "Authenticator:IsUserPresentinAD";
            if (_adAuthenticator == null)
            {
                debug.DebugLvl(strMethodName, 1, "Active Directory Server is not specified, Please set the server name");
                throw new ApplicationException("Active Directory Server is not specified, Please set the server name");
            }
            _searchUserName = userAlias;
            return (_adAuthenticator.IsUserPresentinDIT(userAlias));
        }

        
        /// <summary>
        /// Returns user and group SIDs, filling semicolonDelimitedSIDs by reference, only when
        /// TypeOfUser is notSet or endUser. Other user types get null and the ref string is left as
        /// it was.
        /// </summary>
        private string[] GetUserandGroupSIDS(string userAlias, ref string semicolonDelimitedSIDs)
        {
            string strMethodName = "Authenticator:GetUserandGroupSIDS";
            if (_adAuthenticator == null)
            {
                debug.DebugLvl(strMethodName, 1, "Active Directory Server is not specified, Please set the server name");
                throw new ApplicationException("Active Directory Server is not specified, Please set the server name");
            }

            if (_typeOfUser == UserType.notSet || _typeOfUser == UserType.endUser)
            {
                return (_adAuthenticator.GetUserandGroupSIDS(userAlias, ref semicolonDelimitedSIDs));
            }
            return null;
        }

        public List<string> GetUserAliases(string user)
        {
            string strMethodName = "Authenticator:GetUserAliases";
            if (_adAuthenticator == null)
            {
                debug.DebugLvl(strMethodName, 1, "Active Directory Server is not specified, Please set the server name");
                throw new ApplicationException("Active Directory Server is not specified, Please set the server name");
            }
            return _adAuthenticator.GetUserAliases(user);
        }
        /// <summary>
        /// True when any objectClass value of the account equals the user class constant, compared
        /// case-insensitively in the current culture. An empty class list gives false.
        /// </summary>
        public bool IsUserObject(string userSamName)
        {
            string strMethodName = "Authenticator:IsUserObject";
            if (_adAuthenticator == null)
            {
                debug.DebugLvl(strMethodName, 1, "Active Directory Server is not specified, Please set the server name");
                throw new ApplicationException("Active Directory Server is not specified, Please set the server name");
            }
            List<string> objClassvalues = _adAuthenticator.GetObjectClass(userSamName);
            foreach (string sclassName in objClassvalues)
            {
                if (sclassName.Equals(AdAuthenticatorConsts.USERCLASS, StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    return (true);
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as IsUserObject, but against the group class constant.
        /// </summary>
        public bool IsGroupObject(string groupSamName)
        {
            string strMethodName = "Authenticator:IsGroupObject";
            if (_adAuthenticator == null)
            {
                debug.DebugLvl(strMethodName, 1, "Active Directory Server is not specified, Please set the server name");
                throw new ApplicationException("Active Directory Server is not specified, Please set the server name");
            }
            List<string> objClassvalues = _adAuthenticator.GetObjectClass(groupSamName);
            foreach (string sclassName in objClassvalues)
            {
                if (sclassName.Equals(AdAuthenticatorConsts.GROUPCLASS, StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    return (true);
                }
            }
            return false;
        }


        /// <summary>
        /// Forwards without the missing-server check, so it needs ADServerName set.
        /// </summary>
        public string GetResourceDomainUserDisplayName(string adminDomainADUserSID)
        {
            return (_adAuthenticator.GetResourceDomainUserDisplayName(adminDomainADUserSID));
        }


        /// <summary>
        /// Returns the account name that owns the SMTP address; null or empty means it was not
        /// found. It passes false as the lookup flag, while GetAliasForPrimaryEmail passes true,
        /// and the two share the same logging.
        /// </summary>
        public string DoesADContainSmtpAddress(string smtp)
        {
            string strMethodName = "Authenticator:DoesADContainSmtpAddress";
            string samAccount = string.Empty;
            samAccount = _adAuthenticator.DoesADContainSMTPAddress(smtp, false);

            debug.DebugLvl(strMethodName, 4, "Smtp:[{0}], SmtpFound?:[{1}] in domain:[{2}] ", smtp, !string.IsNullOrEmpty(samAccount), ADServerName);
            return samAccount;
        }
        public string GetAliasForPrimaryEmail(string email)
        {
            string strMethodName = "Authenticator.GetAliasForPrimaryEmail";
            string samAccount = string.Empty;
            samAccount = _adAuthenticator.DoesADContainSMTPAddress(email, true);
            debug.DebugLvl(strMethodName, 4, "Smtp:[{0}], SmtpFound?:[{1}] in domain:[{2}] ", email, !string.IsNullOrEmpty(samAccount), ADServerName);
            return samAccount;
        }
  
        public DM2ContentIndexingMsg.CvEventUser GetSmtpAddrFromLegacyDN(string legacyDN)
        {
            return _adAuthenticator.GetSmtpAddrFromLegacyDN(legacyDN);
        }

        public string GetCvSecondarySmtpAddress(string domainName, string userName)
        {
            return _adAuthenticator.GetCvSecondarySmtpAddress(domainName, userName);
        }

        /// <summary>
        /// These protocol-specific logins go straight to the inner authenticator. Unlike
        /// AuthenticateAgainstAD, they neither check for a server nor record the search user.
        /// </summary>
        public bool AuthenticateJumpCloudUser(string loginUser, string loginPwd, string domain, bool bUseSSL)
        {
            return _adAuthenticator.AuthenticateJumpCloudUser(loginUser, loginPwd, domain, bUseSSL);
        }

        public bool AuthenticateOpenDirectoryUser(string loginUser, string loginPwd, string domain, string hostNameOrIp)
        {
            return _adAuthenticator.AuthenticateUserForOpenDirectory(loginUser, loginPwd, domain, hostNameOrIp);
        }

        public bool AuthenticateOracleUser(string loginUser, string loginPwd, string domain, bool bUseSSL)
        {
            return _adAuthenticator.AuthenticateOracleUser(loginUser, loginPwd, domain, bUseSSL);
        }

        public bool AuthenticateOpenLDAPUser(string loginUser, string loginPwd, string domain, bool bUseSSL)
        {
            return _adAuthenticator.AuthenticateOpenLDAPUser(loginUser, loginPwd, domain, bUseSSL);
        }

        public bool AuthenticateDynamicLDAPUser(string loginUser, string loginPwd, string domain, bool bUseSSL)
        {
            return _adAuthenticator.AuthenticateDynamicLDAPUser(loginUser, loginPwd, domain, bUseSSL);
        }

        /// <summary>
        /// The directory enumerations forward filter and propsToFetch unchanged. A null
        /// propsToFetch is passed on as null.
        /// </summary>
        public IEnumerable<DirectoryGroupInfo> GetAllGroups(string filter, IEnumerable<string> propsToFetch = null)
        {
            var dels = _adAuthenticator.GetAllGroups(filter, propsToFetch);
            return dels;
        }

        public IEnumerable<DirectoryUserInfo> GetAllUsers(string filter, IEnumerable<string> propsToFetch = null)
        {
            return _adAuthenticator.GetAllUsers(filter, propsToFetch);
        }

        public DirectoryGroupInfo GetGroup(string groupName, string filter = null, IEnumerable<string> propsToFetch = null)
        {
            var groupInfo = _adAuthenticator.FindGroup(groupName, filter, propsToFetch);
            return groupInfo;
        }

        public IEnumerable<DirectoryServiceInfo> GetAllSPN(string filter, IEnumerable<string> propsToFetch = null)
        {
            var dels = _adAuthenticator.GetAllServices(filter, propsToFetch);
            return dels;
        }

        public IEnumerable<DirectoryServerInfo> GetAllServers(string dn, string filter, IEnumerable<string> propsToFetch = null)
        {
            var dels = _adAuthenticator.GetAllServers(null, filter, propsToFetch);
            return dels;
        }

        public IEnumerable<DirectoryUserInfo> GetGroupUsers(string groupName, IEnumerable<string> propsToFetch = null)
        {
            var dels = _adAuthenticator.GetGroupUsers(groupName, propsToFetch);
            return dels;
        }
        /// <summary>
        /// Fills the identity properties with fixed values for the given user, so it needs
        /// ADServerName set. SearchUserName is assigned first because the display name and SMTP
        /// address copy its stripped user part. For "CORP\bob" both become "bob".
        /// </summary>
        public void SetDummyValues(string user)
        {
            SearchUserName = user;
            SIDsCommaDelimitedList = "S-1-0-0";
            UserDisplayName = SearchUserName;
            SMTPAddress = SearchUserName;
            // Both GUID properties get the string form of Guid.Empty.
            Guid dummyGUID = Guid.Empty;
            ADUserGUID = dummyGUID.ToString();
            dummyGUID = Guid.Empty;
            ADUserAndGroupGUIDs = dummyGUID.ToString();
            SidCommaDelimitedStringWithGrpMembers = "S-1-0-0";
            SMTPHistory = "";
            UserSID = "S-1-0-0";
        }
    }
}
