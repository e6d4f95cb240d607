/*
 * Holds one question read from a paper, along with its options, blanks, answer, explanation and
 * tags. The constructor turns null options, answer and explanation into empty values, so later
 * steps read them without null checks. Once options and answer are filled,
 * TranslateOptionAndAnswer relabels the options and rewrites the answer to match.
 * GenerateJudegementType maps judgement words to A or B. QuestionToString dumps the result as
 * plain text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Rain.PaperGenerateTool
{
    /// <summary>
    /// 题型；后一组名字是导入时按旧名称引用的同一题型
    /// </summary>
    public enum QUESTION_TYPE
    {
        SINGLE_CHOICE = 0,
        MULTIPLE_CHOICE = 1,
        BLANK_FILLING = 2,
        SUBJECTIVE_TOPIC = 3,
        JUDGEMENT = 4,
        POLLING = 5,
        MULTIPLE_POLLING = 6,
        BLOCK = 7,
        ASSERTION = 8,
        TITLE = 9,
        PREFACE = 10,
        MEDIATYPE = 11,
        APPLICATIONTYPE = 12,

        /// <summary>
        /// Each alias shares its number with a type above, so QUESTION_TYPE.SUBJ ==
        /// QUESTION_TYPE.SUBJECTIVE_TOPIC. Enum.ToString, which QuestionToString uses, may print
        /// either name for such a value, so compare types by value, not by printed name.
        /// </summary>
        MULT_SA = SINGLE_CHOICE,
        MULT_MA = MULTIPLE_CHOICE,
        FILLBLANK = BLANK_FILLING,
        SUBJ = SUBJECTIVE_TOPIC,
        MULT_SA_ADJUSTMENT = JUDGEMENT,
        POLL = POLLING,
        POLL_Q = MULTIPLE_POLLING,
        INFO = BLOCK,
        TYPEINFO = ASSERTION,
        MAINTITLE = TITLE,
    }

    //选项
    public class QueOption
    {
        public string title;
        public string content;

        public QueOption(string title, string content)
        {
            this.title = title;
            this.content = content;
        }

        /// <summary>
        /// Uses an ordinal comparison, so 'B' sorts before 'a' and 'A10' before 'A2', and a null
        /// title sorts first. It fits List.Sort as a Comparison&lt;QueOption&gt;.
        /// </summary>
        public static int CompareQueOptionByTitle(QueOption a, QueOption b)
        {
            return string.CompareOrdinal(a.title, b.title);
        }
    }

    //填空
    public class QueBlank
    {
        public int Num;
        /// <summary>
        /// Each blank is worth one point unless the parser sets another score. BlankInfo(QueBlank,
        /// int) later copies this value as a float.
        /// </summary>
        public double Score = 1;
        public List<string> Answers = new List<string>();
    }

    //试卷解析出的一道题
    public class Question
    {
        // 判断题的答案词，前一组为“对”，后一组为“错”
        private static readonly string[] JUDGEMENT_CORRECT = { "正确", "√", "True", "TRUE", "true", "T", "对", "Ｏ", "O" };
        /// <summary>
        /// GenerateJudegementType checks this list before the correct list, but the two lists share
        /// no entry, so the order doesn't change the result. Matching is exact after Trim: 'true'
        /// and 'TRUE' are listed separately, and 't' matches neither list.
        /// </summary>
        private static readonly string[] JUDGEMENT_WRONG = { "错误", "错", "×", "x", "X", "False", "FALSE", "false", "F", "Ｘ" };

        public int ID;
        public string Title;
        public double Score;
        public List<QueOption> Options;
        public string Answer;
        public List<string> AnswerList = new List<string>();
        public string Explain;
        public QUESTION_TYPE Type;
        /// <summary>
        /// The constructor sets ClaimType to the same value as Type, and later code can change one
        /// without touching the other.
        /// </summary>
        public QUESTION_TYPE ClaimType;
        public int PollingOptionLimit;
        public List<QueBlank> Blanks = new List<QueBlank>();
        public List<string> knowledge_nodes = new List<string>();
        public string mastery_level = "";
        public int difficulty;
        public List<string> class_tags = new List<string>();
        public string type_rename_text = "";
        public bool ShowPrompt;

        public Question(int id, string title, double score, List<QueOption> options, string answer, string explain, QUESTION_TYPE type = QUESTION_TYPE.SINGLE_CHOICE)
        {
            ID = id;
            Title = title;
            Score = score;
            // Null options, answer and explanation become empty, so IsEmpty,
            // TranslateOptionAndAnswer and QuestionToString don't dereference null. The title is
            // stored as given.
            Options = options ?? new List<QueOption>();
            Answer = answer ?? "";
            Explain = explain ?? "";
            Type = type;
            ClaimType = type;
        }

        //没有选项
        public bool IsEmpty()
        {
            return Options.Count == 0;
        }

        //选项标题按顺序统一为A、B、C…，答案随之换成新的标题
        public void TranslateOptionAndAnswer()
        {
            // Maps each old title to its new letter, ignoring case, so an answer 'b' still finds
            // an option titled 'B'.
            Dictionary<string, string> titles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < Options.Count; i++)
            {
                string letter = ((char)('A' + i)).ToString();
                // When two options share an old title, the first one keeps the mapping, so an
                // answer naming that title points to the earlier option.
                if (!titles.ContainsKey(Options[i].title))
                {
                    titles.Add(Options[i].title, letter);
                }
                Options[i].title = letter;
            }
            List<string> answers = new List<string>();
            // With no separate answer list, the answer string is split into single characters, so
            // 'AC' becomes 'A' and 'C'. A space becomes an entry that Trim empties and the length
            // check below drops.
            if (AnswerList.Count == 0)
            {
                foreach (char ch in Answer)
                {
                    AnswerList.Add(ch.ToString());
                }
            }
            foreach (string a in AnswerList)
            {
                string t = a.Trim();
                string letter;
                // An answer that names no option title falls back to its own upper-cased text, so
                // it survives the rewrite with only its case changed.
                if (!titles.TryGetValue(t, out letter))
                {
                    letter = t.ToUpper();
                }
                // Empty and repeated letters are dropped, and letters keep the order the answer
                // gave them. For example, options titled 'D' and 'B' become A and B, and the
                // answer 'bd' becomes 'BA'.
                if (letter.Length > 0 && !answers.Contains(letter))
                {
                    answers.Add(letter);
                }
            }
            // AnswerList and Answer are rewritten together, so both describe the same letters
            // afterwards.
            AnswerList.Clear();
            AnswerList.AddRange(answers);
            Answer = string.Join("", answers);
        }

        //判断题的答案换成A（对）或B（错）
        public void GenerateJudegementType()
        {
            // A null answer is treated as empty. An answer that matches neither list, such as 'A',
            // is left exactly as it was, without trimming.
            string ans = (Answer ?? "").Trim();
            if (Array.IndexOf(JUDGEMENT_WRONG, ans) >= 0)
            {
                Answer = "B";
            }
            else if (Array.IndexOf(JUDGEMENT_CORRECT, ans) >= 0)
            {
                Answer = "A";
            }
            // AnswerList ends up holding the final answer as its single entry, or nothing when the
            // answer is empty.
            AnswerList.Clear();
            if (Answer.Length > 0)
            {
                AnswerList.Add(Answer);
            }
        }

        public string QuestionToString()
        {
            StringBuilder sb = new StringBuilder();
            // Type prints through its enum name, and Score uses the current culture's number
            // format.
            sb.AppendLine(string.Format("ID:{0} Type:{1} Score:{2}", ID, Type, Score));
            sb.AppendLine("Title:" + Title);
            foreach (QueOption op in Options)
            {
                sb.AppendLine(op.title + "." + op.content);
            }
            // Each blank prints its answers joined by '|', for example 'Blank1:a|b'.
            foreach (QueBlank b in Blanks)
            {
                sb.AppendLine(string.Format("Blank{0}:{1}", b.Num, string.Join("|", b.Answers)));
            }
            sb.AppendLine("Answer:" + Answer);
            sb.AppendLine("Explain:" + Explain);
            // The trailing empty line separates questions when several dumps are concatenated.
            sb.AppendLine();
            return sb.ToString();
        }
    }
}
