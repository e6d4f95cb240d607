using System;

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
}
