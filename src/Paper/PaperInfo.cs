/*
 * Builds and inspects exam-paper presentations in PowerPoint, and carries a paper's metadata and
 * slide list. PreparePaper creates a new presentation whose first slide is tagged "PaperTitle" and
 * holds a tagged score textbox. IsPaper recognises a paper by that tag on slide 1. UpdateScore
 * later sums problem scores from slides 2 onward into the score textbox, recreating it through
 * AddScoreShape when findScoreShape finds none. The score box and the front-page tip both get
 * their text styling from setTips.
 */
using System.Collections.Generic;
using Rain.Data;
using Rain.Problem;
using System;
using Rain.Logs;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Microsoft.Office.Core;
using Newtonsoft.Json.Serialization;

namespace Rain.Paper
{
    public class PaperInfo : IRainAPI
    {
        /// <summary>
        /// Created once in the constructor and exposed only through Slides, which has no setter, so
        /// callers fill this list in place rather than replacing it.
        /// </summary>
        private List<PaperSlide> _slides;

        /// <summary>
        /// Null until assigned; with NullValueHandling.Ignore the JSON output omits the key instead
        /// of writing null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ID { get; set; }
        public string Title { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>
        /// Read from the add-in's active user on each access, so the value follows whoever is
        /// signed in at that moment.
        /// </summary>
        public long UserID { get { return Globals.ThisAddIn.ActiveUser.UserIdInt; } }
        public string Auth { get { return Globals.ThisAddIn.ActiveUser.Auth; } }
        public string Version { get { return "5.7"; } }
        public string Language { get { return ResourcesManager.CurrentUsedCultureName; } }

        public List<PaperSlide> Slides { get { return _slides; } }
        public PaperInfo()
        {
            ID = null;
            _slides = new List<PaperSlide>();
        }

        /// <summary>
        /// Returns true only when the first slide carries the "PaperTitle" tag that PreparePaper
        /// sets. PowerPoint objects are touched on the dispatcher thread; from another thread,
        /// Dispatcher.Invoke blocks until the lambda finishes, so ret is set before it is returned.
        /// An empty presentation gives false, and so does any exception.
        /// </summary>
        public static bool IsPaper(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            bool ret = false;
            if (Globals.ThisAddIn.Dispatcher.CheckAccess())
            {
                try
                {
                    // Slide indices are 1-based, so Slides[1] is the title slide.
                    if (Pres.Slides.Count > 0)
                        ret = PPTTagUtils.IsPaperTitle(Pres.Slides[1]);
                }
                catch { }
            }
            else
            {
                Globals.ThisAddIn.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        if (Pres.Slides.Count > 0)
                            ret = PPTTagUtils.IsPaperTitle(Pres.Slides[1]);
                    }
                    catch { }
                });
            }
            return ret;
        }

        public static Microsoft.Office.Interop.PowerPoint.Presentation PreparePaper()
        {
            Microsoft.Office.Interop.PowerPoint.Presentation ret = null;
            try
            {
                int logid = BehaviorLogManager.Log(BehaviorLog.INDEX_NEWCREATE, BehaviorLog.ACTION_NEWPAPER, DateTime.UtcNow);

                //inint presentation
                List<Microsoft.Office.Interop.PowerPoint.Shape> shapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                // msoTrue asks PowerPoint to open the new presentation in a window.
                ret = Globals.ThisAddIn.Application.Presentations.Add(MsoTriState.msoTrue);

                //clear master
                foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in ret.SlideMaster.Shapes.Placeholders)
                {
                    // Placeholders are copied into a list first so that deleting does not change
                    // the collection while it is being enumerated; the custom layouts below are
                    // handled the same way.
                    shapes.Add(shape);
                }
                foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in shapes)
                {
                    shape.Delete();
                }
                //delete original layout
                List<CustomLayout> customLayouts = new List<CustomLayout>();
                foreach (CustomLayout customLayout in ret.SlideMaster.CustomLayouts)
                {
                    customLayouts.Add(customLayout);
                }
                foreach (CustomLayout customLayout in customLayouts)
                {
                    customLayout.Delete();
                }

                // Portrait 16:10 size; the width may be adjusted next for older hosts.
                ret.PageSetup.SlideOrientation = MsoOrientation.msoOrientationVertical;
                ret.PageSetup.SlideSize = PpSlideSizeType.ppSlideSizeOnScreen16x10;

                try
                {
                    // 为保持A4的比例，对低版本PPT（不含WPP）按高度调整宽度
                    if((int)Globals.ThisAddIn.AppVersion < 14 && Globals.ThisAddIn.AppVersion != ThisAddIn.ApplicationVersion.WPP)
                    {
                        // Example: a slide height of 540 gives a width of 540 × 5 / 8 = 337.5.
                        // Failures here are ignored, so paper creation continues with the 16:10
                        // size.
                        var rightWidth = ret.PageSetup.SlideHeight * 5.0f / 8.0f;
                        if(ret.PageSetup.SlideWidth != rightWidth)
                        {
                            ret.PageSetup.SlideWidth = rightWidth;
                        }
                    } 
                }
                catch { }

                // Once the original layouts are deleted, this new layout is the only one in the
                // master, and the title slide is built on it.
                CustomLayout layout = ret.SlideMaster.CustomLayouts.Add(1);
                layout.Name = RainData.Properties.Resources.String_PAPER_CUSTOMLAYOUT_FRONTPAGENAME;
                //Create LayoutTitle
                if (layout.Shapes.HasTitle == MsoTriState.msoTrue)
                {
                    Microsoft.Office.Interop.PowerPoint.Shape title = layout.Shapes.Title;
                    // The title is a sixth of the layout height and 90% of its width, then
                    // centred: for a 540-high layout it is 90 high with Top = (540 − 90) / 2 =
                    // 225.
                    title.Height = layout.Height / 6f;
                    title.Width = layout.Width * 0.9f;
                    title.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
                    title.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                    title.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
                    title.TextFrame.TextRange.Font.Size = 26;
                    title.TextFrame.TextRange.Text = RainData.Properties.Resources.String_PAPER_FRONTPAGE_TITLEPLACEHOLDER;
                    title.Top = (layout.Height - title.Height) / 2f;
                    title.Left = (layout.Width - title.Width) / 2f;
                }

                Microsoft.Office.Interop.PowerPoint.Slide slide = ret.Slides.AddSlide(1, layout);
                // IsPaper relies on this tag to recognise the presentation as a paper.
                PPTTagUtils.SetSlideTag(slide, PPTTagUtils.PAPER_TAG, "PaperTitle", false);
                // Starts the displayed total at 0; UpdateScore rewrites it later.
                AddScoreShape(slide, ret.PageSetup.SlideWidth, ret.PageSetup.SlideHeight, 0f);
                // The tip box spans the slide width less 10 points on each side and is 80 high,
                // ending 20 points above the bottom edge.
                Microsoft.Office.Interop.PowerPoint.Shape Tips = slide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, 10, ret.PageSetup.SlideHeight - 100, ret.PageSetup.SlideWidth - 20, 80);
                Tips.Fill.Visible = MsoTriState.msoFalse;
                Tips.Line.Visible = MsoTriState.msoFalse;
                setTips(Tips, RainData.Properties.Resources.String_PAPER_FRONTPAGE_TIP_TEXT, 20);

                // Closes the log entry opened at the start, using the same id; this is reached
                // only when every step above succeeded.
                BehaviorLogManager.Log(logid, BehaviorLog.ACTION_NEWPAPER, null, DateTime.UtcNow, true);
            }
            catch (Exception ex)
            {
                // Errors are logged, not thrown, so the caller gets null or a partly built
                // presentation and has to check it.
                Globals.ThisAddIn.log("New paper Failed. " + ex.ToString(), Definations.LogLevel.Error, null);
            }
            return ret;
        }

        /// <summary>
        /// Sums the Score of every slide after the title that ParseProblemSlide turns into a
        /// problem. Slides that raise ProblemException or yield null add nothing, while other
        /// exceptions propagate. With only the title slide, nothing is updated.
        /// </summary>
        public static void UpdateScore(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            if (Pres.Slides.Count > 1)
            {
                Microsoft.Office.Interop.PowerPoint.Shape scoreShape = findScoreShape(Pres);
                float score = 0f;
                for (int i = 2; i <= Pres.Slides.Count; i++)
                {
                    RainProblem p = null;
                    try
                    {
                        List<string> logs = null;
                        p = Globals.ThisAddIn.ParseProblemSlide(Pres.Slides[i], false, ref logs);
                        if (p != null)
                            score += p.Score;
                    }
                    catch (ProblemException) { }
                }

                // If the tagged score box is gone, a new one is placed on slide 1 instead. Scores
                // print with at most two decimals: 12.5 shows "12.5", 10 shows "10" and 3.333
                // shows "3.33".
                if (scoreShape == null)
                    AddScoreShape(Pres.Slides[1], Pres.PageSetup.SlideWidth, Pres.PageSetup.SlideHeight, score);
                else
                    scoreShape.TextFrame.TextRange.Text = String.Format(RainData.Properties.Resources.String_PAPER_SCORE, String.Format("{0:0.##}", score));
            }
        }

        /// <summary>
        /// Returns the first shape on slide 1 whose PAPER_TAG is "PaperScore". Returns null when no
        /// shape matches or the presentation has no slides.
        /// </summary>
        protected static Microsoft.Office.Interop.PowerPoint.Shape findScoreShape(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            if (Pres.Slides.Count > 0)
            {
                for (int i = 1; i <= Pres.Slides[1].Shapes.Count; i++)
                {
                    if (PPTTagUtils.GetShapeTag(Pres.Slides[1].Shapes[i], PPTTagUtils.PAPER_TAG) == "PaperScore")
                    {
                        return Pres.Slides[1].Shapes[i];
                    }
                }
            }
            return null;
        }

        protected static void AddScoreShape(Microsoft.Office.Interop.PowerPoint.Slide slide, float slideWidth, float slideHeight, float score)
        {
            // A 160 × 40 box centred horizontally, with its top at two-thirds of the height minus
            // 20 so that its middle lies on the two-thirds line: for a height of 960 the top is
            // 620.
            Microsoft.Office.Interop.PowerPoint.Shape Score = slide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, (slideWidth - 160) / 2, slideHeight / 3 * 2 - 20, 160, 40);
            PPTTagUtils.SetShapeTag(Score, PPTTagUtils.PAPER_TAG, "PaperScore", false);
            setTips(Score, String.Format(RainData.Properties.Resources.String_PAPER_SCORE, String.Format("{0:0.##}", score)), 20);
            Score.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
            Score.Fill.Visible = MsoTriState.msoFalse;
            Score.Line.Visible = MsoTriState.msoFalse;
            // Runs after setTips and replaces the text colour that setTips applied.
            Score.TextFrame.TextRange.Font.Color.RGB = 0;
        }

        /// <summary>
        /// Text styling shared by the tip and score boxes. Auto-size is switched off first, so the
        /// box keeps the size it was created with when the text is set.
        /// </summary>
        protected static void setTips(Microsoft.Office.Interop.PowerPoint.Shape shape, string tips, int fontSize)
        {
            shape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
            shape.TextFrame.TextRange.Text = tips;
            shape.TextFrame.TextRange.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNone;
            shape.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
            shape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
            shape.Fill.ForeColor.RGB = System.Drawing.Color.Transparent.ToArgb();
            shape.Line.ForeColor.RGB = System.Drawing.Color.Transparent.ToArgb();
            shape.Line.Weight = 1.0f;
            shape.TextFrame.TextRange.Font.Color.RGB = 255;
            shape.TextFrame.TextRange.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignLeft;
            shape.TextFrame.TextRange.IndentLevel = 1;
            shape.TextFrame.TextRange.Font.Size = fontSize;
            shape.TextFrame.WordWrap = MsoTriState.msoTrue;
        }
    }
}
