/*
 * Shows the about dialog: product version, logos, links and a background check for a newer
 * version. The constructor loads images and the formatted version, and Load applies localized
 * resources, subscribes to culture changes and, for most product configurations, starts a worker
 * thread that requests version info and hands the result back to the UI thread through Invoke.
 * ApplyResources reapplies resources for the current culture while keeping runtime visibility and
 * text, then re-centers the version row and sets branding per configuration. The special-thanks
 * panel swaps places with the control and sign panels, and closing sets _closed and aborts the
 * worker so a late reply does not update the form.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;
using Microsoft.Win32;
using RainUtils;
using RainData;
using RainForms;
using Newtonsoft.Json;

namespace Rain
{
    public partial class AboutUs : RainForms.ShadowForm
    {
        /// <summary>
        /// Filled by the worker's UI callback from the JSON response and read by
        /// GetUpdateLabel_Click for the download address; it stays null until a response is parsed.
        /// </summary>
        private Rain.Data.VersionRet addinVerRet;
        /// <summary>
        /// Set in AboutUs_FormClosing; the worker checks it after the blocking request returns so
        /// it skips Invoke on a closing form.
        /// </summary>
        private bool _closed;
        /// <summary>
        /// Created and started in AboutUs_Load only for configurations that check for updates, so
        /// it can still be null when the form closes.
        /// </summary>
        private Thread _checkVersion;

        public AboutUs()
        {
            InitializeComponent();

            this.SkinMobile = true;

            IntPtr _icon = RainData.Properties.Resources.about.GetHicon();
            this.Icon = System.Drawing.Icon.FromHandle(_icon);

            cancelBtn.BackgroundImage = RainData.Properties.Resources.close_dialog;
            thuLogoPictureBox.Image = RainData.Properties.Resources.thu;
            pelreliaLogoPictureBox.Image = RainData.Properties.Resources.pelrelia;
            telrivanLogoPictureBox.Image = RainData.Properties.Resources.telrivan;
            poweredPB.Image = RainData.Properties.Resources.pb_logo;
            loadingPictureBox.Image = RainData.Properties.Resources.version_loading;
            // Default logo; ApplyResources may swap it depending on the product configuration.
            LogoPicBox.Image = CResources.NormalLogo;

            // The version text comes from configuration, not the resource file; ApplyResources
            // regenerates it whenever reapplying resources changes this label.
            Versionlabel.Text = Rain.Utils.FormatVersionString(Rain.Conf.Config.PRODUCT_VERSION, true);
            // Stays hidden until ApplyResources decides from IsPotSupported whether it sits
            // between the title and the version.
            BlackBoardLabel.Visible = false;
        }

        /// <summary>
        /// Subscribed in AboutUs_Load and removed in AboutUs_FormClosed.
        /// </summary>
        void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            //要加这个，因为语言切换是在控件绘制完成后播出的事件
            ApplyResources();
        }

        /// <summary>
        /// Without this the manager's event would still reference the form and call ApplyResources
        /// after the dialog has closed.
        /// </summary>
        private void AboutUs_FormClosed(object sender, FormClosedEventArgs e)
        {
            //退出前 解除事件绑定
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }

        //刷新界面
        private void ApplyResources()
        {
            // Invoke runs the body on the UI thread and blocks the caller until it finishes, so
            // the method works from Load as well as from whatever thread raises CultureChanged.
            this.Invoke(new MethodInvoker(() =>
            {
                // The empty catch at the end swallows any failure, so a missing resource leaves
                // the form partly updated instead of throwing.
                try
                {
                    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutUs));
                    // Resources are looked up for the manager's culture rather than the thread's
                    // UI culture, so a language switch in the manager applies without changing
                    // thread culture.
                    System.Globalization.CultureInfo currentUICulture = ResourcesManager.CurrentResourcesCulture;
                    // The suspend and BeginInit calls mirror InitializeComponent so layout is
                    // computed once, after all resources are applied.
                    this.SignPanel.SuspendLayout();
                    ((System.ComponentModel.ISupportInitialize)(this.poweredPB)).BeginInit();
                    ((System.ComponentModel.ISupportInitialize)(this.telrivanLogoPictureBox)).BeginInit();
                    ((System.ComponentModel.ISupportInitialize)(this.pelreliaLogoPictureBox)).BeginInit();
                    ((System.ComponentModel.ISupportInitialize)(this.thuLogoPictureBox)).BeginInit();
                    this.ControlPanel.SuspendLayout();
                    ((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox)).BeginInit();
                    ((System.ComponentModel.ISupportInitialize)(this.LogoPicBox)).BeginInit();
                    this.SuspendLayout();
                    // ApplyResources also resets Visible from the resource file, so the current
                    // value is saved and restored; otherwise a language switch while the
                    // special-thanks panel is open would show the sign panel again.
                    bool __savedSignPanelVisibility = this.SignPanel.Visible;
                    resources.ApplyResources(this.SignPanel, "SignPanel", currentUICulture);
                    if (this.SignPanel.Visible != __savedSignPanelVisibility)
                        this.SignPanel.Visible = __savedSignPanelVisibility;
                    resources.ApplyResources(this.poweredPB, "poweredPB", currentUICulture);
                    resources.ApplyResources(this.telrivanLogoPictureBox, "telrivanLogoPictureBox", currentUICulture);
                    resources.ApplyResources(this.pelreliaLogoPictureBox, "pelreliaLogoPictureBox", currentUICulture);
                    resources.ApplyResources(this.thuLogoPictureBox, "thuLogoPictureBox", currentUICulture);
                    // Saved before GoUpdate and SpecialThanks are reapplied; it is compared only
                    // after ControlPanel itself gets its resources.
                    bool __savedControlPanelVisibility = this.ControlPanel.Visible;
                    resources.ApplyResources(this.GoUpdate, "GoUpdate", currentUICulture);
                    resources.ApplyResources(this.SpecialThanks, "SpecialThanks", currentUICulture);
                    resources.ApplyResources(this.ControlPanel, "ControlPanel", currentUICulture);
                    if (this.ControlPanel.Visible != __savedControlPanelVisibility)
                    {
                        // The handler is detached while restoring visibility so a language switch
                        // does not run ControlPanel_VisibleChanged and move focus.
                        this.ControlPanel.VisibleChanged -= new System.EventHandler(this.ControlPanel_VisibleChanged);
                        this.ControlPanel.Visible = __savedControlPanelVisibility;
                        this.ControlPanel.VisibleChanged += new System.EventHandler(this.ControlPanel_VisibleChanged);
                    }
                    bool __savedloadingPictureBoxVisibility = this.loadingPictureBox.Visible;
                    resources.ApplyResources(this.loadingPictureBox, "loadingPictureBox", currentUICulture);
                    if (this.loadingPictureBox.Visible != __savedloadingPictureBoxVisibility)
                        this.loadingPictureBox.Visible = __savedloadingPictureBoxVisibility;
                    // The update check rewrites this label at runtime, so its text is saved and
                    // put back if the resource file would replace it. When the spinner is hidden
                    // the label is re-centered; for example a 400 px panel and a 120 px label give
                    // Left = 140.
                    string oldGetUpdateLabelText = GetUpdateLabel.Text;
                    resources.ApplyResources(this.GetUpdateLabel, "GetUpdateLabel", currentUICulture);
                    if (GetUpdateLabel.Text != oldGetUpdateLabelText)
                    {
                        GetUpdateLabel.Text = oldGetUpdateLabelText;
                        if (!loadingPictureBox.Visible)
                            GetUpdateLabel.Left = (ControlPanel.Width - this.GetUpdateLabel.Width) / 2;
                    }
                    // Unlike the update label, the version label is rebuilt from PRODUCT_VERSION
                    // instead of restoring the saved text.
                    string oldVersionLabelText = Versionlabel.Text;
                    resources.ApplyResources(this.Versionlabel, "Versionlabel", currentUICulture);
                    if (Versionlabel.Text != oldVersionLabelText)
                    {
                        Versionlabel.Text = Rain.Utils.FormatVersionString(Conf.Config.PRODUCT_VERSION, true);
                    }
                    resources.ApplyResources(this.CurVersionTitleLabel, "CurVersionTitleLabel", currentUICulture);
                    resources.ApplyResources(this.LogoPicBox, "LogoPicBox", currentUICulture);
                    bool __savedBlackBoardLabelVisibility = this.BlackBoardLabel.Visible;
                    resources.ApplyResources(this.BlackBoardLabel, "BlackBoardLabel", currentUICulture);
                    if (this.BlackBoardLabel.Visible != __savedBlackBoardLabelVisibility)
                        this.BlackBoardLabel.Visible = __savedBlackBoardLabelVisibility;
                    resources.ApplyResources(this.cancelBtn, "cancelBtn", currentUICulture);
                    bool __savedSpecialThanksPanelVisibility = this.SpecialThanksPanel.Visible;
                    // The child panel relocalizes its own contents before its container-level
                    // resources are applied to it.
                    this.SpecialThanksPanel.ApplyResources();
                    resources.ApplyResources(this.SpecialThanksPanel, "SpecialThanksPanel", currentUICulture);
                    if (this.SpecialThanksPanel.Visible != __savedSpecialThanksPanelVisibility)
                        this.SpecialThanksPanel.Visible = __savedSpecialThanksPanelVisibility;
                    // The form's own resources under the "$this" key are applied last, just before
                    // layout resumes.
                    resources.ApplyResources(this, "$this", currentUICulture);
                    this.SignPanel.ResumeLayout(false);
                    this.SignPanel.PerformLayout();
                    ((System.ComponentModel.ISupportInitialize)(this.poweredPB)).EndInit();
                    ((System.ComponentModel.ISupportInitialize)(this.telrivanLogoPictureBox)).EndInit();
                    ((System.ComponentModel.ISupportInitialize)(this.pelreliaLogoPictureBox)).EndInit();
                    ((System.ComponentModel.ISupportInitialize)(this.thuLogoPictureBox)).EndInit();
                    this.ControlPanel.ResumeLayout(false);
                    this.ControlPanel.PerformLayout();
                    ((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox)).EndInit();
                    ((System.ComponentModel.ISupportInitialize)(this.LogoPicBox)).EndInit();
                    this.ResumeLayout(false);
                    this.PerformLayout();
                    // Runs after all layout is resumed so the child panel adjusts its UI against
                    // final sizes.
                    SpecialThanksPanel.ResetUIAfterApplyResources();

                    // Centers the row title, BlackBoardLabel and version, with the version
                    // overlapping its neighbour by 2 px. Example: widths 80, 40 and 60 in a 400 px
                    // panel give allWidth 178 and left 111, so BlackBoardLabel starts at 191 and
                    // the version at 229, ending at 289.
                    if (Conf.FuncStatus.IsPotSupported)
                    {
                        BlackBoardLabel.Visible = true;
                        // The -2 matches the 2 px overlap applied to the version label, so the
                        // computed width equals the real span of the row.
                        int allWidth = CurVersionTitleLabel.Width + BlackBoardLabel.Width + Versionlabel.Width - 2;
                        int left = (ControlPanel.Width - allWidth) / 2;
                        // Left is assigned only when it differs, avoiding an extra layout pass
                        // when nothing moved.
                        if (CurVersionTitleLabel.Left != left)
                            CurVersionTitleLabel.Left = left;
                        left = CurVersionTitleLabel.Right;
                        if (BlackBoardLabel.Left != left)
                            BlackBoardLabel.Left = left;

                        left = BlackBoardLabel.Right - 2;
                        if (Versionlabel.Left != left)
                            Versionlabel.Left = left;
                    }
                    else
                    {
                        // Same centering with two labels: widths 80 and 60 in a 400 px panel give
                        // allWidth 138, left 131 and the version at 209; integer division drops
                        // any odd half pixel.
                        BlackBoardLabel.Visible = false;
                        int allWidth = CurVersionTitleLabel.Width + Versionlabel.Width - 2;
                        int left = (ControlPanel.Width - allWidth) / 2;
                        if (CurVersionTitleLabel.Left != left)
                            CurVersionTitleLabel.Left = left;
                        left = CurVersionTitleLabel.Right - 2;
                        if (Versionlabel.Left != left)
                            Versionlabel.Left = left;
                    }

                    // Branding is reapplied on every language change because the resource file may
                    // have reset these Visible values. The first two cases hide the partner logos,
                    // both links and poweredPB and use another logo; the third keeps the logos but
                    // hides both links; all other configurations show everything.
                    switch (Conf.Config.CONFIG_INDEX)
                    {
                        case (int)Conf.Definations.PRODUCT.CALREVEX_WEIKE:
                        case (int)Conf.Definations.PRODUCT.GUANGZHOU_HWS:
                            {
                                thuLogoPictureBox.Visible = false;
                                pelreliaLogoPictureBox.Visible = false;
                                telrivanLogoPictureBox.Visible = false;
                                SpecialThanks.Visible = false;
                                GoUpdate.Visible = false;
                                poweredPB.Visible = false;
                                LogoPicBox.Image = RainData.Properties.Resources.GDUFElogo;
                                break;
                            }
                        case (int)Conf.Definations.PRODUCT.SHANG_LEARN:
                            {
                                thuLogoPictureBox.Visible = true;
                                pelreliaLogoPictureBox.Visible = true;
                                telrivanLogoPictureBox.Visible = true;
                                SpecialThanks.Visible = false;
                                GoUpdate.Visible = false;
                                poweredPB.Visible = true;
                                LogoPicBox.Image = RainData.Properties.Resources.Talreria_logo;
                                break;
                            }
                        default:
                            {
                                thuLogoPictureBox.Visible = true;
                                pelreliaLogoPictureBox.Visible = true;
                                telrivanLogoPictureBox.Visible = true;
                                SpecialThanks.Visible = true;
                                GoUpdate.Visible = true;
                                poweredPB.Visible = true;
                                LogoPicBox.Image = CResources.NormalLogo;
                                break;
                            }
                    }
                }
                catch { }
            }));
        }

        /// <summary>
        /// Only the hide transition matters here: once the special-thanks panel is hidden, the two
        /// panels that SpecialThanks_Click hid are shown again.
        /// </summary>
        private void SpecialThanksPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.SpecialThanksPanel.Visible)
            {
                ControlPanel.Visible = true;
                SignPanel.Visible = true;
            }
        }

        private void ControlPanel_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on both show and hide of ControlPanel, moving focus to textBox_ForFocus each
            // time.
            this.textBox_ForFocus.Focus();
        }

        void ContentChange()
        {
            this.textBox_ForFocus.Focus();
        }

        /// <summary>
        /// Replaces the main content with the special-thanks panel;
        /// SpecialThanksPanel_VisibleChanged undoes this when that panel is hidden.
        /// </summary>
        private void SpecialThanks_Click(object sender, EventArgs e)
        {
            ControlPanel.Visible = false;
            SignPanel.Visible = false;
            SpecialThanksPanel.Visible = true;
        }

        /// <summary>
        /// Focus is moved first, then the browser is launched and the dialog closed.
        /// </summary>
        private void UpdateLog_Click(object sender, EventArgs e)
        {
            this.textBox_ForFocus.Focus();
            RainUtils.Utils.LaunchBrowser(@"http://portal.example/");
            this.Close();
        }

        /// <summary>
        /// Load detaches this handler and the worker reattaches it only when it finds a newer
        /// version, so normally it fires with the download text in place.
        /// </summary>
        private void GetUpdateLabel_Click(object sender, EventArgs e)
        {
            this.textBox_ForFocus.Focus();

            string url = @"http://portal.example/";
            // The text suffix confirms the label is in the new-version state; otherwise the
            // default site address is used.
            if (GetUpdateLabel.Text.EndsWith(RainData.Properties.Resources.String_ABOUTUS_OFFICIALWEBSITE_DOWNLOAD) &&
                this.addinVerRet != null && !string.IsNullOrEmpty(this.addinVerRet.Stable.DownloadURL))
            {
                // Example: DownloadURL "X" and version "1.2 beta" escape to "1.2%20beta", the
                // space becomes "+", and the result is "X/download?version=1.2+beta".
                url = addinVerRet.Stable.DownloadURL + @"/download?version=" + Uri.EscapeDataString(Conf.Config.PRODUCT_VERSION).Replace("%20", "+");
            }
            RainUtils.Utils.LaunchBrowser(url);
            this.Close();
        }

        private void AboutUs_Load(object sender, EventArgs e)
        {
            try
            {
                // Called on the UI thread here, so the Invoke inside runs the update synchronously
                // before the culture subscription below.
                this.ApplyResources();
                ResourcesManager.CultureChanged += new EventHandler(ResourcesManager_CultureChanged);

                // These three configurations skip the update check entirely; the label and spinner
                // are hidden and no thread is created.
                if (Rain.Conf.Config.CONFIG_INDEX == (int)Conf.Definations.PRODUCT.SHANG_LEARN ||
                    Rain.Conf.Config.CONFIG_INDEX == (int)Conf.Definations.PRODUCT.CALREVEX_WEIKE ||
                    Rain.Conf.Config.CONFIG_INDEX == (int)Conf.Definations.PRODUCT.GUANGZHOU_HWS)
                {
                    GetUpdateLabel.Visible = false;
                    loadingPictureBox.Visible = false;
                    return;
                }
                GetUpdateLabel.Visible = true;
                // The designer attached this handler; removing it keeps the "checking" label from
                // being clickable until a newer version is found.
                GetUpdateLabel.Click -= this.GetUpdateLabel_Click;
                GetUpdateLabel.Cursor = System.Windows.Forms.Cursors.Default;
                GetUpdateLabel.Text = RainData.Properties.Resources.String_ABOUTUS_GETUPDATE_RUNNING;
                // Centers the label, then puts the spinner 10 px to its left. Example: panel 400
                // and label 120 give Left 140; a 16 px spinner lands at 114.
                GetUpdateLabel.Left = (ControlPanel.Width - GetUpdateLabel.Width) / 2;
                loadingPictureBox.Visible = true;
                loadingPictureBox.Left = GetUpdateLabel.Left - loadingPictureBox.Width - 10;

                try
                {
                    // The request blocks, so it runs on a separate thread; failures at any stage
                    // leave the label unchanged or show the failed text, and are never reported.
                    this._checkVersion = new Thread(new ThreadStart(() =>
                    {
                        //以下仅处理成功的请求,请求失败静默处理
                        try
                        {
                            // Blocking network call; an exception here is dropped by the outer
                            // empty catch, leaving the spinner and "checking" text as they are.
                            Rain.Data.CallRet getRet = LoginUtils.GetVersionCallRet(false, 1);
                            // Once closing has begun, the response is discarded without touching
                            // any control.
                            if (this._closed)
                                return;

                            // Controls may only be changed on the thread that created them, so all
                            // label and spinner updates are marshalled back with Invoke.
                            this.Invoke((MethodInvoker)(() =>
                            {
                                try
                                {
                                    loadingPictureBox.Visible = false;

                                    if (getRet.OK)
                                    {
                                        try
                                        {
                                            addinVerRet = new Rain.Data.VersionRet();
                                            // PopulateObject fills the existing instance;
                                            // malformed JSON throws and falls into the catch that
                                            // shows the failed text.
                                            JsonConvert.PopulateObject(getRet.Response, addinVerRet);
                                            if (addinVerRet.Stable != null)
                                            {
                                                // When ElderThan returns true for the current
                                                // product version, the label offers the newer
                                                // version and becomes clickable; otherwise it
                                                // reports up to date.
                                                if (addinVerRet.Stable.ElderThan(Conf.Config.PRODUCT_VERSION))
                                                {
                                                    // The text ends with the download string, which
                                                    // GetUpdateLabel_Click tests before building the
                                                    // download address.
                                                    this.GetUpdateLabel.Text = string.Format(RainData.Properties.Resources.String_ABOUTUS_GETUPDATE_NEWVERSIONFORMAT, Utils.FormatVersionString(addinVerRet.Stable.Version, true)) + " " + RainData.Properties.Resources.String_ABOUTUS_OFFICIALWEBSITE_DOWNLOAD;
                                                    this.GetUpdateLabel.Click += this.GetUpdateLabel_Click;
                                                    this.GetUpdateLabel.Cursor = System.Windows.Forms.Cursors.Hand;
                                                }
                                                else
                                                {
                                                    this.GetUpdateLabel.Text = RainData.Properties.Resources.String_ABOUTUS_GETUPDATE_UPTODATE;
                                                }
                                            }
                                            else
                                            {
                                                this.GetUpdateLabel.Text = RainData.Properties.Resources.String_ABOUTUS_GETUPDATE_FAILED;
                                            }
                                        }
                                        catch
                                        {
                                            this.GetUpdateLabel.Text = RainData.Properties.Resources.String_ABOUTUS_GETUPDATE_FAILED;
                                        }
                                    }
                                    else
                                    {
                                        this.GetUpdateLabel.Text = RainData.Properties.Resources.String_ABOUTUS_GETUPDATE_FAILED;
                                    }
                                    // The text length changed, so the label is re-centered using
                                    // its new width.
                                    GetUpdateLabel.Left = (ControlPanel.Width - GetUpdateLabel.Width) / 2;
                                }
                                catch { }
                            }));
                        }
                        catch { }
                    }));
                    _checkVersion.Start();
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("AboutUs_Load _checkVersion Error: " + ex, Definations.LogLevel.Error, null);
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("AboutUs_Load Error: " + ex, Definations.LogLevel.Error, null);
            }
        }

        /// <summary>
        /// 获取plugin_version的接口
        /// </summary>
        /// <returns></returns>
        internal static Rain.Data.CallRet GetVersionCallRet(bool withUserInfo = true, int pluginsType = 1)
        {
            // Builds one of several anonymous payloads: userid is included only when withUserInfo
            // is true and userid is positive, and office_version only when the flag is non-empty.
            // Example: withUserInfo false and an empty flag send just type, os_type and
            // plugin_version.
            long userid = Globals.ThisAddIn.ActiveUser.UserIdInt;
            string officeVersionFlag = Globals.ThisAddIn.GetOfficeVersionFlag();
            object paras = null;
            //如果传过来的userInfo==false或者userid为空  允许后台随机给uerinfo
            if (withUserInfo && userid > 0)
            {
                if (!string.IsNullOrEmpty(officeVersionFlag))
                {
                    if (Rain.Conf.FuncStatus.IsPersonal)
                        paras = new { type = pluginsType, userid = userid,os_type = RainUtils.MachineInfo.GetOSVersion(), office_version = officeVersionFlag, plugin_version = Rain.Conf.Config.PRODUCT_VERSION };
                    else
                        paras = new { type = pluginsType, userid = userid, os_type = RainUtils.MachineInfo.GetOSVersion(), office_version = officeVersionFlag, plugin_version = Rain.Conf.Config.PRODUCT_VERSION };
                }
                else
                {
                    if (Rain.Conf.FuncStatus.IsPersonal)
                        paras = new { type = pluginsType, userid = userid, os_type = RainUtils.MachineInfo.GetOSVersion(), plugin_version = Rain.Conf.Config.PRODUCT_VERSION };
                    else
                        paras = new { type = pluginsType, userid = userid, os_type = RainUtils.MachineInfo.GetOSVersion(), plugin_version = Rain.Conf.Config.PRODUCT_VERSION };
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(officeVersionFlag))
                {
                    if (Rain.Conf.FuncStatus.IsPersonal)
                        paras = new { type = pluginsType, os_type = RainUtils.MachineInfo.GetOSVersion(), office_version = officeVersionFlag, plugin_version = Rain.Conf.Config.PRODUCT_VERSION };
                    else
                        paras = new { type = pluginsType, os_type = RainUtils.MachineInfo.GetOSVersion(), office_version = officeVersionFlag, plugin_version = Rain.Conf.Config.PRODUCT_VERSION };
                }
                else
                {
                    if (Rain.Conf.FuncStatus.IsPersonal)
                        paras = new { type = pluginsType, os_type = RainUtils.MachineInfo.GetOSVersion(), plugin_version = Rain.Conf.Config.PRODUCT_VERSION };
                    else
                        paras = new { type = pluginsType, os_type = RainUtils.MachineInfo.GetOSVersion(), plugin_version = Rain.Conf.Config.PRODUCT_VERSION };
                }
            }

            // The payload is posted as JSON together with the active user's cookie, and the call
            // result is returned unchanged to the caller.
            return Rain.Utils.PostJSON("/api/get_version_info", Globals.ThisAddIn.ActiveUser.Cookie, paras);
        }


        private void AboutUs_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Abort is attempted only if a worker was started, which happens only for
            // configurations that check for updates.
            if (this._checkVersion != null)
                this._checkVersion.Abort();
            // The flag covers a worker whose request has already returned, making it skip the
            // Invoke that would touch the form.
            this._closed = true;
        }

        /// <summary>
        /// The designer also gives this button DialogResult.Cancel.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cancelBtn_MouseEnter(object sender, EventArgs e)
        {
            // Swaps to the hover image; cancelBtn_MouseLeave restores the normal one loaded in the
            // constructor.
            cancelBtn.BackgroundImage = RainData.Properties.Resources.close_dialog_hover;
        }

        private void cancelBtn_MouseLeave(object sender, EventArgs e)
        {
            cancelBtn.BackgroundImage = RainData.Properties.Resources.close_dialog;
        }
    }
}
