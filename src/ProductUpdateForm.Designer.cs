namespace Rain
{
    partial class ProductUpdateForm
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

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductUpdateForm));
            this.TitleLabel = new System.Windows.Forms.Label();
            this.NewVersionLabel_Title = new System.Windows.Forms.Label();
            this.UpdatedAtLabel = new System.Windows.Forms.Label();
            this.WhatsNewRTB = new System.Windows.Forms.RichTextBox();
            this.IgnoreButton = new System.Windows.Forms.Button();
            this.NewVersionDateLabel = new System.Windows.Forms.Label();
            this.WhatsNewLabel = new System.Windows.Forms.Label();
            this.CurrentVersionLabel_Front = new System.Windows.Forms.Label();
            this.curVersionLabel = new System.Windows.Forms.Label();
            this.GetNewVersionButton = new System.Windows.Forms.Button();
            this.ForgetItCheckBox = new System.Windows.Forms.CheckBox();
            this.CloseBtn = new System.Windows.Forms.Button();
            this.VersionsInfoPanel = new System.Windows.Forms.Panel();
            this.panel_ImportantUpdatesInfo = new System.Windows.Forms.Panel();
            this.label_ImportantUpdatesInfo = new System.Windows.Forms.Label();
            this.label_ImportantUpdatesTitle = new System.Windows.Forms.Label();
            this.SeparaterLabel = new System.Windows.Forms.Label();
            this.VersionsInfoPanel.SuspendLayout();
            this.panel_ImportantUpdatesInfo.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.Name = "TitleLabel";

            resources.ApplyResources(this.NewVersionLabel_Title, "NewVersionLabel_Title");
            this.NewVersionLabel_Title.Name = "NewVersionLabel_Title";

            resources.ApplyResources(this.UpdatedAtLabel, "UpdatedAtLabel");
            this.UpdatedAtLabel.Name = "UpdatedAtLabel";

            resources.ApplyResources(this.WhatsNewRTB, "WhatsNewRTB");
            this.WhatsNewRTB.BackColor = System.Drawing.Color.FromArgb(249, 249, 249);
            this.WhatsNewRTB.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.WhatsNewRTB.Name = "WhatsNewRTB";

            resources.ApplyResources(this.IgnoreButton, "IgnoreButton");
            this.IgnoreButton.BackColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.IgnoreButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.IgnoreButton.FlatAppearance.BorderSize = 0;
            this.IgnoreButton.ForeColor = System.Drawing.Color.White;
            this.IgnoreButton.Name = "IgnoreButton";
            this.IgnoreButton.UseVisualStyleBackColor = false;
            this.IgnoreButton.Click += new System.EventHandler(this.IgnoreButton_Click);

            resources.ApplyResources(this.NewVersionDateLabel, "NewVersionDateLabel");
            this.NewVersionDateLabel.Name = "NewVersionDateLabel";

            resources.ApplyResources(this.WhatsNewLabel, "WhatsNewLabel");
            this.WhatsNewLabel.Name = "WhatsNewLabel";

            resources.ApplyResources(this.CurrentVersionLabel_Front, "CurrentVersionLabel_Front");
            this.CurrentVersionLabel_Front.Name = "CurrentVersionLabel_Front";

            resources.ApplyResources(this.curVersionLabel, "curVersionLabel");
            this.curVersionLabel.Name = "curVersionLabel";

            resources.ApplyResources(this.GetNewVersionButton, "GetNewVersionButton");
            this.GetNewVersionButton.BackColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.GetNewVersionButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.GetNewVersionButton.FlatAppearance.BorderSize = 0;
            this.GetNewVersionButton.ForeColor = System.Drawing.Color.White;
            this.GetNewVersionButton.Name = "GetNewVersionButton";
            this.GetNewVersionButton.UseVisualStyleBackColor = false;
            this.GetNewVersionButton.Click += new System.EventHandler(this.GetNewVersionButton_Click);

            resources.ApplyResources(this.ForgetItCheckBox, "ForgetItCheckBox");
            this.ForgetItCheckBox.Name = "ForgetItCheckBox";
            this.ForgetItCheckBox.UseVisualStyleBackColor = true;
            this.ForgetItCheckBox.CheckedChanged += new System.EventHandler(this.Ignore_CheckChanged);

            resources.ApplyResources(this.CloseBtn, "CloseBtn");
            this.CloseBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseBtn.FlatAppearance.BorderSize = 0;
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.UseVisualStyleBackColor = false;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            this.CloseBtn.MouseEnter += new System.EventHandler(this.CloseBtn_MouseEnter);
            this.CloseBtn.MouseLeave += new System.EventHandler(this.CloseBtn_MouseLeave);
           
            resources.ApplyResources(this.VersionsInfoPanel, "VersionsInfoPanel");
            this.VersionsInfoPanel.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.VersionsInfoPanel.Controls.Add(this.panel_ImportantUpdatesInfo);
            this.VersionsInfoPanel.Controls.Add(this.label_ImportantUpdatesTitle);
            this.VersionsInfoPanel.Controls.Add(this.SeparaterLabel);
            this.VersionsInfoPanel.Controls.Add(this.WhatsNewLabel);
            this.VersionsInfoPanel.Controls.Add(this.NewVersionLabel_Title);
            this.VersionsInfoPanel.Controls.Add(this.UpdatedAtLabel);
            this.VersionsInfoPanel.Controls.Add(this.WhatsNewRTB);
            this.VersionsInfoPanel.Controls.Add(this.curVersionLabel);
            this.VersionsInfoPanel.Controls.Add(this.NewVersionDateLabel);
            this.VersionsInfoPanel.Controls.Add(this.CurrentVersionLabel_Front);
            this.VersionsInfoPanel.Name = "VersionsInfoPanel";

            resources.ApplyResources(this.panel_ImportantUpdatesInfo, "panel_ImportantUpdatesInfo");
            this.panel_ImportantUpdatesInfo.Controls.Add(this.label_ImportantUpdatesInfo);
            this.panel_ImportantUpdatesInfo.Name = "panel_ImportantUpdatesInfo";

            resources.ApplyResources(this.label_ImportantUpdatesInfo, "label_ImportantUpdatesInfo");
            this.label_ImportantUpdatesInfo.Name = "label_ImportantUpdatesInfo";

            resources.ApplyResources(this.label_ImportantUpdatesTitle, "label_ImportantUpdatesTitle");
            this.label_ImportantUpdatesTitle.ForeColor = System.Drawing.Color.FromArgb(248, 79, 65);
            this.label_ImportantUpdatesTitle.Name = "label_ImportantUpdatesTitle";

            resources.ApplyResources(this.SeparaterLabel, "SeparaterLabel");
            this.SeparaterLabel.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.SeparaterLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SeparaterLabel.Name = "SeparaterLabel";

            this.AcceptButton = this.GetNewVersionButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.VersionsInfoPanel);
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.ForgetItCheckBox);
            this.Controls.Add(this.GetNewVersionButton);
            this.Controls.Add(this.IgnoreButton);
            this.Controls.Add(this.TitleLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProductUpdateForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false; 
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProductUpdateForm_FormClosed);
            this.Load += new System.EventHandler(this.ProductUpdateForm_Load);
            this.VersionsInfoPanel.ResumeLayout(false);
            this.VersionsInfoPanel.PerformLayout();
            this.panel_ImportantUpdatesInfo.ResumeLayout(false);
            this.panel_ImportantUpdatesInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.Label NewVersionLabel_Title;
        private System.Windows.Forms.Label UpdatedAtLabel;
        private System.Windows.Forms.RichTextBox WhatsNewRTB;
        private System.Windows.Forms.Button IgnoreButton;
        private System.Windows.Forms.Label NewVersionDateLabel;
        private System.Windows.Forms.Label WhatsNewLabel;
        private System.Windows.Forms.Label CurrentVersionLabel_Front;
        private System.Windows.Forms.Label curVersionLabel;
        private System.Windows.Forms.Button GetNewVersionButton;
        private System.Windows.Forms.CheckBox ForgetItCheckBox;
        private System.Windows.Forms.Button CloseBtn;
        private System.Windows.Forms.Panel VersionsInfoPanel;
        private System.Windows.Forms.Label label_ImportantUpdatesInfo;
        private System.Windows.Forms.Label label_ImportantUpdatesTitle;
        private System.Windows.Forms.Label SeparaterLabel;
        private System.Windows.Forms.Panel panel_ImportantUpdatesInfo;
    }
}
