/*
 * Creates the RainProblem subclass that matches a slide and builds it. The slide's problem tag
 * picks the type. If that tag is empty, the type tag of the first "ProblemSetting" shape on the
 * slide is used instead. A missing or unknown tag yields a single-answer multiple choice.
 * AppendMessage formats per-slide warnings into one multi-line string.
 */
using System;
using System.Windows.Forms;
using PPT = Microsoft.Office.Interop.PowerPoint;
using RainData.Properties;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Rain.Problem
{
    public static class ProblemFactory
    {
        /// <summary>
        /// 根据Nail产生初始化的RainProblem
        /// </summary>
        /// <param name="slide"></param>
        /// <returns></returns>
        public static RainProblem NewProblem(PPT.Slide slide, bool strict, ref List<string> warningMsg)
        {
            string tag = GetProblemTypeTag(slide);
            RainProblem newbie = null;

            switch (tag)
            {
                case "MultipleChoice":
                    {
                        newbie = new MultipleChoiceSA(slide, strict);
                    }
                    break;
                case "MultipleChoiceMA":
                    {
                        newbie = new MultipleChoiceMA(slide, strict);
                    }
                    break;
                case "Polling":
                    {
                        newbie = new Polling(slide, strict);
                    }
                    break;
                case "ShortAnswer":
                    {
                        newbie = new SubjectiveQuestion(slide, strict);
                    }
                    break;
                case "FillBlank":
                    {
                        newbie = new FillBlank(slide, strict);
                    }
                    break;
                default:
                    {
                        newbie = new MultipleChoiceSA(slide, strict);
                    }
                    break;
            }
            newbie.BuildProblem(strict, ref warningMsg);
            return newbie;
        }

        /// <summary>
        /// Returns the slide tag when it is non-empty. Otherwise it tries the first
        /// "ProblemSetting" shape. Any exception during that lookup leaves the slide tag's null or
        /// empty value, which the switch in NewProblem sends to its default case.
        /// </summary>
        private static string GetProblemTypeTag(PPT.Slide slide)
        {
            string retTag = PPTTagUtils.GetSlideTag(slide, PPTTagUtils.PROBLEM_TAG);
            if (string.IsNullOrEmpty(retTag))
            {
                try
                {
                    List<PPT.Shape> results = null;
                    PPTProblem.FindShapes(slide, "ProblemSetting", null, ref results);
                    if (results != null && results.Count > 0)
                    {
                        try
                        {
                            var problemShape = results[0];
                            retTag = PPTTagUtils.GetShapeTag(problemShape, PPTTagUtils.PROBLEM_TYPE_TAG);
                        }
                        catch { }
                    }
                }
                catch { }
            }

            return retTag;
        }

        /// <summary>
        /// Formats the warning with its slide index through the resource pattern, then appends it
        /// as its own line. If the existing text does not end in a line break, one is added first,
        /// and every message ends with a newline. For example, "A" plus a message gives "A",
        /// newline, the message, newline.
        /// </summary>
        internal static void AppendMessage(ref string warningMsg, string warning, int pptSlideIndex)
        {
            string msg = string.Format(Resources.String_RAINPROBLEM_EXCEPTIONMSG_FORMATWITHSLIDEINDEX, pptSlideIndex, warning);
            if (!string.IsNullOrEmpty(warningMsg) && !warningMsg.EndsWith("\r") && !warningMsg.EndsWith("\n"))
            {
                warningMsg = string.Format("{1}{0}", Environment.NewLine, warningMsg);
            }
            warningMsg = string.Format("{1}{2}{0}", Environment.NewLine, warningMsg, msg);
        }
    }
}
