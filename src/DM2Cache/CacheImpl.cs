using System;
using System.Collections.Concurrent;

namespace DM2WebLib.DM2Cache
{
    /// <summary>
    /// Process-wide cache. Keys are global: the entity given when adding only chooses the expiry,
    /// so a value added with one entity is read with any entity or with none. Each entity's expiry
    /// is read once from the registry through dmConf.GetExpirationTimeForCacheEntityInSec.
    /// </summary>
    public static class CacheImpl
    {
        public enum CacheEntity
        {
            Registry,
            AppSetting,
            DMSetting,
            IndexCache,
            CIServer,
            CSDb,
            LDAPInfo,
            LDAPRIDGrp,
            LDAPParentGrp,
            LDAPMemberGrp,
            CvNetworkConnectionOption,
            OneHourObjects,
            EDiscoveryTaskCache
        }

        private const string DEFAULT_ENTITY = "Default";

        private class CacheItem
        {
            public object Value;
            public DateTime ExpiresAt;
        }

        private static readonly ConcurrentDictionary<string, CacheItem> items = new ConcurrentDictionary<string, CacheItem>();
        private static readonly ConcurrentDictionary<string, int> entityExpiry = new ConcurrentDictionary<string, int>();

        public static object Get(string key)
        {
            CacheItem item;
            if (!items.TryGetValue(key, out item))
                return null;
            if (DateTime.UtcNow >= item.ExpiresAt)
            {
                items.TryRemove(key, out item);
                return null;
            }
            return item.Value;
        }

        public static object Get(string key, CacheEntity entity)
        {
            return Get(key);
        }

        public static void Add(string key, object value)
        {
            Store(key, value, ExpiryFor(DEFAULT_ENTITY, 0));
        }

        public static void Add(string key, object value, CacheEntity entity)
        {
            Store(key, value, ExpiryFor(entity));
        }

        /// <summary>
        /// A positive absolute expiry wins; without one the entity's expiry applies.
        /// The sliding expiry is taken from the callers but not kept.
        /// </summary>
        public static void AddWithExpiry(string key, object value, CacheEntity entity, int absoluteExpirySeconds = 0, int slidingExpirySeconds = 0)
        {
            if (absoluteExpirySeconds > 0)
                Store(key, value, absoluteExpirySeconds);
            else
                Add(key, value, entity);
        }

        /// <summary>
        /// Adds under an entity named by the caller; its expiry is read like a built-in entity's.
        /// </summary>
        public static void AddToCustomEntity(string key, object value, string customEntityKey)
        {
            Store(key, value, ExpiryFor(customEntityKey, 0));
        }

        private static int ExpiryFor(CacheEntity entity)
        {
            return ExpiryFor(entity.ToString(), entity == CacheEntity.OneHourObjects ? CacheExpiryTime.SixtyMinutes : 0);
        }

        private static int ExpiryFor(string entityName, int defaultSeconds)
        {
            return entityExpiry.GetOrAdd(entityName, name => dmConf.GetExpirationTimeForCacheEntityInSec(name, defaultSeconds));
        }

        private static void Store(string key, object value, int seconds)
        {
            items[key] = new CacheItem
            {
                Value = value,
                ExpiresAt = DateTime.UtcNow.AddSeconds(seconds)
            };
        }
    }
}
