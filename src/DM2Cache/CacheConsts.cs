/*
 * Declares one holder class of public string constants, sorted into #region blocks, with no
 * methods, fields or state of its own, so there is no call order to keep. Some values are fixed
 * text; others are composite format strings with {0}, {1}… placeholders that give the final text
 * only once filled, for example String.Format(COMMCELL_GROUP_GUID_BY_NAME, "x") gives
 * "COMMCELL_GROUP_GUID_BY_NAME_x". Because every member is const, its value is copied into each
 * assembly compiled against it, so a changed value reaches another assembly only after that
 * assembly is rebuilt.
 */
using System;

namespace DM2WebLib.DM2Cache
{
    /// <summary>
    /// Only const string members are declared, so they are read through the type name, as in
    /// CacheConsts.CLIENT_COUNT, and an instance adds nothing. String and string are the same type,
    /// so the mixed spellings below change nothing. For the placeholder values, String.Format
    /// throws FormatException when it gets fewer arguments than the highest index plus one, ignores
    /// extra arguments, and writes a null argument as empty text.
    /// </summary>
    public class CacheConsts
    {
        #region CvSearchParamUtils

        /// <summary>
        /// The value repeats the identifier text letter for letter, including its spelling, so a
        /// search for either text finds this line.
        /// </summary>
        public const String SET_GALAXY_ENVIROMENT_PATH = "SET_GALAXY_ENVIROMENT_PATH";
        /// <summary>
        /// Fixed text with no placeholder; a caller gets exactly "CHUNK_SIZE_VAL" and can pass it
        /// on unchanged.
        /// </summary>
        public const String CHUNK_SIZE_VAL = "CHUNK_SIZE_VAL";
        public const String ID_FILE_PATH_FOR_DOWNLOAD = "ID_FILE_PATH_FOR_DOWNLOAD";
        /// <summary>
        /// Unlike the constants above it, the value does not match the identifier: code that
        /// compares text sees "bIsSecureLoginEnabled", and renaming the constant leaves that value
        /// as it is.
        /// </summary>
        public const String REG_SECURE_LOGIN_NAME = "bIsSecureLoginEnabled";

        #endregion

        #region WebSearchActualImpl

        /// <summary>
        /// First of many one-placeholder formats in this region: filling {0} with "Sales" gives
        /// "COMMCELL_GROUP_GUID_BY_NAME_Sales". Using the unfilled text keeps the literal "{0}" in
        /// it.
        /// </summary>
        public const String COMMCELL_GROUP_GUID_BY_NAME = "COMMCELL_GROUP_GUID_BY_NAME_{0}";
        /// <summary>
        /// Mirrors the previous format with "NAME_BY_GUID" in place of "GUID_BY_NAME", so the two
        /// give different text even for the same argument.
        /// </summary>
        public const String COMMCELL_GROUP_NAME_BY_GUID = "COMMCELL_GROUP_NAME_BY_GUID_{0}";
        public const String DOWNLOAD_CENTER_ENGINE_HOST = "DOWNLOAD_CENTER_ENGINE_HOST";
        /// <summary>
        /// One placeholder: an argument of 2 gives "COMMCELL_NUMBER_FOR_CCID_2".
        /// </summary>
        public const String COMMCELL_NUMBER_FOR_CCID = "COMMCELL_NUMBER_FOR_CCID_{0}";
        /// <summary>
        /// The four SUBCLIENT_…_BY_… formats from here on differ only in their middle words, so
        /// each argument gives a distinct result per format, e.g. 7 gives "SUBCLIENT_ID_BY_GUID_7"
        /// here and "SUBCLIENT_ID_BY_NAME_7" below.
        /// </summary>
        public const String SUBCLIENT_ID_BY_GUID = "SUBCLIENT_ID_BY_GUID_{0}";
        public const String SUBCLIENT_ID_BY_NAME = "SUBCLIENT_ID_BY_NAME_{0}";
        public const String SUBCLIENT_GUID_BY_ID = "SUBCLIENT_GUID_BY_ID_{0}";
        public const String SUBCLIENT_NAME_BY_ID = "SUBCLIENT_NAME_BY_ID_{0}";
        /// <summary>
        /// Two placeholders joined by an underscore: arguments 5 and 1 give
        /// "SUBCLIENT_CONTENT_BY_ID_TYPE_5_1"; supplying only one argument makes String.Format
        /// throw.
        /// </summary>
        public const String SUBCLIENT_CONTENT_BY_ID_TYPE = "SUBCLIENT_CONTENT_BY_ID_TYPE_{0}_{1}";
        public const String CLIENT_NAME_BY_ID = "CLIENT_NAME_BY_ID_{0}";
        public const String CLIENT_GUID_BY_ID = "CLIENT_GUID_BY_ID_{0}";
        /// <summary>
        /// Needs two arguments even though the identifier names one id: 12 and 3 give
        /// "CLIENT_GUID_BY_SUBCLIENTID_12_3".
        /// </summary>
        public const String CLIENT_GUID_BY_SUBCLIENTID = "CLIENT_GUID_BY_SUBCLIENTID_{0}_{1}";
        /// <summary>
        /// This and the next three values are fixed text with no placeholder, each equal to its
        /// identifier.
        /// </summary>
        public const String CLIENT_COUNT = "CLIENT_COUNT";
        public const String SUBCLIENT_COUNT = "SUBCLIENT_COUNT";
        public const String CLIENT_ID_MAX = "CLIENT_ID_MAX";
        public const String SUBCLIENT_ID_MAX = "SUBCLIENT_ID_MAX";
        /// <summary>
        /// Fixed text equal to the identifier; no argument is taken.
        /// </summary>
        public const String USER_CREDENTIALS_TIME_CHANGE = "USER_CREDENTIALS_TIME_CHANGE";
        public const String MASTER_CLIENT_SUBCLIENT_COMMCELL_DATATABLE = "MASTER_CLIENT_SUBCLIENT_COMMCELL_DATATABLE";
        public const String TAG_COUNT = "TAG_COUNT";
        /// <summary>
        /// The value is mixed case ("ArchiveFileList") and differs from the upper-case identifier,
        /// so text comparisons must use the value.
        /// </summary>
        public const String ARCHIVE_FILE_LIST = "ArchiveFileList";
        /// <summary>
        /// One placeholder: "abc" gives "DOMAIN_NAME_BY_GUID_abc".
        /// </summary>
        public const String DOMAIN_NAME_BY_GUID = "DOMAIN_NAME_BY_GUID_{0}";
        public const String PREVIEW_SERVICE_INIT = "PreviewServiceInitStatus";
        /// <summary>
        /// The identifier uses Pascal case, unlike most of this class, and its value is the same
        /// text.
        /// </summary>
        public const String EnableRestoreToReviewSetDataVerification = "EnableRestoreToReviewSetDataVerification";
        public const String ENABLE_REMOTE_DM2_SUPPORT = "EnableRemoteDM2";
        /// <summary>
        /// This and the next value differ only in their first words ("ReviewSet" against
        /// "LegalHold"), so they never equal each other.
        /// </summary>
        public const String ADD_ITEMS_TO_RS_REMOTE_DB_BATCH_SIZE = "ReviewSetBatchSizeForRemoteDB";
        public const String ADD_ITEMS_TO_LH_REMOTE_DB_BATCH_SIZE = "LegalHoldBatchSizeForRemoteDB";

        /// <summary>
        /// The placeholder follows "URL" with no separator: an argument of 2 gives
        /// "ContentPreviewServiceURL2", and 12 gives "ContentPreviewServiceURL12".
        /// </summary>
        public const String CONTENT_EXTRACTOR_SERVICE_URL_KEY = "ContentPreviewServiceURL{0}";
        /// <summary>
        /// The value begins with a lowercase "s" and shares no words with the identifier apart from
        /// letters of "shrink", so match on the value.
        /// </summary>
        public const String SHRINK_APPID_LIST = "sAllowAppIDShrinking";
        public const String CONTENT_ANALYZER = "ContentAnalyzer";
        public const String CONTENT_PREVIEW_PORT = "contentPreviewPort";

        /// <summary>
        /// Declared with the string keyword rather than String; both name System.String, so the
        /// constant behaves like its neighbours.
        /// </summary>
        public const string SKIP_DNC_STEP = "sSkipDNCStep";
        public const string FACET_METHOD_FIELD_INFO = "FacetMethodFieldInfo";
        public const string DISABLE_FACET_QUERY = "sDisableFacetQuery";
        public const string RETRY_COUNT_FOR_PREVIEW = "sRetryCountForPreview";
        public const string DO_INCREMENT_INDEX = "sDoIncrementIndex";
        /// <summary>
        /// The value "sEngineNameForPreview" puts the words in a different order from the
        /// identifier.
        /// </summary>
        public const String ENGINENAME_FOR_PREVIEW = "sEngineNameForPreview";
        public const string FEDERATED_SEARCH_ENABLED = "sFederatedSearch";
        /// <summary>
        /// This value and the next two begin with lowercase letters ("sz", "s", "d") that the
        /// identifiers lack.
        /// </summary>
        public const String CACHE_DATAFILES_PATH = "szCacheDataFilesPath";
        /// <summary>
        /// Holds "sCSHOSTNAME"; the constant COMMSERVE_HOST_NAME_IN_CSDB further down holds
        /// different text, "CSHOSTNAME_FROM_CSDB".
        /// </summary>
        public const String COMMSERVE_HOST_NAME = "sCSHOSTNAME";
        public const String GALAXY_HOME_PATH = "dGALAXYHOME";
        /// <summary>
        /// Mixed-case value with no placeholder; the identifier's "MILLISEC" appears as "Ms" in the
        /// value.
        /// </summary>
        public const String QUERY_TIMEOUT_IN_MILLISEC = "QueryTimeoutInMs";
        public const String MAX_LOG_FILES_FOR_EDGE = "sMaxLogFilesForEdge";
        /// <summary>
        /// The value uses the word "Recall" where the identifier says "RETRIEVE_API", so searching
        /// for one will not find the other.
        /// </summary>
        public const String RETRIEVE_API_MUTEX_TIMEOUT_MS = "sRecallMutexTimeoutInMs";
        public const String DISABLE_EDGE_OPERATION_MONITOR = "sDisableEdgeOperationMonitor";
        /// <summary>
        /// The value "sKeepCollectInfo" shares only "Collect" with the identifier.
        /// </summary>
        public const String ENABLE_EDGE_COLLECT_LOGS = "sKeepCollectInfo";
        public const String PERFCOUNTER_LOGGING_INTERVAL = "sPerfmonLoggingIntervalMS";
        public const String ENABLE_EDGE_PERFORMANCE_COUNTERS = "sEnableEdgePerfmonCounters";
        public const String SECURITY_DISABLED_FOR_SUGGESTION = "sSuggestionWithoutSecurity";
        public const String ALLOW_FAKE_RESOURCE_DOMAINUSER = "sAllowFakeResourceDomainUser";
        public const String ALLOW_CUSTOM_RANKING = "sAllowCustomRanking";
        /// <summary>
        /// The value "sDM2DELETEFILE" is mostly upper case after its first letter, unlike most
        /// values in this region.
        /// </summary>
        public const String DELETE_DM2_CACHE_FILE = "sDM2DELETEFILE";
        /// <summary>
        /// The value "sMaxNumberOfChar" is shorter than the identifier and keeps none of its words
        /// after "MAX".
        /// </summary>
        public const String MAXSIZE_STRING_TO_PRINT_IN_VERBOSE = "sMaxNumberOfChar";
        public const String LDAP_BATCH_COUNT = "sLDAPBatchCount";
        public const String LOG_REFRESH_PARAM_TIME = "LogParamRefreshTimeInMS";
        /// <summary>
        /// "sCSCLIENTNAME" differs from "sCSHOSTNAME" held by COMMSERVE_HOST_NAME, so the two
        /// constants never give the same text.
        /// </summary>
        public const String COMMSERVE_CLIENT_NAME = "sCSCLIENTNAME";
        public const String REGISTRY_DRIVEN_FACETS = "sFacetChoice";
        public const String DOWNLOADCENTER_BOOST_PARAMS = "sDCBoostParams";
        public const String BKP_ENDTIME_FILTER = "sBkpEndTimeFilter";
        /// <summary>
        /// The value names "MailboxOwnership" and "GUID", which the identifier expresses as
        /// "SEARCH_USING_GUID".
        /// </summary>
        public const String SEARCH_USING_GUID = "sUseGUIDForMailboxOwnership";
        public const String SEARCH_WITH_ALTERNATE_SMTP = "sSearchWithAlternateSMTP";
        public const String INCLUDE_FROM_IN_MAILBOX_OWNERSHIP = "sIncludeFromInMailboxOwnership";
        public const String DIRECTORY_SERVICE_MIGRATION_MODE_FOR_MAILBOX = "sEnableDirectoryServiceMigrationMode";

