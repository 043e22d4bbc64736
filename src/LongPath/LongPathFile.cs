using System;
using System.IO;

namespace LongPath
{
    /// <summary>
    /// File calls for paths past the classic 260-character limit. System.IO on .NET handles long
    /// paths itself, so each call hands on to it.
    /// </summary>
    public static class LongPathFile
    {
        public static bool Exists(string path)
        {
            return File.Exists(path);
        }

        public static void Delete(string path)
        {
            // Does not throw when the file is missing, but does when its directory is missing.
            File.Delete(path);
        }

        public static FileStream Open(string path, FileMode mode, FileAccess access)
        {
            return File.Open(path, mode, access);
        }

        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return File.Open(path, mode, access, share);
        }

        public static void Copy(string sourcePath, string destinationPath, bool overwrite)
        {
            // With overwrite false, File.Copy throws IOException if the destination exists.
            File.Copy(sourcePath, destinationPath, overwrite);
        }

        public static void Move(string sourcePath, string destinationPath)
        {
            // No overwrite; File.Move throws IOException if the destination already exists.
            File.Move(sourcePath, destinationPath);
        }

        public static string GetFullName(string path)
        {
            return Path.GetFullPath(path);
        }

        public static long GetFileLength(string path)
        {
            return new FileInfo(path).Length;
        }

        /// <summary>
        /// Length is never negative, so the cast to ulong cannot wrap. FileInfo.Length throws
        /// FileNotFoundException for a missing file.
        /// </summary>
        public static ulong GetSize(string path)
        {
            return (ulong)new FileInfo(path).Length;
        }

        public static DateTime GetLastWriteTimeUtc(string path)
        {
            // For a missing file this returns a fixed placeholder time instead of throwing. The
            // same holds for the two methods below.
            return File.GetLastWriteTimeUtc(path);
        }

        public static DateTime GetLastAccessTimeUtc(string path)
        {
            return File.GetLastAccessTimeUtc(path);
        }

        public static DateTime GetCreationTimeUtc(string path)
        {
            return File.GetCreationTimeUtc(path);
        }

        public static bool IsLongPathFileReparsedPoint(string path)
        {
            // File.GetAttributes throws when the path does not exist.
            return (File.GetAttributes(path) & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
        }
    }
}
