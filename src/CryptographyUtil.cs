/*
 * Hashes a string's UTF-8 bytes with SHA-256 and returns the digest as uppercase hex: 64
 * characters for the 32-byte result. If anything throws, it logs the failure with the input and
 * returns null instead of rethrowing.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using DM2WebLib.Utils;

namespace DM2WebLib
{
    /// <summary>
    /// Class containing cryptography utilities
    /// </summary>
    public class CryptographyUtil
    {
        /// <summary>
        /// function to calculate sha256 hash of input string
        /// </summary>
        /// <param name="inputStr"></param>
        /// <param name="sha"></param>
        /// <returns></returns>
        public static string GetSha256Hash(string inputStr, SHA256 sha = null)
        {
            const string logTag = "CryptographyUtil:GetShaHash";
            string hexHash = null;
            try
            {
                byte[] bytes = null;
                // A caller's instance is used as given and not disposed here; otherwise a fresh
                // one is created and disposed on each call.
                if (sha != null)
                {
                    bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(inputStr));
                }
                else
                {
                    using (SHA256 mySHA256 = SHA256.Create())
                    {
                        bytes = mySHA256.ComputeHash(Encoding.UTF8.GetBytes(inputStr));
                    }
                }

                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // X2 pads each byte to two digits, so 0x0A becomes "0A" rather than "A".
                    builder.Append(bytes[i].ToString("X2")); //Capital X as sha was generating lower case hash.
                }
                hexHash = builder.ToString();

            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl(logTag, 1, "Exception while processing input [{0}] with message [{1}]", inputStr, ex.Message);
                LogUtil.getLogger().logException(logTag, ex);
            }
            // A null input also ends here, because GetBytes throws on null, the catch logs it and
            // null is returned.
            return hexHash;
        }
    }
}
