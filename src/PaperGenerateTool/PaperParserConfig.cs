/*
 * Holds regular-expression tables for recognising the parts of exam paper text, and the data
 * classes that carry HTML parsing output. PaperParserConfig groups its patterns by purpose:
 * question numbers and types, scores, answers, options, explanations and other labelled fields,
 * and the table and image markers that HtmlParserTool writes. ImageInfo and CellInfo keep
 * attribute strings as read from the markup. HtmlParseResult collects the text together with
 * images and tables keyed by id.
 */
using System;
using System.Collections.Generic;

namespace Rain.PaperGenerateTool
{
    public class PaperParserConfig
    {
        /// <summary>
        /// Question-number prefixes: forms like 12., (3)、 or 4a.; 例2 followed by a separator; 第 5 题
        /// forms; and one or two Chinese numerals such as 一、.
        /// </summary>
        public string[] REGEX_TO_ID = new string[] {
            @"^\s*\(?\d{1,3}\s?[a-zA-Z]*\)?(\.|、|．)",
            @"^\s*例\d{1,3}[a-zA-Z]*(\.|、|．|\s)",
            @"^\s*第\s*\d{1,3}[a-zA-Z]*\s*题?(\.|、|．|\s)",
            @"^\s*\(?[^一二三四五六七八九十a-zA-Z]*(一|二|三|四|五|六|七|八|九|十){1,2}\)?(\.|、|．)"
        };

        /// <summary>
        /// Question-type keywords, one group per type. 选择题 in the last group also occurs inside
        /// 多项选择题, so a multiple-choice title matches both the first and the last pattern.
        /// </summary>
        public string[] REGEX_TO_TYPE = new string[] {
            "(多选题|多選題|多項選擇題|多项选择题|多项选择|multiple\\schoice)",
            "(填空题|填空|gap\\sfilling|blank\\sfilling)",
            "(主观题|主觀題|简答题|簡答題|计算题|計算題|综合分析|綜合分析|综合解析|綜合解析|案例分析题|案例分析題|问答题|問答題|应用题|應用題|计算分析题|計算分析題|分析题|分析題|论述题|論述題|subjective\\stopic)",
            "(判断题|判斷題|judgement)",
            "(投票题|投票題|調查問卷|调查问卷|polling)",
            "(单选题|单项选择题|选择题|single\\schoice)"
        };

        /// <summary>
        /// Option-count limits such as 最多3项 or at most 2.
        /// </summary>
        public string[] REGEX_TO_OPTION_LIMIT = new string[] {
            "最多\\d+项", "可选\\d+项", "at most \\d+"
        };

        public string[] REGEX_TO_ALLOW_MULTI_POLLING = new string[] {
            "可多选",
            "多选题",
            "多选"
        };

        /// <summary>
        /// Per-question score stated in a section title, e.g. 每小题 2.5 分.
        /// </summary>
        public string[] REGEX_TO_SCORE_IN_MAINTITLE = new string[] {
            @"(每题|每道题|每小题|每空)\s*\d+(\.\d+)?\s*分",
            @"the score of every question is \s*\d+(\.\d+)?\s*"
        };

        /// <summary>
        /// Score in brackets such as (5分) or [2.5分]. Opening and closing brackets are matched
        /// independently, so (5分] also matches.
        /// </summary>
        public string[] REGEX_TO_SCORE_EVERY_MAINTITLE = new string[] {
            @"(\(|\[|\<)+\d+(\.\d+)?分(\)|\]|\>)+"
        };
        
        /// <summary>
        /// Anchored at both ends, so only a line consisting solely of 分数:5 or score:2.5 matches; no
        /// space is allowed after the colon.
        /// </summary>
        public string[] REGEX_TO_SCORE = new string[] {
            @"^\s*分数:\d+(\.\d+)?$",
            @"^\s*score:\d+(\.\d+)?$"
        };
        
        /// <summary>
        /// Answer labels at the start of a line, such as 【答案】： or answer:. The 参考答案 pattern has no
        /// ^ and matches anywhere in a line.
        /// </summary>
        public string[] REGEX_TO_ANSWER = new string[] {
            @"^\s*(【|\[)?(答案|正确答案|正确选项)(】|\])?(：|\:)?",
            @"\s*(【|\[)?参考答案(】|\])?(：|\:)?",
            @"^\s*(【|\[)?答(】|\])?(：|\:)?",
            @"^\s*(【|\[)?(correct answer|answer)(】|\])?(：|\:)?"
        };

        /// <summary>
        /// Answers written inside a question title, either after a label as in 答案:B or between
        /// brackets or underscores as in (AC) or __B__.
        /// </summary>
        public string[] REGEX_ANSWER_IN_MAINTITLE = new string[] {
            "(正确答案|答案|answer)(:|：)[a-zA-ZＡ-Ｚａ-ｚ①-⑯甲乙丙丁戊己庚辛壬癸子丑寅卯辰巳午未申酉戌亥α-ω]+",
            "(\\[|\\(|_|_)+\\s*[a-zA-ZＡ-Ｚａ-ｚ①-⑯甲乙丙丁戊己庚辛壬癸子丑寅卯辰巳午未申酉戌亥α-ω]+\\s*(\\]|\\)|_|_)+"
        };

