using DM2WebLib.DM2Cache;

namespace DM2WebLib.CustomGen
{
    public enum CustomGResultItemProperty
    {
        /// <summary>
        /// The values are implicit and follow declaration order, with IS_STUB at 0.
        /// </summary>
        IS_STUB,
        // Used by s3Archiver. Indicates subclient GUID where items were backed up from
        ORIG_SUBCLIENT_GUID,
        DataLookupStatus,
        // true if items are on a pruned storage
        MEDIA_IS_PRUNED,
        /// Indicates is stub item is extent format
        IS_EXTENT_BACKUP,
    }

    public enum ExtractorServiceCallMode
    {
        /// <summary>
        /// None is 0 and is the default when no call mode is set.
        /// </summary>
        None,
        ViaUploadFile,
        ViaLocalFilePath,
        ViaLocalDir,
        highlight,
        Rest,
        RestDoAnalysis,
        RestGetAnalysisResult,
    }

    public enum RecallMode
    {
        /// <summary>
        /// Regular is 0 and is the default when no mode is given.
        /// </summary>
        Regular,    // default, returns base64 encoded data or http-url
        Preview,    // returns jpg or html that can be displayed in browser
        ReturnPathOnly    // only return path after copying file to a unc-share
    }
    
}
