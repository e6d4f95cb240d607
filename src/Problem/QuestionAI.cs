/*
 * Wrapper types that expose problem objects, their option bullets and their fill-in blanks through
 * flat properties and calls. Each member forwards to the wrapped object, found with an as-cast.
 * When nothing is wrapped, or the wrapped object is not the expected type, getters return fixed
 * fallbacks and setters and actions do nothing. Collection properties build new wrapper lists on
 * each read, and properties that return the wrapped object itself carry JsonIgnore. Problem-level
 * wrappers reach their problem through the base field _problem, and two of them guard BuildProblem
 * against nested calls.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Problem
{
    /// <summary>
    /// A BlankInfo16 made with the parameterless constructor wraps nothing. It then reads as Num 0,
    /// Score 1, no answers and both match flags false, and it ignores every set.
    /// </summary>
    public class BlankInfo16
    {
        private BlankInfo blankInfo;

        public int Num
        {
            get
            {
                if (blankInfo != null)
                {
                    return blankInfo.Num;
                }
                return 0;
            }
            set
            {
                if (blankInfo != null)
                {
                    blankInfo.Num = value;
                }
            }
        }

        public float Score
        {
            get
            {
                if (blankInfo != null)
                {
                    return blankInfo.Score;
                }
                return 1f;
            }
            set
            {
                if (blankInfo != null)
                {
                    blankInfo.Score = value;
                }
            }
        }

        /// <summary>
        /// Score times 100, rounded to an integer: 2.5 gives 250, 0.333 gives 33, and an empty
        /// wrapper gives 100 from the fallback Score of 1.
        /// </summary>
        public int score
        {
            get
            {
                return (int)Math.Round(Score * 100f);
            }
        }

        /// <summary>
        /// Returns a copy, so adding to the result does not change the blank's answers; null or
        /// empty answers give an empty list, never null.
        /// </summary>
        public List<string> Answers
        {
            get
            {
                if (blankInfo != null && blankInfo.Answers != null && blankInfo.Answers.Count > 0)
                {
                    return new List<string>(blankInfo.Answers);
                }
                return new List<string>();
            }
        }

        public bool CaseSensitive
        {
            get
            {
                return blankInfo != null && blankInfo.CaseSensitive;
            }
            set
            {
                if (blankInfo != null)
                {
                    blankInfo.CaseSensitive = value;
                }
            }
        }

        public bool FuzzyMatch
        {
            get
            {
                return blankInfo != null && blankInfo.FuzzyMatch;
            }
            set
            {
                if (blankInfo != null)
                {
                    blankInfo.FuzzyMatch = value;
                }
            }
        }

        /// <summary>
        /// The wrapped object itself is kept out of JSON; its values appear through the properties
        /// above.
        /// </summary>
        [JsonIgnore]
        public BlankInfo BlankInfo
        {
            get
            {
                return blankInfo;
            }
        }

        public BlankInfo16()
        {
        }

        public BlankInfo16(BlankInfo b)
        {
            blankInfo = b;
        }
    }

    /// <summary>
    /// Adds the members that exist only on Bullet. Each one casts the shared bullet field and falls
    /// back when the field holds some other BulletBase.
    /// </summary>
    public class Bullet16 : BulletBase16
    {
        [JsonIgnore]
        public Bullet Bullet
        {
            get
            {
                return bullet as Bullet;
            }
            set
            {
                bullet = value;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when there are no contents, so with
        /// NullValueHandling.Ignore the JSON has no Contents key. Otherwise every read wraps each
        /// content shape in a new PPTalk Shape16.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Rain.PPTalk.Shape16> Contents
        {
            get
            {
                List<Rain.PPTalk.Shape16> result = null;
                Bullet b = bullet as Bullet;
                if (b != null && b.Contents != null && b.Contents.Count > 0)
                {
                    result = new List<Rain.PPTalk.Shape16>();
                    foreach (Rain.PPTalk.Shape content in b.Contents)
                    {
                        result.Add(new Rain.PPTalk.Shape16(content));
                    }
                }
                return result;
            }
        }

        [JsonIgnore]
        public bool Checked
        {
            get
            {
                Bullet b = bullet as Bullet;
                return b != null && b.Checked;
            }
            set
            {
                Bullet b = bullet as Bullet;
                if (b != null)
                {
                    b.Checked = value;
                }
            }
        }

        public Bullet16()
        {
        }

        public Bullet16(Bullet b) : base(b)
        {
        }

        internal void ShowCorrectAnswer()
        {
            Bullet b = bullet as Bullet;
            if (b != null)
            {
                b.ShowCorrectAnswer();
            }
        }

        internal void HideCorrectAnswer()
        {
            Bullet b = bullet as Bullet;
            if (b != null)
            {
                b.HideCorrectAnswer();
            }
        }

        /// <summary>
        /// Returns false without calling anything when the wrapped bullet is not a Bullet;
        /// otherwise it returns whatever Bullet.CheckBullet gives for the flag.
        /// </summary>
        public bool CheckBullet(bool right)
        {
            bool result = false;
            Bullet b = bullet as Bullet;
            if (b != null)
            {
                result = b.CheckBullet(right);
            }
            return result;
        }
    }

    /// <summary>
    /// Each layout property reads and writes the wrapped bullet when one is set, and the local
    /// fields otherwise; unset local numbers read as 0. Values stored locally are not copied when a
    /// bullet is attached later through BulletBase. While a bullet is attached, the local fields
    /// are neither read nor changed.
    /// </summary>
    public class BulletBase16
    {
        protected BulletBase bullet;
        protected string _label;
        protected float? _width;
        protected float? _height;
        protected float? _top;
        protected float? _left;
        private bool _isRainCourseware;

        public virtual string Label
        {
            get
            {
                if (bullet != null)
                {
                    return bullet.Label;
                }
                return _label;
            }
            set
            {
                if (bullet != null)
                {
                    bullet.Label = value;
                    return;
                }
                _label = value;
            }
        }

        public virtual float Width
        {
            get
            {
                if (bullet != null)
                {
                    return bullet.Width;
                }
                return _width.HasValue ? _width.Value : 0f;
            }
            set
            {
                if (bullet != null)
                {
                    bullet.Width = value;
                    return;
                }
                _width = value;
            }
        }

        public virtual float Height
        {
            get
            {
                if (bullet != null)
                {
                    return bullet.Height;
                }
                return _height.HasValue ? _height.Value : 0f;
            }
            set
            {
                if (bullet != null)
                {
                    bullet.Height = value;
                    return;
                }
                _height = value;
            }
        }

        public virtual float Left
        {
            get
            {
                if (bullet != null)
                {
                    return bullet.Left;
                }
                return _left.HasValue ? _left.Value : 0f;
            }
            set
            {
                if (bullet != null)
                {
                    bullet.Left = value;
                    return;
                }
                _left = value;
            }
        }

        public virtual float Top
        {
            get
            {
                if (bullet != null)
                {
                    return bullet.Top;
                }
                return _top.HasValue ? _top.Value : 0f;
            }
            set
            {
                if (bullet != null)
                {
                    bullet.Top = value;
                    return;
                }
                _top = value;
            }
        }

        [JsonIgnore]
        public bool IsRainCourseware
        {
            get
            {
                if (bullet != null)
                {
                    return bullet.IsRainCourseware;
                }
                return _isRainCourseware;
            }
            set
            {
                if (bullet != null)
                {
                    bullet.IsRainCourseware = value;
                    return;
                }
                _isRainCourseware = value;
            }
        }

        /// <summary>
        /// Swaps the wrapped bullet without touching the local fields; setting null makes the
        /// getters fall back to the local values again.
        /// </summary>
        [JsonIgnore]
        public BulletBase BulletBase
        {
            get
            {
                return bullet;
            }
            set
            {
                bullet = value;
            }
        }

        public BulletBase16()
        {
        }

        public BulletBase16(BulletBase b)
        {
            bullet = b;
        }
    }

    /// <summary>
    /// Forwards fill-in-the-blank operations to the wrapped FillBlank. If it wraps anything else,
    /// all calls do nothing and OrderInsensitive reads false.
    /// </summary>
    public class FillBlank16 : PPTProblem16
    {
        /// <summary>
        /// True only while BuildProblem runs, so a nested BuildProblem call that arrives during the
        /// build returns at once instead of building again.
        /// </summary>
        private bool _building;

        public bool OrderInsensitive
        {
            get
            {
                FillBlank p = _problem as FillBlank;
                return p != null && p.OrderInsensitive;
            }
            set
            {
                FillBlank p = _problem as FillBlank;
                if (p != null)
                {
                    p.OrderInsensitive = value;
                }
            }
        }

        /// <summary>
        /// Each read gives a new list of new wrappers, but the wrappers share the underlying
        /// BlankInfo objects. Setting Score or Num on an element therefore changes the problem's
        /// blank.
        /// </summary>
        public List<BlankInfo16> Blanks
        {
            get
            {
                List<BlankInfo16> result = new List<BlankInfo16>();
                FillBlank p = _problem as FillBlank;
                if (p != null)
                {
                    List<BlankInfo> blanks = p.Blanks;
                    if (blanks != null && blanks.Count > 0)
                    {
                        foreach (BlankInfo blank in blanks)
                        {
                            result.Add(new BlankInfo16(blank));
                        }
                    }
                }
                return result;
            }
        }

        public override string DefaultBodyText
        {
            get
            {
                return RainData.Properties.Resources.String_RAINPROBLEM_BODY_FILLBLANK_TEXT;
            }
        }

        public FillBlank16()
        {
        }

        public FillBlank16(FillBlank p) : base(p)
        {
        }

        public void BuildBlank(PowerPoint.Shape shape, List<BlankInfo> blankList, string keyWord)
        {
            FillBlank p = _problem as FillBlank;
            if (p != null)
            {
                p.BuildBlank(shape, blankList, keyWord);
            }
        }

        /// <summary>
        /// The false passed on to FillBlank.BuildBlankShape is fixed here, so callers of this
        /// wrapper cannot choose that argument.
        /// </summary>
        public void BuildBlankShape(PowerPoint.Shape shape, string keyWord, List<BlankInfo> origin)
        {
            FillBlank p = _problem as FillBlank;
            if (p != null)
            {
                p.BuildBlankShape(shape, keyWord, origin, false);
            }
        }

        public void RebuildText(PowerPoint.TextRange textRg, string[] res, int index)
        {
            FillBlank p = _problem as FillBlank;
            if (p != null)
            {
                p.RebuildText(textRg, res, index);
            }
        }

        /// <summary>
        /// The finally block clears the guard even when the build throws, so one failed build does
        /// not block later ones.
        /// </summary>
        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
            if (_building)
            {
                return;
            }
            _building = true;
            try
            {
                FillBlank p = _problem as FillBlank;
                if (p != null)
                {
                    p.BuildProblem(strict, ref warningMsg);
                }
            }
            finally
            {
                _building = false;
            }
        }

        public void ResetAnswerWarning()
        {
            FillBlank p = _problem as FillBlank;
            if (p != null)
            {
                p.ResetAnswerWarning();
            }
        }
    }

    /// <summary>
    /// Type is null, TypeText and Answer are empty, and HasCountableAnswers is null. The layout,
    /// tip, remark and build overrides do nothing, and AddItem is the only call that reaches the
    /// wrapped InfoSlide.
    /// </summary>
    public class InfoSlide16 : PPTProblem16
    {
        public override string Type
        {
            get
            {
                return null;
            }
        }

        public override string TypeText
        {
            get
            {
                return string.Empty;
            }
        }

        public override string Answer
        {
            get
            {
                return "";
            }
        }

        public override bool? HasCountableAnswers
        {
            get
            {
                return null;
            }
        }

        public InfoSlide16()
        {
        }

        public InfoSlide16(InfoSlide p) : base(p)
        {
        }

        public void AddItem(PowerPoint.Slide shapeSlide, string tagText, float left, float top, float width, float height)
        {
            InfoSlide p = _problem as InfoSlide;
            if (p != null)
            {
                p.AddItem(shapeSlide, tagText, left, top, width, height);
            }
        }

        /// <summary>
        /// Leaves the shapes where they are and returns the starting top, so a caller stacking
        /// content continues from the same vertical position.
        /// </summary>
        public override float RelocateShapes(List<PowerPoint.Shape> shapeList, float lineH, ref float fontSize, float designH, float designW, float left, float top, List<int> newLineShapeIndexes = null)
        {
            return top;
        }

        public override void InitRainProblemData()
        {
        }

        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
        }

        public override void CheckTypeMarker()
        {
        }

        public override void SetTypeMarker()
        {
        }

        public override void AddTipShape(string tip)
        {
        }

        public override void SetTip(string tip)
        {
        }

        public override void ResetTipShape()
        {
        }

        public override void DeleteTipShape()
        {
        }

        public override void SetRemarkRich()
        {
        }

        /// <summary>
        /// There are no remark shapes here, so every id lookup misses.
        /// </summary>
        public override bool ContainRemarkShape(string shapeId)
        {
            return false;
        }

        public override Rain.PPTalk.ShapeBase16 GetRemarkShape(string shapeId)
        {
            return null;
        }

        public override void AddRemark()
        {
        }

        public override void ScrolltoRemark()
        {
        }

        public override void ScrollBack()
        {
        }

        public override void HideRemarks()
        {
        }
    }

    public abstract class MultipleChoice16 : PPTProblem16
    {
        /// <summary>
        /// Keeps the kind of each option: a full Bullet becomes a Bullet16, which exposes Contents
        /// and Checked, and any other BulletBase becomes a plain BulletBase16. The list is rebuilt
        /// on each read and is empty when the problem is not a MultipleChoice or has no bullets.
        /// </summary>
        public List<BulletBase16> Bullets
        {
            get
            {
                List<BulletBase16> result = new List<BulletBase16>();
                MultipleChoice p = _problem as MultipleChoice;
                if (p != null)
                {
                    List<BulletBase> bullets = p.Bullets;
                    if (bullets != null && bullets.Count > 0)
                    {
                        foreach (BulletBase item in bullets)
                        {
                            if (item is Bullet)
                            {
                                result.Add(new Bullet16(item as Bullet));
                            }
                            else
                            {
                                result.Add(new BulletBase16(item));
                            }
                        }
                    }
                }
                return result;
            }
        }

        public MultipleChoice16()
        {
        }

        public MultipleChoice16(MultipleChoice p) : base(p)
        {
        }

        public void AddItem(PowerPoint.Slide shapeSlide, string tagText, float left, float top, float width, float height)
        {
            MultipleChoice p = _problem as MultipleChoice;
            if (p != null)
            {
                p.AddItem(shapeSlide, tagText, left, top, width, height);
            }
        }

        public void SetShapes(PowerPoint.Shape shape, string tips, int fontSize, PowerPoint.Slide shapeSlide, string tagText)
        {
            MultipleChoice p = _problem as MultipleChoice;
            if (p != null)
            {
                p.SetShapes(shape, tips, fontSize, shapeSlide, tagText);
            }
        }

        /// <summary>
        /// Unlike the FillBlank16 and MultipleChoiceMA16 versions, this one has no nested-call
        /// guard.
        /// </summary>
        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
            MultipleChoice p = _problem as MultipleChoice;
            if (p != null)
            {
                p.BuildProblem(strict, ref warningMsg);
            }
        }

        public virtual void AddOptions()
        {
            MultipleChoice p = _problem as MultipleChoice;
            if (p != null)
            {
                p.AddOptions();
            }
        }

        /// <summary>
        /// With no MultipleChoice wrapped it returns 64 without touching the shapes or the
        /// warnings; MultipleChoiceMA16 changes this fallback to 0.
        /// </summary>
        public virtual int AdjustBullets(bool strict, List<PowerPoint.Shape> bulletShapes, ref List<string> warningMsg)
        {
            MultipleChoice p = _problem as MultipleChoice;
            if (p != null)
            {
                return p.AdjustBullets(strict, bulletShapes, ref warningMsg);
            }
            return 64;
        }

        /// <summary>
        /// False when nothing suitable is wrapped, so any text then counts as not being the default
        /// item tip.
        /// </summary>
        internal bool IsDefaultItemTips(string text)
        {
            MultipleChoice p = _problem as MultipleChoice;
            return p != null && p.IsDefaultItemTips(text);
        }
    }

    /// <summary>
    /// Adds half-score and answer editing for MultipleChoiceMA problems and guards BuildProblem the
    /// same way FillBlank16 does.
    /// </summary>
    public class MultipleChoiceMA16 : MultipleChoice16
    {
        private bool _building;

        /// <summary>
        /// Reads 0 and ignores writes when the wrapped problem is not a MultipleChoiceMA.
        /// </summary>
        public float HalfScore
        {
            get
            {
                MultipleChoiceMA p = _problem as MultipleChoiceMA;
                if (p != null)
                {
                    return p.HalfScore;
                }
                return 0f;
            }
            set
            {
                MultipleChoiceMA p = _problem as MultipleChoiceMA;
                if (p != null)
                {
                    p.HalfScore = value;
                }
            }
        }

        public MultipleChoiceMA16()
        {
        }

        public MultipleChoiceMA16(MultipleChoiceMA p) : base(p)
        {
        }

        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
            if (_building)
            {
                return;
            }
            _building = true;
            try
            {
                MultipleChoiceMA p = _problem as MultipleChoiceMA;
                if (p != null)
                {
                    p.BuildProblem(strict, ref warningMsg);
                }
            }
            finally
            {
                _building = false;
            }
        }

        /// <summary>
        /// Casts to MultipleChoiceMA, not MultipleChoice, so a plain MultipleChoice wrapped here
        /// gets the fallback 0 and its bullets are not adjusted.
        /// </summary>
        public override int AdjustBullets(bool strict, List<PowerPoint.Shape> bulletShapes, ref List<string> warningMsg)
        {
            MultipleChoiceMA p = _problem as MultipleChoiceMA;
            if (p != null)
            {
                return p.AdjustBullets(strict, bulletShapes, ref warningMsg);
            }
            return 0;
        }

        /// <summary>
        /// Passes the answer text and state straight to MultipleChoiceMA.ModifyAnswer; for other
        /// problem types nothing happens.
        /// </summary>
        public void ModifyAnswer(string answer, bool state)
        {
            MultipleChoiceMA p = _problem as MultipleChoiceMA;
            if (p != null)
            {
                p.ModifyAnswer(answer, state);
            }
        }
    }
}
