/*
 * A StreamReader that presents several text streams or files as one continuous text, in list
 * order. Each input gets its own StreamReader, and every read member forwards to
 * CurrentStreamReader, which closes finished readers and moves on but keeps the last one, so reads
 * past the end give StreamReader's usual end results. MergeSort reads each set of split files
 * through it line by line, testing IsEndOfStream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using DM2WebLib.Utils;

namespace DM2WebLib
{
    /// <summary>
    /// IMPORTANT: This class is in use for all export file stream reads in webserver
    /// The file reader was buggy, this was implemented instead.
    /// </summary>
    public class MultiStreamReader : StreamReader
    {
        private List<StreamReader> readers;
        private int currentReadIndex;
        private StreamReader currentStreamReader;
        private bool disposed;

        /// <summary>
        /// Single-stream form: the one reader in the list wraps the same stream the base class was
        /// given.
        /// </summary>
        public MultiStreamReader(Stream s)
            : base(s)
        {
            readers = new List<StreamReader>();
            readers.Add(new StreamReader(s));
        }

        public MultiStreamReader(List<Stream> s)
            : base(s[0])
        {
            if (s.Count == 0)
                throw new Exception("Empty stream list passed");

            readers = new List<StreamReader>(s.Count);

            foreach (Stream st in s)
            {
                readers.Add(new StreamReader(st));
            }
        }

        /// <summary>
        /// Each file is opened with FileShare.ReadWrite. The base class opens files[0] on its own
        /// as well, but every overridden read member goes through the list instead.
        /// </summary>
        public MultiStreamReader(List<string> files)
            : base(files[0])
        {
            if (files.Count == 0)
                throw new Exception("Empty stream list passed");

            readers = new List<StreamReader>(files.Count);

            foreach (string s in files)
            {
                readers.Add(new StreamReader(new FileStream(s, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)));
            }
        }

        /// <summary>
        /// Reads are forwarded to the current file's reader, moving on to the next file once one is
        /// exhausted. After the last file it returns null.
        /// </summary>
        public override string ReadLine()
        {
            // A line never spans two files: the last line of one file and the first line of the
            // next come back as separate lines even when the first file has no trailing newline.
            return CurrentStreamReader.ReadLine();
        }

        private StreamReader CurrentStreamReader
        {
            get
            {
                // The last reader is kept once it is exhausted, so reads after the end return
                // what a StreamReader returns there: null, -1 or 0.
                while (readers[currentReadIndex].EndOfStream && currentReadIndex < readers.Count - 1)
                {
                    readers[currentReadIndex].Close();
                    currentReadIndex++;
                }

                currentStreamReader = readers[currentReadIndex];
                return currentStreamReader;
            }
        }

        public override int Read()
        {
            return this.CurrentStreamReader.Read();
        }

        /// <summary>
        /// Names the file behind the reader picked by the most recent call through
        /// CurrentStreamReader; the cast needs that reader to wrap a FileStream, as the
        /// list-of-files constructor provides.
        /// </summary>
        public string CurrentStreamName
        {
            get
            {
                return ((FileStream)currentStreamReader.BaseStream).Name;
            }
        }

        public override int Read(char[] buffer, int index, int count)
        {
            return CurrentStreamReader.Read(buffer, index, count);
        }

        public override int ReadBlock(char[] buffer, int index, int count)
        {
            return CurrentStreamReader.ReadBlock(buffer, index, count);
        }

        /// <summary>
        /// Keeps calling ReadToEnd until the last reader is at its end, so all files are
        /// concatenated; each call on an exhausted reader first moves to the next file.
        /// </summary>
        public override string ReadToEnd()
        {
            StringBuilder r = new StringBuilder();
            r.Append(CurrentStreamReader.ReadToEnd());

            while (!IsEndOfStream)
            {
                r.Append(CurrentStreamReader.ReadToEnd());
            }


            return r.ToString();
        }

        /// <summary>
        /// Returns the current file's stream, which changes as reading moves across files.
        /// </summary>
        public override Stream BaseStream
        {
            get
            {
                return this.CurrentStreamReader.BaseStream;
            }
        }

        public override Encoding CurrentEncoding
        {
            get
            {
                return this.CurrentStreamReader.CurrentEncoding;
            }
        }
        /// <summary>
        /// Closes each per-file reader, then the base reader with its own stream; repeated calls
        /// return at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                LogUtil.getLogger().DebugLvl("MutliStreamReader:Dispose", 5, "Disposing MultiStreamReader... ");
                // close the streams

                foreach (StreamReader s in readers)
                {
                    s.Close();
                }

                if (currentStreamReader != null)
                    currentStreamReader.Close();
            }

            disposed = true;
            base.Dispose(disposing);
        }

        public override void Close()
        {

            LogUtil.getLogger().DebugLvl("MutliStreamReader:Close", 5, "Closing MultiStreamReader... ");
            base.Close();
        }

        /// <summary>
        /// Returns -1 only at the end of the last file, since exhausted earlier readers are skipped
        /// first.
        /// </summary>
        public override int Peek()
        {
            return this.CurrentStreamReader.Peek();
        }
        /// <summary>
        /// True once the last file is read to its end.
        /// </summary>
        public bool IsEndOfStream { get
            {
                // The index moves only on a read, so after the last line of a file that is not the
                // last this stays false until the next ReadLine moves on. Example with files
                // holding "a" and "b": after reading "a" it is false, after reading "b" it is
                // true.
                if (currentReadIndex == (readers.Count - 1) && readers[currentReadIndex].EndOfStream)
                    return true;
                return false;
            }
        }
    }
}
