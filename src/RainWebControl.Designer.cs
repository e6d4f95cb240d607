namespace Rain
{
    partial class RainWebControl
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RainWebControl));
            this.cms = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItem_Refresh = new System.Windows.Forms.ToolStripMenuItem();
            this.loadingLabel = new System.Windows.Forms.Label();
            this.loadingPic = new System.Windows.Forms.PictureBox();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.LoadingPanel = new System.Windows.Forms.Panel();
            this.ProgressPanel = new System.Windows.Forms.Panel();
            this.ProgressNumPanel = new System.Windows.Forms.Panel();
            this.cms.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingPic)).BeginInit();
            this.MainPanel.SuspendLayout();
            this.LoadingPanel.SuspendLayout();
            this.ProgressPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // cms
            // 
            this.cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_Refresh});
            this.cms.Name = "cms";
            this.cms.Size = new System.Drawing.Size(121, 26);
            // 
            // ToolStripMenuItem_Refresh
            // 
            this.ToolStripMenuItem_Refresh.Name = "ToolStripMenuItem_Refresh";
            this.ToolStripMenuItem_Refresh.Size = new System.Drawing.Size(120, 22);
            this.ToolStripMenuItem_Refresh.Text = "Refresh";
            this.ToolStripMenuItem_Refresh.Click += new System.EventHandler(this.ToolStripMenuItem_Refresh_Click);
            // 
            // loadingLabel
            // 
            this.loadingLabel.AutoSize = true;
            this.loadingLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(26)))), ((int)(((byte)(26)))));
            this.loadingLabel.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.loadingLabel.ForeColor = System.Drawing.Color.White;
            this.loadingLabel.Location = new System.Drawing.Point(0, 5);
            this.loadingLabel.Margin = new System.Windows.Forms.Padding(0);
            this.loadingLabel.MinimumSize = new System.Drawing.Size(360, 0);
            this.loadingLabel.Name = "loadingLabel";
            this.loadingLabel.Size = new System.Drawing.Size(360, 20);
            this.loadingLabel.TabIndex = 1;
            this.loadingLabel.Text = "Loading ...";
            this.loadingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // loadingPic
            // 
            this.loadingPic.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(26)))), ((int)(((byte)(26)))));
            this.loadingPic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loadingPic.ErrorImage = null;
            this.loadingPic.Image = global::RainData.Properties.Resources.loading;
            this.loadingPic.InitialImage = null;
            this.loadingPic.Location = new System.Drawing.Point(0, 0);
            this.loadingPic.Name = "loadingPic";
            this.loadingPic.Size = new System.Drawing.Size(360, 700);
            this.loadingPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.loadingPic.TabIndex = 2;
            this.loadingPic.TabStop = false;
            this.loadingPic.SizeChanged += new System.EventHandler(this.loadingPic_SizeChanged);
            // 
            // MainPanel
            // 
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Margin = new System.Windows.Forms.Padding(0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(360, 700);
            this.MainPanel.TabIndex = 0;
            // 
            // LoadingPanel
            // 
            this.LoadingPanel.Controls.Add(this.ProgressPanel);
            this.LoadingPanel.Controls.Add(this.loadingLabel);
            this.LoadingPanel.Controls.Add(this.loadingPic);
            this.LoadingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LoadingPanel.Location = new System.Drawing.Point(0, 0);
            this.LoadingPanel.Margin = new System.Windows.Forms.Padding(0);
            this.LoadingPanel.Name = "LoadingPanel";
            this.LoadingPanel.Size = new System.Drawing.Size(360, 700);
            this.LoadingPanel.TabIndex = 1;
            // 
            // ProgressPanel
            // 
            this.ProgressPanel.BackColor = System.Drawing.Color.White;
            this.ProgressPanel.Controls.Add(this.ProgressNumPanel);
            this.ProgressPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.ProgressPanel.Location = new System.Drawing.Point(0, 0);
            this.ProgressPanel.Name = "ProgressPanel";
            this.ProgressPanel.Size = new System.Drawing.Size(360, 3);
            this.ProgressPanel.TabIndex = 2;
            // 
            // ProgressNumPanel
            // 
            this.ProgressNumPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProgressNumPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(158)))), ((int)(((byte)(244)))));
            this.ProgressNumPanel.Location = new System.Drawing.Point(0, 0);
            this.ProgressNumPanel.Name = "ProgressNumPanel";
            this.ProgressNumPanel.Size = new System.Drawing.Size(0, 3);
            this.ProgressNumPanel.TabIndex = 0;
            // 
            // RainWebControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.LoadingPanel);
            this.Controls.Add(this.MainPanel);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "RainWebControl";
            this.Size = new System.Drawing.Size(360, 700);
            this.cms.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.loadingPic)).EndInit();
            this.MainPanel.ResumeLayout(false);
            this.LoadingPanel.ResumeLayout(false);
            this.LoadingPanel.PerformLayout();
            this.ProgressPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip cms;
        private System.Windows.Forms.Label loadingLabel;
        private System.Windows.Forms.PictureBox loadingPic;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_Refresh;
        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.Panel LoadingPanel;
        private System.Windows.Forms.Panel ProgressPanel;
        private System.Windows.Forms.Panel ProgressNumPanel;
    }
}
