namespace DM2WebLib
{
    public partial struct Constants
    {
        #region Registry sections

        /// <summary>
        /// Also exposed as CgConstants.WEBSEARCH_CAT, which copies this value at compile time.
        /// </summary>
        public const string WEBSEARCH_CAT = "DM2WebSearchServer";
        public const string CS_CATEGORY = "CommServe";
        public const string BASE_CAT = "Base";
        public const string DATABASE_CAT = "Database";
        public const string CLOUD_CAT = "Cloud";
        public const string ANALYTICS_CAT = "Analytics";
        /// <summary>
        /// EVENT_MANAGER_CATEGORY and EMGR_CAT hold the same section name, so change both together
        /// or readers using different names will split.
        /// </summary>
        public const string EVENT_MANAGER_CATEGORY = "EventManager";
        public const string EMGR_CAT = "EventManager";
        public const string CONTENT_ANALYZER_CAT = "ContentAnalyzer";
        public const string MEDIA_AGENT_CAT = "MediaAgent";

        #endregion

        #region Base and CommServe

        /// <summary>
        /// Each string below is looked up exactly as written. Changing the spelling or case reads a
        /// different setting, and existing stored values are then ignored.
        /// </summary>
        public const string KEY_GALAXY_HOME = "dGALAXYHOME";
        public const string PLATFORM_TYPE_KEY = "nPlatformType";
        public const string CLIENT_NAME = "sPhysicalNodeName";
        public const string CS_HOSTNAME = "sCSHOSTNAME";
        public const string CS_CLIENTNAME = "sCSCLIENTNAME";
        public const string ACTIVE_MQ_ADDRESS_REG_KEY = "sActiveMQAddress";
        public const string DONT_TURN_ON_REFERRAL_KEY = "bDontTurnOnReferrals";

        #endregion

        #region Database

        public const string DATABASE_INSTANCE_NAME = "sINSTANCE";
        public const string CLOUDDB_INSTANCE_NAME = "sCLOUDINSTANCE";
        public const string LGDB_INATANCE_NAME = "sLGINSTANCE";
        public const string DATABASE_CREDS_CLOUDDB = "pCLOUDACCESS";
        public const string DATABASE_SQL_AUTH_TYPE = "nSQLAuthType";
        /// <summary>
        /// PORT_NAME and DATABASE_PORT_KEY are both "nPort". Keep them equal, since code using
        /// either name reads the same value.
        /// </summary>
        public const string PORT_NAME = "nPort";
        public const string DATABASE_PORT_KEY = "nPort";
        public const string DM2_DB_MODULE_NAME = "DM2Web";
        public const string DEFAULT_DB_NAME = "DM2";

        #endregion

        #region Event manager

        public const string EMGR_SPORT_KEY = "nEvMgrSPort";
        /// <summary>
        /// A plain number kept beside EMGR_SPORT_KEY, not a setting name.
        /// </summary>
        public const int EVNT_MANAGER_SPORT = 8480;
        public const string KEY_EVENT_LOG_FOLDER_IN_REGISTRY = "dEVLOGDIR";

        #endregion

        #region Analytics and cloud

        public const string CUSTOMIZED_EOMLOG_PATH_REG_KEY = "sEdgeOperationMonitorLogPath";
        public const string EOM_INDEX_PATH_REG_KEY = "analyticsDataDir";
        public const string TEST_CI_SERVER_LIST_REG_KEY = "testCiServerList";
        public const string METRICS_UPLOAD_PATH = "dMetricsUploadPath";
        public const string CONTENT_PREVIEW_PORT_KEY = "contentPreviewPort";

        #endregion

        #region Site aliases

        public const string COMP_ALIAS = "sCompAlias";
        public const string EU_ALIAS = "sEUAlias";
        public const string XML_VIEWER_ALIAS = "sXMLViewerAlias";
        public const string SEARCH_ADMIM_ALIAS = "sSearchAdminAlias";

        #endregion

        #region Web search server settings

