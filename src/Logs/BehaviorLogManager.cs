/*
 * Records timed user actions and appends each finished one to a log file under the temp folder,
 * using one below-normal background thread. Callers use Log to add an entry, or to fill in the
 * start, end or result of an entry they added earlier, and then pulse the writer. The writer takes
 * entries strictly in list order. It saves the next one only when the network is reported
 * available and that entry has an end time. After saving, it nulls the saved slots and waits for
 * the next pulse. All of this state is shared under _uploadLocker. SendLog is a separate helper
 * that PUTs one entry as JSON to the configured log URL.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;

namespace Rain.Logs
{
    internal static class BehaviorLogManager
    {
        /// <summary>
        /// Guards _logList and both seek fields, and is also the monitor the writer thread waits
        /// on.
        /// </summary>
        private static readonly object _uploadLocker = new object();
        private static readonly string SUBDIR = "RainClassroom" + System.IO.Path.DirectorySeparatorChar + "log";
        private static bool IsNetworkOK = true;
        /// <summary>
        /// Entries are never removed, only set to null once written, so an index returned by Log
        /// keeps pointing at the same entry.
        /// </summary>
        private static List<BehaviorItem> _logList = new List<BehaviorItem>();
        /// <summary>
        /// Index of the next entry to write; every entry below it has already been saved.
        /// </summary>
        private static int _uploadSeek = 0;
        /// <summary>
        /// Entries below this index have been nulled; it trails _uploadSeek and catches up whenever
        /// the writer goes idle.
        /// </summary>
        private static int _releaseSeek = 0;
        private static Thread _putThread = null;
        /// <summary>
        /// Built on the first successful SaveLog and then reused, so one run of the process appends
        /// to a single file.
        /// </summary>
        private static string _curLogFile = null;

        static BehaviorLogManager()
        {
            // Subscribing before the writer starts means a network change can wake the writer as
            // soon as entries are pending.
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
            Initialize();
        }

        private static void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            IsNetworkOK = e.IsAvailable;
            if (IsNetworkOK && _uploadSeek < _logList.Count)
            {
                // TryEnter keeps the network event from blocking; if the lock is busy, no pulse is
                // sent from here.
                if (Monitor.TryEnter(_uploadLocker))
                {
                    try
                    {
                        Monitor.PulseAll(_uploadLocker);
                    }
                    finally
                    {
                        Monitor.Exit(_uploadLocker);
                    }
                }
            }
        }

        /// <summary>
        /// With index INDEX_NEWCREATE (-1) a new entry is added and its index returned; otherwise
        /// the entry at index gets the times and result that are given (a written entry is left
        /// alone). The writer thread is woken either way. A failure is only logged, so recording
        /// never stops the action being recorded.
        /// </summary>
        public static int Log(int index, int action, DateTime? start, DateTime? end = null, bool? success = null)
        {
            try
            {
                // The new entry is built before taking the lock, so only the list change happens
                // while the lock is held.
                BehaviorItem newItem = index == BehaviorLog.INDEX_NEWCREATE ? new BehaviorItem(action, start, end, success) : null;
                lock (_uploadLocker)
                {
                    // An update is applied only to an entry that has not been written yet (index
                    // at or above _uploadSeek); for other indexes nothing changes, though the
                    // writer is still pulsed.
                    if (newItem != null)
                    {
                        _logList.Add(newItem);
                        index = _logList.Count - 1;
                    }
                    else if (index >= _uploadSeek && index < _logList.Count && _logList[index] != null)
                    {
                        BehaviorItem item = _logList[index];
                        if (start.HasValue)
                        {
                            item.SetStart(start.Value);
                        }
                        if (end.HasValue)
                        {
                            item.SetEnd(end.Value);
                        }
                        if (success.HasValue)
                        {
                            item.Success = success;
                        }
                    }
                    // Wakes the writer, which is waiting when nothing was ready; an entry that
                    // just got its end time can now be saved.
                    Monitor.PulseAll(_uploadLocker);
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("BehaviorLogManager Log Error: " + ex.ToString(), Definations.LogLevel.Warn, null);
            }
            // If an exception is thrown before the entry is added, the caller gets back the index
            // it passed in, such as INDEX_NEWCREATE.
            return index;
        }

        private static void Initialize()
        {
            try
            {
                _putThread = new Thread(StartPutLog);
                _putThread.Priority = ThreadPriority.BelowNormal;
                _putThread.IsBackground = true;
                _putThread.Start();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("BehaviorLogManager Initialize Error: " + ex.ToString(), Definations.LogLevel.Warn, null);
            }
        }

        private static void Quit()
        {
            if (_putThread != null && _putThread.IsAlive)
            {
                _putThread.Abort();
            }
        }

        private static void StartPutLog()
        {
            while (true)
            {
                try
                {
                    // If the lock is busy, the loop simply tries again at once instead of
                    // blocking.
                    if (Monitor.TryEnter(_uploadLocker))
                    {
                        try
                        {
                            // An entry with no end yet blocks every later one: if entries 0 to 4
                            // exist and entry 2 is still open, entries 3 and 4 wait even when they
                            // are finished.
                            if (IsNetworkOK && _uploadSeek < _logList.Count && !string.IsNullOrEmpty(_logList[_uploadSeek].End))
                            {
                                if (SaveLog(_logList[_uploadSeek]))
                                {
                                    _uploadSeek++;
                                }
                                else
                                {
                                    // Holds the lock for one second before the same entry is tried
                                    // again, so Log callers wait during that time too.
                                    Thread.Sleep(1000);
                                }
                                continue;
                            }
                            // Runs only when nothing is ready to write, and clears every written
                            // slot in one pass before waiting.
                            while (_releaseSeek < _uploadSeek)
                            {
                                _logList[_releaseSeek] = null;
                                _releaseSeek++;
                            }
                            Monitor.Wait(_uploadLocker);
                        }
                        finally
                        {
                            Monitor.Exit(_uploadLocker);
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch { }
            }
        }

        internal static bool SaveLog(BehaviorItem log)
        {
            try
            {
                if (string.IsNullOrEmpty(_curLogFile))
                {
                    _curLogFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "RainClassroom" + System.IO.Path.DirectorySeparatorChar + "log");
                    if (!System.IO.Directory.Exists(_curLogFile))
                    {
                        System.IO.Directory.CreateDirectory(_curLogFile);
                    }
                    // The file name uses the UTC time of the first save, which gives one file per
                    // run.
                    _curLogFile = System.IO.Path.Combine(_curLogFile, string.Format("rain_{0}.log", DateTime.UtcNow.ToString("yyyy_MM_dd_HH_mm_ss")));
                }
                System.IO.File.AppendAllText(_curLogFile, log.ToString());
                return true;
            }
            catch { }
            return false;
        }

        internal static bool SendLog(BehaviorItem log)
        {
            // The entry is sent as JSON with the active user's cookie and is counted as sent only
            // when the response reports OK.
            if (Utils.PutJSON(Conf.Config.LOG_URL, Globals.ThisAddIn.ActiveUser.Cookie, log, 100000).OK)
            {
                try
                {
                    return true;
                }
                catch (ThreadAbortException tae)
                {
                    throw tae;
                }
                catch { }
            }
            return false;
        }
    }
}
