/*
 * Looks up retention tag details in a cached dictionary keyed by tag id. When the cache entry, the
 * dictionary or the key is missing, it returns a new object holding only the id, so callers never
 * receive null.
 */
using System.Collections.Generic;
using DM2WebLib.DM2Cache;
using DM2ContentIndexingMsg;

namespace DM2WebLib.Utils
{
    public class ExchangeRetentionTagUtil
    {
        public static RetentionTagInfo GetTagInfo(string tagId)
        {
            RetentionTagInfo tagInfo = null;
            object tagInfoDictObj = CacheImpl.Get("ExchangeRetentionTagDetails", CacheImpl.CacheEntity.CSDb);
            if (tagInfoDictObj != null)
            {
                // If the cached value is of another type, as yields null, and that is treated the
                // same as a missing tag.
                Dictionary<string, RetentionTagInfo> tagInfoDictionary = tagInfoDictObj as Dictionary<string, RetentionTagInfo>;
                tagInfo = (tagInfoDictionary != null && tagInfoDictionary.ContainsKey(tagId))
                    ? tagInfoDictionary[tagId]
                    : null;
            }

            if (tagInfo == null)
            {
                LogUtil.getLogger().DebugLvl("ExhcangeRetentionTagUtil:GetTagInfo",
                    2, string.Format("Cannot find exchange retention tag info in cache for {0}", tagId));
                tagInfo = new RetentionTagInfo() { tagId = tagId };
            }

            return tagInfo;
        }
    }
}
