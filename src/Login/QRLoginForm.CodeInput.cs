/*
 * Drives the login form's interactive pieces: the remembered-user panel, the code-entry boxes with
 * their optional on-screen numpad, the loading and connection-error states, the wrong-code
 * feedback and the switch between QR-code and typed login. A login attempt runs Connect, which
 * shows the loading state and then starts the shared messenger connection, either at once or
 * through _connectDelayTimer. SendCode unlocks the code boxes, and textBox_Code_TextChanged sends
 * a "verifycode" message once every box holds a digit. VerifyCode reports a rejected code, and
 * ShakeRedBorderTimer_Tick then either reopens input or reconnects once no attempts remain. The
 * digit slots in _codeChars, _curUser and several timers are shared by these handlers.
 */
using RainData;
using RainForms;
using RainUtils;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Config = Rain.Conf.Config;
using TextBox = System.Windows.Forms.TextBox;
using Timer = System.Windows.Forms.Timer;

namespace Rain.Login
{
    public partial class QRLoginForm : ShadowForm
    {
        #region UI
        /// <summary>
        /// 初始化当前记录用户的UI显示
        /// </summary>
        private void InitRememberedUserUI()
        {
            // The stored record is JSON text. When it is null or empty, _curUser keeps its current
            // value and only the reset step below runs.
            var data = GetRememberedUser();
            if (!string.IsNullOrEmpty(data))
            {
                try
                {
                    this._curUser = new RememberedUser();
                    // PopulateObject fills the fresh RememberedUser in place. The "s" date format
                    // is .NET's sortable pattern (yyyy-MM-ddTHH:mm:ss), so stored dates must be
                    // written in that form to parse.
                    Newtonsoft.Json.JsonConvert.PopulateObject(data, this._curUser, new Newtonsoft.Json.JsonSerializerSettings() { DateFormatString = "s" });
                }
                catch
                {
                    // Malformed JSON drops the record, so the null check below falls back to the
                    // change-user state.
                    this._curUser = null;
                }
            }
            // ResetRememberedUserUI can itself null _curUser when the record does not fit the
            // current config or login mode. The check after it therefore catches both parse
            // failures and rejected records.
            this.ResetRememberedUserUI();
            if (this._curUser == null)
            {
                SetUIState_ChangeUser();
            }
        }
        /// <summary>
        /// 重置当前记录用户的UI显示
        /// </summary>
        private void ResetRememberedUserUI()
        {
            // A record needs a user ID and must match the current config index, unless its
            // ConfigIndex is negative. For example, ConfigIndex 2 with CONFIG_INDEX 1 is cleared,
            // while ConfigIndex -1 is kept under any config.
            if (this._curUser == null || String.IsNullOrEmpty(this._curUser.UserID) || (this._curUser.ConfigIndex >= 0 && this._curUser.ConfigIndex != Rain.Conf.Config.CONFIG_INDEX))
            {
                this._curUser = null;
            }
            else if (this._curUser.LoginMode >= 0 && this._curUser.LoginMode != LoginMode.EmailPwd && !String.IsNullOrEmpty(this._curUser.Username))
            {
                this._curUser = null;
            }
            else
            {
                if (this._curUser.Avater != null && this._curUser.Avater.Image != null)
                {
                    // The avatar is scaled to a 160x160 icon. The default image below is used when
                    // no avatar is stored.
                    this.RememberedUserAvatarPicBox.Image = Rain.Data.ImageUtils.GenerateIconImage(this._curUser.Avater.Image, 160, 160, false);
                }
                else
                {
                    this.RememberedUserAvatarPicBox.Image = Rain.Data.ImageUtils.GenerateIconImage(RainData.Properties.Resources.default_64x, 160, 160, false);
                }
                // A null name leaves the label empty. Other names go through
                // GetString_CharacterEllipsis with a limit of 10 so they fit the label.
                if (this._curUser.Name != null)
                    this.RememberedUserNameLabel.Text = StringUtils.GetString_CharacterEllipsis(this._curUser.Name, 10);
                else
                    this.RememberedUserNameLabel.Text = "";
                // In QR mode the remembered-user panel replaces code entry and remember-me is
                // forced on. In typed mode code entry shows, and remember-me is cleared and
                // locked.
                if (this.IsQRCodeLogin)
                {
                    this.RememberedUserPanel.Visible = true;
                    this.CodeMainPanel.Visible = false;
                    this.ChangeUserPanel.Visible = true;
                    if (!this.RememberMeCheckBox.Checked)
                        this.RememberMeCheckBox.Checked = true;
                    this.RememberMeCheckBox.Enabled = true;
                    this.btnNumpad.Visible = false;
                }
                else
                {
                    this.RememberedUserPanel.Visible = false;
                    this.CodeMainPanel.Visible = true;
                    this.ChangeUserPanel.Visible = false;
                    if (this.RememberMeCheckBox.Checked)
                        this.RememberMeCheckBox.Checked = false;
                    this.RememberMeCheckBox.Enabled = false;
                    this.btnNumpad.Visible = true;
                }
            }
        }

