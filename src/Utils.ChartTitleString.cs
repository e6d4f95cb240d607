/*
 * Turns a PowerPoint chart title into one line of text: a brace-enclosed list of lowercase
 * key:value pairs in alphabetical key order, with the border, fill, font, format and interior
 * sub-objects turned into nested text by the other Utils helpers.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace Rain
{
  internal partial class Utils
  {
    /// <summary>
    /// Each property is read from the COM object while the string is built, so every key appears
    /// even when its value is empty. Numbers are formatted with the current culture.
    /// </summary>
    private static string GetChartTitleString(ChartTitle ct)
    {
      // Characters without its optional Start and Length arguments selects all of the title's
      // characters; any null value becomes empty text.
      return "{autoscalefont:" + ct.AutoScaleFont + ",border:" + Utils.GetBorderString(ct.Border) + ",caption:" + ct.Caption + ",characters:" + ct.Characters + ",fill:" + Utils.GetFillString(ct.Fill) + ",font:" + Utils.GetFontString(ct.Font) + ",format:" + Utils.GetFormatString(ct.Format) + ",formula:" + ct.Formula + ",formulalocal:" + ct.FormulaLocal + ",formular1c1:" + ct.FormulaR1C1 + ",formular1c1local:" + ct.FormulaR1C1Local + ",height:" + ct.Height + ",horizontalalignment:" + ct.HorizontalAlignment + ",includeinlayout:" + ct.IncludeInLayout + ",interior:" + Utils.GetInteriorString(ct.Interior) + ",left:" + ct.Left + ",name:" + ct.Name + ",orientation:" + ct.Orientation + ",position:" + ct.Position + ",readingorder:" + ct.ReadingOrder + ",shadow:" + ct.Shadow + ",text:" + ct.Text + ",top:" + ct.Top + ",verticalalignment:" + ct.VerticalAlignment + ",width:" + ct.Width + "}";
    }
  }
}
