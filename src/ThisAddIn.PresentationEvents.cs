/*
 * Handles PowerPoint presentation, slide-show and selection events for the add-in. It reports
 * slide-show navigation through RainMessager, keeps per-presentation UI state in keyed tables, and
 * clears that state when a presentation closes or a show ends. During a show, DoNextSlideSlideShow
 * records the current slide and its click-step counts, sends an immediate navigation message, and
 * arms timer and timerSum. DoNextClick then updates _slideSequenceStep and reschedules timer, and
 * Timer_Tick stops both timers and sends a non-immediate message. The _sliceSend and
 * _sliceSend_Last flags tell these methods whether the latest position and the final step have
 * already been sent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;

using Newtonsoft.Json;

using Newtonsoft.Json.Linq;

using Rain.Definations;
using Rain.Problem;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;

namespace Rain
{   
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        #region ocx  
        /// <summary>
        /// Ends the slide-show session. It stops every navigation and upload timer and clears the
        /// slide-show window state. It then restores problem answers and interaction shapes on each
        /// lesson slide. Finally it calls EndPresentation and BuyRainCoursewareStart.
        /// </summary>
        internal void DoEndSlideShow(Presentation pres)
        {
            // All cleanup depends on SlideShowWnd. When it is null, the show state flags are left untouched.
            if (SlideShowWnd != null)
            {
                // The flags are cleared first, so anything that checks IsSlideShow after this
                // point sees the show as over, even if a later step throws.
                IsSlideShow = false;
                isRainSlideShow = false;
                try
                {
                    // Timeout.Infinite for both the due time and the period disables a
                    // System.Threading.Timer without disposing it. DoNextSlideSlideShow can re-arm
                    // it with Change in the next show.
                    UploadTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                    UploadHelper.StopExCover();
                    UploadHelper.StopExCoverOne();
                    SlideFingerprint.StopExCoverOne();
                    // Gets its own try, so a failure here still lets the navigation timers below
                    // be stopped.
                    try
                    {
                        ActiveLesson?.PCM?.StopUpdateChanges();
                    }
                    catch
                    {
                    }
                    timer?.Change(Timeout.Infinite, Timeout.Infinite);
                    timerSum?.Change(Timeout.Infinite, Timeout.Infinite);
                    _slideShowDoneTimer?.Stop();
                    // Marking both the position and the last step as already sent keeps a late
                    // DoNextClick from re-arming timer. Both of its re-arm branches require one of
                    // these flags to be false.
                    _sliceSend = true;
                    _sliceSend_Last = true;
                    SlideShowWnd.NeedToActiveSlideShowWnd = false;
                    SlideShowWnd.NeedResetFocusForSlideShowWnd = false;
                    SlideShowWnd.PIsActive = false;
                    // Dropping the window reference and handle makes BlackPageTimer_Tick and the
                    // parameterless RefreshProblemPad skip their work once the show is gone.
                    SlideShowWnd.SlideShowWnd = null;
                    SlideShowWnd.Hwnd = 0;
                }
                catch
                {
                }
                try
                {
                    msgWin.Hide();
                }
                catch
                {
                }

                if (ActivePres != null)
                {
                    var slides = ActivePres.Slides;
                    try
                    {
                        // Every slide is visited. A slide may have a Problem, a non-empty
                        // Interactions list, both or neither, and each part is handled on its own.
                        foreach (var slide in slides)
                        {
                            if (slide.Problem != null)
                            {
                                // SkipProcessingSelection is raised only around the shape update
                                // and cleared in finally. It therefore never stays set, even when
                                // ShowCorrectAnswer throws.
                                Globals.ThisAddIn.SkipProcessingSelection = true;
                                try
                                {
                                    slide.Problem.ShowCorrectAnswer();
                                }
                                catch (Exception ex)
                                {
                                    Globals.ThisAddIn.log($"ShowCorrectAnswer Failed.{ex.ToString()}", LogLevel.Error);
                                }
                                finally
                                {
                                    Globals.ThisAddIn.SkipProcessingSelection = false;
                                }
                            }
                            if (slide.Interactions != null && slide.Interactions.Count > 0)
                            {
                                Globals.ThisAddIn.SkipProcessingSelection = true;
                                try
                                {
                                    slide.Interactions.ShowInteractionShapes();
                                }
                                catch (Exception ex)
                                {
                                    Globals.ThisAddIn.log($"Show AIInteraction Shape Failed.{ex.ToString()}", LogLevel.Error);
                                }
                                finally
                                {
                                    Globals.ThisAddIn.SkipProcessingSelection = false;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while enumerating the slides is logged and ends the loop
                        // early. EndPresentation and BuyRainCoursewareStart below still run.
                        Globals.ThisAddIn.log($"Traversal of Active Slides Failed.{ex.ToString()}", LogLevel.Error);
                    }
                }
                EndPresentation();
                BuyRainCoursewareStart();
            }
        }

        /// <summary>
        /// Callback of timer. It stops timer and timerSum on entry, so each arming produces at most
        /// one delayed send even though Change was given a period. It then sends the current
        /// position as non-immediate.
        /// </summary>
        private void Timer_Tick(object sender)
        {
            try
            {
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                timerSum.Change(Timeout.Infinite, Timeout.Infinite);

                // CurrentSlideIndex is 1-based, so 0 means no slide has been recorded yet.
                // SlideNavToServer would index slide -1.
                if (CurrentSlideIndex == 0)
                {
                    return;
                }
                if (IsLogin && ActiveLesson != null && IsSlideShow && ActivePres != null && !String.IsNullOrEmpty(ActivePres.PresentationId))
                {
                    SlideNavToServer(false);
                    _sliceSend = true;
                    // The last step counts as sent when the slide has no steps, when DoNextClick
                    // has already marked it finished with -1, or when the step equals the count.
                    // For example, with _slideSequences 3 and _slideSequenceStep 3 this is true;
                    // with step 2 it is false.
                    _sliceSend_Last = _slideSequences <= 0 || _slideSequenceStep == -1 || _slideSequenceStep == _slideSequences;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles one click inside a slide. It advances _slideSequenceStep and decides whether to
        /// postpone the delayed send or fire it at once. In Animate mode it also sends the
        /// intermediate step immediately. nEff is only read on WPP in Animate mode.
        /// </summary>
        private void DoNextClick(SlideShowWindow wnd, Effect nEff)
        {
            // The local interval is the fallback. Any exception while reading the user's config
            // (for example, no logged-in user) leaves it in place.
            int interval = Globals.ThisAddIn.LocalSlideNavInterval;
            try
            {
                interval = Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideNavInterval;
            }
            catch
            {

            }
            if (!Globals.ThisAddIn.Animate)
            {
                // With a positive interval, the pending send is cancelled here and rescheduled
                // below. Each click therefore pushes the delayed send back by a full interval.
                if (interval > 0)
                {
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                }
                bool done = false;
                // A step of -1 means either no steps or that the final step was already reached,
                // so nothing is advanced. When the click index reaches the count, the step becomes
                // -1 and done is set. Example: count 3, step 2, click index 3 gives step -1 and
                // done true.
                if (_slideSequenceStep != -1 && _slideSequenceStep != _slideSequences)
                {
                    try
                    {
                        _slideSequenceStep = wnd.View.GetClickIndex();
                    }
                    catch
                    {
                    }
                    if (_slideSequenceStep == _slideSequences)
                    {
                        _slideSequenceStep = -1;
                        done = true;
                    }
                }
                
                if (IsLogin && ActiveLesson != null && ActivePres != null && !String.IsNullOrEmpty(ActivePres.PresentationId))
                {
                    // 2500 ms is the default repeat period when no positive interval is
                    // configured.
                    int timeStamp = interval > 0 ? interval : 2500;
                    // The position of this slide has not been sent yet, so the send is pushed to
                    // one interval from now. It is this return that makes repeated clicks postpone
                    // the send.
                    if (!_sliceSend && interval > 0)
                    {
                        timer.Change(interval, timeStamp);
                        return;
                    }
                    // The last step was just reached and not yet reported, so timer fires
                    // immediately. Timer_Tick then sends step -1 and sets _sliceSend_Last.
                    if (done && !_sliceSend_Last)
                    {
                        timer.Change(0, timeStamp);
                        return;
                    }
                }
            }
            else//Animate
            {
                if (interval > 0)
                {
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                }
                bool done = false;
                int slideID = -1;
                try
                {
                    // The slide ID is read on the dispatcher thread. If the call fails, slideID
                    // stays -1 and the lookup falls back to 0 steps unless EffectHash holds -1.
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        slideID = wnd.View.Slide.SlideID;
                    }));
                }
                catch
                {
                }
                // In Animate mode the step count comes from EffectHash for this slide, not from
                // the view, and is refreshed on every click.
                _slideSequences = EffectHash.ContainsKey(slideID) ? EffectHash[slideID] : 0;

                if (_slideSequenceStep != -1 && _slideSequenceStep != _slideSequences)
                {
                    if (AppVersion != ApplicationVersion.WPP)
                    {
                        try
                        {
                            _slideSequenceStep = wnd.View.GetClickIndex();
                        }
                        catch
                        {
                        }
                    }
                    else if (nEff != null)
                    {
                        // On WPP the step is derived from the triggering effect. Its Index is
                        // reduced by the slide's count in AutoEffectHash and by one more. Example:
                        // Index 5 with 2 auto effects gives step 2.
                        _slideSequenceStep = nEff.Index - (AutoEffectHash.ContainsKey(slideID) ? AutoEffectHash[slideID] : 0) - 1;
                    }
                    else
                    {
                        // On WPP with no effect object, the slide is treated as finished, so the
                        // check below sets -1 and done.
                        _slideSequenceStep = _slideSequences;
                    }
                    if (_slideSequenceStep == _slideSequences)
                    {
                        _slideSequenceStep = -1;
                        done = true;
                    }
                }

                if (IsLogin && ActiveLesson != null && ActivePres != null && !String.IsNullOrEmpty(ActivePres.PresentationId))
                {
                    // Any positive intermediate step is sent right away. _sliceSend is cleared so
                    // that, with a positive interval, timer is re-armed below for a follow-up
                    // delayed send.
                    if (_slideSequenceStep > 0)
                    {
                        _sliceSend = false;
                        SlideNavToServer(true);
                    }
                    int timeStamp = interval > 0 ? interval : 2500;
                    if (!_sliceSend && interval > 0)
                    {
                        timer.Change(interval, timeStamp);
                        return;
                    }
                    if (done && !_sliceSend_Last)
                    {
                        timer.Change(0, timeStamp);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the show moves to a slide. It records the slide, works out how many click
        /// steps it has, checks it for media, and sends an immediate navigation message. It then
        /// arms timer, and timerSum when there are steps, for the delayed resends that Timer_Tick
        /// performs.
        /// </summary>
        internal void DoNextSlideSlideShow(SlideShowWindow wnd)
        {
            int slideID;
            int interval = Globals.ThisAddIn.LocalSlideNavInterval;
            try
            {
                // Same fallback as in DoNextClick: the local interval is kept when the user's
                // config cannot be read.
                interval = Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideNavInterval;
            }
            catch
            {

            }

            if (!Globals.ThisAddIn.Animate)
            {
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                timerSum.Change(Timeout.Infinite, Timeout.Infinite);
                // After the last slide the view is in the done state and has no current slide, so
                // CurrentSlideIndex keeps the last slide shown.
                if (wnd.View.State != PpSlideShowState.ppSlideShowDone)
                {
                    CurrentSlideIndex = wnd.View.Slide.SlideIndex;
                    CurrentSlideHasVideoOrAnimation = false;
                }

                _slideSequences = 0;
                // -1 marks a slide without steps. DoNextClick and Timer_Tick treat it as already
                // at the final step.
                _slideSequenceStep = -1;

                //hack to find the number of effects
                if (AppVersion != ApplicationVersion.WPP)
                {
                    try
                    {
                        // On non-WPP hosts the step count is the view's click count plus the
                        // interactive-sequence effects counted by GetInteractiveEffectCount. The
                        // step starts at the current click index, clamped to 0.
                        _slideSequences = wnd.View.GetClickCount();
                        _slideSequences += GetInteractiveEffectCount(wnd.View);
                        if (_slideSequences > 0)
                        {
                            _slideSequenceStep = wnd.View.GetClickIndex();
                            if (_slideSequenceStep < 0) { _slideSequenceStep = 0; }
                        }
                    }
                    catch
                    {
                    }
                }

                // The media scan runs only while SlideShowWnd.PIsActive is false, and stops at the
                // first media shape found.
                if (ActivePres != null && !SlideShowWnd.PIsActive && ActivePres.Slides[CurrentSlideIndex - 1].Shapes.Count > 0)
                {
                    for (int i = 0; i < ActivePres.Slides[CurrentSlideIndex - 1].Shapes.Count; i++)
                    {
                        if (ActivePres.Slides[CurrentSlideIndex - 1].Shapes[i].PPTShapeType == (int)MsoShapeType.msoMedia)
                        {
                            CurrentSlideHasVideoOrAnimation = true;
                            break;
                        }
                    }
                }
                
                if (IsLogin && ActiveLesson != null && ActivePres != null)
                {
                    if (!SlideShowWnd.PIsActive && !String.IsNullOrEmpty(ActivePres.PresentationId))
                    {
                        SlideNavToServer(true);
                        RefreshProblemPad(wnd);
                        int timeStamp = interval > 0 ? interval : 2500;
                        // A zero interval makes timer fire at once with a 2500 ms period. A
                        // positive interval delays the first tick by that interval.
                        timer.Change(interval, timeStamp);
                        if (_slideSequences > 0 && interval > 0)
                        {
                            // timerSum runs at double the interval and period, and only for slides
                            // with steps. Example: an interval of 1000 gives timer 1000/1000 and
                            // timerSum 2000/2000.
                            timerSum.Change(interval * 2, timeStamp * 2);
                        }
                        // Both flags are reset after the timers are armed, so the next Timer_Tick
                        // sends, and DoNextClick treats this slide's position and last step as
                        // unsent.
                        _sliceSend = false;
                        _sliceSend_Last = false;
                    }
                    else
                    {
                        // Without a presentation id, or while SlideShowWnd.PIsActive is set, navigation goes
                        // to the local channel instead of the server.
                        SlideNavToExe(true);
                    }
                }
            }
            else //Animate
            {
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                timerSum.Change(Timeout.Infinite, Timeout.Infinite);
                // If the show is already done, slideID stays -1 and the EffectHash lookup below
                // uses that key.
                slideID = -1;
                if (wnd.View.State != PpSlideShowState.ppSlideShowDone)
                {
                    CurrentSlideIndex = wnd.View.Slide.SlideIndex;
                    CurrentSlideHasVideoOrAnimation = false;
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() => { slideID = wnd.View.Slide.SlideID; }));
                }

                _slideSequences = EffectHash.ContainsKey(slideID) ? EffectHash[slideID] : 0;
                // Unlike the non-Animate path, the step starts at 0 rather than -1, even when the
                // slide has no effects.
                _slideSequenceStep = 0;

                if (ActivePres != null && !SlideShowWnd.PIsActive && ActivePres.Slides[CurrentSlideIndex - 1].Shapes.Count > 0)
                {
                    for (int i = 0; i < ActivePres.Slides[CurrentSlideIndex - 1].Shapes.Count; i++)
                    {
                        if (ActivePres.Slides[CurrentSlideIndex - 1].Shapes[i].PPTShapeType == (int)MsoShapeType.msoMedia)
                        {
                            CurrentSlideHasVideoOrAnimation = true;
                            break;
                        }
                    }
                }

                if (IsLogin && ActiveLesson != null && ActivePres != null)
                {
                    if (!SlideShowWnd.PIsActive && !String.IsNullOrEmpty(ActivePres.PresentationId))
                    {
                        SlideNavToServer(true);
                        RefreshProblemPad(wnd);
                        int timeStamp = interval > 0 ? interval : 2500;
                        timer.Change(interval, timeStamp);
                        if (_slideSequences > 0 && interval > 0)
                        {
                            timerSum.Change(interval * 2, timeStamp * 2);
                        }
                        _sliceSend = false;
                        _sliceSend_Last = false;
                    }
                    else
                    {
                        // Without a presentation id, or while SlideShowWnd.PIsActive is set,
                        // navigation goes to the local channel instead of the server.
                        SlideNavToExe(true);
                    }
                }
            }
        }

        /// <summary>
        /// Sends only the lesson id, the 1-based slide index and the immediate flag, with no
        /// presentation or slide ids. It needs ActiveLesson to be non-null.
        /// </summary>
        private void SlideNavToExe(bool im)
        {
            RainMessager.WSSendQ(new { act = "slidenav", lesson_id = ActiveLesson.Id, index = CurrentSlideIndex, im }, false);
        }

        /// <summary>
        /// Sends the current position, including the step count and current step. It requires
        /// CurrentSlideIndex to be at least 1 and within ActivePres.Slides, because the index is
        /// converted to 0-based.
        /// </summary>
        private void SlideNavToServer(bool im)
        {
            if (!String.IsNullOrEmpty(ActivePres.Slides[CurrentSlideIndex - 1].SlideId))
            {
                RainMessager.WSSendQ(new { act = "slidenav", lesson_id = ActiveLesson.Id, pre_id = ActivePres.PresentationId, index = CurrentSlideIndex, slide_id = ActivePres.Slides[CurrentSlideIndex - 1].SlideId, slide_sequences = _slideSequences, slide_sequence_step = _slideSequenceStep, im }, false);
            }
            else
            {
                // When the lesson slide has no SlideId, the message is still sent without
                // slide_id. The same payload is also passed to Utils.ReportCollect as a
                // PPTMessageException report.
                var nmsg = new { act = "slidenav", lesson_id = ActiveLesson.Id, pre_id = ActivePres.PresentationId, index = CurrentSlideIndex, slide_sequences = _slideSequences, slide_sequence_step = _slideSequenceStep, im };
                RainMessager.WSSendQ(nmsg, false);
                Utils.ReportCollect(JsonConvert.SerializeObject(nmsg), (int)ReportTypes.PPTMessageException);
            }
        }

        /// <summary>
        /// Counts the effects in the slide's interactive (triggered) sequences, skipping play,
        /// pause, stop and bookmark-play effects on media shapes. Effects on any other shape are
        /// always counted. Off the dispatcher thread it calls itself on that thread. An exception
        /// returns whatever was counted before it.
        /// </summary>
        private int GetInteractiveEffectCount(SlideShowView view)
        {
            int count = 0;
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    foreach (dynamic i in view.Slide.TimeLine.InteractiveSequences)
                    {
                        foreach (Effect ie in (Sequence)i)
                        {
                            if ((ie.Shape.Type != MsoShapeType.msoMedia) ||
                                ((ie.EffectType != MsoAnimEffect.msoAnimEffectMediaPause) &&
                                 (ie.EffectType != MsoAnimEffect.msoAnimEffectMediaPlay) &&
                                 (ie.EffectType != MsoAnimEffect.msoAnimEffectMediaStop) &&
                                 (ie.EffectType != MsoAnimEffect.msoAnimEffectMediaPlayFromBookmark)))
                            {
                                count++;
                            }
                        }
                    }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        count = GetInteractiveEffectCount(view);
                    }));
                }
            }
            catch
            {
            }
            return count;
        }

        /// <summary>
        /// Creates the 500 ms WinForms timer on first use and starts it only if it is not already
        /// running. Repeated calls therefore never add a second Tick handler or restart the timer.
        /// </summary>
        private void StartSlideShowDoneTimer()
        {
            if (_slideShowDoneTimer == null)
            {
                _slideShowDoneTimer = new System.Windows.Forms.Timer();
                _slideShowDoneTimer.Interval = 500;
                _slideShowDoneTimer.Tick += new EventHandler(BlackPageTimer_Tick);
            }

            if (!_slideShowDoneTimer.Enabled)
            {
                _slideShowDoneTimer.Start();
            }
        }

        /// <summary>
        /// Polls until the show on its last slide reaches the done (black) state, then sends one
        /// "blackpage" message. It stops itself when the show ends, when it leaves the last slide,
        /// or once that message is sent.
        /// </summary>
        private void BlackPageTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!IsSlideShow || ActivePres == null || SlideShowWnd == null || CurrentSlideIndex < ActivePres.Slides.Count)
                {
                    _slideShowDoneTimer.Stop();
                    return;
                }

                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // The view state is read on the dispatcher thread. A failure there is
                        // swallowed, so the timer keeps polling.
                        if (SlideShowWnd != null && SlideShowWnd.SlideShowWnd != null && SlideShowWnd.SlideShowWnd.View.State == PpSlideShowState.ppSlideShowDone)
                        {
                            RainMessager.WSSendQ(new { act = "blackpage" }, false);
                            _slideShowDoneTimer.Stop();
                        }
                    }
                    catch
                    {
                    }
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Repositions the problem pad for the current slide when that slide has a problem with an
        /// id or has any shapes. An index outside 1..Count leaves curSlide null, and then nothing
        /// happens.
        /// </summary>
        private void RefreshProblemPad(SlideShowWindow wnd)
        {
            Lesson.Slide curSlide = null;
            if (CurrentSlideIndex > 0 && CurrentSlideIndex <= ActivePres.Slides.Count)
            {
                curSlide = ActivePres.Slides[CurrentSlideIndex - 1];
            }

            if (curSlide?.Problem != null && !String.IsNullOrEmpty(curSlide.Problem.ProblemID))
            {
                Globals.ThisAddIn.CalSizePosition(wnd, 0);
                // Reaching the last slide starts black-page detection, so the end of the show can
                // be reported after a slide with content.
                if (CurrentSlideIndex >= ActivePres.Slides.Count)
                {
                    StartSlideShowDoneTimer(); //Touched the End Slide, Timer to detect black page for Import already Done Problem.
                }
            }

            // This check is independent of the one above. A slide with both a problem and shapes
            // calls CalSizePosition twice, and the timer start has no further effect the second
            // time.
            if (curSlide?.Shapes != null && curSlide.Shapes.Count > 0)
            {
                Globals.ThisAddIn.CalSizePosition(wnd, 0);
                if (CurrentSlideIndex >= ActivePres.Slides.Count)
                {
                    StartSlideShowDoneTimer(); //Touched the End Slide, Timer to detect black page for Import already Done Problem.
                }
            }
        }

        internal void RefreshProblemPad()
        {
            // Works only when a show window exists. Exceptions from the refresh are swallowed.
            try { if (SlideShowWnd != null && SlideShowWnd.SlideShowWnd != null) { RefreshProblemPad(SlideShowWnd.SlideShowWnd); } } catch { }
        }

        private void DoAfterNewPresentation(Presentation Pres)
        {
            // The open time is stored per presentation and removed again in DoByePresentation.
            long time = GetTimeStamp(DateTime.UtcNow);
            PresOpenedAtTable[Pres] = time;
            AutoOpenHelpPres(Pres);
        }

        private void DoNewPresentation(Presentation Pres)
        {
            DoNewOrOpenPresentation(Pres);
        }

        /// <summary>
        /// Makes sure the presentation has a task-pane object and null entries in the three
        /// selection tables. A missing or null task-pane entry is recreated. Repeat calls leave
        /// existing entries unchanged.
        /// </summary>
        private void DoNewOrOpenPresentation(Presentation Pres)
        {
            RainTaskPanes ptp = null;
            if (!taskPaneTable.TryGetValue(Pres, out ptp) || ptp == null)
            {
                ptp = new RainTaskPanes(this, Pres);
                taskPaneTable[Pres] = ptp;
            }
            if (!selectedShapeTable.ContainsKey(Pres))
            {
                selectedShapeTable.Add(Pres, null);
            }

            if (!selectedShapeRangeTable.ContainsKey(Pres))
            {
                selectedShapeRangeTable.Add(Pres, null);
            }

            if (!selectedProblemTable.ContainsKey(Pres))
            {
                selectedProblemTable.Add(Pres, null);
            }
        }

        /// <summary>
        /// Gives every design a name not used by an earlier design, and every custom layout a name
        /// not used by an earlier layout of the same master. This runs once per presentation until
        /// PreprocessFlagTable's entry is removed on close.
        /// </summary>
        internal static void CheckDesignsName(Presentation Pres)
        {
            if (Globals.ThisAddIn.PreprocessFlagTable.ContainsKey(Pres) && Globals.ThisAddIn.PreprocessFlagTable[Pres])
            {
                return; //PreprocessFlagTable => PresentationClose, PreprocessFlagTable.Remove(Pres)
            }

            try
            {
                if (Pres.Designs != null && Pres.Designs.Count > 0)
                {
                    List<string> names = new List<string>();
                    // PowerPoint collections are 1-based, so indexing runs from 1 to Count
                    // inclusive.
                    for (int i = 1; i <= Pres.Designs.Count; i++)
                    {
                        try
                        {
                            Design design = Pres.Designs[i];

                            try
                            {
                                string name = design.Name;
                                // Only a repeated name is passed to StringUtils.GetName together
                                // with the names seen so far. The design is renamed only when that
                                // call reports a change, and the final name joins the list either
                                // way.
                                if (names.Contains(name))
                                {
                                    bool changed = false;
                                    name = StringUtils.GetName(name, names, ref changed);
                                    if (changed)
                                    {
                                        design.Name = name;
                                    }
                                }
                                names.Add(name);
                            }
                            catch
                            {
                            }

                            try
                            {
                                // Each design and each layout has its own try, so one unreadable
                                // item does not stop the rest from being checked.
                                if (design.SlideMaster != null && design.SlideMaster.CustomLayouts != null && design.SlideMaster.CustomLayouts.Count > 0)
                                {
                                    List<string> names2 = new List<string>();
                                    for (int ii = 1; ii <= design.SlideMaster.CustomLayouts.Count; ii++)
                                    {
                                        try
                                        {
                                            CustomLayout cl = design.SlideMaster.CustomLayouts[ii];
                                            var name2 = cl.Name;
                                            if (names2.Contains(name2))
                                            {
                                                bool changed2 = false;
                                                name2 = StringUtils.GetName(name2, names2, ref changed2);
                                                if (changed2)
                                                {
                                                    cl.Name = name2;
                                                }
                                            }
                                            names2.Add(name2);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // The flag is set only if the outer block completes. An exception while reading
                // Designs leaves it unset, and the next call tries again.
                Globals.ThisAddIn.PreprocessFlagTable[Pres] = true;
            }
            catch
            {
            }
        }

        private void AutoOpenHelpPres(Presentation Pres)
        {
            // The one-shot flag is cleared before the check, so only the first presentation after
            // it is set is examined.
            if (NeedOpenHelpAfterNextPres)
            {
                NeedOpenHelpAfterNextPres = false;

                //先判断Pres是否为教学助手
                if (!IsHelpPres(Pres, System.IO.Path.Combine(System.IO.Path.GetTempPath(), "V4.4.pptx")))
                {
                    //没有打开教学助手，直接打开
                    OpenHelpPres();
                }
                else
                {
                    HelpPres = Pres;
                }
            }
        }

        /// <summary>
        /// Removes every per-presentation entry and the UI tied to the presentation. It then sends
        /// "presentationclosed" with the file path through WSSend. Removing PreprocessFlagTable
        /// lets CheckDesignsName run again if the same presentation object is seen later.
        /// </summary>
        private void DoByePresentation(Presentation Pres)
        {
            RainTaskPanes ptp = null;
            if (taskPaneTable.TryGetValue(Pres, out ptp))
            {
                // The entry is removed even when its value is null. DestroyTaskPanes is called
                // only on a non-null value.
                taskPaneTable.Remove(Pres);
                ptp?.DestroyTaskPanes();
            }
            try
            {
                if (PreprocessFlagTable.ContainsKey(Pres))
                {
                    PreprocessFlagTable.Remove(Pres);
                }
            }
            catch
            {
            }

            if (selectedShapeTable.ContainsKey(Pres))
            {
                selectedShapeTable.Remove(Pres);
            }

            if (selectedShapeRangeTable.ContainsKey(Pres))
            {
                selectedShapeRangeTable.Remove(Pres);
            }

            if (selectedProblemTable.ContainsKey(Pres))
            {
                selectedProblemTable.Remove(Pres);
            }

            if (AIAssistantCardsTable.ContainsKey(Pres))
            {
                AIAssistantCardsTable.Remove(Pres);
            }

            if (PresOpenedAtTable.ContainsKey(Pres))
            {
                PresOpenedAtTable.Remove(Pres);
            }

            if (HelpPres == Pres)
            {
                HelpPres = null;
            }
            
            DestroyRainVedioButtons(Pres);
            DestroyProblemSideBox(Pres);           
            DestroyShapesAISideBox(Pres);
            DestroyInteractionButtons(Pres);

            try
            {
                RainMessager.WSSend(new { act = "presentationclosed", filepath = Pres.FullName }, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// On WPP or versions below 14, every pane and window handle of every other presentation is
        /// hidden. Otherwise only the one-key, preparation-assistant and AI-assistant panes of the
        /// others are hidden. AI-resource panes are left as they are here.
        /// </summary>
        private void DoWindowActivate(Presentation Pres, DocumentWindow Wn)
        {
            if (AppVersion == ApplicationVersion.WPP || (int)AppVersion < 14)
            {
                foreach (var pair in taskPaneTable)
                {
                    if (pair.Key != Pres)
                    {
                        pair.Value.HideAllPanes(false);
                        pair.Value.HideAllHwnds(false);
                    }
                }
            }
            else
            {
                HideOneKeyPanes(Pres, false);
                HidePrepAssistantPanes(Pres, false);
                HideAIAssistantPanes(Pres, false);
            }
        }

        /// <summary>
        /// Hides the create-problems and replace-problem panes of every presentation except
        /// exceptedPres. Passing null hides them for every non-null key.
        /// </summary>
        internal void HideOneKeyPanes(Presentation exceptedPres, bool closedByExe)
        {
            foreach (var pair in taskPaneTable)
            {
                if (pair.Key != exceptedPres)
                {
                    pair.Value.HidePane(RainTaskPanes.PaneType.NEW_CREATE_PROBLEMS, false, closedByExe);
                    pair.Value.HidePane(RainTaskPanes.PaneType.REPLACE_PROBLEM, false, closedByExe);
                }
            }
        }

        internal void HidePrepAssistantPanes(Presentation exceptedPres, bool closedByExe)
        {
            foreach (var pair in taskPaneTable)
            {
                if (pair.Key != exceptedPres)
                {
                    pair.Value.HideHwnd(RainTaskPanes.HwndType.PREPARATION_ASSISTANT, false, closedByExe);
                }
            }
        }

        internal void HideAIAssistantPanes(Presentation exceptedPres, bool closedByExe)
        {
            foreach (var pair in taskPaneTable)
            {
                if (pair.Key != exceptedPres)
                {
                    pair.Value.HideHwnd(RainTaskPanes.HwndType.AI_ASSISTANT, false, closedByExe);
                }
            }
        }

        internal void HideAIResourcePanes(Presentation exceptedPres, bool closedByExe)
        {
            foreach (var pair in taskPaneTable)
            {
                if (pair.Key != exceptedPres)
                {
                    pair.Value.HideHwnd(RainTaskPanes.HwndType.AI_RESOURCE, false, closedByExe);
                }
            }
        }

        /// <summary>
        /// Compares references first. On WPP, two different references still count as the same
        /// shape when their ids match and their parent slides are equal under PPTSlideEquals. Any
        /// exception leaves the result false.
        /// </summary>
        private bool PPTShapeEquals(Shape lastShape, Shape newShape)
        {
            bool same = lastShape == newShape;
            if (!same && AppVersion == ApplicationVersion.WPP && lastShape != null && newShape != null)
            {
                try
                {
                    if (lastShape.Id == newShape.Id)
                    {
                        Slide ss1 = PpUtils.FindParentSlide(lastShape);
                        Slide ss2 = PpUtils.FindParentSlide(newShape);
                        same = PPTSlideEquals(ss1, ss2);
                    }
                }
                catch
                {
                }
            }
            return same;
        }

        /// <summary>
        /// On WPP, two different slide references are the same slide when their SlideIDs match and
        /// their parent presentations are the same object or share a FullName.
        /// </summary>
        private bool PPTSlideEquals(Slide lastSlide, Slide newSlide)
        {
            bool same = lastSlide == newSlide;
            if (!same && AppVersion == ApplicationVersion.WPP && lastSlide != null && newSlide != null)
            {
                try
                {
                    if (lastSlide.SlideID == newSlide.SlideID)
                    {
                        Presentation pres1 = PpUtils.FindParentPres(lastSlide);
                        Presentation pres2 = PpUtils.FindParentPres(newSlide);
                        if (pres1 != null && pres2 != null)
                        {
                            if (pres1 == pres2 || pres1.FullName == pres2.FullName)
                            {
                                same = true;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return same;
        }

        /// <summary>
        /// In .NET Framework this attribute lets the catch below also catch corrupted-state
        /// exceptions, such as access violations, raised by the interop calls.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        private void DoWindowSelectionChange(Selection Sel)
        {
            // On WPP no selection handling happens while HasForm is set.
            if (AppVersion == ApplicationVersion.WPP && HasForm)
            {
                return;
            }
            log("event WindowSelectionChange", LogLevel.Debug);
            // ChangingSelection blocks re-entry while a selection is being processed. The finally
            // block clears it on every exit.
            if (ChangingSelection) return;
            ChangingSelection = true;
            log("Do WindowSelectionChange", LogLevel.Debug);
            

            try
            {
                Presentation Pres = this.Application.ActivePresentation;
                Shape lastShape = null;
                // Entries missing for the active presentation are seeded with null, so the writes
                // further down always find a key.
                if (selectedShapeTable.ContainsKey(Pres))
                {
                    lastShape = selectedShapeTable[Pres];
                }
                else
                {
                    selectedShapeTable[Pres] = null;
                }

                ShapeRange lastShapeRange = null;
                if (selectedShapeRangeTable.ContainsKey(Pres))
                {
                    lastShapeRange = selectedShapeRangeTable[Pres];
                }
                else
                {
                    selectedShapeRangeTable[Pres] = null;
                }

                log($"Selection type: {Sel.Type}", LogLevel.Debug);
                PpSelectionType st = Sel.Type;
                if (Globals.ThisAddIn.AppVersion == ApplicationVersion.WPP && st == PpSelectionType.ppSelectionShapes)
                {
                    //https://docs.microsoft.com/zh-cn/previous-versions/office/office-2010/ff859047(v%3doffice.14)
                    try
                    {
                        // On WPP a shapes selection can hold zero shapes. It is then handled as an
                        // empty selection.
                        if (Sel.ShapeRange.Count == 0)
                        {
                            st = PpSelectionType.ppSelectionNone;
                        }
                    }
                    catch
                    {
                    }
                }

                switch (st)
                {
                    case PpSelectionType.ppSelectionShapes:
                    case PpSelectionType.ppSelectionText:
                        ShapeRange selectedShapeRange = Sel.ShapeRange;
                        Shape selectedShape = null;
                        bool anyButtonClicked = false;
                        if (selectedShapeRange.Count == 1)
                        {
                            // The range holds exactly one shape here, so the loop just picks it
                            // up.
                            foreach (var shape in selectedShapeRange)
                            {
                                selectedShape = (Shape)shape;
                            }

                            // Work is done only when the single shape differs from the last one
                            // stored for this presentation. Re-selecting the same shape changes
                            // nothing.
                            if (selectedShape != null && !PPTShapeEquals(lastShape, selectedShape))
                            {
                                selectedShapeTable[Pres] = selectedShape;
                                selectedShapeRangeTable[Pres] = selectedShapeRange;
                                List<string> uuidlist = null;
                                try
                                {
                                    ParseAIInteractionsFromSlide(Pres, Pres.Slides[gotoIndex], ref uuidlist);
                                }
                                catch
                                {
                                }

                                log($"Process selected shape (Id = {selectedShape.Id})", LogLevel.Debug);
                                processSelectedShape(selectedShape, lastShape, Sel, out anyButtonClicked);
                            }
                        }

                        // The AI side box is shown only when no button was clicked, something is
                        // selected, the user is logged in, and the preparation-assistant config
                        // grants permission with ShowBtns set. In every other case it is hidden.
                        if (!anyButtonClicked && selectedShapeRange.Count > 0 && 
                            IsLogin && ActiveUser.PPT_Config_Data.PreparationAssistantConfig != null &&
                            ActiveUser.PPT_Config_Data.PreparationAssistantConfig.Permission && ActiveUser.PPT_Config_Data.PreparationAssistantConfig.ShowBtns)
                        {
                            // This compares against the range captured on entry, not the table
                            // entry that the single-shape branch may have just overwritten.
                            var compareResult = PPTShapeRangeEquals(lastShapeRange, selectedShapeRange);

                            if (!compareResult)
                            {
                                selectedShapeRangeTable[Pres] = selectedShapeRange;
                                TryShowShapesAISideBox(selectedShapeRange, null);
                            }
                        }
                        else
                        {
                            HideShapesAISideBox(null);
                        }

                        break;
                    case PpSelectionType.ppSelectionNone:
                        {
                            bool buttonClicked = false;
                            // A previously selected shape is cleared and passed to
                            // processSelectedShape as the last shape with a null new shape.
                            // Without one, the video, interaction and problem UI are hidden
                            // directly.
                            if (lastShape != null)
                            {
                                selectedShapeTable[Pres] = null;

                                log("Process active Slide", LogLevel.Debug);
                                processSelectedShape(null, lastShape, Sel, out buttonClicked);
                            }
                            else
                            {
                                HideRainVedioButtons(null);
                                HideInteractionButtons(null);
                                HideProblemSideBox(null);
                            }

                            if (lastShapeRange != null)
                            {
                                selectedShapeRangeTable[Pres] = null;
                            }

                            HideShapesAISideBox(null);

                            //试卷总分
                            if (Paper.PaperInfo.IsPaper(Pres) && Sel.SlideRange.SlideIndex == 1)
                            {
                                log("Update Paper Score", LogLevel.Debug);
                                Paper.PaperInfo.UpdateScore(Pres);
                            }

                            List<string> uuidlist = null;
                            try
                            {
                                ParseAIInteractionsFromSlide(Pres, Pres.Slides[gotoIndex], ref uuidlist);
                            }
                            catch
                            {
                            }
                        }
                        break;
                }
            }
            catch
            {
            }
            
            finally
            {
                ChangingSelection = false;
            }
            log("Done WindowSelectionChange", LogLevel.Debug);
        }

    #endregion
    }
}
