using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Rain.Definations;
using Rain.Problem;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain
{
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// Makes the presentation in the slide show the lesson's active presentation: a deck
        /// already known to the lesson is taken from SlideShowTable, any other is read slide by
        /// slide (problem, interactions, notes). A deck holding Rain courseware the user may not
        /// use is not shown; the show ends and the purchase prompt follows. The server work
        /// (registering the deck, then exporting and uploading the covers) runs on a background
        /// thread.
        /// </summary>
        private void ShowPresAsync(PowerPoint.Presentation pres)
        {
            Lesson.RainLesson lesson = _lesson;
            if (lesson == null || pres == null)
            {
                return;
            }
            List<RainCourseInfo> denied = RainCoursewareHelper.CheckAll();
            if (denied != null && denied.Count > 0)
            {
                DeniedRainCoursewares = denied;
                try
                {
                    pres.SlideShowWindow.View.Exit();
                }
                catch { }
                return;
            }

            Dictionary<PowerPoint.Presentation, Lesson.Presentation> table = SlideShowTable(lesson.Id);
            Lesson.Presentation lessonPres;
            if (!table.TryGetValue(pres, out lessonPres) || lessonPres == null)
            {
                lessonPres = new Lesson.Presentation(lesson, pres);
                lessonPres.Title = Path.GetFileNameWithoutExtension(pres.Name);
                Dictionary<PowerPoint.Slide, Lesson.Slide> slideTable = LessonSlideTable(lesson.Id);
                foreach (PowerPoint.Slide pptSlide in pres.Slides)
                {
                    Lesson.Slide slide = new Lesson.Slide(pptSlide);
                    RainProblem problem;
                    if (ProblemTable.TryGetValue(pptSlide, out problem) && problem != null)
                    {
                        slide.Problem = problem;
                    }
                    else if (IsProblemSlide(pptSlide))
                    {
                        try
                        {
                            List<string> warningMsg = null;
                            slide.Problem = ParseProblemSlide(pptSlide, false, ref warningMsg);
                        }
                        catch (Exception ex)
                        {
                            log("Parse problem of slide " + pptSlide.SlideIndex + " Failed. " + ex.Message, LogLevel.Error);
                        }
                    }
                    try
                    {
                        List<string> msgs = null;
                        slide.Interactions = ParseAIInteractionsFromSlide(pres, pptSlide, ref msgs);
                    }
                    catch { }
                    slide.Note = PpUtils.GetNotesPageText(pptSlide);
                    lessonPres.AddSlide(slide);
                    slideTable[pptSlide] = slide;
                }
                lessonPres.CoverRemain = lessonPres.Slides.Count;
                table[pres] = lessonPres;
            }
            ActivePres = lessonPres;
            IsSlideShow = true;
            try
            {
                CurrentSlideIndex = pres.SlideShowWindow.View.Slide.SlideIndex;
            }
            catch { }

            new Thread(() =>
            {
                try
                {
                    if (string.IsNullOrEmpty(lessonPres.PresentationId))
                    {
                        NewPresentation();
                    }
                    else if (CurrentSlideIndex > 0)
                    {
                        ShowPresentation(CurrentSlideIndex);
                    }
                    if (!lessonPres.DataCompleted)
                    {
                        UploadHelper.InitExCover(new EventHandler(DoUploadCompleted));
                    }
                }
                catch (Exception ex)
                {
                    log("ShowPresAsync Failed. " + ex.ToString(), LogLevel.Error);
                }
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Called when an upload worker is done: a slide re-exported alone (the sender) is
        /// committed to the server; after the whole deck the presentation is registered if it is
        /// not yet, and its masters, layouts and fonts are parsed when Animate0 asks for them.
        /// </summary>
        internal void DoUploadCompleted(object sender, EventArgs e)
        {
            try
            {
                Lesson.Presentation pres = ActivePres;
                if (pres == null || !IsSlideShow)
                {
                    return;
                }
                Lesson.Slide slide = sender as Lesson.Slide;
                if (slide != null)
                {
                    ActiveLesson?.PCM?.UpdateSlideChanges(slide);
                    return;
                }
                if (string.IsNullOrEmpty(pres.PresentationId))
                {
                    NewPresentation();
                }
                else
                {
                    foreach (Lesson.Slide s in pres.Slides)
                    {
                        if (!s.UpToDate)
                        {
                            ActiveLesson?.PCM?.UpdateSlideChanges(s);
                        }
                    }
                }
                if (Animate0 && pres.DataCompleted && !pres.ShapesExported && !UploadHelper.IsExCoverAlive() && !UploadHelper.IsParseShapesAlive())
                {
                    UploadHelper.InitParseShapes(new EventHandler(DoUploadCompleted));
                }
            }
            catch (Exception ex)
            {
                log("DoUploadCompleted Failed. " + ex.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// After a slide show, the purchase prompt for refused coursewares is shown once the show's
        /// events are done.
        /// </summary>
        private void BuyRainCoursewareStart()
        {
            if (DeniedRainCoursewares != null && DeniedRainCoursewares.Count > 0)
            {
                Dispatcher.BeginInvoke(new Action(BuyRainCoursewareNow));
            }
        }

        /// <summary>
        /// Tells the user that the deck holds Rain courseware they may not use, which must first
        /// be bought in the course market; the list is cleared once shown.
        /// </summary>
        internal void BuyRainCoursewareNow()
        {
            List<RainCourseInfo> denied = DeniedRainCoursewares;
            DeniedRainCoursewares = null;
            if (denied == null || denied.Count == 0)
            {
                return;
            }
            MessageBoxManager.Show_InvokeRequired(string.Format(RainData.Properties.Resources.String_RAINCOURSEWARE_BUYPROMPTFORMAT, denied.Count),
                RainData.Properties.Resources.String_GENERAL_PROMPT, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The slide's notes as the uploaded slide carries them.
        /// </summary>
        internal static void ResetNotes(PowerPoint.Slide pptSlide, PPTalk.Slide slide)
        {
            slide.Note = PpUtils.GetNotesPageText(pptSlide);
        }

        /// <summary>
        /// Records a use of the question library (0 from its task pane, 1 from the ribbon) on a
        /// worker thread; the reply is not used and every error is swallowed.
        /// </summary>
        internal void ReportUse_ProblemLib(int operateType)
        {
            new Thread(() =>
            {
                try
                {
                    RainUser user = ActiveUser;
                    var vParams = new
                    {
                        user = user.UserIdInt,
                        auth = user.Auth,
                        v = "5.2",
                        lang = ResourcesManager.CurrentUsedCultureName,
                        app = true,
                        operate_type = operateType
                    };
                    Utils.PostJSON_V3("/c27/online_courseware/problem_library/record_library_use/", user.Cookie, null, vParams, 8000);
                }
                catch { }
            })
            { IsBackground = true }.Start();
        }
    }
}