        /// <summary>
        /// Keeps the last focused text box in _TextBox so numpad presses know where to type. The
        /// numpad is only re-enabled when it is currently shown.
        /// </summary>
        private void TxtBox_GotFocus(object sender, EventArgs e)
        {
            TextBox target = sender as TextBox;
            this._TextBox = target;
            if (numpadControl.Visible)
                numpadControl.Enable(true);
        }
        /// <summary>
        /// A digit key refocuses _TextBox and sends the keystroke, so it passes through the same
        /// TextChanged validation as real typing. Any other tag acts as backspace, like the Back
        /// case in ProcessCmdKey.
        /// </summary>
        private void NumpadControl_Click(ClickEventArgs args)
        {
            if (args.Tag == "Num")
            {
                if (this._TextBox != null)
                {
                    this._TextBox.Focus();
                    System.Windows.Forms.SendKeys.Send(args.Num.ToString());
                }
            }
            else
            {
                if (this._TextBox == null)
                    return;
                this._TextBox.Focus();
                if (!string.IsNullOrEmpty(this._TextBox.Text))
                {
                    this._TextBox.Text = "";
                }
                else
                {
                    // The focused code box gives the index, and an empty box clears and focuses
                    // the previous one. Focus in an empty CodeTextBox3 gives index 2, then 1, so
                    // CodeTextBox2 is cleared and focused. In CodeTextBox1, or in a non-code box,
                    // the index drops below 0 and nothing happens.
                    int index = -1;
                    if (this.CodeTextBox1.Focused)
                    {
                        index = 0;
                    }
                    else if (this.CodeTextBox2.Focused)
                    {
                        index = 1;
                    }
                    else if (this.CodeTextBox3.Focused)
                    {
                        index = 2;
                    }
                    else if (this.CodeTextBox4.Focused)
                    {
                        index = 3;
                    }

                    index--;
                    if (index >= 0)
                    {
                        this._codeTextBoxes[index].Text = "";
                        this._codeTextBoxes[index].Focus();
                    }
                }
            }
        }
        /// <summary>
        /// Sets the starting layout: numpad folded, hidden and disabled, title shown, mask hidden.
        /// The button's Tag is set to "fold", the value BtnNumpad_Click checks. TabStop false
        /// removes the toggle button from the tab order.
        /// </summary>
        private void InitNnumpad()
        {
            this.btnNumpad.TabStop = false;
            this.TitlePic.Visible = true;
            this.maskPanel.Visible = false;
            this.numpadControl.Visible = false;
            this.numpadControl.Enable(false);
            this.btnNumpad.Tag = "fold";
            this.btnNumpad.BackgroundImage = RainData.Properties.Resources.fold;
            this.SwitchLoginTypePanel.Top = this.QRCodePanel.Top;
        }
        /// <summary>
        /// The numpad toggle is offered only while the code-entry panel is visible and no waiting
        /// tip covers it.
        /// </summary>
        private void WaitingTipsLabel_RefreshingQRCode_VisibleChanged(object sender, EventArgs e)
        {
            if (CodeMainPanel.Visible)
            {
                btnNumpad.Visible = !WaitingTipsPanel.Visible;
            }
            else
            {
                this.btnNumpad.Visible = false;
            }
        }
        /// <summary>
        /// The button's Tag string holds the current state: "fold" means folded, so a click
        /// expands, and "expand" means a click folds.
        /// </summary>
        private void BtnNumpad_Click(object sender, EventArgs e)
        {
            ResourcesManager.CurrentResourcesCulture.Name.ToLower();

            var btn = sender as System.Windows.Forms.Button;
            // Clicking the button can move focus off the code box. Refocusing _TextBox keeps
            // keystrokes and numpad input going to the box last typed in.
            if (this._TextBox != null)
            {
                this._TextBox.Focus();
            }
            if (btn.Tag.ToString() == "fold")
            {
                this.ExpandNumpadControl();
            }
            else
            {
                this.FoldNumpadControl();
            }
        }
        /// <summary>
        /// Folding puts QRCodePanel just below RememberedUserPanel and stretches it to the bottom
        /// of LoginPanel. SwitchLoginTypePanel follows QRCodePanel's new top, and
        /// SwitchBtn_LoginType_Click reads that position to tell whether the numpad is expanded.
        /// </summary>
        private void FoldNumpadControl()
        {
            this.btnNumpad.Tag = "fold";
            this.btnNumpad.BackgroundImage = RainData.Properties.Resources.fold;
            this.QRCodePanel.Top = this.RememberedUserPanel.Bottom;
            this.QRCodePanel.Height = this.LoginPanel.Height - this.RememberedUserPanel.Bottom;
            this.numpadControl.Visible = false;
            this.numpadControl.Enable(false);
            this.TitlePic.Visible = true;
            this.maskPanel.Visible = false;
            this.SwitchLoginTypePanel.Top = this.QRCodePanel.Top;
        }
        /// <summary>
        /// Expanding moves QRCodePanel up to RememberedUserPanel's top, which makes room for the
        /// numpad, and shows the mask instead of the title. The numpad is only enabled while the
        /// code panel is visible and enabled, so it cannot type into locked boxes.
        /// </summary>
        private void ExpandNumpadControl()
        {
            this.btnNumpad.Tag = "expand";
            this.btnNumpad.BackgroundImage = RainData.Properties.Resources.expand;
            this.QRCodePanel.Top = this.RememberedUserPanel.Top;
            this.QRCodePanel.Height = this.LoginPanel.Height - this.RememberedUserPanel.Top;
            this.numpadControl.Visible = true;
            if (this.CodeMainPanel.Visible && this.CodeMainPanel.Enabled)
                this.numpadControl.Enable(true);
            this.TitlePic.Visible = false;
            this.maskPanel.Visible = true;
            this.SwitchLoginTypePanel.Top = this.QRCodePanel.Top;
        }

        /// <summary>
        /// 设置界面状态为重新输入用户ID
        /// </summary>
        private void SetUIState_ChangeUser()
        {
            // Re-invokes itself on the UI thread when called from another thread. Any exception is
            // swallowed, so a failure leaves the UI as it was.
            try
            {
                if (this.InvokeRequired)
                {
                    Invoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        SetUIState_ChangeUser();
                    }));
                    return;
                }
                this.RememberedUserPanel.Visible = false;
                this.CodeMainPanel.Visible = true;
                this.ChangeUserPanel.Visible = false;
                if (this.RememberMeCheckBox.Checked)
                    this.RememberMeCheckBox.Checked = false;
                this.RememberMeCheckBox.Enabled = false;
                this.btnNumpad.Visible = true;

