/*
 * Re-applies the form's localized resources in the culture held by
 * ResourcesManager.CurrentResourcesCulture while keeping the user's current choices on screen. The
 * whole body runs inside one delegate passed to Invoke, so the control updates happen on the
 * form's UI thread. Layout is suspended on the tab pages, panels and the form itself, and
 * resources are applied control by control. Around controls whose state matters, the code saves
 * Checked, Enabled, Value, Visible or SelectedIndex first and writes it back afterwards, often
 * with the change handler detached. Only after all resources are applied does it set images,
 * resume layout, sync the shared and boot check boxes with live values, and call the board and
 * config-index refresh helpers.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Windows;
using System.Drawing;
using System.Reflection;
using RainForms;
using Rain.Conf;
using RainUtils;
using RainData;

namespace Rain
 {
  public partial class SettingForm
       :
         ShadowForm
  {
   /// <summary>
   /// Can be called after the form already holds user state, so every section below treats the
   /// current control values as the truth and the resource values as text and layout only. It takes
   /// no arguments and returns nothing; the culture comes from
   /// ResourcesManager.CurrentResourcesCulture.
   /// </summary>
   internal void ApplyResources()
    {
     // Control.Invoke runs the delegate on the thread that owns the form's handle and waits until
     // it finishes, so callers on other threads return only after the controls are updated.
     this.Invoke((MethodInvoker)delegate {
     // The try wraps every step from building the resource manager to the final emoji line, so the
     // steps after a throwing call do not run for that pass.
     try
     {
     // The manager reads the resources embedded for the SettingForm type; ApplyResources below
     // looks up entries of the form "name.Property" for each control name it is given.
     System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Rain.SettingForm));
     // Read once and passed to every ApplyResources call, so all controls in one pass are
     // localized in the same culture even if the current culture changes while this runs.
     System.Globalization.CultureInfo resources_culture = ResourcesManager.CurrentResourcesCulture;
     // Each SuspendLayout here is matched by a ResumeLayout near the end, so the many size and
     // location changes from the resources cause one layout pass instead of one per property.
     this.tabPage_Danmaku.SuspendLayout();
     this.panel_Danmaku.SuspendLayout();
     // The ISupportInitialize BeginInit calls on picture boxes and the track bar are paired with
     // EndInit calls after the resources are applied, which lets those controls defer their own
     // initialization work.
     this.panel_ShowDanmuAnim.SuspendLayout();
     ((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox_Danmu)).BeginInit();
     ((System.ComponentModel.ISupportInitialize)(this.trackBar_DanmuSpeed)).BeginInit();
     // The suspends cover the General, slides, language, board and servers tab pages and their
     // panels in the same order the matching resumes use later.
     this.tabPage_General.SuspendLayout();
     this.panel_General.SuspendLayout();
     this.tabControl_Settings.SuspendLayout();
     this.tabPage_LectureSlides.SuspendLayout();
     this.panel_SlidesResolution.SuspendLayout();
     this.panel_SendingSlides.SuspendLayout();
     this.tabPage_Language.SuspendLayout();
     this.panel_Language.SuspendLayout();
     this.tabPage_Board.SuspendLayout();
     this.panel_Board.SuspendLayout();
     this.panel_DefaultWndState.SuspendLayout();
     this.panel_EraserThreshold.SuspendLayout();
     // The track panel and the cursor picture box for the eraser threshold are suspended together
     // because both get new positions from the resources.
     this.TrackPanel_EraserThreshold.SuspendLayout();
     ((System.ComponentModel.ISupportInitialize)(this.TrackCtrlCursorPicBox)).BeginInit();
     this.ValuePanel_EraserThreshold.SuspendLayout();
     this.panel_FrameAngle.SuspendLayout();
     ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Direction_lt3)).BeginInit();
     ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Direction_rb2)).BeginInit();
     ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Direction_rt1)).BeginInit();
     ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Direction_lb0)).BeginInit();
     this.panel_BtnType.SuspendLayout();
     this.tabPage_Servers.SuspendLayout();
     this.panel_Servers.SuspendLayout();
     this.MainPanel.SuspendLayout();
     // The form itself is suspended last and resumed last, so its own layout runs after all child
     // containers are settled.
     this.SuspendLayout();
     // 
     // tabPage_Danmaku
     // 
     resources.ApplyResources(this.tabPage_Danmaku, "tabPage_Danmaku",resources_culture);
     // 
     // panel_Danmaku
     // 
     bool panel_Danmaku_old_Enabled = this.panel_Danmaku.Enabled;
     // The Enabled state is saved in the preceding line because the resources may carry an Enabled
     // value for this panel; it is restored further down after all Danmaku children are done.
     resources.ApplyResources(this.panel_Danmaku, "panel_Danmaku",resources_culture);
     // 
     // panel_ShowDanmuAnim
     // 
     resources.ApplyResources(this.panel_ShowDanmuAnim, "panel_ShowDanmuAnim",resources_culture);
     // 
     // radioButton_DanmuAnimOff
     // 
     resources.ApplyResources(this.radioButton_DanmuAnimOff, "radioButton_DanmuAnimOff",resources_culture);
     // 
     // radioButton_DanmuAnimOn
     // 
     resources.ApplyResources(this.radioButton_DanmuAnimOn, "radioButton_DanmuAnimOn",resources_culture);
     // 
     // label_ShowDanmuAnim
     // 
     resources.ApplyResources(this.label_ShowDanmuAnim, "label_ShowDanmuAnim",resources_culture);
     // 
     // TipsLabel_Danmu
     // 
     resources.ApplyResources(this.TipsLabel_Danmu, "TipsLabel_Danmu",resources_culture);
     // 
     // loadingPictureBox_Danmu
     // 
     resources.ApplyResources(this.loadingPictureBox_Danmu, "loadingPictureBox_Danmu",resources_culture);
     // Hidden after applying resources so a Visible value stored in the resources cannot show the
     // loading image when nothing is loading.
     this.loadingPictureBox_Danmu.Visible = false;
     // 
     // chk_DisplayEmoji
     // 
     resources.ApplyResources(this.chk_DisplayEmoji, "chk_DisplayEmoji",resources_culture);
     // 
     // SaveMessageLabel_Danmu
     // 
     resources.ApplyResources(this.SaveMessageLabel_Danmu, "SaveMessageLabel_Danmu",resources_culture);
     // The save message is hidden and its text emptied so a message from an earlier save does not
     // reappear after the language changes.
     this.SaveMessageLabel_Danmu.Visible = false;
     // Clearing Text after ApplyResources is needed because ApplyResources would otherwise fill in
     // the resource text for this label.
     this.SaveMessageLabel_Danmu.Text = "";
     // 
     // DanmuSpeedLabel_Fast
     // 
     resources.ApplyResources(this.DanmuSpeedLabel_Fast, "DanmuSpeedLabel_Fast",resources_culture);
     // 
     // DanmuSpeedLabel_Middle
     // 
     resources.ApplyResources(this.DanmuSpeedLabel_Middle, "DanmuSpeedLabel_Middle",resources_culture);
     // 
     // DanmuSpeedLabel_Slow
     // 
     resources.ApplyResources(this.DanmuSpeedLabel_Slow, "DanmuSpeedLabel_Slow",resources_culture);
     // 
     // trackBar_DanmuSpeed
     // 
     this.trackBar_DanmuSpeed.Scroll -= new System.EventHandler(this.trackBar_Speed_Scroll);
     // The Scroll handler was detached just above and the current Value is saved, because the
     // resources may carry a Value that would otherwise reset the user's chosen speed.
     int trackBar_DanmuSpeed_old_Value = this.trackBar_DanmuSpeed.Value;
     // This applies the text, location and other resource properties, including any stored Value
     // that the next line overwrites.
     resources.ApplyResources(this.trackBar_DanmuSpeed, "trackBar_DanmuSpeed",resources_culture);
     // Writing the saved value back keeps the speed position, for example 2 stays 2 even if the
     // resources hold 1.
     this.trackBar_DanmuSpeed.Value = trackBar_DanmuSpeed_old_Value;
     // The Scroll handler is reattached only after the value is restored, so it sees only user
     // moves from here on.
     this.trackBar_DanmuSpeed.Scroll += new System.EventHandler(this.trackBar_Speed_Scroll);
     // 
     // label_DanmuSpeed
     // 
     resources.ApplyResources(this.label_DanmuSpeed, "label_DanmuSpeed",resources_culture);
      
     // Restores the Danmaku panel's Enabled state saved before its resources were applied; the
     // check avoids setting it when the resources left it unchanged.
     if (this.panel_Danmaku.Enabled != panel_Danmaku_old_Enabled) {
       this.panel_Danmaku.Enabled = panel_Danmaku_old_Enabled;
     }

        // The selected and unselected fonts are rebuilt from the panel's font after resources are
        // applied, because the resources can change that font; the clone gives the field its own
        // Font object.
        _fontUnSelected = this.panel_Danmaku.Font.Clone() as Font;
        // The selected font has the same family, style, unit and character set and is one unit
        // larger, for example 9 becomes 10 when the unit is points.
        _fontSelected = new Font(_fontUnSelected.FontFamily, _fontUnSelected.Size + 1, _fontUnSelected.Style, _fontUnSelected.Unit, _fontUnSelected.GdiCharSet, _fontUnSelected.GdiVerticalFont);

        // ResetSpeedTags is only called when the Danmaku panel was enabled before this pass, using
        // the saved value rather than the current one.
        if ( panel_Danmaku_old_Enabled )
        {
            // Runs after the two font fields are rebuilt, so it sees the fonts of the new culture.
            this.ResetSpeedTags();
        }

     // 
     // tabPage_General
     // 
     resources.ApplyResources(this.tabPage_General, "tabPage_General",resources_culture);
     // 
     // panel_General
     // 
     resources.ApplyResources(this.panel_General, "panel_General",resources_culture);
     // 
     // BootDetailLabel
     // 
     resources.ApplyResources(this.BootDetailLabel, "BootDetailLabel",resources_culture);
     // The boot detail label is shown only when FuncStatus.CloseExeWithoutClient is false; setting
     // it after ApplyResources keeps the resources from overriding that rule.
     this.BootDetailLabel.Visible = !Rain.Conf.FuncStatus.CloseExeWithoutClient;
     // 
     // BootCheckBox
     // 
     this.BootCheckBox.CheckedChanged -= new System.EventHandler(this.BootCheckBox_CheckedChanged);
     // The handler is detached in the line above and the current Checked is saved, so restoring
     // the value does not run BootCheckBox_CheckedChanged.
     bool BootCheckBox_old_Checked = this.BootCheckBox.Checked;
     resources.ApplyResources(this.BootCheckBox, "BootCheckBox",resources_culture);
     // Written back unconditionally, unlike the later sections that compare first; with the
     // handler detached the result is the same.
     this.BootCheckBox.Checked = BootCheckBox_old_Checked;
     // The handler is reattached only after the value is restored.
     this.BootCheckBox.CheckedChanged += new System.EventHandler(this.BootCheckBox_CheckedChanged);

     // Same visibility rule as the boot detail label, so the check box and its label are shown or
     // hidden together.
     this.BootCheckBox.Visible = !Rain.Conf.FuncStatus.CloseExeWithoutClient;
     // 
     // SharedDetailLabel
     // 
     resources.ApplyResources(this.SharedDetailLabel, "SharedDetailLabel",resources_culture);
     // 
     // SharedCheckBox
     // 
     this.SharedCheckBox.CheckedChanged -= new System.EventHandler(this.SharedCheckBox_CheckedChanged);
     // The local named BootCheckBox_old_Checked is reused here and in later sections as the saved
     // Checked value of whichever control is being handled.
     BootCheckBox_old_Checked = this.SharedCheckBox.Checked;
     resources.ApplyResources(this.SharedCheckBox, "SharedCheckBox",resources_culture);
     // Restores the shared check box's previous value with its handler detached; its final value
     // is synced again from Globals.ThisAddIn.SharedVersion near the end.
     this.SharedCheckBox.Checked = BootCheckBox_old_Checked;
     this.SharedCheckBox.CheckedChanged += new System.EventHandler(this.SharedCheckBox_CheckedChanged);
     // 
     // tabPage_LectureSlides
     // 
     resources.ApplyResources(this.tabPage_LectureSlides, "tabPage_LectureSlides",resources_culture);
     // 
     // panel_SlidesResolution
     // 
     panel_Danmaku_old_Enabled = this.panel_SlidesResolution.Enabled;
     // The local panel_Danmaku_old_Enabled now holds the slides resolution panel's Enabled state,
     // saved just before its resources are applied.
     resources.ApplyResources(this.panel_SlidesResolution, "panel_SlidesResolution",resources_culture);
     // 
     // label_Slides_HighTips
     // 
     resources.ApplyResources(this.label_Slides_HighTips, "label_Slides_HighTips",resources_culture);
     // 
     // radioButton_Slides_High
     // 
     this.radioButton_Slides_High.CheckedChanged -= new System.EventHandler(this.radioButton_Slides_High_CheckedChanged);
     // Saved with the CheckedChanged handler detached, so neither applying resources nor the
     // restore below triggers radioButton_Slides_High_CheckedChanged.
     BootCheckBox_old_Checked = this.radioButton_Slides_High.Checked;
     resources.ApplyResources(this.radioButton_Slides_High, "radioButton_Slides_High",resources_culture);
     // Only writes Checked back when the resources changed it, so an unchanged radio button is
     // left alone.
     if (this.radioButton_Slides_High.Checked != BootCheckBox_old_Checked) {
       this.radioButton_Slides_High.Checked = BootCheckBox_old_Checked;
     }
     // The handler is reattached after the restore.
     this.radioButton_Slides_High.CheckedChanged += new System.EventHandler(this.radioButton_Slides_High_CheckedChanged);
     // 
     // label_Slides_StandardTips
     // 
     resources.ApplyResources(this.label_Slides_StandardTips, "label_Slides_StandardTips",resources_culture);
     // 
     // radioButton_Slides_Standard
     // 
     this.radioButton_Slides_Standard.CheckedChanged -= new System.EventHandler(this.radioButton_Slides_High_CheckedChanged);
     // The standard radio button uses the same radioButton_Slides_High_CheckedChanged handler as
     // the high one, and it is detached and reattached the same way.
     BootCheckBox_old_Checked = this.radioButton_Slides_Standard.Checked;
     resources.ApplyResources(this.radioButton_Slides_Standard, "radioButton_Slides_Standard",resources_culture);
     // Restores the saved value only when it differs after applying resources.
     if (this.radioButton_Slides_Standard.Checked != BootCheckBox_old_Checked) {
       this.radioButton_Slides_Standard.Checked = BootCheckBox_old_Checked;
     }
     // Reattaching here completes the pair, so both radio buttons share one handler again.
     this.radioButton_Slides_Standard.CheckedChanged += new System.EventHandler(this.radioButton_Slides_High_CheckedChanged);
     // 
     // label_SlidesResolution
     // 
     resources.ApplyResources(this.label_SlidesResolution, "label_SlidesResolution",resources_culture);
     // Restores the resolution panel's Enabled state after its children are done, mirroring the
     // Danmaku panel.
     if (this.panel_SlidesResolution.Enabled != panel_Danmaku_old_Enabled) {
       this.panel_SlidesResolution.Enabled = panel_Danmaku_old_Enabled;
     }
     // 
     // panel_SendingSlides
     // 
     panel_Danmaku_old_Enabled = this.panel_SendingSlides.Enabled;
     // The sending-slides panel's Enabled state was saved on the line above into the same reused
     // local.
     resources.ApplyResources(this.panel_SendingSlides, "panel_SendingSlides",resources_culture);
     // 
     // label_SendingSlides
     // 
     resources.ApplyResources(this.label_SendingSlides, "label_SendingSlides",resources_culture);
     // 
     // label_SendingSlidesTips
     // 
     resources.ApplyResources(this.label_SendingSlidesTips, "label_SendingSlidesTips",resources_culture);
     // 
     // checkBox_SendingSlides
     // 
     this.checkBox_SendingSlides.CheckedChanged -= new System.EventHandler(this.checkBox_SendingSlides_CheckedChanged);
     // Saved with checkBox_SendingSlides_CheckedChanged detached, so restoring it does not act as
     // a user change.
     BootCheckBox_old_Checked = this.checkBox_SendingSlides.Checked;
     resources.ApplyResources(this.checkBox_SendingSlides, "checkBox_SendingSlides",resources_culture);
     // Writes back only when the resources changed the value.
     if (this.checkBox_SendingSlides.Checked != BootCheckBox_old_Checked) {
       this.checkBox_SendingSlides.Checked = BootCheckBox_old_Checked;
     }
     this.checkBox_SendingSlides.CheckedChanged += new System.EventHandler(this.checkBox_SendingSlides_CheckedChanged);
     // Restores the sending-slides panel's Enabled state saved before its resources were applied.
     if (this.panel_SendingSlides.Enabled != panel_Danmaku_old_Enabled) {
       this.panel_SendingSlides.Enabled = panel_Danmaku_old_Enabled;
     }
     // 
     // tabPage_Language
     // 
     resources.ApplyResources(this.tabPage_Language, "tabPage_Language",resources_culture);
     // 
     // panel_Language
     // 
     resources.ApplyResources(this.panel_Language, "panel_Language",resources_culture);
     // 
     // TipsLabel_Language
     // 
     resources.ApplyResources(this.TipsLabel_Language, "TipsLabel_Language",resources_culture);
     // 
     // comboBox_Language
     // 
     this.comboBox_Language.SelectedIndexChanged -= new System.EventHandler(this.comboBox_Language_SelectedIndexChanged);
     // The selection is saved with SelectedIndexChanged detached, so neither relabelling nor
     // restoring the index runs comboBox_Language_SelectedIndexChanged.
     int comboBox_Language_old_SelectedIndex = this.comboBox_Language.SelectedIndex;
     resources.ApplyResources(this.comboBox_Language, "comboBox_Language",resources_culture);
     // if it is available, not recreates items
     if (this.comboBox_Language.Items.Count == 2) {
       // With exactly two items the entries are relabelled in place from RainData resources, index
       // 0 with the ZH_CN display string and index 1 with the EN one, so the list keeps its order.
       this.comboBox_Language.Items[0] = RainData.Properties.Resources.String_LANGUAGE_DISPLAY_ZH_CN;
       this.comboBox_Language.Items[1] = RainData.Properties.Resources.String_LANGUAGE_DISPLAY_EN;

       // Replacing item text can change the selection, so the saved index is put back, for example
       // 1 stays 1 after both labels are rewritten.
       if (this.comboBox_Language.SelectedIndex != comboBox_Language_old_SelectedIndex) {
         this.comboBox_Language.SelectedIndex = comboBox_Language_old_SelectedIndex;
       }
     }
     else
     {
       // With any other item count, including zero, the list is emptied and rebuilt by
       // InitLanguageComboBoxItems; the saved index is not reapplied in this branch.
       this.comboBox_Language.Items.Clear();
       this.InitLanguageComboBoxItems();
     }
     // The handler is reattached after either branch, so later user selections reach
     // comboBox_Language_SelectedIndexChanged.
     this.comboBox_Language.SelectedIndexChanged += new System.EventHandler(this.comboBox_Language_SelectedIndexChanged);
     // 
     // tabPage_Board
     // 
     resources.ApplyResources(this.tabPage_Board, "tabPage_Board",resources_culture);
     // 
     // panel_Board
     // 
     resources.ApplyResources(this.panel_Board, "panel_Board",resources_culture);
     // 
     // panel_DefaultWndState
     // 
     resources.ApplyResources(this.panel_DefaultWndState, "panel_DefaultWndState",resources_culture);
     // The default window state panel is hidden after its resources are applied, so a Visible
     // value in the resources cannot show it.
     this.panel_DefaultWndState.Visible = false;
     // 
     // radioButton_WndNormal
     // 
     this.radioButton_WndNormal.CheckedChanged -= new System.EventHandler(this.radioButton_WndState_CheckedChanged);
     // Both window state radio buttons share radioButton_WndState_CheckedChanged, detached around
     // the apply so the saved choice can be restored without running it.
     BootCheckBox_old_Checked = this.radioButton_WndNormal.Checked;
     resources.ApplyResources(this.radioButton_WndNormal, "radioButton_WndNormal",resources_culture);
     // Restores only when the resources changed the value.
     if (this.radioButton_WndNormal.Checked != BootCheckBox_old_Checked) {
       this.radioButton_WndNormal.Checked = BootCheckBox_old_Checked;
     }
     this.radioButton_WndNormal.CheckedChanged += new System.EventHandler(this.radioButton_WndState_CheckedChanged);
     // 
     // radioButton_WndMaximized
     // 
     this.radioButton_WndMaximized.CheckedChanged -= new System.EventHandler(this.radioButton_WndState_CheckedChanged);
     // Same save, apply and restore for the maximized option with the shared handler detached.
     BootCheckBox_old_Checked = this.radioButton_WndMaximized.Checked;
     resources.ApplyResources(this.radioButton_WndMaximized, "radioButton_WndMaximized",resources_culture);
     // Restores only when the resources changed the value.
     if (this.radioButton_WndMaximized.Checked != BootCheckBox_old_Checked) {
       this.radioButton_WndMaximized.Checked = BootCheckBox_old_Checked;
     }
     // Reattaches the shared handler after both options are restored.
     this.radioButton_WndMaximized.CheckedChanged += new System.EventHandler(this.radioButton_WndState_CheckedChanged);
     // 
     // label_DefaultWndState
     // 
     resources.ApplyResources(this.label_DefaultWndState, "label_DefaultWndState",resources_culture);
     // The label for the hidden panel is hidden too, for the same reason.
     this.label_DefaultWndState.Visible = false;
     // 
     // panel_EraserThreshold
     // 
     resources.ApplyResources(this.panel_EraserThreshold, "panel_EraserThreshold",resources_culture);
     // 
     // TrackPanel_EraserThreshold
     // 
     resources.ApplyResources(this.TrackPanel_EraserThreshold, "TrackPanel_EraserThreshold",resources_culture);
     // 
     // TrackCtrlCursorPicBox
     // 
     resources.ApplyResources(this.TrackCtrlCursorPicBox, "TrackCtrlCursorPicBox",resources_culture);
     // 
     // TrackCtrlSelectedLabel
     // 
     resources.ApplyResources(this.TrackCtrlSelectedLabel, "TrackCtrlSelectedLabel",resources_culture);
     // 
     // TrackCtrlBackLabel
     // 
     resources.ApplyResources(this.TrackCtrlBackLabel, "TrackCtrlBackLabel",resources_culture);
     // 
     // TracMarkTipsLabel3
     // 
     resources.ApplyResources(this.TracMarkTipsLabel3, "TracMarkTipsLabel3",resources_culture);
     // 
     // TracMarkTipsLabel2
     // 
     resources.ApplyResources(this.TracMarkTipsLabel2, "TracMarkTipsLabel2",resources_culture);
     // 
     // TracMarkTipsLabel1
     // 
     resources.ApplyResources(this.TracMarkTipsLabel1, "TracMarkTipsLabel1",resources_culture);
     // 
     // TrackMarkLabel3
     // 
     resources.ApplyResources(this.TrackMarkLabel3, "TrackMarkLabel3",resources_culture);
     // 
     // TrackMarkLabel2
     // 
     resources.ApplyResources(this.TrackMarkLabel2, "TrackMarkLabel2",resources_culture);
     // 
     // TrackMarkLabel1
     // 
     resources.ApplyResources(this.TrackMarkLabel1, "TrackMarkLabel1",resources_culture);
     // 
     // ValuePanel_EraserThreshold
     // 
     resources.ApplyResources(this.ValuePanel_EraserThreshold, "ValuePanel_EraserThreshold",resources_culture);
     // 
     // ValueLabel_EraserThreshold
     // 
     resources.ApplyResources(this.ValueLabel_EraserThreshold, "ValueLabel_EraserThreshold",resources_culture);
     // 
     // TipsLabel_EraserThreshold
     // 
     resources.ApplyResources(this.TipsLabel_EraserThreshold, "TipsLabel_EraserThreshold",resources_culture);
     // 
     // label_EraserThreshold
     // 
     resources.ApplyResources(this.label_EraserThreshold, "label_EraserThreshold",resources_culture);
     // 
     // panel_FrameAngle
     // 
     resources.ApplyResources(this.panel_FrameAngle, "panel_FrameAngle",resources_culture);
     // 
     // pictureBox_Direction_lt3
     // 
     resources.ApplyResources(this.pictureBox_Direction_lt3, "pictureBox_Direction_lt3",resources_culture);
     // 
     // pictureBox_Direction_rb2
     // 
     resources.ApplyResources(this.pictureBox_Direction_rb2, "pictureBox_Direction_rb2",resources_culture);
     // 
     // pictureBox_Direction_rt1
     // 
     resources.ApplyResources(this.pictureBox_Direction_rt1, "pictureBox_Direction_rt1",resources_culture);
     // 
     // pictureBox_Direction_lb0
     // 
     resources.ApplyResources(this.pictureBox_Direction_lb0, "pictureBox_Direction_lb0",resources_culture);
     // 
     // label_FrameAngle
     // 
     resources.ApplyResources(this.label_FrameAngle, "label_FrameAngle",resources_culture);
     // 
     // panel_BtnType
     // 
     resources.ApplyResources(this.panel_BtnType, "panel_BtnType",resources_culture);
     // 
     // radioButton_BtnType_Pie
     // 
     this.radioButton_BtnType_Pie.CheckedChanged -= new System.EventHandler(this.radioButton_BtnType_CheckedChanged);
     // Both button type radio buttons share radioButton_BtnType_CheckedChanged, detached around
     // apply and restore like the other radio pairs.
     BootCheckBox_old_Checked = this.radioButton_BtnType_Pie.Checked;
     resources.ApplyResources(this.radioButton_BtnType_Pie, "radioButton_BtnType_Pie",resources_culture);
     // Restores only when the resources changed the value.
     if (this.radioButton_BtnType_Pie.Checked != BootCheckBox_old_Checked) {
       this.radioButton_BtnType_Pie.Checked = BootCheckBox_old_Checked;
     }
     this.radioButton_BtnType_Pie.CheckedChanged += new System.EventHandler(this.radioButton_BtnType_CheckedChanged);
     // 
     // radioButton_BtnType_Rect
     // 
     this.radioButton_BtnType_Rect.CheckedChanged -= new System.EventHandler(this.radioButton_BtnType_CheckedChanged);
     // Same pattern for the rectangle option.
     BootCheckBox_old_Checked = this.radioButton_BtnType_Rect.Checked;
     resources.ApplyResources(this.radioButton_BtnType_Rect, "radioButton_BtnType_Rect",resources_culture);
     // Restores only when the resources changed the value.
     if (this.radioButton_BtnType_Rect.Checked != BootCheckBox_old_Checked) {
       this.radioButton_BtnType_Rect.Checked = BootCheckBox_old_Checked;
     }
     // Reattaches the shared handler after both options are restored.
     this.radioButton_BtnType_Rect.CheckedChanged += new System.EventHandler(this.radioButton_BtnType_CheckedChanged);
     // 
     // label_BtnType
     // 
     resources.ApplyResources(this.label_BtnType, "label_BtnType",resources_culture);
     // 
     // TipsLabel_Board
     // 
     resources.ApplyResources(this.TipsLabel_Board, "TipsLabel_Board",resources_culture);
     // 
     // tabPage_Servers
     // 
     resources.ApplyResources(this.tabPage_Servers, "tabPage_Servers",resources_culture);
     // 
     // panel_Servers
     // 
     resources.ApplyResources(this.panel_Servers, "panel_Servers",resources_culture);
     // 
     // TipsLabel_Servers
     // 
     resources.ApplyResources(this.TipsLabel_Servers, "TipsLabel_Servers",resources_culture);
     // 
     // label_SelectServerTitle
     // 
     resources.ApplyResources(this.label_SelectServerTitle, "label_SelectServerTitle",resources_culture);
     // 
     // label_SelectConfigIndexes
     // 
     resources.ApplyResources(this.label_SelectConfigIndexes, "label_SelectConfigIndexes",resources_culture);
     // 
     // ServerCheckBox_Rain
     // 
     bool ServerCheckBox_old_Checked = this.ServerCheckBox_Rain.Checked;
     // The Rain server check box keeps both its Checked and Enabled values, saved in the preceding
     // line and this one, into reused locals; no handler is detached for the server controls.
     panel_Danmaku_old_Enabled = this.ServerCheckBox_Rain.Enabled;
     resources.ApplyResources(this.ServerCheckBox_Rain, "ServerCheckBox_Rain",resources_culture);
     // Restores Checked only when the resources changed it.
     if (this.ServerCheckBox_Rain.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Rain.Checked = ServerCheckBox_old_Checked;
     }
     // Restores Enabled only when the resources changed it.
     if (this.ServerCheckBox_Rain.Enabled != panel_Danmaku_old_Enabled)
     {
     this.ServerCheckBox_Rain.Enabled = panel_Danmaku_old_Enabled;
     }
     // 
     // ServerRadioBtn_Rain
     // 
     ServerCheckBox_old_Checked = this.ServerRadioBtn_Rain.Checked;
     // The Rain radio button keeps only its Checked value; its Visible and Enabled come from the
     // resources.
     resources.ApplyResources(this.ServerRadioBtn_Rain, "ServerRadioBtn_Rain",resources_culture);
     if (this.ServerRadioBtn_Rain.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_Rain.Checked = ServerCheckBox_old_Checked;
     }
     // 
     // ServerCheckBox_Hetang
     // 
     ServerCheckBox_old_Checked = this.ServerCheckBox_Hetang.Checked;
     // Checked is saved on the line above and restored below only when it changed.
     resources.ApplyResources(this.ServerCheckBox_Hetang, "ServerCheckBox_Hetang",resources_culture);
     if (this.ServerCheckBox_Hetang.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Hetang.Checked = ServerCheckBox_old_Checked;
     }
     // 
     // ServerRadioBtn_Hetang
     // 
     {var _ = this.ServerRadioBtn_Hetang.Visible;
     // From here on each server control sits in its own brace block so it can save Visible into a
     // fresh local named _ and keep both Visible and Checked across the apply.
     ServerCheckBox_old_Checked = this.ServerRadioBtn_Hetang.Checked;
     resources.ApplyResources(this.ServerRadioBtn_Hetang, "ServerRadioBtn_Hetang",resources_culture);
     if (this.ServerRadioBtn_Hetang.Checked != ServerCheckBox_old_Checked)
     {
     // Restores Checked only when the resources changed it.
     this.ServerRadioBtn_Hetang.Checked = ServerCheckBox_old_Checked;
     }
     // Restores the Visible value saved at the start of the block, so visibility set elsewhere is
     // not replaced by the resources.
     if (this.ServerRadioBtn_Hetang.Visible != _)
     {
     this.ServerRadioBtn_Hetang.Visible = _;
     }};
     // 
     // ServerCheckBox_Changjiang
     // 
     ServerCheckBox_old_Checked = this.ServerCheckBox_Changjiang.Checked;
     // Checked is saved on the line above and restored below only when it changed.
     resources.ApplyResources(this.ServerCheckBox_Changjiang, "ServerCheckBox_Changjiang",resources_culture);
     if (this.ServerCheckBox_Changjiang.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Changjiang.Checked = ServerCheckBox_old_Checked;
     }
     // 
     // ServerRadioBtn_Changjiang
     // 
     {var _ = this.ServerRadioBtn_Changjiang.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_Changjiang.Checked;
     // Same Visible and Checked preservation as the Hetang radio block.
     resources.ApplyResources(this.ServerRadioBtn_Changjiang, "ServerRadioBtn_Changjiang",resources_culture);
     if (this.ServerRadioBtn_Changjiang.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_Changjiang.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_Changjiang.Visible != _)
     {
     this.ServerRadioBtn_Changjiang.Visible = _;
     }};
     // 
     // ServerCheckBox_Huanghe
     // 
     ServerCheckBox_old_Checked = this.ServerCheckBox_Huanghe.Checked;
     // Checked is saved on the line above and restored below only when it changed.
     resources.ApplyResources(this.ServerCheckBox_Huanghe, "ServerCheckBox_Huanghe",resources_culture);
     if (this.ServerCheckBox_Huanghe.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Huanghe.Checked = ServerCheckBox_old_Checked;
     }
     // 
     // ServerRadioBtn_Huanghe
     // 
     {var _ = this.ServerRadioBtn_Huanghe.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_Huanghe.Checked;
     resources.ApplyResources(this.ServerRadioBtn_Huanghe, "ServerRadioBtn_Huanghe",resources_culture);
     if (this.ServerRadioBtn_Huanghe.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_Huanghe.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_Huanghe.Visible != _)
     {
     this.ServerRadioBtn_Huanghe.Visible = _;
     }};
     // 
     // ServerCheckBox_Thunder
     // 
     {var _ = this.ServerCheckBox_Thunder.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_Thunder.Checked;
     // From this control on, the check boxes also get their own block with a saved Visible value,
     // like the radio buttons.
     resources.ApplyResources(this.ServerCheckBox_Thunder, "ServerCheckBox_Thunder",resources_culture);
     if (this.ServerCheckBox_Thunder.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Thunder.Checked = ServerCheckBox_old_Checked;
     }
     // Restores Visible only when the resources changed it.
     if (this.ServerCheckBox_Thunder.Visible != _)
     {
     this.ServerCheckBox_Thunder.Visible = _;
     }};
     // 
     // ServerRadioBtn_Thunder
     // 
     {var _ = this.ServerRadioBtn_Thunder.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_Thunder.Checked;
     resources.ApplyResources(this.ServerRadioBtn_Thunder, "ServerRadioBtn_Thunder",resources_culture);
     if (this.ServerRadioBtn_Thunder.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_Thunder.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_Thunder.Visible != _)
     {
     this.ServerRadioBtn_Thunder.Visible = _;
     }};
     // 
     // ServerCheckBox_Cloud
     // 
     {var _ = this.ServerCheckBox_Cloud.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_Cloud.Checked;
     resources.ApplyResources(this.ServerCheckBox_Cloud, "ServerCheckBox_Cloud",resources_culture);
     if (this.ServerCheckBox_Cloud.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Cloud.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_Cloud.Visible != _)
     {
     this.ServerCheckBox_Cloud.Visible = _;
     }};
     // 
     // ServerRadioBtn_Cloud
     // 
     {var _ = this.ServerRadioBtn_Cloud.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_Cloud.Checked;
     // Same two-value preservation, Checked then Visible, in its own block.
     resources.ApplyResources(this.ServerRadioBtn_Cloud, "ServerRadioBtn_Cloud",resources_culture);
     if (this.ServerRadioBtn_Cloud.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_Cloud.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_Cloud.Visible != _)
     {
     this.ServerRadioBtn_Cloud.Visible = _;
     }};
     // 
     // ServerCheckBox_Global
     // 
     {var _ = this.ServerCheckBox_Global.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_Global.Checked;
     resources.ApplyResources(this.ServerCheckBox_Global, "ServerCheckBox_Global",resources_culture);
     if (this.ServerCheckBox_Global.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Global.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_Global.Visible != _)
     {
     this.ServerCheckBox_Global.Visible = _;
     }};
     // 
     // ServerRadioBtn_Global
     // 
     {var _ = this.ServerRadioBtn_Global.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_Global.Checked;
     resources.ApplyResources(this.ServerRadioBtn_Global, "ServerRadioBtn_Global",resources_culture);
     if (this.ServerRadioBtn_Global.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_Global.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_Global.Visible != _)
     {
     this.ServerRadioBtn_Global.Visible = _;
     }};
     // 
     // ServerCheckBox_Wind
     // 
     {var _ = this.ServerCheckBox_Wind.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_Wind.Checked;
     // Checked is saved on the line above, then Visible and Checked are restored after the apply
     // only when they changed.
     resources.ApplyResources(this.ServerCheckBox_Wind, "ServerCheckBox_Wind",resources_culture);
     if (this.ServerCheckBox_Wind.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Wind.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_Wind.Visible != _)
     {
     this.ServerCheckBox_Wind.Visible = _;
     }};
     // 
     // ServerRadioBtn_Wind
     // 
     {var _ = this.ServerRadioBtn_Wind.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_Wind.Checked;
     resources.ApplyResources(this.ServerRadioBtn_Wind, "ServerRadioBtn_Wind",resources_culture);
     if (this.ServerRadioBtn_Wind.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_Wind.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_Wind.Visible != _)
     {
     this.ServerRadioBtn_Wind.Visible = _;
     }};
     // 
     // ServerCheckBox_Banana
     // 
     {var _ = this.ServerCheckBox_Banana.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_Banana.Checked;
     resources.ApplyResources(this.ServerCheckBox_Banana, "ServerCheckBox_Banana",resources_culture);
     if (this.ServerCheckBox_Banana.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Banana.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_Banana.Visible != _)
     {
     this.ServerCheckBox_Banana.Visible = _;
     }};
     // 
     // ServerRadioBtn_Banana
     // 
     {var _ = this.ServerRadioBtn_Banana.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_Banana.Checked;
     resources.ApplyResources(this.ServerRadioBtn_Banana, "ServerRadioBtn_Banana",resources_culture);
     if (this.ServerRadioBtn_Banana.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_Banana.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_Banana.Visible != _)
     {
     this.ServerRadioBtn_Banana.Visible = _;
     }};
     // 
     // ServerCheckBox_AliCloudDev
     // 
     {var _ = this.ServerCheckBox_AliCloudDev.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_AliCloudDev.Checked;
     // Same pattern; the order inside each block is read Visible, read Checked, apply, restore
     // Checked, restore Visible.
     resources.ApplyResources(this.ServerCheckBox_AliCloudDev, "ServerCheckBox_AliCloudDev",resources_culture);
     if (this.ServerCheckBox_AliCloudDev.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_AliCloudDev.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_AliCloudDev.Visible != _)
     {
     this.ServerCheckBox_AliCloudDev.Visible = _;
     }};
     // 
     // ServerRadioBtn_AliCloudDev
     // 
     {var _ = this.ServerRadioBtn_AliCloudDev.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_AliCloudDev.Checked;
     resources.ApplyResources(this.ServerRadioBtn_AliCloudDev, "ServerRadioBtn_AliCloudDev",resources_culture);
     if (this.ServerRadioBtn_AliCloudDev.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_AliCloudDev.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_AliCloudDev.Visible != _)
     {
     this.ServerRadioBtn_AliCloudDev.Visible = _;
     }};
     // 
     // ServerCheckBox_HetangEKS
     // 
     {var _ = this.ServerCheckBox_HetangEKS.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_HetangEKS.Checked;
     resources.ApplyResources(this.ServerCheckBox_HetangEKS, "ServerCheckBox_HetangEKS",resources_culture);
     if (this.ServerCheckBox_HetangEKS.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_HetangEKS.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_HetangEKS.Visible != _)
     {
     this.ServerCheckBox_HetangEKS.Visible = _;
     }};
     // 
     // ServerRadioBtn_HetangEKS
     // 
     {var _ = this.ServerRadioBtn_HetangEKS.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_HetangEKS.Checked;
     resources.ApplyResources(this.ServerRadioBtn_HetangEKS, "ServerRadioBtn_HetangEKS",resources_culture);
     if (this.ServerRadioBtn_HetangEKS.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_HetangEKS.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_HetangEKS.Visible != _)
     {
     this.ServerRadioBtn_HetangEKS.Visible = _;
     }};
     // 
     // ServerCheckBox_ChangjiangEKS
     // 
     {var _ = this.ServerCheckBox_ChangjiangEKS.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_ChangjiangEKS.Checked;
     // Same Checked and Visible preservation for the ChangjiangEKS check box.
     resources.ApplyResources(this.ServerCheckBox_ChangjiangEKS, "ServerCheckBox_ChangjiangEKS",resources_culture);
     if (this.ServerCheckBox_ChangjiangEKS.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_ChangjiangEKS.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_ChangjiangEKS.Visible != _)
     {
     this.ServerCheckBox_ChangjiangEKS.Visible = _;
     }};
     // 
     // ServerRadioBtn_ChangjiangEKS
     // 
     {var _ = this.ServerRadioBtn_ChangjiangEKS.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_ChangjiangEKS.Checked;
     resources.ApplyResources(this.ServerRadioBtn_ChangjiangEKS, "ServerRadioBtn_ChangjiangEKS",resources_culture);
     if (this.ServerRadioBtn_ChangjiangEKS.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_ChangjiangEKS.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_ChangjiangEKS.Visible != _)
     {
     this.ServerRadioBtn_ChangjiangEKS.Visible = _;
     }};
     // 
     // ServerCheckBox_HuangheEKS
     // 
     {var _ = this.ServerCheckBox_HuangheEKS.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_HuangheEKS.Checked;
     resources.ApplyResources(this.ServerCheckBox_HuangheEKS, "ServerCheckBox_HuangheEKS",resources_culture);
     if (this.ServerCheckBox_HuangheEKS.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_HuangheEKS.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_HuangheEKS.Visible != _)
     {
     this.ServerCheckBox_HuangheEKS.Visible = _;
     }};
     // 
     // ServerRadioBtn_HuangheEKS
     // 
     {var _ = this.ServerRadioBtn_HuangheEKS.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_HuangheEKS.Checked;
     resources.ApplyResources(this.ServerRadioBtn_HuangheEKS, "ServerRadioBtn_HuangheEKS",resources_culture);
     if (this.ServerRadioBtn_HuangheEKS.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_HuangheEKS.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_HuangheEKS.Visible != _)
     {
     this.ServerRadioBtn_HuangheEKS.Visible = _;
     }};
     // 
     // ServerCheckBox_GuangcaiEKS
     // 
     {var _ = this.ServerCheckBox_GuangcaiEKS.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_GuangcaiEKS.Checked;
     // Same preservation for the GuangcaiEKS check box.
     resources.ApplyResources(this.ServerCheckBox_GuangcaiEKS, "ServerCheckBox_GuangcaiEKS",resources_culture);
     if (this.ServerCheckBox_GuangcaiEKS.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_GuangcaiEKS.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_GuangcaiEKS.Visible != _)
     {
     this.ServerCheckBox_GuangcaiEKS.Visible = _;
     }};
     // 
     // ServerRadioBtn_GuangcaiEKS
     // 
     {var _ = this.ServerRadioBtn_GuangcaiEKS.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_GuangcaiEKS.Checked;
     resources.ApplyResources(this.ServerRadioBtn_GuangcaiEKS, "ServerRadioBtn_GuangcaiEKS",resources_culture);
     if (this.ServerRadioBtn_GuangcaiEKS.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_GuangcaiEKS.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_GuangcaiEKS.Visible != _)
     {
     this.ServerRadioBtn_GuangcaiEKS.Visible = _;
     }};
     // 
     // ServerCheckBox_Guangcai
     // 
     {var _ = this.ServerCheckBox_Guangcai.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_Guangcai.Checked;
     resources.ApplyResources(this.ServerCheckBox_Guangcai, "ServerCheckBox_Guangcai",resources_culture);
     if (this.ServerCheckBox_Guangcai.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Guangcai.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_Guangcai.Visible != _)
     {
     this.ServerCheckBox_Guangcai.Visible = _;
     }};
     // 
     // ServerRadioBtn_Guangcai
     // 
     {var _ = this.ServerRadioBtn_Guangcai.Visible;
     ServerCheckBox_old_Checked = this.ServerRadioBtn_Guangcai.Checked;
     resources.ApplyResources(this.ServerRadioBtn_Guangcai, "ServerRadioBtn_Guangcai",resources_culture);
     if (this.ServerRadioBtn_Guangcai.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerRadioBtn_Guangcai.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerRadioBtn_Guangcai.Visible != _)
     {
     this.ServerRadioBtn_Guangcai.Visible = _;
     }};
     // 
     // ServerCheckBox_AliCloud1
     // 
     {var _ = this.ServerCheckBox_AliCloud1.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_AliCloud1.Checked;
     // The two numbered AliCloud check boxes have no paired radio button here, but keep Checked
     // and Visible the same way.
     resources.ApplyResources(this.ServerCheckBox_AliCloud1, "ServerCheckBox_AliCloud1",resources_culture);
     if (this.ServerCheckBox_AliCloud1.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_AliCloud1.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_AliCloud1.Visible != _)
     {
     this.ServerCheckBox_AliCloud1.Visible = _;
     }};
     // 
     // ServerCheckBox_AliCloud2
     // 
     {var _ = this.ServerCheckBox_AliCloud2.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_AliCloud2.Checked;
     resources.ApplyResources(this.ServerCheckBox_AliCloud2, "ServerCheckBox_AliCloud2",resources_culture);
     if (this.ServerCheckBox_AliCloud2.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_AliCloud2.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_AliCloud2.Visible != _)
     {
     this.ServerCheckBox_AliCloud2.Visible = _;
     }};
     // 
     // ServerCheckBox_Talreria
     // 
     {var _ = this.ServerCheckBox_Talreria.Visible;
     ServerCheckBox_old_Checked = this.ServerCheckBox_Talreria.Checked;
     // The last server control uses the same block pattern as the others.
     resources.ApplyResources(this.ServerCheckBox_Talreria, "ServerCheckBox_Talreria",resources_culture);
     if (this.ServerCheckBox_Talreria.Checked != ServerCheckBox_old_Checked)
     {
     this.ServerCheckBox_Talreria.Checked = ServerCheckBox_old_Checked;
     }
     if (this.ServerCheckBox_Talreria.Visible != _)
     {
     this.ServerCheckBox_Talreria.Visible = _;
     }};
     // 
     // tabControl_Settings
     // 
     resources.ApplyResources(this.tabControl_Settings, "tabControl_Settings",resources_culture);
                  
     // Called after the tab control's resources are applied and before the main panel's, so the
     // board tab's visibility is set from code rather than from the resources.
     ResetVisibility_BoardTab();

     // 
     // MainPanel
     // 
     resources.ApplyResources(this.MainPanel, "MainPanel",resources_culture);
     // 
     // CloseBtn
     // 
     resources.ApplyResources(this.CloseBtn, "CloseBtn",resources_culture);
     // 
     // TitleLabel
     // 
     resources.ApplyResources(this.TitleLabel, "TitleLabel",resources_culture);
     // 
     // SettingForm
     //    
     resources.ApplyResources(this, "$this",resources_culture);

     // Images are set from RainData resources after all ApplyResources calls, so they replace any
     // image the form's own resources assigned.
     this.CloseBtn.BackgroundImage =  RainData.Properties.Resources.close_dialog ;
     // The loading image is set even though the picture box was hidden earlier, so it is ready
     // when the box is shown.
     this.loadingPictureBox_Danmu.Image =  RainData.Properties.Resources.version_loading ;
     this.ValuePanel_EraserThreshold.BackgroundImage =  RainData.Properties.Resources.rect_righttips ;
     this.TrackCtrlCursorPicBox.Image =  RainData.Properties.Resources.trackbtn_oval ;
     // ResumeLayout(false) lifts each suspend without an immediate layout, and the PerformLayout
     // calls run the deferred layout once per container.
     this.tabPage_Danmaku.ResumeLayout(false);
     this.panel_Danmaku.ResumeLayout(false);
     this.panel_Danmaku.PerformLayout();
     this.panel_ShowDanmuAnim.ResumeLayout(false);
     this.panel_ShowDanmuAnim.PerformLayout();
     ((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox_Danmu)).EndInit();
     ((System.ComponentModel.ISupportInitialize)(this.trackBar_DanmuSpeed)).EndInit();
     this.tabPage_General.ResumeLayout(false);
     this.panel_General.ResumeLayout(false);
     this.panel_General.PerformLayout();
     // The tab control is resumed without a PerformLayout call of its own; its layout runs through
     // the form's PerformLayout at the end.
     this.tabControl_Settings.ResumeLayout(false);
     this.tabPage_LectureSlides.ResumeLayout(false);
     this.panel_SlidesResolution.ResumeLayout(false);
     this.panel_SlidesResolution.PerformLayout();
     this.panel_SendingSlides.ResumeLayout(false);
     this.panel_SendingSlides.PerformLayout();
     this.tabPage_Language.ResumeLayout(false);
     this.panel_Language.ResumeLayout(false);
     this.panel_Language.PerformLayout();
     this.tabPage_Board.ResumeLayout(false);
     this.panel_Board.ResumeLayout(false);
     this.panel_Board.PerformLayout();
     this.panel_DefaultWndState.ResumeLayout(false);
     this.panel_DefaultWndState.PerformLayout();
     this.panel_EraserThreshold.ResumeLayout(false);
     this.panel_EraserThreshold.PerformLayout();
     this.TrackPanel_EraserThreshold.ResumeLayout(false);
     ((System.ComponentModel.ISupportInitialize)(this.TrackCtrlCursorPicBox)).EndInit();
     this.ValuePanel_EraserThreshold.ResumeLayout(false);
     this.ValuePanel_EraserThreshold.PerformLayout();
     this.panel_FrameAngle.ResumeLayout(false);
     ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Direction_lt3)).EndInit();
     ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Direction_rb2)).EndInit();
     ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Direction_rt1)).EndInit();
     ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Direction_lb0)).EndInit();
     this.panel_BtnType.ResumeLayout(false);
     this.panel_BtnType.PerformLayout();
     this.tabPage_Servers.ResumeLayout(false);
     this.panel_Servers.ResumeLayout(false);
     this.panel_Servers.PerformLayout();
     this.MainPanel.ResumeLayout(false);
     // The form is resumed last and laid out once, after all child containers have settled.
     this.ResumeLayout(false);
     this.PerformLayout();
    // The shared check box is synced a second time from Globals.ThisAddIn.SharedVersion, with its
    // handler detached because setting Checked raises CheckedChanged.
    SharedCheckBox.CheckedChanged -= new System.EventHandler(this.SharedCheckBox_CheckedChanged);
    // Writes only when the value differs, so an unchanged box is not touched.
    if (this.SharedCheckBox.Checked != Globals.ThisAddIn.SharedVersion) {
      this.SharedCheckBox.Checked = Globals.ThisAddIn.SharedVersion;
    }
    // The handler is reattached after the sync, so later clicks reach
    // SharedCheckBox_CheckedChanged.
    SharedCheckBox.CheckedChanged += new System.EventHandler(this.SharedCheckBox_CheckedChanged);

    // The boot check box is synced to the result of AutoStartHelper.CheckAutoStart instead of the
    // value kept earlier, so the live result takes precedence.
    bool rualBootCheck = RainUtils.AutoStartHelper.CheckAutoStart();
    BootCheckBox.CheckedChanged -= new System.EventHandler(this.BootCheckBox_CheckedChanged);
    // Sets Checked only when it differs, with BootCheckBox_CheckedChanged detached around the
    // change.
    if (BootCheckBox.Checked != rualBootCheck)
    {
        BootCheckBox.Checked = rualBootCheck;
    }
    // The handler is reattached after the sync.
    BootCheckBox.CheckedChanged += new System.EventHandler(this.BootCheckBox_CheckedChanged);

    // Runs after layout is resumed and the live values are synced, so it works on controls that
    // already carry the new culture's text.
    ResetBoardConfigUI();

    // Runs after the board refresh, as the last refresh helper of the pass.
    InitConfigIndexesUI();
   
    // Hidden as the final step, after every ApplyResources call, so no Visible value from the
    // resources can show the emoji check box again.
    chk_DisplayEmoji.Visible = false;
     }
     catch
     {

     }
     }
     );
    }

  }
 }
