/*
 * Serializes a PowerPoint chart legend into one brace-wrapped text of key:value pairs, hands the
 * nested border, fill, font, format and interior objects to sibling Utils string builders, and
 * returns null when any property read fails.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using P = Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
namespace Rain
{
    partial class Utils
    {
        private static string GetLegendString (P.Legend l) {
            try {
                // Each operand is cast to dynamic, so the whole concatenation is bound at run
                // time, and the outer string cast gives the expression its static return type.
                return (string)"{autoscalefont:" + 
                (dynamic)l.AutoScaleFont +
                "border:" +
                (dynamic)Utils.GetBorderString(l.Border) +
                ",fill:" +
                (dynamic)Utils.GetFillString(l.Fill) +
                ",font:" +
                (dynamic)Utils.GetFontString(l.Font) +
                ",format:" +
                (dynamic)Utils.GetFormatString(l.Format) +
                ",height:" +
                (dynamic)l.Height +
                ",includeinlayout:" +
                (dynamic)l.IncludeInLayout +
                ",interior:" +
                (dynamic)Utils.GetInteriorString(l.Interior) +
                ",left:" +
                (dynamic)l.Left +
                ",name:" +
                (dynamic)l.Name +
                ",position:" +
                (dynamic)l.Position +
                ",shadow:" +
                (dynamic)l.Shadow +
                ",top:" +
                (dynamic)l.Top +
                ",width:" +
                (dynamic)l.Width +
                "}";	
            } catch (Exception) {
                // Any exception from a COM property read or a helper throws away the partial text,
                // so callers must handle a null result.
                return null;
            }
        }
    }
}