        /// <summary>
        /// From here to the end of the region the values again begin with "s" or are Pascal case,
        /// so none equals its identifier except where shown.
        /// </summary>
        public const String GROUPING_ENABLED = "sEnableGrouping";
        public const String CONTENT_INDEXING_ENABLED = "sEnableContentIndexingDuringUpload";
        /// <summary>
        /// Pascal-case value equal in words to the identifier but not in case.
        /// </summary>
        public const String EDGE_CLIENT_CI_MSGLIST = "EdgeClientCIMessageList";
        public const String INVENTORY_SUPPORTED_SERVERS = "InventorySupportedServers";
        public const String MAX_FOLDER_COUNT_FOR_CONTENT_STORE = "sMaxFolderInContentStore";
        public const String SKIP_ITERATE_REPARSE_POINT = "sDoSkipIterateReparsePoint";
        public const string ENABLE_FORMATTED_SQL_STMT = "sEnableFormatQuery";
        public const string IS_DISCOVERY_SEARCH_ENABLED_FOR_DOMINO = "sEnableDiscoveryForDominoUserSearch";
        public const string ALLOW_SERVER_ROUTING_VIA_TPPM = "sEnableADRoutingViaTppm";
        /// <summary>
        /// Value and identifier hold the same words in different case; no placeholder.
        /// </summary>
        public const string DOWNLOAD_JOURNAL_EMAIL_WITHOUT_ENVELOPE = "DownloadJournalEmailWithoutEnvelope";
        public const string MAX_WEB_SERVICE_CONNECTIONS = "MaxWebServiceConnections";
        public const string DISABLE_AFCORE_LOOKUP = "sDisableAFCoreLookup";
        public const string DISABLE_INDEXING_LOOKUP = "sDisableIndexingLookup";
        public const string ENABLE_JSON_FACET = "sEnableJSONFacet";
        /// <summary>
        /// Pascal-case identifier whose value starts with "b" and reads "Disable", while the
        /// identifier reads "IsDCube…Disabled".
        /// </summary>
        public const string IsDCubeDynamicFieldDisabled = "bDisableDCubeDynamicField";
        public const string IsEnableTagFiltering = "sEnableTagFiltering";
        public const string ENABLE_CI_DIAGNOSTIC = "sEnableCIDiagnostic";
        /// <summary>
        /// The identifier and value both spell "DATASSOURCE" with a double S; one placeholder, so
        /// "x" gives "INVENTORY_DATASSOURCE_HANDLERS_UPDATE_x".
        /// </summary>
        public const string INVENTORY_DATASSOURCE_HANDLERS_UPDATE = "INVENTORY_DATASSOURCE_HANDLERS_UPDATE_{0}";
        /// <summary>
        /// One placeholder: "5" gives "EDISCOVERY_DATASOURCE_UPGRADE_5".
        /// </summary>
        public const string EDISCOVERY_DATASOURCE_UPGRADE = "EDISCOVERY_DATASOURCE_UPGRADE_{0}";
        public const String ENABLE_GDPRPROJECTID_FOR_FSCLIENT = "sEnableGDPRProjectIdForFS";
        public const String ENABLE_FILE_SYSTEM_IFIND = "sEnableFSiFind";
        public const String ENABLE_CI_FAILED_ONLY = "sEnableCIFailedOnly";
        public const String COMPLIANCE_APP_EXPORT_FILES_EXPIRY_DAYS = "sComplianceAppExportFilesExpiryDays";
        public const String CI_CONTENT_PREVIEW_TIMEOUT_IN_MILLISEC = "sCIContentPreviewTimeoutInMs";
        public const String CI_CACHED_PREVIEW_PATH = "sCICachedPreviewPath";
        /// <summary>
        /// Holds "NewDownload"; NEW_EXPORT_ENABLED below holds "NewExport", a different value.
        /// </summary>
        public const String NEW_DOWNLOAD_ENABLED = "NewDownload";
        /// <summary>
        /// Pascal-case value with no placeholder.
        /// </summary>
        public const string ADD_TO_REVIEWSET_TIMEOUT = "AddItemsToReviewSetTimeout";

        #endregion

        #region WebUtils

        /// <summary>
        /// First constant of this region; its value begins with "s" while the next begins with "b".
        /// </summary>
        public const String RESET_PASSWORD_PAGE = "sResetPasswordPage";
        public const String EXTERNAL_AUTHENTICATION_ENABLED = "bExternalAuthenticationEnabled";
        /// <summary>
        /// The identifier's "AUTOMAPPER" becomes "Mapper" in the value, and "_InSec" becomes
        /// "InSec" with no underscore.
        /// </summary>
        public const String AUTOMAPPER_RESET_INTERVAL_InSec = "MapperResetInSec";
        /// <summary>
        /// This and the next value share the "Analytics" prefix but differ by "Status", so they
        /// stay distinct.
        /// </summary>
        public const String ANALYTICS_RESET_INTERVAL_InSec = "AnalyticsResetInSec";
        public const String ANALYTICS_STATUS_RESET_INTERVAL_InSec = "AnalyticsStatusResetInSec";
        public const String IS_FACE_DETECTION_ENABLED = "sEnableEdgeFaceDetection";
        public const String COMPLIANCEREPORT_RESET_INTERVAL_InSec = "ComplianceReportResetInSec";
        public const String FORMATTED_RCLST_SEARCH = "sFormattedRCLSTSearch";
        public const String HANDLE_SPECIAL_FOLDER_CHAR = "sHandleSpecialFolderChar";
        public const String CLIENT_GROUPS_FOR_AGGREGATES = "sClientGroupForFLA";
        public const String ALLOW_PARTIAL_RESULT_FOR_ANALYTICS = "sAllowPartialAnalyticsData";
        public const String ALLOW_TERM_QUERY = "sAllowTermQuery";
        /// <summary>
        /// Value and identifier share no words beyond "Firewall"; no placeholder.
        /// </summary>
        public const string ENABLE_FIREWALL_CODE = "EnableFirewallFunction";
        public const string FORCE_CLOUD_DELETION = "forceCloudDeletion";
        public const string ALLOW_NODE_DELETION = "AllowNodeDeletion";
        public const string ENABLE_SYSTEM_DEFAULT_CONFIG_UPDATE = "enableSystemConfigEdit";
        /// <summary>
        /// The value is "schemaErrorAsWarn", a lower camel case form unlike the neighbouring
        /// upper-case identifiers.
        /// </summary>
        public const string IGNORE_SCHEMA_ERROR_FOR_DATASOURCE = "schemaErrorAsWarn";
        public const string IS_EDGE_OEM = "bIsEdgeOEM";
        public const String ENABLE_CRAWL_JOB_THROUGH_JOBMANAGER = "enableCrawlJobThroughJM";
        /// <summary>
        /// Lower camel case value, "testCiServerList".
        /// </summary>
        public const String TEST_CISERVERS_LIST = "testCiServerList";
        public const string CLOUD_COLLECTION_RESET_INTERVAL_InSec = "CloudCollectionResetInSec";
        /// <summary>
        /// Value and identifier carry the same words in Pascal and upper case respectively.
        /// </summary>
        public const string CONSIDER_RETENTION_DAYS_AS_MINUTES = "ConsiderRetentionDaysAsMinutes";
        public const string EMPTY_CLOUD_COLLECTION_RESET_INTERVAL_InSec = "EmptyCloudCollectionResetInSec";
        /// <summary>
        /// Upper-case value equal to the identifier, unlike most of this region.
        /// </summary>
        public const String DCUBE_STATUS_TIMEOUT = "DCUBE_STATUS_TIMEOUT";
        public const string PICK_RANDOM_NODES_IN_CLOUD_INDEXING = "PickRandomNodesInCloudForIndexing";
        public const string ENABLE_FORCE_DELETE_DB_DATA_SOURCE = "forceDeleteDataSourceFromDB";
        /// <summary>
        /// Pascal-case identifier whose value is the same text.
        /// </summary>
        public const string ResourceDomainUserMappingProperty = "ResourceDomainUserMappingProperty";
        #endregion

        #region Edge wrapper consts

        /// <summary>
        /// This and the next value start with "n" and do not spell out the identifier's words.
        /// </summary>
        public const string MAX_PDF_FILES_PER_BATCH = "nNumPDFFilesPerBatch";
        public const string MAX_PARALLEL_PDF_CONVERT_REQ = "nMaxParallelPDFConversionReq";
        /// <summary>
        /// Value "nRemoveJournal" drops the identifier's "EXCHANGE" prefix.
        /// </summary>
        public const string EXCHANGE_REMOVE_JOURNAL = "nRemoveJournal";
        public const string PARALLEL_TEXTEXTRACTION_COUNT = "ParallelTextExtractionCount";
        /// <summary>
        /// The value says "InsertExtraction" where the identifier says "TEXTINSERT".
        /// </summary>
        public const string PARALLEL_TEXTINSERT_COUNT = "ParallelInsertExtractionCount";
        public const string MAX_ALLOWED_EXTRACTION_REQUEST = "MaxAllowedExtractionRequest";
        public const string DAYS_UNTIL_INDEX_STATS_PROP_PRUNE = "nDaysUntilStatsPropPrune";
        public const string CVCLOUD_MAX_SHARDS_ON_NODE = "nMaxCvCloudShardsOnNode";
        /// <summary>
        /// Pascal-case identifier equal to its value.
        /// </summary>
        public const string DatabaseLogFormatCulture = "DatabaseLogFormatCulture";
        public const string EDRM_PAGE_SIZE = "EDRM_PAGE_SIZE";
        /// <summary>
        /// The value "ALWAYS_UPDATE_USERCREDENTIAL" differs from the identifier's word order, so
        /// match on the value.
        /// </summary>
        public const string IS_REFRESH_USERCREDENTIAL_ALWAYS_ENABLED = "ALWAYS_UPDATE_USERCREDENTIAL";

        /// <summary>
        /// This and the next two values share the "AlternateWebServerRestore" prefix and differ
        /// only in their last word.
        /// </summary>
        public const string ALTERNATE_WEBSERVER_RESTORE_USER = "AlternateWebServerRestoreUserName";
        public const string ALTERNATE_WEBSERVER_RESTORE_PASSWORD = "AlternateWebServerRestorePassword";
        public const string ALTERNATE_WEBSERVER_RESTORE_PATH = "AlternateWebServerRestoreLocation";
        /// <summary>
        /// The value ends in "Suggestions" while the identifier ends in "Suggestion".
        /// </summary>
        public const string EnableMultiNodeIndexServerSuggestion = "EnableMultiNodeIndexServerSuggestions";
        /// <summary>
        /// The value reads "OWNERFIELD" where the identifier reads "OWNER".
        /// </summary>
        public const string POPULATE_OWNER_AS_MAILBOXOWNER = "POPULATE_OWNERFIELD_AS_MAILBOXOWNER";

