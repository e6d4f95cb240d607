/*
 * Builds fixed sample lists of score-range counts and labeled answer counts that can stand in for
 * real quiz results. Only the first labeled entry varies, through the shared testCount.
 */
using System.Collections.Generic;
using System.Linq;
using Rain.Data.Lesson;
using Rain.Lesson;

namespace Rain.Debug
{
    public static class DebugData
    {
        /// <summary>
        /// Shared mutable counter added to item A's value. Nothing here changes it, so callers bump
        /// it to vary the output.
        /// </summary>
        public static int testCount = 0;
        /// <summary>
        /// Returns three contiguous ranges, 10–60, 60–80 and 80–100, with counts 1, 5 and 6, for a
        /// total of 12.
        /// </summary>
        public static List<QuizRusultData> GetFakeDataList()
        {
            List<QuizRusultData> fakeDataList = new List<QuizRusultData>();
            QuizRusultData note1 = new QuizRusultData();
            note1.from = 10;
            note1.to = 60;
            note1.count = 1;
            QuizRusultData note2 = new QuizRusultData();
            note2.from = 60;
            note2.to = 80;
            note2.count = 5;
            QuizRusultData note3 = new QuizRusultData();
            note3.from = 80;
            note3.to = 100;
            note3.count = 6;

            fakeDataList.Add(note1);
            fakeDataList.Add(note2);
            fakeDataList.Add(note3);
            return fakeDataList;
        }

        public static List<ProblemRusultData> GetFakeColumnDatalist()
        {
            List<ProblemRusultData> fakeDataList = new List<ProblemRusultData>();
            ProblemRusultData note1 = new ProblemRusultData();
            note1.label = "A this is item A";
            // With testCount at 2, item A gets value 3, while B, C and D stay at 0.
            note1.value = 1 + DebugData.testCount;

            ProblemRusultData note2 = new ProblemRusultData();
            note2.label = "B";
            note2.value = 0;

            ProblemRusultData note3 = new ProblemRusultData();
            note3.label = "C";
            note3.value = 0;

            ProblemRusultData note4 = new ProblemRusultData();
            note4.label = "D";
            note4.value = 0;

            fakeDataList.Add(note1);
            fakeDataList.Add(note2);
            fakeDataList.Add(note3);
            fakeDataList.Add(note4);
            return fakeDataList;
        }
    }
}
