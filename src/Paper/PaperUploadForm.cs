/*
 * Turns a PowerPoint presentation into a paper upload inside a small progress dialog. It checks
 * the slides, renders selected shapes to PNG files, uploads those files, posts the assembled paper
 * to the server and then shows the result. Three BackgroundWorkers form a pipeline that shares the
 * uploadQueue list, the exportIndex and uploadIndex cursors and the numeric uploadState:
 * paperWorker fills the queue, exportWorker renders queued items and uploadWorker sends them. Each
 * loop decides whether to wait, advance or stop by comparing uploadState with the ordered phase
 * constants. PowerPoint access runs on the UI thread through Invoke, and the ProgressChanged
 * handlers turn the phase codes into label text, button visibility and layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using Newtonsoft.Json;

using Rain.Conf;
using Rain.Data;
using Rain.PPTalk;
using Rain.Problem;
using Shape = Rain.PPTalk.Shape;
using RainData.Properties;
using System.Globalization;

namespace Rain.Paper
{
    /// <summary>
    /// The work starts on its own once the form is shown. TargetID and TargetName are read only
    /// when posting succeeds, where a positive TargetID makes MoveResult move the new paper.
    /// PaperID holds the server id afterwards.
    /// </summary>
    public class PaperUploadForm : RainForms.ShadowForm
    {
        /// <summary>
        /// Presentation being uploaded; reads of its slides and shapes in this class are made
        /// inside Invoke calls on the UI thread.
        /// </summary>
        private Presentation _Pres;
        /// <summary>
        /// Items awaiting PNG export and upload, appended by enQueue and consumed in order.
        /// exportIndex counts items already exported and uploadIndex counts items already uploaded,
        /// so uploadIndex never passes exportIndex, which never passes Count.
        /// </summary>
        private List<IUploadable> uploadQueue;
        /// <summary>
        /// Current phase, written by the UI thread and by all three workers. Loops compare it with
        /// &lt;= against the constants below, so the constants must stay in ascending order:
        /// exportWorker keeps looping while the value is at most EXPORTING (30), and uploadWorker
        /// while it is at most UPLOADING (40).
        /// </summary>
        private int uploadState;
        /// <summary>
        /// Phase codes, also passed to ReportProgress as the percentage so the ProgressChanged
        /// handlers can switch on them. Values of PUSHED (98) and above count as success after
        /// posting. ENDED (100) is also reused as the start timer's delay and period in
        /// milliseconds.
        /// </summary>
        private const int INITIAL = 0;
        private const int PREPARING = 10;
        private const int PARSING = 20;
        private const int EXPORTING = 30;
        private const int UPLOADING = 40;
        private const int POSTING = 60;
        private const int FAILED = 80;
        private const int UNAUTHORIZED = 90;
        private const int PUSHED = 98;
        private const int QR_CODING = 99;
        private const int ENDED = 100;

        /// <summary>
        /// Successful and failed uploads, compared by the give-up rule in uploadWorker_DoWork.
        /// </summary>
        private int uploadSucCount;
        private int uploadErrCount;

        /// <summary>
        /// Temporary folder for rendered PNGs. It is created when the form is shown and deleted by
        /// uploadWorker before the paper is posted.
        /// </summary>
        private string tdir;
        /// <summary>
        /// Paper model built on the UI thread by paperWorker. The Shape objects it holds receive
        /// their upload URLs from uploadWorker, and the whole object is posted as JSON.
        /// </summary>
        private PaperInfo paper;
        /// <summary>
        /// Items whose Export returned false; each one gets a null LocalPath, so uploadWorker
        /// passes it over.
        /// </summary>
        private int exportErrCount;
        private int exportIndex;
        private int uploadIndex;
        /// <summary>
        /// Created stopped. Shown arms it, and its first tick stops it again and starts
        /// paperWorker, so parsing begins shortly after the form appears.
        /// </summary>
        private System.Threading.Timer delayStart;
        /// <summary>
        /// Set by the Cancel button and by closing the form; both feed Stopping, which the worker
        /// loops and progress handlers check.
        /// </summary>
        private bool _cancellationPending;
        private bool _closeFormPending;
        private string _failedMsg;
        private bool _failedMsgIsLong;
        /// <summary>
        /// The setter clears _failedMsgIsLong, so code that wants the long layout must set that
        /// flag after assigning the message, never before.
        /// </summary>
        private string failedMsg { get { return _failedMsg; } set { _failedMsg = value; _failedMsgIsLong = false; } }
        /// <summary>
        /// Server id of the posted paper. It stays -1 until the /api/new_paper reply is OK, and
        /// MoveResult acts only when it is positive.
        /// </summary>
        public int PaperID = -1;
        /// <summary>
        /// Target directory id for the finished paper; zero or less skips the move. TargetName only
        /// appears in the success detail text.
        /// </summary>
        public int TargetID;
        public string TargetName;
        /// <summary>
        /// Extra success text describing the move outcome. It is prefixed to the PUSHED, QR_CODING
        /// and ENDED detail messages and is null when nothing extra applies.
        /// </summary>
        private string _preDetails;

        private System.ComponentModel.IContainer components = null;
        private System.ComponentModel.BackgroundWorker paperWorker;
        private System.ComponentModel.BackgroundWorker uploadWorker;
        private System.ComponentModel.BackgroundWorker exportWorker;
        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.Panel MessagePanel;
        private System.Windows.Forms.Label detailsMessage;
        private System.Windows.Forms.Label uploadMessage;
        private System.Windows.Forms.PictureBox logoPic;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button closeBtn;

        /// <summary>
        /// Stores the presentation and builds the controls; no work starts until Shown arms the
        /// timer.
        /// </summary>
        public PaperUploadForm(Presentation Pres)
        {
            _Pres = Pres;

            InitializeComponent();
            this.SkinMobile = true;

            // A due time and period of -1 create the timer disabled.
            delayStart = new System.Threading.Timer(new TimerCallback(DelayStart_Tick), null, -1, -1);
        }

        private void PaperUploadForm_Load(object sender, EventArgs e)
        {
            ApplyResources();

            // Follows later culture switches. FormClosed removes the handler again with a new
            // delegate, which matches because delegates compare equal by target and method.
            ResourcesManager.CultureChanged += new EventHandler(ResourcesManager_CultureChanged);
        }

        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }

        private void PaperUploadForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= new EventHandler(ResourcesManager_CultureChanged);
        }

        /// <summary>
        /// Re-applies localized layout and text for the current resource culture. Applying
        /// resources would overwrite runtime state, so the label texts, both buttons' visibility
        /// and any replaced logo image are saved first and restored afterwards. Any failure is
        /// swallowed, so a culture switch cannot break the dialog mid-upload.
        /// </summary>
        private void ApplyResources()
        {
            MethodInvoker mi = new MethodInvoker(() =>
            {
                try
                {
                    ComponentResourceManager resources = new ComponentResourceManager(typeof(PaperUploadForm));

                    CultureInfo culture = ResourcesManager.CurrentResourcesCulture;

                    this.MainPanel.SuspendLayout();
                    this.MessagePanel.SuspendLayout();
                    ((System.ComponentModel.ISupportInitialize)(this.logoPic)).BeginInit();
                    this.SuspendLayout();

                    resources.ApplyResources(this.MainPanel, "MainPanel", culture);
                    resources.ApplyResources(this.MessagePanel, "MessagePanel", culture);
                    // Texts are saved here and written back only after ResumeLayout, so the status
                    // shown before the switch survives it.
                    string backupText_uploadMessage = this.uploadMessage.Text;
                    resources.ApplyResources(this.uploadMessage, "uploadMessage", culture);
                    string backupText_detailsMessage = this.detailsMessage.Text;
                    resources.ApplyResources(this.detailsMessage, "detailsMessage", culture);
                    bool backupVisible_closeBtn = this.closeBtn.Visible;
                    resources.ApplyResources(this.closeBtn, "closeBtn", culture);
                    // Button visibility must survive, because FormClosing uses closeBtn.Visible to
                    // decide whether closing is allowed.
                    if (this.closeBtn.Visible != backupVisible_closeBtn)
                    {
                        this.closeBtn.Visible = backupVisible_closeBtn;
                    }
                    bool backupVisible_cancelBtn = this.cancelBtn.Visible;
                    resources.ApplyResources(this.cancelBtn, "cancelBtn", culture);
                    if (this.cancelBtn.Visible != backupVisible_cancelBtn)
                    {
                        this.cancelBtn.Visible = backupVisible_cancelBtn;
                    }
                    Image backupImage_logoPic = this.logoPic.Image;
                    resources.ApplyResources(this.logoPic, "logoPic", culture);
                    // Restored only when an image existed and differs from the resource one, which
                    // keeps a downloaded QR code on screen.
                    if (backupImage_logoPic != null && this.logoPic.Image != backupImage_logoPic)
                    {
                        this.logoPic.Image = backupImage_logoPic;
                    }
                    resources.ApplyResources(this, "$this", culture);

                    MainPanel.ResumeLayout(false);
                    MessagePanel.ResumeLayout(false);
                    ((System.ComponentModel.ISupportInitialize)(this.logoPic)).EndInit();
                    this.ResumeLayout(false);

                    this.uploadMessage.Text = backupText_uploadMessage;
                    this.detailsMessage.Text = backupText_detailsMessage;

                    // The long-details layout is used only while a failure message is shown; every
                    // other phase gets the normal layout.
                    ResetMessageLayout((this.uploadState == PaperUploadForm.FAILED) ? this._failedMsgIsLong : false);
                }
                catch
                {
                }
            });
            // Marshals to the UI thread when the culture change is raised elsewhere; on the UI
            // thread it simply runs the delegate.
            this.Invoke(mi);
        }

        /// <summary>
        /// Runs on a thread-pool thread. Stopping the timer before starting paperWorker makes the
        /// tick effectively one-shot; any exception, including one from starting a busy worker, is
        /// swallowed.
        /// </summary>
        private void DelayStart_Tick(object sender)
        {
            try
            {
                delayStart.Change(-1, -1);

                paperWorker.RunWorkerAsync();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Records where the item's PNG is to be written and which slide it belongs to, then
        /// appends it. It is called from the UI-thread parse, so the list grows while exportWorker
        /// is reading it.
        /// </summary>
        void enQueue( IUploadable shape, string localPath, int slideIndex )
        {
            shape.LocalPath = localPath;
            shape.SlideIndex = slideIndex;
            this.uploadQueue.Add(shape);
        }

        /// <summary>
        /// Validates the presentation and builds the paper. Nearly all of the work runs in one
        /// lambda invoked on the UI thread, because PowerPoint objects are read there; the worker
        /// thread only waits. A return inside the lambda ends only the lambda, which also ends this
        /// method. Some failures set FAILED and report it; others only set failedMsg and leave the
        /// state below EXPORTING, and paperWorker_RunWorkerCompleted shows those.
        /// </summary>
        private void paperWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            this.uploadState = PaperUploadForm.PREPARING;
            worker.ReportProgress(this.uploadState);

            paper = new PaperInfo();
            if (Stopping) return;

            //post info

            MethodInvoker mi = new MethodInvoker(() =>
            {
                // A presentation without a title is rejected. Only failedMsg is set while the
                // state stays PREPARING, so the completion handler reports it.
                paper.Title = Utils.GetPresentationTitle_Exact(this._Pres);
                if(string.IsNullOrWhiteSpace(paper.Title))
                {
                    this.failedMsg = Resources.String_UPLOAD_ERRORMSG_PAPER_NOTITLE;
                    return;
                }
                // A single slide can only be the cover, which is never added to the paper below,
                // so nothing would be uploaded.
                if (_Pres.Slides.Count == 1)
                {
                    this.failedMsg = Resources.String_UPLOAD_ERRORMSG_PAPER_NOSLIDE;
                    return;
                }

                paper.Width = _Pres.PageSetup.SlideWidth;
                paper.Height = _Pres.PageSetup.SlideHeight;

                // Becomes true once any visible non-cover slide parses into a problem; if none
                // does, the paper is rejected after the scan.
                bool hasProblemSlide = false;

                // ex receives the first access error from the courseware checks and ends the scan.
                // The two dictionaries collect results across all slides.
                Exception ex = null;
                Dictionary<string, string> modifiedPPTServiceNames = new Dictionary<string, string>();
                Dictionary<string, RainCourseInfo> deniedCoursewares = new Dictionary<string, RainCourseInfo>();
                for (int page = 1; page <= _Pres.Slides.Count; page++)
                {
                    // Checked for each slide. Setting e.Cancel inside the lambda still marks the
                    // worker's result as cancelled.
                    if (worker.CancellationPending || Stopping) { e.Cancel = true; return; }

                    try
                    {
                        var s = _Pres.Slides[page];
                        // Hidden slides are left out of both the paper and the courseware checks.
                        if (s.SlideShowTransition.Hidden == MsoTriState.msoTrue)
                        {
                            continue;
                        }

                        //检测RainCoursewareInfo
                        RainCoursewareHelper.CheckSlide(s, ref modifiedPPTServiceNames, ref deniedCoursewares, out ex);
                        // An access error stops the whole slide scan; it is reported after the
                        // loop.
                        if (ex != null) break;

                        // Slide 1 is treated as the cover: only its title shape is checked and the
                        // slide is never added to paper.Slides. A break inside this block leaves
                        // the slide loop, not just the try.
                        if (s.SlideIndex == 1)
                        {

                            try
                            {
                                //封面上的标题也检查一下
                                if (s.Shapes.HasTitle == MsoTriState.msoTrue)
                                {
                                    RainCoursewareHelper.CheckShape(s.Shapes.Title, ref modifiedPPTServiceNames, ref deniedCoursewares, out ex);
                                    if (ex != null) break;
                                }
                            }
                            catch
                            {

                            }
                            continue;
                        }

                        // Every remaining visible slide becomes a PaperSlide, even when it holds
                        // no problem.
                        var ps = new PaperSlide(s);
                        paper.Slides.Add(ps);

                        try
                        {
                            List<string> warningMsgs = null;
                            // warningMsgs stays null unless the parser fills it.
                            ps.problem = Globals.ThisAddIn.ParseProblemSlide(s, true, ref warningMsgs);

                            //问题页有批注时，需要将批注图层转换成SVG数据
                            if (ps.problem != null && ps.problem.HasRemark)
                            {
                                ps.problem.SetRemarkRich();
                            }

                            // A warning counts only when its first entry is non-empty after
                            // trimming line breaks, and it then fails the whole upload. The
                            // message is the first entry joined to the second, plus a new line and
                            // the third entry when there is one, which also selects the long
                            // layout. With entries "A", "B", "C" the message is "AB", a new line,
                            // then "C". With only one entry, a standard ending is appended
                            // instead.
                            if (warningMsgs != null && warningMsgs.Count > 0 && !string.IsNullOrEmpty(warningMsgs[0]))
                            {
                                string msg = warningMsgs[0];
                                msg = msg.Trim('\r', '\n');
                                if (!string.IsNullOrEmpty(msg))
                                {
                                    bool hasLongMsg = false;
                                    this.uploadState = PaperUploadForm.FAILED;
                                    if (warningMsgs.Count >= 2 && !string.IsNullOrEmpty(warningMsgs[1]))
                                    {
                                        this.failedMsg = msg + warningMsgs[1];
                                        if (warningMsgs.Count >= 3 && !string.IsNullOrEmpty(warningMsgs[2]))
                                        {
                                            this.failedMsg = this.failedMsg + Environment.NewLine + warningMsgs[2];
                                            hasLongMsg = true;
                                            // Must come after the failedMsg assignment above,
                                            // because that setter clears this flag.
                                            this._failedMsgIsLong = true;
                                        }
                                    }
                                    else
                                    {
                                        this.failedMsg = msg + Resources.String_RAINPROBLEM_WARNINGMSG_ENDPART;
                                    }
                                    // Reported from the UI thread, so the handler runs afterwards
                                    // from the message queue. It then cancels paperWorker and
                                    // switches the buttons.
                                    worker.ReportProgress(uploadState);

                                    // For a three-part warning the choice answer is rewritten
                                    // before stopping. The return that follows applies in every
                                    // warning case, so no later slide is scanned.
                                    if (hasLongMsg)
                                    {
                                        //修改答案
                                        if (ps.problem is MultipleChoiceSA)
                                        {
                                            (ps.problem as MultipleChoiceSA).ModifyAnswer(ps.problem.Answer);
                                        }

                                        if (ps.problem is MultipleChoiceMA)
                                        {
                                            (ps.problem as MultipleChoiceMA).ModifyAnswer(ps.problem.Answer);
                                        }
                                    }

                                    return;
                                }
                            }
                        }
                        catch (ProblemException pe)
                        {
                            // Status 104 drops the slide from the add-in's problem table, and the
                            // scan goes on with the slide kept in the paper. Any other status
                            // stops the scan with the exception's message and leaves the state
                            // below EXPORTING for the completion handler.
                            if (pe.Status == 104)
                            {
                                //移除不适用问题页库
                                Globals.ThisAddIn.ProblemTable.Remove(s);
                            }
                            else
                            {
                                this.failedMsg = pe.Message;
                                return;
                            }
                        }

                        if (ps.problem != null)
                        {
                            hasProblemSlide = true;
                        }

                        // Every shape on the slide is checked for courseware access. Errors from a
                        // single shape are swallowed, but a reported access error leaves this loop
                        // and then the slide loop.
                        for (int i = 1, n = s.Shapes.Count; i <= n; ++i)
                        {
                            try
                            {
                                RainCoursewareHelper.CheckShape(s.Shapes[i], ref modifiedPPTServiceNames, ref deniedCoursewares, out ex);
                                if (ex != null) break;
                            }
                            catch
                            {

                            }
                        }
                        if (ex != null) break;
                    }
                    catch
                    {

                    }

                }
                // After the scan, failures are handled in a fixed order: first an access error,
                // then denied coursewares, then the absence of any problem slide.
                if (ex != null)
                {
                    this.uploadState = PaperUploadForm.FAILED;
                    this.failedMsg = string.Format(RainData.Properties.Resources.String_RAINCOURSEWARE_ERRORFORMAT_ACCESSDENIED, ex.Message);
                    worker.ReportProgress(this.uploadState);
                    return;
                }
                // Denied coursewares close the dialog instead of showing a message. closeBtn is
                // made visible before Close because PaperUploadForm_FormClosing refuses to close
                // while it is hidden. The collected list is handed to the add-in as
                // DeniedRainCoursewares.
                if (deniedCoursewares.Count > 0)
                {
                    this.uploadState = PaperUploadForm.FAILED;
                    worker.ReportProgress(this.uploadState);
                    this.closeBtn.Visible = true;
                    this.cancelBtn.Visible = false;

                    List<RainCourseInfo> deniedList = new List<RainCourseInfo>();
                    foreach (var item in deniedCoursewares)
                    {
                        deniedList.Add(item.Value);
                    }
                    Globals.ThisAddIn.DeniedRainCoursewares = deniedList;

                    this.Close();
                    return;
                }
                // Set without FAILED, so it surfaces through paperWorker_RunWorkerCompleted.
                if (!hasProblemSlide)
                {
                    this.failedMsg = Resources.String_UPLOAD_ERRORMSG_PAPER_NOSLIDE;
                    return;
                }

                ThisAddIn.CheckDesignsName(_Pres);

                //parse
                this.uploadState = PaperUploadForm.PARSING;
                // PARSING makes paperWorker_ProgressChanged start exportWorker, which polls
                // uploadQueue while the loop below fills it.
                worker.ReportProgress(this.uploadState);

                // A second pass over the paper slides collects their shapes. Each shape is either
                // skipped, kept with a media or control URL taken from its tags (so nothing is
                // rendered), or queued for a PNG export whose URL is filled in later by
                // uploadWorker.
                for (int i = 0; i < paper.Slides.Count; ++i)
                {
                    if (worker.CancellationPending || Stopping) { e.Cancel = true; return; }

                    try
                    {
                        var ps = paper.Slides[i];
                        var s = ps.GetPPTSlide();
                        if (s.SlideShowTransition.Hidden == MsoTriState.msoTrue)
                        {
                            continue;
                        }
                        // Repeats the remark conversion from the first pass for slides whose
                        // problem has remarks.
                        if (ps.problem != null && ps.problem.HasRemark)
                        {
                            ps.problem.SetRemarkRich();
                        }
                        for (int j = 1, n = s.Shapes.Count; j <= n; ++j)
                        {
                            try
                            {
                                var sh = s.Shapes[j];

                                //由问题转储生成
                                if (sh.Visible == MsoTriState.msoFalse)
                                {
                                    // Hidden shapes are normally skipped. One is kept only when a
                                    // user is logged in with an active lesson and presentation and
                                    // the AI helper reports a positive interaction type for it. An
                                    // error while asking leaves no at zero, which skips the shape.
                                    int no = 0;
                                    try
                                    {
                                        if (Globals.ThisAddIn.IsLogin && Globals.ThisAddIn.ActiveLesson!=null && Globals.ThisAddIn.ActivePres != null)
                                        {
                                            no = (int)Rain.AIAssistant.AIAssistantUtils.GetInteractionType(sh);
                                        }
                                    }
                                    catch { }
                                    if (no <= 0) { continue; }
                                }

                                // Shapes carrying problem, remark-title or tip tags are helper
                                // shapes and are not exported with the page.
                                if (PPTTagUtils.GetShapeTag(sh, PPTTagUtils.PROBLEM_TYPE_TAG) != null ||
                                    PPTTagUtils.GetShapeTag(sh, PPTTagUtils.PROBLEM_REMARK_TITLE) != null ||
                                    PPTTagUtils.GetShapeTag(sh, "RAINCOURSEWARETIP") != null ||
                                    PPTTagUtils.GetShapeTag(sh, "PRODUCTVERSIONTIP") != null ||
                                    PPTTagUtils.GetShapeTag(sh, "PRODUCTVERSIONTIP3") != null)
                                {
                                    continue;
                                }

                                if (PPTTagUtils.GetShapeTag(sh, PPTTagUtils.PROBLEM_TAG) == "ProblemRemarkBoard")
                                {
                                    continue;
                                }
                                // A shape with zero height or width is dropped only when it also
                                // has no text, no visible fill and no visible line. A flat line
                                // with a visible stroke is therefore kept.
                                if (sh.Height == 0 || sh.Width == 0)
                                {
                                    if (sh.TextFrame.HasText == MsoTriState.msoFalse && sh.Fill.Visible == MsoTriState.msoFalse && sh.Line.Visible == MsoTriState.msoFalse) continue;
                                }

                                Shape a = null;

                                // A remark shape is rendered and uploaded but not added to
                                // ps.shapes; its record comes from the problem rather than from a
                                // new Shape.
                                if (ps.problem != null && ps.problem.HasRemark)
                                {
                                    if (ps.problem.ContainRemarkShape(sh.Id.ToString()))
                                    {
                                        a = (ps.problem.GetRemarkShape(sh.Id.ToString()) as Shape);
                                        // The file name joins the slide index, the shape id and a
                                        // timestamp to the second: slide 3, shape 12 gives
                                        // tdir\slide_3_12_<timestamp>.png.
                                        enQueue(a, string.Format("{0}\\slide_{1}_{2}_{3:yyyyMMddHHmmss}.png", tdir, s.SlideIndex, a.PPTShape.Id, DateTime.Now), s.SlideIndex);
                                        continue;
                                    }

                                }

                                if (!Globals.ThisAddIn.ShapeInPage(_Pres, sh))
                                {
                                    continue;
                                }
                                // The shape goes into the slide before its URL is known. The queue
                                // holds the same object, so the URL that uploadWorker sets later
                                // is what the posted paper carries.
                                a = new Shape(sh, null, false);

                                ps.shapes.Add(a);

                                // A media tag URL takes precedence over a control tag URL, and
                                // only a shape with neither is rendered. Media shapes get the
                                // Media type only for the MOOC, XTAudio and AIResVideo kinds;
                                // others keep their existing ShapeType.
                                var url = PPTTagUtils.GetRainShapeURL_Media(sh);
                                if (url == null)
                                {
                                    var url2 = PPTTagUtils.GetRainShapeURL_Control(sh);
                                    if (url2 == null)
                                    {
                                        enQueue(a, string.Format("{0}\\slide_{1}_{2}_{3:yyyyMMddHHmmss}.png", tdir, s.SlideIndex, sh.Id, DateTime.Now), s.SlideIndex);
                                    }
                                    else
                                    {
                                        a.URL = url2;
                                        a.ShapeType = (int)ShapeType.Control;
                                    }
                                }
                                else
                                {
                                    a.URL = url;
                                    if (a.IsMOOC || a.IsXTAudio || a.IsAIResVideo)
                                    {
                                        a.ShapeType = (int)ShapeType.Media;
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }

                    }
                    catch (Exception)
                    {

                    }
                }

                // EXPORTING tells exportWorker that the queue is complete, so once every item is
                // exported it moves on instead of waiting.
                this.uploadState = PaperUploadForm.EXPORTING;
                worker.ReportProgress(this.uploadState);
            });
            // Blocks the worker thread until the whole UI-thread parse has finished.
            this.Invoke(mi);
        }

        /// <summary>
        /// For choice and polling problems, splits each slide's shapes into option contents and
        /// problem-body shapes using ScoreManager. Shapes scored as an option go into that bullet's
        /// Contents and are tagged ProblemItem. Other scored shapes are tagged ProblemBody and
        /// gathered into problemBodys. Both kinds are removed from the slide's shapes, while
        /// unscored shapes stay. An exception ends the whole pass silently, leaving later slides as
        /// they were.
        /// </summary>
        private void ExtractPaper(PaperInfo paper)
        {
            try
            {
                foreach (var item in paper.Slides)
                {
                    List<Bullet> bullets = null;
                    //多选题：收集选项
                    if (item.problem != null)
                    {
                        // ShortAnswer and unlisted types leave bullets null, so their shapes are
                        // not split.
                        switch (item.problem.TypeTag)
                        {
                            case "ShortAnswer":
                                {
                                    //简答题手绘得分请按标注本身是不是属于答案得分，故场景识别仅针对选择题，故不收集选项
                                    break;
                                }
                            case "MultipleChoice": //单选
                            case "MultipleChoiceMA": //多选       
                            case "Polling": //投票   
                                {
                                    //收集选项
                                    var choice = item.problem as MultipleChoice;
                                    bullets = new List<Bullet>();
                                    // Only the list is new. The Bullet objects belong to the
                                    // problem, so clearing Contents below changes them too.
                                    if (choice.Bullets != null && choice.Bullets.Count > 0)
                                    {
                                        foreach (var bullet in choice.Bullets)
                                        {
                                            bullets.Add(bullet as Bullet);
                                        }
                                    }
                                    break;
                                }
                            default:
                                break;
                        }
                    }

                    //获取得分区域和使用了此得分区域的选项
                    var sm = (ScoreManager)null;
                    if (bullets != null)
                    {
                        // Scoring uses the bullets' current contents; Contents is then cleared and
                        // rebuilt solely from the score results below.
                        sm = new ScoreManager(item.shapes, bullets);
                        sm.Score();
                        foreach (var bullet in bullets)
                        {
                            //清除选项内容
                            bullet.Contents = null;
                        }
                    }

                    //列出题干内容
                    var bodys = new List<Shape>();
                    //列出本页中被用到的图形
                    for (int j = item.shapes.Count - 1; j >= 0; --j)
                    {
                        // Walking backwards keeps indices valid while scored shapes are removed.
                        // Video copies appended by CreateVideoShape land beyond the current index,
                        // so they are not visited again.
                        var sh = item.shapes[j];
                        //根据角色专门挂到对应属性中
                        if (sm != null)
                        {
                            var x = sm.GetScoreResult(sh);
                            if (x != null)
                            {
                                if (x.ScoreElement == ScoreElement.ProblemItem)
                                {
                                    // The first shape matched to a bullet creates its list.
                                    if (x.Bullet.Contents == null)
                                        x.Bullet.Contents = new List<Rain.PPTalk.Shape>();
                                    x.Bullet.Contents.Add(sh);
                                    sh.Tag = "ProblemItem";
                                    // For a video, a copy with geometry and URL stays on the slide
                                    // while the original moves to the bullet.
                                    CreateVideoShape(sh, item);
                                    item.shapes.Remove(sh);
                                }
                                else
                                {
                                    sh.Tag = "ProblemBody";
                                    bodys.Add(sh);
                                    CreateVideoShape(sh, item);
                                    item.shapes.Remove(sh);
                                }
                            }
                        }
                    }
                    //将收集到的<题干图形>挂到属性中
                    if (bodys != null && bodys.Count > 0)
                    {
                        // Left unchanged when no body shape was found.
                        item.problemBodys = bodys;
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Leaves a lightweight copy of a video shape on the slide. Only the id, position, size,
        /// rotation, z-order and URL are copied into a new Shape, so the video keeps its place even
        /// after the original moves into an option or the problem body. Non-video shapes are
        /// ignored.
        /// </summary>
        private void CreateVideoShape(Shape shape, PaperSlide slide)
        {
            if (!shape.IsVideo)
                return;

            Shape s = new Shape
            {
                ID = shape.ID,
            };

            s.Width = shape.Width;
            s.Height = shape.Height;
            s.Left = shape.Left;
            s.Top = shape.Top;
            s.Rotation = shape.Rotation;
            s.ZOrderPosition = shape.ZOrderPosition;
            s.URL = shape.URL;

            slide.shapes.Add(s);
        }

        /// <summary>
        /// Decides how one shape is delivered. A media URL marks it as a video, typed Media only
        /// for the MOOC, XTAudio and AIResVideo kinds, and a control URL marks it as a control;
        /// both return without rendering. Otherwise its non-blank text is turned into paragraphs
        /// along with a font size, and the result decides below whether a PNG is also queued.
        /// </summary>
        private void ExtractPaperItem(Shape shape, PaperSlide slide)
        {
            try
            {
                var url = PPTTagUtils.GetRainShapeURL_Media(shape.PPTShape);
                if (url != null)
                {
                    shape.URL = url;
                    shape.IsVideo = true;
                    if (shape.IsMOOC || shape.IsXTAudio || shape.IsAIResVideo)
                    {
                        shape.ShapeType = (int)ShapeType.Media;
                    }
                    return;
                }

                var url2 = PPTTagUtils.GetRainShapeURL_Control(shape.PPTShape);
                if (url2 != null)
                {
                    shape.URL = url2;
                    shape.ShapeType = (int)ShapeType.Control;
                    return;
                }

                var l = new List<TextRange>();
                var s = shape.PPTShape;
                try
                {
                    if (s.HasTextFrame == MsoTriState.msoTrue)
                    {
                        shape.Orientation = s.TextFrame.Orientation.ToString();

                        var txt = s.TextFrame.TextRange;

                        #region 剔除空文字
                        // Whitespace-only text produces no paragraphs, so the shape falls through
                        // to rendering.
                        if (!string.IsNullOrEmpty(txt.Text) && !string.IsNullOrEmpty(txt.Text.Trim()))
                        {
                            float fontsize = 0.0f;
                            var paragraphs = HtmlUtils.GetParagraph(txt, shape,ref fontsize);
                            shape.FontSize = fontsize;
                            if (paragraphs != null && paragraphs.Count > 0)
                            {
                                shape.Paragraphs = paragraphs;
                            }
                        }
                        #endregion
                    }
                }
                catch
                {
                    // A failed text read drops the paragraphs, which sends the shape to PNG
                    // export.
                    shape.Paragraphs = null;
                }
            }
            catch
            {
                shape.Paragraphs = null;
            }
            //文本为空，或不是文本框/占位符（带文字的矩形除外）时导出为图片
            if (shape.Paragraphs == null || shape.Paragraphs.Count == 0 || 
                (shape.PPTShape.Type != MsoShapeType.msoTextBox && shape.PPTShape.Type != MsoShapeType.msoPlaceholder))
            {
                // A plain rectangle with paragraphs is returned as text, while a rounded rectangle
                // with the same text is still rendered, because its AutoShapeType differs.
                if (shape.Paragraphs != null && shape.Paragraphs.Count > 0
                    && shape.PPTShape.Type == MsoShapeType.msoAutoShape
                    && shape.PPTShape.AutoShapeType == MsoAutoShapeType.msoShapeRectangle)
                {
                    return;
                }
                enQueue(shape,
                    string.Format("{0}\\slide_{1}_{2}_{3:yyyyMMddHHmmss}.png",
                    tdir,
                    slide.GetPPTSlide().SlideIndex,
                    shape.PPTShape.Id,
                    DateTime.Now),
                    slide.GetPPTSlide().SlideIndex
                    );
            }
        }

        /// <summary>
        /// Runs on the UI thread and maps paperWorker's phase codes to status text. PARSING also
        /// starts exportWorker, so exporting begins as soon as validation passes. FAILED cancels
        /// paperWorker and swaps Cancel for Close. Nothing is shown once cancellation or closing is
        /// pending.
        /// </summary>
        private void paperWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker.CancellationPending || Stopping) return;
            switch (e.ProgressPercentage)
            {
                case PaperUploadForm.PREPARING:
                    {
                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_PREPARING;
                            if (!string.IsNullOrEmpty(this.detailsMessage.Text)) this.detailsMessage.Text = string.Empty;
                            ResetMessageLayout();
                        });
                        this.Invoke(mi);
                        break;
                    }
                case PaperUploadForm.PARSING:
                    {
                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_PARSING;
                            if (!string.IsNullOrEmpty(this.detailsMessage.Text)) this.detailsMessage.Text = string.Empty;
                            ResetMessageLayout();
                            // exportWorker is started only here.
                            exportWorker.RunWorkerAsync();
                        });
                        this.Invoke(mi);
                        break;
                    }
                case PaperUploadForm.EXPORTING:
                    {
                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_EXPORTING;
                            if (!string.IsNullOrEmpty(this.detailsMessage.Text)) this.detailsMessage.Text = string.Empty;
                            ResetMessageLayout();
                        });
                        this.Invoke(mi);
                        break;
                    }
                case PaperUploadForm.FAILED:
                    {
                        // CancelAsync makes CancellationPending true, so the completion handler
                        // adds nothing.
                        worker.CancelAsync();

                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_PAPER_PARSE_FAILED;
                            this.detailsMessage.Text = string.IsNullOrWhiteSpace(this.failedMsg) ? string.Empty : this.failedMsg;
                            ResetMessageLayout(this._failedMsgIsLong);
                            this.closeBtn.Visible = true;
                            this.cancelBtn.Visible = false;
                        });
                        this.Invoke(mi);

                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Covers failures that set failedMsg without reporting FAILED, meaning any finish with the
        /// state still below EXPORTING, such as a missing title (PREPARING, 10). A reported FAILED
        /// is 80, which is not below EXPORTING, so it is never shown twice.
        /// </summary>
        private void paperWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((sender as BackgroundWorker).CancellationPending || Stopping) return;

            if (this.uploadState < PaperUploadForm.EXPORTING)
            {
                MethodInvoker mi = new MethodInvoker(() =>
                {
                    this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_FAILED;
                    this.detailsMessage.Text = string.IsNullOrWhiteSpace(this.failedMsg) ? string.Empty : this.failedMsg;
                    ResetMessageLayout(this._failedMsgIsLong);
                    this.closeBtn.Visible = true;
                    this.cancelBtn.Visible = false;
                });
                this.Invoke(mi);
            }
        }

        /// <summary>
        /// Resets the run state, then arms the start timer so the first tick comes after 100 ms
        /// (ENDED reused as milliseconds). The queue, the cursors and the temp folder must exist
        /// before paperWorker starts, and this order guarantees that.
        /// </summary>
        private void PaperUploadForm_Shown(object sender, EventArgs e)
        {
            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_INITIALIZING;
            this.detailsMessage.Text = string.Empty;
            ResetMessageLayout();

            this.uploadState = INITIAL;
            this.uploadQueue = new List<IUploadable>();
            this.exportIndex = this.uploadIndex = 0;
            this.tdir = Utils.GetTemporaryDirectory();
            this.cancelBtn.Visible = true;
            this.delayStart.Change(PaperUploadForm.ENDED, PaperUploadForm.ENDED);
        }

        /// <summary>
        /// Renders queued items one at a time on the UI thread while the state is at most
        /// EXPORTING. uploadWorker is started after the first export, or at once when the queue is
        /// empty on a pass. When every queued item is exported, the loop waits while parsing may
        /// still add items (state at most PARSING). Otherwise it sets UPLOADING, which ends this
        /// loop and lets uploadWorker go on to posting.
        /// </summary>
        private void exportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            while (uploadState <= PaperUploadForm.EXPORTING)
            {
                if (worker.CancellationPending || Stopping) { e.Cancel = true; return; }

                // An empty queue means nothing to render, so uploading starts immediately;
                // UPLOADING also ends this loop.
                if (this.uploadQueue.Count == 0)
                {
                    this.uploadState = PaperUploadForm.UPLOADING;
                    uploadWorker.RunWorkerAsync();
                }
                else if (exportIndex < this.uploadQueue.Count)
                {
                    IUploadable sh = this.uploadQueue[exportIndex];
                    if (this.Stopping) return;
                    this.Invoke(new MethodInvoker(() =>
                    {
                        // Export needs PowerPoint, so it is invoked on the UI thread. A failed
                        // export clears LocalPath, so uploadWorker skips the item while still
                        // counting it in uploadIndex.
                        if (!sh.Export(sh.LocalPath))
                        {
                            sh.LocalPath = null;
                            exportErrCount++;
                        }
                    }));
                    exportIndex++;

                    // uploadWorker starts after the first export, so uploads overlap with the
                    // remaining exports.
                    if (exportIndex == 1)
                    {
                        uploadWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    if (this.uploadState <= PaperUploadForm.PARSING)
                    {
                        Thread.Sleep(100);
                    }
                    else
                    {
                        this.uploadState = PaperUploadForm.UPLOADING;
                        // This report goes only to exportWorker_ProgressChanged, which shows
                        // nothing.
                        worker.ReportProgress(this.uploadState);
                    }
                }
            }

        }

        private void exportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // exportWorker's reports are not displayed; the method returns without using the
            // value.
            if (worker.CancellationPending || Stopping) return;
            int progress = e.ProgressPercentage;
        }

        private void exportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }
        
        /// <summary>
        /// Uploads exported PNGs in queue order while the state is at most UPLOADING, never going
        /// past exportIndex, and then posts the paper. Each pass first makes sure there is a valid
        /// "ppt_slide" upload config and a client built for it. When caught up, it waits while
        /// exports may still arrive; once the state is UPLOADING it deletes the temp folder, posts
        /// the paper, reads the reply and reports the final state.
        /// </summary>
        private void uploadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            Utils.UploadConfig cfg = null;
            Utils.UploadClient client = null;
            while (uploadState <= PaperUploadForm.UPLOADING)
            {
                if (worker.CancellationPending || Stopping) { e.Cancel = true; return; }

                try
                {
                    // The config is fetched again whenever it is missing or no longer valid; a
                    // fetch that throws fails the upload with the exception message.
                    if (cfg == null || !Utils.IsUploadConfigValid(cfg))
                    {
                        cfg = Utils.GetUploadConfig("ppt_slide", true);
                    }
                }
                catch (System.Exception ex)
                {
                    this.uploadState = PaperUploadForm.FAILED;
                    this.failedMsg = ex.Message;
                    worker.ReportProgress(this.uploadState);
                    break;
                }
                if (cfg != null)
                {
                    // The client is rebuilt whenever its token differs from the current config.
                    if (client == null || client.upToken != cfg)
                    {
                        client = Utils.UploadClient.MakeUploadClient(cfg);
                    }
                }
                if (client == null)
                {
                    this.uploadState = PaperUploadForm.FAILED;
                    this.failedMsg = "MakeUploadClient Failed!";
                    worker.ReportProgress(this.uploadState);
                    return;
                }
                // Uploads only what exportWorker has already finished; this check keeps
                // uploadIndex behind exportIndex.
                if (uploadIndex < exportIndex && uploadIndex < this.uploadQueue.Count)
                {
                    IUploadable sh = this.uploadQueue[uploadIndex];
                    // A null LocalPath marks a failed export. The item is passed over but still
                    // advances the cursor and the progress.
                    if (sh.LocalPath != null)
                    {
                        string url = null;
                        try
                        {
                            // An exception here fails the whole upload at once, unlike an empty
                            // result, which is retried below.
                            url = Utils.PutFileWithKey(client, sh.LocalPath, false, 1);
                        }
                        catch (System.Exception ex)
                        {
                            this.uploadState = PaperUploadForm.FAILED;
                            this.failedMsg = ex.Message;
                            worker.ReportProgress(this.uploadState);
                            return;
                        }
                        // The URL is stored on the same object the paper holds, so the posted JSON
                        // includes it.
                        if (!string.IsNullOrEmpty(url))
                        {
                            sh.URL = url;
                            this.uploadSucCount++;
                        }
                        else
                        {
                            // While any upload provider is still usable the item is retried after
                            // 5 s, because continue skips uploadIndex++; only when all providers
                            // are ignored does the error count apply.
                            Thread.Sleep(5000);
                            if (!Rain.Conf.Config.Upload_AreAllProvidersIgnored) continue;

                            this.uploadErrCount++;
                            // Gives up when errors reach 5 while still fewer than twice the
                            // successes, or in any case once they exceed 10. With 3 successes, the
                            // 5th error fails (5 < 6). With 2 successes it does not (5 < 4 is
                            // false), so the item is skipped and the run continues until the 11th
                            // error.
                            if (this.uploadErrCount >= 5 && this.uploadErrCount < this.uploadSucCount * 2 || this.uploadErrCount > 10)
                            {
                                this.uploadState = PaperUploadForm.FAILED;
                                this.failedMsg = Resources.String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_FAILED;
                                worker.ReportProgress(this.uploadState);
                                return;
                            }
                        }
                    }
                    // Reached after a success, a skipped item or a tolerated error. The slide
                    // index is passed as UserState for the progress text.
                    uploadIndex++;
                    worker.ReportProgress(uploadState, sh.SlideIndex);
                }
                else
                {
                    // Caught up with exports: waits while exportWorker may still add files, and
                    // posts once it has set UPLOADING.
                    if (this.uploadState <= PaperUploadForm.EXPORTING)
                    {
                        Thread.Sleep(100);
                    }
                    else
                    {
                        // Every file is now uploaded or given up on, so the local PNGs are no
                        // longer needed.
                        Utils.DeleteDirectory(tdir);
                        this.uploadState = PaperUploadForm.POSTING;
                        worker.ReportProgress(this.uploadState);

                        if (worker.CancellationPending || Stopping) { e.Cancel = true; return; }

                        CallRet postRet = null;
                        // The post is invoked on the UI thread. An exception leaves postRet null,
                        // which counts as failure.
                        this.Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                postRet = Utils.PostJSON_Proxy
                                    ("/api/new_paper",
                                    Globals.ThisAddIn.ActiveUser.Cookie,
                                    null,
                                    paper);
                            }
                            catch
                            {

                            }
                        }));

                        if (postRet == null || postRet.OK == false)
                        {
                            this.uploadState = PaperUploadForm.FAILED;
                        }
                        else
                        {
                            try
                            {
                                NewPresRet n = new NewPresRet();
                                // A reply body that cannot be parsed falls to the catch below and
                                // means FAILED.
                                JsonConvert.PopulateObject(postRet.Response, n);
                                if (n.OK)
                                {
                                    this.PaperID = n.paperID;

                                    // Pushed skips the QR code step. Otherwise a URL is needed to
                                    // download an image, and a missing URL is a failure.
                                    if (n.Pushed)
                                    {
                                        this.uploadState = PaperUploadForm.PUSHED;
                                    }
                                    else
                                    {
                                        if (n.URL != null)
                                        {
                                            this.uploadState = QR_CODING;
                                            worker.ReportProgress(uploadState);

                                            // The downloaded image is scaled to a square as large
                                            // as the logo box's shorter side and replaces the
                                            // logo. A drawing error keeps the old image, but the
                                            // state still becomes ENDED.
                                            using (var ms = new MemoryStream(Utils.DownloadData(n.URL)))
                                            {
                                                var image = Image.FromStream(ms);
                                                // This break leaves the upload loop, not only the
                                                // using block, so no final report is sent.
                                                if (worker.CancellationPending || Stopping) { e.Cancel = true; break; }

                                                this.Invoke(new MethodInvoker(() =>
                                                {
                                                    try
                                                    {
                                                        int minSide = this.logoPic.Width < this.logoPic.Height ? this.logoPic.Width : this.logoPic.Height;
                                                        this.logoPic.Image = ImageUtils.GenerateIconImage(image, minSide, minSide, false);
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }));
                                                this.uploadState = PaperUploadForm.ENDED;
                                            }
                                        }
                                        else
                                        {
                                            this.uploadState = PaperUploadForm.FAILED;
                                        }
                                    }
                                    // Success states are PUSHED and above (98 and up). The move
                                    // outcome becomes the detail prefix: no move when TargetID is
                                    // zero or less, otherwise moved or move failed.
                                    this._preDetails = null;
                                    if (this.uploadState >= PaperUploadForm.PUSHED)
                                    {
                                        if (this.TargetID <= 0)
                                        {
                                            this._preDetails = Resources.String_UPLOAD_PROGRESSDETAIL_TESTS_PRESUCCESS_NOMOVE;
                                        }
                                        else
                                        {
                                            if (this.MoveResult())
                                            {
                                                this._preDetails = string.Format(Resources.String_UPLOAD_PROGRESSDETAIL_TESTS_PRESUCCESS_MOVEDFORMAT, this.TargetName);
                                            }
                                            else
                                            {
                                                this._preDetails = Resources.String_UPLOAD_PROGRESSDETAIL_TESTS_PRESUCCESS_MOVEFAILED;
                                            }
                                        }

                                    }


                                }
                                else
                                {
                                    // A reply that parses but is not OK is logged and then shown
                                    // as unauthorized.
                                    try
                                    {
                                        Globals.ThisAddIn.log("New Paper Failed." + Environment.NewLine
                                            + postRet.Response);
                                    }
                                    catch
                                    {

                                    }
                                    this.uploadState = UNAUTHORIZED;
                                }
                            }
                            catch
                            {
                                this.uploadState = PaperUploadForm.FAILED;
                            }
                        }


                        // Every state reachable here is above UPLOADING, so this report is the
                        // loop's last pass.
                        worker.ReportProgress(this.uploadState);
                    }
                }
            }
        }

        /// <summary>
        /// 移动试卷
        /// </summary>
        /// <returns></returns>
        private bool MoveResult()
        {
            // Returns true only when both ids are positive, the HTTP call succeeds and the reply
            // body parses as an OK RainRet; a parse error gives false. It runs on uploadWorker's
            // thread, and an exception from the post itself is not caught here but turns the state
            // into FAILED in the caller.
            bool ret = false;

            if (this.TargetID > 0 && this.PaperID > 0)
            {
                // The same move request as the lesson upload's (PPTalk/UploadForm.cs), with type 2 for a paper.
                var call = new
                {
                    user_id = (long)(Globals.ThisAddIn.ActiveUser.UserIdInt),
                    auth = Globals.ThisAddIn.ActiveUser.Auth,
                    version = "5.7",
                    lang = ResourcesManager.CurrentUsedCultureName,
                    op = "move",
                    type = 2,
                    ids = new int[] { this.PaperID },
                    source_id = 0,
                    target_id = TargetID
                };

                var ret2 = Utils.PostJSON_Proxy(
                    "/api/cop/ppt_change_directory"
                    , Globals.ThisAddIn.ActiveUser.Cookie, null, call);

                if(ret2!=null&& ret2.OK)
                {
                    try
                    {
                        var ret3=JsonConvert.DeserializeObject<RainRet>(ret2.Response);
                        if(ret3.OK)
                        {
                            ret = true;
                        }
                    }
                    catch { }
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps uploadWorker's reports to text and buttons on the UI thread. Per-item reports carry
        /// whatever phase is current, so PREPARING through UPLOADING all show upload progress, with
        /// UserState holding the slide index. The final codes swap Cancel for Close.
        /// </summary>
        private void uploadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker.CancellationPending || Stopping) return;

            switch (e.ProgressPercentage)
            {
                case PaperUploadForm.POSTING:
                    {
                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_POSTING;
                            if (!string.IsNullOrEmpty(this.detailsMessage.Text)) this.detailsMessage.Text = string.Empty;
                            ResetMessageLayout();
                        });
                        this.Invoke(mi);
                        break;
                    }
                case PaperUploadForm.FAILED:
                    {
                        // Cancels uploadWorker so that later reports are ignored.
                        worker.CancelAsync();

                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_FAILED;
                            this.detailsMessage.Text = string.IsNullOrWhiteSpace(this.failedMsg) ? string.Empty : this.failedMsg;
                            ResetMessageLayout(this._failedMsgIsLong);
                            this.closeBtn.Visible = true;
                            this.cancelBtn.Visible = false;
                        });
                        this.Invoke(mi);

                        break;
                    }
                case PaperUploadForm.UNAUTHORIZED:
                    {
                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_UNAUTHORIZED;
                            this.detailsMessage.Text = Resources.String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_UNAUTHORIZED;
                            ResetMessageLayout();
                            this.closeBtn.Visible = true;
                            this.cancelBtn.Visible = false;
                        });
                        this.Invoke(mi);
                        break;
                    }
                case PaperUploadForm.PUSHED:
                    {
                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_PUSHED;
                            if (!string.IsNullOrEmpty(this._preDetails))
                            {
                                this.detailsMessage.Text = this._preDetails
                                    + Environment.NewLine
                                    + string.Format(Resources.String_UPLOAD_PROGRESSDETAIL_TESTS_UPLOAD_PUSHEDFORMAT, Conf.Config.PRODUCT_NAME);
                            }
                            else
                            {
                                this.detailsMessage.Text = string.Format(Resources.String_UPLOAD_PROGRESSDETAIL_TESTS_UPLOAD_PUSHEDFORMAT, Conf.Config.PRODUCT_NAME);
                            }
                            ResetMessageLayout();
                            this.closeBtn.Visible = true;
                            this.cancelBtn.Visible = false;
                            // PUSHED is a final result, so the state is moved on to ENDED here.
                            uploadState = PaperUploadForm.ENDED;
                        });
                        this.Invoke(mi);
                        break;
                    }
                case PaperUploadForm.QR_CODING:
                    {
                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_QRCODING;
                            if (!string.IsNullOrEmpty(this._preDetails))
                            {
                                this.detailsMessage.Text = this._preDetails
                                    + Environment.NewLine
                                    + Resources.String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_QRCODING;
                            }
                            else
                            {
                                this.detailsMessage.Text = Resources.String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_QRCODING;
                            }
                            // Showing the logo box makes ResetMessageLayout switch to the narrow,
                            // left-aligned layout beside the QR image.
                            logoPic.Visible = true;
                            ResetMessageLayout();
                            this.closeBtn.Visible = true;
                            this.cancelBtn.Visible = false;
                        });
                        this.Invoke(mi);
                        break;
                    }
                case PaperUploadForm.ENDED:
                    {
                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_ENDED;
                            if (!string.IsNullOrEmpty(this._preDetails))
                            {
                                this.detailsMessage.Text = this._preDetails
                                    + Environment.NewLine
                                    + string.Format(Resources.String_UPLOAD_PROGRESSDETAIL_TESTS_UPLOAD_ENDEDFORMAT, Conf.Config.PRODUCT_NAME);
                            }
                            else
                            {
                                this.detailsMessage.Text = string.Format(Resources.String_UPLOAD_PROGRESSDETAIL_TESTS_UPLOAD_ENDEDFORMAT, Conf.Config.PRODUCT_NAME);
                            }
                            ResetMessageLayout();
                            this.closeBtn.Visible = true;
                            this.cancelBtn.Visible = false;
                        });
                        this.Invoke(mi);
                        break;
                    }
                case PaperUploadForm.PREPARING:
                case PaperUploadForm.PARSING:
                case PaperUploadForm.EXPORTING:
                case PaperUploadForm.UPLOADING:
                    {
                        //slide progress
                        MethodInvoker mi = new MethodInvoker(() =>
                        {
                            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_UPLOADING;
                            // Shows the handled item's slide index against the presentation's
                            // total slide count, e.g. slide 4 of 12. The index belongs to the last
                            // handled item and is not a count of uploads.
                            this.detailsMessage.Text = string.Format(Resources.String_UPLOAD_PROGRESSDETAILFORMAT_GENERAL_UPLOADING,
                                e.UserState.ToString(),
                                _Pres.Slides.Count);
                            ResetMessageLayout();
                        });
                        this.Invoke(mi);
                        break;
                    }
                default:
                    break;
            }
        }

        private void uploadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Positions the two labels. With the logo box visible, the message panel is narrowed to
        /// end where the logo begins, the text is left-aligned from the top and the details sit 10
        /// px under the heading. Otherwise the panel is widened to the logo's right edge, the text
        /// is centred and the heading's bottom is placed just below the middle of MainPanel.
        /// </summary>
        private void ResetMessageLayout(bool longDetails = false)
        {
            if (logoPic.Visible == true)
            {
                if (MessagePanel.Right > logoPic.Left)
                {
                    MessagePanel.Width = logoPic.Left - MessagePanel.Left;
                }
                if (uploadMessage.TextAlign != ContentAlignment.TopLeft)
                {
                    uploadMessage.TextAlign = ContentAlignment.TopLeft;
                }
                if (detailsMessage.TextAlign != ContentAlignment.TopLeft)
                {
                    detailsMessage.TextAlign = ContentAlignment.TopLeft;
                }
                if (uploadMessage.Top > 0)
                {
                    uploadMessage.Top = 0;
                }
                if (detailsMessage.Top > uploadMessage.Bottom + 10)
                {
                    detailsMessage.Top = uploadMessage.Bottom + 10;
                    detailsMessage.Height = MessagePanel.Height - detailsMessage.Top - 1;
                }
            }
            else
            {
                if (MessagePanel.Right < logoPic.Right)
                {
                    MessagePanel.Width = logoPic.Right - MessagePanel.Left;
                }
                if (uploadMessage.TextAlign != ContentAlignment.TopCenter)
                {
                    uploadMessage.TextAlign = ContentAlignment.TopCenter;
                }
                if (detailsMessage.TextAlign != ContentAlignment.TopCenter)
                {
                    detailsMessage.TextAlign = ContentAlignment.TopCenter;
                }
                // targetY is MainPanel's midline in MessagePanel coordinates. With MainPanel 200
                // high, MessagePanel.Top 20 and a 30 px heading, targetY is 80 and the heading
                // moves to Top 51, bottom 81.
                int targetY = (MainPanel.Height / 2) - MessagePanel.Top;
                if (uploadMessage.Bottom < targetY)
                {
                    uploadMessage.Top = targetY + 1 - uploadMessage.Height;
                }
                // Long details lift the heading by its own height, so Top 51 becomes 21. The next
                // call first puts it back at 51, because its bottom is then above targetY, so
                // repeated calls do not keep moving it.
                if (longDetails)
                {
                    uploadMessage.Top -= uploadMessage.Height;
                }
                // The details label moves only when its gap below the heading leaves the 10 to 20
                // px range. It is then placed 10 px below and stretched to the panel's bottom
                // minus 1.
                if (detailsMessage.Top < uploadMessage.Bottom + 10
                    || detailsMessage.Top > uploadMessage.Bottom + 20)
                {
                    detailsMessage.Top = uploadMessage.Bottom + 10;
                    detailsMessage.Height = MessagePanel.Height - detailsMessage.Top - 1;
                }
            }
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            // Goes through PaperUploadForm_FormClosing, which allows it because this button is
            // visible.
            this.Close();
        }

        /// <summary>
        /// closeBtn visibility is the gate: while work runs only Cancel is shown and closing is
        /// refused. Once closing is allowed, _closeFormPending makes Stopping true, and every
        /// worker handler is detached so queued progress or completion events no longer reach the
        /// form. Detaching does not stop a DoWork body that is already running; it returns at its
        /// next Stopping check.
        /// </summary>
        private void PaperUploadForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.closeBtn.Visible)
            {
                e.Cancel = true;
                return;
            }

            this._closeFormPending = true;
            paperWorker.DoWork -= new DoWorkEventHandler(paperWorker_DoWork);
            paperWorker.ProgressChanged -= new ProgressChangedEventHandler(paperWorker_ProgressChanged);
            paperWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(paperWorker_RunWorkerCompleted);
            uploadWorker.DoWork -= new DoWorkEventHandler(uploadWorker_DoWork);
            uploadWorker.ProgressChanged -= new ProgressChangedEventHandler(uploadWorker_ProgressChanged);
            uploadWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(uploadWorker_RunWorkerCompleted);
            exportWorker.DoWork -= new DoWorkEventHandler(exportWorker_DoWork);
            exportWorker.ProgressChanged -= new ProgressChangedEventHandler(exportWorker_ProgressChanged);
            exportWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(exportWorker_RunWorkerCompleted);
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            // Sets the flag read by Stopping and asks all three workers to cancel; their loops end
            // at their next check. Close becomes visible so the form can be closed, and the
            // cancelled text stays because the progress handlers now return early.
            this._cancellationPending = true;
            this.closeBtn.Visible = true;
            paperWorker.CancelAsync();
            uploadWorker.CancelAsync();
            exportWorker.CancelAsync();

            this.uploadMessage.Text = Resources.String_UPLOAD_PROGRESSMSG_GENERAL_CANCELLED;
            this.detailsMessage.Text = string.Empty;
            ResetMessageLayout();
            this.cancelBtn.Visible = false;
        }

        /// <summary>
        /// True after Cancel or once closing has begun; workers and progress handlers stop acting
        /// on it.
        /// </summary>
        private bool Stopping
        {
            get
            {
                return this._cancellationPending || this._closeFormPending;
            }
        }

        private void PaperUploadForm_Paint(object sender, PaintEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and wires the worker, button and form events. ApplyResources
        /// repeats the resource part whenever the culture changes.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaperUploadForm));
            this.paperWorker = new System.ComponentModel.BackgroundWorker();
            this.uploadWorker = new System.ComponentModel.BackgroundWorker();
            this.exportWorker = new System.ComponentModel.BackgroundWorker();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.MessagePanel = new System.Windows.Forms.Panel();
            this.detailsMessage = new System.Windows.Forms.Label();
            this.uploadMessage = new System.Windows.Forms.Label();
            this.logoPic = new System.Windows.Forms.PictureBox();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.closeBtn = new System.Windows.Forms.Button();
            this.MainPanel.SuspendLayout();
            this.MessagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPic)).BeginInit();
            this.SuspendLayout();
            // 
            // paperWorker
            // 
            this.paperWorker.WorkerReportsProgress = true;
            this.paperWorker.WorkerSupportsCancellation = true;
            this.paperWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.paperWorker_DoWork);
            this.paperWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.paperWorker_ProgressChanged);
            this.paperWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.paperWorker_RunWorkerCompleted);
            // 
            // uploadWorker
            // 
            this.uploadWorker.WorkerReportsProgress = true;
            this.uploadWorker.WorkerSupportsCancellation = true;
            this.uploadWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.uploadWorker_DoWork);
            this.uploadWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.uploadWorker_ProgressChanged);
            this.uploadWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.uploadWorker_RunWorkerCompleted);
            // 
            // exportWorker
            // 
            this.exportWorker.WorkerReportsProgress = true;
            this.exportWorker.WorkerSupportsCancellation = true;
            this.exportWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.exportWorker_DoWork);
            this.exportWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.exportWorker_ProgressChanged);
            this.exportWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.exportWorker_RunWorkerCompleted);
            // 
            // MainPanel
            // 
            resources.ApplyResources(this.MainPanel, "MainPanel");
            this.MainPanel.BackColor = System.Drawing.Color.FromArgb(249, 249, 249);
            this.MainPanel.Controls.Add(this.MessagePanel);
            this.MainPanel.Controls.Add(this.logoPic);
            this.MainPanel.Name = "MainPanel";
            // 
            // MessagePanel
            // 
            resources.ApplyResources(this.MessagePanel, "MessagePanel");
            this.MessagePanel.Controls.Add(this.detailsMessage);
            this.MessagePanel.Controls.Add(this.uploadMessage);
            this.MessagePanel.Name = "MessagePanel";
            // 
            // detailsMessage
            // 
            resources.ApplyResources(this.detailsMessage, "detailsMessage");
            this.detailsMessage.BackColor = System.Drawing.Color.Transparent;
            this.detailsMessage.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.detailsMessage.Name = "detailsMessage";
            // 
            // uploadMessage
            // 
            resources.ApplyResources(this.uploadMessage, "uploadMessage");
            this.uploadMessage.BackColor = System.Drawing.Color.Transparent;
            this.uploadMessage.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.uploadMessage.Name = "uploadMessage";
            // 
            // logoPic
            // 
            resources.ApplyResources(this.logoPic, "logoPic");
            this.logoPic.BackColor = System.Drawing.Color.FromArgb(249, 249, 249);
            this.logoPic.Image = global::RainData.Properties.Resources.RainClassroom;
            this.logoPic.Name = "logoPic";
            this.logoPic.TabStop = false;
            // 
            // cancelBtn
            // 
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.BackColor = System.Drawing.Color.White;
            this.cancelBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.cancelBtn.ForeColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = false;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // closeBtn
            // 
            resources.ApplyResources(this.closeBtn, "closeBtn");
            this.closeBtn.BackColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.closeBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.closeBtn.ForeColor = System.Drawing.Color.White;
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.UseVisualStyleBackColor = false;
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // PaperUploadForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.MainPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PaperUploadForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PaperUploadForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PaperUploadForm_FormClosed);
            this.Load += new System.EventHandler(this.PaperUploadForm_Load);
            this.Shown += new System.EventHandler(this.PaperUploadForm_Shown);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PaperUploadForm_Paint);
            this.MainPanel.ResumeLayout(false);
            this.MessagePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.logoPic)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
