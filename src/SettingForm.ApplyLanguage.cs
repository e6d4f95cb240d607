/*
 * Re-applies the settings form's localized resources for the current resource culture while
 * keeping the form's live state. ApplyLanguage first suspends layout on every container. It then
 * pushes resource values onto each control, tab by tab. For each control whose Checked, Enabled,
 * Visible, Value or SelectedIndex the resources could overwrite, it saves that state, detaches the
 * change handler where one is wired, applies the resources, restores the state and reattaches the
 * handler. After layout resumes, two checkboxes are re-synced from their external sources and
 * helper methods rebuild the board and config-index parts. An exception during the pass is
 * swallowed, and the steps after it are left undone.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows;

using RainData;
using RainUtils;
using RainWindows;
using RainData.HttpUtility;
using static RainUtils.UIAccessHelper;

namespace Rain
{
    public partial class SettingForm : RainForms.ShadowForm
    {
        /// <summary>
        /// Runs on an already-built form. It redoes the localized part of designer initialization
        /// instead of recreating controls, so fields, event subscriptions and current choices
        /// survive a language change. Each call names its resource key explicitly, so renaming a
        /// control means changing its key string here as well.
        /// </summary>
        private void ApplyLanguage()
        {
            // The whole pass sits in one try with an empty catch. If any step throws, the pass
            // stops there, every later step is skipped and nothing is reported to the caller. Code
            // added after a step must not assume that step ran.
            try
            {
                // The manager reads the resources generated for SettingForm. A key missing for the
                // chosen culture falls back to the neutral resources, so a partial translation
                // still applies.
                ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingForm));
                // Every ApplyResources call below passes this culture explicitly rather than using
                // the thread's UI culture, so the form follows the culture held by
                // ResourcesManager.
                System.Globalization.CultureInfo currentCulture = ResourcesManager.CurrentResourcesCulture;
                // Layout is suspended on each container before any property changes, mirroring
                // designer initialization, so sizes and locations from the resources don't cause a
                // relayout per control. Each SuspendLayout and BeginInit here has a matching
                // ResumeLayout or EndInit near the end.
                tabPage_Danmaku.SuspendLayout();
                panel_Danmaku.SuspendLayout();
                panel_ShowDanmuAnim.SuspendLayout();
                ((ISupportInitialize)loadingPictureBox_Danmu).BeginInit();
                ((ISupportInitialize)trackBar_DanmuSpeed).BeginInit();
                tabPage_General.SuspendLayout();
                panel_General.SuspendLayout();
                tabControl_Settings.SuspendLayout();
                tabPage_LectureSlides.SuspendLayout();
                panel_SlidesResolution.SuspendLayout();
                panel_SendingSlides.SuspendLayout();
                tabPage_Language.SuspendLayout();
                panel_Language.SuspendLayout();
                tabPage_Board.SuspendLayout();
                panel_Board.SuspendLayout();
                panel_DefaultWndState.SuspendLayout();
                panel_EraserThreshold.SuspendLayout();
                TrackPanel_EraserThreshold.SuspendLayout();
                ((ISupportInitialize)TrackCtrlCursorPicBox).BeginInit();
                ValuePanel_EraserThreshold.SuspendLayout();
                panel_FrameAngle.SuspendLayout();
                ((ISupportInitialize)pictureBox_Direction_lt3).BeginInit();
                ((ISupportInitialize)pictureBox_Direction_rb2).BeginInit();
                ((ISupportInitialize)pictureBox_Direction_rt1).BeginInit();
                ((ISupportInitialize)pictureBox_Direction_lb0).BeginInit();
                panel_BtnType.SuspendLayout();
                tabPage_Servers.SuspendLayout();
                panel_Servers.SuspendLayout();
                MainPanel.SuspendLayout();
                // The form itself is suspended last and resumed last, so the final layout pass
                // covers every child.
                SuspendLayout();

                // 正文标签页 Danmaku
                resources.ApplyResources(tabPage_Danmaku, "tabPage_Danmaku", currentCulture);
                // ApplyResources can set Enabled to the stored designer value, so the Danmaku
                // panel's current enabled state is saved here and written back after its children
                // are localized.
                bool old = panel_Danmaku.Enabled;
                resources.ApplyResources(panel_Danmaku, "panel_Danmaku", currentCulture);
                resources.ApplyResources(panel_ShowDanmuAnim, "panel_ShowDanmuAnim", currentCulture);
                resources.ApplyResources(radioButton_DanmuAnimOff, "radioButton_DanmuAnimOff", currentCulture);
                resources.ApplyResources(radioButton_DanmuAnimOn, "radioButton_DanmuAnimOn", currentCulture);
                resources.ApplyResources(label_ShowDanmuAnim, "label_ShowDanmuAnim", currentCulture);
                resources.ApplyResources(TipsLabel_Danmu, "TipsLabel_Danmu", currentCulture);
                resources.ApplyResources(loadingPictureBox_Danmu, "loadingPictureBox_Danmu", currentCulture);
                // Hidden after the resources are applied, whatever they store, so a language
                // switch never leaves the loading indicator showing.
                loadingPictureBox_Danmu.Visible = false;
                resources.ApplyResources(chk_DisplayEmoji, "chk_DisplayEmoji", currentCulture);
                resources.ApplyResources(SaveMessageLabel_Danmu, "SaveMessageLabel_Danmu", currentCulture);
                // The save message is hidden and its resource text discarded, so a confirmation
                // shown in the previous language does not remain on screen after the switch.
                SaveMessageLabel_Danmu.Visible = false;
                SaveMessageLabel_Danmu.Text = "";
                resources.ApplyResources(DanmuSpeedLabel_Fast, "DanmuSpeedLabel_Fast", currentCulture);
                resources.ApplyResources(DanmuSpeedLabel_Middle, "DanmuSpeedLabel_Middle", currentCulture);
                resources.ApplyResources(DanmuSpeedLabel_Slow, "DanmuSpeedLabel_Slow", currentCulture);
                // The Scroll handler is detached so restoring the position does not run it, and
                // the position is saved because the resources can reset Value to its designer
                // default.
                trackBar_DanmuSpeed.Scroll -= trackBar_Speed_Scroll;
                int tempSpeedValue = trackBar_DanmuSpeed.Value;
                resources.ApplyResources(trackBar_DanmuSpeed, "trackBar_DanmuSpeed", currentCulture);
                // Worked case: the bar sits at 3 and the resources store 2; ApplyResources moves
                // it to 2 and this line puts 3 back. The saved value must lie within the Minimum
                // and Maximum the resources applied, otherwise TrackBar throws and the outer catch
                // ends the pass.
                trackBar_DanmuSpeed.Value = tempSpeedValue;
                trackBar_DanmuSpeed.Scroll += trackBar_Speed_Scroll;
                resources.ApplyResources(label_DanmuSpeed, "label_DanmuSpeed", currentCulture);

                // Restored only after all Danmaku children are done, so a disabled panel stays
                // disabled even if the resource pass enabled it.
                if (panel_Danmaku.Enabled != old)
                {
                    panel_Danmaku.Enabled = old;
                }

                // The fonts are rebuilt from the panel font the resources just applied, since a
                // culture can store a different font. The selected font copies family, style, unit
                // and GDI settings and adds one unit to the size: a 9-point panel font gives a
                // 10-point selected font.
                _fontUnSelected = panel_Danmaku.Font.Clone() as Font;
                _fontSelected = new Font(_fontUnSelected.FontFamily, _fontUnSelected.Size + 1f, _fontUnSelected.Style, _fontUnSelected.Unit, _fontUnSelected.GdiCharSet, _fontUnSelected.GdiVerticalFont);

                // `old` still holds the Danmaku panel's previous Enabled value here.
                // ResetSpeedTags therefore runs only when that panel was enabled, and only after
                // both fonts have been rebuilt.
                if (old)
                {
                    ResetSpeedTags();
                }


                // 系统标签页 General
                resources.ApplyResources(tabPage_General, "tabPage_General", currentCulture);
                // Unlike the Danmaku and slides panels, the General panel's Enabled state is not
                // saved, so any stored value replaces the current one.
                resources.ApplyResources(panel_General, "panel_General", currentCulture);
                resources.ApplyResources(BootDetailLabel, "BootDetailLabel", currentCulture);

                // The boot detail label is hidden whenever Conf.FuncStatus.CloseExeWithoutClient
                // is true. It is set after ApplyResources so the flag, not a stored Visible value,
                // decides.
                BootDetailLabel.Visible = !Conf.FuncStatus.CloseExeWithoutClient;

                // The handler is off while Checked is restored, so restoring is not handled as a
                // user toggle. The value kept here is replaced again after layout by the
                // auto-start check.
                BootCheckBox.CheckedChanged -= BootCheckBox_CheckedChanged;
                bool old2 = BootCheckBox.Checked;
                resources.ApplyResources(BootCheckBox, "BootCheckBox", currentCulture);
                BootCheckBox.Checked = old2;
                BootCheckBox.CheckedChanged += BootCheckBox_CheckedChanged;

                // Placed after the resource pass for the same reason as the label: the flag
                // decides whether the boot checkbox is shown.
                BootCheckBox.Visible = !Conf.FuncStatus.CloseExeWithoutClient;

                // The shared detail label's visibility is left to the resources. It is not tied to
                // the flag that hides the boot controls.
                resources.ApplyResources(SharedDetailLabel, "SharedDetailLabel", currentCulture);
                // The shared-version checkbox keeps its current value through the resource pass.
                // After layout it is re-synced with Globals.ThisAddIn.SharedVersion, which decides
                // its final state.
                SharedCheckBox.CheckedChanged -= SharedCheckBox_CheckedChanged;
                old2 = SharedCheckBox.Checked;
                resources.ApplyResources(SharedCheckBox, "SharedCheckBox", currentCulture);
                SharedCheckBox.Checked = old2;
                SharedCheckBox.CheckedChanged += SharedCheckBox_CheckedChanged;


                // 课件标签页 LectureSlides
                resources.ApplyResources(tabPage_LectureSlides, "tabPage_LectureSlides", currentCulture);

                // `old` is reused panel by panel. It now holds the slides-resolution panel's
                // Enabled value, which is restored once all of that panel's children are
                // localized.
                old = panel_SlidesResolution.Enabled;
                resources.ApplyResources(panel_SlidesResolution, "panel_SlidesResolution", currentCulture);
                resources.ApplyResources(label_Slides_HighTips, "label_Slides_HighTips", currentCulture);
                // The high and standard radio buttons share one handler,
                // radioButton_Slides_High_CheckedChanged. Each button is detached from that same
                // handler while its own Checked value is saved and restored.
                radioButton_Slides_High.CheckedChanged -= radioButton_Slides_High_CheckedChanged;
                old2 = radioButton_Slides_High.Checked;
                resources.ApplyResources(radioButton_Slides_High, "radioButton_Slides_High", currentCulture);
                // Checked is written back only when the resource pass altered it. For example, if
                // the resources store true but the user chose standard, the high button is set
                // back to false.
                if (radioButton_Slides_High.Checked != old2)
                {
                    radioButton_Slides_High.Checked = old2;
                }
                radioButton_Slides_High.CheckedChanged += radioButton_Slides_High_CheckedChanged;
                resources.ApplyResources(label_Slides_StandardTips, "label_Slides_StandardTips", currentCulture);
                // The standard button is detached from the shared high-button handler, because
                // that is the handler it is subscribed with.
                radioButton_Slides_Standard.CheckedChanged -= radioButton_Slides_High_CheckedChanged;
                old2 = radioButton_Slides_Standard.Checked;
                resources.ApplyResources(radioButton_Slides_Standard, "radioButton_Slides_Standard", currentCulture);
                if (radioButton_Slides_Standard.Checked != old2)
                {
                    radioButton_Slides_Standard.Checked = old2;
                }
                radioButton_Slides_Standard.CheckedChanged += radioButton_Slides_High_CheckedChanged;
                resources.ApplyResources(label_SlidesResolution, "label_SlidesResolution", currentCulture);
                // Same rule as the Danmaku panel: the resolution panel's enabled state is put back
                // only after its children have been localized.
                if (panel_SlidesResolution.Enabled != old)
                {
                    panel_SlidesResolution.Enabled = old;
                }

                // The sending-slides panel gets the same Enabled save and restore. Its checkbox
                // gets the same handler-off Checked restore as the General tab.
                old = panel_SendingSlides.Enabled;
                resources.ApplyResources(panel_SendingSlides, "panel_SendingSlides", currentCulture);
                resources.ApplyResources(label_SendingSlides, "label_SendingSlides", currentCulture);
                resources.ApplyResources(label_SendingSlidesTips, "label_SendingSlidesTips", currentCulture);
                checkBox_SendingSlides.CheckedChanged -= checkBox_SendingSlides_CheckedChanged;
                old2 = checkBox_SendingSlides.Checked;
                resources.ApplyResources(checkBox_SendingSlides, "checkBox_SendingSlides", currentCulture);
                if (checkBox_SendingSlides.Checked != old2)
                {
                    checkBox_SendingSlides.Checked = old2;
                }
                checkBox_SendingSlides.CheckedChanged += checkBox_SendingSlides_CheckedChanged;
                if (panel_SendingSlides.Enabled != old)
                {
                    panel_SendingSlides.Enabled = old;
                }


                // 界面语言标签页 Language
                resources.ApplyResources(tabPage_Language, "tabPage_Language", currentCulture);
                // Like the General panel, the language panel's Enabled state is not preserved.
                resources.ApplyResources(panel_Language, "panel_Language", currentCulture);
                resources.ApplyResources(TipsLabel_Language, "TipsLabel_Language", currentCulture);

                // The selection handler is detached so that putting the index back does not
                // trigger a language change. The index is saved before ApplyResources and the item
                // replacement below, since either can move it.
                comboBox_Language.SelectedIndexChanged -= comboBox_Language_SelectedIndexChanged;
                int oldSelectedIndex = comboBox_Language.SelectedIndex;
                resources.ApplyResources(comboBox_Language, "comboBox_Language", currentCulture);
                // With exactly two entries, the items are relabelled in place from
                // String_LANGUAGE_DISPLAY_ZH_CN and String_LANGUAGE_DISPLAY_EN, and the old
                // selection is restored if it moved; for example, index 1 stays 1. Any other
                // count, including an empty list, clears the items and lets
                // InitLanguageComboBoxItems rebuild them. This method does not restore the saved
                // index in that branch.
                if (comboBox_Language.Items.Count == 2)
                {
                    comboBox_Language.Items[0] = RainData.Properties.Resources.String_LANGUAGE_DISPLAY_ZH_CN;
                    comboBox_Language.Items[1] = RainData.Properties.Resources.String_LANGUAGE_DISPLAY_EN;
                    if (comboBox_Language.SelectedIndex != oldSelectedIndex)
                    {
                        comboBox_Language.SelectedIndex = oldSelectedIndex;
                    }
                }
                else
                {
                    comboBox_Language.Items.Clear();
                    InitLanguageComboBoxItems();
                }
                comboBox_Language.SelectedIndexChanged += comboBox_Language_SelectedIndexChanged;


                // 板书标识标签页 Board
                resources.ApplyResources(tabPage_Board, "tabPage_Board", currentCulture);
                // The board panel is localized without saving its Enabled state.
                resources.ApplyResources(panel_Board, "panel_Board", currentCulture);

                resources.ApplyResources(panel_DefaultWndState, "panel_DefaultWndState", currentCulture);
                // The default-window-state panel and its label are hidden after localization,
                // whatever the resources hold. Their radio buttons are still localized and keep
                // their Checked values.
                panel_DefaultWndState.Visible = false;
                // Both window-state radio buttons use radioButton_WndState_CheckedChanged. Each is
                // detached from it while its own value is restored, so restoring is not handled as
                // a user choice.
                radioButton_WndNormal.CheckedChanged -= radioButton_WndState_CheckedChanged;
                old2 = radioButton_WndNormal.Checked;
                resources.ApplyResources(radioButton_WndNormal, "radioButton_WndNormal", currentCulture);
                if (radioButton_WndNormal.Checked != old2)
                {
                    radioButton_WndNormal.Checked = old2;
                }
                radioButton_WndNormal.CheckedChanged += radioButton_WndState_CheckedChanged;
                radioButton_WndMaximized.CheckedChanged -= radioButton_WndState_CheckedChanged;
                old2 = radioButton_WndMaximized.Checked;
                resources.ApplyResources(radioButton_WndMaximized, "radioButton_WndMaximized", currentCulture);
                if (radioButton_WndMaximized.Checked != old2)
                {
                    radioButton_WndMaximized.Checked = old2;
                }
                radioButton_WndMaximized.CheckedChanged += radioButton_WndState_CheckedChanged;
                resources.ApplyResources(label_DefaultWndState, "label_DefaultWndState", currentCulture);
                label_DefaultWndState.Visible = false;

                // Nothing is saved around the eraser-threshold controls, so any Location, Text or
                // Visible values the resources hold replace the current ones.
                // TrackCtrlCursorPicBox and ValuePanel_EraserThreshold get their images reassigned
                // near the end of the pass.
                resources.ApplyResources(panel_EraserThreshold, "panel_EraserThreshold", currentCulture);
                resources.ApplyResources(TrackPanel_EraserThreshold, "TrackPanel_EraserThreshold", currentCulture);
                resources.ApplyResources(TrackCtrlCursorPicBox, "TrackCtrlCursorPicBox", currentCulture);
                resources.ApplyResources(TrackCtrlSelectedLabel, "TrackCtrlSelectedLabel", currentCulture);
                resources.ApplyResources(TrackCtrlBackLabel, "TrackCtrlBackLabel", currentCulture);
                resources.ApplyResources(TracMarkTipsLabel3, "TracMarkTipsLabel3", currentCulture);
                resources.ApplyResources(TracMarkTipsLabel2, "TracMarkTipsLabel2", currentCulture);
                resources.ApplyResources(TracMarkTipsLabel1, "TracMarkTipsLabel1", currentCulture);
                resources.ApplyResources(TrackMarkLabel3, "TrackMarkLabel3", currentCulture);
                resources.ApplyResources(TrackMarkLabel2, "TrackMarkLabel2", currentCulture);
                resources.ApplyResources(TrackMarkLabel1, "TrackMarkLabel1", currentCulture);
                resources.ApplyResources(ValuePanel_EraserThreshold, "ValuePanel_EraserThreshold", currentCulture);
                resources.ApplyResources(ValueLabel_EraserThreshold, "ValueLabel_EraserThreshold", currentCulture);
                resources.ApplyResources(TipsLabel_EraserThreshold, "TipsLabel_EraserThreshold", currentCulture);
                resources.ApplyResources(label_EraserThreshold, "label_EraserThreshold", currentCulture);

                // The four direction picture boxes are localized directly, with no state saved.
                // Their BeginInit and EndInit pairs bracket the whole pass.
                resources.ApplyResources(panel_FrameAngle, "panel_FrameAngle", currentCulture);
                resources.ApplyResources(pictureBox_Direction_lt3, "pictureBox_Direction_lt3", currentCulture);
                resources.ApplyResources(pictureBox_Direction_rb2, "pictureBox_Direction_rb2", currentCulture);
                resources.ApplyResources(pictureBox_Direction_rt1, "pictureBox_Direction_rt1", currentCulture);
                resources.ApplyResources(pictureBox_Direction_lb0, "pictureBox_Direction_lb0", currentCulture);
                resources.ApplyResources(label_FrameAngle, "label_FrameAngle", currentCulture);

                resources.ApplyResources(panel_BtnType, "panel_BtnType", currentCulture);
                // Both button-type radio buttons share radioButton_BtnType_CheckedChanged. Each is
                // detached from it, restored only when the resources changed its Checked value,
                // then reattached.
                radioButton_BtnType_Pie.CheckedChanged -= radioButton_BtnType_CheckedChanged;
                old2 = radioButton_BtnType_Pie.Checked;
                resources.ApplyResources(radioButton_BtnType_Pie, "radioButton_BtnType_Pie", currentCulture);
                if (radioButton_BtnType_Pie.Checked != old2)
                {
                    radioButton_BtnType_Pie.Checked = old2;
                }
                radioButton_BtnType_Pie.CheckedChanged += radioButton_BtnType_CheckedChanged;
                radioButton_BtnType_Rect.CheckedChanged -= radioButton_BtnType_CheckedChanged;
                old2 = radioButton_BtnType_Rect.Checked;
                resources.ApplyResources(radioButton_BtnType_Rect, "radioButton_BtnType_Rect", currentCulture);
                if (radioButton_BtnType_Rect.Checked != old2)
                {
                    radioButton_BtnType_Rect.Checked = old2;
                }
                radioButton_BtnType_Rect.CheckedChanged += radioButton_BtnType_CheckedChanged;
                resources.ApplyResources(label_BtnType, "label_BtnType", currentCulture);

                // The board tips label is localized after all board sub-panels, with no state
                // kept.
                resources.ApplyResources(TipsLabel_Board, "TipsLabel_Board", currentCulture);


                // 服务节点页 Servers
                resources.ApplyResources(tabPage_Servers, "tabPage_Servers", currentCulture);
                resources.ApplyResources(panel_Servers, "panel_Servers", currentCulture);

                // From here on no change handler is detached. Each server control keeps its
                // Checked value, and most also keep Visible, written back only when the resources
                // altered it. For the Rain, Hetang, Changjiang and Huanghe checkboxes and the Rain
                // radio button, only Checked is kept, so a stored Visible value applies to them.
                resources.ApplyResources(TipsLabel_Servers, "TipsLabel_Servers", currentCulture);
                resources.ApplyResources(label_SelectServerTitle, "label_SelectServerTitle", currentCulture);
                resources.ApplyResources(label_SelectConfigIndexes, "label_SelectConfigIndexes", currentCulture);

                // The Rain checkbox is the only server control whose Enabled state is also saved
                // and put back.
                bool oldCheck = ServerCheckBox_Rain.Checked;
                old = ServerCheckBox_Rain.Enabled;
                resources.ApplyResources(ServerCheckBox_Rain, "ServerCheckBox_Rain", currentCulture);
                if (ServerCheckBox_Rain.Checked != oldCheck)
                {
                    ServerCheckBox_Rain.Checked = oldCheck;
                }
                if (ServerCheckBox_Rain.Enabled != old)
                {
                    ServerCheckBox_Rain.Enabled = old;
                }
                oldCheck = ServerRadioBtn_Rain.Checked;
                resources.ApplyResources(ServerRadioBtn_Rain, "ServerRadioBtn_Rain", currentCulture);
                if (ServerRadioBtn_Rain.Checked != oldCheck)
                {
                    ServerRadioBtn_Rain.Checked = oldCheck;
                }

                oldCheck = ServerCheckBox_Hetang.Checked;
                resources.ApplyResources(ServerCheckBox_Hetang, "ServerCheckBox_Hetang", currentCulture);
                if (ServerCheckBox_Hetang.Checked != oldCheck)
                {
                    ServerCheckBox_Hetang.Checked = oldCheck;
                }
                // For this radio button, Visible is saved along with Checked, because the
                // resources would otherwise replace the current visibility with the stored one.
                bool oldVisible = ServerRadioBtn_Hetang.Visible;
                oldCheck = ServerRadioBtn_Hetang.Checked;
                resources.ApplyResources(ServerRadioBtn_Hetang, "ServerRadioBtn_Hetang", currentCulture);
                if (ServerRadioBtn_Hetang.Checked != oldCheck)
                {
                    ServerRadioBtn_Hetang.Checked = oldCheck;
                }
                if (ServerRadioBtn_Hetang.Visible != oldVisible)
                {
                    ServerRadioBtn_Hetang.Visible = oldVisible;
                }

                oldCheck = ServerCheckBox_Changjiang.Checked;
                resources.ApplyResources(ServerCheckBox_Changjiang, "ServerCheckBox_Changjiang", currentCulture);
                if (ServerCheckBox_Changjiang.Checked != oldCheck)
                {
                    ServerCheckBox_Changjiang.Checked = oldCheck;
                }
                oldVisible = ServerRadioBtn_Changjiang.Visible;
                oldCheck = ServerRadioBtn_Changjiang.Checked;
                resources.ApplyResources(ServerRadioBtn_Changjiang, "ServerRadioBtn_Changjiang", currentCulture);
                if (ServerRadioBtn_Changjiang.Checked != oldCheck)
                {
                    ServerRadioBtn_Changjiang.Checked = oldCheck;
                }
                if (ServerRadioBtn_Changjiang.Visible != oldVisible)
                {
                    ServerRadioBtn_Changjiang.Visible = oldVisible;
                }

                oldCheck = ServerCheckBox_Huanghe.Checked;
                resources.ApplyResources(ServerCheckBox_Huanghe, "ServerCheckBox_Huanghe", currentCulture);
                if (ServerCheckBox_Huanghe.Checked != oldCheck)
                {
                    ServerCheckBox_Huanghe.Checked = oldCheck;
                }
                oldVisible = ServerRadioBtn_Huanghe.Visible;
                oldCheck = ServerRadioBtn_Huanghe.Checked;
                resources.ApplyResources(ServerRadioBtn_Huanghe, "ServerRadioBtn_Huanghe", currentCulture);
                if (ServerRadioBtn_Huanghe.Checked != oldCheck)
                {
                    ServerRadioBtn_Huanghe.Checked = oldCheck;
                }
                if (ServerRadioBtn_Huanghe.Visible != oldVisible)
                {
                    ServerRadioBtn_Huanghe.Visible = oldVisible;
                }


                // From Thunder onward, both the checkbox and the radio button of each server keep
                // Visible and Checked through the resource pass. The save, apply, compare, restore
                // order is the same for every control.
                oldVisible = ServerCheckBox_Thunder.Visible;
                oldCheck = ServerCheckBox_Thunder.Checked;
                resources.ApplyResources(ServerCheckBox_Thunder, "ServerCheckBox_Thunder", currentCulture);
                if (ServerCheckBox_Thunder.Checked != oldCheck)
                {
                    ServerCheckBox_Thunder.Checked = oldCheck;
                }
                if (ServerCheckBox_Thunder.Visible != oldVisible)
                {
                    ServerCheckBox_Thunder.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_Thunder.Visible;
                oldCheck = ServerRadioBtn_Thunder.Checked;
                resources.ApplyResources(ServerRadioBtn_Thunder, "ServerRadioBtn_Thunder", currentCulture);
                if (ServerRadioBtn_Thunder.Checked != oldCheck)
                {
                    ServerRadioBtn_Thunder.Checked = oldCheck;
                }
                if (ServerRadioBtn_Thunder.Visible != oldVisible)
                {
                    ServerRadioBtn_Thunder.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_Cloud.Visible;
                oldCheck = ServerCheckBox_Cloud.Checked;
                resources.ApplyResources(ServerCheckBox_Cloud, "ServerCheckBox_Cloud", currentCulture);
                if (ServerCheckBox_Cloud.Checked != oldCheck)
                {
                    ServerCheckBox_Cloud.Checked = oldCheck;
                }
                if (ServerCheckBox_Cloud.Visible != oldVisible)
                {
                    ServerCheckBox_Cloud.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_Cloud.Visible;
                oldCheck = ServerRadioBtn_Cloud.Checked;
                resources.ApplyResources(ServerRadioBtn_Cloud, "ServerRadioBtn_Cloud", currentCulture);
                if (ServerRadioBtn_Cloud.Checked != oldCheck)
                {
                    ServerRadioBtn_Cloud.Checked = oldCheck;
                }
                if (ServerRadioBtn_Cloud.Visible != oldVisible)
                {
                    ServerRadioBtn_Cloud.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_Global.Visible;
                oldCheck = ServerCheckBox_Global.Checked;
                resources.ApplyResources(ServerCheckBox_Global, "ServerCheckBox_Global", currentCulture);
                if (ServerCheckBox_Global.Checked != oldCheck)
                {
                    ServerCheckBox_Global.Checked = oldCheck;
                }
                if (ServerCheckBox_Global.Visible != oldVisible)
                {
                    ServerCheckBox_Global.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_Global.Visible;
                oldCheck = ServerRadioBtn_Global.Checked;
                resources.ApplyResources(ServerRadioBtn_Global, "ServerRadioBtn_Global", currentCulture);
                if (ServerRadioBtn_Global.Checked != oldCheck)
                {
                    ServerRadioBtn_Global.Checked = oldCheck;
                }
                if (ServerRadioBtn_Global.Visible != oldVisible)
                {
                    ServerRadioBtn_Global.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_Wind.Visible;
                oldCheck = ServerCheckBox_Wind.Checked;
                resources.ApplyResources(ServerCheckBox_Wind, "ServerCheckBox_Wind", currentCulture);
                if (ServerCheckBox_Wind.Checked != oldCheck)
                {
                    ServerCheckBox_Wind.Checked = oldCheck;
                }
                if (ServerCheckBox_Wind.Visible != oldVisible)
                {
                    ServerCheckBox_Wind.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_Wind.Visible;
                oldCheck = ServerRadioBtn_Wind.Checked;
                resources.ApplyResources(ServerRadioBtn_Wind, "ServerRadioBtn_Wind", currentCulture);
                if (ServerRadioBtn_Wind.Checked != oldCheck)
                {
                    ServerRadioBtn_Wind.Checked = oldCheck;
                }
                if (ServerRadioBtn_Wind.Visible != oldVisible)
                {
                    ServerRadioBtn_Wind.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_Banana.Visible;
                oldCheck = ServerCheckBox_Banana.Checked;
                resources.ApplyResources(ServerCheckBox_Banana, "ServerCheckBox_Banana", currentCulture);
                if (ServerCheckBox_Banana.Checked != oldCheck)
                {
                    ServerCheckBox_Banana.Checked = oldCheck;
                }
                if (ServerCheckBox_Banana.Visible != oldVisible)
                {
                    ServerCheckBox_Banana.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_Banana.Visible;
                oldCheck = ServerRadioBtn_Banana.Checked;
                resources.ApplyResources(ServerRadioBtn_Banana, "ServerRadioBtn_Banana", currentCulture);
                if (ServerRadioBtn_Banana.Checked != oldCheck)
                {
                    ServerRadioBtn_Banana.Checked = oldCheck;
                }
                if (ServerRadioBtn_Banana.Visible != oldVisible)
                {
                    ServerRadioBtn_Banana.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_AliCloudDev.Visible;
                oldCheck = ServerCheckBox_AliCloudDev.Checked;
                resources.ApplyResources(ServerCheckBox_AliCloudDev, "ServerCheckBox_AliCloudDev", currentCulture);
                if (ServerCheckBox_AliCloudDev.Checked != oldCheck)
                {
                    ServerCheckBox_AliCloudDev.Checked = oldCheck;
                }
                if (ServerCheckBox_AliCloudDev.Visible != oldVisible)
                {
                    ServerCheckBox_AliCloudDev.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_AliCloudDev.Visible;
                oldCheck = ServerRadioBtn_AliCloudDev.Checked;
                resources.ApplyResources(ServerRadioBtn_AliCloudDev, "ServerRadioBtn_AliCloudDev", currentCulture);
                if (ServerRadioBtn_AliCloudDev.Checked != oldCheck)
                {
                    ServerRadioBtn_AliCloudDev.Checked = oldCheck;
                }
                if (ServerRadioBtn_AliCloudDev.Visible != oldVisible)
                {
                    ServerRadioBtn_AliCloudDev.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_HetangEKS.Visible;
                oldCheck = ServerCheckBox_HetangEKS.Checked;
                resources.ApplyResources(ServerCheckBox_HetangEKS, "ServerCheckBox_HetangEKS", currentCulture);
                if (ServerCheckBox_HetangEKS.Checked != oldCheck)
                {
                    ServerCheckBox_HetangEKS.Checked = oldCheck;
                }
                if (ServerCheckBox_HetangEKS.Visible != oldVisible)
                {
                    ServerCheckBox_HetangEKS.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_HetangEKS.Visible;
                oldCheck = ServerRadioBtn_HetangEKS.Checked;
                resources.ApplyResources(ServerRadioBtn_HetangEKS, "ServerRadioBtn_HetangEKS", currentCulture);
                if (ServerRadioBtn_HetangEKS.Checked != oldCheck)
                {
                    ServerRadioBtn_HetangEKS.Checked = oldCheck;
                }
                if (ServerRadioBtn_HetangEKS.Visible != oldVisible)
                {
                    ServerRadioBtn_HetangEKS.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_ChangjiangEKS.Visible;
                oldCheck = ServerCheckBox_ChangjiangEKS.Checked;
                resources.ApplyResources(ServerCheckBox_ChangjiangEKS, "ServerCheckBox_ChangjiangEKS", currentCulture);
                if (ServerCheckBox_ChangjiangEKS.Checked != oldCheck)
                {
                    ServerCheckBox_ChangjiangEKS.Checked = oldCheck;
                }
                if (ServerCheckBox_ChangjiangEKS.Visible != oldVisible)
                {
                    ServerCheckBox_ChangjiangEKS.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_ChangjiangEKS.Visible;
                oldCheck = ServerRadioBtn_ChangjiangEKS.Checked;
                resources.ApplyResources(ServerRadioBtn_ChangjiangEKS, "ServerRadioBtn_ChangjiangEKS", currentCulture);
                if (ServerRadioBtn_ChangjiangEKS.Checked != oldCheck)
                {
                    ServerRadioBtn_ChangjiangEKS.Checked = oldCheck;
                }
                if (ServerRadioBtn_ChangjiangEKS.Visible != oldVisible)
                {
                    ServerRadioBtn_ChangjiangEKS.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_HuangheEKS.Visible;
                oldCheck = ServerCheckBox_HuangheEKS.Checked;
                resources.ApplyResources(ServerCheckBox_HuangheEKS, "ServerCheckBox_HuangheEKS", currentCulture);
                if (ServerCheckBox_HuangheEKS.Checked != oldCheck)
                {
                    ServerCheckBox_HuangheEKS.Checked = oldCheck;
                }
                if (ServerCheckBox_HuangheEKS.Visible != oldVisible)
                {
                    ServerCheckBox_HuangheEKS.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_HuangheEKS.Visible;
                oldCheck = ServerRadioBtn_HuangheEKS.Checked;
                resources.ApplyResources(ServerRadioBtn_HuangheEKS, "ServerRadioBtn_HuangheEKS", currentCulture);
                if (ServerRadioBtn_HuangheEKS.Checked != oldCheck)
                {
                    ServerRadioBtn_HuangheEKS.Checked = oldCheck;
                }
                if (ServerRadioBtn_HuangheEKS.Visible != oldVisible)
                {
                    ServerRadioBtn_HuangheEKS.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_GuangcaiEKS.Visible;
                oldCheck = ServerCheckBox_GuangcaiEKS.Checked;
                resources.ApplyResources(ServerCheckBox_GuangcaiEKS, "ServerCheckBox_GuangcaiEKS", currentCulture);
                if (ServerCheckBox_GuangcaiEKS.Checked != oldCheck)
                {
                    ServerCheckBox_GuangcaiEKS.Checked = oldCheck;
                }
                if (ServerCheckBox_GuangcaiEKS.Visible != oldVisible)
                {
                    ServerCheckBox_GuangcaiEKS.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_GuangcaiEKS.Visible;
                oldCheck = ServerRadioBtn_GuangcaiEKS.Checked;
                resources.ApplyResources(ServerRadioBtn_GuangcaiEKS, "ServerRadioBtn_GuangcaiEKS", currentCulture);
                if (ServerRadioBtn_GuangcaiEKS.Checked != oldCheck)
                {
                    ServerRadioBtn_GuangcaiEKS.Checked = oldCheck;
                }
                if (ServerRadioBtn_GuangcaiEKS.Visible != oldVisible)
                {
                    ServerRadioBtn_GuangcaiEKS.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_Guangcai.Visible;
                oldCheck = ServerCheckBox_Guangcai.Checked;
                resources.ApplyResources(ServerCheckBox_Guangcai, "ServerCheckBox_Guangcai", currentCulture);
                if (ServerCheckBox_Guangcai.Checked != oldCheck)
                {
                    ServerCheckBox_Guangcai.Checked = oldCheck;
                }
                if (ServerCheckBox_Guangcai.Visible != oldVisible)
                {
                    ServerCheckBox_Guangcai.Visible = oldVisible;
                }
                oldVisible = ServerRadioBtn_Guangcai.Visible;
                oldCheck = ServerRadioBtn_Guangcai.Checked;
                resources.ApplyResources(ServerRadioBtn_Guangcai, "ServerRadioBtn_Guangcai", currentCulture);
                if (ServerRadioBtn_Guangcai.Checked != oldCheck)
                {
                    ServerRadioBtn_Guangcai.Checked = oldCheck;
                }
                if (ServerRadioBtn_Guangcai.Visible != oldVisible)
                {
                    ServerRadioBtn_Guangcai.Visible = oldVisible;
                }

                // This server has a checkbox only, and so do AliCloud2 and Yudou below. Only
                // Checked and Visible are kept for each.
                oldVisible = ServerCheckBox_AliCloud1.Visible;
                oldCheck = ServerCheckBox_AliCloud1.Checked;
                resources.ApplyResources(ServerCheckBox_AliCloud1, "ServerCheckBox_AliCloud1", currentCulture);
                if (ServerCheckBox_AliCloud1.Checked != oldCheck)
                {
                    ServerCheckBox_AliCloud1.Checked = oldCheck;
                }
                if (ServerCheckBox_AliCloud1.Visible != oldVisible)
                {
                    ServerCheckBox_AliCloud1.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_AliCloud2.Visible;
                oldCheck = ServerCheckBox_AliCloud2.Checked;
                resources.ApplyResources(ServerCheckBox_AliCloud2, "ServerCheckBox_AliCloud2", currentCulture);
                if (ServerCheckBox_AliCloud2.Checked != oldCheck)
                {
                    ServerCheckBox_AliCloud2.Checked = oldCheck;
                }
                if (ServerCheckBox_AliCloud2.Visible != oldVisible)
                {
                    ServerCheckBox_AliCloud2.Visible = oldVisible;
                }

                oldVisible = ServerCheckBox_Yudou.Visible;
                oldCheck = ServerCheckBox_Yudou.Checked;
                resources.ApplyResources(ServerCheckBox_Yudou, "Yudou", currentCulture);
                if (ServerCheckBox_Yudou.Checked != oldCheck)
                {
                    ServerCheckBox_Yudou.Checked = oldCheck;
                }
                if (ServerCheckBox_Yudou.Visible != oldVisible)
                {
                    ServerCheckBox_Yudou.Visible = oldVisible;
                }

                // 标签容器 tabControl_Settings
                resources.ApplyResources(tabControl_Settings, "tabControl_Settings", currentCulture);
                // Called after the tab control's resources are applied, so the board tab
                // visibility it sets is not overwritten by stored values.
                ResetVisibility_BoardTab();

                // 视图 SettingForm
                resources.ApplyResources(MainPanel, "MainPanel", currentCulture);
                resources.ApplyResources(CloseBtn, "CloseBtn", currentCulture);
                resources.ApplyResources(TitleLabel, "TitleLabel", currentCulture);
                // "$this" is the designer's key for the form itself, so form-level properties are
                // applied after every child control.
                resources.ApplyResources(this, "$this", currentCulture);
                // These four images are reassigned from RainData.Properties.Resources after the
                // resource pass. The controls therefore show the library images whatever the
                // form's own resources stored for them.
                CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog;
                loadingPictureBox_Danmu.Image = RainData.Properties.Resources.version_loading;
                ValuePanel_EraserThreshold.BackgroundImage = RainData.Properties.Resources.rect_righttips;
                TrackCtrlCursorPicBox.Image = global::RainData.Properties.Resources.trackbtn_oval;

                // Layout is resumed in the order it was suspended. ResumeLayout(false) defers the
                // work, and PerformLayout arranges containers whose children changed.
                tabPage_Danmaku.ResumeLayout(false);
                panel_Danmaku.ResumeLayout(false);
                panel_Danmaku.PerformLayout();
                panel_ShowDanmuAnim.ResumeLayout(false);
                panel_ShowDanmuAnim.PerformLayout();
                ((ISupportInitialize)loadingPictureBox_Danmu).EndInit();
                ((ISupportInitialize)trackBar_DanmuSpeed).EndInit();
                tabPage_General.ResumeLayout(false);
                panel_General.ResumeLayout(false);
                panel_General.PerformLayout();
                tabControl_Settings.ResumeLayout(false);
                tabPage_LectureSlides.ResumeLayout(false);
                panel_SlidesResolution.ResumeLayout(false);
                panel_SlidesResolution.PerformLayout();
                panel_SendingSlides.ResumeLayout(false);
                panel_SendingSlides.PerformLayout();
                tabPage_Language.ResumeLayout(false);
                panel_Language.ResumeLayout(false);
                panel_Language.PerformLayout();
                tabPage_Board.ResumeLayout(false);
                panel_Board.ResumeLayout(false);
                panel_Board.PerformLayout();
                panel_DefaultWndState.ResumeLayout(false);
                panel_DefaultWndState.PerformLayout();
                panel_EraserThreshold.ResumeLayout(false);
                panel_EraserThreshold.PerformLayout();
                TrackPanel_EraserThreshold.ResumeLayout(false);
                ((ISupportInitialize)TrackCtrlCursorPicBox).EndInit();
                ValuePanel_EraserThreshold.ResumeLayout(false);
                ValuePanel_EraserThreshold.PerformLayout();
                panel_FrameAngle.ResumeLayout(false);
                ((ISupportInitialize)pictureBox_Direction_lt3).EndInit();
                ((ISupportInitialize)pictureBox_Direction_rb2).EndInit();
                ((ISupportInitialize)pictureBox_Direction_rt1).EndInit();
                ((ISupportInitialize)pictureBox_Direction_lb0).EndInit();
                panel_BtnType.ResumeLayout(false);
                panel_BtnType.PerformLayout();
                tabPage_Servers.ResumeLayout(false);
                panel_Servers.ResumeLayout(false);
                panel_Servers.PerformLayout();
                MainPanel.ResumeLayout(false);
                // The form's own resume and PerformLayout come last, so everything is laid out in
                // one pass with the new culture's sizes and text.
                ResumeLayout(false);
                PerformLayout();


                // Now that layout is done, the checkbox is synced to
                // Globals.ThisAddIn.SharedVersion, overriding the value kept through the resource
                // pass. The handler is detached so the sync is not handled as a user change.
                SharedCheckBox.CheckedChanged -= SharedCheckBox_CheckedChanged;
                if (SharedCheckBox.Checked != Globals.ThisAddIn.SharedVersion)
                {
                    SharedCheckBox.Checked = Globals.ThisAddIn.SharedVersion;
                }
                SharedCheckBox.CheckedChanged += SharedCheckBox_CheckedChanged;

                // The boot checkbox is synced the same way to AutoStartHelper.CheckAutoStart. The
                // inner braces only scope checkResult.
                BootCheckBox.CheckedChanged -= BootCheckBox_CheckedChanged;
                {
                    bool checkResult = RainUtils.AutoStartHelper.CheckAutoStart();
                    if (BootCheckBox.Checked != checkResult)
                    {
                        BootCheckBox.Checked = checkResult;
                    }
                }
                BootCheckBox.CheckedChanged += BootCheckBox_CheckedChanged;

                // These run after layout has resumed and both checkboxes are synced, so they work
                // on the final localized controls.
                ResetBoardConfigUI();
                InitConfigIndexesUI();

                // The emoji checkbox is hidden as the very last step, so neither its resource
                // values nor any earlier step leaves it shown.
                chk_DisplayEmoji.Visible = false;

            }
            catch
            {
            }
        }
    }
}