        /// <summary>
        /// The value "CSHOSTNAME_FROM_CSDB" does not follow the identifier's word order.
        /// </summary>
        public const String COMMSERVE_HOST_NAME_IN_CSDB = "CSHOSTNAME_FROM_CSDB";
        public const string PROVIDER_LIST = "PROVIDER_LIST";
        public const string DOMAIN_LIST_MAP = "DOMAIN_LIST_MAP";
        public const string PROVIDER_LIST_ATTRIBUTE_MAP = "PROVIDER_LIST_ATTRIBUTE_MAP";
        public const String WEBSERVER_HOST_NAME = "WEBSERVER_HOST_NAME";
        /// <summary>
        /// One placeholder: "9" gives "STATUS_FOR_CLIENT_9".
        /// </summary>
        public const String STATUS_FOR_CLIENT = "STATUS_FOR_CLIENT_{0}";
        /// <summary>
        /// The value drops the identifier's "STATE_FOR_TYPE" word order: an argument "FS" gives
        /// "CI_STATE_FOR_FS".
        /// </summary>
        public const string CI_STATE_FOR_TYPE = "CI_STATE_FOR_{0}";
        public const string REPLACE_CHAR_FOR_INVALID_FILENAME_CHAR = "REPLACE_CHAR_FOR_INVALID_FILENAME_CHAR";
        public const string SKIP_NODES_FOR_PREVIEW = "SKIP_NODES_FOR_PREVIEW";
        public const string RETURN_SERVICE_USERNAME_PWD = "RETURN_SERVICE_USERNAME_PWD";

        /// <summary>
        /// From here to the end of the group the values equal their identifiers and take no
        /// argument.
        /// </summary>
        public const string IGNORE_BATCH_FAILURE_ON_GRESULTSET_FETCH = "IGNORE_BATCH_FAILURE_ON_GRESULTSET_FETCH";
        public const string ENABLE_MULTITHREAD_FOR_BULK = "ENABLE_MULTITHREAD_FOR_BULK";
        public const string NUM_THREADS_TO_SPAWN = "NUM_THREADS_TO_SPAWN";
        public const string ENABLE_MULTINODE_SEARCH_AS_SEQUENTIAL_IN_BULKOPERATION = "ENABLE_MULTINODE_SEARCH_AS_SEQUENTIAL_IN_BULKOPERATION";
        public const string ALLOW_SINGLENODE_AS_NEW_MULTINODE_FLOW = "ALLOW_SINGLENODE_AS_NEW_MULTINODE_FLOW";
        /// <summary>
        /// Keeps the identifier's spelling "CUMMULATIVE" in the value as well.
        /// </summary>
        public const string IGNORE_MISMATCH_BETWEEN_TOTAL_AND_CUMMULATIVE_MULTINODE = "IGNORE_MISMATCH_BETWEEN_TOTAL_AND_CUMMULATIVE_MULTINODE";

        // Pruning Configuration Consts


        public const string ENABLE_DEFAULT_REVIEWSET_PRUNE = "ENABLE_DEFAULT_REVIEWSET_PRUNE";
        /// <summary>
        /// The value adds "_InHrs" to the identifier text; the next value does the same.
        /// </summary>
        public const string PRUNE_REVIEWSET_INTERVAL = "PRUNE_REVIEWSET_INTERVAL_InHrs";
        public const string PRUNE_FAILED_INDEX_INTERVAL = "PRUNE_FAILED_INDEX_INTERVAL_InHrs";
        /// <summary>
        /// Value equal to the identifier; no suffix is added here.
        /// </summary>
        public const string INDEX_SYNC_INTERVAL = "INDEX_SYNC_INTERVAL";
        /// <summary>
        /// The identifier already ends in "_InHrs", and the value is the same text.
        /// </summary>
        public const string PRUNE_CI_ITEMS_InHrs = "PRUNE_CI_ITEMS_InHrs";
        public const string PRUNE_RECALL_ITEMS_InHrs = "PRUNE_RECALL_ITEMS_InHrs";
        public const string ENABLE_ORPHAN_RS_RESULTSET_PRUNE = "ENABLE_ORPHAN_RS_RESULTSET_PRUNE";
        public const string ENABLE_ORPHAN_REVIEWSET_PRUNING = "ENABLE_ORPHAN_REVIEWSET_PRUNING";
        public const string ENABLE_ORPHAN_ITEM_PRUNING = "ENABLE_ORPHAN_ITEM_PRUNING";
        /// <summary>
        /// Value equal to the identifier, suffix included.
        /// </summary>
        public const string PRUNE_INTERVAL_FOR_ORPHAN_ITEMS_InHrs = "PRUNE_INTERVAL_FOR_ORPHAN_ITEMS_InHrs";
        public const string ENABLE_PRUNE_ITEMS_SYNC_WITH_INDEX = "ENABLE_PRUNE_ITEMS_SYNC_WITH_INDEX";
        public const string ENABLE_RECALL_ITEMS_PRUNE = "ENABLE_RECALL_ITEMS_PRUNE";
        /// <summary>
        /// Value equal to the identifier.
        /// </summary>
        public const string DISABLE_ORPHAN_PRUNE_FILES = "DISABLE_ORPHAN_PRUNE_FILES";
        ///<summary>
        ///Key to be used in "USE_OLD_PRUNING_METHOD" API
        ///</summary>
        public const string USE_OLD_PRUNING_METHOD = "USE_OLD_PRUNING_METHOD";
        /// <summary>
        /// This and the next value differ only in their final word, "DELETE" against "INSERT".
        /// </summary>
        public const string PRUNE_BATCH_COUNT_TO_DELETE = "PRUNE_BATCH_COUNT_TO_DELETE";
        public const string PRUNE_BATCH_COUNT_TO_INSERT = "PRUNE_BATCH_COUNT_TO_INSERT";
        /// <summary>
        /// The next value differs by the added word "EMPTY", so the two never coincide.
        /// </summary>
        public const string IGNORE_FOLDER_LIST_DURING_PRUNE = "IGNORE_FOLDER_LIST_DURING_PRUNE";
        public const string IGNORE_EMPTY_FOLDER_LIST_DURING_PRUNE = "IGNORE_EMPTY_FOLDER_LIST_DURING_PRUNE";
        ///<summary>
        ///Key to be used in "STUB_RETENTION_DAYS_FOR_USER" API for stubbing retention days for a user
        ///</summary>
        public const string STUB_RETENTION_DAYS_FOR_USER = "STUB_RETENTION_DAYS_FOR_USER";
        /// <summary>
        /// The identifier ends "_MS" while the value ends "_InMS".
        /// </summary>
        public const string USERSESSION_SYNC_INTERVAL_WITH_DB_MS = "USERSESSION_SYNC_INTERVAL_WITH_DB_InMS";
        /// <summary>
        /// Value equal to the identifier, including its mixed-case "_InSec" suffix.
        /// </summary>
        public const string USERSESSION_SLIDING_EXPIRATION_MAP_InSec = "USERSESSION_SLIDING_EXPIRATION_MAP_InSec";
        ///<summary>
        ///Key to be used in "PRUNE_EDISCOVERY_EXPORT_FILE_InHours" API
        ///For pruning the EDiscovery export handled by web server
        ///</summary>
        public const string PRUNE_EDISCOVERY_EXPORT_FILE_InHours = "PRUNE_EDISCOVERY_EXPORT_FILE_InHours";
        /// <summary>
        /// Value equal to the identifier; no placeholder.
        /// </summary>
        public const string DISABLE_JAVA_GUI_DISCOVERY_SECURITY = "DISABLE_JAVA_GUI_DISCOVERY_SECURITY";
        public const string INVOKE_INDEXSYNC_ALWAYS = "INVOKE_INDEXSYNC_ALWAYS";

        #endregion

        #region ContextUtils

        /// <summary>
        /// Fixed text equal to the identifier.
        /// </summary>
        public const String APPTYPE_TO_APPTYPEGROUP_MAPPING = "APPTYPE_TO_APPTYPEGROUP_MAPPING";
        /// <summary>
        /// One placeholder: "4" gives "CONTAINER_GUID_FOR_ID_4".
        /// </summary>
        public const string CONTAINER_GUID_FOR_ID_FORMAT = "CONTAINER_GUID_FOR_ID_{0}";
        /// <summary>
        /// One placeholder: "4" gives "FETCH_INFO_OBJECT_FOR_SUBCLIENT_4".
        /// </summary>
        public const String FETCH_INFO_OBJECT_FOR_SUBCLIENT = "FETCH_INFO_OBJECT_FOR_SUBCLIENT_{0}";
        public const String WEB_SERVER_API_TO_WORKFLOW_MAPPING = "WEB_SERVER_API_TO_WORKFLOW_MAPPING";
        /// <summary>
        /// Pascal-case value "EnableUserGUIDsAndSMTPBasedSearch", which the identifier does not
        /// spell out.
        /// </summary>
        public const String USERGUID_AND_SMTP_BASED_SEARCH = "EnableUserGUIDsAndSMTPBasedSearch";
        public const String IMPLICIT_SEARCH_DISPLAY_NAME_FOR_EMAIL_FIELDS = "ImplicitSearchByDisplayNameForEmailFields";

        #endregion

        #region MailBoxSearchUtils

        /// <summary>
        /// Fixed text equal to the identifier.
        /// </summary>
        public const string USER_GROUP_MAILBOX_DELEGATION_SETTING = "USER_GROUP_MAILBOX_DELEGATION_SETTING";
        public const string ENABLE_EDGE_PREVIEW_CACHE_ITEMS_PRUNE = "ENABLE_EDGE_PREVIEW_CACHE_ITEMS_PRUNE";
        public const string ENABLE_EDGE_SYNCUPLOAD_CACHE_ITEMS_PRUNE = "ENABLE_EDGE_SYNCUPLOAD_CACHE_ITEMS_PRUNE";
        /// <summary>
        /// This and the next value differ only by the word "AGGRESSIVE".
        /// </summary>
        public const string PRUNE_PREVIEWCACHE_ITEMS_InHrs = "PRUNE_PREVIEWCACHE_ITEMS_InHrs";
        public const string PRUNE_AGGRESSIVE_PREVIEWCACHE_ITEMS_InHrs = "PRUNE_AGGRESSIVE_PREVIEWCACHE_ITEMS_InHrs";
        /// <summary>
        /// Fixed text equal to the identifier.
        /// </summary>
        public const string PRUNE_FILE_SIZE_IN_BYTES = "PRUNE_FILE_SIZE_IN_BYTES";
        ///<summary>
        ///Key to be used in "REMOTE_CS_LOGIN_REQ_TIMEOUT" API
        /// To set the webserver execution timeout while doing remote cs login
        ///</summary>
        public const string REMOTE_CS_LOGIN_REQ_TIMEOUT = "REMOTE_CS_LOGIN_REQ_TIMEOUT";

        #endregion

        #region MailBoxSearch

        /// <summary>
        /// Lower-case prefix with one placeholder: "inbox" gives "containerns_inbox".
        /// </summary>
        public const String CONTAINER_ENTRY = "containerns_{0}";
        /// <summary>
        /// The value "SkipEmailsRecallCacheCheck" has "Emails" where the identifier has "EMAIL".
        /// </summary>
        public const string SKIP_EMAIL_RECALL_CACHE_CHECK = "SkipEmailsRecallCacheCheck";
        public const String USE_JSON_OLD_FORMAT = "UseJsonOldformat";
        /// <summary>
        /// Fixed text equal to the identifier.
        /// </summary>
        public const string DCUBE_DATASOURCE_TYPE_MAP = "DCUBE_DATASOURCE_TYPE_MAP";

