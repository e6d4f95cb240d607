using System;
using System.Drawing;
using System.Windows.Forms;

namespace Rain
{
    /// <summary>
    /// A small modal message that waits for something (the companion program starting, a login)
    /// and is closed by the code when it is done: the caller sets the message and which button
    /// shows, and CloseDialog ends it with a result.
    /// </summary>
    public class MessageRainFormSmall : MessageRainForm
    {
        /// <summary>
        /// How long the last message stays visible after CloseDialog.
        /// </summary>
        private const int CLOSEDELAY = 1000;

        private readonly Timer _closeTimer = new Timer();

        public MessageRainFormSmall()
            : base("", null, true, false)
        {
            OKButton.Top = CancelBtn.Top = 92;
            ClientSize = new Size(400, 136);
            TopMost = true;
            _closeTimer.Interval = CLOSEDELAY;
            _closeTimer.Tick += CloseTimer_Tick;
        }

        public void SetMessage(string message)
        {
            MessageLabel.Text = message;
        }

        public void SetCancelBtnTxt(string text)
        {
            CancelBtn.Text = text;
        }

        /// <summary>
        /// Ends the dialog with the given result after the current message has been seen briefly.
        /// </summary>
        public void CloseDialog(DialogResult dialogResult)
        {
            _closeTimer.Stop();
            _closeTimer.Tag = dialogResult;
            _closeTimer.Start();
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            _closeTimer.Stop();
            DialogResult = (DialogResult)_closeTimer.Tag;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _closeTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
