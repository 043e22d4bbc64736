using System;
using System.Collections;
using System.Collections.Generic;

namespace DM2WebLib.Query_XML_Classes
{
    /// <summary>
    /// Helper Class to store the credentials required to query the WSM server specified
    /// Used in the CommonFieldsAdminComp class
    /// </summary>
    public class Credentials
    {
        //The fields that require information
        internal string _adServiceUserName;
        /// <summary>
        /// The password is held as a plain string and is reachable through the public
        /// ADServicePassword property.
        /// </summary>
        internal string _adServicePassword;
        internal string _adServerName;
        internal bool _useSecureLDAP;

        /// <summary>
        /// The only constructor provided
        /// </summary>
        /// <param name="username">Servcie user name</param>
        /// <param name="password">Corresponding password</param>
        /// <param name="adServerName">The full name of Domain controller machine with NETBIOS domain name</param>
        /// <param name="buseSecureLDAP">Should we enforce secure LDAP query to the AD</param>
        internal Credentials(string username, string password, string adServerName, bool buseSecureLDAP)
        {
            // The user name is stored as given; InsertDomainCredentials(user, password, server,
            // secure) strips the domain prefix before calling this, so the stored name is "User"
            // rather than "Domain\User".
            _adServiceUserName = username;
            _adServicePassword = password;
            _adServerName = adServerName;
            _useSecureLDAP = buseSecureLDAP;
        }

        /// <summary>
        /// OPTIONAL
        /// Service user should be a domain user name i.e. "Domain\User"
        /// </summary>
        public string ADServiceUserName
        {
            get
            {
                return _adServiceUserName;
            }
            set
            {
                _adServiceUserName = value;
            }
        }

        /// <summary>
        /// OPTIONAL
        /// Password corresponding to the Service user given above
        /// </summary>
        public string ADServicePassword
        {
            get
            {
                return _adServicePassword;
            }
            set
            {
                _adServicePassword = value;
            }
        }

        /// <summary>
        /// OPTIONAL
        /// Domain controller IP address to use while querying this Domain user
        /// If an empty string "" is passed the controller server will search 
        /// for the controller machine by itself using DNS search for the Domain specified within the User name 
        /// (The XML response retireved from the IDM Server would contain the IP address of the DC it actually used)
        /// </summary>
        public string ADServerName
        {
            get
            {
                return _adServerName;
            }
            set
            {
                _adServerName = value;
            }
        }

        /// <summary>
        /// OPTIONAL
        /// Boolean value to instruct the server to use LDAP over SSL
        /// </summary>
        public bool UseSecureLDAP
        {
            get
            {
                return _useSecureLDAP;
            }
            set
            {
                _useSecureLDAP = value;
            }
        }
    }

    /// <summary>
    /// CommonFieldsAdminComp fastXML Query class
    /// </summary>
    public class CommonFieldsAdminComp : dmQueryBase
    {
        //Member variables
        private DateTime _browseFromTime;
        private DateTime _browseToTime;
        /// <summary>
        /// Keys are always lower-cased domain names, so lookups must lower-case the domain too, or
        /// they will miss an entry.
        /// </summary>
        private Dictionary<string, Credentials> _domainCredentialList;
        private List<string /* owner */> _ownerList;
        private IntraFieldRelationOperator _ownerListIntraOperator; //does a file/email have one or any of the owners?
        private List<string /*groupOwner*/> _ownerGroupList;
        private IntraFieldRelationOperator _ownerGroupListIntraOperator; //does a file/email need to be part of all, any of the groups?
        private bool _ownerGroupBreakdown;
        private bool _searchFileOwners;
        private bool _searchEmailOwners;

        #region properties
        /// <summary>
        /// Start of the time range to browse
        /// </summary>
        public DateTime BrowseFromTime
        {
            get { return _browseFromTime; }
            set { _browseFromTime = value; }
        }

        /// <summary>
        /// End of the time range to browse
        /// </summary>
        public DateTime BrowseToTime
        {
            get { return _browseToTime; }
            set { _browseToTime = value; }
        }

        /// <summary>
        /// List of Owners that need to be used in the search (filter) request
        /// The individual files/email should be owned by all/any of the owners in this list while being part of all/any of the groups in the GroupOwner List
        /// </summary>
        public List<string> OwnerList
        {
            get { return _ownerList; }
            set { _ownerList = value; }
        }

