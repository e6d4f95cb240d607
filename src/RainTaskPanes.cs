/*
 * Manages the task panes and outside assistant windows tied to one PowerPoint presentation. Each
 * pane's control and CustomTaskPane are built lazily by a Get* method on first use and registered
 * in myPanes under their PaneType. The matching properties return the panes, and the Show* methods
 * hide every other registered pane, then dock, size and reveal the one asked for. When the UI
 * culture changes, ApplyResources removes each existing pane and rebuilds those of the active
 * presentation with their former visibility, width and dock position. The three assistant windows
 * are tracked only by handles stored through the Set*Hwnd methods, and they are opened and closed
 * by queueing op messages through RainMessager.
 */
using Microsoft.Office.Tools;
using Rain.AI;
using Rain.Problem;
using Rain.Video;
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.PowerPoint;

using Rain;
using RainData;
using RainForms;
using RainUtils;

namespace Rain
{
    public partial class RainTaskPanes
    {
        /// <summary>
        /// Host add-in; every pane made here is added to, and later removed from, its
        /// CustomTaskPanes collection.
        /// </summary>
        private ThisAddIn app;
        /// <summary>
        /// Presentation whose Windows object is passed as the window argument of every
        /// CustomTaskPanes.Add call. ApplyResources also compares it with the active presentation
        /// to decide whether to rebuild panes now.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.Presentation pres;
        /// <summary>
        /// Hosted controls; each stays null until its Get* method first runs. ApplyResources sets
        /// it back to null together with its pane, so a null control means its pane does not exist
        /// either.
        /// </summary>
        private VideoPreview videoPreview;
        private VideoChooser videoChooser;
        private MultipleChoiceOptions multipleChoiceOptions;
        private PollingOptions pollingOptions;
        private ProblemsControl problemsControl;
        /// <summary>
        /// A second ProblemsControl instance, hosted in the replace-problem pane, so that pane and
        /// the problem-generation pane keep separate control state.
        /// </summary>
        private ProblemsControl replaceProbControl;
        private QuestionsChooser questionsChooser;
        private PrepAssistantControl prepAssistantControl;
        /// <summary>
        /// Pane wrappers paired one-to-one with the controls above. GetPaneVisible tests these
        /// fields directly, so a null field reads as hidden.
        /// </summary>
        private CustomTaskPane _videoPreviewPane;
        private CustomTaskPane _videoChooserPane;
        private CustomTaskPane _multipleChoiceOptionsPane;
        private CustomTaskPane _pollingOptionsPane;
        private CustomTaskPane _newCreateProblemsPane;
        private CustomTaskPane _replaceProblemPane;
        private CustomTaskPane _questionsChooserPane;
        private CustomTaskPane _prepAssistantPane;
        /// <summary>
        /// Panes created so far, keyed by type, used for bulk hiding and teardown. Dictionary.Add
        /// throws on a duplicate key, so a pane's entry must be removed before its Get* method may
        /// build it again, which is the order ApplyResources keeps.
        /// </summary>
        private Dictionary<PaneType, CustomTaskPane> myPanes;
        /// <summary>
        /// Handles of assistant windows shown outside PowerPoint, where IntPtr.Zero means not
        /// shown. They change only through the setters and the close paths, which send a close op
        /// carrying the handle and then reset it to zero.
        /// </summary>
        private IntPtr _prepAssistantHwnd;
        private IntPtr _aiAssistantHwnd;
        /// <summary>
        /// Editing flag for the AI assistant window. GetHwndEditing reports it only while
        /// _aiAssistantHwnd is non-zero.
        /// </summary>
        private bool _aiAssistantHwnd_Edit;
        private IntPtr _aiResourceHwnd;

        /// <summary>
        /// Names each lazily created pane and is the key type of myPanes; None has no pane.
        /// </summary>
        public enum PaneType
        {
            None = 0,
            VIDEO_PREVIEW = 1,
            VIDEO_CHOOSER = 2,
            MULTIPLE_CHOICE_OPTIONS = 3,
            POLLING_OPTIONS = 4,
            NEW_CREATE_PROBLEMS = 5,
            REPLACE_PROBLEM = 6,
            QUESTIONS_CHOOSER = 7,
            PREPARATION_ASSISTANT = 8
        }

        /// <summary>
        /// Names the assistant windows that are tracked by handle instead of by CustomTaskPane.
        /// </summary>
        public enum HwndType
        {
            None = 0,
            PREPARATION_ASSISTANT = 1,
            AI_ASSISTANT = 2,
            AI_RESOURCE = 3
        }
        /// <summary>
        /// Reports whether the given pane exists and is visible, without creating it. A pane never
        /// created, None, or an unknown value all give false, unlike the properties below, which
        /// create the pane on first access.
        /// </summary>
        public bool GetPaneVisible(PaneType paneType)
        {
            bool toret = false;
            switch (paneType)
            {
                case PaneType.VIDEO_PREVIEW:
                    toret = ((_videoPreviewPane != null) && _videoPreviewPane.Visible);
                    break;
                case PaneType.VIDEO_CHOOSER:
                    toret = ((_videoChooserPane != null) && _videoChooserPane.Visible);
                    break;
                case PaneType.MULTIPLE_CHOICE_OPTIONS:
                    toret = ((_multipleChoiceOptionsPane != null) && _multipleChoiceOptionsPane.Visible);
                    break;
                case PaneType.POLLING_OPTIONS:
                    toret = ((_pollingOptionsPane != null) && _pollingOptionsPane.Visible);
                    break;
                case PaneType.NEW_CREATE_PROBLEMS:
                    toret = ((_newCreateProblemsPane != null) && _newCreateProblemsPane.Visible);
                    break;
                case PaneType.REPLACE_PROBLEM:
                    toret = ((_replaceProblemPane != null) && _replaceProblemPane.Visible);
                    break;
                case PaneType.QUESTIONS_CHOOSER:
                    toret = ((_questionsChooserPane != null) && _questionsChooserPane.Visible);
                    break;
                case PaneType.PREPARATION_ASSISTANT:
                    toret = ((_prepAssistantPane != null) && _prepAssistantPane.Visible);
                    break;
                default:
                    break;
            }
            return toret;
        }

        /// <summary>
        /// Compares only the stored handle with zero and does not query the window itself, so a
        /// window closed without its handle being cleared still reads as shown.
        /// </summary>
        public bool GetHwndShown(HwndType hwndType)
        {
            bool toret = false;
            switch (hwndType)
            {
                case HwndType.PREPARATION_ASSISTANT:
                    toret = (_prepAssistantHwnd != IntPtr.Zero);
                    break;
                case HwndType.AI_ASSISTANT:
                    toret = (_aiAssistantHwnd != IntPtr.Zero);
                    break;
                case HwndType.AI_RESOURCE:
                    toret = (_aiResourceHwnd != IntPtr.Zero);
                    break;
                default:
                    break;
            }
            return toret;
        }

