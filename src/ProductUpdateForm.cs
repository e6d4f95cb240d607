/*
 * Shows a dialog that compares the running version with a newer product version and lists its
 * change log and important notes. The user either accepts the update, which raises DoRunUpdate, or
 * ignores it, which raises DoIgnoreVersion only when the "forget it" box is checked; both paths
 * then close the form. The constructor copies the version data into fields. ApplyResources reloads
 * the localized layout and then writes those fields back into the controls. It runs on Load and
 * again on every culture change, until FormClosed unsubscribes it.
 */
using Rain.Data;
using RainData;
using RainForms;
using System;
using System.Windows.Forms;

namespace Rain
{
    /// <summary>
    /// 产品更新对话框。
    /// </summary>
    public partial class ProductUpdateForm : ShadowForm
    {
        /// <summary>
        /// These values are kept in fields because every localized ApplyResources call replaces
        /// control text with resource text, so they must be reapplied afterwards.
        /// </summary>
        string downloadUrl = null;
        string newVersion = null;
        DateTime launchDate = DateTime.Now;
        string changeLog = null;
        string importantInfo = null;
        string curVersion = null;

        /// <summary>
        /// 忽略指定版本的处理。
        /// </summary>
        public delegate void IgnoreVersionHandler(string versionIgnored);
        /// <summary>
        /// Raised with newVersion as its argument, and only when the ignore button is clicked while
        /// ForgetItCheckBox is checked.
        /// </summary>
        public event IgnoreVersionHandler DoIgnoreVersion;

        /// <summary>
        /// 执行更新同意处理。
        /// </summary>
        public delegate void RunUpdateHandler();
        /// <summary>
        /// 执行更新同意事件。
        /// </summary>
        public event RunUpdateHandler DoRunUpdate;

        /// <summary>
        /// 创建实例。
        /// </summary>
        public ProductUpdateForm(ProductVersion nVersion, string cVersion)
        {
            // Must run first, because every control field below is null until it has created them.
            InitializeComponent();

            this.SkinMobile = true;

            this.CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog;

            // nVersion is dereferenced directly, so passing null throws here.
            newVersion = nVersion.Version;
            launchDate = nVersion.LaunchDate;
            changeLog = nVersion.ChangeLog;
            downloadUrl = nVersion.DownloadURL;
            importantInfo = nVersion.important_info;
            curVersion = cVersion;

            this.WhatsNewRTB.Text = changeLog;
            this.label_ImportantUpdatesInfo.Text = importantInfo;

            // This handler is wired in code rather than in the designer, so it is attached once
            // per instance.
            this.Shown += ProductUpdateForm_Shown;
        }

        /// <summary>
        /// The rich text box can open with its text selected. Focusing it and selecting then
        /// deselecting all clears that selection, and focus then moves to the update button, which
        /// is also the AcceptButton. Any exception is swallowed.
        /// </summary>
        private void ProductUpdateForm_Shown(object sender, EventArgs e)
        {
            // 解决文本框自动选中的问题
            try
            {
                this.WhatsNewRTB.Focus();
                this.WhatsNewRTB.SelectAll();
                this.WhatsNewRTB.DeselectAll();

                this.GetNewVersionButton.Focus();
            }
            catch
            {

            }
        }

        private void ProductUpdateForm_Load(object sender, EventArgs e)
        {
            this.ApplyResources();
            // Subscribing on Load and unsubscribing in FormClosed keeps a closed form from still
            // receiving culture changes through this event.
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;
        }

        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            this.ApplyResources();
        }

