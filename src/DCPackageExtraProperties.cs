/*
 * Collects the string keys for extra package properties, such as icon file name, rank, build
 * number and price weightage, as compile-time constants.
 */
namespace DM2WebLib
{
    public class DCPackageExtraProperties
    {
        public const string PKG_ICON_FILENAME = "packageIconFileName";
        public const string PKG_RANK = "rank";
        public const string PKG_BUILD_NUMBER = "buildNumber";
        public const string PKG_VISIBLE_TO_ALL = "visibleToAll";
        public const string PKG_README_MIMETYPE = "readmeMimeType";
        public const string PKG_CUSTOM_DESC = "customScriptDescription";
        public const string PKG_PRICE_WEIGHTAGE = "priceWeightage";

    }
}
