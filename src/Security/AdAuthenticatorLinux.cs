/*
 * Authenticates users against LDAP directories and resolves identity data (DN, SID, GUID, display
 * name, mail) and transitive group membership. AuthenticateUser picks a path by service type:
 * ACTIVEDIRECTORY and DYNAMIC_LDAP bind a Novell LdapConnection, keep the service credentials and
 * find the search base, while BindForAd and GetPropertiesInNextLevel work through
 * System.DirectoryServices entries and searchers. Later Novell queries go through SearchLDAPUnix
 * on that connection, so a successful authentication must come first. Per-user results are
 * computed lazily into fields that the SearchUserName setter clears. Object info, group tables and
 * primary-group DNs go into the shared CacheImpl and are re-checked under a static write lock
 * before each add.
 */
using System;
using System.Runtime.InteropServices;
using System.DirectoryServices;
using System.Security.Principal;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using DM2ContentIndexingMsg;
using System.Security.Cryptography;
using System.Text;
using DM2Logger;
using DM2WebLib.Security.utils;
using DM2WebLib.Utils;
using System.Linq;
using DM2WebLib.DM2Cache;
using DM2WebLib.UnManagedWrappers;
using DM2Base;
using DM2WebLib.WSHandlers;
using DM2AppMgrCpp;
using Novell.Directory.Ldap;
using System.Diagnostics;

namespace DM2WebLib.Security
{
    /// <summary>
    /// Apart from the static lock, the static name fields and the process-wide CacheImpl, all state
    /// is per instance: one directory connection, one current search user and the lazily filled
    /// lists below. The instance fields are read and written without any locking, so one instance
    /// should serve one caller at a time.
    /// </summary>
    public class AdAuthenticatorLinux : ADAuthenticator
    {

        /// <summary>
        /// Logger fetched from LogUtil under "WebServer" by initLogger. Both constructors call
        /// initLogger before anything logs, so the methods use it without a null check.
        /// </summary>
        protected EvDebugDM2Wrapper debug;
        #region Constants

        /// <summary>
        /// Static lock shared by every instance. Only its write mode is used, around the second
        /// cache lookup and the add that follows it, so two threads that both missed the cache do
        /// not both store a result. It has the default no-recursion policy, so code running while
        /// it is held must not try to enter it again. Each catch block that can follow an
        /// EnterWriteLock releases the lock if the failing code left it held.
        /// </summary>
        protected static readonly System.Threading.ReaderWriterLockSlim lockObj = new System.Threading.ReaderWriterLockSlim();

        public const string LDAPPROTOCOLPREFIX = "LDAP://";
        public const string SECURELDAPPROTOCOLPREFIX = "LDAPS://";

        /// <summary>
        /// Service type codes compared against _serviceType. AuthenticateUser turns 0 into
        /// ACTIVEDIRECTORY. ACTIVEDIRECTORY and DYNAMIC_LDAP share the Novell LdapConnection path,
        /// and CustomizeAttribute applies its built-in names only for ACTIVEDIRECTORY. The others
        /// select DirectoryEntry-based binds and per-directory attribute choices.
        /// </summary>
        public const int ACTIVEDIRECTORY = 2;
        public const int OPENDIRECTORY = 8;
        public const int JUMPCLOUD = 6;
        public const int ORACLE = 9;
        public const int OPEN_LDAP = 10;
        public const int DYNAMIC_LDAP = 14 ;
        
        /// <summary>
        /// Object class names kept as static strings. The member filter in
        /// GetMemberDNswithCacheLookup compares against AdAuthenticatorConsts.USERCLASS and
        /// PERSONCLASS rather than these fields.
        /// </summary>
        internal static string GROUPCLASS = "group";
        internal static string USERCLASS = "user";
        internal static string PERSONCLASS = "person";
        /// <summary>
        /// SID placed into every SID list that GetUserandGroupSIDS builds for a known user,
        /// directly after the user's own SID. In the string form it follows the SID history, if
        /// there is any.
        /// </summary>
        internal static string EVERYONE_SID = "S-1-1-0";
        /// <summary>
        /// Attribute name kept here; GetResourceDomainUserDisplayName reads the actual attribute
        /// name from configuration through AdAuthenticatorConsts instead.
        /// </summary>
        internal static string msExchMasterAccountSid = "msExchMasterAccountSid";

        /// <summary>
        /// POSIX, host and service attribute names. They are used when reading groups, when finding
        /// primary groups by gidNumber, and when listing server and service entries.
        /// </summary>
        internal static string INET_ORG_PERSON = "inetOrgPerson";
        internal static string POSIX_ACCOUNT = "posixAccount";
        internal static string GID_NUMBER = "gidNumber";
        internal static string GECOS = "gecos";
        internal static string NAME = "name";
        internal static string UniqueUserIdentifier = "UniqueUserIdentifier";
        internal static string DESCRIPTION = "description";
        internal static string DNS_HOST_NAME = "dnshostname";
        internal static string CANONICAL_NAME = "canonicalname";
        internal static string SERVICE_PRINCIPAL_NAME = "serviceprincipalname";
        protected static bool useNewProtocol = true;

        // Directory Attributes

        public const string OBJECTSID = "objectSid";
        /// <summary>
        /// objectGUID arrives as 16 raw bytes and is turned into text with the Guid(byte[])
        /// constructor. That constructor reads the first three fields little-endian, and it throws
        /// for any length other than 16.
        /// </summary>
        public const string OBJECTGUID = "objectGUID";
        public const string OBJECTCLASS = "objectClass";
        public const string SMTP = "SMTP";
        public const string DISPLAYNAME = "displayName";
        public const string SAMACCOUNTNAME = "sAMAccountName";
        public const string SMTPMAILADDRESS = "mail";
        public const string USERPRINCIPALNAME = "userPrincipalName";
        /// <summary>
        /// Multi-valued attribute. The readers in this class keep only the values whose prefix is
        /// "SMTP:", compared in any case, and join each kept value with a trailing ';'.
        /// </summary>
        public const string PROXYADDRESSES = "proxyAddresses";
        /// <summary>
        /// Common name joined with the naming context by BindForAd to form _dummyUserGroupDN. The
        /// result includes the surrounding parentheses, for example "(cn=Users,DC=corp,DC=com)".
        /// </summary>
        public const string DUMMYUSERGROUP = "Users";
        /// <summary>
        /// memberOf lists an object's groups and member lists a group's members.
        /// GetPropertiesInNextLevel follows whichever of the two the caller requests, which gives
        /// either an upward walk or a downward walk.
        /// </summary>
        public const string MEMBEROF = "memberOf";
        public const string MEMBER = "member";
        /// <summary>
        /// Attribute that POSIX groups use to name members by login rather than by DN. The group
        /// filters match it against _searchUserName and OpenDirectoryHelper matches it against a
        /// user DN.
        /// </summary>
        public const string MEMBERUID = "memberUid";
        public const string POSIXGROUP = "posixGroup";
        public const string DEFAULTNAMINGCONTEXT = "defaultNamingContext";
        public const string CN = "cn";
        public const string DISTINGUISHEDNAME = "distinguishedName";
        /// <summary>
        /// Binary SIDs carried over from earlier domains. Every reader converts all of its values
        /// and joins them with ';' into a single string.
        /// </summary>
        public const string SIDHISTORY = "sIDHistory";
        public const string PRIMARYGROUPTOKEN = "primaryGroupToken";
        /// <summary>
        /// Relative id of a user's primary group. RetrievePrimaryGroupDN puts it in place of the
        /// last four bytes of the user's binary SID to get the group's SID.
        /// </summary>
        public const string PRIMARYGROUPID = "primaryGroupID";

        /// <summary>
        /// Attribute matched by GetSmtpAddrFromLegacyDN to find a user or person entry.
        /// </summary>
        public const string LEGACYEXCHANGENAME = "legacyExchangeDN";
        
        /// <summary>
        /// Login attribute for JUMPCLOUD and OPENDIRECTORY. It is also the fallback naming
        /// attribute for ORACLE and OPEN_LDAP when the registry gives an empty string.
        /// </summary>
        public const string JC_UID = "uid";
        /// <summary>
        /// Numeric user id. It becomes the JumpCloud GUID suffix, and it is the ORACLE fallback
        /// when the configured GUID attribute has no value.
        /// </summary>
        public const string JC_UIDNUMBER = "uidNumber";
        
        // ORACLE ATTRIBUTES
        public const string ORACLE_NSUNIQUEID = "nsuniqueid";
        
        // OPEN LDAP ATTRIBUTES        
        public const string NAMINGCONTEXT = "namingContexts";
        /// <summary>
        /// Group attribute matched against a DN next to member in the group filters of
        /// GetGroupsForUser and of its dynamic variant.
        /// </summary>
        public const string UNIQUEMEMBER = "uniqueMember";
        /// <summary>
        /// Default GUID attribute for OPEN_LDAP when the registry value is empty. GUIDAttribute
        /// also returns it when the stored value is an empty string.
        /// </summary>
        public const string ENTRYUUID = "entryUUID";

        // Apple related attributed
        public const string APPLE_UIDNUMBER = "apple-generateduid";
        /// <summary>
        /// Attribute that OpenDirectoryHelper.GetImmediateParents matches with a group's
        /// apple-generateduid to find the groups that nest it.
        /// </summary>
        public const string APPLE_NESTED_UID = "apple-group-nestedgroup";

        /// <summary>
        /// Standard Base64 alphabet in index order. decodeBase64 takes each character's position in
        /// this string as its 6-bit value.
        /// </summary>
        private const string s_cszBase64 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
        /// <summary>
        /// Marker tested by IsEncodedValue. decodeValue removes that many leading characters before
        /// Base64-decoding the rest.
        /// </summary>
        private const string CVGX_COLONW = "cvgx_colon";

        #endregion Constants

        #region Locals

        /// <summary>
        /// Fully qualified login set during a bind. It holds "domain\alias", a JumpCloud DN, or the
        /// bare alias for ORACLE and OPEN_LDAP. GetGroupDNswithCacheLookup uses it as the user DN
        /// for JUMPCLOUD, and GetPropertiesInNextLevel cuts the organisation id out of it.
        /// </summary>
        protected string _currentLoginFQUserName;
        /// <summary>
        /// Domain given at authentication. It prefixes the "domain\name" cache key of object
        /// lookups, and SearchLDAPUnix reuses it when it rebinds.
        /// </summary>
        protected string _domainName;
        /// <summary>
        /// Name whose data the lazy properties compute. It also fills the memberuid clauses of the
        /// group filters. Assigning the property clears the cached results; assigning the field
        /// directly does not.
        /// </summary>
        protected string _searchUserName;
        /// <summary>
        /// Search base for the two-argument SearchLDAPUnix overload. It is filled from the
        /// attribute map entry "baseDN" or from the root DSE naming context after a Novell bind.
        /// </summary>
        protected string _baseDN;
        /// <summary>
        /// Naming and GUID attributes read from the registry by BindForAd for ORACLE and OPEN_LDAP.
        /// The defaults are uid, and nsuniqueid or entryUUID.
        /// </summary>
        protected string _namingAttribute;
        protected string _guidAttribute;
        #region Lazy Loaders

        //Data structures for parent DN querying
        protected DataColumn[] _tableColumnList;

        /// <summary>
        /// Template for group member lookups, keyed on the DN column. GetMemberDNswithCacheLookup
        /// clones it for each lookup, so a failed lookup leaves an empty clone behind.
        /// </summary>
        protected DataTable _memberInfoTable;

        /// <summary>
        /// Refilled from the member table by every GetMemberDNswithCacheLookup call. The SID list
        /// can be longer than the DN list because SID history entries are appended. The GUID list
        /// can be shorter when only users are kept.
        /// </summary>
        protected List<string> _groupMemberDNs;
        protected List<string> _groupMemberSIDs;
        protected List<string> _groupMemberGUIDs;

        /// <summary>
        /// Template for parent group lookups, keyed on DN. GetGroupDNswithCacheLookup clones it,
        /// and adding a second row whose DN is already present throws ConstraintException.
        /// </summary>
        protected DataTable _parentGroupInfoTable;


        /// <summary>
        /// Filled together by GetGroupDNswithCacheLookup from one table, so the DN, common name,
        /// name, GUID and object lists line up by index. _groupSIDs does not line up, because SID
        /// history values are appended after a group's SID. _groupCommonNamesWithHostName is built
        /// separately by GetGroupCommonNamesWithHostname.
        /// </summary>
        protected List<String> _groupDNs;
        protected List<String> _groupNames;
        protected List<String> _groupCommonNames;
        protected List<String> _groupCommonNamesWithHostName;
        protected List<ADObject> _groupObjects;
        protected List<string> _groupGUIDs;
        protected List<string> _groupSIDs;

        /// <summary>
        /// Object table keyed on sAMAccountName, built with the same columns as the two other
        /// tables.
        /// </summary>
        protected DataTable _objectInfoTable;
               
        /// <summary>
        /// _serverName is the configured server, or the JumpCloud organisation id until BindForAd
        /// replaces it. _serverPath is the address actually contacted, which a TPPM setup can
        /// change. BindDynamicLDAPUser uses _serverPath whenever it is non-empty.
        /// </summary>
        protected string _serverName;
        protected string _serverPath;
        protected DirectoryEntry _dNCEntry;
        /// <summary>
        /// Naming context found by BindForAd. GetAllServers joins it onto container DNs for every
        /// type except OPEN_LDAP.
        /// </summary>
        protected string _defaultNamingContext;
        protected string _dummyUserGroupDN;
        /// <summary>
        /// SID and SID history stored by GetUserSID. GetUserandGroupSIDS reads the history right
        /// after calling GetUserSID.
        /// </summary>
        protected string _userSID;
        protected string _userSIDHistory;
        protected string _aDUserGUID;
        /// <summary>
        /// Lazily computed per-user results. null means not yet computed, and the SearchUserName
        /// setter puts them back to null.
        /// </summary>
        protected string _guidCommaDelimitedString;
        protected string _guidMembersCommaDelimitedString;
        protected string _guidGroupUsersCommaDelimitedString;
        protected string[] _guidArrayList;
        protected string _adUserDisplayName;
        protected string _sidCommaDelimitedString;
        protected string _sidCommaDelimitedStringExclWKSids;
        protected string _sidCommaDelimitedStringWithMembers;
        protected string _sidCommaDelimitedStringWithMembersExclWKSids;
        protected string[] _sidArrayList;
        /// <summary>
        /// Primary SMTP address and ';'-joined SMTP proxy list. Both are filled as a side effect of
        /// GetUserDisplayName.
        /// </summary>
        protected string _smtpAddress;
        protected string _smtpHistory;
        /// <summary>
        /// Last sAMAccountName found by GetResourceDomainUserDisplayName. It is returned again when
        /// a later search finds nothing.
        /// </summary>
        protected string _resourceDomainUserDisplayName;
        protected Dictionary<int, string> _rid_DN_Map;
        protected bool _liteModeAuthenticator;

        #endregion Lazy Loaders

        /// <summary>
        /// Makes the cleanup in Dispose run only once.
        /// </summary>
        protected bool _disposed;
        protected string _orgId;
        /// <summary>
        /// Maps logical attribute names, and the keys "baseDN", "UserFilter", "FilterGroup" and
        /// "UniqueUserIdentifier", to the names a given server uses. CustomizeAttribute reads it.
        /// </summary>
        protected Dictionary<string, string> _attributeNameMap;
        /// <summary>
        /// Novell connection created by every BindDynamicLDAPUser call, replacing the previous one.
        /// Every SearchLDAPUnix call searches through it, and Dispose disconnects it.
        /// </summary>
        protected LdapConnection _dynamicLDAPConnection;

        /// <summary>
        /// Service type of the last AuthenticateUser call. Attribute lists, filters, GUID handling
        /// and cache behaviour branch on it.
        /// </summary>
        protected int _serviceType;

        /// <summary>
        /// Login and password kept after a successful AuthenticateUserForDynamicLDAPDirectory.
        /// SearchLDAPUnix uses them to bind again as this account.
        /// </summary>
        protected string _serviceUser;
        protected string _serviceUserPwd;

        /// <summary>
        /// Set after a bind succeeds and cleared by Dispose. It is only written to logs.
        /// </summary>
        protected bool isBindsucessfull;

        #endregion Locals

        #region Static Methods
        #region Imported Methods

        [DllImport("Kernel32.dll")]
        static extern IntPtr LocalFree(IntPtr ptrSid);

        /// <summary>
        /// Parses a binary SID starting at offset 0 and returns its string form, such as
        /// "S-1-5-21-...". Malformed bytes make the SecurityIdentifier constructor throw, and the
        /// exception reaches the caller.
        /// </summary>
        public static string ConvertSidToStringSid(byte[] pSID)
        {
            SecurityIdentifier sid = new SecurityIdentifier(pSID, 0);
            if (sid == null)
            {
                return null;
            }
            return sid.ToString();
        }

        #endregion
        #endregion

        #region Public Members

        #region Properties
        /// <summary>
        /// Plain accessor. AuthenticateUserForDynamicLDAPDirectory overwrites the value when the
        /// map supplies a base or the root DSE reports one, so a base set earlier can be replaced.
        /// </summary>
        public string BaseDN
        {
            get
            {
                return _baseDN;
            }
            set {
                _baseDN = value;
            }
        }
        /// <summary>
        /// Turns a stored empty string into uid and keeps it. A null value is returned unchanged,
        /// because only String.Empty is compared.
        /// </summary>
        public string NamingAttribute
        {
            get
            {
                if (String.Empty == _namingAttribute)
                {
                    _namingAttribute = JC_UID;
                }
                return _namingAttribute;
            }
        }
        /// <summary>
        /// Turns a stored empty string into entryUUID and keeps it. null passes through unchanged,
        /// as in NamingAttribute.
        /// </summary>
        public string GUIDAttribute
        {
            get
            {
                if (String.Empty == _guidAttribute)
                {
                    _guidAttribute = ENTRYUUID;
                }
                return _guidAttribute;
            }
        }
        public bool LiteMode
        {
            get { return _liteModeAuthenticator; }
            set { _liteModeAuthenticator = value; }
        }
        /// <summary>
        /// Read-only view of the login built during the last bind: "domain\alias", a JumpCloud DN,
        /// or the bare alias.
        /// </summary>
        public string CurrentLoginFQUserName { get { return _currentLoginFQUserName; } }
        /// <summary>
        /// Should be set before authenticating. The proxy lookup, the bind address and BindForAd
        /// all start from this value.
        /// </summary>
        public string ServerName
        {
            get
            {
                return _serverName;
            }
            set
            {
                _serverName = value;
            }
        }
        public string SearchUserName
        {
            get
            {
                return _searchUserName;
            }
            // Switches the subject of the lazy properties. Every cached string and array goes back
            // to null, and the group lists are emptied in place, so the next getter queries the
            // directory again. The list objects stay the same, so a list already handed out by
            // ADUserGroups is emptied too. Member SID and GUID lists are left alone because
            // GetMemberDNswithCacheLookup refills them on every call. Methods such as
            // GetUserandGroupSIDS assign the field directly and so skip this reset.
            set
            {
                _searchUserName = value;
                _aDUserGUID = null;
                _guidCommaDelimitedString = null;
                _guidMembersCommaDelimitedString = null;
                _guidGroupUsersCommaDelimitedString = null;
                _guidArrayList = null;
                _adUserDisplayName = null;
                _sidCommaDelimitedString = null;
                _sidCommaDelimitedStringWithMembers = null;
                _sidCommaDelimitedStringExclWKSids = null;
                _sidCommaDelimitedStringWithMembersExclWKSids = null;
                _sidArrayList = null;
                _userSID = null;
                _smtpAddress = null;
                _smtpHistory = null;
                _resourceDomainUserDisplayName = null;
                //Reset the array containing Group User DNs
                _groupDNs.Clear();
                _groupNames.Clear();
                _groupCommonNames.Clear();
                _groupMemberDNs.Clear();
                _groupGUIDs.Clear();
                _groupSIDs.Clear();
                _groupObjects.Clear();
                _groupCommonNamesWithHostName.Clear();
            }
        }

        /// <summary>
        /// Returns the cached GUID when it is non-empty. Otherwise it asks GetUserGUID, so a user
        /// that is not found (null) is looked up again on every read.
        /// </summary>
        public string ADUserGUID
        {
            get
            {
                if (_aDUserGUID != null && _aDUserGUID.Length > 0)
                {
                    return _aDUserGUID;
                }
                _aDUserGUID = GetUserGUID(_searchUserName);
                return _aDUserGUID;
            }
            set { _aDUserGUID = value; }
        }
        /// <summary>
        /// The first read runs GetUserandGroupGUIDS. That call fills this ';'-separated string
        /// (user GUID first, then group GUIDs) and _guidArrayList together. Later reads return the
        /// stored string. The getter throws NotSupportedException while no search user is set.
        /// </summary>
        public string GuidCommaDelimitedString
        {
            get
            {
                if (_guidCommaDelimitedString == null)
                {
                    if (_searchUserName != null)
                    {
                        _guidArrayList = GetUserandGroupGUIDS(_searchUserName, ref _guidCommaDelimitedString);
                    }
                    else
                    {
                        throw new System.NotSupportedException("SearchUserName not set");
                    }
                    return _guidCommaDelimitedString;
                }
                return _guidCommaDelimitedString;
            }
            set { _guidCommaDelimitedString = value; }
        }
        /// <summary>
        /// User GUID followed by the GUIDs of the members of the group that has the search user's
        /// name. It is computed once by GetUserandMemberGUIDS and throws while no search user is
        /// set.
        /// </summary>
        public string GuidMembersCommaDelimitedString
        {
            get
            {
                if (_guidMembersCommaDelimitedString == null)
                {
                    if (_searchUserName != null)
                    {
                        GetUserandMemberGUIDS(_searchUserName, ref _guidMembersCommaDelimitedString);
                    }
                    else
                    {
                        throw new System.NotSupportedException("SearchUserName not set");
                    }
                    return _guidMembersCommaDelimitedString;
                }
                return _guidMembersCommaDelimitedString;
            }
            set { _guidMembersCommaDelimitedString = value; }
        }
        /// <summary>
        /// Treats the search user name as a group and keeps only members whose object class is user
        /// or person, via GetGroupUsersGUIDS. When there are none, the value is Guid.Empty's text.
        /// </summary>
        public string GuidGroupUsersCommaDelimitedString
        {
            get
            {
                if (_guidGroupUsersCommaDelimitedString == null)
                {
                    if (_searchUserName != null)
                    {
                        GetGroupUsersGUIDS(_searchUserName, ref _guidGroupUsersCommaDelimitedString);
                    }
                    else
                    {
                        throw new System.NotSupportedException("SearchUserName not set");
                    }
                    return _guidGroupUsersCommaDelimitedString;
                }
                return _guidGroupUsersCommaDelimitedString;
            }
            set { _guidGroupUsersCommaDelimitedString = value; }
        }

        /// <summary>
        /// Fetches through GetUserDisplayName, which also fills _smtpAddress and _smtpHistory. An
        /// empty display name is not kept, so it is fetched again on each read.
        /// </summary>
        public string UserDisplayName
        {
            get
            {
                if (_adUserDisplayName != null && _adUserDisplayName.Length > 0)
                {
                    return _adUserDisplayName;
                }
                _adUserDisplayName = GetUserDisplayName(_searchUserName, ref _smtpAddress, ref _smtpHistory);
                return _adUserDisplayName;
            }
            set { _adUserDisplayName = value; }
        }
        public string ResourceDomainUserDisplayName
        {
            get
            {
                return _resourceDomainUserDisplayName;
            }
            set { _resourceDomainUserDisplayName = value; }
        }
        /// <summary>
        /// Refetches through GetUserDisplayName while the address is empty. That call also
        /// overwrites the cached display name and the SMTP history.
        /// </summary>
        public string SMTPAddress
        {
            get
            {
                if (_smtpAddress != null && _smtpAddress.Length > 0)
                {
                    return _smtpAddress;
                }
                _adUserDisplayName = GetUserDisplayName(_searchUserName, ref _smtpAddress, ref _smtpHistory);
                return _smtpAddress;
            }
            set { _smtpAddress = value; }
        }
        /// <summary>
        /// Refetches on each read while the proxy list is empty, for example for an account without
        /// SMTP proxies. Each refetch also overwrites the display name and the primary address.
        /// </summary>
        public string SMTPHistory
        {
            get
            {
                if (_smtpHistory != null && _smtpHistory.Length > 0)
                {
                    return _smtpHistory;
                }
                _adUserDisplayName = GetUserDisplayName(_searchUserName, ref _smtpAddress, ref _smtpHistory);
                return _smtpHistory;
            }
            set { _smtpHistory = value; }
        }
        /// <summary>
        /// The first read runs GetUserandGroupSIDS, filling this string and _sidArrayList together.
        /// Only null triggers a lookup, so even a placeholder result counts as computed.
        /// </summary>
        public string SidCommaDelimitedString
        {
            get
            {
                if (_sidCommaDelimitedString == null)
                {
                    if (_searchUserName != null)
                    {
                        _sidArrayList = GetUserandGroupSIDS(_searchUserName, ref _sidCommaDelimitedString);
                    }
                    else
                    {
                        throw new System.NotSupportedException("SearchUserName not set");
                    }
                    return _sidCommaDelimitedString;
                }
                return _sidCommaDelimitedString;
            }
            set { _sidCommaDelimitedString = value; }
        }
        /// <summary>
        /// Removes well-known SIDs from SidCommaDelimitedString, computing that string first if
        /// needed. An empty result is recomputed on every read.
        /// </summary>
        public string SidCommaDelimitedStringExclWKSids
        {
            get
            {
                if (_sidCommaDelimitedStringExclWKSids == null || _sidCommaDelimitedStringExclWKSids.Length == 0)
                {
                    _sidCommaDelimitedStringExclWKSids = SiftOutWellKnownSids(SidCommaDelimitedString);
                }
                return _sidCommaDelimitedStringExclWKSids;
            }
        }

        /// <summary>
        /// Returns the member SID list of the named group. It substitutes "S-1-0-0" when the list
        /// is empty, so callers always get a non-empty value.
        /// </summary>
        internal string GetGroupMemberSIDs(string groupName)
        {
            string memberSIDs = GetMemberSIDs(groupName);
            if (memberSIDs == null || memberSIDs.Length == 0)
            {
                memberSIDs = "S-1-0-0";
            }
            return memberSIDs;
        }
        /// <summary>
        /// Joins the user's SID list with the member SIDs of the group named like the search user,
        /// using ';'. With user list "U;S-1-1-0;G" and members "M1;M2" the result is
        /// "U;S-1-1-0;G;M1;M2". A missing or placeholder user list yields "S-1-0-0", and a
        /// placeholder member list yields the user list alone. The result is kept until the search
        /// user changes.
        /// </summary>
        public string SidCommaDelimitedStringWithGrpMembers
        {
            get
            {
                if (_sidCommaDelimitedStringWithMembers == null)
                {
                    String usrSID = SidCommaDelimitedString;
                    if (usrSID == null || usrSID.Trim().Length == 0 || usrSID == "S-1-0-0")
                    {
                        _sidCommaDelimitedStringWithMembers = "S-1-0-0";
                        return _sidCommaDelimitedStringWithMembers;
                    }
                    String memberSids = GetGroupMemberSIDs(_searchUserName);
                    if (memberSids == null || memberSids == "S-1-0-0")
                    {
                        _sidCommaDelimitedStringWithMembers = usrSID;
                        return _sidCommaDelimitedStringWithMembers;
                    }
                    _sidCommaDelimitedStringWithMembers = usrSID + ";" + memberSids;
                    return _sidCommaDelimitedStringWithMembers;
                }
                return _sidCommaDelimitedStringWithMembers;
            }
            set { _sidCommaDelimitedStringWithMembers = value; }
        }
        /// <summary>
        /// Same sifting as SidCommaDelimitedStringExclWKSids, applied to the list that includes
        /// group members. An empty outcome is recomputed on each read.
        /// </summary>
        public string SidCommaDelimitedStringWithGrpMembersExclWKSids
        {
            get
            {
                if (_sidCommaDelimitedStringWithMembersExclWKSids == null || _sidCommaDelimitedStringWithMembersExclWKSids.Length == 0)
                {
                    _sidCommaDelimitedStringWithMembersExclWKSids = SiftOutWellKnownSids(SidCommaDelimitedStringWithGrpMembers);
                }
                return _sidCommaDelimitedStringWithMembersExclWKSids;
            }
        }
        /// <summary>
        /// Fills _sidArrayList through GetUserandGroupSIDS while the SID string is still null. The
        /// test is on the string, so once the string has been assigned through its setter this
        /// returns whatever array is stored, possibly null.
        /// </summary>
        public string[] SidArrayList
        {
            get
            {
                if (_sidCommaDelimitedString == null)
                {
                    if (_searchUserName != null)
                    {
                        _sidArrayList = GetUserandGroupSIDS(_searchUserName, ref _sidCommaDelimitedString);
                    }
                    else
                    {
                        throw new System.NotSupportedException("SearchUserName not set");
                    }
                    return _sidArrayList;
                }
                return _sidArrayList;
            }
            set { _sidArrayList = value; }
        }
        /// <summary>
        /// Plain accessor. The value is filled only as a side effect of GetUserSID, for example
        /// when SidCommaDelimitedString is first computed.
        /// </summary>
        public string ADUserSID
        {
            get
            {
                return _userSID;
            }
            set { _userSID = value; }
        }
        /// <summary>
        /// Resolves the search user's groups once and returns a copy as an array. OPENDIRECTORY
        /// passes the name itself; the other types pass its DN from GetObjectDN. An empty result is
        /// not remembered and is queried again on the next read.
        /// </summary>
        public string[] ADUserGroupNames
        {
            get
            {
                if (_groupNames == null || _groupNames.Count == 0)
                {
                    if (_serviceType == OPENDIRECTORY)
                    {
                        _groupNames = GetGroupNames(_searchUserName);
                    }
                    else
                    {
                        _groupNames = GetGroupNames(GetObjectDN(_searchUserName));
                    }
                }
                return _groupNames.ToArray();
            }
        }
        /// <summary>
        /// Same as ADUserGroupNames but returns common names. Both come from the single table built
        /// by GetGroupDNswithCacheLookup.
        /// </summary>
        public string[] ADUserGroupCommonNames
        {
            get
            {
                if (_groupCommonNames == null || _groupCommonNames.Count == 0)
                {
                    if (_serviceType == OPENDIRECTORY)
                    {
                        _groupCommonNames = GetGroupCommonNames(_searchUserName);
                    }
                    else
                    {
                        _groupCommonNames = GetGroupCommonNames(GetObjectDN(_searchUserName));
                    }
                }
                return _groupCommonNames.ToArray();
            }
        }
        /// <summary>
        /// Common names in which groups from another domain carry a "host\" prefix derived from
        /// their DC components, as built by GetGroupCommonNamesWithHostname.
        /// </summary>
        public string[] ADUserGroupCommonNamesWithHostName
        {
            get
            {
                if (_groupCommonNamesWithHostName == null || _groupCommonNamesWithHostName.Count == 0)
                {
                    _groupCommonNamesWithHostName = GetGroupCommonNamesWithHostname(GetObjectDN(_searchUserName));
                }
                return _groupCommonNamesWithHostName.ToArray();
            }
        }
        /// <summary>
        /// Returns the live list rather than a copy. It changes when another lookup or a new search
        /// user refills or clears it.
        /// </summary>
        public List<ADObject> ADUserGroups
        {
            get
            {
                if (_groupObjects == null || _groupObjects.Count == 0)
                {
                    _groupObjects = GetGroupObjects(GetObjectDN(_searchUserName));
                }
                return _groupObjects;
            }
        }
        public DirectoryEntry DirectoryEntry
        {
            get
            {
                return _dNCEntry;
            }
        }
        /// <summary>
        /// Exposes the current Novell connection. The object changes with every bind, including the
        /// rebinds inside SearchLDAPUnix, so callers should not hold on to it.
        /// </summary>
        public LdapConnection UnixLDAP
        {
            get
            {
                return _dynamicLDAPConnection;
            }
        }
        #endregion Properties
        /// <summary>
        /// When true, member lookups read the cache before querying. The result is stored in the
        /// cache whether or not this is set.
        /// </summary>
        public bool CacheMode { get; set; }
        /// <summary>
        /// For DYNAMIC_LDAP this map should be set before authenticating, because the base DN,
        /// filters and attribute names come from it. The dictionary is kept by reference, so later
        /// changes to it take effect at once.
        /// </summary>
        public Dictionary<String, String> AttributeNameMap
        {
            get
            {
                return _attributeNameMap;
            }
            
            set
            {
                _attributeNameMap = value;
            }
        }
        /// <summary>
        /// Builds the lookup tables as the server-name constructor does; the server name is set
        /// afterwards.
        /// </summary>
        public AdAuthenticatorLinux() : this(null)
        {
            // The chained constructor has already called initLogger. This second call finds the
            // logger set and does nothing.
            initLogger();
        }

