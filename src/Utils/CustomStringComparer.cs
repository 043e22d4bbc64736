/*
 * An IEqualityComparer for strings that compares under a chosen StringComparison, usable with
 * CollectionUtils.Insert and with hashed collections.
 */
using System.Collections.Generic;

namespace DM2WebLib.Utils
{
    /// <summary>
    /// Equality uses the given StringComparison. GetHashCode uses the hash of the matching
    /// StringComparer, so it agrees with Equals.
    /// </summary>
    public class CustomStringComparer : IEqualityComparer<string>
    {
        System.StringComparison stringComparison;

        public CustomStringComparer(System.StringComparison scomparison)
        {
            stringComparison = scomparison;
        }

        /// <summary>
        /// Two nulls compare equal and a null never equals a non-null, because string.Compare
        /// orders null before any string.
        /// </summary>
        public bool Equals(string lhsString, string rhsString)
        {
            bool result = false;
            if (string.Compare(lhsString, rhsString, stringComparison) == 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Null hashes to 0, in line with Equals treating two nulls as equal.
        /// </summary>
        public int GetHashCode(string obj)
        {
            int hashCode = 0;
            if (obj != null)
            {
                hashCode = GetMatchingComparer().GetHashCode(obj);
            }

            return hashCode;
        }

        /// <summary>
        /// Maps each StringComparison value to its StringComparer; Ordinal and any value not listed
        /// fall to the ordinal comparer.
        /// </summary>
        private System.StringComparer GetMatchingComparer()
        {
            switch (stringComparison)
            {
                case System.StringComparison.CurrentCulture: return System.StringComparer.CurrentCulture;
                case System.StringComparison.CurrentCultureIgnoreCase: return System.StringComparer.CurrentCultureIgnoreCase;
                case System.StringComparison.InvariantCulture: return System.StringComparer.InvariantCulture;
                case System.StringComparison.InvariantCultureIgnoreCase: return System.StringComparer.InvariantCultureIgnoreCase;
                case System.StringComparison.OrdinalIgnoreCase: return System.StringComparer.OrdinalIgnoreCase;
                default: return System.StringComparer.Ordinal;
            }
        }
    }
}
