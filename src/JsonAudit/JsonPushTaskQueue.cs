/*
 * Buffers string messages, appends them to a per-module text file that grows as a bracketed,
 * comma-separated array, rotates that file into tick-stamped files by size or age, and posts each
 * rotated file to a Solr update URL. Messages go from doTask into a StringBuilder guarded by
 * _lockObj, then through FlushToDisk and WriteToFile under a mutex keyed by the log file path.
 * ReAdjustLogFiles closes the array, records the file in XmlMetaData and queues its path on
 * _postdata. ProcessData drains that queue in parallel through PostOrWrite. Initialize needs
 * ModuleName, DataDirectory and either SolrUrl or DeferSolrInitialize set first.
 */
using ManagedLogging;
using ManagedLogging.task;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using DM2WebLib.Utils;

namespace DM2WebLib.JsonAudit
{
    /// <summary>
    /// Two guards split the shared state. _lockObj covers the buffer and the two timestamps the
    /// flush timer reads. The key in _namedMutexKey covers the active log file, so every instance
    /// that builds the same key from the same path serializes on it. This state is touched by the
    /// caller of doTask, the flush timer callback and the ProcessData workers.
    /// </summary>
    public class JsonPushTaskQueue : BaseAsyncTaskQueue
    {
        /// <summary>
        /// 256 &lt;&lt; 10 is 262,144. It serves as both the flush threshold and the initial
        /// StringBuilder capacity, and it is compared with StringBuilder.Length, so it counts
        /// chars, not UTF-8 bytes.
        /// </summary>
        const int _256KB = 256 << 10;
        const int MB_TO_BYTES = 1024 * 1024;

        const int DEFAULT_FLUSHBUFFER_SIZE = _256KB;
        const int DEFAULT_STR_INITIALSIZE = _256KB;

        const int _ONE_SECOND = 1000;
        const int DEFAULT_FLUSH_INTERVAL = 2000;
        /// <summary>
        /// 120000 ms is 2 minutes. Once the active file's first write is that old, the timer forces
        /// a rotation even though the size limit was not reached.
        /// </summary>
        const int DEFAULT_FILE_CREATION_INTERVAL = 120000;

        const int DEFAULT_FILE_SIZE = MB_TO_BYTES * 10;
        const int DEFAULT_PARALLISM = 2;

        int _flushBufferSize = DEFAULT_FLUSHBUFFER_SIZE, _initialSize = DEFAULT_STR_INITIALSIZE;
        int _flushTimeInterval = DEFAULT_FLUSH_INTERVAL, _lastFileCreationTimeInterval = DEFAULT_FILE_CREATION_INTERVAL;
        int _maxLogFileSize = DEFAULT_FILE_SIZE, _maxParallelBatch;
        bool _retainProcessed = true;
        string _solrUpdateUrl, _auditLogDirectory;
        private static int _systemCoreCount = -1;

        public JsonPushTaskQueue() : base("JsonPushTaskQueue")
        {
        }

        /// <summary>
        /// Built once from SolrUrl plus "update" and then cached. Paths reach the queue only after
        /// a URL is set: ReAdjustLogFiles checks _solrInitialized, and the retry timer exists only
        /// with a URL. PostOrWrite therefore reads this only after SolrUrl has a value.
        /// </summary>
        public string SolrUpdateUrl
        {
            get
            {
                if (_solrUpdateUrl == null)
                {
                    _solrUpdateUrl = HttpUtil.CombineUrl(this.SolrUrl, "update");
                }

                return _solrUpdateUrl;
            }
        }

        public string ModuleName { get; set; }

        public string SubModuleName { get; set; }

        public string DataDirectory { get; set; }

        private string _solrUrl;

        private bool _solrInitialized = false;

        private bool _taskInfoInitialized = false;

        /// <summary>
        /// Once a non-blank value has been accepted, any further set throws, blank or not. Before
        /// that, a blank value is ignored and the property stays settable.
        /// </summary>
        public string SolrUrl
        {
            get
            {
                return _solrUrl;
            }

            set
            {
                if (_solrInitialized)
                {
                    throw new ArgumentException("Solr url already initialized");
                }

                if (!String.IsNullOrWhiteSpace(value))
                {
                    _solrUrl = value;
                    _solrInitialized = true;
                    // After Initialize has built _xmlMetaData, a late URL is passed to it here so
                    // its retry timer can start. Before Initialize, the XmlMetaData constructor
                    // receives the URL instead.
                    if (_taskInfoInitialized)
                    {
                        _xmlMetaData.InitializeTimerInfo(value);
                    }
                }

            }
        }

        /// <summary>
        /// Lets Initialize run without a SolrUrl. Rotated files are then recorded as Created and
        /// not queued until a URL is set and the retry timer picks them up.
        /// </summary>
        public bool DeferSolrInitialize { get; set; }

        public int MaxParallelism
        {
            get { return _maxParallelBatch; }
            set { _maxParallelBatch = value; }
        }

        /// <summary>
        /// Stored as bytes: setting 10 stores 10,485,760, and the getter divides back with integer
        /// division. A value of 2048 or more exceeds int range and wraps, unless the build enables
        /// overflow checking.
        /// </summary>
        public int MaxFileSizeInMB
        {
            get { return (_maxLogFileSize / MB_TO_BYTES); }
            set { _maxLogFileSize = (value * 1024 * 1024); }
        }

        public bool RetainProcessedFile
        {
            get { return _retainProcessed; }
            set { _retainProcessed = value; }
        }


