using System.Collections.Generic;

namespace DM2WebLib.Utils
{
    /// <summary>
    /// Equality uses the given StringComparison. GetHashCode uses the default string hash, so it
    /// only agrees with Equals for ordinal comparisons.
    /// </summary>
    public class CustomStringComparer : IEqualityComparer<string>
    {
        System.StringComparison stringComparison;

        public CustomStringComparer(System.StringComparison scomparison)
        {
            stringComparison = scomparison;
        }

        public bool Equals(string lhsString, string rhsString)
        {
            bool result = false;
            if (string.Compare(lhsString, rhsString, stringComparison) == 0)
            {
                result = true;
            }

            return result;
        }

        public int GetHashCode(string obj)
        {
            int hashCode = 0;
            if (obj != null)
            {
                hashCode = obj.GetHashCode();
            }

            return hashCode;
        }
    }
}
