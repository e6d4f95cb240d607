/*
 * Shortens text for display and makes names unique within a list. GetName first strips any
 * trailing " (n)" through CalcNameString, then appends the smallest free number counting up from
 * 2, so a copy of "课件 (2)" becomes "课件 (3)" and not "课件 (2) (2)".
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RainUtils
{
    public static class StringUtils
    {
        public const string EllipsisStr = "...";

        /// <summary>
        /// 超过 maxLength 个字符时截断并加上省略号，例如 ("abcdef", 3) 为 "abc..."。
        /// </summary>
        public static string GetString_CharacterEllipsis(string str, int maxLength)
        {
            // Null and empty strings come back unchanged, and so does any string no longer than
            // maxLength.
            if (string.IsNullOrEmpty(str) || str.Length <= maxLength)
            {
                return str;
            }
            return str.Substring(0, maxLength) + EllipsisStr;
        }

        /// <summary>
        /// 名称去掉序号后的基本名："课件 (2)" 为 "课件"。
        /// </summary>
        public static NameString CalcNameString(string name)
        {
            // Only a space, parentheses and digits at the very end count as a number; the greedy
            // first group makes "a (1) (2)" give the base "a (1)".
            Match m = Regex.Match(name, @"^(.*) \((\d+)\)$");
            return new NameString { Base = m.Success ? m.Groups[1].Value : name };
        }

        /// <summary>
        /// 在 names 中已存在 name 时，给基本名加上最小的未用序号，例如 "课件" 变为 "课件 (2)"；
        /// changed 表示名称是否改变。
        /// </summary>
        public static string GetName(string name, List<string> names, ref bool changed)
        {
            // Reset first so that the early return reports no change.
            changed = false;
            if (!names.Contains(name))
            {
                return name;
            }
            string baseName = CalcNameString(name).Base;
            // With names {"课件", "课件 (2)"}, the loop tries "课件 (2)", finds it taken, and returns
            // "课件 (3)".
            int index = 2;
            string newName;
            do
            {
                newName = string.Format("{0} ({1})", baseName, index++);
            } while (names.Contains(newName));
            changed = true;
            return newName;
        }

        public class NameString
        {
            public string Base { get; set; }
        }
    }
}
