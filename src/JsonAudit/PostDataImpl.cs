/*
 * Turns audit records into JSON text and queues them on a JsonPushTaskQueue set up with a
 * per-module data directory and a Solr URL. Initialize must run before either Add overload, or Add
 * throws InvalidOperationException. Finish, Dispose and the finalizer all go through
 * Dispose(bool), where a lock and a flag let only the first call dispose the queue.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace DM2WebLib.JsonAudit
{
    public class PostDataImpl : IDisposable
    {

        JsonPushTaskQueue taskQueue;

        public void Initialize(string moduleName,string solrUrl,string datadir)
        {
            // Only moduleName is checked; solrUrl and datadir may be null or empty.
            if (string.IsNullOrWhiteSpace(moduleName))
            {
                throw new ArgumentNullException("Invalid arguments provided");
            }

            // Create Directory Path & name
            string dirPath = Path.Combine(string.IsNullOrEmpty(datadir)?dmConf.getRestoreFolderPath():datadir, "AuditInfo", moduleName);

            // Initialize Queue
            taskQueue = new JsonPushTaskQueue();
            taskQueue.DataDirectory = dirPath;
            taskQueue.SolrUrl = solrUrl;
            taskQueue.ModuleName = moduleName;
            taskQueue.RetainProcessedFile = false;
            taskQueue.Initialize();
        }

        public void Add(Dictionary<string,object> values)
        {
            // Initialization Check
            if (taskQueue == null)
                throw new InvalidOperationException("Initialization not performed.");

            // Add To Queue
            // Convert To Json Data
            taskQueue.EnqueueTask(new BasicPushData { InputInfo = values }.GetJsonData().ToString());
        }

        public void Add(IPushData data)
        {
            // Initialization Check
            if (taskQueue == null)
                throw new InvalidOperationException("Initialization not performed.");

            // Add To Queue
            // Convert To Json Data
            taskQueue.EnqueueTask(data.GetJsonData().ToString());
        }

        public void Finish()
        {
            Dispose();
        }

        ~PostDataImpl()
        {
            Dispose(false);
        }

        private object _object = new object();
        /// <summary>
        /// Any exception is swallowed, including the one thrown when Initialize never ran and
        /// taskQueue is null; in that case _isDisposed stays false.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            try
            {
                lock (_object)
                {
                    if (!_isDisposed)
                    {
                        if (!_isDisposed)
                        {
                            taskQueue.Dispose();
                        }
                        _isDisposed = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private bool _isDisposed = false;

        public void Dispose()
        {
            // Finalization is suppressed because the queue has already been released.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

    }

    public class BasicPushData : IPushData
    {
        public Dictionary<string,object> InputInfo { get; set; }

        public JObject GetJsonData()
        {
            // Each dictionary key becomes a JSON property name.
            return JObject.FromObject(InputInfo);
        }

    }
}