        #endregion

        #region DCubeWebService

        /// <summary>
        /// One placeholder: "8" gives "SYNC_WEB_FOLDER_ID_FOR_SUBCLIENT_8".
        /// </summary>
        public const String SYNC_WEB_FOLDER_ID_FOR_SUBCLIENT = "SYNC_WEB_FOLDER_ID_FOR_SUBCLIENT_{0}";
        /// <summary>
        /// Pascal case with one placeholder: "3" gives "DynamicDisplayColumnsForSite_3".
        /// </summary>
        public const String DYNAMIC_DISPLAY_COLUMN_LIST_FOR_SITE = "DynamicDisplayColumnsForSite_{0}";
        /// <summary>
        /// Shares the "ForSite_{0}" ending with the previous format but a different prefix, so the
        /// same argument gives different text.
        /// </summary>
        public const String DB_CALL_LOCK_OF_COLUMN_CONFIG_FOR_SITE = "DBCallLockOfColumnConfigForSite_{0}";
        /// <summary>
        /// One placeholder: "host1" gives "TPPMRunningPort_host1".
        /// </summary>
        public const string TPPM_RUNNING_PORT = "TPPMRunningPort_{0}";
        public const string AUTO_DETECT_USER_SEARCH_ENGINE = "AUTO_DETECT_USER_SEARCH_ENGINE";
        public const string CASE_SENSITIVITY_FOR_SUBCLIENT = "CASE_SENSITIVITY_FOR_SUBCLIENT";
        /// <summary>
        /// The value takes no argument even though the identifier names a subclient.
        /// </summary>
        public const String VM_DETAILS_FOR_SUBCLIENT = "VM_DETAILS_FOR_SUBCLIENT";
        public const String DELIMITER_FOR_SUBCLIENT = "DELIMITER_FOR_SUBCLIENT";
        public const String EDGE_SUBCLIENT_ID_FOR_USER_ID = "EDGE_SUBCLIENT_ID_FOR_USER_ID";
        /// <summary>
        /// Two placeholders: 3 and 17 give "SECURITY_ASSOCIATION_FOR_ENTITY_3_17".
        /// </summary>
        public const String SECURITY_ASSOCIATION_FOR_ENTITY = "SECURITY_ASSOCIATION_FOR_ENTITY_{0}_{1}";
        public const string OBJECT_STORE_TYPE_FOR_SUBCLIENT_ID = "OBJECT_STORE_TYPE_FOR_SUBCLIENT_ID";
        /// <summary>
        /// One placeholder: "1" gives "IS_HEALTH_CARE_OBJECT_STORE_1".
        /// </summary>
        public const String IS_HEALTH_CARE_OBJECT_STORE = "IS_HEALTH_CARE_OBJECT_STORE_{0}";
        public const string PERMISSION_CHECK_ENABLED_FOR_CLIENT = "PERMISSION_CHECK_ENABLED_FOR_CLIENT";
        public const string EDGE_BULK_DELETE_THRESHOLD = "EDGE_BULK_DELETE_THRESHOLD";
        public const string REST_API_USE_FORMAT_ELEMENT_BASED = "REST_API_USE_FORMAT_ELEMENT_BASED";
        public const string INDEXING_CLIENT_TYPE_FOR_SUBCLIENT_ID = "INDEXING_CLIENT_TYPE_FOR_SUBCLIENT_ID";
        /// <summary>
        /// Pascal-case value "IgnoreUserNameInTag" that differs from the identifier in case and in
        /// "TAGNAME".
        /// </summary>
        public const string IGNORE_USERNAME_IN_TAGNAME = "IgnoreUserNameInTag";

        public const string EDISCOVERY_TASK_SEARCH_MAX_DEPTH = "EDISCOVERY_TASK_SEARCH_MAX_DEPTH";
        public const string EDISCOVERY_ENABLE_DEFAULT_SEARCH_FIELD = "EDISCOVERY_ENABLE_DEFAULT_SEARCH_FIELD";
        /// <summary>
        /// Pascal-case value that says "Repository" and "Browse" where the identifier says
        /// "REPO_BROWSE".
        /// </summary>
        public const string RESTRICT_WEB_SERVER_REPO_BROWSE = "RestrictWebServerRepositoryBrowse";

        #endregion

        #region WebServerDWSearch

        /// <summary>
        /// The value adds "WEBSERVER_" that the identifier does not have: "7" gives
        /// "INSTALL_PATH_FOR_WEBSERVER_CLIENT_7".
        /// </summary>
        public const String INSTALL_PATH_FOR_CLIENT = "INSTALL_PATH_FOR_WEBSERVER_CLIENT_{0}";
        /// <summary>
        /// One placeholder: "7" gives "PACKAGEIDS_7".
        /// </summary>
        public const String PACKAGEIDS = "PACKAGEIDS_{0}";
        public const String WEB_SERVER_REPOSITORY_BROWSE_PATH = "WebServerRepositoryBrowsePath";
        /// <summary>
        /// Pascal-case value equal in words to the identifier.
        /// </summary>
        public const String HARD_DELETE_INDEXSERVER_COLLECTION = "HardDeleteIndexServerCollection";
        public const string JOBS_IN_LAST_X_DAYS = "JobsInLastXDays";
        public const string ALLOW_MULTIPLE_CRAWL_PER_CLIENT = "ALLOW_MULTIPLE_CRAWL_PER_CLIENT";
        public const string COMPLIANCE_SEARCH_INDEX_SERVER_ROLES = "ComplianceSearchIndexServerRoles";
        /// <summary>
        /// Pascal-case value with no placeholder.
        /// </summary>
        public const String GET_EE_STATUS_IN_JOB_STATUS = "GetEEStatusInJobStatus";
        #endregion

        #region SearchWorkerThread
        /// <summary>
        /// Pascal-case value with no placeholder.
        /// </summary>
        public const String GENERATE_ORIGINAL_ATTACHMENT_DURING_CI = "GenerateOriginalAttachmentDuringCI";
        #endregion

        #region BaseCIStateCache

        /// <summary>
        /// The placeholder follows "Type" with no separator: "5" gives
        /// "IndexServerCollectionsOfType5".
        /// </summary>
        public const String INDEX_SERVER_COLLECTIONS_FOR_TYPE = "IndexServerCollectionsOfType{0}";
        /// <summary>
        /// This and the next three values share the "CIStatus" prefix and differ only in their last
        /// word.
        /// </summary>
        public const String CI_STATUS_SUCCESS = "CIStatusSuccess";
        public const String CI_STATUS_SKIPPED = "CIStatusSkipped";
        public const String CI_STATUS_FAILED = "CIStatusFailed";
        public const String CI_STATUS_TO_BE_CIED = "CIStatusToBeCIed";
        /// <summary>
        /// Pascal-case value with no placeholder.
        /// </summary>
        public const String ENABLE_MANAGEDSYNC_OUTLOOK_CONTENTSTORE = "EnableManagedSyncForOutlookContentStore";

        #endregion

        #region BaseConstants

        /// <summary>
        /// Fixed text; COMMCELL_NUMBER_FOR_CCID holds a separate, placeholder-based value.
        /// </summary>
        public const String COMMCELL_NUMBER = "COMMCELL_NUMBER";

        #endregion

        #region WebSearchHelper

        /// <summary>
        /// Fixed text equal to the identifier.
        /// </summary>
        public const string USERGROUP_SERVICETYPE_BY_USERGUID = "USERGROUP_SERVICETYPE_BY_USERGUID";
        /// <summary>
        /// Five placeholders joined by underscores: arguments 1, 2, 3, 4, 5 give
        /// "GET_CI_SERVER_SUBCLIENT_1_2_3_4_5".
        /// </summary>
        public const String GET_CI_SERVER_SUBCLIENT = "GET_CI_SERVER_SUBCLIENT_{0}_{1}_{2}_{3}_{4}";
        /// <summary>
        /// Nine placeholders with the same prefix as the previous format, so its first five
        /// arguments produce that format's whole text before a further "_…" tail; passing only five
        /// arguments here makes String.Format throw.
        /// </summary>
        public const String GET_CI_SERVER_SUBCLIENT_EE = "GET_CI_SERVER_SUBCLIENT_{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}_{8}";
        /// <summary>
        /// One placeholder: "6" gives "GET_CLOUD_COLLECTION_SEARCH_6".
        /// </summary>
        public const String GET_CLOUD_COLLECTION_SEARCH = "GET_CLOUD_COLLECTION_SEARCH_{0}";
        public const String EXCLUDE_CASE_MGR_FROM_COMPLIANCE_SEARCH = "ExcludeCaseClientsFromComplianceSearch";
        /// <summary>
        /// Pascal-case value with no placeholder.
        /// </summary>
        public const String MAX_SIZE_ALLOWED_EXPORT_EXCHANGE_CLIENT = "MaxSizeAllowedToExportForExchangeClient";

        #endregion

        #region ClientUtils
        /// <summary>
        /// One placeholder: "2" gives "SubclientDataSourceInfoForSearch_2".
        /// </summary>
        public const String SUBCLIENT_DATASOURCE_INFO_FOR_SEARCH = "SubclientDataSourceInfoForSearch_{0}";
        /// <summary>
        /// Same "ForSearch_{0}" ending as the previous format, with a different prefix.
        /// </summary>
        public const String DATASOURCE_COLLECTION_INFO_FOR_SEARCH = "DataSourceCollectionInfoForSearch_{0}";

        #endregion

        #region SearchSessionManager
        /// <summary>
        /// The value drops "BY_ID": "s1" gives "SESSION_INFO_s1".
        /// </summary>
        public const String SESSION_INFO_BY_ID = "SESSION_INFO_{0}";
        /// <summary>
        /// No separator before the placeholder: "s1" gives "USERINFO_FOR_SESSIONs1".
        /// </summary>
        public const String USERINFO_BY_SESSION_ID = "USERINFO_FOR_SESSION{0}";
        /// <summary>
        /// One placeholder: "g1" gives "USERINFO_FOR_g1".
        /// </summary>
        public const String USERINFO_FOR_USERGUID = "USERINFO_FOR_{0}";
        /// <summary>
        /// Holds exactly the same text as USERGUID_FOR_USERID on the next line, so both give the
        /// same result for the same argument, e.g. "5" gives "UserGUID_FOR_5" through either.
        /// </summary>
        public const String USERGUID_FOR_LOGINNAME = "UserGUID_FOR_{0}";
        public const String USERGUID_FOR_USERID = "UserGUID_FOR_{0}";
        /// <summary>
        /// One placeholder: "5" gives "USEREMAIL_FOR_5".
        /// </summary>
        public const String USEREMAIL_FOR_ID = "USEREMAIL_FOR_{0}";
        public const String USERDISPLAYNAME_FOR_ID = "USERDISPLAYNAME_FOR_{0}";
        /// <summary>
        /// The word "OBJECT" keeps this result apart from USERINFO_FOR_USERGUID: "g1" gives
        /// "USERINFO_OBJECT_FOR_g1".
        /// </summary>
        public const String USERINFO_OBJECT_FOR_USERGUID = "USERINFO_OBJECT_FOR_{0}";
        /// <summary>
        /// One placeholder: "g1" gives "CAPABILITY_MASK_FOR_g1".
        /// </summary>
        public const String CAPABILITY_MASK_FOR_USERGUID = "CAPABILITY_MASK_FOR_{0}";
        /// <summary>
        /// This and the next format differ by "CS_CLIENT_NAME" against "CSNAME", so the same token
        /// argument gives two different texts.
        /// </summary>
        public const String CSNAME_FOR_USER_TOKEN = "CSNAME_FOR_USER_TOKEN_{0}";
        public const String CS_CLIENT_NAME_FOR_USER_TOKEN = "CS_CLIENT_NAME_FOR_USER_TOKEN_{0}";
        /// <summary>
        /// One placeholder: "s1" gives "TIME_OUT_FOR_SESSION_s1".
        /// </summary>
        public const String TIME_OUT_FOR_SESSION = "TIME_OUT_FOR_SESSION_{0}";
        /// <summary>
        /// The double underscore is only in the identifier; the value takes two arguments, e.g. "u"
        /// and "c" give "AWS_TOKEN_FOR_USER_u_AND_CLIENT_c".
        /// </summary>
        public const String AWS_TOKEN_FOR_GIVEN__USER_AND_CLIENT = "AWS_TOKEN_FOR_USER_{0}_AND_CLIENT_{1}";
        public const String EXCHANGE_DELEGATES_FOR_USER = "EXCHANGE_DELEGATES_FOR_USER_{0}";
        /// <summary>
        /// One placeholder: "g1" gives "USERGROUPINFO_FOR_g1".
        /// </summary>
        public const String USERGROUPINFO_FOR_GUID = "USERGROUPINFO_FOR_{0}";
        /// <summary>
        /// No separator before the placeholder: 42 gives "UserId42".
        /// </summary>
        public const String USERID_CUSTOM_ENTITY = "UserId{0}";
        public const String SID_INFO_OF_USER = "SIDs_OF_USER_{0}";
        /// <summary>
        /// Fixed text with no placeholder, unlike SID_INFO_OF_USER above it.
        /// </summary>
        public const String SID_INFO_OF_USER_BY_NAME = "SIDs_OF_USER_BY_NAME";
        public const String LN_USER_CANONICAL_AND_MAILFILE_NAME = "LN_USER_CANONICAL_AND_MAILFILE_NAME_{0}";
        /// <summary>
        /// One placeholder: "5" gives "USER_FULL_INFO_FOR_5".
        /// </summary>
        public const string USER_FULL_INFO_FOR_USER_ID = "USER_FULL_INFO_FOR_{0}";

