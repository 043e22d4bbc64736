/*
 * Handles path strings around a separator chosen at construction, backslash by default. It splits
 * paths into directory and file name, joins pieces, and produces quoted forms with separators
 * doubled and colons escaped.
 */
using System;
using System.Text;

namespace DM2WebLib.Utils
{
    public class PathImpl
    {
        public string PathSeparator { get; private set; }

        public PathImpl(string pathSeparator = @"\")
        {
            PathSeparator = pathSeparator;
        }

        public string FormatPath(string path)
        {
            StringBuilder sb = new StringBuilder(path);
            // Backslashes are doubled before colons are escaped, so a colon's new backslash is not
            // doubled again: C:\a becomes "C\:\\a" with the quotes.
            sb = sb.Replace(@"\", @"\\");
            sb = sb.Replace(@":", @"\:");
            path = @"""" + sb.ToString() + @"""";

            return path;
        }

        public string FormatPathNew(string path)
        {
            StringBuilder sb = new StringBuilder(path);
            // This is the same escaping with the configured separator: with "/", c:/x becomes
            // "c/://x" in quotes.
            sb = sb.Replace(PathSeparator, string.Format("{0}{1}", PathSeparator, PathSeparator));
            sb = sb.Replace(@":", string.Format("{0}:", PathSeparator));
            path = @"""" + sb.ToString() + @"""";

            return path;
        }

        public string GetDirectoryName(string path)
        {
            string dirName = string.Empty;
            try
            {
                string pathSeparator = PathSeparator;
                // Trailing separators are stripped first, so a\b\ gives directory "a". With no
                // separator, Remove(-1) throws, the catch swallows it, and the result is empty.
                path = path.TrimEnd(PathSeparator.ToCharArray());
                int pos = path.LastIndexOf(pathSeparator, StringComparison.InvariantCultureIgnoreCase);
                // This trim also collapses doubled separators, so a\\b gives "a".
                dirName = path.Remove(pos).TrimEnd(pathSeparator.ToCharArray());
            }
            catch { }

            return dirName;
        }

        public string GetFileName(string path)
        {
            string fileName = string.Empty;

            try
            {
                path = path.TrimEnd(PathSeparator.ToCharArray());
                int pos = path.LastIndexOf(PathSeparator, StringComparison.InvariantCultureIgnoreCase);
                // With no separator, pos is -1 and the whole path is returned; a null path throws
                // and yields an empty string.
                fileName = path.Substring(pos + 1);
            }
            catch { }

            return fileName;
        }

        public string CombinePath(params string[] listString)
        {
            // Existing separators are not trimmed, so "a\" and "b" join to a\\b.
            return string.Join(PathSeparator, listString);
        }
    }
}
