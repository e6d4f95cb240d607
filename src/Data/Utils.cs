/*
 * Static helpers for the data layer: the add-in's numeric version, a dotted version comparison,
 * rounding with midpoints away from zero, and a JSON post that passes straight on to Rain.Utils.
 */
using System;

namespace Rain.Data
{
    public static class Utils
    {
        /// <summary>
        /// 插件版本号的数值形式（随请求上报）。
        /// </summary>
        public static int ProductVersionNum
        {
            get { return global::Rain.Conf.Config.GetAddinVersionNumber(); }
        }

        /// <summary>
        /// 按 "." 分段逐段比较数字：v1 比 v2 新时为 true，例如 ("10.0", "6.1.7601") 为 true。
        /// 不是数字的段按 0 计。
        /// </summary>
        public static bool VersionCompare(string v1, string v2)
        {
            // A null version splits like an empty one, into a single segment that counts as 0.
            string[] p1 = (v1 ?? string.Empty).Split('.');
            string[] p2 = (v2 ?? string.Empty).Split('.');
            // Missing segments of the shorter version count as 0, so ("1.2", "1.2.0") gives false.
            for (int i = 0; i < Math.Max(p1.Length, p2.Length); i++)
            {
                int n1 = 0, n2 = 0;
                if (i < p1.Length) int.TryParse(p1[i], out n1);
                if (i < p2.Length) int.TryParse(p2[i], out n2);
                if (n1 != n2)
                {
                    // The first differing segment decides numerically: ("1.10", "1.9") is true
                    // because 10 > 9.
                    return n1 > n2;
                }
            }
            // Equal versions give false.
            return false;
        }

        /// <summary>
        /// 四舍五入到指定小数位数（中点远离零），例如 (2.25, 1) 为 2.3。
        /// </summary>
        public static double RoundWithDecimalPlaces(double value, int decimalPlaces)
        {
            return Math.Round(value, decimalPlaces, MidpointRounding.AwayFromZero);
        }

        public static CallRet PostJSON(string path, string cookie, object data)
        {
            return global::Rain.Utils.PostJSON(path, cookie, data);
        }
    }
}
