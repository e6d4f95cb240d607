using System.Linq;
using System.Windows.Forms;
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
            addIn.Run(() => addIn.Pres.Windows[1].Activate());
        }

        // The first deck's options pane (the VSTO stand-in's window) while it is shown, else null.
        private MultipleChoiceOptions Pane() => addIn.Run(() => Application.OpenForms.OfType<Form>().Where(f => f.Visible)
            .SelectMany(f => f.Controls.OfType<MultipleChoiceOptions>()).FirstOrDefault(p => p.Problem?.ProblemSlide != null && addIn.Pres.Slides.Cast<PowerPoint.Slide>().Contains(p.Problem.ProblemSlide)));

        private PowerPoint.Slide InsertSingleChoice()
        {
            int count = addIn.Run(() => addIn.Pres.Slides.Count);
            addIn.Click("MultichoiceSingle");
            AddInFixture.WaitFor(() => addIn.Run(() => addIn.Pres.Slides.Count) > count && Pane() != null, "the new problem's options pane");
            return addIn.Run(() => addIn.App.ActiveWindow.View.Slide);
        }

        // Mono's open-file dialog.
        private static Form FileDialog() => Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");

        private static string[] Answers(PowerPoint.Slide slide) => slide.Shapes.Cast<PowerPoint.Shape>()
            .Where(s => s.Tags["RainProblem"] == "ProblemBullet").Select(s => s.TextFrame.TextRange.Text + "=" + s.Tags["RainBullet"]).ToArray();

        [Fact]
        public void SingleChoiceOpensItsPaneWhichSetsTheAnswer()
        {
            PowerPoint.Slide slide = InsertSingleChoice();
            Assert.Equal("MultipleChoice", addIn.Run(() => slide.Tags["RainProblem"]));
            Assert.Same(slide, addIn.Run(() => Pane().Problem.ProblemSlide));

            addIn.Run(() => ((RadioButton)Pane().Controls.Find("radioButton2", true).Single()).Checked = true);
            Assert.Equal(new[] { "A=Wrong", "B=Correct", "C=Wrong", "D=Wrong" }, addIn.Run(() => Answers(slide)));
        }

        [Fact]
        public void SelectingAProblemSlideShowsItsPaneAndAPlainSlideHidesIt()
        {
            PowerPoint.Slide problem = InsertSingleChoice();
            addIn.Run(() => addIn.Pres.Slides[1].Select());
            Assert.Null(Pane());

            addIn.Run(() => problem.Select());
            Assert.Same(problem, addIn.Run(() => Pane()?.Problem.ProblemSlide));
        }

        [Fact]
        public void WordImportPlacesEachQuestionAfterItsSectionAndCountsThem()
        {
            string file = System.IO.Path.GetTempFileName() + ".txt";
            System.IO.File.WriteAllText(file, "一、单选题（每题2分）\n1.下列哪个是偶数（ ）\nA.1\nB.2\nC.3\nD.5\n答案：B\n\n二、填空题\n2.中国的首都是__北京__。\n\n三、判断题\n3.地球是圆的。（正确）\n");
            addIn.Run(() => addIn.Pres.Slides[1].Select());
            int count = addIn.Run(() => addIn.Pres.Slides.Count);

            // Choose the file in the open-file dialog, as a user does.
            addIn.Click("ImportBtn");
            AddInFixture.WaitFor(() => addIn.Run(FileDialog) != null, "the open-file dialog");
            addIn.Run(() =>
            {
                Form dialog = FileDialog();
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            });
            AddInFixture.WaitFor(() => addIn.OpenForm<ImportResForm>() != null && addIn.Find<Label>(addIn.OpenForm<ImportResForm>(), "TotalCountLabel_Imported").Text != "", "the import result");
            ImportResForm result = addIn.OpenForm<ImportResForm>();
            string counts = addIn.Find<Label>(result, "TotalCountLabel_Imported").Text;
            addIn.Run(() => addIn.Find<Button>(result, "ConfirmBtn").PerformClick());

            Assert.StartsWith(string.Format(Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, 3), counts);
            string[] slides = addIn.Run(() => Enumerable.Range(2, addIn.Pres.Slides.Count - count).Select(i => addIn.Pres.Slides[i])
                .Select(s => s.Tags["RainProblem"] + ":" + string.Join("", s.Shapes.Cast<PowerPoint.Shape>().Select(x => x.TextFrame.TextRange.Text))).ToArray());
            Assert.Equal(6, slides.Length);
            Assert.Matches("^:.*单选题", slides[0]);
            Assert.Matches("^MultipleChoice:1.下列哪个是偶数", slides[1]);
            Assert.Matches("^:.*填空题", slides[2]);
            Assert.Matches("^FillBlank:2.中国的首都是", slides[3]);
            Assert.Matches("^:.*判断题", slides[4]);
            Assert.Matches("^MultipleChoice:3.地球是圆的", slides[5]);
        }
    }
}
