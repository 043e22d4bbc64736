/*
 * Groups string, char and number constants by feature into separate holder classes, and adds
 * ExportConstants, whose static properties fetch export tuning values through dmConf by passing a
 * setting name and a default. The constant classes hold keys, column and parameter names, property
 * names, labels and numeric codes that other code compares against or formats. Each string must
 * therefore match its counterpart exactly, including case and spaces. Public const values are
 * copied into referencing assemblies when those are built, so a changed value reaches them only
 * after they are rebuilt; the ExportConstants properties, in contrast, are evaluated on each read.
 */
using System;
using System.Collections.Generic;

namespace DM2WebLib
{
    /// <summary>
    /// Only export specific constants. Do not add others in it unless being used by exporting feature
    /// </summary>
    public class ExportConstants
    {
        // Name of the summary file to read export results.
        public const string SummaryFileName = "ExportSummary.txt";
        // Exported Search results are being zipped with this name
        public const string ZipFileName = "SearchResults.7z";
        /// <summary>
        /// Bounds the two BlockingCollection queues in ReportWriter: once 5000 items are waiting,
        /// WriteLine blocks its caller until the worker thread takes one.
        /// </summary>
        public const int MaxObjectsInQueue = 5000;
        // File name for the group metadata file
        public const string GroupMetaDataFile = "GroupMetaData";
        /// <summary>
        /// Each getter below calls dmConf on every read, passing a setting name and the default to
        /// fall back on; nothing is stored in this class, so each read gets whatever dmConf returns
        /// at that moment.
        /// </summary>
        public static bool SyncMultiNodeProcessing
        {
            get { return dmConf.GetWebSearchServerRegistrySettingAsBoolean("ExportSyncMultiNodeProcessing", false); }
        }

        public static bool SyncMultiNodeMerge
        {
            get { return dmConf.GetWebSearchServerRegistrySettingAsBoolean("ExportSyncMultiNodeMerge", true); }
        }

        public static bool OnePassMerge
        {
            get { return dmConf.GetWebSearchServerRegistrySettingAsBoolean("ExportOnePassMerge", true); }
        }

        public static bool SyncGroupInfoMerge
        {
            get { return dmConf.GetWebSearchServerRegistrySettingAsBoolean("ExportSyncGroupInfoMerge", true); }
        }

        public static long MaxParallelMerge
        {
            get { return dmConf.GetWebSearchServerRegistrySettingAsNumber("ExportMaxParallelMerge", 2); }
        }

        public static long MaxCsvLines
        {
            // The setting counts thousands of lines, so the default 500 gives 500 * 1000 =
            // 500,000.
            get { return dmConf.GetWebSearchServerRegistrySettingAsNumber("ExportSingleCsvMaxKLines", 500) * 1000; }
        }

        public static Int64 MaxGroupInfoInMemory
        {
            get
            {
                // Default 100000, returned unscaled, unlike MaxCsvLines and MaxSizeOfSingleGroup.
                return dmConf.GetWebSearchServerRegistrySettingAsNumber("ExportNumGroupsInMemory", 100000);
            }
        }

        public static Int64 MaxSizeOfSingleGroup
        {
            get
            {
                // The stored number is multiplied by 1024, so the default 64 yields 65,536 and a
                // setting of 0 yields 0.
                return dmConf.GetWebSearchServerRegistrySettingAsNumber("ExportMaxSizeOfGroups", 64) * 1024;
            }
        }
    }

    /// <summary>
    /// DM2Cache Constants
    /// </summary>
    public class DM2CacheInfo
    {
        public const string DM2CACHE_ATTRNAME = "attrName";
        public const string DM2CACHE_ATTRVALUE = "attrVal";
        public const string DM2CACHE_TABLE = "APP_ClientProp";
        /// <summary>
        /// These values contain spaces, so any lookup that uses them must keep the spaces exactly.
        /// </summary>
        public const string DM2CACHE_DIRECTORY = "DM2Cache Directory";
        public const string DM2CACHE_DIR_USERNAME = "DM2Cache Dir Username";
        public const string DM2CACHE_DIR_PASSWORD = "DM2Cache Dir Password";
        public const string DM2CACHE_COMPONENT_NAME_ID = "componentNameId";

        public const int MAX_RETRY_CLIENT = 10;
        public const int MAX_RETRY_UNC = 20;
        public const string ONLINE_DATA_PREVIEW_CACHE = "OnlinePreviewCache";
    }

