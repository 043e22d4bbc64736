/*
 * Declares the P/Invoke surface of the native object store that CVNFSFileStream uses. It has two
 * sequential-layout structs for the init and open-store settings, and entry points to init, open
 * and close a store, open, read and close a file, and destroy the container. The calls form a
 * handle chain: init yields the container, openObjectStore yields a store index within it, and
 * open yields a file handle within that store.
 */
using System;
using System.Runtime.InteropServices;

namespace DM2WebLib.NFSObjectStore
{
    internal class NFSNativeMethods
    {
        /// <summary>
        /// Sequential layout keeps the fields in declared order, so their order and types must
        /// match the native struct exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct ObjectStoreCIntf_Watermarks
        {
            int high;
            int low;
            int alarm;

            internal ObjectStoreCIntf_Watermarks(int High, int Low, int Alarm)
            {
                high = High;
                low = Low;
                alarm = Alarm;
            }
        }

        /// <summary>
        /// No CharSet is given, so share_name is marshalled as a string pointer under the default
        /// ANSI setting. Reordering or retyping these fields breaks the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct ObjectStoreCIntf_Config
        {
            string share_name;
            uint subclient_id;
            Int64 snapshotTime;
            int guidCacheBytes;
            int versionCacheBytes;

            internal ObjectStoreCIntf_Config(string ShareName, uint AppId, Int64 SnapshotTime, int GuidCacheBytes, int VersionCacheBytes)
            {
                share_name = ShareName;
                subclient_id = AppId;
                snapshotTime = SnapshotTime;
                guidCacheBytes = GuidCacheBytes;
                versionCacheBytes = VersionCacheBytes;
            }
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error read the native error after each of these
        /// calls. The structs are passed by value.
        /// </summary>
        [DllImport("CVObjectStore.dll", SetLastError = true)]
        internal static extern IntPtr ObjectStoreCIntf_init(string cacheDir, ObjectStoreCIntf_Watermarks waterMarks, UInt64 maxDiskCacheLRU);

        [DllImport("CVObjectStore.dll", SetLastError = true)]
        internal static extern int ObjectStoreCIntf_openObjectStore(IntPtr container, out int storeIndex, ObjectStoreCIntf_Config config);
        
        [DllImport("CVObjectStore.dll", SetLastError = true)]
        internal static extern int ObjectStoreCIntf_closeObjectStore(IntPtr container, int storeIndex);

        /// <summary>
        /// fileHandle is passed by ref so the native side can fill it. CVNFSFileStream treats a
        /// handle that is still zero afterwards as a failed open.
        /// </summary>
        [DllImport("CVObjectStore.dll", SetLastError = true)]
        internal static extern int ObjectStoreCIntf_open(IntPtr container, int storeIndex, ref IntPtr fileHandle, string guid);

        /// <summary>
        /// len is in and out: the caller passes the buffer size and gets back the number of bytes
        /// read. data is the first byte to fill, so a read can land at an offset in the buffer.
        /// </summary>
        [DllImport("CVObjectStore.dll", SetLastError = true)]
        internal static extern int ObjectStoreCIntf_read(IntPtr container, int storeIndex, IntPtr fileHandle, ref byte data, UInt64 offset, ref UInt64 len);

        [DllImport("CVObjectStore.dll", SetLastError = true)]
        internal static extern int ObjectStoreCIntf_close(IntPtr container, int storeIndex, IntPtr fileHandle);

        [DllImport("CVObjectStore.dll", SetLastError = true)]
        internal static extern void ObjectStoreCIntf_destroy(IntPtr container);
    }
}
