// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// The text of one text frame: its characters, a character format and a paragraph format per
// character, and a simple line layout (average glyph widths, no real font metrics) that gives the
// lines and bounds the add-in reads. TextFrame/TextRange and Office core's TextFrame2/TextRange2
// are views onto one store.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    internal sealed class CharFormat
    {
        public string Name = "Calibri";
        public string NameFarEast = "Microsoft YaHei";
        public float Size = 18f;
        public MsoTriState Bold = MsoTriState.msoFalse;
        public MsoTriState Italic = MsoTriState.msoFalse;
        public MsoTriState Underline = MsoTriState.msoFalse;
        public float BaselineOffset;
        public int Color;
        public int Highlight = -1;
        public string HyperlinkAddress;
        public string HyperlinkSubAddress;

        public CharFormat Clone() => (CharFormat)MemberwiseClone();
    }

    internal sealed class ParaFormat
    {
        public PpParagraphAlignment Alignment = PpParagraphAlignment.ppAlignLeft;
        public int IndentLevel = 1;
        public float SpaceBefore;
        public float SpaceAfter;
        public float SpaceWithin = 1f;
        public float FirstLineIndent;
        public float LeftIndent;
        public float RightIndent;
        public MsoTriState LineRuleWithin = MsoTriState.msoTrue;
        public PpBulletType BulletType = PpBulletType.ppBulletNone;
        public int BulletCharacter = 8226;
        public PpNumberedBulletStyle BulletStyle = PpNumberedBulletStyle.ppBulletArabicPeriod;
        public int BulletStartValue = 1;
        public CharFormat BulletFont = new CharFormat();

        public ParaFormat Clone()
        {
            ParaFormat p = (ParaFormat)MemberwiseClone();
            p.BulletFont = BulletFont.Clone();
            return p;
        }
    }

    internal struct TextLine
    {
        public int Start;
        public int Length;
        public float Left;
        public float Top;
        public float Width;
        public float Height;
    }

    internal sealed class TextStore
    {
        internal readonly TextFrame Frame;
        internal string Text = "";
        internal readonly List<CharFormat> Chars = new List<CharFormat>();
        internal readonly List<ParaFormat> Paras = new List<ParaFormat>();
        internal CharFormat DefaultChar = new CharFormat();
        internal ParaFormat DefaultPara = new ParaFormat();

        internal TextStore(TextFrame frame)
        {
            Frame = frame;
        }

        internal CharFormat CharAt(int index)
        {
            if (Chars.Count == 0) return DefaultChar;
            if (index >= Chars.Count) index = Chars.Count - 1;
            if (index < 0) index = 0;
            return Chars[index];
        }

        internal ParaFormat ParaAt(int index)
        {
            if (Paras.Count == 0) return DefaultPara;
            if (index >= Paras.Count) index = Paras.Count - 1;
            if (index < 0) index = 0;
            return Paras[index];
        }

        /// <summary>Replaces length characters at start (0-based); new characters take the format before them.</summary>
        internal void Replace(int start, int length, string value)
        {
            if (value == null) value = "";
            if (start < 0) start = 0;
            if (start > Text.Length) start = Text.Length;
            if (length < 0 || start + length > Text.Length) length = Text.Length - start;
            CharFormat cf = start > 0 ? CharAt(start - 1) : (Chars.Count > 0 ? CharAt(start) : DefaultChar);
            ParaFormat pf = start > 0 ? ParaAt(start - 1) : (Paras.Count > 0 ? ParaAt(start) : DefaultPara);
            Text = Text.Substring(0, start) + value + Text.Substring(start + length);
            Chars.RemoveRange(start, length);
            Paras.RemoveRange(start, length);
            for (int i = 0; i < value.Length; i++)
            {
                Chars.Insert(start + i, cf.Clone());
                Paras.Insert(start + i, pf);
            }
            if (Chars.Count > 0)
            {
                DefaultChar = Chars[Chars.Count - 1].Clone();
            }
            Frame?.OnTextChanged();
        }

        /// <summary>Paragraphs as (start, length) pairs, each with its closing paragraph mark.</summary>
        internal List<int[]> Paragraphs()
        {
            List<int[]> list = new List<int[]>();
            int s = 0;
            for (int i = 0; i < Text.Length; i++)
            {
                if (Text[i] == '\r')
                {
                    list.Add(new[] { s, i - s + 1 });
                    s = i + 1;
                }
            }
            if (s < Text.Length || list.Count == 0 || Text.EndsWith("\r"))
            {
                list.Add(new[] { s, Text.Length - s });
            }
            return list;
        }

        internal static bool IsWide(char c)
        {
            return c >= 0x2E80;
        }

        /// <summary>
        /// Every character at or above 0x2E80 counts as a full em wide, a space as a quarter em and
        /// anything else as half an em of its own font size; for example, 'a' at 18 pt is 9 pt wide
        /// and a wide character at 18 pt is 18 pt.
        /// </summary>
        internal float CharWidth(int index)
        {
            char c = Text[index];
            float size = CharAt(index).Size;
            if (c == '\r' || c == '\v') return 0f;
            if (c == ' ') return size * 0.25f;
            return IsWide(c) ? size : size * 0.5f;
        }

        /// <summary>Lays the text out in the frame: wraps at the frame width when WordWrap is on.</summary>
        internal List<TextLine> Layout()
        {
            List<TextLine> lines = new List<TextLine>();
            float left = 0, top = 0, width = 0, height = 0, ml = 0, mr = 0, mt = 0, mb = 0;
            bool wrap = true;
            MsoVerticalAnchor anchor = MsoVerticalAnchor.msoAnchorTop;
            if (Frame != null)
            {
                left = Frame.Shape.Left; top = Frame.Shape.Top; width = Frame.Shape.Width; height = Frame.Shape.Height;
                ml = Frame.MarginLeft; mr = Frame.MarginRight; mt = Frame.MarginTop; mb = Frame.MarginBottom;
                wrap = Frame.WordWrap != MsoTriState.msoFalse;
                anchor = Frame.VerticalAnchor;
            }
            float avail = Math.Max(1f, width - ml - mr);
            float y = 0;
            foreach (int[] p in Paragraphs())
            {
                ParaFormat pf = ParaAt(p[0]);
                y += pf.SpaceBefore;
                int s = p[0];
                int end = p[0] + p[1];
                if (p[1] == 0)
                {
                    float h = LineHeight(pf, CharAt(s).Size);
                    lines.Add(new TextLine { Start = s, Length = 0, Top = y, Height = h });
                    y += h;
                }
                while (s < end)
                {
                    int i = s;
                    float w = 0, maxSize = 0;
                    int lastSpace = -1;
                    while (i < end)
                    {
                        char c = Text[i];
                        float cw = CharWidth(i);
                        if (wrap && i > s && c != '\r' && c != '\v' && c != ' ' && w + cw > avail)
                        {
                            if (lastSpace > s && !IsWide(c)) i = lastSpace + 1;
                            break;
                        }
                        w += cw;
                        maxSize = Math.Max(maxSize, CharAt(i).Size);
                        i++;
                        if (c == ' ') lastSpace = i - 1;
                        if (c == '\r' || c == '\v') break;
                    }
                    float lw = 0;
                    for (int k = s; k < i; k++) lw += CharWidth(k);
                    float lh = LineHeight(pf, maxSize > 0 ? maxSize : CharAt(s).Size);
                    lines.Add(new TextLine { Start = s, Length = i - s, Top = y, Height = lh, Width = lw });
                    y += lh;
                    s = i;
                }
                y += pf.SpaceAfter;
            }
            float y0 = top + mt;
            if (anchor == MsoVerticalAnchor.msoAnchorMiddle) y0 = top + mt + (height - mt - mb - y) / 2f;
            else if (anchor == MsoVerticalAnchor.msoAnchorBottom || anchor == MsoVerticalAnchor.msoAnchorBottomBaseLine) y0 = top + height - mb - y;
            for (int k = 0; k < lines.Count; k++)
            {
                TextLine l = lines[k];
                ParaFormat pf = ParaAt(l.Start);
                // Each line starts at the left margin whatever the paragraph's indents, indent
                // level or bullet, and HorizontalAnchor and Orientation are ignored, unlike
                // PowerPoint, which shifts indented and bulleted lines right. Bounds read here can
                // therefore lie further left than in PowerPoint.
                float x = left + ml;
                if (pf.Alignment == PpParagraphAlignment.ppAlignCenter) x += (avail - l.Width) / 2f;
                else if (pf.Alignment == PpParagraphAlignment.ppAlignRight) x += avail - l.Width;
                l.Left = x;
                l.Top += y0;
                lines[k] = l;
            }
            return lines;
        }

        private static float LineHeight(ParaFormat pf, float size)
        {
            // When LineRuleWithin is on, a line is 1.2 times its largest font size times
            // SpaceWithin. For example, 18 pt text at single spacing gives a 21.6 pt line. When
            // LineRuleWithin is off, SpaceWithin is used as the height in points.
            return pf.LineRuleWithin == MsoTriState.msoFalse ? pf.SpaceWithin : size * 1.2f * pf.SpaceWithin;
        }

        /// <summary>Height the text takes, margins included.</summary>
        internal float TextHeight()
        {
            List<TextLine> lines = Layout();
            if (lines.Count == 0) return 0;
            float h = lines[lines.Count - 1].Top + lines[lines.Count - 1].Height - lines[0].Top;
            return h + (Frame != null ? Frame.MarginTop + Frame.MarginBottom : 0);
        }

        /// <summary>Bounds (left, top, width, height) of the characters start..start+length.</summary>
        internal float[] Bounds(int start, int length)
        {
            List<TextLine> lines = Layout();
            float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
            foreach (TextLine line in lines)
            {
                int ls = Math.Max(line.Start, start);
                int le = Math.Min(line.Start + line.Length, start + length);
                bool touches = ls < le || (length == 0 && start >= line.Start && start <= line.Start + line.Length);
                if (!touches) continue;
                float x = line.Left;
                for (int k = line.Start; k < ls; k++) x += CharWidth(k);
                float w = 0;
                for (int k = ls; k < le; k++) w += CharWidth(k);
                l = Math.Min(l, x);
                r = Math.Max(r, x + w);
                t = Math.Min(t, line.Top);
                b = Math.Max(b, line.Top + line.Height);
                if (length == 0) break;
            }
            if (l == float.MaxValue)
            {
                float x0 = Frame != null ? Frame.Shape.Left + Frame.MarginLeft : 0;
                float y0 = Frame != null ? Frame.Shape.Top + Frame.MarginTop : 0;
                return new[] { x0, y0, 0f, 0f };
            }
            return new[] { l, t, r - l, b - t };
        }
    }
}
