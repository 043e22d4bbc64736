/*
 * Declares the string tags and values used to build DM2ContentIndexing search requests and to read
 * their responses, plus enums and int or bit-flag constants for sort options, restore kinds,
 * restore flags, search job options and provider types. Nothing here runs: every member is a
 * compile-time constant or an enum value, so callers embed these literals and pick up a change
 * only when rebuilt. QueryXMLTags holds the request element and attribute names, QueryXMLValues
 * the text values such as sort keys, query types and intra-operator codes, and ResultXMLTags the
 * response element names. Enums whose first member has no explicit value give it 0, which is also
 * their default.
 */
using System;

namespace DM2WebLib
{
    /// <summary>
    /// Only constant tag names are held and there is no instance data, so the struct is never worth
    /// constructing. Each string is the literal tag text; changing one changes the text every
    /// caller uses, and because these are const fields the new text only reaches assemblies rebuilt
    /// against it.
    /// </summary>
    public struct QueryXMLTags
    {
        /// <summary>
        /// PUSHERRORREQUEST, PAGEREQUEST and NAVIGATIONREQUEST further down are other request names
        /// with the same DM2ContentIndexing_ prefix.
        /// </summary>
        public const string DM2SEARCH = "DM2ContentIndexing_SearchRequest";
        public const string COMMON_FIELDS = "cFieldsAllUsers";
        public const string COMMON_FIELDS_ADMIN = "cFieldsAdminComp";
        public const string QUERY_SOURCE = "querySource";
        // Search primary/secondary flag
        public const string SEARCH_PRIMARY_SECONDARY = "searchPrimarySecondary";
        // Size of the file filter
        public const string SIZEINKB_FILTER = "SizeinKB";
        // url path filter
        public const string URL_PATH = "FolderPath";
        // App types
        public const string SEARCHAPPTYPES = "searchAppTypes";
        // sort node
        public const string SORTBY = "sortBy";
        // Direction of the sort
        public const string SORTDIRECTION = "sortDirection";
        // BucketFilter node
        public const string FILTER = "filter";
        // Node for hidden fields (UserSIDs)
        public const string HIDDEN_FIELDS_NODE = "HiddenFields";
        // UserSIDs
        public const string USER_SIDS = "UserSIDs";
        // Client node 
        public const string CLIENT = "client";
        // iDa node
        public const string IDA         = "iDAs";
        // PageSize node
        public const string PAGE_SIZE = "pageSize";
        /// <summary>
        /// A size range is sent as two separate tags, a lower and an upper bound, apart from the
        /// SIZEINKB_FILTER tag above.
        /// </summary>
        public const string SIZERANGE_MIN = "sizeRangeMin";
        public const string SIZERANGE_MAX = "sizeRangeMax";
        // Tags for user subscription
        public const string USERNAME    = "userName";
        public const string QUERYTYPE = "queryType";
        // File application type
        public const string FILE_APPTYPE = "file";
        /// <summary>
        /// File and email app types each have archived and backed-up variants with their own
        /// strings, so filesArchived and filesBackedup are separate values beside the generic file.
        /// </summary>
        public const string FILESARCHIVED_APPTYPE = "filesArchived";
        public const string FILESBACKEDUP_APPTYPE = "filesBackedup";
        public const string EMAILARCHIVED = "eMailArchived";
        public const string EMAILBACKEDUP = "eMailBackedup";
        public const string EMAILJOURNALED = "eMailJournaled";      /* Not in Ent ++ */
        // Opsware application types
        public const string LOTUS_APPTYPE = "lotus";
        /// <summary>
        /// SharePoint follows the same pattern: a generic value plus distinct archived and
        /// backed-up strings.
        /// </summary>
        public const string SHAREPOINT_APPTYPE = "sharepoint";
        public const string SPARCHIVED_APPTYPE = "sharepointArchived";
        public const string SPBACKEDUP_APPTYPE = "sharepointBackedup";
        // Value of filter or any nodes that have value versus other type in filter xml
        public const string VAL = "val";
        // Id of the filter or any node, that has id attribute versus other type in filter xml (for GUIDs)
        public const string ID = "id";
        public const string FOLDERPATH = "folderPath";
        public const string FILENAME = "fileName";
        /// <summary>
        /// Date filters come in From/To pairs for each timestamp kind (receive, modified, created,
        /// accessed), each pair giving the two ends of one range.
        /// </summary>
        public const string RECEIVEFROMDATE = "receiveFromDate";
        public const string RECEIVETODATE = "receiveToDate";
        public const string FILES = "files";
        public const string MODIFIEDFROMDATE = "modifiedFromDate";
        public const string MODIFIEDTODATE = "modifiedToDate";
        public const string CREATEDFROMDATE   = "createdFromDate";
        public const string CREATEDTODATE     = "createdToDate";
        public const string ACCESSEDFROMDATE  = "accessedFromDate";
        public const string ACCESSEDTODATE    = "accessedToDate";
        public const string APPTYPESPECIFIC = "appTypeSpecific"; // New request attribute. Not to be mistaken with an xml element of same name in search response
        public const string PUSHERRORREQUEST = "DM2ContentIndexing_PushErrorRequest";
        public const string SEARCHERRORS = "searchErrors";
        public const string SAMPLINGINCREMENT = "samplingIncrement";
        public const string ISRAWQUERY = "isRawQuery";

