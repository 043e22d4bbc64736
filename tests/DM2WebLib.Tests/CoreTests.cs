/*
 * Tests the configuration reader dmConf, the module logger, the cache and several helpers through
 * their static calls. Each test first writes values into the test registry with
 * TestEnvironment.SetRegistry, or with Set for the web-search category, and then asserts what the
 * readers return. dmConf, LogUtil and CacheImpl keep process-wide state, so registry writes,
 * cached reads, log files and cache entries can outlive a test. The service-mode test is therefore
 * wrapped in StaticStateSnapshot, which puts dmConf's mutable static fields back afterwards. Keys
 * carry their own prefixes, such as sC1 or core-, which keeps them apart from other entries in the
 * shared registry and cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CVManaged;
using DM2WebLib.CustomGen;
using DM2WebLib.DM2Cache;
using DM2WebLib.Utils;
using Xunit;

namespace DM2WebLib.Tests
{
    /// <summary>Jobs C1-C20 of the configuration, logging and cache core.</summary>
    public class CoreTests
    {
        /// <summary>
        /// Writes under Constants.WEBSEARCH_CAT only; tests that need another category, such as
        /// Session, Base or Installed, call TestEnvironment.SetRegistry with it directly.
        /// </summary>
        private static void Set(string name, string value)
        {
            TestEnvironment.SetRegistry(Constants.WEBSEARCH_CAT, name, value);
        }

        [Fact]
        public void ReadSettings_FromInstanceRegistry_WithDefaultsForMissingValues()
        {
            // All values are written before any read, because some readers below cache what they
            // see first.
            Set("sC1Text", "hello");
            Set("nC1Number", "42");
            Set("bC1Flag", "True");
            Set(Constants.FEDERATION, "1");
            TestEnvironment.SetRegistry("Installed", "sC1Installed", "yes");

            Assert.Equal("hello", dmConf.GetAdditionalSetting("sC1Text", "none"));
            Assert.Equal("none", dmConf.GetAdditionalSetting("sC1Missing", "none"));
            Assert.Equal("hello", dmConf.GetGenericStringVal("sC1Text", "none"));
            Assert.Equal(42, dmConf.GetGenericIntVal("nC1Number", 7));
            // A value that does not parse falls back to the default for the int reader: "hello"
            // read as an int gives 7. The boolean reader behaves differently, returning false for
            // "hello" despite a default of true, and the default only for a missing key.
            Assert.Equal(7, dmConf.GetGenericIntVal("sC1Text", 7));
            Assert.Equal(42, dmConf.GetGenericIntValWithCache("nC1Number", 7));
            Assert.Equal(42L, dmConf.GetWebSearchServerRegistrySettingAsNumber("nC1Number", 7));
            Assert.True(dmConf.GetGenericBoolVal("bC1Flag", false));
            Assert.True(dmConf.GetGenericBoolValWithCache("bC1Flag", false));
            Assert.False(dmConf.GetWebSearchServerRegistrySettingAsBoolean("sC1Text", true));
            Assert.True(dmConf.GetWebSearchServerRegistrySettingAsBoolean("bC1Missing", true));
            // FEDERATION written as "1" is read as true.
            Assert.True(dmConf.isFederation());
            // Only ExportOnePassMerge is written, so SyncMultiNodeMerge still gives true.
            Set("ExportOnePassMerge", "false");
            Assert.False(ExportConstants.OnePassMerge);
            Assert.True(ExportConstants.SyncMultiNodeMerge);
            // readRegistry takes the instance and category explicitly, returns the raw string, and
            // returns null rather than a default for an absent value.
            Assert.Equal("yes", RegistryUtils.readRegistry(TestEnvironment.Instance, "Installed", "sC1Installed"));
            Assert.Null(RegistryUtils.readRegistry(TestEnvironment.Instance, "Installed", "sC1Nothing"));
        }

        [Fact]
        public void CachedSettings_KeepTheFirstValueRead()
        {
            Set("sC1Cached", "first");
            Assert.Equal("first", dmConf.GetAdditionalSetting("sC1Cached"));
            // The registry changes after the first read, and the cached reader is expected to
            // ignore the change.
            Set("sC1Cached", "second");
            Assert.Equal("first", dmConf.GetAdditionalSetting("sC1Cached"));
            // The uncached reader sees the new value.
            Assert.Equal("second", dmConf.GetGenericStringVal("sC1Cached", ""));
        }

        [Fact]
        public void FSiFind_TurnsOffFromTheRegistry()
        {
            Set(Constants.FS_IFIND_ENABLED_KEY, "false");
            Assert.False(dmConf.IsFSiFindEnabled());
        }

        [Fact]
        public void Instance_And_Client_ComeFromConfigAndRegistry()
        {
            // nCLIENTID under Session is what getClientId hands back through its ref argument; the
            // client name is written with an empty category.
            TestEnvironment.SetRegistry("Session", "nCLIENTID", "31");
            TestEnvironment.SetRegistry("Base", Constants.PLATFORM_TYPE_KEY, "4");
            TestEnvironment.SetRegistry("", Constants.CLIENT_NAME, "node07");

            Assert.Equal(TestEnvironment.Instance, dmConf.getFocus());
            Assert.Equal(TestEnvironment.Instance, dmConf.getInstanceName());
            Assert.Equal(TestEnvironment.Instance, CVFocusManaged.getFocus());
            Assert.Equal("cs01.example.test", dmConf.getCommServHostName());
            Assert.Equal("cs01", dmConf.getCommServClientName());
            Assert.Equal("node07", dmConf.getClientName());
            uint clientId = 0;
            CVClientIdManaged.getClientId(ref clientId);
            Assert.Equal(31u, clientId);
        }

        [Fact]
        public void ConnectionStrings_AreBuiltFromTheDecryptedRegistryCredential()
        {
            string userAndPassword = "uid=" + TestEnvironment.DbUser + ";pwd=" + TestEnvironment.DbPassword + ";";
            // Every string takes the form server=;database=;uid=;pwd=;. The CommServ server
            // carries its port after a comma (localhost,1), while SRM has its own user and
            // password.
            Assert.Equal("server=localhost,1;database=commserv;" + userAndPassword, dmConf.GetCommServDBConnectionString());
            Assert.Equal("server=localhost;database=SRM;uid=srmu;pwd=srmpw;", dmConf.GetSRMDBConnectionString());
            Assert.Equal("server=dm2host;database=" + Constants.DEFAULT_DB_NAME + ";" + userAndPassword, dmConf.GetDBConnectionString());
            // No cloud instance: the CommServ instance, port and credential are used.
            Assert.Equal("server=localhost,1;database=cvcloud;" + userAndPassword, dmConf.GetCloudDBConnectionString(null));
            Assert.Equal("server=lghost;database=CvLicGen;" + userAndPassword, dmConf.GetLGDBConnectionString(null));

            DBInfo info = dmConf.GetCommServDBConnectionInfo();
            Assert.Equal(("localhost", TestEnvironment.DbUser, TestEnvironment.DbPassword), (info.sServer, info.sUser, info.sCred));

            // The credential is the cipher of one joined text, and GetDBDecryptString returns the
            // user and password with a semicolon between them.
            string credential = dmConf.getEncryptedString("05admin" + "pa55");
            Assert.Equal("admin;pa55", new dmConf().GetDBDecryptString(credential));
            // The access info keeps the password still encrypted in sCred, which is why
            // GetDecryptedPassword is needed to read it.
            DBInfo access = dmConf.GetDecryptStringSqlAccessInfo(credential);
            Assert.Equal("admin", access.sUser);
            Assert.Equal("pa55", dmConf.GetDecryptedPassword(access.sCred));
            // Input that is not a cipher gives null instead of an exception.
            Assert.Null(new dmConf().GetDBDecryptString("not-a-cipher"));
        }

        [Fact]
        public void ServiceMode_ReturnsTheStringsItWasGiven()
        {
            // The snapshot is disposed before the last assert, which checks that reads come from
            // the registry again.
            using (new StaticStateSnapshot(typeof(dmConf)))
            {
                // In service mode, SetDBInfo's strings replace registry lookups. The SRM string is
                // the CommServ one with database srm, the CommServ host name becomes empty, and
                // GetDBDecryptString returns the CommServ string whatever its input.
                dmConf.SetDBInfo("server=h;database=commserv;uid=u;pwd=p;", "dm2", "cloud", "lg", "/stage", "web01", "Instance009");
                Assert.Equal("server=h;database=commserv;uid=u;pwd=p;", dmConf.GetCommServDBConnectionString());
                Assert.Equal("server=h;database=srm;uid=u;pwd=p;", dmConf.GetSRMDBConnectionString());
                Assert.Equal("dm2", dmConf.GetDBConnectionString());
                Assert.Equal("cloud", dmConf.GetCloudDBConnectionString(null));
                Assert.Equal("lg", dmConf.GetLGDBConnectionString(null));
                Assert.Equal("/stage", dmConf.getRestoreFolderPath());
                Assert.Equal("web01", dmConf.getWebServerHostName("any"));
                Assert.Equal(string.Empty, dmConf.getCommServHostName());
                Assert.Equal("server=h;database=commserv;uid=u;pwd=p;", new dmConf().GetDBDecryptString("x"));
            }
            Assert.Equal("cs01.example.test", dmConf.getCommServHostName());
        }

        [Fact]
        public void MongoUrl_IsEmptyWhenTheCommServDatabaseCannotBeReached()
        {
            // An unreachable CommServ database yields an empty string rather than an exception.
            Assert.Equal(string.Empty, dmConf.GetMongoConnectionString(5));
        }

        [Fact]
        public void Credentials_RoundTripThroughCipherAndBase64()
        {
            string cipher = dmConf.getEncryptedString("Pa$$word");
            // The chunk helpers further down join ciphers with '.', and this asserts that a cipher
            // never contains one.
            Assert.DoesNotContain(".", cipher);
            Assert.NotEqual("Pa$$word", cipher);
            Assert.Equal("Pa$$word", dmConf.GetDecryptedPassword(cipher));
            // size is passed by ref and set back to 1024 before the second call, since a call may
            // change it.
            int size = 1024;
            Assert.Equal("Pa$$word", dmConf.DecryptInputString(cipher, ref size));
            size = 1024;
            Assert.Equal("Pa$$word", dmConf.DecryptInputStringUTF16(cipher, ref size));
            // An empty cipher gives null, not an empty string.
            Assert.Null(dmConf.GetDecryptedPassword(""));

            string base64 = dmConf.EncodeBase64("Pa$$word");
            Assert.Equal("Pa$$word", dmConf.DecodeBase64(base64));
            // encodePass gives the same text as EncodeBase64, and decodePass reverses it.
            Assert.Equal(base64, dmConf.encodePass("Pa$$word"));
            Assert.Equal("Pa$$word", dmConf.decodePass(base64));

            // decodeBase64AndCVEncrypt turns Base64 text into a cipher, and
            // decodeCVPwdAndEncodeBase64 goes back, reproducing the same Base64.
            string cv = dmConf.decodeBase64AndCVEncrypt(base64);
            Assert.Equal("Pa$$word", dmConf.GetDecryptedPassword(cv));
            Assert.Equal(base64, dmConf.decodeCVPwdAndEncodeBase64(cv));
            // With the second argument true, input that is not a cipher comes back unchanged;
            // invalid Base64 in the other direction gives an empty string.
            Assert.Equal("bad-input", dmConf.decodeCVPwdAndEncodeBase64("bad-input", true));
            Assert.Equal(string.Empty, dmConf.decodeBase64AndCVEncrypt("%%%"));

            // Each piece ends with '.', so two passwords give "<base64 one>.<base64 two>.".
            // RemoveEmptyEntries drops the empty tail when splitting, and converting back must
            // reproduce the input exactly, trailing dot included.
            string chunks = dmConf.encodePass("one") + "." + dmConf.encodePass("two") + ".";
            string cvChunks = dmConf.decodeBase64AndCVEncryptChunks(chunks);
            Assert.Equal(new[] { "one", "two" }, cvChunks.Split('.', StringSplitOptions.RemoveEmptyEntries).Select(dmConf.GetDecryptedPassword));
            Assert.Equal(chunks, dmConf.decodeCVPwdAndEncodeBase64Chunks(cvChunks));
        }

        [Fact]
        public void SessionToken_RoundTrips()
        {
            StringBuilder token = new StringBuilder(1024);
            // Zero means success; the builder's capacity is passed as the buffer size the call may
            // fill.
            Assert.Equal(0, dmConf.QSDKConstructTokenWrapper_NOSTL("cs01", "cs01client", "alice", "session-42", token, token.Capacity));
            StringBuilder sessionId = new StringBuilder(256), csName = new StringBuilder(256);
            Assert.Equal(0, dmConf.QSDKGetSessionIdFromToken_NOSTL(token.ToString(), sessionId, sessionId.Capacity, csName));
            // Only the session id and the CommServ name are read back from the token; the client
            // name and user are not checked here.
            Assert.Equal(("session-42", "cs01"), (sessionId.ToString(), csName.ToString()));
            // A malformed token gives a non-zero status.
            Assert.NotEqual(0, dmConf.QSDKGetSessionIdFromToken_NOSTL("garbage", sessionId, sessionId.Capacity, csName));
        }

        [Fact]
        public void AppConfigValues_AreRead()
        {
            Set("sEndUserDevAlias", "/dev-enduser");
            Set(Constants.COMP_ALIAS, "/compliance");

            // These values come from the test application's config, not the registry.
            Assert.Equal(250, dmConf.getEDRMPageSize());
            Assert.True(dmConf.IsDNCStepSkipped());
            Assert.Equal("11.40", dmConf.getQinetixRelease());
            Assert.Equal(TestEnvironment.Instance, dmConf.GetInstanceNameFromConfig());
            // A developer alias key in the config names the registry value; without one the standard alias is read.
            Assert.Equal("/dev-enduser", dmConf.getEndUserSite());
            Assert.Equal("/compliance", dmConf.getComplianceSite());
        }

        [Fact]
        public void LocalServiceUrlsAndPaths_ComeFromTheRegistry()
        {
            TestEnvironment.SetRegistry("Session", "nDM2WEBSITEPORT", "81");
            TestEnvironment.SetRegistry("Base", Constants.KEY_GALAXY_HOME, "/opt/galaxy");
            Set(Constants.CONTENT_PREVIEW_PORT_KEY, "8181");
            TestEnvironment.SetRegistry(Constants.CONTENT_ANALYZER_CAT, Constants.CONTENT_PREVIEW_PORT_KEY, "8181");
            TestEnvironment.SetRegistry("Base", Constants.PLATFORM_TYPE_KEY, "4");
            TestEnvironment.SetRegistry("", Constants.CLIENT_NAME, "node07");
            // The job results directory is read from the Machines category of the client, so the
            // client name node07 written just above must match the path used here.
            TestEnvironment.SetRegistry("Machines\\node07", "dJOBRESULTSDIR", "/var/jobresults");

            // Port 81 from nDM2WEBSITEPORT appears in the WebServerCore URL, while the browse
            // location carries no port.
            Assert.Equal("http://localhost:81/WebServerCore", dmConf.GetWebServerCoreURL());
            Assert.Equal("http://localhost/cvbrowse", dmConf.getBrowseServiceLocation());
            Assert.Equal("/opt/galaxy", dmConf.getGalaxyHomeDir());
            Assert.Equal(System.IO.Path.Combine("/opt/galaxy", "Reports", "MetricsUpload", "Upload"), dmConf.GetMetricsUploadPath());
            Assert.Equal(TestEnvironment.RestoreFolder, dmConf.getRestoreFolderPath());
            Assert.Equal("/var/jobresults", dmConf.getJobResultsDirectory());
            // The preview port is written to both the web-search and content-analyzer categories
            // above, so this passes whichever of the two is read.
            Assert.Equal("http://localhost:8181/CvContentPreviewGenApp/rest/messagequeue/DoAnalysis",
                dmConf.GetContentPreviewServiceURL(ExtractorServiceCallMode.RestDoAnalysis));
        }

        [Fact]
        public void ProcessWideFlags_LiveInTheCache()
        {
            Assert.False(dmConf.IsEdiscoveryDatasourceUpgraded(11));
            dmConf.SetEdiscoveryDatasourceUpgraded(11, true);
            dmConf.SetInventoryHandlersUpdated(12, true);
            Assert.True(dmConf.IsEdiscoveryDatasourceUpgraded(11));
            // The flags are kept per id: 12 has only the inventory flag set, so its eDiscovery
            // flag stays false.
            Assert.False(dmConf.IsEdiscoveryDatasourceUpgraded(12));
            Assert.True(dmConf.InventoryUpdateHandlersDone(12));

            Assert.True(dmConf.AddMessageToEdgeClientList("m1"));
            Assert.True(dmConf.AddMessageToEdgeClientList("m2"));
            // The message list is process-wide and may already hold entries from other tests, so
            // only its last two entries are compared.
            Assert.Equal(new[] { "m1", "m2" }, dmConf.GetEdgeClientMessageList().Skip(dmConf.GetEdgeClientMessageList().Count - 2));

            // loads counts calls to the loader. Asking for task 77 with user 1 and then user 2
            // loads once, so the cached dictionary is found by task, not by user.
            int loads = 0;
            Func<int, int, Dictionary<string, string>> load = (user, task) => { loads++; return new Dictionary<string, string> { { "task", task.ToString() } }; };
            Assert.Equal("77", dmConf.GetPropertiesDictionary(1, 77, load)["task"]);
            Assert.Equal("77", dmConf.GetPropertiesDictionary(2, 77, load)["task"]);
            Assert.Equal(1, loads);
        }

        [Fact]
        public void ModuleLog_CarriesUserFunctionAndJob_AndFiltersByLevel()
        {
            // 4242 is passed at initialization and is expected in each logged line checked below.
            LogUtil.Initialize("CoreTestLog", null, false, 4242);
            EvDebugDM2Wrapper logger = LogUtil.getLogger("CoreTestLog");
            // The user name is set on the thread and cleared in finally, so later tests on the
            // same thread do not log alice.
            ThreadSpecific.UserName = "alice";
            try
            {
                logger.DebugLvl("CoreTests::Log", 3, "kept {0}", "line-A");
                // Level 11 is dropped while level 3 is kept.
                logger.DebugLvl("CoreTests::Log", 11, "dropped {0}", "line-B");
                logger.Error("CoreTests::Err", "error {0}", "line-C");
                logger.logException("CoreTests::Ex", new InvalidOperationException("boom-D"));
                // An object argument is written as XML; its Name field shows up as the <Name>
                // element.
                logger.DebugLvl("CoreTests::Xml", 5, (object)new XmlSample { Name = "sample-E" });
                // LogXMLObject and LogTimeTaken write to the default logger's file, not to
                // CoreTestLog, which is why that file is read separately.
                LogUtil.LogXMLObject("CoreTests::Obj", "object", new XmlSample { Name = "sample-F" });
                LogUtil.LogTimeTaken("CoreTests::Time", DateTime.Now.AddSeconds(-2), DateTime.Now, "timed-G");
            }
            finally
            {
                ThreadSpecific.CleanUpStaticThreadInfo();
            }
            string log = TestEnvironment.ReadLog("CoreTestLog");
            string line = log.Split('\n').Single(l => l.Contains("line-A"));
            Assert.Contains("4242", line);
            Assert.Contains("alice", line);
            Assert.Contains("CoreTests::Log", line);
            Assert.DoesNotContain("line-B", log);
            Assert.Contains("error line-C", log);
            Assert.Contains("boom-D", log);
            Assert.Contains("<Name>sample-E</Name>", log);
            string defaultLog = TestEnvironment.ReadLog(LogUtil.getLogger().Logger.GetLogFileName());
            Assert.Contains("object: <XmlSample", defaultLog);
            // The start time is two seconds back, so the total is expected in milliseconds as a 2
            // followed by three digits, for example [2003.
            Assert.Matches("timed-G. Total time taken:\\[2\\d{3}", defaultLog);
            Assert.True(logger.IsVerbose);
            Assert.False(logger.IsLOG_WCF_DIAGNOSTIC);
            Assert.Same(LogUtil.getLogger(), EvDebugHelper.getLogger());
        }

        /// <summary>
        /// Public with a public field, so the logged XML holds the &lt;Name&gt; element.
        /// </summary>
        public class XmlSample
        {
            public string Name;
        }

        [Fact]
        public void Cache_KeysAreGlobal_AndEachEntityHasItsExpiry()
        {
            // Keys are shared across entities: an entry added under LDAPInfo is found without an
            // entity and also under Registry.
            CacheImpl.Add("core-cache-key", "v1", CacheImpl.CacheEntity.LDAPInfo);
            Assert.Equal("v1", CacheImpl.Get("core-cache-key"));
            Assert.Equal("v1", CacheImpl.Get("core-cache-key", CacheImpl.CacheEntity.Registry));

            // The one-second expiry for IndexCache is written before the Add that uses it.
            TestEnvironment.SetRegistry("DM2WebSearchServer", "CacheExpirationTimeInSecFor_IndexCache", "1");
            CacheImpl.Add("core-expiring", "v2", CacheImpl.CacheEntity.IndexCache);
            CacheImpl.AddWithExpiry("core-absolute", "v3", CacheImpl.CacheEntity.Registry, 1);
            CacheImpl.AddToCustomEntity("core-custom", "v5", "CoreCustomEntity");
            Assert.Equal("v2", CacheImpl.Get("core-expiring"));
            // The sleep of 1.6 s outlasts both one-second expiries, while the custom-entity entry,
            // added with no expiry, remains.
            System.Threading.Thread.Sleep(1600);
            Assert.Null(CacheImpl.Get("core-expiring"));
            Assert.Null(CacheImpl.Get("core-absolute"));
            Assert.Equal("v5", CacheImpl.Get("core-custom"));
        }

        [Fact]
        public void Utilities_ClassifyAppTypesAndConvertText()
        {
            // App type 33 counts as file system, not email, and is described as FileSystem.
            Assert.True(Utilities.isFileSystemTypeIDA(33));
            Assert.False(Utilities.isEmailTypeIDA(33));
            Assert.True(Utilities.isEmailTypeIDA(Utilities.EmailAppTypesList[0]));
            Assert.Equal("FileSystem", Utilities.GetAppTypeDescription(33));
            Assert.Equal(CommonMsg.OperationType.RENAME_OBJECT, Utilities.GetOperationTypeEnum(CommonMsg.OptType.RENAME_OBJECT));
            // An unknown operation value such as 999 maps to NONE.
            Assert.Equal(CommonMsg.OperationType.NONE, Utilities.GetOperationTypeEnum(999));

            // A UTC leap-day time must survive the round trip through Unix time unchanged.
            DateTime when = new DateTime(2024, 2, 29, 12, 0, 0, DateTimeKind.Utc);
            Assert.Equal(when, Utilities.UnixTimeToDateTime((ulong)Utilities.DateTimeToUnixTime(when)));
            Assert.True(Utilities.isValidGUID(Guid.NewGuid().ToString()));
            Assert.False(Utilities.isValidGUID("not-a-guid"));

            // Tags are user/tag pairs separated by ';'. The second pair gives tag t2, and an empty
            // string gives null rather than an empty list.
            var tags = Utilities.parseTags("u1/t1;u2/t2");
            Assert.Equal(2, tags.Count);
            Assert.Equal("t2", ((DM2WebLib.Result_XML_Classes.Tag)tags[1]).TagID);
            Assert.Equal("t1", Utilities.getTagID("u1/t1"));
            Assert.Equal("u1", Utilities.getUserID("u1/t1"));
            Assert.Null(Utilities.parseTags(""));
        }

        [Fact]
        public void AppPoolQueueLength_Is1000OutsideIIS()
        {
            Assert.Equal(1000, CvWebSvcWrapper.GetCurrentRequestApplicationPoolQueueLength());
        }

        [Fact]
        public void NonSecureOperations_BypassOnlyListedNames()
        {
            // Matching is case-sensitive, so the lower-case form of a listed name is refused.
            Assert.True(NonSecureOperations.canByPassCheck("Login.GetLogonList"));
            Assert.True(NonSecureOperations.canByPassCheck("CI.GetDMSettings"));
            Assert.False(NonSecureOperations.canByPassCheck("login.getlogonlist"));
            Assert.False(NonSecureOperations.canByPassCheck("Search.DeleteAll"));
        }
    }

    /// <summary>Restores a class's static fields on Dispose (service mode is one-way in a process).</summary>
    public sealed class StaticStateSnapshot : IDisposable
    {
        /// <summary>
        /// Each entry is a static field with the value it held when the snapshot was taken.
        /// </summary>
        private readonly List<(FieldInfo, object)> saved = new List<(FieldInfo, object)>();

        public StaticStateSnapshot(Type type)
        {
            // Constants and readonly fields are skipped. Only references are kept, so a mutable
            // object held by a field is not copied: changes made inside such an object stay after
            // Dispose.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral && !field.IsInitOnly)
                    saved.Add((field, field.GetValue(null)));
        }

        public void Dispose()
        {
            // Every saved field gets its captured value back, undoing whatever the code under test
            // assigned since the snapshot.
            foreach (var (field, value) in saved)
                field.SetValue(null, value);
        }
    }
}
