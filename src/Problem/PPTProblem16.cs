/*
 * Adds slide-oriented operations to the problem adapter for problems backed by a PPTProblem:
 * building slides from several question sources, reading score and remark values back from a
 * slide, placing items and relocating shapes. Each method checks that the wrapped _problem is a
 * PPTProblem and forwards to it. When it is not, the call does nothing or returns a neutral value
 * such as -1, false, null or the unchanged top. RemarkRich overrides the base getter so that a
 * rich remark board gets the more specific RemarkRichBoard16 wrapper.
 */
using Newtonsoft.Json;
using Rain.PPTalk;
using Rain.PaperGenerateTool;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Office.Interop.PowerPoint;

namespace Rain.Problem
{
	public abstract class PPTProblem16 : RainProblem16
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Include)]
		public override RemarkRichBoardBase16 RemarkRich
		{
			get
			{
				if (!(_problem == null || (_problem.RemarkRich == null)))
				{
					// The cached wrapper is rebuilt only when the problem now holds a different
					// remark object than the one it wraps, so repeated reads return the same
					// wrapper instance.
					if (_remarkRichBoardBase == null || (_remarkRichBoardBase.RemarkRichBoardBase != _problem.RemarkRich))
					{
						// A RemarkRichBoard is wrapped as RemarkRichBoard16, and any other remark
						// board as the plain base wrapper.
						if (_problem.RemarkRich is RemarkRichBoard) _remarkRichBoardBase = new RemarkRichBoard16(_problem.RemarkRich as RemarkRichBoard);
						else _remarkRichBoardBase = new RemarkRichBoardBase16(_problem.RemarkRich);
					}
				}
				else _remarkRichBoardBase = null;
				return _remarkRichBoardBase;
			}
			set
			{
				// Writing goes through the base setter, which stores the wrapper and pushes its
				// inner board to the problem; the next read finds that same board by reference and
				// keeps the wrapper it was given.
				base.RemarkRich = value;
			}
		}

		public PPTProblem16() : base()
		{
		}
		public PPTProblem16(PPTProblem p) : base(p)
		{
		}



		public void BuildRemark()
		{
			if (_problem != null && _problem is PPTProblem) (_problem as PPTProblem).BuildRemark();
		}

		public virtual void NewProblemSlide(Rain.PaperGenerateTool.Question question, Microsoft.Office.Interop.PowerPoint.Slide shapeSlide)
		{
			if (_problem != null && _problem is PPTProblem) (_problem as PPTProblem).NewProblemSlide(question, shapeSlide);
		}

		public virtual void NewProblemSlide(Rain.PaperGenerateTool.Question question, Rain.PaperGenerateTool.HtmlParseResult htmlRes)
		{
			if (_problem != null && _problem is PPTProblem) (_problem as PPTProblem).NewProblemSlide(question, htmlRes);
		}

		public virtual void NewProblemSlide(LibQuestion question, Rain.HtmlParseResult htmlRes)
		{
			if (_problem != null && _problem is PPTProblem) (_problem as PPTProblem).NewProblemSlide(question, htmlRes);
		}

		public virtual void NewProblemSlide(Rain.CardsAI.Question question)
		{
			if (_problem != null && _problem is PPTProblem) (_problem as PPTProblem).NewProblemSlide(question);
		}

		public virtual void CheckTypeMarker()
		{
			if (_problem != null && _problem is PPTProblem) (_problem as PPTProblem).CheckTypeMarker();
		}

		public float GetScoreFromSlide()
		{
			// -1 marks that no score could be read because there is no PPTProblem behind this
			// wrapper.
			float ret = -1f;
			if (_problem != null && _problem is PPTProblem) ret = (_problem as PPTProblem).GetScoreFromSlide();
			return ret;
		}

		public float GetHalfScoreFromSlide()
		{
			float ret = -1f;
			if (_problem != null && _problem is PPTProblem) ret = (_problem as PPTProblem).GetHalfScoreFromSlide();
			return ret;
		}

		public bool GetHasRemarkFromSlide()
		{
			bool ret = false;
			if (_problem != null && _problem is PPTProblem) ret = (_problem as PPTProblem).GetHasRemarkFromSlide();
			return ret;
		}

		public string GetRemarkFromSlide()
		{
			string ret = null;
			if (_problem != null && _problem is PPTProblem) ret = (_problem as PPTProblem).GetRemarkFromSlide();
			return ret;
		}

		public void AddItem(string content, Rain.PaperGenerateTool.HtmlParseResult htmlRes, float left, float top, float width, float height, string tag, System.Drawing.Color fontColor)
		{
			if (_problem != null && _problem is PPTProblem) (_problem as PPTProblem).AddItem(content, htmlRes, left, top, width, height, tag, fontColor);
		}

		public void AddItem(string content, Rain.HtmlParseResult htmlRes, float left, float top, float width, float height, string tag, System.Drawing.Color fontColor)
		{
			if (_problem != null && _problem is PPTProblem) (_problem as PPTProblem).AddItem(content, htmlRes, left, top, width, height, tag, fontColor);
		}

		public virtual float RelocateShapes(List<Microsoft.Office.Interop.PowerPoint.Shape> shapeList, float lineH, ref float fontSize, float designH, float designW, float left, float top, List<int> newLineShapeIndexes = null)
		{
			if (_problem != null && _problem is PPTProblem) return (_problem as PPTProblem).RelocateShapes(shapeList, lineH, ref fontSize, designH, designW, left, top, newLineShapeIndexes);
			// Without a PPTProblem nothing is moved, fontSize keeps the caller's value and the
			// given top comes back unchanged.
			return top;
		}

		public List<Microsoft.Office.Interop.PowerPoint.Shape> GetRemarkShapes()
		{
			if (_problem != null && _problem is PPTProblem) return (_problem as PPTProblem).GetRemarkShapes();
			return null;
		}

		public List<Microsoft.Office.Interop.PowerPoint.Shape> GetRemarkRich()
		{
			if (_problem != null && _problem is PPTProblem) return (_problem as PPTProblem).GetRemarkRich();
			return null;
		}
	}
}
