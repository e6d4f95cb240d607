/*
 * Two thin wrappers extend MultipleChoice16, one for single-answer multiple choice and one for
 * polling. Each forwards building, bullet adjustment and answer or tip edits to the wrapped
 * _problem, but only when that problem is of the matching type. Otherwise each call does nothing,
 * and AdjustBullets returns 0. Each class keeps its own _building flag so that BuildProblem cannot
 * re-enter itself.
 */
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using RainData.Properties;
using System.Collections.Generic;

namespace Rain.Problem
{
	public class MultipleChoiceSA16 : MultipleChoice16
	{
		/// <summary>
		/// True only while BuildProblem runs; a nested call that reaches this wrapper during that
		/// time returns at once instead of building again.
		/// </summary>
		bool _building = false;

		public MultipleChoiceSA16()
		{
		}

		public MultipleChoiceSA16(MultipleChoiceSA p) : base(p as MultipleChoice)
		{
		}


		public override void BuildProblem(bool strict, ref List<string> warningMsg)
		{
			if (_building) return;
			_building = true;
			try
			{
				if (_problem != null && _problem is MultipleChoiceSA) (_problem as MultipleChoiceSA).BuildProblem(strict, ref warningMsg);
			}
			finally
			{
				// Reset in finally so that an exception from the wrapped build does not leave the
				// flag set and block every later build.
				_building = false;
			}
		}

		public override int AdjustBullets(bool strict, List<Shape> bulletShapes, ref List<string> warningMsg)
		{
			if (_problem != null && _problem is MultipleChoiceSA) return (_problem as MultipleChoiceSA).AdjustBullets(strict, bulletShapes, ref warningMsg);
			else return 0;
		}

		public void ModifyAnswer(string answer)
		{
			if (_problem != null && _problem is MultipleChoiceSA) (_problem as MultipleChoiceSA).ModifyAnswer(answer);
		}
	}


	public class Polling16 : MultipleChoice16
	{
		bool _building = false;

		[JsonIgnore]
		public override string DefaultBodyText
		{
			get => Resources.String_RAINPROBLEM_BODY_POLLING_TEXT;
		}

		public bool IsAnonymous
		{
			// False when there is no wrapped problem or it is not a Polling; otherwise the
			// Polling's own flag.
			get => !(_problem == null || (!(_problem is Polling))) && (_problem as Polling).IsAnonymous;
			set
			{
				if (_problem != null && (_problem is Polling)) (_problem as Polling).IsAnonymous = value;
			}
		}

		public Polling16()
		{
		}

		public Polling16(Polling p) : base(p as MultipleChoice)
		{
		}


		public void SetBulletShapeSingle(bool state)
		{
			if (_problem != null && _problem is Polling) (_problem as Polling).SetBulletShapeSingle(state);
		}

		public override int AdjustBullets(bool strict, List<Shape> bulletShapes, ref List<string> warningMsg)
		{
			if (_problem != null && _problem is Polling) return (_problem as Polling).AdjustBullets(strict, bulletShapes, ref warningMsg);
			else return 0;
		}

		public void SetAnswerTip(int num)
		{
			if (_problem != null && _problem is Polling) (_problem as Polling).SetAnswerTip(num);
		}

		public override void BuildProblem(bool strict, ref List<string> warningMsg)
		{
			if (_building) return;
			_building = true;
			try
			{
				if (_problem != null && _problem is Polling) (_problem as Polling).BuildProblem(strict, ref warningMsg);
			}
			finally
			{
				_building = false;
			}
		}
	}
}
