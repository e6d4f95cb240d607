/*
 * Checks that startup built one ribbon whose buttons have labels. It also checks that a PowerPoint
 * shape-size event reaches the add-in's handler and resizes a tagged remark board.
 */
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Tests
{
    [Collection("AddIn")]
    public class StartTests
    {
        private readonly AddInFixture addIn;
        public StartTests(AddInFixture addIn) { this.addIn = addIn; }

        [Fact]
        public void StartBuildsTheRibbonAndWiresPowerPointEvents()
        {
            // Assert.Single fails on zero ribbons as well as on more than one.
            RibbonBase ribbon = Assert.Single(addIn.Ribbons);
            var buttons = ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>().ToList();
            // A non-empty label shows that the button's text was loaded.
            Assert.Contains(buttons, b => b.Name == "MultichoiceSingle" && !string.IsNullOrEmpty(b.Label));
            Assert.Contains(buttons, b => b.Name == "loginBtn");

            // AfterShapeSizeChange reaches DoAfterShapeSizeChange, which keeps a remark board as
            // high as the slide and 0.56 of that wide.
            PowerPoint.Slide slide = addIn.Pres.Slides[1];
            PowerPoint.Shape board = slide.Shapes.AddShape(Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle, 0, 0, 50, 50);
            board.Tags.Add("RainProblem", "ProblemRemarkBoard");
            // Setting the width raises AfterShapeSizeChange. The handler then sets both sides
            // again.
            board.Width = 100;
            Assert.Equal(addIn.Pres.PageSetup.SlideHeight, board.Height);
            // For a slide 540 high, the width is 302.4, compared to 3 decimal places.
            Assert.Equal(board.Height * 0.56f, board.Width, 3);
        }
    }
}
