/*
 * Stages and saves the danmaku animation on/off choice. When logged in, the change goes into
 * `_tempUserConfig`; if it still differs from the active config, `StartSavingtoServer` posts it at
 * once with `_showAnimChanged` set, so the reply handler sends the matching animation command.
 * When logged out, the active config is edited directly. Any exception restores both radios from
 * the active config and shows the error.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;

using Rain.Data;
using Rain.Data.Conf;
using RainData.Properties;

namespace Rain
{
    public partial class SettingForm
    {
        /// <summary>
        /// Only `radioButton_DanmuAnimOn.Checked` is read, so `ShowAnim` is true exactly when On is
        /// checked.
        /// </summary>
        private void radioButton_DanmuAnimOn_CheckedChanged(object sender, EventArgs e)
        {
            _lastControl = radioButton_DanmuAnimOn;
            this.Cursor = Cursors.WaitCursor;

            // The flag is cleared first, so a value left from an earlier call cannot send an
            // animation command unless this call starts a save.
            _showAnimChanged = false;

            try
            {
                // 更改值，应更改缓存 或服务器(如果已登录)
                if (Globals.ThisAddIn.ActiveUser.PPT_Config_Data.DanmakuConfig.ShowAnim != radioButton_DanmuAnimOn.Checked)
                {
                    if (Globals.ThisAddIn.IsLogin)
                    {
                        if (_tempUserConfig == null)
                        {
                            // 初始化
                            _tempUserConfig = new RainUserConfig();
                            _tempUserConfig.SetProperties(Globals.ThisAddIn.ActiveUser.PPT_Config_Data);
                        }

                        _tempUserConfig.DanmakuConfig.ShowAnim = radioButton_DanmuAnimOn.Checked;
                        _tempUserConfig.IsModified = true;
                    }
                    else
                    {
                        Globals.ThisAddIn.ActiveUser.PPT_Config_Data.DanmakuConfig.ShowAnim = radioButton_DanmuAnimOn.Checked;
                        Globals.ThisAddIn.ActiveUser.PPT_Config_Data.IsModified = true;
                    }
                }
                else
                {
                    // Returning to the saved value clears `IsModified` when no other staged field
                    // differs, so no post is made.
                    if (_tempUserConfig != null && _tempUserConfig.IsModified)
                    {
                        _tempUserConfig.DanmakuConfig.ShowAnim = radioButton_DanmuAnimOn.Checked;
                        if (RainUserConfig.Equals(Globals.ThisAddIn.ActiveUser.PPT_Config_Data, _tempUserConfig))
                            _tempUserConfig.IsModified = false;
                    }
                }

                if (_tempUserConfig != null && _tempUserConfig.IsModified)
                {
                    _showAnimChanged = true;
                    StartSavingtoServer();
                }
            }
            catch (Exception ex)
            {
                // The handler is detached while both radios are restored, so the reset does not
                // run this handler again.
                radioButton_DanmuAnimOn.CheckedChanged -= radioButton_DanmuAnimOn_CheckedChanged;

                try
                {
                    radioButton_DanmuAnimOn.Checked = Globals.ThisAddIn.ActiveUser.PPT_Config_Data.DanmakuConfig.ShowAnim;
                    radioButton_DanmuAnimOff.Checked = !Globals.ThisAddIn.ActiveUser.PPT_Config_Data.DanmakuConfig.ShowAnim;
                }
                catch (Exception) { }

                radioButton_DanmuAnimOn.CheckedChanged += radioButton_DanmuAnimOn_CheckedChanged;


                MessageBoxManager.Show_InvokeRequired(ex.Message,
                Resources.String_SETTINGS_ERRORMSG_SAVEERROR_TITLE,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            }

            this.Cursor = Cursors.Default;
        }
    }
}
