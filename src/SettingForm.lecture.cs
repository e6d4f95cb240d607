/*
 * Stages and saves the two lecture-slide options, delayed slide sending and high resolution, in
 * the same way as the danmaku controls. When logged in, the change goes into `_tempUserConfig` and
 * is posted at once by `StartSavingtoServer` if it still differs from the active config. When
 * logged out, the active config is edited in place. On any exception the controls are restored
 * from the active config with their handlers detached, and the error is shown.
 */
using System;
using System.Windows.Forms;
using Rain.Data;
using Rain.Data.Conf;
using RainData.Properties;
using Newtonsoft.Json;

namespace Rain
{
    // 课件窗口，演讲课件传输
    public partial class SettingForm
    {
        // 传输课件改变
        private void checkBox_SendingSlides_CheckedChanged(object sender, EventArgs e)
        {
            // Recorded so the reply handler can give focus back to this checkbox after the save.
            _lastControl = checkBox_SendingSlides;

            this.Cursor = Cursors.WaitCursor;

            try
            {
                // 更改值，应更改缓存 或服务器(如果已登录)
                if (Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.DelayingSendingSlides != checkBox_SendingSlides.Checked)
                {
                    if (Globals.ThisAddIn.IsLogin)
                    {
                        // The staged copy starts as a full copy of the active config, so the post
                        // carries every other setting unchanged.
                        if (_tempUserConfig == null)
                        {
                            // 初始化
                            _tempUserConfig = new Data.Conf.RainUserConfig();
                            _tempUserConfig.SetProperties(Globals.ThisAddIn.ActiveUser.PPT_Config_Data);
                        }

                        _tempUserConfig.LectureSlidesConfig.DelayingSendingSlides = checkBox_SendingSlides.Checked;
                        _tempUserConfig.IsModified = true;
                    }
                    else
                    {
                        Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.DelayingSendingSlides = checkBox_SendingSlides.Checked;
                        Globals.ThisAddIn.ActiveUser.PPT_Config_Data.IsModified = true;
                    }
                }
                else
                {
                    // Returning to the saved value clears `IsModified` when no other staged field
                    // differs, so nothing is posted.
                    if (_tempUserConfig != null && _tempUserConfig.IsModified)
                    {
                        _tempUserConfig.LectureSlidesConfig.DelayingSendingSlides = checkBox_SendingSlides.Checked;
                        if (RainUserConfig.Equals(Globals.ThisAddIn.ActiveUser.PPT_Config_Data, _tempUserConfig))
                            _tempUserConfig.IsModified = false;
                    }
                }

                if (_tempUserConfig != null && _tempUserConfig.IsModified)
                {
                    // Unlike the speed trackbar, there is no countdown; the save starts right
                    // away.
                    StartSavingtoServer();
                }
            }
            catch (Exception ex)
            {
                checkBox_SendingSlides.CheckedChanged -= checkBox_SendingSlides_CheckedChanged;

                try
                {
                    checkBox_SendingSlides.Checked = Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.DelayingSendingSlides;
                }
                catch (Exception) { }

                checkBox_SendingSlides.CheckedChanged += checkBox_SendingSlides_CheckedChanged;


                MessageBoxManager.Show_InvokeRequired(ex.Message,
                Resources.String_SETTINGS_ERRORMSG_SAVEERROR_TITLE,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            }

            this.Cursor = Cursors.Default;
        }

        // 课件传输分辨率改变
        private void radioButton_Slides_High_CheckedChanged(object sender, EventArgs e)
        {
            _lastControl = radioButton_Slides_High;

            this.Cursor = Cursors.WaitCursor;

            try
            {
                // 更改值，应更改缓存 或服务器(如果已登录)
                if (Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.IsHighResolution_Slides != radioButton_Slides_High.Checked)
                {
                    if (Globals.ThisAddIn.IsLogin)
                    {
                        if (_tempUserConfig == null)
                        {
                            // 初始化
                            _tempUserConfig = new Data.Conf.RainUserConfig();
                            _tempUserConfig.SetProperties(Globals.ThisAddIn.ActiveUser.PPT_Config_Data);
                        }

                        _tempUserConfig.LectureSlidesConfig.IsHighResolution_Slides = radioButton_Slides_High.Checked;
                        _tempUserConfig.IsModified = true;
                    }
                    else
                    {
                        Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.IsHighResolution_Slides = radioButton_Slides_High.Checked;
                        Globals.ThisAddIn.ActiveUser.PPT_Config_Data.IsModified = true;
                    }
                }
                else
                {
                    if (_tempUserConfig != null && _tempUserConfig.IsModified)
                    {
                        _tempUserConfig.LectureSlidesConfig.IsHighResolution_Slides = radioButton_Slides_High.Checked;
                        if (RainUserConfig.Equals(Globals.ThisAddIn.ActiveUser.PPT_Config_Data, _tempUserConfig))
                            _tempUserConfig.IsModified = false;
                    }
                }

                if (_tempUserConfig != null && _tempUserConfig.IsModified)
                {
                    StartSavingtoServer();
                }
            }
            catch (Exception ex)
            {
                // The handler is detached from both resolution radios, since both are hooked to
                // it. Standard is restored from its own `IsStandardResolution_Slides` property.
                radioButton_Slides_High.CheckedChanged -= radioButton_Slides_High_CheckedChanged;
                radioButton_Slides_Standard.CheckedChanged -= radioButton_Slides_High_CheckedChanged;

                try
                {
                    radioButton_Slides_High.Checked = Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.IsHighResolution_Slides;
                    radioButton_Slides_Standard.Checked = Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.IsStandardResolution_Slides;
                }
                catch (Exception) { }

                radioButton_Slides_High.CheckedChanged += radioButton_Slides_High_CheckedChanged;
                radioButton_Slides_Standard.CheckedChanged += radioButton_Slides_High_CheckedChanged;


                MessageBoxManager.Show_InvokeRequired(ex.Message,
                Resources.String_SETTINGS_ERRORMSG_SAVEERROR_TITLE,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            }

            this.Cursor = Cursors.Default;
        }
    } // end of partial
} // end of namespace
