/*
 * Implements a short-answer problem on a PowerPoint slide, both building new problem slides from
 * several question sources and reading an existing slide back into problem state. The overloads
 * that take a question add the body text, remark and score, reset the tip, optionally add a submit
 * button and compute the warning border. BuildProblem scans all slide shapes through the recursive
 * findBulletsAndSubmit, which fills shape fields shared with the base class, before the later
 * steps run. The voice-input flag and score are kept as slide tags, and a version tip shape
 * follows the correct-answer visibility.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Rain.Problem
{
    public class SubjectiveQuestion : PPTProblem
    {
        /// <summary>
        /// Backing value for VoiceAllowed; false until settings are read or the property is
        /// assigned.
        /// </summary>
        private bool _voiceAllowed = false;
        /// <summary>
        /// Shape tagged PRODUCTVERSIONTIP found during scanning, or null; its visibility is toggled
        /// by ShowCorrectAnswer and HideCorrectAnswer.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Shape VersionTipShape;
        /// <summary>
        /// Answers of this type are never counted, so this always returns false rather than null or
        /// true.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public override bool? HasCountableAnswers
        {
            get
            {
                return false;
            }
        }

        public override int ProblemType => 5;

        /// <summary>
        /// 获取短抢题目类型值（服务器）
        /// </summary>
        public override string Type
        {
            get
            {
                return "ShortAnswer";
            }
        }

        /// <summary>
        /// 获取短抢题目类型值（用户看到的本地化值）
        /// </summary>
        public override string TypeText
        {
            get
            {
                return RainData.Properties.Resources.String_RAINPROBLEM_TYPE_SUBJECTIVEQUESTION_TEXT;
            }
        }


        public bool VoiceAllowed
        {
            get
            {
                return _voiceAllowed;
            }
            // The field is updated first, and the slide tag is written only when a slide is
            // attached. The tag holds "True" or "False" from bool.ToString, which bool.Parse in
            // ReadProblemSettings reads back.
            set
            {
                _voiceAllowed = value;
                if (problemSlide != null)
                    PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_VOICEALLOWED, _voiceAllowed.ToString(), IsRainCourseware);
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public override string DefaultBodyText
        {
            get
            {
                return RainData.Properties.Resources.String_RAINPROBLEM_BODY_SUBJECTIVEQUESTION_TEXT;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public override string SubmitText
        {
            get
            {
                return RainData.Properties.Resources.String_RAINPROBLEM_SUBMIT_SUBJECTIVEQUESTION_TEXT;
            }
        }

        /// <summary>
        /// All constructors forward their arguments unchanged to the matching PPTProblem
        /// constructor.
        /// </summary>
        public SubjectiveQuestion(Slide slide, bool strict) : base(slide, strict)
        {
        }

        public SubjectiveQuestion(Slide afterSlide, float score_ = 10f, int libraryID = 0)
            : base(afterSlide, score_, libraryID)
        { }

        public SubjectiveQuestion(Slide afterSlide, PaperGenerateTool.Question question, Slide shapeSlide)
            : base(afterSlide, question, shapeSlide)
        {
        }

        public SubjectiveQuestion(Slide afterSlide, PaperGenerateTool.Question question, PaperGenerateTool.HtmlParseResult htmlRes)
            : base(afterSlide, question, htmlRes)
        { 
        }

        public SubjectiveQuestion(Slide afterSlide, LibQuestion question, HtmlParseResult htmlRes)
            : base(afterSlide, question, htmlRes)
        {
        }

        public SubjectiveQuestion(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, CardsAI.Question question)
            : base(afterSlide, question)
        {
        }

        /// <summary>
        /// Recursively classifies one shape. Groups are descended into, except that a group not
        /// tagged as the type marker and holding more than 50 items is skipped, so its members are
        /// never classified. Non-group shapes are sorted by PROBLEM_TAG into the body or submit
        /// lists or the setting field, and may also be recorded as the version tip or, when they
        /// carry a type tag, as one of the named title parts. The ref lists are appended to, not
        /// replaced.
        /// </summary>
        protected virtual void findBulletsAndSubmit(Microsoft.Office.Interop.PowerPoint.Shape shape,
            ref List<Shape> bodyShapes, ref List<Shape> submitShapes)
        {
            if (SlideIsRainCourseware())
            {
                //需要处理老课件才能正确读取
                PreprocessForRainCourseware(shape);
            }

            // Any exception while reading one shape is swallowed, so that shape is left out of the
            // results and the scan of the remaining shapes continues.
            try
            {
                if (shape.Type == MsoShapeType.msoGroup)
                {
                    bool groupIsTypeShape = false;
                    try
                    {
                        if (string.Equals(PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TYPE_TAG),
                            "ProblemTypeMarker"))
                        {
                            // The tagged group becomes TypeGroupShape and its members are still
                            // visited, whatever their count.
                            TypeGroupShape = shape;
                            groupIsTypeShape = true;
                        }
                    }
                    catch
                    { }

                    //如果不是题类标记的Group，并且Group下的Shape数量超过一定值，就不递归遍历Group下的Shape
                    const int limitConutNotGroup = 50;
                    if (groupIsTypeShape || shape.GroupItems.Count <= limitConutNotGroup)
                    {
                        foreach (Shape subShape in shape.GroupItems)
                        {
                            findBulletsAndSubmit(subShape, ref bodyShapes, ref submitShapes);
                        }
                    }
                }
                else
                {
                    switch (PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TAG))
                    {
                        case "ProblemSubmit":
                            submitShapes.Add(shape);
                            break;
                        case "ProblemSetting":
                            SettingShape = shape;
                            break;
                        case "ProblemBody":
                            bodyShapes.Add(shape);
                            break;
                    }

                    if (!string.IsNullOrEmpty(PPTTagUtils.GetShapeTag(shape, "PRODUCTVERSIONTIP")))
                    {
                        VersionTipShape = shape;
                    }

                    if (!string.IsNullOrEmpty(PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TYPE_TAG)))
                    {
                        // Only type-tagged shapes are matched by name against the four part names;
                        // a shape with any other name is ignored here.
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
                        }
                    }
                }
            }
            catch
            { }
        }


        /// <summary>
        /// Creates a slide without question data: base layout, optional submit button, then the
        /// type marker.
        /// </summary>
        public override void NewProblemSlide()
        {
            base.NewProblemSlide();

            if (ShowSubmit) AddSubmitButton();

            SetTypeMarker();

            float warningLeft, warningTop, warningRight, warningBottom,warningSpace;
            this.ComputeWarningBorder(out warningLeft, out warningTop, out warningRight, out warningBottom,out warningSpace);
        }

        public override void NewProblemSlide(PaperGenerateTool.Question question, PaperGenerateTool.HtmlParseResult htmlRes)
        {
            base.NewProblemSlide(question, htmlRes);

            DefaultHeight = diam;

            // Body text is the title alone when the question ID is -1; otherwise the ID is
            // prefixed, e.g. ID 3 and title "Explain" give "3.Explain". The "ProblemBody" tag lets
            // BuildProblem find it again.
            AddItem((question.ID == -1 ? question.Title : (question.ID.ToString() + "." + question.Title)),
    htmlRes, bodyLeft, bodyTop, bodyWidth, bodyHeight, "ProblemBody", System.Drawing.Color.Black);

            // Both answer and explanation present give answer, line break, explanation; only one
            // gives that one alone; neither leaves the remark untouched.
            if (!string.IsNullOrEmpty(question.Answer) || !string.IsNullOrEmpty(question.Explain))
            {
                HasRemark = true;
                string remark = null;
                if (!string.IsNullOrEmpty(question.Answer))
                {
                    remark = question.Answer;
                    if (!string.IsNullOrEmpty(question.Explain))
                        remark = string.Format("{1}{0}{2}", Environment.NewLine, remark, question.Explain);
                }
                else
                    remark = question.Explain;

                Remark = remark;
            }

            // Non-positive scores fall back to 10, e.g. 0 or -2 both give 10, while 5 stays 5.
            if (question.Score > 0)
            {
                Score = (float)question.Score;
            }
            else
            {
                Score = 10;
            }

            this.ResetTipShape();

            if (ShowSubmit) AddSubmitButton();

            float warningLeft, warningTop, warningRight, warningBottom, warningSpace;
            ComputeWarningBorder(out warningLeft, out warningTop, out warningRight, out warningBottom, out warningSpace);
        }

        public override void NewProblemSlide(LibQuestion question, HtmlParseResult htmlRes)
        {
            base.NewProblemSlide(question, htmlRes);

            DefaultHeight = diam;

            string body = question.Body;
            // The library body is used as it is, with no ID prefix.
            AddItem(body, htmlRes, bodyLeft, bodyTop, bodyWidth, bodyHeight, "ProblemBody", System.Drawing.Color.Black);

            this.NewProblemSlide_Remark(question, htmlRes);

            if (question.Score > 0)
            {
                Score = (float)question.Score;
            }
            else
            {
                Score = 10;
            }

            this.ResetTipShape();

            if (ShowSubmit) AddSubmitButton();

            float warningLeft, warningTop, warningRight, warningBottom, warningSpace;
            ComputeWarningBorder(out warningLeft, out warningTop, out warningRight, out warningBottom, out warningSpace);
        }

        /// <summary>
        /// Answers are collected one per line. The remark board and its text item are created only
        /// when there is at least one answer line, or when the remark is flagged and non-empty.
        /// Once the board exists, a non-empty remark is appended even if HasRemark is false. The
        /// text sits 20 points in from the board's left, 100 below its top, 40 narrower than the
        /// board and 150 high.
        /// </summary>
        public override void NewProblemSlide_Remark(LibQuestion question, HtmlParseResult htmlRes)
        {
            StringBuilder remarkContent = new StringBuilder();
            if (question.Answer != null && question.Answer.Count > 0)
            {
                foreach (string pptItem in question.Answer)
                {
                    remarkContent.AppendLine(pptItem);
                }
            }
            if ((question.HasRemark && !(string.IsNullOrEmpty(question.Remark))) || remarkContent.Length > 0)
            {
                HasRemark = true;
                AddRemarkBoard();

                if (!string.IsNullOrEmpty(question.Remark))
                {
                    remarkContent.AppendLine(question.Remark);
                }

                AddItem(remarkContent.ToString(), htmlRes,
                    RemarkBoard.Left + 20f, RemarkBoard.Top + 100f,
                    RemarkBoard.Width - 40f, 150f,
                    "ProblemRemark", System.Drawing.Color.Black);

                // If the remark body still shows the default remark text, that text is deleted.
                if (RemarkBody != null && RemarkBody.TextFrame.HasText == MsoTriState.msoTrue
                    && RemarkBody.TextFrame.TextRange.Text == RainData.Properties.Resources.String_RAINPROBLEM_BODY_REMARK_TEXT)
                {
                    RemarkBody.TextFrame.DeleteText();
                }
            }
        }

        public override void NewProblemSlide(CardsAI.Question question)
        {
            base.NewProblemSlide(question);
            DefaultHeight = diam;

            // CardsAI questions bring no parsed HTML, so AddItem receives null for it and the
            // title as body text.
            PaperGenerateTool.HtmlParseResult htmlRes = null;

            string body = question.Title;
            AddItem(body, htmlRes, bodyLeft, bodyTop, bodyWidth, bodyHeight, "ProblemBody", System.Drawing.Color.Black);

            if (question.Score > 0)
            {
                Score = (float)question.Score;
            }
            else
            {
                Score = 10;
            }

            this.ResetTipShape();

            if (ShowSubmit) AddSubmitButton();

            float warningLeft, warningTop, warningRight, warningBottom, warningSpace;
            ComputeWarningBorder(out warningLeft, out warningTop, out warningRight, out warningBottom, out warningSpace);
        }

        /// <summary>
        /// 增加升级提示
        /// </summary>
        /// <param name="slide"></param>
        private static void AddVersionTip(Slide slide, string text,
            float left, float top, float width, float height, float fontSize)
        {
            // Builds a rectangle at the given geometry with unwrapped text anchored to the box
            // centre, a solid fill, no outline and one font for every script. The
            // PRODUCTVERSIONTIP tag set at the end is what findBulletsAndSubmit looks for to fill
            // VersionTipShape.
            Shape shape = slide.Shapes.AddShape(Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle, left, top, width, height);
            shape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
            shape.TextFrame.TextRange.Font.Size = fontSize;
            shape.TextFrame.TextRange.Text = text;
            shape.TextFrame.TextRange.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNone;
            shape.Left = left;
            shape.Top = top;
            shape.Width = width;
            shape.Height = height;

            shape.TextFrame.WordWrap = MsoTriState.msoFalse;
            shape.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
            shape.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
            shape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
            shape.Fill.Visible = MsoTriState.msoTrue;
            shape.Fill.Solid();
            shape.Fill.ForeColor.RGB = 15727355;
            shape.Line.Visible = MsoTriState.msoFalse;
            shape.TextFrame.TextRange.Font.Color.RGB = 4280312;
            shape.TextFrame.TextRange.Font.Name = "Microsoft Yahei";
            shape.TextFrame.TextRange.Font.NameAscii = "Microsoft Yahei";
            shape.TextFrame.TextRange.Font.NameOther = "Microsoft Yahei";
            shape.TextFrame.TextRange.Font.NameFarEast = "Microsoft Yahei";
            shape.TextFrame.TextRange.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignLeft;
            shape.TextFrame.TextRange.IndentLevel = 1;
            PPTTagUtils.SetShapeTag(shape, "PRODUCTVERSIONTIP", "PRODUCTVERSIONTIP");
        }
        /// <summary>
        /// Re-entrancy guard: a nested BuildProblem call while one is running returns at once. It
        /// is reset in finally, so an exception does not leave it set.
        /// </summary>
        private bool _building = false;
        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
            if (_building) return;
            _building = true;
            try
            {
                // 查找必要页面元素
                List<Shape> bodyShapes = new List<Shape>();
                List<Shape> submitShapes = new List<Shape>();
                // Shape fields are cleared before scanning so shapes removed from the slide since
                // the last build are not kept; the scan refills only those it finds.
                TypeGroupShape = null;
                TitleBackgroundShape = null;
                TypeBlockShape = null;
                TypeTextShape = null;
                TipShape = null; SettingShape = null;

                foreach (Shape item in problemSlide.Shapes)
                {
                    findBulletsAndSubmit(item, ref bodyShapes, ref submitShapes);
                }

                // These steps run after the scan because AdjustSubmit takes the submit list it
                // gathered. Settings are read before ResetSettingShape and SetTypeMarker, and
                // base.BuildProblem runs last among them.
                CheckTypeMarker();
                AdjustSubmit(strict, submitShapes);
                // 读取问题设置
                ReadProblemSettings(strict);
                ResetSettingShape();
                SetTypeMarker();
                base.BuildProblem(strict, ref warningMsg);
                try
                {
                    // Without a question object, a placeholder with ID -1 and empty text is
                    // created; an existing one has its options and title cleared. The title comes
                    // from body shapes with a text frame, and since each overwrites the previous
                    // one, the last such shape wins. Failures here are ignored so the build still
                    // completes.
                    if (question == null)
                    {
                        question = new PaperGenerateTool.Question(-1, "", -1, null, "", "", default(PaperGenerateTool.QUESTION_TYPE));
                    }
                    else
                    {
                        question.Options.Clear();
                        question.Title = "";
                    }
                    for (int bi = 0; bi < bodyShapes.Count; bi++)
                    {
                        if (bodyShapes[bi].HasTextFrame == MsoTriState.msoTrue)
                        {
                            question.Title = bodyShapes[bi].TextFrame.TextRange.Text;
                        }
                    }
                }
                catch
                { }
            }
            finally
            {
                _building = false;
            }
        }

        protected override void ReadProblemSettings(bool strict)
        {
            base.ReadProblemSettings(strict);

            // 读取是否允许语音填写
            bool voiceAllowed = false;
            // A missing tag leaves voice input off, and an unparseable value is caught and also
            // gives false. Assigning through the property writes the tag back, so after a read the
            // tag holds "True" or "False".
            try
            {
                string voiceAllowedString = PPTTagUtils.GetSlideTag(problemSlide,
                    PPTTagUtils.PROBLEM_VOICEALLOWED);

                if (!string.IsNullOrEmpty(voiceAllowedString))
                {
                    voiceAllowed = bool.Parse(voiceAllowedString);
                }
            }
            catch { }
            VoiceAllowed = voiceAllowed;
        }

        /// <summary>
        /// Starts from DefaultScore, replaced by the tag's value when present and parseable; parse
        /// errors keep the default. A negative score throws Error109 only in strict mode; otherwise
        /// it is stored as read, e.g. "-3" gives -3.
        /// </summary>
        protected override void ReadProblemScore(bool strict)
        {
            float problemScore = DefaultScore;
            try
            {
                string problemScoreString = PPTTagUtils.GetSlideTag(problemSlide,
                    PPTTagUtils.PROBLEM_SCORE);

                if (!string.IsNullOrEmpty(problemScoreString))
                {
                    problemScore = float.Parse(problemScoreString);
                }
            }
            catch { }

            if (problemScore < 0 & strict)
            {
                throw new ProblemException(ProblemException.ErrorCode.Error109, this);
            }
            Score = problemScore;
        }

        /// <summary>
        /// 在Slide上显示正确答案
        /// </summary>
        public override void ShowCorrectAnswer()
        {
            // After the base shows the answer, a hidden version tip is made visible; errors from
            // the shape are ignored.
            base.ShowCorrectAnswer();
            try
            {
                if (VersionTipShape != null && VersionTipShape.Visible == MsoTriState.msoFalse)
                {
                    VersionTipShape.Visible = MsoTriState.msoTrue;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 在Slide上隐藏正确答案
        /// </summary>
        public override void HideCorrectAnswer()
        {
            // Counterpart of ShowCorrectAnswer: the version tip is hidden only when it is
            // currently visible, and shape errors are ignored.
            base.HideCorrectAnswer();
            try
            {
                if (VersionTipShape != null && VersionTipShape.Visible == MsoTriState.msoTrue)
                {
                    VersionTipShape.Visible = MsoTriState.msoFalse;
                }
            }
            catch
            { }
        }
    }
}
