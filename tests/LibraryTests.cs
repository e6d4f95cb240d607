/*
 * Drives the add-in's question, interaction and video features end to end, each test signing in,
 * clicking a ribbon button and waiting for the request the Stub state records before answering it.
 * The answers come in two ways. Push posts a command object as JSON for the add-in to act on.
 * PageOpens raises a pane's browser navigation to an address read from Stub. The results are read
 * back from the first deck's slides as "id:type" strings from their RainProblem tags, or from
 * shape tags. Insert windows must be closed with CloseWithOK before the slide list is final.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;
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
        // Each test works on the first deck, in front again after other tests' decks.
        public LibraryTests(AddInFixture addIn)
        {
            this.addIn = addIn;
            // Other tests add decks that become active. Current() and the ribbon act on the active
            // window, so the first deck is brought to the front before each test.
            addIn.Run(() => addIn.Pres.Windows[1].Activate());
        }


        // A pane that is shown now, by the type of its control.
        private T Pane<T>() where T : UserControl =>
            addIn.Run(() => Application.OpenForms.OfType<Form>().Where(f => f.Visible).SelectMany(f => f.Controls.OfType<T>()).FirstOrDefault());

        // The pages don't run here (no browser engine under Mono): the test does the engine's part
        // and raises the pane's navigation to the address the page opens.
        private void PageOpens(UserControl pane, string url) => addIn.Post(() =>
            typeof(WebBrowser).GetMethod("OnNavigating", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(pane.Controls.Find("RainBrowser", true).Single(), new object[] { new WebBrowserNavigatingEventArgs(new Uri(url), "") }));

        /// <summary>
        /// WebClient.UploadString sends a POST with the serialized object as its body. Anonymous
        /// property names such as cmd go into the JSON unchanged. The client is disposed when the
        /// call returns.
        /// </summary>
        private static void Push(object msg)
        {
            using (var client = new WebClient())
            {
                client.UploadString("http://127.0.0.1:5380/stub/push", JsonConvert.SerializeObject(msg));
            }
        }

        /// <summary>
        /// Re-reads the whole Stub state on each call and is true once any recorded message has the
        /// given op. It is meant to be polled inside WaitFor.
        /// </summary>
        private static bool Received(string op) => AddInFixture.Stub("GET", "")["received"].Any(m => (string)m["op"] == op);

        // The insert window's OK button once its work is done, by the window's type name (the
        // forms are internal).
        private Button DoneOK(string formType) => addIn.Run(() => Application.OpenForms.OfType<Form>().Where(f => f.GetType().Name == formType)
            .Select(f => (Button)f.Controls.Find("OKBtn", true).Single()).FirstOrDefault(b => b.Visible));

        /// <summary>
        /// Counts a form of that type name as open whether or not it is visible, so a hidden insert
        /// window still reads as open.
        /// </summary>
        private bool Open(string formType) => addIn.Run(() => Application.OpenForms.OfType<Form>().Any(f => f.GetType().Name == formType));

        /// <summary>
        /// The OK button becomes visible only once the window's work is done, so the first wait
        /// stands for the insert having ended. The last wait keeps a following Slides() call from
        /// racing the window's close.
        /// </summary>
        private void CloseWithOK(string formType)
        {
            // The OK button is looked up again for the click, because DoneOK returns null until
            // the button shows.
            AddInFixture.WaitFor(() => DoneOK(formType) != null, "the " + formType + " done");
            addIn.Run(() => DoneOK(formType).PerformClick());
            AddInFixture.WaitFor(() => !Open(formType), "the " + formType + " closed");
        }

        // The slides as "id:problem type".
        private List<string> Slides() => addIn.Run(() => addIn.Pres.Slides.Cast<PowerPoint.Slide>().Select(s => s.SlideID + ":" + s.Tags["RainProblem"]).ToList());

        /// <summary>
        /// "256:MultipleChoice" gives "MultipleChoice". A slide without a RainProblem tag gives the
        /// empty text after the colon.
        /// </summary>
        private static string Type(string slide) => slide.Split(':')[1];

        /// <summary>
        /// View.Slide is typed as object in the interop, hence the cast. It is the slide shown in
        /// whichever window is active.
        /// </summary>
        private PowerPoint.Slide Current() => addIn.Run(() => (PowerPoint.Slide)addIn.App.ActiveWindow.View.Slide);

        [Fact]
        public void LibraryPicksBecomeProblemSlidesOfTheirTypes()
        {
            addIn.SignIn();
            addIn.Click("LibraryBtn");
            AddInFixture.WaitFor(() => Pane<QuestionsChooser>() != null, "the question library pane");
            // The pane is shown before its use reaches the server, so the test waits until
            // libraryUses has an entry before it picks.
            AddInFixture.WaitFor(() => AddInFixture.Stub("GET", "")["libraryUses"].Any(), "the use recorded");
            List<string> before = Slides();

            // Stub turns the three ids into the page address the library would open. Navigating
            // the pane to it starts the insert of those three questions.
            PageOpens(Pane<QuestionsChooser>(), (string)AddInFixture.Stub("POST", "library/pick?ids=q-single,q-multiple,q-subjective")["data"]["url"]);
            AddInFixture.WaitFor(() => Slides().Count == before.Count + 3, "the three problem slides");
            CloseWithOK("QuestionsProgressForm");
            // Except keeps the new ids in deck order, so the types line up with the pick order:
            // single, multiple, subjective map to MultipleChoice, MultipleChoiceMA, ShortAnswer.
            Assert.Equal(new[] { "MultipleChoice", "MultipleChoiceMA", "ShortAnswer" }, Slides().Except(before).Select(Type));
        }

        [Fact]
        public void GeneratedQuestionsGoAfterTheCurrentSlideAndAChangeReplacesTheProblem()
        {
            addIn.SignIn();
            // Selecting slide 1 makes it the current slide. Both pushed questions carry Index 1
            // and so belong after it.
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
            List<string> now = Slides();
            // Deck positions 2 and 3 (list indexes 1 and 2) hold the new slides.
            Assert.Equal(new[] { "MultipleChoice", "ShortAnswer" }, now.Skip(1).Take(2).Select(Type));
            // The old slides keep their order around the insert. For example, before [a,b,c] and
            // now [a,x,y,b,c], Take(1) plus Skip(3) gives [a,b,c] again.
            Assert.Equal(before, now.Take(1).Concat(now.Skip(3)));

            // A library question inserted alone is the selected problem; a change replaces it.
            addIn.Click("LibraryBtn");
            AddInFixture.WaitFor(() => Pane<QuestionsChooser>() != null, "the question library pane");
            before = Slides();
            PageOpens(Pane<QuestionsChooser>(), (string)AddInFixture.Stub("POST", "library/pick?ids=q-single")["data"]["url"]);
            // A single pick is inserted without the progress window, so the test waits for both
            // the extra slide and that window being gone rather than clicking OK.
            AddInFixture.WaitFor(() => Slides().Count == before.Count + 1 && !Open("QuestionsProgressForm"), "the library problem selected");
            string picked = Slides().Except(before).Single();
            int at = Slides().IndexOf(picked);
            addIn.Click("ChangeQuestionBtn");
            AddInFixture.WaitFor(() => Received("onekeychangeproblem"), "the companion asked for a change");
            // With change set, questions is one object rather than an array, and it replaces the
            // selected problem instead of adding after it.
            Push(new { cmd = "insertonekeyproblems", questions = new { ProblemType = 2, Title = "Pick the primes", Options = new[] { new { title = "A", content = "2" }, new { title = "B", content = "3" } }, Answer = "AB" }, change = true });
            // The old slide id disappearing is the sign of the replacement. The new slide gets its
            // own id.
            AddInFixture.WaitFor(() => !Slides().Contains(picked), "the problem's slide replaced");
            CloseWithOK("InsertOneKeyProblemsForm");
            Assert.Equal("MultipleChoiceMA", Type(Slides()[at]));
            // The count matches the one right after the pick, so the change removed one slide for
            // the one it added.
            Assert.Equal(before.Count + 1, Slides().Count);
        }

        [Fact]
        public void AssistantInteractionsAndResourceQuestionsLandOnTheirSlides()
        {
            addIn.SignIn();
            addIn.Click("AIInteractionsBtn");
            AddInFixture.WaitFor(() => Received("openinteraction"), "the assistant's window asked for");
            // The interaction's src must be a picture file that exists. An 8 by 8 blank PNG
            // written to a temp file serves.
            string picture = System.IO.Path.GetTempFileName();
            using (var bitmap = new System.Drawing.Bitmap(8, 8)) bitmap.Save(picture, System.Drawing.Imaging.ImageFormat.Png);
            List<string> before = Slides();

            // The assistant's window: an interaction button on slide 1 and a question after it.
            var interaction = new { type = 2, src = picture, label = "Ask the AI", buttonstyle = 1, interactionid = "int-7", envid = 1, agentid = "agent-3", pptnote = "Try the AI" };
            // Answer is an array here, while the one-key questions above give it as a letter
            // string.
            var question = new { ProblemType = 1, Body = "<p>1 + 1 = ?</p>", Options = new[] { new { title = "A", content = "2" }, new { title = "B", content = "3" } }, Answer = new[] { "A" } };
            Push(new
            {
                cmd = "batchinsertinteraction",
                data = new[]
                {
                    new { type = "interaction", action = "add", id = "", page = "1", datastr = JsonConvert.SerializeObject(interaction) },
                    new { type = "problem", action = "add", id = "", page = "1", datastr = JsonConvert.SerializeObject(question) },
                },
            });
            CloseWithOK("InsertInteractionsForm");
            // List index 1 is deck slide 2, the slide right after page 1.
            Assert.Equal("MultipleChoice", Type(Slides()[1]));
            // Only the question adds a slide. The interaction goes onto slide 1 itself.
            Assert.Equal(before.Count + 1, Slides().Count);
            // Exactly one shape on slide 1 has an InteractionType tag. Its tags carry type 2,
            // interactionid and agentid, giving "2:int-7:agent-3".
            Assert.Equal(new[] { "2:int-7:agent-3" }, addIn.Run(() => addIn.Pres.Slides[1].Shapes.Cast<PowerPoint.Shape>()
                .Where(s => s.Tags["InteractionType"] != "").Select(s => s.Tags["InteractionType"] + ":" + s.Tags["InteractionId"] + ":" + s.Tags["AIAgentId"]).ToArray()));

            // The AI resources window hands a question of its list: it goes after the current slide.
            addIn.Click("AIResourcesBtn");
            AddInFixture.WaitFor(() => Received("openairesource"), "the AI resources window asked for");
            // SlideIndex is 1-based and the list from Slides() is 0-based. Slides()[current] is
            // therefore the slide after the current one: current 2 gives list index 2, deck slide
            // 3.
            int current = Current().SlideIndex;
            Push(new { cmd = "airesquestion", from = 4, question = new { ProblemType = 3, Body = "<p>Which topic next?</p>", Options = new[] { new { title = "A", content = "Sets" }, new { title = "B", content = "Maps" } } } });
            // The expected count includes the earlier question, hence before plus 2.
            AddInFixture.WaitFor(() => Slides().Count == before.Count + 2, "the resource's problem slide");
            Assert.Equal("Polling", Type(Slides()[current]));
        }

        // A new active deck of plain slides, the ones given hidden, parsed by the assistant (the
        // companion's aiassistantparse) until its frame parse has returned.
        private PowerPoint.Presentation ParsedDeck(int count, params int[] hidden)
        {
            // Presentations.Add makes the new deck the active one. Later steps read pres directly
            // rather than the fixture's first deck.
            PowerPoint.Presentation pres = addIn.Run(() =>
            {
                PowerPoint.Presentation p = addIn.App.Presentations.Add();
                // AddSlide(k) inserts at position k, so the slides are appended in order 1..count.
                for (int k = 1; k <= count; k++) p.Slides.AddSlide(k, p.SlideMaster.CustomLayouts[1]);
                // The hidden numbers are 1-based slide positions.
                foreach (int k in hidden) p.Slides[k].SlideShowTransition.Hidden = Microsoft.Office.Core.MsoTriState.msoTrue;
                return p;
            });
            Push(new { cmd = "aiassistantparse" });
            // The private _parsingPres field is read by reflection; zero is taken as no parse
            // running.
            FieldInfo parsing = typeof(Rain.AIAssistant.InteractionAssistant).GetField("_parsingPres", BindingFlags.NonPublic | BindingFlags.Instance);
            // Three things are waited on, up to the given limit of 30. The deck must have a
            // non-null entry in AIAssistantCardsTable. Its last slide must have a local slide id
            // above zero. The assistant's _parsingPres must read zero.
            AddInFixture.WaitFor(() => addIn.Run(() => addIn.AddIn.AIAssistantCardsTable.TryGetValue(pres, out var ia) && ia != null
                && Rain.AIAssistant.InteractionAssistant.GetLocalSlideId(pres.Slides[count]) > 0 && (int)parsing.GetValue(ia) == 0), "the assistant's parse", 30);
            return pres;
        }

        [Fact]
        public void TheAssistantParsesADeckWhoseFirstSlideIsHidden()
        {
            addIn.SignIn();
            // No assertion follows: the test passes only if the wait inside ParsedDeck ends for a
            // deck whose slide 1 is hidden.
            ParsedDeck(3, 1);
        }

        [Fact]
        public void AQuestionPlacedBySlideIdShiftsOnlyThePagesAfterIt()
        {
            addIn.SignIn();
            PowerPoint.Presentation pres = ParsedDeck(3);
            // SlideID values stay the same when slides are inserted, so they identify the original
            // three afterwards.
            List<int> ids = addIn.Run(() => pres.Slides.Cast<PowerPoint.Slide>().Select(s => s.SlideID).ToList());
            // The local id of slide 3 is set by the parse, which is why the deck must have been
            // parsed first.
            string third = addIn.Run(() => Rain.AIAssistant.InteractionAssistant.GetLocalSlideId(pres.Slides[3]).ToString());
            var q1 = new { ProblemType = 1, Body = "<p>1 + 1 = ?</p>", Options = new[] { new { title = "A", content = "2" }, new { title = "B", content = "3" } }, Answer = new[] { "A" } };
            var q2 = new { ProblemType = 1, Body = "<p>2 + 2 = ?</p>", Options = new[] { new { title = "A", content = "4" }, new { title = "B", content = "5" } }, Answer = new[] { "A" } };
            // The first item is placed by slideid with an empty page, the second by page "2" with
            // an empty slideid.
            Push(new
            {
                cmd = "batchinsertinteraction",
                data = new[]
                {
                    new { type = "problem", action = "add", id = "", page = "", slideid = third, datastr = JsonConvert.SerializeObject(q1) },
                    new { type = "problem", action = "add", id = "", page = "2", slideid = "", datastr = JsonConvert.SerializeObject(q2) },
                },
            });
            CloseWithOK("InsertInteractionsForm");
            List<int> now = addIn.Run(() => pres.Slides.Cast<PowerPoint.Slide>().Select(s => s.SlideID).ToList());
            // The page-2 question right after slide 2, the other after slide 3.
            Assert.Equal(5, now.Count);
            // The expected order is [s1, s2, q2, s3, q1]. The originals sit at 0, 1 and 3, so
            // inserting the page-2 question did not move the question placed after slide 3 by its
            // id.
            Assert.Equal(new[] { ids[0], ids[1], ids[2] }, new[] { now[0], now[1], now[3] });
        }

        // HTML comments in a question's body, in a paragraph and in a table cell, are left out.
        [Fact]
        public void CommentsInAResourceQuestionsHtmlAreLeftOut()
        {
            addIn.SignIn();
            addIn.Click("AIResourcesBtn");
            AddInFixture.WaitFor(() => Received("openairesource"), "the AI resources window asked for");
            // Taken before the push, because the new slide is inserted after the slide current at
            // that moment.
            int current = Current().SlideIndex;
            int count = Slides().Count;
            Push(new { cmd = "airesquestion", from = 4, question = new { ProblemType = 5, Body = "<p>Name <b>two</b> primes<!-- from the bank --> below.</p><table><tr><td><p>one <b>two</b><!-- note --></p></td></tr></table>" } });
            AddInFixture.WaitFor(() => Slides().Count == count + 1, "the resource's problem slide");
            // current is 1-based, so current + 1 is the deck index of the inserted slide. The text
            // of all its text frames is joined for the checks.
            string text = addIn.Run(() => string.Join("\n", addIn.Pres.Slides[current + 1].Shapes.Cast<PowerPoint.Shape>()
                .Where(s => s.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue).Select(s => s.TextFrame.TextRange.Text)));
            // The tags are dropped and the comment leaves no text behind, so "primes" runs
            // straight into " below.".
            Assert.Contains("Name two primes below.", text);
            // No "<" anywhere also covers the comment inside the table cell.
            Assert.DoesNotContain("<", text);
        }

        // A changed question that can't be made (an option the generator left without its letter)
        // keeps the selected problem.
        [Fact]
        public void AChangeThatFailsKeepsTheSelectedProblem()
        {
            addIn.SignIn();
            addIn.Run(() => addIn.Pres.Slides[1].Select());
            int count = Slides().Count;
            addIn.Click("MultichoiceSingle");
            AddInFixture.WaitFor(() => Slides().Count == count + 1, "the problem slide");
            string selected = addIn.Run(() => Current().SlideID + ":" + Current().Tags["RainProblem"]);
            // The single option has a null title, which the comment above the test gives as the
            // case that can't be made.
            Push(new { cmd = "insertonekeyproblems", questions = new { ProblemType = 1, Title = "Is it?", Options = new[] { new { title = (string)null, content = "x" } }, Answer = "A" }, change = true });
            // The window is waited for before CloseWithOK, because its OK button would otherwise
            // be looked for before it exists.
            AddInFixture.WaitFor(() => Open("InsertOneKeyProblemsForm"), "the insert window");
            CloseWithOK("InsertOneKeyProblemsForm");
            Assert.Contains(selected, Slides());
        }

        [Fact]
        public void AChosenMOOCVideoIsInsertedAsATaggedShape()
        {
            addIn.SignIn();
            addIn.Click("xtVideoBtn");
            AddInFixture.WaitFor(() => Pane<VideoChooser>() != null, "the video library pane");
            // The navigation address carries the video id v-42, which reappears in the shape's
            // MOOCVideo tag.
            PageOpens(Pane<VideoChooser>(), "rain://xtvideo/id/v-42");
            AddInFixture.WaitFor(() => Pane<VideoPreview>() != null, "the video preview");

            // The slide is captured before the click, so the check reads the slide the video was
            // meant for.
            PowerPoint.Slide slide = Current();
            addIn.Run(() => Pane<VideoPreview>().Controls.OfType<Button>().Single().PerformClick());
            // Exactly one shape carries a MOOCVideo tag, with MOOCFileType 1 beside it.
            Assert.Equal(new[] { "v-42:1" }, addIn.Run(() => slide.Shapes.Cast<PowerPoint.Shape>()
                .Where(s => s.Tags["MOOCVideo"] != "").Select(s => s.Tags["MOOCVideo"] + ":" + s.Tags["MOOCFileType"]).ToArray()));
        }
    }
}
