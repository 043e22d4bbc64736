using System;
using System.Threading;

namespace DM2WebLib.Utils
{
    /// <summary>
    /// Takes a read or write lock on a ReaderWriterLockSlim and releases whatever it took on Dispose.
    /// </summary>
    public class ReadWriterLockMgr : IDisposable
    {
        private readonly ReaderWriterLockSlim lockObj;
        private bool readHeld;
        private bool writeHeld;

        public ReadWriterLockMgr(ReaderWriterLockSlim lockObj)
        {
            this.lockObj = lockObj;
        }

        public void ReadLock()
        {
            // The flag is set only after Enter returns, so if Enter throws, Dispose does not
            // release a lock that was never taken.
            lockObj.EnterReadLock();
            readHeld = true;
        }

        public void WriteLock()
        {
            lockObj.EnterWriteLock();
            writeHeld = true;
        }

        /// <summary>
        /// Must run on the thread that took the lock, because ReaderWriterLockSlim is thread-bound.
        /// Each flag is cleared before its Exit, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (writeHeld)
            {
                writeHeld = false;
                lockObj.ExitWriteLock();
            }
            if (readHeld)
            {
                readHeld = false;
                lockObj.ExitReadLock();
            }
        }
    }
}
