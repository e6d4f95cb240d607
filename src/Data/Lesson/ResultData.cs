namespace Rain.Data.Lesson
{
    /// <summary>
    /// 成绩分布中的一段：分数从 from 到 to 的人数。
    /// </summary>
    public class QuizRusultData
    {
        public int from;
        public int to;
        public int count;
    }

    /// <summary>
    /// 题目结果中的一项：选项标签与人数。
    /// </summary>
    public class ProblemRusultData
    {
        public string label;
        public int value;
    }
}
