/*
 * Settings are saved by posting the pending _tempUserConfig to the server, checking the copy the
 * server returns, storing the result in the active user's config and queuing it to the socket as
 * "updateuserconf". Because UI work goes through this.Invoke, the network part can run off the
 * form's thread. The marshalled block then reloads or keeps the editors, applies pending preview
 * and animation changes, shows a status text and restores focus. SaveUserConfigQuietly sends the
 * same request without the status, comparison or focus steps. All exceptions are swallowed, so
 * failures show only as status text or a message box.
 */
using System;
using System.Windows.Forms;
using Rain.Data;
using Rain.Data.Conf;
using RainForms;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Rain.Conf;

namespace Rain
{
    public partial class SettingForm : ShadowForm
    {
        /// <summary>
        /// Delegates to ResetShowDanmuAnimUI with no further work.
        /// </summary>
        private void RefreshShowDanmuAnimUI()
        {
            ResetShowDanmuAnimUI();
        }

        /// <summary>
        /// A new presentation reloads the config editors and turns them back on.
        /// </summary>
        private void OnPresentationChanged(Presentation pres)
        {
            InitUserConfig();
            EnableEditors(true);
        }

        /// <summary>
        /// The finally block clears _saving on every path, because every exception is caught and
        /// none reaches the caller.
        /// </summary>
        private void SaveUserConfig()
        {
            try
            {
                // Sends the whole pending config with op "set_config" and the active user's
                // cookie.
                CallRet res = Utils.PostJSON("/api/ppt_config", Globals.ThisAddIn.ActiveUser.Cookie, new RainAPIUserConfig() { op = "set_config", data = _tempUserConfig });
                string message = string.Empty;
                if (res.OK)
                {
                    try
                    {
                        RainUserConfigRet ret = new RainUserConfigRet();
                        // The reply JSON fills ret; a parse error falls to the catch below and
                        // reports the save as failed.
                        JsonConvert.PopulateObject(res.Response, ret);
                        if (ret.OK)
                        {
                            // The server returns the config it stored, so equality with the sent
                            // copy means the edits were kept as sent.
                            if(RainUserConfig.Equals(_tempUserConfig, ret.data))
                            {
                                _tempUserConfig.IsModified = false;
                                message = RainData.Properties.Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_DONE;
                            }
                            else
                            {
                                // When the server returns no config, the pending copy is reset
                                // instead of being replaced with null.
                                if(ret.data == null)
                                {
                                    _tempUserConfig.Reset();
                                }
                                else
                                {
                                    _tempUserConfig = ret.data;
                                }
                                // A set IsModified tells the UI block below to discard the
                                // editors' values and rebuild them from InitUserConfig.
                                _tempUserConfig.IsModified = true;
                                message = RainData.Properties.Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_FAILED;
                            }
                            // Both outcomes copy the result into the active user's config and
                            // queue it serialized to the socket.
                            Globals.ThisAddIn.ActiveUser.PPT_Config_Data.SetProperties(_tempUserConfig);
                            Globals.ThisAddIn.RainMessager.WSSendQ(new SocketMessage<string, string>("updateuserconf", JsonConvert.SerializeObject(Globals.ThisAddIn.ActiveUser.PPT_Config_Data)), false);
                        }
                        else
                        {
                            message = RainData.Properties.Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_FAILED;
                            // The server refused the save; its own message is shown in an error
                            // box on the form's thread, and IsModified is left as it was.
                            this.Invoke(new MethodInvoker(() =>
                            {
                                MessageBoxManager.Show_InvokeRequired(ret.Msg, RainData.Properties.Resources.String_SETTINGS_ERRORMSG_SAVEERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            }));
                        }
                    }
                    catch
                    {
                        message = RainData.Properties.Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_FAILED;
                    }
                }
                else
                {
                    message = RainData.Properties.Resources.String_SETTINGS_DANMAKUTAB_SAVESTATUS_WEBREQUESTFAILED;
                }
                this.Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        // Only the matching branch above clears IsModified, so a mismatch, or a
                        // failure that left it set, rebuilds the editors here.
                        if (_tempUserConfig.IsModified)
                        {
                            _tempUserConfig = null;
                            InitUserConfig();
                        }
                        else
                        {
                            // Each pending flag is cleared before it is acted on, so it fires
                            // once, and only after a confirmed save; the preview is redrawn only
                            // while tab index 1 is selected.
                            if (_showDanmuPreview)
                            {
                                _showDanmuPreview = false;
                                if (tabControl_Settings.SelectedIndex == 1)
                                {
                                    ShowPreview_Danmaku();
                                }
                            }
                            if (_showAnimChanged)
                            {
                                _showAnimChanged = false;
                                // The on/off command follows the just-updated active user config,
                                // not the editor state.
                                if (Globals.ThisAddIn.ActiveUser.PPT_Config_Data.DanmakuConfig.ShowAnim)
                                {
                                    Globals.ThisAddIn.RainMessager.WSSendQ(new SocketMessage<string>("turnondanmuanim"), false);
                                }
                                else
                                {
                                    Globals.ThisAddIn.RainMessager.WSSendQ(new SocketMessage<string>("turnoffdanmuanim"), false);
                                }
                            }
                        }
                        SaveMessageLabel_Danmu.Text = message;
                        SaveMessageLabel_Danmu.Visible = true;
                        loadingPictureBox_Danmu.Visible = false;
                        // Editors are re-enabled on every outcome, including failures.
                        this.EnableEditors(true);
                        // Focus returns to the control edited last; for a radio pair it goes to
                        // whichever button is checked, and focus errors are ignored.
                        try
                        {
                            if (this._lastControl == this.trackBar_DanmuSpeed)
                            {
                                this.trackBar_DanmuSpeed.Focus();
                            }
                            else if (this._lastControl == this.radioButton_DanmuAnimOn || this._lastControl == this.radioButton_DanmuAnimOff)
                            {
                                if (this.radioButton_DanmuAnimOn.Checked)
                                {
                                    this.radioButton_DanmuAnimOn.Focus();
                                }
                                else if (this.radioButton_DanmuAnimOff.Checked)
                                {
                                    this.radioButton_DanmuAnimOff.Focus();
                                }
                            }
                            else if (this._lastControl == this.checkBox_SendingSlides)
                            {
                                this.checkBox_SendingSlides.Focus();
                            }
                            else if (this._lastControl == this.radioButton_Slides_High || this._lastControl == this.radioButton_Slides_Standard)
                            {
                                if (this.radioButton_Slides_High.Checked)
                                {
                                    this.radioButton_Slides_High.Focus();
                                }
                                else if (this.radioButton_Slides_Standard.Checked)
                                {
                                    this.radioButton_Slides_Standard.Focus();
                                }
                            }
                        }
                        catch { 
                        }
                    }
                    catch { }
                }));
            }
            catch { }
            finally
            {
                _saving = false;
            }
        }
        /// <summary>
        /// Success copies _tempUserConfig itself, not the server's echo, into the active config and
        /// queues it; a refusal shows the server message. Transport and parse failures are silent,
        /// and _saving is not touched.
        /// </summary>
        private void SaveUserConfigQuietly()
        {
            try
            {
                CallRet res = Utils.PostJSON("/api/ppt_config", Globals.ThisAddIn.ActiveUser.Cookie, new RainAPIUserConfig() { op = "set_config", data = _tempUserConfig });
                if (res.OK)
                {
                    try
                    {
                        RainUserConfigRet ret = new RainUserConfigRet();
                        JsonConvert.PopulateObject(res.Response, ret);
                        if (ret.OK)
                        {
                            Globals.ThisAddIn.ActiveUser.PPT_Config_Data.SetProperties(_tempUserConfig);
                            Globals.ThisAddIn.RainMessager.WSSendQ(new SocketMessage<string, string>("updateuserconf", JsonConvert.SerializeObject(Globals.ThisAddIn.ActiveUser.PPT_Config_Data)), false);
                        }
                        else
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                MessageBoxManager.Show_InvokeRequired(ret.Msg, RainData.Properties.Resources.String_SETTINGS_ERRORMSG_SAVEERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            }));
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch { }
        }

    }
}
