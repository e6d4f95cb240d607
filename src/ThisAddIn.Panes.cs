using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.PowerPoint;
using Rain.AIAssistant;
using Rain.Definations;
using Rain.Problem;
using Presentation = Microsoft.Office.Interop.PowerPoint.Presentation;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Slide = Microsoft.Office.Interop.PowerPoint.Slide;

namespace Rain
{
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// The task panes of a presentation (the active one when pres is null); a presentation
        /// that has none yet gets them as on open.
        /// </summary>
        internal RainTaskPanes GetRainTaskPanes(Presentation pres = null)
        {
            if (pres == null)
            {
                pres = Application.ActivePresentation;
            }
            RainTaskPanes panes;
            if (!taskPaneTable.TryGetValue(pres, out panes) || panes == null)
            {
                DoNewOrOpenPresentation(pres);
                panes = taskPaneTable[pres];
            }
            return panes;
        }

        internal MultipleChoiceOptions ShowMultipleChoiceOptions(RainProblem problem)
        {
            return GetRainTaskPanes().ShowMultipleChoiceOptions(problem);
        }

        internal void ResizeProblemPanes(RainProblem problem)
        {
            GetRainTaskPanes().ResizeProblemPane(problem);
        }

        internal void ShowVideoPreview(bool backLink)
        {
            GetRainTaskPanes().ShowVideoPreview(backLink);
        }

        internal void ShowVideoChooser(bool stay = false)
        {
            GetRainTaskPanes().ShowVideoChooser(stay);
        }

        internal void ShowQuestionsChooser(bool stay)
        {
            GetRainTaskPanes().ShowQuestionsChooser(stay);
        }

        internal void ShowNewCreateProblemsCtrl(Presentation pres)
        {
            GetRainTaskPanes(pres).ShowNewCreateProblemsCtrl(pres);
        }

        internal void ShowReplaceProblemCtrl(RainProblem problem)
        {
            GetRainTaskPanes().ShowReplaceProblemCtrl(null, problem);
        }

        internal void ShowPrepAssistantCtrl(Presentation pres, bool reportUse)
        {
            GetRainTaskPanes(pres).ShowPrepAssistantCtrl(pres, reportUse);
        }

        internal void ShowAIAssistantCtrl(Presentation pres, bool reportUse)
        {
            if (pres == null)
            {
                pres = Application.ActivePresentation;
            }
            GetRainTaskPanes(pres).ShowAIAssistantHwnd(pres, reportUse);
        }

        internal void ShowAIResourceCtrl(Presentation pres, bool reportUse)
        {
            if (pres == null)
            {
                pres = Application.ActivePresentation;
            }
            GetRainTaskPanes(pres).ShowAIResourceHwnd(pres, reportUse);
        }

        /// <summary>
        /// Opens the AI assistant window and hands it the interaction of the selected shape.
        /// </summary>
        internal void ShowAIAssistantCtrlWithSelectedShape(Presentation pres, bool reportUse, AIInteraction interaction)
        {
            ShowAIAssistantCtrl(pres, reportUse);
            TrySetInteraction(interaction);
        }

        /// <summary>
        /// Sends the interaction of the selected shape to the AI assistant window of the companion
        /// program, which edits it.
        /// </summary>
        internal void TrySetInteraction(AIInteraction interaction)
        {
            if (interaction != null && RainMessager != null)
            {
                RainMessager.WSSendQ(new { msgType = "aiassistantsetinteraction", interaction }, false);
            }
        }

        /// <summary>
        /// The PowerPoint window the companion program places its windows beside.
        /// </summary>
        internal IntPtr GetActiveHwnd()
        {
            IntPtr hwnd = IntPtr.Zero;
            try
            {
                hwnd = new IntPtr(Application.ActiveWindow.HWND);
            }
            catch { }
            return hwnd;
        }

