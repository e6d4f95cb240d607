using System.Drawing;
using System.Windows.Forms;
using RainData.Properties;

namespace Rain.Problem
{
    /// <summary>
    /// Window with the question bank page. The page hands back the key under which the server
    /// keeps the questions picked there, as rain://questions/{key}; QuestionsProgressForm then
    /// inserts them.
    /// </summary>
    public class QuestionsChooserForm : Form
    {
        private static QuestionsChooserForm _form;
        private readonly RainWebControl web = new RainWebControl(false);

        public QuestionsChooserForm()
        {
            Text = Resources.String_TASKPANES_QUESTIONLIBRARYCHOOSER_TITLE;
            ClientSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
            web.Dock = DockStyle.Fill;
            web.Navigating += Web_Navigating;
            Controls.Add(web);
            Load += (sender, e) => web.LoadPage(WebLinks.LoginLink("/v2/web/repository/questionlib"));
        }

        /// <summary>
        /// The key of the questions picked, or null.
        /// </summary>
        public string Tempkey { get; private set; }

        private void Web_Navigating(object sender, RainWebControl.WebNavigatingEventArgs e)
        {
            string url = e.Url.OriginalString;
            if (url.StartsWith("rain://questions/"))
            {
                e.Cancel = true;
                Tempkey = url.Substring("rain://questions/".Length);
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Opens the window (one at a time, without blocking); the questions picked are inserted
        /// into the active presentation.
        /// </summary>
        public static void ShowQuestionsChooserForm()
        {
            if (_form != null)
            {
                _form.Activate();
                return;
            }
            _form = new QuestionsChooserForm();
            _form.FormClosed += (sender, e) =>
            {
                string tempkey = _form.Tempkey;
                _form = null;
                if (tempkey != null)
                {
                    new QuestionsProgressForm(Globals.ThisAddIn.Application.ActivePresentation, tempkey, 2).ShowDialog();
                }
            };
            _form.Show();
        }

        public static void CloseQuestionsChooserForm()
        {
            if (_form != null)
            {
                _form.Close();
            }
        }
    }
}