        /// <summary>
        /// Parameterized constructor - sets the server name and initializes the lookup tables.
        /// </summary>
        /// <param name="serverName"></param>
        public AdAuthenticatorLinux(string serverName)
        {
            // Column order used by every Rows.Add: DN, CN, display name, sAMAccountName,
            // objectSid, sIDHistory, objectGUID, objectClass. Rows are added positionally
            // throughout, so a new column or a changed order must be matched at every call that
            // adds rows.
            string functionName = "ADAuthenticator:ADAuthenticator";
            // Initialize the logger
            initLogger();
            // These DataColumn objects go into the parent group table itself. A DataColumn can
            // belong to only one table, so the other two tables get fresh columns copied by name
            // and type.
            _tableColumnList = new DataColumn[] { new DataColumn(DISTINGUISHEDNAME, typeof(System.String)),
                    new DataColumn(CN, typeof(System.String)) ,new DataColumn(DISPLAYNAME, typeof(System.String)),
                    new DataColumn(SAMACCOUNTNAME, typeof(System.String)),new DataColumn(OBJECTSID, typeof(System.String)),
                    new DataColumn(SIDHISTORY, typeof(System.String)),new DataColumn(OBJECTGUID, typeof(System.String)),
                    new DataColumn(OBJECTCLASS, typeof(System.String))};
            _serverName = serverName;
            // Table names include the server name. With a null server name the concatenation just
            // yields the bare label.
            _parentGroupInfoTable = new DataTable("Parent Group Table" + serverName);
            _parentGroupInfoTable.Columns.AddRange(_tableColumnList);
            // The DN key makes a second Rows.Add with the same DN throw ConstraintException. The
            // group builders therefore check their de-duplication list before adding.
            _parentGroupInfoTable.PrimaryKey = new DataColumn[] { _parentGroupInfoTable.Columns[DISTINGUISHEDNAME] };

            _objectInfoTable = new DataTable("Object Info Table" + serverName);
            foreach (DataColumn col in _tableColumnList)
            {
                _objectInfoTable.Columns.Add(col.ColumnName, col.DataType);
            }
            // Object info rows are keyed by sAMAccountName; the member and parent tables are keyed
            // by DN.
            _objectInfoTable.PrimaryKey = new DataColumn[] { _objectInfoTable.Columns[SAMACCOUNTNAME] };

            _memberInfoTable = new DataTable("Group Member Table" + serverName);
            foreach (DataColumn col in _tableColumnList)
            {
                _memberInfoTable.Columns.Add(col.ColumnName, col.DataType);
            }
            _memberInfoTable.PrimaryKey = new DataColumn[] { _memberInfoTable.Columns[DISTINGUISHEDNAME] };
            // The lists are created here so the SearchUserName setter and the lookups can clear
            // them without null checks.
            _groupNames = new List<string>();
            _groupDNs = new List<string>();
            _groupCommonNames = new List<string>();
            _groupObjects = new List<ADObject>();
            _groupGUIDs = new List<string>();
            _groupSIDs = new List<string>();
            _groupCommonNamesWithHostName = new List<string>();
            _groupMemberDNs = new List<string>();
            _groupMemberSIDs = new List<string>();
            _groupMemberGUIDs = new List<string>();
            // A null server name is stored as an empty string, so later length checks and string
            // building work without null handling.
            if (serverName != null)
            {
                _serverName = serverName;
            }
            else
            {
                _serverName = "";
            }
            _userSIDHistory = "";
            _rid_DN_Map = new Dictionary<int, string>();
            debug.DebugLvl(functionName, 4, "The Ad server name is [{0}]", _serverName);
        }

        /// <summary>
        /// Maps a logical name to the attribute or filter text a server uses. For ACTIVEDIRECTORY,
        /// UniqueUserIdentifier, UserFilter and FilterGroup have built-in answers: sAMAccountName
        /// and two object filters. Any other name, for any service type, is looked up in
        /// AttributeNameMap, and an unmapped name comes back unchanged. Callers detect an unmapped
        /// key that way, as with "baseDN". Callers compare the result to LdapAttribute.Name with
        /// ==, so a mapped name must match the server's spelling exactly, case included.
        /// </summary>
        public String CustomizeAttribute(String staticString)
        {
            if (_serviceType != DYNAMIC_LDAP && _serviceType == ACTIVEDIRECTORY)
            {
                if (staticString.CompareTo(AdAuthenticatorConsts.UniqueUserIdentifier) == 0)
                {
                    return SAMACCOUNTNAME;
                }
                else if (staticString.CompareTo("UserFilter") == 0)
                {
                    return "(&(objectCategory=User)(sAMAccountName=*))";
                }
                else if (staticString.CompareTo("FilterGroup") == 0)
                {
                    return "(objectClass=group)";
                }
            }

            // Checked after the built-in answers, so for ACTIVEDIRECTORY the map cannot override
            // those three keys but can rename every other attribute.
            if (AttributeNameMap != null && AttributeNameMap.ContainsKey(staticString))
            {
                return AttributeNameMap[staticString];
            }

            return staticString;
        }
        
        public bool BindJumpCloudUser(string loginUser, string loginPwd, string domain, bool bUseSSL, string proxyHost = "")
        {
            return false;
        }

        public bool BindOpenLDAPUser(string loginUser, string loginPwd, string domain,
            bool bUseSSL, string proxyHost = "")
        {
            return false;
        }
        
        public bool BindOracleUser(string loginUser, string loginPwd, string domain,
            bool bUseSSL, string proxyHost = "")
        {
            return false;
        }

        /// <summary>
        /// Opens a fresh connection to port 389 on _serverPath, or on _serverName when no path is
        /// set, and performs a simple bind. A login with neither '=' nor '\' is qualified as
        /// "domain\login". So "jdoe" in domain "CORP" binds as "CORP\jdoe", while "cn=jdoe,dc=corp"
        /// is used as given. LdapException yields false; any other exception reaches the caller.
        /// </summary>
        public bool BindDynamicLDAPUser(string loginUser, string loginPwd, string domain,
            bool bUseSSL, string proxyHost = ""){

            string functionName = "ADAuthenticator:BindDynamicLDAPUser";
            _domainName = domain;
            // _domainName is stored before the checks, so even a failed bind changes the domain
            // used for later cache keys and rebinds.
            if (!(loginUser.Contains("=") || loginUser.Contains("\\")))
            {
                loginUser = domain + "\\" + loginUser;
            }
            if (string.IsNullOrEmpty(loginPwd))
            {
                // A simple bind without a password is an unauthenticated bind and proves nothing about the user
                debug.DebugLvl(functionName, 1, "Empty password does not work for user [{0}]. Domain: [{1}]", loginUser, domain);
                return false;
            }
            try
            {
                // Every call replaces the field. After a successful bind, all later SearchLDAPUnix
                // calls therefore run under this login's identity.
                _dynamicLDAPConnection = new LdapConnection();
                debug.DebugLvl(functionName, 5, "Trying to connct with server {0} :{1}", _serverName, loginUser);
                _dynamicLDAPConnection.Connect(string.IsNullOrEmpty(_serverPath) ? _serverName : _serverPath, 389);
                _dynamicLDAPConnection.Bind(loginUser, loginPwd);

                LdapSearchConstraints cons = _dynamicLDAPConnection.SearchConstraints;
                // Referrals are followed on this connection from now on. The constraints object is
                // read, changed and assigned back.
                cons.ReferralFollowing = true;
                _dynamicLDAPConnection.Constraints = cons;

            }
            catch (LdapException e)
            {
                // Wrong credentials, an unreachable server and other LDAP errors all end here as
                // false. Only the log's result code tells them apart.
                debug.DebugLvl(functionName, 1, "Unable to bind to domain {0} using userName {1} with errorCode{2} , errormessage {3}", domain, loginUser, e.ResultCode, e.Message);
                return false;
            }

            // Reached only after both the connect and the bind succeeded.
            isBindsucessfull = true;
            return true;
        }

        /// <summary>
        /// Turns a dotted domain into DC components: "corp.example.com" becomes
        /// "dc=corp,dc=example,dc=com".
        /// </summary>
        private string convertDomainNameInOpenLdapFormat(string domainName)
        {
            domainName = domainName.Replace(".",",dc=");
            domainName = "dc=" + domainName;
            return domainName;
        }
        public bool AuthenticateOpenDirectoryUser(string username, string password, string domain,
            string hostname, ref DirectoryEntry entry)
        {
            return false;
        }

        /// <summary>
        /// Routes a bind by service type. ORACLE, OPEN_LDAP and JUMPCLOUD go to their own methods,
        /// and ACTIVEDIRECTORY and DYNAMIC_LDAP both go to BindDynamicLDAPUser. Values that reach
        /// the end are logged and yield false. proxyHost and bUseSSL are handed on unchanged.
        /// </summary>
        public bool Bind(string userAlias, string pwd, string domain, bool bUseSSL, string proxyHost = "", bool isJumpCloud = false,
            int serviceType = ACTIVEDIRECTORY)
        {
            string functionName = "ADAuthenticator:Bind";

            if (serviceType == JUMPCLOUD)
            {
                return BindJumpCloudUser(userAlias, pwd, domain, bUseSSL, proxyHost);
            }
            else if (serviceType == OPENDIRECTORY)
            {
               
            }
            else if (serviceType == ORACLE)
            {
                return BindOracleUser(userAlias, pwd, domain, bUseSSL, proxyHost);
            }
            else if (serviceType == OPEN_LDAP)
            {
                return BindOpenLDAPUser(userAlias, pwd, domain, bUseSSL, proxyHost);
            }
            else if (serviceType == ACTIVEDIRECTORY || serviceType == DYNAMIC_LDAP)
            {
                return BindDynamicLDAPUser(userAlias, pwd, domain, bUseSSL, proxyHost);
            }
                
            debug.DebugLvl(functionName, 1, "Unknown service type recieved ");
            
            return false;
        }

