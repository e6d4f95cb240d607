namespace Rain.Login
{
    partial class ForceLogoutForm
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ForceLogoutForm));
            this.WarningPicBox = new System.Windows.Forms.PictureBox();
            this.WarningTextLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.WarningPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // WarningPicBox
            // 
            resources.ApplyResources(this.WarningPicBox, "WarningPicBox");
            this.WarningPicBox.Image = RainData.Properties.Resources.warning;
            this.WarningPicBox.Name = "WarningPicBox";
            this.WarningPicBox.TabStop = false;
            // 
            // WarningTextLabel
            // 
            resources.ApplyResources(this.WarningTextLabel, "WarningTextLabel");
            this.WarningTextLabel.Name = "WarningTextLabel";
            // 
            // ForceLogoutForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.WarningTextLabel);
            this.Controls.Add(this.WarningPicBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ForceLogoutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ForceLogoutForm_FormClosed);
            this.Load += new System.EventHandler(this.ForceLogoutForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.WarningPicBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox WarningPicBox;
        private System.Windows.Forms.Label WarningTextLabel;
    }
}
