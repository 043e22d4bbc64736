/*
 * P/Invoke bindings to a native shared library loaded from a relative path.
 * createManagedCvFwClient returns an opaque handle. That handle is passed as the first argument to
 * ManagedSetupTPPM and ManagedIsFirewalled, and is released with deleteManagedCvFwClient.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ZalbeTec
{
    static class ManagedCvFwClientLinux
    {
        private const string unixLibPath = "../Base64/libcvDM2MRetrieveIndexingMetaData.so";

        [DllImport(unixLibPath)]
        public static extern IntPtr createManagedCvFwClient(string instanceName);

        /// <summary>
        /// The native side writes error text into errMessage, and sizeOfErrorBuffer gives that
        /// buffer's size. dynamicPort is passed by reference so a value can be written back to the
        /// caller.
        /// </summary>
        [DllImport(unixLibPath)]
        public static extern int ManagedSetupTPPM(IntPtr oManagedCvFwClient,
                                                  String proxyClient,
                                                  UInt32 port,
                                                  String server,
                                                  StringBuilder errMessage,
                                                  ref UInt32 dynamicPort,
                                                  UInt32 sizeOfErrorBuffer);

        [DllImport(unixLibPath)]
        public static extern int ManagedIsFirewalled(IntPtr mPtr,
                                                     string clientName,
                                                     string hostName,
                                                     StringBuilder errMsg,
                                                     uint sizeOfErrorBuffer);

        [DllImport(unixLibPath)]
        public static extern void deleteManagedCvFwClient(IntPtr objPtr);
    }
}