                // Marks the next QR code display as a first showing again.
                this._firstShow_QRCode = true;

                ChangeLabel(this.CodeStatusLabel_ToGetCode);
            }
            catch
            { }
        }
        /// <summary>
        /// 建立连接
        /// </summary>
        /// <param name="delay">初始延迟</param>
        private void Connect(int delay = 0)
        {
            // Shows the loading state first. A positive delay starts _connectDelayTimer with that
            // due time and a 5000 ms period, and ConnectDelay_Tick stops it on its first fire. For
            // example, Connect(3000) calls DoConnect once, about 3 seconds later.
            this.SetUIState_RefreshQRCode();
            if (delay <= 0)
            {
                DoConnect();
            }
            else
            {
                this._connectDelayTimer.Change(delay, 5000);
            }
        }
        private void ConnectDelay_Tick(object state)
        {
            try
            {
                // The timer is stopped before connecting so its 5000 ms period cannot fire
                // DoConnect again while this call is still running.
                this._connectDelayTimer.Change(-1, -1);
                DoConnect();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Picks one of three actions on the shared messenger. It starts the connection thread when
        /// none is alive, reconnects when RetryConnExe is set, and otherwise initialises the remote
        /// connection. Failures are logged, not thrown.
        /// </summary>
        private static void DoConnect()
        {
            try
            {
                if (!Globals.ThisAddIn.RainMessager.ConnectionThreadIsAlive)
                {
                    Globals.ThisAddIn.RainMessager.initConnection(true);
                }
                else if (Globals.ThisAddIn.RainMessager.RetryConnExe)
                {
                    Globals.ThisAddIn.RainMessager.Reconnect();
                }
                else
                {
                    Globals.ThisAddIn.RainMessager.initConnection_Remote(true);
                }
            }
            catch (Exception e)
            {
                Globals.ThisAddIn.log("QRCodeLoginForm DoConnect Failed. " + e.ToString(), Definations.LogLevel.ERROR);
            }
        }
        internal void ShowConnError(string errorMsg)
        {
            try
            {
                // A null or empty message hides the error label and all help for a missing QR
                // code.
                if (string.IsNullOrEmpty(errorMsg))
                {
                    this.ConnErrorLabel.Visible = false;
                    this.label_NoQRCodeHelp1.Visible = false;
                    this.label_NoQRCodeHelp2.Visible = false;
                    this.panel_NoQRCodeContactCS.Visible = false;
                }
                else
                {
                    // The error label is not shown while the contact panel is visible. It is
                    // centred 6 px above ReSendButton: with the button at Left 100 and Width 200
                    // and the label 120 wide, Left is 100 + (200 - 120) / 2 = 140.
                    this.ConnErrorLabel.Text = errorMsg;
                    if (!this.panel_NoQRCodeContactCS.Visible)
                        this.ConnErrorLabel.Visible = true;
                    this.ConnErrorLabel.Left = this.ReSendButton.Left + (this.ReSendButton.Width - this.ConnErrorLabel.Width) / 2;
                    this.ConnErrorLabel.Top = this.ReSendButton.Top - this.ConnErrorLabel.Height - 6;

                    // The help fetch runs only while the second help label is hidden, so repeated
                    // errors do not start it again.
                    if (!this.label_NoQRCodeHelp2.Visible)
                        this.TryGetCSWeChat();
                }
            }
            catch
            { }
        }
        /// <summary>
        /// The flag keeps a second call from starting another fetch while this one runs. A cached
        /// image shows the tips at once. Otherwise, when the network is up, the image is downloaded
        /// asynchronously and DownloadNoQRCodeCSWeChatCompleted shows the tips later.
        /// </summary>
        private void TryGetCSWeChat()
        {
            if (_gettingCustomerServiceWeChat)
                return;
            _gettingCustomerServiceWeChat = true;
            try
            {
                if (CustomerServiceWeChat == null)
                {
                    if (Globals.ThisAddIn.RainMessager.IsNetworkOK)
                    {
                        try
                        {
                            RainWebClient client = new RainWebClient();
                            Uri uri = new Uri(NoQRCodeCSWeChat);
                            // When the client's proxy would handle this URI and Config.USEIEPROXY
                            // is off, it is swapped for an empty WebProxy, which sends the request
                            // directly.
                            if (client.Proxy != null && !client.Proxy.IsBypassed(uri) && !Config.USEIEPROXY)
                                client.Proxy = new WebProxy();
                            client.DownloadDataCompleted += this.DownloadNoQRCodeCSWeChatCompleted;
                            client.DownloadDataAsync(uri);
                        }
                        catch (Exception e)
                        {
                            Globals.ThisAddIn.log("DownloadData failed. " + e.ToString(), Definations.LogLevel.ERROR);
                        }
                    }
                }
                else
                {
                    this.ShowNoQRCodeCSTips();
                }
            }
            catch
            { }
            finally
            {
                _gettingCustomerServiceWeChat = false;
            }
        }
        /// <summary>
        /// Reading e.Result throws when the download failed or was cancelled, and the catch below
        /// absorbs that. The image is copied into a second Bitmap because a GDI+ Bitmap built from
        /// a stream needs that stream to stay open, and this one is disposed.
        /// </summary>
        private void DownloadNoQRCodeCSWeChatCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                if (e.Result != null && e.Result.Length > 0)
                {
                    using (MemoryStream stream = new MemoryStream(e.Result))
                    {
                        using (Bitmap src = new Bitmap(stream))
                        {
                            CustomerServiceWeChat = new Bitmap(src);
                        }
                        ShowNoQRCodeCSTips();
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Runs on the UI thread and puts both help labels on one row 16 px below ReSendButton. The
        /// pair is centred with a 3 px gap: widths 80 and 60 in a 300 px panel give a total of 143,
        /// Left 78 for the first label and 161 for the second.
        /// </summary>
        private void ShowNoQRCodeCSTips()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        ShowNoQRCodeCSTips();
                    }));
                    return;
                }
                this.label_NoQRCodeHelp1.Visible = true;
                this.label_NoQRCodeHelp2.Visible = true;

                this.label_NoQRCodeHelp1.Top = this.ReSendButton.Bottom + 16;
                this.label_NoQRCodeHelp2.Top = this.ReSendButton.Bottom + 16;

                var h1 = label_NoQRCodeHelp1.Width + label_NoQRCodeHelp2.Width + 3;
                var left = (this.QRCodePanel.Width - h1) / 2;
                this.label_NoQRCodeHelp1.Left = left;
                this.label_NoQRCodeHelp2.Left = left + label_NoQRCodeHelp1.Width + 3;

                // The contact panel stays hidden. Its picture box is loaded with the cached image,
                // set to Zoom.
                this.panel_NoQRCodeContactCS.Visible = false;
                this.pictureBox_NoQRCodeCS.Image = CustomerServiceWeChat;
                this.pictureBox_NoQRCodeCS.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            }
            catch
            { }
        }
        /// <summary>
        /// Steps the waiting text while the connection starts. SetUIState_RefreshQRCode resets the
        /// counter to 0 and shows the start-up text. Tick 1 shows the connecting text and tick 2
        /// the QR-making text, and from tick 3 the timer stays stopped. Ticks are ignored while the
        /// form is hidden or not in QR mode.
        /// </summary>
        private void InitQRCodeTips_Ticks(object state)
        {
            try
            {
                // Each tick stops the periodic timer and restarts it only for a further stage.
                // This makes it one-shot per stage and avoids overlapping callbacks while Invoke
                // waits on the UI thread.
                this._initQRCodeTipsTimer.Change(-1, -1);
                if (!this.IsShow || !this.IsQRCodeLogin)
                    return;
                this._initQRCodeCounting++;
                if (this._initQRCodeCounting < 2)
                {
                    // The timer fires on a thread-pool thread, so label changes go through Invoke,
                    // and each label is re-centred after its text changes.
                    this.Invoke(new Action(() =>
                    {
                        try
                        {
                            this.WaitingTipsLabel_RefreshingQRCode.Text = RainData.Properties.Resources.String_LOGIN_TIPS_RAINCLASSROOMCONNECTING;
                            this.WaitingTipsLabel_RefreshingQRCode.Left = (this.WaitingTipsPanel.Width - this.WaitingTipsLabel_RefreshingQRCode.Width) / 2;
                        }
                        catch
                        { }
                    }));
                    this._initQRCodeTipsTimer.Change(INITQRCODESTEPINTERVAL, INITQRCODESTEPINTERVAL);
                }
                else if (this._initQRCodeCounting < 3)
                {
                    this.Invoke(new Action(() =>
                    {
                        try
                        {
                            this.WaitingTipsLabel_RefreshingQRCode.Text = RainData.Properties.Resources.String_LOGIN_TIPS_MAKINGQRCODE;
                            this.WaitingTipsLabel_RefreshingQRCode.Left = (this.WaitingTipsPanel.Width - this.WaitingTipsLabel_RefreshingQRCode.Width) / 2;
                        }
                        catch
                        { }
                    }));
                    this._initQRCodeTipsTimer.Change(INITQRCODESTEPINTERVAL, INITQRCODESTEPINTERVAL);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 设置界面状态为刷新二维码
        /// </summary>
        private void SetUIState_RefreshQRCode()
        {
            // Puts the form in the loading state: resend button and error help hidden, countdown
            // and Bluetooth timers running, loading image shown, numpad disabled. Before the
            // messenger connects, the staged tips run from the start-up text. Once it is
            // connected, the refreshing text is shown instead.
            try
            {
                if (this.InvokeRequired)
                {
                    Invoke(new System.Windows.Forms.MethodInvoker(() => { SetUIState_RefreshQRCode(); }));
                    return;
                }
                this.ReSendButton.Visible = false;
                this.ConnErrorLabel.Visible = false;
                this.label_NoQRCodeHelp1.Visible = false;
                this.label_NoQRCodeHelp2.Visible = false;
                this.panel_NoQRCodeContactCS.Visible = false;

                if (!countDownTimer.Enabled)
                    countDownTimer.Start();
                if (!_BluetoothLoginTimer.Enabled)
                {
                    _BluetoothLoginTimer.Start();
                }

                this.QRCodePicBox.Image = RainData.Properties.Resources.loading;
                this.QRCodePicBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
                this.WaitingTipsLabel_GettingUserInfo.Visible = false;
                this.WaitingTipsLabel_VerifyingCode.Visible = false;
                this.WaitingTipsLabel_RefreshingQRCode.Visible = true;
                this.WaitingTipsPanel.Visible = true;
                if (!Globals.ThisAddIn.RainMessager.IsConnected)
                {
                    this._initQRCodeCounting = 0;
                    // The tips timer is created lazily with due time -1, so it stays idle until
                    // the Change call below.
                    if (this._initQRCodeTipsTimer == null)
                        this._initQRCodeTipsTimer = new System.Threading.Timer(new TimerCallback(InitQRCodeTips_Ticks), null, -1, -1);
                    this.WaitingTipsLabel_RefreshingQRCode.Text = RainData.Properties.Resources.String_LOGIN_TIPS_RAINCLASSROOMSTARTINGUP;
                    this.WaitingTipsLabel_RefreshingQRCode.Left = (this.WaitingTipsPanel.Width - this.WaitingTipsLabel_RefreshingQRCode.Width) / 2;
                    this._initQRCodeTipsTimer.Change(INITQRCODESTEPINTERVAL, INITQRCODESTEPINTERVAL);
                }
                else
                {
                    if (this._initQRCodeTipsTimer != null)
                        this._initQRCodeTipsTimer.Change(-1, -1);
                    // The text is set and re-centred only when it differs from the refreshing
                    // text, so repeated refreshes skip the relayout.
                    if (this.WaitingTipsLabel_RefreshingQRCode.Text != RainData.Properties.Resources.String_LOGIN_TIPS_REFRESHINGQRCODE)
                    {
                        this.WaitingTipsLabel_RefreshingQRCode.Text = RainData.Properties.Resources.String_LOGIN_TIPS_REFRESHINGQRCODE;
                        this.WaitingTipsLabel_RefreshingQRCode.Left = (this.WaitingTipsPanel.Width - this.WaitingTipsLabel_RefreshingQRCode.Width) / 2;
                    }
                }
                this.numpadControl.Enable(false);
            }
            catch
            { }
        }
        private void ReSendButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Resending asks the messenger to reconnect the remote side. The null check covers
                // closing before the messenger exists.
                if (Globals.ThisAddIn.RainMessager != null)
                    Globals.ThisAddIn.RainMessager.ReconnectRemote();
            }
            catch
            { }
        }
        public void SetReconnectBtnEnabled(bool enabled)
        {
            // A disabled button shows the "clicked" text variant and an enabled one the normal
            // text.
            ReSendButton.Text = (enabled) ? RainData.Properties.Resources.String_LOGIN_RECONNECTBTN_TEXT : RainData.Properties.Resources.String_LOGIN_RECONNECTBTN_TEXT_CLICKED;
            ReSendButton.Enabled = enabled;
        }
        private void QRLoginForm_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                // IsShow false makes pending tip ticks return early. The remote connection is
                // closed only when no login has completed, and every timer is stopped so none of
                // their callbacks run after the form closes.
                this.IsShow = false;
                if (!Globals.ThisAddIn.IsLogin && Globals.ThisAddIn.RainMessager != null)
                {
                    try
                    {
                        Globals.ThisAddIn.RainMessager.CloseConnection_Remote(true);
                    }
                    catch
                    { }
                }
                this.QRCodeRefresh.Change(-1, -1);
                this.loginSuccessTimer.Stop();
                this.countDownTimer.Stop();
                this.shakeRedBorderTimer.Stop();
                if (this._BluetoothLoginTimer.Enabled)
                {
                    this._BluetoothLoginTimer.Stop();
                }
                this.RegainCodeCountDown.Change(-1, -1);
                this._connectDelayTimer.Change(-1, -1);
                this._pcLoginAborted = true;
            }
            catch
            { }
        }
        private void button_ChangeUser_Click(object sender, EventArgs e)
        {
            // Changing user clears the stored record and the form state, then reconnects at once
            // for a new QR code.
            this.ClearRememberedUser();
            Connect(0);
        }
        /// <summary>
        /// 清除已经记录的用户信息
        /// </summary>
        private void ClearRememberedUser()
        {
            try
            {
                // An empty string is saved as the record, which InitRememberedUserUI treats as
                // having no remembered user.
                RecordRememberedUser("");
            }
            catch
            { }
            this._curUser = null;
            SetUIState_ChangeUser();
        }

        /// <summary>
        /// Replies meant for a different LoginID are ignored. ResetCodeInput(true, false) clears
        /// and focuses the boxes only when the panel was locked, so a second SendCode does not wipe
        /// digits already typed.
        /// </summary>
        public void SendCode(string loginID)
        {
            this.RememberMeCheckBox.Enabled = true;
            if (loginID == this.LoginID)
            {
                this.ResetCodeInput(true, false);
                this.ChangeLabel(CodeStatusLabel_ToInputCode);
            }
        }

        public void VerifyCode(string loginID, bool error)
        {
            // Only a rejection for the current LoginID counts. Each one uses up an attempt: with 3
            // left the count drops to 2 and the plain error label shows, and with 1 left it drops
            // to 0 and the too-many-attempts label shows.
            if (loginID == this.LoginID && error)
            {
                this.WaitingTipsPanel.Visible = false;
                this.RememberMeCheckBox.Enabled = true;
                this._remainingTimes_SendCode--;
                if (_remainingTimes_SendCode > 0)
                {
                    this.ChangeLabel(CodeStatusLabel_CodeError);
                }
                else
                {
                    this.ChangeLabel(CodeStatusLabel_CodeErrorForManyTimes_L1);
                }
                // Starts a five-step blink of the red border, driven by ShakeRedBorderTimer_Tick.
                this._shakeTimes = 5;
                this.CodeBorderPicBox_Red.Visible = true;
                this.shakeRedBorderTimer.Start();
            }
        }
        /// <summary>
        /// Each tick toggles the red border until _shakeTimes reaches 0. Starting visible, five
        /// toggles leave it hidden. The timer then stops. With attempts left, the boxes are cleared
        /// and refocused. With none left, input is locked and Connect starts a new session.
        /// </summary>
        private void ShakeRedBorderTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_shakeTimes > 0)
                {
                    this._shakeTimes--;
                    this.CodeBorderPicBox_Red.Visible = !this.CodeBorderPicBox_Red.Visible;
                }
                else
                {
                    this.shakeRedBorderTimer.Stop();
                    if (_remainingTimes_SendCode > 0)
                        this.ResetCodeInput(true, true);
                    else
                    {
                        this.ResetCodeInput(false, true);
                        this.Connect();
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// With enabled false the boxes are cleared, the panel locked and both borders hidden. With
        /// enabled true the boxes are cleared and CodeTextBox1 focused only when the panel was
        /// locked or after an error, so digits already typed survive.
        /// </summary>
        private void ResetCodeInput(bool enabled, bool error)
        {
            if (!enabled)
            {
                this.CodeTextBox1.Text = "";
                this.CodeTextBox2.Text = "";
                this.CodeTextBox3.Text = "";
                this.CodeTextBox4.Text = "";
                this.CodeMainPanel.Enabled = false;
                this.CodeBorderPicBox_Blue.Visible = false;
                this.CodeBorderPicBox_Red.Visible = false;
            }
            else
            {
                if (!this.CodeMainPanel.Enabled || error)
                {
                    this.CodeMainPanel.Enabled = true;
                    this.CodeTextBox1.Text = "";
                    this.CodeTextBox2.Text = "";
                    this.CodeTextBox3.Text = "";
                    this.CodeTextBox4.Text = "";
                    this.CodeTextBox1.Focus();
                }
            }
        }

        /// <summary>
        /// Only acts while a code box has focus. Back clears the current box, or the previous box
        /// when the current one is empty. Left and Right move focus and return true to consume the
        /// key.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            int index = -1;
            TextBox box = null;
            if (this.CodeTextBox1.Focused)
            {
                box = this.CodeTextBox1;
                index = 0;
            }
            else if (this.CodeTextBox2.Focused)
            {
                box = this.CodeTextBox2;
                index = 1;
            }
            else if (this.CodeTextBox3.Focused)
            {
                box = this.CodeTextBox3;
                index = 2;
            }
            else if (this.CodeTextBox4.Focused)
            {
                box = this.CodeTextBox4;
                index = 3;
            }
            if (box != null)
            {
                switch (keyData)
                {
                    case System.Windows.Forms.Keys.Back:
                        if (!string.IsNullOrEmpty(box.Text))
                        {
                            box.Text = "";
                        }
                        else
                        {
                            index--;
                            if (index >= 0)
                            {
                                this._codeTextBoxes[index].Text = "";
                                this._codeTextBoxes[index].Focus();
                            }
                        }
                        return true;
                    // At the first box Left drops to index -1 and falls through to the base
                    // handler.
                    case System.Windows.Forms.Keys.Left:
                        index--;
                        if (index >= 0)
                        {
                            this._codeTextBoxes[index].Focus();
                            return true;
                        }
                        break;
                    // At the last box Right passes the end of _codeTextBoxes and falls through to
                    // the base handler, for example index 3 becoming 4 with four boxes.
                    case System.Windows.Forms.Keys.Right:
                        index++;
                        if (index < this._codeTextBoxes.Count)
                        {
                            this._codeTextBoxes[index].Focus();
                            return true;
                        }
                        break;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Keeps each code box to one digit, stored in _codeChars at the box's index. When no box
        /// is left empty, it assembles the code and sends it for verification. Text written back
        /// into a box is set with this handler detached, because setting Text would otherwise raise
        /// it again.
        /// </summary>
        private void textBox_Code_TextChanged(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;
            int index = this._codeTextBoxes.IndexOf(textBox);
            if (index >= 0 && index < this._codeTextBoxes.Count)
            {
                var text = textBox.Text;
                // A cleared box empties its slot without moving focus.
                if (string.IsNullOrEmpty(text))
                {
                    this._codeChars[index] = null;
                    return;
                }
                // The box's previous digit is passed as except, so a newly typed digit wins. A box
                // holding '5' that becomes "53" or "35" keeps '3'. Text with no digit at all is
                // reverted below to the old digit, or to empty.
                var c = GetValidChar(text, this._codeChars[index]);
                if (!c.HasValue)
                {
                    textBox.TextChanged -= textBox_Code_TextChanged;
                    if (this._codeChars[index].HasValue)
                    {
                        textBox.Text = this._codeChars[index].ToString();
                    }
                    else
                    {
                        textBox.Text = "";
                    }
                    textBox.TextChanged += textBox_Code_TextChanged;
                    return;
                }
                this._codeChars[index] = c;
                // Pasted or combined text such as "35" is cut back to the single chosen digit.
                if (text.Length > 1)
                {
                    textBox.TextChanged -= textBox_Code_TextChanged;
                    textBox.Text = c.ToString();
                    textBox.TextChanged += textBox_Code_TextChanged;
                }
                {
                    // Searches the boxes cyclically, starting after the current one, for an empty
                    // box to focus. For example, typing in box 1 with boxes 2 and 3 full checks 2,
                    // then 3, then wraps to 0. If that is empty it gets focus, and if every box is
                    // full the loop comes back to index 1 and stops.
                    int v = index + 1;
                    while (true)
                    {
                        v %= this._codeTextBoxes.Count;
                        if (v == index)
                            break;
                        textBox = this._codeTextBoxes[v];
                        if (string.IsNullOrEmpty(textBox.Text))
                        {
                            textBox.Focus();
                            return;
                        }
                        v++;
                    }
                }
                // Every box has text at this point. Each slot is checked again, and a box whose
                // text yields no digit is cleared and focused, which stops the send.
                this.CodeMainPanel.Focus();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < this._codeChars.Count; i++)
                {
                    if (!this._codeChars[i].HasValue)
                    {
                        c = GetValidChar(this._codeTextBoxes[i].Text, null);
                        if (c.HasValue)
                        {
                            this._codeChars[i] = c;
                        }
                        else
                        {
                            this._codeTextBoxes[i].TextChanged -= textBox_Code_TextChanged;
                            this._codeTextBoxes[i].Text = "";
                            this._codeTextBoxes[i].TextChanged += textBox_Code_TextChanged;
                            this._codeTextBoxes[i].Focus();
                            return;
                        }
                    }
                    sb.Append(this._codeChars[i].Value);
                    // Any box whose text is not exactly one character is rewritten to its stored
                    // digit.
                    if (this._codeTextBoxes[i].Text.Length != 1)
                    {
                        this._codeTextBoxes[i].TextChanged -= textBox_Code_TextChanged;
                        this._codeTextBoxes[i].Text = this._codeChars[i].ToString();
                        this._codeTextBoxes[i].TextChanged += textBox_Code_TextChanged;
                    }
                }
                // Remember-me is locked and the verifying tip shown while the server checks the
                // code.
                this.RememberMeCheckBox.Enabled = false;
                this.WaitingTipsLabel_GettingUserInfo.Visible = false;
                this.WaitingTipsLabel_VerifyingCode.Visible = true;
                this.WaitingTipsLabel_RefreshingQRCode.Visible = false;
                this.WaitingTipsPanel.Visible = true;

                string appFlag = Globals.ThisAddIn.GetOfficeVersionFlag();
                // The message carries the login ID, the joined digits, the remember-me choice, the
                // UI culture, the OS version, the app flag and the product version.
                if (Rain.Conf.FuncStatus.IsPersonal)
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { Command = "verifycode", ID = LoginID, Code = sb.ToString(), Remember = RememberMeCheckBox.Checked, Language = ResourcesManager.CurrentUsedCultureName, OSVer = MachineInfo.GetOSVersion(), AppFlag = appFlag, Version = Rain.Conf.Config.PRODUCT_VERSION }, false);
                }
                else
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { Command = "verifycode", ID = LoginID, Code = sb.ToString(), Remember = RememberMeCheckBox.Checked, Language = ResourcesManager.CurrentUsedCultureName, OSVer = MachineInfo.GetOSVersion(), AppFlag = appFlag, Version = Rain.Conf.Config.PRODUCT_VERSION }, false);
                }
            }
        }

        /// <summary>
        /// Returns one digit or null. A single digit is returned as is, even when it equals except.
        /// Longer text is scanned from the end, skipping the first digit equal to except and
        /// ignoring non-digits. So "a7b" gives '7', "55" with except '5' gives '5', and "ab" gives
        /// null.
        /// </summary>
        private static char? GetValidChar(string text, char? except)
        {
            char? result = null;
            if (text.Length == 1 && text[0] >= '0' && text[0] <= '9')
                result = text[0];
            else
                for (int i = text.Length - 1; i >= 0; i--)
                    if (text[i] >= '0' && text[i] <= '9')
                    {
                        if (except != null && except.Value == text[i])
                            except = null;
                        else
                        {
                            result = text[i];
                            break;
                        }
                    }
            return result;
        }

        private void textBox_Code_Enter(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // Selecting all lets the next keystroke replace the box's digit rather than append
                // to it.
                textBox.SelectAll();
                if (this.CodeBorderPicBox_Red.Visible)
                    this.CodeBorderPicBox_Red.Visible = false;
                // The blue border frames the box's parent panel with a 10 px margin on each side.
                // A panel at Left 50, Top 20, 40x50 gives a border at 40, 10, sized 60x70. A box
                // whose parent is not a Panel hides the border.
                if (this._codeTextBoxes.IndexOf(textBox) >= 0
                        && textBox.Parent is System.Windows.Forms.Panel)
                {
                    var panel = textBox.Parent as System.Windows.Forms.Panel;
                    this.CodeBorderPicBox_Blue.Left = panel.Left - 10;
                    this.CodeBorderPicBox_Blue.Top = panel.Top - 10;
                    this.CodeBorderPicBox_Blue.Width = panel.Width + 20;
                    this.CodeBorderPicBox_Blue.Height = panel.Height + 20;
                    if (!this.CodeBorderPicBox_Blue.Visible)
                        this.CodeBorderPicBox_Blue.Visible = true;
                }
                else
                {
                    this.CodeBorderPicBox_Blue.Visible = false;
                }
            }
        }

        private void textBox_Code_Leave(object sender, EventArgs e)
        {
            this.CodeBorderPicBox_Blue.Visible = false;
        }

        private void panel_Code_EnabledChanged(object sender, EventArgs e)
        {
            // An enabled panel gives the boxes and their panels the lighter grey (74) and a locked
            // one the darker grey (52), so locked input looks dimmed.
            var color = this.CodeMainPanel.Enabled ? System.Drawing.Color.FromArgb(74, 74, 74) : System.Drawing.Color.FromArgb(52, 52, 52);
            this.CodeTextBox1.BackColor = color;
            this.CodeTextBox2.BackColor = color;
            this.CodeTextBox3.BackColor = color;
            this.CodeTextBox4.BackColor = color;

            this.CodePanel1.BackColor = color;
            this.CodePanel2.BackColor = color;
            this.CodePanel3.BackColor = color;
            this.CodePanel4.BackColor = color;
        }

        private void checkBox_RememberMe_MouseEnter(object sender, EventArgs e)
        {
            // The hover tip shows only on an unchecked box while the confirmation panel is closed.
            if (!this.RememberMeCheckingTipsPanel.Visible && sender is System.Windows.Forms.CheckBox && !(sender as System.Windows.Forms.CheckBox).Checked)
                this.RememberMeMouseEnterTipsPanel.Visible = true;
        }

        private void checkBox_RememberMe_MouseLeave(object sender, EventArgs e)
        {
            if (this.RememberMeMouseEnterTipsPanel.Visible)
                this.RememberMeMouseEnterTipsPanel.Visible = false;
        }

        /// <summary>
        /// If the box reads as checked after the click, it is unchecked again and the confirmation
        /// panel hidden. Otherwise the confirmation panel opens, so a check only sticks through
        /// button_RememberMe_Check_Click.
        /// </summary>
        private void checkBox_RememberMe_Click(object sender, EventArgs e)
        {
            this.RememberMeMouseEnterTipsPanel.Visible = false;
            var cb = sender as System.Windows.Forms.CheckBox;
            if (cb != null)
            {
                if (cb.Checked)
                {
                    this.RememberMeCheckingTipsPanel.Visible = false;
                    cb.Checked = false;
                }
                else
                {
                    this.RememberMeCheckingTipsPanel.Visible = true;
                }
            }
        }
        /// <summary>
        /// The confirm button closes the panel and sets the box checked.
        /// </summary>
        private void button_RememberMe_Check_Click(object sender, EventArgs e)
        {
            this.RememberMeCheckingTipsPanel.Visible = false;
            if (!this.RememberMeCheckBox.Checked)
                this.RememberMeCheckBox.Checked = true;
        }
        /// <summary>
        /// The decline button closes the panel and leaves the box unchecked.
        /// </summary>
        private void button_RememberMe_Uncheck_Click(object sender, EventArgs e)
        {
            this.RememberMeCheckingTipsPanel.Visible = false;
            if (this.RememberMeCheckBox.Checked)
                this.RememberMeCheckBox.Checked = false;
        }
        private void lblBluetoothLogin_Click(object sender, EventArgs e)
        {
            // BluetoothLogin is set before Close, so it already holds true once the form has
            // closed.
            this.BluetoothLogin = true;
            this.Close();
        }
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void CloseBtn_MouseEnter(object sender, EventArgs e)
        {
            this.CloseBtn.BackgroundImage = global::RainData.Properties.Resources.close_dialog_forblack_hover;
        }

        private void CloseBtn_MouseLeave(object sender, EventArgs e)
        {
            this.CloseBtn.BackgroundImage = global::RainData.Properties.Resources.close_dialog_forblack;
        }

        /// <summary>
        /// Going from QR to typed login folds an expanded numpad, hides the QR parts and stops QR
        /// refresh and the timers. Going back re-shows the QR parts, marks a fresh QR display and
        /// reconnects. Either way, ResetRememberedUserUI then redoes the remembered-user layout for
        /// the new mode.
        /// </summary>
        private void SwitchBtn_LoginType_Click(object sender, EventArgs e)
        {
            if (this.IsQRCodeLogin)
            {
                // The numpad counts as expanded when SwitchLoginTypePanel sits above PCLoginPanel,
                // because ExpandNumpadControl moved it up.
                if (this.SwitchLoginTypePanel.Top < this.PCLoginPanel.Top)
                {
                    this.FoldNumpadControl();
                }
                this.SwitchBtn_LoginType.BackgroundImage = RainData.Properties.Resources.switch_qrcode;
                this.QRCodePanel.Visible = false;
                this.RememberMeCheckBox.Visible = false;
                this.RememberMeCheckingTipsPanel.Visible = false;
                this.RememberMeMouseEnterTipsPanel.Visible = false;
                this.PCLoginPanel.Visible = true;
                this.QRCodeRefresh.Change(-1, -1);
                if (this.countDownTimer.Enabled)
                    this.countDownTimer.Stop();
                if (this._BluetoothLoginTimer.Enabled)
                    this._BluetoothLoginTimer.Stop();
                // The first time (no typed mode chosen yet) the tabs are laid out and the
                // phone + password tab is selected.
                if (this.CurLoginMode == LoginMode.QRCode)
                {
                    this.InitLoginTabWidth();
                    this.SwitchLoginTab(LoginMode.PhonePwd);
                }
                else if (this.CurLoginMode == LoginMode.SMSCode)
                {
                    // Coming back to SMS-code mode refreshes its countdown display.
                    this.RefreashSMSCodeCountdown();
                }
            }
            else
            {
                this._pcLoginAborted = true;
                this.SwitchBtn_LoginType.BackgroundImage = RainData.Properties.Resources.switch_pc;
                this.PCLoginPanel.Visible = false;
                this.QRCodePanel.Visible = true;
                this.RememberMeCheckBox.Visible = true;

                this._firstShow_QRCode = true;
                this.Connect();
            }
            this.ResetRememberedUserUI();

        }
        /// <summary>
        /// Lays out the typed-login tabs in units of 1/36 of the tab panel width. The tabs span 30
        /// units, centred, and the selected mark is 32/9 units wide, using integer division. For
        /// width 360: unit 10, left (360 - 300) / 2 = 30, mark 320 / 9 = 35.
        /// </summary>
        private void InitLoginTabWidth()
        {
            if (this.InvokeRequired)
            {
                Invoke(new System.Windows.Forms.MethodInvoker(() => { InitLoginTabWidth(); }));
                return;
            }
            try
            {
                this._loginTabWidthUnit = this.PCLoginTabsPanel.Width / 36;
                this._loginTabLeft = (this.PCLoginTabsPanel.Width - (_loginTabWidthUnit * 30)) / 2;
                this._loginTabSelectedMarkWidth = _loginTabWidthUnit * 32 / 9;
            }
            catch
            { }
        }
        #endregion
    }
}
