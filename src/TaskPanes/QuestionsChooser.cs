namespace Rain.Problem
{
    /// <summary>
    /// Task pane with the question library page. As in QuestionsChooserForm, the page hands back
    /// the key of the questions picked there as rain://questions/{key}; QuestionsProgressForm
    /// then inserts them into the active presentation.
    /// </summary>
    public class QuestionsChooser : LibraryPane
    {
        public QuestionsChooser()
            : base("/v2/web/repository/questionlib")
        {
            web.Navigating += Web_Navigating;
        }

        private void Web_Navigating(object sender, RainWebControl.WebNavigatingEventArgs e)
        {
            string url = e.Url.OriginalString;
            if (url.StartsWith("rain://questions/"))
            {
                e.Cancel = true;
                Globals.ThisAddIn.HasForm = true;
                new QuestionsProgressForm(Globals.ThisAddIn.Application.ActivePresentation, url.Substring("rain://questions/".Length), 2).ShowDialog();
                Globals.ThisAddIn.HasForm = false;
            }
        }
    }
}
