/*
 * Packs a string into Base64 text made of a 4-byte length prefix followed by GZip data, and
 * unpacks that text again. CompressString gzips the string's UTF-8 bytes and puts their
 * uncompressed byte count in front, using BitConverter's native byte order. DecompressString reads
 * that prefix to size its output buffer, then inflates the rest. Both methods catch every
 * exception, log it, and return an empty string.
 */
using System;
using System.IO;   
using System.IO.Compression;
using System.Text;

namespace DM2WebLib.Utils
{

    /// <summary>
    /// Compresses and decompresses strings.  
    /// </summary>
    public class CompressStringUtil
    {
        /// <summary>
        /// Compresses a string and returns a GZip compressed, Base64 encoded string.
        /// </summary>
        /// <param name="text">String to compress</param>
        public static String CompressString(String text)
        {
            string compressedString = string.Empty;
            try
            {
                byte[] buffer = Encoding.UTF8.GetBytes(text);
                MemoryStream ms = new MemoryStream();
                // leaveOpen is true so ms survives disposing zip; disposal flushes the last GZip
                // block, so the bytes are read only after this block ends.
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
                {
                    zip.Write(buffer, 0, buffer.Length);
                }

                // Writing left the position at the end, so it is rewound before the copy out.
                ms.Position = 0;

                byte[] compressed = new byte[ms.Length];
                ms.Read(compressed, 0, compressed.Length);

                byte[] gzBuffer = new byte[compressed.Length + 4];
                System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
                // The prefix is the UTF-8 byte count, not the character count: "héllo" has 5
                // characters but stores 6.
                System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
                compressedString = Convert.ToBase64String(gzBuffer);
            }
            catch (Exception e)
            {
                LogUtil.getLogger().logException("DotNetZip:ExtractZip", e);
            }
            return compressedString;
        }


        /// <summary>
        /// Decompress a Base64'd string that is compressed using the GZip algorithm.    
        /// </summary>
        public static String DecompressString(String compressedText)
        {
            string uncompressedString = string.Empty;
            try
            {
                byte[] gzBuffer = Convert.FromBase64String(compressedText);
                using (MemoryStream ms = new MemoryStream())
                {
                    // Input decoding to fewer than 4 bytes makes this throw, which is logged and
                    // yields an empty string.
                    int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                    ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                    byte[] buffer = new byte[msgLength];

                    ms.Position = 0;
                    using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                    {
                        int totalRead = 0;
                        int read;
                        // Read may return fewer bytes than asked, so it loops until the buffer is
                        // full or the stream ends; an early end leaves zero bytes that decode as
                        // NUL characters.
                        while (totalRead < buffer.Length &&
                               (read = zip.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                        {
                            totalRead += read;
                        }
                    }

                    uncompressedString = Encoding.UTF8.GetString(buffer);
                }
            }
            catch (Exception e)
            {
                LogUtil.getLogger().logException("DotNetZip:ExtractZip", e);
            }

            return uncompressedString;
        }
    }
}
