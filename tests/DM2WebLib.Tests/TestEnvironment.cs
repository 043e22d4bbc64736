/*
 * Creates a per-process temp folder and points the library's registry and log environment
 * variables at it before any test runs. It then writes the section files, one Name=Value line per
 * entry, that the library reads as its instance registry. Because the setup is a module
 * initializer, it runs before any test class is used. Tests later call SetRegistry to add or
 * override values. ReadLog returns a named log's text, and Encrypt puts clear credentials into the
 * stored form by calling the SDK's password encryption.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Xunit;

// The library keeps process-wide state (registry cache, service mode, loggers): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DM2WebLib.Tests
{
    /// <summary>
    /// Points the registry and log stand-ins at a temp folder before any test touches the library,
    /// and writes the instance registry that the tests read.
    /// </summary>
    public static class TestEnvironment
    {
        public const string Instance = "Instance007";
        public const string DbUser = "sqladmin";
        public const string DbPassword = "s3cret;pw";
        public static string Root { get; private set; }
        public static string RegistryRoot => Path.Combine(Root, "registry");
        public static string LogDir => Path.Combine(Root, "logs");
        public static string RestoreFolder => Path.Combine(Root, "restore");

        [ModuleInitializer]
        internal static void Initialize()
        {
            // The process id in the folder name stops test processes that run at the same time
            // from sharing or deleting each other's files.
            Root = Path.Combine(Path.GetTempPath(), "dm2weblib-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("DM2_REGISTRY_ROOT", RegistryRoot);
            Environment.SetEnvironmentVariable("DM2_LOG_DIR", LogDir);
            Environment.SetEnvironmentVariable("DM2_LOG_LEVEL", "10");
            Environment.SetEnvironmentVariable("DM2_INSTANCE_FOCUS", Instance);
            // Cleanup at process exit swallows IOException, so a locked file leaves the folder
            // behind instead of failing the run.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(Root, true); } catch (IOException) { } };

            SetRegistry(Constants.WEBSEARCH_CAT, Constants.CACHE_DATA_FILES_PATH_REG_KEY, RestoreFolder);
            SetRegistry("CommServe", "sCSHOSTNAME", "cs01.example.test");
            SetRegistry("CommServe", "sCSCLIENTNAME", "cs01");
            SetRegistry("Database", "sINSTANCE", "localhost");
            SetRegistry("Database", "nPort", "1");
            SetRegistry("Database", "nSQLAuthType", "0");
            // The credential is a two-digit user-name length, then the name, then the password, so
            // a reader can split the name from the password; an eight-character user gives a
            // prefix of "08".
            string credential = Encrypt(DbUser.Length.ToString("00") + DbUser + DbPassword);
            SetRegistry("Database", "pEXECACCESS", credential);
            SetRegistry("Database", "pACCESS", Encrypt("04srmu" + "srmpw"));
            SetRegistry("Database", "sDM2INSTANCE", "dm2host");
            SetRegistry("Database", "pDM2ACCESS", credential);
            SetRegistry("Database", "pLGACCESS", credential);
            SetRegistry("Database", "sLGINSTANCE", "lghost");
        }

        /// <summary>Adds or replaces Name=Value in a section file of the test instance.</summary>
        public static void SetRegistry(string section, string name, string value, string instance = Instance)
        {
            // An empty section maps to a ".instance" file, and backslashes in a section become
            // nested folders, so "A\B" is written to A/B under the instance folder.
            string file = Path.Combine(RegistryRoot, instance, section == "" ? ".instance" : section.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            StringBuilder text = new StringBuilder();
            // Existing lines are kept except those whose name matches case-insensitively, so
            // writing a name again replaces its old value and moves the new line to the end.
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                    if (!line.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
                        text.AppendLine(line);
            text.Append(name).Append('=').AppendLine(value);
            File.WriteAllText(file, text.ToString());
        }

        public static string ReadLog(string applicationName)
        {
            string file = Path.Combine(LogDir, applicationName + ".log");
            // A log that was never written reads as an empty string, so a test can check for text
            // without first checking that the file exists.
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        private static string Encrypt(string clear)
        {
            StringBuilder cipher = new StringBuilder(1024);
            int size = cipher.Capacity;
            // size starts at the builder's capacity of 1024 and is passed by reference with the
            // buffer.
            AppMgrCppSharp.QSDKApiCppSharp.QEncryptPasswordAnsi(clear, cipher, ref size);
            return cipher.ToString();
        }
    }
}
