using System;
using System.Threading;

namespace DM2WebLib.Utils
{
    /// <summary>
    /// Holds a named system mutex, shared by every process that uses the same name, from
    /// construction until Dispose. A mutex left by a process that died is taken over.
    /// </summary>
    public class MutexLock : IDisposable
    {
        private Mutex mutex;

        public MutexLock(string mutexName)
        {
            mutex = new Mutex(false, mutexName);
            try
            {
                mutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
                // The previous owner ended without releasing it; this thread owns it now.
            }
        }

        public void Dispose()
        {
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Dispose();
                mutex = null;
            }
        }
    }
}
