/*
 * Reads the user ID and auth from the add-in's active user on every property access, so they
 * follow whichever user is active.
 */
using Rain;
using Rain.Conf;
using Rain.Data.Conf;

namespace Rain.Conf
{
    public class RainAPIUserConfig : RainAPIUserConfigBase
    {
        public override long UserID { get {
                return Globals.ThisAddIn.ActiveUser.UserIdInt;
                } }
        public override string Auth { get {
               return Globals.ThisAddIn.ActiveUser.Auth;
            } }
    }
}
