namespace Rain.Problem
{
    /// <summary>
    /// 题库和 AI 题目中的题型编号；前六个与 RainProblem.ProblemType 相同
    /// </summary>
    public enum ProblemType
    {
        INFO = 0,
        MultipulChoiceSA = 1,
        MultipulhoiceMA = 2,
        MultipulChoicePool = 3,
        FillBlank = 4,
        SubjectiveQuestion = 5,
        TrueFalseSA = 6,
        MultipulhoicePollingLib = 7,
    }
}
