// Stand-in for the AppMgrCppSharp native bridge (QSDKApiCppSharp, CVFocusCppSharp, CVClientCppSharp):
// a file-backed instance registry, a reversible password cipher of its own, and session tokens.
// Registry layout: <root>/<instance>/<section> is a text file of Name=Value lines; a section with
// '\' in its name is a sub-folder path, and the instance's own values (empty section) are in
// <root>/<instance>/.instance. The root comes from the environment variable DM2_REGISTRY_ROOT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AppMgrCppSharp
{
    public static class QSDKApiCppSharp
    {
        /// <summary>Returned when the value, section or instance does not exist (0x303).</summary>
        public const uint VALUE_NOT_FOUND = 771;
        public const uint BUFFER_TOO_SMALL = 122;
        public const uint INVALID_DATA = 13;
        private const string TOKEN_PREFIX = "QSDK";
        private static readonly byte[] cipherKey = Encoding.ASCII.GetBytes("DM2WebLibStandInKey");

        public static string RegistryRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("DM2_REGISTRY_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "DM2Registry") : root;
            }
        }

        /// <summary>Reads Name=Value from the section file; null when the file or name is missing.</summary>
        public static string ReadValue(string instance, string section, string key)
        {
            string file = Path.Combine(RegistryRoot, instance ?? string.Empty,
                string.IsNullOrEmpty(section) ? ".instance" : section.Replace('\\', Path.DirectorySeparatorChar));
            if (string.IsNullOrEmpty(key) || !File.Exists(file))
                return null;
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(eq + 1);
            }
            return null;
        }

        public static uint GetStringFromGalaxyRegistryAnsi(string instance, string section, string key, StringBuilder value, ref int size)
        {
            string found = ReadValue(instance, section, key);
            if (found == null)
                return VALUE_NOT_FOUND;
            return Fill(found, value, ref size);
        }

        public static uint GetNumberFromGalaxyRegistry(string instance, string section, string key, ref long value)
        {
            string found = ReadValue(instance, section, key);
            if (found == null)
                return VALUE_NOT_FOUND;
            long number;
            if (!long.TryParse(found.Trim(), out number))
                return INVALID_DATA;
            value = number;
            return 0;
        }

        public static uint QEncryptPasswordAnsi(string clear, StringBuilder encrypted, ref int size)
        {
            byte[] data = Encoding.UTF8.GetBytes(clear ?? string.Empty);
            StringBuilder hex = new StringBuilder(data.Length * 2 + 1);
            hex.Append('2');
            for (int i = 0; i < data.Length; i++)
                hex.Append(((byte)(data[i] ^ cipherKey[i % cipherKey.Length] ^ (i * 7))).ToString("x2"));
            return Fill(hex.ToString(), encrypted, ref size);
        }

        public static uint QDecryptPasswordAnsi(string encrypted, StringBuilder decrypted, ref int size)
        {
            string clear = Decrypt(encrypted);
            if (clear == null)
                return INVALID_DATA;
            return Fill(clear, decrypted, ref size);
        }

        public static uint QDecryptPasswordUTF16(string encrypted, StringBuilder decrypted, ref int size)
        {
            return QDecryptPasswordAnsi(encrypted, decrypted, ref size);
        }

        /// <summary>Builds "QSDK" + the cipher of "csName|csClientName|userName|guid".</summary>
        public static uint QSDKConstructTokenWrapper_NOSTL(string csName, string csClientName, string userName, string guid, StringBuilder tokenVal, int tokenValSize)
        {
            StringBuilder cipher = new StringBuilder();
            int size = int.MaxValue;
            QEncryptPasswordAnsi(string.Join("|", csName, csClientName, userName, guid), cipher, ref size);
            return Fill(TOKEN_PREFIX + cipher, tokenVal, ref tokenValSize);
        }

        public static uint QSDKGetSessionIdFromToken_NOSTL(string token, StringBuilder sessionId, int sessionIdSize, StringBuilder csName)
        {
            if (token == null || !token.StartsWith(TOKEN_PREFIX, StringComparison.Ordinal))
                return INVALID_DATA;
            string clear = Decrypt(token.Substring(TOKEN_PREFIX.Length));
            string[] parts = clear == null ? null : clear.Split('|');
            if (parts == null || parts.Length != 4)
                return INVALID_DATA;
            uint ret = Fill(parts[3], sessionId, ref sessionIdSize);
            if (ret == 0 && csName != null)
                csName.Clear().Append(parts[0]);
            return ret;
        }

        private static string Decrypt(string encrypted)
        {
            if (string.IsNullOrEmpty(encrypted) || encrypted[0] != '2' || encrypted.Length % 2 == 0)
                return null;
            byte[] data = new byte[(encrypted.Length - 1) / 2];
            for (int i = 0; i < data.Length; i++)
            {
                byte b;
                if (!byte.TryParse(encrypted.Substring(1 + i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out b))
                    return null;
                data[i] = (byte)(b ^ cipherKey[i % cipherKey.Length] ^ (i * 7));
            }
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>Copies text into the caller's buffer; size is the capacity in, the length out.</summary>
        private static uint Fill(string text, StringBuilder buffer, ref int size)
        {
            if (text.Length >= size)
            {
                size = text.Length + 1;
                return BUFFER_TOO_SMALL;
            }
            buffer.Clear().Append(text);
            size = text.Length;
            return 0;
        }
    }

    public static class CVFocusCppSharp
    {
        /// <summary>The instance this process works for: DM2_INSTANCE_FOCUS, else "Instance001".</summary>
        public static string getInstanceFocus()
        {
            string focus = Environment.GetEnvironmentVariable("DM2_INSTANCE_FOCUS");
            return string.IsNullOrEmpty(focus) ? "Instance001" : focus;
        }
    }

    public class CVClientCppSharp
    {
        private readonly uint seed;

        public CVClientCppSharp(uint clientId)
        {
            seed = clientId;
        }

        /// <summary>The client id stored as nCLIENTID in the focus instance's Session section, else the seed.</summary>
        public void getClientId(ref uint clientId)
        {
            uint stored;
            string value = QSDKApiCppSharp.ReadValue(CVFocusCppSharp.getInstanceFocus(), "Session", "nCLIENTID");
            clientId = value != null && uint.TryParse(value.Trim(), out stored) ? stored : seed;
        }

        /// <summary>Plain stand-in: there is no client service here to ask for a playback.</summary>
        public static void SendReqToTriggerPlayback(uint subclientId, uint appType, string backupsetGuid, string subclientGuid, string indexServerMangledCN)
        {
        }
    }
}
