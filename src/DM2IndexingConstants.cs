using System;
using System.Runtime.InteropServices;

namespace DM2WebLib
{
    public enum FastRequestSource { none, galaxy, web }

    /// <summary>
    /// Both strings are passed in both directions as BSTRs, so the callee may replace the request
    /// XML and the error text.
    /// </summary>
    public delegate int HandleXMLReqDelegate([In] UInt32 userId, [In] UInt32 localeId,
        [In] UInt32 messageType, [In][Out, MarshalAs(UnmanagedType.BStr)] ref string strXML,
        [In][Out, MarshalAs(UnmanagedType.BStr)] ref String strError);

    public delegate String HandleXMLReqInterface(String function, String reqXml, UInt32 messageType, ref CVGuiMsg.GenericResp errorResponse, String xmlFeatures = "");

    /// <summary>
    /// Various error messages.
    /// </summary>
    public struct ExceptionStrings
    {
        public const String STRUCTURAL_MUST_OVERRIDE_EXCEPTION = "Base Class implementation used";
        public const String STRUCTURAL_INVALID_ADD_REQUEST = "Cannot add structure:{0} to structure:{1}";
        public const String STRUCTURAL_INCORRECT_PRIVATE_DATA = "This node {0} cannot be added to the parent {1}, as its private data validation failed";
        public const String STRUCTURAL_ADD_UNIQUE_NODE_ALREADY_PRESENT = "The parent node {0} already has the node {1}, and only one instance of this node {2} can be present in the parent";
        public const String STRUCTURAL_MODIFY_UNIQUE_NODE_ABSENT = "The parent node {0} does not contain child {1}, so modify request of {2} failed";
        public const String LDAP_ROOT_OBJECT_NULL = "Root search object not initiated, please authenticate using proper user name, password and domain name";
        public const String BIND_DEFAULT_NAMING_CONTEXT_ERROR = "Unable to bind to domain {0} using userName {1}";

        public const String MARSHALING_ERROR = "Error marshaling data; Win32 Error ({0})";

        public const String ADSERVERNAME_NOT_SET = "Active Directory Server is not specified, Please set the server name";

        /// <summary>
        /// This format uses {1} and has no {0}, so String.Format needs at least two arguments or it
        /// throws.
        /// </summary>
        public const String INVALIDXMLPAGEREQUEST = "Invalid page request {1}";
        public const String INVALIDXMLNAVIGATIONREQUEST = "Invalid xml navigation request {0}";
        /// <summary>
        /// Same as above: {1} requires two format arguments.
        /// </summary>
        public const String INVALIDXMLPUSHERRORREQUEST = "Invalid push error request {1}";
        public const String UNKNOWNERROR = "Unknown error condition";
        public const String PUSHERRORQUERYERROR = "Unknown Error during push error query";
        public const String XMLBUILDERROR = "Error while building result xml";
        public const String INVALIDFUNCTIONARGUMENT = "Invalid argument [{0}]";
        public const String COULDNOTFINDGROUPDNFROMGROUPSID = "Could not retrieve group object for Object Sid [{0}]";
        public const string WRONG_RESULT_INDEX = "Please provide a valid search index; Index[{0}] is invalid";
        public const string GENERAL_SEARCH_EXCEPTION = "Failed to perform searching. Please check log file for more details.";
    };

