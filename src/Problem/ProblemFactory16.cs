/*
 * Turns a RainProblem into the matching wrapper by switching on its TypeTag.
 */
namespace Rain.Problem
{
	public static class ProblemFactory16
	{
		public static RainProblem16 NewProblem(RainProblem p, bool strict, ref string warningMsg)
		{
			string t = GetProblemTypeTag(p);
			RainProblem16 ret = null;
			// A null problem gives the empty tag, and an empty or unrecognised tag matches no
			// case, so null is returned.
			switch (t)
			{
				case "MultipleChoice":
					// The tag alone picks the wrapper; if the object is not of the cast type, the
					// as-cast hands null to the constructor.
					ret = new MultipleChoiceSA16(p as MultipleChoiceSA);
					break;

				case "MultipleChoiceMA":
					ret = new MultipleChoiceMA16(p as MultipleChoiceMA);
					break;

				case "Polling":
					ret = new Polling16(p as Polling);
					break;

				case "ShortAnswer":
					ret = new SubjectiveQuestion16(p as SubjectiveQuestion);
					break;

				case "FillBlank":
					ret = new FillBlank16(p as FillBlank);
					break;
			}
			return ret;
		}

		private static string GetProblemTypeTag(RainProblem p)
		{
			string ret = "";
			if (p != null) ret = p.TypeTag;
			return ret;
		}
	}
}
