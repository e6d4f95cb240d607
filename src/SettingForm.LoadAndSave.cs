/*
 * Loads the settings form's controls from stored values and writes the user's edits back when the
 * form closes. SettingForm_Load fills the danmaku and slide controls with placeholder values and
 * disabled panels, which InitUserConfig later replaces with the active user's values and enables.
 * InitConfigIndexesUI turns Config.CONFIG_INDEXES into server checkboxes and default radio
 * buttons, and SaveConfigIndexes turns them back into a pipe-separated string kept in the
 * registry. On closing, board values edited in _tempLocalConfig are copied into the add-in's
 * shared LocalConfig, stored in application settings and sent out as a message. Throughout, event
 * handlers are detached before a value is set from code and attached again afterwards, so
 * programmatic changes do not run the user-change logic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Newtonsoft.Json;

using Microsoft.Win32;

using RainData;
using Rain.Conf;
using Rain.Data.Conf;
using RainForms;
using ComboBox = System.Windows.Forms.ComboBox;

namespace Rain
{
    public partial class SettingForm : ShadowForm
    {
        /// <summary>
        /// Brings the two animation radio buttons into line with
        /// Globals.ThisAddIn.LocalShowDanmuAnim. It may be called from any thread. Any exception,
        /// including one from Invoke, is swallowed so that the caller is not disturbed.
        /// </summary>
        internal void ResetShowDanmuAnimUI()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // Invoke blocks until the UI thread has run the nested call. On that thread
                    // InvokeRequired is false, so the call takes the else branch and does the
                    // actual update.
                    this.Invoke((Action)(() => { ResetShowDanmuAnimUI(); }));
                }
                else
                {
                    // Detaching first means that setting Checked from code does not run
                    // radioButton_DanmuAnimOn_CheckedChanged as if the user had clicked. The
                    // handler is attached again at the end of the block.
                    radioButton_DanmuAnimOn.CheckedChanged -= new EventHandler(this.radioButton_DanmuAnimOn_CheckedChanged);
                    // Checked is written only when it differs, which avoids a needless
                    // CheckedChanged on a matching value.
                    if (radioButton_DanmuAnimOn.Checked != Globals.ThisAddIn.LocalShowDanmuAnim)
                    {
                        radioButton_DanmuAnimOn.Checked = Globals.ThisAddIn.LocalShowDanmuAnim;
                    }

                    // The Off button must hold the opposite of the flag, so equality here means it
                    // is wrong. For example, if the flag is true and Off is also checked, Off is
                    // set to false.
                    if (radioButton_DanmuAnimOff.Checked == Globals.ThisAddIn.LocalShowDanmuAnim)
                    {
                        radioButton_DanmuAnimOff.Checked = (!Globals.ThisAddIn.LocalShowDanmuAnim);
                    }
                    radioButton_DanmuAnimOn.CheckedChanged += new EventHandler(this.radioButton_DanmuAnimOn_CheckedChanged);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows the Board tab only when FuncStatus reports both whiteboard and pot support, and
        /// recomputes the tab index fields. -1 in an index field means that tab is absent.
        /// Supported: Board sits at 4 and Servers, if present, at 5. Unsupported: Board is removed
        /// and Servers moves to 4.
        /// </summary>
        private void ResetVisibility_BoardTab()
        {
            if (Conf.FuncStatus.IsWhiteBoardSupported && Conf.FuncStatus.IsPotSupported)
            {
                // Position 4 puts the Board tab after the first four pages. The Contains check
                // stops a second call from inserting the page twice.
                BOARD_TABINDEX = 4;
                if (!tabControl_Settings.TabPages.Contains(this.tabPage_Board))
                {
                    tabControl_Settings.TabPages.Insert(BOARD_TABINDEX, this.tabPage_Board);
                }
                if (tabControl_Settings.TabPages.Contains(this.tabPage_Servers))
                {
                    SERVERS_TABINDEX = BOARD_TABINDEX + 1;
                }
                else
                {
                    SERVERS_TABINDEX = -1;
                }
            }
            else
            {
                if (tabControl_Settings.TabPages.Contains(this.tabPage_Board))
                {
                    // When the tab about to be removed is the selected one, selection moves to the
                    // general tab first, so the user does not end up on whichever page the control
                    // would pick.
                    if (tabControl_Settings.SelectedIndex == BOARD_TABINDEX)
                    {
                        tabControl_Settings.SelectedIndex = GENERAL_TABINDEX;
                    }

                    tabControl_Settings.TabPages.Remove(this.tabPage_Board);
                }
                // The Board index is cleared even when the page was never added, so the field
                // always reflects the current layout.
                BOARD_TABINDEX = -1;

                if (tabControl_Settings.TabPages.Contains(this.tabPage_Servers))
                {
                    // With no Board tab, Servers takes the fourth position that Board would
                    // otherwise have used.
                    SERVERS_TABINDEX = 4;
                }
                else
                {
                    SERVERS_TABINDEX = -1;
                }
            }
        }
         
        /// <summary>
        /// CultureChanged is a static event, so the delegate added in SettingForm_Load would keep
        /// this closed form reachable and keep calling it. Removing the handler here ends that
        /// link.
        /// </summary>
        private void SettingForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }

        /// <summary>
        /// Runs when the form first loads. It settles the shared-desktop flag, refreshes add-in
        /// settings, applies localized text, then puts the user-dependent controls into a disabled
        /// default state until InitUserConfig supplies real values.
        /// </summary>
        private void SettingForm_Load(object sender, EventArgs e)
        {
            // The user-level setting wins. The application-level value is read only when the user
            // value is null or empty.
            string userSpecified_SHARED_DESKTOP = Utils.GetUserSettingsValue("APPSETTING__SHARED_DESKTOP");

            if (String.IsNullOrEmpty(userSpecified_SHARED_DESKTOP))
            {
                userSpecified_SHARED_DESKTOP = Utils.GetAppSettingsValue("SHARED_DESKTOP");
            }

            // The match is case-insensitive, so "TRUE" or "True" sets SharedVersion to true. Null
            // or any other text, such as "1", sets it to false.
            if (userSpecified_SHARED_DESKTOP != null && userSpecified_SHARED_DESKTOP.ToLower() == "true")
            {
                Globals.ThisAddIn.SharedVersion = true;
            }
            else
            {
                Globals.ThisAddIn.SharedVersion = false;
            }

            // These three reads refresh add-in values before InitLocalConfig and the rest of the
            // load run.
            Globals.ThisAddIn.ReadUserSettings_ShowDanmuAnim();
            Globals.ThisAddIn.ReadUserSettings_SlideNavInterval();
            Globals.ThisAddIn.ReadUserSettings_SlideWidth4Export();

            InitLocalConfig();

            // Localized text is applied once now. Subscribing afterwards lets later culture
            // changes reapply it, and SettingForm_FormClosed removes the subscription.
            ApplyResources();
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;

            // These are placeholder values: animation on, middle speed, delayed sending checked
            // and high resolution. Their panels stay disabled until InitUserConfig loads the
            // active user's configuration.
            radioButton_DanmuAnimOn.CheckedChanged -= new EventHandler(this.radioButton_DanmuAnimOn_CheckedChanged);
            radioButton_DanmuAnimOff.Checked = false;
            radioButton_DanmuAnimOn.Checked = true;
            radioButton_DanmuAnimOn.CheckedChanged += new EventHandler(this.radioButton_DanmuAnimOn_CheckedChanged);

            trackBar_DanmuSpeed.Scroll -= new EventHandler(this.trackBar_Speed_Scroll);
            // Value 2 is the middle step, which is why only DanmuSpeedLabel_Middle gets the
            // selected font below.
            trackBar_DanmuSpeed.Value = 2;
            trackBar_DanmuSpeed.Scroll += new EventHandler(this.trackBar_Speed_Scroll);

            DanmuSpeedLabel_Middle.Font = _fontSelected;
            DanmuSpeedLabel_Slow.Font = _fontUnSelected;
            DanmuSpeedLabel_Fast.Font = _fontUnSelected;
            panel_Danmaku.Enabled = false;

            checkBox_SendingSlides.CheckedChanged -= new EventHandler(this.checkBox_SendingSlides_CheckedChanged);
            checkBox_SendingSlides.Checked = true;
            checkBox_SendingSlides.CheckedChanged += new EventHandler(this.checkBox_SendingSlides_CheckedChanged);
            panel_SendingSlides.Enabled = false;

            // Both resolution buttons share radioButton_Slides_High_CheckedChanged, and setting
            // either one would raise it. So the handler is detached from both before either value
            // changes.
            radioButton_Slides_Standard.CheckedChanged -= new EventHandler(this.radioButton_Slides_High_CheckedChanged);
            radioButton_Slides_High.CheckedChanged -= new EventHandler(this.radioButton_Slides_High_CheckedChanged);
            radioButton_Slides_Standard.Checked = false;
            radioButton_Slides_High.Checked = true;
            radioButton_Slides_Standard.CheckedChanged += new EventHandler(this.radioButton_Slides_High_CheckedChanged);
            radioButton_Slides_High.CheckedChanged += new EventHandler(this.radioButton_Slides_High_CheckedChanged);
            panel_SlidesResolution.Enabled = false;

            // Opens the form on the general tab without running the tab-change handler.
            tabControl_Settings.SelectedIndexChanged -= new EventHandler(this.tabControl_Settings_SelectedIndexChanged);
            tabControl_Settings.SelectedIndex = GENERAL_TABINDEX;
            tabControl_Settings.SelectedIndexChanged += new EventHandler(this.tabControl_Settings_SelectedIndexChanged);
        }

        /// <summary>
        /// Rebuilds the servers tab from Config.CONFIG_INDEXES. All handlers are detached, every
        /// optional control is hidden and cleared, each radio button is tagged with its config
        /// index, and then listed indexes are marked. Only indexes 0, 4, 5 and 6 are handled; any
        /// other index falls to default and its controls stay hidden and unchecked. Handlers are
        /// attached again only at the end, so none of these assignments fire them.
        /// </summary>
        private void InitConfigIndexesUI()
        {
            ServerCheckBox_Hetang.CheckedChanged -= new EventHandler(this.ServerCheckBox_Hetang_CheckedChanged);
            ServerCheckBox_Changjiang.CheckedChanged -= new EventHandler(this.ServerCheckBox_Changjiang_CheckedChanged);
            ServerCheckBox_Huanghe.CheckedChanged -= new EventHandler(this.ServerCheckBox_Huanghe_CheckedChanged);
            ServerCheckBox_Thunder.CheckedChanged -= new EventHandler(this.ServerCheckBox_Thunder_CheckedChanged);
            ServerCheckBox_Cloud.CheckedChanged -= new EventHandler(this.ServerCheckBox_Cloud_CheckedChanged);
            ServerCheckBox_Global.CheckedChanged -= new EventHandler(this.ServerCheckBox_Global_CheckedChanged);
            ServerCheckBox_Wind.CheckedChanged -= new EventHandler(this.ServerCheckBox_Wind_CheckedChanged);
            ServerCheckBox_Banana.CheckedChanged -= new EventHandler(this.ServerCheckBox_Banana_CheckedChanged);
            ServerCheckBox_AliCloudDev.CheckedChanged -= new EventHandler(this.ServerCheckBox_AliCloudDev_CheckedChanged);
            ServerCheckBox_HetangEKS.CheckedChanged -= new EventHandler(this.ServerCheckBox_HetangEKS_CheckedChanged);
            ServerCheckBox_ChangjiangEKS.CheckedChanged -= new EventHandler(this.ServerCheckBox_ChangjiangEKS_CheckedChanged);
            ServerCheckBox_HuangheEKS.CheckedChanged -= new EventHandler(this.ServerCheckBox_HuangheEKS_CheckedChanged);
            ServerCheckBox_GuangcaiEKS.CheckedChanged -= new EventHandler(this.ServerCheckBox_GuangcaiEKS_CheckedChanged);
            ServerCheckBox_Guangcai.CheckedChanged -= new EventHandler(this.ServerCheckBox_Guangcai_CheckedChanged);

            ServerRadioBtn_Rain.Click -= new EventHandler(this.ServerRadioBtn_Rain_Click);
            ServerRadioBtn_Hetang.Click -= new EventHandler(this.ServerRadioBtn_Hetang_Click);
            ServerRadioBtn_Changjiang.Click -= new EventHandler(this.ServerRadioBtn_Changjiang_Click);
            ServerRadioBtn_Huanghe.Click -= new EventHandler(this.ServerRadioBtn_Huanghe_Click);
            ServerRadioBtn_Thunder.Click -= new EventHandler(this.ServerRadioBtn_Thunder_Click);
            ServerRadioBtn_Cloud.Click -= new EventHandler(this.ServerRadioBtn_Cloud_Click);
            ServerRadioBtn_Global.Click -= new EventHandler(this.ServerRadioBtn_Global_Click);
            ServerRadioBtn_Wind.Click -= new EventHandler(this.ServerRadioBtn_Wind_Click);
            ServerRadioBtn_Banana.Click -= new EventHandler(this.ServerRadioBtn_Banana_Click);
            ServerRadioBtn_AliCloudDev.Click -= new EventHandler(this.ServerRadioBtn_AliCloudDev_Click);
            ServerRadioBtn_HetangEKS.Click -= new EventHandler(this.ServerRadioBtn_HetangEKS_Click);
            ServerRadioBtn_ChangjiangEKS.Click -= new EventHandler(this.ServerRadioBtn_ChangjiangEKS_Click);
            ServerRadioBtn_HuangheEKS.Click -= new EventHandler(this.ServerRadioBtn_HuangheEKS_Click);
            ServerRadioBtn_GuangcaiEKS.Click -= new EventHandler(this.ServerRadioBtn_GuangcaiEKS_Click);
            ServerRadioBtn_Guangcai.Click -= new EventHandler(this.ServerRadioBtn_Guangcai_Click);

            ServerCheckBox_Guangcai.Visible = false;
            ServerCheckBox_Talreria.Visible = false;
            ServerCheckBox_Thunder.Visible = false;
            ServerCheckBox_Cloud.Visible = false;
            ServerCheckBox_Global.Visible = false;
            ServerCheckBox_Wind.Visible = false;
            ServerCheckBox_Banana.Visible = false;
            ServerCheckBox_AliCloudDev.Visible = false;
            ServerCheckBox_HetangEKS.Visible = false;
            ServerCheckBox_ChangjiangEKS.Visible = false;
            ServerCheckBox_HuangheEKS.Visible = false;
            ServerCheckBox_GuangcaiEKS.Visible = false;
            ServerCheckBox_AliCloud1.Visible = false;
            ServerCheckBox_AliCloud2.Visible = false;

            // Index 0 is always on and cannot be unticked, which matches SaveConfigIndexes always
            // adding 0 to the saved list.
            ServerCheckBox_Rain.Checked = true;
            ServerCheckBox_Rain.Enabled = false;
            ServerRadioBtn_Rain.Visible = true;

            ServerCheckBox_Thunder.Checked = false;
            ServerCheckBox_Cloud.Checked = false;
            ServerCheckBox_Global.Checked = false;
            ServerCheckBox_Wind.Checked = false;
            ServerCheckBox_Banana.Checked = false;
            ServerCheckBox_AliCloudDev.Checked = false;
            ServerCheckBox_Hetang.Checked = false;
            ServerCheckBox_Changjiang.Checked = false;
            ServerCheckBox_Huanghe.Checked = false;
            ServerCheckBox_HetangEKS.Checked = false;
            ServerCheckBox_ChangjiangEKS.Checked = false;
            ServerCheckBox_HuangheEKS.Checked = false;
            ServerCheckBox_GuangcaiEKS.Checked = false;
            ServerCheckBox_Guangcai.Checked = false;

            ServerCheckBox_AliCloud1.Checked = false;
            ServerCheckBox_AliCloud2.Checked = false;
            ServerCheckBox_Talreria.Checked = false;

            ServerRadioBtn_Hetang.Visible = false;
            ServerRadioBtn_Changjiang.Visible = false;
            ServerRadioBtn_Huanghe.Visible = false;
            ServerRadioBtn_Guangcai.Visible = false;
            ServerRadioBtn_Guangcai.Visible = false;
            ServerRadioBtn_Thunder.Visible = false;
            ServerRadioBtn_Cloud.Visible = false;
            ServerRadioBtn_Global.Visible = false;
            ServerRadioBtn_Wind.Visible = false;
            ServerRadioBtn_Banana.Visible = false;
            ServerRadioBtn_AliCloudDev.Visible = false;
            ServerRadioBtn_HetangEKS.Visible = false;
            ServerRadioBtn_ChangjiangEKS.Visible = false;
            ServerRadioBtn_HuangheEKS.Visible = false;
            ServerRadioBtn_GuangcaiEKS.Visible = false;

            // Every radio button starts unchecked, so a default is shown only when the loop below
            // finds the specified default index among CONFIG_INDEXES.
            ServerRadioBtn_Rain.Checked = false;
            ServerRadioBtn_Hetang.Checked = false;
            ServerRadioBtn_Changjiang.Checked = false;
            ServerRadioBtn_Huanghe.Checked = false;
            ServerRadioBtn_Guangcai.Checked = false;
            ServerRadioBtn_Thunder.Checked = false;
            ServerRadioBtn_Cloud.Checked = false;
            ServerRadioBtn_Global.Checked = false;
            ServerRadioBtn_Wind.Checked = false;
            ServerRadioBtn_Banana.Checked = false;
            ServerRadioBtn_AliCloudDev.Checked = false;
            ServerRadioBtn_HetangEKS.Checked = false;
            ServerRadioBtn_ChangjiangEKS.Checked = false;
            ServerRadioBtn_HuangheEKS.Checked = false;
            ServerRadioBtn_GuangcaiEKS.Checked = false;

            // Tag stores the config index each radio button stands for. These are the same numbers
            // used in the switch below and in SaveConfigIndexes, for example Hetang 4, Changjiang
            // 5 and Huanghe 6.
            ServerRadioBtn_Rain.Tag = 0;
            ServerRadioBtn_Hetang.Tag = 4;
            ServerRadioBtn_Changjiang.Tag = 5;
            ServerRadioBtn_Huanghe.Tag = 6;
            ServerRadioBtn_Guangcai.Tag = 14;
            ServerRadioBtn_Thunder.Tag = 1;
            ServerRadioBtn_Cloud.Tag = 2;
            ServerRadioBtn_Global.Tag = 3;
            ServerRadioBtn_Wind.Tag = 7;
            ServerRadioBtn_Banana.Tag = 8;
            ServerRadioBtn_AliCloudDev.Tag = 9;
            ServerRadioBtn_HetangEKS.Tag = 10;
            ServerRadioBtn_ChangjiangEKS.Tag = 11;
            ServerRadioBtn_HuangheEKS.Tag = 12;
            ServerRadioBtn_GuangcaiEKS.Tag = 13;

            // For example, with CONFIG_INDEXES {0, 5} and a specified DEFAULT_CONFIG_INDEX of 5,
            // the Changjiang checkbox is checked and its radio button becomes visible and checked.
            // Hetang and Huanghe stay unchecked and hidden, and the index-0 radio button stays
            // visible but unchecked.
            foreach (int configIndex in Config.CONFIG_INDEXES)
            {
                switch (configIndex)
                {
                    case 0:
                        // The index-0 radio button is always visible, so it only needs checking
                        // when it is the specified default.
                        if (Config.IsDefaultConfigIndexSpecified && Config.DEFAULT_CONFIG_INDEX == 0)
                        {
                            ServerRadioBtn_Rain.Checked = true;
                        }
                        break;
                    case 5:
                        ServerCheckBox_Changjiang.Checked = true;
                        ServerRadioBtn_Changjiang.Visible = true;
                        if (Config.IsDefaultConfigIndexSpecified && Config.DEFAULT_CONFIG_INDEX == 5)
                        {
                            ServerRadioBtn_Changjiang.Checked = true;
                        }
                        break;
                    case 6:
                        ServerCheckBox_Huanghe.Checked = true;
                        ServerRadioBtn_Huanghe.Visible = true;
                        if (Config.IsDefaultConfigIndexSpecified && Config.DEFAULT_CONFIG_INDEX == 6)
                        {
                            ServerRadioBtn_Huanghe.Checked = true;
                        }
                        break;
                    case 4:
                        ServerCheckBox_Hetang.Checked = true;
                        ServerRadioBtn_Hetang.Visible = true;
                        if (Config.IsDefaultConfigIndexSpecified && Config.DEFAULT_CONFIG_INDEX == 4)
                        {
                            ServerRadioBtn_Hetang.Checked = true;
                        }
                        break;
                    default:
                        break;
                }
            }

            // Seeds the pending default with the current value. SaveConfigIndexes recomputes it
            // from the radio buttons before comparing.
            _newDefaultConfigIndex = ConfigHelper.CurDefaultConfigIndexValue;

            // Attached only after all programmatic changes above, so the user's later clicks are
            // the only things that reach these handlers.
            ServerCheckBox_Hetang.CheckedChanged += new EventHandler(this.ServerCheckBox_Hetang_CheckedChanged);
            ServerCheckBox_Changjiang.CheckedChanged += new EventHandler(this.ServerCheckBox_Changjiang_CheckedChanged);
            ServerCheckBox_Huanghe.CheckedChanged += new EventHandler(this.ServerCheckBox_Huanghe_CheckedChanged);
            ServerCheckBox_Thunder.CheckedChanged += new EventHandler(this.ServerCheckBox_Thunder_CheckedChanged);
            ServerCheckBox_Cloud.CheckedChanged += new EventHandler(this.ServerCheckBox_Cloud_CheckedChanged);
            ServerCheckBox_Global.CheckedChanged += new EventHandler(this.ServerCheckBox_Global_CheckedChanged);
            ServerCheckBox_Wind.CheckedChanged += new EventHandler(this.ServerCheckBox_Wind_CheckedChanged);
            ServerCheckBox_Banana.CheckedChanged += new EventHandler(this.ServerCheckBox_Banana_CheckedChanged);
            ServerCheckBox_AliCloudDev.CheckedChanged += new EventHandler(this.ServerCheckBox_AliCloudDev_CheckedChanged);
            ServerCheckBox_HetangEKS.CheckedChanged += new EventHandler(this.ServerCheckBox_HetangEKS_CheckedChanged);
            ServerCheckBox_ChangjiangEKS.CheckedChanged += new EventHandler(this.ServerCheckBox_ChangjiangEKS_CheckedChanged);
            ServerCheckBox_HuangheEKS.CheckedChanged += new EventHandler(this.ServerCheckBox_HuangheEKS_CheckedChanged);
            ServerCheckBox_GuangcaiEKS.CheckedChanged += new EventHandler(this.ServerCheckBox_GuangcaiEKS_CheckedChanged);
            ServerCheckBox_Guangcai.CheckedChanged += new EventHandler(this.ServerCheckBox_Guangcai_CheckedChanged);

            ServerRadioBtn_Rain.Click += new EventHandler(this.ServerRadioBtn_Rain_Click);
            ServerRadioBtn_Hetang.Click += new EventHandler(this.ServerRadioBtn_Hetang_Click);
            ServerRadioBtn_Changjiang.Click += new EventHandler(this.ServerRadioBtn_Changjiang_Click);
            ServerRadioBtn_Huanghe.Click += new EventHandler(this.ServerRadioBtn_Huanghe_Click);
            ServerRadioBtn_Thunder.Click += new EventHandler(this.ServerRadioBtn_Thunder_Click);
            ServerRadioBtn_Cloud.Click += new EventHandler(this.ServerRadioBtn_Cloud_Click);
            ServerRadioBtn_Global.Click += new EventHandler(this.ServerRadioBtn_Global_Click);
            ServerRadioBtn_Wind.Click += new EventHandler(this.ServerRadioBtn_Wind_Click);
            ServerRadioBtn_Banana.Click += new EventHandler(this.ServerRadioBtn_Banana_Click);
            ServerRadioBtn_AliCloudDev.Click += new EventHandler(this.ServerRadioBtn_AliCloudDev_Click);
            ServerRadioBtn_HetangEKS.Click += new EventHandler(this.ServerRadioBtn_HetangEKS_Click);
            ServerRadioBtn_ChangjiangEKS.Click += new EventHandler(this.ServerRadioBtn_ChangjiangEKS_Click);
            ServerRadioBtn_HuangheEKS.Click += new EventHandler(this.ServerRadioBtn_HuangheEKS_Click);
            ServerRadioBtn_GuangcaiEKS.Click += new EventHandler(this.ServerRadioBtn_GuangcaiEKS_Click);
            ServerRadioBtn_Guangcai.Click += new EventHandler(this.ServerRadioBtn_Guangcai_Click);
        }

        /// <summary>
        /// Closing does three things in order: commit board edits, save the server list and
        /// default, then either cancel the close while a save is running or stop the countdown and
        /// close the preview. Each step is wrapped separately, so a failure in one does not stop
        /// the next.
        /// </summary>
        private void SettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // save board config
            try
            {
                // Collects whether any setting changed, so Properties.Settings.Default.Save runs
                // at most once.
                bool settingsChanged = false;
                // Each of the four blocks follows the same rule. The edited value is copied into
                // LocalConfig when it differs, and it is written to settings only when it also
                // differs from the device value and from the stored string. For example, if temp
                // PenSize is 3, the current value 2 and the device value 2, LocalConfig becomes 3
                // and "3" is stored. If temp equals the device value instead, LocalConfig is
                // updated but the stored string is left as it was.
                if (Globals.ThisAddIn.LocalConfig.BoardConfig.PotBtnType_Display != _tempLocalConfig.BoardConfig.PotBtnType_Display)
                {
                    Globals.ThisAddIn.LocalConfig.BoardConfig.PotBtnType_Display = _tempLocalConfig.BoardConfig.PotBtnType_Display;
                    if (Globals.ThisAddIn.LocalConfig.BoardConfig.PotBtnType_Display != Globals.ThisAddIn.LocalConfig.BoardConfig.PotBtnType_Device)
                    {
                        string value = Globals.ThisAddIn.LocalConfig.BoardConfig.PotBtnType_Display.ToString();
                        if (value != Properties.Settings.Default.BOARDSETTING_BTNTYPE)
                        {
                            Properties.Settings.Default.BOARDSETTING_BTNTYPE = value;
                            settingsChanged = true;
                        }
                    }
                }

                if (Globals.ThisAddIn.LocalConfig.BoardConfig.PotFrameAngle_Display != _tempLocalConfig.BoardConfig.PotFrameAngle_Display)
                {
                    Globals.ThisAddIn.LocalConfig.BoardConfig.PotFrameAngle_Display = _tempLocalConfig.BoardConfig.PotFrameAngle_Display;
                    if (Globals.ThisAddIn.LocalConfig.BoardConfig.PotFrameAngle_Display != Globals.ThisAddIn.LocalConfig.BoardConfig.PotFrameAngle_Device)
                    {
                        string value = Globals.ThisAddIn.LocalConfig.BoardConfig.PotFrameAngle_Display.ToString();
                        if (value != Properties.Settings.Default.BOARDSETTING_DIRECTION)
                        {
                            Properties.Settings.Default.BOARDSETTING_DIRECTION = value;
                            settingsChanged = true;
                        }
                    }
                }

                if (Globals.ThisAddIn.LocalConfig.BoardConfig.PotEraserThreshold_Display != _tempLocalConfig.BoardConfig.PotEraserThreshold_Display)
                {
                    Globals.ThisAddIn.LocalConfig.BoardConfig.PotEraserThreshold_Display = _tempLocalConfig.BoardConfig.PotEraserThreshold_Display;
                    if (Globals.ThisAddIn.LocalConfig.BoardConfig.PotEraserThreshold_Display != Globals.ThisAddIn.LocalConfig.BoardConfig.PotEraserThreshold_Device)
                    {
                        string value = Globals.ThisAddIn.LocalConfig.BoardConfig.PotEraserThreshold_Display.ToString();
                        if (value != Properties.Settings.Default.BOARDSETTING_ERASERTHRESHOLD)
                        {
                            Properties.Settings.Default.BOARDSETTING_ERASERTHRESHOLD = value;
                            settingsChanged = true;
                        }
                    }
                }

                if (Globals.ThisAddIn.LocalConfig.BoardConfig.PotPenSize_Display != _tempLocalConfig.BoardConfig.PotPenSize_Display)
                {
                    Globals.ThisAddIn.LocalConfig.BoardConfig.PotPenSize_Display = _tempLocalConfig.BoardConfig.PotPenSize_Display;
                    if (Globals.ThisAddIn.LocalConfig.BoardConfig.PotPenSize_Display != Globals.ThisAddIn.LocalConfig.BoardConfig.PotPenSize_Device)
                    {
                        string value = Globals.ThisAddIn.LocalConfig.BoardConfig.PotPenSize_Display.ToString();
                        if (value != Properties.Settings.Default.BOARDSETTING_PENSIZE)
                        {
                            Properties.Settings.Default.BOARDSETTING_PENSIZE = value;
                            settingsChanged = true;
                        }
                    }
                }

                if (settingsChanged)
                {
                    Properties.Settings.Default.Save();
                }

                // The whole LocalConfig is sent as a JSON string, whether or not anything changed
                // above. Any exception in this block, including one from sending, is swallowed, so
                // closing still goes on to save the server indexes.
                Globals.ThisAddIn.RainMessager.WSSendQ(new { type = "updatelocalconfig", from = "addin", data = Newtonsoft.Json.JsonConvert.SerializeObject(Globals.ThisAddIn.LocalConfig) }, false);
            }
            catch
            {
            }

            // This runs before the _saving check, so the server list and default are saved even
            // when the close is cancelled below.
            SaveConfigIndexes();

            try
            {
                // While a save to the server is running the form refuses to close. It shows an
                // error and sets e.Cancel, so the form stays open.
                if (_saving)
                {
                    System.Windows.Forms.MessageBoxManager.Show_InvokeRequired(
                        RainData.Properties.Resources.String_SETTINGS_ERRORMSG_CANNOTCLOSEWHENSAVING_MESSAGE, RainData.Properties.Resources.String_SETTINGS_ERRORMSG_CANNOTCLOSEWHENSAVING_TITLE,
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                    e.Cancel = true;
                }
                else
                {
                    // Stopping the countdown timer keeps it from ticking after the form has gone.
                    if (CountDown_SavingToServer.Enabled)
                    {
                        CountDown_SavingToServer.Stop();
                    }
                    CloseDanmakuPreview();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Turns the server checkboxes and radio buttons into the stored config-index list and
        /// default index. It does nothing when the servers tab is not shown. The list and the
        /// default are saved in separate try blocks, so a failure saving the list does not stop the
        /// default from being saved.
        /// </summary>
        private void SaveConfigIndexes()
        {
            if (!tabControl_Settings.TabPages.Contains(this.tabPage_Servers))
                return;

            try
            {
                // SortedList keeps keys in ascending order, so the same selection always yields
                // the same string. Each index is added once, since every Add uses a different key.
                SortedList<int, int> configIndexes = new SortedList<int, int>();
                configIndexes.Add(0, 0);
                if (ServerCheckBox_Hetang.Checked)
                {
                    configIndexes.Add(4, 4);
                }
                if (ServerCheckBox_Changjiang.Checked)
                {
                    configIndexes.Add(5, 5);
                }
                if (ServerCheckBox_Huanghe.Checked)
                {
                    configIndexes.Add(6, 6);
                }

                // For example, with Hetang and Huanghe checked the values are [0, 4, 6]. The loop
                // builds "|0|4|6" and removing the first character gives "0|4|6".
                var newConfigIndexes = configIndexes.Values.ToArray();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < newConfigIndexes.Length; i++)
                {
                    sb.Append("|");
                    sb.Append(newConfigIndexes[i]);
                }
                // Index 0 is always added, so the builder is never empty here. The guard only
                // protects the Remove call.
                if (sb.Length > 0)
                {
                    sb.Remove(0, 1);
                }
                string newConfigIndexesStr = sb.ToString();

                // Comparing with the current string means that an unchanged selection writes
                // nothing and triggers no switch or broadcast.
                if (!string.Equals(newConfigIndexesStr, ConfigHelper.CurConfigIndexesStr, StringComparison.OrdinalIgnoreCase))
                {
                    // 通知其他窗口和客户端，连接的服务列表发生变化
                    Config.CONFIG_INDEXES = newConfigIndexes;

                    // The list string and a UTC timestamp are written to the registry. In the
                    // format string, T and Z are not format specifiers and are copied literally,
                    // giving for example "…T08:30:00Z".
                    RegistryHelpers.SetRegistryValue("Software\\RainClassroom", "ConfigIndexes", RegistryValueKind.String, newConfigIndexesStr);
                    RegistryHelpers.SetRegistryValue("Software\\RainClassroom", "ConfigIndexesDateTime", RegistryValueKind.String, DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                    ConfigHelper.CurConfigIndexesStr = newConfigIndexesStr;

                    // The add-in's switch buttons are rebuilt from the new list before the current
                    // index is checked against it.
                    Globals.ThisAddIn.ResetSwitchBtnsOfConfigIndexes();

                    // When GetValidConfigIndex returns an index other than the current one, the
                    // add-in switches to it. Otherwise the unchanged current index is sent
                    // together with the new list string.
                    int validConfigIndex = ConfigHelper.GetValidConfigIndex(Config.CONFIG_INDEXES, Config.CONFIG_INDEX);
                    if (validConfigIndex != Config.CONFIG_INDEX)
                    {
                        Globals.ThisAddIn.SwitchConfigIndex(validConfigIndex, false);
                    }
                    else
                    {
                        if (Globals.ThisAddIn.RainMessager != null)
                        {
                            Globals.ThisAddIn.RainMessager.WSSendQ(new { type = "switchconfigindex", configIndex = Config.CONFIG_INDEX, configIndexes = ConfigHelper.CurConfigIndexesStr }, false);
                        }
                    }
                }
            }
            catch
            { }

            try
            {
                // -1 stands for no default when no radio button is checked. The checks run in the
                // order 0, 4, 5, 6, so if several were checked the last one would win; with only
                // Changjiang checked the result is 5.
                _newDefaultConfigIndex = -1;

                if (ServerRadioBtn_Rain.Checked)
                {
                    _newDefaultConfigIndex = 0;
                }
                if (ServerRadioBtn_Hetang.Checked)
                {
                    _newDefaultConfigIndex = 4;
                }
                if (ServerRadioBtn_Changjiang.Checked)
                {
                    _newDefaultConfigIndex = 5;
                }
                if (ServerRadioBtn_Huanghe.Checked)
                {
                    _newDefaultConfigIndex = 6;
                }

                // The registry is written only on change, and that includes writing -1 when a
                // previously set default has been cleared.
                if (ConfigHelper.CurDefaultConfigIndexValue != _newDefaultConfigIndex)
                {
                    ConfigHelper.SetDefaultConfigIndexReg(_newDefaultConfigIndex);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes all four board display values to application settings, comparing each only with
        /// its stored string. Unlike the closing path, it stores a value even when it equals the
        /// device value. Save runs once at most, and any exception is swallowed.
        /// </summary>
        internal static void SaveBoardConfig()
        {
            try
            {
                bool settingsChanged = false;
                string value = Globals.ThisAddIn.LocalConfig.BoardConfig.PotBtnType_Display.ToString();
                if (value != Properties.Settings.Default.BOARDSETTING_BTNTYPE)
                {
                    Properties.Settings.Default.BOARDSETTING_BTNTYPE = value;
                    settingsChanged = true;
                }

                value = Globals.ThisAddIn.LocalConfig.BoardConfig.PotFrameAngle_Display.ToString();
                if (value != Properties.Settings.Default.BOARDSETTING_DIRECTION)
                {
                    Properties.Settings.Default.BOARDSETTING_DIRECTION = value;
                    settingsChanged = true;
                }

                value = Globals.ThisAddIn.LocalConfig.BoardConfig.PotEraserThreshold_Display.ToString();
                if (value != Properties.Settings.Default.BOARDSETTING_ERASERTHRESHOLD)
                {
                    Properties.Settings.Default.BOARDSETTING_ERASERTHRESHOLD = value;
                    settingsChanged = true;
                }

                value = Globals.ThisAddIn.LocalConfig.BoardConfig.PotPenSize_Display.ToString();
                if (value != Properties.Settings.Default.BOARDSETTING_PENSIZE)
                {
                    Properties.Settings.Default.BOARDSETTING_PENSIZE = value;
                    settingsChanged = true;
                }

                if (settingsChanged)
                {
                    Properties.Settings.Default.Save();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Setting DialogResult closes a form shown with ShowDialog, which runs
        /// SettingForm_FormClosing and its saves.
        /// </summary>
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Swaps in the hover image; CloseBtn_MouseLeave puts back the normal one.
        /// </summary>
        private void CloseBtn_MouseEnter(object sender, EventArgs e)
        {
            CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog_hover;
        }

        private void CloseBtn_MouseLeave(object sender, EventArgs e)
        {
            CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog;
        }


        /// <summary>
        /// Loads the active user's configuration into the danmaku and slide controls and enables
        /// their panels, replacing the placeholders set in SettingForm_Load.
        /// Globals.ThisAddIn.ActiveUser and its PPT_Config_Data must be set before this is called.
        /// Each value is assigned with its handler detached, so loading does not count as a user
        /// edit.
        /// </summary>
        internal void InitUserConfig()
        {
            RainUserConfig userConfig = Globals.ThisAddIn.ActiveUser.PPT_Config_Data;

            panel_Danmaku.Enabled = true;
            radioButton_DanmuAnimOn.CheckedChanged -= new EventHandler(this.radioButton_DanmuAnimOn_CheckedChanged);
            // Off is set before On and always to the opposite value, so the pair ends up
            // consistent whichever value ShowAnim holds.
            radioButton_DanmuAnimOff.Checked = !userConfig.DanmakuConfig.ShowAnim;
            radioButton_DanmuAnimOn.Checked = userConfig.DanmakuConfig.ShowAnim;
            radioButton_DanmuAnimOn.CheckedChanged += new EventHandler(this.radioButton_DanmuAnimOn_CheckedChanged);

            trackBar_DanmuSpeed.Scroll -= new EventHandler(this.trackBar_Speed_Scroll);
            // TrackBar.Value throws ArgumentOutOfRangeException for a value outside
            // Minimum..Maximum, so SpeedIndex must fall within the bar's range.
            trackBar_DanmuSpeed.Value = userConfig.DanmakuConfig.SpeedIndex;
            trackBar_DanmuSpeed.Scroll += new EventHandler(this.trackBar_Speed_Scroll);

            // Only a value of 1 ticks the emoji checkbox. Any other value leaves it in its current
            // state rather than clearing it.
            if (userConfig.show_emoji == 1)
            {
                chk_DisplayEmoji.CheckedChanged -= new EventHandler(DisplayEmoji_CheckedChanged);
                chk_DisplayEmoji.Checked = true;
                chk_DisplayEmoji.CheckedChanged += new EventHandler(DisplayEmoji_CheckedChanged);
            }

            panel_SendingSlides.Enabled = true;
            checkBox_SendingSlides.CheckedChanged -= new EventHandler(this.checkBox_SendingSlides_CheckedChanged);
            checkBox_SendingSlides.Checked = userConfig.LectureSlidesConfig.DelayingSendingSlides;
            checkBox_SendingSlides.CheckedChanged += new EventHandler(this.checkBox_SendingSlides_CheckedChanged);

            panel_SlidesResolution.Enabled = true;
            radioButton_Slides_Standard.CheckedChanged -= new EventHandler(this.radioButton_Slides_High_CheckedChanged);
            radioButton_Slides_High.CheckedChanged -= new EventHandler(this.radioButton_Slides_High_CheckedChanged);
            // The two radio buttons are set from separate properties, IsStandardResolution_Slides
            // and IsHighResolution_Slides, with both shared handlers detached, so neither
            // assignment fires radioButton_Slides_High_CheckedChanged.
            radioButton_Slides_Standard.Checked = userConfig.LectureSlidesConfig.IsStandardResolution_Slides;
            radioButton_Slides_High.Checked = userConfig.LectureSlidesConfig.IsHighResolution_Slides;
            radioButton_Slides_Standard.CheckedChanged += new EventHandler(this.radioButton_Slides_High_CheckedChanged);
            radioButton_Slides_High.CheckedChanged += new EventHandler(this.radioButton_Slides_High_CheckedChanged);
        }
    }
}
