/*
 * Uploads the files from a problem-import run and then reports the run as a behavior log, using
 * two background threads keyed on the lower-cased path of the source document. Setting a local
 * path on an ImportLogItem clears that path's URL and wakes the data thread. The data thread
 * uploads each missing file and stores the returned URL. Once uploads succeed, or a Message is
 * set, the logging thread is woken. That thread sends each item whose Message or Success is set,
 * then marks it Logged. Logged items move from s_logs to s_loggedRecord, so the same document is
 * not tracked again. The threads start on demand and end when no work is left.
 */
using Newtonsoft.Json;
using Rain.Logs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Rain.ProblemImport
{
    /// <summary>
    /// 导入题本分析日志
    /// </summary>
    public class ImportLogItem : BehaviorItem
    {
        /// <summary>
        /// Local file paths are not serialized; the server receives only the matching URLs, which
        /// the data thread fills in after uploading.
        /// </summary>
        private string _localWord;
        private string _localInput;
        private string _localOutput;
        private string _message;

        public string WordUrl;
        public string InputUrl;
        public string OutputUrl;

        /// <summary>
        /// Set once the item has been sent, or dropped because its document disappeared; both
        /// threads skip Logged items.
        /// </summary>
        [JsonIgnore]
        internal bool Logged = false;

        public ImportLogItem(int action, DateTime? start, DateTime? end, bool? success) : base(action, start, end, success)
        {

        }

        [JsonIgnore]
        internal string LocalWord
        {
            get
            {
                return _localWord;
            }

            set
            {
                // A change only in letter case counts as no change, which matches the lower-cased
                // keys used by ImportLog.
                if (!string.Equals(_localWord, value, StringComparison.OrdinalIgnoreCase))
                {
                    // The old URL belongs to the previous file, so it is cleared to make the data
                    // thread upload the new one.
                    WordUrl = null;
                    _localWord = value;
                    // Setting a path to null also comes here, but registration and wake-up happen
                    // only while LocalWord is non-empty.
                    ImportLog.InitDataThread(this);
                }
            }
        }

        [JsonIgnore]
        internal string LocalInput
        {
            get
            {
                return _localInput;
            }

            set
            {
                if (!string.Equals(_localInput, value, StringComparison.OrdinalIgnoreCase))
                {
                    InputUrl = null;
                    _localInput = value;
                    ImportLog.InitDataThread(this);
                }
            }
        }

        [JsonIgnore]
        internal string LocalOutput
        {
            get
            {
                return _localOutput;
            }

            set
            {
                if (!string.Equals(_localOutput, value, StringComparison.OrdinalIgnoreCase))
                {
                    OutputUrl = null;
                    _localOutput = value;
                    ImportLog.InitDataThread(this);
                }
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                if (!string.Equals(_message, value, StringComparison.OrdinalIgnoreCase))
                {
                    _message = value;
                    // A non-empty Message marks the item as ready to send, so the logging thread
                    // is woken instead of the data thread.
                    ImportLog.InitLogThread();
                }
            }
        }
    }

    public static class ImportLog
    {
        /// <summary>
        /// Each thread is replaced with a new one whenever it has ended and more work arrives.
        /// </summary>
        private static Thread s_dataThread = null;
        private static object s_dataLocker = new object();
        private static Thread s_logThread = null;
        private static object s_logLocker = new object();
        /// <summary>
        /// Items still being uploaded or sent, keyed by the lower-cased document path.
        /// </summary>
        private static Dictionary<string, ImportLogItem> s_logs = new Dictionary<string, ImportLogItem>();
        /// <summary>
        /// Items already finished; a document path found here is not registered again.
        /// </summary>
        private static Dictionary<string, ImportLogItem> s_loggedRecord = new Dictionary<string, ImportLogItem>();

        public static void InitDataThread(ImportLogItem log)
        {
            // Without a login, or without a document path, nothing is tracked.
            if (!Globals.ThisAddIn.IsLogin || string.IsNullOrEmpty(log.LocalWord))
            {
                return;
            }

            // Registration needs an unknown path, an existing file and a free lock; if the data
            // thread holds the lock, the item is not added on this call.
            if (!s_logs.ContainsKey(log.LocalWord.ToLower()) && !s_loggedRecord.ContainsKey(log.LocalWord.ToLower())
                && System.IO.File.Exists(log.LocalWord) && Monitor.TryEnter(s_dataLocker))
            {
                try
                {
                    s_logs[log.LocalWord.ToLower()] = log;
                    Monitor.PulseAll(s_dataLocker);
                }
                finally
                {
                    Monitor.Exit(s_dataLocker);
                }
            }

            try
            {
                // A thread that has ended is replaced; one that is still running only gets pulsed.
                if (!IsDataThreadAlive())
                {
                    try
                    {
                        s_dataThread = new Thread(StartDataPreparing);
                        s_dataThread.IsBackground = true;
                        s_dataThread.Start();
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("ImportLog InitDataThread s_dataThread Error: " + ex.ToString(), Definations.LogLevel.Warn, null);
                    }
                }
                else if (Monitor.TryEnter(s_dataLocker))
                {
                    try
                    {
                        Monitor.PulseAll(s_dataLocker);
                    }
                    finally
                    {
                        Monitor.Exit(s_dataLocker);
                    }
                }
            }
            catch { }
        }

        public static bool IsDataThreadAlive()
        {
            return s_dataThread != null && s_dataThread.IsAlive;
        }

        public static void StopDataThread()
        {
            try
            {
                if (IsDataThreadAlive())
                {
                    s_dataThread.Abort();
                }
            }
            catch { }
        }

        /// <summary>
        /// The whole loop runs inside s_dataLocker, so registration through TryEnter fails while a
        /// pass is running and succeeds only while the thread waits.
        /// </summary>
        public static void StartDataPreparing()
        {
            Utils.UploadConfig cfg = null;
            Utils.UploadClient client = null;
            while (true)
            {
                lock (s_dataLocker)
                {
                    try
                    {
                        // No items left, so the thread ends; the next InitDataThread starts a new
                        // one.
                        if (s_logs.Count == 0)
                        {
                            break;
                        }

                        // The upload config is fetched again when it is older than 30 minutes; if
                        // fetching fails, the thread exits rather than retrying.
                        if (cfg == null || (DateTime.UtcNow - cfg.start).TotalMinutes > 30)
                        {
                            try
                            {
                                cfg = Utils.GetUploadConfig("ppt_slide", true);
                            }
                            catch (ThreadAbortException)
                            {
                                cfg = null;
                                throw;
                            }
                            catch
                            {
                                cfg = null;
                                break;
                            }
                        }
                        // A new client is made whenever the config object changes, so a refreshed
                        // config always gets its own client.
                        if (client == null || cfg != client.upToken)
                        {
                            client = Utils.UploadClient.MakeUploadClient(cfg);
                        }
                        int preparingCount = 0;
                        int uploadCount = 0;
                        int logCount = 0;
                        // Uploads happen while the lock is held, one item and up to three files
                        // per pass.
                        for (int i = 0; i < s_logs.Count; i++)
                        {
                            try
                            {
                                string key = s_logs.Keys.ElementAt(i);
                                ImportLogItem item = s_logs[key];
                                if (item.Logged)
                                {
                                    continue;
                                }
                                if (string.IsNullOrEmpty(item.WordUrl) && !string.IsNullOrEmpty(item.LocalWord))
                                {
                                    // A document that has vanished cannot be reported, so the item
                                    // is marked Logged and is never sent.
                                    if (!System.IO.File.Exists(item.LocalWord))
                                    {
                                        item.LocalWord = null;
                                        item.Logged = true;
                                        continue;
                                    }
                                    // An empty URL means the upload failed; the URL stays empty
                                    // and the file is tried again on a later pass.
                                    string url = Utils.PutFileWithKey(client, item.LocalWord, true);
                                    if (!string.IsNullOrEmpty(url))
                                    {
                                        item.WordUrl = url;
                                        uploadCount++;
                                    }
                                }
                                if (string.IsNullOrEmpty(item.InputUrl) && !string.IsNullOrEmpty(item.LocalInput))
                                {
                                    if (!System.IO.File.Exists(item.LocalInput))
                                    {
                                        // A missing input or output file is only forgotten; the
                                        // item itself stays pending.
                                        item.LocalInput = null;
                                    }
                                    else
                                    {
                                        string url = Utils.PutFileWithKey(client, item.LocalInput, true);
                                        if (!string.IsNullOrEmpty(url))
                                        {
                                            item.InputUrl = url;
                                            uploadCount++;
                                        }
                                    }
                                }
                                if (string.IsNullOrEmpty(item.OutputUrl) && !string.IsNullOrEmpty(item.LocalOutput))
                                {
                                    if (!System.IO.File.Exists(item.LocalOutput))
                                    {
                                        item.LocalOutput = null;
                                    }
                                    else
                                    {
                                        string url = Utils.PutFileWithKey(client, item.LocalOutput, true);
                                        if (!string.IsNullOrEmpty(url))
                                        {
                                            item.OutputUrl = url;
                                            uploadCount++;
                                        }
                                    }
                                }

                                // Only items with no Message and no result are counted; an item
                                // with either is left to the logging thread.
                                if (string.IsNullOrEmpty(item.Message) && !item.Success.HasValue)
                                {
                                    // A missing local path means the import is still producing
                                    // files, so the thread should wait for the next path to be
                                    // set.
                                    if (string.IsNullOrEmpty(item.LocalWord) || string.IsNullOrEmpty(item.LocalInput) || string.IsNullOrEmpty(item.LocalOutput))
                                    {
                                        preparingCount++;
                                    }
                                    // All paths are known but some upload is still missing, so
                                    // another pass is worth trying.
                                    if (string.IsNullOrEmpty(item.WordUrl) || string.IsNullOrEmpty(item.InputUrl) || string.IsNullOrEmpty(item.OutputUrl))
                                    {
                                        logCount++;
                                    }
                                }
                            }
                            catch (ThreadAbortException tae)
                            {
                                throw tae;
                            }
                            catch { }
                        }
                        // For example, one upload succeeds and another item still lacks its output
                        // path: the logging thread is woken, and this loop passes again straight
                        // away.
                        if (uploadCount > 0)
                        {
                            InitLogThread();
                        }
                        else if (preparingCount > 0)
                        {
                            // Waits inside the lock until a property setter calls InitDataThread
                            // and pulses.
                            Monitor.Wait(s_dataLocker);
                        }
                        else if (logCount > 0)
                        {
                            // Retries at once, without waiting, until the uploads succeed or the
                            // files disappear.
                            continue;
                        }
                        else
                        {
                            // Nothing left to upload or wait for, so the thread ends.
                            break;
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        break;
                    }
                    catch
                    {
                        break;
                    }
                }
            }
        }

        public static void InitLogThread()
        {
            if (!Globals.ThisAddIn.IsLogin)
            {
                return;
            }
            // Starts or wakes the logging thread only when there are tracked items.
            if (s_logs.Count > 0)
            {
                try
                {
                    if (!IsLogThreadAlive())
                    {
                        try
                        {
                            s_logThread = new Thread(StartLogging);
                            s_logThread.IsBackground = true;
                            s_logThread.Start();
                        }
                        catch (Exception ex)
                        {
                            Globals.ThisAddIn.log("ImportLog InitLogThread s_logThread Error: " + ex.ToString(), Definations.LogLevel.Warn, null);
                        }
                    }
                    else if (Monitor.TryEnter(s_logLocker))
                    {
                        try
                        {
                            // TryEnter keeps a caller, such as the data thread holding
                            // s_dataLocker, from blocking; if the logging thread is mid-pass, no
                            // pulse is sent.
                            Monitor.PulseAll(s_logLocker);
                        }
                        finally
                        {
                            Monitor.Exit(s_logLocker);
                        }
                    }
                }
                catch { }
            }
        }

        public static bool IsLogThreadAlive()
        {
            return s_logThread != null && s_logThread.IsAlive;
        }

        public static void StopLogThread()
        {
            try
            {
                if (IsLogThreadAlive())
                {
                    s_logThread.Abort();
                }
            }
            catch { }
            // After the abort, Logged items are kept as finished and every other tracked item is
            // dropped; this is skipped if the data thread holds the lock.
            if (s_logs.Count > 0 && Monitor.TryEnter(s_dataLocker))
            {
                try
                {
                    foreach (var item in s_logs)
                    {
                        if (item.Value.Logged)
                        {
                            s_loggedRecord[item.Key] = item.Value;
                        }
                    }
                    s_logs.Clear();
                }
                finally
                {
                    Monitor.Exit(s_dataLocker);
                }
            }
        }

        /// <summary>
        /// Locks are taken in the order s_logLocker then s_dataLocker, and s_dataLocker is held
        /// only to copy the list.
        /// </summary>
        public static void StartLogging()
        {
            while (true)
            {
                lock (s_logLocker)
                {
                    try
                    {
                        int preparingCount = 0;
                        int loggingCount = 0;
                        int failedCount = 0;
                        List<ImportLogItem> pending;
                        lock (s_dataLocker)
                        {
                            pending = s_logs.Values.ToList();
                        }
                        for (int i = 0; i < pending.Count; i++)
                        {
                            try
                            {
                                ImportLogItem item = pending[i];
                                // Items already sent are skipped; they are moved to s_loggedRecord
                                // after the loop ends.
                                if (item.Logged)
                                {
                                    continue;
                                }
                                // With neither a message nor a result the import is unfinished, so
                                // the item is left for a later pass.
                                if (string.IsNullOrEmpty(item.Message) && !item.Success.HasValue)
                                {
                                    preparingCount++;
                                    continue;
                                }
                                loggingCount++;
                                // A failed send leaves Logged false, so the item is tried again on
                                // the next pass.
                                item.Logged = BehaviorLogManager.SendLog(item);
                                if (!item.Logged)
                                {
                                    failedCount++;
                                }
                            }
                            catch (ThreadAbortException tae)
                            {
                                throw tae;
                            }
                            catch { }
                        }
                        if (loggingCount > 0)
                        {
                            // Waits only when every send failed: three sent and three failed waits
                            // for a pulse, while three sent and one failed loops again at once.
                            if (loggingCount <= failedCount)
                            {
                                Monitor.Wait(s_logLocker);
                            }
                            continue;
                        }
                        else if (preparingCount > 0)
                        {
                            // Waits until a Message is set or an upload finishes and pulses this
                            // lock.
                            Monitor.Wait(s_logLocker);
                            continue;
                        }
                        else
                        {
                            // Nothing left to send or wait for, so the thread leaves the loop and
                            // moves finished items.
                            break;
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        return;
                    }
                    catch
                    {
                        break;
                    }
                }
            }
            // If the data thread holds the lock, the move is skipped, and finished items stay in
            // s_logs until a later run of this thread.
            if (s_logs.Count > 0 && Monitor.TryEnter(s_dataLocker))
            {
                try
                {
                    foreach (var key in s_logs.Keys.ToList())
                    {
                        if (s_logs.ContainsKey(key) && s_logs[key].Logged)
                        {
                            // Moving the item keeps its document from being registered again and
                            // shrinks the set the data thread walks.
                            s_loggedRecord[key] = s_logs[key];
                            s_logs.Remove(key);
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    return;
                }
                catch { }
                finally
                {
                    Monitor.Exit(s_dataLocker);
                }
            }
        }
    }
}
