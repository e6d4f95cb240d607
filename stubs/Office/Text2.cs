// Stand-in for Office core's object model (Microsoft.Office.Core): not the real library.
// TextFrame2/TextRange2/Font2: the second text interface, a view onto the same text as
// PowerPoint's TextFrame/TextRange.
using System;
using Microsoft.Office.Interop.PowerPoint;

namespace Microsoft.Office.Core
{
    public class TextFrame2
    {
        internal readonly TextFrame Frame;

        internal TextFrame2(TextFrame frame)
        {
            Frame = frame;
        }

        public TextRange2 TextRange => new TextRange2(Frame.TextRange);
        /// <summary>
        /// AutoSize keeps PowerPoint's PpAutoSize type here, where Office's TextFrame2.AutoSize
        /// uses the MsoAutoSize enumeration.
        /// </summary>
        public PpAutoSize AutoSize => Frame.AutoSize;
        public MsoHorizontalAnchor HorizontalAnchor => Frame.HorizontalAnchor;
        public MsoVerticalAnchor VerticalAnchor => Frame.VerticalAnchor;
        public MsoTextOrientation Orientation => Frame.Orientation;
        public float MarginLeft => Frame.MarginLeft;
        public float MarginRight => Frame.MarginRight;
        public float MarginTop => Frame.MarginTop;
        public float MarginBottom => Frame.MarginBottom;
        public MsoTriState WordWrap => Frame.WordWrap;
    }

    public class TextRange2
    {
        internal readonly TextRange Range;

        internal TextRange2(TextRange range)
        {
            Range = range;
        }

        /// <summary>Characters[Start, Length], Lines[...], Paragraphs[...]: parts of the range, as in TextRange.</summary>
        public sealed class Parts
        {
            private readonly Func<int, int, TextRange> _pick;

            internal Parts(Func<int, int, TextRange> pick)
            {
                _pick = pick;
            }

            public TextRange2 this[int Start = -1, int Length = -1] => new TextRange2(_pick(Start, Length));
        }

        public string Text => Range.Text;

        public int Length => Range.Length;
        public int Count => Range.Count;
        public float BoundLeft => Range.BoundLeft;
        public float BoundTop => Range.BoundTop;
        public float BoundWidth => Range.BoundWidth;
        public float BoundHeight => Range.BoundHeight;
        public Font2 Font => new Font2(Range);
        public ParagraphFormat2 ParagraphFormat => new ParagraphFormat2(Range);
        public Parts Characters => new Parts(Range.Characters);
        public Parts Lines => new Parts(Range.Lines);
        public Parts Paragraphs => new Parts(Range.Paragraphs);
    }

    public class Font2
    {
        private readonly TextRange _range;
        private readonly CharFormat _bullet;

        internal Font2(TextRange range)
        {
            _range = range;
        }

        internal Font2(CharFormat bullet)
        {
            _bullet = bullet;
        }

        /// <summary>
        /// Every getter built on First reads only the range's first character, so a range with
        /// mixed formatting reports that character's value, where Office's Font2 reports a mixed
        /// value.
        /// </summary>
        private CharFormat First => _bullet ?? _range.Store.CharAt(_range.S);

        private void Set(Action<CharFormat> set)
        {
            if (_bullet != null) { set(_bullet); return; }
            if (_range.L == 0) set(_range.Store.DefaultChar);
            for (int i = _range.S; i < _range.S + _range.L; i++) set(_range.Store.Chars[i]);
        }

        private static MsoTriState Tri(bool b) => b ? MsoTriState.msoTrue : MsoTriState.msoFalse;