        /// <summary>
        /// Returns the AI assistant's editing flag only while its handle is non-zero. The
        /// preparation assistant and resource windows have no editing state here and give false.
        /// </summary>
        public bool GetHwndEditing(HwndType hwndType)
        {
            bool toret = false;
            switch (hwndType)
            {
                case HwndType.AI_ASSISTANT:
                {
                        if (_aiAssistantHwnd != IntPtr.Zero)
                        {
                            toret = _aiAssistantHwnd_Edit;
                        }
                }
                break;
                case HwndType.PREPARATION_ASSISTANT:
                    break;
                case HwndType.AI_RESOURCE:
                    break;
                default:
                    break;
            }
            return toret;
        }
        /// <summary>
        /// Each pane property runs its Get* method first, so reading it creates the control and
        /// pane on first access, and any creation failure surfaces from the property.
        /// </summary>
        public CustomTaskPane VideoPreviewPane
        {
            get
            {
                GetVideoPreview();
                return _videoPreviewPane;
            }
        }
        public CustomTaskPane VideoChooserPane
        {
            get
            {
                GetVideoChooser();
                return _videoChooserPane;
            }
        }
        public CustomTaskPane MultipleChoiceOptionsPane
        {
            get
            {
                // Passing null keeps whatever problem an existing options control holds, or builds
                // the control with a null problem on first access.
                GetMultipleChoiceOptions(null);
                return _multipleChoiceOptionsPane;
            }
        }
        public CustomTaskPane PollingOptionsPane
        {
            get
            {
                GetPollingOptions(null);
                return _pollingOptionsPane;
            }
        }
        public CustomTaskPane QuestionsChooserPane
        {
            get
            {
                GetQuestionsChooser();
                return _questionsChooserPane;
            }
        }
        public CustomTaskPane NewCreateProblemsPane
        {
            get
            {
                GetNewCreateProblemsCtrl();
                return _newCreateProblemsPane;
            }
        }
        public CustomTaskPane ReplaceProblemPane
        {
            get
            {
                GetReplaceProblemCtrl();
                return _replaceProblemPane;
            }
        }
        public CustomTaskPane PrepAssistantPane
        {
            get
            {
                GetPrepAssistantCtrl();
                return _prepAssistantPane;
            }
        }
        /// <summary>
        /// Stores the handle as given, so passing IntPtr.Zero marks the preparation assistant
        /// window as not shown.
        /// </summary>
        public void SetPrepAssistantHwnd(IntPtr hwnd)
        {
            _prepAssistantHwnd = hwnd;
        }

        /// <summary>
        /// A zero handle leaves the stored AI assistant handle unchanged, while the editing flag is
        /// overwritten on every call. For example, SetAIAssistantHwnd(IntPtr.Zero, true) on a shown
        /// window only switches it to editing.
        /// </summary>
        public void SetAIAssistantHwnd( IntPtr hwnd, bool edit)
        {
            if(hwnd != IntPtr.Zero)
            {
                _aiAssistantHwnd = hwnd;
            }
            _aiAssistantHwnd_Edit = edit;
        }
        /// <summary>
        /// Stores the handle as given; zero marks the AI resource window as not shown.
        /// </summary>
        public void SetAIResourceHwnd(IntPtr hwnd)
        {
            _aiResourceHwnd = hwnd;
        }
        /// <summary>
        /// 获取备课助手控件
        /// </summary>
        public PrepAssistantControl GetPrepAssistantCtrl()
        {
            // Built with the HWND of the presentation's first window, since Office COM collections
            // index from 1. The pane is created 328 wide and gets its hide handler once, at
            // creation.
            if (prepAssistantControl == null)
            {
                prepAssistantControl = new PrepAssistantControl((IntPtr)pres.Windows[1].HWND);
                // The title is read from the resources at this point, so a pane shows the culture
                // that was current when it was added; ApplyResources recreates panes to pick up a
                // new one.
                _prepAssistantPane = app.CustomTaskPanes.Add(prepAssistantControl, RainData.Properties.Resources.String_AI_TITLE_PREPASSISTANT, pres.Windows);
                myPanes.Add(PaneType.PREPARATION_ASSISTANT, _prepAssistantPane);
                _prepAssistantPane.Width = 328;
                _prepAssistantPane.VisibleChanged += new EventHandler(PrepAssistantCtrl_VisibleChanged);
            }
            return prepAssistantControl;
        }