        public const string SEARCHSPECIFIEDUSERS = "searchSpecifiedUsers";
        public const string ADSERVICEUSERNAME = "adServiceUserName";
        public const string ADSERVICEUSERPWD = "adServicePassword";
        /// <summary>
        /// The secure-LDAP setting has the general text flags rather than an LDAP-specific name.
        /// </summary>
        public const string USESECURELDAP = "flags";            
        //Search From, browse time, Last XXXX days filter
        public const string BROWSEFROMTIME = "browseFromTime";
        public const string BROWSETOTIME = "browseToTime";

        public const string APPTYPESADMIN = "appTypes";        
        public const string SUBCLIENT = "subclient";
        // Intra-Operator for user subscription
        public const string SEARCHCLIENT = "searchClient";
        /// <summary>
        /// The *IntraOper tags name, per field (subject, to, from, cc, bcc, folder path, file
        /// name), the intra-operator setting whose values are the INTRAOPERATOR_* strings in
        /// QueryXMLValues.
        /// </summary>
        public const string SEARCHCLIENTS = "searchClients";
        public const string SUBJECTINTRAOPERATOR = "subjectIntraOper";
        public const string TOINTRAOPERATOR = "toIntraOper";
        public const string FROMINTRAOPERATOR = "fromIntraOper";
        public const string CCINTRAOPERATOR = "ccIntraOper";
        public const string BCCINTRAOPERATOR = "bccIntraOper";
        public const string FOLDERPATHINTRAOPERATOR = "folderPathIntraOper";
        public const string FILENAMEINTRAOPERATOR = "fileNameIntraOper";

        public const string OPTIONS = "options";

        // ADMIN TAGS
        public const string BUCKETNAME = "bucketName";
        public const string DELETEBUCKETNAMES = "deleteBucketNames";
        public const string PAGEREQUEST = "DM2ContentIndexing_PageRequest";
        public const string DELETEBUCKET = "deleteBucket";
        public const string NAVIGATIONREQUEST = "DM2ContentIndexing_NavigationRequest";
        public const string ADCREDENTIALLIST = "adCredentialList";
        public const string OWNERLIST = "ownerList";
        public const string OWNERGROUPLIST = "ownerGroupList";
        public const string FILEACCESSLIST = "fileAccessList";
        public const string FILEACCESSGROUPLIST = "fileAccessGroupList";
        public const string ADSERVERNAME = "adServerName";
        public const string OWNERLISTINTRAOPERATOR  = "ownerListIntraOperator";
        public const string OWNERGROUPLISTINTRAOPERATOR = "ownerGroupListIntraOperator";
        public const string OWNERGROUPBREAKDOWN = "ownerGroupBreakDown";
        public const string SEARCHEMAILOWNERS = "searchEmailOwners";
        public const string SEARCHFILEOWNERS = "searchFileOwners";
        public const string FILEACCESSINTRAOPERATOR = "fileAccessIntraOperator";
        public const string FILEACCESSGROUPINTRAOPERATOR = "fileAccessGroupIntraOperator";
        public const string FILEACCESSGROUPBREAKDOWN = "fileAccessGroupBreakdown";
        public const string EMAILSMTPADDRESSES = "smptpAddresses";
        public const string EMAILSMTPADDRINTRAOPERATOR = "smtpAddressesIntraOper";
        public const string RECIPIENT = "recipient";
        public const string RECIPIENTLISTINTRAOPERATOR = "recipientListIntraOper";
        public const string SEARCHJOBID = "searchJobId";
        public const string SEARCHJOBOPTION = "searchJobOption";
        public const string PREVIOUSQUERY = "previousQuery";
        public const string SEARCHWITHINRESULTS = "searchWithinResults";
        public const string ATTACHMENTNAMEINTRAOPERATOR = "attachmentNameIntraOper";
        public const string QUERYLANGUAGE = "language";
        public const string DOCUMENTSEARCH = "documentsearch";
        public const string DOCUMENT      = "document";
        /// <summary>
        /// AFILEID, AFILEOFFSET and COMMCELLNO reuse constant names found in
        /// ResultIndexProfileFields and ResultXMLTags but carry different text (aFID here, afid and
        /// aFileId there), so the struct has to be chosen by where the tag is used, not by constant
        /// name.
        /// </summary>
        public const string AFILEID       = "aFID";
        public const string AFILEOFFSET   = "afOff";
        public const string COMMCELLNO    = "cCellNo";
        
    }  // DM2Search.cs expects the tag values to be in this order