    /// <summary>
    /// A set of parameters that is passed via Search/Browse extended option bool. 
    /// In the string, index for any option is a full lof bitmask used in that option. NOT TO BE CONFUSED WITH BITPOSITIONS ON THE MASK.
    /// In the string, pay attention to bits which are turned on rather than index.
    /// While reading from bitmask, pay attention to bit-position of the mask rather than index.
    /// Example, a string "100a" contains index 4 with a value 10 hex, which means only bit 5 is turned on, where bit positions start at 0. 
    /// </summary>
    public struct ExtendedOptionConstants
    {
        /// <summary>
        /// Each character is one hex digit of a bitmask and is read by its bit position, as
        /// described above. Preserve the string length exactly when editing.
        /// </summary>
        public const string EXTENDED_OPTIONS = "0000000000000000000000000000000000000010010000000000";// From DM2BrowseExtendedOptions.  Setting 1 << (MC_CVDM2_UseUNIXStyleSeparatorsInPath-1)
        public const string COMPLIANCE_SEARCH_EXTENDED_OPTIONS = "0000000000000000000000000000000000000010010000100000";// From DM2BrowseExtendedOptions //COMPLIANCE_SEARCH //1 <<(DM_EAL_MAX_EXTENDED_OPTIONS_WORDS - 1 - DM_EAL_EXTENDED_OPTIONS_COMPLIANCE_SEARCH)
        public const string REGULAR_SEARCH_EXT_OPTIONS_WITH_ZIP = "0000000000000000000000000000000000000010010100000000";// From DM2BrowseExtendedOptions //Setting 1 << (MC_CVDM2_UnZipFilesThatAreCompressed - 1)
        public const string COMPLIANCE_SEARCH_EXT_OPTIONS_WITH_ZIP = "0000000000000000000000000000000000000010010100100000";// From DM2BrowseExtendedOptions //Setting eMC_CVDM2_UnZipFilesThatAreCompressed and also 1 <<(DM_EAL_MAX_EXTENDED_OPTIONS_WORDS - 1 - DM_EAL_EXTENDED_OPTIONS_COMPLIANCE_SEARCH)
        public const string ER_EX_LGL_HLD_RUN = "0000000000000000000000000000000000000010010000110000";	// Value sent from Galaxy/ContentPreview for exchange extended legal hold run through. Not from mayflower OPs
        public const string ER_EX_LGL_HLD_SKIP_RESTORE = "0000000000000000000000000000000000000010010000101000"; // Skip restoring extended legal hold // inital value = extended_options plus setting bit 4 to 1. Note retriveval metadata value = 0
        /// <summary>
        /// Unlike the others, this value does not include the base EXTENDED_OPTIONS bits.
        /// </summary>
        public const string ER_EX_LGL_HLD_IDX_FREE_RESTORE = "0000000000000000000000000000000000000000000000000001";	// inital value = 0 plus setting bit 64 to 1. regular retrieval value = extended_options
    }

    /// <summary>
    /// This enumeration specifies the app types. Refer to struct.h file in StructuralGanttNG folder of SVN path DM2_Releases_Mainline_Focus
    /// Once changed, please also change NWebLib side.
    /// </summary>
    public enum AppTypeBitMap
    {
        /// <summary>
        /// These are powers of two, so app types can be combined with bitwise OR.
        /// </summary>
        None = 0,

        FileAppType = 1 << 0,// 1, this is 1
        EmailAppType = 1 << 1,// 2, this is 2
        LotusNotesAppType = 1 << 2,// 4, this is LOTUSNOTES value
    };
    public enum DCServerType
    {
        None = 0,

        WebServer,
        Akamai,
        NetworkFileServer,
        EdgeDriveContentStore
    };

    /// <summary>
    /// HV Call Mode
    /// </summary>
    public enum CALLMODE
    {
        WEBMODE = 1,
        SERVICEMODE
    }

    /// <summary>
    /// The values are persisted or exchanged numerically. Keep the gap between the 0–5 store types
    /// and the 1001+ data-source types.
    /// </summary>
    public enum IndexingClientType
    {
        INVALID_TYPE = -1,
        DEFAULT_EDGE_DRIVE = 0,
        EDGE_CONTENT_STORE = 1,
        OUTLOOK_ADDIN_STORE = 2,
        RECORDS_MANAGER = 3,
        NFS_OBJECT_STORE = 4,
        MIGRATION_STORE = 5,
        FILE_SYSTEM = 1001,
        EXCHANGE_ONEPASS = 1002,
        ONE_DRIVE = 1003,
        SHAREPOINT = 1004,
        VIRTUAL_MACHINE = 1005,
        EMAIL_DATASOURCE = 1006,
        CLOUD_PAAS = 1007,
        AZURE_AD = 1008,
        DYNAMIC_365 = 1009,
        TEAMS = 1010,
    };

    /// <summary>
    /// Domain Connections bitmask
    /// </summary>
    public enum DCAttribute
    {
        /// <summary>
        /// These are bit flags and can be combined. For example, AdminSaved | OpenAccess = 0x012.
        /// </summary>
        None = 0x000,
        SystemSaved = 0x001,
        AdminSaved = 0x002,
        SoftDeleted = 0x004,
        EdgeUserSaved = 0x008,
        OpenAccess = 0x010,
        FreeDownload = 0x020
    }

