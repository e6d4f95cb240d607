/*
 * Turns a PowerPoint chart plot area into one brace-wrapped line of key:value pairs, with sibling
 * helpers rendering its border, fill, format and interior.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace Rain
{
    partial class Utils
    {
        private static string GetPlotAreaString(PlotArea pa)
        {
            // Keys appear in a fixed alphabetical order; numbers are formatted by string
            // concatenation under the current culture, and the Position enum is written by its
            // member name.
            return "{" +
                   "border:" + GetBorderString(pa.Border) + "," +
                   "fill:" + GetFillString(pa.Fill) + "," +
                   "format:" + GetFormatString(pa.Format) + "," +
                   "height:" + pa.Height + "," +
                   "insideheight:" + pa.InsideHeight + "," +
                   "insideleft:" + pa.InsideLeft + "," +
                   "insidetop:" + pa.InsideTop + "," +
                   "insidewidth:" + pa.InsideWidth + "," +
                   "interior:" + GetInteriorString(pa.Interior) + "," +
                   "left:" + pa.Left + "," +
                   "name:" + pa.Name + "," +
                   "position:" + pa.Position + "," +
                   "top:" + pa.Top + "," +
                   "width:" + pa.Width +
                   "}";
        }
    }
}
