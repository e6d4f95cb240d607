/*
 * Builds the settings dialog, a shadowed form with tabs for general, danmaku, lecture slide,
 * language, board and server options, and fixes its initial state before it is shown. The
 * constructor lets the designer code create the controls, sets the close button image and two
 * timer intervals, and then fills the language list. The language choice comes from the stored
 * culture name, or from the Office UI language when none is stored, and the resolved name is
 * written back to ResourcesManager.ConfigCultureName. The remaining fields are tab and language
 * index constants, working state for saving, danmaku preview and a dragged track control, and the
 * control references themselves.
 */
using System;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows;
using System.IO;
using System.Drawing;
using Rain.Conf;
using static RainUtils.Utils;

using Path = System.IO.Path;
using File = System.IO.File;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Office = Microsoft.Office.Core;
using Rain.Data.Conf;

namespace Rain
{
    public partial class SettingForm : RainForms.ShadowForm
    {
        public SettingForm()
        {
            // Runs first because the statements below use CloseBtn, both timers and
            // comboBox_Language, which are plain fields until the designer code assigns them.
            InitializeComponent();
            SkinMobile = true;
            // Replaces the close button background with the dialog-style close image from the
            // shared resource assembly.
            CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog;

            #region 初始化各类控件

            // Windows Forms timer intervals are in milliseconds, so this timer ticks once a second
            // and Timer_ShowDanmaku every 1.1 seconds.
            CountDown_SavingToServer.Interval = 1000;
            Timer_ShowDanmaku.Interval = 1100;

            // The handler is detached while the list is filled and its first index is set, so that
            // the programmatic selection does not run the language change logic. It is reattached
            // afterwards so that later user selections do. Removing a delegate that was never
            // attached is harmless.
            comboBox_Language.SelectedIndexChanged -= comboBox_Language_SelectedIndexChanged;
            InitLanguageComboBoxItems();
            comboBox_Language.SelectedIndexChanged += comboBox_Language_SelectedIndexChanged;

            #endregion
        }

        /// <summary>
        /// Adds the two display names and selects one of them from the configured culture. The
        /// Chinese entry is added first and English second, which is the order ZH_CN_LANGUAGEINDEX
        /// (0) and EN_US_LANGUAGEINDEX (1) depend on.
        /// </summary>
        private void InitLanguageComboBoxItems()
        {
            comboBox_Language.Items.Add(RainData.Properties.Resources.String_LANGUAGE_DISPLAY_ZH_CN);
            comboBox_Language.Items.Add(RainData.Properties.Resources.String_LANGUAGE_DISPLAY_EN);

            // A stored culture name is normalised through AdjustCultureName. Otherwise the Office
            // UI language is used, and in both cases the result is stored back as the configured
            // culture.
            if (!string.IsNullOrEmpty(ResourcesManager.ConfigCultureName))
            {
                ResourcesManager.ConfigCultureName = ResourcesManager.AdjustCultureName(ResourcesManager.ConfigCultureName);
            }
            else
            {
                ResourcesManager.ConfigCultureName = GetCultureNameBasedOnOffice();
            }

            // The comparison ignores case, so "zh-cn" also selects Chinese. Every other value,
            // including the empty result of a failed Office lookup, falls through to English.
            if (string.Equals(ResourcesManager.ConfigCultureName, "zh-CN", StringComparison.OrdinalIgnoreCase))
            {
                comboBox_Language.SelectedIndex = ZH_CN_LANGUAGEINDEX;
            }
            else
            {
                comboBox_Language.SelectedIndex = EN_US_LANGUAGEINDEX;
            }
        }

