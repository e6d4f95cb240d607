/*
 * Adapter base around a RainProblem in which almost every property and method forwards to the
 * wrapped _problem. When that field is null, each member returns a fallback such as null, 0, 1, an
 * empty string or a resource text, and setters are ignored. Submit and RemarkRich keep cached
 * wrapper objects in _submit and _remarkRichBoardBase, rebuilt whenever the problem's inner object
 * changes. Their setters write the wrapper's inner object back to the problem. Subclasses override
 * the virtual members to supply their own texts or to forward to more specific problem types.
 */
using Newtonsoft.Json;
using Rain.PPTalk;
using RainData.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Rain.Problem
{
	public abstract class RainProblem16
	{
		/// <summary>
		/// Assigned by the RainProblem constructor; when left null, every member takes its fallback
		/// path.
		/// </summary>
		protected RainProblem _problem = null;
		/// <summary>
		/// Cache for the Submit getter; its SubmitBase is compared by reference with the problem's
		/// current submit to decide whether to rebuild.
		/// </summary>
		protected SubmitBase16 _submit = null;
		protected RemarkRichBoardBase16 _remarkRichBoardBase = null;

		[JsonIgnore]
		public RainProblem Problem
		{
			get => _problem;
		}

		[JsonIgnore]
		public virtual bool? HasCountableAnswers
		{
			get
			{
				if (_problem != null) return _problem.HasCountableAnswers;
				return null;
			}
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Include)]
		public string ProblemID
		{
			get
			{
				if (_problem != null) return _problem.ProblemID;
				return null;
			}
			set
			{
				if (_problem != null) _problem.ProblemID = value;
			}
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Include)]
		public SubmitBase16 Submit
		{
			get
			{
				if (!(_problem == null || (_problem.Submit == null)))
				{
					// Rebuilt only when the problem's submit object differs from the wrapped one;
					// a Submit gets the Submit16 wrapper, and any other SubmitBase the plain one.
					if (_submit == null || (_submit.SubmitBase != _problem.Submit))
					{
						if (_problem.Submit is Rain.Problem.Submit) _submit = new Submit16(_problem.Submit as Rain.Problem.Submit);
						else _submit = new SubmitBase16(_problem.Submit);
					}
				}
				else _submit = null;
				return _submit;
			}
			set
			{
				// With no problem, the value is dropped and the cache cleared.
				if (_problem != null)
				{
					// Setting a wrapper made with the parameterless SubmitBase16 constructor
					// writes null into the problem, so the next read returns null rather than that
					// wrapper.
					_submit = value;
					if (_submit != null) _problem.Submit = _submit.SubmitBase;
					else _problem.Submit = null;
				}
				else _submit = null;
			}
		}

		[JsonProperty(PropertyName = "from")]
		public int From
		{
			get
			{
				if (_problem != null) return _problem.From;
				return 0;
			}
			set
			{
				if (_problem != null) _problem.From = value;
			}
		}

		[JsonIgnore]
		public virtual bool ShowSubmit
		{
			// True only when a problem is wrapped and reports ShowSubmit; IsSend below follows the
			// same rule.
			get => !(_problem == null || !_problem.ShowSubmit);
		}

		[JsonIgnore]
		public bool IsSend
		{
			get => !(_problem == null || !_problem.IsSend);
			set
			{
				if (_problem != null) _problem.IsSend = value;
			}
		}

		[JsonIgnore]
		public DateTime? EndTime
		{
			get => _problem?.EndTime;
			set
			{
				if (_problem != null) _problem.EndTime = value;
			}
		}

		[JsonIgnore]
		public DateTime? StartTime
		{
			get => _problem?.StartTime;
			set
			{
				if (_problem != null) _problem.StartTime = value;
			}
		}

		[JsonIgnore]
		public bool IsRainCourseware
		{
			get => _problem?.IsRainCourseware ?? false;
			set { if (_problem != null) _problem.IsRainCourseware = value; }
		}

		public virtual string Type
		{
			get => _problem?.Type;
		}

		[JsonIgnore]
		public virtual string TypeText
		{
			get
			{
				if (_problem != null) return _problem.TypeText;
				return "";
			}
		}

		[JsonIgnore]
		public virtual string TypeTag
		{
			get
			{
				if (_problem != null) return _problem.TypeTag;
				// With no problem, this falls back to Type, which is null here unless a subclass
				// overrides it.
				return Type;
			}
		}

		[JsonIgnore]
		[DefaultValue(0)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int LibraryID
		{
			get
			{
				if (_problem != null) return _problem.LibraryID;
				return 0;
			}
		}

		public virtual float Score
		{
			get
			{
				if (_problem != null) return _problem.Score;
				// A missing problem reports a score of 1 rather than 0.
				return 1;
			}
			set
			{
				if (_problem != null) _problem.Score = value;
			}
		}

		[JsonIgnore]
		public virtual string TipShapeText
		{
			get
			{
				if (_problem != null) return _problem.TipShapeText;
				return "";
			}
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Include)]
		public virtual RemarkRichBoardBase16 RemarkRich
		{
			get
			{
				if (!(_problem == null || (_problem.RemarkRich == null)))
				{
					// Same cache rule as Submit, but every board gets the plain
					// RemarkRichBoardBase16 wrapper; PPTProblem16 overrides this to pick a richer
					// one.
					if (_remarkRichBoardBase == null || (_remarkRichBoardBase.RemarkRichBoardBase != _problem.RemarkRich)) _remarkRichBoardBase = new RemarkRichBoardBase16(_problem.RemarkRich);
				}
				else _remarkRichBoardBase = null;
				return _remarkRichBoardBase;
			}
			set
			{
				if (_problem != null)
				{
					_remarkRichBoardBase = value;
					if (_remarkRichBoardBase != null) _problem.RemarkRich = _remarkRichBoardBase.RemarkRichBoardBase;
					else _problem.RemarkRich = null;
				}
				else _remarkRichBoardBase = null;
			}
		}

		[JsonIgnore]
		[JsonProperty(NullValueHandling = NullValueHandling.Include)]
		public virtual string Remark
		{
			get
			{
				if (_problem != null) return _problem.Remark;
				return null;
			}
			set
			{
				if (_problem != null) _problem.Remark = value;
			}
		}

		public virtual bool HasRemark
		{
			get
			{
				return _problem != null && _problem.HasRemark;
			}
			set
			{
				if (_problem != null) _problem.HasRemark = value;
			}
		}


		public virtual string Answer
		{
			get
			{
				if (_problem != null) return _problem.Answer;
				return "";
			}
		}

		[JsonIgnore]
		public virtual string DefaultBodyText
		{
			get
			{
				if (_problem != null) return _problem.DefaultBodyText;
				// Resource text used when there is no problem; subclasses may override this
				// property to return their own text regardless of _problem.
				return Resources.String_RAINPROBLEM_BODY_GENERAL_TEXT;
			}
		}

		[JsonIgnore]
		public virtual string DefaultRemarkText
		{
			get
			{
				if (_problem != null) return _problem.DefaultRemarkText;
				return Resources.String_RAINPROBLEM_BODY_REMARK_TEXT;
			}
		}

		[JsonIgnore]
		public virtual string SubmitText
		{
			get
			{
				if (_problem != null) return _problem.SubmitText;
				return Resources.String_RAINPROBLEM_SUBMIT_GENERAL_TEXT;
			}
		}

		[JsonIgnore]
		public virtual object ProblemSlide
		{
			get
			{
				if (_problem != null) return _problem.ProblemSlide;
				return null;
			}
		}

		[JsonIgnore]
		public virtual object Pres
		{
			get
			{
				if (_problem != null) return _problem.Pres;
				return null;
			}
		}

		[JsonIgnore]
		public object LessonSlide
		{
			get
			{
				if (_problem != null) return _problem.LessonSlide;
				return null;
			}
			set
			{
				if (_problem != null) _problem.LessonSlide = value;
			}
		}

		public RainProblem16()
		{
		}

		public RainProblem16(RainProblem p)
		{
			// No copy is taken; the wrapper reads and writes this same object.
			_problem = p;
		}


		public virtual void BuildProblem(bool strict, ref List<string> warningMsg)
		{
			if (_problem != null) _problem.BuildProblem(strict, ref warningMsg);
		}

		public virtual void InitRainProblemData()
		{
			if (_problem != null) _problem.InitRainProblemData();
		}

		public virtual void ShowCorrectAnswer()
		{
			if (_problem != null) _problem.ShowCorrectAnswer();
		}

		public virtual void HideCorrectAnswer()
		{
			if (_problem != null) _problem.HideCorrectAnswer();
		}

		public virtual void NewProblemSlide()
		{
			if (_problem != null) _problem.NewProblemSlide();
		}

		public virtual void SetTypeMarker()
		{
			if (_problem != null) _problem.SetTypeMarker();
		}

		public virtual void AddTipShape(string tip)
		{
			if (_problem != null) _problem.AddTipShape(tip);
		}

		public virtual void SetTip(string tip)
		{
			if (_problem != null) _problem.SetTip(tip);
		}

		public virtual void ResetTipShape()
		{
			if (_problem != null) _problem.ResetTipShape();
		}

		public virtual void DeleteTipShape()
		{
			if (_problem != null) _problem.DeleteTipShape();
		}

		public virtual void SetRemarkRich()
		{
			if (_problem != null) _problem.SetRemarkRich();
		}

		public virtual bool ContainRemarkShape(string shapeId)
		{
			return _problem != null && _problem.ContainRemarkShape(shapeId);
		}

		public virtual ShapeBase16 GetRemarkShape(string shapeId)
		{
			// Null when there is no problem or it has no shape with this id; a Shape is wrapped as
			// Shape16, and any other ShapeBase as ShapeBase16.
			ShapeBase16 ret = null;
			if (_problem != null)
			{
				ShapeBase sb = _problem.GetRemarkShape(shapeId);
				if (sb != null)
				{
					if (sb is Shape) ret = new Shape16(sb as Shape);
					else ret = new ShapeBase16(sb);
				}
			}
			return ret;
		}

		public virtual void AddRemark()
		{
			if (_problem != null) _problem.AddRemark();
		}

		public virtual void ScrolltoRemark()
		{
			if (_problem != null) _problem.ScrolltoRemark();
		}

		public virtual void ScrollBack()
		{
			if (_problem != null) _problem.ScrollBack();
		}

		public virtual void HideRemarks()
		{
			if (_problem != null) _problem.HideRemarks();
		}

		public void ResetScore()
		{
			if (_problem != null) _problem.ResetScore();
		}

		public bool IsDefaultBodyText(string text)
		{
			if (_problem != null) return _problem.IsDefaultBodyText(text);
			// Without a problem, the text is compared by exact string equality with the virtual
			// DefaultBodyText, so a subclass override changes what counts as default; for example,
			// SubjectiveQuestion16 compares it with its subjective-question resource.
			return text == DefaultBodyText;
		}

		public bool IsDefaultRemarkText(string text)
		{
			if (_problem != null) return _problem.IsDefaultRemarkText(text);
			// Same fallback for remark text, compared against DefaultRemarkText.
			return text == DefaultRemarkText;
		}
	}
}