        /// <summary>
        /// Computed once and cached, so it needs DataDirectory and ModuleName, which Initialize
        /// checks before first use. The module name is added only when DataDirectory does not
        /// already end with it. With D:\logs and Audit the result is D:\logs\Audit. The test is a
        /// plain string suffix match, so D:\logs\OldAudit also counts as ending with Audit.
        /// </summary>
        private string AuditLogDirectory
        {
            get
            {
                if (_auditLogDirectory == null)
                {
                    _auditLogDirectory = Path.Combine(DataDirectory, (DataDirectory.EndsWith(ModuleName)) ? string.Empty : ModuleName, SubModuleName ?? string.Empty);
                }

                return _auditLogDirectory;
            }
        }


        private string AuditLogProcessedDirectory
        {
            get
            {
                return Path.Combine(AuditLogDirectory, "Processed");
            }
        }

        private string AuditLogFileName
        {
            get
            {
                return string.Format("{0}.txt", ModuleName);
            }
        }

        private string XmlMetaDataFileName
        {
            get
            {
                return string.Format("{0}_mdata.xml", ModuleName);
            }
        }

        private string ReAdjustAuditLogFileName
        {
            get
            {
                return string.Format("{0}_{1}.txt", ModuleName, DateTime.Now.Ticks);
            }
        }


        private string AuditLogFile
        {
            get
            {
                return Path.Combine(AuditLogDirectory, AuditLogFileName);
            }
        }

        private string ReAdjustAuditLogFile
        {
            get
            {
                return Path.Combine(AuditLogDirectory, ReAdjustAuditLogFileName);
            }
        }

        private string MetaDataXmlFile
        {
            get
            {
                return Path.Combine(AuditLogDirectory, XmlMetaDataFileName);
            }
        }

        private EvDebugDM2Wrapper Logger;

        /// <summary>
        /// Pending entries, each "," + message + newline, waiting for the next flush.
        /// </summary>
        private StringBuilder _strBuilder;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first timer tick sees the last flush as stale.
        /// </summary>
        private DateTime _lastFlushTime;

        private DateTime _lastFileCreationTime;

        private Timer _timer;

        private object _lockObj;

        private HttpClient _httpClient;

        /// <summary>
        /// Paths of rotated files waiting to be posted. ReAdjustLogFiles and the XmlMetaData retry
        /// timer fill it, and ProcessData drains it.
        /// </summary>
        private BlockingCollection<string> _postdata;

        private Task _doTask;

        private long _currentId;

        private string _namedMutexKey;

        /// <summary>
        /// Cached FileInfo for the active log file. Refresh is called under the mutex before each
        /// use, because another writer may have grown, created or renamed the file.
        /// </summary>
        private FileInfo _fInfo;

        private XmlMetaData _xmlMetaData;

        private long _httpTimeTaken = 0;

        private long _writeToDiskTimeTaken = 0;

        private int _writeToDiskCount = 0;

        private int _httpOperationCount = 0;

        private Stopwatch _diskWriteStopWatch;