        public const string RESOURCE_DOMAIN_USER_MAPPING_PROP_KEY = "ResourceDomainUserMappingProperty";
        public const string FLA_CLIENT_GROUP_REG_KEY = "sClientGroupForFLA";
        /// <summary>
        /// Comma-separated client group names, no spaces around the commas; the reader lower-cases
        /// the whole list.
        /// </summary>
        public const string FLA_CLIENT_GROUP_REG_DEFAULT_VALUES = "FLA Clients";
        public const string MONGODB_SSL_ENABLED = "enabledSSLMongoDB";
        public const string GDPR_DUMMY_USER_CRED_KEY = "sGDPRDummyUserPassword";
        public const string MOSS_CAT = "MOSS";
        public const string BROWSE_SERVICE_URL = "sBrowseServiceURL";
        public const string RSCRIPT_LOCATION = "sRScriptLocation";
        public const string FEDERATION = "sFederatedSearch";
        public const string NEW_DOWNLOAD = "NewDownload";
        public const string NEW_EXPORT = "NewExport";
        public const string SKIP_AUTH_KEY = "sSkipAuth";
        public const string MAX_LOG_FILES_FOR_EDGE = "sMaxLogFilesForEdge";
        public const string SPRUNE_POLICY_ITEMS_REG = "sPrunePolicyItems";
        public const string SUGGEST_WO_SECURITY = "sSuggestionWithoutSecurity";
        public const string ALLOW_FAKE_USER = "sAllowFakeResourceDomainUser";
        public const string CACHE_DATA_FILES_PATH_REG_KEY = "szCacheDataFilesPath";
        public const string ENGINE_NAME_FOR_PREVIEW = "sEngineNameForPreview";
        public const string DO_INCREMENT_INDEX = "sDoIncrementIndex";
        public const string RETRY_COUNT_FOR_PREVIEW_KEY = "sRetryCountForPreview";
        public const string MUTEX_TIMEOUT_IN_MS_RET_API = "sRecallMutexTimeoutInMs";
        public const string MAX_FOLDERS_IN_STORE = "sMaxFolderInContentStore";
        /// <summary>
        /// Also read with the suffix "Special" appended, as a separate setting.
        /// </summary>
        public const string DO_USE_GUID_FOR_MAILBOX_OWNERSHIP_KEY = "sUseGUIDForMailboxOwnership";
        public const string ENABLE_GROUPING_FOR_MAILBOX = "sEnableGrouping";
        public const string ENABLE_CONTENT_INDEXING_DURING_UPLOAD = "sEnableContentIndexingDuringUpload";
        public const string FORCE_DATABASE_LOGGING_KEY = "sForceDatabaseLogging";
        public const string SEARCH_WITH_ALTERNATE_SMTP_KEY = "sSearchWithAlternateSMTP";
        public const string INCLUDE_FROM_IN_MAILBOX_OWNERSHIP_KEY = "sIncludeFromInMailboxOwnership";
        public const string DIRECTORY_SERVICE_MIGRATION_MODE_KEY = "sEnableDirectoryServiceMigrationMode";
        public const string LDAP_BATCH_COUNT_KEY = "sLDAPBatchCount";
        public const string DM2_USE_FORMATTED_QUERY = "sEnableFormatQuery";
        /// <summary>
        /// PROD_SMTP_ADDRESS and PROD_SMTP_ADDRESS_DOMAIN are matched as spelled, including case.
        /// </summary>
        public const string PROD_SMTP_ADDRESS = "cvSecondarySmtpregKey";
        public const string PROD_SMTP_ADDRESS_DOMAIN = "cvSecondarsmtpDomainregKey";
        public const string DO_DISCOVERY_FOR_DOMINO_USER_KEY = "sEnableDiscoveryForDominoUserSearch";
        public const string DO_ENABLE_ADROUTING_VIA_TPPM_KEY = "sEnableADRoutingViaTppm";
        /// <summary>
        /// One argument, the domain; both the registry value name and the cache key.
        /// </summary>
        public const string MASK_TPPM_RUN_PORT_KEY = "TPPMRunningPort_{0}";
        public const string JSON_FACET_ENABLED_KEY = "sEnableJSONFacet";
        public const string ENABLE_GDPR_PROJECT_ID_FOR_FS = "sEnableGDPRProjectIdForFS";
        public const string FS_IFIND_ENABLED_KEY = "sEnableFSiFind";
        public const string COMP_EXPORT_FILES_EXPIRY_DAYS = "sComplianceAppExportFilesExpiryDays";
        /// <summary>
        /// Same text as CgConstants.CI_PREVIEW_TIMEOUT_REG_KEY, held as a separate literal, so keep
        /// the two equal.
        /// </summary>
        public const string CI_PREVIEW_TIMEOUT_REG_KEY = "sCIContentPreviewTimeoutInMs";
        public const string RESET_PASSWORD_PAGE_REG_KEY = "sResetPasswordPage";
        public const string EXTERNAL_AUTH_ENABLED_KEY = "bExternalAuthenticationEnabled";
        public const string LOCATION_TRACKING_ENABLED_KEY = "nLocationTrackingEnabled";
        public const string DCUBE_DISABLE_DYNAMIC_FIELD_KEY = "bDisableDCubeDynamicField";
        public const string TAG_ENABLED_REG_KEY = "sEnableTagFiltering";
        public const string ENABLE_FACE_DETECTION_EDGE = "sEnableEdgeFaceDetection";
        public const string LOG_WEBSERVER_SESSION_INFO_KEY = "LogWebserverSessionInfo";
        public const string IS_EDISCOVERY_NEWCODE_ENABLED_KEY = "EnableEdiscoveryNewCode";
        public const string MAX_EMAIL_RESTORE_JOBS_ALLOWED_NUMBER_KEY = "nMaxEmailsRestoreJobsAllowedNumber";
        public const string ONLY_SHOW_FS_RESULT_IN_EDISCOVERY_CONSOLE_KEY = "bEdiscoveryOnlyShowFsResult";
        public const string LOG_REFRESH_TIME_IN_MS_REG_KEY = "LogParamRefreshTimeInMS";
        public const string QUERY_TIMEOUT_KEY = "QueryTimeoutInMs";
        public const string ENABLE_CI_FAILED_ONLY_KEY = "sEnableCIFailedOnly";
        public const string ENABLE_CI_DIAGNOSTIC_KEY = "sEnableCIDiagnostic";
        public const string FACET_CHOICE_KEY = "sFacetChoice";
        public const string KEEP_COLLECT_INFO_ENABLED_KEY = "sKeepCollectInfo";
        public const string DISABLE_MONITORING_FOR_EDGE_KEY = "sDisableEdgeOperationMonitor";
        public const string DB_LOG_FORMAT_CULTURE = "DatabaseLogFormatCulture";
        /// <summary>
        /// Marker value for DB_LOG_FORMAT_CULTURE meaning "use the current thread culture".
        /// </summary>
        public const string CFG_CURRENT_CULTURE = "CurrentCulture";