    public class EDiscoveryTaskCreation
    {
        public const string FEDERATED_DS_ID = "federatedDSId";
        public const string HANDLER_ID = "handlerId";
        public const string HANDLER_NAME = "handlerName";
        public const string REVIEWSET_ID = "reviewSetId";
        public const string CLIENTID_PROPERTY = "clientId";
        public const string PROGRESS_PROPERTY = "progress";
        public const string CUSTODIAN_EMAIL_PROPERTY = "email";
        public const string CUSTODIAN_PASSWORD = "password";
        public const string TASK_USER_ID_PROPERTY = "taskUserId";
        public const string TASK_TYPE_PROPERTY = "type";
        public const string ENTITY_PROPERTY = "entities";
        public const string TASK_HANDLER_ID_PROPERTY = "taskHandlerId";
        public const string TASK_HANDLER_NAME_PROPERTY = "taskHandlerName";
        public const string TASK_REVIEWER_PROPERTY = "Reviewers";
        /// <summary>
        /// Both are typed long because 34359738368 exceeds int.MaxValue (2147483647); the
        /// parentheses do not change the value.
        /// </summary>
        public const long REVIEWSET_SHARE_VIEW_CAPABILITY = (1073741824);
        public const long REVIEWSET_SHARE_RESTORE_CAPABILITY = (34359738368);
        public const string TASK_APPROVER_PROPERTY = "Approvers";
        public const string TASK_WORKFLOW_ID_PROPERTY = "WorkFlowId";
        public const string TASK_PERMISSION_PROPERTY = "permission";
        /// <summary>
        /// The three *_PREFIX values are composite format strings:
        /// string.Format(TASK_DELETE_FILE_PREFIX, 7) gives "DeletedFile_7".
        /// </summary>
        public const string TASK_DELETE_FILE_PREFIX = "DeletedFile_{0}";
        public const string TASK_DELETE_ERROR_PREFIX = "Error_{0}";
        public const string TASK_DELETE_REQUESTED_FILE_PREFIX = "RequestedFile_{0}";
        public const string TASK_EXPORT_DOWNLOAD_ID = "EDiscoveryDownloadId";
        public const string TASK_ENABLE_RELEVANT_DOCUMENT = "EnableRelevantDoc";        // Enabling Relevant Document feature for export task
        public const string TASK_COMPRESSED_FLAG = "EntityStringCompressed";        // Compression Flag for entities property.
        public const string TASK_ENTITY_NAME_LIST = "EntityNameList";
        public const string TASK_ENABLE_CONTENT_SEARCH = "EnableContentSearch";
        public const string TASK_SITE_MODE = "SiteMode";
        public const string TASK_ACTION_REQUEST_DETAILS = "AnalysisDetails";

        public const int REVIEW_SET_VIEW_PERMISSION_ID = 31;
        public const int DEFAULT_AUDIT_LEVEL = 5;
    }

    public class SensitiveEntity
    {
        /// <summary>
        /// ENTITY_PREFIX ends in an underscore, so "entity_" + "x" gives "entity_x" with no
        /// separator to add.
        /// </summary>
        public const string ENTITY_PREFIX = "entity_";
        public const string FILTER_OR = "OR";
        public const string FILTER_AND = "AND";
    }

    public class EdiscoveryDatasource
    {
        public const string GDPR_ACCESS_NODE = "sGdprAccessNodes";
        /// <summary>
        /// GDPR_ACCESS_NODE_DELIMITER, COMMA and COMMA_CHAR all hold a comma, as a char twice and
        /// as a string once; string.Split(char) takes the char form and string.Join(string, ...)
        /// takes the string form.
        /// </summary>
        public const char GDPR_ACCESS_NODE_DELIMITER = ',';
        public const string COMMA = ",";
        public const char COMMA_CHAR = ',';
        public const int CVA_CI_CONTENTINDEX_ONLY = 1;
        public const int CVA_CI_EE_ONLY = 2; // consider both DB and Disk as EE. So, not using CVA_CI_EE_DB_ONLY
        /// <summary>
        /// 3 is the bitwise OR of the other two (1 | 2), so for this value both value &amp; 1 and
        /// value &amp; 2 are nonzero.
        /// </summary>
        public const int CVA_CI_CONTENTINDEX_EE_BOTH = 3;
        public const string GOVERNANCE_APPS = "GovernanceApps";
        public const string INDEXING_DATASOURCE_ID_PROPERTY = "Indexing datasource id";
        public const string CONTENTINDEXING_ENABLED = "Enable Content Indexing";
        public const string WEB_CONSOLE_URL = "WebConsoleURL";
        public const string WEB_CONSOLE_SUBSTRING = "webconsole";
        /// <summary>
        /// Verbatim strings: since they hold no backslashes, the @ changes nothing.
        /// </summary>
        public const string SCHEDULING_INV_PREFIX = @"INV";
        public const string SCHEDULING_INV_DEFAULT_SUBTASK_NAME = @"Every day at 12:00 AM";
    }