        /// <summary>
        /// Authenticates an OPENDIRECTORY user. It sets up a TPPM path when routing is allowed,
        /// splits "domain\alias", and checks the password through AuthenticateOpenDirectoryUser.
        /// When no domain was written into the alias, the user must also exist in the directory;
        /// the account LocalSystemAccount is exempt. Exceptions from the presence check are logged
        /// and rethrown.
        /// </summary>
        public bool AuthenticateUserForOpenDirectory(string userAlias, string pwd, string domain,
            string hostNameOrIp)
        {
            string functionName = "ADAuthenticator:AuthenticateUserForOpenDirectory";
            bool bDomainSpecified = false;
            debug.DebugLvl(functionName, 4, "AuthenticateUser called ");
            // With TPPM routing allowed, the server path becomes whatever address the helper
            // returns for the server.
            if (dmConf.IsTppmRoutingAllowedForADServers())
            {
                debug.DebugLvl(functionName, 4, "setting up TPPM tunnel for server: {0}", _serverName);
                _serverPath = ADConnectionHelper.checkAndSetupTppm(_serverName, "");
                debug.DebugLvl(functionName, 4, "Done attempting to set up TPPM tunnel for server: {0}", _serverName);
            }

            //build ldap://domain/dc=servername,dc=com format address
            string adServerPath = LDAPPROTOCOLPREFIX;
            // The path built here only appears in the not-present log message.
            if ((_serverName != null) && (_serverName.Length > 0))
            {
                adServerPath = adServerPath + _serverPath + "/";
            }
            string LoginUserFQ = null;
            _domainName = domain;
            // Separate the alias name from the domain name
            if (userAlias.IndexOf("\\") == -1)
            {
                // Example: alias "jdoe" with domain "CORP" gives "CORP\jdoe".
                _currentLoginFQUserName = LoginUserFQ = domain + "\\" + userAlias;
            }
            else
            {
                bDomainSpecified = true;
                _currentLoginFQUserName = LoginUserFQ = userAlias;
                // Example: alias "CORP\jdoe" keeps that full name as the login, and the alias part
                // becomes "jdoe" with the domain marked as given.
                userAlias = userAlias.Substring(userAlias.IndexOf("\\") + 1);
            }

            DirectoryEntry entry = null;
            if (!AuthenticateOpenDirectoryUser(userAlias, pwd, domain, hostNameOrIp, ref entry))
            {
                debug.DebugLvl(functionName, 1, "Unable to authenticate Open directory user [{0}] . Invalid username of password.", userAlias);
                return false;
            }

            try
            {
                if (!bDomainSpecified)
                {
                    if (!userAlias.Equals("LocalSystemAccount"))
                    {
                        if (!IsUserPresentinDIT(userAlias))
                        {
                            debug.DebugLvl(functionName, 2, "User [{0}] not present in [{1}]", userAlias, adServerPath);
                            return false;
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                debug.DebugLvl(functionName, 1, "Exception occurred. Message [{0}], inner Exception [{1}], source [{2}] stacktrace [{3}] targetsite [{4}]",
                            exc.Message, exc.InnerException, exc.Source, exc.StackTrace, exc.TargetSite);
                throw exc;
            }
            return true;

        }
        /// <summary>
        /// Authenticates for ACTIVEDIRECTORY and DYNAMIC_LDAP. It binds with the given login, keeps
        /// the login and password for later rebinds, and then sets _baseDN, either from the
        /// attribute map key "baseDN" or from the root DSE. A failed bind returns false. After a
        /// successful bind the method returns true even when no base DN is found, and _baseDN then
        /// keeps its earlier value.
        /// </summary>
        public bool AuthenticateUserForDynamicLDAPDirectory(string userAlias, string pwd, string domain,
            string hostNameOrIp)
        {
            string functionName = "ADAuthenticator:AuthenticateUserForDynamicLDAPDirectory";
            debug.DebugLvl(functionName, 4, "AuthenticateUser called ");
            // With TPPM routing allowed, the server path becomes the tunnel address that
            // BindDynamicLDAPUser connects to.
            if (dmConf.IsTppmRoutingAllowedForADServers())
            {
                debug.DebugLvl(functionName, 4, "setting up TPPM tunnel for server: {0}", _serverName);
                _serverPath = ADConnectionHelper.checkAndSetupTppm(_serverName, "");
                debug.DebugLvl(functionName, 4, "Done setting up TPPM tunnel for server: {0}", _serverName);
            }


            bool serchSuccessful = false;
            try
            {
                StackTrace st = new StackTrace();
                serchSuccessful = BindDynamicLDAPUser(userAlias, pwd, domain, false, "");
                if (serchSuccessful)
                {
                    // The credentials are kept only after a successful bind, so SearchLDAPUnix
                    // always rebinds with a pair that worked at least once.
                    _serviceUser = userAlias;
                    _serviceUserPwd = pwd;
                }
                else
                {
                    return false;
                }
                // CustomizeAttribute returns its argument unchanged when nothing is mapped, so a
                // different result means the map supplies the search base.
                if (CustomizeAttribute("baseDN") != "baseDN")
                {
                    _baseDN = CustomizeAttribute("baseDN");
                    return serchSuccessful;
                }
                else
                {
                    // Both naming context names pass through the map, so a server that names them
                    // differently can still be read.
                    String[] requiredAttributes = new String[]{ CustomizeAttribute(NAMINGCONTEXT),
                    CustomizeAttribute(DEFAULTNAMINGCONTEXT)};
                    String searchFilter = "(&(" + CustomizeAttribute(OBJECTCLASS) +
                        "=*))";
                    debug.DebugLvl(functionName, 2, "Searching for Base DN with filter {0}", searchFilter);
                    // An empty base with SCOPE_BASE reads the root DSE. Its naming context
                    // attribute, as mapped, gives the default search base.
                    LdapSearchResults allResults = _dynamicLDAPConnection.Search("", LdapConnection.SCOPE_BASE, searchFilter, requiredAttributes, false);

                    if (allResults != null)
                    {
                        // If next() throws, this placeholder entry has no attributes, so the loop
                        // below finds nothing and _baseDN stays unchanged.
                        LdapEntry nextEntry = new LdapEntry();
                        try
                        {
                            nextEntry = allResults.next();
                        }
                        catch (LdapException e)
                        {
                            debug.DebugLvl(functionName, 1, "Exception in reteriving base DN {1} :{2}, {3} , Count {4}",
                            e.LdapErrorMessage, e.InnerException, e.StackTrace, allResults.Count);
                        }

                        // Only the attribute named like the mapped default naming context is
                        // taken; namingContexts is requested but not stored.
                        IEnumerator aSetReferrals = nextEntry.getAttributeSet().GetEnumerator();
                        while (aSetReferrals.MoveNext())
                        {
                            LdapAttribute refAttribute = (LdapAttribute)aSetReferrals.Current;
                            if (CustomizeAttribute(DEFAULTNAMINGCONTEXT) == refAttribute.Name)
                            {
                                _baseDN = refAttribute.StringValue;
                                debug.DebugLvl(functionName, 2, "Base DN found  {0}", _baseDN);
                            }
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                debug.DebugLvl(functionName, 1, "Exception occurred. Message [{0}], inner Exception [{1}], source [{2}] stacktrace [{3}] targetsite [{4}]",
                            exc.Message, exc.InnerException, exc.Source, exc.StackTrace, exc.TargetSite);
                throw exc;
            }
            return serchSuccessful;
        }
        /// <summary>
        /// Entry point by service type, with 0 treated as ACTIVEDIRECTORY. ACTIVEDIRECTORY and
        /// DYNAMIC_LDAP use the Novell path with base DN discovery, and OPENDIRECTORY uses its own
        /// method. JUMPCLOUD, ORACLE and any other value go to the bool overload, which passes
        /// ACTIVEDIRECTORY to Bind and so ends in BindDynamicLDAPUser without the base DN search.
        /// _serviceType keeps the caller's value either way.
        /// </summary>
        public bool AuthenticateUser(string userAlias, string pwd, string domain,
           bool bUseSSL, int serviceType, string hostnameOrIp = "")
        {
           
            // Set only for JUMPCLOUD. It decides whether the proxy lookup in
            // AuthenitcateConsideringTPPM uses the organisation id.
            bool _isJumpCloud = false;
            // 0 is the callers' default and means Active Directory, as on Windows.
            _serviceType = serviceType == 0 ? ACTIVEDIRECTORY : serviceType;

            switch (_serviceType)
            {
                case DYNAMIC_LDAP:
                case ACTIVEDIRECTORY:
                    return AuthenticateUserForDynamicLDAPDirectory(userAlias, pwd, domain, "");
                case OPENDIRECTORY:
                    return AuthenticateUserForOpenDirectory(userAlias, pwd, domain, hostnameOrIp);
                case JUMPCLOUD:
                    {
                        _isJumpCloud = true;
                        break;
                    }
                case ORACLE:
                    {
                        break;
                    }
            }
            // hostnameOrIp is not passed on here, and proxies are handled inside the bool
            // overload.
            return AuthenticateUser(userAlias, pwd, domain, bUseSSL, _isJumpCloud);
        }

        public bool BindForAd(string userAlias, string pwd, string domain, bool bUseSSL, string proxyHost = "", bool isJumpCloud = false)
        {
            string functionName = "ADAuthenticator:BindForAd";
            bool bDomainSpecified = false;
            // _orgId keeps the configured name before JUMPCLOUD replaces _serverName.
            // AuthenitcateConsideringTPPM also reads it for the proxy lookup.
            _orgId = _serverName;
            if (_serviceType == JUMPCLOUD)
            {
                _serverName = "ldap.jumpcloud.com";
            }

            // The path starts as the server name and is replaced by the TPPM address when a proxy
            // is given.
            _serverPath = _serverName;
   
            if (!string.IsNullOrWhiteSpace(proxyHost))
            {
                debug.DebugLvl(functionName, 4, "Attempting TPPM tunnel setup for server: {0} with proxy [{1}]", _serverName, proxyHost);
                bool? isSetupSuccess;
                _serverPath = ADConnectionHelper.checkAndSetupTppm(_serverName, proxyHost, out isSetupSuccess, _serviceType, bUseSSL);
                // A null isSetupSuccess means the helper skipped setup. The message only feeds the
                // log.
                string message = isSetupSuccess.HasValue ? (isSetupSuccess.Value ? "Succeeded" : "Failed") : "Skipped";
                debug.DebugLvl(functionName, 4, "{0} setting up TPPM tunnel for server: {1} with proxy [{2}]", message, _serverName, proxyHost);
            }

            //build ldap://domain/dc=servername,dc=com format address
            string adServerPath = LDAPPROTOCOLPREFIX;
            if ((_serverName != null) && (_serverName.Length > 0))
            {
                adServerPath = adServerPath + _serverPath + "/";
            }
            string LoginUserFQ = null;
            _domainName = domain;

            // Separate the alias name from the domain name
            if (userAlias.IndexOf("\\") == -1)
            {
                // A bare alias is qualified with the domain, as in the other bind methods: "jdoe"
                // in "CORP" becomes "CORP\jdoe".
                _currentLoginFQUserName = LoginUserFQ = domain + "\\" + userAlias;
            }
            else
            {
                bDomainSpecified = true;
                _currentLoginFQUserName = LoginUserFQ = userAlias;
                userAlias = userAlias.Substring(userAlias.IndexOf("\\") + 1);
            }

            // JUMPCLOUD logins are a fixed DN. Organisation "abc" and alias "jdoe" give
            // "uid=jdoe,ou=Users,o=abc,dc=jumpcloud,dc=com".
            if (_serviceType == JUMPCLOUD)
            {
                _currentLoginFQUserName = LoginUserFQ = "uid=" + userAlias +
                    ",ou=Users,o=" + _orgId + ",dc=jumpcloud,dc=com";
            }
            else if (_serviceType == ORACLE || _serviceType == OPEN_LDAP)
            {
                // ORACLE and OPEN_LDAP read their naming attribute from the registry, with uid as
                // the fallback for an empty value. These directories bind with the bare alias.
                string _propertyName = "sLDAPNamingAttribute";
                _namingAttribute = RegistryUtils.readRegistry(dmConf.getFocus(), "CommServe", _propertyName);
                if (String.Empty == _namingAttribute)
                {
                    _namingAttribute = JC_UID;
                }
                string _guidPropertyName = "sLDAPGUIDAttribute";
                // The GUID attribute comes from the registry as well. An empty value falls back to
                // nsuniqueid for ORACLE and entryUUID for OPEN_LDAP.
                _guidAttribute = RegistryUtils.readRegistry(dmConf.getFocus(), "CommServe", _guidPropertyName);
                if (String.Empty == _guidAttribute)
                {
                    if (_serviceType == ORACLE)
                    {
                        _guidAttribute = ORACLE_NSUNIQUEID;
                    }
                    else
                    {
                        _guidAttribute = ENTRYUUID;
                    }
                }
                _currentLoginFQUserName = LoginUserFQ = userAlias;
            }

            DirectoryEntry entry = null;
            // The first bind targets the root DSE so that the naming context can be read before
            // the actual directory path is known.
            string path = adServerPath + "rootDSE";
            debug.DebugLvl(functionName, 2, "Ad server path [{0}], username [{1}]", path, LoginUserFQ);
            // Only null is rejected here. An empty password continues to the bind, and its outcome
            // is left to the server and the catch below.
            if (pwd == null)
            {
                debug.Error(functionName, "Password input missing for user [{0}]. Domain: [{1}]", userAlias, domain);
                throw new Exception(String.Format("Cannot authenticate user [{0}] of domain [{1}] when no password is available.", userAlias, domain));
            }

            // SSL uses SecureSocketsLayer. JUMPCLOUD and ORACLE bind with
            // AuthenticationTypes.None, a simple bind. OPEN_LDAP uses None on the server root,
            // without rootDSE and without the trailing slash. Every other type uses the
            // DirectoryEntry default authentication.
            if (bUseSSL)
            {
                entry = new
                    DirectoryEntry(path, LoginUserFQ, pwd, AuthenticationTypes.SecureSocketsLayer);
            }
            else if (_serviceType == JUMPCLOUD || _serviceType == ORACLE)
            {
                entry = new 
                    DirectoryEntry(path, LoginUserFQ, pwd, AuthenticationTypes.None);
            }
            else if (_serviceType == OPEN_LDAP)
            {
                string _adServerPath = adServerPath;
                if (_adServerPath.EndsWith("/"))
                {
                    _adServerPath = _adServerPath.TrimEnd('/');
                }
                entry = new DirectoryEntry(_adServerPath, LoginUserFQ, pwd, AuthenticationTypes.None);
            }
            else
            {
                entry = new 
                    DirectoryEntry(path, LoginUserFQ, pwd);
            }

            // Holds the naming context once found. The catch message uses it, so it stays null if
            // the failure comes before the context is known.
            string test = null;
            // try to authenticate
            try
            {
                // Reading NativeObject makes DirectoryEntry actually bind. Bad credentials throw
                // here and are handled by the outer catch.
                object nativeObject = entry.NativeObject;

                try
                {
                    // The naming context comes from a fixed JumpCloud DN, the ORACLE root
                    // namingContexts, a preset _baseDN or a base-scope search for OPEN_LDAP, or
                    // defaultNamingContext otherwise. Indexing [0] on an absent property throws,
                    // and the inner catch turns that into an ApplicationException naming the
                    // context and login.
                    if (_serviceType == JUMPCLOUD)
                    {
                        test = "ou=Users,o=" + _orgId + ",dc=jumpcloud,dc=com";
                    }
                    else if (_serviceType == ORACLE)
                    {
                        test = entry.Properties[NAMINGCONTEXT][0] as String;
                    }
                    else if (_serviceType == OPEN_LDAP)
                    {
                        if (!string.IsNullOrEmpty(_baseDN))
                        {
                            test = _baseDN;
                        }
                        else
                        {
                            // Base-scope search on the server root for namingContexts. Any failure
                            // here returns false rather than throwing, unlike the other directory
                            // types.
                            DirectorySearcher mySearch = new DirectorySearcher(entry);
                            mySearch.SearchScope = System.DirectoryServices.SearchScope.Base;
                            mySearch.PropertiesToLoad.Clear();
                            mySearch.PropertiesToLoad.Add(NAMINGCONTEXT);
                            try
                            {
                                SearchResult rootResult = mySearch.FindOne();

                                test = rootResult.Properties[NAMINGCONTEXT][0].ToString();
                                debug.DebugLvl(functionName, 1, "Getting naming context: {0}", rootResult.Properties[NAMINGCONTEXT][0].ToString());
                            }
                            catch (System.Exception exc)
                            {
                                debug.DebugLvl(functionName, 1, "Querying open directory failed .Invalid login exception[{0}]", exc.InnerException);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        test = entry.Properties[DEFAULTNAMINGCONTEXT][0] as String;
                    }

                    if (bUseSSL)
                    {
                        entry = new
                            DirectoryEntry(adServerPath + test, LoginUserFQ, pwd, AuthenticationTypes.SecureSocketsLayer);
                    }
                    else if (_serviceType == JUMPCLOUD || _serviceType == ORACLE || _serviceType == OPEN_LDAP)
                    {
                        entry = new
                            DirectoryEntry(adServerPath + test, LoginUserFQ, pwd, AuthenticationTypes.None);
                    }
                    else
                    {
                        entry = new 
                            DirectoryEntry(adServerPath + test, LoginUserFQ, pwd);
                    }

                    // Forces the second bind. A failure is wrapped by the inner catch with the
                    // context and login in the message.
                    nativeObject = entry.NativeObject;
                }
                catch (System.Exception exc)
                {
                    debug.DebugLvl(functionName, 1, "Unable to bind to domain {0} using userName {1}", test, LoginUserFQ);
                    throw new System.ApplicationException(String.Format("Unable to bind to domain {0} using userName {1}", test, LoginUserFQ), exc);
                }
                // The naming context is recorded only after both binds succeeded.
                _defaultNamingContext = test;
                // For JUMPCLOUD and ORACLE the dummy group DN is the naming context itself.
                // Otherwise it is the parenthesised "(cn=Users,<context>)" text.
                if (_serviceType == JUMPCLOUD || _serviceType == ORACLE)
                {
                    _dummyUserGroupDN = _defaultNamingContext;
                }
                else
                {
                    _dummyUserGroupDN = String.Format("({0}={1},{2})", CN, DUMMYUSERGROUP, _defaultNamingContext);
                }

                // The presence check runs only when the alias had no domain part and the directory
                // is neither ORACLE nor OPEN_LDAP. A user that is not found returns false rather
                // than throwing.
                if (!bDomainSpecified)
                {
                    if (_serviceType != ORACLE && _serviceType != OPEN_LDAP)
                    {
                        if (!IsUserPresentinDIT(userAlias))
                        {
                            debug.DebugLvl(functionName, 2, "User [{0}] not present in [{1}]", userAlias, adServerPath);
                            return false;
                        }
                    }
                }
            }
            catch (System.Exception excBind)
            {
                debug.DebugLvl(functionName, 1, "Exception occurred. Message [{0}], inner Exception [{1}], source [{2}] stacktrace [{3}] targetsite [{4}]",
                    excBind.Message, excBind.InnerException, excBind.Source, excBind.StackTrace, excBind.TargetSite);
                // Both branches only log; the original exception is rethrown either way.
                if (string.IsNullOrEmpty(pwd))
                {
                    debug.DebugLvl(functionName, 1, "Empty password does not work for user [{0}]. Domain: [{1}]", userAlias, domain);
                }
                else
                {
                    debug.DebugLvl(functionName, 1, "User {0} of domain {1} has bad password attempt.", userAlias, domain);
                }
                throw excBind;
            }
            return true;
        }

        // return true if user can be authenticated
        public bool AuthenticateUser(String userAlias, String pwd, String domain, bool bUseSSL, bool isJumpCloud = false)
        {
            // Always passes ACTIVEDIRECTORY, so whatever _serviceType holds, the bind itself goes
            // through BindDynamicLDAPUser. isJumpCloud only changes which name is used for the
            // proxy lookup.
            return AuthenitcateConsideringTPPM(userAlias, pwd, domain, bUseSSL, isJumpCloud,ACTIVEDIRECTORY);
        }

        /// <summary>
        /// Each of these wrappers fixes the service type and whether the organisation id is used
        /// for the proxy lookup, then shares the proxy handling.
        /// </summary>
        public bool AuthenticateJumpCloudUser(string loginUser, string loginPwd, string domain, bool bUseSSL)
        {
            return AuthenitcateConsideringTPPM(loginUser, loginPwd, domain, bUseSSL, true, JUMPCLOUD);
        }
        public bool AuthenticateOracleUser(string loginUser, string loginPwd, string domain, bool bUseSSL)
        {
            return AuthenitcateConsideringTPPM(loginUser, loginPwd, domain, bUseSSL, false, ORACLE);
        }
        public bool AuthenticateOpenLDAPUser(string loginUser, string loginPwd, string domain, bool bUseSSL)
        {
            return AuthenitcateConsideringTPPM(loginUser, loginPwd, domain, bUseSSL, false, OPEN_LDAP);
        }
        /// <summary>
        /// Tries a bind either directly or through configured proxies. With routing disabled, or
        /// with no proxy listed, one direct Bind decides and its exceptions reach the caller.
        /// Otherwise the comma-separated list is tried in order: "p1, p2" tries "p1" and then "p2".
        /// The first true result wins. A false result or an exception from one proxy just moves on
        /// to the next, and when all of them fail the result is false.
        /// </summary>
        public bool AuthenitcateConsideringTPPM(String userAlias, String pwd, String domain, bool bUseSSL, bool isJumpCloud = false,
            int serviceType = ACTIVEDIRECTORY)
        {
            string functionName = "ADAuthenticator:AuthenitcateConsideringTPPM";
            string proxyHost = string.Empty;
            if (dmConf.IsTppmRoutingAllowedForADServers())
            {
                // JUMPCLOUD looks up proxies by organisation id once BindForAd has stored it;
                // everything else uses the server name.
                proxyHost = ADConnectionHelper.getProxyList((isJumpCloud && _orgId != null) ? _orgId : ServerName);
                if (string.IsNullOrWhiteSpace(proxyHost))
                {
                    debug.DebugLvl(functionName, 4, "No proxy found for domain [{0}]", ServerName);
                    return Bind(userAlias, pwd, domain, bUseSSL, "", isJumpCloud, serviceType);
                }
                //Get a proxy list sorted in the proper order and then try them one by one
                string[] proxyList = proxyHost.Split(',');
                // Entries are trimmed in place, so spaces after the commas in the configured list
                // do not reach Bind.
                for (int i = 0; i < proxyList.Length; i++)
                {
                    proxyList[i] = proxyList[i].Trim();

                    try
                    {
                        debug.DebugLvl(functionName, 4, "Trying to reach domain [{0}] through proxy [{1}]", ServerName, proxyList[i]);
                        // The trimmed proxy is passed to Bind as proxyHost along with the same
                        // credentials and service type.
                        if (Bind(userAlias, pwd, domain, bUseSSL, proxyList[i], isJumpCloud , serviceType))
                        {
                            debug.DebugLvl(functionName, 4, "Connection established to AD through proxy [{0}]", proxyList[i]);
                            return true;
                        }
                    }
                    catch (System.Exception)
                    {
                        // The exception is logged without its message, and the loop goes on to the
                        // next proxy.
                        debug.DebugLvl(functionName, 1, "Unable to bind to domain {0} using proxyHost {1}. " +
                        "This might be because proxy client cannot access Domain , we need to try other proxies if configured", domain, proxyList[i]);
                    }
                }
                //none of our proxies worked
                debug.DebugLvl(functionName, 4, "Cannot authenitcate user to Domain through any of the proxy");
                // Reached only when every listed proxy returned false or threw.
                return false;
            }
            else
            {
                debug.DebugLvl(functionName, 4, "No tppm routing allowed for domain [{0}]", ServerName);
                return Bind(userAlias, pwd, domain, bUseSSL, "", isJumpCloud, serviceType);
            }
        }
     
        /// <summary>
        /// Disconnects and drops the connection once. Later SearchLDAPUnix calls then have no
        /// connection to search with. SuppressFinalize runs on every call.
        /// </summary>
        public void Dispose()
        {
            if (_disposed == false)
            {

                if (_dynamicLDAPConnection != null)
                {
                    _dynamicLDAPConnection.Disconnect();
                    isBindsucessfull = false;
                    _dynamicLDAPConnection = null;
                }
                _disposed = true;
            }
            // Runs whether or not cleanup ran on this call.
            System.GC.SuppressFinalize(this);
        }

        //To check if the user is present in DIT
        public bool IsUserPresentinDIT(string userName)
        {
            // Returns true when GetObjectADInfoWrapper returns any attributes for the name. The
            // lookup logs and swallows directory errors, so an unreachable server also reads as
            // "not present".
            string functionName = "ADAuthenticator:IsUserPresentinDIT";
            Dictionary<string, string> objectInfo = new Dictionary<string, string>();
            // get the object GUID
            GetObjectADInfoWrapper(userName, ref objectInfo);
            // A cached empty result also lands here, so a name that was once not found keeps
            // failing this check while that cache entry lasts.
            if (objectInfo == null || objectInfo.Count == 0)
            {
                debug.DebugLvl(functionName, 2, "No user found with account name [{0}]", userName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resolves the group's DN, loads its members, and joins the non-empty GUIDs with ';', so
        /// ["a", "", "b"] gives "a;b". With onlyUsers set, only user and person members are kept.
        /// An unknown group yields Guid.Empty's text. The member rows include the group's own
        /// entry, so without onlyUsers the group's GUID is part of the list.
        /// </summary>
        public string GetMemberGUIDs(string groupSAMName, bool onlyUsers = false)
        {
            string functionName = "ADAuthenticator:GetMemberGUIDs";
            // The group is located by its name through the same object lookup and cache as users.
            String groupDN = GetObjectDN(groupSAMName);
            if (groupDN == null || groupDN.Length == 0)
            {
                debug.DebugLvl(functionName, 1, "No group DN for account name [{0}]. Returning null", groupSAMName);
                return Guid.Empty.ToString();
            }
            // Refills _groupMemberDNs, _groupMemberGUIDs and _groupMemberSIDs as a side effect;
            // the loop below reads the GUID list.
            GetMemberDNswithCacheLookup(groupDN, onlyUsers);

            debug.DebugLvl(functionName, 4, "Total Members in [{0}]: [{1}]", groupDN, _groupMemberDNs.Count);

            string semicolonDelimitedGUIDs = "";

            bool isFirst = true;
            // GUIDs are empty for rows the lookup could not fill, and those rows are left out.
            foreach (string guid in _groupMemberGUIDs)
            {
                if (guid != string.Empty)
                {
                    if (!isFirst)
                    {
                        semicolonDelimitedGUIDs += ';';
                    }
                    isFirst = false;
                    semicolonDelimitedGUIDs += guid;
                }
            }
            debug.DebugLvl(functionName, 4, "Member GUIDs [{0}]", semicolonDelimitedGUIDs);
            return semicolonDelimitedGUIDs;
        }

        /// <summary>
        /// Returns the distinguished name from the object info of a name, or null when nothing is
        /// found.
        /// </summary>
        private string GetObjectDN(string objectSamName)
        {
            string functionName = "ADAuthenticator:GetObjectDN";
            Dictionary<string, string> objectInfo = new Dictionary<string, string>();
            debug.DebugLvl(functionName, 2, "Getting DN for user [{0}", objectSamName);
            GetObjectADInfoWrapper(objectSamName, ref objectInfo);
            if (objectInfo == null || objectInfo.Count == 0)
            {
                debug.DebugLvl(functionName, 2, "No user found with this account name [{0}]", objectSamName);
                return null;
            }
            // The DN is the first key added for a found entry, so a non-empty dictionary has it.
            string userDN = objectInfo[DISTINGUISHEDNAME];
            debug.DebugLvl(functionName, 4, "user [{0}] DN [{1}]", objectSamName, userDN);
            return userDN;
        }
        /// <summary>
        /// Both this and GetGroupCommonNames fill the shared group lists via
        /// GetGroupDNswithCacheLookup and return the field list itself, not a copy.
        /// </summary>
        private List<String> GetGroupNames(string userDN)
        {
            debug.DebugLvl("GetGroupNames:GetGroupDNswithCacheLookup", 5,
                    "Getting user group with for user {0}, {1}", userDN, userDN);
            GetGroupDNswithCacheLookup(userDN);
            return _groupNames;
        }
        private List<String> GetGroupCommonNames(string userDN)
        {
            debug.DebugLvl("GetGroupCommonNames:GetGroupDNswithCacheLookup", 5,
                    "Getting user group with for user {0}, {1}", userDN, userDN);
            GetGroupDNswithCacheLookup(userDN);
            return _groupCommonNames;
        }

        /***@param 
         * The baseDN that has the form of  DC = a, DC = b, DC=c, DC= d
         * You can notice from the format that the we are replacing the domain and subdomain to 
         * form a meaningfull Host name for each device.
         * */
        private String getHostNameFromBaseDN(String baseDN)
        {
            // Example: "DC=corp,DC=example,DC=com" appends "corp." and "example." while a comma
            // follows each value, leaves "com" as the remainder, and returns "corp.example.com".
            // Only the upper-case "DC=" is recognised, and a base without it returns an empty
            // string.
            StringBuilder hostName = new StringBuilder();
            String partOfHostName = "";
            // Each pass cuts the string after the next "DC=". When no comma follows, the value is
            // left in partOfHostName and is appended after the loop.
            while (baseDN.IndexOf("DC=") != -1)
            {
                partOfHostName = baseDN.Substring(baseDN.IndexOf("DC=") + 3);
                if (partOfHostName.IndexOf(",") != -1)
                {
                    hostName.Append(partOfHostName.Substring(0, partOfHostName.IndexOf(",")));
                    hostName.Append(".");
                }
                baseDN = partOfHostName;
            }
            hostName.Append(partOfHostName);
            return hostName.ToString();
        }

        /// <summary>
        /// Returns each group's common name, prefixed with a host name when the group's DC
        /// components differ from the user's. Example: user "CN=Ann,OU=U,DC=corp,DC=com" and group
        /// "CN=Sales,OU=G,DC=other,DC=com" give "other.com\Sales", while a group under
        /// DC=corp,DC=com gives plain "Sales". The user DN and every group DN must contain an
        /// upper-case "DC=", and every group DN must contain a comma; otherwise Substring throws,
        /// and a null user DN throws as well.
        /// </summary>
        private List<String> GetGroupCommonNamesWithHostname(string userDN)
        {
            debug.DebugLvl("GetGroupCommonNamesWithHostname:GetGroupDNswithCacheLookup", 5,
                    "Getting user group with for user {0}, {1}", userDN, userDN);
            GetGroupDNswithCacheLookup(userDN);
            // The domain part starts at the first upper-case "DC=", so
            // "CN=Ann,OU=U,DC=corp,DC=com" yields "DC=corp,DC=com".
            String userBaseDN = userDN.Substring(userDN.IndexOf("DC="));
            List<String> output = new List<String>();
            StringBuilder hostNamePrefix = new StringBuilder();
            for (int i = 0; i < _groupDNs.Count; i++)
            {
                hostNamePrefix.Clear();
                String groupAbsoluteDN = _groupDNs[i];
                String groupBaseDN = groupAbsoluteDN.Substring(groupAbsoluteDN.IndexOf("DC="));
                // The first RDN minus its three-character prefix is the common name, so
                // "CN=Sales,..." gives "Sales".
                String groupCommonName = groupAbsoluteDN.Substring(0, groupAbsoluteDN.IndexOf(",")).Substring(3);
                // Exact, case-sensitive comparison: a group base differing only in letter case
                // from the user's gets a host prefix.
                if (!userBaseDN.Equals(groupBaseDN))
                {
                    hostNamePrefix.Append(getHostNameFromBaseDN(groupBaseDN));
                    hostNamePrefix.Append("\\");
                    hostNamePrefix.Append(groupCommonName);
                    groupCommonName = hostNamePrefix.ToString();
                }
                output.Add(groupCommonName);
            }
            return output;
        }
        /// <summary>
        /// Returns the shared _groupObjects list, which is rebuilt in place on each lookup.
        /// </summary>
        private List<ADObject> GetGroupObjects(string userDN)
        {
            debug.DebugLvl("GetGroupObjects:GetGroupDNswithCacheLookup", 5,
                    "Getting user group with for user {0}, {1}", userDN, userDN);
            GetGroupDNswithCacheLookup(userDN);
            return _groupObjects;
        }

        /// <summary>
        /// Builds the escaped byte form of a SID, as used in LDAP filters on binary attributes.
        /// "S-1-1-0" becomes the twelve bytes "\01\01\00\00\00\00\00\01\00\00\00\00", written in
        /// upper-case hex.
        /// </summary>
        private void ConvertStringSIDToBinarySIDStr(ref String strStringSID, ref String strBinarySIDStr)
        {
            SecurityIdentifier sid = new SecurityIdentifier(strStringSID);
            byte[] byteArray = new byte[sid.BinaryLength];
            sid.GetBinaryForm(byteArray, 0);
            StringBuilder strBinary = new StringBuilder();
            for (int i = 0; i < sid.BinaryLength; i++)
            {
                strBinary.AppendFormat("\\{0}", byteArray[i].ToString("X2"));
            }
            strBinarySIDStr = strBinary.ToString();
        }

        private void GetPrimaryGroupDNFromGID(DirectorySearcher search, int strPrimaryGroupSID, ref String strPrimaryGroupDN, ref String groupName)
        {
            string functionName = "ADAuthenticator:GetPrimaryGroupDN";
            strPrimaryGroupDN = "";

            debug.DebugLvl(functionName, 5, "Searching root [{0}] for group Object gidnumber [{1}] .", search.SearchRoot.Name, strPrimaryGroupSID);
            // Example filter for gid 500: "(&(objectClass=posixGroup)(gidNumber=500))".
            search.Filter = String.Format("(&({0}={1})({2}={3}))", OBJECTCLASS, POSIXGROUP, GID_NUMBER, strPrimaryGroupSID);
            debug.DebugLvl(functionName, 2, "Firing the LDAP query [{0}]", search.Filter);
            search.PropertiesToLoad.Add(CN);
            using (SearchResultCollection result = search.FindAll())
            {
                if (result != null)
                {
                    strPrimaryGroupDN = result[0].Path;
                    // remove LDAP://
                    int n = strPrimaryGroupDN.IndexOf('/', 7);
                    // A path with no '/' after the host, or nothing after it, is kept whole.
                    if ((n >= 0) && (strPrimaryGroupDN.Length > n + 1))
                    {
                        strPrimaryGroupDN = strPrimaryGroupDN.Substring(n + 1);
                    }
                    ResultPropertyValueCollection cnPC = result[0].Properties[CN];
                    if (cnPC != null && cnPC.Count > 0)
                    {
                        groupName = (string)cnPC[0];
                    }
                    debug.DebugLvl(functionName, 5, "Primary group DN found [{0}]", strPrimaryGroupDN);
                    return;
                }
                else
                {
                    debug.DebugLvl(functionName, 1, @"Could not retrieve group object for gid number [{0}]", strPrimaryGroupSID);
                    throw new System.ApplicationException(String.Format(@"Could not retrieve group object for Object Sid [{0}]", strPrimaryGroupSID));
                }
            }
        }

        /// <summary>
        /// Searches below _baseDN for the object whose objectSid equals the escaped binary SID and
        /// takes the first entry returned. It reads that entry's DN and, when present, the
        /// attribute mapped for cn as the name. Referral exceptions for an entry are logged and the
        /// loop moves on. If nothing matches, the DN stays empty and the name unchanged.
        /// </summary>
        private void GetPrimaryGroupDN(string strPrimaryGroupSID, ref String strPrimaryGroupDN, ref String strPrimaryGroupName)
        {
            string functionName = "ADAuthenticator:GetPrimaryGroupDN";
            strPrimaryGroupDN = "";

            debug.DebugLvl(functionName, 5, @"Searching for group Object Sid [{0}]. Referral chasing is off", strPrimaryGroupSID);

            // Example: "(objectSid=\01\05\00...)". The SID arrives already escaped, so it is
            // placed in the filter as is.
            string groupFilter = String.Format("({0}={1})", OBJECTSID, strPrimaryGroupSID);
            debug.DebugLvl(functionName, 2, "Firing the LDAP query [{0}]", groupFilter);

            LdapSearchResults results = SearchLDAPUnix(
                        groupFilter,
                        (string[])null);

            // Each entry is read in its own try, so a referral on one entry does not end the
            // search.
            while (results.hasMore())
            {
                try
                {
                    LdapEntry nextEntry = results.next();
                    if (null != nextEntry)
                    {
                        strPrimaryGroupDN = nextEntry.DN;
                        debug.DebugLvl(functionName, 5, @"Primary group DN found [{0}]", strPrimaryGroupDN);
                    }
                    else
                    {
                        debug.DebugLvl(functionName, 1, @"Could not retrieve group object for Object Sid [{0}]", strPrimaryGroupSID);
                    }
                    // The first entry with a DN ends the loop after its name is read.
                    if (strPrimaryGroupDN != "")
                    {
                        IEnumerator aSetReferrals = nextEntry.getAttributeSet().GetEnumerator();
                        while (aSetReferrals.MoveNext())
                        {
                            LdapAttribute refAttribute = (LdapAttribute)aSetReferrals.Current;
                            if (CustomizeAttribute(CN) == refAttribute.Name)
                            {
                                strPrimaryGroupName = refAttribute.StringValue;
                                break;
                            }
                        }
                        break;
                    }
                }
                catch (LdapReferralException nameEx)
                {
                    debug.DebugLvl(functionName, 1, @"Could not retrieve group object for Object Sid  [{0}] with exception [{1}]", strPrimaryGroupSID, nameEx.GetBaseException().Message);
                    debug.DebugLvl(functionName, 1, "Stack trace \n {0}", nameEx.StackTrace);
                }
            }
        }

        /// <summary>
        /// Converts through ConvertSidToStringSid and turns a null result into a Win32Exception.
        /// </summary>
        private void GetTextualSID(byte[] bytesSID, ref string strSID)
        {
            string functionName = "ADAuthenticator:GetTextualSID";
            debug.DebugLvl(functionName, 2, "Retrieving data using SecIdentifier");

            strSID = ConvertSidToStringSid(bytesSID);

            if (strSID == null)
            {
                debug.DebugLvl(functionName, 1, "Failed to convert Sid to String Sid");
                throw new Win32Exception();
            }
        }

        /// <summary>
        /// Derives the primary group's SID from the user's. All bytes but the last four (the user's
        /// relative id) are copied, and primaryGroupID is appended little-endian as lower-case
        /// escaped hex. The escaped string both filters the search and keys the cache in
        /// GetPrimaryGroupDN2.
        /// </summary>
        private void RetrievePrimaryGroupDN(int primaryGroupID, byte[] bytesSID, ref String strPrimaryGroupDN, ref String strPrimaryGroupName)
        {
            string functionName = "ADAuthenticator:RetrievePrimaryGroupDN";
            StringBuilder binarySidBuilder = new StringBuilder();

            // get the domain SID
            for (uint i = 0; (i < (bytesSID.Length - 4)); i++)
            {
                binarySidBuilder.AppendFormat("\\{0:x2}", bytesSID[i]);
            }

            // Example: primaryGroupID 1105 (0x451) appends "\51\04\00\00", taking the low byte
            // first and shifting right eight bits each round.
            for (uint i = 0; i < 4; i++)
            {
                binarySidBuilder.AppendFormat("\\{0:x2}", primaryGroupID & 0xFF);
                primaryGroupID >>= 8;
            }

            String strPrimaryGroupSID = binarySidBuilder.ToString();
            debug.DebugLvl(functionName, 5, "Primary Group SID generated : [{0}] ", strPrimaryGroupSID);

            // Retrieving the primary group DN is a time consuming activity, so maintain a cache of the primary group DN
            GetPrimaryGroupDN2(strPrimaryGroupSID, ref strPrimaryGroupDN, ref strPrimaryGroupName);
        }

        /// <summary>
        /// Walks a hierarchy level by level from one DN, following whatever link attributes
        /// propertiesToLoad requests (member for member trees). The start object's row and every
        /// visited object's row go into masterTable, and each generation's DNs are appended to
        /// totalGroupInformationTable. A generation's outputs become the next generation only if
        /// they were not seen before, so the loop stops when a level brings nothing new, which also
        /// ends cycles.
        /// </summary>
        private void GetHierarcyDNs(String objectDN, List<String> propertiesToLoad,
         ref List<string> totalGroupInformationTable, ref DataTable masterTable)
        {
            string functionName = "ADAuthenticator:GetHierarcyDNs";
            // A null DN is rejected before any searcher is created.
            if (objectDN == null)
            {
                debug.DebugLvl(functionName, 1, "user DN is null");
                throw new System.ApplicationException(
                        String.Format("Invalid argument [{0}]",
                         string.Format("User Distinguished Name is null")));
            }
            debug.DebugLvl(functionName, 5, "Searching root [{0}] for User/group[{1}]. Referral chasing is off", BaseDN, objectDN);
            // The DirectorySearcher sits on a default DirectoryEntry. GetPropertiesInNextLevel
            // trims its root path and, with referral chasing, points it at each DN.
            using (DirectorySearcher search = new
                DirectorySearcher(new DirectoryEntry()))
            {
                List<String> listOfCurrentGen = new List<string>();
                HashSet<String> outList = new HashSet<string>();
                List<string> intermediateOutput = new List<string>();

                // The start object forms the first generation. Its row is stored like every other,
                // and its links form the second generation.
                listOfCurrentGen.Add(objectDN);
                object dataStructure = masterTable;
                GetPropertiesInNextLevel(search, DISTINGUISHEDNAME, propertiesToLoad,
                    ref outList, listOfCurrentGen, ref dataStructure);
                //Start of the second Generation
                listOfCurrentGen.Clear();
                // outList is a set, so a DN linked from several objects enters a generation once.
                listOfCurrentGen.AddRange(outList);
                do
                {
                    outList.Clear();
                    // The generation is recorded as seen before its outputs are compared, so an
                    // object linking back to itself adds nothing new.
                    totalGroupInformationTable.AddRange(listOfCurrentGen);
                    dataStructure = masterTable;
                    GetPropertiesInNextLevel(search, DISTINGUISHEDNAME, propertiesToLoad,
                        ref outList, listOfCurrentGen, ref dataStructure);

                    intermediateOutput.Clear();
                    intermediateOutput.AddRange(outList);
                    intermediateOutput.Sort();
                    // Both lists are sorted with the default string comparer, so this merge walk
                    // drops already-seen DNs in one pass. Example: seen [A, C] and found [B, C,
                    // D]. A < B advances the seen list, C > B keeps B, C == C advances both, and D
                    // is left over, so the next generation is [B, D].
                    totalGroupInformationTable.Sort();
                    IEnumerator<String> groupInfoEnum = totalGroupInformationTable.GetEnumerator();
                    IEnumerator<String> nextSetEntry = intermediateOutput.GetEnumerator();
                    bool isInfoMore = groupInfoEnum.MoveNext();
                    bool isNextSetMore = nextSetEntry.MoveNext();
                    listOfCurrentGen.Clear();
                    // Equal entries advance both sides; a smaller seen entry advances only the
                    // seen side; a smaller found entry is new and is kept.
                    while (isNextSetMore && isInfoMore)
                    {
                        int linecomparison = groupInfoEnum.Current.CompareTo(nextSetEntry.Current);

                        if (linecomparison == 0)
                        {
                            isInfoMore = groupInfoEnum.MoveNext();
                            isNextSetMore = nextSetEntry.MoveNext();
                        }
                        else if (linecomparison < 0)
                        {
                            isInfoMore = groupInfoEnum.MoveNext();
                        }
                        else
                        {
                            listOfCurrentGen.Add(nextSetEntry.Current);
                            isNextSetMore = nextSetEntry.MoveNext();
                        }
                    }
                    // Whatever remains in the found list after the seen list runs out is new.
                    while (isNextSetMore)
                    {
                        listOfCurrentGen.Add(nextSetEntry.Current);
                        isNextSetMore = nextSetEntry.MoveNext();
                    }
                } while (listOfCurrentGen.Count > 0);

            }
        }

        /// <summary>
        /// Every object lookup of the class goes through here to GetObjectADInfoNew.
        /// </summary>
        protected void GetObjectADInfoWrapper(
               String userSamAccountName,
               ref Dictionary<string, string> objectInfo)
        {
            GetObjectADInfoNew(userSamAccountName, ref objectInfo);
        }


        /// <summary>
        /// Variant of GetObjectADInfoNew that takes a searcher. It queries the non-Novell service
        /// types through GetPropertiesInNextLevel and keeps proxyAddresses as a single string
        /// value. Results are cached under "domain\name" in the LDAPInfo cache.
        /// </summary>
        private void GetObjectADInfo(
                    DirectorySearcher search,
                String userSamAccountName,
                ref Dictionary<string, string> objectInfo)
        {
            string functionName = "ADAuthenticator:GetObjectADInfo";
            string key = "";
            
            try
            {
                // The cache key is "domain\name", e.g. "CORP\jdoe", so the same name in another
                // domain is a separate entry.
                key = _domainName + "\\" + userSamAccountName;
                // Checked without the lock. A miss is checked again under the write lock before
                // storing.
                object groupInfoObject = CacheImpl.Get(key, CacheImpl.CacheEntity.LDAPInfo);
                bool isNotPresentInCache = true;
                if (groupInfoObject != null && groupInfoObject is Dictionary<string,string>)
                {
                    objectInfo = groupInfoObject as Dictionary<string,string>;
                    if (objectInfo != null)
                    {
                        isNotPresentInCache = false;
                        debug.DebugLvl(functionName, 3, "Simple Object information for object  [{0}] found in cache", key);
                    }
                    else
                    {
                        debug.DebugLvl(functionName, 2, @"Info: Simple object information is emtpy for object [{0}]...", key);
                    }
                }
                // Only a miss reaches the directory; a hit returns the cached dictionary through
                // the ref argument.
                if (isNotPresentInCache)
                {
                    debug.DebugLvl(functionName, 3, "Simple Object information for object [{0}] not found in cache, retrieving from AD", key);
                    //Prepare the lists
                    List<String> propertiesToLoad = new List<String>();
                    HashSet<string> outList = new HashSet<string>();
                    //Add some basic fodder to the generation
                    List<string> listOfCurrentGen = new List<string>();

                    // For service types other than ACTIVEDIRECTORY and DYNAMIC_LDAP, the
                    // properties are read with a DirectoryServices search on the naming attribute.
                    // That attribute is the configured one for ORACLE and OPEN_LDAP, uid for
                    // JUMPCLOUD and OPENDIRECTORY, and sAMAccountName otherwise.
                    if (_serviceType != DYNAMIC_LDAP && _serviceType != ACTIVEDIRECTORY)
                    {
                        propertiesToLoad.Add(PRIMARYGROUPID);
                        propertiesToLoad.Add(OBJECTSID);
                        propertiesToLoad.Add(SIDHISTORY);

                        if (_serviceType == JUMPCLOUD)
                        {
                            propertiesToLoad.Add(JC_UIDNUMBER);
                            propertiesToLoad.Add(JC_UID);
                        } 
                        else if (_serviceType == OPENDIRECTORY)
                        {
                            propertiesToLoad.Add(APPLE_UIDNUMBER);
                        }
                        else if (_serviceType == ORACLE)
                        {
                            propertiesToLoad.Add(_guidAttribute);
                            propertiesToLoad.Add(ORACLE_NSUNIQUEID);
                            propertiesToLoad.Add(_namingAttribute);
                            propertiesToLoad.Add(JC_UIDNUMBER);
                            propertiesToLoad.Add(AdAuthenticatorConsts.GECOS);
                            propertiesToLoad.Add(AdAuthenticatorConsts.GID_NUMBER);
                        }
                        else if (_serviceType == OPEN_LDAP)
                        {
                            propertiesToLoad.Add(_guidAttribute);
                            propertiesToLoad.Add(_namingAttribute);
                            propertiesToLoad.Add(AdAuthenticatorConsts.GID_NUMBER);
                        }
                        else
                        {
                            propertiesToLoad.Add(OBJECTGUID);
                        }

                        propertiesToLoad.Add(CN);
                        propertiesToLoad.Add(SAMACCOUNTNAME);
                        propertiesToLoad.Add(DISPLAYNAME);
                        propertiesToLoad.Add(DISTINGUISHEDNAME);
                        propertiesToLoad.Add(SMTPMAILADDRESS);
                        propertiesToLoad.Add(PROXYADDRESSES);
                        propertiesToLoad.Add(USERPRINCIPALNAME);

                        listOfCurrentGen.Add(userSamAccountName);
                        // Passed as object, so GetPropertiesInNextLevel writes the keys straight
                        // into the caller's dictionary.
                        object dataStructure = objectInfo;
                        // The naming attribute used for the search depends on the directory type:
                        // Oracle and OpenLDAP use the configured naming attribute, JumpCloud and
                        // Open Directory use uid, all others use sAMAccountName.
                        if (_serviceType == ORACLE || _serviceType == OPEN_LDAP)
                        {
                            GetPropertiesInNextLevel(search, _namingAttribute, propertiesToLoad, ref outList, listOfCurrentGen, ref dataStructure);
                        }
                        else
                        {
                            GetPropertiesInNextLevel(search,
                                (_serviceType == JUMPCLOUD || _serviceType == OPENDIRECTORY ||
                                  _serviceType == OPEN_LDAP) ? JC_UID : SAMACCOUNTNAME,
                                propertiesToLoad, ref outList, listOfCurrentGen, ref dataStructure);
                        }

                    }
                    else
                    {
                        // The Novell path asks for mapped attribute names and searches
                        // "<identifier>=<escaped name>" below _baseDN.
                        string[] serchAttributes = new String[] { CustomizeAttribute(PRIMARYGROUPID),
                                                                  CustomizeAttribute(OBJECTSID),
                                                                  CustomizeAttribute(SIDHISTORY),
                                                                  CustomizeAttribute(AdAuthenticatorConsts.UniqueUserIdentifier),
                                                                  CustomizeAttribute(OBJECTGUID),
                                                                  CustomizeAttribute(AdAuthenticatorConsts.GID_NUMBER),
                                                                  CustomizeAttribute(CN),
                                                                  CustomizeAttribute(DISPLAYNAME),
                                                                  CustomizeAttribute(SMTPMAILADDRESS),
                                                                  CustomizeAttribute(PROXYADDRESSES),
                                                                  CustomizeAttribute(USERPRINCIPALNAME) };

                        // The name is escaped before it goes into the filter, so filter characters
                        // in it are matched literally.
                        string userFilter = String.Format("{0}={1}", CustomizeAttribute(AdAuthenticatorConsts.UniqueUserIdentifier), ReplaceSpecialCharacters(userSamAccountName));
                        LdapSearchResults results = SearchLDAPUnix(
                                    userFilter,
                                    serchAttributes);

                        // Referral errors on an entry are logged and the next entry is tried.
                        while (results.hasMore())
                        {
                            try
                            {
                                LdapEntry nextEntry = results.next();
                                string strObjectClass = "";
                                string strCN = "";
                                string strDisplayName = "";
                                string strLoginName = "";
                                string strMailId = "";
                                string strProxyAddresses = "";
                                string strObjectSid = "";
                                string strSidHistory = "";
                                string strObjectGUID = "";
                                string strUserprincipalname = "";

                                // Dictionary.Add throws on a repeated key, so only one entry may
                                // be stored; the loop breaks after the first entry read in full.
                                objectInfo.Add(DISTINGUISHEDNAME, nextEntry.DN);
                                IEnumerator top = nextEntry.getAttributeSet().GetEnumerator();
                                while (top.MoveNext())
                                {
                                    LdapAttribute attr = (LdapAttribute)top.Current;
                                    if (CustomizeAttribute(OBJECTCLASS) == attr.Name)
                                    {
                                        strObjectClass = attr.StringValue;
                                    }
                                    if (CustomizeAttribute(CN) == attr.Name)
                                    {
                                        strCN = attr.StringValue;
                                    }
                                    if (CustomizeAttribute(DISPLAYNAME) == attr.Name)
                                    {
                                        strDisplayName = attr.StringValue;
                                    }
                                    if (CustomizeAttribute(AdAuthenticatorConsts.UniqueUserIdentifier) == attr.Name)
                                    {
                                        strLoginName = attr.StringValue;
                                    }
                                    if (CustomizeAttribute(OBJECTSID) == attr.Name)
                                    {
                                        new UMDataConversionWrapper().ManagedConvertSIDToStringSID(attr.ByteValue, ref strObjectSid);
                                    }
                                    if (CustomizeAttribute(SIDHISTORY) == attr.Name)
                                    {
                                        new UMDataConversionWrapper().ManagedConvertSIDToStringSID(attr.ByteValue, ref strSidHistory);
                                    }
                                    if (CustomizeAttribute(OBJECTGUID) == attr.Name)
                                    {
                                        strObjectGUID = new Guid(attr.ByteValue).ToString();
                                    }
                                    if (CustomizeAttribute(SMTPMAILADDRESS) == attr.Name)
                                    {
                                        strMailId = attr.StringValue;
                                    }
                                    if (CustomizeAttribute(USERPRINCIPALNAME) == attr.Name)
                                    {
                                        strUserprincipalname = attr.StringValue;
                                    }
                                    if (CustomizeAttribute(PROXYADDRESSES) == attr.Name)
                                    {
                                        strProxyAddresses = attr.StringValue;
                                    }
                                }
                                objectInfo.Add(CN, strCN);
                                objectInfo.Add(DISPLAYNAME, strDisplayName);
                                objectInfo.Add(SAMACCOUNTNAME, strLoginName);
                                objectInfo.Add(OBJECTSID, strObjectSid);
                                objectInfo.Add(SIDHISTORY, strSidHistory);
                                objectInfo.Add(OBJECTGUID, strObjectGUID);
                                objectInfo.Add(SMTPMAILADDRESS, strMailId);
                                objectInfo.Add(USERPRINCIPALNAME, strUserprincipalname);
                                objectInfo.Add(PROXYADDRESSES, strProxyAddresses);
                                // Only the first entry read in full is kept, even if several
                                // objects share the identifier.
                                break;
                            }
                            catch (LdapReferralException referralException)
                            {
                                debug.DebugLvl(functionName, 1, "Reffereal Exception while retrieving the simple object information for [{0}], exc: [{1}]", key, referralException.LdapErrorMessage);
                                debug.DebugLvl(functionName, 1, "Stack trace \n {0}", referralException.StackTrace);
                            }
                        }
                    }
                    // Re-reads the cache under the write lock. An entry stored meanwhile by
                    // another thread is adopted only when it matches the type tested here;
                    // otherwise this result is added, even an empty one.
                    lockObj.EnterWriteLock();
                    groupInfoObject = CacheImpl.Get(key, CacheImpl.CacheEntity.LDAPInfo);
                    if (groupInfoObject != null && groupInfoObject is Dictionary<string,DataTable>)
                    {
                        objectInfo = groupInfoObject as Dictionary<string,string>;
                        if (objectInfo != null)
                        {
                            isNotPresentInCache = false;
                            debug.DebugLvl(functionName, 3, "Simple Object information for object  [{0}] found in cache in second lookup", key);
                        }
                    }

                    if (isNotPresentInCache)
                    {
                        CacheImpl.Add(key, objectInfo, CacheImpl.CacheEntity.LDAPInfo);
                    }

                    lockObj.ExitWriteLock();
                }

            }
            catch (System.Exception exc)
            {
                // A failure inside the write lock must not leave it held for the other threads.
                if (lockObj.IsWriteLockHeld)
                {
                    lockObj.ExitWriteLock();
                }
                debug.DebugLvl(functionName, 1, "Exception while retrieving the simple object information for [{0}], exc: [{1}]", key, exc.Message);
                debug.DebugLvl(functionName, 1, "Stack trace \n {0}", exc.StackTrace);
            }
        }


        /// <summary>
        /// Fills objectInfo for one name with DN, CN, display name, login name, SID, SID history,
        /// GUID, mail, UPN and SMTP proxy addresses, taken from the LDAPInfo cache or the
        /// directory. The result is cached under "domain\name". Directory errors are logged and
        /// swallowed, leaving objectInfo as far as it got. An empty dictionary is cached too, so a
        /// name that was not found keeps resolving to nothing while that entry lasts.
        /// </summary>
        private void GetObjectADInfoNew(
                String userSamAccountName, ref Dictionary<string, string> objectInfo)
        {
            string functionName = "ADAuthenticator:GetObjectADInfoNew";
            string key = "";
            try
            {
                // The same "domain\name" key as in GetObjectADInfo, so both variants share cache
                // entries.
                key = _domainName + "\\" + userSamAccountName;
                object groupInfoObject = CacheImpl.Get(key, CacheImpl.CacheEntity.LDAPInfo);
                bool isNotPresentInCache = true;
                if (groupInfoObject != null && groupInfoObject is Dictionary<string, string>)
                {
                    // On a hit, the caller's dictionary reference is replaced by the object the
                    // cache returned.
                    objectInfo = groupInfoObject as Dictionary<string, string>;
                    if (objectInfo != null)
                    {
                        isNotPresentInCache = false;
                        debug.DebugLvl(functionName, 3, "Simple Object information for object  [{0}] found in cache", key);
                    }
                    else
                    {
                        debug.DebugLvl(functionName, 2, @"Info: Simple object information is emtpy for object [{0}]...", key);
                    }
                }
                // Only a miss queries the directory and then takes the write lock.
                if (isNotPresentInCache)
                {
                    debug.DebugLvl(functionName, 3, "Simple Object information for object [{0}] not found in cache, retrieving from AD", key);
                    //Prepare the lists
                    List<String> propertiesToLoad = new List<String>();
                    //Add some basic fodder to the generation
                    List<string> listOfCurrentGen = new List<string>();

                    if (_serviceType != DYNAMIC_LDAP && _serviceType != ACTIVEDIRECTORY)
                    {
                        propertiesToLoad.Add(PRIMARYGROUPID);
                        propertiesToLoad.Add(OBJECTSID);
                        propertiesToLoad.Add(SIDHISTORY);

                        if (_serviceType == JUMPCLOUD)
                        {
                            propertiesToLoad.Add(JC_UIDNUMBER);
                            propertiesToLoad.Add(JC_UID);
                        }
                        else if (_serviceType == OPENDIRECTORY)
                        {
                            propertiesToLoad.Add(APPLE_UIDNUMBER);
                        }
                        else if (_serviceType == ORACLE)
                        {
                            propertiesToLoad.Add(_guidAttribute);
                            propertiesToLoad.Add(ORACLE_NSUNIQUEID);
                            propertiesToLoad.Add(_namingAttribute);
                            propertiesToLoad.Add(JC_UIDNUMBER);
                            propertiesToLoad.Add(AdAuthenticatorConsts.GECOS);
                            propertiesToLoad.Add(AdAuthenticatorConsts.GID_NUMBER);
                        }
                        else if (_serviceType == OPEN_LDAP)
                        {
                            propertiesToLoad.Add(_guidAttribute);
                            propertiesToLoad.Add(_namingAttribute);
                            propertiesToLoad.Add(AdAuthenticatorConsts.GID_NUMBER);
                        }
                        else
                        {
                            propertiesToLoad.Add(OBJECTGUID);
                        }

                        propertiesToLoad.Add(CN);
                        propertiesToLoad.Add(SAMACCOUNTNAME);
                        propertiesToLoad.Add(DISPLAYNAME);
                        propertiesToLoad.Add(DISTINGUISHEDNAME);
                        propertiesToLoad.Add(SMTPMAILADDRESS);
                        propertiesToLoad.Add(PROXYADDRESSES);
                        propertiesToLoad.Add(USERPRINCIPALNAME);

                        listOfCurrentGen.Add(userSamAccountName);
                    }
                    else
                    {
                        // All requested attribute names pass through CustomizeAttribute, so a
                        // dynamic server is asked for its own spelling of each.
                        string[] serchAttributes = new String[] { CustomizeAttribute(PRIMARYGROUPID),
                                                                  CustomizeAttribute(OBJECTSID),
                                                                  CustomizeAttribute(SIDHISTORY),
                                                                  CustomizeAttribute(AdAuthenticatorConsts.UniqueUserIdentifier),
                                                                  CustomizeAttribute(OBJECTGUID),
                                                                  CustomizeAttribute(AdAuthenticatorConsts.GID_NUMBER),
                                                                  CustomizeAttribute(CN),
                                                                  CustomizeAttribute(DISPLAYNAME),
                                                                  CustomizeAttribute(SMTPMAILADDRESS),
                                                                  CustomizeAttribute(PROXYADDRESSES),
                                                                  CustomizeAttribute(USERPRINCIPALNAME) };

                        // Example: for ACTIVEDIRECTORY the filter is "sAMAccountName=jdoe". Filter
                        // characters in the name are escaped first, so "a*b" becomes "a\2ab".
                        string userFilter = String.Format("{0}={1}", CustomizeAttribute(AdAuthenticatorConsts.UniqueUserIdentifier), ReplaceSpecialCharacters(userSamAccountName));
                        debug.DebugLvl(functionName, 1, "Filter :{0} , baseDN :{1}", userFilter, _baseDN);
                        LdapSearchResults results = SearchLDAPUnix(
                                    userFilter,
                                    serchAttributes);

                        // Reads entries until one is stored in full; errors on single entries only
                        // skip that entry.
                        while (results.hasMore())
                        {
                            try
                            {
                                debug.DebugLvl(functionName,1,"Count {0}",results.Count);
                                LdapEntry nextEntry;
                                // LdapReferralException derives from LdapException, so this inner
                                // catch also takes referrals raised by next(); such an entry is
                                // skipped and the next one read. The outer catches only see errors
                                // of those types raised later while reading attributes.
                                try
                                {
                                    nextEntry = results.next();
                                }
                                catch (LdapException e)
                                {
                                    debug.DebugLvl(functionName,1,"Exception, continue to next entry , {0}, {1}",e.InnerException,e.LdapErrorMessage);
                                    continue;
                                }
                                debug.DebugLvl(functionName,1,"Entry Iter {0}",nextEntry.DN);
                                
                                string strObjectClass = "";
                                string strCN = "";
                                string strDisplayName = "";                               
                                string strLoginName = "";
                                string strMailId = "";
                                string strProxyAddresses = "";
                                string strObjectSid = "";
                                string strSidHistory = "";
                                string strObjectGUID = "";
                                string strUserprincipalname = "";

                                // The DN comes from the entry itself, not from an attribute, so it
                                // is present for every directory type.
                                objectInfo.Add(DISTINGUISHEDNAME, nextEntry.DN);
                                IEnumerator top = nextEntry.getAttributeSet().GetEnumerator();
                                while (top.MoveNext())
                                {
                                    LdapAttribute attr = (LdapAttribute)top.Current;
                                    if (CustomizeAttribute(OBJECTCLASS) == attr.Name)
                                    {
                                        strObjectClass = attr.StringValue;
                                    }
                                    if (CustomizeAttribute(CN) == attr.Name)
                                    {
                                        strCN = attr.StringValue;
                                    }
                                    if (CustomizeAttribute(DISPLAYNAME) == attr.Name)
                                    {
                                        strDisplayName = attr.StringValue;
                                    }
                                    if (CustomizeAttribute(AdAuthenticatorConsts.UniqueUserIdentifier) == attr.Name)
                                    {
                                        strLoginName = attr.StringValue;
                                    }
                                    // objectSid and sIDHistory arrive as bytes and are converted
                                    // to string SIDs by the unmanaged wrapper. With several
                                    // history values, StringValue-based conversion reads one
                                    // value.
                                    if (CustomizeAttribute(OBJECTSID) == attr.Name)
                                    {
                                        new UMDataConversionWrapper().ManagedConvertSIDToStringSID(attr.ByteValue, ref strObjectSid);
                                    }
                                    if (CustomizeAttribute(SIDHISTORY) == attr.Name)
                                    {
                                        new UMDataConversionWrapper().ManagedConvertSIDToStringSID(attr.ByteValue, ref strSidHistory);
                                    }
                                    // The Guid constructor needs exactly 16 bytes. Any other
                                    // length throws, reaches the outer catch, and skips caching.
                                    if (CustomizeAttribute(OBJECTGUID) == attr.Name)
                                    {
                                        strObjectGUID = new Guid(attr.ByteValue).ToString();
                                    }
                                    if (CustomizeAttribute(SMTPMAILADDRESS) == attr.Name)
                                    {
                                        strMailId = attr.StringValue;
                                    }
                                    if (CustomizeAttribute(USERPRINCIPALNAME) == attr.Name)
                                    {
                                        strUserprincipalname = attr.StringValue;
                                    }
                                    // Keeps only proxy values that start with "SMTP:" in any case,
                                    // each followed by ';'. ["SMTP:a@x", "smtp:b@x", "sip:a@x"]
                                    // gives "SMTP:a@x;smtp:b@x;".
                                    if (CustomizeAttribute(PROXYADDRESSES) == attr.Name)
                                    {
                                        foreach (string strProxies in attr.StringValueArray)
                                        {
                                            if (strProxies.StartsWith(string.Format("{0}:", SMTP), StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                strProxyAddresses += strProxies + ";";
                                            }
                                        }
                                    }
                                }
                                // Keys are the fixed constant names whatever the server calls the
                                // attributes, so readers such as GetObjectDN and GetUserSID can
                                // index them directly. Attributes the entry lacks stay empty
                                // strings.
                                objectInfo.Add(CN, strCN);
                                objectInfo.Add(DISPLAYNAME, strDisplayName);
                                objectInfo.Add(SAMACCOUNTNAME, strLoginName);
                                objectInfo.Add(OBJECTSID, strObjectSid);
                                objectInfo.Add(SIDHISTORY, strSidHistory);
                                objectInfo.Add(OBJECTGUID, strObjectGUID);
                                objectInfo.Add(SMTPMAILADDRESS, strMailId);
                                objectInfo.Add(USERPRINCIPALNAME, strUserprincipalname);
                                objectInfo.Add(PROXYADDRESSES, strProxyAddresses);
                                // One complete entry ends the search; later entries for the same
                                // name are ignored.
                                break;
                            }
                            catch (LdapReferralException referralException)
                            {
                                debug.DebugLvl(functionName, 1, "Reffereal Exception while retrieving the simple object information for [{0}], exc: [{1}]", key, referralException.LdapErrorMessage);
                                debug.DebugLvl(functionName, 1, "Stack trace \n {0}", referralException.StackTrace);
                            } 
                            catch (LdapException exc)
                            {
                                // Other LDAP errors on an entry are logged with result code and
                                // matched DN, and the loop goes on.
                                debug.DebugLvl(functionName, 1, "Ldap exception \n result Code : [{0}] , Message: [{1}] , LDAPserver Message: [{2}] , Matched DN: [{3}] , stack trace : [{4}]" 
                                    , exc.ResultCode , exc.Message , exc.LdapErrorMessage , exc.MatchedDN,exc.StackTrace);
                            }
                        }
                    }
                    // Same double-checked store as in GetObjectADInfo. The lock is released here,
                    // or in the catch if anything in between throws.
                    lockObj.EnterWriteLock();
                    groupInfoObject = CacheImpl.Get(key, CacheImpl.CacheEntity.LDAPInfo);
                    if (groupInfoObject != null && groupInfoObject is Dictionary<string, DataTable>)
                    {
                        objectInfo = groupInfoObject as Dictionary<string, string>;
                        if (objectInfo != null)
                        {
                            isNotPresentInCache = false;
                            debug.DebugLvl(functionName, 3, "Simple Object information for object  [{0}] found in cache in second lookup", key);
                        }
                    }

                    if (isNotPresentInCache)
                    {
                        CacheImpl.Add(key, objectInfo, CacheImpl.CacheEntity.LDAPInfo);
                    }

                    lockObj.ExitWriteLock();
                }

            }
            catch (System.Exception exc)
            {
                // A failure inside the write lock must not leave it held for the other threads.
                if (lockObj.IsWriteLockHeld)
                {
                    lockObj.ExitWriteLock();
                }
                debug.DebugLvl(functionName, 1, "Exception while retrieving the simple object information for [{0}], exc: [{1}]", key, exc.Message);
                debug.DebugLvl(functionName, 1, "Stack trace \n {0}", exc.StackTrace);
            }
        }

        /// <summary>
        /// Returns the group filter for the directory type. OPENDIRECTORY uses posixGroup,
        /// JUMPCLOUD uses groupOfNames, and ORACLE and OPEN_LDAP accept any of three group classes.
        /// Every other type gets groups whose CN does not start with SystemMailbox.
        /// </summary>
        private string GetDefaultGroupFilter() 
        {
            string filter = "";
            switch (_serviceType)
            {
		    case OPENDIRECTORY:
                {
                    filter = "(objectClass=posixgroup)";
                    break;
                }
		    case JUMPCLOUD:
                {
                    filter = "(objectClass=groupOfNames)";
                    break;
                }
		    case ORACLE:
		    case OPEN_LDAP:
                {
                    filter = "(|(objectClass=groupOfUniqueNames)(objectClass=groupOfNames)(objectClass=posixgroup))";
                    break;
                }
		    default:
                {
                    filter = "(&(objectClass=group)(!(CN=SystemMailbox*)))";
                    break;
                }
            }
            return filter; 
        }
        
        /// <summary>
        /// Default user filter for GetAllUsers. It is the same for every service type.
        /// </summary>
        private string GetDefaultUserFilter() 
        {
            return "(&(objectClass=*)(objectCategory=User))";
        }

        /// <summary>
        /// Default server filter. It has no surrounding parentheses and is passed to SearchLDAPUnix
        /// as is.
        /// </summary>
        private string GetDefaultServerFilter()
        {
            return "objectclass=computer";
        }

        /// <summary>
        /// An empty name means any SPN. GetAllServices calls this only when its own filter is
        /// empty, so there the result is always "(&amp;(objectClass=*)(servicePrincipalName=*))".
        /// </summary>
        private string GetDefaultServiceFilter(string filterName)
        {
            string targetedService = !string.IsNullOrEmpty(filterName) ? filterName : "*";
            return string.Format("(&(objectClass=*)(servicePrincipalName={0}))", targetedService);
        }

        /// <summary>
        /// Lists groups matching the filter, or the service type's default when the filter is
        /// empty. Each entry becomes a DirectoryGroupInfo whose Props maps lower-cased attribute
        /// names to values. cn and mail also fill GroupName and GroupEmail, objectGUID bytes become
        /// a Guid string, and other attributes keep StringValue, the first value of multi-valued
        /// ones. An entry whose next() throws is skipped. A GUID value that is not 16 bytes makes
        /// the Guid constructor throw out of the method.
        /// </summary>
        public IEnumerable<DirectoryGroupInfo> GetAllGroups(string filter=null, IEnumerable<string> propsToFetch=null) 
        {
            string functionName = "GetAllGroups";
            List<DirectoryGroupInfo> allGroups = new List<DirectoryGroupInfo>();

            if(string.IsNullOrEmpty(filter))
                filter = GetDefaultGroupFilter();

            // Requested names are lower-cased and de-duplicated, so "Mail" and "mail" in
            // propsToFetch count once.
            var attributeList = new List<string>();
            attributeList.Add(CN.ToLower());
            attributeList.Add(OBJECTGUID.ToLower());
            attributeList.Add(DESCRIPTION.ToLower());

            if (propsToFetch != null)
            {
                foreach (var prop in propsToFetch)
                {
                    if (!attributeList.Contains(prop.ToLower()))
                        attributeList.Add(prop.ToLower());
                }
            }

            // Runs below _baseDN with subtree scope; a null result simply gives an empty list.
            LdapSearchResults results = SearchLDAPUnix(filter, attributeList.ToArray());
           
            // enumerate though results.
            while ((null != results) && (results.hasMore()))
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.next();
                }
                catch (LdapException e)
                {
                    debug.DebugLvl(functionName, 1, "Exception, continue to next entry , {0}, {1}", e.InnerException, e.LdapErrorMessage);
                    continue;
                }
                DirectoryGroupInfo directoryGroup = new DirectoryGroupInfo();
                directoryGroup.Props = new Dictionary<string, string>();
                // GroupDN here is always the entry's DN, unlike FindGroup, which sets it only when
                // a distinguishedName attribute comes back.
                directoryGroup.GroupDN = nextEntry.DN;

                IEnumerator aSetGroups = nextEntry.getAttributeSet().GetEnumerator();
                while (aSetGroups.MoveNext())
                {
                    LdapAttribute groupAttribute = (LdapAttribute)aSetGroups.Current;
                    // Names are compared ignoring case, and Props keys are lower-cased, so callers
                    // look values up by lower-case name.
                    if(groupAttribute.Name.Equals(CN, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryGroup.GroupName = groupAttribute.StringValue;
                        directoryGroup.Props.Add(groupAttribute.Name.ToLower(), directoryGroup.GroupName);
                    }
                    else if (groupAttribute.Name.Equals(SMTPMAILADDRESS, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryGroup.GroupEmail = groupAttribute.StringValue;
                        directoryGroup.Props.Add(groupAttribute.Name.ToLower(), directoryGroup.GroupEmail);
                    }
                    else if (groupAttribute.Name.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Stored in the usual hyphenated text form, both on the object and in
                        // Props.
                        Guid guid = new Guid(groupAttribute.ByteValue);
                        directoryGroup.GroupGuid = guid.ToString();
                        directoryGroup.Props.Add(groupAttribute.Name.ToLower(), directoryGroup.GroupGuid);
                    }
                    else
                        directoryGroup.Props.Add(groupAttribute.Name.ToLower(), groupAttribute.StringValue);
                }
                allGroups.Add(directoryGroup);
           }
            return allGroups;
        }

        /// <summary>
        /// Same scheme as GetAllGroups for users. cn fills UserName, mail fills UserEmail and
        /// objectGUID fills UserGuid, and entries whose next() throws are skipped in the same way.
        /// </summary>
        public IEnumerable<DirectoryUserInfo> GetAllUsers(string filter = null, IEnumerable<string> propsToFetch = null)
        {
            string functionName = "GetAllUsers";
            List<DirectoryUserInfo> allUsers = new List<DirectoryUserInfo>();

            if (string.IsNullOrEmpty(filter))
                filter = GetDefaultUserFilter();

            var attributeList = new List<string>();
            attributeList.Add(CN.ToLower());
            attributeList.Add(OBJECTGUID.ToLower());
            attributeList.Add(DESCRIPTION.ToLower());

            if (propsToFetch != null)
            {
                foreach (var prop in propsToFetch)
                {
                    if (!attributeList.Contains(prop.ToLower()))
                        attributeList.Add(prop.ToLower());
                }
            }

            LdapSearchResults results = SearchLDAPUnix(filter, attributeList.ToArray());
            // enumerate though results.
            while ((null != results) && (results.hasMore()))
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.next();
                }
                catch (LdapException e)
                {
                    debug.DebugLvl(functionName, 1, "Exception, continue to next entry , {0}, {1}", e.InnerException, e.LdapErrorMessage);
                    continue;
                }
                DirectoryUserInfo directoryUser = new DirectoryUserInfo();
                directoryUser.Props = new Dictionary<string, string>();
                IEnumerator aSetUsers = nextEntry.getAttributeSet().GetEnumerator();
                while (aSetUsers.MoveNext())
                {
                    LdapAttribute userAttribute = (LdapAttribute)aSetUsers.Current;
                    if (userAttribute.Name.Equals(CN, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryUser.UserName = userAttribute.StringValue;
                        directoryUser.Props.Add(userAttribute.Name.ToLower(), directoryUser.UserName);
                    }
                    else if (userAttribute.Name.Equals(SMTPMAILADDRESS, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryUser.UserEmail = userAttribute.StringValue;
                        directoryUser.Props.Add(userAttribute.Name.ToLower(), directoryUser.UserEmail);
                    }
                    else if (userAttribute.Name.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Guid guid = new Guid(userAttribute.ByteValue);
                        directoryUser.UserGuid = guid.ToString();
                        directoryUser.Props.Add(userAttribute.Name.ToLower(), directoryUser.UserGuid);
                    }
                    else
                        directoryUser.Props.Add(userAttribute.Name.ToLower(), userAttribute.StringValue);
                }
                allUsers.Add(directoryUser);
            }
            return allUsers;
        }

        /// <summary>
        /// Lists accounts that have a servicePrincipalName by default. sAMAccountName becomes
        /// ServiceName and the first SPN value becomes SPN. The GUID goes into Props only.
        /// </summary>
        public IEnumerable<DirectoryServiceInfo> GetAllServices(string filter = null, IEnumerable<string> propsToFetch = null)
        {
            string functionName = "GetAllServices";
            List<DirectoryServiceInfo> allServices = new List<DirectoryServiceInfo>();

            if (string.IsNullOrEmpty(filter))
                filter = GetDefaultServiceFilter(filter);

            var attributeList = new List<string>();
            attributeList.Add(CN.ToLower());
            attributeList.Add(SAMACCOUNTNAME.ToLower());
            attributeList.Add(SERVICE_PRINCIPAL_NAME.ToLower());
            attributeList.Add(OBJECTGUID.ToLower());

            if (propsToFetch != null)
            {
                foreach (var prop in propsToFetch)
                {
                    if (!attributeList.Contains(prop.ToLower()))
                        attributeList.Add(prop.ToLower());
                }
            }

            LdapSearchResults results = SearchLDAPUnix(filter, attributeList.ToArray());
            // enumerate though results.
            while ((null != results) && (results.hasMore()))
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.next();
                }
                catch (LdapException e)
                {
                    // The failure is logged only while the result set reports at most one entry.
                    // Either way the entry is skipped.
                    if (results.Count <= 1)
                        debug.DebugLvl(functionName, 1, "Exception, continue to next entry , {0}, {1}", e.InnerException, e.LdapErrorMessage);
                    continue;
                }
                DirectoryServiceInfo directoryService = new DirectoryServiceInfo();
                directoryService.Props = new Dictionary<string, string>();
                IEnumerator aSetUsers = nextEntry.getAttributeSet().GetEnumerator();
                while (aSetUsers.MoveNext())
                {
                    LdapAttribute userAttribute = (LdapAttribute)aSetUsers.Current;
                    if (userAttribute.Name.Equals(SAMACCOUNTNAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryService.ServiceName = userAttribute.StringValue;
                        directoryService.Props.Add(userAttribute.Name.ToLower(), directoryService.ServiceName);
                    }
                    else if (userAttribute.Name.Equals(SERVICE_PRINCIPAL_NAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryService.SPN = userAttribute.StringValue;
                        directoryService.Props.Add(userAttribute.Name.ToLower(), directoryService.SPN);
                    }
                    else if (userAttribute.Name.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Guid guid = new Guid(userAttribute.ByteValue);
                        directoryService.Props.Add(userAttribute.Name.ToLower(), guid.ToString());
                    }
                    else
                        directoryService.Props.Add(userAttribute.Name.ToLower(), userAttribute.StringValue);
                }
                allServices.Add(directoryService);
            }
            return allServices;
        }
        /// <summary>
        /// Lists computer objects by default below _baseDN. cn maps to Name, dNSHostName to
        /// HostName and canonicalName to CanonicalName, and the GUID goes into Props only.
        /// </summary>
        public IEnumerable<DirectoryServerInfo> GetAllServers(string dn, string filter=null, IEnumerable<string> propsToFetch=null)
        {
            string functionName = "GetAllServers";
            if (!string.IsNullOrEmpty(dn))
            {
                string url = string.Empty;
                if (!dn.StartsWith(LDAPPROTOCOLPREFIX) && !dn.StartsWith(SECURELDAPPROTOCOLPREFIX))
                    url += LDAPPROTOCOLPREFIX;

                url += dn;
                if (_serviceType != OPEN_LDAP)
                {
                    url = url + "," + _defaultNamingContext;
                }
            }
            
            List<DirectoryServerInfo> allServers = new List<DirectoryServerInfo>();

            // The default filter applies only when none is given; a caller filter replaces it
            // entirely rather than narrowing it.
            if (string.IsNullOrEmpty(filter))
                filter = GetDefaultServerFilter();
            var attributeList = new List<string>();
            attributeList.Add(CN.ToLower());
            attributeList.Add(DNS_HOST_NAME.ToLower());
            attributeList.Add(CANONICAL_NAME.ToLower());
            attributeList.Add(OBJECTGUID.ToLower());

            if (propsToFetch != null)
            {
                foreach (var prop in propsToFetch)
                {
                    if (!attributeList.Contains(prop.ToLower()))
                        attributeList.Add(prop.ToLower());
                }
            }

            LdapSearchResults results = SearchLDAPUnix(filter, attributeList.ToArray());
            // enumerate though results.
            while ((null != results) && (results.hasMore()))
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.next();
                }
                catch (LdapException e)
                { 
                    if (results.Count <= 1)
                        debug.DebugLvl(functionName, 1, "Exception, continue to next entry , {0}, {1}", e.InnerException, e.LdapErrorMessage);
                    continue;
                }
                DirectoryServerInfo directoryServer = new DirectoryServerInfo();
                directoryServer.Props = new Dictionary<string, string>();
                IEnumerator aSetUsers = nextEntry.getAttributeSet().GetEnumerator();
                while (aSetUsers.MoveNext())
                {
                    LdapAttribute userAttribute = (LdapAttribute)aSetUsers.Current;
                    if (userAttribute.Name.Equals(CN, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryServer.Name = userAttribute.StringValue;
                        directoryServer.Props.Add(userAttribute.Name.ToLower(), directoryServer.Name);
                    }
                    else if (userAttribute.Name.Equals(DNS_HOST_NAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryServer.HostName = userAttribute.StringValue;
                        directoryServer.Props.Add(userAttribute.Name.ToLower(), directoryServer.HostName);
                    }
                    else if (userAttribute.Name.Equals(CANONICAL_NAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryServer.CanonicalName = userAttribute.StringValue;
                        directoryServer.Props.Add(userAttribute.Name.ToLower(), directoryServer.CanonicalName);
                    }
                    else if (userAttribute.Name.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Guid guid = new Guid(userAttribute.ByteValue);
                        directoryServer.Props.Add(userAttribute.Name.ToLower(), guid.ToString());
                    }
                    else
                        directoryServer.Props.Add(userAttribute.Name.ToLower(), userAttribute.StringValue);
                }
                allServers.Add(directoryServer);
            }
            return allServers;
        }

        /// <summary>
        /// Returns the first group whose CN equals the name within the given or default group
        /// filter, or null. GroupDN is filled only when the server returns a distinguishedName
        /// attribute, and it then takes the entry's DN.
        /// </summary>
        public DirectoryGroupInfo FindGroup(string groupName, string filter=null, IEnumerable<string> propsToFetch=null)
        {
            string functionName = "FindGroup";
            string searchFilter = string.IsNullOrEmpty(filter) ? GetDefaultGroupFilter() : filter;
            string sanitizedGroupName = ReplaceSpecialCharacters(groupName);
            // The name is escaped, so "Sales (EU)" is searched as "(&<group filter>(CN=Sales
            // \28EU\29))".
            searchFilter = "(&" + searchFilter + "(CN=" + sanitizedGroupName+"))";
            
            var attributeList = new List<string>();
            // cn is added as the constant's spelling, which is already lower case, so the
            // de-duplication below still matches it.
            attributeList.Add(CN);
            attributeList.Add(DISTINGUISHEDNAME.ToLower());
            attributeList.Add(SMTPMAILADDRESS.ToLower());
            attributeList.Add(OBJECTGUID.ToLower());
            attributeList.Add(APPLE_UIDNUMBER.ToLower());
            attributeList.Add(AdAuthenticatorConsts.DESCRIPTION.ToLower());
            if (propsToFetch != null)
            {
                foreach (var prop in propsToFetch)
                {
                    if (!attributeList.Contains(prop.ToLower()))
                        attributeList.Add(prop.ToLower());
                }
            }

            LdapSearchResults results = SearchLDAPUnix(searchFilter,attributeList.ToArray());
            // enumerate though results.
            while ((null != results) && (results.hasMore()))
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.next();
                }
                catch (LdapException e)
                {
                    if (results.Count <= 1)
                        debug.DebugLvl(functionName, 1, "Exception, continue to next entry , {0}, {1}", e.InnerException, e.LdapErrorMessage);
                    continue;
                }
                DirectoryGroupInfo directoryGroup = new DirectoryGroupInfo();
                directoryGroup.Props = new Dictionary<string, string>();
                IEnumerator aSetGroups = nextEntry.getAttributeSet().GetEnumerator();
                while (aSetGroups.MoveNext())
                {
                    LdapAttribute groupAttribute = (LdapAttribute)aSetGroups.Current;
                    if (groupAttribute.Name.Equals(CN, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryGroup.GroupName = groupAttribute.StringValue;
                        directoryGroup.Props.Add(groupAttribute.Name.ToLower(), directoryGroup.GroupName);
                    }
                    else if (groupAttribute.Name.Equals(SMTPMAILADDRESS, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryGroup.GroupEmail = groupAttribute.StringValue;
                        directoryGroup.Props.Add(groupAttribute.Name.ToLower(), directoryGroup.GroupEmail);
                    }
                    else if (groupAttribute.Name.Equals(DISTINGUISHEDNAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryGroup.GroupDN = nextEntry.DN;
                        directoryGroup.Props.Add(groupAttribute.Name.ToLower(), directoryGroup.GroupDN);
                    }
                    else if (groupAttribute.Name.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Guid guid = new Guid(groupAttribute.ByteValue);
                        directoryGroup.Props.Add(groupAttribute.Name.ToLower(), guid.ToString());
                    }
                    else
                        directoryGroup.Props.Add(groupAttribute.Name.ToLower(), groupAttribute.StringValue);
                }
                // The method returns on the first entry; further matches are ignored.
                return directoryGroup;
           }

            debug.Error("AdAuthenticatorConsts.FindGroup", "Unable to find group {0}", groupName);

            return null;
            
        }

        /// <summary>
        /// Collects the users of a group and of every group nested below it. The group's DN and
        /// each subgroup DN from GetSubgroups are scanned for direct members in that order. Users
        /// are de-duplicated by UserName with the first occurrence kept, and members without a
        /// sAMAccountName are dropped. Returns null when the group or its DN cannot be found.
        /// </summary>
        public List<DirectoryUserInfo> GetGroupUsers(string groupName, DirectoryEntry entry = null, IEnumerable<string> propsToFetch = null)
        {
            DirectoryGroupInfo groupInfo = FindGroup(groupName, null, null);
            if(groupInfo == null)
            {
                debug.Error("Unable to find group with groupname {0}", groupName);
                return null;
            }
            if (string.IsNullOrEmpty(groupInfo.GroupDN))
            {
                debug.Error("Unable to find group dn for group name {0}", groupName);
                return null;
            }
            
            List<string> lastGroupScanned = new List<string>(); // DN of the current group.
            lastGroupScanned.Add(groupInfo.GroupDN);

            // Subgroups with no DN are skipped, since their members cannot be searched.
            IEnumerable<DirectoryGroupInfo> subgroups = GetSubgroups(groupInfo.GroupDN);
            foreach (var subgroup in subgroups)
            {
                if (string.IsNullOrEmpty(subgroup.GroupDN)) continue;
                lastGroupScanned.Add(subgroup.GroupDN); // add the subgroup too, since we we need to scan the subgroup too.
            }
            var resultUsers = new List<DirectoryUserInfo>();
            HashSet<string> visitedUser = new HashSet<string>();
            
            foreach (var groupDn in lastGroupScanned)
            {
                var groupMembers = GetDirectGroupMembers(groupDn, entry, propsToFetch);
                foreach (var userMem in groupMembers)
                {
                    if (string.IsNullOrEmpty(userMem.UserName)) continue;
                    // De-duplication compares sAMAccountName with the set's default case-sensitive
                    // comparer.
                    if (visitedUser.Contains(userMem.UserName)) continue;
                    resultUsers.Add(userMem);
                    visitedUser.Add(userMem.UserName);
                }
            }
            return resultUsers;
        }

        /// <summary>
        /// Same as the overload above, passing _dNCEntry as the entry.
        /// </summary>
        public List<DirectoryUserInfo> GetGroupUsers(string groupName, IEnumerable<string> propsToFetch = null)
        {
            DirectoryEntry entry = _dNCEntry;
            DirectoryGroupInfo groupInfo = FindGroup(groupName, null, null);
            if (groupInfo == null)
            {
                debug.Error("Unable to find group with groupname {0}", groupName);
                return null;
            }
            if (string.IsNullOrEmpty(groupInfo.GroupDN))
            {
                debug.Error("Unable to find group dn for group name {0}", groupName);
                return null;
            }

            List<string> lastGroupScanned = new List<string>(); // DN of the current group.
            lastGroupScanned.Add(groupInfo.GroupDN);

            IEnumerable<DirectoryGroupInfo> subgroups = GetSubgroups(groupInfo.GroupDN);
            foreach (var subgroup in subgroups)
            {
                if (string.IsNullOrEmpty(subgroup.GroupDN)) continue;
                lastGroupScanned.Add(subgroup.GroupDN); // add the subgroup too, since we we need to scan the subgroup too.
            }
            var resultUsers = new List<DirectoryUserInfo>();
            HashSet<string> visitedUser = new HashSet<string>();

            foreach (var groupDn in lastGroupScanned)
            {
                var groupMembers = GetDirectGroupMembers(groupDn, entry, propsToFetch);
                foreach (var userMem in groupMembers)
                {
                    if (string.IsNullOrEmpty(userMem.UserName)) continue;
                    if (visitedUser.Contains(userMem.UserName)) continue;
                    resultUsers.Add(userMem);
                    visitedUser.Add(userMem.UserName);
                }
            }
            return resultUsers;
        }

        /// <summary>
        /// Reads users whose memberOf contains the group DN, which covers direct membership only;
        /// the callers handle nesting by looping over subgroups. Extra property names are compared
        /// lower-cased but added as given.
        /// </summary>
        private List<DirectoryUserInfo> GetDirectGroupMembers(string groupDN, DirectoryEntry entry = null, IEnumerable<string> propsToFetch = null)
        {
            // The DN is escaped for the filter. A DN containing a literal backslash, such as
            // "CN=Smith\, J,...", gets "\5c" in its place.
            string objectFilter = string.Format("(&(objectCategory=Person)(objectClass=User)(memberOf={0}))", ReplaceSpecialCharacters(groupDN));
            string functionName = "GetDirectGroupMembers";

            var attributeList = new List<string>();
            attributeList.Add(CN.ToLower());
            attributeList.Add(SAMACCOUNTNAME.ToLower());
            attributeList.Add(SMTPMAILADDRESS.ToLower());
            attributeList.Add(DISTINGUISHEDNAME.ToLower());
            if (propsToFetch != null)
            {
                foreach (var prop in propsToFetch)
                {
                    // The list is checked in lower case but the name is added as passed, so
                    // "Department" is requested with that spelling.
                    if (!attributeList.Contains(prop.ToLower()))
                        attributeList.Add(prop);
                }
            }
            
            var resultList = new List<DirectoryUserInfo>();

            LdapSearchResults results = SearchLDAPUnix(objectFilter,attributeList.ToArray());
            // enumerate though results.
            while ((null != results) && (results.hasMore()))
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.next();
                }
                catch (LdapException e)
                {
                    if (results.Count <= 1)
                        debug.DebugLvl(functionName, 1, "Exception, continue to next entry , {0}, {1}", e.InnerException, e.LdapErrorMessage);
                    continue;
                }
                DirectoryUserInfo directoryUser = new DirectoryUserInfo();
                directoryUser.Props = new Dictionary<string, string>();
                IEnumerator aSetAttributes = nextEntry.getAttributeSet().GetEnumerator();
                while (aSetAttributes.MoveNext())
                {
                    LdapAttribute attribute = (LdapAttribute)aSetAttributes.Current;
                    if (attribute.Name.Equals(SAMACCOUNTNAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryUser.UserName = attribute.StringValue;
                        directoryUser.Props.Add(attribute.Name.ToLower(), directoryUser.UserName);
                    }
                    else if (attribute.Name.Equals(SMTPMAILADDRESS, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryUser.UserEmail = attribute.StringValue;
                        directoryUser.Props.Add(attribute.Name.ToLower(), directoryUser.UserEmail);
                    }
                    else if (attribute.Name.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Guid guid = new Guid(attribute.ByteValue);
                        directoryUser.UserGuid = guid.ToString();
                        directoryUser.Props.Add(attribute.Name.ToLower(), directoryUser.UserGuid);
                    }
                    else
                        directoryUser.Props.Add(attribute.Name.ToLower(), attribute.StringValue);
                }
                resultList.Add(directoryUser);
           }

            return resultList;

        }

        /// <summary>
        /// Depth-first list of the groups nested below a group. Each group whose memberOf holds the
        /// DN is added and followed at once by its own subgroups. The visited set is shared through
        /// the recursion, so a group reached along two paths appears in the result each time but is
        /// expanded once.
        /// </summary>
        private List<DirectoryGroupInfo> GetSubgroups(string groupDN, HashSet<string> visitedDNs = null)
        {
            // DNs already searched, so that nested groups in a cycle are searched once.
            visitedDNs = visitedDNs ?? new HashSet<string>(StringComparer.OrdinalIgnoreCase) { groupDN };
            // Direct children only; the recursion below goes deeper.
            string objectFilter = string.Format("(&(objectCategory=Group)(objectClass=Group)(memberOf={0}))", ReplaceSpecialCharacters(groupDN));
            string functionName = "GetSubgroups";

            var attributeList = new List<string>();
            attributeList.Add(CN.ToLower());
            attributeList.Add(DISTINGUISHEDNAME.ToLower());
            var resultList = new List<DirectoryGroupInfo>();

            LdapSearchResults results = SearchLDAPUnix(objectFilter, attributeList.ToArray());
            // enumerate though results.
            while ((null != results) && (results.hasMore()))
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.next();
                }
                catch (LdapException e)
                {
                    if (results.Count <= 1)
                        debug.DebugLvl(functionName, 1, "Exception, continue to next entry , {0}, {1}", e.InnerException, e.LdapErrorMessage);
                    continue;
                }
                DirectoryGroupInfo directoryGroup = new DirectoryGroupInfo();
                directoryGroup.Props = new Dictionary<string, string>();
                IEnumerator aSetAttributes = nextEntry.getAttributeSet().GetEnumerator();
                while (aSetAttributes.MoveNext())
                {
                    LdapAttribute attribute = (LdapAttribute)aSetAttributes.Current;
                    if (attribute.Name.Equals(CN, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryGroup.GroupName = attribute.StringValue;
                        directoryGroup.Props.Add(attribute.Name.ToLower(), directoryGroup.GroupName);
                    }
                    else if (attribute.Name.Equals(DISTINGUISHEDNAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        directoryGroup.GroupDN = nextEntry.DN;
                        directoryGroup.Props.Add(attribute.Name.ToLower(), directoryGroup.GroupDN);
                    }
                    else
                        directoryGroup.Props.Add(attribute.Name.ToLower(), attribute.StringValue);
                }
                // Added before the visited check, which is why repeated groups can appear more
                // than once in the result.
                resultList.Add(directoryGroup);

                // HashSet.Add returns false for a DN already expanded, which stops the recursion
                // on cycles.
                List<DirectoryGroupInfo> subSubList = visitedDNs.Add(directoryGroup.GroupDN) ? GetSubgroups(directoryGroup.GroupDN, visitedDNs) : null;
                if(subSubList != null && subSubList.Count > 0)
                    resultList.AddRange(subSubList);
            }

            return resultList;
        }

        /// <summary>
        /// Novell variant that finds the groups naming a DN in uniqueMember or member. At the user
        /// level it also matches the search user in memberuid. It recurses into each new group to
        /// find that group's parents. Groups are de-duplicated by CN through
        /// totalGroupInformationTable, rows go into groupsTable in the fixed column order, and at
        /// the user level the POSIX primary group cached by GetPropertiesInNextLevel is added last.
        /// </summary>
        private void GetGroupsForUser(string userDN, ref List<string> totalGroupInformationTable,
            ref DataTable groupsTable, int serviceType, bool isGroup = false)
        {
            List<string> attributeList = new List<string> { OBJECTCLASS, CN };
            string strGroupCN = "";
            string strGroupDN = "";
            string objectClass = "";
            string functionName = "ADAuthenticator:GetGroupsForUser";
            string groupFilter = string.Empty;
            // Group levels omit memberuid, because POSIX memberUid values name logins, not group
            // DNs.
            if (isGroup)
            {
                groupFilter = String.Format("(|(UniqueMember={0})(member={1}))",
                    ReplaceSpecialCharacters(userDN), ReplaceSpecialCharacters(userDN));
            }
            else
            {
                groupFilter = String.Format("(|(UniqueMember={0})(member={1})(memberuid={2}))",
                    ReplaceSpecialCharacters(userDN), ReplaceSpecialCharacters(userDN), ReplaceSpecialCharacters(_searchUserName));
            }

            debug.DebugLvl(functionName, 2, "Filter to get groups is {0}", groupFilter);
            List<string> attributes = new List<string>();
            attributes.AddRange(attributeList.ToArray());

            LdapSearchResults results = SearchLDAPUnix(
                        groupFilter,
                        attributes.ToArray());

            // enumerate though results.
            while ((null != results) && (results.hasMore()))
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.next();
                }
                catch (LdapException e)
                {
                    if (results.Count <= 1)
                        debug.DebugLvl(functionName, 1, "Exception, continue to next entry , {0}, {1}", e.InnerException, e.LdapErrorMessage);
                    continue;
                }

                IEnumerator aSetGroups = nextEntry.getAttributeSet().GetEnumerator();
                while (aSetGroups.MoveNext())
                {
                    LdapAttribute groupAttribute = (LdapAttribute)aSetGroups.Current;
                    if (groupAttribute.Name.Equals(OBJECTCLASS, StringComparison.InvariantCultureIgnoreCase))
                    {
                        objectClass = groupAttribute.StringValue;
                    }
                    strGroupDN = nextEntry.DN;
                    // clean the DN retrieved
                    int n = strGroupDN.IndexOf('/', 7);
                    if (n >= 0 && (strGroupDN.Length > n + 1))
                    {
                        strGroupDN = strGroupDN.Substring(n + 1);
                    }

                    if (groupAttribute.Name.Equals(CN, StringComparison.InvariantCultureIgnoreCase))
                    {
                        strGroupCN = groupAttribute.StringValue;
                    }
                    debug.DebugLvl(functionName, 2, "Group retrieved {0}", strGroupCN);
                    if (!totalGroupInformationTable.Contains(strGroupCN))
                    {
                        /*Object order and it has to be extremely strict
                        *      DISTINGUISHEDNAME, CN -- done  
                        *      Displayname
                        *      SAMACCOUNTNAME
                        *      OBJECTSID
                        *      SIDHISTORY
                        *      OBJECTGUID
                        *      Objectclass
                        */
                        groupsTable.Rows.Add(strGroupDN, strGroupCN, strGroupCN, strGroupCN, "", "", "", objectClass);
                        totalGroupInformationTable.Add(strGroupCN);
                        GetGroupsForUser(strGroupDN, ref totalGroupInformationTable, ref groupsTable, serviceType, true);
                    }
                }
            }
            if (!isGroup)
            {
                // GetPropertiesInNextLevel caches the user's POSIX primary group under the user
                // name as a DN and name pair. It is added here unless a group with that name was
                // already found.
                object unixMappingObject = CacheImpl.Get(_searchUserName, CacheImpl.CacheEntity.LDAPRIDGrp);
                if (unixMappingObject != null && unixMappingObject is KeyValuePair<string,string>)
                {
                    KeyValuePair<string, string> unixGroupInfo = (KeyValuePair<string, string>)unixMappingObject;
                    if (!totalGroupInformationTable.Contains(unixGroupInfo.Value))
                    {
                        groupsTable.Rows.Add(unixGroupInfo.Key, unixGroupInfo.Value, unixGroupInfo.Value, unixGroupInfo.Value, "", "", "", POSIXGROUP);
                        totalGroupInformationTable.Add(unixGroupInfo.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the complete group set of a user (isGroup false) or the parents of a group
        /// (isGroup true) into groupsTable, de-duplicated by CN. For a user it first adds the
        /// primary group, then queries the groups that list the DN directly, and then repeatedly
        /// asks for groups whose member is any group found in the previous round, batch by batch,
        /// until a round adds nothing. For services other than ACTIVEDIRECTORY each directly found
        /// group is also expanded recursively with isGroup set. The POSIX primary group from the
        /// cache is added last.
        /// </summary>
        private void GetGroupsForUserForDynamicLDAP(LdapConnection ldapConnection, string userDN, ref List<string> totalGroupInformationTable,
            ref DataTable groupsTable, int serviceType,bool isGroup = false)
        {
            string[] attributeList = new string[]{CustomizeAttribute(OBJECTCLASS),
                    CustomizeAttribute(CN), CustomizeAttribute(OBJECTSID), CustomizeAttribute(OBJECTGUID)};
            string strGroupCN = "";
            string strGroupDN = "";
            string objectClass = "";
            string functionName = "ADAuthenticator:GetGroupsForUserForDynamicLDAP";

            // A connection passed in wins; otherwise the instance connection is used. With
            // neither, the caller gets an ApplicationException.
            if (ldapConnection == null && _dynamicLDAPConnection == null)
            {
                debug.DebugLvl(functionName, 1, "Root object is null");
                throw new System.ApplicationException(string.Format("Root search object not initiated, "
                    + "please authenticate using proper user name, password and domain name"));
            }
            if (ldapConnection == null)
            {
                ldapConnection = _dynamicLDAPConnection;
            }

            // Holds the DNs found in the current round. The expansion loop below turns them into
            // member filters for the next round.
            HashSet<string> indVreplyGenerationSet = new HashSet<string>();
            LdapSearchResults cumulatingResults;

            if (!isGroup)
            {
                // Reads primaryGroupID and objectSid of the user entry itself with a base-scope
                // search on its DN.
                String basicObjClassQuery = String.Format('('+CustomizeAttribute(OBJECTCLASS)+"=*)");
                String[] primaryGroupRelatedRequiredAttributes = new string[]
                {
                    CustomizeAttribute(PRIMARYGROUPID) , CustomizeAttribute(OBJECTSID),
                };
                cumulatingResults = SearchLDAPUnix(
                        userDN,
                        basicObjClassQuery,
                        LdapConnection.SCOPE_BASE,
                        primaryGroupRelatedRequiredAttributes);
                String primaryGroupID = String.Empty;
                String primaryGroupDN = String.Empty;
                String primaryGroupCommonName = String.Empty;
                byte[] objectSIDBytes = null;
                while (cumulatingResults.hasMore())
                {
                    try
                    {
                        LdapEntry nextEntry = cumulatingResults.next();
                        IEnumerator aSetAttributes = nextEntry.getAttributeSet().GetEnumerator();
                        while (aSetAttributes.MoveNext())
                        {
                            LdapAttribute attribute = (LdapAttribute)aSetAttributes.Current;
                            if (CustomizeAttribute(PRIMARYGROUPID) == attribute.Name)
                            {
                                primaryGroupID = attribute.StringValue;
                            }
                            if (CustomizeAttribute(OBJECTSID) == attribute.Name)
                            {
                                objectSIDBytes = (byte[])attribute.ByteValue;
                            }
                        }
                    }
                    catch (LdapReferralException referralException)
                    {
                        debug.DebugLvl(functionName, 1, "Reffereal Exception while retrieving the primaryGRoupId simple object information for [{0}], exc: [{1}]", userDN, referralException.LdapErrorMessage);
                        debug.DebugLvl(functionName, 1, "Stack trace \n {0}", referralException.StackTrace);
                        continue;
                    }
                    break;
                }
                // Both values are needed, because the group SID is the user's domain part plus the
                // primary group id. Int32.Parse throws on a non-numeric value, which ends the
                // method.
                if (primaryGroupID != string.Empty && objectSIDBytes != null)
                {
                    debug.DebugLvl(functionName, 5, "PrimaryGroupID: [{0}] for dn [{1}]", primaryGroupID, userDN);
                    Int32 primaryGroupIDRelativeIdentifier = Int32.Parse(primaryGroupID);
                    RetrievePrimaryGroupDN(primaryGroupIDRelativeIdentifier, objectSIDBytes, ref primaryGroupDN, ref primaryGroupCommonName);
                }
                // The primary group is recorded only when its name was found. Its DN joins the
                // first round so that its parents are found too.
                if ( primaryGroupCommonName != String.Empty)
                {
                    indVreplyGenerationSet.Add(primaryGroupDN);
                    debug.DebugLvl(functionName, 2, "Group retrieved {0}", primaryGroupCommonName);
                    if (!totalGroupInformationTable.Contains(primaryGroupCommonName))
                    {
                        string primaryGroupSID = "";
                        string primaryGroupGUID = "";
                        // One more base-scope read fetches the primary group's SID and GUID.
                        cumulatingResults = SearchLDAPUnix(primaryGroupDN, basicObjClassQuery, LdapConnection.SCOPE_BASE, attributeList);
                        if (cumulatingResults != null && cumulatingResults.hasMore())
                        {
                            ReadObjectSidAndGuid(cumulatingResults.next(), ref primaryGroupSID, ref primaryGroupGUID);
                        }
                        // Primary group rows carry the SID and GUID read above, an empty SID
                        // history and the fixed class "group". The CN fills the CN, display name
                        // and sAMAccountName columns.
                        groupsTable.Rows.Add(primaryGroupDN, primaryGroupCommonName, primaryGroupCommonName, primaryGroupCommonName, primaryGroupSID, "", primaryGroupGUID, "group");
                        totalGroupInformationTable.Add(primaryGroupCommonName);
                    }
                }
            }

            String allGroupsQuery;
            String[] attributesForAllGroupsQueryRequest = attributeList;
            // For a group only direct listings are needed, because the caller recurses. A user
            // query also adds memberuid so that POSIX groups naming the login are found.
            if (isGroup)
            {
                allGroupsQuery = String.Format("(|(" + CustomizeAttribute("UniqueMember") + "={0})(" + CustomizeAttribute(MEMBER) + "={1}))",
                    ReplaceSpecialCharacters(userDN), ReplaceSpecialCharacters(userDN));
            }
            else if (_serviceType == ACTIVEDIRECTORY)
            {
                // Active Directory resolves nested group membership through the in-chain matching rule
                allGroupsQuery = String.Format("(|(" + CustomizeAttribute("UniqueMember") + "={0})(" + CustomizeAttribute("member:1.2.840.113556.1.4.1941:") +
                    "={1})(" + CustomizeAttribute("memberuid") + "={2}))",
                    ReplaceSpecialCharacters(userDN), ReplaceSpecialCharacters(userDN), ReplaceSpecialCharacters(_searchUserName));
            }
            else
            {
                // For DYNAMIC_LDAP and the other types, member matches the DN directly, so nested
                // groups come from the recursion and the expansion rounds.
                allGroupsQuery = String.Format("(|(" + CustomizeAttribute("UniqueMember") + "={0})(" + CustomizeAttribute(MEMBER) +
                    "={1})(" + CustomizeAttribute("memberuid") + "={2}))",
                    ReplaceSpecialCharacters(userDN), ReplaceSpecialCharacters(userDN), ReplaceSpecialCharacters(_searchUserName));
            }
            
            debug.DebugLvl(functionName, 2, "Filter to get groups is {0}", allGroupsQuery);
            // drebind is false, so an empty answer here does not trigger a rebind in
            // SearchLDAPUnix.
            cumulatingResults = SearchLDAPUnix(
                    allGroupsQuery,
                    attributesForAllGroupsQueryRequest, null, 10, false);
            // The mapped member name is resolved once, for the expansion filters below.
            string memberAttribute = CustomizeAttribute(MEMBER);

                // The try covers the whole loop. An LDAP error outside next() ends this stage but
                // keeps the rows already added.
                try
                {
                    while (cumulatingResults.hasMore())
                    {                     
                        LdapEntry nextEntry = new LdapEntry();
                        try
                        {
                            nextEntry = cumulatingResults.next();
                        }
                        catch (LdapException)
                        {
                            debug.DebugLvl(functionName, 2, "Exception thrown for filter {0}", allGroupsQuery);
                            continue;
                        }
                        // Every returned group's DN goes into the next round, even when its CN was
                        // already recorded.
                        strGroupDN = nextEntry.DN;
                        string strGroupSID = "";
                        string strGroupGUID = "";
                        ReadObjectSidAndGuid(nextEntry, ref strGroupSID, ref strGroupGUID);
                        indVreplyGenerationSet.Add(strGroupDN);
                        IEnumerator aSetGroups = nextEntry.getAttributeSet().GetEnumerator();
                        while (aSetGroups.MoveNext())
                        {
                            LdapAttribute groupAttribute = (LdapAttribute)aSetGroups.Current;
                            if (CustomizeAttribute(OBJECTCLASS) == groupAttribute.Name)
                            {
                                string[] values = groupAttribute.StringValueArray;
                                foreach (var value in values)
                                {
                                    objectClass = groupAttribute.StringValue;
                                }
                            }

                            if (CustomizeAttribute(CN) == groupAttribute.Name)
                            {
                                strGroupCN = groupAttribute.StringValue;
                            }
                        }
                        debug.DebugLvl(functionName, 2, "Group retrieved {0}", strGroupCN);
                        // Groups are de-duplicated by CN, not DN, so two groups with the same CN
                        // in different containers are recorded once.
                        if (!totalGroupInformationTable.Contains(strGroupCN))
                        {
                            groupsTable.Rows.Add(strGroupDN, strGroupCN, strGroupCN, strGroupCN, strGroupSID, "", strGroupGUID, objectClass);
                            totalGroupInformationTable.Add(strGroupCN);
                            // For ACTIVEDIRECTORY the in-chain filter has already returned the
                            // nested groups, so only other services recurse here.
                            if (_serviceType != ACTIVEDIRECTORY)
                            {
                                GetGroupsForUserForDynamicLDAP(ldapConnection, strGroupDN, ref totalGroupInformationTable, ref groupsTable, serviceType, true);
                            }
                        }
                    }
                }
                catch (LdapReferralException referralException)
                {
                    debug.DebugLvl(functionName, 1, "Reffereal Exception while retrieving the filter for [{0}], exc: [{1}]", allGroupsQuery, referralException.LdapErrorMessage);
                    debug.DebugLvl(functionName, 1, "Stack trace \n {0}", referralException.StackTrace);
                }
                catch (LdapException ldapException)
                {
                    debug.DebugLvl(functionName, 1, "Ldap Exception while retrieving the filter for [{0}], exc: [{1}]", allGroupsQuery, ldapException.LdapErrorMessage);
                    debug.DebugLvl(functionName, 1, "Stack trace \n {0}", ldapException.StackTrace);
                }
                catch (System.Exception exc)
                {
                    debug.DebugLvl(functionName, 1, " Exception while retrieving the filter for [{0}], exc: [{1}]", allGroupsQuery, exc.InnerException);
                    debug.DebugLvl(functionName, 1, "Stack trace \n {0}", exc.StackTrace);
                }

            // The expansion runs only when some group was found. Each round takes the DNs found in
            // the previous one.
            if (totalGroupInformationTable.Count > 0)
            {
                List<String> levelGenerationList = new List<string>();
                levelGenerationList.AddRange(indVreplyGenerationSet);
                bool generationGotSufficientlyEnhancedInSize = true;
                while (generationGotSufficientlyEnhancedInSize)
                {
                    levelGenerationList = new List<string>(indVreplyGenerationSet);
                    indVreplyGenerationSet.Clear();
                    generationGotSufficientlyEnhancedInSize = false;
                    // Each query ORs up to batchCount member clauses, and a batch closes when i
                    // reaches a multiple of batchCount, so batchCount must be at least 1. Example
                    // with batchCount 2 and DNs [a, b, c]: first "(|(member=a)(member=b))", then
                    // "(member=c)" alone.
                    int batchCount = dmConf.getLDAPBatchCount();
                    int i = 0;
                    while (i < levelGenerationList.Count)
                    {
                        String groupWiseUserQuery = String.Empty;
                        int filteredEntries = 0;
                        while (i < levelGenerationList.Count)
                        {
                            String userInAGroup = levelGenerationList[i];
                            groupWiseUserQuery += String.Format("({0}={1})", memberAttribute, ReplaceSpecialCharacters(userInAGroup));
                            i++;
                            filteredEntries++;
                            if (i % batchCount == 0)
                            {
                                break;
                            }
                        }
                        // A single clause is left without the OR wrapper.
                        if (filteredEntries > 1)
                        {
                            groupWiseUserQuery = "(|" + groupWiseUserQuery + ")";
                        }
                        // The mapped FilterGroup text narrows the batch to group objects:
                        // "(&<FilterGroup>(|(member=a)(member=b)))".
                        groupWiseUserQuery = "(&" + CustomizeAttribute("FilterGroup") + groupWiseUserQuery + ")";
                        cumulatingResults = SearchLDAPUnix(
                            groupWiseUserQuery,
                            attributeList);
                        try
                        {
                            while (cumulatingResults != null && cumulatingResults.hasMore())
                            {
                                LdapEntry nextEntry = new LdapEntry();
                                try
                                {
                                    nextEntry = cumulatingResults.next();
                                }
                                catch (LdapException exc)
                                {
                                    if (cumulatingResults.Count <= 1)
                                        debug.DebugLvl(functionName, 2, " Failed to retireved attribute  {0}", exc.LdapErrorMessage);
                                    continue;
                                }
                                strGroupDN = nextEntry.DN;
                                string strGroupSID = "";
                                string strGroupGUID = "";
                                ReadObjectSidAndGuid(nextEntry, ref strGroupSID, ref strGroupGUID);
                                IEnumerator aSetGroups = nextEntry.getAttributeSet().GetEnumerator();
                                while (aSetGroups.MoveNext())
                                {
                                    LdapAttribute groupAttribute = (LdapAttribute)aSetGroups.Current;
                                    if (CustomizeAttribute(OBJECTCLASS) == groupAttribute.Name)
                                    {
                                        objectClass = groupAttribute.StringValue;
                                    }

                                    if (CustomizeAttribute(CN) == groupAttribute.Name)
                                    {
                                        strGroupCN = groupAttribute.StringValue;
                                    }
                                }

                                // Only groups that are new by CN start the next round. When none
                                // are new the flag stays false and the loop ends, which also stops
                                // at membership cycles.
                                if (!totalGroupInformationTable.Contains(strGroupCN))
                                {
                                    generationGotSufficientlyEnhancedInSize = true;
                                    indVreplyGenerationSet.Add(strGroupDN);
                                    debug.DebugLvl(functionName, 2, "Group retrieved {0}", strGroupCN);
                                    groupsTable.Rows.Add(strGroupDN, strGroupCN, strGroupCN, strGroupCN, strGroupSID, "", strGroupGUID, objectClass);
                                    totalGroupInformationTable.Add(strGroupCN);
                                }
                            }
                        }
                        catch (LdapReferralException referralException)
                        {
                            debug.DebugLvl(functionName, 1, "Reffereal Exception while retrieving the filter for [{0}], exc: [{1}]", groupWiseUserQuery, referralException.LdapErrorMessage);
                            debug.DebugLvl(functionName, 1, "Stack trace \n {0}", referralException.StackTrace);
                        }
                        catch (LdapException ldapException)
                        {
                            debug.DebugLvl(functionName, 1, "Ldap Exception while retrieving the filter for [{0}], exc: [{1}]", groupWiseUserQuery, ldapException.LdapErrorMessage);
                            debug.DebugLvl(functionName, 1, "Stack trace \n {0}", ldapException.StackTrace);
                        }
                        catch (System.Exception exc)
                        {
                            debug.DebugLvl(functionName, 1, " Exception while retrieving the filter for [{0}], exc: [{1}]", groupWiseUserQuery, exc.InnerException);
                            debug.DebugLvl(functionName, 1, "Stack trace \n {0}", exc.StackTrace);
                        }
                    }
                }
            }
            // Same cached POSIX primary group step as in GetGroupsForUser, done once at the user
            // level.
            if (!isGroup)
            {
                object unixMappingObject = CacheImpl.Get(_searchUserName, CacheImpl.CacheEntity.LDAPRIDGrp);
                if (unixMappingObject != null && unixMappingObject is KeyValuePair<string, string>)
                {
                    KeyValuePair<string, string> unixGroupInfo = (KeyValuePair<string, string>)unixMappingObject;
                    if (!totalGroupInformationTable.Contains(unixGroupInfo.Value))
                    {
                        groupsTable.Rows.Add(unixGroupInfo.Key, unixGroupInfo.Value, unixGroupInfo.Value, unixGroupInfo.Value, "", "", "", POSIXGROUP);
                        totalGroupInformationTable.Add(unixGroupInfo.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the mapped objectSid and objectGUID of an entry into string form. Absent
        /// attributes leave the passed values unchanged.
        /// </summary>
        private void ReadObjectSidAndGuid(LdapEntry entry, ref string strSID, ref string strGUID)
        {
            IEnumerator attributes = entry.getAttributeSet().GetEnumerator();
            while (attributes.MoveNext())
            {
                LdapAttribute attribute = (LdapAttribute)attributes.Current;
                if (CustomizeAttribute(OBJECTSID) == attribute.Name)
                {
                    new UMDataConversionWrapper().ManagedConvertSIDToStringSID(attribute.ByteValue, ref strSID);
                }
                if (CustomizeAttribute(OBJECTGUID) == attribute.Name)
                {
                    strGUID = new Guid(attribute.ByteValue).ToString();
                }
            }
        }

        /// <summary>
        /// Fills the group lists for a DN, either from the LDAPParentGrp cache or, on a miss for
        /// ACTIVEDIRECTORY and DYNAMIC_LDAP, from GetGroupsForUserForDynamicLDAP, and caches the
        /// table under the DN. The group lists are then cleared and rebuilt row by row. Errors are
        /// logged and swallowed, and the lists then keep whatever state they had reached.
        /// </summary>
        private void GetGroupDNswithCacheLookup(string userDN)
        {
            string functionName = "ADAuthenticator:GetGroupDNswithCacheLookup";

            // First check if information about the parent groups is present in the cache
            DataTable currentOutput = _parentGroupInfoTable.Clone();
            try
            {
                // JUMPCLOUD lookups use the login DN from the bind instead of the DN passed in.
                if (_serviceType == JUMPCLOUD)
                {
                    userDN = _currentLoginFQUserName;
                }
                // Cached tables are shared by DN, so every instance looking up the same DN gets
                // the same group set until the entry leaves the cache.
                object groupInfoObject = CacheImpl.Get(userDN, CacheImpl.CacheEntity.LDAPParentGrp);
                bool isNotPresentInCache = true;
                if (groupInfoObject != null && groupInfoObject is DataTable)
                {
                    currentOutput = groupInfoObject as DataTable;
                    if (currentOutput != null)
                    {
                        isNotPresentInCache = false;
                        debug.DebugLvl(functionName, 3, "Object parent group information for object  [{0}] found in cache", userDN);
                    }
                    else
                    {
                        debug.DebugLvl(functionName, 2, @"Info: Object [{0}] information is empty in the parent group cache...", userDN);
                    }
                }
                if (isNotPresentInCache)
                {
                    debug.DebugLvl(functionName, 3, "Object parent group information for object [{0}] not found in cache, retrieving from AD", userDN);
                    //Prepare the lists
                    List<String> attributesToRequest = new List<string>();                    
                    attributesToRequest.Add(MEMBEROF);
                    attributesToRequest.Add(PRIMARYGROUPID);
                    attributesToRequest.Add(OBJECTSID);
                    attributesToRequest.Add(SIDHISTORY);
                    attributesToRequest.Add(OBJECTGUID);
                    attributesToRequest.Add(CN);
                    attributesToRequest.Add(SAMACCOUNTNAME);
                    attributesToRequest.Add(DISPLAYNAME);
                    attributesToRequest.Add(DISTINGUISHEDNAME);
                    attributesToRequest.Add(OBJECTCLASS);

                    List<string> totalGroupInformationTable = new List<string>();

                    // Only these two types query the directory here. The stopwatch just logs how
                    // long the group walk took.
                    if (_serviceType == DYNAMIC_LDAP || _serviceType == ACTIVEDIRECTORY)
                    {
                        System.Diagnostics.Stopwatch sw = Stopwatch.StartNew();
                        GetGroupsForUserForDynamicLDAP(null, userDN, ref totalGroupInformationTable,
                            ref currentOutput, _serviceType , false);
                        sw.Stop();
                        debug.DebugLvl(functionName, 1, "LDAP time taken to get user group for user[{0}] : [{1}]", userDN, sw.ElapsedMilliseconds);
                    }
                    // The write lock is taken only after the directory walk, so the slow part runs
                    // unlocked and only the re-check and the add are serialised.
                    lockObj.EnterWriteLock();
                    debug.DebugLvl(functionName, 3, "Getting cache object");
                    groupInfoObject = CacheImpl.Get(userDN, CacheImpl.CacheEntity.LDAPParentGrp);
                    debug.DebugLvl(functionName, 3, "recived  cache object");
                    if (groupInfoObject != null && groupInfoObject is DataTable)
                    {
                        DataTable newOutput = groupInfoObject as DataTable;
                        if (newOutput != null)
                        {
                            isNotPresentInCache = false;
                            currentOutput = newOutput;
                            debug.DebugLvl(functionName, 3, "Object parent group information for object  [{0}] found in cache in second lookup", userDN);
                        }
                        else
                        {
                            debug.DebugLvl(functionName, 2, @"Info: Object [{0}] information is empty in the parent group cache...", userDN);
                        }
                    }
                    if (isNotPresentInCache)
                    {
                        // Besides the table, records under "UserDN_<guid>" which DN belongs to the
                        // current search user's GUID. Reading ADUserGUID may itself query the
                        // directory if the GUID is not known yet.
                        CacheImpl.Add(string.Format("UserDN_{0}", ADUserGUID), (object)userDN);
                        CacheImpl.Add(userDN, currentOutput, CacheImpl.CacheEntity.LDAPParentGrp);
                    }

                    lockObj.ExitWriteLock();
                }
                // From here on the table comes from either the cache or the fresh walk; the lists
                // are built the same way in both cases.
                debug.DebugLvl(functionName, 2, "User [{0}] is part of [{1}] groups (direct/indirect)", userDN, currentOutput.Rows.Count);
                String lastCommonName = string.Empty;
                String lastObjectGuid = string.Empty;
                // Cleared before refilling so that the lists reflect only this DN's groups, in
                // table order.
                _groupDNs.Clear();
                _groupCommonNames.Clear();
                _groupObjects.Clear();
                _groupNames.Clear();
                _groupGUIDs.Clear();
                _groupSIDs.Clear();
                foreach (DataRow groupRow in currentOutput.Rows)
                {
                    string strGroupDN = groupRow[DISTINGUISHEDNAME] as string;
                    _groupDNs.Add(strGroupDN);
                    debug.DebugLvl(functionName, 3, "Group: [{0}]", strGroupDN);

                    _groupCommonNames.Add(lastCommonName = groupRow[CN] as string);
                    _groupNames.Add(groupRow[SAMACCOUNTNAME] as string);
                    _groupGUIDs.Add(lastObjectGuid = groupRow[OBJECTGUID] as string);
                    _groupObjects.Add(new ADObject { objectGuid = lastObjectGuid, objectName = lastCommonName });
                    _groupSIDs.Add(groupRow[OBJECTSID] as string);
                    // SID history is an empty string when absent, so only a real value adds a
                    // second SID for the group. Several history SIDs arrive already joined with
                    // ';' in this one entry.
                    if ((groupRow[SIDHISTORY] as string).Length > 1)
                    {
                        _groupSIDs.Add(groupRow[SIDHISTORY] as string);
                    }
                }
            }
            catch (System.Exception preExc)
            {
                // A failure inside the write lock must not leave it held for the other threads.
                if (lockObj.IsWriteLockHeld)
                {
                    lockObj.ExitWriteLock();
                }
                debug.DebugLvl(functionName, 1, "Exception while retrieving the parent group info for object [{0}], exc: [{1}] , stack trace[{2}]", userDN, preExc.Message,preExc.StackTrace);
            }
        }

        /// <summary>
        /// Returns the DN and name of the group with the given escaped SID, from the LDAPRIDGrp
        /// cache or through GetPrimaryGroupDN. The DN is cached under the SID string and the name
        /// under that string plus "_cn". An empty DN counts as a cached answer too, so a group that
        /// was not found stays empty while that entry lasts.
        /// </summary>
        public void GetPrimaryGroupDN2(string strPrimaryGroupSID, ref string strPrimaryGroupDN, ref String strPrimaryGroupName)
        {
            string functionName = "ADAuthenticator:GetPrimaryGroupDN2";
            try
            {
                object primaryGroupObject = CacheImpl.Get(strPrimaryGroupSID, CacheImpl.CacheEntity.LDAPRIDGrp);
                bool isNotPresentInCache = true;
                if (primaryGroupObject != null && primaryGroupObject is string)
                {
                    strPrimaryGroupDN = primaryGroupObject as string;
                    strPrimaryGroupName = CacheImpl.Get(strPrimaryGroupSID + "_" + CN, CacheImpl.CacheEntity.LDAPRIDGrp) as string ?? "";
                    isNotPresentInCache = false;
                    debug.DebugLvl(functionName, 3, "Primary Group for SID [{0}] found in cache [{1}]", strPrimaryGroupSID, strPrimaryGroupDN);
                }

                if (isNotPresentInCache)
                {
                    debug.DebugLvl(functionName, 3, "Primary Group for SID [{0}] not found in cache, retrieving from AD", strPrimaryGroupSID);

                    GetPrimaryGroupDN(strPrimaryGroupSID, ref strPrimaryGroupDN, ref strPrimaryGroupName);
                    lockObj.EnterWriteLock();
                    primaryGroupObject = CacheImpl.Get(strPrimaryGroupSID, CacheImpl.CacheEntity.LDAPRIDGrp);
                    if (primaryGroupObject != null && primaryGroupObject is string)
                    {
                        string localPrimaryGroupDN = primaryGroupObject as string;
                        if (localPrimaryGroupDN.Length > 0)
                        {
                            strPrimaryGroupDN = localPrimaryGroupDN;
                        }
                        isNotPresentInCache = false;
                    }

                    if (isNotPresentInCache)
                    {
                        CacheImpl.Add(strPrimaryGroupSID, strPrimaryGroupDN, CacheImpl.CacheEntity.LDAPRIDGrp);
                        CacheImpl.Add(strPrimaryGroupSID + "_" + CN, strPrimaryGroupName, CacheImpl.CacheEntity.LDAPRIDGrp);
                    }

                    lockObj.ExitWriteLock();
                }
            }
            catch (System.Exception preExc)
            {
                // A failure inside the write lock must not leave it held for the other threads.
                if (lockObj.IsWriteLockHeld)
                {
                    lockObj.ExitWriteLock();
                }
                debug.DebugLvl(functionName, 1, "Exception while retrieving the primary group DN for SID [{0}], exc: [{1}]",
                    strPrimaryGroupSID, preExc.Message);
            }
        }

        bool IsEncodedValue(String pwchValue)
        {
            if (pwchValue.Contains(CVGX_COLONW))
            {
                return true;
            }
            return false;
        }

        // converts value into real GUID form - real guid = 16 bytes
        
        byte[] decodeValue(String input)
        {
            String base64String = input.Substring(CVGX_COLONW.Length);
            byte[] retVal = new byte[16];
            decodeBase64(base64String, ref retVal);
            return retVal;
        }
        
        // conversion routine
       
        private int decodeBase64(String src, ref byte[] destP)
        {
            int retVal = 0;
            String source = null;
            int iIndex = 0;
            byte bRetVal, b64;

            int uiLen = src.Length;
            source = src;
            int i = 0;
            int k = 0;
            for (int j = 0; j < uiLen / 4; j++)
            {
                iIndex = s_cszBase64.IndexOf(source[i]);
                bRetVal = (byte)iIndex;

                bRetVal <<= 2;
                iIndex = s_cszBase64.IndexOf(source[i + 1]);
                b64 = (byte)iIndex;

                b64 >>= 4;
                retVal++;
                destP[k] = (byte)(bRetVal | b64);
                if (source[i + 2] == '=')
                {
                    return retVal;
                }
                bRetVal = (byte)iIndex;

                bRetVal <<= 4;
                iIndex = s_cszBase64.IndexOf(source[i + 2]);
                b64 = (byte)iIndex;

                b64 >>= 2;
                retVal++;
                destP[k + 1] = (byte)(bRetVal | b64);
                if (source[i + 3] == '=')
                {
                    return retVal;
                }
                bRetVal = (byte)iIndex;

                bRetVal <<= 6;
                iIndex = s_cszBase64.IndexOf(source[i + 3]);
                retVal++;
                destP[k + 2] = (byte)(bRetVal | iIndex);
                i += 4;
                k += 3;
            }
            return retVal;
        }

        private void GetPropertiesInNextLevel(DirectorySearcher search, string searchfilterClass,
            List<String> propertiesToFetch, ref HashSet<String> outList,
                List<string> listOfCurrentGen, ref object datastructure)
        {
            string functionName = "ADAuthenticator:GetPropertiesInNextLevel";

            if (_serviceType == ACTIVEDIRECTORY && dmConf.isReferralChasingTurnedOn())   // Support for selective referral chasing
            {
                search.ReferralChasing = ReferralChasingOption.All;
            }
            else
            {
                search.ReferralChasing = ReferralChasingOption.None;
            }
            int lastIndex = search.SearchRoot.Path.LastIndexOf('/');

            string basePath = search.SearchRoot.Path;
            string normalSearchPath = basePath;
            if (lastIndex > search.SearchRoot.Path.IndexOf('/') + 1)
            {
                normalSearchPath = search.SearchRoot.Path.Substring(0, lastIndex);
            }
            int batchCount = dmConf.getLDAPBatchCount();

            for (int i = 0; i < listOfCurrentGen.Count; )
            {
                String localFilter = "";
                int localCount = 0;
                if (search.ReferralChasing == ReferralChasingOption.All && searchfilterClass.Equals(DISTINGUISHEDNAME))
                {
                    if (listOfCurrentGen[i].Length == 0)
                    {
                        //There are cases when blank strings are returned by proxy addresses. Moving on to protect AD.
                        i++;
                        continue;
                    }
                    StringBuilder pathBuilder = new StringBuilder();
                    pathBuilder.Append(normalSearchPath);
                    pathBuilder.Append('/');
                    pathBuilder.Append(listOfCurrentGen[i]);
                    search.SearchRoot.Path = pathBuilder.ToString();
                    //Take care of the first batch , the second one will be handled in the standard manner
                    localFilter = String.Format("({0}={1})", searchfilterClass, ReplaceSpecialCharacters(listOfCurrentGen[i]));
                    i++;
                }
                else
                {
                    while (i < listOfCurrentGen.Count)
                    {
                        String distinguishedName = listOfCurrentGen[i];
                        localFilter += String.Format("({0}={1})", searchfilterClass, ReplaceSpecialCharacters(distinguishedName));
                        i++;
                        localCount++;
                        if (i % batchCount == 0)
                        {
                            break;
                        }
                    }
                    if (localCount > 1)
                    {
                        localFilter = "(|" + localFilter + ")";
                    }
                }
                search.Filter = localFilter;

                search.PropertiesToLoad.Clear();
                search.PropertiesToLoad.AddRange(propertiesToFetch.ToArray());
                debug.DebugLvl(functionName, 3, "Firing the LDAP query [{0}]", search.Filter);
                var unmngdWrapper = new UMDataConversionWrapper();
                using (SearchResultCollection result = search.FindAll())
                {
                    if (result != null)
                    {
                        ResultPropertyValueCollection rpc = null;
                        byte[] objSID = null;

                        foreach (SearchResult searchResult in result)
                        {
                             string objectClass = "";
                             string cn = "";
                             string displayName = "";
                             string samAccountName = "";
                             string mailAddress = "";
                             string proxyAddresses = "";
                             string strObjectSid = "";
                             string strSidHistory = "";
                             string strObjectGUID = "";
                             string strUserprincipalname = "";
                            String localDN = "";
                            if (_serviceType == ORACLE || _serviceType == OPEN_LDAP)
                            {
                                localDN = searchResult.Path;
                                int seppos = localDN.IndexOf('/', 7);
                                if ((seppos >= 0) && (localDN.Length > seppos + 1))
                                {
                                    localDN = localDN.Substring(seppos + 1);
                                }
                                if (localDN == null || localDN.Length == 0)
                                {
                                    debug.DebugLvl(functionName, 5, "Error: Unable to obtain DN, continue with next search result");
                                    continue;
                                }
                            }
                            else
                            {
                                rpc = searchResult.Properties[DISTINGUISHEDNAME];
                                if (rpc != null && rpc.Count > 0)
                                {
                                    localDN = rpc[0] as string;
                                    if (localDN == null || localDN.Length == 0)
                                    {
                                        debug.DebugLvl(functionName, 5, "Error: Unable to obtain DN, coninuing with next search result");
                                        continue;
                                    }
                                }
                            }

                            //The information in the objectclass is useful in the situation where the user information
                            // is being obtained rather than the group information
                            rpc = searchResult.Properties[OBJECTCLASS];
                            if (rpc != null)
                            {
                                for (int i2 = 0; i2 < rpc.Count; i2++)
                                {
                                    objectClass = rpc[i2] as string;
                                }
                            }

                            rpc = searchResult.Properties[_serviceType == JUMPCLOUD || _serviceType == OPENDIRECTORY?
                                JC_UID : SAMACCOUNTNAME];
                            if (rpc != null)
                            {
                                for (int i2 = 0; i2 < rpc.Count; i2++)
                                {
                                    samAccountName = rpc[i2] as string;
                                }
                            }
                            if (_serviceType == ORACLE || _serviceType == OPEN_LDAP)
                            {
                                rpc = searchResult.Properties[_namingAttribute];
                                if (rpc != null)
                                {
                                    for (int i2 = 0; i2 < rpc.Count; i2++)
                                    {
                                        samAccountName = rpc[i2] as string;
                                    }
                                }
                            }

                            rpc = searchResult.Properties[_serviceType == JUMPCLOUD || _serviceType == OPENDIRECTORY
                                                             || _serviceType == ORACLE || _serviceType == OPEN_LDAP ? 
                                                          CN : DISPLAYNAME];
                            if (rpc != null && rpc.Count > 0)
                            {
                                displayName = rpc[0] as string;
                            }
                            rpc = searchResult.Properties[CN];
                            if (rpc != null && rpc.Count > 0)
                            {
                                cn = rpc[0] as string;
                            }

                            if (searchResult.Properties[OBJECTSID] != null && searchResult.Properties[OBJECTSID].Count > 0)
                            {
                                rpc = searchResult.Properties[OBJECTSID];
                                if (rpc != null && rpc.Count > 0)
                                {
                                    objSID = rpc[0] as byte[];
                                    if (objSID != null)
                                    {
                                        unmngdWrapper.ManagedConvertSIDToStringSID(objSID, ref strObjectSid);
                                    }
                                }
                            }
                            //Begin get Sid History
                            rpc = searchResult.Properties[SIDHISTORY];
                            if (rpc != null)
                            {
                                StringBuilder sidHistoryString = new StringBuilder();
                                bool isFirst = true;
                                for (int i4 = 0; i4 < rpc.Count; i4++)
                                {
                                    string tempSIDHistory = "";
                                    try
                                    {
                                        unmngdWrapper.ManagedConvertSIDToStringSID(rpc[i4] as byte[], ref tempSIDHistory);
                                    }
                                    catch (System.ApplicationException appExc)
                                    {
                                        debug.DebugLvl(functionName, 1, "Exception in converting SID history to string [{0}] [{1}] [{2}] [{4}] [{5}]",
                                            appExc.Message, appExc.InnerException, appExc.Source, appExc.StackTrace, appExc.TargetSite);
                                        continue;
                                    }

                                    if (tempSIDHistory != null)
                                    {
                                        if (isFirst)
                                        {
                                            sidHistoryString.Append(tempSIDHistory);
                                            isFirst = false;
                                        }
                                        else
                                        {
                                            sidHistoryString.Append(";");
                                            sidHistoryString.Append(tempSIDHistory);
                                        }
                                    }
                                }
                                strSidHistory = sidHistoryString.ToString();
                            }

                            if (_serviceType == OPENDIRECTORY )
                            {
                                rpc = searchResult.Properties[APPLE_UIDNUMBER];
                            }
                            else if (_serviceType == ORACLE)
                            {
                                rpc = searchResult.Properties[_guidAttribute];

                                if (rpc == null || rpc.Count <= 0)
                                {
                                    rpc = searchResult.Properties[JC_UIDNUMBER];
                                }
                            }
                            else if (_serviceType == OPEN_LDAP)
                            {
                                rpc = searchResult.Properties[_guidAttribute];
                            }
                            else
                            {
                                rpc = searchResult.Properties[_serviceType == JUMPCLOUD ?
                                    JC_UIDNUMBER : OBJECTGUID];
                            }
                            if (rpc != null && rpc.Count > 0)
                            {
                                try
                                {
                                    if (_serviceType == JUMPCLOUD)
                                    {
                                        string str1 = _currentLoginFQUserName;
                                        strObjectGUID = str1.Substring(str1.IndexOf("o=") + 2, str1.IndexOf(",dc=jumpcloud") - str1.IndexOf("o=") - 2) + "-" + rpc[0];
                                    }
                                    else if (_serviceType == OPENDIRECTORY)
                                    {
                                        strObjectGUID = rpc[0] as string;
                                        debug.DebugLvl(functionName, 1, "Obtained object GUID [{0}]", strObjectGUID);
                                    }
                                    else if (_serviceType == ORACLE)
                                    {
                                        strObjectGUID = (rpc[0]).ToString();
                                        debug.DebugLvl(functionName, 1, "Obtained object GUID [{0}]", strObjectGUID);
                                    }
                                    else if (_serviceType == OPEN_LDAP)
                                    {

                                        byte[] objGuid = rpc[0] as byte[];
                                        if (objGuid == null || objGuid.Length == 0)
                                        {
                                            if (rpc[0].ToString().Length == 0)
                                                strObjectGUID = Guid.Empty.ToString();
                                            else {
                                                strObjectGUID = rpc[0].ToString();
                                            }
                                            if (IsEncodedValue(strObjectGUID))
                                            {
                                                Guid realGuid = new Guid(decodeValue(strObjectGUID));
                                                strObjectGUID = realGuid.ToString();
                                            }
                                        }
                                        else
                                        {
                                            strObjectGUID = System.Text.Encoding.UTF8.GetString(objGuid);
                                        }
                                        debug.DebugLvl(functionName, 1, "Obtained object GUID [{0}]", strObjectGUID);
                                    }
                                    else
                                    {
                                        byte[] objGuid = rpc[0] as byte[];
                                        if (objGuid == null || objGuid.Length == 0)
                                        {
                                            strObjectGUID = Guid.Empty.ToString();
                                        }
                                        else
                                        {
                                            strObjectGUID = new Guid(objGuid).ToString();
                                        }
                                    }
                                }
                                catch (System.ApplicationException appExc)
                                {
                                    debug.DebugLvl(functionName, 1, "Exception [{0}] [{1}] [{2}] [{3}] [{4}]",
                                        appExc.Message, appExc.InnerException, appExc.Source, appExc.StackTrace, appExc.TargetSite);
                                }
                            }

                            rpc = searchResult.Properties[SMTPMAILADDRESS];
                            if (_serviceType == ORACLE)
                            {
                                if (rpc == null || rpc.Count <= 0)
                                {
                                    rpc = searchResult.Properties[AdAuthenticatorConsts.GECOS];
                                    if (rpc != null && rpc.Count > 0)
                                    {
                                        if (!(rpc[0] as string).Contains("@"))
                                            rpc = null;
                                    }
                                }
                            }

                            if (rpc != null && rpc.Count > 0)
                            {
                                mailAddress = rpc[0] as string;
                            }
                            rpc = searchResult.Properties[USERPRINCIPALNAME];
                            if (rpc != null && rpc.Count > 0)
                            {
                                strUserprincipalname = rpc[0] as string;
                            }
                            rpc = searchResult.Properties[PROXYADDRESSES];
                            if (rpc != null && rpc.Count > 0)
                            {
                                foreach (string strProxies in rpc)
                                {
                                    if (strProxies.StartsWith(string.Format("{0}:", SMTP), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        proxyAddresses += strProxies;
                                        proxyAddresses += ";";
                                    }
                                }
                            }
                            debug.DebugLvl(functionName, 5, "object DN [{0}] displayname [{1}], samaccountname [{2}], commonname [{3}], smtpmailaddress [{4}], " +
                                "userprincipalname [{5}], proxysmtpAddress [{6}] objectClass [{7}]", localDN, displayName, samAccountName, cn,
                                mailAddress, strUserprincipalname, proxyAddresses, objectClass);

                            try
                            {
                                if (datastructure is DataTable)
                                {
                                    (datastructure as DataTable).Rows.Add(localDN, cn, displayName, samAccountName, strObjectSid,
                                    strSidHistory, strObjectGUID, objectClass);
                                }
                                if (datastructure is Dictionary<string, string>)
                                {
                                    Dictionary<string, string> objectInfoAddRef = datastructure as Dictionary<string, string>;
                                    objectInfoAddRef.Add(DISTINGUISHEDNAME, localDN);
                                    objectInfoAddRef.Add(CN, cn);
                                    objectInfoAddRef.Add(DISPLAYNAME, displayName);
                                    objectInfoAddRef.Add(SAMACCOUNTNAME, samAccountName);
                                    objectInfoAddRef.Add(OBJECTSID, strObjectSid);
                                    objectInfoAddRef.Add(SIDHISTORY, strSidHistory);
                                    objectInfoAddRef.Add(OBJECTGUID, strObjectGUID);
                                    objectInfoAddRef.Add(SMTPMAILADDRESS, mailAddress);
                                    objectInfoAddRef.Add(USERPRINCIPALNAME, strUserprincipalname);
                                    objectInfoAddRef.Add(PROXYADDRESSES, proxyAddresses);
                                    objectInfoAddRef.Add(OBJECTCLASS, objectClass);
                                }
                            }
                            catch (Exception addExc)
                            {
                                debug.DebugLvl(functionName, 4, "Not Adding group to datastructure because of the exception {0}", addExc.Message);
                            }

                            if (_serviceType == OPEN_LDAP || _serviceType == ORACLE)
                            {
                                if (searchResult.Properties[AdAuthenticatorConsts.GID_NUMBER] != null && searchResult.Properties[AdAuthenticatorConsts.GID_NUMBER].Count > 0)
                                {
                                    int primaryGroupIDRelativeIdentifier = 0;
                                    rpc = searchResult.Properties[AdAuthenticatorConsts.GID_NUMBER];
                                    if (rpc != null && rpc.Count > 0)
                                    {
                                        primaryGroupIDRelativeIdentifier = (int)rpc[0];

                                        debug.DebugLvl(functionName, 5, "PrimaryGroupID: [{0}]", primaryGroupIDRelativeIdentifier.ToString());
                                        string strPrimaryGroupDN = string.Empty;
                                        string groupName = string.Empty;
                                        GetPrimaryGroupDNFromGID(search, primaryGroupIDRelativeIdentifier, ref strPrimaryGroupDN, ref groupName);
                                        if(!string.IsNullOrEmpty(strPrimaryGroupDN) && !string.IsNullOrEmpty(groupName))
                                            CacheImpl.Add(samAccountName, new KeyValuePair<string,string>(strPrimaryGroupDN, groupName), CacheImpl.CacheEntity.LDAPRIDGrp);

                                        debug.DebugLvl(functionName, 5, "Found parent group name DN [{0}] for object [{1}]", strPrimaryGroupDN, localDN);
                                        outList.Add(strPrimaryGroupDN);
                                    }
                                }
                            }
                            if (propertiesToFetch.Contains(MEMBEROF))
                            {
                                rpc = searchResult.Properties[MEMBEROF];
                                if (rpc != null)
                                {
                                    for (int i3 = 0; i3 < rpc.Count; i3++)
                                    {

                                        string strParentGroupDN = rpc[i3] as string;
                                        if (strParentGroupDN != null)
                                        {
                                            debug.DebugLvl(functionName, 5, "Found parent group name DN [{0}] for object [{1}]", strParentGroupDN, localDN);
                                            outList.Add(strParentGroupDN);
                                        }
                                    }
                                }

                                if (searchResult.Properties[PRIMARYGROUPID] != null && searchResult.Properties[PRIMARYGROUPID].Count > 0)
                                {
                                    int primaryGroupIDRelativeIdentifier = 0;
                                    rpc = searchResult.Properties[PRIMARYGROUPID];
                                    if (rpc != null && rpc.Count > 0)
                                    {
                                        primaryGroupIDRelativeIdentifier = (int)rpc[0];

                                        debug.DebugLvl(functionName, 5, "PrimaryGroupID: [{0}]", primaryGroupIDRelativeIdentifier.ToString());

                                        string strPrimaryGroupDN = string.Empty;
                                        string groupName = string.Empty;
                                        search.SearchRoot.Path = basePath;
                                        RetrievePrimaryGroupDN(primaryGroupIDRelativeIdentifier, objSID, ref strPrimaryGroupDN, ref groupName);

                                        debug.DebugLvl(functionName, 5, "Found parent group name DN [{0}] for object [{1}]", strPrimaryGroupDN, localDN);
                                        outList.Add(strPrimaryGroupDN);
                                    }
                                }
                            }
                            if (propertiesToFetch.Contains(MEMBER))
                            {
                                debug.DebugLvl(functionName, 4, " number of members in object [{0}] are [{1}]",
                                    localDN, searchResult.Properties[MEMBER].Count);
                                rpc = searchResult.Properties[MEMBER];
                                if (rpc != null)
                                {
                                    for (int i3 = 0; i3 < rpc.Count; i3++)
                                    {

                                        string strChildGroupDN = rpc[i3] as string;
                                        if (strChildGroupDN != null)
                                        {
                                            debug.DebugLvl(functionName, 5, "Found member name DN [{0}] for object [{2}]", strChildGroupDN, localDN);
                                            outList.Add(strChildGroupDN);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        private void initLogger()
        {
            if (debug == null)
            {
                debug = LogUtil.getLogger("WebServer");
            }
        }
        /// <summary>
        /// Get the object class of the user.  This will tell you if the user 
        /// is person&user or group
        /// </summary>
        /// <param name="user">login name</param>
        /// <returns>
        /// </returns>
        public List<string> GetObjectClass(string objectSamName)
        {
            string functionName = "ADAuthenticator:GetObjectClass";
            List<string> objectClasses = new List<string>();
            if (_dNCEntry == null)
            {
                debug.DebugLvl(functionName, 1, "Root object is null");
                throw new System.ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name"); 
            }

            if (objectSamName == null || 0 == objectSamName.Length)
            {
                return objectClasses;
            }
            List<string> attributesToFetch = new List<string>();
            attributesToFetch.Add(OBJECTCLASS);
            string strLdapQuery = string.Format("({0}={1})", SAMACCOUNTNAME, objectSamName);
            debug.DebugLvl(functionName, 2, "Firing the LDAP query [{0}]", strLdapQuery);
            return objectClasses;
        }

        public string GetUserSID(string userName)
        {
            string functionName = "ADAuthenticator:GetUserSID";
            Dictionary<string, string> objectInfo = new Dictionary<string, string>();
            // get the object GUID
            GetObjectADInfoWrapper(userName, ref objectInfo);
            if (objectInfo == null || objectInfo.Count == 0)
            {
                debug.DebugLvl(functionName, 2, "Error: Object SID is null for user [{0}]", userName);
                return null;
            }
            _userSID = objectInfo[OBJECTSID];
            _userSIDHistory = objectInfo[SIDHISTORY];
            debug.DebugLvl(functionName, 2, "User SID [{0}], sidhistory [{1}]", _userSID, _userSIDHistory);
            return _userSID;
        }
        public void GetGroupUsersGUIDS(String groupName, ref string semicolonDelimitedGUIDs)
        {
            _searchUserName = groupName;
            string groupGUIDS = GetMemberGUIDs(groupName, onlyUsers: true);

            if (groupGUIDS == null || groupGUIDS.Length == 0)
            {
                groupGUIDS = Guid.Empty.ToString();
            }
            semicolonDelimitedGUIDs = groupGUIDS;
        }

        public string GetMemberSIDs(string groupSAMName)
        {
            string functionName = "ADAuthenticator:GetMemberSIDs";
            String groupDN = GetObjectDN(groupSAMName);
            if (groupDN == null || groupDN.Length == 0)
            {
                debug.DebugLvl(functionName, 1, "No group DN for account name [{0}]. Returning null", groupSAMName);
                return "S-1-0-0";
            }
            GetMemberDNswithCacheLookup(groupDN);

            debug.DebugLvl(functionName, 4, "Total Members in [{0}]: [{1}]", groupDN, _groupMemberDNs.Count);

            string semicolonDelimitedSIDs = "";
            bool isFirst = true;
            foreach (string sid in _groupMemberSIDs)
            {
                if (!isFirst)
                {
                    semicolonDelimitedSIDs += ';';
                }
                isFirst = false;
                semicolonDelimitedSIDs += sid;
            }
            debug.DebugLvl(functionName, 4, "Member SIDs [{0}]", semicolonDelimitedSIDs);
            return semicolonDelimitedSIDs;
        }


        private void GetMemberDNswithCacheLookup(string groupDN, bool onlyUsers = false)
        {
            string functionName = "ADAuthenticator:GetMemberDNswithCacheLookup";
            debug.DebugLvl(functionName, 2, "Going to get all members of group DN [{0}]", groupDN);

            // First check if information about the members is present in the cache
            DataTable currentOutput = _memberInfoTable.Clone();
            try
            {

                bool isNotPresentInCache = true;
                object memberInfoObject = null;
                if (CacheMode)
                {
                    memberInfoObject = CacheImpl.Get(groupDN, CacheImpl.CacheEntity.LDAPMemberGrp);
                    if (memberInfoObject != null && memberInfoObject is DataTable)
                    {
                        currentOutput = memberInfoObject as DataTable;
                        if (currentOutput != null)
                        {
                            isNotPresentInCache = false;
                            debug.DebugLvl(functionName, 3, "Object member information for object  [{0}] found in cache", groupDN);
                        }
                        else
                        {
                            debug.DebugLvl(functionName, 2, @"Info: Object [{0}] information is empty in the cache...", groupDN);
                        }
                    }
                }
                if (isNotPresentInCache)
                {
                    debug.DebugLvl(functionName, 3, "Retrieving [{0}] member information from AD", groupDN);
                    //Prepare the lists
                    List<String> propertiesToLoad = new List<String>();
                    propertiesToLoad.Add(MEMBER);
                    propertiesToLoad.Add(OBJECTSID);
                    propertiesToLoad.Add(SIDHISTORY);
                    propertiesToLoad.Add(OBJECTGUID);
                    propertiesToLoad.Add(CN);
                    propertiesToLoad.Add(SAMACCOUNTNAME);
                    propertiesToLoad.Add(DISPLAYNAME);
                    propertiesToLoad.Add(DISTINGUISHEDNAME);
                    propertiesToLoad.Add(OBJECTCLASS);

                    List<string> totalGroupInformationTable = new List<string>(); // This is for de-duping            

                    GetHierarcyDNs(groupDN, propertiesToLoad, ref totalGroupInformationTable, ref currentOutput);
                    lockObj.EnterWriteLock();
                    if (CacheMode)
                    {
                        memberInfoObject = CacheImpl.Get(groupDN, CacheImpl.CacheEntity.LDAPMemberGrp);
                        if (memberInfoObject != null && memberInfoObject is DataTable)
                        {
                            DataTable newOutput = memberInfoObject as DataTable;
                            if (newOutput != null)
                            {
                                isNotPresentInCache = false;
                                currentOutput = newOutput;
                                debug.DebugLvl(functionName, 3, "Object member information for object  [{0}] found in cache in second lookup", groupDN);
                            }
                            else
                            {
                                debug.DebugLvl(functionName, 2, @"Info: Object [{0}] information is empty in the cache...", groupDN);
                            }
                        }
                    }
                    if (isNotPresentInCache)
                    {
                        CacheImpl.Add(groupDN, currentOutput, CacheImpl.CacheEntity.LDAPMemberGrp);
                    }
                    lockObj.ExitWriteLock();
                }
                debug.DebugLvl(functionName, 2, "Total number of members in [{0}] (direct/indirect) : [{1}]", groupDN, currentOutput.Rows.Count);
                _groupMemberDNs.Clear();
                _groupMemberGUIDs.Clear();
                _groupMemberSIDs.Clear();
                foreach (DataRow groupRow in currentOutput.Rows)
                {
                    _groupMemberDNs.Add(groupRow[DISTINGUISHEDNAME] as string);
                    if (onlyUsers)
                    {
                        if (groupRow[OBJECTCLASS] as string == AdAuthenticatorConsts.USERCLASS
                            || groupRow[OBJECTCLASS] as string == AdAuthenticatorConsts.PERSONCLASS)
                        {
                            _groupMemberGUIDs.Add(groupRow[OBJECTGUID] as string);
                        }
                    }
                    else
                    {
                        _groupMemberGUIDs.Add(groupRow[OBJECTGUID] as string);
                    }
                    
                    _groupMemberSIDs.Add(groupRow[OBJECTSID] as string);
                    if ((groupRow[SIDHISTORY] as string).Length > 1)
                    {
                        _groupMemberSIDs.Add(groupRow[SIDHISTORY] as string);
                    }
                }
            }
            catch (System.Exception preExc)
            {
                // A failure inside the write lock must not leave it held for the other threads.
                if (lockObj.IsWriteLockHeld)
                {
                    lockObj.ExitWriteLock();
                }
                debug.DebugLvl(functionName, 1, "Exception while retrieving the parent group info for object [{0}], exc: [{1}]", groupDN, preExc.Message);
            }
        }

        public string[] GetSIDs(ref string semicolonDelimitedSIDs, List<string> dnList)
        {
            string functionName = "ADAuthenticator:GetSIDs";
            using (DirectorySearcher search = new
                     DirectorySearcher(new DirectoryEntry()))
            {
                search.PropertiesToLoad.Add(OBJECTSID);
                search.PropertiesToLoad.Add(SIDHISTORY);
                ArrayList value = new ArrayList();
                StringBuilder returnSIDs = new StringBuilder();
                bool isFirstIndex = true;
                foreach (string localDN in dnList)
                {
                    debug.DebugLvl(functionName, 2, "Going to get the SIDs of DN [{0}]", localDN);
                    search.Filter = String.Format("({0}={1})", DISTINGUISHEDNAME, ReplaceSpecialCharacters(localDN));
                    debug.DebugLvl(functionName, 2, "Firing the LDAP query [{0}]", search.Filter);
                    using (SearchResultCollection result = search.FindAll())
                    {
                        if (result == null)
                        {
                            debug.DebugLvl(functionName, 2, "Did not find SIDs for DN [{0}]. Continuing", localDN);
                            continue;
                        }
                        foreach (SearchResult searchResult in result) //Should be only a single search
                        {
                            ResultPropertyValueCollection rpc = searchResult.Properties[OBJECTSID];
                            if (rpc != null)
                            {
                                for (int i1 = 0; i1 < rpc.Count; i1++)
                                {
                                    string strSID = "";
                                    try
                                    {
                                        var bMngWrap = new UMDataConversionWrapper();
                                        bMngWrap.ManagedConvertSIDToStringSID(rpc[i1] as byte[], ref strSID);
                                    }
                                    catch (System.ApplicationException appExc)
                                    {
                                        debug.DebugLvl(functionName, 1, "Exception in converting SID to string [{0}] [{1}] [{2}] [{4}] [{5}]",
                                            appExc.Message, appExc.InnerException, appExc.Source, appExc.StackTrace, appExc.TargetSite);
                                        continue;
                                    }

                                    if (strSID != null)
                                    {
                                        value.Add(strSID);
                                        if (isFirstIndex)
                                        {
                                            returnSIDs.Append(strSID);
                                            isFirstIndex = false;
                                        }
                                        else
                                        {
                                            returnSIDs.Append(";");
                                            returnSIDs.Append(strSID);
                                        }
                                    }
                                }
                            }

                            rpc = searchResult.Properties[SIDHISTORY];
                            if (rpc != null)
                            {
                                for (int index3 = 0; index3 < rpc.Count; index3++)
                                {
                                    string strSIDHistory = "";
                                    try
                                    {
                                        var bMngWrap = new UMDataConversionWrapper();
                                        bMngWrap.ManagedConvertSIDToStringSID(rpc[index3] as byte[], ref strSIDHistory);
                                    }
                                    catch (System.ApplicationException appExc)
                                    {
                                        debug.DebugLvl(functionName, 1, "Exception in converting SID history to string [{0}] [{1}] [{2}] [{4}] [{5}]",
                                            appExc.Message, appExc.InnerException, appExc.Source, appExc.StackTrace, appExc.TargetSite);
                                        continue;
                                    }

                                    if (strSIDHistory != null)
                                    {
                                        value.Add(strSIDHistory);
                                        if (isFirstIndex)
                                        {
                                            returnSIDs.Append(strSIDHistory);
                                            isFirstIndex = false;
                                        }
                                        else
                                        {
                                            returnSIDs.Append(";");
                                            returnSIDs.Append(strSIDHistory);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                semicolonDelimitedSIDs = returnSIDs.ToString();
                debug.DebugLvl(functionName, 5, "SID list [{0}]", value.ToString());

                return value.ToArray(typeof(string)) as string[];
            }
        }
        public string[] GetGroupSIDs(String userName, ref string semicolonDelimitedSIDs)
        {
            
            debug.DebugLvl("GetGroupSIDs:GetGroupDNswithCacheLookup", 5,
                "Getting user group with for user {0}, {1}", userName, GetObjectDN(userName));

            GetGroupDNswithCacheLookup(GetObjectDN(userName));
            
            semicolonDelimitedSIDs = string.Join(";", _groupSIDs.ToArray());
            return _groupSIDs.ToArray();
        }

        public string[] GetGUIDs(ref string semicolonDelimitedGUIDs, List<string> dnList)
        {
            string functionName = "ADAuthenticator:GetGUIDs";
            using (DirectorySearcher search = new
                     DirectorySearcher(new DirectoryEntry()))
            {
                search.PropertiesToLoad.Add(OBJECTGUID);
                ArrayList value = new ArrayList();
                StringBuilder returnGUIDs = new StringBuilder();
                bool isFirstIndex = true;
                foreach (string localDN in dnList)
                {
                    search.Filter = String.Format("({0}={1})", DISTINGUISHEDNAME, ReplaceSpecialCharacters(localDN));
                    debug.DebugLvl(functionName, 2, "Firing the LDAP query [{0}]", search.Filter);
                    using (SearchResultCollection result = search.FindAll())
                    {
                        if (result == null)
                        {
                            debug.DebugLvl(functionName, 2, "Search for GUID for user [{0}] returned null. Continuing", localDN);
                            continue;
                        }
                        foreach (SearchResult searchResult in result)
                        {
                            ResultPropertyValueCollection rpc = searchResult.Properties[OBJECTGUID];
                            if (rpc != null)
                            {
                                for (int counter = 0; counter < rpc.Count; counter++)
                                {
                                    string strGUID = "";
                                    try
                                    {
                                        byte[] objGuid = rpc[counter] as byte[];
                                        if (objGuid == null || objGuid.Length == 0)
                                        {
                                            strGUID = Guid.Empty.ToString();
                                        }
                                        else
                                        {
                                            strGUID = new Guid(objGuid).ToString();
                                        }
                                    }
                                    catch (System.ApplicationException appExc)
                                    {
                                        debug.DebugLvl(functionName, 1, "Exception [{0}] [{1}] [{2}] [{3}] [{4}]",
                                            appExc.Message, appExc.InnerException, appExc.Source, appExc.StackTrace, appExc.TargetSite);
                                        continue;
                                    }

                                    if (strGUID != null)
                                    {
                                        value.Add(strGUID);
                                        if (isFirstIndex)
                                        {
                                            returnGUIDs.Append(strGUID);
                                            isFirstIndex = false;
                                        }
                                        else
                                        {
                                            returnGUIDs.Append(";");
                                            returnGUIDs.Append(strGUID);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                semicolonDelimitedGUIDs = returnGUIDs.ToString();

                return value.ToArray(typeof(string)) as string[];
            }
        }

        public string[] GetGroupGUIDs(String userName, ref string semicolonDelimitedGUIDs)
        {
            debug.DebugLvl("GetGroupGUIDs:GetGroupDNswithCacheLookup", 5,
                "Getting user group with for user {0}, {1}", userName, GetObjectDN(userName));

            GetGroupDNswithCacheLookup(GetObjectDN(userName));
            
            semicolonDelimitedGUIDs = string.Join(";", _groupGUIDs.ToArray());
            return _groupGUIDs.ToArray();
           
        }

        public string GetUserGUID(string userName)
        {
            string functionName = "ADAuthenticator:GetUserGUID";
            debug.DebugLvl(functionName, 2, "Going to find the GUID for user [{0}]", userName);
            Dictionary<string, string> objectInfo = new Dictionary<string, string>();
            // get the object GUID
            GetObjectADInfoWrapper(userName, ref objectInfo);

            string objectGUID = "";
            if (objectInfo == null || objectInfo.Count == 0)
            {
                debug.DebugLvl(functionName, 2, "Object GUID is null for user [{0}]", userName);
                return null;
            }
            objectGUID = objectInfo[OBJECTGUID];
            debug.DebugLvl(functionName, 2, "Object GUID [{0}]", objectGUID.ToString());

            return objectGUID;
        }

        public string GetUserDisplayName(string alias, ref string smtpAddress, ref string smtpHistory)
        {
            string functionName = "ADAuthenticator:GetUserDisplayName";
            if (alias == null || alias.Length == 0)
            {
                debug.DebugLvl(functionName, 2, "Alias name is empty");
                return "";
            }
            Dictionary<string, string> objectInfo = new Dictionary<string, string>();
            GetObjectADInfoWrapper(alias, ref objectInfo);
            if (objectInfo == null || objectInfo.Count == 0)
            {
                debug.DebugLvl(functionName, 2, "No directory object for alias [{0}]", alias);
                return "";
            }
            string displayName = objectInfo[_serviceType == JUMPCLOUD ? CN : DISPLAYNAME];

            smtpAddress = objectInfo[SMTPMAILADDRESS];
            if ( (smtpAddress.Length == 0) &&  (dmConf.UseUPNAsMailAddress() == true ) )
            {
                smtpAddress = objectInfo[USERPRINCIPALNAME];
            }

            smtpHistory = objectInfo[PROXYADDRESSES];
            debug.DebugLvl(functionName, 2, @"Display Info for user [{0}]: displayname [{1}], smtpAddress [{2}], smtphistory [{3}]", alias, displayName, smtpAddress, smtpHistory);
            return displayName;
        }

        public string GetGroupMemberGUIDs(string groupName)
        {
            string returnGUIDs = GetMemberGUIDs(groupName, onlyUsers: false);
            if (returnGUIDs == null || returnGUIDs.Length == 0)
            {
                returnGUIDs = Guid.Empty.ToString();
            }
            return returnGUIDs;
        }

        public string[] GetUserandGroupSIDS(string userName, ref string semicolonDelimitedSIDs)
        {
            string[] sidArrayList = null;
            _searchUserName = userName;
            string uniqueSID = GetUserSID(userName);
            if (uniqueSID == null || uniqueSID.Length == 0)
            {
                sidArrayList = new string[1];
                sidArrayList[0] = "S-1-0-0";
                semicolonDelimitedSIDs = "S-1-0-0";
                return sidArrayList;
            }
            string semicolonDelimitedUniqueSIDs = null;
            var uniqueSIDList = GetGroupSIDs(userName, ref semicolonDelimitedUniqueSIDs);
            if (uniqueSIDList != null && uniqueSIDList.Length > 0)
            {
                if (_userSIDHistory != null && _userSIDHistory.Trim().Length > 0)
                {
                    semicolonDelimitedSIDs = uniqueSID + ";" + _userSIDHistory
                        + ";" + EVERYONE_SID
                        + ";" + semicolonDelimitedUniqueSIDs;
                }
                else
                {
                    semicolonDelimitedSIDs = uniqueSID + ";" + EVERYONE_SID + ";" +
                        semicolonDelimitedUniqueSIDs;
                }
                sidArrayList = new string[uniqueSIDList.Length + 2];
                sidArrayList[0] = uniqueSID;
                sidArrayList[1] = EVERYONE_SID;
                uniqueSIDList.CopyTo(sidArrayList, 2);
            }
            else
            {
                semicolonDelimitedSIDs = uniqueSID + ";" + EVERYONE_SID;
                sidArrayList = new string[2];
                sidArrayList[0] = uniqueSID;
                sidArrayList[1] = EVERYONE_SID;
            }
            return sidArrayList;
        }

        public string[] GetUserandGroupGUIDS(string userName, ref string semicolonDelimitedGUIDs)
        {
            string[] guidArrayList = null;
            _searchUserName = userName;
            string uniqueGuid = GetUserGUID(userName);
            if (uniqueGuid == null || uniqueGuid.Length == 0)
            {
                guidArrayList = new string[1];
                guidArrayList[0] = Guid.Empty.ToString();
                semicolonDelimitedGUIDs = Guid.Empty.ToString();
                return guidArrayList;
            }
            string semicolonDelimitedUniqueSIDs = null;
            var uniqueGuidList = GetGroupGUIDs(userName, ref semicolonDelimitedUniqueSIDs);
            if (uniqueGuidList != null && uniqueGuidList.Length > 0)
            {
                semicolonDelimitedGUIDs = uniqueGuid + ";" + semicolonDelimitedUniqueSIDs;
                guidArrayList = new string[uniqueGuidList.Length + 1];
                guidArrayList[0] = uniqueGuid;
                uniqueGuidList.CopyTo(guidArrayList, 1);
            }
            else
            {
                semicolonDelimitedGUIDs = uniqueGuid;
                guidArrayList = new string[1];
                guidArrayList[0] = uniqueGuid;
            }
            return guidArrayList;

        }

        public void GetUserandMemberGUIDS(string userName, ref string semicolonDelimitedGUIDs)
        {
            _searchUserName = userName;
            string uniqueGuid = GetUserGUID(userName);
            if (uniqueGuid == null || uniqueGuid.Length == 0)
            {
                semicolonDelimitedGUIDs = Guid.Empty.ToString();
            }
            string semicolonDelimitedUniqueSIDs = GetGroupMemberGUIDs(userName);
            if(semicolonDelimitedUniqueSIDs != null && semicolonDelimitedUniqueSIDs.Length > 0)
            {
                semicolonDelimitedGUIDs = uniqueGuid + ";" + semicolonDelimitedUniqueSIDs;
            }
            else
            {
                semicolonDelimitedGUIDs = uniqueGuid;
            }
        }

        /// <summary>
        /// Search returns an object if any of the attribute of the object contains the parameter alias
        /// So it is a  (filter containment search)
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public List<string> GetUserAliases(string user)
        {
            string functionName = "ADAuthenticator:GetUserAliases";
            List<string> returnAliasList = new List<string>();
            if (user == null || user.Length == 0)
            {
                return returnAliasList;
            }
            using (DirectorySearcher search = new
                     DirectorySearcher(new DirectoryEntry()))
            {
                search.PropertiesToLoad.Add(SAMACCOUNTNAME);
                search.PropertiesToLoad.Add(SMTPMAILADDRESS);
                search.Filter = String.Format("(|({1}={0})({2}={0})({3}={0}))",
                    new Object[] { "*" + ReplaceSpecialCharacters(user) + "*", SAMACCOUNTNAME, DISPLAYNAME, PROXYADDRESSES });
                debug.DebugLvl(functionName, 2, "Firing the LDAP query [{0}]", search.Filter);
                using (SearchResultCollection result = search.FindAll())
                {
                    if (result != null)
                    {
                        foreach (SearchResult searchResult in result)
                        {
                            ResultPropertyValueCollection rpc = searchResult.Properties[SAMACCOUNTNAME];
                            if (rpc != null)
                            {
                                for (int i = 0; i < rpc.Count; i++)
                                {
                                    string alias = rpc[i] as string;
                                    if (alias != null)
                                    {
                                        debug.DebugLvl(functionName, 4, "user alias [{0}]", alias);
                                        returnAliasList.Add(alias);
                                    }
                                }
                            }

                        }
                    }
                }
            }

            return returnAliasList;
        }

   
        public string SiftOutWellKnownSids(string semicolondelimitedSIDList)
        {
            char[] delimeter = { ';' };
            string[] sids = semicolondelimitedSIDList.Split(delimeter,
                                     StringSplitOptions.RemoveEmptyEntries);
            StringBuilder returnSIDs = new StringBuilder();
            bool isFirstIndex = false;
            foreach (string sidString in sids)
            {
                if (!Utilities.isAWellKnownSID1(sidString))
                {
                    if (isFirstIndex)
                    {
                        returnSIDs.Append(';');
                    }
                    returnSIDs.Append(sidString);
                    isFirstIndex = true;
                }
            }
            return returnSIDs.ToString();
        }

        public string ReplaceSpecialCharacters(string inputString)
        {
            if (String.IsNullOrEmpty(inputString))
            {
                return inputString;
            }
            StringBuilder subject = new StringBuilder(inputString);
            return subject.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00").Replace("/", "\\2f").ToString();

        }

        //Get the user display name of administrator user
        public string GetResourceDomainUserDisplayName(string objectSidOfAdminDomain)
        {
            string functionName = "ADAuthenticator:GetResourceDomainUserDisplayName";
            using (DirectorySearcher search = new
                     DirectorySearcher(new DirectoryEntry()))
            {
                search.PropertiesToLoad.Add(SAMACCOUNTNAME);
                string strMasterAccountSid = dmConf.GetResourceDomainMappingProperty(AdAuthenticatorConsts.msExchMasterAccountSid);
                search.Filter = String.Format("({0}={1})", strMasterAccountSid, objectSidOfAdminDomain);
                debug.DebugLvl(functionName, 2, "Firing the LDAP query to find resource domain user: [{0}]", search.Filter);
                try
                {
                    SearchResult result = search.FindOne();
                    if (result == null)
                    {
                        debug.DebugLvl(functionName, 1, "The display name could not be found for: [{0}={1}]", AdAuthenticatorConsts.msExchMasterAccountSid,
                            objectSidOfAdminDomain);
                    }
                    else
                    {
                        _resourceDomainUserDisplayName = result.Properties[SAMACCOUNTNAME][0] as string;
                    }
                }
                catch (System.Exception preExc)
                {
                    debug.DebugLvl(functionName, 1, "Exception [{0}] [{1}] [{2}] [{4}] [{5}]",
                        preExc.Message, preExc.InnerException, preExc.Source, preExc.StackTrace, preExc.TargetSite);
                }

                return _resourceDomainUserDisplayName;
            }
        }


        /// <summary>
        /// Wrapper function to check that a user exists in the Active Directory using the smtp address
        /// </summary>
        /// <param name="smtp">The smtp address being searched for in AD</param>
        /// <returns>support account SMTP or string.Empty</returns>
        /// 
        public string DoesADContainSMTPAddress(String smtp, bool usePrimaryEmail = false)
        {
            string functionName = "ADAuthenticator:DoesADContainSMTPAddress";
            bool retVal = false;
            string supportAccountSmtpAddr = string.Empty;
            try
            {
                bool matchPrimarySmtpForDiscoverSearch = dmConf.GetWebSearchServerRegistrySettingAsBoolean("MatchPrimarySmtpForDiscoverySearch", false);
                using (DirectorySearcher search = new
                         DirectorySearcher(new DirectoryEntry()))
                {
                    if (matchPrimarySmtpForDiscoverSearch || usePrimaryEmail)
                    {
                        search.Filter = String.Format("({0}={1})", SMTPMAILADDRESS, ReplaceSpecialCharacters(smtp));
                    }
                    else
                    {
                        search.Filter = String.Format("({0}={2}:{1})", PROXYADDRESSES, ReplaceSpecialCharacters(smtp), SMTP);
                    }
                    debug.DebugLvl(functionName, 2, "Searching AD path [{0}] with filter = [{1}]", BaseDN, search.Filter);

                    List<String> propertiesToFetch = new List<String>();
                    propertiesToFetch.Add(SAMACCOUNTNAME);
                    propertiesToFetch.Add(SMTPMAILADDRESS);

                    search.PropertiesToLoad.Clear();
                    search.PropertiesToLoad.AddRange(propertiesToFetch.ToArray());
                    using (SearchResultCollection result = search.FindAll())
                    {

                        foreach (SearchResult searchResult in result)
                        {
                            if (searchResult.Properties[SAMACCOUNTNAME] != null)
                            {
                                ResultPropertyValueCollection rpc = searchResult.Properties[SAMACCOUNTNAME];
                                if (rpc.Count > 0)
                                {
                                    for (int i = 0; i < rpc.Count; i++)
                                    {
                                        supportAccountSmtpAddr = rpc[i] as string;
                                        if (!string.IsNullOrEmpty(supportAccountSmtpAddr))
                                        {
                                            retVal = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (retVal)
                            {
                                break;
                            }
                        }
                    }

                }
            }
            catch (System.InvalidOperationException exc)
            {
                debug.logException(functionName, exc);
            }
            catch (System.NotSupportedException exc)
            {
                debug.logException(functionName, exc);
            }
            catch (System.Exception exc)
            {
                debug.logException(functionName, exc);
            }
            debug.DebugLvl(functionName, 4, "Smtp Addr:[{0}], AD:[{1}], Found Smtp?:[{2}]", smtp, _serverName, retVal);
            return supportAccountSmtpAddr;
        }

        public CvEventUser GetSmtpAddrFromLegacyDN(string legacyDN)
        {
            string functionName = "ADAuthenticator:GetSmtpAddrFromLegacyDN";
            CvEventUser eventUser = null;

            debug.DebugLvl(functionName, 4, "Going to find user smtp address for legacyDN:[{0}]", legacyDN);

            using (DirectorySearcher search = new
                     DirectorySearcher(new DirectoryEntry()))
            {
                search.ReferralChasing = ReferralChasingOption.None;
                search.Filter = string.Format("(&(|({0}={1})({0}={2}))({3}={4}))",
                                                              OBJECTCLASS, AdAuthenticatorConsts.USERCLASS, AdAuthenticatorConsts.PERSONCLASS,
                                                              LEGACYEXCHANGENAME, ReplaceSpecialCharacters(legacyDN));
                search.PropertiesToLoad.Add(SMTPMAILADDRESS);
                search.PropertiesToLoad.Add(DISPLAYNAME);
                debug.DebugLvl(functionName, 4, "Firing the LDAP query [{0}]", search.Filter);


                using (SearchResultCollection results = search.FindAll())
                {
                    if (results != null && results.Count > 0)
                    {
                        eventUser = new CvEventUser();
                        debug.DebugLvl(functionName, 4, "Count of Number of results Found [{0}]", results.Count);
                        ResultPropertyValueCollection rpc = results[0].Properties[SMTPMAILADDRESS];
                        if (rpc != null && rpc.Count > 0)
                        {
                            eventUser.smtpAddress = rpc[0] as string;
                        }
                        rpc = results[0].Properties[DISPLAYNAME];
                        if (rpc != null && rpc.Count > 0)
                        {
                            eventUser.displayName = rpc[0] as string;
                        }
                    }
                }
                if (eventUser == null)
                {
                    debug.DebugLvl(functionName, 4, "LDAP query [{0}] returned no results for legacyDN:[{1}]", search.Filter, legacyDN);
                }
                else
                {
                    debug.DebugLvl(functionName, 4, "Found smtp:[{0}] displayName:[{1}] for legacyDN:[{1}] from AD server", eventUser.smtpAddress, eventUser.displayName, legacyDN);
                }

                return eventUser;
            }
        }

        public string GetCvSecondarySmtpAddress(string domainName, string userName)
        {
            string secondarySmtpAddress = string.Empty;
            string cvSecondarySmtpregKey = string.Empty;
            string cvSecondarsmtpDomainregKey = string.Empty;
            string functionName = "ADAuthenticator:GetSecondarySmtpAddress";

            debug.DebugLvl(functionName, 2, "Looking if secondary smtp address.");

            object cvSecondarySmtpRegObj = CacheImpl.Get("cvSecondarySmtpregKey");
            if (cvSecondarySmtpRegObj != null && cvSecondarySmtpRegObj is string)
            {
                debug.DebugLvl(functionName, 2, "cvSecondarySmtpregKey found in cache [{0}]", cvSecondarySmtpRegObj as string);
                cvSecondarySmtpregKey = cvSecondarySmtpRegObj as string;
            }
            else
            {
                cvSecondarySmtpregKey = dmConf.getCvSecondarySMTP();
                CacheImpl.Add("cvSecondarySmtpregKey", cvSecondarySmtpregKey);
            }

            object cvSecondarsmtpDomainregObj = CacheImpl.Get("cvSecondarsmtpDomainregKey");
            if (cvSecondarsmtpDomainregObj != null && cvSecondarsmtpDomainregObj is string)
            {
                debug.DebugLvl(functionName, 2, "cvSecondarsmtpDomainregKey found in cache [{0}]", cvSecondarsmtpDomainregObj as string);
                cvSecondarsmtpDomainregKey = cvSecondarsmtpDomainregObj as string;
            }
            else
            {
                cvSecondarsmtpDomainregKey = dmConf.getCvSecondarySMTPDomain();
                CacheImpl.Add("cvSecondarsmtpDomainregKey", cvSecondarsmtpDomainregKey);
            }

            try
            {
                if (!string.IsNullOrEmpty(cvSecondarySmtpregKey))
                {
                    secondarySmtpAddress = GetADProperty(domainName, userName, cvSecondarySmtpregKey, cvSecondarsmtpDomainregKey);
                }

            }
            catch (System.Exception exc)
            {
                debug.logException(functionName, exc);
            }

            return secondarySmtpAddress;
        }

        public string GetADProperty(string domainName, string objectSamName, string adProperty, string cvSecondarsmtpDomainregKey)
        {
            string functionName = "ADAuthenticator:GetADProperty";
            string resultString = string.Empty;
            string adPropertyVal = string.Empty;

            debug.DebugLvl(functionName, 2, "Looking for property [{0}] for user [{1}].", adProperty, objectSamName);
            bool isResultFound = false;
            try
            {
                string key = domainName + "\\" + objectSamName;
                object adPropObj = CacheImpl.Get(string.Format("USER_{0}_AD_PROPERTY_{1}", objectSamName, adProperty));
                if (adPropObj != null && adPropObj is string)
                {
                    adPropertyVal = adPropObj as string;
                    debug.DebugLvl(functionName, 4, "Property Value found in cache: [{0}]", adPropertyVal);
                }
                else
                {
                    string filter =  String.Format("({0}={1})", SAMACCOUNTNAME, ReplaceSpecialCharacters(objectSamName)); 
                    String[] attributeList = new string[]{adProperty};

                    LdapSearchResults results = SearchLDAPUnix(
                                filter,
                                attributeList);
                    while ((null != results) && (results.hasMore()))
                    {
                        LdapEntry nextEntry = new LdapEntry();
                        try
                        {
                            nextEntry = results.next();
                        }
                        catch (LdapException e)
                        {
                            if (results.Count <= 1)
                                debug.DebugLvl(functionName, 2, "No entries returned for filter [{0}] , base DN [{1}], with exception [{2}]",filter , BaseDN,e.LdapErrorMessage);
                            continue;
                        }
                        if (results != null)
                        {
                            debug.DebugLvl(functionName, 4, "Count of Number of results Found [{0}]", results.Count);
                            IEnumerator aSetGroups = nextEntry.getAttributeSet().GetEnumerator();
                            while (aSetGroups.MoveNext())
                            {
                                LdapAttribute groupAttribute = (LdapAttribute)aSetGroups.Current;
                                if (CustomizeAttribute(adProperty) == groupAttribute.Name)
                                {
                                    // Every value of a multi-valued attribute is checked, not only the first.
                                    foreach (string value in groupAttribute.StringValueArray)
                                    {
                                        resultString = value;

                                        if (string.IsNullOrEmpty(resultString))
                                        {
                                            continue;
                                        }

                                        if (string.IsNullOrEmpty(cvSecondarsmtpDomainregKey) && resultString.StartsWith("smtp:"))
                                        {
                                            adPropertyVal = resultString.Substring(resultString.IndexOf(":") + 1);
                                            debug.DebugLvl(functionName, 2, "Found secondary smtp address [{0}] ", adPropertyVal);
                                            CacheImpl.AddToCustomEntity(string.Format("USER_{0}_AD_PROPERTY_{1}", objectSamName, adProperty), adPropertyVal, key);
                                            isResultFound = true;
                                            break;
                                        }
                                        if (!string.IsNullOrEmpty(cvSecondarsmtpDomainregKey) && resultString.Substring(resultString.IndexOf("@") + 1) == cvSecondarsmtpDomainregKey)
                                        {
                                            adPropertyVal = resultString.Substring(resultString.IndexOf(":") + 1);
                                            debug.DebugLvl(functionName, 2, "Found secondary smtp address [{0}] for domain [{1}] address found in registry.", adPropertyVal, cvSecondarsmtpDomainregKey);
                                            debug.DebugLvl(functionName, 4, "Property Value found and added in cache: [{0}]", adPropertyVal);
                                            CacheImpl.AddToCustomEntity(string.Format("USER_{0}_AD_PROPERTY_{1}", objectSamName, adProperty), adPropertyVal, key);
                                            isResultFound = true;
                                            break;
                                        }
                                    }

                                    break;
                                }
                            }
                            if (isResultFound)
                            {
                                break;
                            }

                        }
                    }
                }

            }
            catch (System.Exception exc)
            {
                debug.logException(functionName, exc);
            }

            debug.DebugLvl(functionName, 4, "foundSecondarySMTP? [{0}], Property Value: [{1}]", isResultFound, adPropertyVal);
            return adPropertyVal;
        }
        // quick adaptation method for OpenLDAP and dynamic LDAP servers.
        public bool AuthenticateDynamicLDAPUser(string loginUser, string loginPwd, string domain, bool useSSL){
            string functionName = "ADAuthenticator:AuthenticateDynamicLDAPUser";
            string distinguishedName = "";
            string ldapQuery = string.Empty;
            String[] attributeList=null;
            try
            {
                attributeList= new string[]{CustomizeAttribute(CN)};

                ldapQuery = "(&" + CustomizeAttribute("UserFilter") + "(" + CustomizeAttribute("UniqueUserIdentifier") + "=" + ReplaceSpecialCharacters(loginUser) + "))"; 

                LdapSearchResults results = SearchLDAPUnix(
                        ldapQuery,
                        attributeList);
                while (results.hasMore())
                {
                    LdapEntry nextEntry = new LdapEntry();
                    try
                    {
                        nextEntry = results.next();
                    }
                    catch (LdapException e)
                    {
                        if (results.Count <= 1)
                            debug.DebugLvl(functionName, 1, "Inner Ldap exception \n  result Code : [{0}] , Message: [{1}] , LDAPserver Message: [{2}] , Matched DN: [{3}] , stack trace : [{4}] ,filter :[{5} , count :{6}]"
                                    , e.ResultCode, e.Message, e.LdapErrorMessage, e.MatchedDN, e.StackTrace, ldapQuery,results.Count);
                        continue;
                    }
                   
                    distinguishedName = nextEntry.DN;
                    debug.DebugLvl(functionName, 2, "Distinguish name recivied for user [{0}] : [{1}]", loginUser,distinguishedName);
                    break;
                }
                if (distinguishedName == "")
                {
                    debug.DebugLvl(functionName, 1, "Failed to search user {0}:{1} via user {2} , filter {3}",
                        domain, _baseDN, loginUser,ldapQuery);
                    return false;
                }
                if (!BindDynamicLDAPUser(distinguishedName, loginPwd, domain, useSSL))
                {
                    debug.DebugLvl(functionName, 1, "Failed to login to domain  {0} via user {1}",
                        domain, distinguishedName);
                    return false;
                }
                if ((loginPwd == null) ||
                    (loginPwd == string.Empty))
                {
                    try
                    {
                        LdapSearchResults res = SearchLDAPUnix(
                            ldapQuery,
                            attributeList, null, 10, false);
                        if (res == null || res.Count == 0) {
                            debug.DebugLvl(functionName,2,"search Response is NULL or entires returned are zero.");
                            return false;
                        }
                        while (res.hasMore())
                        {
                            LdapEntry entry = res.next();
                            string strRetrievedDN = string.Empty;
                            strRetrievedDN = entry.DN;
                            if ((strRetrievedDN == null) || (strRetrievedDN == string.Empty)) {
                                return false;
                            }
                            break;
                        }
                    }
                    catch (LdapReferralException referralException)
                    {
                        debug.DebugLvl(functionName, 1, "Reffereal Exception while retrieving the filter for [{0}], exc: [{1}]", ldapQuery, referralException.LdapErrorMessage);
                        debug.DebugLvl(functionName, 1, "Stack trace \n {0}", referralException.StackTrace);
                        return false;
                    }
                    catch (LdapException ldapException)
                    {
                        debug.DebugLvl(functionName, 1, "Ldap exception \n  result Code : [{0}] , Message: [{1}] , LDAPserver Message: [{2}] , Matched DN: [{3}] , stack trace : [{4}] ,filter :[{5}]",
                           ldapException.ResultCode, ldapException.Message, ldapException.LdapErrorMessage, ldapException.MatchedDN, ldapException.StackTrace, ldapQuery);
                    }
                    catch (System.Exception exc)
                    {
                        debug.DebugLvl(functionName, 1, "Failed to login to domain with exception and simple bind {0} and stack trace {1}", exc.Message, exc.StackTrace);
                        return false;
                    }
                }
            }
            catch (LdapException ldapException)
            {
                debug.DebugLvl(functionName, 1, "Ldap exception \n  result Code : [{0}] , Message: [{1}] , LDAPserver Message: [{2}] , Matched DN: [{3}] , stack trace : [{4}] ,filter :[{5}]"
                    ,ldapException.ResultCode, ldapException.Message, ldapException.LdapErrorMessage, ldapException.MatchedDN, ldapException.StackTrace, ldapQuery);
            }
            catch (System.Exception exc)
            {
                debug.DebugLvl(functionName, 1, "Failed to login to domain with exception {0} and stack trace {1}",exc.Message , exc.StackTrace);
                return false;
            }
            return true;
        }



        public LdapSearchResults SearchLDAPUnix(
            string searchDN , string filter , int scope = 2 , String[] attributeList = null , string sortKey = null, int pageLimit = 10 ,bool drebind = true)
        {
            LdapSearchResults results1 = null;
            string functionName = "SearchLDAPUnix";
            try
            {
                debug.DebugLvl(functionName, 20, "Searching at baseDN with filter  [{0}]:[{1}] ,isalready Bind : {2}",searchDN, filter,isBindsucessfull);
                results1 = _dynamicLDAPConnection.Search(searchDN, scope, filter.Trim(), null, false);
                if (results1.Count <= 1 )
                {
                    debug.DebugLvl(functionName, 1, " [Rebind attempt {0} and credentials {1},{2} ]",drebind,_serviceUser,_serviceUserPwd.Length);
                    if (drebind)
                    {
                        if (!BindDynamicLDAPUser(_serviceUser, _serviceUserPwd, _domainName, false))
                        {
                            debug.DebugLvl(functionName, 1, " Failed to bind with service user credentials  {0} , {1} ", _serviceUser, _serverPath);
                            return results1;
                        }
                        results1 = _dynamicLDAPConnection.Search(searchDN, scope, filter.Trim(), null , false);
                    }
                }
            }
            catch (LdapException e)
            {
                if (results1 != null && e.ResultCode != 0)
                {
                    debug.DebugLvl(functionName, 1, "Error Occured in Search request [{0}], [{1}],[{2}]", _baseDN, filter, e.LdapErrorMessage);
                    if (results1.Count > 0)
                    {
                        debug.DebugLvl(functionName, 1, "Count is not null : {0}", results1.Count);
                    }
                    else
                    {
                        results1 = null;
                    }
                }
                return results1;
            }
            catch(System.Exception exc){
                debug.DebugLvl(functionName, 1, "Invalid search exception [{0}], [{1}],[{2}]", _baseDN, filter, exc.InnerException);
                return results1;
            }
            return results1; // Response contain LDAP entries.
        }

        public LdapSearchResults SearchLDAPUnix(
             string filter, string[] attributeList = null, string sortKey = null, int pageLimit = 10, bool drebind = true)
        {
            return SearchLDAPUnix(_baseDN, filter, 2, attributeList , sortKey, pageLimit,drebind);
        }

        public System.DirectoryServices.Protocols.SearchResponse SearchDynamicLDAP(string filter, string[] attributeList = null, string sortKey = null, int pageLimit = 10)
        {
            throw new System.NotSupportedException();
        }

        System.DirectoryServices.Protocols.LdapConnection ADAuthenticator.DynamicldapConnection
        {
            get { throw new System.NotSupportedException(); }
        }
        #endregion Public Members


        #region class OpenDirectoryHelper
        private class OpenDirectoryHelper
        {
            public static void getAllGroupsForUser(DirectoryEntry entry, string userDn, ref List<String> nameList, ref DataTable groupInfoTable)
            {
                string functionName = "ADAuthenticator:getAllGroupsForUser";
                EvDebugDM2Wrapper debug = LogUtil.getLogger("WebServer");

                HashSet<String> visitedSet = new HashSet<string>();
                List<GroupInfo> groupInfoCollection = GetDirectlyAssociatedGroups(entry, userDn);
                for (int i = 0; i < groupInfoCollection.Count; i++)
                {
                    if (!visitedSet.Contains(groupInfoCollection[i]._guid)) 
                    {
                        groupInfoCollection.AddRange(GetImmediateParents(entry, groupInfoCollection[i]._guid));
                        debug.DebugLvl(functionName, 4, "Obtaining GroupName [{0}] : ObjectClass[{1}]",
                            groupInfoCollection[i]._name, POSIXGROUP);
                        groupInfoTable.Rows.Add(groupInfoCollection[i]._name, groupInfoCollection[i]._name, groupInfoCollection[i]._name, groupInfoCollection[i]._name, "", "", ""
                                , POSIXGROUP);
                        nameList.Add(groupInfoCollection[i]._name);
                        visitedSet.Add(groupInfoCollection[i]._guid);
                    }
                }
            }


            private class GroupInfo
            {
                public string _name;
                public string _guid;

                public GroupInfo(string name, string guid)
                {
                    _name = name;
                    _guid = guid;
                }
            }



            static List<GroupInfo> GetImmediateParents(DirectoryEntry entry, string groupGuid)
            {
                return GetFilteredGroups(entry, string.Format("{0}={1}", APPLE_NESTED_UID, groupGuid));
            }

            static List<GroupInfo> GetDirectlyAssociatedGroups(DirectoryEntry entry, string userDn)
            {
                return GetFilteredGroups(entry, string.Format("{0}={1}", MEMBERUID, userDn));
            }


            static List<GroupInfo> GetFilteredGroups(DirectoryEntry entry, string filter)
            {
                string functionName = "ADAuthenticator:GetFilteredGroupsForOpenDirectoryUsers";
                EvDebugDM2Wrapper debug = LogUtil.getLogger("WebServer");
                string strGroupCN = "";
                string strTempNumber = "";
                List<string> attributeList = new List<string> { OBJECTCLASS, CN, APPLE_UIDNUMBER };
                DirectorySearcher search = new DirectorySearcher(entry);
                search.Filter = filter;
                search.PropertiesToLoad.Clear();
                search.PropertiesToLoad.AddRange(attributeList.ToArray());
                List<GroupInfo> groupInfoCollection = new List<GroupInfo>();
                debug.DebugLvl(functionName, 4, "GetFilteredGroups for open directory with filter [{0}] ", filter);
                using (SearchResultCollection results = search.FindAll())
                {
                    if (results != null)
                    {
                        ResultPropertyValueCollection rpc = null;
                        foreach (SearchResult searchResult in results)
                        {
                            rpc = searchResult.Properties[OBJECTCLASS];
                            bool isPosixGroup = false;
                            if (rpc != null)
                            {
                                isPosixGroup = false;
                                for (int i = 0; i < rpc.Count; i++)
                                {
                                    if ((rpc[i] as string).Equals(POSIXGROUP))
                                    {
                                        isPosixGroup = true;
                                        break;
                                    }
                                }
                            }
                            if (isPosixGroup)
                            {
                                rpc = searchResult.Properties[CN];
                                if (rpc != null && rpc.Count > 0)
                                {
                                    strGroupCN = rpc[0] as string;
                                    if (string.IsNullOrEmpty(strGroupCN))
                                    {
                                        debug.DebugLvl(functionName, 1, "Invalid group name obtained ignoring this Item");
                                        continue;
                                    }
                                }
                                rpc = searchResult.Properties[APPLE_UIDNUMBER];
                                if (rpc != null && rpc.Count > 0)
                                {
                                    strTempNumber = rpc[0] as string;
                                    if (string.IsNullOrEmpty(strTempNumber))
                                    {
                                        debug.DebugLvl(functionName, 1, "Invalid GUID  obtained ignoring this Item");
                                        continue;
                                    }
                                }

                                GroupInfo newGroup = new OpenDirectoryHelper.GroupInfo(strGroupCN, strTempNumber);
                                groupInfoCollection.Add(newGroup);
                            }
                        }
                    }
                }
                return groupInfoCollection;
            }
        }
        
        #endregion class OpenDirectoryHelper
    }
}
