using RainData.Properties;

namespace Rain.Video
{
    /// <summary>
    /// The sites whose video pages can be inserted as web videos, in the current language.
    /// </summary>
    public static class WebVideo
    {
        public static string SUPPORTED_SITES = Resources.String_VIDEO_WEB_SUPPORTEDSITES;

        public static void UpdateSupportedSites()
        {
            SUPPORTED_SITES = Resources.String_VIDEO_WEB_SUPPORTEDSITES;
        }
    }
}
