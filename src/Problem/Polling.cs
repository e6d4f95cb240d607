/*
 * Models a poll question on a PowerPoint slide as a kind of multiple-choice problem. Here the
 * answer field holds how many options a voter may pick, not a correct option. BuildProblem scans
 * the slide through findBulletsAndSubmit, which sorts tagged shapes into body, bullet, submit and
 * item lists and records marker shapes. It then checks the bullets, reads anonymity from a slide
 * tag, renumbers the bullets and rebuilds the Question with its options. _pollingCount and _Answer
 * are kept in step: the tip text is formatted from the count, and ResetTipShape parses the count
 * back out of the tip text. Oval bullets mark a single pick and rectangles mark several.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Rain.PaperGenerateTool;
using Newtonsoft.Json;

namespace Rain.Problem
{
    public class Polling : MultipleChoice
    {
        /// <summary>
        /// Backing field for IsAnonymous, whose setter also updates the slide tag and the type
        /// text.
        /// </summary>
        bool _isAnonymous = false;

        [JsonIgnore]
        public bool SingleCheck = false;

        /// <summary>
        /// Number of options a voter may select. NewProblemSlide, ResetTipShape and SetAnswerTip
        /// set it together with _Answer.
        /// </summary>
        int _pollingCount = 0;

        /// <summary>
        /// True while BuildProblem runs, so a nested call returns at once. It is cleared in a
        /// finally block, so a thrown ProblemException does not leave it stuck.
        /// </summary>
        bool _building = false;

        public override int ProblemType
        {
            get { return 3; }
        }

        public override string Type
        {
            get
            {
                // Serialized Type tells anonymous polls apart, while TypeTag below stays "Polling"
                // in both cases.
                if (IsAnonymous)
                    return "AnonymousPolling";
                return "Polling";
            }
        }

        [JsonIgnore]
        public override string TypeTag
        {
            get
            {
                return "Polling";
            }
        }

        public override string TypeText
        {
            get
            {
                if (IsAnonymous)
                    return RainData.Properties.Resources.String_RAINPROBLEM_TYPE_POLLING + RainData.Properties.Resources.String_RAINPROBLEM_TYPE_POLLING_ANONYMOUSPART;
                return RainData.Properties.Resources.String_RAINPROBLEM_TYPE_POLLING;
            }
        }

        [JsonIgnore]
        public override string DefaultBodyText
        {
            get
            {
                return RainData.Properties.Resources.String_RAINPROBLEM_BODY_POLLING_TEXT;
            }
        }

        protected override MsoAutoShapeType AnswerShape { get => MsoAutoShapeType.msoShapeOval; }

        public override string TipShapeText
        {
            get
            {
                // ResetTipShape reads back the first number in this text, so the count must be the
                // first number the format produces for the value to round-trip.
                return String.Format(RainData.Properties.Resources.String_RAINPROBLEM_ANSWERTIPSHAPE_POLLING_TEXTFORMAT, _pollingCount);
            }
        }

        /// <summary>
        /// 是否匿名
        /// </summary>
        [JsonProperty(PropertyName = "anonymous")]
        public bool IsAnonymous
        {
            get
            {
                return _isAnonymous;
            }
            set
            {
                // The field is stored before the tag and text are updated, because TypeText below
                // reads IsAnonymous.
                _isAnonymous = value;
                string anonymousState = _isAnonymous ? "True" : "False";
                // The slide tag is written only when its stored value differs, compared
                // case-insensitively, so repeated sets with the same value do not touch the slide.
                if (!String.Equals(anonymousState, Rain.PPTTagUtils.GetSlideTag(this.problemSlide, Rain.PPTTagUtils.PROBLEM_ANONYMOUSPOLLING), StringComparison.OrdinalIgnoreCase))
                    Rain.PPTTagUtils.SetSlideTag(this.problemSlide, Rain.PPTTagUtils.PROBLEM_ANONYMOUSPOLLING, anonymousState, IsRainCourseware);
                // When the type label exists but shows the wrong text, it is rewritten and the tip
                // is re-derived. When no label exists, SetTypeMarker creates the marker instead.
                if (TypeTextShape != null)
                {
                    if (TypeTextShape.TextFrame.TextRange.Text != TypeText)
                    {
                        TypeTextShape.TextFrame.TextRange.Text = TypeText;
                        ResetTipShape();
                    }
                }
                else
                    SetTypeMarker();
            }
        }

        [JsonProperty(PropertyName = "pollingCount")]
        public int PollingCount
        {
            get
            {
                return _pollingCount;
            }
            set
            {
                // Stores only the count; it does not touch _Answer or the tip text, unlike
                // SetAnswerTip.
                _pollingCount = value;
            }
        }

        /// <summary>
        /// Constructors only forward to MultipleChoice. Within this class the count is set by the
        /// NewProblemSlide overloads, ResetTipShape and SetAnswerTip.
        /// </summary>
        public Polling(Slide afterSlide, float score_ = 1, int libraryID = 0) : base(afterSlide, score_, libraryID)
        {
        }

        public Polling(Slide slide, bool strict) : base(slide, strict)
        {
        }

        public Polling(Slide afterSlide, Rain.PaperGenerateTool.Question question, Rain.PaperGenerateTool.HtmlParseResult htmlRes) : base(afterSlide, question, htmlRes)
        {
        }

        public Polling(Slide afterSlide, LibQuestion question, Rain.HtmlParseResult htmlRes) : base(afterSlide, question, htmlRes)
        {
        }

        public Polling(Slide afterSlide, Rain.CardsAI.Question question) : base(afterSlide, question)
        {
        }

        /// <summary>
        /// Walks one shape recursively and adds it to the matching list by its tag. Any exception
        /// for a shape is swallowed, so one unreadable shape does not stop the scan of the slide.
        /// </summary>
        protected override void findBulletsAndSubmit(Shape shape, ref List<Shape> bodyShapes, ref List<Shape> bulletShapes, ref List<Shape> submitShapes, ref List<Shape> itemShapes)
        {
            if (SlideIsRainCourseware())
                PreprocessForRainCourseware(shape);
            try
            {
                if (shape.Type == MsoShapeType.msoGroup)
                {
                    bool isProblemTypeGroup = false;
                    try
                    {
                        // A failure reading the type tag leaves the group treated as an ordinary
                        // group.
                        if (String.Equals(Rain.PPTTagUtils.GetShapeTag(shape, Rain.PPTTagUtils.PROBLEM_TYPE_TAG), "ProblemTypeMarker"))
                        {
                            this.TypeGroupShape = shape;
                            isProblemTypeGroup = true;
                        }
                    }
                    catch { }
                    // Groups with more than 50 items are skipped entirely, unless they are the
                    // type marker group.
                    if (isProblemTypeGroup || shape.GroupItems.Count <= 50)
                    {
                        foreach (Shape item in shape.GroupItems)
                            findBulletsAndSubmit(item, ref bodyShapes, ref bulletShapes, ref submitShapes, ref itemShapes);
                    }
                }
                else
                {
                    // Shapes with no tag or an unknown tag are left unclassified. For the single
                    // slots SettingShape and TipShape, the last matching shape scanned wins.
                    switch (Rain.PPTTagUtils.GetShapeTag(shape, Rain.PPTTagUtils.PROBLEM_TAG))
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
                            this.SettingShape = shape;
                            break;
                        case "PollingAnswer":
                            this.TipShape = shape;
                            break;
                        case "ProblemBody":
                            bodyShapes.Add(shape);
                            break;
                    }
                    // Marker parts are recognised by name, but only when they also carry the type
                    // tag.
                    if (!String.IsNullOrEmpty(Rain.PPTTagUtils.GetShapeTag(shape, Rain.PPTTagUtils.PROBLEM_TYPE_TAG)))
                    {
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
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public override void NewProblemSlide()
        {
            base.NewProblemSlide();
            // A blank poll starts as single choice, with count 1 and answer "1".
            _pollingCount = 1;
            _Answer = "1";
            SetTypeMarker();
        }

        public override void NewProblemSlide(Rain.PaperGenerateTool.Question ques, Rain.PaperGenerateTool.HtmlParseResult htmlRes)
        {
            base.NewProblemSlide(ques, htmlRes);
            // An imported limit above 1 turns the bullets into rectangles, the multi-select look.
            // A limit of 0 or 1 leaves the bullet shapes as the base created them.
            _pollingCount = ques.PollingOptionLimit;
            _Answer = ques.PollingOptionLimit.ToString();
            SetTip(TipShapeText);
            if (ques.PollingOptionLimit > 1)
                this.SetBulletShapeSingle(false);
        }

        public override void NewProblemSlide(LibQuestion ques, Rain.HtmlParseResult htmlRes)
        {
            base.NewProblemSlide(ques, htmlRes);
            _pollingCount = ques.PollingCount;
            _Answer = ques.PollingCount.ToString();
            SetTip(TipShapeText);
            if (ques.PollingCount > 1)
                this.SetBulletShapeSingle(false);
            // Set last and through the property, so the slide tag and type text follow the
            // imported flag.
            IsAnonymous = ques.Anonymous;
        }

        public override void NewProblemSlide(Rain.CardsAI.Question ques)
        {
            base.NewProblemSlide(ques);
            _pollingCount = ques.PollingOptionLimit;
            _Answer = ques.PollingOptionLimit.ToString();
            SetTip(TipShapeText);
            if (ques.PollingOptionLimit > 1)
                this.SetBulletShapeSingle(false);
        }

        /// <summary>
        /// 是否单选
        /// </summary>
        public void SetBulletShapeSingle(bool state)
        {
            // Oval means single choice and rectangle means multiple. ResetTipShape relies on the
            // same convention when it has to guess the count.
            if (state)
            {
                for (int b = 0; b < this.Bullets.Count; b++)
                {
                    (this.Bullets[b] as Bullet).Shape.AutoShapeType = MsoAutoShapeType.msoShapeOval;
                }
            }
            else
            {
                for (int b = 0; b < this.Bullets.Count; b++)
                {
                    (this.Bullets[b] as Bullet).Shape.AutoShapeType = MsoAutoShapeType.msoShapeRectangle;
                }
            }
        }

        /// <summary>
        /// Keeps bullets whose shape is still in bulletShapes and drops the others, then wraps
        /// every remaining shape as a new Bullet. A duplicate label throws 107 in strict mode;
        /// otherwise it is relabelled with the character after the highest first character seen so
        /// far. Example: labels A, B, B give max 66, so the second B becomes (char)67 = "C". All
        /// bullets are unchecked, and the highest first-character code is returned.
        /// </summary>
        public override int AdjustBullets(bool strict, List<Shape> bulletShapes, ref List<string> warningMsg)
        {
            int maxBulletNum = 0;
            List<string> existedBulletID = new List<string>();
            // i advances only when a bullet is kept, because RemoveAt shifts the next bullet into
            // index i.
            for (int i = 0; i < this.Bullets.Count;)
            {
                Bullet bullet = this.Bullets[i] as Bullet;
                if (bulletShapes.Contains(bullet.Shape))
                {
                    if (existedBulletID.Contains(bullet.Text))
                    {
                        if (strict)
                            throw new ProblemException(107, this);
                        else
                            bullet.Text = ((char)(maxBulletNum + 1)).ToString();
                    }
                    existedBulletID.Add(bullet.Text);
                    if (bullet.Text[0] > maxBulletNum)
                        maxBulletNum = (int)(bullet.Text[0]);
                    if (bullet.Checked)
                        bullet.Checked = false;
                    // Removing matched shapes from the caller's list leaves only new shapes for
                    // the loop below.
                    bulletShapes.Remove(bullet.Shape);
                    i++;
                }
                else
                    this.Bullets.RemoveAt(i);
            }
            foreach (Shape shape in bulletShapes)
            {
                Bullet bullet = new Bullet(shape, IsRainCourseware);
                if (existedBulletID.Contains(bullet.Text))
                {
                    if (strict)
                        throw new ProblemException(107, this);
                    else
                        bullet.Text = ((char)(maxBulletNum + 1)).ToString();
                }
                existedBulletID.Add(bullet.Text);
                if (bullet.Text[0] > maxBulletNum)
                    maxBulletNum = (int)bullet.Text[0];
                if (bullet.Checked)
                    bullet.Checked = false;
                this.Bullets.Add(bullet);
            }
            return maxBulletNum;
        }

        /// <summary>
        /// Replaces the base behavior with nothing, so polls get no warning tip.
        /// </summary>
        protected override void ResetWarningTipShape()
        {

        }

        public override void AddTipShape(string tip)
        {
            base.AddTipShape(tip);
            // The tag lets findBulletsAndSubmit pick this shape up as TipShape on the next build.
            Rain.PPTTagUtils.SetShapeTag(this.TipShape, Rain.PPTTagUtils.PROBLEM_TAG, "PollingAnswer", IsRainCourseware);
        }

        /// <summary>
        /// Derives the count from the tip text first. For a tip reading "pick 3", ExtraFirstNum
        /// yields "3", so _Answer becomes "3" and the count becomes 3.
        /// </summary>
        public override void ResetTipShape()
        {
            string tipNumber = "";
            if (TipShape != null && !String.IsNullOrEmpty(TipShape.TextFrame.TextRange.Text))
            {
                string prefix = "", suffix = "";
                Rain.Utils.ExtraFirstNum(TipShape.TextFrame.TextRange.Text, ref prefix, ref tipNumber, ref suffix);
            }
            if (!String.IsNullOrEmpty(tipNumber))
            {
                _Answer = tipNumber;
                int count;
                // A number that does not parse or is not positive still becomes _Answer, but the
                // previous count is kept.
                if (Int32.TryParse(tipNumber, out count) && count > 0)
                {
                    _pollingCount = count;
                }
            }
            else
            {
                // With no number in the tip, the count is guessed only if none is set yet: 1 for
                // an oval first bullet, 2 for a rectangle, and 1 when there is no bullet shape.
                if (_pollingCount <= 0)
                {
                    if (this.Bullets.Count > 0 && (this.Bullets[0] as Bullet).Shape != null)
                    {
                        if ((this.Bullets[0] as Bullet).Shape.AutoShapeType == MsoAutoShapeType.msoShapeOval)
                        {
                            _pollingCount = 1;
                            _Answer = "1";
                        }
                        else
                        {
                            _pollingCount = 2;
                            _Answer = "2";
                        }
                    }
                    else
                    {
                        _pollingCount = 1;
                        _Answer = "1";
                    }
                }
            }
            base.ResetTipShape();
            // The tip shape's name is normalised after the base reset.
            if (TipShape != null && TipShape.Name != TIPTEXT_NAME)
                TipShape.Name = TIPTEXT_NAME;
        }

        /// <summary>
        /// Updates the answer, the count and the tip text together, unlike the PollingCount setter.
        /// </summary>
        public void SetAnswerTip(int num)
        {
            _Answer = num.ToString();
            _pollingCount = num;
            SetTip(TipShapeText);
        }

        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
            if (_building)
                return;
            _building = true;
            try
            {
                List<Shape> shapeBodyShapes = new List<Shape>();
                List<Shape> bulletShapes = new List<Shape>();
                List<Shape> submitShapes = new List<Shape>();
                List<Shape> itemShapes = new List<Shape>();

                // Cached shape references are cleared before the scan, so shapes deleted from the
                // slide are not kept from an earlier build.
                this.TypeGroupShape = null;
                this.TitleBackgroundShape = null;
                this.TypeBlockShape = null;
                this.TypeTextShape = null;
                this.SettingShape = null;
                this.TipShape = null;
                this.WarningTipShape = null;
                foreach (Shape shape in problemSlide.Shapes)
                {
                    findBulletsAndSubmit(shape, ref shapeBodyShapes, ref bulletShapes, ref submitShapes, ref itemShapes);
                }
                // Runs after the scan because it depends on the marker shapes the scan found.
                CheckTypeMarker();
                // A poll needs at least two bullets: none throws 104 and exactly one throws 105.
                if (bulletShapes.Count == 0)
                    throw new ProblemException(104, this);
                else if (bulletShapes.Count < 2)
                    throw new ProblemException(105, this);
                // A missing tag or a failure reading it means the poll is not anonymous.
                bool isAnonymous = false;
                try
                {
                    if (String.Equals(Rain.PPTTagUtils.GetSlideTag(this.problemSlide, Rain.PPTTagUtils.PROBLEM_ANONYMOUSPOLLING), "True", StringComparison.OrdinalIgnoreCase))
                        isAnonymous = true;
                }
                catch { }
                IsAnonymous = isAnonymous;
                // Bullets are adjusted only after the bullet count check, and the type marker is
                // set before the base build runs.
                AdjustBullets(strict, bulletShapes, ref warningMsg);
                AdjustSubmit(strict, submitShapes);
                ReadProblemSettings(strict);
                ResetSettingShape();
                SetTypeMarker();
                base.BuildProblem(strict, ref warningMsg);
                try
                {
                    // The question is rebuilt from the slide each time. Its options are cleared
                    // first, so bullets removed from the slide do not linger.
                    if (question == null)
                        question = new Rain.PaperGenerateTool.Question(-1, "", -1, null, "", "", default(QUESTION_TYPE));
                    else
                    {
                        question.Options.Clear();
                        question.Title = "";
                    }
                    for (int i = 0; i < shapeBodyShapes.Count; i++)
                    {
                        // When several body shapes have text, the last one supplies the title.
                        if (shapeBodyShapes[i].HasTextFrame == MsoTriState.msoTrue)
                            question.Title = shapeBodyShapes[i].TextFrame.TextRange.Text;
                    }
                    if (Bullets != null && Bullets.Count > 0)
                    {
                        for (int i = 0; i < Bullets.Count; i++)
                        {
                            string optionIndex = Bullets[i].Label;
                            string optionText = "";
                            // Option text is paired with item shapes by index. Bullets without a
                            // matching item get empty text.
                            if (i < itemShapes.Count && itemShapes[i] != null && itemShapes[i].HasTextFrame == MsoTriState.msoTrue)
                                optionText = itemShapes[i].TextFrame.TextRange.Text;

                            if (optionText == null)
                                optionText = "";

                            question.Options.Add(new QueOption(optionIndex, optionText));
                        }
                    }
                }
                catch { }
            }
            finally
            {
                _building = false;
            }
        }

        protected override void ReadProblemSettings(bool strict)
        {
            // A poll carries no score, so Score is reset to 0 before the rest of the settings are
            // read.
            this.Score = 0;
            ReadProblemFrom();
        }
    }
}
