using System.Linq;

namespace DM2WebLib.DM2Cache
{
    /// <summary>
    /// Holds the removal reason enum and callback delegate shared by cache implementations.
    /// </summary>
    public static class CvCacheCallbackWrapper
    {
        /// <summary>
        /// Specifies why an object was removed from the cache.
        /// </summary>
        public enum CvCacheRemovedReason
        {
            /// <summary>
            /// The item was not removed from the cache.
            /// </summary>
            None,
            /// <summary>
            /// The item was removed from the cache by a call to the Remove method.
            /// </summary>
            Removed,
            /// <summary>
            /// The item has expired.
            /// </summary>
            Expired,
            /// <summary>
            /// The item was removed from the cache because the system removed it to free memory.
            /// </summary>
            Underused,
            /// <summary>
            /// The item was removed from the cache because a dependency associated with it changed.
            /// </summary>
            DependencyChanged,
            /// <summary>
            /// Implicit value 5, coming after DependencyChanged.
            /// </summary>
            TokenExpired,

            /// <summary>
            /// The item was removed from the cache because it was updated/replaced with a new item having the same key
            /// </summary>
            Replaced,
            /// <summary>
            /// The item was removed from the cache because we are running out of capacity (e.g SET after priority ready)
            /// </summary>
            Capacity,
        }

        /// <summary>
        /// Represents a method that is called before an item is removed from cache.
        /// </summary>
        /// <param name="key">The cache key of the removed item.</param>
        /// <param name="value">The cached item that was removed.</param>
        /// <param name="reason">A CvCacheRemovedReason specify why the item was removed from the cache.</param>
        public delegate void CvCacheRemoveCallback(object key, object value, CvCacheRemovedReason reason);
    }
}
