using System;

namespace DM2WebLib
{
    /// <summary>
    /// Contains the various constants required for Restore using command lines.
    /// The user content and the DM2 content index node are created in RestoreXMLv2, ViewMailXML
    /// and WCConfigData
    /// </summary>
    public struct RestoreToMailBoxConstants
    {
        /// <summary>
        /// The start char for a mailbox
        /// </summary>
        public const string MAILBOX_FOLDER_START_CHAR = @"\MB";

        /// <summary>
        /// This is the folder under which all emails are restored
        /// This is the default location, if the user does not specify any destination location
        /// "\Recovered Items"
        /// </summary>
        public const string MAILBOX_RECOVERED_FOLDER_NAME = @"\Recovered Items";

        /// <summary>
        /// The Enter sign used to seperate the various mailboxes/folders that gets restored
        /// This is used by McClient
        /// If this value changes, please update McClient code too
        /// </summary>
        public const string MAILBOX_FOLDER_SEPERATION_CHAR = "\x12";
    };

    /// <summary>
    /// The list of flags to be used when querying clients
    /// </summary>
    public enum WorkflowCapability
    {
        /// <summary>
        /// Explicit capability codes 112 to 114 that are sent when querying clients.
        /// </summary>
        Edit = 112,
        Execute = 113,
        Delete = 114
    }

    /// <summary>
    /// Session audit states
    /// </summary>
    public struct UMSESSIONAUDITFLAGS
    {
        //we are only keep track of the audit state...
        public const int UM_SESSION_AUDIT_ACTIVE = 0;
        /// <summary>
        /// Sequential audit state codes; ACTIVE at 0 is the only one that is not an end state.
        /// </summary>
        public const int UM_SESSION_AUDIT_LOGOUT = 1;
        public const int UM_SESSION_AUDIT_KILL_SESSION = 2;
        public const int UM_SESSION_AUDIT_TIMEOUT = 3;
        public const int UM_SESSION_AUDIT_FORGOT_PWD = 4;
        public const int UM_SESSION_AUDIT_CHANGE_PWD = 5;
        public const int UM_SESSION_AUDIT_TIME_SKEW = 6;
        public const int UM_SESSION_AUDIT_REMOVED_FROM_DB = 7;
    };

    /// <summary>
    /// Used of CheckClientInstallationStatus_WithErrorCode
    /// </summary>
    public enum ValidationReturnTypes
    {
        /// <summary>
        /// ignored is 0 and is the default; the later members take 1 and 2.
        /// </summary>
        ignored = 0,
        acceptable,
        error,
    };

    /// <summary>
    /// The standard headers used in HTTP communication.
    /// </summary>
    public struct ServiceHeaderConstants
    {
        /* Microsoft.SqlServer.Replication.HttpRepl uses Microsoft.SqlServer.Replication.HttpWebRequestHelper that uses these headers explicitly, so we dont need to define all headers here */

        public const string HEADER_COOKIE = "Cookie";

        /// <summary>
        /// Header names used as literal keys; the case follows each header's own convention.
        /// </summary>
        public const string HEADER_COOKIE2 = "Cookie2";

        public const string HEADER_ACCEPT = "Accept";

        public const string HEADER_SHARE_TOKEN = "SharedTokenID";

        public const string HEADER_CONTENT_TYPE = "Content-Type";

        public const string HEADER_CONTENT_LENGTH = "Content-Length";

        // general header - intended to be sent by briefcase client when performing request using mobile or put data request
        public const string HEADER_CLIENT_LOCATION = "client-location";

        // general header - intended to be sent by clients
        public const string HEADER_AUTH_TOKEN = "Authtoken";

        // general header - intended to be sent by clients
        // value can be IMT xml or PelveVel proprietary
        // defined in JsonHelper.h
        public const string HEADER_FORMAT_OUTPUT = "FormatOutput";

        public const string HEADER_LOCALE = "locale";

        // reserved for Write operation. Used to specify file name that shall be created.
        // Effective when client upload files using HttpPost method
        public const string HEADER_FILENAME = "FileName";

        // reserved for Write operation. Used to specify file GUID that shall be created or having its chuncks appended.
        // Effective when client upload files using HttpPost method
        public const string HEADER_FILEGUID = "FileGUID";

