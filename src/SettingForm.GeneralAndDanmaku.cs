/*
 * Handles the general, danmaku and emoji settings of the settings window. The shared-desktop and
 * auto-start checkboxes write their choice straight away. Danmaku speed and emoji edits are staged
 * in `_tempUserConfig`, a copy of the active user's config. When logged in, the staged copy is
 * posted to the config endpoint on a background thread; the reply is checked, copied back into the
 * active config, sent as an `updateuserconf` message, and shown through `Invoke`. When logged out,
 * speed edits go straight into the active config and the preview starts. Switching tabs closes the
 * preview, saves server indexes, and asks for login before the danmaku or slides tabs can be used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Utils = Rain.Data.Utils;
using Rain.Data;
using RainData.Properties;

// 课件设置窗口 业务逻辑 文件
namespace Rain
{
    // 课件设置窗口 基本
    public partial class SettingForm : RainForms.ShadowForm
    {
        #region 课堂设置项的使用编辑状态
        // 禁用/可用 编辑控件
        private void EnableEditors(bool enabled)
        {
            // Only the speed trackbar, slides checkbox and animation radios are toggled.
            // `StartSavingtoServer` disables them while a post is running and enables them again
            // once the reply is handled. The login callback also enables them after the user
            // config is loaded.
            trackBar_DanmuSpeed.Enabled = enabled;
            checkBox_SendingSlides.Enabled = enabled;
            radioButton_DanmuAnimOn.Enabled = enabled;
            radioButton_DanmuAnimOff.Enabled = enabled;

        }
        #endregion
        #region 弹幕预览与弹幕设置
        // 显示弹幕预览窗口
        private void ShowPreview_Danmaku()
        {
            // Passes this form's current position and size to the add-in's preview window.
            Globals.ThisAddIn.ShowDebugWin_DanmakuPreview(
                this.Location.X,
                this.Location.Y,
                this.Width,
                this.Height
                );

            // The timer keeps firing `Timer_ShowDanmaku_Tick`, which sends a sample danmaku, until
            // `CloseDanmakuPreview` stops it.
            Timer_ShowDanmaku.Start();
        }

        // 关闭弹幕预览窗口
        private void CloseDanmakuPreview()
        {
            // The null check lets this run even if the timer was never created. The timer is
            // stopped before the window is closed, so no more preview text is sent.
            if (Timer_ShowDanmaku != null && Timer_ShowDanmaku.Enabled)
                Timer_ShowDanmaku.Stop();
            Globals.ThisAddIn.CloseDebugWindow();
        }

        #endregion
    }

    #region Init

    //选项卡切换 业务逻辑
    public partial class SettingForm : RainForms.ShadowForm
    {
        /// <summary>
        /// `_lastTabIndex` holds the tab that was selected before this change. So leaving the
        /// danmaku tab closes its preview, and leaving the servers tab saves the config indexes.
        /// </summary>
        private void tabControl_Settings_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_lastTabIndex == DANMAKU_TABINDEX && tabControl_Settings.SelectedIndex != DANMAKU_TABINDEX)
                CloseDanmakuPreview();

            if (_lastTabIndex == SERVERS_TABINDEX && tabControl_Settings.SelectedIndex != SERVERS_TABINDEX)
            {
                SaveConfigIndexes();
            }

            // A disabled danmaku panel, or a disabled slides or resolution panel, marks a tab
            // whose user config is not loaded. The callback handed to `loginRequired` calls
            // `InitUserConfig` and enables the editors.
            if ((tabControl_Settings.SelectedIndex == DANMAKU_TABINDEX && !panel_Danmaku.Enabled)
                || (tabControl_Settings.SelectedIndex == LECTURESLIDES_TABINDEX &&
                (!panel_SendingSlides.Enabled || !panel_SlidesResolution.Enabled)))
            {
                // 未登录，需要登录
                // 添加一个委托，执行UI初始化
                RainRibbon.loginRequired(
                    Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_USERCONFIG, false, 
                    ( Microsoft.Office.Interop.PowerPoint.Presentation pres) => {
                        InitUserConfig();
                        EnableEditors(true);
                    });

                // If `IsLogin` is still false here, the selection is forced back to the general
                // tab. That raises this handler again, and the line below then records the general
                // tab.
                if (!Globals.ThisAddIn.IsLogin)
                    tabControl_Settings.SelectedIndex = GENERAL_TABINDEX;
            }

            _lastTabIndex = tabControl_Settings.SelectedIndex;
        }

    }
    #endregion

    #region Control Events
    // 控件事件处理
    public partial class SettingForm : RainForms.ShadowForm
    {
        /// <summary>
        /// The wait cursor and `_saving` bracket the write. Both are reset at the end whatever
        /// happens, because every exception is caught inside.
        /// </summary>
        private void SharedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            _saving = true;

            try
            {
                string boolVal;
                if (SharedCheckBox.Checked)
                    boolVal = "true";
                else
                    boolVal = "false";
                // The app-settings write is tried first. If either write throws, only the
                // user-settings write is retried, so the choice is still kept in user settings. If
                // the retry throws too, the outer catch reverts the box.
                try { Utils.UpdateAppSettings("SHARED_DESKTOP", boolVal); Utils.UpdateUserSettings("APPSETTING__SHARED_DESKTOP", boolVal); }
                catch { Utils.UpdateUserSettings("APPSETTING__SHARED_DESKTOP", boolVal); }

                // `SharedVersion` changes only after a write succeeded, so the catch below can use
                // it as the last saved value.
                Globals.ThisAddIn.SharedVersion = SharedCheckBox.Checked;

            }
            catch (Exception ex)
            {
                // The handler is detached while the box is reset, so restoring the old state does
                // not start another save.
                SharedCheckBox.CheckedChanged -= SharedCheckBox_CheckedChanged;
                SharedCheckBox.Checked = Globals.ThisAddIn.SharedVersion;
                SharedCheckBox.CheckedChanged += SharedCheckBox_CheckedChanged;

                MessageBoxManager.Show_InvokeRequired(ex.Message,
                    Resources.String_SETTINGS_ERRORMSG_SAVEERROR_TITLE,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }

            _saving = false;
            this.Cursor = Cursors.Default;
        }

        private void BootCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            _saving = true;

            try
            {
                // Turns auto-start on or off to match the box. On failure, the box is reset to
                // what `CheckAutoStart` reports, again with its handler detached.
                RainUtils.AutoStartHelper.SetMeAutoStart(BootCheckBox.Checked);
            }
            catch (Exception ex)
            {
                BootCheckBox.CheckedChanged -= BootCheckBox_CheckedChanged;
                BootCheckBox.Checked = RainUtils.AutoStartHelper.CheckAutoStart();
                BootCheckBox.CheckedChanged += BootCheckBox_CheckedChanged;

                MessageBoxManager.Show_InvokeRequired(ex.Message,
                    Resources.String_SETTINGS_ERRORMSG_SAVEERROR_TITLE,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

            }

            _saving = false;
            this.Cursor = Cursors.Default;
        }
    }
    #endregion

    #region Tab Danmaku
    // 课件设置窗口
    public partial class SettingForm
    {
        private void trackBar_Speed_Scroll(object sender, EventArgs e)
        {
            // `_lastControl` lets the save's reply handler give focus back to this trackbar.
            _lastControl = trackBar_DanmuSpeed;

            // Each scroll cancels any pending save countdown and hides the save status. So only
            // the position left after the user stops scrolling gets posted.
            if (CountDown_SavingToServer.Enabled)
                CountDown_SavingToServer.Stop();
            SaveMessageLabel_Danmu.Visible = false;
            loadingPictureBox_Danmu.Visible = false;

            ResetSpeedTags();

            // 更改值，应更改缓存 或服务器(如果已登录)
            if (Globals.ThisAddIn.ActiveUser.PPT_Config_Data.DanmakuConfig.SpeedIndex != trackBar_DanmuSpeed.Value)
            {
                // When logged in, a new value is staged in `_tempUserConfig`, which is created on
                // first use as a copy of the active config, and is left for the countdown to post.
                // When logged out, the active config is edited in place and the preview starts at
                // once.
                if (Globals.ThisAddIn.IsLogin)
                {
                    if (_tempUserConfig == null)
                    {
                        // 初始化
                        _tempUserConfig = new Data.Conf.RainUserConfig();
                        _tempUserConfig.SetProperties(Globals.ThisAddIn.ActiveUser.PPT_Config_Data);
                    }

                    _tempUserConfig.DanmakuConfig.SpeedIndex = trackBar_DanmuSpeed.Value;
                    _tempUserConfig.IsModified = true;
                }
                else
                {
                    Globals.ThisAddIn.ActiveUser.PPT_Config_Data.DanmakuConfig.SpeedIndex = trackBar_DanmuSpeed.Value;
                    Globals.ThisAddIn.ActiveUser.PPT_Config_Data.IsModified = true;

                    ShowPreview_Danmaku();
                }
            }
            else
            {
                // Moving back to the saved value matters only while an edit is pending. The staged
                // speed is updated, and if the staged copy now equals the active config,
                // `IsModified` is cleared and nothing is posted. Example: saved speed 2, scroll to
                // 3 and then back to 2 before the countdown fires, and no save happens.
                if (_tempUserConfig != null && _tempUserConfig.IsModified)
                {
                    _tempUserConfig.DanmakuConfig.SpeedIndex = trackBar_DanmuSpeed.Value;
                    if (Data.Conf.RainUserConfig.Equals(Globals.ThisAddIn.ActiveUser.PPT_Config_Data, _tempUserConfig))
                        _tempUserConfig.IsModified = false;
                }
            }

            // `_showDanmuPreview` tells the reply handler to show the preview once the save has
            // settled.
            if (_tempUserConfig != null && _tempUserConfig.IsModified)
            {
                _showDanmuPreview = true;
                CountDown_SavingToServer.Start();
            }
        }

        // 更改滚动条下的标签字体样式，高亮已选择的文字
        private void ResetSpeedTags()
        {
            // 因为不能插空，所以必定已选择当前一个
            switch (trackBar_DanmuSpeed.Value)
            {
                // Values 1, 2 and 3 map to the slow, middle and fast labels. The chosen one gets
                // `_fontSelected` and the other two `_fontUnSelected`.
                case 1:
                    DanmuSpeedLabel_Slow.Font = _fontSelected;
                    DanmuSpeedLabel_Middle.Font = _fontUnSelected;
                    DanmuSpeedLabel_Fast.Font = _fontUnSelected;
                    break;
                case 2:
                    DanmuSpeedLabel_Middle.Font = _fontSelected;
                    DanmuSpeedLabel_Slow.Font = _fontUnSelected;
                    DanmuSpeedLabel_Fast.Font = _fontUnSelected;
                    break;
                case 3:
                    DanmuSpeedLabel_Fast.Font = _fontSelected;
                    DanmuSpeedLabel_Slow.Font = _fontUnSelected;
                    DanmuSpeedLabel_Middle.Font = _fontUnSelected;
                    break;

                // Any value outside 1–3 is forced to 2. The Scroll handler is detached around the
                // write so the correction cannot re-enter `trackBar_Speed_Scroll`.
                default:
                    // Middle
                    trackBar_DanmuSpeed.Scroll -= trackBar_Speed_Scroll;
                    trackBar_DanmuSpeed.Value = 2;
                    trackBar_DanmuSpeed.Scroll += trackBar_Speed_Scroll;

                    DanmuSpeedLabel_Middle.Font = _fontSelected;
                    DanmuSpeedLabel_Slow.Font = _fontUnSelected;
                    DanmuSpeedLabel_Fast.Font = _fontUnSelected;
                    break;
            }
        }

        /// <summary>
        /// The countdown stops itself before saving, so it fires once per burst of scrolling.
        /// </summary>
        private void CountDown_SavingToServer_Tick(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.Timer).Stop();
            StartSavingtoServer();
        }

        // 开始保存课堂设置
        private void StartSavingtoServer()
        {
            // Callers invoke this only while `_tempUserConfig` is non-null and modified. Editors
            // are locked and the saving status is shown on the UI thread, and the post runs on a
            // background thread. `_saving` is cleared in that thread's `finally` block, or in the
            // catch below if the thread could not be started.
            _saving = true;
            try
            {
                // 禁用编辑器
                EnableEditors(false);
                // 显示正在保存的提示
                loadingPictureBox_Danmu.Visible = true;
                SaveMessageLabel_Danmu.Text = Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_SAVING;
                SaveMessageLabel_Danmu.Visible = true;

                // 开始执行线程
                new Thread(() =>
                {
                    try
                    {
                        // 发送到服务器，应和服务器返回值进行校对，校对后可能还需要进行一次本地更新
                        CallRet cr = Data.Utils.PostJSON("/api/ppt_config", Globals.ThisAddIn.ActiveUser.Cookie, new Conf.RainAPIUserConfig
                        {
                            op = "set_config",
                            data = _tempUserConfig,
                        });

                        string msg = string.Empty;
                        if (cr.OK)
                        {

                            // 解析返回值
                            try
                            {
                                Data.Conf.RainUserConfigRet _r = new Data.Conf.RainUserConfigRet();
                                JsonConvert.PopulateObject(cr.Response, _r);
                                // On an OK reply, the server's echoed data decides the outcome. If
                                // it equals what was sent, the change is confirmed. Otherwise the
                                // staged copy takes the server's data (or is reset when none came
                                // back), stays marked modified, and the status reports failure.
                                if (_r.OK)
                                {
                                    if (Data.Conf.RainUserConfig.Equals(_tempUserConfig, _r.data))
                                    {
                                        _tempUserConfig.IsModified = false;
                                        msg = Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_DONE;
                                    }
                                    else
                                    {
                                        if (_r.data == null)
                                        {
                                            _tempUserConfig.Reset();
                                        }
                                        else
                                        {
                                            _tempUserConfig = _r.data;
                                        }
                                        _tempUserConfig.IsModified = true;
                                        msg = Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_FAILED;
                                    }

                                    // In both branches the active config is overwritten from the
                                    // staged copy and pushed as `updateuserconf`. So the active
                                    // config follows what the server returned, or the reset copy
                                    // when it returned no data.
                                    Globals.ThisAddIn.ActiveUser.PPT_Config_Data.SetProperties(_tempUserConfig);
                                    Globals.ThisAddIn.RainMessager.WSSendQ(Net.PData.Commands.SendToServerD("updateuserconf", JsonConvert.SerializeObject(Globals.ThisAddIn.ActiveUser.PPT_Config_Data)), false);

                                }
                                else
                                {
                                    // 保存失败
                                    msg = Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_FAILED;
                                    // A not-OK reply leaves `IsModified` true and shows the
                                    // server's `Msg` on the UI thread.
                                    this.Invoke(new MethodInvoker(() =>
                                    {
                                        MessageBoxManager.Show_InvokeRequired(_r.Msg,
                                        Resources.String_SETTINGS_ERRORMSG_SAVEERROR_TITLE,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                    }));
                                }
                            }
                            catch
                            {
                                // 解析数据失败
                                msg = Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_FAILED;
                            }
                        }
                        else
                        {
                            // 网络请求失败
                            msg = Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_WEBREQUESTFAILED;
                        }

                        // Back on the UI thread, a staged copy that is still modified means the
                        // save did not settle: it is dropped and `InitUserConfig` is called. A
                        // network failure, for example, takes this path. Otherwise the preview or
                        // animation change requested by the caller is applied now.
                        this.Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                if (_tempUserConfig.IsModified)
                                {
                                    _tempUserConfig = null;
                                    InitUserConfig();
                                }
                                else
                                {
                                    // The preview is shown only if the danmaku tab is still
                                    // selected, since the user may have changed tabs during the
                                    // post.
                                    if (_showDanmuPreview)
                                    {
                                        _showDanmuPreview = false;
                                        if (tabControl_Settings.SelectedIndex == DANMAKU_TABINDEX)
                                            ShowPreview_Danmaku();
                                    }

                                    // Sends the turn-on or turn-off command that matches the
                                    // `ShowAnim` value just saved.
                                    if (_showAnimChanged)
                                    {
                                        _showAnimChanged = false;
                                        if (Globals.ThisAddIn.ActiveUser.PPT_Config_Data.DanmakuConfig.ShowAnim)
                                            Globals.ThisAddIn.RainMessager.WSSendQ(Net.PData.Commands.SendToServerD("turnondanmuanim"), false);
                                        else
                                            Globals.ThisAddIn.RainMessager.WSSendQ(Net.PData.Commands.SendToServerD("turnoffdanmuanim"), false);
                                    }
                                }

                                SaveMessageLabel_Danmu.Text = msg;
                                SaveMessageLabel_Danmu.Visible = true;
                                loadingPictureBox_Danmu.Visible = false;
                                EnableEditors(true);

                                // 聚焦/选择上一次输入的控件
                                try
                                {
                                    // Focus goes back to the control that started this save. For a
                                    // radio pair, the checked button gets the focus.
                                    if (_lastControl == trackBar_DanmuSpeed)
                                        trackBar_DanmuSpeed.Focus();
                                    else
                                    if (_lastControl == radioButton_DanmuAnimOn || _lastControl == radioButton_DanmuAnimOff)
                                    {
                                        if (radioButton_DanmuAnimOn.Checked)
                                            radioButton_DanmuAnimOn.Focus();
                                        else if (radioButton_DanmuAnimOff.Checked)
                                            radioButton_DanmuAnimOff.Focus();
                                    }
                                    else
                                    if (_lastControl == checkBox_SendingSlides)
                                        checkBox_SendingSlides.Focus();
                                    else
                                    if (_lastControl == radioButton_Slides_High || _lastControl == radioButton_Slides_Standard)
                                    {
                                        if (radioButton_Slides_High.Checked)
                                            radioButton_Slides_High.Focus();
                                        else if (radioButton_Slides_Standard.Checked)
                                            radioButton_Slides_Standard.Focus();
                                    }
                                }
                                catch (Exception) { }
                            }
                            catch (Exception) { }
                        }));
                    }
                    catch (Exception) { }
                    finally
                    {
                        // `Invoke` waits for the UI update to finish, so `_saving` is cleared only
                        // after it. It is cleared even if the post or parsing threw, since every
                        // exception in the thread is caught.
                        _saving = false;
                    }
                })
                { IsBackground = true }.Start();
            }
            catch (Exception)
            {
                _saving = false;
            }
        }

        /// <summary>
        /// Reads the active config's `SpeedIndex`, not the staged copy. So when logged in, the
        /// preview follows the saved speed. 1 is slow, 3 is fast, and any other value is middle.
        /// </summary>
        private void Timer_ShowDanmaku_Tick(object sender, EventArgs e)
        {
            try
            {
                string txt = string.Empty;
                switch (Globals.ThisAddIn.ActiveUser.PPT_Config_Data.DanmakuConfig.SpeedIndex)
                {
                    case 1: txt = DanmuSpeedLabel_Slow.Text; break;
                    case 3: txt = DanmuSpeedLabel_Fast.Text; break;
                    default: txt = DanmuSpeedLabel_Middle.Text; break;
                }
                Globals.ThisAddIn.PreviewDanmaku(txt);
            }
            catch (Exception) { }
        }
    }
    #endregion
    
    #region Tab Misc
    public partial class SettingForm
    {
        /// <summary>
        /// When logged in, every change is staged as `show_emoji` 1 or 0 and posted at once,
        /// without comparing it to the saved value. When logged out, nothing is stored.
        /// </summary>
        private void DisplayEmoji_CheckedChanged(object sender, EventArgs e)
        {
            _lastControl = chk_DisplayEmoji;

            if (Globals.ThisAddIn.IsLogin)
            {
                if (_tempUserConfig == null)
                {
                    // 初始化
                    _tempUserConfig = new Data.Conf.RainUserConfig();
                    _tempUserConfig.SetProperties(Globals.ThisAddIn.ActiveUser.PPT_Config_Data);
                }

                _tempUserConfig.show_emoji = chk_DisplayEmoji.Checked ? 1 : 0;
                _tempUserConfig.IsModified = true;

                PostSetConfig();
            }
        }

        /// <summary>
        /// Posts the staged copy on a background thread. An OK reply copies it into the active
        /// config and pushes `updateuserconf`. A not-OK reply shows the server's message. A parse
        /// or network failure reverts the checkbox through `RevertEmoji`. Neither `_saving` nor the
        /// editors are touched.
        /// </summary>
        void PostSetConfig()
        {
            try
            {
                new Thread(() =>
                {
                    try
                    {
                        // 发送到服务器
                        CallRet cr = Data.Utils.PostJSON("/api/ppt_config", Globals.ThisAddIn.ActiveUser.Cookie, new Conf.RainAPIUserConfig
                        {
                            op = "set_config",
                            data = _tempUserConfig,
                        });

                        string msg = string.Empty;
                        if (cr.OK)
                        {

                            // 解析返回值
                            try
                            {
                                Data.Conf.RainUserConfigRet _r = new Data.Conf.RainUserConfigRet();
                                JsonConvert.PopulateObject(cr.Response, _r);
                                if (_r.OK)
                                {
                                    Globals.ThisAddIn.ActiveUser.PPT_Config_Data.SetProperties(_tempUserConfig);

                                    Globals.ThisAddIn.RainMessager.WSSendQ(Net.PData.Commands.SendToServerD("updateuserconf", JsonConvert.SerializeObject(Globals.ThisAddIn.ActiveUser.PPT_Config_Data)), false);

                                }
                                else
                                {
                                    // 保存失败
                                    msg = Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_FAILED;
                                    this.Invoke(new MethodInvoker(() =>
                                    {
                                        MessageBoxManager.Show_InvokeRequired(_r.Msg,
                                        Resources.String_SETTINGS_ERRORMSG_SAVEERROR_TITLE,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                    }));
                                }
                            }
                            catch
                            {
                                // 解析数据失败
                                msg = Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_FAILED;
                                RevertEmoji(msg);
                            }
                        }
                        else
                        {
                            // 网络请求失败
                            msg = Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_WEBREQUESTFAILED;
                            RevertEmoji(msg);
                        }
                    }
                    catch (Exception) { }
                })
                { IsBackground = true }.Start();
            }
            catch (Exception e)
            {
                // Only failures to create or start the thread reach this log; errors inside the
                // thread are caught there.
                Globals.ThisAddIn.log("SettingForm PostSetConfig thread Error: " + e.ToString(), Rain.Definations.LogLevel.ERROR);
            }
        }

        // 保存失败时恢复表情设置并提示
        private void RevertEmoji(string message)
        {
            // `RevertEmoji` is called from the posting thread, so it marshals to the UI thread.
            // The saved `show_emoji` value is copied into the staged config, and the box is set to
            // it (1 means checked) with the handler detached, so the revert is not posted again.
            this.Invoke(new MethodInvoker(() =>
            {
                int saved = Globals.ThisAddIn.ActiveUser.PPT_Config_Data.show_emoji;
                if (_tempUserConfig != null)
                    _tempUserConfig.show_emoji = saved;
                chk_DisplayEmoji.CheckedChanged -= DisplayEmoji_CheckedChanged;
                chk_DisplayEmoji.Checked = saved == 1;
                chk_DisplayEmoji.CheckedChanged += DisplayEmoji_CheckedChanged;
                MessageBoxManager.Show_InvokeRequired(message,
                    Resources.String_SETTINGS_ERRORMSG_SAVEERROR_TITLE,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }));
        }
    }

    #endregion

}
