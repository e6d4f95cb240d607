using System.Windows.Forms;

namespace Rain.Problem
{
    /// <summary>
    /// Task pane with the question library page.
    /// </summary>
    public class QuestionsChooser : UserControl
    {
        private readonly RainWebControl web = new RainWebControl(false);
        private bool loaded;

        public QuestionsChooser()
        {
            web.Dock = DockStyle.Fill;
            Controls.Add(web);
        }

        /// <summary>
        /// Opens the library page; with stay, a page already open is kept as it is.
        /// </summary>
        public void LoadPage(bool stay)
        {
            if (stay && loaded)
            {
                return;
            }
            web.LoadPage(WebLinks.LoginLink("/v2/web/repository/questionlib"));
            loaded = true;
        }
    }
}
