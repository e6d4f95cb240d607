namespace Rain.Problem
{
    /// <summary>
    /// Task pane with the question library page.
    /// </summary>
    public class QuestionsChooser : LibraryPane
    {
        public QuestionsChooser()
            : base("/v2/web/repository/questionlib")
        {
        }
    }
}