        /// <summary>
        /// Reads the Office UI language ID from the add-in's host application and turns it into a
        /// culture through CultureInfo.GetCultureInfo. The culture's name is then normalised the
        /// same way as a stored name.
        /// </summary>
        private static string GetCultureNameBasedOnOffice()
        {
            // Stays empty if the lookup below throws. The caller then selects English.
            string cultureName = "";
            // Any exception is swallowed, whether from the COM call into Office or from
            // GetCultureInfo rejecting the ID, so the dialog still opens.
            try
            {
                //https://learn.microsoft.com/zh-cn/office/vba/api/office.msoapplanguageid
                System.Globalization.CultureInfo officeCulture = System.Globalization.CultureInfo.GetCultureInfo(
                    Globals.ThisAddIn.Application.LanguageSettings[Office.MsoAppLanguageID.msoLanguageIDUI]);
                if (officeCulture != null)
                {
                    cultureName = ResourcesManager.AdjustCultureName(officeCulture.Name);
                }
            }
            catch (Exception)
            {
            }
            return cultureName;
        }

        /// <summary>
        /// Event handler with the standard EventHandler signature. It reapplies the localized
        /// strings to the form when the culture changes.
        /// </summary>
        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }

        /// <summary>
        /// Positional indices of the tab pages inside tabControl_Settings.
        /// </summary>
        private const int GENERAL_TABINDEX = 0;
        private const int DANMAKU_TABINDEX = 1;
        private const int LECTURESLIDES_TABINDEX = 2;
        private const int LANGUAGE_TABINDEX = 3;

        /// <summary>
        /// Positions within comboBox_Language, matching the order in which
        /// InitLanguageComboBoxItems adds the items.
        /// </summary>
        private const int ZH_CN_LANGUAGEINDEX = 0;
        private const int EN_US_LANGUAGEINDEX = 1;

        private Font _fontSelected;
        private Font _fontUnSelected;
        private int _lastTabIndex;
        /// <summary>
        /// Field initializers run when the form is constructed, before the constructor body. The
        /// value is therefore the default config index current at that moment and is not re-read
        /// later.
        /// </summary>
        private int _newDefaultConfigIndex = ConfigHelper.CurDefaultConfigIndexValue;

        private RainLocalConfig _tempLocalConfig;
        private RainUserConfig _tempUserConfig;
        private bool _saving = false;
        private bool _showDanmuPreview = false;
        /// <summary>
        /// Starts at -1 rather than at a count of zero.
        /// </summary>
        private int _counter_DanmakuPreview = -1;
        private System.Windows.Forms.Control _lastControl = null;
        private bool _showAnimChanged = false;
        private bool _dragging = false;
        private int _mouseDownX = 0;
        /// <summary>
        /// Lower and upper bounds, 5 and 80, for the custom track control that the drag and
        /// mouse-down fields below belong to.
        /// </summary>
        private int _minValue_TrackCtrl = 5;
        private int _maxValue_TrackCtrl = 80;
        /// <summary>
        /// Holds the cursor's x position captured at mouse down, next to _mouseDownX, so that a
        /// drag can be measured from where it started.
        /// </summary>
        private int _trackCursorX_MouseDown = 0;

