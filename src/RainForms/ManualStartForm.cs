using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Rain
{
    /// <summary>
    /// Offers to start the companion program by hand when the diagnosis found it not running:
    /// OK starts the given executable, Cancel leaves it.
    /// </summary>
    public class ManualStartForm : RainForms.ShadowForm
    {
        private readonly string _filePath;

        private Label MessageLabel;
        private Label PathLabel;
        private Button OKButton;
        private Button CancelBtn;

        public ManualStartForm(string filePath)
        {
            _filePath = filePath;
            InitializeComponent();
            MessageLabel.Text = RainData.Properties.Resources.String_GENERAL_SERVERSTATE + ": " + RainData.Properties.Resources.String_GENERAL_SERVERSTATE_STARTFAILED;
            PathLabel.Text = filePath;
            SkinMobile = true;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(_filePath);
                psi.WorkingDirectory = Path.GetDirectoryName(_filePath);
                Process.Start(psi);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("ManualStartForm start Error: " + ex.ToString(), Definations.LogLevel.Error);
                MessageLabel.Text = RainData.Properties.Resources.String_GENERAL_ERROR + ": " + ex.Message;
            }
        }

        private void InitializeComponent()
        {
            this.MessageLabel = new Label();
            this.PathLabel = new Label();
            this.OKButton = new Button();
            this.CancelBtn = new Button();
            this.SuspendLayout();

            this.MessageLabel.Location = new Point(24, 24);
            this.MessageLabel.Size = new Size(352, 40);

            this.PathLabel.Location = new Point(24, 68);
            this.PathLabel.Size = new Size(352, 40);
            this.PathLabel.ForeColor = Color.Gray;
            this.PathLabel.AutoEllipsis = true;

            this.OKButton.Location = new Point(206, 120);
            this.OKButton.Size = new Size(80, 28);
            this.OKButton.Text = RainData.Properties.Resources.String_GENERAL_OK2;
            this.OKButton.Click += OKButton_Click;

            this.CancelBtn.Location = new Point(296, 120);
            this.CancelBtn.Size = new Size(80, 28);
            this.CancelBtn.Text = RainData.Properties.Resources.String_GENERAL_CANCEL;
            this.CancelBtn.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelBtn;
            this.BackColor = Color.White;
            this.ClientSize = new Size(400, 168);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.PathLabel);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelBtn);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
