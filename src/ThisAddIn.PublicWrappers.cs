/*
 * Gives other parts of the add-in public entry points into PowerPoint presentation control, slide
 * show windows, login and message dialogs, and a few server calls. Most instance members pass
 * straight through to a private counterpart of this partial class. Static members reach the
 * running add-in through Globals.ThisAddIn. Many bodies wrap their work in an empty catch, so COM
 * or network failures end the call silently and the caller gets a default result.
 * SetSlideShowWndSizeInfos converts the slide show window from points to pixels, fits the slide
 * into it and stores the result in the shared static SlideShowWndPosInfo for later readers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Rain.Data;
using Rain.Definations;
using RainUtils;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Rain
{
    [global::Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    [global::System.Security.Permissions.PermissionSetAttribute(global::System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        /// <summary>
        /// Writes OS and CLR details at Info level and then the network security protocol. If any
        /// call throws, the remaining lines are skipped without notice.
        /// </summary>
        public static void LogSystemInfos()
        {
            try
            {
                Globals.ThisAddIn.log("OSCaption       = " + MachineInfo.GetOSCaption(), LogLevel.Info);
                Globals.ThisAddIn.log("OSVersion       = " + MachineInfo.GetOSVersion(), LogLevel.Info);
                Globals.ThisAddIn.log("OSx64           = " + Environment.Is64BitOperatingSystem.ToString(), LogLevel.Info);
                Version netver = Environment.Version;
                Globals.ThisAddIn.log("CLRVersion      = " + netver.ToString(), LogLevel.Info);
                ThisAddIn.LogNetSecurityProtocol();
            }
            catch { }
        }

        /// <summary>
        /// Ends the slide show of the tracked presentation ActivePres.OPres. The methods with an
        /// APres or Application prefix below act on PowerPoint's currently active presentation
        /// instead. All of them swallow errors, such as a null ActivePres or no slide show window.
        /// </summary>
        public static void OPresSlideShowEnd()
        {
            try { Globals.ThisAddIn.DoEndSlideShow(Globals.ThisAddIn.ActivePres.OPres); } catch { }
        }

        public static void OPresSlideShowWndActivate()
        {
            try { Globals.ThisAddIn.ActivePres.OPres.Application.Activate(); } catch { }
        }

        public static void OPresSlideShowViewExit()
        {
            try { Globals.ThisAddIn.ActivePres.OPres.SlideShowWindow.View.Exit(); } catch { }
        }

        public static void APresSildeShowEnd()
        {
            try { Globals.ThisAddIn.DoEndSlideShow(Globals.ThisAddIn.Application.ActivePresentation); } catch { }
        }

        public static void ApplicationSlideShowWndActivate()
        {
            try { Globals.ThisAddIn.Application.Activate(); } catch { }
        }

        public static void APresSlideShowViewExit()
        {
            try { Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.Exit(); } catch { }
        }

        /// <summary>
        /// The showfinished message is sent only after View.Exit returns normally. If Exit throws,
        /// nothing is sent and the error is only logged at Trace level.
        /// </summary>
        public static void SlideShowEnd()
        {
            try
            {
                Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.Exit();
                Globals.ThisAddIn.RainMessager.WSSendQ(new { showfinished = "exe" }, false);
            }
            catch (Exception ex) { Globals.ThisAddIn.log(ex.Message, LogLevel.Trace); }
        }

        public static void SHowMyPresIsBadInIntepretForPowerPrompt()
        {
            MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        public static void SHowMyPresIsBadInIntepretForPowerPrompt2()
        {
            MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_RETRY, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        public static void ActiveUser_SetDefaultResources()
        {
            try
            {
                // Asks the server whether the user's account is valid for this feature, passing
                // the session cookie, the UI culture name and StreamFileUtils.ID, with a timeout
                // of 100000.
                CallRet response = Utils.PostJSON_Proxy("/edu_admin/api/check_pro_ppt_valid", Globals.ThisAddIn.ActiveUser.Cookie, null, new { v = "5.2", lang = ResourcesManager.CurrentUsedCultureName, announce_id = StreamFileUtils.ID }, 100000);
                if (response.OK)
                {
                    RainDataRet ret = new RainDataRet();
                    JsonConvert.PopulateObject(response.Response, ret);
                    RainCustomValid Valid = new RainCustomValid();
                    JsonConvert.PopulateObject(ret.Data.ToString(), Valid);
                    // A passing check selects the non-default resources (SetDefault(false)) and
                    // reports customlogo=false. A failing check does the opposite. A failed HTTP
                    // response is treated like a passing check. An exception during parsing leaves
                    // the resources unchanged and sends nothing.
                    if (Valid.CheckValidation())
                    {
                        CResources.SetDefault(false);
                        if (Globals.ThisAddIn.RainMessager != null)
                        {
                            Globals.ThisAddIn.RainMessager.WSSend(new { customlogo = false }, true);
                        }
                    }
                    else
                    {
                        CResources.SetDefault(true);
                        if (Globals.ThisAddIn.RainMessager != null)
                        {
                            Globals.ThisAddIn.RainMessager.WSSend(new { customlogo = true }, true);
                        }
                    }
                }
                else
                {
                    CResources.SetDefault(false);
                    if (Globals.ThisAddIn.RainMessager != null)
                    {
                        Globals.ThisAddIn.RainMessager.WSSend(new { customlogo = false }, true);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Both flags start as false so they have a value even if CheckPresProperties throws. pres
        /// is reassigned only when that call returns, so on an exception the object passed in is
        /// returned unchanged.
        /// </summary>
        public static object CheckPresPropertiesSafe(out bool isFinal, out bool isReadOnly, object pres, bool showErr = true)
        {
            isFinal = false;
            isReadOnly = false;

            try { pres = ThisAddIn.CheckPresProperties(out isFinal, out isReadOnly, pres, showErr); }
            catch { return pres; }

            return pres;
        }

        #region Public Members

        public bool ShowStartingRCMaskDialog()
        {
            bool dialogResult = ShowStartingRCMask();
            return dialogResult;
        }

        public void BgUploader_HideStartingRCMsgForm(bool dialogResult)
        {
            CloseStartingRCMsgForm(dialogResult);
        }

        /// <summary>
        /// Copies the private result into a new list, so the caller can change the returned list
        /// without touching the source enumeration.
        /// </summary>
        public List<string> PresNames(out string curName)
        {
            List<string> names = new List<string>();
            names.AddRange(GetPresNames(out curName));
            return names;
        }

        public List<PresentationInfo> RainPresInfos(out object curPres)
        {
            List<PresentationInfo> infos = new List<PresentationInfo>();
            infos.AddRange(GetPresInfos(out curPres));
            return infos;
        }

        public bool RainPresInfo(out PresentationInfo tempPresInfo, object pres)
        {
            bool retResult = false;
            retResult = GetPresInfo(out tempPresInfo, pres);
            return retResult;
        }

        public void ShowPresentationByPath(string path, bool showErr = true)
        {
            ShowPresentation(path, showErr);
        }

        /// <summary>
        /// Blocks the calling thread for 100 ms and then runs the slide show synchronously on the
        /// add-in's Dispatcher thread. The caller therefore waits until Run returns, and any error
        /// from Run is swallowed.
        /// </summary>
        public static void RunPresSlideShow(PPT.Presentation pres)
        {
            System.Threading.Thread.Sleep(100);
            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
            {
                try { pres.SlideShowSettings.Run(); }
                catch { }
            }));
        }

        public void HideAllTaskPanes(bool isStoppingStrict = false)
        {
            HideTaskPanes(isStoppingStrict);
        }

        public PPT.Slide CreateLibQue2ProblemSlide(RainQuestion q, int afterSlide, string htmlRes, int from)
        {
            PPT.Slide newSlide = LibQue2ProblemSlide_Create(q, afterSlide, htmlRes, from);
            return newSlide;
        }

        public static void LibQue2ProblemSlide_CreateEx(RainQuestion q, int afterSlide)
        {
            Globals.ThisAddIn.AIQue2ProblemSlide(q, afterSlide);
        }

        /// <summary>
        /// Reports the library use to the server on a thread-pool task with an 8000 timeout.
        /// Exceptions are caught inside the task, so awaiting this never throws, and the server's
        /// answer does not change what the caller sees.
        /// </summary>
        public static async Task RecordCreateSlideFromLibProblem(int operateType)
        {
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    RainUser user = Globals.ThisAddIn.ActiveUser;
                    var vParams = new { user = user.UserIdInt, auth = user.Auth, v = "5.2", lang = ResourcesManager.CurrentUsedCultureName,
                                                app = true, operate_type = operateType };
                    var ret = Utils.PostJSON_V3("/c27/online_courseware/problem_library/record_library_use/", Globals.ThisAddIn.ActiveUser.Cookie, null, vParams, 8000);
                    if (ret != null)
                    {
                        bool ok = ret.OK;
                    }
                }
                catch { }
            });
        }

        public void GetPPTActiveWindowHwnd(out IntPtr hwnd)
        {
            hwnd = GetActiveHwnd();
        }

        public void UpdatePPTWindowPos(Int64 left, Int64 top, Int64 width, double heidht)
        {
            SetPPTWindowPos(left, top, width, heidht);
        }

        public void InsertLibQuestionsToPres(PPT.Presentation pres, string tempKey, long openId, long paperId, int from)
        {
            InsertLibQuestions(pres, tempKey, openId, paperId, from);
        }

        public static void SaveAsOfficePresSafe(PresentationExtended rainPres)
        {
            try
            {
                ThisAddIn.SaveAsOfficePres(rainPres);
            }
            catch { }
        }

        /// <summary>
        /// Converts the window's Left and Top from points to pixels by multiplying by 96/72, e.g.
        /// 36 pt becomes 48 px. WndUtils fills bounds from the real client area. If that fails,
        /// bounds is built from the converted PowerPoint position and size.
        /// </summary>
        public static Rectangle GetSlideShowWndBounds(IntPtr hwnd, PPT.SlideShowWindow wnd)
        {
            var bounds = new System.Drawing.Rectangle();
            if (WndUtils.GetWndClientBounds(hwnd,
                                            (int)Math.Round((double)(wnd.Left * 96 / 72)),
                                            (int)Math.Round((double)(wnd.Top * 96 / 72)),
                                            ref bounds) == false)
            {
                bounds = new Rectangle((int)Math.Round((double)(wnd.Left * 96 / 72)),
                                      (int)Math.Round((double)(wnd.Top * 96 / 72)),
                                      (int)Math.Round((double)(wnd.Width * 96 / 72)),
                                      (int)Math.Round((double)(wnd.Height * 96 / 72)));
            }
            return bounds;
        }

        public void SetSlideShowWndPos(PPT.SlideShowWindow Wn)
        {
            SetShowWndPos(Wn);
        }

        public void SetSlideShowWndParent(PPT.SlideShowWindow Wn)
        {
            SetShowWndParent(Wn);
        }

        /// <summary>
        /// bounds stays an empty rectangle when PowerPoint has no active window or a COM call
        /// throws. Otherwise it is the bounds WndUtils reports for the active window's HWND.
        /// </summary>
        public static void GetMonitorBounds(PPT.Presentation activePresentation, out Rectangle bounds)
        {
            bounds = new Rectangle();
            try
            {
                if (activePresentation.Application.ActiveWindow != null)
                {
                    IntPtr hwnd = (IntPtr)activePresentation.Application.ActiveWindow.HWND;
                    bounds = WndUtils.GetScreenBounds(hwnd);
                }
            }
            catch { }
        }

        /// <summary>
        /// Fills the static SlideShowWndPosInfo with the largest area of the slide's aspect ratio
        /// that fits the slide show window, plus its position and margins. Consumers read those
        /// fields afterwards, so this must run whenever the window moves or resizes.
        /// </summary>
        public static void SetSlideShowWndSizeInfos(PPT.SlideShowWindow wnd)
        {
            try
            {
                //wnd here is physical. We need to translate into logical unit.
                DPIUtils.SetWin(wnd.Left * 96 / 72, wnd.Top * 96 / 72);

                double clientCX = 0;
                double clientCY = 0;
                WndUtils.Rect rect = new WndUtils.Rect();
                // If the real client rectangle is available, its physical pixel size is divided by
                // DPI/96. At 144 DPI, a 2880 px wide client becomes 1920 logical units.
                if (WndUtils.GetClientRectSafe((IntPtr)wnd.HWND, ref rect) == true)
                {
                    Globals.ThisAddIn.log("SlideShowWindow Client Rect size: " + (rect.Right - rect.Left).ToString() + " X "
                                                        + (rect.Bottom - rect.Top).ToString(), LogLevel.Debug);
                    Globals.ThisAddIn.log("SlideShowWindow Client Rect location: " + rect.Left.ToString() + " X "
                                                        + rect.Top.ToString(), LogLevel.Debug);
                    Globals.ThisAddIn.log("Screen(Device) DPI: " + DPIUtils.DpiX.ToString() + " X " + DPIUtils.DpiY.ToString(), LogLevel.Debug);
                    clientCX = (rect.Right - rect.Left) / (DPIUtils.DpiX / 96f); //Should use DPI scale, because WndProc is based on logical unit not physical unit.
                    clientCY = (rect.Bottom - rect.Top) / (DPIUtils.DpiY / 96f); //Should use DPI scale, because WndProc is based on logical unit not physical unit.
                    Globals.ThisAddIn.log("SlideShowWindow Client Rect size (with DPI): " + clientCX.ToString() + " X "
                                                        + clientCY.ToString(), LogLevel.Debug);
                }
                else
                {
                    // Fallback path: PowerPoint's point size converted at the fixed 96/72 ratio,
                    // with no DPI correction.
                    clientCX = wnd.Width * 96 / 72;
                    clientCY = wnd.Height * 96 / 72;
                    Globals.ThisAddIn.log("SlideShowWindow size (with PPT default scale): " + clientCX.ToString() + " X "
                                        + clientCY.ToString(), LogLevel.Debug);
                }

                SlideShowWndPosInfo.aWidth = clientCX;
                // Fits by width first, then by height if the result is too tall. Example: a
                // 960x540 slide in a 1920x1200 client gives 1920x1080. In a 1920x1000 client, 1080
                // exceeds 1000, so the height becomes 1000 and the width 960/540*1000 ≈ 1777.8.
                SlideShowWndPosInfo.aHeight = wnd.Presentation.PageSetup.SlideHeight / wnd.Presentation.PageSetup.SlideWidth * SlideShowWndPosInfo.aWidth;
                if (SlideShowWndPosInfo.aHeight > clientCY)
                {
                    SlideShowWndPosInfo.aHeight = clientCY;
                    SlideShowWndPosInfo.aWidth = wnd.Presentation.PageSetup.SlideWidth / wnd.Presentation.PageSetup.SlideHeight * SlideShowWndPosInfo.aHeight;
                }
                Globals.ThisAddIn.log("SlideShowWindow view area size: " + SlideShowWndPosInfo.aWidth.ToString() + "X"
                                                          + SlideShowWndPosInfo.aHeight.ToString(), LogLevel.Debug);

                // The fitted area is centred inside the client size only when it is larger than
                // the converted window in both width and height. Otherwise it is centred inside
                // the converted window size.
                if ((wnd.Width * 96 / 72) - SlideShowWndPosInfo.aWidth < 0 && (wnd.Height * 96 / 72) - SlideShowWndPosInfo.aHeight < 0)
                {
                    SlideShowWndPosInfo.aLeft = (wnd.Left * 96 / 72) + (clientCX - SlideShowWndPosInfo.aWidth) / 2;
                    SlideShowWndPosInfo.aTop = (wnd.Top * 96 / 72) + (clientCY - SlideShowWndPosInfo.aHeight) / 2;
                    Globals.ThisAddIn.log("SlideShowWindow view area location: " + SlideShowWndPosInfo.aLeft.ToString() + "X"
                                                          + SlideShowWndPosInfo.aTop.ToString(), LogLevel.Debug);

                    // aRight and aBottom hold the margin on one side, not coordinates.
                    SlideShowWndPosInfo.aRight = (clientCX - SlideShowWndPosInfo.aWidth) / 2;
                    SlideShowWndPosInfo.aBottom = (clientCY - SlideShowWndPosInfo.aHeight) / 2;
                }
                else
                {
                    // Example: Left 0 pt and Width 1440 pt (1920 px) with aWidth 1777.8 give aLeft
                    // = (1920 - 1777.8) / 2 ≈ 71.1. aRight gets the same 71.1.
                    SlideShowWndPosInfo.aLeft = (wnd.Left * 96 / 72) + ((wnd.Width * 96 / 72) - SlideShowWndPosInfo.aWidth) / 2;
                    SlideShowWndPosInfo.aTop = (wnd.Top * 96 / 72) + ((wnd.Height * 96 / 72) - SlideShowWndPosInfo.aHeight) / 2;
                    Globals.ThisAddIn.log("SlideShowWindow view area location: " + SlideShowWndPosInfo.aLeft.ToString() + "X"
                                                          + SlideShowWndPosInfo.aTop.ToString(), LogLevel.Debug);

                    SlideShowWndPosInfo.aRight = ((wnd.Width * 96 / 72) - SlideShowWndPosInfo.aWidth) / 2;
                    SlideShowWndPosInfo.aBottom = ((wnd.Height * 96 / 72) - SlideShowWndPosInfo.aHeight) / 2;
                }
            }
            catch { }
        }

        /// <summary>
        /// Calls the overload with 0 and logs any failure at Error level instead of letting it
        /// reach the caller.
        /// </summary>
        public void StartRainLesson()
        {
            Exception exception = null;
            try { StartRainLesson(0); }
            catch (Exception exp) { exception = exp; }
            if (exception != null)
                log("StartRainLesson(delayed op) Failed. " + exception.ToString(), LogLevel.Error);
        }

        public void ShowMessageForm(string msg, string btnText = "", bool showOK = true, int closeCountDown = 0)
        {
            try { msgWin.SetMessage(msg, btnText, showOK, closeCountDown); }
            catch { }
        }

        /// <summary>
        /// Does nothing when msgForm is null. The form is positioned before its text is set.
        /// </summary>
        public void ShowMessageNetForm(string msg, string btnTxt, bool closeText, int secCount)
        {
            if (msgForm != null)
            {
                SetMsgNetLocation();
                msgForm.SetMessage(msg, btnTxt, closeText, secCount);
            }
        }

        /// <summary>
        /// Throws when no slide is showing in the view, since there is no guard here.
        /// </summary>
        public static void GetPPTSlideID(PPT.SlideShowWindow wnd, out int slideID)
        {
            slideID = wnd.View.Slide.SlideID;
        }

        public void GetPPTSlidesInteractiveEffectCount(PPT.SlideShowView view, out Int32 count)
        {
            count = GetInteractiveEffectCount(view);
        }

        /// <summary>
        /// Returns an empty string when PowerPoint has no active document window. Otherwise it gets
        /// the text of the current selection through the TextsOfSelectedShapes extension.
        /// </summary>
        public static void GetPPTTextOfSelectedShapes(out string textStr)
        {
            textStr = "";
            if (Globals.ThisAddIn.Application.ActiveWindow != null)
            {
                PPT.DocumentWindow win = Globals.ThisAddIn.Application.ActiveWindow;
                textStr = win.TextsOfSelectedShapes();
            }
        }

        public void AddTextboxToActiveSlide(string text)
        {
            AddTextbox2ActiveSlide(text);
        }

        /// <summary>
        /// Maps the error code to its text with ErrorHandle.Parse and shows it in a message box
        /// marshalled to the UI thread. Parsing or display errors are swallowed.
        /// </summary>
        public static void CW(ErrorHandle.ClassInLibErrors eCode)
        {
            try
            {
                ErrorHandle ret = ErrorHandle.Parse(eCode);
                MessageBoxManager.Show_InvokeRequired(ret.msg, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

            }
            catch { }
        }

        /// <summary>
        /// Returns true only when View.Exit was called on a live slide show window without
        /// throwing. If anything throws, it ends the show directly and clears ActivePres, then
        /// returns false. With no tracked presentation or no slide show window it returns false and
        /// leaves ActivePres as it is.
        /// </summary>
        public bool PresForEndSlideShow()
        {
            bool waitForEndSlideShow = false;
            try
            {
                if (ActivePres.OPres != null && ActivePres.OPres.SlideShowWindow != null)
                {
                    ActivePres.OPres.SlideShowWindow.View.Exit();
                    waitForEndSlideShow = true;
                }
            }
            catch
            {
                try
                {
                    if (ActivePres.OPres != null)
                        DoEndSlideShow(ActivePres.OPres);
                }
                catch { }
                ActivePres = null;
            }
            return waitForEndSlideShow;
        }

        /// <summary>
        /// Unlike PresEndLessonNowByID below, this variant swallows exceptions from the ending
        /// call.
        /// </summary>
        public void PresEndLessonNow(bool quiet, object cookie, string lessonToken, string requestHost)
        {
            try
            {
                EndLessonNow(quiet, cookie, lessonToken, requestHost);
            }
            catch { }
        }

        public void PresEndLessonNowByID(bool quiet, object cookie, string lessonToken)
        {
            EndLessonNowByID(quiet, cookie, lessonToken);
        }

        public void CloseLoginForm(bool dialogResult)
        {
            CloseLoggingInMsgForm(dialogResult);
        }

        /// <summary>
        /// The QR code is shown only when both strings are non-null and expireSeconds is positive.
        /// Any other input is ignored without error.
        /// </summary>
        public void ShowLMSQrCode(string qrcode, string loginID, int expireSeconds)
        {
            if (qrcode != null && loginID != null && expireSeconds > 0)
            {
                login_dialog.LoginDialog.ShowQRCode(qrcode, loginID, expireSeconds);
                return;
            }
        }

        /// <summary>
        /// An hwnd of 0 matches any window. Otherwise the presentation's slide show window is
        /// activated only when its HWND equals the one given.
        /// </summary>
        public static void ActivatePresSlideShowWindow(PresentationExtended pres, int hwnd)
        {
            try
            {
                if (pres.SlideShowWnd != null)
                {
                    if (hwnd == 0 || pres.SlideShowWnd.HWND == hwnd)
                    {
                        pres.SlideShowWindowActivate(true);
                    }
                }
            }
            catch { }
        }

        public void LoginSuccess(string jcmd, string loginID, string updateProductVersion)
        {
            login_dialog.LoginDialog.LoginSuccess(jcmd, loginID, updateProductVersion);
        }

        public void LmsLoginDialog_SendCode(string loginID)
        {
            login_dialog.LoginDialog.SendCode(loginID);
        }

        public void VerifyCode(string loginID, string error)
        {
            login_dialog.LoginDialog.VerifyCode(loginID, error);
        }

        public void ShowConnError(string errorMsg)
        {
            login_dialog.LoginDialog.ShowConnError(errorMsg);
        }

        /// <summary>
        /// Appends to the log form. Errors are swallowed, for example when the form has not been
        /// created.
        /// </summary>
        public void LogForm_ShowLogs(string logText)
        {
            try { logForm.appendLogs(logText); }
            catch { }
        }
        #endregion
    }
}
