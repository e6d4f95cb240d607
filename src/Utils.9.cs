using Aliyun.OSS.Util;
using AngleSharp;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Spreadsheet;
using Guna.UI2.WinForms;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Word;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using NPOI.HPSF;
using OfficeOpenXml.Attributes;
using RainData;
using RainUtils;
using RainUtils.ApiPath;
using RainWindows;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Drawing;
using System.Runtime.Remoting;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.UI;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows;
using System.Windows.Resources;
using Excel = Microsoft.Office.Interop.Excel;
using Image = System.Drawing.Image;
using Panel = System.Windows.Forms.Panel;
using Point = System.Drawing.Point;
using Tools = Microsoft.Office.Tools.Word;
using Word = Microsoft.Office.Interop.Word;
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
        /// Builds a one-line summary of thirteen font properties in a fixed key order. Keys and
        /// values are not quoted, so a name containing a comma or brace appears unchanged.
        /// </summary>
        private static string GetFontString(Microsoft.Office.Interop.PowerPoint.ChartFont cf)
        {
	        // Each property is read separately from the chart font. A null value leaves nothing
	        // after its colon, and numbers use the current culture's format, so a size of 10.5 may
	        // appear as 10,5.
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
