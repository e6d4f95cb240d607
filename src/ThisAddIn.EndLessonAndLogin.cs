/*
 * Handles slide-selection changes, ending presentations and lessons, and the login flow of the
 * PowerPoint add-in. DoSlideSelectionChanged resets the remembered shape selection for each
 * presentation and, when the current slide changes, hides task panes. The end paths send
 * "showfinished" or post to the lesson-end API on worker threads; ClearLessonData then drops
 * ActivePres and ActiveLesson and, when the lesson is finished, the per-lesson tables. ShowLogin
 * runs the QR or Bluetooth login dialogs, reconciles a lesson already running on the server, sends
 * the "hello" handshake and then offers a product update. HasForm, ChangingSelection, ActivePres
 * and ActiveLesson are shared across these members, and UI work is marshalled onto Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Rain.Data;
using Rain.Definations;
using Rain.Logs;
using static System.String;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain
{
    // 注意: 如果更改此类的名称，则必须更新与该类关联的所有 XML 文件和 .resx 文件中的引用 ("ThisAddin")。
    [global::System.Security.Permissions.PermissionSetAttribute(global::System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {

        /// <summary>
        /// Decides whether two shape ranges denote the same selection. Equal references, including
        /// two nulls, are equal. Otherwise both must be non-null with the same Count, and every id
        /// in newShapeRange must appear among lastShapeRange's ids. The first shape of each must
        /// also sit on the same slide: the same Slide object, or the same SlideID in presentations
        /// that are the same object or share FullName. For example, ids {3,5} against {5,3} on one
        /// slide give true, while {5,7} gives false.
        /// </summary>
        private bool PPTShapeRangeEquals(PowerPoint.ShapeRange lastShapeRange, PowerPoint.ShapeRange newShapeRange)
        {
            // Reference comparison of the COM wrappers, so distinct wrappers for the same shapes
            // fall through to the id comparison below.
            bool equals = (lastShapeRange == newShapeRange);

            if (!equals && (lastShapeRange != null) && newShapeRange != null)
            {
                // Any exception from the COM calls in this block is swallowed, leaving equals
                // false.
                try
                {
                    // Ranges of different size are never the same selection, so equals stays
                    // false.
                    if(lastShapeRange.Count == newShapeRange.Count)
                    {
                        if(lastShapeRange.Count > 0)
                        {
                            List<int> lastShapeIdList = new List<int>();
                            // PowerPoint collections are 1-based, so the loop runs from 1 through
                            // Count inclusive.
                            for(int i=1;i<= lastShapeRange.Count; i++)
                            {
                                lastShapeIdList.Add(lastShapeRange[i].Id);
                            }

                            // Counts already match, so checking that each new id is in the old
                            // list is enough to make the id sets line up.
                            bool allContains = true;
                            for (int i = 1; i <= newShapeRange.Count; i++)
                            {
                                if (!lastShapeIdList.Contains(newShapeRange[i].Id))
                                {
                                    allContains = false;
                                    break;
                                }
                            }

                            if (allContains)
                            {
                                // Only the first shape of each range is used to locate the parent
                                // slide; matching ids are only meaningful together with the slide
                                // they come from.
                                PowerPoint.Slide parentSlide0 = PpUtils.FindParentSlide(lastShapeRange[1]);
                                PowerPoint.Slide parentSlide1 = PpUtils.FindParentSlide(newShapeRange[1]);
                                if (parentSlide0 != null && parentSlide1 != null)
                                {
                                    // The same SlideID counts as the same slide only when both
                                    // presentations match too, by object identity or by FullName.
                                    if(parentSlide0 == parentSlide1)
                                    {
                                        equals = true;
                                    } else if (parentSlide0.SlideID == parentSlide1.SlideID)
                                    {
                                        PowerPoint.Presentation pres0 = PpUtils.FindParentPres(parentSlide0);
                                        PowerPoint.Presentation pres1 = PpUtils.FindParentPres(parentSlide1);
                                        if (pres0 != null  && pres1 != null)
                                        {
                                            if(pres0 == pres1 || pres0.FullName == pres1.FullName)
                                            {
                                                equals = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Two empty ranges of equal Count are treated as the same selection.
                            equals = true;
                        }
                    }
                }
                catch { }
            }

            return equals;
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets the catch blocks in DoSlideSelectionChanged
        /// receive corrupted-state exceptions such as access violations from COM, which managed
        /// catch blocks otherwise do not get. The method reacts to a slide selection change: it
        /// forgets the shape selection remembered for the active presentation, and for a single
        /// slide it updates gotoIndex and hands the previous shape to processSelectedShape. For
        /// several slides it only acts when the normal view's slide differs from gotoIndex.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void DoSlideSelectionChanged(PowerPoint.SlideRange SldRange)
        {
            // When AppVersion is WPP and a modal form is open (HasForm), the event is ignored
            // entirely.
            if (AppVersion == ApplicationVersion.WPP && HasForm)
                return;

            Globals.ThisAddIn.log("event SlideSelectionChanged", LogLevel.Verbose);
            // Re-entrancy guard: a call arriving while another is still running returns at once.
            // The finally block resets the flag, so an exception cannot leave it set.
            if (ChangingSelection)
            {
                return;
            }
            ChangingSelection = true;

            Globals.ThisAddIn.log("Do SlideSelectionChanged", LogLevel.Verbose);
            try
            {
                // The previously selected shape for this presentation is captured before both
                // per-presentation tables are reset to null; it is passed to processSelectedShape
                // as the old selection.
                PowerPoint.Presentation activePres = Application.ActivePresentation;
                PowerPoint.Shape lastSelShape = null;
                if (selectedShapeTable.ContainsKey(activePres))
                {
                    lastSelShape = selectedShapeTable[activePres];
                }
                selectedShapeTable[activePres] = null;
                selectedShapeRangeTable[activePres] = null;
                Globals.ThisAddIn.log("SlideRange Count: " + SldRange.Count, LogLevel.Verbose);
                bool stopEChangedThread = false;
                // Exactly one slide selected: its index becomes gotoIndex, which the multi-slide
                // branch later compares against.
                if (SldRange.Count == 1)
                {
                    gotoIndex = SldRange.SlideIndex;
                    try
                    {
                        // The paper score is refreshed only when slide 1 of a paper presentation
                        // is selected; failures are ignored so the rest of the handler still runs.
                        if (Paper.PaperInfo.IsPaper(activePres) && gotoIndex == 1)
                        {
                            Globals.ThisAddIn.log("Update Paper Score", LogLevel.Verbose);
                            Paper.PaperInfo.UpdateScore(activePres);
                        }
                    }
                    catch { }
                    Globals.ThisAddIn.log("Active Slide Index: " + gotoIndex, LogLevel.Verbose);

                    // slideIdList starts as null and is passed by ref; a parsing failure is
                    // ignored so shape processing still happens.
                    List<string> slideIdList = null;
                    try
                    {
                        ParseAIInteractionsFromSlide(activePres, activePres.Slides[gotoIndex], ref slideIdList);
                    } catch { 
                        
                    }
                    // Runs against the window's live selection, with the shape remembered before
                    // the reset above as the previous one, and then hides the AI side box.
                    processSelectedShape(null, lastSelShape, Application.ActiveWindow.Selection, out stopEChangedThread);
                    HideShapesAISideBox(null);
                }
                else
                {
                    // Count other than one, for example a multi-slide selection; gotoIndex is only
                    // changed when the normal view shows a different slide.
                    bool checkActivate = false;
                    //PowerPoint shift key select in outline view
                    if (Globals.ThisAddIn.Application.ActiveWindow.ViewType == PpViewType.ppViewNormal)
                    {
                        try
                        {
                            // The view's slide is read with an "as" cast, so a non-slide view
                            // yields null and nothing changes; any COM failure leaves
                            // checkActivate false.
                            PowerPoint.Slide currSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as PowerPoint.Slide;
                            if (currSlide != null && gotoIndex != currSlide.SlideIndex)
                            {
                                checkActivate = true;
                                gotoIndex = currSlide.SlideIndex;
                            }
                        }
                        catch { }
                    }
                    // Only a real change of the current slide hides the panes. Each step has its
                    // own try so one failure does not stop the others.
                    if (checkActivate)
                    {
                        Globals.ThisAddIn.log("Active Slide Index: " + gotoIndex, LogLevel.Verbose);
                        RainTaskPanes taskpanes = GetRainTaskPanes();

                        try
                        {
                            if (taskpanes.GetPaneVisible(RainTaskPanes.PaneType.MULTIPLE_CHOICE_OPTIONS))
                            {
                                taskpanes.MultipleChoiceOptionsPane.Visible = false;
                            }
                        }
                        catch { }
                        try
                        {
                            if (taskpanes.GetPaneVisible(RainTaskPanes.PaneType.VIDEO_PREVIEW))
                            {
                                CloseVideoPreview(taskpanes);
                            }
                        }
                        catch { }
                        try
                        {
                            HideInteractionButtons(activePres);
                        }
                        catch { }
                        Globals.ThisAddIn.log("Task Panes are hidden.", LogLevel.Verbose);
                    }
                }
            }
            catch { }
            finally
            {
                // Always cleared here, including after an exception, so later selection events are
                // processed again.
                ChangingSelection = false;
            }
            Globals.ThisAddIn.log("Done SlideSelectionChanged", LogLevel.Verbose);
        }

        /// <summary>
        /// Registers the mouse hook on the Dispatcher thread. From another thread it uses a
        /// synchronous Invoke, so the caller waits until registration has run. Exceptions inside
        /// the invoked delegate are swallowed silently; only failures of the check or of Invoke
        /// itself are logged.
        /// </summary>
        internal void RegisterWndHook_Mouse()
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    WindowsHookUtils.RegisterWndHook_Mouse();
                }
                else
                {
                    // Invoke blocks until the delegate completes on the dispatcher thread.
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() => {
                        try
                        {
                            WindowsHookUtils.RegisterWndHook_Mouse();
                        }
                        catch { }
                    }));
                }
            }
            catch(Exception ex)
            {
                Globals.ThisAddIn.log("RegisterWndHook_Mouse Failed." + ex.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Mirror of RegisterWndHook_Mouse: releases the hook on the Dispatcher thread, with the
        /// same synchronous Invoke and the same logging behaviour.
        /// </summary>
        internal void ReleaseWndHook_Mouse()
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    WindowsHookUtils.ReleaseWndHook_Mouse();
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() => {
                        try
                        {
                            WindowsHookUtils.ReleaseWndHook_Mouse();
                        }
                        catch { }
                    }));
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("ReleaseWndHook_Mouse Failed." + ex.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Sends a "showfinished" message from a new thread so the caller is not blocked. The
        /// payload depends on state: with a PresentationId and a lesson id it carries lessonid, sid
        /// and title; with a PresentationId only, sid and title; without a PresentationId, by "exe"
        /// and sid set to PresGUID; and with no ActivePres, just by "exe". ActivePres is cleared
        /// after a successful send.
        /// </summary>
        public void EndPresentation()
        {
            try
            {
                System.Threading.Thread myThread = new System.Threading.Thread(() => {
                    try
                    {
                        // ActivePres is read on the worker thread, so it reflects whatever state
                        // it has when the thread runs, not when EndPresentation was called.
                        if (ActivePres != null)
                        {
                            if (!string.IsNullOrEmpty(ActivePres.PresentationId))
                            {
                                if (ActiveLesson != null && !string.IsNullOrEmpty(ActiveLesson.Id))
                                {
                                    RainMessager.WSSendQ(new {
                                        act = "showfinished",
                                        lessonid = ActiveLesson.Id,
                                        sid = ActivePres.PresentationId,
                                        title = ActivePres.Title
                                    }, false);
                                }
                                else
                                {
                                    RainMessager.WSSendQ(new
                                    {
                                        act = "showfinished",
                                        sid = ActivePres.PresentationId,
                                        title = ActivePres.Title
                                    }, false);
                                }
                                // ActivePres is cleared only after WSSendQ returns. If the send
                                // throws, the empty catch leaves it set.
                                ActivePres = null;
                            }
                            else
                            {
                                RainMessager.WSSendQ(new
                                {
                                    act = "showfinished",
                                    by = "exe",
                                    sid = ActivePres.PresGUID
                                }, false);
                                ActivePres = null;
                            }
                        }
                        else
                        {
                            RainMessager.WSSendQ(new
                            {
                                act = "showfinished",
                                by = "exe"
                                
                            }, false);
                        }
                    }
                    catch { }
                }
                );
                // A thread created this way is a foreground thread by default. Only failures to
                // create or start it reach the log below.
                myThread.Start();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("EndPresentation thread Error: " + ex.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Ends the current lesson on the server. When quiet, local lesson data and the ribbon
        /// button are reset before the request, and the result is not examined. Otherwise local
        /// data is cleared only if the HTTP call succeeds and the JSON body reports OK. Each
        /// failure kind shows its own error box through the Dispatcher, because this normally runs
        /// on the worker thread started by EndLesson.
        /// </summary>
        public void EndLessonNow(bool quiet, string cookie, string lessonToken, string requestHost)
        {
            if (quiet)
            {
                // In quiet mode the local state is reset up front, so the lesson ends locally even
                // if the request fails.
                ClearLessonData(true);
                Globals.Ribbons.RainRibbon.SwitchLessonBtn();
            }
            CallRet endLsnRet = Utils.PostJSON_V3("/api/v3/lesson/end", cookie, lessonToken, null, 100000, 0, 0, null, requestHost);
            if (quiet)
            {
                return;
            }
            if (endLsnRet.OK)
            {
                try
                {
                    RainRet_V3 ret = new RainRet_V3();
                    // PopulateObject fills ret from the response text; a parse failure lands in
                    // the catch below and shows the JSON-conversion error.
                    JsonConvert.PopulateObject(endLsnRet.Response, ret);
                    if (ret.OK)
                    {
                        // Passing true also clears slide show data and the problem and AI
                        // interaction tables (see ClearLessonData).
                        ClearLessonData(true);
                        Globals.Ribbons.RainRibbon.SwitchLessonBtn();
                    }
                    else
                    {
                        // The server answered but refused; its msg text is shown to the user.
                        Globals.ThisAddIn.Dispatcher.Invoke(new Action(() => { MessageBoxManager.Show_InvokeRequired(ret.msg, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); }));
                    }
                }
                catch
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() => { MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); }));
                }

            }
            else
            {
                // The request itself failed, so the user is told to retry.
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() => { MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_RETRY, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); }));
            }
        }

        /// <summary>
        /// Drops the active presentation and lesson. During a slide show it exits the show on the
        /// Dispatcher thread, then polls every 100 ms for up to 5 seconds (at most 50 sleeps) until
        /// ActivePres becomes null. If the exit attempt throws, it calls DoEndSlideShow and nulls
        /// ActivePres directly. When lessonfinished is true, the slide show table data is cleared
        /// along with ProblemTable and AIInteractionsTable.
        /// </summary>
        internal void ClearLessonData(bool lessonfinished)
        {
            if (ActivePres != null)
            {
                if (IsSlideShow)
                {
                    // Set only when Exit was actually issued; only then is it worth waiting for
                    // ActivePres to be cleared.
                    bool waitForEndSlideShow = false;
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            if (ActivePres.OPres != null)
                            {
                                if(ActivePres.OPres.SlideShowWindow != null)
                                {
                                    ActivePres.OPres.SlideShowWindow.View.Exit();
                                    waitForEndSlideShow = true;
                                }
                            }
                        } catch
                        {
                            try
                            {
                                if(ActivePres.OPres != null)
                                    DoEndSlideShow(ActivePres.OPres);
                            } catch { }
                            // Fallback path: the presentation is forgotten immediately, so the
                            // wait loop below is skipped.
                            ActivePres = null;
                        }
                    }));
                    if (waitForEndSlideShow)
                    {
                        // 5 * 1000 ms budget in 100 ms steps. The loop exits as soon as ActivePres
                        // is null, or after 50 iterations, leaving ActivePres untouched.
                        int waitThreKill = 5 * 1000;
                        while(ActivePres != null)
                        {
                            Thread.Sleep(100);
                            waitThreKill -= 100;
                            if(waitThreKill <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    ActivePres = null;
                }
            }
            // The lesson id is kept before ActiveLesson is dropped, so the slide show data of just
            // that lesson can be cleared below.
            string curLsnId = null;
            if (ActiveLesson != null)
            {
                curLsnId = ActiveLesson.Id;
                ActiveLesson = null;
            }
            if (lessonfinished)
            {
                // Not logged in: all slide show table data is cleared. Logged in with a known
                // lesson id: only that lesson's data is cleared. Logged in without a lesson id:
                // that data is left alone.
                if (!IsLogin)
                {
                    ClearSlideShowTableData();
                }
                else if (!IsNullOrEmpty(curLsnId))
                {
                    ClearSlideShowTableData(curLsnId);
                }
                this.ProblemTable.Clear();
                this.AIInteractionsTable.Clear();
            }
        }


        /// <summary>
        /// Posts the lesson-end request using the remaining default arguments of PostJSON_V3. The
        /// result is discarded and exceptions are swallowed, so no UI is shown.
        /// </summary>
        private void EndLessonNowByID(bool quiet, string cookie, string lessonToken)
        {
            try
            {
                Utils.PostJSON_V3("/api/v3/lesson/end", cookie, lessonToken);
            }
            catch { }
        }

        /// <summary>
        /// Runs EndLessonNow on a new thread so its network call and waits do not block the caller.
        /// Exceptions inside the thread are swallowed; only failures to create or start the thread
        /// are logged.
        /// </summary>
        public void EndLesson(bool quiet, string cookie, string lessonToken, string requestHost)
        {
            try
            {
                System.Threading.Thread myThread = new System.Threading.Thread(() => {
                    try
                    {
                        EndLessonNow(quiet, cookie, lessonToken, requestHost);
                    }
                    catch { }
                }
                );
                myThread.Start();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("EndLesson thread Error: " + ex.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Starts EndLessonNowByID on a new thread; like EndLesson, only a failure to start the
        /// thread is logged.
        /// </summary>
        public void EndLessonByID(bool quiet, string cookie, string lessonToken)
        {
            try
            {
                System.Threading.Thread myThread = new System.Threading.Thread(() => {
                    EndLessonNowByID(quiet, cookie, lessonToken);
                }
                );
                myThread.Start();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("EndLessonByID thread Error: " + ex.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// True only when _user exists and reports IsLogined; a null _user counts as logged out.
        /// </summary>
        public bool IsLogin {
            get {
                return _user != null && _user.IsLogined;
            }
        }

        /// <summary>
        /// Brings the window hWnd to the foreground and centres it over PowerPoint's active window.
        /// It returns true only for a non-zero handle whose owning process id comes back non-zero.
        /// On success it clears ShowLoginRequired, the flag ShowLoginThroughCompanion sets before
        /// starting a connection. Any exception makes it return false.
        /// </summary>
        internal bool ShowExeWnd(IntPtr hWnd)
        {
            bool rq = false;
            try
            {
                if (hWnd != IntPtr.Zero)
                {
                    // pid starts at 0 and stays 0 if the handle does not resolve to a window's
                    // process, which rejects stale handles.
                    uint pid = 0;
                    Win32.GetWindowThreadProcessId(hWnd, ref pid);
                    if (pid > 0)
                    {
                        WndUtils.SwitchToThisWindow(hWnd, true);
                        Thread.Sleep(10);

                        int? newX = null;
                        int? newY = null;
                        try
                        {
                            if (Application.ActiveWindow != null)
                            {
                                WndUtils.Rect appWndRect = new WndUtils.Rect();
                                WndUtils.Rect qrFormRect = new WndUtils.Rect();
                                if (WndUtils.GetWindowRectSafe((IntPtr)(Application.ActiveWindow.HWND), ref appWndRect) && WndUtils.GetWindowRectSafe(hWnd, ref qrFormRect))
                                {
                                    // The centring formula is (appLeft + appRight - formWidth) /
                                    // 2. For example, with app Left 0 and Right 1920 and a form
                                    // from 100 to 500 (width 400), (1920 + 0 - 500 + 100) / 2 =
                                    // 760, so the form spans 760 to 1160, centred at 960. Y uses
                                    // Top and Bottom the same way.
                                    newX = (int)((appWndRect.Right + appWndRect.Left - qrFormRect.Right + qrFormRect.Left) / 2f);
                                    newY = (int)((appWndRect.Bottom + appWndRect.Top - qrFormRect.Bottom + qrFormRect.Top) / 2f);
                                }
                            }
                        }
                        catch { }
                        // Both coordinates are null when either rectangle could not be read; then
                        // the window is only shown and kept in place. An insert-after handle of 0
                        // is HWND_TOP.
                        if (newX != null && newY != null)
                        {
                            // SWP_NOSIZE | SWP_SHOWWINDOW | SWP_ASYNCWINDOWPOS
                            WndUtils.SetWindowPos(hWnd, (IntPtr)0, (int)newX, (int)newY, 0, 0, 0x4041);
                        }
                        else
                        {
                            // SWP_NOSIZE | SWP_NOMOVE | SWP_SHOWWINDOW | SWP_ASYNCWINDOWPOS
                            WndUtils.SetWindowPos(hWnd, (IntPtr)0, 0, 0, 0, 0, 0x4043);
                        }
                        rq = true;
                        Globals.ThisAddIn.ShowLoginRequired = false;
                    }
                }
            }
            catch { }
            return rq;
        }

        /// <summary>
        /// Shows a modal "waiting for login" message with a cancel button while the user is not
        /// logged in. Off the Dispatcher thread it re-invokes itself synchronously, so the caller
        /// blocks until the dialog closes. If a small message form is already open (HasForm with
        /// RainMsgFormSmall set), only its text and buttons are updated and no second dialog is
        /// shown.
        /// </summary>
        internal void WaitForEndOfLogin()
        {
            try
            {
                if (Dispatcher.CheckAccess())
                {
                    if (!IsLogin)
                    {
                        // HasForm true with no RainMsgFormSmall is treated as no form: the flag is
                        // reset and a fresh form is created and shown below.
                        if (!HasForm || RainMsgFormSmall == null)
                        {
                            HasForm = false;
                            RainMsgFormSmall = new MessageRainFormSmall();
                        }
                        RainMsgFormSmall.SetMessage(RainData.Properties.Resources.String_RAINMSG_WAITINGFORLOGIN);
                        RainMsgFormSmall.SetCancelBtnTxt(RainData.Properties.Resources.String_GENERAL_CANCEL);
                        RainMsgFormSmall.ShowBtns(true, false);
                        if (!HasForm)
                        {
                            HasForm = true;
                            // ShowDialog blocks until CloseLoggingInMsgForm closes the form;
                            // afterwards both fields are reset so the next call creates a new
                            // form.
                            RainMsgFormSmall.ShowDialog();
                            HasForm = false;
                            RainMsgFormSmall = null;
                        }
                    }
                }
                else
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        WaitForEndOfLogin();
                    }));
                }
            }
            catch { }
        }

        /// <summary>
        /// Closes the waiting-for-login form. Before closing, its text is changed to the success or
        /// cancelled message depending on IsLogin. From another thread it calls itself through a
        /// synchronous Dispatcher.Invoke. The state is checked again on the Dispatcher thread
        /// because the form may have closed between the first check and the invoke.
        /// </summary>
        internal void CloseLoggingInMsgForm(DialogResult dialogResult = DialogResult.Cancel)
        {
            try
            {
                if (HasForm && RainMsgFormSmall != null)
                {
                    if (Dispatcher.CheckAccess())
                    {
                        if (HasForm && RainMsgFormSmall != null)
                        {
                            if (IsLogin)
                            {
                                RainMsgFormSmall.SetMessage(RainData.Properties.Resources.String_RAINMSG_LOGINSUCCESS);
                            }
                            else
                            {
                                RainMsgFormSmall.SetMessage(RainData.Properties.Resources.String_RAINMSG_LOGINCANCELED);
                            }
                            RainMsgFormSmall.ShowBtns(false, true);
                            // HasForm is cleared before CloseDialog, so anything reacting to the
                            // close already sees no open form.
                            HasForm = false;
                            RainMsgFormSmall.CloseDialog(dialogResult);
                        }
                    }
                    else
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            CloseLoggingInMsgForm(dialogResult);
                        }));
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Starts login through the companion connection. A dead connection thread is initialised,
        /// and one waiting to retry is reconnected; both set ShowLoginRequired and show the
        /// starting mask. If the connection is usable, a "relogin" (when switching user) or "login"
        /// request is queued instead, with ShowLoginRequired cleared.
        /// </summary>
        public void ShowLoginThroughCompanion(bool isSwitch)
        {
            if (!Globals.ThisAddIn.RainMessager.ConnectionThreadIsAlive)
            {
                // Login with service
                Globals.ThisAddIn.ShowLoginRequired = true;
                Globals.ThisAddIn.RainMessager.initConnection(true);
                Globals.ThisAddIn.ShowStartingRCMask();
            }
            else if (Globals.ThisAddIn.RainMessager.RetryConnExe)
            {
                // Relogin
                // Restart the reconnection to enter ShowLogin
                Globals.ThisAddIn.ShowLoginRequired = true;
                Globals.ThisAddIn.RainMessager.Reconnect();
                Globals.ThisAddIn.ShowStartingRCMask();
            }
            else
            {
                // Wait pres2exe ready
                Globals.ThisAddIn.ShowLoginRequired = false;
                if (isSwitch)
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new
                    {
                        act = "relogin"
                    }, true);
                }
                else
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new
                    {
                        act = "login"
                    }, true);
                }
            }
        }

        /// <summary>
        /// Runs the interactive login. It opens a behaviour log entry, shows the QR login dialog
        /// (skipped when isBluetoothLogin), and shows the Bluetooth dialog when the QR dialog
        /// reports BluetoothLogin. On success it reconciles any lesson already running on the
        /// server with ActiveLesson and sends the "hello" handshake. The log entry is then closed
        /// with the outcome, and ShowProductUpdate is offered in every case.
        /// </summary>
        public void ShowLogin(bool isSwitch, bool isBluetoothLogin = false)
        {
            CustomLogo();
            LoginDialog = null;
            BluetoothLoginDialog = null;
            LoginByShowLogin = true;
            int logID;
            int action = isSwitch ? BehaviorLog.ACTION_SWITCHLOGIN : BehaviorLog.ACTION_LOGIN;
            // The returned logID identifies this entry, so the later Log calls record its end time
            // and success flag.
            logID = BehaviorLogManager.Log(-1, action, DateTime.UtcNow, null, null);
            try
            {
                Application.ActiveWindow.Activate();
            }
            catch { }
            LoginDialog = new Login.QRLoginForm(isBluetoothLogin);
            LoginDialog.RainLog += log;
            HasForm = true;
            // With isBluetoothLogin the QR dialog is created but not shown; its BluetoothLogin
            // value then decides whether the Bluetooth dialog appears.
            if (!isBluetoothLogin)
                LoginDialog.ShowDialog();
            if (LoginDialog.BluetoothLogin)
            {
                BluetoothLoginDialog = new BluetoothLoginForm(false);
                BluetoothLoginDialog.ShowDialog();
            }
            // The Bluetooth dialog closed without a Bluetooth login, so the login restarts with
            // the QR dialog. LoginDialog is a field, so after the nested call returns, the checks
            // below read the dialog created by that call.
            if (BluetoothLoginDialog != null && !BluetoothLoginDialog.BluetoothLogin)
            {
                ShowLogin(false, false);
            }
            // HasForm stays true across both dialogs and is cleared only once they have closed.
            HasForm = false;
            if (LoginDialog.LoginSucceeded)
            {
                try
                {
                    ResourcesManager.LogCultureRequired(false);
                }
                catch { }
                try
                {
                    // Only the first entry of User_On_Lessons, the lessons the server reports as
                    // already running, is considered. It is acted on when ActiveLesson is missing,
                    // has no id or has a different id. The user is then asked whether to resume
                    // it: Yes builds ActiveLesson from the entry and clears its tables; No ends
                    // that lesson on the server quietly in the background using the entry's Token.
                    if (Globals.ThisAddIn.ActiveUser.User_On_Lessons != null && Globals.ThisAddIn.ActiveUser.User_On_Lessons.Count > 0)
                    {
                        if (Globals.ThisAddIn.ActiveLesson == null || string.IsNullOrEmpty(Globals.ThisAddIn.ActiveLesson.Id) || Globals.ThisAddIn.ActiveLesson.Id != Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].ID)
                        {
                            // ClearLessonData(false) drops the local presentation and lesson but
                            // keeps the tables; they are cleared only if the user resumes the
                            // server lesson.
                            Globals.ThisAddIn.ClearLessonData(false);
                            Globals.Ribbons.RainRibbon.SwitchLessonBtn();
                            string startString = Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].Start;
                            DateTime startTs;
                            // When Start cannot be parsed as a date, the raw string is shown as
                            // is.
                            if (DateTime.TryParse(startString, out startTs))
                            {
                                startString = string.Format(RainData.Properties.Resources.String_LOGIN_HASSTARTEDLESSON_DATETIMEFORMAT, startTs, startTs);
                            }
                            if (MessageBoxManager.Show_InvokeRequired(string.Format(RainData.Properties.Resources.String_LOGIN_HASSTARTEDLESSON_FORMAT, startString, Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].Title), RainData.Properties.Resources.String_GENERAL_PROMPT,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                Globals.ThisAddIn.ActiveLesson = new Lesson.RainLesson(Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].Title, Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].ID, Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].Classroom_ID, Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].Token, Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].QR_Code, Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].Invite_Code, Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].QR_Code_Text, Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].Clone, Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].CloneClassrooms);
                                Globals.ThisAddIn.ClearSlideShowTableData();
                                Globals.ThisAddIn.ProblemTable.Clear();
                                Globals.ThisAddIn.AIInteractionsTable.Clear();
                                Globals.Ribbons.RainRibbon.SwitchLessonBtn();
                            }
                            else
                            {
                                Globals.ThisAddIn.EndLessonByID(true, Globals.ThisAddIn.ActiveUser.Cookie, Globals.ThisAddIn.ActiveUser.User_On_Lessons[0].Token);
                            }
                        }
                    } else if (Globals.ThisAddIn.ActiveLesson != null && !string.IsNullOrEmpty(Globals.ThisAddIn.ActiveLesson.Id))
                    {
                        // The server reports no running lesson but one is active locally, so it is
                        // dropped without clearing tables.
                        Globals.ThisAddIn.ClearLessonData(false);
                        Globals.Ribbons.RainRibbon.SwitchLessonBtn();
                    }
                }
                catch { }
                finally
                {
                    // The list is emptied whether or not the prompt succeeded, so a later call
                    // does not prompt again from these entries unless the list is refilled.
                    if (Globals.ThisAddIn.ActiveUser.User_On_Lessons != null)
                    {
                        Globals.ThisAddIn.ActiveUser.User_On_Lessons.Clear();
                    }
                }
                try
                {
                    // With an active lesson, hello carries lessonid. It also carries presid,
                    // pageid and slideid when the current slide's id can be read.
                    // ActivePres.Slides is indexed with CurrentSlideIndex - 1, so pageid 3 reads
                    // element 2. An out-of-range index is caught, leaving slideId null and sending
                    // the shorter hello.
                    if(Globals.ThisAddIn.ActiveLesson != null && !string.IsNullOrEmpty(Globals.ThisAddIn.ActiveLesson.Id))
                    {
                        string slideId = null;
                        if (Globals.ThisAddIn.ActivePres != null && !string.IsNullOrEmpty(Globals.ThisAddIn.ActivePres.PresentationId))
                        {
                            try
                            {
                                slideId = Globals.ThisAddIn.ActivePres.Slides[Globals.ThisAddIn.CurrentSlideIndex - 1].SlideId;
                            }
                            catch { }
                        }
                        if (slideId != null)
                        {
                            // The Bluetooth variants differ only in the extra bluetooth field.
                            if (Globals.ThisAddIn.LoginDialog.BluetoothLogin)
                            {
                                Globals.ThisAddIn.RainMessager.WSSendQ(new
                                {
                                    act = "hello",
                                    by = "addin",
                                    bluetooth = "Bluetooth",
                                    userid = Globals.ThisAddIn.ActiveUser.UserId,
                                    auth = Globals.ThisAddIn.ActiveUser.Auth,
                                    version = "5.7",
                                    lessonid = Globals.ThisAddIn.ActiveLesson.Id,
                                    presid = Globals.ThisAddIn.ActivePres.PresentationId,
                                    pageid = Globals.ThisAddIn.CurrentSlideIndex,
                                    slideid = slideId
                                }, false);
                            }
                            else
                            {
                                Globals.ThisAddIn.RainMessager.WSSendQ(new
                                {
                                    act = "hello",
                                    by = "addin",
                                    userid = Globals.ThisAddIn.ActiveUser.UserId,
                                    auth = Globals.ThisAddIn.ActiveUser.Auth,
                                    version = "5.7",
                                    lessonid = Globals.ThisAddIn.ActiveLesson.Id,
                                    presid = Globals.ThisAddIn.ActivePres.PresentationId,
                                    pageid = Globals.ThisAddIn.CurrentSlideIndex,
                                    slideid = slideId
                                }, false);
                            }
                        } else
                        {
                            if (Globals.ThisAddIn.LoginDialog.BluetoothLogin)
                            {
                                Globals.ThisAddIn.RainMessager.WSSendQ(new
                                {
                                    act = "hello",
                                    by = "addin",
                                    bluetooth = "Bluetooth",
                                    userid = Globals.ThisAddIn.ActiveUser.UserId,
                                    auth = Globals.ThisAddIn.ActiveUser.Auth,
                                    version = "5.7",
                                    lessonid = Globals.ThisAddIn.ActiveLesson.Id
                                }, false);
                            }
                            else
                            {
                                Globals.ThisAddIn.RainMessager.WSSendQ(new
                                {
                                    act = "hello",
                                    by = "addin",
                                    userid = Globals.ThisAddIn.ActiveUser.UserId,
                                    auth = Globals.ThisAddIn.ActiveUser.Auth,
                                    version = "5.7",
                                    lessonid = Globals.ThisAddIn.ActiveLesson.Id
                                }, false);
                            }
                        }
                        // A "lessonresumed" message always follows the hello when a lesson is
                        // active.
                        Globals.ThisAddIn.RainMessager.WSSendQ(new
                        {
                            act = "lessonresumed",
                            lessonid = Globals.ThisAddIn.ActiveLesson.Id
                        }, false);
                    }
                    else
                    {
                        if (Globals.ThisAddIn.BluetoothLogin)
                        {
                            Globals.ThisAddIn.RainMessager.WSSendQ(new
                            {
                                act = "hello",
                                by = "addin",
                                bluetooth = "Bluetooth",
                                userid = Globals.ThisAddIn.ActiveUser.UserId,
                                auth = Globals.ThisAddIn.ActiveUser.Auth,
                                version = "5.7"
                            }, false);
                        }
                        else
                        {
                            Globals.ThisAddIn.RainMessager.WSSendQ(new
                            {
                                act = "hello",
                                by = "addin",
                                userid = Globals.ThisAddIn.ActiveUser.UserId,
                                auth = Globals.ThisAddIn.ActiveUser.Auth,
                                version = "5.7"
                            }, false);
                        }
                    }
                    // The success of the login entry is recorded only after all hello messages
                    // have been queued; any exception marks it failed and shows a communication
                    // error.
                    BehaviorLogManager.Log(logID, action, null, DateTime.UtcNow, true);
                }
                catch (Exception ex)
                {
                    BehaviorLogManager.Log(logID, action, null, DateTime.UtcNow, false);
                    Globals.ThisAddIn.ReportException(ex, "Prepare and Send hello Failed.", LogLevel.Error);
                    MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_LOGIN, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                // The login dialog did not report success, so the entry is closed as failed.
                BehaviorLogManager.Log(logID, action, null, DateTime.UtcNow, false);
            }
            // The flag is cleared and the update offer shown even when login failed.
            LoginByShowLogin = false;
            ShowProductUpdate();
        }

        /// <summary>
        /// After a login whose version check found a newer stable version, offers it unless the
        /// user chose to forget that version (VERSIONIGNORE, as ProductUpdateForm_DoIgnoreVersion
        /// keeps it).
        /// </summary>
        private void ShowProductUpdate()
        {
            // Returns early when there is no Stable entry, when stable.ElderThan(PRODUCT_VERSION)
            // is false, or when Stable's version equals the ignored version in user settings.
            VersionItem stable = ActiveUser.Stable;
            if (stable == null || !stable.ElderThan(Conf.Config.PRODUCT_VERSION) || stable.Version == Utils.GetUserSettingsValue("APPSETTING__VERSIONIGNORE"))
                return;
            ProductUpdateForm form = new ProductUpdateForm(stable, Utils.FormatVersionString(Conf.Config.PRODUCT_VERSION, true));
            form.DoIgnoreVersion += ProductUpdateForm_DoIgnoreVersion;
            form.DoRunUpdate += ProductUpdateForm_DoRunUpdate;
            // HasForm is true while the modal update dialog is open, as with the login dialogs, so
            // DoSlideSelectionChanged ignores events in WPP during that time.
            HasForm = true;
            form.ShowDialog();
            HasForm = false;
        }

        /// <summary>
        /// Stores the ignored version in app settings under VERSIONIGNORE, then empties any
        /// non-empty user-level APPSETTING__VERSIONIGNORE value. If any of these steps throws, the
        /// version is written to the user setting instead.
        /// </summary>
        private void ProductUpdateForm_DoIgnoreVersion(string versionIgnored)
        {
            try
            {
                Rain.Utils.UpdateAppSettings("VERSIONIGNORE", versionIgnored);
                string versionIgnoredInUser = Rain.Utils.GetUserSettingsValueOnly("APPSETTING__VERSIONIGNORE");
                if (!IsNullOrEmpty(versionIgnoredInUser))
                {
                    Rain.Utils.UpdateUserSettings("APPSETTING__VERSIONIGNORE", "");
                }
            }
            catch
            {
                Utils.UpdateUserSettings("APPSETTING__VERSIONIGNORE", versionIgnored);
            }
        }
    }
}