        /// <summary>
        /// Fill-in blanks written as runs of underscores, parentheses or square brackets. Their
        /// contents may not contain the listed punctuation, except that a decimal such as 3.5 is
        /// allowed.
        /// </summary>
        public string[] REGEX_FILLBLANK_ANSWER_IN_MAINTITLE = new string[] {
            "_+[^_,\\.。，、;；]*([0-9]+\\.[0-9]+)?[^_,\\.。，、;；]*_+",
            "\\([^\\(\\),\\.。，、;；]*([0-9]+\\.[0-9]+)?[^\\(\\),\\.。，、;；]*\\)",
            "\\[[^\\[\\],\\.。，、;；]*([0-9]+\\.[0-9]+)?[^\\[\\],\\.。，、;；]*\\]"
        };

        public string[] REGEX_TO_FILLBLANK_ANSWER_TAG = new string[] {
            "[\\[\\(__\\]\\)\\f\\n\\r\\t\\v]*"
        };

        /// <summary>
        /// Option labels. The first pattern needs a separator after a single label character, as in
        /// A., (B) or ①、. Each remaining pattern covers one label family and accepts a label
        /// followed directly by a non-space character outside that family, as in A北京.
        /// </summary>
        public string[] REGEX_TO_OPTION = new string[] {
            @"^\s*\(?[a-zA-ZＡ-Ｚａ-ｚ①-⑯甲乙丙丁戊己庚辛壬癸子丑寅卯辰巳午未申酉戌亥α-ω]{1}(\:|\.|\)\.|、|．|\)|）|\s)\s*",
            @"^\s*\(?[a-z][^a-z\s]",
            @"^\s*\(?[A-Z][^A-Z\s]",
            @"^\s*\(?[Ａ-Ｚ][^Ａ-Ｚ\s]",
            @"^\s*\(?[ａ-ｚ][^ａ-ｚ\s]",
            @"^\s*\(?[①-⑯][^①-⑯\s]",
            @"^\s*\(?[α-ω][^α-ω\s]",
            @"^\s*\(?[甲乙丙丁戊己庚辛壬癸子丑寅卯辰巳午未申酉戌亥][^甲乙丙丁戊己庚辛壬癸子丑寅卯辰巳午未申酉戌亥\s]"
        };

        /// <summary>
        /// The same label families as REGEX_TO_OPTION, written as bare ranges without brackets.
        /// </summary>
        public string[] REGEX_OPTION_TAG = new string[] {
            "A-Z", "a-z", "Ａ-Ｚ", "ａ-ｚ", "①-⑯", "甲乙丙丁戊己庚辛壬癸子丑寅卯辰巳午未申酉戌亥", "α-ω"
        };

        /// <summary>
        /// Separators that may follow an option label; the final empty entry allows no separator.
        /// </summary>
        public string[] REGEX_OPTION_SUCC = new string[] {
            @":",
            @"\.",
            @"\)\.",
            @"）\.",
            @"）、",
            @"\)．",
            @"）．",
            @"、",
            @"．",
            @"\)",
            @"）",
            @"\s+",
            @""
        };

        public string[] REGEX_OPTION_PREV = new string[] {
            @"(\(|（)*"
        };

        /// <summary>
        /// Matches the opening line that parseTable emits, e.g. #Table:0#{{, while
        /// REGEX_TO_TABLE_TAG_END matches the closing }} line.
        /// </summary>
        public string[] REGEX_TO_TABLE_TAG_BEGIN = new string[] {
            @"^#Table:\d+#{{"
        };

        public string[] REGEX_TO_TABLE_TAG_END = new string[] {
            @"^}}"
        };

        public string[] REGEX_TO_TABLE_MAGIC_WORD = new string[] {
            @"#Table:\d+#"
        };

        public string[] REGEX_TO_IMG_MAGIC_WORD = new string[] {
            @"#Img:\d+#"
        };

        /// <summary>
        /// Judgement answers: the entries from 正确 through O mean true, and those from 错 onwards
        /// mean false.
        /// </summary>
        public string[] REGEX_JUDGEMENT_CORRECT_WRONG = new string[] {
            "正确", "√", "True", "TRUE", "true", "T", "对", "Ｏ", "O", "错", "错误", "×", "x", "False", "FALSE", "false", "F", "Ｘ"
        };

        /// <summary>
        /// Labelled lines such as 【解析】： or explain:; the arrays below use the same form for
        /// knowledge points, difficulty, category, alias and mastery level.
        /// </summary>
        public string[] REGEX_TO_EXPLAIN = new string[] {
            @"^\s*(【|\[)?(解析|explain|analyse|评析)(】|\])?(：|\:)?",
        };

        public string[] REGEX_TO_KNOWLEDGE_NODES = new string[] {
            @"^\s*(【|\[)?(知识点|知识点)(】|\])?(：|\:)?",
        };

