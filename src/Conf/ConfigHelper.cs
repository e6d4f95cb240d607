/*
 * Reads and writes the configuration index settings under the current user's registry key. The
 * switchable list is read once and cached as a string, which Config parses. The default index is
 * read anew on each access, so a value written by SetDefaultConfigIndexReg is seen on the next
 * read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Rain.Conf
{
    /// <summary>
    /// 配置索引在注册表（HKCU\Software\RainClassroom）中的读写。
    /// </summary>
    public static class ConfigHelper
    {
        private const string REG_KEY = "Software\\RainClassroom";

        /// <summary>
        /// Null until the first read. Assigning null makes the next read go back to the registry,
        /// while an assigned string is kept in memory only.
        /// </summary>
        private static string _curConfigIndexesStr = null;
        /// <summary>
        /// 可切换的配置索引，以 "|" 分隔，例如 "0|4|17"。注册表没有时为设置窗口“服务器”页所列的全部（0|4|5|6）。
        /// </summary>
        public static string CurConfigIndexesStr
        {
            get
            {
                if (_curConfigIndexesStr == null)
                {
                    string str = RegistryHelpers.GetRegistryValueStr(REG_KEY, "ConfigIndexes");
                    if (string.IsNullOrEmpty(str))
                    {
                        // A missing or empty value gives the built-in list.
                        str = "0|4|5|6";
                    }
                    _curConfigIndexesStr = str;
                }
                return _curConfigIndexesStr;
            }
            set { _curConfigIndexesStr = value; }
        }

        /// <summary>
        /// 注册表中指定的默认配置索引，未指定时为 -1。
        /// </summary>
        public static int CurDefaultConfigIndexValue
        {
            get
            {
                int index;
                string str = RegistryHelpers.GetRegistryValueStr(REG_KEY, "DefaultConfigIndex");
                if (!string.IsNullOrEmpty(str) && int.TryParse(str, out index))
                {
                    return index;
                }
                return -1;
            }
        }

        public static void SetDefaultConfigIndexReg(int index)
        {
            RegistryHelpers.SetRegistryValue(REG_KEY, "DefaultConfigIndex", RegistryValueKind.String, index.ToString());
        }

        /// <summary>
        /// index 在列表中时原样返回，否则返回列表中的第一个索引（列表为空时为 0）。
        /// </summary>
        public static int GetValidConfigIndex(int[] indexes, int index)
        {
            if (indexes == null || indexes.Length == 0)
            {
                return 0;
            }
            // For example, indexes {0, 4} with index 5 returns 0, and with index 4 returns 4.
            return Array.IndexOf(indexes, index) >= 0 ? index : indexes[0];
        }

        internal static int[] ParseConfigIndexes(string str)
        {
            List<int> list = new List<int>();
            // A null string is treated as empty. Parts that are not integers, and repeats, are
            // skipped, keeping first-seen order, so "4|x|0|4" gives {4, 0}.
            foreach (string s in (str ?? string.Empty).Split('|'))
            {
                int index;
                if (int.TryParse(s, out index) && !list.Contains(index))
                {
                    list.Add(index);
                }
            }
            if (list.Count == 0)
            {
                list.Add(0);
            }
            return list.ToArray();
        }
    }
}
