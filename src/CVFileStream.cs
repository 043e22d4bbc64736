using System.IO;
using System.Threading;
using DM2WebLib.Utils;

namespace DM2WebLib
{
    public class CVFileStream : CVStream
    {
        private string filePath;

        private IDownloadStatusChecker downloadStatusChecker;

        private bool deleteFileUponStreamClose;

        /// <summary>
        /// Initializes a new instance of the <see cref="CVFileStream"/> class.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <param name="checker">Checker.</param>
        /// <param name="deleteFileUponStreamClose">If set to <c>true</c> Then the file will be deleted when the associated stream is disposed. NOTE! This should never be set for SourcefPath DM Infos.</param>
        public CVFileStream(string filePath, IDownloadStatusChecker checker = null, bool deleteFileUponStreamClose = false) : base(filePath)
        {
            // The file is opened with FileShare.ReadWrite so it can be read while another writer
            // is still appending to it during a download.
            this.inStream = new BufferedStream((Stream)CVFile.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), bufferSize);

            this.filePath = filePath;

            this.deleteFileUponStreamClose = deleteFileUponStreamClose;

            this.downloadStatusChecker = checker;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DM2WebLib.CVFileStream"/> class.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <param name="overrideBufferSize">Override buffer size.</param>
        /// <param name="checker">Checker.</param>
        public CVFileStream(string filePath, int overrideBufferSize, IDownloadStatusChecker checker = null) : base(filePath)
        {
            // A zero or negative override keeps the inherited buffer size.
            if (overrideBufferSize > 0)
            {
                this.bufferSize = overrideBufferSize;
            }

            this.filePath = filePath;

            this.inStream = new BufferedStream((Stream)CVFile.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), this.bufferSize);

            this.downloadStatusChecker = checker;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DM2WebLib.CVFileStream"/> class.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <param name="overrideBufferSize">Override buffer size.</param>
        /// <param name="deleteFileUponStreamClose">If set to <c>true</c> Then the file will be deleted when the associated stream is disposed. NOTE! This should never be set for SourcefPath DM Infos.</param>
        /// <param name="checker">Checker.</param>
        public CVFileStream(string filePath, int overrideBufferSize, bool deleteFileUponStreamClose, IDownloadStatusChecker checker = null) :
            this(filePath, overrideBufferSize, checker)
        {
            // The chained constructor has already opened the stream; only the delete flag is set
            // here.
            this.deleteFileUponStreamClose = deleteFileUponStreamClose;
        }

        /// <summary>
        /// Keeps retrying a zero-byte read while the checker reports the download in progress,
        /// sleeping one second per try, so a reader can catch up with a file still being written.
        /// Returns 0 only when there is no checker, the download completed or failed, it was never
        /// started, or the wait budget ran out.
        /// </summary>
        protected override int ReadInternal(byte[] buffer, int offset, int count)
        {
            string TAG = "CVFileStream:ReadInternal";

            int countRead = 0;

            // number of waits allowed for an in-progress download
            int lTimes = this.waitTimes;

            do
            {
                countRead = this.inStream.Read(buffer, offset, count);

                // if the countRead is 0 and download has been already initialized. wait for receive complete.
                if (countRead == 0)
                {
                    // Without a checker, a zero read is taken as end of file at once.
                    if (this.downloadStatusChecker == null)
                    {
                        break;
                    }

                    DownloadStatus status = this.downloadStatusChecker.CheckDownloadStatus();

                    CVStream.WebServerLogger.DebugLvl(TAG, 5, "download status {0}", status);

                    // A completed download that still reads 0 bytes is treated as the true end of
                    // the file.
                    if (status == DownloadStatus.DownloadFailed || status == DownloadStatus.Downloaded)
                    {
                        CVStream.WebServerLogger.DebugLvl(TAG, 1, "Download is completed or failed. Stop waiting and return to client");

                        break;
                    }

                    if (status == DownloadStatus.DownloadInProgress)
                    {
                        if (lTimes-- <= 0)
                        {
                            CVStream.WebServerLogger.DebugLvl(TAG, 1, "Have tried {0} times, stop waiting.", this.waitTimes);

                            break;
                        }

                        CVStream.WebServerLogger.DebugLvl(
                            TAG, 5, "Waiting for downloading to complete, file{0}, status{1}",
                            this.filePath, status);

                        Thread.Sleep(1000);
                    }
                    else
                    {
                        // download has not been initiated.
                        CVStream.WebServerLogger.DebugLvl(TAG, 1, "Download not initiated. Stop waiting and return to client");

                        break;
                    }
                }
            }
            while (countRead == 0);

            CVStream.WebServerLogger.DebugLvl(
                TAG,
                10,
                "Read request for {0}, offset:{1}, count:{2}, countRead:{3}, Length:{4}, Position:{5}",
                this.filePath,
                offset,
                count,
                countRead,
                this.inStream.Length,
                this.inStream.Position);

            return countRead;
        }

        /// <summary>
        /// The base class disposes first so the file handle is closed before the delete is
        /// attempted.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            string TAG = "CVFileStream:Dispose";

            base.Dispose(disposing);

            if (this.deleteFileUponStreamClose)
            {
                // Delete failures are only logged, so disposing never throws because of cleanup.
                try
                {
                    if (dmConf.isDeleteFile() == false)
                    {
                        CVStream.WebServerLogger.DebugLvl(TAG, 2, "As per registry key {0} value, file cleanup/delete skipped for [{1}]", "sDM2DELETEFILE", filePath);
                    }
                    else
                    {
                        CVFile.Delete(this.filePath);
                    }
                }
                catch (System.Exception ex)
                {
                    CVStream.WebServerLogger.DebugLvl(
                        TAG,
                        2,
                        "Failed to cleanup/delete file post stream close: [{0}], Error: [{1}]",
                        this.filePath,
                        ex.Message);
                }
            }
        }
    }
}
