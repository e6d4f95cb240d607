/*
 * Declares two zero-based enums: problem element kinds and score dimensions, by tag or location.
 */
namespace Rain.Paper
{
    public enum ScoreElement
    {
        ProblemBody = 0,
        ProblemItem = 1,
    }

    public enum ScoreDimention
    {
        Tag = 0,        // 各分值标签
        Location = 1,   // 按出现位置的顺序
    }
}
