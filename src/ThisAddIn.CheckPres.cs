/*
 * Checks PowerPoint presentations before the add-in starts a slide show on them, and reports which
 * presentations are open. Each public entry point first checks whether it runs on the add-in
 * dispatcher thread. If not, it re-enters itself through a blocking Dispatcher.Invoke, so all
 * interop calls happen on that thread. CheckPresentation and CheckSpecifiedPresentation find a
 * presentation, either the active one or one matched by path, and pass it to CheckPresProperties.
 * That method returns null for final or read-only files and gives the reason through out flags.
 * ShowPresentation uses these checks, then adjusts settings and runs the show.
 */
namespace Rain
{
    using Microsoft.Office.Interop.PowerPoint;
    using Rain.Definations;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    public sealed partial class ThisAddIn
    {
        // Methods
        public Presentation CheckActivePresentation(Presentation pres = null)
        {
            try
            {
                // Returns the given presentation, or the active one when null, after the final and
                // read-only checks; the flags are thrown away. Exceptions are swallowed, so pres
                // keeps whatever value it last held.
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    bool isFinal, isReadOnly;
                    pres = CheckPresentation(out isFinal, out isReadOnly, pres);
                }
                else
                {
                    // Off the dispatcher thread, the same method runs through a blocking Invoke,
                    // and the lambda writes the result back into the captured pres parameter.
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        pres = CheckActivePresentation(pres);
                    });
                }
            }
            catch { }
            return pres;
        }

        public Presentation CheckPresentation(out bool isFinal, out bool isReadOnly, Presentation pres = null, bool showErr = true)
        {
            // Both flags are set first because every path out of the method, including the
            // swallowed exceptions, must assign the out parameters.
            isFinal = false;
            isReadOnly = false;
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    if (pres == null)
                    {
                        try
                        {
                            // Reading ActivePresentation throws when there is no active
                            // presentation, for example while only a protected-view window is
                            // open; the catch below handles that case.
                            pres = Application.ActivePresentation;
                        }
                        catch
                        {
                            pres = null;
                            // The protected-view prompt is tried only outside WPP and only when
                            // showErr is set. Reading ActiveProtectedViewWindow can itself throw,
                            // so it has its own empty catch.
                            if (showErr && AppVersion != ApplicationVersion.WPP)
                            {
                                try
                                {
                                    if (Application.ActiveProtectedViewWindow.Active == Microsoft.Office.Core.MsoTriState.msoTrue)
                                        MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_PPT_ERRORMSG_PROTECTEDWINDOW, RainData.Properties.Resources.String_GENERAL_PROMPT, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                                }
                                catch { }
                            }
                        }
                    }
                    // A null pres also goes through CheckPresProperties, which returns null and
                    // leaves both flags false. A caller can tell a missing presentation from a
                    // final or read-only one only by those flags.
                    pres = CheckPresProperties(out isFinal, out isReadOnly, pres, showErr);
                }
                else
                {
                    // Out parameters cannot be captured in a lambda, so the flags are collected in
                    // locals and copied after the synchronous Invoke returns.
                    bool isFinal2 = false;
                    bool isReadOnly2 = false;
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        pres = CheckPresentation(out isFinal2, out isReadOnly2, pres, showErr);
                    });
                    isFinal = isFinal2;
                    isReadOnly = isReadOnly2;
                }
            }
            catch { }
            return pres;
        }

        public Presentation CheckSpecifiedPresentation(out bool isFinal, out bool isReadOnly, string path, bool showErr = true)
        {
            isFinal = false;
            isReadOnly = false;
            Presentation pres = null;
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    // A null or empty path skips the search and leaves pres null, so the method
                    // returns null with both flags false.
                    if (!string.IsNullOrEmpty(path))
                    {
                        try
                        {
                            var procs = Application.Presentations;
                            int count = procs.Count;
                            // Presentations is a 1-based COM collection. The loop compares each
                            // FullName with path, ignoring case, and stops at the first match.
                            for (int i = 1; i <= count; i++)
                            {
                                // A presentation whose FullName cannot be read is skipped rather
                                // than ending the search.
                                try
                                {
                                    if (string.Equals(path, procs[i].FullName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        pres = procs[i];
                                        break;
                                    }
                                }
                                catch { }
                                // This line runs only when the entry did not match or threw, so
                                // pres stays null unless the loop left through break.
                                pres = null;
                            }
                        }
                        catch
                        {
                            pres = null;
                        }
                    }
                    pres = CheckPresProperties(out isFinal, out isReadOnly, pres, showErr);
                }
                else
                {
                    bool isFinal2 = false, isReadOnly2 = false;
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        pres = CheckSpecifiedPresentation(out isFinal2, out isReadOnly2, path, showErr);
                    });
                    isFinal = isFinal2;
                    isReadOnly = isReadOnly2;
                }
            }
            catch { }
            return pres;
        }
        /// <summary>
        /// Rejects a presentation that cannot be edited and reports why. It returns null with
        /// isFinal set when the presentation is marked final, and null with isReadOnly set when
        /// ReadOnly is anything other than msoFalse. Otherwise it returns the same object. A null
        /// input returns null with both flags false. Each rejection shows a prompt only when
        /// showErr is true.
        /// </summary>
        static Presentation CheckPresProperties(out bool isFinal, out bool isReadOnly, Presentation pres, bool showErr = true)
        {
            isFinal = false;
            isReadOnly = false;
            if (pres != null)
            {
                try
                {
                    if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                    {
                        try
                        {
                            if (pres.Final)
                            {
                                if (showErr)
                                    MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_PPT_ERRORMSG_FINALPRESENTATION, RainData.Properties.Resources.String_GENERAL_PROMPT, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                                pres = null;
                                isFinal = true;
                            }
                            else if (pres.ReadOnly != Microsoft.Office.Core.MsoTriState.msoFalse)
                            {
                                if (showErr)
                                    MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_PPT_ERRORMSG_READONLYPRESENTATION, RainData.Properties.Resources.String_GENERAL_PROMPT, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                                pres = null;
                                isReadOnly = true;
                            }
                            else
                            {
                                try
                                {
                                    // Writing Saved back to itself leaves the state unchanged, but
                                    // the write throws on a presentation that cannot be modified.
                                    // A throw here is therefore treated as read-only even though
                                    // ReadOnly reported msoFalse.
                                    pres.Saved = pres.Saved;
                                }
                                catch
                                {
                                    if (showErr)
                                        MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_PPT_ERRORMSG_READONLYPRESENTATION, RainData.Properties.Resources.String_GENERAL_PROMPT, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                                    pres = null;
                                    isReadOnly = true;
                                }
                            }
                        }
                        catch
                        {
                            // Any other COM failure drops the presentation without setting either
                            // flag.
                            pres = null;
                        }
                    }
                    else
                    {
                        bool isFinal2 = false, isReadOnly2 = false;
                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                        {
                            pres = CheckPresProperties(out isFinal2, out isReadOnly2, pres, showErr);
                        });
                        isFinal = isFinal2;
                        isReadOnly = isReadOnly2;
                    }
                }
                catch { }
            }
            return pres;
        }

        /// <summary>
        /// Returns the names, without extension, of all open presentations and sets curname to the
        /// active one's name, or an empty string when there is none. Name is preferred and FullName
        /// is the fallback. For example, "Lesson 3.pptx" yields "Lesson 3". Presentations whose
        /// name comes out empty are left out.
        /// </summary>
        public List<string> GetPresNames(out string curname)
        {
            var names = new List<string>();
            var curName = string.Empty;
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    try
                    {
                        var pres = Globals.ThisAddIn.Application.ActivePresentation;
                        var str = pres.Name;
                        if (string.IsNullOrEmpty(str)) str = pres.FullName;
                        if (!string.IsNullOrEmpty(str)) str = Path.GetFileNameWithoutExtension(str);
                        if (!string.IsNullOrEmpty(str))
                            curName = str;
                    }
                    catch { }
                    // Count is read again on each pass. A presentation that throws while being
                    // read is skipped, so the list can be shorter than Count.
                    for (int i = 1; i <= Globals.ThisAddIn.Application.Presentations.Count; i++)
                    {
                        try
                        {
                            var pres = Globals.ThisAddIn.Application.Presentations[i];
                            var str = pres.Name;
                            if (string.IsNullOrEmpty(str)) str = pres.FullName;
                            if (!string.IsNullOrEmpty(str)) str = Path.GetFileNameWithoutExtension(str);
                            if (!string.IsNullOrEmpty(str))
                                names.Add(str);
                        }
                        catch { }
                    }
                }
                else
                {
                    // On another thread, the call is repeated on the dispatcher and its list is
                    // appended to the still-empty local list. curName is a local, not an out
                    // parameter, so it can be passed as out inside the lambda.
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        names.AddRange(GetPresNames(out curName));
                    });
                }
            }
            catch { }
            curname = curName;
            return names;
        }

        /// <summary>
        /// Converts a time to whole milliseconds since s_baseTime, dropping any fraction. Local
        /// times are converted to UTC first; Utc and Unspecified values are used as they are.
        /// </summary>
        internal static long GetTimeStamp(DateTime time)
        {
            if (time.Kind == DateTimeKind.Local)
                time = time.ToUniversalTime();
            return (long)(time - s_baseTime).TotalMilliseconds;
        }
        /// <summary>
        /// Builds a PresentationInfo for every open presentation, plus one for the active
        /// presentation. curpres is never null: when the active one is missing or fails, it is a
        /// new empty PresentationInfo.
        /// </summary>
        internal List<PresentationInfo> GetPresInfos(out PresentationInfo curpres)
        {
            var infos = new List<PresentationInfo>();
            PresentationInfo curPres = null;
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    try
                    { GetPresInfo(out curPres, Globals.ThisAddIn.Application.ActivePresentation); }
                    catch { }
                    PresentationInfo tpres = null;
                    // Only entries for which GetPresInfo succeeds are added, so presentations with
                    // no usable name are left out.
                    for (int i = 1; i <= Globals.ThisAddIn.Application.Presentations.Count; i++)
                    {
                        try
                        {
                            tpres = null;
                            if (GetPresInfo(out tpres, Globals.ThisAddIn.Application.Presentations[i]))
                            {
                                if (tpres != null) infos.Add(tpres);
                            }
                        }
                        catch { }
                    }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        infos.AddRange(GetPresInfos(out curPres));
                    });
                }
            }
            catch { }
            if (curPres != null)
            {
                curpres = curPres;
            }
            else
            {
                curpres = new PresentationInfo();
            }
            return infos;
        }
        /// <summary>
        /// Fills a PresentationInfo with the full path, the name without extension and the opening
        /// time. It returns false and leaves presInfo null when no name can be derived.
        /// </summary>
        internal bool GetPresInfo(out PresentationInfo presInfo, Presentation pres)
        {
            var retResult = false;
            presInfo = null;
            try
            {
                var tempPresInfo = new PresentationInfo();
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    tempPresInfo.Path = pres.FullName;
                    var str = pres.Name;
                    if (string.IsNullOrEmpty(str)) str = pres.FullName;
                    if (!string.IsNullOrEmpty(str)) str = Path.GetFileNameWithoutExtension(str);
                    if (!string.IsNullOrEmpty(str))
                    {
                        tempPresInfo.Name = str;
                        // OpenAt comes from PresOpenedAtTable when the presentation is recorded
                        // there. Otherwise it is the current UTC time, so an unrecorded
                        // presentation reports a new value on each call.
                        if (PresOpenedAtTable.ContainsKey(pres))
                        {
                            tempPresInfo.OpenAt = PresOpenedAtTable[pres];
                        }
                        else
                        {
                            tempPresInfo.OpenAt = GetTimeStamp(DateTime.UtcNow);
                        }
                        retResult = true;
                    }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        // The recursive call on the dispatcher fills tempPresInfo, which is copied
                        // to presInfo below only when the call succeeded.
                        retResult = GetPresInfo(out tempPresInfo, pres);
                    });
                }
                if (retResult)
                    presInfo = tempPresInfo;
            }
            catch { }
            return retResult;
        }
        /// <summary>
        /// loadingMask is cast to a WPF Window so it can be hidden.
        /// </summary>
        public void HideLoading() => ((System.Windows.Window)loadingMask).Hide();
        /// <summary>
        /// Either ends the add-in's show state or leaves the running slide show. With clearDataOnly
        /// set, DoEndSlideShow is called on ActivePres.OPres, or on the application's active
        /// presentation when ActivePres is null. Otherwise the application is activated and the
        /// slide show view is exited.
        /// </summary>
        public void TryEndShow(bool clearDataOnly)
        {
            try
            {
                if (Globals.ThisAddIn.ActivePres != null)
                {
                    if (clearDataOnly)
                    {
                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                Globals.ThisAddIn.DoEndSlideShow(Globals.ThisAddIn.ActivePres.OPres);
                            }
                            catch { }
                        });
                    }
                    else
                    {
                        // Activation and Exit run in separate Invoke calls, each with its own
                        // catch, so a failed Activate does not stop the show from being exited.
                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                Globals.ThisAddIn.ActivePres.OPres.Application.Activate();
                            }
                            catch { }
                        });
                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                Globals.ThisAddIn.ActivePres.OPres.SlideShowWindow.View.Exit();
                            }
                            catch { }
                        });
                    }
                }
                else
                {
                    if (clearDataOnly)
                    {
                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                Globals.ThisAddIn.DoEndSlideShow(Globals.ThisAddIn.Application.ActivePresentation);
                            }
                            catch { }
                        });
                    }
                    else
                    {
                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                Globals.ThisAddIn.Application.Activate();
                            }
                            catch { }
                        });
                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.Exit();
                            }
                            catch { }
                        });
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// When IsSlideShow is set, this first leaves the running show and waits 100 ms on the
        /// calling thread. It then starts the presentation at path, or the active one when path is
        /// empty.
        /// </summary>
        public void TryFullScreen(string path, bool showErr = true)
        {
            try
            {
                if (Globals.ThisAddIn.IsSlideShow)
                {
                    Globals.ThisAddIn.TryEndShow(false);
                    Thread.Sleep(100);
                }
                Globals.ThisAddIn.ShowPresentation(path, showErr);
            }
            catch { }
        }
        public void ShowPresentation(string path = null, bool showErr = true)
        {
            try
            {
                // The work below runs only on the dispatcher thread; other threads re-enter
                // through the blocking Invoke at the end.
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    Presentation pres = null;
                    bool isFinal = false, isReadOnly = false;
                    if (string.IsNullOrEmpty(path))
                    {
                        pres = Globals.ThisAddIn.CheckPresentation(out isFinal, out isReadOnly, showErr: showErr);
                    }
                    else
                    {
                        pres = Globals.ThisAddIn.CheckSpecifiedPresentation(out isFinal, out isReadOnly, path, showErr);
                    }
                    if (pres != null)
                    {
                        // isRainSlideShow and gotoIndex are set before the show starts. gotoIndex
                        // is the slide selected in the first document window, or 1 when there is
                        // no slide selection.
                        isRainSlideShow = true;
                        gotoIndex = 1;
                        try
                        {
                            gotoIndex = pres.Windows[1].Selection.SlideRange.SlideIndex;
                        }
                        catch { }
                        // Setting ppShowAll makes the show cover every slide instead of a stored
                        // range.
                        if (pres.SlideShowSettings.RangeType != PpSlideShowRangeType.ppShowAll)
                        {
                            pres.SlideShowSettings.RangeType = PpSlideShowRangeType.ppShowAll;
                        }
                        // In WPP, presenter view is switched off whenever it is not already
                        // msoFalse.
                        if (AppVersion == ApplicationVersion.WPP)
                        {
                            if (pres.SlideShowSettings.ShowPresenterView != Microsoft.Office.Core.MsoTriState.msoFalse)
                            {
                                pres.SlideShowSettings.ShowPresenterView = Microsoft.Office.Core.MsoTriState.msoFalse;
                            }
                        }
                        bool needDelay = false;
                        try
                        {
                            // The window is activated, and Run is delayed, in three cases: the
                            // presentation is not the active one, its first window is minimized,
                            // or in WPP the application window is minimized.
                            if ((Globals.ThisAddIn.Application.ActivePresentation.FullName != pres.FullName)
                                || pres.Windows[1].WindowState == PpWindowState.ppWindowMinimized
                                || (Globals.ThisAddIn.AppVersion == ApplicationVersion.WPP && Globals.ThisAddIn.Application.WindowState == PpWindowState.ppWindowMinimized))
                            {
                                pres.Windows[1].Activate();
                                needDelay = true;
                            }
                        }
                        catch { }
                        if (needDelay)
                        {
                            try
                            {
                                // The delay runs on a background thread that sleeps 100 ms and
                                // then calls Run through the dispatcher. The dispatcher thread is
                                // not blocked while waiting, and the background thread does not
                                // keep the process alive.
                                new Thread(() => 
                                { 
                                    Thread.Sleep(100);
                                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                                    {
                                        try
                                        {
                                            pres.SlideShowSettings.Run();
                                        }
                                        catch { }
                                    });
                                }) { IsBackground = true }.Start();
                            }
                            catch (Exception ex)
                            {
                                // If the thread cannot be started, the error is logged and the
                                // show runs at once without the delay.
                                Globals.ThisAddIn.log("ShowPresentation needDelay sub Error: " + ex.ToString(), LogLevel.ERROR, null);
                                pres.SlideShowSettings.Run();
                            }
                        }
                        else
                        {
                            pres.SlideShowSettings.Run();
                        }
                    }
                    else
                    {
                        // With showErr false no prompt was shown, so the failure is sent as a
                        // showpresfailed message instead. The message carries the final and
                        // read-only flags, which are both false when no presentation was found.
                        if (!showErr)
                        {
                            Globals.ThisAddIn.RainMessager.WSSendQ(new { action = "showpresfailed", final = isFinal, readOnly = isReadOnly }, isPriority: false);
                        }
                    }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        ShowPresentation(path, showErr);
                    });
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("ShowPresentation Failed. " + ex.ToString(), LogLevel.ERROR, null);
            }
        }
    }
}
