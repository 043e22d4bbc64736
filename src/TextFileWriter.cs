/*
 * Writes text to one file as raw encoded bytes through a BinaryWriter that stays open between
 * calls. The constructor fixes the directory, creating it when missing, and the file name; write
 * opens the file on first use, either creating it with a byte order mark or appending to an
 * existing file, and encodes each string with ToUnicodeByteArray. Passing closeFile to write
 * flushes and releases the writer so a later write reopens the file, and delete removes the file
 * when configuration allows. write, delete and the directory check log their failures instead of
 * throwing them.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Data;
using System.Runtime.InteropServices;
using DM2WebLib.Utils;

namespace DM2WebLib
{
    public class TextFileWriter
    {
        private string filePath;
        private string fileName;
        /// <summary>
        /// Null whenever no file is open; openFile only acts while it is null, and write uses that
        /// to decide whether to open.
        /// </summary>
        private BinaryWriter binWriter;
        private Encoding enc;

        /// <summary>
        /// A null file name is replaced by a new GUID string, but an empty name is kept, and
        /// openFile then does nothing for it. The directory becomes an empty string if
        /// validateFilePath rejects it.
        /// </summary>
        public TextFileWriter(string filePath, string fileName, Encoding _enc)
        {
            if (null == fileName)
            {
                this.fileName = System.Guid.NewGuid().ToString();
            }
            else
            {
                this.fileName = fileName;
            }
            this.filePath = validateFilePath(filePath);
            this.enc = _enc;
        }

        public TextFileWriter(string filePath, string fileName)
            : this(filePath, fileName, Encoding.Unicode)
        {

        }

        /// <summary>
        /// Returns true even when the directory or name is empty or a writer is already open; in
        /// those cases nothing is opened and an already open writer is kept as it is.
        /// </summary>
        public bool openFile(bool append, bool writeBOM)
        {
            if (this.filePath != null && this.filePath != String.Empty && this.fileName != null && this.fileName != String.Empty && binWriter == null)
            {
                string fullFilePath = Path.Combine(this.filePath, this.fileName);

                if (!File.Exists(fullFilePath))
                {
                    binWriter = new BinaryWriter(File.Create(fullFilePath), this.enc);
                    if (writeBOM)
                    {
                        // The byte order mark matches the encoding that ToUnicodeByteArray uses for
                        // the content, which is UTF-16 little-endian for unrecognised encodings.
                        byte[] bom = (this.enc == Encoding.UTF8 || this.enc == Encoding.UTF32 || this.enc == Encoding.UTF7 || this.enc == Encoding.ASCII) ? this.enc.GetPreamble() : new byte[] { 0xFF, 0xFE };
                        binWriter.Write(bom);
                    }
                }
                else
                {
                    // FileShare.ReadWrite lets other handles read and write the file while this
                    // writer appends to it. No byte order mark is written here because the file
                    // already has its start.
                    binWriter = new BinaryWriter(File.Open(fullFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), this.enc);
                }
            }
            return true;
        }

        public bool openFile(bool append)
        {
            return openFile(append, true);
        }

        /// <summary>
        /// Each recognised encoding is replaced by a new instance of the same kind, and null or any
        /// other encoding becomes UTF-16 little-endian; for example "\r\n" yields four bytes under
        /// UTF-16 and two under UTF-8. GetBytes emits no preamble, so the byte order mark comes
        /// only from openFile.
        /// </summary>
        public static byte[] ToUnicodeByteArray(string characters, Encoding e)
        {
            Encoding unicode = null;
            if (e == null || e == Encoding.Unicode)
            {
                unicode = new UnicodeEncoding();
            }
            else if (e == Encoding.UTF8)
            {
                unicode = new UTF8Encoding();
            }
            else if (e == Encoding.UTF32)
            {
                unicode = new UTF32Encoding();
            }
            else if (e == Encoding.UTF7)
            {
                unicode = new UTF7Encoding();
            }
            else if (e == Encoding.ASCII)
            {
                unicode = new ASCIIEncoding();
            }
            else
            {
                unicode = new UnicodeEncoding();
            }

            return unicode.GetBytes(characters);
        }

        public bool write(string text, bool closeFile, bool newLine)
        {
            EvDebugDM2Wrapper logger = LogUtil.getLogger();
            try
            {
                if (binWriter == null)
                {
                    // Opening here always requests a byte order mark, which is written only if the
                    // file did not exist yet.
                    openFile(true);
                }

                if (newLine)
                {
                    binWriter.Write(ToUnicodeByteArray(text, this.enc));
                    binWriter.Write(ToUnicodeByteArray("\r\n", this.enc));
                }
                else
                {
                    binWriter.Write(ToUnicodeByteArray(text, this.enc));
                }

                // Closing sets binWriter back to null, so a later write reopens the file.
                if (closeFile)
                {
                    binWriter.Flush();
                    binWriter.Close();
                    binWriter = null;
                }
            }
            catch (Exception e)
            {
                // If openFile left binWriter null, for example because the directory was rejected,
                // the first Write throws and the call ends here, returning false.
                logger.DebugLvl("TextFileWriter:write", 2, "Exception while writing items to the file. The exception is  [{0}]", new object[] { e.StackTrace });
                if (binWriter != null)
                {
                    binWriter.Close();
                }
                return false;
            }
            return true;

        }

        /// <summary>
        /// Only when called with null does this close the instance's own writer; any exception
        /// while closing gives false.
        /// </summary>
        public bool close(BinaryWriter txt)
        {
            try
            {
                if (txt == null)
                {
                    txt = binWriter;
                    txt.Close();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public void delete()
        {
            string debugInfo = "TextFileWriter:delete:";
            EvDebugDM2Wrapper logger = LogUtil.getLogger();

            // The deletion runs only while the configuration flag allows it, and a failed
            // File.Delete is logged and not rethrown.
            string fullFilePath = Path.Combine(this.filePath, this.fileName);

            if (File.Exists(fullFilePath) && dmConf.isDeleteFile())
            {
                try
                {
                    File.Delete(fullFilePath);
                }
                catch (Exception e)
                {
                    logger.logException(debugInfo, e);
                }
            }

            // The result is judged by checking the file again, so a file that never existed is
            // also logged as successfully deleted.
            if (!File.Exists(fullFilePath))
            {
                logger.DebugLvl(debugInfo, 3, "Successfully deleted the file [{0}]: ", new object[] { fullFilePath });
            }
            else
            {
                if (dmConf.isDeleteFile())
                {
                    logger.DebugLvl(debugInfo, 1, "Could not delete the file : [{0}]", new object[] { fullFilePath });
                }
                else
                {
                    logger.DebugLvl(debugInfo, 3, "Did not delete the file as registry key is specified : [{0}]", new object[] { fullFilePath });
                }
            }
        }

        public string DataFilePath
        {
            get
            {
                return Path.Combine(this.filePath, this.fileName);
            }
            set
            {

            }
        }

        /// <summary>
        /// Returns the path when it is an existing directory or is created here; returns an empty
        /// string when the path is null, empty, the name of an existing file, or when creating it
        /// fails.
        /// </summary>
        private string validateFilePath(string iFilePath)
        {
            EvDebugDM2Wrapper LOGGER = LogUtil.getLogger();
            String resultFilePath = String.Empty;


            if (!String.IsNullOrEmpty(iFilePath) && !File.Exists(iFilePath))
            {

                if (!Directory.Exists(iFilePath))
                {
                    try
                    {
                        Directory.CreateDirectory(iFilePath);
                        resultFilePath = iFilePath;
                        LOGGER.DebugLvl("TextFileWriter:validateFilePath", 2, "filePath doesnot exists. Creating directory in the below path : [{0}]", new object[] { iFilePath });
                    }
                    catch (Exception e)
                    {
                        LOGGER.logException("TextFileWriter:validateFilePath", e);
                    }
                }
                else
                {
                    resultFilePath = iFilePath;

                }
            }
            else
            {
                LOGGER.DebugLvl("TextFileWriter:validateFilePath", 1, "Invalid Parent Path :[{0}]", new object[] { String.IsNullOrEmpty(iFilePath) ? "NULL/EMPTY" : iFilePath });
            }
            return resultFilePath;
        }

    }
}
