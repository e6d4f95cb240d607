/*
 * Builds and maintains choice-style question slides in the presentation: each option is a text row
 * paired with a lettered, tagged bullet shape, plus optional submit button, remark and warning
 * tip. The NewProblemSlide overloads first size the layout through the base class and itemCount,
 * then add the body, option rows and bullets, and record the answer both as a raw string (_Answer)
 * and as a per-letter list (_answer). Re-scanning an existing slide goes through
 * findBulletsAndSubmit, which sorts tagged shapes into lists that AddOptions uses to re-lay rows
 * and append one more option. Imported math and text fragments are moved from a source slide by
 * clipboard copy and paste, matched through SHAPE_ID tags, and each source shape is deleted once
 * used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using System.Windows.Forms;
using Ppt = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;
using System.Xml.XPath;
using System.Drawing.Imaging;
using Rain.Definations;
using System.Diagnostics.Eventing.Reader;
using Rain.Problem;
using System.Runtime.ExceptionServices;
using Rain.CardsAI;
using Newtonsoft.Json;
using Rain.PaperGenerateTool;

namespace Rain.Problem
{
    public abstract class MultipleChoice : PPTProblem
    {
        /// <summary>
        /// Option bullets in slide order; BuildProblem re-sorts this list by bullet text before the
        /// base class builds the problem.
        /// </summary>
        [JsonProperty(PropertyName = "bullets")]
        public List<BulletBase> Bullets = new List<BulletBase>();
        /// <summary>
        /// Read-only view of the attached question's options; it returns null when no question is
        /// attached, and the attribute then leaves "options" out of the JSON.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "options")]
        public List<Rain.PaperGenerateTool.QueOption> Options
        {
            get
            {
                if (question == null)
                    return null;

                return question.Options;
            }
        }

        /// <summary>
        /// Shape for the warning tip text box; ResetWarningTipShape creates or deletes it depending
        /// on whether an answer is set, and findBulletsAndSubmit recovers it from a slide by its
        /// "ProblemWarning" tag.
        /// </summary>
        [JsonIgnore]
        public Shape WarningTipShape;

        public override bool? HasCountableAnswers => true;

        /// <summary>
        /// Raw answer string as received from the import source, for example "AC"; the LibQuestion
        /// path never assigns it.
        /// </summary>
        protected string _Answer;

        public override string Answer
        {
            get
            {
                return _Answer;
            }
        }

        /// <summary>
        /// Answer split into single entries, for example "AC" becomes ["A","C"];
        /// ResetWarningTipShape treats an empty list as "no answer set".
        /// </summary>
        protected List<string> _answer = new List<string>();

        public override List<string> answer
        {
            get
            {
                return _answer;
            }
        }

        /// <summary>
        /// Placeholder text placed in new, empty option boxes; IsDefaultItemTips compares against
        /// this same value to tell an untouched box from an edited one.
        /// </summary>
        [JsonIgnore]
        protected virtual string DefaultItemTips
        {
            get
            {
                return RainData.Properties.Resources.String_RAINPROBLEM_ITEM_GENERAL_TEXT;
            }
        }


        /// <summary>
        /// Auto-shape type each subclass uses when NewBulletShape draws its option bullets.
        /// </summary>
        [JsonIgnore]
        protected abstract MsoAutoShapeType AnswerShape { get; }

        /// <summary>
        /// All constructors only forward to the matching PPTProblem constructor; slide content is
        /// created later by the NewProblemSlide overloads.
        /// </summary>
        public MultipleChoice(Slide afterSlide, float score_ = 1f, int libraryID = 0) :
            base(afterSlide, score_, libraryID)
        { }

        public MultipleChoice(Slide slide, bool strict) : base(slide, strict)
        { }

        public MultipleChoice(Slide afterSlide, Rain.PaperGenerateTool.Question question, Slide shapeSlide) :
            base(afterSlide, question, shapeSlide)
        { }

        public MultipleChoice(Slide afterSlide, Rain.PaperGenerateTool.Question question, Rain.PaperGenerateTool.HtmlParseResult htmlRes) :
            base(afterSlide, question, htmlRes)
        { }

        public MultipleChoice(Slide afterSlide, LibQuestion question, Rain.HtmlParseResult htmlRes) :
            base(afterSlide, question, htmlRes)
        { }

        public MultipleChoice(Slide afterSlide, Rain.CardsAI.Question question) :
            base(afterSlide, question)
        { }

        /// <summary>
        /// Recursively walks one shape and records it by its PROBLEM_TAG value into the ref lists
        /// or the matching single-shape fields. Groups are descended into, except groups with more
        /// than 50 items that do not carry the "ProblemTypeMarker" type tag. Any exception raised
        /// while reading one shape is swallowed, so that shape is skipped and the caller's scan
        /// carries on with the next one.
        /// </summary>
        protected virtual void findBulletsAndSubmit(Shape shape, ref List<Shape> bodyShapes,
            ref List<Shape> bulletShapes, ref List<Shape> submitShapes, ref List<Shape> itemShapes)
        {
            // Courseware-format slides get their shapes preprocessed before the tags are read.
            if (SlideIsRainCourseware())
            {
                PreprocessForRainCourseware(shape);
            }

            try
            {
                if (shape.Type == MsoShapeType.msoGroup)
                {
                    // A tag lookup failure on the group only clears this flag; the group can still
                    // be descended into if it is small enough.
                    bool isProblemShape = false;
                    try
                    {
                        if (string.Equals(Rain.PPTTagUtils.GetShapeTag(shape, Rain.PPTTagUtils.PROBLEM_TYPE_TAG), "ProblemTypeMarker"))
                        {
                            TypeGroupShape = shape;
                            isProblemShape = true;
                        }
                    }
                    catch (Exception e) { }

                    // Example: an untagged group of 60 shapes is skipped whole, while a tagged
                    // marker group is always descended into, whatever its size.
                    if (isProblemShape || shape.GroupItems.Count <= 50)
                    {
                        foreach (Shape subshape in shape.GroupItems)
                        {
                            findBulletsAndSubmit(subshape, ref bodyShapes, ref bulletShapes, ref submitShapes, ref itemShapes);
                        }
                    }
                }
                else
                {
                    string problemTag = Rain.PPTTagUtils.GetShapeTag(shape, Rain.PPTTagUtils.PROBLEM_TAG);

                    // Shapes with an unknown or missing tag are ignored here, but they can still
                    // match a marker name below.
                    switch (problemTag)
                    {
                        case "ProblemBullet":
                            bulletShapes.Add(shape);
                            break;

                        case "ProblemSubmit":
                            submitShapes.Add(shape);
                            break;

                        case "ProblemItem":
                            itemShapes.Add(shape);
                            break;

                        case "ProblemSetting":
                            SettingShape = shape;
                            break;

                        case "ProblemWarning":
                            WarningTipShape = shape;
                            break;

                        case "ProblemBody":
                            bodyShapes.Add(shape);
                            break;

                        default:
                            break;
                    }

                    // Problem Type Marker
                    if (!string.IsNullOrEmpty(Rain.PPTTagUtils.GetShapeTag(shape, Rain.PPTTagUtils.PROBLEM_TYPE_TAG)))
                    {
                        // Shapes that carry any type tag are told apart by their shape name and
                        // stored in the base class's marker fields.
                        switch (shape.Name)
                        {
                            case TITLEBACKGROUND_NAME:
                                TitleBackgroundShape = shape;
                                break;
                            case TYPEBLOCK_NAME:
                                TypeBlockShape = shape;
                                break;
                            case TYPETEXT_NAME:
                                TypeTextShape = shape;
                                break;
                            case TIPTEXT_NAME:
                                TipShape = shape;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Runs the base marker layout first, then lifts the warning tip to the top of the z-order
        /// so the marker shapes don't cover it.
        /// </summary>
        public override void SetTypeMarker()
        {
            base.SetTypeMarker();
            if (WarningTipShape != null)
                WarningTipShape.ZOrder(MsoZOrderCmd.msoBringToFront);
        }

        /// <summary>
        /// Fresh blank question: the base class draws the body, then this adds itemCount empty
        /// option boxes with placeholder text and bullets lettered A, B, C and so on.
        /// </summary>
        public override void NewProblemSlide()
        {
            //body
            base.NewProblemSlide();

            for (int i = 0; i < itemCount; i++)
            {
                Shape item = problemSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, itemsLeft, itemsTop[i], itemsWidth, itemsHeight);
                item.Fill.Visible = MsoTriState.msoFalse;
                item.Line.Visible = MsoTriState.msoFalse;
                Rain.PPTTagUtils.SetShapeTag(item, Rain.PPTTagUtils.PROBLEM_TAG, "ProblemItem", convertToRainCourseware: IsRainCourseware);
                setTips(item, DefaultItemTips, 26);
            }

            // Bullet column placement. If the gap between bodyLeft and itemsLeft is smaller than
            // 1.2 bullet diameters, diam shrinks by 20%. If the gap then fits, the bullet is
            // centred in it; otherwise it sits just left of the items. Example: bodyLeft 40,
            // itemsLeft 100, diam 30 gives bulletLeft (100+40-30)/2 = 55, so the bullet spans 55
            // to 85 and its centre is at 70. With diam 80, diam becomes 64, and since 60 is not
            // greater than 76.8, bulletLeft = 100-70.4 = 29.6.
            float bulletLeft;
            if (diam * 1.2f > itemsLeft - bodyLeft)
                diam *= 0.8f;
            if (itemsLeft - bodyLeft > diam * 1.2f)
                bulletLeft = (itemsLeft + bodyLeft - diam) / 2;
            else
                bulletLeft = itemsLeft - diam * 1.1f;
            for (int i = 0; i < itemCount; i++)
            {
                // 65 is the character code of 'A', so row i gets 'A'+i; example: i = 2 gives "C".
                string symbol = ((char)(65 + i)).ToString();

                // Subtracting the bullet diameter from the row height and halving the result
                // centres the bullet vertically on its option row.
                Bullet bullet = new Bullet(
                    NewBulletShape(problemSlide, symbol, AnswerShape, bulletLeft, itemsTop[i] + (itemsHeight - diam) / 2, diam, diam, TypeTag, isRainCourseware: IsRainCourseware), IsRainCourseware);
                bullet.Checked = false;
                Bullets.Add(bullet);
            }

            if (ShowSubmit)
            {
                AddSubmitButton();
            }
        }

        /// <summary>
        /// The attribute lets the catch blocks below receive corrupted-state exceptions raised
        /// through COM instead of letting them end the process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected static Shape NewBulletShape(Slide slide, string label, MsoAutoShapeType type, float left, float top, float width, float height, String problemType, bool isRainCourseware)
        {
            Shape bullet = slide.Shapes.AddShape(type, left, top, width, height);

            try
            {
                // On WPP the shape reference returned by AddShape is replaced by the last shape in
                // the slide's collection, which is the one just added; any error in this check is
                // ignored and the original reference is kept.
                if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                {
                    bullet = slide.Shapes[slide.Shapes.Count];
                }
            }
            catch { }

            bullet.Fill.Visible = MsoTriState.msoTrue;
            bullet.Fill.Solid();
            bullet.Line.Visible = MsoTriState.msoTrue;
            bullet.Line.Style = MsoLineStyle.msoLineSingle;
            bullet.Line.DashStyle = MsoLineDashStyle.msoLineSolid;
            // AutoSize is turned off before the label is written, so the fixed diam-by-diam size
            // stays as given.
            bullet.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
            bullet.TextFrame.TextRange.Text = label;
            bullet.TextFrame.TextRange.Font.Size = 16;
            bullet.TextFrame.TextRange.Font.Name = "Microsoft Yahei";
            bullet.TextFrame.TextRange.Font.NameAscii = "Microsoft Yahei";
            bullet.TextFrame.TextRange.Font.NameOther = "Microsoft Yahei";
            bullet.TextFrame.TextRange.Font.NameFarEast = "Microsoft Yahei";
            bullet.LockAspectRatio = MsoTriState.msoTrue;
            bullet.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
            bullet.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
            bullet.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
            // The auto-shape type is applied again after the text is set, using the same type
            // passed to AddShape.
            bullet.AutoShapeType = type;

            // These two tags let findBulletsAndSubmit find the shape again as a bullet and tell
            // its problem type.
            Rain.PPTTagUtils.SetShapeTag(bullet, Rain.PPTTagUtils.PROBLEM_TAG, "ProblemBullet", convertToRainCourseware: isRainCourseware);
            Rain.PPTTagUtils.SetShapeTag(bullet, Rain.PPTTagUtils.PROBLEM_TYPE_TAG, problemType, convertToRainCourseware: isRainCourseware);

            // Indents are cleared so the single-letter label stays centred; a failure here is only
            // logged, and the bullet is still returned.
            try
            {
                bullet.TextFrame2.TextRange.ParagraphFormat.LeftIndent = 0;
                bullet.TextFrame2.TextRange.ParagraphFormat.FirstLineIndent = 0;
                if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                {
                    bullet.TextFrame2.TextRange.ParagraphFormat.RightIndent = 0;
                    // The indent level is capped at 1 only on WPP, and only when it is above 1.
                    if (bullet.TextFrame2.TextRange.ParagraphFormat.IndentLevel > 1)
                        bullet.TextFrame2.TextRange.ParagraphFormat.IndentLevel = 1;
                }
            }
            catch (Exception e)
            {
                Globals.ThisAddIn.log("Clear indent of Bullet failed. " + e.ToString(), LogLevel.SIGNIFICANT);
            }

            return bullet;
        }

        /// <summary>
        /// Builds from a question whose title and option texts can refer to tagged shapes on
        /// shapeSlide; AddItem moves those shapes onto the problem slide in reading order.
        /// </summary>
        public override void NewProblemSlide(Rain.PaperGenerateTool.Question question, Slide shapeSlide)
        {
            //score and headling and body
            base.NewProblemSlide(question, shapeSlide);

            AddItem(shapeSlide, question.Title, bodyLeft, bodyTop, bodyWidth, bodyHeight);

            //options and bullet

            float bulletLeft;
            if (diam * 1.2f > itemsLeft - bodyLeft)
                diam *= 0.8f;
            if (itemsLeft - bodyLeft > diam * 1.2f)
                bulletLeft = (itemsLeft + bodyLeft - diam) / 2;
            else
                bulletLeft = itemsLeft - diam * 1.1f;

            //options
            itemCount = question.Options.Count;
            if (itemCount < 2)
            {
                itemCount = 2;
            }
            InitRainProblemData();

            for (int i = 0; i < question.Options.Count; i++)
            {
                AddItem(shapeSlide, question.Options[i].content, itemsLeft + 8, itemsTop[i], itemsWidth, itemsHeight);

                Bullet bullet =
                    new Bullet(NewBulletShape(problemSlide,
                        question.Options[i].title, AnswerShape, bulletLeft, itemsTop[i] + (itemsHeight - diam) / 2, diam, diam, TypeTag, isRainCourseware: IsRainCourseware), IsRainCourseware);
                // The option's own title becomes the bullet label in place of a generated letter.
                bullet.Text = question.Options[i].title;

                // Answer matching is a substring test on the title; example: Answer "AC" checks
                // the bullets titled "A" and "C" and leaves "B" unchecked.
                bullet.Checked = !string.IsNullOrEmpty(question.Answer) && question.Answer.Contains(question.Options[i].title);
                Bullets.Add(bullet);
            }

            if (!string.IsNullOrEmpty(question.Explain))
            {
                HasRemark = true;
                Remark = question.Explain;
            }

            _Answer = question.Answer;
            if (!string.IsNullOrEmpty(question.Answer))
            {
                foreach (char ch in question.Answer)
                {
                    _answer.Add(ch.ToString());
                }
            }

            // Here the question's score is always copied, even when it is zero; the other
            // overloads copy it only when it is above zero.
            Score = ((float)question.Score);
            if (ShowSubmit)
            {
                AddSubmitButton();
            }
        }

        /// <summary>
        /// Builds from an HTML-parsed question. itemCount is fixed before the base call, so that
        /// the base layout can use it for the rows.
        /// </summary>
        public override void NewProblemSlide(Rain.PaperGenerateTool.Question question, Rain.PaperGenerateTool.HtmlParseResult htmlRes)
        {

            itemCount = question.Options.Count;
            if (itemCount < 2)
            {
                itemCount = 2;
            }

            //score and headling and body
            base.NewProblemSlide(question, htmlRes);

            // Recorded before the bullet placement below, which can shrink diam by 20%.
            DefaultHeight = diam;

            string titleText;
            // An ID of -1 means no number is shown; example: ID 3 with title "Sum?" gives
            // "3.Sum?".
            if (question.ID != -1)
            {
                int Index = question.ID;
                titleText = Index.ToString() + "." + question.Title;
            }
            else
                titleText = question.Title;
            AddItem(titleText, htmlRes, bodyLeft, bodyTop, bodyWidth, bodyHeight,
                "ProblemBody", Color.Black);

            //options and bullet

            float bulletLeft;
            if (diam * 1.2f > itemsLeft - bodyLeft)
                diam *= 0.8f;
            if (itemsLeft - bodyLeft > diam * 1.2f)
                bulletLeft = (itemsLeft + bodyLeft - diam) / 2;
            else
                bulletLeft = itemsLeft - diam * 1.1f;

            //options
            for (int i = 0; i < question.Options.Count; i++)
            {
                AddItem(question.Options[i].content, htmlRes,
                    itemsLeft, itemsTop[i], itemsWidth, itemsHeight, "ProblemItem", Color.Black);
                Bullet bullet =
                    new Bullet(NewBulletShape(problemSlide,
                        question.Options[i].title, AnswerShape,
                        bulletLeft, itemsTop[i] + (itemsHeight - diam) / 2, diam, diam, TypeTag, IsRainCourseware), IsRainCourseware);
                bullet.Text = question.Options[i].title;
                if (!string.IsNullOrEmpty(question.Answer))
                {
                    bullet.Checked = question.Answer.Contains(question.Options[i].title);
                }
                else
                {
                    bullet.Checked = false;
                }
                Bullets.Add(bullet);
            }

            // With only one parsed option, a red notice and a second unchecked bullet are added on
            // row 1, so the slide still has two choices.
            if (Bullets.Count == 1)
            {
                question.ShowPrompt = true;
                AddItem(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_MISSEDITEM_TEXT, htmlRes, itemsLeft, itemsTop[1], itemsWidth, itemsHeight, "ProblemItem", Color.Red);
                int Index = 0;
                // The next label is the character after the first bullet's label, for example "A"
                // leads to "B"; with an empty label it falls back to 65, which is 'A'.
                if (!string.IsNullOrEmpty(Bullets[0].Label))
                {
                    Index = Bullets[0].Label[0] + 1;
                }
                else
                {
                    Index = 65;
                }
                char label = (char)Index;
                Bullet bullet =
                    new Bullet(NewBulletShape(problemSlide,
                        label.ToString(), AnswerShape,
                        bulletLeft, itemsTop[1] + (itemsHeight - diam) / 2, diam, diam, TypeTag, IsRainCourseware), IsRainCourseware);
                bullet.Text = label.ToString();
                bullet.Checked = false;
                Bullets.Add(bullet);
            }

            // The explanation goes into a remark board 20 points in from each side and 100 points
            // below its top; the board's default placeholder text is then deleted, if the remark
            // body still holds exactly that text.
            if (!string.IsNullOrEmpty(question.Explain))
            {
                HasRemark = true;
                AddRemarkBoard();
                AddItem(question.Explain, htmlRes,
                    RemarkBoard.Left + 20, RemarkBoard.Top + 100, RemarkBoard.Width - 40, 150, "ProblemRemark", Color.Black);

                if (RemarkBody != null)
                    if (RemarkBody.TextFrame.HasText == MsoTriState.msoTrue && RemarkBody.TextFrame.TextRange.Text == RainData.Properties.Resources.String_RAINPROBLEM_BODY_REMARK_TEXT)
                    {
                        RemarkBody.TextFrame.DeleteText();
                    }
            }

            _Answer = question.Answer;
            if (!String.IsNullOrEmpty(question.Answer))
            {
                foreach (char ch in question.Answer)
                {
                    _answer.Add(ch.ToString());
                }
            }

            if (question.Score > 0)
            {
                Score = ((float)question.Score);
            }
            // Called once the answer list is filled, since the tip shape may depend on the answer.
            ResetTipShape();
            if (ShowSubmit)
            {
                AddSubmitButton();
            }
        }

        /// <summary>
        /// Library-question variant of the HTML import. Here the answer is already a list of option
        /// titles, so it is added to _answer as is and _Answer stays unset; the remark is built by
        /// NewProblemSlide_Remark.
        /// </summary>
        public override void NewProblemSlide(LibQuestion question, Rain.HtmlParseResult htmlRes)
        {
            itemCount = question.Options.Count;
            if (itemCount < 2)
            {
                itemCount = 2;
            }

            //score and headling and body
            base.NewProblemSlide(question, htmlRes);

            DefaultHeight = diam;

            string titleText = question.Body;
            AddItem(titleText, htmlRes, bodyLeft, bodyTop, bodyWidth, bodyHeight,
                "ProblemBody", Color.Black);

            float bulletLeft;
            if (diam * 1.2f > itemsLeft - bodyLeft)
                diam *= 0.8f;
            if (itemsLeft - bodyLeft > diam * 1.2f)
                bulletLeft = (itemsLeft + bodyLeft - diam) / 2;
            else
                bulletLeft = itemsLeft - diam * 1.1f;

            //options
            for (int i = 0; i < question.Options.Count; i++)
            {
                AddItem(question.Options[i].content, htmlRes,
                    itemsLeft, itemsTop[i], itemsWidth, itemsHeight, "ProblemItem", Color.Black);
                Bullet bullet = new Bullet(
                    NewBulletShape(problemSlide,
                        question.Options[i].title, AnswerShape, bulletLeft,
                        itemsTop[i] + (itemsHeight - diam) / 2, diam, diam, TypeTag, IsRainCourseware), IsRainCourseware);

                bullet.Text = question.Options[i].title;
                // A null or empty answer list leaves every bullet unchecked; otherwise the list is
                // checked for the option's exact title.
                if (question.Answer != null && question.Answer.Count > 0)
                {
                    bullet.Checked = question.Answer.Contains(question.Options[i].title);
                }
                else
                {
                    bullet.Checked = false;
                }
                Bullets.Add(bullet);
            }

            if (Bullets.Count == 1)
            {
                AddItem(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_MISSEDITEM_TEXT, htmlRes, itemsLeft, itemsTop[1], itemsWidth, itemsHeight, "ProblemItem", Color.Red);
                int Index = 0;
                if (!string.IsNullOrEmpty(Bullets[0].Label))
                {
                    Index = Bullets[0].Label[0] + 1;
                }
                else
                {
                    Index = 65;
                }
                char label = (char)Index;
                Bullet bullet =
                    new Bullet(NewBulletShape(problemSlide,
                        label.ToString(), AnswerShape,
                        bulletLeft, itemsTop[1] + (itemsHeight - diam) / 2, diam, diam, TypeTag, IsRainCourseware), IsRainCourseware);
                bullet.Text = label.ToString();
                bullet.Checked = false;
                Bullets.Add(bullet);
            }

            NewProblemSlide_Remark(question, htmlRes);

            if (question.Answer != null && question.Answer.Count > 0)
            {
                _answer.AddRange(question.Answer);
            }

            if (question.Score > 0)
            {
                Score = ((float)question.Score);
            }
            ResetTipShape();
            if (ShowSubmit)
            {
                AddSubmitButton();
            }
        }

        /// <summary>
        /// Builds a question whose options carry plain text; a null parse result is passed to
        /// AddItem, so titles and options are added with no HTML parse data.
        /// </summary>
        public override void NewProblemSlide(Rain.CardsAI.Question question)
        {
            itemCount = question.Options.Count;
            if (itemCount < 2)
            {
                itemCount = 2;
            }

            //score and headling and body
            base.NewProblemSlide(question);

            DefaultHeight = diam;

            Rain.PaperGenerateTool.HtmlParseResult htmlRes = null;

            string titleText = question.Title;
            AddItem(titleText, htmlRes, bodyLeft, bodyTop, bodyWidth, bodyHeight,
                "ProblemBody", Color.Black);

            //options and bullet

            float bulletLeft;
            if (diam * 1.2f > itemsLeft - bodyLeft)
                diam *= 0.8f;
            if (itemsLeft - bodyLeft > diam * 1.2f)
                bulletLeft = (itemsLeft + bodyLeft - diam) / 2;
            else
                bulletLeft = itemsLeft - diam * 1.1f;

            //options
            for (int i = 0; i < question.Options.Count; i++)
            {
                AddItem(question.Options[i].content, htmlRes,
                    itemsLeft, itemsTop[i], itemsWidth, itemsHeight, "ProblemItem", Color.Black);
                Bullet bullet = new Bullet(
                    NewBulletShape(problemSlide, question.Options[i].title, AnswerShape, bulletLeft,
                        itemsTop[i] + (itemsHeight - diam) / 2, diam, diam, TypeTag, isRainCourseware: IsRainCourseware), IsRainCourseware);

                bullet.Text = question.Options[i].title;
                if (!string.IsNullOrEmpty(question.Answer))
                {
                    bullet.Checked = question.Answer.Contains(question.Options[i].title);
                }
                else
                {
                    bullet.Checked = false;
                }
                Bullets.Add(bullet);
            }

            if (Bullets.Count == 1)
            {
                AddItem(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_MISSEDITEM_TEXT, htmlRes, itemsLeft, itemsTop[1], itemsWidth, itemsHeight, "ProblemItem", Color.Red);
                int Index = 0;
                if (!string.IsNullOrEmpty(Bullets[0].Label))
                {
                    Index = Bullets[0].Label[0] + 1;
                }
                else
                {
                    Index = 65;
                }
                char label = (char)Index;
                Bullet bullet =
                    new Bullet(NewBulletShape(problemSlide,
                        label.ToString(), AnswerShape,
                        bulletLeft, itemsTop[1] + (itemsHeight - diam) / 2, diam, diam, TypeTag, IsRainCourseware), IsRainCourseware);
                bullet.Text = label.ToString();
                bullet.Checked = false;
                Bullets.Add(bullet);
            }

            _Answer = question.Answer;
            if (!string.IsNullOrEmpty(question.Answer))
            {
                foreach (char ch in question.Answer)
                {
                    _answer.Add(ch.ToString());
                }
            }

            if (question.Score > 0)
            {
                Score = ((float)question.Score);
            }
            ResetTipShape();
            if (ShowSubmit)
            {
                AddSubmitButton();
            }
        }

        /// <summary>
        /// Lays out text that contains placeholders for math shapes, which are held as tagged
        /// shapes on shapeSlide. If there are no math entries, the whole text goes into one box.
        /// Otherwise the text is split around the math entries into text pieces. Text pieces and
        /// copied math shapes are then placed in turn from left to right, and the row wraps 30
        /// points lower at left whenever the next x position reaches the slide width.
        /// </summary>
        public void AddItem(Slide shapeSlide, string tagText, float left, float top, float width, float height)
        {
            string[] tags;
            string[] texts;
            string[] maths;
            Rain.Utils.GetShapeTagTexts(tagText, out tags, out texts, out maths);
            if (maths.Length == 0)
            {
                AddTextAndOMath(shapeSlide, tagText, texts, left, top, width, height);
                return;
            }
            var docPPT = Pres as Presentation;
            // The loop reads _TempItems[i] up to i = maths.Length, so the split result must have
            // one more piece than there are math entries: the text before, between and after them.
            string[] _TempItems = Rain.Utils.ArraySplit(tagText, maths);
            float l = left;
            int i;
            for (i = 0; i < maths.Length; i++)
            {
                if (!string.IsNullOrEmpty(_TempItems[i]))
                {
                    Shape item = AddTextAndOMath(shapeSlide, _TempItems[i], texts, l, top, width, height);
                    // Each text box is narrowed to the width its text takes up, plus its margins,
                    // so the next piece can start right after it.
                    item.Width = item.TextFrame.TextRange.BoundWidth + item.TextFrame.MarginLeft + item.TextFrame.MarginRight;
                    l = item.Left + item.Width;
                    if (l >= docPPT.PageSetup.SlideWidth)
                    {
                        l = left;
                        top += 30;
                    }
                }
                // CopyShape returns null when no source shape carries the entry's ID, and its Left
                // is read straight after, so each math entry must have a matching shape on
                // shapeSlide.
                var itemShape = CopyShape(shapeSlide, maths[i], l, top, height);
                l = itemShape.Left + itemShape.Width;
                if (l >= docPPT.PageSetup.SlideWidth)
                {
                    l = left;
                    top += 30;
                }
            }
            // The last piece gets special handling. If it runs past the slide edge and more than
            // half its width is still on the slide, it is clipped to the edge; otherwise it moves
            // to the next row. Example: slide width 960, Left 900, Width 100, so 960-900 = 60,
            // which is more than 50, and the width becomes 60.
            if (!string.IsNullOrEmpty(_TempItems[i]))
            {
                Shape item = AddTextAndOMath(shapeSlide, _TempItems[i], texts, l, top, width, height);
                item.Width = item.TextFrame.TextRange.BoundWidth + item.TextFrame.MarginLeft + item.TextFrame.MarginRight;
                l = item.Left + item.Width;
                if (item.Left + item.Width >= docPPT.PageSetup.SlideWidth)
                {
                    if (docPPT.PageSetup.SlideWidth - item.Left > item.Width / 2)
                    {
                        item.Width = docPPT.PageSetup.SlideWidth - item.Left;
                        return;
                    }
                    item.Left = left;
                    item.Top = top + 30;
                }
            }
        }

        /// <summary>
        /// Creates a box with font size 26 holding tagText. For each entry in the array passed in,
        /// it finds the source shape whose SHAPE_ID tag equals the entry's ID, then pastes that
        /// shape's text over the placeholder Spliter+entry+Spliter+"_". Each source shape is
        /// deleted once used. The system clipboard is cleared and overwritten along the way.
        /// </summary>
        private Shape AddTextAndOMath(Slide shapeSlide, string tagText, string[] math,
            float left, float top, float width, float height)
        {
            Clipboard.Clear();
            Shape addbox_c =
                AddRect(left, top, width, height, tagText, 26);
            for (int k = 0; k < math.Length; k++)
            {
                for (int i = 1; i <= shapeSlide.Shapes.Count; ++i)
                {
                    var sourceShape = shapeSlide.Shapes[i];
                    string sourTag = Rain.PPTTagUtils.GetShapeTag(sourceShape, "SHAPE_ID");
                    if (!string.IsNullOrEmpty(sourTag))
                    {
                        string tagId, resourceType;
                        Rain.Utils.GetShapeIDAndType(math[k], out tagId, out resourceType);
                        if (!string.IsNullOrEmpty(tagId) && sourTag == tagId)
                        {
                            Clipboard.Clear();
                            if (sourceShape.TextFrame.HasText == MsoTriState.msoTrue)
                            {
                                sourceShape.TextFrame.TextRange.Copy();
                                TextRange placeHolder = addbox_c.TextFrame.TextRange.Find(Rain.Utils.Spliter + math[k] + Rain.Utils.Spliter + "_");
                                // If the placeholder text is not found, this entry is skipped and
                                // its source shape is left in place.
                                if (placeHolder == null)
                                {
                                    break;
                                }
                                placeHolder.Paste();
                                // Deletes the first paragraph break inside the pasted range, so
                                // the pasted text stays on the line of the text around it.
                                placeHolder.Find("\r").Delete();
                                sourceShape.Delete();
                                break;
                            }
                        }
                    }
                }
            }
            // The font size is lowered one point at a time until the text fits the given height.
            while (addbox_c.TextFrame.TextRange.BoundHeight > height)
            {
                addbox_c.TextFrame.TextRange.Font.Size--;
            }

            return addbox_c;
        }

        /// <summary>
        /// Same one-point-at-a-time font reduction as at the end of AddTextAndOMath, for a shape
        /// that already exists.
        /// </summary>
        private void Shrink(Shape item, float height)
        {
            while (item.TextFrame.TextRange.BoundHeight > height)
            {
                item.TextFrame.TextRange.Font.Size--;
            }
        }

        /// <summary>
        /// Moves the first shapeSlide shape whose SHAPE_ID matches the ID in tagText onto the
        /// problem slide by copy and paste. The pasted shape is placed at left and centred
        /// vertically within dHeight; for example, dHeight 40 and a 20-point-tall shape gives
        /// top+10. Returns null if no shape matches.
        /// </summary>
        private ShapeRange CopyShape(Slide shapeSlide, string tagText, float left, float top, float dHeight)
        {
            ShapeRange shapeRange = null;
            for (int i = 1; i <= shapeSlide.Shapes.Count; ++i)
            {
                var sourceShape = shapeSlide.Shapes[i];
                string sourTag = Rain.PPTTagUtils.GetShapeTag(sourceShape, "SHAPE_ID");
                if (!string.IsNullOrEmpty(sourTag))
                {
                    string tagId, resourceType;
                    Rain.Utils.GetShapeIDAndType(tagText, out tagId, out resourceType);
                    if (!string.IsNullOrEmpty(tagId) && sourTag == tagId)
                    {
                        Clipboard.Clear();
                        sourceShape.Copy();
                        shapeRange = problemSlide.Shapes.Paste();
                        shapeRange.Left = left;
                        shapeRange.Top = top + (dHeight - shapeRange.Height) / 2;
                        sourceShape.Delete();
                        break;
                    }
                }
            }

            return shapeRange;
        }

        /// <summary>
        /// Styles a shape as a plain, borderless, left-aligned text box holding tips, then brings
        /// in every tagged shape on shapeSlide whose ID matches tagText. Text shapes are pasted
        /// over the first match of tagText in the box; other shapes are pasted onto the problem
        /// slide as they are.
        /// </summary>
        public void SetShapes(Shape shape, string tips, int fontSize, Slide shapeSlide, string tagText)
        {
            shape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
            shape.TextFrame.TextRange.Text = tips;
            shape.TextFrame.TextRange.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNone;
            shape.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
            shape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
            shape.Fill.ForeColor.RGB = System.Drawing.Color.Transparent.ToArgb();
            shape.Line.ForeColor.RGB = System.Drawing.Color.Transparent.ToArgb();
            shape.Fill.Visible = MsoTriState.msoFalse;
            shape.Line.Weight = 1f;
            shape.Line.Visible = MsoTriState.msoFalse;
            shape.TextFrame.TextRange.Font.Color.RGB = 0;
            shape.TextFrame.TextRange.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignLeft;
            shape.TextFrame.TextRange.IndentLevel = 1;
            shape.TextFrame.TextRange.Font.Size = fontSize;
            shape.TextFrame.TextRange.Font.Name = "Microsoft Yahei";
            shape.TextFrame.TextRange.Font.NameAscii = "Microsoft Yahei";
            shape.TextFrame.TextRange.Font.NameOther = "Microsoft Yahei";
            shape.TextFrame.TextRange.Font.NameFarEast = "Microsoft Yahei";
            for (int i = 1; i <= shapeSlide.Shapes.Count; ++i)
            {
                var sourceShape = shapeSlide.Shapes[i];
                string sourTag = Rain.PPTTagUtils.GetShapeTag(sourceShape, "SHAPE_ID");
                if (!string.IsNullOrEmpty(sourTag))
                {
                    if (sourTag == Rain.Utils.GetTagID(tagText))
                    {
                        Clipboard.Clear();
                        if (sourceShape.TextFrame.HasText == MsoTriState.msoTrue)
                        {
                            sourceShape.TextFrame.TextRange.Copy();
                            shape.TextFrame.TextRange.Find(tagText).Paste();
                            sourceShape.Delete();
                            // The source shape was just deleted, so the collection has shifted
                            // down by one; stepping i back makes the next pass look at the shape
                            // that moved into this index.
                            i--;
                        }
                        else
                        {
                            sourceShape.Copy();
                            problemSlide.Shapes.Paste();
                            sourceShape.Delete();
                            i--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reorders Bullets by their Text through a SortedList before the base build, so slide
        /// order no longer matters; example: C, A, B becomes A, B, C. Two bullets with the same
        /// Text, or a null Text, make SortedList.Add throw.
        /// </summary>
        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
            if (Bullets.Count > 0)
            {
                SortedList<String, Bullet> bulletsList = new SortedList<String, Bullet>(Bullets.Count);

                foreach (Bullet bullet in Bullets)
                {
                    bulletsList.Add(bullet.Text, bullet);
                }

                int i = 0;

                foreach (var kv in bulletsList)
                {
                    if (i >= Bullets.Count)
                        break;
                    Bullets[i] = kv.Value;
                    i++;
                }
            }

            base.BuildProblem(strict, ref warningMsg);
        }

        /// <summary>
        /// Creates the warning text box and tags it on the first call only; later calls reuse the
        /// same shape. Every call then rewrites its text, font, geometry and colours, with word
        /// wrap off and a solid fill that is 10% transparent.
        /// </summary>
        protected void AddWarningTip(string text, float left, float top, float width, float height, float fontSize)
        {
            if (WarningTipShape == null)
            {
                WarningTipShape = problemSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal,
                        left, top, width, height);

                try
                {
                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                    {
                        WarningTipShape = problemSlide.Shapes[problemSlide.Shapes.Count];
                    }
                }
                catch { }

                PPTTagUtils.SetShapeTag(WarningTipShape, PPTTagUtils.PROBLEM_TAG, "ProblemWarning", convertToRainCourseware: IsRainCourseware);
            }

            WarningTipShape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
            WarningTipShape.TextFrame.TextRange.Font.Size = fontSize;
            WarningTipShape.TextFrame.TextRange.Font.Name = "Microsoft Yahei";
            WarningTipShape.TextFrame.TextRange.Font.NameAscii = "Microsoft Yahei";
            WarningTipShape.TextFrame.TextRange.Font.NameOther = "Microsoft Yahei";
            WarningTipShape.TextFrame.TextRange.Font.NameFarEast = "Microsoft Yahei";
            WarningTipShape.TextFrame.TextRange.Text = text;
            WarningTipShape.TextFrame.TextRange.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNone;
            WarningTipShape.Left = left;
            WarningTipShape.Top = top;
            WarningTipShape.Width = width;
            WarningTipShape.Height = height;
            WarningTipShape.TextFrame.WordWrap = MsoTriState.msoFalse;
            WarningTipShape.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
            WarningTipShape.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
            WarningTipShape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
            WarningTipShape.Fill.Visible = MsoTriState.msoTrue;
            WarningTipShape.Fill.Solid();
            // The fill and font colours are given as hexadecimal strings and parsed in base 16
            // into the RGB value.
            WarningTipShape.Fill.ForeColor.RGB = System.Convert.ToInt32("FB3D3B", 16);
            WarningTipShape.Fill.Transparency = 0.1f;
            WarningTipShape.Line.Visible = MsoTriState.msoFalse;
            WarningTipShape.TextFrame.TextRange.Font.Color.RGB = System.Convert.ToInt32("36414D", 16);
            WarningTipShape.TextFrame.TextRange.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignLeft;
            WarningTipShape.TextFrame.TextRange.IndentLevel = 1;
        }

        /// <summary>
        /// Shows the warning tip while no answer is set, and deletes it once an answer exists. A
        /// hidden existing tip is only made visible again, not re-laid out.
        /// </summary>
        protected virtual void ResetWarningTipShape()
        {
            if (_answer == null || _answer.Count == 0)
            {
                if (WarningTipShape == null)
                {
                    float warningTipLeft, warningTipHeight, warningTipWidth;
                    float warningTipfontSize;
                    float warningTipTop;

                    this.ComputeWarningBorder(out warningTipLeft, out warningTipWidth,
                        out warningTipHeight, out warningTipfontSize, out warningTipTop);
                    AddWarningTip(RainData.Properties.Resources.String_RAINPROBLEM_WARNINGTIPTEXT_MULTIPLECHOICE,
                            warningTipLeft, warningTipTop, warningTipWidth, warningTipHeight, warningTipfontSize);
                    // After the computed layout, the tip is pinned 50 points from the top, with
                    // left at 10% and width at 80% of the computed width; example: a computed
                    // width of 800 gives left 80 and width 640.
                    WarningTipShape.Top = 50;
                    warningTipLeft = warningTipWidth * 0.1f;
                    warningTipWidth = warningTipWidth * 0.8f;
                    WarningTipShape.Width = warningTipWidth;
                    WarningTipShape.Left = warningTipLeft;
                }
                else if (WarningTipShape.Visible == MsoTriState.msoFalse)
                    WarningTipShape.Visible = MsoTriState.msoTrue;
            }
            else if (WarningTipShape != null)
            {
                // A failed delete is ignored and leaves the field still pointing at the old shape.
                try
                {
                    WarningTipShape.Delete();
                    WarningTipShape = null;
                }
                catch { }
            }
            return;
        }

        /// <summary>
        /// Appends one more option to an existing slide: it re-scans the tagged shapes, re-lays the
        /// rows for one extra row, then adds a new placeholder box and a bullet.
        /// </summary>
        public virtual void AddOptions()
        {
            List<Shape> bodyShapes = new List<Shape>();
            List<Shape> bulletShapes = new List<Shape>();
            List<Shape> submitShapes = new List<Shape>();
            List<Shape> itemsShapes = new List<Shape>();

            foreach (Shape s in problemSlide.Shapes)
            {
                findBulletsAndSubmit(s, ref bodyShapes, ref bulletShapes, ref submitShapes, ref itemsShapes);
            }
            // One more row than the larger of the item and bullet counts; example: 4 items and 4
            // bullets give itemCount 5, and the new option goes on row index 4.
            itemCount = (itemsShapes.Count > bulletShapes.Count ? itemsShapes.Count : bulletShapes.Count) + 1;

            InitRainProblemData();

            //已有选项
            for (int i = 0; i < itemsShapes.Count/*选项内容*/; i++)
            {
                itemsShapes[i].Top = itemsTop[i];
            }
            for (int i = 0; i < bulletShapes.Count/*选项圆Btn*/; i++)
            {
                bulletShapes[i].Top = itemsTop[i] + (itemsHeight - diam) / 2;
            }

            //submit
            if (submitShapes.Count > 0)
                submitShapes[0].Top = itemsTop[itemCount - 1] + pageHeight / (itemCount * 2);

            //new一个新选项
            //选项
            Shape item = problemSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, itemsLeft, itemsTop[itemsShapes.Count], itemsWidth, itemsHeight);
            Rain.PPTTagUtils.SetShapeTag(item, Rain.PPTTagUtils.PROBLEM_TAG, "ProblemItem", convertToRainCourseware: IsRainCourseware);
            setTips(item, DefaultItemTips, 26);
            itemsShapes.Add(item);

            //选项圆Btn
            float bulletLeft = bulletShapes[0].Left;
            float bulletTop = itemsTop[itemCount - 1] + (itemsHeight - diam) / 2;
            float width = bulletShapes[0].Width;
            float height = bulletShapes[0].Height;
            List<String> _warningMsg = null;
            // The new label is the character after the code returned by AdjustBullets. The base
            // version returns 64, so the label is 'A'; subclasses that return the last label in
            // use get the next letter.
            string title = ((char)(this.AdjustBullets(false, bulletShapes, ref _warningMsg) + 1)).ToString();
            Shape shape= NewBulletShape(problemSlide,
                        title, AnswerShape, bulletLeft,
                        bulletTop, width, height, TypeTag, isRainCourseware: IsRainCourseware);
            // For the "Polling" type the bullet shape depends on PollingCount: an oval when it is
            // 1 or less, a rectangle otherwise. This cast assumes that every type tagged "Polling"
            // is a Polling instance.
            if (this.TypeTag == "Polling")
            {
                if ((this as Polling).PollingCount <= 1)
                {
                    shape.AutoShapeType = Microsoft.Office.Core.MsoAutoShapeType.msoShapeOval;
                }
                else
                {
                    shape.AutoShapeType = Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle;
                }
            }
            Bullet bullet =
                new Bullet(shape, isRainCourseware: IsRainCourseware);
            bullet.Text = title;
            bullet.Checked = false;
            Bullets.Add(bullet);
        }

        /// <summary>
        /// Base hook for AddOptions that returns the character code just before 'A'; subclasses can
        /// override it to check and renumber the bullets they find.
        /// </summary>
        public virtual int AdjustBullets(Boolean strict, List<Shape> bulletShapes, ref List<String> warningMsg)
        {
            return 64;
        }

        /// <summary>
        /// Hides the correct answer on every bullet; each bullet has its own try, so one bullet's
        /// failure is logged and the rest are still processed.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public override void HideCorrectAnswer()
        {
            base.HideCorrectAnswer();
            try
            {
                foreach (Bullet bullet in Bullets)
                {
                    try
                    {
                        bullet.HideCorrectAnswer();
                    }
                    catch (Exception ex) { Globals.ThisAddIn.log("HideCorrectAnswer Failed." + ex.ToString(), LogLevel.ERROR); }
                }
            }
            catch (Exception ex) { Globals.ThisAddIn.log("Traversal of Bullets Failed." + ex.ToString(), LogLevel.ERROR); }
        }

        /// <summary>
        /// Shows the correct answer on every bullet in the same way as HideCorrectAnswer, logging
        /// each failure on its own.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public override void ShowCorrectAnswer()
        {
            base.ShowCorrectAnswer();
            try
            {
                foreach (Bullet bullet in Bullets)
                {
                    try
                    {
                        bullet.ShowCorrectAnswer();
                    }
                    catch (Exception ex) { Globals.ThisAddIn.log("ShowCorrectAnswer Failed." + ex.ToString(), LogLevel.ERROR); }
                }
            }
            catch (Exception ex) { Globals.ThisAddIn.log("Traversal of Bullets Failed." + ex.ToString(), LogLevel.ERROR); }
        }

        /// <summary>
        /// True only when the text exactly equals the current placeholder text for empty option
        /// boxes.
        /// </summary>
        internal bool IsDefaultItemTips(string text)
        {
            return (text == DefaultItemTips);
        }
    }
}