        /// <summary>
        /// Does the file need to be owned by all/any of the owners in this list?
        /// </summary>
        public IntraFieldRelationOperator OwnerListIntraOperator
        {
            get { return _ownerListIntraOperator; }
            set { _ownerListIntraOperator = value; }
        }

        /// <summary>
        /// List of Groups that own the individual items we want to filter on
        /// </summary>
        public List<string> OwnerGroupList
        {
            get { return _ownerGroupList; }
            set { _ownerGroupList = value; }
        }

        /// <summary>
        /// Does the file need to be part of all/any of the Groups in the list?
        /// </summary>
        public IntraFieldRelationOperator OwnerGroupListIntraOperator
        {
            get { return _ownerGroupListIntraOperator; }
            set { _ownerGroupListIntraOperator = value; }
        }

        /// <summary>
        /// boolean value as to whether we need to breakdown the Groups and list them separately or not?
        /// </summary>
        public bool OwnerGroupBreakdown
        {
            get { return _ownerGroupBreakdown; }
            set { _ownerGroupBreakdown = value; }
        }

        /// <summary>
        /// boolean value as to whether we need to list File Owners or not?
        /// </summary>
        public bool SearchFileOwners
        {
            get { return _searchFileOwners; }
            set { _searchFileOwners = value; }
        }

        /// <summary>
        /// boolean value as to whether we need to list Email Owners or not?
        /// </summary>
        public bool SearchEmailOwners
        {
            get { return _searchEmailOwners; }
            set { _searchEmailOwners = value; }
        }

        /// <summary>
        /// list of domain credentials stored in a dictionary with the domain name as the key
        /// </summary>
        public Dictionary<string, Credentials> CredentialMap
        {
            get { return this._domainCredentialList; }
        }
        #endregion
        #region constructdestroy
        /// <summary>
        /// The only constructor provided
        /// </summary>
        public CommonFieldsAdminComp()
        {
            // DateTime.MinValue marks a browse bound that has not been set, for both ends of the
            // range.
            _browseFromTime = DateTime.MinValue;
            _browseToTime = DateTime.MinValue;
            // The collections are created here, so they start out empty rather than null.
            // OwnerList and OwnerGroupList can still be set to null through their setters.
            _domainCredentialList = new Dictionary<string, Credentials>();
            _ownerList = new List<string>();
            _ownerGroupList = new List<string>();
            _ownerGroupBreakdown = false;
            _searchEmailOwners = false;
            _searchFileOwners = false;
        }
        #endregion
        #region helpers
        /// <summary>
        /// Case-insensitive, de-duplicating append: "Tag" is rejected if "tag" is already present.
        /// Null entries already in the list are skipped during the comparison. The return value
        /// tells whether the item was added.
        /// </summary>
        private bool Insert(ref ArrayList itemList, string item)
        {
            bool itemFound = false;
            foreach (string tmpTagStr in itemList)
            {
                if (tmpTagStr != null)
                {
                    itemFound = tmpTagStr.Equals(item, StringComparison.InvariantCultureIgnoreCase);
                    if (itemFound == true)
                    {
                        break;
                    }
                }
            }
            if (itemFound == true)
            {
                return false; //item found, don't insert - we don't want to create the situation of inserting same item more than once
            }
            else //item is going to be inserted
            {
                itemList.Add(item);
                return true; //item inserted for sure
            }
        }

