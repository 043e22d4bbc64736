using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DM2WebLib.Utils;
using Newtonsoft.Json.Linq;

namespace DM2WebLib
{
    public class csvWriter : ReportWriter
    {
        /// <summary>
        /// The data being written does not persist column headers. Hence the Writer
        /// should be capable of writing them in every new file it is streaming onto
        /// </summary>
        public string Headers { get; set; }

        /// <summary>
        /// The file being streamed can have columns not required for the consumer.
        /// Array of indices of the column being streamed to exclude. If not specified,
        /// everything in the input stream will be spit out.
        /// </summary>
        public int[] ExcludeColumns { get; set; }

        public bool TransformFields { get; set; }

        protected override string FileExt
        {
            get { return "csv"; }
        }

        public csvWriter(string p, string prefix) : base(p, prefix)
        {
        }

        protected override void OnNewWriter()
        {
            if (!string.IsNullOrEmpty(Headers))
            {
                currentWriter.WriteLine(Headers);
            }
        }

        // If input csv line does not need any processing on the input to cut some columns,
        // simply pass through
        protected override string ProcessLine(string line)
        {
            string processedLine = line;
            if (!string.IsNullOrEmpty(line))
            {
                // The line is only split and rejoined when some column work is needed, so
                // pass-through lines keep their exact original text.
                if ((ExcludeColumns != null && ExcludeColumns.Length != 0) ||
                    (ConvertFields != null && ConvertFields.Count > 0))
                {
                    List<string> columns = Split(line, ',').ToList();
                    if (ExcludeColumns != null && ExcludeColumns.Length != 0)
                    {
                        // Columns are marked for being removed. for each of those columns, 
                        // change the content to some Dummy string. CVExclude is the dummy key.
                        foreach (int col in ExcludeColumns)
                        {
                            if (col >= 0 && col < columns.Count)
                            {
                                columns[col] = "CVExclude";
                            }
                        }
                    }

                    if (ConvertFields != null && ConvertFields.Count > 0)
                    {
                        foreach (int col in ConvertFields.Keys)
                        {
                            // Out-of-range indices are ignored, so a short line keeps all its
                            // columns instead of failing.
                            if (col >= 0 && col < columns.Count)
                            {
                                // Process the column, only if not processed for removal already
                                if (ExcludeColumns == null || !ExcludeColumns.Contains(col))
                                {
                                    columns[col] =
                                        ConvertFields[col].convert(ConvertFields[col].converterInput, columns[col])
                                            .ToString();
                                }
                            }
                        }
                    }
                    // Remove all the dummy keys marked by ExcludeColumns
                    columns.RemoveAll(s => s == "CVExclude");
                    processedLine = string.Join(",", columns);
                }
            }
            return processedLine;
        }

        // A JSON line becomes a text line of its values in order (quoted as the csv needs), then
        // takes the same column exclusion and conversion.
        protected override string ProcessLine(JObject jobj)
        {
            return ProcessLine(string.Join(",", jobj.Properties().Select(p => HandleSpecialChars(p.Value.ToString()))));
        }

        private readonly string[] specialChars = new[] {",", "\r\n", "\n", "\""};

        public override string HandleSpecialChars(string str, bool encloseInDoubleQuotes = true)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Embedded quotes are doubled before any enclosing quotes are added, so a"b
                // becomes a""b.
                if (str.Contains("\""))
                {
                    str = str.Replace("\"", "\"" + "\"");
                }