        #endregion

        #region SecurityHandler
        /// <summary>
        /// Lower camel case "loginName" with no placeholder.
        /// </summary>
        public const String LOGIN_NAME_FOR_USERGUID = "loginName";
        /// <summary>
        /// Starts with a placeholder and has three: "a", "b", "c" give "a_b_security_datatable_c".
        /// </summary>
        public const String SECURITY_DATATABLE_FOR_USER = "{0}_{1}_security_datatable_{2}";
        /// <summary>
        /// Takes two arguments where its neighbours take three: "a", "b" give
        /// "a_b_security_capability_mask".
        /// </summary>
        public const String SECURITY_CAPABILITY_MASK_FOR_USER = "{0}_{1}_security_capability_mask";
        /// <summary>
        /// Same three placeholders as SECURITY_DATATABLE_FOR_USER, with "_in_progress" before the
        /// last one: "a", "b", "c" give "a_b_security_datatable_in_progress_c".
        /// </summary>
        public const String SECURITY_DATATABLE_FOR_USER_IN_PROGRESS = "{0}_{1}_security_datatable_in_progress_{2}";
        public const String SECURITY_OBJECT_FOR_USER = "{0}_{1}_security_object_{2}";
        /// <summary>
        /// The value reads "inprogress_lock" while SECURITY_DATATABLE_FOR_USER_IN_PROGRESS reads
        /// "in_progress", so the two never line up.
        /// </summary>
        public const String SECURITY_OBJECT_FOR_USER_IN_PROGRESS = "{0}_{1}_security_object_inprogress_lock_{2}";
        /// <summary>
        /// Two placeholders: "u" and "3" give "UserPermittedCloudIds_u_3".
        /// </summary>
        public const String USER_PERMITTED_CLOUDIDS = "UserPermittedCloudIds_{0}_{1}";

        #endregion

        #region SIMIndexSearchHelper

        public const String LN_BROWSE_PATH = "LN_BROWSE_PATH";
        public const String CLIENT_ITEM_LIST = "CLIENT_ITEM_LIST";

        #endregion

        #region SolrSuggestionutils

        /// <summary>
        /// Three placeholders: "a", "b", "c" give "SearchRequest_For_Suggestion_a_b_c".
        /// </summary>
        public const string SEARCHREQUEST_FOR_SUGGESTION_WITH_SITEMODE = "SearchRequest_For_Suggestion_{0}_{1}_{2}";

        #endregion

        #region WebSearchSIMHandler

        /// <summary>
        /// One placeholder: "x" gives "SOLR_Searcher_x".
        /// </summary>
        public const string SOLR_SEARCHER_OBJECT = "SOLR_Searcher_{0}";
        public const string SOLR_EXPORT_FIELD_MAP = "SOLR_Export_Field_{0}"; 
        /// <summary>
        /// Lower camel value with two placeholders: "u" and "1" give "getDefaultCIServers_u_1".
        /// </summary>
        public const string DEFAULT_CI_SERVER_FOR_USER = "getDefaultCIServers_{0}_{1}";
        /// <summary>
        /// Fixed text "CANONICAL_NAME" with no placeholder.
        /// </summary>
        public const String CANONICAL_NAME_USERGUID = "CANONICAL_NAME";
        public const String PRIMARY_SMTP_ADDRESSES_BY_USERGUID = "PRIMARY_SMTP_ADDRESSES_BY_USERGUID_{0}";
        #endregion

        #region DiscoveryResponseUtil

        /// <summary>
        /// The value reverses the identifier's word order: "u" gives "TAGS_FOR_USER_u".
        /// </summary>
        public const String USER_TAGS = "TAGS_FOR_USER_{0}";
        public const String DISCOVERY_RESPONSE = "DISCOVERY_RESPONSE";
        /// <summary>
        /// This placeholder format and the fixed value on the next line share the
        /// "JAVA_GUI_DISCOVERY_" prefix but never equal each other.
        /// </summary>
        public const String JAVA_GUI_DISCOVERY_SEARCH_FILTER = "JAVA_GUI_DISCOVERY_SEARCH_FILTER_{0}";
        public const String JAVA_GUI_DISCOVERY_VALID = "JAVA_GUI_DISCOVERY_VALID";
        /// <summary>
        /// One placeholder: "5" gives "DEFAULT_CONTAINER_5".
        /// </summary>
        public const String DEFAULT_CONTAINER = "DEFAULT_CONTAINER_{0}";

        #endregion

        #region UserSearchHandlerBase

        /// <summary>
        /// One placeholder: "x" gives "SMTP_TO_GUIDS_MAPPING_x".
        /// </summary>
        public const String SMTP_TO_GUIDS_MAPPING = "SMTP_TO_GUIDS_MAPPING_{0}";
        public const String USERGUID_TO_DISPLAY_NAME_MAPPING = "USERGUID_TO_DISPLAY_NAME_MAPPING_{0}";
        /// <summary>
        /// One placeholder: "x" gives "USER_GROUP_MAPPING_x".
        /// </summary>
        public const String USER_GROUP_MAPPING = "USER_GROUP_MAPPING_{0}";

        #endregion

        #region WebSearchNDBHandler

        /// <summary>
        /// The value drops "USER": "g1" gives "DATASOURCEINFO_FOR_g1".
        /// </summary>
        public const string DATASOURCEINFO_FOR_USER = "DATASOURCEINFO_FOR_{0}";

        #endregion

        #region MemberServersCache

        /// <summary>
        /// One placeholder: "2" gives "WEBCONSOLE_URL_COMMCELL_2".
        /// </summary>
        public const String WEBCONSOLE_URL_COMMCELL = "WEBCONSOLE_URL_COMMCELL_{0}";
        /// <summary>
        /// The value drops "INITIALIZE": "c1" gives "CA_CLIENT_TPPM_c1".
        /// </summary>
        public const String CA_CLIENT_TPPM_INITIALIZE = "CA_CLIENT_TPPM_{0}";

        #endregion

        #region CustomSearchViewManager

        /// <summary>
        /// Three placeholders with no separator after the words: 1, 2, 3 give
        /// "CustomSearchView1_User2_With_Capability3".
        /// </summary>
        public const String CUSTOM_SEARCH_VIEW_DATA_OF_USER_WITH_PERMISSION = "CustomSearchView{0}_User{1}_With_Capability{2}";

        #endregion

        #region FederatedSearchUtils

        /// <summary>
        /// One placeholder: "1" gives "DATASOURCEINFO_FOR_COMMON_DS_1".
        /// </summary>
        public const String DATASOURCEINFO_FOR_COMMON_DS = "DATASOURCEINFO_FOR_COMMON_DS_{0}";
        /// <summary>
        /// The value "HANDLERINFO_{0}" does not contain the identifier's "WITH_EXCUTE".
        /// </summary>
        public const String HANDLER_INFO_WITH_EXCUTE = "HANDLERINFO_{0}";
        /// <summary>
        /// Two placeholders: "a", "b" give "FEDERATED_INFO_a_b".
        /// </summary>
        public const String FEDERATED_SEARCHVIEW_INFO = "FEDERATED_INFO_{0}_{1}";
        /// <summary>
        /// One placeholder, sharing "FEDERATED_INFO" with the previous format after a "DYNAMIC_"
        /// prefix.
        /// </summary>
        public const String DYNAMIC_FEDERATED_SEARCHVIEW_INFO = "DYNAMIC_FEDERATED_INFO_{0}";
        public const String DYNAMIC_HANDLER_INFO = "DYNAMIC_HANDLER_INFO_{0}";
        public const String ENTITY_TYPE_ID_FOR_NAME = "ENTITY_TYPE_ID_FOR_NAME_{0}";
        /// <summary>
        /// Two placeholders: "a", "b" give "FLA_CLIENT_STATS_a_b".
        /// </summary>
        public const String FLA_CLIENT_STATS = "FLA_CLIENT_STATS_{0}_{1}";

        #endregion

        #region IntefacingUsersUtil

        /// <summary>
        /// The value drops "LOGGED_IN": "u" gives "USER_SID_u".
        /// </summary>
        public const String LOGGED_IN_USER_SID = "USER_SID_{0}";
        public const String LOGGED_IN_USER_PROVIDER = "PROVIDER_FOR_{0}";

        #endregion

        #region SendEmail

        /// <summary>
        /// Placeholder form of the next constant, which holds the same text without "_{0}".
        /// </summary>
        public const String SHARD_SOLR_URLS_FOR_MULTINODEDSID = "SHARD_SOLR_URLS_FOR_MULTINODEDSID_{0}";
        public const String SHARD_SOLR_URLS_FOR_MULTINODEDSID_ENTITY = "SHARD_SOLR_URLS_FOR_MULTINODEDSID";
        /// <summary>
        /// One placeholder: "1" gives "SEARCHVIEW_STATUS_TYPE_1".
        /// </summary>
        public const String SEARCHVIEW_STATUS_TYPE = "SEARCHVIEW_STATUS_TYPE_{0}";

        #endregion

        #region SecretQuestionManagement

        /// <summary>
        /// This and the next value differ only by their last word, "SECRET" against "OTP".
        /// </summary>
        public const string DOMAINUSER_FIRSTLOGIN_SECRET = "DOMAINUSER_FIRSTLOGIN_SECRET";
        public const string DOMAINUSER_FIRSTLOGIN_OTP = "DOMAINUSER_FIRSTLOGIN_OTP";

        #endregion

        #region DIUtil

        /// <summary>
        /// Placeholder sits in the middle: "7" gives "DATASOURCE_7_HANDLER".
        /// </summary>
        public const string DATASOURCE_DEFAULT_HANDLER = "DATASOURCE_{0}_HANDLER";
        /// <summary>
        /// One placeholder: "bob" gives "TEMP_USERINFO_FOR_USERNAME_bob".
        /// </summary>
        public const string TEMP_USERINFO_FOR_USERNAME = "TEMP_USERINFO_FOR_USERNAME_{0}";

