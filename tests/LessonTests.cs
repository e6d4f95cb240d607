using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using Newtonsoft.Json.Linq;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Res = RainData.Properties.Resources;

namespace Rain.Tests
{
    // The lesson from the ribbon against the server stand-in: the companion starts it, the deck
    // and its pictures are uploaded, the slide show reports the slide shown, the lesson ends.
    [Collection("AddIn")]
    public class LessonTests
    {
        private readonly AddInFixture addIn;
        public LessonTests(AddInFixture addIn) { this.addIn = addIn; }

        /// <summary>
        /// Looks only at the direct items of each group, not inside split buttons as the fixture's
        /// Click does; First throws when no control has the name.
        /// </summary>
        private RibbonControl Ribbon(string name) =>
            addIn.Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => g.Items).First(c => c.Name == name);


        // A new deck (the active one) and, with slides, a plain slide and the single-choice problem
        // the ribbon inserts after it.
        private PowerPoint.Presentation NewDeck(bool slides = true)
        {
            PowerPoint.Presentation pres = addIn.Run(() => addIn.App.Presentations.Add());
            if (!slides) return pres;
            addIn.Run(() => pres.Slides.AddSlide(1, pres.SlideMaster.CustomLayouts[1]).Select());
            // The click is only posted to the add-in's thread, so the wait below is what sees the
            // inserted slide.
            addIn.Click("MultichoiceSingle");
            AddInFixture.WaitFor(() => addIn.Run(() => pres.Slides.Count) == 2, "the problem slide");
            // Slide 1 is selected again; the tests that follow expect the show to begin at the
            // selected slide (index 1 here, index 2 after selecting slide 2).
            addIn.Run(() => pres.Slides[1].Select());
            return pres;
        }

        /// <summary>
        /// Null when the server has no lesson yet; otherwise the newest one, which may be left over
        /// from an earlier test.
        /// </summary>
        private static JToken Lesson() => AddInFixture.Stub("GET", "")["lessons"].LastOrDefault();

        private void EndLesson()
        {
            addIn.Click("endLesson");
            AddInFixture.WaitFor(() => addIn.AddIn.ActiveLesson == null && Ribbon("rainClassroomBtn").Visible, "the lesson's end");
        }

        [Fact]
        public void LessonUploadsTheDeckFollowsTheShowAndEnds()
        {
            addIn.SignIn();
            NewDeck(false);
            addIn.Click("rainClassroomBtn");
            // A deck with no slides is refused before any lesson starts; answering clicks the
            // box's first button (OK).
            Assert.Equal(Res.String_LESSON_ERRORMSG_PRESENTATIONISEMPTY, addIn.AnswerMessageBox());

            // The id of the newest lesson so far, so the wait below can tell that a new lesson was
            // created.
            string before = (string)Lesson()?["id"];
            PowerPoint.Presentation pres = NewDeck();
            addIn.Click("rainClassroomBtn");
            // The wait needs a new lesson and a presentation in it whose every slide has its
            // picture uploaded.
            AddInFixture.WaitFor(() => (string)Lesson()?["id"] != before && Lesson()["presentations"].Any(p => p["slides"].All(s => (bool)s["picture"])), "the deck and its pictures");
            JToken slides = Lesson()["presentations"][0]["slides"];
            Assert.Equal(2, slides.Count());
            // The slides array is zero-based, so [1] is the problem slide, the second slide of the
            // deck.
            Assert.Equal("MultipleChoice", (string)slides[1]["problem"]["Type"]);
            Assert.True(Ribbon("endLesson").Visible && !Ribbon("rainClassroomBtn").Visible);

            // The show goes on to the problem slide: the companion holds it as the current one.
            addIn.Run(() => pres.SlideShowWindow.View.Next());
            // current.index counts from 1: Next moves from slide 1 to 2. Casting to int? gives
            // null while the field is missing, so polling goes on.
            AddInFixture.WaitFor(() => (int?)Lesson().SelectToken("current.index") == 2, "the slide shown");
            Assert.Equal((string)slides[1]["id"], (string)Lesson()["current"]["slideId"]);
            Assert.Equal("MultipleChoice", (string)Lesson()["current"]["problem"]["Type"]);

            EndLesson();
            Assert.NotNull((string)Lesson()["ended"]);
            // Ending the lesson also closes the slide show and clears the add-in's active
            // presentation.
            Assert.Null(addIn.Run(() => pres.SlideShowWindow));
            Assert.Null(addIn.AddIn.ActivePres);
        }

