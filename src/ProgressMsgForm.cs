/*
 * WinForms progress dialog with a message label, a tips label and OK/Cancel buttons. Its protected
 * members let subclasses set the worker thread and update the labels and buttons. On Load the form
 * applies localized resources, subscribes to culture changes, shows only Cancel and starts the
 * worker thread. Cancel hides the buttons and aborts that thread; OK sets DialogResult to OK. A
 * culture change reloads localized layout but restores the message, tips and button visibility
 * that were showing. The handler is detached when the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using RainUtils;
using RainData;
using Rain.Problem;

namespace Rain
{
    internal class ProgressMsgForm : RainForms.ShadowForm
    {
        /// <summary>
        /// Set by the constructor and only stored in this class.
        /// </summary>
        public ProblemFrom From { get; set; }
        public String LoadMessage { get; set; }
        /// <summary>
        /// Started once by the Load handler and aborted by Cancel. It stays null unless assigned
        /// through this protected field before the form loads.
        /// </summary>
        protected System.Threading.Thread _insertQuesThread;
        protected Microsoft.Office.Interop.PowerPoint.Presentation _activePres;
        /// <summary>
        /// Whether the tips use the tall layout that ApplyResources rebuilds; every SetTips call
        /// overwrites it.
        /// </summary>
        private bool _longTips;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label MessageLabel;
        private System.Windows.Forms.Label TipsLabel;
        private System.Windows.Forms.Button OKBtn;
        private System.Windows.Forms.Button CancelBtn;

        public ProgressMsgForm(Microsoft.Office.Interop.PowerPoint.Presentation activePres, ProblemFrom from = ProblemFrom.NormalCmd)
        {
            From = from;
            _activePres = activePres;
            this.InitializeComponent();
            _insertQuesThread = null;
            LoadMessage = null;
        }

        private ProgressMsgForm()
        {
            From = ProblemFrom.NormalCmd;
            _activePres = null;
            this.InitializeComponent();
            _insertQuesThread = null;
            LoadMessage = null;
        }

        /// <summary>
        /// Resources are applied before the texts are set, so the designer's localized strings are
        /// replaced by LoadMessage and empty tips, not the other way round.
        /// </summary>
        private void ProgressMsgForm_Load(object sender, EventArgs e)
        {
            ApplyResources();

            ResourcesManager.CultureChanged += this.ResourcesManager_CultureChanged;

            if (LoadMessage == null)
                LoadMessage = "";

            SetMessage(LoadMessage);
            SetTips("");
            // Arguments are (showCancel, showOK): only Cancel is shown while the work runs.
            ShowBtns(true, false);

            if (_insertQuesThread != null)
            {
                try
                {
                    // Thread.Start throws if the thread was already started or has ended. That is
                    // logged as a warning and the form stays open.
                    _insertQuesThread.Start();
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("ProgressMsgForm_Load _insertQuesThread Error: " + ex.ToString(), Definations.LogLevel.Warn);
                }
            }
        }

        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }

        private void ApplyResources()
        {
            try
            {
                // When called off the UI thread, the method re-enters itself on the UI thread
                // through a blocking Invoke before touching any control.
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        ApplyResources();
                    }));
                }
                else
                {
                    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressMsgForm));
                    System.Globalization.CultureInfo cultureInfo = ResourcesManager.CurrentResourcesCulture;
                    this.SuspendLayout();

                    // ApplyResources overwrites runtime text with the designer's text, so the
                    // previous text is put back when it differs. For example, a message set by the
                    // worker survives a language switch, and the tips keep their long-layout flag.
                    var oldText = MessageLabel.Text;
                    resources.ApplyResources(this.MessageLabel, "MessageLabel", cultureInfo);
                    if (oldText != MessageLabel.Text)
                        SetMessage(oldText);

                    oldText = TipsLabel.Text;
                    resources.ApplyResources(this.TipsLabel, "TipsLabel", cultureInfo);
                    if (oldText != TipsLabel.Text)
                        SetTips(oldText, _longTips);

                    // Visibility is captured before the resources reset the buttons. It is then
                    // reapplied through ShowBtns, which also recomputes positions from
                    // TipsLabel.Right.
                    var oldCancelVisible = CancelBtn.Visible;
                    var oldOKVisible = OKBtn.Visible;
                    resources.ApplyResources(this.OKBtn, "OKBtn", cultureInfo);
                    resources.ApplyResources(this.CancelBtn, "CancelBtn", cultureInfo);
                    ShowBtns(oldCancelVisible, oldOKVisible);

                    resources.ApplyResources(this, "$this", cultureInfo);
                    this.ResumeLayout(false);

                    // Rebuilds the long-tips layout after the resources reset the bounds. The
                    // message takes a third of the form height, for example 60 px on a 180 px
                    // form. The tips start 10 px below it, keep their old bottom edge and take the
                    // message's darker colour.
                    if (_longTips)
                    {
                        MessageLabel.Height = this.Height / 3;
                        var bottom = TipsLabel.Bottom;
                        TipsLabel.Top = MessageLabel.Bottom + 10;
                        TipsLabel.Height = bottom - TipsLabel.Top;

                        TipsLabel.ForeColor = MessageLabel.ForeColor;
                    }
                }
            }
            catch
            {
            }
        }

        private void ProgressMsgForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detaches the handler added in Load, so culture changes no longer reach a closed
            // form.
            ResourcesManager.CultureChanged -= this.ResourcesManager_CultureChanged;
        }

        private void OKBtn_Click(object sender, EventArgs e)
        {
            DoFormOK();
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            // Hides both buttons first so Cancel cannot be pressed again, then aborts the worker,
            // which raises ThreadAbortException on that thread.
            ShowBtns(false);
            if (_insertQuesThread != null)
            {
                _insertQuesThread.Abort();
            }
        }

        private void ProgressMsgForm_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Width-1 and Height-1 keep the 1-pixel border inside the form, because DrawRectangle
            // draws the right and bottom edges at X+Width and Y+Height.
            Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            Color borderColor = Color.FromArgb(255, 61, 123, 255);
            Pen p = new Pen(borderColor, 1);

            g.DrawRectangle(p, rect);
        }

        /// <summary>
        /// Buttons are right-aligned to TipsLabel.Right. With both shown, OK sits 10 px left of
        /// Cancel: a right edge of 400 and 80 px buttons put OK at 230 and Cancel at 320.
        /// </summary>
        private void ShowBtns(bool showCancel, bool showOK = true)
        {
            if (showOK && showCancel)
            {
                OKBtn.Visible = true;
                CancelBtn.Visible = true;
                var left = TipsLabel.Right - OKBtn.Width - CancelBtn.Width - 10;
                OKBtn.Left = left;
                CancelBtn.Left = left + OKBtn.Width + 10;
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
            else {
                OKBtn.Visible = false;
                CancelBtn.Visible = false;
            }
        }

        protected void ShowOK2Btn()
        {
            // Widens OK to 1.4 times Cancel's width for the longer label. Integer math multiplies
            // first, so a 75 px Cancel gives 525 / 5 = 105 px.
            var width = CancelBtn.Width * 7 / 5;
            if (OKBtn.Width != width)
                OKBtn.Width = width;

            OKBtn.Text = RainData.Properties.Resources.String_GENERAL_OK2;
            ShowBtns(false, true);
        }

        protected void ShowCloseBtn()
        {
            // Restores OK to Cancel's width, which undoes the widening done by ShowOK2Btn.
            if (OKBtn.Width != CancelBtn.Width)
                OKBtn.Width = CancelBtn.Width;

            OKBtn.Text = RainData.Properties.Resources.String_GENERAL_CLOSE;
            ShowBtns(false, true);
        }

        protected void DoFormOK()
        {
            // On a form shown with ShowDialog, setting DialogResult closes the form with that
            // result.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        protected void SetMessage(String msg)
        {
            MessageLabel.Text = msg;
        }

        /// <summary>
        /// The longTips flag only takes effect on the next ApplyResources run, which reshapes the
        /// labels; this method changes only the text and the flag.
        /// </summary>
        protected void SetTips(String tips, bool longTips = false)
        {
            _longTips = longTips;
            TipsLabel.Text = tips;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressMsgForm));
            this.MessageLabel = new System.Windows.Forms.Label();
            this.TipsLabel = new System.Windows.Forms.Label();
            this.OKBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MessageLabel
            // 
            resources.ApplyResources(this.MessageLabel, "MessageLabel");
            this.MessageLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.MessageLabel.Name = "MessageLabel";
            // 
            // TipsLabel
            // 
            resources.ApplyResources(this.TipsLabel, "TipsLabel");
            this.TipsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.TipsLabel.Name = "TipsLabel";
            // 
            // OKBtn
            // 
            resources.ApplyResources(this.OKBtn, "OKBtn");
            this.OKBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(123)))), ((int)(((byte)(255)))));
            this.OKBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(123)))), ((int)(((byte)(255)))));
            this.OKBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(111)))), ((int)(((byte)(230)))));
            this.OKBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(111)))), ((int)(((byte)(230)))));
            this.OKBtn.ForeColor = System.Drawing.Color.White;
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.UseVisualStyleBackColor = false;
            this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.BackColor = System.Drawing.Color.White;
            this.CancelBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(123)))), ((int)(((byte)(255)))));
            this.CancelBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(242)))), ((int)(((byte)(255)))));
            this.CancelBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(242)))), ((int)(((byte)(255)))));
            this.CancelBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(123)))), ((int)(((byte)(255)))));
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.UseVisualStyleBackColor = false;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // ProgressMsgForm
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
            this.Name = "ProgressMsgForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProgressMsgForm_FormClosed);
            this.Load += new System.EventHandler(this.ProgressMsgForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ProgressMsgForm_Paint);
            this.ResumeLayout(false);

        }
    }
}
