/*
 * Creates, reads, lists and extracts zip archives with the framework's ZipFile and ZipArchive.
 * Each method opens the archive itself and disposes it before it returns. Errors are logged;
 * Create, GetFilesList, IsFilePresent and ExtractZip report failure through their return value,
 * while Read rethrows after logging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace DM2WebLib.Utils
{
    public class DotNetZip
    {
        /// <summary>
        /// With overwrite set and an existing zip, the archive opens in Update mode and the files
        /// are added to it; otherwise Create mode is used, which throws if the file already exists,
        /// so false is returned.
        /// </summary>
        public static bool Create(string[] filesToZip, string zipName, CompressionLevel level = CompressionLevel.Optimal, bool overwrite = true)
        {
            bool status = false;
            try
            {
                ZipArchiveMode mode = ZipArchiveMode.Create;
                if (File.Exists(zipName) & overwrite)
                {
                    mode = ZipArchiveMode.Update;
                }

                using (ZipArchive archive = ZipFile.Open(zipName, mode))
                {
                    foreach (string fileToZip in filesToZip)
                    {
                        archive.CreateEntryFromFile(fileToZip, Path.GetFileName(fileToZip), level);
                    }
                }

                LogUtil.getLogger().DebugLvl("DotNetZip:CreateZip", 5, "Created zip using DotNetZip");
                status = true;
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("DotNetZip:CreateZip", 1, "Failed to create zip file {0} . Reason: {1} : Files{2}",
                    zipName, ex.Message, string.Join(",", filesToZip));
                LogUtil.getLogger().logException("DotNetZip:CreateZip", ex);
            }

            return status;
        }

        /// <summary>
        /// Returns "" when no entry has exactly this name; GetEntry matches the full stored entry
        /// name. Text is decoded by StreamReader's default, UTF-8 with byte-order-mark detection.
        /// Any failure is logged and rethrown.
        /// </summary>
        public static string Read(string fileToRead, string zipName)
        {
            string fileContent = string.Empty;
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(zipName))
                {
                    ZipArchiveEntry archiveEntry = archive.GetEntry(fileToRead);
                    if (archiveEntry != null)
                    {
                        using (Stream stream = archiveEntry.Open())
                        {
                            using (StreamReader streamReader = new StreamReader(stream))
                            {
                                fileContent = streamReader.ReadToEnd();
                            }
                        }
                    }

                    LogUtil.getLogger().DebugLvl("DotNetZip:Read", 5, "Read zip using DotNetZip");
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("DotNetZip:Read", 1, "Failed to read file {0} from zip {1} . Reason: {2}",
                    fileToRead, zipName, ex.Message);
                LogUtil.getLogger().logException("DotNetZip:Read", ex);
                throw;
            }

            return fileContent;
        }

        /// <summary>
        /// Lists each entry's Name, the part after the last slash, so folder entries give "" and
        /// nested files lose their folder. On an error, the names gathered so far are returned.
        /// </summary>
        public static List<string> GetFilesList(string zipFileName)
        {
            List<string> filesList = new List<string>();
            try
            {
                using (ZipArchive sevenZipExtractor = ZipFile.OpenRead(zipFileName))
                {
                    foreach (ZipArchiveEntry archiveEntry in sevenZipExtractor.Entries)
                    {
                        filesList.Add(archiveEntry.Name);
                    }
                }

                LogUtil.getLogger().DebugLvl("DotNetZip:GetFilesList", 5, "GetFilesList in zip using DotNetZip");
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("DotNetZip:GetFilesList", 1, "Failed to Get Files list from zip {0} . Reason: {1}",
                    zipFileName, ex.Message);
                LogUtil.getLogger().logException("DotNetZip:GetFilesList", ex);
            }

            return filesList;
        }

        /// <summary>
        /// Compares fileToCheck with entry names case-insensitively, ignoring folders; an error
        /// leaves the result false, and the outcome is logged either way.
        /// </summary>
        public static bool IsFilePresent(string zipFileName, string fileToCheck)
        {
            bool isFilePresent = false;

            try
            {
                using (ZipArchive sevenZipExtractor = ZipFile.OpenRead(zipFileName))
                {
                    isFilePresent = sevenZipExtractor.Entries.Any(entry => string.Equals(fileToCheck, entry.Name, StringComparison.OrdinalIgnoreCase));
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("DotNetZip:IsFilePresent", 1, string.Format("Failed to check file [{0}] in zip [{1}] . Reason: {2}",
                    fileToCheck, zipFileName, ex.Message));
                LogUtil.getLogger().logException("DotNetZip:IsFilePresent", ex);
            }

            LogUtil.getLogger().DebugLvl("DotNetZip:IsFilePresent", 5, string.Format("Is File [{0}] present in zip [{1}]: [{2}]",
                    fileToCheck, zipFileName, isFilePresent));

            return isFilePresent;
        }

        /// <summary>
        /// When extractedFolderPath is empty it becomes a folder named after the zip without its
        /// extension (data.zip gives data), under the directory CVFile.GetParentDirectory returns;
        /// the ref argument carries that path back to the caller.
        /// </summary>
        public static bool ExtractZip(string sourcePath, ref string extractedFolderPath)
        {
            bool status = false;
            try
            {
                LogUtil.getLogger().DebugLvl("DotNetZip:ExtractZip", 5, "ExtractZip in zip using DotNetZip: [{0}]", sourcePath);

                if (string.IsNullOrEmpty(extractedFolderPath))
                {
                    extractedFolderPath = Path.Combine(CVFile.GetParentDirectory(sourcePath, true, false),
                        Path.GetFileNameWithoutExtension(sourcePath));
                }

                // ExtractToDirectory throws if a file it would write already exists in the target;
                // that is caught and reported as false.
                ZipFile.ExtractToDirectory(sourcePath, extractedFolderPath);

                IEnumerable<string> extractedFiles = null;
                // Success needs the folder to exist and CVDirectory.GetAllFiles to list at least
                // one file, so a zip with no files returns false.
                if (CVDirectory.Exists(extractedFolderPath) &&
                    ((extractedFiles = CVDirectory.GetAllFiles(extractedFolderPath, true)) != null) &&
                    (extractedFiles.Count() > 0))
                {
                    status = true;
                }
                else
                {
                    status = false;
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("DotNetZip:ExtractZip", 1, "Failed to extract from zip {0} . Reason: {1}",
                    sourcePath, ex.Message);
                LogUtil.getLogger().logException("DotNetZip:ExtractZip", ex);
                status = false;
            }

            return status;
        }
    }
}