    public class EdiscoveryFolderTagging
    {
        /// <summary>
        /// The field names end in suffixes such as _bv, _dt, _sv, _l and _i that are part of the
        /// name, so queries and updates must use these constants verbatim rather than the bare
        /// words.
        /// </summary>
        public const string TAG_MARK_FOR_DELETE_FLAG = "MarkForDelete_bv";
        public const string TAG_MARK_FOR_DELETE_TIME = "MarkForDeleteTime_dt";
        public const string TAG_MARK_FOR_DELETE_USERGUID = "MarkForDeleteUserGuid_sv";
        public const string TAG_MARK_FOR_DELETE_USERNAME = "MarkForDeleteUserName_sv";
        public const string TAG_IGNORE_FROM_DELETION_FLAG = "IgnoreFromDeletion_bv";
        public const string TAG_IGNORE_FROM_DELETION_TIME = "IgnoreFromDeletionTime_dt";
        public const string TAG_IGNORE_FROM_DELETION_USERGUID = "IgnoreFromDeletionUserGuid_sv";
        public const string TAG_IGNORE_FROM_DELETION_USERNAME = "IgnoreFromDeletionUserName_sv";
        public const string TAG_IGNORE_FROM_DELETION_CATEGORY = "IgnoreFromDeletionCategory_sv";
        public const string TAG_FOLDER_ACCESS_TIME_TTL_DT = "FolderAccessTimeTTL_dt";
        public const string TAG_SIZE = "TagSize_l";
        public const string TAG_FILE_COUNT = "TagFilesCount_i";
        public const string TAG_FOLDER_COUNT = "TagFoldersCount_i";
        /// <summary>
        /// Format string: string.Format(SOLR_TAG_FIELD_SLEVEL_URL, 2) gives "slevel_Url_2".
        /// </summary>
        public const string SOLR_TAG_FIELD_SLEVEL_URL = "slevel_Url_{0}";
        public const string JSON_FOLDER_TAG = "Folder";
        public const string FACETS = "facets";
        public const string SOURCE = "Source";
        public const string SIZE = "Size";
        public const string FILE_COUNT = "FilesCount";
        /// <summary>
        /// FLS_COUNT and FLD_COUNT hold the same text "count", so code comparing against either one
        /// matches the same key.
        /// </summary>
        public const string FLS_COUNT = "count";
        public const string FOLDER_COUNT = "FoldersCount";
        public const string FLD_COUNT = "count";
        public const string TYPE_QUERY = "query";
        public const int MAX_THREADS = 5;
        /// <summary>
        /// The action values are phrases with spaces and capitals; comparisons must match the text
        /// exactly, since string equality is case-sensitive by default.
        /// </summary>
        public const string FOLDER_TAGGING_ACTION_DELETE = "Mark For Delete";
        public const string FOLDER_TAGGING_ACTION_IGNORE = "Add To Exception List";
        public const string FOLDER_TAGGING_ACTION_RESET_IGNORE = "Remove From Exception List";
        public const string TAG_RESET = "FolderTaggingReset_b";
        public const string TAG_IGNORE_BROKEN_PERMISSIONS = "IgnoreBrokenPermissions_b";
        public const string FOLDER_TAGGING_ACTION_IGNORE_BP = "Ignore broken permissions";
        public const string FOLDER_TAGGING_ACTION_RESET_IGNORE_BP = "Reset Ignore broken permissions";
    }

    public class EdiscoverBrowseConstants
    {
        public const int FOLDER_FILE_TYPE = 1;
        /// <summary>
        /// LINUX_DELIMITER and COLON are chars, usable directly with the Split and IndexOf
        /// overloads that take a char.
        /// </summary>
        public const char LINUX_DELIMITER = '/';
        public const char COLON = ':';
        public const string CV_PROP_SHAREPOINT_INDEXING_V2 = "IndexingV2_Sharepoint";
    }