        /// <summary>
        /// Designer container for components that are not controls.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Drives the once-a-second countdown, at the interval set in the constructor.
        /// </summary>
        private System.Windows.Forms.Timer CountDown_SavingToServer;
        private System.Windows.Forms.Timer Timer_ShowDanmaku;
        private System.Windows.Forms.TabPage tabPage_Danmaku;
        private System.Windows.Forms.Panel panel_Danmaku;
        private System.Windows.Forms.Label TipsLabel_Danmu;
        private System.Windows.Forms.PictureBox loadingPictureBox_Danmu;
        private System.Windows.Forms.CheckBox chk_DisplayEmoji;
        private System.Windows.Forms.Label SaveMessageLabel_Danmu;
        private System.Windows.Forms.Label DanmuSpeedLabel_Fast;
        private System.Windows.Forms.Label DanmuSpeedLabel_Middle;
        private System.Windows.Forms.Label DanmuSpeedLabel_Slow;
        private System.Windows.Forms.TrackBar trackBar_DanmuSpeed;
        private System.Windows.Forms.Label label_DanmuSpeed;
        private System.Windows.Forms.TabPage tabPage_General;
        private System.Windows.Forms.Panel panel_General;
        private System.Windows.Forms.CheckBox SharedCheckBox;
        private System.Windows.Forms.Label SharedDetailLabel;
        private System.Windows.Forms.TabControl tabControl_Settings;
        private System.Windows.Forms.TabPage tabPage_Language;
        private System.Windows.Forms.Panel panel_Language;
        private System.Windows.Forms.ComboBox comboBox_Language;
        private System.Windows.Forms.TabPage tabPage_LectureSlides;
        private System.Windows.Forms.Panel panel_SlidesResolution;
        private System.Windows.Forms.Label label_Slides_HighTips;
        private System.Windows.Forms.RadioButton radioButton_Slides_High;
        private System.Windows.Forms.Label label_Slides_StandardTips;
        private System.Windows.Forms.RadioButton radioButton_Slides_Standard;
        private System.Windows.Forms.Label label_SlidesResolution;
        private System.Windows.Forms.Panel panel_SendingSlides;
        private System.Windows.Forms.Label label_SendingSlides;
        private System.Windows.Forms.Label label_SendingSlidesTips;
        private System.Windows.Forms.CheckBox checkBox_SendingSlides;
        private System.Windows.Forms.TabPage tabPage_Board;
        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.Button CloseBtn;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.Label TipsLabel_Language;
        private System.Windows.Forms.Panel panel_Board;
        private System.Windows.Forms.Label TipsLabel_Board;
        private System.Windows.Forms.Panel panel_FrameAngle;
        private System.Windows.Forms.Panel panel_BtnType;
        private System.Windows.Forms.RadioButton radioButton_BtnType_Pie;
        private System.Windows.Forms.RadioButton radioButton_BtnType_Rect;
        private System.Windows.Forms.Label label_BtnType;
        private System.Windows.Forms.Label label_FrameAngle;
        /// <summary>
        /// The four direction picture boxes end in different digits, 0 to 3, each paired with a
        /// position suffix.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox_Direction_lt3;
        private System.Windows.Forms.PictureBox pictureBox_Direction_rb2;
        private System.Windows.Forms.PictureBox pictureBox_Direction_rt1;
        private System.Windows.Forms.PictureBox pictureBox_Direction_lb0;
        private System.Windows.Forms.Panel panel_EraserThreshold;
        private System.Windows.Forms.Label label_EraserThreshold;
        private System.Windows.Forms.Label TipsLabel_EraserThreshold;
        /// <summary>
        /// Value display for the eraser threshold, built from panels and labels instead of a
        /// standard TrackBar.
        /// </summary>
        private System.Windows.Forms.Panel ValuePanel_EraserThreshold;
        private System.Windows.Forms.Label ValueLabel_EraserThreshold;
        private System.Windows.Forms.Panel TrackPanel_EraserThreshold;
        private System.Windows.Forms.Label TracMarkTipsLabel3;
        private System.Windows.Forms.Label TrackMarkLabel3;
        private System.Windows.Forms.Label TracMarkTipsLabel2;
        private System.Windows.Forms.Label TrackMarkLabel2;
        private System.Windows.Forms.Label TracMarkTipsLabel1;
        private System.Windows.Forms.Label TrackMarkLabel1;
        private System.Windows.Forms.Label TrackCtrlSelectedLabel;
        private System.Windows.Forms.Label TrackCtrlBackLabel;
        private System.Windows.Forms.Panel panel_DefaultWndState;
        private System.Windows.Forms.RadioButton radioButton_WndNormal;
        private System.Windows.Forms.RadioButton radioButton_WndMaximized;
        private System.Windows.Forms.Label label_DefaultWndState;
        /// <summary>
        /// Picture box named with the same TrackCtrl prefix as the bounds and cursor fields above.
        /// </summary>
        private System.Windows.Forms.PictureBox TrackCtrlCursorPicBox;
        private System.Windows.Forms.Label BootDetailLabel;
        private System.Windows.Forms.CheckBox BootCheckBox;
        private System.Windows.Forms.Label label_ShowDanmuAnim;
        private System.Windows.Forms.Panel panel_ShowDanmuAnim;
        private System.Windows.Forms.RadioButton radioButton_DanmuAnimOff;
        private System.Windows.Forms.RadioButton radioButton_DanmuAnimOn;
        /// <summary>
        /// The server tab holds one check box per server name and, further down, a radio button for
        /// each of the same names.
        /// </summary>
        private System.Windows.Forms.TabPage tabPage_Servers;
        private System.Windows.Forms.Panel panel_Servers;
        private System.Windows.Forms.CheckBox ServerCheckBox_Global;
        private System.Windows.Forms.CheckBox ServerCheckBox_Cloud;
        private System.Windows.Forms.CheckBox ServerCheckBox_Thunder;
        private System.Windows.Forms.CheckBox ServerCheckBox_Hetang;
        private System.Windows.Forms.CheckBox ServerCheckBox_Changjiang;
        private System.Windows.Forms.CheckBox ServerCheckBox_Huanghe;
        private System.Windows.Forms.Label TipsLabel_Servers;
        private System.Windows.Forms.CheckBox ServerCheckBox_Rain;
        private System.Windows.Forms.Label label_SelectConfigIndexes;
        private System.Windows.Forms.CheckBox ServerCheckBox_Wind;
        private System.Windows.Forms.CheckBox ServerCheckBox_Banana;
        private System.Windows.Forms.CheckBox ServerCheckBox_AliCloudDev;
        private System.Windows.Forms.CheckBox ServerCheckBox_HuangheEKS;
        private System.Windows.Forms.CheckBox ServerCheckBox_ChangjiangEKS;
        private System.Windows.Forms.CheckBox ServerCheckBox_HetangEKS;
        private System.Windows.Forms.CheckBox ServerCheckBox_GuangcaiEKS;
        private System.Windows.Forms.CheckBox ServerCheckBox_Guangcai;
        private System.Windows.Forms.CheckBox ServerCheckBox_AliCloud1;
        private System.Windows.Forms.CheckBox ServerCheckBox_AliCloud2;
        private System.Windows.Forms.CheckBox ServerCheckBox_Talreria;
        /// <summary>
        /// Radio buttons that repeat the server names used by the check boxes above, one per name.
        /// </summary>
        private System.Windows.Forms.RadioButton ServerRadioBtn_GuangcaiEKS;
        private System.Windows.Forms.RadioButton ServerRadioBtn_HetangEKS;
        private System.Windows.Forms.RadioButton ServerRadioBtn_ChangjiangEKS;
        private System.Windows.Forms.RadioButton ServerRadioBtn_HuangheEKS;
        private System.Windows.Forms.RadioButton ServerRadioBtn_AliCloudDev;
        private System.Windows.Forms.RadioButton ServerRadioBtn_Banana;
        private System.Windows.Forms.RadioButton ServerRadioBtn_Wind;
        private System.Windows.Forms.RadioButton ServerRadioBtn_Global;
        private System.Windows.Forms.RadioButton ServerRadioBtn_Cloud;
        private System.Windows.Forms.RadioButton ServerRadioBtn_Thunder;
        private System.Windows.Forms.RadioButton ServerRadioBtn_Guangcai;
        private System.Windows.Forms.RadioButton ServerRadioBtn_Hetang;
        private System.Windows.Forms.RadioButton ServerRadioBtn_Changjiang;
        private System.Windows.Forms.RadioButton ServerRadioBtn_Huanghe;
        private System.Windows.Forms.RadioButton ServerRadioBtn_Rain;
        private System.Windows.Forms.Label label_SelectServerTitle;
    }
}
