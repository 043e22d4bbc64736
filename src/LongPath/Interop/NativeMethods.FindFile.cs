/*
 * Wraps a find handle so that releasing it closes it through NativeMethods.FindClose.
 */
using Microsoft.Win32.SafeHandles;

namespace LongPath.Interop {
    sealed class SafeFindHandle : SafeHandleZeroOrMinusOneIsInvalid {
        internal SafeFindHandle()
            : base(true) {
        }

        override protected bool ReleaseHandle()
        {
            // Not reached for handles of zero or -1, which count as invalid.
            return NativeMethods.FindClose(handle);
        }
    }
}
