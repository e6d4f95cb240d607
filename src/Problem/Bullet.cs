/*
 * Wraps one PowerPoint shape as an answer bullet of a problem. Whether the bullet is correct is
 * stored as a shape tag and shown through the shape's line weight and fill colour. The Checked
 * setter and ShowCorrectAnswer/HideCorrectAnswer restyle the shape through DrawBullet, while
 * CheckBullet only compares the current styling. Label and the four geometry properties read the
 * live shape unless SetPropertiesForJsonSerialize has cached values, which HideCorrectAnswer does
 * and ShowCorrectAnswer clears. Reading Text or Checked can write to the shape, so even these
 * getters can change the slide.
 */
using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;

namespace Rain.Problem
{
    public class Bullet : BulletBase
    {

        /// <summary>
        /// The wrapped shape, set at construction; every property and drawing method reads or
        /// writes it directly.
        /// </summary>
        private Shape bulletShape;
        /// <summary>
        /// Line weights and fill colours for the correct and wrong looks; DrawBullet writes them
        /// and CheckBullet compares against them, so changing a value here changes both.
        /// </summary>
        static float LINEWEIGHT_CORRECT = (float)(2.0f);
        static float LINEWEIGHT_WRONG = (float)(1.0f);
        static int FILLCOLORRGB_CORRECT = 65280;
        static int FILLCOLORRGB_WRONG = 8421504;

        [Newtonsoft.Json.JsonIgnore]
        public string Text
        {
            // Keeps the bullet to a single character: if the shape holds more, e.g. "AB", the
            // shape's text is cut to "A" and "A" is returned. A shape with no text gives null.
            get
            {
                if (this.bulletShape.TextFrame.HasText == MsoTriState.msoTrue)
                {
                    string text = this.bulletShape.TextFrame.TextRange.Text;
                    if (text.Length > 1)
                    {
                        text = this.bulletShape.TextFrame.TextRange.Text = text.Substring(0, 1);
                    }
                    return text;
                }
                return null;
            }
            // Only the first character is written, so value needs at least one character; an empty
            // string makes Substring throw, and null throws as well.
            set
            {
                this.bulletShape.TextFrame.TextRange.Text = value.Substring(0, 1);
            }
        }

        /// <summary>
        /// 选项的标号
        /// </summary>
        public override string Label
        {
            // The cached label from SetPropertiesForJsonSerialize wins while present; otherwise
            // the live first character of the shape is read, with the trimming side effect of
            // Text. Assignments are discarded.
            get
            {
                if (this._label == null)
                {
                    return Text;
                }
                return this._label;
            }
            set { }
        }

        /// <summary>
        /// 控件宽度
        /// </summary>
        public override float Width
        {
            // Same cache-then-shape rule as Label: a cached width is returned, else the shape's
            // current width, and assignments are discarded. Height, Left and Top below follow the
            // same pattern.
            get
            {
                if (!this._width.HasValue)
                {
                    return this.bulletShape.Width;
                }
                return this._width.Value;
            }
            set { }
        }
        /// <summary>
        /// 控件高度
        /// </summary>
        public override float Height
        {
            get
            {
                if (!this._height.HasValue)
                {
                    return this.bulletShape.Height;
                }
                return this._height.Value;
            }
            set { }
        }
        /// <summary>
        /// 控件左位置
        /// </summary>

        public override float Left
        {
            get
            {
                if (!this._left.HasValue)
                {
                    return this.bulletShape.Left;
                }
                return this._left.Value;
            }
            set { }
        }

        public override float Top
        {
            get
            {
                if (!this._top.HasValue)
                {
                    return this.bulletShape.Top;
                }
                return this._top.Value;
            }
            set { }
        }

        /// <summary>
        /// 是否正确
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool Checked
        {
            // The flag lives in the shape's BULLET_TAG as "Correct" or "Wrong". Any other value,
            // including a missing tag, counts as wrong and the tag is rewritten to "Wrong", so
            // reading normalises the shape.
            get
            {
                string bulletTag = PPTTagUtils.GetShapeTag(this.bulletShape, PPTTagUtils.BULLET_TAG);

                switch (bulletTag)
                {
                    case "Correct":
                        {
                            return true;
                        }
                    case "Wrong":
                        {
                            return false;
                        }
                    default:
                        {
                            PPTTagUtils.SetShapeTag(this.bulletShape, PPTTagUtils.BULLET_TAG, "Wrong", this.IsRainCourseware);
                            return false;
                        }
                }
            }
            // Line and font colours are reset before DrawBullet applies weight and fill, then the
            // choice is recorded in the tag so the getter returns it later.
            set
            {
                this.bulletShape.Line.ForeColor.RGB = 0;//黑色
                this.bulletShape.TextFrame.TextRange.Font.Color.RGB = 16777215;
                DrawBullet(value);
                PPTTagUtils.SetShapeTag(this.bulletShape, PPTTagUtils.BULLET_TAG, value ? "Correct" : "Wrong", this.IsRainCourseware);
            }
        }

