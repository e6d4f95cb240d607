/*
 * Runs the Word-import question parser directly, with no add-in fixture and outside the AddIn
 * collection. Parse splits the text into lines and builds the questions with one fixed set of
 * import options. Each test asserts the types, options, answers, scores and blanks that come out.
 */
using System.Collections.Generic;
using System.Linq;
using Rain.PaperGenerateTool;
using Xunit;

namespace Rain.Tests
{
    // The Word import's question parser, driven as the ribbon's import drives it.
    public class PaperGenerateTests
    {
        /// <summary>
        /// The messages GeneratePaper collects into msg are discarded. The options read answers
        /// inside each question, take scores from the front, and read one explanation per question.
        /// </summary>
        private static List<Question> Parse(string text)
        {
            PaperGenerateHandler importer = new PaperGenerateHandler();
            List<string> lines = importer.ParseContextToStrList(text);
            List<string> msg = new List<string>();
            return importer.GeneratePaper(lines, ref msg, ANSWER_TYPE.EVERY_QUESTION_IN_MAINTITLE, SCORE_TYPE.AGGRESSION_FRONT, EXPLAIN_TYPE.EVERY_QUESTION, false);
        }

        [Fact]
        public void ParsesSingleChoiceAndFillBlank()
        {
            List<Question> ques = Parse("一、单选题（每题2分）\n1.下列哪个是偶数（ ）\nA.1\nB.2\nC.3\nD.5\n答案：B\n解析：2能被2整除\n\n二、填空题\n2.中国的首都是__北京__，最大的城市是__上海__。\n");

            // Only the single-choice question with options matches, so a single-choice entry
            // without options does not make Single fail.
            Question choice = ques.Single(q => q.Type == QUESTION_TYPE.SINGLE_CHOICE && q.Options.Count > 0);
            Assert.Equal(1, choice.ID);
            Assert.Equal(new[] { "A", "B", "C", "D" }, choice.Options.Select(o => o.title));
            // Options are 0-based, so index 1 is option B, whose content is "2".
            Assert.Equal("2", choice.Options[1].content);
            Assert.Equal("B", choice.Answer);
            // The score of 2 is not written on the question. It can only come from the section
            // heading's figure.
            Assert.Equal(2, choice.Score);
            Assert.Equal("2能被2整除", choice.Explain);

            Question blank = ques.Single(q => q.Type == QUESTION_TYPE.BLANK_FILLING);
            // Each underlined blank becomes #Blank:n#, numbered from 1 in order. The full-width
            // comma comes out as an ASCII comma.
            Assert.Equal("中国的首都是#Blank:1#,最大的城市是#Blank:2#。", blank.Title.Trim());
            Assert.Equal(new[] { "北京", "上海" }, blank.Blanks.Select(b => b.Answers.Single()));
            // Blank numbers follow their order in the title, and the answers keep the text that
            // stood between the underscores.
            Assert.Equal(new[] { 1, 2 }, blank.Blanks.Select(b => b.Num));
        }

        [Fact]
        public void JudgementAndLowercaseOptionsAreNormalised()
        {
            List<Question> ques = Parse("三、判断题\n1.地球是圆的。（正确）\n2.太阳从西边升起。（×）\n\n四、多选题\n3.下列哪些是偶数（ ）\na.1\nb.2\nc.4\n答案：bc\n");

            List<Question> judge = ques.Where(q => q.Type == QUESTION_TYPE.JUDGEMENT).ToList();
            // The two judgement marks become answers A and B.
            Assert.Equal(new[] { "A", "B" }, judge.Select(q => q.Answer));
            // The judgement mark is taken out of the title, leaving the empty brackets.
            Assert.Equal("地球是圆的。()", judge[0].Title);

            Question multi = ques.Single(q => q.Type == QUESTION_TYPE.MULTIPLE_CHOICE);
            // Lowercase option letters come out uppercase, and the answer "bc" becomes "BC".
            Assert.Equal(new[] { "A", "B", "C" }, multi.Options.Select(o => o.title));
            Assert.Equal("BC", multi.Answer);
        }

        [Fact]
        public void ProseIsNotParsedAsAQuestion()
        {
            List<Question> ques = Parse("本试卷共两页，请用黑色签字笔作答，考试时间为九十分钟，满分一百分。\n");

            // A prose line yields exactly one question of type BLOCK with no options.
            Question only = Assert.Single(ques);
            Assert.Equal(QUESTION_TYPE.BLOCK, only.Type);
            Assert.Empty(only.Options);
        }
    }
}
