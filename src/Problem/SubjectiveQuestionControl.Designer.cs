namespace Rain.Problem
{
    partial class SubjectiveQuestionControl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 控件声明

        private System.Windows.Forms.Label label_ProblemSettingsTip;
        private System.Windows.Forms.CheckBox checkBox_VoiceAllowed;
        private System.Windows.Forms.Label label_Tips;
        private System.Windows.Forms.Label label_VoiceSettingTip;
        private System.Windows.Forms.Label label_TipTitle;
        private System.Windows.Forms.Label problemLabel;

        #endregion

        #region 设计器支持所需的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubjectiveQuestionControl));
            this.label_ProblemSettingsTip = new System.Windows.Forms.Label();
            this.checkBox_VoiceAllowed = new System.Windows.Forms.CheckBox();
            this.label_Tips = new System.Windows.Forms.Label();
            this.label_VoiceSettingTip = new System.Windows.Forms.Label();
            this.label_TipTitle = new System.Windows.Forms.Label();
            this.problemLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_ProblemSettingsTip
            // 
            resources.ApplyResources(this.label_ProblemSettingsTip, "label_ProblemSettingsTip");
            this.label_ProblemSettingsTip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.label_ProblemSettingsTip.Name = "label_ProblemSettingsTip";
            // 
            // checkBox_VoiceAllowed
            // 
            resources.ApplyResources(this.checkBox_VoiceAllowed, "checkBox_VoiceAllowed");
            this.checkBox_VoiceAllowed.Name = "checkBox_VoiceAllowed";
            this.checkBox_VoiceAllowed.UseVisualStyleBackColor = true;
            this.checkBox_VoiceAllowed.CheckedChanged += new System.EventHandler(this.checkBox_VoiceAllowed_CheckedChanged);
            // 
            // label_Tips
            // 
            resources.ApplyResources(this.label_Tips, "label_Tips");
            this.label_Tips.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.label_Tips.Name = "label_Tips";
            // 
            // label_VoiceSettingTip
            // 
            resources.ApplyResources(this.label_VoiceSettingTip, "label_VoiceSettingTip");
            this.label_VoiceSettingTip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.label_VoiceSettingTip.Name = "label_VoiceSettingTip";
            // 
            // label_TipTitle
            // 
            resources.ApplyResources(this.label_TipTitle, "label_TipTitle");
            this.label_TipTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.label_TipTitle.Name = "label_TipTitle";
            // 
            // problemLabel
            // 
            resources.ApplyResources(this.problemLabel, "problemLabel");
            this.problemLabel.Name = "problemLabel";
            // 
            // SubjectiveQuestionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.problemLabel);
            this.Controls.Add(this.label_VoiceSettingTip);
            this.Controls.Add(this.label_Tips);
            this.Controls.Add(this.label_TipTitle);
            this.Controls.Add(this.checkBox_VoiceAllowed);
            this.Controls.Add(this.label_ProblemSettingsTip);
            this.Name = "SubjectiveQuestionControl";
            this.Load += new System.EventHandler(this.SubjectiveQuestionControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
