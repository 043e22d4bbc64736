/*
 * Reads and writes named custom properties on central index items. Each write creates the property
 * map and its list when they are missing. Names match case-sensitively. setProp always appends, so
 * repeated calls leave duplicate names, and reads and updates see only the first of them. addProp
 * appends only when the name is absent; otherwise it changes the existing entry only when
 * overwrite is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppMsg;

namespace DM2WebLib
{
    public class CentralIndexHelper
    {
        public static string getProp(CVCentralIndexItem item, string propName, string defaultValue = null)
        {
            try
            {
                if (item != null)
                    return getProp(item.customProperties, propName, defaultValue);
            }
            catch { }
            return defaultValue;
        }

        public static string getProp(NameValueMaps customProperties, string propName, string defaultValue = null)
        {
            try
            {
                if (customProperties != null && customProperties.nameValues != null)
                    return customProperties.nameValues.Where(target => string.Equals(target.name, propName)).Select(t => t.value).First();
            }
            catch { }
            return defaultValue;
        }

        public static void setProp(CVCentralIndexItem item, string propName, string value)
        {
            // Unlike getProp, a null item throws here and is not caught.
            item.customProperties = item.customProperties ?? new NameValueMaps();
            item.customProperties.nameValues = item.customProperties.nameValues ?? new List<NameValueMap>();
            item.customProperties.nameValues.Add(new NameValueMap() { name = propName, value = value });
        }

        /// <summary>
        /// Adds prop if it is not present, else overwrites it when overwrite is enabled
        /// </summary>
        public static void addProp(CVCentralIndexItem item, string propName, string value, bool overwrite = false)
        {
            item.customProperties = item.customProperties ?? new NameValueMaps();
            item.customProperties.nameValues = item.customProperties.nameValues ?? new List<NameValueMap>();

            int index = item.customProperties.nameValues.FindIndex(prop => String.Equals(propName, prop.name));

            if (index == -1)
            {
                item.customProperties.nameValues.Add(new NameValueMap() { name = propName, value = value });
            }
            else if (overwrite)
            {
                // Only the first matching entry changes; later duplicates keep their old values.
                item.customProperties.nameValues[index].value = value;
            }

        }

        /// <summary>
        /// Adds or Updates NameValueMaps's  value to list.
        /// </summary>
        public static void addProp(List<DM2ContentIndexingMsg.NameValueMap> nameValues, string propName, string value, bool overwrite = false)
        {
            // The list must be non-null; unlike the item overload, this one does not create it.
            int index = nameValues.FindIndex(prop => String.Equals(propName, prop.name));

            if (index == -1)
            {
                nameValues.Add(new DM2ContentIndexingMsg.NameValueMap() { name = propName, value = value });
            }
            else if (overwrite)
            {
                nameValues[index].value = value;
            }

        }

        /// <summary>
        /// Sets the first entry with this name to a null value, or appends one when none exists.
        /// </summary>
        public static void clearProp(CVCentralIndexItem item, string propName)
        {
            addProp(item, propName, null, true);
        }

        public static void setProp(CVCentralIndexItem item, string propName, List<string> values)
        {
            item.customProperties = item.customProperties ?? new NameValueMaps();
            item.customProperties.nameValues = item.customProperties.nameValues ?? new List<NameValueMap>();
            // Stores the list in values rather than value, and getProp reads only value.
            item.customProperties.nameValues.Add(new NameValueMap() { name = propName, values = values });
        }
    }
}
