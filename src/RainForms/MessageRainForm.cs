/*
 * Builds a white modal message box with a message label, an optional gray tips label, and OK and
 * Cancel buttons whose DialogResult values close the dialog. The constructor fills the texts and
 * button visibility after layout, and subclasses reach the controls through the protected fields.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Rain
{
    /// <summary>
    /// The add-in's own message box: a message, a smaller tips line under it, and OK and/or
    /// Cancel. The base of ManualStartForm and MessageRainFormSmall.
    /// </summary>
    public class MessageRainForm : RainForms.ShadowForm
    {
        protected Label MessageLabel;
        protected Label TipsLabel;
        protected Button OKButton;
        protected Button CancelBtn;

        public MessageRainForm(string message, string tips, bool showCancel, bool showOK)
        {
            InitializeComponent();
            MessageLabel.Text = message;
            TipsLabel.Text = tips;
            TipsLabel.Visible = !string.IsNullOrEmpty(tips);
            ShowBtns(showCancel, showOK);
            SkinMobile = true;
        }

        /// <summary>
        /// Cancel takes OK's place when OK is hidden.
        /// </summary>
        public void ShowBtns(bool showCancel, bool showOK)
        {
            CancelBtn.Visible = showCancel;
            OKButton.Visible = showOK;
            // With both buttons shown, Cancel sits 10 pixels right of OK: OK spans 206 to 286, so
            // Cancel goes to 296. With OK hidden, Cancel moves to 206.
            CancelBtn.Left = showOK ? OKButton.Right + 10 : OKButton.Left;
        }

        /// <summary>
        /// Shows the message modally and returns OK or Cancel (Cancel also when the window is
        /// closed otherwise).
        /// </summary>
        public static DialogResult ShowDialog(string message, string tips, bool showCancel, bool showOK)
        {
            // A form shown modally is hidden rather than disposed on close, so the using block
            // frees its window after ShowDialog returns.
            using (MessageRainForm form = new MessageRainForm(message, tips, showCancel, showOK))
            {
                return form.ShowDialog();
            }
        }

        private void InitializeComponent()
        {
            this.MessageLabel = new Label();
            this.TipsLabel = new Label();
            this.OKButton = new Button();
            this.CancelBtn = new Button();
            this.SuspendLayout();

            this.MessageLabel.Location = new Point(24, 24);
            this.MessageLabel.Size = new Size(352, 60);
            this.MessageLabel.Font = new Font(this.Font.FontFamily, 10.5f);

            this.TipsLabel.Location = new Point(24, 88);
            this.TipsLabel.Size = new Size(352, 40);
            this.TipsLabel.ForeColor = Color.Gray;

            this.OKButton.Location = new Point(206, 140);
            this.OKButton.Size = new Size(80, 28);
            this.OKButton.Text = RainData.Properties.Resources.String_GENERAL_OK2;
            this.OKButton.DialogResult = DialogResult.OK;

            this.CancelBtn.Location = new Point(296, 140);
            this.CancelBtn.Size = new Size(80, 28);
            this.CancelBtn.Text = RainData.Properties.Resources.String_GENERAL_CANCEL;
            this.CancelBtn.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelBtn;
            this.BackColor = Color.White;
            this.ClientSize = new Size(400, 188);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.TipsLabel);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelBtn);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
