/*
 * Deletes files singly, from a list, or together with siblings that share the file's base name,
 * and rewrites file names by replacing characters that Path.GetInvalidFileNameChars reports and,
 * optionally, characters special to the command prompt. The deletion helpers log and swallow
 * errors and report only a bool or a count, so callers learn how many paths succeeded but not why
 * others failed. Existence checks, listing and deletion go through CVFile and CVDirectory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DM2WebLib.Utils
{
    public class FileOperation
    {
        /// <summary>
        /// Counts paths whose delete call returned true; with isDeleteWithFileName one path can
        /// remove several files yet still adds 1. A null or empty list returns 0.
        /// </summary>
        public static int DeleteFileList(List<string> filePathList,bool isDeleteWithFileName)
        {
            LogUtil.getLogger().DebugLvl("FileOperation::DeleteFileList", 3, "Request Received....");
            int totalCount = 0;
            try
            {
                if (filePathList != null && filePathList.Count > 0)
                {
                    if(isDeleteWithFileName)
                    {
                        LogUtil.getLogger().DebugLvl("FileOperation::DeleteFileList", 5, "Request for the delete all files with matching filename");
                        foreach (var filepath in filePathList)
                        {
                            if (DeleteMatchingFile(filepath))
                            {
                                totalCount++;
                            }
                        }
                    }
                    else
                    {
                        LogUtil.getLogger().DebugLvl("FileOperation::DeleteFileList", 5, "Request for the delete exact file");
                        foreach (var filepath in filePathList)
                        {
                            if (DeleteFile(filepath))
                            {
                                totalCount++;
                            }
                        }
                    }
                }
                else
                {
                    LogUtil.getLogger().DebugLvl("FileOperation::DeleteFileList", 3, "FilePAthList is null or count is 0");
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException("FileOperation::DeleteFileList", ex);
            }

            LogUtil.getLogger().DebugLvl("FileOperation::DeleteFileList", 3, "Request Received....with totalCount deleted : [{0}]", totalCount);

            return totalCount;
        }

        /// <summary>
        /// True only if the file existed and CVFile.Delete did not throw; a missing path returns
        /// false without an error.
        /// </summary>
        public static bool DeleteFile(string filePath)
        {
            bool isCompleted = false;
            try
            {
                LogUtil.getLogger().DebugLvl("FileOperation::DeleteFile", 5, "FilePaath : [{0}]",
                    string.IsNullOrEmpty(filePath) ? "Empty File Path" : filePath);

                if (CVFile.Exists(filePath))
                {
                    CVFile.Delete(filePath);
                    isCompleted = true;
                }
                else
                {
                    LogUtil.getLogger().DebugLvl("FileOperation::DeleteFile", 5, "Path Doesnt exists....");
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("FileOperation::DeleteFile", 4, ex.Message);
            }
            return isCompleted;
        }

        /// <summary>
        /// Deletes each file that CVDirectory.GetFiles returns for the pattern "&lt;base&gt;.*" in
        /// the file's parent directory, where base is the name without its last extension: for
        /// report.txt the pattern is report.*.
        /// </summary>
        public static bool DeleteMatchingFile(string filePath)
        {
            bool isCompleted = false;
            try
            {
                LogUtil.getLogger().DebugLvl("FileOperation::DeleteMatchingFile", 5, "FilePath : [{0}]",
                    string.IsNullOrEmpty(filePath) ? "Empty File Path" : filePath);

                // The named file itself must exist; if it is missing, nothing is deleted even when
                // siblings with the same base name exist.
                if (CVFile.Exists(filePath))
                {
                    string name = System.IO.Path.GetFileNameWithoutExtension(filePath);
                    var allFilepath = CVDirectory.GetFiles(CVFile.GetParentDirectory(filePath, true, false), string.Format("{0}.{1}", name,"*"));
                    foreach (var filename in allFilepath)
                    {
                        CVFile.Delete(filename);
                        LogUtil.getLogger().DebugLvl("FileOperation::DeleteMatchingFile", 5, "Deleted FilePath : [{0}]",filename);
                    }
                    // Set only after the loop, so a failure partway leaves the earlier files
                    // deleted and still returns false.
                    isCompleted = true;
                }
                else
                {
                    LogUtil.getLogger().DebugLvl("FileOperation::DeleteMatchingFile", 5, "Path Doesnt exists....");
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("FileOperation::DeleteMatchingFile", 4, ex.Message);
            }
            return isCompleted;
        }

        /// <summary>
        /// Replaces the command prompt characters as well.
        /// </summary>
        public static string RemoveInvalidFileNameCharacter(string inputFileName, char replaceChar)
        {
            return RemoveInvalidFileNameCharacter(inputFileName, replaceChar, false);
        }

        /// <summary>
        /// Returns the input unchanged when it is null, empty or whitespace-only, or when an
        /// exception occurs.
        /// </summary>
        public static string RemoveInvalidFileNameCharacter(string inputFileName, char replaceChar, bool ignoreInvalidCmdChar)
        {
            string callerName = "RemoveInvalidFileNameCharacter";
            string validatedFileName = inputFileName;
            try
            {
                if (!string.IsNullOrWhiteSpace(inputFileName))
                {
                    ArrayList invalidCharArr = new ArrayList(System.IO.Path.GetInvalidFileNameChars());
                    // Unless ignoreInvalidCmdChar is true, the characters special to the command
                    // prompt are replaced too.
                    if(!ignoreInvalidCmdChar)
                    {
                        char[] invalidCmdChars = new char[] { '&', '<', '>', '(', ')', '@', '^', '|', '%' };
                        // adding invalid command prompt chars to the invalid char list
                        invalidCharArr.AddRange(invalidCmdChars);
                    }

                    // A replacement that is itself in the set would leave the name invalid, so '_'
                    // is used instead. Example: with '%' as replaceChar and command characters
                    // included, "a&b" becomes "a_b".
                    if (invalidCharArr.Contains(replaceChar))
                    {
                        //input char is itself invalid, so use default character
                        LogUtil.getLogger().DebugLvl(callerName, 1, "Input replace char [{0}] is itself an invalid char, so using default char '_'", replaceChar);
                        replaceChar = '_';
                    }
                    StringBuilder sb = new StringBuilder(inputFileName.Length);
                    // ArrayList.Contains compares the boxed chars by value, scanning the list for
                    // each character.
                    var validatedChars = inputFileName.ToCharArray()
                        .Select(c => invalidCharArr.Contains(c) ? replaceChar : c).ToArray();
                    sb.Append(validatedChars);
                    validatedFileName = sb.ToString();
                    // Logs only when at least one character changed.
                    if (!string.Equals(validatedFileName, inputFileName))
                    {
                        LogUtil.getLogger().DebugLvl(callerName, 1, "Input Name [{0}] and after validation [{1}]", inputFileName, validatedFileName);
                    }
                }
                else
                {
                    LogUtil.getLogger().DebugLvl(callerName, 1, "Input filename is empty.");
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException(callerName, ex);
                validatedFileName = inputFileName;
            }

            return validatedFileName;
        }
    }
}
