/*
 * Keeps key-value pairs in a plain list, so the same key or value may repeat, and searches it
 * linearly in either direction. A search calls Equals on each stored key or value, so a stored
 * null throws during any search on that side.
 */
using System;
using System.Collections.Generic;

namespace DM2WebLib
{
    /// <summary>
    /// Two way dictionary...
    /// Implemented based on list because IDictionary does not allow multiple keys with same value
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class BiDirectionalCollection<TKey, TValue> : List<KeyValuePair<TKey, TValue>>
    {
        public void Add(TKey key, TValue value)
        {
            Add(new KeyValuePair<TKey, TValue>(key, value));
        }

        public List<KeyValuePair<TKey, TValue>> FindByKey(TKey key)
        {
            return this.FindAll(item => item.Key.Equals(key));
        }

        public TValue getByKey(TKey key)
        {
            List<KeyValuePair<TKey, TValue>> colls = FindByKey(key);
            // FindAll never returns null, so only the count matters; with pairs (1,"a") and
            // (1,"b"), getByKey(1) returns "a", the first in insertion order.
            if (colls != null && colls.Count > 0)
                return colls[0].Value;
            return default(TValue);
        }

        public List<KeyValuePair<TKey, TValue>> FindByValue(TValue value)
        {
            return this.FindAll(item => item.Value.Equals(value));
        }

        public TKey getByValue(TValue value)
        {
            List<KeyValuePair<TKey, TValue>> colls = FindByValue(value);
            if (colls != null && colls.Count > 0)
                return colls[0].Key;
            return default(TKey);
        }

        public void RemoveByKey(TKey key)
        {
            // Removes every pair with this key, not just the first.
            this.RemoveAll(kvp => kvp.Key.Equals(key));
        }

        public void RemoveByValue(TValue value)
        {
            this.RemoveAll(kvp => kvp.Value.Equals(value));
        }
    }
}
