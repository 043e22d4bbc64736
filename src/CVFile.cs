/*
 * Static file helpers that route each operation to System.IO or the LongPath library by path
 * length, plus text, byte and hash reads and a splitter that turns a path into a CVFileInfo. The
 * cut-offs differ: Exists, Delete and IsReparsePointAttributeSet send 255-character paths to
 * LongPath, while Open, GetFileLength, GetSize, the time getters, CopyFile and MoveFile switch
 * only above 255. ReadAllText, WriteAllText, ReadAllBytes and GetMD5Hash all open files through
 * the Open overload that takes FileShare. GetFileInfo normalises the path with GetFullPath, then
 * fills CVFileInfo through FileInfo, a manual split for long paths, or
 * GetFileInfoForIllegalCharsPath when illegal characters are found. Most methods log and rethrow;
 * Exists, TryDelete, DeleteFileList and IsReparsePointAttributeSet swallow errors and return a
 * default.
 */
using CvDotNetCoreStub;
using DM2WebLib.Utils;
using LongPath;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using DM2WebLib.CustomGen;

namespace DM2WebLib
{
    public class CVFile
    {
        private static EvDebugDM2Wrapper logger = LogUtil.getLogger();
        /// <summary>
        /// The Windows extended-length path prefix, \\?\. GetFullPath and GetFileInfo remove it
        /// from their results when asked to.
        /// </summary>
        private static string LONG_PATH_PREFIX = "\\\\?\\";

