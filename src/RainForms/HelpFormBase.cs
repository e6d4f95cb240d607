/*
 * Builds a fixed-size help dialog whose link text, phone list and QR picture come from static
 * fields shared by every instance. The constructor lays out the controls first and only then calls
 * the three Set methods, because they write into controls that InitializeComponent creates.
 * Calling a Set method again later refreshes an open window with whatever the static fields hold
 * at that moment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Rain
{
    /// <summary>
    /// The help window's layout: a link to the help centre, the support phone list and the
    /// mini-program QR code. The values are shared by every help window (HelpForm keeps them up to
    /// date); the Set methods show the current ones.
    /// </summary>
    public class HelpFormBase : Form
    {
        public static readonly DateTime DEFAULT_QRCODE_UPDATED = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static readonly DateTime DEFAULT_TELDIC_UPDATED = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static readonly DateTime DEFAULT_URL_UPDATED = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static Image MINIP_QRCODE;
        public static DateTime QRCODE_UPDATED_AT = DEFAULT_QRCODE_UPDATED;

        public static Dictionary<string, string> TELDIC;
        public static DateTime TELDIC_UPDATED_AT = DEFAULT_TELDIC_UPDATED;

        public static string HELP_CENTER_URL;
        public static DateTime URL_UPDATED_AT = DEFAULT_URL_UPDATED;

        private LinkLabel HelpCenterLinkLabel;
        private Label TelLabel;
        private PictureBox MinipQRCodePicBox;
        private Button OKButton;

        public HelpFormBase()
        {
            InitializeComponent();
            SetHelpCenterUrl();
            SetTel();
            SetMinipQRCode();
        }

        private void InitializeComponent()
        {
            this.HelpCenterLinkLabel = new LinkLabel();
            this.TelLabel = new Label();
            this.MinipQRCodePicBox = new PictureBox();
            this.OKButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.MinipQRCodePicBox)).BeginInit();
            this.SuspendLayout();

            this.HelpCenterLinkLabel.AutoSize = false;
            this.HelpCenterLinkLabel.Location = new Point(20, 20);
            this.HelpCenterLinkLabel.Size = new Size(360, 24);
            this.HelpCenterLinkLabel.LinkClicked += HelpCenterLinkLabel_LinkClicked;

            this.TelLabel.AutoSize = false;
            this.TelLabel.Location = new Point(20, 54);
            this.TelLabel.Size = new Size(200, 160);

            this.MinipQRCodePicBox.Location = new Point(230, 54);
            this.MinipQRCodePicBox.Size = new Size(150, 150);
            this.MinipQRCodePicBox.SizeMode = PictureBoxSizeMode.Zoom;

            this.OKButton.Location = new Point(300, 224);
            this.OKButton.Size = new Size(80, 28);
            this.OKButton.Text = RainData.Properties.Resources.String_GENERAL_CLOSE;
            this.OKButton.DialogResult = DialogResult.OK;
            this.OKButton.Click += (s, e) => Close();

            this.AcceptButton = this.OKButton;
            this.ClientSize = new Size(400, 268);
            this.Controls.Add(this.HelpCenterLinkLabel);
            this.Controls.Add(this.TelLabel);
            this.Controls.Add(this.MinipQRCodePicBox);
            this.Controls.Add(this.OKButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Rain.Conf.Config.PRODUCT_NAME;
            ((System.ComponentModel.ISupportInitialize)(this.MinipQRCodePicBox)).EndInit();
            this.ResumeLayout(false);
        }

        private void HelpCenterLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A null or empty URL makes the click do nothing, and the link text is empty in that
            // case too.
            if (!string.IsNullOrEmpty(HELP_CENTER_URL))
            {
                RainUtils.Utils.LaunchBrowser(HELP_CENTER_URL);
            }
        }

        public void SetMinipQRCode()
        {
            MinipQRCodePicBox.Image = MINIP_QRCODE;
        }

        public void SetTel()
        {
            // Each entry becomes one "key: value" line, in the dictionary's enumeration order; for
            // example {A: 1, B: 2} gives "A: 1" and "B: 2" on two lines. A null dictionary clears
            // the label.
            TelLabel.Text = TELDIC == null ? "" : string.Join(Environment.NewLine, TELDIC.Select(kv => kv.Key + ": " + kv.Value));
        }

        public void SetHelpCenterUrl()
        {
            HelpCenterLinkLabel.Text = HELP_CENTER_URL ?? "";
        }
    }
}
