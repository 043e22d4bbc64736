using System;
using System.IO;

namespace CvDotNetCoreStub
{
    /// <summary>
    /// Registry access over the instance registry's files: the root folder comes from
    /// DM2_REGISTRY_ROOT; "Galaxy\instance\section" is the file root/instance/section and any
    /// other key "a\b" is root/a/b. Each file holds Name=Value lines.
    /// </summary>
    public static class CvRegistry
    {
        public static CvRegistryKey OpenKey(string key)
        {
            string root = Environment.GetEnvironmentVariable("DM2_REGISTRY_ROOT");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Path.GetTempPath(), "DM2Registry");
            string[] parts = key.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            int skip = parts.Length > 1 && parts[0].Equals("Galaxy", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
            return new CvRegistryKey(Path.Combine(root, Path.Combine(parts[skip..])));
        }
    }

    public class CvRegistryKey : IDisposable
    {
        private readonly string path;

        public CvRegistryKey(string path)
        {
            this.path = path;
        }

        /// <summary>The value of name, or null when the key or the name is missing.</summary>
        public string GetValue(string name)
        {
            if (!File.Exists(path))
                return null;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), name, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(eq + 1);
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
