using System.Drawing;
using RainData.Properties;

namespace RainData
{
    /// <summary>
    /// The logos the add-in shows. SetDefault chooses between the product's default logos and the
    /// customised ones; the add-in decides this from the config index and the custom-logo check.
    /// </summary>
    public static class CResources
    {
        public static bool useDefault = true;

        public static void SetDefault(bool useDefault)
        {
            CResources.useDefault = useDefault;
        }

        public static Image NormalLogo
        {
            get { return useDefault ? Resources.NormalLogo : Resources.NormalLogo_Custom; }
        }

        public static Image LoginTitleLogo
        {
            get { return useDefault ? Resources.LoginTitleLogo : Resources.LoginTitleLogo_Custom; }
        }
    }
}
