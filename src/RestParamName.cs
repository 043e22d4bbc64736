/*
 * Holds parameter-name strings for REST requests as struct constants grouped by feature, with
 * short codes such as ccn and apid explained beside them. A few members are static fields instead
 * of constants. A private dictionary, filled once by the static constructor, maps upper-case
 * friendly keys to six of the parameter strings.
 */
using System.Collections.Generic;

namespace DM2WebLib {
    /// <summary>
    /// RestParamName for Web Channel
    /// </summary>
    public struct RestParamName {
        public const string REPLACE_IMAGE = "replaceimg";
        public const string SEARCH_KEYWORD = "keyword";
        public const string CLOUD_ID = "cloudId";
        public const string RETURN_TYPE = "returnType";
        public const string ATTACHMENT_ID = "attachmentId";
        public const string ENGINE_NAME = "engineName";
        public const string IS_THUMBNAIL_REQUEST = "isThumbnailReq";
        public const string ARCHIVE_FILE_ID = "afileid";
        public const string CCN = "ccn";              // Commcell name
        public const string CCID = "ccid";            // Commcell id
        public const string SUBCLIENT_ID = "apid";    // Sub-client id
        public const string MODIFIED_TIME = "mtm";    // Item modified time
        public const string ITEM_PATH = "docUrl";     // Item path
        public const string ITEM_SIZE = "itemSize";   // Item size
        public const string CLIENT_ID = "clientid";   // Client Id
        public const string GET_FULL_IMAGE = "getFullImage";   // Attachment enhanced preview
        public const string EXPECTED_MIME_TYPE = "returnMimeType";
        public const string DELEGATE_NAME = "delegateName";

        // commserve user prefs
        public const string DOMAIN_NAME = "domain";
        public const string GET_DOMAIN_USERS = "getDomainUsers";
        public const string GET_CC_USERS = "getCommCellUsers";
        public const string GET_DOMAIN_GROUPS = "getDomainGroups";
        public const string GET_CC_GROUPS = "getCommCellGroups";
        public const string SEARCH_ON_SMTP = "searchOnSmtp";
        public const string SEARCH_ON_DISPLAY_NAME = "searchOnDisplayName";
        public const string SEARCH_ON_ALIAS_NAME = "searchOnAliasName";
        public const string IGNORE_SMTP_RULE = "ignoreSmtpRule";
        public const string INCLUDE_DISABLED_ACCOUNTS = "includeDisabledAccounts";
        public const string EXACT_MATCH = "exactMatch";
        public const string FETCH_ONLY_CI_ENABLED_POLICIES = "getOnlyCIEnabledPolicies";


        // Paging values
        public const string PAGING_OFFSET = "startIndex";
        public const string PAGE_SIZE     = "pageSize";
        /// <summary>
        /// SORT_COLUMN sends "sortBy", while ORDER_BY below sends "orderBy"; these are two
        /// different parameter names.
        /// </summary>
        public const string SORT_COLUMN   = "sortBy";
        public const string SORT_DIRECTION = "sortDirection";

        public const string DOWNLOAD_CENTER_SOFT_DELETE_PACKAGE = "softDeletePkg";
        public const string DOWNLOAD_CENTER_DELETE_PROCEED_ON_FAILURE = "proceedOnFailure";


        public const string IS_CASE_MANAGER_EXPORT = "isExport";

        // Case Manager
        public const string GET_SINGLE_CASE = "caseId";
        public const string CASE_ID_LIST = "caseIdList";
        public const string ORDER_BY = "orderBy";

        // Request View Params
        public const string VIEW_ALL_COMMANDS = "viewAll";
        public const string APP_TYPE = "appType";
        /// <summary>
        /// HEADER_IS_EXTENT is a static field, not a const, so it can be reassigned at run time and
        /// cannot serve as a case label or attribute argument.
        /// </summary>
        public static string HEADER_IS_EXTENT = "isExtent";
        public const string JOB_ID = "jobId";
        public const string GET_ORGANIZATION_USERS = "getOrganizationUsers";

        // Provider Type
        public static string providerTypeCS = "CS";
        /// <summary>
        /// These provider names are mutable static fields as well, with the mixed-case values "CS",
        /// "Org" and "AD".
        /// </summary>
        public static string providerTypeOrg = "Org";
        public static string providerTypeAD = "AD";


        // Envelop view task details
        public const string ON_DEMAND_AFILE_OFFSET = "afOffset";

        // flags to include items meta data
        public const string INCLUDE_DELETED_ITEMS = "INCLUDE_DELETED_ITEMS";
        /// <summary>
        /// Unlike most parameters here, these flag values are upper case with underscores, the same
        /// text as their constant names.
        /// </summary>
        public const string INCLUDE_CURRENT_ITEM = "INCLUDE_CURRENT_ITEM";
        public const string RETURN_FROM_TOP_TO_BOTTOM = "RETURN_FROM_TOP_TO_BOTTOM";
        public const string FROM_FIELD = "FROM_FIELD";

        // Redactions
        public const string INPUT_TEXT = "inputText";
        public const string REGULAR_EXP = "regularExp";
        public const string TO_FIELD = "TO_FIELD";

        public const string ORIG_ATTACHMENT = "originalAttachment";
        /// <summary>
        /// CIPREVIEW_ONLY is all lower case ("cipreviewonly"), unlike the camelCase ORIG_ATTACHMENT
        /// above it.
        /// </summary>
        public const string CIPREVIEW_ONLY = "cipreviewonly";

        public const string FIND_ANY = "findAny";

        public const string HEADER_IGNORE_FILE_SIZE = "ifs";

        /// <summary>
        /// Dictionary mapping friendly names to actual argument names for common REST parameters
        /// </summary>
        private static Dictionary<string, string> DotXFriendlyToActualArgument = new Dictionary<string, string>();

        /// <summary>
        /// Runs once, before the first use of a static field or of the dictionary; reading a const
        /// alone does not trigger it.
        /// </summary>
        static RestParamName()
        {
            // Index assignment overwrites an existing key instead of throwing, and the dictionary
            // uses the default case-sensitive comparer, so "search_keyword" would not find this
            // entry.
            RestParamName.DotXFriendlyToActualArgument["SEARCH_KEYWORD"] = SEARCH_KEYWORD;
            // The friendly key COMMCELL_ID differs from the constant name CCID and maps to "ccid".
            RestParamName.DotXFriendlyToActualArgument["COMMCELL_ID"] = CCID;
            RestParamName.DotXFriendlyToActualArgument["SUBCLIENT_ID"] = SUBCLIENT_ID;
            RestParamName.DotXFriendlyToActualArgument["MODIFIED_TIME"] = MODIFIED_TIME;
            RestParamName.DotXFriendlyToActualArgument["ITEM_PATH"] = ITEM_PATH;
            RestParamName.DotXFriendlyToActualArgument["CLIENT_ID"] = CLIENT_ID;
        }
    }
}
