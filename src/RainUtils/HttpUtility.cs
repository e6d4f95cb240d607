using System.Net;
using System.Text;

namespace Rain.Remote.Net
{
    public static class HttpUtility
    {
        /// <summary>
        /// HTML 编码：&lt; &gt; &amp; &quot; &#39; 之外，每个码值不小于 160 的 UTF-16 单元都写成 "&#N;"。
        /// </summary>
        public static string HtmlEncode(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                switch (c)
                {
                    case '<': sb.Append("&lt;"); break;
                    case '>': sb.Append("&gt;"); break;
                    case '&': sb.Append("&amp;"); break;
                    case '"': sb.Append("&quot;"); break;
                    case '\'': sb.Append("&#39;"); break;
                    default:
                        if (c >= 160)
                        {
                            sb.Append("&#").Append((int)c).Append(';');
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        public static string HtmlDecode(string s)
        {
            return WebUtility.HtmlDecode(s);
        }
    }
}
