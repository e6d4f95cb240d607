/*
 * Subclasses of the PPTalk Cards, Shape16 and Slide models that keep the base behavior but mark
 * the visual members with JsonIgnore, so JSON output of these types leaves them out. The hidden
 * members are masters, fonts, fill, line, shadow, shape effects, background, slide effect, and
 * click and effect counts. Each override only forwards to the base member. Slide.Shapes wraps
 * every shape in this namespace's Shape16, so shapes serialized through a slide also drop their
 * fill, line, shadow and effects.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain.PPTalk.Text
{
    /// <summary>
    /// Built from a live presentation through the base constructor; only the JSON view of masters
    /// and fonts differs from the base class.
    /// </summary>
    public class Cards : Rain.PPTalk.Cards
    {
        [JsonIgnore]
        public override List<Master> Masters
        {
            get
            {
                return base.Masters;
            }
        }

        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public override List<Rain.CustomFont> Fonts
        {
            get
            {
                return base.Fonts;
            }
            set
            {
                base.Fonts = value;
            }
        }

        public Cards(PowerPoint.Presentation Pres) : base(Pres)
        {
        }
    }

    /// <summary>
    /// Keeps both a parameterless constructor and a wrapping one; Slide.Shapes below uses the
    /// wrapping form for each shape.
    /// </summary>
    public class Shape16 : Rain.PPTalk.Shape16
    {
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public override Fill16 Fill
        {
            get
            {
                return base.Fill;
            }
            set
            {
                base.Fill = value;
            }
        }

        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public override Border16 Line
        {
            get
            {
                return base.Line;
            }
            set
            {
                base.Line = value;
            }
        }

        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public override Shadow16 Shadow
        {
            get
            {
                return base.Shadow;
            }
            set
            {
                base.Shadow = value;
            }
        }

        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public override List<ShapeEffect16> ShapeEffects
        {
            get
            {
                return base.ShapeEffects;
            }
        }

        public Shape16()
        {
        }

        public Shape16(Shape s) : base(s)
        {
        }
    }

    public class Slide : Rain.PPTalk.Slide
    {
        /// <summary>
        /// Builds a new list on every read, so adding to or removing from the result does not
        /// change the slide's shapes; a null or empty shape collection gives an empty list, not
        /// null.
        /// </summary>
        public override IList<Rain.PPTalk.Shape16> Shapes
        {
            get
            {
                List<Rain.PPTalk.Shape16> result = new List<Rain.PPTalk.Shape16>();
                if (shapes != null && shapes.Count > 0)
                {
                    // Each element is wrapped in the Shape16 of this namespace rather than the
                    // base one, which keeps the visual shape members out of the slide's JSON.
                    foreach (Shape shape in shapes)
                    {
                        result.Add(new Shape16(shape));
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Master and layout indexes stay out of the JSON, just as Cards.Masters does.
        /// </summary>
        [JsonIgnore]
        [DefaultValue(-1)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public override int MasterIndex
        {
            get
            {
                return base.MasterIndex;
            }
            set
            {
                base.MasterIndex = value;
            }
        }

        [JsonIgnore]
        [DefaultValue(-1)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public override int LayoutIndex
        {
            get
            {
                return base.LayoutIndex;
            }
            set
            {
                base.LayoutIndex = value;
            }
        }

        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public override List<Hyperlink16> HyperLinks
        {
            get
            {
                return base.HyperLinks;
            }
        }

        [JsonIgnore]
        public override Background Background
        {
            get
            {
                return base.Background;
            }
            set
            {
                base.Background = value;
            }
        }

        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public override SlideEffect SlideEffect
        {
            get
            {
                return base.SlideEffect;
            }
            set
            {
                base.SlideEffect = value;
            }
        }

        [JsonIgnore]
        public override int ClickCount
        {
            get
            {
                return base.ClickCount;
            }
            set
            {
                base.ClickCount = value;
            }
        }

        [JsonIgnore]
        public override int EffectCount
        {
            get
            {
                return base.EffectCount;
            }
            set
            {
                base.EffectCount = value;
            }
        }

        /// <summary>
        /// Passes the PowerPoint slide and the owning cards object to the base constructor
        /// unchanged.
        /// </summary>
        public Slide(PowerPoint.Slide pptSlide, Rain.PPTalk.Cards cards) : base(pptSlide, cards)
        {
        }
    }
}