    public class EvSecurityMgrConsts
    {
        public const int UM_LATEST_PASSWORD_VERSION = 1;
    }

    public class EdiscoverySubClientInfo
    {
        public const string COLUMN_SUBCLIENT_ID = "subclientId";
        public const string COLUMN_SUBCLIENT_NAME = "subclientName";
        public const string COLUMN_APPTYPE_NAME = "appTypeName";
        public const string COLUMN_BACKUPSET_NAME = "backupSetName";
        public const string COLUMN_INSTANCE_NAME = "instanceName";
        public const string COLUMN_STORAGE_POLICY_ID = "storagePolicyId";
        public const string COLUMN_STORAGE_POLICY_NAME = "storagePolicyName";
        public const string COLUMN_CONTENT_INDEX_TIME = "contentIndexTime";
        /// <summary>
        /// The PARAM_ values include a leading @ as part of the string, unlike the COLUMN_ values.
        /// </summary>
        public const string PARAM_SUBCLIENTID_LIST = "@i_subclientList";
        public const string PARAM_APPTYPE_ID = "@i_appTypeIdList";
    }

    public class EAppApplicationColumns
    {
        public const string COLUMN_DATA_ARCH_GROUP_ID = "dataArchGrpID";
    }

    public class PlanPropertyNames
    {
        public const string DATA_CLASSIFICATION_POLICY = "Data classification policy";
        public const string CONTENT_INDEXING_POLICY = "Content Indexing Policy";
    }

    public class EdgeIndexConstants
    {
        public const string EDGE_OPERATION_MONITOR_APPLICATION_NAME = "EdgeOperationMonitor";
        public const string ANALYTICS_SECTION = "Analytics";
        public const string CUSTOM_LOG_LOCATION = "sEdgeOperationMonitorLogPath";
        public const string ANALYTICS_DATA_DIR = "analyticsDataDir";
        public const string EVENT_MANAGER_SECTION = "EventManager";
        public const string LOG_FILES_FOLDER_PATH = "dEVLOGDIR";
    }

    public class SimCommonDefine
    {
        /// <summary>
        /// The codes are listed by name, not sorted by value, and each value appears only once in
        /// this class.
        /// </summary>
        public const int N_CV_OS_ID_EMC_CELERRA = 17;
        public const int N_CV_OS_ID_EMC_CHAMELEON_FILER = 18;
        public const int N_CV_OS_ID_EMC_CENTERA_FILER = 55;
        public const int N_CV_OS_ID_BLUEARC_FILER = 29;
        public const int N_CV_OS_ID_HITACHI_ENAS_FILER = 45;
        public const int N_CV_OS_ID_NAS = 16;
        public const int N_CV_OS_ID_GENERIC_FILER = 19;
    }

    public class EmailRestoreToXml
    {
        public const string PREFIX = "emailxml";
        public const string DELIMITATOR = "-";
        public const string DEST_FOLDER = "EmailXml";
        /// <summary>
        /// FILE_EXTENSION has no leading dot, and DELIMITATOR is a one-character string, not a
        /// char.
        /// </summary>
        public const string FILE_EXTENSION = "xml";
    }

    public class ExchangeBackupSetNames
    {
        public const string USER_MAILBOX = "User Mailbox";
    }

    public class Office365BackupSetPropNames
    {
        /// <summary>
        /// The values are property names containing spaces and must be used exactly as written.
        /// </summary>
        public const string PASSWORD = "SP Office365 Password";
        public const string AZURE_ACCOUNT_KEY = "SP Office365 Azure Account Key";
        public const string CV_PROP_SP_SERVICE_ACCOUNTS = "Sharepoint Service Accounts";
    }
	
	public class SubclientOperationMode
    {
        public const int SUB_CLIENT_OPERATION_GET = 4;
    }
	
	public class ProviderTypeBinary
    {
        /// <summary>
        /// The three codes are distinct single bits (1, 2, 4), so any combination of them sums to a
        /// unique value from 1 to 7.
        /// </summary>
        public const int CS = 1;
        public const int AD = 2;
        public const int ORG = 4;
    }
	
	public class AppMgrStatusConstants
    {
        public const int CV_STATUS_DELETED = 4;
    }
}
