/*
 * Wraps the SevenZipSharp library to build zip or 7z archives, read one entry as text, list entry
 * names, test for an entry and extract a whole archive. Each method first points the library at
 * 7z.dll in the Base folder under the directory dmConf.getGalaxyHomeDir returns, so the DLL must
 * be there. Compression and single-entry reads run under one shared static lock; listing, presence
 * checks and extraction run without it. Failures are logged; the read methods rethrow, the others
 * return false or an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DM2WebLib;
using SevenZip;

namespace DM2WebLib.Utils
{
    public class ZipUtil
    {
        /// <summary>
        /// Shared by every compress and read call, so those operations run one at a time across
        /// threads.
        /// </summary>
        private static object _syncZip = new object();

        /// <summary>
        /// Called at the start of each public method, outside the lock; Path.Combine builds
        /// &lt;home&gt;\Base\7z.dll.
        /// </summary>
        private static void InitSevenZip()
        {
            string lib7zDllPath = System.IO.Path.Combine(System.IO.Path.Combine(dmConf.getGalaxyHomeDir(), "Base"), "7z.dll");
            SevenZipCompressor.SetLibraryPath(lib7zDllPath);
        }

        /// <summary>
        /// Compresses directory dirToZip into a zip at Fast level in Create mode; any error is
        /// logged and returns false.
        /// </summary>
        public static bool CreateZip(string dirToZip, string zipFileName)
        {
            bool status = false;
            try
            {
                InitSevenZip();
                lock (_syncZip)
                {
                    SevenZipCompressor sevenZipCompressor = new SevenZipCompressor();
                    sevenZipCompressor.ArchiveFormat = OutArchiveFormat.Zip;
                    sevenZipCompressor.CompressionLevel = CompressionLevel.Fast;
                    sevenZipCompressor.CompressionMode = CompressionMode.Create;
                    sevenZipCompressor.FastCompression = true;
                    sevenZipCompressor.CompressDirectory(dirToZip, zipFileName);
                }

                LogUtil.getLogger().DebugLvl("ZipUtil:CreateZip", 4, "Created zip file {0} of directory {1}", zipFileName, dirToZip);
                status = true;
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("ZipUtil:CreateZip", 1, "Failed to create zip file {0} of directory {1}. Reason: {2}",
                    zipFileName, dirToZip, ex.Message);
                LogUtil.getLogger().logException("ZipUtil:CreateZip", ex);
                status = false;
            }

            return status;
        }

        /// <summary>
        /// With the defaults the result is a 7z archive, not a zip, unless asSevenZip is false;
        /// append switches to CompressionMode.Append to add files to an existing archive.
        /// </summary>
        public static bool CreateZip(string[] filesToZip, string zipFileName, CompressionLevel level = CompressionLevel.Fast, CompressionMethod method = CompressionMethod.Default, bool asSevenZip = true, bool append = false)
        {
            bool status = false;
            try
            {
                InitSevenZip();
                lock (_syncZip)
                {
                    SevenZipCompressor sevenZipCompressor = new SevenZipCompressor();
                    sevenZipCompressor.ArchiveFormat = asSevenZip ? OutArchiveFormat.SevenZip : OutArchiveFormat.Zip;
                    sevenZipCompressor.CompressionLevel = level;
                    sevenZipCompressor.CompressionMethod = method;
                    sevenZipCompressor.CompressionMode = append ? CompressionMode.Append : CompressionMode.Create;
                    sevenZipCompressor.FastCompression = true;
                    // CompressFiles takes the archive path first and then the files to add.
                    sevenZipCompressor.CompressFiles(zipFileName, filesToZip);

                    LogUtil.getLogger().DebugLvl("ZipUtil:CreateZip", 4, "Created zip file {0} using [ Level:{1} Method:{2} ArchiveFormat:{3} ] ",
                        zipFileName, sevenZipCompressor.CompressionLevel, sevenZipCompressor.CompressionMethod, sevenZipCompressor.ArchiveFormat);
                }

                status = true;
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("ZipUtil:CreateZip", 1, "Failed to create zip file {0} . Reason: {1} : Files{2}",
                    zipFileName, ex.Message, string.Join(",", filesToZip));
                LogUtil.getLogger().logException("ZipUtil:CreateZip", ex);
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Extracts one entry into memory and decodes it with StreamReader's default UTF-8
        /// detection; errors are logged and rethrown, so callers must handle them.
        /// </summary>
        public static string ReadFromZip(string fileToRead, string zipFileName)
        {
            string fileContent = string.Empty;
            try
            {
                InitSevenZip();
                lock (_syncZip)
                {
                    using (SevenZipExtractor sevenZipExtractor = new SevenZipExtractor(zipFileName))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            sevenZipExtractor.ExtractFile(fileToRead, memoryStream);

                            // Extraction leaves the position at the end of the stream; without
                            // rewinding, the reader would return "".
                            memoryStream.Position = 0;
                            using (StreamReader streamReader = new StreamReader(memoryStream))
                            {
                                fileContent = streamReader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("ZipUtil:ReadFromZip", 1, "Failed to read file {0} from zip {1} . Reason: {2}",
                    fileToRead, zipFileName, ex.Message);
                LogUtil.getLogger().logException("ZipUtil:ReadFromZip", ex);
                throw;
            }

            return fileContent;
        }

        /// <summary>
        /// Same steps as ReadFromZip, but the archive is read from sourceStream instead of a file.
        /// </summary>
        public static string ReadFromZipStream(string fileToRead, MemoryStream sourceStream)
        {
            string fileContent = string.Empty;
            try
            {
                InitSevenZip();
                lock (_syncZip)
                {
                    using (SevenZipExtractor sevenZipExtractor = new SevenZipExtractor(sourceStream))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            sevenZipExtractor.ExtractFile(fileToRead, memoryStream);

                            memoryStream.Position = 0;
                            using (StreamReader streamReader = new StreamReader(memoryStream))
                            {
                                fileContent = streamReader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("ZipUtil:ReadFromZipStream", 1, "Failed to read file {0} from zip stream . Reason: {1}",
                     fileToRead, ex.Message);
                LogUtil.getLogger().logException("ZipUtil:ReadFromZipStream", ex);
                throw;
            }

            return fileContent;
        }
        /// <summary>
        /// The list is assigned only after ToList succeeds, so an error returns an empty list.
        /// </summary>
        public static List<string> GetFilesList(string zipFileName)
        {
            List<string> filesList = new List<string>();
            try
            {
                InitSevenZip();
                // Runs outside _syncZip, unlike the compress and read methods.
                using (SevenZipExtractor sevenZipExtractor = new SevenZipExtractor(zipFileName))
                {
                    filesList = sevenZipExtractor.ArchiveFileNames.ToList();
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("ZipUtil:GetFilesList", 1, "Failed to Get Files list from zip {0} . Reason: {1}",
                    zipFileName, ex.Message);
                LogUtil.getLogger().logException("ZipUtil:GetFilesList", ex);
            }

            return filesList;
        }

        /// <summary>
        /// Matches fileToCheck against whole archive names case-insensitively, so "Data.XML"
        /// matches "data.xml"; an error is logged and leaves false.
        /// </summary>
        public static bool IsFilePresent(string zipFileName, string fileToCheck)
        {
            bool isFilePresent = false;

            try
            {
                InitSevenZip();
                using (SevenZipExtractor sevenZipExtractor = new SevenZipExtractor(zipFileName))
                {
                    isFilePresent = sevenZipExtractor.ArchiveFileNames.Contains(fileToCheck, StringComparer.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("ZipUtil:IsFilePresent", 1, string.Format("Failed to check file [{0}] in zip [{1}] . Reason: {2}",
                    fileToCheck, zipFileName, ex.Message));
                LogUtil.getLogger().logException("ZipUtil:IsFilePresent", ex);
            }

            LogUtil.getLogger().DebugLvl("ZipUtil:IsFilePresent", 5, string.Format("Is File [{0}] present in zip [{1}]: [{2}]",
                    fileToCheck, zipFileName, isFilePresent));

            return isFilePresent;
        }

        /// <summary>
        /// Every path assigns status, so the result only shows whether opening or ExtractArchive
        /// threw; dirName is passed to the library unchanged.
        /// </summary>
        public static bool ExtractTo(string zipName, string dirName)
        {
            bool status = true;
            try
            {

                InitSevenZip();
                using (SevenZipExtractor sevenZipExtractor = new SevenZipExtractor(zipName))
                {
                    sevenZipExtractor.ExtractArchive(dirName);
                    LogUtil.getLogger().DebugLvl("ZipUtil:ExtractTo", 5, string.Format("Extracted zip {0} to dir {1}", zipName, dirName));
                }

                status = true;
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException("ZipUtil:ExtractTo", ex);
                status = false;
            }

            return status;
        }
    }
}