    /// <summary>
    /// Text values placed in request tags; all are strings except the dcflags bits, which are ulong
    /// so they can be combined bitwise.
    /// </summary>
    public struct QueryXMLValues
    {
        /// <summary>
        /// The three SEARCHDATAON_* strings equal the member names of SearchDataResidingOn, so an
        /// enum value's ToString() gives the matching string.
        /// </summary>
        public const string SEARCHDATAON_ONLINE = "online";
        public const string SEARCHDATAON_OFFLINE = "offline";
        public const string SEARCHDATAON_BOTH = "both";
        /// <summary>
        /// Most SORTBY_* strings equal a SortFields member name (modifiedTime, client, jobId and so
        /// on); path and fileType have no same-named member, and the enum's url member has no
        /// string here.
        /// </summary>
        public const string SORTBY_MTM = "modifiedTime";
        public const string SORTBY_RELEVANCE  = "relevance";
        public const string SORTBY_SIZE       = "size";
        public const string SORTBY_PATH       = "path";
        public const string SORTBY_FTYPE      = "fileType";
        /// <summary>
        /// Direction travels as the text 0 for ascending and 1 for descending; SortDirection
        /// numbers its members the other way round (descending = 0), so converting between them
        /// needs an explicit mapping, not a cast of the enum to int.
        /// </summary>
        public const string SORT_ASCENDING = "0";
        public const string SORT_DESCENDING = "1";
        public const string SORTBY_CLIENT = "client";
        public const string SORTBY_FROM = "from";
        public const string SORTBY_TO = "to";
        public const string SORTBY_MAILBOX = "mailBox";
        public const string SORTBY_MIMETYPE = "mimeType";
        public const string SORTBY_JOBID = "jobId";        
        public const string SORTBY_JID = "jId";
        public const string SORTBY_CIJID = "cijId";
        public const string SORTBY_APPTYPE = "appType";
        public const string SORTBY_APPID = "appId";
        public const string SORTBY_SUBJECT = "subject";
              
        /// <summary>
        /// The QUERYTYPE_* values go with the QUERYTYPE tag; only these three modes are defined.
        /// </summary>
        public const string QUERYTYPE_EXACTPHRASE = "EXACT_PHRASE";
        public const string QUERYTYPE_ANY = "ANY";
        public const string QUERYTYPE_ALL = "ALL";

        /// <summary>
        /// Only these two query source strings are defined.
        /// </summary>
        public const string QUERYSOURCE_GALAXY = "galaxy";
        public const string QUERYSOURCE_WEB    = "web";
        // Intra-Operator search values
        public const string INTRAOPERATOR_CONTAINSALL = "0";        
        /// <summary>
        /// The intra-operator codes are the digits 0 to 3 as strings, so does-not-contain is the
        /// text 2, not an integer.
        /// </summary>
        public const string INTRAOPERATOR_CONTAINSANY = "1";
        public const string INTRAOPERATOR_DOESNOTCONTAIN = "2";
        public const string INTRAOPERATOR_EXACTPHRASE    = "3";
        // Bitwise flag values for dcflags node in new search request 
        public const ulong EXCLUDE_TEASERS       = 0x0000000000000002;
        /// <summary>
        /// The dcflags bits, EXCLUDE_TEASERS included, are powers of two, so several combine with
        /// bitwise OR and are tested with AND; for example EXCLUDE_TEASERS | SHOW_DUPLICATES is 0x2
        /// | 0x10 = 0x12, and 0x12 &amp; EXCLUDE_NAVIGATORS is 0, so that bit is not set. Bits 0x1
        /// and 0x8 have no name here.
        /// </summary>
        public const ulong EXCLUDE_NAVIGATORS    = 0x0000000000000004;
        public const ulong SHOW_DUPLICATES       = 0x0000000000000010;
        public const ulong SHOW_DISTINCT_TUPLE1  = 0x0000000000000020;
        public const ulong EXCLUDE_WELLKNOWN_SIDS1 = 0x0000000000000040;
        public const ulong DISABLE_RESULTS_BATCHING = 0x0000000000000080;
       
    }

