/*
 * Thin facade over one PaperToQuestion instance. ParseContextToStrList splits raw paper text into
 * lines, GeneratePaper turns those lines into Question objects, and PaperToString renders the
 * questions back to text. The two instance methods and PaperFactory all work on the same ptq
 * object.
 */
using System.Collections.Generic;
using Rain.PaperGenerateTool;

namespace Rain.PaperGenerateTool
{
    public class PaperGenerateHandler
    {

        /// <summary>
        /// ptq is set at its declaration, so this getter returns the same object the other methods
        /// use and creates one only if ptq is null.
        /// </summary>
        public PaperToQuestion PaperFactory
        {
            get
            {
                if(ptq == null)
                {
                    ptq = new PaperToQuestion();
                }
                return ptq;
            }
        }

        public List<string> strNotParse = new List<string>();

        private PaperToQuestion ptq = new PaperToQuestion();

        //将各种类型的试卷处理成标准的试卷格式
        //接收各个平台解析出来的试卷信息，返回标准数据
        public List<string> ParseContextToStrList(string context)
        {
            return ptq.ParseContextToSingleLine(context);
        }

        /// <summary>
        /// 将contextList中的每一项解析成Question，逐一放到返回的列表中
        /// </summary>
        /// <param name="contextList"></param>
        /// <param name="lnp">无法解析的部分记录在列表lnp里</param>
        /// <returns></returns>
        public List<Question> GeneratePaper(List<string> contextList, ref List<string> lnp, ANSWER_TYPE atype, SCORE_TYPE stype, EXPLAIN_TYPE etype, bool onlyReplaceAnswer = false)
        {
            // The option layout is always passed as OPTION_TYPE.MULTI_IN_LINE.
            return ptq.ParseContextToQuestion(contextList, ref lnp, OPTION_TYPE.MULTI_IN_LINE, atype, stype, etype, onlyReplaceAnswer);
        }

        /// <summary>
        /// 将解析出来的Question对象转换为string
        /// </summary>
        /// <param name="qlist"></param>
        /// <returns></returns>
        public static string PaperToString(List<Question> qlist)
        {
            List<string> qstrList = new List<string>();
            foreach (Question q in qlist)
            {
                qstrList.Add(q.QuestionToString());
            }
            // Question strings are joined with no separator between them.
            string retString = "";
            foreach (string s in qstrList)
            {
                retString += s;
            }
            return retString;
        }

    }
}
