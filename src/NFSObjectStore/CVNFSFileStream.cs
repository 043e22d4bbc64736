/*
 * Streams one object-store document into caller buffers, forward only, through native calls. The
 * static constructor creates one native container per process, and every stream shares it. Each
 * instance opens its own store index and file handle in the constructor and releases both in
 * Dispose. Read walks the file upward from offset 0 and tracks the position itself. Writing,
 * seeking, setting Position and SetLength all throw. Length is the size argument given to the
 * constructor, and Read uses it to tell a normal end of file from a short read.
 */
using DM2WebLib.Utils;
using System;
using System.IO;
using static DM2WebLib.NFSObjectStore.NFSNativeMethods;

namespace DM2WebLib.NFSObjectStore
{
    public class CVNFSFileStream : Stream
    {
        #region Members
        protected static EvDebugDM2Wrapper logger = null;
        /// <summary>
        /// Native container handle shared by every stream. All open, read and close calls go
        /// through it, and Dispose skips the native closes while it is zero.
        /// </summary>
        static IntPtr container = IntPtr.Zero;
        /// <summary>
        /// 10240 bytes, passed as both cache sizes in the store config that Initialize builds.
        /// </summary>
        static int cacheSizeInBytes = 1024 * 10;
        const string slashDelim = "/";
        /// <summary>
        /// 5242880 bytes unless the constructor receives a positive override.
        /// </summary>
        protected int bufferSize = 1024 * 1024 * 5;
        /// <summary>
        /// Next file offset to read. Only the byte count that a read reports moves it.
        /// </summary>
        ulong _position = 0;
        /// <summary>
        /// Doubles as the open flag. Dispose clears it, so CanRead turns false and a second Dispose
        /// skips the native closes.
        /// </summary>
        bool _canRead = true;      
        string fileName;
        /// <summary>
        /// Last native return code, shared by the open, read and close calls.
        /// </summary>
        int iRet;
        string subClientName = String.Empty;
        uint appId;
        string documentId = String.Empty;
        long fileSizeInBytes = 0;
        IntPtr fileHandle = IntPtr.Zero;
        /// <summary>
        /// Store slot returned by openObjectStore. It must be passed back, with the same container,
        /// to open, read, close and closeObjectStore.
        /// </summary>
        int storeIndex = 0;
        #endregion

        /// <summary>
        /// Static constructor, called on first access
        /// </summary>
        static CVNFSFileStream()
        {
            logger = LogUtil.getLogger<EvDebugDM2Wrapper>();
            logger.DebugLvl(nameof(CVNFSFileStream), 1, "Initializing objectstore...");
            // The three watermark values and the zero LRU limit go to the native init unchanged.
            // The cache directory is the restore folder with CVRecall appended.
            ObjectStoreCIntf_Watermarks watermarks = new ObjectStoreCIntf_Watermarks(90, 65, 80);
            UInt64 maxDiskCacheLRU = 0;
            container = NFSNativeMethods.ObjectStoreCIntf_init(Path.Combine(dmConf.getRestoreFolderPath(), "CVRecall"), watermarks, maxDiskCacheLRU);
            if (container == IntPtr.Zero)
            {
                string strError = "Failed to initialize ObjectStore using the native api 'ObjectStoreCIntf_init'.";
                logger.DebugLvl(nameof(CVNFSFileStream), 1, strError);
                // An exception here escapes the static constructor, so the runtime wraps it in
                // TypeInitializationException. Every later use of the type then fails the same
                // way, without running init again.
                throw new Exception(strError);
            }
        }

        #region Constructor
        /// <summary>
        /// Constructor that initializes the handle to be used.
        /// </summary>
        public CVNFSFileStream(string subClientName, uint appId, string documentId, string fileName, Int64 fileSizeInBytes, int overrideBufferSize)
        {
            // A zero or negative override keeps the 5 MiB default.
            if (overrideBufferSize > 0)
            {
                bufferSize = overrideBufferSize;
            }
            this.fileName = fileName;
            this.appId = appId;
            this.subClientName = subClientName;
            this.documentId = documentId;
            this.fileSizeInBytes = fileSizeInBytes;
            // Runs last, after every field it reads has been set. It throws if the store or the
            // file cannot be opened.
            Initialize();
        }
        #endregion

