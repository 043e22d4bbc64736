/*
 * Wraps a native client object exported by a DLL and picks the Windows P/Invoke entry points or
 * ManagedCvFwClientLinux by ReflectionUtil.IsWindows() on every call. The constructor creates the
 * native handle, both query methods pass it along with a 1024-character StringBuilder for the
 * native error text, and Dispose or the finalizer deletes it once. Query calls must come after
 * construction and before disposal.
 */
using DM2WebLib.Utils;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ZalbeTec
{
    public class ManagedCvFwClient : IDisposable
    {
        /// <summary>
        /// Native handle returned by the create call and shared by every later call; it stays Zero
        /// only until the constructor assigns it.
        /// </summary>
        IntPtr m_ManagedCvFwClient = System.IntPtr.Zero;

        private const string libPath = "DM2MRetriveIndexingMetaData.dll";

        [DllImport(libPath)]
        public static extern IntPtr createManagedCvFwClient(string instanceName);

        /// <summary>
        /// dynamicPort is passed by ref, so the native side can write a port back to the caller.
        /// </summary>
        [DllImport(libPath)]
        public static extern int ManagedSetupTPPM(IntPtr oManagedCvFwClient, string proxyClient, uint port, string server, System.Text.StringBuilder errMessage, ref uint dynamicPort, uint sizeOfErrorBuffer);


        [DllImport(libPath)]
        public static extern int ManagedIsFirewalled(IntPtr mPtr, string clientName, string hostName, System.Text.StringBuilder errMsg, uint sizeOfErrorBuffer);

        [DllImport(libPath)]
        public static extern void deleteManagedCvFwClient(IntPtr objPtr);

        public ManagedCvFwClient(string instanceName)
        {
            if (ReflectionUtil.IsWindows())
            {
                m_ManagedCvFwClient = createManagedCvFwClient(instanceName);
            }
            else
            {
                m_ManagedCvFwClient = ManagedCvFwClientLinux.createManagedCvFwClient(instanceName);
            }
        }

        public int ManagedSetupTPPM(string proxyClient, uint port, string server, ref string errMessage, ref uint dynamicPort)
        {
            // The StringBuilder capacity and the size argument both come from this one value, so
            // they cannot disagree.
            uint sizeOfBuffer = 1024;
            System.Text.StringBuilder errMsg = new System.Text.StringBuilder((int)sizeOfBuffer);
            int ret = 0;

            if (ReflectionUtil.IsWindows())
            {
                ret = ManagedSetupTPPM(m_ManagedCvFwClient, proxyClient, port, server, errMsg, ref dynamicPort, sizeOfBuffer);
            }
            else
            {
                ret = ManagedCvFwClientLinux.ManagedSetupTPPM(m_ManagedCvFwClient, proxyClient, port, server, errMsg, ref dynamicPort, sizeOfBuffer);
            }

            // errMessage is overwritten whatever ret is, so on success it holds whatever text the
            // buffer has, possibly empty.
            errMessage = errMsg.ToString();
            return ret;
        }

        public int ManagedIsFirewalled(string clientName, string hostName, ref string errMessage)
        {
            // Here 1024 appears twice as a literal; changing one without the other makes the
            // capacity and the size argument disagree.
            System.Text.StringBuilder errMsg = new System.Text.StringBuilder(1024);
            int ret = 0;
            if (ReflectionUtil.IsWindows())
            {
                ret = ManagedIsFirewalled(m_ManagedCvFwClient, clientName, hostName, errMsg, 1024);
            }
            else
            {
                ret = ManagedCvFwClientLinux.ManagedIsFirewalled(m_ManagedCvFwClient, clientName, hostName, errMsg, 1024);
            }

            errMessage = errMsg.ToString();
            return ret;
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose, or a finalizer run after Dispose, delete nothing;
            // disposing is not checked, so both paths free the handle.
            if (!disposedValue)
            {
                if (ReflectionUtil.IsWindows())
                {
                    deleteManagedCvFwClient(m_ManagedCvFwClient);
                }
                else
                {
                    ManagedCvFwClientLinux.deleteManagedCvFwClient(m_ManagedCvFwClient);
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Frees the native handle if Dispose was never called.
        /// </summary>
        ~ManagedCvFwClient()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Keeps the finalizer from running once the handle has been freed explicitly.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
