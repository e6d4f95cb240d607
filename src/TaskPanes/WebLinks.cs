using System;
using System.Windows.Forms;

namespace Rain
{
    internal static class WebLinks
    {
        /// <summary>
        /// A page of the web site that signs the user in on the way, built as the ribbon's web
        /// paper link is (Config.PPT_LINKS with the encrypted pass).
        /// </summary>
        internal static string LoginLink(string path)
        {
            Exception ex;
            string pass = Utils.GetEncryptString(Globals.ThisAddIn.ActiveUser.Auth + Utils.GetServerTimeStamp(), "RainID" + Globals.ThisAddIn.ActiveUser.UserIdInt.ToString(), out ex);
            if (ex != null)
            {
                throw ex;
            }
            return string.Format(Conf.Config.PPT_LINKS, Globals.ThisAddIn.ActiveUser.UserIdInt.ToString(), Uri.EscapeDataString(pass).Replace("%20", "+"), "5.7", ResourcesManager.CurrentUsedCultureName, path);
        }
    }

    /// <summary>
    /// Task pane with a library page of the web site.
    /// </summary>
    public class LibraryPane : UserControl
    {
        protected readonly RainWebControl web = new RainWebControl(false);
        private readonly string _path;
        private bool loaded;

        public LibraryPane(string path)
        {
            _path = path;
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
            web.LoadPage(WebLinks.LoginLink(_path));
            loaded = true;
        }
    }
}