        /// <summary>
        /// Serialised only when set; null leaves the property out of the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public List<PPTalk.Shape> Contents { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public Shape Shape
        {
            get { return this.bulletShape; }
        }

        /// <summary>
        /// Tags the shape's PROBLEM_TAG as "ProblemBullet" unless it already is, so later slide
        /// scans can recognise it.
        /// </summary>
        public Bullet(Shape bulletShape, bool isRainCourseware)
        {
            this.IsRainCourseware = isRainCourseware;
            this.bulletShape = bulletShape;
            string bulletTag = PPTTagUtils.GetShapeTag(bulletShape, PPTTagUtils.PROBLEM_TAG);
            if (bulletTag != "ProblemBullet")
            {
                PPTTagUtils.SetShapeTag(bulletShape, PPTTagUtils.PROBLEM_TAG, "ProblemBullet", this.IsRainCourseware);
            }
        }

        /// <summary>
        /// Writes each style property only when it differs from the target, and returns true when
        /// at least one was changed. E.g. a wrong-styled bullet drawn as correct gives true;
        /// drawing it as correct again gives false.
        /// </summary>
        private bool DrawBullet(bool right)
        {
            bool DrawResult = false;
            if (right)
            {
                if (this.bulletShape.Line.Weight != Bullet.LINEWEIGHT_CORRECT)
                {
                    this.bulletShape.Line.Weight = Bullet.LINEWEIGHT_CORRECT; //正确是粗线
                    DrawResult = true;
                }

                if (this.bulletShape.Fill.ForeColor.RGB != Bullet.FILLCOLORRGB_CORRECT)
                {
                    this.bulletShape.Fill.ForeColor.RGB = Bullet.FILLCOLORRGB_CORRECT; //正确是绿色
                    DrawResult = true;
                }
            }
            else
            {
                if (this.bulletShape.Line.Weight != Bullet.LINEWEIGHT_WRONG)
                {
                    this.bulletShape.Line.Weight = Bullet.LINEWEIGHT_WRONG; //非正确是细线
                    DrawResult = true;
                }
                if (this.bulletShape.Fill.ForeColor.RGB != Bullet.FILLCOLORRGB_WRONG)
                {
                    this.bulletShape.Fill.ForeColor.RGB = Bullet.FILLCOLORRGB_WRONG; //非正确是灰色
                    DrawResult = true;
                }
            }
            return DrawResult;

        }
        /// <summary>
        /// 在Slide上显示正确答案
        /// </summary>
        internal void ShowCorrectAnswer()
        {
            // Only bullets tagged correct are restyled; others keep their current look. Clearing
            // the cache afterwards makes Label and geometry read the live shape again.
            if (this.Checked)
            {
                DrawBullet(true);
            }
            if (this._correctAnswerHidden)
            {
                this._correctAnswerHidden = false;
            }
            this.SetPropertiesForJsonSerialize(true);
        }

        private bool _correctAnswerHidden = false;
        /// <summary>
        /// 在Slide上隐藏正确答案
        /// </summary>
        internal void HideCorrectAnswer()
        {
            // Every bullet gets the wrong style so the correct one cannot be told apart. The flag
            // is set only if restyling changed something, and the snapshot freezes the current
            // label and geometry for serialisation.
            if (this.DrawBullet(false))
            {
                this._correctAnswerHidden = true;
            }
            this.SetPropertiesForJsonSerialize(false);
        }

        /// <summary>
        /// Returns true when the shape does not yet match the requested style, i.e. when either the
        /// line weight or the fill colour differs; nothing is changed.
        /// </summary>
        public bool CheckBullet(bool right)
        {
            bool checkResult = false;
            if (right)
            {
                if ((this.bulletShape.Line.Weight != Bullet.LINEWEIGHT_CORRECT) || (this.bulletShape.Fill.ForeColor.RGB != FILLCOLORRGB_CORRECT))
                {
                    checkResult = true;
                }
            }
            else
            {
                if ((this.bulletShape.Line.Weight != Bullet.LINEWEIGHT_WRONG) || (this.bulletShape.Fill.ForeColor.RGB != FILLCOLORRGB_WRONG))
                {
                    checkResult = true;
                }
            }
            return checkResult;
        }

        /// <summary>
        /// With clear true the caches are emptied, so the overridden getters fall back to the
        /// shape. Otherwise the current text, size and position are copied in; copying reads Text,
        /// which may shorten the shape's text.
        /// </summary>
        private void SetPropertiesForJsonSerialize(bool clear = false)
        {
            if (clear)
            {
                this._label = null;
                this._width = null;
                this._height = null;
                this._left = null;
                this._top = null;
            }
            else
            {
                this._label = this.Text;
                this._width = this.bulletShape.Width;
                this._height = this.bulletShape.Height;
                this._left = this.bulletShape.Left;
                this._top = this.bulletShape.Top;
            }
        }
    }
}