        [Fact]
        public void RunningLessonIsResumedAtSignInAndShownAgain()
        {
            addIn.SignIn();
            PowerPoint.Presentation pres = NewDeck();
            addIn.Click("rainClassroomBtn");
            AddInFixture.WaitFor(() => (int?)Lesson()?.SelectToken("current.index") == 1 && Lesson()["ended"].Type == JTokenType.Null, "the lesson's show");
            string id = (string)Lesson()["id"];
            // The show is left and the user signs out without ending the lesson, so the server
            // still holds it as running.
            addIn.Run(() => pres.SlideShowWindow.View.Exit());
            addIn.Click("signoutBtn");
            AddInFixture.WaitFor(() => !addIn.AddIn.IsLogin && addIn.AddIn.ActiveLesson == null, "the sign-out");

            addIn.SignIn();
            // At sign-in the add-in names the running lesson in a message box; answering with the
            // first button resumes it.
            Assert.Contains((string)Lesson()["title"], addIn.AnswerMessageBox());
            AddInFixture.WaitFor(() => addIn.AddIn.ActiveLesson?.Id == id && Ribbon("showPresentation").Visible, "the resumed lesson");
            addIn.Run(() => pres.Slides[2].Select());
            addIn.Click("showPresentation");
            // Showing again uploads the deck a second time (a second presentation entry), and the
            // show starts at the selected slide 2.
            AddInFixture.WaitFor(() => Lesson()["presentations"].Count() == 2 && (int?)Lesson().SelectToken("current.index") == 2, "the deck shown again");
            EndLesson();
        }

        [Fact]
        public void CoursewareOfTheMarketIsRefused()
        {
            addIn.SignIn();
            PowerPoint.Presentation pres = NewDeck();
            addIn.Run(() => pres.Slides[2].Tags.Add("METADATA", "market-course-7")); // PPTTagUtils.COURSEWARE
            addIn.Click("rainClassroomBtn");
            Assert.Equal(string.Format(Res.String_RAINCOURSEWARE_BUYPROMPTFORMAT, 1), addIn.AnswerMessageBox());
            Assert.Null(addIn.Run(() => pres.SlideShowWindow));
            // The lesson was started on the server but no deck was uploaded to it, so it still has
            // to be ended.
            Assert.Empty(Lesson()["presentations"]);
            EndLesson();
        }

        // A see-through freeform whose picture can't be written (the folder is missing) leaves
        // no pasted picture behind on the slide.
        [Fact]
        public void AFailedShapeExportLeavesNoPastedPictureOnTheSlide()
        {
            // The folder is newly named and never created, so writing the picture there fails.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N"), "shape.png");
            addIn.Run(() =>
            {
                PowerPoint.Presentation p = addIn.App.Presentations.Add();
                PowerPoint.Slide slide = p.Slides.AddSlide(1, p.SlideMaster.CustomLayouts[1]);
                PowerPoint.FreeformBuilder builder = slide.Shapes.BuildFreeform(Microsoft.Office.Core.MsoEditingType.msoEditingAuto, 50, 50);
                builder.AddNodes(Microsoft.Office.Core.MsoSegmentType.msoSegmentLine, Microsoft.Office.Core.MsoEditingType.msoEditingAuto, 150, 50);
                builder.AddNodes(Microsoft.Office.Core.MsoSegmentType.msoSegmentLine, Microsoft.Office.Core.MsoEditingType.msoEditingAuto, 100, 120);
                PowerPoint.Shape freeform = builder.ConvertToShape();
                // The freeform is made half transparent, which makes it the see-through case that
                // the export handles.
                freeform.Fill.Transparency = 0.5f;
                int count = slide.Shapes.Count;
                // Export reports the failure with false, and the shape count taken before the
                // export shows nothing was left on the slide.
                Assert.False(new Rain.Lesson.Shape(freeform, slide).Export(path));
                Assert.Equal(count, slide.Shapes.Count);
                p.Close();
            });
            // After the temporary deck closes, the fixture's own deck is activated again for the
            // tests that follow.
            addIn.Run(() => addIn.Pres.Windows[1].Activate());
        }
    }
}
