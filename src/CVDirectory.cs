/*
 * Static directory helpers that choose between System.IO and the LongPath library by path length,
 * and walk or prune directory trees. Exists and CreateDirectory send paths of 248 characters or
 * more to LongPath; listing goes through LongPath at every length. GetAllFiles walks a tree
 * breadth-first with a queue and yields file paths lazily, logging and skipping folders it cannot
 * read. Delete removes only an empty directory that is not a reparse point.
 * DeleteEmptyDirectoryRecursive hands each child of the root to the private DeleteDirRecurse,
 * which clears subfolders before it tests their parent for emptiness, so chains of empty folders
 * collapse bottom-up.
 */
using CvDotNetCoreStub;
using DM2WebLib.Utils;
using LongPath;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DM2WebLib
{
    /// <summary>
    /// Description of CVDirectory.
    /// </summary>
    public class CVDirectory
    {
        /// <summary>
        /// Length cut-off for System.IO. The comparisons differ: Exists and CreateDirectory use
        /// "&lt; 248", so a 248-character path goes to LongPath, while GetLastAccessTimeUtc uses
        /// "&gt; 248" and sends that same path to System.IO.
        /// </summary>
        private const int MAX_NORMAL_DIR_LENGTH = 248;
        private static EvDebugDM2Wrapper logger = LogUtil.getLogger();
        /// <summary>
        /// Read once from configuration when the class is first used. The setter changes it for
        /// every caller in the process, but methods that take a skipReparsePoint parameter use that
        /// parameter instead.
        /// </summary>
        private static bool skipReparsePoint = dmConf.doSkipReparsePoint();

        public static void setSkipReparsePoint(bool value)
        {
            skipReparsePoint = value;
        }
        public static bool getSkipReparsePoint()
        {
            return skipReparsePoint;
        }

        /// <summary>
        /// Never throws. It returns false for a null or whitespace path and for any exception,
        /// which is logged. The result is logged at level 3 when false and at level 10 when true.
        /// </summary>
        public static bool Exists(string path)
        {
            string function = "CVDirectory::Exists";
            bool result = false;
            try
            {

                if (!String.IsNullOrWhiteSpace(path))
                {
                    // For example, a 120-character path uses Directory.Exists and a 300-character
                    // path uses LongPathDirectory.Exists.
                    result = (path.Length < MAX_NORMAL_DIR_LENGTH) ? Directory.Exists(path) : LongPathDirectory.Exists(path);
                }
                logger.DebugLvl(function, !result ? 3 : 10, "Input file [{0}],value returned [{1}]",
                                path ?? "NULL/Empty", result);
            }
            catch (Exception ex)
            {
                logger.logException(function, ex);
            }

            return result;
        }
        public static IEnumerable<string> GetAllFiles(string path, bool skipReparsePoint = true)
        {
            // The null set turns off folder filtering in the main overload.
            return GetAllFiles(path, (HashSet<string>)null, skipReparsePoint);
        }
        /// <summary>
        /// An iterator, so nothing runs until the caller enumerates, and work stops when
        /// enumeration stops. Subfolders of the current folder are queued before its files are
        /// yielded. The root is yielded like any other folder. The root is never checked against
        /// ignoreFolders, but it is checked for being a reparse point.
        /// </summary>
        public static IEnumerable<string> GetAllFiles(string path, HashSet<string> ignoreFolders, bool skipReparsePoint = true)
        {
            var function = "CVDirectory::GetAllFiles";

            var queue = new Queue<string>();

            // With no filter, the per-subfolder Any scan is skipped entirely.
            bool nocheck = ignoreFolders == null || ignoreFolders.Count == 0;
            queue.Enqueue(path);
            
            while (queue.Count > 0)
            {
                // The parameter is reused as the folder currently being processed.
                path = queue.Dequeue();

                if (skipReparsePoint && LongPathDirectory.IsReparsedPoint(path))
                {
                    logger.DebugLvl(function, 2, " Current path[{0}] is reparse directory, ignored traversing ",
                                    path);
                    continue;
                }

                try
                {
                    foreach (string subDir in GetDirectories(path))
                    {
                        // This is a case-insensitive prefix match on the full subfolder path. An
                        // ignore entry "C:\data\tmp" therefore also drops "C:\data\tmp2" and
                        // everything queued under either folder.
                        if (nocheck || !ignoreFolders.Any(s => subDir.StartsWith(s, CvStringComparison.InvariantCultureIgnoreCase)))
                            queue.Enqueue(subDir);
                    }
                }
                catch (Exception ex)
                {
                    logger.DebugLvl(function, 1, " Error while getting directories for : [{0}] ", path);
                    logger.logException(function, ex);
                }
                List<string> files = null;
                // Files are gathered into a list inside try/catch and yielded afterwards, because
                // C# does not allow yield return inside a try block that has a catch clause.
                try
                {
                    files = GetFiles(path);
                }
                catch (Exception ex)
                {
                    logger.DebugLvl(function, 1, " Error while getting files for : [{0}] ", path);
                    logger.logException(function, ex);
                }
                if(files != null)
                {
                    for (int i = 0; i < files.Count; i++)
                        yield return files[i];
                }

                files = null;

            }
        }

        /// <summary>
        /// Returns false only when Delete throws. Delete does nothing, and does not throw, when the
        /// folder is missing, is not empty or is a reparse point, so true does not prove that the
        /// folder is gone.
        /// </summary>
        public static bool TryDelete(string path)
        {
            bool isSuccess = false;
            try
            {
                CVDirectory.Delete(path, true);
                isSuccess = true;
            }
            catch
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null or whitespace path. Every failure is logged and
        /// then rethrown. On the System.IO branch, missing parent folders are created too.
        /// </summary>
        public static void CreateDirectory(string path)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(path))
                    throw new ArgumentNullException("Empty Path");

                if (path.Length < MAX_NORMAL_DIR_LENGTH)
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    LongPathDirectory.CreateRecursiverly(path);
                }
                logger.DebugLvl("CVDirectory::CreateDirectory", 2, "Directory path : [{0}] created", path);
            }
            catch (Exception ex)
            {
                logger.DebugLvl("CVDirectory::CreateDirectory", 1, "Exception while creating path : [{0}]", path);
                logger.logException("CVDirectory::CreateDirectory", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes only an existing folder with no entries at all. A missing path, a non-empty
        /// folder or a reparse point is left alone without an error. Reparse points are skipped on
        /// both length branches, whatever skipReparsePoint is.
        /// </summary>
        public static void Delete(string dirPath, bool skipReparsePoint = true)
        {
            try
            {
                if (!String.IsNullOrEmpty(dirPath) && Exists(dirPath))
                {
                    // A null enumeration is treated the same as an empty folder.
                    var enumerable = LongPathDirectory.EnumerateFileSystemEntries(dirPath);

                    //If directory is not empty don't delete
                    if (enumerable == null || !enumerable.Any())
                    {
                        //Try to delete the directory directly no need to check for reparse point as the directory is empty
                        if (dirPath.Length < MAX_NORMAL_DIR_LENGTH)
                        {
                            DirectoryInfo dirInfo = new DirectoryInfo(dirPath);

                            if ((dirInfo.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint)
                            {
                                logger.DebugLvl("CVDirectory::Delete", 2,
                                                "Current path is reparse point directory, skipped deleted . Path : [{0}]", dirPath);
                            }
                            else
                            {
                                // The read-only attribute is cleared first so that
                                // Directory.Delete is not refused because of it.
                                if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                {
                                    dirInfo.Attributes = dirInfo.Attributes & ~FileAttributes.ReadOnly;
                                }
                                Directory.Delete(dirPath);
                                logger.DebugLvl("CVDirectory::Delete", 2, "Empty directory deleted . Path : [{0}]", dirPath);
                            }
                        }
                        else if (LongPathDirectory.IsReparsedPoint(dirPath))
                        {
                            logger.DebugLvl("CVDirectory::Delete", 2,
                                            "Current path is reparse point directory, skipped deleted . Path : [{0}]", dirPath);
                        }
                        else
                        {
                            //LongPath's available method to delete empty directory
                            LongPathDirectory.Delete(dirPath);
                            logger.DebugLvl("CVDirectory::Delete", 2, "Empty directory deleted . Path : [{0}]", dirPath);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                logger.DebugLvl("CVDirectory::Delete", 1, "Exception while deleting path : [{0}]", dirPath);
                logger.logException("CVDirectory::Delete", ex);
                throw ex;
            }
        }

        /// <summary>
        /// A null or whitespace path goes to Directory.GetLastAccessTimeUtc, which rejects it. That
        /// exception is logged and rethrown like any other.
        /// </summary>
        public static DateTime GetLastAccessTimeUtc(string path)
        {
            string function = "CVDirectory::GetLastAccessTimeUtc";
            try
            {
                return (!String.IsNullOrWhiteSpace(path) && path.Length > MAX_NORMAL_DIR_LENGTH) ? LongPathFile.GetLastAccessTimeUtc(path) : Directory.GetLastAccessTimeUtc(path);
            }
            catch (Exception ex)
            {

                logger.logException(function, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Always lists through LongPath, whatever the path length. It returns an empty list, never
        /// null, for a whitespace path or a folder with no subfolders. Enumeration exceptions are
        /// not caught here and reach the caller.
        /// </summary>
        public static List<string> GetDirectories(string path)
        {
            List<string> directoryList = new List<string>();

            if (!String.IsNullOrWhiteSpace(path))
            {
                var enumerable = LongPathDirectory.EnumerateDirectories(path);
                if (enumerable != null && enumerable.Any())
                {
                    directoryList = enumerable.ToList();
                }
            }
            return directoryList;
        }

        /// <summary>
        /// Same contract as GetDirectories, but it lists files.
        /// </summary>
        public static List<string> GetFiles(string path)
        {
            List<string> fileList = new List<string>();

            if (!String.IsNullOrWhiteSpace(path))
            {
                var enumerable = LongPathDirectory.EnumerateFiles(path);
                if (enumerable != null && enumerable.Any())
                {
                    fileList = enumerable.ToList();
                }
            }
            return fileList;
        }
        /// <summary>
        /// The search pattern is passed to LongPath unchanged. The result is never null.
        /// </summary>
        public static List<string> GetFiles(string path, string searchPattern)
        {
            List<string> fileList = new List<string>();

            if (!String.IsNullOrWhiteSpace(path))
            {
                var enumerable = LongPathDirectory.EnumerateFiles(path,searchPattern);
                if (enumerable != null && enumerable.Any())
                {
                    fileList = enumerable.ToList();
                }
            }
            return fileList;
        }

        /// <summary>
        /// Returns an empty array rather than null. Files and subfolders are both counted, which is
        /// the emptiness test used by DeleteDirRecurse.
        /// </summary>
        public static string[] GetFileSystemEntries(string path)
        {
            if (!String.IsNullOrWhiteSpace(path))
            {
                var enumerable = LongPathDirectory.EnumerateFileSystemEntries(path);
                if (enumerable != null && enumerable.Count() > 0)
                {
                    return enumerable.ToArray();
                }
            }
            return new List<string>().ToArray(); ;
        }

        public static bool DeleteEmptyDirectoryRecursive(string dirPath, bool skipReparsePoint = true)
        {
            // An empty ignore list makes the overload below skip filtering.
            return DeleteEmptyDirectoryRecursive(dirPath, new List<string>(), skipReparsePoint);
        }

        /// <summary>
        /// Only descendants of dirPath are removed; the root itself is never deleted. It returns
        /// true when the root is missing and also when individual deletions fail, because those
        /// failures are swallowed by TryDelete. It returns false only if an exception escapes, for
        /// example while listing the root.
        /// </summary>
        public static bool DeleteEmptyDirectoryRecursive(string dirPath, List<string> ignoreFolders, bool skipReparsePoint = true)
        {
            bool isSuccess = true;
            try
            {
                int totalEmptyDeleted = 0;

                if (!CVDirectory.Exists(dirPath))
                {
                    logger.DebugLvl("CVDirectory::DeleteEmptyDirectoryRecursive", 1,
                    "Directory path [{0}] doesnt exists", dirPath);
                    return isSuccess;
                }

                List<string> directoryList = CVDirectory.GetDirectories(dirPath);

                bool nocheck = ignoreFolders == null || ignoreFolders.Count == 0;

                if (directoryList != null && directoryList.Count() > 0)
                {
                    foreach (string directory in directoryList)
                    {
                        // The ignore filter is applied only to direct children of dirPath. For
                        // example, with ignoreFolders {"D:\a\keep"} and dirPath "D:\a", the whole
                        // subtree under "D:\a\keep" is left alone, because DeleteDirRecurse does
                        // no filtering of its own.
                        if (nocheck || !ignoreFolders.Any(s => directory.StartsWith(s, CvStringComparison.InvariantCultureIgnoreCase)))
                        {
                            // The counter is passed by ref so that every subtree adds to one total
                            // for the final log line.
                            CVDirectory.DeleteDirRecurse(directory, ref totalEmptyDeleted, skipReparsePoint);
                        }
                        else
                        {
                            logger.DebugLvl("CVDirectory::DeleteEmptyDirectoryRecursive", 2, "Skipping {0}", directory);
                        }
                    }
                }
                logger.DebugLvl("CVDirectory::DeleteEmptyDirectoryRecursive", 1,
                "Total empty directory deleted [{0}] under [{1}]", totalEmptyDeleted, dirPath);
            }
            catch (Exception ex)
            {
                logger.DebugLvl("CVDirectory::DeleteEmptyDirectoryRecursive", 1,
                                "Exception Message : [{1}] while deleting DirectoryPath : [{0}]",
                                String.IsNullOrEmpty(dirPath) ? "Empty File Path" : dirPath, ex.Message);
                logger.DebugLvl("CVDirectory::DeleteEmptyDirectoryRecursive", 1, ex.StackTrace);
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Handles children before their parent. Example: if "a\b\c" are all empty, c is deleted,
        /// then b becomes empty and is deleted, then a, and deletedCount grows by 3. Recursion
        /// depth equals the depth of the folder tree.
        /// </summary>
        private static void DeleteDirRecurse(string dirPath, ref int deletedCount, bool skipReparsePoint = true)
        {
            var function = "CVDirectory::DeleteDirRecurse";

            if (!String.IsNullOrEmpty(dirPath) && CVDirectory.Exists(dirPath))
            {
                if (skipReparsePoint && LongPath.LongPathDirectory.IsReparsedPoint(dirPath))
                {
                    logger.DebugLvl(function, 2, " Current path[{0}] is reparse directory, ignored traversing ",
                                    dirPath);
                    return;
                }

                List<string> directoryList = CVDirectory.GetDirectories(dirPath);

                if (directoryList != null && directoryList.Count() > 0)
                {
                    foreach (string directory in directoryList)
                    {
                        // Nested calls always pass true, so a caller's false takes effect only at
                        // the first level.
                        DeleteDirRecurse(directory, ref deletedCount, true);
                    }
                }
                // Entries are read again after the children are processed, because deleting them
                // may have left this folder empty.
                string[] fileSystemEntries = CVDirectory.GetFileSystemEntries(dirPath);


                //If directory is empty try to delete it.
                if (fileSystemEntries == null || fileSystemEntries.Length == 0)
                {
                    // TryDelete goes through Delete, which checks again that the folder exists and
                    // is empty before removing it.
                    if (CVDirectory.TryDelete(dirPath))
                    {
                        deletedCount++;
                        logger.DebugLvl(function, 10, "Path : [{0}]", dirPath);
                    }
                }
            }
        }

    }//End of directory class
}
