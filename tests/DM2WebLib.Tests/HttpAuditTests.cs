/*
 * Runs the HTTP helpers, client routing, analytics client-name lookup, multipart posts, audit
 * logger, self-logging exception, JSON audit push queue and LDAP tunnel helper against a
 * LoopbackHttpServer made per test. Each test checks what the server received and what the code
 * logged. Log checks read module logs through TestEnvironment and match text fragments. Tests that
 * change static state, the firewall flag or the client-name delegate, put it back in finally
 * blocks. Push tests write into a fresh folder and read the metadata XML the queue keeps beside
 * its files.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using DM2WebLib.JsonAudit;
using DM2WebLib.RestUtil;
using DM2WebLib.Security.utils;
using DM2WebLib.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DM2WebLib.Tests
{
    /// <summary>
    /// Jobs U10-U13 (HTTP, client routing, analytics name, multipart posts), C12 (audit log),
    /// C13 (JSON audit push), C15 (self-logging exception) and A12 (firewall tunnel), against the
    /// tests' own loopback HTTP server.
    /// </summary>
    public class HttpAuditTests
    {
        private static string DebugLog()
        {
            // Reads the log of the module the logger from LogUtil.getLogger belongs to, where the
            // helpers under test write their messages.
            return TestEnvironment.ReadLog(LogUtil.getLogger().ModuleName);
        }

        private static string NewFolder()
        {
            // A whole Guid per folder keeps one test's audit files and metadata apart from
            // another's, even for the same module name.
            string dir = Path.Combine(TestEnvironment.Root, "http-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // ---- U10 HTTP ----

        [Fact]
        public void HttpRequests_ReachTheServer_WithTheirMethodsBodiesAndStatusCodes()
        {
            // Fixed answers for /missing and /created. Any other path echoes method, path, query
            // and body, so each helper's request can be read back from its response string.
            using (LoopbackHttpServer server = new LoopbackHttpServer(r =>
                r.Path == "/missing" ? (404, "no such item")
                : r.Path == "/created" ? (201, "")
                : (200, r.Method + " " + r.Path + r.Query + " " + r.BodyText)))
            {
                HttpUtil.HttpResp get = HttpUtil.HttpGet(new HttpUtil.HttpReq
                {
                    inputUrl = server.Url + "/items",
                    urlParams = new NameValueCollection { { "q", "a b" }, { "n", "1" } },
                    headerParams = new NameValueCollection { { "X-Trace", "t7" } }
                });
                Assert.Equal(HttpStatusCode.OK, get.statusCode);
                // The space in "a b" goes into the URL as %20. The trailing space is the empty
                // body printed after the path.
                Assert.Equal("GET /items?q=a%20b&n=1 ", get.responseString);
                Assert.Equal("t7", server.At("/items")[0].Headers["X-Trace"]);

                HttpUtil.HttpResp post = HttpUtil.HttpPostString(new HttpUtil.HttpReq { inputUrl = server.Url + "/post", bodyData = "{\"a\":1}", contentType = HttpUtil.ContentType.APPLICATION_JSON });
                Assert.Equal("POST /post {\"a\":1}", post.responseString);
                Assert.StartsWith("application/json", server.At("/post")[0].ContentType);

                HttpUtil.HttpResp put = HttpUtil.HttpPutString(new HttpUtil.HttpReq { inputUrl = server.Url + "/put", bodyData = "<x/>", contentType = HttpUtil.ContentType.APPLICATION_XML });
                Assert.Equal("PUT /put <x/>", put.responseString);

                HttpUtil.HttpResp delete = HttpUtil.HttpDelete(new HttpUtil.HttpReq { inputUrl = server.Url + "/del", bodyData = "id=4" });
                Assert.Equal("DELETE /del id=4", delete.responseString);

                HttpUtil.HttpReq form = new HttpUtil.HttpReq
                {
                    inputUrl = server.Url + "/form",
                    urlParams = new NameValueCollection { { "a", "1" }, { "a", "2" }, { "s", "x y&z" } }
                };
                HttpUtil.HttpResp formResp = HttpUtil.HttpPostCollection(form);
                // The pairs go into the body only, not also into the URL.
                Assert.Equal("POST /form a=1&a=2&s=x+y%26z", formResp.responseString);
                Assert.Equal("application/x-www-form-urlencoded", server.At("/form")[0].ContentType);

                byte[] data = { 0, 1, 2, 250, 255 };
                // The bytes include 0 and values above 127, so an equal Body shows the stream
                // reached the server unchanged.
                HttpUtil.HttpResp stream = HttpUtil.HttpPostStream(server.Url + "/stream", new MemoryStream(data), "application/octet-stream");
                Assert.Equal(HttpStatusCode.OK, stream.statusCode);
                Assert.Equal(data, server.At("/stream")[0].Body);

                HttpUtil.HttpResp missing = HttpUtil.HttpGet(new HttpUtil.HttpReq { inputUrl = server.Url + "/missing" });
                Assert.Equal(HttpStatusCode.NotFound, missing.statusCode);
                Assert.Equal("no such item", missing.responseString);

                string error = null;
                // These wrappers return the response text and set error only on failure, so error
                // is still null after all three.
                Assert.Equal("POST /p2 hello", HttpUtil.Post(server.Url + "/p2", "hello", HttpUtil.ContentType.TEXT_PLAIN, ref error));
                Assert.Equal("GET /g2?k=v ", HttpUtil.Get(server.Url + "/g2", new NameValueCollection { { "k", "v" } }, ref error));
                Assert.Equal("DELETE /d2 ", HttpUtil.Delete(server.Url + "/d2", ref error));
                Assert.Null(error);

                // Only a 200 counts as reachable.
                Assert.True(HttpUtil.PingCheck(server.Url + "/ping"));
                // /created answers 201, so PingCheck is false; PingCheckWithStatus still returns
                // that status.
                Assert.False(HttpUtil.PingCheck(server.Url + "/created"));
                Assert.Equal(HttpStatusCode.Created, HttpUtil.PingCheckWithStatus(server.Url + "/created").statusCode);
            }
        }

        [Fact]
        public void FailedRequests_RefusedMapsToNotFound_TimeoutToRequestTimeout()
        {
            // FreePort gives a port with no listener, so the connection is refused.
            string refusedUrl = "http://127.0.0.1:" + LoopbackHttpServer.FreePort() + "/x";
            HttpUtil.HttpResp refused = HttpUtil.HttpGet(new HttpUtil.HttpReq { inputUrl = refusedUrl });
            // A refused connection comes back as NotFound, with the HttpRequestException and its
            // text kept on the response.
            Assert.Equal(HttpStatusCode.NotFound, refused.statusCode);
            Assert.IsType<HttpRequestException>(refused.exception);
            Assert.False(string.IsNullOrEmpty(refused.exceptionStr));
            Assert.False(HttpUtil.PingCheck(refusedUrl));
            string error = null;
            // The wrapper returns null and puts the failure text in error.
            Assert.Null(HttpUtil.Get(refusedUrl, ref error));
            Assert.False(string.IsNullOrEmpty(error));
            // A failure before the send (a malformed address) is an InternalServerError.
            Assert.Equal(HttpStatusCode.InternalServerError, HttpUtil.HttpGet(new HttpUtil.HttpReq { inputUrl = "no address" }).statusCode);

            // The server waits 3 s before answering.
            using (LoopbackHttpServer server = new LoopbackHttpServer(r => { System.Threading.Thread.Sleep(3000); return (200, "late"); }))
            {
                Stopwatch watch = Stopwatch.StartNew();
                // A 300 ms limit must end the call as RequestTimeout well before the reply, hence
                // the 2500 ms bound.
                HttpUtil.HttpResp slow = HttpUtil.HttpGet(new HttpUtil.HttpReq { inputUrl = server.Url + "/slow", timeOut = 300 });
                Assert.Equal(HttpStatusCode.RequestTimeout, slow.statusCode);
                Assert.True(watch.ElapsedMilliseconds < 2500);
            }
        }

        [Fact]
        public void UrlAndFormBuilding_EscapeAndJoinAsDocumented()
        {
            // Exactly one slash joins the parts, whichever side carries one; blank and null parts
            // give "/".
            Assert.Equal("http://h/solr/update", HttpUtil.CombineUrl("http://h/solr/", "/update"));
            Assert.Equal("/", HttpUtil.CombineUrl(" ", null));
            NameValueCollection query = new NameValueCollection { { "a", "x y" }, { "a", "&" } };
            // Space becomes '+', '&' becomes %26, and a repeated key appears once per value.
            Assert.Equal("a=x+y&a=%26", HttpUtil.ToQueryString(query));
            Assert.Equal("http://h/p?a=x+y&a=%26", HttpUtil.ConstructGetUri("http://h/p", query));
            // An empty collection adds no '?'.
            Assert.Equal("http://h/p", HttpUtil.ConstructGetUri("http://h/p", new NameValueCollection()));
            // A key with an empty value list adds nothing.
            Assert.Equal("k=1&k=2", HttpUtil.ToQueryString(new List<KeyValuePair<string, List<string>>>
            {
                new KeyValuePair<string, List<string>>("k", new List<string> { "1", "2" }),
                new KeyValuePair<string, List<string>>("empty", new List<string>())
            }));

            CustomFormUrlEncodedContent content = new CustomFormUrlEncodedContent(new Dictionary<string, string>
            {
                { "k", "a b" }, { "p", "%20" }, { "n", null }, { "u", "\u00fc" }
            });
            Assert.Equal("k=a+b&p=%2520&n=&u=%C3%BC", content.ReadAsStringAsync().Result);
            Assert.Equal("application/x-www-form-urlencoded", content.Headers.ContentType.MediaType);
        }

        // ---- U11 client routing, U12 analytics client name ----

        [Fact]
        public void GetUri_FirewallOff_KeepsUri_FirewallOn_PingsClientOnceAndFallsBackWithoutTunnel()
        {
            // The firewall flag is private and static, so reflection turns it on; the finally
            // block turns it off again.
            FieldInfo flag = typeof(CvNetworkClient).GetField("EnableFirewallCode", BindingFlags.NonPublic | BindingFlags.Static);
            List<string> lookups = new List<string>();
            // Records every lookup and names every host "an7client".
            AnalyticsClientNameUtil.ClientNameLookUp = (host, port) => { lookups.Add(host + ":" + port); return "an7client"; };
            using (LoopbackHttpServer server = new LoopbackHttpServer())
            {
                string uri = server.Url + "/AppSvc/rest/search?q=1";
                try
                {
                    // Off (the registry default): nothing is looked up or pinged.
                    Assert.Equal(uri, CvNetworkClient.GetUri(uri));
                    Assert.Equal(0u, CvNetworkClient.GetTunnellingPort("an7client", 8400));
                    Assert.Empty(lookups);
                    Assert.Empty(server.Requests);

                    flag.SetValue(null, true);
                    // A reachable client is pinged at its analytics ping URL and its direct route cached.
                    Assert.Equal(uri, CvNetworkClient.GetUri(uri));
                    Assert.Equal(uri, CvNetworkClient.GetUri(uri));
                    // After two routed calls the only host looked up is the loopback host and
                    // port. Only one ping reached the server, so the second call did not ping
                    // again.
                    Assert.Equal(new[] { "127.0.0.1:" + server.Port }, lookups.Distinct());
                    Assert.Single(server.At("/AppSvc/rest/ping"));
                    // Local targets are never routed.
                    Assert.Equal("http://localhost:81/x", CvNetworkClient.GetUri("http://localhost:81/x"));
                    // Still two lookups: the localhost call added none.
                    Assert.Equal(2, lookups.Count);

                    // An unreachable client asks the firewall client for a tunnel; with none the uri stays.
                    string down = "http://127.0.0.1:" + LoopbackHttpServer.FreePort() + "/SearchSvc/x";
                    // The client name and type are given, so the log names an7down. No firewall
                    // route exists, so the uri comes back unchanged.
                    Assert.Equal(down, CvNetworkClient.GetUri(down, "an7down", NetworkClientType.WebServer));
                    Assert.Contains("Failed to get the TPPM port [0] with error message [no firewall route: no tunnel set up] for client *an7down*0*0", DebugLog());
                }
                finally
                {
                    flag.SetValue(null, false);
                    AnalyticsClientNameUtil.ClientNameLookUp = null;
                }
            }
        }

        [Fact]
        public void ParseUri_NeedsSchemeHostAndPort()
        {
            string hostAndPort, host;
            int port;
            // Scheme, host and an explicit port are all needed: the second URL has no port and the
            // third has no scheme.
            Assert.True(CvNetworkClient.ParseUri("https://node7.test:8443/SearchSvc/x", out hostAndPort, out host, out port));
            Assert.Equal(("node7.test:8443", "node7.test", 8443), (hostAndPort, host, port));
            Assert.False(CvNetworkClient.ParseUri("http://node7.test/SearchSvc", out hostAndPort, out host, out port));
            Assert.False(CvNetworkClient.ParseUri("node7.test:81", out hostAndPort, out host, out port));
        }

        [Fact]
        public void AnalyticsClientName_ComesFromTheDelegate_FailuresGiveNull()
        {
            try
            {
                // The delegate answers only for this host and port. The result pairs the name with
                // the Analytics client type.
                AnalyticsClientNameUtil.ClientNameLookUp = (host, port) => host == "an7.test" && port == 20000 ? "an7sub" : null;
                Assert.Equal(Tuple.Create("an7sub", NetworkClientType.Analytics), AnalyticsClientNameUtil.GetClientName("an7.test", 20000));

                AnalyticsClientNameUtil.ClientNameLookUp = (host, port) => throw new InvalidOperationException("lookup7 failed");
                // A throwing delegate gives a null name, and the exception text is logged.
                Assert.Null(AnalyticsClientNameUtil.GetClientName("an7.test", 20000).Item1);
                Assert.Contains("lookup7 failed", DebugLog());

                // No delegate and no analytics engine in the process.
                AnalyticsClientNameUtil.ClientNameLookUp = null;
                Assert.Null(AnalyticsClientNameUtil.GetClientName("an7.test", 20000).Item1);
                Assert.Contains("Analytics Engine Couldnot be initialized.", DebugLog());
            }
            finally
            {
                AnalyticsClientNameUtil.ClientNameLookUp = null;
            }
        }

        // ---- U13 multipart form post ----

        [Fact]
        public void MultipartPost_SendsEveryPartToTheServer()
        {
            // Arbitrary bytes including 0, 200, CR and LF. Latin1 maps each byte to one char, so
            // the string checks below compare bytes exactly.
            byte[] pdf = { 37, 80, 68, 70, 0, 200, 13, 10 };
            byte[] raw = { 1, 2, 3 };
            using (LoopbackHttpServer server = new LoopbackHttpServer(r => r.Path == "/fail" ? (500, "broken") : (200, "stored")))
            {
                string reply;
                int code = MultiPartForm.MultipartFormDataPost(server.Url + "/upload", "dm2-tests", new Dictionary<string, object>
                {
                    { "title", "Q3 report" },
                    { "doc", new MultiPartFileParameter(pdf, "r.pdf", "application/pdf") },
                    { "raw", new MultiPartFileParameter(raw) }
                }, out reply);
                Assert.Equal(200, code);
                Assert.Equal("stored", reply);

                LoopbackHttpServer.Request request = server.At("/upload").Single();
                Assert.Equal("dm2-tests", request.UserAgent);
                // The boundary is everything after "boundary=", 9 characters, in the request's
                // content type.
                string boundary = request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9);
                string body = Encoding.Latin1.GetString(request.Body);
                // Splitting at "--" plus the boundary gives five pieces: an empty lead, the three
                // parts in dictionary order, and the closing "--\r\n".
                string[] parts = body.Split("--" + boundary);
                Assert.Equal(new[] { "", "--\r\n" }, new[] { parts[0], parts[4] });
                Assert.Equal("\r\nContent-Disposition: form-data; name=\"title\"\r\n\r\nQ3 report\r\n", parts[1]);
                Assert.Equal("\r\nContent-Disposition: form-data; name=\"doc\"; filename=\"r.pdf\"\r\nContent-Type: application/pdf\r\n\r\n"
                    + Encoding.Latin1.GetString(pdf) + "\r\n", parts[2]);
                // Without a file name or type, the field name becomes the file name and the type
                // is application/octet-stream.
                Assert.Equal("\r\nContent-Disposition: form-data; name=\"raw\"; filename=\"raw\"\r\nContent-Type: application/octet-stream\r\n\r\n"
                    + Encoding.Latin1.GetString(raw) + "\r\n", parts[3]);

                // Error statuses come back as a WebException.
                WebException failed = Assert.Throws<WebException>(() => MultiPartForm.MultipartFormDataPost(server.Url + "/fail", "dm2-tests", new Dictionary<string, object> { { "a", 1 } }, out reply));
                Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)failed.Response).StatusCode);
            }
        }

        // ---- C12 audit log, C15 exception ----

        [Fact]
        public void AuditLines_CarryTheirResourceTexts()
        {
            // A fresh AuditLogger and the one from getLogger both write to the WebAuditServer
            // logs. A message id is replaced by its resource text, an unknown id by "Requested
            // Message not Found", and an empty user name by "###".
            new AuditLogger().AuditLog("GetGlobalFilter_1", "GetGlobalFilter7");
            AuditLogger audit = AuditLogger.getLogger();
            audit.AuditLog("NoSuchMessage_7");
            audit.AuditLogMsg("auditor7", "Export7", "exported 3 items");
            audit.AuditLogMsg("", "Purge7", "purged 2 items");

            // Every matching log file is read, so the checks hold however the output is split
            // across files.
            string log = string.Concat(Directory.GetFiles(TestEnvironment.LogDir, "WebAuditServer*.log").Select(File.ReadAllText));
            Assert.Contains("GetGlobalFilter_1 GetGlobalFilter7 > GetGlobalFilter7: filter parameter is null or empty.", log);
            Assert.Contains("NoSuchMessage_7 Requested Message not Found", log);
            Assert.Contains("username=[auditor7] operation=[Export7] exported 3 items", log);
            Assert.Contains("username=[###] operation=[Purge7] purged 2 items", log);
        }

        [Fact]
        public void DM2Exception_CarriesItsMessage_AndLogsIt()
        {
            // The cast to Action makes xUnit pick its Action overload for a lambda that only
            // throws. Throwing the exception writes its message to the application log.
            DM2Exception thrown = Assert.Throws<DM2Exception>((Action)(() => throw new DM2Exception("index server c7 unreachable")));
            Assert.Equal("index server c7 unreachable", thrown.Message);
            string log = TestEnvironment.ReadLog(dmConf.getApplicationName());
            Assert.Contains("DM2Exception:logException Message: [index server c7 unreachable]", log);
        }

        // ---- C13 JSON audit push ----

        private class LoginRecord : IPushData
        {
            public string User;
            /// <summary>
            /// Supplies its own JSON through IPushData, so the push test mixes it with dictionary
            /// records.
            /// </summary>
            public JObject GetJsonData() { return new JObject { { "user", User }, { "op", "login" } }; }
        }

        private static JArray PostedRecords(LoopbackHttpServer server, string path)
        {
            JArray all = new JArray();
            // Every POST to the path must be JSON whose body is an array. Records from all such
            // posts are joined in arrival order.
            foreach (LoopbackHttpServer.Request request in server.At(path))
            {
                Assert.Equal("POST", request.Method);
                Assert.Equal("application/json", request.ContentType);
                foreach (JToken record in JArray.Parse(request.BodyText))
                    all.Add(record);
            }
            return all;
        }

        /// <summary>The queue's timer writes buffered records to the live file every 2 s.</summary>
        private static void WaitForLiveFile(string auditDir, string module)
        {
            // Waits up to 10 s for module.txt to exist.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(Path.Combine(auditDir, module + ".txt")), 10000));
        }

        private static string MetaStatus(string auditDir, string module)
        {
            // Expects exactly one FileInfo entry in module_mdata.xml and returns its status
            // attribute; Single throws on none or several.
            XElement info = XDocument.Load(Path.Combine(auditDir, module + "_mdata.xml")).Root.Elements("FileInfo").Single();
            return info.Attribute("status").Value;
        }

        [Fact]
        public void PushedRecords_ArriveAtUpdate_AsOneJsonArray()
        {
            string dir = NewFolder();
            using (LoopbackHttpServer server = new LoopbackHttpServer())
            {
                PostDataImpl push = new PostDataImpl();
                // PostDataImpl keeps its files under AuditInfo/module in the given folder. The
                // base URL ends in a slash and posts still go to /solr/audit7/update, the same
                // shape as the next test whose URL has no trailing slash.
                push.Initialize("AuditPush7", server.Url + "/solr/audit7/", dir);
                push.Add(new Dictionary<string, object> { { "user", "u1" }, { "op", "export" }, { "items", 3 } });
                push.Add(new Dictionary<string, object> { { "user", "u2" }, { "op", "delete" }, { "items", 1 } });
                push.Add(new LoginRecord { User = "u3" });
                // Finish straight away: the records still buffered are written and posted.
                push.Finish();

                JArray records = PostedRecords(server, "/solr/audit7/update");
                Assert.Equal(new[] { "u1", "u2", "u3" }, records.Select(r => (string)r["user"]));
                Assert.Equal(3, (int)records[0]["items"]);
                // The posted file is deleted (processed files are not retained).
                string auditDir = Path.Combine(dir, "AuditInfo", "AuditPush7");
                Assert.Empty(Directory.GetFiles(auditDir, "AuditPush7_*.txt", SearchOption.AllDirectories));
            }
            // Adding before Initialize throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new PostDataImpl().Add(new Dictionary<string, object>()));
        }

        [Fact]
        public void RotatedFile_IsRecordedInTheMetadataBeforeItIsPosted()
        {
            string dir = NewFolder();
            string auditDir = Path.Combine(dir, "AuditInfo", "AuditOrder7");
            string metaFile = Path.Combine(auditDir, "AuditOrder7_mdata.xml");
            using (LoopbackHttpServer server = new LoopbackHttpServer())
            {
                PostDataImpl push = new PostDataImpl();
                push.Initialize("AuditOrder7", server.Url + "/solr/order7", dir);
                push.Add(new Dictionary<string, object> { { "user", "o1" } });
                WaitForLiveFile(auditDir, "AuditOrder7");
                Task finish;
                // While another holder keeps the metadata locked, no node can be written, so nothing is posted.
                using (new MutexLock(@"Global\" + Regex.Replace(metaFile.ToLower(), @"[/\\.:]", "_")))
                {
                    // Finish blocks while the lock is held, so it runs on another task. The server
                    // gets no update within 1 s.
                    finish = Task.Run(push.Finish);
                    Assert.False(server.WaitFor("/solr/order7/update", 1000));
                }
                // Once the lock is released, Finish completes and the record is posted.
                finish.Wait();
                Assert.Equal("o1", (string)PostedRecords(server, "/solr/order7/update")[0]["user"]);
                // The node was written first, so the successful post removed it.
                Assert.Empty(XDocument.Load(metaFile).Root.Elements("FileInfo"));
            }
        }

        [Fact]
        public void PushToDownServer_IsMarkedUrlDown_AndRetriedOncePingAnswers()
        {
            string dir = NewFolder();
            string auditDir = Path.Combine(dir, "AuditInfo", "AuditDown7");
            int port = LoopbackHttpServer.FreePort();
            string url = "http://127.0.0.1:" + port + "/solr/down7";

            PostDataImpl first = new PostDataImpl();
            first.Initialize("AuditDown7", url, dir);
            first.Add(new Dictionary<string, object> { { "user", "d1" } });
            WaitForLiveFile(auditDir, "AuditDown7");
            first.Finish();
            // No server listens, so the rotated file is left in the metadata with status "3".
            Assert.Equal("3", MetaStatus(auditDir, "AuditDown7"));

            // A server now listens on the same port. The second instance with the same folder and
            // URL pings admin/ping first and then posts the waiting record.
            using (LoopbackHttpServer server = new LoopbackHttpServer(port: port))
            {
                PostDataImpl second = new PostDataImpl();
                second.Initialize("AuditDown7", url, dir);
                Assert.True(server.WaitFor("/solr/down7/update"));
                second.Finish();
                Assert.Equal("/solr/down7/admin/ping", server.Requests.First().Path);
                Assert.Equal("d1", (string)PostedRecords(server, "/solr/down7/update")[0]["user"]);
            }
        }

        [Fact]
        public void DeferredUrl_SetAfterInitialize_StartsTheRetryOfWaitingFiles()
        {
            string dir = NewFolder();
            string auditDir = Path.Combine(dir, "AuditDefer7");
            // JsonPushTaskQueue keeps its files straight under DataDirectory/module. With
            // DeferSolrInitialize and no URL, the rotated file waits with status "1".
            JsonPushTaskQueue early = new JsonPushTaskQueue { ModuleName = "AuditDefer7", DataDirectory = dir, DeferSolrInitialize = true };
            early.Initialize();
            early.EnqueueTask("{\"user\":\"w1\"}");
            WaitForLiveFile(auditDir, "AuditDefer7");
            early.Dispose();
            Assert.Equal("1", MetaStatus(auditDir, "AuditDefer7"));

            using (LoopbackHttpServer server = new LoopbackHttpServer())
            {
                JsonPushTaskQueue queue = new JsonPushTaskQueue { ModuleName = "AuditDefer7", DataDirectory = dir, DeferSolrInitialize = true };
                queue.Initialize();
                // Setting SolrUrl after Initialize starts the retry, which pings before it posts.
                queue.SolrUrl = server.Url + "/solr/defer7";
                Assert.True(server.WaitFor("/solr/defer7/update"));
                queue.Dispose();
                Assert.Equal("/solr/defer7/admin/ping", server.Requests.First().Path);
                Assert.Equal("w1", (string)PostedRecords(server, "/solr/defer7/update")[0]["user"]);
            }
        }

        [Fact]
        public void QueuedFileThatIsGone_IsMarkedError_AndLaterFilesStillPost()
        {
            string dir = NewFolder();
            string auditDir = Path.Combine(dir, "AuditGone7");
            JsonPushTaskQueue early = new JsonPushTaskQueue { ModuleName = "AuditGone7", DataDirectory = dir, DeferSolrInitialize = true };
            early.Initialize();
            early.EnqueueTask("{\"user\":\"g1\"}");
            WaitForLiveFile(auditDir, "AuditGone7");
            early.Dispose();
            // The metadata still lists the rotated file, which is gone before the retry.
            File.Delete(Directory.GetFiles(auditDir, "AuditGone7_*.txt").Single());

            using (LoopbackHttpServer server = new LoopbackHttpServer())
            {
                JsonPushTaskQueue queue = new JsonPushTaskQueue { ModuleName = "AuditGone7", DataDirectory = dir, DeferSolrInitialize = true };
                queue.Initialize();
                queue.SolrUrl = server.Url + "/solr/gone7";
                // The gone file is marked Error (4); the metadata may be mid-save while it is read.
                Assert.True(System.Threading.SpinWait.SpinUntil(() =>
                {
                    try { return MetaStatus(auditDir, "AuditGone7") == "4"; }
                    catch (Exception) { return false; }
                }, 10000));
                // A later record still posts, and Single confirms the lost one never reached the
                // server.
                queue.EnqueueTask("{\"user\":\"g2\"}");
                queue.Dispose();
                Assert.Equal("g2", (string)PostedRecords(server, "/solr/gone7/update").Single()["user"]);
            }
        }

        // ---- A12 firewall tunnel ----

        [Fact]
        public void ProxyMap_GivesTunnelAddress_OrDirectHostWhenNotFirewalled()
        {
            // The client name is set to node07 for the whole-machine checks below.
            TestEnvironment.SetRegistry("", Constants.CLIENT_NAME, "node07");
            ADConnectionHelper.AddProxyMap("dc7.corp.test", "proxy7");
            ADConnectionHelper.AddProxyMap("dc8.corp.test", "proxy8");
            Assert.Equal("proxy7", ADConnectionHelper.getProxyList("dc7.corp.test"));
            // Lookup is case sensitive: an unknown host gives "".
            Assert.Equal("", ADConnectionHelper.getProxyList("DC7.corp.test"));

            // A tunnel already running for the host: plain LDAP goes to loopback, SSL keeps the host name.
            TestEnvironment.SetRegistry(Constants.WEBSEARCH_CAT, "TPPMRunningPort_dc7.corp.test", "40389");
            bool? success;
            Assert.Equal("127.0.0.1:40389", ADConnectionHelper.checkAndSetupTppm("dc7.corp.test", ADConnectionHelper.getProxyList("dc7.corp.test"), out success));
            Assert.True(success);
            // The extra arguments, a 2 and the SSL flag, keep the host name in place of loopback
            // but use the tunnel port.
            Assert.Equal("dc7.corp.test:40389", ADConnectionHelper.checkAndSetupTppm("dc7.corp.test", "proxy7", out success, 2, true));

            // No tunnel yet: the firewall client reports no firewall, so the host is used directly.
            Assert.Equal("dc8.corp.test", ADConnectionHelper.checkAndSetupTppm("dc8.corp.test", ADConnectionHelper.getProxyList("dc8.corp.test"), out success));
            // With no tunnel and no firewall route, success is null and the host is used directly.
            Assert.Null(success);
            Assert.Contains("No firewall route defined to proxy [proxy8] from this web server.. direct connection will be attempted to domain: [dc8.corp.test]", DebugLog());
            // The proxy is this machine, or there is no proxy: nothing to set up.
            Assert.Equal("dc8.corp.test", ADConnectionHelper.checkAndSetupTppm("dc8.corp.test", dmConf.getClientName()));
            Assert.Contains("Proxy and web server client machine is same for domain [dc8.corp.test]", DebugLog());
            Assert.Equal("dc9.corp.test", ADConnectionHelper.checkAndSetupTppm("dc9.corp.test", ""));
        }
    }
}
