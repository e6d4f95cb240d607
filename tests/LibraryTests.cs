using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;
using Rain.Login;
using Rain.Problem;
using Rain.Video;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Tests
{
    // The question library, the AI windows' questions and interactions and the MOOC videos, from
    // the ribbon through the panes to the slides; the stand-in acts the library page (the picks
    // under a key) and the companion's windows (/stub/push).
    [Collection("AddIn")]
    public class LibraryTests
    {
        private readonly AddInFixture addIn;
        public LibraryTests(AddInFixture addIn) { this.addIn = addIn; }

        private void SignIn()
        {
            if (addIn.AddIn.IsLogin) return;
            addIn.Click("loginBtn");
            AddInFixture.WaitFor(() => AddInFixture.Stub("GET", "")["logins"].Any() && addIn.OpenForm<QRLoginForm>() != null, "the login window's QR code");
            AddInFixture.Stub("POST", "scan");
            AddInFixture.WaitFor(() => addIn.AddIn.IsLogin && addIn.OpenForm<QRLoginForm>() == null, "the QR login");
        }

        // A pane that is shown now, by the type of its control.
        private T Pane<T>() where T : UserControl =>
            addIn.Run(() => Application.OpenForms.OfType<Form>().Where(f => f.Visible).SelectMany(f => f.Controls.OfType<T>()).FirstOrDefault());

        // The pages don't run here (no browser engine under Mono): the test does the engine's part
        // and raises the pane's navigation to the address the page opens.
        private void PageOpens(UserControl pane, string url) => addIn.Post(() =>
            typeof(WebBrowser).GetMethod("OnNavigating", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(pane.Controls.Find("RainBrowser", true).Single(), new object[] { new WebBrowserNavigatingEventArgs(new Uri(url), "") }));

        private static void Push(object msg)
        {
            using (var client = new WebClient())
            {
                client.UploadString("http://127.0.0.1:5380/stub/push", JsonConvert.SerializeObject(msg));
            }
        }

        private static bool Received(string op) => AddInFixture.Stub("GET", "")["received"].Any(m => (string)m["op"] == op);

        // The insert window's OK button once its work is done, by the window's type name (the
        // forms are internal).
        private Button DoneOK(string formType) => addIn.Run(() => Application.OpenForms.OfType<Form>().Where(f => f.GetType().Name == formType)
            .Select(f => (Button)f.Controls.Find("OKBtn", true).Single()).FirstOrDefault(b => b.Visible));

        private void CloseWithOK(string formType)
        {
            AddInFixture.WaitFor(() => DoneOK(formType) != null, "the " + formType + " done");
            addIn.Run(() => DoneOK(formType).PerformClick());
            AddInFixture.WaitFor(() => addIn.Run(() => !Application.OpenForms.OfType<Form>().Any(f => f.GetType().Name == formType)), "the " + formType + " closed");
        }

        private List<string> Slides() => addIn.Run(() => addIn.Pres.Slides.Cast<PowerPoint.Slide>().Select(s => s.SlideID + ":" + s.Tags["RainProblem"]).ToList());

        private PowerPoint.Slide Current() => addIn.Run(() => (PowerPoint.Slide)addIn.App.ActiveWindow.View.Slide);

        [Fact]
        public void LibraryPicksBecomeProblemSlidesOfTheirTypes()
        {
            SignIn();
            addIn.Click("LibraryBtn");
            AddInFixture.WaitFor(() => Pane<QuestionsChooser>() != null, "the question library pane");
            AddInFixture.WaitFor(() => AddInFixture.Stub("GET", "")["libraryUses"].Any(), "the use recorded");
            List<string> before = Slides();

            PageOpens(Pane<QuestionsChooser>(), (string)AddInFixture.Stub("POST", "library/pick?ids=q-single,q-multiple,q-subjective")["data"]["url"]);
            AddInFixture.WaitFor(() => Slides().Count == before.Count + 3, "the three problem slides");
            CloseWithOK("QuestionsProgressForm");
            Assert.Equal(new[] { "MultipleChoice", "MultipleChoiceMA", "ShortAnswer" }, Slides().Except(before).Select(s => s.Split(':')[1]));
        }

        [Fact]
        public void GeneratedQuestionsGoAfterTheCurrentSlideAndAChangeReplacesTheProblem()
        {
            SignIn();
            addIn.Run(() => addIn.Pres.Slides[1].Select());
            addIn.Click("GenerateQuestionsBtn");
            AddInFixture.WaitFor(() => Received("onekeyproblems"), "the companion asked for questions");
            List<string> before = Slides();

            // The generator's window answers with the questions, each after its slide.
            Push(new
            {
                cmd = "insertonekeyproblems",
                questions = new object[]
                {
                    new { ProblemType = 1, Title = "2 + 2 = ?", Options = new[] { new { title = "A", content = "4" }, new { title = "B", content = "5" } }, Answer = "A", Index = 1 },
                    new { ProblemType = 5, Title = "Why?", Index = 1 },
                },
            });
            AddInFixture.WaitFor(() => Slides().Count == before.Count + 2, "the generated problem slides");
            CloseWithOK("InsertOneKeyProblemsForm");
            Assert.Equal(new[] { before[0], "?:MultipleChoice", "?:ShortAnswer" }, Slides().Take(3).Select((s, i) => i == 0 ? s : "?:" + s.Split(':')[1]));

            // A library question inserted alone is the selected problem; a change replaces it.
            addIn.Click("LibraryBtn");
            AddInFixture.WaitFor(() => Pane<QuestionsChooser>() != null, "the question library pane");
            before = Slides();
            PageOpens(Pane<QuestionsChooser>(), (string)AddInFixture.Stub("POST", "library/pick?ids=q-single")["data"]["url"]);
            AddInFixture.WaitFor(() => Slides().Count == before.Count + 1, "the library problem");
            string picked = Slides().Except(before).Single();
            int at = Slides().IndexOf(picked);
            addIn.Click("ChangeQuestionBtn");
            AddInFixture.WaitFor(() => Received("onekeychangeproblem"), "the companion asked for a change");
            Push(new { cmd = "insertonekeyproblems", questions = new { ProblemType = 2, Title = "Pick the primes", Options = new[] { new { title = "A", content = "2" }, new { title = "B", content = "3" } }, Answer = "AB" }, change = true });
            AddInFixture.WaitFor(() => !Slides().Contains(picked), "the problem's slide replaced");
            CloseWithOK("InsertOneKeyProblemsForm");
            Assert.Equal("MultipleChoiceMA", Slides()[at].Split(':')[1]);
            Assert.Equal(before.Count + 1, Slides().Count);
        }
    }
}
