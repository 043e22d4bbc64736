using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DM2ContentIndexingDataContract;

namespace DM2WebLib.CustomGen
{
    public static class CustomExtension
    {
        /// <summary>
        /// Creates a HashSet from the given sequence.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="source">The input sequence.</param>
        /// <param name="comparer">The equality comparer to use.</param>
        /// <returns>The HashSet.</returns>
        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source, IEqualityComparer<T> comparer = null)
        {
            // A null comparer makes the set use the default equality comparer for T. Duplicate
            // elements in the sequence are kept once.
            return new HashSet<T>(source , comparer);
        }

        /// <summary>
        /// GResultItem To log string.
        /// </summary>
        /// <param name="item">The GResultItem.</param>
        /// <returns>The string.</returns>
        public static string ToLogString(this GResultItem item)
        {
            StringBuilder sb = new StringBuilder();
            // Each field is written even when null, as empty brackets, so every log line keeps the
            // same layout.
            sb.AppendFormat("Title:[{0}], Location:[{1}], Modified Time:[{2}], Size:[{3}], Guid:[{4}], SubClient Id:[{5}], Document ID:[{6}], ArchiveFileId:[{7}], Offset:[{8}]", item.fileName, item.folderPath, item.modifiedTime, item.sizeKB, item.turboGuid, item.appId, item.documentId, item.aFileId, item.aFileOffset);
            return sb.ToString();
        }

        /// <summary>
        /// Gets the ComplianceSearchMode(Enum flags) from the CVSearchReq.
        /// </summary>
        /// <param name="req">The CVSearchReq.</param>
        /// <returns>The ComplianceSearchMode.</returns>
        public static ComplianceSearchMode GetComplianceSearchMode(this CVSearchReq req)
        {
            // A null request, a null advSearchGrp and a zero searchMode all count as no mode given
            // and fall back to BasicSearch, so callers never get zero back.
            if ((req?.advSearchGrp?.searchMode ?? 0) == 0)
            {
                return ComplianceSearchMode.BasicSearch;
            }
            return req.advSearchGrp.searchMode;
        }

        /// <summary>
        /// Determines whether the inputMode for the given <paramref name="searchMode"/> flags is set.
        /// </summary>
        /// <param name="searchMode">The ComplianceSearchMode.</param>
        /// <param name="inputMode">The ComplianceSearchMode.</param>
        /// <returns> A value indicating whether is set.</returns>
        public static bool IsSet(this ComplianceSearchMode searchMode, ComplianceSearchMode inputMode)
        {
            if (searchMode == ComplianceSearchMode.NotSet)
            {
                searchMode = ComplianceSearchMode.BasicSearch;
            }

            // NotSet was already replaced by BasicSearch above, so an unset mode answers true for
            // a BasicSearch query. Passing NotSet as inputMode always gives false.
            return (searchMode & inputMode) > 0;
        }
    }
}