                // Quoting is only added when the value holds a comma, line break or double quote. With
                // encloseInDoubleQuotes false, quotes are still doubled but the value is not
                // wrapped.
                if (encloseInDoubleQuotes && specialChars.Any(s => str.Contains(s)))
                {
                    str = string.Format("\"{0}\"", str);
                }
            }
            return str;
        }

        public virtual void WriteMultipleLines(string str)
        {
            using (StringReader reader = new StringReader(str))
            {
                string szLine;
                while ((szLine = reader.ReadLine()) != null)
                {
                    WriteLine(szLine);
                }
            }
        }

        /// <summary>
        /// Split is defined to split csv text into individual data strings.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        public static string[] Split(string str, char ch)
        {
            int ndx = 0;
            List<int> indices = new List<int>();
            bool isQuoted = false;
            // Scan each line for commas.
            foreach (char c in str)
            {
                // Every quote toggles the state. A doubled quote "" toggles twice, so escaped
                // quotes inside a quoted field leave the state unchanged.
                if (c == '\"')
                {
                    isQuoted = !isQuoted;
                }

                if (!isQuoted && c == ch)
                {
                    indices.Add(ndx);
                }

                ndx++;
            }

            // n separators give n+1 fields, so an empty line returns one empty string and a
            // trailing comma yields an empty last field.
            List<string> strs = new List<string>();

            int lastBreak = 0;
            foreach (int index in indices)
            {
                strs.Add(str.Substring(lastBreak, index - lastBreak));
                lastBreak = index + 1;
            }

            // Get the last column
            strs.Add(str.Substring(lastBreak));

            LogUtil.getLogger().DebugLvl("csvSplit", 20, string.Join(";", strs.ToArray()));
            return strs.ToArray();
        }
    }

    public class jsonWriter : ReportWriter
    {
        public jsonWriter(string path, string fileprefix) : base(path, fileprefix)
        {
        }

        protected override string FileExt => "json";

        protected override string ProcessLine(string str)
        {
            // The JSON writer only accepts JObject input; the string overloads throw so a string
            // cannot be written to it by mistake.
            throw new NotSupportedException();
        }

        protected override string ProcessLine(JObject jobj)
        {
            return jobj.ToString(Newtonsoft.Json.Formatting.None);
        }

        public override bool WriteLine(string str)
        {
            throw new NotSupportedException();
        }

        public override string HandleSpecialChars(string str, bool encloseInDoubleQuotes = true)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Abstract class for writing reports in CSV or other formats
    /// </summary>
    public abstract class ReportWriter
    {
        /// <summary>
        /// Check if the report should be split into multiple files. 
        /// Specified the maximum number of rows in each file if -1 then there is no limit on number of lines
        /// in each file
        /// </summary>
        public long MaxLines { get; set; }

        /// <summary>
        /// The key is the column index; it is read by csvWriter.ProcessLine, and columns that are
        /// also excluded are never converted.
        /// </summary>
        public Dictionary<int, ValueConverter.ValueConverterInput> ConvertFields { get; set; }

        /// <summary>
        /// List of files being written. Persisted by the consumer class for being processed as
        /// individual distinct file or multiple files. Every instance of the distinct report writer should
        /// have a list of only files it has created.
        /// </summary>
        public List<string> WrittenFiles
        {
            get
            {
                return writtenFiles;
            }
        }

        /// <summary>
        /// Internal raw reference to the written file list to not break the interface during write and 
        /// simultaneously make available the list to the calling API as outputs once the write completes
        /// </summary>
        protected List<string> writtenFiles;

        /// <summary>
        /// Indicates the current file being written is the n'th generated file. Used for naming unique file files
        /// </summary>
        protected int writerIndex;

        // Getter is intentionally made private
        private FileStream GetNewStream()
        {
            // The name has the form path/prefix_N.ext, e.g. path/Results_0.csv then Results_1.csv,
            // joined with the platform's separator.
            string fileName = Path.Combine(path, string.Format("{0}_{1}.{2}", filePrefix, writerIndex++, FileExt));
            if (writtenFiles == null)
            {
                writtenFiles = new List<string>();
            }
            writtenFiles.Add(fileName);
            // FileShare.Read lets readers open a file while it is still being written.
            return new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
        }

        protected string path = string.Empty;
        protected string filePrefix = string.Empty;

        /// <summary>
        /// Input blocking collection to be consumed by a processing thread which blocks on 
        /// events on this collection
        /// </summary>
        protected BlockingCollection<string> strings = new BlockingCollection<string>(ExportConstants.MaxObjectsInQueue);

        /// <summary>
        /// Each writer starts one worker thread, tied to whichever WriteLine overload is called
        /// first, and that thread drains only its own queue. Mixing string and JObject writes on
        /// one instance leaves the other queue unread.
        /// </summary>
        protected BlockingCollection<JObject> jobjects = new BlockingCollection<JObject>(ExportConstants.MaxObjectsInQueue);

        /// <summary>
        /// current StreamWriter being used to write to the file
        /// </summary>
        protected StreamWriter currentWriter;

        /// <summary>
        /// Number of lines written to the current file
        /// Will be reset as the MaxLines is set
        /// </summary>
        protected long currentLines;

        protected Thread processThread;

        public abstract string HandleSpecialChars(string str, bool encloseInDoubleQuotes = true);

        protected bool error;

        //The total number of records that get written
        protected long totalRecordsWritten = 0;

        protected abstract string FileExt { get; }

        protected abstract string ProcessLine(string str);

        protected abstract string ProcessLine(JObject jobj);

        /// <summary>
        /// Construct a ReportWriter object writing files with the given prefix under the given path.
        /// MaxLines = -1 by default
        /// </summary>
        protected ReportWriter(string p, string prefix)
        {
            path = p;
            filePrefix = prefix;
            MaxLines = -1;
        }

        private StreamWriter CurrentWriter
        {
            get
            {
                // The counter is raised before this check and counts the lines already in the file
                // plus this one, so with MaxLines 500000 a file holds 500,000 data lines, plus any
                // header, before the next file starts.
                if (currentWriter == null || ((MaxLines != -1) && (currentLines > MaxLines)))
                {
                    if (currentWriter != null)
                    {
                        currentWriter.Close();
                    }
                    currentLines = 1; // the line being written is the new file's first
                    currentWriter = new StreamWriter(GetNewStream());
                    // Headers are written after the counter reset, so the header line is not
                    // counted toward MaxLines.
                    OnNewWriter();
                }


                return currentWriter;
            }
        }


        protected virtual void OnNewWriter()
        {
            //Carry out required actions
        }

        /// <summary>
        /// Worker thread for processing,
        /// </summary>
        protected void Process()
        {
            do
            {
                string str = null;
                // The loop polls with a 10 ms sleep instead of a blocking Take, and only ends
                // after Close marks the queue complete and it is drained.
                if (strings.TryTake(out str))
                {
                    WriteLineInternal(str);
                }
                else
                {
                    Thread.Sleep(10);
                }
            } while (!strings.IsCompleted);

            // Close the underlying writers
            if (currentWriter != null)
            {
                currentWriter.Close();
            }
        }

        protected void ProcessJObject()
        {
            do
            {
                try
                {
                    // Take throws once the collection is completed and empty. That exception is
                    // expected at shutdown and is caught below.
                    JObject jobj = jobjects.Take();

                    if (jobj != null)
                    {
                        WriteLineInternal(jobj);
                    }
                }
                catch (Exception e)
                {
                    if (e is OperationCanceledException || e is InvalidOperationException)
                    {
                        LogUtil.getLogger().DebugLvl(nameof(ReportWriter) + ":" + nameof(ProcessJObject), 4,
                            "Collection is marked complete.. So processing to close the writer");
                    }
                    else
                    {
                        LogUtil.getLogger().logException(nameof(ReportWriter) + ":" + nameof(ProcessJObject), e);
                    }
                }
            }
            while (!jobjects.IsCompleted);

            // Close the underlying writers
            currentWriter?.Close();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="jobj"></param>
        /// <returns></returns>
        public virtual bool WriteLine(JObject jobj)
        {
            if (processThread == null)
            {
                processThread = new Thread(ProcessJObject);
                processThread.Start();
            }
            jobjects.Add(jobj);

            // This reports errors from lines already written by the worker, not from this line,
            // which is still queued.
            return !error;
        }

        public virtual bool WriteLine(string str)
        {
            if (processThread == null)
            {
                processThread = new Thread(Process);
                processThread.Start();
            }
            strings.Add(str);
            return !error;
        }

        /// <summary>
        /// Internal wrapper to line writing on the CSV
        /// </summary>
        /// <param name="str"></param>
        protected virtual void WriteLineInternal(string str)
        {
            // The counters rise even when the write fails, so totalRecordsWritten counts attempts,
            // not successful writes.
            currentLines++;
            totalRecordsWritten++;
            try
            {
                CurrentWriter.WriteLine(ProcessLine(str));
            }
            catch (Exception e)
            {
                LogUtil.getLogger().DebugLvl("csvWriter:WriteLineInternal", 1, "Failed to write to csv {0}", e.Message);

                error = true;
            }
        }

        /// <summary>
        /// Internal wrapper to line writing on the CSV
        /// </summary>
        /// <param name="jobj"></param>
        protected virtual void WriteLineInternal(JObject jobj)
        {
            currentLines++;
            totalRecordsWritten++;
            try
            {
                CurrentWriter.WriteLine(ProcessLine(jobj));
            }
            catch (Exception e)
            {
                LogUtil.getLogger().DebugLvl("csvWriter:WriteLineInternal", 1, "Failed to write to csv {0}", e.Message);

                error = true;
            }
        }


        /// <summary>
        /// API that can be called by a dervied class if a write without a Newline needs to be passed onto csv
        /// </summary>
        /// <param name="str"></param>
        public virtual void Write(string str)
        {
            // This runs on the caller's thread and bypasses the queue, so it may interleave with
            // lines still pending for the worker.
            CurrentWriter.Write(ProcessLine(str));
        }


        /// <summary>
        /// Both queues are completed so either worker kind exits. Join waits until pending lines
        /// are flushed and the file is closed, so WrittenFiles is only complete after Close
        /// returns.
        /// </summary>
        public virtual void Close()
        {
            strings.CompleteAdding();
            jobjects.CompleteAdding();
            LogUtil.getLogger().DebugLvl(nameof(ReportWriter) + ":" + nameof(Close), 2,
                "Waiting for Process thread to return after writing pending contents to file and closing the writer");
            if (processThread != null)
            {
                processThread.Join();
            }
            LogUtil.getLogger().DebugLvl(nameof(ReportWriter) + ":" + nameof(Close), 1,
                $"[{totalRecordsWritten}] records are written to file streams");
        }
    }
}
