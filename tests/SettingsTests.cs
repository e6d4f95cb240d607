/*
 * Covers the ribbon's System group: settings saved per user, the update offer and its ignore
 * choice, help, conflicts and the guide deck. SignInAgain forces a fresh QR login by asking Stub
 * to mark the scan. Saved settings and ignored versions are read back across logins. Close asserts
 * that closing the settings window changed no environments and sent no switchconfigindex message.
 * Tests that change Stub or registry state undo it in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Rain.Conf;
using Rain.Login;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Tests
{
    // The System group against the server stand-in: settings saved for the user, the guide, help,
    // conflicts, about and the update offered after a login.
    [Collection("AddIn")]
    public class SettingsTests
    {
        private readonly AddInFixture addIn;
        public SettingsTests(AddInFixture addIn) { this.addIn = addIn; }

        // Signs out when signed in, then in again by QR scan.
        private void SignInAgain()
        {
            // Signs out first when signed in, so the login below always runs fully.
            if (addIn.AddIn.IsLogin)
            {
                addIn.Click("signoutBtn");
                AddInFixture.WaitFor(() => !addIn.AddIn.IsLogin, "the sign-out");
            }
            addIn.Click("loginBtn");
            AddInFixture.WaitFor(() => AddInFixture.Stub("GET", "")["logins"].Any() && addIn.OpenForm<QRLoginForm>() != null, "the login window");
            // The POST scan request marks the QR code scanned, which completes the login the
            // window is waiting for.
            AddInFixture.Stub("POST", "scan");
            AddInFixture.WaitFor(() => addIn.AddIn.IsLogin && addIn.OpenForm<QRLoginForm>() == null, "the QR login");
        }

        private T Open<T>(string button) where T : Form
        {
            addIn.Click(button);
            AddInFixture.WaitFor(() => addIn.OpenForm<T>() != null, "the window of " + button);
            return addIn.OpenForm<T>();
        }

        // The lecture-slides tab of a new settings window, loaded for the signed-in user.
        private CheckBox DelaySendingBox(SettingForm form)
        {
            // The tab at index 2 is selected before the checkbox is looked up.
            addIn.Run(() => addIn.Find<TabControl>(form, "tabControl_Settings").SelectedIndex = 2);
            return addIn.Find<CheckBox>(form, "checkBox_SendingSlides");
        }

        // Closed untouched, its servers tab keeps the environments and the companion is not told of a change.
        private void Close(SettingForm form)
        {
            // The environments and the count of switchconfigindex messages are taken before the
            // close, so only a change caused by closing would fail the asserts.
            int[] environments = Config.CONFIG_INDEXES;
            int told = AddInFixture.Stub("GET", "")["received"].Count(m => (string)m["type"] == "switchconfigindex");
            addIn.Run(() => form.Close());
            Assert.Equal(environments, Config.CONFIG_INDEXES);
            Assert.Equal(told, AddInFixture.Stub("GET", "")["received"].Count(m => (string)m["type"] == "switchconfigindex"));
        }

        [Fact]
        public void ASettingSavedForTheUserIsReadBackAfterSigningInAgain()
        {
            SignInAgain();
            SettingForm form = Open<SettingForm>("SettingBtn");
            CheckBox box = DelaySendingBox(form);
            // The new value is the opposite of the current one, so the test makes a real change
            // whichever state the box starts in.
            bool delay = !addIn.Run(() => box.Checked);
            addIn.Run(() => box.Checked = delay);
            // Until a save arrives, saved has no "1001" entry, the ?. gives null, and null never
            // equals delay, so the wait goes on.
            AddInFixture.WaitFor(() => (bool?)AddInFixture.Stub("GET", "")["settings"]["saved"]["1001"]?["LectureSlidesConfig"]["DelayingSendingSlides"] == delay, "the save");
            // The box is disabled while the save runs. Closing before it ends could cut the save
            // short.
            AddInFixture.WaitFor(() => addIn.Run(() => box.Enabled), "the save to end");
            Close(form);

            SignInAgain();
            form = Open<SettingForm>("SettingBtn");
            // A fresh window after a fresh login must show the saved value, so it comes from the
            // server and not from the old window.
            Assert.Equal(delay, addIn.Run(() => DelaySendingBox(form).Checked));
            Close(form);
        }

        [Fact]
        public void ANewerVersionIsOfferedUntilItIsIgnored()
        {
            // A version not ignored by an earlier run.
            string version = "5.8.0." + DateTime.UtcNow.Ticks % 1000000000;
            // Has Stub offer this version as the newest release.
            AddInFixture.Stub("POST", "release?version=" + version);
            try
            {
                AboutUs about = Open<AboutUs>("AboutBtn");
                Label label = addIn.Find<Label>(about, "GetUpdateLabel");
                // The About window shows the version with a V prefix, for example "V5.8.0".
                AddInFixture.WaitFor(() => addIn.Run(() => label.Text).Contains("V5.8.0"), "the newer version");
                addIn.Run(() => about.Close());

                SignInAgain();
                AddInFixture.WaitFor(() => addIn.OpenForm<ProductUpdateForm>() != null, "the update offered");
                ProductUpdateForm offer = addIn.OpenForm<ProductUpdateForm>();
                // Checking ForgetIt before Ignore keeps this version from being offered again.
                addIn.Run(() => { addIn.Find<CheckBox>(offer, "ForgetItCheckBox").Checked = true; addIn.Find<Button>(offer, "IgnoreButton").PerformClick(); });
                AddInFixture.WaitFor(() => addIn.OpenForm<ProductUpdateForm>() == null, "the offer to close");

                SignInAgain();
                // Signing in again checks that the ignored version is no longer offered.
                Assert.Null(addIn.OpenForm<ProductUpdateForm>());
            }
            finally
            {
                // An empty version turns the offer off for later tests, even when an assert above
                // fails.
                AddInFixture.Stub("POST", "release?version=");
            }
        }

        [Fact]
        public void HelpShowsTheServersLinkAndConflictsTheConnectedAddInsOnItsList()
        {
            HelpForm help = Open<HelpForm>("HelpBtn");
            AddInFixture.WaitFor(() => addIn.Run(() => help.Controls.OfType<LinkLabel>().Single().Text) == "http://help.example/centre", "the help centre link");
            // Closing aborts the window's update, and Mono writes the config file in place: let it end.
            Thread update = (Thread)typeof(HelpForm).GetField("_threadUpdateHelpCenter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(help);
            AddInFixture.WaitFor(() => !update.IsAlive, "the help window's update");
            addIn.Run(() => help.Close());

            // Adding this add-in gives the conflicts window one entry to list.
            addIn.Run(() => addIn.App.COMAddIns.Add("ISpringFree.AddIn"));
            SoftwareConflictPromptForm conflicts = Open<SoftwareConflictPromptForm>("PromptBtn");
            // The entry is listed in lower case.
            Assert.Equal("ispring free", addIn.Run(() => addIn.Find<Label>(conflicts, "lblItems").Text));
            addIn.Run(() => conflicts.Close());
        }

        [Fact]
        public void GuideOpensTheHelpDeckOfTheInstallFolder()
        {
            // The temp folder and the empty deck file stand for the install folder that the
            // registry's InstallPath names.
            string dir = Path.Combine(Path.GetTempPath(), "rain-install");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "V4.4.pptx"), "");
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\RainClassroom", "InstallPath", dir);
            try
            {
                addIn.Click("FuncWizardBtn");
                PowerPoint.Presentation deck = null;
                // The lambda keeps the deck it finds, and the wait ends once a deck of that name
                // is open.
                AddInFixture.WaitFor(() => (deck = addIn.Run(() => addIn.App.Presentations.Cast<PowerPoint.Presentation>().FirstOrDefault(p => p.Name == "V4.4.pptx"))) != null, "the help deck");
                // Opening the guide deck made it active, so the first deck is brought back for the
                // tests that follow.
                addIn.Run(() => addIn.Pres.Windows[1].Activate());
            }
            finally
            {
                // The InstallPath value is removed even when the test fails, so later runs do not
                // read a temp folder.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\RainClassroom", true)) key.DeleteValue("InstallPath");
            }
        }
    }
}