        #endregion

        #region CiServerNodesUtil

        /// <summary>
        /// Fixed text equal to the identifier.
        /// </summary>
        public const string ALL_CISERVER_OBJECTS = "ALL_CISERVER_OBJECTS";
        /// <summary>
        /// One placeholder: "3" gives "UI_CISERVER_OBJECTS_3".
        /// </summary>
        public const string UI_CISERVER_OBJECTS = "UI_CISERVER_OBJECTS_{0}";
        public const string ADMIN_CISERVER_NODES = "ADMIN_CISERVER_NODES";
        public const string FLAT_CISERVER_LIST = "FLAT_CISERVER_LIST";
        public const string FLAT_FLASERVER_LIST = "FLAT_FLASERVER_LIST";
        /// <summary>
        /// One placeholder: "3" gives "CISERVER_FOR_3".
        /// </summary>
        public const string CISERVER_FOR_CLOUDID = "CISERVER_FOR_{0}";
        /// <summary>
        /// The identifier names a client id but the format takes two arguments: 4 and 5 give
        /// "CISERVER_FOR_CLIENTID_AND_CLOUDID_4_5".
        /// </summary>
        public const string CISERVER_FOR_CLIENTID = "CISERVER_FOR_CLIENTID_AND_CLOUDID_{0}_{1}";
        public const string CISERVER_FOR_CLIENTID_WITH_NON_ADMIN_NODE = "CISERVER_FOR_CLIENTID_WITH_NON_ADMIN_NODE_{0}";
        /// <summary>
        /// This format and the next share "CI_SERVER_NODES_INFO_{0}_{1}", the next adding a "UI_"
        /// prefix.
        /// </summary>
        public const string CI_SERVER_NODES_INFO_KEY_FORMAT = "CI_SERVER_NODES_INFO_{0}_{1}";
        public const string UI_CI_SERVER_NODES_INFO_KEY_FORMAT = "UI_CI_SERVER_NODES_INFO_{0}_{1}";
        public const string CI_SERVER_WITH_SIM_PACKAGE_ID = "CI_SERVER_WITH_SIM_PACKAGE_ID_{0}";
        #endregion

        #region LanguageUtil

        /// <summary>
        /// No separator before the placeholder: 7 gives "LANGUAGE_FOR_CLOUD_ID7".
        /// </summary>
        public const string LANGUAGE_FOR_CLOUD_ID = "LANGUAGE_FOR_CLOUD_ID{0}";

        #endregion

        #region BaseSessionUtils

        /// <summary>
        /// The whole format is "{0}", so formatting returns the argument's text unchanged, e.g.
        /// "abc" gives "abc".
        /// </summary>
        public const string SESSION_ID = "{0}";
        /// <summary>
        /// Fixed text; the value ends "_WITH_UTCDATE", which the identifier does not show.
        /// </summary>
        public const string SESSION_ID_MAP = "SESSION_ID_MAP_WITH_UTCDATE";

        #endregion

        #region CvSearchConverter

        /// <summary>
        /// One placeholder: "9" gives "CloudId_For_AfileID_9".
        /// </summary>
        public const String CLOUDID_FOR_AFILEID = "CloudId_For_AfileID_{0}";

        #endregion

        #region ClientSecurityUtils

        public const String SITE_MODE_FOR_USER = "SiteMode_For_User";
        /// <summary>
        /// One placeholder: "3" gives "Security_Fields_For_SubClient_3".
        /// </summary>
        public const String PREVIEW_SECURITY_FIELDS_FOR_SUBCLIENT = "Security_Fields_For_SubClient_{0}";

        #endregion

        #region DiscoverySync

        /// <summary>
        /// One placeholder: "3" gives "SCHEMA_DSID_3".
        /// </summary>
        public const String SCHEMA_SYNC_DATASOURCEID = "SCHEMA_DSID_{0}";
        /// <summary>
        /// Two placeholders: "1", "c" give "SCHEMA_CLID_1_COLL_c".
        /// </summary>
        public const String SCHEMA_SYNC_CLOUD_COLLECTION = "SCHEMA_CLID_{0}_COLL_{1}";

        #endregion

        #region CachedEntryFactoryConfiguration

        //Get collection of property for cloud plan/subtype and type
        public const String CLOUD_PROPERTY_COLLECTION_LIST = "CLOUD_{0}_Type{1}_SubType{2}_PROPERTY_{3}_{4}_COLLECTION";

        //Get collection of role to entity id list
        //Key 1: cloudId
        //Key 2: Table name: roleTable.ToString()
        //Key 3: field name: fieldName
        public const String CLOUD_ROLE_COLLECTION_LIST = "CLOUD_{0}_ROLE_{1}_{2}_COLLECTION";

        #endregion

        #region

        /// <summary>
        /// Pascal-case value "AuditInfo" with no placeholder.
        /// </summary>
        public const string AUDIT_INFO = "AuditInfo";

        #endregion

        #region CaseManagerUtil

        /// <summary>
        /// Placeholder in the middle: "USER" gives "REMOVE_USER_CACHE_ENTITY".
        /// </summary>
        public const string REMOVE_CACHE_ENTITY = "REMOVE_{0}_CACHE_ENTITY";
        public const string CACHE_REFRESH_TIME_INMS = "CACHE_REFRESH_TIME_INMS";
        public const string ENABLE_CACHE_REFRESH = "ENABLE_CACHE_REFRESH";

        #endregion

        #region

        /// <summary>
        /// This group holds plain path-segment names with no separators or placeholders, e.g.
        /// "CVRecall".
        /// </summary>
        public const string RECALL_FOLDER = "CVRecall";
        public const String CI_CACHE_FOLDER = "CICache";
        public const String SYNC_UPLOAD_FOLDER = "SyncUploadCache";
        public const String SCVMM_PACKAGE = "ScvmmPackage";
        public const String EDGE_DOWNLOAD_CACHE_FOLDER = "EdgeDownloadCache";
        public const String EDGE_PREVIEW_CACHE_FOLDER = "PreviewCache";
        public const String EDGE_COLLECT_FOLDER = "EdgeCollect";
        public const String RSOLR_INDEX_FOLDER = "AnalyticsIndex";
        public const String DOWNLOADCENTER_READMEPREVIEWS_FOLDER = "DownloadCenterReadmePreviews";
        public const String PREVIEWINDEX_FOLDER = "PreviewIndex";
        public const String DATACUBE_EXPORT_FOLDER = "DataCubeExport";
        //FsCrawler download path
        public const String DATACUBE_FSCRAWLER_DOWNLOAD = "DataCubeFsCrawler";
        /// <summary>
        /// The only value in the group with a file extension, ".txt".
        /// </summary>
        public const String DATACUBE_EXPORT_STATUS_FILE = "DCExportStatus.txt";
        /// <summary>
        /// Pascal-case value with no placeholder.
        /// </summary>
        public const string BULK_JOB_FOLDER = "BulkJobs";

        #endregion

        #region RebuildSyncUtil

        /// <summary>
        /// Fixed text equal to the identifier.
        /// </summary>
        public const string ENABLE_USERSESSION_SYNC = "ENABLE_USERSESSION_SYNC";
        public const string REFRESH_CACHE_KEY = "REFRESH_CACHE_KEY";

        #endregion

        #region AdUserAttributeUtil
        /// <summary>
        /// Lower camel value "cvSecondarySmtpregKey" with no placeholder.
        /// </summary>
        public const String CV_SECONDARY_SMTP_REGKEY = "cvSecondarySmtpregKey";
        /// <summary>
        /// The value is spelled "cvSecondarsmtpDomainregKey" and must be matched exactly as
        /// written.
        /// </summary>
        public const String CV_SECONDARY_SMTP_DOMAIN_REGKEY = "cvSecondarsmtpDomainregKey";
        /// <summary>
        /// The value is spelled "sUseUserPricipalNameAsMailId" and must be matched exactly as
        /// written.
        /// </summary>
        public const String USE_USERPRINCIPALNAME_AS_MAILID = "sUseUserPricipalNameAsMailId";
        /// <summary>
        /// Two placeholders in the middle and at the end: "u", "mail" give
        /// "USER_u_AD_PROPERTY_mail".
        /// </summary>
        public const string USER_SPECIFIC_AD_PROPERTY = "USER_{0}_AD_PROPERTY_{1}";

        #endregion

        #region RTCMonStatusUtil

        /// <summary>
        /// Fixed text equal to the identifier.
        /// </summary>
        public const string RTC_SERVER_URL = "RTC_SERVER_URL";
        public const string RTC_SERVER_INACTIVE_AFTER_X_HOURS = "RTC_SERVER_INACTIVE_AFTER_X_HOURS";
        /// <summary>
        /// The value drops "INSTANCE": "s1" gives "RTC_SERVER_CONNECTION_s1".
        /// </summary>
        public const string RTC_SERVER_CONNECTION_INSTANCE = "RTC_SERVER_CONNECTION_{0}";

        #endregion

        #region SearchShardHelper

        /// <summary>
        /// One placeholder: "2" gives "SEARCH_SHARDS_2".
        /// </summary>
        public const String SEARCH_SHARDS = "SEARCH_SHARDS_{0}";

        #endregion

        #region AnalyticsEngineSearchWorkerThread
        public const string GENERIC_CONVERTER = "GenericConverter";
        /// <summary>
        /// This and the next value differ only by the word "Active".
        /// </summary>
        public const string ANALYTICS_ENGINESERVER_LIST = "AnalyticsEngineServer";
        public const string ANALYTICS_ACTIVEENGINESERVER_LIST = "AnalyticsActiveEngineServer";
        #endregion

        /// <summary>
        /// One placeholder outside any region: "t1" gives "USERNAME_FOR_TOKEN_t1".
        /// </summary>
        public const String USERNAME_FOR_TOKEN = "USERNAME_FOR_TOKEN_{0}";
        #region EmailBodyVars
        /// <summary>
        /// This and the next value differ only by the "SMTP_" prefix.
        /// </summary>
        public const String MAIL_SERVER_DETAILS = "MAIL_SERVER_DETAILS";
        public const String SMTP_MAIL_SERVER_DETAILS = "SMTP_MAIL_SERVER_DETAILS";
        /// <summary>
        /// One placeholder: "u" gives "FULLNAME_FOR_USER_u".
        /// </summary>
        public const String FULLNAME_FOR_USER = "FULLNAME_FOR_USER_{0}";
        #endregion
        /// <summary>
        /// Lower camel value "adminEmail" with no placeholder.
        /// </summary>
        public const String ADMIN_EMAIL = "adminEmail";

        #region Account lockout duration
        /// <summary>
        /// Pascal-case value with no placeholder.
        /// </summary>
        public const string ACCOUNT_LOCK_DURATION = "AccountLockDuration";
        public const string FAILED_LOGIN_ATTEMPT_LIMIT = "FailedLoginAttemptLimit";
        #endregion

