/*
 * Builds the DM2ContentIndexingMsg value-type and modifier descriptors that say how a search
 * field's value is typed and matched, choosing them by field name. getValueTypeForField takes a
 * data type from getFieldDataType and pairs it with either the range modifier or the per-field
 * modifier from getModifierForField, then wraps both through a buildValueType overload. The file
 * also maps legacy sort names onto the names in its table and supplies default date and size
 * bounds for facet ranges. Apart from the cached literal-phrase value type and the tables fixed at
 * type initialization, each call builds new objects.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DM2WebLib
{
    public class SearchUtils
    {

        /// <summary>
        /// Filled on the first call to getLiteralPhraseValueType and returned by every later call,
        /// so all callers share one instance and a change to its modifiers list is seen by later
        /// callers.
        /// </summary>
        private static DM2ContentIndexingMsg.ValueType LiteralPhraseValueType = null;

        public static DM2ContentIndexingMsg.Modifier getRangeModifier()
        {

            // The range modifier carries the ModifierValue NONE and a STRING value type whatever
            // the field's own data type is, so a range on "JOBID" still gets a STRING modifier
            // inside an INTEGER value type.
            return buildModifier(DM2ContentIndexingMsg.ModifierType.VALUE_RANGE, DM2ContentIndexingMsg.ModifierValue.NONE, DM2ContentIndexingMsg.ValueDataType.STRING);
        }

        public static DM2ContentIndexingMsg.ValueType getValueTypeForField(string field)
        {

            return getValueTypeForField(field, false);

        }

        /// <summary>
        /// With isRange set, the field-specific modifier is never consulted; for example "tags"
        /// with isRange false gets the literal-matching modifier, but with isRange true it gets the
        /// VALUE_RANGE modifier like any other field.
        /// </summary>
        public static DM2ContentIndexingMsg.ValueType getValueTypeForField(string field, Boolean isRange)
        {

            DM2ContentIndexingMsg.ValueDataType valDataType = getFieldDataType(field);

            DM2ContentIndexingMsg.ValueType returnValueType = null;
            if (isRange)
            {
                returnValueType = buildValueType(valDataType, getRangeModifier());
            }
            else
            {
                returnValueType = buildValueType(valDataType, getModifierForField(field));
            }
            return returnValueType;
        }

        /// <summary>
        /// Matching ignores case, so "jobid" and "JobId" both give INTEGER; a null or unlisted name
        /// does not compare equal to any entry and falls through to STRING.
        /// </summary>
        public static DM2ContentIndexingMsg.ValueDataType getFieldDataType(string fieldName)
        {

            if (String.Compare(fieldName, "BACKUPTIME", true) == 0)
                return DM2ContentIndexingMsg.ValueDataType.DATETYPE;

	       if (String.Compare(fieldName, "EMAIL_RECEIVED_TIME", true) == 0)
                return DM2ContentIndexingMsg.ValueDataType.DATETYPE;
            
            if (String.Compare(fieldName, "JOBID", true) == 0)
                return DM2ContentIndexingMsg.ValueDataType.INTEGER;

            if (String.Compare(fieldName, "SIZEINKB", true) == 0)
                return DM2ContentIndexingMsg.ValueDataType.INTEGER;

            if (String.Compare(fieldName, "CIJOBID", true) == 0)
                return DM2ContentIndexingMsg.ValueDataType.INTEGER;

            return DM2ContentIndexingMsg.ValueDataType.STRING;
        }

        public static DM2ContentIndexingMsg.ValueType getLiteralPhraseValueType()
        {


            // Built only once; the check is not locked, so two threads arriving together may each
            // build an object and the last assignment is the one kept.
            if (LiteralPhraseValueType == null)
            {

                LiteralPhraseValueType = buildValueType(DM2ContentIndexingMsg.ValueDataType.STRING, DM2ContentIndexingMsg.ModifierType.MATCHING_TYPE_LITERAL, DM2ContentIndexingMsg.ModifierValue.BOOLEAN, DM2ContentIndexingMsg.ValueDataType.STRING);

            }

            return LiteralPhraseValueType;
        }

        /// <summary>
        /// Enum arguments are stored by their member names through ToString, so
        /// ModifierType.MATCHING_TYPE_LITERAL becomes the string "MATCHING_TYPE_LITERAL" in the
        /// modifier's field.
        /// </summary>
        public static DM2ContentIndexingMsg.ValueType buildValueType(DM2ContentIndexingMsg.ValueDataType valDataType, DM2ContentIndexingMsg.ModifierType modField, DM2ContentIndexingMsg.ModifierValue modVal, DM2ContentIndexingMsg.ValueDataType modValDataType)
        {
            DM2ContentIndexingMsg.ValueType valType = new DM2ContentIndexingMsg.ValueType
            {
                valTyp = valDataType
            };

            DM2ContentIndexingMsg.Modifier mods = new DM2ContentIndexingMsg.Modifier();
            mods.field = modField.ToString();
            mods.value = modVal.ToString();
            mods.valDataType = modValDataType;

            List<DM2ContentIndexingMsg.Modifier> modifiers = new List<DM2ContentIndexingMsg.Modifier>();

            modifiers.Add(mods);

            valType.modifiers = modifiers;

            return valType;

        }


        /// <summary>
        /// Same as the enum overload except the modifier value is stored exactly as passed, which
        /// allows values that have no ModifierValue member, null included.
        /// </summary>
        public static DM2ContentIndexingMsg.ValueType buildValueType(DM2ContentIndexingMsg.ValueDataType valDataType, DM2ContentIndexingMsg.ModifierType modField, String modVal, DM2ContentIndexingMsg.ValueDataType modValDataType)
        {
            DM2ContentIndexingMsg.ValueType valType = new DM2ContentIndexingMsg.ValueType
            {
                valTyp = valDataType
            };

            DM2ContentIndexingMsg.Modifier mods = new DM2ContentIndexingMsg.Modifier();
            mods.field = modField.ToString();
            mods.value = modVal;
            mods.valDataType = modValDataType;

            List<DM2ContentIndexingMsg.Modifier> modifiers = new List<DM2ContentIndexingMsg.Modifier>();

            modifiers.Add(mods);

            valType.modifiers = modifiers;

            return valType;

        }
        /// <summary>
        /// The given list is assigned directly rather than copied, so later changes to it show up
        /// in the returned value type.
        /// </summary>
        public static DM2ContentIndexingMsg.ValueType buildValueType(DM2ContentIndexingMsg.ValueDataType valDataType, List<DM2ContentIndexingMsg.Modifier> modifiers)
        {
            return new DM2ContentIndexingMsg.ValueType
            {
                valTyp = valDataType,
                modifiers = modifiers
            };
        }

        /// <summary>
        /// Wraps one modifier in a new single-item list before building, so the result always holds
        /// exactly that modifier.
        /// </summary>
        public static DM2ContentIndexingMsg.ValueType buildValueType(DM2ContentIndexingMsg.ValueDataType valDataType, DM2ContentIndexingMsg.Modifier modifier)
        {
            List<DM2ContentIndexingMsg.Modifier> modifierList = new List<DM2ContentIndexingMsg.Modifier>();
            modifierList.Add(modifier);
            return buildValueType(valDataType, modifierList);
        }

        public static DM2ContentIndexingMsg.Modifier buildModifier(DM2ContentIndexingMsg.ModifierType modField, DM2ContentIndexingMsg.ModifierValue modVal, DM2ContentIndexingMsg.ValueDataType modValDataType)
        {


            DM2ContentIndexingMsg.Modifier mods = new DM2ContentIndexingMsg.Modifier
            {
                field = modField.ToString(),
                value = modVal.ToString(),
                valDataType = modValDataType
            };
            return mods;

        }

        public static DM2ContentIndexingMsg.Modifier buildModifier(DM2ContentIndexingMsg.ModifierType modField, String modVal, DM2ContentIndexingMsg.ValueDataType modValDataType)
        {


            return new DM2ContentIndexingMsg.Modifier
            {
                field = modField.ToString(),
                value = modVal,
                valDataType = modValDataType
            };
        }

        /// <summary>
        /// The char '_' joins the two parts, so a key "abc" gives the entity's ToString text
        /// followed by "_abc"; a null key leaves the name ending in "_".
        /// </summary>
        public static String GetCustomEntityName(CacheCustomEntity entity, String key)
        {
            return entity.ToString() + '_' + key;
        }

        /// <summary>
        /// Only "TAGS", matched without regard to case, gets literal matching with a BOOLEAN value;
        /// every other name, null included, gets an ORDER_BY modifier with value NONE and a
        /// BOOLTYPE data type.
        /// </summary>
        private static DM2ContentIndexingMsg.Modifier getModifierForField(string fieldFriendlyName)
        {

            if (string.Compare(fieldFriendlyName, "TAGS", true) == 0)
            {
                return buildModifier(DM2ContentIndexingMsg.ModifierType.MATCHING_TYPE_LITERAL, DM2ContentIndexingMsg.ModifierValue.BOOLEAN, DM2ContentIndexingMsg.ValueDataType.STRING);
            }
            

            return buildModifier(DM2ContentIndexingMsg.ModifierType.ORDER_BY,DM2ContentIndexingMsg.ModifierValue.NONE, DM2ContentIndexingMsg.ValueDataType.BOOLTYPE);

        }

    }

    /// <summary>
    /// The public names are the legacy sort keys that callers pass in, and getNewSortName
    /// translates them through the table built below.
    /// </summary>
    public class LegacySearchSortName
    {
        public static readonly string ModifiedOrReceivedTime = "modifiedTime";
        public static readonly string Size = "size";
        public static readonly string FileNameOrSubject = "subject";
        public static readonly string Folder = "path";

        private static System.Collections.Hashtable SortNameMap = null;

        /// <summary>
        /// Runs once, before the first use of the class; Hashtable.Add throws on a repeated key,
        /// and the four keys here are distinct. Lookups are case-sensitive, so "Size" is not found
        /// and takes the fallback.
        /// </summary>
        static LegacySearchSortName() 
        {

            // Map should have legacy as the key and CI expected value as map values
            SortNameMap = new System.Collections.Hashtable();
            SortNameMap.Add(ModifiedOrReceivedTime, ModifiedOrReceivedTime);
            SortNameMap.Add(Size, "sizeKB");
            SortNameMap.Add(FileNameOrSubject, "subject");
            SortNameMap.Add(Folder, "filePath");

         
        }

        /// <summary>
        /// Any name not in the map, null included, falls back to the mapped value for Size,
        /// "sizeKB", so an unknown sort name is never returned as given.
        /// </summary>
        public static string getNewSortName(string oldSortName)
        {
            if (oldSortName != null && SortNameMap.ContainsKey(oldSortName))
            {
                return SortNameMap[oldSortName].ToString();
            }

            return SortNameMap[Size].ToString();
        }

    }

    /// <summary>
    /// Every field is initialized once, when the class is first used, so the date bounds are
    /// computed from the day of that first use.
    /// </summary>
    public class DefaultFacetRange
    {
        const long maxSizeKB = 9007199254740992;

        /// <summary>
        /// Equal to 1048576; the size bounds below are multiples of it.
        /// </summary>
        private static readonly int SizeStartRange = 1024*1024;
        /// <summary>
        /// Yesterday from 00:00:00 to 23:59:59, the second before today starts.
        /// </summary>
        public static DateTime[] MTM_RANGE1 = {DateTime.Today.AddDays(-1),
        DateTime.Today.AddSeconds(-1)};

        /// <summary>
        /// Seven calendar days, six days back at midnight through 23:59:59 today; the next two
        /// ranges follow the same pattern for 30 and 365 days.
        /// </summary>
        public static DateTime[] MTM_RANGE2 = {(DateTime.Today.Date).AddDays(-6),
        DateTime.Today.AddDays(1).AddSeconds(-1)};

        public static DateTime[] MTM_RANGE3 = {(DateTime.Today.Date).AddDays(-29),
        DateTime.Today.AddDays(1).AddSeconds(-1)};

        public static DateTime[] MTM_RANGE4 = {(DateTime.Today.Date).AddDays(-364),
        DateTime.Today.AddDays(1).AddSeconds(-1)};

        /// <summary>
        /// Ends at 23:59:59 on the day 365 days back, one second before MTM_RANGE4 begins at
        /// midnight 364 days back, so the two ranges meet without overlap.
        /// </summary>
        public static DateTime[] MTM_RANGE5 = {new DateTime(1970,01,01,0,0,0,DateTimeKind.Utc),
        DateTime.Today.AddDays(1).AddSeconds(-1).AddDays(-365)};

        /// <summary>
        /// The four size ranges run 0 to 1048576, 1048576 to 5242880, 5242880 to 10485760, and
        /// 10485760 up to maxSizeKB; adjacent ranges share their boundary value.
        /// </summary>
        public static string[] SIZE_RANGE1 = { "0", SizeStartRange.ToString()};

        public static string[] SIZE_RANGE2 = { SizeStartRange.ToString(), (SizeStartRange * 5).ToString() };

        public static string[] SIZE_RANGE3 = { (SizeStartRange * 5).ToString(), (SizeStartRange * 10).ToString() };

        public static string[] SIZE_RANGE4 = { (SizeStartRange * 10).ToString(), maxSizeKB.ToString() };
    }
}
