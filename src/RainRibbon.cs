/*
 * Keeps the add-in's ribbon tab in step with runtime state. It re-applies localized captions
 * whenever the resource culture changes, rebuilds the product-switch menu and product-dependent
 * labels from Config, and flips the login/avatar, lesson and permission buttons from the state
 * held on Globals.ThisAddIn (IsLogin, ActiveUser, ActiveLesson, RainMessager). It fetches and
 * caches the user's avatar off the UI thread, and it wraps button actions in connection and login
 * checks before they run. Most UI methods test Dispatcher.CheckAccess and, when called from
 * another thread, re-invoke themselves synchronously on the dispatcher. Load applies resources and
 * then subscribes to CultureChanged; Close unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Conf;
using Rain.Data;
using Rain.Definations;
using Rain.Login;
using Rain.Video;
using Rain.Logs;
using System.Threading;
using Rain.Oss;
using RainData.Properties;
using System.Windows;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Newtonsoft.Json;
using Win32 = Microsoft.Win32;

namespace Rain
{
    public partial class RainRibbon : RibbonBase
    {
        /// <summary>
        /// Re-localizes the tab, every group, every item in each group and the direct items of
        /// split buttons and menus for ResourcesManager.CurrentResourcesCulture. Each control's
        /// Visible value is saved before ApplyResources and put back afterwards, because resource
        /// entries can carry Visible and would otherwise undo visibility set at runtime. Each
        /// control has its own empty catch, so one control without a resource entry does not stop
        /// the others from being localized.
        /// </summary>
        private void ApplyResources()
        {
            try
            {
                // Off the UI thread, the else branch re-enters this method through
                // Dispatcher.Invoke, so the body below only runs on the dispatcher thread and the
                // caller blocks until it finishes.
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RainRibbon));
                    System.Globalization.CultureInfo resourcesCulture = ResourcesManager.CurrentResourcesCulture;
                    // Layout is suspended on the tab, each named group and the ribbon itself so
                    // the many property changes below do not each trigger a relayout; every
                    // Suspend here has a matching ResumeLayout(false) and PerformLayout at the
                    // end.
                    blTab.SuspendLayout();
                    environmentGroup.SuspendLayout();
                    loginLabel.SuspendLayout();
                    lessonGroup.SuspendLayout();
                    problemGroup.SuspendLayout();
                    aiLessonPlanningWorkspaceGroup.SuspendLayout();
                    resourcesGroup.SuspendLayout();
                    versionGroup.SuspendLayout();
                    debugGroup.SuspendLayout();
                    SuspendLayout();

                    bool oldVisible = blTab.Visible;
                    try
                    {
                        resources.ApplyResources(blTab, "blTab", resourcesCulture);
                    }
                    catch
                    {
                    }
                    if (blTab.Visible != oldVisible)
                    {
                        blTab.Visible = oldVisible;
                    }

                    foreach (RibbonGroup group in blTab.Groups)
                    {
                        oldVisible = group.Visible;
                        try
                        {
                            resources.ApplyResources(group, group.Name, resourcesCulture);
                        }
                        catch
                        {
                        }
                        if (group.Visible != oldVisible)
                        {
                            group.Visible = oldVisible;
                        }

                        try
                        {
                            foreach (RibbonControl ctrl in group.Items)
                            {
                                // While logged in, the avatar button is skipped because
                                // InitAvatarBtn has set its label from the user's name, and the
                                // resource caption would overwrite it. Its sub-items are still
                                // processed below.
                                if (ctrl != avatarBtn || !Globals.ThisAddIn.IsLogin)
                                {
                                    oldVisible = ctrl.Visible;
                                    try
                                    {
                                        resources.ApplyResources(ctrl, ctrl.Name, resourcesCulture);
                                    }
                                    catch
                                    {
                                    }
                                    if (ctrl.Visible != oldVisible)
                                    {
                                        ctrl.Visible = oldVisible;
                                    }
                                }

                                // Only one level of nesting is handled: controls inside a menu
                                // that is itself inside a menu or split button are not reached by
                                // this pass.
                                if (ctrl is RibbonSplitButton)
                                {
                                    try
                                    {
                                        foreach (RibbonControl subCtrl in (ctrl as RibbonSplitButton).Items)
                                        {
                                            oldVisible = subCtrl.Visible;
                                            try
                                            {
                                                resources.ApplyResources(subCtrl, subCtrl.Name, resourcesCulture);
                                            }
                                            catch
                                            {
                                            }
                                            if (subCtrl.Visible != oldVisible)
                                            {
                                                subCtrl.Visible = oldVisible;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                if (ctrl is RibbonMenu)
                                {
                                    try
                                    {
                                        foreach (RibbonControl subCtrl in (ctrl as RibbonMenu).Items)
                                        {
                                            oldVisible = subCtrl.Visible;
                                            try
                                            {
                                                resources.ApplyResources(subCtrl, subCtrl.Name, resourcesCulture);
                                            }
                                            catch
                                            {
                                            }
                                            if (subCtrl.Visible != oldVisible)
                                            {
                                                subCtrl.Visible = oldVisible;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Resource application restores versionGroup's default caption, so when
                    // PromptBtn is showing (the state Disable sets up) the system-prompt label is
                    // put back to match it.
                    if (versionGroup.Visible && PromptBtn.Visible)
                    {
                        versionGroup.Label = Resources.String_RIBBON_GROUP_SYSTEMPROMPT;
                    }
                    if (resourcesGroup.Visible && webVideo.Visible)
                    {
                        // The supported-site list is refreshed only when the web video button can
                        // be seen.
                        WebVideo.UpdateSupportedSites();
                    }
                    // The switch buttons and product-dependent captions run last because the
                    // resource pass above may have reset their labels, tips and images to the
                    // default resource values.
                    ResetSwitchConfigIndexBtns();
                    ResetSwitchConfigIndexUI();

                    blTab.ResumeLayout(false);
                    blTab.PerformLayout();
                    environmentGroup.ResumeLayout(false);
                    environmentGroup.PerformLayout();
                    loginLabel.ResumeLayout(false);
                    loginLabel.PerformLayout();
                    lessonGroup.ResumeLayout(false);
                    lessonGroup.PerformLayout();
                    problemGroup.ResumeLayout(false);
                    problemGroup.PerformLayout();
                    aiLessonPlanningWorkspaceGroup.ResumeLayout(false);
                    aiLessonPlanningWorkspaceGroup.PerformLayout();
                    resourcesGroup.ResumeLayout(false);
                    resourcesGroup.PerformLayout();
                    versionGroup.ResumeLayout(false);
                    versionGroup.PerformLayout();
                    debugGroup.ResumeLayout(false);
                    debugGroup.PerformLayout();
                    // The ribbon root is resumed last, after every group has performed its own
                    // layout.
                    ResumeLayout(false);
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        // invoke self
                        ApplyResources();
                    });
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Fills the fixed set of items already in SwitchEnvBtn with Config.CONFIG_INDEXES in
        /// ascending order and hides the items left over. For example, indexes {15, 0, 3} with five
        /// items give items 0–2 the indexes 0, 3 and 15 (logo, name and Tag), and items 3 and 4 are
        /// hidden. If there are more indexes than items, the extra indexes get no button.
        /// </summary>
        internal void ResetSwitchConfigIndexBtns()
        {
            try
            {
                // With switching turned off, the items are left exactly as they were.
                if (!FuncStatus.SwitchRain)
                    return;

                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    Globals.ThisAddIn.log("ResetSwitchConfigIndexBtns with ConfigIndexes: " + JsonConvert.SerializeObject(Config.CONFIG_INDEXES), LogLevel.DEBUG);
                    // SortedList is used only to sort the indexes. A duplicate index makes Add
                    // throw, the catch below logs the error, and no button is updated.
                    SortedList<int, int> sorted = new SortedList<int, int>();
                    foreach (int index in Config.CONFIG_INDEXES)
                    {
                        sorted.Add(index, index);
                    }
                    IList<int> list = sorted.Values;

                    for (int i = 0; i < SwitchEnvBtn.Items.Count; i++)
                    {
                        // Every item is expected to be a RibbonButton; any other control type
                        // gives null here, and the property write throws into the logging catch.
                        RibbonButton btn = SwitchEnvBtn.Items[i] as RibbonButton;
                        if (i < list.Count)
                        {
                            btn.Visible = true;
                            btn.Image = Config.productLogo(list[i], true);
                            btn.Label = Config.productName(list[i]);
                            // Tag carries the config index that the button stands for.
                            btn.Tag = list[i];
                        }
                        else
                        {
                            btn.Visible = false;
                        }
                    }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        // invoke self
                        ResetSwitchConfigIndexBtns();
                    });
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("ResetSwitchConfigIndexBtns Failed. " + ex.ToString(), LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Sets the product-dependent parts of the tab from Config.CONFIG_INDEX: start-lesson and
        /// about texts, whether PublicResourceHubBtn shows, the tab label, and which of
        /// SwitchEnvBtn or ShowEnvBtn is shown with the product name and large logo. Example: index
        /// 16 with FuncStatus.SwitchRain false takes the default texts, shows PublicResourceHubBtn,
        /// labels the tab with Config_Addin.PRODUCT_NAME because 16 is in the list below, and shows
        /// ShowEnvBtn. With switching on, the same index labels the tab with productName(0).
        /// </summary>
        internal void ResetSwitchConfigIndexUI()
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    // The current product name is read once and used for the label, ScreenTip and
                    // SuperTip of whichever environment button is shown.
                    string productName = Config.PRODUCT_NAME;
                    // 根据产品重设功能区Ribbon名称
                    if (Config.CONFIG_INDEX == 0)
                    {
                        rainClassroomBtn.Label = Resources.String_RIBBON_STARTLESSONBTN_LABEL;
                        rainClassroomBtn.ScreenTip = Resources.String_RIBBON_STARTLESSONBTN_SCREENTIP;
                        rainClassroomBtn.SuperTip = Resources.String_RIBBON_STARTLESSONBTN_SUPERTIP;
                        AboutBtn.ScreenTip = Resources.String_RIBBON_ABOUTUSBTN_SCREENTIP;
                        AboutBtn.SuperTip = Resources.String_RIBBON_ABOUTUSBTN_SUPERTIP;
                        AboutBtn.Image = Resources.about;
                    }
					else if (Config.CONFIG_INDEX == 17)
					{
                        // Index 17 is the only case with its own set of strings and its own about
                        // image.
                        rainClassroomBtn.Label = Resources.String_RIBBON_STARTLESSONBTN_LABEL_YUDOU;
                        rainClassroomBtn.ScreenTip = Resources.String_RIBBON_STARTLESSONBTN_SCREENTIP_YUDOU;
                        rainClassroomBtn.SuperTip = Resources.String_RIBBON_STARTLESSONBTN_SUPERTIP_YUDOU;
                        AboutBtn.ScreenTip = Resources.String_RIBBON_ABOUTUSBTN_SCREENTIP_YUDOU;
                        AboutBtn.SuperTip = Resources.String_RIBBON_ABOUTUSBTN_SUPERTIP_YUDOU;
						AboutBtn.Image = Resources.yudou34;
					}
					else
                    {
                        rainClassroomBtn.Label = Resources.String_RIBBON_STARTLESSONBTN_LABEL;
                        rainClassroomBtn.ScreenTip = Resources.String_RIBBON_STARTLESSONBTN_SCREENTIP;
                        rainClassroomBtn.SuperTip = Resources.String_RIBBON_STARTLESSONBTN_SUPERTIP;
                        AboutBtn.ScreenTip = Resources.String_RIBBON_ABOUTUSBTN_SCREENTIP;
                        AboutBtn.SuperTip = Resources.String_RIBBON_ABOUTUSBTN_SUPERTIP;
                        AboutBtn.Image = Resources.about;
					}
                    // 是否展示优课公共资源互联按钮
                    if (Config.CONFIG_INDEX == 17 ||
                        Config.CONFIG_INDEX == 15 ||
                        Config.CONFIG_INDEX == 16)
                    {
                        PublicResourceHubBtn.Visible = true;
                    }
                    else
                    {
                        PublicResourceHubBtn.Visible = false;
                    }
                    // 根据产品重设展示的配置Tab
                    if (FuncStatus.SwitchRain)
                    {
                        // With switching enabled, only indexes 0 and 17 use
                        // Config_Addin.PRODUCT_NAME for the tab; every other index falls back to
                        // productName(0).
                        if (Config.CONFIG_INDEX == 0 ||
							Config.CONFIG_INDEX == 17)
						{
                            blTab.Label = Config_Addin.PRODUCT_NAME;
                        }
                        else
                        {
                            blTab.Label = Config_Addin.productName(0);
                        }
                        SwitchEnvBtn.Visible = true;
                        ShowEnvBtn.Visible = false;
                        SwitchEnvBtn.Label = productName + "\r";
                        SwitchEnvBtn.ScreenTip = productName;
                        SwitchEnvBtn.SuperTip = productName;
                        SwitchEnvBtn.Image = Config.PRODUCTLARGELOGO;
                    }
                    else
                    {
                        // Without switching, a wider set of indexes keeps
                        // Config_Addin.PRODUCT_NAME as the tab label.
                        if (Config.CONFIG_INDEX == 0 ||
                            Config.CONFIG_INDEX == 1 ||
                            Config.CONFIG_INDEX == 2 ||
                            Config.CONFIG_INDEX == 3 ||
                            Config.CONFIG_INDEX == 15 ||
                            Config.CONFIG_INDEX == 16 ||
							Config.CONFIG_INDEX == 17
							)
                        {
                            blTab.Label = Config_Addin.PRODUCT_NAME;
                        }
                        else
                        {
                            blTab.Label = Config_Addin.productName(0);
                        }
                        ShowEnvBtn.Visible = true;
                        SwitchEnvBtn.Visible = false;
                        ShowEnvBtn.Label = productName + "\r";
                        ShowEnvBtn.ScreenTip = productName;
                        ShowEnvBtn.SuperTip = productName;
                        ShowEnvBtn.Image = Config.PRODUCTLARGELOGO;
                    }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        // invoke self
                        ResetSwitchConfigIndexUI();
                    });
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("ResetSwitchConfigIndexUI Failed. " + ex.ToString(), LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Removing the handler stops a later culture change from running ApplyResources on this
        /// ribbon after it has closed.
        /// </summary>
        private void RainRibbon_Close(object sender, EventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }

        void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }

        /// <summary>
        /// Localizes the ribbon and subscribes to culture changes, then handles the first load
        /// after install. It clears the JUST_INSTALL flag and any stored product version and
        /// first-run values, and then tries to bring this tab to the front. If any of those setting
        /// writes throws, the catch path decides instead from the stored first-run time and the
        /// registry value. When it finds no fresh install, it returns early, so the tab is not
        /// activated.
        /// </summary>
        private void RainRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            ApplyResources();
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;

            string justInstall = Utils.GetAppSettingsValue("JUST_INSTALL");
            // The comparison is exact and case-sensitive: only the literal "true" starts the
            // first-install path.
            if (justInstall == "true")
            {
                try
                {
                    // 清除关键字段（由于服务端限制，在下一次保持）
                    Utils.UpdateAppSettings("JUST_INSTALL", "false");
                    // Each user setting is written only when it currently holds a value, so values
                    // that are already empty cause no write.
                    if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__PRODUCTVERSION")))
                    {
                        Utils.UpdateUserSettings("APPSETTING__PRODUCTVERSION", "");
                    }
                    if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__FIRST_RUN_AT")))
                    {
                        Utils.UpdateUserSettings("APPSETTING__FIRST_RUN_AT", "");
                    }
                }
                catch
                {
                    // 更新安装日期==注册表中的日期？然后更新首次运行时间
					string USER_CONFIG_FIRSTRUNAT = "APPSETTING__FIRST_RUN_AT";
					// An empty or unparseable first-run value counts as a fresh install. A parsed
					// value is compared with the registry's LastDateTime: if the first-run time is
					// not later than that time, it also counts as fresh. If the registry value is
					// missing, or the first-run time is later, the method returns.
					string firstRunTimeStr = Utils.GetUserSettingsValue(USER_CONFIG_FIRSTRUNAT);

					bool isJustInstall = false;

					if (!string.IsNullOrEmpty(firstRunTimeStr) && DateTime.TryParse(firstRunTimeStr, out DateTime firstRunTime))
					{
						// 配置中获取到首次运行时间
						DateTime? lastRunTime = RegistryHelpers.GetInstallDateTime("LastDateTime");

						if (lastRunTime.HasValue)
						{
							// DateTime.TryParse turns a "Z" string into local time, and
							// ToUniversalTime brings it back to UTC before the subtraction. A
							// value with no offset is treated as local time. Example: if the first
							// run is 2 hours earlier than LastDateTime, the difference is
							// +7,200,000 ms, which is at least 0, so this counts as a fresh
							// install.
							firstRunTime = firstRunTime.ToUniversalTime();
							// 验证首次运行时间早于最后的修改时间
							if ((lastRunTime.Value - firstRunTime).TotalMilliseconds >= 0)
							{
								// 恢复至刚安装状态（相对于在线版）
								isJustInstall = true;
							}
						}
					}
					else
					{
						// 从未运行过：本机第一次安装/网页版升级至本机版
						isJustInstall = true;
					}

					if (isJustInstall)
					{
						// The new first-run stamp is written in UTC with a literal Z, a form
						// TryParse above can read back.
						Utils.UpdateUserSettings(USER_CONFIG_FIRSTRUNAT, DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
					}
					else
					{
						// 安装过程中可能激活加载项，此时不应展示功能区标签
						return;
                    }
                }

                try
                {
                    // Tab activation is tried only on WPP or PowerPoint 2010 and later, based on
                    // the enum ordering. A failure is logged as a warning and does not stop the
                    // load.
                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP
                        || Globals.ThisAddIn.AppVersion >= ThisAddIn.ApplicationVersion.PPT2010)
                    {
                        blTab.RibbonUI.ActivateTab(Config_Addin.RIBBON_ID);
                    }
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("Show Rain Ribbon tab failed. " + ex.ToString(), LogLevel.WARN);
                }
            }
        }

        /// <summary>
        /// Hides every group, then re-shows versionGroup labelled as the system prompt with all of
        /// its items hidden, and finally shows only AboutBtn and PromptBtn. A later ApplyResources
        /// keeps this state, because it restores visibility and re-applies the same label while
        /// PromptBtn is visible.
        /// </summary>
        internal void Disable()
        {
            if (blTab != null && blTab.Groups != null)
            {
                for (int i = 0; i < blTab.Groups.Count; i++)
                {
                    RibbonGroup group = blTab.Groups[i];
                    if (group != null)
                    {
                        group.Visible = false;
                    }
                }
                versionGroup.Visible = true;
                versionGroup.Label = Resources.String_RIBBON_GROUP_SYSTEMPROMPT;
                if (versionGroup.Items != null)
                {
                    for (int i = 0; i < versionGroup.Items.Count; i++)
                    {
                        RibbonControl ctrl = versionGroup.Items[i];
                        if (ctrl != null)
                        {
                            ctrl.Visible = false;
                        }
                    }
                }
                AboutBtn.Visible = true;
                PromptBtn.Visible = true;
            }
        }

        /// <summary>
        /// For 2007 only the import button is hidden; all other controls keep their state.
        /// </summary>
        internal void DisableFor2007()
        {
            ImportBtn.Visible = false;
        }

        internal void ResetWebVideoSuperTip()
        {
            // The supported-site list is put into the format string's placeholder, so this must
            // run after WebVideo.SUPPORTED_SITES has been filled.
            webVideo.SuperTip = string.Format(
                Resources.String_VIDEO_WEB_RIBBONSUPERTIPSFORMAT,
                WebVideo.SUPPORTED_SITES
            );
        }

        /// <summary>
        /// HasForm is set to true around the modal ShowDialog, which blocks this click handler
        /// until the prompt form closes.
        /// </summary>
        private void PromptBtn_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                SoftwareConflictPromptForm PromptForm = new SoftwareConflictPromptForm();
                PromptForm.SetPrompt();
                Globals.ThisAddIn.HasForm = true;
                PromptForm.ShowDialog();
                Globals.ThisAddIn.HasForm = false;
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("Show PromptForm Failed. " + ex.ToString(), LogLevel.ERROR);
            }
        }

        private void switchloginBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // 直接触发退出再登录(切换账号)，但是不退出WebSocket连接
            Globals.ThisAddIn.HideTaskPanes(true);
            Globals.ThisAddIn.ShowLoginThroughCompanion(true);
            return;
        }

        /// <summary>
        /// Updates the tab for the user's login state. For a logged-in user it builds the avatar
        /// button and starts an avatar fetch only when the user has an avatar address but no image
        /// yet, so repeated calls do not fetch again. Otherwise it switches back to the login
        /// button. The permission-based buttons are recalculated in both cases.
        /// </summary>
        public void updateLoginBtn(RainUser user)
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    if (user.IsLogined)
                    {
                        InitAvatarBtn(user);
                        if (!string.IsNullOrEmpty(user.Avatar) && user.avatarImage == null)
                        {
                            UpdateUserAvatar(user);
                        }
                    }                    
                    else
                    {
                        SwitchLoginBtn();
                    }
                    ResetPrepAssistantBtn();
                    ResetAIResourceBtn();
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        // invoke self
                        updateLoginBtn(user);
                    });
                }
            }
            catch { }
        }

        /// <summary>
        /// Loads the user's avatar in one of two ways. For a normal login, a background thread
        /// fetches it from OSS through two nested callbacks. The outer result's Item1 becomes
        /// user.avatarImage and its stream is copied into the resource cache; the inner result is
        /// saved once to the local-resource path. For Bluetooth login, the current Bluetooth user's
        /// UserHead bytes are decoded on the dispatcher and saved as a temp PNG. In that path the
        /// results go onto ActiveUser rather than the user passed in.
        /// </summary>
        internal void UpdateUserAvatar(RainUser user)
        {
            if (!string.IsNullOrEmpty(user.Avatar))
            {
                // A download thread that is still running is aborted, so only the newest request
                // goes on to write the avatar fields.
                if (_downloadAvatarThread != null && _downloadAvatarThread.IsAlive)
                {
                    _downloadAvatarThread.Abort();
                }
                if (!Globals.ThisAddIn.BluetoothLogin)
                {
                    try
                    {
                        _downloadAvatarThread = new Thread(delegate ()
                        {
                            OssService.GetFileDataWithOSS(user.Avatar, false, (result) =>
                            {
                                // 小头像在界面引用会导致内存无限占用增长，内存被占满后界面卡死
                                // 现有接口不知道上传的图片大小，所以暂时统一使用大图加载，基本都是小于128 * 128的图片分辨率
                                OssService.GetFileDataWithOSS(user.Avatar, true, (result2) =>
                                {
                                    // This callback runs on whatever thread OssService uses;
                                    // InitAvatarBtn below marshals itself to the dispatcher before
                                    // touching the ribbon.
                                    var avatarImage = ImageUtils.LocalImage(result2);
                                    //保存图片到本地，右上角弹窗头像使用，避免加载过大分辨率内存暴涨(小图头像为32*32可接受的)
                                    var avatarLocalPath = Utils.GetLocalResourcePath(user.Avatar, true);
                                    // The local copy is written only when no file exists at that
                                    // path yet; an existing file is reused as it is, even if its
                                    // content differs.
                                    if (!string.IsNullOrEmpty(avatarLocalPath) && !File.Exists(avatarLocalPath))
                                    {
                                        if (!Directory.Exists(Path.GetDirectoryName(avatarLocalPath)))
                                            Directory.CreateDirectory(Path.GetDirectoryName(avatarLocalPath));
                                        try
                                        {
                                            avatarImage.Save(avatarLocalPath);
                                        }
                                        catch { }
                                    }
                                    if (File.Exists(avatarLocalPath))
                                    {
                                        //和小头像（未登录气泡使用）一起保存
                                        user.avatarLocalPath = avatarLocalPath;
                                    }
                                    //通知界面刷新右上角自身头像
                                    user.avatarImage = result.Item1;
                                    string fileName = result.Item3;
                                    InitAvatarBtn(user);
                                    Globals.ThisAddIn.UpdateUserInfoDialog();

                                    //如果是临时登录的用户，因为associatedToUsers查询的是当前用户，这里需要修改，否则主界面的权限不对
                                    if (Globals.ThisAddIn.RainMessager != null && Globals.ThisAddIn.RainMessager.RainUsers != null
                                        && Globals.ThisAddIn.RainMessager.RainUsers.ContainsKey(user.UserId) && Globals.ThisAddIn.RainMessager.RainUsers[user.UserId] != null)
                                    {
                                        // The matching entry in RainMessager's user map is updated
                                        // with the same image and path, keyed by UserId.
                                        Globals.ThisAddIn.RainMessager.RainUsers[user.UserId].avatarImage = result.Item1;
                                        Globals.ThisAddIn.RainMessager.RainUsers[user.UserId].avatarLocalPath = avatarLocalPath;
                                    }

                                    try
                                    {
                                        //下载后的文件按路径格式存储在本地缓存目录
                                        var filePath = resourceCachePath + Utils.GetOSSPath(user.Avatar);
                                        // The cache file is likewise written only when absent.
                                        if (!File.Exists(filePath))
                                        {
                                            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                                                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                                            try
                                            {
                                                // CopyTo copies from the stream's current position,
                                                // so it is rewound first; a stream that was already
                                                // read to its end would otherwise give an empty
                                                // file.
                                                result.Item2.Seek(0, SeekOrigin.Begin);
                                                using (Stream fStd = new FileStream(filePath, FileMode.Create))
                                                {
                                                    result.Item2.CopyTo(fStd);
                                                }
                                            }
                                            catch { }
                                        }
                                    }
                                    catch { }
                                });
                            });
                        });
                        _downloadAvatarThread.Start();
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("UpdateUserAvatar _downloadAvatarThread Error: " + ex.ToString(), LogLevel.ERROR);
                    }
                }
                else
                {
                    try
                    {
                        if (Globals.ThisAddIn.BluetoothLoginDialog.CurrentUser != null)
                        {
                            using (MemoryStream ms = new MemoryStream(Globals.ThisAddIn.BluetoothLoginDialog.CurrentUser.UserHead))
                            {
                                try
                                {
                                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                    {
                                        // The Bluetooth bytes are decoded twice from the same
                                        // MemoryStream: once here by WPP-side WPF imaging to write
                                        // the PNG, and once below by System.Drawing for the
                                        // in-memory image.
                                        var _imgsource = System.Windows.Media.Imaging.BitmapFrame.Create(ms);
                                        // GetTempFileName creates an empty .tmp file. It is
                                        // deleted and the extension changed, so the PNG goes to a
                                        // .png name. FileMode.CreateNew below throws if that name
                                        // already exists.
                                        var _localPath = Path.GetTempFileName();
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(_localPath) && File.Exists(_localPath))
                                            {
                                                File.Delete(_localPath);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        _localPath = Path.ChangeExtension(_localPath, ".png");
                                        var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                                        encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(_imgsource));

                                        // 使用 Dispatcher.Invoke 来确保 UI 线程安全
                                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                                        {
                                            using (FileStream stream = new FileStream(_localPath, FileMode.CreateNew))
                                            {
                                                encoder.Save(stream);
                                            }
                                        });

						                if (File.Exists(_localPath))
						                {            //和小头像（未登录气泡使用）一起保存
						                	Globals.ThisAddIn.ActiveUser.avatarLocalPath = _localPath;
						                }
                                        // The stream was read by the WPF decode, so it is rewound
                                        // before System.Drawing reads it from the start.
                                        ms.Seek(0, SeekOrigin.Begin);
                                        using (System.Drawing.Image headImage = System.Drawing.Image.FromStream(ms))
                                        {
                                            // A new Bitmap copies the pixels, so the stored image
                                            // stays usable after headImage is disposed and the
                                            // MemoryStream is closed; an image from
                                            // Image.FromStream needs its stream to stay open.
                                            Globals.ThisAddIn.ActiveUser.avatarImage = new System.Drawing.Bitmap(headImage);
                                        }
                                    }));
                                }
                                catch { }
                            }
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Returns a file path for the active user's avatar image. The recorded avatarLocalPath is
        /// used when that file exists; otherwise the in-memory image is saved to a new temp .png
        /// and that path is recorded. When ActiveUser has no avatarImage, it returns an empty
        /// string even if a path was recorded earlier.
        /// </summary>
        internal static string GetAvaterPath()
        {
            string avatarLocalPath = null;
            if (Globals.ThisAddIn.ActiveUser.avatarImage != null)
            {
                avatarLocalPath = Globals.ThisAddIn.ActiveUser.avatarLocalPath;
                if (string.IsNullOrEmpty(avatarLocalPath) || !File.Exists(avatarLocalPath))
                {
                    try
                    {
                        avatarLocalPath = Path.GetTempFileName();
                        try
                        {
                            if (!string.IsNullOrEmpty(avatarLocalPath) && File.Exists(avatarLocalPath))
                            {
                                File.Delete(avatarLocalPath);
                            }
                        }
                        catch
                        {
                        }
                        avatarLocalPath = Path.ChangeExtension(avatarLocalPath, ".png");
                        Globals.ThisAddIn.ActiveUser.avatarImage.Save(avatarLocalPath);
                        if (File.Exists(avatarLocalPath))
                        {
                            Globals.ThisAddIn.ActiveUser.avatarLocalPath = avatarLocalPath;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            if (avatarLocalPath != null)
            {
                return avatarLocalPath;
            }
            return string.Empty;
        }

        /// <summary>
        /// Labels the avatar button with Name, or Nickname when Name is empty, passed to
        /// GetString_CharacterEllipsis with a limit of 10 and ending in "\r". It then sets the
        /// image through RefreshUserInfo. If the user's own image throws while being turned into an
        /// icon, the built-in default picture is used instead.
        /// </summary>
        internal void InitAvatarBtn(RainUser user)
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    string name = string.IsNullOrEmpty(user.Name) ? user.Nickname : user.Name;
                    name = StringUtils.GetString_CharacterEllipsis(name , 10) + "\r";
                    avatarBtn.Label = name;
                    if (user.avatarImage != null)
                    {
                        try
                        {
                            RefreshUserInfo(user.avatarImage);
                        }
                        catch
                        {
                            RefreshUserInfo(RainData.Properties.Resources.default_64x);
                        }
                    }
                    else
                    {
                        RefreshUserInfo(RainData.Properties.Resources.default_64x);
                    }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        // invoke self
                        InitAvatarBtn(user);
                    });
                }
            }
            catch { }
        }

        /// <summary>
        /// Scales the image to a 32×32 icon, passing BluetoothLogin to the icon generator. It
        /// pushes the full image to the login dialog when that dialog is showing. It then resyncs
        /// login/avatar visibility through SwitchLoginBtn and refreshes the user-info dialog.
        /// </summary>
        internal void RefreshUserInfo(System.Drawing.Image image)
        {
            avatarBtn.Image = ImageUtils.GenerateIconImage(image, 32, 32 , Globals.ThisAddIn.BluetoothLogin);
            if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP
                && avatarBtn.Visible)
            {
                avatarBtn.Visible = false;
            }
            if (Globals.ThisAddIn.LoginDialog != null && Globals.ThisAddIn.LoginDialog.IsShow)
            {
                Globals.ThisAddIn.LoginDialog.SetAvatarImage(image);
            }
            SwitchLoginBtn();
            Globals.ThisAddIn.UpdateUserInfoDialog();
        }


        private void avatarBtn_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.ShowUserInfoDialog();
        }

        /// <summary>
        /// Shows PrepAssistantBtn only for a logged-in user whose config grants the
        /// preparation-assistant permission. When that config is not loaded yet, the button is
        /// hidden and a permission request is sent over the WebSocket. A null
        /// ActiveUser.PPT_Config_Data throws into the empty catch and leaves the button as it was.
        /// </summary>
        public void ResetPrepAssistantBtn()
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    if (Globals.ThisAddIn.IsLogin)
                    {
                        if (Globals.ThisAddIn.ActiveUser.PPT_Config_Data.PreparationAssistantConfig != null)
                        {
                            PrepAssistantBtn.Visible = Globals.ThisAddIn.ActiveUser.PPT_Config_Data.PreparationAssistantConfig.Permission;
                        }
                        else
                        {
                            PrepAssistantBtn.Visible = false;
                            Globals.ThisAddIn.RainMessager.WSSend(new { op = "prepassistantpermission", userId = Globals.ThisAddIn.ActiveUser.UserId }, false);
                        }
                    }
                    else
                    {
                        PrepAssistantBtn.Visible = false;
                    }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                {
                    // invoke self
                    ResetPrepAssistantBtn();
                });
                }
            }
            catch { }
        }

        /// <summary>
        /// AIResourcePermission is a nullable bool. Null means the permission is not known yet: the
        /// button stays hidden and a request is sent. True or false sets visibility directly.
        /// </summary>
        public void ResetAIResourceBtn()
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    if (Globals.ThisAddIn.IsLogin)
                    {
                        if (Globals.ThisAddIn.ActiveUser.PPT_Config_Data.AIResourcePermission != null)
                        {
                            AIResourcesBtn.Visible = (bool)Globals.ThisAddIn.ActiveUser.PPT_Config_Data.AIResourcePermission;
                        }
                        else
                        {
                            AIResourcesBtn.Visible = false;
                            Globals.ThisAddIn.RainMessager.WSSend(new { op = "airesourcepermission", userId = Globals.ThisAddIn.ActiveUser.UserId }, false);
                        }
                    }
                    else
                    {
                        AIResourcesBtn.Visible = false;
                    }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        // invoke self
                        ResetAIResourceBtn();
                    });
                }
            }
            catch { }
        }

        private void signoutBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // 通讯告知服务端用户已经注销
            DoLogout();
        }

        /// <summary>
        /// Only notifies the server, without waiting for a reply. The 500 ms sleep blocks the
        /// calling thread, which is the UI thread when this is reached from signoutBtn_Click. Local
        /// login state is cleared by LogoutOps, which this method does not call.
        /// </summary>
        public void DoLogout()
        {
            if (Globals.ThisAddIn.RainMessager != null)
            {
                Globals.ThisAddIn.RainMessager.WSSend(new { op = "logoff", userId = Globals.ThisAddIn.ActiveUser.UserId }, false);//登出这里只管发个一次请求，不阻塞者等待响应，不做重连后自动发送（多个登出应该没影响）
                Thread.Sleep(500);        //稍微等一下再执行下面退出前的WebSocket断连，防止某些情况下退出程序后数据发送不成功                           
            }
        }

        /// <summary>
        /// Clears local login state in a set order. The remembered user is cleared first and the
        /// active lesson is dropped so the lesson buttons switch back. ActiveUser.Logout runs
        /// before updateLoginBtn, which chooses between the avatar and login buttons from the
        /// user's IsLogined. Task panes are hidden, table data is cleared, and the Bluetooth flag
        /// and reconnect button are reset last.
        /// </summary>
        public void LogoutOps()
        {
            try
            {
                QRLoginForm.RecordRememberedUser("");
            }
            catch { }
            // 清除当前课程
            Globals.ThisAddIn.ActiveLesson = null;
            if (Globals.ThisAddIn.ActiveLesson == null)
            {
                SwitchLessonBtn();
            }
            // 清除登录信息
            Globals.ThisAddIn.ActiveUser.Logout();
            // 隐藏任务窗格
            Globals.ThisAddIn.HideTaskPanes(true);
            // 切换登录/退出菜单
            updateLoginBtn(Globals.ThisAddIn.ActiveUser);
            // 切换课程菜单
            Globals.ThisAddIn.ClearTableData();

            // 蓝牙登录
            Globals.ThisAddIn.BluetoothLogin = false;
            Reconnectbutton.Visible = false;
        }

        /// <summary>
        /// Keeps loginBtn and avatarBtn mutually exclusive, based on IsLogin at the moment of the
        /// call.
        /// </summary>
        public void SwitchLoginBtn()
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    bool isLogin = Globals.ThisAddIn.IsLogin;
                    try
                    {
                        loginBtn.Visible = !isLogin;
                        avatarBtn.Visible = isLogin;
                    }
                    catch { }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        // invoke self
                        SwitchLoginBtn();
                    });
                }
            }
            catch { }
        }

        /// <summary>
        /// With an active lesson, the present and end buttons show and the start button hides;
        /// without one, the reverse. resumeClassBtn is always hidden here.
        /// </summary>
        public void SwitchLessonBtn()
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    bool hasActiveLesson = Globals.ThisAddIn.ActiveLesson != null;
                    rainClassroomBtn.Visible = ! hasActiveLesson;
                    // 允许上课，暂不支持
                    resumeClassBtn.Visible = false;
                    showPresentation.Visible = hasActiveLesson;
                    endLesson.Visible = hasActiveLesson;
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        // invoke self
                        SwitchLessonBtn();
                    });
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs op only after every check passes. If required, there must be an active
        /// presentation. The WebSocket connection is restarted or retried when needed, behind a
        /// mask the user can cancel, and it must end up connected. The user must also be logged in,
        /// with an offer to log in first. When presRequeired is false, op gets null. Exceptions
        /// from op are also swallowed by the outer catch.
        /// </summary>
        internal static void loginRequired(string msg, bool presRequeired, rainBtnOp op)
        {
            try
            {
                Presentation presCurrent = null;
                if (presRequeired)
                {
                    presCurrent = Globals.ThisAddIn.CheckActivePresentation();
                    if (presCurrent == null) return;
                }

                var dstate = DialogResult.None;
                if (Globals.ThisAddIn.RainMessager != null)
                {
                    // A dead connection thread gets a fresh initConnection. A live thread that is
                    // still retrying is asked to Reconnect. In both cases the result of the mask
                    // dialog decides whether to go on.
                    if (!Globals.ThisAddIn.RainMessager.ConnectionThreadIsAlive)
                    {
                        // 网络断开后点击工具栏按钮时先重新建立连接
                        Globals.ThisAddIn.ShowLoginRequired = false;
                        Globals.ThisAddIn.RainMessager.initConnection(true);
                        dstate = Globals.ThisAddIn.ShowStartingRCMask();
                    }
                    else if (Globals.ThisAddIn.RainMessager.RetryConnExe)
                    {
                        Globals.ThisAddIn.ShowLoginRequired = false;
                        Globals.ThisAddIn.RainMessager.Reconnect();
                        dstate = Globals.ThisAddIn.ShowStartingRCMask();
                    }
                }
                if(dstate == DialogResult.Cancel || Globals.ThisAddIn.RainMessager == null || !Globals.ThisAddIn.RainMessager.IsConnected)
                    return;        //网络不连通时不继续操作，避免操作执行过程中报出很多异常
                if (!Globals.ThisAddIn.IsLogin)
                {
                    // Example: connected but logged out, the user clicks Yes, the login UI opens
                    // and this thread waits. If sign-in finishes, op runs; if the user closes the
                    // login instead, IsLogin stays false and op is skipped with no message.
                    if (System.Windows.Forms.MessageBoxManager.Show_InvokeRequired(msg
                                        , Resources.String_MESSAGEBOX_TITLE_PRODUCTNAME
                                        , System.Windows.Forms.MessageBoxButtons.YesNo
                                        , System.Windows.Forms.MessageBoxIcon.Question
                                        , System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                    Globals.ThisAddIn.ShowLoginThroughCompanion(false);
                    // ShowLoginThroughCompanion may return before sign-in completes, so this waits
                    // for login to end and checks IsLogin again before running op.
                    if (!Globals.ThisAddIn.IsLogin)
                    {
                        Globals.ThisAddIn.WaitForEndOfLogin();
                    }
                }
                if (Globals.ThisAddIn.IsLogin)
                {
                    op(presCurrent);
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Applies the same presentation and connection gate as loginRequired but never checks
        /// login, so op runs for logged-out users as well. When presRequeired is false, op gets
        /// null.
        /// </summary>
        internal static void connectRequired(string msg, bool presRequeired, rainBtnOp op)
        {
            try
            {
                Presentation presCurrent = null;
                if (presRequeired)
                {
                    presCurrent = Globals.ThisAddIn.CheckActivePresentation();
                    if (presCurrent == null) return;
                }

                var dstate = DialogResult.None;
                if (Globals.ThisAddIn.RainMessager != null)
                {
                    if (!Globals.ThisAddIn.RainMessager.ConnectionThreadIsAlive)
                    {
                        // 网络断开后点击工具栏按钮时先重新建立连接
                        Globals.ThisAddIn.ShowLoginRequired = false;
                        Globals.ThisAddIn.RainMessager.initConnection(true);
                        dstate = Globals.ThisAddIn.ShowStartingRCMask();
                    }
                    else if (Globals.ThisAddIn.RainMessager.RetryConnExe)
                    {
                        Globals.ThisAddIn.ShowLoginRequired = false;
                        Globals.ThisAddIn.RainMessager.Reconnect();
                        dstate = Globals.ThisAddIn.ShowStartingRCMask();
                    }
                }
                if(dstate == DialogResult.Cancel || Globals.ThisAddIn.RainMessager == null || !Globals.ThisAddIn.RainMessager.IsConnected)
                    return;        //网络不连通时不继续操作，避免操作执行过程中报出很多异常
				op(presCurrent);
            }
            catch { }
        }

        private void xtVideoBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Because the handler goes through loginRequired, the video chooser opens, and the
            // behavior entry is written, only after an active presentation, a live connection and
            // a logged-in user are all confirmed.
            loginRequired(Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_INSERTMOOCVIDEO, true, delegate (Presentation pres)
            {
                // A behavior entry with code ACTION_ADDMOOCVIDEO is opened before the picker is shown, and the
                // returned id closes that entry afterwards. The picker call sits between the two
                // timestamps.
                int _btnClickLogId = BehaviorLogManager.Log(BehaviorLog.INDEX_NEWCREATE, BehaviorLog.ACTION_ADDMOOCVIDEO, DateTime.UtcNow);

                Globals.ThisAddIn.ShowVideoChooser(false);

                BehaviorLogManager.Log(_btnClickLogId, BehaviorLog.ACTION_ADDMOOCVIDEO, null, DateTime.UtcNow, true);                
            });
        }
    }
}
