/*
 * Keeps a process-wide, lock-guarded registry that maps client names to numeric ids in both
 * directions, plus a separate guid-to-name dictionary. addEntry fills both maps, and the lookups
 * read them under the same lock. getClientName(uint) is the only lookup that can fill in a miss:
 * it calls the registered callback once, outside the lock, and then searches again. All state is
 * static, so every caller shares the same maps and callback.
 */
using System;
using System.Collections.Generic;

namespace DM2WebLib.Utils
{
    public class ClientNameUtil
    {
        /// <summary>
        /// Replaces any callback registered earlier; only one is held at a time.
        /// </summary>
        public static void RegisterClientCallback(ClientCallback clCallback)
        {
            clientCallback = clCallback;
        }
        // Add name only once.
        public static void addEntry(string name, uint value, string guid)
        {
            // A name keeps at most one id: addEntry("a",5,g) then addEntry("a",7,null) removes
            // "a"->5 and adds "a"->7, while the guid entry stays in place. The guid key is stored
            // exactly as given.
            lock (sLock)
            {
                List<KeyValuePair<string, uint>> entry = clientMap.FindByKey(name);
                if (entry == null || entry.Count == 0)
                {
                    clientMap.Add(name, value);
                }
                else
                {
                    // Only the first pair found for the name is compared.
                    if (entry[0].Value != value)
                    {
                        clientMap.RemoveByKey(name);
                        clientMap.Add(name, value);
                    }
                }
                if (!String.IsNullOrEmpty(guid))
                {
                    clientNameGuidMap[guid] = name;
                }
            }
        }

        /// <summary>
        /// The id is cast to int, so in the default unchecked context a value above int.MaxValue
        /// reaches the callback as a negative number.
        /// </summary>
        public static void OnEntryNotFound(uint value)
        {
            try
            {
                if (clientCallback != null)
                {
                    clientCallback((int)value);
                }
            }
            catch (Exception)
            {
            }
        }

        public static string getClientName(uint value)
        {
            List<KeyValuePair<string, uint>> entries;
            lock (sLock)
            {
                entries = clientMap.FindByValue(value);
            }
            if (entries == null || entries.Count == 0)
            {
                // The callback may add the missing entry, so the lookup is repeated once. Any
                // exception from the callback is swallowed. The callback runs outside the lock.
                OnEntryNotFound(value);
                lock (sLock)
                {
                    entries = clientMap.FindByValue(value);
                }
            }

            if (entries != null && entries.Count > 0)
            {
                // If several names share the id, the first match wins.
                return entries[0].Key;
            }
            return "";
        }

        public static string getClientName(string guid)
        {
            string cname = string.Empty;
            // A null guid throws here. Only keys stored wholly in upper or wholly in lower case
            // can be found, since those are the only two forms tried.
            string uGuid = guid.ToUpper();
            string lGuid = guid.ToLower();
            lock (sLock)
            {
                if (clientNameGuidMap.ContainsKey(uGuid))
                {
                    cname = clientNameGuidMap[uGuid];
                }
                else if (clientNameGuidMap.ContainsKey(lGuid))
                {
                    cname = clientNameGuidMap[lGuid];
                }
            }
            return cname;
        }

        public static uint getClientId(string name)
        {
            List<KeyValuePair<string, uint>> entries;
            lock (sLock)
            {
                entries = clientMap.FindByKey(name);
            }
            if (entries != null && entries.Count > 0)
            {
                return entries[0].Value;
            }
            // An unknown name gives 0, which callers cannot tell apart from a real id of 0.
            return 0;
        }

        public delegate void ClientCallback(int clientId);
        /// <summary>
        /// A single lock guards both maps, so a name and its guid are updated together.
        /// </summary>
        private static object sLock = new object();
        private static BiDirectionalCollection<string, uint> clientMap = new BiDirectionalCollection<string, uint>();
        private static Dictionary<string, string> clientNameGuidMap = new Dictionary<string, string>();
        private static ClientCallback clientCallback = null;
    }
}
