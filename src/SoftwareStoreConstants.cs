/*
 * Holds the fixed user name string for the software store's internal system user.
 */
namespace DM2WebLib {
    public class SoftwareStoreConstants {
        public const string SW_STORE_SYSTEM_USER_NAME = "SWStoreInternalSystemUser";
    }
}
