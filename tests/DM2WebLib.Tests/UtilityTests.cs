/*
 * Exercises the library's utility helpers through the calls their users make: JSON and XML
 * encoding, FQL cleanup, hashing, download-center naming, monitor-log relocation, the client,
 * container and index-lookup caches, and a set of string, collection, reflection and file helpers.
 * Tests seed any registry values they need through TestEnvironment.SetRegistry and then assert
 * exact outputs. Several helpers keep process-wide caches, so tests use their own ids, guids or
 * keys to avoid colliding with entries from other tests. The monitor-log test polls because the
 * move may finish after the call returns, and the index test records callback batches to show what
 * the cache supplies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using DM2WebLib.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DM2WebLib.Tests
{
    /// <summary>Jobs U14-U17, U19, U20, U22 (ClientNameUtil, ContainerNameUtil, IndexLookupCache) and U23.</summary>
    public class UtilityTests
    {
        /// <summary>
        /// DataContract and DataMember attributes let the same type go through both Json.NET and
        /// the data-contract serializer.
        /// </summary>
        [DataContract]
        public class Measure
        {
            [DataMember] public string Name { get; set; }
            [DataMember] public double Value { get; set; }
            [DataMember] public List<string> Tags { get; set; }
        }

        // U14: JSON both ways, with Json.NET and with the data-contract serializer, and built structures.
        [Fact]
        public void Json_SerializesDeserializesAndBuildsStructures()
        {
            Measure measure = new Measure { Name = "size", Value = 0.1, Tags = new List<string> { "a", "b" } };

            string json = JsonHelper.SerializeJson(measure);
            // Properties appear in declaration order and 0.1 keeps its short form, which is what
            // makes an exact string comparison possible.
            Assert.Equal("{\"Name\":\"size\",\"Value\":0.1,\"Tags\":[\"a\",\"b\"]}", json);
            Assert.Equal(new[] { "a", "b" }, JsonHelper.DeSerializeJson<Measure>(json).Tags);
            // A null object serializes to an empty string, and the malformed input on the next
            // line deserializes to null instead of throwing.
            Assert.Equal(string.Empty, JsonHelper.SerializeJson(null));
            Assert.Null(JsonHelper.DeSerializeJson<Measure>("{not json"));

            Measure back = JsonHelper.Deserialize<Measure>(JsonHelper.Serialize(measure));
            Assert.Equal(("size", 0.1), (back.Name, back.Value));
            Assert.Equal(new[] { "a", "b" }, back.Tags);

            JsonStructure structure = new JsonStructure();
            structure.AddFields("user", "ann");
            // Nested dictionaries become JSON objects, and list strings that hold JSON are
            // embedded as raw values, so "1" becomes the number 1 and the second item becomes an
            // object with x equal to 2.
            structure.AddFields("details", new Dictionary<string, object>
            {
                { "count", 3 },
                { "labels", new Dictionary<string, string> { { "k", "v" } } },
                { "nested", new Dictionary<string, object> { { "ok", true } } },
                { "raw", new List<string> { "1", "{\"x\":2}" } }
            });
            Assert.Equal("{\"user\":\"ann\",\"details\":{\"count\":3,\"labels\":{\"k\":\"v\"},\"nested\":{\"ok\":true},\"raw\":[1,{\"x\":2}]}}",
                structure.ToString());
            // Parsing the output back shows that the raw list item is a real object and not an
            // escaped string.
            Assert.Equal(2, (int)JObject.Parse(structure.ToString())["details"]["raw"][1]["x"]);
        }

        // U15: text encoded for XML, the special characters as complete entity references.
        [Fact]
        public void XmlEncoding_OfSpecialCharacters()
        {
            // The characters with named XML entities become full references such as &amp; and
            // &quot;.
            Assert.Equal("a&amp;b &lt;c&gt; &quot;q&quot;", new CharacterDictionary("a&b <c> \"q\"").EncodedString);
            // Other punctuation gets a numeric reference, and an ordinary letter has no encoding
            // and yields null.
            Assert.Equal("&#33;", CharacterDictionary.GetXMLEncoding('!'));
            Assert.Null(CharacterDictionary.GetXMLEncoding('a'));
            string encoded = CharacterDictionary.EncodeSpecialUnicodeCharacters("hi! (x)");
            Assert.Equal("hi&#33; &#40;x&#41;", encoded);
            // HtmlDecode reverses the numeric references, so the encoding round-trips to the
            // original text.
            Assert.Equal("hi! (x)", System.Net.WebUtility.HtmlDecode(encoded));
            // Each special character is replaced by the given one, so '!', '(' and ')' each become
            // '_'.
            Assert.Equal("hi_ _x_", CharacterDictionary.ReplaceSpecialUnicodeCharacters("hi! (x)", '_'));

            Assert.Equal("v", XmlUtil.PrepareXmlDocument("<r><k>v</k></r>").SelectSingleNode("/r/k").InnerText);
            // Unclosed markup throws an XmlException instead of returning a partial document.
            Assert.ThrowsAny<System.Xml.XmlException>(() => XmlUtil.PrepareXmlDocument("<r>"));
        }

        // U16: punctuation joined to a wildcard is dropped, separators beside it stay, and parentheses are escaped.
        [Fact]
        public void Fql_IsCleaned()
        {
            // A parenthesis right after a wildcard is kept but escaped with a backslash.
            Assert.Equal("report*\\)", FQL.FilterInvalidFQLString("report*)"));
            Assert.Equal("report *draft* final", FQL.FilterInvalidFQLString("report *draft* final"));
            // The leading "*(" is dropped whole, and the unmatched closing parenthesis is escaped.
            Assert.Equal("csv OR .txt\\)", FQL.FilterInvalidFQLString("*(.csv OR .txt)"));
            Assert.Equal("Environment*", FQL.FilterInvalidFQLString("Environment*"));
            // Every parenthesis is escaped, including the extra closing one, and the ? wildcard is
            // left in place.
            Assert.Equal("\\(LastModified=2007/10/22\\)\\) Ha?", FQL.FilterInvalidFQLString("(LastModified=2007/10/22)) Ha?"));
            // The filter variant also escapes the parentheses around an OR group.
            Assert.Equal("size:\\(10 OR 20\\)", FQL.FilterInvalidFQLFilterString("size:(10 OR 20)"));
            // Null and empty input both give an empty string instead of throwing.
            Assert.Equal(string.Empty, FQL.FilterInvalidFQLString(null));
            Assert.Equal(string.Empty, FQL.FilterInvalidFQLFilterString(""));
        }

        // U17: SHA-256 in upper-case hex, MD5 in lower-case hex, an order-free key for an id list.
        [Fact]
        public void Hashes_OfStringsAndIdLists()
        {
            // The expected value is the well-known SHA-256 digest of "abc", written in upper-case
            // hex.
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", CryptographyUtil.GetSha256Hash("abc"));
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                // Passing a caller-owned SHA256 instance gives the same digest, so callers can
                // reuse one hasher.
                Assert.Equal(CryptographyUtil.GetSha256Hash("abc"), CryptographyUtil.GetSha256Hash("abc", sha));
            }
            Assert.Null(CryptographyUtil.GetSha256Hash(null));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", StringUtil.GetMD5Hash("abc"));
            Assert.Equal("55b84a9d317184fe61224bfb4a060fb0", StringUtil.BuildHashKeyForIDList(new List<int> { 3, 1, 2 }));
            Assert.Equal(string.Empty, StringUtil.BuildHashKeyForIDList(new List<int>()));
            Assert.Equal("1,2,3", StringUtil.BuildKeyForIDList("3;1;2", ';'));
        }

        // U19: file names to download types and platform text to platform names.
        [Fact]
        public void DownloadCenterNames()
        {
            // The type name comes from the file name; the upper-case SETUP.EXE matches no type and
            // gives an empty string.
            Assert.Equal("Native Installer", CVDCDownloadType.getDownloadTypeName("agent_x64.msi"));
            Assert.Equal("Archive", CVDCDownloadType.getDownloadTypeName("logs.tar.gz"));
            Assert.Equal("Media Kit", CVDCDownloadType.getDownloadTypeName("custom_kit.iso"));
            Assert.Equal("Document", CVDCDownloadType.getDownloadTypeName("guide.docx"));
            Assert.Equal(string.Empty, CVDCDownloadType.getDownloadTypeName("SETUP.EXE"));

            // Platform text is matched loosely: "WinX64" gives the x64 Windows name, general
            // Windows text gives plain Windows, and null gives Not Applicable.
            Assert.Equal("Windows-x64", CVDCPlatform.getPlatformName("WinX64"));
            Assert.Equal("Windows", CVDCPlatform.getPlatformName("Windows Server"));
            Assert.Equal("Solaris-SPARC", CVDCPlatform.getPlatformName("pkg_sol-sparc_10"));
            Assert.Equal("Linux-x86", CVDCPlatform.getPlatformName("linux_32"));
            Assert.Equal("Linux", CVDCPlatform.getPlatformName("Linux"));
            Assert.Equal("Not Applicable", CVDCPlatform.getPlatformName(null));
        }

        // U19 mends: "Darwin" holds "win" and "linux_64" holds "linux"; both name their own platform.
        [Fact]
        public void PlatformNames_ForDarwinAndLinux64()
        {
            // The expected names show that the "win" inside Darwin does not select Windows, in any
            // letter case, and that a 64 suffix gives the x8664 Linux name rather than plain
            // Linux.
            Assert.Equal("Darwin", CVDCPlatform.getPlatformName("Darwin"));
            Assert.Equal("Darwin-x86", CVDCPlatform.getPlatformName("DARWIN-x86"));
            Assert.Equal("Linux-x8664", CVDCPlatform.getPlatformName("linux_64"));
        }

        // U20: monitor logs move from the log and index folders to the configured path; nested
        // .log files are compressed under a name from their write time.
        [Fact]
        public void EdgeMonitorLogs_MoveToTheConfiguredPath()
        {
            string root = Path.Combine(TestEnvironment.Root, "u20");
            string target = Path.Combine(root, "eom");
            string logs = Path.Combine(root, "logs");
            string index = Path.Combine(root, "index");
            // Three registry values drive the move: the destination path and the index folder
            // under the analytics category, and the log folder under the event manager category.
            TestEnvironment.SetRegistry(Constants.ANALYTICS_CAT, Constants.CUSTOMIZED_EOMLOG_PATH_REG_KEY, target);
            TestEnvironment.SetRegistry(Constants.ANALYTICS_CAT, Constants.EOM_INDEX_PATH_REG_KEY, index);
            TestEnvironment.SetRegistry(Constants.EVENT_MANAGER_CATEGORY, Constants.KEY_EVENT_LOG_FOLDER_IN_REGISTRY, logs);
            string fromLogs = Path.Combine(logs, "EdgeOperationMonitor");
            string fromIndex = Path.Combine(index, "EdgeOperationMonitor");
            Directory.CreateDirectory(Path.Combine(fromLogs, "day1"));
            Directory.CreateDirectory(fromIndex);
            File.WriteAllText(Path.Combine(fromLogs, "state.json"), "{}");
            string nestedLog = Path.Combine(fromLogs, "day1", "monitor.log");
            File.WriteAllText(nestedLog, "line one\n");
            // A fixed UTC write time makes the compressed file name predictable, because its ticks
            // become part of the name.
            DateTime written = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(nestedLog, written);
            File.WriteAllText(Path.Combine(fromLogs, "day1", "notes.txt"), "n");
            File.WriteAllText(Path.Combine(fromIndex, "index.txt"), "i");

            // After the call, LogPath reports the configured destination.
            EdgeIndexUtil.EnsureEdgeOperationMonitorLogPath();
            Assert.Equal(target, EdgeIndexUtil.LogPath);

            string moved = Path.Combine(target, "EdgeOperationMonitor");
            // The loop waits up to ten seconds (100 × 100 ms) for both source folders to
            // disappear, because the move may finish after the call returns.
            for (int i = 0; i < 100 && (Directory.Exists(fromLogs) || Directory.Exists(fromIndex)); i++)
            {
                Thread.Sleep(100);
            }
            Assert.False(Directory.Exists(fromLogs));
            Assert.False(Directory.Exists(fromIndex));
            Assert.Equal("{}", File.ReadAllText(Path.Combine(moved, "state.json")));
            Assert.Equal("i", File.ReadAllText(Path.Combine(moved, "index.txt")));
            Assert.Equal("n", File.ReadAllText(Path.Combine(moved, "day1", "notes.txt")));
            // Only the nested .log file is renamed to EdgeOperationMonitor_<ticks>.log.gz and
            // gzip-compressed; the json and txt files keep their names and content.
            string gz = Path.Combine(moved, "day1", "EdgeOperationMonitor_" + written.Ticks + ".log.gz");
            using (StreamReader reader = new StreamReader(new GZipStream(File.OpenRead(gz), CompressionMode.Decompress)))
            {
                Assert.Equal("line one\n", reader.ReadToEnd());
            }
        }

        // U22: client names by id and by guid, filled on a miss by the registered callback.
        [Fact]
        public void ClientNames_ByIdGuidAndCallback()
        {
            // Guid lookup ignores case: the entry was added in upper case and is found in lower
            // case.
            ClientNameUtil.addEntry("u22-client", 9001, "A1B2C3-U22");
            Assert.Equal("u22-client", ClientNameUtil.getClientName(9001));
            Assert.Equal("u22-client", ClientNameUtil.getClientName("a1b2c3-u22"));
            Assert.Equal(9001u, ClientNameUtil.getClientId("u22-client"));

            // Adding the name again with a new id drops the old id mapping, so 9001 then resolves
            // to an empty string.
            ClientNameUtil.addEntry("u22-client", 9002, null);
            Assert.Equal("", ClientNameUtil.getClientName(9001));
            Assert.Equal(9002u, ClientNameUtil.getClientId("u22-client"));

            List<int> asked = new List<int>();
            // On a miss, the callback gets the id and adds the entry itself. The repeat lookup on
            // the next lines is served from the cache, so asked records 9003 only once.
            ClientNameUtil.RegisterClientCallback(id => { asked.Add(id); ClientNameUtil.addEntry("u22-late", (uint)id, null); });
            Assert.Equal("u22-late", ClientNameUtil.getClientName(9003));
            Assert.Equal("u22-late", ClientNameUtil.getClientName(9003));
            Assert.Equal(new[] { 9003 }, asked);
            // An exception from the callback is contained and the lookup gives an empty string.
            // Registering null removes the callback, and an unknown name gives id 0.
            ClientNameUtil.RegisterClientCallback(id => throw new InvalidOperationException());
            Assert.Equal("", ClientNameUtil.getClientName(9004));
            ClientNameUtil.RegisterClientCallback(null);
            Assert.Equal(0u, ClientNameUtil.getClientId("u22-none"));
        }

        // U22: container names by trimmed guid, rendered as guid^name lists.
        [Fact]
        public void ContainerNames_ByGuid()
        {
            // The guid is trimmed before storing, and the null guid two lines below is skipped.
            ContainerNameUtil.addItemToMap(" u22-g1 ", "Mailbox One");
            ContainerNameUtil.addItemToMap("u22-g2", "Mailbox Two");
            ContainerNameUtil.addItemToMap(null, "ignored");
            Assert.Equal("Mailbox One", ContainerNameUtil.getItemFromMap("u22-g1"));
            // Each requested guid becomes guid^name, with an empty name for an unknown guid, and
            // the pairs are joined by commas; blank input gives an empty string.
            Assert.Equal("u22-g1^Mailbox One,u22-g2^Mailbox Two,u22-g3^", ContainerNameUtil.getIdNameValues("u22-g1,u22-g2,u22-g3"));
            Assert.Equal("", ContainerNameUtil.getIdNameValues(" "));
        }

        // U22: an index lookup asks the index only for values the cache does not hold yet.
        [Fact]
        public void IndexLookup_QueriesOnlyWhatTheCacheLacks()
        {
            // The entity's expiry is read once per process; the core cache test relies on this value.
            TestEnvironment.SetRegistry("DM2WebSearchServer", "CacheExpirationTimeInSecFor_IndexCache", "1");
            List<string[]> queries = new List<string[]>();
            // The fake index records each batch it is asked for and answers field:GUID in upper
            // case, so each result shows which field and guid produced it.
            StringToStringIndexLookupCache lookup = new StringToStringIndexLookupCache((field, guids) =>
            {
                queries.Add(guids.ToArray());
                return guids.ToDictionary(g => g, g => field + ":" + g.ToUpperInvariant());
            });
            // A fresh key per run keeps these entries apart from any other use of the cache in the
            // process.
            string key = "u22-index-" + Guid.NewGuid();

            // Duplicates are removed before querying, so "a, b, a" asks only for a and b. The
            // second call asks only for c but returns every value cached under the key, a
            // included. The third call asks for nothing.
            Dictionary<string, string> first = lookup.QueryIndexWithCaching(new[] { "a", "b", "a" }, "owner", key);
            Dictionary<string, string> second = lookup.QueryIndexWithCaching(new[] { "b", "c" }, "owner", key);
            Dictionary<string, string> third = lookup.QueryIndexWithCaching(new[] { "c" }, "owner", key);

            Assert.Equal(new[] { new[] { "a", "b" }, new[] { "c" } }, queries);
            Assert.Equal("owner:A", first["a"]);
            Assert.Equal(new[] { "a", "b", "c" }, second.Keys.OrderBy(k => k));
            Assert.Equal("owner:C", third["c"]);
            // Exactly one query follows the first, which confirms that the third call was answered
            // from the cache alone.
            Assert.Single(queries.Skip(1));
        }

        public enum Shade
        {
            /// <summary>
            /// Only Light carries a Description attribute, so Description() on Dark yields null.
            /// </summary>
            [Description("Light shade")] Light,
            Dark
        }

        // U23: the small helpers, each through the calls its users make.
        [Fact]
        public void SmallHelpers()
        {
            // Two keys share the value 1. getByValue returns the first one added, FindByValue
            // returns both, and RemoveByValue removes both.
            BiDirectionalCollection<string, int> map = new BiDirectionalCollection<string, int> { { "one", 1 }, { "uno", 1 }, { "two", 2 } };
            Assert.Equal("one", map.getByValue(1));
            Assert.Equal(2, map.getByKey("two"));
            Assert.Equal(2, map.FindByValue(1).Count);
            map.RemoveByValue(1);
            Assert.Equal(new[] { "two" }, map.Select(p => p.Key));

            Assert.Equal(new[] { Shade.Light, Shade.Dark }, EnumExtension.GetValues<Shade>());
            Assert.Equal("Light shade", Shade.Light.Description());
            Assert.Null(Shade.Dark.Description());
            Assert.Equal("LINK", EvidenceTracking.EvidenceType.LINK_TO_HELP_DOCUMENT.Description());

            // Strings compare without regard to case here, and longs compare by number, so 2 sorts
            // before 10.
            Assert.Equal(0, new GenericCompare<string>().Compare("Apple", "apple"));
            Assert.True(new GenericCompare<long>().Compare(2L, 10L) < 0);

            Assert.Equal(42, ConversionUtil.ParseInt("42", 7));
            // An unparsable string returns the supplied default.
            Assert.Equal(7, ConversionUtil.ParseInt("4x", 7));

            List<string> names = new List<string> { "Alpha" };
            // Insert adds an item only when no equal item exists under the comparer: the
            // case-insensitive comparer finds Alpha and refuses, while the ordinal comparer finds
            // no match and inserts.
            Assert.False(CollectionUtils.Insert(names, "ALPHA", new CustomStringComparer(StringComparison.OrdinalIgnoreCase)));
            Assert.True(CollectionUtils.Insert(names, "ALPHA", new CustomStringComparer(StringComparison.Ordinal)));
            List<ulong> ids = new List<ulong>();
            // Either ',' or ';' separates tokens, and empty tokens are skipped, so "1,,2;3" yields
            // 1, 2 and 3.
            CollectionUtils.ExtractTokens<ulong>("1,,2;3", ",;", id => { ids.Add(id); return true; }, CollectionUtils.StringToUlong);
            Assert.Equal(new ulong[] { 1, 2, 3 }, ids);
            // Empty items are left out of the joined string, so no doubled or trailing comma
            // appears.
            Assert.Equal("a,b", CollectionUtils.ConvertItemsToDelimiterSeparatedString(new[] { "a", "", "b", "" }, ",", CollectionUtils.StringConvertor));

            Assert.Equal("x;y", StringUtil.ToSemiColonSepValue(new[] { 'x', 'y' }, c => c.ToString()));
            Assert.Equal("mid", StringUtil.BetweenStrings("[start]mid[end]", "[start]", "[end]"));
            Assert.Equal("a-b-c", StringUtil.ReplaceFirstOccurance("a+b-c", "+", "-"));
            // The path with a space comes back wrapped in double quotes with its backslash
            // doubled, while ab* comes back unchanged.
            Assert.Equal("\"C:\\\\x y\"", Quoted(@"C:\x y"));
            Assert.Equal("ab*", Quoted("ab*"));
            Assert.True(StringUtil.IsGuid(Guid.NewGuid().ToString()));
            // Each character becomes an asterisk, so the mask keeps the length.
            Assert.Equal("***", StringUtil.GetPasswordRepresentation("abc"));

            // The arguments select the ToString(int, int) overload, which returns three characters
            // starting at index 1.
            Assert.Equal("ell", ReflectionUtil.InvokeMethod(new StringBuilder("hello"), "ToString", new object[] { 1, 3 }));
            Assert.Same(typeof(CVFile), ReflectionUtil.GetType("DM2WebLib.CVFile"));
            // Types are found by their full names, and the created object is an instance of the
            // named class.
            Assert.IsType<SecurePreviewFields>(ReflectionUtil.CreateClassInstance("DM2WebLib.Utils.SecurePreviewFields"));

            // All four ids must be set; leaving subClientId unset makes the fields insufficient.
            Assert.True(new SecurePreviewFields { userId = 1, commCellId = 2, clientId = 3, subClientId = 4 }.HasSufficientValues());
            Assert.False(new SecurePreviewFields { userId = 1, commCellId = 2, clientId = 3 }.HasSufficientValues());

            string dir = Path.Combine(TestEnvironment.Root, "u23-text");
            TextFileWriter text = new TextFileWriter(dir, "notes.txt");
            // The second flag appends and the third adds a line break. The first write therefore
            // produces "first" with CRLF, and the next two append with no break, giving
            // "secondthird".
            Assert.True(text.write("first", false, true));
            Assert.True(text.write("second", true, false));
            Assert.True(text.write("third", true, false));
            byte[] bytes = File.ReadAllBytes(text.DataFilePath);
            // The default encoding is UTF-16 little-endian, and its FF FE byte-order mark appears
            // once at the start of the file despite the later appends.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, bytes.Take(2));
            Assert.Equal("first\r\nsecondthird", Encoding.Unicode.GetString(bytes, 2, bytes.Length - 2));
            TextFileWriter utf8 = new TextFileWriter(dir, "notes8.txt", Encoding.UTF8);
            Assert.True(utf8.write("é", true, false));
            // With UTF-8 the file begins with the EF BB BF mark, followed by the two bytes of é.
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF, 0xC3, 0xA9 }, File.ReadAllBytes(utf8.DataFilePath));
            text.delete();
            Assert.False(File.Exists(text.DataFilePath));
        }

        /// <summary>
        /// Wraps the ref-parameter call so its result can be used inline in assertions.
        /// </summary>
        private static string Quoted(string value)
        {
            StringUtil.ProcessStringParameterPhrase(ref value);
            return value;
        }
    }
}