        /// <summary>
        /// Reads the problem of a problem slide; null for any other slide. Throws ProblemException
        /// when the slide's shapes do not make a valid problem (strict also checks the answer
        /// settings); warnings go to warningMsg.
        /// </summary>
        internal RainProblem ParseProblemSlide(Slide slide, bool strict, ref List<string> warningMsg)
        {
            return IsProblemSlide(slide) ? ProblemFactory.NewProblem(slide, strict, ref warningMsg) : null;
        }

        /// <summary>
        /// A slide made as a problem carries the problem tag (older ones only a ProblemSetting
        /// shape); reading any other slide as a problem would draw markers on it.
        /// </summary>
        internal static bool IsProblemSlide(Slide slide)
        {
            if (!string.IsNullOrEmpty(PPTTagUtils.GetSlideTag(slide, PPTTagUtils.PROBLEM_TAG)))
            {
                return true;
            }
            List<Shape> results = null;
            PPTProblem.FindShapes(slide, "ProblemSetting", null, ref results);
            return results != null && results.Count > 0;
        }

        /// <summary>
        /// Reads the AI interactions of a slide again from its shapes' tags and keeps them in
        /// AIInteractionsTable.
        /// </summary>
        internal AIInteractions ParseAIInteractionsFromSlide(Presentation pres, Slide slide, ref List<string> msgs)
        {
            AIInteractions interactions = null;
            AIInteractionsTable.TryGetValue(slide, out interactions);
            AIAssistantUtils.RebuildAIInteractionsForSlide(pres, slide, ref interactions);
            AIInteractionsTable[slide] = interactions;
            return interactions;
        }

        /// <summary>
        /// Handles the problem of a slide whose selection changed: the problem is taken from
        /// ProblemTable or read from the slide, becomes the presentation's selected problem and is
        /// shown in the options pane (a fill-blank one also gets its side box when one of its
        /// texts is selected). With filterProblemType the pane is only refreshed when it is open
        /// already, so clicking a problem's text does not open it. A slide without a problem hides
        /// the pane and returns false.
        /// </summary>
        internal bool ProcessSlideProblem(Slide slide, Selection sel = null, bool filterProblemType = false, bool isActivePres = false)
        {
            if (slide == null)
            {
                return false;
            }
            Presentation pres = isActivePres ? Application.ActivePresentation : slide.Parent as Presentation;
            RainProblem problem;
            if (!ProblemTable.TryGetValue(slide, out problem) || problem == null)
            {
                problem = null;
                try
                {
                    if (IsProblemSlide(slide))
                    {
                        List<string> warningMsg = null;
                        problem = ParseProblemSlide(slide, false, ref warningMsg);
                    }
                }
                catch (ProblemException)
                {
                }
                catch (Exception ex)
                {
                    log("ProcessSlideProblem Failed. " + ex.ToString(), LogLevel.Error);
                }
                if (problem == null)
                {
                    if (pres != null)
                    {
                        selectedProblemTable[pres] = null;
                        GetRainTaskPanes(pres).HidePane(RainTaskPanes.PaneType.MULTIPLE_CHOICE_OPTIONS, false, false);
                    }
                    return false;
                }
                ProblemTable[slide] = problem;
            }
            if (pres != null)
            {
                selectedProblemTable[pres] = problem;
            }

            RainTaskPanes taskPanes = GetRainTaskPanes(pres);
            if (!filterProblemType || taskPanes.GetPaneVisible(RainTaskPanes.PaneType.MULTIPLE_CHOICE_OPTIONS))
            {
                taskPanes.ShowMultipleChoiceOptions(problem);
            }
            if (problem is FillBlank && CheckProblemEditableShape(sel, problem as PPTProblem))
            {
                TryShowProblemSideBox(pres, problem as FillBlank);
            }
            // A default text is selected whole, so typing replaces it.
            CheckProblemDefaultTextShape(sel, problem);
            return true;
        }
    }
}