        // reserved for Write operation. Used to specify file GUID when file is uploading to CC and
        // you dont want it to be HEADER_FILEGUID in order to avoid cloud uploader behaving the
        // same way as client. Does not work when uploading to briefcase cloud though.
        // Effective when client upload files using HttpPost method
        public const string HEADER_EXTERNAL_FILEGUID = "ExternalFileGUID";

        // reserved for Write operation. Path of the directory on DM server where the file will be created.
        // This webservice will validate that path and throw an errors if user is not authorized to write into.
        // Effective when client upload files using HttpPost method
        public const string HEADER_PARENTFOLDERPATH = "ParentFolderPath";

        // reserved for Write operation.
        // Effective when client upload files using HttpPost method
        public const string HEADER_FILESIZE = "FileSize";

        // reserved for Write operation.
        // Effective when client upload files using HttpPost method
        public const string HEADER_CHUNKSIZE = "ChunkSize";

        // reserved for Write operation.
        // Effective when client upload files using HttpPost method
        public const string HEADER_FILEMODTIME = "FileModifiedtime";

        // reserved for Write operation. Used to specify to the link service if that block is the last one of the file.
        // Effective when client upload files using HttpPost method
        public const string HEADER_FILEEOF = "FileEOF";

        // reserved for Write operation. Used to specify hash of the file when sent from the client to Link service
        // Effective when client upload files using HttpPost method
        public const string HEADER_BLOCKLEVELFILEHASH = "BlockLevelFileHash";

        // reserved for Write operation. Used to specify hash of the file when sent from the client to Link service
        // Effective when client upload files using HttpPost method
        public const string HEADER_FULLFILEHASH = "FullFileHash";

        // reserved for Write operation. Used to specify hash of the chunk when sent from the client to Link service
        // Effective when client upload files using HttpPost method
        public const string HEADER_CHUNKHASH = "ChunkHash";

        // reserved for Old share sv1 service only
        public const string HEADER_SKIPPREVIEW = "SkipPreview";

        // temporary workaround to match new client behavior - this is no longer set by client as it doesn't seem to be in use.
        public const string HEADER_AUTH_SHARE_TOKEN = "Authsharetoken";

        /// <summary>
        /// Short header names for the remote client id and client name.
        /// </summary>
        public const string HEADER_REMOTE_CS_CLIENT_ID = "_cid";

        public const string HEADER_REMOTE_CS_CLIENT_NAME = "_cn";

        /// <summary>
        /// Header names defined by the WOPI protocol, with the exact spelling that protocol
        /// expects.
        /// </summary>
        public const string HEADER_WOPI_OVERRIDE = "X-WOPI-Override";

        public const string HEADER_WOPI_RELATIVE_TARGET = "X-WOPI-RelativeTarget";

        public const string HEADER_WOPI_OVERWRITE_RELATIVE_TARGET = "X-WOPI-OverwriteRelativeTarget";

        public const string HEADER_WOPI_LOCK = "X-WOPI-Lock";

        public const string HEADER_WOPI_OLD_LOCK = "X-WOPI-OldLock";

        public const string HEADER_WOPI_TIMESTAMP = "X-WOPI-TimeStamp";

        public const string HEADER_WOPI_PROOF = "X-WOPI-Proof";

        public const string HEADER_WOPI_PROOF_OLD = "X-WOPI-ProofOld";

        public const string HEADER_WOPI_MACHINE_NAME = "X-WOPI-MachineName";

        public const string HEADER_WOPI_SUGGESTED_TARGET = "X-WOPI-SuggestedTarget";

        public const string HEADER_WOPI_VALID_RELATIVE_TARGET = "X-WOPI-ValidRelativeTarget";

        public const string HEADER_WOPI_REQUESTED_NAME = "X-WOPI-RequestedName";

        public const string HEADER_WOPI_INVALID_NAME = "X-WOPI-InvalidFileNameError";

        public const string HEADER_WOPI_SESSION_CONTEXT = "X-WOPI-SessionContext";

        public const string HEADER_WOPI_ITEM_VERSION = "X-WOPI-ItemVersion";

        /// <summary>
        /// Custom paging and sorting headers in upper case with hyphens.
        /// </summary>
        public const string HEADER_SORT_DIRECTION = "SORT-DIRECTION";

        public const string HEADER_COMMENT_NBREPLIES = "NBREPLIES";

        public const string HEADER_COMMENT_LAST_COMMENTID = "LAST-COMMENT-ID";

