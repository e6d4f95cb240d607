/*
 * Shows a user's name, school, join date, avatar and a server label in a dialog, localized through
 * ResourcesManager. The constructor stores the user, and Load applies resources for the current
 * culture and subscribes to CultureChanged so later culture switches reapply them. FormClosed
 * removes that subscription. UpdateInfo swaps the user and refreshes the labels, and the OK button
 * and user closes only hide the form, so one instance can be shown again and again.
 */
using System;
using System.Windows.Forms;

using Rain.Data;
using Rain.Conf;
using RainData.Properties;

namespace Rain.Login
{
    public partial class UserInfoForm : Form
    {
        /// <summary>
        /// User whose fields are shown; when null, UpdateUI skips the profile labels and only
        /// resets the server name.
        /// </summary>
        private RainUser _user;

        public UserInfoForm(RainUser user)
        {
            InitializeComponent();

            _user = user;
        }

        private void UserInfoForm_Load(object sender, EventArgs e)
        {
            ApplyResources();
            // Paired with the removal in FormClosed; because user closes are cancelled into Hide,
            // the handler stays attached while the form is hidden and still reapplies resources
            // then.
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;
        }
        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            // ApplyResources goes through Invoke itself, so this handler works whichever thread
            // raises the event.
            ApplyResources();
        }
        private void Form_UserInfo_FormClosed(object sender, FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }
        private void ApplyResources()
        {
            // Invoke runs the block on the thread that owns the form's handle and waits for it to
            // finish.
            this.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    // Reads the same resource keys the designer code uses, but with the culture
                    // passed explicitly to each ApplyResources call.
                    var resources = new System.ComponentModel.ComponentResourceManager(typeof(UserInfoForm));
                    var culture = ResourcesManager.CurrentResourcesCulture;

                    // Layout is suspended before the many property changes and resumed afterwards
                    // in reverse order, so the controls are laid out once rather than after each
                    // change.
                    MainPanel.SuspendLayout();
                    BottomPanel.SuspendLayout();
                    ((System.ComponentModel.ISupportInitialize)(this.AvatarPicBox)).BeginInit();
                    this.SuspendLayout();
                    // 
                    // MainPanel
                    // 
                    resources.ApplyResources(this.MainPanel, "MainPanel", culture);

                    // 
                    // ServerShowLabel
                    // 
                    resources.ApplyResources(this.ServerShowLabel, "ServerShowLabel", culture);

                    // 
                    // ServerTagLabel
                    // 
                    resources.ApplyResources(this.ServerTagLabel, "ServerTagLabel", culture);

                    // 
                    // SchoolShowLabel
                    // 
                    resources.ApplyResources(this.SchoolShowLabel, "SchoolShowLabel", culture);

                    // 
                    // JoinTimeLabel
                    // 
                    resources.ApplyResources(this.JoinTimeLabel, "JoinTimeLabel", culture);

                    // 
                    // NameShowLabel
                    // 
                    resources.ApplyResources(this.NameShowLabel, "NameShowLabel", culture);

                    // 
                    // SchoolTagLabel
                    // 
                    resources.ApplyResources(this.SchoolTagLabel, "SchoolTagLabel", culture);

                    // 
                    // NameTagLabel
                    // 
                    resources.ApplyResources(this.NameTagLabel, "NameTagLabel", culture);

                    // 
                    // BottomPanel
                    // 
                    resources.ApplyResources(this.BottomPanel, "BottomPanel", culture);

                    // 
                    // OKBtn
                    // 
                    resources.ApplyResources(this.OKBtn, "OKBtn", culture);

                    // 
                    // AvatarPicBox
                    // 
                    resources.ApplyResources(this.AvatarPicBox, "AvatarPicBox", culture);

                    // 
                    // UserInfoForm
                    // 
                    resources.ApplyResources(this, "$this", culture);

                    // Runs after the resources are applied, because resource values can include
                    // label texts and would otherwise overwrite the user's name, school, join date
                    // and server name.
                    UpdateUI();
                    MainPanel.ResumeLayout(false);
                    MainPanel.PerformLayout();
                    BottomPanel.ResumeLayout(false);
                    ((System.ComponentModel.ISupportInitialize)(this.AvatarPicBox)).EndInit();
                    this.ResumeLayout(false);
                }
                catch
                {

                }
            }));

            
        }

        public void UpdateInfo(RainUser user)
        {
            // UpdateUI sets control properties without marshalling, so this should be called on
            // the form's thread.
            this._user = user;

            UpdateUI();
        }

        public void UpdateUI()
        {
            // 更新个人信息栏。
            if (_user != null)
            {
                // Null or empty values show the shared unfilled string; otherwise the text is
                // limited to 16 characters by the ellipsis helper.
                NameShowLabel.Text = String.IsNullOrEmpty(_user.Name) ? RainData.Properties.Resources.String_GENERAL_UNFILLED : StringUtils.GetString_CharacterEllipsis(_user.Name, 16);
                SchoolShowLabel.Text = String.IsNullOrEmpty(_user.School) ? RainData.Properties.Resources.String_GENERAL_UNFILLED : StringUtils.GetString_CharacterEllipsis(_user.School, 16);
                // Year, month and day go in as separate numbers, so the localized format string
                // decides their order and separators.
                JoinTimeLabel.Text = String.Format(
                    RainData.Properties.Resources.String_USERINFO_JOINTIMELABEL_FORMAT, 
                    _user.DateJoined.Year, 
                    _user.DateJoined.Month,
                    _user.DateJoined.Day);

                // With a null avatar the picture box keeps whatever image it already had.
                if (_user.avatarImage != null)
                {
                    // The icon is generated at the picture box's current width and height.
                    AvatarPicBox.Image = ImageUtils.GenerateIconImage(_user.avatarImage, AvatarPicBox.Width, AvatarPicBox.Height, false);
                }
            }

            // 重置当前服务器名称。
            ResetCurServerName();
        }
        public void ResetCurServerName()
        {
            try
            {
                // Off the UI thread the method re-enters itself through Invoke and returns, so the
                // label is set once, on the UI thread.
                if(this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        ResetCurServerName();
                    }));

                    return;
                }

                // Shows the configured product name rather than any per-user value.
                ServerShowLabel.Text = Config.PRODUCT_NAME;
            }
            catch
            {

            }
        }

        private void OKBtn_Click(object sender, EventArgs e)
        {
            // Hides instead of closing, matching FormClosing, so the instance survives for reuse.
            this.Hide();
        }

        private void Form_UserInfo_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close requested by the user is cancelled and the form is only hidden, so the same
            // instance stays alive and can be shown again after UpdateInfo.
            if (e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }

            e.Cancel = true;

            this.Hide();
        }
    }
}
