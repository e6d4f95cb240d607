/*
 * Turns Office and PowerPoint formatting objects into nested, brace-delimited key:value text, with
 * each formatter splicing in the output of smaller ones such as the colour, font and shadow
 * formatters; it also provides helpers for strings, tags, server time and text measurement.
 * Formatters wrapped in try/catch return null on any exception. Because C# concatenation treats
 * null as empty, a failing child leaves only its key, as in ",glow:,line:". Formatters without a
 * handler let the exception rise to the nearest caller that catches one. The tag helpers split
 * text on '#' and parse each piece as a JSON object body with Json.NET to read its id and
 * shapetype.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Rain
{
    internal partial class Utils
    {
        #region 图片处理
        /// <summary>
        /// The border formatter has no handler, so a border read that throws escapes this method,
        /// while a failing format only blanks the format value. The name is inserted verbatim.
        /// </summary>
        static string GetHiloLinesString(HiLoLines hll)
        {
            return "{" + "border:" + GetBorderString(hll.Border) + ",format:" + GetFormatString(hll.Format) + ",name:" + hll.Name + "}";
        }

        /// <summary>
        /// Produces the same layout as the high-low lines string; only the source object differs.
        /// </summary>
        static string GetDropLinesString(DropLines dl)
        {
            return "{" + "border:" + GetBorderString(dl.Border) + ",format:" + GetFormatString(dl.Format) + ",name:" + dl.Name + "}";
        }

        static string GetFormatString(ChartFormat cf)
        {
            // Any exception, whether raised while reading this object or passed up from a child
            // formatter that has no handler of its own, makes the whole result null rather than a
            // partial string.
            try
            {
                return "{" + "autoshapetype:" + cf.AutoShapeType.ToString() + ",fill:" + GetFillString(cf.Fill) + ",glow:" + GetGlowString(cf.Glow) + ",line:" + GetLineString(cf.Line) + ",shadow:" + GetShadowString(cf.Shadow) + ",softedge:" + GetSoftEdgeString(cf.SoftEdge) + ",textframe2:" + GetTextFrame2String(cf.TextFrame2) + ",3d:" + Get3DString(cf.ThreeD) + "}";
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region 取得图片处理的格式化字符串
        static string GetFillString(ChartFillFormat fill)
        {
            // Enum and tri-state values are written through ToString, so they appear as member
            // names, while RGB appears as a plain integer.
            return "{" + "backcolor:" + fill.BackColor.RGB + ",forecolor:" + fill.ForeColor.RGB + ",gradientcolortype:" + fill.GradientColorType + ",gradientstyle:" + fill.GradientStyle + ",gradientvariant:" + fill.GradientVariant + ",pattern:" + fill.Pattern + ",presetgradienttype:" + fill.PresetGradientType + ",presettexture:" + fill.PresetTexture + ",texturetype:" + fill.TextureType + ",type:" + fill.Type + ",visible:" + fill.Visible + "}";
        }

        static string GetFillString(Microsoft.Office.Core.FillFormat fill)
        {
            // One unreadable property nulls the entire fill string, hiding the fields that could
            // be read.
            try
            {
                return "{" + "backcolor:" + fill.BackColor.RGB + ",forecolor:" + fill.ForeColor.RGB + ",gradientcolortype:" + fill.GradientColorType + ",gradientstyle:" + fill.GradientStyle + ",gradientvariant:" + fill.GradientVariant + ",pattern:" + fill.Pattern + ",presetgradienttype:" + fill.PresetGradientType + ",presettexture:" + fill.PresetTexture + ",texturetype:" + fill.TextureType + ",type:" + fill.Type + ",visible:" + fill.Visible + "}";
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string GetFillString(Microsoft.Office.Interop.PowerPoint.FillFormat fill)
        {
            // This overload has no handler, so a property read that throws propagates to the
            // caller.
            return "{" + "backcolor:" + fill.BackColor.RGB + ",forecolor:" + fill.ForeColor.RGB + ",gradientcolortype:" + fill.GradientColorType + ",gradientstyle:" + fill.GradientStyle + ",gradientvariant:" + fill.GradientVariant + ",pattern:" + fill.Pattern + ",presetgradienttype:" + fill.PresetGradientType + ",presettexture:" + fill.PresetTexture + ",texturetype:" + fill.TextureType + ",type:" + fill.Type + ",visible:" + fill.Visible + "}";
        }

        static string GetGlowString(GlowFormat glow)
        {
            try
            {
                // The colour goes through the core colour formatter, so a colour failure blanks
                // only the colour value, while any other failure nulls the whole glow.
                return "{" + "color:" + GetColorString(glow.Color) + ",radius:" + glow.Radius + ",transparency:" + glow.Transparency + "}";
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string GetLineString(Microsoft.Office.Interop.PowerPoint.LineFormat line)
        {
            // Both colours go through the PowerPoint colour formatter, which has no handler, so a
            // colour failure also throws out of this method.
            return "{" + "backcolor:" + GetColorString(line.BackColor) + ",beginarrowheadlength:" + line.BeginArrowheadLength + ",beginarrowheadstyle:" + line.BeginArrowheadStyle + ",beginarrowheadwidth:" + line.BeginArrowheadWidth + ",dashstyle:" + line.DashStyle + ",endarrowheadlength:" + line.EndArrowheadLength + ",endarrowheadstyle:" + line.EndArrowheadStyle + ",endarrowheadwidth:" + line.EndArrowheadWidth + ",forecolor:" + GetColorString(line.ForeColor) + ",insetpen:" + line.InsetPen + ",pattern:" + line.Pattern + ",style:" + line.Style + ",transparency:" + line.Transparency + ",visible:" + line.Visible + ",weight:" + line.Weight + "}";
        }

        static string GetReflectionString(ReflectionFormat reflection)
        {
            try
            {
                // Blur, offset, size and transparency are numeric values written in the current
                // culture's number format.
                return "{" + "blur:" + reflection.Blur + ",offset:" + reflection.Offset + ",size:" + reflection.Size + ",transparency:" + reflection.Transparency + ",type:" + reflection.Type + "}";
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string GetShadowString(Microsoft.Office.Interop.PowerPoint.ShadowFormat shadow)
        {
            // This overload has no handler, unlike the Office core overload below; its fore colour
            // uses the PowerPoint colour formatter and so can also throw.
            return "{" + "blur:" + shadow.Blur + ",forecolor:" + GetColorString(shadow.ForeColor) + ",obscured:" + shadow.Obscured + ",offsetx:" + shadow.OffsetX + ",offsety:" + shadow.OffsetY + ",rotatewithshape:" + shadow.RotateWithShape + ",size:" + shadow.Size + ",style:" + shadow.Style + ",transparency:" + shadow.Transparency + ",type:" + shadow.Type + ",visible:" + shadow.Visible + "}";
        }

        static string GetShadowString(Microsoft.Office.Core.ShadowFormat shadow)
        {
            try
            {
                // A failure in the fore colour only blanks that value through the core colour
                // formatter; any other failure nulls the whole shadow.
                return "{" + "blur:" + shadow.Blur + ",forecolor:" + GetColorString(shadow.ForeColor) + ",obscured:" + shadow.Obscured + ",offsetx:" + shadow.OffsetX + ",offsety:" + shadow.OffsetY + ",rotatewithshape:" + shadow.RotateWithShape + ",size:" + shadow.Size + ",style:" + shadow.Style + ",transparency:" + shadow.Transparency + ",type:" + shadow.Type + ",visible:" + shadow.Visible + "}";
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string GetSoftEdgeString(SoftEdgeFormat se)
        {
            try
            {
                // Returns null as a whole if either property read throws.
                return "{" + "radius:" + se.Radius + ",type:" + se.Type + "}";
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string Get3DString(Microsoft.Office.Interop.PowerPoint.ThreeDFormat d3)
        {
            // Reads 25 properties, with contour and extrusion colours nested as braced objects;
            // there is no handler, so a single failing read throws to the caller.
            return "{" + "bevelbottomdepth:" + d3.BevelBottomDepth + ",bevelbottominset:" + d3.BevelBottomInset + ",bevelbottomtype:" + d3.BevelBottomType + ",beveltopdepth:" + d3.BevelTopDepth + ",beveltopinset:" + d3.BevelTopInset + ",beveltoptype:" + d3.BevelTopType + ",contourcolor:" + GetColorString(d3.ContourColor) + ",contourwidth:" + d3.ContourWidth + ",depth:" + d3.Depth + ",extrusioncolor:" + GetColorString(d3.ExtrusionColor) + ",extrusioncolortype:" + d3.ExtrusionColorType + ",lightangle:" + d3.LightAngle + ",perspective:" + d3.Perspective + ",presetcamera:" + d3.PresetCamera + ",presetextrusiondirection:" + d3.PresetExtrusionDirection + ",presetlighting:" + d3.PresetLighting + ",presetlightingdirection:" + d3.PresetLightingDirection + ",presetmaterial:" + d3.PresetMaterial + ",preset3dformat:" + d3.PresetThreeDFormat + ",projecttext:" + d3.ProjectText + ",rotationx:" + d3.RotationX + ",rotationy:" + d3.RotationY + ",rotationz:" + d3.RotationZ + ",visible:" + d3.Visible + ",z:" + d3.Z + "}";
        }

        static string GetTextFrame2String(Microsoft.Office.Core.TextFrame2 tf)
        {
            try
            {
                // Nests the text range, its Font2 data, its paragraph format and that format's
                // bullet. The range text is inserted verbatim and may itself contain commas,
                // braces or line breaks. A failure in either font formatter only blanks that font
                // value, but any other failure nulls the whole text frame.
                return "{ autosize:" + tf.AutoSize +
            ",horizontalanchor:" + tf.HorizontalAnchor +
            ",verticleanchor:" + tf.VerticalAnchor +
            ",marginleft:" + tf.MarginLeft +
            ",margintop:" + tf.MarginTop +
            ",marginright:" + tf.MarginRight +
            ",marginbottom:" + tf.MarginBottom +
            ",orientation:" + tf.Orientation +
            ",wordwrap:" + tf.WordWrap +
            ",textrange:{" +
            "text:" + tf.TextRange.Text +
            ",boundleft:" + tf.TextRange.BoundLeft +
            ",boundtop:" + tf.TextRange.BoundTop +
            ",boundwidth:" + tf.TextRange.BoundWidth +
            ",boundheight:" + tf.TextRange.BoundHeight +
            ",count:" + tf.TextRange.Count +
            ",Font:" + GetFont2String(tf.TextRange.Font) +
            ",length: " + tf.TextRange.Length +
            ",paragraphformat: { alignment: " + tf.TextRange.ParagraphFormat.Alignment +
            ",bullet: { character: " + tf.TextRange.ParagraphFormat.Bullet.Character +
            ",font: " + GetFont2String(tf.TextRange.ParagraphFormat.Bullet.Font) +
            ",number: " + tf.TextRange.ParagraphFormat.Bullet.Number +
            ",relativesize: " + tf.TextRange.ParagraphFormat.Bullet.RelativeSize +
            ",startvalue: " + tf.TextRange.ParagraphFormat.Bullet.StartValue +
            ",style: " + tf.TextRange.ParagraphFormat.Bullet.Style +
            ",type: " + tf.TextRange.ParagraphFormat.Bullet.Type +
            ",usetextcolor: " + tf.TextRange.ParagraphFormat.Bullet.UseTextColor +
            ",usetextfont: " + tf.TextRange.ParagraphFormat.Bullet.UseTextFont +
            ",visible: " + tf.TextRange.ParagraphFormat.Bullet.Visible +
            "},,hangingpunctuation: " + tf.TextRange.ParagraphFormat.HangingPunctuation +
            ",lineruleafter: " + tf.TextRange.ParagraphFormat.LineRuleAfter +
            ",linerulebefore: " + tf.TextRange.ParagraphFormat.LineRuleBefore +
            ",linerulewithin: " + tf.TextRange.ParagraphFormat.LineRuleWithin +
            ",spaceafter: " + tf.TextRange.ParagraphFormat.SpaceAfter +
            ",spacebefore: " + tf.TextRange.ParagraphFormat.SpaceBefore +
            ",spacewithin: " + tf.TextRange.ParagraphFormat.SpaceWithin +
            ",textdirection: " + tf.TextRange.ParagraphFormat.TextDirection +
            ",wordwrap: " + tf.TextRange.ParagraphFormat.WordWrap +
            "}}}";
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string GetBorderString(ChartBorder b)
        {
            // Color is written through its own ToString rather than the colour formatter, so its
            // form depends on the object the chart border returns.
            return "{" + "color:" + b.Color + ",linestyle:" + b.LineStyle + ",weight:" + b.Weight + "}";
        }

        static string GetFont2String(Microsoft.Office.Core.Font2 font)
        {
            try
            {
                // Shadow and underline colour are nested through the core formatters, which absorb
                // their own failures; any other failed read nulls the whole font.
                return "{baselineoffset:" + font.BaselineOffset +
                ",bold:" + font.Bold +
                ",caps:" + font.Caps +
                ",embeddable:" + font.Embeddable +
                ",embedded:" + font.Embedded +
                ",italic:" + font.Italic +
                ",name:" + font.Name +
                ",nameascii:" + font.NameAscii +
                ",namecomplexscript:" + font.NameComplexScript +
                ",namefareast:" + font.NameFarEast +
                ",nameother:" + font.NameOther +
                ",shadow:" + GetShadowString(font.Shadow) +
                ",size:" + font.Size +
                ",subscript:" + font.Subscript +
                ",superscript:" + font.Superscript +
                ",underlinecolor:" + GetColorString(font.UnderlineColor) +
                ",underlinestyle:" + font.UnderlineStyle +
                "}";
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string GetFontString(Microsoft.Office.Interop.PowerPoint.Font font)
        {
            // Unlike Font2, Shadow here is written as its raw value rather than as a nested shadow
            // object, and the method has no handler.
            return "{autorotatenumbers:" + font.AutoRotateNumbers +
                ",baselineoffset:" + font.BaselineOffset +
                ",bold:" + font.Bold +
                ",color:" + GetColorString(font.Color) +
                ",emboss:" + font.Emboss +
                ",italic:" + font.Italic +
                ",name:" + font.Name +
                ",nameascii:" + font.NameAscii +
                ",namecomplexscript:" + font.NameComplexScript +
                ",namefareast:" + font.NameFarEast +
                ",nameother:" + font.NameOther +
                ",shadow:" + font.Shadow +
                ",size:" + font.Size +
                ",subscript:" + font.Subscript +
                ",superscript:" + font.Superscript +
                ",underline:" + font.Underline +
                "}";
        }

        static string GetColorString(Microsoft.Office.Interop.PowerPoint.ColorFormat c)
        {
            // Carries no TintAndShade field, unlike the core overload, and lets exceptions
            // propagate.
            return "{brightness:" + c.Brightness + ",rgb:" + c.RGB + "}";
        }

        static string GetColorString(Microsoft.Office.Core.ColorFormat c)
        {
            try
            {
                // An exception from any of the three reads nulls the whole colour string.
                return "{" + "brightness:" + c.Brightness + ",rgb:" + c.RGB + ",tintandshade:" + c.TintAndShade + "}";
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #endregion

        #region 字符串处理
        /// <summary>
        /// Never throws. Null or empty input gives 0, and so does any conversion exception, so
        /// "abc" → 0. Parsing uses the current culture, so the decimal separator follows the
        /// machine's settings.
        /// </summary>
        internal static float ConvertToSingle(string str)
        {
            float result = 0.0f;

            if (!string.IsNullOrEmpty(str))
            {
                try
                {
                    result = Convert.ToSingle(str);
                }
                catch
                {
                    result = 0.0f;
                }
            }

            return result;
        }

        /// <summary>
        /// Makes a server request on every call, and when that request falls back to the local
        /// clock the stamp comes from the local clock too. The epoch value has an unspecified kind,
        /// but subtraction uses ticks only, so the UTC conversion is what aligns the two.
        /// </summary>
        public static string GetServerTimeStamp()
        {
            // Seconds since 1970-01-01 UTC, truncated toward zero. GetServerDateTime returns local
            // time, so it is converted to UTC before the epoch is subtracted.
            return ((long)(GetServerDateTime().ToUniversalTime() - (new DateTime(1970, 1, 1))).TotalSeconds).ToString();
        }

        public static DateTime GetServerDateTime()
        {
            // The request's result is read only through OK and Response; a non-OK result skips
            // parsing and keeps the local time set below.
            Data.CallRet ret = Utils.GetJSON("/api/now", Globals.ThisAddIn.ActiveUser.Cookie, 15000);
            DateTime dateTime = DateTime.Now;

            if (ret.OK)
            {
                try
                {
                    JObject jo = JObject.Parse(ret.Response);

                    // The server value must match month/day/year with a 24-hour clock exactly.
                    // AssumeUniversal without AdjustToUniversal reads it as UTC and returns it
                    // converted to local time. A missing "Now" field casts to null, which makes
                    // TryParseExact fail.
                    if (!DateTime.TryParseExact((string)jo["Now"], "MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out dateTime))
                    {
                        // A failed TryParseExact leaves dateTime at DateTime.MinValue, so it has
                        // to be reset here.
                        dateTime = DateTime.Now;
                    }
                }
                catch
                {
                    dateTime = DateTime.Now;
                }
            }

            return dateTime;
        }

        /// <summary>
        /// Splits around the first run of numeric characters. For example, "ab12cd3" gives pre
        /// "ab", num "12" and after "cd3", and returns true, while "abc" puts everything in pre and
        /// returns false. Char.IsNumber also accepts non-ASCII numerics such as '½'. A null string
        /// throws.
        /// </summary>
        public static bool ExtraFirstNum(string str, ref string strNumPre, ref string strNum, ref string strAfter)
        {
            strNumPre = "";
            strNum = "";
            strAfter = "";
            bool bNumBegin = false;

            for (int i = 0; i < str.Length; i++)
            {
                if (Char.IsNumber(str, i))
                {
                    strNum = strNum + str.Substring(i, 1);
                    bNumBegin = true;
                }
                else
                {
                    if (bNumBegin)
                    {
                        // Everything from the first non-number after the run is copied whole, so
                        // later digits stay in strAfter.
                        strAfter = str.Substring(i, str.Length - i);
                        break;
                    }
                    else
                    {
                        strNumPre = strNumPre + str.Substring(i, 1);
                    }
                }
            }

            return bNumBegin;
        }

        /// <summary>
        /// Strings shorter than length are returned as they are. A string exactly length long still
        /// gets "..." appended, so "hello" with 5 becomes "hello...", and "abcdef" with 3 becomes
        /// "abc...". A negative length makes Substring throw.
        /// </summary>
        public static string GetBriefString(string str, int length)
        {
            if (str.Length < length)
            {
                return str;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(str.Substring(0, length));
            sb.Append("...");

            return sb.ToString();
        }

        public static string GetShapeTagText(string jstr)
        {
            // Both tags only need to appear somewhere; their order is not checked. The result runs
            // from the first ForeTag occurrence to the end of the string, so any text after
            // RearTag is kept.
            if (jstr.Contains(ForeTag) && jstr.Contains(RearTag))
            {
                int ptrBeg = jstr.IndexOf(ForeTag);
                string text = jstr.Substring(ptrBeg, jstr.Length - ptrBeg);
                return text;
            }
            else
            {
                return null;
            }
        }

        public static bool GetShapeTagTexts(string text, out string[] tagText, out string[] tagMath, out string[] tagShape)
        {
            // Each '#'-separated piece is classed by GetShapeIDAndType. A piece with an id goes to
            // the math list when shapetype is "OMath" and to the shape list otherwise. Pieces with
            // no id, including empty or unparseable ones, go to text. For example,
            // a#"id":"5","shapetype":"OMath"#b gives text [a, b] and math [the middle piece].
            string[] spliters = text.Split(new char[] { '#' });
            List<string> listShape = new List<string>();
            List<string> listMath = new List<string>();
            List<string> listText = new List<string>();

            for (int i = 0; i < spliters.Length; i++)
            {
                string id;
                string type;

                GetShapeIDAndType(spliters[i], out id, out type);

                if (!string.IsNullOrEmpty(id))
                {
                    if (type == "OMath")
                    {
                        listMath.Add(spliters[i]);
                    }
                    else
                    {
                        listShape.Add(spliters[i]);
                    }
                }
                else
                {
                    listText.Add(spliters[i]);
                }
            }

            tagShape = listShape.ToArray();
            tagMath = listMath.ToArray();
            tagText = listText.ToArray();

            // With no '#' present there is one piece, so the method returns false even though the
            // out arrays are still filled.
            if (spliters.Length == 1)
            {
                return false;
            }

            return true;
        }

        public static string[] ArraySplit(string text, string[] spliters)
        {
            List<string> strs = new List<string>();
            int ptrStart = 0;
            int ptrEnd = 0;
            string currentStr;

            // Markers must occur in array order after ptrStart. If one is missing, IndexOf returns
            // -1 and Substring throws ArgumentOutOfRangeException. The result always has
            // spliters.Length + 1 entries.
            for (int i = 0; i < spliters.Length; i++)
            {
                ptrEnd = text.IndexOf(Spliter + spliters[i] + Spliter + "_", ptrStart);
                currentStr = text.Substring(ptrStart, ptrEnd - ptrStart);
                strs.Add(currentStr);
                // Skips past the marker, counting it as the name plus three further characters.
                ptrStart = ptrEnd + spliters[i].Length + 3;
            }

            currentStr = text.Substring(ptrStart, text.Length - ptrStart);
            strs.Add(currentStr);

            return strs.ToArray();
        }

        public static void GetShapeIDAndType(string tagShape, out string id, out string type)
        {
            id = null;
            type = null;
            // The piece is treated as the body of a JSON object, so "id":"5" parses as {"id":"5"}.
            // Any parse or cast exception stops further reads, so if the shapetype cast throws,
            // the id already read is kept.
            string targetText = "{" + tagShape + "}";

            try
            {
                JObject tagObject = JObject.Parse(targetText);
                id = (string)tagObject["id"];
                type = (string)tagObject["shapetype"];
            }
            catch
            {
                return;
            }
        }

        public static string GetTagID(string tagText)
        {
            // Every "[" becomes "{" and every "]_" becomes "}", including any inside values, so [
            // "id":"7" ]_ becomes { "id":"7" }. Malformed input throws because there is no
            // handler, and a missing id yields null.
            return (string)JObject.Parse(tagText.Replace("[", "{").Replace("]_", "}"))["id"];
        }

        public static Size MeasureString(string candidate, TextBlock tb)
        {
            // Uses the TextBlock's font family, style, weight, stretch and size with the current
            // UI culture. The brush has no effect on size.
            FormattedText Tx = new FormattedText(
                candidate, System.Globalization.CultureInfo.CurrentUICulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                tb.FontSize, Brushes.Black);
            // FormattedText.Width leaves out trailing whitespace. Both values are in
            // device-independent units.
            return new Size(Tx.Width, Tx.Height);
        }
        #endregion
    }
}
