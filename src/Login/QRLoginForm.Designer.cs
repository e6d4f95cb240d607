using RainForms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Newtonsoft.Json;
using Rain.Properties;
using Rain.Controls;
using RainUtils;

namespace Rain.Login
{
	public partial class QRLoginForm : ShadowForm
	{
		/// <summary>
		/// Designer-built layout; each control's size and position are applied from resources, then
		/// event handlers are wired.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QRLoginForm));
            this.QRCodePanel = new System.Windows.Forms.Panel();
            this.QRCodeItemsPanel = new System.Windows.Forms.Panel();
            this.panel_NoQRCodeContactCS = new System.Windows.Forms.Panel();
            this.btn_CloseNoQRCodeCS = new System.Windows.Forms.Button();
            this.label_NoQRCodeCSTips = new System.Windows.Forms.Label();
            this.pictureBox_NoQRCodeCS = new System.Windows.Forms.PictureBox();
            this.label_NoQRCodeHelp2 = new System.Windows.Forms.Label();
            this.label_NoQRCodeHelp1 = new System.Windows.Forms.Label();
            this.ConnErrorLabel = new System.Windows.Forms.Label();
            this.ReSendButton = new System.Windows.Forms.Button();
            this.WaitingTipsPanel = new System.Windows.Forms.Panel();
            this.WaitingTipsLabel_VerifyingCode = new System.Windows.Forms.Label();
            this.WaitingTipsLabel_GettingUserInfo = new System.Windows.Forms.Label();
            this.WaitingTipsLabel_RefreshingQRCode = new System.Windows.Forms.Label();
            this.ChangeUserPanel = new System.Windows.Forms.Panel();
            this.RememberedUserTipsLabel = new System.Windows.Forms.Label();
            this.ChangeUserBtn = new System.Windows.Forms.Button();
            this.numpadControl = new Rain.Login.NumpadControl();
            this.btnNumpad = new System.Windows.Forms.Button();
            this.maskPanel = new System.Windows.Forms.Panel();
            this.CodeStatusLabel_ToReconnect = new System.Windows.Forms.Label();
            this.CodeStatusLabel_CodeError = new System.Windows.Forms.Label();
            this.CodeStatusLabel_CodeErrorForManyTimes_L2 = new System.Windows.Forms.Label();
            this.CodeStatusLabel_CodeErrorForManyTimes_L1 = new System.Windows.Forms.Label();
            this.CodeStatusLabel_QRCodeRefreshed = new System.Windows.Forms.Label();
            this.CodeStatusLabel_ToInputCode = new System.Windows.Forms.Label();
            this.CodeStatusLabel_ToGetCode = new System.Windows.Forms.Label();
            this.SubtitleLabel = new System.Windows.Forms.Label();
            this.CodeMainPanel = new System.Windows.Forms.Panel();
            this.CodePanel4 = new System.Windows.Forms.Panel();
            this.CodeTextBox4 = new System.Windows.Forms.TextBox();
            this.CodePanel3 = new System.Windows.Forms.Panel();
            this.CodeTextBox3 = new System.Windows.Forms.TextBox();
            this.CodePanel2 = new System.Windows.Forms.Panel();
            this.CodeTextBox2 = new System.Windows.Forms.TextBox();
            this.CodePanel1 = new System.Windows.Forms.Panel();
            this.CodeTextBox1 = new System.Windows.Forms.TextBox();
            this.CodeBorderPicBox_Red = new System.Windows.Forms.PictureBox();
            this.CodeBorderPicBox_Blue = new System.Windows.Forms.PictureBox();
            this.QRCodePicBox = new System.Windows.Forms.PictureBox();
            this.RememberMeCheckBox = new System.Windows.Forms.CheckBox();
            this.SwitchConfigIndexPanel = new System.Windows.Forms.Panel();
            this.SwitchConfigIndexPicBox = new System.Windows.Forms.PictureBox();
            this.SwitchConfigIndexLabel = new System.Windows.Forms.Label();
            this.CurServerNameLabel = new System.Windows.Forms.Label();
            this.CurServerTitleLabel = new System.Windows.Forms.Label();
            this.RememberedUserPanel = new System.Windows.Forms.Panel();
            this.RememberedUserNameLabel = new System.Windows.Forms.Label();
            this.RememberedUserHelloLabel = new System.Windows.Forms.Label();
            this.RememberedUserAvatarPicBox = new System.Windows.Forms.PictureBox();
            this.TitlePic = new System.Windows.Forms.PictureBox();
            this.SwitchBtn_LoginType = new System.Windows.Forms.Button();
            this.BluetoothPicBox = new System.Windows.Forms.PictureBox();
            this.lblBluetoothLogin = new System.Windows.Forms.Label();
            this.UserPanel = new System.Windows.Forms.Panel();
            this.AutoCloseLabel_CountDown = new System.Windows.Forms.Label();
            this.AutoCloseLabel_FormatEnd = new System.Windows.Forms.Label();
            this.AutoCloseLabel_FormatStart = new System.Windows.Forms.Label();
            this.LoginSuccessPicBox = new System.Windows.Forms.PictureBox();
            this.LoginSuccessTipLabel = new System.Windows.Forms.Label();
            this.NameLabel = new System.Windows.Forms.Label();
            this.AvatarPicBox = new System.Windows.Forms.PictureBox();
            this.CloseBtn = new System.Windows.Forms.Button();
            this.PCLoginPanel = new System.Windows.Forms.Panel();
            this.PCLoginTabsPanel = new System.Windows.Forms.Panel();
            this.PCLoginUsernameHelpPanel = new System.Windows.Forms.Panel();
            this.PCLoginUsernameHelpLabel = new System.Windows.Forms.Label();
            this.LoginPwdPanel = new System.Windows.Forms.Panel();
            this.PCLogin_GetVerifyCodeLabel = new System.Windows.Forms.Label();
            this.PCLogin_PwdErrLabel = new System.Windows.Forms.Label();
            this.LoginPasswordTextBox = new System.Windows.Forms.TextBox();
            this.LoginUsernamePanel = new System.Windows.Forms.Panel();
            this.PCLogin_UserErrLabel = new System.Windows.Forms.Label();
            this.PCLoginUsernameHelpBtn = new System.Windows.Forms.Button();
            this.LoginUsernameTextBox = new System.Windows.Forms.TextBox();
            this.LoginTypeSelectedTabMarkPicBox = new System.Windows.Forms.PictureBox();
            this.labelTab_EmailPwd = new System.Windows.Forms.Label();
            this.labelTab_SMSCode = new System.Windows.Forms.Label();
            this.labelTab_PhonePwd = new System.Windows.Forms.Label();
            this.PCLoginBtn = new System.Windows.Forms.Button();
            this.BluetoothLoginPanel = new System.Windows.Forms.Panel();
            this.LoginPanel = new System.Windows.Forms.Panel();
            this.SwitchLoginTypePanel = new System.Windows.Forms.Panel();
            this.RememberMeCheckingTipsPanel = new Rain.Controls.Panel_BackgroundOpacity();
            this.RememberMeCheckingTipsLabel_Text3 = new Rain.Controls.Label_BackgroundOpacity();
            this.RememberMeCheckingTipsLabel_Text2 = new Rain.Controls.Label_BackgroundOpacity();
            this.RememberMeCheckingTipsLabel_Text1 = new Rain.Controls.Label_BackgroundOpacity();
            this.RememberMeCheckingTipsLabel_Title = new Rain.Controls.Label_BackgroundOpacity();
            this.RememberMeUncheckBtn = new Rain.Controls.Button_BackgroundOpacity();
            this.RememberMeCheckBtn = new System.Windows.Forms.Button();
            this.RememberMeMouseEnterTipsPanel = new Rain.Controls.Panel_BackgroundOpacity();
            this.RememberMeMouseEnterTipsLabel_Text2 = new Rain.Controls.Label_BackgroundOpacity();
            this.RememberMeMouseEnterTipsLabel_Text1 = new Rain.Controls.Label_BackgroundOpacity();
            this.RememberMeMouseEnterTipsLabel_Title = new Rain.Controls.Label_BackgroundOpacity();
            this.ConfigIndexListPanel = new System.Windows.Forms.Panel();
            this.QRCodePanel.SuspendLayout();
            this.QRCodeItemsPanel.SuspendLayout();
            this.panel_NoQRCodeContactCS.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_NoQRCodeCS)).BeginInit();
            this.WaitingTipsPanel.SuspendLayout();
            this.ChangeUserPanel.SuspendLayout();
            this.CodeMainPanel.SuspendLayout();
            this.CodePanel4.SuspendLayout();
            this.CodePanel3.SuspendLayout();
            this.CodePanel2.SuspendLayout();
            this.CodePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CodeBorderPicBox_Red)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CodeBorderPicBox_Blue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QRCodePicBox)).BeginInit();
            this.SwitchConfigIndexPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SwitchConfigIndexPicBox)).BeginInit();
            this.RememberedUserPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RememberedUserAvatarPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitlePic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BluetoothPicBox)).BeginInit();
            this.UserPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LoginSuccessPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AvatarPicBox)).BeginInit();
            this.PCLoginPanel.SuspendLayout();
            this.PCLoginTabsPanel.SuspendLayout();
            this.PCLoginUsernameHelpPanel.SuspendLayout();
            this.LoginPwdPanel.SuspendLayout();
            this.LoginUsernamePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LoginTypeSelectedTabMarkPicBox)).BeginInit();
            this.BluetoothLoginPanel.SuspendLayout();
            this.LoginPanel.SuspendLayout();
            this.SwitchLoginTypePanel.SuspendLayout();
            this.RememberMeCheckingTipsPanel.SuspendLayout();
            this.RememberMeMouseEnterTipsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // QRCodePanel
            // 
            resources.ApplyResources(this.QRCodePanel, "QRCodePanel");
            this.QRCodePanel.Controls.Add(this.QRCodeItemsPanel);
            this.QRCodePanel.Name = "QRCodePanel";
            // 
            // QRCodeItemsPanel
            // 
            resources.ApplyResources(this.QRCodeItemsPanel, "QRCodeItemsPanel");
            this.QRCodeItemsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(46)))), ((int)(((byte)(46)))));
            this.QRCodeItemsPanel.Controls.Add(this.panel_NoQRCodeContactCS);
            this.QRCodeItemsPanel.Controls.Add(this.label_NoQRCodeHelp2);
            this.QRCodeItemsPanel.Controls.Add(this.label_NoQRCodeHelp1);
            this.QRCodeItemsPanel.Controls.Add(this.ConnErrorLabel);
            this.QRCodeItemsPanel.Controls.Add(this.ReSendButton);
            this.QRCodeItemsPanel.Controls.Add(this.WaitingTipsPanel);
            this.QRCodeItemsPanel.Controls.Add(this.ChangeUserPanel);
            this.QRCodeItemsPanel.Controls.Add(this.numpadControl);
            this.QRCodeItemsPanel.Controls.Add(this.btnNumpad);
            this.QRCodeItemsPanel.Controls.Add(this.maskPanel);
            this.QRCodeItemsPanel.Controls.Add(this.CodeStatusLabel_ToReconnect);
            this.QRCodeItemsPanel.Controls.Add(this.CodeStatusLabel_CodeError);
            this.QRCodeItemsPanel.Controls.Add(this.CodeStatusLabel_CodeErrorForManyTimes_L2);
            this.QRCodeItemsPanel.Controls.Add(this.CodeStatusLabel_CodeErrorForManyTimes_L1);
            this.QRCodeItemsPanel.Controls.Add(this.CodeStatusLabel_QRCodeRefreshed);
            this.QRCodeItemsPanel.Controls.Add(this.CodeStatusLabel_ToInputCode);
            this.QRCodeItemsPanel.Controls.Add(this.CodeStatusLabel_ToGetCode);
            this.QRCodeItemsPanel.Controls.Add(this.SubtitleLabel);
            this.QRCodeItemsPanel.Controls.Add(this.CodeMainPanel);
            this.QRCodeItemsPanel.Controls.Add(this.QRCodePicBox);
            this.QRCodeItemsPanel.Name = "QRCodeItemsPanel";
            // 
            // panel_NoQRCodeContactCS
            // 
            resources.ApplyResources(this.panel_NoQRCodeContactCS, "panel_NoQRCodeContactCS");
            this.panel_NoQRCodeContactCS.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.panel_NoQRCodeContactCS.Controls.Add(this.btn_CloseNoQRCodeCS);
            this.panel_NoQRCodeContactCS.Controls.Add(this.label_NoQRCodeCSTips);
            this.panel_NoQRCodeContactCS.Controls.Add(this.pictureBox_NoQRCodeCS);
            this.panel_NoQRCodeContactCS.Name = "panel_NoQRCodeContactCS";
            // 
            // btn_CloseNoQRCodeCS
            // 
            resources.ApplyResources(this.btn_CloseNoQRCodeCS, "btn_CloseNoQRCodeCS");
            this.btn_CloseNoQRCodeCS.FlatAppearance.BorderSize = 0;
            this.btn_CloseNoQRCodeCS.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_CloseNoQRCodeCS.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_CloseNoQRCodeCS.Name = "btn_CloseNoQRCodeCS";
            this.btn_CloseNoQRCodeCS.UseVisualStyleBackColor = false;
            this.btn_CloseNoQRCodeCS.Click += new System.EventHandler(this.btn_CloseNoQRCodeCS_Click);
            // 
            // label_NoQRCodeCSTips
            // 
            resources.ApplyResources(this.label_NoQRCodeCSTips, "label_NoQRCodeCSTips");
            this.label_NoQRCodeCSTips.ForeColor = System.Drawing.Color.White;
            this.label_NoQRCodeCSTips.Name = "label_NoQRCodeCSTips";
            // 
            // pictureBox_NoQRCodeCS
            // 
            resources.ApplyResources(this.pictureBox_NoQRCodeCS, "pictureBox_NoQRCodeCS");
            this.pictureBox_NoQRCodeCS.Name = "pictureBox_NoQRCodeCS";
            this.pictureBox_NoQRCodeCS.TabStop = false;
            // 
            // label_NoQRCodeHelp2
            // 
            resources.ApplyResources(this.label_NoQRCodeHelp2, "label_NoQRCodeHelp2");
            this.label_NoQRCodeHelp2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label_NoQRCodeHelp2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(150)))), ((int)(((byte)(245)))));
            this.label_NoQRCodeHelp2.Name = "label_NoQRCodeHelp2";
            this.label_NoQRCodeHelp2.Click += new System.EventHandler(this.label_NoQRCodeHelp2_Click);
            // 
            // label_NoQRCodeHelp1
            // 
            resources.ApplyResources(this.label_NoQRCodeHelp1, "label_NoQRCodeHelp1");
            this.label_NoQRCodeHelp1.ForeColor = System.Drawing.Color.White;
            this.label_NoQRCodeHelp1.Name = "label_NoQRCodeHelp1";
            // 
            // ConnErrorLabel
            // 
            resources.ApplyResources(this.ConnErrorLabel, "ConnErrorLabel");
            this.ConnErrorLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(79)))), ((int)(((byte)(65)))));
            this.ConnErrorLabel.Name = "ConnErrorLabel";
            // 
            // ReSendButton
            // 
            resources.ApplyResources(this.ReSendButton, "ReSendButton");
            this.ReSendButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(158)))), ((int)(((byte)(244)))));
            this.ReSendButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(158)))), ((int)(((byte)(244)))));
            this.ReSendButton.FlatAppearance.BorderSize = 0;
            this.ReSendButton.ForeColor = System.Drawing.Color.White;
            this.ReSendButton.Name = "ReSendButton";
            this.ReSendButton.UseVisualStyleBackColor = false;
            this.ReSendButton.Click += new System.EventHandler(this.ReSendButton_Click);
            // 
            // WaitingTipsPanel
            // 
            resources.ApplyResources(this.WaitingTipsPanel, "WaitingTipsPanel");
            this.WaitingTipsPanel.Controls.Add(this.WaitingTipsLabel_VerifyingCode);
            this.WaitingTipsPanel.Controls.Add(this.WaitingTipsLabel_GettingUserInfo);
            this.WaitingTipsPanel.Controls.Add(this.WaitingTipsLabel_RefreshingQRCode);
            this.WaitingTipsPanel.Name = "WaitingTipsPanel";
            // 
            // WaitingTipsLabel_VerifyingCode
            // 
            resources.ApplyResources(this.WaitingTipsLabel_VerifyingCode, "WaitingTipsLabel_VerifyingCode");
            this.WaitingTipsLabel_VerifyingCode.ForeColor = System.Drawing.Color.White;
            this.WaitingTipsLabel_VerifyingCode.Name = "WaitingTipsLabel_VerifyingCode";
            // 
            // WaitingTipsLabel_GettingUserInfo
            // 
            resources.ApplyResources(this.WaitingTipsLabel_GettingUserInfo, "WaitingTipsLabel_GettingUserInfo");
            this.WaitingTipsLabel_GettingUserInfo.ForeColor = System.Drawing.Color.White;
            this.WaitingTipsLabel_GettingUserInfo.Name = "WaitingTipsLabel_GettingUserInfo";
            // 
            // WaitingTipsLabel_RefreshingQRCode
            // 
            resources.ApplyResources(this.WaitingTipsLabel_RefreshingQRCode, "WaitingTipsLabel_RefreshingQRCode");
            this.WaitingTipsLabel_RefreshingQRCode.ForeColor = System.Drawing.Color.White;
            this.WaitingTipsLabel_RefreshingQRCode.Name = "WaitingTipsLabel_RefreshingQRCode";
            // 
            // ChangeUserPanel
            // 
            resources.ApplyResources(this.ChangeUserPanel, "ChangeUserPanel");
            this.ChangeUserPanel.Controls.Add(this.RememberedUserTipsLabel);
            this.ChangeUserPanel.Controls.Add(this.ChangeUserBtn);
            this.ChangeUserPanel.Name = "ChangeUserPanel";
            // 
            // RememberedUserTipsLabel
            // 
            resources.ApplyResources(this.RememberedUserTipsLabel, "RememberedUserTipsLabel");
            this.RememberedUserTipsLabel.ForeColor = System.Drawing.Color.White;
            this.RememberedUserTipsLabel.Name = "RememberedUserTipsLabel";
            // 
            // ChangeUserBtn
            // 
            resources.ApplyResources(this.ChangeUserBtn, "ChangeUserBtn");
            this.ChangeUserBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.ChangeUserBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(26)))), ((int)(((byte)(26)))));
            this.ChangeUserBtn.FlatAppearance.BorderSize = 0;
            this.ChangeUserBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.ChangeUserBtn.Name = "ChangeUserBtn";
            this.ChangeUserBtn.UseVisualStyleBackColor = false;
            this.ChangeUserBtn.Click += new System.EventHandler(this.button_ChangeUser_Click);
            // 
            // numpadControl
            // 
            resources.ApplyResources(this.numpadControl, "numpadControl");
            this.numpadControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.numpadControl.Name = "numpadControl";
            this.numpadControl.Click += new Rain.Login.NumpadControl.ClickEventHandler(this.NumpadControl_Click);
            // 
            // btnNumpad
            // 
            resources.ApplyResources(this.btnNumpad, "btnNumpad");
            this.btnNumpad.FlatAppearance.BorderSize = 0;
            this.btnNumpad.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnNumpad.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnNumpad.Name = "btnNumpad";
            this.btnNumpad.UseVisualStyleBackColor = true;
            this.btnNumpad.Click += new System.EventHandler(this.BtnNumpad_Click);
            // 
            // maskPanel
            // 
            resources.ApplyResources(this.maskPanel, "maskPanel");
            this.maskPanel.Name = "maskPanel";
            // 
            // CodeStatusLabel_ToReconnect
            // 
            resources.ApplyResources(this.CodeStatusLabel_ToReconnect, "CodeStatusLabel_ToReconnect");
            this.CodeStatusLabel_ToReconnect.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.CodeStatusLabel_ToReconnect.Name = "CodeStatusLabel_ToReconnect";
            // 
            // CodeStatusLabel_CodeError
            // 
            resources.ApplyResources(this.CodeStatusLabel_CodeError, "CodeStatusLabel_CodeError");
            this.CodeStatusLabel_CodeError.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(79)))), ((int)(((byte)(65)))));
            this.CodeStatusLabel_CodeError.Name = "CodeStatusLabel_CodeError";
            // 
            // CodeStatusLabel_CodeErrorForManyTimes_L2
            // 
            resources.ApplyResources(this.CodeStatusLabel_CodeErrorForManyTimes_L2, "CodeStatusLabel_CodeErrorForManyTimes_L2");
            this.CodeStatusLabel_CodeErrorForManyTimes_L2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(79)))), ((int)(((byte)(65)))));
            this.CodeStatusLabel_CodeErrorForManyTimes_L2.Name = "CodeStatusLabel_CodeErrorForManyTimes_L2";
            // 
            // CodeStatusLabel_CodeErrorForManyTimes_L1
            // 
            resources.ApplyResources(this.CodeStatusLabel_CodeErrorForManyTimes_L1, "CodeStatusLabel_CodeErrorForManyTimes_L1");
            this.CodeStatusLabel_CodeErrorForManyTimes_L1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(79)))), ((int)(((byte)(65)))));
            this.CodeStatusLabel_CodeErrorForManyTimes_L1.Name = "CodeStatusLabel_CodeErrorForManyTimes_L1";
            // 
            // CodeStatusLabel_QRCodeRefreshed
            // 
            resources.ApplyResources(this.CodeStatusLabel_QRCodeRefreshed, "CodeStatusLabel_QRCodeRefreshed");
            this.CodeStatusLabel_QRCodeRefreshed.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(79)))), ((int)(((byte)(65)))));
            this.CodeStatusLabel_QRCodeRefreshed.Name = "CodeStatusLabel_QRCodeRefreshed";
            // 
            // CodeStatusLabel_ToInputCode
            // 
            resources.ApplyResources(this.CodeStatusLabel_ToInputCode, "CodeStatusLabel_ToInputCode");
            this.CodeStatusLabel_ToInputCode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.CodeStatusLabel_ToInputCode.Name = "CodeStatusLabel_ToInputCode";
            // 
            // CodeStatusLabel_ToGetCode
            // 
            resources.ApplyResources(this.CodeStatusLabel_ToGetCode, "CodeStatusLabel_ToGetCode");
            this.CodeStatusLabel_ToGetCode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.CodeStatusLabel_ToGetCode.Name = "CodeStatusLabel_ToGetCode";
            // 
            // SubtitleLabel
            // 
            resources.ApplyResources(this.SubtitleLabel, "SubtitleLabel");
            this.SubtitleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.SubtitleLabel.Name = "SubtitleLabel";
            // 
            // CodeMainPanel
            // 
            resources.ApplyResources(this.CodeMainPanel, "CodeMainPanel");
            this.CodeMainPanel.Controls.Add(this.CodePanel4);
            this.CodeMainPanel.Controls.Add(this.CodePanel3);
            this.CodeMainPanel.Controls.Add(this.CodePanel2);
            this.CodeMainPanel.Controls.Add(this.CodePanel1);
            this.CodeMainPanel.Controls.Add(this.CodeBorderPicBox_Red);
            this.CodeMainPanel.Controls.Add(this.CodeBorderPicBox_Blue);
            this.CodeMainPanel.Name = "CodeMainPanel";
            this.CodeMainPanel.EnabledChanged += new System.EventHandler(this.panel_Code_EnabledChanged);
            // 
            // CodePanel4
            // 
            this.CodePanel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.CodePanel4.Controls.Add(this.CodeTextBox4);
            resources.ApplyResources(this.CodePanel4, "CodePanel4");
            this.CodePanel4.Name = "CodePanel4";
            // 
            // CodeTextBox4
            // 
            this.CodeTextBox4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.CodeTextBox4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.CodeTextBox4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.CodeTextBox4, "CodeTextBox4");
            this.CodeTextBox4.ForeColor = System.Drawing.Color.White;
            this.CodeTextBox4.Name = "CodeTextBox4";
            this.CodeTextBox4.TextChanged += new System.EventHandler(this.textBox_Code_TextChanged);
            this.CodeTextBox4.Enter += new System.EventHandler(this.textBox_Code_Enter);
            this.CodeTextBox4.Leave += new System.EventHandler(this.textBox_Code_Leave);
            // 
            // CodePanel3
            // 
            this.CodePanel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.CodePanel3.Controls.Add(this.CodeTextBox3);
            resources.ApplyResources(this.CodePanel3, "CodePanel3");
            this.CodePanel3.Name = "CodePanel3";
            // 
            // CodeTextBox3
            // 
            this.CodeTextBox3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.CodeTextBox3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.CodeTextBox3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.CodeTextBox3, "CodeTextBox3");
            this.CodeTextBox3.ForeColor = System.Drawing.Color.White;
            this.CodeTextBox3.Name = "CodeTextBox3";
            this.CodeTextBox3.TextChanged += new System.EventHandler(this.textBox_Code_TextChanged);
            this.CodeTextBox3.Enter += new System.EventHandler(this.textBox_Code_Enter);
            this.CodeTextBox3.Leave += new System.EventHandler(this.textBox_Code_Leave);
            // 
            // CodePanel2
            // 
            this.CodePanel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.CodePanel2.Controls.Add(this.CodeTextBox2);
            resources.ApplyResources(this.CodePanel2, "CodePanel2");
            this.CodePanel2.Name = "CodePanel2";
            // 
            // CodeTextBox2
            // 
            this.CodeTextBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.CodeTextBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.CodeTextBox2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.CodeTextBox2, "CodeTextBox2");
            this.CodeTextBox2.ForeColor = System.Drawing.Color.White;
            this.CodeTextBox2.Name = "CodeTextBox2";
            this.CodeTextBox2.TextChanged += new System.EventHandler(this.textBox_Code_TextChanged);
            this.CodeTextBox2.Enter += new System.EventHandler(this.textBox_Code_Enter);
            this.CodeTextBox2.Leave += new System.EventHandler(this.textBox_Code_Leave);
            // 
            // CodePanel1
            // 
            this.CodePanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.CodePanel1.Controls.Add(this.CodeTextBox1);
            resources.ApplyResources(this.CodePanel1, "CodePanel1");
            this.CodePanel1.Name = "CodePanel1";
            // 
            // CodeTextBox1
            // 
            this.CodeTextBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.CodeTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.CodeTextBox1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.CodeTextBox1, "CodeTextBox1");
            this.CodeTextBox1.ForeColor = System.Drawing.Color.White;
            this.CodeTextBox1.Name = "CodeTextBox1";
            this.CodeTextBox1.TextChanged += new System.EventHandler(this.textBox_Code_TextChanged);
            this.CodeTextBox1.Enter += new System.EventHandler(this.textBox_Code_Enter);
            this.CodeTextBox1.Leave += new System.EventHandler(this.textBox_Code_Leave);
            // 
            // CodeBorderPicBox_Red
            // 
            resources.ApplyResources(this.CodeBorderPicBox_Red, "CodeBorderPicBox_Red");
            this.CodeBorderPicBox_Red.Name = "CodeBorderPicBox_Red";
            this.CodeBorderPicBox_Red.TabStop = false;
            // 
            // CodeBorderPicBox_Blue
            // 
            resources.ApplyResources(this.CodeBorderPicBox_Blue, "CodeBorderPicBox_Blue");
            this.CodeBorderPicBox_Blue.Name = "CodeBorderPicBox_Blue";
            this.CodeBorderPicBox_Blue.TabStop = false;
            // 
            // QRCodePicBox
            // 
            resources.ApplyResources(this.QRCodePicBox, "QRCodePicBox");
            this.QRCodePicBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(26)))), ((int)(((byte)(26)))));
            this.QRCodePicBox.Name = "QRCodePicBox";
            this.QRCodePicBox.TabStop = false;
            // 
            // RememberMeCheckBox
            // 
            resources.ApplyResources(this.RememberMeCheckBox, "RememberMeCheckBox");
            this.RememberMeCheckBox.AutoCheck = false;
            this.RememberMeCheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.RememberMeCheckBox.Name = "RememberMeCheckBox";
            this.RememberMeCheckBox.UseVisualStyleBackColor = true;
            this.RememberMeCheckBox.Click += new System.EventHandler(this.checkBox_RememberMe_Click);
            this.RememberMeCheckBox.MouseEnter += new System.EventHandler(this.checkBox_RememberMe_MouseEnter);
            this.RememberMeCheckBox.MouseLeave += new System.EventHandler(this.checkBox_RememberMe_MouseLeave);
            // 
            // SwitchConfigIndexPanel
            // 
            this.SwitchConfigIndexPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(46)))), ((int)(((byte)(46)))));
            this.SwitchConfigIndexPanel.Controls.Add(this.SwitchConfigIndexPicBox);
            this.SwitchConfigIndexPanel.Controls.Add(this.SwitchConfigIndexLabel);
            this.SwitchConfigIndexPanel.Controls.Add(this.CurServerNameLabel);
            this.SwitchConfigIndexPanel.Controls.Add(this.CurServerTitleLabel);
            resources.ApplyResources(this.SwitchConfigIndexPanel, "SwitchConfigIndexPanel");
            this.SwitchConfigIndexPanel.Name = "SwitchConfigIndexPanel";
            // 
            // SwitchConfigIndexPicBox
            // 
            this.SwitchConfigIndexPicBox.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.SwitchConfigIndexPicBox, "SwitchConfigIndexPicBox");
            this.SwitchConfigIndexPicBox.Name = "SwitchConfigIndexPicBox";
            this.SwitchConfigIndexPicBox.TabStop = false;
            this.SwitchConfigIndexPicBox.Click += new System.EventHandler(this.SwitchConfigIndexLabel_Click);
            // 
            // SwitchConfigIndexLabel
            // 
            resources.ApplyResources(this.SwitchConfigIndexLabel, "SwitchConfigIndexLabel");
            this.SwitchConfigIndexLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.SwitchConfigIndexLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(158)))), ((int)(((byte)(244)))));
            this.SwitchConfigIndexLabel.Name = "SwitchConfigIndexLabel";
            this.SwitchConfigIndexLabel.Click += new System.EventHandler(this.SwitchConfigIndexLabel_Click);
            // 
            // CurServerNameLabel
            // 
            resources.ApplyResources(this.CurServerNameLabel, "CurServerNameLabel");
            this.CurServerNameLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.CurServerNameLabel.Name = "CurServerNameLabel";
            // 
            // CurServerTitleLabel
            // 
            resources.ApplyResources(this.CurServerTitleLabel, "CurServerTitleLabel");
            this.CurServerTitleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.CurServerTitleLabel.Name = "CurServerTitleLabel";
            // 
            // RememberedUserPanel
            // 
            resources.ApplyResources(this.RememberedUserPanel, "RememberedUserPanel");
            this.RememberedUserPanel.Controls.Add(this.RememberedUserNameLabel);
            this.RememberedUserPanel.Controls.Add(this.RememberedUserHelloLabel);
            this.RememberedUserPanel.Controls.Add(this.RememberedUserAvatarPicBox);
            this.RememberedUserPanel.Name = "RememberedUserPanel";
            // 
            // RememberedUserNameLabel
            // 
            resources.ApplyResources(this.RememberedUserNameLabel, "RememberedUserNameLabel");
            this.RememberedUserNameLabel.ForeColor = System.Drawing.Color.White;
            this.RememberedUserNameLabel.Name = "RememberedUserNameLabel";
            // 
            // RememberedUserHelloLabel
            // 
            resources.ApplyResources(this.RememberedUserHelloLabel, "RememberedUserHelloLabel");
            this.RememberedUserHelloLabel.ForeColor = System.Drawing.Color.White;
            this.RememberedUserHelloLabel.Name = "RememberedUserHelloLabel";
            // 
            // RememberedUserAvatarPicBox
            // 
            this.RememberedUserAvatarPicBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.RememberedUserAvatarPicBox, "RememberedUserAvatarPicBox");
            this.RememberedUserAvatarPicBox.Name = "RememberedUserAvatarPicBox";
            this.RememberedUserAvatarPicBox.TabStop = false;
            // 
            // TitlePic
            // 
            resources.ApplyResources(this.TitlePic, "TitlePic");
            this.TitlePic.ForeColor = System.Drawing.Color.White;
            this.TitlePic.Name = "TitlePic";
            this.TitlePic.TabStop = false;
            // 
            // SwitchBtn_LoginType
            // 
            resources.ApplyResources(this.SwitchBtn_LoginType, "SwitchBtn_LoginType");
            this.SwitchBtn_LoginType.Cursor = System.Windows.Forms.Cursors.Hand;
            this.SwitchBtn_LoginType.FlatAppearance.BorderSize = 0;
            this.SwitchBtn_LoginType.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(46)))), ((int)(((byte)(46)))));
            this.SwitchBtn_LoginType.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(46)))), ((int)(((byte)(46)))));
            this.SwitchBtn_LoginType.Name = "SwitchBtn_LoginType";
            this.SwitchBtn_LoginType.UseVisualStyleBackColor = false;
            this.SwitchBtn_LoginType.Click += new System.EventHandler(this.SwitchBtn_LoginType_Click);
            // 
            // BluetoothPicBox
            // 
            this.BluetoothPicBox.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.BluetoothPicBox, "BluetoothPicBox");
            this.BluetoothPicBox.Name = "BluetoothPicBox";
            this.BluetoothPicBox.TabStop = false;
            this.BluetoothPicBox.Click += new System.EventHandler(this.lblBluetoothLogin_Click);
            // 
            // lblBluetoothLogin
            // 
            resources.ApplyResources(this.lblBluetoothLogin, "lblBluetoothLogin");
            this.lblBluetoothLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblBluetoothLogin.ForeColor = System.Drawing.Color.White;
            this.lblBluetoothLogin.Name = "lblBluetoothLogin";
            this.lblBluetoothLogin.Click += new System.EventHandler(this.lblBluetoothLogin_Click);
            // 
            // UserPanel
            // 
            resources.ApplyResources(this.UserPanel, "UserPanel");
            this.UserPanel.Controls.Add(this.AutoCloseLabel_CountDown);
            this.UserPanel.Controls.Add(this.AutoCloseLabel_FormatEnd);
            this.UserPanel.Controls.Add(this.AutoCloseLabel_FormatStart);
            this.UserPanel.Controls.Add(this.LoginSuccessPicBox);
            this.UserPanel.Controls.Add(this.LoginSuccessTipLabel);
            this.UserPanel.Controls.Add(this.NameLabel);
            this.UserPanel.Controls.Add(this.AvatarPicBox);
            this.UserPanel.Name = "UserPanel";
            // 
            // AutoCloseLabel_CountDown
            // 
            resources.ApplyResources(this.AutoCloseLabel_CountDown, "AutoCloseLabel_CountDown");
            this.AutoCloseLabel_CountDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.AutoCloseLabel_CountDown.Name = "AutoCloseLabel_CountDown";
            // 
            // AutoCloseLabel_FormatEnd
            // 
            resources.ApplyResources(this.AutoCloseLabel_FormatEnd, "AutoCloseLabel_FormatEnd");
            this.AutoCloseLabel_FormatEnd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.AutoCloseLabel_FormatEnd.Name = "AutoCloseLabel_FormatEnd";
            // 
            // AutoCloseLabel_FormatStart
            // 
            resources.ApplyResources(this.AutoCloseLabel_FormatStart, "AutoCloseLabel_FormatStart");
            this.AutoCloseLabel_FormatStart.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.AutoCloseLabel_FormatStart.Name = "AutoCloseLabel_FormatStart";
            // 
            // LoginSuccessPicBox
            // 
            resources.ApplyResources(this.LoginSuccessPicBox, "LoginSuccessPicBox");
            this.LoginSuccessPicBox.Name = "LoginSuccessPicBox";
            this.LoginSuccessPicBox.TabStop = false;
            // 
            // LoginSuccessTipLabel
            // 
            resources.ApplyResources(this.LoginSuccessTipLabel, "LoginSuccessTipLabel");
            this.LoginSuccessTipLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(158)))), ((int)(((byte)(244)))));
            this.LoginSuccessTipLabel.Name = "LoginSuccessTipLabel";
            // 
            // NameLabel
            // 
            resources.ApplyResources(this.NameLabel, "NameLabel");
            this.NameLabel.ForeColor = System.Drawing.Color.White;
            this.NameLabel.Name = "NameLabel";
            // 
            // AvatarPicBox
            // 
            this.AvatarPicBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.AvatarPicBox, "AvatarPicBox");
            this.AvatarPicBox.Name = "AvatarPicBox";
            this.AvatarPicBox.TabStop = false;
            // 
            // CloseBtn
            // 
            resources.ApplyResources(this.CloseBtn, "CloseBtn");
            this.CloseBtn.FlatAppearance.BorderSize = 0;
            this.CloseBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.CloseBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.UseVisualStyleBackColor = false;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            this.CloseBtn.MouseEnter += new System.EventHandler(this.CloseBtn_MouseEnter);
            this.CloseBtn.MouseLeave += new System.EventHandler(this.CloseBtn_MouseLeave);
            // 
            // PCLoginPanel
            // 
            resources.ApplyResources(this.PCLoginPanel, "PCLoginPanel");
            this.PCLoginPanel.Controls.Add(this.PCLoginTabsPanel);
            this.PCLoginPanel.Name = "PCLoginPanel";
            // 
            // PCLoginTabsPanel
            // 
            resources.ApplyResources(this.PCLoginTabsPanel, "PCLoginTabsPanel");
            this.PCLoginTabsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(46)))), ((int)(((byte)(46)))));
            this.PCLoginTabsPanel.Controls.Add(this.PCLoginUsernameHelpPanel);
            this.PCLoginTabsPanel.Controls.Add(this.LoginPwdPanel);
            this.PCLoginTabsPanel.Controls.Add(this.LoginUsernamePanel);
            this.PCLoginTabsPanel.Controls.Add(this.LoginTypeSelectedTabMarkPicBox);
            this.PCLoginTabsPanel.Controls.Add(this.labelTab_EmailPwd);
            this.PCLoginTabsPanel.Controls.Add(this.labelTab_SMSCode);
            this.PCLoginTabsPanel.Controls.Add(this.labelTab_PhonePwd);
            this.PCLoginTabsPanel.Controls.Add(this.PCLoginBtn);
            this.PCLoginTabsPanel.Name = "PCLoginTabsPanel";
            // 
            // PCLoginUsernameHelpPanel
            // 
            this.PCLoginUsernameHelpPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(247)))), ((int)(((byte)(248)))));
            this.PCLoginUsernameHelpPanel.Controls.Add(this.PCLoginUsernameHelpLabel);
            resources.ApplyResources(this.PCLoginUsernameHelpPanel, "PCLoginUsernameHelpPanel");
            this.PCLoginUsernameHelpPanel.Name = "PCLoginUsernameHelpPanel";
            this.PCLoginUsernameHelpPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.PCLoginUsernameHelpPanel_Paint);
            // 
            // PCLoginUsernameHelpLabel
            // 
            this.PCLoginUsernameHelpLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            resources.ApplyResources(this.PCLoginUsernameHelpLabel, "PCLoginUsernameHelpLabel");
            this.PCLoginUsernameHelpLabel.Name = "PCLoginUsernameHelpLabel";
            // 
            // LoginPwdPanel
            // 
            this.LoginPwdPanel.BackColor = System.Drawing.Color.White;
            this.LoginPwdPanel.Controls.Add(this.PCLogin_GetVerifyCodeLabel);
            this.LoginPwdPanel.Controls.Add(this.PCLogin_PwdErrLabel);
            this.LoginPwdPanel.Controls.Add(this.LoginPasswordTextBox);
            resources.ApplyResources(this.LoginPwdPanel, "LoginPwdPanel");
            this.LoginPwdPanel.Name = "LoginPwdPanel";
            // 
            // PCLogin_GetVerifyCodeLabel
            // 
            resources.ApplyResources(this.PCLogin_GetVerifyCodeLabel, "PCLogin_GetVerifyCodeLabel");
            this.PCLogin_GetVerifyCodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PCLogin_GetVerifyCodeLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(150)))), ((int)(((byte)(245)))));
            this.PCLogin_GetVerifyCodeLabel.Name = "PCLogin_GetVerifyCodeLabel";
            this.PCLogin_GetVerifyCodeLabel.Click += new System.EventHandler(this.PCLogin_GetVerifyCodeLabel_Click);
            // 
            // PCLogin_PwdErrLabel
            // 
            resources.ApplyResources(this.PCLogin_PwdErrLabel, "PCLogin_PwdErrLabel");
            this.PCLogin_PwdErrLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(79)))), ((int)(((byte)(65)))));
            this.PCLogin_PwdErrLabel.Name = "PCLogin_PwdErrLabel";
            // 
            // LoginPasswordTextBox
            // 
            this.LoginPasswordTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.LoginPasswordTextBox, "LoginPasswordTextBox");
            this.LoginPasswordTextBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.LoginPasswordTextBox.Name = "LoginPasswordTextBox";
            this.LoginPasswordTextBox.ForeColorChanged += new System.EventHandler(this.LoginPasswordTextBox_ForeColorChanged);
            this.LoginPasswordTextBox.TextChanged += new System.EventHandler(this.LoginPasswordTextBox_TextChanged);
            this.LoginPasswordTextBox.Enter += new System.EventHandler(this.LoginPasswordTextBox_Enter);
            this.LoginPasswordTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PCLoginTextBox_KeyDown);
            this.LoginPasswordTextBox.Leave += new System.EventHandler(this.LoginPasswordTextBox_Leave);
            // 
            // LoginUsernamePanel
            // 
            this.LoginUsernamePanel.BackColor = System.Drawing.Color.White;
            this.LoginUsernamePanel.Controls.Add(this.PCLogin_UserErrLabel);
            this.LoginUsernamePanel.Controls.Add(this.PCLoginUsernameHelpBtn);
            this.LoginUsernamePanel.Controls.Add(this.LoginUsernameTextBox);
            resources.ApplyResources(this.LoginUsernamePanel, "LoginUsernamePanel");
            this.LoginUsernamePanel.Name = "LoginUsernamePanel";
            // 
            // PCLogin_UserErrLabel
            // 
            resources.ApplyResources(this.PCLogin_UserErrLabel, "PCLogin_UserErrLabel");
            this.PCLogin_UserErrLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(79)))), ((int)(((byte)(65)))));
            this.PCLogin_UserErrLabel.Name = "PCLogin_UserErrLabel";
            // 
            // PCLoginUsernameHelpBtn
            // 
            resources.ApplyResources(this.PCLoginUsernameHelpBtn, "PCLoginUsernameHelpBtn");
            this.PCLoginUsernameHelpBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PCLoginUsernameHelpBtn.FlatAppearance.BorderSize = 0;
            this.PCLoginUsernameHelpBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.PCLoginUsernameHelpBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.PCLoginUsernameHelpBtn.Name = "PCLoginUsernameHelpBtn";
            this.PCLoginUsernameHelpBtn.TabStop = false;
            this.PCLoginUsernameHelpBtn.UseVisualStyleBackColor = false;
            this.PCLoginUsernameHelpBtn.MouseEnter += new System.EventHandler(this.PCLoginUsernameHelpBtn_MouseEnter);
            this.PCLoginUsernameHelpBtn.MouseLeave += new System.EventHandler(this.PCLoginUsernameHelpBtn_MouseLeave);
            // 
            // LoginUsernameTextBox
            // 
            this.LoginUsernameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.LoginUsernameTextBox, "LoginUsernameTextBox");
            this.LoginUsernameTextBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.LoginUsernameTextBox.Name = "LoginUsernameTextBox";
            this.LoginUsernameTextBox.ForeColorChanged += new System.EventHandler(this.LoginUsernameTextBox_ForeColorChanged);
            this.LoginUsernameTextBox.TextChanged += new System.EventHandler(this.LoginUsernameTextBox_TextChanged);
            this.LoginUsernameTextBox.Enter += new System.EventHandler(this.LoginUsernameTextBox_Enter);
            this.LoginUsernameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PCLoginTextBox_KeyDown);
            this.LoginUsernameTextBox.Leave += new System.EventHandler(this.LoginUsernameTextBox_Leave);
            // 
            // LoginTypeSelectedTabMarkPicBox
            // 
            this.LoginTypeSelectedTabMarkPicBox.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.LoginTypeSelectedTabMarkPicBox, "LoginTypeSelectedTabMarkPicBox");
            this.LoginTypeSelectedTabMarkPicBox.Name = "LoginTypeSelectedTabMarkPicBox";
            this.LoginTypeSelectedTabMarkPicBox.TabStop = false;
            // 
            // labelTab_EmailPwd
            // 
            resources.ApplyResources(this.labelTab_EmailPwd, "labelTab_EmailPwd");
            this.labelTab_EmailPwd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.labelTab_EmailPwd.Name = "labelTab_EmailPwd";
            this.labelTab_EmailPwd.Click += new System.EventHandler(this.labelTab_EmailPwd_Click);
            // 
            // labelTab_SMSCode
            // 
            resources.ApplyResources(this.labelTab_SMSCode, "labelTab_SMSCode");
            this.labelTab_SMSCode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.labelTab_SMSCode.Name = "labelTab_SMSCode";
            this.labelTab_SMSCode.Click += new System.EventHandler(this.labelTab_PhoneCode1_Click);
            // 
            // labelTab_PhonePwd
            // 
            resources.ApplyResources(this.labelTab_PhonePwd, "labelTab_PhonePwd");
            this.labelTab_PhonePwd.ForeColor = System.Drawing.Color.White;
            this.labelTab_PhonePwd.Name = "labelTab_PhonePwd";
            this.labelTab_PhonePwd.Click += new System.EventHandler(this.labelTab_PhonePwd_Click);
            // 
            // PCLoginBtn
            // 
            this.PCLoginBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(158)))), ((int)(((byte)(244)))));
            resources.ApplyResources(this.PCLoginBtn, "PCLoginBtn");
            this.PCLoginBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(158)))), ((int)(((byte)(244)))));
            this.PCLoginBtn.FlatAppearance.BorderSize = 0;
            this.PCLoginBtn.ForeColor = System.Drawing.Color.White;
            this.PCLoginBtn.Name = "PCLoginBtn";
            this.PCLoginBtn.UseVisualStyleBackColor = false;
            this.PCLoginBtn.Click += new System.EventHandler(this.PCLoginBtn_Click);
            // 
            // BluetoothLoginPanel
            // 
            resources.ApplyResources(this.BluetoothLoginPanel, "BluetoothLoginPanel");
            this.BluetoothLoginPanel.Controls.Add(this.BluetoothPicBox);
            this.BluetoothLoginPanel.Controls.Add(this.lblBluetoothLogin);
            this.BluetoothLoginPanel.Name = "BluetoothLoginPanel";
            // 
            // LoginPanel
            // 
            resources.ApplyResources(this.LoginPanel, "LoginPanel");
            this.LoginPanel.Controls.Add(this.SwitchLoginTypePanel);
            this.LoginPanel.Controls.Add(this.BluetoothLoginPanel);
            this.LoginPanel.Controls.Add(this.RememberMeCheckingTipsPanel);
            this.LoginPanel.Controls.Add(this.RememberMeMouseEnterTipsPanel);
            this.LoginPanel.Controls.Add(this.RememberMeCheckBox);
            this.LoginPanel.Controls.Add(this.PCLoginPanel);
            this.LoginPanel.Controls.Add(this.QRCodePanel);
            this.LoginPanel.Controls.Add(this.RememberedUserPanel);
            this.LoginPanel.Controls.Add(this.TitlePic);
            this.LoginPanel.Name = "LoginPanel";
            // 
            // SwitchLoginTypePanel
            // 
            resources.ApplyResources(this.SwitchLoginTypePanel, "SwitchLoginTypePanel");
            this.SwitchLoginTypePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(46)))), ((int)(((byte)(46)))));
            this.SwitchLoginTypePanel.Controls.Add(this.SwitchBtn_LoginType);
            this.SwitchLoginTypePanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.SwitchLoginTypePanel.Name = "SwitchLoginTypePanel";
            this.SwitchLoginTypePanel.Click += new System.EventHandler(this.SwitchBtn_LoginType_Click);
            // 
            // RememberMeCheckingTipsPanel
            // 
            resources.ApplyResources(this.RememberMeCheckingTipsPanel, "RememberMeCheckingTipsPanel");
            this.RememberMeCheckingTipsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(63)))), ((int)(((byte)(63)))));
            this.RememberMeCheckingTipsPanel.BackgroundOpacity = 80;
            this.RememberMeCheckingTipsPanel.Controls.Add(this.RememberMeCheckingTipsLabel_Text3);
            this.RememberMeCheckingTipsPanel.Controls.Add(this.RememberMeCheckingTipsLabel_Text2);
            this.RememberMeCheckingTipsPanel.Controls.Add(this.RememberMeCheckingTipsLabel_Text1);
            this.RememberMeCheckingTipsPanel.Controls.Add(this.RememberMeCheckingTipsLabel_Title);
            this.RememberMeCheckingTipsPanel.Controls.Add(this.RememberMeUncheckBtn);
            this.RememberMeCheckingTipsPanel.Controls.Add(this.RememberMeCheckBtn);
            this.RememberMeCheckingTipsPanel.Name = "RememberMeCheckingTipsPanel";
            // 
            // RememberMeCheckingTipsLabel_Text3
            // 
            resources.ApplyResources(this.RememberMeCheckingTipsLabel_Text3, "RememberMeCheckingTipsLabel_Text3");
            this.RememberMeCheckingTipsLabel_Text3.BackgroundOpacity = 80;
            this.RememberMeCheckingTipsLabel_Text3.ForeColor = System.Drawing.Color.White;
            this.RememberMeCheckingTipsLabel_Text3.Name = "RememberMeCheckingTipsLabel_Text3";
            // 
            // RememberMeCheckingTipsLabel_Text2
            // 
            resources.ApplyResources(this.RememberMeCheckingTipsLabel_Text2, "RememberMeCheckingTipsLabel_Text2");
            this.RememberMeCheckingTipsLabel_Text2.BackgroundOpacity = 80;
            this.RememberMeCheckingTipsLabel_Text2.ForeColor = System.Drawing.Color.White;
            this.RememberMeCheckingTipsLabel_Text2.Name = "RememberMeCheckingTipsLabel_Text2";
            // 
            // RememberMeCheckingTipsLabel_Text1
            // 
            resources.ApplyResources(this.RememberMeCheckingTipsLabel_Text1, "RememberMeCheckingTipsLabel_Text1");
            this.RememberMeCheckingTipsLabel_Text1.BackgroundOpacity = 80;
            this.RememberMeCheckingTipsLabel_Text1.ForeColor = System.Drawing.Color.White;
            this.RememberMeCheckingTipsLabel_Text1.Name = "RememberMeCheckingTipsLabel_Text1";
            // 
            // RememberMeCheckingTipsLabel_Title
            // 
            resources.ApplyResources(this.RememberMeCheckingTipsLabel_Title, "RememberMeCheckingTipsLabel_Title");
            this.RememberMeCheckingTipsLabel_Title.BackgroundOpacity = 80;
            this.RememberMeCheckingTipsLabel_Title.ForeColor = System.Drawing.Color.White;
            this.RememberMeCheckingTipsLabel_Title.Name = "RememberMeCheckingTipsLabel_Title";
            // 
            // RememberMeUncheckBtn
            // 
            resources.ApplyResources(this.RememberMeUncheckBtn, "RememberMeUncheckBtn");
            this.RememberMeUncheckBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(63)))), ((int)(((byte)(63)))));
            this.RememberMeUncheckBtn.BackColor_MouseDown = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.RememberMeUncheckBtn.BackColor_MouseOver = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.RememberMeUncheckBtn.BackgroundOpacity = 80;
            this.RememberMeUncheckBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.RememberMeUncheckBtn.Name = "RememberMeUncheckBtn";
            this.RememberMeUncheckBtn.TabStop = true;
            this.RememberMeUncheckBtn.Click += new System.EventHandler(this.button_RememberMe_Uncheck_Click);
            // 
            // RememberMeCheckBtn
            // 
            resources.ApplyResources(this.RememberMeCheckBtn, "RememberMeCheckBtn");
            this.RememberMeCheckBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(158)))), ((int)(((byte)(244)))));
            this.RememberMeCheckBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(158)))), ((int)(((byte)(244)))));
            this.RememberMeCheckBtn.FlatAppearance.BorderSize = 0;
            this.RememberMeCheckBtn.ForeColor = System.Drawing.Color.White;
            this.RememberMeCheckBtn.Name = "RememberMeCheckBtn";
            this.RememberMeCheckBtn.UseVisualStyleBackColor = false;
            this.RememberMeCheckBtn.Click += new System.EventHandler(this.button_RememberMe_Check_Click);
            // 
            // RememberMeMouseEnterTipsPanel
            // 
            resources.ApplyResources(this.RememberMeMouseEnterTipsPanel, "RememberMeMouseEnterTipsPanel");
            this.RememberMeMouseEnterTipsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(63)))), ((int)(((byte)(63)))));
            this.RememberMeMouseEnterTipsPanel.BackgroundOpacity = 80;
            this.RememberMeMouseEnterTipsPanel.Controls.Add(this.RememberMeMouseEnterTipsLabel_Text2);
            this.RememberMeMouseEnterTipsPanel.Controls.Add(this.RememberMeMouseEnterTipsLabel_Text1);
            this.RememberMeMouseEnterTipsPanel.Controls.Add(this.RememberMeMouseEnterTipsLabel_Title);
            this.RememberMeMouseEnterTipsPanel.Name = "RememberMeMouseEnterTipsPanel";
            // 
            // RememberMeMouseEnterTipsLabel_Text2
            // 
            resources.ApplyResources(this.RememberMeMouseEnterTipsLabel_Text2, "RememberMeMouseEnterTipsLabel_Text2");
            this.RememberMeMouseEnterTipsLabel_Text2.BackgroundOpacity = 80;
            this.RememberMeMouseEnterTipsLabel_Text2.ForeColor = System.Drawing.Color.White;
            this.RememberMeMouseEnterTipsLabel_Text2.Name = "RememberMeMouseEnterTipsLabel_Text2";
            // 
            // RememberMeMouseEnterTipsLabel_Text1
            // 
            resources.ApplyResources(this.RememberMeMouseEnterTipsLabel_Text1, "RememberMeMouseEnterTipsLabel_Text1");
            this.RememberMeMouseEnterTipsLabel_Text1.BackgroundOpacity = 80;
            this.RememberMeMouseEnterTipsLabel_Text1.ForeColor = System.Drawing.Color.White;
            this.RememberMeMouseEnterTipsLabel_Text1.Name = "RememberMeMouseEnterTipsLabel_Text1";
            // 
            // RememberMeMouseEnterTipsLabel_Title
            // 
            resources.ApplyResources(this.RememberMeMouseEnterTipsLabel_Title, "RememberMeMouseEnterTipsLabel_Title");
            this.RememberMeMouseEnterTipsLabel_Title.BackgroundOpacity = 80;
            this.RememberMeMouseEnterTipsLabel_Title.ForeColor = System.Drawing.Color.White;
            this.RememberMeMouseEnterTipsLabel_Title.Name = "RememberMeMouseEnterTipsLabel_Title";
            // 
            // ConfigIndexListPanel
            // 
            this.ConfigIndexListPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(46)))), ((int)(((byte)(46)))));
            resources.ApplyResources(this.ConfigIndexListPanel, "ConfigIndexListPanel");
            this.ConfigIndexListPanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            this.ConfigIndexListPanel.Name = "ConfigIndexListPanel";
            this.ConfigIndexListPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ConfigIndexListPanel_Paint);
            // 
            // QRLoginForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(26)))), ((int)(((byte)(26)))));
            this.ControlBox = false;
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.ConfigIndexListPanel);
            this.Controls.Add(this.SwitchConfigIndexPanel);
            this.Controls.Add(this.UserPanel);
            this.Controls.Add(this.LoginPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QRLoginForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QRLoginForm_Closing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.QRLoginForm_FormClosed);
            this.Load += new System.EventHandler(this.QRLoginForm_Load);
            this.QRCodePanel.ResumeLayout(false);
            this.QRCodeItemsPanel.ResumeLayout(false);
            this.QRCodeItemsPanel.PerformLayout();
            this.panel_NoQRCodeContactCS.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_NoQRCodeCS)).EndInit();
            this.WaitingTipsPanel.ResumeLayout(false);
            this.WaitingTipsPanel.PerformLayout();
            this.ChangeUserPanel.ResumeLayout(false);
            this.ChangeUserPanel.PerformLayout();
            this.CodeMainPanel.ResumeLayout(false);
            this.CodePanel4.ResumeLayout(false);
            this.CodePanel4.PerformLayout();
            this.CodePanel3.ResumeLayout(false);
            this.CodePanel3.PerformLayout();
            this.CodePanel2.ResumeLayout(false);
            this.CodePanel2.PerformLayout();
            this.CodePanel1.ResumeLayout(false);
            this.CodePanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CodeBorderPicBox_Red)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CodeBorderPicBox_Blue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QRCodePicBox)).EndInit();
            this.SwitchConfigIndexPanel.ResumeLayout(false);
            this.SwitchConfigIndexPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SwitchConfigIndexPicBox)).EndInit();
            this.RememberedUserPanel.ResumeLayout(false);
            this.RememberedUserPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RememberedUserAvatarPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitlePic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BluetoothPicBox)).EndInit();
            this.UserPanel.ResumeLayout(false);
            this.UserPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LoginSuccessPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AvatarPicBox)).EndInit();
            this.PCLoginPanel.ResumeLayout(false);
            this.PCLoginTabsPanel.ResumeLayout(false);
            this.PCLoginTabsPanel.PerformLayout();
            this.PCLoginUsernameHelpPanel.ResumeLayout(false);
            this.LoginPwdPanel.ResumeLayout(false);
            this.LoginPwdPanel.PerformLayout();
            this.LoginUsernamePanel.ResumeLayout(false);
            this.LoginUsernamePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LoginTypeSelectedTabMarkPicBox)).EndInit();
            this.BluetoothLoginPanel.ResumeLayout(false);
            this.BluetoothLoginPanel.PerformLayout();
            this.LoginPanel.ResumeLayout(false);
            this.LoginPanel.PerformLayout();
            this.SwitchLoginTypePanel.ResumeLayout(false);
            this.RememberMeCheckingTipsPanel.ResumeLayout(false);
            this.RememberMeCheckingTipsPanel.PerformLayout();
            this.RememberMeMouseEnterTipsPanel.ResumeLayout(false);
            this.RememberMeMouseEnterTipsPanel.PerformLayout();
            this.ResumeLayout(false);

		}
	}
}
