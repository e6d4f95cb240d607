/*
 * A WinForms control that edits a Polling problem: single or multiple choice, how many answers may
 * be chosen, adding options, and anonymity. A problem is bound through the constructor or the
 * Problem setter. UpdateUI copies the problem's state into the controls, and the event handlers
 * write user changes back through SingleCheck, SetBulletShapeSingle, SetAnswerTip, AddOptions and
 * IsAnonymous. ApplyResources reloads localized text and layout without letting the reload alter
 * user values or fire handlers. ResizeChildren grows the control so scaled panels are not clipped.
 * The handlers expect a problem to be bound before the user interacts.
 */
using Microsoft.Office.Interop.PowerPoint;
using Rain.Problem;
using RainData.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Problem
{
    public class PollingOptions : UserControl
    {
        /// <summary>
        /// The polling problem this control reads and writes; null until assigned, and UpdateUI
        /// runs only once it is non-null.
        /// </summary>
        private Polling _problem;

        /// <summary>
        /// These are unscaled design sizes in pixels. ResizeChildren multiplies each one by its
        /// scale and raises the result when it would clip a child control.
        /// </summary>
        private const int PANELTOP = 75;
        private const int PANELHEIGHT = 200;
        private const int HEIGHT = 300;
        private const int WIDTH = 230;

        #region Component Designer generated code

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 False。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PollingOptions));
            this.opNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.maxForeLabel = new System.Windows.Forms.Label();
            this.PollingSettingsPanel = new System.Windows.Forms.Panel();
            this.SPanel = new System.Windows.Forms.Panel();
            this.radioButtonS = new System.Windows.Forms.RadioButton();
            this.MPanel = new System.Windows.Forms.Panel();
            this.MOptionPanel = new System.Windows.Forms.Panel();
            this.maxRearLabel = new System.Windows.Forms.Label();
            this.radioButtonM = new System.Windows.Forms.RadioButton();
            this.TipLabel_DeleteBullet = new System.Windows.Forms.Label();
            this.AddOptionBtn = new System.Windows.Forms.Button();
            this.checkBox_Anonymous = new System.Windows.Forms.CheckBox();
            this.TipLabel_Anonymous = new System.Windows.Forms.Label();
            this.problemLabel = new System.Windows.Forms.Label();
            this.label_PollingMode = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.opNumericUpDown)).BeginInit();
            this.PollingSettingsPanel.SuspendLayout();
            this.SPanel.SuspendLayout();
            this.MPanel.SuspendLayout();
            this.MOptionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // opNumericUpDown
            // 
            resources.ApplyResources(this.opNumericUpDown, "opNumericUpDown");
            this.opNumericUpDown.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.opNumericUpDown.Name = "opNumericUpDown";
            this.opNumericUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.opNumericUpDown.ValueChanged += new System.EventHandler(this.OptionNumValueChanged);
            // 
            // maxForeLabel
            // 
            resources.ApplyResources(this.maxForeLabel, "maxForeLabel");
            this.maxForeLabel.Name = "maxForeLabel";
            // 
            // PollingSettingsPanel
            // 
            this.PollingSettingsPanel.Controls.Add(this.SPanel);
            this.PollingSettingsPanel.Controls.Add(this.MPanel);
            this.PollingSettingsPanel.Controls.Add(this.TipLabel_DeleteBullet);
            this.PollingSettingsPanel.Controls.Add(this.AddOptionBtn);
            this.PollingSettingsPanel.Controls.Add(this.checkBox_Anonymous);
            this.PollingSettingsPanel.Controls.Add(this.TipLabel_Anonymous);
            resources.ApplyResources(this.PollingSettingsPanel, "PollingSettingsPanel");
            this.PollingSettingsPanel.Name = "PollingSettingsPanel";
            // 
            // SPanel
            // 
            this.SPanel.Controls.Add(this.radioButtonS);
            resources.ApplyResources(this.SPanel, "SPanel");
            this.SPanel.Name = "SPanel";
            // 
            // radioButtonS
            // 
            resources.ApplyResources(this.radioButtonS, "radioButtonS");
            this.radioButtonS.Checked = true;
            this.radioButtonS.Name = "radioButtonS";
            this.radioButtonS.TabStop = true;
            this.radioButtonS.UseVisualStyleBackColor = true;
            this.radioButtonS.CheckedChanged += new System.EventHandler(this.SingleCheckedChanged);
            // 
            // MPanel
            // 
            this.MPanel.Controls.Add(this.MOptionPanel);
            this.MPanel.Controls.Add(this.radioButtonM);
            resources.ApplyResources(this.MPanel, "MPanel");
            this.MPanel.Name = "MPanel";
            // 
            // MOptionPanel
            // 
            this.MOptionPanel.Controls.Add(this.opNumericUpDown);
            this.MOptionPanel.Controls.Add(this.maxForeLabel);
            this.MOptionPanel.Controls.Add(this.maxRearLabel);
            resources.ApplyResources(this.MOptionPanel, "MOptionPanel");
            this.MOptionPanel.Name = "MOptionPanel";
            // 
            // maxRearLabel
            // 
            resources.ApplyResources(this.maxRearLabel, "maxRearLabel");
            this.maxRearLabel.Name = "maxRearLabel";
            // 
            // radioButtonM
            // 
            resources.ApplyResources(this.radioButtonM, "radioButtonM");
            this.radioButtonM.Name = "radioButtonM";
            this.radioButtonM.TabStop = true;
            this.radioButtonM.UseVisualStyleBackColor = true;
            this.radioButtonM.CheckedChanged += new System.EventHandler(this.MultiCheckedChanged);
            // 
            // TipLabel_DeleteBullet
            // 
            resources.ApplyResources(this.TipLabel_DeleteBullet, "TipLabel_DeleteBullet");
            this.TipLabel_DeleteBullet.Name = "TipLabel_DeleteBullet";
            // 
            // AddOptionBtn
            // 
            resources.ApplyResources(this.AddOptionBtn, "AddOptionBtn");
            this.AddOptionBtn.Name = "AddOptionBtn";
            this.AddOptionBtn.UseVisualStyleBackColor = true;
            this.AddOptionBtn.Click += new System.EventHandler(this.AddOptionBtn_Click);
            // 
            // checkBox_Anonymous
            // 
            resources.ApplyResources(this.checkBox_Anonymous, "checkBox_Anonymous");
            this.checkBox_Anonymous.Name = "checkBox_Anonymous";
            this.checkBox_Anonymous.UseVisualStyleBackColor = true;
            this.checkBox_Anonymous.CheckedChanged += new System.EventHandler(this.checkBox_Anonymous_CheckedChanged);
            // 
            // TipLabel_Anonymous
            // 
            resources.ApplyResources(this.TipLabel_Anonymous, "TipLabel_Anonymous");
            this.TipLabel_Anonymous.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.TipLabel_Anonymous.Name = "TipLabel_Anonymous";
            // 
            // problemLabel
            // 
            resources.ApplyResources(this.problemLabel, "problemLabel");
            this.problemLabel.Name = "problemLabel";
            // 
            // label_PollingMode
            // 
            resources.ApplyResources(this.label_PollingMode, "label_PollingMode");
            this.label_PollingMode.Name = "label_PollingMode";
            // 
            // PollingOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.PollingSettingsPanel);
            this.Controls.Add(this.label_PollingMode);
            this.Controls.Add(this.problemLabel);
            this.Name = "PollingOptions";
            this.Load += new System.EventHandler(this.PollingOptions_Load);
            ((System.ComponentModel.ISupportInitialize)(this.opNumericUpDown)).EndInit();
            this.PollingSettingsPanel.ResumeLayout(false);
            this.PollingSettingsPanel.PerformLayout();
            this.SPanel.ResumeLayout(false);
            this.SPanel.PerformLayout();
            this.MPanel.ResumeLayout(false);
            this.MPanel.PerformLayout();
            this.MOptionPanel.ResumeLayout(false);
            this.MOptionPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NumericUpDown opNumericUpDown;
        private System.Windows.Forms.Label maxForeLabel;
        private System.Windows.Forms.Panel PollingSettingsPanel;
        private System.Windows.Forms.Label maxRearLabel;
        private System.Windows.Forms.RadioButton radioButtonM;
        private System.Windows.Forms.RadioButton radioButtonS;
        private System.Windows.Forms.Label problemLabel;
        private System.Windows.Forms.Label label_PollingMode;
        private System.Windows.Forms.Label TipLabel_DeleteBullet;
        private System.Windows.Forms.Button AddOptionBtn;
        private System.Windows.Forms.Panel MPanel;
        private System.Windows.Forms.Panel MOptionPanel;
        private System.Windows.Forms.Panel SPanel;
        private System.Windows.Forms.Label TipLabel_Anonymous;
        private System.Windows.Forms.CheckBox checkBox_Anonymous;

        #endregion

        /// <summary>
        /// Becomes true after the first Load has reapplied resources in the current resource
        /// culture.
        /// </summary>
        internal bool Loaded = false;

        /// <summary>
        /// InitializeComponent applied resources in the thread's UI culture, so Load reapplies them
        /// in the culture chosen by ResourcesManager.
        /// </summary>
        private void PollingOptions_Load(object sender, EventArgs e)
        {
            ApplyResources();

            Loaded = true;
        }
        /// <summary>
        /// Reapplies every designer resource in ResourcesManager.CurrentResourcesCulture so the
        /// language can change at runtime. Applying resources can reassign stored state such as
        /// Value, Visible and Checked. Each such property is therefore captured first and put back
        /// afterwards, with its handler detached, so the reload never reaches the problem. Layout
        /// of the control and all nested panels is suspended for the duration, the same way
        /// InitializeComponent does it.
        /// </summary>
        internal void ApplyResources()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PollingOptions));
            System.Globalization.CultureInfo resCulture = Rain.ResourcesManager.CurrentResourcesCulture;
            this.opNumericUpDown.BeginInit();
            this.PollingSettingsPanel.SuspendLayout();
            this.SPanel.SuspendLayout();
            this.MPanel.SuspendLayout();
            this.MOptionPanel.SuspendLayout();
            this.SuspendLayout();

            // If the resource reload changed the spinner, the saved count (e.g. 4) is restored
            // with OptionNumValueChanged detached, so SetAnswerTip is not called.
            var opNumericUpDownValue = this.opNumericUpDown.Value;
            resources.ApplyResources(this.opNumericUpDown, "opNumericUpDown", resCulture);
            if (this.opNumericUpDown.Value != opNumericUpDownValue)
            {
                this.opNumericUpDown.ValueChanged -= this.OptionNumValueChanged;
                this.opNumericUpDown.Value = opNumericUpDownValue;
                this.opNumericUpDown.ValueChanged += this.OptionNumValueChanged;
            }
            resources.ApplyResources(this.maxForeLabel, "maxForeLabel", resCulture);
            resources.ApplyResources(this.PollingSettingsPanel, "PollingSettingsPanel", resCulture);
            resources.ApplyResources(this.SPanel, "SPanel", resCulture);
            resources.ApplyResources(this.MPanel, "MPanel", resCulture);
            // MOptionPanel's visibility tracks the chosen mode (shown only for multiple choice),
            // so any change made by the resources is reverted.
            var isVisible = this.MOptionPanel.Visible;
            resources.ApplyResources(this.MOptionPanel, "MOptionPanel", resCulture);
            if (this.MOptionPanel.Visible != isVisible)
            {
                this.MOptionPanel.Visible = isVisible;
            }
            resources.ApplyResources(this.maxRearLabel, "maxRearLabel", resCulture);
            // Both radio states are saved before either is reapplied. Restoring them with handlers
            // detached keeps MultiCheckedChanged from rewriting SingleCheck, the bullet shapes and
            // the answer tip.
            var checkedSLast = this.radioButtonS.Checked;
            var checkedMLast = this.radioButtonM.Checked;
            resources.ApplyResources(this.radioButtonS, "radioButtonS", resCulture);
            resources.ApplyResources(this.radioButtonM, "radioButtonM", resCulture);
            if (this.radioButtonS.Checked != checkedSLast || this.radioButtonM.Checked != checkedMLast)
            {
                this.radioButtonS.CheckedChanged -= this.SingleCheckedChanged;
                this.radioButtonM.CheckedChanged -= this.MultiCheckedChanged;
                this.radioButtonS.Checked = checkedSLast;
                this.radioButtonM.Checked = checkedMLast;
                this.radioButtonS.CheckedChanged += this.SingleCheckedChanged;
                this.radioButtonM.CheckedChanged += this.MultiCheckedChanged;
            }
            resources.ApplyResources(this.TipLabel_DeleteBullet, "TipLabel_DeleteBullet", resCulture);
            resources.ApplyResources(this.AddOptionBtn, "AddOptionBtn", resCulture);

            // The checkbox ends up matching the bound problem's IsAnonymous, or its own earlier
            // state when no problem is bound. For example, an unchecked box for an anonymous
            // problem becomes checked without running the confirmation logic.
            bool anonymousChecked = this.checkBox_Anonymous.Checked;
            resources.ApplyResources(this.checkBox_Anonymous, "checkBox_Anonymous", resCulture);
            if (this._problem != null && anonymousChecked != this._problem.IsAnonymous)
            {
                anonymousChecked = this._problem.IsAnonymous;
            }
            if (anonymousChecked != this.checkBox_Anonymous.Checked)
            {
                this.checkBox_Anonymous.CheckedChanged -= this.checkBox_Anonymous_CheckedChanged;
                this.checkBox_Anonymous.Checked = anonymousChecked;
                this.checkBox_Anonymous.CheckedChanged += this.checkBox_Anonymous_CheckedChanged;
            }
            resources.ApplyResources(this.TipLabel_Anonymous, "TipLabel_Anonymous", resCulture);

            resources.ApplyResources(this.problemLabel, "problemLabel", resCulture);
            resources.ApplyResources(this.label_PollingMode, "label_PollingMode", resCulture);
            resources.ApplyResources(this, "$this", resCulture);
            this.opNumericUpDown.EndInit();
            this.PollingSettingsPanel.ResumeLayout(false);
            this.PollingSettingsPanel.PerformLayout();
            this.SPanel.ResumeLayout(false);
            this.SPanel.PerformLayout();
            this.MPanel.ResumeLayout(false);
            this.MPanel.PerformLayout();
            this.MOptionPanel.ResumeLayout(false);
            this.MOptionPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Marks wheel events over the spinner as handled so scrolling cannot change the answer
        /// count. Only HandledMouseEventArgs carries that flag, so other argument types pass
        /// through.
        /// </summary>
        private void DisableMouseWheel(object sender, MouseEventArgs e)
        {
            HandledMouseEventArgs ee = e as HandledMouseEventArgs;

            if (ee != null)
                ee.Handled = true;
        }

        /// <summary>
        /// The wheel hook is attached after InitializeComponent because the spinner exists only
        /// from then on.
        /// </summary>
        public PollingOptions()
        {
            InitializeComponent();
            opNumericUpDown.MouseWheel += DisableMouseWheel;
        }

        /// <summary>
        /// Stores the problem directly rather than through the Problem setter. UpdateUI therefore
        /// does not run, and the controls keep their designer state (single choice, spinner at 2)
        /// until the setter is used.
        /// </summary>
        public PollingOptions(Polling problem) : this()
        {
            _problem = problem;
        }

        /// <summary>
        /// Assigning a problem refreshes the controls from it. Assigning null only clears the
        /// binding, and the controls keep showing the previous problem.
        /// </summary>
        public Polling Problem
        {
            get
            {
                return _problem;
            }
            set
            {
                // A null on either side counts as a different problem; when a problem is set, this
                // makes UpdateUI reset the spinner to 2 for single choice.
                bool diffProblem = _problem == null || value == null || _problem.ProblemSlide != value.ProblemSlide;
                _problem = value;
                if (_problem != null)
                    UpdateUI(diffProblem);
            }
        }

        /// <summary>
        /// Works top-down: the settings panel's top, then its height, then the control's height and
        /// width. Each is the design size times scale unless that would clip. For example, at scale
        /// 0.5 the panel top is 37, but if the mode label's bottom is 45 it becomes 50. The order
        /// matters because the height and width checks read PollingSettingsPanel.Bottom and Right
        /// after the panel has moved and resized.
        /// </summary>
        internal void ResizeChildren(double scale)
        {
            int panelTop = ((int)(PANELTOP * scale));
            if (panelTop < this.label_PollingMode.Bottom)
            {
                panelTop = this.label_PollingMode.Bottom + 5;
            }
            if (this.PollingSettingsPanel.Top != panelTop)
            {
                this.PollingSettingsPanel.Top = panelTop;
            }
            // TipLabel_Anonymous lives inside the panel, so its Bottom is in panel coordinates.
            // The panel stays 5 pixels taller than the label.
            int panelHeight = ((int)(PANELHEIGHT * scale));
            if (panelHeight < this.TipLabel_Anonymous.Bottom)
            {
                panelHeight = this.TipLabel_Anonymous.Bottom + 5;
            }
            if (this.PollingSettingsPanel.Height != panelHeight)
            {
                this.PollingSettingsPanel.Height = panelHeight;
            }
            int height = ((int)(HEIGHT * scale));
            if (height < this.PollingSettingsPanel.Bottom)
            {
                height = this.PollingSettingsPanel.Bottom + 25;
            }
            if (this.Height != height)
            {
                this.Height = height;
            }
            int width = ((int)(WIDTH * scale));
            if (width < this.PollingSettingsPanel.Right)
            {
                width = this.PollingSettingsPanel.Right + 25;
            }
            if (this.Width != width)
            {
                this.Width = width;
            }
        }

        /// <summary>
        /// A PollingCount of 1 or less means single choice, and diffProblem decides whether the
        /// spinner resets to 2. Binding a different slide starts fresh; re-binding the same slide
        /// keeps the user's count. For multiple choice the count is capped at the bullet count,
        /// then clamped to the spinner's range: PollingCount 5 with 3 bullets gives 3.
        /// </summary>
        private void UpdateUI(bool diffProblem)
        {
            if (_problem.PollingCount <= 1)
            {
                // These assignments are not detached. When they change a button's state, its
                // CheckedChanged handler writes the mode back to the problem.
                this.radioButtonS.Checked = true;
                this.radioButtonM.Checked = false;

                if(diffProblem && this.opNumericUpDown.Value != 2)
                {
                    this.opNumericUpDown.ValueChanged -= this.OptionNumValueChanged;
                    this.opNumericUpDown.Value = 2;
                    this.opNumericUpDown.ValueChanged += this.OptionNumValueChanged;
                }
            }
            else
            {
                try
                {
                    int number = _problem.PollingCount;
                    if (number > _problem.Bullets.Count)
                        number = _problem.Bullets.Count;

                    if(number < opNumericUpDown.Minimum)
                    {
                        number = (int)opNumericUpDown.Minimum;
                    }
                    else if(number > opNumericUpDown.Maximum)
                    {
                        number = (int)opNumericUpDown.Maximum;
                    }

                    // If the value differs, this raises OptionNumValueChanged and so SetAnswerTip.
                    // An exception here or while reading the problem skips the update and
                    // continues to the mode switch.
                    opNumericUpDown.Value = number;
                }
                catch { }

                // radioButtonS is cleared before radioButtonM is set. Either assignment can run
                // the mode handlers through SingleCheckedChanged.
                this.radioButtonS.Checked = false;
                this.radioButtonM.Checked = true;
            }

            if(_problem.IsAnonymous != this.checkBox_Anonymous.Checked)
            {
                this.checkBox_Anonymous.CheckedChanged -= this.checkBox_Anonymous_CheckedChanged;
                this.checkBox_Anonymous.Checked = _problem.IsAnonymous;
                this.checkBox_Anonymous.CheckedChanged += this.checkBox_Anonymous_CheckedChanged;
            }
        }

        /// <summary>
        /// Runs when the multiple-choice button is checked or unchecked, so it handles both
        /// changes. Checking shows the count panel, switches the problem to multiple answers and
        /// syncs the spinner. Unchecking returns to single choice with an answer tip of 1. Setting
        /// radioButtonS here re-enters SingleCheckedChanged, which gives radioButtonM the value it
        /// already has, so the recursion stops there.
        /// </summary>
        private void MultiCheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                MOptionPanel.Visible = true;
                this.radioButtonS.Checked = false;
                _problem.SingleCheck = false;

                _problem.SetBulletShapeSingle(false);

                // 保证UI一致
                int opNumber = (int)this.opNumericUpDown.Value;
                // Example: a spinner at 5 with 3 bullets becomes 3. With 1 bullet the cap gives 1,
                // and the floor then raises it back to 2.
                if (opNumber > _problem.Bullets.Count)
                    opNumber = _problem.Bullets.Count;
                if (opNumber < 2)
                    opNumber = 2;
                // The spinner's handler is detached so SetAnswerTip runs once, below, with the
                // clamped value.
                if(this.opNumericUpDown.Value != opNumber)
                {
                    this.opNumericUpDown.ValueChanged -= this.OptionNumValueChanged;
                    this.opNumericUpDown.Value = opNumber;
                    this.opNumericUpDown.ValueChanged += this.OptionNumValueChanged;
                }
                _problem.SetAnswerTip(opNumber);
            }
            else
            {
                MOptionPanel.Visible = false;
                this.radioButtonS.Checked = true;
                _problem.SingleCheck = true;

                _problem.SetBulletShapeSingle(true);
                _problem.SetAnswerTip(1);
            }
        }

        /// <summary>
        /// Keeps the spinner from going past the bullet count by stepping back one. The decrement
        /// raises ValueChanged again, so the handler re-enters until the value fits. Example: a
        /// step from 3 to 4 with 3 bullets drops back to 3. Every level, including the outer one,
        /// then calls SetAnswerTip with 3.
        /// </summary>
        private void OptionNumValueChanged(object sender, EventArgs e)
        {
            NumericUpDown num = sender as NumericUpDown;
            if ((int)num.Value > _problem.Bullets.Count)
                num.Value--;

            _problem.SetAnswerTip((int)num.Value);
        }

        /// <summary>
        /// The problem adds the option; the spinner picks up the new bullet count the next time its
        /// handlers compare against Bullets.Count.
        /// </summary>
        private void AddOptionBtn_Click(object sender, EventArgs e)
        {
            _problem.AddOptions();
        }

        /// <summary>
        /// Only mirrors the single-choice button into the multiple-choice one. All problem updates
        /// happen in MultiCheckedChanged, which this assignment triggers whenever radioButtonM's
        /// state changes.
        /// </summary>
        private void SingleCheckedChanged(object sender, EventArgs e)
        {
            radioButtonM.Checked = !radioButtonS.Checked;
        }

        /// <summary>
        /// Acts only when the box disagrees with the problem. Once the problem has been sent,
        /// anonymity is locked: a warning is shown and the box is reverted. Before that, the first
        /// change ever asks for confirmation and reverts on anything but OK. Later changes apply
        /// directly.
        /// </summary>
        private void checkBox_Anonymous_CheckedChanged(object sender, EventArgs e)
        {
            if (_problem.IsAnonymous != this.checkBox_Anonymous.Checked)
            {
                if (_problem.IsSend)
                {
                    MessageRainForm.ShowDialog(Resources.String_RAINPROBLEM_WARNING_CHANGEPOLLINGANONYMOUSNESS, "", false, true);
                    if (_problem.IsAnonymous != this.checkBox_Anonymous.Checked)
                    {
                        // The revert happens with the handler detached, so it does not re-enter
                        // this method.
                        this.checkBox_Anonymous.CheckedChanged -= this.checkBox_Anonymous_CheckedChanged;
                        this.checkBox_Anonymous.Checked = _problem.IsAnonymous;
                        this.checkBox_Anonymous.CheckedChanged += this.checkBox_Anonymous_CheckedChanged;
                    }
                }
                else
                {
                    bool firstConfirmed;
                    // The flag is stored as a string; a missing or unparsable value counts as not
                    // yet confirmed.
                    if (!bool.TryParse(Rain.Properties.Settings.Default.FUNCCONFIRMED_ANONYMOUSPOLL, out firstConfirmed))
                    {
                        firstConfirmed = false;
                    }

                    if (!firstConfirmed)
                    {
                        // The flag is saved before the dialog, so the prompt appears only once
                        // even if the user cancels. A failed save is ignored, leaving the flag set
                        // only in memory for this session.
                        firstConfirmed = true;
                        try
                        {
                            Rain.Properties.Settings.Default.FUNCCONFIRMED_ANONYMOUSPOLL = firstConfirmed.ToString();
                            Rain.Properties.Settings.Default.Save();
                        }
                        catch { }

                        var ret = MessageRainForm.ShowDialog(Resources.String_RAINPROBLEM_WARNING_FIRSTTIMECHANGEPOLLINGANONYMOUSNESS, "", true, true);

                        if(ret == DialogResult.OK)
                        {
                            _problem.IsAnonymous = this.checkBox_Anonymous.Checked;
                        }
                        else
                        {
                            if (_problem.IsAnonymous != this.checkBox_Anonymous.Checked)
                            {
                                this.checkBox_Anonymous.CheckedChanged -= this.checkBox_Anonymous_CheckedChanged;
                                this.checkBox_Anonymous.Checked = _problem.IsAnonymous;
                                this.checkBox_Anonymous.CheckedChanged += this.checkBox_Anonymous_CheckedChanged;
                            }
                        }
                    }
                    else
                    {
                        _problem.IsAnonymous = this.checkBox_Anonymous.Checked;
                    }
                }
            }
        }
    }
}
