using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security.Principal;
using DM2WebLib.Utils;
using DM2WebLib.UnManagedWrappers;
using DM2WebLib.Security.utils;
using SearchScope = System.DirectoryServices.SearchScope;

namespace DM2WebLib.Security
{
    /// <summary>
    /// ADAuthenticatorWin is the Windows implementation of the ADAuthenticator
    /// interface. It is the preferred way to authenticate a user to AD
    /// and to retrieve various useful information from the AD. Care should be taken in 
    /// using the built-in caching that is put in place for greater performance. Calls to
    /// different methods will re-use the cache for retrieving informaiton for the same user.
    /// </summary>
    public class ADAuthenticatorWin : ADAuthenticator
    {
        /// <summary>
        /// Debug LOG wrapper called to print debug information related to the DocMgr WebServer.
        /// </summary>
        protected EvDebugDM2Wrapper debug;

        /// <summary>
        /// Protocol preifx also known as qualifier for a ldap open request. ex. "LDAP://".
        /// </summary>
        public const string LDAPPROTOCOLPREFIX = "LDAP://";

        /// <summary>
        /// Secured Protocol prefix also known as qualifier for a Secured ldap open request. ex. "LDAPS://".
        /// </summary>
        public const string SECURELDAPPROTOCOLPREFIX = "LDAPS://";

        /// <summary>
        /// Service type value for Active Directory
        /// </summary>
        public const int ACTIVEDIRECTORY = 2;

        /// <summary>
        /// Service type value for Open Directory
        /// </summary>
        public const int OPENDIRECTORY = 8;

        /// <summary>
        /// Service type value for Jump Cloud
        /// </summary>
        public const int JUMPCLOUD = 6;

        /// <summary>
        /// Service type value for Oracle directory
        /// </summary>
        public const int ORACLE = 9;

        /// <summary>
        /// Service type value for Open LDAP
        /// </summary>
        public const int OPEN_LDAP = 10;


        /// <summary>
        /// Service type value for dynamic LDAP, whose attribute names can be customized through the attribute name map
        /// </summary>
        public const int DYNAMIC_LDAP = 14;

        /// <summary>
        /// Keys for hash tables
        /// </summary>
        public const string OBJECTSID = "objectSid";
        public const string OBJECTGUID = "objectGUID";
        public const string OBJECTCLASS = "objectClass";
        public const string SMTP = "SMTP";
        public const string DISPLAYNAME = "displayName";
        public const string SAMACCOUNTNAME = "sAMAccountName";
        public const string SMTPMAILADDRESS = "mail";
        public const string USERPRINCIPALNAME = "userPrincipalName";
        public const string PROXYADDRESSES = "proxyAddresses";
        public const string DUMMYUSERGROUP = "Users";
        public const string MEMBEROF = "memberOf";
        public const string MEMBER = "member";
        public const string MEMBERUID = "memberUid";
        public const string POSIXGROUP = "posixGroup";
        public const string DEFAULTNAMINGCONTEXT = "defaultNamingContext";
        public const string CN = "cn";
        public const string DISTINGUISHEDNAME = "distinguishedName";
        public const string SIDHISTORY = "sIDHistory";
        public const string PRIMARYGROUPTOKEN = "primaryGroupToken";
        public const string PRIMARYGROUPID = "primaryGroupID";
        public const string LEGACYEXCHANGENAME = "legacyExchangeDN";
        public const string JC_UID = "uid";
        public const string JC_UIDNUMBER = "uidNumber";
        public const string ORACLE_NSUNIQUEID = "nsuniqueid";
        public const string NAMINGCONTEXT = "namingContexts";
        public const string UNIQUEMEMBER = "uniqueMember";
        public const string ENTRYUUID = "entryUUID";
        public const string APPLE_UIDNUMBER = "apple-generateduid";
        public const string APPLE_NESTED_UID = "apple-group-nestedgroup";

        protected static readonly ReaderWriterLockSlim lockObj = new ReaderWriterLockSlim();

        internal static string GROUPCLASS = "group";
        internal static string USERCLASS = "user";
        internal static string PERSONCLASS = "person";
        internal static string EVERYONE_SID = "S-1-1-0";
        internal static string msExchMasterAccountSid = "msExchMasterAccountSid";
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

        /*
         * User SID and group SIDS are looked up with lazy evaluation and cached, hence each call to
         * their corresponding getter functions will lookup the cached values
         * Please ensure that AD cache is cleared before looking for SIDS/display names in AD.
         * Do not create a new instance and call GetSID or GetUserDisplayName when you want to re-query
         * AD to refresh the cache with new values
         */

        /// <summary>
        /// Backup of login info
        /// </summary>
        protected string _currentLoginFQUserName;

        /// <summary>
        /// Backup of login info
        /// </summary>
        protected string _domainName;

        /// <summary>
        /// Backup of login info
        /// </summary>
        protected string _searchUserName;

        /// <summary>
        /// Indicates the base Distinguished username 'BaseDN', e.g. 'DC=example, DC=com'.
        /// it is retrieved from AD when a bind request is made.
        /// </summary>
        protected string _baseDN;

        /// <summary>
        /// Naming attribute that needs to match, for a particular domain. Retrieved after a bind request is made to the domain
        /// </summary>
        protected string _namingAttribute;

        /// <summary>
        /// GUID attribute that needs to match, for a particular domain. Retrieved after a bind request is made to the domain
        /// </summary>
        protected string _guidAttribute;

        /// <summary>
        /// Indicates whether the new LDAP protocol implementation is used
        /// </summary>
        protected static bool useNewProtocol = true;

        /// <summary>
        /// Table columns
        /// </summary>
        protected DataColumn[] _tableColumnList;

        /// <summary>
        /// Table containing information about group members
        /// </summary>
        protected DataTable _memberInfoTable;

        /// <summary>
        /// List of user dn that are part of a group
        /// </summary>
        protected List<string> _groupMemberDNs;

        /// <summary>
        /// List of user sid that are part of a group
        /// </summary>
        protected List<string> _groupMemberSIDs;

        /// <summary>
        /// List of user guid that are part of a group
        /// </summary>
        protected List<string> _groupMemberGUIDs;

        /// <summary>
        /// Table containing information about parent groups
        /// </summary>
        protected DataTable _parentGroupInfoTable;

        /// <summary>
        /// List of group distinguished names that a user is part of
        /// </summary>
        protected List<string> _groupDNs;

        /// <summary>
        /// list of users account names that are part of a group.
        /// </summary>
        protected List<string> _groupNames;

        /// <summary>
        /// List of group common names that a user is part of
        /// </summary>
        protected List<string> _groupCommonNames;

        /// <summary>
        /// List of group common names with host name that a user is part of
        /// </summary>
        protected List<string> _groupCommonNamesWithHostName;

        /// <summary>
        /// List of groups of which the user is indirect or direct member of. From
        /// there we can get group names, guids, etc... and bundle in an ADObject class
        /// we might need that for user admin rights check!
        /// </summary>
        protected List<ADObject> _groupObjects;

        /// <summary>
        /// List of group guids that a user is part of
        /// </summary>
        protected List<string> _groupGUIDs;

        /// <summary>
        /// List of Group SIDS that the user is partOf
        /// </summary>
        protected List<string> _groupSIDs;

        /// <summary>
        /// Table containing information about an object
        /// </summary>
        protected DataTable _objectInfoTable;

        /// <summary>
        /// Active directory server's name
        /// </summary>
        protected string _serverName;

        /// <summary>
        /// Active directory server's path. This will be same as _serverName, if TPPM is not set up
        /// for this server. If TPPM is set up, it will be host name of the TPPM server.
        /// </summary>
        protected string _serverPath;

        /// <summary>
        /// Directory entry to parent of all LDAP operations
        /// </summary>
        protected DirectoryEntry _dNCEntry;

        /// <summary>
        /// Naming context of the domain classification
        /// </summary>
        protected string _defaultNamingContext;

        /// <summary>
        /// Indicates the distinguished name of the dummyUserGroup
        /// </summary>
        protected string _dummyUserGroupDN;

        /// <summary>
        /// User sid
        /// </summary>
        protected string _userSID;

        /// <summary>
        /// User SID history  as semicolon delimited string (used for replication)
        /// </summary>
        protected string _userSIDHistory;

        /// <summary>
        /// User ADUserGUID. This ADUserGUID is what we look for to give access control rights
        /// </summary>
        protected string _aDUserGUID;

        /// <summary>
        /// GUID comma delimited string for the user's gorups
        /// </summary>
        protected string _guidCommaDelimitedString;

        /// <summary>
        /// GUID comma delimeted string for this user's members. Usually valid if I represent a group.
        /// </summary>
        protected string _guidMembersCommaDelimitedString;

        /// <summary>
        /// GUID comma delimited string of all user accounts in this group (if I am a group)
        /// </summary>
        protected string _guidGroupUsersCommaDelimitedString;

        /// <summary>
        /// AD guid list
        /// </summary>
        protected string[] _guidArrayList;

        /// <summary>
        /// User display name (which is used to populate the GUI!) 
        /// </summary>
        protected string _adUserDisplayName;

        /// <summary>
        /// User's group SIDs as semicolon delimited string
        /// </summary>
        protected string _sidCommaDelimitedString;

        /// <summary>
        /// User's group SIDs as semicolon delimited string, excluding well known SIDs like EMPTY, Authenticated Users, and Everyone
        /// </summary>
        protected string _sidCommaDelimitedStringExclWKSids;

        /// <summary>
        /// User's and user's group SIDs and group members' SIDs (if he/she is a group) as delimited string
        /// </summary>
        protected string _sidCommaDelimitedStringWithMembers;

        /// <summary>
        /// User's and user's group SIDs and group members' SIDs (if he/she is a group) as delimited string, excluding well known SIDs like EMPTY, Authenticated Users, and Everyone
        /// </summary>
        protected string _sidCommaDelimitedStringWithMembersExclWKSids;

        /// <summary>
        /// AD SID list
        /// </summary>
        protected string[] _sidArrayList;

        /// <summary>
        /// User SMTP address
        /// </summary>
        protected string _smtpAddress;

        /// <summary>
        /// Smtp addresses
        /// </summary>
        protected string _smtpHistory;

        /// <summary>
        /// User display name as determined by the resource domain
        /// </summary>
        protected string _resourceDomainUserDisplayName;

        /// <summary>
        /// Token Id, distinguished name map. This map is used mainly for people from one forest (domain X) look up people in another forest (domain Y)
        /// </summary>
        protected Dictionary<int, string> _rid_DN_Map;

        /// <summary>
        /// Boolean to indicate if this object supports lite mode authentication. Lite mode does not create a new AD server entry,
        /// instead uses the DEFAULT one from authentication config section
        /// </summary>
        protected bool _liteModeAuthenticator;

        /// <summary>
        /// Bool indicater of weather the obj is disposed
        /// </summary>
        protected bool _disposed;

        /// <summary>
        /// Jump cloud org Id is stored to form the user prinicpal name
        /// </summary>
        protected string _orgId;

        /// <summary>
        /// Mapping attribute Name
        /// </summary>
        protected Dictionary<string, string> _attributeNameMap;

        /// <summary>
        /// LDAP connection
        /// </summary>
        protected System.DirectoryServices.Protocols.LdapConnection _dynamicLDAPConnection;

        /// <summary>
        /// Type of Service of the Backend
        /// </summary>
        protected int _serviceType;

        /// <summary>
        /// UserName of the load balancer
        /// </summary>
        protected string _serviceUser;

        /// <summary>
        /// password of the Load balancer
        /// </summary>
        protected string _serviceUserPwd;

        /// <summary>
        /// Indicates whether the bind was successful
        /// </summary>
        protected bool isBindsucessfull;

        /// <summary>
        /// Base64 character set
        /// </summary>
        private const string s_cszBase64 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

        /// <summary>
        /// Prefix of encoded values
        /// </summary>
        private const string CVGX_COLONW = "cvgx_colon";

        /// <summary>
        /// Frees memory allocated by the system.
        /// </summary>
        /// <param name="ptrSid">Handle to the memory to be freed.</param>
        /// <returns>
        /// If the function succeeds, it returns null. Otherwise it returns the handle.
        /// </returns>
        [DllImport("Kernel32.dll")]
        static extern IntPtr LocalFree(IntPtr ptrSid);

        /// <summary>
        /// This API is applicable to both Win32 and Unix
        /// Converts Security Identifier (SID) object to its equivalent string representation.
        /// </summary>
        /// <param name="pSID">Byte array which represents the binary form of the SID.</param>
        /// <returns>
        /// If the function succeeds, it returns a string that represents the given SID. Otherwise it returns null.
        /// </returns>
        public static string ConvertSidToStringSid(Byte[] pSID)
        {
            // The SID is read from offset 0, so the array must start with the SID's revision byte.
            SecurityIdentifier sid = new SecurityIdentifier(pSID, 0);
            if (sid == null)
            {
                return null;
            }
            return sid.ToString();
        }

        //IManagedADAuthenticator members
        /// <summary>
        /// Property to use the BaseDN. It will be set as part of the bind call
        /// </summary>
        public string BaseDN { get { return _baseDN; } set { _baseDN = value; } }

        /// <summary>
        /// Property to use the Naming Attribute.
        /// </summary>
        /// <value></value>
        public string NamingAttribute
        {
            get
            {
                // Default is UID as the unique name
                if (string.Empty == _namingAttribute)
                {
                    _namingAttribute = JC_UID;
                }

                return _namingAttribute;
            }
        }

        /// <summary>
        /// Property to use the GUID Attribute.
        /// </summary>
        /// <value></value>
        public string GUIDAttribute
        {
            get
            {
                // ENTRY_UUID is the default
                if (string.Empty == _guidAttribute)
                {
                    _guidAttribute = ENTRYUUID;
                }
                return _guidAttribute;
            }
        }

        /// <summary>
        /// Lite mode property to get and set.
        /// </summary>
        public bool LiteMode
        {
            get { return _liteModeAuthenticator; }
            set { _liteModeAuthenticator = value; }
        }

        /// <summary>
        /// Property to get login user name
        /// </summary>
        public string CurrentLoginFQUserName
        {
            get { return _currentLoginFQUserName; }
        }

        /// <summary>
        /// Property to access the AD server name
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

