/*
 * Wrapper for subjective questions that always reports an empty answer, supplies its own body and
 * submit texts, and forwards voice permission and building to a wrapped SubjectiveQuestion.
 */
using Newtonsoft.Json;
using RainData.Properties;
using System.Collections.Generic;

namespace Rain.Problem
{
	public class SubjectiveQuestion16 : PPTProblem16
	{
		bool _building = false;

		public override string Answer
		{
			// Always empty, whatever the wrapped problem holds.
			get => "";
		}

		public bool VoiceAllowed
		{
			get
			{
				return _problem != null && (_problem is SubjectiveQuestion) && (_problem as SubjectiveQuestion).VoiceAllowed;
			}
			set
			{
				if (_problem != null && (_problem is SubjectiveQuestion)) (_problem as SubjectiveQuestion).VoiceAllowed = value;
			}
		}

		[JsonIgnore]
		public override string DefaultBodyText
		{
			// Returns the resource even when a problem is wrapped, unlike the base property, which
			// asks the problem first.
			get => Resources.String_RAINPROBLEM_BODY_SUBJECTIVEQUESTION_TEXT;
		}

		[JsonIgnore]
		public override string SubmitText
		{
			get => Resources.String_RAINPROBLEM_SUBMIT_SUBJECTIVEQUESTION_TEXT;
		}

		public SubjectiveQuestion16() : base()
		{
		}

		public SubjectiveQuestion16(SubjectiveQuestion p) : base(p)
		{
		}


		public override void BuildProblem(bool strict, ref List<string> warningMsg)
		{
			// Reentry guard as in the other wrappers: a nested call during a build returns at
			// once.
			if (_building) return;
			_building = true;
			try
			{
				if (_problem != null && (_problem is SubjectiveQuestion)) (_problem as SubjectiveQuestion).BuildProblem(strict, ref warningMsg);
			}
			finally
			{
				_building = false;
			}
		}
	}
}
