namespace Rain
{
    partial class SpecialThanksTo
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpecialThanksTo));
            this.BoundsPanel = new System.Windows.Forms.Panel();
            this.ScrollPanel = new System.Windows.Forms.Panel();
            this.DataPanel = new System.Windows.Forms.Panel();
            this.ThanksLabel_L2 = new System.Windows.Forms.Label();
            this.ThanksLabel_L1 = new System.Windows.Forms.Label();
            this.SeparaterPanel = new System.Windows.Forms.Panel();
            this.WebSiteLabel = new System.Windows.Forms.Label();
            this.NameLabel_zgp = new System.Windows.Forms.Label();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.NameLabel_myc = new System.Windows.Forms.Label();
            this.SchoolLabel_zgp = new System.Windows.Forms.Label();
            this.SchoolLabel_myc = new System.Windows.Forms.Label();
            this.pictureBox_zgp = new System.Windows.Forms.PictureBox();
            this.pictureBox_myc = new System.Windows.Forms.PictureBox();
            this.NameLabel_lml = new System.Windows.Forms.Label();
            this.NameLabel_lz = new System.Windows.Forms.Label();
            this.NameLabel_yxj = new System.Windows.Forms.Label();
            this.SchoolLabel_lml = new System.Windows.Forms.Label();
            this.SchoolLabel_lz = new System.Windows.Forms.Label();
            this.SchoolLabel_yxj = new System.Windows.Forms.Label();
            this.pictureBox_lml = new System.Windows.Forms.PictureBox();
            this.pictureBox_lz = new System.Windows.Forms.PictureBox();
            this.pictureBox_yxj = new System.Windows.Forms.PictureBox();
            this.CloseBtn = new System.Windows.Forms.Button();
            this.BoundsPanel.SuspendLayout();
            this.ScrollPanel.SuspendLayout();
            this.DataPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_zgp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_myc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_lml)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_lz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_yxj)).BeginInit();
            this.SuspendLayout();
            // 
            // BoundsPanel
            // 
            resources.ApplyResources(this.BoundsPanel, "BoundsPanel");
            this.BoundsPanel.BackColor = System.Drawing.Color.White;
            this.BoundsPanel.Controls.Add(this.ScrollPanel);
            this.BoundsPanel.Name = "BoundsPanel";
            // 
            // ScrollPanel
            // 
            resources.ApplyResources(this.ScrollPanel, "ScrollPanel");
            this.ScrollPanel.Controls.Add(this.DataPanel);
            this.ScrollPanel.Name = "ScrollPanel";
            // 
            // DataPanel
            // 
            this.DataPanel.Controls.Add(this.ThanksLabel_L2);
            this.DataPanel.Controls.Add(this.ThanksLabel_L1);
            this.DataPanel.Controls.Add(this.SeparaterPanel);
            this.DataPanel.Controls.Add(this.WebSiteLabel);
            this.DataPanel.Controls.Add(this.NameLabel_zgp);
            this.DataPanel.Controls.Add(this.TitleLabel);
            this.DataPanel.Controls.Add(this.NameLabel_myc);
            this.DataPanel.Controls.Add(this.SchoolLabel_zgp);
            this.DataPanel.Controls.Add(this.SchoolLabel_myc);
            this.DataPanel.Controls.Add(this.pictureBox_zgp);
            this.DataPanel.Controls.Add(this.pictureBox_myc);
            this.DataPanel.Controls.Add(this.NameLabel_lml);
            this.DataPanel.Controls.Add(this.NameLabel_lz);
            this.DataPanel.Controls.Add(this.NameLabel_yxj);
            this.DataPanel.Controls.Add(this.SchoolLabel_lml);
            this.DataPanel.Controls.Add(this.SchoolLabel_lz);
            this.DataPanel.Controls.Add(this.SchoolLabel_yxj);
            this.DataPanel.Controls.Add(this.pictureBox_lml);
            this.DataPanel.Controls.Add(this.pictureBox_lz);
            this.DataPanel.Controls.Add(this.pictureBox_yxj);
            resources.ApplyResources(this.DataPanel, "DataPanel");
            this.DataPanel.Name = "DataPanel";
            // 
            // ThanksLabel_L2
            // 
            resources.ApplyResources(this.ThanksLabel_L2, "ThanksLabel_L2");
            this.ThanksLabel_L2.Name = "ThanksLabel_L2";
            // 
            // ThanksLabel_L1
            // 
            resources.ApplyResources(this.ThanksLabel_L1, "ThanksLabel_L1");
            this.ThanksLabel_L1.Name = "ThanksLabel_L1";
            // 
            // SeparaterPanel
            // 
            this.SeparaterPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            resources.ApplyResources(this.SeparaterPanel, "SeparaterPanel");
            this.SeparaterPanel.Name = "SeparaterPanel";
            // 
            // WebSiteLabel
            // 
            resources.ApplyResources(this.WebSiteLabel, "WebSiteLabel");
            this.WebSiteLabel.ForeColor = System.Drawing.Color.DodgerBlue;
            this.WebSiteLabel.Name = "WebSiteLabel";
            // 
            // NameLabel_zgp
            // 
            resources.ApplyResources(this.NameLabel_zgp, "NameLabel_zgp");
            this.NameLabel_zgp.Name = "NameLabel_zgp";
            // 
            // TitleLabel
            // 
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.Name = "TitleLabel";
            // 
            // NameLabel_myc
            // 
            resources.ApplyResources(this.NameLabel_myc, "NameLabel_myc");
            this.NameLabel_myc.Name = "NameLabel_myc";
            // 
            // SchoolLabel_zgp
            // 
            resources.ApplyResources(this.SchoolLabel_zgp, "SchoolLabel_zgp");
            this.SchoolLabel_zgp.Name = "SchoolLabel_zgp";
            // 
            // SchoolLabel_myc
            // 
            resources.ApplyResources(this.SchoolLabel_myc, "SchoolLabel_myc");
            this.SchoolLabel_myc.Name = "SchoolLabel_myc";
            // 
            // pictureBox_zgp
            // 
            this.pictureBox_zgp.Image = global::RainData.Properties.Resources.zhuguiping;
            resources.ApplyResources(this.pictureBox_zgp, "pictureBox_zgp");
            this.pictureBox_zgp.Name = "pictureBox_zgp";
            this.pictureBox_zgp.TabStop = false;
            // 
            // pictureBox_myc
            // 
            this.pictureBox_myc.Image = global::RainData.Properties.Resources.mayuchun;
            resources.ApplyResources(this.pictureBox_myc, "pictureBox_myc");
            this.pictureBox_myc.Name = "pictureBox_myc";
            this.pictureBox_myc.TabStop = false;
            // 
            // NameLabel_lml
            // 
            resources.ApplyResources(this.NameLabel_lml, "NameLabel_lml");
            this.NameLabel_lml.Name = "NameLabel_lml";
            // 
            // NameLabel_lz
            // 
            resources.ApplyResources(this.NameLabel_lz, "NameLabel_lz");
            this.NameLabel_lz.Name = "NameLabel_lz";
            // 
            // NameLabel_yxj
            // 
            resources.ApplyResources(this.NameLabel_yxj, "NameLabel_yxj");
            this.NameLabel_yxj.Name = "NameLabel_yxj";
            // 
            // SchoolLabel_lml
            // 
            resources.ApplyResources(this.SchoolLabel_lml, "SchoolLabel_lml");
            this.SchoolLabel_lml.Name = "SchoolLabel_lml";
            // 
            // SchoolLabel_lz
            // 
            resources.ApplyResources(this.SchoolLabel_lz, "SchoolLabel_lz");
            this.SchoolLabel_lz.Name = "SchoolLabel_lz";
            // 
            // SchoolLabel_yxj
            // 
            resources.ApplyResources(this.SchoolLabel_yxj, "SchoolLabel_yxj");
            this.SchoolLabel_yxj.Name = "SchoolLabel_yxj";
            // 
            // pictureBox_lml
            // 
            this.pictureBox_lml.Image = global::RainData.Properties.Resources.limanli;
            resources.ApplyResources(this.pictureBox_lml, "pictureBox_lml");
            this.pictureBox_lml.Name = "pictureBox_lml";
            this.pictureBox_lml.TabStop = false;
            // 
            // pictureBox_lz
            // 
            this.pictureBox_lz.Image = global::RainData.Properties.Resources.liuzhen;
            resources.ApplyResources(this.pictureBox_lz, "pictureBox_lz");
            this.pictureBox_lz.Name = "pictureBox_lz";
            this.pictureBox_lz.TabStop = false;
            // 
            // pictureBox_yxj
            // 
            this.pictureBox_yxj.Image = global::RainData.Properties.Resources.yuxinjie;
            resources.ApplyResources(this.pictureBox_yxj, "pictureBox_yxj");
            this.pictureBox_yxj.Name = "pictureBox_yxj";
            this.pictureBox_yxj.TabStop = false;
            // 
            // CloseBtn
            // 
            resources.ApplyResources(this.CloseBtn, "CloseBtn");
            this.CloseBtn.FlatAppearance.BorderColor = System.Drawing.Color.SkyBlue;
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.UseVisualStyleBackColor = true;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // SpecialThanksTo
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.BoundsPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "SpecialThanksTo";
            this.SizeChanged += new System.EventHandler(this.SpecialThanksTo_SizeChanged);
            this.BoundsPanel.ResumeLayout(false);
            this.ScrollPanel.ResumeLayout(false);
            this.DataPanel.ResumeLayout(false);
            this.DataPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_zgp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_myc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_lml)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_lz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_yxj)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel BoundsPanel;
        private System.Windows.Forms.Button CloseBtn;
        private System.Windows.Forms.Panel ScrollPanel;
        private System.Windows.Forms.Panel DataPanel;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.Label NameLabel_lml;
        private System.Windows.Forms.Label NameLabel_lz;
        private System.Windows.Forms.Label NameLabel_yxj;
        private System.Windows.Forms.Label SchoolLabel_lml;
        private System.Windows.Forms.Label SchoolLabel_lz;
        private System.Windows.Forms.Label SchoolLabel_yxj;
        private System.Windows.Forms.PictureBox pictureBox_lml;
        private System.Windows.Forms.PictureBox pictureBox_lz;
        private System.Windows.Forms.PictureBox pictureBox_yxj;
        private System.Windows.Forms.Label NameLabel_zgp;
        private System.Windows.Forms.Label NameLabel_myc;
        private System.Windows.Forms.Label SchoolLabel_zgp;
        private System.Windows.Forms.Label SchoolLabel_myc;
        private System.Windows.Forms.PictureBox pictureBox_zgp;
        private System.Windows.Forms.PictureBox pictureBox_myc;
        private System.Windows.Forms.Label WebSiteLabel;
        private System.Windows.Forms.Panel SeparaterPanel;
        private System.Windows.Forms.Label ThanksLabel_L2;
        private System.Windows.Forms.Label ThanksLabel_L1;
    }
}
