/*
 * Turns the text of a PowerPoint shape into a list of Paragraph objects, each holding HTML,
 * per-line bounds and bullet data. GetParagraph is the entry point. It asks GetParagraphLineHash
 * which lines make up each paragraph, then measures and describes the bullet and paragraph box,
 * and for each line calls GetParagraphHtml. GetParagraphHtml splits the line into runs of equal
 * formatting and has GenerateParagraphHtml write a styled span for each run. State shared across
 * calls is the ref font size, used as the base for em sizes, plus Utils.FontList and
 * Utils.AddFontStr, which collect the fonts in use. Many measurements take a different formula
 * when AppVersion is WPP, and helpers at the end translate colours and parse CSS values.
 */
namespace Rain
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.PowerPoint;
    using Rain.Data;
    using Rain.PPTalk;
    using Rain.Remote.Net;
    using System.Runtime.ExceptionServices;

    /// <summary>
    /// Every member is static and the class keeps no fields, so results depend only on the
    /// arguments, Globals.ThisAddIn.AppVersion and the shared Utils collections.
    /// </summary>
    public class HtmlUtils
    {
        /// <summary>
        /// Returns the shape's TextFrame2 range, or null when reading it throws, for example for a
        /// shape without a text frame; callers treat null as "no extended formatting available".
        /// </summary>
        internal static Microsoft.Office.Core.TextRange2 GetTextRange2(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            Microsoft.Office.Core.TextRange2 oRange2 = null;
            try
            {
                oRange2 = shape.TextFrame2.TextRange;
            }
            catch
            {
            }
            return oRange2;
        }

        /// <summary>
        /// Returns line number line (1-based, one line long) of textRange, or null when textRange
        /// is null or the lookup throws.
        /// </summary>
        private static Microsoft.Office.Core.TextRange2 GetLineTextRange2(Microsoft.Office.Core.TextRange2 textRange, int line)
        {
            if (textRange == null)
            {
                return null;
            }

            Microsoft.Office.Core.TextRange2 textRange2 = null;
            try
            {
                textRange2 = textRange.Lines[line, 1];
            }
            catch
            {
            }

            return textRange2;
        }

        /// <summary>
        /// Same pattern as GetLineTextRange2, but for one paragraph: null on a null range or on any
        /// exception.
        /// </summary>
        private static Microsoft.Office.Core.TextRange2 GetParagraphTextRange2(Microsoft.Office.Core.TextRange2 textRange, int paragraph)
        {
            if (textRange == null)
            {
                return null;
            }

            Microsoft.Office.Core.TextRange2 textRange2 = null;
            try
            {
                textRange2 = textRange.Paragraphs[paragraph, 1];
            }
            catch
            {
            }

            return textRange2;
        }

        /// <summary>
        /// Returns the single character at the 1-based position, or null on a null range or
        /// failure; GetParagraphHtml uses it for strike, shadow and highlight, which only
        /// TextRange2 exposes.
        /// </summary>
        private static Microsoft.Office.Core.TextRange2 GetCharTextRange2(Microsoft.Office.Core.TextRange2 textRange, int position)
        {
            if (textRange == null)
            {
                return null;
            }

            Microsoft.Office.Core.TextRange2 textRange2 = null;
            try
            {
               textRange2 = textRange.Characters[position, 1];
            }
            catch
            {
            }

            return textRange2;
        }

        internal static List<Microsoft.Office.Interop.PowerPoint.TextRange> GetTextRangeLines(Microsoft.Office.Interop.PowerPoint.TextRange textRange, KeyValuePair<int, int> kv)
        {
            List<Microsoft.Office.Interop.PowerPoint.TextRange> textRanges = new List<Microsoft.Office.Interop.PowerPoint.TextRange>();
            int occurrence = kv.Key;
            for (int i = occurrence; i < occurrence + kv.Value; i++)
            {
                var line = textRange.Lines(i);
                // In WPP a single line's text, after its trailing carriage returns are removed,
                // must hold no further '\r'; if it does, the exception reaches GetParagraph's
                // outer catch, which turns the whole result into null.
                if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                {
                    var lineText = line.Text?.TrimEnd('\r');
                    if (lineText?.Contains('\r') == true)
                    {
                        throw new Exception("Read line failed. Two or more lines were returned.");
                    }
                }

                textRanges.Add(line);
            }

            return textRanges;
        }

        /// <summary>
        /// Maps each old-style line range onto the TextRange2 object by start and length, so that
        /// line i in textRanges and line i in the result cover the same characters.
        /// </summary>
        internal static List<Microsoft.Office.Core.TextRange2> GetTextRangeLines2(Microsoft.Office.Core.TextRange2 textRange2, List<Microsoft.Office.Interop.PowerPoint.TextRange> textRanges)
        {
            List<Microsoft.Office.Core.TextRange2> textRange2s = null;
            if ((textRange2 != null) && (textRanges != null))
            {
                textRange2s = new List<Microsoft.Office.Core.TextRange2>();
                try
                {
                    Microsoft.Office.Core.TextRange2 item = null;
                    foreach (Microsoft.Office.Interop.PowerPoint.TextRange range in textRanges)
                    {
                        item = null;
                        if (range != null)
                        {
                            try
                            {
                                // Start and Length of the old-style range are reused as-is as the
                                // Characters arguments on textRange2; for a line starting at 12
                                // with length 7, characters 12 to 18 of textRange2 are taken.
                                int start = range.Start;
                                int length = range.Length;
                                item = textRange2.Characters[start, length];
                            }
                            catch
                            {
                                item = null;
                            }
                        }
                        // A null is still added when one line fails, which keeps the list aligned
                        // by index with textRanges; only a failure of the loop itself makes the
                        // whole result null.
                        textRange2s.Add(item);
                    }
                }
                catch
                {
                    textRange2s = null;
                }
            }

            return textRange2s;
        }

        /// <summary>
        /// The attribute lets the catch blocks below also receive corrupted-state exceptions, such
        /// as access violations raised through COM, instead of the process ending.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private static void GetParagraph(Microsoft.Office.Interop.PowerPoint.TextRange textRange, Microsoft.Office.Interop.PowerPoint.Shape pptShape, ShapeBase shape, ref float fontSize, ref List<Paragraph> paraList, bool textFirst)
        {
            // Fills paraList with one Paragraph per non-empty or bulleted paragraph of textRange;
            // paraList is set to null for picture bullets, formula or symbol text, a missing line
            // map or any exception.
            ThisAddIn.ApplicationVersion appVersion = Globals.ThisAddIn.AppVersion;
            Microsoft.Office.Core.TextRange2 pTextRange2 = GetTextRange2(pptShape);
            // When textFirst is false, a missing TextRange2 stops the work; when true, processing
            // goes on and every TextRange2 lookup later yields null, so strike, shadow and
            // highlight are left unset.
            if (!textFirst && (pTextRange2 == null))
            {
                paraList = null;
            }
            else
            {
                // Keys are 1-based paragraph numbers and values are (first line, line count)
                // pairs; the key == paragraphLineHash.Count test below relies on keys running from
                // 1 to Count.
                Dictionary<int, KeyValuePair<int, int>> paragraphLineHash = GetParagraphLineHash(textRange);
                if (paragraphLineHash == null)
                {
                    paraList = null;
                }
                else
                {
                    if (paraList == null)
                    {
                        paraList = new List<Paragraph>();
                    }

                    // startValue and style carry across paragraphs so that consecutive numbered
                    // paragraphs keep counting; both reset to -1 whenever the list is interrupted.
                    int startValue = -1;
                    int style = -1;
                    float trimWidth = 0f;
                    try
                    {
                        foreach (KeyValuePair<int, KeyValuePair<int, int>> kv in paragraphLineHash)
                        {
                            TextRange paragraph;
                            int key = kv.Key;
                            try
                            {
                                paragraph = textRange.Paragraphs(key, 1);
                            }
                            catch (Exception exception)
                            {
                                Globals.ThisAddIn.log("Get Paragraph failed.\n" + exception.ToString(), Definations.LogLevel.DEBUG);
                                continue;
                            }

                            BulletFormat bulletFormat = null;
                            // A paragraph whose text is empty once trailing '\r' is removed is
                            // skipped unless it shows a bullet; skipping it also resets numbering,
                            // so a numbered list after a blank line restarts at its own
                            // StartValue.
                            if (string.IsNullOrEmpty(paragraph.Text.TrimEnd(new char[] { '\r' })))
                            {
                                bool noVisibleBullet = true;
                                try
                                {
                                    bulletFormat = paragraph.ParagraphFormat.Bullet;
                                    if ((bulletFormat != null) && (bulletFormat.Visible == Microsoft.Office.Core.MsoTriState.msoTrue))
                                    {
                                        noVisibleBullet = false;
                                    }
                                }
                                catch
                                {
                                }

                                if (noVisibleBullet)
                                {
                                    startValue = -1;
                                    style = -1;
                                    continue;
                                }
                            }

                            // Fetching the lines can throw in WPP; this sits outside the inner
                            // try, so such an error goes to the outer catch and discards the whole
                            // list.
                            List<TextRange> textRangeLines = GetTextRangeLines(textRange, kv.Value);
                            bulletFormat = paragraph.ParagraphFormat.Bullet;
                            Microsoft.Office.Interop.PowerPoint.Font bulletFont = paragraph.ParagraphFormat.Bullet.Font;
                            ParagraphFormat format2 = paragraph.ParagraphFormat;
                            Paragraph paragraph2 = new Paragraph
                            {
                                SpaceWithin = format2.SpaceWithin,
                                SpaceLine = format2.LineRuleWithin == Microsoft.Office.Core.MsoTriState.msoTrue
                            };
                            // The spacing read here is zeroed on the live PowerPoint paragraph so
                            // the bounds below are measured without it; the finally block puts the
                            // same values back. The first paragraph handles only SpaceAfter, the
                            // last only SpaceBefore, and a single paragraph takes the key == 1
                            // branch.
                            if (key == 1)
                            {
                                paragraph2.SpaceAfter = format2.SpaceAfter;
                                format2.SpaceAfter = 0.0f;
                            }
                            else if (key == paragraphLineHash.Count)
                            {
                                paragraph2.SpaceBefore = format2.SpaceBefore;
                                format2.SpaceBefore = 0.0f;
                            }
                            else
                            {
                                paragraph2.SpaceAfter = format2.SpaceAfter;
                                paragraph2.SpaceBefore = format2.SpaceBefore;
                                format2.SpaceAfter = 0.0f;
                                format2.SpaceBefore = 0.0f;
                            }

                            try
                            {
                                paragraph2.ParagraphNumber = key;
                                paragraph2.IndentLevel = paragraph.IndentLevel;
                                bool trimLineFirst = false;
                                // Only visible bullets get a BulletFont, number and bullet bound;
                                // trimLineFirst records that the first line carries a bullet for
                                // the WPP width correction below.
                                if (bulletFormat.Visible == Microsoft.Office.Core.MsoTriState.msoTrue)
                                {
                                    PpBulletType type = bulletFormat.Type;
                                    // A picture bullet cannot be written as text, so the whole
                                    // shape's result becomes null and the finally block still
                                    // restores spacing.
                                    if (type == Microsoft.Office.Interop.PowerPoint.PpBulletType.ppBulletPicture)
                                    {
                                        paraList = null;
                                        return;
                                    }

                                    if (type != Microsoft.Office.Interop.PowerPoint.PpBulletType.ppBulletNone)
                                    {
                                        trimLineFirst = true;
                                        FontEx font = new FontEx
                                        {
                                            Name = bulletFont.Name,
                                            Size = bulletFont.Size
                                        };
                                        try
                                        {
                                            font.RGB = bulletFont.Color.RGB;
                                        }
                                        catch
                                        {
                                        }

                                        paragraph2.BulletFont = font;
                                        // IsNumber is true only for numbered bullets; other
                                        // visible bullet types keep IsNumber false and get no
                                        // Number.
                                        bool? isNumber = paragraph2.IsNumber = new bool?(bulletFormat.Type == Microsoft.Office.Interop.PowerPoint.PpBulletType.ppBulletNumbered);
                                        if (isNumber.HasValue && isNumber.Value)
                                        {
                                            // A new sequence starts on the first numbered
                                            // paragraph or when the style changes; otherwise
                                            // numbering continues. Three numbered paragraphs in
                                            // one style with StartValue 1 get Numbers 1, 2 and 3.
                                            if ((style == -1) || (style != (int)bulletFormat.Style))
                                            {
                                                startValue = bulletFormat.StartValue;
                                                style = (int)bulletFormat.Style;
                                            }

                                            paragraph2.Style = bulletFormat.Style.ToString();
                                            paragraph2.Number = new int?(startValue++);
                                        }

                                        // For an unnumbered bullet whose first character text
                                        // matches one of the two checked strings, the character
                                        // code 8226 is written both to the Paragraph and back to
                                        // the PowerPoint bullet; in this file Character is set
                                        // only here, so only these paragraphs get BulletHtml
                                        // further down.
                                        if((type==PpBulletType.ppBulletUnnumbered) && (textRangeLines[0].Characters(1, 1).Text == "\u0007" || textRangeLines[0].Characters(1, 1).Text == "••"))
                                            paragraph2.Character = bulletFormat.Character = 8226;

                                        // With BoundLeft 110 and shape.Left 100, firstLineLeft is
                                        // 10 under WPP and 3*110 - 2*100 = 130 otherwise.
                                        float firstLineLeft = (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP) ? (textRangeLines[0].BoundLeft - shape.Left) : (3 * textRangeLines[0].BoundLeft - 2 * shape.Left);

                                        // Continuing the example, a 130 offset with shape.Left 100
                                        // and an 18 pt bullet font gives trimWidth 130 - 100 - 18
                                        // = 12, which becomes the non-WPP bullet Left.
                                        trimWidth = firstLineLeft - Math.Abs(shape.Left) - font.Size;
                                        Bound bound = new Bound
                                        {
                                            FontSize = new float?(font.Size),
                                            Left = (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP) ? (textRangeLines[0].BoundLeft - shape.Left) : trimWidth,
                                            Width = (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP) ? (textRangeLines[0].Characters(1, 1).BoundWidth - font.Size) : (trimWidth - textRangeLines[0].BoundLeft),
                                            Height = textRangeLines[0].BoundHeight
                                        };
                                        // The first paragraph's bullet top is measured from the
                                        // shape's top; later ones use the previous paragraph's
                                        // height and the space after, as noted below.
                                        if (paraList.Count == 0)
                                            bound.Top = textRangeLines[0].BoundTop - shape.Top;
                                        else
                                        {
                                            // The top offset is taken relative to the previous
                                            // paragraph's box, the last one added to paraList. For
                                            // example, BoundTop 120, previous height 30, shape top
                                            // 50 and SpaceAfter 6 give 120 - 30 - 50 - 6 = 34.
                                            bound.Top = textRangeLines[0].BoundTop - paraList[paraList.Count - 1].Bound.Height - shape.Top - paragraph2.SpaceAfter;
                                        }
                                        paragraph2.BulletBound = bound;
                                    }
                                }

                                float bulletExtraWidth = 0f;
                                // For WPP, the first character is duplicated in front of itself.
                                // Its measured width minus the width of the copy, now at position
                                // 2, gives bulletExtraWidth, the extra width the bullet adds to the first
                                // character. The inserted copy is then deleted, so the text ends
                                // up unchanged.
                                if ((appVersion == ThisAddIn.ApplicationVersion.WPP) && trimLineFirst)
                                {
                                    TextRange range = textRangeLines[0].Characters(1, 1);
                                    TextRange range3 = textRangeLines[0].InsertBefore(range.Text);
                                    range = textRangeLines[0].Characters(2, 1);
                                    bulletExtraWidth = textRangeLines[0].Characters(1, 1).BoundWidth - range.BoundWidth;
                                    range3.Characters(1, 1).Delete();
                                }

                                // The paragraph box is measured from textRange, the range passed
                                // into this method, and in WPP is moved right and narrowed by the
                                // bullet's extra width found above.
                                Bound bound2 = new Bound
                                {
                                    Left = (appVersion == ThisAddIn.ApplicationVersion.WPP) ? ((textRange.BoundLeft - shape.Left) + bulletExtraWidth) : (textRange.BoundLeft - shape.Left),
                                    Width = (appVersion == ThisAddIn.ApplicationVersion.WPP) ? (textRange.BoundWidth - bulletExtraWidth) : textRange.BoundWidth,
                                    Height = textRange.BoundHeight
                                };
                                // A width under 1 point, as a zero-width measurement would give,
                                // is replaced by the shape's width so the box is never empty.
                                if (bound2.Width < 1f)
                                {
                                    bound2.Width = shape.Width;
                                }
                                
                                // Same top rule as the bullet bound: relative to the shape for the
                                // first added paragraph, otherwise reduced by the previous
                                // paragraph's Bound.Height and this paragraph's SpaceAfter.
                                if (paraList.Count == 0)
                                    bound2.Top = textRange.BoundTop - shape.Top;
                                else
                                {
                                    bound2.Top = textRange.BoundTop - paraList[paraList.Count - 1].Bound.Height - shape.Top - paragraph2.SpaceAfter;
                                }
                                paragraph2.Bound = bound2;
                                
                                // fontSize is the shared base size for em units; GetParagraphHtml
                                // may set it through ref when it is still 0, and that value then
                                // carries over to later paragraphs and shapes.
                                shape.FontSize = new float?(fontSize);
                                List<Line> lines = new List<Line>();
                                // May be null when pTextRange2 is null or the mapping failed; the
                                // loop then passes null TextRange2 values per line.
                                List<Microsoft.Office.Core.TextRange2> textRangeLines2 = GetTextRangeLines2(pTextRange2, textRangeLines);
                                string textAlign = null;
                                Microsoft.Office.Interop.PowerPoint.TextRange oTR = null;
                                Microsoft.Office.Core.TextRange2 oTR2 = null;
                                // Runs once per line of the paragraph, kv.Value.Value being the
                                // line count from GetParagraphLineHash, so textRangeLines has at
                                // least that many entries.
                                for (int i = 0; i < kv.Value.Value; i++)
                                {
                                    oTR = textRangeLines[i];
                                    oTR2 = null;
                                    if ((textRangeLines2 != null) && (textRangeLines2.Count > i))
                                    {
                                        oTR2 = textRangeLines2[i];
                                    }

                                    textAlign = null;
                                    List<TextInfo> texts = null;
                                    // A null result means a formula (Cambria Math) or symbol
                                    // character was met; the whole shape's list is then dropped
                                    // instead of returning partial HTML.
                                    string parHtml = GetParagraphHtml(oTR, oTR2, ref fontSize, out textAlign, ref texts, shape);
                                    if (parHtml == null)
                                    {
                                        paraList = null;
                                        return;
                                    }

                                    Line line = new Line();
                                    // Line bounds are relative to textRange's box; in WPP the
                                    // width is reduced by the first character's width minus the
                                    // bullet font size.
                                    line.Bound = new Bound
                                    {
                                        Left = oTR.BoundLeft - textRange.BoundLeft,
                                        Top = oTR.BoundTop - textRange.BoundTop,
                                        Width = (appVersion == ThisAddIn.ApplicationVersion.WPP) ? (oTR.BoundWidth - (oTR.Characters(1, 1).BoundWidth - bulletFont.Size)) : oTR.BoundWidth,
                                        Height = oTR.BoundHeight
                                    };
                                    // As with the paragraph box, a line measured under 1 point
                                    // wide falls back to the paragraph's width.
                                    if (line.Bound.Width < 1f)
                                    {
                                        line.Bound.Width = paragraph2.Bound.Width;
                                    }

                                    if (!string.IsNullOrEmpty(textAlign))
                                    {
                                        line.TextAlign = textAlign;
                                    }

                                    if ((texts != null) && (texts.Count > 0))
                                    {
                                        line.Texts = texts;
                                    }

                                    line.Html = parHtml;
                                    lines.Add(line);
                                }

                                if (lines.Count > 0)
                                {
                                    paragraph2.Lines = lines;
                                }

                                // Bullet fonts are added to Utils.FontList once each, like text
                                // fonts in GenerateParagraphHtml, so the collected font set
                                // includes them.
                                if (paragraph2.Character.HasValue)
                                {
                                    if (!Utils.FontList.Contains(paragraph2.BulletFont.Name))
                                    {
                                        Utils.FontList.Add(paragraph2.BulletFont.Name);
                                    }

                                    // The bullet is written as a numeric character reference at a
                                    // fixed 1em; for Character 8226 and a red bullet the span
                                    // holds "&#8226;" with color #FF0000.
                                    paragraph2.BulletHtml = string.Format("<span style='font-family:\"{0}\";font-size:{1}em;color:{3}'>&#{2};</span>", paragraph2.BulletFont.Name, 1, paragraph2.Character.Value, ColorTranslator.ToHtml(HtmlUtils.Translate(paragraph2.BulletFont.RGB)));
                                }

                                paraList.Add(paragraph2);
                            }
                            finally
                            {
                                // Runs even after an early return or exception, writing back the
                                // SpaceAfter and SpaceBefore copied into paragraph2 so the
                                // presentation keeps its original spacing.
                                if (key == 1)
                                {
                                    format2.SpaceAfter = paragraph2.SpaceAfter;
                                }
                                else if (key == paragraphLineHash.Count)
                                {
                                    format2.SpaceBefore = paragraph2.SpaceBefore;
                                }
                                else
                                {
                                    format2.SpaceAfter = paragraph2.SpaceAfter;
                                    format2.SpaceBefore = paragraph2.SpaceBefore;
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any error not caught per paragraph, including the WPP line check, is
                        // logged and turns the whole result into null, so callers must handle both
                        // null and an empty list.
                        Globals.ThisAddIn.log("Get paragraphs failed." + Environment.NewLine + exception.ToString(), Definations.LogLevel.ERROR, null);
                        paraList = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty list, not null, when the shape has no fill or is rotated; null is
        /// returned only when the inner GetParagraph fails.
        /// </summary>
        internal static List<Paragraph> GetParagraph(Microsoft.Office.Interop.PowerPoint.TextRange textRange, Rain.PPTalk.Shape shape, ref float fontSize, bool textFirst = false)
        {
            List<Paragraph> paraList = new List<Paragraph>();
            if ((shape.Fill != null) && (shape.Rotation == 0f))
            {
                GetParagraph(textRange, shape.PPTShape, shape, ref fontSize, ref paraList, textFirst);
            }

            return paraList;
        }

        /// <summary>
        /// Same as the overload above but with no rotation check and with textFirst always false,
        /// so a shape without TextRange2 gives null.
        /// </summary>
        internal static List<Paragraph> GetParagraph(Microsoft.Office.Interop.PowerPoint.TextRange textRange, Rain.Lesson.Shape shape, ref float fontSize)
        {
            List<Paragraph> paraList = new List<Paragraph>();
            if (shape.Fill != null)
            {
                GetParagraph(textRange, shape.PPTShape, shape, ref fontSize, ref paraList, false);
            }

            return paraList;
        }

        internal static Dictionary<int, KeyValuePair<int, int>> GetParagraphLineHash(Microsoft.Office.Interop.PowerPoint.TextRange textRange)
        {
            if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
            {
                Dictionary<int, KeyValuePair<int, int>> wppLineRanges = new Dictionary<int, KeyValuePair<int, int>>();
                int wppParagraphCount = 1;
                // In WPP lengths are compared with trailing '\r' removed from both sides; this
                // loop has no upper bound and stops only when the lengths match.
                while (textRange.Paragraphs(1, wppParagraphCount).Text.TrimEnd(new char[] { '\r' }).Length != textRange.Text.TrimEnd(new char[] { '\r' }).Length)
                {
                    wppParagraphCount++;
                }

                int wppFirstLine = 1;
                for (int i = 1; i <= wppParagraphCount; i++)
                {
                    TextRange range = textRange.Paragraphs(i, 1);
                    int lineCount = 1;
                    // Lines are added from wppFirstLine until their combined length equals the paragraph
                    // length. If this takes more than 100 lines, no match is assumed and null is
                    // returned, so the caller produces no paragraphs.
                    while (range.Text.Trim(new char[] { '\r' }).Length != textRange.Lines(wppFirstLine, lineCount).Text.Trim(new char[] { '\r' }).Length)
                    {
                        lineCount++;
                        if (lineCount > 100)
                        {
                            return null;
                        }
                    }

                    // The next paragraph's lines start right after this one's, so the pairs cover
                    // the lines in order without gaps or overlap.
                    KeyValuePair<int, int> pair = new KeyValuePair<int, int>(wppFirstLine, lineCount);
                    wppLineRanges[i] = pair;
                    wppFirstLine += lineCount;
                }

                return wppLineRanges;
            }

            Dictionary<int, KeyValuePair<int, int>> lineRanges = new Dictionary<int, KeyValuePair<int, int>>();
            int paragraphCount = 1;
            // Outside WPP the raw lengths, '\r' included, are compared; this loop is also
            // unbounded.
            while (textRange.Paragraphs(1, paragraphCount).Text.Length != textRange.Text.Length)
            {
                paragraphCount++;
            }

            int firstLine = 1;
            for (int j = 1; j <= paragraphCount; j++)
            {
                TextRange range2 = textRange.Paragraphs(j, 1);
                int lineCount = 1;
                // This loop has no upper bound. It ends only when a run of lines starting at firstLine
                // has exactly the paragraph's text length.
                while (range2.Text.Length != textRange.Lines(firstLine, lineCount).Text.Length)
                {
                    lineCount++;
                }

                KeyValuePair<int, int> pair2 = new KeyValuePair<int, int>(firstLine, lineCount);
                lineRanges[j] = pair2;
                firstLine += lineCount;
            }

            return lineRanges;
        }

        /// <summary>
        /// True when the range has single or double strikethrough; a null range or any failure
        /// reading the font gives false.
        /// </summary>
        private static bool HasStrike(Microsoft.Office.Core.TextRange2 textRange)
        {
            if (textRange == null)
            {
                return false;
            }

            bool hasStrike = false;
            try
            {
                if (textRange != null)
                {
                    hasStrike = (textRange.Font.StrikeThrough == MsoTriState.msoTrue) || (textRange.Font.DoubleStrikeThrough == Microsoft.Office.Core.MsoTriState.msoTrue);
                }
            }
            catch
            {
            }

            return hasStrike;
        }

        /// <summary>
        /// Returns shadow settings with the colour as an HTML string, or null when there is no
        /// range, the shadow size is 0 or less, the style is mixed, or reading fails.
        /// </summary>
        private static Shadow GetShadow(Microsoft.Office.Core.TextRange2 textRange)
        {
            if (textRange == null)
            {
                return null;
            }

            Shadow shadow = null;
            try
            {
                if (textRange != null)
                {
                    Microsoft.Office.Core.ShadowFormat format = textRange.Font.Shadow;
                    if ((format.Size > 0f) && (format.Style != Microsoft.Office.Core.MsoShadowStyle.msoShadowStyleMixed))
                    {
                        shadow = new Shadow
                        {
                            Style = format.Style.ToString(),
                            Blur = format.Blur,
                            ForeColor = ColorTranslator.ToHtml(HtmlUtils.Translate(format.ForeColor.RGB)),
                            OffsetX = format.OffsetX,
                            OffsetY = format.OffsetY
                        };
                    }
                }
            }
            catch
            {
            }

            return shadow;
        }

        /// <summary>
        /// -2 stands for "no highlight"; GenerateParagraphHtml writes a background only when the
        /// value is 0 or more.
        /// </summary>
        private static int GetHighlight(Microsoft.Office.Core.TextRange2 textRange)
        {
            if (textRange == null)
            {
                return -2;
            }

            int highlight = -2;
            try
            {
                Microsoft.Office.Core.ColorFormat format = textRange.Font.Highlight;
                // In WPP an RGB-typed highlight of 0 is read as no highlight, so black is never
                // written as a highlight there; a mixed colour type also stays -2.
                if ((Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP) && ((format.RGB == 0) && (format.Type == Microsoft.Office.Core.MsoColorType.msoColorTypeRGB)))
                {
                    highlight = -2;
                }
                else if (format.Type != Microsoft.Office.Core.MsoColorType.msoColorTypeMixed)
                {
                    highlight = format.RGB;
                }
            }
            catch
            {
            }

            return highlight;
        }

        /// <summary>
        /// Builds one line's HTML as a &lt;p&gt; with the line's alignment, holding one span per
        /// run of characters whose FontEx compares equal. Each run also goes into texts. Returns
        /// string.Empty for blank text and null when a Cambria Math or symbol character is found.
        /// </summary>
        private static string GetParagraphHtml(Microsoft.Office.Interop.PowerPoint.TextRange textRange, Microsoft.Office.Core.TextRange2 textRange2, ref float standardFontSize, out string textAlign, ref List<TextInfo> texts, ShapeBase shape)
        {
            textAlign = null;
            // TrimEnd with no characters trims white space, so a whitespace-only line returns an
            // empty string and the caller keeps the line with empty Html.
            if (string.IsNullOrEmpty(textRange.Text) || string.IsNullOrEmpty(textRange.Text.TrimEnd(Array.Empty<char>())))
            {
                return string.Empty;
            }

            if (texts == null)
            {
                texts = new List<TextInfo>();
            }

            TextInfo textInfo = null;
            int start = 1;
            int end = 1;
            List<FontEx> runFonts = new List<FontEx>();
            StringBuilder sbHtml = new StringBuilder();
            int length = textRange.Text.Length;
            // The loop goes one past the last character so the final iteration (i == length + 1)
            // always flushes the last open run.
            for (int i = 1; i <= (length + 1); i++)
            {
                Microsoft.Office.Interop.PowerPoint.TextRange oTR = textRange.Characters(i, 1);
                Microsoft.Office.Core.TextRange2 oTR2 = GetCharTextRange2(textRange2, i);
                // The opening <p> is written once, from the alignment of the first character read;
                // GenerateParagraphHtml then sees a non-empty builder and does not write another.
                if (sbHtml.Length == 0)
                {
                    switch (oTR.ParagraphFormat.Alignment)
                    {
                        case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignCenter:
                            textAlign = "center";
                            break;

                        case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignRight:
                            textAlign = "right";
                            break;

                        case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignJustify:
                        case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignJustifyLow:
                            textAlign = "justify";
                            break;

                        default:
                            textAlign = "left";
                            break;
                    }

                    sbHtml.AppendLine(string.Format("<p style='text-align:{0};'>", textAlign));
                }

                // Every character gets a full FontEx; runs are split wherever FontEx.Equals says
                // two neighbouring characters differ.
                FontEx newChar = new FontEx
                {
                    Size = oTR.Font.Size,
                    RGB = oTR.Font.Color.RGB,
                    Bold = oTR.Font.Bold == Microsoft.Office.Core.MsoTriState.msoTrue,
                    Underline = oTR.Font.Underline == Microsoft.Office.Core.MsoTriState.msoTrue,
                    Subscript = oTR.Font.Subscript == Microsoft.Office.Core.MsoTriState.msoTrue,
                    Superscript = oTR.Font.Superscript == Microsoft.Office.Core.MsoTriState.msoTrue,
                    Italic = oTR.Font.Italic == Microsoft.Office.Core.MsoTriState.msoTrue,
                    Strike = HasStrike(oTR2),
                    Shadow = GetShadow(oTR2),
                    Highlight = GetHighlight(oTR2)
                };
                string htmlText = GetHtmlText(oTR.Text);
                newChar.Symbol = htmlText.StartsWith("&#");
                // Three UTF-8 bytes means a character from U+0800 to U+FFFF; Thai (U+0E01) takes
                // the complex-script font name, a CJK character such as U+4E2D takes the far-east
                // name, and ASCII takes Name.
                if (Encoding.UTF8.GetBytes(oTR.Text).Length == 3)
                {
                    if (ContainThai(oTR.Text))
                    {
                        newChar.Name = oTR.Font.NameComplexScript;
                    }
                    else
                    {
                        newChar.Name = oTR.Font.NameFarEast;
                    }
                }
                else
                {
                    newChar.Name = oTR.Font.Name;
                }

                // Only Cambria Math marks the shape as a formula; a symbol character alone returns
                // null with IsFormula set to false.
                if((oTR.Font.Name == "Cambria Math") || newChar.Symbol)
                {
                    shape.IsFormula = (oTR.Font.Name == "Cambria Math");
                    return null;
                }

                //根据属性文本框添加标识
                bool linkStart = false, linkEnd = false;
                if (shape.TextRanges != null && shape.TextRanges is List<TextRange>)
                {
                    List<TextRange> textRanges = shape.TextRanges as List<TextRange>;
                    if (textRanges != null && textRanges.Count > 0)
                    {
                        foreach (TextRange tr in textRanges)
                        {
                            if (oTR.Start == tr.Start)
                            {
                                linkStart = true;
                            }
                            if (oTR.Start - 1 == tr.Start + tr.Length - 1)
                            {
                                linkEnd = true;
                            }

                            // A character inside one of the shape's link ranges gets that range's
                            // first and last positions on its FontEx, and the search stops at the
                            // first matching range.
                            if (oTR.Start >= tr.Start && oTR.Start <= tr.Start + tr.Length - 1)
                            {
                                newChar.LinkStart = tr.Start;
                                newChar.LinkEnd = tr.Start + tr.Length - 1;
                                break;
                            }
                        }
                    }
                }

                if (runFonts.Count == 0)
                {
                    runFonts.Add(newChar);
                }
                else if (!runFonts[runFonts.Count - 1].Equals(newChar) || (i == (length + 1)))
                {
                    // When the font changes, characters start to i - 1 are emitted with the
                    // previous run's font. For "abC" with only C bold: at i = 3 characters 1-2 are
                    // flushed and a bold run starts at 3; at i = 4 the end-of-text test flushes
                    // Characters(3, 1).
                    textInfo = null;
                    end = i;
                    var cSeg = textRange.Characters(start, end - start);
                    GenerateParagraphHtml(ref sbHtml, cSeg, runFonts[runFonts.Count - 1], ref standardFontSize, ref textInfo);
                    if ((textInfo != null) && !string.IsNullOrEmpty(textInfo.Text))
                    {
                        texts.Add(textInfo);
                    }
                }

                // A changed font opens a new run starting at i; runFonts keeps every run's font,
                // and only its last entry is compared.
                if ((runFonts.Count > 0) && !runFonts[runFonts.Count - 1].Equals(newChar))
                {
                    runFonts.Add(newChar);
                    start = i;
                }

                // Link markers are appended at this character's point in the builder, after any
                // run flushed in this iteration; the closing tag comes first so a link that ends
                // where another begins closes before the next opens.
                if (linkEnd)
                {
                    sbHtml.Append("</span>");
                }

                if (linkStart)
                {
                    sbHtml.Append("<span class='hyperlink'>");
                }
            }

            // The closing </p> is added only if something was written, which is always the case
            // once the loop ran, since the first iteration writes the <p>.
            if (sbHtml.Length > 0)
            {
                sbHtml.AppendLine("</p>");
            }

            return sbHtml.ToString();
        }

        /// <summary>
        /// True when the input holds any character of the Thai block, U+0E00 to U+0E7F.
        /// </summary>
        private static bool ContainThai(string input)
        { 
            string thai = @"[\u0E00-\u0E7F]";
            return Regex.IsMatch(input, thai);   
        }

        /// <summary>
        /// Office colour integers keep red in the low byte, while Color.FromArgb(int) reads the low
        /// byte as blue, so R and B are swapped. Office 0x0000FF (red) becomes Color R=255, G=0,
        /// B=0, and the three-argument FromArgb makes it fully opaque.
        /// </summary>
        public static Color Translate(int rgb)
        {
            Color color = Color.FromArgb(rgb);
            return Color.FromArgb(color.B, color.G, color.R);
        }

        /// <summary>
        /// trans is clamped to 0..1 and turned into opacity; 0.25 with Office red gives
        /// "rgba(255,0,0,0.75)".
        /// </summary>
        public static string Translate(int rgb, float trans)
        {
            Color color = Color.FromArgb(rgb);
            if (trans < 0f)
            {
                trans = 0f;
            }
            else if (trans > 1f)
            {
                trans = 1f;
            }

            return string.Format("rgba({1},{2},{3},{0})", new object[] { 1f - trans, color.B, color.G, color.R });
        }

        /// <summary>
        /// Reads a CSS "rgb(r, g, b)" string into a standard ARGB integer with alpha 255, so
        /// "rgb(255, 0, 0)" gives 0xFFFF0000. A missing match gives 0, and a component above 255
        /// makes FromArgb throw, which also gives 0.
        /// </summary>
        public static int GetRGBValueFromHtmlAttr(string colorStr)
        {
            int argb = 0;
            try
            {
                // The lookbehind needs the literal "rgb(" right before the numbers; spaces are
                // allowed only after "rgb(" and after each comma.
                Regex regex = new Regex(@"(?<=rgb\() *(?<r>[0-9]+), *(?<g>[0-9]+), *(?<b>[0-9]+)\).*");
                Match match = regex.Match(colorStr);
                if (match.Success)
                {
                    argb = Color.FromArgb(int.Parse(match.Groups["r"].Value), int.Parse(match.Groups["g"].Value), int.Parse(match.Groups["b"].Value)).ToArgb();
                }
            }
            catch
            {
            }
            return argb;
        }

        /// <summary>
        /// Returns the first number in the string, with or without a "px" suffix, so " 12.5px"
        /// gives 12.5; no match or a parse failure gives 0.
        /// </summary>
        public static float GetPXValueFromHtmlAttr(string pxStr)
        {
            float px = 0;
            try
            {
                // The pattern is not anchored, so a number anywhere in the string is taken,
                // including a leading minus sign.
                Regex regex = new Regex(@" *(?<px>-?[0-9]+(\.[0-9]+)?)(px)?.*");
                Match match = regex.Match(pxStr);
                if (match.Success)
                {
                    px = float.Parse(match.Groups["px"].Value);
                }
            }
            catch
            {
            }
            return px;
        }

        /// <summary>
        /// A simpler form of GenerateParagraphHtml: it writes size, colour, bold and vertical
        /// alignment, HTML-encodes the text with HttpUtility and leaves texts and font lists
        /// unchanged.
        /// </summary>
        private static void GenerateHtml(ref StringBuilder sbHtml, Microsoft.Office.Interop.PowerPoint.TextRange tr, FontEx font, ref float standardFontSize)
        {
            // The first run seen sets the base size when it is 0, so that run gets 1.00em and
            // later runs are scaled against it.
            if (standardFontSize == 0f)
            {
                standardFontSize = font.Size;
            }

            StringBuilder builder = new StringBuilder();
            if (sbHtml.Length == 0)
            {
                string textAlign;
                switch (tr.ParagraphFormat.Alignment)
                {
                    case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignCenter:
                        textAlign = "center";
                        break;

                    case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignRight:
                        textAlign = "right";
                        break;

                    case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignJustify:
                    case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignJustifyLow:
                        textAlign = "justify";
                        break;

                    default:
                        textAlign = "left";
                        break;
                }

                sbHtml.AppendLine(string.Format("<p style='text-align:{0};'>", textAlign));
            }

            if (!string.IsNullOrEmpty(tr.Text))
            {
                if (font.Underline)
                {
                    builder.Append("<u>");
                }

                // Font size is written relative to the base size with two decimals; 24 pt against
                // 18 pt gives "1.33em".
                builder.AppendFormat("<span style='font-size:{0}em;color:{1};", (font.Size / standardFontSize).ToString("f2"), ColorTranslator.ToHtml(HtmlUtils.Translate(font.RGB)));
                if (font.Bold)
                {
                    builder.Append("font-weight:bold;");
                }

                if (font.Superscript)
                {
                    builder.Append("vertical-align:super;");
                }

                if (font.Subscript)
                {
                    builder.Append("vertical-align:sub;");
                }

                builder.Append("'>");
                builder.Append(HttpUtility.HtmlEncode(tr.Text));
                builder.Append("</span>");
                // The closing </u> depends on the opening tag being in this run's builder, which
                // holds only when font.Underline was set.
                if (builder.ToString().Contains("<u>"))
                {
                    builder.Append("</u>");
                }

                sbHtml.Append(builder.ToString());
            }
        }

        /// <summary>
        /// Writes one run as a styled span, opening the &lt;p&gt; if the builder is still empty. It
        /// records the run's font and encoded text in textInfo and registers the font in Utils.
        /// </summary>
        private static void GenerateParagraphHtml(ref StringBuilder sbHtml, Microsoft.Office.Interop.PowerPoint.TextRange tr, FontEx font, ref float standardFontSize, ref TextInfo textInfo)
        {
            if (standardFontSize == 0f)
            {
                standardFontSize = font.Size;
            }

            StringBuilder builder = new StringBuilder();
            if (sbHtml.Length == 0)
            {
                string textAlign;
                switch (tr.ParagraphFormat.Alignment)
                {
                    case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignCenter:
                        textAlign = "center";
                        break;

                    case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignRight:
                        textAlign = "right";
                        break;

                    case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignJustify:
                    case Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignJustifyLow:
                        textAlign = "justify";
                        break;

                    default:
                        textAlign = "left";
                        break;
                }

                sbHtml.AppendLine(string.Format("<p style='text-align:{0};'>", textAlign));
            }

            if (!string.IsNullOrEmpty(tr.Text))
            {
                if (font.Underline)
                {
                    builder.Append("<u>");
                }

                if (font.Strike)
                {
                    builder.Append("<s>");
                }

                // The font family comes first in the style so the symbol case below can remove it
                // by exact string match.
                builder.AppendFormat("<span style='font-family:\"{2}\";font-size:{0}em;color:{1};", (font.Size / standardFontSize).ToString("f2"), ColorTranslator.ToHtml(HtmlUtils.Translate(font.RGB)), font.Name);
                if (font.Bold)
                {
                    builder.Append("font-weight:bold;");
                }

                if (font.Superscript)
                {
                    builder.Append("vertical-align:super;");
                }

                if (font.Subscript)
                {
                    builder.Append("vertical-align:sub;");
                }

                if (font.Italic)
                {
                    builder.Append("font-style:italic;");
                }

                if (font.Shadow != null)
                {
                    builder.AppendFormat("text-shadow:{0}px {1}px {2}px {3};", new object[] { font.Shadow.OffsetX, font.Shadow.OffsetY, font.Shadow.Blur, font.Shadow.ForeColor });
                }

                // Highlight -2 from GetHighlight means none; 0 or more is an Office colour, turned
                // into a background.
                if (font.Highlight >= 0)
                {
                    builder.AppendFormat("background:{0};", ColorTranslator.ToHtml(HtmlUtils.Translate(font.Highlight)));
                }

                builder.Append("'>");
                string str = tr.Text;
                // A trailing vertical tab, PowerPoint's in-paragraph line break, is removed and
                // written as "  </br>" after the encoded text.
                if (str.EndsWith("\u000b"))
                {
                    str = str.TrimEnd(new char[] { '\u000b' });
                    str = GetHtmlText(str);
                    str = str + "  </br>";
                    builder.Append(str);
                }
                else
                {
                    str = GetHtmlText(str);
                    builder.Append(str);
                }

                // The encoded text is recorded under the font name, and the name is added to
                // FontList once, so the collected fonts include every run's font.
                Utils.AddFontStr(font.Name, str);
                if (!Utils.FontList.Contains(font.Name))
                {
                    Utils.FontList.Add(font.Name);
                }

                builder.Append("</span>");
                if (font.Underline)
                {
                    builder.Append("</u>");
                }

                if (font.Strike)
                {
                    builder.Append("</s>");
                }

                string newValue = builder.ToString();
                // For symbol runs the font-family declaration is removed from the finished span so
                // the text falls back to the surrounding font.
                if (font.Symbol)
                {
                    newValue = newValue.Replace(string.Format("font-family:\"{0}\";", font.Name), string.Empty);
                }

                sbHtml.Append(newValue);
                
                // textInfo is reused if the caller passed one; GetParagraphHtml passes null each
                // time, so each run gets a new TextInfo.
                if (textInfo == null)
                {
                    textInfo = new TextInfo();
                }

                textInfo.Font = font;
                textInfo.Text = GetHtmlText(tr.Text);
            }
        }

        /// <summary>
        /// HTML-encodes one character at a time. Named escapes such as "&lt;" to "&amp;lt;" are
        /// kept, and numeric escapes are kept only for surrogates and U+E000 to U+F7FF; any other
        /// character that HtmlEncode turns into a numeric escape is written as itself.
        /// </summary>
        public static string GetHtmlText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                string str = text[i].ToString();
                string encoded = HttpUtility.HtmlEncode(str);
                if (encoded.StartsWith("&#"))
                {
                    int code = Convert.ToInt32(encoded.Replace("&#", "").Replace(";", ""));
                    // 0xD800-0xDBFF and 0xDC00-0xDFFF are the high and low surrogate ranges, and
                    // 0xE000-0xF7FF lies in the Private Use Area; characters in these ranges stay
                    // as "&#...;", which GetParagraphHtml treats as a symbol.
                    if ((((code >= 0xd800) && (code <= 0xdbff)) || ((code >= 0xdc00) && (code <= 0xdfff))) || ((code >= 0xe000) && (code <= 0xf7ff)))
                    {
                        builder.Append(encoded);
                        continue;
                    }

                    builder.Append(str);
                    continue;
                }

                builder.Append(encoded);
            }

            return builder.ToString();
        }
    }
}