        #region Prepare
        /// <summary>
        /// Opens the object store and gets the handle of the file.
        /// </summary>
        protected void Initialize()
        {
            string strError = string.Empty;
            logger.DebugLvl(nameof(CVNFSFileStream) + "::" + nameof(Initialize), 4, "Open objectstore and get file handle.");
            try
            {
                // The share name is the subclient name behind a slash, so "sales" gives "/sales".
                // The snapshot time is passed as 0.
                ObjectStoreCIntf_Config objectStoreCIntf_Config = new ObjectStoreCIntf_Config(slashDelim + subClientName, appId, 0, cacheSizeInBytes, cacheSizeInBytes);
                iRet = NFSNativeMethods.ObjectStoreCIntf_openObjectStore(container, out storeIndex, objectStoreCIntf_Config);
                if (iRet != 0)
                {
                    strError = string.Format("Failed to open ObjectStore using the native api 'ObjectStoreCIntf_openObjectStore' ErrorCode[{0}].", iRet);
                    logger.DebugLvl(nameof(CVNFSFileStream) + "::" + nameof(Initialize), 1, strError);
                    throw new Exception(strError);
                }

                // Success is judged by a non-zero handle, not by the return code. The code only
                // goes into the error message.
                iRet = NFSNativeMethods.ObjectStoreCIntf_open(container, storeIndex, ref fileHandle, documentId);
                if (fileHandle == IntPtr.Zero)
                {
                    strError = string.Format("Failed to download file using the native api 'ObjectStoreCIntf_open' ErrorCode[{0}].", iRet);
                    logger.DebugLvl(nameof(CVNFSFileStream) + "::" + nameof(Initialize), 1, strError);
                    throw new Exception(strError);
                }
            }
            catch
            {
                // Releases what was opened before the failure. Dispose also clears _canRead, so
                // the stream then reports itself closed.
                Dispose();
            }

            // The exceptions thrown above are caught so that Dispose can run first. The recorded
            // message is thrown again here once that cleanup is done.
            if (!string.IsNullOrEmpty(strError))
            {
                throw new Exception(strError);
            }
        }
        #endregion

        #region Stream methods

        public override bool CanRead // indicates whether the current stream supports reading
        {
            get { return _canRead; }
        }

        public override bool CanSeek // indicates whether the current stream supports seeking
        {
            get { return false; }
        }

        public override bool CanWrite // indicates whether the current stream supports writing
        {
            get { return false; }
        }

        public override void Flush()
        {
            logger.DebugLvl(nameof(CVNFSFileStream) + ":" + nameof(Flush), 4, "Flush method called for:{0}", fileName);
            throw new Exception("This stream does not support writing.");
        }

        public override long Length  // length of the stream in bytes
        {
            get { return fileSizeInBytes; }
        }

