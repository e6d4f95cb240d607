namespace Rain
{
    partial class AboutUs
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutUs));
            this.SignPanel = new System.Windows.Forms.Panel();
            this.poweredPB = new System.Windows.Forms.PictureBox();
            this.GoUpdate = new System.Windows.Forms.Label();
            this.SpecialThanks = new System.Windows.Forms.Label();
            this.telrivanLogoPictureBox = new System.Windows.Forms.PictureBox();
            this.pelreliaLogoPictureBox = new System.Windows.Forms.PictureBox();
            this.thuLogoPictureBox = new System.Windows.Forms.PictureBox();
            this.textBox_ForFocus = new System.Windows.Forms.TextBox();
            this.ControlPanel = new System.Windows.Forms.Panel();
            this.loadingPictureBox = new System.Windows.Forms.PictureBox();
            this.GetUpdateLabel = new System.Windows.Forms.Label();
            this.Versionlabel = new System.Windows.Forms.Label();
            this.CurVersionTitleLabel = new System.Windows.Forms.Label();
            this.LogoPicBox = new System.Windows.Forms.PictureBox();
            this.BlackBoardLabel = new System.Windows.Forms.Label();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.SpecialThanksPanel = new Rain.SpecialThanksTo();
            this.SignPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.poweredPB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.telrivanLogoPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pelreliaLogoPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.thuLogoPictureBox)).BeginInit();
            this.ControlPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // SignPanel
            // 
            resources.ApplyResources(this.SignPanel, "SignPanel");
            this.SignPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.SignPanel.Controls.Add(this.poweredPB);
            this.SignPanel.Controls.Add(this.GoUpdate);
            this.SignPanel.Controls.Add(this.SpecialThanks);
            this.SignPanel.Name = "SignPanel";
            // 
            // poweredPB
            // 
            resources.ApplyResources(this.poweredPB, "poweredPB");
            this.poweredPB.Name = "poweredPB";
            this.poweredPB.TabStop = false;
            // 
            // GoUpdate
            // 
            resources.ApplyResources(this.GoUpdate, "GoUpdate");
            this.GoUpdate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.GoUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.GoUpdate.Name = "GoUpdate";
            this.GoUpdate.Click += new System.EventHandler(this.UpdateLog_Click);
            // 
            // SpecialThanks
            // 
            resources.ApplyResources(this.SpecialThanks, "SpecialThanks");
            this.SpecialThanks.Cursor = System.Windows.Forms.Cursors.Hand;
            this.SpecialThanks.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SpecialThanks.Name = "SpecialThanks";
            this.SpecialThanks.Click += new System.EventHandler(this.SpecialThanks_Click);
            // 
            // telrivanLogoPictureBox
            // 
            resources.ApplyResources(this.telrivanLogoPictureBox, "telrivanLogoPictureBox");
            this.telrivanLogoPictureBox.Name = "telrivanLogoPictureBox";
            this.telrivanLogoPictureBox.TabStop = false;
            // 
            // pelreliaLogoPictureBox
            // 
            resources.ApplyResources(this.pelreliaLogoPictureBox, "pelreliaLogoPictureBox");
            this.pelreliaLogoPictureBox.Name = "pelreliaLogoPictureBox";
            this.pelreliaLogoPictureBox.TabStop = false;
            // 
            // thuLogoPictureBox
            // 
            resources.ApplyResources(this.thuLogoPictureBox, "thuLogoPictureBox");
            this.thuLogoPictureBox.Name = "thuLogoPictureBox";
            this.thuLogoPictureBox.TabStop = false;
            // 
            // textBox_ForFocus
            // 
            resources.ApplyResources(this.textBox_ForFocus, "textBox_ForFocus");
            this.textBox_ForFocus.Name = "textBox_ForFocus";
            // 
            // ControlPanel
            // 
            resources.ApplyResources(this.ControlPanel, "ControlPanel");
            this.ControlPanel.BackColor = System.Drawing.Color.White;
            this.ControlPanel.Controls.Add(this.telrivanLogoPictureBox);
            this.ControlPanel.Controls.Add(this.loadingPictureBox);
            this.ControlPanel.Controls.Add(this.pelreliaLogoPictureBox);
            this.ControlPanel.Controls.Add(this.thuLogoPictureBox);
            this.ControlPanel.Controls.Add(this.GetUpdateLabel);
            this.ControlPanel.Controls.Add(this.Versionlabel);
            this.ControlPanel.Controls.Add(this.CurVersionTitleLabel);
            this.ControlPanel.Controls.Add(this.LogoPicBox);
            this.ControlPanel.Controls.Add(this.BlackBoardLabel);
            this.ControlPanel.Name = "ControlPanel";
            this.ControlPanel.VisibleChanged += new System.EventHandler(this.ControlPanel_VisibleChanged);
            // 
            // loadingPictureBox
            // 
            resources.ApplyResources(this.loadingPictureBox, "loadingPictureBox");
            this.loadingPictureBox.Name = "loadingPictureBox";
            this.loadingPictureBox.TabStop = false;
            // 
            // GetUpdateLabel
            // 
            resources.ApplyResources(this.GetUpdateLabel, "GetUpdateLabel");
            this.GetUpdateLabel.ForeColor = System.Drawing.SystemColors.Highlight;
            this.GetUpdateLabel.Name = "GetUpdateLabel";
            this.GetUpdateLabel.Click += new System.EventHandler(this.GetUpdateLabel_Click);
            // 
            // Versionlabel
            // 
            resources.ApplyResources(this.Versionlabel, "Versionlabel");
            this.Versionlabel.Name = "Versionlabel";
            // 
            // CurVersionTitleLabel
            // 
            resources.ApplyResources(this.CurVersionTitleLabel, "CurVersionTitleLabel");
            this.CurVersionTitleLabel.Name = "CurVersionTitleLabel";
            // 
            // LogoPicBox
            // 
            resources.ApplyResources(this.LogoPicBox, "LogoPicBox");
            this.LogoPicBox.BackColor = System.Drawing.Color.White;
            this.LogoPicBox.Name = "LogoPicBox";
            this.LogoPicBox.TabStop = false;
            // 
            // BlackBoardLabel
            // 
            resources.ApplyResources(this.BlackBoardLabel, "BlackBoardLabel");
            this.BlackBoardLabel.Name = "BlackBoardLabel";
            // 
            // cancelBtn
            // 
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.BackColor = System.Drawing.Color.Transparent;
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.cancelBtn.FlatAppearance.BorderSize = 0;
            this.cancelBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.cancelBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = false;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            this.cancelBtn.MouseEnter += new System.EventHandler(this.cancelBtn_MouseEnter);
            this.cancelBtn.MouseLeave += new System.EventHandler(this.cancelBtn_MouseLeave);
            // 
            // SpecialThanksPanel
            // 
            resources.ApplyResources(this.SpecialThanksPanel, "SpecialThanksPanel");
            this.SpecialThanksPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.SpecialThanksPanel.Name = "SpecialThanksPanel";
            this.SpecialThanksPanel.VisibleChanged += new System.EventHandler(this.SpecialThanksPanel_VisibleChanged);
            // 
            // AboutUs
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.SpecialThanksPanel);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.ControlPanel);
            this.Controls.Add(this.textBox_ForFocus);
            this.Controls.Add(this.SignPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutUs";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AboutUs_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AboutUs_FormClosed);
            this.Load += new System.EventHandler(this.AboutUs_Load);
            this.SignPanel.ResumeLayout(false);
            this.SignPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.poweredPB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.telrivanLogoPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pelreliaLogoPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.thuLogoPictureBox)).EndInit();
            this.ControlPanel.ResumeLayout(false);
            this.ControlPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoPicBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel SignPanel;
        private System.Windows.Forms.PictureBox telrivanLogoPictureBox;
        private System.Windows.Forms.PictureBox pelreliaLogoPictureBox;
        private System.Windows.Forms.PictureBox thuLogoPictureBox;
        private System.Windows.Forms.TextBox textBox_ForFocus;
        private System.Windows.Forms.Panel ControlPanel;
        private System.Windows.Forms.Label GetUpdateLabel;
        private System.Windows.Forms.Label SpecialThanks;
        private System.Windows.Forms.Label GoUpdate;
        private System.Windows.Forms.Label Versionlabel;
        private System.Windows.Forms.Label CurVersionTitleLabel;
        private System.Windows.Forms.PictureBox LogoPicBox;
        private System.Windows.Forms.PictureBox loadingPictureBox;
        private SpecialThanksTo SpecialThanksPanel;
        private System.Windows.Forms.PictureBox poweredPB;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Label BlackBoardLabel;
    }
}
