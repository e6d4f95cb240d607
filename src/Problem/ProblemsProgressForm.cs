/*
 * Shows a progress dialog while AI-generated questions from a JSON string are inserted as slides
 * into the active PowerPoint presentation on a background thread. The constructor stores the JSON
 * and the mode flags and creates the worker thread. Load sets the starting message and then starts
 * the thread. InsertQuestions parses the questions, looks up the target slide through the add-in
 * dispatcher, and inserts each question. It sends status text and button changes back to the form
 * through Invoke. Cancel aborts the worker, and ApplyResources re-localizes the controls when the
 * culture changes while keeping the text and buttons set at run time.
 */
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Rain.CardsAI;
using RainData.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Problem
{
    internal class ProblemsProgressForm : RainForms.ShadowForm
    {
        /// <summary>
        /// Holds a JSON array of questions when _multiQues is true, or a single question object
        /// when it is false.
        /// </summary>
        private string _quesJson;
        /// <summary>
        /// Selects between parsing an array, where each question carries its own slide index, and
        /// inserting one question after the current slide.
        /// </summary>
        private bool _multiQues;
        /// <summary>
        /// Read only in the single-question path: when set, the slide the question was inserted
        /// after is deleted afterwards, so the new question replaces it.
        /// </summary>
        private bool _changeCurProb;
        /// <summary>
        /// Created in the constructor but not started until Load. IsBackground means it does not
        /// keep the process alive on its own.
        /// </summary>
        Thread _insertQuesThread;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label MessageLabel;
        private System.Windows.Forms.Label TipsLabel;
        private System.Windows.Forms.Button OKBtn;
        private System.Windows.Forms.Button CancelBtn;

        /// <summary>
        /// from is only stored in From; nothing in this form reads it back.
        /// </summary>
        public ProblemsProgressForm(string questionsJson, bool multiQues, bool changeCurProb, int from = 1)
        {
            From = from;
            _quesJson = questionsJson;
            _multiQues = multiQues;
            _changeCurProb = changeCurProb;

            InitializeComponent();

            try
            {
                // The thread is only created here. Starting it in Load means the form's Invoke
                // calls from the worker target a form that is already being shown.
                _insertQuesThread = new Thread(InsertQuestions);
                _insertQuesThread.IsBackground = true;
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("ProblemsProgressForm.ctor _insertQuesThread Error: " + ex.ToString(), Definations.LogLevel.Fatal);
            }
        }

        public int From { get; set; } = 1;

        private void ProblemsProgressForm_Load(object sender, EventArgs e)
        {
            ApplyResources();
            // Paired with the removal in FormClosed, so a closed form stops reacting to culture
            // changes.
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;

            SetMessage(Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTBEGIN);
            SetTips("", false);
            // Only Cancel is offered at the start, because OK would end the dialog before
            // insertion finishes.
            ShowBtns(true, false);

            try
            {
                // If Start fails, the error is logged and the dialog keeps its starting message
                // with only Cancel visible.
                _insertQuesThread.Start();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("ProblemsProgressForm_Load _insertQuesThread Error: " + ex.ToString(), Definations.LogLevel.Fatal);
            }
        }

        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }

        /// <summary>
        /// Can be raised from any thread. Off the UI thread, it calls itself again through Invoke
        /// and waits, so all control changes happen on the UI thread.
        /// </summary>
        internal void ApplyResources()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        ApplyResources();
                    }));
                }
                else
                {
                    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProblemsProgressForm));
                    var culture = ResourcesManager.CurrentResourcesCulture;
                    this.SuspendLayout();

                    // Applying resources resets a label to its resource text. If that differs from
                    // what was showing, the previous run-time text is put back unchanged.
                    var _preContent = MessageLabel.Text;
                    resources.ApplyResources(this.MessageLabel, "MessageLabel", culture);
                    if (_preContent != MessageLabel.Text)
                    {
                        this.SetMessage(_preContent);
                    }
                    _preContent = TipsLabel.Text;
                    resources.ApplyResources(this.TipsLabel, "TipsLabel", culture);
                    if (_preContent != TipsLabel.Text)
                    {
                        // Passing _longTips keeps the long-tips layout flag, because SetTips
                        // overwrites it on every call.
                        this.SetTips(_preContent, _longTips);
                    }

                    // Visibility is captured before the button resources reset it. ShowBtns then
                    // restores it and recomputes the left positions from TipsLabel.Right.
                    var _preShowCancel = this.CancelBtn.Visible;
                    var _preShowOK = this.OKBtn.Visible;
                    resources.ApplyResources(this.OKBtn, "OKBtn", culture);
                    resources.ApplyResources(this.CancelBtn, "CancelBtn", culture);
                    this.ShowBtns(_preShowCancel, _preShowOK);

                    resources.ApplyResources(this, "$this", culture);
                    this.ResumeLayout(false);

                    // Runs after the form's own resources, which may reset sizes. The message
                    // takes a third of the form height; for example, a form 300 high gives a
                    // message 100 high. The tips label starts 10 px below it, keeps its old bottom
                    // edge, and takes the message color.
                    if (_longTips)
                    {
                        this.MessageLabel.Height = this.Height / 3;
                        var _preBottom = this.TipsLabel.Bottom;
                        this.TipsLabel.Top = this.MessageLabel.Bottom + 10;
                        this.TipsLabel.Height = _preBottom - this.TipsLabel.Top;
                        this.TipsLabel.ForeColor = this.MessageLabel.ForeColor;
                    }
                }
            }
            catch { }
        }

        private void ProblemsProgressForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }

        private void SetMessage(string msg)
        {
            MessageLabel.Text = msg;
        }

        /// <summary>
        /// Remembered so ApplyResources can rebuild the long-tips layout. Each SetTips call sets it
        /// again and defaults it to false.
        /// </summary>
        bool _longTips = false;
        private void SetTips(string tips, bool longTips = false)
        {
            _longTips = longTips;
            TipsLabel.Text = tips;
        }

        /// <summary>
        /// Right-aligns the visible buttons to TipsLabel.Right with a 10 px gap. For example, with
        /// Right 400 and both widths 80, OK goes at 230 and Cancel at 320, ending at 400.
        /// </summary>
        private void ShowBtns(bool showCancel, bool showOK = true)
        {
            if (showOK && showCancel)
            {
                this.OKBtn.Visible = true;
                this.CancelBtn.Visible = true;

                var left = TipsLabel.Right - OKBtn.Width - CancelBtn.Width - 10;
                this.OKBtn.Left = left;
                this.CancelBtn.Left = left + OKBtn.Width + 10;
            }
            else if (showOK)
            {
                this.OKBtn.Visible = true;
                this.CancelBtn.Visible = false;

                this.OKBtn.Left = TipsLabel.Right - OKBtn.Width;
            }
            else if (showCancel)
            {
                this.OKBtn.Visible = false;
                this.CancelBtn.Visible = true;

                this.CancelBtn.Left = TipsLabel.Right - CancelBtn.Width;
            }
            else
            {
                this.OKBtn.Visible = false;
                this.CancelBtn.Visible = false;
            }
        }

        /// <summary>
        /// Assigning DialogResult ends a modal dialog and hands OK to the caller.
        /// </summary>
        private void OKBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            // showOK defaults to true, so this hides Cancel and shows OK as soon as the abort is
            // requested.
            ShowBtns(false);

            // If the abort lands while the worker is inside the slide insertion call, the matching
            // catch there reports the canceled state and how many questions were inserted.
            this._insertQuesThread.Abort();
        }

        private void ProblemsProgressForm_Paint(object sender, PaintEventArgs e)
        {
            // Draws a 1 px border in the OK button's blue. Width - 1 and Height - 1 keep the right
            // and bottom edges inside the form.
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(255, 61, 123, 255)), 0, 0, this.Width - 1, this.Height - 1);
        }

        /// <summary>
        /// Runs on the worker thread. Form updates go through this.Invoke, and slide lookups and
        /// deletions go through Globals.ThisAddIn.Dispatcher.Invoke; both wait for the call to
        /// finish.
        /// </summary>
        private void InsertQuestions()
        {
            var qs = new List<Question>();

            string errMsg = null;
            // Null or empty JSON leaves qs empty and errMsg null, so the method skips insertion
            // and reports completion with 0 inserted.
            if (!String.IsNullOrEmpty(_quesJson))
            {
                if (_multiQues)
                {
                    //  多个问题
                    try
                    {
                        // PopulateObject appends the parsed items to the empty list qs.
                        JsonConvert.PopulateObject(_quesJson, qs);
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Deserialize All AI Questions Failed. " + ex.ToString(), Definations.LogLevel.Fatal);
                        errMsg = "Deserialize Failed.";
                    }
                }
                else
                {
                    //  单个问题
                    try
                    {
                        var json = new Question();
                        JsonConvert.PopulateObject(_quesJson, json);
                        // A question with an empty Title is dropped without an error, so the run
                        // ends as completed with 0 inserted.
                        if (!String.IsNullOrEmpty(json.Title))
                        {
                            qs.Add(json);
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Deserialize AI Question Failed. " + ex.ToString(), Definations.LogLevel.Fatal);
                        errMsg = "Deserialize Failed.";
                    }
                }
            }

            if (!String.IsNullOrEmpty(errMsg))
            {
                //  解析出错

                this.Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        SetMessage(Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTCANCELED);

                        SetTips(errMsg);

                        // OK is resized to Cancel's width and relabelled as a close button only
                        // when the widths differ. A matching width leaves its text as it is.
                        if (OKBtn.Width != CancelBtn.Width)
                        {
                            OKBtn.Width = CancelBtn.Width;
                            OKBtn.Text = Resources.String_GENERAL_CLOSE;
                        }
                        ShowBtns(false, true);

                    }
                    catch { }
                }));
            }
            else
            {
                try
                {
                    // Captured by the progress and result closures, so the UI always shows the
                    // count of successful inserts so far.
                    var countInserted = 0;

                    //  插入问题
                    if (qs.Count > 0)
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                SetMessage(Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTBEGIN);
                            }
                            catch { }
                        }));

                        Question q = null;
                        int insertAfterIndex = -1;
                        PowerPoint.Slide afterSlide = null;
                        for (int i_q = 0; i_q < qs.Count; i_q++)
                        {
                            // Progress tips appear only for batches, and show the count before
                            // this insert; for example, the first of 3 shows 0 of 3.
                            if (qs.Count > 1)
                            {
                                this.Invoke(new MethodInvoker(() =>
                                {
                                    try
                                    {
                                        this.SetTips(String.Format(Resources.String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTINGPROGRESS, countInserted, qs.Count));
                                    }
                                    catch { }
                                }));
                            }

                            q = qs[i_q];
                            afterSlide = null;
                            // afterSlide is reset on each pass, so a failed lookup or a missing or
                            // non-positive index passes null to the insertion call.
                            Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(() =>
                            {
                                try
                                {
                                    if (_multiQues)
                                    {
                                        //  多问题
                                        if (q.Index.HasValue && q.Index.Value > 0)
                                        {
                                            //  这里稍微修改一下，如果页数超出范围，就插入到最后
                                            if (q.Index.Value > Globals.ThisAddIn.Application.ActivePresentation.Slides.Count)
                                            {
                                                // An index past the end is clamped to the slide
                                                // count, so the question goes after the last slide;
                                                // for example, Index 9 with 5 slides becomes 5.
                                                q.Index = Globals.ThisAddIn.Application.ActivePresentation.Slides.Count;
                                            }
                                            afterSlide = Globals.ThisAddIn.Application.ActivePresentation.Slides[q.Index.Value];
                                        }
                                    }
                                    else
                                    {
                                        //  单问题，直接插入当前页后
                                        afterSlide = Globals.ThisAddIn.GetCurrentSlide();
                                    }
                                }
                                catch { }
                            }));

                            try
                            {
                                // countInserted rises only on success. Any other exception is
                                // logged and the loop goes on with the next question.
                                Globals.ThisAddIn.AIQue2ProblemSlide(q, afterSlide);
                                countInserted++;
                            }
                            catch (ThreadAbortException)
                            {
                                this.Invoke(new MethodInvoker(() =>
                                {
                                    try
                                    {
                                        SetMessage(Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTCANCELED);

                                        SetTips(String.Format(Resources.String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT, countInserted));

                                        if (OKBtn.Width != CancelBtn.Width)
                                        {
                                            OKBtn.Width = CancelBtn.Width;
                                            OKBtn.Text = Resources.String_GENERAL_CLOSE;
                                        }
                                        ShowBtns(false, true);

                                    }
                                    catch { }
                                }));
                                // Returning here skips the completion message, so the canceled
                                // text and the partial count stay on screen.
                                return;
                            }
                            catch (Exception ex)
                            {
                                Globals.ThisAddIn.log("Import Problem Error (Web Request): " + ex.ToString(), Definations.LogLevel.Fatal);
                            }

                            if (_multiQues)
                            {
                                //  这里改变一下，如果下一问的页数为空或小于等于0页，则认为其是添加到当前页之后
                                if (q.Index.HasValue && q.Index.Value > 0)
                                {
                                    // Uses the index after any clamping above, so later questions
                                    // are shifted relative to the slide actually used.
                                    insertAfterIndex = q.Index.Value;
                                }
                                else
                                {
                                    insertAfterIndex = -1;
                                }

                                // Every later question whose index is at or past the slide just
                                // used moves up by one, so it still points at the same original
                                // slide. Example: indices 2, 2, 5; after inserting after slide 2
                                // the rest become 3 and 6, so the second question lands after the
                                // first new slide. A missing index is set to -1 first so .Value
                                // can be compared, and is never moved, so it stays unpositioned.
                                for (int i = i_q + 1; i < qs.Count; i++)
                                {
                                    if (!qs[i].Index.HasValue)
                                    {
                                        qs[i].Index = -1;
                                    }

                                    if (qs[i].Index.Value > 0 && qs[i].Index.Value >= insertAfterIndex)
                                    {
                                        qs[i].Index = qs[i].Index.Value + 1;
                                    }
                                }

                                // Waits one second after each question in multi mode, so a batch
                                // of N takes at least N seconds beyond the insertion work.
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                // In single mode the loop runs once, so countInserted > 0 means
                                // the insert succeeded. The old slide is deleted only then, on the
                                // dispatcher.
                                if (_changeCurProb && afterSlide != null && countInserted > 0)
                                {
                                    Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(() =>
                                    {
                                        try
                                        {
                                            afterSlide.Delete();
                                        }
                                        catch { }
                                    }));
                                }
                            }
                        }
                    }//   if qs.count>0 

                    //  提示插入完成
                    this.Invoke(new MethodInvoker(() =>
                    {
                        try
                        {
                            SetMessage(Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTCOMPLETED);
                            SetTips(String.Format(Resources.String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT, countInserted));

                            // Widens OK to 7/5 of Cancel's width before relabelling it; for
                            // example, Cancel 80 gives OK 112.
                            var newWidth = CancelBtn.Width * 7 / 5;
                            if (OKBtn.Width != newWidth)
                            {
                                OKBtn.Width = newWidth;
                                OKBtn.Text = Resources.String_GENERAL_OK2;
                            }
                            ShowBtns(false, true);
                        }
                        catch { }
                    }));
                }
                catch { }
            }
        }

        /// <summary>
        /// Disposes only the components container before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, sizes and positions come from the form's resources, while colors are set in code.
        /// Load starts the worker, FormClosed unsubscribes from culture changes, and Paint draws
        /// the border.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProblemsProgressForm));
            this.MessageLabel = new System.Windows.Forms.Label();
            this.TipsLabel = new System.Windows.Forms.Label();
            this.OKBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MessageLabel
            // 
            resources.ApplyResources(this.MessageLabel, "MessageLabel");
            this.MessageLabel.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.MessageLabel.Name = "MessageLabel";
            // 
            // TipsLabel
            // 
            resources.ApplyResources(this.TipsLabel, "TipsLabel");
            this.TipsLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.TipsLabel.Name = "TipsLabel";
            // 
            // OKBtn
            // 
            resources.ApplyResources(this.OKBtn, "OKBtn");
            this.OKBtn.BackColor = System.Drawing.Color.FromArgb(61, 123, 255);
            this.OKBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(61, 123, 255);
            this.OKBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(55, 111, 230);
            this.OKBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(55, 111, 230);
            this.OKBtn.ForeColor = System.Drawing.Color.White;
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.UseVisualStyleBackColor = false;
            this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.BackColor = System.Drawing.Color.White;
            this.CancelBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(61, 123, 255);
            this.CancelBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(236, 242, 255);
            this.CancelBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(236, 242, 255);
            this.CancelBtn.ForeColor = System.Drawing.Color.FromArgb(61, 123, 255);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.UseVisualStyleBackColor = false;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // ProblemsProgressForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OKBtn);
            this.Controls.Add(this.TipsLabel);
            this.Controls.Add(this.MessageLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProblemsProgressForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProblemsProgressForm_FormClosed);
            this.Load += new System.EventHandler(this.ProblemsProgressForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ProblemsProgressForm_Paint);
            this.ResumeLayout(false);
        }

    }
}
