namespace DM2WebLib
{
    public static class CgConstants
    {
        #region Registry sections

        /// <summary>
        /// Mirrors Constants.WEBSEARCH_CAT. Both are const, so the value is compiled into every
        /// assembly that uses them, and a change takes effect only after those assemblies are
        /// rebuilt.
        /// </summary>
        public const string WEBSEARCH_CAT = Constants.WEBSEARCH_CAT;
        public const string CS_CATEGORY = Constants.CS_CATEGORY;
        public const string CATEGORY_SESSION = "Session";

        #endregion

        #region Session

        public const string KEY_CRE_PORT_NUMBER = "nCREPort";
        public const string KEY_AUTOREGISTER_VALUE = "nAutoRegister";

        #endregion

        #region Web search server settings

        public const string SUSERPRINCIPALNAMEASMAILID = "sUseUserPricipalNameAsMailId";
        public const string SHOW_ALL_SHAREPOINT_BACKUPSETS_KEY = "bShowAllSharepointBackupsets";
        public const string ALLOW_PARTIAL_ANALYTICS_DATA_REG_KEY = "sAllowPartialAnalyticsData";
        public const string ENABLE_TERM_QUERY_KEY = "sAllowTermQuery";
        public const string ALLOW_CUSTOM_RANKING_KEY = "sAllowCustomRanking";
        /// <summary>
        /// Same text as Constants.CI_PREVIEW_TIMEOUT_REG_KEY but a separate literal, so keep the
        /// two equal.
        /// </summary>
        public const string CI_PREVIEW_TIMEOUT_REG_KEY = "sCIContentPreviewTimeoutInMs";
        public const string ENABLE_FEATURE_COMMON_PREVIEW = "sGenerateCommonPreview";
        public const string MAX_NUMBER_OF_CHAR_KEY = "sMaxNumberOfChar";
        public const string IS_FIREWALL_CODE_ENABLED_REGKEY = "EnableFirewallFunction";
        public const string DISABLE_FACET_REG_KEY = "sDisableFacetQuery";
        public const string BACKUP_END_TIME_FILTER_KEY = "sBkpEndTimeFilter";
        public const string DELETE_FILE_KEY = "sDM2DELETEFILE";
        public const string PERFMON_LOGGING_INTERVAL_MS_KEY = "sPerfmonLoggingIntervalMS";
        public const string ENABLE_EDGE_PERF_COUNTERS_KEY = "sEnableEdgePerfmonCounters";
        public const string DO_SKIP_ITERATE_IN_REPARSE_POINT_KEY = "sDoSkipIterateReparsePoint";
        public const string DOWNLOAD_CENTER_BOOST_PARAMS_KEY = "sDCBoostParams";
        public const string WOPI_WEBSERVER_URL_KEY = "WOPIWebServer";

        #endregion

        #region Defaults

        public const bool ENABLE_TERM_QUERY_DEFAULT = true;
        public const bool ENABLE_FEATURE_COMMON_PREVIEW_DEFAULT = false;
        public const bool IS_FIREWALL_CODE_ENABLED_DEFAULT_VALUE = false;
        /// <summary>
        /// 10000 ms is ten seconds.
        /// </summary>
        public const int CI_PREVIEW_TIMEOUT_DEFAULT_VALUE = 10000;
        public const int MAX_NUMBER_OF_CHAR_KEY_DEFAULT_VALUE = 1024;
        /// <summary>
        /// 60000 ms is one minute.
        /// </summary>
        public const int PERFMON_LOGGING_INTERVAL_MS_DEFAULT_VALUE = 60000;

        #endregion
    }
}