        /// <summary>
        /// No separator before the placeholder: 12 gives "WorkFlow12".
        /// </summary>
        public const String WORKFLOW_ID_CLIENTID = "WorkFlow{0}";
        public const String COMMSERV_TIMEZONE = "CommServTimeZone";
        public const String OUTLOOK_COMMANDS = "OutlookCommands";
        /// <summary>
        /// No separator before the placeholder: "u" gives
        /// "VirtualExchangeInactiveSubClientsForUseru".
        /// </summary>
        public const String VIRTUAL_EXCHANGE_INACTIVE_SUBCLIENTS_FOR_USER = "VirtualExchangeInactiveSubClientsForUser{0}";
        /// <summary>
        /// Two placeholders, the first joined with no separator: "u", "1" give
        /// "VirtualExchangeSubClientsForUseru_1".
        /// </summary>
        public const String VIRTUAL_EXCHANGE_SUBCLIENTS_FOR_USER = "VirtualExchangeSubClientsForUser{0}_{1}";
        public const String VIRTUAL_EXCHANGE_SERVERS_FOR_USER = "VirtualExchangeServersForUser{0}_{1}";
        public const String VIRTUAL_EXCHANGE_JOURNAL_TYPE_SUBCLIENTS = "VirtualExchangeJournalSubClients";
        /// <summary>
        /// Two placeholders: "a", "b" give "VirtualExchangeSubClientsa_b".
        /// </summary>
        public const String VIRTUAL_EXCHANGE_SUBCLIENTS = "VirtualExchangeSubClients{0}_{1}";
        public const String VIRTUAL_EXCHANGE_CLOUDIDS = "VirtualExchangeCloudIds";
        /// <summary>
        /// One placeholder: "3" gives "VirtualExchangeMailBoxType_3".
        /// </summary>
        public const String VIRTUAL_EXCHANGE_MAILBOXTYPE = "VirtualExchangeMailBoxType_{0}";
        public const String VIRTUAL_EXCHANGE_CLOUD_SEARCH_ENGINES = "VirtualExchangeCloudSearchEngines_{0}";
        /// <summary>
        /// Placeholder in the middle: "5" gives "Subclient_5_BackupsetGUID".
        /// </summary>
        public const String SUBCLIENT_TO_BACKUPSETGUID = "Subclient_{0}_BackupsetGUID";
        public const String SUBCLIENT_MIGRATED_TO_VIRTUAL_EXCHANGE = "SubclientMigratedToVirtualExchange_{0}";
        public const String SUBCLIENT_APPTYPE = "SubClientAppType_{0}";
        public const String SUBCLIENT_BACKUPSET = "SubClientBackupSet_{0}";
        /// <summary>
        /// Two placeholders, the first joined with no separator: "a", "b" give
        /// "PreviewLocationa_b".
        /// </summary>
        public const String PREVIEW_LOCATION = "PreviewLocation{0}_{1}";
        public const String UMDSPROVIDER = "UMDSProvider_{0}";
        public const String SUBCLIENT_CLOUDID = "SubClientCloudId_{0}";
        /// <summary>
        /// Two placeholders: "a", "b" give "App_Plan_Prop_AttrVala_b".
        /// </summary>
        public const String APP_PLAN_PROP_ATTRVAL = "App_Plan_Prop_AttrVal{0}_{1}";
        /// <summary>
        /// The value keeps only "CloudId": 3 and 4 give "CloudId_3_4".
        /// </summary>
        public const String CLOUDID_FOR_SUBCLIENT_BACKUPSET = "CloudId_{0}_{1}";
        /// <summary>
        /// The value keeps only "SubClientId": 8 gives "SubClientId_8".
        /// </summary>
        public const String DEFAULT_SUBCLIENT_FOR_BACKUPSET = "SubClientId_{0}";
        /// <summary>
        /// This and the next two values share the "CaseManagerCustodianAlert" prefix and differ in
        /// their last word.
        /// </summary>
        public const String CASE_MGR_CUSTODIAN_ALERT_STATUS = "CaseManagerCustodianAlertStatus";
        public const String CASE_MGR_CUSTODIAN_ALERT_CONTENT = "CaseManagerCustodianAlertContent";
        public const String CASE_MGR_CUSTODIAN_ALERT_SENDER = "CaseManagerCustodianAlertSender";
        public const String TFA_DOC_RELATIVE_URL = "TFADocumentationRelativeURL";
        /// <summary>
        /// Value "dJOBRESULTSDIR" begins with a lowercase "d".
        /// </summary>
        public const String JOB_RESULTS_DIR = "dJOBRESULTSDIR";
        public const String DOC_URL = "LinkToDocumentationWebSite";
        /// <summary>
        /// Two placeholders: "a", "b" give "GetArchChunkByJob_a_b".
        /// </summary>
        public const string ARCH_CHUNK_INFO_FOR_JOB = "GetArchChunkByJob_{0}_{1}";
        /// <summary>
        /// One placeholder: "2" gives "ExchangeBackupsetTypesAssociatedToCloud_2".
        /// </summary>
        public const string EXCH_BACKUPSET_ASSOCIATED_CLOUD = "ExchangeBackupsetTypesAssociatedToCloud_{0}";
        public const string NEW_EXPORT_ENABLED = "NewExport";

        /// <summary>
        /// The Export… values from here share the "Export" prefix and take no arguments.
        /// </summary>
        public const string EXPORT_SYNC_MULTINODE_PROCESSING = "ExportSyncMultiNodeProcessing";
        public const string EXPORT_SYNC_MULTINODE_MERGE = "ExportSyncMultiNodeMerge";
        public const string EXPORT_ONEPASS_MERGE = "ExportOnePassMerge";
        public const string EXPORT_MAXFILES_ONEPASS_MERGE = "ExportMaxFilesOnePassMerge";
        public const string EXPORT_SYNC_GROUPINFO_MERGE = "ExportSyncGroupInfoMerge";
        public const string EXPORT_MAX_PARALLEL_MERGE = "ExportMaxParallelMerge";
        public const string EXPORT_SINGLE_CSV_MAX_KLINES = "ExportSingleCsvMaxKLines";
        public const string EXPORT_NUM_GROUPS_IN_MEM = "ExportNumGroupsInMemory";
        public const string EXPORT_MAX_SIZE_OF_GROUPS = "ExportMaxSizeOfGroups";
        public const string EXPORT_PAGE_SIZE = "ExportPageSize";
        public const string EXPORT_COMMENTS = "ExportComments";


        /// <summary>
        /// The value says "ADUser" where the identifier says "USER".
        /// </summary>
        public const string DEFAULT_USER_DOMAIN = "DefaultADUserDomain";
        /// <summary>
        /// The value "DefaultCSDomain" differs from the identifier's "GALAXY".
        /// </summary>
        public const String GALAXY_USER_DOMAIN = "DefaultCSDomain";
        public const string DOMAINLESSLOGIN = "DomainLessLoginEnabled";

        #region Activemq
        /// <summary>
        /// Value begins with a lowercase "s".
        /// </summary>
        public const string ACTIVEMQ_ADDRESS = "sActiveMQAddress";
        #endregion
        #region Location tracking
        /// <summary>
        /// Fixed value beginning with "n".
        /// </summary>
        public const string LOCATIONTRACKINGENABLED = "nLocationTrackingEnabled";
        public const string LOCATIONFORIP = "sLocationForIP_{0}";
        public const string LOCATIONFORIPENTITY = "LOCATIONFORIP";
        #endregion
        #region Shadow copy mode
        /// <summary>
        /// No separator before the placeholder: "s1" gives "CONSOLETYPE_FOR_SESSIONs1".
        /// </summary>
        public const string CONSOLETYPE_FOR_SESSION = "CONSOLETYPE_FOR_SESSION{0}";
        #endregion

        #region Link Sharing
        /// <summary>
        /// Login Name for Global Share user
        /// </summary>
        public const string PUBLIC_SHARE_USER_ID = "PublicSharingUserId";
        #endregion

        #region MongoDB Repository

        /// <summary>
        /// One placeholder: "c1" gives "MONGOCONNECTIONSTRING_FOR_CLIENT_c1".
        /// </summary>
        public const string MONGO_CONNECTION_STRING = "MONGOCONNECTIONSTRING_FOR_CLIENT_{0}";
        /// <summary>
        /// The value "UserDN_{0}" drops the identifier's "USERGUID".
        /// </summary>
        public const string USERDN_USERGUID = "UserDN_{0}";

        #endregion

        #region Moniker Browse
        /// <summary>
        /// One placeholder: "x" gives "MonikerValues_x".
        /// </summary>
        public const String MONIKER_VALUES = "MonikerValues_{0}";
        /// <summary>
        /// The two placeholders have no separator, so "1","23" and "12","3" both give
        /// "MonikerNames_123".
        /// </summary>
        public const String MONIKER_NAMES = "MonikerNames_{0}{1}";

        #endregion

        #region Configure Preview Generation From Index

        ///<summary>
        ///This flag indicates whether "SEARCH -> THUMBNAIL_REQUEST" operation definition would add an another
        ///operation "SEARCH -> THUMBNAIL_REQUEST_DM" to generate "Common Preview" from index on the fly
        ///</summary>
        public const string GENERATE_COMMON_PREVIEW = "sGenerateCommonPreview";

        ///<summary>
        ///This flag indicates whether common preview should be generated from index for this subclient
        ///</summary>
        public const string USE_CI_PREVIEW = "sUseCIPreview";

        ///<summary>
        ///Specifies the no to times to retry common preview generation via solr in case of failures THUMBNAIL_REQUEST_FAILED etc.
        ///</summary>
        public const string PREVIEW_FAILURE_RETRY_COUNT = "nPreviewFailureRetryCount";

        ///<summary>
        ///Specifies the gap between each retry in preview generation via solr in case of failures THUMBNAIL_REQUEST_MAYBE_RETRY etc.
        ///</summary>
        public const string PREVIEW_FAILURE_RETRY_GAP = "nPreviewFailureRetryGap";

        ///<summary>
        ///Specifies the compression level to be used while compressing common preview
        ///</summary>
        public const string PREVIEW_COMPRESSION_LEVEL = "nPreviewCompressionLevel";

        ///<summary>
        ///Specifies the compression method to be used while compressing common preview
        ///</summary>
        public const string PREVIEW_COMPRESSION_METHOD = "nPreviewCompressionMethod";
        #endregion

        #region DeltaSync IDP

        ///<summary>
        /// To fetch the comma separated list of remote cs in DeltaSync setup(Needed only at master side)
        /// The remote cs names provided should be matching with the cs name configured in "EnableCrossCSLogin" API on Master
        ///</summary>
        public const string REMOTE_CS_LIST = "RemoteCSList_{0}";

        ///<summary>
        /// To fetch the name of the global idp(Needed at master and mirror side)
        /// The name provided in the API should match with what's configured in "EnableCrossCSLogin" API on Master
        ///</summary>
        public const string GLOBAL_IDP_NAME = "GlobalIDPName";

        ///<summary>
        /// To fetch the name of the sourc cs for deltasync(Needed at master and mirror side)
        /// The name provided in this API should match with the cs name configured in "EnableCrossCSLogin" API on Master
        ///</summary>
        public const string LOCAL_CS_NAME = "LocalCSName";

        ///<summary>
        /// To fetch the hostname or ip of the source cs for deltasync(Needed at master and mirror side)
        /// The name provided in this API should match with the cs hostname configured in "EnableCrossCSLogin" API on Master
        ///</summary>
        public const string LOCAL_CS_HOSTNAME = "LocalCSHostName";

        ///<summary>
        /// To fetch the name of the webserver(client) in the current instance
        ///</summary>
        public const string CLIENT_NAME = "CLIENT_NAME";
        #endregion

        #region CacheDM2CacheAccessInfo
        /// <summary>
        /// Starts with a placeholder: "a" gives "a_DM2CacheAccessInfo".
        /// </summary>
        public const string CACHE_DM2CACHE_ACCESS_INFO = "{0}_DM2CacheAccessInfo";
        #endregion

        #region Secured MongoDB repository

        ///<summary>
        ///This flag indicates whether Secured MongoDB repository is enabled
        ///</summary>
        public const string MONGO_SSL_ENABLED = "enabledSSLMongoDB";

        #endregion

        #region StreamResults

        /// <summary>
        /// One placeholder: "9" gives "StreamResultsId_9".
        /// </summary>
        public const string STREAM_RESULTS_ID = "StreamResultsId_{0}";

