/*
 * Values go out as integers through RainProblem.From. ProblemFrom_Default is an alias of
 * NewCreate, not a separate value.
 */
namespace Rain.Problem
{
    /// <summary>
    /// 习题的来源，以整数值作为 "from" 上传
    /// </summary>
    public enum ProblemFrom
    {
        NewCreate = 0,
        AI = 1,
        XKW = 2,
        Library = 3,
        AIRes_ProbList = 4,
        AIRes_GenQues = 5,
        AIInteraction_Assistant = 6,
        MCQ_GEN = 7,
        NormalCmd = 8,
        ProblemFrom_Default = NewCreate,
    }
}