    public enum DCSecuredEntity
    {
        None = 0,
        CommCellGroup,
        ExternalGroup,
        CommCellUser,
        ExternalUser,
    }

    /// <summary>
    /// Provided protected values for the JA synch constants
    /// </summary>
    public struct EMailConstants
    {
        public const Int32 PR_IMPORTANCE_LOW = 0;
        public const Int32 PR_IMPORTANCE_NORMAL = 1;
        public const Int32 PR_IMPORTANCE_HIGH = 2;
    };

    /// <summary>
    /// Provides some common global values.
    /// </summary>
    public struct CommonXMLValues
    {
        public const String TRUEINTVALUE = "1";
        public const String FALSEINTVALUE = "0";
        public const String XML_NS = "http://www.w3.org/2001/XMLSchema-instance";
        public const String PUSHERRORPREFIX = "C3V3F3A3I3L3D3D3O3C";
    }

    /// <summary>
    /// Provides some common tags used in the StructNG xml.
    /// </summary>
    public struct CommonXMLTags
    {
        public const String QUERY_ID = "searchRequestId";
        public const String FROM_RESULT_OFFSET = "fromResultOffset";
        public const String KEYWORDS = "keyWords";
        public const String SEARCHHINT = "searchHint";
        public const String SUBJECT = "subject";
        public const String TO = "to";
        public const String FROM = "from";
        public const String CC = "cc";
        public const String BCC = "bcc";
        public const String EMAIL = "eMail";
        public const String XMLTAG = "xml";
        public const String JOBID = "jobId";
        public const String NAVIGATIONBRANCHID = "navigationBranchId";
        public const String SMTPTO = "smtpto";
        public const String SMTPFROM = "smtpfrom";
        public const String SMTPCC = "smtpcc";
        public const String SMTPBCC = "smtpbcc";
        public const String ATTACHMENTNAME = "attachmentName";
        public const String TAG = "tag"; /* Represents a tag ("favorite"/"keep"/"delete") */
        public const String TAGS = "tags"; /* Represents a tag mask */
        public const String INTRAOPERATOR = "intraoperator"; // new operator in Browse
        public const String TAG_SEPARATOR = ";";
        public const String TAG_USER_SEPARATOR = "/";
        public const String USERID = "userId";
        public const String TAGID = "id";
    }

    /// <summary>
    /// Some culture related constants
    /// </summary>
    public struct CultureConstants
    {
        public const string US_CULTURE = "en-US";
    }

    public struct IRestParamName
    {
        public const string SEARCH_KEYWORD = "SEARCH_KEYWORD";
        public const string COMMCELL_ID = "COMMCELL_ID";
        public const string SUBCLIENT_ID = "SUBCLIENT_ID";
        public const string MODIFIED_TIME = "MODIFIED_TIME";
        public const string ITEM_PATH = "ITEM_PATH";
        public const string COMMCELL_NUMBER = "COMMCELL_NUMBER";
        public const string ITEM_SIZE = "ITEM_SIZE";
        public const string CLIENT_ID = "CLIENT_ID";
        public const string GET_FULL_IMAGE = "GET_FULL_IMAGE";
    }

    public struct PackageUserFlag
    {
        public const int VisibleTo = 0x01;
        public const int NotVisibleTo = 0x02;
        public const int EarlyPreviewUsers = 0x04;
        public const int NotificatonUsers = 0x08;
    };

    /// <summary>
    /// Galaxy Specific Constants
    /// </summary>
    public struct GalaxyConstants
    {
        public const int EMAIL_APPTYPE = 51;
        public const string LEGALHOLD_XML_FILENAME = "LegalHoldItems";
        public const string ENABLE_DRIVE_PERMISSIONS_FEATURE = "ENABLE_DRIVE_PERMISSIONS_FEATURE";
        public const string PUBLIC_SHARE_LOGIN_NAME = "_+_PublicSharingUser_";
    };

    public enum ProcessExitCode
    {
        Success = 0,
        Warning = 1,
        Failed = 2
    }

    /// <summary>
    /// Query language codes
    /// </summary>
    public struct QueryLanguage
    {
        public const string ENGLISH = "en";
        public const string FRENCH = "fr";
        public const string SPANISH = "es";
        public const string SIMPLIFIEDCHINESE = "zh-simplified";
        public const string TRADITIONALCHINESE = "zh-traditional";
    }

