/*
 * Static shortcut that hands back the shared logger wrapper from LogUtil.getLogger.
 */
namespace DM2WebLib {
    using DM2WebLib.Utils;
    public static class EvDebugHelper {
	    public static EvDebugDM2Wrapper getLogger() {
            return LogUtil.getLogger();
        }
    }
}