        #endregion

        #region Application settings

        /// <summary>
        /// Names in this region carry no letter prefix, apart from SKIP_DNC_STEP, so they do not
        /// follow the pattern of the settings above.
        /// </summary>
        public const string INSTANCE_NAME = "InstanceName";
        public const string QINETIX_RELEASE = "QinetixRelease";
        public const string DB_NAME = "DBName";
        public const string EDRM_PAGE_SIZE = "EDRM_PAGE_SIZE";
        public const string SKIP_DNC_STEP = "sSkipDNCStep";
        public const string ALWAYS_UPDATE_USERCREDENTIAL = "ALWAYS_UPDATE_USERCREDENTIAL";
        public const string DEV_MODE_COMP_USER = "DevModeCompUser";
        public const string DEV_MODE_END_USER = "DevModeEndUser";
        public const string DEV_MODE_XML_VIEWER = "DevModeXmlViewer";
        public const string DEV_MODE_SEARCH_ADMIN = "DevModeSearchAdmin";

        #endregion

        #region Windows registry

        /// <summary>
        /// A full key name that starts with the hive, the form Microsoft.Win32.Registry.GetValue
        /// accepts. LOTUS_NOTES_PATH is the value name under it.
        /// </summary>
        public const string LOTUS_NOTES_REGISTRY = @"HKEY_LOCAL_MACHINE\SOFTWARE\Lotus\Notes";
        public const string LOTUS_NOTES_PATH = "Path";

