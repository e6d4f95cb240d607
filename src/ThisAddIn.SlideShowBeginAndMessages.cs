/*
 * Drives the add-in's side of a slideshow lesson: uploading the active presentation, announcing
 * show start or resume over the RainMessager queue, sizing and placing windows, and showing
 * in-show messages. When a show begins, DoBeginSlideShow attaches the PowerPoint window and stores
 * the window bounds in the w* fields. CalSizePosition then fits the slide into that window to
 * produce the a* view-area fields, which later messages and the message windows reuse.
 * StartRainLesson runs only once per show start, guarded by _needStartLesson, and
 * DelayStartingLessonTimer can also trigger it. The timer callbacks stop their own timer before
 * working, so each acts as a one-shot, and window or UI work is marshalled onto Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Definations;
using Rain.Lesson;
using Rain.Data;
using System.Windows.Threading;
using System.Diagnostics.Eventing.Reader;
using Microsoft.Win32;
using Office = Microsoft.Office.Core;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Rain
{
    public sealed partial class ThisAddIn
    {

        /// <summary>
        /// Uploads ActivePres and copies the server-assigned presentation and slide ids back onto
        /// it; returns true only when the server reply parses and reports OK. Each failure path
        /// builds a message and shows it only when it differs, ignoring case, from
        /// _lastErrorMsgForUpload, so a repeating failure is logged and shown once rather than on
        /// every attempt.
        /// </summary>
        private bool NewPresentation()
        {
            bool ret = false;
            if (ActivePres != null)
            {
                foreach (var slide in ActivePres.Slides)
                {
                    // Any slide with a cover that is not an error cover is marked up to date
                    // before upload, so the flag travels in the posted JSON.
                    if (!string.IsNullOrEmpty(slide.Cover) && !slide.Cover.StartsWith("rain://error"))
                    {
                        slide.UpToDate = true;
                    }
                }
                var resp = Utils.PostJSON_V3("/api/v3/lesson/presentation/new",
                    Globals.ThisAddIn.ActiveUser.Cookie,
                    Globals.ThisAddIn.ActiveLesson.Token,
                    ActivePres);
                if (resp.OK)
                {
                    try
                    {
                        var ret2 = new NewPresentationRet_V3();
                        // PopulateObject fills the pre-built return object from the raw reply
                        // text; a malformed reply throws and lands in the catch below as a
                        // JsonException-named error.
                        JsonConvert.PopulateObject(resp.Response, ret2);
                        if (ret2.OK)
                        {
                            ActivePres.PresentationId = ret2.data.id;
                            // Slide ids are matched to slides purely by position, so slide i takes
                            // data.slides[i]; if the reply lists fewer ids than there are slides,
                            // the indexer throws and the outer catch reports it. A slide's problem
                            // reuses the same id as its ProblemID.
                            for (int i = 0; i < ActivePres.Slides.Count; i++)
                            {
                                ActivePres.Slides[i].SlideId = ret2.data.slides[i];
                                if (ActivePres.Slides[i].Problem != null)
                                {
                                    ActivePres.Slides[i].Problem.ProblemID = ret2.data.slides[i];
                                }
                            }
                            List<SlideInfoIgnored> infoList = new List<SlideInfoIgnored>();
                            try
                            {
                                foreach (var slide in ActivePres.Slides)
                                {
                                    infoList.Add(slide.SlideInfo_Ignored);
                                }
                            }
                            catch { }
                            // The announcement differs only in the extra clone = true member, sent
                            // when the lesson's Clone value is exactly 1.
                            if ( ActiveLesson.Clone == 1 )
                                RainMessager.WSSendQ(new { op = "presentationcreated", ActiveLesson.Id, Globals.ThisAddIn.ActivePres.PresGUID, ActivePres, clone = true }, false);
                            else
                                RainMessager.WSSendQ(new { op = "presentationcreated", ActiveLesson.Id, Globals.ThisAddIn.ActivePres.PresGUID, ActivePres }, false);
                            ret = true;
                            // FinalUpdated is raised only once data, exported shapes and fonts
                            // have all completed; a successful upload alone does not set it.
                            if (ActivePres.DataCompleted && ActivePres.ShapesExported && ActivePres.FontsUpdated)
                            {
                                ActivePres.FinalUpdated = true;
                            }
                            // Clearing the remembered error after a success lets the next failure
                            // be shown again, even if it is the same message as before.
                            _lastErrorMsgForUpload = null;
                        }
                        else
                        {
                            // The server answered but reported failure; the reply's code is
                            // appended, for example "<resource text>(42)" for code 42.
                            string lastErrorMsgForUpload = string.Format("{0}({1})",
                                RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_UPLOADONLESSON,
                                ret2.code);
                            if (!string.Equals(_lastErrorMsgForUpload, lastErrorMsgForUpload, StringComparison.OrdinalIgnoreCase))
                            {
                                Globals.ThisAddIn.log("NewPresentation Failed. " + resp.Response, LogLevel.Error);
                                _lastErrorMsgForUpload = lastErrorMsgForUpload;
                                Globals.ThisAddIn.ShowMessage(_lastErrorMsgForUpload, null, false);
                            }
                        }
                    }
                    catch (Exception ex1)
                    {
                        // Parsing or id mapping threw; the exception type name takes the place of
                        // the server code in the message.
                        string lastErrorMsgForUpload = string.Format("{0}({1})",
                                                        RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_UPLOADONLESSON,
                                                        ex1.GetType().Name);
                        if (!string.Equals(_lastErrorMsgForUpload, lastErrorMsgForUpload, StringComparison.OrdinalIgnoreCase))
                        {
                            Globals.ThisAddIn.log("NewPresentation Failed. " + ex1.ToString(), LogLevel.Error);
                            _lastErrorMsgForUpload = lastErrorMsgForUpload;
                            Globals.ThisAddIn.ShowMessage(_lastErrorMsgForUpload, null, false);
                        }
                    }
                }
                else
                {
                    // Transport failures are not reported at all while BluetoothLogin is set.
                    // Otherwise the HTTP status code is appended, and the log gets the exception
                    // if there is one, else the raw body.
                    if (!Globals.ThisAddIn.BluetoothLogin)
                    {
                        string lastErrorMsgForUpload = string.Format("{0}({1})",
                            RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_UPLOADONLESSON,
                            resp.StatusCode);
                        if (!string.Equals(_lastErrorMsgForUpload, lastErrorMsgForUpload, StringComparison.OrdinalIgnoreCase))
                        {
                            Globals.ThisAddIn.log("NewPresentation Failed. " + lastErrorMsgForUpload, LogLevel.Error);
                            if (resp.Exception != null)
                            {
                                Globals.ThisAddIn.log(resp.Exception.ToString(), LogLevel.Error);
                            }
                            else if (!string.IsNullOrEmpty(resp.Response))
                            {
                                Globals.ThisAddIn.log(resp.Response, LogLevel.Error);
                            }
                            _lastErrorMsgForUpload = lastErrorMsgForUpload;
                            Globals.ThisAddIn.ShowMessage(_lastErrorMsgForUpload, null, false);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Re-announces the lesson after a resume, sending both the window bounds (w*) and the view
        /// area (a*). During a show with a presentation, it also sends the presentation, each
        /// slide's ignored info, the current slide index and the show window handle. Otherwise only
        /// the lesson id and geometry are sent.
        /// </summary>
        internal void LessonResume()
        {
            if (Globals.ThisAddIn.IsSlideShow && Globals.ThisAddIn.ActivePres != null)
            {
                List<SlideInfoIgnored> infoList = new List<SlideInfoIgnored>();
                // A failure partway through reading slide info is swallowed, so whatever entries
                // were collected up to that point are still sent.
                try
                {
                    foreach (var slide in Globals.ThisAddIn.ActivePres.Slides)
                    {
                        infoList.Add(slide.SlideInfo_Ignored);
                    }
                }
                catch { }
                RainMessager.WSSendQ(new
                                    {
                                        op = "lessonresumed",
                                        Globals.ThisAddIn.ActiveLesson.Id,
                                        Globals.ThisAddIn.wWidth,
                                        Globals.ThisAddIn.wHeight,
                                        Globals.ThisAddIn.wLeft,
                                        Globals.ThisAddIn.wTop,
                                        Globals.ThisAddIn.wRight,
                                        Globals.ThisAddIn.wBottom,
                                        Globals.ThisAddIn.aWidth,
                                        Globals.ThisAddIn.aHeight,
                                        Globals.ThisAddIn.aLeft,
                                        Globals.ThisAddIn.aTop,
                                        Globals.ThisAddIn.aRight,
                                        Globals.ThisAddIn.aBottom,
                                        Globals.ThisAddIn.ActivePres.PresGUID,
                                        Globals.ThisAddIn.ActivePres,
                                        infoList,
                                        Globals.ThisAddIn.CurrentSlideIndex,
                                        Globals.ThisAddIn.SlideShowWnd.SlideShowWnd.HWND
                                    },
                                    true);
            }
            else
            {
                RainMessager.WSSendQ(new
                                    {
                                        op = "lessonresumed",
                                        Globals.ThisAddIn.ActiveLesson.Id,
                                        Globals.ThisAddIn.wWidth,
                                        Globals.ThisAddIn.wHeight,
                                        Globals.ThisAddIn.wLeft,
                                        Globals.ThisAddIn.wTop,
                                        Globals.ThisAddIn.wRight,
                                        Globals.ThisAddIn.wBottom,
                                        Globals.ThisAddIn.aWidth,
                                        Globals.ThisAddIn.aHeight,
                                        Globals.ThisAddIn.aLeft,
                                        Globals.ThisAddIn.aTop,
                                        Globals.ThisAddIn.aRight,
                                        Globals.ThisAddIn.aBottom
                                    },
                                    true);
            }
        }

        /// <summary>
        /// Handles a slideshow starting. When logged in with a lesson, it binds the window,
        /// computes bounds and the view area, and announces beginslideshow. Otherwise it only
        /// honours a pending jump to gotoIndex.
        /// </summary>
        private void DoBeginSlideShow(SlideShowWindow wnd)
        {
            if (IsLogin && _lesson != null)
            {
                // A presentation that CheckActivePresentation rejects ends the show immediately,
                // and nothing is announced.
                var pres = Globals.ThisAddIn.CheckActivePresentation(wnd.Presentation);
                if (pres == null)
                {
                    wnd.View.Exit();
                    return;
                }
                if (SlideShowWnd != null)
                {
                    SlideShowWnd.PIsActive = true;
                    SlideShowWnd.SlideShowWnd = wnd;
                }
                else
                {
                    Globals.ThisAddIn.log("NTWinInfo has NOT been ready yet when DoBeginSlideShow", LogLevel.Error);
                }
                // Arms StartRainLesson so its body runs once for this show; the flag is cleared
                // there.
                _needStartLesson = true;
                var hwnd = new IntPtr(wnd.HWND);
                var bounds = new System.Drawing.Rectangle();
                Globals.ThisAddIn.log("Calculate Screen Working Area", LogLevel.Debug);
                // The bounds are read on the dispatcher thread. PowerPoint reports geometry in
                // points, so each value is scaled by 96/72: a window Left of 720 points becomes
                // 960 pixels. If the client bounds cannot be read, the window's own point
                // rectangle, converted the same way, is used instead.
                Globals.ThisAddIn.Dispatcher.Invoke((Action)(() =>
                {
                    if (!WndUtils.GetWndClientBounds(hwnd,
                        (int)Math.Round((wnd.Left * 96.0f / 72.0f)),
                        (int)Math.Round((wnd.Top * 96.0f / 72.0f)),
                        ref bounds))
                    {
                        bounds = new System.Drawing.Rectangle((int)Math.Round((wnd.Left * 96.0f / 72.0f)), 
                            (int)Math.Round((wnd.Top * 96.0f / 72.0f)), 
                            (int)Math.Round((wnd.Width * 96.0f / 72.0f)), 
                            (int)Math.Round((wnd.Height * 96.0f / 72.0f)));
                    }
                }));
                Globals.ThisAddIn.log("WorkingArea size: " + (bounds.Right - bounds.Left) + " X " + (bounds.Bottom - bounds.Top), LogLevel.Debug);
                Globals.ThisAddIn.log("WorkingArea location: " + bounds.Left + " X " + bounds.Top, LogLevel.Debug);
                // share is false here because the beginslideshow message below already carries the
                // w* and a* values; that would duplicate a resetwndpos broadcast.
                ResetAllWndPos(wnd, bounds, false);
                // The lookup writes straight into ActivePres. A presentation not yet in this
                // lesson's table is announced with newpres = true. A known one also starts
                // DelayStartingLessonTimer, so StartRainLesson fires after two seconds unless
                // something calls it sooner.
                if (!SlideShowTable(_lesson.Id).TryGetValue(wnd.Presentation, out ActivePres))
                {
                    RainMessager.WSSendQ(new { op = "beginslideshow", newpres = true,
                        wnd.HWND, wLeft, wTop, wWidth, wHeight, aLeft, aTop, aWidth, aHeight }, false);
                }
                else
                {
                    DelayStartingLessonTimer.Change(2000, 2000);
                    RainMessager.WSSendQ(new { op = "beginslideshow", newpres = false,
                        wnd.HWND, wLeft, wTop, wWidth, wHeight, aLeft, aTop, aWidth, aHeight }, false);
                }
                CheckDesignsName(pres);
            }
            else
            {
                // Outside a lesson, a pending jump is made once: the flag is cleared before
                // GotoSlide, so the slide change this triggers does not jump again.
                if (isRainSlideShow)
                {
                    if(gotoIndex != wnd.View.Slide.SlideIndex)
                    {
                        isRainSlideShow = false;
                        wnd.View.GotoSlide(gotoIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Moves and sizes hwnd from the nullable ExeHWnd* values. The 0x0002 bit is set only when
        /// no left/top pair is known, and the 0x0001 bit only when no width/height pair is known,
        /// so a missing pair leaves that aspect of the window as it is.
        /// </summary>
        private void SetWndPos(IntPtr hwnd, IntPtr wndInsertAfter)
        {
            int x = 0;
            int y = 0;
            int cx = 0;
            int cy = 0;
            int uFlags = 0x0040;
            if (Globals.ThisAddIn.ExeHWndL != null && Globals.ThisAddIn.ExeHWndT != null)
            {
                x = Globals.ThisAddIn.ExeHWndL.Value;
                y = Globals.ThisAddIn.ExeHWndT.Value;
                // Offsets apply only when a base position exists: L = 100 with OX = 20 gives x =
                // 120.
                if (Globals.ThisAddIn.ExeHWndOX != null) x += Globals.ThisAddIn.ExeHWndOX.Value;
                if (Globals.ThisAddIn.ExeHWndOY != null) y += Globals.ThisAddIn.ExeHWndOY.Value;
                uFlags &= ~0x0002;
            }
            else
            {

                uFlags |= 0x0002;
            }
            if (Globals.ThisAddIn.ExeHWndW != null && Globals.ThisAddIn.ExeHWndH != null)
            {
                cx = Globals.ThisAddIn.ExeHWndW.Value;
                cy = Globals.ThisAddIn.ExeHWndH.Value;
                uFlags &= ~0x0001;
            }
            else
            {
                uFlags |= 0x0001;
            }
            Globals.ThisAddIn.log("Specified wnd bounds (with DPI): { x = " + x + ", y = " + y + ", cx = " + cx + ", cy = " + cy + " }", LogLevel.Debug);
            try
            {
                // DpiX is read only after SetWin receives the unscaled position. Values are then
                // scaled from 96 DPI: at 144 DPI, x = 120 becomes 180. If this block throws, the
                // values are left as they were before the failing step.
                DPIUtils.SetWin(x, y);
                var dpi = DPIUtils.DpiX;
                x = (int)(x * (dpi / 96.0f));
                y = (int)(y * (dpi / 96.0f));
                cx = (int)(cx * (dpi / 96.0f));
                cy = (int)(cy * (dpi / 96.0f));
                Globals.ThisAddIn.log("Rain wnd bounds (without DPI): { x = " + x + ", y = " + y + ", cx = " + cx + ", cy = " + cy + " }", LogLevel.Debug);
            }
            catch { }
            WndUtils.SetWindowPos(hwnd, wndInsertAfter, x, y, cx, cy, (uint)uFlags);
        }

        internal void SetSlideShowWndParentTimer_Tick(object state)
        {
            // Stopping the timer first makes each tick a one-shot, even though the timer may have
            // been started with a period.
            SetSlideShowWndParentTimer.Change(-1, -1);
            try
            {
                if (SlideShowWnd != null && SlideShowWnd.SlideShowWnd != null)
                {
                    SetShowWndParent(SlideShowWnd.SlideShowWnd);
                }
            }
            catch { }
        }

        internal void SetSlideShowWndSizeTimer_Tick(object state)
        {
            // Same one-shot pattern as the parent timer; this also ends the 100 ms period that
            // SetShowWndParent starts, so the resize runs once about 10 ms later.
            SetSlideShowWndSizeTimer.Change(-1, -1);
            try
            {
                if (SlideShowWnd != null && SlideShowWnd.SlideShowWnd != null)
                {
                    SetShowWndPos(SlideShowWnd.SlideShowWnd);
                }
            }
            catch { }
        }

        /// <summary>
        /// Calls itself through Dispatcher.Invoke when off the UI thread, so the window is always
        /// positioned from the dispatcher thread. The zero insert-after handle is passed through
        /// unchanged to SetWindowPos.
        /// </summary>
        private void SetShowWndPos(SlideShowWindow Wn)
        {
            try
            {
                if (Dispatcher.CheckAccess())
                {
                    if (Wn.Presentation != null)
                    {
                        SetWndPos(new IntPtr(Wn.HWND), new IntPtr(0));
                    }
                }
                else
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SetShowWndPos(Wn);
                    }));
                }
            }
            catch { }
        }

        /// <summary>
        /// Despite the parent naming, the only effect here is starting the size timer, which later
        /// calls SetShowWndPos; like SetShowWndPos, it re-enters itself on the dispatcher thread.
        /// </summary>
        private void SetShowWndParent(SlideShowWindow Wn)
        {
            try
            {
                if (Dispatcher.CheckAccess())
                {
                    if (Wn.Presentation != null)
                    {
                        SetSlideShowWndSizeTimer.Change(10, 100);
                    }
                }
                else
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SetShowWndParent(Wn);
                    }));
                }
            }
            catch { }
        }

        /// <summary>
        /// Stores bounds as the w* window fields and recomputes the a* view area. When share is
        /// true, it broadcasts the new geometry. It then resizes both message windows to cover
        /// exactly the view area.
        /// </summary>
        internal void ResetAllWndPos(SlideShowWindow wnd, System.Drawing.Rectangle bounds, bool share = true)
        {
            wWidth = bounds.Width;
            wHeight = bounds.Height;
            wLeft = bounds.Left;
            wTop = bounds.Top;
            wRight = bounds.Right;
            wBottom = bounds.Bottom;
            // A negative exemsgid keeps CalSizePosition from sending its own resetwndarea message.
            CalSizePosition(wnd, -1);
            if (share) RainMessager.WSSendQ(new { op = "resetwndpos", wWidth, wHeight, wLeft, wTop, aWidth, aHeight, aLeft, aTop }, true);
            Globals.ThisAddIn.Dispatcher.Invoke((Action)(() => 
            {
                // Errors setting either message window are swallowed; a failure on msgWin also
                // skips the msgForm updates.
                try
                {
                    msgWin.Width = aWidth;
                    msgWin.Height = aHeight;
                    msgWin.Left = aLeft;
                    msgWin.Top = aTop;
                    msgForm.Width = aWidth;
                    msgForm.Height = aHeight;
                    msgForm.Left = aLeft;
                    msgForm.Top = aTop;
                }
                catch { }
            }));
        }

        /// <summary>
        /// With a live show window, the hook callback handles repositioning. Otherwise the screen
        /// bounds of PowerPoint's active window are used, and geometry is reset and shared only
        /// when those bounds are non-empty and differ from the stored w* edges, which avoids
        /// redundant broadcasts.
        /// </summary>
        internal void ResetAllWndPos()
        {
            if (Globals.ThisAddIn.SlideShowWnd != null && Globals.ThisAddIn.SlideShowWnd.SlideShowWnd != null)
            {
                Globals.ThisAddIn.SlideShowWnd.WndProcRetHookCallBack();
            }
            else
            {
                var bounds = new System.Drawing.Rectangle();
                Globals.ThisAddIn.Dispatcher.Invoke((Action)(() =>
                {
                    try
                    {
                        if(Globals.ThisAddIn.Application.ActiveWindow != null)
                        {
                            var hwnd = new IntPtr(Globals.ThisAddIn.Application.ActiveWindow.HWND);
                            bounds = WndUtils.GetScreenBounds(hwnd);
                        }
                    }
                    catch { }
                }));
                if (bounds.Width > 0 && bounds.Height > 0)
                {
                    if (bounds.Left != Globals.ThisAddIn.wLeft ||
                        bounds.Top != Globals.ThisAddIn.wTop ||
                        bounds.Right != Globals.ThisAddIn.wRight ||
                        bounds.Bottom != Globals.ThisAddIn.wBottom)
                    {
                        // Passing null makes CalSizePosition look at SlideShowWnd, whose show
                        // window is absent on this path, so the view area simply copies the window
                        // bounds.
                        Globals.ThisAddIn.ResetAllWndPos(null, bounds);
                    }
                }
            }
        }

        /// <summary>
        /// Fits the slide's aspect ratio inside the show window, on the dispatcher thread, to set
        /// the a* view area in 96-DPI pixels. aRight and aBottom hold the side margins, not edge
        /// coordinates. With no window, the view area copies the w* bounds with zero margins. A
        /// non-negative exemsgid sends the result tagged with that id.
        /// </summary>
        public void CalSizePosition(SlideShowWindow wnd, int exemsgid)
        {
            if (wnd == null && SlideShowWnd != null)
            {
                wnd = SlideShowWnd.SlideShowWnd;
            }
            if (wnd != null)
            {
                Globals.ThisAddIn.log("SlideShowWindow location (with PPT default scale): "
                    + wnd.Left * 96.0f / 72.0f + ", " + wnd.Top * 96.0f / 72.0f, LogLevel.Debug);
                Globals.ThisAddIn.Dispatcher.Invoke((Action)(() =>
                {
                    try
                    {
                        // The client rectangle is in device pixels and is divided by DPI/96 to get
                        // 96-DPI units: a client width of 2880 at 144 DPI gives 1920. If the
                        // rectangle cannot be read, the window size in points times 96/72 is used.
                        DPIUtils.SetWin(wnd.Left * 96.0f / 72.0f, wnd.Top * 96.0f / 72.0f);
                        double width = 0.0;
                        double height = 0.0;
                        WndUtils.Rect rect = new WndUtils.Rect();
                        if (WndUtils.GetClientRectSafe(new IntPtr(wnd.HWND), ref rect))
                        {
                            Globals.ThisAddIn.log("SlideShowWindow Client Rect size: " + (rect.Right - rect.Left) + " X " + (rect.Bottom - rect.Top), LogLevel.Debug);
                            Globals.ThisAddIn.log("SlideShowWindow Client Rect location: " + rect.Left + " X " + rect.Top, LogLevel.Debug);
                            Globals.ThisAddIn.log("Screen(Device) DPI: " + DPIUtils.DpiX + " X " + DPIUtils.DpiY, LogLevel.Debug);
                            width = (rect.Right - rect.Left) / (DPIUtils.DpiX / 96.0f);
                            height = (rect.Bottom - rect.Top) / (DPIUtils.DpiY / 96.0f);
                            Globals.ThisAddIn.log("SlideShowWindow Client Rect size (with DPI): " + width + " X " + height, LogLevel.Debug);
                        }
                        else
                        {
                            width = wnd.Width * 96.0f / 72.0f;
                            height = wnd.Height * 96.0f / 72.0f;
                            Globals.ThisAddIn.log("SlideShowWindow size (with PPT default scale): " + width + " X " + height, LogLevel.Debug);
                        }
                        aWidth = width;
                        // Start from the full width and derive the height from the slide ratio; if
                        // that overflows, fit to the height instead. Example: 1920 x 1200
                        // available with a 960 x 540 slide gives 1920 x 1080, which fits, so the
                        // width is kept.
                        aHeight = wnd.Presentation.PageSetup.SlideHeight / wnd.Presentation.PageSetup.SlideWidth * (aWidth);
                        if (aHeight > height)
                        {
                            aHeight = height;
                            aWidth = wnd.Presentation.PageSetup.SlideWidth / wnd.Presentation.PageSetup.SlideHeight * aHeight;
                        }
                        Globals.ThisAddIn.log("SlideShowWindow view area size: " + aWidth + "X" + aHeight, LogLevel.Debug);
                        // Only when the window, in pixels, is smaller than the view area on both
                        // axes is centring done against the client size. Otherwise it is done
                        // against the window size. Example: a 1920 x 1200 window with a 1920 x
                        // 1080 area gives aLeft = Left, aTop = Top + 60, aRight = 0, aBottom = 60.
                        if (wnd.Width * 96.0f / 72.0f - aWidth < 0 && wnd.Height * 96.0f / 72.0f - aHeight < 0)
                        {
                            aLeft = (wnd.Left * 96.0f / 72.0f) + ((width - aWidth) / 2.0);
                            aTop = (wnd.Top * 96.0f / 72.0f) + ((height - aHeight) / 2.0);
                            Globals.ThisAddIn.log("SlideShowWindow view area location: " + aLeft + "X" + aTop, LogLevel.Debug);
                            aRight = (width - aWidth) / 2.0;
                            aBottom = (height - aHeight) / 2.0;
                        }
                        else
                        {
                            aLeft = (wnd.Left * 96.0f / 72.0f) + ((wnd.Width * 96.0f / 72.0f - aWidth) / 2.0);
                            aTop = (wnd.Top * 96.0f / 72.0f) + ((wnd.Height * 96.0f / 72.0f - aHeight) / 2.0);
                            Globals.ThisAddIn.log("SlideShowWindow view area location: " + aLeft + "X" + aTop, LogLevel.Debug);
                            aRight = (wnd.Width * 96.0f / 72.0f - aWidth) / 2.0;
                            aBottom = (wnd.Height * 96.0f / 72.0f - aHeight) / 2.0;
                        }
                    }
                    catch { }
                }));
            }
            else
            {
                aWidth = wWidth;
                aHeight = wHeight;
                aLeft = wLeft;
                aTop = wTop;
                aRight = 0;
                aBottom = 0;
            }

            if (exemsgid >= 0)
            {
                // This goes out through WSSend rather than the queued WSSendQ used elsewhere in
                // this file.
                RainMessager.WSSend(new { op = "resetwndarea", exemsgid, aWidth, aHeight, aLeft, aTop }, true);
                Globals.ThisAddIn.log("Send SlideShowWindow view area to NTWin", LogLevel.Debug);
            }
        }

        /// <summary>
        /// Fires after DoBeginSlideShow arms the timer for a known presentation. It marks the show
        /// active, then runs StartRainLesson on the dispatcher thread, logging any failure instead
        /// of rethrowing it.
        /// </summary>
        private void DelayStartingLessonTimer_Tick(Object sender)
        {
            Globals.ThisAddIn.log("DelayStartingLessonTimer_Tick", LogLevel.Info);
            try
            {
                DelayStartingLessonTimer.Change(-1, -1);
                if (SlideShowWnd != null && SlideShowWnd.SlideShowWnd != null)
                {
                    IsSlideShow = true;
                    Exception exception = null;
                    Globals.ThisAddIn.Dispatcher.Invoke((Action)(() =>
                    {
                        try
                        {
                            StartRainLesson();
                        }
                        catch (Exception ex)
                        {
                            exception = ex;
                        }
                        if (exception != null)
                        {
                            Globals.ThisAddIn.log("StartRainLesson(delayed op) Failed. " + exception.ToString(), LogLevel.Error);
                        }
                    }));
                }
            }
            catch { }
            Globals.ThisAddIn.log("DelayStartingLessonTimer_Tick Done", LogLevel.Info);
        }

        /// <summary>
        /// Begins the lesson display for the current show, either from the delay timer or from a
        /// direct call carrying a desktop window handle. Stopping the timer first means a direct
        /// call cancels the pending delayed start. A second call in the same show only logs,
        /// because _needStartLesson is already false.
        /// </summary>
        public void StartRainLesson(int nHwnd = 0)
        {
            DelayStartingLessonTimer.Change(-1, -1);
            Globals.ThisAddIn.log(string.Format("StartRainLesson with desktop window {0}.", nHwnd), LogLevel.Info);
            if (SlideShowWnd != null && SlideShowWnd.SlideShowWnd != null)
            {
                if (nHwnd > 0)
                {
                    // Only a positive handle replaces the stored one; the default 0 keeps whatever
                    // Hwnd already holds.
                    SlideShowWnd.Hwnd = nHwnd;
                }
                if (!_needStartLesson)
                {
                    Globals.ThisAddIn.log("StartRainLesson has already been called.", LogLevel.Info);
                }
                else
                {
                    _needStartLesson = false;
                    var wnd = SlideShowWnd.SlideShowWnd;
                    Globals.ThisAddIn.log("ShowPresAsync Beginning.", LogLevel.Info);
                    ShowPresAsync(wnd.Presentation);
                    Globals.ThisAddIn.log("ShowPresAsync Done.", LogLevel.Info);

                    // A pending jump takes priority and is consumed once by clearing the flag.
                    // Afterwards focus is handed from the show window to the stored desktop window
                    // when one is known, and then TryActivate(true) is called.
                    if (isRainSlideShow && gotoIndex != wnd.View.Slide.SlideIndex)
                    {
                        isRainSlideShow = false;
                        wnd.View.GotoSlide(gotoIndex);
                        if (SlideShowWnd.PIsActive == true)
                        {
                            SlideShowWnd.SlideShowWindowDeactivate();
                            if (SlideShowWnd.Hwnd > 0)
                            {
                                WndUtils.Activate(SlideShowWnd.Hwnd);
                            }
                            SlideShowWnd.TryActivate(true);
                        }
                    }
                    else if (AppVersion == ApplicationVersion.WPP)
                    {
                        // For WPP, the show visits a different slide and then returns to the
                        // original index, so it ends where it started. For example, from slide 1
                        // of 5 it goes 2 then 1; a single-slide deck goes to Last and back to 1;
                        // from slide 3 it goes 1 then 3.
                        int index = wnd.View.Slide.SlideIndex;
                        if (index == 1)
                        {
                            if (wnd.Presentation.Slides.Count > 1)
                            {
                                wnd.View.GotoSlide(2);
                            }
                            else
                            {
                                wnd.View.Last();
                            }
                        }
                        else
                        {
                            wnd.View.GotoSlide(1);
                        }
                        wnd.View.GotoSlide(index);
                        if (SlideShowWnd.PIsActive == true)
                        {
                            SlideShowWnd.SlideShowWindowDeactivate();
                            if (SlideShowWnd.Hwnd > 0)
                            {
                                WndUtils.Activate(SlideShowWnd.Hwnd);
                            }
                            SlideShowWnd.TryActivate(true);
                        }
                    }
                }
            }
            else
            {
                Globals.ThisAddIn.log("NTWinInfo has NOT been ready yet when StartRainLesson", LogLevel.Error);
            }
        }

        /// <summary>
        /// Returns true only when an in-show message window can be used: a presentation is active
        /// and a show is running. The message is then set on the dispatcher thread, so a true
        /// result means it was dispatched even if SetMessage itself failed. False tells the caller
        /// nothing was shown.
        /// </summary>
        public bool ShowMessage(string msg, string btnText, bool showOK, int closeCountDown = -1)
        {
            if (msgWin != null && ActivePres != null && SlideShowWnd != null && IsSlideShow)
            {
                Globals.ThisAddIn.Dispatcher.Invoke((Action)(() => 
                {
                    try
                    {
                        msgWin.SetMessage(msg, btnText, showOK, closeCountDown);
                    }
                    catch { }
                }));
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Brings the message window forward only if it is already visible, yet returns true
        /// whenever the same in-show conditions hold, visible or not.
        /// </summary>
        public bool MessageWinActive()
        {
            if (msgWin != null && ActivePres != null && SlideShowWnd != null && IsSlideShow)
            {
                msgWin.Dispatcher.Invoke((Action)(() =>
                {
                    try
                    {
                        if (msgWin.Visibility == System.Windows.Visibility.Visible)
                        {
                            msgWin.Activate();
                        }
                    }
                    catch { }
                }));
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same conditions as ShowMessage; outside a show, or while the window is hidden,
        /// this does nothing.
        /// </summary>
        public void HideMessage()
        {
            if (msgWin != null && ActivePres != null && SlideShowWnd != null && IsSlideShow)
            {
                msgWin.Dispatcher.Invoke((Action)(() =>
                {
                    try
                    {
                        if (msgWin.Visibility == System.Windows.Visibility.Visible)
                        {
                            msgWin.Hide();
                        }
                    }
                    catch { }
                }));
            }
        }

        public void ShowMsgForm(string msg, string btnTxt, string closeText, int secCount = 0)
        {
            // Repositions the form with SetMsgNetLocation before setting the text, so it appears
            // in its placed position; nothing happens while msgForm is null.
            Globals.ThisAddIn.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() => 
            { 
                if (msgForm != null)
                {
                    SetMsgNetLocation();
                    msgForm.SetMessage(msg, btnTxt, closeText, secCount);
                }
            }));
        }

        public void HideMsgForm()
        {
            Globals.ThisAddIn.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                if (msgForm != null)
                {
                    msgForm.Hide();
                }
            }));
        }

        public void MsgWinClick(object obj)
        {
            HideMessage();
        }

        /// <summary>
        /// Dismissing the network message form also asks RainMessager to reconnect to the remote
        /// side; the form is hidden first, on the dispatcher thread.
        /// </summary>
        public void MsgNetWinClick(object obj)
        {
            HideMsgForm();
            Globals.ThisAddIn.RainMessager.ReconnectRemote();
        }
    }
}