        public const string HEADER_PAGE_SIZE = "PAGE-SIZE";

        public const string HEADER_LAST_TIMESTAMP = "LAST-TIMESTAMP";

        public const string HEADER_BASE64ENCODED_BODY = "IsBodyBase64Encoded";

        public const string HEADER_RESET_PASSWORD_TOKEN = "Reset-Password-token";
        /// <summary>
        /// When this header is present, only active sessions are returned.
        /// </summary>
        public const string HEADER_ONLY_ACTIVE_SESSIONS = "ONLY-ACTIVE-SESSIONS"; 

        public const string HEADER_SORT_COL = "SORT-COL";

        // Used to get the user agent from the request header.
        public const string HEADER_USER_AGENT = "user-agent";
        
        // Used to get the host from the request header.
        public const string HEADER_HOST = "Host";

        //Used web servers to sending actual url requests sent from client (helpful to  "REFERER" for Web Servers)
        public const string HEADER_REFERER = "Referer";
        /// <summary>
        /// Carries the referer on to the core service, separate from the standard Referer header.
        /// </summary>
        public const string HEADER_REFERER_CORE = "RefererCore";

        // reserved for GetClients. HEADER_CLIENT_ID is set by the client with the Identifier of a client
        // that is being browsed. This header helps in setting the context during the entire browse
        // session to a single client
        public const string HEADER_CLIENT_ID = "CLIENT-ID";

        // reserved for GetClients. HEADER_SUB_CLIENT_ID is set by the client with the Identifier of a sub-client
        // that is being browsed. This header helps in setting the context during the entire browse
        // session to a single client/sub-client
        public const string HEADER_SUB_CLIENT_ID = "SUBCLIENT-ID";

        // Used to indicate that the iOS mobile app is user.
        public const string HEADER_MOBILE_APP = "MOBILE-APP";
        
        // Used to indicate in deleting folders whether to do a full delete, only dedupes
        // or recursively delete files and child folders
        public const string HEADER_MODE = "mode";
        
        // reserved for CMSearch. HEADER_COMPANY_ID is set by the client with the Identifier of a operating company
        // (learning site) that is being browsed. This header helps in setting the context during the entire browse
        // session to a single operating company
        public const string HEADER_COMPANY_ID = "companyId";
        
        // reserved for Web Server. HEADER_CONVERT_NAME_TO_ID is used to determine whether WS (Web Server)
        // should convert all the names (for example, security group names, etc) to ids.
        // There are cases where we dont have any such names, and in that case we dont need to proxy the call to WS
        // Using the header, EWS will be able to determine whether the names need
        // to be converted to ids or not.
        public const string HEADER_CONVERT_NAME_TO_ID = "LookupNames";

        // This header is used to indicate whether update cutomization key should be used or not.
        public const string HEADER_UPDATE_CUSTOMIZATION_KEY = "updateCutomizationKey";

        // This header is device/data for the operator company where the operator user belongs to.
        public const string HEADER_OPERATOR_COMPANY_ID = "operatorCompanyId";

        // This is a temporary hack for CompanyManager to skip duplicate translation from old dm json to web server json
        public const string HEADER_SKIP_OLD_JSON_CONVERTER = "SkipOldJsonConverter";

        /// <summary>
        /// SAP artifical client application
        /// </summary>
        public const string HEADER_SAP_OBJECT_STORE = "SAPArchiveLink";
        /// <summary>
        /// Further header names; the values are case-sensitive wherever they are compared by exact
        /// string match.
        /// </summary>
        public const string HEADER_ONLY_GET_COMPANY_OWNED_ENTITIES = "OnlyGetCompanyOwnedEntities";
        public const string HEADER_OPERATOR_ORIG_TOKEN = "operatorOrigToken";
    }

