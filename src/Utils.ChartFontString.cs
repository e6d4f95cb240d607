/*
 * Turns a PowerPoint chart font's properties into one line of text.
 */
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Drawing;
using System.Runtime.Remoting;
using System.Web;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows;
using System.Windows.Resources;
using Image = System.Drawing.Image;
using Panel = System.Windows.Forms.Panel;
using Point = System.Drawing.Point;
using WpfImage = System.Windows.Controls.Image;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using Microsoft.Office.Interop.PowerPoint;
using Rain;

namespace Rain
{
    partial class Utils
    {
        /// <summary>
        /// Reads thirteen properties of the chart font in a fixed order and joins them into a
        /// braced, comma-separated list of lowercase key:value pairs.
        /// </summary>
        private static string GetFontString(Microsoft.Office.Interop.PowerPoint.ChartFont cf)
        {
	        // Values are concatenated unquoted using their default string form, so a 12-point
	        // Arial font contributes "name:Arial" and "size:12". A null property leaves an empty
	        // value after its colon.
	        return "{background:" + cf.Background +
		        ",bold:" + cf.Bold +
		        ",color:" + cf.Color +
		        ",fontstyle:" + cf.FontStyle +
		        ",italic:" + cf.Italic +
		        ",name:" + cf.Name +
		        ",outlinefont:" + cf.OutlineFont +
		        ",shadow:" + cf.Shadow +
		        ",size:" + cf.Size +
		        ",strikethrough:" + cf.Strikethrough +
		        ",subscript:" + cf.Subscript +
		        ",superscript:" + cf.Superscript +
		        ",underline:" + cf.Underline +
		        "}";
        }
    }
}
