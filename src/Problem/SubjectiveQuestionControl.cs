/*
 * Settings panel for one SubjectiveQuestion that mirrors its VoiceAllowed flag in a checkbox and
 * shows tip labels. The Problem setter and the checkbox handler keep both sides in sync, with the
 * handler unhooked while the code itself updates the checkbox. ApplyResources reapplies localised
 * texts for the current culture. ResizeChildren scales the tip labels and the control's own size,
 * and reports the free band below the voice tip where other content can be inserted.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Properties;
using System.Globalization;
using System.Resources;
using Rain.Conf;

namespace Rain.Problem
{
    public partial class SubjectiveQuestionControl : UserControl
    {
        private SubjectiveQuestion _problem = null;
        //布局相关--开始
        /// <summary>
        /// 本控件与allProblemSettings内的ProblemTip的相对距离
        /// </summary>
        private const int LABELTIPTITLE_TOP = 273;
        /// <summary>
        /// Unscaled top of label_Tips and the control's height and width; ResizeChildren multiplies
        /// them by the scale but never goes below the space the labels need.
        /// </summary>
        private const int LABELTIPS_TOP = 290;
        private const int HEIGHT = 350;
        private const int WIDTH = 230;
        //布局相关--结束
        internal bool Loaded = false;
        public SubjectiveQuestionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resources are applied with the current culture on Load, and Loaded is set only
        /// afterwards.
        /// </summary>
        private void SubjectiveQuestionControl_Load(object sender, EventArgs e)
        {
            ApplyResources();
            Loaded = true;
        }

        internal void ApplyResources()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SubjectiveQuestionControl));
            CultureInfo culture = ResourcesManager.CurrentResourcesCulture;
            this.SuspendLayout();
            resources.ApplyResources(this.label_ProblemSettingsTip, "label_ProblemSettingsTip", culture);
            // Applying resources can reset the checkbox's Checked state, so the previous value is
            // saved and restored. Restoring fires CheckedChanged, which writes the same value to
            // the problem.
            bool checkBox_VoiceAllowed_check = this.checkBox_VoiceAllowed.Checked;
            resources.ApplyResources(this.checkBox_VoiceAllowed, "checkBox_VoiceAllowed", culture);
            if (this.checkBox_VoiceAllowed.Checked != checkBox_VoiceAllowed_check)
            {
                this.checkBox_VoiceAllowed.Checked = checkBox_VoiceAllowed_check;
            }
            resources.ApplyResources(this.label_Tips, "label_Tips", culture);
            resources.ApplyResources(this.label_VoiceSettingTip, "label_VoiceSettingTip", culture);
            resources.ApplyResources(this.label_TipTitle, "label_TipTitle", culture);
            resources.ApplyResources(this.problemLabel, "problemLabel", culture);
            resources.ApplyResources(this, "$this", culture);
            this.ResumeLayout(false);
            this.PerformLayout();
            //控件内容变化之后，对提示的相关控件的显示进行更新
            ShowTips();
        }
        public SubjectiveQuestionControl(SubjectiveQuestion problem)
            : this()
        {
            Problem = problem;
        }

        /// <summary>
        /// 属性：关联的SubjectiveQuestion
        /// </summary>
        public SubjectiveQuestion Problem
        {
            get { return _problem; }
            // Setting the problem syncs the checkbox and tips at once, so the value must not be
            // null: AdjustVoiceAllowed reads its VoiceAllowed.
            set
            {
                _problem = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// Example at scale 1 with the voice tip ending at 120: insertTop is 120, the tip title
        /// goes to 273 because the minimum of 230 is lower, and insertHeight is 153. If the voice
        /// tip ended at 200, the minimum of 310 wins and insertHeight is 110. label_Tips then sits
        /// at least ceil(4 × scale) below the title. The control is made at least 40 × scale taller
        /// than label_Tips' bottom and wider than the rightmost child.
        /// </summary>
        internal void ResizeChildren(double scale, out int insertTop, out int insertHeight)
        {
            int maxRight = problemLabel.Right;
            if (maxRight < label_ProblemSettingsTip.Right)
            {
                maxRight = label_ProblemSettingsTip.Right;
            }
            if (maxRight < checkBox_VoiceAllowed.Right)
            {
                maxRight = checkBox_VoiceAllowed.Right;
            }
            if (maxRight < label_VoiceSettingTip.Right)
            {
                maxRight = label_VoiceSettingTip.Right;
            }
            //插入位置
            insertTop = label_VoiceSettingTip.Bottom;
            int label_TipTitle_NewTop = (int)(LABELTIPTITLE_TOP * scale);
            int label_TipTitle_MinTop = insertTop + (int)(110 * scale);
            if (label_TipTitle_NewTop < label_TipTitle_MinTop)
            {
                label_TipTitle_NewTop = label_TipTitle_MinTop;
            }
            if (label_TipTitle.Top != label_TipTitle_NewTop)
            {
                label_TipTitle.Top = label_TipTitle_NewTop;
            }
            //可插入题目内容的高度
            insertHeight = label_TipTitle.Top - insertTop;

            if (maxRight < label_TipTitle.Right)
            {
                maxRight = label_TipTitle.Right;
            }

            int label_Tips_NewTop = (int)(LABELTIPS_TOP * scale);
            int label_Tips_MinTop = label_TipTitle.Bottom + (int)System.Math.Ceiling(4 * scale);
            if (label_Tips_NewTop < label_Tips_MinTop)
            {
                label_Tips_NewTop = label_Tips_MinTop;
            }
            if (label_Tips.Top != label_Tips_NewTop)
            {
                label_Tips.Top = label_Tips_NewTop;
            }

            if (maxRight < label_Tips.Right)
            {
                maxRight = label_Tips.Right;
            }
            int newHeight = (int)(HEIGHT * scale);
            int newHeight_Min = label_Tips.Bottom + (int)System.Math.Ceiling(40 * scale);
            if (newHeight < newHeight_Min)
            {
                newHeight = newHeight_Min;
            }
            if (this.Height != newHeight)
            {
                this.Height = newHeight;
            }

            int newWidth = (int)(WIDTH * scale);
            int newWidth_Min = maxRight + (int)System.Math.Ceiling(40 * scale);
            if (newWidth <= newWidth_Min)
            {
                newWidth = newWidth_Min;
            }
            if (this.Width != newWidth)
            {
                this.Width = newWidth;
            }
        }

        private void ShowTips()
        {
            // Tip labels are hidden when Config.CONFIG_INDEX is 17 and shown otherwise; Visible is
            // assigned only when it would change.
            if (Config.CONFIG_INDEX == 17)
            {
                if (label_TipTitle.Visible) label_TipTitle.Visible = false;
                if (label_Tips.Visible) label_Tips.Visible = false;
            }
            else
            {
                if (!label_TipTitle.Visible) label_TipTitle.Visible = true;
                if (!label_Tips.Visible) label_Tips.Visible = true;
            }
        }
        private void UpdateUI()
        {
            AdjustVoiceAllowed();
            ShowTips();
        }

        /// <summary>
        /// The handler is detached while the checkbox takes the problem's value, so this sync does
        /// not call back into the VoiceAllowed setter and rewrite the slide tag.
        /// </summary>
        private void AdjustVoiceAllowed()
        {
            if (_problem.VoiceAllowed != checkBox_VoiceAllowed.Checked)
            {
                checkBox_VoiceAllowed.CheckedChanged -= checkBox_VoiceAllowed_CheckedChanged;
                checkBox_VoiceAllowed.Checked = _problem.VoiceAllowed;
                checkBox_VoiceAllowed.CheckedChanged += checkBox_VoiceAllowed_CheckedChanged;
            }
        }

        /// <summary>
        /// Pushes the checkbox state into the problem, whose setter writes the slide tag; if that
        /// throws, the checkbox is resynchronised from the problem's current value.
        /// </summary>
        private void checkBox_VoiceAllowed_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                _problem.VoiceAllowed = checkBox_VoiceAllowed.Checked;
            }
            catch
            {
                AdjustVoiceAllowed();
            }
        }

    }
}
