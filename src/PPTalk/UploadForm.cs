/*
 * Uploads a PowerPoint presentation from a progress dialog built on three BackgroundWorkers that
 * share the integer uploadState and the list uploadQueue. A one-shot timer, armed when the form is
 * shown, starts cardsWorker. cardsWorker walks the slides on the UI thread into a Cards model and
 * buffers image jobs by slide index. The threads started by HandleExtract then move those jobs
 * into uploadQueue in slide order. exportWorker writes each queued item to the temporary folder,
 * and uploadWorker follows behind it, sends each file, then posts the Cards model as JSON.
 * Stopping, which Cancel or an allowed close sets, is polled in every worker loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using System.IO;
using Rain;
using Microsoft.Office.Core;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using Newtonsoft.Json;
using Rain.Data;
using RainData;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.Office.Interop;
using System.Net;
using System.Text;
using RainUtils;

namespace Rain.PPTalk
{
    /// <summary>
    /// Holds all state of one upload run for the presentation given to the constructor. cardsWorker
    /// sets PREPARING, then EXPORTING or FAILED. The feeder thread in HandleExtract sets PARSING.
    /// exportWorker sets UPLOADING. uploadWorker sets POSTING and the final outcome. RerunBtn puts
    /// the state back to INITIAL and restarts cardsWorker on the same form and presentation.
    /// </summary>
    public class UploadForm : RainForms.ShadowForm
    {
        /// <summary>
        /// Presentation being uploaded. It is also the key under which the built Cards model is
        /// looked up in, and stored into, the add-in's CardsTable.
        /// </summary>
        private Presentation _Pres;
        /// <summary>
        /// Current phase of the run, read and written from the UI thread, the three worker threads
        /// and the helper threads of HandleExtract. Each ReportProgress call passes it as the
        /// progress percentage.
        /// </summary>
        private int uploadState = INITIAL;
        /// <summary>
        /// The values are ordered, so range tests select phases. For example, exportWorker loops
        /// while uploadState &lt;= EXPORTING (30), so setting UPLOADING (40) ends that loop. A test
        /// of &gt;= PUSHED (98) matches PUSHED, QR_CODING and ENDED. ENDED (100) also serves as the
        /// 100 ms polling interval in the Sleep calls and the timer.
        /// </summary>
        private const int INITIAL = 0, PREPARING = 10, PARSING = 20, EXPORTING = 30, UPLOADING = 40, POSTING = 60, FAILED = 80, UNAUTHORIZED = 90, PUSHED = 98, QR_CODING = 99, ENDED = 100;
        /// <summary>
        /// Tallies of upload results used only for the give-up test in uploadWorker_DoWork. Errors
        /// are counted only when Conf.Config.Upload_AreAllProvidersIgnored is set.
        /// </summary>
        int uploadSucCount = 0, uploadErrCount = 0;
        /// <summary>
        /// Items ready to export and upload, in slide order. enQueue appends to it only when called
        /// with upload=true, which happens from the feeder thread. exportWorker reads it at
        /// exportIndex and uploadWorker at uploadIndex. The list is created in UploadForm_Shown and
        /// cleared by RerunBtn.
        /// </summary>
        List<IUploadable> uploadQueue;
        /// <summary>
        /// Count of queued items already passed to DoExport. It grows by one per export, and its
        /// reaching 1 is what starts uploadWorker.
        /// </summary>
        int exportIndex;
        /// <summary>
        /// Next queue position to upload. uploadWorker only advances it while it is below
        /// exportIndex, so a file is never sent before its export has finished.
        /// </summary>
        int uploadIndex;
        /// <summary>
        /// Created disabled. UploadForm_Shown arms it and its first tick disarms it again, so it
        /// starts cardsWorker once per showing.
        /// </summary>
        private System.Threading.Timer delayStart;
        /// <summary>
        /// Incremented by DoExport when an item's Export returns false and showError is set.
        /// Background exports pass false and are not counted.
        /// </summary>
        int exportErrCount;
        /// <summary>
        /// Temporary folder for every exported image. A fresh one is made in UploadForm_Shown and
        /// in RerunBtn_Click, and uploadWorker deletes it after all uploads and before posting.
        /// </summary>
        string tdir;
        /// <summary>
        /// Set when exportWorker reports FAILED. uploadWorker_ProgressChanged then ignores every
        /// later report, so the export failure message is not overwritten.
        /// </summary>
        bool cancelAll = false;
        /// <summary>
        /// Set by the Cancel button; one of the two inputs of Stopping.
        /// </summary>
        private bool _cancellationPending = false;
        /// <summary>
        /// Set in FormClosing once closing is allowed; the other input of Stopping.
        /// </summary>
        private bool _closeFormPending = false;
        /// <summary>
        /// Written true in the feeder thread's finally block and read by exportWorker on another
        /// thread, hence volatile. exportWorker cannot move the run to UPLOADING until this is
        /// true.
        /// </summary>
        private volatile bool uploadListDone = false;
        /// <summary>
        /// Model built by cardsWorker and posted by uploadWorker. It is taken from CardsTable when
        /// the presentation already has one, and is otherwise created new and stored at the end of
        /// cardsWorker_DoWork.
        /// </summary>
        Cards cards;
        /// <summary>
        /// Assigning the message resets _failedMsgIsLong. Code that needs the tall failure layout
        /// must therefore set the flag after the assignment, as the problem-slide branch of
        /// cardsWorker_DoWork does.
        /// </summary>
        private string failedMsg { get { return _failedMsg; } set { _failedMsg = value; _failedMsgIsLong = false; } }
        private string _failedMsg;
        private bool _failedMsgIsLong;
        /// <summary>
        /// Shared Background objects, keyed by a PowerPoint background COM object or, under the WPP
        /// version, by a built name string. Slides that resolve to the same key share one
        /// Background and so one export and upload. Each entry's Index is its 1-based insertion
        /// order, and uploadWorker sweeps all entries before posting.
        /// </summary>
        Dictionary<object, Background> backgroundTable = new Dictionary<object, Background>();
        /// <summary>
        /// Scratch presentation created in the constructor when AppVersion &gt; 0, or null if
        /// creating it failed. FormClosing closes it without saving.
        /// </summary>
        Presentation clipBoardPres = null;
        /// <summary>
        /// The single slide of clipBoardPres, handed to every Shape constructor. It stays null when
        /// either creation step failed.
        /// </summary>
        Microsoft.Office.Interop.PowerPoint.Slide clipBoradSlide = null;
        /// <summary>
        /// 1-based indices of hidden slides, in ascending order, found by the first pass of
        /// cardsWorker_DoWork. They are counted into the feeder's loop bound, subtracted from the
        /// uploading progress number, and listed in the progress text.
        /// </summary>
        List<int> hiddenSlides;
        /// <summary>
        /// Id of the uploaded collection returned by the server, or -1 before that. MoveResult does
        /// nothing unless it is positive.
        /// </summary>
        public int CardsID = -1;
        /// <summary>
        /// Destination folder for the uploaded collection. A value of 0 or less skips the move, and
        /// TargetName is only used in the success text of a move.
        /// </summary>
        public int TargetID;
        public string TargetName;

        /// <summary>
        /// UserState records per parsed slide, filled by cardsWorker's second pass and drained by
        /// the doExtract thread in HandleExtract. doExtract clears the dictionary when it has
        /// queued every slide, and cardsWorker waits for the count to reach 0.
        /// </summary>
        private Dictionary<Slide, List<UserState>> _UserStateHash = new Dictionary<Slide, List<UserState>>();
        /// <summary>
        /// Jobs waiting for the feeder, keyed by slide index. Each visible slide's key holds its
        /// cover image plus any remark shapes. Key -1 collects master and layout shapes from
        /// analysePlaceholder. The feeder moves key -1 to uploadQueue first and then removes it.
        /// </summary>
        private Dictionary<int, List<Tuple<IUploadable, string>>> _UploadCoverHash =
            new Dictionary<int, List<Tuple<IUploadable, string>>>();

        /// <summary>
        /// Image jobs found by the thread-pool items in HandleExtract, keyed by slide index. Every
        /// visible slide gets a key even when its list is empty, so cardsWorker can tell parsing is
        /// done once the key count equals the number of slide keys in _UploadCoverHash.
        /// </summary>
        private Dictionary<int, List<Tuple<IUploadable, string>>> _UploadHash =
            new Dictionary<int, List<Tuple<IUploadable, string>>>();
        List<int> Animation_InOutList = new List<int>{(int)MsoAnimEffect.msoAnimEffectBlinds, (int)MsoAnimEffect.msoAnimEffectAppear, (int)MsoAnimEffect.msoAnimEffectBox, (int)MsoAnimEffect.msoAnimEffectDiamond, (int)MsoAnimEffect.msoAnimEffectSplit, (int)MsoAnimEffect.msoAnimEffectPeek, (int)MsoAnimEffect.msoAnimEffectRandomBars, (int)MsoAnimEffect.msoAnimEffectWedge, (int)MsoAnimEffect.msoAnimEffectFade, (int)MsoAnimEffect.msoAnimEffectFadedSwivel, (int)MsoAnimEffect.msoAnimEffectGrowAndTurn, (int)MsoAnimEffect.msoAnimEffectZoom,
            (int)MsoAnimEffect.msoAnimEffectRiseUp, (int)MsoAnimEffect.msoAnimEffectCenterRevolve, (int)MsoAnimEffect.msoAnimEffectBounce, (int)MsoAnimEffect.msoAnimEffectFloat, (int)MsoAnimEffect.msoAnimEffectSwivel, (int)MsoAnimEffect.msoAnimEffectSpiral, (int)MsoAnimEffect.msoAnimEffectPinwheel, (int)MsoAnimEffect.msoAnimEffectCredits, (int)MsoAnimEffect.msoAnimEffectWipe, (int)MsoAnimEffect.msoAnimEffectFly,
            (int)MsoAnimEffect.msoAnimEffectStrips, (int)MsoAnimEffect.msoAnimEffectWheel, (int)MsoAnimEffect.msoAnimEffectCheckerboard, (int)MsoAnimEffect.msoAnimEffectPlus, (int)MsoAnimEffect.msoAnimEffectDissolve, (int)MsoAnimEffect.msoAnimEffectCircle, (int)MsoAnimEffect.msoAnimEffectFadedZoom, (int)MsoAnimEffect.msoAnimEffectExpand,
            (int)MsoAnimEffect.msoAnimEffectSpinner, (int)MsoAnimEffect.msoAnimEffectAscend, (int)MsoAnimEffect.msoAnimEffectDescend, (int)MsoAnimEffect.msoAnimEffectBoomerang, (int)MsoAnimEffect.msoAnimEffectArcUp, (int)MsoAnimEffect.msoAnimEffectWhip, (int)MsoAnimEffect.msoAnimEffectFlip};
        /// <summary>
        /// MsoAnimEffect values that Animation_GetSlideShapeEffects maps to EffectCategory 1. The
        /// list is static and internal, so other code in the assembly can read the same list.
        /// </summary>
        internal static List<int> Animation_EmphasisList = new List<int>{(int)MsoAnimEffect.msoAnimEffectGrowShrink, (int)MsoAnimEffect.msoAnimEffectTransparency, (int)MsoAnimEffect.msoAnimEffectChangeLineColor, (int)MsoAnimEffect.msoAnimEffectLighten, (int)MsoAnimEffect.msoAnimEffectComplementaryColor2, (int)MsoAnimEffect.msoAnimEffectContrastingColor, (int)MsoAnimEffect.msoAnimEffectBrushOnColor, (int)MsoAnimEffect.msoAnimEffectDarken,
            (int)MsoAnimEffect.msoAnimEffectBrushOnUnderline, (int)MsoAnimEffect.msoAnimEffectFlicker, (int)MsoAnimEffect.msoAnimEffectTeeter, (int)MsoAnimEffect.msoAnimEffectWave, (int)MsoAnimEffect.msoAnimEffectChangeFillColor, (int)MsoAnimEffect.msoAnimEffectSpin, (int)MsoAnimEffect.msoAnimEffectChangeFontColor, (int)MsoAnimEffect.msoAnimEffectComplementaryColor,
            (int)MsoAnimEffect.msoAnimEffectDesaturate, (int)MsoAnimEffect.msoAnimEffectColorBlend, (int)MsoAnimEffect.msoAnimEffectBoldFlash, (int)MsoAnimEffect.msoAnimEffectFlashBulb, (int)MsoAnimEffect.msoAnimEffectGrowWithColor, (int)MsoAnimEffect.msoAnimEffectShimmer, (int)MsoAnimEffect.msoAnimEffectBoldReveal};
        /// <summary>
        /// Line describing the result of the folder move, set after a successful post. PUSHED,
        /// QR_CODING and ENDED put it above their own detail text.
        /// </summary>
        private string _preDetails;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Parses the presentation into cards. It is started by the delay timer or by RerunBtn, and
        /// its PARSING report is what starts exportWorker.
        /// </summary>
        private System.ComponentModel.BackgroundWorker cardsWorker;
        private System.Windows.Forms.PictureBox logoPic;
        /// <summary>
        /// Uploads exported files and finally posts the model. It is started by exportWorker after
        /// the first export, or at once when nothing was queued.
        /// </summary>
        private System.ComponentModel.BackgroundWorker uploadWorker;
        /// <summary>
        /// Exports queued items to image files. It is started only from cardsWorker_ProgressChanged
        /// on PARSING.
        /// </summary>
        private System.ComponentModel.BackgroundWorker exportWorker;
        private System.Windows.Forms.Label uploadMessage;
        private System.Windows.Forms.Label detailsMessage;
        private System.Windows.Forms.Button closeBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button RerunBtn;
        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.Panel MessagePanel;
        private System.Windows.Forms.Button closeBtn2;

        /// <summary>
        /// Builds the form for one presentation. When AppVersion &gt; 0 it adds a new presentation
        /// with a window, which becomes the active PowerPoint window. On PowerPoint 2010 and later
        /// that window is minimized. On older versions the user's presentation is activated again,
        /// and the new window is minimized only if that fails. Errors are logged and leave
        /// clipBoardPres or clipBoradSlide null.
        /// </summary>
        public UploadForm(Presentation Pres)
        {
            this._Pres = Pres;
            InitializeComponent();

            this.SkinMobile = true;
            cancelBtn.Visible = true;
            // A due time and period of -1 create the timer without starting it.
            delayStart = new System.Threading.Timer(DelayStart_Tick, null, -1, -1);
            if (Rain.Globals.ThisAddIn.AppVersion > 0)
            {
                try
                {
                    // msoTrue asks for a window on the new presentation, which is why the window
                    // juggling below follows.
                    clipBoardPres = Globals.ThisAddIn.Application.Presentations.Add(MsoTriState.msoTrue);
                }
                catch (Exception ex)
                {
                    clipBoardPres = null;
                    Globals.ThisAddIn.log("New create clipboard Presentation Failed. " + ex.ToString(), Definations.LogLevel.Error);
                    // Inner exceptions and COM error codes are logged separately, because
                    // ex.ToString() alone may not show the HRESULT.
                    if (ex.InnerException != null)
                        Globals.ThisAddIn.log("Inner Exception: " + ex.InnerException.ToString(), Definations.LogLevel.Error);
                    if (ex is System.Runtime.InteropServices.COMException)
                        Globals.ThisAddIn.log("Error Code " + (ex as System.Runtime.InteropServices.COMException).ErrorCode, Definations.LogLevel.Error);
                }
                if (clipBoardPres != null)
                {
                    try
                    {
                        // Adds slide 1 using the first custom layout of the new presentation's
                        // master.
                        clipBoradSlide = clipBoardPres.Slides.AddSlide(1, clipBoardPres.SlideMaster.CustomLayouts[1]);
                        if (Rain.Globals.ThisAddIn.AppVersion >= ThisAddIn.ApplicationVersion.PPT2010)
                        {
                            Globals.ThisAddIn.Application.ActiveWindow.WindowState = PpWindowState.ppWindowMinimized;
                        }
                        else
                        {
                            try
                            {
                                // Windows[1] of the user's presentation; a throw here falls back
                                // to minimizing whatever window is active.
                                _Pres.Windows[1].Activate();
                            }
                            catch
                            {
                                Globals.ThisAddIn.Application.ActiveWindow.WindowState = PpWindowState.ppWindowMinimized;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("New create clipboard Slide Failed. " + ex.ToString(), Definations.LogLevel.Error);
                        if (ex.InnerException != null)
                            Globals.ThisAddIn.log("Inner Exception: " + ex.InnerException.ToString(), Definations.LogLevel.Error);
                        if (ex is System.Runtime.InteropServices.COMException)
                            Globals.ThisAddIn.log("Error Code " + (ex as System.Runtime.InteropServices.COMException).ErrorCode, Definations.LogLevel.Error);
                    }
                }
            }
            // Created here rather than in UploadForm_Shown, so its contents are kept for the whole
            // life of the form.
            hiddenSlides = new List<int>();
        }

        /// <summary>
        /// Applies the resources for the current culture once loaded, then follows later culture
        /// switches. FormClosed removes the handler, so the static event does not keep calling into
        /// a closed form.
        /// </summary>
        private void UploadForm_Load(object sender, EventArgs e)
        {
            ApplyResources();
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;
        }

        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }

        private void UploadForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }

        /// <summary>
        /// Re-applies localized resources while keeping what the run has changed. The two label
        /// texts, the visibility of the four buttons and the logo, and the logo image (possibly a
        /// QR code) are saved before ApplyResources and put back afterwards. The layout is then
        /// rebuilt, long only when the run has failed with a long message. Invoke is used because
        /// CultureChanged may be raised off the UI thread, and any exception is swallowed.
        /// </summary>
        private void ApplyResources()
        {
            this.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadForm));
                    System.Globalization.CultureInfo cultureInfo = ResourcesManager.CurrentResourcesCulture;
                    ((System.ComponentModel.ISupportInitialize)(this.logoPic)).BeginInit();
                    this.MainPanel.SuspendLayout();
                    this.MessagePanel.SuspendLayout();
                    this.SuspendLayout();
                    resources.ApplyResources(this.MainPanel, "MainPanel", cultureInfo);
                    resources.ApplyResources(this.MessagePanel, "MessagePanel", cultureInfo);
                    // ApplyResources resets Text to the designer value, so the current text is
                    // saved first and restored after ResumeLayout.
                    string uploadText = uploadMessage.Text; resources.ApplyResources(this.uploadMessage, "uploadMessage", cultureInfo);
                    string detailsText = detailsMessage.Text; resources.ApplyResources(this.detailsMessage, "detailsMessage", cultureInfo);
                    bool visible = closeBtn.Visible;
                    resources.ApplyResources(this.closeBtn, "closeBtn", cultureInfo);
                    if (closeBtn.Visible != visible) closeBtn.Visible = visible;
                    visible = cancelBtn.Visible;
                    resources.ApplyResources(this.cancelBtn, "cancelBtn", cultureInfo);
                    if (cancelBtn.Visible != visible) cancelBtn.Visible = visible;
                    visible = RerunBtn.Visible;
                    resources.ApplyResources(this.RerunBtn, "RerunBtn", cultureInfo);
                    if (RerunBtn.Visible != visible) RerunBtn.Visible = visible;
                    visible = closeBtn2.Visible;
                    resources.ApplyResources(this.closeBtn2, "closeBtn2", cultureInfo);
                    if (closeBtn2.Visible != visible) closeBtn2.Visible = visible;
                    var logoImage = logoPic.Image; visible = logoPic.Visible;
                    resources.ApplyResources(this.logoPic, "logoPic", cultureInfo);
                    // Only a non-null image is restored, so a QR code shown in logoPic survives a
                    // language switch.
                    if (logoImage != null && logoPic.Image != logoImage) logoPic.Image = logoImage;
                    if (logoPic.Visible != visible) logoPic.Visible = visible;
                    resources.ApplyResources(this, "$this", cultureInfo);
                    ((System.ComponentModel.ISupportInitialize)(this.logoPic)).EndInit();
                    this.MainPanel.ResumeLayout(false); this.MessagePanel.ResumeLayout(false); this.ResumeLayout(false);
                    uploadMessage.Text = uploadText;
                    detailsMessage.Text = detailsText;
                    ResetMessageLayout(uploadState == FAILED && _failedMsgIsLong);
                }
                catch { }
            }));
        }

        /// <summary>
        /// Runs on a thread-pool thread. The timer is disarmed before starting the worker so the
        /// 100 ms period cannot fire a second start. RunWorkerAsync throws if cardsWorker is
        /// already busy, and that is swallowed here.
        /// </summary>
        private void DelayStart_Tick(object sender)
        {
            try
            {
                delayStart.Change(-1, -1);
                cardsWorker.RunWorkerAsync();
            }
            catch { }
        }

        /// <summary>
        /// Has two modes. With upload=false, the path is only buffered with the item under
        /// slideIndex in _UploadCoverHash. With upload=true, the path and index are written onto
        /// the item and it is appended to uploadQueue for export. For example, cardsWorker buffers
        /// slide 3's cover under key 3, and the feeder later calls enQueue(item, path, 3, true) to
        /// stamp and queue it.
        /// </summary>
        private void enQueue(IUploadable shape, string localPath, int slideIndex, bool upload = false)
        {
            if (upload)
            {
                shape.LocalPath = localPath;
                shape.SlideIndex = slideIndex;
                uploadQueue.Add(shape);
            }
            else
            {
                // A missing key is created on first use. Callers run on the UI thread, so there is
                // no lock here.
                if (!_UploadCoverHash.ContainsKey(slideIndex))
                    _UploadCoverHash[slideIndex] = new List<Tuple<IUploadable, string>> { };
                _UploadCoverHash[slideIndex].Add(new Tuple<IUploadable, string>(shape, localPath));
            }
        }

        /// <summary>
        /// Adds the pair to the per-slide list owned by a thread-pool item in HandleExtract. That
        /// list is later merged into _UploadHash, and the path reaches the item only when the
        /// feeder calls enQueue with upload=true.
        /// </summary>
        private void Upload(IUploadable shape, string localPath, int slideIndex, ref List<Tuple<IUploadable, string>> uploadList)
        {
            uploadList.Add(new Tuple<IUploadable, string>(shape, localPath));
        }

        /// <summary>
        /// Turns the shapes of a master or layout into Shape objects on the given card. Each one is
        /// buffered under key -1 with a file name built as {type}_{index}_{shape
        /// id}_{timestamp}.png in exdir. Placeholder shapes are left out. A group of at most 50
        /// items is expanded recursively only when type is neither "master" nor starts with
        /// "layout". The callers in cardsWorker pass those two kinds, so their groups become one
        /// image each.
        /// </summary>
        private void analysePlaceholder(Microsoft.Office.Interop.PowerPoint.Shape pptShape, Card card, int slideIndex, string exdir, string type, Microsoft.Office.Interop.PowerPoint.Slide pptSlide)
        {
            // If reading Type throws, shapeType stays 0. That value matches neither the group test
            // nor msoPlaceholder, so the shape is still exported.
            MsoShapeType shapeType = 0;
            try
            {
                shapeType = pptShape.Type;
            }
            catch { }
            if (shapeType == MsoShapeType.msoGroup && pptShape.GroupItems.Count <= 50 && !string.Equals(type, "master", StringComparison.OrdinalIgnoreCase) && !type.StartsWith("layout", StringComparison.OrdinalIgnoreCase))
            {
                foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in pptShape.GroupItems)
                {
                    analysePlaceholder(shape, card, slideIndex, exdir, type, pptSlide);
                }
            }
            else if (shapeType != MsoShapeType.msoPlaceholder)
            {
                Shape shape = new Shape(pptShape, clipBoradSlide, false);
                card.AddShape(shape);
                // Example: type "layout_2", index 3 and shape id 7 give a name starting with
                // "layout_2_3_7_", followed by the timestamp.
                enQueue(shape, string.Format("{0}\\{1}_{2}_{3}_{4:yyyyMMddHHmmss}.png", exdir, type, slideIndex, pptShape.Id, DateTime.Now), -1);
            }
        }

        /// <summary>
        /// Registers a new shared background for a key the caller has already looked up.
        /// Dictionary.Add throws on a duplicate key, so callers call TryGetValue first. Index is
        /// the table size after the insert, which makes the first background 1, the second 2, and
        /// so on.
        /// </summary>
        private Background newBackground(ShapeRange backgroundShape, object backgroundKey, Microsoft.Office.Interop.PowerPoint.Slide sample)
        {
            Background background = new Background(backgroundShape.Fill, sample);
            backgroundTable.Add(backgroundKey, background);
            background.Index = backgroundTable.Count;
            return background;
        }

        /// <summary>
        /// Collects the click hyperlinks of a shape into hyperlinks. A group of at most 50 items is
        /// searched member by member. Otherwise the shape's own click link is added with the
        /// shape's bounds. After that, the text is scanned character by character, and each run of
        /// characters sharing one link becomes an entry with its text and per-line bounds. The
        /// measured text ranges replace shape.TextRanges. Any COM exception ends the call silently,
        /// keeping entries already added.
        /// </summary>
        private void GetHyperlink(Cards cards, Microsoft.Office.Interop.PowerPoint.Slide pptSlide, Shape shape, Microsoft.Office.Interop.PowerPoint.Shape pptShape, ref List<Hyperlink> hyperlinks)
        {
            try
            {
                if (pptShape.Type == MsoShapeType.msoGroup && pptShape.GroupItems.Count <= 50)
                {
                    foreach (Microsoft.Office.Interop.PowerPoint.Shape gshape in pptShape.GroupItems)
                    {
                        GetHyperlink(cards, pptSlide, shape, gshape, ref hyperlinks);
                    }
                }
                else
                {
                    // A shape with no click hyperlink gives a Hyperlink whose Address and
                    // SubAddress yield nothing, so the converter returns null and nothing is
                    // added.
                    Microsoft.Office.Interop.PowerPoint.Hyperlink hlink = pptShape.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink;
                    Hyperlink link = GetHyperlink(cards, pptSlide, hlink);
                    if (link != null)
                    {
                        Bound bound = new Bound() { Width = pptShape.Width, Height = pptShape.Height, Left = pptShape.Left, Top = pptShape.Top };
                        link.Bounds = new List<Bound>() { bound };
                        hyperlinks.Add(link);
                    }
                }

                List<Hyperlink> links = new List<Hyperlink>();
                if (pptShape.HasTextFrame == MsoTriState.msoTrue)
                {
                    TextRange textRange = pptShape.TextFrame.TextRange;
                    int beginIndex = 1, endIndex = 0, beginLine = -1, endLine = -1, maxLineCount = 1;
                    // Finds the line count as the smallest k where Lines(1, k) covers the whole
                    // text. For a three-line frame, lengths for k = 1 and 2 fall short and k = 3
                    // matches, so maxLineCount is 3. For empty text, Lines(1, 1) already has
                    // length 0, so it stays 1.
                    while (textRange.Lines(1, maxLineCount).Length != textRange.Length)
                        maxLineCount++;
                    List<TextRange> trs = new List<TextRange>();
                    // Runs to Length + 1, one past the last character. The extra step takes the
                    // close branch for a link run that reaches the end of the text.
                    for (int i = 1; i <= pptShape.TextFrame.TextRange.Length + 1; i++)
                    {
                        Hyperlink hl = GetHyperlink(cards, pptSlide, textRange.Characters(i, 1).ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink);
                        // The first linked character opens a run at position i.
                        if (links.Count == 0 && hl != null)
                        {
                            links.Add(hl);
                            beginIndex = i;
                        }
                        else if (links.Count > 0)
                        {
                            // A run closes when the current character's link differs from the open
                            // one, including no link at all, or on the extra final step. Only runs
                            // whose TextToDisplay is still empty are measured, so a run already
                            // measured is not measured again.
                            if (!links[links.Count - 1].Equals(hl) || (i == pptShape.TextFrame.TextRange.Length + 1))
                            {
                                if (string.IsNullOrEmpty(links[links.Count - 1].TextToDisplay))
                                {
                                    // endIndex is exclusive, so the run covers beginIndex to
                                    // endIndex - 1.
                                    endIndex = i;
                                    for (int k = 1; k <= maxLineCount; k++)
                                    {
                                        TextRange tr = textRange.Lines(1, k);
                                        if (tr.Length >= beginIndex && beginLine == -1)
                                            beginLine = k;
                                        if (tr.Length >= endIndex - 1 && endLine == -1)
                                            endLine = k;
                                        if (beginLine != -1 && endLine != -1)
                                            break;
                                    }
                                    // Characters(beginIndex, endIndex - beginIndex) is the whole
                                    // run; in the example above that is 5 characters, 8 to 12.
                                    links[links.Count - 1].TextToDisplay = textRange.Characters(beginIndex, endIndex - beginIndex).Text;
                                    List<Bound> bounds = new List<Bound>();
                                    if (beginLine == endLine)
                                    {
                                        // The start inside the line is beginIndex minus the length
                                        // of all earlier lines, and the length is the run length,
                                        // so the bound covers exactly the run on that one line.
                                        TextRange tr = textRange.Lines(beginLine, 1).Characters(beginIndex - textRange.Lines(1, beginLine - 1).Length, endIndex - beginIndex);
                                        Bound bound = new Bound() { Width = tr.BoundWidth, Height = tr.BoundHeight, Left = tr.BoundLeft, Top = tr.BoundTop };
                                        bounds.Add(bound);
                                        trs.Add(tr);
                                    }
                                    else
                                    {
                                        // Splits the run into one bound per line. The first line
                                        // gets the characters from the run start to its own end:
                                        // 10 - 8 + 1 = 3 characters in the example. The last line
                                        // gets endIndex minus the earlier lines minus 1
                                        // characters: 13 - 10 - 1 = 2. Any middle line is taken
                                        // whole.
                                        for (int l = beginLine; l <= endLine; l++)
                                        {
                                            TextRange tr = null;
                                            if (l == beginLine)
                                                tr = textRange.Lines(l, 1).Characters(beginIndex - textRange.Lines(1, l - 1).Length, textRange.Lines(1, l).Length - beginIndex + 1);
                                            else if (l == endLine)
                                                tr = textRange.Lines(l, 1).Characters(1, endIndex - textRange.Lines(1, l - 1).Length - 1);
                                            else
                                                tr = textRange.Lines(l, 1);
                                            Bound bound = new Bound() { Width = tr.BoundWidth, Height = tr.BoundHeight, Left = tr.BoundLeft, Top = tr.BoundTop };
                                            bounds.Add(bound);
                                            trs.Add(tr);
                                        }
                                    }
                                    if (bounds.Count > 0)
                                        links[links.Count - 1].Bounds = bounds;
                                    // Resets the line search so the next run starts from scratch.
                                    beginLine = endLine = -1;
                                }
                            }
                        }
                        // A link different from the open one starts a new run here, after the old
                        // one was closed above. A character with no link only closes the run.
                        if (hl != null && !links[links.Count - 1].Equals(hl))
                        {
                            links.Add(hl);
                            beginIndex = i;
                        }
                    }
                    // Replaced even when no run was measured, so the list reflects the current
                    // text only.
                    shape.TextRanges = trs;
                    if (links.Count > 0)
                    {
                        hyperlinks.AddRange(links);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Converts a PowerPoint hyperlink, returning null when it yields nothing usable. An
        /// Address starting with "http" in any case is kept, trimmed; other addresses are ignored.
        /// A SubAddress of exactly three comma-separated parts is read as slide id, slide index and
        /// a word. When both numbers are set they are copied. When either is -1, the word picks the
        /// first, last, previous or next slide, and the word is stored in SlideDes. A non-numeric
        /// part makes Convert.ToInt32 throw to the caller.
        /// </summary>
        private Hyperlink GetHyperlink(Cards cards, Microsoft.Office.Interop.PowerPoint.Slide pptSlide, Microsoft.Office.Interop.PowerPoint.Hyperlink hyperlink)
        {
            Hyperlink result = new Hyperlink();
            string textToDisplay = hyperlink.Address;
            string subAddress = hyperlink.SubAddress;
            bool hasLink = false;
            if (!string.IsNullOrEmpty(textToDisplay))
            {
                if (textToDisplay.ToLower().StartsWith("http") || textToDisplay.ToLower().StartsWith("https"))
                {
                    result.Address = textToDisplay.Trim();
                    hasLink = true;
                }
            }
            if (!string.IsNullOrEmpty(subAddress))
            {
                string[] subAddressElements = subAddress.Trim().Split(',');
                if (subAddressElements.Length == 3)
                {
                    int slideID = Convert.ToInt32(subAddressElements[0]);
                    int slideIndex = Convert.ToInt32(subAddressElements[1]);
                    if (slideID != -1 && slideIndex != -1)
                    {
                        result.SlideId = slideID;
                        result.SlideIndex = slideIndex;
                    }
                    else
                    {
                        Microsoft.Office.Interop.PowerPoint.Slide slide = null;
                        int count = _Pres.Slides.Count;
                        string temp = subAddressElements[2].ToLower();
                        // Example: "-1,-1,next" on slide 4 of 10 gives slide 5's id and index. On
                        // the last slide, "next" finds no slide, so only SlideDes is set, but the
                        // result is still returned.
                        switch (temp)
                        {
                            case "first":
                                if (count >= 1)
                                    slide = _Pres.Slides[1];
                                break;
                            case "last":
                                if (count >= 1)
                                    slide = _Pres.Slides[count];
                                break;
                            case "prev":
                                if (pptSlide.SlideIndex > 1)
                                    slide = _Pres.Slides[pptSlide.SlideIndex - 1];
                                break;
                            case "next":
                                if (pptSlide.SlideIndex < count)
                                    slide = _Pres.Slides[pptSlide.SlideIndex + 1];
                                break;
                        }
                        if (slide != null)
                        {
                            result.SlideId = slide.SlideID;
                            result.SlideIndex = slide.SlideIndex;
                        }
                        result.SlideDes = temp;
                    }
                    hasLink = true;
                }
            }
            return hasLink ? result : null;
        }

        /// <summary>
        /// The attribute lets this method's catch blocks receive corrupted-state exceptions such as
        /// access violations, which the runtime otherwise does not pass to managed handlers. Those
        /// catches wrap the many PowerPoint COM calls below.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        private void cardsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Clears the three hand-off dictionaries so a rerun starts without jobs from the
            // previous attempt.
            _UserStateHash.Clear();
            _UploadCoverHash.Clear();
            _UploadHash.Clear();
            BackgroundWorker worker = sender as BackgroundWorker;
            // Becomes false when a new Cards object is created. The new object is added to
            // CardsTable only at the end, so a run that returns early leaves the table unchanged.
            bool savedInTable = true;
            Dictionary<object, Layout> layoutTable = new Dictionary<object, Layout>();
            Dictionary<object, Master> masterTable = new Dictionary<object, Master>();
            if (worker.CancellationPending || Stopping)
            {
                e.Cancel = true;
                return;
            }
            Dictionary<string, string> allowedCourseware = new Dictionary<string, string>();
            Dictionary<string, RainCourseInfo> deniedCourseware = new Dictionary<string, RainCourseInfo>();
            // All PowerPoint access runs on the UI thread through Invoke. A return inside this
            // delegate only leaves the delegate. DoWork then carries on below Invoke, where
            // FAILED, denied courseware or a pending cancel stop further work.
            this.Invoke(new MethodInvoker(() =>
            {
                // A Cards object kept from an earlier upload of this presentation is reused,
                // refreshed and emptied before it is refilled.
                if (!Globals.ThisAddIn.CardsTable.TryGetValue(_Pres, out cards))
                {
                    cards = new Cards(_Pres);
                    savedInTable = false;
                }
                cards.UpdateInfo();
                cards.Clear();
                uploadState = PREPARING;
                worker.ReportProgress(uploadState);
                if (worker.CancellationPending || Stopping)
                {
                    e.Cancel = true;
                    return;
                }
                Exception exCheckSlide = null;
                // First pass over every slide. Hidden slides are recorded and skipped. Each
                // remaining slide is checked for courseware access, wrapped as a Slide, parsed for
                // a problem and for AI interactions, and its shapes are checked too. An exception
                // inside one slide skips that slide.
                for (int i = 1; i <= _Pres.Slides.Count; i++)
                {
                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }
                    try
                    {
                        Microsoft.Office.Interop.PowerPoint.Slide slide = _Pres.Slides[i];
                        if (slide.SlideShowTransition.Hidden == MsoTriState.msoTrue)
                        {
                            hiddenSlides.Add(slide.SlideIndex);
                            continue;
                        }
                        // CheckSlide fills the allowed and denied dictionaries. A non-null
                        // exCheckSlide ends the pass and, below, fails the run with the
                        // access-denied message.
                        RainCoursewareHelper.CheckSlide(slide, ref allowedCourseware, ref deniedCourseware, out exCheckSlide);
                        if (exCheckSlide != null)
                        {
                            break;
                        }
                        Slide s = new Slide(slide, cards);
                        cards.AddSlide(s);
                        try
                        {
                            List<string> temp = null;
                            s.problem = Globals.ThisAddIn.ParseProblemSlide(slide, true, ref temp);
                            // A parsed problem can return warning text. temp[0] is the message,
                            // temp[1] an optional suffix that replaces the default ending, and
                            // temp[2] an optional remark. Example: with all three present,
                            // failedMsg becomes message + suffix + newline + remark, and the long
                            // layout flag is set after that assignment because the failedMsg
                            // setter clears it.
                            if (temp != null && temp.Count > 0 && !string.IsNullOrEmpty(temp[0]))
                            {
                                string message = temp[0];
                                message = message.Trim('\r', '\n');
                                if (!string.IsNullOrEmpty(message))
                                {
                                    bool needShowRemark = false;
                                    uploadState = FAILED;
                                    if (temp.Count >= 2 && !string.IsNullOrEmpty(temp[1]))
                                    {
                                        failedMsg = message + temp[1];
                                        if (temp.Count >= 3 && !string.IsNullOrEmpty(temp[2]))
                                        {
                                            failedMsg += Environment.NewLine + temp[2];
                                            needShowRemark = true;
                                            _failedMsgIsLong = true;
                                        }
                                    }
                                    else
                                        failedMsg = message + RainData.Properties.Resources.String_RAINPROBLEM_WARNINGMSG_ENDPART;
                                    worker.ReportProgress(uploadState);
                                    if (needShowRemark)
                                    {
                                        if (s.problem is Problem.MultipleChoiceSA)
                                            (s.problem as Problem.MultipleChoiceSA).ModifyAnswer(s.problem.Answer);
                                        if (s.problem is Problem.MultipleChoiceMA)
                                            (s.problem as Problem.MultipleChoiceMA).ModifyAnswer(s.problem.Answer);
                                    }
                                    // Ends the delegate with FAILED set, so nothing past the
                                    // Invoke is parsed or uploaded.
                                    return;
                                }
                            }
                        }
                        catch (Problem.ProblemException ex)
                        {
                            // IgnoreSlide only drops the slide from ProblemTable; the Slide stays
                            // in cards and is parsed as ordinary content. Any other
                            // ProblemException fails the run with its message.
                            if (ex.Status == Problem.ProblemException.StatusDescription.IgnoreSlide)
                            {
                                Globals.ThisAddIn.ProblemTable.Remove(slide);
                            }
                            else
                            {
                                uploadState = FAILED;
                                failedMsg = ex.Message;
                                worker.ReportProgress(uploadState);
                                return;
                            }
                        }
                        catch { }
                        try
                        {
                            List<string> temp = null;
                            s.Interactions = Globals.ThisAddIn.ParseAIInteractionsFromSlide(_Pres, slide, ref temp);
                        }
                        catch { }
                        for (int j = 1; j <= slide.Shapes.Count; j++)
                        {
                            try
                            {
                                RainCoursewareHelper.CheckShape(slide.Shapes[j], ref allowedCourseware, ref deniedCourseware, out exCheckSlide);
                                if (exCheckSlide != null)
                                {
                                    // Leaves the shape loop; the check right after it then leaves
                                    // the slide loop as well.
                                    break;
                                }
                            }
                            catch { }
                        }
                        if (exCheckSlide != null)
                        {
                            break;
                        }
                    }
                    catch { }
                }
                if (exCheckSlide != null)
                {
                    uploadState = FAILED;
                    failedMsg = string.Format(RainData.Properties.Resources.String_RAINCOURSEWARE_ERRORFORMAT_ACCESSDENIED, exCheckSlide.Message);
                    worker.ReportProgress(uploadState);
                    return;
                }
                // A denied courseware item stops the run and closes the dialog. closeBtn is shown
                // before Close() because FormClosing cancels any close while neither close button
                // is visible. The denied items are stored on the add-in as a list.
                if (deniedCourseware.Count > 0)
                {
                    uploadState = FAILED;
                    worker.ReportProgress(uploadState);
                    closeBtn.Visible = true;
                    cancelBtn.Visible = false;
                    List<RainCourseInfo> ls = new List<RainCourseInfo>();
                    foreach (var key in deniedCourseware)
                        ls.Add(key.Value);
                    Globals.ThisAddIn.DeniedRainCoursewares = ls;
                    Close();
                    return;
                }
                ThisAddIn.CheckDesignsName(_Pres);
                // Second pass, over cards.Slides by 0-based position, so it only sees slides kept
                // by the first pass. For each slide it buffers the cover image, collects animation
                // effects, and builds a UserState per kept shape. With PowerPoint 2010 or later,
                // or the WPP version, it also resolves the slide's master, layout and background.
                for (int i = 0; i < cards.Slides.Count; i++)
                {
                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }
                    try
                    {
                        #region | 解析文稿 |
                        Slide s = cards.Slides[i];
                        Microsoft.Office.Interop.PowerPoint.Slide slide = s.GetPPTSlide();
                        if (slide.SlideShowTransition.Hidden == MsoTriState.msoTrue)
                            continue;
                        s.PPTSlideID = slide.SlideID;
                        // The cover is buffered under the slide's real index. That key is also how
                        // the feeder and the wait loop below know this slide exists.
                        enQueue(s, string.Format("{0}\\cover{1}_{2:yyyyMMddHHmmss}.jpg", tdir, slide.SlideIndex, DateTime.Now), slide.SlideIndex);
                        if (s.problem != null && s.problem.HasRemark)
                        {
                            s.problem.SetRemarkRich();
                        }
                        Dictionary<int, List<ShapeEffect>> shapeEffectHash = new Dictionary<int, List<ShapeEffect>>();
                        // The effects are keyed by shape id and looked up by each Shape created
                        // below; a failure is logged and the slide keeps no effects.
                        try { Animation_GetSlideShapeEffects(s, shapeEffectHash); }
                        catch (Exception ex)
                        {
                            Globals.ThisAddIn.log("Animation Error:" + ex.ToString(), Definations.LogLevel.Warnning);
                        }
                        var l = new List<UserState>();
                        for (int j = 1; j <= slide.Shapes.Count; j++)
                        {
                            try
                            {
                                Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes[j];
                                // An invisible shape is kept only when a user is logged in with an
                                // active lesson and presentation, and the shape has a positive
                                // interaction type.
                                if (shape.Visible == MsoTriState.msoFalse)
                                {
                                    int interactionType = 0;
                                    try
                                    {
                                        if (Globals.ThisAddIn.IsLogin && Globals.ThisAddIn.ActiveLesson != null && Globals.ThisAddIn.ActivePres != null)
                                        {
                                            interactionType = (int)AIAssistant.AIAssistantUtils.GetInteractionType(shape);
                                        }
                                    }
                                    catch { }

                                    if (interactionType <= 0)
                                        continue;
                                }
                                // Shapes tagged as problem type, remark title or either tip are
                                // never exported as content.
                                if (PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TYPE_TAG) != null || PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_REMARK_TITLE) != null || PPTTagUtils.GetShapeTag(shape, "RAINCOURSEWARETIP") != null || PPTTagUtils.GetShapeTag(shape, "PRODUCTVERSIONTIP") != null || PPTTagUtils.GetShapeTag(shape, "PRODUCTVERSIONTIP3") != null)
                                    continue;
                                if (PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TAG) == "ProblemRemarkBoard")
                                    continue;
                                // A zero-size shape is dropped when it has no text, fill or line.
                                // A shape without a text frame can throw here, which skips it
                                // through the catch below.
                                if (shape.Height == 0 || shape.Width == 0)
                                {
                                    if (shape.TextFrame.HasText == MsoTriState.msoFalse &&
                                        shape.Fill.Visible == MsoTriState.msoFalse && shape.Line.Visible == MsoTriState.msoFalse)
                                        continue;
                                }
                                Shape newShape = null;
                                // Remark shapes come from the problem object and are buffered with
                                // the cover under the slide index. They bypass UserState, so no
                                // hyperlink or courseware extraction runs on them.
                                if (s.problem != null && s.problem.HasRemark)
                                {
                                    if (s.problem.ContainRemarkShape(shape.Id.ToString()))
                                    {
                                        newShape = s.problem.GetRemarkShape(shape.Id.ToString()) as Shape;
                                        enQueue(newShape, string.Format("{0}\\slide_{1}_{2}_{3:yyyyMMddHHmmss}.png", tdir, slide.SlideIndex, newShape.PPTShape.Id, DateTime.Now), slide.SlideIndex);
                                        continue;
                                    }
                                }
                                if (!Globals.ThisAddIn.ShapeInPage(_Pres, shape))
                                {
                                    continue;
                                }
                                // A group of at most 50 items whose id has no effect is flattened
                                // by GetShapes, and each member becomes its own Shape with its own
                                // effects. An animated group falls through and stays one Shape, so
                                // its effects stay on the whole group.
                                if (shape.Type == MsoShapeType.msoGroup && shape.GroupItems.Count <= 50)
                                {
                                    if (shapeEffectHash.Count == 0 || !shapeEffectHash.ContainsKey(shape.Id))
                                    {
                                        var allShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                                        GetShapes(shape, allShapes);
                                        foreach (var shape2 in allShapes)
                                        {
                                            newShape = new Shape(shape2, clipBoradSlide, false);

                                            s.shapes.Add(newShape);
                                            if (shapeEffectHash.Count > 0 && shapeEffectHash.ContainsKey(shape2.Id))
                                            {
                                                try
                                                {
                                                    Animation_SetShapeEffects(shapeEffectHash, newShape);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Globals.ThisAddIn.log("Animation Error:" + ex.ToString(), Definations.LogLevel.Warnning);
                                                }
                                            }
                                            UserState userState = new UserState(cards, s, slide, newShape, shape2);
                                            l.Add(userState);
                                        }
                                        continue;
                                    }
                                }

                                newShape = new Shape(shape, clipBoradSlide, false);
                                s.shapes.Add(newShape);
                                if (shapeEffectHash.Count > 0 && shapeEffectHash.ContainsKey(shape.Id))
                                {
                                    try
                                    {
                                        Animation_SetShapeEffects(shapeEffectHash, newShape);
                                    }
                                    catch (Exception ex)
                                    {
                                        Globals.ThisAddIn.log("Animation Error:" + ex.ToString(), Definations.LogLevel.Warnning);
                                    }
                                }
                                UserState userState2 = new UserState(cards, s, slide, newShape, shape);
                                l.Add(userState2);
                            }
                            catch { }
                        }

                        // doExtract later iterates and clears this dictionary under the same lock.
                        // Every kept slide gets an entry, even an empty list.
                        lock (_UserStateHash)
                        {
                            _UserStateHash[s] = new List<UserState>();
                            _UserStateHash[s].AddRange(l);
                        }
                        // Masters, layouts and backgrounds are resolved only for the WPP version
                        // or PowerPoint 2010 and later; other versions use the simpler branch at
                        // the end.
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP || Globals.ThisAddIn.AppVersion >= ThisAddIn.ApplicationVersion.PPT2010)
                        {
                            object masterKey = null, layoutKey = null;
                            try //母版、讲义
                            {
                                // Master key: on PowerPoint it is the master COM object. Under WPP
                                // it is a name, "Master_M", prefixed to "Design_D-Master_M" when
                                // the master's design has a name. Equal keys share one Master.
                                if (slide.DisplayMasterShapes == MsoTriState.msoTrue)
                                {
                                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                                    {
                                        masterKey = "Master_" + slide.Master.Name;
                                        try
                                        {
                                            if (slide.Master.Design != null && !string.IsNullOrEmpty(slide.Master.Design.Name))
                                            {
                                                masterKey = "Design_" + slide.Master.Design.Name + "-" + (masterKey as string);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    else
                                        masterKey = slide.Master;

                                    Master master;
                                    if (!masterTable.TryGetValue(masterKey, out master))
                                    {
                                        master = new Master(slide.Master);
                                        // A new master's Index is its 1-based position in
                                        // cards.Masters. Its non-placeholder shapes are buffered
                                        // under key -1 with type "master".
                                        masterTable.Add(masterKey, master);
                                        cards.Masters.Add(master);
                                        master.Index = cards.Masters.Count;
                                        foreach (Microsoft.Office.Interop.PowerPoint.Shape palceholder in slide.Master.Shapes)
                                        {
                                            analysePlaceholder(palceholder, master, master.Index, tdir, "master", slide);
                                        }
                                    }
                                    s.MasterIndex = master.Index;
                                    // Layout key: the layout COM object, or under WPP the master
                                    // key plus "-Layout_L", for example
                                    // "Design_D-Master_M-Layout_L".
                                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                                        layoutKey = (masterKey as string) + "-Layout_" + slide.CustomLayout.Name;
                                    else
                                        layoutKey = slide.CustomLayout;
                                    Layout layout;
                                    if (!layoutTable.TryGetValue(layoutKey, out layout))
                                    {
                                        // A layout's Index is 1-based within its own master. Its
                                        // shapes are buffered with type "layout_" plus the master
                                        // index, so layout images of different masters get
                                        // different names.
                                        layout = new Layout(slide.CustomLayout);
                                        layoutTable.Add(layoutKey, layout);
                                        master.Layouts.Add(layout);
                                        layout.Index = master.Layouts.Count;
                                        foreach (Microsoft.Office.Interop.PowerPoint.Shape palceholder in slide.CustomLayout.Shapes)
                                        {
                                            analysePlaceholder(palceholder, layout, layout.Index, tdir, "layout_" + master.Index, slide);
                                        }
                                    }
                                    s.LayoutIndex = layout.Index;
                                }
                                else
                                {
                                    // -1 marks a slide that does not display master shapes.
                                    s.MasterIndex = -1;
                                    s.LayoutIndex = -1;
                                }
                            }
                            catch { }
                            try
                            {
                                Background background = null;
                                object backgroundKey = null;
                                // Picks the background source: the master's when both slide and
                                // layout follow it, the layout's when only the slide follows its
                                // master, otherwise the slide's own. Under WPP the key is a built
                                // name and elsewhere the COM background object. Equal keys reuse
                                // one Background.
                                if (slide.FollowMasterBackground == MsoTriState.msoTrue)
                                {
                                    if (slide.CustomLayout.FollowMasterBackground == MsoTriState.msoTrue)
                                    {
                                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                                        {
                                            // The master key may be unset here, for example when
                                            // the slide hides master shapes, so under WPP it is
                                            // rebuilt from the design and master names.
                                            if (masterKey == null || !(masterKey is string))
                                            {
                                                try
                                                {
                                                    if (slide.Master.Design != null && !string.IsNullOrEmpty(slide.Master.Design.Name))
                                                    {
                                                        masterKey = "Design_" + slide.Master.Design.Name + "-Master_" + slide.Master.Name;
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            // Example key: "Design_D-Master_M-Background_B". If
                                            // masterKey is not a string, as string gives null and
                                            // the key begins with "-Background_".
                                            backgroundKey = (masterKey as string) + "-Background_" + slide.Master.Background.Name;
                                        }
                                        else
                                            backgroundKey = slide.Master.Background;
                                        if (!backgroundTable.TryGetValue(backgroundKey, out background))
                                        {
                                            background = newBackground(slide.Master.Background, backgroundKey, slide);
                                        }
                                    }
                                    else
                                    {
                                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                                        {
                                            if (layoutKey == null || !(layoutKey is string))
                                            {
                                                if (masterKey == null || !(masterKey is string))
                                                {
                                                    try
                                                    {
                                                        if (slide.CustomLayout.Design != null && !string.IsNullOrEmpty(slide.CustomLayout.Design.Name))
                                                        {
                                                            masterKey = "Design_" + slide.Master.Design.Name;
                                                            try
                                                            {
                                                                if (slide.CustomLayout.Design.SlideMaster != null && !string.IsNullOrEmpty(slide.CustomLayout.Design.SlideMaster.Name))
                                                                {
                                                                    masterKey = (masterKey as string) + "-Master_" + slide.CustomLayout.Design.SlideMaster.Name;
                                                                }
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }

                                                // A null masterKey adds nothing to the
                                                // concatenation, giving "-Layout_L".
                                                layoutKey = (masterKey as string) + "-Layout_" + slide.CustomLayout.Name;
                                            }
                                            backgroundKey = (layoutKey as string) + "-Background_" + slide.CustomLayout.Background.Name;
                                        }
                                        else
                                            backgroundKey = slide.CustomLayout.Background;
                                        if (!backgroundTable.TryGetValue(backgroundKey, out background))
                                        {
                                            background = newBackground(slide.CustomLayout.Background, backgroundKey, slide);
                                        }
                                    }
                                }
                                else
                                {
                                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                                        backgroundKey = "Slide" + slide.SlideID + "-Background_" + slide.Background.Name;
                                    else
                                        backgroundKey = slide.Background;
                                    if (!backgroundTable.TryGetValue(backgroundKey, out background))
                                    {
                                        background = newBackground(slide.Background, backgroundKey, slide);
                                    }
                                }
                                s.Background = background;
                            }
                            catch { }
                        }
                        else
                        {
                            try
                            {
                                Background background = null;
                                // Older versions key the table by the slide's background COM
                                // object and build Background from the slide. Index follows the
                                // same 1-based count as newBackground.
                                if (!backgroundTable.TryGetValue(slide.Background, out background))
                                {
                                    background = new Background(slide);
                                    backgroundTable.Add(slide.Background, background);
                                    background.Index = backgroundTable.Count;
                                }
                                s.Background = background;
                            }
                            catch { }
                        }
                        #endregion
                    }
                    catch { }
                }
            }));
            // After the UI work, extraction continues only when nothing was denied and the run has
            // not failed.
            if (deniedCourseware.Count == 0 && uploadState != FAILED)
            {
                if (worker.CancellationPending || Stopping)
                {
                    e.Cancel = true;
                    return;
                }
                HandleExtract();
                // Counts slide keys, leaving out the master/layout key -1. Example: cover keys
                // {-1, 1, 2, 4} give 3.
                int count = _UploadCoverHash.ContainsKey(-1) ? _UploadCoverHash.Count - 1 : _UploadCoverHash.Count;
                // Waits, polling every 100 ms, until three things hold: doExtract has cleared
                // _UserStateHash, each slide key has a matching _UploadHash entry, and the feeder
                // has set PARSING. Invoke from those threads does not block, because this wait
                // runs on the worker thread, not the UI thread.
                while (uploadState != FAILED && (_UserStateHash.Count > 0 || _UploadHash.Count != count || uploadState != PARSING))
                {
                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }
                    Thread.Sleep(ENDED);
                }

                if (worker.CancellationPending || Stopping)
                {
                    e.Cancel = true;
                    return;
                }

                // Runs after every shape has been extracted, since ExtractCourseware moves shapes
                // out of slide.shapes based on the finished shapes.
                Invoke(new MethodInvoker(delegate
                {
                    try
                    {
                        ExtractCourseware(cards);
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("ExtractCourseware Error:" + ex.ToString(), Definations.LogLevel.Warnning);
                    }
                }));
            }

            if (worker.CancellationPending || Stopping)
            {
                e.Cancel = true;
                return;
            }
            // Moves the run to EXPORTING unless it has already moved further or failed; FAILED is
            // 80, so a failure is never overwritten.
            if (uploadState < EXPORTING)
            {
                uploadState = EXPORTING;
                worker.ReportProgress(uploadState);
            }
            if (!savedInTable)
                Globals.ThisAddIn.CardsTable.Add(_Pres, cards);
        }

        /// <summary>
        /// 追加符合群组化要求的形状到入参形状列表中
        /// </summary>
        internal static void GetShapes(Microsoft.Office.Interop.PowerPoint.Shape groupShape, List<Microsoft.Office.Interop.PowerPoint.Shape> shapeList)
        {
            // Appends the leaf shapes of a group to shapeList. The group is flattened recursively
            // only when it has at most 50 items and its first item has a higher ZOrderPosition
            // than the group. Otherwise the group itself is appended as one shape. A nested group
            // with more than 50 items is appended whole.
            if (groupShape.GroupItems.Count <= 50 && groupShape.GroupItems[1].ZOrderPosition > groupShape.ZOrderPosition)
            {
                foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in groupShape.GroupItems)
                {
                    if (shape.Type == MsoShapeType.msoGroup && shape.GroupItems.Count <= 50)
                    {
                        GetShapes(shape, shapeList);
                    }
                    else
                        shapeList.Add(shape);
                }
            }
            else
                shapeList.Add(groupShape);
        }

        /// <summary>
        /// Copies a property of the same name from source to target through reflection on the
        /// static types T1 and T2. With isString, the value is converted with ToString, so an enum
        /// becomes its name. A missing property, a null value with isString, or a type mismatch
        /// throws, and the throw leaves the target unchanged.
        /// </summary>
        private void SetProperty<T1, T2>(T1 source, T2 target, string property, bool isString = false)
        {
            object value = null;
            try
            {
                value = typeof(T1).GetProperty(property).GetValue(source, null);
                PropertyInfo targetProperty = typeof(T2).GetProperty(property);
                if (isString)
                    value = value.ToString();
                targetProperty.SetValue(target, value, null);
            }
            catch { }
        }

        /// <summary>
        /// Starts two threads. doExtract queues one thread-pool item per parsed slide, and each
        /// item extracts hyperlinks and upload jobs for its shapes. doUploadList feeds those jobs
        /// into uploadQueue in slide order. The pool limits set first apply to the whole process.
        /// </summary>
        private void HandleExtract()
        {
            try
            {
                //解析需要上传的图片任务线程池
                ThreadPool.SetMinThreads(1, 1);
                ThreadPool.SetMaxThreads(15, 15);
                uploadListDone = false;
                Thread doExtract = new Thread(new ThreadStart(delegate
                {
                    try
                    {
                        // The lock is held only while queueing. The pool items never take it, so
                        // they run in parallel, but each one marshals every PowerPoint call to the
                        // UI thread with Invoke.
                        lock (_UserStateHash)
                        {
                            foreach (var pair in _UserStateHash)
                            {
                                // On failure or stop the dictionary is cleared, which also
                                // releases cardsWorker's wait on its count.
                                if (uploadState == FAILED || Stopping)
                                {
                                    _UserStateHash.Clear();
                                    return;
                                }
                                var slide = pair.Key;
                                var ucList = pair.Value;
                                // Each item captures its own slide and list. It collects
                                // hyperlinks and upload jobs on the UI thread and then publishes
                                // the jobs under the slide's current index.
                                ThreadPool.QueueUserWorkItem(delegate
                                {
                                    try
                                    {
                                    var hyperLinks = new List<Hyperlink>();
                                    var uploadList = new List<Tuple<IUploadable, string>>();
                                    foreach (var uc in ucList)
                                    {
                                        this.Invoke(new MethodInvoker(delegate
                                        {
                                            GetHyperlink(uc.Cards, uc.PPTSlide, uc.Shape, uc.PPTShape, ref hyperLinks);
                                            ExtractCoursewareItem(uc.Shape, uc.Slide, ref uploadList);
                                        }));
                                    }
                                    int index = 0;
                                    this.Invoke(new MethodInvoker(delegate
                                    {
                                        index = slide.GetPPTSlide().SlideIndex;
                                    }));
                                    // Locked because several pool items add to this dictionary at
                                    // the same time.
                                    lock (_UploadHash)
                                    {
                                        if (!_UploadHash.ContainsKey(index))
                                            _UploadHash[index] = new List<Tuple<IUploadable, string>> { };
                                        _UploadHash[index].AddRange(uploadList);
                                    }
                                    if (hyperLinks.Count > 0)
                                    {
                                        // Assigned only when links were found, so a slide without
                                        // links keeps whatever hyperLinks it had before.
                                        slide.hyperLinks = hyperLinks;
                                    }
                                    }
                                    catch { }
                                });
                            }
                            // Clearing marks all slides as queued, which is one of the conditions
                            // of cardsWorker's wait loop.
                            _UserStateHash.Clear();
                        }
                    }
                    catch { }
                }));
                doExtract.Start();

                // Feeder thread. It walks slide indices from 1 upward. For each index it waits,
                // polling every 50 ms, until that slide's _UploadHash entry exists, then queues
                // the slide's cover jobs followed by its shape jobs. It stops on failure or
                // Stopping. Its finally block sets uploadListDone, which exportWorker needs before
                // it can finish.
                Thread doUploadList = new Thread(new ThreadStart(delegate
                {
                    try
                    {
                        bool parsing = false;
                        int index = 1;
                        int count = _UploadCoverHash.ContainsKey(-1) ? _UploadCoverHash.Count - 1 : _UploadCoverHash.Count;
                        // With no slide keys there is nothing to feed, so the feeder only sets
                        // PARSING, which releases cardsWorker and starts exportWorker with an
                        // empty queue.
                        if (count == 0)
                            this.Invoke(new MethodInvoker(delegate
                            {
                                if (!parsing && cardsWorker != null && cardsWorker.IsBusy)
                                {
                                    parsing = true;
                                    if (uploadState < PARSING)
                                    {
                                        uploadState = PARSING;
                                        cardsWorker.ReportProgress(uploadState);
                                    }
                                }
                            }));
                        else
                        {
                            // Indices are real slide numbers, so hidden slides must be counted
                            // into the bound. Example: 5 slides with slide 3 hidden give keys 1,
                            // 2, 4 and 5, a count of 4 + 1 = 5. The loop visits 1 to 5, and index
                            // 3 is skipped for having no key.
                            count += hiddenSlides.Count;//隐藏的页码也需要计算在内
                            do
                            {
                                // Master and layout jobs are queued ahead of every slide, then
                                // removed so later passes skip this block.
                                if (_UploadCoverHash.ContainsKey(-1))
                                {
                                    foreach (var tuple in _UploadCoverHash[-1])
                                    {
                                        enQueue(tuple.Item1, tuple.Item2, -1, true);
                                    }
                                    _UploadCoverHash.Remove(-1);
                                }
                                if (!_UploadCoverHash.ContainsKey(index))
                                {
                                    index++;
                                    continue;
                                }
                                else if (_UploadHash.ContainsKey(index))
                                {
                                    var uploadCoverList = _UploadCoverHash[index];
                                    var uploadList = _UploadHash[index];
                                    this.Invoke(new MethodInvoker(delegate
                                    {
                                        // The first batch sets PARSING through cardsWorker's
                                        // report, and cardsWorker_ProgressChanged starts
                                        // exportWorker. The report is posted to the UI thread and
                                        // handled after this delegate returns, by which time the
                                        // batch below is already queued.
                                        if (!parsing && cardsWorker != null && cardsWorker.IsBusy)
                                        {
                                            parsing = true;
                                            if (uploadState < PARSING)
                                            {
                                                uploadState = PARSING;
                                                cardsWorker.ReportProgress(uploadState);
                                            }
                                        }
                                        foreach (var tuple in uploadCoverList)
                                        {
                                            enQueue(tuple.Item1, tuple.Item2, index, true);
                                        }
                                        foreach (var tuple in uploadList)
                                        {
                                            enQueue(tuple.Item1, tuple.Item2, index, true);
                                        }
                                        // Invoke runs the delegate synchronously, so the increment
                                        // is visible to the loop test that follows.
                                        index++;
                                    }));
                                }
                                else
                                {
                                    // This slide's pool item has not published yet, so the feeder
                                    // polls again for the same index.
                                    Thread.Sleep(50);
                                    continue;
                                }
                            }
                            while (index <= count && uploadState != FAILED && !Stopping);
                        }
                    }
                    catch { }
                    finally { uploadListDone = true; }
                }));
                doUploadList.Start();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("UploadForm HandleExtract Error: " + ex.ToString(), Definations.LogLevel.Fatal);
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        private void Animation(Cards cards)
        {
            try
            {
                foreach (Slide slide in cards.Slides)
                {
                    Dictionary<int, List<ShapeEffect>> shapeEffectHash = new Dictionary<int, List<ShapeEffect>>();
                    Animation_GetSlideShapeEffects(slide, shapeEffectHash);
                    if (shapeEffectHash.Count > 0)
                    {
                        foreach (Shape shape in slide.shapes)
                        {
                            Animation_SetShapeEffects(shapeEffectHash, shape);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Gives the shape the effect list recorded for its PowerPoint id. When the shape already
        /// has a LocalPath, the paragraph flag and number are first cleared on every effect in that
        /// list. The list object is shared with the dictionary, so that change is visible through
        /// the dictionary too.
        /// </summary>
        private static void Animation_SetShapeEffects(Dictionary<int, List<ShapeEffect>> shapeEffectHash, Shape shape)
        {
            if (shape.PPTShape != null && shapeEffectHash.ContainsKey(shape.PPTShape.Id))
            {
                var tempShapeEffects = shapeEffectHash[shape.PPTShape.Id];
                if (!string.IsNullOrEmpty(shape.LocalPath) && tempShapeEffects != null && tempShapeEffects.Count > 0)
                {
                    foreach (var item in tempShapeEffects)
                    {
                        item.ParagraphEffect = false;
                        item.ParagraphNumber = null;
                    }
                }
                shape.ShapeEffects = shapeEffectHash[shape.PPTShape.Id];
            }
        }

        /// <summary>
        /// Reads the slide's main animation sequence into ShapeEffect records grouped by shape id.
        /// It also sets the slide's click count and effect count. Effects whose shape cannot be
        /// read are skipped. So are effects on SmartArt placeholders (except on PowerPoint 2007)
        /// and media play, pause, stop and bookmark effects.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        internal void Animation_GetSlideShapeEffects(Slide slide, Dictionary<int, List<ShapeEffect>> shapeEffectHash)
        {
            var pptSlide = slide.GetPPTSlide();
            var shapeEffects = new List<ShapeEffect>();
            Sequence mainSeq = pptSlide.TimeLine.MainSequence;
            int clickIndex = 0;
            foreach (Effect effect in mainSeq)
            {
                // needIgnor keeps its value true when effect.Shape can be read. Only a throw sets
                // it false, and then the effect is skipped.
                bool needIgnor = true;
                try
                {
                    var temp = effect.Shape;
                }
                catch
                {
                    needIgnor = false;
                }
                if (!needIgnor)
                {
                    continue;
                }
                if (effect.Shape.Type == MsoShapeType.msoPlaceholder && Globals.ThisAddIn.AppVersion != ThisAddIn.ApplicationVersion.PPT2007 && effect.Shape.HasSmartArt == MsoTriState.msoTrue)
                    continue;
                if (effect.Shape.Type == MsoShapeType.msoMedia && (effect.EffectType == MsoAnimEffect.msoAnimEffectMediaPause || effect.EffectType == MsoAnimEffect.msoAnimEffectMediaPlay || effect.EffectType == MsoAnimEffect.msoAnimEffectMediaStop || effect.EffectType == MsoAnimEffect.msoAnimEffectMediaPlayFromBookmark))
                    continue;
                // Every effect not triggered with or after the previous one starts a new click
                // step. Example: OnClick, WithPrevious, AfterPrevious, OnClick give click indexes
                // 1, 1, 1 and 2, and ClickCount becomes 2. Skipped effects never advance the
                // count.
                try
                {
                    if (effect.Timing.TriggerType != MsoAnimTriggerType.msoAnimTriggerAfterPrevious && effect.Timing.TriggerType != MsoAnimTriggerType.msoAnimTriggerWithPrevious)
                    {
                        clickIndex++;
                    }
                }
                catch
                {
                }
                if (!shapeEffectHash.ContainsKey(effect.Shape.Id))
                    shapeEffectHash[effect.Shape.Id] = new List<ShapeEffect>();
                ShapeEffect se = new ShapeEffect
                {
                    Index = effect.Index,
                    EffectClickIndex = clickIndex,
                    AutoReverse = effect.Timing.AutoReverse.ToString(),
                    Duration = effect.Timing.Duration,
                    RepeatCount = effect.Timing.RepeatCount,
                    Speed = effect.Timing.Speed
                };
                try
                {
                    se.DisplayName = HtmlUtils.GetHtmlText(effect.DisplayName);
                }
                catch { }
                // A duration equal to float.MaxValue is stored as 0.
                if (se.Duration == float.MaxValue)
                {
                    se.Duration = 0;
                }
                // If reading Paragraph succeeds, the effect is marked as paragraph-level with that
                // number. A throw leaves both fields at their defaults.
                try
                {
                    int paragraph = effect.Paragraph;
                    se.ParagraphEffect = true;
                    se.ParagraphNumber = paragraph;
                }
                catch
                {
                }
                SetProperty(effect, se, "EffectType", true);
                // Category 1 is for effects in Animation_EmphasisList. Otherwise Exit equal to 0
                // (msoFalse) gives 2, and any other value gives 3. No category is set when the
                // type name could not be copied.
                if (!string.IsNullOrEmpty(se.EffectType))
                {
                    if (Animation_EmphasisList.Contains((int)effect.EffectType))
                        se.EffectCategory = 1;
                    else if ((int)effect.Exit == 0)
                        se.EffectCategory = 2;
                    else
                        se.EffectCategory = 3;
                }
                try
                {
                    se.Direction = effect.EffectParameters.Direction.ToString();
                }
                catch { }
                shapeEffectHash[effect.Shape.Id].Add(se);
                shapeEffects.Add(se);
            }
            slide.ClickCount = clickIndex;
            // EffectCount is the raw sequence length, so it includes effects skipped above, while
            // ClickCount only counts kept ones.
            slide.EffectCount = mainSeq.Count;
        }

        /// <summary>
        /// Reorganizes the shapes of choice-type problem slides. A ScoreManager scores the shapes
        /// against the problem's bullets. Shapes scored as ProblemItem move into that bullet's
        /// Contents, and other scored shapes move into slide.problemBodys. Unscored shapes stay in
        /// slide.shapes. A moved video leaves a copy in slide.shapes. Any exception stops
        /// processing of the remaining slides.
        /// </summary>
        private void ExtractCourseware(Cards cards)
        {
            try
            {
                foreach (Slide slide in cards.Slides)
                {
                    //提取分析题型，如果无法分析题型则不进行动态题型分析
                    List<Problem.Bullet> bullets = null;
                    if (slide.problem != null)
                    {
                        // Only MultipleChoice, MultipleChoiceMA and Polling get bullets;
                        // ShortAnswer and any other tag leave bullets null and the slide
                        // untouched.
                        switch (slide.problem.TypeTag)
                        {
                            case "ShortAnswer":
                                break;
                            case "MultipleChoice":
                            case "MultipleChoiceMA":
                            case "Polling":
                                Problem.MultipleChoice multipleChoice = slide.problem as Problem.MultipleChoice;
                                bullets = new List<Problem.Bullet>();
                                if (multipleChoice.Bullets != null && multipleChoice.Bullets.Count > 0)
                                {
                                    foreach (Problem.BulletBase bulletBase in multipleChoice.Bullets)
                                    {
                                        bullets.Add(bulletBase as Problem.Bullet);
                                    }
                                }
                                break;
                        }
                    }
                    //判断是否动态分析
                    Paper.ScoreManager manager = null;
                    if (bullets != null)
                    {
                        manager = new Paper.ScoreManager(slide.shapes, bullets);
                        manager.Score();
                        foreach (Problem.Bullet bullet in bullets)
                        {
                            // Contents are cleared after scoring, so the loop below refills them
                            // only with shapes from this slide.
                            bullet.Contents = null;
                        }
                    }
                    //提取题目
                    List<Shape> temp = new List<Shape>();
                    // Walks backwards so removing the shape at i does not shift shapes not yet
                    // visited. Video copies appended at the end sit past i and are never
                    // revisited.
                    for (int i = slide.shapes.Count - 1; i >= 0; i--)
                    {
                        Shape shape = slide.shapes[i];
                        if (manager != null)
                        {
                            Paper.ScoreResult scoreResult = manager.GetScoreResult(shape);
                            if (scoreResult != null)
                            {
                                if (scoreResult.ScoreElement == Paper.ScoreElement.ProblemItem)
                                {
                                    if (scoreResult.Bullet.Contents == null)
                                        scoreResult.Bullet.Contents = new List<Shape>();
                                    scoreResult.Bullet.Contents.Add(shape);
                                    shape.Tag = "ProblemItem";
                                    CreateVideoShape(shape, slide);
                                    slide.shapes.Remove(shape);
                                    continue;
                                }
                                else
                                {
                                    shape.Tag = "ProblemBody";
                                    temp.Add(shape);
                                    CreateVideoShape(shape, slide);
                                    slide.shapes.Remove(shape);
                                    continue;
                                }
                            }
                        }
                    }
                    // problemBodys is set only when at least one body shape was found, and its
                    // shapes are in reverse slide order because of the backward walk.
                    if (temp != null && temp.Count > 0)
                        slide.problemBodys = temp;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Leaves a copy of a video shape in slide.shapes when the original moves into a problem.
        /// The copy carries only geometry, rotation, z-order, id and URL.
        /// </summary>
        private void CreateVideoShape(Shape shape, Slide slide)
        {
            if (!shape.IsVideo)
                return;
            Shape video = new Shape() { ID = shape.ID, Width = shape.Width, Height = shape.Height, Left = shape.Left, Top = shape.Top, Rotation = shape.Rotation, ZOrderPosition = shape.ZOrderPosition, URL = shape.URL };
            slide.shapes.Add(video);
        }

        /// <summary>
        /// Classifies one shape, first match wins. A media URL marks a video (ShapeType 16 when it
        /// is MOOC, audio or AI resource). A control URL gives ShapeType 12. Text becomes
        /// paragraphs. The final step adds an image export for shapes with no paragraphs or that
        /// are neither text boxes nor placeholders, unless the shape is a text-bearing rectangle.
        /// Example: a picture is exported, a text box with text is not, and an ellipse with text
        /// gets both paragraphs and an image.
        /// </summary>
        private void ExtractCoursewareItem(Shape shape, Slide slide, ref List<Tuple<IUploadable, string>> uploadList)
        {
            #region | 解析课件要素 |

            // |=> 音视频

            try
            {
                string videoURL = PPTTagUtils.GetRainShapeURL_Media(shape.PPTShape);
                if (videoURL != null)
                {
                    shape.URL = videoURL;
                    shape.IsVideo = true;

                    if (shape.IsMOOC || shape.IsXTAudio || shape.IsAIResVideo)
                    {
                        shape.ShapeType = 16;
                    }

                    return;
                }

                // |=> 控件

                string controlURL = PPTTagUtils.GetRainShapeURL_Control(shape.PPTShape);
                if (controlURL != null)
                {
                    shape.URL = controlURL;
                    shape.ShapeType = 12;
                    return;
                }

                // |=> 文本

                Microsoft.Office.Interop.PowerPoint.Shape pptShape = shape.PPTShape;
                // Text frames with a mixed AutoSize are not read as text.
                if (pptShape.HasTextFrame == MsoTriState.msoTrue && pptShape.TextFrame.AutoSize != PpAutoSize.ppAutoSizeMixed)
                {
                    shape.Orientation = pptShape.TextFrame.Orientation.ToString();
                    TextRange textRange = pptShape.TextFrame.TextRange;
                    // Whitespace-only text produces no paragraphs, so such a shape falls through
                    // to image export.
                    if (!string.IsNullOrEmpty(textRange.Text) && !string.IsNullOrWhiteSpace(textRange.Text))
                    {
                        float fontSizeTemp = 0;
                        // The font size comes back through the ref argument and is stored even
                        // when no paragraphs are returned.
                        List<Paragraph> paragraphs = HtmlUtils.GetParagraph(textRange, shape, ref fontSizeTemp);
                        shape.FontSize = fontSizeTemp;
                        if (paragraphs != null && paragraphs.Count > 0)
                        {
                            shape.Paragraphs = paragraphs;
                        }
                    }
                }
            }
            catch
            {
                // Any failure in the URL or text steps clears the paragraphs, so the shape is
                // exported as an image below.
                shape.Paragraphs = null;
            }

            // |=> 余项

            try
            {
                // Reached when the shape has no paragraphs or is not a text box or placeholder. A
                // text-bearing rectangle autoshape returns without an image; every other shape
                // here is added to uploadList with a slide_{index}_{shape id}_{timestamp}.png
                // path.
                if (shape.Paragraphs == null || shape.Paragraphs.Count == 0 || (shape.PPTShape.Type != MsoShapeType.msoTextBox && shape.PPTShape.Type != MsoShapeType.msoPlaceholder))
                {
                    // 如果其中没有文本（即解析未生成pargraphs），或 不是文本框、占位符
                    if (shape.Paragraphs != null && shape.Paragraphs.Count > 0 && shape.PPTShape.Type == MsoShapeType.msoAutoShape && shape.PPTShape.AutoShapeType == MsoAutoShapeType.msoShapeRectangle)
                    {
                        // 如果shape包含文本、自动形状、矩形
                        // 则认为是材料形状，将存储时不再包含图片
                        return;
                    }

                    // 其余形状，均获取图片
                    Upload(shape, string.Format("{0}\\slide_{1}_{2}_{3:yyyyMMddHHmmss}.png", tdir, slide.GetPPTSlide().SlideIndex, shape.PPTShape.Id, DateTime.Now), slide.GetPPTSlide().SlideIndex, ref uploadList);
                }
            }
            catch
            {
            }

            #endregion
        }

        private ColorFormat GetColorFormat(Microsoft.Office.Interop.PowerPoint.ColorFormat pptColor)
        {
            ColorFormat color = new ColorFormat();
            SetProperty(pptColor, color, "RGB");
            SetProperty(pptColor, color, "Type", true);
            SetProperty(pptColor, color, "SchemeColor", true);
            SetProperty(pptColor, color, "TintAndShade");
            SetProperty(pptColor, color, "Brightness");
            SetProperty(pptColor, color, "ObjectThemeColor", true);
            return color;
        }

        /// <summary>
        /// Runs on the UI thread, so the Invoke calls execute synchronously. Each phase shows its
        /// message and clears stale details. PARSING is the only place exportWorker is started.
        /// FAILED shows the failure text, the close button and no cancel button. Reports are
        /// dropped once cancellation or closing is pending.
        /// </summary>
        private void cardsWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if ((sender as BackgroundWorker).CancellationPending || Stopping)
                return;
            switch (e.ProgressPercentage)
            {
                case PREPARING:
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_PREPARING;
                        if (!string.IsNullOrEmpty(detailsMessage.Text))
                            detailsMessage.Text = string.Empty;
                        ResetMessageLayout();
                    }));
                    break;
                case PARSING:
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_PARSING;
                        if (!string.IsNullOrEmpty(detailsMessage.Text))
                            detailsMessage.Text = string.Empty;
                        ResetMessageLayout();
                        // Starting here means export begins only once the feeder has queued its
                        // first batch.
                        exportWorker.RunWorkerAsync();
                    }));
                    break;
                case EXPORTING:
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_EXPORTING;
                        if (!string.IsNullOrEmpty(detailsMessage.Text))
                            detailsMessage.Text = string.Empty;
                        ResetMessageLayout();
                    }));
                    break;
                case FAILED:
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_FAILED;
                        detailsMessage.Text = string.IsNullOrWhiteSpace(failedMsg) ? string.Empty : failedMsg;
                        ResetMessageLayout(_failedMsgIsLong);
                        closeBtn.Visible = true;
                        cancelBtn.Visible = false;
                    }));
                    break;
                default:
                    break;
            }
        }

        private void cardsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Resets the run when the form first appears: messages, state, queue, both indexes, a new
        /// temporary folder and the cancel-all flag. The delay timer is then armed with a 100 ms
        /// due time and period, and its first tick disarms it and starts cardsWorker.
        /// </summary>
        private void UploadForm_Shown(object sender, EventArgs e)
        {
            uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_INITIALIZING;
            detailsMessage.Text = string.Empty;
            ResetMessageLayout();
            uploadState = INITIAL;
            uploadQueue = new List<IUploadable>();
            exportIndex = uploadIndex = 0;
            tdir = Rain.Utils.GetTemporaryDirectory();
            cancelAll = false;
            delayStart.Change(ENDED, ENDED);
        }

        /// <summary>
        /// Exports one item to its LocalPath on the add-in's Dispatcher thread and blocks until
        /// that finishes. A false result or an exception clears LocalPath, which makes uploadWorker
        /// skip the item. Only a false result with showError set is counted in exportErrCount.
        /// </summary>
        private void DoExport(BackgroundWorker worker, IUploadable rain, bool showError)
        {
            Globals.ThisAddIn.Dispatcher.Invoke(new Action(delegate
            {
                try
                {
                    if (!rain.Export(rain.LocalPath))
                    {
                        rain.LocalPath = null;
                        if (showError)
                            exportErrCount++;
                    }
                }
                catch
                {
                    rain.LocalPath = null;
                }
            }));
        }

        /// <summary>
        /// Exports queued items one at a time while the state is at most EXPORTING. An empty queue
        /// moves straight to UPLOADING and starts uploadWorker. The first successful step also
        /// starts uploadWorker. A slide's background is exported right after the slide when
        /// required and not yet exported. With the queue drained, the worker polls every 100 ms
        /// until parsing is past PARSING and the feeder is done.
        /// </summary>
        private void exportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            while (uploadState <= EXPORTING)
            {
                if (worker.CancellationPending || Stopping)
                {
                    e.Cancel = true;
                    return;
                }
                if (uploadQueue.Count == 0)
                {
                    // Reached when nothing was queued at all, for example when the feeder found no
                    // slide keys. Since no export happens, uploadWorker has to be started here.
                    uploadState = UPLOADING;
                    uploadWorker.RunWorkerAsync();
                }
                else if (exportIndex < uploadQueue.Count)
                {
                    IUploadable rain = uploadQueue[exportIndex];
                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }
                    DoExport(worker, rain, true);
                    if (rain is Slide)
                    {
                        Background background = (rain as Slide).Background;
                        if (background != null && background.ExportRequired && string.IsNullOrEmpty(background.LocalPath))
                        {
                            background.LocalPath = string.Format("{0}\\background_{1}_{2:yyyyMMddHHmmss}.jpg", tdir, background.Index, DateTime.Now);
                            DoExport(worker, background, false);
                        }
                    }
                    exportIndex++;
                    // uploadWorker starts after the first export, so uploads proceed in parallel
                    // with the remaining exports.
                    if (exportIndex == 1)
                    {
                        uploadWorker.RunWorkerAsync();
                    }
                }
                else if (uploadState <= PARSING || !uploadListDone || exportIndex < uploadQueue.Count)
                {
                    Thread.Sleep(ENDED);
                }
                else
                {
                    // Once parsing has reached EXPORTING, the queue thread has finished and every
                    // queued item is exported, the state moves on. That ends this loop and lets
                    // the uploader run its final phase.
                    uploadState = UPLOADING;
                    worker.ReportProgress(uploadState);
                }
            }
        }

        /// <summary>
        /// Only FAILED is acted on. It cancels both workers and sets cancelAll so uploadWorker's
        /// later reports are ignored, then shows the export failure text with only the first close
        /// button.
        /// </summary>
        private void exportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker.CancellationPending || Stopping)
                return;
            switch (e.ProgressPercentage)
            {
                case FAILED:
                    worker.CancelAsync();
                    uploadWorker.CancelAsync();
                    cancelAll = true;
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_EXPORT_FAILED;
                        detailsMessage.Text = string.IsNullOrWhiteSpace(failedMsg) ? string.Empty : failedMsg;
                        ResetMessageLayout(_failedMsgIsLong);
                        closeBtn.Visible = true;
                        cancelBtn.Visible = false;
                        RerunBtn.Visible = false;
                        closeBtn2.Visible = false;
                    }));
                    break;
                default:
                    break;
            }
        }

        private void exportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Uploads items behind exportWorker while the state is at most UPLOADING. Each pass
        /// refreshes the upload config and client when needed and sends the next exported item and
        /// its slide's background. Once exporting has ended and the queue is drained, it uploads
        /// any remaining backgrounds, deletes the temporary folder, resolves fonts, posts the model
        /// and reports the outcome.
        /// </summary>
        private void uploadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            Rain.Utils.UploadConfig uploadConfig = null;
            Rain.Utils.UploadClient uploadClient = null;
            while (uploadState <= UPLOADING)
            {
                if (worker.CancellationPending || Stopping)
                {
                    e.Cancel = true;
                    return;
                }
                try
                {
                    // A missing or invalid config is fetched again; an exception fails the run
                    // with its message.
                    if (uploadConfig == null || !Rain.Utils.IsUploadConfigValid(uploadConfig))
                        uploadConfig = Rain.Utils.GetUploadConfig("ppt_slide", true);
                }
                catch (Exception ex)
                {
                    uploadState = FAILED;
                    failedMsg = ex.Message;
                    worker.ReportProgress(uploadState);
                    break;
                }
                if (uploadConfig != null)
                {
                    // The client is rebuilt whenever its upToken is not the current config, so a
                    // refreshed config gets a new client.
                    if (uploadClient == null || uploadClient.upToken != uploadConfig)
                        uploadClient = Rain.Utils.UploadClient.MakeUploadClient(uploadConfig);
                }
                if (uploadClient == null)
                {
                    uploadState = FAILED;
                    failedMsg = "MakeUploadClient Failed!";
                    worker.ReportProgress(uploadState);
                    return;
                }
                // Only items exportWorker has finished are uploaded; otherwise the worker waits
                // while exporting continues.
                if (uploadIndex < exportIndex && uploadIndex < uploadQueue.Count)
                {
                    IUploadable rain = uploadQueue[uploadIndex];
                    // Items that already have a URL, or whose export failed and cleared LocalPath,
                    // are not sent, but still advance the index below.
                    if (rain != null && string.IsNullOrEmpty(rain.URL) && !string.IsNullOrEmpty(rain.LocalPath))
                    {
                        string result = null;
                        try
                        {
                            result = Rain.Utils.PutFileWithKey(uploadClient, rain.LocalPath, false, 1);
                        }
                        catch (Exception ex)
                        {
                            uploadState = FAILED;
                            failedMsg = ex.Message;
                            worker.ReportProgress(uploadState);
                            break;
                        }
                        if (!string.IsNullOrEmpty(result))
                        {
                            rain.URL = result;
                            uploadSucCount++;
                        }
                        else
                        {
                            // Unless all providers are ignored, a failed upload retries the same
                            // item after 5 s, because uploadIndex is not advanced.
                            Thread.Sleep(5000);
                            if (!Conf.Config.Upload_AreAllProvidersIgnored)
                                continue;
                            uploadErrCount++;
                            // Gives up when there are at least 5 errors and fewer than twice as
                            // many errors as successes, or more than 10 errors. Example: 5 errors
                            // after 3 successes: 5 < 6, so the run fails. 5 errors after 2
                            // successes: 5 < 4 is false and 5 is not over 10, so the item is
                            // skipped and the run continues.
                            if ((uploadErrCount >= 5 && uploadErrCount < 2 * uploadSucCount) || uploadErrCount > 10)
                            {
                                uploadState = FAILED;
                                failedMsg = RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_FAILED;
                                worker.ReportProgress(uploadState);
                                return;
                            }
                        }
                    }
                    // A slide's background is uploaded after the slide. A failed background
                    // retries after 5 s via continue with the same uploadIndex. The slide itself
                    // then already has a URL, so only the background is sent again.
                    if (rain is Slide)
                    {
                        Background background = (rain as Slide).Background;
                        if (background != null && string.IsNullOrEmpty(background.URL) && !string.IsNullOrEmpty(background.LocalPath))
                        {
                            string result = null;
                            try
                            {
                                result = Rain.Utils.PutFileWithKey(uploadClient, background.LocalPath, false, 1);
                            }
                            catch (Exception ex)
                            {
                                uploadState = FAILED;
                                failedMsg = ex.Message;
                                worker.ReportProgress(uploadState);
                                break;
                            }
                            if (!string.IsNullOrEmpty(result))
                            {
                                background.URL = result;
                            }
                            else
                            {
                                Thread.Sleep(5000);
                                if (!Conf.Config.Upload_AreAllProvidersIgnored)
                                    continue;
                            }
                        }
                    }
                    uploadIndex++;
                    // Turns the slide index into a visible slide number by subtracting the hidden
                    // slides before it. Example: hidden [2, 5] and slide 6 give i = 2 and report
                    // 4; slide 3 gives i = 1 and reports 2. Master and layout items have index -1
                    // and report -1, which the handler ignores.
                    int i = 0;
                    for (; i < hiddenSlides.Count; i++)
                    {
                        if (rain.SlideIndex < hiddenSlides[i])
                            break;
                    }
                    worker.ReportProgress(uploadState, rain.SlideIndex - i);
                }
                else if (uploadState <= EXPORTING)
                    Thread.Sleep(ENDED);
                else
                {
                    // Final phase: exportWorker has set UPLOADING and every queued item has been
                    // handled.
                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }
                    var ignorable = false;
                    // Sweeps all shared backgrounds that need export and still lack a URL,
                    // exporting any not yet exported. A failed upload marks the sweep for retry.
                    // The whole sweep repeats after 5 s unless all providers are ignored, and
                    // backgrounds already uploaded are skipped because their URL is set.
                    foreach (var background in backgroundTable.Values)
                    {
                        if (background.ExportRequired && string.IsNullOrEmpty(background.URL))
                        {
                            if (string.IsNullOrEmpty(background.LocalPath))
                            {
                                background.LocalPath = string.Format("{0}\\background_{1}_{2:yyyyMMddHHmmss}.jpg", tdir, background.Index, DateTime.Now);
                                DoExport(worker, background, false);
                            }

                            if (!string.IsNullOrEmpty(background.LocalPath))
                            {
                                string result = null;
                                try
                                {
                                    result = Rain.Utils.PutFileWithKey(uploadClient, background.LocalPath, false, 1);
                                }
                                catch (Exception ex)
                                {
                                    uploadState = FAILED;
                                    failedMsg = ex.Message;
                                    worker.ReportProgress(uploadState);
                                    return;
                                }
                                if (!string.IsNullOrEmpty(result))
                                {
                                    background.URL = result;
                                }
                                else
                                {
                                    ignorable = true;
                                }
                            }
                        }
                    }
                    if (ignorable)
                    {
                        Thread.Sleep(5000);
                        if (!Conf.Config.Upload_AreAllProvidersIgnored)
                            continue;
                    }
                    // The folder is deleted only after every file has been uploaded, and before
                    // the model is posted.
                    Rain.Utils.DeleteDirectory(tdir);
                    uploadState = POSTING;
                    worker.ReportProgress(uploadState);
                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // A single 100 ms pause if the font thread is still running, not a wait for it
                    // to finish.
                    if (Rain.Utils._FontThread != null && Rain.Utils._FontThread.IsAlive)
                    {
                        Thread.Sleep(ENDED);
                    }
                    try
                    {
                        // Clears the Fonts log folder and queues a URL lookup for each listed font
                        // missing from FontUrlHash. Any exception sets IgnoreFont, which skips the
                        // wait below.
                        string logFontDir = Path.Combine(RainUtils.Utils.GetLogDirectory(), "Fonts");
                        if (Directory.Exists(logFontDir))
                        {
                            Rain.Utils.DeleteDirectory(logFontDir);
                        }

                        Globals.ThisAddIn.log("FontListCount:" + Rain.Utils.FontList.Count, Definations.LogLevel.Warnning);
                        Globals.ThisAddIn.log("FontListStr:" + string.Join("", Rain.Utils.FontList.ToArray()), Definations.LogLevel.Warnning);
                        foreach (var key in Rain.Utils.FontList)
                        {
                            if (!Globals.ThisAddIn.FontUrlHash.ContainsKey(key))
                            {
                                ThreadPool.QueueUserWorkItem(Rain.Utils.GetFontFileUrl, key);
                            }
                        }
                    }
                    catch
                    {
                        Rain.Utils.IgnoreFont = true;
                    }
                    // Polls every 100 ms until GenFontList has as many entries as FontList, unless
                    // fonts are ignored or the run stops.
                    while (Rain.Utils.FontList.Count != Rain.Utils.GenFontList.Count && !Rain.Utils.IgnoreFont)
                    {
                        if (worker.CancellationPending || Stopping)
                        {
                            e.Cancel = true;
                            return;
                        }
                        Thread.Sleep(ENDED);
                    }
                    // Only fonts with a non-empty URL are attached; with none, Fonts is set to
                    // null rather than an empty list.
                    List<CustomFont> ls = new List<CustomFont>();
                    Globals.ThisAddIn.log("FontUrlHashCount:" + Globals.ThisAddIn.FontUrlHash.Count, Definations.LogLevel.Warnning);
                    try
                    {
                        foreach (var key in Rain.Utils.FontList)
                        {
                            if (Globals.ThisAddIn.FontUrlHash.ContainsKey(key) && !string.IsNullOrEmpty(Globals.ThisAddIn.FontUrlHash[key]))
                                ls.Add(new CustomFont() { FontFamily = key, FontFile = Globals.ThisAddIn.FontUrlHash[key] });
                        }
                    }
                    catch { }
                    if (ls.Count > 0)
                    {
                        cards.Fonts = ls;
                    }
                    else
                    {
                        cards.Fonts = null;
                    }
                    // The global font caches are emptied so the next upload starts from nothing.
                    Globals.ThisAddIn.FontUrlHash.Clear();
                    Globals.ThisAddIn.FontStrHash.Clear();
                    Rain.Utils.FontList.Clear();
                    Rain.Utils.GenFontList.Clear();

                    CallRet ret = null;
                    try
                    {
                        // Posts the whole Cards model as JSON with the user's cookie. Any
                        // exception leaves ret null, which ends the run as FAILED.
                        ret = Rain.Utils.PostJSON_Proxy("/api/new_collection", Globals.ThisAddIn.ActiveUser.Cookie, null, cards, 100000, 0, 0, this);
                    }
                    catch
                    {
                    }

                    if (ret != null && ret.OK)
                    {
                        try
                        {
                            NewCardsRet result = new NewCardsRet();
                            // Fills a NewCardsRet from the response. If OK, the id is stored and
                            // Pushed selects PUSHED, a URL selects the QR branch, and neither
                            // gives FAILED. A reply that is not OK logs the response and gives
                            // UNAUTHORIZED. A parse error or an exception in this block gives
                            // FAILED.
                            JsonConvert.PopulateObject(ret.Response, result);
                            if (result.OK)
                            {
                                CardsID = result.ID;
                                if (result.Pushed)
                                {
                                    uploadState = PUSHED;
                                }
                                else if (result.URL != null)
                                {
                                    uploadState = QR_CODING;
                                    worker.ReportProgress(uploadState);
                                    // The icon is generated inside the using block while the
                                    // stream behind Image.FromStream is still open; GDI+ needs
                                    // that stream for the image's lifetime. The icon is square,
                                    // sized to the smaller side of logoPic.
                                    using (MemoryStream qrcodeStream = new MemoryStream(Rain.Utils.DownloadData(result.URL)))
                                    {
                                        Image image = Image.FromStream(qrcodeStream);
                                        if (worker.CancellationPending || Stopping)
                                        {
                                            e.Cancel = true;
                                            // Leaves the upload loop with the state still
                                            // QR_CODING, so no final report is sent.
                                            break;
                                        }
                                        this.Invoke(new MethodInvoker(delegate
                                        {
                                            try
                                            {
                                                int iconMaxPixels = logoPic.Width < logoPic.Height ? logoPic.Width : logoPic.Height;
                                                logoPic.Image = ImageUtils.GenerateIconImage(image, iconMaxPixels, iconMaxPixels);
                                            }
                                            catch { }
                                        }));
                                        uploadState = ENDED;
                                    }
                                }
                                else
                                    uploadState = FAILED;
                                _preDetails = null;
                                // Any success, PUSHED, QR_CODING or ENDED, gets a move line. There
                                // is no move when TargetID is 0 or less; otherwise the text
                                // reports whether MoveResult succeeded. An exception thrown inside
                                // MoveResult lands in the catch of this block and sets FAILED.
                                if (uploadState >= PUSHED)
                                {
                                    if (TargetID <= 0)
                                    {
                                        _preDetails = RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_SLIDES_PRESUCCESS_NOMOVE;
                                    }
                                    else if (MoveResult())
                                    {
                                        _preDetails = string.Format(RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_SLIDES_PRESUCCESS_MOVEDFORMAT, TargetName);
                                    }
                                    else
                                    {
                                        _preDetails = RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_SLIDES_PRESUCCESS_MOVEFAILED;
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    Globals.ThisAddIn.log("New Collection Failed." + Environment.NewLine + ret.Response, Definations.LogLevel.Fatal);
                                }
                                catch { }
                                uploadState = UNAUTHORIZED;
                            }
                        }
                        catch
                        {
                            uploadState = FAILED;
                        }
                    }
                    else
                    {
                        uploadState = FAILED;
                    }
                    // Every outcome set above is greater than UPLOADING, so this report is the
                    // last and the loop ends.
                    worker.ReportProgress(uploadState);
                }
            }
        }

        /// <summary>
        /// Asks the server to move the new collection, CardsID, into folder TargetID. It returns
        /// true only when the call succeeds and the response parses with OK set. Without a positive
        /// target and a positive CardsID nothing is sent and it returns false.
        /// </summary>
        private bool MoveResult()
        {
            bool ret = false;
            if (TargetID > 0 && CardsID > 0)
            {
                var arg = new
                {
                    user_id = Globals.ThisAddIn.ActiveUser.UserIdInt,
                    auth = Globals.ThisAddIn.ActiveUser.Auth,
                    version = "5.7",
                    lang = ResourcesManager.CurrentUsedCultureName,
                    op = "move",
                    type = 1,
                    ids = new int[] { CardsID },
                    source_id = 0,
                    target_id = TargetID
                };
                CallRet callRet = Utils.PostJSON_Proxy("/api/cop/ppt_change_directory", Globals.ThisAddIn.ActiveUser.Cookie, null, arg, 100000, 0, 0, null);
                if (callRet != null && callRet.OK)
                {
                    try
                    {
                        RainRet rainRet = JsonConvert.DeserializeObject<RainRet>(callRet.Response);
                        if (rainRet.OK)
                            ret = true;
                    }
                    catch { }
                }
            }
            return ret;
        }

        /// <summary>
        /// Updates the dialog from uploadWorker's reports on the UI thread. Reports are ignored
        /// after an export failure, a cancel or a close. POSTING, FAILED, UNAUTHORIZED, PUSHED,
        /// QR_CODING and ENDED set the final texts and buttons. The phase values with a positive
        /// slide number show upload progress.
        /// </summary>
        private void uploadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (cancelAll)
                return;
            if (worker.CancellationPending || Stopping)
                return;
            switch (e.ProgressPercentage)
            {
                case POSTING:
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_POSTING;
                        if (!string.IsNullOrEmpty(detailsMessage.Text))
                            detailsMessage.Text = string.Empty;
                        ResetMessageLayout();
                    }));
                    break;
                case FAILED:
                    // Upload failures offer Rerun and the second close button instead of the first
                    // close button.
                    worker.CancelAsync();
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_FAILED;
                        detailsMessage.Text = string.IsNullOrWhiteSpace(failedMsg) ? string.Empty : failedMsg;
                        ResetMessageLayout(_failedMsgIsLong);
                        closeBtn.Visible = false;
                        cancelBtn.Visible = false;
                        RerunBtn.Visible = true;
                        closeBtn2.Visible = true;
                    }));
                    break;
                case UNAUTHORIZED:
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_UNAUTHORIZED;
                        detailsMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_UNAUTHORIZED;
                        ResetMessageLayout();
                        closeBtn.Visible = true;
                        cancelBtn.Visible = false;
                        RerunBtn.Visible = false;
                        closeBtn2.Visible = false;
                    }));
                    break;
                case PUSHED:
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_PUSHED;
                        if (!string.IsNullOrEmpty(_preDetails))
                            detailsMessage.Text = _preDetails + Environment.NewLine + string.Format(RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_SLIDES_UPLOAD_PUSHEDFORMAT, Conf.Config.PRODUCT_NAME);
                        else
                            detailsMessage.Text = string.Format(RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_SLIDES_UPLOAD_PUSHEDFORMAT, Conf.Config.PRODUCT_NAME);
                        ResetMessageLayout();
                        closeBtn.Visible = true;
                        cancelBtn.Visible = false;
                        RerunBtn.Visible = false;
                        closeBtn2.Visible = false;
                        // PUSHED is turned into ENDED here, after its message is shown.
                        uploadState = ENDED;
                    }));
                    break;
                case QR_CODING:
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_QRCODING;
                        if (!string.IsNullOrEmpty(_preDetails))
                            detailsMessage.Text = _preDetails + Environment.NewLine + RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_QRCODING;
                        else
                            detailsMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_QRCODING;
                        logoPic.Visible = true;
                        ResetMessageLayout();
                        closeBtn.Visible = true;
                        cancelBtn.Visible = false;
                        RerunBtn.Visible = false;
                        closeBtn2.Visible = false;
                    }));
                    break;
                case ENDED:
                    Invoke(new MethodInvoker(delegate
                    {
                        uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_ENDED;
                        if (!string.IsNullOrEmpty(_preDetails))
                            detailsMessage.Text = _preDetails + Environment.NewLine + string.Format(RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_SLIDES_UPLOAD_ENDEDFORMAT, Conf.Config.PRODUCT_NAME);
                        else
                            detailsMessage.Text = string.Format(RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAIL_SLIDES_UPLOAD_ENDEDFORMAT, Conf.Config.PRODUCT_NAME);
                        ResetMessageLayout();
                        closeBtn.Visible = true;
                        cancelBtn.Visible = false;
                        RerunBtn.Visible = false;
                        closeBtn2.Visible = false;
                    }));
                    break;
                case PREPARING:
                case PARSING:
                case EXPORTING:
                case UPLOADING:
                    // Example: slide number 4 of a 10-slide deck shows "4" against the full count
                    // of 10. The total includes hidden slides, so the hidden slide numbers are
                    // listed after it.
                    if (e.UserState is int && (int)e.UserState > 0)
                        Invoke(new MethodInvoker(delegate
                        {
                            uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_UPLOADING;
                            string message = string.Format(RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAILFORMAT_GENERAL_UPLOADING, e.UserState.ToString(), _Pres.Slides.Count);
                            if (hiddenSlides.Count > 0)
                            {
                                StringBuilder sbHideSlideIndex = new StringBuilder();
                                for (var i = 0; i < hiddenSlides.Count; i++)
                                    sbHideSlideIndex.Append(string.Format(RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAILFORMAT_GENERAL_UPLOADING_HIDENITEM, hiddenSlides[i]));
                                // The hidden items are joined and their last character dropped
                                // before the list is placed into the hidden-slides format.
                                detailsMessage.Text = string.Format("{1}{0}{2}", Environment.NewLine, message, string.Format(RainData.Properties.Resources.String_UPLOAD_PROGRESSDETAILFORMAT_GENERAL_UPLOADING_HIDENINFO, sbHideSlideIndex.ToString(0, sbHideSlideIndex.Length - 1)));
                            }
                            else
                                detailsMessage.Text = message;
                            ResetMessageLayout();
                        }));
                    break;
                default:
                    break;
            }
        }

        private void uploadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Places the two labels in one of two layouts. With the logo visible, the message panel
        /// ends at the logo's left edge, text is left-aligned, the title is at the top and the
        /// details start 10 px below it. Without the logo, the panel reaches the logo's right edge
        /// and text is centered. The title's bottom sits at MainPanel's vertical middle, converted
        /// to MessagePanel coordinates. longDetails lifts the title by its own height, and the
        /// details go 10 px below the title unless already 10–20 px below.
        /// </summary>
        private void ResetMessageLayout(bool longDetails = false)
        {
            if (logoPic.Visible)
            {
                if (MessagePanel.Right > logoPic.Left)
                    MessagePanel.Width = logoPic.Left - MessagePanel.Left;
                if (uploadMessage.TextAlign != ContentAlignment.TopLeft)
                    uploadMessage.TextAlign = ContentAlignment.TopLeft;
                if (detailsMessage.TextAlign != ContentAlignment.TopLeft)
                    detailsMessage.TextAlign = ContentAlignment.TopLeft;
                if (uploadMessage.Top > 0)
                    uploadMessage.Top = 0;
                if (detailsMessage.Top > uploadMessage.Bottom + 10)
                {
                    detailsMessage.Top = uploadMessage.Bottom + 10;
                    detailsMessage.Height = MessagePanel.Height - detailsMessage.Top - 1;
                }
            }
            else
            {
                if (MessagePanel.Right < logoPic.Right)
                    MessagePanel.Width = logoPic.Right - MessagePanel.Left;
                if (uploadMessage.TextAlign != ContentAlignment.TopCenter)
                    uploadMessage.TextAlign = ContentAlignment.TopCenter;
                if (detailsMessage.TextAlign != ContentAlignment.TopCenter)
                    detailsMessage.TextAlign = ContentAlignment.TopCenter;
                // Example: MainPanel height 200 and MessagePanel top 40 give centerY 60. A 20 px
                // title whose bottom is above 60 gets top 41 and bottom 61.
                int centerY = MainPanel.Height / 2 - MessagePanel.Top;
                if (uploadMessage.Bottom < centerY)
                    uploadMessage.Top = centerY + 1 - uploadMessage.Height;
                if (longDetails)
                    uploadMessage.Top -= uploadMessage.Height;
                if (detailsMessage.Top < uploadMessage.Bottom + 10 || detailsMessage.Top > uploadMessage.Bottom + 20)
                {
                    detailsMessage.Top = uploadMessage.Bottom + 10;
                    detailsMessage.Height = MessagePanel.Height - detailsMessage.Top - 1;
                }
            }
        }

        /// <summary>
        /// Shared by both close buttons; FormClosing decides whether the close goes ahead.
        /// </summary>
        private void closeBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Refuses to close while neither close button is visible, so the dialog cannot be
        /// dismissed mid-run. An allowed close sets the flag behind Stopping and detaches every
        /// worker handler. It then marks the scratch presentation as saved, so closing it raises no
        /// save prompt, and closes it.
        /// </summary>
        private void UploadForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!(closeBtn.Visible || closeBtn2.Visible))
            {
                e.Cancel = true;
                return;
            }
            _closeFormPending = true;
            this.cardsWorker.DoWork -= new System.ComponentModel.DoWorkEventHandler(this.cardsWorker_DoWork);
            this.cardsWorker.ProgressChanged -= new System.ComponentModel.ProgressChangedEventHandler(this.cardsWorker_ProgressChanged);
            this.cardsWorker.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(this.cardsWorker_RunWorkerCompleted);
            this.uploadWorker.DoWork -= new System.ComponentModel.DoWorkEventHandler(this.uploadWorker_DoWork);
            this.uploadWorker.ProgressChanged -= new System.ComponentModel.ProgressChangedEventHandler(this.uploadWorker_ProgressChanged);
            this.uploadWorker.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(this.uploadWorker_RunWorkerCompleted);
            this.exportWorker.DoWork -= new System.ComponentModel.DoWorkEventHandler(this.exportWorker_DoWork);
            this.exportWorker.ProgressChanged -= new System.ComponentModel.ProgressChangedEventHandler(this.exportWorker_ProgressChanged);
            this.exportWorker.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(this.exportWorker_RunWorkerCompleted);
            if (clipBoardPres != null)
            {
                try { clipBoardPres.Saved = MsoTriState.msoTrue; }
                catch { }

                try
                {
                    clipBoardPres.Close();
                }
                catch { }

                clipBoardPres = null;
            }
        }

        /// <summary>
        /// Sets the flag behind Stopping, which the workers and helper threads poll, and requests
        /// cancellation of all three workers. The close button is shown so FormClosing lets the
        /// dialog close.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            _cancellationPending = true;
            closeBtn.Visible = true;
            this.cardsWorker.CancelAsync();
            this.uploadWorker.CancelAsync();
            this.exportWorker.CancelAsync();
            uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_CANCELLED;
            detailsMessage.Text = string.Empty;
            ResetMessageLayout();
            cancelBtn.Visible = false;
        }

        /// <summary>
        /// Restarts after an upload failure on the same presentation. It resets the buttons,
        /// messages, state, queue, background table, indexes and temporary folder, then starts
        /// cardsWorker directly without the delay timer. Clearing backgroundTable makes every
        /// background export again.
        /// </summary>
        private void RerunBtn_Click(object sender, EventArgs e)
        {
            closeBtn.Visible = false;
            cancelBtn.Visible = true;
            RerunBtn.Visible = false;
            closeBtn2.Visible = false;
            uploadMessage.Text = RainData.Properties.Resources.String_UPLOAD_PROGRESSMSG_GENERAL_INITIALIZING;
            detailsMessage.Text = string.Empty;
            ResetMessageLayout();
            uploadState = INITIAL;
            uploadQueue.Clear();
            backgroundTable.Clear();
            exportIndex = uploadIndex = 0;
            tdir = Rain.Utils.GetTemporaryDirectory();
            cardsWorker.RunWorkerAsync();
        }

        /// <summary>
        /// True after Cancel or an allowed close. Every worker loop, the helper threads and the
        /// progress handlers check it.
        /// </summary>
        private bool Stopping
        {
            get
            {
                return _cancellationPending || _closeFormPending;
            }
        }

        private void UploadForm_Paint(object sender, PaintEventArgs e)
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
        /// Designer setup. It builds the controls, applies the default resources and wires every
        /// handler. All three workers are set to report progress and support cancellation, which
        /// ReportProgress and CancelAsync require. Both close buttons share closeBtn_Click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadForm));
            this.cardsWorker = new System.ComponentModel.BackgroundWorker();
            this.logoPic = new System.Windows.Forms.PictureBox();
            this.uploadWorker = new System.ComponentModel.BackgroundWorker();
            this.exportWorker = new System.ComponentModel.BackgroundWorker();
            this.uploadMessage = new System.Windows.Forms.Label();
            this.detailsMessage = new System.Windows.Forms.Label();
            this.closeBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.RerunBtn = new System.Windows.Forms.Button();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.MessagePanel = new System.Windows.Forms.Panel();
            this.closeBtn2 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.logoPic)).BeginInit();
            this.MainPanel.SuspendLayout();
            this.MessagePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // cardsWorker
            // 
            this.cardsWorker.WorkerReportsProgress = true;
            this.cardsWorker.WorkerSupportsCancellation = true;
            this.cardsWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.cardsWorker_DoWork);
            this.cardsWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.cardsWorker_ProgressChanged);
            this.cardsWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.cardsWorker_RunWorkerCompleted);
            // 
            // logoPic
            // 
            resources.ApplyResources(this.logoPic, "logoPic");
            this.logoPic.BackColor = System.Drawing.Color.FromArgb(249, 249, 249);
            this.logoPic.Image = RainData.Properties.Resources.RainClassroom;
            this.logoPic.Name = "logoPic";
            this.logoPic.TabStop = false;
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
            // uploadMessage
            // 
            resources.ApplyResources(this.uploadMessage, "uploadMessage");
            this.uploadMessage.BackColor = System.Drawing.Color.Transparent;
            this.uploadMessage.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.uploadMessage.Name = "uploadMessage";
            // 
            // detailsMessage
            // 
            resources.ApplyResources(this.detailsMessage, "detailsMessage");
            this.detailsMessage.BackColor = System.Drawing.Color.Transparent;
            this.detailsMessage.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.detailsMessage.Name = "detailsMessage";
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
            // RerunBtn
            // 
            resources.ApplyResources(this.RerunBtn, "RerunBtn");
            this.RerunBtn.BackColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.RerunBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.RerunBtn.ForeColor = System.Drawing.Color.White;
            this.RerunBtn.Name = "RerunBtn";
            this.RerunBtn.UseVisualStyleBackColor = false;
            this.RerunBtn.Click += new System.EventHandler(this.RerunBtn_Click);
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
            // closeBtn2
            // 
            resources.ApplyResources(this.closeBtn2, "closeBtn2");
            this.closeBtn2.BackColor = System.Drawing.Color.White;
            this.closeBtn2.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.closeBtn2.ForeColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.closeBtn2.Name = "closeBtn2";
            this.closeBtn2.UseVisualStyleBackColor = false;
            this.closeBtn2.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // UploadForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.closeBtn2);
            this.Controls.Add(this.RerunBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.MainPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UploadForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UploadForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UploadForm_FormClosed);
            this.Load += new System.EventHandler(this.UploadForm_Load);
            this.Shown += new System.EventHandler(this.UploadForm_Shown);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UploadForm_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.logoPic)).EndInit();
            this.MainPanel.ResumeLayout(false);
            this.MessagePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
