/*
 * Runs the file utilities against real files, each test in its own folder. It covers the external
 * merge of sorted CSV sets (pairwise, one-pass and background), the CSV and JSON-lines report
 * writers with their column handling and splitting, and the readers that present several files as
 * one. It also covers the folder and file helpers and the streams that read a growing download or
 * an HTTP body. Inputs are written with WriteSet and outputs are checked by reading whole files
 * back in order with ReadAll. The download-stream tests first set the registry wait value through
 * TestEnvironment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DM2WebLib.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DM2WebLib.Tests
{
    /// <summary>Jobs U1-U5: merge sort, report writers, multi-file readers, file helpers, streams.</summary>
    public class FileUtilTests
    {
        /// <summary>
        /// Appends eight hex characters of a fresh Guid to the name, so "u1-pair" becomes
        /// "u1-pair-" plus eight characters and repeated runs never share files. The checks that
        /// list or count a folder's files rely on it starting empty.
        /// </summary>
        private static string NewDir(string name)
        {
            string dir = Path.Combine(TestEnvironment.Root, name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Writes the rows of one sorted set over as many split files as given chunks.</summary>
        private static List<string> WriteSet(string dir, string name, params string[][] chunks)
        {
            List<string> files = new List<string>();
            for (int i = 0; i < chunks.Length; i++)
            {
                // Files are named name_0.csv, name_1.csv and so on, in chunk order, and returned
                // in that order, which is the order a merge or reader takes them as one set. A
                // chunk with no rows still makes an empty file.
                string file = Path.Combine(dir, name + "_" + i + ".csv");
                File.WriteAllLines(file, chunks[i]);
                files.Add(file);
            }
            return files;
        }

        private static List<string> ReadAll(List<string> files)
        {
            // Concatenates the files' lines in list order, so one assertion on the result checks
            // both the rows and the order of the split files.
            return files.SelectMany(File.ReadAllLines).ToList();
        }

        private static MergeSort NewMerge(string dir, string prefix)
        {
            // Only folder and prefix are set; key type, order, column and merge mode stay at the
            // MergeSort defaults unless a test sets them.
            return new MergeSort { DirPath = dir, Prefix = prefix };
        }

        private static string[] Rows(params object[] keys)
        {
            // Key first, then a payload column: Rows(2, 3) gives "2,row2" and "3,row3". Keys
            // become text through ToString, so date keys are passed in already formatted.
            return keys.Select(k => k + ",row" + k).ToArray();
        }

        // U1: three sets of long keys (the 1,5 / 2,3,4,6 counter-example among them), each split
        // into files, merged pairwise into a final writer that splits its output.
        [Fact]
        public void PairwiseMerge_OfThreeSplitSets_WritesEveryRowOnceInOrder()
        {
            string dir = NewDir("u1-pair");
            MergeSort merge = NewMerge(dir, "pair");
            merge.OnePassMerge = false;
            merge.DataType = typeof(long);
            // The final writer starts a new file every 4 lines, so the 12 merged rows must land in
            // exactly 3 files, which the count check below confirms.
            merge.FinalWriter = new csvWriter(dir, "final") { MaxLines = 4 };
            merge.AddFile(WriteSet(dir, "a", Rows(1), Rows(5)));
            merge.AddFile(WriteSet(dir, "b", Rows(2, 3), Rows(4, 6)));
            merge.AddFile(WriteSet(dir, "c", Rows(0, 7, 8, 9, 10, 11)));
            List<string> completed = null;
            // The handler keeps the very list it receives, so the Same check proves the event
            // passes MergedOutput itself.
            merge.MergeComplete += files => completed = files;

            Assert.True(merge.Merge());

            Assert.Equal(Rows(0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11), ReadAll(merge.MergedOutput));
            Assert.Equal(3, merge.MergedOutput.Count);
            Assert.Same(merge.MergedOutput, completed);
            // Afterwards the folder must hold only the merged files, so the split inputs and
            // anything made between passes are gone.
            Assert.Equal(merge.MergedOutput.OrderBy(f => f), Directory.GetFiles(dir).OrderBy(f => f));
        }

        // U1: one pass over three sets of date keys, descending, each set in several files.
        [Fact]
        public void OnePassMerge_OfDateKeysDescending_ReadsEverySplitFileOfEachSet()
        {
            string dir = NewDir("u1-onepass");
            MergeSort merge = NewMerge(dir, "one");
            merge.DataType = typeof(DateTime);
            // Descending: the latest date must come first in the output.
            merge.SortAsc = false;
            // The sortable "s" pattern with the invariant culture gives the same key text, and the
            // same parsed DateTime, on any machine.
            Func<int, string> day = d => new DateTime(2024, 1, d).ToString("s", CultureInfo.InvariantCulture);
            merge.AddFile(WriteSet(dir, "a", Rows(day(9), day(5)), Rows(day(1))));
            // Set b spans three files, so the merge has to move across file boundaries inside one
            // set.
            merge.AddFile(WriteSet(dir, "b", Rows(day(8), day(7)), Rows(day(6), day(4)), Rows(day(2))));
            merge.AddFile(WriteSet(dir, "c", Rows(day(3))));

            Assert.True(merge.Merge());

            Assert.Equal(Rows(day(9), day(8), day(7), day(6), day(5), day(4), day(3), day(2), day(1)), ReadAll(merge.MergedOutput));
        }

        // U1: begin, add string-keyed sets, end; the completion event carries the merged files.
        [Fact]
        public void BackgroundMerge_OfStringKeys_CompletesWithTheMergedSet()
        {
            string dir = NewDir("u1-async");
            MergeSort merge = NewMerge(dir, "bg");
            // DataType is left unset, so the keys must come out in plain alphabetical order of the
            // fruit names.
            merge.OnePassMerge = false;
            List<string> completed = null;
            // Starts at zero, so the Wait below blocks until the completion handler has run.
            SemaphoreSlim done = new SemaphoreSlim(0);
            merge.MergeComplete += files => { completed = files; done.Release(); };

            // The sets arrive only after the merge has begun, and EndMerge follows the last one;
            // this begin, add, end order is what is exercised.
            merge.BeginMerge();
            merge.AddFile(WriteSet(dir, "a", Rows("apple", "kiwi")));
            merge.AddFile(WriteSet(dir, "b", Rows("banana", "cherry", "plum")));
            merge.AddFile(WriteSet(dir, "c", Rows("date", "fig")));
            merge.EndMerge();

            // A bounded wait, so a merge that never completes fails instead of hanging the run.
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(Rows("apple", "banana", "cherry", "date", "fig", "kiwi", "plum"), ReadAll(completed));
            // The event is raised once per merge.
            Assert.False(done.Wait(TimeSpan.FromSeconds(1)));
        }

        // U1 mends: one side running out while the other holds a pending line, a line with an
        // empty key, and blank lines, in both pairwise and one-pass merges.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Merge_KeepsPendingLinesAndEmptyKeysAndSkipsBlankLines(bool onePass)
        {
            string dir = NewDir("u1-edges");
            MergeSort merge = NewMerge(dir, "edge");
            // Runs once pairwise and once in one pass, so both merge paths meet the same edge
            // cases.
            merge.OnePassMerge = onePass;
            merge.DataType = typeof(long);
            // Column 1 takes the key from the second field, so "x,1" has key 1.
            merge.Column = 1;
            // Set a runs out after 5 while set b still holds 6. Both sets contain a blank line,
            // and the expected output has none.
            merge.AddFile(WriteSet(dir, "a", new[] { "x,1", "", "y,5" }));
            merge.AddFile(WriteSet(dir, "b", new[] { "p,2", "p,3", "", "p,4", "p,6" }));

            Assert.True(merge.Merge());
            Assert.Equal(new[] { "x,1", "p,2", "p,3", "p,4", "y,5", "p,6" }, ReadAll(merge.MergedOutput));

            merge = NewMerge(dir, "empty");
            merge.OnePassMerge = onePass;
            merge.DataType = typeof(long);
            // The key column is back at 0 here. ",nokey" has an empty key and must be kept,
            // landing after "1,a" and before "2,b", rather than failing the parse.
            merge.AddFile(WriteSet(dir, "c", new[] { "1,a", ",nokey", "3,c" }));
            merge.AddFile(WriteSet(dir, "d", new[] { "2,b", "4,d" }));
            Assert.True(merge.Merge());
            Assert.Equal(new[] { "1,a", ",nokey", "2,b", "3,c", "4,d" }, ReadAll(merge.MergedOutput));
        }

        // U1: a key that is not a number stops the merge and removes what was written.
        [Fact]
        public void Merge_OfUnparsableKeys_FailsAndCleansUp()
        {
            string dir = NewDir("u1-bad");
            MergeSort merge = NewMerge(dir, "bad");
            merge.OnePassMerge = false;
            merge.DataType = typeof(long);
            // "one" cannot be read as a long, so the merge must report failure.
            merge.AddFile(WriteSet(dir, "a", Rows("one")));
            merge.AddFile(WriteSet(dir, "b", Rows(2)));
            // Starts as a non-null list, so the Null check proves the event still fires on failure
            // and passes null.
            List<string> completed = new List<string>();
            merge.MergeComplete += files => completed = files;

            Assert.False(merge.Merge());
            Assert.Null(merge.MergedOutput);
            Assert.Null(completed);
            // The input files are gone too: on failure the folder is left empty.
            Assert.Empty(Directory.GetFiles(dir));
        }

        // U2: headers in every file, an excluded column, a converted column, MaxLines splitting.
        [Fact]
        public void CsvReport_WithHeadersExcludedAndConvertedColumns_SplitsAtMaxLines()
        {
            string dir = NewDir("u2-csv");
            // Row "doc 1, final",secret,2048 has three fields. Column 1 ("secret") is excluded,
            // and its converter would throw, so passing proves excluded columns are never
            // converted. Column 2 becomes 2048 / 1024 = "2 KB".
            csvWriter writer = new csvWriter(dir, "Results")
            {
                Headers = "Name,Size",
                MaxLines = 2,
                ExcludeColumns = new[] { 1 },
                ConvertFields = new Dictionary<int, ValueConverter.ValueConverterInput>
                {
                    { 2, new ValueConverter.ValueConverterInput { converterInput = 1024L, convert = (unit, text) => long.Parse(text) / (long)unit + " KB" } },
                    { 1, new ValueConverter.ValueConverterInput { converterInput = null, convert = (unit, text) => throw new InvalidOperationException() } }
                }
            };
            for (int i = 1; i <= 5; i++)
            {
                // Quoting the name keeps its inner comma from starting a new column.
                Assert.True(writer.WriteLine(writer.HandleSpecialChars("doc " + i + ", final") + ",secret," + (i * 2048)));
            }
            writer.Close();

            // Five rows at two per file make three files. Each file repeats the header, and the
            // header does not count toward MaxLines.
            Assert.Equal(new[] { "Results_0.csv", "Results_1.csv", "Results_2.csv" }, writer.WrittenFiles.Select(Path.GetFileName));
            Assert.All(writer.WrittenFiles, f => Assert.Equal(dir, Path.GetDirectoryName(f)));
            Assert.Equal(new[] { "Name,Size", "\"doc 1, final\",2 KB", "\"doc 2, final\",4 KB" }, File.ReadAllLines(writer.WrittenFiles[0]));
            Assert.Equal(new[] { "Name,Size", "\"doc 3, final\",6 KB", "\"doc 4, final\",8 KB" }, File.ReadAllLines(writer.WrittenFiles[1]));
            Assert.Equal(new[] { "Name,Size", "\"doc 5, final\",10 KB" }, File.ReadAllLines(writer.WrittenFiles[2]));
        }

        // U2: csvWriter takes JSON lines as rows of their values, with the same column work.
        [Fact]
        public void CsvReport_OfJsonLines_WritesTheirValuesAsColumns()
        {
            string dir = NewDir("u2-csvjson");
            // A JObject row takes its values in property order (name, id, size), so excluding
            // column 1 drops id.
            csvWriter writer = new csvWriter(dir, "Rows") { ExcludeColumns = new[] { 1 } };
            writer.WriteLine(new JObject { ["name"] = "a \"quoted\", name", ["id"] = 7, ["size"] = 10 });
            writer.WriteLine(new JObject { ["name"] = "b", ["id"] = 8, ["size"] = 20 });
            writer.Close();

            // Embedded quotes are doubled and the whole value is quoted because it contains a
            // comma and quotes.
            Assert.Equal(new[] { "\"a \"\"quoted\"\", name\",10", "b,20" }, File.ReadAllLines(writer.WrittenFiles.Single()));
            // Commas inside quotes do not split; quotes are doubled but not added when asked not to.
            Assert.Equal(new[] { "\"x, \"\"y\"\"\"", "z", "" }, csvWriter.Split("\"x, \"\"y\"\"\",z,", ','));
            Assert.Equal("x, \"\"y\"\"", writer.HandleSpecialChars("x, \"y\"", false));
            Assert.Equal("\"say \"\"hi\"\"\"", writer.HandleSpecialChars("say \"hi\""));
        }

        // U2: a JSON-lines report holds each object written, in order, one per line, split at MaxLines.
        [Fact]
        public void JsonReport_WritesEachObjectInOrder()
        {
            string dir = NewDir("u2-json");
            // Three objects at two per file give one file of two lines and one of one.
            jsonWriter writer = new jsonWriter(dir, "Audit") { MaxLines = 2 };
            for (int i = 0; i < 3; i++)
            {
                Assert.True(writer.WriteLine(new JObject { ["id"] = i, ["user"] = "u" + i }));
            }
            writer.Close();
            // jsonWriter rejects a plain text line with NotSupportedException.
            Assert.Throws<NotSupportedException>(() => writer.WriteLine("text"));

            Assert.Equal(new[] { "Audit_0.json", "Audit_1.json" }, writer.WrittenFiles.Select(Path.GetFileName));
            Assert.Equal(new[] { 2, 1 }, writer.WrittenFiles.Select(f => File.ReadAllLines(f).Length));
            // Each line parses on its own as a JSON object, and reading the files in order gives
            // the ids back in write order.
            List<JObject> read = ReadAll(writer.WrittenFiles).Select(JObject.Parse).ToList();
            Assert.Equal(new[] { 0, 1, 2 }, read.Select(o => (int)o["id"]));
            Assert.Equal("u2", (string)read[2]["user"]);
        }

        // U3: three files read as one, line by line, to the end, and as bytes.
        [Fact]
        public void ThreeFiles_ReadAsOne()
        {
            string dir = NewDir("u3");
            List<string> files = WriteSet(dir, "part", new[] { "a1", "a2" }, new[] { "b1" }, new[] { "c1", "c2" });

            List<string> lines = new List<string>();
            List<string> names = new List<string>();
            // CurrentStreamName names the file the last line came from, so each line is checked
            // against its file.
            using (MultiStreamReader reader = new MultiStreamReader(files))
            {
                while (!reader.IsEndOfStream)
                {
                    lines.Add(reader.ReadLine());
                    names.Add(Path.GetFileName(reader.CurrentStreamName));
                }
            }
            Assert.Equal(new[] { "a1", "a2", "b1", "c1", "c2" }, lines);
            Assert.Equal(new[] { "part_0.csv", "part_0.csv", "part_1.csv", "part_2.csv", "part_2.csv" }, names);

            using (MultiStreamReader reader = new MultiStreamReader(files))
            {
                Assert.Equal("a1\na2\nb1\nc1\nc2\n", reader.ReadToEnd());
                // After the last file, reads end as a StreamReader's do.
                Assert.Equal(0, reader.Read(new char[8], 0, 8));
                Assert.Null(reader.ReadLine());
            }
            // The same set given as already opened streams reads the same way as when given as
            // paths.
            using (MultiStreamReader reader = new MultiStreamReader(files.Select(f => (Stream)File.OpenRead(f)).ToList()))
            {
                Assert.Equal("a1\na2\nb1\nc1\nc2\n", reader.ReadToEnd());
            }
            // MultiFileReader is itself a Stream, so an ordinary StreamReader reads the joined
            // content through it.
            using (MultiFileReader fileReader = new MultiFileReader(files))
            using (StreamReader text = new StreamReader(fileReader))
            {
                Assert.Equal("a1\na2\nb1\nc1\nc2\n", text.ReadToEnd());
            }

            // An empty file in the middle of the set is stepped over.
            List<string> withEmpty = WriteSet(dir, "gap", new[] { "a1", "a2" }, new string[0], new[] { "c1" });
            lines.Clear();
            using (MultiStreamReader reader = new MultiStreamReader(withEmpty))
            {
                while (!reader.IsEndOfStream)
                {
                    lines.Add(reader.ReadLine());
                }
            }
            Assert.Equal(new[] { "a1", "a2", "c1" }, lines);
            using (MultiFileReader fileReader = new MultiFileReader(withEmpty))
            {
                Assert.Equal("a1\na2\nc1\n", new StreamReader(fileReader).ReadToEnd());
                // ReadByte gives -1 once every file has been read.
                Assert.Equal(-1, fileReader.ReadByte());
            }
        }

        // U4: folders and files nested three deep: listing, copying, moving, hashing, cleaning up.
        [Fact]
        public void FileAndFolderHelpers_OnNestedFolders()
        {
            string root = NewDir("u4");
            string deep = Path.Combine(root, "a", "b", "c");
            // Three levels are made in one call, plus a second branch holding only empty folders
            // for the cleanup check.
            CVDirectory.CreateDirectory(deep);
            CVDirectory.CreateDirectory(Path.Combine(root, "a", "empty", "inner"));
            string top = Path.Combine(root, "top.txt");
            CVFile.WriteAllText(top, "hello");
            string leaf = Path.Combine(deep, "leaf.log");
            File.WriteAllText(leaf, "abc");

            Assert.True(CVDirectory.Exists(deep));
            // A linked folder is a reparse point: skipped unless the caller asks to follow it.
            string link = Path.Combine(root, "link");
            Directory.CreateSymbolicLink(link, deep);
            // By default the linked folder is not followed, so leaf.log is listed once. With false
            // the link is followed and leaf.log also appears through the link path. Excluding
            // root/a leaves only top.txt.
            Assert.Equal(new[] { top, leaf }, CVDirectory.GetAllFiles(root));
            Assert.Equal(new[] { top, Path.Combine(link, "leaf.log"), leaf }, CVDirectory.GetAllFiles(root, false));
            Assert.Equal(new[] { top }, CVDirectory.GetAllFiles(root, new HashSet<string> { Path.Combine(root, "a") }));
            // Only the immediate subfolders are returned, and the link counts as one; sorted
            // because no order is checked.
            Assert.Equal(new[] { Path.Combine(root, "a"), link }, CVDirectory.GetDirectories(root).OrderBy(d => d));
            Assert.Equal(new[] { leaf }, CVDirectory.GetFiles(deep, "*.log"));

            Assert.Equal("hello", CVFile.ReadAllText(top));
            // The hex MD5 of the three bytes written to leaf.log.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CVFile.GetMD5Hash(leaf));
            Assert.Equal(5UL, CVFile.GetSize(top));
            string copy = Path.Combine(deep, "copy.txt");
            Assert.True(CVFile.CopyFile(top, copy, false));
            // Copying with overwrite off returns false once the target exists.
            Assert.False(CVFile.CopyFile(top, copy, false));
            Assert.True(CVFile.MoveFile(copy, Path.Combine(root, "a", "moved.txt")));
            Assert.False(CVFile.Exists(copy));
            var info = CVFile.GetFileInfo(leaf);
            Assert.Equal(("leaf.log", ".log", deep), (info.FileName, info.Extension, info.Directory));
            // The extra flags do not change the name, extension or folder that are returned.
            info = CVFile.GetFileInfo(leaf, true, true);
            Assert.Equal(("leaf.log", ".log", deep), (info.FileName, info.Extension, info.Directory));
            Assert.Equal(deep, CVFile.GetParentDirectory(leaf));

            // Only the empty folders under the root go; a folder holding a file stays.
            Assert.True(CVDirectory.DeleteEmptyDirectoryRecursive(root));
            Assert.False(CVDirectory.Exists(Path.Combine(root, "a", "empty")));
            Assert.True(CVDirectory.Exists(deep));
            Assert.True(CVDirectory.Exists(link));
            // deep still holds leaf.log, so Delete leaves it in place.
            CVDirectory.Delete(deep);
            Assert.True(CVDirectory.Exists(deep));

            // Returns the number of files deleted: two exist and the third path does not.
            Assert.Equal(2, FileOperation.DeleteFileList(new List<string> { leaf, top, Path.Combine(root, "none") }, false));
            // deep is empty now, so TryDelete removes it.
            Assert.True(CVDirectory.TryDelete(deep));
            Assert.False(CVDirectory.Exists(deep));
            // Both '/' and the null character are replaced by '_'.
            Assert.Equal("a_b_c.txt", FileOperation.RemoveInvalidFileNameCharacter("a/b\0c.txt", '_'));

            // The default instance joins and splits with backslashes.
            PathImpl windows = new PathImpl();
            Assert.Equal(@"C:\data\x.txt", windows.CombinePath("C:", "data", "x.txt"));
            // The trailing backslash is dropped before the parent is taken.
            Assert.Equal(@"C:\data", windows.GetDirectoryName(@"C:\data\x.txt\"));
            Assert.Equal("x.txt", windows.GetFileName(@"C:\data\x.txt"));
            // Each separator is doubled, the colon is prefixed by one separator, and the result is
            // quoted. With "/" as separator, "/mnt/data:x" becomes "//mnt//data/:x" in the next
            // line.
            Assert.Equal("\"C\\:\\\\data\"", windows.FormatPath(@"C:\data"));
            Assert.Equal("\"//mnt//data/:x\"", new PathImpl("/").FormatPathNew("/mnt/data:x"));
        }

        /// <summary>
        /// Answers with the given statuses in turn and repeats the last once only one is left, so
        /// (InProgress, Downloaded) answers InProgress, then Downloaded from then on. Every
        /// InProgress answer runs onInProgress, and Calls counts every question.
        /// </summary>
        private class SteppedChecker : IDownloadStatusChecker
        {
            private readonly Queue<DownloadStatus> answers;
            private readonly Action onInProgress;
            public int Calls;

            public SteppedChecker(Action onInProgress, params DownloadStatus[] answers)
            {
                this.onInProgress = onInProgress;
                this.answers = new Queue<DownloadStatus>(answers);
            }

            public DownloadStatus CheckDownloadStatus()
            {
                Calls++;
                DownloadStatus status = answers.Count > 1 ? answers.Dequeue() : answers.Peek();
                if (status == DownloadStatus.DownloadInProgress && onInProgress != null)
                {
                    onInProgress();
                }
                return status;
            }
        }

        /// <summary>
        /// A 4-byte buffer forces many small reads, so a read has to cross the point where the file
        /// grows. The loop stops at the first read that returns 0.
        /// </summary>
        private static string ReadToEnd(Stream stream)
        {
            MemoryStream all = new MemoryStream();
            byte[] buffer = new byte[4];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                all.Write(buffer, 0, read);
            }
            return Encoding.UTF8.GetString(all.ToArray());
        }

        // U5: a file still being downloaded is read past its current end until the checker says done.
        [Fact]
        public void FileStream_WaitsForAnInProgressDownloadThenEnds()
        {
            // Sets the download wait value to 1 before the stream is made.
            TestEnvironment.SetRegistry(Constants.WEBSEARCH_CAT, "PartialStreamingWaitTimes", "1");
            string dir = NewDir("u5");
            string file = Path.Combine(dir, "download.bin");
            File.WriteAllText(file, "first;");
            // The first InProgress answer appends "second", so the stream has new bytes to read
            // past the old end. The Downloaded answer after that ends the read.
            SteppedChecker checker = new SteppedChecker(() => File.AppendAllText(file, "second"),
                DownloadStatus.DownloadInProgress, DownloadStatus.Downloaded);

            using (CVFileStream stream = new CVFileStream(file, 4, true, checker))
            {
                Assert.Equal("first;second", ReadToEnd(stream));
                Assert.False(stream.CanSeek);
                Assert.Throws<Exception>(() => stream.Write(new byte[1], 0, 1));
            }
            // One question at the first end of data, one at the second. The file is gone once the
            // stream is disposed.
            Assert.Equal(2, checker.Calls);
            Assert.False(File.Exists(file));
        }

        // U5: waiting ends after the configured number of tries, or at once without a checker.
        [Fact]
        public void FileStream_StopsWaitingAfterTheConfiguredTries()
        {
            TestEnvironment.SetRegistry(Constants.WEBSEARCH_CAT, "PartialStreamingWaitTimes", "1");
            string file = Path.Combine(NewDir("u5-wait"), "stalled.bin");
            File.WriteAllText(file, "part");
            // The checker always answers InProgress, so only the wait limit ends the read.
            SteppedChecker checker = new SteppedChecker(null, DownloadStatus.DownloadInProgress);
            using (CVFileStream stream = new CVFileStream(file, checker))
            {
                Assert.Equal("part", ReadToEnd(stream));
            }
            // With the setting at 1 the checker is asked twice before the read ends with what is
            // there. The file is kept here.
            Assert.Equal(2, checker.Calls);
            Assert.True(File.Exists(file));

            // With no checker the read ends at once at the end of the file.
            CVFileStream plain = new CVFileStream(file);
            Assert.Equal("part", ReadToEnd(plain));
            plain.Dispose();
            // Reading after Dispose throws InvalidDataException.
            Assert.Throws<InvalidDataException>(() => plain.Read(new byte[1], 0, 1));
        }

        // U5: an HTTP response body read through the auto-closing stream.
        [Fact]
        public void HttpStream_ReadsTheResponseBody()
        {
            // Binding port 0 lets the system pick a free port; the probe releases it so
            // HttpListener can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // Serves exactly one request with a fixed body and then closes the response.
                listener.BeginGetContext(ar =>
                {
                    HttpListenerContext context = listener.EndGetContext(ar);
                    byte[] body = Encoding.UTF8.GetBytes("streamed body");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);

#pragma warning disable SYSLIB0014
                HttpWebResponse response = (HttpWebResponse)WebRequest.Create("http://127.0.0.1:" + port + "/doc").GetResponse();
#pragma warning restore SYSLIB0014
                CVHttpStream stream = new CVHttpStream(response, null);
                Assert.Equal("streamed body", ReadToEnd(stream));
                stream.Close();
                Assert.Throws<InvalidDataException>(() => stream.Read(new byte[1], 0, 1));
                // A null response is refused at construction with a plain Exception.
                Assert.Throws<Exception>(() => new CVHttpStream(null, "x"));
            }
        }
    }
}
