/*
 * Builds and maintains one problem slide in a PowerPoint presentation through the Office interop
 * API, as the shared base for concrete problem kinds. A constructor either inserts a new blank
 * slide and draws its parts, or wraps an existing slide and rebinds to its tagged shapes. The
 * parts are a settings picture plus either a question body or a grouped type banner of title
 * strip, color block, type text and tip. Score, remark, has-remark flag and provider are mirrored
 * into slide tags through PPTTagUtils, and the Read and Get…FromSlide methods turn those tags back
 * into values. A remark board lives beyond the slide's right edge, and AddItem lays tagged content
 * out with the shared newLeft/newTop/itemH cursor before RelocateShapes fits it into a box.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Rain.Definations;
using Rain.PaperGenerateTool;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using FreeformBuilder = Microsoft.Office.Interop.PowerPoint.FreeformBuilder;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using ShapeRange = Microsoft.Office.Interop.PowerPoint.ShapeRange;

namespace Rain.Problem
{
	/// <summary>
	/// Abstract, so only subclasses are created; every constructor ends with a slide bound in
	/// problemSlide, either newly inserted by NewSlide or passed in.
	/// </summary>
	public abstract class PPTProblem : RainProblem
	{
		/// <summary>
		/// Starting line height for AddItem's flow cursor; itemH is reset to it at the start of
		/// each AddItem call and after each wrap in AssertNewLeftTop.
		/// </summary>
		private const float ITEMH_DEFAULT = 50f;
		/// <summary>
		/// Fallback column width in points for a table cell whose width text is empty.
		/// </summary>
		private const float cellDefaultWidth = 150f;
		/// <summary>
		/// Fallback row height in points for a table cell whose height text is empty.
		/// </summary>
		private const float cellDefaultHeight = 30f;
		/// <summary>
		/// Left edge of the remark board: slide width plus remarkMargin, recomputed before use.
		/// With a 960-point slide and the margin of 30 it is 990, so the board sits off the slide
		/// to the right.
		/// </summary>
		private float remarkLeft;

		/// <summary>
		/// Culture name the two font sizes below were last loaded for; null makes the first
		/// ApplyResources call load them, unless the current culture name is itself null.
		/// </summary>
		private static string CURRESNAME = null;

		/// <summary>
		/// Type-text font size, replaced from localized resources by ApplyResources; 26 is also its
		/// fallback.
		/// </summary>
		private static float _TYPETEXT_FONTSIZE = 26f;

		/// <summary>
		/// Tip-text font size, replaced from localized resources by ApplyResources; 20 is also its
		/// fallback.
		/// </summary>
		private static float _TIPTEXT_FONTSIZE = 20f;

		/// <summary>
		/// Top of the tip text box. Unlike its neighbours it is a mutable static, so a change to it
		/// affects every problem.
		/// </summary>
		protected static float TIPTEXT_TOP = 8.6f;

		/// <summary>
		/// The title strip starts at the slide's top-left corner; its width is taken from the slide
		/// layout when it is created.
		/// </summary>
		protected const float TITLEBACKGROUND_LEFT = 0f;

		protected const float TITLEBACKGROUND_TOP = 0f;

		protected const float TITLEBACKGROUND_HEIGHT = 50f;

		/// <summary>
		/// Same text as the name SetTypeMarker gives the title strip; the banner parts are later
		/// grouped by looking them up by name.
		/// </summary>
		protected const string TITLEBACKGROUND_NAME = "TitleBackground";

		/// <summary>
		/// Color block geometry: a 15-point-wide strip at the slide's top-left corner, as high as
		/// the title strip.
		/// </summary>
		protected const float TYPEBLOCK_LEFT = 0f;

		protected const float TYPEBLOCK_TOP = 0f;

		protected const float TYPEBLOCK_WIDTH = 15f;

		protected const float TYPEBLOCK_HEIGHT = 50f;

		protected const string TYPEBLOCK_NAME = "ColorBlock";

		/// <summary>
		/// The type text box starts 20 points in, just right of the 15-point color block.
		/// </summary>
		protected const float TYPETEXT_LEFT = 20f;

		protected const float TYPETEXT_TOP = 0f;

		protected const float TYPETEXT_WIDTH = 150f;

		protected const float TYPETEXT_HEIGHT = 50f;

		protected const string TYPETEXT_NAME = "TypeText";

		/// <summary>
		/// Names of the three remark-title parts; SetRemarkTitle groups the parts by these same
		/// names and findRemarks binds them by name.
		/// </summary>
		protected const string REMARKBACK_NAME = "RemarkBack";

		protected const string REMARKBLOCK_NAME = "RemarkBlock";

		protected const string REMARKTITLE_NAME = "RemarkTitleText";

		/// <summary>
		/// Default left edge of the tip; ResetTipShape moves the tip further right when the type
		/// text ends past it.
		/// </summary>
		protected const float TIPTEXT_LEFT = 90f;

		protected const float TIPTEXT_WIDTH = 180f;

		protected const float TIPTEXT_HEIGHT = 40f;

		protected const string TIPTEXT_NAME = "TipText";

		/// <summary>
		/// The settings picture is placed this far from the layout's right edge: on a 960-point
		/// layout its left is 960 - 112 - 10 = 838.
		/// </summary>
		protected const float SETTINGPIC_RIGHT = 10f;

		protected const float SETTINGPIC_TOP = 5f;

		protected const float SETTINGPIC_WIDTH = 112f;

		protected const float SETTINGPIC_HEIGHT = 40f;

		/// <summary>
		/// Layout geometry filled by InitRainProblemData from the slide's custom layout; these stay
		/// zero until that method runs.
		/// </summary>
		protected float pageWidth;

		protected float pageHeight;

		protected float bodyLeft;

		protected float bodyTop;

		protected float bodyWidth;

		protected float bodyHeight;

		protected float itemsLeft;

		protected float itemsWidth;

		protected float itemsHeight;

		/// <summary>
		/// Size unit for the submit button: the smaller of 80 percent of the item row height and 80
		/// percent of itemsLeft.
		/// </summary>
		protected float diam;

		/// <summary>
		/// Exported remark shapes keyed by their PPTalk ID, rebuilt by GetRemarkRich and read by
		/// ContainRemarkShape and GetRemarkShape; created when HasRemark is first set true.
		/// </summary>
		protected Dictionary<int, Rain.PPTalk.Shape> RemarkShapes;

		/// <summary>
		/// Lower bound for font shrinking in RelocateShapes and for ending AddItem's refit loop.
		/// </summary>
		private static int MinFontSize = 8;

		/// <summary>
		/// AddItem stops shrinking its line height once it drops below this value.
		/// </summary>
		private static int MinLineHeight = 20;

		/// <summary>
		/// Presentation holding the slide, taken from afterSlide or from the active presentation in
		/// the creating constructors.
		/// </summary>
		protected Presentation pres;

		protected Slide problemSlide;

		/// <summary>
		/// Slide the new problem slide is inserted after; null puts the new slide at position 1.
		/// </summary>
		protected Slide afterSlide;

		/// <summary>
		/// Starting line height for AddItem's fit loop; it is not assigned in this class.
		/// </summary>
		protected float DefaultHeight;

		/// <summary>
		/// Body text box made by AddProblemBody.
		/// </summary>
		protected Shape bodyShape;

		/// <summary>
		/// Source question for paper-generated problems; Body and GetQuestion_AI read its title,
		/// options and blanks.
		/// </summary>
		[JsonIgnore]
		public Rain.PaperGenerateTool.Question question;

		/// <summary>
		/// Cached export object filled by GetQuestion_AI; the constructor taking a CardsAI.Question
		/// stores that question here.
		/// </summary>
		[JsonIgnore]
		public Rain.CardsAI.Question question_AI;

		/// <summary>
		/// Live slide shapes of the banner and remark parts are kept out of JSON serialization.
		/// </summary>
		[JsonIgnore]
		public Shape TypeTextShape;

		[JsonIgnore]
		public Shape SettingShape;

		[JsonIgnore]
		protected Shape TitleBackgroundShape;

		[JsonIgnore]
		protected Shape TypeBlockShape;

		[JsonIgnore]
		public Shape TipShape;

		/// <summary>
		/// Full-height rectangle right of the slide that holds remark content.
		/// </summary>
		[JsonIgnore]
		public Shape RemarkBoard;

		/// <summary>
		/// Remark text box, tagged ProblemRemark.
		/// </summary>
		[JsonIgnore]
		public Shape RemarkBody;

		[JsonIgnore]
		protected Shape RemarkTitleBackShape;

		[JsonIgnore]
		protected Shape RemarkBlockShape;

		[JsonIgnore]
		protected Shape RemarkTitleShape;

		/// <summary>
		/// Cache for SlideIsRainCourseware; null until the METADATA tag has been read successfully.
		/// </summary>
		private bool? _isRainCourseware = null;

		/// <summary>
		/// Each read calls ApplyResources, so a culture change is picked up lazily on the next
		/// access.
		/// </summary>
		protected static float TYPETEXT_FONTSIZE
		{
			get
			{
				ApplyResources();
				return _TYPETEXT_FONTSIZE;
			}
		}

		/// <summary>
		/// Reloads both font sizes only when the current culture name differs from the cached one,
		/// ignoring case. A resource that fails to parse, or parses negative, falls back to 26 for
		/// type text and 20 for tip text; TryParse writes 0 on failure before that fallback
		/// applies. The culture name is stored after both tries, so a resource that throws is not
		/// retried until the culture changes again.
		/// </summary>
		private static void ApplyResources()
		{
			if (!string.Equals(CURRESNAME, ResourcesManager.CurrentUsedCultureName, StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					if (!float.TryParse(RainData.Properties.Resources.String_RAINPROBLEM_TYPEMARKER_TYPETEXT_FONTSIZE, out _TYPETEXT_FONTSIZE) || _TYPETEXT_FONTSIZE < 0f)
					{
						_TYPETEXT_FONTSIZE = 26f;
					}
				}
				catch
				{
				}
				try
				{
					if (!float.TryParse(RainData.Properties.Resources.String_RAINPROBLEM_TYPEMARKER_TIPTEXT_FONTSIZE, out _TIPTEXT_FONTSIZE) || _TIPTEXT_FONTSIZE < 0f)
					{
						_TIPTEXT_FONTSIZE = 20f;
					}
				}
				catch
				{
				}
				CURRESNAME = ResourcesManager.CurrentUsedCultureName;
			}
		}

		protected static float TIPTEXT_FONTSIZE
		{
			get
			{
				ApplyResources();
				return _TIPTEXT_FONTSIZE;
			}
		}

		/// <summary>
		/// Refreshes the cached CardsAI question from this problem and returns it, creating it with
		/// ID 0 on first use. Title, options and blanks are cleared and rebuilt from question on
		/// each call, so items removed since the last call do not linger; without a question the
		/// title is empty and both lists stay empty. PollingOptionLimit is the polling count for
		/// Polling problems and 0 for all others.
		/// </summary>
		public CardsAI.Question GetQuestion_AI()
		{
			if (question_AI == null)
			{
				question_AI = new CardsAI.Question();
				question_AI.ID = 0;
			}
			question_AI.ProblemType = ProblemType;
			question_AI.Score = base.Score;
			question_AI.PollingOptionLimit = ((this is Polling) ? ((this as Polling).PollingCount) : 0);
			question_AI.Answer = Answer;
			question_AI.Title = string.Empty;
			question_AI.Options.Clear();
			question_AI.Blanks.Clear();
			if (question != null)
			{
				question_AI.Title = question.Title;
				if (question.Options != null && question.Options.Count > 0)
				{
					for (int i = 0; i < question.Options.Count; i++)
					{
						question_AI.Options.Add(new QueOption(question.Options[i].title, question.Options[i].content));
					}
				}
				if (question.Blanks != null && question.Blanks.Count > 0)
				{
					for (int j = 0; j < question.Blanks.Count; j++)
					{
						// Blanks are numbered from 1, so the third blank gets number 3.
						question_AI.Blanks.Add(new BlankInfo(question.Blanks[j], j + 1));
					}
				}
			}
			// Index is the zero-based slide position: slide 5 gives 4. From another thread the
			// read is marshalled to the add-in dispatcher with a blocking Invoke; if the read
			// fails the old index stays.
			if (problemSlide != null)
			{
				if (Rain.Globals.ThisAddIn.Dispatcher.CheckAccess())
				{
					UpdateQuestionIndex();
				}
				else
				{
					Rain.Globals.ThisAddIn.Dispatcher.Invoke((Action)delegate
					{
						try
						{
							question_AI.Index = problemSlide.SlideIndex - 1;
						}
						catch
						{
						}
					});
				}
			}
			return question_AI;
		}

		[JsonProperty(PropertyName = "from")]
		public override int From
		{
			get
			{
				return (int)m_from;
			}
			set
			{
				if ((int)m_from != value)
				{
					m_from = (ProblemFrom)value;
					string provider = "";
					switch (m_from)
					{
					case ProblemFrom.NewCreate:
						provider = "NewCreate";
						break;
					case ProblemFrom.AI:
						provider = "AI";
						break;
					case ProblemFrom.XKW:
						provider = "XKW";
						break;
					case ProblemFrom.Library:
						provider = "Library";
						break;
					case ProblemFrom.AIRes_ProbList:
						provider = "AIRes_ProbList";
						break;
					case ProblemFrom.AIRes_GenQues:
						provider = "AIRes_GenQues";
						break;
					case ProblemFrom.AIInteraction_Assistant:
						provider = "AIInteraction_Assistant";
						break;
					default:
						provider = "";
						break;
					}
					if (!string.IsNullOrEmpty(provider) && ProblemSlide != null)
					{
						PPTTagUtils.SetSlideTag(ProblemSlide as Slide, PPTTagUtils.PROBLEM_PROVIDER, provider, base.IsRainCourseware);
					}
				}
			}
		}

		[JsonIgnore]
		public override bool ShowSubmit
		{
			get
			{
				return !Paper.PaperInfo.IsPaper(pres);
			}
		}

		[JsonIgnore]
		protected Shape TypeGroupShape { get; set; }

		[JsonIgnore]
		protected Shape RemarkGroupShape { get; set; }

		/// <summary>
		/// The tag is written with one decimal, so 3 becomes "3.0", and only when the stored tag
		/// parses to a different value. A missing or unreadable tag reads as -1, so the first set
		/// on a slide always writes.
		/// </summary>
		public override float Score
		{
			get
			{
				return base.Score;
			}
			set
			{
				base.Score = value;
				if (problemSlide != null && GetScoreFromSlide() != base.Score)
				{
					PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_SCORE, base.Score.ToString("F1"), base.IsRainCourseware);
				}
			}
		}

		public override string Remark
		{
			get
			{
				return base.Remark;
			}
			// BuildRemark runs before the tag is written; it draws or refreshes the remark board
			// and may replace the backing field with text typed into the remark body, and the tag
			// then records whatever base.Remark holds.
			set
			{
				base.Remark = value;
				BuildRemark();
				if (problemSlide != null && GetRemarkFromSlide() != base.Remark)
				{
					PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_REMARK, base.Remark, base.IsRainCourseware);
				}
			}
		}

		public override bool HasRemark
		{
			get
			{
				return base.HasRemark;
			}
			// Turning the flag on creates the rich remark board and the shape map the first time
			// only; turning it off keeps them. The tag stores the bool as text, which
			// GetHasRemarkFromSlide reads back with bool.Parse.
			set
			{
				base.HasRemark = value;
				if (value && RemarkRich == null)
				{
					RemarkRich = new Rain.PPTalk.RemarkRichBoard();
					RemarkShapes = new Dictionary<int, Rain.PPTalk.Shape>();
				}
				if (problemSlide != null && GetHasRemarkFromSlide() != base.HasRemark)
				{
					PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_HAS_REMARK, base.HasRemark.ToString(), base.IsRainCourseware);
				}
			}
		}

		/// <summary>
		/// The question title, or an empty string when there is no question or it has no title.
		/// </summary>
		public override string Body
		{
			get
			{
				if (question != null && !string.IsNullOrEmpty(question.Title))
				{
					return question.Title;
				}
				return string.Empty;
			}
		}

		[JsonIgnore]
		public override object ProblemSlide
		{
			get
			{
				return problemSlide;
			}
		}

		[JsonIgnore]
		public override object Pres
		{
			get
			{
				return pres;
			}
		}

		/// <summary>
		/// Creates a new problem slide with a body text box. Score is assigned after
		/// NewProblemSlide so its setter finds problemSlide and writes the score tag. Without
		/// afterSlide the active presentation is used and the slide goes first.
		/// </summary>
		public PPTProblem(Slide afterSlide, float score_ = 1f, int libraryID = 0)
			: base(score_, libraryID)
		{
			remarkTop = 100f;
			remarkMargin = 30f;
			itemsTop = new List<float>();
			itemCount = 4;
			itemH = ITEMH_DEFAULT;
			if (afterSlide != null)
			{
				pres = afterSlide.Parent as Presentation;
			}
			else
			{
				pres = Rain.Globals.ThisAddIn.Application.ActivePresentation;
			}
			this.afterSlide = afterSlide;
			NewProblemSlide();
			Score = score_;
		}

		/// <summary>
		/// Creates a new slide with the type banner for a paper-generated question; the question is
		/// stored only after the slide is built.
		/// </summary>
		public PPTProblem(Slide afterSlide, PaperGenerateTool.Question question, Slide shapeSlide)
			: base(1f, 0)
		{
			remarkTop = 100f;
			remarkMargin = 30f;
			itemsTop = new List<float>();
			itemCount = 4;
			itemH = ITEMH_DEFAULT;
			if (afterSlide != null)
			{
				pres = afterSlide.Parent as Presentation;
			}
			else
			{
				pres = Rain.Globals.ThisAddIn.Application.ActivePresentation;
			}
			this.afterSlide = afterSlide;
			NewProblemSlide(question, shapeSlide);
			this.question = question;
		}

		/// <summary>
		/// Same as the previous constructor, for a question parsed from HTML.
		/// </summary>
		public PPTProblem(Slide afterSlide, PaperGenerateTool.Question question, PaperGenerateTool.HtmlParseResult htmlRes)
			: base(1f, 0)
		{
			remarkTop = 100f;
			remarkMargin = 30f;
			itemsTop = new List<float>();
			itemCount = 4;
			itemH = ITEMH_DEFAULT;
			if (afterSlide != null)
			{
				pres = afterSlide.Parent as Presentation;
			}
			else
			{
				pres = Rain.Globals.ThisAddIn.Application.ActivePresentation;
			}
			this.afterSlide = afterSlide;
			NewProblemSlide(question, htmlRes);
			this.question = question;
		}

		/// <summary>
		/// Library variant: builds the banner and, when media was dropped, a warning strip; the
		/// LibQuestion is not kept in a field.
		/// </summary>
		public PPTProblem(Slide afterSlide, LibQuestion question, Rain.HtmlParseResult htmlRes)
			: base(1f, 0)
		{
			remarkTop = 100f;
			remarkMargin = 30f;
			itemsTop = new List<float>();
			itemCount = 4;
			itemH = ITEMH_DEFAULT;
			if (afterSlide != null)
			{
				pres = afterSlide.Parent as Presentation;
			}
			else
			{
				pres = Rain.Globals.ThisAddIn.Application.ActivePresentation;
			}
			this.afterSlide = afterSlide;
			NewProblemSlide(question, htmlRes);
		}

		/// <summary>
		/// Variant for a CardsAI question, which becomes the cached question_AI.
		/// </summary>
		public PPTProblem(Slide afterSlide, CardsAI.Question question)
			: base(1f, 0)
		{
			remarkTop = 100f;
			remarkMargin = 30f;
			itemsTop = new List<float>();
			itemCount = 4;
			itemH = ITEMH_DEFAULT;
			if (afterSlide != null)
			{
				pres = afterSlide.Parent as Presentation;
			}
			else
			{
				pres = Rain.Globals.ThisAddIn.Application.ActivePresentation;
			}
			this.afterSlide = afterSlide;
			NewProblemSlide(question);
			question_AI = question;
		}

		/// <summary>
		/// Distance from the board's top where remark content begins; it also caps the remark body
		/// height in RetRemarkShape.
		/// </summary>
		private float remarkTop = 100f;

		/// <summary>
		/// Gap between the slide's right edge and the remark board, and the inset of the remark
		/// body inside the board.
		/// </summary>
		private float remarkMargin = 30f;

		/// <summary>
		/// Top of each answer-item row, filled by InitRainProblemData; it holds itemCount entries
		/// after that runs.
		/// </summary>
		protected List<float> itemsTop = new List<float>();

		/// <summary>
		/// Number of item rows InitRainProblemData lays out; it also sets the row step pageHeight /
		/// (itemCount * 2).
		/// </summary>
		protected int itemCount = 4;

		/// <summary>
		/// Running line height of AddItem's cursor.
		/// </summary>
		private float itemH = ITEMH_DEFAULT;

		/// <summary>
		/// Wraps an existing slide without drawing shapes. The slide counts as course-ware when the
		/// second type tag is set, and in that case any first type tag is deleted so only one of
		/// the two remains.
		/// </summary>
		public PPTProblem(Slide slide, bool strict)
			: base(1f, 0)
		{
			pres = slide.Parent as Presentation;
			problemSlide = slide;
			base.IsRainCourseware = !string.IsNullOrEmpty(PPTTagUtils.GetSlideTag(problemSlide, PPTTagUtils.PROBLEM_TYPE_TAG[1]));
			if (base.IsRainCourseware && !string.IsNullOrEmpty(PPTTagUtils.GetSlideTag(problemSlide, PPTTagUtils.PROBLEM_TYPE_TAG[0])))
			{
				problemSlide.Tags.Delete(PPTTagUtils.PROBLEM_TYPE_TAG[0]);
			}
			InitRainProblemData();
		}

		/// <summary>
		/// Derives the body and item grid from the slide layout. For 960×540: body at 96,50 sized
		/// 768×168.75; items from x 192, 672 wide and 50.625 high; rows at 219.375, 286.875,
		/// 354.375 and 421.875, a step of 540/8 = 67.5; diam = min(40.5, 153.6) = 40.5. itemsTop is
		/// cleared first, so a second call does not append duplicate rows.
		/// </summary>
		public override void InitRainProblemData()
		{
			itemsTop.Clear();
			pageWidth = problemSlide.CustomLayout.Width;
			pageHeight = problemSlide.CustomLayout.Height;
			bodyLeft = pageWidth / 10f;
			bodyTop = 50f;
			bodyWidth = pageWidth / 10f * 8f;
			bodyHeight = pageHeight / 16f * 5f;
			itemsLeft = pageWidth / 5f;
			itemsWidth = pageWidth / 10f * 7f;
			itemsHeight = pageHeight / 16f * 1.5f;
			itemsTop.Add(pageHeight / 16f * 6.5f);
			for (int i = 1; i < itemCount; i++)
			{
				itemsTop.Add(itemsTop[i - 1] + pageHeight / (itemCount * 2));
			}
			float diamByHeight = itemsHeight * 0.8f;
			float diamByLeft = itemsLeft * 0.8f;
			diam = ((diamByHeight < diamByLeft) ? diamByHeight : diamByLeft);
		}

		[HandleProcessCorruptedStateExceptions]
		public override void ShowCorrectAnswer()
		{
			base.ShowCorrectAnswer();
			try
			{
				Submit submit = base.Submit as Submit;
				if (submit != null && submit.Shape != null)
				{
					submit.SetPropertiesForJsonSerialize(true);
					if (submit.Shape.Visible == MsoTriState.msoFalse)
					{
						submit.Shape.Visible = MsoTriState.msoTrue;
					}
				}
			}
			catch (Exception ex)
			{
				Rain.Globals.ThisAddIn.log("Show Submit Failed." + ex.ToString(), LogLevel.ERROR);
			}
			try
			{
				if (SettingShape != null && SettingShape.Visible == MsoTriState.msoFalse)
				{
					SettingShape.Visible = MsoTriState.msoTrue;
				}
			}
			catch (Exception ex)
			{
				Rain.Globals.ThisAddIn.log("Show SettingShape Failed." + ex.ToString(), LogLevel.ERROR);
			}
		}

		[HandleProcessCorruptedStateExceptions]
		public override void HideCorrectAnswer()
		{
			base.HideCorrectAnswer();
			try
			{
				Submit submit = base.Submit as Submit;
				if (submit != null && submit.Shape != null)
				{
					submit.SetPropertiesForJsonSerialize(false);
					if (submit.Shape.Visible == MsoTriState.msoTrue)
					{
						submit.Shape.Visible = MsoTriState.msoFalse;
					}
				}
			}
			catch (Exception ex)
			{
				Rain.Globals.ThisAddIn.log("Hide Submit Failed." + ex.ToString(), LogLevel.WARNING);
			}
			try
			{
				if (SettingShape != null && SettingShape.Visible == MsoTriState.msoTrue)
				{
					SettingShape.Visible = MsoTriState.msoFalse;
				}
			}
			catch (Exception ex)
			{
				Rain.Globals.ThisAddIn.log("Hide SettingShape Failed." + ex.ToString(), LogLevel.WARNING);
			}
		}

		/// <summary>
		/// Reconciles the remark board with the slide. A first pass binds board and body by
		/// PROBLEM_TAG among top-level shapes; GetRemarkShapes then rebinds them, also inside the
		/// remark title group, and moves the board back home. Board and body are drawn only when no
		/// board exists or nothing overlaps it. Finally the board is resized and the title redrawn.
		/// </summary>
		public void BuildRemark()
		{
			RemarkBody = null;
			RemarkBoard = null;
			for (int i = 1; i <= problemSlide.Shapes.Count; i++)
			{
				switch (PPTTagUtils.GetShapeTag(problemSlide.Shapes[i], PPTTagUtils.PROBLEM_TAG))
				{
				case "ProblemRemark":
					RemarkBody = problemSlide.Shapes[i];
					break;
				case "ProblemRemarkBoard":
					RemarkBoard = problemSlide.Shapes[i];
					break;
				}
			}
			List<Shape> remarkShapes = GetRemarkShapes();
			if (remarkShapes == null || remarkShapes.Count == 0)
			{
				if (RemarkBoard == null)
				{
					AddRemarkBoard();
				}
				else
				{
					try
					{
						RemarkBoard.ZOrder(MsoZOrderCmd.msoSendToBack);
					}
					catch
					{
					}
				}
				// AddRemarkBoard already adds a body, so this check matters only for a board found
				// without one.
				if (RemarkBody == null)
				{
					RemarkBody = AddRemarkBody();
				}
				// Writes the remark into the body only when there is a remark and it differs,
				// leaving the body's formatting alone otherwise.
				if (!string.IsNullOrEmpty(Remark) && Remark != RemarkBody.TextFrame.TextRange.Text)
				{
					setTips(RemarkBody, Remark, 20f);
					RemarkBody.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorTop;
					RemarkBody.TextFrame.AutoSize = PpAutoSize.ppAutoSizeShapeToFitText;
				}
			}
			// Text typed into the body wins over the stored remark and is saved to the tag; the
			// resource placeholder text is never taken as a remark.
			if (RemarkBody != null && RemarkBody.TextFrame.HasText == MsoTriState.msoTrue && RemarkBody.TextFrame.TextRange.Text != RainData.Properties.Resources.String_RAINPROBLEM_BODY_REMARK_TEXT && Remark != RemarkBody.TextFrame.TextRange.Text)
			{
				_remark = RemarkBody.TextFrame.TextRange.Text;
				PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_REMARK, _remark, base.IsRainCourseware);
			}
			RetRemarkShape();
			SetRemarkTitle();
		}

		/// <summary>
		/// Reads the METADATA slide tag once and caches the result. With no slide, or when the read
		/// throws, nothing is cached and false is returned, so a later call tries again.
		/// </summary>
		protected bool SlideIsRainCourseware()
		{
			if (!_isRainCourseware.HasValue && problemSlide != null)
			{
				try
				{
					_isRainCourseware = !string.IsNullOrEmpty(PPTTagUtils.GetSlideTag(problemSlide, "METADATA"));
				}
				catch
				{
				}
			}
			return _isRainCourseware.HasValue && _isRainCourseware.Value;
		}

		/// <summary>
		/// Hides a visible shape that carries a RAINCOURSEWARETIP tag; errors are ignored.
		/// </summary>
		protected void PreprocessForRainCourseware(Shape shape)
		{
			try
			{
				if (shape != null && shape.Visible != 0 && !string.IsNullOrEmpty(PPTTagUtils.GetShapeTag(shape, "RAINCOURSEWARETIP")))
				{
					shape.Visible = MsoTriState.msoFalse;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// At this level only the remark is rebuilt, and only when HasRemark is set.
		/// </summary>
		public override void BuildProblem(bool strict, ref List<string> warningMsg)
		{
			if (HasRemark)
			{
				BuildRemark();
			}
		}

		/// <summary>
		/// Snaps the remark board to its home rectangle and pulls the body back inside it. With a
		/// 960×540 slide: remarkLeft 990, board 302.4 wide (540 × 0.56) and 540 high, right edge
		/// 1292.4. Each board property is written only when it differs, and the board's own text is
		/// cleared.
		/// </summary>
		private void RetRemarkShape()
		{
			remarkLeft = pres.PageSetup.SlideWidth + remarkMargin;
			// The slide height here comes from the active presentation, not from pres.
			float slideHeight = Rain.Globals.ThisAddIn.Application.ActivePresentation.PageSetup.SlideHeight;
			float boardWidth = slideHeight * 0.56f;
			float boardRight = remarkLeft + boardWidth;
			if (RemarkBoard != null)
			{
				RemarkBoard.TextFrame.TextRange.Text = "";
				if (RemarkBoard.Left != remarkLeft)
				{
					RemarkBoard.Left = remarkLeft;
				}
				if (RemarkBoard.Top != 0f)
				{
					RemarkBoard.Top = 0f;
				}
				if (RemarkBoard.Width != boardWidth)
				{
					RemarkBoard.Width = boardWidth;
				}
				if (RemarkBoard.Height != slideHeight)
				{
					RemarkBoard.Height = slideHeight;
				}
			}
			if (RemarkBody != null)
			{
				// A body sticking out sideways is moved 30 points inside the board, to 1020 in the
				// example, and if it still overruns it takes the board's width.
				if (RemarkBody.Left + RemarkBody.Width > boardRight || RemarkBody.Left < remarkLeft)
				{
					RemarkBody.Left = remarkLeft + remarkMargin;
					if (RemarkBody.Left + RemarkBody.Width > boardRight)
					{
						RemarkBody.Width = boardWidth;
					}
				}
				// A body reaching below the slide or starting above remarkTop is moved to top 50;
				// if it still overruns, its height is capped at slideHeight - remarkTop, 440 for a
				// 540-point slide.
				if (RemarkBody.Top + RemarkBody.Height > slideHeight || RemarkBody.Top < remarkTop)
				{
					RemarkBody.Top = 50f;
					if (RemarkBody.Top + RemarkBody.Height > slideHeight)
					{
						RemarkBody.Height = slideHeight - remarkTop;
					}
				}
			}
		}

		/// <summary>
		/// Adds the question body text box in the body rectangle, so InitRainProblemData must have
		/// run first. It is tagged ProblemBody, filled with DefaultBodyText at 26 points and set to
		/// wrap.
		/// </summary>
		public void AddProblemBody()
		{
			bodyShape = problemSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, bodyLeft, bodyTop, bodyWidth, bodyHeight);
			bodyShape.Fill.Visible = MsoTriState.msoFalse;
			bodyShape.Line.Visible = MsoTriState.msoFalse;
			PPTTagUtils.SetShapeTag(bodyShape, PPTTagUtils.PROBLEM_TAG, "ProblemBody", base.IsRainCourseware);
			setTips(bodyShape, DefaultBodyText, 26f);
			bodyShape.TextFrame.WordWrap = MsoTriState.msoTrue;
		}

		/// <summary>
		/// Order matters: NewSlide creates problemSlide, which the tag, the settings picture and
		/// the layout reads all need, and InitRainProblemData fills the rectangle AddProblemBody
		/// uses.
		/// </summary>
		public override void NewProblemSlide()
		{
			NewSlide();
			PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_TAG, TypeTag, base.IsRainCourseware);
			AddSetting();
			InitRainProblemData();
			AddProblemBody();
		}

		/// <summary>
		/// Inserts the slide right after afterSlide using its layout, or at position 1 using the
		/// master's first custom layout, adding one when the master has none. The slide is then
		/// switched to the blank layout.
		/// </summary>
		protected void NewSlide()
		{
			int slideIndex = 1;
			CustomLayout customLayout = null;
			if (afterSlide != null)
			{
				slideIndex = afterSlide.SlideIndex + 1;
				customLayout = afterSlide.CustomLayout;
			}
			else
			{
				slideIndex = 1;
				customLayout = ((pres.SlideMaster.CustomLayouts.Count <= 0) ? pres.SlideMaster.CustomLayouts.Add(1) : pres.SlideMaster.CustomLayouts[1]);
			}
			problemSlide = pres.Slides.AddSlide(slideIndex, customLayout);
			try
			{
				// In WPP the slide is fetched again from the Slides collection by its index and
				// that reference is kept; errors leave the returned one.
				if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.WPP)
				{
					problemSlide = pres.Slides[problemSlide.SlideIndex];
				}
			}
			catch
			{
			}
			problemSlide.Layout = PpSlideLayout.ppLayoutBlank;
		}

		/// <summary>
		/// Same setup as the body-creating variant, but draws the type banner instead of a body.
		/// </summary>
		public virtual void NewProblemSlide(PaperGenerateTool.Question question, Slide shapeSlide)
		{
			NewSlide();
			PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_TAG, TypeTag, base.IsRainCourseware);
			AddSetting();
			InitRainProblemData();
			SetTypeMarker();
		}

		public virtual void NewProblemSlide(PaperGenerateTool.Question question, PaperGenerateTool.HtmlParseResult htmlRes)
		{
			NewSlide();
			PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_TAG, TypeTag, base.IsRainCourseware);
			AddSetting();
			InitRainProblemData();
			SetTypeMarker();
		}

		public virtual void NewProblemSlide(LibQuestion question, Rain.HtmlParseResult htmlRes)
		{
			NewSlide();
			PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_TAG, TypeTag, base.IsRainCourseware);
			AddSetting();
			InitRainProblemData();
			SetTypeMarker();
			// When the parsed HTML had media files, a warning strip is added near the bottom,
			// placed clear of any submit button by ComputeWarningBorder.
			if (htmlRes != null && htmlRes.MediaPath != null && htmlRes.MediaPath.Count > 0)
			{
				ComputeWarningBorder(out var left, out var width, out var height, out var fontSize, out var top);
				AddWarningTipWithoutTag(problemSlide, RainData.Properties.Resources.String_RAINPROBLEM_WARNINGTIPTEXT_MEDIAIGNORED, left, top, width, height, fontSize);
			}
		}

		/// <summary>
		/// Adds the remark board and lays the question's remark out on it, only when the question
		/// has a remark with text. Setting HasRemark first creates the rich board and shape map.
		/// </summary>
		public virtual void NewProblemSlide_Remark(LibQuestion question, Rain.HtmlParseResult htmlRes)
		{
			if (question.HasRemark && !string.IsNullOrEmpty(question.Remark))
			{
				HasRemark = true;
				AddRemarkBoard();
				// Remark content goes 20 points inside the board and 100 below its top, in a
				// 150-point box, tagged ProblemRemark so findRemarks binds it later.
				AddItem(question.Remark, htmlRes, RemarkBoard.Left + 20f, RemarkBoard.Top + 100f, RemarkBoard.Width - 40f, 150f, "ProblemRemark", System.Drawing.Color.Black);
				// AddRemarkBoard also made a placeholder body; if it still shows the placeholder
				// text it is emptied so only the laid-out remark shows.
				if (RemarkBody != null && RemarkBody.TextFrame.HasText == MsoTriState.msoTrue && RemarkBody.TextFrame.TextRange.Text == RainData.Properties.Resources.String_RAINPROBLEM_BODY_REMARK_TEXT)
				{
					RemarkBody.TextFrame.DeleteText();
				}
			}
		}

		public virtual void NewProblemSlide(CardsAI.Question question)
		{
			NewSlide();
			PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_TAG, TypeTag, base.IsRainCourseware);
			AddSetting();
			InitRainProblemData();
			SetTypeMarker();
		}

		/// <summary>
		/// Runs on the add-in dispatcher and blocks until done.
		/// </summary>
		public override void ScrolltoRemark()
		{
			Rain.Globals.ThisAddIn.Dispatcher.Invoke((Action)delegate
			{
				ScrollRemarkBoardIntoView();
			});
		}

		/// <summary>
		/// Runs on the add-in dispatcher and blocks until done.
		/// </summary>
		public override void ScrollBack()
		{
			Rain.Globals.ThisAddIn.Dispatcher.Invoke((Action)delegate
			{
				ScrollTypeMarkerIntoView();
			});
		}

		/// <summary>
		/// Draws the submit button below the last item row, right-aligned in the body, so itemsTop
		/// must be filled. For a 960×540 layout with diam 40.5: left 96 + 768 - 162 = 702, top
		/// 421.875 + 67.5 = 489.375, size 121.5×32.4. It is tagged as submit and with the type tag,
		/// then wrapped in a new Submit.
		/// </summary>
		protected virtual void AddSubmitButton()
		{
			Shape shape = problemSlide.Shapes.AddShape(MsoAutoShapeType.msoShapeRoundedRectangle, bodyLeft + bodyWidth - 4f * diam, itemsTop[itemCount - 1] + pageHeight / (itemCount * 2), 3f * diam, diam * 0.8f);
			try
			{
				// In WPP the last shape in the collection is used in place of the returned object.
				if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.WPP)
				{
					shape = problemSlide.Shapes[problemSlide.Shapes.Count];
				}
			}
			catch
			{
			}
			shape.Fill.Visible = MsoTriState.msoTrue;
			shape.Fill.Solid();
			shape.Line.Visible = MsoTriState.msoTrue;
			shape.Line.Style = MsoLineStyle.msoLineSingle;
			shape.Line.DashStyle = MsoLineDashStyle.msoLineSolid;
			shape.Fill.ForeColor.RGB = 8421504;
			shape.Line.ForeColor.RGB = 0;
			shape.Line.Weight = 3f;
			shape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
			shape.TextFrame.TextRange.Font.Color.RGB = 16777215;
			shape.TextFrame.TextRange.Font.Size = 16f;
			shape.TextFrame.TextRange.Font.Name = "Microsoft Yahei";
			shape.TextFrame.TextRange.Font.NameAscii = "Microsoft Yahei";
			shape.TextFrame.TextRange.Font.NameOther = "Microsoft Yahei";
			shape.TextFrame.TextRange.Font.NameFarEast = "Microsoft Yahei";
			shape.TextFrame.TextRange.Text = SubmitText;
			shape.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
			shape.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
			shape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
			PPTTagUtils.SetShapeTag(shape, PPTTagUtils.PROBLEM_TAG, "ProblemSubmit", base.IsRainCourseware);
			PPTTagUtils.SetShapeTag(shape, PPTTagUtils.PROBLEM_TYPE_TAG, TypeTag, base.IsRainCourseware);
			base.Submit = new Submit(shape);
		}

		/// <summary>
		/// Makes the slide hold exactly the submit buttons ShowSubmit calls for. More than one
		/// found always throws 108. A wanted but missing button throws 103 in strict mode while
		/// editing, clears Submit in a slide show, and is drawn in non-strict mode. One found is
		/// rebound as Submit if it differs and made visible when the correct answer is shown. An
		/// unwanted one is deleted and Submit cleared.
		/// </summary>
		protected void AdjustSubmit(bool strict, List<Shape> submitShapes)
		{
			if (ShowSubmit)
			{
				if (submitShapes.Count > 1)
				{
					throw new ProblemException(108, this);
				}
				if (submitShapes.Count == 0)
				{
					if (strict)
					{
						if (!Rain.Globals.ThisAddIn.IsSlideShow)
						{
							throw new ProblemException(103, this);
						}
						base.Submit = null;
						return;
					}
					AddSubmitButton();
				}
				else
				{
					try
					{
						if (submitShapes[0].Visible != MsoTriState.msoTrue && CorrectAnswerShown)
						{
							submitShapes[0].Visible = MsoTriState.msoTrue;
						}
					}
					catch
					{
					}
					if (base.Submit == null || (base.Submit as Submit).Shape != submitShapes[0])
					{
						base.Submit = new Submit(submitShapes[0]);
					}
				}
				return;
			}
			if (submitShapes.Count > 1)
			{
				throw new ProblemException(108, this);
			}
			if (submitShapes.Count == 1)
			{
				try
				{
					submitShapes[0].Delete();
				}
				catch
				{
				}
			}
			base.Submit = null;
		}

		/// <summary>
		/// Adds the settings picture at the layout's top-right only when the configured path
		/// exists; otherwise, or on any error, SettingShape stays as it was. The picture is
		/// embedded rather than linked and tagged so it can be found again.
		/// </summary>
		private void AddSetting()
		{
			try
			{
				string problemSettingsPicturePath = Rain.Globals.ThisAddIn.ProblemSettingsPicturePath;
				if (!string.IsNullOrEmpty(problemSettingsPicturePath) && File.Exists(problemSettingsPicturePath))
				{
					SettingShape = problemSlide.Shapes.AddPicture(problemSettingsPicturePath, MsoTriState.msoFalse, MsoTriState.msoTrue, problemSlide.CustomLayout.Width - SETTINGPIC_WIDTH - SETTINGPIC_RIGHT, SETTINGPIC_TOP, SETTINGPIC_WIDTH, SETTINGPIC_HEIGHT);
					try
					{
						if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.WPP)
						{
							SettingShape = problemSlide.Shapes[problemSlide.Shapes.Count];
						}
					}
					catch
					{
					}
					PPTTagUtils.SetShapeTag(SettingShape, PPTTagUtils.PROBLEM_TAG, "ProblemSetting", base.IsRainCourseware);
					PPTTagUtils.SetShapeTag(SettingShape, PPTTagUtils.PROBLEM_TYPE_TAG, TypeTag, base.IsRainCourseware);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Keeps the settings picture at its fixed place and size. A missing one is added, and one
		/// resized or rotated is deleted and re-added. Otherwise it is moved back and shown, except
		/// during a slide show of this same presentation, compared by full name. Last, it is raised
		/// above the type banner group.
		/// </summary>
		protected void ResetSettingShape()
		{
			try
			{
				if (SettingShape == null)
				{
					AddSetting();
				}
				else if (SettingShape.Width != SETTINGPIC_WIDTH || SettingShape.Height != SETTINGPIC_HEIGHT || SettingShape.Rotation != 0f)
				{
					SettingShape.Delete();
					SettingShape = null;
					AddSetting();
				}
				else
				{
					try
					{
						if (SettingShape.Visible != MsoTriState.msoTrue && (!Rain.Globals.ThisAddIn.IsSlideShow || Rain.Globals.ThisAddIn.ActivePres == null || !string.Equals(Rain.Globals.ThisAddIn.ActivePres.OPres.FullName, Rain.Globals.ThisAddIn.Application.ActivePresentation.FullName)))
						{
							SettingShape.Visible = MsoTriState.msoTrue;
						}
					}
					catch
					{
					}
					RelocateShape(SettingShape, problemSlide.CustomLayout.Width - SETTINGPIC_WIDTH - SETTINGPIC_RIGHT, SETTINGPIC_TOP, SETTINGPIC_WIDTH, SETTINGPIC_HEIGHT);
				}
				if (TypeGroupShape != null && SettingShape.ZOrderPosition <= TypeGroupShape.ZOrderPosition)
				{
					SettingShape.ZOrder(MsoZOrderCmd.msoBringToFront);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Creates the tip text box beside the type text. It must be named TipText because
		/// SetTypeMarker groups the banner parts by name; turning wrap off keeps it on one line.
		/// </summary>
		public override void AddTipShape(string tip)
		{
			TipShape = problemSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, TIPTEXT_LEFT, TIPTEXT_TOP, TIPTEXT_WIDTH, TIPTEXT_HEIGHT);
			try
			{
				if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.WPP)
				{
					TipShape = problemSlide.Shapes[problemSlide.Shapes.Count];
				}
			}
			catch
			{
			}
			SetTip(tip);
			TipShape.Name = "TipText";
			TipShape.TextFrame.WordWrap = MsoTriState.msoFalse;
			PPTTagUtils.SetShapeTag(TipShape, PPTTagUtils.PROBLEM_TYPE_TAG, "ProblemTypeMarker", base.IsRainCourseware);
		}

		/// <summary>
		/// setTips resets the text color, so the tip color is applied after it. Nothing happens
		/// without a tip box.
		/// </summary>
		public override void SetTip(string tip)
		{
			if (TipShape != null)
			{
				setTips(TipShape, tip, TIPTEXT_FONTSIZE);
				TipShape.TextFrame.TextRange.Font.Color.RGB = 8421504;
			}
		}

		/// <summary>
		/// Repairs or creates the tip so it starts no further left than the end of the type text.
		/// Example: type text bounds left 27 and width 80 with right margin 7.2 give 114.2, which
		/// beats the default 90. Changed text is rewritten through SetTip; otherwise fill, outline
		/// and color are fixed one by one. The tip is shown and finally raised above the title
		/// strip.
		/// </summary>
		public override void ResetTipShape()
		{
			string tip = TipShapeText;
			float tipLeft = TIPTEXT_LEFT;
			try
			{
				if (TypeTextShape != null)
				{
					float left = TypeTextShape.TextFrame.TextRange.BoundLeft;
					float width = TypeTextShape.TextFrame.TextRange.BoundWidth;
					float top = TypeTextShape.TextFrame.TextRange.BoundTop;
					float height = TypeTextShape.TextFrame.TextRange.BoundHeight;
					float typeTextRight = left + width + TypeTextShape.TextFrame.MarginRight;
					if (tipLeft < typeTextRight)
					{
						tipLeft = typeTextRight;
					}
				}
			}
			catch
			{
			}
			if (TipShape != null)
			{
				// A width and height of 0 keep the tip's current size.
				RelocateShape(TipShape, tipLeft, TIPTEXT_TOP, 0f, 0f);
				if (!string.Equals(TipShape.TextFrame.TextRange.Text, tip, StringComparison.OrdinalIgnoreCase))
				{
					SetTip(tip);
				}
				else
				{
					if (TipShape.Fill.Visible != 0)
					{
						TipShape.Fill.Visible = MsoTriState.msoFalse;
					}
					if (TipShape.Line.Visible != 0)
					{
						TipShape.Line.Visible = MsoTriState.msoFalse;
					}
					if (TipShape.TextFrame.TextRange.Font.Color.RGB != 8421504)
					{
						TipShape.TextFrame.TextRange.Font.Color.RGB = 8421504;
					}
				}
				if (TipShape.Visible != MsoTriState.msoTrue)
				{
					TipShape.Visible = MsoTriState.msoTrue;
				}
			}
			else
			{
				// A new box is made at the default left and pushed right when the type text ends
				// further out.
				AddTipShape(tip);
				if (TipShape.Left < tipLeft)
				{
					TipShape.Left = tipLeft;
				}
			}
			if (TitleBackgroundShape != null && TipShape.ZOrderPosition <= TitleBackgroundShape.ZOrderPosition)
			{
				TipShape.ZOrder(MsoZOrderCmd.msoBringToFront);
			}
		}

		/// <summary>
		/// SkipProcessingSelection is raised around the delete so the add-in's selection handling
		/// skips it, and lowered in finally even on failure; if Delete throws, TipShape keeps its
		/// reference.
		/// </summary>
		public override void DeleteTipShape()
		{
			if (TipShape != null)
			{
				Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
				try
				{
					TipShape.Delete();
					TipShape = null;
				}
				catch
				{
				}
				finally
				{
					Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
				}
			}
		}

		/// <summary>
		/// Loads score, provider, remark flag and remark from slide tags. Flag and remark go
		/// straight to the backing fields, so no tag is rewritten and BuildRemark does not run.
		/// Both share one try, so an unparsable flag tag also skips the remark.
		/// </summary>
		protected virtual void ReadProblemSettings(bool strict)
		{
			ReadProblemScore(strict);
			ReadProblemFrom();
			try
			{
				string slideTag = PPTTagUtils.GetSlideTag(problemSlide, PPTTagUtils.PROBLEM_HAS_REMARK);
				if (!string.IsNullOrEmpty(slideTag))
				{
					_hasRemark = bool.Parse(slideTag);
				}
				slideTag = PPTTagUtils.GetSlideTag(problemSlide, PPTTagUtils.PROBLEM_REMARK);
				if (!string.IsNullOrEmpty(slideTag))
				{
					_remark = slideTag;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Starts from DefaultScore; a readable tag replaces it and an unreadable one is ignored.
		/// Strict mode rejects a score of 0 or less with error 109. The Score setter then writes
		/// the tag back if it differs.
		/// </summary>
		protected virtual void ReadProblemScore(bool strict)
		{
			float defaultScore = DefaultScore;
			try
			{
				string scoreTag;
				if (!string.IsNullOrEmpty(scoreTag = PPTTagUtils.GetSlideTag(problemSlide, PPTTagUtils.PROBLEM_SCORE)))
				{
					defaultScore = float.Parse(scoreTag);
				}
			}
			catch
			{
			}
			if (defaultScore <= 0f && strict)
			{
				throw new ProblemException(109, this);
			}
			Score = defaultScore;
		}

		/// <summary>
		/// Inverse of the From setter: tag text to enum value, with a missing or unknown tag giving
		/// NewCreate. It sets m_from directly, so no tag is written.
		/// </summary>
		protected void ReadProblemFrom()
		{
			try
			{
				switch (PPTTagUtils.GetSlideTag(problemSlide, PPTTagUtils.PROBLEM_PROVIDER))
				{
				case "AI":
					m_from = ProblemFrom.AI;
					break;
				case "XKW":
					m_from = ProblemFrom.XKW;
					break;
				case "Library":
					m_from = ProblemFrom.Library;
					break;
				case "AIRes_ProbList":
					m_from = ProblemFrom.AIRes_ProbList;
					break;
				case "AIRes_GenQues":
					m_from = ProblemFrom.AIRes_GenQues;
					break;
				case "AIInteraction_Assistant":
					m_from = ProblemFrom.AIInteraction_Assistant;
					break;
				case "NewCreate":
				default:
					m_from = ProblemFrom.NewCreate;
					break;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Runs only outside WPP and only when no group reference is held, such as after binding an
		/// existing slide; every step swallows its own errors.
		/// </summary>
		public virtual void CheckTypeMarker()
		{
			if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.WPP)
			{
				return;
			}
			try
			{
				if (TypeGroupShape == null)
				{
					// typeGroupId holds the ID of the group the type block belongs to. Each other banner
					// part must belong to that same group. If any part is in a different group,
					// that group is ungrouped and typeGroupId becomes -1, and then TypeGroupShape is
					// ungrouped as well so SetTypeMarker can group the parts again.
					int typeGroupId = -1;
					if (TypeBlockShape != null)
					{
						try
						{
							// ParentGroup throws for a shape that is not grouped, and the catch
							// turns that into -1.
							Shape parentGroup = TypeBlockShape.ParentGroup;
							typeGroupId = parentGroup.Id;
							TypeGroupShape = parentGroup;
						}
						catch
						{
							typeGroupId = -1;
						}
					}
					if (TypeTextShape != null)
					{
						try
						{
							Shape typeTextGroup = TypeTextShape.ParentGroup;
							if (typeGroupId != typeTextGroup.Id)
							{
								typeGroupId = -1;
								// Selection handling is suspended around each ungroup and restored
								// in finally.
								Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
								try
								{
									typeTextGroup.Ungroup();
								}
								catch
								{
								}
								finally
								{
									Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
								}
							}
						}
						catch
						{
							typeGroupId = -1;
						}
						if (typeGroupId < 0 && TypeGroupShape != null)
						{
							Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
							try
							{
								TypeGroupShape.Ungroup();
							}
							catch
							{
							}
							finally
							{
								Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
							}
							TypeGroupShape = null;
						}
					}
					else if (TypeGroupShape != null)
					{
						// Without a type text the banner cannot be whole, so a held group is
						// ungrouped and dropped.
						Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
						try
						{
							TypeGroupShape.Ungroup();
						}
						catch
						{
						}
						finally
						{
							Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
						}
						TypeGroupShape = null;
					}
					if (TitleBackgroundShape != null)
					{
						try
						{
							Shape titleBackgroundGroup = TitleBackgroundShape.ParentGroup;
							if (typeGroupId != titleBackgroundGroup.Id)
							{
								typeGroupId = -1;
								Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
								try
								{
									titleBackgroundGroup.Ungroup();
								}
								catch
								{
								}
								finally
								{
									Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
								}
							}
						}
						catch
						{
							typeGroupId = -1;
						}
						if (typeGroupId < 0 && TypeGroupShape != null)
						{
							Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
							try
							{
								TypeGroupShape.Ungroup();
							}
							catch
							{
							}
							finally
							{
								Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
							}
							TypeGroupShape = null;
						}
					}
					else if (TypeGroupShape != null)
					{
						Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
						try
						{
							TypeGroupShape.Ungroup();
						}
						catch
						{
						}
						finally
						{
							Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
						}
						TypeGroupShape = null;
					}
					if (TipShape != null)
					{
						try
						{
							Shape tipGroup = TipShape.ParentGroup;
							if (typeGroupId != tipGroup.Id)
							{
								typeGroupId = -1;
								Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
								try
								{
									tipGroup.Ungroup();
								}
								catch
								{
								}
								finally
								{
									Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
								}
							}
						}
						catch
						{
							typeGroupId = -1;
						}
						if (typeGroupId < 0 && TypeGroupShape != null)
						{
							Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
							try
							{
								TypeGroupShape.Ungroup();
							}
							catch
							{
							}
							finally
							{
								Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
							}
							TypeGroupShape = null;
						}
					}
					// A group that passed every check gets the type-marker tag so FindShapes can
					// find it.
					if (TypeGroupShape != null)
					{
						try
						{
							PPTTagUtils.SetShapeTag(TypeGroupShape, PPTTagUtils.PROBLEM_TYPE_TAG, "ProblemTypeMarker", base.IsRainCourseware);
						}
						catch
						{
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Brings the banner to its fixed look, creating missing parts and regrouping them. The
		/// steps run in order: drop a group that is not a group or lacks a part, ensure title
		/// strip, color block and type text, refresh the tip, group by name, then fix stacking.
		/// Each step has its own try, so one failing part does not stop the rest.
		/// </summary>
		public override void SetTypeMarker()
		{
			try
			{
				if (TypeGroupShape != null)
				{
					if (TypeGroupShape.Type != MsoShapeType.msoGroup)
					{
						Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
						try
						{
							TypeGroupShape.Delete();
							TypeGroupShape = null;
						}
						finally
						{
							Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
						}
					}
					else
					{
						Dictionary<int, Shape> groupIds = new Dictionary<int, Shape>();
						Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
						try
						{
							try
							{
								foreach (Shape groupItem in TypeGroupShape.GroupItems)
								{
									groupIds[groupItem.Id] = groupItem;
								}
								// A group missing any of the three parts, or the tip when one
								// exists, is ungrouped so all parts can be grouped together again;
								// if reading its items fails, the group is deleted.
								if (TypeBlockShape == null || !groupIds.ContainsKey(TypeBlockShape.Id) || TypeTextShape == null || !groupIds.ContainsKey(TypeTextShape.Id) || TitleBackgroundShape == null || !groupIds.ContainsKey(TitleBackgroundShape.Id) || (TipShape != null && !groupIds.ContainsKey(TipShape.Id)))
								{
									TypeGroupShape.Ungroup();
									TypeGroupShape = null;
								}
							}
							catch
							{
								try
								{
									TypeGroupShape.Delete();
									TypeGroupShape = null;
								}
								catch
								{
								}
							}
						}
						finally
						{
							Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
						}
					}
				}
			}
			catch
			{
			}
			try
			{
				int titleBackColor = 16316406;
				if (TitleBackgroundShape == null)
				{
					// A new title strip spans the layout width at 50 points high and is tagged as
					// a type-marker part.
					TitleBackgroundShape = problemSlide.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, TITLEBACKGROUND_LEFT, TITLEBACKGROUND_TOP, problemSlide.CustomLayout.Width, TITLEBACKGROUND_HEIGHT);
					TitleBackgroundShape.Fill.Visible = MsoTriState.msoTrue;
					TitleBackgroundShape.Fill.Solid();
					TitleBackgroundShape.Fill.ForeColor.RGB = titleBackColor;
					TitleBackgroundShape.Line.Visible = MsoTriState.msoFalse;
					TitleBackgroundShape.Name = "TitleBackground";
					PPTTagUtils.SetShapeTag(TitleBackgroundShape, PPTTagUtils.PROBLEM_TYPE_TAG, "ProblemTypeMarker", base.IsRainCourseware);
				}
				else
				{
					if (TitleBackgroundShape.Visible != MsoTriState.msoTrue)
					{
						TitleBackgroundShape.Visible = MsoTriState.msoTrue;
					}
					// An existing strip is moved back to the corner; zero size keeps its width and
					// height.
					RelocateShape(TitleBackgroundShape, 0f, 0f, 0f, 0f);
					if (TitleBackgroundShape.Fill.Visible != MsoTriState.msoTrue)
					{
						TitleBackgroundShape.Fill.Visible = MsoTriState.msoTrue;
					}
					if (TitleBackgroundShape.Fill.Type != MsoFillType.msoFillSolid)
					{
						TitleBackgroundShape.Fill.Solid();
					}
					if (TitleBackgroundShape.Fill.ForeColor.RGB != titleBackColor)
					{
						TitleBackgroundShape.Fill.ForeColor.RGB = titleBackColor;
					}
					if (TitleBackgroundShape.Line.Visible != 0)
					{
						TitleBackgroundShape.Line.Visible = MsoTriState.msoFalse;
					}
				}
			}
			catch
			{
			}
			try
			{
				int typeBlockColor = 16031331;
				if (TypeBlockShape == null)
				{
					TypeBlockShape = problemSlide.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, TYPEBLOCK_LEFT, TYPEBLOCK_TOP, TYPEBLOCK_WIDTH, TYPEBLOCK_HEIGHT);
					TypeBlockShape.Fill.Visible = MsoTriState.msoTrue;
					TypeBlockShape.Fill.Solid();
					TypeBlockShape.Fill.ForeColor.RGB = typeBlockColor;
					TypeBlockShape.Line.Visible = MsoTriState.msoFalse;
					TypeBlockShape.Name = "ColorBlock";
					PPTTagUtils.SetShapeTag(TypeBlockShape, PPTTagUtils.PROBLEM_TYPE_TAG, "ProblemTypeMarker", base.IsRainCourseware);
				}
				else
				{
					if (TypeBlockShape.Visible != MsoTriState.msoTrue)
					{
						TypeBlockShape.Visible = MsoTriState.msoTrue;
					}
					RelocateShape(TypeBlockShape, 0f, 0f, 0f, 0f);
					if (TypeBlockShape.Fill.Visible != MsoTriState.msoTrue)
					{
						TypeBlockShape.Fill.Visible = MsoTriState.msoTrue;
					}
					if (TypeBlockShape.Fill.Type != MsoFillType.msoFillSolid)
					{
						TypeBlockShape.Fill.Solid();
					}
					if (TypeBlockShape.Fill.ForeColor.RGB != typeBlockColor)
					{
						TypeBlockShape.Fill.ForeColor.RGB = typeBlockColor;
					}
					if (TypeBlockShape.Line.Visible != 0)
					{
						TypeBlockShape.Line.Visible = MsoTriState.msoFalse;
					}
				}
				// Each part is raised above the title strip when it sits at or below it.
				if (TitleBackgroundShape != null && TypeBlockShape.ZOrderPosition <= TitleBackgroundShape.ZOrderPosition)
				{
					TypeBlockShape.ZOrder(MsoZOrderCmd.msoBringToFront);
				}
			}
			catch
			{
			}
			try
			{
				int typeTextColor = 0;
				if (TypeTextShape == null)
				{
					TypeTextShape = problemSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, TYPETEXT_LEFT, TYPETEXT_TOP, TYPETEXT_WIDTH, TYPETEXT_HEIGHT);
					TypeTextShape.Fill.Visible = MsoTriState.msoFalse;
					TypeTextShape.Line.Visible = MsoTriState.msoFalse;
					TypeTextShape.Name = "TypeText";
					setTips(TypeTextShape, TypeText, TYPETEXT_FONTSIZE);
					TypeTextShape.TextFrame.WordWrap = MsoTriState.msoFalse;
					TypeTextShape.TextFrame.TextRange.Font.Color.RGB = typeTextColor;
					PPTTagUtils.SetShapeTag(TypeTextShape, PPTTagUtils.PROBLEM_TYPE_TAG, "ProblemTypeMarker", base.IsRainCourseware);
				}
				else
				{
					if (TypeTextShape.Visible != MsoTriState.msoTrue)
					{
						TypeTextShape.Visible = MsoTriState.msoTrue;
					}
					RelocateShape(TypeTextShape, 20f, 0f, 0f, 0f);
					if (TypeTextShape.Fill.Visible != 0)
					{
						TypeTextShape.Fill.Visible = MsoTriState.msoFalse;
					}
					if (TypeTextShape.Line.Visible != 0)
					{
						TypeTextShape.Line.Visible = MsoTriState.msoFalse;
					}
					// Text is compared ignoring case and rewritten only on a real change.
					if (!string.Equals(TypeText, TypeTextShape.TextFrame.TextRange.Text, StringComparison.OrdinalIgnoreCase))
					{
						TypeTextShape.TextFrame.TextRange.Text = TypeText;
					}
					if (TypeTextShape.TextFrame.TextRange.Font.Color.RGB != typeTextColor)
					{
						TypeTextShape.TextFrame.TextRange.Font.Color.RGB = typeTextColor;
					}
				}
				if (TitleBackgroundShape != null && TypeTextShape.ZOrderPosition <= TitleBackgroundShape.ZOrderPosition)
				{
					TypeTextShape.ZOrder(MsoZOrderCmd.msoBringToFront);
				}
			}
			catch
			{
			}
			try
			{
				ResetTipShape();
			}
			catch
			{
			}
			try
			{
				if (TypeGroupShape != null && TypeGroupShape.Visible != MsoTriState.msoTrue)
				{
					TypeGroupShape.Visible = MsoTriState.msoTrue;
				}
				if (TypeGroupShape == null)
				{
					// Shapes.Range looks the parts up by name, so these names must match the ones
					// given at creation; the tip joins only when it exists.
					List<string> partNames = new List<string> { "TitleBackground", "ColorBlock", "TypeText" };
					if (TipShape != null)
					{
						partNames.Add("TipText");
					}
					Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
					try
					{
						ShapeRange shapeRange = problemSlide.Shapes.Range(partNames.ToArray());
						TypeGroupShape = shapeRange.Group();
					}
					finally
					{
						Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
					}
					try
					{
						// The new group is looked up again in the slide's collection by ID and
						// that reference is kept.
						for (int i = 1; i <= problemSlide.Shapes.Count; i++)
						{
							if (TypeGroupShape.Id == problemSlide.Shapes[i].Id)
							{
								TypeGroupShape = problemSlide.Shapes[i];
								break;
							}
						}
					}
					catch
					{
					}
					PPTTagUtils.SetShapeTag(TypeGroupShape, PPTTagUtils.PROBLEM_TYPE_TAG, "ProblemTypeMarker", base.IsRainCourseware);
				}
			}
			catch
			{
			}
			try
			{
				if (TypeGroupShape != null)
				{
					// The title strip is sent to the back, the group brought forward and the
					// settings picture kept on top of it.
					if (TitleBackgroundShape != null && TitleBackgroundShape.ZOrderPosition > 1)
					{
						TitleBackgroundShape.ZOrder(MsoZOrderCmd.msoSendToBack);
					}
					TypeGroupShape.ZOrder(MsoZOrderCmd.msoBringToFront);
					if (SettingShape != null)
					{
						SettingShape.ZOrder(MsoZOrderCmd.msoBringToFront);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Moves a shape, writing each coordinate only when it differs. Width or height of 0 or
		/// less leaves that size alone, which the banner code uses to move parts without resizing
		/// them.
		/// </summary>
		public static void RelocateShape(Shape shape, float left, float top, float width = 0f, float height = 0f)
		{
			if (shape.Left != left)
			{
				shape.Left = left;
			}
			if (shape.Top != top)
			{
				shape.Top = top;
			}
			if (width > 0f && shape.Width != width)
			{
				shape.Width = width;
			}
			if (height > 0f && shape.Height != height)
			{
				shape.Height = height;
			}
		}

		/// <summary>
		/// Resets a text shape to plain single-level left-aligned text: no auto-size, no bullet,
		/// centred vertically, no fill or outline, color 0 and the fixed font at fontSize. Callers
		/// that want another color or anchor set it afterwards.
		/// </summary>
		protected static void setTips(Shape shape, string tips, float fontSize)
		{
			shape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
			shape.TextFrame.TextRange.Text = tips;
			shape.TextFrame.TextRange.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNone;
			shape.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
			shape.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorNone;
			shape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
			shape.Fill.Visible = MsoTriState.msoFalse;
			shape.Line.Visible = MsoTriState.msoFalse;
			shape.TextFrame.TextRange.Font.Color.RGB = 0;
			shape.TextFrame.TextRange.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignLeft;
			shape.TextFrame.TextRange.IndentLevel = 1;
			shape.TextFrame.TextRange.Font.Size = fontSize;
			shape.TextFrame.TextRange.Font.Name = "Microsoft Yahei";
			shape.TextFrame.TextRange.Font.NameAscii = "Microsoft Yahei";
			shape.TextFrame.TextRange.Font.NameOther = "Microsoft Yahei";
			shape.TextFrame.TextRange.Font.NameFarEast = "Microsoft Yahei";
		}

		/// <summary>
		/// Returns -1 when the score tag is missing or unreadable.
		/// </summary>
		public float GetScoreFromSlide()
		{
			float result = -1f;
			try
			{
				string slideTag = PPTTagUtils.GetSlideTag(problemSlide, PPTTagUtils.PROBLEM_SCORE);
				if (!string.IsNullOrEmpty(slideTag))
				{
					result = float.Parse(slideTag);
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Returns -1 when the half-score tag is missing or unreadable.
		/// </summary>
		public float GetHalfScoreFromSlide()
		{
			float result = -1f;
			try
			{
				string slideTag = PPTTagUtils.GetSlideTag(problemSlide, PPTTagUtils.PROBLEM_HALFSCORE);
				if (!string.IsNullOrEmpty(slideTag))
				{
					result = float.Parse(slideTag);
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Returns false when the tag is missing or not a bool.
		/// </summary>
		public bool GetHasRemarkFromSlide()
		{
			bool result = false;
			try
			{
				string slideTag = PPTTagUtils.GetSlideTag(problemSlide, PPTTagUtils.PROBLEM_HAS_REMARK);
				if (!string.IsNullOrEmpty(slideTag))
				{
					result = bool.Parse(slideTag);
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Returns null when the remark tag is missing or empty.
		/// </summary>
		public string GetRemarkFromSlide()
		{
			string result = null;
			try
			{
				string slideTag = PPTTagUtils.GetSlideTag(problemSlide, PPTTagUtils.PROBLEM_REMARK);
				if (!string.IsNullOrEmpty(slideTag))
				{
					result = slideTag;
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Flow cursor shared by AddItem and AssertNewLeftTop: where the next piece goes.
		/// </summary>
		private float newLeft;

		private float newTop;

		/// <summary>
		/// Must run on the dispatcher thread; GetQuestion_AI checks that before calling it.
		/// </summary>
		private void UpdateQuestionIndex()
		{
			try
			{
				question_AI.Index = problemSlide.SlideIndex - 1;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Lays content out as pictures, text boxes and tables starting at left, top, then fits
		/// them into width × height. Content is split into Img, Txt and Table pieces, where Img and
		/// Table values are indexes into htmlRes. Pictures and tables are skipped without htmlRes
		/// or a matching index, and every created shape gets tag when one is given.
		/// </summary>
		public void AddItem(string content, PaperGenerateTool.HtmlParseResult htmlRes, float left, float top, float width, float height, string tag, System.Drawing.Color fontColor)
		{
			List<KeyValuePair<string, string>> pieces = TagSpliter.SplitText2MagWPair(content.Trim());
			newLeft = left;
			newTop = top;
			itemH = ITEMH_DEFAULT;
			List<Shape> shapes = new List<Shape>();
			foreach (KeyValuePair<string, string> piece in pieces)
			{
				int index;
				Shape shape = null;
				switch (piece.Key)
				{
				case "Img":
					index = Convert.ToInt32(piece.Value);
					if (htmlRes != null && htmlRes.ImagePath.ContainsKey(index))
					{
						PaperGenerateTool.ImageInfo imageInfo = htmlRes.ImagePath[index];
						float imageWidth = Rain.Utils.ConvertToSingle(imageInfo.width);
						float imageHeight = Rain.Utils.ConvertToSingle(imageInfo.height);
						AssertNewLeftTop(imageWidth, imageHeight, left, top);
						// Picture files are taken by name from the ribbon's temp folder.
						shape = AddPic(Rain.Globals.Ribbons.RainRibbon.TempDir + "\\" + imageInfo.src, newLeft, newTop, imageWidth, imageHeight);
						if (shape != null)
						{
							newLeft += shape.Width;
							if (shape.Height > itemH)
							{
								itemH = shape.Height;
							}
							newTop = shape.Top;
						}
					}
					break;
				case "Txt":
					if (!string.IsNullOrEmpty(piece.Value))
					{
						// Each text piece becomes one text box, made width wide and then narrowed
						// to its text's bound width plus margins so pieces can sit side by side.
						shape = AddRectText(piece.Value, newLeft, newTop, width, height);
						if (shape != null)
						{
							shape.TextFrame.WordWrap = MsoTriState.msoTrue;
							if (shape.TextFrame.TextRange.BoundWidth > width)
							{
								shape.Width = width;
							}
							shape.Width = shape.TextFrame.TextRange.BoundWidth + shape.TextFrame.MarginLeft + shape.TextFrame.MarginRight;
							shape.Height = shape.TextFrame.TextRange.BoundHeight + shape.TextFrame.MarginTop + shape.TextFrame.MarginBottom;
							AssertNewLeftTop(shape.Width, shape.Height, left, top);
							shape.Left = newLeft;
							shape.Top = newTop;
							// Packs the color with red in the lowest byte, the order the Office
							// RGB property uses: red 255, green 0, blue 0 gives 0xFF in the low
							// byte.
							shape.TextFrame.TextRange.Font.Color.RGB = -16777216 | (fontColor.B << 16) | (fontColor.G << 8) | fontColor.R;
							newLeft += shape.Width;
							if (shape.Height > itemH)
							{
								itemH = shape.Height;
							}
							newTop = shape.Top;
						}
					}
					break;
				case "Table":
				{
					if (htmlRes == null)
					{
						break;
					}
					index = Convert.ToInt32(piece.Value);
					if (!htmlRes.TableRectData.ContainsKey(index))
					{
						break;
					}
					// Row heights and column widths take the largest value seen in each row and
					// column; empty sizes use 30 and 150. Example: cells 40 and 60 high in one row
					// give that row 60.
					List<List<PaperGenerateTool.CellInfo>> rows = htmlRes.TableRectData[index];
					int count = rows.Count;
					int columnCount = 0;
					List<float> columnWidths = new List<float>();
					List<float> rowHeights = new List<float>();
					string tableText = "";
					for (int i = 0; i < count; i++)
					{
						List<PaperGenerateTool.CellInfo> cells = rows[i];
						if (cells.Count > columnCount)
						{
							columnCount = cells.Count;
						}
						for (int j = 0; j < cells.Count; j++)
						{
							// Images inside a cell are placed as separate pictures at the cursor
							// and their markers dropped, leaving only the cell's text.
							if (!string.IsNullOrEmpty(cells[j].content) && cells[j].content.Contains("#Img:"))
							{
								List<KeyValuePair<string, string>> cellPieces = TagSpliter.SplitText2MagWPair(cells[j].content);
								StringBuilder stringBuilder = new StringBuilder();
								for (int k = 0; k < cellPieces.Count; k++)
								{
									int imageIndex;
									switch (cellPieces[k].Key)
									{
									case "Img":
										imageIndex = Convert.ToInt32(cellPieces[k].Value);
										if (htmlRes.ImagePath.ContainsKey(imageIndex))
										{
											PaperGenerateTool.ImageInfo cellImage = htmlRes.ImagePath[imageIndex];
											float cellImageWidth = Rain.Utils.ConvertToSingle(cellImage.width);
											float cellImageHeight = Rain.Utils.ConvertToSingle(cellImage.height);
											AssertNewLeftTop(cellImageWidth, cellImageHeight, left, top);
											shape = AddPic(Rain.Globals.Ribbons.RainRibbon.TempDir + "\\" + cellImage.src, newLeft, newTop, cellImageWidth, cellImageHeight);
											if (shape != null)
											{
												newLeft += shape.Width;
												if (shape.Height > itemH)
												{
													itemH = shape.Height;
												}
												newTop = shape.Top;
											}
										}
										break;
									case "Txt":
										stringBuilder.Append(cellPieces[k].Value);
										break;
									}
								}
								cells[j].content = stringBuilder.ToString();
							}
							tableText += cells[j].content.Trim();
							// Sizes are read as bare numbers with Convert.ToSingle in this
							// variant.
							float cellHeight = (string.IsNullOrEmpty(rows[i][j].height) ? cellDefaultHeight : Convert.ToSingle(rows[i][j].height));
							float cellWidth = (string.IsNullOrEmpty(rows[i][j].width) ? cellDefaultWidth : Convert.ToSingle(rows[i][j].width));
							if (rowHeights.Count <= i)
							{
								rowHeights.Add(cellHeight);
							}
							else if (cellHeight > rowHeights[i])
							{
								rowHeights[i] = cellHeight;
							}
							if (columnWidths.Count <= j)
							{
								columnWidths.Add(cellWidth);
							}
							else if (cellWidth > columnWidths[j])
							{
								columnWidths[j] = cellWidth;
							}
						}
					}
					shape = null;
					// A table whose cells hold no text is not drawn.
					if (!string.IsNullOrWhiteSpace(tableText))
					{
						shape = AddTable(htmlRes, index, count, columnCount, newLeft, newTop, rowHeights, columnWidths);
						if (shape != null)
						{
							AssertNewLeftTop(shape.Width, shape.Height, left, top);
							shape.Left = newLeft;
							shape.Top = newTop;
							newLeft += shape.Width;
							if (shape.Height > itemH)
							{
								itemH = shape.Height;
							}
							newTop = shape.Top;
						}
					}
					break;
				}
				}
				if (shape != null)
				{
					if (!string.IsNullOrEmpty(tag))
					{
						PPTTagUtils.SetShapeTag(shape, PPTTagUtils.PROBLEM_TAG, tag, base.IsRainCourseware);
					}
					shapes.Add(shape);
					shape = null;
				}
			}
			float designH = height;
			// For a subjective question whose first shape is taller than the box, the box is
			// stretched down to the end of the item area: itemsTop[last] + pageHeight / (itemCount
			// * 2) - top.
			if (this is SubjectiveQuestion && shapes.Count > 0 && shapes[0].Height > height)
			{
				designH = itemsTop[itemCount - 1] + pageHeight / (itemCount * 2) - top;
			}
			// Shapes are refitted only when Type is set. Each pass shrinks lineH by 20 percent,
			// for example 50, 40, 32, 25.6, 20.48; the loop ends when the content fits, when the
			// shared font has reached MinFontSize, or when lineH falls below MinLineHeight.
			// MakeVerticalSpacingEqual then spreads the rows over the box.
			if (!string.IsNullOrEmpty(Type))
			{
				float lineH = DefaultHeight;
				float fontSize = -1f;
				float bottom = top;
				do
				{
					bottom = RelocateShapes(shapes, lineH, ref fontSize, designH, width, left, top, null);
					if (!(bottom > top + designH) || (!(fontSize < 0f) && !(fontSize > MinFontSize)))
					{
						break;
					}
					lineH *= 0.8f;
				}
				while (lineH >= MinLineHeight);
				Rain.PpUtils.MakeVerticalSpacingEqual(shapes, bottom, top, designH);
			}
		}

		/// <summary>
		/// Variant for library HTML results. Pictures come from absolute paths that must exist;
		/// text is split into lines, each its own box, with lines after the first forced onto a new
		/// row; table cell sizes may end in px or %.
		/// </summary>
		public void AddItem(string content, Rain.HtmlParseResult htmlRes, float left, float top, float width, float height, string tag, System.Drawing.Color fontColor)
		{
			List<KeyValuePair<string, string>> pieces = TagSpliter.SplitText2MagWPair(content.Trim());
			newLeft = left;
			newTop = top;
			itemH = ITEMH_DEFAULT;
			List<Shape> shapes = new List<Shape>();
			List<int> newLineIndexes = new List<int>();
			foreach (KeyValuePair<string, string> piece in pieces)
			{
				int index;
				Shape shape = null;
				switch (piece.Key)
				{
				case "Img":
					if (htmlRes != null)
					{
						index = Convert.ToInt32(piece.Value);
						if (htmlRes.ImagePath.TryGetValue(index, out var imageInfo) && !string.IsNullOrWhiteSpace(imageInfo.path) && File.Exists(imageInfo.path))
						{
							float imageWidth = Rain.Utils.ConvertToSingle(imageInfo.width);
							float imageHeight = Rain.Utils.ConvertToSingle(imageInfo.height);
							AssertNewLeftTop(imageWidth, imageHeight, left, top);
							shape = AddPic(imageInfo.path, newLeft, newTop, imageWidth, imageHeight);
							if (shape != null)
							{
								newLeft += shape.Width;
								if (shape.Height > itemH)
								{
									itemH = shape.Height;
								}
								newTop = shape.Top;
							}
						}
					}
					break;
				case "Txt":
				{
					if (string.IsNullOrEmpty(piece.Value))
					{
						break;
					}
					// Splitting on both \r and \n turns \r\n into an empty entry, which the loop
					// skips.
					string[] lines = piece.Value.Split(new char[2] { '\r', '\n' });
					if (lines == null || lines.Length == 0)
					{
						break;
					}
					for (int i = 0; i < lines.Length; i++)
					{
						if (string.IsNullOrEmpty(lines[i]))
						{
							continue;
						}
						shape = AddRectText(lines[i], newLeft, newTop, width, height);
						if (shape != null)
						{
							shape.TextFrame.WordWrap = MsoTriState.msoTrue;
							if (shape.TextFrame.TextRange.BoundWidth > width)
							{
								shape.Width = width;
							}
							shape.Width = shape.TextFrame.TextRange.BoundWidth + shape.TextFrame.MarginLeft + shape.TextFrame.MarginRight;
							shape.Height = shape.TextFrame.TextRange.BoundHeight + shape.TextFrame.MarginTop + shape.TextFrame.MarginBottom;
							// newLineIndexes records positions in shapes where RelocateShapes must
							// start a new row.
							if (i > 0)
							{
								newLineIndexes.Add(shapes.Count);
							}
							AssertNewLeftTop(shape.Width, shape.Height, left, top, i > 0);
							shape.Left = newLeft;
							shape.Top = newTop;
							shape.TextFrame.TextRange.Font.Color.RGB = -16777216 | (fontColor.B << 16) | (fontColor.G << 8) | fontColor.R;
							newLeft += shape.Width;
							if (shape.Height > itemH)
							{
								itemH = shape.Height;
							}
							newTop = shape.Top;
							// Line boxes are tagged and added here and shape reset, so the shared
							// block after the switch does not add them a second time.
							if (!string.IsNullOrEmpty(tag))
							{
								PPTTagUtils.SetShapeTag(shape, PPTTagUtils.PROBLEM_TAG, tag, base.IsRainCourseware);
							}
							shapes.Add(shape);
							shape = null;
						}
					}
					break;
				}
				case "Table":
				{
					if (htmlRes == null)
					{
						break;
					}
					index = Convert.ToInt32(piece.Value);
					if (!htmlRes.TableRectData.TryGetValue(index, out var rows))
					{
						break;
					}
					int count = rows.Count;
					int columnCount = 0;
					List<float> rowHeights = new List<float>();
					List<float> columnWidths = new List<float>();
					string tableText = "";
					for (int j = 0; j < count; j++)
					{
						List<Rain.CellInfo> mRow = rows[j];
						if (mRow.Count > columnCount)
						{
							columnCount = mRow.Count;
						}
						for (int k = 0; k < mRow.Count; k++)
						{
							// Cell image markers are kept only for files that exist; AddTable
							// later uses them as the cell's picture fill.
							if (!string.IsNullOrEmpty(mRow[k].content) && mRow[k].content.Contains("#Img:"))
							{
								List<KeyValuePair<string, string>> cellPieces = TagSpliter.SplitText2MagWPair(mRow[k].content);
								StringBuilder stringBuilder = new StringBuilder();
								for (int l = 0; l < cellPieces.Count; l++)
								{
									switch (cellPieces[l].Key)
									{
									case "Img":
									{
										int imageIndex = Convert.ToInt32(cellPieces[l].Value);
										if (htmlRes.ImagePath.TryGetValue(imageIndex, out var cellImage) && !string.IsNullOrWhiteSpace(cellImage.path) && File.Exists(cellImage.path))
										{
											stringBuilder.Append(string.Format("#Img:{0}#", cellPieces[l].Value));
										}
										break;
									}
									case "Txt":
										stringBuilder.Append(cellPieces[l].Value);
										break;
									}
								}
								mRow[k].content = stringBuilder.ToString();
							}
							tableText += mRow[k].content.Trim();
							float cellHeight = 0f;
							float cellWidth = 0f;
							// A px height drops its suffix; a percent height becomes a share of
							// the item's height, so "50%" with height 200 gives 100, and 0 or 100
							// and above give the full height. The converted number is written back
							// into the cell for AddTable.
							if (!string.IsNullOrEmpty(rows[j][k].height))
							{
								if (rows[j][k].height.EndsWith("px"))
								{
									rows[j][k].height = rows[j][k].height.Substring(0, rows[j][k].height.Length - 2);
									cellHeight = Convert.ToSingle(rows[j][k].height);
								}
								else if (rows[j][k].height.EndsWith("%"))
								{
									rows[j][k].height = rows[j][k].height.Substring(0, rows[j][k].height.Length - 1);
									cellHeight = Convert.ToSingle(rows[j][k].height);
									if (cellHeight >= 100f || cellHeight <= 0f)
									{
										cellHeight = height;
									}
									else
									{
										cellHeight = cellHeight * height / 100f;
									}
									rows[j][k].height = cellHeight.ToString();
								}
								else
								{
									cellHeight = Convert.ToSingle(rows[j][k].height);
								}
							}
							else
							{
								cellHeight = cellDefaultHeight;
							}
							// Widths follow the same rules against the item's width: "25%" of 600
							// is 150.
							if (!string.IsNullOrEmpty(rows[j][k].width))
							{
								if (rows[j][k].width.EndsWith("px"))
								{
									rows[j][k].width = rows[j][k].width.Substring(0, rows[j][k].width.Length - 2);
									cellWidth = Convert.ToSingle(rows[j][k].width);
								}
								else if (rows[j][k].width.EndsWith("%"))
								{
									rows[j][k].width = rows[j][k].width.Substring(0, rows[j][k].width.Length - 1);
									cellWidth = Convert.ToSingle(rows[j][k].width);
									if (cellWidth >= 100f || cellWidth <= 0f)
									{
										cellWidth = width;
									}
									else
									{
										cellWidth = cellWidth * width / 100f;
									}
									rows[j][k].width = cellWidth.ToString();
								}
								else
								{
									cellWidth = Convert.ToSingle(rows[j][k].width);
								}
							}
							else
							{
								cellWidth = cellDefaultWidth;
							}
							if (rowHeights.Count <= j)
							{
								rowHeights.Add(cellHeight);
							}
							else if (cellHeight > rowHeights[j])
							{
								rowHeights[j] = cellHeight;
							}
							if (columnWidths.Count <= k)
							{
								columnWidths.Add(cellWidth);
							}
							else if (cellWidth > columnWidths[k])
							{
								columnWidths[k] = cellWidth;
							}
						}
					}
					shape = null;
					if (!string.IsNullOrWhiteSpace(tableText))
					{
						shape = AddTable(htmlRes, index, count, columnCount, newLeft, newTop, rowHeights, columnWidths);
						if (shape != null)
						{
							AssertNewLeftTop(shape.Width, shape.Height, left, top);
							shape.Left = newLeft;
							shape.Top = newTop;
							newLeft += shape.Width;
							if (shape.Height > itemH)
							{
								itemH = shape.Height;
							}
							newTop = shape.Top;
						}
					}
					break;
				}
				}
				if (shape != null)
				{
					if (!string.IsNullOrEmpty(tag))
					{
						PPTTagUtils.SetShapeTag(shape, PPTTagUtils.PROBLEM_TAG, tag, base.IsRainCourseware);
					}
					shapes.Add(shape);
					shape = null;
				}
			}
			float designH = height;
			// Content placed right of the slide is remark content, which gets at least the board's
			// free height above the tip strip: pageHeight - remarkTop - 60, or 380 on a 540-point
			// slide.
			if (left > pageWidth)
			{
				float remarkAreaHeight = pageHeight - remarkTop - 60f;
				if (designH < remarkAreaHeight)
				{
					designH = remarkAreaHeight;
				}
			}
			else if (this is SubjectiveQuestion && shapes.Count > 0)
			{
				// A subjective question with any content stretches to the end of the item area.
				designH = itemsTop[itemCount - 1] + pageHeight / (itemCount * 2) - top;
			}
			// Besides the stops of the other variant, this loop also ends once a pass no longer
			// lowers the bottom edge compared with the pass before.
			if (!string.IsNullOrEmpty(Type))
			{
				float lineH = DefaultHeight;
				float fontSize = -1f;
				float bottom = top;
				float lastBottom = -1f;
				do
				{
					lastBottom = bottom;
					bottom = RelocateShapes(shapes, lineH, ref fontSize, designH, width, left, top, newLineIndexes);
					if ((lastBottom > top && lastBottom <= bottom) || !(bottom > top + designH) || (!(fontSize < 0f) && !(fontSize > MinFontSize)))
					{
						break;
					}
					lineH *= 0.8f;
				}
				while (lineH >= MinLineHeight);
				Rain.PpUtils.MakeVerticalSpacingEqual(shapes, bottom, top, designH);
			}
		}

		/// <summary>
		/// Moves the cursor to a new row before placing a piece when the row already has content
		/// and the piece is forced down, would reach the slide's right edge, or is more than twice
		/// the row height. Example: cursor 800 and width 200 on a 960-point slide reach 1000, so
		/// the cursor returns to designLeft and moves down by itemH. Otherwise a taller piece just
		/// raises itemH.
		/// </summary>
		private void AssertNewLeftTop(float shapeWidth, float shapeHeight, float designLeft, float designTop, bool forceNL = false)
		{
			if (newLeft > designLeft && (forceNL || newLeft + shapeWidth >= (Pres as Presentation).PageSetup.SlideWidth || shapeHeight > itemH * 2f))
			{
				newLeft = designLeft;
				newTop += itemH;
				itemH = ITEMH_DEFAULT;
			}
			else if (shapeHeight > itemH)
			{
				itemH = shapeHeight;
			}
		}

		/// <summary>
		/// Lays the shapes out in rows from left to right, starting at (left, top), and returns the
		/// lowest bottom edge it placed. Text boxes are shrunk a point at a time until they fit
		/// designH and lineH, but never below MinFontSize. Pictures are scaled toward the row
		/// height. If a later shape needed a smaller font than the earlier ones, the whole list is
		/// laid out a second time (layoutPass goes 0 to 1 to 2) so every shape uses the same size. An
		/// empty or null list returns top unchanged.
		/// </summary>
		public virtual float RelocateShapes(List<Shape> shapeList, float lineH, ref float fontSize, float designH, float designW, float left, float top, List<int> newLineShapeIndexes = null)
		{
			if (shapeList == null || shapeList.Count == 0)
			{
				return top;
			}
			float nextLeft = left;
			float rowHeight = lineH;
			float lowestBottom = 0f;
			// lowestBottom is measured from where the shapes stand before this pass.
			foreach (Shape shape in shapeList)
			{
				if (lowestBottom < shape.Top + shape.Height)
				{
					lowestBottom = shape.Top + shape.Height;
				}
			}
			// blockHeight is the height the shapes take up now, capped at designH. The block is then
			// centred vertically: with top 100, designH 300 and blockHeight 120, the first row starts at
			// 100 + (300 - 120) / 2 = 190.
			float blockHeight = lowestBottom - top;
			if (blockHeight > designH)
			{
				blockHeight = designH;
			}
			float textRowTop = top + (designH - blockHeight) / 2f;
			float shapeRowTop = textRowTop;
			// A single shape may use 80 percent of the box height; with several shapes, pictures
			// are held to one line height.
			float maxPictureHeight = designH * 0.8f;
			if (shapeList.Count > 1)
			{
				maxPictureHeight = lineH;
			}
			float bottom = textRowTop;
			bool alignRight = false;
			int layoutPass = 0;
			int i = 0;
			while (i < shapeList.Count)
			{
				if (shapeList[i].Height > 0f && shapeList[i].Width > 0f)
				{
					// A non-text shape under three quarters of a line is enlarged to that, keeping
					// its aspect: with lineH 40 a 20-high picture becomes 30 high and 1.5 times as
					// wide.
					if (shapeList[i].Height < lineH * 0.75f && shapeList[i].TextFrame.HasText == MsoTriState.msoFalse)
					{
						float scale = lineH * 0.75f / shapeList[i].Height;
						float newWidth = shapeList[i].Width * scale;
						shapeList[i].Height = lineH * 0.75f;
						shapeList[i].Width = newWidth;
					}
					alignRight = false;
					if (shapeList[i].TextFrame.HasText == MsoTriState.msoTrue && !string.IsNullOrEmpty(shapeList[i].TextFrame.TextRange.Text))
					{
						if (shapeList[i].Width > designW)
						{
							shapeList[i].Width = designW;
						}
						// Shrinking starts only when the text overflows the box or its first
						// character is taller than a line, and only while the font is above the
						// minimum.
						if ((shapeList[i].TextFrame.TextRange.BoundHeight > designH || shapeList[i].TextFrame.TextRange.Characters(1, 1).BoundHeight > lineH) && shapeList[i].TextFrame.TextRange.Font.Size > MinFontSize)
						{
							// The first shrinking box sets the shared fontSize; later boxes more
							// than half a point larger start from it.
							if (fontSize < 0f)
							{
								fontSize = shapeList[i].TextFrame.TextRange.Font.Size;
							}
							else if (shapeList[i].TextFrame.TextRange.Font.Size - fontSize > 0.5f)
							{
								shapeList[i].TextFrame.TextRange.Font.Size = fontSize;
							}
							if (shapeList[i].TextFrame.TextRange.Font.Size > MinFontSize)
							{
								// The font drops one point at a time and stops at MinFontSize; the
								// box is then narrowed to its text.
								while (shapeList[i].TextFrame.TextRange.BoundHeight > designH || shapeList[i].TextFrame.TextRange.Characters(1, 1).BoundHeight > lineH)
								{
									shapeList[i].TextFrame.TextRange.Font.Size -= 1f;
									if (shapeList[i].TextFrame.TextRange.Font.Size <= MinFontSize)
									{
										break;
									}
								}
								float fittedWidth = shapeList[i].TextFrame.TextRange.BoundWidth + shapeList[i].TextFrame.MarginLeft + shapeList[i].TextFrame.MarginRight;
								if (shapeList[i].Width > fittedWidth)
								{
									shapeList[i].Width = fittedWidth;
								}
								// If this box had to go smaller than the shared size after earlier
								// shapes were already placed, layoutPass = 1 asks for a second pass at
								// the new size.
								if (fontSize - shapeList[i].TextFrame.TextRange.Font.Size > 0.5f)
								{
									fontSize = shapeList[i].TextFrame.TextRange.Font.Size;
									if (i > 0)
									{
										layoutPass = 1;
									}
								}
							}
						}
					}
					else if (shapeList[i].Height > maxPictureHeight && shapeList[i].Type != MsoShapeType.msoTable && layoutPass < 2)
					{
						// Non-text, non-table shapes above the picture limit are scaled in the
						// first pass only, keeping aspect: beyond the box height to exactly
						// designH, beyond twice the limit by 0.8, otherwise to the limit.
						if (shapeList[i].Height > designH)
						{
							float newWidth = shapeList[i].Width * designH / shapeList[i].Height;
							shapeList[i].Height = designH;
							shapeList[i].Width = newWidth;
						}
						else if (shapeList[i].Height > maxPictureHeight * 2f)
						{
							float newHeight = shapeList[i].Height * 0.8f;
							float newWidth = shapeList[i].Width * 0.8f;
							shapeList[i].Height = newHeight;
							shapeList[i].Width = newWidth;
							// The last picture of a multiple-choice item on the slide, less than
							// twice as wide as tall, is marked to be pushed to the right edge.
							if (left < pageWidth && this is MultipleChoice && i > 0 && i == shapeList.Count - 1 && newWidth / newHeight < 2f)
							{
								alignRight = true;
							}
						}
						else
						{
							float newWidth = shapeList[i].Width * maxPictureHeight / shapeList[i].Height;
							shapeList[i].Height = maxPictureHeight;
							shapeList[i].Width = newWidth;
						}
					}
					// Wrap before placing when the row has content and either this index is a
					// forced line start or the shape would overrun the box.
					if (nextLeft > left && ((newLineShapeIndexes != null && newLineShapeIndexes.Contains(i)) || nextLeft + shapeList[i].Width > left + designW))
					{
						nextLeft = left;
						textRowTop += rowHeight;
						shapeRowTop += rowHeight;
						rowHeight = lineH;
					}
					// Right alignment applies only to a shape that starts its row.
					if (alignRight && nextLeft - left > 0.5)
					{
						alignRight = false;
					}
					// Text boxes and other shapes keep separate row tops (textRowTop and shapeRowTop). They
					// start out equal and always advance by the same amount.
					if (shapeList[i].TextFrame.HasText == MsoTriState.msoTrue)
					{
						shapeList[i].Left = nextLeft;
						shapeList[i].Top = textRowTop;
					}
					else
					{
						shapeList[i].Left = nextLeft;
						shapeList[i].Top = shapeRowTop;
					}
					if (shapeList[i].Height > rowHeight)
					{
						rowHeight = shapeList[i].Height;
					}
					nextLeft += shapeList[i].Width;
					// A shape that fills the row ends it; a right-aligned one is shifted to the
					// box's right edge and also ends the row. Example: left 100, designW 600, a
					// 200-wide shape at 100 leaves nextLeft 300 and is moved by 400 to 500.
					if (nextLeft >= left + designW)
					{
						nextLeft = left;
						textRowTop += rowHeight;
						shapeRowTop += rowHeight;
						rowHeight = lineH;
					}
					else if (alignRight)
					{
						shapeList[i].Left = shapeList[i].Left + (left + designW - nextLeft);
						nextLeft = left;
						textRowTop += rowHeight;
						shapeRowTop += rowHeight;
						rowHeight = lineH;
					}
					// bottom tracks the lowest edge placed in the current pass and is the value
					// returned.
					if (bottom < shapeList[i].Top + shapeList[i].Height)
					{
						bottom = shapeList[i].Top + shapeList[i].Height;
					}
					// At the end of the first pass, if layoutPass was set to 1, reset every running
					// value and lay the list out again from index 0. layoutPass = 2 makes sure this
					// happens only once.
					if (i >= shapeList.Count - 1 && layoutPass == 1)
					{
						layoutPass = 2;
						i = 0;
						nextLeft = left;
						textRowTop = top + (designH - blockHeight) / 2f;
						shapeRowTop = textRowTop;
						rowHeight = lineH;
						bottom = textRowTop;
						continue;
					}
				}
				i++;
			}
			return bottom;
		}

		[HandleProcessCorruptedStateExceptions]
		public Shape AddMedia(string filepath, float left, float top, float width, float height)
		{
			Shape shape = null;
			try
			{
				if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.WPP || (int)Rain.Globals.ThisAddIn.AppVersion >= 14)
				{
					shape = problemSlide.Shapes.AddMediaObject2(filepath, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top);
				}
			}
			catch
			{
				shape = null;
			}
			if (shape != null && width > 0f && height > 0f && (shape.Width > width || shape.Height > height))
			{
				shape.Width = width;
				shape.Height = height;
			}
			return shape;
		}

		[HandleProcessCorruptedStateExceptions]
		public Shape AddPic(string filepath, float left, float top, float width, float height)
		{
			Shape shape = null;
			try
			{
				if (Path.GetExtension(filepath).ToLower() != ".svg")
				{
					shape = problemSlide.Shapes.AddPicture(filepath, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top);
				}
			}
			catch
			{
				shape = null;
			}
			if (shape != null && width > 0f && height > 0f && (shape.Width > width || shape.Height > height))
			{
				shape.Width = width;
				shape.Height = height;
			}
			return shape;
		}

		/// <summary>
		/// Builds a text box whose pieces can carry subscript or superscript. AddRect formats the
		/// box while it holds a space, the text is cleared, then each piece is appended and only
		/// that piece's range is formatted by its key.
		/// </summary>
		public Shape AddRectText(string text, float left, float top, float width, float height)
		{
			Shape shape = AddRect(left, top, width, height, " ");
			shape.TextFrame.TextRange.Text = "";
			TextRange textRange = shape.TextFrame.TextRange;
			TagSpliter tagSpliter = new TagSpliter();
			List<KeyValuePair<string, string>> pieces = tagSpliter.Split2(text);
			for (int i = 0; i < pieces.Count; i++)
			{
				TextRange pieceRange = textRange.InsertAfter(pieces[i].Value);
				switch (pieces[i].Key)
				{
				case "<sub>":
					pieceRange.Font.Subscript = MsoTriState.msoTrue;
					break;
				case "<sup>":
					pieceRange.Font.Superscript = MsoTriState.msoTrue;
					break;
				default:
					pieceRange.Font.Subscript = MsoTriState.msoFalse;
					pieceRange.Font.Superscript = MsoTriState.msoFalse;
					break;
				}
			}
			return shape;
		}

		/// <summary>
		/// Creates an nRs × nCs table sized to the sums of rowH and colW: rows 30 and 40 with
		/// columns 150 and 150 give 300×70. rowH needs nRs entries and colW nCs. Cells missing from
		/// the source or empty stay blank. Cell images are added as separate pictures at the cell's
		/// top-left, found by adding the widths of earlier columns and heights of earlier rows.
		/// </summary>
		public Shape AddTable(PaperGenerateTool.HtmlParseResult htmlRes, int ID, int nRs, int nCs, float left, float top, List<float> rowH, List<float> colW)
		{
			List<List<PaperGenerateTool.CellInfo>> rows = htmlRes.TableRectData[ID];
			float tableHeight = 0f;
			float tableWidth = 0f;
			for (int i = 0; i < rowH.Count; i++)
			{
				tableHeight += rowH[i];
			}
			for (int j = 0; j < colW.Count; j++)
			{
				tableWidth += colW[j];
			}
			Shape shape = problemSlide.Shapes.AddTable(nRs, nCs, left, top, tableWidth, tableHeight);
			Microsoft.Office.Interop.PowerPoint.Table table = shape.Table;
			// Applies a fixed table style by its ID.
			table.ApplyStyle("{5940675A-B579-460E-94D1-54222C63F5DA}", true);
			shape.Height = tableHeight;
			shape.Width = tableWidth;
			for (int k = 0; k < nRs; k++)
			{
				for (int l = 0; l < nCs; l++)
				{
					// Row heights and column widths are set inside the cell loop, so each is
					// written once per cell of its row or column.
					table.Rows[k + 1].Height = rowH[k];
					table.Columns[l + 1].Width = colW[l];
					Cell cell = table.Cell(k + 1, l + 1);
					if (k >= rows.Count || l >= rows[k].Count || string.IsNullOrEmpty(rows[k][l].content))
					{
						continue;
					}
					string cellText = rows[k][l].content.Trim();
					if (string.IsNullOrEmpty(cellText))
					{
						continue;
					}
					List<KeyValuePair<string, string>> cellPieces = TagSpliter.SplitText2MagWPair(cellText);
					StringBuilder stringBuilder = new StringBuilder();
					for (int m = 0; m < cellPieces.Count; m++)
					{
						float cellTop;
						switch (cellPieces[m].Key)
						{
						case "Img":
						{
							int imageIndex = Convert.ToInt32(cellPieces[m].Value);
							if (!htmlRes.ImagePath.ContainsKey(imageIndex))
							{
								break;
							}
							PaperGenerateTool.ImageInfo imageInfo = htmlRes.ImagePath[imageIndex];
							float cellLeft = shape.Left;
							cellTop = shape.Top;
							for (int n = 0; n < l; n++)
							{
								cellLeft += table.Columns[n + 1].Width;
							}
							for (int row = 0; row < k; row++)
							{
								cellTop += table.Rows[row + 1].Height;
							}
							float imageHeight = Convert.ToSingle(imageInfo.height);
							float imageWidth = Convert.ToSingle(imageInfo.width);
							if (imageHeight > rowH[k])
							{
								_ = rowH[k];
							}
							if (imageWidth > colW[l])
							{
								_ = colW[l];
							}
							AddPic(Rain.Globals.Ribbons.RainRibbon.TempDir + "\\" + imageInfo.src, cellLeft, cellTop, imageWidth, imageHeight);
							break;
						}
						case "Txt":
							stringBuilder.Append(cellPieces[m].Value);
							break;
						}
					}
					// Text pieces become the cell text, with all four cell margins set to zero.
					cell.Shape.TextFrame.MarginTop = 0f;
					cell.Shape.TextFrame.MarginRight = 0f;
					cell.Shape.TextFrame.MarginLeft = 0f;
					cell.Shape.TextFrame.MarginBottom = 0f;
					if (!string.IsNullOrEmpty(stringBuilder.ToString()))
					{
						cell.Shape.TextFrame.TextRange.Text = stringBuilder.ToString();
					}
					// The table width is forced back to the summed width after each cell.
					shape.Width = tableWidth;
				}
			}
			return shape;
		}

		/// <summary>
		/// Same sizing as the other variant, but an image in a cell becomes that cell's picture
		/// fill from its file path, so a second image in one cell replaces the first.
		/// </summary>
		public Shape AddTable(Rain.HtmlParseResult htmlRes, int ID, int nRs, int nCs, float left, float top, List<float> rowH, List<float> colW)
		{
			List<List<Rain.CellInfo>> rows = htmlRes.TableRectData[ID];
			float tableHeight = 0f;
			float tableWidth = 0f;
			for (int i = 0; i < rowH.Count; i++)
			{
				tableHeight += rowH[i];
			}
			for (int j = 0; j < colW.Count; j++)
			{
				tableWidth += colW[j];
			}
			Shape shape = problemSlide.Shapes.AddTable(nRs, nCs, left, top, tableWidth, tableHeight);
			Microsoft.Office.Interop.PowerPoint.Table table = shape.Table;
			table.ApplyStyle("{5940675A-B579-460E-94D1-54222C63F5DA}", true);
			shape.Height = tableHeight;
			shape.Width = tableWidth;
			for (int k = 0; k < nRs; k++)
			{
				for (int l = 0; l < nCs; l++)
				{
					table.Rows[k + 1].Height = rowH[k];
					table.Columns[l + 1].Width = colW[l];
					Cell cell = table.Cell(k + 1, l + 1);
					if (k >= rows.Count || l >= rows[k].Count || string.IsNullOrEmpty(rows[k][l].content))
					{
						continue;
					}
					string cellText = rows[k][l].content.Trim();
					if (string.IsNullOrEmpty(cellText))
					{
						continue;
					}
					List<KeyValuePair<string, string>> cellPieces = TagSpliter.SplitText2MagWPair(cellText);
					StringBuilder stringBuilder = new StringBuilder();
					for (int m = 0; m < cellPieces.Count; m++)
					{
						float cellTop;
						switch (cellPieces[m].Key)
						{
						case "Img":
						{
							int imageIndex = Convert.ToInt32(cellPieces[m].Value);
							if (!htmlRes.ImagePath.ContainsKey(imageIndex))
							{
								break;
							}
							Rain.ImageInfo imageInfo = htmlRes.ImagePath[imageIndex];
							float cellLeft = shape.Left;
							cellTop = shape.Top;
							for (int n = 0; n < l; n++)
							{
								cellLeft += table.Columns[n + 1].Width;
							}
							for (int row = 0; row < k; row++)
							{
								cellTop += table.Rows[row + 1].Height;
							}
							float imageHeight = Rain.Utils.ConvertToSingle(imageInfo.height);
							float imageWidth = Rain.Utils.ConvertToSingle(imageInfo.width);
							if (imageHeight > rowH[k])
							{
								_ = rowH[k];
							}
							if (imageWidth > colW[l])
							{
								_ = colW[l];
							}
							cell.Shape.Fill.Visible = MsoTriState.msoTrue;
							cell.Shape.Fill.Transparency = 0f;
							cell.Shape.Fill.UserPicture(imageInfo.path);
							break;
						}
						case "Txt":
							stringBuilder.Append(cellPieces[m].Value);
							break;
						}
					}
					cell.Shape.TextFrame.MarginTop = 0f;
					cell.Shape.TextFrame.MarginRight = 0f;
					cell.Shape.TextFrame.MarginLeft = 0f;
					cell.Shape.TextFrame.MarginBottom = 0f;
					if (!string.IsNullOrEmpty(stringBuilder.ToString()))
					{
						cell.Shape.TextFrame.TextRange.Text = stringBuilder.ToString();
					}
					shape.Width = tableWidth;
				}
			}
			return shape;
		}

		/// <summary>
		/// Shows the existing board and everything on it, or draws a new board when none is bound.
		/// </summary>
		public override void AddRemark()
		{
			if (RemarkBoard != null)
			{
				SetRemarkVisible(visible: true);
			}
			else
			{
				AddRemarkBoard();
			}
		}

		/// <summary>
		/// Creates the full-height remark board right of the slide, 0.56 of the slide height wide,
		/// which is 302.4 on a 540-point slide, with a solid fill and a 1-point outline, sent to
		/// the back and tagged. Title, tip and body follow in that order; all of them read
		/// RemarkBoard or remarkLeft, so the board must exist first.
		/// </summary>
		protected Shape AddRemarkBoard()
		{
			remarkLeft = pres.PageSetup.SlideWidth + remarkMargin;
			RemarkBoard = problemSlide.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, remarkLeft, 0f, pres.PageSetup.SlideHeight * 0.56f, pres.PageSetup.SlideHeight);
			RemarkBoard.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
			RemarkBoard.Fill.Solid();
			RemarkBoard.Fill.ForeColor.RGB = 16777215;
			RemarkBoard.Fill.Visible = MsoTriState.msoTrue;
			RemarkBoard.Line.Visible = MsoTriState.msoTrue;
			RemarkBoard.Line.Style = MsoLineStyle.msoLineSingle;
			RemarkBoard.Line.DashStyle = MsoLineDashStyle.msoLineSolid;
			RemarkBoard.Line.ForeColor.RGB = 10197915;
			RemarkBoard.Line.Weight = 1f;
			RemarkBoard.TextFrame.TextRange.Font.Color.RGB = 16777215;
			RemarkBoard.Height = pres.PageSetup.SlideHeight;
			RemarkBoard.ZOrder(MsoZOrderCmd.msoSendToBack);
			PPTTagUtils.SetShapeTag(RemarkBoard, PPTTagUtils.PROBLEM_TAG, "ProblemRemarkBoard", base.IsRainCourseware);
			SetRemarkTitle();
			AddRemarkTip();
			AddRemarkBody();
			return RemarkBoard;
		}

		public override void HideRemarks()
		{
			SetRemarkVisible(visible: false);
		}

		/// <summary>
		/// Shows or hides every shape whose rectangle overlaps the board's, the board included;
		/// shapes only touching an edge are left alone. The board is then sent back and set last.
		/// Nothing happens without a board.
		/// </summary>
		private void SetRemarkVisible(bool visible)
		{
			if (RemarkBoard != null)
			{
				for (int i = 1; i <= problemSlide.Shapes.Count; i++)
				{
					float left = problemSlide.Shapes[i].Left;
					float right = problemSlide.Shapes[i].Left + problemSlide.Shapes[i].Width;
					float top = problemSlide.Shapes[i].Top;
					float bottom = problemSlide.Shapes[i].Top + problemSlide.Shapes[i].Height;
					float boardLeft = RemarkBoard.Left;
					float boardRight = RemarkBoard.Left + RemarkBoard.Width;
					float boardTop = RemarkBoard.Top;
					float boardBottom = RemarkBoard.Top + RemarkBoard.Height;
					if (left < boardRight && right > boardLeft && top < boardBottom && bottom > boardTop)
					{
						if (visible)
						{
							problemSlide.Shapes[i].Visible = MsoTriState.msoTrue;
						}
						else
						{
							problemSlide.Shapes[i].Visible = MsoTriState.msoFalse;
						}
					}
				}
				try
				{
					RemarkBoard.ZOrder(MsoZOrderCmd.msoSendToBack);
				}
				catch
				{
				}
				if (visible)
				{
					RemarkBoard.Visible = MsoTriState.msoTrue;
				}
				else
				{
					RemarkBoard.Visible = MsoTriState.msoFalse;
				}
			}
		}

		/// <summary>
		/// Adds the remark text box 20 points inside the board and remarkTop below its top, filled
		/// with the placeholder resource text at 20 points. Shape-to-fit auto-size is set, then the
		/// height is set back to 150.
		/// </summary>
		protected Shape AddRemarkBody()
		{
			RemarkBody = problemSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, RemarkBoard.Left + 20f, RemarkBoard.Top + remarkTop, RemarkBoard.Width - 40f, 150f);
			PPTTagUtils.SetShapeTag(RemarkBody, PPTTagUtils.PROBLEM_TAG, "ProblemRemark", base.IsRainCourseware);
			setTips(RemarkBody, RainData.Properties.Resources.String_RAINPROBLEM_BODY_REMARK_TEXT, 20f);
			RemarkBody.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorTop;
			RemarkBody.TextFrame.AutoSize = PpAutoSize.ppAutoSizeShapeToFitText;
			RemarkBody.Height = 150f;
			return RemarkBody;
		}

		/// <summary>
		/// Adds the tip strip 60 points above the slide bottom, 40 high and 7 points inside each
		/// board edge. Its remark-title tag keeps GetRemarkShapes from counting it as content.
		/// </summary>
		private void AddRemarkTip()
		{
			Shape shape = AddRect(RemarkBoard.Left + 7f, pres.PageSetup.SlideHeight - 60f, RemarkBoard.Width - 14f, 40f, RainData.Properties.Resources.String_RAINPROBLEM_REMARKTIP, 12f);
			shape.Fill.Solid();
			shape.Fill.ForeColor.RGB = 15727355;
			shape.Fill.Visible = MsoTriState.msoTrue;
			shape.Line.Visible = MsoTriState.msoFalse;
			shape.Line.ForeColor.RGB = 16777215;
			shape.TextFrame.TextRange.Font.Color.RGB = 4280312;
			PPTTagUtils.SetShapeTag(shape, PPTTagUtils.PROBLEM_REMARK_TITLE, "ProblemRemarkBoardTip", base.IsRainCourseware);
		}

		/// <summary>
		/// Same repair sequence as SetTypeMarker for the remark title strip, color block and title
		/// text, placed from remarkLeft and RemarkBoard. An invalid group here also drops all three
		/// part references so each is drawn again, and a group is formed only when the name lookup
		/// finds shapes.
		/// </summary>
		private void SetRemarkTitle()
		{
			try
			{
				if (RemarkGroupShape != null)
				{
					if (RemarkGroupShape.Type != MsoShapeType.msoGroup)
					{
						Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
						try
						{
							RemarkGroupShape.Delete();
							RemarkGroupShape = null;
						}
						finally
						{
							Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
						}
					}
					else
					{
						Dictionary<int, Shape> groupIds = new Dictionary<int, Shape>();
						Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
						try
						{
							try
							{
								foreach (Shape groupItem in RemarkGroupShape.GroupItems)
								{
									groupIds[groupItem.Id] = groupItem;
								}
								if (RemarkBlockShape == null || !groupIds.ContainsKey(RemarkBlockShape.Id) || RemarkTitleShape == null || !groupIds.ContainsKey(RemarkTitleShape.Id) || RemarkTitleBackShape == null || !groupIds.ContainsKey(RemarkTitleBackShape.Id))
								{
									RemarkGroupShape.Ungroup();
									RemarkGroupShape = null;
									RemarkTitleBackShape = null;
									RemarkBlockShape = null;
									RemarkTitleShape = null;
								}
							}
							catch
							{
								try
								{
									RemarkGroupShape.Delete();
									RemarkGroupShape = null;
									RemarkTitleBackShape = null;
									RemarkBlockShape = null;
									RemarkTitleShape = null;
								}
								catch
								{
								}
							}
						}
						finally
						{
							Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
						}
					}
				}
			}
			catch
			{
			}
			try
			{
				int titleBackColor = 16316406;
				if (RemarkTitleBackShape == null)
				{
					// The strip is inset 1 point from the board's left, top and right so the board
					// outline stays visible: with remarkLeft 990 it starts at 991 and is the board
					// width minus 2.
					RemarkTitleBackShape = problemSlide.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, remarkLeft + 1f, 1f, RemarkBoard.Width - 2f, 50f);
					RemarkTitleBackShape.Fill.Visible = MsoTriState.msoTrue;
					RemarkTitleBackShape.Fill.Solid();
					RemarkTitleBackShape.Fill.ForeColor.RGB = titleBackColor;
					RemarkTitleBackShape.Line.Visible = MsoTriState.msoFalse;
					RemarkTitleBackShape.Name = "RemarkBack";
					PPTTagUtils.SetShapeTag(RemarkTitleBackShape, PPTTagUtils.PROBLEM_REMARK_TITLE, "ProblemRemarkBoardTitle", base.IsRainCourseware);
				}
				else
				{
					if (RemarkTitleBackShape.Visible != MsoTriState.msoTrue)
					{
						RemarkTitleBackShape.Visible = MsoTriState.msoTrue;
					}
					RelocateShape(RemarkTitleBackShape, remarkLeft + 1f, 1f, 0f, 0f);
					if (RemarkTitleBackShape.Fill.Visible != MsoTriState.msoTrue)
					{
						RemarkTitleBackShape.Fill.Visible = MsoTriState.msoTrue;
					}
					if (RemarkTitleBackShape.Fill.Type != MsoFillType.msoFillSolid)
					{
						RemarkTitleBackShape.Fill.Solid();
					}
					if (RemarkTitleBackShape.Fill.ForeColor.RGB != titleBackColor)
					{
						RemarkTitleBackShape.Fill.ForeColor.RGB = titleBackColor;
					}
					if (RemarkTitleBackShape.Line.Visible != 0)
					{
						RemarkTitleBackShape.Line.Visible = MsoTriState.msoFalse;
					}
				}
			}
			catch
			{
			}
			try
			{
				int remarkBlockColor = 16031331;
				if (RemarkBlockShape == null)
				{
					RemarkBlockShape = problemSlide.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, remarkLeft + 1f + 0f, 1f, 15f, 50f);
					RemarkBlockShape.Fill.Visible = MsoTriState.msoTrue;
					RemarkBlockShape.Fill.Solid();
					RemarkBlockShape.Fill.ForeColor.RGB = remarkBlockColor;
					RemarkBlockShape.Line.Visible = MsoTriState.msoFalse;
					RemarkBlockShape.Name = "RemarkBlock";
					PPTTagUtils.SetShapeTag(RemarkBlockShape, PPTTagUtils.PROBLEM_REMARK_TITLE, "ProblemRemarkBoardTitle", base.IsRainCourseware);
				}
				else
				{
					if (RemarkBlockShape.Visible != MsoTriState.msoTrue)
					{
						RemarkBlockShape.Visible = MsoTriState.msoTrue;
					}
					RelocateShape(RemarkBlockShape, remarkLeft + 1f + 0f, 1f, 0f, 0f);
					if (RemarkBlockShape.Fill.Visible != MsoTriState.msoTrue)
					{
						RemarkBlockShape.Fill.Visible = MsoTriState.msoTrue;
					}
					if (RemarkBlockShape.Fill.Type != MsoFillType.msoFillSolid)
					{
						RemarkBlockShape.Fill.Solid();
					}
					if (RemarkBlockShape.Fill.ForeColor.RGB != remarkBlockColor)
					{
						RemarkBlockShape.Fill.ForeColor.RGB = remarkBlockColor;
					}
					if (RemarkBlockShape.Line.Visible != 0)
					{
						RemarkBlockShape.Line.Visible = MsoTriState.msoFalse;
					}
				}
				if (RemarkTitleBackShape != null && RemarkBlockShape.ZOrderPosition <= RemarkTitleBackShape.ZOrderPosition)
				{
					RemarkBlockShape.ZOrder(MsoZOrderCmd.msoBringToFront);
				}
			}
			catch
			{
			}
			try
			{
				int remarkTitleColor = 0;
				if (RemarkTitleShape == null)
				{
					RemarkTitleShape = problemSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, remarkLeft + 20f, 0f, 150f, 50f);
					RemarkTitleShape.Fill.Visible = MsoTriState.msoFalse;
					RemarkTitleShape.Line.Visible = MsoTriState.msoFalse;
					RemarkTitleShape.Name = "RemarkTitleText";
					setTips(RemarkTitleShape, RainData.Properties.Resources.String_RAINPROBLEM_REMARKTITLE, 18f);
					RemarkTitleShape.TextFrame.WordWrap = MsoTriState.msoFalse;
					RemarkTitleShape.TextFrame.TextRange.Font.Color.RGB = remarkTitleColor;
					PPTTagUtils.SetShapeTag(RemarkTitleShape, PPTTagUtils.PROBLEM_REMARK_TITLE, "ProblemRemarkBoardTitle", base.IsRainCourseware);
				}
				else
				{
					if (RemarkTitleShape.Visible != MsoTriState.msoTrue)
					{
						RemarkTitleShape.Visible = MsoTriState.msoTrue;
					}
					RelocateShape(RemarkTitleShape, remarkLeft + 20f, 0f, 0f, 0f);
					if (RemarkTitleShape.Fill.Visible != 0)
					{
						RemarkTitleShape.Fill.Visible = MsoTriState.msoFalse;
					}
					if (RemarkTitleShape.Line.Visible != 0)
					{
						RemarkTitleShape.Line.Visible = MsoTriState.msoFalse;
					}
					if (!string.Equals(TypeText, RemarkTitleShape.TextFrame.TextRange.Text, StringComparison.OrdinalIgnoreCase))
					{
						RemarkTitleShape.TextFrame.TextRange.Text = RainData.Properties.Resources.String_RAINPROBLEM_REMARKTITLE;
					}
					if (RemarkTitleShape.TextFrame.TextRange.Font.Color.RGB != remarkTitleColor)
					{
						RemarkTitleShape.TextFrame.TextRange.Font.Color.RGB = remarkTitleColor;
					}
				}
				if (RemarkTitleBackShape != null && RemarkTitleShape.ZOrderPosition <= RemarkTitleBackShape.ZOrderPosition)
				{
					RemarkTitleShape.ZOrder(MsoZOrderCmd.msoBringToFront);
				}
			}
			catch
			{
			}
			try
			{
				if (RemarkGroupShape != null && RemarkGroupShape.Visible != MsoTriState.msoTrue)
				{
					RemarkGroupShape.Visible = MsoTriState.msoTrue;
				}
				if (RemarkGroupShape == null)
				{
					List<string> partNames = new List<string> { "RemarkBack", "RemarkBlock", "RemarkTitleText" };
					Rain.Globals.ThisAddIn.SkipProcessingSelection = true;
					try
					{
						ShapeRange shapeRange = problemSlide.Shapes.Range(partNames.ToArray());
						if (shapeRange.Count > 0)
						{
							RemarkGroupShape = shapeRange.Group();
						}
					}
					finally
					{
						Rain.Globals.ThisAddIn.SkipProcessingSelection = false;
					}
					try
					{
						for (int i = 1; i <= problemSlide.Shapes.Count; i++)
						{
							if (RemarkGroupShape.Id == problemSlide.Shapes[i].Id)
							{
								RemarkGroupShape = problemSlide.Shapes[i];
								break;
							}
						}
					}
					catch
					{
					}
					PPTTagUtils.SetShapeTag(RemarkGroupShape, PPTTagUtils.PROBLEM_REMARK_TITLE, "ProblemRemarkBoardTitle", base.IsRainCourseware);
				}
			}
			catch
			{
			}
			try
			{
				if (RemarkGroupShape != null)
				{
					if (RemarkTitleBackShape != null)
					{
						RemarkTitleBackShape.ZOrder(MsoZOrderCmd.msoSendToBack);
					}
					RemarkGroupShape.ZOrder(MsoZOrderCmd.msoBringToFront);
					if (SettingShape != null)
					{
						SettingShape.ZOrder(MsoZOrderCmd.msoBringToFront);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Binds remark parts from one shape. A group is searched only when tagged as the remark
		/// title group, which becomes RemarkGroupShape. Other shapes are bound by remark-title tag
		/// plus name, and by PROBLEM_TAG to board or body; a later match overwrites an earlier one.
		/// </summary>
		private void findRemarks(Shape shape)
		{
			try
			{
				if (shape.Type == MsoShapeType.msoGroup)
				{
					bool isRemarkTitleGroup = false;
					try
					{
						// Only groups tagged as the remark title are searched inside. Other groups
						// are not searched for remark shapes. The matching group is stored in
						// RemarkGroupShape.
						if (string.Equals(PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_REMARK_TITLE), "ProblemRemarkBoardTitle"))
						{
							RemarkGroupShape = shape;
							isRemarkTitleGroup = true;
						}
					}
					catch
					{
					}
					if (isRemarkTitleGroup)
					{
						foreach (Shape groupItem in shape.GroupItems)
						{
							findRemarks(groupItem);
						}
					}
					return;
				}
				string shapeTag = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_REMARK_TITLE);
				if (shapeTag == "ProblemRemarkBoardTitle" || shapeTag == "ProblemRemarkBoardTip")
				{
					switch (shape.Name)
					{
					case "RemarkBack":
						RemarkTitleBackShape = shape;
						break;
					case "RemarkBlock":
						RemarkBlockShape = shape;
						break;
					case "RemarkTitleText":
						RemarkTitleShape = shape;
						break;
					}
				}
				shapeTag = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TAG);
				if (!(shapeTag == "ProblemRemarkBoard"))
				{
					if (shapeTag == "ProblemRemark")
					{
						RemarkBody = shape;
					}
				}
				else
				{
					RemarkBoard = shape;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Rebinds remark parts from all top-level shapes, then lists every shape overlapping the
		/// board except title parts, tip and board. Board and listed shapes are shifted so the
		/// board returns to (remarkLeft, 0) with its content in place: a board at 1010, 20 with
		/// remarkLeft 990 moves content at 1050, 150 to 1030, 130. Returns null when no board is
		/// found.
		/// </summary>
		public List<Shape> GetRemarkShapes()
		{
			RemarkBoard = null;
			RemarkBody = null;
			for (int i = 1; i <= problemSlide.Shapes.Count; i++)
			{
				findRemarks(problemSlide.Shapes[i]);
			}
			if (RemarkBoard != null)
			{
				List<Shape> remarkShapes = new List<Shape>();
				for (int j = 1; j <= problemSlide.Shapes.Count; j++)
				{
					string shapeTag = PPTTagUtils.GetShapeTag(problemSlide.Shapes[j], PPTTagUtils.PROBLEM_REMARK_TITLE);
					if (shapeTag == "ProblemRemarkBoardTitle" || shapeTag == "ProblemRemarkBoardTip")
					{
						continue;
					}
					shapeTag = PPTTagUtils.GetShapeTag(problemSlide.Shapes[j], PPTTagUtils.PROBLEM_TAG);
					if (!(shapeTag == "ProblemRemarkBoard"))
					{
						float left = problemSlide.Shapes[j].Left;
						float right = problemSlide.Shapes[j].Left + problemSlide.Shapes[j].Width;
						float top = problemSlide.Shapes[j].Top;
						float bottom = problemSlide.Shapes[j].Top + problemSlide.Shapes[j].Height;
						float boardLeft = RemarkBoard.Left;
						float boardRight = RemarkBoard.Left + RemarkBoard.Width;
						float boardTop = RemarkBoard.Top;
						float boardBottom = RemarkBoard.Top + RemarkBoard.Height;
						if (left < boardRight && right > boardLeft && top < boardBottom && bottom > boardTop)
						{
							remarkShapes.Add(problemSlide.Shapes[j]);
						}
					}
				}
				remarkLeft = pres.PageSetup.SlideWidth + remarkMargin;
				float offsetX = RemarkBoard.Left - remarkLeft;
				float offsetY = RemarkBoard.Top;
				RemarkBoard.Left = RemarkBoard.Left - offsetX;
				RemarkBoard.Top = RemarkBoard.Top - offsetY;
				for (int k = 0; k < remarkShapes.Count; k++)
				{
					try
					{
						remarkShapes[k].Left = remarkShapes[k].Left - offsetX;
						remarkShapes[k].Top = remarkShapes[k].Top - offsetY;
						continue;
					}
					catch
					{
						continue;
					}
				}
				return remarkShapes;
			}
			return null;
		}

		/// <summary>
		/// Assigning HasRemark to itself runs its setter, which creates RemarkRich and RemarkShapes
		/// when missing, before the export runs.
		/// </summary>
		public override void SetRemarkRich()
		{
			if (HasRemark)
			{
				if (RemarkRich == null)
				{
					HasRemark = HasRemark;
				}
				GetRemarkRich();
			}
		}

		/// <summary>
		/// Parses the ID text as an integer; non-numeric or empty text, or no exported map, gives
		/// false.
		/// </summary>
		public override bool ContainRemarkShape(string shapeId)
		{
			if (RemarkShapes != null && !string.IsNullOrEmpty(shapeId))
			{
				int id = 0;
				if (int.TryParse(shapeId, out id) && RemarkShapes.ContainsKey(id))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same lookup, returning the exported shape or null.
		/// </summary>
		public override Rain.PPTalk.ShapeBase GetRemarkShape(string shapeId)
		{
			if (RemarkShapes != null && !string.IsNullOrEmpty(shapeId))
			{
				int id = 0;
				if (int.TryParse(shapeId, out id) && RemarkShapes.ContainsKey(id))
				{
					return RemarkShapes[id];
				}
			}
			return null;
		}

		/// <summary>
		/// Re-exports remark content into RemarkRich: board size first, then one PPTalk shape per
		/// overlapping slide shape. Height grows to each shape's bottom before positions are made
		/// relative: left minus remarkLeft, top minus the 50-point title strip. RemarkRich and
		/// RemarkShapes must exist when shapes are found, which SetRemarkRich ensures; a repeated
		/// ID throws from Dictionary.Add.
		/// </summary>
		public List<Shape> GetRemarkRich()
		{
			List<Shape> remarkShapes = GetRemarkShapes();
			if (RemarkRich != null)
			{
				RemarkRich.Width = RemarkBoard.Width;
				RemarkRich.Height = RemarkBoard.Height;
				if (RemarkRich is Rain.PPTalk.RemarkRichBoard)
				{
					(RemarkRich as Rain.PPTalk.RemarkRichBoard).Shapes.Clear();
				}
			}
			if (RemarkShapes != null)
			{
				RemarkShapes.Clear();
			}
			if (remarkShapes != null)
			{
				for (int i = 0; i < remarkShapes.Count; i++)
				{
					Shape shape = remarkShapes[i];
					Rain.PPTalk.Shape richShape = new Rain.PPTalk.Shape(shape, null, false);
					try
					{
						// Only text boxes whose font is not Cambria Math get paragraphs, font size
						// and text; other shapes carry geometry only, and a conversion error
						// leaves the shape as built.
						if (shape.TextFrame.HasText == MsoTriState.msoTrue && shape.Type == MsoShapeType.msoTextBox && shape.TextFrame.TextRange != null && shape.TextFrame.TextRange.Font.Name != "Cambria Math" && shape.TextFrame.TextRange.Font.Name != null)
						{
							float fontSize = 0f;
							List<Rain.PPTalk.Paragraph> paragraph = Rain.HtmlUtils.GetParagraph(shape.TextFrame.TextRange, richShape, ref fontSize, false);
							if (paragraph != null && paragraph.Count > 0)
							{
								richShape.Paragraphs = paragraph;
							}
							richShape.FontSize = fontSize;
							richShape.Text = shape.TextFrame.TextRange.Text;
						}
					}
					catch
					{
					}
					if (richShape.Top + richShape.Height > RemarkRich.Height)
					{
						RemarkRich.Height = richShape.Top + richShape.Height;
					}
					richShape.Left = richShape.Left - remarkLeft;
					richShape.Top = richShape.Top - 50f;
					(RemarkRich as Rain.PPTalk.RemarkRichBoard).Shapes.Add(richShape);
					RemarkShapes.Add(richShape.ID, richShape);
				}
			}
			return remarkShapes;
		}

		/// <summary>
		/// In WPP only the zoom is set to 70; elsewhere the board is selected and scrolled into
		/// view. Errors are ignored.
		/// </summary>
		private void ScrollRemarkBoardIntoView()
		{
			try
			{
				if (RemarkBoard != null)
				{
					if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.WPP)
					{
						Rain.Globals.ThisAddIn.Application.ActiveWindow.View.Zoom = 70;
						return;
					}
					RemarkBoard.Select(MsoTriState.msoTrue);
					Rain.Globals.ThisAddIn.Application.ActiveWindow.ScrollIntoView(RemarkBoard.Left, RemarkBoard.Top, RemarkBoard.Width, RemarkBoard.Height, MsoTriState.msoFalse);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Counterpart that returns to the banner: 100 percent zoom in WPP, otherwise select the
		/// banner group and scroll to it.
		/// </summary>
		private void ScrollTypeMarkerIntoView()
		{
			try
			{
				if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.WPP)
				{
					Rain.Globals.ThisAddIn.Application.ActiveWindow.View.Zoom = 100;
				}
				else
				{
					TypeGroupShape.Select(MsoTriState.msoTrue);
					Rain.Globals.ThisAddIn.Application.ActiveWindow.ScrollIntoView(TypeGroupShape.Left, TypeGroupShape.Top, TypeGroupShape.Width, TypeGroupShape.Height, MsoTriState.msoTrue);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Adds a text box with the given text, no bullets, left-aligned, middle-anchored and
		/// shape-to-fit, at fontSize (26 by default), with fill and outline hidden. In WPP the last
		/// shape in the collection is used instead of the returned one.
		/// </summary>
		protected Shape AddRect(float left, float top, float width, float height, string tagText, float fontSize = 26f)
		{
			Shape shape = problemSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, left, top, width, height);
			try
			{
				if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.WPP)
				{
					shape = problemSlide.Shapes[problemSlide.Shapes.Count];
				}
			}
			catch
			{
			}
			shape.TextFrame.TextRange.Text = tagText;
			shape.TextFrame.TextRange.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNone;
			shape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeShapeToFitText;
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
			return shape;
		}

		/// <summary>
		/// Places a full-width warning strip near the slide bottom. Landscape layouts use height
		/// W/25 and font W/60; portrait ones W/12 and W/30. The top sits 11/6 of a strip height
		/// above the bottom, so 960×540 gives height 38.4, font 16 and top 540 - 70.4 = 469.6.
		/// </summary>
		protected void ComputeWarningBorder(out float left, out float width, out float height, out float fontSize, out float top)
		{
			left = 0f;
			width = problemSlide.CustomLayout.Width;
			height = 50f;
			fontSize = 18f;
			if (problemSlide.CustomLayout.Width < problemSlide.CustomLayout.Height)
			{
				height = problemSlide.CustomLayout.Width / 12f;
				fontSize = problemSlide.CustomLayout.Width / 30f;
			}
			else
			{
				height = problemSlide.CustomLayout.Width / 25f;
				fontSize = problemSlide.CustomLayout.Width / 60f;
			}
			top = problemSlide.CustomLayout.Height - height * 11f / 6f;
			// Moves the strip off a submit button: straddling the button's top puts the strip just
			// above it, starting inside it puts the strip just below. With the button at 489.375
			// and the strip at 469.6, 38.4 high, the strip moves to 450.975.
			Submit submit = base.Submit as Submit;
			if (submit != null && submit.Shape != null)
			{
				if (top < submit.Shape.Top && top + height > submit.Shape.Top)
				{
					top = submit.Shape.Top - height;
				}
				else if (top > submit.Shape.Top && top < submit.Shape.Top + submit.Shape.Height)
				{
					top = submit.Shape.Top + submit.Shape.Height;
				}
			}
		}

		[HandleProcessCorruptedStateExceptions]
		public static void AddExportExceptionShape(Slide slide)
		{
			try
			{
				float markerLength;
				if (slide.CustomLayout.Height > slide.CustomLayout.Width)
				{
					markerLength = slide.CustomLayout.Width / 3f;
				}
				else
				{
					markerLength = slide.CustomLayout.Width / 4f;
				}
				float markerThickness = markerLength / 3f;
				Shape shape = null;
				bool rotated = false;
				if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.WPP)
				{
					// WPP draws the manual-input shape rotated 270°. The offset rotationOffset shifts it so
					// that after rotation it covers the same top-right area.
					float rotationOffset = (markerLength - markerThickness) / 2f;
					try
					{
						shape = slide.Shapes.AddShape(MsoAutoShapeType.msoShapeFlowchartManualInput, slide.CustomLayout.Width - markerThickness - rotationOffset, 0f - rotationOffset, markerThickness, markerLength);
						shape.Rotation = 270f;
						rotated = true;
					}
					catch (Exception ex)
					{
						Rain.Globals.ThisAddIn.log("WPP adds msoShapeFlowchartManualInput failed. " + ex.ToString(), LogLevel.ERROR);
					}
				}
				else if (Rain.Globals.ThisAddIn.AppVersion == Rain.ThisAddIn.ApplicationVersion.PPT2007)
				{
					try
					{
						// The freeform runs along the top edge, down the right side, then back to
						// a bottom-left node shifted right; on a 960-point layout with thickness
						// 80 the nodes are (720,0), (960,0), (960,80) and (766.2,80).
						float leftX = slide.CustomLayout.Width - markerLength;
						float topY = 0f;
						float rightX = slide.CustomLayout.Width;
						float bottomY = markerThickness;
						// 1.732 is √3. The bottom-left node is moved markerThickness / √3 to the right, which
						// gives a 60° slanted left edge. The text margin uses the same amount so
						// the text clears the slant.
						float bottomLeftX = leftX + markerThickness / 1.732f;
						FreeformBuilder freeformBuilder = slide.Shapes.BuildFreeform(MsoEditingType.msoEditingAuto, leftX, topY);
						freeformBuilder.AddNodes(MsoSegmentType.msoSegmentLine, MsoEditingType.msoEditingAuto, rightX, topY);
						freeformBuilder.AddNodes(MsoSegmentType.msoSegmentLine, MsoEditingType.msoEditingAuto, rightX, bottomY);
						freeformBuilder.AddNodes(MsoSegmentType.msoSegmentLine, MsoEditingType.msoEditingAuto, bottomLeftX, bottomY);
						shape = freeformBuilder.ConvertToShape();
						// Node 4 is set again to that same slanted position.
						shape.Nodes.SetPosition(4, slide.CustomLayout.Width - markerLength + markerThickness / 1.732f, markerThickness);
					}
					catch (Exception ex)
					{
						Rain.Globals.ThisAddIn.log("PowerPoint 2007 builds Freeform failed. " + ex.ToString(), LogLevel.ERROR);
					}
				}
				if (shape == null)
				{
					// Fallback rectangle in the same place; node 4 is moved to slant its left edge
					// when the shape allows it, and a failure is only logged.
					shape = slide.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, slide.CustomLayout.Width - markerLength, 0f, markerLength, markerThickness);
					try
					{
						shape.Nodes.SetPosition(4, slide.CustomLayout.Width - markerLength + markerThickness / 1.732f, markerThickness);
					}
					catch (Exception ex)
					{
						Rain.Globals.ThisAddIn.log("msoShapeRectangle edits Nodes failed. " + ex.ToString(), LogLevel.ERROR);
					}
				}
				shape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
				shape.TextFrame.TextRange.Text = RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_ERRORTIPSHAPE_TEXT;
				shape.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
				shape.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
				// The rotated shape has its text running downward; otherwise a left margin of
				// thickness / 1.732 keeps the text off the slant.
				if (rotated)
				{
					shape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationDownward;
					shape.TextFrame.MarginTop = 0f;
					shape.TextFrame.MarginLeft = 0f;
				}
				else
				{
					shape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
					shape.TextFrame.MarginLeft = markerThickness / 1.732f;
					shape.TextFrame.MarginTop = 0f;
				}
				shape.TextFrame.MarginRight = 0f;
				shape.TextFrame.MarginBottom = 0f;
				shape.Fill.Visible = MsoTriState.msoTrue;
				shape.Fill.Solid();
				shape.Fill.ForeColor.RGB = 255;
				shape.Line.Visible = MsoTriState.msoFalse;
				shape.TextFrame.TextRange.Font.Color.RGB = 16777215;
				// The font is half the thickness: 40 points for a thickness of 80.
				shape.TextFrame.TextRange.Font.Size = markerThickness / 2f;
				shape.TextFrame.TextRange.Font.Name = "Microsoft Yahei";
				shape.TextFrame.TextRange.Font.NameAscii = "Microsoft Yahei";
				shape.TextFrame.TextRange.Font.NameOther = "Microsoft Yahei";
				shape.TextFrame.TextRange.Font.NameFarEast = "Microsoft Yahei";
			}
			catch (Exception ex)
			{
				Rain.Globals.ThisAddIn.log("AddExportExceptionShape Failed. " + ex.ToString(), LogLevel.ERROR);
			}
		}

		/// <summary>
		/// Adds a filled, outline-free strip with single-line text in the given rectangle. No
		/// problem tag is set, so tag searches such as FindShapes do not return it. Position and
		/// size are set again after the text is written.
		/// </summary>
		public static void AddWarningTipWithoutTag(Slide slide, string text, float left, float top, float width, float height, float fontSize)
		{
			Shape shape = slide.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, left, top, width, height);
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
		}

		/// <summary>
		/// Searches every top-level shape; an error on one shape skips only that shape. result is
		/// created only when something matches, so it can stay null.
		/// </summary>
		internal static void FindShapes(Slide slide, string tag, string name, ref List<Shape> result)
		{
			for (int i = 1; i <= slide.Shapes.Count; i++)
			{
				try
				{
					FindShapes(slide.Shapes[i], tag, name, ref result);
					continue;
				}
				catch
				{
					continue;
				}
			}
		}

		/// <summary>
		/// Matches by tag or name, descending into groups. When searching for the type marker, a
		/// group tagged as one is added itself and still searched. Other groups with more than 50
		/// items are not searched. A plain shape matches tag against its PROBLEM_TAG or either
		/// version-tip tag, and matches name only when it carries a type tag; a shape matching both
		/// is added twice.
		/// </summary>
		internal static void FindShapes(Shape shape, string tag, string name, ref List<Shape> result)
		{
			try
			{
				if (shape.Type == MsoShapeType.msoGroup)
				{
					bool isTypeMarker = false;
					if (tag == "ProblemTypeMarker")
					{
						try
						{
							if (string.Equals(PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TYPE_TAG), "ProblemTypeMarker"))
							{
								if (result == null)
								{
									result = new List<Shape>();
								}
								result.Add(shape);
								isTypeMarker = true;
							}
						}
						catch
						{
						}
					}
					if (!isTypeMarker && shape.GroupItems.Count > 50)
					{
						return;
					}
					foreach (Shape groupItem in shape.GroupItems)
					{
						FindShapes(groupItem, tag, name, ref result);
					}
					return;
				}
				if (!string.IsNullOrEmpty(tag) && (tag == PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TAG) || tag == PPTTagUtils.GetShapeTag(shape, "PRODUCTVERSIONTIP") || tag == PPTTagUtils.GetShapeTag(shape, "PRODUCTVERSIONTIP3")))
				{
					if (result == null)
					{
						result = new List<Shape>();
					}
					result.Add(shape);
				}
				if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TYPE_TAG)) && name == shape.Name)
				{
					if (result == null)
					{
						result = new List<Shape>();
					}
					result.Add(shape);
				}
			}
			catch
			{
			}
		}
	}
}
