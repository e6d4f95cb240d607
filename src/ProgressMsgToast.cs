/*
 * Dark toast-style progress window with a message, optional tips, a state icon and OK/Cancel
 * buttons driven through protected helpers. On Load it applies localized resources, subscribes to
 * culture changes, shows the loading icon and only Cancel, and starts the worker thread if one was
 * assigned. Cancel hides the buttons and aborts that thread, and OK sets DialogResult. Buttons are
 * placed from the form's own width. Empty tips hide the tips line and centre the message
 * vertically. A culture change restores the current texts and button visibility; the handler is
 * removed when the form closes.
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
    internal class ProgressMsgToast : RainForms.ShadowForm
    {
        public ProblemFrom From { get; set; }
        public String LoadMessage { get; set; }
        /// <summary>
        /// Started once by the Load handler and aborted by Cancel. It stays null unless assigned
        /// through this protected field before Load.
        /// </summary>
        protected System.Threading.Thread _insertQuesThread;
        protected Microsoft.Office.Interop.PowerPoint.Presentation _activePres;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label MessageLabel;
        private System.Windows.Forms.Label TipsLabel;
        private System.Windows.Forms.Button OKBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.PictureBox PicBoxState;

        /// <summary>
        /// Picks the state icon. Numbering starts at 1, so default(RunningState), which is 0, falls
        /// to the default case in SetStatePic and clears the image.
        /// </summary>
        public enum RunningState
        {
            Loading = 1,
            Failed,
            Completed,
            Succeeded
        }

        public ProgressMsgToast(Microsoft.Office.Interop.PowerPoint.Presentation activePres, ProblemFrom from = ProblemFrom.NormalCmd)
        {
            From = from;
            _activePres = activePres;
            this.InitializeComponent();
            _insertQuesThread = null;
            LoadMessage = null;
        }

        private ProgressMsgToast()
        {
            From = ProblemFrom.NormalCmd;
            _activePres = null;
            this.InitializeComponent();
            _insertQuesThread = null;
            LoadMessage = null;
        }

        /// <summary>
        /// Resources come first and runtime texts second, so the designer's localized strings do
        /// not overwrite LoadMessage.
        /// </summary>
        private void ProgressMsgToast_Load(object sender, EventArgs e)
        {
            ApplyResources();

            ResourcesManager.CultureChanged += this.ResourcesManager_CultureChanged;

            if (LoadMessage == null)
                LoadMessage = "";

            SetMessage(LoadMessage);
            // An empty tips string hides the tips line and centres the message; the next line
            // leaves only Cancel visible, with the loading icon.
            SetTips("");
            ShowBtns(true, false);
            SetStatePic(RunningState.Loading);

            if (_insertQuesThread != null)
            {
                try
                {
                    // Start throws if the thread was already started or has ended. The error is
                    // logged as a warning and the toast stays open.
                    _insertQuesThread.Start();
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("ProgressMsgToast_Load _insertQuesThread Error: " + ex.ToString(), Definations.LogLevel.Warn);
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
                // When called off the UI thread, the method re-runs itself on the UI thread
                // through a blocking Invoke.
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        ApplyResources();
                    }));
                }
                else
                {
                    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressMsgToast));
                    System.Globalization.CultureInfo cultureInfo = ResourcesManager.CurrentResourcesCulture;
                    this.SuspendLayout();

                    // Puts back runtime text that the resources replaced. Calling SetTips again
                    // also re-runs its show-or-hide layout for the restored tips.
                    var oldText = MessageLabel.Text;
                    resources.ApplyResources(this.MessageLabel, "MessageLabel", cultureInfo);
                    if (oldText != MessageLabel.Text)
                        SetMessage(oldText);

                    oldText = TipsLabel.Text;
                    resources.ApplyResources(this.TipsLabel, "TipsLabel", cultureInfo);
                    if (oldText != TipsLabel.Text)
                        SetTips(oldText);

                    // Visibility is captured before the resources reset the buttons, then
                    // reapplied with positions recomputed from this.Width.
                    var oldCancelVisible = CancelBtn.Visible;
                    var oldOKVisible = OKBtn.Visible;
                    resources.ApplyResources(this.OKBtn, "OKBtn", cultureInfo);
                    resources.ApplyResources(this.CancelBtn, "CancelBtn", cultureInfo);
                    ShowBtns(oldCancelVisible, oldOKVisible);

                    resources.ApplyResources(this, "$this", cultureInfo);
                    this.ResumeLayout(false);
                }
            }
            catch
            {
            }
        }

        private void ProgressMsgToast_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detaches the handler added in Load, so a closed toast no longer reacts to culture
            // changes.
            ResourcesManager.CultureChanged -= this.ResourcesManager_CultureChanged;
        }

        private void OKBtn_Click(object sender, EventArgs e)
        {
            DoFormOK();
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            // Hides both buttons so Cancel cannot be pressed again, then aborts the worker, which
            // raises ThreadAbortException on that thread.
            ShowBtns(false);
            if (_insertQuesThread != null)
            {
                _insertQuesThread.Abort();
            }
        }

        private void ProgressMsgToast_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The rectangle is one pixel smaller than the form so the right and bottom border
            // lines stay visible.
            Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            Color borderColor = Color.FromArgb(255, 53, 58, 70);
            Pen p = new Pen(borderColor, 1);

            g.DrawRectangle(p, rect);
        }

        protected void SetMessage(String msg)
        {
            MessageLabel.Text = msg;
        }

        /// <summary>
        /// Null or empty tips hide the tips label and centre the message: a 60 px form with a 20 px
        /// label gives Top 20. Otherwise the message moves to the top edge and aligns to its
        /// bottom, so it sits just above the tips.
        /// </summary>
        protected void SetTips(String tips)
        {
            if (String.IsNullOrEmpty(tips))
            {
                TipsLabel.Visible = false;
                MessageLabel.Top = (this.Height - MessageLabel.Height) / 2;
                MessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            }
            else
            {
                MessageLabel.Top = 1;
                MessageLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
                TipsLabel.Visible = true;
            }
            TipsLabel.Text = tips; 
        }

        /// <summary>
        /// Each call replaces the icon; values outside the four named states leave the picture box
        /// empty.
        /// </summary>
        protected void SetStatePic(RunningState state)
        {
            switch (state)
            {
                case RunningState.Loading:
                    PicBoxState.Image = RainData.Properties.Resources.toast_loading;
                    break;
                case RunningState.Failed:
                    PicBoxState.Image = RainData.Properties.Resources.toast_failed;
                    break;
                case RunningState.Completed:
                    PicBoxState.Image = RainData.Properties.Resources.toast_completed;
                    break;
                case RunningState.Succeeded:
                    PicBoxState.Image = RainData.Properties.Resources.toast_succeeded;
                    break;
                default:
                    PicBoxState.Image = null;
                    break;
            }
        }

        protected void DoFormOK()
        {
            // On a form shown with ShowDialog, setting DialogResult closes the form with that
            // result.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Buttons sit 28 px from the form's right edge, with Cancel rightmost and OK 10 px to its
        /// left. A width of 400 and 80 px buttons give Cancel at 292 and OK at 202.
        /// </summary>
        protected void ShowBtns(bool showCancel, bool showOK = true)
        {
            if (showOK && showCancel)
            {
                OKBtn.Visible = true;
                CancelBtn.Visible = true;
                OKBtn.Left = this.Width - OKBtn.Width - CancelBtn.Width - 38;
                CancelBtn.Left = this.Width - CancelBtn.Width - 28;
            }
            else if (showOK)
            {
                OKBtn.Visible = true;
                CancelBtn.Visible = false;
                OKBtn.Left = this.Width - OKBtn.Width - 28;
            }
            else if (showCancel)
            {
                OKBtn.Visible = false;
                CancelBtn.Visible = true;
                CancelBtn.Left = this.Width - CancelBtn.Width - 28;
            }
            else {
                OKBtn.Visible = false;
                CancelBtn.Visible = false;
            }
        }

        /// <summary>
        /// Only the OK text changes and the button keeps its width. ShowBtns(false, true) then
        /// hides Cancel and moves OK to the right edge.
        /// </summary>
        protected void ShowOK2Btn()
        {
            OKBtn.Text = RainData.Properties.Resources.String_GENERAL_OK2;
            ShowBtns(false, true);
        }

        protected void ShowCloseBtn()
        {
            OKBtn.Text = RainData.Properties.Resources.String_GENERAL_CLOSE;
            ShowBtns(false, true);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressMsgToast));
            this.MessageLabel = new System.Windows.Forms.Label();
            this.TipsLabel = new System.Windows.Forms.Label();
            this.OKBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.PicBoxState = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PicBoxState)).BeginInit();
            this.SuspendLayout();
            // 
            // MessageLabel
            // 
            resources.ApplyResources(this.MessageLabel, "MessageLabel");
            this.MessageLabel.ForeColor = System.Drawing.Color.White;
            this.MessageLabel.Name = "MessageLabel";
            // 
            // TipsLabel
            // 
            resources.ApplyResources(this.TipsLabel, "TipsLabel");
            this.TipsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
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
            this.CancelBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(82)))), ((int)(((byte)(99)))));
            this.CancelBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(50)))), ((int)(((byte)(71)))));
            this.CancelBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(50)))), ((int)(((byte)(71)))));
            this.CancelBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(193)))), ((int)(((byte)(224)))));
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.UseVisualStyleBackColor = false;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // PicBoxState
            // 
            resources.ApplyResources(this.PicBoxState, "PicBoxState");
            this.PicBoxState.Name = "PicBoxState";
            this.PicBoxState.TabStop = false;
            // 
            // ProgressMsgToast
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(50)))), ((int)(((byte)(60)))));
            this.ControlBox = false;
            this.Controls.Add(this.PicBoxState);
            this.Controls.Add(this.OKBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.TipsLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressMsgToast";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProgressMsgToast_FormClosed);
            this.Load += new System.EventHandler(this.ProgressMsgToast_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ProgressMsgToast_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.PicBoxState)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