        /// <summary>
        /// The checks run in this order because AuditLogDirectory uses ModuleName and
        /// DataDirectory. After that come the folder, logger, mutex key, buffer, flush timer,
        /// queue, client and metadata store, and the consumer task starts last.
        /// _taskInfoInitialized is set at the very end; until then the SolrUrl setter leaves
        /// _xmlMetaData alone.
        /// </summary>
        public void Initialize()
        {
            if (string.IsNullOrWhiteSpace(ModuleName))
            {
                throw new InvalidOperationException("Module name not initialized");
            }

            if (string.IsNullOrWhiteSpace(SolrUrl) && !DeferSolrInitialize)
            {
                throw new InvalidOperationException("SolrUrl not initialized.");
            }


            if (string.IsNullOrWhiteSpace(DataDirectory))
            {
                throw new InvalidOperationException("Data directory not initialized");
            }

            if (!System.IO.Directory.Exists(this.AuditLogDirectory) && System.IO.Directory.CreateDirectory(this.AuditLogDirectory) == null)
            {
                throw new DirectoryNotFoundException("Directory not found and could be created. Path : " + this.AuditLogDirectory);
            }

            Logger = LogUtil.getLogger(this.ModuleName);

            // Lower-cases the log path, replaces '/', '\', '.' and ':' with '_', and prefixes
            // Global\. For c:\data\audit\audit.txt the key is Global\c__data_audit_audit_txt.
            _namedMutexKey = new StringBuilder(this.AuditLogFile.ToLower()).Replace('/', '_').Replace('\\', '_').Replace('.', '_').Replace(":", "_").Insert(0, @"Global\").ToString();


            _httpTimeTaken = 0;

            _writeToDiskTimeTaken = 0;
            _httpOperationCount = 0;
            _writeToDiskCount = 0;
            _diskWriteStopWatch = new Stopwatch();

            _strBuilder = new StringBuilder(_initialSize);

            _lastFlushTime = DateTime.MinValue;
            // Starting the clock now means a file left on disk by an earlier run is force-rotated
            // about 2 minutes after start, because appending to it writes no '[' and so never
            // resets this time.
            _lastFileCreationTime = DateTime.Now;

            _lockObj = new object();

            // Due time 0 and period 2000 ms: TimerFlushInfo runs at once and then every 2 s on a
            // thread-pool thread.
            _timer = new Timer(new TimerCallback(this.TimerFlushInfo), null, 0, _flushTimeInterval);

            // The queue of rotated file paths is bounded at 1000 entries. Adds from rotation wait
            // up to 5 s; adds from the retry timer stop at a full queue.
            _postdata = new BlockingCollection<string>(_ONE_SECOND);
            _currentId = 0;

            _httpClient = new HttpClient();

            // The default is half the WMI core count, but at least 2. With 8 cores this gives 4.
            // With 2 cores, or when the query fails and reports 1, it gives 2.
            if (this.MaxParallelism == 0)
            {
                this.MaxParallelism = Math.Max(JsonPushTaskQueue.SystemCoreCount / 2, 2);
            }

            if (_fInfo == null)
            {
                _fInfo = new FileInfo(this.AuditLogFile);
            }

            // Under DeferSolrInitialize, SolrUrl may still be null here, and the store then starts
            // without a retry timer. The store shares _postdata so that it can re-queue files.
            _xmlMetaData = new XmlMetaData(this.MetaDataXmlFile, this.SolrUrl, _postdata, this.Logger);
            Logger.Error("Initialize", "Initialized successfully with url {0}, datadir {1} for appname {2} with parallelism {3}", this.SolrUrl, this.DataDirectory, ModuleName, MaxParallelism);

            // LongRunning asks for a dedicated thread, since ProcessData blocks inside
            // Parallel.ForEach while consuming _postdata.
            TaskFactory taskFactory = new TaskFactory(TaskCreationOptions.LongRunning, TaskContinuationOptions.None);
            _doTask = taskFactory.StartNew(() =>
            {
                this.ProcessData();
            });

            _taskInfoInitialized = true;
        }

        /// <summary>
        /// Non-string tasks are ignored. The buffer is flushed before the append when the new entry
        /// would push it past 262,144 chars, and after the append when one entry alone exceeds
        /// that. Example: with 200,000 chars buffered, a 70,000-char message gives 270,000, so the
        /// 200,000 are written first. A 300,000-char message is appended and then written on its
        /// own. Blank messages can still trigger the first flush. Exceptions are logged and not
        /// rethrown.
        /// </summary>
        protected override void doTask(object task)
        {
            if (task is string)
            {
                try
                {
                    lock (_lockObj)
                    {
                        string msg = (string)task;
                        if (_strBuilder.Length + msg.Length > _flushBufferSize)
                        {
                            this.FlushToDisk(_strBuilder.ToString());
                            _strBuilder.Clear();
                        }

                        // The leading comma separates entries. WriteToFile strips it from the
                        // first entry of a new file, right after the opening bracket.
                        if (!string.IsNullOrEmpty(msg.Trim()))
                        {
                            _strBuilder.Append(",");
                            _strBuilder.AppendLine(msg);
                        }

                        if (_strBuilder.Length > _flushBufferSize)
                        {
                            this.FlushToDisk(_strBuilder.ToString());
                            _strBuilder.Clear();
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.Logger.logException("doTask", ex);
                }
            }
        }

        /// <summary>
        /// Disposing the flush timer first stops new timer flushes. The final buffer is written
        /// with forceRename, which closes the active file with ']' and queues it. CompleteAdding
        /// must come after that, because adding to a BlockingCollection after CompleteAdding
        /// throws. The method then waits for ProcessData to return.
        /// </summary>
        protected override void customDispose()
        {
            string function = @"JsonPushTaskQueue:customDispose";
            try
            {
                this.Logger.Error(function, "Invoking dispose");
                this._timer.Dispose();

                lock (_lockObj)
                {
                    FlushToDisk(this.GetAndClearStringBuilder(), true);
                }

                _xmlMetaData.CustomDispose();
                this._postdata.CompleteAdding();

                this.Logger.Error(function, "Waiting for dotask");
                this._doTask.Wait();

                Logger.Error(function, @"Time taken status 
                            1. Xml meta task    - {0} ms ({1} operation)
                            2. HttpPost calls   - {2} ms ({3} times)
                            3. Write to disk    - {4} ms ({5} times)", 
                                    _xmlMetaData.TimeTaken, _xmlMetaData.OperationCount, 
                                    _httpTimeTaken, _httpOperationCount, 
                                    _writeToDiskTimeTaken, _writeToDiskCount);
                this.Logger.Error(function, "Completing dotask");
            }
            catch (Exception ex)
            {
                this.Logger.logException(function, ex);
            }
        }

        /// <summary>
        /// An empty message with forceRename false does nothing at all, not even an update of
        /// _lastFlushTime. Otherwise, under the file mutex, the file is rotated first if it exceeds
        /// _maxLogFileSize, the message is written, and with forceRename any existing file is
        /// rotated afterwards. Elapsed time and the count are added even when the write failed.
        /// </summary>
        private void FlushToDisk(string message, bool forceRename = false)
        {
            string function = "JsonPushTaskQueue:AddToQueue";
            _diskWriteStopWatch.Restart();
            bool isEmptyContent = string.IsNullOrWhiteSpace(message);
            if (!isEmptyContent || forceRename)
            {
                // Set before the write, so a failed write still counts as a flush for the 2 s
                // check.
                _lastFlushTime = DateTime.Now;

                try
                {
                    using (MutexLock mutexLock = new MutexLock(_namedMutexKey))
                    {
                        this._fInfo.Refresh();
                        if (!isEmptyContent)
                        {
                            bool isFileNewlyCreated = false;
                            // The size check happens before the write, so a file can pass the
                            // limit by up to one buffer. For example, a file of 10 MB minus 1 byte
                            // takes one more flush and is rotated only at the next flush.
                            if (_fInfo.Exists && _fInfo.Length > _maxLogFileSize)
                            {
                                if (ReAdjustLogFiles())
                                {
                                    _fInfo = new FileInfo(this.AuditLogFile);
                                }
                            }

                            if (!_fInfo.Exists || (_fInfo.Length == 0))
                            {
                                isFileNewlyCreated = true;
                            }

                            WriteToFile(message, (isFileNewlyCreated) ? "[" : null);
                        }

                        this._fInfo.Refresh();
                        // With no file present, nothing is renamed and _lastFileCreationTime is
                        // not reset. The timer therefore keeps passing forceRename on each tick
                        // until a write creates a new file.
                        if (_fInfo.Exists && forceRename)
                        {
                            Logger.Error(function, "Force renaming file");
                            ReAdjustLogFiles();
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.Logger.logException(function, ex);
                }

                this._diskWriteStopWatch.Stop();
                this._writeToDiskTimeTaken += this._diskWriteStopWatch.ElapsedMilliseconds;
                this._writeToDiskCount++;
            }
        }


        /// <summary>
        /// Appends with FileShare.ReadWrite and UTF-8 without a byte order mark. With a prefix, the
        /// chunk's leading comma is dropped, so ",{a}\n,{b}\n" becomes "[{a}\n,{b}\n", and
        /// _lastFileCreationTime restarts the 2-minute age clock.
        /// </summary>
        private void WriteToFile(string message, string prefixMsg = null)
        {
            using (StreamWriter sW = new StreamWriter(new FileStream(AuditLogFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), new UTF8Encoding(false)))
            {
                if (prefixMsg != null)
                {
                    sW.Write(prefixMsg);
                    message = (message.StartsWith(",")) ? message.Remove(0, 1) : message;
                    _lastFileCreationTime = DateTime.Now;
                }
                sW.Write(message);
                sW.Flush();
            }
        }

        /// <summary>
        /// Renames the active file to a tick-stamped name, appends ']', records it in the metadata
        /// store, and queues it when a URL is set. Returns true as soon as the move succeeds, even
        /// if a later step throws. Returns false if the target name already exists, the active file
        /// is missing or the move fails. Both calls in FlushToDisk hold the file mutex.
        /// </summary>
        internal bool ReAdjustLogFiles()
        {
            string function = @"JsonPushTaskQueue:ReAdjustAuditLogFile";
            bool status = false;
            string newAuditFile = ReAdjustAuditLogFile;
            try
            {
                if (!File.Exists(newAuditFile) && File.Exists(this.AuditLogFile))
                {
                    File.Move(this.AuditLogFile, newAuditFile);
                    Logger.DebugLvl(function, 2, "File moved to {0}", newAuditFile);
                    status = true;
                    using (StreamWriter sW = new StreamWriter(new FileStream(newAuditFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), Encoding.UTF8))
                    {
                        sW.Write("]");
                        sW.Flush();
                    }

                    // With a URL, the entry is SubmittedForProcessing, which the retry timer skips
                    // for 5 minutes. Without one it is Created, which the timer queues on its
                    // first tick after a URL is set.
                    XmlMetaData.FileStatus currentStatus = this._solrInitialized ? XmlMetaData.FileStatus.SubmittedForProcessing : XmlMetaData.FileStatus.Created;
                    // The metadata entry is written before the enqueue, so the consumer always
                    // finds the node it updates or deletes.
                    _xmlMetaData.AddNode(new XmlMetaData.Info
                    {
                        filepath = newAuditFile,
                        status = (int)currentStatus,
                        addedtimeTicks = DateTime.Now.Ticks,
                        modifiedtimeTicks = DateTime.Now.Ticks
                    });

                    // If the queue stays full, the entry goes back to Created. The retry timer
                    // then queues it on its next pass instead of treating it as submitted for 5
                    // minutes.
                    if (this._solrInitialized && !_postdata.TryAdd(newAuditFile, 5000))
                    {
                        _xmlMetaData.UpdateNode(newAuditFile, (int)XmlMetaData.FileStatus.Created, DateTime.Now.Ticks);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(function, "Failed to readjust with error [{0}]. Source [{1}], Dest [{2}]", ex.Message, this.AuditLogFile, newAuditFile);
                Logger.logException(function, ex);
            }
            return status;
        }

        /// <summary>
        /// Reading and clearing happen in one locked step, so an entry appended in between is
        /// neither lost nor written twice.
        /// </summary>
        private string GetAndClearStringBuilder()
        {
            lock (_lockObj)
            {
                string duplicateResult = _strBuilder.ToString();
                _strBuilder.Clear();

                return duplicateResult;
            }
        }

        /// <summary>
        /// Runs every 2 s. It flushes when the last flush is 2 s old or more, and asks for a
        /// rotation when the active file's first write is 2 minutes old or more. Example: a file
        /// started 130 s ago gets the buffer appended and is then renamed and queued. The buffer is
        /// taken under _lockObj but written outside it, under the file mutex only.
        /// </summary>
        private void TimerFlushInfo(object source)
        {
            bool lastFlushValidityPeriod = this.IsLastFlushValid();
            bool lastWriteValidityPeriod = this.IsLastWriteToFileValid();
            if (!lastFlushValidityPeriod || !lastWriteValidityPeriod)
            {
                FlushToDisk(this.GetAndClearStringBuilder(), forceRename: !lastWriteValidityPeriod);
            }
        }

        private bool IsLastFlushValid()
        {
            lock (_lockObj)
            {
                TimeSpan diff = DateTime.Now - _lastFlushTime;
                return (diff.TotalMilliseconds < this._flushTimeInterval);
            }
        }

        private bool IsLastWriteToFileValid()
        {
            lock (_lockObj)
            {
                TimeSpan diff = DateTime.Now - _lastFileCreationTime;
                return (diff.TotalMilliseconds < this._lastFileCreationTimeInterval);
            }
        }

        /// <summary>
        /// Parallel.ForEach takes paths from _postdata through GetConsumingPartitioner and runs
        /// PostOrWrite on at most MaxParallelism of them at once. MaxParallelism is read only here,
        /// so later changes have no effect. An exception from the loop is logged and ends this
        /// consumer.
        /// </summary>
        private void ProcessData()
        {
            string function = "ProcessData";
            this.Logger.DebugLvl(function, 2, "Enter Process Data");
            CancellationTokenSource source = new CancellationTokenSource();
            try
            {
                ParallelOptions options = new ParallelOptions();
                options.CancellationToken = source.Token;
                options.MaxDegreeOfParallelism = this.MaxParallelism;
                Parallel.ForEach(_postdata.GetConsumingPartitioner(), options, (item) =>
                {
                    long cid = Interlocked.Increment(ref this._currentId);
                    this.PostOrWrite(cid, item);
                });
            }
            catch (Exception ex)
            {
                this.Logger.Error(function, "Failed to process error:{0}", ex.Message);
            }
            this.Logger.DebugLvl(function, 2, "Exits Process Data");

        }

        /// <summary>
        /// Posts one file as application/json and waits for the continuation, so each worker
        /// handles one file at a time. On success the file is moved or deleted and its entry
        /// removed. Connection failures and 404 mark it UrlDown and clear PostUrlPingStatus. Other
        /// failures mark it Error, which is retried after 5 minutes.
        /// </summary>
        private void PostOrWrite(long currentId, string filePath)
        {
            string function = "JsonSolrDump:PostOrWrite";
            this.Logger.DebugLvl(function, 2, "Entering post for id {0}, FilePath [{1}]", currentId, filePath);
            bool isSuccess = false;
            Stopwatch instanceWatch = new Stopwatch();
            instanceWatch.Start();
            this.DoPostFileStreamAsync(this._httpClient, this.SolrUpdateUrl, filePath, "application/json").ContinueWith((requestTask) =>
            {
                try
                {
                    HttpResponseMessage result = null;
                    int status = 0;
                    try
                    {
                        result = requestTask.Result;
                    }
                    catch (AggregateException ex)
                    {
                        status = (int)XmlMetaData.FileStatus.Error;
                        HttpStatusCode statusCode = HttpStatusCode.InternalServerError;
                        Exception innerEx = null;
                        if (ex.InnerExceptions != null && ex.InnerExceptions.Count > 0)
                        {
                            innerEx = ex.InnerExceptions[0];
                        }
                        // Only the first inner exception is examined. An HttpClient timeout
                        // surfaces as a TaskCanceledException, not an HttpRequestException, so it
                        // falls through to Error.
                        if (innerEx is HttpRequestException)
                        {
                            Exception webEx = innerEx.InnerException;
                            HttpRequestError requestError = ((HttpRequestException)innerEx).HttpRequestError;
                            // Name resolution and connection errors mean the server was not
                            // reached. The ping flag is cleared so AddBackToQueue stops
                            // re-queueing until a ping succeeds. The NotFound code is used only in
                            // the log line.
                            if (requestError == HttpRequestError.NameResolutionError
                                || requestError == HttpRequestError.ConnectionError)
                            {
                                statusCode = HttpStatusCode.NotFound;
                                status = (int)XmlMetaData.FileStatus.UrlDown;
                                this._xmlMetaData.PostUrlPingStatus = false;
                            }
                            else if (webEx != null && webEx is WebException)
                            {
                                WebException wex = webEx as WebException;
                                if (wex.Status == WebExceptionStatus.NameResolutionFailure
                                    || wex.Status == WebExceptionStatus.ConnectFailure)
                                {
                                    statusCode = HttpStatusCode.NotFound;
                                    status = (int)XmlMetaData.FileStatus.UrlDown;
                                    this._xmlMetaData.PostUrlPingStatus = false;
                                }
                                else if (wex.Status == WebExceptionStatus.ProtocolError)
                                {
                                    HttpWebResponse httpWebResponse = wex.Response as HttpWebResponse;
                                    if (httpWebResponse != null)
                                    {
                                        statusCode = httpWebResponse.StatusCode;
                                    }
                                }
                                else if (wex.Status == WebExceptionStatus.Timeout)
                                {
                                    statusCode = HttpStatusCode.RequestTimeout;
                                    status = (int)XmlMetaData.FileStatus.UrlDown;
                                }

                            }
                        }

                        Logger.Error(function, "Aggregate Exception: CurrentId {0}, data {1} with http code {2}", currentId, filePath, statusCode);
                        if (ex.InnerException != null)
                        {
                            Logger.DebugLvl(function, 2, "InnerException: {0}", ex.InnerException);
                        }

                        if (ex.StackTrace != null)
                        {
                            Logger.DebugLvl(function, 1, "Exception stacktrace: {0}", ex.StackTrace);
                        }
                    }
                    catch (Exception ex)
                    {
                        status = (int)XmlMetaData.FileStatus.Error;
                        Logger.Error(function, "Exception: CurrentId {0}, data {1} with error info {2}", currentId, filePath, ex.Message);
                        this.Logger.logException(function, ex);
                    }


                    if (status > 0)
                    {
                        this._xmlMetaData.UpdateNode(filePath, status, DateTime.Now.Ticks);
                    }
                    else if (result != null && !result.IsSuccessStatusCode)
                    {
                        Logger.Error(function, "Failed to post data Id {0}[{1}] with error status code {2} and message [{3}]", currentId, filePath, result.StatusCode, result.Content.ReadAsStringAsync().Result);
                        status = (int)XmlMetaData.FileStatus.Error;
                        if (result.StatusCode == HttpStatusCode.NotFound)
                        {
                            this._xmlMetaData.PostUrlPingStatus = false;
                            status = (int)XmlMetaData.FileStatus.UrlDown;
                        }
                        this._xmlMetaData.UpdateNode(filePath, status, DateTime.Now.Ticks);
                    }
                    else
                    {
                        // PostProcessOperation logs its own errors, so the metadata entry is
                        // deleted even when moving or deleting the file failed.
                        this.PostProcessOperation(filePath);
                        this._xmlMetaData.DeleteNode(filePath);
                        this.Logger.DebugLvl(function, 2, "Success for CurrentId {0}, path {1}", currentId, filePath);
                        isSuccess = true;
                    }

                }
                catch (Exception ex)
                {
                    Logger.Error(function, "Exception: CurrentId {0}, data {1}", currentId, filePath);
                    this.Logger.logException(function, ex);
                }
            }).Wait();
            instanceWatch.Stop();
            this._httpTimeTaken += instanceWatch.ElapsedMilliseconds;
            this._httpOperationCount++;

            this.Logger.DebugLvl(function, 1, "Processed id {0} with status [{3}] in {1} ms for path [{2}]", currentId, instanceWatch.ElapsedMilliseconds, filePath, isSuccess.ToString());

        }

        /// <summary>
        /// With RetainProcessedFile, the file moves under the same name into the Processed
        /// subfolder, which is created on demand. Otherwise it is removed through CVFile.Delete.
        /// Errors are logged, not rethrown.
        /// </summary>
        private void PostProcessOperation(string path)
        {
            string function = "JsonPush:PostProcessOperation";
            try
            {
                if (this.RetainProcessedFile)
                {
                    string fileName = Path.GetFileName(path);
                    var destFilePath = Path.Combine(AuditLogProcessedDirectory, fileName);
                    if (!Directory.Exists(this.AuditLogProcessedDirectory))
                    {
                        Directory.CreateDirectory(this.AuditLogProcessedDirectory);
                    }
                    File.Move(path, destFilePath);
                    Logger.DebugLvl(function, 2, "File moved from [{0}] to [{1}]", path, destFilePath);
                }
                else
                {
                    CVFile.Delete(path);
                    Logger.Error(function, "File deleted path {0}", path);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(function, "Error happened while processing [{0}] with retain flag {1}", path, this.RetainProcessedFile);
                this.Logger.logException(function, ex);
            }
        }

        private async Task<HttpResponseMessage> DoPostFileStreamAsync(HttpClient httpClient, string url, string filePath, string contentType)
        {
            // The file stream is not disposed here. It is owned by the StreamContent, which
            // nothing disposes, so the rotated file stays open after the post. A file that cannot
            // be opened faults the returned task, so PostOrWrite marks it as an error.
            StreamContent content = new StreamContent(new FileStream(filePath, FileMode.Open));
            content.Headers.Add("Content-Type", contentType);
            return await (httpClient ?? new HttpClient()).PostAsync(url, content);
        }

        /// <summary>
        /// Blocking form of the post: waits on Result, then disposes the content and the stream,
        /// and adds its own time to the same counters PostOrWrite uses. A null client is replaced
        /// by a new HttpClient.
        /// </summary>
        private HttpResponseMessage DoPostFileStream(HttpClient httpClient, string url, string filePath, string contentType)
        {
            HttpResponseMessage response = null;
            Stopwatch watch = new Stopwatch();
            watch.Start();
            using (FileStream fs = new FileStream(filePath, FileMode.Open))
            {
                using (StreamContent content = new StreamContent(fs))
                {
                    content.Headers.Add("Content-Type", contentType);
                    response = (httpClient ?? new HttpClient()).PostAsync(url, content).Result;
                }
            }
            watch.Stop();
            this._httpTimeTaken += watch.ElapsedMilliseconds;
            this._httpOperationCount++;
            Logger.DebugLvl("DoPostFileStream", 2, "Took {0} ms to post [{1}]", watch.ElapsedMilliseconds, filePath);
            return response;

        }

        /// <summary>
        /// Sums NumberOfCores over every Win32_Processor instance, so two sockets of 8 cores each
        /// report 16. The value is cached in a static field. A failed query caches 1, and a sum of
        /// 0 is queried again on the next read.
        /// </summary>
        public static int SystemCoreCount
        {
            get
            {
                if (_systemCoreCount <= 0)
                {
                    try
                    {
                        int usingCores = 0;
                        var cS = new System.Management.ManagementObjectSearcher("Select * from Win32_Processor");
                        foreach (var item in cS.Get())
                        {
                            usingCores += int.Parse(item["NumberOfCores"].ToString());
                        }
                        _systemCoreCount = usingCores;
                    }
                    catch (Exception )
                    {
                        _systemCoreCount = 1;
                    }

                }
                return _systemCoreCount;
            }
        }

        /// <summary>
        /// Keeps an XML file, guarded by its own path-derived mutex, that lists each rotated file
        /// with its status and its added and modified ticks. Every operation reloads the file and
        /// saves it only when something changed, so writers sharing the file see each other's
        /// edits. A timer retries pending files every 5 minutes.
        /// </summary>
        internal class XmlMetaData
        {
            /// <summary>
            /// Kept as the integer status attribute. Created and UrlDown entries are re-queued on
            /// every retry tick; SubmittedForProcessing and Error entries only after 5 minutes
            /// unchanged.
            /// </summary>
            public enum FileStatus
            {
                Created = 1,
                SubmittedForProcessing = 2,
                UrlDown = 3,
                Error = 4
            }

            public enum Operation
            {
                Add,
                Edit,
                Delete,
                Retrieve
            }

            public struct XmlConsts
            {
                public const string FILEINFOS = "FileInfos";
                public const string FILEINFO = "FileInfo";
                public const string SOLR_URL = "posturl";
                public const string PATH = "path";
                public const string STATUS = "status";
                public const string ADDEDTIME = "addedtime";
                public const string MODIFIEDTIME = "modifiedtime";
            }

            private string _mutexName;
            private string _metaFile;
            private string _postUrl;

            private BlockingCollection<string> _postDataCollection;
            private EvDebugDM2Wrapper Logger;

            private Stopwatch _watch;
            private long _timeTaken = 0;
            private long _operationCount = 0;

            public class Info
            {
                public string filepath;
                public int status;
                public long addedtimeTicks;
                public long modifiedtimeTicks;
            }

            public long TimeTaken
            {
                get
                {
                    return this._timeTaken;
                }
            }

            public long OperationCount
            {
                get
                {
                    return this._operationCount;
                }
            }

            /// <summary>
            /// Throws for a blank path. The mutex key is built the same way as the log file key.
            /// The retry timer starts only when a URL is known. A missing file is created with an
            /// empty FileInfos root whose posturl holds the URL or an empty string; an existing
            /// file keeps its entries.
            /// </summary>
            public XmlMetaData(string metaFile, string postUrl, BlockingCollection<string> postDataCollection, EvDebugDM2Wrapper logger)
            {
                if (string.IsNullOrWhiteSpace(metaFile))
                {
                    throw new InvalidOperationException("MetaFile info not supplied");
                }

                _watch = new Stopwatch();

                _metaFile = metaFile;
                _postUrl = postUrl;
                Logger = logger;
                _postDataCollection = postDataCollection;
                _mutexName = new StringBuilder(_metaFile.ToLower()).Replace('/', '_').Replace('\\', '_').Replace('.', '_').Replace(":", "_").Insert(0, @"Global\").ToString();

                this.InitializeTimerInfo();

                this._watch.Start();
                using (MutexLock mutexLock = new MutexLock(_mutexName))
                {
                    if (!File.Exists(_metaFile))
                    {
                        XDocument xDoc = new XDocument
                        (
                            new XElement(XmlConsts.FILEINFOS, new XAttribute(XmlConsts.SOLR_URL, _postUrl ?? string.Empty))
                        );

                        xDoc.Save(_metaFile);
                    }
                }
                this._watch.Stop();

                this._timeTaken += this._watch.ElapsedMilliseconds;

            }

            private Timer _timer;

            private string _solrPingUrl;

            private const int DEFAULT_RETRY_INTERVAL = 5 * 60 * 1000; // 5 min

            /// <summary>
            /// One tick is 100 ns, so 5 * 60 * 1000 * 1000 * 10 = 3,000,000,000 ticks, which is 300
            /// s.
            /// </summary>
            private const long DEFAULT_LAST_DIFF_INTERVAL = 5L * 60 * 1000 * 1000 * 10; // 5 min in ticks

            public string SolrPingUrl
            {
                get
                {
                    if (this._solrPingUrl == null)
                    {
                        _solrPingUrl = HttpUtil.CombineUrl(this._postUrl, "admin/ping");
                    }

                    return this._solrPingUrl;
                }
            }

            /// <summary>
            /// False at start, so the first tick pings before re-queueing anything. PostOrWrite
            /// clears it when the server cannot be reached, and only a successful ping sets it
            /// again.
            /// </summary>
            public bool PostUrlPingStatus { get; set; }

            public void InitializeTimerInfo(string postUrl = null)
            {
                // A URL set after Initialize (DeferSolrInitialize) is passed in here.
                _postUrl = postUrl ?? _postUrl;
                if (_timer == null && !string.IsNullOrWhiteSpace(this._postUrl))
                {
                    _timer = new Timer(new TimerCallback(this.TimerRetryInfo), null, 0, DEFAULT_RETRY_INTERVAL);
                    this.Logger.DebugLvl("XmlMetaData:Initialize", 1, "Timer Initialized ");
                }
            }

            /// <summary>
            /// Pings only while the flag is false, so a reachable server is not pinged on every
            /// tick. Once reachable, up to 500 entries are re-queued. Exceptions, including those
            /// from reading the metadata file, are logged.
            /// </summary>
            private void TimerRetryInfo(object source)
            {
                string function = "XmlMetaData:TimerInfo";
                try
                {
                    if (!this.PostUrlPingStatus)
                    {
                        this.PostUrlPingStatus = HttpUtil.PingCheck(this.SolrPingUrl);
                        if (!this.PostUrlPingStatus)
                        {
                            this.Logger.DebugLvl(function, 1, "Solr {0} is still not reachable", this._postUrl);
                        }
                        else
                        {
                            this.Logger.DebugLvl(function, 1, "Solr {0} is up and running ", this._postUrl);
                        }
                    }

                    if (this.PostUrlPingStatus)
                    {
                        AddBackToQueue(500);
                    }
                }
                catch (Exception ex)
                {
                    this.Logger.logException(function, ex);
                }

            }

            /// <summary>
            /// Under the metadata mutex, selects entries that are Created or UrlDown, or that are
            /// SubmittedForProcessing or Error and unchanged for over 5 minutes. It takes the first
            /// count of them in file order; a count of 0 or less means all. Example: with 600
            /// Created entries and a count of 500, 500 are queued and 100 wait for the next tick.
            /// </summary>
            private void AddBackToQueue(int count)
            {
                string function = "XmlMetaData:AddBackToQueue";
                if (!this.PostUrlPingStatus)
                {
                    return;
                }

                using (MutexLock mutexLock = new MutexLock(_mutexName))
                {

                    XDocument xDocument = XDocument.Load(this._metaFile);
                    long nowTicks = DateTime.Now.Ticks;

                    long diffTime = DEFAULT_LAST_DIFF_INTERVAL; //ticks

                    var matchedElements = xDocument.Elements(XmlConsts.FILEINFOS).Elements(XmlConsts.FILEINFO)
                    .Select(c => new { c, status = Convert.ToInt32(c.Attribute(XmlConsts.STATUS).Value) })
                    .Select(c => new { c, modifiedTime = Convert.ToInt64(c.c.Attribute(XmlConsts.MODIFIEDTIME).Value) })
                    .Where(c => ((c.c.status == (int)XmlMetaData.FileStatus.SubmittedForProcessing || c.c.status == (int)XmlMetaData.FileStatus.Error)
                     && (nowTicks - c.modifiedTime > diffTime))
                     || c.c.status == (int)XmlMetaData.FileStatus.UrlDown
                     || c.c.status == (int)XmlMetaData.FileStatus.Created)
                    .Select(c => c.c.c);

                    if (count > 0)
                    {
                        matchedElements = matchedElements.Take(count);
                    }

                    if (matchedElements.Any())
                    {
                        bool elementsModified = false;
                        try
                        {
                            foreach (XElement element in matchedElements)
                            {
                                string filepath = element.Attribute(XmlConsts.PATH).Value.ToString();
                                // The metadata mutex is held here and the consumers need it to
                                // finish a post, so a full queue (1000 paths) is not waited on:
                                // the rest keep their status for the next tick.
                                if (!_postDataCollection.TryAdd(filepath))
                                {
                                    break;
                                }
                                // A fresh modified time keeps the next ticks from queuing this
                                // path again for 5 minutes while it waits or is being posted.
                                element.Attribute(XmlConsts.STATUS).Value = ((int)FileStatus.SubmittedForProcessing).ToString();
                                element.Attribute(XmlConsts.MODIFIEDTIME).Value = nowTicks.ToString();
                                elementsModified = true;
                                Logger.DebugLvl(function, 1, "Adding file [{0}] to collection", filepath);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.logException(function, ex);
                        }
                        finally
                        {
                            // Saving in finally records the entries already queued as submitted,
                            // even if a later one throws.
                            if (elementsModified)
                            {
                                xDocument.Save(this._metaFile);
                            }
                        }
                    }
                }

            }

            public void AddNode(Info info)
            {
                this.DoOperation(info, Operation.Add);
            }

            public void UpdateNode(string filePath, int newStatus, long modifiedtime)
            {
                this.DoOperation(new Info { filepath = filePath, modifiedtimeTicks = modifiedtime, status = newStatus }, Operation.Edit);
            }

            public void DeleteNode(string filePath)
            {
                this.DoOperation(new Info { filepath = filePath }, Operation.Delete);
            }

            /// <summary>
            /// Throws ArgumentNullException for a blank path. Add appends without checking for an
            /// existing entry. Edit and Delete act on every entry with the same path, and a path
            /// with no entry changes nothing. Time and count are recorded for each call that
            /// completes, whether or not it saved.
            /// </summary>
            private void DoOperation(Info info, Operation mode)
            {
                if (string.IsNullOrWhiteSpace(info.filepath))
                {
                    throw new ArgumentNullException("Invalid filePath");
                }

                using (MutexLock mutexLock = new MutexLock(_mutexName))
                {
                    this._watch.Restart();
                    bool modified = false;
                    XDocument xDoc = XDocument.Load(this._metaFile);
                    if (mode == Operation.Add)
                    {
                        XElement element = new XElement(XmlConsts.FILEINFO,
                                                            new XAttribute(XmlConsts.PATH, info.filepath),
                                                            new XAttribute(XmlConsts.STATUS, info.status),
                                                            new XAttribute(XmlConsts.ADDEDTIME, info.addedtimeTicks),
                                                            new XAttribute(XmlConsts.MODIFIEDTIME, info.modifiedtimeTicks));

                        xDoc.Element(XmlConsts.FILEINFOS).Add(element);
                        modified = true;
                    }
                    else if (mode == Operation.Edit)
                    {
                        var results = xDoc.Elements(XmlConsts.FILEINFOS).Elements(XmlConsts.FILEINFO).Where(c => info.filepath.Equals(c.Attribute(XmlConsts.PATH).Value));
                        if (results.Any())
                        {
                            modified = true;
                            foreach (var element in results)
                            {
                                element.Attribute(XmlConsts.STATUS).Value = info.status.ToString();
                                element.Attribute(XmlConsts.MODIFIEDTIME).Value = info.modifiedtimeTicks.ToString();
                            }
                        }
                    }
                    else if (mode == Operation.Delete)
                    {
                        var results = xDoc.Elements(XmlConsts.FILEINFOS).Elements(XmlConsts.FILEINFO).Where(c => info.filepath.Equals(c.Attribute(XmlConsts.PATH).Value));
                        if (results.Any())
                        {
                            modified = true;
                            foreach (var element in results)
                            {
                                element.Remove();
                            }
                        }
                    }

                    if (modified)
                    {
                        xDoc.Save(this._metaFile);
                    }

                    this._watch.Stop();
                    this._timeTaken += this._watch.ElapsedMilliseconds;
                    this._operationCount++;
                }
            }

            public void CustomDispose()
            {
                string function = "XmlMetaData:CustomDispose";
                try
                {
                    this._timer.Dispose();
                }
                catch (Exception ex)
                {
                    this.Logger.logException(function, ex);
                }
            }
        }
    }
}