        /// <summary>
        /// Property used to access the user name that the object will represent
        /// </summary>
        public string SearchUserName
        {
            get { return _searchUserName; }
            set
            {
                //Each time the user name is set, reset the cache
                _searchUserName = value;

                // Refresh all the members by resetting their values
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
        /// Property used to access the GUID. Useful for user admin rights check!
        /// </summary>
        public string ADUserGUID
        {
            get
            {
                // An empty cached GUID counts as missing, so a user without a GUID is looked up
                // again on each read.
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
        /// Used to access the guid comma delimited string of the user. If the user name is a group,
        /// then this property will give the guid string for the group.
        /// </summary>
        public string GuidCommaDelimitedString
        {
            get
            {
                if (_guidCommaDelimitedString == null)
                {
                    // User's and group's SIDs are found lazily
                    if (_searchUserName != null)
                    {
                        _guidArrayList = GetUserandGroupGUIDS(_searchUserName, ref _guidCommaDelimitedString);
                    }
                    else
                    {
                        throw new NotSupportedException("SearchUserName not set");
                    }
                    return _guidCommaDelimitedString;
                }
                return _guidCommaDelimitedString;
            }
            set { _guidCommaDelimitedString = value; }
        }

        /// <summary>
        /// Used to access the guid comma delimited string of the members if the user is a group.
        /// </summary>
        public string GuidMembersCommaDelimitedString
        {
            get
            {
                if (_guidMembersCommaDelimitedString == null)
                {
                    // User's and group's SIDs are found lazily
                    if (_searchUserName != null)
                    {
                        GetUserandMemberGUIDS(_searchUserName, ref _guidMembersCommaDelimitedString);
                    }
                    else
                    {
                        throw new NotSupportedException("SearchUserName not set");
                    }
                    return _guidMembersCommaDelimitedString;
                }
                return _guidMembersCommaDelimitedString;
            }
            set { _guidMembersCommaDelimitedString = value; }
        }

        /// <summary>
        /// Returns the guid comma delimited string for group users. Empty if no members are found
        /// </summary>
        public string GuidGroupUsersCommaDelimitedString
        {
            get
            {
                if (_guidGroupUsersCommaDelimitedString == null)
                {
                    // User's and group's SIDs are found lazily
                    if (_searchUserName != null)
                    {
                        GetGroupUsersGUIDS(_searchUserName, ref _guidGroupUsersCommaDelimitedString);
                    }
                    else
                    {
                        throw new NotSupportedException("SearchUserName not set");
                    }
                    return _guidGroupUsersCommaDelimitedString;
                }
                return _guidGroupUsersCommaDelimitedString;
            }
            set { _guidGroupUsersCommaDelimitedString = value; }
        }


        /// <summary>
        /// Returns the user's alias as the display name
        /// </summary>
        public string UserDisplayName
        {
            get
            {
                if (_adUserDisplayName != null && _adUserDisplayName.Length > 0)
                {
                    return _adUserDisplayName;
                }
                _adUserDisplayName = GetUserDisplayName(_searchUserName,
                                                        ref _smtpAddress,
                                                        ref _smtpHistory);
                return _adUserDisplayName;
            }
            set { _adUserDisplayName = value; }
        }


        /// <summary>
        /// Returns the user's alias as the display name as determined by the
        /// resource domain.
        /// </summary>
        public string ResourceDomainUserDisplayName
        {
            get { return _resourceDomainUserDisplayName; }
            set { _resourceDomainUserDisplayName = value; }
        }

        /// <summary>
        /// Returns the user's SMTP address
        /// </summary>
        public string SMTPAddress
        {
            get
            {
                if (_smtpAddress != null && _smtpAddress.Length > 0)
                {
                    return _smtpAddress;
                }
                // The display name lookup also fills the address and history fields passed by ref,
                // so one directory read serves all three properties.
                _adUserDisplayName = GetUserDisplayName(_searchUserName,
                                                        ref _smtpAddress,
                                                        ref _smtpHistory);
                return _smtpAddress;
            }
            set { _smtpAddress = value; }
        }

        /// <summary>
        /// Returns the user's smtp addresses
        /// </summary>
        public string SMTPHistory
        {
            get
            {
                if (_smtpHistory != null && _smtpHistory.Length > 0)
                {
                    return _smtpHistory;
                }
                _adUserDisplayName = GetUserDisplayName(_searchUserName,
                                                       ref _smtpAddress,
                                                       ref _smtpHistory);
                return _smtpHistory;
            }
            set { _smtpHistory = value; }
        }

        /// <summary>
        /// Used to access the sid comma delimited string of the user. If the user name is a group,
        /// then this property will give the sid string for the group (no members). But it will include
        /// the user and the user's group sids.
        /// </summary>
        public string SidCommaDelimitedString
        {
            get
            {
                if (_sidCommaDelimitedString == null)
                {
                    // User's and group's SIDs are found lazily
                    if (_searchUserName != null)
                    {
                        _sidArrayList = GetUserandGroupSIDS(_searchUserName, ref _sidCommaDelimitedString);
                    }
                    else
                    {
                        throw new NotSupportedException("SearchUserName not set");
                    }
                    return _sidCommaDelimitedString;
                }
                return _sidCommaDelimitedString;
            }
            set { _sidCommaDelimitedString = value; }
        }

        /// <summary>
        /// Used to access the sid comma delimited string of the user. If the user name is a group,
        /// then this property will give the sid string for the group (no members). But it will include
        /// the user and the user's group sids. Excludes well-known sids like EMPTY, Authenticated Users, and Everyone
        /// </summary>
        public string SidCommaDelimitedStringExclWKSids
        {
            get
            {
                // An empty cached value also triggers a recompute. A list made only of well-known
                // SIDs is therefore sifted again on each read.
                if (_sidCommaDelimitedStringExclWKSids == null || _sidCommaDelimitedStringExclWKSids.Length == 0)
                {
                    _sidCommaDelimitedStringExclWKSids = this.SiftOutWellKnownSids(this.SidCommaDelimitedString);
                }
                return _sidCommaDelimitedStringExclWKSids;
            }
        }

        /// <summary>
        /// Used to access the sid comma delimited string of the user. If the user name is a group,
        /// then this property will give the sid string for the group and the group members
        /// </summary>
        public string SidCommaDelimitedStringWithGrpMembers
        {
            get
            {
                if (_sidCommaDelimitedStringWithMembers == null)
                {
                    string st = this.SidCommaDelimitedString;
                    // No own SID means nothing can be added. The "S-1-0-0" marker is kept rather
                    // than an empty string.
                    if (st == null || st.Trim().Length == 0 || st == "S-1-0-0")
                    {
                        _sidCommaDelimitedStringWithMembers = "S-1-0-0";
                    }
                    else
                    {
                        string st1 = this.GetGroupMemberSIDs(_searchUserName);
                        // Members are appended only when the member lookup found some.
                        if (st1 == null || st1 == "S-1-0-0")
                        {
                            _sidCommaDelimitedStringWithMembers = st;
                        }
                        else
                        {
                            _sidCommaDelimitedStringWithMembers = st + ";" + st1;
                        }
                    }
                    return _sidCommaDelimitedStringWithMembers;
                }
                return _sidCommaDelimitedStringWithMembers;
            }
            set { _sidCommaDelimitedStringWithMembers = value; }
        }

        /// <summary>
        /// Used to access the sid comma delimited string of the user. If the user name is a group,
        /// then this property will give the sid string for the group and the group members. Excludes well-known sids like EMPTY, Authenticated Users, and Everyone
        /// </summary>
        public string SidCommaDelimitedStringWithGrpMembersExclWKSids
        {
            get
            {
                if (_sidCommaDelimitedStringWithMembersExclWKSids == null || _sidCommaDelimitedStringWithMembersExclWKSids.Length == 0)
                {
                    _sidCommaDelimitedStringWithMembersExclWKSids = this.SiftOutWellKnownSids(this.SidCommaDelimitedStringWithGrpMembers);
                }
                return _sidCommaDelimitedStringWithMembersExclWKSids;
            }
        }


        /// <summary>
        /// Used to access the sid string list of the user.
        /// </summary>
        public string[] SidArrayList
        {
            get
            {
                if (_sidCommaDelimitedString == null)
                {
                    // User's and group's SIDs are found lazily
                    if (_searchUserName != null)
                    {
                        _sidArrayList = GetUserandGroupSIDS(_searchUserName, ref _sidCommaDelimitedString);
                    }
                    else
                    {
                        throw new NotSupportedException("SearchUserName not set");
                    }
                    return _sidArrayList;
                }
                return _sidArrayList;
            }
            set { _sidArrayList = value; }
        }

        /// <summary>
        /// Returns the user's ADUserSID
        /// </summary>
        public string ADUserSID
        {
            get { return _userSID; }
            set { _userSID = value; }
        }

        /// <summary>
        /// Returns the group names that the user that was last searched for is part of as a string array.
        /// </summary>
        public string[] ADUserGroupNames
        {
            get
            {
                if (_groupNames == null || _groupNames.Count == 0)
                {
                    // Open Directory groups are keyed by the user name itself. The other types
                    // first resolve the DN.
                    if (_serviceType == OPENDIRECTORY)
                    {
                        _groupNames = GetGroupNames(_dNCEntry, _searchUserName);
                    }
                    else
                    {
                        _groupNames = GetGroupNames(_dNCEntry, GetObjectDN(_dNCEntry, _searchUserName));
                    }
                }
                return _groupNames.ToArray();
            }
        }

        /// <summary>
        /// Returns the group common names that the user that was last searched for is part of as a string array.
        /// </summary>
        public string[] ADUserGroupCommonNames
        {
            get
            {
                if (_groupCommonNames == null || _groupCommonNames.Count == 0)
                {
                    if (_serviceType == OPENDIRECTORY)
                    {
                        _groupCommonNames = GetGroupCommonNames(_dNCEntry, _searchUserName);
                    }
                    else
                    {
                        _groupCommonNames = GetGroupCommonNames(_dNCEntry, GetObjectDN(_dNCEntry, _searchUserName));
                    }
                }
                return _groupCommonNames.ToArray();
            }
        }


        /// <summary>
        /// Returns the group common names that the user that was last searched for is part of as a string array.
        /// </summary>
        public string[] ADUserGroupCommonNamesWithHostName
        {
            get
            {
                if (_groupCommonNamesWithHostName == null || _groupCommonNamesWithHostName.Count == 0)
                {
                    _groupCommonNamesWithHostName = GetGroupCommonNamesWithHostname(_dNCEntry, GetObjectDN(_dNCEntry, _searchUserName));
                }
                return _groupCommonNamesWithHostName.ToArray();
            }
        }

        /// <summary>
        /// Returns the list of groups of which the user that was last searched for is part of as a string array.
        /// </summary>
        public List<ADObject> ADUserGroups
        {
            get
            {
                if (_groupObjects == null || _groupObjects.Count == 0)
                {
                    _groupObjects = GetGroupObjects(_dNCEntry, GetObjectDN(_dNCEntry, _searchUserName));
                }
                return _groupObjects;
            }
        }

        /// <summary>
        /// Returns the username's directoryEntry
        /// </summary>
        public DirectoryEntry DirectoryEntry
        {
            get { return _dNCEntry; }
        }

        public System.DirectoryServices.Protocols.LdapConnection DynamicldapConnection
        {
            get { return _dynamicLDAPConnection; }
        }

        /// <summary>
        /// CacheMode If set to true the group member information is looked up in the cache before going to the AD server
        /// </summary>
        public bool CacheMode { get; set; }

        /// <summary>
        /// Gets and sets the attribute Name
        /// </summary>
        public Dictionary<string, string> AttributeNameMap
        {
            get
            {
                return this._attributeNameMap;
            }
            set
            {
                this._attributeNameMap = value;
            }
        }

        Novell.Directory.Ldap.LdapConnection ADAuthenticator.UnixLDAP { get { throw new NotSupportedException(); } }
        /// <summary>
        /// Constructor to use with default AD server
        /// </summary>
        public ADAuthenticatorWin() : this(null)
        {
            //enable logging
            this.initLogger();
        }


        /// <summary>
        /// Constructor to use when setting the AD server name
        /// </summary>
        /// <param name="serverName">AD server to using this object</param>
        public ADAuthenticatorWin(string serverName)
        {
            string fid = "ADAuthenticator:ADAuthenticator";

            //enable logging
            this.initLogger();

            // One column set is shared by all three tables. The parent and member tables are keyed
            // by DN, and the object table by account name.
            _tableColumnList = new DataColumn[] {new DataColumn(DISTINGUISHEDNAME, typeof(string)),
                                                new DataColumn(CN, typeof(string)),
                                                new DataColumn(DISPLAYNAME, typeof(string)),
                                                new DataColumn(SAMACCOUNTNAME, typeof(string)),
                                                new DataColumn(OBJECTSID, typeof(string)),
                                                new DataColumn(SIDHISTORY, typeof(string)),
                                                new DataColumn(OBJECTGUID, typeof(string)),
                                                new DataColumn(OBJECTCLASS, typeof(string))
                                               };

            _serverName = serverName;

            _parentGroupInfoTable = new DataTable("Parent Group Table" + serverName);
            // AddRange puts the original column objects into this table. A DataColumn can belong
            // to only one table, so the other tables get copies below.
            _parentGroupInfoTable.Columns.AddRange(_tableColumnList);

            DataColumn[] keys = { _parentGroupInfoTable.Columns[DISTINGUISHEDNAME] };
            _parentGroupInfoTable.PrimaryKey = keys;

            _objectInfoTable = new DataTable("Object Info Table" + serverName);
            foreach (DataColumn dc in _tableColumnList)
            {
                _objectInfoTable.Columns.Add(dc.ColumnName, dc.DataType);
            }
            DataColumn[] keysObjectInfo = { _objectInfoTable.Columns[SAMACCOUNTNAME] };
            _objectInfoTable.PrimaryKey = keysObjectInfo;

            _memberInfoTable = new DataTable("Group Member Table" + serverName);
            foreach (DataColumn dc in _tableColumnList)
            {
                _memberInfoTable.Columns.Add(dc.ColumnName, dc.DataType);
            }
            DataColumn[] keysMembers = { _memberInfoTable.Columns[DISTINGUISHEDNAME] };
            _memberInfoTable.PrimaryKey = keysMembers;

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

            // A null server name is stored as "". Later code tests for empty, and "" means the
            // server is left out of the LDAP path.
            if (serverName != null)
            {
                _serverName = serverName;
            }
            else
            {
                _serverName = "";
            }

            _userSIDHistory = "";
            // Primary group ids map to group DNs. Dictionary.Add throws on a repeated id, so the
            // map must be filled only once.
            _rid_DN_Map = new Dictionary<int, string>();

            debug.DebugLvl(fid, 4, "The Ad server name is [{0}]", _serverName);

        }

        /// <summary>
        /// Returns Customize atrribute 
        /// </summary>
        /// <param name="staticString"></param>
        /// <returns></returns>
        public string CustomizeAttribute(string staticString)
        {
            if (this.AttributeNameMap != null && this.AttributeNameMap.ContainsKey(staticString))
            {
                return this.AttributeNameMap[staticString];
            }
            return staticString;
        }
        
        /// <summary>
        /// Binds to JUmp cloud user
        /// </summary>
        /// <param name="loginUser"></param>
        /// <param name="loginPwd"></param>
        /// <param name="domain"></param>
        /// <param name="bUseSSL"></param>
        /// <param name="proxyHost"></param>
        /// <returns></returns>
        public bool BindJumpCloudUser(string loginUser, string loginPwd, string domain, bool bUseSSL, string proxyHost = "")
        {
            string fid = "ADAuthenticator:BindJumpCloudUser";

            // check if there is any proxy host configured
            this._serverPath = _serverName;
            if (!string.IsNullOrWhiteSpace(proxyHost))
            {
                debug.DebugLvl(fid, 4, "setting up TPPM tunnel for server: {0} with proxy [{1}]", this._serverName, proxyHost);
                this._serverPath = ADConnectionHelper.checkAndSetupTppm(_serverName, proxyHost);
                debug.DebugLvl(fid, 4, "Done attempting to set up TPPM tunnel for server: {0} with proxy [{1}]", this._serverName, proxyHost);
            }
            string adsPath = LDAPPROTOCOLPREFIX;
            if (!String.IsNullOrEmpty(_serverName))
            {
                adsPath = adsPath + this._serverPath + "/";
            }

            string userName = null;
            _domainName = domain;

            // removing domain name from the user name
            if (loginUser.IndexOf("\\") != -1)
            {
                loginUser = loginUser.Substring(loginUser.IndexOf("\\") + 1);
            }
            // constructing the user name as uid=userName,<naming context>
            _currentLoginFQUserName = userName = "uid=" + loginUser + "," + _defaultNamingContext;

            DirectoryEntry dncEntry = null;

            string strADSPath = adsPath + "rootDSE";

            debug.DebugLvl(fid, 2, "Ad server path [{0}], username [{1}]", strADSPath, userName);

            if (bUseSSL)
            {
                dncEntry = new DirectoryEntry(strADSPath, userName, loginPwd, AuthenticationTypes.SecureSocketsLayer);
            }
            else
            {
                dncEntry = new DirectoryEntry(strADSPath, userName, loginPwd, AuthenticationTypes.None);
            }

            // To invoke Bind method and catch exception
            try
            {
                // Reading NativeObject forces the bind. Creating a DirectoryEntry alone does not
                // reach the server, so bad credentials only show up here.
                object obj = dncEntry.NativeObject;
            }
            catch (Exception bindEX)
            {
                debug.DebugLvl(fid, 1, "Unable to bind to domain {0} using userName {1}", domain, userName);
                debug.DebugLvl(fid, 1, bindEX.Message);

                return false;
            }
            return true;
        }


        /// <summary>
        /// Entry point for the user to Bind to open LDAP user
        /// </summary>
        /// <param name="loginUser">Sam account name</param>
        /// <param name="loginPwd">Password for the user</param>
        /// <param name="domain">Domain name</param>
        /// <param name="bUseSSL">use SSL or not</param>
        /// <param name="proxyHost">Name of ITPPM host</param>
        /// <returns></returns>
        public bool BindOpenLDAPUser(string loginUser, string loginPwd, string domain, bool bUseSSL, string proxyHost = "")
        {
            string fid = "ADAuthenticator:BindOpenLDAPUser";

            // check if there is any proxy host configured
            this._serverPath = _serverName;
            if (!string.IsNullOrWhiteSpace(proxyHost))
            {
                debug.DebugLvl(fid, 4, "setting up TPPM tunnel for server: {0} with proxy [{1}]", this._serverName, proxyHost);
                this._serverPath = ADConnectionHelper.checkAndSetupTppm(_serverName, proxyHost);
                debug.DebugLvl(fid, 4, "Done attempting to set up TPPM tunnel for server: {0} with proxy [{1}]", this._serverName, proxyHost);
            }
            string adsPath = LDAPPROTOCOLPREFIX;
            if (!String.IsNullOrEmpty(_serverName))
            {
                adsPath = adsPath + this._serverPath + "/";
            }

            string userName = null;
            _domainName = domain;

            // removing domain name from the user name
            if (loginUser.IndexOf("\\") != -1)
            {
                loginUser = loginUser.Substring(loginUser.IndexOf("\\") + 1);
            }
            if (_dNCEntry == null)
            {
                debug.DebugLvl(fid, 1, "Directory search entry is null");
                return false;
            }
            string dn = GetObjectDN(_dNCEntry, loginUser);
            if (String.IsNullOrEmpty(dn))
            {
                debug.DebugLvl(fid, 1, "Empty dn found for user %s", loginUser);
                return false;
            }
            _currentLoginFQUserName = userName = dn;

            // I am constructing an absolute adsPath, no need to setup an adspath with user name

            DirectoryEntry dncEntry = null;
            string strADSPath = adsPath + "rootDSE";
            debug.DebugLvl(fid, 2, "Ad server path [{0}], username [{1}]", strADSPath, userName);
            if (bUseSSL)
            {
                dncEntry = new DirectoryEntry(strADSPath, userName, loginPwd, AuthenticationTypes.SecureSocketsLayer);
            }
            else
            {
                dncEntry = new DirectoryEntry(strADSPath, userName, loginPwd, AuthenticationTypes.None);
            }

            // To invoke Bind method and catch exception
            try
            {
                object obj = dncEntry.NativeObject;
            }
            catch (Exception bindEX)
            {
                debug.DebugLvl(fid, 1, "Unable to bind to domain {0} using userName {1}", domain, userName);
                debug.DebugLvl(fid, 1, bindEX.Message);

                return false;
            }
            return true;
        }

        /// <summary>
        /// Entry point for the user to Bind to Oracle user
        /// </summary>
        /// <param name="loginUser">Sam account name</param>
        /// <param name="loginPwd">Password for the user</param>
        /// <param name="domain">Domain name</param>
        /// <param name="bUseSSL">use SSL or not</param>
        /// <param name="proxyHost">Name of ITPPM host</param>
        /// <returns></returns>
        public bool BindOracleUser(string loginUser, string loginPwd, string domain, bool bUseSSL, string proxyHost = "")
        {
            string fid = "ADAuthenticator:BindOracleUser";

            // check if there is any proxy host configured
            this._serverPath = _serverName;
            if (!string.IsNullOrWhiteSpace(proxyHost))
            {
                debug.DebugLvl(fid, 4, "setting up TPPM tunnel for server: {0} with proxy [{1}]", this._serverName, proxyHost);
                this._serverPath = ADConnectionHelper.checkAndSetupTppm(_serverName, proxyHost);
                debug.DebugLvl(fid, 4, "Done attempting to set up TPPM tunnel for server: {0} with proxy [{1}]", this._serverName, proxyHost);
            }
            string adsPath = LDAPPROTOCOLPREFIX;
            if (!String.IsNullOrEmpty(_serverName))
            {
                adsPath = adsPath + this._serverPath + "/";
            }

            string userName = null;
            _domainName = domain;

            // removing domain name from the user name
            if (loginUser.IndexOf("\\") != -1)
            {
                loginUser = loginUser.Substring(loginUser.IndexOf("\\") + 1);
            }
            if (_dNCEntry == null)
            {
                debug.DebugLvl(fid, 1, "Directory search entry is null");
                return false;
            }
            string dn = GetObjectDN(_dNCEntry, loginUser);
            if (String.IsNullOrEmpty(dn))
            {
                debug.DebugLvl(fid, 1, "Empty dn found for user %s", loginUser);
                return false;
            }
            _currentLoginFQUserName = userName = dn;

            // I am constructing an absolute adsPath, no need to setup an adspath with user name

            DirectoryEntry dncEntry = null;
            string strADSPath = adsPath + "rootDSE";
            debug.DebugLvl(fid, 2, "Ad server path [{0}], username [{1}]", strADSPath, userName);
            if (bUseSSL)
            {
                dncEntry = new DirectoryEntry(strADSPath, userName, loginPwd, AuthenticationTypes.SecureSocketsLayer);
            }
            else
            {
                dncEntry = new DirectoryEntry(strADSPath, userName, loginPwd, AuthenticationTypes.None);
            }

            // To invoke Bind method and catch exception
            try
            {
                object obj = dncEntry.NativeObject;
            }
            catch (Exception bindEX)
            {
                debug.DebugLvl(fid, 1, "Unable to bind to domain {0} using userName {1}", domain, userName);
                debug.DebugLvl(fid, 1, bindEX.Message);

                return false;
            }
            return true;
        }

        public bool BindDynamicLDAPUser(string loginUser, string loginPwd, string domain, bool bUseSSL, string proxyHost = "")
        {
            string fid = "ADAuthenticator:BindDynamicLDAPUser";

            _domainName = domain;

            try
            {
                // Port 389 is fixed here, and the SSL flag is not applied to this connection.
                _dynamicLDAPConnection = new LdapConnection(new LdapDirectoryIdentifier(_serverName, 389), new System.Net.NetworkCredential(loginUser, loginPwd));
                _dynamicLDAPConnection.SessionOptions.ProtocolVersion = 3;
                _dynamicLDAPConnection.AuthType = System.DirectoryServices.Protocols.AuthType.Basic;
                _dynamicLDAPConnection.Bind();

            }
            catch (LdapException bindEX)
            {
                debug.DebugLvl(fid, 1, "Unable to bind to domain {0} using userName {1} with errorCode{0} , errormessage {1}", domain, loginUser, bindEX.ErrorCode, bindEX.Message);
                return false;
            }
            return true;
        }


        private string convertDomainNameInOpenLdapFormat(string domainName)
        {
            string convertedDomain = domainName;
            // A dotted domain becomes DC components. Example: "example.com" gives
            // "dc=example,dc=com".
            convertedDomain = convertedDomain.Replace(".", ",dc=");
            convertedDomain = "dc=" + convertedDomain;
            return convertedDomain;
        }

        /// <summary>
        /// authentitcates Open Directory user with the provided username and password.
        /// </summary>
        /// <param name="username">user name to be  logged in</param>
        /// <param name="password">password for user</param>
        /// <param name="domain">domain for user</param>
        /// <param name="hostname">hostname of the server</param>
        /// <param name="entry">immediate LDAP dn of the user</param>
        /// <returns></returns>
        public bool AuthenticateOpenDirectoryUser(string username, string password, string domain, string hostname, ref DirectoryEntry entry)
        {
            string fid = "ADAuthenticator:AuthenticateOpenDirectoryUser ";
            debug.DebugLvl(fid, 4, "Trying to login for open directory", _serverName);
            string rawUsername = username;
            username = username.ToLower();
            string tempDomain = convertDomainNameInOpenLdapFormat(domain);
            // convert domain to dc =xyz, dc=com format 
            string usernamePath = ADAuthenticatorWin.LDAPPROTOCOLPREFIX+ hostname +"/"+ tempDomain;
            // The bind identity is assumed to sit under cn=users of that domain, as
            // "uid=<name>,cn=users,dc=example,dc=com".
            string userPath = "uid=" + username +",cn=users,"+tempDomain;
            string filter = "uid=" + ReplaceSpecialCharacters(username);
            // This account name binds anonymously and skips the search check.
            if(rawUsername.Equals("LocalSystemAccount"))
            {
                debug.DebugLvl(fid, 1, "Querying open directory with opnDirectoryEntryPath [{0}] Anonymous", usernamePath);
                entry = new DirectoryEntry(usernamePath);
                entry.AuthenticationType = AuthenticationTypes.Anonymous;
            }
            else
            {
                debug.DebugLvl(fid, 1, "Querying open directory with opnDirectoryEntryPath [{0}] , Username[{1}] , filter [{2}]", usernamePath, userPath, filter);
                entry = new DirectoryEntry(usernamePath);
                entry.AuthenticationType = AuthenticationTypes.None;
                entry.Username = userPath;
                entry.Password = password;
                DirectorySearcher search = new DirectorySearcher(entry);
                search.SearchScope = SearchScope.Subtree;
                search.PropertiesToLoad.Add(JC_UID);
                search.PropertiesToLoad.Add("dn");
                search.Filter = filter;
                try
                {
                    // Credentials are checked only when the search runs. A wrong password surfaces
                    // as an exception from FindOne, and a missing match as a null result whose
                    // indexing throws, so both end in false.
                    SearchResult result = search.FindOne();
                    debug.DebugLvl(fid, 1, "Getting account name: {0}", result.Properties[JC_UID][0].ToString());
                }
                catch (Exception ex)
                {
                    debug.DebugLvl(fid, 1, "Querying open directory failed .Invalid login exception[{0}]", ex.InnerException);
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Entry for user to bind to AD or jump cloud user
        /// </summary>
        /// <param name="userAlias">account name</param>
        /// <param name="pwd">password for the account name</param>
        /// <param name="domain">domain name</param>
        /// <param name="bUseSSL">use SSL or non SSL</param>
        /// <param name="proxyHost"></param>
        /// <param name="isJumpCloud"></param>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public bool Bind(string userAlias, string pwd, string domain, bool bUseSSL, string proxyHost = "", bool isJumpCloud = false,int serviceType =ACTIVEDIRECTORY) 
        {
            string fid = "ADAuthenticator:Bind";
            if (serviceType == ACTIVEDIRECTORY)
            {
                return BindForAd(userAlias, pwd, domain, bUseSSL, proxyHost, isJumpCloud);
            }
            else if (serviceType == JUMPCLOUD)
            {
                return BindJumpCloudUser(userAlias, pwd, domain, bUseSSL, proxyHost);
            }
            else if (serviceType == ADAuthenticatorWin.ORACLE)
            {
                return BindOracleUser(userAlias, pwd, domain, bUseSSL, proxyHost);
            }
            else if (serviceType == ADAuthenticatorWin.OPEN_LDAP)
            {
                return BindOpenLDAPUser(userAlias, pwd, domain, bUseSSL, proxyHost);
            }


            debug.DebugLvl(fid, 1, "Unknown service type recieved ");
            return false;
        }

        /// <summary>
        /// Used to authenticate user for Open Directory through native methods for user authentication.
        /// </summary>
        /// <param name="hostNameOrIp">machine Name of DNS</param>
        /// <param name="userAlias">Sam account name</param>
        /// <param name="pwd">password for the sam account</param>
        /// <param name="domain">domain name</param>
        /// <returns>true on sucessfull binding false on failed binding</returns>
        public bool AuthenticateUserForOpenDirectory(string userAlias, string pwd, string domain, string hostNameOrIp)
        {
            string fid = "ADAuthenticator:AuthenticateUserForOpenDirectory";
            bool userHasSlash = false;

            // let's user know the method is called..
            debug.DebugLvl(fid, 4, "AuthenticateUser called ");

            // let's check if the tppm setting is turned on..
            if (dmConf.IsTppmRoutingAllowedForADServers())
            {
                debug.DebugLvl(fid, 4, "setting up TPPM tunnel for server: {0}", this._serverName);
                this._serverPath = ADConnectionHelper.checkAndSetupTppm(_serverName, "");
                debug.DebugLvl(fid, 4, "Done attempting to set up TPPM tunnel for server: {0}", this._serverName);
            }
            string adsPath = LDAPPROTOCOLPREFIX;
            if (!String.IsNullOrEmpty(_serverName))
            {
                adsPath = adsPath + this._serverPath + "/";
            }
            string userName = null;
            _domainName = domain;
            if (userAlias.IndexOf("\\") == -1)
            {
                userName = domain + "\\" + userAlias;
                _currentLoginFQUserName = userName;
            }
            else
            {
                userHasSlash = true;
                _currentLoginFQUserName = userName = userAlias;
                userAlias = userAlias.Substring(userAlias.IndexOf("\\") + 1);

            }

            DirectoryEntry dncEntry = null; 
            
            if (!AuthenticateOpenDirectoryUser(userAlias, pwd, domain, hostNameOrIp, ref dncEntry))
            {
                // authentiction failed
                debug.DebugLvl(fid, 1, "Unable to authenticate Open directory user [{0}] . Invalid username of password.", userAlias);
                return false;
            }
            _dNCEntry = dncEntry;
            try
            {
                // check for user's presence in Directory Tree..
                if (!userHasSlash && !userAlias.Equals("LocalSystemAccount"))
                {
                    if (!IsUserPresentinDIT(dncEntry, userAlias))
                    {
                        debug.DebugLvl(fid, 2, "User [{0}] not present in [{1}]", userAlias, adsPath);
                        return false;
                    }
                }
            }
            catch (Exception bindEX)
            {
                debug.DebugLvl(fid, 1, "Exception occurred. Message [{0}], inner Exception [{1}], source [{2}] stacktrace [{3}] targetsite [{4}]", bindEX.Message, bindEX.InnerException, bindEX.Source, bindEX.StackTrace, bindEX.TargetSite);
                throw bindEX;
            }

            return true;
        }


        /// <summary>
        /// AD server name and password for the account name is used to find the user exsisits or not.
        /// </summary>
        /// <param name="hostNameOrIp">machine Name of DNS</param>
        /// <param name="userAlias">Account Name</param>
        /// <param name="pwd">Pawword for the Account</param>
        /// <param name="domain">domain Name</param>
        /// <returns>returns true if user names check is passed</returns>
        public bool AuthenticateUserForDynamicLDAPDirectory(string userAlias,  string pwd, string domain, string hostNameOrIp)
        {
            string fid = "ADAuthenticator:AuthenticateUserForDynamicLDAPDirectory";

            // let's user know the method is called..
            debug.DebugLvl(fid, 4, "AuthenticateUser called ");

            // let's check if the tppm setting is turned on..
            if (dmConf.IsTppmRoutingAllowedForADServers())
            {
                debug.DebugLvl(fid, 4, "setting up TPPM tunnel for server: {0}", this._serverName);
                this._serverPath = ADConnectionHelper.checkAndSetupTppm(_serverName, "");
                debug.DebugLvl(fid, 4, "Done setting up TPPM tunnel for server: {0}", this._serverName);
            }

            bool bRetVal = false;

            try
            {

                // The outcome is returned as is. The base DN lookup below still runs even if the
                // bind returned false.
                bRetVal = BindDynamicLDAPUser(userAlias, pwd, _serverPath, false, "");

                // CustomizeAttribute returns its argument when no mapping exists. A different
                // result therefore means the map supplies a base DN.
                if (CustomizeAttribute("baseDN") != "baseDN")
                {
                    this._baseDN = CustomizeAttribute("baseDN");
                }
                else
                {
                    string[] attrsToReturn = { CustomizeAttribute(NAMINGCONTEXT) };
                    string filter = "(&(" + CustomizeAttribute(OBJECTCLASS) + "=*))";
                    SearchRequest searchRequest = new SearchRequest("", filter, System.DirectoryServices.Protocols.SearchScope.Base, attrsToReturn);
                    SearchResponse searchResponse = (SearchResponse)_dynamicLDAPConnection.SendRequest(searchRequest);
                    // The base-scope search on the empty DN reads the server's root entry. With
                    // several values the last attribute read wins as base DN.
                    foreach (DirectoryAttribute attr in searchResponse.Entries[0].Attributes.Values)
                    {
                        this._baseDN = (string)attr[0];
                    }
                }
            }
            catch (Exception bindEX)
            {
                debug.DebugLvl(fid, 1, "Exception occurred. Message [{0}], inner Exception [{1}], source [{2}] stacktrace [{3}] targetsite [{4}]", bindEX.Message, bindEX.InnerException, bindEX.Source, bindEX.StackTrace, bindEX.TargetSite);
                throw bindEX;
            }

            return bRetVal;


        }

        /// <summary>
        /// Entry for user to bind to AD user
        /// </summary>
        /// <param name="userAlias">account name</param>
        /// <param name="pwd">password for the account name</param>
        /// <param name="domain">domain name</param>
        /// <param name="bUseSSL">use SSL or non SSL</param>
        /// <param name="serviceType">type of the directory service</param>
        /// <param name="hostnameOrIp">host name or IP of the directory server</param>
        /// <returns></returns>
        public bool AuthenticateUser(string userAlias, string pwd, string domain, bool bUseSSL,int serviceType, string hostnameOrIp = "")
        {
            bool bRetVal = false;
            _serviceType = serviceType;
            if (serviceType == DYNAMIC_LDAP)
            {
                // Dynamic LDAP ignores the domain and host arguments and binds through the server
                // name set on this instance.
                return AuthenticateUserForDynamicLDAPDirectory(userAlias,pwd, domain,"");
            }
            else if( serviceType == ADAuthenticatorWin.OPENDIRECTORY)
            {
                return AuthenticateUserForOpenDirectory(userAlias, pwd, domain, hostnameOrIp);
            }
            else if(serviceType == ADAuthenticatorWin.JUMPCLOUD)
            {
                // For JumpCloud the flag passed on means "is JumpCloud", not an outcome.
                bRetVal = true;
            }
            return AuthenticateUser(userAlias, pwd, domain, bUseSSL, bRetVal);
        }

        /// <summary>
        /// Entry for user to bind to AD user
        /// </summary>
        /// <param name="userAlias">account name</param>
        /// <param name="pwd">password for the account name</param>
        /// <param name="domain">domain name</param>
        /// <param name="bUseSSL">use SSL or non SSL</param>
        /// <param name="proxyHost"></param>
        /// <param name="isJumpCloud"></param>
        /// <returns></returns>
        public bool BindForAd(string userAlias, string pwd, string domain, bool bUseSSL, string proxyHost = "", bool isJumpCloud = false)
        {
            string fid = "ADAuthenticator:BindForAd";
            bool userHasSlash = false;
            // let's user know the method is called..
            debug.DebugLvl(fid, 4, "BindForAd called");

            // The configured server name holds the JumpCloud organisation id. It is saved before
            // the server name is replaced by the fixed JumpCloud host.
            _orgId = _serverName;
            // For jump cloud override the servername
            if (_serviceType == JUMPCLOUD)
            {
                // JumpCloud users always bind to one public host, whatever server was configured.
                _serverName = "ldap.jumpcloud.com";
            }

            // let's check if the tppm setting is turned on..
            this._serverPath = _serverName;
            if (!string.IsNullOrWhiteSpace(proxyHost))
            {
                debug.DebugLvl(fid, 4, "Attempting TPPM tunnel setup for server: {0} with proxy [{1}]", this._serverName, proxyHost);
                bool? isTppmSetupSuccess;
                this._serverPath = ADConnectionHelper.checkAndSetupTppm(_serverName, proxyHost, out isTppmSetupSuccess, _serviceType, bUseSSL);
                // The tunnel status has three states. null means the setup was skipped, and true
                // or false give its outcome.
                string tppmTunnelSetupStatus = (isTppmSetupSuccess == null) ? "Skipped" : ((bool)isTppmSetupSuccess ? "Succeeded" : "Failed");
                debug.DebugLvl(fid, 4, "{0} setting up TPPM tunnel for server: {1} with proxy [{2}]", tppmTunnelSetupStatus, this._serverName, proxyHost);
            }
            string adsPath = LDAPPROTOCOLPREFIX;
            if (!String.IsNullOrEmpty(_serverName))
            {
                adsPath = adsPath + this._serverPath + "/";
            }
            string userName = null;
            _domainName = domain;
            // A bare alias is qualified as "domain\alias". An alias that already has a backslash
            // is used whole, and only the part after the slash is searched for.
            if (userAlias.IndexOf("\\") == -1)
            {
                userName = domain + "\\" + userAlias;
                _currentLoginFQUserName = userName;
            }
            else
            {
                userHasSlash = true;
                _currentLoginFQUserName = userName = userAlias;
                userAlias = userAlias.Substring(userAlias.IndexOf("\\") + 1);
                
            }

            if (_serviceType == JUMPCLOUD)
            {

                // JumpCloud binds with a full DN built from the org id. Example:
                // "uid=u,ou=Users,o=abc,dc=jumpcloud,dc=com".
                _currentLoginFQUserName = userName = "uid=" + userAlias + ",ou=Users,o=" + _orgId + ",dc=jumpcloud,dc=com";

                // for user login, use uid as the unique identifier...
            }
            else if(_serviceType == ORACLE || _serviceType == OPEN_LDAP)
            {
                string GUID_ATTRIBUTE_KEY = "sLDAPNamingAttribute";               
                _namingAttribute = RegistryUtils.readRegistry(dmConf.getFocus(), "CommServe", GUID_ATTRIBUTE_KEY);
                // Only an empty registry value falls back to the default. The registry read must
                // therefore return an empty string, not null, when the value is absent.
                if (string.Empty == _namingAttribute)
                {
                    _namingAttribute = JC_UID;
                }

                string NAMING_ATTRIBUTE_KEY = "sLDAPGUIDAttribute";
                _guidAttribute = RegistryUtils.readRegistry(dmConf.getFocus(), "CommServe", NAMING_ATTRIBUTE_KEY);
                if (string.Empty == _guidAttribute)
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
               
                // Oracle and Open LDAP bind with the alias as given, with no domain qualifier.
                _currentLoginFQUserName = userName = userAlias;
            }    

            DirectoryEntry dncEntry = null;

            string strADSPath = adsPath + "rootDSE";
            debug.DebugLvl(fid, 2, "Ad server path [{0}], username [{1}]", strADSPath, userName);

            // A null password is refused here. An empty one still goes on to the bind, which is
            // why the catch below tells the two cases apart in the log.
            if (pwd == null)
            {
                debug.Error(fid, "Password input missing for user [{0}]. Domain: [{1}]", userAlias, domain);
                throw new Exception(string.Format("Cannot authenticate user [{0}] of domain [{1}] when no password is available.", userAlias, domain));
            }


            if (bUseSSL)
            {
                dncEntry = new DirectoryEntry(strADSPath, userName, pwd, AuthenticationTypes.SecureSocketsLayer);
            }
            else if(_serviceType == JUMPCLOUD || _serviceType == ORACLE)
            {
                dncEntry = new DirectoryEntry(strADSPath, userName, pwd, AuthenticationTypes.None);
            }
            else if (_serviceType == ADAuthenticatorWin.OPEN_LDAP)
            {
                // construct NON SSL
                string adsPath1 = adsPath;
                if(adsPath1.EndsWith("/"))
                {
                    adsPath1 = adsPath1.TrimEnd('/');
                   
                }
                // Using adsPath instead of strADSPath since strADAPath contains an additional prefix "/rootDSE" that causes problems while Binding.
                dncEntry = new DirectoryEntry(adsPath1, userName, pwd, AuthenticationTypes.None);
                

            }
            else
            {
                dncEntry = new DirectoryEntry(strADSPath, userName, pwd);
            }

            // Setting up default context
            string defaultNamingContext = null;
            // To invoke Bind method and catch exception
            try
            {
                // The first bind against rootDSE checks the credentials and makes the naming
                // context attributes readable.
                object obj = dncEntry.NativeObject;
                // Change the adsPath so that configuration container is available
                try
                {
                    if (_serviceType == JUMPCLOUD)
                    {
                        defaultNamingContext = "ou=Users,o=" + _orgId + ",dc=jumpcloud,dc=com";
                    }
                    else if(_serviceType == ORACLE)
                    {
                        defaultNamingContext = dncEntry.Properties[NAMINGCONTEXT][0] as string;
                    }
                    else if (_serviceType == ADAuthenticatorWin.OPEN_LDAP)
                    {
                        // A base DN set before the bind takes precedence over asking the server
                        // for its naming contexts.
                        if(!string.IsNullOrEmpty(_baseDN))
                        {
                            defaultNamingContext = _baseDN;
                        }
                        else
                        {
                            DirectorySearcher search = new DirectorySearcher(dncEntry);
                            search.SearchScope = SearchScope.Base;
                            search.PropertiesToLoad.Clear();
                            search.PropertiesToLoad.Add(NAMINGCONTEXT);
                            try
                            {
                                SearchResult result = search.FindOne();
                                // Only the first naming context is used when the server lists
                                // several.
                                defaultNamingContext = result.Properties[NAMINGCONTEXT][0].ToString();
                                debug.DebugLvl(fid, 5, "Getting naming context: {0}", result.Properties[NAMINGCONTEXT][0].ToString());
                            }
                            catch(Exception ex)
                            {
                                debug.DebugLvl(fid, 1, "Querying open directory failed .Invalid login exception[{0}]", ex.InnerException);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        defaultNamingContext = dncEntry.Properties[DEFAULTNAMINGCONTEXT][0] as string;
                    }
                    if (bUseSSL)
                    {
                        dncEntry = new DirectoryEntry(adsPath + defaultNamingContext, userName, pwd, AuthenticationTypes.SecureSocketsLayer);
                    }
                    else if(_serviceType == JUMPCLOUD || _serviceType == ORACLE || _serviceType == ADAuthenticatorWin.OPEN_LDAP)
                    {
                        dncEntry = new DirectoryEntry(adsPath + defaultNamingContext, userName, pwd, AuthenticationTypes.None);
                    }
                    
                    else
                    {
                        dncEntry = new DirectoryEntry(adsPath + defaultNamingContext, userName, pwd);
                    }
                    // A second bind against the naming context itself checks that the account can
                    // reach the directory tree, not just rootDSE.
                    obj = dncEntry.NativeObject;
                }
                catch (Exception eBind)
                {
                    debug.DebugLvl(fid, 1, "Unable to bind to domain {0} using userName {1}", defaultNamingContext, userName);
                    throw new ApplicationException(string.Format("Unable to bind to domain {0} using userName {1}", defaultNamingContext, userName), eBind);
                }

                // Fields are set only after both binds succeed, so a failed bind leaves the
                // earlier state in place.
                _defaultNamingContext = defaultNamingContext;
                if(_serviceType == JUMPCLOUD || _serviceType == ORACLE)
                {
                    // JumpCloud and Oracle have no "Users" container in this form, so the naming
                    // context itself stands in for the dummy group DN.
                    _dummyUserGroupDN = _defaultNamingContext;
                }
                else
                {
                    // The string has the form "(cn=Users,<context>)" and includes the parentheses.
                    _dummyUserGroupDN = string.Format("({0}={1},{2})", CN, DUMMYUSERGROUP, _defaultNamingContext);
                }
                _dNCEntry = dncEntry;

                // check for user's presence in Directory Tree..
                if (!userHasSlash && _serviceType != OPEN_LDAP && _serviceType != ORACLE && !IsUserPresentinDIT(dncEntry, userAlias))
                {
                    debug.DebugLvl(fid, 2, "User [{0}] not present in [{1}]", userAlias, adsPath);
                    return false;
                }
            }
            catch (Exception bindEX)
            {
                debug.DebugLvl(fid, 1, "Exception occurred. Message [{0}], inner Exception [{1}], source [{2}] stacktrace [{3}] targetsite [{4}]", bindEX.Message, bindEX.InnerException, bindEX.Source, bindEX.StackTrace, bindEX.TargetSite);
                if (string.IsNullOrEmpty(pwd))
                {
                    debug.DebugLvl(fid, 1, "Empty password does not work for user [{0}]. Domain: [{1}]", userAlias, domain);
                }
                else
                {
                    debug.DebugLvl(fid, 1, "User {0} of domain {1} has bad password attempt.", userAlias, domain);
                }

                throw bindEX;
            }

            return true;
        }

        /// <summary>
        /// Authentication is done on given domain.
        /// </summary>
        /// <param name="userAlias">account name</param>
        /// <param name="pwd">Password for the account name</param>
        /// <param name="domain">domain name</param>
        /// <param name="bUseSSL">config SSL or non SSL</param>
        /// <param name="isJumpCloud">To search jump cloud </param>
        /// <returns>authentication result</returns>
        public bool AuthenticateUser(string userAlias, string pwd, string domain, bool bUseSSL, bool isJumpCloud = false)
        {
            return this.AuthenitcateConsideringTPPM(userAlias, pwd, domain, bUseSSL, isJumpCloud);
        }


        /// <summary>
        /// Authentication is done on given domain.
        /// </summary>
        /// <param name="loginUser">account name</param>
        /// <param name="loginPwd">Password for the account name</param>
        /// <param name="domain">domain name</param>
        /// <param name="bUseSSL">config SSL or non SSL</param>
        /// <returns>authentication result</returns>
        public bool AuthenticateJumpCloudUser(string loginUser, string loginPwd, string domain, bool bUseSSL)
        {
            return this.AuthenitcateConsideringTPPM(loginUser, loginPwd, domain, bUseSSL, true,JUMPCLOUD);
        }


        /// <summary>
        /// Authentication is done on given domain.
        /// </summary>
        /// <param name="loginUser">account name</param>
        /// <param name="loginPwd">Password for the account name</param>
        /// <param name="domain">domain name</param>
        /// <param name="bUseSSL">config SSL or non SSL</param>
        /// <returns>authentication result</returns>
        public bool AuthenticateOracleUser(string loginUser, string loginPwd, string domain, bool bUseSSL)
        {
            return this.AuthenitcateConsideringTPPM(loginUser, loginPwd, domain, bUseSSL, false,ADAuthenticatorWin.ORACLE);
        }
        

        /// <summary>
        /// Authentication is done on given domain.
        /// </summary>
        /// <param name="loginUser">account name</param>
        /// <param name="loginPwd">Password for the account name</param>
        /// <param name="domain">domain name</param>
        /// <param name="bUseSSL">config SSL or non SSL</param>
        /// <returns>authentication result</returns>
        public bool AuthenticateOpenLDAPUser(string loginUser, string loginPwd, string domain, bool bUseSSL)
        {
            return this.AuthenitcateConsideringTPPM(loginUser, loginPwd, domain, bUseSSL, false, ADAuthenticatorWin.OPEN_LDAP);
        }



        /// <summary>
        /// To Authenitcate user with the Service type
        /// </summary>
        /// <param name="userAlias"></param>
        /// <param name="pwd"></param>
        /// <param name="domain"></param>
        /// <param name="bUseSSL"></param>
        /// <param name="isJumpCloud"></param>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public bool AuthenitcateConsideringTPPM(string userAlias, string pwd, string domain, bool bUseSSL, bool isJumpCloud = false, int serviceType = ADAuthenticatorWin.ACTIVEDIRECTORY)
        {
            string fid = "ADAuthenticator:AuthenitcateConsideringTPPM";


            // Proxies are tried in configured order and the first successful bind wins. An empty
            // list falls back to a direct bind.
            string proxyIPs = string.Empty;
            // check if tppm is on
            if (dmConf.IsTppmRoutingAllowedForADServers())
            {
                // get the proxy list
                // In jump cloud mode also we are passing serviceType
                proxyIPs = ADConnectionHelper.getProxyList((isJumpCloud && _orgId != null) ? _orgId : this.ServerName);
                if (string.IsNullOrWhiteSpace(proxyIPs))
                {
                    debug.DebugLvl(fid, 4, "No proxy found for domain [{0}]", ServerName);
                    return this.Bind(userAlias, pwd, domain, bUseSSL, isJumpCloud:isJumpCloud,serviceType:serviceType);
                }
                // if proxy list is there then split by comma(,) and
                // try to authenticate with each proxy until successfull
                string[] proxyIPList = proxyIPs.Split(',');
                foreach (int i in Enumerable.Range(0, proxyIPList.Length))
                {
                    proxyIPList[i] = proxyIPList[i].Trim();
                    try
                    {
                        debug.DebugLvl(fid, 4, "Trying to reach domain [{0}] through proxy [{1}]", ServerName, proxyIPList[i]);
                        // try to authenticate through this proxy
                        // In jump cloud mode also we are passing serviceType
                        if (this.Bind(userAlias, pwd, domain, bUseSSL, proxyIPList[i], isJumpCloud: isJumpCloud, serviceType: serviceType))
                        {
                            debug.DebugLvl(fid, 4, "Connection established to AD through proxy [{0}]", proxyIPList[i]);
                            return true;
                        }
                    }
                    catch
                    {
                        debug.DebugLvl(fid, 1, "Unable to bind to domain {0} using proxyHost {1}. This might be because proxy client cannot access Domain , we need to try other proxies if configured", domain, proxyIPList[i]);
                        continue;
                    }
                }
                debug.DebugLvl(fid, 4, "Cannot authenitcate user to Domain through any of the proxy");
                // False is returned only after every proxy has failed.
                return false;
            }
            else
            {
                debug.DebugLvl(fid, 4, "No tppm routing allowed for domain [{0}]", ServerName);
                return this.Bind(userAlias, pwd, domain, bUseSSL, isJumpCloud : isJumpCloud, serviceType: serviceType);
            }
        }

        /// <summary>
        /// Disposes the instance and all its data members
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                // Both handles are set to null once disposed, so a second Dispose skips them.
                if (_dNCEntry != null)
                {
                    _dNCEntry.Dispose();
                    _dNCEntry = null;
                }

                if (_dynamicLDAPConnection != null)
                {
                    _dynamicLDAPConnection.Dispose();
                    _dynamicLDAPConnection = null;
                }
                _disposed = true;
            }

            // preventing a destructor call so that garbage collection calls destructor
            // Since all the distructor does is just a finally{Dispose()}, there should be
            // no impact on performance due to this.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Check if user is present in Distinguished name tree
        /// </summary>
        /// <param name="entry">root search entry</param>
        /// <param name="userName">To find whether user exsist or not</param>
        /// <returns>true if user is present</returns>
        private bool IsUserPresentinDIT(DirectoryEntry entry, string userName)
        {
            string fid = "ADAuthenticator:IsUserPresentinDIT";

            if (entry == null)
            {
                debug.DebugLvl(fid, 1, "LDAP Root object is null");
                throw new ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name");
            }

            // The searcher is disposed after the lookup. The cached dictionary does not depend on
            // it.
            using (DirectorySearcher dsearch = new DirectorySearcher(entry))
            {
                Dictionary<string, string> objectInfo = new Dictionary<string, string>();
                GetObjectADInfo(dsearch, userName, ref objectInfo);
                if (objectInfo == null || objectInfo.Count == 0)
                {
                    debug.DebugLvl(fid, 2, "No user found with account name [{0}]", userName);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Check if user is present in Distinguished name tree
        /// </summary>
        /// <param name="userName">To find whether user exsist or not</param>
        /// <returns>true if user is present</returns>
        public bool IsUserPresentinDIT(string userName)
        {
            return this.IsUserPresentinDIT(_dNCEntry, userName);
        }

        /// <summary>
        /// Populates the hashtable mapping primary group ids to their DNs
        /// </summary>
        /// <param name="entry">This is used to specify the search root level and filter on properties with group names, group DNs and ids</param>
        private void PopulatePrimaryGroupIDMap(DirectoryEntry entry)
        {
            string fid = "ADAuthenticator:PopulatePrimaryGroupIDMap";

            if (entry == null && _dNCEntry == null)
            {
                debug.DebugLvl(fid, 1, "LDAP Root object is null");
                throw new ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name");
            }
            if (entry == null)
            {
                entry = _dNCEntry;
            }

            debug.DebugLvl(fid, 4, "Searching root [{0}] ", entry.Name);
            using (DirectorySearcher dNCSearch = new DirectorySearcher(entry))
            {
                // Referrals are not chased here. Only groups in the bound naming context end up in
                // the map.
                dNCSearch.ReferralChasing = ReferralChasingOption.None;
                dNCSearch.Filter = string.Format("({0}={1})", OBJECTCLASS, AdAuthenticatorConsts.GROUPCLASS);
                dNCSearch.PropertiesToLoad.Add(DISTINGUISHEDNAME);
                dNCSearch.PropertiesToLoad.Add(PRIMARYGROUPTOKEN);
                debug.DebugLvl(fid, 2, "Firing the LDAP query [{0}]", dNCSearch.Filter);

                using (SearchResultCollection groupResults = dNCSearch.FindAll())
                {
                    debug.DebugLvl(fid, 4, "Count of Number of Groups Found [{0}]", groupResults.Count);
                    if (groupResults != null)
                    {
                        foreach (SearchResult successfulSearchResults in groupResults)
                        {
                            int rid = 0;
                            ResultPropertyValueCollection resultItems;
                            resultItems = successfulSearchResults.Properties[PRIMARYGROUPTOKEN];
                            if (resultItems != null && resultItems.Count > 0)
                            {
                                // The primary group token is cast straight to int, as AD returns
                                // it as an integer.
                                rid = (int)resultItems[0];
                            }
                            
                            string dn = "";
                            resultItems = successfulSearchResults.Properties[DISTINGUISHEDNAME];
                            if (resultItems != null && resultItems.Count > 0)
                            {
                                dn = resultItems[0] as string;
                            }
                            // we want to get all values in a hashtable..
                            if (rid != 0 && dn != null && dn.Length > 0)
                            {
                                _rid_DN_Map.Add(rid, dn);
                                debug.DebugLvl(fid, 4, "Added token:[{0}] an dn:[{1}] in _rid_DN_Map",rid.ToString(),dn.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the DN of the object
        /// </summary>
        /// <param name="entry">This is used to specify the search root level and filter on properties with name</param>
        /// <param name="objectSamName">Is used to form the distinguished Name of the object</param>
        /// <returns>Returns the distinguished name of the object</returns>
        private string GetObjectDN(DirectoryEntry entry, string objectSamName)
        {
            string fid = "ADAuthenticator:GetObjectDN";

            Dictionary<string, string> objectInfo = new Dictionary<string, string>();
            using (DirectorySearcher dsearch = new DirectorySearcher(entry))
            {
                GetObjectADInfo(dsearch, objectSamName, ref objectInfo);
            }
            if (objectInfo == null || objectInfo.Count == 0)
            {
                debug.DebugLvl(fid, 2, "No user found with this account name [{0}]", objectSamName);
                return null;
            }

            // The DN comes from the cached object info, so it reflects that object as it was when
            // first cached.
            string returnDN = objectInfo[DISTINGUISHEDNAME];

            debug.DebugLvl(fid, 4, "user [{0}] DN [{1}]", objectSamName, returnDN);

            return returnDN;
        }

        /// <summary>
        /// Gets the group names of the user (by searching all groups in vain)
        /// </summary>
        /// <param name="entry">searched DN entry</param>
        /// <param name="userDN">Is used to form the distinguished Name of the object</param>
        /// <returns>returns the group name</returns>
        private List<string> GetGroupNames(DirectoryEntry entry, string userDN)
        {
            GetGroupDNswithCacheLookup(entry, userDN);
            return _groupNames;
        }

        /// <summary>
        /// Gets the group common names of the user (by searching all groups in vain)
        /// </summary>
        /// <param name="entry">searched DN entry</param>
        /// <param name="userDN">Is used to form the distinguished Name of the object</param>
        /// <returns>returns the group common names</returns>
        private List<string> GetGroupCommonNames(DirectoryEntry entry, string userDN)
        {
            GetGroupDNswithCacheLookup(entry, userDN);
            return _groupCommonNames;
        }



        /// <summary>
        /// Get the host name from BaseDN
        /// </summary>
        /// <param name="baseDN"> BaseDN</param>
        private string getHostNameFromBaseDN(string baseDN)
        {
            StringBuilder hostNamebuilder = new StringBuilder();
            string hostnameFromBaseDN = "";

            while (baseDN.IndexOf("DC=") != -1)
            {
                // Each "DC=" label becomes a host name part. Example: "DC=host,DC=example,DC=com"
                // gives "host.example.com". The match is case-sensitive, so "dc=" is not found.
                hostnameFromBaseDN = baseDN.Substring(baseDN.IndexOf("DC=") + 3);
                if (hostnameFromBaseDN.IndexOf(",") != -1)
                {
                    hostNamebuilder.Append(hostnameFromBaseDN.Substring(0, hostnameFromBaseDN.IndexOf(",")));
                    hostNamebuilder.Append(".");
                }
                baseDN = hostnameFromBaseDN;
            }
            // The last label has no trailing comma and is added once the loop runs out of "DC=".
            hostNamebuilder.Append(hostnameFromBaseDN);
            return hostNamebuilder.ToString();
        }

        /// <summary>
        /// Gets the group common names of the user with Host Name(by searching all groups in vain)
        /// </summary>
        /// <param name="entry">searched DN entry</param>
        /// <param name="userDN">Is used to form the distinguished Name of the object</param>
        /// <returns>returns the group common names with Host Name</returns>
        private List<string> GetGroupCommonNamesWithHostname(DirectoryEntry entry, string userDN)
        {
            GetGroupDNswithCacheLookup(entry, userDN);
            // The user's base DN is everything from the first "DC=". Example:
            // "CN=u,OU=x,DC=a,DC=com" gives "DC=a,DC=com". The DN must contain an upper-case
            // "DC=".
            string userBaseDN = userDN.Substring(userDN.IndexOf("DC="), userDN.Length - userDN.IndexOf("DC="));

            List<string> groupCommonNamesWithHostName = new List<string>();
            StringBuilder groupCommonNameWithHostName = new StringBuilder();

            //Seting Group name with Hostname
            for (int i = 0; i < _groupDNs.Count; i++)
            {
                groupCommonNameWithHostName.Clear();
                //Get the common name
                string groupDN = _groupDNs[i];
                string groupBaseDN = groupDN.Substring(groupDN.IndexOf("DC="));
                // The text before the first comma, minus its 3-character "CN=" prefix, is the
                // group name. Example: "CN=Sales,OU=G,DC=a,DC=com" gives "Sales".
                string groupCommonName = groupDN.Substring(0, groupDN.IndexOf(",")).Substring(3); //To remove 'CN=' and use substring

                // Groups in the user's own domain keep the bare name. Groups from another domain
                // get "host\Name", such as "b.example.com\Sales".
                if (!userBaseDN.Equals(groupBaseDN))
                {
                    // groups of other domains are prefixed with their host name, e.g. host.example\GroupName
                    groupCommonNameWithHostName.Append(getHostNameFromBaseDN(groupBaseDN));
                    groupCommonNameWithHostName.Append("\\");
                    groupCommonNameWithHostName.Append(groupCommonName);
                    groupCommonName = groupCommonNameWithHostName.ToString();
                }
                groupCommonNamesWithHostName.Add(groupCommonName);
            }

            return groupCommonNamesWithHostName;
        }

        /// <summary>
        /// Gets the group objects of which the user that requires authentication is a part of (by searching all groups in vain)
        /// </summary>
        /// <param name="entry">searched DN entry</param>
        /// <param name="userDN">Is used to form the distinguished Name of the object</param>
        /// <returns>returns the group objects of which the user that requires authentication is a part of</returns>
        private List<ADObject> GetGroupObjects(DirectoryEntry entry, string userDN)
        {
            GetGroupDNswithCacheLookup(entry, userDN);
            return _groupObjects;
        }

        /// <summary>
        /// Converts distinguished names to common names
        /// </summary>
        /// <param name="entry">searched DN entry</param>
        /// <param name="dnList">distinguished Name forming list </param>
        /// <returns>converted distinguish Name to common names</returns>
        private List<string> ConvertDNsToCommonNames(DirectoryEntry entry, List<string> dnList)
        {
            string fid = "ADAuthenticator:ConvertDNsToCommonNames";

            if (entry == null && _dNCEntry == null)
            {
                debug.DebugLvl(fid, 1, "LDAP Root object is null");
                throw new ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name");
            }

            if (dnList == null)
            {
                debug.DebugLvl(fid, 1, "DN list is null");
                throw new ApplicationException(string.Format("Invalid argument [{0}]", "Null DN List"));
            }

            if (entry == null)
            {
                entry = _dNCEntry;
            }

            List<string> commonNames = new List<string>();
            foreach (string distinguishedName in dnList)
            {
                using (DirectorySearcher dsearch = new DirectorySearcher(entry))
                {
                    dsearch.PropertiesToLoad.Add(CN);
                    dsearch.Filter = string.Format("({0}={1})", DISTINGUISHEDNAME, ReplaceSpecialCharacters(distinguishedName));
                    debug.DebugLvl(fid, 2, "Firing the LDAP query [{0}]", dsearch.Filter);
                    SearchResult searchResult = dsearch.FindOne();
                    // DNs that match nothing are skipped, so the result may be shorter than the
                    // input list.
                    if (searchResult == null)
                    {
                        debug.DebugLvl(fid, 4, "Did not find a display name for user [{0}]. Skipping", distinguishedName);
                        continue;
                    }
                    string displayName = "";
                    ResultPropertyValueCollection resultItems;
                    resultItems = searchResult.Properties[CN];
                    if (resultItems != null)
                    {
                        for (int i = 0; i < resultItems.Count; i++)
                        {
                            displayName = resultItems[i] as string;
                            if (displayName != null && displayName.Length > 0)
                            {
                                commonNames.Add(displayName);
                                debug.DebugLvl(fid, 4, "Found display name [{0}] for user [{1}] ", displayName, distinguishedName);
                                // Only the first non-empty cn value is kept for each DN.
                                break;
                            }
                        }
                    }
                }
            }
            return commonNames;
        }

        /// <summary>
        /// Converts distinguished names to SAM account names
        /// </summary>
        /// <param name="entry">searched DN entry</param>
        /// <param name="dnList">distinguished Name forming list </param>
        /// <returns>converted distinguish Name to Sam Name</returns>
        private List<string> ConvertDNsToSAMNames(DirectoryEntry entry, List<string> dnList)
        {
            string fid = "ADAuthenticator:ConvertDNsToSAMNames";

            if (entry == null && _dNCEntry == null)
            {
                debug.DebugLvl(fid, 1, "LDAP Root object is null");
                throw new ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name");
            }
            if (dnList == null)
            {
                debug.DebugLvl(fid, 1, "DN list is null");
                throw new ApplicationException(string.Format("Invalid argument [{0}]", "Null DN List"));
            }
            if (entry == null)
            {
                entry = _dNCEntry;
            }

            List<string> groupSamNames = new List<string>();
            foreach (string distinguishedName in dnList)
            {
                using (DirectorySearcher dsearch = new DirectorySearcher(entry))
                {
                    dsearch.PropertiesToLoad.Add(SAMACCOUNTNAME);
                    dsearch.Filter = string.Format("({0}={1})", DISTINGUISHEDNAME, ReplaceSpecialCharacters(distinguishedName));
                    debug.DebugLvl(fid, 2, "Firing the LDAP query [{0}]", dsearch.Filter);
                    SearchResult searchResult = dsearch.FindOne();
                    if (searchResult == null)
                    {
                        debug.DebugLvl(fid, 4, "Failed to find SAM name for user [{0}]. Continuing", distinguishedName);
                        continue;
                    }
                    string samName = "";
                    ResultPropertyValueCollection resultItems;
                    resultItems = searchResult.Properties[SAMACCOUNTNAME];
                    if (resultItems != null)
                    {
                        // Every non-empty sAMAccountName value is added. Normally there is one per
                        // object.
                        for (int i = 0; i < resultItems.Count; i++)
                        {
                            samName = resultItems[i] as string;
                            if (samName != null && samName.Length > 0)
                            {
                                debug.DebugLvl(fid, 4, "Object DN [{0}] SAM name [{1}]", distinguishedName, samName);
                                groupSamNames.Add(samName);
                            }
                        }
                    }
                }
            }
            return groupSamNames;
        }

        /// <summary>
        /// This method is used to convert string SID fromat to Binary SID format
        /// </summary>
        /// <param name="strStringSID">a string that represents the given SID</param>
        /// <param name="strBinarySIDStr">escaped binary string that represents the given SID</param>
        private void ConvertStringSIDToBinarySIDStr(ref string strStringSID, ref string strBinarySIDStr)
        {
            SecurityIdentifier sId = new SecurityIdentifier(strStringSID);
            byte[] sIdBytes = new byte[sId.BinaryLength];
            sId.GetBinaryForm(sIdBytes, 0);
            StringBuilder sB = new StringBuilder();
            for (int i = 0; i < sId.BinaryLength; i++)
            {
                // LDAP filters match binary attributes through \XX escapes of each byte. A SID of
                // n bytes becomes 3n characters, such as "\01\05\00...".
                sB.AppendFormat("\\{0}", sIdBytes[i].ToString("X2"));
            }
            strBinarySIDStr = sB.ToString();
        }

        /// <summary>
        /// Gets the DN and the name of the posix group with the given gid number
        /// </summary>
        /// <param name="search">searcher used for the query</param>
        /// <param name="strPrimaryGroupSID">gid number of the group</param>
        /// <param name="strPrimaryGroupDN">found group DN</param>
        /// <param name="groupName">found group name</param>
        private void GetPrimaryGroupDNFromGID(DirectorySearcher search, int strPrimaryGroupSID, ref string strPrimaryGroupDN, ref string groupName)
        {
            string fid = "ADAuthenticator:GetPrimaryGroupDN";
            strPrimaryGroupDN = "";
            debug.DebugLvl(fid, 5, "Searching root [{0}] for group Object gidnumber [{1}] .", search.SearchRoot.Name, strPrimaryGroupSID);
            search.Filter = string.Format("(&(objectClass=posixGroup)(gidNumber={0}))", strPrimaryGroupSID);
            debug.DebugLvl(fid, 2, "Firing the LDAP query [{0}]", search.Filter);

            search.PropertiesToLoad.Add(CN);
            using (SearchResultCollection results = search.FindAll())
            {
                if (results != null)
                {
                    // Only the first result is used. The gid number is expected to name one posix
                    // group.
                    strPrimaryGroupDN = results[0].Path;
                    int index = strPrimaryGroupDN.IndexOf('/', 7);
                    if (index >= 0 && strPrimaryGroupDN.Length > index + 1)
                        strPrimaryGroupDN = strPrimaryGroupDN.Substring(index + 1);
                    ResultPropertyValueCollection resultItems;
                    resultItems = results[0].Properties[CN];
                    if (resultItems != null && resultItems.Count > 0)
                    {
                        groupName = (string)resultItems[0];
                    }

                    debug.DebugLvl(fid, 5, "Primary group DN found [{0}]", strPrimaryGroupDN);
                    return;
                }
                else
                {
                    debug.DebugLvl(fid, 1, "Could not retrieve group object for gid number [{0}]", strPrimaryGroupSID);
                    throw new ApplicationException(string.Format("Could not retrieve group object for Object Sid [{0}]", strPrimaryGroupSID));
                }
            }
        }

        /// <summary>
        /// Gets the DN of the group with the given SID
        /// </summary>
        /// <param name="search">searcher used for the query</param>
        /// <param name="strPrimaryGroupSID">SID of the primary group</param>
        /// <param name="strPrimaryGroupDN">found group DN</param>
        private void GetPrimaryGroupDN(DirectorySearcher search, string strPrimaryGroupSID, ref string strPrimaryGroupDN)
        {
            string fid = "ADAuthenticator:GetPrimaryGroupDN";
            string binarySID = null;
            ConvertStringSIDToBinarySIDStr(ref strPrimaryGroupSID, ref binarySID);
            strPrimaryGroupDN = "";
            debug.DebugLvl(fid, 5, "Searching root [{0}] for group Object Sid [{1}] Binary Sid [{2}]. Referral chasing is off", search.SearchRoot.Name, strPrimaryGroupSID, binarySID);
            search.ReferralChasing = ReferralChasingOption.None;
            // objectSid is compared as binary, so the textual SID cannot be used in the filter.
            search.Filter = string.Format("({0}={1})", OBJECTSID, binarySID);
            debug.DebugLvl(fid, 2, "Firing the LDAP query [{0}]", search.Filter);
            search.PropertiesToLoad.Add(DISTINGUISHEDNAME);
            using (SearchResultCollection results = search.FindAll())
            {
                if (results == null)
                {
                    debug.DebugLvl(fid, 1, "Could not retrieve group object for Object Sid [{0}]", strPrimaryGroupSID);
                    throw new ApplicationException(string.Format("Could not retrieve group object for Object Sid [{0}]", strPrimaryGroupSID));
                }

                ResultPropertyValueCollection dnValues = results[0].Properties[DISTINGUISHEDNAME];
                if (dnValues != null && dnValues.Count > 0)
                {
                    strPrimaryGroupDN = (string)dnValues[0];
                }
                debug.DebugLvl(fid, 5, "Primary group DN found [{0}]", strPrimaryGroupDN);
            }
        }

        /// <summary>
        /// Converts a binary SID into its textual form
        /// </summary>
        /// <param name="bytesSID">binary SID</param>
        /// <param name="strSID">textual SID</param>
        private void GetTextualSID(byte[] bytesSID, ref string strSID)
        {
            string fid = "ADAuthenticator:GetTextualSID";
            debug.DebugLvl(fid, 2, "Retrieving data using SecIdentifier");
            strSID = ConvertSidToStringSid(bytesSID);
            if (strSID == null)
            {
                debug.DebugLvl(fid, 1, "Failed to convert Sid to String Sid");
                throw new Win32Exception();
            }
        }

        /// <summary>
        /// Builds the primary group SID from the object's SID and the primary group id and looks up its DN
        /// </summary>
        /// <param name="search">searcher used for the query</param>
        /// <param name="primaryGroupID">relative id of the primary group</param>
        /// <param name="bytesSID">binary SID of the object</param>
        /// <param name="strPrimaryGroupDN">found group DN</param>
        private void RetrievePrimaryGroupDN(DirectorySearcher search, int primaryGroupID, byte[] bytesSID, ref string strPrimaryGroupDN)
        {
            string fid = "ADAuthenticator:RetrievePrimaryGroupDN";
            string objectSID = "";
            GetTextualSID(bytesSID, ref objectSID);

            // replace the relative id of the object SID with the primary group id
            string domainPart = objectSID.Substring(0, objectSID.LastIndexOf("-") + 1);
            string primaryGroupSID = domainPart + primaryGroupID.ToString();
            debug.DebugLvl(fid, 5, "Primary Group SID generated : [{0}] ", primaryGroupSID);
            GetPrimaryGroupDN2(search, primaryGroupSID, ref strPrimaryGroupDN);
        }

        /// <summary>
        /// Walks the hierarchy level by level starting from the given object and collects the
        /// properties of every object found on the way
        /// </summary>
        /// <param name="entry">search root</param>
        /// <param name="objectDN">DN of the starting object</param>
        /// <param name="propertiesToLoad">properties to fetch</param>
        /// <param name="totalGroupInformationTable">all DNs visited so far</param>
        /// <param name="masterTable">table receiving the object information</param>
        private void GetHierarcyDNs(DirectoryEntry entry, string objectDN, List<string> propertiesToLoad, ref List<string> totalGroupInformationTable, ref DataTable masterTable)
        {
            string fid = "ADAuthenticator:GetHierarcyDNs";

            if (entry == null && _dNCEntry == null)
            {
                debug.DebugLvl(fid, 1, "Root object is null");
                throw new ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name");
            }
            if (objectDN == null)
            {
                debug.DebugLvl(fid, 1, "user DN is null");
                throw new ApplicationException(string.Format("Invalid argument [{0}]", "User Distinguished Name is null"));
            }
            if (entry == null)
            {
                entry = _dNCEntry;
            }

            debug.DebugLvl(fid, 5, "Searching root [{0}] for User/group[{1}]. Referral chasing is off", entry.Name, objectDN);
            using (DirectorySearcher dsearch = new DirectorySearcher(entry))
            {
                List<string> currentLevel = new List<string>();
                HashSet<string> nextLevel = new HashSet<string>();
                List<string> sortedNextLevel = new List<string>();

                currentLevel.Add(objectDN);
                // The table is passed as an object so that the same collector can fill a DataTable
                // here or a Dictionary for a single object.
                object datastructure = masterTable;
                // The first call reads the starting object itself. Its row lands in the master
                // table, and callers that want only parents delete it afterwards.
                GetPropertiesInNextLevel(dsearch, DISTINGUISHEDNAME, propertiesToLoad, ref nextLevel, currentLevel, ref datastructure);
                currentLevel.Clear();
                currentLevel.AddRange(nextLevel);

                bool hasMoreLevels = true;
                while (hasMoreLevels)
                {
                    nextLevel.Clear();
                    totalGroupInformationTable.AddRange(currentLevel);
                    datastructure = masterTable;
                    GetPropertiesInNextLevel(dsearch, DISTINGUISHEDNAME, propertiesToLoad, ref nextLevel, currentLevel, ref datastructure);

                    sortedNextLevel.Clear();
                    sortedNextLevel.AddRange(nextLevel);
                    sortedNextLevel.Sort();
                    // Both lists must be sorted before the merge walk below. It relies on moving
                    // forward through each list in order.
                    totalGroupInformationTable.Sort();

                    // only the DNs which were not visited yet make up the next level
                    currentLevel.Clear();
                    // This is a merge walk over two sorted lists. It keeps only the DNs of the
                    // next level that have not been visited yet, without a nested search. Both
                    // lists are sorted just above, and ordinal order is the same for both.
                    // Example: visited [A, C] and next [B, C, D] give the new level [B, D].
                    int visitedIndex = 0;
                    int nextIndex = 0;
                    while (visitedIndex < totalGroupInformationTable.Count && nextIndex < sortedNextLevel.Count)
                    {
                        int comparison = totalGroupInformationTable[visitedIndex].CompareTo(sortedNextLevel[nextIndex]);
                        if (comparison == 0)
                        {
                            visitedIndex++;
                            nextIndex++;
                        }
                        else if (comparison < 0)
                        {
                            visitedIndex++;
                        }
                        else
                        {
                            currentLevel.Add(sortedNextLevel[nextIndex]);
                            nextIndex++;
                        }
                    }
                    // Any next-level DNs left after the visited list runs out have never been
                    // seen, so they all join the new level.
                    while (nextIndex < sortedNextLevel.Count)
                    {
                        currentLevel.Add(sortedNextLevel[nextIndex]);
                        nextIndex++;
                    }

                    // The walk stops once a level brings no unvisited DN. Because visited DNs are
                    // dropped, a cycle such as a group nested inside itself still ends.
                    hasMoreLevels = currentLevel.Count > 0;
                }
            }
        }

        /// <summary>
        /// Gets the basic information of an object from the cache or from the directory
        /// </summary>
        /// <param name="search">searcher used for the query</param>
        /// <param name="userSamAccountName">account name of the object</param>
        /// <param name="objectInfo">dictionary receiving the object information</param>
        private void GetObjectADInfo(DirectorySearcher search, string userSamAccountName, ref Dictionary<string, string> objectInfo)
        {
            string fid = "ADAuthenticator:GetObjectADInfo";
            string cacheKey = "";

            try
            {
                // Cache entries are keyed by "domain\account". The domain must be set by a bind
                // first, or entries from different domains share keys.
                cacheKey = _domainName + "\\" + userSamAccountName;
                object obj = DM2WebLib.DM2Cache.CacheImpl.Get(cacheKey, DM2Cache.CacheImpl.CacheEntity.LDAPInfo);
                bool bNotFoundInCache = true;
                if (obj != null && obj is Dictionary<string, string>)
                {
                    objectInfo = obj as Dictionary<string, string>;
                    if (objectInfo != null)
                    {
                        bNotFoundInCache = false;
                        debug.DebugLvl(fid, 3, "Simple Object information for object  [{0}] found in cache", cacheKey);
                    }
                    else
                    {
                        debug.DebugLvl(fid, 2, "Info: Simple object information is emtpy for object [{0}]...", cacheKey);
                    }
                }

                if (bNotFoundInCache)
                {
                    debug.DebugLvl(fid, 3, "Simple Object information for object [{0}] not found in cache, retrieving from AD", cacheKey);
                    List<string> propertiesToFetch = new List<string>();
                    HashSet<string> outList = new HashSet<string>();
                    List<string> currentGen = new List<string>();

                    // Dynamic LDAP reads every attribute through the name map and skips the AD
                    // property list.
                    if (_serviceType != DYNAMIC_LDAP)
                    {
                        propertiesToFetch.Add(PRIMARYGROUPID);
                        propertiesToFetch.Add(OBJECTSID);
                        propertiesToFetch.Add(SIDHISTORY);
                        if (_serviceType == JUMPCLOUD)
                        {
                            propertiesToFetch.Add(JC_UIDNUMBER);
                            propertiesToFetch.Add(JC_UID);
                        }
                        else if (_serviceType == OPENDIRECTORY)
                        {
                            propertiesToFetch.Add(APPLE_UIDNUMBER);
                        }
                        else if (_serviceType == ORACLE)
                        {
                            propertiesToFetch.Add(_guidAttribute);
                            propertiesToFetch.Add(ORACLE_NSUNIQUEID);
                            propertiesToFetch.Add(_namingAttribute);
                            propertiesToFetch.Add(JC_UIDNUMBER);
                            propertiesToFetch.Add(AdAuthenticatorConsts.GECOS);
                            propertiesToFetch.Add(AdAuthenticatorConsts.GID_NUMBER);
                        }
                        else if (_serviceType == OPEN_LDAP)
                        {
                            propertiesToFetch.Add(_guidAttribute);
                            propertiesToFetch.Add(_namingAttribute);
                            propertiesToFetch.Add(AdAuthenticatorConsts.GID_NUMBER);
                        }
                        else
                        {
                            propertiesToFetch.Add(OBJECTGUID);
                        }
                        propertiesToFetch.Add(CN);
                        propertiesToFetch.Add(SAMACCOUNTNAME);
                        propertiesToFetch.Add(DISPLAYNAME);
                        propertiesToFetch.Add(DISTINGUISHEDNAME);
                        propertiesToFetch.Add(SMTPMAILADDRESS);
                        propertiesToFetch.Add(PROXYADDRESSES);
                        propertiesToFetch.Add(USERPRINCIPALNAME);

                        currentGen.Add(userSamAccountName);
                        object datastructure = objectInfo;
                        // Oracle and Open LDAP match on the configured naming attribute. The other
                        // types use uid or sAMAccountName.
                        if (_serviceType == ORACLE || _serviceType == OPEN_LDAP)
                        {
                            GetPropertiesInNextLevel(search, _namingAttribute, propertiesToFetch, ref outList, currentGen, ref datastructure);
                        }
                        else
                        {
                            string searchAttribute = (_serviceType == JUMPCLOUD || _serviceType == OPENDIRECTORY || _serviceType == OPEN_LDAP) ? JC_UID : SAMACCOUNTNAME;
                            GetPropertiesInNextLevel(search, searchAttribute, propertiesToFetch, ref outList, currentGen, ref datastructure);
                        }
                    }
                    else
                    {
                        string[] attrsToReturn = {
                            CustomizeAttribute(PRIMARYGROUPID),
                            CustomizeAttribute(OBJECTSID),
                            CustomizeAttribute(SIDHISTORY),
                            CustomizeAttribute(AdAuthenticatorConsts.UniqueUserIdentifier),
                            CustomizeAttribute(OBJECTGUID),
                            CustomizeAttribute(AdAuthenticatorConsts.GID_NUMBER),
                            CustomizeAttribute(CN),
                            CustomizeAttribute(DISPLAYNAME),
                            CustomizeAttribute(SMTPMAILADDRESS),
                            CustomizeAttribute(PROXYADDRESSES),
                            CustomizeAttribute(USERPRINCIPALNAME)
                        };
                        // The account name is escaped, so characters such as '*' or '(' cannot
                        // change the filter.
                        string filter = string.Format("{0}={1}", CustomizeAttribute(AdAuthenticatorConsts.UniqueUserIdentifier), ReplaceSpecialCharacters(userSamAccountName));

                        // One filter match fills the dictionary. A second match makes Add throw,
                        // and the outer catch only logs it.
                        foreach (SearchResultEntry resultEntry in SearchDynamicLDAP(filter, attrsToReturn, null, OPEN_LDAP).Entries)
                        {
                            string commonName = "";
                            string userLogonName = "";
                            string displayName = "";
                            string objectSid = "";
                            string sidHistory = "";
                            string objectGuid = "";
                            string smtpMailAddress = "";
                            string userPrincipalName = "";
                            string proxyAddresses = "";

                            // The DN comes from the entry itself, because a mapped directory may
                            // not expose a distinguishedName attribute.
                            objectInfo.Add(DISTINGUISHEDNAME, resultEntry.DistinguishedName);
                            foreach (DirectoryAttribute attr in resultEntry.Attributes.Values)
                            {
                                if (CustomizeAttribute(CN) == attr.Name)
                                {
                                    commonName = attr[0] as string;
                                }
                                if (CustomizeAttribute(DISPLAYNAME) == attr.Name)
                                {
                                    displayName = attr[0] as string;
                                }
                                if (CustomizeAttribute(AdAuthenticatorConsts.UniqueUserIdentifier) == attr.Name)
                                {
                                    userLogonName = attr[0] as string;
                                }
                                if (CustomizeAttribute(OBJECTSID) == attr.Name)
                                {
                                    objectSid = attr[0] as string;
                                }
                                if (CustomizeAttribute(SIDHISTORY) == attr.Name)
                                {
                                    sidHistory = attr[0] as string;
                                }
                                if (CustomizeAttribute(OBJECTGUID) == attr.Name)
                                {
                                    // Mapped GUID attributes may come back as text or as raw
                                    // bytes, and both end up as a GUID string.
                                    if (attr[0] is string)
                                    {
                                        objectGuid = attr[0].ToString();
                                    }
                                    else
                                    {
                                        byte[] guidBytes = (byte[])attr[0];
                                        if (guidBytes == null || guidBytes.Length == 0)
                                        {
                                            objectGuid = Guid.Empty.ToString();
                                        }
                                        else
                                        {
                                            objectGuid = new Guid(guidBytes).ToString();
                                        }
                                    }
                                }
                                if (CustomizeAttribute(SMTPMAILADDRESS) == attr.Name)
                                {
                                    smtpMailAddress = attr[0] as string;
                                }
                                if (CustomizeAttribute(USERPRINCIPALNAME) == attr.Name)
                                {
                                    userPrincipalName = attr[0] as string;
                                }
                                if (CustomizeAttribute(PROXYADDRESSES) == attr.Name)
                                {
                                    proxyAddresses = attr[0] as string;
                                }
                            }

                            objectInfo.Add(CN, commonName);
                            objectInfo.Add(DISPLAYNAME, displayName);
                            objectInfo.Add(SAMACCOUNTNAME, userLogonName);
                            objectInfo.Add(OBJECTSID, objectSid);
                            objectInfo.Add(SIDHISTORY, sidHistory);
                            objectInfo.Add(OBJECTGUID, objectGuid);
                            objectInfo.Add(SMTPMAILADDRESS, smtpMailAddress);
                            objectInfo.Add(USERPRINCIPALNAME, userPrincipalName);
                            objectInfo.Add(PROXYADDRESSES, proxyAddresses);
                        }
                    }

                    // The write lock plus a second cache read make sure only one thread stores the
                    // entry. A thread that lost the race reuses the stored dictionary.
                    lockObj.EnterWriteLock();
                    obj = DM2WebLib.DM2Cache.CacheImpl.Get(cacheKey, DM2Cache.CacheImpl.CacheEntity.LDAPInfo);
                    // The second lookup accepts only the type tested here. Any other cached value
                    // leaves the fresh result in place to be stored.
                    if (obj != null && obj is Dictionary<string, DataTable>)
                    {
                        objectInfo = obj as Dictionary<string, string>;
                        if (objectInfo != null)
                        {
                            bNotFoundInCache = false;
                            debug.DebugLvl(fid, 3, "Simple Object information for object  [{0}] found in cache in second lookup", cacheKey);
                        }
                    }
                    if (bNotFoundInCache)
                    {
                        DM2WebLib.DM2Cache.CacheImpl.Add(cacheKey, objectInfo, DM2Cache.CacheImpl.CacheEntity.LDAPInfo);
                    }
                    lockObj.ExitWriteLock();
                }
            }
            catch (Exception exInfo)
            {
                // A failure inside the write lock must not leave it held for the other threads.
                if (lockObj.IsWriteLockHeld)
                {
                    lockObj.ExitWriteLock();
                }
                debug.DebugLvl(fid, 1, "Exception while retrieving the simple object information for [{0}], exc: [{1}]", cacheKey, exInfo.Message);
                debug.DebugLvl(fid, 1, "Stack trace \n {0}", exInfo.StackTrace);
            }
        }

        /// <summary>
        /// Gets the default filter for groups of the current service type
        /// </summary>
        private string GetDefaultGroupFilter()
        {
            string filter = "";
            if (_serviceType == OPENDIRECTORY)
            {
                filter = "(objectClass=posixgroup)";
            }
            else if (_serviceType == JUMPCLOUD)
            {
                filter = "(objectClass=groupOfNames)";
            }
            else if (_serviceType == ORACLE || _serviceType == OPEN_LDAP)
            {
                filter = "(|(objectClass=groupOfUniqueNames)(objectClass=groupOfNames)(objectClass=posixgroup))";
            }
            else
            {
                // AD groups whose name starts with SystemMailbox are left out of the default group
                // search.
                filter = "(&(objectClass=group)(!CN=SystemMailbox*))";
            }
            return filter;
        }

        /// <summary>
        /// Gets the default filter for users
        /// </summary>
        private string GetDefaultUserFilter()
        {
            return "(&(objectClass=*)(objectCategory=User))";
        }

        /// <summary>
        /// Gets the default filter for servers
        /// </summary>
        private string GetDefaultServerFilter()
        {
            return "objectclass=computer";
        }

        /// <summary>
        /// Gets the default filter for services with the given service principal name
        /// </summary>
        private string GetDefaultServiceFilter(string filterName)
        {
            string servicePrincipalName = !string.IsNullOrEmpty(filterName) ? filterName : "*";
            return string.Format("(&(objectClass=*)(servicePrincipalName={0}))", servicePrincipalName);
        }

        /// <summary>
        /// Gets all the groups of the directory
        /// </summary>
        /// <param name="filter">search filter, the default group filter when empty</param>
        /// <param name="propsToFetch">additional properties to fetch</param>
        /// <returns>the found groups</returns>
        public IEnumerable<DirectoryGroupInfo> GetAllGroups(string filter = null, IEnumerable<string> propsToFetch = null)
        {
            List<DirectoryGroupInfo> groups = new List<DirectoryGroupInfo>();
            DirectorySearcher search = new DirectorySearcher(_dNCEntry);
            search.Filter = string.IsNullOrEmpty(filter) ? GetDefaultGroupFilter() : filter;
            // Property names are lower-cased, and matching below compares without case, because
            // result property names may come back in either case.
            search.PropertiesToLoad.Add(CN.ToLower());
            search.PropertiesToLoad.Add(SMTPMAILADDRESS.ToLower());
            search.PropertiesToLoad.Add(OBJECTGUID.ToLower());
            search.PropertiesToLoad.Add(DESCRIPTION.ToLower());
            if (propsToFetch != null)
            {
                foreach (string prop in propsToFetch)
                {
                    if (!search.PropertiesToLoad.Contains(prop.ToLower()))
                    {
                        search.PropertiesToLoad.Add(prop.ToLower());
                    }
                }
            }

            using (SearchResultCollection results = search.FindAll())
            {
                if (results != null)
                {
                    foreach (SearchResult result in results)
                    {
                        DirectoryGroupInfo groupInfo = new DirectoryGroupInfo();
                        groupInfo.Props = new Dictionary<string, string>();
                        foreach (string propName in result.Properties.PropertyNames)
                        {
                            if (propName.Equals(CN, StringComparison.InvariantCultureIgnoreCase))
                            {
                                groupInfo.GroupName = result.Properties[propName][0] as string;
                                groupInfo.Props.Add(propName.ToLower(), groupInfo.GroupName);
                            }
                            else if (propName.Equals(SMTPMAILADDRESS, StringComparison.InvariantCultureIgnoreCase))
                            {
                                groupInfo.GroupEmail = result.Properties[propName][0] as string;
                                groupInfo.Props.Add(propName.ToLower(), groupInfo.GroupEmail);
                            }
                            else if (propName.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // AD returns objectGUID as 16 raw bytes, which become a GUID
                                // string here.
                                groupInfo.GroupGuid = new Guid(result.Properties[propName][0] as byte[]).ToString();
                                groupInfo.Props.Add(propName.ToLower(), groupInfo.GroupGuid);
                            }
                            else
                            {
                                groupInfo.Props.Add(propName.ToLower(), result.Properties[propName][0] as string);
                            }
                        }
                        groups.Add(groupInfo);
                    }
                }
            }
            return groups;
        }

        /// <summary>
        /// Gets all the users of the directory
        /// </summary>
        /// <param name="filter">search filter, the default user filter when empty</param>
        /// <param name="propsToFetch">additional properties to fetch</param>
        /// <returns>the found users</returns>
        public IEnumerable<DirectoryUserInfo> GetAllUsers(string filter = null, IEnumerable<string> propsToFetch = null)
        {
            List<DirectoryUserInfo> users = new List<DirectoryUserInfo>();
            DirectorySearcher search = new DirectorySearcher(_dNCEntry);
            search.Filter = string.IsNullOrEmpty(filter) ? GetDefaultUserFilter() : filter;
            search.PropertiesToLoad.Add(CN.ToLower());
            search.PropertiesToLoad.Add(SAMACCOUNTNAME.ToLower());
            search.PropertiesToLoad.Add(SMTPMAILADDRESS.ToLower());
            search.PropertiesToLoad.Add(OBJECTGUID.ToLower());
            if (propsToFetch != null)
            {
                foreach (string prop in propsToFetch)
                {
                    if (!search.PropertiesToLoad.Contains(prop.ToLower()))
                    {
                        search.PropertiesToLoad.Add(prop.ToLower());
                    }
                }
            }

            using (SearchResultCollection results = search.FindAll())
            {
                if (results != null)
                {
                    foreach (SearchResult result in results)
                    {
                        DirectoryUserInfo userInfo = new DirectoryUserInfo();
                        userInfo.Props = new Dictionary<string, string>();
                        foreach (string propName in result.Properties.PropertyNames)
                        {
                            if (propName.Equals(SAMACCOUNTNAME, StringComparison.InvariantCultureIgnoreCase))
                            {
                                userInfo.UserName = result.Properties[propName][0] as string;
                                userInfo.Props.Add(propName.ToLower(), userInfo.UserName);
                            }
                            else if (propName.Equals(SMTPMAILADDRESS, StringComparison.InvariantCultureIgnoreCase))
                            {
                                userInfo.UserEmail = result.Properties[propName][0] as string;
                                userInfo.Props.Add(propName.ToLower(), userInfo.UserEmail);
                            }
                            else if (propName.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                            {
                                userInfo.UserGuid = new Guid(result.Properties[propName][0] as byte[]).ToString();
                                userInfo.Props.Add(propName.ToLower(), userInfo.UserGuid);
                            }
                            else
                            {
                                userInfo.Props.Add(propName.ToLower(), result.Properties[propName][0] as string);
                            }
                        }
                        users.Add(userInfo);
                    }
                }
            }
            return users;
        }

        /// <summary>
        /// Gets all the service accounts of the directory
        /// </summary>
        /// <param name="filter">service principal name to search for, all when empty</param>
        /// <param name="propsToFetch">additional properties to fetch</param>
        /// <returns>the found services</returns>
        public IEnumerable<DirectoryServiceInfo> GetAllServices(string filter = null, IEnumerable<string> propsToFetch = null)
        {
            List<DirectoryServiceInfo> services = new List<DirectoryServiceInfo>();
            DirectorySearcher search = new DirectorySearcher(_dNCEntry);
            search.Filter = GetDefaultServiceFilter(filter);
            search.PropertiesToLoad.Add(CN.ToLower());
            search.PropertiesToLoad.Add(SAMACCOUNTNAME.ToLower());
            search.PropertiesToLoad.Add(SERVICE_PRINCIPAL_NAME.ToLower());
            search.PropertiesToLoad.Add(OBJECTGUID.ToLower());
            if (propsToFetch != null)
            {
                foreach (string prop in propsToFetch)
                {
                    if (!search.PropertiesToLoad.Contains(prop.ToLower()))
                    {
                        search.PropertiesToLoad.Add(prop.ToLower());
                    }
                }
            }

            using (SearchResultCollection results = search.FindAll())
            {
                if (results != null)
                {
                    foreach (SearchResult result in results)
                    {
                        DirectoryServiceInfo serviceInfo = new DirectoryServiceInfo();
                        serviceInfo.Props = new Dictionary<string, string>();
                        foreach (string propName in result.Properties.PropertyNames)
                        {
                            if (propName.Equals(SAMACCOUNTNAME, StringComparison.InvariantCultureIgnoreCase))
                            {
                                serviceInfo.ServiceName = result.Properties[propName][0] as string;
                                serviceInfo.Props.Add(propName.ToLower(), serviceInfo.ServiceName);
                            }
                            else if (propName.Equals(SERVICE_PRINCIPAL_NAME, StringComparison.InvariantCultureIgnoreCase))
                            {
                                serviceInfo.SPN = result.Properties[propName][0] as string;
                                serviceInfo.Props.Add(propName.ToLower(), serviceInfo.SPN);
                            }
                            else if (propName.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                            {
                                serviceInfo.Props.Add(propName.ToLower(), new Guid(result.Properties[propName][0] as byte[]).ToString());
                            }
                            else
                            {
                                serviceInfo.Props.Add(propName.ToLower(), result.Properties[propName][0] as string);
                            }
                        }
                        services.Add(serviceInfo);
                    }
                }
            }
            return services;
        }

        /// <summary>
        /// Gets all the servers of the directory
        /// </summary>
        /// <param name="dn">container to search in, the naming context when empty</param>
        /// <param name="filter">search filter, the default server filter when empty</param>
        /// <param name="propsToFetch">additional properties to fetch</param>
        /// <returns>the found servers</returns>
        public IEnumerable<DirectoryServerInfo> GetAllServers(string dn, string filter = null, IEnumerable<string> propsToFetch = null)
        {
            DirectoryEntry searchRoot = _dNCEntry;
            if (!string.IsNullOrEmpty(dn))
            {
                string containerPath = string.Empty;
                // A bare DN gets the LDAP prefix. A path that already starts with either prefix is
                // kept as given.
                if (!dn.StartsWith(LDAPPROTOCOLPREFIX) && !dn.StartsWith(SECURELDAPPROTOCOLPREFIX))
                {
                    containerPath += LDAPPROTOCOLPREFIX;
                }
                containerPath += dn;
                if (_serviceType != OPEN_LDAP)
                {
                    containerPath = containerPath + "," + _defaultNamingContext;
                }
                searchRoot = new DirectoryEntry(containerPath);
            }

            List<DirectoryServerInfo> servers = new List<DirectoryServerInfo>();
            DirectorySearcher search = new DirectorySearcher(searchRoot);
            search.Filter = string.IsNullOrEmpty(filter) ? GetDefaultServerFilter() : filter;
            search.PropertiesToLoad.Add(CN.ToLower());
            search.PropertiesToLoad.Add(DNS_HOST_NAME.ToLower());
            search.PropertiesToLoad.Add(CANONICAL_NAME.ToLower());
            search.PropertiesToLoad.Add(OBJECTGUID.ToLower());
            if (propsToFetch != null)
            {
                foreach (string prop in propsToFetch)
                {
                    if (!search.PropertiesToLoad.Contains(prop.ToLower()))
                    {
                        search.PropertiesToLoad.Add(prop.ToLower());
                    }
                }
            }

            using (SearchResultCollection results = search.FindAll())
            {
                if (results != null)
                {
                    foreach (SearchResult result in results)
                    {
                        DirectoryServerInfo serverInfo = new DirectoryServerInfo();
                        serverInfo.Props = new Dictionary<string, string>();
                        foreach (string propName in result.Properties.PropertyNames)
                        {
                            if (propName.Equals(CN, StringComparison.InvariantCultureIgnoreCase))
                            {
                                serverInfo.Name = result.Properties[propName][0] as string;
                                serverInfo.Props.Add(propName.ToLower(), serverInfo.Name);
                            }
                            else if (propName.Equals(DNS_HOST_NAME, StringComparison.InvariantCultureIgnoreCase))
                            {
                                serverInfo.HostName = result.Properties[propName][0] as string;
                                serverInfo.Props.Add(propName.ToLower(), serverInfo.HostName);
                            }
                            else if (propName.Equals(CANONICAL_NAME, StringComparison.InvariantCultureIgnoreCase))
                            {
                                serverInfo.CanonicalName = result.Properties[propName][0] as string;
                                serverInfo.Props.Add(propName.ToLower(), serverInfo.CanonicalName);
                            }
                            else if (propName.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                            {
                                serverInfo.Props.Add(propName.ToLower(), new Guid(result.Properties[propName][0] as byte[]).ToString());
                            }
                            else
                            {
                                serverInfo.Props.Add(propName.ToLower(), result.Properties[propName][0] as string);
                            }
                        }
                        servers.Add(serverInfo);
                    }
                }
            }
            return servers;
        }

        /// <summary>
        /// Finds a group by its name
        /// </summary>
        /// <param name="groupName">name of the group</param>
        /// <param name="filter">search filter, the default group filter when empty</param>
        /// <param name="propsToFetch">additional properties to fetch</param>
        /// <returns>the first found group, null if none was found</returns>
        public DirectoryGroupInfo FindGroup(string groupName, string filter = null, IEnumerable<string> propsToFetch = null)
        {
            DirectorySearcher search = new DirectorySearcher(_dNCEntry);
            string groupFilter = string.IsNullOrEmpty(filter) ? GetDefaultGroupFilter() : filter;
            string escapedGroupName = ReplaceSpecialCharacters(groupName);
            // The name filter is ANDed with the group filter. Example:
            // "(&(objectClass=group)(!CN=SystemMailbox*))" plus "(CN=Sales)".
            groupFilter = "(&" + groupFilter + "(CN=" + escapedGroupName + "))";
            search.Filter = groupFilter;
            search.PropertiesToLoad.Add(CN);
            search.PropertiesToLoad.Add(DISTINGUISHEDNAME.ToLower());
            search.PropertiesToLoad.Add(SMTPMAILADDRESS.ToLower());
            search.PropertiesToLoad.Add(OBJECTGUID.ToLower());
            search.PropertiesToLoad.Add(APPLE_UIDNUMBER.ToLower());
            search.PropertiesToLoad.Add(AdAuthenticatorConsts.DESCRIPTION.ToLower());
            if (propsToFetch != null)
            {
                foreach (string prop in propsToFetch)
                {
                    if (!search.PropertiesToLoad.Contains(prop.ToLower()))
                    {
                        search.PropertiesToLoad.Add(prop.ToLower());
                    }
                }
            }
            if (propsToFetch != null)
            {
                foreach (string prop in propsToFetch)
                {
                    search.PropertiesToLoad.Add(prop);
                }
            }

            using (SearchResultCollection results = search.FindAll())
            {
                if (results != null && results.Count > 0)
                {
                    foreach (SearchResult result in results)
                    {
                        DirectoryGroupInfo groupInfo = new DirectoryGroupInfo();
                        groupInfo.Props = new Dictionary<string, string>();
                        foreach (string propName in result.Properties.PropertyNames)
                        {
                            if (propName.Equals(CN, StringComparison.InvariantCultureIgnoreCase))
                            {
                                groupInfo.GroupName = result.Properties[propName][0] as string;
                                groupInfo.Props.Add(propName.ToLower(), groupInfo.GroupName);
                            }
                            else if (propName.Equals(SMTPMAILADDRESS, StringComparison.InvariantCultureIgnoreCase))
                            {
                                groupInfo.GroupEmail = result.Properties[propName][0] as string;
                                groupInfo.Props.Add(propName.ToLower(), groupInfo.GroupEmail);
                            }
                            else if (propName.Equals(OBJECTGUID, StringComparison.InvariantCultureIgnoreCase))
                            {
                                groupInfo.GroupGuid = new Guid(result.Properties[propName][0] as byte[]).ToString();
                                groupInfo.Props.Add(propName.ToLower(), groupInfo.GroupGuid);
                            }
                            else if (propName.Equals(DISTINGUISHEDNAME, StringComparison.InvariantCultureIgnoreCase))
                            {
                                groupInfo.GroupDN = result.Properties[propName][0] as string;
                                groupInfo.Props.Add(propName.ToLower(), groupInfo.GroupDN);
                            }
                            else
                            {
                                groupInfo.Props.Add(propName.ToLower(), result.Properties[propName][0] as string);
                            }
                        }
                        // only the first match is returned
                        return groupInfo;
                    }
                    return null;
                }
                debug.Error("AdAuthenticatorConsts.FindGroup", "Unable to find group {0}", groupName);
                return null;
            }
        }

        /// <summary>
        /// Gets the users of a group including the users of its subgroups
        /// </summary>
        /// <param name="groupName">name of the group</param>
        /// <param name="propsToFetch">additional properties to fetch</param>
        /// <returns>the users of the group, null if the group was not found</returns>
        public List<DirectoryUserInfo> GetGroupUsers(string groupName, IEnumerable<string> propsToFetch = null)
        {
            DirectoryGroupInfo group = FindGroup(groupName, null, null);
            if (group == null)
            {
                debug.Error("Unable to find group with groupname {0}", groupName);
                return null;
            }
            if (string.IsNullOrEmpty(group.GroupDN))
            {
                debug.Error("Unable to find group dn for group name {0}", groupName);
                return null;
            }

            List<string> groupDNs = new List<string>();
            groupDNs.Add(group.GroupDN);
            foreach (DirectoryGroupInfo subgroup in GetSubgroups(group.GroupDN))
            {
                if (!string.IsNullOrEmpty(subgroup.GroupDN))
                {
                    groupDNs.Add(subgroup.GroupDN);
                }
            }

            List<DirectoryUserInfo> users = new List<DirectoryUserInfo>();
            HashSet<string> addedUserNames = new HashSet<string>();
            foreach (string groupDN in groupDNs)
            {
                foreach (DirectoryUserInfo user in GetDirectGroupMembers(groupDN, propsToFetch))
                {
                    // Users reached through several subgroups are kept once, deduplicated by
                    // account name. Users without an account name are dropped.
                    if (!string.IsNullOrEmpty(user.UserName) && !addedUserNames.Contains(user.UserName))
                    {
                        users.Add(user);
                        addedUserNames.Add(user.UserName);
                    }
                }
            }
            return users;
        }

        /// <summary>
        /// Gets the users that are direct members of a group
        /// </summary>
        /// <param name="groupDN">DN of the group</param>
        /// <param name="propsToFetch">additional properties to fetch</param>
        /// <returns>the direct member users</returns>
        private List<DirectoryUserInfo> GetDirectGroupMembers(string groupDN, IEnumerable<string> propsToFetch = null)
        {
            // memberOf lists direct membership only. Nested members come from running this once
            // per subgroup DN.
            string filter = string.Format("(&(objectCategory=Person)(objectClass=User)(memberOf={0}))", ReplaceSpecialCharacters(groupDN));
            DirectorySearcher search = new DirectorySearcher(_dNCEntry);
            search.Filter = filter;
            search.PropertiesToLoad.Add(CN.ToLower());
            search.PropertiesToLoad.Add(SAMACCOUNTNAME.ToLower());
            search.PropertiesToLoad.Add(SMTPMAILADDRESS.ToLower());
            search.PropertiesToLoad.Add(DISTINGUISHEDNAME.ToLower());
            if (propsToFetch != null)
            {
                foreach (string prop in propsToFetch)
                {
                    if (!search.PropertiesToLoad.Contains(prop.ToLower()))
                    {
                        search.PropertiesToLoad.Add(prop);
                    }
                }
            }

            List<DirectoryUserInfo> members = new List<DirectoryUserInfo>();
            using (SearchResultCollection results = search.FindAll())
            {
                if (results != null)
                {
                    foreach (SearchResult result in results)
                    {
                        DirectoryUserInfo userInfo = new DirectoryUserInfo();
                        userInfo.Props = new Dictionary<string, string>();
                        foreach (string propName in result.Properties.PropertyNames)
                        {
                            if (propName.Equals(SAMACCOUNTNAME, StringComparison.InvariantCultureIgnoreCase))
                            {
                                userInfo.UserName = result.Properties[propName][0] as string;
                                userInfo.Props.Add(propName.ToLower(), userInfo.UserName);
                            }
                            else if (propName.Equals(SMTPMAILADDRESS, StringComparison.InvariantCultureIgnoreCase))
                            {
                                userInfo.UserEmail = result.Properties[propName][0] as string;
                                userInfo.Props.Add(propName.ToLower(), userInfo.UserEmail);
                            }
                            else
                            {
                                userInfo.Props.Add(propName.ToLower(), result.Properties[propName][0] as string);
                            }
                        }
                        members.Add(userInfo);
                    }
                }
            }
            return members;
        }

        /// <summary>
        /// Gets all the subgroups of a group recursively
        /// </summary>
        /// <param name="groupDN">DN of the group</param>
        /// <param name="visitedDNs">DNs already searched, so that nested groups in a cycle are searched once</param>
        /// <returns>the subgroups</returns>
        private List<DirectoryGroupInfo> GetSubgroups(string groupDN, HashSet<string> visitedDNs = null)
        {
            visitedDNs = visitedDNs ?? new HashSet<string>(StringComparer.OrdinalIgnoreCase) { groupDN };
            string filter = string.Format("(&(objectCategory=Group)(objectClass=Group)(memberOf={0}))", ReplaceSpecialCharacters(groupDN));
            DirectorySearcher search = new DirectorySearcher(_dNCEntry);
            search.Filter = filter;
            search.PropertiesToLoad.Add(CN.ToLower());
            search.PropertiesToLoad.Add(DISTINGUISHEDNAME.ToLower());

            List<DirectoryGroupInfo> subgroups = new List<DirectoryGroupInfo>();
            using (SearchResultCollection results = search.FindAll())
            {
                if (results != null && results.Count > 0)
                {
                    foreach (SearchResult result in results)
                    {
                        DirectoryGroupInfo groupInfo = new DirectoryGroupInfo();
                        groupInfo.Props = new Dictionary<string, string>();
                        foreach (string propName in result.Properties.PropertyNames)
                        {
                            if (propName.Equals(CN, StringComparison.InvariantCultureIgnoreCase))
                            {
                                groupInfo.GroupName = result.Properties[propName][0] as string;
                                groupInfo.Props.Add(propName.ToLower(), groupInfo.GroupName);
                            }
                            else if (propName.Equals(DISTINGUISHEDNAME, StringComparison.InvariantCultureIgnoreCase))
                            {
                                groupInfo.GroupDN = result.Properties[propName][0] as string;
                                groupInfo.Props.Add(propName.ToLower(), groupInfo.GroupDN);
                            }
                            else
                            {
                                groupInfo.Props.Add(propName.ToLower(), result.Properties[propName][0] as string);
                            }
                        }
                        subgroups.Add(groupInfo);

                        // A group already searched is not searched again, so a cycle in the
                        // group nesting ends.
                        List<DirectoryGroupInfo> nestedGroups = visitedDNs.Add(groupInfo.GroupDN) ? GetSubgroups(groupInfo.GroupDN, visitedDNs) : null;
                        if (nestedGroups != null && nestedGroups.Count > 0)
                        {
                            subgroups.AddRange(nestedGroups);
                        }
                    }
                }
                else
                {
                    debug.Error("AdAuthenticatorConsts.FindGroup", "Unable to find subgroups for {0}", groupDN);
                }
            }
            return subgroups;
        }

        /// <summary>
        /// Gets the groups of a user (or group) recursively for Oracle and Open LDAP directories
        /// </summary>
        /// <param name="userDN">DN of the user or group</param>
        /// <param name="totalGroupInformationTable">names of the groups found so far</param>
        /// <param name="groupsTable">table receiving the group information</param>
        /// <param name="serviceType">type of the directory service</param>
        /// <param name="isGroup">true if the DN belongs to a group</param>
        private void GetGroupsForUser(string userDN, ref List<string> totalGroupInformationTable, ref DataTable groupsTable, int serviceType, bool isGroup = false)
        {
            List<string> propertiesToFetch = new List<string> { OBJECTCLASS, CN };
            string groupName = "";
            string groupDN = "";
            string objectClass = "";
            string fid = "ADAuthenticator:GetGroupsForUser";

            if (_dNCEntry == null)
            {
                debug.DebugLvl(fid, 1, "Root object is null");
                throw new ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name");
            }

            DirectorySearcher search = new DirectorySearcher(_dNCEntry);
            string escapedUserDN = ReplaceSpecialCharacters(userDN);
            if (isGroup)
            {
                search.Filter = string.Format("(|(UniqueMember={0})(member={1}))", escapedUserDN, escapedUserDN);
            }
            else
            {
                search.Filter = string.Format("(|(UniqueMember={0})(member={1})(memberuid={2}))", escapedUserDN, escapedUserDN, ReplaceSpecialCharacters(_searchUserName));
            }
            debug.DebugLvl(fid, 2, "Filter to get groups is {0}", search.Filter);
            search.PropertiesToLoad.Clear();
            search.PropertiesToLoad.AddRange(propertiesToFetch.ToArray());

            using (SearchResultCollection results = search.FindAll())
            {
                if (results != null)
                {
                    ResultPropertyValueCollection resultItems = null;
                    foreach (SearchResult result in results)
                    {
                        resultItems = result.Properties[OBJECTCLASS];
                        if (resultItems != null)
                        {
                            for (int k = 0; k < resultItems.Count; k++)
                            {
                                objectClass = resultItems[k] as string;
                            }
                        }

                        groupDN = result.Path;
                        int index = groupDN.IndexOf('/', 7);
                        if (index >= 0 && groupDN.Length > index + 1)
                        {
                            groupDN = groupDN.Substring(index + 1);
                        }

                        resultItems = result.Properties[CN];
                        if (resultItems != null && resultItems.Count > 0)
                        {
                            groupName = resultItems[0] as string;
                            debug.DebugLvl(fid, 2, "Group retrieved {0}", groupName);
                            // Groups are deduplicated by name before recursing, which stops
                            // membership cycles from recursing forever.
                            if (!totalGroupInformationTable.Contains(groupName))
                            {
                                groupsTable.Rows.Add(new object[] { groupDN, groupName, groupName, groupName, "", "", "", objectClass });
                                totalGroupInformationTable.Add(groupName);
                                // Recursion passes isGroup=true, so parent searches leave out
                                // memberUid, which applies only to the user's own name.
                                GetGroupsForUser(groupDN, ref totalGroupInformationTable, ref groupsTable, serviceType, true);
                            }
                        }
                    }
                }
            }

            // add the primary group that was found while reading the user information
            if (!isGroup)
            {
                // The primary group is read from the cache under the user name. It was stored
                // there when gidNumber was resolved during the user lookup, so that lookup must
                // run first.
                object primaryGroup = DM2WebLib.DM2Cache.CacheImpl.Get(_searchUserName, DM2Cache.CacheImpl.CacheEntity.LDAPRIDGrp);
                if (primaryGroup != null && primaryGroup is KeyValuePair<string, string>)
                {
                    KeyValuePair<string, string> primaryGroupInfo = (KeyValuePair<string, string>)primaryGroup;
                    if (!totalGroupInformationTable.Contains(primaryGroupInfo.Value))
                    {
                        groupsTable.Rows.Add(new object[] { primaryGroupInfo.Key, primaryGroupInfo.Value, primaryGroupInfo.Value, primaryGroupInfo.Value, "", "", "", POSIXGROUP });
                        totalGroupInformationTable.Add(primaryGroupInfo.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the groups of a user for dynamic LDAP directories, including nested groups
        /// </summary>
        /// <param name="ldapConnection">connection to use, the bound connection when null</param>
        /// <param name="userDN">DN of the user or group</param>
        /// <param name="totalGroupInformationTable">names of the groups found so far</param>
        /// <param name="groupsTable">table receiving the group information</param>
        /// <param name="serviceType">type of the directory service</param>
        /// <param name="isGroup">true if the DN belongs to a group</param>
        private void GetGroupsForUserForDynamicLDAP(System.DirectoryServices.Protocols.LdapConnection ldapConnection, string userDN, ref List<string> totalGroupInformationTable, ref DataTable groupsTable, int serviceType, bool isGroup = false)
        {
            string[] attrsToReturn = { CustomizeAttribute(OBJECTCLASS), CustomizeAttribute(CN) };
            string groupName = "";
            string groupDN = "";
            string objectClass = "";
            string fid = "ADAuthenticator:GetGroupsForUserForDynamicLDAP";
            HashSet<string> foundGroupDNs = new HashSet<string>();

            if (ldapConnection == null && _dynamicLDAPConnection == null)
            {
                debug.DebugLvl(fid, 1, "Root object is null");
                throw new ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name");
            }
            if (ldapConnection == null)
            {
                ldapConnection = _dynamicLDAPConnection;
            }

            string escapedUserDN = ReplaceSpecialCharacters(userDN);
            string filter;
            if (isGroup)
            {
                // Attribute names are mapped, so a directory may use other member attribute names
                // in place of uniqueMember, member and memberUid.
                filter = string.Format("(|(" + CustomizeAttribute("UniqueMember") + "={0})(" + CustomizeAttribute(MEMBER) + "={1}))", escapedUserDN, escapedUserDN);
            }
            else
            {
                filter = string.Format("(|(" + CustomizeAttribute("UniqueMember") + "={0})(" + CustomizeAttribute(MEMBER) + "={1})(" + CustomizeAttribute("memberuid") + "={2}))", escapedUserDN, escapedUserDN, ReplaceSpecialCharacters(_searchUserName));
            }
            debug.DebugLvl(fid, 2, "Filter to get groups is {0}", filter);

            SearchResponse response = SearchDynamicLDAP(filter, attrsToReturn, null, OPEN_LDAP);
            string memberAttribute = CustomizeAttribute(MEMBER);
            foreach (SearchResultEntry resultEntry in response.Entries)
            {
                groupDN = resultEntry.DistinguishedName;
                // Only groups found for the user itself start the nested walk below.
                foundGroupDNs.Add(groupDN);
                foreach (DirectoryAttribute attr in resultEntry.Attributes.Values)
                {
                    if (CustomizeAttribute(OBJECTCLASS) == attr.Name)
                    {
                        for (int k = 0; k < attr.Count; k++)
                        {
                            objectClass = attr[k] as string;
                        }
                    }
                    if (CustomizeAttribute(CN) == attr.Name)
                    {
                        groupName = attr[0] as string;
                    }
                }
                debug.DebugLvl(fid, 2, "Group retrieved {0}", groupName);
                if (!totalGroupInformationTable.Contains(groupName))
                {
                    groupsTable.Rows.Add(new object[] { groupDN, groupName, groupName, groupName, "", "", "", objectClass });
                    totalGroupInformationTable.Add(groupName);
                }
            }

            // look up the groups having the found groups as members until no new group is found
            if (totalGroupInformationTable.Count > 0)
            {
                bool newGroupsFound = true;
                while (newGroupsFound)
                {
                    List<string> currentGroupDNs = new List<string>(foundGroupDNs);
                    foundGroupDNs.Clear();
                    newGroupsFound = false;
                    int batchCount = dmConf.getLDAPBatchCount();
                    int index = 0;
                    while (index < currentGroupDNs.Count)
                    {
                        string groupFilter = "";
                        int numDNsAdded = 0;
                        while (index < currentGroupDNs.Count)
                        {
                            string currentDN = currentGroupDNs[index];
                            groupFilter += string.Format("({0}={1})", memberAttribute, ReplaceSpecialCharacters(currentDN));
                            index++;
                            numDNsAdded++;
                            // Batches end at absolute multiples of the batch count, the same as in
                            // GetPropertiesInNextLevel.
                            if (index % batchCount == 0)
                            {
                                break;
                            }
                        }
                        if (numDNsAdded > 1)
                        {
                            groupFilter = "(|" + groupFilter + ")";
                        }
                        // The mapped group filter is ANDed with the member terms. The mapping must
                        // give a complete parenthesised filter.
                        groupFilter = "(&" + CustomizeAttribute("FilterGroup") + groupFilter + ")";

                        foreach (SearchResultEntry resultEntry in SearchDynamicLDAP(groupFilter, attrsToReturn, null, OPEN_LDAP).Entries)
                        {
                            groupDN = resultEntry.DistinguishedName;
                            foreach (DirectoryAttribute attr in resultEntry.Attributes.Values)
                            {
                                if (CustomizeAttribute(OBJECTCLASS) == attr.Name)
                                {
                                    for (int k = 0; k < attr.Count; k++)
                                    {
                                        objectClass = attr[k] as string;
                                    }
                                }
                                if (CustomizeAttribute(CN) == attr.Name)
                                {
                                    groupName = attr[0] as string;
                                }
                            }
                            if (!totalGroupInformationTable.Contains(groupName))
                            {
                                newGroupsFound = true;
                                foundGroupDNs.Add(groupDN);
                                debug.DebugLvl(fid, 2, "Group retrieved {0}", groupName);
                                groupsTable.Rows.Add(new object[] { groupDN, groupName, groupName, groupName, "", "", "", objectClass });
                                totalGroupInformationTable.Add(groupName);
                            }
                        }
                    }
                }
            }

            // add the primary group that was found while reading the user information
            if (!isGroup)
            {
                object primaryGroup = DM2WebLib.DM2Cache.CacheImpl.Get(_searchUserName, DM2Cache.CacheImpl.CacheEntity.LDAPRIDGrp);
                if (primaryGroup != null && primaryGroup is KeyValuePair<string, string>)
                {
                    KeyValuePair<string, string> primaryGroupInfo = (KeyValuePair<string, string>)primaryGroup;
                    if (!totalGroupInformationTable.Contains(primaryGroupInfo.Value))
                    {
                        groupsTable.Rows.Add(new object[] { primaryGroupInfo.Key, primaryGroupInfo.Value, primaryGroupInfo.Value, primaryGroupInfo.Value, "", "", "", POSIXGROUP });
                        totalGroupInformationTable.Add(primaryGroupInfo.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the groups of a jump cloud user
        /// </summary>
        /// <param name="entry">search root, the bound entry when null</param>
        /// <param name="userDN">DN of the user</param>
        /// <param name="totalGroupInformationTable">names of the groups found</param>
        /// <param name="groupsTable">table receiving the group information</param>
        private void GetGroupsForJumpCloudUser(DirectoryEntry entry, string userDN, ref List<string> totalGroupInformationTable, ref DataTable groupsTable)
        {
            List<string> propertiesToFetch = new List<string> { OBJECTCLASS, CN };
            string groupName = "";
            string objectClass = "";
            string fid = "ADAuthenticator:GetGroupsForuser";

            if (entry == null && _dNCEntry == null)
            {
                debug.DebugLvl(fid, 1, "Root object is null");
                throw new ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name");
            }
            if (entry == null)
            {
                entry = _dNCEntry;
            }

            DirectorySearcher search = new DirectorySearcher(entry);
            search.Filter = string.Format("{0}={1}", MEMBER, ReplaceSpecialCharacters(userDN));
            search.PropertiesToLoad.Clear();
            search.PropertiesToLoad.AddRange(propertiesToFetch.ToArray());

            using (SearchResultCollection results = search.FindAll())
            {
                if (results != null)
                {
                    ResultPropertyValueCollection resultItems = null;
                    foreach (SearchResult result in results)
                    {
                        resultItems = result.Properties[OBJECTCLASS];
                        if (resultItems != null)
                        {
                            for (int k = 0; k < resultItems.Count; k++)
                            {
                                objectClass = resultItems[k] as string;
                            }
                        }
                        resultItems = result.Properties[CN];
                        if (resultItems != null && resultItems.Count > 0)
                        {
                            groupName = resultItems[0] as string;
                            // JumpCloud rows get an empty DN. Each row is keyed by DN in the
                            // parent table, so a second JumpCloud group clashes with the first.
                            groupsTable.Rows.Add(new object[] { "", groupName, groupName, groupName, "", "", "", objectClass });
                            totalGroupInformationTable.Add(groupName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the parent groups of the object from the cache or from the directory and fills the group lists
        /// </summary>
        /// <param name="entry">search root</param>
        /// <param name="userDN">DN of the object</param>
        private void GetGroupDNswithCacheLookup(DirectoryEntry entry, string userDN)
        {
            string fid = "ADAuthenticator:GetGroupDNswithCacheLookup";

            DataTable groupInfoTable = _parentGroupInfoTable.Clone();
            try
            {
                // jump cloud groups are looked up with the login DN
                if (_serviceType == JUMPCLOUD)
                {
                    // JumpCloud groups list members by the full login DN, so that DN replaces the
                    // DN looked up by account name.
                    userDN = _currentLoginFQUserName;
                }

                object obj = DM2WebLib.DM2Cache.CacheImpl.Get(userDN, DM2Cache.CacheImpl.CacheEntity.LDAPParentGrp);
                bool bNotFoundInCache = true;
                if (obj != null && obj is DataTable)
                {
                    groupInfoTable = obj as DataTable;
                    if (groupInfoTable != null)
                    {
                        bNotFoundInCache = false;
                        debug.DebugLvl(fid, 3, "Object parent group information for object  [{0}] found in cache", userDN);
                    }
                    else
                    {
                        debug.DebugLvl(fid, 2, "Info: Object [{0}] information is empty in the parent group cache...", userDN);
                    }
                }

                if (bNotFoundInCache)
                {
                    debug.DebugLvl(fid, 3, "Object parent group information for object [{0}] not found in cache, retrieving from AD", userDN);
                    List<string> propertiesToBeSought = new List<string>();
                    propertiesToBeSought.Add(MEMBEROF);
                    propertiesToBeSought.Add(PRIMARYGROUPID);
                    propertiesToBeSought.Add(OBJECTSID);
                    propertiesToBeSought.Add(SIDHISTORY);
                    // objectGUID is asked for by name, so this walk fits AD. The other service
                    // types take the branches above.
                    propertiesToBeSought.Add(OBJECTGUID);
                    propertiesToBeSought.Add(CN);
                    propertiesToBeSought.Add(SAMACCOUNTNAME);
                    propertiesToBeSought.Add(DISPLAYNAME);
                    propertiesToBeSought.Add(DISTINGUISHEDNAME);
                    propertiesToBeSought.Add(OBJECTCLASS);

                    List<string> groupList = new List<string>();
                    if (_serviceType == OPENDIRECTORY)
                    {
                        // Open Directory, JumpCloud, Oracle/Open LDAP and dynamic LDAP each have
                        // their own group walk. Only AD uses the generic hierarchy walk.
                        OpenDirectoryHelper.getAllGroupsForUser(entry, userDN, ref groupList, ref groupInfoTable);
                    }
                    else if (_serviceType == JUMPCLOUD)
                    {
                        GetGroupsForJumpCloudUser(entry, userDN, ref groupList, ref groupInfoTable);
                    }
                    else if (_serviceType == ORACLE || _serviceType == OPEN_LDAP)
                    {
                        GetGroupsForUser(userDN, ref groupList, ref groupInfoTable, _serviceType);
                    }
                    else if (_serviceType == DYNAMIC_LDAP)
                    {
                        GetGroupsForUserForDynamicLDAP(null, userDN, ref groupList, ref groupInfoTable, _serviceType);
                    }
                    else
                    {
                        // the hierarchy includes the object itself, which is not one of its groups
                        GetHierarcyDNs(entry, userDN, propertiesToBeSought, ref groupList, ref groupInfoTable);
                        // The hierarchy walk includes the object itself. Its row is removed so
                        // that only parent groups remain.
                        groupInfoTable.Rows.Find(userDN).Delete();
                    }

                    // The same double-checked pattern as the object info cache. The table built by
                    // the first thread to finish is the one stored and used.
                    lockObj.EnterWriteLock();
                    obj = DM2WebLib.DM2Cache.CacheImpl.Get(userDN, DM2Cache.CacheImpl.CacheEntity.LDAPParentGrp);
                    if (obj != null && obj is DataTable)
                    {
                        DataTable cachedTable = obj as DataTable;
                        if (cachedTable != null)
                        {
                            bNotFoundInCache = false;
                            groupInfoTable = cachedTable;
                            debug.DebugLvl(fid, 3, "Object parent group information for object  [{0}] found in cache in second lookup", userDN);
                        }
                        else
                        {
                            debug.DebugLvl(fid, 2, "Info: Object [{0}] information is empty in the parent group cache...", userDN);
                        }
                    }
                    if (bNotFoundInCache)
                    {
                        // A reverse entry maps "UserDN_<guid>" to the DN. Reading ADUserGUID here
                        // may trigger its own directory lookup while the write lock is held.
                        DM2WebLib.DM2Cache.CacheImpl.Add(string.Format("UserDN_{0}", ADUserGUID), userDN);
                        DM2WebLib.DM2Cache.CacheImpl.Add(userDN, groupInfoTable, DM2Cache.CacheImpl.CacheEntity.LDAPParentGrp);
                    }
                    lockObj.ExitWriteLock();
                }

                debug.DebugLvl(fid, 2, "User [{0}] is part of [{1}] groups (direct/indirect)", userDN, groupInfoTable.Rows.Count);
                string groupCommonName = string.Empty;
                string groupGuid = string.Empty;
                _groupDNs.Clear();
                _groupCommonNames.Clear();
                _groupObjects.Clear();
                _groupNames.Clear();
                _groupGUIDs.Clear();
                _groupSIDs.Clear();
                foreach (DataRow dr in groupInfoTable.Rows)
                {
                    string groupDN = dr[DISTINGUISHEDNAME] as string;
                    _groupDNs.Add(groupDN);
                    debug.DebugLvl(fid, 3, "Group: [{0}]", groupDN);
                    groupCommonName = dr[CN] as string;
                    _groupCommonNames.Add(groupCommonName);
                    _groupNames.Add(dr[SAMACCOUNTNAME] as string);
                    groupGuid = dr[OBJECTGUID] as string;
                    _groupGUIDs.Add(groupGuid);
                    _groupObjects.Add(new ADObject() { objectGuid = groupGuid, objectName = groupCommonName });
                    _groupSIDs.Add(dr[OBJECTSID] as string);
                    // An empty SID history is "" and is skipped. A non-empty one is added as one
                    // ';'-joined item.
                    if ((dr[SIDHISTORY] as string).Length > 1)
                    {
                        _groupSIDs.Add(dr[SIDHISTORY] as string);
                    }
                }
            }
            catch (Exception exPGDN)
            {
                // A failure inside the write lock must not leave it held for the other threads.
                if (lockObj.IsWriteLockHeld)
                {
                    lockObj.ExitWriteLock();
                }
                debug.DebugLvl(fid, 1, "Exception while retrieving the parent group info for object [{0}], exc: [{1}]", userDN, exPGDN.Message);
            }
        }

        /// <summary>
        /// Gets the DN of the primary group with the given SID, using the cache when possible
        /// </summary>
        /// <param name="search">This is used to specify the search root level and filter on properties with group names, group DNs and Security IDS</param>
        /// <param name="strPrimaryGroupSID">Primary group SID to be Searched</param>
        /// <param name="strPrimaryGroupDN">Found primary group DN</param>
        public void GetPrimaryGroupDN2(DirectorySearcher search, string strPrimaryGroupSID, ref string strPrimaryGroupDN)
        {
            string fid = "ADAuthenticator:GetPrimaryGroupDN2";

            try
            {
                object objDN;
                objDN = DM2WebLib.DM2Cache.CacheImpl.Get(strPrimaryGroupSID, DM2Cache.CacheImpl.CacheEntity.LDAPRIDGrp);
                bool bNeedToProceed = true;
                if (objDN != null)
                {
                    // Only string cache values are used here. A KeyValuePair stored under the same
                    // entity for a user name is ignored.
                    if (objDN is string)
                    {
                        strPrimaryGroupDN = objDN as string;
                        bNeedToProceed = false;
                        debug.DebugLvl(fid, 3, "Primary Group for SID [{0}] found in cache [{1}]", strPrimaryGroupSID, strPrimaryGroupDN);

                    }
                }

                if (bNeedToProceed)
                {
                    //object required
                    debug.DebugLvl(fid, 3, "Primary Group for SID [{0}] not found in cache, retrieving from AD", strPrimaryGroupSID);
                    GetPrimaryGroupDN(search, strPrimaryGroupSID, ref strPrimaryGroupDN);
                    //object retrieved, now sync with other possible threads
                    lockObj.EnterWriteLock();
                    objDN = DM2WebLib.DM2Cache.CacheImpl.Get(strPrimaryGroupSID, DM2Cache.CacheImpl.CacheEntity.LDAPRIDGrp);

                    if (objDN != null && objDN is string)
                    {
                        string ss = objDN as string;
                        if (ss.Length > 0)
                        {
                            strPrimaryGroupDN = ss;
                        }
                        bNeedToProceed = false;
                    }
                    if (bNeedToProceed)
                    {
                        // The cache stores the DN even when the lookup found nothing, as long as
                        // no thread stored it first.
                        DM2WebLib.DM2Cache.CacheImpl.Add(strPrimaryGroupSID, strPrimaryGroupDN, DM2Cache.CacheImpl.CacheEntity.LDAPRIDGrp);

                    }
                    lockObj.ExitWriteLock();
                }
            }
            catch (Exception e)
            {
                // A failure inside the write lock must not leave it held for the other threads.
                if (lockObj.IsWriteLockHeld)
                {
                    lockObj.ExitWriteLock();
                }
                debug.DebugLvl(fid, 1, "Exception while retrieving the primary group DN for SID [{0}], exc: [{1}]", strPrimaryGroupSID, e.Message);
            }
        }

        /// <summary>
        /// Checkes whether the input value is a Encoded value
        /// </summary>
        /// <param name="pwchValue"></param>
        /// <returns></returns>
        private bool IsEncodedValue(string pwchValue)
        {
            if (pwchValue.Contains(CVGX_COLONW))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decodes the values that contians Encoded value
        /// </summary>
        /// <param name="input"> String input</param>
        /// <returns></returns>
        private Byte[] decodeValue(string input)
        {
            // The encoded prefix is removed before decoding. The buffer is fixed at 16 bytes
            // because the decoded value must be a GUID.
            string valueStr = input.Substring(CVGX_COLONW.Length);
            Byte[] decodedGuid = new Byte[16];
            decodeBase64(valueStr, ref decodedGuid);

            return decodedGuid;

        }

        /// <summary>
        /// Decodes the value from its Base 64 representation into bytes
        /// </summary>
        /// <param name="src"> string src </param>
        /// <param name="destP">Byte array to be output</param>
        /// <returns>number of decoded bytes</returns>
        private int decodeBase64(string src, ref Byte[] destP)
        {
            int i = 0;
            string iMp = null;
            int idx = 0;
            Byte first, second;
            int len = src.Length;
            iMp = src;

            int iP = 0;
            int dP = 0;
            // Each block of 4 base64 characters yields 3 bytes. A '=' in place 3 or 4 stops
            // decoding early, and the return value is the number of bytes written. A 16-byte GUID
            // is 24 characters ending in "==", which gives 5 full blocks plus one byte.
            for (int n = 0; n < len / 4; ++n, iP += 4, dP += 3)
            {
                idx = s_cszBase64.IndexOf(iMp[iP + 0]);
                first = (Byte)idx;

                // The first byte takes all 6 bits of character 1 and the top 2 bits of character
                // 2.
                first <<= 2;
                idx = s_cszBase64.IndexOf(iMp[iP + 1]);
                second = (Byte)idx;

                second >>= 4;
                ++i;
                destP[dP + 0] = (Byte)(first | second);
                if (iMp[iP + 2] == '=')
                    return i;

                // The second byte takes the low 4 bits of character 2 and the top 4 bits of
                // character 3. The byte shift drops the bits above them.
                first = (Byte)idx;
                first <<= 4;

                idx = s_cszBase64.IndexOf(iMp[iP + 2]);
                second = (Byte)idx;

                second >>= 2;
                ++i;
                destP[dP + 1] = (Byte)(first | second);
                if (iMp[iP + 3] == '=')
                    return i;

                // The third byte takes the low 2 bits of character 3 and all 6 bits of character
                // 4.
                first = (Byte)idx;
                first <<= 6;
                idx = s_cszBase64.IndexOf(iMp[iP + 3]);
                ++i;
                destP[dP + 2] = (Byte)(first | idx);
            }

            return i;
        }

        /// <summary>
        /// Gets the properties of the members (and, for each member, all of its parents) starting
        /// from a given group
        /// </summary>
        /// <param name="search">This is used to specify the search root level and filter on properties with group names</param>
        /// <param name="searchfilterClass">This is used to specify the filter attribute class (string)</param>
        /// <param name="propertiesToFetch">This is used to specify the list of properties to be fetched from Directory Querry</param>
        /// <param name="outList">This set is passed by reference. The next level search root properties are to be populated here</param>
        /// <param name="listOfCurrentGen">This is the current search Result from which Properties to be extracted</param>
        /// <param name="datastructure">This object passed by reference. This will used to build the group info tables </param>
        private void GetPropertiesInNextLevel(DirectorySearcher search, string searchfilterClass, List<string> propertiesToFetch, ref HashSet<string> outList, List<string> listOfCurrentGen, ref object datastructure)
        {
            string fid = "ADAuthenticator:GetPropertiesInNextLevel";

            if (_serviceType == ADAuthenticatorWin.ACTIVEDIRECTORY && dmConf.isReferralChasingTurnedOn())
            {
                search.ReferralChasing = ReferralChasingOption.All | ReferralChasingOption.External;
            }
            else
            {
                search.ReferralChasing = ReferralChasingOption.None;
            }

            int lastIndex = search.SearchRoot.Path.LastIndexOf('/');
            // The original root path is kept so that it can be restored before the primary group
            // lookup. The referral branch overwrites SearchRoot.Path.
            string basePath = search.SearchRoot.Path; // base case..

            string str_searchRootPath = basePath;
            if (lastIndex > search.SearchRoot.Path.IndexOf('/') + 1)
            {
                str_searchRootPath = search.SearchRoot.Path.Substring(0, lastIndex);
            }

            int numDNsInOneLookup = dmConf.getLDAPBatchCount();

            // filter people at a specific level. specifically, the names of the people
            // or groups in 'listOfCurrentGen'.
            for (int i = 0; i < listOfCurrentGen.Count; /* no incr here! */)
            {
                string group_filter = "";
                int numDNsAdded = 0;

                // With referral chasing on, each DN gets its own query rooted at that DN. Other
                // callers may only list "i" as a counter, so this branch moves "i" by exactly one.
                if (search.ReferralChasing == (ReferralChasingOption.All | ReferralChasingOption.External) &&
                    searchfilterClass.Equals(DISTINGUISHEDNAME))
                {
                    // Since referral chasing is turned on, we need to use each individual distinguished name to search for
                    // the distinguishedName alone. Searching for distinguishedName with 'OR' filter wont return the entries
                    // for the second searchroot path setting (step just below the current one).
                    if (listOfCurrentGen[i].Length == 0)
                    {
                        ++i;
                        continue;
                    }
                    System.Text.StringBuilder newBasePath = new StringBuilder();

                    newBasePath.Append(str_searchRootPath);
                    newBasePath.Append('/');
                    newBasePath.Append(listOfCurrentGen[i]);
                    search.SearchRoot.Path = newBasePath.ToString();
                    group_filter = string.Format("({0}={1})", searchfilterClass, ReplaceSpecialCharacters(listOfCurrentGen[i]));
                    ++i;

                }
                else
                {
                    while (i < listOfCurrentGen.Count)
                    {
                        string dn = listOfCurrentGen[i];
                        group_filter += string.Format("({0}={1})", searchfilterClass, ReplaceSpecialCharacters(dn));
                        ++i;
                        ++numDNsAdded;

                        // we want to just retrieve a batch at a time..
                        if (i % numDNsInOneLookup == 0)
                        {
                            break;
                        }
                    }
                }
                // A single term needs no OR wrapper. Two or more terms are joined as "(|(a)(b))".
                if (numDNsAdded > 1)
                {
                    group_filter = "(|" + group_filter + ")";
                }

                search.Filter = group_filter;
                // The properties are reset on every batch because the same searcher is shared with
                // the primary group and gid lookups, and those add their own properties.
                search.PropertiesToLoad.Clear();
                search.PropertiesToLoad.AddRange(propertiesToFetch.ToArray());
                debug.DebugLvl(fid, 3, "Firing the LDAP query [{0}]", search.Filter);

                UMDataConversionWrapper UMWrapper = new UMDataConversionWrapper();

                using (SearchResultCollection userResults = search.FindAll())
                {
                    if (userResults != null)
                    {
                        ResultPropertyValueCollection resultItems = null;
                        byte[] objSID = null;
                        foreach (SearchResult successfulSearch in userResults)
                        {
                            string userLogonName = "";
                            string objectClass = "";
                            string smtpMailAddress = "";
                            string userPrincipalName = "";
                            string proxyAddresses = "";
                            string commonName = "";
                            string displayName = "";
                            string str_ObjectSID = "";
                            string sIDHistory = "";
                            string objectGUID = "";
                            string dn = "";
                            if (_serviceType == OPEN_LDAP || _serviceType == ORACLE)
                            {
                                // for groupOfUniqueNames object classes we need to get the DN otherwise prefix details are not getting added for the filter calls.
                                dn = successfulSearch.Path;
                                int  index = dn.IndexOf('/', 7);
                                if (index >= 0 && dn.Length > index + 1)
                                    dn = dn.Substring(index + 1);

                                if (dn == null && dn.Length == 0)
                                {
                                    debug.DebugLvl(fid, 5, "Error: Unable to obtain DN, continue with next search result");
                                    continue;
                                }

                            }
                            else
                            {
                                resultItems = successfulSearch.Properties[DISTINGUISHEDNAME];
                                if (resultItems != null && resultItems.Count > 0)
                                {
                                    dn = resultItems[0] as string;
                                    if (dn == null && dn.Length == 0)
                                    {
                                        debug.DebugLvl(fid, 5, "Error: Unable to obtain DN, coninuing with next search result");
                                        continue;
                                    }
                                }
                            }

                            resultItems = successfulSearch.Properties[OBJECTCLASS];
                            if (resultItems != null)
                            {
                                // Only the last objectClass value is kept. For AD that is the most
                                // specific class, such as "user" or "group", which later code
                                // compares against.
                                for (int k = 0; k < resultItems.Count; k++)
                                {
                                    objectClass = resultItems[k] as string;
                                }
                            }
                            // JumpCloud and Open Directory name accounts by uid, and the other
                            // AD-style directories by sAMAccountName.
                            resultItems = successfulSearch.Properties[(_serviceType == JUMPCLOUD  || _serviceType == ADAuthenticatorWin.OPENDIRECTORY) ? JC_UID : SAMACCOUNTNAME];
                            if (resultItems != null)
                            {
                                for (int j = 0; j < resultItems.Count; j++)
                                {
                                    userLogonName = resultItems[j] as string;
                                }
                            }
                            // For Open LDAP and Oracle, the configured naming attribute overrides
                            // whatever was read above.
                            if (_serviceType == OPEN_LDAP || _serviceType == ORACLE)
                            {
                                resultItems = successfulSearch.Properties[_namingAttribute];
                                if (resultItems != null)
                                {
                                    for (int j = 0; j < resultItems.Count; j++)
                                    {
                                        userLogonName = resultItems[j] as string;
                                    }
                                }
                            }
                            // These directories have no displayName in the fetched set, so the
                            // common name stands in for it.
                            resultItems = successfulSearch.Properties[_serviceType == JUMPCLOUD || _serviceType == OPENDIRECTORY || _serviceType == ORACLE || _serviceType == ADAuthenticatorWin.OPEN_LDAP ? CN : DISPLAYNAME];
                            if (resultItems != null && resultItems.Count > 0)
                            {
                                displayName = resultItems[0] as string;
                            }
                            resultItems = successfulSearch.Properties[CN];
                            if (resultItems != null && resultItems.Count > 0)
                            {
                                commonName = resultItems[0] as string;
                            }
                            if (successfulSearch.Properties[OBJECTSID] != null)
                            {
                                if (successfulSearch.Properties[OBJECTSID].Count > 0)
                                {
                                    resultItems = successfulSearch.Properties[OBJECTSID];
                                    if (resultItems != null && resultItems.Count > 0)
                                    {
                                        objSID = resultItems[0] as byte[];
                                        if (objSID != null)
                                        {
                                            UMWrapper.ManagedConvertSIDToStringSID(objSID, ref str_ObjectSID);
                                        }
                                    }
                                }
                            }
                            resultItems = successfulSearch.Properties[SIDHISTORY];
                            if (resultItems != null)
                            {
                                // SID history entries are joined with ';'. Entries that fail to
                                // convert are skipped, so no empty slot appears. Example: two
                                // history SIDs give "S-1-5-21-...-1;S-1-5-21-...-2".
                                StringBuilder sidHistoryStrings = new StringBuilder();
                                bool firstOne = true;
                                for (int m = 0; m < resultItems.Count; m++)
                                {
                                    string singleSidHistory = "";
                                    try
                                    {
                                        UMWrapper.ManagedConvertSIDToStringSID(resultItems[m] as byte[], ref singleSidHistory);
                                    }
                                    catch (ApplicationException sidHistoryStringExc)
                                    {
                                        debug.DebugLvl(fid, 1, "Exception in converting SID history to string [{0}] [{1}] [{2}] [{4}] [{5}]", sidHistoryStringExc.Message, sidHistoryStringExc.InnerException, sidHistoryStringExc.Source, sidHistoryStringExc.StackTrace, sidHistoryStringExc.TargetSite);
                                        continue;
                                    }
                                    if (singleSidHistory != null)
                                    {
                                        if (firstOne)
                                        {
                                            sidHistoryStrings.Append(singleSidHistory);
                                            firstOne = false;
                                        }
                                        else
                                        {
                                            sidHistoryStrings.Append(";");
                                            sidHistoryStrings.Append(singleSidHistory);
                                        }
                                    }
                                }

                                sIDHistory = sidHistoryStrings.ToString();
                            }

                            if (_serviceType == OPENDIRECTORY)
                            {
                                resultItems = successfulSearch.Properties[APPLE_UIDNUMBER];
                            }else if (_serviceType == ORACLE)
                            {
                                // Oracle prefers the configured GUID attribute. It falls back to
                                // uidNumber when that attribute is absent.
                                resultItems = successfulSearch.Properties[_guidAttribute];
                                if (resultItems == null || resultItems.Count <= 0)
                                {
                                    resultItems = successfulSearch.Properties[JC_UIDNUMBER];
                                }
                            }else if ( _serviceType == ADAuthenticatorWin.OPEN_LDAP)
                            {
                                resultItems = successfulSearch.Properties[_guidAttribute];
                            }
                            else
                            {
                                resultItems = successfulSearch.Properties[_serviceType == JUMPCLOUD ? JC_UIDNUMBER : OBJECTGUID];
                            }

                            if (resultItems != null && resultItems.Count > 0)
                            {
                                try
                                {
                                    if (_serviceType == JUMPCLOUD)
                                    {
                                        string orgID = _currentLoginFQUserName;
                                        // A JumpCloud identifier is built as "<org>-<uidNumber>".
                                        // The org is read from the "o=" part of the login DN.
                                        // Example: "uid=u,ou=Users,o=abc,dc=jumpcloud,dc=com" with
                                        // uidNumber 5001 gives "abc-5001".
                                        objectGUID = orgID.Substring(orgID.IndexOf("o=") + 2, orgID.IndexOf(",dc=jumpcloud") - orgID.IndexOf("o=") - 2) + "-" + resultItems[0];
                                    }
                                    else if (_serviceType == OPENDIRECTORY)
                                    {
                                        objectGUID = resultItems[0] as string;
                                        debug.DebugLvl(fid, 1, "Obtained object GUID [{0}]", objectGUID);
                                    }
                                    else if (_serviceType == ORACLE)
                                    {
                                        // obtain the unique user id from oracle and convert it to Guid
                                        objectGUID = string.Concat(resultItems[0]);
                                        debug.DebugLvl(fid, 1, "Obtained object GUID [{0}]", objectGUID);
                                    }
                                    else if (_serviceType == ADAuthenticatorWin.OPEN_LDAP)
                                    {
                                        // Open LDAP may return the GUID attribute as text, as raw
                                        // bytes, or with the encoded prefix. Each form is turned
                                        // into one string here.
                                        byte[] objGuid = resultItems[0] as byte[];
                                        if (objGuid == null || objGuid.Length == 0)
                                        {
                                            if (resultItems[0].ToString().Length == 0)
                                            {
                                                objectGUID = System.Guid.Empty.ToString();
                                            }
                                            else
                                            {
                                                objectGUID = resultItems[0].ToString();
                                            }
                                            // Values carrying the encoded prefix hold base64 of 16
                                            // GUID bytes, which are decoded into a Guid.
                                            if (this.IsEncodedValue(objectGUID))
                                            {
                                                Guid unGUID = new Guid(this.decodeValue(objectGUID));
                                                objectGUID = unGUID.ToString();
                                            }
                                        }
                                        else
                                        {   
                                            // Byte values are taken as UTF-8 text here, not as
                                            // binary GUID bytes as for AD.
                                            objectGUID = Encoding.UTF8.GetString(objGuid);
                                        }
                                        debug.DebugLvl(fid, 1, "Obtained object GUID [{0}]", objectGUID);

                                    }
                                    else
                                    {
                                        byte[] objGuid = resultItems[0] as byte[];
                                        if (objGuid == null || objGuid.Length == 0)
                                        {
                                            objectGUID = System.Guid.Empty.ToString();
                                        }
                                        else
                                        {
                                            // AD objectGUID is 16 raw bytes, read in Guid byte
                                            // order.
                                            Guid unGUID = new Guid(objGuid);
                                            objectGUID = unGUID.ToString();
                                        }
                                    }
                                }
                                catch (ApplicationException guidException)
                                {
                                    debug.DebugLvl(fid, 1, "Exception [{0}] [{1}] [{2}] [{3}] [{4}]", guidException.Message, guidException.InnerException, guidException.Source, guidException.StackTrace, guidException.TargetSite);
                                }
                            }

                            // Prepopulate the user info tables..
                            resultItems = successfulSearch.Properties[SMTPMAILADDRESS];
                            // fall back to gecos when it holds a mail address
                            if (_serviceType == ORACLE)
                            {
                                if (resultItems == null || resultItems.Count <= 0)
                                {
                                    resultItems = successfulSearch.Properties[AdAuthenticatorConsts.GECOS];
                                    if (resultItems != null && resultItems.Count > 0)
                                    {
                                        if (!(resultItems[0] as string).Contains("@"))
                                        {
                                            resultItems = null;
                                        }
                                    }
                                }
                            }
                            if (resultItems != null && resultItems.Count > 0)
                            {
                                smtpMailAddress = resultItems[0] as string;
                            }
                            resultItems = successfulSearch.Properties[USERPRINCIPALNAME];
                            if (resultItems != null && resultItems.Count > 0)
                            {
                                userPrincipalName = resultItems[0] as string;
                            }
                            resultItems = successfulSearch.Properties[PROXYADDRESSES];
                            if (resultItems != null && resultItems.Count > 0)
                            {
                                // Only proxy addresses with the "SMTP:" prefix are kept, compared
                                // case-insensitively. Each is followed by ';'. Example: "SMTP:a@x"
                                // and "smtp:b@x" give "SMTP:a@x;smtp:b@x;".
                                foreach (string proxyAddr in resultItems)
                                {
                                    if (proxyAddr.StartsWith(String.Format("{0}:", SMTP), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        proxyAddresses += proxyAddr;
                                        proxyAddresses += ";";
                                    }
                                }
                            }
                            debug.DebugLvl(fid, 5, "object DN [{0}] displayname [{1}], samaccountname [{2}], commonname [{3}], smtpmailaddress [{4}], userprincipalname [{5}], proxysmtpAddress [{6}] objectClass [{7}]", dn, displayName, userLogonName, commonName, smtpMailAddress, userPrincipalName, proxyAddresses, objectClass);
                            try
                            {
                                // A DataTable row throws when its primary key is already present.
                                // That happens when a group is reached twice, and the catch below
                                // skips the repeat.
                                if (datastructure is DataTable)
                                {
                                    (datastructure as DataTable).Rows.Add(new object[] { dn, commonName, displayName, userLogonName, str_ObjectSID, sIDHistory, objectGUID, objectClass });
                                }
                                // A Dictionary receives the fields of a single object. Add throws
                                // if the search returns a second match, so only the first object
                                // is kept.
                                if (datastructure is Dictionary<string, string>)
                                {
                                    Dictionary<string, string> objectInfo = datastructure as Dictionary<string, string>;
                                    objectInfo.Add(DISTINGUISHEDNAME, dn);
                                    objectInfo.Add(CN, commonName);
                                    objectInfo.Add(DISPLAYNAME, displayName);
                                    objectInfo.Add(SAMACCOUNTNAME, userLogonName);
                                    objectInfo.Add(OBJECTSID, str_ObjectSID);
                                    objectInfo.Add(SIDHISTORY, sIDHistory);
                                    objectInfo.Add(OBJECTGUID, objectGUID);
                                    objectInfo.Add(SMTPMAILADDRESS, smtpMailAddress);
                                    objectInfo.Add(USERPRINCIPALNAME, userPrincipalName);
                                    objectInfo.Add(PROXYADDRESSES, proxyAddresses);
                                    objectInfo.Add(OBJECTCLASS, objectClass);
                                }
                            }
                            catch (Exception eAdd)
                            {
                                debug.DebugLvl(fid, 4, "Not Adding group to datastructure because of the exception {0}", eAdd.Message);
                            }

                            // the primary group of open LDAP and oracle users is found through the gid number
                            if (_serviceType == ADAuthenticatorWin.OPEN_LDAP || _serviceType == ORACLE)   
                            {
                                if (successfulSearch.Properties[AdAuthenticatorConsts.GID_NUMBER] != null)
                                {
                                    if (successfulSearch.Properties[AdAuthenticatorConsts.GID_NUMBER].Count > 0)
                                    {
                                        int gNumber = 0;
                                        resultItems = successfulSearch.Properties[AdAuthenticatorConsts.GID_NUMBER];
                                        if (resultItems != null && resultItems.Count > 0)
                                        {
                                            // The value is cast straight to int, so the directory
                                            // must return gidNumber as an integer.
                                            gNumber = (int)resultItems[0];
                                            debug.DebugLvl(fid, 5, "PrimaryGroupID: [{0}]", gNumber.ToString());
                                            string name = string.Empty;
                                            string gidDN = string.Empty;
                                            GetPrimaryGroupDNFromGID(search, gNumber, ref gidDN, ref name);
                                            if (!string.IsNullOrEmpty(gidDN) && !string.IsNullOrEmpty(name))
                                            { 
                                                DM2WebLib.DM2Cache.CacheImpl.Add(userLogonName, new KeyValuePair<string, string>(gidDN, name), DM2Cache.CacheImpl.CacheEntity.LDAPRIDGrp);
                                            }

                                            debug.DebugLvl(fid, 5, "Found parent group name DN [{0}] for object [{1}]", gidDN, dn);
                                            // The gid group DN joins the next level, so its
                                            // parents are walked too.
                                            outList.Add(gidDN);
                                        }
                                    }
                                }
                            }

                            // Parent lookups ask for memberOf, and member lookups ask for member.
                            // The property list tells the two walks apart.
                            if (propertiesToFetch.Contains(MEMBEROF))
                            {
                                resultItems = successfulSearch.Properties[MEMBEROF];
                                if (resultItems != null)
                                {
                                    for (int i1 = 0; i1 < resultItems.Count; i1++)
                                    {
                                        string parent = resultItems[i1] as string;
                                        if (parent != null)
                                        {
                                            debug.DebugLvl(fid, 5, "Found parent group name DN [{0}] for object [{1}]", parent, dn);
                                            outList.Add(parent);
                                        }
                                    }
                                }
                                if (successfulSearch.Properties[PRIMARYGROUPID] != null)
                                {
                                    if (successfulSearch.Properties[PRIMARYGROUPID].Count > 0)
                                    {
                                        int pgid = 0;
                                        resultItems = successfulSearch.Properties[PRIMARYGROUPID];
                                        if (resultItems != null && resultItems.Count > 0)
                                        {
                                            // primaryGroupID is a relative id. It must be joined
                                            // with the domain part of the object SID before the
                                            // group can be found.
                                            pgid = (int)resultItems[0];
                                            debug.DebugLvl(fid, 5, "PrimaryGroupID: [{0}]", pgid.ToString());
                                            string pg = string.Empty;
                                            // The referral branch may have re-rooted the searcher
                                            // at a single DN. Restoring the base path lets the
                                            // primary group search cover the whole naming context.
                                            search.SearchRoot.Path = basePath;
                                            // objSID is the SID of the current result. It is read
                                            // above within the same iteration, and for AD every
                                            // user has one.
                                            RetrievePrimaryGroupDN(search, pgid, objSID, ref pg);
                                            debug.DebugLvl(fid, 5, "Found parent group name DN [{0}] for object [{1}]", pg, dn);
                                            outList.Add(pg);
                                        }
                                    }
                                }
                            }

                            if (propertiesToFetch.Contains(MEMBER))
                            {
                                debug.DebugLvl(fid, 4, " number of members in object [{0}] are [{1}]", dn, successfulSearch.Properties[MEMBER].Count);
                                resultItems = successfulSearch.Properties[MEMBER];
                                if (resultItems != null)
                                {
                                    for (int i1 = 0; i1 < resultItems.Count; i1++)
                                    {
                                        string parent = resultItems[i1] as string;
                                        if (parent != null)
                                        {
                                            debug.DebugLvl(fid, 5, "Found member name DN [{0}] for object [{2}]", parent, dn);
                                            outList.Add(parent);
                                        }
                                    }
                                }
                            }

                            // member attribute does not exist for a user class, so we won't add that here. BE CAREFUL!

                        }

                    }

                }

            } // close group operation

            // The searcher's root is the shared bound entry, so the path re-rooted for referral
            // chasing is set back for the searches that follow.
            search.SearchRoot.Path = basePath;
        }

        /// <summary>
        /// Initializes the logger
        /// </summary>
        private void initLogger()
        {
            if (this.debug == null)
                this.debug = LogUtil.getLogger("WebServer");
        }

        /// <summary>
        /// Gets the sid comma delimited string of the group's member DNs.
        /// </summary>
        /// <param name="groupSAMName">Group sam name</param>
        /// <returns>Returns a string that contains the semicolon delimited list of the group member SIDS</returns>
        public string GetMemberSIDs(string groupSAMName)
        {
            string fid = "ADAuthenticator:GetMemberSIDs";

            string groupDN = GetObjectDN(_dNCEntry, groupSAMName);
            if (groupDN == null || groupDN.Length == 0)
            {
                debug.DebugLvl(fid, 1, "No group DN for account name [{0}]. Returning null", groupSAMName);
                // "S-1-0-0" is returned when the group itself is unknown, in line with the other
                // SID lookups.
                return "S-1-0-0";
            }

            // The member DN and SID lists are filled as a side effect and read right below.
            GetMemberDNswithCacheLookup(_dNCEntry, groupDN);
            debug.DebugLvl(fid, 4, "Total Members in [{0}]: [{1}]", groupDN, _groupMemberDNs.Count);
            string semicolonDelimitedSIDList = "";
            bool firstOne = true;
            foreach (string s in _groupMemberSIDs)
            {
                if (!firstOne)
                {
                    semicolonDelimitedSIDList += ";";
                }
                firstOne = false;
                semicolonDelimitedSIDList += s;
            }
            debug.DebugLvl(fid, 4, "Member SIDs [{0}]", semicolonDelimitedSIDList);

            return semicolonDelimitedSIDList;
        }

        /// <summary>
        /// Gets (semicolon delimited) guid comma delimited string of the group's member DNs.
        /// </summary>
        /// <param name="groupSAMName">Group sam name</param>
        /// <param name="onlyUsers">true to return only the member users</param>
        /// <returns>Returns a string that contains the semicolon delimited list of the group member guids</returns>
        public string GetMemberGUIDs(string groupSAMName, bool onlyUsers = false)
        {
            string fid = "ADAuthenticator:GetMemberGUIDs";

            string groupDN = GetObjectDN(_dNCEntry, groupSAMName);
            if (groupDN == null || groupDN.Length == 0)
            {
                debug.DebugLvl(fid, 1, "No group DN for account name [{0}]. Returning null", groupSAMName);
                // An unknown group yields the empty GUID, not null.
                return Guid.Empty.ToString();
            }

            GetMemberDNswithCacheLookup(_dNCEntry, groupDN, onlyUsers);
            debug.DebugLvl(fid, 4, "Total Members in [{0}]: [{1}]", groupDN, _groupMemberDNs.Count);
            string semicolonDelimitedGUIDList = "";
            bool firstOne = true;
            foreach (string s in _groupMemberGUIDs)
            {
                // Members without a GUID are skipped, so no empty slots appear between the ';'
                // separators.
                if (s != string.Empty)
                {
                    if (!firstOne)
                    {
                        semicolonDelimitedGUIDList += ";";
                    }
                    firstOne = false;
                    semicolonDelimitedGUIDList += s;
                }
            }
            debug.DebugLvl(fid, 4, "Member GUIDs [{0}]", semicolonDelimitedGUIDList);

            return semicolonDelimitedGUIDList;
        }

        /// <summary>
        /// Gets the user DN and group DN from either cache or directory
        /// </summary>
        /// <param name="entry">the current DN entry</param>
        /// <param name="groupDN">the group DN to get the member information for</param>
        /// <param name="onlyUsers">true if the searched entity is a group, and its memebers are users</param>
        private void GetMemberDNswithCacheLookup(DirectoryEntry entry, string groupDN, bool onlyUsers = false)
        {
            string fid = "ADAuthenticator:GetMemberDNswithCacheLookup";

            debug.DebugLvl(fid, 2, "Going to get all members of group DN [{0}]", groupDN);

            DataTable groupInfoTable = _memberInfoTable.Clone();
            try
            {
                bool bNotFoundInCache = true;
                object obj = null;
                // The member cache is consulted only when CacheMode is on. Results are always
                // written to it, though.
                if (this.CacheMode)
                {
                    obj = DM2WebLib.DM2Cache.CacheImpl.Get(groupDN, DM2Cache.CacheImpl.CacheEntity.LDAPMemberGrp);
                    if (obj != null)
                    {
                        if (obj is DataTable)
                        {
                            groupInfoTable = obj as DataTable;
                            if (groupInfoTable != null)
                            {
                                bNotFoundInCache = false;
                                debug.DebugLvl(fid, 3, "Object member information for object  [{0}] found in cache", groupDN);
                            }
                            else
                            {
                                debug.DebugLvl(fid, 2, "Info: Object [{0}] information is empty in the cache...", groupDN);
                            }
                        }
                    }
                }
                if (bNotFoundInCache)
                {
                    debug.DebugLvl(fid, 3, "Retrieving [{0}] member information from AD", groupDN);
                    List<string> propertiesToBeSought = new List<string>();
                    propertiesToBeSought.Add(MEMBER);
                    propertiesToBeSought.Add(OBJECTSID);
                    propertiesToBeSought.Add(SIDHISTORY);
                    propertiesToBeSought.Add(OBJECTGUID);
                    propertiesToBeSought.Add(CN);
                    propertiesToBeSought.Add(SAMACCOUNTNAME);
                    propertiesToBeSought.Add(DISPLAYNAME);
                    propertiesToBeSought.Add(DISTINGUISHEDNAME);
                    propertiesToBeSought.Add(OBJECTCLASS);

                    // first find all parents, which includes objects in groups too...
                    List<string> objectDNs = new List<string>();
                    // The hierarchy walk with the member property collects direct and nested
                    // members. The group itself is left in the table.
                    GetHierarcyDNs(entry, groupDN, propertiesToBeSought, ref objectDNs, ref groupInfoTable);

                    lockObj.EnterWriteLock();
                    if (this.CacheMode)
                    {
                        obj = DM2WebLib.DM2Cache.CacheImpl.Get(groupDN, DM2Cache.CacheImpl.CacheEntity.LDAPMemberGrp);
                        if (obj != null)
                        {
                            if (obj is DataTable)
                            {
                                DataTable tempDTable = obj as DataTable;
                                if (tempDTable != null)
                                {
                                    bNotFoundInCache = false;
                                    groupInfoTable = tempDTable;
                                    debug.DebugLvl(fid, 3, "Object member information for object  [{0}] found in cache in second lookup", groupDN);
                                }
                                else
                                {
                                    debug.DebugLvl(fid, 2, "Info: Object [{0}] information is empty in the cache...", groupDN);
                                }
                            }
                        }
                    }
                    if (bNotFoundInCache)
                    {
                        DM2WebLib.DM2Cache.CacheImpl.Add(groupDN, groupInfoTable, DM2Cache.CacheImpl.CacheEntity.LDAPMemberGrp);
                    }
                    lockObj.ExitWriteLock();
                }

                debug.DebugLvl(fid, 2, "Total number of members in [{0}] (direct/indirect) : [{1}]", groupDN, groupInfoTable.Rows.Count);
                _groupMemberDNs.Clear();
                _groupMemberGUIDs.Clear();
                _groupMemberSIDs.Clear();
                foreach (DataRow dr in groupInfoTable.Rows)
                {
                    _groupMemberDNs.Add(dr[DISTINGUISHEDNAME] as string);
                    if (onlyUsers)
                    {
                        // The row's objectClass holds only the last class value read from the
                        // directory.
                        if (dr[OBJECTCLASS] as string == AdAuthenticatorConsts.USERCLASS || dr[OBJECTCLASS] as string == AdAuthenticatorConsts.PERSONCLASS)
                        {
                            _groupMemberGUIDs.Add(dr[OBJECTGUID] as string);
                        }
                    }
                    else
                    {
                        _groupMemberGUIDs.Add(dr[OBJECTGUID] as string);
                    }
                    _groupMemberSIDs.Add(dr[OBJECTSID] as string);
                    // SID history is added as one ';'-joined item when present.
                    if ((dr[SIDHISTORY] as string).Length > 1)
                    {
                        _groupMemberSIDs.Add(dr[SIDHISTORY] as string);
                    }
                }
            }
            catch (Exception exPGDN)
            {
                // A failure inside the write lock must not leave it held for the other threads.
                if (lockObj.IsWriteLockHeld)
                {
                    lockObj.ExitWriteLock();
                }
                debug.DebugLvl(fid, 1, "Exception while retrieving the parent group info for object [{0}], exc: [{1}]", groupDN, exPGDN.Message);
            }

        }

        /// <summary>
        /// Gets a string array of the SIDs from the given list of distinguished names
        /// </summary>
        /// <param name="semicolonDelimitedSIDs">The output parameter set with the semicolon delimited SID list from the given dn list</param>
        /// <param name="dnList">The list of DN for which the SID has to be found for</param>
        /// <returns>An array containing the SIDs</returns>
        public string[] GetSIDs(ref string semicolonDelimitedSIDs, List<string> dnList)
        {
            string fid = "ADAuthenticator:GetSIDs";

            using (DirectorySearcher dsearch = new DirectorySearcher(_dNCEntry))
            {
                dsearch.PropertiesToLoad.Add(OBJECTSID);
                dsearch.PropertiesToLoad.Add(SIDHISTORY);
                ArrayList sidArrayList = new ArrayList();
                StringBuilder sb = new StringBuilder();
                // SIDs and SID history from all DNs go into one ';'-joined string and one array,
                // in input order.
                bool firstOne = true;
                foreach (string distinguishedName in dnList)
                {
                    debug.DebugLvl(fid, 2, "Going to get the SIDs of DN [{0}]", distinguishedName);
                    dsearch.Filter = string.Format("({0}={1})", DISTINGUISHEDNAME, ReplaceSpecialCharacters(distinguishedName));
                    debug.DebugLvl(fid, 2, "Firing the LDAP query [{0}]", dsearch.Filter);
                    using (SearchResultCollection sResults = dsearch.FindAll())
                    {
                        if (sResults == null)
                        {
                            debug.DebugLvl(fid, 2, "Did not find SIDs for DN [{0}]. Continuing", distinguishedName);
                            continue;
                        }
                        foreach (SearchResult sResult in sResults)
                        {
                            ResultPropertyValueCollection vColl = sResult.Properties[OBJECTSID];
                            if (vColl != null)
                            {
                                for (int j = 0; j < vColl.Count; j++)
                                {
                                    string tempSid = "";
                                    try
                                    {
                                        UMDataConversionWrapper UMWrapper = new UMDataConversionWrapper();
                                        UMWrapper.ManagedConvertSIDToStringSID(vColl[j] as byte[], ref tempSid);
                                    }
                                    catch (ApplicationException sidStringExc)
                                    {
                                        debug.DebugLvl(fid, 1, "Exception in converting SID to string [{0}] [{1}] [{2}] [{4}] [{5}]", sidStringExc.Message, sidStringExc.InnerException, sidStringExc.Source, sidStringExc.StackTrace, sidStringExc.TargetSite);
                                        continue;
                                    }
                                    if (tempSid != null)
                                    {
                                        sidArrayList.Add(tempSid);
                                        if (firstOne)
                                        {
                                            sb.Append(tempSid);
                                            firstOne = false;
                                        }
                                        else
                                        {
                                            sb.Append(";");
                                            sb.Append(tempSid);
                                        }
                                    }
                                }
                            }

                            // process the SID history..
                            vColl = sResult.Properties[SIDHISTORY];
                            if (vColl != null)
                            {
                                for (int j = 0; j < vColl.Count; j++)
                                {
                                    string tempSid = "";
                                    try
                                    {
                                        UMDataConversionWrapper UMWrapper = new UMDataConversionWrapper();
                                        UMWrapper.ManagedConvertSIDToStringSID(vColl[j] as byte[], ref tempSid);
                                    }
                                    catch (ApplicationException sidStringExc)
                                    {
                                        debug.DebugLvl(fid, 1, "Exception in converting SID history to string [{0}] [{1}] [{2}] [{4}] [{5}]", sidStringExc.Message, sidStringExc.InnerException, sidStringExc.Source, sidStringExc.StackTrace, sidStringExc.TargetSite);
                                        continue;
                                    }
                                    if (tempSid != null)
                                    {
                                        sidArrayList.Add(tempSid);
                                        if (firstOne)
                                        {
                                            sb.Append(tempSid);
                                            firstOne = false;
                                        }
                                        else
                                        {
                                            sb.Append(";");
                                            sb.Append(tempSid);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                semicolonDelimitedSIDs = sb.ToString();
                debug.DebugLvl(fid, 5, "SID list [{0}]", sidArrayList.ToString());
                return sidArrayList.ToArray(typeof(string)) as string[];
            }
        }

        /// <summary>
        /// Gets a string array of the SIDs of the groups which the user is a member of
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="semicolonDelimitedSIDs">The output parameter set with the semicolon delimited SID list of the groups that the user is a member of</param>
        /// <returns>An array containing the SIDs of the groups that the user is a member of</returns>
        public string[] GetGroupSIDs(string userName, ref string semicolonDelimitedSIDs)
        {
            GetGroupDNswithCacheLookup(_dNCEntry, GetObjectDN(_dNCEntry, userName));
            semicolonDelimitedSIDs = string.Join(";", _groupSIDs.ToArray());
            return _groupSIDs.ToArray();
        }

        /// <summary>
        /// Gets a string array of the GUIDs from the given list of distinguished names
        /// </summary>
        /// <param name="semicolonDelimitedGUIDs">The output parameter set with the semicolon delimited GUID list from the given dn list</param>
        /// <param name="dnList">The list of DN for which the GUID has to be found for</param>
        /// <returns>A string array containing the GUIDs</returns>
        public string[] GetGUIDs(ref string semicolonDelimitedGUIDs, List<string> dnList)
        {
            string fid = "ADAuthenticator:GetGUIDs";

            using (DirectorySearcher dsearch = new DirectorySearcher(_dNCEntry))
            {
                dsearch.PropertiesToLoad.Add(OBJECTGUID);
                ArrayList guidArrayList = new ArrayList();
                StringBuilder sb = new StringBuilder();
                bool firstOne = true;
                foreach (string distinguishedName in dnList)
                {
                    dsearch.Filter = string.Format("({0}={1})", DISTINGUISHEDNAME, ReplaceSpecialCharacters(distinguishedName));
                    debug.DebugLvl(fid, 2, "Firing the LDAP query [{0}]", dsearch.Filter);
                    using (SearchResultCollection sResults = dsearch.FindAll())
                    {
                        if (sResults == null)
                        {
                            debug.DebugLvl(fid, 2, "Search for GUID for user [{0}] returned null. Continuing", distinguishedName);
                            continue;
                        }
                        foreach (SearchResult sResult in sResults)
                        {
                            ResultPropertyValueCollection vColl = sResult.Properties[OBJECTGUID];
                            if (vColl != null)
                            {
                                for (int j = 0; j < vColl.Count; j++)
                                {
                                    string tempGuid = "";
                                    try
                                    {
                                        byte[] objGuid = vColl[j] as byte[];
                                        if (objGuid == null || objGuid.Length == 0)
                                        {
                                            tempGuid = System.Guid.Empty.ToString();
                                        }
                                        else
                                        {
                                            // Empty GUID values are reported as the all-zero GUID,
                                            // so the list keeps one slot per value.
                                            tempGuid = new Guid(objGuid).ToString();
                                        }
                                    }
                                    catch (ApplicationException guidException)
                                    {
                                        debug.DebugLvl(fid, 1, "Exception [{0}] [{1}] [{2}] [{3}] [{4}]", guidException.Message, guidException.InnerException, guidException.Source, guidException.StackTrace, guidException.TargetSite);
                                        continue;
                                    }
                                    if (tempGuid != null)
                                    {
                                        guidArrayList.Add(tempGuid);
                                        if (firstOne)
                                        {
                                            sb.Append(tempGuid);
                                            firstOne = false;
                                        }
                                        else
                                        {
                                            sb.Append(";");
                                            sb.Append(tempGuid);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                semicolonDelimitedGUIDs = sb.ToString();
                return guidArrayList.ToArray(typeof(string)) as string[];
            }
        }

        /// <summary>
        /// Gets a string array of the GUIDs of the groups which the user is a member of
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="semicolonDelimitedGUIDs">The output parameter set with the semicolon delimited GUID list of the groups that the user is a member of</param>
        /// <returns>A string array containing the GUIDs of the groups that the user is a member of</returns>
        public string[] GetGroupGUIDs(string userName, ref string semicolonDelimitedGUIDs)
        {
            GetGroupDNswithCacheLookup(_dNCEntry, GetObjectDN(_dNCEntry, userName));
            semicolonDelimitedGUIDs = string.Join(";", _groupGUIDs.ToArray());
            return _groupGUIDs.ToArray();
        }

        /// <summary>
        /// Gets a guid string of the object (users preferred) from its DN
        /// </summary>
        /// <param name="userName">User name</param>
        /// <returns>A guid string value of the object</returns>
        public string GetUserGUID(string userName)
        {
            string fid = "ADAuthenticator:GetUserGUID";

            debug.DebugLvl(fid, 2, "Going to find the GUID for user [{0}]", userName);
            Dictionary<string, string> objectInfo = new Dictionary<string, string>();
            string userGUID;
            using (DirectorySearcher dsearch = new DirectorySearcher(_dNCEntry))
            {
                GetObjectADInfo(dsearch, userName, ref objectInfo);
            }
            userGUID = "";
            if (objectInfo == null || objectInfo.Count == 0)
            {
                debug.DebugLvl(fid, 2, "Object GUID is null for user [{0}]", userName);
                return null;
            }
            userGUID = objectInfo[OBJECTGUID];
            debug.DebugLvl(fid, 2, "Object GUID [{0}]", userGUID.ToString());
            return userGUID;
        }

        /// <summary>
        /// Gets the user's displayname, smtp address and smtchistory from AD
        /// </summary>
        /// <param name="alias">The distinguished user name</param>
        /// <param name="smtpAddress">The user's smtp address returned as an output parameter</param>
        /// <param name="smtpHistory">The object containing the user smtp history as an output parameter</param>
        /// <returns>The displayname of the user</returns>
        public string GetUserDisplayName(string alias, ref string smtpAddress, ref string smtpHistory)
        {
            string fid = "ADAuthenticator:GetUserDisplayName";

            if (alias == null || alias.Length == 0)
            {
                debug.DebugLvl(fid, 2, "Alias name is empty");
                return "";
            }

            Dictionary<string, string> objectInfo = new Dictionary<string, string>();

            string userDisplayName;
            using (DirectorySearcher dsearch = new DirectorySearcher(_dNCEntry))
            {
                GetObjectADInfo(dsearch, alias, ref objectInfo);
            }
            if (objectInfo == null || objectInfo.Count == 0)
            {
                debug.DebugLvl(fid, 2, "No directory object for alias [{0}]", alias);
                return "";
            }
            // JumpCloud has no displayName in the fetched set, so its common name is shown.
            userDisplayName = objectInfo[_serviceType== JUMPCLOUD ? CN : DISPLAYNAME];
            smtpAddress = objectInfo[SMTPMAILADDRESS];
            // The user principal name replaces an empty mail address only when the configuration
            // allows it.
            if ((smtpAddress.Length == 0) && dmConf.UseUPNAsMailAddress())
            {
                // fall back to the user principal name when no mail address is set
                smtpAddress = objectInfo[USERPRINCIPALNAME];
            }
            smtpHistory = objectInfo[PROXYADDRESSES];
            debug.DebugLvl(fid, 2, "Display Info for user [{0}]: displayname [{1}], smtpAddress [{2}], smtphistory [{3}]", alias, userDisplayName, smtpAddress, smtpHistory);
            return userDisplayName;
        }

        /// <summary>
        /// Gets the user's SID fron AD
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <returns>The SID of the user</returns>
        public string GetUserSID(string userName)
        {
            string fid = "ADAuthenticator:GetUserSID";

            Dictionary<string, string> objectInfo = new Dictionary<string, string>();

            using (DirectorySearcher dsearch = new DirectorySearcher(_dNCEntry))
            {
                GetObjectADInfo(dsearch, userName, ref objectInfo);
            }
            if (objectInfo == null || objectInfo.Count == 0)
            {
                debug.DebugLvl(fid, 2, "Error: Object SID is null for user [{0}]", userName);
                return null;
            }
            // The SID history kept here is added to the user's SID string by GetUserandGroupSIDS,
            // which must call this first.
            _userSID = objectInfo[OBJECTSID];
            _userSIDHistory = objectInfo[SIDHISTORY];
            debug.DebugLvl(fid, 2, "User SID [{0}], sidhistory [{1}]", _userSID, _userSIDHistory);
            return _userSID;
        }

        /// <summary>
        /// Gets the group member SIDs of a group DN
        /// </summary>
        /// <param name="groupName">The group SAM name</param>
        /// <returns>The SIDs of the group's members</returns>
        public string GetGroupMemberSIDs(string groupName)
        {
            string semicolonSeparatedSIDList = GetMemberSIDs(groupName);
            // An empty member list is reported as "S-1-0-0", the same as an unknown group.
            if (semicolonSeparatedSIDList == null || semicolonSeparatedSIDList.Length == 0)
            {
                semicolonSeparatedSIDList = "S-1-0-0";
            }
            return semicolonSeparatedSIDList;
        }

        /// <summary>
        /// Gets a guid comma delimited string of the group's member DNs.
        /// </summary>
        /// <param name="groupName">Group sam name</param>
        /// <returns>Returns a string that contains the comma delimited list of the group member guids</returns>
        public string GetGroupMemberGUIDs(string groupName)
        {
            string semicolonSeparatedGUIDList = GetMemberGUIDs(groupName);
            if (semicolonSeparatedGUIDList == null || semicolonSeparatedGUIDList.Length == 0)
            {
                semicolonSeparatedGUIDList = System.Guid.Empty.ToString();
            }
            return semicolonSeparatedGUIDList;
        }

        /// <summary>
        /// Gets the user's SID and its group SIDs from the AD after obtaining the username from exchange's database
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <returns>String array of SIDs containing the user SID at index 0, followed by the group SIDs of the user. The group's member SIDS are attached to it if the userName parameter is for a group</returns>
        /// <param name="semicolonDelimitedSIDs">Output parameter with all the SIDs of the users and the groups it is member of (or the group SIDs).</param>
        public string[] GetUserandGroupSIDS(string userName, ref string semicolonDelimitedSIDs)
        {
            string[] allSIDList = null;
            _searchUserName = userName;

            string userSID = GetUserSID(userName);
            if (userSID == null || userSID.Length == 0)
            {
                // "S-1-0-0" marks that the user SID could not be found. Callers test for this
                // value, not for null.
                allSIDList = new string[1];
                allSIDList[0] = "S-1-0-0";
                semicolonDelimitedSIDs = "S-1-0-0";
                return allSIDList;
            }
            string concatenatedGroupSIDs = null;
            string[] groupSidsArray = GetGroupSIDs(userName, ref concatenatedGroupSIDs);
            if (groupSidsArray != null && groupSidsArray.Length != 0)
            {
                // If there is SID History, add it...
                if (_userSIDHistory != null && _userSIDHistory.Trim().Length > 0)
                {
                    // The combined string runs user SID, SID history, Everyone, then group SIDs.
                    // Example: "S-1-5-21-..-1105;S-1-1-0;S-1-5-21-..-513".
                    semicolonDelimitedSIDs = userSID + ";" + _userSIDHistory + ";" + EVERYONE_SID + ";" + concatenatedGroupSIDs;
                }
                else
                {
                    semicolonDelimitedSIDs = userSID + ";" + EVERYONE_SID + ";" + concatenatedGroupSIDs;
                }

                // The array holds the user SID at 0, Everyone at 1, then the group SIDs. Unlike
                // the string, it leaves out SID history.
                allSIDList = new string[groupSidsArray.Length + 2];
                allSIDList[0] = userSID;
                allSIDList[1] = EVERYONE_SID;
                groupSidsArray.CopyTo(allSIDList, 2);
            }
            else
            {
                // A user with no groups still gets Everyone.
                semicolonDelimitedSIDs = userSID + ";" + EVERYONE_SID;
                allSIDList = new string[2];
                allSIDList[0] = userSID;
                allSIDList[1] = EVERYONE_SID;
            }
            return allSIDList;
        }

        /// <summary>
        /// Gets the user's GUID and its group guids from the AD after obtaining the username from exchange's database
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <returns>String array of guid containing the user GUID at index 0, followed by the group guids of the user. The group's member guids are attached to it if the userName parameter is for a group</returns>
        /// <param name="semicolonDelimitedGUIDs">Output parameter with all the GUIDs of the users and the groups it is member of (or the group guids).</param>
        public string[] GetUserandGroupGUIDS(string userName, ref string semicolonDelimitedGUIDs)
        {
            string[] allGuidList = null;
            _searchUserName = userName;

            string userGuid = GetUserGUID(userName);
            if (userGuid == null || userGuid.Length == 0)
            {
                // An empty GUID marks a user that could not be found.
                allGuidList = new string[1];
                allGuidList[0] = System.Guid.Empty.ToString();
                semicolonDelimitedGUIDs = System.Guid.Empty.ToString();
                return allGuidList;
            }
            string concatenatedGroupGuids = null;
            string[] groupGuidsArray = GetGroupGUIDs(userName, ref concatenatedGroupGuids);
            if (groupGuidsArray != null && groupGuidsArray.Length != 0)
            {
                semicolonDelimitedGUIDs = userGuid + ";" + concatenatedGroupGuids;
                allGuidList = new string[groupGuidsArray.Length + 1];
                allGuidList[0] = userGuid;
                groupGuidsArray.CopyTo(allGuidList, 1);
            }
            else
            {
                semicolonDelimitedGUIDs = userGuid;
                allGuidList = new string[1];
                allGuidList[0] = userGuid;
            }
            return allGuidList;
        }

        /// <summary>
        /// Gets the user's GUID and its member guids (if he/she is a group) from the AD after obtaining the username from exchange's database
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <param name="semicolonDelimitedGUIDs">Output parameter with all the GUIDs of the users and the group members (semicolon delimited).</param>
        public void GetUserandMemberGUIDS(string userName, ref string semicolonDelimitedGUIDs)
        {
            _searchUserName = userName;

            string userGuid = GetUserGUID(userName);
            // The empty-GUID marker set here is replaced below in both branches. An unknown user
            // ends up as the raw null or empty user GUID.
            if (userGuid == null || userGuid.Length == 0)
            {
                semicolonDelimitedGUIDs = System.Guid.Empty.ToString();
            }
            string concatenatedGroupMemberGuids = GetGroupMemberGUIDs(userName);
            if (concatenatedGroupMemberGuids != null && concatenatedGroupMemberGuids.Length > 0)
            {
                semicolonDelimitedGUIDs = userGuid + ";" + concatenatedGroupMemberGuids;
            }
            else
            {
                semicolonDelimitedGUIDs = userGuid;
            }
        }

        /// <summary>
        /// Gets the group user GUIDs (if object name belongs to a group) from the AD after obtaining the username from exchange's database
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <param name="semicolonDelimitedGUIDs">semicolon delimited guid strings</param>
        public void GetGroupUsersGUIDS(string groupName, ref string semicolonDelimitedGUIDs)
        {
            _searchUserName = groupName;
            // Only members whose last objectClass is user or person are counted, so nested groups
            // are left out.
            string concatenatedGroupMemberGuids = GetMemberGUIDs(groupName, true); // true => only users (not subgroups)
            if (concatenatedGroupMemberGuids == null || concatenatedGroupMemberGuids.Length == 0)
            {
                concatenatedGroupMemberGuids = System.Guid.Empty.ToString();
            }
            semicolonDelimitedGUIDs = concatenatedGroupMemberGuids;
        }

        /// <summary>
        /// Gets a similar user alias from AD
        /// </summary>
        /// <param name="user">The user alias</param>
        /// <returns>A string list containing user alias</returns>
        public List<string> GetUserAliases(string user)
        {
            string fid = "ADAuthenticator:GetUserAliases";

            if (_dNCEntry == null)
            {
                debug.DebugLvl(fid, 1, "Root object is null");
                throw new ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name");
            }
            List<string> rList = new List<string>();

            if (user == null || user.Length == 0)
            {
                return rList;
            }
            using (DirectorySearcher dsearch = new DirectorySearcher(_dNCEntry))
            {
                dsearch.PropertiesToLoad.Add(SAMACCOUNTNAME);
                dsearch.PropertiesToLoad.Add(SMTPMAILADDRESS);
                // The user text is matched as a substring, "*text*", against account name, display
                // name and proxy addresses. The text is escaped so its own '*' stays literal.
                dsearch.Filter = string.Format("(|({1}={0})({2}={0})({3}={0}))", "*" + ReplaceSpecialCharacters(user) + "*", SAMACCOUNTNAME, DISPLAYNAME, PROXYADDRESSES);
                debug.DebugLvl(fid, 2, "Firing the LDAP query [{0}]", dsearch.Filter);
                using (SearchResultCollection sResults = dsearch.FindAll())
                {
                    if (sResults != null)
                    {
                        foreach (SearchResult sResult in sResults)
                        {
                            ResultPropertyValueCollection vColl = sResult.Properties[SAMACCOUNTNAME];
                            if (vColl != null)
                            {
                                for (int n = 0; n < vColl.Count; n++)
                                {
                                    string s = vColl[n] as string;
                                    if (s != null)
                                    {
                                        debug.DebugLvl(fid, 4, "user alias [{0}]", s);
                                        rList.Add(s);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return rList;
        }

        /// <summary>
        /// Gets the object class from its SAM name.
        /// </summary>
        /// <param name="objectSamName">The SAM name of the object</param>
        /// <returns>The object list containing the class</returns>
        public List<string> GetObjectClass(string objectSamName)
        {
            string fid = "ADAuthenticator:GetObjectClass";

            List<string> rList = new List<string>();

            if (_dNCEntry == null)
            {
                debug.DebugLvl(fid, 1, "Root object is null");
                throw new ApplicationException("Root search object not initiated, please authenticate using proper user name, password and domain name");
            }

            if (objectSamName == null || objectSamName.Length == 0)
            {
                return rList;
            }

            using (DirectorySearcher dsearch = new DirectorySearcher(_dNCEntry))
            {
                dsearch.PropertiesToLoad.Add(OBJECTCLASS);
                dsearch.Filter = string.Format("({0}={1})", SAMACCOUNTNAME, ReplaceSpecialCharacters(objectSamName));
                debug.DebugLvl(fid, 2, "Firing the LDAP query [{0}]", dsearch.Filter);
                SearchResult sResult = dsearch.FindOne();
                if (sResult == null)
                {
                    debug.DebugLvl(fid, 2, "Search query to get the object class returned null");
                    return rList;
                }
                ResultPropertyValueCollection vColl = sResult.Properties[OBJECTCLASS];
                if (vColl != null)
                {
                    for (int n = 0; n < vColl.Count; n++)
                    {
                        string s = vColl[n] as string;
                        if (s != null)
                        {
                            debug.DebugLvl(fid, 4, "Object class is [{0}]", s);
                            rList.Add(s);
                        }
                    }
                }
            }
            return rList;
        }


        /// <summary>
        /// This method take a semicolondelimited SID string and return a new semicolondelimited string with no well known sids.
        /// Well known sids are 
        /// 1) S-1-5-11, Authenticated users
        /// 2) S-1-0-0, empty
        /// 3) S-1-1-0, Everyone
        /// </summary>
        /// <param name="semicolondelimitedSIDList">the semicolon delimited sid string to sift the well-known srids from</param>
        /// <returns>the sifted output</returns>
        public string SiftOutWellKnownSids(string semicolondelimitedSIDList)
        {
            char[] separator1 = { ';' };

            // Empty entries are dropped, so ";;" or a trailing ';' leaves no blank SID.
            string[] sidArray = semicolondelimitedSIDList.Split(separator1, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder sidList = new StringBuilder();
            // Despite its name, this flag is true once something has been written. It puts ';'
            // only between kept SIDs.
            bool firstOne = false;

            foreach (string s in sidArray)
            {
                if (!Utilities.isAWellKnownSID1(s))
                {
                    if (firstOne)
                    {
                        sidList.Append(';');
                    }
                    sidList.Append(s);
                    firstOne = true;
                }
            }

            return sidList.ToString();
        }


        /// <summary>
        /// Method to escape characters
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public string ReplaceSpecialCharacters(string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
            {
                // null and "" are returned unchanged, so callers still have to handle them.
                return inputString;
            }
            StringBuilder sb = new StringBuilder(inputString);
            // the backslash goes first so the escapes added below stay intact
            sb.Replace("\\", "\\5c");
            // Each replaced character becomes \ plus its two-digit hex code, as LDAP filter syntax
            // requires. Example: "a*b" becomes "a\2ab".
            sb.Replace("*", "\\2a");
            sb.Replace("(", "\\28");
            sb.Replace(")", "\\29");
            sb.Replace("\0", "\\00");
            sb.Replace("/", "\\2f");
            return sb.ToString();
        }

        /// <summary>
        /// This function is to go in the resource domain and get the user name that corresponds to the 
        /// objectSid given. This is mainly used to find the displayname for the resource domain. a user has multiple 
        /// alias across different organizations. This function could be used when display name is dubious
        /// </summary>
        /// <param name="objectSidOfAdminDomain">The objectsid of the administrative account</param>
        /// <returns>The display name of the user from the resource domain, when it is not equal to the user alias</returns>
        public string GetResourceDomainUserDisplayName(string objectSidOfAdminDomain)
        {
            string fid = "ADAuthenticator:GetResourceDomainUserDisplayName";

            using (DirectorySearcher dSearch = new DirectorySearcher(_dNCEntry))
            {
                dSearch.PropertiesToLoad.Add(SAMACCOUNTNAME);
                string strFilterProperty = dmConf.GetResourceDomainMappingProperty(AdAuthenticatorConsts.msExchMasterAccountSid);
                // The SID is put into the filter without escaping, and the mapped property name
                // comes from configuration.
                dSearch.Filter = string.Format("({0}={1})", strFilterProperty, objectSidOfAdminDomain);
                debug.DebugLvl(fid, 2, "Firing the LDAP query to find resource domain user: [{0}]", dSearch.Filter);
                try
                {
                    SearchResult sResult = dSearch.FindOne();
                    if (sResult == null)
                    {
                        debug.DebugLvl(fid, 1, "The display name could not be found for: [{0}={1}]", AdAuthenticatorConsts.msExchMasterAccountSid, objectSidOfAdminDomain);
                    }
                    else
                    {
                        // The result is stored on the instance, so a later failed lookup returns
                        // the previous name.
                        _resourceDomainUserDisplayName = sResult.Properties[SAMACCOUNTNAME][0] as string;
                    }
                }
                catch (Exception ex)
                {
                    debug.DebugLvl(fid, 1, "Exception [{0}] [{1}] [{2}] [{4}] [{5}]", ex.Message, ex.InnerException, ex.Source, ex.StackTrace, ex.TargetSite);
                }
                return _resourceDomainUserDisplayName;
            }
        }

        /// <summary>
        /// Looks for an user name with the provided smtp address in the AD class's attached server.
        /// </summary>
        /// <param name="smtp">The smtp address </param>
        /// <param name="usePrimaryEmail">true to match the primary mail address</param>
        /// <returns>Returns the user name if found, else returns empty string</returns>
        public string DoesADContainSMTPAddress(string smtp, bool usePrimaryEmail = false)
        {
            string fid = "ADAuthenticator:DoesADContainSMTPAddress";
            bool isSMTPFound = false;
            string sUserSAMAccount = string.Empty;

            try
            {
                bool MatchPrimarySmtpForDiscoverySearch = dmConf.GetWebSearchServerRegistrySettingAsBoolean("MatchPrimarySmtpForDiscoverySearch", false);
                using (DirectorySearcher ds = new DirectorySearcher(_dNCEntry))
                {
                    // Either setting switches to an exact match on the primary mail attribute.
                    // Otherwise any "SMTP:"-prefixed proxy address is matched.
                    if(MatchPrimarySmtpForDiscoverySearch || usePrimaryEmail)
                    {
                        ds.Filter = string.Format("({0}={1})", SMTPMAILADDRESS, ReplaceSpecialCharacters(smtp));
                    }
                    else
                    {
                        ds.Filter = string.Format("({0}={1}:{2})", PROXYADDRESSES, SMTP, ReplaceSpecialCharacters(smtp));
                    }

                    debug.DebugLvl(fid, 2, "Searching AD path [{0}] with filter = [{1}]", _dNCEntry.Path, ds.Filter);

                    List<string> propertiesToFetch = new List<string>();
                    propertiesToFetch.Add(SAMACCOUNTNAME);
                    propertiesToFetch.Add(SMTPMAILADDRESS);
                    ds.PropertiesToLoad.Clear();
                    ds.PropertiesToLoad.AddRange(propertiesToFetch.ToArray());
                    using (SearchResultCollection results = ds.FindAll())
                    {
                        foreach (SearchResult successfulSearch in results)
                        {
                            if (successfulSearch.Properties[SAMACCOUNTNAME] != null)
                            {
                                ResultPropertyValueCollection resultitems;
                                resultitems = successfulSearch.Properties[SAMACCOUNTNAME];
                                if (resultitems.Count > 0)
                                {
                                    for (int j = 0; j < resultitems.Count; j++)
                                    {
                                        // The first non-empty account name found is returned.
                                        // Later matches are ignored.
                                        sUserSAMAccount = resultitems[j] as string;
                                        if (!String.IsNullOrEmpty(sUserSAMAccount))
                                        {
                                            isSMTPFound = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (isSMTPFound)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (InvalidOperationException invE)
            {
                debug.logException(fid, invE);
            }
            catch (NotSupportedException notSupE)
            {
                debug.logException(fid, notSupE);
            }
            catch (Exception ex1)
            {
                debug.logException(fid, ex1);
            }

            debug.DebugLvl(fid, 4, "Smtp Addr:[{0}], AD:[{1}], Found Smtp?:[{2}]", smtp, _serverName, isSMTPFound);
            return sUserSAMAccount;
        }

        /// <summary>
        /// Gets the user's primary smtp address and display name from AD given his/her legacyDN
        /// </summary>
        /// <param name="legacyDN">The user object's legacy DN value.</param>
        /// <returns>Returns the user name if found, else returns null</returns>
        public DM2ContentIndexingMsg.CvEventUser GetSmtpAddrFromLegacyDN(string legacyDN)
        {
            string fid = "ADAuthenticator:GetSmtpAddrFromLegacyDN";

            DM2ContentIndexingMsg.CvEventUser cvEvUser = null;

            debug.DebugLvl(fid, 4, "Going to find user smtp address for legacyDN:[{0}]", legacyDN);

            using (DirectorySearcher ds = new DirectorySearcher(_dNCEntry))
            {
                ds.ReferralChasing = ReferralChasingOption.None;
                // The filter requires class user or person and an exact legacyExchangeDN. Example:
                // "(&(|(objectClass=user)(objectClass=person))(legacyExchangeDN=...))".
                ds.Filter = string.Format("(&(|({0}={1})({0}={2}))({3}={4}))", OBJECTCLASS, AdAuthenticatorConsts.USERCLASS, AdAuthenticatorConsts.PERSONCLASS, LEGACYEXCHANGENAME, ReplaceSpecialCharacters(legacyDN));
                ds.PropertiesToLoad.Add(SMTPMAILADDRESS);
                ds.PropertiesToLoad.Add(DISPLAYNAME);

                debug.DebugLvl(fid, 4, "Firing the LDAP query [{0}]", ds.Filter);
                using (SearchResultCollection results = ds.FindAll())
                {
                    if (results != null && results.Count > 0)
                    {
                        cvEvUser = new DM2ContentIndexingMsg.CvEventUser();
                        debug.DebugLvl(fid, 4, "Count of Number of results Found [{0}]", results.Count);
                        ResultPropertyValueCollection resultitems;
                        // Only the first result is read when several objects share the legacy DN.
                        resultitems = results[0].Properties[SMTPMAILADDRESS];
                        if (resultitems != null && resultitems.Count > 0)
                        {
                            cvEvUser.smtpAddress = resultitems[0] as string;
                        }
                        resultitems = results[0].Properties[DISPLAYNAME];
                        if (resultitems != null && resultitems.Count > 0)
                        {
                            cvEvUser.displayName = resultitems[0] as string;
                        }
                    }

                    if (cvEvUser == null)
                    {
                        debug.DebugLvl(fid, 4, "LDAP query [{0}] returned no results for legacyDN:[{1}]", ds.Filter, legacyDN);
                    }
                    else
                    {
                        debug.DebugLvl(fid, 4, "Found smtp:[{0}] displayName:[{1}] for legacyDN:[{1}] from AD server", cvEvUser.smtpAddress, cvEvUser.displayName, legacyDN);
                    }
                }
            }
            return cvEvUser;
        }

        /// <summary>
        /// Gets the Secondary Smtp Address if any.
        /// </summary>
        /// <param name="domainName">The domain name of the user object.</param>
        /// <param name="userName">The user name of the user object.</param>
        /// <returns>Returns the  the Secondary Smtp Address if found under user name, else returns empty string</returns>
        public string GetCvSecondarySmtpAddress(string domainName, string userName)
        {
            string fid = "ADAuthenticator:GetSecondarySmtpAddress";

            string RetValue = string.Empty;
            string cvSecondarysmtpregKey = string.Empty;
            string cvSecondarsmtpDomainregKey = string.Empty;
            debug.DebugLvl(fid, 2, "Looking if secondary smtp address.");
            const string KEY1 = "cvSecondarySmtpregKey";
            // Both configuration values are cached the first time they are read. Later
            // configuration changes are not seen until the cache entry goes away.
            object objRetVal = DM2WebLib.DM2Cache.CacheImpl.Get(KEY1);
            if (objRetVal != null && objRetVal is string)
            {
                debug.DebugLvl(fid, 2, "cvSecondarySmtpregKey found in cache [{0}]", objRetVal as string);
                cvSecondarysmtpregKey = objRetVal as string;
            }
            else
            {
                cvSecondarysmtpregKey = dmConf.getCvSecondarySMTP();
                DM2WebLib.DM2Cache.CacheImpl.Add(KEY1, cvSecondarysmtpregKey);
            }
            const string KEY2 = "cvSecondarsmtpDomainregKey";
            objRetVal = DM2WebLib.DM2Cache.CacheImpl.Get(KEY2);
            if (objRetVal != null && objRetVal is string)
            {
                debug.DebugLvl(fid, 2, "cvSecondarsmtpDomainregKey found in cache [{0}]", objRetVal as string);
                cvSecondarsmtpDomainregKey = objRetVal as string;
            }
            else
            {
                cvSecondarsmtpDomainregKey = dmConf.getCvSecondarySMTPDomain();
                DM2WebLib.DM2Cache.CacheImpl.Add(KEY2, cvSecondarsmtpDomainregKey);
            }
            try
            {
                if (!(string.IsNullOrEmpty(cvSecondarysmtpregKey)))
                {
                    RetValue = GetADProperty(domainName, userName, cvSecondarysmtpregKey, cvSecondarsmtpDomainregKey);
                }
            }
            catch (Exception ex22)
            {
                debug.logException(fid, ex22);
            }

            return RetValue;

        }

        /// <summary>
        /// Gets the property from AD.
        /// </summary>
        /// <param name="domainName">The domain name of the user object.</param>
        /// <param name="objectSamName">The sam name of the user object.</param>
        /// <param name="adProperty">The property in the AD.</param>
        /// <param name="cvSecondarsmtpDomainregKey">The domain the secondary smtp address has to belong to.</param>
        /// <returns>Returns the given property from AD</returns>
        public string GetADProperty(string domainName, string objectSamName, string adProperty, string cvSecondarsmtpDomainregKey)
        {
            string fid = "ADAuthenticator:GetADProperty";

            string tempvalue = string.Empty;
            string retValue = string.Empty;
            debug.DebugLvl(fid, 2, "Looking for property [{0}] for user [{1}].",adProperty, objectSamName);
            bool CVUserSecondarysmtpisfound = false;
            try
            {
                // Form the user domain name to find the user in cache. Including domain name by default.
                const string AD_PROPERTY_CACHE_FORMAT = "USER_{0}_AD_PROPERTY_{1}";

                string cacheKey = string.Concat(domainName, @"\", objectSamName);
                // Results are cached per user and property as "USER_<sam>_AD_PROPERTY_<prop>",
                // grouped under "domain\sam".
                object o = DM2WebLib.DM2Cache.CacheImpl.Get(string.Format(AD_PROPERTY_CACHE_FORMAT, objectSamName, adProperty));
                if (o != null && o is string)
                {
                    retValue = o as string;
                    debug.DebugLvl(fid, 4, "Property Value found in cache: [{0}]", retValue);
                }
                else
                {
                    using (DirectorySearcher ds = new DirectorySearcher(_dNCEntry))
                    {
                        ds.Filter = string.Format("({0}={1})", SAMACCOUNTNAME, ReplaceSpecialCharacters(objectSamName));
                        List<string> propertiesToFetch = new List<string>();
                        propertiesToFetch.Add(adProperty);

                        ds.PropertiesToLoad.AddRange(propertiesToFetch.ToArray());
                        using (SearchResultCollection results = ds.FindAll())
                        {
                            if (results != null && results.Count > 0)
                            {
                                debug.DebugLvl(fid, 4, "Count of Number of results Found [{0}]", results.Count);
                                foreach (SearchResult successfulSearch in results)
                                {
                                    if (successfulSearch.Properties[adProperty] != null)
                                    {
                                        ResultPropertyValueCollection resultitems;
                                        resultitems = successfulSearch.Properties[adProperty];
                                        if (resultitems.Count > 0)
                                        {
                                            for (int j = 0; j < resultitems.Count; j++)
                                            {
                                                tempvalue = resultitems[j] as string;
                                                if (!String.IsNullOrEmpty(tempvalue))
                                                {
                                                    // Without a configured domain, the first lower-case
                                                    // "smtp:" value counts as the secondary address. The
                                                    // prefix test is case-sensitive, so the upper-case
                                                    // primary "SMTP:" is skipped.
                                                    if ((string.IsNullOrEmpty(cvSecondarsmtpDomainregKey)) && tempvalue.StartsWith("smtp:"))
                                                    {
                                                        retValue = tempvalue.Substring(tempvalue.IndexOf(":")+1);
                                                        debug.DebugLvl(fid, 2, "Found secondary smtp address [{0}] ", retValue);
                                                        DM2WebLib.DM2Cache.CacheImpl.AddToCustomEntity(string.Format(AD_PROPERTY_CACHE_FORMAT, objectSamName, adProperty), retValue, cacheKey);
                                                        CVUserSecondarysmtpisfound = true;
                                                        break;
                                                    }
                                                    else if ((!(string.IsNullOrEmpty(cvSecondarsmtpDomainregKey))) && (tempvalue.Substring(tempvalue.IndexOf("@") + 1) == cvSecondarsmtpDomainregKey))
                                                    {
                                                        retValue = tempvalue.Substring(tempvalue.IndexOf(":") + 1);
                                                        debug.DebugLvl(fid, 2, "Found secondary smtp address [{0}] for domain [{1}] address found in registry.", retValue, cvSecondarsmtpDomainregKey);
                                                        debug.DebugLvl(fid, 4, "Property Value found and added in cache: [{1}]", retValue);
                                                        DM2WebLib.DM2Cache.CacheImpl.AddToCustomEntity(string.Format(AD_PROPERTY_CACHE_FORMAT, objectSamName, adProperty), retValue, cacheKey);
                                                        CVUserSecondarysmtpisfound = true;
                                                        break;
                                                    }
                                                }
                                            }

                                        }
                                        if (CVUserSecondarysmtpisfound)
                                        {
                                            break;

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex22)
            {
                debug.logException(fid, ex22);
            }

            debug.DebugLvl(fid, 4, "foundSecondarySMTP? [{0}], Property Value: [{1}]", CVUserSecondarysmtpisfound, retValue);
            return retValue;
        }

        public bool AuthenticateDynamicLDAPUser(string loginUser, string loginPwd, string domain, bool useSSL)
        {
            string fid = "ADAuthenticator:AuthenticateDynamicLDAPUser";

            string userDn = "";

            try
            {
                string[] attrsToReturn = { CustomizeAttribute(CN) };
                // The user is first found by the configured identifier. Its DN is then used for
                // the bind, so the login name does not have to be a DN.
                string filter = "(&" + CustomizeAttribute("UserFilter") + "(" + CustomizeAttribute("UniqueUserIdentifier") + "=" + ReplaceSpecialCharacters(loginUser) + "))";
                SearchResponse resp = SearchDynamicLDAP(filter, attrsToReturn, null, OPEN_LDAP);
                foreach (SearchResultEntry entry in resp.Entries)
                {
                    // With several matches, the last DN returned is the one used.
                    userDn = entry.DistinguishedName;
                    debug.DebugLvl(fid, 2, "Distinguish name recivied for user [{0}] : [{1}]", loginUser, userDn);
                }

                if (userDn == "")
                {
                    debug.DebugLvl(fid, 1, "Failed to search user {0}:{1} via user {2} , filter {3}", domain, _baseDN, loginUser, filter);
                    return false;
                }

                if (!BindDynamicLDAPUser(userDn, loginPwd, domain, useSSL, ""))
                {
                    debug.DebugLvl(fid, 1, "Failed to login to domain  {0} via user {1}", domain, userDn);
                    return false;
                }

                // An empty password may bind anonymously on many servers. A search is repeated
                // after the bind, and a missing DN counts as failure.
                if (loginPwd == null || loginPwd == string.Empty)
                {
                    try
                    {
                        SearchResponse respTest = SearchDynamicLDAP(filter, attrsToReturn, null, OPEN_LDAP);
                        if (respTest == null)
                        {
                            debug.DebugLvl(fid, 2, "search Response is NULL");
                            return false;
                        }
                        foreach (SearchResultEntry entry in respTest.Entries)
                        {
                            string name = string.Empty;
                            name = entry.DistinguishedName;
                            if (name == null || name == string.Empty)
                            {
                                return false;
                            }
                        }
                    }

                    catch (Exception bindExTest)
                    {
                        debug.DebugLvl(fid, 1, "Failed to login to domain with exception and simple bind {0} and stack trace {1}", bindExTest.Message, bindExTest.StackTrace);
                        return false;
                    }

                }
            }
            catch (Exception bindEX)
            {
                debug.DebugLvl(fid, 1, "Failed to login to domain with exception {0} and stack trace {1}", bindEX.Message, bindEX.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Searches the dynamic LDAP directory below the base DN
        /// </summary>
        /// <param name="filter">search filter</param>
        /// <param name="attributeList">attributes to return</param>
        /// <param name="sortKey">sort key</param>
        /// <param name="pageLimit">page limit</param>
        /// <returns>the search response, null if the search failed</returns>
        public SearchResponse SearchDynamicLDAP(string filter, string[] attributeList = null, string sortKey = null, int pageLimit = 10)
        {
            SearchResponse searchResp = null;
            string fid = "SearchDynamicLDAP";

            try
            {
                // Searches run below the base DN over the whole subtree. The sort key and page
                // limit are not passed on.
                SearchRequest searchReq = new SearchRequest(this._baseDN, filter, System.DirectoryServices.Protocols.SearchScope.Subtree, attributeList);
                searchResp = (SearchResponse)(_dynamicLDAPConnection.SendRequest(searchReq));
            }
            catch (DirectoryOperationException eDirectoryOp)
            {
                // the exception may carry the response of the partially successful search
                if (eDirectoryOp.Response != null)
                {
                    searchResp = (SearchResponse)eDirectoryOp.Response;
                }
                else
                {
                    debug.DebugLvl(fid, 1, "Error Occured in Search request  with exception Object [{0}], [{1}],[{2}],[{3}]", _baseDN, filter, eDirectoryOp.Message, searchResp?.ErrorMessage);
                    searchResp = null;
                }
                if (searchResp == null || searchResp.Entries == null || searchResp.Entries.Count == 0)
                {
                    debug.DebugLvl(fid, 1, "Error Occured in Search request  [{0}], [{1}],[{2}],[{3}]", _baseDN, filter, eDirectoryOp.Message, searchResp?.ErrorMessage);
                }
                else
                {
                    debug.DebugLvl(fid, 4, " Search request  Details [{0}], [{1}],[{2}],[{3}]", _baseDN, filter, searchResp.Entries.Count, searchResp.MatchedDN);
                }
                return searchResp;
            }
            catch (Exception invalidE)
            {
                // On other errors the method returns null, and callers that use .Entries directly
                // will throw.
                debug.DebugLvl(fid, 1, "Invalid search exception[{0}]", invalidE.InnerException);
                return searchResp;
            }

            return searchResp;


        }


        public Novell.Directory.Ldap.LdapSearchResults SearchLDAPUnix(string filter, string[] attributeList = null, string sortKey = null, int pageLimit = 10, bool drebind = true)
        {
            throw new NotSupportedException();
        }


        private class OpenDirectoryHelper
        {
            private class GroupInfo
            {
                public string _name;
                public string _guid;
                public GroupInfo(string name, string guid)
                {
                    this._name = name;
                    this._guid = guid;
                }
            }

            /// <summary>
            /// Gets all the group of users in Open Directory
            /// </summary>
            /// <param name="entry">Direct entry of domain</param>
            /// <param name="userDn">Distinguished name of user</param>
            /// <param name="nameList">Group names</param>
            /// <param name="groupInfoTable">Output Data table</param>
            public static void getAllGroupsForUser (DirectoryEntry entry, string userDn,ref List<string> nameList, ref DataTable groupInfoTable)
            {
                string fid = "ADAuthenticator:getAllGroupsForUser";
                EvDebugDM2Wrapper debug = DM2WebLib.Utils.LogUtil.getLogger("WebServer");
                HashSet<string> traversedGroupUids = new HashSet<string>();
                
                List<GroupInfo> guidList = new List<GroupInfo>();
                // Get all directly associated groups
                guidList = GetDirectlyAssociatedGroups(entry, userDn);
                for (int i = 0; i < guidList.Count; i++)
                {
                    // The list grows while it is walked, as parents are appended. The set of
                    // visited GUIDs keeps a nested cycle from looping forever.
                    if (!traversedGroupUids.Contains(guidList[i]._guid))
                    {
                        guidList.AddRange(GetImmediateParents(entry, guidList[i]._guid));
                        debug.DebugLvl(fid, 4, "Obtaining GroupName [{0}] : ObjectClass[{1}]", guidList[i]._name, POSIXGROUP);
                        // Open Directory rows use the group name in place of the DN. The table is
                        // keyed by that column, so two groups with one name clash.
                        groupInfoTable.Rows.Add(new object[] { guidList[i]._name, guidList[i]._name, guidList[i]._name, guidList[i]._name, "", "", "", POSIXGROUP });
                        nameList.Add(guidList[i]._name);
                        traversedGroupUids.Add(guidList[i]._guid);
                    }
                }
            }

            static List<GroupInfo> GetImmediateParents(DirectoryEntry entry, string groupGuid)
            {
                return GetFilteredGroups(entry, String.Format("{0}={1}", APPLE_NESTED_UID, groupGuid));
            }

            static List<GroupInfo> GetDirectlyAssociatedGroups(DirectoryEntry entry, string userDn)
            {
                return GetFilteredGroups(entry, String.Format("{0}={1}", MEMBERUID, userDn));
            }

            static List<GroupInfo> GetFilteredGroups(DirectoryEntry entry, string filter)
            {
                string fid = "ADAuthenticator:GetFilteredGroupsForOpenDirectoryUsers";
                
                EvDebugDM2Wrapper debug = DM2WebLib.Utils.LogUtil.getLogger("WebServer");
                string name = "";
                string guid = "";
                List<string> propertiesToFetch = new List<string> { OBJECTCLASS, CN, APPLE_UIDNUMBER };
                DirectorySearcher search = new DirectorySearcher(entry);
                search.Filter = filter;
                search.PropertiesToLoad.Clear();
                search.PropertiesToLoad.AddRange(propertiesToFetch.ToArray());
                List<GroupInfo> tempgroupInfoTable = new List<GroupInfo>();

                debug.DebugLvl(fid, 4, "GetFilteredGroups for open directory with filter [{0}] ", filter);

                using (SearchResultCollection results = search.FindAll())
                {
                    if (results != null)
                    {
                        ResultPropertyValueCollection resultItems = null;
                        foreach (SearchResult successfulSearch in results)
                        {
                            resultItems = successfulSearch.Properties[OBJECTCLASS];
                            bool isGroup = false;
                            if (resultItems != null)
                            {
                                isGroup = false;
                                for (int k = 0; k < resultItems.Count; k++)
                                {
                                    // Only posixGroup entries count as groups. Other matches of
                                    // the filter are skipped.
                                    if ((resultItems[k] as string).Equals(POSIXGROUP))
                                    {
                                        isGroup = true;
                                        break;
                                    }
                                }
                            }
                            if (isGroup)
                            {
                                resultItems = successfulSearch.Properties[CN];
                                if (resultItems != null && resultItems.Count > 0)
                                {
                                    name = resultItems[0] as string;
                                    // Entries without a name or GUID are skipped, so every
                                    // GroupInfo has both values.
                                    if (string.IsNullOrEmpty(name))
                                    {
                                        debug.DebugLvl(fid, 1, "Invalid group name obtained ignoring this Item");
                                        continue;
                                    }
                                }
                                resultItems = successfulSearch.Properties[APPLE_UIDNUMBER];
                                if (resultItems != null && resultItems.Count > 0)
                                {
                                    guid = resultItems[0] as string;
                                    if (string.IsNullOrEmpty(guid))
                                    {
                                        debug.DebugLvl(fid, 1, "Invalid GUID  obtained ignoring this Item");
                                        continue;
                                    }
                                }
                                
                                GroupInfo groupinfo = new GroupInfo(name, guid);
                                tempgroupInfoTable.Add(groupinfo);
                            }
                        }
                    }
                }

                return tempgroupInfoTable;
            }

        }

    }

}