        #endregion

        #region Network CVClientInfo
        /// <summary>
        /// Short value with two placeholders: "a", "b" give "NW_a_b".
        /// </summary>
        public const string CV_NETWORK_CLIENT_CONNECTION_OPTION = "NW_{0}_{1}";
        #endregion
        #region OwnerSecurity

        /// <summary>
        /// Two placeholders: "a", "b" give "qOwnerSecurityFilter_a_b".
        /// </summary>
        public const String OWNER_SECURITY_FILTER = "qOwnerSecurityFilter_{0}_{1}";
        #endregion

        #region Exchange Index server display mode

        public const string EXCHANGE_INDEX_SERVER_DISPLAY_MODE = "ExchangeIndexServerDisplayMode";
        /// <summary>
        /// One placeholder: "u" gives "ExchangeCoreForUser_u".
        /// </summary>
        public const string EXCHANGE_CORE_FOR_USER = "ExchangeCoreForUser_{0}";
        #endregion

        #region Mail User Settings
        /// <summary>
        /// Value begins with "n" and differs from the identifier in word order.
        /// </summary>
        public const string ABS_EXPIRY_TO_FETCH_DELEGATE_IN_MIN = "nAbsExpirationTimeToFetchDelegatesInMins";
        #endregion

        #region Preview attachment - is list
        /// <summary>
        /// Value begins with "s" with no placeholder.
        /// </summary>
        public const string PREVIEW_COMPRESSION_USE_DOTNET_ZIP = "sUseDotNetZipForPreviewCompression";
        #endregion

        #region EDiscovery Options
        /// <summary>
        /// Same two-placeholder shape as the next format with a different prefix: "1", "2" give
        /// "Task_1_2" here and "ReviewSet_1_2" there.
        /// </summary>
        public const string EDISCOVERY_TASK_PERMISSION_OPTION = "Task_{0}_{1}";
        public const string EDISCOVERY_REVIEWSET_PERMISSION_OPTION = "ReviewSet_{0}_{1}";
        /// <summary>
        /// One placeholder: "1" gives "TaskProperties_1".
        /// </summary>
        public const string EDISCOVERY_TASKPROPERTIES_MAP = "TaskProperties_{0}";
        public const string EDISCOVERY_TASKOWNER = "TaskOwnerId_{0}";
        /// <summary>
        /// Fixed Pascal-case value with no placeholder.
        /// </summary>
        public const string EDISCOVERY_TASK_EXPORT_CACHE_FOLDER = "EDiscoveryExportCache";
        public const string EDISCOVERY_DATASOURCE_INX_FIELD_LIST = "EDiscoveryDatasourceIdxFieldList_{0}";
        public const string EDISCOVERY_DATASOURCE_ACCESS_NODE = "EdiscoveryAccessNode";
        public const string EDISCOVERY_ENABLE_NEW_CODE = "EnableEdiscoveryNewCode";
        public const string EDISCOVERY_TASK_ONLY_SHOW_FS = "bEdiscoveryOnlyShowFsResult";
        /// <summary>
        /// One placeholder: "3" gives "BackupSetOffice365Cred_3".
        /// </summary>
        public const string EDISCOVERY_OFFICE365_CREDENTIAL = "BackupSetOffice365Cred_{0}";
        public const string EDISCOVERY_USER_SHAREPOINT_BACKUPSET = "UserSharepointBKS_{0}_{1}";
        /// <summary>
        /// Three placeholders: "a", "b", "c" give "Workflow_a_b_c".
        /// </summary>
        public const string HAS_WORKFLOW_PERMISSION = "Workflow_{0}_{1}_{2}";
        public const string ACTIVATE_SHOW_ALL_SHAREPOINT_BACKUPSETS = "bShowAllSharepointBackupsets";
        #endregion

        #region Analytics Plan configurations status
        /// <summary>
        /// Placeholder in the middle: "4" gives "Analytics_Plan_4_EE_CE".
        /// </summary>
        public const string ANALYTICS_PLAN_CONFIG_CHECK = "Analytics_Plan_{0}_EE_CE";
        #endregion

        #region GDPR App
        /// <summary>
        /// Value begins with "s" with no placeholder.
        /// </summary>
        public const string GDPR_DUMMY_USER_PASS = "sGDPRDummyUserPassword";
        #endregion

        #region Web Logging Config
        public const string LOG_WEBSERVER_SESSION_INFO = "LogWebserverSessionInfo";
        #endregion

        #region CA Client Export Consts
        /// <summary>
        /// The value "SubClientDataSources" is Pascal case, unlike the identifier.
        /// </summary>
        public const String SUBCLIENT_DATASOURCE_LIST = "SubClientDataSources";
        public const String REUSE_ACCESS_NODE = "ReuseAccessNode";
        #endregion
        /// <summary>
        /// These two values begin with "b" and sit outside any region.
        /// </summary>
        public const string ENABLE_CVCLOUD = "bEnableCvCloudForVSA";
        public const string DONT_TURN_ON_REFERRALS = "bDontTurnOnReferrals";

        #region DNC D-Cube Policy object
        /// <summary>
        /// This and the next value differ only by "Policy" against "Plan".
        /// </summary>
        public const string DATA_CLASS_POLICY_LIST = "DataClassPolicyList";
        public const string DATA_CLASS_PLAN_LIST = "DataClassPlanList";
        #endregion

        #region Client Management
        /// <summary>
        /// One placeholder: "5" gives "SimOperatingSystemId_5".
        /// </summary>
        public const string CLIENT_SIM_OPERATING_SYSTEM_ID = "SimOperatingSystemId_{0}";
        public const string CLIENT_FS_AGENT_APPTYPE = "ClientFSAgentAppType_{0}";
        public const string EXCHANGE_RETENTION_TAGS = "ExchangeRetentionTags";
        public const string EXCHANGE_RETENTION_TAG_DETAILS = "ExchangeRetentionTagDetails";
        /// <summary>
        /// This and the next format differ only by "Details" against "GUID".
        /// </summary>
        public const string EXCHANGE_USER_DETAILS = "ExchangeUserDetails_{0}";
        public const string EXCHANGE_USER_GUID = "ExchangeUserGUID_{0}";
        public const string EXCHANGE_CLIENT_SERVICE_PROPS = "ExchangeClientServiceProps_{0}";
        /// <summary>
        /// Lower-case "v2" start with one placeholder: "5" gives "v2CaseMgrSubclient_5".
        /// </summary>
        public const string V2_CASEMGR_SUBCLIENT = "v2CaseMgrSubclient_{0}";
        public const string EXCHANGE_SUBCLIENTS_MBXTYPE = "ExchangeSubclientsMbxType_{0}";
        #endregion
        /// <summary>
        /// This group's values sit outside any region and are Pascal case.
        /// </summary>
        public const string EXCHANGE_PERFORM_CORRECTION_FROM_OTHER_CLIENTS = "ExchangeMbxPerformCorrectionFromOtherClients";
        public const string EXCHANGE_RETENTION_AIP_TAGS = "ExchangeRetentionAIPTags";
        /// <summary>
        /// One placeholder: "5" gives "SharepointAgentVersion_5".
        /// </summary>
        public const string CLIENT_SHAREPOINT_AGENT_VERSION = "SharepointAgentVersion_{0}";
        public const string CLIENT_USER_MAILBOX_SUBCLIENTID = "ClientUserMailboxSubclientId_{0}";
        public const string SUBCLIENT_EXCHANGE_AGENT_VERSION = "SubClientExchangeAgentVersion_{0}";

        #region Mirror Client
        /// <summary>
        /// The value "WOPIWebServer" drops the identifier's "_URL".
        /// </summary>
        public const string WOPI_WEBSERVER_URL = "WOPIWebServer";
        #endregion

        #region Web Server Encryption
        /// <summary>
        /// Pascal-case value with no placeholder.
        /// </summary>
        public const string USE_FIPS_COMPLIANT_ENCRYPTION_FOR_UPLOAD = "UseFIPSCompliantEncryptionForUpload";
        #endregion

        #region Transformation - WinFs - Deprecated
        /// <summary>
        /// One placeholder: "7" gives "DatasourceCIJobId_7".
        /// </summary>
        public const String DATASOURCE_CI_JOB_ID = "DatasourceCIJobId_{0}";
        #endregion

        #region Jobs
        /// <summary>
        /// One placeholder: "7" gives "SubclientJobIdFromAdminJobStats_7".
        /// </summary>
        public const String SUBCLIENT_JOB_ID_FROM_JOBADMIN = "SubclientJobIdFromAdminJobStats_{0}";
        #endregion

        #region ImportIndex
        /// <summary>
        /// One placeholder: "7" gives "ImportIndexDestServer_7".
        /// </summary>
        public const string IMPORTINDEX_DEST_SERVER_FOR_SUBCLIENT = "ImportIndexDestServer_{0}";
        #endregion

        #region MaxRestoreJobs
        /// <summary>
        /// Value begins with "n" with no placeholder.
        /// </summary>
        public const string MAX_EMAILS_RESTORE_JOBS_ALLOWED_NUMBER = "nMaxEmailsRestoreJobsAllowedNumber";
        #endregion

        #region WebServer Specific
        /// <summary>
        /// Two placeholders: "a", "b" give "OPERATORTOKEN_FOR_COMPANY_a_b".
        /// </summary>
        public const string OPERATOR_COMPANY_TOKEN = "OPERATORTOKEN_FOR_COMPANY_{0}_{1}";
        #endregion

        #region WebserverCore
        /// <summary>
        /// These values begin with lowercase "s" or "l".
        /// </summary>
        public const string WEBSERVERCORE_URL = "sWebServerCoreURL";
        public const string WEBSERVERCORE_ROUTE_LIST = "lWebServerCoreRouteList";
        public const string IIS_INTERNAL_HOSTNAME = "sIISInternalHostname";
        #endregion

        /// <summary>
        /// One placeholder: "bob" gives "USERID_FOR_USERNAME_bob".
        /// </summary>
        public const string USERID_FOR_USERNAME = "USERID_FOR_USERNAME_{0}";
        /// <summary>
        /// The identifier spells "COMPNAY" while the value spells "COMPANY", so code must use the
        /// value's spelling when matching text.
        /// </summary>
        public const string COMPNAY_FOR_USERNAME = "COMPANY_FOR_USERNAME_{0}";
        /// <summary>
        /// One placeholder: "1" gives "EDGE_OPERATION_MONITOR_LOG_LOCATION_1".
        /// </summary>
        public const string EDGE_OPERATION_MONITOR_LOG_LOCATION = "EDGE_OPERATION_MONITOR_LOG_LOCATION_{0}";
        public const string ENABLE_OPERATION_MONITOR = "sEnableOperationMonitor";
        #region 
        /// <summary>
        /// The value "GET_PLAN_BASED_EE_INFO_{0}_{1}" does not match the identifier; "a", "b" give
        /// "GET_PLAN_BASED_EE_INFO_a_b".
        /// </summary>
        public const string GET_DC_PLAN_INFO = "GET_PLAN_BASED_EE_INFO_{0}_{1}";
        #endregion

        #region MER
        /// <summary>
        /// Two placeholders: "a", "b" give "BkpJobStartTime_a_b".
        /// </summary>
        public const string BKPJOB_START_TIME_FOR_SUBCLIENT = "BkpJobStartTime_{0}_{1}";
        #endregion

        public const string DOWNLOADCENTER_PLATFORM_MAP = "DCPlatformMap";
        /// <summary>
        /// Final constant; value begins with "s" and takes no argument.
        /// </summary>
        public const string DELETE_BACKUPSET_ON_DATASOURCE_DELETE = "sEnableDeleteBackupsetOnDatasourceDelete";
    }
}
