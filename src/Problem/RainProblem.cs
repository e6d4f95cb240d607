/*
 * Abstract base for problems. It keeps the score with its starting default, the remark state, the
 * source and whether the correct answer is shown, and it declares the slide operations derived
 * classes must supply. Virtual members return neutral values (0, null, empty) that derived types
 * override. JSON attributes decide what is written: the ID, submit button and rich remark appear
 * even when null, the source appears as 'from', and runtime state is ignored.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RainData.Properties;

namespace Rain.Problem
{
    /// <summary>
    /// 习题的基类：分数、备注、来源、提交按钮等与幻灯片无关的数据，幻灯片上的操作由 PPTProblem 实现
    /// </summary>
    public abstract class RainProblem
    {
        protected string _remark;

        protected bool _hasRemark;

        /// <summary>
        /// Defaults to NewCreate, so a problem whose source is never set uploads 0 as 'from'.
        /// </summary>
        protected ProblemFrom m_from = ProblemFrom.NewCreate;

        private float _score;

        /// <summary>
        /// Captured once from the constructor's score. ResetScore copies it back, and later Score
        /// changes never alter it.
        /// </summary>
        private readonly float _defaultScore;

        private readonly int _libraryID;

        /// <summary>
        /// Starts true. It changes only through the base ShowCorrectAnswer and HideCorrectAnswer.
        /// </summary>
        private bool _correctAnswerShown = true;

        protected RainProblem(float score, int libraryID)
        {
            _score = score;
            _defaultScore = score;
            _libraryID = libraryID;
        }

        /// <summary>
        /// NullValueHandling.Include writes 'ProblemID': null instead of omitting the key, whatever
        /// the serializer's own null setting is.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public string ProblemID { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public SubmitBase Submit { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public Rain.PPTalk.RemarkRichBoardBase RemarkRich { get; set; }

        [JsonIgnore]
        public bool IsRainCourseware { get; set; }

        [JsonIgnore]
        public bool IsSend { get; set; }

        [JsonIgnore]
        public DateTime? StartTime { get; set; }

        [JsonIgnore]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Typed as object and ignored by JSON, so callers cast it to the slide type they expect.
        /// </summary>
        [JsonIgnore]
        public object LessonSlide { get; set; }

        [JsonIgnore]
        public int Group { get; set; }

        [JsonIgnore]
        public int LibraryID
        {
            get { return _libraryID; }
        }

        [JsonIgnore]
        public float DefaultScore
        {
            get { return _defaultScore; }
        }

        /// <summary>
        /// 正确答案当前是否显示在幻灯片上（放映时隐藏）
        /// </summary>
        [JsonIgnore]
        public bool CorrectAnswerShown
        {
            get { return _correctAnswerShown; }
        }

        /// <summary>
        /// Returns 0 in the base and is serialized, so a derived class without an override uploads
        /// type 0.
        /// </summary>
        public virtual int ProblemType
        {
            get { return 0; }
        }

        public virtual string Type
        {
            get { return null; }
        }

        [JsonIgnore]
        public virtual string TypeText
        {
            get { return ""; }
        }

        [JsonIgnore]
        public virtual string TypeTag
        {
            // Defaults to Type, so overriding Type also changes the tag unless TypeTag is
            // overridden too.
            get { return Type; }
        }

        /// <summary>
        /// Null is the base answer. Derived types return true or false.
        /// </summary>
        [JsonIgnore]
        public virtual bool? HasCountableAnswers
        {
            get { return null; }
        }

        public virtual string Answer
        {
            get { return ""; }
        }

        /// <summary>
        /// This lower-case list form is not serialized; the string Answer above is the one written
        /// to JSON.
        /// </summary>
        [JsonIgnore]
        public virtual List<string> answer
        {
            get { return null; }
        }

        [JsonIgnore]
        public virtual string DefaultBodyText
        {
            // Read from resources on each access, so it follows the current Resources.Culture. A
            // default body placed while the culture was zh-CN no longer matches IsDefaultBodyText
            // after switching to English.
            get { return Resources.String_RAINPROBLEM_BODY_GENERAL_TEXT; }
        }

        [JsonIgnore]
        public virtual string DefaultRemarkText
        {
            get { return Resources.String_RAINPROBLEM_BODY_REMARK_TEXT; }
        }

        [JsonIgnore]
        public virtual string SubmitText
        {
            get { return Resources.String_RAINPROBLEM_SUBMIT_GENERAL_TEXT; }
        }

        [JsonIgnore]
        public virtual string TipShapeText
        {
            get { return ""; }
        }

        /// <summary>
        /// Serialized under the name 'from' as an int. The setter casts without a range check, so
        /// 99 is stored as an undefined ProblemFrom and reads back as 99.
        /// </summary>
        [JsonProperty(PropertyName = "from")]
        public virtual int From
        {
            get { return (int)m_from; }
            set { m_from = (ProblemFrom)value; }
        }

        [JsonIgnore]
        public virtual bool ShowSubmit
        {
            get { return true; }
        }

        /// <summary>
        /// ResetScore assigns through this property, so an override's setter also sees resets.
        /// </summary>
        public virtual float Score
        {
            get { return _score; }
            set { _score = value; }
        }

        [JsonIgnore]
        public virtual string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// Only the flag is serialized here; Remark itself is ignored by JSON.
        /// </summary>
        public virtual bool HasRemark
        {
            get { return _hasRemark; }
            set { _hasRemark = value; }
        }

        [JsonIgnore]
        public virtual string Body
        {
            get { return string.Empty; }
        }

        [JsonIgnore]
        public virtual object ProblemSlide
        {
            get { return null; }
        }

        [JsonIgnore]
        public virtual object Pres
        {
            get { return null; }
        }

        /// <summary>
        /// Assigns DefaultScore through the Score property, so a derived Score setter runs.
        /// </summary>
        public void ResetScore()
        {
            Score = DefaultScore;
        }

        /// <summary>
        /// Uses an exact, case-sensitive comparison, so a body that differs only in whitespace
        /// counts as edited.
        /// </summary>
        public bool IsDefaultBodyText(string text)
        {
            return text == DefaultBodyText;
        }

        public bool IsDefaultRemarkText(string text)
        {
            return text == DefaultRemarkText;
        }

        /// <summary>
        /// The base only updates the flag. An override that shows or hides shapes must call the
        /// base to keep CorrectAnswerShown in step.
        /// </summary>
        public virtual void ShowCorrectAnswer()
        {
            _correctAnswerShown = true;
        }

        public virtual void HideCorrectAnswer()
        {
            _correctAnswerShown = false;
        }

        /// <summary>
        /// warningMsg is passed by ref, so an implementation may replace the caller's list, not
        /// only add to it.
        /// </summary>
        public abstract void BuildProblem(bool strict, ref List<string> warningMsg);

        public abstract void InitRainProblemData();

        public abstract void NewProblemSlide();

        public abstract void SetTypeMarker();

        public abstract void AddTipShape(string tip);

        public abstract void SetTip(string tip);

        public abstract void ResetTipShape();

        public abstract void DeleteTipShape();

        public abstract void SetRemarkRich();

        public abstract bool ContainRemarkShape(string shapeId);

        public abstract Rain.PPTalk.ShapeBase GetRemarkShape(string shapeId);

        public abstract void AddRemark();

        public abstract void ScrolltoRemark();

        public abstract void ScrollBack();

        public abstract void HideRemarks();
    }
}
