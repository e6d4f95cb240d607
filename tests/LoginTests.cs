/*
 * Signs in by QR scan and by phone and password, signs out, switches the server environment and
 * handles a forced sign-out, all through the fixture's add-in. Tests share the fixture's login
 * state and Config.CONFIG_INDEX, so each one begins from a sign-in. It leaves the environment
 * index as it found it. Ribbon finds a control by name across every ribbon. OpenLogin returns the
 * login window only once Stub has recorded a login request and the window exists.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Rain.Conf;
using Rain.Login;
using Xunit;

namespace Rain.Tests
{
    // Sign-in through the add-in's messager and login window against the server stand-in.
    [Collection("AddIn")]
    public class LoginTests
    {
        private readonly AddInFixture addIn;
        public LoginTests(AddInFixture addIn) { this.addIn = addIn; }

        /// <summary>
        /// First throws when no control has that name, which fails the test at once.
        /// </summary>
        private RibbonControl Ribbon(string name) =>
            addIn.Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => g.Items).First(c => c.Name == name);

        // Log in, wait for the login window and its QR code.
        private QRLoginForm OpenLogin()
        {
            addIn.Click("loginBtn");
            AddInFixture.WaitFor(() => AddInFixture.Stub("GET", "")["logins"].Any() && addIn.OpenForm<QRLoginForm>() != null, "the login window's QR code");
            return addIn.OpenForm<QRLoginForm>();
        }


        [Fact]
        public void QRCodeScanSignsInAndAWrongPasswordIsRefused()
        {
            // Signs out first if needed, so the sign-in below is a fresh one.
            if (addIn.AddIn.IsLogin)
            {
                addIn.Click("signoutBtn");
                AddInFixture.WaitFor(() => !addIn.AddIn.IsLogin, "the sign-out");
            }
            addIn.SignIn();
            // The user id and name are the ones the server returns for user 1001.
            Assert.Equal("1001", addIn.AddIn.ActiveUser.UserId);
            Assert.Equal("Teacher Wang", addIn.AddIn.ActiveUser.Name);
            // The avatar replacing the login button can lag the login itself, hence the wait.
            AddInFixture.WaitFor(() => Ribbon("avatarBtn").Visible && !Ribbon("loginBtn").Visible, "the ribbon's avatar");
            // The first connection recorded must carry the signed-in user's id.
            AddInFixture.WaitFor(() => (string)AddInFixture.Stub("GET", "")["connections"][0]["userId"] == "1001", "hello to the companion");

            addIn.Click("signoutBtn");
            AddInFixture.WaitFor(() => !addIn.AddIn.IsLogin && Ribbon("loginBtn").Visible, "the sign-out");

            // Phone and password on the same window: a wrong password keeps it open with the error.
            QRLoginForm form = OpenLogin();
            // The window opens on the QR code; this button switches it to the phone and password
            // fields.
            addIn.Run(() => addIn.Find<Button>(form, "SwitchBtn_LoginType").PerformClick());
            TextBox user = addIn.Find<TextBox>(form, "LoginUsernameTextBox"), pwd = addIn.Find<TextBox>(form, "LoginPasswordTextBox");
            Label error = addIn.Find<Label>(form, "PCLogin_PwdErrLabel");
            addIn.Run(() => { user.Focus(); user.Text = "13800000000"; pwd.Focus(); pwd.Text = "wrongpw"; addIn.Find<Button>(form, "PCLoginBtn").PerformClick(); });
            AddInFixture.WaitFor(() => addIn.Run(() => error.Visible), "the password error");
            // The error text must be exactly the add-in's wrong-password resource, and the user
            // stays signed out.
            Assert.Equal(RainData.Properties.Resources.String_LOGIN_ERRMSG_WRONGPWD, addIn.Run(() => error.Text));
            Assert.False(addIn.AddIn.IsLogin);

            // The same window is reused with only the password changed. Success both signs in and
            // closes the window.
            addIn.Run(() => { pwd.Text = "secret"; addIn.Find<Button>(form, "PCLoginBtn").PerformClick(); });
            AddInFixture.WaitFor(() => addIn.AddIn.IsLogin && addIn.OpenForm<QRLoginForm>() == null, "the password login");
            Assert.Equal("1001", addIn.AddIn.ActiveUser.UserId);
        }

        [Fact]
        public void SwitchingServerWhileSignedInAsksFirst()
        {
            addIn.SignIn();
            // The switcher's second slot: Hetang (4), of the environments 0|4|5|6.
            addIn.Click("SwitchToThunder");
            AddInFixture.WaitFor(() => addIn.OpenForm<SwitchEnvCheckForm>() != null, "the confirmation");
            SwitchEnvCheckForm check = addIn.OpenForm<SwitchEnvCheckForm>();
            // Choosing later leaves the environment at 0 and the user signed in.
            addIn.Run(() => addIn.Find<Button>(check, "btnLater").PerformClick());
            AddInFixture.WaitFor(() => addIn.OpenForm<SwitchEnvCheckForm>() == null, "the confirmation to close");
            Assert.Equal(0, Config.CONFIG_INDEX);
            Assert.True(addIn.AddIn.IsLogin);

            addIn.Click("SwitchToThunder");
            AddInFixture.WaitFor(() => addIn.OpenForm<SwitchEnvCheckForm>() != null, "the confirmation");
            // Confirming signs the user out, moves to environment 4 and tells the companion with a
            // switchconfigindex message.
            addIn.Run(() => addIn.Find<Button>(addIn.OpenForm<SwitchEnvCheckForm>(), "btnSend").PerformClick());
            AddInFixture.WaitFor(() => !addIn.AddIn.IsLogin, "the sign-out the switch makes");
            Assert.Equal(4, Config.CONFIG_INDEX);
            AddInFixture.WaitFor(() => AddInFixture.Stub("GET", "")["received"].Any(m => (string)m["type"] == "switchconfigindex" && (int)m["configIndex"] == 4), "the companion told");

            // Signed out, the switch back is made at once.
            addIn.Click("SwitchToRain");
            AddInFixture.WaitFor(() => Config.CONFIG_INDEX == 0, "the switch back");
        }

        [Fact]
        public void SignedInElsewhereSignsOutAndSaysSo()
        {
            addIn.SignIn();
            // The POST kick request has the add-in treated as signed in elsewhere.
            AddInFixture.Stub("POST", "kick");
            AddInFixture.WaitFor(() => !addIn.AddIn.IsLogin && addIn.OpenForm<ForceLogoutForm>() != null, "the forced sign-out");
            addIn.Run(() => addIn.OpenForm<ForceLogoutForm>().Close());
            // After the notice is closed, the ribbon offers sign-in again.
            Assert.True(Ribbon("loginBtn").Visible);
        }
    }
}
