/*
 * Compares values through their own CompareTo; the string overload ignores case and uses
 * current-culture rules.
 */
namespace DM2WebLib
{
    public class GenericCompare<T> where T : System.IComparable
    {
        public int Compare(T v1, T v2)
        {
            return v1.CompareTo(v2);
        }

        public int Compare(string s1, string s2)
        {
            return string.Compare(s1, s2,true);
        }
    }
}
