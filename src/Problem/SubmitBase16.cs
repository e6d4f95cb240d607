/*
 * Wrapper for a submit area's text and geometry. With a wrapped SubmitBase every property reads
 * and writes it; without one, the values live in local nullable fields.
 */
using Newtonsoft.Json;

namespace Rain.Problem
{
	public class SubmitBase16
	{
		/// <summary>
		/// Set by the SubmitBase constructor; when null, the fields below hold the values instead.
		/// </summary>
		protected SubmitBase submit = null;
		protected string _text = null;
		protected float? _width = null;
		protected float? _height = null;
		protected float? _top = null;
		protected float? _left = null;

		[JsonIgnore]
		public virtual string Text
		{
			get
			{
				if (submit != null) return submit.Text;
				return _text;
			}
			set
			{
				if (submit != null) submit.Text = value;
				else _text = value;
			}
		}

		public virtual float Width
		{
			get
			{
				if (submit != null) return submit.Width;
				// An unset local width reads as 0; Height, Left and Top follow the same rule, and
				// Text reads as null.
				if (_width.HasValue) return _width.Value;
				return 0f;
			}
			set
			{
				if (submit != null) submit.Width = value;
				else _width = value;
			}
		}

		public virtual float Height
		{
			get
			{
				if (submit != null) return submit.Height;
				if (_height.HasValue) return _height.Value;
				return 0f;
			}
			set
			{
				if (submit != null) submit.Height = value;
				else _height = value;
			}
		}

		public virtual float Left
		{
			get
			{
				if (submit != null) return submit.Left;
				if (_left.HasValue) return _left.Value;
				return 0f;
			}
			set
			{
				if (submit != null) submit.Left = value;
				else _left = value;
			}
		}

		public virtual float Top
		{
			get
			{
				if (submit != null) return submit.Top;
				if (_top.HasValue) return _top.Value;
				return 0f;
			}
			set
			{
				if (submit != null) submit.Top = value;
				else _top = value;
			}
		}

		[JsonIgnore]
		public SubmitBase SubmitBase
		{
			get => submit;
		}

		public SubmitBase16()
		{
		}

		public SubmitBase16(SubmitBase s)
		{
			submit = s;
		}


		public virtual void SetPropertiesForJsonSerialize(bool clear = false)
		{
			// Does nothing when no submit is wrapped.
			if (submit != null) submit.SetPropertiesForJsonSerialize(clear);
		}
	}
}