        #endregion

        #region Cache keys

        /// <summary>
        /// Two arguments, section then setting name; for example "DM2WebSearchServer", "x" gives
        /// "ADDITIONAL_SETTING_DM2WebSearchServer_x".
        /// </summary>
        public const string MASK_ADDITIONAL_SETTING_CACHE_KEY = "ADDITIONAL_SETTING_{0}_{1}";
        /// <summary>
        /// One argument, the data source id.
        /// </summary>
        public const string MASK_INVENTORY_DATASOURCE_UPDATE_HANLDERS_KEY = "INVENTORY_DATASSOURCE_HANDLERS_UPDATE_{0}";
        /// <summary>
        /// One argument, the data source id.
        /// </summary>
        public const string MASK_EDISCOVERY_DATASOURCE_UPGRADE_KEY = "EDISCOVERY_DATASOURCE_UPGRADE_{0}";
        /// <summary>
        /// One argument, the client id.
        /// </summary>
        public const string MONGO_CONNECTION_STRING_CACHE_KEY = "MONGOCONNECTIONSTRING_FOR_CLIENT_{0}";
        /// <summary>
        /// One argument, the task id.
        /// </summary>
        public const string TASKNAME_CACHE_KEY = "TASKNAME_{0}";
        /// <summary>
        /// One argument, the EOM log path type name.
        /// </summary>
        public const string CURSTOMIZED_EOMLOG_PATH_CACHE_KEY = "CUSTOMIZED_EOMLOG_PATH_{0}";
        /// <summary>
        /// A fixed key with no format argument, unlike the MASK_ keys, so only one entry exists per
        /// cache.
        /// </summary>
        public const string FLA_CLIENT_GROUP_CACHE_KEY = "FLA_CLIENT_GROUPS";
        public const string CLIENT_NAME_KEY = "CLIENT_NAME";
        /// <summary>
        /// Cache key, deliberately different from the setting name CI_PREVIEW_TIMEOUT_REG_KEY, so
        /// the cached value and the stored setting never share a key.
        /// </summary>
        public const string CI_PREVIEW_TIMEOUT_KEY = "CI_PREVIEW_TIMEOUT_IN_MS";
        public const string EDGE_CLIENT_CI_MESSAGE_LIST = "EdgeClientCIMessageList";

        #endregion

        #region Defaults

        public const string RSCRIPT_LOCATION_DEFAULT = "Rscript";
        public const bool ALLOW_DIRECT_HTTP_RESPONSE_STREAM_DEFAULT_VALUE = false;
        public const bool IS_EDISCOVERY_NEWCODE_ENABLED_KEY_DEFAULT = true;
        public const bool ONLY_SHOW_FS_RESULT_IN_EDISCOVERY_CONSOLE_DEFAULT_VALUE = false;
        public const int EDRM_PAGE_SIZE_DEFAULT_VALUE = 1000;
        public const int LDAP_BATCH_COUNT_DEFAULT_VALUE = 50;
        public const int MAX_FOLDERS_IN_CONTENT_STORE = 10000;
        /// <summary>
        /// 300000 ms is five minutes.
        /// </summary>
        public const int QUERY_TIMEOUT_DEFAULT_VALUE = 300000;
        public const int RETRY_COUNT_FOR_PREVIEW = 3;
        /// <summary>
        /// Typed long, unlike the other counts here, so callers comparing it need a long.
        /// </summary>
        public const long MAX_EMAIL_RESTORE_JOBS_ALLOWED_NUMBER_DEFAULT_VALUE = 5;
        /// <summary>
        /// A double; 60000 ms is one minute.
        /// </summary>
        public const double LOG_REFRESH_TIME_IN_MS_DEFAULT = 60000d;

        #endregion
    }
}
