/*
 * Looks up people and groups in a Domino LDAP directory through System.DirectoryServices, running
 * every search from one DirectoryEntry bound with a service account. A caller constructs the
 * object with host and credentials, then calls IsUserPresentInDirectory with a hierarchical name.
 * That search fills the display name, mail address and canonical names, and it sets the flag that
 * each group and member property checks. On first read, the properties resolve the name's
 * immediate or transitive parent groups, or, when the name is a group, its immediate or transitive
 * member groups and users, using breadth-first walks made of repeated searches. Results are cached
 * in fields as arrays and as joined strings, so one instance holds the state for one name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.DirectoryServices;
using DM2WebLib.Utils;

namespace DM2WebLib.Security
{
    public class DominoDirAuthenticator
    {
        #region private members
        /// <summary>
        /// Holds the host alone, or "host:port" when a positive port was given; it becomes the path
        /// of the root entry.
        /// </summary>
        private string serverName;
        private string protocolPrefix;
        /// <summary>
        /// Service-account name and password used for every bind; the password is kept in the form
        /// returned by dmConf.GetDecryptedPassword.
        /// </summary>
        private string serviceUsername;
        private string servicePassword;
        private int port;
        /// <summary>
        /// Root entry created in the constructor; every DirectorySearcher in this class starts from
        /// it, so all searches run as the service account.
        /// </summary>
        private DirectoryEntry directoryEntry;

        /// <summary>
        /// Object classes used in filters: persons match dominoPerson, and groups match either
        /// dominoGroup or groupofnames.
        /// </summary>
        private const string OBJECT_CLASS = "objectclass";
        private const string DOMINO_PERSON = "dominoPerson";
        private const string DOMINO_GROUP = "dominoGroup";
        private const string GROUP_OF_NAMES = "groupofnames";
        private const string MEMBER = "member";

        /// <summary>
        /// Maps the code's names to directory attributes: the hierarchical name is read from
        /// "displayname", the readable name from "cn", the multi-valued canonical names from
        /// "fullname", and mail from "mail".
        /// </summary>
        private const string HIERARCHICAL_NAME = "displayname";
        private const string READABLE_DISPLAYNAME = "cn";
        private const string CANONICAL_NAME = "fullname";
        private const string ADS_PATH= "adspath";
        private const string MAIL_ADDRESS= "mail";

        /// <summary>
        /// State for the name last passed to AuthenticateUser; the readable name and mail stay
        /// empty, and the canonical array stays null, until a search finds an entry.
        /// </summary>
        private string domino_HierarchicalName = string.Empty;
        private string domino_ReadableDisplayName = string.Empty;
        /// <summary>
        /// Canonical names are the values matched against other entries' "member" attribute when
        /// parent groups are searched; AuthenticateUser falls back to the hierarchical name when
        /// the entry has no fullname.
        /// </summary>
        private string[] domino_CanonicalNameArray;

        /// <summary>
        /// Cache for immediate parent groups, kept as an array, a ";"-joined string and a quoted
        /// form; the properties fill them lazily, and an empty value means "not computed", so an
        /// empty result is searched again on the next read.
        /// </summary>
        private string[] domino_ImmediateParentGroupsHNs;
        private string domino_ImmediateParentGroupsHNsDelimitedString = string.Empty;
        private string domino_ImmediateParentGroupsHNsDelimitedStringExactPhrase= string.Empty;

        /// <summary>
        /// Same three-form cache for the transitive set of parent groups, built by
        /// GetHNsOfUsersAllParentGroups.
        /// </summary>
        private string[] domino_AllParentGroupsHNs;        
        private string domino_AllParentGroupsHNsDelimitedString= string.Empty;
        private string domino_AllParentGroupsHNsDelimitedStringExactPhrase= string.Empty;

        /// <summary>
        /// Caches used when the current name is a group; the user CN array is filled as a side
        /// effect of reading ImmediateMemberGroupsOfGroupHNs and is later resolved to display
        /// names.
        /// </summary>
        private string[] domino_ImmediateMemberGroupsOfGroupHNs;
        private string domino_ImmediateMemberGroupsOfGroupHNsDelimitedString = string.Empty;
        private string[] domino_ImmediateMemberUsersOfGroupCNs;
        private string[] domino_ImmediateMemberUsersOfGroupHNs;
        private string domino_ImmediateMemberUsersOfGroupHNsDelimitedString = string.Empty;

        /// <summary>
        /// Transitive member caches, filled together by one GetAllMembersofGroups walk in
        /// AllMemberGroupsOfGroupHNs.
        /// </summary>
        private string[] domino_AllMemberGroupsOfGroupHNs;
        private string domino_AllMemberGroupsOfGroupHNsDelimitedString = string.Empty;
        private string[] domino_AllMemberUsersOfGroupHNs;
        private string domino_AllMemberUsersOfGroupHNsDelimitedString = string.Empty;
        private string[] domino_AllMemberUsersOfGroupCNs;
        private string domino_AllMemberUsersOfGroupCNsDelimitedString = string.Empty;

        private string domino_mailAddress = string.Empty;

        /// <summary>
        /// Set true only by AuthenticateUser after it finds an entry; while it is false, the group
        /// and member properties log an error and return whatever is cached.
        /// </summary>
        private bool domino_isAuthenticated = false;

        /// <summary>
        /// Prefix character of the composite filter that BuildSearchFilter wraps around its
        /// clauses.
        /// </summary>
        private const char OPERATOR_OR = '|';
        private const char OPERATOR_AND = '&';
        #endregion private members

        /// <summary>
        /// Logger obtained in initLogger, which the constructor calls before anything is logged.
        /// </summary>
        private EvDebugDM2Wrapper debug;

        #region constructor and initialize members
        /// <summary>
        /// Builds the root entry without contacting the server. DirectoryEntry binds on first use,
        /// so wrong credentials or an unreachable host show up only as exceptions from the first
        /// search.
        /// </summary>
        public DominoDirAuthenticator(string hostname, string serviceUser, string servicePwd, int port, bool useSecuredLDAP)
        {

            // Any null or empty host, user or password throws a bare Exception before the logger
            // or any field is set.
            if (string.IsNullOrEmpty(hostname) || string.IsNullOrEmpty(serviceUser) || string.IsNullOrEmpty(servicePwd))
            {
                throw new Exception();
            }

            initLogger();

            this.port = port;
            // Example: host "dir" with port 636 gives "dir:636"; a port of 0 or below leaves "dir"
            // and lets the provider choose its default port.
            serverName = (port > 0) ? string.Format("{0}:{1}", hostname, port) : hostname; 
            serviceUsername = serviceUser;
            servicePassword = dmConf.GetDecryptedPassword(servicePwd);
            // Both branches set the same prefix, so useSecuredLDAP takes effect only through the
            // authentication type passed to DirectoryEntry below.
            if (useSecuredLDAP)
            {
                protocolPrefix = "LDAP://";
            }
            else
            {
                protocolPrefix = "LDAP://";
            }
            directoryEntry = new DirectoryEntry(string.Format("{0}{1}", protocolPrefix, serverName), serviceUsername, servicePassword, useSecuredLDAP ? AuthenticationTypes.SecureSocketsLayer : AuthenticationTypes.None);
        }

        /// <summary>
        /// Assigns the logger only when none is set, so repeated calls keep the first instance.
        /// </summary>
        void initLogger()
        {
            if (debug == null)
            {
                debug = LogUtil.getLogger();
            }
        }

        /// <summary>
        /// Reads the "member" values of group entries whose display name equals hierarchicalName
        /// and sorts them: values containing a comma go to the user list, and all others are
        /// treated as group names. Both outs stay null when nothing is found. No exception is
        /// caught here, so search failures reach the caller.
        /// </summary>
        private void GetImmediateMembersofGroups(string hierarchicalName, out string[] memberUsersCN, out string[] memberGroupsHN)
        {
            memberUsersCN = null;
            memberGroupsHN = null;
            var search = new DirectorySearcher(directoryEntry);
            // Example for "Sales":
            // "(&(|(objectclass=dominoGroup)(objectclass=groupofnames))(displayname=Sales))"; the
            // value is escaped so characters such as "(" cannot change the filter.
            search.Filter = string.Format("(&(|({0}={1})({0}={2}))({3}={4}))", OBJECT_CLASS, DOMINO_GROUP, GROUP_OF_NAMES, HIERARCHICAL_NAME, EscapeFilterValue(hierarchicalName));
            search.PropertiesToLoad.Add(MEMBER);
            debug.DebugLvl("DominoDirAuthenticator::GetImmediateMembersofGroups", 5, "LDAP Query:[{0}] PropertiesToLoad:[{1}]", search.Filter, MEMBER);

            // The using statement disposes the result collection after the block; the if statement
            // is the body of the using.
            using (var results = search.FindAll())
            if ((results != null) && (results.Count > 0))
            {
                var memberUsersArr = new List<string>();
                var memberGroupsArr = new List<string>();
                // Several entries can share a display name; their members are merged into the same
                // lists, and duplicates are kept.
                foreach (SearchResult result in results)
                {
                    if ((result != null) && (result.Properties!=null) && (result.Properties.Count > 0))
                    {
                        string[] members = GetStringArrayFromResultPropValueCollection(result.Properties[MEMBER], "DominoDirAuthenticator::GetImmediateMembersofGroups", MEMBER);
                        if ((members != null) && (members.Length > 0))
                        {
                            foreach (string member in members)
                            {
                                if (!string.IsNullOrEmpty(member))
                                {
                                    // A value such as "CN=Ann Lee,O=Org" is taken as a user's
                                    // distinguished name and kept whole; GetUserHNFromCN later
                                    // matches this form against "fullname".
                                    if (member.Contains(','))
                                    {
                                        memberUsersArr.Add(member);
                                    }
                                    else
                                    {
                                        // Example: "CN=Sales" becomes "Sales", and a bare "Sales"
                                        // is kept as it is; the search for "CN=" is
                                        // case-sensitive, so a lowercase prefix is not stripped.
                                        int indexOfFirstCN = member.IndexOf("CN=");
                                        if (indexOfFirstCN>=0)
                                        {
                                            memberGroupsArr.Add(member.Substring(indexOfFirstCN + 3));
                                        }
                                        else
                                        {
                                            memberGroupsArr.Add(member);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Empty lists leave the outs null rather than holding empty arrays, so callers
                // must check for null.
                if (memberUsersArr.Count > 0)
                {
                    memberUsersCN = memberUsersArr.ToArray();
                }

                if (memberGroupsArr.Count > 0)
                {
                    memberGroupsHN = memberGroupsArr.ToArray();
                }
            }
        }

        /// <summary>
        /// Breadth-first walk down nested groups: each dequeued group name costs one
        /// GetImmediateMembersofGroups search, and newly seen member groups are queued. Example: A
        /// holds group B and user u1, and B holds group A and user u2; the users become {u1,u2} and
        /// the groups {B,A}. The start group is not pre-seeded, so a cycle returns it in the group
        /// set, and it is searched once more.
        /// </summary>
        private void GetAllMembersofGroups(string hierarchicalName, out string[] memberUsersCN, out string[] memberGroupsHN)
        {
            memberUsersCN = null;
            memberGroupsHN = null;
            var immediateGroupsQueue = new Queue<string>();
            immediateGroupsQueue.Enqueue(hierarchicalName);

            // The sets remove duplicates and end cycles, because a group is queued only when Add
            // reports it as new.
            var memberUsers = new HashSet<string>();
            var memberGroups = new HashSet<string>();
            // A do-while is safe here because the queue always starts with the one start name.
            do
            {
                GetImmediateMembersofGroups(immediateGroupsQueue.Dequeue(), out string[] immMemberUsersCN, out string[] immMemberGroupsHN);
                if ( (immMemberUsersCN !=null) && (immMemberUsersCN.Length>0) )
                {
                    memberUsers.UnionWith(immMemberUsersCN);
                }

                if ((immMemberGroupsHN != null) && (immMemberGroupsHN.Length > 0))
                {
                    foreach (var group in immMemberGroupsHN)
                    {
                        if (!string.IsNullOrEmpty(group) && memberGroups.Add(group))
                        {
                            immediateGroupsQueue.Enqueue(group);
                        }
                    }
                }

            } while (immediateGroupsQueue.Count > 0);

            // Outs stay null when a set is empty, matching GetImmediateMembersofGroups.
            if (memberUsers.Count>0)
            {
                memberUsersCN = memberUsers.ToArray();
            }

            if (memberGroups.Count>0)
            {
                memberGroupsHN = memberGroups.ToArray();
            }
        }

        /// <summary>
        /// Looks for a person or group whose display name equals hierarchicalName. It returns true
        /// when an entry with properties is found, false when there is no match, and null when the
        /// search throws. No user password is checked; success means the entry exists. The name is
        /// stored before searching, so UserHierarchicalName reflects the last request even when
        /// that request fails.
        /// </summary>
        private bool? AuthenticateUser(string hierarchicalName)
        {
            bool? isAuthenticated = false;
            domino_HierarchicalName = hierarchicalName;
            try
            {
                var search = new DirectorySearcher(directoryEntry);
                // Example for "Ann":
                // "(&(|(objectclass=dominoPerson)(|(objectclass=dominoGroup)(objectclass=groupofnames)))(displayname=Ann))".
                search.Filter = string.Format("(&(|({0}={1})(|({0}={2})({0}={3})))({4}={5}))", OBJECT_CLASS, DOMINO_PERSON, DOMINO_GROUP, GROUP_OF_NAMES, HIERARCHICAL_NAME, EscapeFilterValue(hierarchicalName));
                search.PropertiesToLoad.Add(READABLE_DISPLAYNAME);
                search.PropertiesToLoad.Add(MAIL_ADDRESS);
                search.PropertiesToLoad.Add(CANONICAL_NAME);
                debug.DebugLvl("DominoDirAuthenticator::AuthenticateUser", 5, "LDAP Query:[{0}] PropertiesToLoad:[{1},{2},{3}]", search.Filter, READABLE_DISPLAYNAME, MAIL_ADDRESS, CANONICAL_NAME);
                // FindOne returns the first match or null; when several entries share the name,
                // only the first is used.
                var result = search.FindOne();
                if ((result!=null) && (result.Properties != null) &&(result.Properties.Count>0))
                {
                    domino_ReadableDisplayName = GetStringValueFromResultPropValueCollection(result.Properties[READABLE_DISPLAYNAME], "DominoDirAuthenticator::AuthenticateUser", READABLE_DISPLAYNAME);
                    domino_mailAddress= GetStringValueFromResultPropValueCollection(result.Properties[MAIL_ADDRESS], "DominoDirAuthenticator::AuthenticateUser", MAIL_ADDRESS);

                    // Canonical names are multi-valued; with no fullname, the array becomes the
                    // single hierarchical name, for example ["Ann"], so later member searches
                    // still have a value to match.
                    domino_CanonicalNameArray = GetStringArrayFromResultPropValueCollection(result.Properties[CANONICAL_NAME], "DominoDirAuthenticator::AuthenticateUser", CANONICAL_NAME);
                    if ((domino_CanonicalNameArray == null) || (domino_CanonicalNameArray.Length==0))
                    {
                        domino_CanonicalNameArray = new string[] { hierarchicalName };
                    }

                    isAuthenticated = true;
                    // The instance flag stays true once set; it is what unlocks the group and
                    // member properties.
                    domino_isAuthenticated = true;
                }

            }
            catch (Exception ex)
            {
                // Null lets callers tell a directory or bind error apart from a name that is
                // simply absent (false).
                isAuthenticated = null;
                debug.Error("DominoDirAuthenticator::AuthenticateUser", "Authentication failed for service account:[{0}] in NameServer:[{2}]", serviceUsername, servicePassword,serverName);
                debug.logException("DominoDirAuthenticator::AuthenticateUser", ex);
            }

            return isAuthenticated;
        }

        /// <summary>
        /// Public entry point; call it before reading any group or member property on this
        /// instance.
        /// </summary>
        public bool? IsUserPresentInDirectory(string hierarchicalName)
        {
            return AuthenticateUser(hierarchicalName);
        }

        /// <summary>
        /// Finds entries whose "member" attribute equals any of the given canonical names. It
        /// returns a map from each such entry's display name to its canonical names. It returns
        /// null for empty input, for no results, or when the search throws. The filter has no
        /// object class clause, so any entry with a matching member value counts.
        /// </summary>
        private Dictionary<string, string[]> GetHNsOfUsersImmediateParentGroups(string[] canonicalNamesArr)
        {
            Dictionary<string, string[]> parentGroupsDict = null;
            try
            {
                string searchfilter = string.Empty;
                if ((canonicalNamesArr != null) && (canonicalNamesArr.Length>0))
                {
                    // The filter is assigned inside the condition; two names give
                    // "(|(member=CN=Ann,O=Org)(member=Ann))".
                    if (!string.IsNullOrEmpty(searchfilter = BuildSearchFilter(MEMBER, canonicalNamesArr, OPERATOR_OR)))
                    {
                        var search = new DirectorySearcher(directoryEntry);
                        search.Filter = searchfilter;
                        search.PropertiesToLoad.Add(HIERARCHICAL_NAME);
                        search.PropertiesToLoad.Add(CANONICAL_NAME);
                        debug.DebugLvl("DominoDirAuthenticator::GetHNsOfUsersImmediateParentGroups", 5, "LDAP Query:[{0}] PropertiesToLoad:[{1},{2}]", search.Filter, HIERARCHICAL_NAME, CANONICAL_NAME);
                        using (var results = search.FindAll())
                        if ((results != null) && (results.Count > 0))
                        {
                            // Dictionary.Add throws on a repeated display name; the catch below
                            // logs the error and returns the map as filled up to that entry.
                            parentGroupsDict = new Dictionary<string, string[]>();
                            string parentGroupHierarchicalName= string.Empty;
                            string[] canonicalNames = null;
                            foreach (SearchResult result in results)
                            {
                                parentGroupHierarchicalName = string.Empty;
                                canonicalNames = null;
                                if ((result != null) && (result.Properties!=null) && (result.Properties.Count > 0))
                                {
                                    parentGroupHierarchicalName=GetStringValueFromResultPropValueCollection(result.Properties[HIERARCHICAL_NAME], "DominoDirAuthenticator::GetHNsOfUsersImmediateParentGroups", HIERARCHICAL_NAME);
                                    canonicalNames = GetStringArrayFromResultPropValueCollection(result.Properties[CANONICAL_NAME], "DominoDirAuthenticator::GetHNsOfUsersImmediateParentGroups", CANONICAL_NAME);
                                    // A group with no fullname uses its display name as its only
                                    // canonical value, so the next level of the walk can still
                                    // search member=that name.
                                    if ( (canonicalNames==null) || (canonicalNames.Length==0) )
                                    {
                                        if (!string.IsNullOrEmpty(parentGroupHierarchicalName))
                                        {
                                            canonicalNames = new string[] { parentGroupHierarchicalName };
                                        }
                                    }

                                    // Entries with no display name are skipped, because the key
                                    // would be empty.
                                    if (!string.IsNullOrEmpty(parentGroupHierarchicalName) && (canonicalNames != null) && (canonicalNames.Length>0) )
                                    {
                                        parentGroupsDict.Add(parentGroupHierarchicalName, canonicalNames);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::GetHNsOfUsersImmediateParentGroups", "Canonical names passed as input is empty, cannot find out parent group information");
                }
            }
            catch (Exception ex)
            {
                debug.Error("DominoDirAuthenticator::GetHNsOfUsersImmediateParentGroups", "Failed to get immediate parent group information for input canonical names:[{0}]", string.Join(",", canonicalNamesArr));
                debug.logException("DominoDirAuthenticator::GetHNsOfUsersImmediateParentGroups", ex);
            }

            return parentGroupsDict;
        }

        /// <summary>
        /// Breadth-first walk up through parent groups, one search per queued set of canonical
        /// names. It starts from domino_CanonicalNameArray, not from the parameter, so
        /// AuthenticateUser must have filled that array first. Example: user U has canonical name
        /// cu, G1 lists cu as a member, and G2 lists G1's name; the result is G1 and G2 in set
        /// order, not discovery order.
        /// </summary>
        private string[] GetHNsOfUsersAllParentGroups(string hierarchicalName)
        {
            string[] allParentGroupsArr = null;

            try
            {
                var canonicalNamesQueue = new Queue<string[]>();
                var parentGroupsHoldSet = new HashSet<string>();

                canonicalNamesQueue.Enqueue(domino_CanonicalNameArray);
                // Seeding the visited set with the name itself keeps it from being queued if a
                // group loop points back to it.
                parentGroupsHoldSet.Add(hierarchicalName);

                // Algorithm for BFT on directory based distributed graph using Queue
                // start with the user's canonical name list
                // Get parents info for each element in Queue, if result dict is not null enter while loop below
                // parentDictGroup of users = <HierarchicalName, CanonicalNames> for immediate parents
                // if new parent group is not in HoldSet to be added to the parents HoldSet.
                //          add the canonical names of the parent group and put the value into the queue
                // restart the loop with the parents canonical names list added into the queue.
                Dictionary<string, string[]> parentDictGroup = null;
                do
                {
                    // GetHNsOfUsersImmediateParentGroups catches its own errors and returns null,
                    // so a failed level only ends that branch of the walk.
                    parentDictGroup = GetHNsOfUsersImmediateParentGroups(canonicalNamesQueue.Dequeue());

                    if( (parentDictGroup!=null) && (parentDictGroup.Count>0))
                    {
                        foreach (var parentHN in parentDictGroup.Keys)
                        {
                            // Add returns false for a group already seen, which ends cycles; only
                            // new groups have their canonical names queued.
                            if (parentGroupsHoldSet.Add(parentHN))
                            {
                                canonicalNamesQueue.Enqueue(parentDictGroup[parentHN]);
                            }
                        }
                    }
                }while (canonicalNamesQueue.Count>0);
                
                // The seed is removed so that only groups are reported; with nothing left, the
                // method returns null rather than an empty array.
                parentGroupsHoldSet.Remove(hierarchicalName);
                if (parentGroupsHoldSet.Count>0)
                {
                    allParentGroupsArr = parentGroupsHoldSet.ToArray();
                }
            }
            catch (Exception ex)
            {
                debug.Error("DominoDirAuthenticator::GetHNsOfUsersAllParentGroups", "Failed to get all parent group information for input hierarchical name:[{0}]", hierarchicalName);
                debug.logException("DominoDirAuthenticator::GetHNsOfUsersAllParentGroups", ex);
            }

            return allParentGroupsArr;
        }

        /// <summary>
        /// Converts member values to display names by searching person entries whose fullname
        /// equals any input value. It returns null for null or empty input or when nothing matches.
        /// Group entries are excluded by the object class, and search exceptions are not caught.
        /// </summary>
        private string[] GetUserHNFromCN(string[] canonicalNames)
        {
            string[] hierarchicalNameArr = null;
            var search = new DirectorySearcher(directoryEntry);
            string searchfilter= string.Empty;
            if ((canonicalNames != null) && (canonicalNames.Length > 0))
            {
                if (!string.IsNullOrEmpty(searchfilter = BuildSearchFilter(CANONICAL_NAME, canonicalNames, OPERATOR_OR)))
                {
                    // Example:
                    // "(&(objectclass=dominoPerson)(|(fullname=CN=Ann,O=Org)(fullname=CN=Bo,O=Org)))".
                    search.Filter = string.Format("(&({0}={1}){2})", OBJECT_CLASS, DOMINO_PERSON, searchfilter);
                    search.PropertiesToLoad.Add(HIERARCHICAL_NAME);
                    debug.DebugLvl("DominoDirAuthenticator::GetUserHNFromCN", 5, "LDAP Query:[{0}] PropertiesToLoad:[{1}]", search.Filter, HIERARCHICAL_NAME);
                    using (var results = search.FindAll())
                    if ((results != null) && (results.Count > 0))
                    {
                        var hierarchicalNameList = new List<string>();
                        string hierarchicalName;
                        foreach (SearchResult result in results)
                        {
                            if ((result != null) && (result.Properties!=null) && (result.Properties.Count > 0))
                            {
                                hierarchicalName = GetStringValueFromResultPropValueCollection(result.Properties[HIERARCHICAL_NAME], "DominoDirAuthenticator::GetUserHNFromCN", HIERARCHICAL_NAME);
                                // Persons without a display name are dropped, so the output can be
                                // shorter than the input, and its order follows the search
                                // results.
                                if (!string.IsNullOrEmpty(hierarchicalName))
                                {
                                    hierarchicalNameList.Add(hierarchicalName);
                                }
                            }
                        }

                        if (hierarchicalNameList.Count > 0)
                        {
                            hierarchicalNameArr = hierarchicalNameList.ToArray();
                        }
                    }
                }
            }

            return hierarchicalNameArr;
        }

        #endregion constructor and initialize members

        #region public properties and functions

        /// <summary>
        /// Readable "cn" value of the last entry found; empty until IsUserPresentInDirectory
        /// succeeds.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return domino_ReadableDisplayName;
            }
        }

        /// <summary>
        /// First "mail" value of the found entry; empty when there is no match or the attribute is
        /// missing.
        /// </summary>
        public string MailAddress
        {
            get
            {
                return domino_mailAddress;
            }
        }

        /// <summary>
        /// The name last passed to AuthenticateUser, stored even when that lookup failed.
        /// </summary>
        public string UserHierarchicalName
        {
            get
            {
                return domino_HierarchicalName;
            }
        }

        /// <summary>
        /// Null before a successful lookup; afterwards, the entry's fullname values or the
        /// single-name fallback.
        /// </summary>
        public string[] UserCanonicalNames
        {
            get
            {
                return domino_CanonicalNameArray;
            }
        }

        /// <summary>
        /// Lazily resolves the immediate parent groups. It uses the cached array, then a cached
        /// joined string split on ";", and otherwise runs one member search with the canonical
        /// names and keeps the map's keys. An empty result is not cached, so each read repeats the
        /// search.
        /// </summary>
        public string[] ImmediateUserGroupsHNs
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if ((domino_ImmediateParentGroupsHNs == null) || (domino_ImmediateParentGroupsHNs.Length == 0))
                    {
                        if (!string.IsNullOrEmpty(domino_ImmediateParentGroupsHNsDelimitedString))
                        {
                            // Splitting restores the array from the joined form; a name containing
                            // ";" would be split in two.
                            domino_ImmediateParentGroupsHNs = domino_ImmediateParentGroupsHNsDelimitedString.Split(';');
                        }
                        else
                        {
                            Dictionary<string, string[]> groupHNCNDict = GetHNsOfUsersImmediateParentGroups(domino_CanonicalNameArray);
                            if ((groupHNCNDict != null) && (groupHNCNDict.Count > 0))
                            {
                                // Only the group display names are kept; their canonical names
                                // from the map are discarded.
                                domino_ImmediateParentGroupsHNs = groupHNCNDict.Keys.ToArray();
                            }
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::ImmediateUserGroupsHNs", "UserHN:[{0}] not authenticated to fetch immediate parent groups", domino_HierarchicalName);
                }

                return domino_ImmediateParentGroupsHNs;
            }
        }

        /// <summary>
        /// Joins the immediate groups with ";", for example ["G1","G2"] gives "G1;G2". It reuses
        /// the cached array when present and otherwise reads ImmediateUserGroupsHNs, which may
        /// search; with no groups, it returns an empty string.
        /// </summary>
        public string ImmediateUserGroupsHNsDelimitedString
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if (string.IsNullOrEmpty(domino_ImmediateParentGroupsHNsDelimitedString))
                    {
                        if ((domino_ImmediateParentGroupsHNs != null) && (domino_ImmediateParentGroupsHNs.Length > 0))
                        {
                            domino_ImmediateParentGroupsHNsDelimitedString = string.Join(";", domino_ImmediateParentGroupsHNs);
                        }
                        else
                        {
                            var parentGroupArr = ImmediateUserGroupsHNs;
                            if ((parentGroupArr != null) && (parentGroupArr.Length > 0))
                            {
                                domino_ImmediateParentGroupsHNsDelimitedString = string.Join(";", parentGroupArr);
                            }
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::ImmediateUserGroupsHNsDelimitedString", "UserHN:[{0}] not authenticated to fetch immediate parent groups", domino_HierarchicalName);
                }

                return domino_ImmediateParentGroupsHNsDelimitedString;
            }
        }

        /// <summary>
        /// Quotes each immediate group, for example ["G1","G2"] gives "G1";"G2" with the quote
        /// marks included. It has its own cache, separate from the plain joined string.
        /// </summary>
        public string ImmediateUserGroupsHNsDelimitedStringExactPhrase
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if (string.IsNullOrEmpty(domino_ImmediateParentGroupsHNsDelimitedStringExactPhrase))
                    {
                        if ((domino_ImmediateParentGroupsHNs != null) && (domino_ImmediateParentGroupsHNs.Length > 0))
                        {
                            // Joining with quote-semicolon-quote and then wrapping the result in
                            // quotes puts a pair of quotes around every name.
                            domino_ImmediateParentGroupsHNsDelimitedStringExactPhrase = string.Join("\";\"", domino_ImmediateParentGroupsHNs);
                            domino_ImmediateParentGroupsHNsDelimitedStringExactPhrase = string.Format("\"{0}\"", domino_ImmediateParentGroupsHNsDelimitedStringExactPhrase);
                        }
                        else
                        {
                            var parentGroupArr = ImmediateUserGroupsHNs;
                            if ((parentGroupArr != null) && (parentGroupArr.Length > 0))
                            {
                                domino_ImmediateParentGroupsHNsDelimitedStringExactPhrase = string.Join("\";\"", parentGroupArr);
                                domino_ImmediateParentGroupsHNsDelimitedStringExactPhrase = string.Format("\"{0}\"", domino_ImmediateParentGroupsHNsDelimitedStringExactPhrase);
                            }
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::ImmediateUserGroupsHNsDelimitedStringExactPhrase", "UserHN:[{0}] not authenticated to fetch immediate parent groups", domino_HierarchicalName);
                }

                return domino_ImmediateParentGroupsHNsDelimitedStringExactPhrase;
            }
        }

        /// <summary>
        /// Lazily resolves the transitive parent groups through GetHNsOfUsersAllParentGroups, which
        /// costs one search per distinct group reached. Null or empty results are not cached, so a
        /// read repeats the walk.
        /// </summary>
        public string[] AllUserGroupsHNs
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if ((domino_AllParentGroupsHNs == null) || (domino_AllParentGroupsHNs.Length == 0))
                    {
                        if (!string.IsNullOrEmpty(domino_AllParentGroupsHNsDelimitedString))
                        {
                            domino_AllParentGroupsHNs = domino_AllParentGroupsHNsDelimitedString.Split(';');
                        }
                        else
                        {
                            domino_AllParentGroupsHNs = GetHNsOfUsersAllParentGroups(domino_HierarchicalName);
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllUserGroupsHNs", "UserHN:[{0}] not authenticated to fetch all parent groups", domino_HierarchicalName);
                }

                return domino_AllParentGroupsHNs;
            }
        }

        /// <summary>
        /// Joins all parent groups with ";", reusing the cached array and otherwise reading
        /// AllUserGroupsHNs; with no groups, it returns an empty string.
        /// </summary>
        public string AllUserGroupsHNsDelimitedString
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if (string.IsNullOrEmpty(domino_AllParentGroupsHNsDelimitedString))
                    {
                        if ( (domino_AllParentGroupsHNs!=null) && (domino_AllParentGroupsHNs.Length>0) )
                        {
                            domino_AllParentGroupsHNsDelimitedString = string.Join(";", domino_AllParentGroupsHNs);
                        }
                        else
                        {
                            var parentGroupArr = AllUserGroupsHNs;
                            if ((parentGroupArr != null) && (parentGroupArr.Length > 0))
                            {
                                domino_AllParentGroupsHNsDelimitedString = string.Join(";", parentGroupArr);
                            }
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllUserGroupsHNsDelimitedString", "UserHN:[{0}] not authenticated to fetch all parent groups", domino_HierarchicalName);
                }

                return domino_AllParentGroupsHNsDelimitedString;
            }
        }

        /// <summary>
        /// Quoted form of all parent groups, built the same way as the immediate exact-phrase
        /// string and cached separately.
        /// </summary>
        public string AllUserGroupsHNsDelimitedStringExactPhrase
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if (string.IsNullOrEmpty(domino_AllParentGroupsHNsDelimitedStringExactPhrase))
                    {
                        if ((domino_AllParentGroupsHNs != null) && (domino_AllParentGroupsHNs.Length > 0))
                        {
                            domino_AllParentGroupsHNsDelimitedStringExactPhrase = string.Join("\";\"", domino_AllParentGroupsHNs);
                            domino_AllParentGroupsHNsDelimitedStringExactPhrase = string.Format("\"{0}\"", domino_AllParentGroupsHNsDelimitedStringExactPhrase);
                        }
                        else
                        {
                            var allParentGroupArr = AllUserGroupsHNs;

                            if ((allParentGroupArr != null) && (allParentGroupArr.Length > 0))
                            {
                                domino_AllParentGroupsHNsDelimitedStringExactPhrase = string.Join("\";\"", allParentGroupArr);
                                domino_AllParentGroupsHNsDelimitedStringExactPhrase = string.Format("\"{0}\"", domino_AllParentGroupsHNsDelimitedStringExactPhrase);
                            }
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllUserGroupsHNsDelimitedStringExactPhrase", "UserHN:[{0}] not authenticated to fetch immediate parent groups", domino_HierarchicalName);
                }

                return domino_AllParentGroupsHNsDelimitedStringExactPhrase;
            }
        }

        /// <summary>
        /// Treats the current name as a group. One GetImmediateMembersofGroups search fills both
        /// this array and the member user CNs. When the search finds only users, the group array
        /// stays empty, so the next read searches again. Search exceptions are not caught here.
        /// </summary>
        public string[] ImmediateMemberGroupsOfGroupHNs
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if ((domino_ImmediateMemberGroupsOfGroupHNs == null) || (domino_ImmediateMemberGroupsOfGroupHNs.Length == 0))
                    {
                        if (!string.IsNullOrEmpty(domino_ImmediateMemberGroupsOfGroupHNsDelimitedString))
                        {
                            domino_ImmediateMemberGroupsOfGroupHNs = domino_ImmediateMemberGroupsOfGroupHNsDelimitedString.Split(';');
                        }
                        else
                        {
                            GetImmediateMembersofGroups(domino_HierarchicalName, out string[] memberUsersCN, out string[] memberGroupsHN);
                            if ((memberGroupsHN != null) && (memberGroupsHN.Length > 0))
                            {
                                // Stores a copy of the member group names as the cached array.
                                domino_ImmediateMemberGroupsOfGroupHNs = memberGroupsHN.ToArray();
                            }

                            if ((memberUsersCN != null) && (memberUsersCN.Length > 0))
                            {
                                // Side effect read by ImmediateMemberUsersOfGroupHNs, which has no
                                // search of its own for member values.
                                domino_ImmediateMemberUsersOfGroupCNs = memberUsersCN;
                            }
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::ImmediateMemberGroupsOfGroupHNs", "UserHN:[{0}] not authenticated to fetch immediate member groups", domino_HierarchicalName);
                }

                return domino_ImmediateMemberGroupsOfGroupHNs;
            }
        }

        /// <summary>
        /// Joins the immediate member groups with ";"; it returns an empty string when the group
        /// has no member groups.
        /// </summary>
        public string ImmediateMemberGroupsOfGroupHNsDelimitedString
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if (string.IsNullOrEmpty(domino_ImmediateMemberGroupsOfGroupHNsDelimitedString))
                    {
                        var memberGroupHNs = ImmediateMemberGroupsOfGroupHNs;

                        if ((memberGroupHNs != null) && (memberGroupHNs.Length > 0))
                        {
                            domino_ImmediateMemberGroupsOfGroupHNsDelimitedString = string.Join(";", memberGroupHNs);
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::ImmediateMemberGroupsOfGroupHNsDelimitedString", "UserHN:[{0}] not authenticated to fetch immediate member groups", domino_HierarchicalName);
                }

                return domino_ImmediateMemberGroupsOfGroupHNsDelimitedString;
            }
        }

        /// <summary>
        /// Resolves the group's immediate member users to display names. It first makes sure the
        /// raw member values are loaded, then runs one GetUserHNFromCN search, and it returns null
        /// when there are no members or no person matches.
        /// </summary>
        public string[] ImmediateMemberUsersOfGroupHNs
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if ((domino_ImmediateMemberUsersOfGroupHNs == null) || (domino_ImmediateMemberUsersOfGroupHNs.Length == 0))
                    {
                        if ((domino_ImmediateMemberUsersOfGroupCNs == null) || (domino_ImmediateMemberUsersOfGroupCNs.Length == 0))
                        {
                            // The discard read runs the getter only for its side effect of filling
                            // domino_ImmediateMemberUsersOfGroupCNs.
                            _ = ImmediateMemberGroupsOfGroupHNs;
                        }

                        // Null CNs make GetUserHNFromCN return null without searching, so the
                        // result stays null and is retried on the next read.
                        domino_ImmediateMemberUsersOfGroupHNs = GetUserHNFromCN(domino_ImmediateMemberUsersOfGroupCNs);
                    } 
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::ImmediateMemberUsersOfGroupHNs", "UserHN:[{0}] not authenticated to fetch immediate member users", domino_HierarchicalName);
                }

                return domino_ImmediateMemberUsersOfGroupHNs;
            }
        }

        /// <summary>
        /// Joins the immediate member users' display names with ";", or returns an empty string
        /// when none resolve.
        /// </summary>
        public string ImmediateMemberUsersOfGroupHNsDelimitedString
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if (string.IsNullOrEmpty(domino_ImmediateMemberUsersOfGroupHNsDelimitedString))
                    {
                        var memberUserHNs = ImmediateMemberUsersOfGroupHNs;

                        if ((memberUserHNs != null) && (memberUserHNs.Length > 0))
                        {
                            domino_ImmediateMemberUsersOfGroupHNsDelimitedString = string.Join(";", memberUserHNs);
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::ImmediateMemberUsersOfGroupHNsDelimitedString", "UserHN:[{0}] not authenticated to fetch immediate member users", domino_HierarchicalName);
                }

                return domino_ImmediateMemberUsersOfGroupHNsDelimitedString;
            }
        }
        /// <summary>
        /// Runs the GetAllMembersofGroups walk once, storing the nested groups and, as a side
        /// effect, the raw member values of every user found. Exceptions from any search in the
        /// walk reach the caller.
        /// </summary>
        public string[] AllMemberGroupsOfGroupHNs
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if ((domino_AllMemberGroupsOfGroupHNs == null) || (domino_AllMemberGroupsOfGroupHNs.Length == 0))
                    {
                        if (!string.IsNullOrEmpty(domino_AllMemberGroupsOfGroupHNsDelimitedString))
                        {
                            domino_AllMemberGroupsOfGroupHNs = domino_AllMemberGroupsOfGroupHNsDelimitedString.Split(';');
                        }
                        else
                        {
                            GetAllMembersofGroups(domino_HierarchicalName, out string[] memberUsersCNs, out string[] memberGroupsHNs);

                            if ((memberGroupsHNs != null) && (memberGroupsHNs.Length > 0))
                            {
                                domino_AllMemberGroupsOfGroupHNs = memberGroupsHNs;
                            }

                            if ((memberUsersCNs != null) && (memberUsersCNs.Length > 0))
                            {
                                domino_AllMemberUsersOfGroupCNs = memberUsersCNs;
                            }
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllMemberGroupsOfGroupHNs", "UserHN:[{0}] not authenticated to fetch all member groups", domino_HierarchicalName);
                }

                return domino_AllMemberGroupsOfGroupHNs;
            }
        }
        public string AllMemberGroupsOfGroupHNsDelimitedString
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if (string.IsNullOrEmpty(domino_AllMemberGroupsOfGroupHNsDelimitedString))
                    {
                        // Reading the array property may run the whole walk; its names are then
                        // joined with ";".
                        var memberGroupHNs = AllMemberGroupsOfGroupHNs;

                        if ((memberGroupHNs != null) && (memberGroupHNs.Length > 0))
                        {
                            domino_AllMemberGroupsOfGroupHNsDelimitedString = string.Join(";", memberGroupHNs);
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllMemberGroupsOfGroupHNsDelimitedString", "UserHN:[{0}] not authenticated to fetch all member groups", domino_HierarchicalName);
                }

                return domino_AllMemberGroupsOfGroupHNsDelimitedString;
            }
        }

        /// <summary>
        /// Loads the raw member values through AllMemberGroupsOfGroupHNs when none are cached, then
        /// resolves them all to display names with one search.
        /// </summary>
        public string[] AllMemberUsersOfGroupHNs
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if ((domino_AllMemberUsersOfGroupHNs == null) || (domino_AllMemberUsersOfGroupHNs.Length == 0))
                    {
                        if ((domino_AllMemberUsersOfGroupCNs == null) || (domino_AllMemberUsersOfGroupCNs.Length == 0))
                        {
                            // Discard read for the side effect. If the group array was already
                            // cached, the getter returns without searching, and the CN field keeps
                            // whatever the earlier walk stored.
                            _ = AllMemberGroupsOfGroupHNs;
                        }

                        domino_AllMemberUsersOfGroupHNs = GetUserHNFromCN(domino_AllMemberUsersOfGroupCNs);
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllMemberUsersOfGroupHNs", "UserHN:[{0}] not authenticated to fetch all member users", domino_HierarchicalName);
                }

                return domino_AllMemberUsersOfGroupHNs;
            }
        }

        /// <summary>
        /// Joins all member users' display names with ";"; it returns an empty string when none
        /// resolve.
        /// </summary>
        public string AllMemberUsersOfGroupHNsDelimitedString
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if (string.IsNullOrEmpty(domino_AllMemberUsersOfGroupHNsDelimitedString))
                    {
                        var memberUserHNs = AllMemberUsersOfGroupHNs;

                        if ((memberUserHNs != null) && (memberUserHNs.Length > 0))
                        {
                            domino_AllMemberUsersOfGroupHNsDelimitedString = string.Join(";", memberUserHNs);
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllMemberUsersOfGroupHNsDelimitedString", "UserHN:[{0}] not authenticated to fetch all member users", domino_HierarchicalName);
                }

                return domino_AllMemberUsersOfGroupHNsDelimitedString;
            }
        }
        /// <summary>
        /// Rebuilt on every read, with no cache of its own, as quoted names joined by ";", for
        /// example "Ann";"Bo"; the underlying array is still cached.
        /// </summary>
        public string AllMemberUsersOfGroupHNsExactPhraseDelimitedString
        {
            get
            {
                string returnDelimitedString = string.Empty;
                if (domino_isAuthenticated)
                {
                    var memberUserHNs = AllMemberUsersOfGroupHNs;

                    if ((memberUserHNs != null) && (memberUserHNs.Length > 0))
                    {
                        returnDelimitedString = string.Format("\"{0}\"", string.Join("\";\"", memberUserHNs));
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllMemberUsersOfGroupHNsExactPhraseDelimitedString", "UserHN:[{0}] not authenticated to fetch all member users", domino_HierarchicalName);
                }

                return returnDelimitedString;
            }
        }
        /// <summary>
        /// Returns the raw member values gathered by the walk, in distinguished-name form; it runs
        /// the walk only when none are cached and may return null.
        /// </summary>
        public string[] AllMemberUsersOfGroupCNs
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if ((domino_AllMemberUsersOfGroupCNs == null) || (domino_AllMemberUsersOfGroupCNs.Length == 0))
                    {
                        _ = AllMemberGroupsOfGroupHNs;
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllMemberUsersOfGroupCNs", "UserHN:[{0}] not authenticated to fetch all member users CNs", domino_HierarchicalName);
                }

                return domino_AllMemberUsersOfGroupCNs;
            }
        }

        /// <summary>
        /// Joins the raw member values with ";"; because these values contain commas, ";" is the
        /// only separator between entries.
        /// </summary>
        public string AllMemberUsersOfGroupCNsDelimitedString
        {
            get
            {
                if (domino_isAuthenticated)
                {
                    if (string.IsNullOrEmpty(domino_AllMemberUsersOfGroupCNsDelimitedString))
                    {
                        var memberUserCNs = AllMemberUsersOfGroupCNs;

                        if ((memberUserCNs != null) && (memberUserCNs.Length > 0))
                        {
                            domino_AllMemberUsersOfGroupCNsDelimitedString = string.Join(";", memberUserCNs);
                        }
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllMemberUsersOfGroupCNsDelimitedString", "UserHN:[{0}] not authenticated to fetch all member users CNs", domino_HierarchicalName);
                }

                return domino_AllMemberUsersOfGroupCNsDelimitedString;
            }
        }

        /// <summary>
        /// Quoted form of the raw member values, rebuilt on each read; it is an empty string when
        /// unauthenticated or when there are no users.
        /// </summary>
        public string AllMemberUsersOfGroupCNsExactPhraseDelimitedString
        {
            get
            {
                string returnDelimitedString = string.Empty;

                if (domino_isAuthenticated)
                {
                    var memberUserCNs = AllMemberUsersOfGroupCNs;

                    if ((memberUserCNs != null) && (memberUserCNs.Length > 0))
                    {
                        returnDelimitedString = string.Format("\"{0}\"", string.Join("\";\"", memberUserCNs));
                    }
                }
                else
                {
                    debug.Error("DominoDirAuthenticator::AllMemberUsersOfGroupCNsExactPhraseDelimitedString", "UserHN:[{0}] not authenticated to fetch all member users CNs", domino_HierarchicalName);
                }

                return returnDelimitedString;
            }
        }

        #endregion public properties and functions

        #region private functions and utils

        /// <summary>
        /// Builds one composite clause from many values; for example, field "member" with ["a","b"]
        /// and '|' gives "(|(member=a)(member=b))", and one value gives "(|(member=a))". With null
        /// or empty values, it returns an empty string, and callers then skip the search.
        /// </summary>
        private static string BuildSearchFilter(string field, string[] values, char op)
        {
            var initiatorFilter = string.Empty;

            if ((values != null) && (values.Length > 0))
            {
                IEnumerable<string> filter = values.Select(x=> string.Format("({0}={1})", field, EscapeFilterValue(x)));
                initiatorFilter= string.Format("({0}{1})", op, string.Join("",filter));
            }

            return initiatorFilter;
        }

        /// <summary>
        /// Escapes the LDAP filter special characters as a backslash and two hex digits, for
        /// example "R&amp;D (east)" becomes "R&amp;D \28east\29". Null or empty input is returned
        /// unchanged, and other characters pass through.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var escaped = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(ch); break;
                }
            }

            return escaped.ToString();
        }

        /// <summary>
        /// Reads only the first value of a property: a string is returned as it is, a byte array is
        /// decoded as UTF-8, and any other type is logged and yields an empty string. A missing or
        /// empty collection also yields an empty string.
        /// </summary>
        private string GetStringValueFromResultPropValueCollection(ResultPropertyValueCollection resultPropValColl, string callingFunc, string property)
        {
            string returnValue = string.Empty;
            if ((resultPropValColl != null) && (resultPropValColl.Count > 0))
            {
                if (resultPropValColl[0].GetType() == typeof(string))
                {
                    returnValue = resultPropValColl[0] as string;
                }
                else if (resultPropValColl[0].GetType() == typeof(byte[]))
                {
                    returnValue = Encoding.UTF8.GetString(resultPropValColl[0] as byte[]);
                }
                else
                {
                    debug.Error(callingFunc, "Unable to parse [{0}] unexpected datatype:[{1}]", property, resultPropValColl[0].GetType().ToString());
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Multi-valued counterpart: the type of the first value picks the branch, and every value
        /// is copied into a typed array. It returns null when the collection is missing or empty,
        /// or when the type is neither string nor byte array.
        /// </summary>
        private string[] GetStringArrayFromResultPropValueCollection(ResultPropertyValueCollection resultPropValColl, string callingFunc, string property)
        {
            string[] returnValue = null;
            if ((resultPropValColl != null) && (resultPropValColl.Count > 0))
            {
                if (resultPropValColl[0].GetType() == typeof(string))
                {
                    returnValue = new string[resultPropValColl.Count];
                    // CopyTo fills the new array in collection order, so the canonical or member
                    // names keep the directory's order.
                    resultPropValColl.CopyTo(returnValue, 0);
                }
                else if (resultPropValColl[0].GetType() == typeof(byte[]))
                {
                    byte[][] tempArr = new byte[resultPropValColl.Count][];
                    resultPropValColl.CopyTo(tempArr, 0);

                    // Each raw byte value is decoded as UTF-8 separately, giving one string per
                    // directory value.
                    returnValue = tempArr.Select(x => Encoding.UTF8.GetString(x)).ToArray();
                }
                else
                {
                    debug.Error(callingFunc, "Unable to parse [{0}] unexpected datatype:[{1}]", property, resultPropValColl[0].GetType().ToString());
                }
            }

            return returnValue;
        }

        #endregion private functions and utils
    }
}