    /// <summary>
    /// All is ShowClouds | ShowEngines (0x01 | 0x02 = 0x03). None is 0 implicitly.
    /// </summary>
    [Flags]
    public enum ExchangeServerDisplayMode
    {
        None,
        ShowClouds = 0x01,
        ShowEngines = 0x02,
        All = 0x03
    };

    public enum QueryType
    {
        Any,
        Exact_Phrase,
        All
    }

    public enum ACTIVATE_APP
    {
        UNDEFINED,
        FSO_APP,
        SDG_APP
    };

    public enum CacheCustomEntity
    {
        UserPreference = 0
    }

    public enum DownloadAction
    {
        None = 0,
        Download_Only = 1,
        Download_And_Install = 2
    }

    public enum DownloadStatus
    {
        Downloaded = 0,
        NotDownloaded =1,
        DownloadInProgress = 2,
        DownloadByUIInProgress = 3,
        DownloadPartial = 4,
        DownloadFailed = 5,
        DownloadFileMissing = 6
    }

    internal enum EOMLogPathType
    {
        LogFiles,
        IndexDirectory,
        Customized
    }

    /// <summary>
    /// These are the keys in a dictionary of EAPPEmailConfigPolicyAssoc
    /// </summary>
    public enum EAPPEmailConfigPolicyAssoc
    {
        mailBoxType,
        clientId,
        subClientId,
        modified,
        userGuid,
        exchangeVersion,
        /// <summary>
        /// Member names serve as dictionary keys, so renaming one changes the key text.
        /// </summary>
        smtpAdrress,
        displayName,
        aliasName
    }

    

    /// <summary>
    /// Based on Commcell ID and ClientID, we achieve client level continuity. Default is SimClientOS, but could be any client OS
    /// </summary>
    public enum ESimOperatingSystem
    {
        Type=0
    }

    /// <summary>
    /// These are the keys in a dictionary for isWindows/OSType
    /// </summary>
    public enum EAppClient
    {
        simOperatingSystemId,
        isWindows
    }

    /// <summary>
    /// This is used to get @jobId
    /// </summary>
    public enum EJMMisc
    {
        jobId
    }

    /// <summary>
    /// This dictates what type of request being processed at Job Manager
    /// </summary>
    public enum PackageId
    {
        /// <summary>
        /// These numeric IDs identify packages to the Job Manager and must not be renumbered.
        /// </summary>
        WEB_SERVER_PKG = 252,
        INDEX_GATEWAY_PKG = 263,
        WEB_SERVER_UNIX_PKG = 1174,
        INDEX_GATEWAY_UNIX_PKG = 1156
    }

    /// <summary>
    /// Used to decide which client type can be preffered during replica selection
    /// </summary>
    public enum NetworkClientType
    {
        None,
        Analytics,
        SearchEngine,
        WebServer,
        IndexGateway,
        CvContentPreview
    };

    public enum CvNetworkConnectionOption
    {
        /// <summary>
        /// These are bit values, so both options can be set together as 0x03.
        /// </summary>
        Direct = 0x01,
        Tunnel = 0x02,
    };

    /// <summary>
    /// Used in browse/search under attribute sortColumn
    /// Used in PreferredClientSortClause table in DB
    /// Must match with that of NWeb, DM2NetworkDevice.h. DO NOT CHANGE THE EXISTING ENUM VALUES; CHANGES WILL NEED TO BE CHANGED ACROSS OTHER COMPONENTS
    /// FREE_SPACE_ASC value was overwritten from DM2_INDEXING_CLIENTPREF_LAST_OPTION, but the impact was null as all the entries are descending in the table
    /// </summary>
    public enum DM2PreferredClientSortClause
    {
        /// <summary>
        /// The numbers are stored in the database and shared with other components. Never renumber
        /// them.
        /// </summary>
        FREE_SPACE_ASC = 0,
        FREE_SPACE_DESC = 1,
        RECENT_SHARD_CREATED_ASC = 2,
        RECENT_SHARD_CREATED_DESC = 3
    }

    /// <summary>
    /// Used in IntraField searches. Any change in operators will need parallerl change in C side aswell.
    /// </summary>
    public enum IntraFieldRelationOperator
    {
        /// <summary>
        /// The ordinal values must match the native operator list. Append new operators at the end
        /// only.
        /// </summary>
        containsAll,
        containsAny,
        doesnotContain,
        exactPhrase
    }
}