        public string[] REGEX_TO_DIFFICULTY = new string[] {
            @"^\s*(【|\[)?(难度|难度)(】|\])?(：|\:)?",
        };

        public string[] REGEX_TO_CLASS_TAGS = new string[] {
            @"^\s*(【|\[)?(分类|分类)(】|\])?(：|\:)?",
        };

        public string[] REGEX_TO_TYPE_RENAME_TEXT = new string[] {
            @"^\s*(【|\[)?(别名|别名)(】|\])?(：|\:)?",
        };

        public string[] REGEX_TO_MASTERY_LEVEL = new string[] {
            @"^\s*(【|\[)?(掌握层次|掌握层次)(】|\])?(：|\:)?",
        };
    }





    /// <summary>
    /// Attribute values of one img as read from the markup; width and height stay strings and are
    /// null when the attribute is missing.
    /// </summary>
    public class ImageInfo
    {
        public string src = "";
        public string width = "";
        public string height = "";

        public ImageInfo(string _src, string _width, string _height)
        {
            src = _src;
            width = _width;
            height = _height;
        }
    }

    /// <summary>
    /// One table cell's flattened text with its width and height attributes, as built by
    /// ParseTableToRect.
    /// </summary>
    public class CellInfo
    {
        public string content = "";
        public string width = "";
        public string height = "";

        public CellInfo(string _content, string _width,string _height)
        {
            content = _content;
            width = _width;
            height = _height;
        }
    }

    /// <summary>
    /// Output of HtmlParserTool. The dictionaries use the ids that appear in the #Img:n# and
    /// #Table:n# markers in TextContent. For each table id, TableDataList holds the table's final
    /// markup and TableRectData its grid of cells.
    /// </summary>
    public class HtmlParseResult
    {
        public string TextContent = "";
        public Dictionary<int, ImageInfo> ImagePath = new Dictionary<int, ImageInfo>();
        public Dictionary<int, string> TableDataList = new Dictionary<int, string>();
        public Dictionary<int, List<List<CellInfo>>> TableRectData = new Dictionary<int, List<List<CellInfo>>>();

        /// <summary>
        /// Writes the text, images and table markup to the console; cell grids are not printed.
        /// </summary>
        public void PrintHtmlParseResult()
        {
            Console.WriteLine(string.Format("TextContent:{0}", TextContent));
            Console.WriteLine("Images:");
            foreach (KeyValuePair<int, ImageInfo> dic in ImagePath)
            {
                Console.WriteLine(string.Format("[ID: {0}, Path:{1}, Width: {2}, Height: {3}]", dic.Key, dic.Value.src, dic.Value.width, dic.Value.height));
            }
            Console.WriteLine("Talbes:");
            foreach (KeyValuePair<int, string> dic in TableDataList)
            {
                Console.WriteLine(string.Format("[ID: {0} \n TalbeData: \n{1}]", dic.Key, dic.Value));
            }
        }

        /// <summary>
        /// Every id in TableDataList must also be a key in TableRectData, or the indexer throws
        /// KeyNotFoundException; parseTable adds both. Cells in a row are joined by |, the last
        /// cell ends the line, and empty rows produce nothing.
        /// </summary>
        public string HtmlParseResultToString()
        {
            string resultString = "";
            resultString = string.Format("TextContent:{0}\n", TextContent);
            resultString += "Images:\n";
            foreach (KeyValuePair<int, ImageInfo> dic in ImagePath)
            {
                resultString += string.Format("[ID: {0}, Path:{1}, Width: {2}, Height: {3}]\n", dic.Key, dic.Value.src, dic.Value.width, dic.Value.height);
            }
            resultString += "Talbes:\n";
            foreach (KeyValuePair<int, string> dic in TableDataList)
            {
                resultString += string.Format("[ID: {0} \n TalbeData: \n{1}]\n", dic.Key, dic.Value);
                resultString += "rect_data:\n";
                foreach(var row in TableRectData[dic.Key])
                {
                    if(row.Count > 0)
                    {
                        for(int i = 0; i < row.Count - 1; ++i)
                        {
                            resultString += string.Format("<width={0}, height={1} cell> {2} </cell>", row[i].width, row[i].height, row[i].content) + "|";
                        }
                        resultString += string.Format("<width={0}, height={1} cell> {2} </cell>\n", row[row.Count - 1].width, row[row.Count - 1].height, row[row.Count - 1].content);
                    }
                }
            }
            return resultString;
        }

        /// <summary>
        /// Each value is followed by a comma, including the last one: [[a, b]] gives a,b,\n.
        /// </summary>
        public string TableDataListToString(List<List<string>> data)
        {
            string retString = "";
            foreach (List<string> list in data)
            {
                foreach (string s in list)
                {
                    retString += (s + ",");
                }
                retString += "\n";
            }
            return retString;
        }

        /// <summary>
        /// Empties every field; HtmlParserTool calls this only in its constructor.
        /// </summary>
        public void Clear()
        {
            TextContent = "";
            ImagePath.Clear();
            TableDataList.Clear();
            TableRectData.Clear();
        }
    }
}
