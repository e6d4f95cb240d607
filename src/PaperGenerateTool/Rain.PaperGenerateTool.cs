/*
 * Declares enums for paper generation: where answers, explanations and scores are placed, how
 * options are laid out, and the states of a state machine.
 */
namespace Rain.PaperGenerateTool
{
    public enum ANSWER_TYPE
    {
        /// <summary>
        /// NONE is 0, so default(ANSWER_TYPE) selects it; the other values run 1 to 5.
        /// </summary>
        NONE = 0,
        EVERY_QUESTION_DEPENDENCY = 1,
        EVERY_QUESTION_IN_MAINTITLE = 2,
        AGGRESSION_FRONT = 3,
        AGGRESSION_FINAL = 4,
        EVERY_QUESTION_IN_ID = 5,
    }

    public enum OPTION_TYPE
    {
        SINGLE_LINE = 0,
        ALL_IN_LINE = 1,
        MULTI_IN_LINE = 2
    }

    public enum EXPLAIN_TYPE
    {
        EVERY_QUESTION = 0,
        AGGRESSION_FINAL = 1
    }

    public enum SCORE_TYPE
    {
        EVERY_QUESTION = 0,
        AGGRESSION_FRONT = 1
    }

    public enum STATE_MACHINE
    {
        START = 0,
        MAIN_TITLE = 1,
        OPTION = 2,
        ANSWER = 3,
        EXPLAIN = 4,
        KNOWLEDGE_NODES = 5,
        MASTERY_LEVEL = 6,
        DIFFICULTY = 7,
        CLASS_TAGS = 8,
        TYPE_RENAME_TEXT = 9,
        SCORE = 10
    }
}
