/*
 * Describes one fill-in blank, built in one of three ways: empty, copied from another blank
 * (optionally renumbered), or from a parsed QueBlank. From a QueBlank, the score and answers carry
 * over and both matching flags stay false.
 */
using System.Collections.Generic;
using Rain.PaperGenerateTool;

namespace Rain.Problem
{
    /// <summary>
    /// 填空题的一个空：序号、分数、答案和判分方式
    /// </summary>
    public class BlankInfo
    {
        public int Num { get; set; }

        public float Score { get; set; } = 1f;

        public List<string> Answers { get; } = new List<string>();

        public bool CaseSensitive { get; set; }

        public bool FuzzyMatch { get; set; }

        public BlankInfo()
        {
        }

        /// <summary>
        /// Answers is get-only, so the copy adds to this instance's own list. The two blanks never
        /// share a list.
        /// </summary>
        public BlankInfo(BlankInfo other)
        {
            Num = other.Num;
            Score = other.Score;
            Answers.AddRange(other.Answers);
            CaseSensitive = other.CaseSensitive;
            FuzzyMatch = other.FuzzyMatch;
        }

        public BlankInfo(BlankInfo other, int num) : this(other)
        {
            Num = num;
        }

        public BlankInfo(QueBlank blank, int num)
        {
            Num = num;
            Score = (float)blank.Score;
            Answers.AddRange(blank.Answers);
        }
    }
}
