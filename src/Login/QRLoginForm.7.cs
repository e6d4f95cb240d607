using System;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace Rain.Login
{
    public partial class QRLoginForm : RainForms.ShadowForm
    {
        private static Color LoginTabColor_Hightlight = Color.White;
        private static Color LoginTabColor_Normal = Color.FromArgb(255, 200, 200, 200);

        private static Color InputForeColor_Input = Color.FromArgb(255, 51, 51, 51);
        private static Color InputForeColor_Tips = Color.FromArgb(255, 155, 155, 155);

        private static Color GetCodeLabelForeColor_Enabled = Color.FromArgb(255, 80, 150, 245);
        private static Color GetCodeLabelForeColor_Disabled = Color.FromArgb(255, 155, 155, 155);

        private static int RegainCodeCountDownInterval = 500;
        private static int RegainCodeCountDownTotal = 60;

        private static Image CustomerServiceWeChat = null;
        private static string NoQRCodeCSWeChat = "https://help.example/qrcode4.jpeg";

        /// <summary>
        /// Login state kept between sessions. The constructor leaves UserID and Username null,
        /// ConfigIndex at -1 and LoginMode at -1, which is outside the defined enum values and so
        /// means no mode was chosen.
        /// </summary>
        class RememberedUser
        {
            public string Name { get; set; }
            public string UserID { get; set; }
            public SerializableImage Avater { get; set; }
            public int ConfigIndex { get; set; }

            /// <summary>
            /// With a null Username the JSON written for this user has no Username key at all.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Username { get; set; }
            public LoginMode LoginMode { get; set; }

            public RememberedUser()
            {
                this.Avater = new SerializableImage();
                this.UserID = null;
                this.Name = "";
                this.ConfigIndex = -1;
                this.Username = null;
                // Casting -1 to LoginMode gives a value with no named member, so a switch over
                // LoginMode lands in its default branch.
                this.LoginMode = (LoginMode)(-1);
            }
        }

        /// <summary>
        /// Login methods offered by the window. The numbers are part of any JSON that stores a
        /// RememberedUser's LoginMode, so changing them changes how stored values read back.
        /// </summary>
        enum LoginMode
        {
            QRCode = 0,
            PhonePwd = 1,
            SMSCode = 2,
            EmailPwd = 3,
        }

        /// <summary>
        /// Request body for the login calls. The read-only properties are serialized too, and each
        /// is computed on every serialization rather than stored.
        /// </summary>
        class LoginParams
        {
            public string Version { get { return "5.7"; } }
            public string Language { get { return ResourcesManager.CurrentUsedCultureName; } }
            public string type;

            public string name;
            public string pwd;
            /// <summary>
            /// The plain password is never serialized. Only pwd, the encrypted form, goes into the
            /// request.
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public string pwdStr;
            public string os_version { get { return RainUtils.MachineInfo.GetOSVersion(); } }
            public string office_version { get { return Globals.ThisAddIn.GetOfficeVersionFlag(); } }

            /// <summary>
            /// Exactly one of software_version and pre_software_version holds a value, chosen by
            /// IsPersonal. The other is null and, with NullValueHandling.Ignore, is left out of the
            /// JSON.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string software_version { get { if (Conf.FuncStatus.IsPersonal) { return Conf.Config.PRODUCT_VERSION; } else { return null; } } }
            [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string pre_software_version { get { if (!Conf.FuncStatus.IsPersonal) { return Conf.Config.PRODUCT_VERSION; } else { return null; } } }
        }

        private void RefreshQRCodeState()
        {
            SetUIState_RefreshQRCode();
        }

        /// <summary>
        /// Fetches the latest version details and stores them on the active user. The work is
        /// queued on the thread pool, and every failure is swallowed so that a failed check never
        /// interrupts the login window.
        /// </summary>
        private void CheckVersionUpdate()
        {
            System.Threading.ThreadStart start = delegate ()
            {
                try
                {
                    // The request runs inside Dispatcher.Invoke, so GetVersionCallRet executes on
                    // the dispatcher's thread, and the pool thread waits until it finishes.
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            Data.CallRet ret = LoginUtils.GetVersionCallRet(true);
                            if (ret.OK)
                            {
                                try
                                {
                                    Data.VersionRet versionRet = new Data.VersionRet();
                                    Newtonsoft.Json.JsonConvert.PopulateObject(ret.Response, versionRet);
                                    // The active user is updated only when the reply has a Stable
                                    // value. A reply without one leaves the earlier Stable, Beta
                                    // and up-to-date flag unchanged.
                                    if (versionRet.Stable != null)
                                    {
                                        Globals.ThisAddIn.ActiveUser.Stable = versionRet.Stable;
                                        Globals.ThisAddIn.ActiveUser.Beta = versionRet.Beta;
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
            };
            System.Threading.ThreadPool.QueueUserWorkItem(_ => start());
        }

        /// <summary>
        /// Asks the server to send an SMS login code to the phone number typed in the username box.
        /// The caller does not wait on this method, so every UI change goes through Invoke. Any
        /// thread abort ends the method quietly.
        /// </summary>
        private void PCLogin_SendSMSCode()
        {
            Data.CallRet ret = null;

            try
            {
                User LastUser = Globals.ThisAddIn.ActiveUser;

                LoginParams loginParams = new LoginParams();
                // Only name is read from loginParams. The request body is the anonymous object
                // below.
                loginParams.type = "phone";
                loginParams.name = this.PCLogin_UsernameTextBox.Value;

                ret = Utils.PostJSON("/pc/login/send_sms_login_code", Globals.ThisAddIn.ActiveUser.Cookie,
                    new
                    {
                        phone = (loginParams.name),
                        version = "5.7",
                        language = ResourcesManager.CurrentUsedCultureName
                    });

                // The window closed while the request was running, so the reply is dropped.
                if (!this.IsShow)
                {
                    return;
                }

                // The user abandoned this login attempt. Put the code label back to its "get code"
                // state and stop the countdown timer, so a new code can be requested straight
                // away.
                if (this._pcLoginAborted)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        try
                        {
                            if (this.IsShow)
                            {
                                this.PCLogin_GetVerifyCodeLabel.Text = RainData.Properties.Resources.String_LOGIN_GETVERIFYCODE;
                                this.PCLogin_GetVerifyCodeLabel.ForeColor = QRLoginForm.GetCodeLabelForeColor_Enabled;

                                // Using DateTime.MinValue makes any elapsed-time check against the
                                // last request treat it as long ago.
                                this._lastGettingCodeTime = DateTime.MinValue;
                                // Passing -1 for both due time and period stops the timer.
                                this.RegainCodeCountDown.Change(-1, -1);
                            }
                        }
                        catch { }
                    }));

                    return;
                }

                if (ret != null && ret.OK)
                {
                    Data.Login.SmsCodeRet smsRet = new Data.Login.SmsCodeRet();
                    Newtonsoft.Json.JsonConvert.PopulateObject(ret.Response, smsRet);

                    // The code was sent. The countdown started by the caller keeps running.
                    if (smsRet.OK)
                    {
                        return;
                    }
                    else
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                // Status codes mark which field is wrong. Format and
                                // unknown-account errors go next to the username box, and code and
                                // password errors go next to the password box. Any other code
                                // shows the server's message in a message box.
                                switch (smsRet.status_code)
                                {
                                    case 300401:
                                    case 300402:
                                        {
                                            this.PCLogin_UserErrLabel.Text = RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGFORMAT;
                                            this.PCLogin_UserErrLabel.Visible = true;
                                            // The label's right edge lines up with the left edge
                                            // of the help button, so the label is placed after its
                                            // text has set its Width.
                                            this.PCLogin_UserErrLabel.Left = this.PCLoginUsernameHelpBtn.Left - PCLogin_UserErrLabel.Width;
                                            this.PCLoginUsernameHelpBtn.BackgroundImage = RainData.Properties.Resources.helpicon_red;
                                        }
                                        break;
                                    case 300409:
                                        {
                                            this.PCLogin_UserErrLabel.Text = RainData.Properties.Resources.String_LOGIN_ERRMSG_NOACCOUNT;
                                            this.PCLogin_UserErrLabel.Visible = true;
                                            this.PCLogin_UserErrLabel.Left = this.PCLoginUsernameHelpBtn.Left - PCLogin_UserErrLabel.Width;
                                            this.PCLoginUsernameHelpBtn.BackgroundImage = RainData.Properties.Resources.helpicon_red;
                                        }
                                        break;
                                    case 300404:
                                    case 300405:
                                        {
                                            this.PCLogin_PwdErrLabel.Text = RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGCODE;
                                            this.PCLogin_PwdErrLabel.Visible = true;

                                            // The error label sits to the left of the "get code"
                                            // label when that label is showing. Otherwise its
                                            // right edge lines up with the right edge of the
                                            // password box.
                                            if (this.PCLogin_GetVerifyCodeLabel.Visible)
                                            {
                                                this.PCLogin_PwdErrLabel.Left = this.PCLogin_GetVerifyCodeLabel.Left - PCLogin_PwdErrLabel.Width;
                                            }
                                            else
                                            {
                                                this.PCLogin_PwdErrLabel.Left = this.LoginPasswordTextBox.Right - PCLogin_PwdErrLabel.Width;
                                            }
                                        }
                                        break;
                                    case 300410:
                                        {
                                            this.PCLogin_PwdErrLabel.Text = RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGPWD;
                                            this.PCLogin_PwdErrLabel.Visible = true;

                                            if (this.PCLogin_GetVerifyCodeLabel.Visible)
                                            {
                                                this.PCLogin_PwdErrLabel.Left = this.PCLogin_GetVerifyCodeLabel.Left - PCLogin_PwdErrLabel.Width;
                                            }
                                            else
                                            {
                                                this.PCLogin_PwdErrLabel.Left = this.LoginPasswordTextBox.Right - PCLogin_PwdErrLabel.Width;
                                            }
                                        }
                                        break;
                                    case 300411:
                                    default:
                                        MessageBoxManager.Show_InvokeRequired(this, smsRet.Msg, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        break;
                                }
                            }
                            catch { }
                        }));

                        return;
                    }
                }
                else
                {
                    // Either no reply arrived or the HTTP call failed. Show a communication error
                    // and reset the code label so the user can try again.
                    try
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                this.ResetRegainCodeLabel();
                            }
                            catch { }
                            return;
                        }));
                    }
                    catch { return; }
                    return;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                return;
            }
            catch
            {
                try
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        try
                        {
                            MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            this.ResetRegainCodeLabel();
                        }
                        catch { }
                        return;
                    }));
                }
                catch { return; }
            }
        }

        /// <summary>
        /// Submits a phone-and-password login. Unless the login succeeded or the thread was
        /// aborted, the finally block turns the tab panel and login button back on.
        /// </summary>
        private void PCLogin_Login()
        {
            Data.CallRet ret = null;
            bool resetLoginButton = true;

            try
            {
                User LastUser = Globals.ThisAddIn.ActiveUser;

                LoginParams loginParams = new LoginParams();
                loginParams.type = "pc";
                loginParams.name = this.PCLogin_UsernameTextBox.Value;
                loginParams.pwdStr = this.LoginPasswordTextBox.Password;
                // The password is encrypted with a key derived from the username, so a change to
                // the username also changes the encrypted value.
                loginParams.pwd = Conf.Encode.TEA.EncryptBase64(loginParams.pwdStr, Conf.Encode.TEA.MakeKeyA(loginParams.name));

                ret = Utils.PostJSON("/pc/login/verify_pwd_login_pc", Globals.ThisAddIn.ActiveUser.Cookie, loginParams);

                // A closed or abandoned window discards the reply. The finally block still resets
                // the button and calls Invoke, and it swallows any failure from that call.
                if (!this.IsShow)
                {
                    return;
                }

                if (this._pcLoginAborted)
                {
                    return;
                }

                if (ret != null && ret.OK)
                {
                    Data.Login.LoginRet loginRet = new Data.Login.LoginRet();
                    Newtonsoft.Json.JsonConvert.PopulateObject(ret.Response, loginRet);

                    if (loginRet.OK)
                    {
                        // On success the login data is passed on as serialized JSON. The button is
                        // left disabled because the window is moving on.
                        Globals.ThisAddIn.LoginSuccess(null, Newtonsoft.Json.JsonConvert.SerializeObject(loginRet.data), this.LoginID);
                        resetLoginButton = false;
                        return;
                    }
                    else
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                switch (loginRet.status_code)
                                {
                                    case 300401:
                                    case 300402:
                                        {
                                            this.PCLogin_UserErrLabel.Text = RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGFORMAT;
                                            this.PCLogin_UserErrLabel.Visible = true;
                                            this.PCLogin_UserErrLabel.Left = this.PCLoginUsernameHelpBtn.Left - PCLogin_UserErrLabel.Width;
                                            this.PCLoginUsernameHelpBtn.BackgroundImage = RainData.Properties.Resources.helpicon_red;
                                        }
                                        break;
                                    case 300409:
                                        {
                                            this.PCLogin_UserErrLabel.Text = RainData.Properties.Resources.String_LOGIN_ERRMSG_NOACCOUNT;
                                            this.PCLogin_UserErrLabel.Visible = true;
                                            this.PCLogin_UserErrLabel.Left = this.PCLoginUsernameHelpBtn.Left - PCLogin_UserErrLabel.Width;
                                            this.PCLoginUsernameHelpBtn.BackgroundImage = RainData.Properties.Resources.helpicon_red;
                                        }
                                        break;
                                    case 300404:
                                    case 300405:
                                        {
                                            this.PCLogin_PwdErrLabel.Text = RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGCODE;
                                            this.PCLogin_PwdErrLabel.Visible = true;

                                            if (this.PCLogin_GetVerifyCodeLabel.Visible)
                                            {
                                                this.PCLogin_PwdErrLabel.Left = this.PCLogin_GetVerifyCodeLabel.Left - PCLogin_PwdErrLabel.Width;
                                            }
                                            else
                                            {
                                                this.PCLogin_PwdErrLabel.Left = this.LoginPasswordTextBox.Right - PCLogin_PwdErrLabel.Width;
                                            }
                                        }
                                        break;
                                    case 300410:
                                        {
                                            this.PCLogin_PwdErrLabel.Text = RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGPWD;
                                            this.PCLogin_PwdErrLabel.Visible = true;

                                            if (this.PCLogin_GetVerifyCodeLabel.Visible)
                                            {
                                                this.PCLogin_PwdErrLabel.Left = this.PCLogin_GetVerifyCodeLabel.Left - PCLogin_PwdErrLabel.Width;
                                            }
                                            else
                                            {
                                                this.PCLogin_PwdErrLabel.Left = this.LoginPasswordTextBox.Right - PCLogin_PwdErrLabel.Width;
                                            }
                                        }
                                        break;
                                    case 300411:
                                    default:
                                        MessageBoxManager.Show_InvokeRequired(this, loginRet.Msg, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        break;
                                }
                            }
                            catch { }
                        }));
                    }
                }
                else
                {
                    //login failed
                    try
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            }
                            catch { }
                            return;
                        }));
                    }
                    catch { return; }
                    return;
                }
            }
            catch (ThreadAbortException)
            {
                // An aborted thread must not marshal back to the UI, so the button is not reset.
                resetLoginButton = false;
                return;
            }
            catch
            {
                try
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        try
                        {
                            MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                        catch { }
                        return;
                    }));
                }
                catch { }
            }
            finally
            {
                if (resetLoginButton)
                {
                    try
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                this.PCLoginTabsPanel.Enabled = true;
                                this.PCLoginBtn.Text = RainData.Properties.Resources.String_LOGIN_BTNTEXT_LOGIN;
                            }
                            catch { }
                            return;
                        }));
                    }
                    catch { }
                }
            }
        }

        private void ResetGetVerifyCodeLabel()
        {
            try
            {
                if (this.IsShow)
                {
                    this.PCLogin_GetVerifyCodeLabel.Text = RainData.Properties.Resources.String_LOGIN_GETVERIFYCODE;
                    this.PCLogin_GetVerifyCodeLabel.ForeColor = QRLoginForm.GetCodeLabelForeColor_Enabled;

                    this._lastGettingCodeTime = DateTime.MinValue;
                    this.RegainCodeCountDown.Change(-1, -1);
                }
            }
            catch { }
        }

        private void ShowSendCodeFailed()
        {
            try
            {
                MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this.ResetRegainCodeLabel();
            }
            catch { }
        }

        private void ShowSendCodeError()
        {
            try
            {
                MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this.ResetRegainCodeLabel();
            }
            catch { }
        }
    }
}