    /// <summary>
    /// Contains the different search and response xml tags.
    /// These same values are copied in the ::g_* / FAST_FIELD_MAP 
    /// in CVDM2WebServices\DM2WebServices\WebServices\DM2ContentIndexingInterface.cpp.    
    /// </summary>
    public struct ResultIndexProfileFields
    {        
        // These three need to be in same order as in dm_constants.h
        // And the order in which they have the "fixed" value (even though user can set to be hidden or unhidden...)
        // in ItemBean.cpp(DM2\DbgDM2Lib\DM2Lib\EntityInterfaces\ItemBean.cpp)
        public const string APPTYPE = "atyp";
        /// <summary>
        /// Short names of index fields. Several constants share one field: mtm, conv, body, tags
        /// and tagusers each appear twice. Reverse lookups by value are therefore ambiguous.
        /// </summary>
        public const string COMMCELLNO = "ccn";
        public const string CLIENTID = "clid";
        public const string APPID = "apid";
        public const string PROCESSINGERROR = "err";
        public const string SIZEINKB = "szkb";
        //Using this instead of mTime because the latter uses BackupTime
        public const string MODIFIEDTIME = "mtm";
        public const string JOBID = "jid";
        public const string CIJOBID = "cijid";
        public const string BACKUPTIME = "bktm";

        public const string BODY                = "body";
        public const string AFILEID = "afid";
        public const string AFILEOFFSET = "afof";
        // Archive file length. -1 if not a file/email, or the file extension is not indexable
        public const string AFILELENGTH = "afln";
        public const string FAST_TAGS           = "tags";
        public const string FAST_TAGUSERPAIRS   = "tagusers";

        public const string EMAIL_MBNAME        = "mbox";
        // Sending back a file name instead of asking for the more costly "conversation".
        public const string EMAIL_SUBJECT       = "conv";
        /// <summary>
        /// This is the same field as EMAIL_SUBJECT, so files and emails read their name and subject
        /// from "conv".
        /// </summary>
        public const string FILE_NAME           = "conv";
        public const string EMAIL_RECEIVETIME   = "mtm";
        public const string EMAIL_ATTACHEDTO    = "atto"; 
        public const string EMAIL_ATTACHMENTS   = "atts"; 
        public const string EMAIL_TO            = "to"; 
        public const string EMAIL_FROM          = "from"; 
        public const string EMAIL_CC            = "cc"; 
        public const string EMAIL_BCC           = "bcc"; 


        public const string LINKS               = "lnks"; 
        public const string LINKOWNERS          = "lnkows" ;        
        
        // 5 fields are added
        public const string EMAIL_SMTPTO        = "tosmtp";
        public const string EMAIL_SMTPFROM      = "fmsmtp";
        public const string EMAIL_SMTPCC        = "ccsmtp";
        public const string EMAIL_SMTPBCC       = "bcsmtp";
        public const string EMAIL_RECIPIENTLIST = "rclst";
        public const string EMAIL_FROMRECIPIENTLIST = "fmrclst";
        public const string EMAIL_ATTACHMENTNAME= "attname";
        public const string EMAIL_MSGFLAGS      = "msgflags";
        public const string OWNER               = "cvowner"; 
        public const string FILE_READACLS = "cvreadacls";
        public const string FILE_DENYACLS = "cvdenyacls";

        public const string FAST_URL            = "url"; 
        public const string FAST_RANK           = "rank"; 

        // Generate teasers
        public const string FAST_TEASER         = "teaser"; 
        /// <summary>
        /// The dynamic teaser is read from the "body" field, which is the same as BODY.
        /// </summary>
        public const string FAST_DYNTEASER      = "body";
        // DM2 http url to the item            
        public const string FAST_VIEWSOURCEURL  = "viewsourceurl";
        public const string FAST_HTMLSOURCE     = "htmlsource"; 
        
        public const string FILE_CREATEDTIME    = "crtm";
        public const string FILE_ACCESSEDTIME   = "actm";   
        
        // New fields added for content augmentation. These fields are returned
        // in the search response only if the request contains 
        // (dcflags &= DC_SHOW_DISPLAY_FIELDS)
        // and the display flag was set on the field through the CIVisualSettings
        // Already existing fields - apptype, commcellNo, clientId, backupTime, appid, jobId, CIJobId,
        // processing error can be reused.

        // Size of the item in bytes.  
        public const string SIZENAVIGATOR       = "sizenavigator";
        // The Mime type of a generic file.     
        public const string FAST_MIME           = "contenttype";
        // Used for compaining between Online / Offline CI's
        public const string CISTATE             = "cistate";

        /// <summary>
        /// Further field names that are sent in requests or read from the index.
        /// </summary>
        public const string CONTENTID           = "contentid";

        public const string CVFASTID = "cvfastid";

        public const string DCFLAGS = "dcflags";

        public const string USERTAGPAIRS = "tagusers";

        public const string TAGS = "tags";

        public const string FOLDER = "folder";

    }  // ResultsIndexProfileFields.
}
