/*
 * Wrapper classes whose names end in 16 hold a reference to a model object (shape, board,
 * paragraph, line, text run, fill, border, shadow) and expose its members as properties that
 * Newtonsoft.Json serializes. Each getter forwards to the wrapped object and falls back to "", 0,
 * false or null when there is none, and each setter writes through only when an object is wrapped.
 * Nested single objects are served through a cached wrapper that is rebuilt when the wrapped
 * reference changes. Collections are rebuilt as fresh wrapper lists on every read. [JsonIgnore]
 * keeps the raw model objects out of the JSON, and NullValueHandling.Ignore drops null-valued
 * members.
 */
using Newtonsoft.Json;
using Rain;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Rain.PPTalk
{
    #region class Shape16
    /// <summary>
    /// Adds the members that exist only on Shape to the common ShapeBase16 members. It reaches them
    /// by casting the inherited _shapeBase field.
    /// </summary>
    public class Shape16 : ShapeBase16
    {
        /// <summary>
        /// Cached child wrappers. Each getter reuses its cache while the cache still wraps the
        /// Shape's current child object.
        /// </summary>
        private Fill16 _fill;
        private Border16 _line;
        private Shadow16 _shadow;

        public Shape16() : base() { }
        public Shape16(Shape s) : base(s) { }
        [JsonIgnore]
        public Shape Shape
        {
            get
            {
                // The is test is false for null as well, so a wrapped ShapeBase that is not a
                // Shape gives null here. Every Shape-only property below then takes its empty
                // value.
                if (_shapeBase != null && _shapeBase is Shape)
                {
                    return _shapeBase as Shape;
                }
                else
                {
                    return null;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string TagID
        {
            get
            {
                // Null when there is no Shape, and NullValueHandling.Ignore then leaves TagID out
                // of the JSON entirely.
                return Shape == null ? null : Shape.TagID;
            }
            set
            {
                if (Shape != null)
                {
                    Shape.TagID = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public virtual Fill16 Fill
        {
            get
            {
                if (Shape != null && Shape.Fill != null)
                {
                    // Rebuilds the wrapper when there is none or when Shape.Fill has been
                    // replaced. For example, after code assigns a new Fill to the Shape, the next
                    // read returns a new Fill16 around it, not the stale one.
                    if (_fill == null || _fill.Fill != Shape.Fill)
                    {
                        _fill = new Fill16(Shape.Fill);
                    }
                }
                else
                {
                    // Clearing the cache here means a later read after the Shape regains a fill
                    // builds a wrapper for that new fill.
                    _fill = null;
                }
                return _fill;
            }
            set
            {
                if (Shape != null)
                {
                    // The setter keeps the wrapper and pushes its inner Fill into the Shape. A
                    // Fill16 made with the parameterless constructor wraps null, so assigning it
                    // clears Shape.Fill.
                    _fill = value;
                    if (_fill != null)
                    {
                        Shape.Fill = _fill.Fill;
                    }
                    else
                    {
                        Shape.Fill = null;
                    }
                }
                else
                {
                    // With no Shape to write to, the assigned value is discarded and the cache is
                    // emptied.
                    _fill = null;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public virtual Border16 Line
        {
            get
            {
                if (Shape != null && Shape.Line != null)
                {
                    // Same caching rule as Fill, keyed on the Border that the cached Border16
                    // wraps.
                    if (_line == null || _line.Border != Shape.Line)
                    {
                        _line = new Border16(Shape.Line);
                    }
                }
                else
                {
                    _line = null;
                }
                return _line;
            }
            set
            {
                if (Shape != null)
                {
                    // Assigning a Border16 replaces the Shape's Line with that wrapper's Border,
                    // and assigning null removes the Shape's line.
                    _line = value;
                    if (_line != null)
                    {
                        Shape.Line = _line.Border;
                    }
                    else
                    {
                        Shape.Line = null;
                    }

                }
                else
                {
                    _line = null;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public virtual Shadow16 Shadow
        {
            get
            {
                if (Shape != null && Shape.Shadow != null)
                {
                    // Same caching rule as Fill, keyed on the Shadow that the cached Shadow16
                    // wraps.
                    if (_shadow == null || _shadow.Shadow != Shape.Shadow)
                    {
                        _shadow = new Shadow16(Shape.Shadow);
                    }
                }
                else
                {
                    _shadow = null;
                }
                return _shadow;
            }
            set
            {
                if (Shape != null)
                {
                    // Like Fill and Line, the assigned wrapper's inner Shadow becomes the Shape's
                    // shadow, and null removes it.
                    _shadow = value;
                    if (_shadow != null)
                    {
                        Shape.Shadow = _shadow.Shadow;
                    }
                    else
                    {
                        Shape.Shadow = null;
                    }
                }
                else
                {
                    _shadow = null;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ShapeType
        {
            get
            {
                // Nullable, so an unset shape type or a missing Shape is left out of the JSON
                // rather than written as 0.
                return Shape == null ? null : Shape.ShapeType;
            }
            set
            {
                if (Shape != null)
                {
                    Shape.ShapeType = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Orientation
        {
            get
            {
                return Shape == null ? null : Shape.Orientation;
            }
            set
            {
                if (Shape != null)
                {
                    Shape.Orientation = value;
                }
            }
        }

        /// <summary>
        /// Read-only, so JSON deserialization cannot set effects through this property.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public virtual List<ShapeEffect16> ShapeEffects
        {
            get
            {
                // Null when there is no Shape or no effect list, which drops the key from the
                // JSON. An existing but empty list gives an empty list, so the key is written as
                // [].
                List<ShapeEffect16> se = null;
                if (Shape != null && Shape.ShapeEffects != null)
                {
                    // A new list is built on every read, so adding or removing items in the
                    // returned list leaves Shape.ShapeEffects unchanged.
                    se = new List<ShapeEffect16>();
                    if (Shape.ShapeEffects.Count > 0)
                    {
                        foreach (ShapeEffect s in Shape.ShapeEffects)
                        {
                            se.Add(new ShapeEffect16(s));
                        }
                    }
                }
                return se;
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Paragraph16> Paragraphs
        {
            get
            {
                // Follows the same null-versus-empty rule as ShapeEffects. Each Paragraph is
                // wrapped in a fresh Paragraph16 on every read.
                List<Paragraph16> ps = null;
                if (Shape != null && Shape.Paragraphs != null)
                {
                    ps = new List<Paragraph16>();
                    if (Shape.Paragraphs.Count > 0)
                    {
                        foreach (Paragraph t in Shape.Paragraphs)
                        {
                            ps.Add(new Paragraph16(t));
                        }
                    }
                }
                return ps;
            }
        }
    }
    #endregion

    #region class Line16
    /// <summary>
    /// Wraps one Line of a paragraph: its bounds, HTML, alignment and text runs.
    /// </summary>
    public class Line16
    {
        private Line _line;

        public Line16()
        { }

        public Line16(Line l)
        {
            _line = l;
        }
        [JsonIgnore]
        public Line Line
        {
            get
            {
                return _line;
            }
        }

        private Bound16 _bound;
        /// <summary>
        /// Bound is serialized even when null, because it has no NullValueHandling attribute.
        /// </summary>
        public Bound16 Bound
        {
            get
            {
                if (_line != null && _line.Bound != null)
                {
                    // The cached Bound16 is reused while it wraps the Line's current Bound and is
                    // rebuilt once that Bound is replaced.
                    if (_bound == null || _bound.Bound != _line.Bound)
                    {
                        _bound = new Bound16(_line.Bound);
                    }
                }
                else
                {
                    _bound = null;
                }
                return _bound;
            }
            set
            {
                if (_line != null)
                {
                    // Writes the wrapper's inner Bound into the Line, or clears it when null is
                    // assigned.
                    _bound = value;
                    if (_bound != null)
                    {
                        _line.Bound = _bound.Bound;
                    }
                    else
                    {
                        _line.Bound = null;
                    }
                }
                else
                {
                    _bound = null;
                }
            }
        }

        public string Html
        {
            get
            {
                // Returns "" rather than null when no Line is wrapped, so Html is always present
                // in the JSON.
                return _line == null ? "" : _line.Html;
            }
            set
            {
                if (_line != null)
                {
                    _line.Html = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string TextAlign
        {
            get
            {
                return _line == null ? null : _line.TextAlign;
            }
            set
            {
                if (_line != null)
                {
                    _line.TextAlign = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<TextInfo16> Texts
        {
            get
            {
                List<TextInfo16> tis = null;
                // Unlike the other list properties, an empty Texts list also yields null here.
                // Empty runs are therefore omitted from the JSON, not written as [].
                if (_line != null && _line.Texts != null && _line.Texts.Count > 0)
                {
                    tis = new List<TextInfo16>();
                    // Each TextInfo is wrapped freshly on every read, so the returned list does
                    // not track later changes to _line.Texts.
                    foreach (TextInfo t in _line.Texts)
                    {
                        tis.Add(new TextInfo16(t));
                    }
                }
                return tis;
            }
        }





    }
    #endregion

    #region class TextInfo16
    /// <summary>
    /// Wraps one text run of a line: its string and its font.
    /// </summary>
    public class TextInfo16
    {
        private TextInfo _textInfo;
        /// <summary>
        /// Cached font wrapper, reused while it still wraps _textInfo.Font.
        /// </summary>
        private FontEx16 _font;

        public TextInfo16()
        { }

        public TextInfo16(TextInfo ti)
        {
            _textInfo = ti;
        }
        public string Text
        {
            get
            {
                // Gives "" when no TextInfo is wrapped, so Text is always written to the JSON.
                return _textInfo == null ? "" : _textInfo.Text;
            }
            set
            {
                if (_textInfo != null)
                {
                    _textInfo.Text = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FontEx16 Font
        {
            get
            {
                if (_textInfo != null && _textInfo.Font != null)
                {
                    // Rebuilds the cached FontEx16 when there is none or when the run's Font
                    // object has been replaced.
                    if (_font == null || _font.FontEx != _textInfo.Font)
                    {
                        _font = new FontEx16(_textInfo.Font);
                    }
                }
                else
                {
                    _font = null;
                }
                return _font;
            }
            set
            {
                if (_textInfo != null)
                {
                    // Assigning a FontEx16 installs its inner FontEx on the run, and assigning
                    // null removes the run's font.
                    _font = value;
                    if (_font != null)
                    {
                        _textInfo.Font = _font.FontEx;
                    }
                    else
                    {
                        _textInfo.Font = null;
                    }
                }
                else
                {
                    _font = null;
                }
            }
        }




    }
    #endregion

    #region class Fill16
    /// <summary>
    /// Wraps a Fill. The JSON names of its properties are the property names as spelled here.
    /// </summary>
    public class Fill16
    {
        Fill _fill;

        public Fill16()
        { }

        public Fill16(Fill f)
        {
            _fill = f;
        }
        [JsonIgnore]
        public Fill Fill { get { return _fill; } }
        public string BackColor
        {
            get
            {
                return _fill == null ? "" : _fill.BackColor;
            }
            set
            {
                if (_fill != null)
                {
                    _fill.BackColor = value;
                }
            }
        }

        public float Transparency
        {
            get
            {
                // A missing Fill reads as transparency 0, indistinguishable from a real fill with
                // 0 transparency.
                return _fill == null ? 0 : _fill.Transparency;
            }
            set
            {
                if (_fill != null)
                {
                    _fill.Transparency = value;
                }
            }
        }

        /// <summary>
        /// The JSON key is taken from this property name as spelled, "Visble", while it forwards to
        /// Fill.Visible.
        /// </summary>
        public bool Visble
        {
            get
            {
                return _fill == null ? false : _fill.Visible;
            }
            set
            {
                if (_fill != null)
                {
                    _fill.Visible = value;
                }
            }
        }

        /// <summary>
        /// Compares the three exposed values, not the wrapped references, with exact float
        /// equality. For example, two Fill16 objects without a Fill both read false, "" and 0, so
        /// they compare equal.
        /// </summary>
        public bool Equals(Fill16 other)
        {
            if (other == null)
            {
                return false;
            }
            return this.Visble == other.Visble && this.BackColor == other.BackColor && this.Transparency == other.Transparency;
        }

    }
    #endregion

    #region class Border16
    /// <summary>
    /// Wraps a Border (line style). It has no equality member of its own.
    /// </summary>
    public class Border16
    {
        private Border _border;
        public Border16()
        { }
        public Border16(Border b)
        {
            _border = b;
        }

        [JsonIgnore]
        public Border Border
        {
            get
            {
                return _border;
            }
        }

        public string DashStyle
        {
            get
            {
                // Every Border16 getter falls back to "", false or 0 when no Border is wrapped, so
                // a missing border serializes as an empty-looking border, not as an absent one.
                return _border == null ? "" : _border.DashStyle;
            }
            set
            {
                if (_border != null)
                {
                    _border.DashStyle = value;
                }
            }
        }

        public string BackColor
        {
            get
            {
                return _border == null ? "" : _border.BackColor;
            }
            set
            {
                if (_border != null)
                {
                    _border.BackColor = value;
                }
            }
        }

        /// <summary>
        /// Serialized under the key "Visble", forwarding to Border.Visible.
        /// </summary>
        public bool Visble
        {
            get
            {
                return _border == null ? false : _border.Visible;
            }
            set
            {
                if (_border != null)
                {
                    _border.Visible = value;
                }
            }
        }

        /// <summary>
        /// Line thickness as a float; 0 when no Border is wrapped.
        /// </summary>
        public float Weight
        {
            get
            {
                return _border == null ? 0 : _border.Weight;
            }
            set
            {
                if (_border != null)
                {
                    _border.Weight = value;
                }
            }
        }
    }
    #endregion

    #region class Shadow16
    /// <summary>
    /// Wraps a Shadow and compares by value through IEquatable.
    /// </summary>
    public class Shadow16 : IEquatable<Shadow16>
    {
        Shadow _shadow;

        public Shadow16()
        { }

        public Shadow16(Shadow s)
        {
            _shadow = s;
        }

        [JsonIgnore]
        public Shadow Shadow
        {
            get
            {
                return _shadow;
            }
        }

        public string ForeColor
        {
            get
            {
                // ForeColor, Style and the three floats fall back to "" or 0 without a wrapped
                // Shadow.
                return _shadow == null ? "" : _shadow.ForeColor;
            }
            set
            {
                if (_shadow != null)
                {
                    _shadow.ForeColor = value;
                }
            }
        }

        public float OffsetX
        {
            get
            {
                return _shadow == null ? 0 : _shadow.OffsetX;
            }
            set
            {
                if (_shadow != null)
                {
                    _shadow.OffsetX = value;
                }
            }
        }

        public float OffsetY
        {
            get
            {
                return _shadow == null ? 0 : _shadow.OffsetY;
            }
            set
            {
                if (_shadow != null)
                {
                    _shadow.OffsetY = value;
                }
            }
        }

        public float Blur
        {
            get
            {
                return _shadow == null ? 0 : _shadow.Blur;
            }
            set
            {
                if (_shadow != null)
                {
                    _shadow.Blur = value;
                }
            }
        }

        public string Style
        {
            get
            {
                return _shadow == null ? "" : _shadow.Style;
            }
            set
            {
                if (_shadow != null)
                {
                    _shadow.Style = value;
                }
            }
        }

        /// <summary>
        /// Compares Style, ForeColor, Blur and both offsets with exact equality. Two wrappers of
        /// different Shadow objects with the same values are equal, and two empty wrappers are
        /// equal as well.
        /// </summary>
        public bool Equals(Shadow16 other)
        {
            if (other == null)
            {
                return false;
            }
            return this.Style == other.Style && this.ForeColor == other.ForeColor
                && this.Blur == other.Blur && this.OffsetX == other.OffsetX && this.OffsetY == other.OffsetY;
        }
    }
    #endregion

    /// <summary>
    /// Board wrapper whose Shapes list wraps Shape items as Shape16, so their fill, line, shadow,
    /// text and effects are included when the board is serialized.
    /// </summary>
    public class RemarkRichBoard16 : RemarkRichBoardBase16
    {
        public RemarkRichBoard16() : base() { }
        public RemarkRichBoard16(RemarkRichBoard r) : base(r) { }

        public override List<ShapeBase16> Shapes
        {
            get
            {
                // Null when there is no board or shape list, empty when the list is empty.
                // Otherwise there is one wrapper per shape, in the board's order.
                List<ShapeBase16> shs = null;
                if (_remarkRichBoardBase != null && _remarkRichBoardBase.Shapes != null)
                {
                    shs = new List<ShapeBase16>();
                    if (_remarkRichBoardBase.Shapes.Count > 0)
                    {
                        foreach (ShapeBase s in _remarkRichBoardBase.Shapes)
                        {
                            // Newtonsoft.Json serializes list items by their runtime type. A
                            // Shape16 entry therefore writes its extra members even though the
                            // list is typed as ShapeBase16.
                            if (s is Shape)
                            {
                                shs.Add(new Shape16(s as Shape));
                            }
                            else
                            {
                                // Non-Shape items get the base wrapper, which carries only
                                // geometry, text, link and ID data.
                                shs.Add(new ShapeBase16(s));
                            }
                        }
                    }
                }
                return shs;
            }
        }
    }

    #region class Paragraph16
    /// <summary>
    /// Wraps a Paragraph: numbering, indent, spacing, bullet data and its lines.
    /// </summary>
    public class Paragraph16
    {
        /// <summary>
        /// Wrapped paragraph plus three cached child wrappers, each reused while it still wraps the
        /// same child object.
        /// </summary>
        private Paragraph _paragraph;
        private Bound16 _bound;
        private FontEx16 _bulletFont;
        private Bound16 _bulletBound;

        public Paragraph16()
        { }

        public Paragraph16(Paragraph p)
        {
            _paragraph = p;
        }

        [JsonIgnore]
        public Paragraph Paragraph
        {
            get
            {
                return _paragraph;
            }
        }

        public int ParagraphNumber
        {
            get
            {
                // Reads as 0 when no Paragraph is wrapped; this value is always serialized.
                return _paragraph == null ? 0 : _paragraph.ParagraphNumber;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.ParagraphNumber = value;
                }
            }
        }

        public int IndentLevel
        {
            get
            {
                return _paragraph == null ? 0 : _paragraph.IndentLevel;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.IndentLevel = value;
                }
            }
        }

        public Bound16 Bound
        {
            get
            {
                if (_paragraph != null && _paragraph.Bound != null)
                {
                    // Rebuilds the cached Bound16 once _paragraph.Bound has been replaced, so
                    // callers never get a wrapper around an old bound.
                    if (_bound == null || _bound.Bound != _paragraph.Bound)
                    {
                        _bound = new Bound16(_paragraph.Bound);
                    }
                }
                else
                {
                    _bound = null;
                }
                return _bound;
            }
            set
            {
                if (_paragraph != null)
                {
                    // The setter stores the wrapper and puts its inner Bound on the Paragraph, or
                    // clears the Paragraph's bound for null.
                    _bound = value;
                    if (_bound != null)
                    {
                        _paragraph.Bound = _bound.Bound;
                    }
                    else
                    {
                        _paragraph.Bound = null;
                    }
                }
                else
                {
                    _bound = null;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Type
        {
            get
            {
                // Type, Style, IsNumber and Number are nullable and carry
                // NullValueHandling.Ignore, so unset values are left out of the JSON.
                return _paragraph == null ? null : _paragraph.Type;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.Type = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Style
        {
            get
            {
                return _paragraph == null ? null : _paragraph.Style;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.Style = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsNumber
        {
            get
            {
                return _paragraph == null ? null : _paragraph.IsNumber;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.IsNumber = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Number
        {
            get
            {
                return _paragraph == null ? null : _paragraph.Number;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.Number = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FontEx16 BulletFont
        {
            get
            {
                if (_paragraph != null && _paragraph.BulletFont != null)
                {
                    // Same caching rule for the bullet font, keyed on the FontEx object the cached
                    // wrapper holds.
                    if (_bulletFont == null || _bulletFont.FontEx != _paragraph.BulletFont)
                    {
                        _bulletFont = new FontEx16(_paragraph.BulletFont);
                    }
                }
                else
                {
                    _bulletFont = null;
                }
                return _bulletFont;
            }
            set
            {
                if (_paragraph != null)
                {
                    // Assigning a FontEx16 sets the paragraph's bullet font to its inner FontEx,
                    // and null removes it.
                    _bulletFont = value;
                    if (_bulletFont != null)
                    {
                        _paragraph.BulletFont = _bulletFont.FontEx;
                    }
                    else
                    {
                        _paragraph.BulletFont = null;
                    }
                }
                else
                {
                    _bulletFont = null;
                }
            }
        }


        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Bound16 BulletBound
        {
            get
            {
                if (_paragraph != null && _paragraph.BulletBound != null)
                {
                    // Same caching rule for the bullet's bounds, kept separate from the
                    // paragraph's own Bound cache.
                    if (_bulletBound == null || _bulletBound.Bound != _paragraph.BulletBound)
                    {
                        _bulletBound = new Bound16(_paragraph.BulletBound);
                    }
                }
                else
                {
                    _bulletBound = null;
                }
                return _bulletBound;
            }
            set
            {
                if (_paragraph != null)
                {
                    // Writes the wrapper's inner Bound as the paragraph's BulletBound, or clears
                    // it for null.
                    _bulletBound = value;
                    if (_bulletBound != null)
                    {
                        _paragraph.BulletBound = _bulletBound.Bound;
                    }
                    else
                    {
                        _paragraph.BulletBound = null;
                    }
                }
                else
                {
                    _bulletBound = null;
                }
            }
        }

        /// <summary>
        /// Non-nullable, so false is written both for a real false and for a missing Paragraph.
        /// </summary>
        public bool SpaceLine
        {
            get
            {
                return _paragraph == null ? false : _paragraph.SpaceLine;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.SpaceLine = value;
                }
            }
        }

        public float SpaceBefore
        {
            get
            {
                // The three spacing values read as 0 without a wrapped Paragraph and are always
                // serialized.
                return _paragraph == null ? 0 : _paragraph.SpaceBefore;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.SpaceBefore = value;
                }
            }
        }

        public float SpaceAfter
        {
            get
            {
                return _paragraph == null ? 0 : _paragraph.SpaceAfter;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.SpaceAfter = value;
                }
            }
        }

        public float SpaceWithin
        {
            get
            {
                return _paragraph == null ? 0 : _paragraph.SpaceWithin;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.SpaceWithin = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Line16> Lines
        {
            get
            {
                List<Line16> ls = null;
                // Null when there is no Paragraph or no line list, and an empty list when the list
                // is empty. Fresh Line16 wrappers are built on every read.
                if (_paragraph != null && _paragraph.Lines != null)
                {
                    ls = new List<Line16>();
                    if (_paragraph.Lines.Count > 0)
                    {
                        foreach (Line l in _paragraph.Lines)
                        {
                            ls.Add(new Line16(l));
                        }
                    }
                }
                return ls;
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Character
        {
            get
            {
                // Nullable and omitted from the JSON when null.
                return _paragraph == null ? null : _paragraph.Character;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.Character = value;
                }
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string BulletHtml
        {
            get
            {
                // Null when no Paragraph is wrapped, which also drops it from the JSON.
                return _paragraph == null ? null : _paragraph.BulletHtml;
            }
            set
            {
                if (_paragraph != null)
                {
                    _paragraph.BulletHtml = value;
                }
            }
        }
    }
    #endregion

    #region ShapeBase16
    /// <summary>
    /// Base wrapper for any shape on a board. It carries geometry, z-order, rotation, link, text
    /// and ID, and delegates exporting.
    /// </summary>
    public class ShapeBase16 : IUploadable
    {
        /// <summary>
        /// Protected so that Shape16 can cast it to Shape. The parameterless constructor leaves it
        /// null, which makes every setter a no-op.
        /// </summary>
        protected ShapeBase _shapeBase;
        /// <summary>
        /// Cached hyperlink wrapper, reused while it wraps _shapeBase.Hyperlink.
        /// </summary>
        private Hyperlink16 _hyperlink;

        public ShapeBase16()
        { }

        public ShapeBase16(ShapeBase s)
        {
            _shapeBase = s;
        }

        [JsonIgnore]
        public ShapeBase ShapeBase
        {
            get { return _shapeBase; }
        }

        public string Type
        {
            get
            {
                // Gives "" rather than null, so Type is always written to the JSON.
                return _shapeBase == null ? "" : _shapeBase.Type;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.Type = value;
                }
            }
        }
        public float Width
        {
            get
            {
                // With no wrapped object the geometry reads as 0.
                return _shapeBase == null ? 0 : _shapeBase.Width;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.Width = value;
                }
            }
        }
        public float Height
        {
            get
            {
                return _shapeBase == null ? 0 : _shapeBase.Height;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.Height = value;
                }
            }
        }
        public float Left
        {
            get
            {
                return _shapeBase == null ? 0 : _shapeBase.Left;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.Left = value;
                }
            }
        }
        public float Top
        {
            get
            {
                return _shapeBase == null ? 0 : _shapeBase.Top;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.Top = value;
                }
            }
        }
        public int ZOrderPosition
        {
            get
            {
                // ZOrderPosition and Rotation also read as 0 without a wrapped object, so they are
                // always serialized.
                return _shapeBase == null ? 0 : _shapeBase.ZOrderPosition;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.ZOrderPosition = value;
                }
            }
        }
        public float Rotation
        {
            get
            {
                return _shapeBase == null ? 0 : _shapeBase.Rotation;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.Rotation = value;
                }
            }
        }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string URL
        {
            get
            {
                // URL, Html and FontSize are null without a wrapped object and are then left out
                // of the JSON.
                return _shapeBase == null ? null : _shapeBase.URL;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.URL = value;
                }
            }
        }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Html
        {
            get
            {
                return _shapeBase == null ? null : _shapeBase.Html;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.Html = value;
                }
            }
        }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? FontSize
        {
            get
            {
                return _shapeBase == null ? null : _shapeBase.FontSize;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.FontSize = value;
                }
            }
        }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Hyperlink16 Hyperlink
        {
            get
            {
                if (_shapeBase != null && _shapeBase.Hyperlink != null)
                {
                    // Rebuilds the Hyperlink16 when there is none or when the wrapped shape's
                    // Hyperlink object has been replaced.
                    if (_hyperlink == null || _hyperlink.Hyperlink != _shapeBase.Hyperlink)
                    {
                        _hyperlink = new Hyperlink16(_shapeBase.Hyperlink);
                    }
                }
                else
                {
                    _hyperlink = null;
                }
                return _hyperlink;
            }
            set
            {
                if (_shapeBase != null)
                {
                    // The setter installs the wrapper's inner Hyperlink on the shape, or removes
                    // it for null. With no shape wrapped, the value is dropped.
                    _hyperlink = value;
                    if (_hyperlink != null)
                    {
                        _shapeBase.Hyperlink = _hyperlink.Hyperlink;
                    }
                    else
                    {
                        _shapeBase.Hyperlink = null;
                    }
                }
                else
                {
                    _hyperlink = null;
                }
            }
        }
        public int ID
        {
            get
            {
                // A missing shape reads as ID 0.
                return _shapeBase == null ? 0 : _shapeBase.ID;
            }
            set
            {
                if (_shapeBase != null)
                {
                    _shapeBase.ID = value;
                }
            }
        }
        /// <summary>
        /// SlideIndex, IsVideo, LocalPath and Text are excluded from the JSON but still read and
        /// write through to the wrapped shape.
        /// </summary>
        [JsonIgnore]
        public int SlideIndex
        {
            get { return _shapeBase == null ? 0 : _shapeBase.SlideIndex; }
            set { if (_shapeBase != null)_shapeBase.SlideIndex = value; }
        }
        [JsonIgnore]
        public bool IsVideo
        {
            get { return _shapeBase == null ? false : _shapeBase.IsVideo; }
            set { if (_shapeBase != null) _shapeBase.IsVideo = value; }
        }
        [JsonIgnore]
        public string LocalPath
        {
            get { return _shapeBase == null ? null : _shapeBase.LocalPath; }
            set { if (_shapeBase != null) _shapeBase.LocalPath = value; }
        }
        [JsonIgnore]
        public string Text
        {
            get { return _shapeBase == null ? null : _shapeBase.Text; }
            set { if (_shapeBase != null) _shapeBase.Text = value; }
        }

        /// <summary>
        /// Returns false without calling anything when no shape is wrapped. Otherwise it returns
        /// whatever the wrapped shape's Export reports for the given path.
        /// </summary>
        public virtual bool Export(string path)
        {
            bool result = false;
            if (_shapeBase != null)
            {
                result = _shapeBase.Export(path);
            }
            return result;
        }




    }
    #endregion


    /// <summary>
    /// Base board wrapper with size and shape list. RemarkRichBoard16 overrides Shapes to give
    /// Shape items their richer wrapper.
    /// </summary>
    public class RemarkRichBoardBase16
    {
        /// <summary>
        /// Protected so that the subclass's Shapes override can read the wrapped board's shapes.
        /// </summary>
        protected RemarkRichBoardBase _remarkRichBoardBase;

        public RemarkRichBoardBase16()
        { }

        public RemarkRichBoardBase16(RemarkRichBoardBase r)
        {
            _remarkRichBoardBase = r;
        }

        [JsonIgnore]
        public RemarkRichBoardBase RemarkRichBoardBase
        {
            get { return _remarkRichBoardBase; }
        }
        public float Width
        {
            get
            {
                // Width and Height read as 0 without a wrapped board.
                return _remarkRichBoardBase == null ? 0 : _remarkRichBoardBase.Width;
            }
            set
            {
                if (_remarkRichBoardBase != null)
                {
                    _remarkRichBoardBase.Width = value;
                }
            }
        }
        public float Height
        {
            get
            {
                return _remarkRichBoardBase == null ? 0 : _remarkRichBoardBase.Height;
            }
            set
            {
                if (_remarkRichBoardBase != null)
                {
                    _remarkRichBoardBase.Height = value;
                }
            }
        }
        /// <summary>
        /// Virtual so that subclasses can choose the wrapper per item. This base version wraps
        /// every item as a plain ShapeBase16, so Shape-only data is not serialized.
        /// </summary>
        public virtual List<ShapeBase16> Shapes
        {
            get
            {
                List<ShapeBase16> shs = null;
                // Follows the same null-versus-empty rule as the other list properties: null when
                // there is no board or list, and an empty list for an empty board.
                if (_remarkRichBoardBase != null && _remarkRichBoardBase.Shapes != null)
                {
                    shs = new List<ShapeBase16>();
                    if (_remarkRichBoardBase.Shapes.Count > 0)
                    {
                        foreach (ShapeBase s in _remarkRichBoardBase.Shapes)
                        {
                            shs.Add(new ShapeBase16(s));
                        }
                    }
                }
                return shs;
            }
        }
    }
}
