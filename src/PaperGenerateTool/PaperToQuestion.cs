/*
 * Turns the raw text of an exam paper into a list of Question objects, including heading, block
 * and type-declaration entries. ParseContextToSingleLine splits the text into lines, and
 * ParseContextToQuestion walks those lines to decide where each question starts, buffering that
 * question's raw lines. Each finished buffer goes to ParseRawQueStrListTOQuestion, which sorts the
 * lines into title, options, answer, explanation and metadata. HandleQustionBySituation then
 * settles the final type, answers and polling limits. Every recognizer tests regex arrays from
 * config, and type headings update a running default type and score that later questions inherit.
 */
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace Rain.PaperGenerateTool {
    //将字符串转换为创建试卷所用的json结构
    public class PaperToQuestion
    {
        /// <summary>
        /// Holds every regex array the recognizers read (ID, option, answer, explain, score, table
        /// and type patterns), so changing any array here changes how every line is classified.
        /// </summary>
        public PaperParserConfig config = new PaperParserConfig();
        //需要全角模式下，得到所有题型别名指定的回车和换行
        public char[] SEPARATE_PARAMS = new char[] { '\n', '\r', (char)0xb};
        /// <summary>
        /// Maps the single Chinese numerals one to ten onto digit strings; GetQuestionIDFromString
        /// looks up whole one-character IDs here and the second character of longer ones.
        /// </summary>
        public Dictionary<string, string> ZH_TO_NUM = new Dictionary<string, string>();
        /// <summary>
        /// Keys must equal, character for character, the text matched by the first matching
        /// REGEX_TO_TYPE pattern; a lookup miss makes GetQuestionTypeFromString fall back to
        /// SINGLE_CHOICE.
        /// </summary>
        public Dictionary<string, QUESTION_TYPE> ZH_TO_TYPE = new Dictionary<string, QUESTION_TYPE>();
        /// <summary>
        /// Both dictionaries are filled exactly once here; Dictionary.Add throws ArgumentException
        /// on a repeated key, so calling either Init method again on the same instance throws.
        /// </summary>
        public PaperToQuestion()
        {
            InitZH_TO_NUM();
            InitZH_TO_TYPE();
        }

        /// <summary>
        /// The table holds only the ten single numerals; multi-character numbers are assembled from
        /// them in GetQuestionIDFromString.
        /// </summary>
        public void InitZH_TO_NUM()
        {
            //避免 三百六十度 这种存在数字的句子被误判为题号，这里只接受口语化的情况
            //口语化中带有 十三 十二 这种 有个数字开头，一个数字结尾的情况，会有 xy-1=z 30 类似的情况作为误判
            ZH_TO_NUM.Add("一", "1");
            ZH_TO_NUM.Add("二", "2");
            ZH_TO_NUM.Add("三", "3");
            ZH_TO_NUM.Add("四", "4");
            ZH_TO_NUM.Add("五", "5");
            ZH_TO_NUM.Add("六", "6");
            ZH_TO_NUM.Add("七", "7");
            ZH_TO_NUM.Add("八", "8");
            ZH_TO_NUM.Add("九", "9");
            // "十" alone becomes "10", while "十二" takes the multi-character path in
            // GetQuestionIDFromString and becomes "12".
            ZH_TO_NUM.Add("十", "10");
        }
        /// <summary>
        /// Concatenates with no separator because the result is placed inside a regex character
        /// class, where each element only contributes characters; for example {"A","B"} gives "AB",
        /// which later becomes "[AB]".
        /// </summary>
        public string CombineStringArrayToSingle(string[] array)
        {
            //将string[]  转为一行，这里主要用于选项的标志集合及 数字数组
            string re = "";
            for (int i = 0; i < array.Length; i++)
            {
                re += array[i];
            }
            return re;
        }
        /// <summary>
        /// Builds an alternation of one-class groups, for example {"A","B"} becomes "([A]|[B])";
        /// GetQuestionAnswerFromString uses it to pick each option letter out of an answer line.
        /// </summary>
        public string CombineStringArrayToPatternSingle(string[] array)
        {
            //将string[]  转为一行，这里主要用于选项的标志集合及 数字数组
            string re = "(";
            for (int i = 0; i < array.Length; i++)
            {
                re += string.Format("[{0}]",array[i]);
                if (i < array.Length - 1)
                {
                    re += "|";
                }
            }
            re += ")";
            return re;
        }
        /// <summary>
        /// Simplified, traditional and English labels all map to the same enum value, so a heading
        /// in any of these spellings sets the same running type.
        /// </summary>
        public void InitZH_TO_TYPE()//初始化题型的描述对应，比如“单选题”为SINGLE_CHOICE类型
        {
            ZH_TO_TYPE.Add("单选题", QUESTION_TYPE.SINGLE_CHOICE);
            ZH_TO_TYPE.Add("單選題",QUESTION_TYPE.SINGLE_CHOICE);
            ZH_TO_TYPE.Add("选择题", QUESTION_TYPE.SINGLE_CHOICE);
            ZH_TO_TYPE.Add("選擇題", QUESTION_TYPE.SINGLE_CHOICE);
            ZH_TO_TYPE.Add("单项选择题",QUESTION_TYPE.SINGLE_CHOICE);
            ZH_TO_TYPE.Add("單項選擇題",QUESTION_TYPE.SINGLE_CHOICE);
            // The English keys are lowercase and the dictionary uses the default case-sensitive
            // comparer, so matched text with different casing is not found and the type defaults
            // to SINGLE_CHOICE.
            ZH_TO_TYPE.Add("single choice", QUESTION_TYPE.SINGLE_CHOICE);

            ZH_TO_TYPE.Add("多选题", QUESTION_TYPE.MULTIPLE_CHOICE);
            ZH_TO_TYPE.Add("多選題", QUESTION_TYPE.MULTIPLE_CHOICE);
            ZH_TO_TYPE.Add("多项选择题", QUESTION_TYPE.MULTIPLE_CHOICE);
            ZH_TO_TYPE.Add("多項選擇題", QUESTION_TYPE.MULTIPLE_CHOICE);
            ZH_TO_TYPE.Add("multiple choice", QUESTION_TYPE.MULTIPLE_CHOICE);

            ZH_TO_TYPE.Add("填空题", QUESTION_TYPE.BLANK_FILLING);
            ZH_TO_TYPE.Add("填空題", QUESTION_TYPE.BLANK_FILLING);
            // The short key "填空" sits beside "填空题"; which key is looked up depends only on the
            // exact text the type regex returns.
            ZH_TO_TYPE.Add("填空", QUESTION_TYPE.BLANK_FILLING); //修改服务端，推出 “主题” 类型
            ZH_TO_TYPE.Add("gap filling", QUESTION_TYPE.BLANK_FILLING);
            ZH_TO_TYPE.Add("blank filling", QUESTION_TYPE.BLANK_FILLING);

            ZH_TO_TYPE.Add("主观题", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("主觀題", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("简答题", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("簡答題", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("计算题", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("計算題", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("综合分析", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("綜合分析", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("综合解析", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("綜合解析", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("案例分析题", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("案例分析題", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("问答题", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("問答題", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("应用题", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("應用題", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("分析题", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("分析題", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("计算分析题", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("計算分析題", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("论述题", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("論述題", QUESTION_TYPE.SUBJECTIVE_TOPIC);
            ZH_TO_TYPE.Add("subjective topic", QUESTION_TYPE.SUBJECTIVE_TOPIC);


            ZH_TO_TYPE.Add("判断题", QUESTION_TYPE.JUDGEMENT);
            ZH_TO_TYPE.Add("判斷題", QUESTION_TYPE.JUDGEMENT);
            ZH_TO_TYPE.Add("judgement", QUESTION_TYPE.JUDGEMENT);

            ZH_TO_TYPE.Add("投票题", QUESTION_TYPE.POLLING);
            ZH_TO_TYPE.Add("投票題", QUESTION_TYPE.POLLING);
            ZH_TO_TYPE.Add("调查问卷", QUESTION_TYPE.POLLING);
            ZH_TO_TYPE.Add("調查問卷", QUESTION_TYPE.POLLING);
            ZH_TO_TYPE.Add("polling", QUESTION_TYPE.POLLING);

        }
        /// <summary>
        /// Empty entries are kept on purpose: an empty line resets the parser state and counts
        /// toward the three-blank-lines title rule. For example "a\r\n\r\nb" becomes ["a", "",
        /// "b"]. A null context throws.
        /// </summary>
        public List<string> ParseContextToSingleLine(string context) //换行符统一为 \n ，这里将context 拆分成行列表
        {
            List<string> re = new List<string>();
            // Collapsing "\r\n" before splitting prevents each Windows line break from producing
            // an extra empty line between the two characters.
            context = context.Replace("\r\n", "\n");
            string[] buf = context.Split(SEPARATE_PARAMS);
            for (int i = 0; i < buf.Length; i++)
            {
                re.Add(buf[i]);
            }
            return re;
        }
        // 伪代码：
        //循环
        //foreach s = 每行的字符串
        //如果s时 题目标题 ，或者s 是 选项（response.IsQuestionOption 方法判断）
        //STATE= 选项  
        //如果s 是 解析 response.IsQuestionExplain，STATE= 解析
        //如果s 是 结果（response.IsQuestionAnswer）STATE=结果
        //如果S 是 题目 （如果上一行不是空行，那么肯定是题目
        //如果是选项，存入选项结构体
        //如果是解析，存入解析
        //如果是结果，存入结果
        //如果是标题 存入题目

        //获得试卷的字符串，返回题目结构体list
        public List<Question> ParseContextToQuestion(List<string> context, ref List<string> strNotParse,
        OPTION_TYPE otype = OPTION_TYPE.MULTI_IN_LINE, ANSWER_TYPE atype = ANSWER_TYPE.EVERY_QUESTION_DEPENDENCY,
        SCORE_TYPE stype = SCORE_TYPE.EVERY_QUESTION, EXPLAIN_TYPE etype = EXPLAIN_TYPE.EVERY_QUESTION, bool onlyReplaceAnswer = false)
        {
            // Walks the lines once, keeping the current question's raw lines in
            // strLastLineQuestionRaw. When a line is judged to be a new title, the buffer is
            // flushed into a Question using the current default type and score, and the title
            // starts a new buffer. Table lines are held separately until the next title or option
            // line. After the loop, the last buffer is flushed the same way. Only context is read
            // from the parameters in the body below.
            List<Question> res = new List<Question>();
            // STATE persists across lines; this loop only ever assigns START, MAIN_TITLE and
            // OPTION.
            STATE_MACHINE STATE = STATE_MACHINE.START;
            //局部变量，解析时使用，用于确定当前读取的状态
            List<string> strOptions = new List<string>();//初始化 当前读取的选项
            // curType and curScore are the defaults handed to each flushed question; only a
            // flushed ASSERTION question changes them. A curScore of -1 means no default score has
            // been seen.
            QUESTION_TYPE curType = QUESTION_TYPE.SINGLE_CHOICE;//初始化 当前的题型
            double curScore = -1;//初始化 当前的默认分值
            // strPreList and strSuccList are rebuilt for every non-empty line and give
            // IsQuestionMainTitle its surrounding context.
            List<string> strPreList = new List<string>();
            List<string> strSuccList = new List<string>();
            // Lines read inside a table block wait here. They move into the question buffer when
            // the next title or option line arrives, and are discarded when the table end tag is
            // seen.
            List<string> strLoopLines = new List<string>();
            // The buffer is flushed at each new title and once more after the loop, so every line
            // that is not dropped ends up in exactly one flushed question.
            List<string> strLastLineQuestionRaw = new List<string>();//最后一行的题目文本
            // The magic word taken from a table begin tag; on the end tag it is the only thing
            // from the table that reaches the question buffer.
            string tableMagicWord = "";//表格魔法词，如果是表格中的魔法词的话，
            bool inTableTag = false;//是否是在 表格标签之中

            for (int i = 0; i < context.Count; i++)//逐行解析字符串
            {
                // A whitespace-only line is not caught here and goes through normal
                // classification. Because the MAIN_TITLE state is exempt, empty lines that follow
                // a title, before any option appears, take the else branch and can land in the raw
                // buffer.
                if ((string.IsNullOrEmpty(context[i])) && STATE != STATE_MACHINE.MAIN_TITLE && STATE != STATE_MACHINE.EXPLAIN)//一个空行，或者单纯格式符，表示一行结束开始新行
                {
                    STATE = STATE_MACHINE.START;
                }
                else
                {
                    string s = context[i];//本行字符串数据


                    //细节整理，防止的常见的字符串
                    s = StringTool.OperateString(s);
                    //特殊图片标签立即归类为第7类文件
                    s = StringTool.HandleSpecialPicAndMathtype(s);
                    // The neighbour lists are cleared because they are reused for every line.
                    strPreList.Clear();
                    strSuccList.Clear();

                    //向上搜索3行
                    for (int j = 1; j <= 3; j++)
                    {
                        if (i - j < 0)
                        {
                            break;
                        }
                        strPreList.Add(StringTool.OperateString(context[i - j]));
                    }

                    //向下搜索一行
                    if (i < context.Count - 1)
                    {
                        // Scans downward and keeps only the first line that is not blank after
                        // cleaning, so strSuccList holds at most one entry.
                        for (int j = 1; j < context.Count - i; j++)//从i+1下方开始就搜索上面的段落
                        {
                            if (i + j >= context.Count)
                            {
                                break;
                            }

                            //查找下方的一个非空行
                            if (!StringTool.CheckStringNullOrSpaceOrEmpty(StringTool.OperateString(context[i + j])))
                            {
                                // After adding that entry the scan stops.
                                strSuccList.Add(StringTool.OperateString(context[i + j]));
                                break;
                            }
                        }
                    }


                    // Table tags are tested before the title and option checks, so a tag line
                    // itself never becomes a title or an option.
                    if (IsTableTagStart(s))
                    {
                        //开始扫描表格字符
                        //判断是否有表格魔法词，且表格魔法词属于上下环绕定位
                        inTableTag = true;
                        // Yields "" when no magic-word pattern matches, and the end-tag branch
                        // then adds nothing.
                        tableMagicWord = GetTableMagicWord(s);
                        strLoopLines.Clear();
                    }
                    else if (IsTableTagEnd(s))
                    {
                        //当此结束标记时
                        if (inTableTag && !StringTool.CheckStringNullOrSpaceOrEmpty(tableMagicWord))
                        {
                            // Only the magic word is carried into the question buffer; the table's
                            // own lines collected in strLoopLines are dropped on the next line.
                            strLastLineQuestionRaw.Add(tableMagicWord);
                        }

                        // An end tag with no open table still clears the state harmlessly.
                        inTableTag = false;
                        strLoopLines.Clear();

                    }
                    //题目的一行，初始化Question结构体，然后开始分析该行属性
                    else if (IsQuestionMainTitle(s, SCORE_TYPE.EVERY_QUESTION, strOptions, STATE, strPreList, strSuccList))
                    {
                        // This empty Question goes to the flush as queOtherInfo;
                        // ParseRawQueStrListTOQuestion turns it into a BLOCK when there is
                        // trailing text after the options.
                        Question que = new Question(-1, "", -1, null, "", "", QUESTION_TYPE.SINGLE_CHOICE);
                        STATE = STATE_MACHINE.MAIN_TITLE;
                        // Flushes the previous buffer with the defaults in force before this line.
                        // At the first detected title the buffer may hold only text seen so far,
                        // and it still yields a Question.
                        Question other_que = ParseRawQueStrListTOQuestion(strLastLineQuestionRaw, curType, curScore, que);
                        //如果题目的集合合并了之后非常接近的，就可以合并了
                        if (res.Count > 1 && other_que.Type == QUESTION_TYPE.BLOCK && res[res.Count - 1].Type == QUESTION_TYPE.BLOCK)
                        {
                            res[res.Count - 1].Title = res[res.Count - 1].Title + "\n" + other_que.Title;
                        }
                        else
                        {

                            res.Add(other_que);
                            // que is only a BLOCK when the flush found lines trailing after the
                            // options with no answer or metadata markers.
                            if (que.Type == QUESTION_TYPE.BLOCK && !StringTool.CheckStringNullOrSpaceOrEmpty(que.Title))
                            {
                                res.Add(que);
                            }

                        }
                        // Clearing the option list makes IsQuestionOption demand an "A" option
                        // again for the next question's first option line.
                        strOptions.Clear();
                        strLastLineQuestionRaw.Clear();


                        // A type heading is itself flushed as an ASSERTION question. Its type
                        // becomes the default for every later question until the next heading; the
                        // heading itself was parsed with the older default.
                        if (other_que.Type == QUESTION_TYPE.ASSERTION)//如果有题型注释，更新当前默认题目
                        {
                            curType = GetQuestionTypeFromString(other_que.Title);//存储当前题型，用来标定此后的题目
                            other_que.ClaimType = curType;//主观题自己的声明类型

                            if (HasQuestionScoreComment(other_que.Title))
                            {
                                // The default score changes only when the heading carries a score
                                // comment; otherwise the previous heading's score stays in force.
                                curScore = GetQuestionScoreAsAgression(other_que.Title);
                            }
                        }

                        // A title line ends any open table capture without the end-tag handling,
                        // so no magic word is added.
                        inTableTag = false;//终端当前的表格输出

                        // Pending table lines go into the freshly cleared buffer ahead of the
                        // title line, so they belong to the new question.
                        if (strLoopLines.Count > 0)
                        {
                            foreach (string str in strLoopLines)
                            {
                                strLastLineQuestionRaw.Add(str);
                            }
                            strLoopLines.Clear();
                        }

                        // The title line starts the new buffer, after any table lines.
                        strLastLineQuestionRaw.Add(s);//存储该行的原始字符串，标题单独考虑

                    }
                    //选项的一行，需要解析出选项文本，存入Question的student
                    else if (IsQuestionOption(s))
                    {
                        // Here any REGEX_TO_OPTION match counts, even without an "A"; the "A" rule
                        // only applies inside the title test above.
                        strOptions.Add(s);
                        STATE = STATE_MACHINE.OPTION;
                        // An option line also closes an open table capture and moves its pending
                        // lines into the buffer ahead of the option.
                        inTableTag = false;//终端当前的表格输出

                        if (strLoopLines.Count > 0)
                        {
                            foreach (string str in strLoopLines)
                            {
                                strLastLineQuestionRaw.Add(str);
                            }
                            strLoopLines.Clear();
                        }

                        strLastLineQuestionRaw.Add(s);//存储该行的原始字符串，选项单独考虑
                    }
                    else if (inTableTag)
                    {
                        //如果在表格状态中
                        strLoopLines.Add(s);//表格
                    }
                    else
                    {
                        // Answers, explanations, metadata and plain text are all buffered
                        // unlabelled; ParseRawQueStrListTOQuestion classifies them later.
                        strLastLineQuestionRaw.Add(s);//存储该行的原始字符串，选项单独考虑
                    }
                }
            }

            //处理最后一行的文字

            Question final_que = new Question(-1, "", -1, null, "", "", QUESTION_TYPE.SINGLE_CHOICE);
            // The final buffer is flushed with the last defaults, so res always has at least one
            // element once the branch below has run.
            Question final_other_que = ParseRawQueStrListTOQuestion(strLastLineQuestionRaw, curType, curScore, final_que);

            //如果题目的集合合并了之后非常接近的，就可以合并了
            if (res.Count > 0 && final_other_que.Type == QUESTION_TYPE.BLOCK && res[res.Count - 1].Type == QUESTION_TYPE.BLOCK)
            {
                // Unlike the in-loop merge, this one can join into res[0].
                res[res.Count - 1].Title = res[res.Count - 1].Title + "\n" + final_other_que.Title;
            }
            else
            {
                res.Add(final_other_que);
                if (final_que.Type == QUESTION_TYPE.BLOCK && !StringTool.CheckStringNullOrSpaceOrEmpty(final_que.Title))
                {
                    res.Add(final_que);
                }
            }

            // A leading non-blank BLOCK shorter than 30 characters is treated as the paper
            // heading. A 12-character first block becomes TITLE, while a 40-character one stays a
            // BLOCK.
            if (!StringTool.CheckStringNullOrSpaceOrEmpty(res[0].Title) && res[0].Type == QUESTION_TYPE.BLOCK && res[0].Title.Length < 30)
            {
                res[0].Type = QUESTION_TYPE.TITLE;
            }

            return res;
        }

        /// <summary>
        /// Scores how much a match looks like an option start: 100 at string start or after a
        /// newline, 50 after a space or a non-breaking space (U+00A0), and 0 otherwise.
        /// </summary>
        private int GetPatternScoreBySingleMatch(string s, Match m)
        {
            // Testing m.Index == 0 first keeps s[m.Index - 1] from reading before the string.
            if (m.Index == 0 || s[m.Index - 1] == '\n')
            {
                return 100;
            }
            if (s[m.Index - 1] == ' ' || s[m.Index - 1] == (char)0xA0)
            {
                return 50;
            }
            return 0;

        }
        /// <summary>
        /// Returns 0 as soon as any two entries are equal and 1 when all are distinct; for example
        /// ["A","B","A"] gives 0.
        /// </summary>
        private int HasSameOptionTitle(List<string> slist)
        {
            for (int i = 0; i < slist.Count; i++)
            {
                for (int j = 0; j < slist.Count; j++)
                {
                    if (i != j && slist[i] == slist[j])
                    {
                        return 0;
                    }
                }
            }
            return 1;
        }
        /// <summary>
        /// Averages the per-match scores. For "A.x B.y", where A is at index 0 and B follows a
        /// space, the result is (100 + 50) / 2 = 75.
        /// </summary>
        private double GetPatternScoreByMatchCollection(string s, MatchCollection mc)
        {
            List<string> optionTitlePreList = new List<string>();
            // An empty collection returns 0 before the division, so mc.Count is never zero at the
            // division.
            if (mc.Count == 0)
            {
                return 0;
            }
            int total_score = 0;
            foreach (Match m in mc)
            {
                // Matches preceded by an ordinary character add 0, which drags the average down
                // for patterns that fire inside words.
                int score = GetPatternScoreBySingleMatch(s, m);
                total_score += score;
                if (score > 0)
                {
                    string joined_str = CombineStringArrayToSingle(config.REGEX_OPTION_TAG);
                    string del_s = string.Format("[^{0}]", joined_str);
                    optionTitlePreList.Add(Regex.Replace(s.Substring(m.Index, m.Length), del_s, ""));
                }
            }
            // Integer total divided as double, so fractional averages such as 66.67 are kept.
            return (double)total_score / mc.Count;
        }
        //提供一个switch 清单，可以是 选项，可以是 是否包含 A 是 包含 B 是第二种 判断是的第一种，false就是默认
        private string GetOptionPatternFromList(List<string> slist, out bool all_empty, bool inMainTitle = false)
        {
            // Picks the suffix pattern, meaning what follows an option letter, that best splits
            // slist into options, then picks the tag class with the most matches. The rank is
            // average position score times match count; for example 75 × 4 = 300 beats 100 × 2 =
            // 200. slist must hold at least one line because slist[0] is read.
            double[] pattern_score = new double[config.REGEX_OPTION_SUCC.Length];
            int[] pattern_match_cnt = new int[config.REGEX_OPTION_SUCC.Length];
            string combined_str = slist[0];

            for (int i = 1; i < slist.Count; i++)
            {
                combined_str += "\n" + slist[i];
            }
            // The combined tag characters are used as a single class, so any tag letter counts
            // while ranking suffixes.
            string joined_str = CombineStringArrayToSingle(config.REGEX_OPTION_TAG);
            for (int j = 0; j < config.REGEX_OPTION_SUCC.Length; j++)//循环的是后继
            {
                // Inside a title, a pure-whitespace suffix is skipped because ordinary words
                // separated by spaces would look like options.
                if (inMainTitle && config.REGEX_OPTION_SUCC[j] == "\\s+")
                {
                    pattern_score[j] = 0;
                    pattern_match_cnt[j] = 0;
                    continue;
                }
                else if (config.REGEX_OPTION_SUCC[j] == "")
                {
                    // An empty suffix is skipped because it would match every lone tag letter
                    // anywhere.
                    pattern_score[j] = 0;
                    pattern_match_cnt[j] = 0;
                    continue;
                }
                // Only REGEX_OPTION_PREV[0] is used as the prefix; any later prefixes are never
                // read here.
                string pattern = config.REGEX_OPTION_PREV[0] +
                                 string.Format("[{0}]", joined_str) + "{1}" + config.REGEX_OPTION_SUCC[j];
                MatchCollection mc = Regex.Matches(combined_str, pattern);
                pattern_score[j] = GetPatternScoreByMatchCollection(combined_str, mc);
                pattern_match_cnt[j] = mc.Count;
            }
            // maxs starts at -1, so the first suffix is chosen even when every product is 0; that
            // is what all_empty reports.
            double maxs = -1;
            int index = -1;
            for (int i = 0; i < pattern_score.Length; i++)
            {
                if ((pattern_score[i] * pattern_match_cnt[i]) > maxs)
                {
                    index = i;
                    maxs = (pattern_score[i] * pattern_match_cnt[i]);
                }
                else if ((pattern_score[i] * pattern_match_cnt[i]) == maxs)
                {
                    // Ties in product go to the suffix with the higher average position score,
                    // favouring matches at line starts.
                    index = (pattern_score[i] > pattern_score[index]) ? i : index;
                }
            }
            // all_empty is true when no suffix produced a single match after a line start or a
            // space.
            all_empty = (maxs == 0.0 ? true : false);
            List<string> opTag = new List<string>();
            for (int i = 0; i < config.REGEX_OPTION_TAG.Length; i++)
                opTag.Add(string.Format("[{0}]", config.REGEX_OPTION_TAG[i]));
            int maxMCount = -1;
            int maxIndexI = 0;
            string maxFirstDelPatten = "";
            for (int i = 0; i < opTag.Count; i++)
            {
                // In the no-match fallback outside titles, the suffix becomes any one character
                // that is neither this tag nor whitespace, so the character is consumed into the
                // match and later put back by the all_empty handling.
                string choosen_pattern = (all_empty && !inMainTitle) ? string.Format("[^{0}\\s]", config.REGEX_OPTION_TAG[i]) : config.REGEX_OPTION_SUCC[index];
                MatchCollection mc = Regex.Matches(combined_str, "(^|\\s+)" + config.REGEX_OPTION_PREV[0] + opTag[i] + "{1}" + choosen_pattern);
                // A strict comparison keeps the earliest tag class on ties, and maxMCount starting
                // at -1 makes tag 0 the choice when nothing matches.
                if (mc.Count > maxMCount)
                {
                    maxMCount = mc.Count;
                    maxIndexI = i;
                    maxFirstDelPatten = choosen_pattern;
                }
            }
            // The leading alternation lets an option start at string start, after a newline,
            // whitespace, a semicolon, or an ASCII or full-width opening parenthesis.
            return "(^|\n|\\s+|;|\\(|（)" + config.REGEX_OPTION_PREV[0] + opTag[maxIndexI] + "{1}" + maxFirstDelPatten;
        }
        //得到一个列表后，构造出题目的列表
        private List<QueOption> GetQuestionOptionListFromRawOptions(List<string> slist, List<int> startPos = null, List<string> patternList = null, bool inMainTitle = false)
        {
            // Joins the lines with "\n", finds every option start with the chosen pattern, and
            // takes each option's content as the text between the end of its match and the start
            // of the next match. startPos and patternList are optional outputs for callers.
            List<QueOption> re = new List<QueOption>();
            bool all_empty = false;
            // all_empty comes back from the pattern choice and decides below whether consumed
            // characters are put back into content.
            string pattern = GetOptionPatternFromList(slist, out all_empty, inMainTitle);

            if (patternList != null)
            {
                patternList.Add(pattern);
            }
            //寻找起始位置
            bool startFound = false;
            // startPos receives at most one index, that of the first line with a match; when no
            // line matches, or startPos is null, the caller's list is left untouched.
            for (int i = 0; i < slist.Count; i++)
            {
                MatchCollection mc = Regex.Matches(slist[i], pattern);
                if (mc.Count > 0 && (mc.Count > 0) && !startFound)
                {
                    startFound = true;
                    if (startPos != null)
                    {
                        startPos.Clear();
                        startPos.Add(i);
                        break;
                    }
                }
            }
            // Options are cut from the joined text rather than per line, so an option's content
            // can span several lines.
            string s = AgressStrListToString(slist, 0, slist.Count);
            MatchCollection matches = Regex.Matches(s, pattern);//连接到一起
            string joined_str = CombineStringArrayToSingle(config.REGEX_OPTION_TAG);
            string del_s = string.Format("[^{0}]", joined_str);
            // Each option except the last is bounded by the next match.
            for (int i = 0; i < matches.Count - 1; i++)
            {
                // Example: a match at 0 of length 2 and the next at 6 give a length of 6 - 0 - 2 =
                // 4, so the content is s.Substring(2, 4), trimmed.
                int buf_length = matches[i + 1].Index - matches[i].Index - matches[i].Length;
                QueOption option = new QueOption("", "");
                // The title keeps only tag characters, so a match like " (B." becomes "B" when B
                // is in the tag set.
                option.title = Regex.Replace(s.Substring(matches[i].Index, matches[i].Length), del_s, "");
                // title_pre is the match with tag characters removed, such as separators or the
                // character the fallback pattern consumed; it is used only when all_empty is true.
                string title_pre = Regex.Replace(s.Substring(matches[i].Index, matches[i].Length), string.Format("[{0}]", joined_str), "");
                title_pre = title_pre.Trim();
                option.content = s.Substring(matches[i].Index + matches[i].Length, buf_length);
                option.content = option.content.Trim();
                //如果选项的标题不是完美符合的，把前半部分加入到content里面
                if (all_empty)
                {
                    // Prepending title_pre restores text the fallback pattern consumed right after
                    // the letter.
                    option.content = title_pre + option.content;
                }

                re.Add(option);
            }
            // The last option runs to the end of the joined text.
            if (matches.Count > 0)
            {
                // The length is measured to s.Length instead of to a next match.
                int buf_length = s.Length - matches[matches.Count - 1].Index - matches[matches.Count - 1].Length;
                QueOption option = new QueOption("", "");
                option.title = Regex.Replace(s.Substring(matches[matches.Count - 1].Index, matches[matches.Count - 1].Length), del_s, "");
                string title_pre = Regex.Replace(s.Substring(matches[matches.Count - 1].Index, matches[matches.Count - 1].Length), string.Format("[{0}]", joined_str), "");
                title_pre = title_pre.Trim();
                option.content = s.Substring(matches[matches.Count - 1].Index + matches[matches.Count - 1].Length, buf_length);
                option.content = option.content.Trim();
                if (all_empty)
                {
                    option.content = title_pre + option.content;
                }
                re.Add(option);
            }
            return re;
        }
        //判断是题目标题的逻辑
        protected bool IsQuestionMainTitle(string s, SCORE_TYPE stype, List<string> curRawOptionList, STATE_MACHINE state = STATE_MACHINE.MAIN_TITLE, List<string> strPreList = null, List<string> strSuccList = null)
        {
            // Every test below runs on the line with REGEX_TO_IMG_MAGIC_WORD matches removed. An
            // ID-pattern match wins outright; option, explain and answer lines are refused; a line
            // right after a title is refused; and anything else is a title only when the three
            // preceding lines are all blank.
            string s1 = PurifyTagStr(s);
            //魔法词归类为题目
            if (JudgeByPatternArray(s1, config.REGEX_TO_ID))
            {
                // Because this check comes before the state test, consecutive numbered lines each
                // start a new question.
                return true;
            }
            // With an empty option list this test requires an "A" option, so a stray "B." line can
            // still be judged a title here.
            if (IsQuestionOption(s1, curRawOptionList))
            {
                return false;
            }
            if (IsQuestionExplain(s1))
            {
                return false;
            }
            if (IsQuestionAnswer(s1))
            {
                return false;
            }
            //如果上一行是题目标题了，那么可以直接认为下一行是选项了
            if (state == STATE_MACHINE.MAIN_TITLE)
            {
                // Right after a title, unnumbered lines stay with that title instead of starting a
                // new question.
                return false;
            }
            // The list is walked from the farthest line to the nearest, and counting stops at the
            // first non-blank line, so emptyLineCnt reaches 3 only when all three preceding lines
            // are blank.
            int emptyLineCnt = 0;
            bool allEmptyLine = true;
            if (strPreList != null)
            {
                // strPreList[0] is the line directly above, so this loop starts from the farthest
                // collected line.
                for (int i = strPreList.Count - 1; i >= 0; i--)
                {
                    if (string.IsNullOrWhiteSpace(strPreList[i]) || string.IsNullOrEmpty(strPreList[i]))
                    {
                        if (allEmptyLine)
                        {
                            emptyLineCnt++;
                        }
                    }
                    else
                    {
                        allEmptyLine = false;
                    }
                }
            }
            if (emptyLineCnt >= 3)//这里的逻辑是 如果和上面 3 行，都是空行，那么判断为是题目
            {
                return true;
            }

            return false;
        }
        //判类型的过程
        protected bool IsQuestionTypeComment(string s)
        {
            // Same test as HasQuestionTypeComment; both read REGEX_TO_TYPE.
            return JudgeByPatternArray(s, config.REGEX_TO_TYPE);
        }
        protected bool HasQuestionTypeComment(string s)
        {
            // Used to decide whether a title names its own type, which then overrides the running
            // default.
            return JudgeByPatternArray(s, config.REGEX_TO_TYPE);
        }
        protected bool HasQuestionScoreComment(string s)
        {
            // Reads the same pattern array that GetQuestionScoreAsAgression extracts from, so a
            // true result implies that extraction finds text.
            return JudgeByPatternArray(s, config.REGEX_TO_SCORE_IN_MAINTITLE);
        }
        protected bool IsQuestionOption(string s, List<string> curRawOptionList = null)
        {
            // With no list, or a non-empty list, the regex match alone decides.
            bool re = JudgeByPatternArray(s, config.REGEX_TO_OPTION);
            //必须是A选项才能算是选项
            if (re && curRawOptionList != null && curRawOptionList.Count == 0)
            {
                // With an empty list the line is parsed as options and accepted only if one title
                // is "A" or "a"; for example a line parsing to titles B and C returns false.
                List<string> buf_list = new List<string>();
                buf_list.Add(s);
                List<QueOption> opTitles = GetQuestionOptionListFromRawOptions(buf_list);
                foreach (QueOption op in opTitles)
                {
                    if (op.title == "A" || op.title == "a")
                    {
                        return true;
                    }
                }
                return false;
            }
            return re;
        }
        protected bool IsQuestionAnswer(string s)
        {
            // The wrappers here each test one config array; ParseRawQueStrListTOQuestion checks
            // them in a fixed order, so a line matching several is classified by the first.
            return JudgeByPatternArray(s, config.REGEX_TO_ANSWER);
        }
        protected bool IsQuestionExplain(string s)
        {
            // An explain marker line starts the explanation range collected later in
            // ParseRawQueStrListTOQuestion.
            return JudgeByPatternArray(s, config.REGEX_TO_EXPLAIN);
        }

        protected bool IsQuestionKnowledgeNodes(string s)
        {
            return JudgeByPatternArray(s, config.REGEX_TO_KNOWLEDGE_NODES);
        }

        protected bool IsQuestionMasteryLevel(string s)
        {
            return JudgeByPatternArray(s, config.REGEX_TO_MASTERY_LEVEL);
        }

        protected bool IsQuestionDifficulty(string s)
        {
            return JudgeByPatternArray(s, config.REGEX_TO_DIFFICULTY);
        }

        protected bool IsQuestionClassTags(string s)
        {
            return JudgeByPatternArray(s, config.REGEX_TO_CLASS_TAGS);
        }

        protected bool IsQuestionTypeRenameText(string s)
        {
            return JudgeByPatternArray(s, config.REGEX_TO_TYPE_RENAME_TEXT);
        }

        /// <summary>
        /// Tests REGEX_TO_SCORE_EVERY_MAINTITLE, the same array ParseScoreFromScoreString reads in
        /// mode 1.
        /// </summary>
        public bool hasScoreInMaintitle(string s)//主标题中是否存在分数，如果存在就是分数优先的
        {
            return JudgeByPatternArray(s, config.REGEX_TO_SCORE_EVERY_MAINTITLE);
        }

        protected bool IsQuestionScore(string s)
        {
            return JudgeByPatternArray(s, config.REGEX_TO_SCORE);
        }

        //设置分数为默认分数
        private double ParseScoreFromScoreString(string s, int mode = 0)
        {
            // Mode 0 reads REGEX_TO_SCORE; any other mode reads the title score patterns. The text
            // comes from the first pattern that matches.
            string buf_str = "";
            if (mode == 0)
            {
                buf_str = GetSubStrByPatternArray(s, config.REGEX_TO_SCORE, false);
            }
            else
            {
                buf_str = GetSubStrByPatternArray(s, config.REGEX_TO_SCORE_EVERY_MAINTITLE, false);
            }
            // Keeps only digits and dots, so "共2.5分" becomes "2.5"; text such as "1.2.3" makes
            // double.Parse throw FormatException.
            string buf_str2 = Regex.Replace(buf_str, @"[^\d\.]", "");
            if (!string.IsNullOrEmpty(buf_str2))
            {
                // double.Parse uses the current culture, so the dot is read as a decimal point
                // only where that culture uses one.
                return double.Parse(buf_str2);
            }
            return -1;
        }

        //根据已经达成的正则式组，来判断当前的判断结果
        private bool JudgeByPatternArray(string s, string[] patterns)
        {
            // Patterns are ORed together and an empty array returns false. Every pattern is
            // compiled even after a match, because only IsMatch is skipped by the short-circuit.
            bool re = false;
            foreach (string pattern in patterns)
            {
                Regex rgx = new Regex(pattern);
                // A pattern that is not valid regex throws from the Regex constructor regardless
                // of earlier matches.
                re = re || rgx.IsMatch(s);
            }
            return re;
        }
        //根据当前的正则式组，返回s中符合其中第一个正则模式的值
        private string GetSubStrByPatternArray(string s, string[] patterns, bool printLog = false)
        {
            // Pattern order matters: only the first pattern that matches is used, and only its
            // first match is returned. No match returns "".
            Regex rgx = null;
            bool matched = false;
            foreach (string pattern in patterns)
            {
                Regex buf_rgx = new Regex(pattern);
                if (buf_rgx.IsMatch(s))
                {
                    rgx = buf_rgx;
                    matched = true;
                    break;
                }
            }
            if (!matched)
            {
                return "";
            }
            // The match is searched again with the chosen regex, so m is the leftmost match of
            // that pattern.
            Match m = rgx.Match(s);
            if (printLog)
            {
                Console.WriteLine("[debug] GetSubStrBByPatternArray");
                Console.WriteLine(s);
                Console.WriteLine(m.Index.ToString() + ", " + m.Length.ToString() + ", " + s.Substring(m.Index, m.Length));
                Console.WriteLine("[debug] GetSubStrBByPatternArray end");
            }
            return s.Substring(m.Index, m.Length);
        }
        //根据当前正则式组，返回所有符合其中第一个正则模式的值
        private List<string> GetSubStrListByPatternArray(string s, string[] patterns, bool printLog = false)
        {
            // Returns every match of the first matching pattern only; matches of later patterns
            // are ignored.
            List<string> re = new List<string>();
            string buf_rgx = "";
            bool matched = false;
            foreach (string pattern in patterns)
            {
                Regex buf_rgx2 = new Regex(pattern);
                if (buf_rgx2.IsMatch(s))
                {
                    buf_rgx = pattern;
                    matched = true;
                    break;
                }
            }
            if (matched)
            {
                // The pattern string is recompiled by the static Regex.Matches call.
                MatchCollection ms = Regex.Matches(s, buf_rgx);
                foreach (Match m in ms)
                {
                    re.Add(s.Substring(m.Index, m.Length));
                }
            }
            return re;
        }

        /// <summary>
        /// 	 将当前的字符，替换为其他的字符，正则式的替换，比如，可以把 字母 B 按空格隔离的，替换为空字符串，从而获得其他的字符串
        /// </summary>
        /// <param name="s"> 原始的字符</param>
        /// <param name="patterns">正则式数组</param>
        /// <param name="replace">副本替代串</param>
        /// <param name="forceEmpty">强制空串</param>
        /// <returns></returns>
        public string GetOtherSubStrByPatternArray(string s, string[] patterns, string replace = "", bool forceEmpty = false)
        {
            // Each pattern is applied to the output of the previous one, so later patterns see
            // already-shortened text. For example {"\\d+"} on "第3题" gives "第题".
            string re = s;
            foreach (string pattern in patterns)
            {
                Regex rgx = new Regex(pattern);
                // forceEmpty overrides any supplied replacement with "".
                replace = (forceEmpty) ? "" : replace;
                re = rgx.Replace(re, replace);
            }
            return re;
        }

        //从一段文本中获得后面的题号,s是第一行的文字，不一定是q的第一段文字
        //这里核心在于，如果是多ID的情况，需要不同的对待
        public int GetQuestionIDFromString(string s, Question que = null, ANSWER_TYPE atype = ANSWER_TYPE.NONE)
        {
            // Takes the text of the first ID-pattern match; "" leads to -1 below.
            string buf_str = GetSubStrByPatternArray(s, config.REGEX_TO_ID);//存入选项结构体
            //这里的逻辑是 如果存在数字符号，就只判断数字符号，如果存在含义，就只判断含义
            string buf_str2 = buf_str;
            // Digits take priority: "12" keeps "12", and "1.2" becomes "12" because every
            // non-digit is dropped.
            if (Regex.IsMatch(buf_str2, @"\d"))
            {
                buf_str2 = Regex.Replace(buf_str2, @"[^\d]", "");
            }
            else
            {
                // Without digits, only the Chinese numerals one to ten are kept.
                buf_str2 = Regex.Replace(buf_str2, @"[^一二三四五六七八九十]", "");
            }
            //如果只有一个中文字符，那么转换
            if (buf_str2.Length > 1)//十几的情况开始需要翻译
            {
                // Multi-character strings are read as one ten plus the second character, so "十二"
                // becomes "1" + "2" = "12". A digit string like "12" passes unchanged because "2"
                // is not a key.
                int tens = 1;
                //如果第二位可以找到置换，就使用置换，否则使用默认的1
                if (ZH_TO_NUM.ContainsKey(buf_str2.Substring(1, 1)))
                {
                    buf_str2 = tens.ToString() + ZH_TO_NUM[buf_str2.Substring(1, 1)];
                }
            }
            else if (ZH_TO_NUM.ContainsKey(buf_str2))
            {
                // A single numeral is looked up directly, so "三" becomes "3".
                buf_str2 = ZH_TO_NUM[buf_str2];
            }
            //如果为空，那么该题号为-1，否则转换为int
            int res = -1;
            // Empty text leaves the ID at -1; a digit run too long for int makes int.Parse throw
            // OverflowException.
            if (!string.IsNullOrEmpty(buf_str2))
            {
                res = int.Parse(buf_str2);
            }
            //这里查找剩余的是否含有大写的字母，如果含有，那么就判断为答案，此方法是因为防止大量的多ID出现的
            if (que != null && Regex.IsMatch(buf_str, @"[a-zA-Z]+"))
            {
                // The letter run is searched in the whole line s, not only in the ID text.
                Match m = Regex.Match(s, @"[a-zA-Z]+");
                string letters = s.Substring(m.Index, m.Length);
                bool allInOptions = true;
                for (int i = 0; i < letters.Length; i++)
                {
                    // Every letter must be some option's title character; for example with options
                    // A to D, "AC" passes and "AX" does not.
                    allInOptions = allInOptions && AnswerInOptionTitle(letters[i], que.Options);
                }
                if (allInOptions && que != null)
                {
                    // Appends rather than replaces, so answers found earlier stay.
                    que.Answer += letters;
                }
            }
            return res;
        }

        //从题型中，返回题型
        public QUESTION_TYPE GetQuestionTypeFromString(string s)
        {
            // Looks up the exact matched text; no match, or a match absent from the dictionary,
            // yields SINGLE_CHOICE.
            string buf_str = GetSubStrByPatternArray(s, config.REGEX_TO_TYPE);
            if (ZH_TO_TYPE.ContainsKey(buf_str))
            {
                return ZH_TO_TYPE[buf_str];
            }
            return QUESTION_TYPE.SINGLE_CHOICE;
        }

        //查询最后一行的类型，以寻找特定的类型，这里并不是精确给出的类型，而是给出的参考类型
        public double GetQuestionScoreAsAgression(string s)
        {
            // Same digit-and-dot extraction as ParseScoreFromScoreString, over
            // REGEX_TO_SCORE_IN_MAINTITLE; -1 when no digits are found.
            string buf_str = GetSubStrByPatternArray(s, config.REGEX_TO_SCORE_IN_MAINTITLE);
            string buf_str2 = Regex.Replace(buf_str, @"[^\d\.]", "");
            if (!string.IsNullOrEmpty(buf_str2))
            {
                return double.Parse(buf_str2);
            }
            return -1;
        }

        //从字符串获得主标题，答案可能会在主标题，也可能会在文字末尾，主标题无选项时才会使用
        public string GetQuestionMainTitleFromString(string s, Question que, QUESTION_TYPE curType, ANSWER_TYPE atype = ANSWER_TYPE.EVERY_QUESTION_DEPENDENCY, bool onlyReplaceAnswer = false)
        {
            //删除魔法词
            string s1 = GetOtherSubStrByPatternArray(s, config.REGEX_TO_ID);
            //考虑把主标题中的答案存起来（如标题中有答案的话）

            if (atype == ANSWER_TYPE.EVERY_QUESTION_IN_MAINTITLE)
            {
                //通过主标题中的配置属性获得答案
                string[] ops = null;
                // Choice, blank and judgement questions search every in-title answer pattern;
                // other types use only the first one. que must be non-null in this branch because
                // answers are added to it.
                if (curType == QUESTION_TYPE.SINGLE_CHOICE || curType == QUESTION_TYPE.MULTIPLE_CHOICE
                || curType == QUESTION_TYPE.BLANK_FILLING || curType == QUESTION_TYPE.JUDGEMENT)
                {
                    //主标题通常长的位置是括号中
                    ops = config.REGEX_ANSWER_IN_MAINTITLE;
                }
                else
                {
                    ops = new string[] { config.REGEX_ANSWER_IN_MAINTITLE[0] };
                }
                // All matches of the first matching pattern in the ID-stripped text are collected.
                List<string> buf_ans_list = GetSubStrListByPatternArray(s1, ops);
                 List<string>s_list=new List<string>();
                // If any match fits the first pattern, only those matches are used and the others
                // are ignored.
                bool anyMatchesFirstPattern=false;
                foreach(string k in buf_ans_list){
                    if(Regex.IsMatch(k,config.REGEX_ANSWER_IN_MAINTITLE[0]))//存在粘连放的情况
                    {
                        anyMatchesFirstPattern=true;
                        s_list.Add(k);
                    }
                }
                List<string> use_s_list=anyMatchesFirstPattern?s_list:buf_ans_list;
                //拼接正则式
                string pp = @"(";
                for (int i = 0; i < config.REGEX_OPTION_TAG.Length - 1; i++)
                {
                    pp += string.Format("[{0}]", config.REGEX_OPTION_TAG[i]) + "|";
                }
                // pp becomes an alternation over the option tag classes, used to find answer
                // letters inside each matched segment.
                pp += config.REGEX_OPTION_TAG[config.REGEX_OPTION_TAG.Length - 1] + ")";

                string pattern = pp;
                foreach (string str in use_s_list)
                {
                    // Each tag occurrence in the segment is one answer match.
                    MatchCollection m_list = Regex.Matches(str, pattern + "{1}");
                    //单选或多选的情况下，将所有字母存储
                    if (curType == QUESTION_TYPE.SINGLE_CHOICE || curType == QUESTION_TYPE.MULTIPLE_CHOICE)
                    {
                        // For choice types each letter is its own entry, so "AC" gives ["A","C"];
                        // other types get one concatenated entry, "AC".
                        foreach (Match m in m_list)
                        {
                            //匹配的时候，可以去申请其他的位置删除对应的选项
                            string s2 = str.Substring(m.Index, m.Length);
                            que.AnswerList.Add(s2);
                        }
                    }
                    //其他题型只存储第一个答案
                    else
                    {
                        // Builds that single concatenated answer.
                        StringBuilder buf_str = new StringBuilder();
                        foreach (Match m in m_list)
                        {
                            string s2 = str.Substring(m.Index, m.Length);
                            buf_str.Append(s2);
                        }
                        que.AnswerList.Add(buf_str.ToString());
                    }

                    //对这类情况，直接删除后继括号
                    //此处直接删除括号会导致论述题的理解可读性下降
                    //这里应该只考虑 题干的括号，而不是填填空题的括号

                    string buf_str2 = (onlyReplaceAnswer) ? "" : Regex.Replace(str, pattern, "");

                    // Segments matching the first pattern are removed completely; otherwise the
                    // segment is kept with its answer letters stripped, or removed when
                    // onlyReplaceAnswer is true.
                    if (Regex.IsMatch(str, config.REGEX_ANSWER_IN_MAINTITLE[0]))//存在粘连方式
                    {
                        buf_str2 = "";
                    }
                    // string.Replace replaces every occurrence of the segment text in the title,
                    // not only the matched position.
                    s1 = s1.Replace(str, buf_str2);
                }
            }
            // The score test uses the original s, so score text is found even where the ID removal
            // touched it.
            if (hasScoreInMaintitle(s) && que != null)
            {
                // Mode 1 parses the in-title score patterns and overwrites que.Score.
                que.Score = ParseScoreFromScoreString(s, 1);
            }
            return s1;

        }

        /// <summary>
        /// 判断字符串是否能满足一行中连续出现>1个选项的逻辑
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public bool MainTitleHasOption(string s)
        {
            // Returns true when some suffix pattern finds two or more option starts in s. For
            // example "A.x B.y" gives two matches while a lone "A." gives one.
            string joined_str = CombineStringArrayToSingle(config.REGEX_OPTION_TAG);
            string del_s = string.Format("[{0}]", joined_str);
            for (int j = 0; j < config.REGEX_OPTION_SUCC.Length - 1; j++)//循环的是后继
            {
                // The loop stops before the last REGEX_OPTION_SUCC entry and also skips the
                // whitespace suffix, so neither can make a title count as holding options.
                if (config.REGEX_OPTION_SUCC[j] == "\\s+")
                {
                    continue;//主标题里面有空格的，还是不选择吧
                }
                string pattern = config.REGEX_OPTION_PREV[0] +
                                 string.Format("[{0}]", joined_str) + "{1}" + config.REGEX_OPTION_SUCC[j];
                MatchCollection mc = Regex.Matches(s, pattern);
                // A single match is not enough, because one letter followed by punctuation is
                // common in ordinary text.
                if (mc.Count > 1)//只匹配大于1个才行
                {
                    return true;
                }
            }
            return false;
        }

        //获得题目答案的字符串
        public List<string> GetQuestionAnswerFromString(string s, bool questionEmpty = false)
        {
            // Strips answer markers first. When questionEmpty is true the whole remainder is one
            // entry; otherwise each tag character found is a separate entry, so a remainder of
            // "AB" gives ["A","B"].
            List<string> re = new List<string>();

            // Every REGEX_TO_ANSWER pattern is removed from the line in turn.
            string ss = GetOtherSubStrByPatternArray(s, config.REGEX_TO_ANSWER);
            //如果是填空题型，那么可以直接加入到后续的结构中
            if (questionEmpty)//只是为了给 空题 存储答案 ，如果是空题的话
            {
                // Subjective questions pass true here to keep the full answer text.
                re.Add(ss);
            }
            else//如果不是空题，那么也许是题主的答案
            {
                // Built per call from the tag array; see CombineStringArrayToPatternSingle for its
                // shape.
                string op_pattern = CombineStringArrayToPatternSingle(config.REGEX_OPTION_TAG);
                MatchCollection m_ops = Regex.Matches(ss, op_pattern);
                foreach (Match m in m_ops)
                {
                    re.Add(ss.Substring(m.Index, m.Length));
                }
            }
            return re;
        }
        //获得题目解析的字符串
        public string GetQuestionExplainFromString(string s)
        {
            string re = GetOtherSubStrByPatternArray(s, config.REGEX_TO_EXPLAIN);
            return re;
        }

        //获得知识点的字符串ITEM
        public List<string> GetQuestionKnowledgeNodesFromString(string s)
        {
            // Markers are removed, then the rest is split on "/"; empty pieces are dropped, so
            // "a//b" gives ["a","b"].
            List<string> re = new List<string>();
            string ss = GetOtherSubStrByPatternArray(s, config.REGEX_TO_KNOWLEDGE_NODES);
            if (!string.IsNullOrEmpty(ss))
            {
                // TAG_SEPARATORS is the shared "/" set, also used for class tags.
                string[] ss_array = ss.Split(TAG_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
                if (ss_array != null && ss_array.Length > 0)
                {
                    re.AddRange(ss_array);
                }
            }

            return re;
        }

        //获得掌握程度的字符串
        public string GetQuestionMasteryLevelFromString(string s)
        {
            string re = GetOtherSubStrByPatternArray(s, config.REGEX_TO_MASTERY_LEVEL);
            return re;
        }

        private int ParseDifficultyFromScoreString(string s)
        {
            // Removes the difficulty markers instead of extracting a match, so every other
            // character is still present for the filter below.
            string buf_str = GetOtherSubStrByPatternArray(s, config.REGEX_TO_DIFFICULTY);
            // Keeps digits, dots and minus signs, so "-2" and "3.7" survive.
            string buf_str2 = Regex.Replace(buf_str, @"[^-\d\.]", "");

            // The result is always between 1 and 5: empty or unparsable text gives 1, and values
            // are floored and clamped, so "3.7" gives 3, "-2" gives 1 and "9" gives 5.
            int re = 1;
            if (!string.IsNullOrEmpty(buf_str2))
            {
                float difficulty_value = 0;
                // float.TryParse uses the current culture, and text like "1-2" fails to parse and
                // falls back to 1.
                if (float.TryParse(buf_str2, out difficulty_value))
                {
                    re = (int)Math.Floor(difficulty_value);
                    if (re < 1)
                    {
                        re = 1;
                    }
                    else if (re > 5)
                    {
                        re = 5;
                    }
                }
                else
                {
                    re = 1;
                }

            }
            return re;
        }

        public List<string> GetQuestionClassTagsFromString(string s)
        {
            List<string> re = new List<string>();
            string ss = GetOtherSubStrByPatternArray(s, config.REGEX_TO_CLASS_TAGS);
            if (!string.IsNullOrEmpty(ss))
            {
                string[] ss_array = ss.Split(TAG_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
                if (ss_array != null && ss_array.Length > 0)
                {
                    re.AddRange(ss_array);
                }
            }
            return re;
        }

        public string GetQuestionTypeRenameTextFromString(string s)
        {
            string re = GetOtherSubStrByPatternArray(s, config.REGEX_TO_TYPE_RENAME_TEXT);
            return re;
        }
        //给出一个字符 和 答案，判断该字符 是否在选项标题中
        private bool AnswerInOptionTitle(char answer, List<QueOption> options)
        {
            // Compares characters exactly, so answer 'a' does not match an option titled "A"; an
            // empty option list returns false.
            foreach (QueOption op in options)
            {
                for (int i = 0; i < op.title.Length; i++)
                {
                    if (answer == op.title[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool HasPollingOptionLimit(string s)
        {
            // Tests REGEX_TO_OPTION_LIMIT; GetPollingOptionLimit extracts the number from the same
            // array.
            return JudgeByPatternArray(s, config.REGEX_TO_OPTION_LIMIT);
        }
        private bool HasMultiPollingClaim(string s)//如果存在 复数，即当前的是属于 
        {
            // Tests REGEX_TO_ALLOW_MULTI_POLLING; a true result turns a limit of 1 into a
            // multi-select poll.
            return JudgeByPatternArray(s, config.REGEX_TO_ALLOW_MULTI_POLLING);
        }

        private int GetPollingOptionLimit(string s, int default_limit = 1)
        {
            // Digits of the matched limit text are parsed, so text whose digits are "3" gives 3;
            // no digits, or no match, gives default_limit.
            int op_limit = 1;
            if ((!int.TryParse(Regex.Replace(GetSubStrByPatternArray(s, config.REGEX_TO_OPTION_LIMIT),
            @"[^\d]", ""), out op_limit)))
            {
                op_limit = default_limit;
            }
            return op_limit;
        }

        private Question GetJudgementAnswerInMainTitle(Question que, string[] judge_array)
        {
            //必须加入后括号的逻辑，i.g. (正确)，但是不能被题目中的纯答案所影响
            string begin_str = @"(\[|\(|_|_)+\s*";
            // The judgement word must sit between an opening and a closing bracket or underscore
            // run, so a bare word in the sentence is not taken as the answer. judge_array must be
            // non-empty because its last element is read directly.
            string end_str = @"\s*(\]|\)|_|_)+";
            string combined_str = "";
            string no_signal_str = "";
            //hold the true or false expression in the main title
            for (int k = 0; k < judge_array.Length - 1; k++)
            {
                combined_str = combined_str + judge_array[k] + "|";
                no_signal_str += judge_array[k];
            }
            // The words are inserted unescaped, so any regex metacharacters in them act as regex
            // syntax.
            combined_str += judge_array[judge_array.Length - 1];
            no_signal_str += judge_array[judge_array.Length - 1];

            // The format yields begin, then the alternation of words in a group, then end.
            string pattern = string.Format(@"{0}({1}){2}", begin_str, combined_str, end_str);

            // Only the first bracketed occurrence is used.
            if (Regex.IsMatch(que.Title, pattern))
            {
                Match m = Regex.Match(que.Title, pattern);
                string delt_s = que.Title.Substring(m.Index, m.Length);
                // The answer is the segment filtered to characters that appear in any judgement
                // word. For example with words {"对","错"}, "X (对) Y" gives Answer "对".
                que.Answer = Regex.Replace(delt_s, string.Format(@"[^{0}]", no_signal_str), "");
                // otherStr is the segment with the answer removed, such as "()".
                string otherStr = delt_s.Replace(que.Answer, "");
                // The title keeps the empty brackets: "X (对) Y" becomes "X () Y".
                que.Title = que.Title.Replace(delt_s, otherStr);
            }
            return que;
        }
        private Question GetBlankFillingInfo(Question que, string rawMainTitle)
        {
            //填充有多个，应后续的
            List<string> rawStrList = GetSubStrListByPatternArray(rawMainTitle, config.REGEX_FILLBLANK_ANSWER_IN_MAINTITLE);
            //及时去掉隐含数据中 #Blank:NUMBER#， 形式的东西，防止比较
            string preprocessed_str = GetQuestionMainTitleFromString(rawMainTitle, que, QUESTION_TYPE.BLANK_FILLING, ANSWER_TYPE.AGGRESSION_FINAL, false);
            // Blank answer segments come from the raw title, and each becomes a QueBlank numbered
            // from 1 in match order with tag markers removed. The cleaned title then has each
            // segment replaced by a #Blank:n# marker. AGGRESSION_FINAL skips the in-title answer
            // extraction, so only ID removal and the score step apply.
            List<QueBlank> res_blank = new List<QueBlank>();
            // Blank numbers follow the order of rawStrList, matching the order in which markers
            // appear below.
            for (int i = 0; i < rawStrList.Count; i++)
            {
                string s = rawStrList[i];
                int index = i + 1;
                QueBlank buf_blank = new QueBlank();
                buf_blank.Num = index;
                // Only the fill-blank tag patterns are stripped, so the rest of the segment is the
                // stored answer.
                string ss = GetOtherSubStrByPatternArray(s, config.REGEX_TO_FILLBLANK_ANSWER_TAG);
                buf_blank.Answers.Add(ss);
                res_blank.Add(buf_blank);
            }
            que.Blanks = res_blank;

            //将描述文本中的空串替换为特定的 #<>#，用于后续的查找和标定，可参阅留言

            foreach (string s in rawStrList)
            {
                // Each segment becomes the placeholder "#<>#" so it can be renumbered below.
                preprocessed_str = preprocessed_str.Replace(s, @"#<>#");
            }
            // Prints the marked-up title to standard output on every call.
            Console.WriteLine(preprocessed_str);
            // Example: "A #<># B #<>#" splits into ["A ", "># B ", ">#"].
            string[] lst_1 = preprocessed_str.Split(new String[] { "#<", }, StringSplitOptions.None);
            string res = "";
            // With no placeholder the split gives one piece and res stays "", so the fallback
            // below applies.
            if (lst_1.Length > 1)
            {
                int h = 1;
                for (int k = 0; k < lst_1.Length; k++)
                {
                    // Tracing the example: "A " has no ">#" and is copied; "># B " gives
                    // "#Blank:1# B "; ">#" gives "#Blank:2#", so the result is "A #Blank:1# B
                    // #Blank:2#".
                    string[] lst = lst_1[k].Split(new String[] { ">#", }, StringSplitOptions.None);
                    if (lst.Length >= 2)
                    {
                        // lst[1] is the text following the placeholder; h counts placeholders,
                        // starting at 1.
                        res = res + string.Format("#Blank:{0}#", h) + lst[1];
                        h++;
                    }
                    else
                    {
                        res += lst[0];
                    }
                }
            }
            // Without blanks the raw title is used as is, still including its ID text.
            if (res == "")
            {
                res = rawMainTitle;
            }

            que.Title = res;

            return que;
        }
        //从原始字符串的数组获得解析后的question结构体
        private Question ParseRawQueStrListTOQuestion(List<string> listRawStrs, QUESTION_TYPE curType, double curScore, Question queOtherInfo = null)
        {
            // Classifies each line by the first category it matches, in the order option, answer,
            // explain, knowledge nodes, mastery, difficulty, class tags, rename text and score.
            // The main title is everything before the first option line or before the earliest
            // marker, and the explanation range is cut out afterwards. The result is then shaped
            // by HandleQustionBySituation, and queOtherInfo may receive trailing text as a BLOCK.
            Question que = new Question(-1, "", -1, null, "", "", QUESTION_TYPE.SINGLE_CHOICE);
            List<int> listOptionIndex = new List<int>();
            List<string> strTotalOptionList = new List<string>();//存储能解析的信息的列表集合
            List<string> strTotalAnswerList = new List<string>();//存储能解析的信息的列表集合
            // Type and score start as the running defaults; explicit score lines or title comments
            // may override them below.
            que.Type = curType;//初始化为当前默认的题型
            que.Score = curScore;//初始化为当前的默认分值
            // state only decides whether an unmatched line continues the preceding option or
            // answer block.
            STATE_MACHINE state = STATE_MACHINE.START;//是一个赋值选项存储的状态机

            //标记出所有tag最开始的第一个类型
            int optionIndex = -1;
            int answerIndex = -1;
            int explainIndex = -1;
            int lastOptionIndex = -1;
            int masteryLevelIndex = -1;
            int scoreIndex = -1;
            int knowledgeNodesIndex = -1;
            int difficultyIndex = -1;
            int classTagsIndex = -1;
            int typeRenameTextIndex = -1;
            // Receives the position, within strTotalOptionList, of the first line where options
            // are actually found.
            List<int> s_index_list = new List<int>();
            //处理字符串
            for (int i = 0; i < listRawStrs.Count; i++)
            {
                // Each marker index records the last line of its category, because later lines
                // overwrite it.
                string s = listRawStrs[i];
                // Order matters: a line matching both the option and answer patterns counts as an
                // option.
                if (IsQuestionOption(s))
                {
                    strTotalOptionList.Add(s);
                    listOptionIndex.Add(i);
                    state = STATE_MACHINE.OPTION;
                    lastOptionIndex = i;
                }
                else if (IsQuestionAnswer(s))
                {
                    state = STATE_MACHINE.ANSWER;
                    strTotalAnswerList.Add(s);
                    answerIndex = i;


                }
                else if (IsQuestionExplain(s))
                {

                    // The marker line's own text starts the explanation; following lines are
                    // appended after the loop.
                    que.Explain = GetQuestionExplainFromString(s);
                    state = STATE_MACHINE.EXPLAIN;
                    explainIndex = i;

                }
                else if (IsQuestionKnowledgeNodes(s))
                {

                    que.knowledge_nodes = GetQuestionKnowledgeNodesFromString(s);
                    state = STATE_MACHINE.KNOWLEDGE_NODES;
                    knowledgeNodesIndex = i;
                }
                else if (IsQuestionMasteryLevel(s))
                {
                    que.mastery_level = GetQuestionMasteryLevelFromString(s);
                    state = STATE_MACHINE.MASTERY_LEVEL;
                    masteryLevelIndex = i;

                }
                else if (IsQuestionDifficulty(s))
                {
                    que.difficulty = ParseDifficultyFromScoreString(s);
                    difficultyIndex = i;
                    state = STATE_MACHINE.DIFFICULTY;
                }
                else if (IsQuestionClassTags(s))
                {
                    que.class_tags = GetQuestionClassTagsFromString(s);
                    state = STATE_MACHINE.CLASS_TAGS;
                    classTagsIndex = i;
                }
                else if (IsQuestionTypeRenameText(s))
                {
                    que.type_rename_text = GetQuestionTypeRenameTextFromString(s);
                    state = STATE_MACHINE.TYPE_RENAME_TEXT;
                    typeRenameTextIndex = i;
                }
                else if (IsQuestionScore(s))
                {
                    que.Score = ParseScoreFromScoreString(s);
                    scoreIndex = i;
                    state = STATE_MACHINE.SCORE;
                }
                else if (state == STATE_MACHINE.OPTION)//如果上一行是选项，则该行依然可能是选项
                {
                    // Unmatched lines join options only directly after an option block. After
                    // explain or metadata lines they are left for the index ranges below.
                    strTotalOptionList.Add(s);
                    listOptionIndex.Add(i);
                    lastOptionIndex = i;
                }
                else if (state == STATE_MACHINE.ANSWER)//如果上一行是答案，则该行依然可能是答案
                {
                    // Unmatched lines after an answer marker join the answer text.
                    strTotalAnswerList.Add(s);
                }

            }
            // Options are parsed only when at least one option-like line was seen.
            if (strTotalOptionList.Count > 0)
            {
                // s_index_list receives the index, within the option lines, of the first line
                // where the chosen pattern matches.
                que.Options = GetQuestionOptionListFromRawOptions(strTotalOptionList, s_index_list);
                que.Options.Sort(QueOption.CompareQueOptionByTitle);
                // Non-choice types discard the parsed options; HandleQustionBySituation later
                // appends those lines back onto the title.
                if (curType != QUESTION_TYPE.SINGLE_CHOICE && curType != QUESTION_TYPE.MULTIPLE_CHOICE
                && curType != QUESTION_TYPE.POLLING)
                {
                    // Clearing s_index_list also makes the title range below fall back to the
                    // marker-based rule.
                    que.Options.Clear();
                    optionIndex = -1;
                    s_index_list.Clear();
                }
            }
            //按行分隔主标题
            optionIndex = s_index_list.Count > 0 ? s_index_list[0] : -1;
            // Marker indices are sorted so the earliest marker bounds the title. Keys cannot
            // collide because each line falls into exactly one category.
            SortedList<int, int> buf_in_list = new SortedList<int, int>(); ;
            if (answerIndex > 0)
            {
                buf_in_list.Add(answerIndex, answerIndex);
            }
            if (explainIndex > 0)
            {
                buf_in_list.Add(explainIndex, explainIndex);
            }
            if (scoreIndex > 0)
            {
                buf_in_list.Add(scoreIndex, scoreIndex);
            }
            if (knowledgeNodesIndex > 0)
            {
                buf_in_list.Add(knowledgeNodesIndex, knowledgeNodesIndex);
            }
            if (masteryLevelIndex > 0)
            {
                buf_in_list.Add(masteryLevelIndex, masteryLevelIndex);
            }

            if (difficultyIndex > 0)
            {
                buf_in_list.Add(difficultyIndex, difficultyIndex);
            }

            if (classTagsIndex > 0)
            {
                buf_in_list.Add(classTagsIndex, classTagsIndex);
            }

            if (typeRenameTextIndex > 0)
            {
                buf_in_list.Add(typeRenameTextIndex, typeRenameTextIndex);
            }
            //将从主标题开始，到选项标题开始之间的部分作为主标题的来源
            string s_main_title = "";

            // optionIndex is a position in the option-line list and is mapped back to a raw line
            // index through listOptionIndex.
            if (optionIndex >= 0)
            {
                s_main_title = AgressStrListToString(listRawStrs, 0, listOptionIndex[optionIndex]);//将list分开，变为string
            }
            else//主标题开始和答案的开始之间的才是主标题
            {
                int minp = 0;
                if (buf_in_list.Count > 0)
                {
                    minp = buf_in_list.ElementAt(0).Value;//升序后的第一个值，是所有后继中的第一个位置
                }else
                {
                    // With no markers the whole buffer becomes the title.
                    minp = listRawStrs.Count;
                }
                s_main_title = AgressStrListToString(listRawStrs, 0, minp);
                //采用填空题型方式
                if (explainIndex >= 0 && explainIndex > answerIndex)
                {
                    //添加选项之前的部分
                    if (strTotalOptionList.Count > 0)
                    {
                        for (int i = 0; i < strTotalOptionList.Count; i++)
                        {
                            // Lines outside the answer-to-explain window are left out of the
                            // answers.
                            if (listOptionIndex[i] < explainIndex && answerIndex >= 0 && listOptionIndex[i] > answerIndex)
                            {
                                strTotalAnswerList.Add(strTotalOptionList[i]);
                            }
                        }
                    }
                }
                //否则就是
                else if (answerIndex >= 0 && answerIndex > explainIndex && strTotalOptionList.Count > 0)
                {
                    // When the answer comes after the explanation, every option-like line at or
                    // after the answer joins the answers.
                    for (int i = 0; i < strTotalOptionList.Count; i++)
                    {
                        if (listOptionIndex[i] >= answerIndex)
                        {
                            strTotalAnswerList.Add(strTotalOptionList[i]);
                        }
                    }
                }
            }
            // The ID is read after options are parsed, so letters in the ID text can be checked
            // against que.Options and added to the answer.
            que.ID = GetQuestionIDFromString(s_main_title, que);
            //将答案按照行分隔
            string s_ans = AgressStrListToString(strTotalAnswerList, 0, strTotalAnswerList.Count);

            // Title parsing always uses the in-title answer mode here, pulling bracketed answers
            // into que.AnswerList.
            ANSWER_TYPE ansType = ANSWER_TYPE.EVERY_QUESTION_IN_MAINTITLE;
            // The same call also sets que.Score when the title carries a score.
            que.Title = GetQuestionMainTitleFromString(s_main_title, que, curType, ansType);

            if (explainIndex > 0)
            {
                //扫描解析部分，存入字符串内容
                string buf_exp = "";
                int max_pos;
                int j;
                // buf_in_list is ascending, so the first key beyond explainIndex is the nearest
                // following marker.
                for (j = 0; j < buf_in_list.Count; j++)
                {
                    if (explainIndex < buf_in_list.ElementAt(j).Value)
                    {
                        max_pos = buf_in_list.ElementAt(j).Value;
                        buf_exp = AgressStrListToString(listRawStrs, explainIndex + 1, max_pos);
                        que.Explain += buf_exp;
                        break;
                    }
                }
                // j equals the count only when no later marker exists.
                if (j >= buf_in_list.Count)
                {
                    max_pos = listRawStrs.Count;
                    buf_exp = AgressStrListToString(listRawStrs, explainIndex + 1, max_pos);
                    que.Explain += buf_exp;
                }
            }
            else if (answerIndex <= 0 && scoreIndex <= 0 && knowledgeNodesIndex <= 0 && masteryLevelIndex <= 0
              && difficultyIndex <=0 && classTagsIndex <= 0 && typeRenameTextIndex <= 0 && lastOptionIndex>0
               && lastOptionIndex + 1 < listRawStrs.Count - 1 && queOtherInfo != null)
            {

                // This runs only when there are no answer or metadata markers, and at least two
                // lines follow the last option. For example Count 6 with the last option at 3
                // qualifies, since 4 < 5. Each appended line ends with "\n".
                for (int i = lastOptionIndex + 1; i < listRawStrs.Count; i++)
                {
                    queOtherInfo.Title = queOtherInfo.Title + listRawStrs[i] + "\n";
                }
                // Marks the companion question as a BLOCK so the caller adds it after this
                // question.
                queOtherInfo.Type = QUESTION_TYPE.BLOCK;

            }
            //填空题，没有选项，主标题就是问题文本，并且主标题中可能含有接下来的多个填空文本
            que = HandleQustionBySituation(que, curType, curScore, s_main_title, strTotalOptionList, s_ans);
            // The returned question may be a different instance from the one created above, since
            // the handlers reassign que.
            return que;
        }

        /// <summary>
        /// Splits into three cases. When que.IsEmpty() is false, answers and type are settled
        /// directly. Otherwise a title holding two or more inline options has them parsed out.
        /// Anything else is a type heading (ASSERTION), a typed non-choice question, or a plain
        /// BLOCK. At the end, an explanation that reads only "略" is cleared.
        /// </summary>
        private Question HandleQustionBySituation(Question que, QUESTION_TYPE curType, double curScore, string rawMainTitle, List<string> rawOptions, string rawAgressAnswer = "")
        {
            // The in-title answer mode is reused for every title rebuilt in this method.
            ANSWER_TYPE ansType = ANSWER_TYPE.EVERY_QUESTION_IN_MAINTITLE;
            //按照行分隔答案
            if (!que.IsEmpty())
            {
                //从Answer里面读取实际的答案，#分割
                foreach (string str in this.GetQuestionAnswerFromString(rawAgressAnswer))
                {
                    // Answers from answer lines are added after any already taken from the title.
                    que.AnswerList.Add(str);
                }
                //后处理的工作区域，现在就不后面再做答案的解析了
                que.TranslateOptionAndAnswer();
                //单选题等类型，题干中不带选项
                if (curType != QUESTION_TYPE.SINGLE_CHOICE && curType != QUESTION_TYPE.MULTIPLE_CHOICE
                && curType != QUESTION_TYPE.POLLING)
                {
                    // Non-choice types get their option lines appended back to the raw title, with
                    // no separator before them, before the title is rebuilt.
                    rawMainTitle += AgressStrListToString(rawOptions, 0, rawOptions.Count);//已经完成选项和题干的分离，将最新的部分加入到题干文本中
                    // Re-running title parsing on the longer text may add more in-title answers to
                    // que.AnswerList.
                    que.Title = GetQuestionMainTitleFromString(rawMainTitle, que, curType, ansType);
                    que.Type = curType;
                    que.Options.Clear();

                    //处理判断题，判断题是一行的题型
                    if (que.Type == QUESTION_TYPE.JUDGEMENT)
                    {
                        // Judgement questions take their answer from a bracketed true or false
                        // word in the title.
                        que = GetJudgementAnswerInMainTitle(que, config.REGEX_JUDGEMENT_CORRECT_WRONG);
                        que.GenerateJudegementType();
                    }
                    //处理填空题的没有重新划分主标题和填空空格的情况的逻辑 实现参阅留言
                    if (que.Type == QUESTION_TYPE.BLANK_FILLING)
                    {
                        // Blank-filling questions get numbered blanks and a #Blank:n# title.
                        que = GetBlankFillingInfo(que, rawMainTitle);
                    }
                }
                else//含有自定义题型注释，就以题型注释为题型，否则按照默认题型
                {
                    // For choice and polling defaults, a type named in the title overrides the
                    // running default.
                    if (HasQuestionTypeComment(que.Title))
                    {
                        que.Type = GetQuestionTypeFromString(que.Title);//存储当前题型，用来标定此后的题目
                        // A MULTIPLE_CHOICE label inside a polling section becomes
                        // MULTIPLE_POLLING. Its limit comes from the title, or equals the option
                        // count when none is stated.
                        if (curType == QUESTION_TYPE.POLLING && que.Type == QUESTION_TYPE.MULTIPLE_CHOICE)
                        {
                            //如果先前是投票类型，后面跟着的是多选题，那么题目的类型应该转变为多选投票
                            que.Type = QUESTION_TYPE.MULTIPLE_POLLING;
                            // The option count is also passed as the fallback when the limit text
                            // has no digits.
                            que.PollingOptionLimit = HasPollingOptionLimit(que.Title) ?
                            GetPollingOptionLimit(que.Title, que.Options.Count) : que.Options.Count;
                        }

                        // For a plain POLLING label, a stated limit above 1 makes a multi-select
                        // poll; otherwise the plural claim decides.
                        if (que.Type == QUESTION_TYPE.POLLING)
                        {
                            // With no limit text the limit starts at 1.
                            que.PollingOptionLimit = HasPollingOptionLimit(que.Title) ? GetPollingOptionLimit(que.Title) : 1;
                            // Example: a title limit of 3 gives MULTIPLE_POLLING with limit 3.
                            que.Type = que.PollingOptionLimit > 1 ? QUESTION_TYPE.MULTIPLE_POLLING : QUESTION_TYPE.POLLING;
                            //再次确认是否为多选投票的投票类型
                            if (que.Type == QUESTION_TYPE.POLLING)
                            {
                                // Example: no limit but a plural claim with 4 options gives
                                // MULTIPLE_POLLING with limit 4.
                                que.Type = HasMultiPollingClaim(que.Title) ? QUESTION_TYPE.MULTIPLE_POLLING : QUESTION_TYPE.POLLING;
                                //如果是复数，那么默认是 当前选项数到，否则就是1
                                que.PollingOptionLimit = que.Type == QUESTION_TYPE.MULTIPLE_POLLING ? que.Options.Count : 1;
                            }

                        }
                    }
                    else if (curType == QUESTION_TYPE.MULTIPLE_CHOICE || curType == QUESTION_TYPE.POLLING)
                    {
                        // A multiple-choice or polling default applies as is, with the same
                        // polling limit rules as above.
                        que.Type = curType;
                        if (que.Type == QUESTION_TYPE.POLLING)
                        {
                            que.PollingOptionLimit = HasPollingOptionLimit(que.Title) ? GetPollingOptionLimit(que.Title) : 1;
                            que.Type = que.PollingOptionLimit > 1 ? QUESTION_TYPE.MULTIPLE_POLLING : QUESTION_TYPE.POLLING;
                            //再次确认是否为多选投票的投票类型
                            if (que.Type == QUESTION_TYPE.POLLING)
                            {
                                que.Type = HasMultiPollingClaim(que.Title) ? QUESTION_TYPE.MULTIPLE_POLLING : QUESTION_TYPE.POLLING;
                                //如果是复数，那么默认是 当前选项数到，否则就是1
                                que.PollingOptionLimit = que.Type == QUESTION_TYPE.MULTIPLE_POLLING ? que.Options.Count : 1;
                            }
                        }
                    }
                    else//否则就是题干中没有括号及标题的东西，就是一个答案，直接读取
                    {
                        // With a single-choice default the answer count decides: answers ["A","C"]
                        // give MULTIPLE_CHOICE, and one answer or none gives SINGLE_CHOICE.
                        que.Type = que.AnswerList.Count > 1 ? QUESTION_TYPE.MULTIPLE_CHOICE : QUESTION_TYPE.SINGLE_CHOICE;//如果是单选题，那么就是向默认以题目数量为题型
                    }
                }

                // -1 means no score was found anywhere, so the running default applies.
                if (que.Score == -1)
                {
                    que.Score = curScore;//
                }
            }
            else if (MainTitleHasOption(que.Title))
            {
                // This branch runs when the title itself carries two or more inline options.
                List<string> listOptionPattern = new List<string>();
                List<string> buf_raw_option_list = new List<string>();
                // Keeps the title text as it was before stripping; the non-choice path below
                // rebuilds from it.
                buf_raw_option_list.Add(que.Title);
                // inMainTitle = true keeps whitespace-only suffixes from splitting ordinary words
                // into options.
                que.Options = GetQuestionOptionListFromRawOptions(buf_raw_option_list, null, listOptionPattern, true);
                que.Options.Sort(QueOption.CompareQueOptionByTitle);
                //从主标题中去掉选项来源的内容
                foreach (QueOption qo in que.Options)
                {
                    // Empty contents are skipped, since replacing "" would throw.
                    if (qo.content.Length > 0)
                    {
                        // Each option's content is removed from the title, including every repeat
                        // of that text.
                        que.Title = que.Title.Replace(qo.content, "");
                    }
                }
                // The option markers themselves are then removed with the same pattern that found
                // them.
                if (listOptionPattern.Count > 0 && que.Options.Count > 0)
                {
                    // Any exception from Regex.Replace is written to the console, and the title
                    // keeps the result of the content removal.
                    try
                    {
                        // listOptionPattern[0] is the pattern returned by GetOptionPatternFromList
                        // for this title.
                        que.Title = Regex.Replace(que.Title, listOptionPattern[0], "");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }

                // DEPENDENCY mode skips the in-title answer extraction, so only ID removal and the
                // score step apply here.
                que.Title = GetQuestionMainTitleFromString(que.Title, que, curType, ANSWER_TYPE.EVERY_QUESTION_DEPENDENCY);

                listOptionPattern.Clear();
                // IsEmpty is tested again because the title and options have just changed.
                if (!que.IsEmpty())
                {
                    //单选题等类型，题干中不带选项
                    if (curType != QUESTION_TYPE.SINGLE_CHOICE && curType != QUESTION_TYPE.MULTIPLE_CHOICE
                    && curType != QUESTION_TYPE.POLLING)
                    {
                        // Non-choice types rebuild their title from the untouched original text,
                        // so the inline options stay part of the question text.
                        rawMainTitle = AgressStrListToString(buf_raw_option_list, 0, buf_raw_option_list.Count);
                        que.Title = GetQuestionMainTitleFromString(rawMainTitle, que, curType, ansType);
                        que.Options.Clear();
                        que.Type = curType;

                        //处理判断题，判断题是一行的题型
                        if (que.Type == QUESTION_TYPE.JUDGEMENT)
                        {
                            que = GetJudgementAnswerInMainTitle(que, config.REGEX_JUDGEMENT_CORRECT_WRONG);
                            que.GenerateJudegementType();
                        }
                        //处理填空题的没有重新划分主标题和填空空格的情况的逻辑 实现参阅留言
                        if (que.Type == QUESTION_TYPE.BLANK_FILLING)
                        {
                            // Blank parsing here also starts from the original title text.
                            que = GetBlankFillingInfo(que, rawMainTitle);
                        }
                    }
                    else
                    {
                        //按照行分隔答案
                        foreach (string str in this.GetQuestionAnswerFromString(rawAgressAnswer))
                        {
                            que.AnswerList.Add(str);
                        }
                        //后处理的工作区域，现在就不后面再做答案的解析了
                        que.TranslateOptionAndAnswer();

                        //,使用 题型注释
                        if (HasQuestionTypeComment(que.Title))
                        {
                            // Same type-comment override as the first branch.
                            que.Type = GetQuestionTypeFromString(que.Title);//存储当前题型，用来标定此后的题目
                            if (curType == QUESTION_TYPE.POLLING && que.Type == QUESTION_TYPE.MULTIPLE_CHOICE)
                            {
                                //如果先前是投票类型，后面跟着的是多选题，那么题目的类型应该转变为多选投票
                                que.Type = QUESTION_TYPE.MULTIPLE_POLLING;
                                que.PollingOptionLimit = HasPollingOptionLimit(que.Title) ?
                                GetPollingOptionLimit(que.Title, que.Options.Count) : que.Options.Count;
                            }

                            if (que.Type == QUESTION_TYPE.POLLING)
                            {
                                que.PollingOptionLimit = HasPollingOptionLimit(que.Title) ? GetPollingOptionLimit(que.Title) : 1;
                                que.Type = que.PollingOptionLimit > 1 ? QUESTION_TYPE.MULTIPLE_POLLING : QUESTION_TYPE.POLLING;
                                //再次确认是否为多选投票的投票类型
                                if (que.Type == QUESTION_TYPE.POLLING)
                                {
                                    que.Type = HasMultiPollingClaim(que.Title) ? QUESTION_TYPE.MULTIPLE_POLLING : QUESTION_TYPE.POLLING;
                                    //如果是复数，那么默认是 当前选项数到，否则就是1
                                    que.PollingOptionLimit = que.Type == QUESTION_TYPE.MULTIPLE_POLLING ? que.Options.Count : 1;
                                }

                            }
                        }//使用默认类型
                        else if (curType == QUESTION_TYPE.MULTIPLE_CHOICE || curType == QUESTION_TYPE.POLLING)
                        {
                            que.Type = curType;
                            if (que.Type == QUESTION_TYPE.POLLING)
                            {

                                // Same polling limit rules as the first branch, with one
                                // difference just below.
                                que.PollingOptionLimit = HasPollingOptionLimit(que.Title) ? GetPollingOptionLimit(que.Title) : 1;
                                que.Type = que.PollingOptionLimit > 1 ? QUESTION_TYPE.MULTIPLE_POLLING : QUESTION_TYPE.POLLING;
                                //再次确认是否为多选投票的投票类型
                                if (que.Type == QUESTION_TYPE.POLLING)
                                {
                                    // The plural claim is checked only when the limit left the
                                    // type as POLLING.
                                    que.Type = HasMultiPollingClaim(que.Title) ? QUESTION_TYPE.MULTIPLE_POLLING : QUESTION_TYPE.POLLING;
                                    //如果是复数，那么默认是 2
                                    que.PollingOptionLimit = que.Type == QUESTION_TYPE.MULTIPLE_POLLING ? 2 : 1;
                                }
                            }
                        }
                        else//否则就是题干中没有括号及标题的东西，就是一个答案，直接读取
                        {
                            // As in the first branch, two or more answers make it MULTIPLE_CHOICE.
                            que.Type = que.AnswerList.Count > 1 ? QUESTION_TYPE.MULTIPLE_CHOICE : QUESTION_TYPE.SINGLE_CHOICE;//如果是单选题，那么就是向默认以题目数量为题型
                        }

                        if (que.Score == -1)
                        {
                            que.Score = curScore;//全局默认的分数是Score
                        }
                    }


                }
                else// 么有选项也没有答案，那么就使用(),括号中的文字最为题型类型
                {
                    // Without options and answers, whatever answer text was collected is still
                    // stored.
                    foreach (string str in this.GetQuestionAnswerFromString(rawAgressAnswer))
                    {
                        que.AnswerList.Add(str);
                    }
                    // The answers are also joined by "\n" into que.Answer.
                    que.Answer = AgressStrListToString(que.AnswerList, 0, que.AnswerList.Count);

                    // A type named in the raw title makes this an ASSERTION.
                    // ParseContextToQuestion then uses its ClaimType, set here, as the running
                    // default for the following questions.
                    if (HasQuestionTypeComment(rawMainTitle))//判断主标题级别的
                    {
                        // ClaimType defaults to SINGLE_CHOICE when the named text is not in
                        // ZH_TO_TYPE.
                        que.Type = QUESTION_TYPE.ASSERTION;
                        que.ClaimType = GetQuestionTypeFromString(rawMainTitle);
                    }
                    else if (curType != QUESTION_TYPE.SINGLE_CHOICE && curType != QUESTION_TYPE.MULTIPLE_CHOICE
                    && curType != QUESTION_TYPE.POLLING)
                    {
                        que.Type = curType;
                        //处理判断题，判断题是一行的题型
                        if (que.Type == QUESTION_TYPE.JUDGEMENT)
                        {
                            que = GetJudgementAnswerInMainTitle(que, config.REGEX_JUDGEMENT_CORRECT_WRONG);
                            que.GenerateJudegementType();
                        }
                        //处理填空题的没有重新划分主标题和填空空格的情况的逻辑 实现参阅留言
                        if (que.Type == QUESTION_TYPE.BLANK_FILLING)
                        {
                            que = GetBlankFillingInfo(que, rawMainTitle);
                        }

                        // Subjective questions keep the whole answer text as one entry instead of
                        // letter-by-letter entries.
                        if (que.Type == QUESTION_TYPE.SUBJECTIVE_TOPIC)
                        {
                            // questionEmpty = true makes GetQuestionAnswerFromString return the
                            // stripped remainder as a single entry.
                            List<string> buf_que = GetQuestionAnswerFromString(rawAgressAnswer, true);
                            que.AnswerList.Clear();
                            foreach (string str in buf_que)
                            {
                                que.AnswerList.Add(str); //由于这里可能会被子类溢出的重写始终所添加
                            }
                            que.Answer = AgressStrListToString(que.AnswerList, 0, que.AnswerList.Count);
                        }
                    }
                    else
                    {
                        // A choice-type default with no options cannot form a question, so the
                        // text becomes a BLOCK.
                        que.Type = QUESTION_TYPE.BLOCK;
                    }
                    // BLOCK titles are restored to the raw text, ID included.
                    if (que.Type == QUESTION_TYPE.BLOCK)
                    {
                        que.Title = rawMainTitle;
                    }
                }
            }
            else//没有任何占位符等，那么默认就是问答题
            {
                // Plain text with no inline options follows the same rules as the no-options case
                // above: ASSERTION for a named type, typed handling for non-choice defaults, BLOCK
                // otherwise.
                foreach (string str in this.GetQuestionAnswerFromString(rawAgressAnswer))
                {
                    que.AnswerList.Add(str);
                }
                que.Answer = AgressStrListToString(que.AnswerList, 0, que.AnswerList.Count);

                // Headings are detected on the raw title, before ID removal.
                if (HasQuestionTypeComment(rawMainTitle))//判断主标题级别的
                {
                    que.Type = QUESTION_TYPE.ASSERTION;
                    que.ClaimType = GetQuestionTypeFromString(rawMainTitle);
                }
                //单选题等类型，题干中不带选项
                else if (curType != QUESTION_TYPE.SINGLE_CHOICE && curType != QUESTION_TYPE.MULTIPLE_CHOICE
                && curType != QUESTION_TYPE.POLLING)
                {
                    que.Type = curType;
                    //处理判断题，判断题是一行的题型
                    if (que.Type == QUESTION_TYPE.JUDGEMENT)
                    {
                        que = GetJudgementAnswerInMainTitle(que, config.REGEX_JUDGEMENT_CORRECT_WRONG);
                        que.GenerateJudegementType();
                    }
                    //处理填空题的没有重新划分主标题和填空空格的情况的逻辑 实现参阅留言
                    if (que.Type == QUESTION_TYPE.BLANK_FILLING)
                    {
                        que = GetBlankFillingInfo(que, rawMainTitle);
                    }

                    if (que.Type == QUESTION_TYPE.SUBJECTIVE_TOPIC)
                    {
                        List<string> buf_que = GetQuestionAnswerFromString(rawAgressAnswer, true);
                        que.AnswerList.Clear();
                        foreach (string str in buf_que)
                        {
                            que.AnswerList.Add(str); //由于这里可能会被子类溢出的重写始终所添加
                        }
                        que.Answer = AgressStrListToString(que.AnswerList, 0, que.AnswerList.Count);
                    }
                }
                else
                {
                    // Under a choice or polling default, plain text becomes a BLOCK; consecutive
                    // BLOCKs are merged later by ParseContextToQuestion.
                    que.Type = QUESTION_TYPE.BLOCK;
                }
                if (que.Type == QUESTION_TYPE.BLOCK)
                {
                    que.Title = rawMainTitle;
                }
            }
            // All whitespace is removed before comparing, so an explanation of "略" surrounded by
            // line breaks is still cleared.
            if (Regex.Replace(que.Explain, @"[\n\s]", "") == "略")
            {
                que.Explain = "";
            }
            return que;
        }

        //把string 组成的list拼接为一个string
        private string AgressStrListToString(List<string> slist, int lo, int hi)
        {
            // Joins slist[lo..hi) with "\n" and no trailing newline; for example lo 1 and hi 3
            // give slist[1] + "\n" + slist[2].
            string res = "";
            // lo >= hi returns "", which callers use to mean an empty range. hi beyond slist.Count
            // throws ArgumentOutOfRangeException.
            if (lo >= hi)
            {
                return res;
            }

            // Every element but the last gets a newline after it.
            for (int i = lo; i < hi - 1; i++)
            {
                res += slist[i] + "\n";
            }
            // hi is always above 0 here because lo >= hi returned earlier and lo is not negative
            // for any caller in this class.
            if (hi > 0)
            {
                res += slist[hi - 1];
            }

            return res;
        }

        /// <summary>
        /// Table begin tags are recognized only through REGEX_TO_TABLE_TAG_BEGIN.
        /// </summary>
        private bool IsTableTagStart(string s)
        {
            return JudgeByPatternArray(s, config.REGEX_TO_TABLE_TAG_BEGIN);
        }

        /// <summary>
        /// The end tag closes capture and lets the magic word join the question buffer.
        /// </summary>
        private bool IsTableTagEnd(string s)
        {
            return JudgeByPatternArray(s, config.REGEX_TO_TABLE_TAG_END);
        }

        private string GetTableMagicWord(string s)
        {
            // Returns the first magic-word match, or "" when none matches.
            return GetSubStrByPatternArray(s, config.REGEX_TO_TABLE_MAGIC_WORD);
        }

        public string PurifyTagStr(string s)
        {
            // Removes every REGEX_TO_IMG_MAGIC_WORD match so image tags do not affect the title
            // tests.
            return GetOtherSubStrByPatternArray(s, config.REGEX_TO_IMG_MAGIC_WORD);
        }
        /// <summary>
        /// Shared by the knowledge-node and class-tag parsers; both drop empty pieces after the
        /// split.
        /// </summary>
        internal static string[] TAG_SEPARATORS = new string[] { "/" };
    }
}
