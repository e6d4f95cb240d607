/*
 * Wraps the PowerPoint shape that serves as a problem's submit button, exposing its text and
 * geometry through SubmitBase. The geometry getters read the live shape unless
 * SetPropertiesForJsonSerialize has stored a snapshot in _width, _height, _left and _top; that
 * snapshot then wins. Calling it with clear set returns the getters to live reads. The geometry
 * setters ignore their value, so size and position come only from the shape or the snapshot.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Problem
{
    public class Submit : SubmitBase
    {
        #region Fields

        /// <summary>
        /// The wrapped shape; it may be null, and every accessor allows for that.
        /// </summary>
        PPT.Shape submitShape;
        #endregion

        #region Attributes

        /// <summary>
        /// Returns null when there is no shape, the frame holds no text, or the interop call
        /// throws.
        /// </summary>
        [JsonIgnore]
        public override string Text
        {
            get
            {
                try
                {
                    if (this.submitShape != null && this.submitShape.TextFrame.HasText == MsoTriState.msoTrue)
                    {
                        return this.submitShape.TextFrame.TextRange.Text;
                    }
                }
                catch { }
                return null;
            }

            // Keeps only the first character: "Submit" is written as "S". A null or empty value
            // throws inside the try and leaves the shape's text as it was.
            set
            {
                try
                {
                    if (this.submitShape != null)
                    {
                        this.submitShape.TextFrame.TextRange.Text = value.Substring(0, 1);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// A stored snapshot value wins over the live shape. If the shape is null or interop fails,
        /// 0 is returned. Height, Left and Top follow the same pattern.
        /// </summary>
        public override float Width
        {
            get
            {
                try
                {
                    if (_width == null)
                        return this.submitShape.Width;
                    return _width.Value;
                }
                catch
                {
                    return 0f;
                }
            }

            // Assignments are ignored; the value comes only from the snapshot or the shape.
            set
            {
            }
        }

        public override float Height
        {
            get
            {
                try
                {
                    if (_height == null)
                        return this.submitShape.Height;
                    return _height.Value;
                }
                catch
                {
                    return 0f;
                }
            }

            set
            {
            }
        }

        public override float Left
        {
            get
            {
                try
                {
                    if (_left == null)
                        return this.submitShape.Left;
                    return _left.Value;
                }
                catch
                {
                    return 0f;
                }
            }

            set
            {
            }
        }

        public override float Top
        {
            get
            {
                try
                {
                    if (_top == null)
                        return this.submitShape.Top;
                    return _top.Value;
                }
                catch
                {
                    return 0f;
                }
            }

            set
            {
            }
        }

        [JsonIgnore]
        public PPT.Shape Shape
        {
            get
            {
                return this.submitShape;
            }
        }
        #endregion

        #region Public Methods
        public Submit(PPT.Shape submitShape)
        {
            this.submitShape = submitShape;
        }

        /// <summary>
        /// All four values are read in one try, so a failure on any of them sets all four to 0
        /// rather than mixing live and captured values. After a call with clear set, the getters
        /// read the shape again.
        /// </summary>
        public override void SetPropertiesForJsonSerialize(bool clear = false)
        {
            if (clear)
            {
                _width = null;
                _height = null;
                _left = null;
                _top = null;
                return;
            }

            try
            {
                _width = this.submitShape.Width;
                _height = this.submitShape.Height;
                _left = this.submitShape.Left;
                _top = this.submitShape.Top;
            }
            catch
            {
                _width = 0f;
                _height = 0f;
                _left = 0f;
                _top = 0f;
            }
        }
        #endregion
    }
}
