/*
 * Flattens a PowerPoint chart area's properties into one brace-wrapped text of comma-separated
 * key:value pairs, nesting the strings that sibling helpers build for its border, fill, font,
 * format and interior.
 */
using Newtonsoft.Json;
using System.Security.AccessControl;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;
using System.Windows.Forms;

namespace Rain
{
    partial class Utils
    {


        /// <summary>
        /// Keys are unquoted and values are concatenated as they are, so a name containing commas
        /// or braces appears verbatim.
        /// </summary>
        private static string GetChartAreaString(PowerPoint.ChartArea ca)
        {
            // Numbers and booleans go through the default string conversion, which depends on the
            // current culture.
            return "{autoscalefont:" +
                ca.AutoScaleFont +
                ",border:" +
                GetBorderString(ca.Border) +
                ",fill:" +
                GetFillString(ca.Fill) +
                ",font:" +
                GetFontString(ca.Font) +
                ",format:" +
                GetFormatString(ca.Format) +
                ",height:" +
                ca.Height +
                ",interior:" +
                GetInteriorString(ca.Interior) +
                ",left:" +
                ca.Left +
                ",name:" +
                ca.Name +
                ",shadow:" +
                ca.Shadow +
                ",top:" +
                ca.Top +
                ",width:" +
                ca.Width +
                "}";
        }
    }
}
