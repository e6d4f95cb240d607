/*
 * A plain data holder in which every property has a public setter that a JSON deserializer can
 * fill. The lists start empty, so a reply that omits options, answers or blanks still leaves
 * non-null lists.
 */
using System.Collections.Generic;
using Rain.PaperGenerateTool;

namespace Rain.Problem
{
    /// <summary>
    /// 题库（及 AI 资源、AI 互动）中的一道题，由服务器返回的 JSON 填充
    /// </summary>
    public class LibQuestion
    {
        public int ProblemType { get; set; }

        public string Body { get; set; }

        public List<QueOption> Options { get; set; } = new List<QueOption>();

        public List<string> Answer { get; set; } = new List<string>();

        public List<BlankInfo> Blanks { get; set; } = new List<BlankInfo>();

        public string BlankKeyWord { get; set; }

        public string BlankDelimiter { get; set; }

        public bool OrderInsensitive { get; set; }

        public float Score { get; set; }

        public float HalfScore { get; set; }

        public int PollingCount { get; set; }

        public bool Anonymous { get; set; }

        public bool HasRemark { get; set; }

        public string Remark { get; set; }

        public int From { get; set; }
    }
}
