/*
 * Shows a small progress dialog that fetches question ids from the server and inserts one slide
 * per question into the given PowerPoint presentation, reporting each stage in two labels. The
 * constructors record one of two lookup inputs (a temporary key, or an open id plus paper id) and
 * create a background thread that is only started from Load, once the window exists. That thread
 * runs InsertQuestions, which marshals every label and button change back to the UI thread with
 * Invoke and chains each new slide after the previous one. Cancel aborts the thread, and whichever
 * catch block is active reports how many slides were inserted. ApplyResources relocalizes the
 * controls while keeping the text and button state set at run time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using Newtonsoft.Json;
using RainData.Properties;
using Rain;
using Rain.Data;
using Rain.Definations;

namespace Rain.Problem
{
    internal partial class QuestionsProgressForm : RainForms.ShadowForm
    {
        /// <summary>
        /// Target presentation for the inserted slides; it is stored here and used nowhere else in
        /// this class.
        /// </summary>
        private Presentation _activePres = null;
        /// <summary>
        /// The lookup inputs: _quesIdsTempKey for the temp-key lookup, or the
        /// _quesOpenId/_quesPaperId pair for the paper lookup. Each constructor sets one mode and
        /// nulls the other.
        /// </summary>
        private string _quesIdsTempKey = null;
        private string _quesOpenId = null;
        private string _quesPaperId = null;

        /// <summary>
        /// Worker running InsertQuestions. It is a background thread, so it does not keep the
        /// process alive, and CancelBtn_Click stops it with Abort.
        /// </summary>
        private Thread _insertQuesThread = null;

        /// <summary>
        /// Cast to ProblemFrom and passed to slide creation to record where the inserted problems
        /// came from.
        /// </summary>
        public int From { get; set; }
        /// <summary>
        /// Temp-key mode: InsertQuestions resolves the ids through the temporary key.
        /// </summary>
        public QuestionsProgressForm(Presentation activePres, string quesIdsTempKey, int from = 0)
        {
            From = from;
            _activePres = activePres;
            _quesIdsTempKey = quesIdsTempKey;
            _quesOpenId = null;
            _quesPaperId = null;

            InitializeComponent();

            try
            {
                // The thread is only created here; starting it is deferred to Load because the
                // worker calls Invoke, which needs the form's window handle.
                _insertQuesThread = new Thread(InsertQuestions);
                _insertQuesThread.IsBackground = true;
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("QuestionsProgressForm.ctor _insertQuesThread Error: " + ex.ToString());
            }
        }
        /// <summary>
        /// Paper mode: InsertQuestions resolves the ids from the open id and paper id, and both
        /// must be non-empty or the worker reports a fetch failure.
        /// </summary>
        public QuestionsProgressForm(Presentation activePres, string quesOpenId, string quesPaperId, int from = 0)
        {
            From = from;
            _activePres = activePres;
            _quesIdsTempKey = null;
            _quesOpenId = quesOpenId;
            _quesPaperId = quesPaperId;

            InitializeComponent();

            try
            {
                _insertQuesThread = new Thread(InsertQuestions);
                _insertQuesThread.IsBackground = true;
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("QuestionsProgressForm.ctor _insertQuesThread Error: " + ex.ToString());
            }
        }
        /// <summary>
        /// Runs once the window exists, so the worker's first Invoke can reach the UI thread.
        /// </summary>
        private void QuestionsProgressForm_Load(object sender, EventArgs e)
        {
            // 加载当前语言版本资源
            ApplyResources();

            // Subscribes to a static event; FormClosed removes this handler again.
            ResourcesManager.CultureChanged += new EventHandler(ResourcesManager_CultureChanged);

            SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTBEGIN);
            SetTips("");
            // Only Cancel is offered while work is in progress; OK appears once the worker
            // finishes, fails or is cancelled.
            ShowBtns(true, false);

            try
            {
                _insertQuesThread.Start();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("QuestionsProgressForm_Load _insertQuesThread Error: " + ex.ToString());
            }
        }

        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }

        /// <summary>
        /// Reloads localized layout and text for the current culture without losing runtime state.
        /// Each label's text is saved before the resources overwrite it and written back if it
        /// changed, and button visibility is saved and re-applied through ShowBtns so the buttons
        /// are positioned again.
        /// </summary>
        internal void ApplyResources()
        {
            try
            {
                // The CultureChanged event may be raised on another thread, so the call is
                // re-entered on the UI thread and this invocation returns.
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(() =>
                    {
                        ApplyResources();
                    }));
                    return;
                }
                // 加载当前语言版本资源
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuestionsProgressForm));
                System.Globalization.CultureInfo culture = ResourcesManager.CurrentResourcesCulture;

                SuspendLayout();

                // ApplyResources would replace the progress text with the designer default, so a
                // differing value is put back.
                string str = MessageLabel.Text;
                resources.ApplyResources(MessageLabel, "MessageLabel", culture);
                if (str != MessageLabel.Text)
                {
                    SetMessage(str);
                }

                str = TipsLabel.Text;
                resources.ApplyResources(TipsLabel, "TipsLabel", culture);
                if (str != TipsLabel.Text)
                {
                    // Passes the current _longTips so a restore keeps the long-tips layout that is
                    // re-done below.
                    SetTips(str, _longTips);
                }

                // Applying resources to the buttons resets their Visible and Left values, so the
                // visibility is captured first and ShowBtns redoes the layout.
                bool showCancel = CancelBtn.Visible;
                bool showOK = OKBtn.Visible;
                resources.ApplyResources(OKBtn, "OKBtn", culture);
                resources.ApplyResources(CancelBtn, "CancelBtn", culture);
                ShowBtns(showCancel, showOK);

                resources.ApplyResources(this, "$this", culture);
                ResumeLayout(false);

                // Long-tips layout: MessageLabel takes a third of the form height and TipsLabel
                // starts 10 pixels below it but keeps its old bottom. Example: Height 300 and
                // MessageLabel.Top 20 give MessageLabel.Bottom 120 and TipsLabel.Top 130; an old
                // TipsLabel.Bottom of 250 then gives TipsLabel.Height 120.
                if (_longTips)
                {
                    MessageLabel.Height = Height / 3;
                    int bottom = TipsLabel.Bottom;
                    TipsLabel.Top = MessageLabel.Bottom + 10;
                    TipsLabel.Height = bottom - TipsLabel.Top;
                    TipsLabel.ForeColor = MessageLabel.ForeColor;
                }
            }
            catch { }
        }

        private void QuestionsProgressForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removes the handler from the static event; otherwise the event keeps a reference to
            // this closed form and later culture changes would call ApplyResources on it.
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }

        private void SetMessage(string msg)
        {
            MessageLabel.Text = msg;
        }

        /// <summary>
        /// Records whether the current tips use the long layout, so ApplyResources can restore both
        /// the text and that layout.
        /// </summary>
        private bool _longTips = false;
        /// <summary>
        /// Every call resets the long-tips flag, so a call without the second argument switches
        /// back to the normal layout.
        /// </summary>
        private void SetTips(string tips, bool longTips = false)
        {
            _longTips = longTips;
            TipsLabel.Text = tips;
        }

        /// <summary>
        /// Shows the requested buttons right-aligned to TipsLabel.Right. Both flags false hides
        /// both buttons; a lone button sits flush with TipsLabel's right edge.
        /// </summary>
        private void ShowBtns(bool showCancel, bool showOK = true)
        {
            if (showOK && showCancel)
            {
                OKBtn.Visible = true;
                CancelBtn.Visible = true;
                // Example: TipsLabel.Right 400 and both buttons 80 wide give right = 400 - 80 - 80
                // - 10 = 230, so OK spans 230–310 and Cancel spans 320–400 with a 10-pixel gap.
                int right = TipsLabel.Right - OKBtn.Width - CancelBtn.Width - 10;
                OKBtn.Left = right;
                CancelBtn.Left = right + OKBtn.Width + 10;
            }
            else if (showOK)
            {
                OKBtn.Visible = true;
                CancelBtn.Visible = false;
                OKBtn.Left = TipsLabel.Right - OKBtn.Width;
            }
            else if (showCancel)
            {
                OKBtn.Visible = false;
                CancelBtn.Visible = true;
                CancelBtn.Left = TipsLabel.Right - CancelBtn.Width;
            }
            else
            {
                OKBtn.Visible = false;
                CancelBtn.Visible = false;
            }
        }

        /// <summary>
        /// Setting DialogResult closes a form shown with ShowDialog; the worker also calls this
        /// directly to close the form after a single-question import.
        /// </summary>
        private void OKBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Hides both buttons so cancel can't be pressed twice. The abort raises
        /// ThreadAbortException inside InsertQuestions, whose catch blocks show the canceled
        /// message, the inserted count and a close button.
        /// </summary>
        private void CancelBtn_Click(object sender, EventArgs e)
        {
            ShowBtns(false);
            _insertQuesThread.Abort();
        }

        private void QuestionsProgressForm_Paint(object sender, PaintEventArgs e)
        {
            // Draws a one-pixel frame around the borderless form. The size is Width - 1 by Height
            // - 1 because DrawRectangle also paints the pixel at the far edge, so the full size
            // would fall outside the client area.
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(0xFF, 0x3D, 0x7B, 0xFF), 1), 0, 0, Width - 1, Height - 1);
        }

        /// <summary>
        /// Worker body, which runs in three phases: resolve the question ids, stop with a message
        /// if that fails, then import each id and add a slide for it. It never touches controls
        /// directly; every UI change goes through a synchronous Invoke, so each status text is
        /// shown before the next network call starts.
        /// </summary>
        private void InsertQuestions()
        {
            // qIds collects the resolved ids. A non-null errMsg after the first phase ends the run
            // with the canceled message and errMsg as the tips.
            List<string> qIds = new List<string>();
            string errMsg = null;

            try
            {
                Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_GETTINGQUESTION);
                    }
                    catch { }
                }));

                // Get Idss
                RainUser user = Globals.ThisAddIn.ActiveUser;

                // Paper mode takes precedence when both the open id and the paper id are
                // non-empty; the temp-key branch is reached only otherwise.
                if (!string.IsNullOrEmpty(_quesOpenId) && !string.IsNullOrEmpty(_quesPaperId))
                {
                    var jsonobj = new
                    {
                        user_id = user.UserIdInt,
                        user_token = user.Auth,
                        api_revision = "5.2",
                        lang = ResourcesManager.CurrentUsedCultureName,
                        open_id = _quesOpenId,
                        paper_id = _quesPaperId,
                    };
                    // Passes 100 * 1000 as the last argument, compared with 8 * 1000 for the
                    // temp-key request below.
                    CallRet ret = Utils.PostJSON_V3("/c27/external/xuekewang/ppt_download_papers/",
                        Globals.ThisAddIn.ActiveUser.Cookie, null, jsonobj, 100 * 1000);
                    if (ret != null && ret.OK)
                    {
                        try
                        {
                            Globals.ThisAddIn.log("Get problem ids in library with open_id & paper_id: " + ret.Response, LogLevel.Debug);
                            TempIds3Ret retobj = new TempIds3Ret();
                            JsonConvert.PopulateObject(ret.Response, retobj);
                            // A successful reply with no ids adds nothing and sets no error, so
                            // the run goes straight to the completion message with 0 inserted.
                            if (retobj.OK)
                            {
                                if (retobj.data != null && retobj.data.problem_ids != null && retobj.data.problem_ids.Count > 0)
                                {
                                    qIds.AddRange(retobj.data.problem_ids);
                                }
                            }
                            else
                            {
                                // Prefers the server's msg text; otherwise it shows the raw code
                                // and success values so the failure still has some text.
                                if (!string.IsNullOrEmpty(retobj.msg))
                                {
                                    errMsg = retobj.msg;
                                }
                                else
                                {
                                    errMsg = string.Format("code: {0}, success: {1}", retobj.code, retobj.success);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Globals.ThisAddIn.log("Get problem ids in library with open_id & paper_id Error (Deserialize): " + ex.ToString());
                            errMsg = RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL;
                        }
                    }
                    else
                    {
                        errMsg = RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL;
                    }
                }
                else if (!string.IsNullOrEmpty(_quesIdsTempKey))
                {
                    var jsonobj = new
                    {
                        user_id = user.UserIdInt,
                        user_token = user.Auth,
                        api_revision = "5.2",
                        lang = ResourcesManager.CurrentUsedCultureName,
                        temp_key = _quesIdsTempKey
                    };
                    // Same flow as the paper branch, but the reply type is TempIdsRet and the ids
                    // are read from template_ids.
                    CallRet ret = Utils.PostJSON_V3("/c27/external/xuekewang/get_ppt_temp_template_ids/",
                        Globals.ThisAddIn.ActiveUser.Cookie, null, jsonobj, 8 * 1000);
                    if (ret != null && ret.OK)
                    {
                        try
                        {
                            Globals.ThisAddIn.log("Get problem ids in library with temp_key: " + ret.Response, LogLevel.Debug);
                            TempIdsRet retobj = new TempIdsRet();
                            JsonConvert.PopulateObject(ret.Response, retobj);
                            if (retobj.OK)
                            {
                                if (retobj.data != null && retobj.data.template_ids != null && retobj.data.template_ids.Count > 0)
                                {
                                    qIds.AddRange(retobj.data.template_ids);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(retobj.msg))
                                {
                                    errMsg = retobj.msg;
                                }
                                else
                                {
                                    errMsg = string.Format("code: {0}, success: {1}", retobj.code, retobj.success);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Globals.ThisAddIn.log("Get problem ids in library with temp_key Error (Deserialize): " + ex.ToString());
                            errMsg = RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL;
                        }
                    }
                    else
                    {
                        errMsg = RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL;
                    }
                }
                else
                {
                    // Neither lookup input is usable, for example the temp-key constructor was
                    // given an empty key.
                    Globals.ThisAddIn.log(string.Format("Get problem ids in library Error. temp_key={0}, open_id={1}, paper_id={2}.",
                        _quesIdsTempKey, _quesOpenId, _quesPaperId));
                    errMsg = "Fetch paper failed.";
                }
            }
            catch (ThreadAbortException)
            {
                // An abort during the id lookup comes here: nothing has been inserted yet, so the
                // result shows 0.
                Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTCANCELED);
                        SetTips(string.Format(RainData.Properties.Resources.String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT, 0));

                        // Turns OK into a Close button that is as wide as Cancel, then shows it
                        // alone in Cancel's place.
                        if (OKBtn.Width != CancelBtn.Width)
                        {
                            OKBtn.Width = CancelBtn.Width;
                            OKBtn.Text = RainData.Properties.Resources.String_GENERAL_CLOSE;
                        }
                        ShowBtns(false, true);
                    }
                    catch { }
                }));
                return;
            }
            catch (Exception ex)
            {
                // Errors from the request calls themselves (as opposed to bad replies) are logged
                // and reported as a generic communication failure.
                Globals.ThisAddIn.log("Get Template Ids in question library Error (Web Request): " + ex.ToString());
                errMsg = RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL;
            }

            if (!string.IsNullOrEmpty(errMsg))
            {
                Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTCANCELED);
                        SetTips(errMsg);

                        if (OKBtn.Width != CancelBtn.Width)
                        {
                            OKBtn.Width = CancelBtn.Width;
                            OKBtn.Text = RainData.Properties.Resources.String_GENERAL_CLOSE;
                        }
                        ShowBtns(false, true);
                    }
                    catch { }
                }));
                return;
            }

            // Insert Question Slid into Presentation
            try
            {
                int countInserted = 0;
                // Each id is imported by its own request, so a failure on one question is logged
                // and the loop moves on to the next id.
                if (qIds.Count > 0)
                {
                    // Last slide inserted so far; each new slide is created after it, so the
                    // slides keep the order of qIds. It stays at the last success when a question
                    // fails.
                    Slide afterSlide = null;
                    for (int i = 0; i < qIds.Count; i++)
                    {
                        Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_GETTINGQUESTION);
                            }
                            catch { }
                        }));

                        // Progress text is shown only for batches; it passes the number inserted
                        // so far and the total. For 3 ids, the passes show 0, 1 and 2 if all
                        // succeed.
                        if (qIds.Count > 1)
                        {
                            Invoke(new MethodInvoker(() =>
                            {
                                try
                                {
                                    SetTips(string.Format(RainData.Properties.Resources.String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTINGPROGRESS, countInserted, qIds.Count));
                                }
                                catch { }
                            }));
                        }
                        try
                        {
                            RainUser user = Globals.ThisAddIn.ActiveUser;

                            // Sends a one-element template_ids array, so the reply is expected to
                            // hold a single problem, and only problem_list[0] is used.
                            var jsonobj = new
                            {
                                user_id = user.UserIdInt,
                                user_token = user.Auth,
                                api_revision = "5.2",
                                lang = ResourcesManager.CurrentUsedCultureName,
                                template_ids = new string[] { qIds[i] }
                            };

                            CallRet ret = Utils.PostJSON_V3("/c27/online_courseware/problem_library/ppt_batch_import_problems/",
                                Globals.ThisAddIn.ActiveUser.Cookie, null, jsonobj, 30 * 1000);

                            if (ret != null && ret.OK)
                            {
                                Invoke(new MethodInvoker(() =>
                                {
                                    try
                                    {
                                        SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_PARSINGQUESTION);
                                    }
                                    catch { }
                                }));

                                try
                                {
                                    // Get Temp Problems data
                                    TempProblemsRet problemsRet = new TempProblemsRet();
                                    JsonConvert.PopulateObject(ret.Response, problemsRet);

                                    // A reply that fails any of these checks adds no slide and is
                                    // not counted.
                                    if (problemsRet.OK && problemsRet.data != null && problemsRet.data.problem_list != null &&
                                        problemsRet.data.problem_list.Count > 0 && problemsRet.data.problem_list[0] != null)
                                    {
                                        // Build Problem Slides to inserted
                                        Slide slide = null;
                                        HtmlParseResult parseResult = null;
                                        LibQuestion quesObj = null;
                                        try
                                        {
                                            parseResult = new HtmlParseResult();

                                            quesObj = problemsRet.data.problem_list[0];
                                            // Builds the slide content in steps: parse the texts
                                            // into parseResult, process its resources, then create
                                            // the slide. The status label is updated before each
                                            // slow step.
                                            Globals.ThisAddIn.LibQue2ProblemSlide_Texts(quesObj, ref parseResult);
                                            if (parseResult != null)
                                            {
                                                Invoke(new MethodInvoker(() =>
                                                {
                                                    try
                                                    {
                                                        SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_PROCESSINGPICTURES);
                                                    }
                                                    catch { }
                                                }));
                                                Globals.ThisAddIn.LibQue2ProblemSlide_ProcessResources(parseResult);
                                            }

                                            Invoke(new MethodInvoker(() =>
                                            {
                                                try
                                                {
                                                    SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTINGQUESTION);
                                                }
                                                catch { }
                                            }));
                                            // Returns null on failure like the catch below does,
                                            // and the slide is counted only if it is non-null.
                                            slide = Globals.ThisAddIn.LibQue2ProblemSlide_Create(quesObj, afterSlide, parseResult, (ProblemFrom)From);
                                        }
                                        catch (ThreadAbortException ex)
                                        {
                                            // Listed before the general catch so an abort isn't
                                            // logged as an import failure and reaches the
                                            // per-question handler that reports the inserted
                                            // count.
                                            throw ex;
                                        }
                                        catch (Exception ex)
                                        {
                                            slide = null;
                                            Globals.ThisAddIn.log("Import Question Failed. " + ex.ToString());
                                        }
                                        finally
                                        {
                                            // Runs on success, failure and abort alike, so
                                            // resources set up for one question are released
                                            // before the next one starts.
                                            if (parseResult != null)
                                            {
                                                // 无论成功与否，都要做资源释放
                                                Globals.ThisAddIn.LibQue2ProblemSlide_ReleaseResources(parseResult);
                                            }
                                        }

                                        if (slide != null)
                                        {
                                            afterSlide = slide;
                                            countInserted++;
                                        }
                                    }
                                }
                                catch (ThreadAbortException ex)
                                {
                                    // Passes the abort on to the catch below instead of logging it
                                    // as a parse error.
                                    throw ex;
                                }
                                catch (Exception ex)
                                {
                                    Globals.ThisAddIn.log("Import Problem Error (Deserialize): " + ex.ToString());
                                }
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // Cancel during the loop: reports countInserted, the number of slides
                            // already added, which stay in the presentation.
                            Invoke(new MethodInvoker(() =>
                            {
                                try
                                {
                                    SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTCANCELED);
                                    SetTips(string.Format(RainData.Properties.Resources.String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT, countInserted));

                                    if (OKBtn.Width != CancelBtn.Width)
                                    {
                                        OKBtn.Width = CancelBtn.Width;
                                        OKBtn.Text = RainData.Properties.Resources.String_GENERAL_CLOSE;
                                    }
                                    ShowBtns(false, true);
                                }
                                catch { }
                            }));
                            return;
                        }
                        catch (Exception ex)
                        {
                            // Logged only, and the loop continues with the next id.
                            Globals.ThisAddIn.log("Import Problem Error (Web Request): " + ex.ToString());
                        }
                    }

                    // Only one question
                    if (qIds.Count == 1 && afterSlide != null)
                    {
                        // Single-question case: selects the new slide, runs ProcessSlideProblem on
                        // it and closes the dialog instead of showing the summary. The flag is
                        // read after Invoke returns, which is safe because Invoke waits for the
                        // delegate to finish.
                        bool closed = false;
                        Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                if (afterSlide != null)
                                {
                                    afterSlide.Select();
                                    Globals.ThisAddIn.ProcessSlideProblem(afterSlide);
                                }
                            }
                            catch { }

                            try
                            {
                                // If closing throws, closed stays false and the normal completion
                                // summary is shown instead.
                                OKBtn_Click(null, null);
                                closed = true;
                            }
                            catch { }
                        }));
                        if (closed)
                        {
                            return;
                        }
                    }
                }
                // Reached after a batch, after a single question that failed to insert, or when no
                // ids were returned.
                Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTCOMPLETED);
                        SetTips(string.Format(RainData.Properties.Resources.String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT, countInserted));

                        // Widens OK to 7/5 of Cancel's width for the final button, e.g. a Cancel
                        // width of 80 gives 80 * 7 / 5 = 112. The text is replaced only when the
                        // width differs.
                        int width = CancelBtn.Width * 7 / 5;
                        if (OKBtn.Width != width)
                        {
                            OKBtn.Width = width;
                            OKBtn.Text = RainData.Properties.Resources.String_GENERAL_OK2;
                        }
                        ShowBtns(false, true);
                    }
                    catch { }
                }));
            }
            catch { }
        }
    }
}