        /// <summary>
        /// Runs the control's closing routine, with null sender and args, whenever the pane turns
        /// hidden. Showing the pane does nothing here, and any exception from the closing routine
        /// is swallowed.
        /// </summary>
        private void PrepAssistantCtrl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (_prepAssistantPane.Visible == false)
                {
                    prepAssistantControl.PrepAssistantControl_FormClosing(null, null);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// 获取生成习题控件
        /// </summary>
        public ProblemsControl GetNewCreateProblemsCtrl()
        {
            // Builds the problem-generation control and its 328-wide pane on the first call, then
            // returns the same control on later calls. ApplyResources drops this pane without
            // rebuilding it, so the next call here makes a fresh one.
            if (problemsControl == null)
            {
                problemsControl = new ProblemsControl();
                _newCreateProblemsPane = app.CustomTaskPanes.Add(problemsControl, RainData.Properties.Resources.String_AI_TITLE_ONEKEYPROBLEMS, pres.Windows);
                myPanes.Add(PaneType.NEW_CREATE_PROBLEMS, _newCreateProblemsPane);
                _newCreateProblemsPane.Width = 328;
                _newCreateProblemsPane.VisibleChanged += new EventHandler(NewCreateProblemsCtrl_VisibleChanged);
            }
            return problemsControl;
        }
        /// <summary>
        /// Calls UploadForm_FormClosing when the pane turns hidden. The hide methods set
        /// IsClosingStrick, and HidePane also sets ClosedByExe, before changing Visible, so that
        /// call sees those values.
        /// </summary>
        private void NewCreateProblemsCtrl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (_newCreateProblemsPane.Visible == false)
                {
                    problemsControl.UploadForm_FormClosing(null, null);
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Same lazy pattern as GetNewCreateProblemsCtrl, with its own ProblemsControl and a pane
        /// registered under REPLACE_PROBLEM.
        /// </summary>
        public ProblemsControl GetReplaceProblemCtrl()
        {
            if (replaceProbControl == null)
            {
                replaceProbControl = new ProblemsControl();
                _replaceProblemPane = app.CustomTaskPanes.Add(replaceProbControl, RainData.Properties.Resources.String_AI_TITLE_ONEKEYCHANGEPROBLEM, pres.Windows);
                myPanes.Add(PaneType.REPLACE_PROBLEM, _replaceProblemPane);
                _replaceProblemPane.Width = 328;
                _replaceProblemPane.VisibleChanged += new EventHandler(ReplaceProblemCtrl_VisibleChanged);
            }
            return replaceProbControl;
        }
        /// <summary>
        /// Same hide handling as the problem-generation pane, applied to the replace control.
        /// </summary>
        private void ReplaceProblemCtrl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (_replaceProblemPane.Visible == false)
                {
                    replaceProbControl.UploadForm_FormClosing(null, null);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// On creation it also calls GetVideoPreview, so building the chooser ensures the preview
        /// pane exists as well; building the preview alone does not create the chooser.
        /// </summary>
        private VideoChooser GetVideoChooser()
        {
            if (videoChooser == null)
            {
                videoChooser = new VideoChooser();
                _videoChooserPane = app.CustomTaskPanes.Add(videoChooser, RainData.Properties.Resources.String_TASKPANES_VIDEOCHOOSER_TITLE, pres.Windows);
                myPanes.Add(PaneType.VIDEO_CHOOSER, _videoChooserPane);
                _videoChooserPane.Width = 360;
                // GetVideoPreview returns at once if the preview already exists, so this call does
                // not add a second preview pane.
                GetVideoPreview();
            }
            return videoChooser;
        }
        /// <summary>
        /// Creates the preview once at width 300 and attaches a VisibleChanged handler; later calls
        /// return the same control.
        /// </summary>
        public VideoPreview GetVideoPreview()
        {
            if (videoPreview == null)
            {
                videoPreview = new VideoPreview();
                _videoPreviewPane = app.CustomTaskPanes.Add(videoPreview, RainData.Properties.Resources.String_TASKPANES_VIDEOPREVIEW_TITLE, pres.Windows);
                myPanes.Add(PaneType.VIDEO_PREVIEW, _videoPreviewPane);
                _videoPreviewPane.Width = 300;
                _videoPreviewPane.VisibleChanged += new EventHandler(VideoPreview_VisibleChanged);
            }
            return videoPreview;
        }
        /// <summary>
        /// Pauses playback on every visibility change, including when the pane is being shown.
        /// </summary>
        void VideoPreview_VisibleChanged(object sender, EventArgs e)
        {
            videoPreview.PausePlayer();
        }
        /// <summary>
        /// On the first call the problem goes into the constructor, even when it is null. After
        /// that, a non-null problem replaces the control's Problem and null leaves it as is, which
        /// is how the Show and Resize methods switch the options to another problem without
        /// rebuilding the pane.
        /// </summary>
        public MultipleChoiceOptions GetMultipleChoiceOptions(RainProblem problem)
        {
            if (multipleChoiceOptions == null)
            {
                multipleChoiceOptions = new MultipleChoiceOptions(problem);
                _multipleChoiceOptionsPane = app.CustomTaskPanes.Add(
                    multipleChoiceOptions, RainData.Properties.Resources.String_TASKPANES_PROBLEMOPTIONS_TITLE, pres.Windows);
                myPanes.Add(PaneType.MULTIPLE_CHOICE_OPTIONS, _multipleChoiceOptionsPane);
                // This creation-time width is later overridden by ShowMultipleChoiceOptions with a
                // scaled width when the pane goes from hidden to visible.
                _multipleChoiceOptionsPane.Width = 256;
            }
            else
            {
                if (problem != null)
                    multipleChoiceOptions.Problem = problem;
            }
            return multipleChoiceOptions;
        }
        /// <summary>
        /// Same pattern as GetMultipleChoiceOptions for polling items: the first call constructs
        /// with the given value, and later non-null values replace Problem.
        /// </summary>
        public PollingOptions GetPollingOptions(Polling problem)
        {
            if (pollingOptions == null)
            {
                pollingOptions = new PollingOptions(problem);
                _pollingOptionsPane = app.CustomTaskPanes.Add(
                    pollingOptions, RainData.Properties.Resources.String_TASKPANES_POLLINGOPTIONS_TITLE, pres.Windows);
                myPanes.Add(PaneType.POLLING_OPTIONS, _pollingOptionsPane);
                _pollingOptionsPane.Width = 256;
            }
            else
            {
                if (problem != null)
                    pollingOptions.Problem = problem;
            }
            return pollingOptions;
        }
        /// <summary>
        /// Lazily builds the question library chooser pane at width 360. The chooser's page is
        /// loaded only by ShowQuestionsChooser.
        /// </summary>
        private QuestionsChooser GetQuestionsChooser()
        {
            if (questionsChooser == null)
            {
                questionsChooser = new QuestionsChooser();
                _questionsChooserPane = app.CustomTaskPanes.Add(questionsChooser, RainData.Properties.Resources.String_TASKPANES_QUESTIONLIBRARYCHOOSER_TITLE, pres.Windows);
                myPanes.Add(PaneType.QUESTIONS_CHOOSER, _questionsChooserPane);
                _questionsChooserPane.Width = 360;
            }
            return questionsChooser;
        }
        /// <summary>
        /// No panes exist yet when ApplyResources runs here, so its only effect is the thread
        /// check. Subscribing to CultureChanged afterwards lets each later culture switch rebuild
        /// the panes.
        /// </summary>
        public RainTaskPanes(ThisAddIn app, Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            _prepAssistantHwnd = IntPtr.Zero;
            _aiAssistantHwnd = IntPtr.Zero;
            _aiResourceHwnd = IntPtr.Zero;
            this.app = app;
            this.pres = pres;

            myPanes = new Dictionary<PaneType, CustomTaskPane>();
            ApplyResources();
            ResourcesManager.CultureChanged += new EventHandler(ResourcesManager_CultureChanged);
            
        }
        /// <summary>
        /// Rebuilds the panes so their titles come from the resource strings of the new culture.
        /// </summary>
        void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }
        /// <summary>
        /// Only rebuilds panes that exist, and the work happens on the add-in dispatcher's thread;
        /// from any other thread the method re-enters itself through the dispatcher. For each pane
        /// it captures visibility, width and dock position, removes the pane from Office and
        /// myPanes, and nulls its fields. If this presentation is active, it then recreates the
        /// pane through its Get* method and restores the captured state. An exception that reaches
        /// the outer catch ends the rebuild silently.
        /// </summary>
        void ApplyResources()
        {
            try
            {
                // CheckAccess is true only on the dispatcher's own thread; otherwise the else
                // branch hands the call to the dispatcher.
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    if (_videoPreviewPane != null)
                    {
                        // These defaults are applied only if the pane was visible and reading its
                        // state failed partway, for example width 256, docked right, no video and
                        // the INSERT action.
                        bool wasVisible = false;
                        int paneWidth = 256;
                        Microsoft.Office.Core.MsoCTPDockPosition dock = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                        MOOCVideo video = null;
                        string action = "INSERT";
                        if (_videoPreviewPane.Visible == true)
                        {
                            wasVisible = true;
                            try
                            {
                                paneWidth = _videoPreviewPane.Width;
                                dock = _videoPreviewPane.DockPosition;
                                // The loading placeholder is not carried over. A preview still
                                // showing LoadingMOOCVideo comes back without VideoInfo set, while
                                // a real video is put back on the new control.
                                if (videoPreview.VideoInfo != null && (videoPreview.VideoInfo.ID != MOOCVideo.LoadingMOOCVideo.ID))
                                {
                                    video = videoPreview.VideoInfo;
                                }
                                action = videoPreview.action;
                            }
                            catch
                            {

                            }
                        }
                        // Removing the pane from both Office and myPanes before nulling the fields
                        // lets GetVideoPreview register a new pane without a duplicate-key error.
                        app.CustomTaskPanes.Remove(_videoPreviewPane);
                        myPanes.Remove(PaneType.VIDEO_PREVIEW);

                        _videoPreviewPane = null;

                        videoPreview = null;

                        try
                        {
                            // Only the active presentation gets its pane back now. For any other
                            // presentation the pane stays null and is created lazily on next use,
                            // without the saved state; if reading ActivePresentation throws, the
                            // outer catch leaves it uncreated.
                            if (pres == Globals.ThisAddIn.Application.ActivePresentation)
                            {
                                GetVideoPreview();
                                if (wasVisible)
                                {
                                    try
                                    {
                                        _videoPreviewPane.Visible = true;
                                        _videoPreviewPane.DockPosition = dock;
                                        _videoPreviewPane.Width = paneWidth;
                                        if (video != null)
                                        {
                                            // The video and action are reapplied to the new
                                            // VideoPreview instance, because the old one was
                                            // dropped with its pane.
                                            videoPreview.VideoInfo = video;
                                        }
                                        videoPreview.SetAction(action);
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

                    // The chooser is rebuilt after the preview, so when this presentation is
                    // active GetVideoChooser finds the preview already recreated and does not
                    // build another.
                    if (_videoChooserPane != null)
                    {
                        bool wasVisible = false;
                        int paneWidth = 256;
                        Microsoft.Office.Core.MsoCTPDockPosition dock = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                        if (_videoChooserPane.Visible == true)
                        {
                            wasVisible = true;
                            try
                            {
                                paneWidth = _videoChooserPane.Width;
                                dock = _videoChooserPane.DockPosition;
                            }
                            catch
                            {

                            }
                        }
                        app.CustomTaskPanes.Remove(_videoChooserPane);
                        myPanes.Remove(PaneType.VIDEO_CHOOSER);

                        _videoChooserPane = null;

                        videoChooser = null;

                        try
                        {
                            if (pres == Globals.ThisAddIn.Application.ActivePresentation)
                            {
                                GetVideoChooser();
                                if (wasVisible)
                                {
                                    try
                                    {
                                        _videoChooserPane.Visible = true;
                                        _videoChooserPane.DockPosition = dock;
                                        _videoChooserPane.Width = paneWidth;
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

                    if (_multipleChoiceOptionsPane != null)
                    {
                        bool wasVisible = false;
                        int paneWidth = 256;
                        Microsoft.Office.Core.MsoCTPDockPosition dock = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                        if (_multipleChoiceOptionsPane.Visible == true)
                        {
                            wasVisible = true;
                            try
                            {
                                paneWidth = _multipleChoiceOptionsPane.Width;
                                dock = _multipleChoiceOptionsPane.DockPosition;
                            }
                            catch
                            {

                            }
                        }
                        // The current problem is read before the control is dropped so the new
                        // control can be built with it. This relies on the control existing
                        // whenever its pane does.
                        RainProblem problem = multipleChoiceOptions.Problem;

                        app.CustomTaskPanes.Remove(_multipleChoiceOptionsPane);
                        myPanes.Remove(PaneType.MULTIPLE_CHOICE_OPTIONS);

                        _multipleChoiceOptionsPane = null;

                        multipleChoiceOptions = null;
                        try
                        {
                            if (pres == Globals.ThisAddIn.Application.ActivePresentation)
                            {
                                if (problem != null)
                                {
                                    GetMultipleChoiceOptions(problem);
                                }
                                else
                                {
                                    // With no saved problem, reading MultipleChoiceOptionsPane
                                    // calls GetMultipleChoiceOptions(null), which builds the
                                    // control with a null problem and stores the pane field
                                    // itself.
                                    _multipleChoiceOptionsPane = this.MultipleChoiceOptionsPane;
                                }
                                if (wasVisible)
                                {
                                    try
                                    {
                                        _multipleChoiceOptionsPane.Visible = true;
                                        _multipleChoiceOptionsPane.DockPosition = dock;
                                        _multipleChoiceOptionsPane.Width = paneWidth;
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
                    if (_pollingOptionsPane != null)
                    {
                        bool wasVisible = false;
                        int paneWidth = 256;
                        Microsoft.Office.Core.MsoCTPDockPosition dock = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                        if (_pollingOptionsPane.Visible == true)
                        {
                            wasVisible = true;
                            try
                            {
                                paneWidth = _pollingOptionsPane.Width;
                                dock = _pollingOptionsPane.DockPosition;
                            }
                            catch
                            {

                            }
                        }
                        // The polling counterpart of the saved multiple-choice problem, handed to
                        // the rebuilt PollingOptions.
                        Polling problem = pollingOptions.Problem;

                        app.CustomTaskPanes.Remove(_pollingOptionsPane);
                        myPanes.Remove(PaneType.POLLING_OPTIONS);

                        _pollingOptionsPane = null;

                        pollingOptions = null;
                        try
                        {
                            if (pres == Globals.ThisAddIn.Application.ActivePresentation)
                            {
                                if (problem != null)
                                {
                                    GetPollingOptions(problem);
                                }
                                else
                                {
                                    // Same null-problem route as the multiple-choice block,
                                    // through the PollingOptionsPane property.
                                    _pollingOptionsPane = this.PollingOptionsPane;
                                }
                                if (wasVisible)
                                {
                                    try
                                    {
                                        _pollingOptionsPane.Visible = true;
                                        _pollingOptionsPane.DockPosition = dock;
                                        _pollingOptionsPane.Width = paneWidth;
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

                    // The problem-generation pane is removed and its fields nulled but not
                    // recreated here. GetNewCreateProblemsCtrl builds a new hidden pane on next
                    // use, and ShowNewCreateProblemsCtrl then runs InitDataWhenShown on it.
                    if (_newCreateProblemsPane != null)
                    {
                        if (_newCreateProblemsPane.Visible == true)
                        {
                            try
                            {
                                int paneWidth = _newCreateProblemsPane.Width;
                                Microsoft.Office.Core.MsoCTPDockPosition dock = _newCreateProblemsPane.DockPosition;
                            }
                            catch
                            {

                            }
                        }
                        IntPtr hwnd = problemsControl.ChildHWnd;
                        app.CustomTaskPanes.Remove(_newCreateProblemsPane);
                        myPanes.Remove(PaneType.NEW_CREATE_PROBLEMS);

                        _newCreateProblemsPane = null;

                        problemsControl = null;
                    }

                    // The replace-problem pane is dropped the same way, without being recreated.
                    if (_replaceProblemPane != null)
                    {
                        if (_replaceProblemPane.Visible == true)
                        {
                            try
                            {
                                int paneWidth = _replaceProblemPane.Width;
                                Microsoft.Office.Core.MsoCTPDockPosition dock = _replaceProblemPane.DockPosition;
                            }
                            catch
                            {

                            }
                        }
                        IntPtr hwnd = replaceProbControl.ChildHWnd;

                        app.CustomTaskPanes.Remove(_replaceProblemPane);
                        myPanes.Remove(PaneType.REPLACE_PROBLEM);

                        _replaceProblemPane = null;
                        replaceProbControl = null;
                    }

                    // The question chooser's defaults are 360 wide and floating, unlike the right
                    // dock used for the other panes. They apply only if reading the visible pane's
                    // state fails.
                    if (_questionsChooserPane != null)
                    {
                        bool wasVisible = false;
                        int paneWidth = 360;
                        Microsoft.Office.Core.MsoCTPDockPosition dock = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionFloating;
                        if (_questionsChooserPane.Visible == true)
                        {
                            wasVisible = true;
                            try
                            {
                                paneWidth = _questionsChooserPane.Width;
                                dock = _questionsChooserPane.DockPosition;
                            }
                            catch
                            {

                            }
                        }
                        app.CustomTaskPanes.Remove(_questionsChooserPane);
                        myPanes.Remove(PaneType.QUESTIONS_CHOOSER);

                        _questionsChooserPane = null;

                        questionsChooser = null;

                        try
                        {
                            if (pres == Globals.ThisAddIn.Application.ActivePresentation)
                            {
                                GetQuestionsChooser();
                                if (wasVisible)
                                {
                                    try
                                    {
                                        // Here the width is restored before the dock position, the
                                        // reverse of the order used for the other panes.
                                        _questionsChooserPane.Visible = true;
                                        _questionsChooserPane.Width = paneWidth;
                                        _questionsChooserPane.DockPosition = dock;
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

                    // In the preparation assistant rebuild, the old control's child window handle
                    // is kept so it can be given to the new control.
                    if (_prepAssistantPane != null)
                    {
                        bool wasVisible = false;
                        int paneWidth = 328;
                        Microsoft.Office.Core.MsoCTPDockPosition dock = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                        if (_prepAssistantPane.Visible == true)
                        {
                            wasVisible = true;
                            try
                            {
                                paneWidth = _prepAssistantPane.Width;
                                dock = _prepAssistantPane.DockPosition;
                            }
                            catch
                            {

                            }
                        }
                        // Read before prepAssistantControl is nulled, because the control is the
                        // only source of this handle.
                        IntPtr hwnd = prepAssistantControl.ChildHWnd;

                        app.CustomTaskPanes.Remove(_prepAssistantPane);
                        myPanes.Remove(PaneType.PREPARATION_ASSISTANT);

                        _prepAssistantPane = null;

                        prepAssistantControl = null;

                        try
                        {
                            if (pres == Globals.ThisAddIn.Application.ActivePresentation)
                            {
                                GetPrepAssistantCtrl();
                                if (wasVisible)
                                {
                                    try
                                    {
                                        _prepAssistantPane.Visible = true;
                                        _prepAssistantPane.DockPosition = dock;
                                        _prepAssistantPane.Width = paneWidth;

                                        if (hwnd != IntPtr.Zero)
                                        {
                                            // Runs only when the pane was visible and the old
                                            // handle was non-zero, giving the new control the old
                                            // control's child window.
                                            prepAssistantControl.SetUI(hwnd);
                                        }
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
                }
                else
                {
                    (Globals.ThisAddIn.Dispatcher).Invoke(() => {
                        // Re-enters ApplyResources through the dispatcher so the rebuild runs on
                        // its thread, where CheckAccess is true.
                        ApplyResources();
                    });
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Tears down this instance. It unsubscribes from culture changes, hides and removes every
        /// registered pane, empties myPanes, then sends the close op for each assistant window
        /// whose handle is non-zero and resets that handle.
        /// </summary>
        public void DestroyTaskPanes()
        {
            // Removal with a new delegate works because delegates for the same method and target
            // compare equal.
            ResourcesManager.CultureChanged -= new EventHandler(ResourcesManager_CultureChanged);
            foreach (CustomTaskPane ctp in myPanes.Values)
            {
                try
                {
                    // A failure while hiding is ignored so the pane is still removed from the
                    // Office collection.
                    ctp.Visible = false;
                }
                catch
                {

                }
                // Removing from the Office collection does not change myPanes, so iterating its
                // values here is allowed; the dictionary is cleared after the loop.
                app.CustomTaskPanes.Remove(ctp);
            }
            myPanes.Clear();
           
            if (_prepAssistantHwnd != IntPtr.Zero)
            {
                try
                {
                    // Close messages carry the handle widened to long. Each send is wrapped so one
                    // failure does not stop the others, and the handle is zeroed either way.
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeprepassistantwnd", hwnd = (long)(IntPtr)_prepAssistantHwnd }, false);
                }
                catch
                {

                }
                _prepAssistantHwnd = IntPtr.Zero;
            }
            if (_aiAssistantHwnd != IntPtr.Zero)
            {
                try
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeaiinteractionwnd", hwnd = (long)(IntPtr)_aiAssistantHwnd }, false);
                }
                catch
                {

                }
                _aiAssistantHwnd = IntPtr.Zero;
            }
            if (_aiResourceHwnd != IntPtr.Zero)
            {
                try
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeairesourcewnd", hwnd = (long)(IntPtr)_aiResourceHwnd }, false);
                }
                catch
                {

                }
                _aiResourceHwnd = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Hides every other pane and hands the item to GetPollingOptions, which applies it only
        /// when non-null. Only a hidden pane is cleared of mouse selection, docked right, sized and
        /// shown; an already visible pane keeps its layout.
        /// </summary>
        public PollingOptions ShowPollingOptions(Polling problem)
        {
            HideAllPanesExcept(PaneType.POLLING_OPTIONS, false);
            PollingOptions toret = GetPollingOptions(problem);
            if (PollingOptionsPane.Visible == false)
            {
                Globals.ThisAddIn.ClearMouseSelect();
                PollingOptionsPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                // The base width 256 is scaled and truncated. For example, a factor of 1.5 from
                // Utils.GetHeightScale_Real gives (int)384.0 = 384, and 1.3 gives (int)332.8 =
                // 332.
                PollingOptionsPane.Width = (int)(256 * Utils.GetHeightScale_Real());
                PollingOptionsPane.Visible = true;

            }
            return toret;
        }
        /// <summary>
        /// Updates the options control with the problem and resizes its panel only while the pane
        /// is visible. Reading MultipleChoiceOptionsPane creates the pane, hidden, if it does not
        /// yet exist.
        /// </summary>
        public void ResizeProblemPane(RainProblem problem)
        {
            MultipleChoiceOptions toret = GetMultipleChoiceOptions(problem);
            if (MultipleChoiceOptionsPane.Visible == true)
            {
                toret.ResizePanel();

            }
        }
        /// <summary>
        /// Same flow as ShowPollingOptions, for multiple-choice problems, with the same 256 base
        /// width.
        /// </summary>
        public MultipleChoiceOptions ShowMultipleChoiceOptions(RainProblem problem)
        {
            HideAllPanesExcept(PaneType.MULTIPLE_CHOICE_OPTIONS, false);
            MultipleChoiceOptions toret = GetMultipleChoiceOptions(problem);
            if (MultipleChoiceOptionsPane.Visible == false)
            {
                Globals.ThisAddIn.ClearMouseSelect();
                MultipleChoiceOptionsPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                MultipleChoiceOptionsPane.Width = (int)(256 * Utils.GetHeightScale_Real());
                MultipleChoiceOptionsPane.Visible = true;

            }
            return toret;
        }
        /// <summary>
        /// backLink true sets the INSERT action and false sets DELETE, even when the pane is
        /// already visible. clearSelection false skips ClearMouseSelect when the pane first shows.
        /// The base width is 300, so a factor of 1.25 gives 375.
        /// </summary>
        public void ShowVideoPreview(bool backLink, bool clearSelection = true)
        {
            HideAllPanesExcept(PaneType.VIDEO_PREVIEW, false);
            GetVideoPreview().SetAction(backLink ? "INSERT" : "DELETE");

            if (VideoPreviewPane.Visible == false)
            {
                if (clearSelection)
                {
                    Globals.ThisAddIn.ClearMouseSelect();
                }
                VideoPreviewPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                VideoPreviewPane.Width = (int)(300 * Utils.GetHeightScale_Real());
                VideoPreviewPane.Visible = true;
            }
        }
        /// <summary>
        /// The chooser page loads only on the change from hidden to visible, with stay passed to
        /// LoadPage. Showing an already visible chooser only hides the other panes.
        /// </summary>
        public void ShowVideoChooser(bool stay)
        {
            HideAllPanesExcept(PaneType.VIDEO_CHOOSER, false);
            if (VideoChooserPane.Visible == false)
            {
                Globals.ThisAddIn.ClearMouseSelect();
                VideoChooserPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                VideoChooserPane.Width = (int)(360 * Utils.GetHeightScale_Real());
                VideoChooserPane.Visible = true;
                // Uses the videoChooser field, which the VideoChooserPane reads above have already
                // created.
                videoChooser.LoadPage(stay);
            }
        }
        public void ShowQuestionsChooser(bool stay)
        {
            HideAllPanesExcept(PaneType.QUESTIONS_CHOOSER, false);
            if (QuestionsChooserPane.Visible == false)
            {
                // Use of the problem library is reported each time the chooser goes from hidden to
                // visible, before the page loads.
                Globals.ThisAddIn.ReportUse_ProblemLib(0);
                Globals.ThisAddIn.ClearMouseSelect();
                QuestionsChooserPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                QuestionsChooserPane.Width = (int)(360 * Utils.GetHeightScale_Real());
                QuestionsChooserPane.Visible = true;

                questionsChooser.LoadPage(stay);
            }
        }
        /// <summary>
        /// When the pane was hidden, InitDataWhenShown receives Pres, or the active presentation if
        /// Pres is null, with a null second argument. An already visible pane is not initialised
        /// again.
        /// </summary>
        public void ShowNewCreateProblemsCtrl(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            HideAllPanesExcept(PaneType.NEW_CREATE_PROBLEMS, false);
            ProblemsControl Control =  GetNewCreateProblemsCtrl();
            if (NewCreateProblemsPane.Visible == false)
            {
                Globals.ThisAddIn.ClearMouseSelect();
                NewCreateProblemsPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                NewCreateProblemsPane.Width = (int)(328 * Utils.GetHeightScale_Real());
                NewCreateProblemsPane.Visible = true;
                if(Pres == null)
                {
                    Pres = Globals.ThisAddIn.Application.ActivePresentation;
                }
                Control.InitDataWhenShown(Pres, null);
            }
        }
        /// <summary>
        /// Like ShowNewCreateProblemsCtrl, but on the replace pane, with the problem passed to
        /// InitDataWhenShown. A problem given while the pane is already visible is not applied.
        /// </summary>
        public void ShowReplaceProblemCtrl(Microsoft.Office.Interop.PowerPoint.Presentation Pres, Problem.RainProblem problem)
        {
            HideAllPanesExcept(PaneType.REPLACE_PROBLEM, false);
            ProblemsControl Control = GetReplaceProblemCtrl();
            if (ReplaceProblemPane.Visible == false)
            {
                Globals.ThisAddIn.ClearMouseSelect();
                ReplaceProblemPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                ReplaceProblemPane.Width = (int)(328 * Utils.GetHeightScale_Real());
                ReplaceProblemPane.Visible = true;

                if (Pres == null)
                {
                    Pres = Globals.ThisAddIn.Application.ActivePresentation;
                }
                Control.InitDataWhenShown(Pres, problem);
            }
        }
        /// <summary>
        /// Shows the preparation assistant pane at base width 368, wider than the 328 it is created
        /// with. reportUse reaches InitDataWhenShown only when the pane was hidden.
        /// </summary>
        public void ShowPrepAssistantCtrl(Microsoft.Office.Interop.PowerPoint.Presentation Pres, bool reportUse = false)
        {
            HideAllPanesExcept(PaneType.PREPARATION_ASSISTANT, false);
            PrepAssistantControl Control = GetPrepAssistantCtrl();
            if (PrepAssistantPane.Visible == false)
            {
                Globals.ThisAddIn.ClearMouseSelect();
                PrepAssistantPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                PrepAssistantPane.Width = (int)(368 * Utils.GetHeightScale_Real());
                PrepAssistantPane.Visible = true;
                if (Pres == null)
                {
                    Pres = Globals.ThisAddIn.Application.ActivePresentation;
                }
                Control.InitDataWhenShown(Pres, reportUse);
            }
        }


        /// <summary>
        /// Requests the preparation assistant window outside PowerPoint by queueing a
        /// prepassistantwnd op. The message carries the bounds of the screen holding the
        /// presentation's first window, the handle from GetActiveHwnd cast to int, reportUse, and
        /// the presentation's name and path when GetPresInfo succeeds. Pres must not be null,
        /// because its window is read outside the try block. No handle is recorded here;
        /// _prepAssistantHwnd changes only through SetPrepAssistantHwnd.
        /// </summary>
        public void ShowPrepAssistantHwnd(Microsoft.Office.Interop.PowerPoint.Presentation Pres, bool reportUse = false)
        {
            IntPtr hwnd = new System.IntPtr(Pres.Windows[1].HWND);
            // If the handle is zero or the screen lookup throws, the rectangle sent is whatever
            // the new MONITORINFO holds.
            WndUtils.MONITORINFO monitor = new WndUtils.MONITORINFO();
            try
            {
                if (hwnd != IntPtr.Zero)
                {
                    // Screen.FromHandle picks the monitor with the largest share of the window,
                    // and its full bounds, not the working area, are copied.
                    System.Windows.Forms.Screen win32Screen = System.Windows.Forms.Screen.FromHandle(hwnd);
                    if (win32Screen != null)
                    {
                        monitor.rcMonitor.Left = win32Screen.Bounds.Left;
                        monitor.rcMonitor.Top = win32Screen.Bounds.Top;
                        monitor.rcMonitor.Right = win32Screen.Bounds.Right;
                        monitor.rcMonitor.Bottom = win32Screen.Bounds.Bottom;
                    }
                }
            }
            catch
            {
            }
            ThisAddIn.PresentationInfo info = null;
            // On failure the out value is dropped, so the message goes out without name and path.
            if (Globals.ThisAddIn.GetPresInfo(out info, Pres) == false)
            {
                info = null;
            }
            // The hwnd sent is the add-in's active window handle, not the presentation window used
            // for the screen lookup.
            int m = (int)Globals.ThisAddIn.GetActiveHwnd();
            if (info == null)
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "prepassistantwnd",
                    left = monitor.rcMonitor.Left, top = monitor.rcMonitor.Top, right = monitor.rcMonitor.Right, bottom = monitor.rcMonitor.Bottom, hwnd = m,
                    reportUse }, false);
            }
            else
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "prepassistantwnd",
                    name = info.Name, path = info.Path, left = monitor.rcMonitor.Left, top = monitor.rcMonitor.Top, right = monitor.rcMonitor.Right, bottom = monitor.rcMonitor.Bottom, hwnd = m,
                    reportUse }, false);
            }
        }

        /// <summary>
        /// Uses the same screen and presentation lookup as ShowPrepAssistantHwnd, sent as the
        /// openinteraction op. The AI assistant handle is recorded only through SetAIAssistantHwnd.
        /// </summary>
        public void ShowAIAssistantHwnd(Microsoft.Office.Interop.PowerPoint.Presentation Pres, bool reportUse = false)
        {
            IntPtr hwnd = new System.IntPtr(Pres.Windows[1].HWND);
            WndUtils.MONITORINFO monitor = new WndUtils.MONITORINFO();
            try
            {
                if (hwnd != IntPtr.Zero)
                {
                    System.Windows.Forms.Screen win32Screen = System.Windows.Forms.Screen.FromHandle(hwnd);
                    if (win32Screen != null)
                    {
                        monitor.rcMonitor.Left = win32Screen.Bounds.Left;
                        monitor.rcMonitor.Top = win32Screen.Bounds.Top;
                        monitor.rcMonitor.Right = win32Screen.Bounds.Right;
                        monitor.rcMonitor.Bottom = win32Screen.Bounds.Bottom;
                    }
                }
            }
            catch
            {
            }
            ThisAddIn.PresentationInfo info = null;
            if (Globals.ThisAddIn.GetPresInfo(out info, Pres) == false)
            {
                info = null;
            }
            int m = (int)Globals.ThisAddIn.GetActiveHwnd();
            if (info == null)
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "openinteraction",
                    left = monitor.rcMonitor.Left, top = monitor.rcMonitor.Top, right = monitor.rcMonitor.Right, bottom = monitor.rcMonitor.Bottom, hwnd = m,
                    reportUse }, false);
            }
            else
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "openinteraction",
                    name = info.Name, path = info.Path, left = monitor.rcMonitor.Left, top = monitor.rcMonitor.Top, right = monitor.rcMonitor.Right, bottom = monitor.rcMonitor.Bottom, hwnd = m,
                    reportUse }, false);
            }
        }
        /// <summary>
        /// Same again for the AI resource window, sent with the openairesource op; its handle is
        /// recorded only through SetAIResourceHwnd.
        /// </summary>
        public void ShowAIResourceHwnd(Microsoft.Office.Interop.PowerPoint.Presentation Pres, bool reportUse = false)
        {
            IntPtr hwnd = new System.IntPtr(Pres.Windows[1].HWND);
            WndUtils.MONITORINFO monitor = new WndUtils.MONITORINFO();
            try
            {
                if (hwnd != IntPtr.Zero)
                {
                    System.Windows.Forms.Screen win32Screen = System.Windows.Forms.Screen.FromHandle(hwnd);
                    if (win32Screen != null)
                    {
                        monitor.rcMonitor.Left = win32Screen.Bounds.Left;
                        monitor.rcMonitor.Top = win32Screen.Bounds.Top;
                        monitor.rcMonitor.Right = win32Screen.Bounds.Right;
                        monitor.rcMonitor.Bottom = win32Screen.Bounds.Bottom;
                    }
                }
            }
            catch
            {
            }
            ThisAddIn.PresentationInfo info = null;
            if (Globals.ThisAddIn.GetPresInfo(out info, Pres) == false)
            {
                info = null;
            }
            int m = (int)Globals.ThisAddIn.GetActiveHwnd();
            if (info == null)
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "openairesource",
                    left = monitor.rcMonitor.Left, top = monitor.rcMonitor.Top, right = monitor.rcMonitor.Right, bottom = monitor.rcMonitor.Bottom, hwnd = m,
                    reportUse }, false);
            }
            else
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "openairesource",
                    name = info.Name, path = info.Path, left = monitor.rcMonitor.Left, top = monitor.rcMonitor.Top, right = monitor.rcMonitor.Right, bottom = monitor.rcMonitor.Bottom, hwnd = m,
                    reportUse }, false);
            }
        }
        /// <summary>
        /// Hides every registered pane except type; panes not yet created are untouched, and
        /// assistant windows are not affected. For the two problem panes, IsClosingStrick is set
        /// before Visible becomes false, which is what runs their closing routine.
        /// </summary>
        void HideAllPanesExcept(PaneType type, bool isStoppingStrict)
        {
            foreach (KeyValuePair<PaneType,CustomTaskPane> kvp in myPanes)
            {
                if (kvp.Key != type)
                {
                    if (kvp.Value.Visible == true)
                    {
                        if (kvp.Key == PaneType.NEW_CREATE_PROBLEMS || kvp.Key == PaneType.REPLACE_PROBLEM)
                        {
                            // The type check guards the cast, so any other control found in these
                            // panes is hidden without setting the flag.
                            if (kvp.Value.Control != null && kvp.Value.Control is ProblemsControl)
                                (kvp.Value.Control as ProblemsControl).IsClosingStrick = isStoppingStrict;
                        }
                        kvp.Value.Visible = false;

                    }
                }
            }
        }

        /// <summary>
        /// Sends the close op for each recorded assistant window other than type and zeroes its
        /// handle. A send that throws propagates and leaves that handle and any later ones
        /// unchanged.
        /// </summary>
        void HideAllHwndsExcept(HwndType type, bool isStoppingStrict)
        {
            if(type != HwndType.PREPARATION_ASSISTANT)
            {
                if (_prepAssistantHwnd != IntPtr.Zero)
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeprepassistantwnd", hwnd = (long)(IntPtr)_prepAssistantHwnd }, false);
                    _prepAssistantHwnd = IntPtr.Zero;
                }
            }
            if (type != HwndType.AI_ASSISTANT)
            {
                if (_aiAssistantHwnd != IntPtr.Zero)
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeaiinteractionwnd", hwnd = (long)(IntPtr)_aiAssistantHwnd }, false);
                    _aiAssistantHwnd = IntPtr.Zero;
                }
            }
            if (type != HwndType.AI_RESOURCE)
            {
                if (_aiResourceHwnd != IntPtr.Zero)
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeairesourcewnd", hwnd = (long)(IntPtr)_aiResourceHwnd }, false);
                    _aiResourceHwnd = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Hides every visible registered pane, with no exception, first setting IsClosingStrick on
        /// the problem panes.
        /// </summary>
        public void HideAllPanes(bool isStoppingStrict)
        {
            foreach (KeyValuePair<PaneType, CustomTaskPane> kvp in myPanes)
            {
                if (kvp.Value.Visible == true)
                {
                    if (kvp.Key == PaneType.NEW_CREATE_PROBLEMS || kvp.Key == PaneType.REPLACE_PROBLEM)
                    {
                        if (kvp.Value.Control != null && kvp.Value.Control is ProblemsControl)
                            (kvp.Value.Control as ProblemsControl).IsClosingStrick = isStoppingStrict;
                    }
                    kvp.Value.Visible = false;

                }
            }
        }

        /// <summary>
        /// Closes every recorded assistant window by op message and zeroes its handle. Unlike
        /// DestroyTaskPanes, a send that throws stops the remaining closes.
        /// </summary>
        public void HideAllHwnds(bool isStoppingStrict)
        {
            if (_prepAssistantHwnd != IntPtr.Zero)
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeprepassistantwnd", hwnd = (long)(IntPtr)_prepAssistantHwnd }, false);
                _prepAssistantHwnd = IntPtr.Zero;
            }
            if (_aiAssistantHwnd != IntPtr.Zero)
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeaiinteractionwnd", hwnd = (long)(IntPtr)_aiAssistantHwnd }, false);
                _aiAssistantHwnd = IntPtr.Zero;
            }
            if (_aiResourceHwnd != IntPtr.Zero)
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeairesourcewnd", hwnd = (long)(IntPtr)_aiResourceHwnd }, false);
                _aiResourceHwnd = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Hides one pane if it is registered and visible; unknown, null or already hidden panes
        /// are left alone. For problem panes, IsClosingStrick and ClosedByExe are both set before
        /// hiding, so the closing routine the hide triggers can read them.
        /// </summary>
        public void HidePane(PaneType type, bool isStoppingStrict, bool closedByExe)
        {
            if (myPanes.ContainsKey(type) == false)
                return;
            if(myPanes[type] == null)
                return;
            if (myPanes[type].Visible == true)
            {
                if (type == PaneType.NEW_CREATE_PROBLEMS || type == PaneType.REPLACE_PROBLEM)
                {
                    if (myPanes[type].Control != null && myPanes[type].Control is ProblemsControl)
                    {
                        (myPanes[type].Control as ProblemsControl).IsClosingStrick = isStoppingStrict;
                        (myPanes[type].Control as ProblemsControl).ClosedByExe = closedByExe;
                    }
                }
                myPanes[type].Visible = false;
            }
        }
        /// <summary>
        /// Clears the stored handle of the given assistant window if one is recorded. A close op is
        /// sent first only when closedByExe is false; when it is true, only the stored handle is
        /// reset.
        /// </summary>
        public void HideHwnd(HwndType type, bool isStoppingStrict, bool closedByExe)
        {
            if (type == HwndType.PREPARATION_ASSISTANT)
            {
                if (_prepAssistantHwnd != IntPtr.Zero)
                {
                    if (closedByExe == false)
                    {
                        Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeprepassistantwnd", hwnd = (long)(IntPtr)_prepAssistantHwnd }, false);
                    }
                    _prepAssistantHwnd = IntPtr.Zero;
                }
            }
            if (type == HwndType.AI_ASSISTANT)
            {
                if (_aiAssistantHwnd != IntPtr.Zero)
                {
                    if (closedByExe == false)
                    {
                        Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeaiinteractionwnd", hwnd = (long)(IntPtr)_aiAssistantHwnd }, false);
                    }
                    _aiAssistantHwnd = IntPtr.Zero;
                }
            }
            if (type == HwndType.AI_RESOURCE)
            {
                if (_aiResourceHwnd != IntPtr.Zero)
                {
                    if (closedByExe == false)
                    {
                        Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeairesourcewnd", hwnd = (long)(IntPtr)_aiResourceHwnd }, false);
                    }
                    _aiResourceHwnd = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Re-runs the full pane rebuild, the same as a culture change.
        /// </summary>
        void RefreshResources()
        {
            ApplyResources();
        }
    }
}
