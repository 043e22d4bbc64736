/*
 * A read-only FileStream that reads several files as one byte sequence, in list order. Each file
 * gets its own FileStream; Read and ReadByte forward to the current one, and the CurrentStream
 * property closes files read to their end and moves on. Members not overridden, such as Length,
 * Position and Seek, act on the base FileStream opened over the first file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using DM2WebLib.Utils;

namespace DM2WebLib
{
    ///<summary>
    /// THIS FILE READER IS DEPRECATED
    /// DO NOT USE THIS CLASS
    /// </summary>
    public class MultiFileReader : FileStream
    {
        private List<Stream> streams;
        private int currentStreamIndex;
        private Stream currentStream;
        private bool disposed;

        /// <summary>
        /// Every file is opened with FileShare.ReadWrite, so files still open for writing elsewhere
        /// can be read; the first file is opened twice, once by the base class and once in the
        /// list.
        /// </summary>
        public MultiFileReader(List<string> files)
            : base(files[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite)
        {
            if (files.Count == 0)
                throw new Exception("Empty stream list passed");

            streams = new List<Stream>(files.Count);

            foreach (string s in files)
            {
                streams.Add(new FileStream(s, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            }
        }

        /// <summary>
        /// True only when the last file is current and read to its end; while an earlier finished
        /// file is still current it stays false until the next read moves on.
        /// </summary>
        public bool IsEndOfStream
        {
            get
            {
                if (currentStreamIndex == (streams.Count - 1)
                    && ((streams[currentStreamIndex].Position) >= streams[currentStreamIndex].Length))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Advances past, and closes, streams that have been fully read. Throws
        /// EndOfStreamException after the last stream, which Read turns into a 0
        /// result and ReadByte into -1.
        /// </summary>
        private Stream CurrentStream
        {
            get
            {
                if (currentStreamIndex >= streams.Count)
                    throw new EndOfStreamException("End of stream reached");

                // A loop rather than a single check, so empty files in the middle are all skipped
                // in one call.
                while ((streams[currentStreamIndex].Position) >= streams[currentStreamIndex].Length)
                {
                    streams[currentStreamIndex].Close();
                    currentStreamIndex++;
                    if (currentStreamIndex >= streams.Count)
                        throw new EndOfStreamException("End of stream reached");
                }

                currentStream = streams[currentStreamIndex];
                return currentStream;
            }
        }

        public override int Read(byte[] buffer, int index, int count)
        {
            int totalRead = 0;
            try
            {
                // One call reads from one file only, so a read across a file boundary returns
                // fewer bytes than asked: with 10 bytes left in file one and count 50 it returns
                // 10, and the next call starts on file two. Callers loop until 0.
                totalRead = CurrentStream.Read(buffer, index, count);
            }

            catch (EndOfStreamException)
            { }

            return totalRead;
        }

        /// <summary>
        /// Returns -1 at the end of all streams.
        /// </summary>
        public override int ReadByte()
        {
            int totalRead = -1;

            try
            {
                totalRead = CurrentStream.ReadByte();
            }

            catch (EndOfStreamException)
            { }

            return totalRead;
        }

        /// <summary>
        /// Closes every per-file stream, then the base stream; the disposed flag makes a second
        /// Dispose return at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                LogUtil.getLogger().DebugLvl("MultiFileReader:Dispose", 5, "Disposing MultiFileReader... ");
                // close the streams

                foreach (Stream s in streams)
                {
                    s.Close();
                }

                if (currentStream != null)
                    currentStream.Close();
            }

            disposed = true;
            base.Dispose(disposing);
        }

        public override void Close()
        {
            LogUtil.getLogger().DebugLvl("MultiFileReader:Close", 5, "Closing MultiFileReader... ");
            base.Close();
        }
    }
}
