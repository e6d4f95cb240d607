using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Rain
{
    /// <summary>
    /// Offers to start the companion program by hand when the diagnosis found it not running:
    /// OK starts the given executable, Cancel leaves it.
    /// </summary>
    public class ManualStartForm : MessageRainForm
    {
        private readonly string _filePath;

        public ManualStartForm(string filePath)
            : base(RainData.Properties.Resources.String_GENERAL_SERVERSTATE + ": " + RainData.Properties.Resources.String_GENERAL_SERVERSTATE_STARTFAILED, filePath, true, true)
        {
            _filePath = filePath;
            TipsLabel.AutoEllipsis = true;
            // The dialog stays open when the start fails, to show the error.
            OKButton.DialogResult = DialogResult.None;
            OKButton.Click += OKButton_Click;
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
    }
}
