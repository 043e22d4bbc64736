using System;
using System.Buffers.Binary;
using System.Text;

namespace DM2WebLib.UnManagedWrappers
{
    /// <summary>
    /// Data conversions for directory values, done in managed code so they run on every platform.
    /// </summary>
    public class UMDataConversionWrapper
    {
        /// <summary>
        /// Formats a binary SID (revision, sub-authority count, 48-bit big-endian identifier
        /// authority, then 32-bit little-endian sub-authorities) as "S-1-5-21-...". An authority
        /// of 2^32 or more is written in hex, as Windows writes it. Throws ApplicationException
        /// when the bytes are not a SID.
        /// </summary>
        public void ManagedConvertSIDToStringSID(byte[] sid, ref string stringSid)
        {
            if (sid == null || sid.Length < 8 || sid.Length != 8 + 4 * sid[1])
            {
                throw new ApplicationException("The value is not a binary SID");
            }
            ulong authority = 0;
            for (int i = 2; i < 8; i++)
            {
                authority = (authority << 8) | sid[i];
            }
            StringBuilder text = new StringBuilder();
            text.Append("S-").Append(sid[0]).Append('-');
            text.Append(authority >> 32 == 0 ? authority.ToString() : string.Format("0x{0:X12}", authority));
            for (int i = 0; i < sid[1]; i++)
            {
                text.Append('-').Append(BinaryPrimitives.ReadUInt32LittleEndian(sid.AsSpan(8 + 4 * i)));
            }
            stringSid = text.ToString();
        }
    }
}
