using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

namespace DM2WebLib
{
    /// <summary>
    /// Utility class to handle operations on a zip file.
    /// </summary>
    public class CVZipUtil
    {
        private string m_zipFileName;

        public CVZipUtil(string p_zipFileName)
        {
            this.m_zipFileName = p_zipFileName;
        }

        /// <summary>
        /// Creates a new zip file in the m_zipFileName location and into it add the source files.
        /// </summary>
        /// <returns><c>true</c>, if files to zip was added, <c>false</c> otherwise.</returns>
        /// <param name="listOfFileNames">List of file names.</param>
        /// <param name="preserveSubFolders">If set to <c>true</c>, preserves sub folders in the zip.</param>
        public bool addFilesToZip(ref List<string> listOfFileNames, bool preserveSubFolders)
        {
            bool retVal = false;

            if (listOfFileNames != null && listOfFileNames.Count > 0)
            {
                try
                {
                    using (ZipOutputStream zos = new ZipOutputStream(File.Create(this.m_zipFileName)))
                    {
                        if (zos != null)
                        {
                            byte[] buffer = new byte[4096];
                            foreach (string fileName in listOfFileNames)
                            {
                                // Without preserveSubFolders, files that share a name end up as
                                // duplicate entry names.
                                string entryName = preserveSubFolders ? fileName : Path.GetFileName(fileName);

                                ZipEntry entry = new ZipEntry(entryName);

                                FileInfo fileInfo = new FileInfo(fileName);
                                entry.Size = fileInfo.Length;
                                entry.DateTime = fileInfo.LastWriteTime;

                                zos.PutNextEntry(entry);

                                using (FileStream sourceFileStream = File.OpenRead(fileName))
                                {
                                    int sourceBytes;
                                    do
                                    {
                                        sourceBytes = sourceFileStream.Read(buffer, 0, buffer.Length);
                                        // The last read returns 0, so the final Write gets a zero
                                        // count and the loop ends.
                                        zos.Write(buffer, 0, sourceBytes);
                                    }
                                    while (sourceBytes > 0);
                                }
                            }

                            zos.Finish();
                            zos.Close();
                        }
                    }
                }
                catch (Exception)
                {
                    return retVal;
                }

                retVal = true;
            }

            return retVal;
        }
    }
}
