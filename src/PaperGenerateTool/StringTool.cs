/*
 * Static helpers for cleaning paper text: full-width to half-width conversion, whitespace
 * normalisation, a blank check, and a spacing fix after #_ and &_.
 */
using System;
using System.Text;

namespace Rain.PaperGenerateTool
{
    public class StringTool
    {
        //全角转换为半角
        public static string SBCTODBC(string s)
        {
            // Works on each char's UTF-16 little-endian bytes. Full-width forms U+FF01 to U+FF5E
            // have high byte 255 and low byte 1 to 94; adding 32 and clearing the high byte maps
            // them to U+0021 to U+007E, so Ａ (U+FF21) becomes A (U+0041). The ideographic space
            // U+3000 lies outside this range.
            char[] c = s.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                byte[] b = System.Text.Encoding.Unicode.GetBytes(c, i, 1);
                if (b.Length == 2 && b[1] == 255 && b[0] >= 1 && b[0] <= 94)
                {
                    b[0] = (byte)(b[0] + 32);
                    b[1] = 0;
                    c[i] = System.Text.Encoding.Unicode.GetChars(b)[0];
                }
            }
            return new string(c);
        }

        //对字符串基础清洗
        public static string OperateString(string s)
        {
            //转换全角为半角
            s = SBCTODBC(s);
            //将制表符替换成空格
            s = System.Text.RegularExpressions.Regex.Replace(s, "\t", " ");
            //将\u3000替换成空格
            s = System.Text.RegularExpressions.Regex.Replace(s, @"\u3000", " ");
            return s;
        }

        public static bool CheckStringNullOrSpaceOrEmpty(string s)
        {
            // True for null, empty or whitespace-only strings.
            return String.IsNullOrEmpty(s) || String.IsNullOrWhiteSpace(s);
        }

        //在“#_”和“&_”之后插入空格，将magicword与其后的内容分离
        public static string HandleSpecialPicAndMathtype(string s)
        {
            s = System.Text.RegularExpressions.Regex.Replace(s, "#_", "#_ ");
            s = System.Text.RegularExpressions.Regex.Replace(s, "&_", "&_ ");
            return s;
        }
    }
}