        private void ProductUpdateForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }

        private void ApplyResources()
        {
            try
            {
                // A culture change may be raised off the UI thread. Invoke reruns the method
                // synchronously on the UI thread, and the early return stops the calling thread
                // from touching controls.
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(() => 
                    { 
                        this.ApplyResources();
                    }));
                    return;
                }

                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductUpdateForm));
                var culture = ResourcesManager.CurrentResourcesCulture;

                this.VersionsInfoPanel.SuspendLayout();
                this.panel_ImportantUpdatesInfo.SuspendLayout();
                this.SuspendLayout();
                // Each resource application resets control text, so the data-driven texts (new
                // version, change log, date, current version, important info) are written back
                // immediately after their control's resources.
                resources.ApplyResources(this.TitleLabel, "TitleLabel", culture);

                resources.ApplyResources(this.NewVersionLabel_Title, "NewVersionLabel_Title", culture);
                this.NewVersionLabel_Title.Text = newVersion;
                resources.ApplyResources(this.UpdatedAtLabel, "UpdatedAtLabel", culture);
                resources.ApplyResources(this.WhatsNewRTB, "WhatsNewRTB", culture);
                this.WhatsNewRTB.Text = changeLog;
                resources.ApplyResources(this.IgnoreButton, "IgnoreButton", culture);
                // Replaces the resource text with the ignore or forget-it wording that matches the
                // current checkbox state.
                this.SwitchIgnoreBtnText();
                resources.ApplyResources(this.NewVersionDateLabel, "NewVersionDateLabel", culture);
                this.NewVersionDateLabel.Text = launchDate.ToShortDateString();

                resources.ApplyResources(this.WhatsNewLabel, "WhatsNewLabel", culture);
                resources.ApplyResources(this.CurrentVersionLabel_Front, "CurrentVersionLabel_Front", culture);
                resources.ApplyResources(this.curVersionLabel, "curVersionLabel", culture);
                this.curVersionLabel.Text = curVersion;
                resources.ApplyResources(this.GetNewVersionButton, "GetNewVersionButton", culture);
                // Applying resources can reset Checked, so the user's choice is saved and
                // restored. Restoring only when it differs avoids an extra CheckedChanged; when it
                // does fire, Ignore_CheckChanged updates the button text again.
                bool tmpValue = this.ForgetItCheckBox.Checked;
                resources.ApplyResources(this.ForgetItCheckBox, "ForgetItCheckBox", culture);
                if (this.ForgetItCheckBox.Checked != tmpValue)
                {
                    this.ForgetItCheckBox.Checked = tmpValue;
                }
                resources.ApplyResources(this.CloseBtn, "CloseBtn", culture);
                resources.ApplyResources(this.VersionsInfoPanel, "VersionsInfoPanel", culture);

                resources.ApplyResources(this.panel_ImportantUpdatesInfo, "panel_ImportantUpdatesInfo", culture);
                resources.ApplyResources(this.label_ImportantUpdatesInfo, "label_ImportantUpdatesInfo", culture);
                label_ImportantUpdatesInfo.Text = importantInfo;
                resources.ApplyResources(this.label_ImportantUpdatesTitle, "label_ImportantUpdatesTitle", culture);

                // Must follow the text assignment above, since visibility is decided from that
                // text.
                this.ResetImportantUpdatesVisible();

                resources.ApplyResources(this.SeparaterLabel, "SeparaterLabel", culture);
                resources.ApplyResources(this, "$this", culture);

                this.VersionsInfoPanel.ResumeLayout(false);
                this.VersionsInfoPanel.PerformLayout();
                this.panel_ImportantUpdatesInfo.ResumeLayout(false);
                this.panel_ImportantUpdatesInfo.PerformLayout();
                this.ResumeLayout(false);
                this.PerformLayout();
            }
            catch
            { }
        }

        void ResetImportantUpdatesVisible()
        {
            // A null or empty important-info text hides both the notes label and its title;
            // otherwise both are shown.
            if (string.IsNullOrEmpty(label_ImportantUpdatesInfo.Text))
            {
                this.label_ImportantUpdatesInfo.Visible = false;
                this.label_ImportantUpdatesTitle.Visible = false;
            }
            else
            { 
                this.label_ImportantUpdatesInfo.Visible = true;
                this.label_ImportantUpdatesTitle.Visible = true; 
            }
        }

        /// <summary>
        /// When the box is unchecked, the dialog just closes without raising any event.
        /// </summary>
        void IgnoreButton_Click(object sender, EventArgs e)
        {
            if (this.ForgetItCheckBox.Checked)
            {
                this.DoIgnoreVersion?.Invoke(this.newVersion);
            }

            this.Close();
        }

        void GetNewVersionButton_Click(object sender, EventArgs e)
        {
            // Subscribers run before the form closes.
            this.DoRunUpdate?.Invoke();

            this.Close();
        }

        void Ignore_CheckChanged(object sender, EventArgs e)
        {
            this.SwitchIgnoreBtnText();
        }

        void SwitchIgnoreBtnText()
        {
            if (this.ForgetItCheckBox.Checked)
            {
                // These strings come from RainData's resources rather than the form's resource
                // manager and its culture argument.
                this.IgnoreButton.Text = RainData.Properties.Resources.String_PRODUCTUPDATE_BUTTON_FORGETIT;
            }
            else
            {
                this.IgnoreButton.Text = RainData.Properties.Resources.String_PRODUCTUPDATE_BUTTON_IGNORE;
            }
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            // CloseBtn also carries DialogResult.Cancel from the designer; on a modally shown
            // form, setting DialogResult closes it.
            this.DialogResult = DialogResult.Cancel;
        }

        private void CloseBtn_MouseEnter(object sender, EventArgs e)
        {
            // Swaps to the hover image; MouseLeave restores the image the constructor set.
            this.CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog_hover;
        }

        private void CloseBtn_MouseLeave(object sender, EventArgs e)
        {
            this.CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog;
        }
    }
}