        public override long Position
        {
            get { return (long)_position; }
            set
            {
                logger.Error(nameof(CVNFSFileStream) + ":" + nameof(Position), "Position property called for:{0}", fileName);
                throw new Exception("This stream does not support setting the Position property.");
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            logger.Error(nameof(CVNFSFileStream) + ":" + nameof(Seek), "Seek method called for:{0}", fileName);
            throw new Exception("This stream does not support seeking.");
        }

        public override void SetLength(long value)
        {
            logger.Error(nameof(CVNFSFileStream) + ":" + nameof(SetLength), "SetLength method called for:{0}", fileName);
            throw new Exception("This stream does not support setting the Length.");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new Exception("This stream does not support writing.");
        }

        public override void Close()
        {
            logger.DebugLvl(nameof(CVNFSFileStream) + ":" + nameof(Close), 4, "Closing stream for:{0}", fileName);
            // Goes straight to Dispose(true), so Close and Dispose share the once-only release.
            Dispose(true);
        }

        /// <summary>
        /// Releases the file handle before its store, since the store must still be open when the
        /// file is closed. Only the first call releases them, so a Close inside a using block
        /// does not close them twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            bool wasOpen = _canRead;
            _canRead = false;
            // Nothing is closed while the shared container is zero. Failures of the file close and
            // the store close are only logged, so disposal does not throw on them.
            if (IntPtr.Zero != container && wasOpen)
            {
                logger.DebugLvl(nameof(CVNFSFileStream) + ":" + nameof(Dispose), 4, "Disposing stream for:{0}", fileName);
                if (IntPtr.Zero != fileHandle)
                {
                    iRet = NFSNativeMethods.ObjectStoreCIntf_close(container, storeIndex, fileHandle);
                    if (iRet != 0)
                    {
                        logger.DebugLvl(nameof(CVNFSFileStream) + ":" + nameof(Dispose), 1, "Failed to close file handle. ErrorCode: {0}", iRet);
                    }
                }

                iRet = NFSNativeMethods.ObjectStoreCIntf_closeObjectStore(container, storeIndex);
                if (iRet != 0)
                {
                    logger.DebugLvl(nameof(CVNFSFileStream) + ":" + nameof(Dispose), 1, "Failed to close objectstore handle. ErrorCode: {0}", iRet);
                }
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Passed by reference: it holds the requested count going in and the count actually
            // read coming out.
            ulong countToRead = (ulong)count;
            // The stream is forward-only: every read continues at the current position, and offset
            // is where in buffer the bytes go.
            ulong offsetToRead = _position;

            try
            {
                // ref buffer[offset] hands the native side the address of that element, and it
                // writes from there onward. offset must therefore index inside buffer, and count
                // bytes from it must fit.
                iRet = NFSNativeMethods.ObjectStoreCIntf_read(container, storeIndex, fileHandle, ref buffer[offset], offsetToRead, ref countToRead);
            }
            catch (Exception e)
            {
                logger.logException(nameof(CVNFSFileStream) + ":" + "ReadInternal", e);
                // Logged and rethrown: a Stream's Read returns only a count, never -1.
                throw;
            }

            // A zero count or a non-zero code is logged as end of file, and the position is left
            // unchanged.
            if (countToRead == 0 || iRet != 0)
            {
                logger.DebugLvl(nameof(CVNFSFileStream) + ":" + "ReadInternal", 1, "End of file reached for file '{0}': offset:{1}, countToRead:{2}, countRead:{3}. Api response code: {4}",
                    fileName, offsetToRead, count, countToRead, iRet);
            }
            else
            {
                // For example, position 8192 plus 4096 bytes read gives 12288 for the next call.
                _position = _position + countToRead;
                logger.DebugLvl(nameof(CVNFSFileStream) + ":" + "ReadInternal", 10, "Read request for file '{0}': offset:{1}, countToRead:{2}, countRead:{3}",
                    fileName, offsetToRead, count, countToRead);
            }
            // Zero bytes before the position reaches Length counts as a failure, e.g. stopping at
            // 4000 of a 5000-byte file throws an IOException; at exactly Length it returns 0.
            if (countToRead == 0 && (long)_position != fileSizeInBytes)
            {
                logger.DebugLvl(nameof(CVNFSFileStream) + ":" + "ReadInternal", 1, "Read request failed to read till EOF for '{0}': offset:{1}, countToRead:{2}, countRead:{3}, fileSizeInbytes:{4}, streamPosition{5}",
                    fileName, offsetToRead, count, countToRead, fileSizeInBytes, _position);
                throw new IOException(string.Format("Failed to read '{0}' to its end: stopped at {1} of {2} bytes.", fileName, _position, fileSizeInBytes));
            }
            // At a clean end of file this is 0, which Stream readers take as the end.
            return (int)countToRead;
        }

        #endregion
    }
}
