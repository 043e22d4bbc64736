/*
 * Bundles result items and a retrieve context with three optional switches for an index sync
 * request.
 */
using DM2ContentIndexingDataContract;

namespace DM2WebLib.CustomGen
{
    public class ItemIndexSyncRequest
    {
        public GResultItems items { get; set; }
        public ERetrieveAllContext context { get; set; }
        public bool bForceSyncOffset { get; set; }
        public bool skipIndexingLookup { get; set; }
        public bool markNonRestorableData { get; set; }

        /// <summary>
        /// Only the items and context are required; every switch defaults to false.
        /// </summary>
        public ItemIndexSyncRequest(GResultItems gResultItems, ERetrieveAllContext econtext, bool bForceSync = false,
            bool skipIndexLookup = false, bool markNonRestorableItems = false)
        {
            this.context = econtext;
            this.items = gResultItems;
            this.bForceSyncOffset = bForceSync;
            this.skipIndexingLookup = skipIndexLookup;
            this.markNonRestorableData = markNonRestorableItems;
        }
    }
}
