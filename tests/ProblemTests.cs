/*
 * Tests problem slides through the shared AddInFixture, doing all PowerPoint and form access
 * through its Run on the add-in's thread. The ribbon buttons are clicked with Post, so each test
 * waits until the slide count has grown and the options pane has appeared before reading slide
 * tags and shapes. Import drives Mono's open-file dialog and then reads and closes the result
 * window, so the next test starts with no import window open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Rain.Problem;
using Rain.ProblemImport;
using RainData.Properties;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Tests
{
    // Problems: inserted from the ribbon and edited in their options pane, the pane following the
    // selected slide, and the Word import.
    [Collection("AddIn")]
    public class ProblemTests
    {
        private readonly AddInFixture addIn;
        // Each test works on the first deck, in front again after other tests' decks.
        public ProblemTests(AddInFixture addIn)
        {
            this.addIn = addIn;
            // Other test classes add decks of their own, so the first deck is brought to the front
            // again; new slides and the panes that Pane looks for then belong to it.
            addIn.Run(() => addIn.Pres.Windows[1].Activate());
        }

        // The first deck's options pane (the VSTO stand-in's window) while it is shown, else null.
        private MultipleChoiceOptions Pane() => addIn.Run(() => Application.OpenForms.OfType<Form>().Where(f => f.Visible)
            .SelectMany(f => f.Controls.OfType<MultipleChoiceOptions>()).FirstOrDefault(p => p.Problem?.ProblemSlide != null && addIn.Pres.Slides.Cast<PowerPoint.Slide>().Contains(p.Problem.ProblemSlide)));

        /// <summary>
        /// Returns the slide shown in the active window once the new problem's pane is up.
        /// </summary>
        private PowerPoint.Slide InsertSingleChoice()
        {
            int count = addIn.Run(() => addIn.Pres.Slides.Count);
            // Click only posts the click and returns at once, so the count taken before it is what
            // the wait compares against.
            addIn.Click("MultichoiceSingle");
            AddInFixture.WaitFor(() => addIn.Run(() => addIn.Pres.Slides.Count) > count && Pane() != null, "the new problem's options pane");
            return addIn.Run(() => addIn.App.ActiveWindow.View.Slide);
        }

        // Mono's open-file dialog.
        private static Form FileDialog() => Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");

        /// <summary>
        /// Each answer bullet as its text and its RainBullet tag, e.g. "B=Correct", in the order of
        /// the slide's Shapes collection.
        /// </summary>
        private static string[] Answers(PowerPoint.Slide slide) => slide.Shapes.Cast<PowerPoint.Shape>()
            .Where(s => s.Tags["RainProblem"] == "ProblemBullet").Select(s => s.TextFrame.TextRange.Text + "=" + s.Tags["RainBullet"]).ToArray();

        // Imports the file after slide 1, choosing it in the open-file dialog as a user does; the
        // result window's count of imported questions. The import button starts it, or start.
        private string Import(string file, System.Action start = null)
        {
            // Imported slides go after the selected slide, so the tests read them from index 2 on.
            addIn.Run(() => addIn.Pres.Slides[1].Select());
            if (start == null) addIn.Click("ImportBtn"); else addIn.Post(start);
            // The dialog is modal, but its own message loop still carries out the Invoke calls
            // behind Run, so polling works while it is open.
            AddInFixture.WaitFor(() => addIn.Run(FileDialog) != null, "the open-file dialog");
            addIn.Run(() =>
            {
                Form dialog = FileDialog();
                // The editable combo box takes the full path of the file.
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            });
            // The count stands on the success panel, or on the result panel when the window lists
            // slides to look at.
            string Counts(ImportResForm form) => form == null ? "" : addIn.Find<Label>(form, "TotalCountLabel_Imported").Text + addIn.Find<Label>(form, "ResTitleLabel1").Text;
            // Counts stays empty until the result window shows a count, so this waits for the
            // whole import to end. The imported-count label comes first, which the callers'
            // StartsWith checks rely on.
            AddInFixture.WaitFor(() => Counts(addIn.OpenForm<ImportResForm>()) != "", "the import result");
            ImportResForm result = addIn.OpenForm<ImportResForm>();
            string counts = Counts(result);
            // Confirming closes the result window, so a later OpenForm can't find a stale one.
            addIn.Run(() => addIn.Find<Button>(result, "ConfirmBtn").PerformClick());
            return counts;
        }

        [Fact]
        public void SingleChoiceOpensItsPaneWhichSetsTheAnswer()
        {
            PowerPoint.Slide slide = InsertSingleChoice();
            // The problem slide carries its kind in the RainProblem tag.
            Assert.Equal("MultipleChoice", addIn.Run(() => slide.Tags["RainProblem"]));
            Assert.Same(slide, addIn.Run(() => Pane().Problem.ProblemSlide));

            // Checking the second radio button makes B the only correct option, so the other three
            // bullets read Wrong.
            addIn.Run(() => ((RadioButton)Pane().Controls.Find("radioButton2", true).Single()).Checked = true);
            Assert.Equal(new[] { "A=Wrong", "B=Correct", "C=Wrong", "D=Wrong" }, addIn.Run(() => Answers(slide)));
        }

        [Fact]
        public void SelectingAProblemSlideShowsItsPaneAndAPlainSlideHidesIt()
        {
            PowerPoint.Slide problem = InsertSingleChoice();
            // A plain slide hides the pane, so Pane returns null.
            addIn.Run(() => addIn.Pres.Slides[1].Select());
            Assert.Null(Pane());

            addIn.Run(() => problem.Select());
            Assert.Same(problem, addIn.Run(() => Pane()?.Problem.ProblemSlide));
        }

        // Scoring places a picture beside the options (as the upload does for each problem slide).
        [Fact]
        public void APictureBesideTheOptionsIsScored()
        {
            PowerPoint.Slide slide = InsertSingleChoice();
            string png = System.IO.Path.GetTempFileName() + ".png";
            using (var bitmap = new System.Drawing.Bitmap(8, 8)) bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            addIn.Run(() =>
            {
                List<Bullet> bullets = ((MultipleChoice)addIn.AddIn.ProblemTable[slide]).Bullets.Cast<Bullet>().ToList();
                // The vertical span of all bullets, e.g. bullets from 100 to 300 points give top
                // 100 and bottom 300.
                float top = bullets.Min(b => b.Top), bottom = bullets.Max(b => b.Top + b.Height);
                // The picture starts one point above that span and ends one point below it (top
                // 99, height 202 in the example), at left 700.
                PowerPoint.Shape picture = slide.Shapes.AddPicture(png, MsoTriState.msoFalse, MsoTriState.msoTrue, 700, top - 1, 100, bottom - top + 2);
                // The test passes if scoring finishes without an exception.
                new Paper.ScoreManager(new List<PPTalk.Shape> { new PPTalk.Shape(picture, slide) }, bullets).Score();
                // The picture is removed so the slide stays as it was inserted.
                picture.Delete();
            });
        }

        // A fill-blank slide whose blank list is empty gets one blank a marker.
        [Fact]
        public void AFillBlankWithAnEmptyBlankListHasOneBlankAMarker()
        {
            int count = addIn.Run(() => addIn.Pres.Slides.Count);
            addIn.Click("FillBlankBtn");
            AddInFixture.WaitFor(() => addIn.Run(() => addIn.Pres.Slides.Count) > count && Pane() != null, "the new problem's options pane");
            FillBlank problem = addIn.Run(() => (FillBlank)addIn.AddIn.ProblemTable[addIn.App.ActiveWindow.View.Slide]);
            addIn.Run(() =>
            {
                var slide = (PowerPoint.Slide)problem.ProblemSlide;
                // The body gets two blank markers.
                slide.Shapes.Cast<PowerPoint.Shape>().First(s => s.Tags["RainProblem"] == "ProblemBody").TextFrame.TextRange.Text = "Capital [Blank1] and [Blank2].";
                List<string> messages = null;
                // The first build reads the blanks from the body. messages is passed by ref and
                // starts as null.
                problem.BuildProblem(false, ref messages);
                // An empty stored blank list is then added before the second build, and two
                // markers must still give two blanks.
                slide.Tags.Add("ProblemBlank", "[]");
                problem.BuildProblem(false, ref messages);
            });
            Assert.Equal(2, addIn.Run(() => problem.Blanks.Count));
        }

        // Word's HTML can carry a comment inside a paragraph.
        [Fact]
        public void WordImportReadsPastACommentInAParagraph()
        {
            string file = System.IO.Path.GetTempFileName() + ".htm";
            System.IO.File.WriteAllText(file, "<html><body><p>一、单选题</p><p>1.下列哪个是<b>偶数</b><!-- x -->（ ）</p><p>A.1</p><p>B.2</p><p>答案：B</p></body></html>");
            // The format filled with 1 means that exactly one question was imported.
            Assert.StartsWith(string.Format(Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, 1), Import(file));
        }

        [Fact]
        public void OpenMsWordImportsTheChosenFile()
        {
            string file = System.IO.Path.GetTempFileName() + ".txt";
            System.IO.File.WriteAllText(file, "一、单选题\n1.下列哪个是偶数（ ）\nA.1\nB.2\n答案：B\n");
            // OpenMsWord is posted in place of the import button's click and leads to the same
            // open-file dialog.
            Assert.StartsWith(string.Format(Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, 1), Import(file, () => addIn.Ribbons.OfType<RainRibbon>().Single().OpenMsWord()));
        }

        // Word's HTML gives each table cell its width.
        [Fact]
        public void WordImportGivesATableItsCellsWidths()
        {
            string file = System.IO.Path.GetTempFileName() + ".htm";
            // The cells are 200 and 100 wide, so the first column must come out wider.
            System.IO.File.WriteAllText(file, "<html><body><p>一、单选题</p><p>1.下表中哪个是偶数（ ）</p><table><tr><td width=\"200\">1</td><td width=\"100\">2</td></tr></table><p>A.1</p><p>B.2</p><p>答案：B</p></body></html>");
            int count = addIn.Run(() => addIn.Pres.Slides.Count);
            Import(file);
            // The slides added by the import, from slide 2 on; exactly one of them must hold a
            // table.
            float[] widths = addIn.Run(() => Enumerable.Range(2, addIn.Pres.Slides.Count - count).SelectMany(i => addIn.Pres.Slides[i].Shapes.Cast<PowerPoint.Shape>())
                .Single(x => x.HasTable == MsoTriState.msoTrue).Table.Columns.Cast<PowerPoint.Column>().Select(c => c.Width).ToArray());
            Assert.True(widths[0] > widths[1], string.Join(",", widths));
        }

        [Fact]
        public void WordImportPlacesEachQuestionAfterItsSectionAndCountsThem()
        {
            string file = System.IO.Path.GetTempFileName() + ".txt";
            // Three sections, each a heading followed by one question.
            System.IO.File.WriteAllText(file, "一、单选题（每题2分）\n1.下列哪个是偶数（ ）\nA.1\nB.2\nC.3\nD.5\n答案：B\n\n二、填空题\n2.中国的首都是__北京__。\n\n三、判断题\n3.地球是圆的。（正确）\n");
            int count = addIn.Run(() => addIn.Pres.Slides.Count);
            string counts = Import(file);

            Assert.StartsWith(string.Format(Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, 3), counts);
            string[] slides = addIn.Run(() => Enumerable.Range(2, addIn.Pres.Slides.Count - count).Select(i => addIn.Pres.Slides[i])
                .Select(s => s.Tags["RainProblem"] + ":" + string.Join("", s.Shapes.Cast<PowerPoint.Shape>().Select(x => x.TextFrame.TextRange.Text))).ToArray());
            // Each section heading gets its own slide, followed by its question's slide, so three
            // sections give six slides.
            Assert.Equal(6, slides.Length);
            // A heading slide has no RainProblem tag, so its string starts with the colon.
            Assert.Matches("^:.*单选题", slides[0]);
            Assert.Matches("^MultipleChoice:1.下列哪个是偶数", slides[1]);
            Assert.Matches("^:.*填空题", slides[2]);
            Assert.Matches("^FillBlank:2.中国的首都是", slides[3]);
            Assert.Matches("^:.*判断题", slides[4]);
            // The true-or-false question is imported as a MultipleChoice problem.
            Assert.Matches("^MultipleChoice:3.地球是圆的", slides[5]);
        }
    }
}
