/*
 * Manages the login form's three credential tabs (phone and password, phone and SMS code, email
 * and password) and the QR-code tab. The PC tabs share one username box and one password box. Each
 * PC tab keeps its own LoginParams in _loginInputParamsDic, keyed by LoginMode. GetCurLoginParams
 * saves the boxes into the entry for the current mode, and SwitchLoginTab then changes
 * CurLoginMode and refills the boxes from the new mode's entry or with hint text. Whether a box
 * shows its hint is tracked only by its foreground colour (InputForeColor_Tips versus
 * InputForeColor_Input), and the enter, leave, text and colour handlers keep that colour, the
 * masking and the login button's enabled state in step. The SMS tab requests a code on a
 * background thread and runs a timer countdown through _lastGettingCodeTime, RegainCodeCountDown
 * and ResetRegainCodeLabel.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

namespace Rain.Login
{
    public partial class QRLoginForm : RainForms.ShadowForm
    {
        #region input values during login process
        /// <summary>
        /// Copies what the two shared boxes hold into the LoginParams for CurLoginMode, creating
        /// that entry on first use; it does nothing in QR mode. Because it reads CurLoginMode,
        /// callers must run it before changing the mode, or the old tab's input would be filed
        /// under the new tab.
        /// </summary>
        private void GetCurLoginParams()
        {
            // QR mode has no text inputs, so no entry is created or updated for it.
            if(CurLoginMode != LoginMode.QRCode)
            {
                LoginParams curParams = null;
                if (_loginInputParamsDic.ContainsKey(CurLoginMode))
                {
                    curParams = _loginInputParamsDic[CurLoginMode];
                }

                // A missing key and a stored null both land here, and both get a fresh entry.
                if (curParams == null)
                {
                    // The type string is set only when the entry is created and is not changed
                    // later; a mode outside the three PC modes gets no entry, and the method then
                    // stores nothing.
                    string typeStr = null;
                    switch (CurLoginMode)
                    {
                        case LoginMode.PhonePwd:
                            typeStr = "PP";
                            break;
                        case LoginMode.SMSCode:
                            typeStr = "PC";
                            break;
                        case LoginMode.EmailPwd:
                            typeStr = "E";
                            break;
                        default:
                            typeStr = null;
                            break;
                    }

                    if (typeStr != null)
                    {
                         curParams = new LoginParams();
                        curParams.type = typeStr;
                        // The entry is put in the dictionary before it is filled, so later calls
                        // find and update this same object.
                        _loginInputParamsDic[CurLoginMode] = curParams;
                    }
                }

                if (curParams != null)
                {
                    // A box showing its hint is recognised by foreground colour, comparing only
                    // the red channel, so InputForeColor_Tips and InputForeColor_Input must differ
                    // in red for this test to work. Hint text is stored as an empty name, never as
                    // the hint string.
                    if (LoginUsernameTextBox.ForeColor.R == InputForeColor_Tips.R)
                    {
                        curParams.name = "";
                    }
                    else
                    {
                        // name is overwritten only when it differs, so an unchanged box leaves the
                        // entry as it was.
                        if(curParams.name != LoginUsernameTextBox.Text)
                        {
                            curParams.name = LoginUsernameTextBox.Text;
                        }
                    }

                    // Same colour test for the password box; a hint empties both pwdStr and pwd.
                    if (LoginPasswordTextBox.ForeColor.R == InputForeColor_Tips.R)
                    {
                        curParams.pwdStr = "";
                        curParams.pwd = "";
                    }
                    else
                    {
                        // pwd is emptied whenever the typed text differs from the stored pwdStr
                        // and kept when it matches, so a stored pwd only lasts as long as the text
                        // it was paired with.
                        if (curParams.pwdStr != LoginPasswordTextBox.Text)
                        {
                            curParams.pwdStr = LoginPasswordTextBox.Text;
                            curParams.pwd = "";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hides both inline error labels and restores the blue help icon; used on tab switches and
        /// before a new code request, so errors from another mode or an earlier attempt do not stay
        /// visible.
        /// </summary>
        private void ClearPCLoginErrors()
        {
            ClearPCLoginErrors_Username();
            ClearPCLoginErrors_Password();
        }
        
        private void ClearPCLoginErrors_Password()
        {
            this.PCLogin_PwdErrLabel.Visible = false;
        }
        /// <summary>
        /// The help icon turns red alongside a username error (see
        /// PCLogin_GetVerifyCodeLabel_Click), so hiding that error also puts the blue icon back.
        /// </summary>
        private void ClearPCLoginErrors_Username()
        {
            this.PCLogin_UserErrLabel.Visible = false;
            this.PCLoginUsernameHelpBtn.BackgroundImage = RainData.Properties.Resources.helpicon_blue;
        }

        /// <summary>
        /// Shows the right panel for mode. Only when mode differs from CurLoginMode does it save
        /// the old tab's input, restyle the tab labels, move the selection mark and refill the
        /// shared boxes. Calling it with the current mode only corrects panel visibility, plus a
        /// countdown refresh on the SMS tab. Any mode other than the three PC modes falls through
        /// to the QR branch.
        /// </summary>
        private void SwitchLoginTab(LoginMode mode)
        {
            switch (mode)
            {
                case LoginMode.PhonePwd:
                    // Panel visibility is checked separately from the mode test, so showing the PC
                    // panel works even when the mode already matches.
                    if (!this.PCLoginPanel.Visible)
                    {
                        this.PCLoginPanel.Visible = true;
                        this.QRCodePanel.Visible = false;
                    }

                    if (this.CurLoginMode != mode)
                    {
                        // Must come before CurLoginMode is reassigned below, because it saves the
                        // boxes under the mode being left.
                        GetCurLoginParams();

                        this.ClearPCLoginErrors();
                        // The highlight colour marks the chosen tab; the other two get the normal
                        // colour.
                        this.labelTab_PhonePwd.ForeColor = LoginTabColor_Hightlight;
                        this.labelTab_SMSCode.ForeColor = LoginTabColor_Normal;
                        this.labelTab_EmailPwd.ForeColor = LoginTabColor_Normal;
                        this.PCLogin_GetVerifyCodeLabel.Visible = false;

                        // The mark is half the label's width and offset by a quarter of it, which
                        // centres it under the tab. Example: a label at Left 100 with Width 80
                        // gives a mark 40 wide at Left 120, spanning 120 to 160 around the label's
                        // centre at 140.
                        this.LoginTypeSelectedTabMarkPicBox.Width = this.labelTab_PhonePwd.Width / 2;
                        this.LoginTypeSelectedTabMarkPicBox.Left = this.labelTab_PhonePwd.Width / 4 + this.labelTab_PhonePwd.Left;
                        // Masking is set here and then set again below, depending on whether a
                        // saved password or the hint ends up in the box.
                        this.LoginPasswordTextBox.UseSystemPasswordChar = true;
                        this.CurLoginMode = mode;

                        LoginParams _curLoginParams = null;
                        if (_loginInputParamsDic.ContainsKey(CurLoginMode))
                        {
                            _curLoginParams = _loginInputParamsDic[CurLoginMode];
                        }
                        // With a saved entry, each box shows the saved value in input colour, or
                        // the hint in tip colour if that value is empty.
                        if (_curLoginParams != null)
                        {
                            if (!string.IsNullOrEmpty(_curLoginParams.name))
                            {
                                this.LoginUsernameTextBox.ForeColor = InputForeColor_Input;
                                this.LoginUsernameTextBox.Text = _curLoginParams.name;
                            }
                            else
                            {
                                this.LoginUsernameTextBox.ForeColor = InputForeColor_Tips;
                                // A focused box is left empty instead of showing the hint, because
                                // its Enter handler has already run and will not run again to
                                // clear the hint.
                                if (this.LoginUsernameTextBox.Focused)
                                    this.LoginUsernameTextBox.Text = "";
                                else
                                    this.LoginUsernameTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTPHONE;
                            }
                            if (!string.IsNullOrEmpty(_curLoginParams.pwdStr))
                            {
                                this.LoginPasswordTextBox.ForeColor = InputForeColor_Input;
                                this.LoginPasswordTextBox.Text = _curLoginParams.pwdStr;
                                this.LoginPasswordTextBox.UseSystemPasswordChar = true;
                            }
                            else
                            {
                                this.LoginPasswordTextBox.ForeColor = InputForeColor_Tips;
                                if (this.LoginPasswordTextBox.Focused)
                                    this.LoginPasswordTextBox.Text = "";
                                else
                                    this.LoginPasswordTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTPWD;
                                // Masking is turned off while the hint is shown so the hint stays
                                // readable; LoginPasswordTextBox_Enter turns it back on.
                                this.LoginPasswordTextBox.UseSystemPasswordChar = false;
                            }

                        }
                        else
                        {
                            // No entry exists yet for this mode, so both boxes get their hints in
                            // tip colour.
                            this.LoginUsernameTextBox.ForeColor = InputForeColor_Tips;
                            if (this.LoginUsernameTextBox.Focused)
                                this.LoginUsernameTextBox.Text = "";
                            else
                                this.LoginUsernameTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTPHONE;
                            this.LoginPasswordTextBox.ForeColor = InputForeColor_Tips;
                            if (this.LoginPasswordTextBox.Focused)
                                this.LoginPasswordTextBox.Text = "";
                            else
                                this.LoginPasswordTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTPWD;
                            this.LoginPasswordTextBox.UseSystemPasswordChar = false;
                        }
                    }
                    break;
                // Works like the phone-password branch, except that the second box holds a
                // verification code. It is never masked, its hint is the code hint, and the
                // get-code label is shown.
                case LoginMode.SMSCode:
                    if (!this.PCLoginPanel.Visible)
                    {
                        this.PCLoginPanel.Visible = true;
                        this.QRCodePanel.Visible = false;
                    }

                    if (this.CurLoginMode != mode)
                    {
                        GetCurLoginParams();

                        this.ClearPCLoginErrors();
                        this.labelTab_PhonePwd.ForeColor = LoginTabColor_Normal;
                        this.labelTab_SMSCode.ForeColor = LoginTabColor_Hightlight;
                        this.labelTab_EmailPwd.ForeColor = LoginTabColor_Normal;
                        this.PCLogin_GetVerifyCodeLabel.Visible = true;

                        this.LoginTypeSelectedTabMarkPicBox.Width = this.labelTab_SMSCode.Width / 2;
                        this.LoginTypeSelectedTabMarkPicBox.Left = this.labelTab_SMSCode.Width / 4 + this.labelTab_SMSCode.Left;
                        // The code box stays unmasked in SMS mode, whether it shows a saved code
                        // or the hint.
                        this.LoginPasswordTextBox.UseSystemPasswordChar = false;
                        this.CurLoginMode = mode;

                        LoginParams _curLoginParams = null;
                        if (_loginInputParamsDic.ContainsKey(CurLoginMode))
                        {
                            _curLoginParams = _loginInputParamsDic[CurLoginMode];
                        }

                        this.LoginPasswordTextBox.UseSystemPasswordChar = false;
                        if (_curLoginParams != null)
                        {
                            if (!string.IsNullOrEmpty(_curLoginParams.name))
                            {
                                this.LoginUsernameTextBox.ForeColor = InputForeColor_Input;
                                this.LoginUsernameTextBox.Text = _curLoginParams.name;
                            }
                            else
                            {
                                this.LoginUsernameTextBox.ForeColor = InputForeColor_Tips;
                                if (this.LoginUsernameTextBox.Focused)
                                    this.LoginUsernameTextBox.Text = "";
                                else
                                    this.LoginUsernameTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTPHONE;
                            }
                            if (!string.IsNullOrEmpty(_curLoginParams.pwdStr))
                            {
                                this.LoginPasswordTextBox.ForeColor = InputForeColor_Input;
                                this.LoginPasswordTextBox.Text = _curLoginParams.pwdStr;
                            }
                            else
                            {
                                this.LoginPasswordTextBox.ForeColor = InputForeColor_Tips;
                                if (this.LoginPasswordTextBox.Focused)
                                    this.LoginPasswordTextBox.Text = "";
                                else
                                    this.LoginPasswordTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTVERIFYCODE;
                            }
                        }
                        else
                        {
                            this.LoginUsernameTextBox.ForeColor = InputForeColor_Tips;
                            if (this.LoginUsernameTextBox.Focused)
                                this.LoginUsernameTextBox.Text = "";
                            else
                                this.LoginUsernameTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTPHONE;

                            this.LoginPasswordTextBox.ForeColor = InputForeColor_Tips;
                            if (this.LoginPasswordTextBox.Focused)
                                this.LoginPasswordTextBox.Text = "";
                            else
                                this.LoginPasswordTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTVERIFYCODE;
                        }
                    }

                    // Runs even when the SMS tab was already selected, so coming back to it
                    // restarts the countdown display if a code was requested recently.
                    this.RefreashSMSCodeCountdown();
                    break;
                // Works like the phone-password branch, but the username box uses the email hint.
                case LoginMode.EmailPwd:
                    if (!this.PCLoginPanel.Visible)
                    {
                        this.PCLoginPanel.Visible = true;
                        this.QRCodePanel.Visible = false;
                    }

                    if (this.CurLoginMode != mode)
                    {
                        GetCurLoginParams();

                        this.ClearPCLoginErrors();
                        this.labelTab_PhonePwd.ForeColor = LoginTabColor_Normal;
                        this.labelTab_SMSCode.ForeColor = LoginTabColor_Normal;
                        this.labelTab_EmailPwd.ForeColor = LoginTabColor_Hightlight;
                        this.PCLogin_GetVerifyCodeLabel.Visible = false;

                        this.LoginTypeSelectedTabMarkPicBox.Width = this.labelTab_EmailPwd.Width / 2;
                        this.LoginTypeSelectedTabMarkPicBox.Left = this.labelTab_EmailPwd.Width / 4 + this.labelTab_EmailPwd.Left;
                        this.LoginPasswordTextBox.UseSystemPasswordChar = true;
                        this.CurLoginMode = mode;

                        LoginParams _curLoginParams = null;
                        if (_loginInputParamsDic.ContainsKey(CurLoginMode))
                        {
                            _curLoginParams = _loginInputParamsDic[CurLoginMode];
                        }

                        if (_curLoginParams != null)
                        {
                            if (!string.IsNullOrEmpty(_curLoginParams.name))
                            {
                                this.LoginUsernameTextBox.ForeColor = InputForeColor_Input;
                                this.LoginUsernameTextBox.Text = _curLoginParams.name;
                            }
                            else
                            {
                                this.LoginUsernameTextBox.ForeColor = InputForeColor_Tips;
                                if (this.LoginUsernameTextBox.Focused)
                                    this.LoginUsernameTextBox.Text = "";
                                else
                                    this.LoginUsernameTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTEMAIL;
                            }
                            if (!string.IsNullOrEmpty(_curLoginParams.pwdStr))
                            {
                                this.LoginPasswordTextBox.ForeColor = InputForeColor_Input;
                                this.LoginPasswordTextBox.Text = _curLoginParams.pwdStr;
                                this.LoginPasswordTextBox.UseSystemPasswordChar = true;
                            }
                            else
                            {
                                this.LoginPasswordTextBox.ForeColor = InputForeColor_Tips;
                                if (this.LoginPasswordTextBox.Focused)
                                    this.LoginPasswordTextBox.Text = "";
                                else
                                    this.LoginPasswordTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTPWD;
                                this.LoginPasswordTextBox.UseSystemPasswordChar = false;
                            }
                        }
                        else
                        {
                            this.LoginUsernameTextBox.ForeColor = InputForeColor_Tips;
                            if (this.LoginUsernameTextBox.Focused)
                                this.LoginUsernameTextBox.Text = "";
                            else
                                this.LoginUsernameTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTEMAIL;
                            this.LoginPasswordTextBox.ForeColor = InputForeColor_Tips;
                            if (this.LoginPasswordTextBox.Focused)
                                this.LoginPasswordTextBox.Text = "";
                            else
                                this.LoginPasswordTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTPWD;
                            this.LoginPasswordTextBox.UseSystemPasswordChar = false;
                        }
                    }
                    break;

                // Handles QR mode and any unlisted mode. The PC inputs are not saved on this path,
                // and Connect(0) is called only when the mode actually changes, so repeated clicks
                // do not call it again.
                case LoginMode.QRCode:
                default:
                    if (this.PCLoginPanel.Visible)
                    {
                        this.PCLoginPanel.Visible = false;
                        this.QRCodePanel.Visible = true;
                    }

                    if(this.CurLoginMode != LoginMode.QRCode)
                    {
                        this.CurLoginMode = LoginMode.QRCode;
                        this.Connect(0);
                    }
                    break;
            }
        }

        /// <summary>
        /// If fewer than RegainCodeCountDownTotal seconds have passed since the last code request,
        /// the timer fires at once (due time 0) and then every RegainCodeCountDownInterval, so the
        /// label shows the remaining seconds immediately. With _lastGettingCodeTime at
        /// DateTime.MinValue, the elapsed time is huge and nothing is started.
        /// </summary>
        private void RefreashSMSCodeCountdown()
        {
            if ((DateTime.UtcNow - _lastGettingCodeTime).TotalSeconds < RegainCodeCountDownTotal)
            {
                RegainCodeCountDown.Change(0, RegainCodeCountDownInterval);
            }
        }

        /// <summary>
        /// Each tab click handler moves focus to the selection mark and then switches tab.
        /// </summary>
        private void labelTab_PhonePwd_Click(object sender, EventArgs e)
        {
            this.LoginTypeSelectedTabMarkPicBox.Focus();
            SwitchLoginTab(LoginMode.PhonePwd);
        }
        
        private void labelTab_PhoneCode1_Click(object sender, EventArgs e)
        {
            this.LoginTypeSelectedTabMarkPicBox.Focus();
            SwitchLoginTab(LoginMode.SMSCode);
        }

        private void labelTab_EmailPwd_Click(object sender, EventArgs e)
        {
            this.LoginTypeSelectedTabMarkPicBox.Focus();
            SwitchLoginTab(LoginMode.EmailPwd);
        }
        

        /// <summary>
        /// The four change handlers all re-run CanLogin because both text and colour feed the
        /// decision, and hint swaps change both.
        /// </summary>
        private void LoginUsernameTextBox_TextChanged(object sender, EventArgs e)
        {
            this.PCLoginBtn.Enabled = this.CanLogin();
        }
        
        private void LoginPasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            this.PCLoginBtn.Enabled = this.CanLogin();
        }
        
        private void LoginUsernameTextBox_ForeColorChanged(object sender, EventArgs e)
        {
            this.PCLoginBtn.Enabled = this.CanLogin();
        }
        
        private void LoginPasswordTextBox_ForeColorChanged(object sender, EventArgs e)
        {
            this.PCLoginBtn.Enabled = this.CanLogin();
        }

        /// <summary>
        /// Allows login only when both boxes hold real input (input colour, again compared by red
        /// channel only), the username is not empty, and the second box has at least six
        /// characters. Example: "12345" keeps the button disabled and "123456" enables it. The
        /// six-character minimum applies to SMS codes as well.
        /// </summary>
        private bool CanLogin()
        {
            if (this.LoginUsernameTextBox.ForeColor.R == InputForeColor_Input.R
                && !string.IsNullOrEmpty(this.LoginUsernameTextBox.Text)
                && this.LoginPasswordTextBox.ForeColor.R == InputForeColor_Input.R
                && this.LoginPasswordTextBox.Text != null && this.LoginPasswordTextBox.Text.Length >= 6)
            {
                return true;
            }
            else
            {
                return false;
            }            
        }

        /// <summary>
        /// Enter with no modifiers acts as a click on the login button, but only while CanLogin has
        /// left the button enabled; Handled stops further processing of the key.
        /// </summary>
        private void PCLoginTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && e.Modifiers == Keys.None && this.PCLoginBtn.Enabled)
            {
                e.Handled = true;
                this.PCLoginBtn_Click(this.PCLoginBtn, new EventArgs()); 
            }
        }

        //Login inputs
        private void LoginUsernameTextBox_Enter(object sender, EventArgs e)
        {
            // Clears the username error first, then replaces a showing hint with an empty box in
            // input colour.
            this.ClearPCLoginErrors_Username();
            if (this.LoginUsernameTextBox.ForeColor.R == InputForeColor_Tips.R)
            {
                this.LoginUsernameTextBox.Text = "";
                this.LoginUsernameTextBox.ForeColor = InputForeColor_Input;
            }
        }

        /// <summary>
        /// If the box is empty on leaving, it gets the hint for the current mode in tip colour, so
        /// CanLogin sees it as unfilled. In QR mode no hint matches, so the text stays empty
        /// although the colour still changes.
        /// </summary>
        private void LoginUsernameTextBox_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.LoginUsernameTextBox.Text))
            {
                switch (CurLoginMode)
                {
                    case LoginMode.PhonePwd:
                    case LoginMode.SMSCode:
                        this.LoginUsernameTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTPHONE;
                        break;
                    case LoginMode.EmailPwd:
                        this.LoginUsernameTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTEMAIL;
                        break;
                }
                this.LoginUsernameTextBox.ForeColor = InputForeColor_Tips;
            }
        }

        /// <summary>
        /// Clears the second box's error. If the hint was showing, it empties the box and sets
        /// masking by mode: masked for passwords, plain for SMS codes.
        /// </summary>
        private void LoginPasswordTextBox_Enter(object sender, EventArgs e)
        {
            this.ClearPCLoginErrors_Password();
            if (this.LoginPasswordTextBox.ForeColor.R == InputForeColor_Tips.R)
            {
                this.LoginPasswordTextBox.Text = "";
                this.LoginPasswordTextBox.ForeColor = InputForeColor_Input;
                switch (CurLoginMode)
                {
                    case LoginMode.PhonePwd:
                    case LoginMode.EmailPwd:
                        this.LoginPasswordTextBox.UseSystemPasswordChar = true;
                        break;

                    case LoginMode.SMSCode:
                        this.LoginPasswordTextBox.UseSystemPasswordChar = false;
                        break;
                    
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// If the box is empty on leaving, the mode's hint is shown unmasked in tip colour; the
        /// Enter handler above restores masking.
        /// </summary>
        private void LoginPasswordTextBox_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.LoginPasswordTextBox.Text))
            {
                switch (CurLoginMode)
                {
                    case LoginMode.PhonePwd:
                    case LoginMode.EmailPwd:
                        this.LoginPasswordTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTPWD;
                        break;

                    case LoginMode.SMSCode:
                        this.LoginPasswordTextBox.Text = RainData.Properties.Resources.String_LOGIN_INPUTVERIFYCODE;
                        break;

                      default:
                        break;
                }
                this.LoginPasswordTextBox.UseSystemPasswordChar = false;
                this.LoginPasswordTextBox.ForeColor = InputForeColor_Tips;
            }
        }

        //PC Login username help tip
        private void PCLoginUsernameHelpBtn_MouseEnter(object sender, EventArgs e)
        {
            // The help panel is visible only while the pointer is over the help button.
            this.PCLoginUsernameHelpPanel.Visible = true;
        }

        private void PCLoginUsernameHelpBtn_MouseLeave(object sender, EventArgs e)
        {
            this.PCLoginUsernameHelpPanel.Visible = false;
        }

        /// <summary>
        /// Draws a one-pixel grey border. Width - 1 and Height - 1 are needed because DrawRectangle
        /// covers width + 1 pixels, so the full sizes would put the right and bottom edges outside
        /// the panel.
        /// </summary>
        private void PCLoginUsernameHelpPanel_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(255, 200, 200, 200)), 0, 0, PCLoginUsernameHelpPanel.Width - 1, PCLoginUsernameHelpPanel.Height - 1);
        }

        /// <summary>
        /// Requests an SMS code for the number in the username box. Outside the countdown window,
        /// it checks the number on the UI thread, starts the countdown and posts the request on a
        /// background thread. Inside the window, it only refreshes the countdown display.
        /// </summary>
        private void PCLogin_GetVerifyCodeLabel_Click(object sender, EventArgs e)
        {
            // Ignored unless the SMS tab is both current and visible.
            if (this.CurLoginMode != LoginMode.SMSCode || !this.PCLoginPanel.Visible)
                return;
            
            // _lastGettingCodeTime is in UTC, and DateTime.MinValue, which is set when a request
            // is abandoned, always counts as outside the window.
            if ((DateTime.UtcNow - _lastGettingCodeTime).TotalSeconds > RegainCodeCountDownTotal)//not in countdown duration, start geting code
            {
                // Saves the current box contents first, so curParams below reflects what is typed
                // now, with a showing hint stored as an empty name.
                this.GetCurLoginParams();
                this.ClearPCLoginErrors();
                LoginParams curParams = null;
                if (_loginInputParamsDic.ContainsKey(this.CurLoginMode))
                {
                    curParams = _loginInputParamsDic[this.CurLoginMode];
                }

                // An empty name shows the empty-number error. Setting Left to the help button's
                // Left minus the label's Width puts the label's right edge against the button, and
                // the icon turns red.
                if (curParams == null || string.IsNullOrEmpty(curParams.name))
                {
                    this.PCLogin_UserErrLabel.Text = RainData.Properties.Resources.String_LOGIN_ERRMSG_EMPTYPHONENUM;
                    this.PCLogin_UserErrLabel.Visible = true;

                    this.PCLogin_UserErrLabel.Left = this.PCLoginUsernameHelpBtn.Left - this.PCLogin_UserErrLabel.Width;
                     this.PCLoginUsernameHelpBtn.BackgroundImage = RainData.Properties.Resources.helpicon_red;
                    return;
                }

                // An optional "+86" prefix is dropped, and the rest must be exactly 11 characters
                // long, start with '1' and contain only the digits 0 to 9. Example:
                // "+8613812345678" becomes "13812345678" and passes, while "1381234567" (10
                // digits) or "1381234567x" fails. The stripped form is used only for this check;
                // the request sends curParams.name unchanged.
                bool wrongFormat = false;
                string number = curParams.name;
                if (number.StartsWith("+86"))
                {
                    number = number.Substring(3);
                }

                if (number.Length == 11 && number[0] == '1')
                {
                    foreach (char c in number)
                    {
                        if (c < '0' || c > '9')
                        {
                            wrongFormat = true;
                            break;
                        }
                    }
                }
                else
                {
                    wrongFormat = true;
                }

                // Same error placement and red icon as the empty-number case, with the
                // wrong-format text.
                if (wrongFormat)
                {
                    this.PCLogin_UserErrLabel.Text = RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGFORMAT;
                    this.PCLogin_UserErrLabel.Visible = true;
                    this.PCLogin_UserErrLabel.Left = this.PCLoginUsernameHelpBtn.Left - this.PCLogin_UserErrLabel.Width;
                     this.PCLoginUsernameHelpBtn.BackgroundImage = RainData.Properties.Resources.helpicon_red;
                    return;
                }


                // The countdown starts before the request is sent: the label is greyed, the start
                // time is recorded, and the timer's first tick comes one interval later.
                this.PCLogin_GetVerifyCodeLabel.ForeColor = GetCodeLabelForeColor_Disabled;
                this._lastGettingCodeTime = DateTime.UtcNow;
                this.RegainCodeCountDown.Change(RegainCodeCountDownInterval, RegainCodeCountDownInterval);

                // Cleared before the thread starts; the thread reads it after the request returns,
                // and if it is set by then, the result is discarded and the label reset.
                this._pcLoginAborted = false;
                // Moves focus to the code box, whose Enter handler clears its hint.
                this.LoginPasswordTextBox.Focus();
                try
                {
                    // The HTTP call runs off the UI thread, and every UI update from it goes
                    // through Invoke. Those calls sit inside try/catch because Invoke throws once
                    // the form's handle no longer exists.
                    Thread thread = new Thread(
                        new ThreadStart(
                            () =>
                            {
                                Rain.Data.CallRet ret = null;
                                try
                                {
                                    var n = Globals.ThisAddIn.ActiveUser;
                                    // curParams is captured by the lambda and read on the
                                    // background thread; the body sends the number as typed,
                                    // appver and the current culture name.
                                    ret = Utils.PostJSON("/pc/login/send_sms_login_code",
                                                         Globals.ThisAddIn.ActiveUser.Cookie,
                                                         new
                                                         {
                                                             number = curParams.name,
                                                             appver = "5.7",
                                                             lang = ResourcesManager.CurrentUsedCultureName
                                                         },
                                                         8000, 0, 0, null, null);
                                    // If the form is no longer shown, the result is dropped
                                    // without touching the UI.
                                    if (!this.IsShow)
                                    {
                                        return;
                                    }
                                    
                                    if (this._pcLoginAborted)
                                    {
                                        // When aborted, the label gets back its initial "get code"
                                        // text, _lastGettingCodeTime goes to DateTime.MinValue so
                                        // the next click falls outside the window, and Change(-1,
                                        // -1) stops the timer.
                                        this.Invoke((MethodInvoker)
                                            (() =>
                                                {
                                                    try
                                                    {
                                                        if (this.IsShow)
                                                        {
                                                            this.PCLogin_GetVerifyCodeLabel.Text =
                                                                RainData.Properties.Resources.String_LOGIN_GETVERIFYCODE;
                                                            this.PCLogin_GetVerifyCodeLabel.ForeColor =
                                                                GetCodeLabelForeColor_Enabled;
                                                            this._lastGettingCodeTime = DateTime.MinValue;
                                                            this.RegainCodeCountDown.Change(-1, -1);
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        ;
                                                    }
                                                }));
                                        return;
                                    }
                                    
                                    // ret.OK covers the call itself; the body is then parsed into
                                    // SmsCodeRet, whose own OK decides success. On success nothing
                                    // more happens and the running countdown continues.
                                    if (ret != null && ret.OK)
                                    {
                                        Rain.Data.Login.SmsCodeRet smsRet = new Rain.Data.Login.SmsCodeRet();
                                        // PopulateObject fills the existing SmsCodeRet from
                                        // ret.Response; a body that is not valid JSON throws and
                                        // ends in the general catch below.
                                        JsonConvert.PopulateObject(ret.Response, smsRet);
                                        if (smsRet.OK)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            this.Invoke((MethodInvoker)
                                                (() =>
                                                    {
                                                        try
                                                        {
                                                            // The status code decides where the message goes.
                                                            // The format and not-found codes mark the username
                                                            // with the red help icon, the code and password
                                                            // codes use the second box's error label, and 300411
                                                            // or any unlisted code shows the server's Msg in an
                                                            // error box.
                                                            switch (smsRet.status_code)
                                                            {
                                                                case 300401: //PHONE NUMER FORMAT ERROR
                                                                case 300402:
                                                                    this.PCLogin_UserErrLabel.Text =
                                                                        RainData.Properties.Resources
                                                                            .String_LOGIN_ERRMSG_WRONGFORMAT;
                                                                    this.PCLogin_UserErrLabel.Visible = true;
                                                                    this.PCLogin_UserErrLabel.Left = this.PCLoginUsernameHelpBtn
                                                                        .Left - this.PCLogin_UserErrLabel.Width;
                                                                    this.PCLoginUsernameHelpBtn.BackgroundImage =
                                                                        RainData.Properties.Resources.helpicon_red;
                                                                    break;
                                                                case 300409: //PHONE NUMBER NOT FOUND
                                                                    this.PCLogin_UserErrLabel.Text =
                                                                        RainData.Properties.Resources
                                                                            .String_LOGIN_ERRMSG_NOACCOUNT;
                                                                    this.PCLogin_UserErrLabel.Visible = true;
                                                                    this.PCLogin_UserErrLabel.Left =
                                                                        this.PCLoginUsernameHelpBtn.Left -
                                                                        this.PCLogin_UserErrLabel.Width;
                                                                    this.PCLoginUsernameHelpBtn.BackgroundImage =
                                                                        RainData.Properties.Resources.helpicon_red;
                                                                    break;

                                                                case 300404:
                                                                case 300405:
                                                                    this.PCLogin_PwdErrLabel.Text =
                                                                        RainData.Properties.Resources
                                                                            .String_LOGIN_ERRMSG_WRONGCODE;
                                                                    this.PCLogin_PwdErrLabel.Visible = true;
                                                                    // The second box's error sits left of the get-code
                                                                    // label when that label is visible, and otherwise
                                                                    // against the box's right edge.
                                                                    if (this.PCLogin_GetVerifyCodeLabel.Visible)
                                                                        this.PCLogin_PwdErrLabel.Left =
                                                                            this.PCLogin_GetVerifyCodeLabel.Left -
                                                                            this.PCLogin_PwdErrLabel.Width;
                                                                    else
                                                                        this.PCLogin_PwdErrLabel.Left =
                                                                            this.LoginPasswordTextBox.Right -
                                                                            this.PCLogin_PwdErrLabel.Width;
                                                                    break;

                                                                case 300410: //PWD WRONG
                                                                    this.PCLogin_PwdErrLabel.Text =
                                                                        RainData.Properties.Resources
                                                                            .String_LOGIN_ERRMSG_WRONGPWD;
                                                                    this.PCLogin_PwdErrLabel.Visible = true;
                                                                    if (this.PCLogin_GetVerifyCodeLabel.Visible)
                                                                        this.PCLogin_PwdErrLabel.Left =
                                                                            this.PCLogin_GetVerifyCodeLabel.Left -
                                                                            this.PCLogin_PwdErrLabel.Width;
                                                                    else
                                                                        this.PCLogin_PwdErrLabel.Left =
                                                                            this.LoginPasswordTextBox.Right -
                                                                            this.PCLogin_PwdErrLabel.Width;
                                                                    break;

                                                                case 300411:
                                                                default:
                                                                    MessageBoxManager.Show_InvokeRequired(this, smsRet.Msg,
                                                                        RainData.Properties.Resources.String_GENERAL_ERROR,
                                                                        MessageBoxButtons.OK, MessageBoxIcon.Error,
                                                                        MessageBoxDefaultButton.Button1);
                                                                    break;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            ;
                                                        }
                                                    }));
                                        }
                                    }
                                    else
                                    {
                                        // If ret is null or not OK, a general communication error
                                        // is shown, and ResetRegainCodeLabel(0) switches the label
                                        // to its enabled "get again" state at once.
                                        try
                                        {
                                            this.Invoke((MethodInvoker)
                                            (() =>
                                                {
                                                    try
                                                    {
                                                        MessageBoxManager.Show_InvokeRequired(this,
                                                            RainData.Properties.Resources
                                                                .String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL,
                                                            RainData.Properties.Resources.String_GENERAL_ERROR,
                                                            MessageBoxButtons.OK, MessageBoxIcon.Error,
                                                            MessageBoxDefaultButton.Button1);
                                                        this.ResetRegainCodeLabel(0);
                                                    }
                                                    catch
                                                    {
                                                        ;
                                                    }
                                                }));
                                        }
                                        catch
                                        {
                                            ;
                                        }
                                    }
                                }
                                catch (ThreadAbortException)
                                {
                                    // A ThreadAbortException ends the thread without a message;
                                    // any other exception is handled below like a failed call.
                                    ;
                                }
                                catch
                                {
                                    // Any exception from the request, the JSON parse or the queued
                                    // UI work lands here and is reported as a communication
                                    // failure.
                                    try
                                    {
                                        this.Invoke((MethodInvoker)
                                            (() =>
                                                {
                                                    try
                                                    {
                                                        MessageBoxManager.Show_InvokeRequired(this,
                                                            RainData.Properties.Resources
                                                                .String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL,
                                                            RainData.Properties.Resources.String_GENERAL_ERROR,
                                                            MessageBoxButtons.OK, MessageBoxIcon.Error,
                                                            MessageBoxDefaultButton.Button1);
                                                        this.ResetRegainCodeLabel(0);
                                                    }
                                                    catch
                                                    {
                                                        ;
                                                    }
                                                }));
                                    }
                                    catch
                                    {
                                        ;
                                    }
                                }
                            }));

                    // A background thread does not keep the process running once all foreground
                    // threads have ended.
                    thread.IsBackground = true;
                    thread.Start(); 
                }
                catch(Exception ex)
                {
                    // Only creating or starting the thread can fail here; the error is logged, and
                    // the countdown started above keeps running.
                    Globals.ThisAddIn.log("PCLogin_GetVerifyCodeLabel_Click thread Error: " + ex.ToString(), Definations.LogLevel.Error, null);
                }
            }
            else
            {
                //in countdown duration, countdown label is updated
                this.RegainCodeCountDown.Change(0, RegainCodeCountDownInterval);
            }
        }
        

        /// <summary>
        /// Timer callback, run on a thread-pool thread. It stops the timer first so ticks cannot
        /// overlap while the UI updates, computes the remaining seconds, and re-arms the timer only
        /// if the label was updated for the SMS tab and time remains. Example: with a total of 60
        /// and 45.7 seconds elapsed, the cast truncates to 45, giving 15; once 60 seconds have
        /// elapsed the result is 0 or less, the label shows "get again", and the timer stays
        /// stopped.
        /// </summary>
        private void RegainCodeCountDown_Tick(object state)
        {
            try
            {
                this.RegainCodeCountDown.Change(-1, -1);
                int seconds = RegainCodeCountDownTotal - (int)(DateTime.UtcNow - _lastGettingCodeTime).TotalSeconds;

                if (this.ResetRegainCodeLabel(seconds))
                {
                    if (seconds > 0)
                    {
                        this.RegainCodeCountDown.Change(RegainCodeCountDownInterval, RegainCodeCountDownInterval);
                    }
                }
            }
            catch
            {
                // Exceptions are swallowed here, because an unhandled exception on a timer thread
                // ends the process.
                ;
            }
        }

        /// <summary>
        /// Updates the get-code label for the given remaining seconds. It returns true only when it
        /// did so on a visible SMS tab, and false tells the tick to stop. Off the UI thread it
        /// calls itself through Invoke, which waits for the call to finish, so regait already holds
        /// the result when it is returned.
        /// </summary>
        private bool ResetRegainCodeLabel(int seconds)
        {
            bool regait = false;

            if (this.InvokeRequired)
            {
                this.Invoke(
                    (Action)(() =>
                        {
                            regait = this.ResetRegainCodeLabel(seconds);
                        }));
            }
            else
            {
                try
                {
                    if (this.IsShow)
                    {
                        // Outside the SMS tab, the label gets its initial text back and the method
                        // returns false, which ends the countdown.
                        if (!this.IsQRCodeLogin && this.CurLoginMode == LoginMode.SMSCode && this.PCLoginPanel.Visible)
                        {
                            // A positive count shows the formatted countdown text, greyed out;
                            // zero or less shows the enabled "get again" text.
                            if (seconds > 0)
                            {
                                this.PCLogin_GetVerifyCodeLabel.Text = string.Format(
                                    RainData.Properties.Resources.String_LOGIN_REGAITVERIFYCODEAFTERSECONDS,
                                    seconds);
                                this.PCLogin_GetVerifyCodeLabel.ForeColor = GetCodeLabelForeColor_Disabled;
                            }
                            else
                            {
                                this.PCLogin_GetVerifyCodeLabel.Text =
                                    RainData.Properties.Resources.String_LOGIN_REGAITVERIFYCODE;
                                this.PCLogin_GetVerifyCodeLabel.ForeColor = GetCodeLabelForeColor_Enabled;
                            }

                            // The label's width changes with its text, so it is re-aligned to the
                            // password box's right edge, and a visible code error is moved to stay
                            // just left of it.
                            this.PCLogin_GetVerifyCodeLabel.Left = this.LoginPasswordTextBox.Right -
                                                                   this.PCLogin_GetVerifyCodeLabel.Width;
                            if (this.PCLogin_PwdErrLabel.Visible)
                            {
                                this.PCLogin_PwdErrLabel.Left =
                                    this.PCLogin_GetVerifyCodeLabel.Left - this.PCLogin_PwdErrLabel.Width;
                            }
                            regait = true;
                        }
                        else
                        {
                            this.PCLogin_GetVerifyCodeLabel.Text =
                                RainData.Properties.Resources.String_LOGIN_GETVERIFYCODE;
                            this.PCLogin_GetVerifyCodeLabel.ForeColor = GetCodeLabelForeColor_Enabled;
                            this.PCLogin_GetVerifyCodeLabel.Left = this.LoginPasswordTextBox.Right -
                                                                   this.PCLogin_GetVerifyCodeLabel.Width;
                        }
                    }
                }
                catch
                {
                    ;
                }
            }

            return regait;
        }
        #endregion
    }
}
