// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// Text frames, text ranges, fonts, paragraph and bullet formats, over a TextStore.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class TextFrame
    {
        internal readonly Shape Shape;
        internal readonly TextStore Store;
        private PpAutoSize _autoSize = PpAutoSize.ppAutoSizeNone;

        internal TextFrame(Shape shape)
        {
            Shape = shape;
            Store = new TextStore(this);
        }

        public TextRange TextRange => new TextRange(Store);

        public MsoTriState HasText => Store.Text.Length > 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse;

        public PpAutoSize AutoSize
        {
            get => _autoSize;
            set { _autoSize = value; OnTextChanged(); }
        }

        public MsoTextOrientation Orientation { get; set; } = MsoTextOrientation.msoTextOrientationHorizontal;
        public MsoVerticalAnchor VerticalAnchor { get; set; } = MsoVerticalAnchor.msoAnchorTop;
        public MsoHorizontalAnchor HorizontalAnchor { get; set; } = MsoHorizontalAnchor.msoAnchorNone;
        public float MarginLeft { get; set; } = 7.2f;
        public float MarginRight { get; set; } = 7.2f;
        public float MarginTop { get; set; } = 3.6f;
        public float MarginBottom { get; set; } = 3.6f;
        public MsoTriState WordWrap { get; set; } = MsoTriState.msoTrue;

        public void DeleteText()
        {
            Store.Replace(0, Store.Text.Length, "");
        }

        /// <summary>With ppAutoSizeShapeToFitText the shape's height follows its text.</summary>
        internal void OnTextChanged()
        {
            if (_autoSize == PpAutoSize.ppAutoSizeShapeToFitText && Shape != null)
            {
                Shape.SetHeightQuiet(Store.TextHeight());
            }
        }

        internal void CopyFrom(TextFrame other)
        {
            _autoSize = other._autoSize;
            Orientation = other.Orientation;
            VerticalAnchor = other.VerticalAnchor;
            HorizontalAnchor = other.HorizontalAnchor;
            MarginLeft = other.MarginLeft;
            MarginRight = other.MarginRight;
            MarginTop = other.MarginTop;
            MarginBottom = other.MarginBottom;
            WordWrap = other.WordWrap;
            Store.Text = other.Store.Text;
            Store.Chars.Clear();
            Store.Paras.Clear();
            foreach (CharFormat c in other.Store.Chars) Store.Chars.Add(c.Clone());
            Dictionary<ParaFormat, ParaFormat> map = new Dictionary<ParaFormat, ParaFormat>();
            foreach (ParaFormat p in other.Store.Paras)
            {
                if (!map.TryGetValue(p, out ParaFormat q)) map[p] = q = p.Clone();
                Store.Paras.Add(q);
            }
            Store.DefaultChar = other.Store.DefaultChar.Clone();
            Store.DefaultPara = other.Store.DefaultPara.Clone();
        }
    }

    /// <summary>A stretch of a frame's text. A range taken from TextFrame.TextRange always covers the whole text.</summary>
    public class TextRange
    {
        internal readonly TextStore Store;
        private readonly bool _whole;
        private int _start;
        private int _length;

        internal TextRange(TextStore store)
        {
            Store = store;
            _whole = true;
        }

        internal TextRange(TextStore store, int start, int length)
        {
            Store = store;
            _start = Math.Max(0, Math.Min(start, store.Text.Length));
            _length = Math.Max(0, Math.Min(length, store.Text.Length - _start));
        }

        internal int S => _whole ? 0 : Math.Min(_start, Store.Text.Length);
        internal int L => _whole ? Store.Text.Length : Math.Min(_length, Store.Text.Length - S);

        public string Text
        {
            get => Store.Text.Substring(S, L);
            set
            {
                int s = S;
                Store.Replace(s, L, value);
                if (!_whole)
                {
                    _start = s;
                    _length = (value ?? "").Length;
                }
            }
        }

        public int Length => L;

        /// <summary>1-based position of the first character in the frame's text.</summary>
        public int Start => S + 1;

        public int Count => 1;

        public Font Font => new Font(Store, S, L);

        public ParagraphFormat ParagraphFormat => new ParagraphFormat(Store, S, L);

        public int IndentLevel
        {
            get => Store.ParaAt(S).IndentLevel;
            set => ParagraphFormat.Set(p => p.IndentLevel = value);
        }

        public float BoundLeft => Store.Bounds(S, L)[0];
        public float BoundTop => Store.Bounds(S, L)[1];
        public float BoundWidth => Store.Bounds(S, L)[2];
        public float BoundHeight => Store.Bounds(S, L)[3];

        public ActionSettings ActionSettings => new ActionSettings(this);

        private TextRange Pick(List<int[]> items, int start, int length)
        {
            int s = S, e = S + L;
            List<int[]> inside = new List<int[]>();
            foreach (int[] it in items)
            {
                int a = Math.Max(it[0], s), b = Math.Min(it[0] + it[1], e);
                if (a < b || (it[1] == 0 && it[0] >= s && it[0] <= e)) inside.Add(new[] { a, b - a });
            }
            if (start == -1 && length == -1) return new TextRange(Store, s, e - s);
            if (start < 1) start = 1;
            if (length == -1) length = 1;
            if (start > inside.Count) return new TextRange(Store, e, 0);
            int last = Math.Min(inside.Count, start + length - 1);
            int from = inside[start - 1][0];
            int to = inside[last - 1][0] + inside[last - 1][1];
            return new TextRange(Store, from, Math.Max(0, to - from));
        }

        public TextRange Characters(int Start = -1, int Length = -1)
        {
            if (Start == -1 && Length == -1) return new TextRange(Store, S, L);
            if (Start < 1) Start = 1;
            if (Length == -1) Length = 1;
            int from = S + Start - 1;
            if (from > S + L) from = S + L;
            int len = Math.Min(Length, S + L - from);
            return new TextRange(Store, from, len);
        }

        public TextRange Lines(int Start = -1, int Length = -1)
        {
            List<int[]> items = new List<int[]>();
            foreach (TextLine l in Store.Layout()) items.Add(new[] { l.Start, l.Length });
            return Pick(items, Start, Length);
        }

        public TextRange Paragraphs(int Start = -1, int Length = -1)
        {
            return Pick(Store.Paragraphs(), Start, Length);
        }

        private int IndexOf(string what, int from, MsoTriState matchCase, MsoTriState wholeWords)
        {
            StringComparison cmp = matchCase == MsoTriState.msoTrue ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            string text = Text;
            int i = from;
            while (i <= text.Length - what.Length)
            {
                int k = text.IndexOf(what, i, cmp);
                if (k < 0) return -1;
                bool ok = wholeWords != MsoTriState.msoTrue
                    || ((k == 0 || !char.IsLetterOrDigit(text[k - 1])) && (k + what.Length >= text.Length || !char.IsLetterOrDigit(text[k + what.Length])));
                if (ok) return k;
                i = k + 1;
            }
            return -1;
        }

        /// <summary>The first occurrence after the character After (1-based, 0 = from the start), or null.</summary>
        public TextRange Find(string FindWhat, int After = 0, MsoTriState MatchCase = MsoTriState.msoFalse, MsoTriState WholeWords = MsoTriState.msoFalse)
        {
            if (string.IsNullOrEmpty(FindWhat)) return null;
            int k = IndexOf(FindWhat, Math.Max(0, After), MatchCase, WholeWords);
            return k < 0 ? null : new TextRange(Store, S + k, FindWhat.Length);
        }

        /// <summary>Replaces the first occurrence after After and returns the new text, or null.</summary>
        public TextRange Replace(string FindWhat, string ReplaceWhat, int After = 0, MsoTriState MatchCase = MsoTriState.msoFalse, MsoTriState WholeWords = MsoTriState.msoFalse)
        {
            TextRange found = Find(FindWhat, After, MatchCase, WholeWords);
            if (found == null) return null;
            int s = found.S;
            Store.Replace(s, found.L, ReplaceWhat);
            if (!_whole) _length += (ReplaceWhat ?? "").Length - found.L;
            return new TextRange(Store, s, (ReplaceWhat ?? "").Length);
        }

        public TextRange InsertAfter(string NewText = "")
        {
            int at = S + L;
            Store.Replace(at, 0, NewText);
            if (!_whole) _length += (NewText ?? "").Length;
            return new TextRange(Store, at, (NewText ?? "").Length);
        }

        public TextRange InsertBefore(string NewText = "")
        {
            int at = S;
            Store.Replace(at, 0, NewText);
            if (!_whole) _length += (NewText ?? "").Length;
            return new TextRange(Store, at, (NewText ?? "").Length);
        }

        public void Delete()
        {
            Store.Replace(S, L, "");
            if (!_whole) _length = 0;
        }

        public TextRange TrimText()
        {
            string t = Text;
            int e = t.Length;
            while (e > 0 && char.IsWhiteSpace(t[e - 1])) e--;
            return new TextRange(Store, S, e);
        }

        public void Copy()
        {
            OfficeClipboard.SetText(this);
        }

        public void Cut()
        {
            OfficeClipboard.SetText(this);
            Delete();
        }

        /// <summary>Puts the copied text, with its character formats, in place of this range.</summary>
        public TextRange Paste()
        {
            string text = OfficeClipboard.Text ?? "";
            int s = S;
            Store.Replace(s, L, text);
            List<CharFormat> formats = OfficeClipboard.TextFormats;
            for (int i = 0; formats != null && i < text.Length && i < formats.Count; i++)
            {
                Store.Chars[s + i] = formats[i].Clone();
            }
            if (!_whole)
            {
                _start = s;
                _length = text.Length;
            }
            return new TextRange(Store, s, text.Length);
        }

        public void Select()
        {
            Shape shape = Store.Frame?.Shape;
            shape?.Application?.SelectText(shape, this);
        }
    }

    public class Font
    {
        private readonly TextStore _store;
        private readonly int _start;
        private readonly int _length;
        private readonly ParaFormat _bulletOf;

        internal Font(TextStore store, int start, int length)
        {
            _store = store;
            _start = start;
            _length = length;
        }

        internal Font(ParaFormat bulletOf)
        {
            _bulletOf = bulletOf;
        }

        private CharFormat First => _bulletOf != null ? _bulletOf.BulletFont : _store.CharAt(_length == 0 && _start > 0 ? _start - 1 : _start);

        private void Set(Action<CharFormat> set)
        {
            if (_bulletOf != null)
            {
                set(_bulletOf.BulletFont);
                return;
            }
            if (_store.Chars.Count == 0 || _length == 0)
            {
                set(_store.DefaultChar);
            }
            for (int i = _start; i < _start + _length && i < _store.Chars.Count; i++)
            {
                set(_store.Chars[i]);
            }
            _store.Frame?.OnTextChanged();
        }

        private MsoTriState Tri(Func<CharFormat, MsoTriState> get)
        {
            if (_bulletOf != null || _length <= 1) return get(First);
            MsoTriState v = get(_store.CharAt(_start));
            for (int i = _start + 1; i < _start + _length; i++)
            {
                if (get(_store.CharAt(i)) != v) return MsoTriState.msoTriStateMixed;
            }
            return v;
        }

        public MsoTriState Bold { get => Tri(c => c.Bold); set => Set(c => c.Bold = value); }
        public MsoTriState Italic { get => Tri(c => c.Italic); set => Set(c => c.Italic = value); }
        public MsoTriState Underline { get => Tri(c => c.Underline); set => Set(c => c.Underline = value); }
        /// <summary>
        /// Shadow and Emboss always read msoFalse and cannot be set in this stub, unlike
        /// PowerPoint, where both reflect the text and can be changed.
        /// </summary>
        public MsoTriState Shadow => MsoTriState.msoFalse;
        public MsoTriState Emboss => MsoTriState.msoFalse;
        public MsoTriState Subscript
        {
            get => Tri(c => c.BaselineOffset < 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse);
            set => Set(c => c.BaselineOffset = value == MsoTriState.msoTrue ? -0.25f : (c.BaselineOffset < 0 ? 0 : c.BaselineOffset));
        }
        public MsoTriState Superscript
        {
            get => Tri(c => c.BaselineOffset > 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse);
            set => Set(c => c.BaselineOffset = value == MsoTriState.msoTrue ? 0.3f : (c.BaselineOffset > 0 ? 0 : c.BaselineOffset));
        }
        public float BaselineOffset => First.BaselineOffset;
        /// <summary>
        /// AutoRotateNumbers is fixed and read-only here; PowerPoint lets it be set.
        /// </summary>
        public MsoTriState AutoRotateNumbers { get; } = MsoTriState.msoFalse;
        public float Size { get => First.Size; set => Set(c => c.Size = value); }
        public string Name { get => First.Name; set => Set(c => c.Name = value); }
        /// <summary>
        /// NameAscii, NameOther and NameComplexScript all read the one Name field, and setting
        /// NameAscii or NameOther changes Name, unlike PowerPoint, which keeps a separate font name
        /// for each script.
        /// </summary>
        public string NameAscii { get => First.Name; set => Set(c => c.Name = value); }
        public string NameOther { get => First.Name; set => Set(c => c.Name = value); }
        public string NameComplexScript => First.Name;
        public string NameFarEast { get => First.NameFarEast; set => Set(c => c.NameFarEast = value); }
        public ColorFormat Color => new ColorFormat(() => First.Color, v => Set(c => c.Color = v));
    }

    public class ParagraphFormat
    {
        private readonly TextStore _store;
        private readonly int _start;
        private readonly int _length;

        internal ParagraphFormat(TextStore store, int start, int length)
        {
            _store = store;
            _start = start;
            _length = length;
        }

        private ParaFormat First => _store.ParaAt(_start);

        /// <summary>Sets a value on every paragraph the range touches (each paragraph gets its own copy).</summary>
        internal void Set(Action<ParaFormat> set)
        {
            if (_store.Paras.Count == 0)
            {
                set(_store.DefaultPara);
                return;
            }
            foreach (int[] p in _store.Paragraphs())
            {
                bool touches = p[0] < _start + Math.Max(1, _length) && p[0] + Math.Max(1, p[1]) > _start;
                if (!touches) continue;
                ParaFormat q = _store.ParaAt(p[0]).Clone();
                set(q);
                for (int i = p[0]; i < p[0] + p[1]; i++) _store.Paras[i] = q;
                if (p[1] == 0) _store.DefaultPara = q;
            }
            _store.Frame?.OnTextChanged();
        }

        public PpParagraphAlignment Alignment { get => First.Alignment; set => Set(p => p.Alignment = value); }
        public float SpaceBefore { get => First.SpaceBefore; set => Set(p => p.SpaceBefore = value); }
        public float SpaceAfter { get => First.SpaceAfter; set => Set(p => p.SpaceAfter = value); }
        public float SpaceWithin { get => First.SpaceWithin; set => Set(p => p.SpaceWithin = value); }
        public MsoTriState LineRuleWithin { get => First.LineRuleWithin; set => Set(p => p.LineRuleWithin = value); }
        /// <summary>
        /// LineRuleBefore, LineRuleAfter, BaseLineAlignment, FarEastLineBreakControl,
        /// HangingPunctuation, TextDirection and WordWrap below are fixed values that cannot be set
        /// in this stub, unlike PowerPoint, where each can be set per paragraph.
        /// </summary>
        public MsoTriState LineRuleBefore => MsoTriState.msoFalse;
        public MsoTriState LineRuleAfter => MsoTriState.msoFalse;
        public int BaseLineAlignment => 1;
        public MsoTriState FarEastLineBreakControl => MsoTriState.msoTrue;
        public MsoTriState HangingPunctuation => MsoTriState.msoTrue;
        public int TextDirection => 1;
        public MsoTriState WordWrap => MsoTriState.msoTrue;
        public BulletFormat Bullet => new BulletFormat(this, First);

        /// <summary>The number a numbered bullet shows: the start value plus the numbered paragraphs right before this one.</summary>
        internal int BulletNumber()
        {
            ParaFormat first = First;
            int n = first.BulletStartValue;
            List<int[]> paras = _store.Paragraphs();
            int i = paras.FindIndex(p => _start >= p[0] && _start < p[0] + System.Math.Max(1, p[1]));
            for (int k = i - 1; k >= 0; k--)
            {
                ParaFormat pf = _store.ParaAt(paras[k][0]);
                if (pf.BulletType != PpBulletType.ppBulletNumbered || pf.IndentLevel != first.IndentLevel) break;
                n++;
            }
            return n;
        }
    }

    public class BulletFormat
    {
        private readonly ParagraphFormat _owner;
        private readonly ParaFormat _first;

        internal BulletFormat(ParagraphFormat owner, ParaFormat first)
        {
            _owner = owner;
            _first = first;
        }

        public PpBulletType Type { get => _first.BulletType; set => _owner.Set(p => p.BulletType = value); }
        public MsoTriState Visible => _first.BulletType == PpBulletType.ppBulletNone ? MsoTriState.msoFalse : MsoTriState.msoTrue;
        public int Character { get => _first.BulletCharacter; set => _owner.Set(p => p.BulletCharacter = value); }
        public PpNumberedBulletStyle Style { get => _first.BulletStyle; set => _owner.Set(p => p.BulletStyle = value); }
        public int StartValue { get => _first.BulletStartValue; set => _owner.Set(p => p.BulletStartValue = value); }
        public int Number => _first.BulletType == PpBulletType.ppBulletNumbered ? _owner.BulletNumber() : 0;
        /// <summary>
        /// RelativeSize, UseTextColor and UseTextFont are fixed here, so a bullet always matches
        /// the size, colour and font of its text; in PowerPoint all three can be set.
        /// </summary>
        public float RelativeSize => 1f;
        public MsoTriState UseTextColor => MsoTriState.msoTrue;
        public MsoTriState UseTextFont => MsoTriState.msoTrue;
        public Font Font => new Font(_first);
        internal CharFormat BulletCharFormat => _first.BulletFont;
    }

    public class ColorFormat
    {
        private readonly Func<int> _get;
        private readonly Action<int> _set;
        private int _rgb;

        internal ColorFormat() { }

        internal ColorFormat(Func<int> get, Action<int> set)
        {
            _get = get;
            _set = set;
        }

        /// <summary>The colour as an Office RGB value (red in the low byte).</summary>
        public int RGB
        {
            get => _get != null ? _get() : _rgb;
            set { if (_set != null) _set(value); else _rgb = value; }
        }

        /// <summary>
        /// Brightness is always 0 and cannot be set in this stub, unlike PowerPoint, where it can
        /// be set.
        /// </summary>
        public float Brightness { get; }
    }

    public class ActionSettings
    {
        private readonly ActionSetting _click;
        private readonly ActionSetting _over;

        internal ActionSettings(TextRange range)
        {
            _click = new ActionSetting(new Hyperlink(range));
            _over = new ActionSetting(new Hyperlink());
        }

        internal ActionSettings(Hyperlink click, Hyperlink over)
        {
            _click = new ActionSetting(click);
            _over = new ActionSetting(over);
        }

        public ActionSetting this[PpMouseActivation Index] => Index == PpMouseActivation.ppMouseOver ? _over : _click;
    }

    public class ActionSetting
    {
        internal ActionSetting(Hyperlink link)
        {
            Hyperlink = link;
        }

        public Hyperlink Hyperlink { get; }
    }

    /// <summary>A hyperlink kept on a shape, or on the characters of a text range.</summary>
    public class Hyperlink
    {
        private readonly TextRange _range;
        private string _address;
        private string _subAddress;

        internal Hyperlink() { }

        internal Hyperlink(TextRange range)
        {
            _range = range;
        }

        public string Address
        {
            get => _range != null ? _range.Store.CharAt(_range.S).HyperlinkAddress : _address;
            set
            {
                if (_range == null) { _address = value; return; }
                for (int i = _range.S; i < _range.S + _range.L; i++) _range.Store.Chars[i].HyperlinkAddress = value;
            }
        }

        public string SubAddress
        {
            get => _range != null ? _range.Store.CharAt(_range.S).HyperlinkSubAddress : _subAddress;
            set
            {
                if (_range == null) { _subAddress = value; return; }
                for (int i = _range.S; i < _range.S + _range.L; i++) _range.Store.Chars[i].HyperlinkSubAddress = value;
            }
        }
    }
}
