using System;
using System.Net;

namespace Rain
{
    public static class NetworkUtils
    {
        private const int CHECKTIMEOUT = 5000;

        /// <summary>
        /// Whether the server of the current configuration answers over HTTP (any HTTP status
        /// counts; only no answer at all is a failure).
        /// </summary>
        public static bool CheckInternet()
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Rain.Conf.Config.SERVER_HOST);
                request.Method = "HEAD";
                request.Timeout = CHECKTIMEOUT;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                return ex.Response != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