    /// <summary>
    /// Member order fixes the underlying values, relevance = 0 through subject = 14, so inserting a
    /// member in the middle renumbers every later one and changes any stored or cast value.
    /// </summary>
    public enum SortFields
    {
        relevance,
        size,
        // When search is done in legacy mode (with PathNavigatorAndSizeTeaser)
        // then it is support to sort by path
        url,
        modifiedTime,
        client,   
        from,
        to,
        mailBox,
        mimeType,
        jobId,
        jId,
        cijId,
        appType,
        appId,
        subject
    };
     
    /// <summary>
    /// With no explicit values, descending is 0 and so is the default of an unassigned
    /// SortDirection.
    /// </summary>
    public enum SortDirection
    { descending, ascending };


    /// <summary>
    /// Restore kinds are plain int constants numbered 0 to 18 without gaps rather than an enum, so
    /// any int can be passed; MAX_VALUE gives the upper end for a check such as 0 &lt;= value &lt;=
    /// MAX_VALUE.
    /// </summary>
    public struct RestoreType
    {
        public const int NORMAL = 0;
        public const int PST = 1;
        public const int ZIP = 2;
        public const int NSF = 3;
        public const int RESTORE_TO_INBOX = 4;
        public const int LEGALHOLD = 5;
        public const int MULTI_FILE_DOWNLOAD = 6;
        public const int WEBCONSOLE_ZIP_DOWNLOAD = 7;
        public const int LIVE_BROWSE_DOWNLOAD = 8;
        public const int LIVE_BROWSE_SINGLE_DOWNLOAD = 9;
        public const int SHARING = 10;
        public const int VM_DOWNLOAD = 11;
        public const int VM_DOWNLOAD_SINGLE_DOWNLOAD = 12;    // VMs
        public const int RESTORE_TO_WEBSERVER_WITH_ACLS = 13;
        public const int PST_TO_CUSTOM_LOCATION = 14;
        public const int SHAREPOINT_DATA_TO_CUSTOM_LOCATION = 15;
        public const int RESTORE_EMAIL_TO_XML = 16;
        public const int PDF = 17;
        public const int IMAP_TO_CI_XML = 18;

        /// <summary>
        /// MAX_VALUE aliases the last constant (18); a kind added after IMAP_TO_CI_XML must be
        /// reflected here or MAX_VALUE stops being the largest value.
        /// </summary>
        public const int MAX_VALUE = IMAP_TO_CI_XML;
    };

    /// <summary>
    /// Restore flags, each lUse as a bit
    /// </summary>
    /// 
    [Flags]
    public enum RestoreFlags
    {
        /// <summary>
        /// Each flag is a distinct single bit from 0x1 to 0x1000, thirteen in all, so any set
        /// combines without overlap; for example IS_RESTORE_BY_JOB | GET_CLIENTS_BY_APPTYPE = 0x1 |
        /// 0x8 = 0x9. There is no zero member, so an empty combination has no name.
        /// </summary>
        IS_RESTORE_BY_JOB = 0x00000001,
        IS_FULL_SYSTEM_IDA_RESTORE = 0x00000002,
        REMOVE_CLIENTS_61_AND_BELOW = 0x00000004,
        GET_CLIENTS_BY_APPTYPE = 0x00000008,
        IS_DUPLICATE_DB_RESTORE = 0x00000010,
        GET_CLIENTS_FOR_CDR_COPYBACK = 0x00000020,
        GET_CLIENTS_FOR_WBA_RESTORE = 0x00000040,
        GET_CLIENTS_FOR_VSA_RESTORE = 0x00000080,
        GET_LNDB_PROXY_CLIENTS_FOR_UNIX = 0x00000100,
        GET_CLIENTS_INCLUDE_CLONE = 0x00000200,
        GET_CLIENTS_FOR_VSA_RESTORE_FBR = 0x00000400,
        INCLUDE_RESTORE_ONLY_CLIENTS = 0x00000800,
        GET_CLIENTS_ABOVE_CLIENT_EXCHANGE_VERSION = 0x00001000,
    };


