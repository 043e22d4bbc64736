using System;
using DM2ContentIndexingMsg;
using DM2WebLib.Log;

namespace DM2WebLib.Utils
{
    /// <summary>
    /// Utility class for shared utility functions for both Email and Journal-Archiving purpose on .Net Standard.
    /// </summary>
    public static class ExchangeUtil
    {
        private const Char pathDelimiter = '\\';
        /// <summary>
        /// This function parses an exchange path and returns the GUID of the mailbox that is included in the
        /// path. The GUID is required to query the Exchange metabackup and get information about the mailbox.
        /// </summary>
        /// <param name="path">The path to be searched for GUID.</param>
        /// <returns>Returns string only if a valid GUID can be found.</returns>
        public static String GetMailboxGUIDFromPath(String path)
        {
            // Stays null unless the third segment is wrapped in braces, so callers must treat null
            // as "no mailbox in this path".
            String mGuid = null;

            if (!String.IsNullOrEmpty(path))
            {
                //Split
                String[] arySplit = path.Split(pathDelimiter);
                // The GUID is expected as the third segment because a leading backslash makes the
                // first segment empty. For example, "\MB\{abc}\Inbox" splits into "", "MB",
                // "{abc}", "Inbox".
                if (arySplit.Length > 2)
                {
                    if (arySplit[2].StartsWith("{") && arySplit[2].EndsWith("}"))
                    {
                        //remove the braces
                        mGuid = arySplit[2].Trim(new char[] { '{', '}' });
                    }
                }
            }

            return mGuid;
        }
        //end of function

        private static void ErasePattern(ref String path, String pattern)
        {
            if (!String.IsNullOrEmpty(path))
            {
                int ixPattern = path.IndexOf(pattern);
                if (ixPattern != -1)
                {
                    path = path.Remove(ixPattern, pattern.Length);
                }
            }
        }

        /// <summary>
        /// Both outputs stay null for an empty path or a root-level path. A path that names a
        /// mailbox gets its GUID and folder from FetchMbxDetailsFromPath, which sets "" rather than
        /// null for any part it cannot find.
        /// </summary>
        public static void GetOwnerFolderFromPath(String path, out String owner, out String folder)
        {
            owner = null;
            folder = null;

            if (!String.IsNullOrEmpty(path))
            {
                //we first check if it is root itself. If so, there is no owner and folder
                if (path.Equals(@"\") || path.Equals(@"\**\*") ||
                    path.Equals(@"\MB\*") || path.Equals(@"\MB") ||
                    path.Equals(@"\MB\") || path.Equals(@"\MB\**\*"))
                {
                    // Root forms carry no owner or folder, so the path is cleared and nothing
                    // further is parsed.
                    path = String.Empty;
                }

                // The wildcard suffix goes first. Erasing the single backslash first would split
                // "\**\*" into a fragment the second call could no longer match.
                ErasePattern(ref path, @"\**\*");
                // This drops only the first backslash, normally the leading one. For example,
                // "\{abc}\Inbox" becomes "{abc}\Inbox".
                ErasePattern(ref path, @"\"); //erase one-off pattern

                //finally check if path is empty
                if (!String.IsNullOrEmpty(path))
                {
                    FetchMbxDetailsFromPath(path, out owner, out folder);
                }
            }
        }

        /// <summary>
        /// Always returns true; callers learn the result only from the outputs. Both outputs start
        /// as "", not null.
        /// </summary>
        private static Boolean FetchMbxDetailsFromPath(String path, out String mbxGUID, out String mbxFolder)
        {
            mbxGUID = "";
            mbxFolder = "";
            if (!String.IsNullOrEmpty(path))
            {
                int gStart = path.IndexOf('{');
                int gEnd = path.IndexOf('}');
                if (gStart != -1 && gEnd != -1)
                {
                    // Takes the text between the first '{' and the first '}'. For "{abc}\Inbox"
                    // this gives "abc". If '}' comes before '{', the length is negative and
                    // Substring throws.
                    mbxGUID = path.Substring(gStart + 1, (gEnd - gStart) - 1);
                    //now for folder - It should start after '}\'
                    int folderStart = path.IndexOf(@"}\");
                    if (folderStart != -1)
                    {
                        // The "+ 2" skips the two characters "}\". For example, "{abc}\Inbox\Sub"
                        // gives "Inbox\Sub".
                        mbxFolder = path.Substring(folderStart + 2);
                    }
                }

                LogUtil.getLogger().DebugLvl(nameof(ExchangeUtil)+":"+nameof(FetchMbxDetailsFromPath), 4, string.Format("path:{0}, mbxGUID:{1}, mbxFolder:{2}", path, mbxGUID, mbxFolder));
            }
            return true;
        }

        private static Boolean IsPreviewMsg(String file)
        {
            return String.Equals(file, "Message.msg", StringComparison.OrdinalIgnoreCase);
        }

        // Method to get the journal msg content path for content preview
        public static String GetJournalMailPath(String orgPath, SiteMode mode)
        {
            string path = orgPath;
            try
            {
                PathImpl pathImpl;
                char fileSystemSep = System.IO.Path.DirectorySeparatorChar;
                // Splits on the separator of the running OS, so the same code parses Windows and
                // Unix paths.
                pathImpl = new PathImpl(fileSystemSep.ToString());
                string dirName = pathImpl.GetDirectoryName(orgPath);
                string fileName = pathImpl.GetFileName(orgPath);

                // The registry switch and SearchOnly mode take precedence over PreviewOnly. With
                // either one set, "x.eml" becomes "e_x.eml", while "Message.msg" is left as is.
                if ((dmConf.GetWebSearchServerRegistrySettingAsNumber("nRemoveJournal", 0) > 0 || mode == SiteMode.SearchOnly) )
                {
                    //if file is Message.msg then return as is, otherwise change to e_<file_name>
                    path = IsPreviewMsg(fileName) ? orgPath : pathImpl.CombinePath(dirName, ($"e_{fileName}"));
                }
                else if (mode == SiteMode.PreviewOnly) //Only in Preview server 
                {
                    //change to c_<file_name>
                    path = IsPreviewMsg(fileName) ? pathImpl.CombinePath(dirName, ($"c_{fileName}"))
                                : orgPath;
                }

            }
            catch (Exception exp)
            {
                LogUtil.getLogger().DebugLvl(nameof(ExchangeUtil) + ":" + nameof(GetJournalMailPath), 1,
                                                string.Format("Exception in finding journal mail path for [{0}]> Exception:[{1}]", orgPath, exp.Message));
            }

            LogUtil.getLogger().DebugLvl(nameof(ExchangeUtil) + ":" + nameof(GetJournalMailPath), 10, string.Format("OrgPath:[{0}] JournalPath:[{1}]", orgPath, path));
            return path;
        }

    }
}
