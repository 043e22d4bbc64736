/*
 * Moves Edge Operation Monitor log folders into one chosen log directory and exposes that
 * directory through LogPath. EnsureEdgeOperationMonitorLogPath picks the destination, which is a
 * customized path or else the index directory. It then starts a background task that calls
 * MoveEdgeOperationMonitorLogsHelper for each source directory. The helper serializes work per
 * source folder with a named mutex, and MoveWholeFolder walks the tree: subfolders go through
 * MoveSubDir, which gzips .log files, and loose files go through MoveFile, which keeps the larger
 * copy. _logPath is the state they all share, so it must be set before the helper runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using DM2WebLib.Log;
using DM2WebLib.Utils.IO;
using Microsoft.Win32;

namespace DM2WebLib.Utils
{
    public static class EdgeIndexUtil
    {
        /// <summary>
        /// Destination root for moved logs. Only EnsureEdgeOperationMonitorLogPath writes it and
        /// MoveEdgeOperationMonitorLogsHelper reads it, so it stays null until that method has run.
        /// </summary>
        private static string _logPath = null;
        // Property exposed for EOM initiation
        public static string LogPath => _logPath;

        /// <summary>
        /// Returns before any moving is done, because the work runs on a thread-pool task;
        /// exceptions thrown inside that task are not seen by this method's catch block.
        /// </summary>
        public static void EnsureEdgeOperationMonitorLogPath()
        {
            try
            {
                // A customized path takes priority. When it is empty, the index directory becomes
                // the destination and only the log files folder is drained into it.
                _logPath = dmConf.GetCustomizedEOMLogPath();
                string indexdir = dmConf.GetIndexDirectoryPath();
                string logfilesdir = dmConf.GetLogFilesFolderPath();

                if (String.IsNullOrEmpty(_logPath))
                {
                    if (!String.IsNullOrEmpty(indexdir))
                    {
                        _logPath = indexdir;

                        // _logPath has already been assigned at this point, so the helper running
                        // on the task sees the new destination.
                        Task.Run(() =>
                        {
                            MoveEdgeOperationMonitorLogsHelper(logfilesdir);
                        });
                    }
                    else
                    {
                        LogUtil.getLogger().DebugLvl("Utilities::" + nameof(EnsureEdgeOperationMonitorLogPath), 1, "Index dir path is empty. Edge Operation Monitor logs moving will not be started");
                    }
                }
                else
                {
                    // With a customized path, both the log files folder and the index directory
                    // are treated as sources, so logs left under either location are drained into
                    // the customized path.
                    Task.Run(() =>
                    {
                        MoveEdgeOperationMonitorLogsHelper(logfilesdir);

                        if (!String.IsNullOrEmpty(indexdir))
                        {
                            MoveEdgeOperationMonitorLogsHelper(indexdir);
                        }
                        else
                        {
                            LogUtil.getLogger().DebugLvl("Utilities::" + nameof(EnsureEdgeOperationMonitorLogPath), 1, "Index dir path is empty. Moving logs from index directory will not be started");
                        }

                    });
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException("Utilities::" + nameof(EnsureEdgeOperationMonitorLogPath), ex);
            }
        }

        private static void MoveEdgeOperationMonitorLogs(string Source, string Destination, string EdgeOperationMonitorAppName)
        {

            EvDebugDM2Wrapper logger = LogUtil.getLogger();

            try
            {
                // The app name is appended, so logs land under LogPath plus EdgeOperationMonitor.
                // Failures are logged and swallowed, which lets the calling helper still release
                // its mutex.
                string fullDestinationPath = Path.Combine(Destination, EdgeOperationMonitorAppName);
                MoveWholeFolder(Source, fullDestinationPath);

            }
            catch (Exception ex)
            {
                logger.logException("Utilities::" + nameof(MoveEdgeOperationMonitorLogs), ex);
            }
        }

        /// <summary>
        /// Creates the destination first, then moves subfolders before files, and finally deletes
        /// the source folder if it is empty. An exception part-way through leaves the source in place.
        /// </summary>
        private static void MoveWholeFolder(string source, string dest)
        {
            if (!CVDirectory.Exists(dest))
            {
                CVDirectory.CreateDirectory(dest);
            }

            List<string> childDirs = CVDirectory.GetDirectories(source);
            if (childDirs != null)
            {
                foreach (string chd in childDirs)
                {
                    MoveSubDir(chd, dest);
                }
            }

            List<string> childFiles = CVDirectory.GetFiles(source);
            if (childFiles != null)
            {
                foreach (string chf in childFiles)
                {
                    MoveFile(chf, dest);
                }
            }

            // CVDirectory.Delete removes only an empty folder, so any file that MoveFile kept in place
            // because of a failed copy stays in the source.
            CVDirectory.Delete(source, true);
        }

        private static void MoveSubDir(string subdir, string dest)
        {
            // TrimEnd drops a trailing separator so GetFileName returns the folder's own name
            // rather than an empty string. The same name is recreated under dest, and the walk
            // recurses depth-first before this folder's files are handled.
            string newDir = Path.GetFileName(subdir?.TrimEnd(Path.DirectorySeparatorChar));
            string fullDestPath = Path.Combine(dest, newDir);
            if (!CVDirectory.Exists(fullDestPath))
            {
                CVDirectory.CreateDirectory(fullDestPath);
            }

            List<string> childDirs = CVDirectory.GetDirectories(subdir);
            if (childDirs != null)
            {
                foreach (string chd in childDirs)
                {
                    MoveSubDir(chd, fullDestPath);
                }
            }

            List<string> childFiles = CVDirectory.GetFiles(subdir);
            if (childFiles != null)
            {
                foreach (string chf in childFiles)
                {
                    // Only files with the .log extension are compressed; all other files go
                    // through MoveFile's size check. The new name comes from the last-write time
                    // in UTC ticks, so a.log with ticks 123 becomes
                    // EdgeOperationMonitor_123.log.gz in the destination folder.
                    if (Path.GetExtension(chf) == ".log")
                    {
                        DateTime filelwt = CVFile.GetLastWriteTimeUtc(chf);
                        string newFileName = string.Format("{0}_{1}.log.gz", "EdgeOperationMonitor", filelwt.Ticks);
                        string destfilepath = Path.Combine(fullDestPath, newFileName);
                        // Any file already using that name is removed first, so the fresh archive
                        // replaces it.
                        if (CVFile.Exists(destfilepath))
                        {
                            CVFile.Delete(destfilepath);
                        }
                        CompressLogFile(chf, destfilepath);
                    }
                    else
                    {
                        MoveFile(chf, fullDestPath);
                    }
                }
            }

            CVDirectory.Delete(subdir, true);
        }

        private static void MoveFile(string sourceFilePath, string destination)
        {
            EvDebugDM2Wrapper logger = LogUtil.getLogger();

            string destinationFilePath = Path.Combine(destination, Path.GetFileName(sourceFilePath));
            // Copies only when the destination is missing or smaller than the source. For example,
            // a 40-byte source over a 25-byte destination is copied with overwrite, while a
            // 10-byte source over a 20-byte destination is just deleted, keeping the larger file.
            if (!CVFile.Exists(destinationFilePath)
                || CVFile.GetSize(sourceFilePath) > CVFile.GetSize(destinationFilePath))
            {
                if (CVFile.CopyFile(sourceFilePath, destinationFilePath, true, false))
                {
                    CVFile.Delete(sourceFilePath);
                }
                else
                {
                    // On copy failure the source file stays where it is and the failure is only
                    // logged.
                    logger.DebugLvl("Utilities::CopyFile", 1,
                        string.Format("Failed to copy file {0} to {1}", sourceFilePath, destinationFilePath));
                }
            }
            else
            {
                logger.DebugLvl("Utilities::CopyFile", 1,
                    string.Format("No need to copy file {0} because there is already available file {1}. Deleting {2}...", sourceFilePath, destinationFilePath, sourceFilePath));
                CVFile.Delete(sourceFilePath);
            }
        }


        /// <summary>
        /// Moves all the directories and files from the EdgeOperationMonitor directory in the given source directory to the EdgeOperationMonitor directory in the log path
        /// </summary>
        /// <param name="sourceDir">full path to source directory</param>
        internal static void MoveEdgeOperationMonitorLogsHelper(string sourceDir)
        {
            // Nothing happens unless the source directory holds an EdgeOperationMonitor folder.
            string path = Path.Combine(sourceDir, "EdgeOperationMonitor");
            if (CVDirectory.Exists(path))
            {
                try
                {
                    // The mutex name is built from the source path with separators turned into
                    // underscores, so each source folder gets its own named mutex.
                    string mutexId = String.Format("{0}_{1}", "EdgeOperationMonitor", path.Replace(Path.DirectorySeparatorChar, '_'));
                    using (Mutex mutex = new Mutex(true, mutexId, out bool createdNew))
                    {
                        // new Mutex(true, ...) grants ownership only to the call that created it,
                        // and that caller moves the logs. Any other caller blocks in WaitOne until
                        // the owner releases, then moves nothing itself. Either way this thread
                        // owns the mutex by the time ReleaseMutex runs.
                        if (createdNew)
                        {
                            MoveEdgeOperationMonitorLogs(path, _logPath, "EdgeOperationMonitor"); // Always use EOM log path for destination
                        }
                        else
                        {
                            mutex.WaitOne();
                        }
                        mutex.ReleaseMutex();
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.getLogger().logException("Utilities::Move", ex);
                }
            }
        }

        internal static void CompressLogFile(string originalFile, string compressedFileName)
        {
            // Copies the source in 1024-byte chunks into the gzip stream. The nested usings
            // dispose the gzip stream first, so its final block is flushed to the file before that
            // file is closed.
            using (FileStream OriginalFile = CVFile.Open(originalFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream CompressedFileStream = File.Create(compressedFileName))
                {
                    using (GZipStream CompressionGzipStream = new GZipStream(CompressedFileStream, CompressionMode.Compress))
                    {
                        byte[] buffer = new byte[1024];
                        int numRead;
                        while ((numRead = OriginalFile.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            CompressionGzipStream.Write(buffer, 0, numRead);
                        }
                        buffer = null;
                    }
                }
            }
            // The original is deleted only after all streams are closed. An exception during
            // compression skips this step and leaves the original in place.
            CVFile.Delete(originalFile);
        }
    }
}
