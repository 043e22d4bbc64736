/*
 * Reads and writes string name/value pairs in the custom property lists of result items, and finds
 * or adds named extra properties on a package. Reads go through getProp, which returns a default
 * when the item, its list or a matching name is missing; the flag readers parse that text as a
 * boolean and fall back to false. The writers create missing containers on demand and always
 * append a new pair, so writing one name twice leaves two pairs, and getProp returns the one added
 * first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DM2ContentIndexingDataContract;
using DM2WebLib.Utils;

namespace DM2WebLib.CustomGen
{
    public class CustomPropertyHelper
    {
        /// <summary>
        /// A missing property, or text that bool.TryParse rejects, yields false: "True" gives true,
        /// "yes" gives false.
        /// </summary>
        public static bool isStubFlagSet(GResultItem item)
        {
            bool isSet = false;
            bool.TryParse(getProp(item, CustomGResultItemProperty.IS_STUB.ToString(), "False"), out isSet);
            return isSet;
        }

        public static bool isExtentBackupFlagSet(GResultItem item)
        {
            bool isSet = false;
            bool.TryParse(getProp(item, CustomGResultItemProperty.IS_EXTENT_BACKUP.ToString(), "False"), out isSet);
            return isSet;
        }

        /// <summary>
        /// True only when the DataLookupStatus property parses as true.
        /// </summary>
        public static bool isLookupSuccess(GResultItem item)
        {
            bool result = false;
            bool.TryParse(getProp(item, CustomGResultItemProperty.DataLookupStatus.ToString(), "False"), out result);
            return result;
        }

        /// <summary>
        /// Matches names exactly and case-sensitively; when no pair matches, First throws and the
        /// empty catch turns that into defaultValue.
        /// </summary>
        public static string getProp(GResultItem item, string propName, string defaultValue = null)
        {
            try
            {
                if (item != null && item.customProperties != null &&
                    item.customProperties.nameValues != null)
                {
                    return item.customProperties.nameValues.Where(target => string.Equals(target.name, propName)).Select(t => t.value).First();
                }
            }
            catch
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// Copies column propName of row into the item, using defaultValue when the cell is DBNull;
        /// the DataRow indexer throws if the table has no such column.
        /// </summary>
        public static void setProp(string propName, DataRow row, object defaultValue, GResultItem item)
        {
            object value = null;
            if (row[propName] != DBNull.Value)
            {
                value = row[propName];
            }

            if (value == null)
            {
                value = defaultValue;
            }

            setProperty(propName, item, value);
        }

        /// <summary>
        /// Appends and never replaces, storing finalVal.ToString(), so finalVal must be non-null.
        /// </summary>
        public static void setProperty(string propName, GResultItem item, object finalVal)
        {
            if (item.customProperties == null)
            {
                item.customProperties = new NameValueMaps();
            }

            if (item.customProperties.nameValues == null)
            {
                item.customProperties.nameValues = new List<NameValueMap>();
            }

            var pair = new NameValueMap();
            pair.name = propName;
            pair.value = finalVal.ToString();
            item.customProperties.nameValues.Add(pair);
        }

        /// <summary>
        /// Same steps as setProperty, applied to the DM2ContentIndexingMsg item and map types.
        /// </summary>
        public static void setResultItemProperty(string propName, DM2ContentIndexingMsg.GResultItem item, object finalVal)
        {
            if (item.customProperties == null)
            {
                item.customProperties = new DM2ContentIndexingMsg.NameValueMaps();
            }

            if (item.customProperties.nameValues == null)
            {
                item.customProperties.nameValues = new List<DM2ContentIndexingMsg.NameValueMap>();
            }

            var pair = new DM2ContentIndexingMsg.NameValueMap();
            pair.name = propName;
            pair.value = finalVal.ToString();
            item.customProperties.nameValues.Add(pair);
        }

        /// <summary>
        /// Returns the existing pair with this name (ordinal match) or adds a new one; an existing
        /// pair keeps its old value, so propertyVal is only stored when the name is new.
        /// </summary>
        public static AppMsg.DCArgNameValue ensurePackageProperty(string propertyName, string propertyVal, AppMsg.DCPackage package)
        {
            AppMsg.DCArgNameValue pair = null;
            bool noExtraProps = false;
            if (package.extraPropContainer == null)
            {
                package.extraPropContainer = new AppMsg.DCProperties();
                noExtraProps = true;
            }

            if (package.extraPropContainer.extraProperties == null)
            {
                package.extraPropContainer.extraProperties = new List<AppMsg.DCArgNameValue>();
                noExtraProps = true;
            }

            // When either container was just created the list is empty, so the search is skipped.
            if (!noExtraProps)
            {
                pair = package.extraPropContainer.extraProperties.Find(p => string.Equals(p.name, propertyName, StringComparison.Ordinal));
            }

            if (pair == null)
            {
                pair = new AppMsg.DCArgNameValue();
                pair.name = propertyName;
                pair.value = propertyVal;
                package.extraPropContainer.extraProperties.Add(pair);
            }

            return pair;
        }
    }
}
