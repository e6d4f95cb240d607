/*
 * Defines the exception raised when a slide's choice question is badly built. It carries a numeric
 * status and the RainProblem it concerns. The int, Reason and ErrorCode constructors all reduce to
 * the same integer status. Message is rebuilt on every read: the status is mapped to a resource
 * string, which is then prefixed with the slide number when that number can be read.
 */
using Microsoft.Office.Interop.PowerPoint;
using Rain.Data;
using System;

namespace Rain.Problem
{
    public class ProblemException : Exception
    {
        /// <summary>
        /// 习题中存在多个正确答案，请检查题目结构
        /// </summary>
        public const int REDUNDANT_CORRECT_ITEM = 101;

        /// <summary>
        /// 习题中不存在正确的答案，请检查题目结构
        /// </summary>
        public const int CORRECT_ITEM_NOT_EXISTED = 102;

        /// <summary>
        /// 习题中不存在提交按钮，请检查题目结构
        /// </summary>
        public const int SUBMIT_NOT_EXISTED = 103;

        /// <summary>
        /// 习题中不存在问题，请检查题目结构
        /// </summary>
        public const int PROBLEM_NOT_EXISTED = 104;

        /// <summary>
        /// 选择答案数目小于2，请检查题目结构
        /// </summary>
        public const int ITEM_COUNT_LESS_THEN_TWO = 105;

        /// <summary>
        /// 选择答案的选项前缀不存在，请检查题目结构
        /// </summary>
        public const int ITEM_LABEL_NOT_EXISTED = 106;

        /// <summary>
        /// 选择答案的选项前缀已存在，请检查题目结构
        /// </summary>
        public const int REDUNDANT_ITEM_LABEL = 107;

        /// <summary>
        /// 存在多个提交按钮，请检查题目结构
        /// </summary>
        public const int REDUNDANT_SUBMIT_BUTTON = 108;

        /// <summary>
        /// 题目分数不能设置为 0 ，请检查题目结构
        /// </summary>
        public const int PROBLEM_SCORE_IS_ZERO = 109;

        /// <summary>
        /// 选择题结构错误的原因，值与上面的错误码相同
        /// </summary>
        public enum Reason
        {
            /// <summary>
            /// Reason members reuse the integer constants, so the cast in the Reason constructor
            /// gives the same status as passing the constant. Codes 103, 106 and 108 have no Reason
            /// member and can only be raised through the int constructor.
            /// </summary>
            MoreThanOneRightOption = REDUNDANT_CORRECT_ITEM,
            NoRightOptions = CORRECT_ITEM_NOT_EXISTED,
            NoBullet = PROBLEM_NOT_EXISTED,
            OnlyOneBullet = ITEM_COUNT_LESS_THEN_TWO,
            BulletLabelDuplicated = REDUNDANT_ITEM_LABEL,
        }

        public enum ErrorCode
        {
            /// <summary>
            /// ErrorCode holds only the zero-score code 109, which the int cast in its constructor
            /// turns into that status.
            /// </summary>
            Error109 = PROBLEM_SCORE_IS_ZERO,
        }

        /// <summary>
        /// 不是错误的状态：该页不再作为习题处理
        /// </summary>
        public static class StatusDescription
        {
            /// <summary>
            /// 110 is not one of the cases in _Message, so an exception carrying it reports the
            /// unknown-error text.
            /// </summary>
            public const int IgnoreSlide = 110;
        }

        public DateTime TimeStamp;

        private int _status;
        public int Status
        {
            get => _status;
        }

        private RainProblem _problem;
        public RainProblem Problem
        {
            get => _problem;
        }

        /// <summary>
        /// Computed on each access rather than handed to the base constructor, so the slide index
        /// is read when the message is requested.
        /// </summary>
        public override string Message => _Message();

        public ProblemException(int status, RainProblem problem) 
        {
            _status = status;
            _problem = problem;
        }

        /// <summary>
        /// Example: Reason.OnlyOneBullet casts to 105, which _Message maps to the
        /// item-count-less-than-two resource text.
        /// </summary>
        public ProblemException(Reason reason, RainProblem problem) : this((int)reason, problem)
        {
        }

        public ProblemException(ErrorCode code, RainProblem problem) : this((int)code, problem)
        {
        }

        private string _Message()
        {
            string return_msg = string.Empty;

            // Cases match the constants 101 to 109 declared above; any other status falls through
            // to the unknown-error text.
            switch (_status)
            {
                case 101:
                    return_msg = RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_REDUNDANT_CORRECT_ITEM;
                    break;
                case 102:
                    return_msg = RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_CORRECT_ITEM_NOT_EXISTED;
                    break;
                case 103:
                    return_msg = RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_SUBMIT_NOT_EXISTED;
                    break;
                case 104:
                    return_msg = RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_PROBLEM_NOT_EXISTED;
                    break;
                case 105:
                    return_msg = RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_ITEM_COUNT_LESS_THEN_TWO;
                    break;
                case 106:
                    return_msg = RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_ITEM_LABEL_NOT_EXISTED;
                    break;
                case 107:
                    return_msg = RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_REDUNDANT_ITEM_LABEL;
                    break;
                case 108:
                    return_msg = RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_REDUNDANT_SUBMIT_BUTTON;
                    break;
                case 109:
                    return_msg = RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_PROBLEM_SCORE_IS_ZERO;
                    break;
                default:
                    return_msg = RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_UNKNOWN;
                    break;
            }
            // The slide prefix is added only when both the problem and its slide object are
            // present; otherwise the bare resource text is returned.
            if (_problem != null && _problem.ProblemSlide != null)
            {
                try
                {
                    // The format string receives the slide index as its first argument and the
                    // base message as its second. If ProblemSlide is not a PowerPoint Slide, the
                    // as-cast yields null and reading SlideIndex throws. The empty catch then
                    // keeps the unprefixed message, so reading Message does not fail for that
                    // reason.
                    return_msg = string.Format(RainData.Properties.Resources.String_RAINPROBLEM_EXCEPTIONMSG_FORMATWITHSLIDEINDEX, (_problem.ProblemSlide as Slide).SlideIndex, return_msg);
                }
                catch
                {

                }
            }
            return return_msg;
        }
    }
}
