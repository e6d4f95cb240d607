/*
 * A login dialog that offers a QR code panel, a PC login panel and a Bluetooth panel, plus a
 * four-box verification-code entry and a success view that counts down to closing. The constructor
 * shows the QR code path by default, builds the index-aligned lists of code boxes, code characters
 * and warning labels, and creates every timer stopped or disarmed. The login-success, countdown
 * and Bluetooth timer handlers stop their timer first, so each firing is one-shot unless the
 * handler restarts it. The thread-pool timers start with infinite due times, and the QR refresh
 * callback disarms its timer before calling Connect(0). ChangeLabel keeps at most one of the six
 * warning labels visible.
 */
using RainForms;
using RainData;
using RainUtils;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace Rain.Login
{
    public partial class QRLoginForm : ShadowForm
    {
        #region ========== Definitions ==========
        /// <summary>
        /// True only when both LoginPanel and QRCodePanel are visible; the constructor makes both
        /// visible and hides PCLoginPanel, so the form starts in QR code mode.
        /// </summary>
        public bool IsQRCodeLogin { get { return LoginPanel.Visible && QRCodePanel.Visible; } }
        /// <summary>
        /// Starting values copied into _remainingTimes_SendCode and _shakeTimes below; the
        /// auto-close constant seeds the success countdown.
        /// </summary>
        private const int SENDCODE_MAXTIMES = 5;
        private const int ERRORSHAKE_MAXTIMES = 5;
        private const int AUTOCLOSE_COUNTDOWNSECONDS = 2;
        /// <summary>
        /// Used in milliseconds as the interval of both the login-success and Bluetooth timers, so
        /// one tick is one second.
        /// </summary>
        private const int INITQRCODESTEPINTERVAL = 1000;
        private bool _firstShow_QRCode = true;
        #endregion

        #region ========== Fields ==========
        /// <summary>
        /// Decremented once per login-success tick; with the start value of 2 the dialog closes on
        /// the second tick, about two seconds after that timer is started.
        /// </summary>
        private int _autoCloseRemainingSeconds = AUTOCLOSE_COUNTDOWNSECONDS;
        private int _BluetoothLoginSecondes = 5;
        private int _remainingTimes_SendCode = SENDCODE_MAXTIMES;
        private int _shakeTimes = ERRORSHAKE_MAXTIMES;

        private System.Threading.Timer QRCodeRefresh;
        public bool IsShow;
        private System.Windows.Forms.Timer loginSuccessTimer;
        private System.Windows.Forms.Timer countDownTimer;
        private System.Windows.Forms.Timer shakeRedBorderTimer;
        private System.Windows.Forms.Timer _BluetoothLoginTimer;
        private System.Threading.Timer _connectDelayTimer;
        private List<Label> _labels4Warning;
        private List<TextBox> _codeTextBoxes;

        /// <summary>
        /// Built in the constructor as four nulls, index-aligned with _codeTextBoxes.
        /// </summary>
        private List<char?> _codeChars;
        private RememberedUser _curUser;

        public string LoginID = null;
        public bool LoginSucceeded = false;

        private Dictionary<LoginMode, LoginParams> _loginInputParamsDic = new Dictionary<LoginMode, LoginParams>();

        private LoginMode CurLoginMode;

        /// <summary>
        /// 远程获取验证码的倒计时
        /// </summary>
        private System.Threading.Timer RegainCodeCountDown;

        private DateTime _lastGettingCodeTime;
        // 蓝牙登录
        public bool BluetoothLogin;

        private LoginPrompt LoginPrompt;

        public event Rain.Definations.Delegate.LogDelegate RainLog;

        private TextBox _TextBox;
        private bool _gettingCustomerServiceWeChat;
        private System.Threading.Timer _initQRCodeTipsTimer;
        private int _initQRCodeCounting;

        private const double FormHeight = 588;

        // loginMode修改时分割位置
        int _loginTabWidthUnit = 9;
        int _loginTabLeft = 31;
        int _loginTabSelectedMarkWidth = 32;

        private const double NumPad_BtnTop_Fold = 281;
        private const double NumPad_CtrlTop = 233;
        private const double NumPad_BtnTop_Expand = 152;

        private bool _pcLoginAborted = true;
        private Color _highLightForeColor = Color.FromArgb(80, 150, 245);
        private Color _highLightBackColor = Color.FromArgb(68, 68, 68);
        #endregion

        #region ========== Controls ==========
        private System.ComponentModel.IContainer components;
        private Panel QRCodePanel;
        private Label SubtitleLabel;
        private Label CodeStatusLabel_ToGetCode;
        private PictureBox TitlePic;
        private PictureBox QRCodePicBox;
        private Panel UserPanel;
        private Label AutoCloseLabel_FormatStart;
        private Label LoginSuccessTipLabel;
        private Label NameLabel;
        private PictureBox AvatarPicBox;
        private PictureBox LoginSuccessPicBox;
        private Button ReSendButton;
        private Panel CodeMainPanel;
        private Panel CodePanel4;
        private Panel CodePanel3;
        private Panel CodePanel2;
        private Panel CodePanel1;
        private TextBox CodeTextBox4;
        private TextBox CodeTextBox3;
        private TextBox CodeTextBox2;
        private TextBox CodeTextBox1;
        private CheckBox RememberMeCheckBox;
        private Label CodeStatusLabel_QRCodeRefreshed;
        private Label CodeStatusLabel_CodeError;
        private Label CodeStatusLabel_ToReconnect;
        private Button ChangeUserBtn;
        private Rain.Controls.Panel_BackgroundOpacity RememberMeCheckingTipsPanel;
        private Rain.Controls.Panel_BackgroundOpacity RememberMeMouseEnterTipsPanel;
        private Rain.Controls.Button_BackgroundOpacity RememberMeUncheckBtn;
        private Button RememberMeCheckBtn;
        private Rain.Controls.Label_BackgroundOpacity RememberMeCheckingTipsLabel_Title;
        private Rain.Controls.Label_BackgroundOpacity RememberMeCheckingTipsLabel_Text1;
        private Rain.Controls.Label_BackgroundOpacity RememberMeCheckingTipsLabel_Text3;
        private Rain.Controls.Label_BackgroundOpacity RememberMeCheckingTipsLabel_Text2;
        private Rain.Controls.Label_BackgroundOpacity RememberMeMouseEnterTipsLabel_Text2;
        private Rain.Controls.Label_BackgroundOpacity RememberMeMouseEnterTipsLabel_Text1;
        private Rain.Controls.Label_BackgroundOpacity RememberMeMouseEnterTipsLabel_Title;
        private PictureBox CodeBorderPicBox_Red;
        private PictureBox CodeBorderPicBox_Blue;
        private Panel RememberedUserPanel;
        private Label RememberedUserNameLabel;
        private Label RememberedUserHelloLabel;
        private PictureBox RememberedUserAvatarPicBox;
        private Panel WaitingTipsPanel;
        private Label WaitingTipsLabel_VerifyingCode;
        private Label WaitingTipsLabel_GettingUserInfo;
        private Label WaitingTipsLabel_RefreshingQRCode;
        private Label CodeStatusLabel_CodeErrorForManyTimes_L2;
        private Label CodeStatusLabel_CodeErrorForManyTimes_L1;
        private Panel ChangeUserPanel;
        private Label RememberedUserTipsLabel;
        private Label CodeStatusLabel_ToInputCode;
        private Label AutoCloseLabel_FormatEnd;
        private Label AutoCloseLabel_CountDown;
        private Label lblBluetoothLogin;
        private PictureBox BluetoothPicBox;
        private Button btnNumpad;
        private NumpadControl numpadControl;
        private Panel maskPanel;
        private Button CloseBtn;
        private Button SwitchBtn_LoginType;
        private Panel PCLoginPanel;
        private Panel PCLoginTabsPanel;
        private Button PCLoginBtn;
        private Panel BluetoothLoginPanel;
        private PictureBox LoginTypeSelectedTabMarkPicBox;
        private Label labelTab_EmailPwd;
        private Label labelTab_SMSCode;
        private Label labelTab_PhonePwd;
        private Panel LoginPwdPanel;
        private TextBox LoginPasswordTextBox;
        private Panel LoginUsernamePanel;
        private TextBox LoginUsernameTextBox;
        private Button PCLoginUsernameHelpBtn;
        private Panel PCLoginUsernameHelpPanel;
        private Label PCLoginUsernameHelpLabel;
        private Label PCLogin_GetVerifyCodeLabel;
        private Label PCLogin_PwdErrLabel;
        private Label PCLogin_UserErrLabel;
        private Label ConnErrorLabel;
        private Label label_NoQRCodeHelp1;
        private Label label_NoQRCodeHelp2;
        private Panel panel_NoQRCodeContactCS;
        private Button btn_CloseNoQRCodeCS;
        private Label label_NoQRCodeCSTips;
        private PictureBox pictureBox_NoQRCodeCS;
        private Panel SwitchConfigIndexPanel;
        private PictureBox SwitchConfigIndexPicBox;
        private Label SwitchConfigIndexLabel;
        private Panel LoginPanel;
        private Panel QRCodeItemsPanel;
        private Panel SwitchLoginTypePanel;
        private Label CurServerTitleLabel;
        private Label CurServerNameLabel;
        private Panel ConfigIndexListPanel;
        #endregion

        public QRLoginForm(bool bluetoothLogin = false)
        {
            InitializeComponent();
            base.SkinMobile = true;

            #region ========== 隐藏远程授权直接登陆 ==========
            UserPanel.Visible = false;
            LoginPanel.Visible = true;

            #endregion

            #region ========== PC登录 ==========
            PCLoginPanel.Visible = false;
            QRCodePanel.Visible = true;
            SwitchBtn_LoginType.BackgroundImage = RainData.Properties.Resources.switch_pc;
            #endregion

            BluetoothLoginPanel.Visible = true;

            CloseBtn.BackgroundImage = RainData.Properties.Resources.close_dialog_forblack;
            BluetoothLogin = bluetoothLogin;


            // The four code boxes and the four character slots share indexes, so slot 0 belongs to
            // CodeTextBox1 and slot 3 to CodeTextBox4.
            _codeTextBoxes = new List<TextBox> { CodeTextBox1, CodeTextBox2, CodeTextBox3, CodeTextBox4 };
            _codeChars = new List<char?> { null, null, null, null };

            // The set ChangeLabel switches among; CodeStatusLabel_CodeErrorForManyTimes_L2 is left
            // out because ChangeLabel copies its visibility from L1.
            _labels4Warning = new List<Label> { CodeStatusLabel_ToReconnect, CodeStatusLabel_CodeError, CodeStatusLabel_CodeErrorForManyTimes_L1, CodeStatusLabel_QRCodeRefreshed, CodeStatusLabel_ToInputCode, CodeStatusLabel_ToGetCode };


            // Due time and period of Timeout.Infinite create the timer disarmed, so nothing fires
            // until a later Change call arms it. Its callback runs on a thread-pool thread, not
            // the UI thread.
            QRCodeRefresh = new System.Threading.Timer(new TimerCallback(QRCodeRefresh_Tick), null, Timeout.Infinite, Timeout.Infinite);

            // Ticks every 1000 ms on the UI thread and drives the auto-close countdown shown in
            // AutoCloseLabel_CountDown.
            loginSuccessTimer = new System.Windows.Forms.Timer();
            loginSuccessTimer.Interval = INITQRCODESTEPINTERVAL;
            loginSuccessTimer.Tick += LoginSuccessTimer_Tick;

            // Fires once after 10 seconds, because its handler stops it, and then offers the
            // resend and reconnect controls.
            countDownTimer = new System.Windows.Forms.Timer();
            countDownTimer.Interval = 10000;
            countDownTimer.Tick += CountDownTimer_Tick;

            shakeRedBorderTimer = new System.Windows.Forms.Timer();
            shakeRedBorderTimer.Interval = 100;
            shakeRedBorderTimer.Tick += ShakeRedBorderTimer_Tick;

            _BluetoothLoginTimer = new System.Windows.Forms.Timer();
            _BluetoothLoginTimer.Interval = INITQRCODESTEPINTERVAL;
            _BluetoothLoginTimer.Tick += _BluetoothLoginTimer_Tick;

            // The remaining two thread-pool timers are also created disarmed, like QRCodeRefresh.
            RegainCodeCountDown = new System.Threading.Timer(new TimerCallback(RegainCodeCountDown_Tick), null, Timeout.Infinite, Timeout.Infinite);

            this._connectDelayTimer = new System.Threading.Timer(this.ConnectDelay_Tick, null, Timeout.Infinite, Timeout.Infinite);

            // Without PC login support the switch panel is hidden, so the user cannot switch away
            // from the QR code panel shown above.
            if (!Rain.Conf.FuncStatus.IsPCLoginSupported)
            {
                SwitchLoginTypePanel.Visible = false;
            }

            ConfigIndexListPanel.MouseLeave += SwitchToPnl_MouseLeave;

            // Every code box shares one GotFocus handler, so focus handling for all four boxes
            // lives in TxtBox_GotFocus.
            foreach (TextBox item in _codeTextBoxes)
            {
                item.GotFocus += TxtBox_GotFocus;
            }

            Shown += QRLoginForm_Shown;
        }

        /// <summary>
        /// Invalidate(true) marks the form and all child controls dirty and Refresh then repaints
        /// them at once, so the first display is fully drawn as soon as the form is shown.
        /// </summary>
        private void QRLoginForm_Shown(object sender, EventArgs e)
        {
            Invalidate(true);
            Refresh();
        }

        /// <summary>
        /// Stops the Bluetooth timer at its first tick, one second after it is started, so it fires
        /// only once per start; an exception from Stop is swallowed.
        /// </summary>
        private void _BluetoothLoginTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                _BluetoothLoginTimer.Stop();
            }
            catch { }
        }

        /// <summary>
        /// One-shot after ten seconds: stops the timer, shows ReSendButton, switches the warning
        /// area to the reconnect label and enables reconnecting. Any exception in these UI updates
        /// is swallowed so the tick handler never throws.
        /// </summary>
        private void CountDownTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                countDownTimer.Stop();
                ReSendButton.Visible = true;
                ChangeLabel(CodeStatusLabel_ToReconnect);
                SetReconnectBtnEnabled(true);
            }
            catch { }
        }

        /// <summary>
        /// 修改label显示
        /// 注意：CodeStatusLabel_CodeErrorForManyTimes_L2只有一行，需要与CodeStatusLabel_CodeErrorForManyTimes_L1的状态一致
        /// </summary>
        /// <param name="label"></param>
        private void ChangeLabel(Label label)
        {
            // Shows the given label and hides the other five of _labels4Warning; passing a label
            // outside that list, or null, hides all six. Visible is written only when it differs
            // from the wanted value.
            bool visible;
            foreach (Label item in _labels4Warning)
            {
                visible = item == label;
                if (item.Visible != visible)
                {
                    item.Visible = visible;
                }
            }

            // L2 is not in _labels4Warning, so it is mirrored from L1 here to keep the two lines
            // of the many-errors message showing together.
            CodeStatusLabel_CodeErrorForManyTimes_L2.Visible = CodeStatusLabel_CodeErrorForManyTimes_L1.Visible;
        }

        /// <summary>
        /// Stop-then-restart makes each tick one step: with a start of 2, the first tick shows 1
        /// and restarts, and the second shows 0 and closes the form. In Bluetooth login mode the
        /// form stays open at 0, and the timer is not restarted.
        /// </summary>
        private void LoginSuccessTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                loginSuccessTimer.Stop();
                _autoCloseRemainingSeconds--;

                AutoCloseLabel_CountDown.Text = _autoCloseRemainingSeconds.ToString();
                if (_autoCloseRemainingSeconds > 0)
                {
                    loginSuccessTimer.Start();
                }
                else if (!BluetoothLogin)
                {
                    Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Change(-1, -1) disarms the timer before Connect(0), so one
        /// arming yields one Connect call.
        /// </summary>
        private void QRCodeRefresh_Tick(object state)
        {
            this.QRCodeRefresh.Change(-1, -1);
            Connect(0);
        }

        /// <summary>
        /// Reapplies localized resources whenever ResourcesManager raises CultureChanged.
        /// </summary>
        void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }

        /// <summary>
        /// Detaches the culture handler on close, so later culture changes no longer call
        /// ApplyResources on this closed form.
        /// </summary>
        private void QRLoginForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }
    }
}
