/*
 * Shows the progress of an import and then its outcome in a modal dialog. Import code reports
 * through the NotifyProgress and Completed delegates, and each handler runs its changes on the UI
 * thread with Invoke. The form opens with only the progress panels visible. Completion hides them
 * and shows either the success panel or the list of messages, plus the title, close and confirm
 * buttons. SetTotalCountLabel and SetResTitleLabel fill in text only on the panel that completion
 * made visible, so they must be called after Completed. A culture change re-applies localized
 * resources while keeping the current visibility, texts and progress value.
 */
using Rain.Data;
using RainForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace Rain.ProblemImport
{
    public partial class ImportResForm : ShadowForm
    {
        /// <summary>
        /// Bound to RunProgress and RunCompleted in the constructor, so a worker can report through
        /// them from any thread.
        /// </summary>
        public Action<int, string> NotifyProgress;
        public Action<List<string>, bool> Completed;

        /// <summary>
        /// Starts in the progress state. The title, close button, result panels and confirm button
        /// stay hidden until RunCompleted runs.
        /// </summary>
        public ImportResForm()
        {
            this.InitializeComponent();
            this.SkinMobile = true;
            this.NotifyProgress = new Action<int, string>(this.RunProgress);
            this.Completed = new Action<List<string>, bool>(this.RunCompleted);

            this.TitleLabel.Visible = false;
            this.CloseBtn.Visible = false;
            this.SuccessPanel.Visible = false;
            this.ResPanel.Visible = false;
            this.ConfirmBtn.Visible = false;
            this.ProgressPanel.Visible = true;
            this.Progress2Panel.Visible = true;
            this.SucceededLabel.Visible = false;
            this.TipLinkLable.Visible = false;
        }

        /// <summary>
        /// Load runs after the handle exists, which the Invoke inside ApplyResources needs. From
        /// here on, the form follows culture changes until it closes.
        /// </summary>
        private void ImportResForm_Load(object sender, EventArgs e)
        {
            this.ApplyResources();
            ResourcesManager.CultureChanged += new EventHandler(this.ResourcesManager_CultureChanged);
        }


        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            this.ApplyResources();
        }

        private void ImportResForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Unsubscribing on close stops the event from calling ApplyResources on a form without
            // a handle and from keeping the form referenced.
            ResourcesManager.CultureChanged -= new EventHandler(this.ResourcesManager_CultureChanged);
        }

        /// <summary>
        /// The body runs on the UI thread through Invoke, so a culture change raised from any
        /// thread updates the controls there.
        /// </summary>
        private void ApplyResources()
        {
            base.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ImportResForm));
                    CultureInfo resourcesCulture = ResourcesManager.CurrentResourcesCulture;
                    this.SuccessPanel.SuspendLayout();
                    this.ResPanel.SuspendLayout();
                    this.ProgressPanel.SuspendLayout();
                    this.MainPanel.SuspendLayout();
                    this.Progress2Panel.SuspendLayout();
                    base.SuspendLayout();
                    // ComponentResourceManager.ApplyResources resets every property stored in the
                    // resources, including Visible and Text. Each runtime value is therefore saved
                    // first and written back if it changed; otherwise a language switch mid-import
                    // would reopen hidden panels or wipe shown messages.
                    bool visible = this.ConfirmBtn.Visible;
                    componentResourceManager.ApplyResources(this.ConfirmBtn, "ConfirmBtn", resourcesCulture);
                    if (this.ConfirmBtn.Visible != visible)
                    {
                        this.ConfirmBtn.Visible = visible;
                    }
                    visible = this.SuccessPanel.Visible;
                    componentResourceManager.ApplyResources(this.SuccessPanel, "SuccessPanel", resourcesCulture);
                    if (this.SuccessPanel.Visible != visible)
                    {
                        this.SuccessPanel.Visible = visible;
                    }
                    componentResourceManager.ApplyResources(this.TotalCountLabel_Imported, "TotalCountLabel_Imported", resourcesCulture);
                    // Only SetTotalCountLabel writes this label, so after a culture change the
                    // count stays empty until it is set again.
                    this.TotalCountLabel_Imported.Text = "";
                    componentResourceManager.ApplyResources(this.TipLabel_Imported, "TipLabel_Imported", resourcesCulture);
                    componentResourceManager.ApplyResources(this.SucceededLabel, "SucceededLabel", resourcesCulture);
                    visible = this.ResPanel.Visible;
                    componentResourceManager.ApplyResources(this.ResPanel, "ResPanel", resourcesCulture);
                    if (this.ResPanel.Visible != visible)
                    {
                        this.ResPanel.Visible = visible;
                    }
                    string text = this.MsgRTB.Text;
                    componentResourceManager.ApplyResources(this.MsgRTB, "MsgRTB", resourcesCulture);
                    if (!string.Equals(this.MsgRTB.Text, text))
                    {
                        this.MsgRTB.Text = text;
                    }
                    componentResourceManager.ApplyResources(this.CompletedLabel, "CompletedLabel", resourcesCulture);
                    componentResourceManager.ApplyResources(this.ResTitleLabel1, "ResTitleLabel1", resourcesCulture);
                    componentResourceManager.ApplyResources(this.ResTitleLabel2, "ResTitleLabel2", resourcesCulture);
                    visible = this.ProgressPanel.Visible;
                    componentResourceManager.ApplyResources(this.ProgressPanel, "ProgressPanel", resourcesCulture);
                    if (this.ProgressPanel.Visible != visible)
                    {
                        this.ProgressPanel.Visible = visible;
                    }
                    int value = this.ProgressBar.Value;
                    componentResourceManager.ApplyResources(this.ProgressBar, "ProgressBar", resourcesCulture);
                    if (this.ProgressBar.Value != value)
                    {
                        this.ProgressBar.Value = value;
                    }
                    text = this.ProgressLabel.Text;
                    componentResourceManager.ApplyResources(this.ProgressLabel, "ProgressLabel", resourcesCulture);
                    // A non-empty label means progress was already shown. It is rebuilt from the
                    // bar's current value with the new culture's percent format rather than left
                    // at the resource default.
                    if (!string.IsNullOrEmpty(text))
                    {
                        this.ProgressLabel.Text = string.Format(RainData.Properties.Resources.String_GENERAL_PERCENTFORMAT, this.ProgressBar.Value);
                    }
                    text = this.ProgressInfoLabel.Text;
                    componentResourceManager.ApplyResources(this.ProgressInfoLabel, "ProgressInfoLabel", resourcesCulture);
                    if (!string.Equals(this.ProgressInfoLabel.Text, text))
                    {
                        this.ProgressInfoLabel.Text = text;
                    }
                    componentResourceManager.ApplyResources(this.MainPanel, "MainPanel", resourcesCulture);
                    visible = this.TitleLabel.Visible;
                    componentResourceManager.ApplyResources(this.TitleLabel, "TitleLabel", resourcesCulture);
                    if (this.TitleLabel.Visible != visible)
                    {
                        this.TitleLabel.Visible = visible;
                    }
                    visible = this.CloseBtn.Visible;
                    componentResourceManager.ApplyResources(this.CloseBtn, "CloseBtn", resourcesCulture);
                    if (this.CloseBtn.Visible != visible)
                    {
                        this.CloseBtn.Visible = visible;
                    }
                    visible = this.Progress2Panel.Visible;
                    componentResourceManager.ApplyResources(this.Progress2Panel, "Progress2Panel", resourcesCulture);
                    if (this.Progress2Panel.Visible != visible)
                    {
                        this.Progress2Panel.Visible = visible;
                    }
                    componentResourceManager.ApplyResources(this, "$this", resourcesCulture);
                    this.CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog;                
                    this.SuccessPanel.ResumeLayout(false);
                    this.SuccessPanel.PerformLayout();
                    this.ResPanel.ResumeLayout(false);
                    this.ResPanel.PerformLayout();
                    this.ProgressPanel.ResumeLayout(false);
                    this.ProgressPanel.PerformLayout();
                    this.MainPanel.ResumeLayout(false);
                    this.MainPanel.PerformLayout();
                    this.Progress2Panel.ResumeLayout(false);
                    this.Progress2Panel.PerformLayout();
                    base.ResumeLayout(false);
                }
                catch
                {
                }
            }));
        }

        /// <summary>
        /// Returns without doing anything if the form is disposed or has no handle, because Invoke
        /// cannot run then.
        /// </summary>
        public void RunProgress(int n, string info)
        {
            {
                if (this.IsDisposed || !this.IsHandleCreated)
                {
                    return;
                }
                base.Invoke(new MethodInvoker(() =>
                {
                    this.CloseBtn.Visible = false;
                    // Clamps n to Maximum - 1 so the n + 1 step below stays in range. With Maximum
                    // 100, a report of 100 shows as 99.
                    if (n >= this.ProgressBar.Maximum)
                    {
                        n = this.ProgressBar.Maximum - 1;
                    }
                    // The bar only moves forward. A lower n leaves the bar and percent label
                    // unchanged, though the info text below is still applied.
                    if (n > this.ProgressBar.Value)
                    {
                        // Setting the value one step past the target and then back is a common way
                        // to make a visual-styles progress bar draw the new value at once instead
                        // of animating toward it.
                        this.ProgressBar.Value = n + 1;
                        this.ProgressBar.Value = n;
                        this.ProgressBar.Invalidate();

                        this.ProgressLabel.Text = string.Format(RainData.Properties.Resources.String_GENERAL_PERCENTFORMAT, n);
                        // The label's width changes with its text, for example from one digit to
                        // two, so it is centred again in ProgressPanel.
                        int left = (this.ProgressPanel.Width - this.ProgressLabel.Width) / 2;
                        if (this.ProgressLabel.Left != left)
                        {
                            this.ProgressLabel.Left = left;
                        }
                        this.ProgressPanel.Invalidate();
                        // Invalidate followed by Update paints the panel right away instead of
                        // waiting for a later paint message.
                        this.ProgressPanel.Update();
                    }
                    // The info line is replaced and centred again only when the text differs.
                    if (this.ProgressInfoLabel.Text != info)
                    {
                        this.ProgressInfoLabel.Text = info;
                        int left2 = (this.Progress2Panel.Width - this.ProgressInfoLabel.Width) / 2;
                        if (this.ProgressInfoLabel.Left != left2)
                        {
                            this.ProgressInfoLabel.Left = left2;
                        }
                        this.Progress2Panel.Invalidate();
                        this.Progress2Panel.Update();
                    }
                }));
            }
        }

        /// <summary>
        /// Ends the progress state and shows one of the two result panels. ConfirmBtn becomes
        /// visible in both cases.
        /// </summary>
        public void RunCompleted(List<string> msg, bool suc)
        {
            {
                if (this.IsDisposed || !this.IsHandleCreated)
                {
                    return;
                }
                base.Invoke(new MethodInvoker(() =>
                {
                    this.CloseBtn.Visible = true;

                    this.ProgressPanel.Visible = false;
                    this.Progress2Panel.Visible = false;
                    this.TitleLabel.Visible = true;

                    StringBuilder resMsg = new StringBuilder();
                    for (int i = 0; i < msg.Count; i++)
                    {
                        resMsg.Append(msg[i]);
                    }

                    // The messages are joined only to test for content. An empty list, or one
                    // whose entries are all null or empty (for example two empty strings), counts
                    // as success.
                    if (msg.Count == 0 || string.IsNullOrEmpty(resMsg.ToString()))
                    {
                        this.SuccessPanel.Visible = true;
                    }
                    else
                    {
                        #region 操作失败
                        // Otherwise every message, including empty ones, goes on its own line of
                        // the read-only MsgRTB.
                        StringBuilder messagesB = new StringBuilder();
                        for (int i = 0; i < msg.Count; i++)
                        {
                            messagesB.AppendLine(msg[i]);
                        }
                        this.MsgRTB.Text = messagesB.ToString();
                        this.ResPanel.Visible = true;
                        #endregion
                    }
                    this.ConfirmBtn.Visible = true;
                }));
            }
        }

        /// <summary>
        /// Call after RunCompleted. It uses the synchronous Invoke, so once it returns
        /// SuccessPanel's visibility is settled, and this text is written only while that panel is
        /// visible.
        /// </summary>
        internal void SetTotalCountLabel(string msg)
        {
            // Calls from other threads go through Invoke, and the UI thread runs the setter
            // directly.
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(() =>
                {
                    DoSetTotalCountLabel(msg);
                }));

                return;
            }
            DoSetTotalCountLabel(msg);
        }

        private void DoSetTotalCountLabel(string msg)
        {
            TotalCountLabel_Imported.Text = "";
            // The label is cleared first and then filled and centred in SuccessPanel only when the
            // panel is showing and msg has text.
            if (SuccessPanel.Visible && !string.IsNullOrEmpty(msg))
            {
                TotalCountLabel_Imported.Text = msg;
                TotalCountLabel_Imported.Left = (SuccessPanel.Width - TotalCountLabel_Imported.Width) / 2;
            }
        }

        internal void SetResTitleLabel(string msg1, string msg2, int errC)
        {
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(() =>
                {
                    DoSetRESTitleLabel(msg1, msg2, errC);
                }));

                return;
            }
            DoSetRESTitleLabel(msg1, msg2, errC);
        }

        private void DoSetRESTitleLabel(string msg1, string msg2, int errC)
        {
            ResTitleLabel1.Text = "";
            ResTitleLabel2.Text = "";
            // Needs ResPanel visible and both parts non-empty. The two labels are centred as one
            // pair, with the second placed right after the first and the help link after the
            // second at the same top. An errC above 0 shows the link, and nothing here hides it
            // again.
            if (ResPanel.Visible && !string.IsNullOrEmpty(msg1) && !string.IsNullOrEmpty(msg2))
            {
                if (errC > 0)
                {
                    TipLinkLable.Visible = true;
                }
                ResTitleLabel1.Text = msg1;
                ResTitleLabel2.Text = msg2;
                ResTitleLabel1.Left = (ResPanel.Width - ResTitleLabel1.Width - ResTitleLabel2.Width) / 2;
                ResTitleLabel2.Left = ResTitleLabel1.Right;
                TipLinkLable.Left = ResTitleLabel2.Left + ResTitleLabel2.Width;
                TipLinkLable.Top = ResTitleLabel2.Top;
            }
        }

        /// <summary>
        /// Setting DialogResult on a form shown with ShowDialog closes it and returns OK to the
        /// caller. CloseBtn instead carries DialogResult Cancel from InitializeComponent.
        /// </summary>
        private void Confirm_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
        }

        private void Close_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Shows the hover image while the pointer is over the close button, and MouseLeave puts
        /// the normal image back.
        /// </summary>
        private void CloseBtn_MouseEnter(object sender, EventArgs e)
        {
            this.CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog_hover;
        }

        private void CloseBtn_MouseLeave(object sender, EventArgs e)
        {
            this.CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private IContainer components;
        private Label ResTitleLabel2;
        private Label CompletedLabel;
        private TextBox MsgRTB;
        private Panel ResPanel;
        private Label SucceededLabel;
        private Panel SuccessPanel;
        private Button ConfirmBtn;
        private Label ProgressInfoLabel;
        private Label ProgressLabel;
        private Panel ProgressPanel;
        private ProgressBar ProgressBar;
        private Panel MainPanel;
        private Panel Progress2Panel;
        private Label TipLabel_Imported;
        private Label TitleLabel;
        private Label TotalCountLabel_Imported;
        private Label TipLinkLable;
        private Button CloseBtn;
        private Label ResTitleLabel1;

        /// <summary>
        /// Builds the control tree. CloseBtn, Progress2Panel, ProgressPanel, MainPanel and
        /// TitleLabel sit on the form, and MainPanel holds ConfirmBtn, SuccessPanel and ResPanel.
        /// Sizes and texts come from the form's resources, and the Load and FormClosed handlers are
        /// wired up here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportResForm));
            this.ConfirmBtn = new Button();
            this.SuccessPanel = new Panel();
            this.TotalCountLabel_Imported = new Label();
            this.TipLinkLable = new Label();
            this.TipLabel_Imported = new Label();
            this.SucceededLabel = new Label();
            this.ResPanel = new Panel();
            this.MsgRTB = new TextBox();
            this.CompletedLabel = new Label();
            this.ResTitleLabel2 = new Label();
            this.ResTitleLabel1 = new Label();
            this.ProgressPanel = new Panel();
            this.ProgressLabel = new Label();
            this.ProgressBar = new ProgressBar();
            this.ProgressInfoLabel = new Label();
            this.MainPanel = new Panel();
            this.Progress2Panel = new Panel();
            this.TitleLabel = new Label();
            this.CloseBtn = new Button();
            this.SuccessPanel.SuspendLayout();
            this.ResPanel.SuspendLayout();
            this.ProgressPanel.SuspendLayout();
            this.MainPanel.SuspendLayout();
            this.Progress2Panel.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.ConfirmBtn, "ConfirmBtn");
            this.ConfirmBtn.BackColor = Color.FromArgb(98, 157, 244);
            this.ConfirmBtn.FlatAppearance.BorderSize = 0;
            this.ConfirmBtn.ForeColor = Color.White;
            this.ConfirmBtn.Name = "ConfirmBtn";
            this.ConfirmBtn.UseVisualStyleBackColor = false;
            this.ConfirmBtn.Click += new EventHandler(this.Confirm_Click);
            resources.ApplyResources(this.SuccessPanel, "SuccessPanel");
            this.SuccessPanel.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.SuccessPanel.Controls.Add(this.TotalCountLabel_Imported);
            this.SuccessPanel.Controls.Add(this.TipLabel_Imported);
            this.SuccessPanel.Controls.Add(this.SucceededLabel);
            this.SuccessPanel.Name = "SuccessPanel";
            resources.ApplyResources(this.TotalCountLabel_Imported, "TotalCountLabel_Imported");
            this.TotalCountLabel_Imported.ForeColor = Color.FromArgb(51, 51, 51);
            this.TotalCountLabel_Imported.Name = "TotalCountLabel_Imported";
            this.TipLinkLable.FlatStyle = FlatStyle.Flat;
            resources.ApplyResources(this.TipLinkLable, "TipLinkLable");
            this.TipLinkLable.Name = "TipLinkLable";
            this.TipLinkLable.Click += new EventHandler(this.TipLinkLable_Click);
            resources.ApplyResources(this.TipLabel_Imported, "TipLabel_Imported");
            this.TipLabel_Imported.ForeColor = Color.FromArgb(102, 102, 102);
            this.TipLabel_Imported.Name = "TipLabel_Imported";
            resources.ApplyResources(this.SucceededLabel, "SucceededLabel");
            this.SucceededLabel.ForeColor = Color.FromArgb(98, 157, 244);
            this.SucceededLabel.Name = "SucceededLabel";
            
            resources.ApplyResources(this.ResPanel, "ResPanel");
            this.ResPanel.BackColor = Color.FromArgb(248, 248, 248);
            this.ResPanel.Controls.Add(this.MsgRTB);
            this.ResPanel.Controls.Add(this.CompletedLabel);
            this.ResPanel.Controls.Add(this.ResTitleLabel2);
            this.ResPanel.Controls.Add(this.ResTitleLabel1);
            this.ResPanel.Controls.Add(this.TipLinkLable);
            this.ResPanel.Name = "ResPanel";
            resources.ApplyResources(this.MsgRTB, "MsgRTB");
            this.MsgRTB.BackColor = Color.White;
            this.MsgRTB.ForeColor = Color.FromArgb(102, 102, 102);
            this.MsgRTB.Name = "MsgRTB";
            this.MsgRTB.ReadOnly = true;
            resources.ApplyResources(this.CompletedLabel, "CompletedLabel");
            this.CompletedLabel.ForeColor = Color.FromArgb(102, 102, 102);
            this.CompletedLabel.Name = "CompletedLabel";
            resources.ApplyResources(this.ResTitleLabel2, "ResTitleLabel2");
            this.ResTitleLabel2.ForeColor = Color.FromArgb(173, 0, 0);
            this.ResTitleLabel2.Name = "ResTitleLabel2";
            resources.ApplyResources(this.ResTitleLabel1, "ResTitleLabel1");
            this.ResTitleLabel1.ForeColor = Color.FromArgb(51, 51, 51);
            this.ResTitleLabel1.Name = "ResTitleLabel1";
            resources.ApplyResources(this.ProgressPanel, "ProgressPanel");
            this.ProgressPanel.BackColor = Color.FromArgb(248, 248, 248);
            this.ProgressPanel.Controls.Add(this.ProgressLabel);
            this.ProgressPanel.Name = "ProgressPanel";
            resources.ApplyResources(this.ProgressLabel, "ProgressLabel");
            this.ProgressLabel.ForeColor = Color.FromArgb(98, 157, 244);
            this.ProgressLabel.Name = "ProgressLabel";
            resources.ApplyResources(this.ProgressBar, "ProgressBar");
            this.ProgressBar.BackColor = Color.White;
            this.ProgressBar.ForeColor = Color.FromArgb(98, 157, 244);
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.Step = 1;
            this.ProgressBar.Style = ProgressBarStyle.Continuous;
            resources.ApplyResources(this.ProgressInfoLabel, "ProgressInfoLabel");
            this.ProgressInfoLabel.ForeColor = Color.FromArgb(74, 73, 74);
            this.ProgressInfoLabel.Name = "ProgressInfoLabel";

            resources.ApplyResources(this.MainPanel, "MainPanel");
            this.MainPanel.BackColor = Color.White;
            this.MainPanel.Controls.Add(this.ConfirmBtn);
            this.MainPanel.Controls.Add(this.SuccessPanel);
            this.MainPanel.Controls.Add(this.ResPanel);
            this.MainPanel.Name = "MainPanel";

            resources.ApplyResources(this.Progress2Panel, "Progress2Panel");
            this.Progress2Panel.Controls.Add(this.ProgressBar);
            this.Progress2Panel.Controls.Add(this.ProgressInfoLabel);
            this.Progress2Panel.Name = "Progress2Panel";
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.ForeColor = Color.FromArgb(51, 51, 51);
            this.TitleLabel.Name = "TitleLabel";
            resources.ApplyResources(this.CloseBtn, "CloseBtn");
            this.CloseBtn.DialogResult = DialogResult.Cancel;
            this.CloseBtn.FlatAppearance.BorderSize = 0;
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.UseVisualStyleBackColor = false;
            this.CloseBtn.MouseEnter += new EventHandler(this.CloseBtn_MouseEnter);
            this.CloseBtn.MouseLeave += new EventHandler(this.CloseBtn_MouseLeave);
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            base.Controls.Add(this.CloseBtn);
            base.Controls.Add(this.Progress2Panel);
            base.Controls.Add(this.ProgressPanel);
            base.Controls.Add(this.MainPanel);
            base.Controls.Add(this.TitleLabel);
            base.Name = "ImportResForm";
            this.ShowInTaskbar = false;
            this.FormClosed += new FormClosedEventHandler(this.ImportResForm_FormClosed);
            this.Load += new EventHandler(this.ImportResForm_Load);
            this.SuccessPanel.ResumeLayout(false);
            this.SuccessPanel.PerformLayout();
            this.ResPanel.ResumeLayout(false);
            this.ResPanel.PerformLayout();
            this.ProgressPanel.ResumeLayout(false);
            this.ProgressPanel.PerformLayout();
            this.MainPanel.ResumeLayout(false);
            this.Progress2Panel.ResumeLayout(false);
            this.Progress2Panel.PerformLayout();
            base.ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        /// <summary>
        /// Opens a fixed help page in the browser through RainUtils.Utils.LaunchBrowser.
        /// </summary>
        private void TipLinkLable_Click(object sender, EventArgs e)
        {
            RainUtils.Utils.LaunchBrowser("http://help.example/help?detail=100");
        }
    }
}
