/*
 * Holds a process-wide cache of tags keyed by tag id, reached through one singleton instance and
 * its string indexer. Assigning through the indexer records the id's name, where the first name
 * wins, and stores the full tag only when the tag's own id matches the key, ignoring case. Reading
 * returns the stored tag or, failing that, a new tag holding only the recorded name. GetFullName
 * and findTags build on these two static maps, and every access goes through sTagLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DM2ContentIndexingMsg;

namespace DM2WebLib.Utils
{
    public class TagNameUtil
    {
        /// <summary>
        /// The private constructor leaves _TagNameUtil as the only instance.
        /// </summary>
        private TagNameUtil()
        {
        }

        public static TagNameUtil TagNames
        {
            get
            {
                return _TagNameUtil;
            }
        }

        public DM2ContentIndexingMsg.Tag this[string tagid]
        {
            get
            {
                lock (sTagLock)
                {
                    // A null tagid throws from ContainsKey.
                    DM2ContentIndexingMsg.Tag tTag = (tagMap.ContainsKey(tagid)) ? tagMap[tagid] : null;
                    if ((tTag == null) && tagIdToNameMap.ContainsKey(tagid))
                    {
                        // Some tags have no value. recover here.
                        tTag = new DM2ContentIndexingMsg.Tag();
                        // Only name is set on this recovered tag, so its other fields keep the
                        // defaults of a new Tag.
                        tTag.name = tagIdToNameMap[tagid];
                    }
                    return tTag;
                }
            }
            set
            {
                // The setter writes static maps, so the write is seen through every reference to
                // the singleton.
                addEntry(tagid, value);
            }
        }

        public static string GetFullName(string tagid)
        {
            DM2ContentIndexingMsg.Tag iTag = TagNames[tagid];
            if (iTag == null)
            {
                // An empty string is returned when neither map knows the id.
                return string.Empty;
            }
            return iTag.fullName;
        }

        public static List<string> findTags(string matchTagNamePattern)
        {
            // Reads tagMap under sTagLock. A tag whose name is null would throw here.
            // Empty pattern matches every tag.
            List<string> ml;
            lock (sTagLock)
            {
                ml = tagMap.Values.Where(otag=>otag.name.IndexOf(matchTagNamePattern, System.StringComparison.InvariantCultureIgnoreCase)>-1).Select(otag=>otag.id).ToList();
            }
            return ml;
        }

        private static void addEntry(string tagid, DM2ContentIndexingMsg.Tag iTag)
        {
            lock (sTagLock)
            {
                // A later set with a different name for the same id leaves this name unchanged.
                if (iTag != null && tagIdToNameMap.ContainsKey(tagid) == false)
                {
                    tagIdToNameMap.Add(tagid, iTag.name);
                }
                // Setting TagNames["abc"] to a tag whose id is "ABC" stores it under "ABC". With
                // case-sensitive keys, a later read of "abc" misses tagMap and falls back to a
                // name-only tag from tagIdToNameMap.
                if (iTag != null && string.Equals(iTag.id, tagid, StringComparison.InvariantCultureIgnoreCase))
                {
                    tagMap[iTag.id] = iTag;
                }
            }
        }

        private static object sTagLock = new object();
        private static Dictionary<string, string> tagIdToNameMap = new Dictionary<string, string>(); // tagid to tagname mapping
        private static Dictionary<string, DM2ContentIndexingMsg.Tag> tagMap = new Dictionary<string, DM2ContentIndexingMsg.Tag>(); // tagid => tag mapping 
        /// <summary>
        /// This instance is created once, when the class is initialised.
        /// </summary>
        private static TagNameUtil _TagNameUtil = new TagNameUtil();
    }
}
