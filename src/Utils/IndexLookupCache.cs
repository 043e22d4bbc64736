using System;
using System.Collections.Generic;
using System.Linq;
using DM2WebLib.DM2Cache;

namespace DM2WebLib.Utils
{
    /// <summary>
    /// Cache aware translator component for quering an Index for a given value. This class encapsulates the cache
    /// access, updation of cache etc. Strong typing of various key/values to stay flexible
    /// </summary>
    public class IndexLookupCache<T1, T2>
    {
        /// <summary>
        /// Delegate to do the actual query of the index.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="guids"></param>
        /// <returns></returns>
        public delegate Dictionary<T1, T2> IndexQueryCallback(string fieldName, IEnumerable<T1> guids);
        private IndexQueryCallback callBack;
        private static readonly object cacheLock = new object();

        /// <summary>
        /// Mandatory constructor. We do not support objects of this type without the callback interface
        /// </summary>
        /// <param name="cb"></param>
        public IndexLookupCache(IndexQueryCallback cb)
        {
            callBack = cb;
        }

        /// <summary>
        /// Query wrapper for index query that use cache as well
        /// </summary>
        /// <param name="inputValues">Values to be queried</param>
        /// <param name="fieldName">Name of the field (in the index) that queries to be index based on</param>
        /// <param name="cacheKey">cache key which the implementer is interested in. Usually of the nature Index0Name01Mailbox</param>
        /// <returns></returns>
        public Dictionary<T1, T2> QueryIndexWithCaching(IEnumerable<T1> inputValues, string fieldName, string cacheKey)
        {
            // Distinct is deferred, and the source is enumerated again by ToList and by Except.
            // Pass a repeatable sequence.
            inputValues = inputValues.Distinct();
            List<T1> queryForValues = inputValues.ToList();
            Dictionary<T1, T2> valuesMap = null;

            //Query cache first
            valuesMap = CacheImpl.Get(cacheKey, CacheImpl.CacheEntity.IndexCache) as Dictionary<T1, T2>;
            // The safe-navigation operator makes a missing cache entry count as a miss.
            if (valuesMap?.Count > 0)
            {
                //Reupdate the list of values we need to query. Mostly the list will be empty here
                lock (cacheLock)
                {
                    queryForValues = inputValues.Except(valuesMap.Keys).ToList();
                }
            }

            //Query index for entries not available in cache
            if (queryForValues?.Count > 0)
            {
                //Query the data first and update the cache. Read the content from cache again
                //Newly acquired index content will be returned the valuesMap for convenience
                valuesMap = QueryIndex(queryForValues, fieldName);
                // Results are merged into the cached dictionary, so later calls with the same key
                // see the union of all queries.
                AddToCache(fieldName, valuesMap, cacheKey);
                // The return value is the full cached map for this key, not just the values
                // requested. It may hold keys the caller never asked for.
                valuesMap = CacheImpl.Get(cacheKey, CacheImpl.CacheEntity.IndexCache) as Dictionary<T1, T2>;
            }

            // Null is possible when the input is empty and the cache has no entry.
            lock (cacheLock)
            {
                return valuesMap == null ? null : new Dictionary<T1, T2>(valuesMap, valuesMap.Comparer);
            }
        }

        /// <summary>
        /// This will query the index for the given values with given field name as filter
        /// The returned dictionary maps specified field name to requested value provided in input
        /// </summary>
        /// <param name="inputValues"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public virtual Dictionary<T1, T2> QueryIndex(IEnumerable<T1> inputValues, string fieldName)
        {
            //Delegate to the callback supplied at construction
            return callBack(fieldName, inputValues);
        }

        /// <summary>
        /// This is to add newly fetched components into the cache after querying index
        /// newGuidNameMap is never null
        /// fieldName can be null
        /// Overwrite what is available in the cache
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="newGuidNameMap"></param>
        protected void AddToCache(string fieldName, Dictionary<T1, T2> newGuidNameMap, string cacheKey)
        {
            lock (cacheLock)
            {
                //Query the current values first
                Dictionary<T1, T2> curValues = CacheImpl.Get(cacheKey, CacheImpl.CacheEntity.IndexCache) as Dictionary<T1, T2>;
                bool hasCache = true;

                if (curValues == null)
                {
                    hasCache = false;
                    curValues = new Dictionary<T1, T2>();
                }
                foreach (KeyValuePair<T1, T2> kvp in newGuidNameMap)
                {
                    //Save the key
                    curValues[kvp.Key] = kvp.Value;
                }

                if(!hasCache)
                {
                    CacheImpl.Add(cacheKey, curValues, CacheImpl.CacheEntity.IndexCache);
                }
            }
        }
    }

    /// <summary>
    /// Class that realizes the owner continuity fetch using a string to string index cache lookup
    /// </summary>
    public class StringToStringIndexLookupCache : IndexLookupCache<String, String>
    {
        public StringToStringIndexLookupCache(IndexQueryCallback cb) : base(cb)
        {
        }
    }
}
