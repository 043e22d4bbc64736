/*
 * Merges sets of sorted CSV files into one set sorted on one column; each queued set is a list of
 * split files read back as one stream. After AddFile calls, Merge does all the work synchronously,
 * while BeginMerge merges pairs on a background thread as sets arrive until EndMerge or
 * CancelMerge. Each pairwise merge takes two sets from the shared queue and enqueues one, so N
 * sets need N-1 merges. A cancel or any failure sets stopMerge, which makes each path delete
 * intermediate files; MergeComplete then reports the one remaining set or null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using DM2WebLib.Utils;

namespace DM2WebLib
{
    public class MergeSort
    {
        /// <summary>
        /// Receives MergedOutput: the files of the single fully merged set, or null when the merge
        /// stopped or did not end with exactly one set.
        /// </summary>
        public delegate void MergeCompletedEventHandler(List<string> mergedFiles);
        public bool SortAsc { get; set; }
        public Type DataType { get; set; }
        /// <summary>
        /// Zero-based index of the CSV field used as the sort key in every line.
        /// </summary>
        public int Column { get; set; }
        /// <summary>
        /// When true, Merge does one k-way pass instead of pairwise rounds, provided fewer sets are
        /// queued than the count read for ExportMaxFilesOnePassMerge.
        /// </summary>
        public bool OnePassMerge { get; set; }
        /// <summary>
        /// Caps in-flight pairwise merges in the background loop; each DoMerge round dequeues up to
        /// twice this many sets, so one round starts at most this many tasks.
        /// </summary>
        public int MaxParallelMerges { get; set; }
        public long SplitSize { get; set; }
        public string Prefix { get; set; }

        /// <summary>
        /// When set, the last merge writes through this writer instead of a fresh one, so the
        /// caller's writer decides how the final output is laid out; Merge creates one from DirPath
        /// and Prefix when only one set is queued.
        /// </summary>
        public csvWriter FinalWriter { get; set; }
        public string DirPath { get; set; }

        /// <summary>
        /// Only meaningful once merging has finished: it is the queue's single remaining set, and
        /// null after a stop or while none or several sets remain.
        /// </summary>
        public List<string> MergedOutput
        {
            get
            {
                if (!stopMerge && filesToMerge != null && filesToMerge.Count == 1)
                {
                    return filesToMerge.FirstOrDefault();
                }

                return null;
            }
        }
        #region private

        /// <summary>
        /// Set by Merge; lets IsFinalMerge route the last pair to FinalWriter and tells Run that
        /// Merge has already raised MergeComplete.
        /// </summary>
        private bool syncMerge = false;
        /// <summary>
        /// Set by BeginMerge or Merge; if EndMerge or CancelMerge arrives while it is false,
        /// nothing else will raise MergeComplete, so EndTheMerge cleans up and raises it itself.
        /// </summary>
        private bool mergeStarted = false;

        /// <summary>
        /// Number of pairwise merges started, incremented atomically at the start of each
        /// Merge2Files and compared with filesToMergeCount - 1 to detect the last merge.
        /// </summary>
        private int currentMergeCount = 0;
        /// <summary>
        /// Number of sets ever added; N added sets reach one set after N-1 pairwise merges.
        /// </summary>
        private int filesToMergeCount = 0;
        /// <summary>
        /// Incremented by DoMerge for each task it starts and decremented in Merge2Files' finally,
        /// so Run can hold back new rounds while MaxParallelMerges tasks are running.
        /// </summary>
        private int currentParallelMerges = 0;
        
        /// <summary>
        /// Shared by the caller thread through AddFile, the Run thread and the merge tasks; null
        /// until the first AddFile.
        /// </summary>
        private ConcurrentQueue<List<string>> filesToMerge;

        private System.Threading.Thread runThread;
        private CancellationTokenSource cancelMerge = new CancellationTokenSource();

        /// <summary>
        /// Volatile because the caller thread sets these while the Run loop and merge tasks read
        /// them without locking; endMerge asks pending merges to finish, stopMerge abandons them.
        /// </summary>
        private volatile bool endMerge;
        private volatile bool stopMerge;

        public event MergeSort.MergeCompletedEventHandler MergeComplete;

        #endregion

        #region constructor

        public MergeSort()
        {
            Init();
        }
        #endregion

        #region Protected

        /// <summary>
        /// Turns the one queued set into the final output: streams it through FinalWriter line by
        /// line, deletes the source files and enqueues the writer's files so MergedOutput returns
        /// them. Does nothing when FinalWriter is null.
        /// </summary>
        private void CopyToFinal()
        {
            if (FinalWriter != null)
            {
                List<string> file = null;
                filesToMerge.TryDequeue(out file);
                using (MultiStreamReader r = new MultiStreamReader(file))
                {
                    while (!r.IsEndOfStream)
                    {
                        FinalWriter.WriteLine(r.ReadLine());
                    }
                }

                FinalWriter.Close();
                DeleteFiles(file);
                filesToMerge.Enqueue(FinalWriter.WrittenFiles);
            }
        }

        /// <summary>
        /// Returns true when merging finished and false after a stop or failure; either way the
        /// finally raises MergeComplete, deleting intermediate files first on a stop. Run also
        /// calls it after EndMerge to finish the pending sets.
        /// </summary>
        public virtual bool Merge()
        {
            syncMerge = true;
            mergeStarted = true;
            try
            {
                if (filesToMerge.Count == 1)
                {
                    // just copy to final
                    FinalWriter = FinalWriter ?? new csvWriter(DirPath, Prefix);
                    CopyToFinal();
                }
                else
                {
                    // Example: with 10 queued sets and one-pass allowed, all 10 are merged in one
                    // k-way pass holding 10 open readers; at or above the configured count, sets
                    // are merged in rounds of pairs instead.
                    if (OnePassMerge && filesToMerge.Count < dmConf.GetWebSearchServerRegistrySettingAsNumber("ExportMaxFilesOnePassMerge", 50))
                    {
                        LogUtil.getLogger().DebugLvl("MergeSort:Merge", 2, "Starting OnePassMerge of {0} files...", filesToMerge.Count);
                        DoOnePassMerge();
                    }
                    else
                    {
                        LogUtil.getLogger().DebugLvl("MergeSort:Merge", 2, "Starting Parallel Merges of {0} files ...", filesToMerge.Count);
                        //do it synchronously till all files are merged

                        // if currentMergeCount == totalMergeCount - 1 and synchrorunMerge ==true -> the final merge is done synchronously
                        // if stopMerge ==true -> dont wait for all merges to be done just stop and break off.
                        while (currentMergeCount != filesToMergeCount - 1 && !stopMerge)
                        {
                            List<Task> mergeTasks = DoMerge();
                            if (mergeTasks != null)
                            {
                                Task.WaitAll(mergeTasks.ToArray());
                            }
                        }
                    }
                }

                LogUtil.getLogger().DebugLvl("MergeSort:Merge", 2, "All files merged or stop merge received, Breaking out of sync loop");
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException("MergeSort:Merge", ex);
                stopMerge = true;
                return false;
            }
            finally
            {
                if (stopMerge)
                {
                    //cleanup the intermidiate files
                    Cleanup();
                }

                FireMergeCompleted();
            }

            return !stopMerge;
        }

        /// <summary>
        /// Snapshots up to 2 x MaxParallelMerges sets, pairs them in queue order and starts one
        /// long-running task per pair. Returns null when fewer than two sets are queued.
        /// </summary>
        protected List<Task> DoMerge()
        {
            if (filesToMerge.Count <= 1)
                return null;

            List<Task> mergeTasks = new List<Task>();

            TaskFactory task = new TaskFactory(TaskCreationOptions.LongRunning, TaskContinuationOptions.None);

            // copy all the items of the queue to another structure.. this is so even if another filemerge has started ( which we still need to go has be
            // added before so i is not incremenated lot mmore than we expect.
            List<List<string>> copyList = new List<List<string>>();
            int count = filesToMerge.Count;
            // The count is read once, so sets enqueued by merges finishing meanwhile wait for the
            // next round.
            for (int i = 0; i < Math.Min(MaxParallelMerges * 2, count); i++)
            {
                List<string> f = null;
                filesToMerge.TryDequeue(out f);
                copyList.Add(f);
            }

            // i advances by two per pair; with an odd count the last set has no partner and goes
            // back to the queue. Example: three sets give one task for sets 0 and 1 and re-queue
            // set 2.
            for (int i = 0; i < copyList.Count; i++)
            {
                // Declared inside the loop, so each lambda captures its own pair index instead of
                // the shared counter i.
                int left = i;
                if (left + 1 < copyList.Count)
                {
                    i = i + 1;

                    Interlocked.Increment(ref currentParallelMerges);
                    LogUtil.getLogger().DebugLvl("MergeSort:DoMerge", 2, "Adding {0} and {1} to merge", copyList[left][0], copyList[left + 1][0]);
                    // Started with the cancel token, so a task that has not begun when CancelMerge
                    // cancels the token never runs.
                    mergeTasks.Add(task.StartNew(() => Merge2Files(copyList[left], copyList[left + 1]), cancelMerge.Token));
                    LogUtil.getLogger().DebugLvl("MergeSort:DoMerge", 2, "Added {0} and {1} to merge", copyList[left][0], copyList[left + 1][0]);
                }
                else
                {
                    filesToMerge.Enqueue(copyList[left]); //put the single file back
                }

            }

            return mergeTasks;
        }

        /// <summary>
        /// Returns negative, zero or positive. int and long keys are parsed with Convert.ToInt64,
        /// so "9" and "10" compare as the numbers 9 and 10; DateTime keys go through
        /// Convert.ToDateTime; any other DataType compares the raw strings. An unparsable key
        /// throws, which the calling merge treats as a failure and stops.
        /// </summary>
        protected int Compare(string leftCol, string rightCol)
        {
            int compared = 0;

            if (DataType == typeof(long) || DataType == typeof(int))
            {
                GenericCompare<long> comparer = new GenericCompare<long>();
                compared = comparer.Compare(Convert.ToInt64(leftCol), Convert.ToInt64(rightCol));
            }
            else if (DataType == typeof(DateTime))
            {
                GenericCompare<DateTime> comparer = new GenericCompare<DateTime>();
                compared = comparer.Compare(Convert.ToDateTime(leftCol), Convert.ToDateTime(rightCol));
            }
            else
            {
                GenericCompare<string> comparer = new GenericCompare<string>();
                compared = comparer.Compare(leftCol, rightCol);
            }


            return compared;
        }

        /// <summary>
        /// Deletes every set still queued; run on any stop so intermediate files are removed. Count
        /// is read once, so sets enqueued during the loop stay queued, and errors are only logged.
        /// </summary>
        protected void Cleanup()
        {
            try
            {
                // dequeue all the files .. and delete them
                if (filesToMerge != null)
                {
                    int count = filesToMerge.Count;
                    for (int i = 0; i < count; i++)
                    {
                        List<string> f = null;
                        filesToMerge.TryDequeue(out f);
                        DeleteFiles(f);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("MergeSort:Cleanup", 1, ex.Message);
            }
        }

        /// <summary>
        /// Files are removed only when dmConf.isDeleteFile() returns true; otherwise inputs and
        /// intermediates stay on disk.
        /// </summary>
        protected void DeleteFiles(List<string> files)
        {
            if (dmConf.isDeleteFile())
            {
                FileOperation.DeleteFileList(files, false);
            }
        }

        /// <summary>
        /// True for the (N-1)th merge once the run is ending, through Merge or EndMerge; with 4
        /// sets that is merge 3. In the open-ended background phase filesToMergeCount can still
        /// grow, so no merge counts as final there.
        /// </summary>
        protected bool IsFinalMerge()
        {
            return (currentMergeCount == (filesToMergeCount - 1)) && (syncMerge || endMerge);
        }

        /// <summary>
        /// Streams two sorted sets into one sorted set and enqueues it; both inputs are passed to
        /// DeleteFiles afterwards, whether the merge succeeded or not.
        /// </summary>
        protected void Merge2Files(List<string> file1, List<string> file2)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            // The incremented counter gives each output a distinct prefix, such as "Merge_3" for
            // the third merge, and IsFinalMerge reads it right after.
            string opPrefix = string.Format("{0}_{1}", Prefix, Interlocked.Increment(ref currentMergeCount));

            csvWriter opstr = null;
            MultiStreamReader webstr = null;
            MultiStreamReader prevstr = null;

            try
            {
                // if it is the last merge we use the finalWriter else we create a new csv writer
                if (IsFinalMerge())
                {
                    if (FinalWriter != null)
                    {
                        opstr = FinalWriter;
                        LogUtil.getLogger().DebugLvl("MergeSort:Merge2Files", 2, "Using final writer with split size {0}", opstr.MaxLines);
                    }
                }

                if (opstr == null)
                {
                    opstr = new csvWriter(DirPath, opPrefix);
                }

                //read the new metadata file as stream
                webstr = new MultiStreamReader(file1);

                //open previous metadata
                prevstr = new MultiStreamReader(file2);



                LogUtil.getLogger().DebugLvl("MergeSort:Merge2Files", 2, "Merging 2 set of files [{0}] and [{1}]", file1[0], file2[0]);
                string webdata = string.Empty;
                string prevdata = string.Empty;

                string webvalue = string.Empty;
                string prevvalue = string.Empty;

                bool nextwebLine = true;
                bool nextprevline = true;

                // A line is pulled only from the side that was written last; the other side keeps
                // its pending line, and a side whose stream has ended still compares while it holds
                // one. Ties go to file1, which keeps the merge stable.
                while (!(webstr.IsEndOfStream && prevstr.IsEndOfStream))
                {
                    // Cancellation surfaces as an OperationCanceledException, which the catch
                    // handles like any failure: stopMerge is set and files are removed.
                    cancelMerge.Token.ThrowIfCancellationRequested();

                    // Both sides still have either an unread stream or a line held back; otherwise
                    // one side is finished and the else branch drains the other.
                    if ((!webstr.IsEndOfStream || !nextwebLine) && (!prevstr.IsEndOfStream || !nextprevline))
                    {
                        if (nextwebLine)
                        {
                            webvalue = string.Empty;
                            webdata = string.Empty;
                            webdata = webstr.ReadLine();
                            if (!string.IsNullOrEmpty(webdata))
                            {
                                // The key is the Column-th field of the split line, while the
                                // whole line is what gets written.
                                webvalue = csvWriter.Split(webdata, ',')[Column];
                            }

                        }

                        if (nextprevline)
                        {

                            prevvalue = string.Empty;
                            prevdata = string.Empty;
                            prevdata = prevstr.ReadLine();
                            if (!string.IsNullOrEmpty(prevdata))
                            {
                                prevvalue = csvWriter.Split(prevdata, ',')[Column];
                            }

                        }

                        // A line with an empty key is not compared: it is written as it is (a blank
                        // line is dropped) and only its own side reads on; the other keeps its line.
                        if (string.IsNullOrEmpty(webvalue) || string.IsNullOrEmpty(prevvalue))
                        {
                            bool web = string.IsNullOrEmpty(webvalue);
                            string data = web ? webdata : prevdata;
                            if (!string.IsNullOrEmpty(data))
                            {
                                opstr.WriteLine(data);
                            }
                            if (web) webdata = string.Empty; else prevdata = string.Empty;
                            nextwebLine = web;
                            nextprevline = !web;
                        }
                        else
                        {
                            int comparison = Compare(webvalue, prevvalue);

                            // Ascending example: keys 5 and 2 compare positive, so file2's line is
                            // written and file1 keeps its 5 for the next round; descending, the
                            // same keys write file1's line.
                            if (SortAsc && comparison <= 0 || !SortAsc && comparison >= 0)
                            {
                                opstr.WriteLine(webdata);
                                webdata = string.Empty;
                                nextprevline = false;
                                nextwebLine = true;
                            }
                            else
                            {
                                opstr.WriteLine(prevdata);
                                prevdata = string.Empty;
                                nextprevline = true;
                                nextwebLine = false;
                            }
                        }
                    }
                    else
                    {
                        // Once one side is exhausted with no line pending, the other side's pending
                        // line is flushed and its rest copied verbatim, since it is already sorted.
                        if (webstr.IsEndOfStream)
                        {
                            if (!string.IsNullOrEmpty(prevdata))
                            {
                                opstr.WriteLine(prevdata);
                                prevdata = string.Empty;
                            }

                            while (!prevstr.IsEndOfStream)
                            {
                                opstr.WriteLine(prevstr.ReadLine());
                            }

                            // Leaving here skips the loop test; a line still pending on the other
                            // side is written by the leftover checks below.
                            break;
                        }
                        else if (prevstr.IsEndOfStream)
                        {
                            if (!string.IsNullOrEmpty(webdata))
                            {
                                opstr.WriteLine(webdata);
                                webdata = string.Empty;
                            }
                            while (!webstr.IsEndOfStream)
                            {
                                opstr.WriteLine(webstr.ReadLine());
                            }
                            break;
                        }
                    }
                }//end while

                //left over values
                if (!string.IsNullOrEmpty(prevdata))
                {
                    // Covers a line read but not yet written when both streams end together.
                    // Example, ascending: file1 keys 1 and 3, file2 key 2; after 1 and then 2 are
                    // written, both streams are read out and the loop ends with 3 still in
                    // webdata, written here.
                    opstr.WriteLine(prevdata);
                }

                if (!string.IsNullOrEmpty(webdata))
                {
                    opstr.WriteLine(webdata);
                }

                opstr.Close();

                // The merged set joins the queue as one entry, ready to pair with another set in a
                // later round or to be the final output when it is the last.
                filesToMerge.Enqueue(opstr.WrittenFiles);
            }
            catch (Exception ex)
            {
                // This runs inside a task, so the failure is not rethrown; setting stopMerge is
                // what ends Merge's loop and Run's loop.
                LogUtil.getLogger().logException("MergeSort:Merge2Files", ex);
                stopMerge = true;
            }
            finally
            {
                if (webstr != null)
                    webstr.Close();

                if (prevstr != null)
                    prevstr.Close();

                if (opstr != null)
                    opstr.Close();

                // Decremented on every exit, success or failure, so Run's MaxParallelMerges check
                // does not wait on a merge that has ended.
                Interlocked.Decrement(ref currentParallelMerges);

                if (stopMerge)
                {
                    //cleanup the intermidiate files
                    LogUtil.getLogger().DebugLvl("MergeSort:Merge2Files", 2, "Stop Merge received. Clean up all merged files");
                    // On a stop the whole queue is deleted, along with this merge's own output
                    // even if it was already enqueued.
                    Cleanup();
                    DeleteFiles(opstr.WrittenFiles);
                }

                DeleteFiles(file1);
                DeleteFiles(file2);
                watch.Stop();
            }

            LogUtil.getLogger().DebugLvl("MergeSort:Merge2Files", 2, "Time taken {0}", watch.ElapsedMilliseconds);
        }

        /// <summary>
        /// K-way merge that reads each queued set (all its split files) as one stream, skipping
        /// blank lines. Each round scans every current line, picks the smallest value (largest
        /// when descending), writes that line and advances only its reader.
        /// </summary>
        public void DoOnePassMerge()
        {
            DateTime startTime = DateTime.Now;
            csvWriter opstr = null;
            // Writes through FinalWriter when one is set, otherwise through a new writer under
            // DirPath and Prefix.
            if (FinalWriter != null)
            {
                opstr = FinalWriter;
            }

            if (opstr == null)
            {
                opstr = new csvWriter(DirPath, Prefix);
            }

            // Every queued set gets one reader and one current line; the count is read once,
            // before dequeuing.
            int readers = filesToMerge.Count;
            MultiStreamReader[] sreaders = new MultiStreamReader[readers];
            string[] Line = new string[readers];

            List<string> files = new List<string>();
            for (int i = 0; i < readers; i++)
            {
                List<string> file = null;
                filesToMerge.TryDequeue(out file);
                files.AddRange(file);
                sreaders[i] = new MultiStreamReader(file);
                Line[i] = ReadNextLine(sreaders[i]);
            }
            LogUtil.getLogger().DebugLvl("MergeSort:DoOnePassMerge", 2, "Merging files {0} ", string.Join(";", files.ToArray()));
            try
            {
                // isEOF is true while at least one reader still holds a line; the loop stops after
                // a round in which every slot is null.
                bool isEOF = true;
                while (isEOF)
                {
                    isEOF = false;
                    string rowToWrite = null;
                    int rowToWriteIndex = 0;
                    for (int i = 0; i < readers; i++)
                    {
                        if (!string.IsNullOrEmpty(Line[i]))
                        {
                            isEOF = true;
                            string value = csvWriter.Split(Line[i], ',')[Column];
                            // A line with an empty key is written as it comes, as the pairwise merge
                            // writes it.
                            if (string.IsNullOrEmpty(value))
                            {
                                rowToWriteIndex = i;
                                break;
                            }
                            // rowToWrite holds the best key so far, not the row; while it is null
                            // the first candidate is taken. Ascending example with current keys 7,
                            // 3, 5: 7 is taken, 3 replaces it, 5 does not, so reader 1's line is
                            // written and only reader 1 reads on.
                            int comparison = Compare(rowToWrite, value);
                            if (rowToWrite == null || ((SortAsc && comparison > 0) || (!SortAsc && comparison < 0)))
                            {
                                rowToWrite = value;
                                rowToWriteIndex = i;
                            }
                        }
                    }

                    //write the row
                    if (!string.IsNullOrEmpty(Line[rowToWriteIndex]))
                        opstr.WriteLine(Line[rowToWriteIndex]);

                    // In the final round no slot holds a line, so index 0 is re-read from its
                    // exhausted reader, which yields null again, and the loop ends.
                    Line[rowToWriteIndex] = ReadNextLine(sreaders[rowToWriteIndex]);
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException("MergeSort:DoOnePassMerge", ex);
                stopMerge = true;
            }
            finally
            {
                LogUtil.getLogger().DebugLvl("MergeSort:DoOnePassMerge", 2, "Time taken: {0}", (DateTime.Now - startTime).TotalMilliseconds);
                foreach (StreamReader s in sreaders)
                {
                    s.Close();
                }

                DeleteFiles(files);
                opstr.Close();
                // The output set is enqueued even after a failure; when called from Merge with
                // stopMerge set, Merge's finally deletes it along with the rest of the queue.
                filesToMerge.Enqueue(opstr.WrittenFiles);
            }
        }

        /// <summary>
        /// The next non-blank line of the set, or null at its end.
        /// </summary>
        private static string ReadNextLine(MultiStreamReader reader)
        {
            string line = null;
            while (string.IsNullOrEmpty(line) && !reader.IsEndOfStream)
            {
                line = reader.ReadLine();
            }
            return string.IsNullOrEmpty(line) ? null : line;
        }

        /// <summary>
        /// Defaults: ascending string comparison on column 0, one-pass allowed, two parallel
        /// merges, prefix "Merge", and the restore folder from configuration as output directory.
        /// </summary>
        protected void Init()
        {
            DataType = typeof(string);
            SortAsc = true;
            Column = 0;
            SplitSize = -1;
            MaxParallelMerges = 2;
            OnePassMerge = true;
            Prefix = "Merge";
            DirPath = dmConf.getRestoreFolderPath();
        }

        /// <summary>
        /// Handler exceptions are logged and swallowed, so the completion paths in Merge, Run and
        /// EndTheMerge never throw from here.
        /// </summary>
        protected void FireMergeCompleted()
        {
            try
            {
                if (MergeComplete != null)
                {
                    MergeComplete(MergedOutput);
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("FireMergeCOmpleted", 1, ex.Message);
            }
        }

        /// <summary>
        /// Body of the thread started by BeginMerge. It polls once a second while fewer than two
        /// sets are queued or MaxParallelMerges merges are running, and otherwise starts another
        /// DoMerge round. EndMerge makes it wait for started tasks and hand the remaining sets to
        /// Merge; CancelMerge makes it cancel and wait.
        /// </summary>
        protected virtual void Run()
        {
            try
            {
                List<Task> mergeTasks = new List<Task>();

                while (!endMerge && !stopMerge)
                {
                    // A single set cannot be paired, so the loop waits for AddFile or a finishing
                    // merge to supply a partner.
                    if (filesToMerge == null || filesToMerge.Count <= 1)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }

                    if (currentParallelMerges < MaxParallelMerges)
                    {
                        // Every round's merges are kept, so the end waits for all of them.
                        mergeTasks.AddRange(DoMerge() ?? new List<Task>());
                    }
                    else
                    {
                        //let some merges complete
                        Thread.Sleep(1000);
                    }
                }

                if (endMerge && !stopMerge)
                {
                    LogUtil.getLogger().DebugLvl("MergeSort:Run", 2, "End Merge received.. Wait for current merges to complete ..");
                    // wait for all tasks to complete
                    Task.WaitAll(mergeTasks.ToArray());
                    LogUtil.getLogger().DebugLvl("MergeSort:Run", 2, "Completing pending merges if any... ");
                    // complete all merges
                    Merge();
                    LogUtil.getLogger().DebugLvl("MergeSort:Run", 2, "All pending merge tasks completed...");

                }
                else if (stopMerge)
                {
                    LogUtil.getLogger().DebugLvl("MergeSort:Run", 2, "Cancelling all pending merges and waiting for tasks to complete...");
                    // cancel current merges
                    if (!cancelMerge.IsCancellationRequested)
                    {
                        // Tasks not yet started are cancelled, and running ones stop at their next
                        // ThrowIfCancellationRequested; waiting for all of them means no merge is
                        // still writing when Cleanup runs.
                        cancelMerge.Cancel(false);
                        Task.WaitAll(mergeTasks.ToArray());
                    }
                    LogUtil.getLogger().DebugLvl("MergeSort:Run", 2, "All pending merge tasks cancelled...");
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().logException("MergeSort:Run", ex);
                stopMerge = true;
            }
            finally
            {
                if (stopMerge)
                {
                    //cleanup the intermidiate files
                    Cleanup();
                }

                // Merge() has raised the event already when it completed the pending merges.
                if (!syncMerge)
                {
                    FireMergeCompleted();
                }
            }
        }
        #endregion

        #region Public

        /// <summary>
        /// Starts the background merge loop once; later calls do nothing while runThread is set.
        /// </summary>
        public virtual void BeginMerge()
        {
            if (runThread == null)
            {
                runThread = new Thread(Run);
                runThread.Start();
                mergeStarted = true;
            }
        }

        public virtual void EndMerge()
        {
            EndTheMerge(false);
        }

        /// <summary>
        /// stopReceived true means cancel. When neither BeginMerge nor Merge has run, nothing else
        /// will raise MergeComplete, so this deletes the queued sets and raises it at once; the
        /// handler then receives null because the queue is empty.
        /// </summary>
        protected void EndTheMerge(bool stopReceived)
        {
            // Assigned on every call, so the Run loop sees the new state on its next pass.
            stopMerge = stopReceived;
            if (!stopMerge)
            {
                LogUtil.getLogger().DebugLvl("MergeSort:EndTheMerge", 1, "EndMerge received .. All pending merges will be completed");
                endMerge = true;
            }
            else
            {
                LogUtil.getLogger().DebugLvl("MergeSort:EndTheMerge", 1, "CancelMerge received .. All pending merges will be cancelled");
            }

            if (!mergeStarted)
            {
                LogUtil.getLogger().DebugLvl("MergeSort:EndTheMerge", 1, "EndMerge received without starting the merge.. Signalling MergeCompleted");
                // BeginMerge was never called ..fire the merge completed
                Cleanup();
                FireMergeCompleted();
            }
        }

        public virtual void CancelMerge()
        {
            EndTheMerge(true);
        }

        /// <summary>
        /// Each call queues one set of split files read back as one stream and raises the total
        /// that decides when the last merge is reached; after a cancel, sets are refused.
        /// </summary>
        public virtual void AddFile(List<string> files)
        {
            if (stopMerge)
            {
                // if cancel merge is done do not accept any new files
                LogUtil.getLogger().DebugLvl("MergeSort:AddFile", 1, "Merge cancellation in progress.. Not accepting new files {0}", files[0]);
                return;
            }

            if (filesToMerge == null)
                filesToMerge = new ConcurrentQueue<List<string>>();

            filesToMerge.Enqueue(files);
            Interlocked.Increment(ref filesToMergeCount);
        }

        #endregion
    }
}