    /// <summary>
    /// Contains the XML tags for the search results set.
    /// </summary>
    public struct ResultXMLTags
    {
        // Root node
        public const string RESULTSET = "DM2ContentIndexing_SearchResponse";        
        // The status of the search
        public const string PROCESSING_INFO = "proccessingInfo";
        // The indexed search result items
        public const string TOTAL_HITS = "totalHits";
        /// <summary>
        /// DOCSRETRIEVED shares its text, pageSize, with QueryXMLTags.PAGE_SIZE, so the same
        /// element name appears in both request and response.
        /// </summary>
        public const string SAMPLING_HITS = "sampledHits";
        public const string TOTAL_SEARCHTIMESECS = "timeTakenSeconds";
        public const string DOCSRETRIEVED = "pageSize";
        public const string RESULTITEMS = "resultItems";
        public const string RESULTITEM = "resultItem";
        // Document or file location
        public const string FILEPATH = "filePath";
        /// <summary>
        /// FILENAME and FOLDERPATH have the same text as the QueryXMLTags constants of those names.
        /// </summary>
        public const string FILENAME = "fileName";
        public const string FOLDERPATH = "folderPath";
        public const string APPTYPE = "appType";
        public const string COMMCELLNO = "commcellNo";
        public const string CLIENTID = "clientId";
        // Error generated during content processing. This may be access denied,
        // media not mounted etc
        public const string PUSHERROR = "pushError";
        /// <summary>
        /// These are long forms of the short field names in ResultIndexProfileFields; for example
        /// SIZEINKB is sizeKB here and szkb there, so each side must use its own struct.
        /// </summary>
        public const string SIZEINKB = "sizeKB";
        public const string MODIFIEDTIME = "modifiedTime";
        public const string BACKUPTIME = "backupTime";
        public const string AFILEID = "aFileId";
        public const string AFILEOFFSET = "aFileOffset";
        public const string AFILELENGTH = "aFileLength";        
        public const string DYNTEASER = "dynTeaser";
        // Files/emails only
        public const string MAILBOX = "mailBox";
        public const string RECIEVETIME = "recieveTime";
        // Any links contained in the file/email
        public const string LINKS = "links";
        public const string LINKOWNERS = "linkOwners";
        // Email only
        public const string ATTACHEDTO = "attachedTo";
        // Email only - contains a list of attachmentNames.
        public const string ATTACHMENTS = "attachments";        
        // ACL details
        public const string SECURITY = "security";     
        // File/email originator
        public const string FILEOWNER = "fileOwner";
        public const string RANK = "rank";
        public const string APPSPECIFIC    = "appSpecific"; 
        /// <summary>
        /// These three build the XML Schema instance declaration: the xmlns:xsi namespace attribute
        /// and an xsi:noNamespaceSchemaLocation attribute whose value is the schema file name in
        /// XMLXSDLOCATION.
        /// </summary>
        public const string XML_NS_TAG = "xmlns:xsi";
        public const string XMLXSDLOCATION = "DM2ContentIndexing_SearchResponseType.xsd";
        public const string XSI_ATTRIBUTE  = "xsi:noNamespaceSchemaLocation";

        //Nodes specific to NavigationResults
        public const string NAV_NAVIGATOR = "navigator";
        /// <summary>
        /// Names for the navigation result parts: navigator display name and units, bucket, bucket
        /// name, entry count and applied buckets.
        /// </summary>
        public const string NAV_NAVIGATORDISPLAYNAME = "navDisplayName";
        public const string NAV_DISPLAYUNITS = "displayUnits";
        public const string NAV_BUCKET = "bucket";
        public const string NAV_BUCKET_NAME = "bucketName";
        public const string NAV_NUMBEROFENTRIES = "numberOfEntries";
        public const string APPLIED_BUCKETS = "appliedBuckets";

