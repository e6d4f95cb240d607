/*
 * Re-applies the login window's localized text and images without losing its runtime state, shows
 * each newly issued QR code, completes a login, and stores or reads a remembered user.
 * QRLoginForm_Load runs ApplyResources, subscribes to culture changes, sets the starting panels
 * through LoadInit and then calls Connect(0). ShowQRCode renders a code, resets the code input and
 * status labels, and schedules the QRCodeRefresh callback from the code's expiry. LoginSuccess
 * accepts a result only for the active mode or matching QR login ID, updates the active user and
 * decides whether to record the remembered user. SetAvatarImage shows the success panel and starts
 * the auto-close timer. Remembered users are kept as JSON in app settings, with user settings read
 * first and used as the write fallback.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Data;
using Newtonsoft.Json;
using System.Threading;
using System.Windows.Threading;
using System.Windows;
using RainUtils;
using RainForms;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using RC = Rain.Conf;
using IWin32Window = System.Windows.Forms.IWin32Window;


namespace Rain.Login
{
    public partial class QRLoginForm : ShadowForm
    {


        /// <summary>
        /// Reloads every control's localized resources for the current culture while keeping
        /// whatever the running form has changed since start-up (visibility, enabled state, typed
        /// text, loaded images). It is called once on load and can be called again whenever the
        /// culture changes. Each control follows the same pattern: save the live value, call
        /// ComponentResourceManager.ApplyResources, then write the saved value back, because
        /// ApplyResources resets those properties to their designer values.
        /// </summary>
        internal void ApplyResources()
        {
            // Controls may only be touched on the thread that created them, so a call from another
            // thread re-enters itself through Invoke and returns. Invoke blocks the caller until
            // the UI thread has finished.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() =>
                {
                    this.ApplyResources();
                }));
                return;
            }
            try
            {
                // The manager reads the QRLoginForm resources, and resourceCulture picks the
                // language. Any exception in the body falls through to the empty catch at the end,
                // which leaves the remaining controls unchanged with no report.
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QRLoginForm));
                var resourceCulture = ResourcesManager.CurrentResourcesCulture;

                // Layout is suspended on every container, and BeginInit is called on every picture
                // box, before any resources are applied. Without this, each property write would
                // trigger a separate relayout. Each call here is paired with a ResumeLayout or
                // EndInit further down, so a control added to one list must be added to the other.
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

                // ApplyResources would restore the designer's Visible value, so the panel's
                // current visibility is saved and put back. For example, if the form is in PC
                // login mode with QRCodePanel hidden, the panel stays hidden after the culture
                // changes.
                bool qrCodePanelVisible = QRCodePanel.Visible;
                resources.ApplyResources(this.QRCodePanel, "QRCodePanel", resourceCulture);
                QRCodePanel.Visible = qrCodePanelVisible;
                resources.ApplyResources(this.QRCodeItemsPanel, "QRCodeItemsPanel", resourceCulture);

                resources.ApplyResources(this.panel_NoQRCodeContactCS, "panel_NoQRCodeContactCS", resourceCulture);
                resources.ApplyResources(this.btn_CloseNoQRCodeCS, "btn_CloseNoQRCodeCS", resourceCulture);
                resources.ApplyResources(this.label_NoQRCodeCSTips, "label_NoQRCodeCSTips", resourceCulture);
                resources.ApplyResources(this.pictureBox_NoQRCodeCS, "pictureBox_NoQRCodeCS", resourceCulture);
                resources.ApplyResources(this.label_NoQRCodeHelp2, "label_NoQRCodeHelp2", resourceCulture);
                resources.ApplyResources(this.label_NoQRCodeHelp1, "label_NoQRCodeHelp1", resourceCulture);
                // These error and help controls are always hidden after a refresh, rather than
                // restored. They reappear only when the code that sets them runs again.
                label_NoQRCodeHelp1.Visible = false;
                label_NoQRCodeHelp2.Visible = false;
                panel_NoQRCodeContactCS.Visible = false;

                resources.ApplyResources(this.ConnErrorLabel, "ConnErrorLabel", resourceCulture);
                ConnErrorLabel.Visible = false;

                // The resend button's enabled state is restored through SetReconnectBtnEnabled
                // rather than by setting Enabled directly, so that whatever that method ties to
                // the enabled state is reapplied as well.
                bool reSendButtonVisible_QR = ReSendButton.Visible;
                bool reSendButtonEnable_QR = this.ReSendButton.Enabled;
                resources.ApplyResources(this.ReSendButton, "ReSendButton", resourceCulture);
                ReSendButton.Visible = reSendButtonVisible_QR;
                // The value passed here was read before ApplyResources ran, so the restored state
                // comes from the runtime value, not the designer value.
                SetReconnectBtnEnabled(reSendButtonEnable_QR);

                bool waitingTipsPanelVisible = WaitingTipsPanel.Visible;
                resources.ApplyResources(this.WaitingTipsPanel, "WaitingTipsPanel", resourceCulture);
                WaitingTipsPanel.Visible = waitingTipsPanelVisible;
                bool waitingTipsLabel_VerifyingCodeVisible = WaitingTipsLabel_VerifyingCode.Visible;
                resources.ApplyResources(this.WaitingTipsLabel_VerifyingCode, "WaitingTipsLabel_VerifyingCode", resourceCulture);
                WaitingTipsLabel_VerifyingCode.Visible = waitingTipsLabel_VerifyingCodeVisible;
                bool waitingTipsLabel_GettingUserInfoVisible = WaitingTipsLabel_GettingUserInfo.Visible;
                resources.ApplyResources(this.WaitingTipsLabel_GettingUserInfo, "WaitingTipsLabel_GettingUserInfo", resourceCulture);
                WaitingTipsLabel_GettingUserInfo.Visible = waitingTipsLabel_GettingUserInfoVisible;
                bool waitingTipsLabel_RefreshingQRCodeVisible = WaitingTipsLabel_RefreshingQRCode.Visible;
                resources.ApplyResources(this.WaitingTipsLabel_RefreshingQRCode, "WaitingTipsLabel_RefreshingQRCode", resourceCulture);
                WaitingTipsLabel_RefreshingQRCode.Visible = waitingTipsLabel_RefreshingQRCodeVisible;

                bool changeUserPanelVisible = ChangeUserPanel.Visible;
                resources.ApplyResources(this.ChangeUserPanel, "ChangeUserPanel", resourceCulture);
                ChangeUserPanel.Visible = changeUserPanelVisible;
                resources.ApplyResources(this.RememberedUserTipsLabel, "RememberedUserTipsLabel", resourceCulture);
                resources.ApplyResources(this.ChangeUserBtn, "ChangeUserBtn", resourceCulture);
                resources.ApplyResources(this.numpadControl, "numpadControl", resourceCulture);
                resources.ApplyResources(this.btnNumpad, "btnNumpad", resourceCulture);
                resources.ApplyResources(this.maskPanel, "maskPanel", resourceCulture);

                bool codeStatusLabel_ToReconnectVisible = CodeStatusLabel_ToReconnect.Visible;
                resources.ApplyResources(this.CodeStatusLabel_ToReconnect, "CodeStatusLabel_ToReconnect", resourceCulture);
                CodeStatusLabel_ToReconnect.Visible = codeStatusLabel_ToReconnectVisible;

                bool codeStatusLabel_CodeErrorVisible = CodeStatusLabel_CodeError.Visible;
                resources.ApplyResources(this.CodeStatusLabel_CodeError, "CodeStatusLabel_CodeError", resourceCulture);
                CodeStatusLabel_CodeError.Visible = codeStatusLabel_CodeErrorVisible;

                // The two-line "too many errors" message shares one flag, taken from the first
                // line, and the flag is written to both lines so they always show or hide
                // together.
                bool codeStatusLabel_CodeErrorForManyTimesVisible = CodeStatusLabel_CodeErrorForManyTimes_L1.Visible;
                resources.ApplyResources(this.CodeStatusLabel_CodeErrorForManyTimes_L2, "CodeStatusLabel_CodeErrorForManyTimes_L2", resourceCulture);
                resources.ApplyResources(this.CodeStatusLabel_CodeErrorForManyTimes_L1, "CodeStatusLabel_CodeErrorForManyTimes_L1", resourceCulture);
                CodeStatusLabel_CodeErrorForManyTimes_L1.Visible = codeStatusLabel_CodeErrorForManyTimesVisible;
                CodeStatusLabel_CodeErrorForManyTimes_L2.Visible = codeStatusLabel_CodeErrorForManyTimesVisible;

                bool codeStatusLabel_QRCodeRefreshedVisible = CodeStatusLabel_QRCodeRefreshed.Visible;
                resources.ApplyResources(this.CodeStatusLabel_QRCodeRefreshed, "CodeStatusLabel_QRCodeRefreshed", resourceCulture);
                CodeStatusLabel_QRCodeRefreshed.Visible = codeStatusLabel_QRCodeRefreshedVisible;

                bool codeStatusLabel_ToInputCodeVisible = CodeStatusLabel_ToInputCode.Visible;
                resources.ApplyResources(this.CodeStatusLabel_ToInputCode, "CodeStatusLabel_ToInputCode", resourceCulture);
                CodeStatusLabel_ToInputCode.Visible = codeStatusLabel_ToInputCodeVisible;

                bool codeStatusLabel_ToGetCodeVisible = CodeStatusLabel_ToGetCode.Visible;
                resources.ApplyResources(this.CodeStatusLabel_ToGetCode, "CodeStatusLabel_ToGetCode", resourceCulture);
                CodeStatusLabel_ToGetCode.Visible = codeStatusLabel_ToGetCodeVisible;

                resources.ApplyResources(this.SubtitleLabel, "SubtitleLabel", resourceCulture);

                bool codeMainPanelVisible = CodeMainPanel.Visible;
                bool codeMainPanelEnabled = CodeMainPanel.Enabled;
                resources.ApplyResources(this.CodeMainPanel, "CodeMainPanel", resourceCulture);
                CodeMainPanel.Visible = codeMainPanelVisible;
                CodeMainPanel.Enabled = codeMainPanelEnabled;

                resources.ApplyResources(this.CodePanel4, "CodePanel4", resourceCulture);
                resources.ApplyResources(this.CodeTextBox4, "CodeTextBox4", resourceCulture);
                resources.ApplyResources(this.CodePanel3, "CodePanel3", resourceCulture);
                resources.ApplyResources(this.CodeTextBox3, "CodeTextBox3", resourceCulture);
                resources.ApplyResources(this.CodePanel2, "CodePanel2", resourceCulture);
                resources.ApplyResources(this.CodeTextBox2, "CodeTextBox2", resourceCulture);
                resources.ApplyResources(this.CodePanel1, "CodePanel1", resourceCulture);
                resources.ApplyResources(this.CodeTextBox1, "CodeTextBox1", resourceCulture);
                resources.ApplyResources(this.CodeBorderPicBox_Red, "CodeBorderPicBox_Red", resourceCulture);
                CodeBorderPicBox_Red.Visible = false;
                resources.ApplyResources(this.CodeBorderPicBox_Blue, "CodeBorderPicBox_Blue", resourceCulture);
                CodeBorderPicBox_Blue.Visible = false;

                // A generated QR code lives only in the picture box, so the current image is kept
                // and written back unless none has been set yet. When there is no image, the
                // resource image stays.
                var img1 = QRCodePicBox.Image;
                resources.ApplyResources(this.QRCodePicBox, "QRCodePicBox", resourceCulture);
                if (img1 != null) { QRCodePicBox.Image = img1; }

                bool rememberMeCheckBoxVisible = RememberMeCheckBox.Visible;
                bool rememberMeCheckBoxEnable = RememberMeCheckBox.Enabled;
                bool rememberMeCheckBoxChecked = RememberMeCheckBox.Checked;
                resources.ApplyResources(this.RememberMeCheckBox, "RememberMeCheckBox", resourceCulture);
                RememberMeCheckBox.Visible = rememberMeCheckBoxVisible;
                RememberMeCheckBox.Enabled = rememberMeCheckBoxEnable;
                RememberMeCheckBox.Checked = rememberMeCheckBoxChecked;

                bool rememberedUserPanelVisible = RememberedUserPanel.Visible;
                resources.ApplyResources(this.RememberedUserPanel, "RememberedUserPanel", resourceCulture);
                RememberedUserPanel.Visible = rememberedUserPanelVisible;
                // The remembered user's name and avatar are filled in at run time, so both are
                // saved around ApplyResources; otherwise they would revert to the placeholder text
                // and image.
                String name = RememberedUserNameLabel.Text;
                resources.ApplyResources(this.RememberedUserNameLabel, "RememberedUserNameLabel", resourceCulture);
                RememberedUserNameLabel.Text = name;
                resources.ApplyResources(this.RememberedUserHelloLabel, "RememberedUserHelloLabel", resourceCulture);
                Image img = RememberedUserAvatarPicBox.Image;
                resources.ApplyResources(this.RememberedUserAvatarPicBox, "RememberedUserAvatarPicBox", resourceCulture);
                if (img != null) { RememberedUserAvatarPicBox.Image = img; }

                bool titlePicBoxVisible = TitlePic.Visible;
                resources.ApplyResources(this.TitlePic, "TitlePic", resourceCulture);
                TitlePic.Visible = titlePicBoxVisible;

                bool switchLoginTypePanelVisible = SwitchLoginTypePanel.Visible;
                resources.ApplyResources(this.SwitchLoginTypePanel, "SwitchLoginTypePanel", resourceCulture);
                SwitchLoginTypePanel.Visible = switchLoginTypePanelVisible;
                resources.ApplyResources(this.SwitchBtn_LoginType, "SwitchBtn_LoginType", resourceCulture);
                // The resource file gives one fixed background, so the switch button's image is
                // chosen again from the current mode: switch_pc while QR login is active,
                // switch_qrcode otherwise.
                if (IsQRCodeLogin)
                {
                    SwitchBtn_LoginType.BackgroundImage = RainData.Properties.Resources.switch_pc;
                }
                else
                {
                    SwitchBtn_LoginType.BackgroundImage = RainData.Properties.Resources.switch_qrcode;
                }

                resources.ApplyResources(this.BluetoothPicBox, "BluetoothPicBox", resourceCulture);
                resources.ApplyResources(this.lblBluetoothLogin, "lblBluetoothLogin", resourceCulture);
                bool bluetoothLoginPanelVisible = BluetoothLoginPanel.Visible;
                resources.ApplyResources(this.BluetoothLoginPanel, "BluetoothLoginPanel", resourceCulture);
                BluetoothLoginPanel.Visible = bluetoothLoginPanelVisible;

                bool rememberMeCheckingTipsPanelVisible = RememberMeCheckingTipsPanel.Visible;
                resources.ApplyResources(this.RememberMeCheckingTipsPanel, "RememberMeCheckingTipsPanel", resourceCulture);
                RememberMeCheckingTipsPanel.Visible = rememberMeCheckingTipsPanelVisible;
                resources.ApplyResources(this.RememberMeCheckingTipsLabel_Text3, "RememberMeCheckingTipsLabel_Text3", resourceCulture);
                resources.ApplyResources(this.RememberMeCheckingTipsLabel_Text2, "RememberMeCheckingTipsLabel_Text2", resourceCulture);
                resources.ApplyResources(this.RememberMeCheckingTipsLabel_Text1, "RememberMeCheckingTipsLabel_Text1", resourceCulture);
                resources.ApplyResources(this.RememberMeCheckingTipsLabel_Title, "RememberMeCheckingTipsLabel_Title", resourceCulture);
                resources.ApplyResources(this.RememberMeUncheckBtn, "RememberMeUncheckBtn", resourceCulture);
                resources.ApplyResources(this.RememberMeCheckBtn, "RememberMeCheckBtn", resourceCulture);

                bool rememberMeMouseEnterTipsPanelVisible = RememberMeMouseEnterTipsPanel.Visible;
                resources.ApplyResources(this.RememberMeMouseEnterTipsPanel, "RememberMeMouseEnterTipsPanel", resourceCulture);
                RememberMeMouseEnterTipsPanel.Visible = rememberMeMouseEnterTipsPanelVisible;
                resources.ApplyResources(this.RememberMeMouseEnterTipsLabel_Text2, "RememberMeMouseEnterTipsLabel_Text2", resourceCulture);
                resources.ApplyResources(this.RememberMeMouseEnterTipsLabel_Text1, "RememberMeMouseEnterTipsLabel_Text1", resourceCulture);
                resources.ApplyResources(this.RememberMeMouseEnterTipsLabel_Title, "RememberMeMouseEnterTipsLabel_Title", resourceCulture);

                bool pcLoginPanelVisible = PCLoginPanel.Visible;
                resources.ApplyResources(this.PCLoginPanel, "PCLoginPanel", resourceCulture);
                // Visible is written back only when ApplyResources actually changed it, which
                // avoids a needless visibility toggle on the PC login panel.
                // PCLoginTabsPanel.Enabled below uses the same guard.
                if (PCLoginPanel.Visible != pcLoginPanelVisible) { PCLoginPanel.Visible = pcLoginPanelVisible; };

                bool PCLoginTabsPanelEnabled = PCLoginTabsPanel.Enabled;
                resources.ApplyResources(this.PCLoginTabsPanel, "PCLoginTabsPanel", resourceCulture);
                if (PCLoginTabsPanel.Enabled != PCLoginTabsPanelEnabled) { PCLoginTabsPanel.Enabled = PCLoginTabsPanelEnabled; };
                
                resources.ApplyResources(this.PCLoginUsernameHelpPanel, "PCLoginUsernameHelpPanel", resourceCulture);
                PCLoginUsernameHelpPanel.Visible = false;
                resources.ApplyResources(this.PCLoginUsernameHelpLabel, "PCLoginUsernameHelpLabel", resourceCulture);

                resources.ApplyResources(this.LoginPwdPanel, "LoginPwdPanel", resourceCulture);
                bool pcLogin_GetVerifyCodeLabelVisible = PCLogin_GetVerifyCodeLabel.Visible;
                resources.ApplyResources(this.PCLogin_GetVerifyCodeLabel, "PCLogin_GetVerifyCodeLabel", resourceCulture);
                PCLogin_GetVerifyCodeLabel.Visible = pcLogin_GetVerifyCodeLabelVisible;
                resources.ApplyResources(this.PCLogin_PwdErrLabel, "PCLogin_PwdErrLabel", resourceCulture);
                PCLogin_PwdErrLabel.Visible = false;
                // The password and username boxes keep both their typed text and their ForeColor.
                // The colour is saved together with the text, so the mix of entered text and its
                // colour is reapplied unchanged.
                String text = LoginPasswordTextBox.Text;
                Color fColor = LoginPasswordTextBox.ForeColor;
                resources.ApplyResources(this.LoginPasswordTextBox, "LoginPasswordTextBox", resourceCulture);
                LoginPasswordTextBox.Text = text;
                LoginPasswordTextBox.ForeColor = fColor;

                resources.ApplyResources(this.LoginUsernamePanel, "LoginUsernamePanel", resourceCulture);
                resources.ApplyResources(this.PCLogin_UserErrLabel, "PCLogin_UserErrLabel", resourceCulture);
                PCLogin_UserErrLabel.Visible = false;
                resources.ApplyResources(this.PCLoginUsernameHelpBtn, "PCLoginUsernameHelpBtn", resourceCulture);
                text = LoginUsernameTextBox.Text;
                fColor = LoginUsernameTextBox.ForeColor;
                resources.ApplyResources(this.LoginUsernameTextBox, "LoginUsernameTextBox", resourceCulture);
                LoginUsernameTextBox.Text = text;
                LoginUsernameTextBox.ForeColor = fColor;

                resources.ApplyResources(this.LoginTypeSelectedTabMarkPicBox, "LoginTypeSelectedTabMarkPicBox", resourceCulture);
                resources.ApplyResources(this.labelTab_EmailPwd, "labelTab_EmailPwd", resourceCulture);
                resources.ApplyResources(this.labelTab_SMSCode, "labelTab_SMSCode", resourceCulture);
                resources.ApplyResources(this.labelTab_PhonePwd, "labelTab_PhonePwd", resourceCulture);
                bool PCLoginBtnEnabled = PCLoginBtn.Enabled;
                resources.ApplyResources(this.PCLoginBtn, "PCLoginBtn", resourceCulture);
                PCLoginBtn.Enabled = PCLoginBtnEnabled;

                bool userPanelVisible = this.UserPanel.Visible;
                resources.ApplyResources(this.UserPanel, "UserPanel", resourceCulture);
                this.UserPanel.Visible = userPanelVisible;

                resources.ApplyResources(this.AutoCloseLabel_CountDown, "AutoCloseLabel_CountDown", resourceCulture);
                resources.ApplyResources(this.AutoCloseLabel_FormatEnd, "AutoCloseLabel_FormatEnd", resourceCulture);
                resources.ApplyResources(this.AutoCloseLabel_FormatStart, "AutoCloseLabel_FormatStart", resourceCulture);
                resources.ApplyResources(this.LoginSuccessPicBox, "LoginSuccessPicBox", resourceCulture);
                // The success icon comes from the shared project resources instead of the form's
                // resource file, so it is set again after ApplyResources.
                LoginSuccessPicBox.Image = RainData.Properties.Resources.success;

                resources.ApplyResources(this.LoginSuccessTipLabel, "LoginSuccessTipLabel", resourceCulture);
                name = this.NameLabel.Text;
                resources.ApplyResources(this.NameLabel, "NameLabel", resourceCulture);
                NameLabel.Text = name;
                // The name label is centred horizontally in UserPanel after its localized size is
                // applied. For example, a panel 300 wide and a label 120 wide give Left = (300 −
                // 120) / 2 = 90.
                NameLabel.Left = (UserPanel.Width - NameLabel.Width) / 2;
                img = this.AvatarPicBox.Image;
                resources.ApplyResources(this.AvatarPicBox, "AvatarPicBox", resourceCulture);
                if (img != null) { AvatarPicBox.Image = img; }
                resources.ApplyResources(this.CloseBtn, "CloseBtn", resourceCulture);

                resources.ApplyResources(this.LoginPanel, "LoginPanel", resourceCulture);

                bool switchConfigIndexPanel = SwitchConfigIndexPanel.Visible;
                resources.ApplyResources(this.SwitchConfigIndexPanel, "SwitchConfigIndexPanel", resourceCulture);
                this.SwitchConfigIndexPanel.Visible = switchConfigIndexPanel;
                resources.ApplyResources(this.SwitchConfigIndexPicBox, "SwitchConfigIndexPicBox", resourceCulture);
                resources.ApplyResources(this.SwitchConfigIndexLabel, "SwitchConfigIndexLabel", resourceCulture);
                resources.ApplyResources(this.CurServerNameLabel, "CurServerNameLabel", resourceCulture);
                resources.ApplyResources(this.CurServerTitleLabel, "CurServerTitleLabel", resourceCulture);
                resources.ApplyResources(this.ConfigIndexListPanel, "ConfigIndexListPanel", resourceCulture);

                // "$this" applies the form-level resources, which include the window title. The
                // title is then replaced by the login form string only when the resend button is
                // hidden and countDownTimer is stopped; in either of those states the title from
                // the resource file stays.
                resources.ApplyResources(this, "$this", resourceCulture);
                try
                {
                    // The inner try keeps a failure in this title check from skipping the layout
                    // resumption that follows.
                    if (!ReSendButton.Visible &&
                        !countDownTimer.Enabled)
                    {
                        Text = RainData.Properties.Resources.String_LOGIN_FORM_TEXT;
                    }
                }
                catch { }

                // Layout is resumed without an immediate relayout (false), and then PerformLayout
                // is called on the containers whose children moved. The form itself resumes last,
                // once all of its children are settled.
                QRCodePanel.ResumeLayout(false);
                QRCodeItemsPanel.ResumeLayout(false);
                QRCodeItemsPanel.PerformLayout();
                panel_NoQRCodeContactCS.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.pictureBox_NoQRCodeCS)).EndInit();
                WaitingTipsPanel.ResumeLayout(false);
                WaitingTipsPanel.PerformLayout();
                ChangeUserPanel.ResumeLayout(false);
                ChangeUserPanel.PerformLayout();
                CodeMainPanel.ResumeLayout(false);
                CodePanel4.ResumeLayout(false);
                CodePanel4.PerformLayout();
                CodePanel3.ResumeLayout(false);
                CodePanel3.PerformLayout();
                CodePanel2.ResumeLayout(false);
                CodePanel2.PerformLayout();
                CodePanel1.ResumeLayout(false);
                CodePanel1.PerformLayout();
                ((System.ComponentModel.ISupportInitialize)(this.CodeBorderPicBox_Red)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.CodeBorderPicBox_Blue)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.QRCodePicBox)).EndInit();
                SwitchConfigIndexPanel.ResumeLayout(false);
                SwitchConfigIndexPanel.PerformLayout();
                ((System.ComponentModel.ISupportInitialize)(this.SwitchConfigIndexPicBox)).EndInit();
                RememberedUserPanel.ResumeLayout(false);
                RememberedUserPanel.PerformLayout();
                ((System.ComponentModel.ISupportInitialize)(this.RememberedUserAvatarPicBox)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.TitlePic)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.BluetoothPicBox)).EndInit();
                UserPanel.ResumeLayout(false);
                UserPanel.PerformLayout();
                ((System.ComponentModel.ISupportInitialize)(this.LoginSuccessPicBox)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.AvatarPicBox)).EndInit();
                PCLoginPanel.ResumeLayout(false);
                PCLoginTabsPanel.ResumeLayout(false);
                PCLoginTabsPanel.PerformLayout();
                PCLoginUsernameHelpPanel.ResumeLayout(false);
                LoginPwdPanel.ResumeLayout(false);
                LoginPwdPanel.PerformLayout();
                LoginUsernamePanel.ResumeLayout(false);
                LoginUsernamePanel.PerformLayout();
                ((System.ComponentModel.ISupportInitialize)(this.LoginTypeSelectedTabMarkPicBox)).EndInit();
                BluetoothLoginPanel.ResumeLayout(false);
                BluetoothLoginPanel.PerformLayout();
                LoginPanel.ResumeLayout(false);
                LoginPanel.PerformLayout();
                SwitchLoginTypePanel.ResumeLayout(false);
                RememberMeCheckingTipsPanel.ResumeLayout(false);
                RememberMeCheckingTipsPanel.PerformLayout();
                RememberMeMouseEnterTipsPanel.ResumeLayout(false);
                RememberMeMouseEnterTipsPanel.PerformLayout();

                // ResumeLayout(false) on the form defers its own relayout. The calls below then
                // rebuild parts that ApplyResources would have reset.
                this.ResumeLayout(false);

                // These steps run after layout is resumed, so they work against the final
                // localized sizes. The tab is re-selected only in a non-QR mode, and the
                // server-switch UI and list are rebuilt in every case.
                InitNnumpad();
                if (!IsQRCodeLogin && CurLoginMode != LoginMode.QRCode)
                {
                    SwitchLoginTab(CurLoginMode);
                }
                ResetSwitchConfigIndexUI();
                InitSwitchConfigIndexList();
            }
            catch { }
        }


        /// <summary>
        /// Displays a new QR code for loginID that expires after expireSeconds. It hides the resend
        /// button and error hints in every mode, but renders the code and schedules its refresh
        /// only while QR login is active.
        /// </summary>
        public void ShowQRCode(string codeStr, string loginID, int expireSeconds)
        {
            // The countdown is stopped first, because a fresh code replaces whatever countdown was
            // running.
            countDownTimer.Stop();

            ReSendButton.Visible = false;

            // Arriving here means reconnecting worked, so the reconnect prompt is swapped for the
            // "get code" prompt.
            if (CodeStatusLabel_ToReconnect.Visible)
            {
                ChangeLabel(CodeStatusLabel_ToGetCode);
            }

            ConnErrorLabel.Visible = false;
            label_NoQRCodeHelp1.Visible = false;
            label_NoQRCodeHelp2.Visible = false;
            panel_NoQRCodeContactCS.Visible = false;

            // In non-QR modes the hint cleanup above still applies, but the image, labels, refresh
            // timer and LoginID are all left as they are.
            if (!IsQRCodeLogin) { return; }


            // The code string is rendered to an image and zoomed to fit the box.
            // ResetCodeInput(false, false) then clears any partly typed code left from the
            // previous QR code.
            QRCodePicBox.Image = RainData.QRCodeUtils.JPCreateQRCode(codeStr);
            QRCodePicBox.SizeMode = PictureBoxSizeMode.Zoom;
            ResetCodeInput(false, false);

            // The first code shown gets the "get code" prompt. Later codes get the "refreshed"
            // prompt only if the previous cycle still had send attempts left; the counter is
            // checked before it is reset to 5.
            if (_firstShow_QRCode)
            {
                _firstShow_QRCode = false;
                ChangeLabel(this.CodeStatusLabel_ToGetCode);
            }
            else if (_remainingTimes_SendCode > 0)
            {
                ChangeLabel(this.CodeStatusLabel_QRCodeRefreshed);
            }
            // Each new code starts with 5 send attempts.
            _remainingTimes_SendCode = 5;

            WaitingTipsPanel.Visible = false;

            RememberMeCheckBox.Enabled = true;
            Text = RainData.Properties.Resources.String_LOGIN_FORM_TEXT;
            // The refresh is scheduled 5 seconds before expiry, in units of
            // INITQRCODESTEPINTERVAL, and then repeats at that period. For example, expireSeconds
            // = 60 gives (60 − 5) × INITQRCODESTEPINTERVAL for both the due time and the period.
            int int_val = (expireSeconds - 5) * INITQRCODESTEPINTERVAL;
            QRCodeRefresh.Change(int_val, int_val);

            // LoginID is stored so that LoginSuccess can reject results meant for an older code.
            this.LoginID = loginID;

            // Closes any login prompt that is still open now that a usable code is on screen.
            if (LoginPrompt != null) { LoginPrompt.Close(); }
        }

        #region 记住用户

        /// <summary>
        /// Saves the remembered user's JSON under the app setting REMEMBEREDUSER; passing "" clears
        /// it. After a successful write, any copy left under the user-settings key is blanked and
        /// the user config is reapplied, because GetRememberedUser reads that key first and would
        /// otherwise return stale data.
        /// </summary>
        public static void RecordRememberedUser(string jsonUser)
        {
            try
            {
                Utils.UpdateAppSettings("REMEMBEREDUSER", jsonUser);
                if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__REMEMBEREDUSER")))
                {
                    Utils.UpdateUserSettings("APPSETTING__REMEMBEREDUSER", "");
                    Globals.ThisAddIn.SetUserConfig();
                }
            }
            catch
            {
                // If writing the app setting throws, the JSON goes to the user-settings key
                // instead, so the value can still be read back.
                Utils.UpdateUserSettings("APPSETTING__REMEMBEREDUSER", jsonUser);
                Globals.ThisAddIn.SetUserConfig();
            }
        }

        /// <summary>
        /// Returns the remembered user's JSON. The user-settings key wins when it holds a non-empty
        /// value; otherwise the app setting is used. If the lookup throws, whatever was read before
        /// the exception is returned, which is null when the first read fails.
        /// </summary>
        public static string GetRememberedUser()
        {
            string jsonUser = null;
            try
            {
                jsonUser = Utils.GetUserSettingsValueOnly("APPSETTING__REMEMBEREDUSER");
                if (string.IsNullOrEmpty(jsonUser))
                {
                    jsonUser = Utils.GetAppSettingsValue("REMEMBEREDUSER");
                }
            }
            catch { }
            return jsonUser;
        }

        /// <summary>
        /// Shows the login-success panel with the user's avatar and name, starts the auto-close
        /// timer, and stores the avatar in the remembered user record when there is one. This
        /// method is safe to call from any thread, because it marshals itself onto the UI thread.
        /// </summary>
        public void SetAvatarImage(Image image)
        {
            try
            {
                // The thread check sits inside the try, so an exception thrown during the
                // marshalled call is also logged by the catch below.
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(() =>
                    {
                        this.SetAvatarImage(image);
                    }));
                    return;
                }

                // The avatar is scaled to a 160 × 160 icon. The name is shortened by
                // GetString_CharacterEllipsis with a limit of 10 and then re-centred in UserPanel.
                AvatarPicBox.Image = Rain.Data.ImageUtils.GenerateIconImage(image, 160, 160, false);
                NameLabel.Text = RainUtils.StringUtils.GetString_CharacterEllipsis(Globals.ThisAddIn.ActiveUser.Name, 10);
                NameLabel.Left = (UserPanel.Width - NameLabel.Width) / 2;

                // The auto-close countdown starts at 2, and the label shows that number straight
                // away, before the first tick.
                _autoCloseRemainingSeconds = 2;
                AutoCloseLabel_CountDown.Text = _autoCloseRemainingSeconds.ToString();
                LoginPanel.Visible = false;
                SwitchConfigIndexPanel.Visible = false;
                ConfigIndexListPanel.Visible = false;
                UserPanel.Visible = true;

                // The success panel is made visible before loginSuccessTimer starts, so the
                // countdown the timer drives is already on screen.
                loginSuccessTimer.Start();

                // The remembered record keeps the original image rather than the resized icon. It
                // is re-saved so the stored JSON includes the avatar, and a failure to save does
                // not block the success panel.
                if (_curUser != null)
                {
                    _curUser.Avater.Image = image;

                    //记住用户 头像
                    try
                    {
                        RecordRememberedUser(JsonConvert.SerializeObject(_curUser));
                    }
                    catch { }
                }

            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("SetAvatarImage Error: " + ex.ToString()
                    , Definations.LogLevel.Error, null);
            }

        }


        /// <summary>
        /// Completes a login using the user JSON from the server. When updateProductVersion is
        /// true, version details are also fetched for the active user. The remembered user record
        /// is then updated or cleared.
        /// </summary>
        public void LoginSuccess(string json, string loginID, bool updateProductVersion)
        {
            // The result is accepted for Bluetooth login or any non-QR mode, and for QR login only
            // when loginID matches the code currently shown. A result for an earlier QR code is
            // ignored.
            if (BluetoothLogin ||
                !IsQRCodeLogin ||
                 (IsQRCodeLogin && loginID == this.LoginID))
            {
                // QR logins force the mode to QRCode, which the remember-me check below relies on.
                if (IsQRCodeLogin) { CurLoginMode = LoginMode.QRCode; }

                countDownTimer.Stop();
                // Passing -1 for both values halts the repeating refresh scheduled by ShowQRCode,
                // so no new code replaces the screen while the login finishes.
                QRCodeRefresh.Change(-1, -1);

                ReSendButton.Visible = false;
                ConnErrorLabel.Visible = false;
                label_NoQRCodeHelp1.Visible = false;
                label_NoQRCodeHelp2.Visible = false;
                panel_NoQRCodeContactCS.Visible = false;
                // Remember Me is locked while user info is being fetched, so its checked state
                // cannot change before it is read below.
                RememberMeCheckBox.Enabled = false;

                WaitingTipsLabel_GettingUserInfo.Visible = true;
                WaitingTipsLabel_VerifyingCode.Visible = false;
                WaitingTipsLabel_RefreshingQRCode.Visible = false;
                WaitingTipsPanel.Visible = true;

                try
                {
                    var curUser = Globals.ThisAddIn.ActiveUser;
                    // The active user is updated in place from the JSON. An exception here or in
                    // the steps below jumps to the error dialog.
                    curUser.update(json);

                    if (updateProductVersion)
                    {
                        // The background thread only hands the version request to the add-in's
                        // Dispatcher and waits; the request itself runs on the dispatcher's
                        // thread. Every failure inside is swallowed, and ProductVersion_UpToDate
                        // stays unset unless a Stable version came back.
                        new System.Threading.Thread(
                        new System.Threading.ThreadStart(() =>
                        {
                            try
                            {
                                // A call to GetVersionCallRet with true and 1 is made before any
                                // use of cached version data. Stable and Beta are copied only when
                                // the response parses and Stable is non-null.
                                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                {
                                    try
                                    {
                                        //先强制获取一次版本信息
                                        CallRet apiRet = LoginUtils.GetVersionCallRet(true, 1);

                                        if (apiRet.OK)
                                        {
                                            try
                                            {
                                                VersionRet result = new VersionRet();
                                                JsonConvert.PopulateObject(apiRet.Response, result);

                                                if (result.Stable != null)
                                                {
                                                    Globals.ThisAddIn.ActiveUser.Stable = result.Stable;
                                                    Globals.ThisAddIn.ActiveUser.Beta = result.Beta;
                                                    Globals.ThisAddIn.ActiveUser.ProductVersion_UpToDate = true;
                                                }
                                            }
                                            catch { }
                                        }
                                    }
                                    catch { }
                                }));

                            }
                            catch { }
                        }))
                        { IsBackground = true }.Start();
                    }
                    else
                    {
                        // When no version request is made, the active user is marked up to date at
                        // once.
                        Globals.ThisAddIn.ActiveUser.ProductVersion_UpToDate = true;
                    }

                    // Announces the updated user as an "updateuser" message, with its JSON and
                    // avatar path, and refreshes the ribbon's login button. LoginSucceeded is set
                    // only after all of these succeed.
                    Globals.ThisAddIn.StartGetKwaiVersionInfo();
                    var updateUserMsg = new { type = "updateuser", from = "addin", data = JsonConvert.SerializeObject(Globals.ThisAddIn.ActiveUser), avatar = RainRibbon.GetAvaterPath() };
                    Globals.ThisAddIn.RainMessager.WSSendQ(updateUserMsg, false);
                    Globals.Ribbons.RainRibbon.updateLoginBtn(Globals.ThisAddIn.ActiveUser);

                    LoginSucceeded = true;
                }
                catch (Exception ex)
                {
                    // The failure is reported and an error box is shown on the UI thread. The
                    // early return skips the remember-me handling, so a failed login neither
                    // records nor clears the remembered user.
                    Globals.ThisAddIn.ReportException(ex, "Update user (and login button) Failed.", Definations.LogLevel.Error);
                    System.Windows.Forms.MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_LOGIN,
                        RainData.Properties.Resources.String_GENERAL_ERROR,
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }

                //记住我
                try
                {
                    // A user is recorded only when Remember Me is checked and the mode is QRCode.
                    // Any other combination clears the stored record and drops _curUser.
                    if (RememberMeCheckBox.Checked &&
                        CurLoginMode == LoginMode.QRCode)
                    {
                        // An existing record is reused and overwritten field by field, so
                        // SetAvatarImage sees the same object.
                        if (_curUser == null)
                        {
                            _curUser = new RememberedUser();
                        }
                        _curUser.Name = Globals.ThisAddIn.ActiveUser.Name;
                        _curUser.UserID = Globals.ThisAddIn.ActiveUser.UserId;
                        _curUser.Avater.Image = Globals.ThisAddIn.ActiveUser.avatarImage;
                        // The current config index is saved with the user.
                        _curUser.ConfigIndex = RC.Config.CONFIG_INDEX;
                        _curUser.LoginMode = CurLoginMode;
                        if(CurLoginMode != LoginMode.QRCode)
                        {
                            if(_loginInputParamsDic.ContainsKey(CurLoginMode) && _loginInputParamsDic[CurLoginMode] != null)
                            {
                                _curUser.Username = _loginInputParamsDic[CurLoginMode].name;
                            }
                        }
                        

                        //记住用户
                        try
                        {
                            RecordRememberedUser(JsonConvert.SerializeObject(_curUser));
                        }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            RecordRememberedUser("");
                        }
                        catch { }
                        // _curUser is cleared even if clearing the stored record failed, so
                        // RememberedUserID returns null afterwards.
                        _curUser = null;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// The user ID of the remembered user, or null when no user is remembered.
        /// </summary>
        internal string RememberedUserID
        {
            get
            {
                if (_curUser != null)
                {
                    return _curUser.UserID;
                }
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Marks the form as shown, applies localized resources, subscribes to culture changes and
        /// sets the starting panels. Connect(0) sits outside the try, so the connection starts even
        /// when one of those steps throws.
        /// </summary>
        private void QRLoginForm_Load(object sender, EventArgs e)
        {
            try
            {
                IsShow = true;
                ApplyResources();
                ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;
                LoadInit();
            }
            catch { }
            Connect(0);
        }

        /// <summary>
        /// Picks the title logo from RC.Config.CONFIG_INDEX. Each pair of indexes (13/14, 6/12,
        /// 5/11, 4/10) shares one image, 17 has its own, and every other index uses
        /// CResources.LoginTitleLogo.
        /// </summary>
        private void ResetTitlePic()
        {
            Image img = null;

            switch (RC.Config.CONFIG_INDEX)
            {
                case 13:
                case 14:
                    {
                        img = RainData.Properties.Resources.pelbetia_white;
                        break;
                    }
                case 6:
                case 12:
                    {
                        img = RainData.Properties.Resources.huanghe_title_r;
                        break;
                    }
                case 5:
                case 11:
                    {
                        img = RainData.Properties.Resources.changjiang_title_r;
                        break;
                    }
                case 4:
                case 10:
                    {
                        img = RainData.Properties.Resources.hetang_title_r;
                        break;
                    }
                case 17:
                    {
                        img = RainData.Properties.Resources.yudou_title_r;
                        break;
                    }
                // For example, an index of 0 or 20 reaches this default branch.
                default:
                    {
                        img = RainData.CResources.LoginTitleLogo;
                        break;
                    }
            }

            TitlePic.Image = img;
            TitlePic.SizeMode = PictureBoxSizeMode.Zoom;
        }



        /// <summary>
        /// Puts the form into its starting state: the login panel with the QR code showing, and the
        /// PC login and success panels hidden.
        /// </summary>
        private void LoadInit()
        {
            //登录部分
            UserPanel.Visible = false;
            LoginPanel.Visible = true;
            QRCodePanel.Visible = true;
            PCLoginPanel.Visible = false;

            // The server-switch panel is hidden when SwitchRain is off. The server list always
            // starts closed.
            if (!Conf.FuncStatus.SwitchRain)
            {
                SwitchConfigIndexPanel.Visible = false;
            }
            ConfigIndexListPanel.Visible = false;

            SwitchConfigIndexPicBox.Image = RainData.Properties.Resources.dropdown_blue;
            SwitchConfigIndexPicBox.SizeMode = PictureBoxSizeMode.Zoom;

            // The title logo and the remembered-user UI are set last, after the panels they sit in
            // have been laid out.
            ResetTitlePic();

            InitRememberedUserUI();

        }



    }
}
