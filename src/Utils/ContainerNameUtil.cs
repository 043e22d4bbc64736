/*
 * Keeps one process-wide, synchronized map from trimmed GUID strings to names, and renders
 * comma-separated GUID lists as "guid^name" pairs, with an empty name for any GUID not in the map.
 */
using System;
using System.Collections;

namespace DM2WebLib.Utils
{
    public class ContainerNameUtil
    {
        private static Hashtable GlobalGuidToNameMap = Hashtable.Synchronized(new Hashtable());

        public static void addItemToMap(string guid, string name)
        {
            if (guid == null)
            {
                return;
            }

            guid = guid.Trim();
            // The indexer overwrites an existing entry for a repeated GUID rather than throwing,
            // so the last name added wins.
            GlobalGuidToNameMap[guid] = name;
            LogUtil.getLogger().DebugLvl(
                "ContainerNameUtil::addItemToMap",
                5,
                "Added entry in to global map, Guid: [{0}] with name: [{1}]",
                guid,
                name);
        }

        public static string getItemFromMap(string guid)
        {
            if (guid != null)
            {
                guid = guid.Trim();
                if (GlobalGuidToNameMap.ContainsKey(guid))
                {
                    // Convert.ToString turns a stored null name into an empty string.
                    return Convert.ToString(GlobalGuidToNameMap[guid]);
                }
            }
            return "";
        }

        public static string getIdNameValues(string guidList)
        {
            if (guidList == null || guidList.Trim().Equals(""))
            {
                return "";
            }
            return StringUtil.ToCommaSepValue(guidList.Split(','), guid =>
            {
                // Lookup trims each piece, but the output keeps it as split: "a, b" gives
                // "a^nameA, b^nameB", with the space kept.
                return string.Format("{0}^{1}", guid, getItemFromMap(guid));
            });
        }
    }
}
