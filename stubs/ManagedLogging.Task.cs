// Stand-in for ManagedLogging.task.BaseAsyncTaskQueue, the logging assembly's asynchronous task queue:
// items handed to EnqueueTask are passed one by one to the subclass's doTask on a worker thread;
// Dispose stops taking items, waits until every queued item has been handled, then calls customDispose.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ManagedLogging.task
{
    public abstract class BaseAsyncTaskQueue : IDisposable
    {
        private readonly BlockingCollection<object> tasks = new BlockingCollection<object>();
        private readonly Thread worker;
        private readonly object disposeLock = new object();
        private bool disposed;

        protected BaseAsyncTaskQueue(string name)
        {
            worker = new Thread(Run) { Name = name, IsBackground = true };
            worker.Start();
        }

        protected abstract void doTask(object task);

        protected virtual void customDispose()
        {
        }

        public void EnqueueTask(object task)
        {
            tasks.Add(task);
        }

        private void Run()
        {
            foreach (object task in tasks.GetConsumingEnumerable())
            {
                try
                {
                    doTask(task);
                }
                catch (Exception)
                {
                    // A failing item does not stop the queue.
                }
            }
        }

        public void Dispose()
        {
            lock (disposeLock)
            {
                if (disposed)
                    return;
                disposed = true;
            }
            tasks.CompleteAdding();
            worker.Join();
            customDispose();
            tasks.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
