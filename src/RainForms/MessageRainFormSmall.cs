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
    public class MessageRainFormSmall : RainForms.ShadowForm
    {
        /// <summary>
        /// How long the last message stays visible after CloseDialog.
        /// </summary>
        private const int CLOSEDELAY = 1000;

        private Label MessageLabel;
        private Button OKButton;
        private Button CancelBtn;
        private Timer _closeTimer;

        public MessageRainFormSmall()
        {
            InitializeComponent();
            SkinMobile = true;
        }

        public void SetMessage(string message)
        {
            MessageLabel.Text = message;
        }

        public void SetCancelBtnTxt(string text)
        {
            CancelBtn.Text = text;
        }

        public void ShowBtns(bool showCancel, bool showOK)
        {
            CancelBtn.Visible = showCancel;
            OKButton.Visible = showOK;
        }

        /// <summary>
        /// Ends the dialog with the given result after the current message has been seen briefly.
        /// </summary>
        public void CloseDialog(DialogResult dialogResult)
        {
            if (!Visible)
            {
                DialogResult = dialogResult;
                return;
            }
            _closeTimer.Stop();
            _closeTimer.Tag = dialogResult;
            _closeTimer.Start();
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            _closeTimer.Stop();
            DialogResult = (DialogResult)_closeTimer.Tag;
        }

        private void InitializeComponent()
        {
            this.MessageLabel = new Label();
            this.OKButton = new Button();
            this.CancelBtn = new Button();
            this._closeTimer = new Timer();
            this.SuspendLayout();

            this.MessageLabel.Location = new Point(20, 20);
            this.MessageLabel.Size = new Size(280, 44);
            this.MessageLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.OKButton.Location = new Point(220, 72);
            this.OKButton.Size = new Size(80, 28);
            this.OKButton.Text = RainData.Properties.Resources.String_GENERAL_OK2;
            this.OKButton.DialogResult = DialogResult.OK;

            this.CancelBtn.Location = new Point(220, 72);
            this.CancelBtn.Size = new Size(80, 28);
            this.CancelBtn.DialogResult = DialogResult.Cancel;

            this._closeTimer.Interval = CLOSEDELAY;
            this._closeTimer.Tick += CloseTimer_Tick;

            this.BackColor = Color.White;
            this.ClientSize = new Size(320, 116);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelBtn);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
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
