/*
 * Gives the PowerPoint add-in class its startup and shutdown plumbing, plus the small routines it
 * runs on demand: saving and restoring slide transitions, sending slide-show status through
 * RainMessager, positioning the message windows, and uploading a copy of the active presentation.
 * Most classes ending in State hold an owner reference and the arguments for one call, and expose
 * a single method that makes that call, so the call can be passed around as an Action. Several
 * members share state. _SlideShowHash keeps the original transitions of slides whose transition
 * was changed. ViewAreaState fills aWidth, aHeight, aLeft and aTop, and CallWindowResizeCallback
 * copies them onto msgWin and msgForm. NotifySlideShowDone and EndSlideShowState both clear
 * ActivePres. Nearly every step swallows its own exceptions, so a failure leaves earlier state
 * unchanged instead of propagating.
 */
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools;
using Newtonsoft.Json;
using Qiniu.IO;
using Rain.Definations;
using RainData.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace Rain
{
    [global::System.Security.Permissions.PermissionSet(global::System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    [global::Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    public sealed partial class ThisAddIn : AddInBase
    {
        internal class PresentationInfo
        {
            public PresentationInfo()
            {
            }
        }

#pragma warning disable 1591

        /// <summary>
        /// Forwards to DataHost with this add-in as the owner, so caching is switched off for the
        /// named member of this instance only.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StopCaching(string MemberName)
        {
            this.DataHost.StopCaching(this, MemberName);
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool IsCached(string MemberName)
        {
            // Asks DataHost, for this instance, whether the named member is currently cached.
            return this.DataHost.IsCached(this, MemberName);
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void BeginInitialization()
        {
            // The add-in's own BeginInit runs before the task pane collection's, and
            // EndInitialization undoes them in reverse order, so the collection is initialised
            // inside the add-in's init bracket.
            this.BeginInit();
            this.CustomTaskPanes.BeginInit();
        }
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void EndInitialization()
        {
            // Mirrors BeginInitialization in reverse: the pane collection ends first, then the
            // add-in itself.
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeControls()
        {
            // Creates the collection that EndInitialization, BeginInitialization and OnShutdown
            // use, so it must run before any of them or they throw on a null collection.
            this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeComponents()
        {
        }
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool NeedsFill(string MemberName)
        {
            // Asks DataHost whether the named member of this instance still has to be filled from
            // the cache.
            return this.DataHost.NeedsFill(this, MemberName);
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override void OnShutdown()
        {
            // The task panes are disposed before base shutdown, while the add-in they belong to is
            // still alive.
            this.CustomTaskPanes.Dispose();
            base.OnShutdown();
        }
        static ThisAddIn()
        {
            // Sets the base time to the Unix epoch in UTC, so times measured against it are
            // seconds or milliseconds since 1970-01-01.
            s_baseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }

#pragma warning restore 1591

        private void SetPPTVersion()
        {
            // Stores the host version reported by GetApplicationVersion in _pptVersion for later
            // checks.
            _pptVersion = GetApplicationVersion();
        }
        private void changeSlideShowTransitionCacheByTime()
        {
            // Changing transitions on a timer has no cache of its own and delegates entirely to
            // SlideShowSetting.
            SlideShowSetting();
        }
        /// <summary>
        /// Manages slide transitions with a per-presentation list of the original effect and
        /// duration of every slide it changed. The first pass restores every presentation except
        /// the active lesson's. The second pass strips the transition from the starting slide and
        /// the selected slide of the active presentation, recording the originals first. Outside a
        /// lesson it restores the active presentation and drops its entry.
        /// </summary>
        private void changeSlideShowTransitionCacheByClick()
        {
            try
            {
                // ActPres stays null unless a user is logged in with a lesson that has an id, so
                // in that case the loop below restores every stored presentation.
                Presentation ActPres = null;
                if (IsLogin && ActiveLesson != null && !string.IsNullOrEmpty(ActiveLesson.Id))
                {
                    ActPres = Application.ActivePresentation;
                }
                foreach (KeyValuePair<Presentation, List<KeyValuePair<Slide, Lesson.SlideShowTransition>>> Item in _SlideShowHash)
                {
                    try
                    {
                        // The active lesson presentation is skipped here because the second pass
                        // below keeps its saved list up to date instead.
                        if (Item.Key == ActPres)
                        {
                            continue;
                        }
                        if (Item.Value != null && Item.Value.Count > 0)
                        {
                            foreach (var slide in Item.Value)
                            {
                                slide.Key.SlideShowTransition.EntryEffect = slide.Value.EntryEffect;
                                slide.Key.SlideShowTransition.Duration = slide.Value.Duration;
                            }
                            // Clearing the list after restoring keeps a later pass from applying
                            // the same saved values again.
                            Item.Value.Clear();
                        }
                    }
                    catch
                    {
                    }
                }
                // With no lesson presentation in use, every entry was just restored, so the whole
                // table can be emptied.
                if (ActPres == null)
                {
                    _SlideShowHash.Clear();
                }
            }
            catch
            {

            }

            try
            {
                if (IsLogin && ActiveLesson != null && !string.IsNullOrEmpty(ActiveLesson.Id))
                {
                    // Nothing changes while a slide show is running, so transitions are altered
                    // only in the editing view.
                    if (!IsSlideShow && Application.ActivePresentation != null)
                    {
                        if (!_SlideShowHash.ContainsKey(Application.ActivePresentation))
                        {
                            _SlideShowHash[Application.ActivePresentation] = new List<KeyValuePair<Slide, Lesson.SlideShowTransition>>();
                        }
                        // Only these two slide indexes keep a stripped transition: the show's
                        // starting slide and the slide selected in the active window.
                        int StartingIndex = Application.ActivePresentation.SlideShowSettings.StartingSlide;
                        int CurIndex = Application.ActiveWindow.Selection.SlideRange.SlideIndex;
                        // The loop walks backwards because entries are removed by index, and going
                        // forward would skip the element after each removal. Saved slides that are
                        // no longer the start or selected slide get their original transition
                        // back.
                        for (int i = _SlideShowHash[Application.ActivePresentation].Count - 1; i >= 0; --i)
                        {
                            try
                            {
                                var slideNode = _SlideShowHash[Application.ActivePresentation][i];
                                if (slideNode.Key.SlideIndex == StartingIndex || slideNode.Key.SlideIndex == CurIndex)
                                {
                                    continue;
                                }
                                slideNode.Key.SlideShowTransition.EntryEffect = slideNode.Value.EntryEffect;
                                slideNode.Key.SlideShowTransition.Duration = slideNode.Value.Duration;
                                _SlideShowHash[Application.ActivePresentation].RemoveAt(i);
                            }
                            catch
                            {
                                // An entry whose slide can no longer be read, for example one that
                                // was deleted, is dropped so it doesn't fail on every call.
                                _SlideShowHash[Application.ActivePresentation].RemoveAt(i);
                            }
                        }
                        foreach (Slide slide in Application.ActivePresentation.Slides)
                        {
                            // A slide already set to no effect or to the 0.999 duration written
                            // below is left alone, which keeps a second call from overwriting the
                            // saved original with these replacement values.
                            if (slide.SlideShowTransition.EntryEffect == PpEntryEffect.ppEffectNone || slide.SlideShowTransition.Duration == 0.999f)
                            {
                                continue;
                            }
                            if (slide.SlideIndex == StartingIndex || slide.SlideIndex == CurIndex)
                            {
                                bool isFound = false;
                                // If the slide was recorded before, its stored values are updated
                                // in place instead of being added twice.
                                foreach (var ss in _SlideShowHash[Application.ActivePresentation])
                                {
                                    if (ss.Key.SlideIndex == slide.SlideIndex)
                                    {
                                        ss.Value.EntryEffect = slide.SlideShowTransition.EntryEffect;
                                        ss.Value.Duration = slide.SlideShowTransition.Duration;
                                        isFound = true;
                                        break;
                                    }
                                }
                                if (!isFound)
                                {
                                    Lesson.SlideShowTransition slideNode = new Lesson.SlideShowTransition
                                    {
                                        EntryEffect = slide.SlideShowTransition.EntryEffect,
                                        Duration = slide.SlideShowTransition.Duration
                                    };
                                    _SlideShowHash[Application.ActivePresentation].Add(new KeyValuePair<Slide, Lesson.SlideShowTransition>(slide, slideNode));
                                }
                                // After the original is saved, the transition is replaced with no
                                // effect and a duration of 0.999, the same pair the skip test
                                // above looks for.
                                slide.SlideShowTransition.EntryEffect = PpEntryEffect.ppEffectNone;
                                slide.SlideShowTransition.Duration = 0.999f;
                            }
                        }
                    }
                }
                else
                {
                    // Outside a lesson, the active presentation gets its saved transitions back
                    // and its entry is removed, so the next lesson starts from an empty list.
                    if (_SlideShowHash.ContainsKey(Application.ActivePresentation))
                    {
                        foreach (var s in _SlideShowHash[Application.ActivePresentation])
                        {
                            s.Key.SlideShowTransition.EntryEffect = s.Value.EntryEffect;
                            s.Key.SlideShowTransition.Duration = s.Value.Duration;
                        }
                        _SlideShowHash[Application.ActivePresentation].Clear();
                        _SlideShowHash.Remove(Application.ActivePresentation);
                    }
                }
            }
            catch
            {
            }
        }
        private void CallHideTaskPanesCallback()
        {
            HideTaskPanes();
        }

        private void BuyRainCourseware()
        {
            // Marshals the purchase flow onto the add-in's Dispatcher thread and blocks until it
            // finishes, while CallBuyRainCoursewareCallback runs it on the calling thread.
            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() => { BuyRainCoursewareNow(); }));
        }

        private void CallBuyRainCoursewareCallback()
        {
            BuyRainCoursewareNow();
        }


        private void CallWindowResizeCallback()
        {
            try
            {
                // Copies the view-area geometry computed by ViewAreaState onto both message
                // windows, so they cover exactly the slide area of the show window. If msgWin
                // throws, msgForm isn't resized either.
                msgWin.Width = aWidth;
                msgWin.Height = aHeight;
                msgWin.Left = aLeft;
                msgWin.Top = aTop;

                msgForm.Width = aWidth;
                msgForm.Height = aHeight;
                msgForm.Left = aLeft;
                msgForm.Top = aTop;
            }
            catch (Exception ex)
            {
                ;
            }
        }

        private void CallStartRainLessonCallback()
        {
            try
            {
                // Starts the lesson with argument 0, and any failure is discarded.
                StartRainLesson(0);
            }
            catch (Exception ex)
            {
            }
        }

        private void CallEnableMsgWindowCallback()
        {
            try
            {
                // msgWin is brought to the front only when it is already visible, so a hidden
                // window never appears through this path.
                if (msgWin.Visibility == System.Windows.Visibility.Visible)
                {
                    msgWin.Activate();
                }
            }
            catch
            {

            }
        }

        private void CallDisableMsgWindowCallback()
        {
            try
            {
                // The window is hidden only when it is visible; a missing or already hidden window
                // is ignored.
                if (msgWin.Visibility == System.Windows.Visibility.Visible)
                {
                    msgWin.Hide();
                }
            }
            catch
            {

            }
        }

        private void CallHideMsgWindowCallback()
        {
            // msgForm may not exist yet, so it is hidden only when it has been created.
            if (msgForm != null)
            {
                msgForm.Hide();
            }
        }

        private void BlackScreenFunc()
        {
            try
            {
                // The message is sent once the show's view reports the done state, and the timer
                // is then stopped so later ticks don't send it again. If the show is still
                // running, nothing happens and the timer keeps going.
                if (SlideShowWnd != null && SlideShowWnd.SlideShowWnd != null && SlideShowWnd.SlideShowWnd.View.State == PpSlideShowState.ppSlideShowDone)
                {
                    RainMessager.WSSendQ(new a<string>("blackpage"), false);
                    _slideShowDoneTimer.Stop();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reports the end of a show in one of three shapes: with lesson id, presentation id and
        /// title when a lesson is active; with presentation id and title when there is no lesson;
        /// and with the "exe" marker plus the presentation's GUID when the presentation has no id.
        /// With no active presentation only the "exe" marker is sent.
        /// </summary>
        private void NotifySlideShowDone()
        {
            try
            {
                if (ActivePres != null)
                {
                    if (!string.IsNullOrEmpty(ActivePres.PresentationId))
                    {
                        if (ActiveLesson != null && !string.IsNullOrEmpty(ActiveLesson.Id))
                        {
                            RainMessager.WSSendQ(new cv<string, string, string, string>("showfinished", ActiveLesson.Id, ActivePres.PresentationId, ActivePres.Title), false);
                        }
                        else
                        {
                            RainMessager.WSSendQ(new cw<string, string, string>("showfinished", ActivePres.PresentationId, ActivePres.Title), false);
                        }
                        // ActivePres is cleared after a report, so a second call reports the
                        // no-presentation case.
                        ActivePres = null;
                    }
                    else
                    {
                        RainMessager.WSSendQ(new cz<string, string, string>("showfinished", "exe", ActivePres.PresGUID), false);
                        ActivePres = null;
                    }
                }
                else
                {
                    RainMessager.WSSendQ(new j<string, string>("showfinished", "exe"), false);
                }
            }
            catch
            {
            }
        }


        private void CallWaitForEndOfLoginCallback()
        {
            WaitForEndOfLogin();
        }

        private void RefreshProblemPad()
        {
            try
            {
                // Re-shows the presentation at the slide index currently displayed in the show
                // window before refreshing the problem pad for that window.
                ShowPresentation(SlideShowWnd.SlideShowWnd.View.Slide.SlideIndex);
                RefreshProblemPad(SlideShowWnd.SlideShowWnd);
                log("addin Show Slide with current index");
            }
            catch
            {
            }
        }

        private void ActiveShowWindow()
        {
            try
            {
                // true activates the show window and DeactiveShowWindow passes false. Errors, such
                // as having no show window, are discarded.
                SlideShowWnd.SlideShowWindowActivate(true);
            }
            catch
            {

            }
        }

        private void DeactiveShowWindow()
        {
            try
            {
                SlideShowWnd.SlideShowWindowActivate(false);
            }
            catch
            {

            }
        }

        private sealed partial class CloseStartingMaskState
        {
            internal void Close()
            {
                // Passes the result saved when the starting mask was shown to the form's close
                // routine.
                owner.CloseStartingRCMsgForm(dialogResult);
            }
        }

        private sealed partial class ShowStartingMaskState
        {
            internal void Show()
            {
                // Stores the dialog result so CloseStartingMaskState can pass it back when the
                // mask is closed.
                dialogResult = owner.ShowStartingRCMask();
            }
        }

        private sealed partial class PresNamesState
        {
            internal void Collect()
            {
                // GetPresNames also returns the current presentation's name through curName; the
                // names are appended to the existing list, not replacing it.
                names.AddRange(owner.GetPresNames(out curName));
            }
        }

        private sealed partial class PresInfosState
        {
            internal void Collect()
            {
                // As with the names, infos is extended rather than replaced, and curPres receives
                // the current presentation.
                infos.AddRange(owner.GetPresInfos(out curPres));
            }
        }

        [global::System.Serializable]
        private sealed partial class Callbacks
        {
            static Callbacks()
            {
                // The static constructor creates the single shared Instance the first time
                // Callbacks is used.
                ThisAddIn.Callbacks.Instance = new ThisAddIn.Callbacks();
            }

            public Callbacks()
            {
            }



            internal void EndActiveSlideShow()
            {
                try
                {
                    // Ends the show of the tracked presentation. A null ActivePres throws inside
                    // the try, so the call does nothing.
                    Globals.ThisAddIn.DoEndSlideShow(Globals.ThisAddIn.ActivePres.OPres);
                }
                catch
                {

                }
            }


            internal void ActivateActivePresApplication()
            {
                try
                {
                    Globals.ThisAddIn.ActivePres.OPres.Application.Activate();
                }
                catch
                {

                }
            }


            internal void ExitActiveSlideShow()
            {
                try
                {
                    // Exits the show view directly instead of running DoEndSlideShow, so any
                    // clean-up done there is skipped.
                    Globals.ThisAddIn.ActivePres.OPres.SlideShowWindow.View.Exit();
                }
                catch
                {

                }
            }


            internal void EndCurrentSlideShow()
            {
                try
                {
                    // Unlike EndActiveSlideShow, this ends the show of whatever presentation is
                    // active in PowerPoint, not the tracked ActivePres.
                    Globals.ThisAddIn.DoEndSlideShow(Globals.ThisAddIn.Application.ActivePresentation);
                }
                catch
                {

                }
            }


            internal void ActivateApplication()
            {
                try
                {
                    Globals.ThisAddIn.Application.Activate();
                }
                catch
                {

                }
            }


            internal void ExitCurrentSlideShow()
            {
                try
                {
                    Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.Exit();
                }
                catch
                {

                }
            }


            internal void ExitCurrentSlideShowAndNotify()
            {
                try
                {
                    Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.Exit();
                    // The "showfinished" message is sent only if the exit succeeded; a failure is
                    // logged instead of being discarded like in the other callbacks.
                    Globals.ThisAddIn.RainMessager.WSSendQ(new j<string, string>("showfinished", "exe"), false);
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log(ex.Message);
                }
            }


            internal void ShowJsonConvertError()
            {
                // Show_InvokeRequired is used so the error box can be raised from a non-UI thread.
                System.Windows.Forms.MessageBoxManager.Show_InvokeRequired(Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL, Resources.String_GENERAL_ERROR, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }


            internal void ShowCommunicateError()
            {
                MessageBoxManager.Show_InvokeRequired(Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_RETRY, Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


            internal void CheckCustomLogo()
            {
                try
                {
                    Rain.Data.CallRet crt = null;
                    // Asks the server whether the current user's custom logo is valid, sending the
                    // culture name and StreamFileUtils.ID.
                    crt = Rain.Utils.PostJSON_Proxy("/edu_admin/api/check_pro_ppt_valid", Globals.ThisAddIn.ActiveUser.Cookie, null, new ds<string, string, string>("5.1", ResourcesManager.CurrentUsedCultureName, StreamFileUtils.ID));
                    if (crt.OK)
                    {
                        RainDataRet cT = new RainDataRet();
                        JsonConvert.PopulateObject(crt.Response, cT);
                        RainCustomValid customValid = new RainCustomValid();
                        JsonConvert.PopulateObject(cT.Data.ToString(), customValid);
                        // The flag given to CResources.SetDefault is always the one sent in the
                        // "customlogo" message: false when validation passes or the request fails,
                        // true only when the server answers and validation fails. An exception
                        // while parsing leaves resources and listeners unchanged.
                        if (customValid.CheckValidation())
                        {
                            CResources.SetDefault(false);
                            if (Globals.ThisAddIn.RainMessager != null)
                            {
                                Globals.ThisAddIn.RainMessager.WSSend(new dr<string, bool>("customlogo", false));
                            }
                        }
                        else
                        {
                            CResources.SetDefault(true);
                            if (Globals.ThisAddIn.RainMessager != null)
                            {
                                Globals.ThisAddIn.RainMessager.WSSend(new dr<string, bool>("customlogo", true));
                            }
                        }
                    }
                    else
                    {
                        CResources.SetDefault(false);
                        if (Globals.ThisAddIn.RainMessager != null)
                        {
                            Globals.ThisAddIn.RainMessager.WSSend(new dr<string, bool>("customlogo", false));
                        }
                    }
                }
                catch
                {
                }
            }
        }

        private sealed partial class ShowPresentationState
        {


            internal void Show()
            {
                // Opens the presentation at the captured path on the owner add-in.
                owner.ShowPresentation(path);
            }
        }

        private sealed partial class UploadPresentationState
        {


            internal void Upload()
            {
                try
                {
                    // A first attempt runs only when firstTime is set. A presentation that already
                    // has a non-error URL isn't uploaded again; an error URL is cleared and
                    // retried. These early returns happen before the try/finally, so the URL is
                    // left as it was.
                    if (string.IsNullOrEmpty(rainPres.SaveAsURL))
                    {
                        if (!firstTime)
                            return;
                    }
                    else
                    {
                        if (!rainPres.SaveAsURL.StartsWith("rain://error"))
                            return;
                        rainPres.SaveAsURL = null;
                    }
                    try
                    {
                        // A new local copy is made when none exists, when the last export left an
                        // error marker, or when the file is gone from disk.
                        if (string.IsNullOrEmpty(rainPres.SaveAsLocalPath) || rainPres.SaveAsLocalPath.StartsWith("rain://error") || !File.Exists(rainPres.SaveAsLocalPath))
                        {
                            // SaveCopyAs is called only on the Dispatcher thread. From any other
                            // thread, UseFullName is invoked there instead, and the delegate is
                            // cached in useFullNameAction so it is created once.
                            if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                            {
                                try
                                {
                                    string tempDir = rainPres.GetTempDir();
                                    string fileName = rainPres.OPres.Name;
                                    // The copy is given a .pptx extension when the name lacks one,
                                    // so a name like "Lesson1" becomes "Lesson1.pptx" in the temp
                                    // directory.
                                    if (!fileName.EndsWith(".pptx"))
                                        fileName += ".pptx";
                                    string path = Path.Combine(tempDir, fileName);
                                    rainPres.OPres.SaveCopyAs(path);
                                    rainPres.SaveAsLocalPath = path;
                                }
                                catch (Exception ex)
                                {
                                    rainPres.SaveAsLocalPath = "rain://error/export-error";
                                    Globals.ThisAddIn.log("Save ActivePres Failed. " + ex.ToString(), LogLevel.Error);
                                }
                            }
                            else
                                Globals.ThisAddIn.Dispatcher.Invoke(useFullNameAction ?? (useFullNameAction = new Action(UseFullName)));
                        }
                        if (!string.IsNullOrEmpty(rainPres.SaveAsLocalPath) && File.Exists(rainPres.SaveAsLocalPath))
                        {
                            FileInfo fileInfo = new FileInfo(rainPres.SaveAsLocalPath);
                            // Files larger than 10485760 bytes (10 MiB) aren't uploaded, and the
                            // finally block then marks the URL as unknown-error if it was empty.
                            if (fileInfo.Length > 10485760L)
                                return;
                            string fileHash = null;
                            using (FileStream fileStream = File.OpenRead(rainPres.SaveAsLocalPath))
                            {
                                byte[] fileBytes = new byte[fileStream.Length];
                                // The whole file is read into memory in one call, and the hash of
                                // those bytes becomes part of the upload key prefix.
                                fileStream.Read(fileBytes, 0, fileBytes.Length);
                                fileHash = SignUtils.ComputeHash(fileBytes);
                                // At Verbose level the file's bytes are written as JSON to a log
                                // named after the hash.
                                Globals.ThisAddIn.log(JsonConvert.SerializeObject(fileBytes), LogLevel.Verbose, fileHash + ".txt");
                            }
                            Dictionary<Presentation, Rain.Lesson.Presentation> dictionary = null;
                            // Polls every 500 ms until the presentation has a server id. It gives
                            // up if the login, the lesson or the running show ends, or if the
                            // presentation no longer appears in the lesson's slide show table.
                            while (string.IsNullOrEmpty(rainPres.PresentationId))
                            {
                                if (!Globals.ThisAddIn.IsLogin || Globals.ThisAddIn.ActiveLesson == null || (string.IsNullOrEmpty(Globals.ThisAddIn.ActiveLesson.Id) || !Globals.ThisAddIn.IsSlideShow))
                                    return;
                                try
                                {
                                    // A failed lookup leaves dictionary at its last value, null on
                                    // the first pass, and the check below then stops the wait.
                                    dictionary = Globals.ThisAddIn.SlideShowTable(Globals.ThisAddIn.ActiveLesson.Id);
                                }
                                catch
                                {

                                }
                                if (dictionary == null || rainPres.OPres == null || !dictionary.ContainsKey(rainPres.OPres))
                                    return;
                                Thread.Sleep(500);
                            }
                            Utils.QiniuToken qiniuToken = null;
                            try
                            {
                                qiniuToken = Utils.GetRainToken_V3("ppt", false);
                            }
                            catch (ThreadAbortException)
                            {
                                // A thread abort is rethrown so that stopping the upload thread
                                // isn't swallowed by the general catch below.
                                throw;
                            }
                            catch
                            {
                                // Without a token nothing can be uploaded; the finally block
                                // records unknown-error if the URL is still empty.
                                return;
                            }
                            try
                            {
                                // The token is copied before its prefix is changed, so the object
                                // returned by GetRainToken_V3 keeps its original prefix.
                                qiniuToken = new Utils.QiniuToken(qiniuToken);
                                // The key prefix becomes the old prefix followed by env key,
                                // classroom id and file hash, for example "ppt/" + "env" + "/" +
                                // "42" + "/" + hash + "-".
                                qiniuToken.prefix = string.Format("{0}{1}/{2}/{3}-", qiniuToken.prefix, ThisAddIn.GetEnvKey(), Globals.ThisAddIn.ActiveLesson.ClassroomID, fileHash);
                                IOClient ioClient = new IOClient();
                                try
                                {
                                    // A WebProxy with no address is used unless the config asks
                                    // for the system proxy, in which case
                                    // WebRequest.DefaultWebProxy is used. Failing to set either
                                    // keeps the client's own default.
                                    if (!Rain.Conf.Config.USEIEPROXY)
                                    {
                                        ioClient.Proxy = new WebProxy();
                                    }
                                    else
                                    {
                                        ioClient.Proxy = WebRequest.DefaultWebProxy;
                                    }
                                }
                                catch
                                {

                                }
                                PutExtra putExtra = new PutExtra();
                                // PutFileWithKey returns the URL of the stored file, or an empty
                                // value when the upload fails, and an empty value is recorded as
                                // upload-error.
                                string url = Utils.PutFileWithKey(ioClient, qiniuToken, rainPres.SaveAsLocalPath, putExtra, true, 1);
                                if (!string.IsNullOrEmpty(url))
                                {
                                    rainPres.SaveAsURL = url;
                                }
                                else
                                {
                                    rainPres.SaveAsURL = "rain://error/upload-error";
                                }
                            }
                            catch (Exception ex)
                            {
                                rainPres.SaveAsURL = "rain://error/upload-error";
                                Globals.ThisAddIn.log("Upload ActivePres Failed. " + ex.ToString(), LogLevel.Error);
                            }
                        }
                        else
                        {
                            // The copy could not be created or has vanished, so export-error is
                            // recorded.
                            rainPres.SaveAsURL = "rain://error/export-error";
                            Globals.ThisAddIn.log("Copy of ActivePres is not found.", LogLevel.Error);
                        }
                    }
                    finally
                    {
                        if (rainPres != null)
                        {
                            // Any exit from the try without a result is turned into unknown-error,
                            // so callers checking SaveAsURL can tell that this attempt ended; only
                            // real URLs are logged as a success.
                            if (string.IsNullOrEmpty(rainPres.SaveAsURL))
                            {
                                rainPres.SaveAsURL = "rain://error/unknown-error";
                            }
                            else if (!rainPres.SaveAsURL.StartsWith("rain://error"))
                            {
                                Globals.ThisAddIn.log("Save ActivePres Succeeded. " + rainPres.SaveAsURL, LogLevel.Verbose);
                            }
                        }
                    }
                }
                catch
                {
                }
            }


            /// <summary>
            /// Runs on the Dispatcher thread in place of SaveCopyAs and uploads the presentation's
            /// own saved file instead of a temp copy. If reading the full name fails, export-error
            /// is recorded.
            /// </summary>
            internal void UseFullName()
            {
                try
                {
                    rainPres.SaveAsLocalPath = rainPres.OPres.FullName;
                }
                catch (Exception ex)
                {
                    rainPres.SaveAsLocalPath = "rain://error/export-error";
                    Globals.ThisAddIn.log("Save ActivePres Failed. " + ex.ToString(), LogLevel.Error);
                }
            }
        }

        private sealed partial class WndBoundsState
        {


            internal void Compute()
            {
                // Window positions are in points and are converted to 96-DPI pixels by multiplying
                // by 96/72, so a Left of 540 points becomes 720 pixels. The real client bounds are
                // used when WndUtils can find them.
                if (WndUtils.GetWndClientBounds(hwnd, (int)Math.Round(wnd.Left * 96f / 72f), (int)Math.Round(wnd.Top * 96f / 72f), ref bounds))
                    return;
                // Fallback rectangle: the whole window converted from points to pixels, for
                // example 720 by 405 points becomes 960 by 540 pixels.
                bounds = new Rectangle((int)Math.Round(wnd.Left * 96f / 72f), (int)Math.Round(wnd.Top * 96f / 72f), (int)Math.Round(wnd.Width * 96f / 72f), (int)Math.Round(wnd.Height * 96f / 72f));
            }
        }

        private sealed partial class ShowWndPosState
        {


            internal void Apply()
            {
                owner.SetShowWndPos(Wn);
            }
        }

        private sealed partial class ShowWndParentState
        {




            internal void Apply()
            {
                owner.SetShowWndParent(Wn);
            }
        }

        private sealed partial class ScreenBoundsState
        {




            internal void Compute()
            {
                try
                {
                    // With no active window, bounds keeps its previous value; any failure also
                    // leaves it unchanged.
                    if (owner.Application.ActiveWindow == null)
                        return;

                    IntPtr hwnd = new IntPtr(owner.Application.ActiveWindow.HWND);

                    // The screen bounds are looked up from the active window's handle.
                    bounds = WndUtils.GetScreenBounds(hwnd);
                }
                catch
                {
                }
            }
        }

        private sealed partial class ViewAreaState
        {




            /// <summary>
            /// Works out the largest area with the slide's aspect ratio that fits the show window,
            /// centred in it, and stores it on the owner in 96-DPI units. aRight and aBottom hold
            /// the margin left on each side.
            /// </summary>
            internal void Compute()
            {
                try
                {
                    // DPIUtils is first told where the window is, which presumably fixes the DpiX
                    // and DpiY values read below.
                    DPIUtils.SetWin(wnd.Left * 96f / 72f, wnd.Top * 96f / 72f);
                    double viewWidth = 0.0;
                    double viewHeight = 0.0;
                    WndUtils.Rect rect = new WndUtils.Rect();
                    if (WndUtils.GetClientRectSafe(new IntPtr(wnd.HWND), ref rect))
                    {
                        Globals.ThisAddIn.log("SlideShowWindow Client Rect size: " + (rect.Right - rect.Left).ToString() + " X " + (rect.Bottom - rect.Top).ToString(), LogLevel.Verbose);
                        Globals.ThisAddIn.log("SlideShowWindow Client Rect location: " + rect.Left.ToString() + " X " + rect.Top.ToString(), LogLevel.Verbose);
                        Globals.ThisAddIn.log("Screen(Device) DPI: " + DPIUtils.DpiX.ToString() + " X " + DPIUtils.DpiY.ToString(), LogLevel.Verbose);
                        // Client pixels are divided by the DPI scale. For example, a
                        // 1920-pixel-wide client at DpiX 144 gives 1920 / 1.5 = 1280.
                        viewWidth = (rect.Right - rect.Left) / (DPIUtils.DpiX / 96f);
                        viewHeight = (rect.Bottom - rect.Top) / (DPIUtils.DpiY / 96f);
                        Globals.ThisAddIn.log("SlideShowWindow Client Rect size (with DPI): " + viewWidth.ToString() + " X " + viewHeight.ToString(), LogLevel.Verbose);
                    }
                    else
                    {
                        // If the client rect can't be read, the window's size in points is
                        // converted with the 96/72 factor instead.
                        viewWidth = wnd.Width * 96f / 72f;
                        viewHeight = wnd.Height * 96f / 72f;
                        Globals.ThisAddIn.log("SlideShowWindow size (with PPT default scale): " + viewWidth.ToString() + " X " + viewHeight.ToString(), LogLevel.Verbose);
                    }
                    owner.aWidth = viewWidth;
                    // The height is first derived from the width. With a 960 by 540 slide and a
                    // width of 1280, the height is 540 / 960 × 1280 = 720.
                    owner.aHeight = wnd.Presentation.PageSetup.SlideHeight / wnd.Presentation.PageSetup.SlideWidth * owner.aWidth;
                    // If that height doesn't fit, the height is pinned and the width derived from
                    // it. With viewHeight 700, aWidth becomes 960 / 540 × 700 ≈ 1244.4.
                    if (owner.aHeight > viewHeight)
                    {
                        owner.aHeight = viewHeight;
                        owner.aWidth = wnd.Presentation.PageSetup.SlideWidth / wnd.Presentation.PageSetup.SlideHeight * owner.aHeight;
                    }
                    Globals.ThisAddIn.log("SlideShowWindow view area size: " + owner.aWidth.ToString() + "X" + owner.aHeight.ToString(), LogLevel.Verbose);
                    // The area is centred. In a window 1280 pixels wide holding a 1244.4-wide
                    // area, aLeft is the window's left edge plus (1280 − 1244.4) / 2 ≈ 17.8.
                    owner.aLeft = wnd.Left * 96f / 72f + (wnd.Width * 96f / 72f - owner.aWidth) / 2.0;
                    owner.aTop = wnd.Top * 96f / 72f + (wnd.Height * 96f / 72f - owner.aHeight) / 2.0;
                    Globals.ThisAddIn.log("SlideShowWindow view area location: " + owner.aLeft.ToString() + "X" + owner.aTop.ToString(), LogLevel.Verbose);
                    // aRight and aBottom aren't edge coordinates but the width of one margin, the
                    // same value as the offset added to aLeft and aTop.
                    owner.aRight = (wnd.Width * 96f / 72f - owner.aWidth) / 2.0;
                    owner.aBottom = (wnd.Height * 96f / 72f - owner.aHeight) / 2.0;
                }
                catch
                {

                }
            }
        }

        private sealed partial class MsgWinMessageState
        {


            internal void Show()
            {
                try
                {
                    // Passes the text, button label, OK flag and countdown to msgWin; errors from
                    // the window are discarded.
                    owner.msgWin.SetMessage(msg, btnText, showOK, closeCountDown);
                }
                catch
                {

                }
            }
        }

        private sealed partial class MsgFormMessageState
        {


            internal void Show()
            {
                // msgForm may not have been created, in which case the message is dropped.
                if (owner.msgForm == null)
                    return;
                // The form is positioned before the message is set, so the message is never set on
                // a window in its old location.
                owner.SetMsgNetLocation();
                owner.msgForm.SetMessage(msg, btnTxt, closeText, secCount);
            }
        }

        private sealed partial class ShowSlideIdState
        {


            internal void Read()
            {
                // Reads the id of the slide now shown in the captured show window; this and
                // CurrentSlideIdState do the same read.
                slideID = wnd.View.Slide.SlideID;
            }
        }

        private sealed partial class CurrentSlideIdState
        {


            internal void Read()
            {
                slideID = wnd.View.Slide.SlideID;
            }
        }

        private sealed partial class InteractiveEffectCountState
        {


            internal void Count()
            {
                // The count comes from the owner for the captured view and is kept in count for
                // the caller to read after the call.
                count = owner.GetInteractiveEffectCount(view);
            }
        }

        private sealed partial class ErrorMessageState
        {


            internal void Show()
            {
                // Shows the server's message text in an error box, switching threads if needed.
                MessageBoxManager.Show_InvokeRequired(ret.msg, Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private sealed partial class EndSlideShowState
        {



            internal void End()
            {
                try
                {
                    // Exiting the view only asks the show to end, so waitForEndSlideShow is set
                    // for code waiting on the end event. With no show window, nothing happens and
                    // ActivePres is kept.
                    if (owner.ActivePres.OPres != null && owner.ActivePres.OPres.SlideShowWindow != null)
                    {
                        owner.ActivePres.OPres.SlideShowWindow.View.Exit();
                        waitForEndSlideShow = true;
                    }
                }
                catch
                {
                    // If exiting throws, the owner's own end routine is run directly as a
                    // fallback.
                    try
                    {
                        if (owner.ActivePres.OPres != null)
                        {
                            owner.DoEndSlideShow(owner.ActivePres.OPres);
                        }
                    }
                    catch
                    {

                    }
                    // After a failed exit, ActivePres is always cleared, whether or not the
                    // fallback worked.
                    owner.ActivePres = null;
                }
            }
        }

        private sealed partial class EndLessonState
        {


            internal void End()
            {
                try
                {
                    // Ends the lesson with the captured flags, cookie, token and host; any
                    // exception is discarded.
                    owner.EndLessonNow(quiet, cookie, lessonToken, requestHost);
                }
                catch
                {
                }
            }
        }

        private sealed partial class EndLessonByIdState
        {


            internal void End()
            {
                // Unlike EndLessonState, this passes no host and doesn't catch exceptions, so a
                // failure reaches the caller.
                owner.EndLessonNowByID(quiet, cookie, lessonToken);
            }
        }
    }
}
