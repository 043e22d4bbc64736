using System.Collections.Generic;
using System.IO;

namespace LongPath
{
    /// <summary>
    /// Directory calls for long paths, handed on to System.IO, which handles long paths itself.
    /// </summary>
    public static class LongPathDirectory
    {
        public static bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Creates every missing parent, and does nothing when the directory already exists.
        /// </summary>
        public static void CreateRecursiverly(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>Deletes an empty directory.</summary>
        public static void Delete(string path)
        {
            // Not recursive; Directory.Delete throws IOException if the directory still has
            // entries.
            Directory.Delete(path);
        }

        public static bool IsReparsedPoint(string path)
        {
            // A junction or symbolic link carries the flag itself, so this tests the given path,
            // not its target.
            return (new DirectoryInfo(path).Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
        }

        public static IEnumerable<string> EnumerateFiles(string path)
        {
            // Lists only the top directory; entries are produced lazily as the caller iterates.
            return Directory.EnumerateFiles(path);
        }

        public static IEnumerable<string> EnumerateFiles(string path, string searchPattern)
        {
            return Directory.EnumerateFiles(path, searchPattern);
        }

        public static IEnumerable<string> EnumerateDirectories(string path)
        {
            return Directory.EnumerateDirectories(path);
        }

        public static IEnumerable<string> EnumerateFileSystemEntries(string path)
        {
            return Directory.EnumerateFileSystemEntries(path);
        }
    }
}
