/*
 * Shared constants: a default session check time value, a tags property name and a custom property
 * suffix.
 */
namespace DM2WebLib {
    public class EdgeConstants {
        public const int DEFAULT_SESSION_CHECK_TIME = 240;
        public const string TAGS_CUSTOM_PROPERTY_NAME = "CUSTOM_TAGS";
        public const string CUSTOM_PROPERTY_SUFFIX = "_custom";
    }
}
