/*
 * Submit wrapper whose Submit property returns the wrapped object as a Submit, or null when it is
 * absent or of another type.
 */
using Newtonsoft.Json;

namespace Rain.Problem
{
	public class Submit16 : SubmitBase16
	{
		[JsonIgnore]
		public Submit Submit
		{
			get
			{
				if (submit != null && (submit is Submit)) return submit as Submit;
				return null;
			}
		}


		public Submit16()
		{
		}

		public Submit16(Submit s) : base(s)
		{
		}
	}
}