        public MsoTriState Bold => First.Bold;
        public MsoTriState Italic => First.Italic;
        public float Size => First.Size;
        public string Name => First.Name;
        /// <summary>
        /// NameAscii, NameOther and NameComplexScript all give Name here, while Office keeps a
        /// separate font name for each kind of script.
        /// </summary>
        public string NameAscii => First.Name;
        public string NameOther => First.Name;
        public string NameComplexScript => First.Name;
        public string NameFarEast => First.NameFarEast;
        public float BaselineOffset => First.BaselineOffset;
        public MsoTriState Subscript => Tri(First.BaselineOffset < 0);
        public MsoTriState Superscript => Tri(First.BaselineOffset > 0);
        /// <summary>
        /// StrikeThrough, DoubleStrikeThrough, Caps, Embeddable and Embedded are fixed in this stub
        /// rather than read from the text and font as Office's Font2 does.
        /// </summary>
        public MsoTriState StrikeThrough => MsoTriState.msoFalse;
        public MsoTriState DoubleStrikeThrough => MsoTriState.msoFalse;
        public int Caps => 0;
        public MsoTriState Embeddable => MsoTriState.msoTrue;
        public MsoTriState Embedded => MsoTriState.msoFalse;
        public int UnderlineStyle => First.Underline == MsoTriState.msoTrue ? 1 : 0;
        /// <summary>
        /// UnderlineColor reads and writes the text colour itself, so setting it recolours the
        /// characters, unlike Office, where it is a colour for the underline alone.
        /// </summary>
        public ColorFormat UnderlineColor => new ColorFormat(() => First.Color, v => Set(c => c.Color = v));

        /// <summary>The highlight colour; its Type is msoColorTypeMixed when the text has none.</summary>
        public ColorFormat Highlight => new ColorFormat(() => Math.Max(0, First.Highlight), v => Set(c => c.Highlight = v),
            () => First.Highlight < 0 ? MsoColorType.msoColorTypeMixed : MsoColorType.msoColorTypeRGB);

        /// <summary>Text shadows are not kept: always none.</summary>
        public ShadowFormat Shadow => new ShadowFormat();
    }

    public class ParagraphFormat2
    {
        private readonly TextRange _range;

        internal ParagraphFormat2(TextRange range)
        {
            _range = range;
        }

        private Microsoft.Office.Interop.PowerPoint.ParagraphFormat Format => _range.ParagraphFormat;
        private ParaFormat First => _range.Store.ParaAt(_range.S);

        public PpParagraphAlignment Alignment => Format.Alignment;
        public float SpaceBefore => Format.SpaceBefore;
        public float SpaceAfter => Format.SpaceAfter;
        public float SpaceWithin => Format.SpaceWithin;
        public MsoTriState LineRuleWithin => Format.LineRuleWithin;
        public MsoTriState LineRuleBefore => Format.LineRuleBefore;
        public MsoTriState LineRuleAfter => Format.LineRuleAfter;
        public MsoTriState HangingPunctuation => Format.HangingPunctuation;
        public int TextDirection => Format.TextDirection;
        public MsoTriState WordWrap => Format.WordWrap;

        public int IndentLevel
        {
            get => First.IndentLevel;
            set => Format.Set(p => p.IndentLevel = value);
        }

        public float FirstLineIndent
        {
            get => First.FirstLineIndent;
            set => Format.Set(p => p.FirstLineIndent = value);
        }

        public float LeftIndent
        {
            get => First.LeftIndent;
            set => Format.Set(p => p.LeftIndent = value);
        }

        public float RightIndent
        {
            get => First.RightIndent;
            set => Format.Set(p => p.RightIndent = value);
        }

        public BulletFormat2 Bullet => new BulletFormat2(Format.Bullet);
    }

    public class BulletFormat2
    {
        private readonly BulletFormat _bullet;

        internal BulletFormat2(BulletFormat bullet)
        {
            _bullet = bullet;
        }

        public int Character => _bullet.Character;
        public int Number => _bullet.Number;
        public float RelativeSize => _bullet.RelativeSize;
        public int StartValue => _bullet.StartValue;
        public PpNumberedBulletStyle Style => _bullet.Style;
        public PpBulletType Type => _bullet.Type;
        public MsoTriState UseTextColor => _bullet.UseTextColor;
        public MsoTriState UseTextFont => _bullet.UseTextFont;
        public MsoTriState Visible => _bullet.Visible;
        public Font2 Font => new Font2(_bullet.BulletCharFormat);
    }
}