        /// <summary>
        /// Returns false for a null or whitespace path and for any exception, which is logged. A
        /// path of exactly 255 characters goes to LongPathFile.Exists.
        /// </summary>
        public static bool Exists(string path)
        {
            string function = "CVFile::Exists";
            bool result = false;
            try
            {
                if (!String.IsNullOrWhiteSpace(path))
                {
                    result = ((path.Length < 255) ? File.Exists(path) : LongPathFile.Exists(path));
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

        /// <summary>
        /// It return count of file which delete successfully
        /// </summary>
        /// <param name="filePathList"></param>
        /// <returns></returns>
        public static int DeleteFileList(List<string> filePathList)
        {
            int totalDeleted = 0;
            try
            {
                if (filePathList != null && filePathList.Count > 0)
                {
                    logger.DebugLvl("CVFile::DeleteFileList", 2, "Input FilePathList count : [{0}]", filePathList.Count);
                    foreach (string path in filePathList)
                    {
                        if (CVFile.TryDelete(path))
                        {
                            totalDeleted++;
                        }
                    }
                    logger.DebugLvl("CVFile::DeleteFileList", 2, "Total deleted File Count : [{0}]", totalDeleted);
                }
                else
                {
                    logger.DebugLvl("CVFile::DeleteFileList", 3, "FilePAthList is null or count is 0");
                }

            }
            catch (Exception ex)
            {
                logger.logException("CVFile::DeleteFileList", ex);
            }
            return totalDeleted;
        }

        /// <summary>
        /// A null or whitespace path returns true, because Delete only logs that case and does not
        /// throw.
        /// </summary>
        public static bool TryDelete(string path)
        {
            bool isSuccess = false;
            try
            {
                CVFile.Delete(path);
                isSuccess = true;
            }
            catch
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Paths under 255 characters go through FileDelete, so a missing short file raises an
        /// error that is logged and rethrown. A null or whitespace path is only logged.
        /// </summary>
        public static void Delete(string path)
        {
            string function = "CVFile::Delete";
            try
            {
                if (!String.IsNullOrWhiteSpace(path))
                {
                    if (path.Length < 255)
                    {
                        FileDelete(path);
                    }
                    else
                    {
                        LongPathFile.Delete(path);
                    }

                    logger.DebugLvl(function, 5, "Input file [{0}] deleted", path);
                }
                else
                {
                    logger.DebugLvl(function, 2, "Input file is null/empty");
                }
            }
            catch (Exception ex)
            {
                logger.logException(function, ex);
                throw ex;
            }
        }
        /// <summary>
        /// Returns false instead of throwing, including for a null path, because the
        /// NullReferenceException from path.Length is caught, and for a missing file, whose
        /// attribute read fails.
        /// </summary>
        public static bool IsReparsePointAttributeSet(string path)
        {
            string function = "CVFile::IsReparsePointSet";
            bool result = false;
            try
            {
                if (path.Length < 255)
                {
                    result = DoNormalFileHasReparsePoint(path);
                }
                else
                {
                    result = LongPathFile.IsLongPathFileReparsedPoint(path);
                }
            }
            catch (Exception ex)
            {
                logger.logException(function, ex);
            }

            return result;
        }
        private static bool DoNormalFileHasReparsePoint(string path)
        {
            bool result = false;

            if ((File.GetAttributes(path) &
                            FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// File.GetAttributes throws for a missing file, so a missing path fails here before
        /// File.Delete is reached. Setting Normal clears every attribute, which is harmless because
        /// the file is deleted next.
        /// </summary>
        private static void FileDelete(string path)
        {
            //Extra check to avoid exception for readonly files
            if ((File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                File.SetAttributes(path, FileAttributes.Normal);
            }
            File.Delete(path);
        }
        /// <summary>
        /// A null path falls through to File.Open, which throws. As with any other failure, the
        /// exception is logged and rethrown.
        /// </summary>
        public static FileStream Open(string path, FileMode mode, FileAccess access)
        {
            try
            {
                return ((!String.IsNullOrWhiteSpace(path) && path.Length > 255)) ? LongPathFile.Open(path, mode, access)
                                                                                : File.Open(path, mode, access);
            }
            catch (Exception ex)
            {
                string function = "CVFile::Open(1)";
                logger.logException(function, ex);
                throw ex;
            }
        }
        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            try
            {
                return ((!String.IsNullOrWhiteSpace(path) && path.Length > 255)) ? LongPathFile.Open(path, mode, access, share)
                                                                                : File.Open(path, mode, access, share);
            }
            catch (Exception ex)
            {
                string function = "CVFile::Open(2)";
                logger.logException(function, ex);
                throw ex;
            }


        }

        /// <summary>
        /// StreamReader uses its default UTF-8 decoding with byte-order-mark detection, and
        /// FileShare.Read lets other readers keep the file open meanwhile.
        /// </summary>
        public static string ReadAllText(string path)
        {
            using (Stream stream = CVFile.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (StreamReader sr = new StreamReader(stream))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// The existing file is deleted first because OpenOrCreate does not truncate. Without it,
        /// writing 10 bytes over a 100-byte file would leave 90 old bytes at the end. StreamWriter
        /// writes UTF-8 without a byte-order mark by default.
        /// </summary>
        public static void WriteAllText(string path, string value)
        {
            if (CVFile.Exists(path))
            {
                CVFile.Delete(path);
            }


            using (Stream stream = CVFile.Open(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
            {
                using (StreamWriter streamWriter = new StreamWriter(stream))
                {
                    streamWriter.Write(value);
                }
            }
        }

        /// <summary>
        /// The buffer is sized from the stream length taken right after opening.
        /// </summary>
        public static byte[] ReadAllBytes(string path)
        {
            using (Stream stream = CVFile.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }

        /// <summary>
        /// For short paths, FileInfo.Length throws FileNotFoundException when the file is missing.
        /// It is logged and rethrown.
        /// </summary>
        public static long GetFileLength(string path)
        {
            string function = "CVFile::GetFileLength";
            try
            {
                return (!String.IsNullOrWhiteSpace(path) && path.Length > 255) ? LongPathFile.GetFileLength(path) : (new FileInfo(path).Length);
            }
            catch (Exception ex)
            {

                logger.logException(function, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns false without copying when sourcePath is null or whitespace. A null
        /// destinationPath fails on its Length check, and the error is caught like any copy error.
        /// The long-path branch is taken when either path exceeds 255 characters. Errors are
        /// rethrown only when throwErrorOnFail is set.
        /// </summary>
        public static bool CopyFile(string sourcePath, string destinationPath, bool overwrite, bool throwErrorOnFail = false)
        {
            var function = "CVFile::CopyFile";

            var result = false;
            try
            {
                if (!String.IsNullOrWhiteSpace(sourcePath))
                {
                    if (sourcePath.Length > 255 || destinationPath.Length > 255)
                    {
                        LongPathFile.Copy(sourcePath, destinationPath, overwrite);
                    }
                    else
                    {
                        File.Copy(sourcePath, destinationPath, overwrite);
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                logger.logException(function, ex);
                if (throwErrorOnFail) throw ex;
            }

            return result;
        }

        /// <summary>
        /// Same contract as CopyFile, but with no overwrite flag. The System.IO overload used here
        /// fails when the destination already exists.
        /// </summary>
        public static bool MoveFile(string sourcePath, string destinationPath, bool throwErrorOnFail = false)
        {
            var function = "CVFile::MoveFile";

            var result = false;
            try
            {
                if (!String.IsNullOrWhiteSpace(sourcePath))
                {
                    if (sourcePath.Length > 255 || destinationPath.Length > 255)
                    {
                        LongPathFile.Move(sourcePath, destinationPath);
                    }
                    else
                    {
                        File.Move(sourcePath, destinationPath);
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                logger.logException(function, ex);
                if (throwErrorOnFail) throw ex;
            }

            return result;
        }

        /// <summary>
        /// Returns an empty string when GetFileInfo yields null, as it does for a whitespace path.
        /// Exceptions from GetFileInfo are rethrown to the caller.
        /// </summary>
        public static string GetParentDirectory(string path, bool stripLongPathPrefix = true, bool checkInvalidChar = false)
        {
            var parentDir = string.Empty;
            var fileInfo = GetFileInfo(path, stripLongPathPrefix, checkInvalidChar);
            if (fileInfo != null)
            {
                parentDir = fileInfo.Directory;
            }
            return parentDir;
        }

        /// <summary>
        /// Splits the path by hand because FileInfo cannot be built for these characters. Example:
        /// "C:\dir\a|b.txt\" loses its trailing separator, giving FileName "a|b.txt", Extension
        /// "txt" without the dot (unlike the other branches), and Directory "C:\dir". If the name
        /// has no dot, LastIndexOf returns -1 and Extension is the whole name. Any exception yields
        /// null.
        /// </summary>
        protected static CVFileInfo GetFileInfoForIllegalCharsPath(string fullPath)
        {
            CVFileInfo fileInfo = new CVFileInfo(fullPath);
            try
            {
                fullPath = fullPath.TrimEnd(Path.DirectorySeparatorChar);
                int lastPathIndex = fullPath.LastIndexOf(Path.DirectorySeparatorChar);
                fileInfo.FileName = fullPath.Substring(lastPathIndex + 1);

                if (!String.IsNullOrEmpty(fileInfo.FileName))
                {
                    int extIndex = fileInfo.FileName.LastIndexOf('.');
                    fileInfo.Extension = fileInfo.FileName.Substring(extIndex + 1);
                    // The name is the final path component, so its last occurrence in the trimmed
                    // path marks where the directory part ends.
                    int filenameIndex = fullPath.LastIndexOf(fileInfo.FileName, CvStringComparison.InvariantCultureIgnoreCase);
                    fileInfo.Directory = fullPath.Remove(filenameIndex).TrimEnd(Path.DirectorySeparatorChar);
                }
                LogUtil.getLogger().DebugLvl("CVFile:GetFileInfoForIllegalCharsPath", 5,
                                             string.Format("FullPath:[{0}  FileName:[{1}]  Extension:[{2}] DirPath:[{3}]",
                                                            fullPath,
                                                            fileInfo.FileName,
                                                            fileInfo.Extension,
                                                            fileInfo.Directory
                                                           )
                                              );
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException("CVFile:GetFileInfoForIllegalCharsPath", ex);
                fileInfo = null;
            }
            return fileInfo;
        }

        /// <summary>
        /// Always normalises with GetFullPath stripping the prefix, whatever stripLongPathPrefix
        /// says. It returns null for a null or whitespace path, and it logs and rethrows any
        /// exception.
        /// </summary>
        public static CVFileInfo GetFileInfo(string path, bool stripLongPathPrefix = true, bool checkInvalidChar = false)
        {
            var function = "CVFile::GetParentDirectory";

            CVFileInfo fileInfo = null;
            try
            {
                var fullPath = GetFullPath(path, true);
                if (!String.IsNullOrWhiteSpace(fullPath))
                {
                    fileInfo = new CVFileInfo(fullPath);
                    bool hasInvalidChars = false;
                    if (checkInvalidChar)
                    {
                        // Separators and a leading drive volume are part of any full path, so they are not tested.
                        Regex containsABadCharacter = new Regex("[" + Regex.Escape(new string(Path.GetInvalidFileNameChars()).Replace(Path.DirectorySeparatorChar.ToString(), "").Replace(Path.AltDirectorySeparatorChar.ToString(), "")) + "]");
                        // Example: for "C:\x?y" the text checked is "\x?y", so the drive colon is
                        // not flagged but the '?' is.
                        string pathToCheck = (fullPath.Length > 1 && fullPath[1] == Path.VolumeSeparatorChar) ? fullPath.Substring(2) : fullPath;
                        hasInvalidChars = containsABadCharacter.IsMatch(pathToCheck);
                    }

                    if (hasInvalidChars)
                    {
                        fileInfo = GetFileInfoForIllegalCharsPath(fullPath);
                    }
                    else if (fullPath.Length > 255)
                    {
                        // Path.GetExtension keeps the leading dot, so ".txt" here matches the
                        // FileInfo branch below but not the illegal-character branch.
                        fileInfo.FileName = Path.GetFileName(fullPath);
                        fileInfo.Extension = Path.GetExtension(fullPath);
                        int filenameIndex = fullPath.LastIndexOf(fileInfo.FileName, CvStringComparison.InvariantCultureIgnoreCase);
                        fileInfo.Directory = fullPath.Remove(filenameIndex).TrimEnd("\\".ToCharArray());
                    }
                    else
                    {
                        FileInfo dotnetFileInfo = new FileInfo(fullPath);
                        fileInfo.Directory = dotnetFileInfo.DirectoryName;
                        fileInfo.FileName = dotnetFileInfo.Name;
                        fileInfo.Extension = dotnetFileInfo.Extension;
                    }

                    // This removes the \\?\ prefix from the directory part of whichever CVFileInfo
                    // the branches above produced.
                    if (stripLongPathPrefix && !String.IsNullOrWhiteSpace(fileInfo.Directory)
                        && fileInfo.Directory.StartsWith(LONG_PATH_PREFIX))
                    {
                        fileInfo.Directory = fileInfo.Directory.Remove(0, LONG_PATH_PREFIX.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.logException(function, ex);
                throw ex;
            }

            return fileInfo;
        }
        /// <summary>
        /// Tries Path.GetFullPath first, and on any exception falls back to
        /// LongPathFile.GetFullName. If the fallback also throws, the error is logged and rethrown.
        /// A null or whitespace path returns an empty string. With stripping on, "\\?\C:\a" becomes
        /// "C:\a".
        /// </summary>
        public static string GetFullPath(string path, bool stripLongPathPrefix = true
                                        )
        {
            string function = "CVFile::GetFullPath";

            string fullPath = string.Empty;
            try
            {
                if (!String.IsNullOrWhiteSpace(path))
                {
                    try
                    {
                        fullPath = Path.GetFullPath(path);//If success return directly

                    }
                    catch
                    {
                        fullPath = LongPathFile.GetFullName(path);
                    }

                    if (stripLongPathPrefix && !String.IsNullOrWhiteSpace(fullPath)
                        && fullPath.StartsWith(LONG_PATH_PREFIX))
                    {
                        fullPath = fullPath.Remove(0, LONG_PATH_PREFIX.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.logException(function, ex);
                throw ex;
            }

            return fullPath;
        }

        public static DateTime GetLastWriteTimeUtc(string path)
        {
            string function = "CVFile::GetFileLength";
            try
            {
                // Paths over 255 characters use LongPath; all others, including null, go to
                // File.GetLastWriteTimeUtc.
                return (!String.IsNullOrWhiteSpace(path) && path.Length > 255) ? LongPathFile.GetLastWriteTimeUtc(path) : File.GetLastWriteTimeUtc(path);
            }
            catch (Exception ex)
            {

                logger.logException(function, ex);
                throw ex;
            }
        }
        public static ulong GetSize(string path)
        {
            string function = "CVFile::GetSize";
            try
            {
                // Both branches are converted to long, then reinterpreted as ulong. For short
                // paths, a missing file makes FileInfo.Length throw; the exception is logged and
                // rethrown.
                return (ulong)((!String.IsNullOrWhiteSpace(path) && path.Length > 255) ? (long)LongPathFile.GetSize(path) : (new FileInfo(path).Length));
            }
            catch (Exception ex)
            {
                logger.logException(function, ex);
                throw ex;
            }
        }
        public static DateTime GetLastAccessTimeUtc(string path)
        {
            string function = "CVFile::GetFileLength";
            try
            {
                // Routed by the same "> 255" rule as the other time getters; failures are logged
                // and rethrown.
                return (!String.IsNullOrWhiteSpace(path) && path.Length > 255) ? LongPathFile.GetLastAccessTimeUtc(path) : File.GetLastAccessTimeUtc(path);
            }
            catch (Exception ex)
            {

                logger.logException(function, ex);
                throw ex;
            }
        }

        public static DateTime GetCreationTimeUtc(string path)
        {
            string function = "CVFile::GetFileLength";
            try
            {
                // Paths of 255 characters or fewer use File.GetCreationTimeUtc; failures are
                // logged and rethrown.
                return (!String.IsNullOrWhiteSpace(path) && path.Length > 255) ? LongPathFile.GetCreationTimeUtc(path) : File.GetCreationTimeUtc(path);
            }
            catch (Exception ex)
            {

                logger.logException(function, ex);
                throw ex;
            }
        }

		/// <summary>
		/// Returns the digest as 32 lowercase hex characters. BitConverter produces "AB-01" for
		/// bytes 0xAB, 0x01, and removing hyphens and lower-casing turns that into "ab01". The file
		/// is opened with FileShare.Read, and both the hasher and the stream are disposed.
		/// </summary>
		public static string GetMD5Hash(string path)
		{
			using(var md5 = MD5.Create())
			{
				using (var stream = CVFile.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
				}
			}
		}
    } //End of File Class

    
}