        public const string MIME_TYPE = "MIMEType";
        public const string CIJOBID = "ciJobId";
        public const string APPID = "appId";
        public const string MESSAGEFLAGS = "messageFlags";
        /// <summary>
        /// CONTENTID's text is documentId, which differs from ResultIndexProfileFields.CONTENTID
        /// (contentid).
        /// </summary>
        public const string CONTENTID    = "documentId";
        public const string TAGUSERS     = "tagUsers";
        public const string VIEWSOURCEURL     = "viewsourceurl";
        public const string HTMLSOURCE       = "htmlsource";
        public const string IS_PROTECTED = "isProtected";
    }   // End struct ResultsSetXML

    // The search is either done on CI online, or CI offline or both or legacy.
    public enum SearchDataResidingOn
    {
        /// <summary>
        /// Member names equal the SEARCHDATAON_* strings; both is 0 and therefore the default.
        /// </summary>
        both,
        online,
        offline
    }

    public enum UserType
    {
        /// <summary>
        /// notSet is 0, the default, so an unassigned UserType reads as notSet rather than any real
        /// role.
        /// </summary>
        notSet,
        endUser,
        administrator,
        complianceUser
    }

    // Constants for searching IMAP/MAPI index for Exchange 2010-specific data.
    public struct VirtualExchangeConstants
    {
        /// <summary>
        /// The two cloud flags are single bits and can be combined, for example 0x0002 | 0x0004 =
        /// 0x6 sets both.
        /// </summary>
        public const string CV_ROLE_EXCHANGE_INDEX = "Exchange Index";
        public const int CV_CLOUD_FLAG_JOURNALINDEX = 0x0002;
        public const int CV_CLOUD_FLAG_MAILBOXINDEX = 0x0004;
    }

    /// <summary>
    /// Constants for search provider sub type is derived from Core\CommonEntities\DataEntities\Index.h. 
    /// </summary>
    public enum SearchProviderSubType
    {        
        /// <summary>
        /// Only CI has an explicit value; MAILBOX_INDEX and JOURNAL_INDEX follow as 1 and 2, so
        /// their order carries meaning.
        /// </summary>
        CI = 0,         // Enum SC_TYPE_CI_Index
        MAILBOX_INDEX,
        JOURNAL_INDEX
    };

    public enum SearchJobOptionType
    {
        /// <summary>
        /// Valid options run 1 to 15 in five groups of three (ONLINE_CI, OFFLINE_CI, CI, BACKUP_CI,
        /// BACKUP), each in the order ALL, SUCCESS, ERROR; so (value - 1) / 3 gives the group and
        /// (value - 1) % 3 the outcome, e.g. BACKUP_CI_SUCCESS = 11 gives group 3 and outcome 1,
        /// SUCCESS. CI_TYPE_INVALID = 0 is the default.
        /// </summary>
        CI_TYPE_INVALID = 0,
        ONLINE_CI_ALL = 1,
        ONLINE_CI_SUCCESS = 2,
        ONLINE_CI_ERROR = 3,        
        OFFLINE_CI_ALL = 4,
        OFFLINE_CI_SUCCESS = 5,
        OFFLINE_CI_ERROR = 6,   
        CI_ALL = 7,
        CI_SUCCESS = 8,
        CI_ERROR = 9,
        BACKUP_CI_ALL = 10,
        BACKUP_CI_SUCCESS = 11,
        BACKUP_CI_ERROR = 12,
        BACKUP_ALL = 13,
        BACKUP_SUCCESS = 14,
        BACKUP_ERROR = 15,
    };

    /// <summary>
    /// Contains constants which holds the xml tags for RsOLR response. 
    /// </summary>
    public struct RSOLRInputFields
    {
        /// <summary>
        /// Field names for the remote Solr request; fl and rows are the standard Solr parameter
        /// names for the returned field list and the row count.
        /// </summary>
        public const string REMOTE_SOLRS = "remoteSolrs";
        public const string METADATA = "metadata";
        public const string ROWS = "rows";
        public const string FL = "fl";
        public const string RETURN_RESULT = "returnResult";
        public const string COMMIT = "commit";
        public const string WITH_CONTENT = "withcontent";
        public const string ALL_FIELDS = "allFields";
        public const string DEDUPLICATE_FIELDS = "ddfl";
        public const string EXCLUDE = "qp.exclude";
    }

    /// <summary>
    /// Explicit values 0 to 4 keep each member's number stable if members are reordered; DontCare =
    /// 0 is the default.
    /// </summary>
    public enum SAMLFeature
    {
        DontCare = 0,
        CvAccounts = 1,
        LinkedPelvevelId = 2,
        CredentialUpdate = 3,
        CredentialUpdatePull = 4
    }
}
