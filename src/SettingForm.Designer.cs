using System;

namespace Rain
{
    public partial class SettingForm : RainForms.ShadowForm
    {
        #region 组件设计器生成的代码
        // 注意: 以下过程是设计器所必需的，
        // 可以使用设计器修改它。
        // 请不要使用代码编辑器修改它。
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Rain.SettingForm));
            this.CountDown_SavingToServer = new System.Windows.Forms.Timer(this.components);
            this.Timer_ShowDanmaku = new System.Windows.Forms.Timer(this.components);
            this.tabPage_Danmaku = new System.Windows.Forms.TabPage();
            this.panel_Danmaku = new System.Windows.Forms.Panel();
            this.panel_ShowDanmuAnim = new System.Windows.Forms.Panel();
            this.radioButton_DanmuAnimOff = new System.Windows.Forms.RadioButton();
            this.radioButton_DanmuAnimOn = new System.Windows.Forms.RadioButton();
            this.label_ShowDanmuAnim = new System.Windows.Forms.Label();
            this.TipsLabel_Danmu = new System.Windows.Forms.Label();
            this.loadingPictureBox_Danmu = new System.Windows.Forms.PictureBox();
            this.chk_DisplayEmoji = new System.Windows.Forms.CheckBox();
            this.SaveMessageLabel_Danmu = new System.Windows.Forms.Label();
            this.DanmuSpeedLabel_Fast = new System.Windows.Forms.Label();
            this.DanmuSpeedLabel_Middle = new System.Windows.Forms.Label();
            this.DanmuSpeedLabel_Slow = new System.Windows.Forms.Label();
            this.trackBar_DanmuSpeed = new System.Windows.Forms.TrackBar();
            this.label_DanmuSpeed = new System.Windows.Forms.Label();
            this.tabPage_General = new System.Windows.Forms.TabPage();
            this.panel_General = new System.Windows.Forms.Panel();
            this.BootDetailLabel = new System.Windows.Forms.Label();
            this.BootCheckBox = new System.Windows.Forms.CheckBox();
            this.SharedDetailLabel = new System.Windows.Forms.Label();
            this.SharedCheckBox = new System.Windows.Forms.CheckBox();
            this.tabControl_Settings = new System.Windows.Forms.TabControl();
            this.tabPage_LectureSlides = new System.Windows.Forms.TabPage();
            this.panel_SlidesResolution = new System.Windows.Forms.Panel();
            this.label_Slides_HighTips = new System.Windows.Forms.Label();
            this.radioButton_Slides_High = new System.Windows.Forms.RadioButton();
            this.label_Slides_StandardTips = new System.Windows.Forms.Label();
            this.radioButton_Slides_Standard = new System.Windows.Forms.RadioButton();
            this.label_SlidesResolution = new System.Windows.Forms.Label();
            this.panel_SendingSlides = new System.Windows.Forms.Panel();
            this.label_SendingSlides = new System.Windows.Forms.Label();
            this.label_SendingSlidesTips = new System.Windows.Forms.Label();
            this.checkBox_SendingSlides = new System.Windows.Forms.CheckBox();
            this.tabPage_Language = new System.Windows.Forms.TabPage();
            this.panel_Language = new System.Windows.Forms.Panel();
            this.TipsLabel_Language = new System.Windows.Forms.Label();
            this.comboBox_Language = new System.Windows.Forms.ComboBox();
            this.tabPage_Board = new System.Windows.Forms.TabPage();
            this.panel_Board = new System.Windows.Forms.Panel();
            this.panel_DefaultWndState = new System.Windows.Forms.Panel();
            this.radioButton_WndNormal = new System.Windows.Forms.RadioButton();
            this.radioButton_WndMaximized = new System.Windows.Forms.RadioButton();
            this.label_DefaultWndState = new System.Windows.Forms.Label();
            this.panel_EraserThreshold = new System.Windows.Forms.Panel();
            this.TrackPanel_EraserThreshold = new System.Windows.Forms.Panel();
            this.TrackCtrlCursorPicBox = new System.Windows.Forms.PictureBox();
            this.TrackCtrlSelectedLabel = new System.Windows.Forms.Label();
            this.TrackCtrlBackLabel = new System.Windows.Forms.Label();
            this.TracMarkTipsLabel3 = new System.Windows.Forms.Label();
            this.TracMarkTipsLabel2 = new System.Windows.Forms.Label();
            this.TracMarkTipsLabel1 = new System.Windows.Forms.Label();
            this.TrackMarkLabel3 = new System.Windows.Forms.Label();
            this.TrackMarkLabel2 = new System.Windows.Forms.Label();
            this.TrackMarkLabel1 = new System.Windows.Forms.Label();
            this.ValuePanel_EraserThreshold = new System.Windows.Forms.Panel();
            this.ValueLabel_EraserThreshold = new System.Windows.Forms.Label();
            this.TipsLabel_EraserThreshold = new System.Windows.Forms.Label();
            this.label_EraserThreshold = new System.Windows.Forms.Label();
            this.panel_FrameAngle = new System.Windows.Forms.Panel();
            this.pictureBox_Direction_lt3 = new System.Windows.Forms.PictureBox();
            this.pictureBox_Direction_rb2 = new System.Windows.Forms.PictureBox();
            this.pictureBox_Direction_rt1 = new System.Windows.Forms.PictureBox();
            this.pictureBox_Direction_lb0 = new System.Windows.Forms.PictureBox();
            this.label_FrameAngle = new System.Windows.Forms.Label();
            this.panel_BtnType = new System.Windows.Forms.Panel();
            this.radioButton_BtnType_Pie = new System.Windows.Forms.RadioButton();
            this.radioButton_BtnType_Rect = new System.Windows.Forms.RadioButton();
            this.label_BtnType = new System.Windows.Forms.Label();
            this.TipsLabel_Board = new System.Windows.Forms.Label();
            this.tabPage_Servers = new System.Windows.Forms.TabPage();
            this.panel_Servers = new System.Windows.Forms.Panel();
            this.TipsLabel_Servers = new System.Windows.Forms.Label();
            this.label_SelectServerTitle = new System.Windows.Forms.Label();
            this.label_SelectConfigIndexes = new System.Windows.Forms.Label();
            this.ServerCheckBox_Talreria = new System.Windows.Forms.CheckBox();
            this.ServerCheckBox_AliCloud1 = new System.Windows.Forms.CheckBox();
            this.ServerCheckBox_AliCloud2 = new System.Windows.Forms.CheckBox();
            this.ServerCheckBox_Rain = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_Rain = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_Hetang = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_Hetang = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_Changjiang = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_Changjiang = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_Huanghe = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_Huanghe = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_Thunder = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_Thunder = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_Cloud = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_Cloud = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_Global = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_Global = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_Wind = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_Wind = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_Banana = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_Banana = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_AliCloudDev = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_AliCloudDev = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_HetangEKS = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_HetangEKS = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_ChangjiangEKS = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_ChangjiangEKS = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_HuangheEKS = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_HuangheEKS = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_GuangcaiEKS = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_GuangcaiEKS = new System.Windows.Forms.RadioButton();
            this.ServerCheckBox_Guangcai = new System.Windows.Forms.CheckBox();
            this.ServerRadioBtn_Guangcai = new System.Windows.Forms.RadioButton();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.CloseBtn = new System.Windows.Forms.Button();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.tabPage_Danmaku.SuspendLayout();
            this.panel_Danmaku.SuspendLayout();
            this.panel_ShowDanmuAnim.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox_Danmu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_DanmuSpeed)).BeginInit();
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
            this.SuspendLayout();
            // 
            // CountDown_SavingToServer
            // 
            this.CountDown_SavingToServer.Tick += new System.EventHandler(this.CountDown_SavingToServer_Tick);
            // 
            // Timer_ShowDanmaku
            // 
            this.Timer_ShowDanmaku.Tick += new System.EventHandler(this.Timer_ShowDanmaku_Tick);
            // 
            // tabPage_Danmaku
            // 
            this.tabPage_Danmaku.BackColor = System.Drawing.Color.White;
            this.tabPage_Danmaku.Controls.Add(this.panel_Danmaku);
            this.tabPage_Danmaku.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            resources.ApplyResources(this.tabPage_Danmaku, "tabPage_Danmaku");
            this.tabPage_Danmaku.Name = "tabPage_Danmaku";
            // 
            // panel_Danmaku
            // 
            resources.ApplyResources(this.panel_Danmaku, "panel_Danmaku");
            this.panel_Danmaku.Controls.Add(this.panel_ShowDanmuAnim);
            this.panel_Danmaku.Controls.Add(this.label_ShowDanmuAnim);
            this.panel_Danmaku.Controls.Add(this.TipsLabel_Danmu);
            this.panel_Danmaku.Controls.Add(this.loadingPictureBox_Danmu);
            this.panel_Danmaku.Controls.Add(this.chk_DisplayEmoji);
            this.panel_Danmaku.Controls.Add(this.SaveMessageLabel_Danmu);
            this.panel_Danmaku.Controls.Add(this.DanmuSpeedLabel_Fast);
            this.panel_Danmaku.Controls.Add(this.DanmuSpeedLabel_Middle);
            this.panel_Danmaku.Controls.Add(this.DanmuSpeedLabel_Slow);
            this.panel_Danmaku.Controls.Add(this.trackBar_DanmuSpeed);
            this.panel_Danmaku.Controls.Add(this.label_DanmuSpeed);
            this.panel_Danmaku.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.panel_Danmaku.Name = "panel_Danmaku";
            // 
            // panel_ShowDanmuAnim
            // 
            this.panel_ShowDanmuAnim.Controls.Add(this.radioButton_DanmuAnimOff);
            this.panel_ShowDanmuAnim.Controls.Add(this.radioButton_DanmuAnimOn);
            resources.ApplyResources(this.panel_ShowDanmuAnim, "panel_ShowDanmuAnim");
            this.panel_ShowDanmuAnim.Name = "panel_ShowDanmuAnim";
            // 
            // radioButton_DanmuAnimOff
            // 
            resources.ApplyResources(this.radioButton_DanmuAnimOff, "radioButton_DanmuAnimOff");
            this.radioButton_DanmuAnimOff.Name = "radioButton_DanmuAnimOff";
            this.radioButton_DanmuAnimOff.TabStop = true;
            this.radioButton_DanmuAnimOff.UseVisualStyleBackColor = true;
            // 
            // radioButton_DanmuAnimOn
            // 
            resources.ApplyResources(this.radioButton_DanmuAnimOn, "radioButton_DanmuAnimOn");
            this.radioButton_DanmuAnimOn.Name = "radioButton_DanmuAnimOn";
            this.radioButton_DanmuAnimOn.TabStop = true;
            this.radioButton_DanmuAnimOn.UseVisualStyleBackColor = true;
            this.radioButton_DanmuAnimOn.CheckedChanged += new System.EventHandler(this.radioButton_DanmuAnimOn_CheckedChanged);
            // 
            // label_ShowDanmuAnim
            // 
            resources.ApplyResources(this.label_ShowDanmuAnim, "label_ShowDanmuAnim");
            this.label_ShowDanmuAnim.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label_ShowDanmuAnim.Name = "label_ShowDanmuAnim";
            // 
            // TipsLabel_Danmu
            // 
            resources.ApplyResources(this.TipsLabel_Danmu, "TipsLabel_Danmu");
            this.TipsLabel_Danmu.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.TipsLabel_Danmu.Name = "TipsLabel_Danmu";
            // 
            // loadingPictureBox_Danmu
            // 
            resources.ApplyResources(this.loadingPictureBox_Danmu, "loadingPictureBox_Danmu");
            this.loadingPictureBox_Danmu.Name = "loadingPictureBox_Danmu";
            this.loadingPictureBox_Danmu.TabStop = false;
            // 
            // chk_DisplayEmoji
            // 
            resources.ApplyResources(this.chk_DisplayEmoji, "chk_DisplayEmoji");
            this.chk_DisplayEmoji.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.chk_DisplayEmoji.Name = "chk_DisplayEmoji";
            this.chk_DisplayEmoji.UseVisualStyleBackColor = true;
            this.chk_DisplayEmoji.CheckedChanged += new System.EventHandler(this.DisplayEmoji_CheckedChanged);
            // 
            // SaveMessageLabel_Danmu
            // 
            resources.ApplyResources(this.SaveMessageLabel_Danmu, "SaveMessageLabel_Danmu");
            this.SaveMessageLabel_Danmu.ForeColor = System.Drawing.Color.SkyBlue;
            this.SaveMessageLabel_Danmu.Name = "SaveMessageLabel_Danmu";
            // 
            // DanmuSpeedLabel_Fast
            // 
            resources.ApplyResources(this.DanmuSpeedLabel_Fast, "DanmuSpeedLabel_Fast");
            this.DanmuSpeedLabel_Fast.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.DanmuSpeedLabel_Fast.Name = "DanmuSpeedLabel_Fast";
            // 
            // DanmuSpeedLabel_Middle
            // 
            resources.ApplyResources(this.DanmuSpeedLabel_Middle, "DanmuSpeedLabel_Middle");
            this.DanmuSpeedLabel_Middle.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.DanmuSpeedLabel_Middle.Name = "DanmuSpeedLabel_Middle";
            // 
            // DanmuSpeedLabel_Slow
            // 
            resources.ApplyResources(this.DanmuSpeedLabel_Slow, "DanmuSpeedLabel_Slow");
            this.DanmuSpeedLabel_Slow.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.DanmuSpeedLabel_Slow.Name = "DanmuSpeedLabel_Slow";
            // 
            // trackBar_DanmuSpeed
            // 
            resources.ApplyResources(this.trackBar_DanmuSpeed, "trackBar_DanmuSpeed");
            this.trackBar_DanmuSpeed.LargeChange = 1;
            this.trackBar_DanmuSpeed.Maximum = 3;
            this.trackBar_DanmuSpeed.Minimum = 1;
            this.trackBar_DanmuSpeed.Name = "trackBar_DanmuSpeed";
            this.trackBar_DanmuSpeed.Value = 2;
            // 
            // label_DanmuSpeed
            // 
            resources.ApplyResources(this.label_DanmuSpeed, "label_DanmuSpeed");
            this.label_DanmuSpeed.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label_DanmuSpeed.Name = "label_DanmuSpeed";
            // 
            // tabPage_General
            // 
            this.tabPage_General.BackColor = System.Drawing.Color.White;
            this.tabPage_General.Controls.Add(this.panel_General);
            this.tabPage_General.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            resources.ApplyResources(this.tabPage_General, "tabPage_General");
            this.tabPage_General.Name = "tabPage_General";
            // 
            // panel_General
            // 
            resources.ApplyResources(this.panel_General, "panel_General");
            this.panel_General.Controls.Add(this.BootDetailLabel);
            this.panel_General.Controls.Add(this.BootCheckBox);
            this.panel_General.Controls.Add(this.SharedDetailLabel);
            this.panel_General.Controls.Add(this.SharedCheckBox);
            this.panel_General.Name = "panel_General";
            // 
            // BootDetailLabel
            // 
            resources.ApplyResources(this.BootDetailLabel, "BootDetailLabel");
            this.BootDetailLabel.BackColor = System.Drawing.Color.White;
            this.BootDetailLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BootDetailLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.BootDetailLabel.Name = "BootDetailLabel";
            // 
            // BootCheckBox
            // 
            resources.ApplyResources(this.BootCheckBox, "BootCheckBox");
            this.BootCheckBox.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.BootCheckBox.Name = "BootCheckBox";
            this.BootCheckBox.UseVisualStyleBackColor = true;
            this.BootCheckBox.CheckedChanged += new System.EventHandler(this.BootCheckBox_CheckedChanged);
            // 
            // SharedDetailLabel
            // 
            resources.ApplyResources(this.SharedDetailLabel, "SharedDetailLabel");
            this.SharedDetailLabel.BackColor = System.Drawing.Color.White;
            this.SharedDetailLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SharedDetailLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.SharedDetailLabel.Name = "SharedDetailLabel";
            // 
            // SharedCheckBox
            // 
            resources.ApplyResources(this.SharedCheckBox, "SharedCheckBox");
            this.SharedCheckBox.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.SharedCheckBox.Name = "SharedCheckBox";
            this.SharedCheckBox.UseVisualStyleBackColor = true;
            this.SharedCheckBox.CheckedChanged += new System.EventHandler(this.SharedCheckBox_CheckedChanged);
            // 
            // tabControl_Settings
            // 
            resources.ApplyResources(this.tabControl_Settings, "tabControl_Settings");
            this.tabControl_Settings.Controls.Add(this.tabPage_General);
            this.tabControl_Settings.Controls.Add(this.tabPage_Danmaku);
            this.tabControl_Settings.Controls.Add(this.tabPage_LectureSlides);
            this.tabControl_Settings.Controls.Add(this.tabPage_Language);
            this.tabControl_Settings.Controls.Add(this.tabPage_Board);
            this.tabControl_Settings.Controls.Add(this.tabPage_Servers);
            this.tabControl_Settings.Name = "tabControl_Settings";
            this.tabControl_Settings.SelectedIndex = 0;
            // 
            // tabPage_LectureSlides
            // 
            this.tabPage_LectureSlides.BackColor = System.Drawing.Color.White;
            this.tabPage_LectureSlides.Controls.Add(this.panel_SlidesResolution);
            this.tabPage_LectureSlides.Controls.Add(this.panel_SendingSlides);
            this.tabPage_LectureSlides.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            resources.ApplyResources(this.tabPage_LectureSlides, "tabPage_LectureSlides");
            this.tabPage_LectureSlides.Name = "tabPage_LectureSlides";
            // 
            // panel_SlidesResolution
            // 
            resources.ApplyResources(this.panel_SlidesResolution, "panel_SlidesResolution");
            this.panel_SlidesResolution.BackColor = System.Drawing.Color.White;
            this.panel_SlidesResolution.Controls.Add(this.label_Slides_HighTips);
            this.panel_SlidesResolution.Controls.Add(this.radioButton_Slides_High);
            this.panel_SlidesResolution.Controls.Add(this.label_Slides_StandardTips);
            this.panel_SlidesResolution.Controls.Add(this.radioButton_Slides_Standard);
            this.panel_SlidesResolution.Controls.Add(this.label_SlidesResolution);
            this.panel_SlidesResolution.Name = "panel_SlidesResolution";
            // 
            // label_Slides_HighTips
            // 
            resources.ApplyResources(this.label_Slides_HighTips, "label_Slides_HighTips");
            this.label_Slides_HighTips.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label_Slides_HighTips.Name = "label_Slides_HighTips";
            // 
            // radioButton_Slides_High
            // 
            resources.ApplyResources(this.radioButton_Slides_High, "radioButton_Slides_High");
            this.radioButton_Slides_High.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.radioButton_Slides_High.Name = "radioButton_Slides_High";
            this.radioButton_Slides_High.UseVisualStyleBackColor = true;
            this.radioButton_Slides_High.CheckedChanged += new System.EventHandler(this.radioButton_Slides_High_CheckedChanged);
            // 
            // label_Slides_StandardTips
            // 
            resources.ApplyResources(this.label_Slides_StandardTips, "label_Slides_StandardTips");
            this.label_Slides_StandardTips.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label_Slides_StandardTips.Name = "label_Slides_StandardTips";
            // 
            // radioButton_Slides_Standard
            // 
            resources.ApplyResources(this.radioButton_Slides_Standard, "radioButton_Slides_Standard");
            this.radioButton_Slides_Standard.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.radioButton_Slides_Standard.Name = "radioButton_Slides_Standard";
            this.radioButton_Slides_Standard.UseVisualStyleBackColor = true;
            this.radioButton_Slides_Standard.CheckedChanged += new System.EventHandler(this.radioButton_Slides_High_CheckedChanged);
            // 
            // label_SlidesResolution
            // 
            resources.ApplyResources(this.label_SlidesResolution, "label_SlidesResolution");
            this.label_SlidesResolution.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label_SlidesResolution.Name = "label_SlidesResolution";
            // 
            // panel_SendingSlides
            // 
            resources.ApplyResources(this.panel_SendingSlides, "panel_SendingSlides");
            this.panel_SendingSlides.BackColor = System.Drawing.Color.White;
            this.panel_SendingSlides.Controls.Add(this.label_SendingSlides);
            this.panel_SendingSlides.Controls.Add(this.label_SendingSlidesTips);
            this.panel_SendingSlides.Controls.Add(this.checkBox_SendingSlides);
            this.panel_SendingSlides.Name = "panel_SendingSlides";
            // 
            // label_SendingSlides
            // 
            resources.ApplyResources(this.label_SendingSlides, "label_SendingSlides");
            this.label_SendingSlides.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label_SendingSlides.Name = "label_SendingSlides";
            // 
            // label_SendingSlidesTips
            // 
            resources.ApplyResources(this.label_SendingSlidesTips, "label_SendingSlidesTips");
            this.label_SendingSlidesTips.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label_SendingSlidesTips.Name = "label_SendingSlidesTips";
            // 
            // checkBox_SendingSlides
            // 
            resources.ApplyResources(this.checkBox_SendingSlides, "checkBox_SendingSlides");
            this.checkBox_SendingSlides.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.checkBox_SendingSlides.Name = "checkBox_SendingSlides";
            this.checkBox_SendingSlides.UseVisualStyleBackColor = true;
            this.checkBox_SendingSlides.CheckedChanged += new System.EventHandler(this.checkBox_SendingSlides_CheckedChanged);
            // 
            // tabPage_Language
            // 
            this.tabPage_Language.BackColor = System.Drawing.Color.White;
            this.tabPage_Language.Controls.Add(this.panel_Language);
            this.tabPage_Language.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            resources.ApplyResources(this.tabPage_Language, "tabPage_Language");
            this.tabPage_Language.Name = "tabPage_Language";
            // 
            // panel_Language
            // 
            resources.ApplyResources(this.panel_Language, "panel_Language");
            this.panel_Language.Controls.Add(this.TipsLabel_Language);
            this.panel_Language.Controls.Add(this.comboBox_Language);
            this.panel_Language.Name = "panel_Language";
            // 
            // TipsLabel_Language
            // 
            resources.ApplyResources(this.TipsLabel_Language, "TipsLabel_Language");
            this.TipsLabel_Language.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.TipsLabel_Language.Name = "TipsLabel_Language";
            // 
            // comboBox_Language
            // 
            resources.ApplyResources(this.comboBox_Language, "comboBox_Language");
            this.comboBox_Language.BackColor = System.Drawing.Color.White;
            this.comboBox_Language.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Language.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.comboBox_Language.FormattingEnabled = true;
            this.comboBox_Language.Name = "comboBox_Language";
            this.comboBox_Language.SelectedIndexChanged += new System.EventHandler(this.comboBox_Language_SelectedIndexChanged);
            // 
            // tabPage_Board
            // 
            this.tabPage_Board.BackColor = System.Drawing.Color.White;
            this.tabPage_Board.Controls.Add(this.panel_Board);
            this.tabPage_Board.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            resources.ApplyResources(this.tabPage_Board, "tabPage_Board");
            this.tabPage_Board.Name = "tabPage_Board";
            // 
            // panel_Board
            // 
            resources.ApplyResources(this.panel_Board, "panel_Board");
            this.panel_Board.Controls.Add(this.panel_DefaultWndState);
            this.panel_Board.Controls.Add(this.label_DefaultWndState);
            this.panel_Board.Controls.Add(this.panel_EraserThreshold);
            this.panel_Board.Controls.Add(this.label_EraserThreshold);
            this.panel_Board.Controls.Add(this.panel_FrameAngle);
            this.panel_Board.Controls.Add(this.label_FrameAngle);
            this.panel_Board.Controls.Add(this.panel_BtnType);
            this.panel_Board.Controls.Add(this.label_BtnType);
            this.panel_Board.Controls.Add(this.TipsLabel_Board);
            this.panel_Board.Name = "panel_Board";
            // 
            // panel_DefaultWndState
            // 
            this.panel_DefaultWndState.Controls.Add(this.radioButton_WndNormal);
            this.panel_DefaultWndState.Controls.Add(this.radioButton_WndMaximized);
            resources.ApplyResources(this.panel_DefaultWndState, "panel_DefaultWndState");
            this.panel_DefaultWndState.Name = "panel_DefaultWndState";
            // 
            // radioButton_WndNormal
            // 
            resources.ApplyResources(this.radioButton_WndNormal, "radioButton_WndNormal");
            this.radioButton_WndNormal.Name = "radioButton_WndNormal";
            this.radioButton_WndNormal.TabStop = true;
            this.radioButton_WndNormal.UseVisualStyleBackColor = true;
            this.radioButton_WndNormal.CheckedChanged += new System.EventHandler(this.radioButton_WndState_CheckedChanged);
            // 
            // radioButton_WndMaximized
            // 
            resources.ApplyResources(this.radioButton_WndMaximized, "radioButton_WndMaximized");
            this.radioButton_WndMaximized.Name = "radioButton_WndMaximized";
            this.radioButton_WndMaximized.TabStop = true;
            this.radioButton_WndMaximized.UseVisualStyleBackColor = true;
            this.radioButton_WndMaximized.CheckedChanged += new System.EventHandler(this.radioButton_WndState_CheckedChanged);
            // 
            // label_DefaultWndState
            // 
            resources.ApplyResources(this.label_DefaultWndState, "label_DefaultWndState");
            this.label_DefaultWndState.Name = "label_DefaultWndState";
            // 
            // panel_EraserThreshold
            // 
            this.panel_EraserThreshold.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.panel_EraserThreshold.Controls.Add(this.TrackPanel_EraserThreshold);
            this.panel_EraserThreshold.Controls.Add(this.TracMarkTipsLabel3);
            this.panel_EraserThreshold.Controls.Add(this.TracMarkTipsLabel2);
            this.panel_EraserThreshold.Controls.Add(this.TracMarkTipsLabel1);
            this.panel_EraserThreshold.Controls.Add(this.TrackMarkLabel3);
            this.panel_EraserThreshold.Controls.Add(this.TrackMarkLabel2);
            this.panel_EraserThreshold.Controls.Add(this.TrackMarkLabel1);
            this.panel_EraserThreshold.Controls.Add(this.ValuePanel_EraserThreshold);
            this.panel_EraserThreshold.Controls.Add(this.TipsLabel_EraserThreshold);
            resources.ApplyResources(this.panel_EraserThreshold, "panel_EraserThreshold");
            this.panel_EraserThreshold.Name = "panel_EraserThreshold";
            // 
            // TrackPanel_EraserThreshold
            // 
            resources.ApplyResources(this.TrackPanel_EraserThreshold, "TrackPanel_EraserThreshold");
            this.TrackPanel_EraserThreshold.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.TrackPanel_EraserThreshold.Controls.Add(this.TrackCtrlCursorPicBox);
            this.TrackPanel_EraserThreshold.Controls.Add(this.TrackCtrlSelectedLabel);
            this.TrackPanel_EraserThreshold.Controls.Add(this.TrackCtrlBackLabel);
            this.TrackPanel_EraserThreshold.Name = "TrackPanel_EraserThreshold";
            this.TrackPanel_EraserThreshold.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TrackPanel_EraserThreshold_MouseClick);
            this.TrackPanel_EraserThreshold.MouseLeave += new System.EventHandler(this.TrackCtrl_MouseLeave);
            this.TrackPanel_EraserThreshold.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TrackCtrl_MouseMove);
            this.TrackPanel_EraserThreshold.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TrackCtrl_MouseUp);
            // 
            // TrackCtrlCursorPicBox
            // 
            resources.ApplyResources(this.TrackCtrlCursorPicBox, "TrackCtrlCursorPicBox");
            this.TrackCtrlCursorPicBox.BackColor = System.Drawing.Color.Transparent;
            this.TrackCtrlCursorPicBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.TrackCtrlCursorPicBox.Name = "TrackCtrlCursorPicBox";
            this.TrackCtrlCursorPicBox.TabStop = false;
            this.TrackCtrlCursorPicBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TrackCtrlCursorPicBox_MouseDown);
            this.TrackCtrlCursorPicBox.MouseLeave += new System.EventHandler(this.TrackCtrl_MouseLeave);
            this.TrackCtrlCursorPicBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TrackCtrl_MouseMove);
            this.TrackCtrlCursorPicBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TrackCtrl_MouseUp);
            // 
            // TrackCtrlSelectedLabel
            // 
            resources.ApplyResources(this.TrackCtrlSelectedLabel, "TrackCtrlSelectedLabel");
            this.TrackCtrlSelectedLabel.BackColor = System.Drawing.Color.FromArgb(80, 150, 245);
            this.TrackCtrlSelectedLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.TrackCtrlSelectedLabel.Name = "TrackCtrlSelectedLabel";
            this.TrackCtrlSelectedLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TrackPanel_EraserThreshold_MouseClick);
            this.TrackCtrlSelectedLabel.MouseLeave += new System.EventHandler(this.TrackCtrl_MouseLeave);
            this.TrackCtrlSelectedLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TrackCtrl_MouseMove);
            this.TrackCtrlSelectedLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TrackCtrl_MouseUp);
            // 
            // TrackCtrlBackLabel
            // 
            resources.ApplyResources(this.TrackCtrlBackLabel, "TrackCtrlBackLabel");
            this.TrackCtrlBackLabel.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.TrackCtrlBackLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.TrackCtrlBackLabel.Name = "TrackCtrlBackLabel";
            this.TrackCtrlBackLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TrackPanel_EraserThreshold_MouseClick);
            this.TrackCtrlBackLabel.MouseLeave += new System.EventHandler(this.TrackCtrl_MouseLeave);
            this.TrackCtrlBackLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TrackCtrl_MouseMove);
            this.TrackCtrlBackLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TrackCtrl_MouseUp);
            // 
            // TracMarkTipsLabel3
            // 
            resources.ApplyResources(this.TracMarkTipsLabel3, "TracMarkTipsLabel3");
            this.TracMarkTipsLabel3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.TracMarkTipsLabel3.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.TracMarkTipsLabel3.Name = "TracMarkTipsLabel3";
            this.TracMarkTipsLabel3.Click += new System.EventHandler(this.TracMarkTipsLabel3_Click);
            // 
            // TracMarkTipsLabel2
            // 
            resources.ApplyResources(this.TracMarkTipsLabel2, "TracMarkTipsLabel2");
            this.TracMarkTipsLabel2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.TracMarkTipsLabel2.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.TracMarkTipsLabel2.Name = "TracMarkTipsLabel2";
            this.TracMarkTipsLabel2.Click += new System.EventHandler(this.TracMarkTipsLabel2_Click);
            // 
            // TracMarkTipsLabel1
            // 
            resources.ApplyResources(this.TracMarkTipsLabel1, "TracMarkTipsLabel1");
            this.TracMarkTipsLabel1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.TracMarkTipsLabel1.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.TracMarkTipsLabel1.Name = "TracMarkTipsLabel1";
            this.TracMarkTipsLabel1.Click += new System.EventHandler(this.TracMarkTipsLabel1_Click);
            // 
            // TrackMarkLabel3
            // 
            resources.ApplyResources(this.TrackMarkLabel3, "TrackMarkLabel3");
            this.TrackMarkLabel3.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.TrackMarkLabel3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.TrackMarkLabel3.Name = "TrackMarkLabel3";
            // 
            // TrackMarkLabel2
            // 
            resources.ApplyResources(this.TrackMarkLabel2, "TrackMarkLabel2");
            this.TrackMarkLabel2.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.TrackMarkLabel2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.TrackMarkLabel2.Name = "TrackMarkLabel2";
            // 
            // TrackMarkLabel1
            // 
            this.TrackMarkLabel1.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.TrackMarkLabel1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.TrackMarkLabel1, "TrackMarkLabel1");
            this.TrackMarkLabel1.Name = "TrackMarkLabel1";
            // 
            // ValuePanel_EraserThreshold
            // 
            resources.ApplyResources(this.ValuePanel_EraserThreshold, "ValuePanel_EraserThreshold");
            this.ValuePanel_EraserThreshold.BackColor = System.Drawing.Color.Transparent;
            this.ValuePanel_EraserThreshold.Controls.Add(this.ValueLabel_EraserThreshold);
            this.ValuePanel_EraserThreshold.Name = "ValuePanel_EraserThreshold";
            // 
            // ValueLabel_EraserThreshold
            // 
            resources.ApplyResources(this.ValueLabel_EraserThreshold, "ValueLabel_EraserThreshold");
            this.ValueLabel_EraserThreshold.BackColor = System.Drawing.Color.Transparent;
            this.ValueLabel_EraserThreshold.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ValueLabel_EraserThreshold.ForeColor = System.Drawing.Color.White;
            this.ValueLabel_EraserThreshold.Name = "ValueLabel_EraserThreshold";
            // 
            // TipsLabel_EraserThreshold
            // 
            resources.ApplyResources(this.TipsLabel_EraserThreshold, "TipsLabel_EraserThreshold");
            this.TipsLabel_EraserThreshold.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.TipsLabel_EraserThreshold.Name = "TipsLabel_EraserThreshold";
            // 
            // label_EraserThreshold
            // 
            resources.ApplyResources(this.label_EraserThreshold, "label_EraserThreshold");
            this.label_EraserThreshold.Name = "label_EraserThreshold";
            // 
            // panel_FrameAngle
            // 
            this.panel_FrameAngle.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.panel_FrameAngle.Controls.Add(this.pictureBox_Direction_lt3);
            this.panel_FrameAngle.Controls.Add(this.pictureBox_Direction_rb2);
            this.panel_FrameAngle.Controls.Add(this.pictureBox_Direction_rt1);
            this.panel_FrameAngle.Controls.Add(this.pictureBox_Direction_lb0);
            resources.ApplyResources(this.panel_FrameAngle, "panel_FrameAngle");
            this.panel_FrameAngle.Name = "panel_FrameAngle";
            // 
            // pictureBox_Direction_lt3
            // 
            this.pictureBox_Direction_lt3.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            resources.ApplyResources(this.pictureBox_Direction_lt3, "pictureBox_Direction_lt3");
            this.pictureBox_Direction_lt3.Name = "pictureBox_Direction_lt3";
            this.pictureBox_Direction_lt3.TabStop = false;
            this.pictureBox_Direction_lt3.Click += new System.EventHandler(this.pictureBox_Direction_lt3_Click);
            this.pictureBox_Direction_lt3.MouseEnter += new System.EventHandler(this.pictureBox_Direction_MouseEnter);
            this.pictureBox_Direction_lt3.MouseLeave += new System.EventHandler(this.pictureBox_Direction_MouseLeave);
            // 
            // pictureBox_Direction_rb2
            // 
            this.pictureBox_Direction_rb2.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            resources.ApplyResources(this.pictureBox_Direction_rb2, "pictureBox_Direction_rb2");
            this.pictureBox_Direction_rb2.Name = "pictureBox_Direction_rb2";
            this.pictureBox_Direction_rb2.TabStop = false;
            this.pictureBox_Direction_rb2.Click += new System.EventHandler(this.pictureBox_Direction_rb2_Click);
            this.pictureBox_Direction_rb2.MouseEnter += new System.EventHandler(this.pictureBox_Direction_MouseEnter);
            this.pictureBox_Direction_rb2.MouseLeave += new System.EventHandler(this.pictureBox_Direction_MouseLeave);
            // 
            // pictureBox_Direction_rt1
            // 
            this.pictureBox_Direction_rt1.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            resources.ApplyResources(this.pictureBox_Direction_rt1, "pictureBox_Direction_rt1");
            this.pictureBox_Direction_rt1.Name = "pictureBox_Direction_rt1";
            this.pictureBox_Direction_rt1.TabStop = false;
            this.pictureBox_Direction_rt1.Click += new System.EventHandler(this.pictureBox_Direction_rt1_Click);
            this.pictureBox_Direction_rt1.MouseEnter += new System.EventHandler(this.pictureBox_Direction_MouseEnter);
            this.pictureBox_Direction_rt1.MouseLeave += new System.EventHandler(this.pictureBox_Direction_MouseLeave);
            // 
            // pictureBox_Direction_lb0
            // 
            this.pictureBox_Direction_lb0.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            resources.ApplyResources(this.pictureBox_Direction_lb0, "pictureBox_Direction_lb0");
            this.pictureBox_Direction_lb0.Name = "pictureBox_Direction_lb0";
            this.pictureBox_Direction_lb0.TabStop = false;
            this.pictureBox_Direction_lb0.Click += new System.EventHandler(this.pictureBox_Direction_lb0_Click);
            this.pictureBox_Direction_lb0.MouseEnter += new System.EventHandler(this.pictureBox_Direction_MouseEnter);
            this.pictureBox_Direction_lb0.MouseLeave += new System.EventHandler(this.pictureBox_Direction_MouseLeave);
            // 
            // label_FrameAngle
            // 
            resources.ApplyResources(this.label_FrameAngle, "label_FrameAngle");
            this.label_FrameAngle.Name = "label_FrameAngle";
            // 
            // panel_BtnType
            // 
            this.panel_BtnType.Controls.Add(this.radioButton_BtnType_Pie);
            this.panel_BtnType.Controls.Add(this.radioButton_BtnType_Rect);
            resources.ApplyResources(this.panel_BtnType, "panel_BtnType");
            this.panel_BtnType.Name = "panel_BtnType";
            // 
            // radioButton_BtnType_Pie
            // 
            resources.ApplyResources(this.radioButton_BtnType_Pie, "radioButton_BtnType_Pie");
            this.radioButton_BtnType_Pie.Name = "radioButton_BtnType_Pie";
            this.radioButton_BtnType_Pie.TabStop = true;
            this.radioButton_BtnType_Pie.UseVisualStyleBackColor = true;
            this.radioButton_BtnType_Pie.CheckedChanged += new System.EventHandler(this.radioButton_BtnType_CheckedChanged);
            // 
            // radioButton_BtnType_Rect
            // 
            resources.ApplyResources(this.radioButton_BtnType_Rect, "radioButton_BtnType_Rect");
            this.radioButton_BtnType_Rect.Name = "radioButton_BtnType_Rect";
            this.radioButton_BtnType_Rect.TabStop = true;
            this.radioButton_BtnType_Rect.UseVisualStyleBackColor = true;
            this.radioButton_BtnType_Rect.CheckedChanged += new System.EventHandler(this.radioButton_BtnType_CheckedChanged);
            // 
            // label_BtnType
            // 
            resources.ApplyResources(this.label_BtnType, "label_BtnType");
            this.label_BtnType.Name = "label_BtnType";
            // 
            // TipsLabel_Board
            // 
            resources.ApplyResources(this.TipsLabel_Board, "TipsLabel_Board");
            this.TipsLabel_Board.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.TipsLabel_Board.Name = "TipsLabel_Board";
            // 
            // tabPage_Servers
            // 
            this.tabPage_Servers.BackColor = System.Drawing.Color.White;
            this.tabPage_Servers.Controls.Add(this.panel_Servers);
            this.tabPage_Servers.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            resources.ApplyResources(this.tabPage_Servers, "tabPage_Servers");
            this.tabPage_Servers.Name = "tabPage_Servers";
            // 
            // panel_Servers
            // 
            resources.ApplyResources(this.panel_Servers, "panel_Servers");
            this.panel_Servers.Controls.Add(this.TipsLabel_Servers);
            this.panel_Servers.Controls.Add(this.label_SelectServerTitle);
            this.panel_Servers.Controls.Add(this.label_SelectConfigIndexes);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Talreria);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_AliCloud1);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_AliCloud2);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Rain);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_Rain);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Hetang);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_Hetang);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Changjiang);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_Changjiang);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Huanghe);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_Huanghe);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Thunder);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_Thunder);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Cloud);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_Cloud);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Global);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_Global);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Wind);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_Wind);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Banana);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_Banana);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_AliCloudDev);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_AliCloudDev);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_HetangEKS);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_HetangEKS);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_ChangjiangEKS);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_ChangjiangEKS);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_HuangheEKS);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_HuangheEKS);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_GuangcaiEKS);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_GuangcaiEKS);
            this.panel_Servers.Controls.Add(this.ServerCheckBox_Guangcai);
            this.panel_Servers.Controls.Add(this.ServerRadioBtn_Guangcai);
            this.panel_Servers.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.panel_Servers.Name = "panel_Servers";
            // 
            // TipsLabel_Servers
            // 
            resources.ApplyResources(this.TipsLabel_Servers, "TipsLabel_Servers");
            this.TipsLabel_Servers.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.TipsLabel_Servers.Name = "TipsLabel_Servers";
            // 
            // label_SelectServerTitle
            // 
            resources.ApplyResources(this.label_SelectServerTitle, "label_SelectServerTitle");
            this.label_SelectServerTitle.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label_SelectServerTitle.Name = "label_SelectServerTitle";
            // 
            // label_SelectConfigIndexes
            // 
            resources.ApplyResources(this.label_SelectConfigIndexes, "label_SelectConfigIndexes");
            this.label_SelectConfigIndexes.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.label_SelectConfigIndexes.Name = "label_SelectConfigIndexes";
            // 
            // ServerCheckBox_Talreria
            // 
            resources.ApplyResources(this.ServerCheckBox_Talreria, "ServerCheckBox_Talreria");
            this.ServerCheckBox_Talreria.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Talreria.Name = "ServerCheckBox_Talreria";
            this.ServerCheckBox_Talreria.UseVisualStyleBackColor = true;
            // 
            // ServerCheckBox_AliCloud1
            // 
            resources.ApplyResources(this.ServerCheckBox_AliCloud1, "ServerCheckBox_AliCloud1");
            this.ServerCheckBox_AliCloud1.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_AliCloud1.Name = "ServerCheckBox_AliCloud1";
            this.ServerCheckBox_AliCloud1.UseVisualStyleBackColor = true;
            // 
            // ServerCheckBox_AliCloud2
            // 
            resources.ApplyResources(this.ServerCheckBox_AliCloud2, "ServerCheckBox_AliCloud2");
            this.ServerCheckBox_AliCloud2.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_AliCloud2.Name = "ServerCheckBox_AliCloud2";
            this.ServerCheckBox_AliCloud2.UseVisualStyleBackColor = true;
            // 
            // ServerCheckBox_Rain
            // 
            resources.ApplyResources(this.ServerCheckBox_Rain, "ServerCheckBox_Rain");
            this.ServerCheckBox_Rain.Checked = true;
            this.ServerCheckBox_Rain.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ServerCheckBox_Rain.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Rain.Name = "ServerCheckBox_Rain";
            this.ServerCheckBox_Rain.UseVisualStyleBackColor = true;
            // 
            // ServerRadioBtn_Rain
            // 
            resources.ApplyResources(this.ServerRadioBtn_Rain, "ServerRadioBtn_Rain");
            this.ServerRadioBtn_Rain.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_Rain.Name = "ServerRadioBtn_Rain";
            this.ServerRadioBtn_Rain.TabStop = true;
            this.ServerRadioBtn_Rain.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_Rain.Click += new System.EventHandler(this.ServerRadioBtn_Rain_Click);
            // 
            // ServerCheckBox_Hetang
            // 
            resources.ApplyResources(this.ServerCheckBox_Hetang, "ServerCheckBox_Hetang");
            this.ServerCheckBox_Hetang.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Hetang.Name = "ServerCheckBox_Hetang";
            this.ServerCheckBox_Hetang.UseVisualStyleBackColor = true;
            this.ServerCheckBox_Hetang.CheckedChanged += new System.EventHandler(this.ServerCheckBox_Hetang_CheckedChanged);
            // 
            // ServerRadioBtn_Hetang
            // 
            resources.ApplyResources(this.ServerRadioBtn_Hetang, "ServerRadioBtn_Hetang");
            this.ServerRadioBtn_Hetang.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_Hetang.Name = "ServerRadioBtn_Hetang";
            this.ServerRadioBtn_Hetang.TabStop = true;
            this.ServerRadioBtn_Hetang.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_Hetang.Click += new System.EventHandler(this.ServerRadioBtn_Hetang_Click);
            // 
            // ServerCheckBox_Changjiang
            // 
            resources.ApplyResources(this.ServerCheckBox_Changjiang, "ServerCheckBox_Changjiang");
            this.ServerCheckBox_Changjiang.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Changjiang.Name = "ServerCheckBox_Changjiang";
            this.ServerCheckBox_Changjiang.UseVisualStyleBackColor = true;
            this.ServerCheckBox_Changjiang.CheckedChanged += new System.EventHandler(this.ServerCheckBox_Changjiang_CheckedChanged);
            // 
            // ServerRadioBtn_Changjiang
            // 
            resources.ApplyResources(this.ServerRadioBtn_Changjiang, "ServerRadioBtn_Changjiang");
            this.ServerRadioBtn_Changjiang.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_Changjiang.Name = "ServerRadioBtn_Changjiang";
            this.ServerRadioBtn_Changjiang.TabStop = true;
            this.ServerRadioBtn_Changjiang.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_Changjiang.Click += new System.EventHandler(this.ServerRadioBtn_Changjiang_Click);
            // 
            // ServerCheckBox_Huanghe
            // 
            resources.ApplyResources(this.ServerCheckBox_Huanghe, "ServerCheckBox_Huanghe");
            this.ServerCheckBox_Huanghe.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Huanghe.Name = "ServerCheckBox_Huanghe";
            this.ServerCheckBox_Huanghe.UseVisualStyleBackColor = true;
            this.ServerCheckBox_Huanghe.CheckedChanged += new System.EventHandler(this.ServerCheckBox_Huanghe_CheckedChanged);
            // 
            // ServerRadioBtn_Huanghe
            // 
            resources.ApplyResources(this.ServerRadioBtn_Huanghe, "ServerRadioBtn_Huanghe");
            this.ServerRadioBtn_Huanghe.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_Huanghe.Name = "ServerRadioBtn_Huanghe";
            this.ServerRadioBtn_Huanghe.TabStop = true;
            this.ServerRadioBtn_Huanghe.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_Huanghe.Click += new System.EventHandler(this.ServerRadioBtn_Huanghe_Click);
            // 
            // ServerCheckBox_Thunder
            // 
            resources.ApplyResources(this.ServerCheckBox_Thunder, "ServerCheckBox_Thunder");
            this.ServerCheckBox_Thunder.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Thunder.Name = "ServerCheckBox_Thunder";
            this.ServerCheckBox_Thunder.UseVisualStyleBackColor = true;
            this.ServerCheckBox_Thunder.CheckedChanged += new System.EventHandler(this.ServerCheckBox_Thunder_CheckedChanged);
            // 
            // ServerRadioBtn_Thunder
            // 
            resources.ApplyResources(this.ServerRadioBtn_Thunder, "ServerRadioBtn_Thunder");
            this.ServerRadioBtn_Thunder.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_Thunder.Name = "ServerRadioBtn_Thunder";
            this.ServerRadioBtn_Thunder.TabStop = true;
            this.ServerRadioBtn_Thunder.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_Thunder.Click += new System.EventHandler(this.ServerRadioBtn_Thunder_Click);
            // 
            // ServerCheckBox_Cloud
            // 
            resources.ApplyResources(this.ServerCheckBox_Cloud, "ServerCheckBox_Cloud");
            this.ServerCheckBox_Cloud.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Cloud.Name = "ServerCheckBox_Cloud";
            this.ServerCheckBox_Cloud.UseVisualStyleBackColor = true;
            this.ServerCheckBox_Cloud.CheckedChanged += new System.EventHandler(this.ServerCheckBox_Cloud_CheckedChanged);
            // 
            // ServerRadioBtn_Cloud
            // 
            resources.ApplyResources(this.ServerRadioBtn_Cloud, "ServerRadioBtn_Cloud");
            this.ServerRadioBtn_Cloud.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_Cloud.Name = "ServerRadioBtn_Cloud";
            this.ServerRadioBtn_Cloud.TabStop = true;
            this.ServerRadioBtn_Cloud.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_Cloud.Click += new System.EventHandler(this.ServerRadioBtn_Cloud_Click);
            // 
            // ServerCheckBox_Global
            // 
            resources.ApplyResources(this.ServerCheckBox_Global, "ServerCheckBox_Global");
            this.ServerCheckBox_Global.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Global.Name = "ServerCheckBox_Global";
            this.ServerCheckBox_Global.UseVisualStyleBackColor = true;
            this.ServerCheckBox_Global.CheckedChanged += new System.EventHandler(this.ServerCheckBox_Global_CheckedChanged);
            // 
            // ServerRadioBtn_Global
            // 
            resources.ApplyResources(this.ServerRadioBtn_Global, "ServerRadioBtn_Global");
            this.ServerRadioBtn_Global.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_Global.Name = "ServerRadioBtn_Global";
            this.ServerRadioBtn_Global.TabStop = true;
            this.ServerRadioBtn_Global.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_Global.Click += new System.EventHandler(this.ServerRadioBtn_Global_Click);
            // 
            // ServerCheckBox_Wind
            // 
            resources.ApplyResources(this.ServerCheckBox_Wind, "ServerCheckBox_Wind");
            this.ServerCheckBox_Wind.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Wind.Name = "ServerCheckBox_Wind";
            this.ServerCheckBox_Wind.UseVisualStyleBackColor = true;
            this.ServerCheckBox_Wind.CheckedChanged += new System.EventHandler(this.ServerCheckBox_Wind_CheckedChanged);
            // 
            // ServerRadioBtn_Wind
            // 
            resources.ApplyResources(this.ServerRadioBtn_Wind, "ServerRadioBtn_Wind");
            this.ServerRadioBtn_Wind.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_Wind.Name = "ServerRadioBtn_Wind";
            this.ServerRadioBtn_Wind.TabStop = true;
            this.ServerRadioBtn_Wind.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_Wind.Click += new System.EventHandler(this.ServerRadioBtn_Wind_Click);
            // 
            // ServerCheckBox_Banana
            // 
            resources.ApplyResources(this.ServerCheckBox_Banana, "ServerCheckBox_Banana");
            this.ServerCheckBox_Banana.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Banana.Name = "ServerCheckBox_Banana";
            this.ServerCheckBox_Banana.UseVisualStyleBackColor = true;
            this.ServerCheckBox_Banana.CheckedChanged += new System.EventHandler(this.ServerCheckBox_Banana_CheckedChanged);
            // 
            // ServerRadioBtn_Banana
            // 
            resources.ApplyResources(this.ServerRadioBtn_Banana, "ServerRadioBtn_Banana");
            this.ServerRadioBtn_Banana.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_Banana.Name = "ServerRadioBtn_Banana";
            this.ServerRadioBtn_Banana.TabStop = true;
            this.ServerRadioBtn_Banana.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_Banana.Click += new System.EventHandler(this.ServerRadioBtn_Banana_Click);
            // 
            // ServerCheckBox_AliCloudDev
            // 
            resources.ApplyResources(this.ServerCheckBox_AliCloudDev, "ServerCheckBox_AliCloudDev");
            this.ServerCheckBox_AliCloudDev.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_AliCloudDev.Name = "ServerCheckBox_AliCloudDev";
            this.ServerCheckBox_AliCloudDev.UseVisualStyleBackColor = true;
            this.ServerCheckBox_AliCloudDev.CheckedChanged += new System.EventHandler(this.ServerCheckBox_AliCloudDev_CheckedChanged);
            // 
            // ServerRadioBtn_AliCloudDev
            // 
            resources.ApplyResources(this.ServerRadioBtn_AliCloudDev, "ServerRadioBtn_AliCloudDev");
            this.ServerRadioBtn_AliCloudDev.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_AliCloudDev.Name = "ServerRadioBtn_AliCloudDev";
            this.ServerRadioBtn_AliCloudDev.TabStop = true;
            this.ServerRadioBtn_AliCloudDev.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_AliCloudDev.Click += new System.EventHandler(this.ServerRadioBtn_AliCloudDev_Click);
            // 
            // ServerCheckBox_HetangEKS
            // 
            resources.ApplyResources(this.ServerCheckBox_HetangEKS, "ServerCheckBox_HetangEKS");
            this.ServerCheckBox_HetangEKS.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_HetangEKS.Name = "ServerCheckBox_HetangEKS";
            this.ServerCheckBox_HetangEKS.UseVisualStyleBackColor = true;
            this.ServerCheckBox_HetangEKS.CheckedChanged += new System.EventHandler(this.ServerCheckBox_HetangEKS_CheckedChanged);
            // 
            // ServerRadioBtn_HetangEKS
            // 
            resources.ApplyResources(this.ServerRadioBtn_HetangEKS, "ServerRadioBtn_HetangEKS");
            this.ServerRadioBtn_HetangEKS.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_HetangEKS.Name = "ServerRadioBtn_HetangEKS";
            this.ServerRadioBtn_HetangEKS.TabStop = true;
            this.ServerRadioBtn_HetangEKS.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_HetangEKS.Click += new System.EventHandler(this.ServerRadioBtn_HetangEKS_Click);
            // 
            // ServerCheckBox_ChangjiangEKS
            // 
            resources.ApplyResources(this.ServerCheckBox_ChangjiangEKS, "ServerCheckBox_ChangjiangEKS");
            this.ServerCheckBox_ChangjiangEKS.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_ChangjiangEKS.Name = "ServerCheckBox_ChangjiangEKS";
            this.ServerCheckBox_ChangjiangEKS.UseVisualStyleBackColor = true;
            this.ServerCheckBox_ChangjiangEKS.CheckedChanged += new System.EventHandler(this.ServerCheckBox_ChangjiangEKS_CheckedChanged);
            // 
            // ServerRadioBtn_ChangjiangEKS
            // 
            resources.ApplyResources(this.ServerRadioBtn_ChangjiangEKS, "ServerRadioBtn_ChangjiangEKS");
            this.ServerRadioBtn_ChangjiangEKS.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_ChangjiangEKS.Name = "ServerRadioBtn_ChangjiangEKS";
            this.ServerRadioBtn_ChangjiangEKS.TabStop = true;
            this.ServerRadioBtn_ChangjiangEKS.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_ChangjiangEKS.Click += new System.EventHandler(this.ServerRadioBtn_ChangjiangEKS_Click);
            // 
            // ServerCheckBox_HuangheEKS
            // 
            resources.ApplyResources(this.ServerCheckBox_HuangheEKS, "ServerCheckBox_HuangheEKS");
            this.ServerCheckBox_HuangheEKS.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_HuangheEKS.Name = "ServerCheckBox_HuangheEKS";
            this.ServerCheckBox_HuangheEKS.UseVisualStyleBackColor = true;
            this.ServerCheckBox_HuangheEKS.CheckedChanged += new System.EventHandler(this.ServerCheckBox_HuangheEKS_CheckedChanged);
            // 
            // ServerRadioBtn_HuangheEKS
            // 
            resources.ApplyResources(this.ServerRadioBtn_HuangheEKS, "ServerRadioBtn_HuangheEKS");
            this.ServerRadioBtn_HuangheEKS.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_HuangheEKS.Name = "ServerRadioBtn_HuangheEKS";
            this.ServerRadioBtn_HuangheEKS.TabStop = true;
            this.ServerRadioBtn_HuangheEKS.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_HuangheEKS.Click += new System.EventHandler(this.ServerRadioBtn_HuangheEKS_Click);
            // 
            // ServerCheckBox_GuangcaiEKS
            // 
            resources.ApplyResources(this.ServerCheckBox_GuangcaiEKS, "ServerCheckBox_GuangcaiEKS");
            this.ServerCheckBox_GuangcaiEKS.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_GuangcaiEKS.Name = "ServerCheckBox_GuangcaiEKS";
            this.ServerCheckBox_GuangcaiEKS.UseVisualStyleBackColor = true;
            this.ServerCheckBox_GuangcaiEKS.CheckedChanged += new System.EventHandler(this.ServerCheckBox_GuangcaiEKS_CheckedChanged);
            // 
            // ServerRadioBtn_GuangcaiEKS
            // 
            resources.ApplyResources(this.ServerRadioBtn_GuangcaiEKS, "ServerRadioBtn_GuangcaiEKS");
            this.ServerRadioBtn_GuangcaiEKS.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_GuangcaiEKS.Name = "ServerRadioBtn_GuangcaiEKS";
            this.ServerRadioBtn_GuangcaiEKS.TabStop = true;
            this.ServerRadioBtn_GuangcaiEKS.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_GuangcaiEKS.Click += new System.EventHandler(this.ServerRadioBtn_GuangcaiEKS_Click);
            // 
            // ServerCheckBox_Guangcai
            // 
            resources.ApplyResources(this.ServerCheckBox_Guangcai, "ServerCheckBox_Guangcai");
            this.ServerCheckBox_Guangcai.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ServerCheckBox_Guangcai.Name = "ServerCheckBox_Guangcai";
            this.ServerCheckBox_Guangcai.UseVisualStyleBackColor = true;
            this.ServerCheckBox_Guangcai.CheckedChanged += new System.EventHandler(this.ServerCheckBox_Guangcai_CheckedChanged);
            // 
            // ServerRadioBtn_Guangcai
            // 
            resources.ApplyResources(this.ServerRadioBtn_Guangcai, "ServerRadioBtn_Guangcai");
            this.ServerRadioBtn_Guangcai.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.ServerRadioBtn_Guangcai.Name = "ServerRadioBtn_Guangcai";
            this.ServerRadioBtn_Guangcai.TabStop = true;
            this.ServerRadioBtn_Guangcai.UseVisualStyleBackColor = true;
            this.ServerRadioBtn_Guangcai.Click += new System.EventHandler(this.ServerRadioBtn_Guangcai_Click);
            // 
            // MainPanel
            // 
            resources.ApplyResources(this.MainPanel, "MainPanel");
            this.MainPanel.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.MainPanel.Controls.Add(this.tabControl_Settings);
            this.MainPanel.Name = "MainPanel";
            // 
            // CloseBtn
            // 
            resources.ApplyResources(this.CloseBtn, "CloseBtn");
            this.CloseBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseBtn.FlatAppearance.BorderSize = 0;
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.UseVisualStyleBackColor = false;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            this.CloseBtn.MouseEnter += new System.EventHandler(this.CloseBtn_MouseEnter);
            this.CloseBtn.MouseLeave += new System.EventHandler(this.CloseBtn_MouseLeave);
            // 
            // TitleLabel
            // 
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.TitleLabel.Name = "TitleLabel";
            // 
            // SettingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.MainPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SettingForm_FormClosed);
            this.Load += new System.EventHandler(this.SettingForm_Load);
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
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