        /// <summary>
        /// Inserts a new (or overrides the old) entry with the domain name 
        /// key and the credentials specified in the paramters
        /// </summary>
        /// <param name="adServiceUserName">user name with a fully qualified Domain name (eg "Domain\User" )</param>
        /// <param name="adServicePassword">corresponding password</param>
        /// <param name="adServerName">Domain controller that can be used to query users from this domain. Can be an empty string ("")</param>
        /// <param name="useSecureLDAP">enforce secure LDAP query?</param>
        public void InsertDomainCredentials(string adServiceUserName, string adServicePassword, string adServerName, bool useSecureLDAP)
        {
            // Only the first backslash splits the name. "Dom\svc\x" gives domain "Dom" and user
            // "svc\x". An empty domain is accepted when the name starts with a backslash. A null
            // user name throws NullReferenceException before any check is made.
            int slashIndex = adServiceUserName.IndexOf(@"\");
            if (slashIndex >= 0)
            {
                string domainName = adServiceUserName.Substring(0, slashIndex);
                string userName = adServiceUserName.Substring(slashIndex + 1);
                // The indexer replaces any earlier entry for the same domain. Because the key is
                // lower-cased first, "DOM" and "dom" land in the same slot.
                _domainCredentialList[domainName.ToLower()] = new Credentials(userName, adServicePassword, adServerName, useSecureLDAP);
            }
            else
            {
                // A name with no backslash has no domain to key on, so it is rejected instead of
                // stored.
                throw new ApplicationException(string.Format("Wrong service user name passed in, {0}", adServiceUserName));
            }
        }

        /// <summary>
        /// Inserts a new (or overrides the old) entry with the domain name 
        /// key and the credentials specified in the paramters
        /// </summary>
        /// <param name="domainName">Name of the domain for which the user name and password are credentials</param>
        /// <param name="adServiceUserName">user name with a fully qualified Domain name (eg "Domain\User" )</param>
        /// <param name="adServicePassword">corresponding password</param>
        /// <param name="adServerName">Domain controller that can be used to query users from this domain. Can be an empty string ("")</param>
        /// <param name="useSecureLDAP">enforce secure LDAP query?</param>
        public void InsertDomainCredentials(string domainName, string adServiceUserName, string adServicePassword, 
                                            string adServerName, bool useSecureLDAP)
        {
            // The user name is stored exactly as passed, with no prefix stripping. The same domain
            // key is shared with the other overload, so whichever call comes last wins. A null
            // domainName throws on ToLower.
            _domainCredentialList[domainName.ToLower()] = new Credentials(adServiceUserName, adServicePassword, adServerName, useSecureLDAP);
        }
        #endregion
        #region MustImplementInChildClasses
        /// <summary>
        /// Override this method in the child class that is allowed to insert into 
        /// a query structure of type dmQueryBase
        /// </summary>
        /// <param name="queryStructure"></param>
        /// <param name="modifyRequest"></param>
        /// <returns></returns>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            //to support a query like "Return all ??? OwnedBy userA " it is necessary to support SearchClients node
            //to support a query like "Return all ??? containedin groupA" it is necessary to support SearchClients node
            if (queryStructure.GetType().ToString() == typeof(SearchClients).ToString())
            {
                // Types are compared by their full-name strings, so subclasses of SearchClients
                // are not accepted.
                return ValidationReturnTypes.acceptable;
            }
            return ValidationReturnTypes.error;
        }

        /// <summary>
        /// NEED TO IMPLEMENT FOR EACH QUERYTYPE
        /// Create an xmlbuilder derived from dmQueryBaseXMLBuilder
        /// Allocate it with new in this method
        /// </summary>
        /// <param name="xmlbuilder"></param>
        /// <returns></returns>
        protected override bool CreateQueryBuilder(out IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new CFieldsAdminCompXMLBuilder();
            // The null check is always true after a new expression, so this method only ever
            // returns true.
            if (xmlbuilder != null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// NEED TO IMPLEMENT FOR EACH QUERYTYPE
        /// Create an XML parser that can read the XML passed in
        /// </summary>
        /// <param name="xmlParser"></param>
        /// <returns></returns>
        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new CFieldsAdminCompXMLParser();
            if (xmlParser != null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Verify all data before attempting to build the XML
        /// </summary>
        /// <returns></returns>
        protected override bool ValidatePrivateData()
        {
            //Return true if all data in place otherwise return false
            return true;
        }
        /// <summary>
        /// This method indicates to the framework if we can have multiple children of a particular type this node.
        /// If multiple nodes of this type are permitted then implement this method to return "true" for that node type otherwise "false"
        /// </summary>
        /// <param name="nodeTypeString">type of sub child that needs processing</param>
        /// <returns></returns>
        protected override bool IsMultipleSubNodeType(string nodeTypeString)
        {
            // At most one child of each type is allowed under this node.
            return false;
        }
        /// <summary>
        /// Indicates if the node passed is optional or mandatory
        /// </summary>
        /// <param name="nodeType"></param>
        /// <returns></returns>
        internal override bool IsOptionalSubNode(System.Type nodeType)
        {
            // SearchClients may be absent. Every other child type is reported as mandatory.
            if (nodeType.ToString() == typeof(SearchClients).ToString())
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
