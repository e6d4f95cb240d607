/*
 * Turns chart formatting objects from the PowerPoint interop library into brace-wrapped key:value
 * text, one flat string per object. Series lines and tick labels embed the strings built for their
 * border, format and font, which gives nested braces.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Rain
{
    partial class Utils
    {   
        /// <summary>
        /// Each property is joined by string concatenation, so a null value shows up as empty text
        /// after its key.
        /// </summary>
        private static String GetInteriorString(Interior interior)
        {
            return "{color:" + interior.Color + ",invertifnegative:" + interior.InvertIfNegative + ",pattern:" + interior.Pattern + ",patterncolor:" + interior.PatternColor + "}";
        }

        private static String GetSeriesLinesString(SeriesLines sl)
        {
            return "{border:" + GetBorderString(sl.Border) + ",format:" + GetFormatString(sl.Format) + ",name:" + sl.Name + "}";
        }

        /// <summary>
        /// Keys are lowercase property names in the fixed order of the concatenation below.
        /// </summary>
        private static String GetTickLabelsString(TickLabels tl)
        {
            return "{alignment:" + tl.Alignment.ToString() + ",depth:" + tl.Depth.ToString() + ",font:" + GetFontString(tl.Font) + ",format:" + GetFormatString(tl.Format) + ",multilevel:" + tl.MultiLevel.ToString() + ",name:" + tl.Name + ",numberformat:" + tl.NumberFormat + ",numberformatlinked:" + tl.NumberFormatLinked.ToString() + ",numberformatlocal:" + tl.NumberFormatLocal + ",offset:" + tl.Offset + ",orientation:" + tl.Orientation + ",readingorder:" + tl.ReadingOrder + "}";
        }
    }
}
