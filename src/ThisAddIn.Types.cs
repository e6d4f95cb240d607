using Newtonsoft.Json;

namespace Rain
{
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// Host product and version. Office versions carry their major version number, so a value
        /// can be cast from "16" in "16.0.4266"; WPS sorts below every Office version.
        /// </summary>
        public enum ApplicationVersion
        {
            None = 0,
            // Lesson/Shape.cs names the undetected value so.
            Unknown = None,
            WPP = 1,
            PPT2007 = 12,
            PPT2010 = 14,
            PPT2013 = 15,
            PPT2016 = 16,
        }

        /// <summary>
        /// One open presentation as listed for the companion windows: full path, name without
        /// extension and the time it was opened (milliseconds since 1970, UTC).
        /// </summary>
        internal class PresentationInfo
        {
            public PresentationInfo()
            {
            }

            public string Path { get; set; }

            public string Name { get; set; }

            public long OpenAt { get; set; }
        }

        /// <summary>
        /// Reply of /pc/ks_token: the app id and access token for the live-streaming release service.
        /// </summary>
        internal class KwaiTokenRet : RainRet
        {
            [JsonProperty("data")]
            public KwaiToken Data { get; set; }

            internal class KwaiToken
            {
                public string app_id { get; set; }

                public string access_token { get; set; }
            }
        }

        /// <summary>
        /// Reply of the release service: result 0 means content holds the newest release.
        /// </summary>
        internal class KwaiVersionRet
        {
            public int result { get; set; }

            public KwaiVersionContent content { get; set; }

            internal class KwaiVersionContent
            {
                public string downloadUrl { get; set; }

                public string message { get; set; }

                public string version { get; set; }
            }
        }

        /// <summary>
        /// The reply the updater writes into the shared memory block: result 0 is success.
        /// </summary>
        internal class SharedMemData
        {
            public int result { get; set; }

            public string error_msg { get; set; }
        }
    }
}
