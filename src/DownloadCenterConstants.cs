/*
 * Defines display values for download center categories as constants. Being const, their values
 * are copied into calling code at compile time.
 */
namespace DM2WebLib {
    public class DownloadCenterConstants {
        public const string DC_FIELD_VAL_ADD_ONS = "Add-ons";
        public const string DC_FIELD_VAL_CUSTOM_REPORTS = "Custom Reports";
        public const string DC_FIELD_VAL_CUSTOM_RULES = "Custom Rules";
        public const string DC_FIELD_VAL_REPORTS = "Reports";
        public const string DC_FIELD_VAL_WORKFLOWS = "Workflows";
        public const string DC_FIELD_VAL_ALERTS = "Alerts";
    }
}
