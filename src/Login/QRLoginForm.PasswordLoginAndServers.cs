/*
 * Handles the password and SMS-code login tab, the help panel shown when the QR code was not
 * scanned, and the drop-down that switches between configuration indexes. The login click
 * validates the account name and password on the UI thread and derives the value to send, which is
 * either an encrypted password or the raw SMS code. It then disables the login tabs and posts the
 * request on a background thread. That thread marshals every result back with Invoke, and it
 * re-enables the tabs on each path except a successful login or a thread abort. The switch list is
 * built from Config.CONFIG_INDEXES, highlights the current Config.CONFIG_INDEX, and hands the
 * chosen index to SwitchConfigIndexBtnClick.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using RainForms;


using Rain.Data;
using Rain.Conf;
using System.Drawing;
using Rain.Data.Login;
using Newtonsoft.Json;

namespace Rain.Login
{
    public partial class QRLoginForm : ShadowForm
    {
        #region pc登录

        /// <summary>
        /// Validation stops at the first failure: empty name, wrong name format, then empty
        /// password. Each failure shows its error label and returns before any network work, so the
        /// request is sent only when every check passes.
        /// </summary>
        private void PCLoginBtn_Click(object sender, EventArgs e)
        {
            // Both calls run before the dictionary lookup and validation below, which read
            // _loginInputParamsDic for the current mode.
            GetCurLoginParams();

            ClearPCLoginErrors();

            LoginParams loginParams = null;
            // With no entry for the current mode, loginParams stays null and the click does
            // nothing at all.
            if (_loginInputParamsDic.ContainsKey(CurLoginMode))
            {
                loginParams = _loginInputParamsDic[CurLoginMode];
            }
            if (loginParams != null)
            {
                if (string.IsNullOrEmpty(loginParams.name))
                {
                    // needCancel is true only for the phone, SMS and email modes; QR-code or
                    // unknown modes return before any label is touched.
                    bool needCancel = false;
                    switch (CurLoginMode)
                    {
                        case LoginMode.PhonePwd:
                        case LoginMode.SMSCode:
                            {
                                PCLogin_UserErrLabel.Text = global::RainData.Properties.Resources.String_LOGIN_ERRMSG_EMPTYPHONENUM;
                                needCancel = true;
                            }
                            break;
                        case LoginMode.EmailPwd:
                            {
                                PCLogin_UserErrLabel.Text = global::RainData.Properties.Resources.String_LOGIN_ERRMSG_EMPTYUSERNAME;
                                needCancel = true;
                            }
                            break;
                        case LoginMode.QRCode:
                        default:
                            {
                                return;
                            }
                    }
                    if (needCancel)
                    {
                        PCLogin_UserErrLabel.Visible = true;
                        // The label is right-aligned against the help button's left edge, so a
                        // longer message grows leftward; Width must already reflect the new Text
                        // for this to line up.
                        PCLogin_UserErrLabel.Left = PCLoginUsernameHelpBtn.Left - PCLogin_UserErrLabel.Width;
                    }

                    // The help icon turns red for an empty name in every mode that reaches here.
                    PCLoginUsernameHelpBtn.BackgroundImage = global::RainData.Properties.Resources.helpicon_red;
                    return;
                }
                else
                {
                    bool formatError = false;
                    switch (CurLoginMode)
                    {
                        case LoginMode.PhonePwd:
                        case LoginMode.SMSCode:
                            {
                                string palinPhoneNum = loginParams.name;
                                // An optional "+86" prefix is stripped before the length check, so
                                // "+8613912345678" becomes "13912345678" (11 characters, starting
                                // with '1') and passes.
                                if (palinPhoneNum.StartsWith("+86"))
                                {
                                    palinPhoneNum = palinPhoneNum.Substring(3);
                                }

                                // The digit loop also covers the first character, so a name passes
                                // only if it is exactly 11 ASCII digits starting with '1'.
                                if (palinPhoneNum.Length == 11 && palinPhoneNum[0] == '1')
                                {
                                    foreach (var c in palinPhoneNum)
                                    {
                                        if (c < '0' || c > '9')
                                        {
                                            formatError = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    formatError = true;
                                }
                            }
                            break;
                        case LoginMode.EmailPwd:
                            {
                                string palinEmail = loginParams.name;
                                // Only the first '@' is checked: it must not be the first or the
                                // last character. "a@b" passes, while "@b" (index 0) and "a@"
                                // (index equal to Length - 1) fail. Nothing after the '@' is
                                // checked further.
                                int atIndex = palinEmail.IndexOf('@');
                                if (atIndex <= 0 || atIndex >= palinEmail.Length - 1)
                                {
                                    formatError = true;
                                }
                            }
                            break;
                        case LoginMode.QRCode:
                        default:
                            {
                                return;
                            }
                    }
                    if (formatError)
                    {
                        PCLogin_UserErrLabel.Text = global::RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGFORMAT;
                        PCLogin_UserErrLabel.Visible = true;
                        PCLogin_UserErrLabel.Left = PCLoginUsernameHelpBtn.Left - PCLogin_UserErrLabel.Width;
                        PCLoginUsernameHelpBtn.BackgroundImage = global::RainData.Properties.Resources.helpicon_red;
                        return;
                    }
                }

                {
                    // The password check runs only after the name is valid, so at most one of the
                    // two error labels is set per click.
                    if (string.IsNullOrEmpty(loginParams.pwdStr))
                    {
                        PCLogin_PwdErrLabel.Text = global::RainData.Properties.Resources.String_LOGIN_ERRMSG_EMPTYPWD;
                        PCLogin_PwdErrLabel.Visible = true;
                        // The password error label is right-aligned to the password box's right
                        // edge.
                        PCLogin_PwdErrLabel.Left = LoginPasswordTextBox.Right - PCLogin_PwdErrLabel.Width;
                        return;
                    }


                    // Encryption errors can come back through the out parameter or be thrown; both
                    // end up in sysException and are reported the same way.
                    Exception sysException = null;
                    // pwd is cleared first, so a value left from an earlier attempt can never be
                    // sent if this attempt produces nothing.
                    loginParams.pwd = null;
                    // The key is this format filled with an account-derived tail, so the same
                    // password encrypts differently for different accounts.
                    const String LoginAESKeyFormat = "RainID{0}";
                    try
                    {
                        switch (CurLoginMode)
                        {
                            case LoginMode.PhonePwd:
                                {
                                    // Phone mode uses the name exactly as typed, including any
                                    // "+86" prefix, as the key tail, even though validation
                                    // stripped that prefix only for its own check.
                                    loginParams.pwd = Utils.GetEncryptString(loginParams.pwdStr, string.Format(LoginAESKeyFormat, loginParams.name), out sysException);
                                }
                                break;
                            case LoginMode.SMSCode:
                                {
                                    // SMS mode sends the typed code without encryption.
                                    loginParams.pwd = loginParams.pwdStr;
                                }
                                break;
                            case LoginMode.EmailPwd:
                                {
                                    string aesKeyTail = loginParams.name.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries)[0];
                                    aesKeyTail = aesKeyTail.Replace(".", "");
                                    loginParams.pwd = Utils.GetEncryptString(loginParams.pwdStr, string.Format(LoginAESKeyFormat, aesKeyTail), out sysException);
                                }
                                break;
                            case LoginMode.QRCode:
                            default:
                                {
                                    return;
                                }
                        }
                    }
                    catch (Exception encryptException)
                    {
                        // An error already reported through the out parameter takes precedence
                        // over one thrown afterwards.
                        if (sysException == null)
                        {
                            sysException = encryptException;
                        }
                    }
                    if (sysException != null)
                    {
                        // The exception text is shown in a modal box and the login is not
                        // attempted.
                        MessageBoxManager.Show_InvokeRequired(sysException.Message, global::RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }


                    // An empty result without an exception ends the click silently, with the UI
                    // left unlocked.
                    if (string.IsNullOrEmpty(loginParams.pwd))
                    {
                        return;
                    }

                    // The tabs stay disabled and the button shows the in-progress text until the
                    // background thread restores them.
                    PCLoginTabsPanel.Enabled = false;
                    PCLoginBtn.Text = global::RainData.Properties.Resources.String_LOGIN_BTNTEXT_LOGINGIN;


                    // The flag is reset before the thread starts, so an abort set during an
                    // earlier attempt does not suppress this attempt's result.
                    _pcLoginAborted = false;
                    try
                    {
                        // All UI work from this thread goes through this.Invoke, so the thread
                        // blocks until the UI thread has handled each update.
                        Thread pcLoginThread = new Thread(() =>
                        {
                            CallRet callRet = null;
                            try
                            {
                                var activeUser = Globals.ThisAddIn.ActiveUser;

                                callRet = Utils.PostJSON("/pc/login/verify_pwd_login_pc", activeUser.Cookie, loginParams, 8000, 0, 0, null, null);
                                // If the form is hidden or the attempt was aborted while the post
                                // was running, the response is ignored, but the tabs are still
                                // re-enabled below.
                                if (IsShow && !_pcLoginAborted)
                                {
                                    // successFromServer means the server gave a parseable OK
                                    // reply, whether that reply reports success or a business
                                    // error. Only a failed or null call leads to the generic
                                    // communication message.
                                    bool successFromServer = false;
                                    if (callRet != null)
                                    {
                                        if (callRet.OK)
                                        {
                                            LoginRet ret = new LoginRet();
                                            // PopulateObject fills a fresh LoginRet from the
                                            // response JSON; a parse failure throws into the outer
                                            // catch, which shows the communication-failure
                                            // message.
                                            JsonConvert.PopulateObject(callRet.Response, ret);
                                            if (ret.OK)
                                            {
                                                // ret.data is serialized back to JSON for
                                                // LoginSuccess. The return skips the re-enable
                                                // block, so the tabs stay disabled after a
                                                // successful login.
                                                Globals.ThisAddIn.LoginSuccess(null, JsonConvert.SerializeObject(ret.data), LoginID, false);
                                                return;
                                            }
                                            else
                                            {
                                                this.Invoke(new MethodInvoker(delegate
                                                {
                                                    try
                                                    {
                                                        // Each known status code maps to either the
                                                        // account-name label or the password label. Any
                                                        // other code shows the server's own message in a
                                                        // box.
                                                        switch (ret.status_code)
                                                        {
                                                            // These two codes reuse the wrong-format message on
                                                            // the name label, like local validation does.
                                                            case 300401:
                                                            case 300402:
                                                                {
                                                                    PCLogin_UserErrLabel.Text = global::RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGFORMAT;
                                                                    PCLogin_UserErrLabel.Visible = true;
                                                                    PCLogin_UserErrLabel.Left = PCLoginUsernameHelpBtn.Left - PCLogin_UserErrLabel.Width;
                                                                    PCLoginUsernameHelpBtn.BackgroundImage = global::RainData.Properties.Resources.helpicon_red;
                                                                }
                                                                break;

                                                            case 300409:
                                                                {
                                                                    PCLogin_UserErrLabel.Text = global::RainData.Properties.Resources.String_LOGIN_ERRMSG_NOACCOUNT;
                                                                    PCLogin_UserErrLabel.Visible = true;
                                                                    PCLogin_UserErrLabel.Left = PCLoginUsernameHelpBtn.Left - PCLogin_UserErrLabel.Width;
                                                                    PCLoginUsernameHelpBtn.BackgroundImage = global::RainData.Properties.Resources.helpicon_red;
                                                                }
                                                                break;

                                                            case 300404:
                                                            case 300405: // 验证码过期或无效
                                                                {
                                                                    PCLogin_PwdErrLabel.Text = global::RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGCODE;
                                                                    PCLogin_PwdErrLabel.Visible = true;
                                                                    // When the get-code link is visible (SMS layout),
                                                                    // the password error is right-aligned to the link;
                                                                    // otherwise it is right-aligned to the password box.
                                                                    if (PCLogin_GetVerifyCodeLabel.Visible)
                                                                    {
                                                                        PCLogin_PwdErrLabel.Left = PCLogin_GetVerifyCodeLabel.Left - PCLogin_PwdErrLabel.Width;
                                                                    }
                                                                    else
                                                                    {
                                                                        PCLogin_PwdErrLabel.Left = LoginPasswordTextBox.Right - PCLogin_PwdErrLabel.Width;
                                                                    }
                                                                }
                                                                break;
                                                            case 300410: // 密码错误
                                                                {
                                                                    PCLogin_PwdErrLabel.Text = global::RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGPWD;
                                                                    PCLogin_PwdErrLabel.Visible = true;
                                                                    if (PCLogin_GetVerifyCodeLabel.Visible)
                                                                    {
                                                                        PCLogin_PwdErrLabel.Left = PCLogin_GetVerifyCodeLabel.Left - PCLogin_PwdErrLabel.Width;
                                                                    }
                                                                    else
                                                                    {
                                                                        PCLogin_PwdErrLabel.Left = LoginPasswordTextBox.Right - PCLogin_PwdErrLabel.Width;
                                                                    }
                                                                } break;
                                                            // Show_InvokeRequired gets the form as owner here,
                                                            // unlike the pre-request encryption error, which is
                                                            // shown without one.
                                                            default:
                                                                {
                                                                    MessageBoxManager.Show_InvokeRequired(this, ret.Msg, global::RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                                } break;
                                                        }
                                                    }
                                                    catch
                                                    { }
                                                }));
                                            }

                                            // Setting this after a business error stops the
                                            // generic communication message from also appearing.
                                            successFromServer = true;
                                        }
                                    }
                                    if (!successFromServer)
                                    {
                                        // Each Invoke is wrapped because it throws if the form
                                        // handle has already gone away. Failures are swallowed so
                                        // the thread always reaches the re-enable step.
                                        try
                                        {
                                            this.Invoke(new MethodInvoker(delegate
                                            {
                                                try
                                                {
                                                    MessageBoxManager.Show_InvokeRequired(this, global::RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, global::RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                }
                                                catch { }
                                            }));
                                        }
                                        catch { }
                                    }
                                }
                            }
                            catch (ThreadAbortException)
                            {
                                // An aborted thread returns immediately, skipping the re-enable
                                // block.
                                return;
                            }
                            catch
                            {
                                // Any other exception (network, JSON, or LoginSuccess) shows the
                                // generic communication-failure message, then falls through to
                                // re-enable the UI.
                                try
                                {
                                    this.Invoke(new MethodInvoker(delegate
                                    {
                                        try
                                        {
                                            MessageBoxManager.Show_InvokeRequired(this, global::RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, global::RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        }
                                        catch { }
                                    }));
                                }
                                catch { }
                            }
                            // Re-enable step: reached after every handled outcome except a
                            // successful login or an abort, and it restores both the tabs and the
                            // button text.
                            try
                            {
                                this.Invoke(new MethodInvoker(delegate
                                {
                                    try
                                    {
                                        PCLoginTabsPanel.Enabled = true;
                                        PCLoginBtn.Text = global::RainData.Properties.Resources.String_LOGIN_BTNTEXT_LOGIN;
                                    }
                                    catch
                                    { }
                                }));
                            }
                            catch { }
                            return;
                        });  // 线程
                        // As a background thread, a pending login does not keep the process alive
                        // if the application exits.
                        pcLoginThread.IsBackground = true;
                        pcLoginThread.Start();
                    }
                    catch (Exception ex)
                    {
                        // Only thread creation or start failures land here. They are logged, and
                        // the tabs stay disabled because no thread will restore them.
                        Globals.ThisAddIn.log($"PCLoginBtn_Click thread Error: {ex.ToString()}", Definations.LogLevel.Error, null);
                    }
                }
            }
        }
        #endregion


        #region PC端没扫码的补救链接

        /// <summary>
        /// Clicks on the label are ignored while it is hidden. When visible, the contact panel
        /// replaces the resend button and connection error, and it is positioned so its bottom sits
        /// 14 pixels above the label.
        /// </summary>
        private void label_NoQRCodeHelp2_Click(object sender, EventArgs e)
        {
            if (label_NoQRCodeHelp2.Visible)
            {
                ReSendButton.Visible = false;
                ConnErrorLabel.Visible = false;
                panel_NoQRCodeContactCS.Visible = true;
                panel_NoQRCodeContactCS.Top = label_NoQRCodeHelp2.Top - panel_NoQRCodeContactCS.Height - 14;
            }
        }

        /// <summary>
        /// Reverses the help click and shows the resend button and connection error again, whatever
        /// their visibility was before the panel opened.
        /// </summary>
        private void btn_CloseNoQRCodeCS_Click(object sender, EventArgs e)
        {
            panel_NoQRCodeContactCS.Visible = false;
            ReSendButton.Visible = true;
            ConnErrorLabel.Visible = true;
        }

        #endregion


        #region 配置域 切换

        /// <summary>
        /// Safe to call from any thread: off the UI thread it re-invokes itself through Invoke, so
        /// the body always runs on the UI thread. All errors are swallowed.
        /// </summary>
        internal void ResetSwitchConfigIndexUI()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        ResetSwitchConfigIndexUI();
                    }));
                }
                else
                {
                    // When switching is disabled, the selector and its list are both hidden;
                    // otherwise the selector is shown with the list collapsed.
                    if (FuncStatus.SwitchRain)
                    {
                        SwitchConfigIndexPanel.Visible = true;
                        ConfigIndexListPanel.Visible = false;

                        CurServerNameLabel.Text = Config.PRODUCT_NAME;

                        // Chain layout: the switch label sits 18 pixels right of the product name,
                        // the arrow 3 pixels right of the label, and the panel ends 3 pixels past
                        // the arrow. This depends on the name label's Right having updated after
                        // the Text change above.
                        SwitchConfigIndexLabel.Left = CurServerNameLabel.Right + 18;
                        SwitchConfigIndexPicBox.Left = SwitchConfigIndexLabel.Right + 3;
                        SwitchConfigIndexPanel.Width = SwitchConfigIndexPicBox.Right + 3;
                        SwitchConfigIndexPicBox.Image = global::RainData.Properties.Resources.dropdown_blue;
                        SwitchConfigIndexPicBox.SizeMode = PictureBoxSizeMode.Zoom;

                        ResetTitlePic();

                        // The username help text is re-formatted with the current product name, so
                        // it follows a configuration switch.
                        PCLoginUsernameHelpLabel.Text = string.Format(global::RainData.Properties.Resources.String_LOGIN_USERNAMEHELPFORMAT, Config.PRODUCT_NAME);
                    }
                    else
                    {
                        SwitchConfigIndexPanel.Visible = false;
                        ConfigIndexListPanel.Visible = false;
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// Toggles the drop-down list; SwitchToPnl_MouseLeave also hides it when the pointer leaves
        /// the list.
        /// </summary>
        private void SwitchConfigIndexLabel_Click(object sender, EventArgs e)
        {
            try
            {
                if (ConfigIndexListPanel.Visible)
                {
                    ConfigIndexListPanel.Visible = false;
                }
                else
                {
                    ConfigIndexListPanel.Visible = true;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Rebuilds the list only when its control count differs from the number of configuration
        /// indexes; otherwise it relabels the existing rows in place. Indexes are sorted ascending,
        /// so row order follows index value, not the order in Config.CONFIG_INDEXES.
        /// </summary>
        private void InitSwitchConfigIndexList()
        {
            try
            {
                if (!FuncStatus.SwitchRain)
                {
                    return;
                }

                // SortedList.Add throws on a repeated key, so duplicate indexes end the method
                // through the outer catch with the list left unchanged. Indexes must be distinct.
                SortedList<int, int> sl = new SortedList<int, int>();

                foreach (int configIndex in Config.CONFIG_INDEXES)
                {
                    sl.Add(configIndex, configIndex);
                }
                IList<int> configIndexes = sl.Values;
                if (ConfigIndexListPanel.Controls.Count != configIndexes.Count)
                {
                    ConfigIndexListPanel.Controls.Clear();
                    // 10 is the height left when the index list is empty. Otherwise the height is
                    // recomputed after the rows are laid out.
                    ConfigIndexListPanel.Height = 10;
                    if (configIndexes.Count > 0)
                    {
                        // Rows start 5 pixels down, each is the label height plus 12, and they are
                        // separated by 1 pixel; the panel ends 4 pixels below the last row. With
                        // two 17-pixel labels: rows at 5–34 and 35–64, top ends at 65, and the
                        // height becomes 69.
                        int top = 5;
                        for (int i = 0; i < configIndexes.Count; i++)
                        {
                            Panel panel = new Panel();
                            panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                            panel.BackColor = ConfigIndexListPanel.BackColor;
                            panel.Width = ConfigIndexListPanel.Width - 2;
                            // Both the row panel and its label carry the index in Tag, so the
                            // hover and click handlers work whichever of the two receives the
                            // event.
                            panel.Tag = configIndexes[i];
                            panel.Location = new Point(1, top);
                            panel.Cursor = Cursors.Hand;

                            Label label = new Label();
                            label.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            label.BackColor = ConfigIndexListPanel.BackColor;
                            label.ForeColor = ConfigIndexListPanel.ForeColor;
                            label.Font = ConfigIndexListPanel.Font;
                            label.AutoSize = true;
                            label.Text = Config.productName(configIndexes[i]);
                            label.Tag = configIndexes[i];
                            label.Location = new Point(15, 6);
                            label.Cursor = Cursors.Hand;
                            panel.Controls.Add(label);

                            panel.Height = label.Height + 12;
                            ConfigIndexListPanel.Controls.Add(panel);

                            // Handlers are attached to both the row and its label because the
                            // label covers most of the row and takes the mouse events over it.
                            label.Click += SwitchToLbl_Click;
                            panel.Click += SwitchToLbl_Click;
                            panel.MouseEnter += SwitchToPnl_MouseEnter;
                            panel.MouseLeave += SwitchToPnl_MouseLeave;

                            label.MouseEnter += SwitchToPnl_MouseEnter;
                            label.MouseLeave += SwitchToPnl_MouseLeave;

                            top = panel.Bottom + 1;
                            // Only the current configuration index is drawn in the highlight
                            // colour.
                            if (configIndexes[i] == Config.CONFIG_INDEX)
                            {
                                label.ForeColor = this._highLightForeColor;
                            }
                        }

                        ConfigIndexListPanel.Height = top + 4;
                    }
                }
                else
                {
                    if (configIndexes.Count > 0)
                    {
                        for (int i = 0; i < configIndexes.Count; i++)
                        {
                            // The in-place path assumes controls and sorted indexes line up by
                            // position. Rows that are not panels with an int Tag are skipped
                            // without being relabelled.
                            Panel panel = ConfigIndexListPanel.Controls[i] as Panel;
                            if (panel != null && panel.Tag is int)
                            {
                                panel.Tag = configIndexes[i];

                                if (panel.Controls.Count > 0)
                                {
                                    Label label = panel.Controls[0] as Label;
                                    if (label != null && label.Tag is int)
                                    {
                                        label.Tag = configIndexes[i];
                                        label.Font = ConfigIndexListPanel.Font;
                                        label.Text = Config.productName(configIndexes[i]);
                                        // The colour is reset explicitly here because the current
                                        // index may have changed since the rows were built.
                                        if (configIndexes[i] == Config.CONFIG_INDEX)
                                        {
                                            label.ForeColor = this._highLightForeColor;
                                        }
                                        else
                                        {
                                            label.ForeColor = ConfigIndexListPanel.ForeColor;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Draws a 1-pixel grey border. Width - 1 and Height - 1 keep the right and bottom edges
        /// inside the client area, because DrawRectangle includes its far edges.
        /// </summary>
        private void ConfigIndexListPanel_Paint(object sender, PaintEventArgs e)
        {
            Panel pnl = sender as Panel;
            if (pnl != null && pnl.Visible)
            {
                e.Graphics.DrawRectangle(new Pen(Color.FromArgb(0xFF, 0x66, 0x66, 0x66)), 0, 0, pnl.Width - 1, pnl.Height - 1);
            }
        }

        /// <summary>
        /// Moving the pointer from a row onto its own label raises MouseLeave on the row even
        /// though the pointer is still over it. The bounds test therefore compares the real pointer
        /// position with the row's rectangle before removing the highlight.
        /// </summary>
        private void SwitchToPnl_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                if (ConfigIndexListPanel.Visible)
                {
                    Panel pnl = null;
                    Label label = null;
                    // A leave event from the list panel itself resolves no row; it only triggers
                    // the hide check below.
                    if (sender != this.ConfigIndexListPanel)
                    {
                        if (sender is Panel)
                        {
                            pnl = sender as Panel;
                            if (pnl.Controls.Count > 0)
                            {
                                label = pnl.Controls[0] as Label;
                            }
                        }
                        else if (sender is Label)
                        {
                            label = sender as Label;
                            pnl = label.Parent as Panel;
                        }
                    }
                    // The pointer is converted to the list's client coordinates, the same space as
                    // the rows' Left/Top/Right/Bottom, so the row test and the list test below
                    // both compare like with like.
                    Point pt = this.ConfigIndexListPanel.PointToClient(MousePosition);

                    if (pnl != null)
                    {
                        if (pt.X < pnl.Left || pt.Y < pnl.Top || pt.X >= pnl.Right || pt.Y >= pnl.Bottom)
                        {
                            pnl.BackColor = ConfigIndexListPanel.BackColor;
                            if (label != null)
                            {
                                // On un-hover, the current configuration index goes back to the
                                // highlight colour and the others go back to the list colour.
                                if ((int)label.Tag == Config.CONFIG_INDEX)
                                {
                                    label.ForeColor = this._highLightForeColor;
                                }
                                else
                                {
                                    label.ForeColor = ConfigIndexListPanel.ForeColor;
                                }
                                label.BackColor = ConfigIndexListPanel.BackColor;
                            }
                        }
                    }
                    // The list closes once the pointer is outside its client rectangle. Leaving a
                    // row for a neighbouring row keeps the list open.
                    if (pt.X < 0 || pt.Y < 0 || pt.X >= this.ConfigIndexListPanel.Width || pt.Y >= this.ConfigIndexListPanel.Height)
                    {
                        ConfigIndexListPanel.Visible = false;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// The row and its label are highlighted together whichever of the two raised the event, so
        /// the whole row looks hovered.
        /// </summary>
        private void SwitchToPnl_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                Panel pnl = null;
                Label label = null;
                if (sender is Panel)
                {
                    pnl = sender as Panel;
                    if (pnl.Controls.Count > 0)
                    {
                        label = pnl.Controls[0] as Label;
                    }
                }
                else if (sender is Label)
                {
                    label = sender as Label;
                    pnl = label.Parent as Panel;
                }
                if (pnl != null)
                {
                    pnl.BackColor = _highLightBackColor;
                }
                if (label != null)
                {
                    label.ForeColor = this._highLightForeColor;
                    label.BackColor = _highLightBackColor;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Resolves the row and its label from either sender, then acts only when the label's Tag
        /// holds an index from 0 to 17; other values leave the list open and unchanged.
        /// </summary>
        private void SwitchToLbl_Click(object sender, EventArgs e)
        {
            try
            {
                Panel pnl = null;
                Label label = null;
                if (sender is Panel)
                {
                    pnl = sender as Panel;
                    if (pnl.Controls.Count > 0)
                    {
                        label = pnl.Controls[0] as Label;
                    }
                }
                else if (sender is Label)
                {
                    label = sender as Label;
                    pnl = label.Parent as Panel;
                }
                if (label != null && label.Tag is int)
                {
                    int switchToIndex = (int)label.Tag;
                    if (switchToIndex >= 0 && switchToIndex <= 17)
                    {
                        // First every row's label colour is reset, so only the clicked row ends up
                        // highlighted as the new selection.
                        for (int i = 0; i < this.ConfigIndexListPanel.Controls.Count; i++)
                        {
                            Panel pnlChild = this.ConfigIndexListPanel.Controls[i] as Panel;
                            if (pnlChild != null && pnlChild.Tag is int)
                            {
                                if (pnlChild.Controls.Count > 0)
                                {
                                    Label lblChild = pnlChild.Controls[0] as Label;
                                    if (lblChild != null && lblChild.Tag is int)
                                    {
                                        lblChild.ForeColor = ConfigIndexListPanel.ForeColor;
                                    }
                                }
                            }
                        }
                        label.ForeColor = this._highLightForeColor;
                        // The hover background is cleared, because the list is hidden before any
                        // MouseLeave can restore it.
                        label.BackColor = ConfigIndexListPanel.BackColor;
                        if (pnl != null)
                        {
                            pnl.BackColor = ConfigIndexListPanel.BackColor;
                        }

                        ConfigIndexListPanel.Visible = false;


                        // The switch runs after the list is closed and recoloured. That call may
                        // still cancel the switch or return without changing anything.
                        SwitchConfigIndexBtnClick(switchToIndex);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Selecting the current index does nothing. While logged in, a confirmation dialog must
        /// return OK before switching; when logged out, the switch happens without asking.
        /// </summary>
        private void SwitchConfigIndexBtnClick(int newIndex)
        {
            try
            {
                if (newIndex == Config.CONFIG_INDEX)
                {
                    return;
                }

                bool shouldSwitch = true;
                if (Globals.ThisAddIn.IsLogin)
                {
                    SwitchEnvCheckForm form = new SwitchEnvCheckForm();
                    if (form.ShowDialog() != DialogResult.OK)
                    {
                        shouldSwitch = false;
                    }
                }
                if (shouldSwitch)
                {
                    this.Cursor = Cursors.WaitCursor;
                    try
                    {
                        // The flag is set before the switch call so it is already true when the
                        // switch runs.
                        _firstShow_QRCode = true;
                        Globals.ThisAddIn.SwitchConfigIndex(newIndex, false);
                    }
                    catch { }
                    // The inner catch makes sure the cursor is restored even if the switch throws.
                    this.Cursor = Cursors.Default;
                }
            }
            catch
            { }
        }
        #endregion



        /// <summary>
        /// Refreshes the remembered-user area first, then starts the connection using the fixed
        /// initial QR step interval.
        /// </summary>
        internal void ResetAndConnect(int delay = 1000)
        {
            this.InitRememberedUserUI();
            this.Connect(INITQRCODESTEPINTERVAL);
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created components and may be null when none were
            // created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
