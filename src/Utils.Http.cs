/*
 * Sends JSON requests to the web API and downloads files or pages. Every public Get/Post/Put
 * wrapper passes its arguments to Request, fixing only the method name, whether a token or body is
 * sent, and whether the system proxy is forced. Request builds the address with MakeUrl and picks
 * a proxy with GetProxy. It then writes the headers and the body, and reads the reply with
 * ReadResponse. Downloads go through Download, which uses a WebClient and a cache level. Config
 * supplies the server, config index, proxy switch and product version.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Rain.Conf;
using Rain.Data;

namespace Rain
{
    /// <summary>
    /// HTTP calls to the web API. A path that starts with "/" is joined to the server of the current
    /// config index (Config.SERVER_HOST) or to requestHost when given; a full "http(s)://" address is
    /// used as it is. The user's session goes as the "Cookie" header, a v3 or proxy token as
    /// "Authorization: Bearer {token}". Bodies are JSON (UTF-8). The result is a CallRet: OK for a
    /// 2xx status, the status code, the response text, and the exception when the call failed.
    /// </summary>
    partial class Utils
    {
        /// <summary>
        /// Milliseconds, so 30 seconds. Request uses it both for the whole response and for each
        /// stream read or write.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 30000;

        /// <summary>
        /// A retryTimes of 0 means exactly one request is made. A larger value allows that many
        /// extra requests, but only after failures where no response came back.
        /// </summary>
        public static CallRet GetJSON(string path, string cookie, int timeout = DEFAULT_TIMEOUT, int retryTimes = 0, int retryInterval = 0, System.Windows.Forms.IWin32Window owner = null, string requestHost = null)
        {
            // GET sends no body, so data is null here.
            return Request("GET", path, cookie, null, null, timeout, retryTimes, retryInterval, requestHost, false);
        }

        public static CallRet GetJSON_V3(string path, string cookie, string token, int timeout = DEFAULT_TIMEOUT, int retryTimes = 0, int retryInterval = 0, System.Windows.Forms.IWin32Window owner = null, string requestHost = null)
        {
            return Request("GET", path, cookie, token, null, timeout, retryTimes, retryInterval, requestHost, false);
        }

        public static CallRet PostJSON(string path, string cookie, object data, int timeout = DEFAULT_TIMEOUT, int retryTimes = 0, int retryInterval = 0, System.Windows.Forms.IWin32Window owner = null, string requestHost = null)
        {
            return Request("POST", path, cookie, null, data, timeout, retryTimes, retryInterval, requestHost, false);
        }

        public static CallRet PostJSON_V3(string path, string cookie, string token, object data = null, int timeout = DEFAULT_TIMEOUT, int retryTimes = 0, int retryInterval = 0, System.Windows.Forms.IWin32Window owner = null, string requestHost = null)
        {
            // Request sends a null data as the body "{}".
            return Request("POST", path, cookie, token, data, timeout, retryTimes, retryInterval, requestHost, false);
        }

        /// <summary>
        /// POST through the system (IE) proxy whatever Config.USEIEPROXY says.
        /// </summary>
        public static CallRet PostJSON_Proxy(string path, string cookie, string token, object data, int timeout = DEFAULT_TIMEOUT, int retryTimes = 0, int retryInterval = 0, System.Windows.Forms.IWin32Window owner = null)
        {
            // requestHost is fixed to null, so the path is either a full address or is joined to
            // Config.SERVER_HOST.
            return Request("POST", path, cookie, token, data, timeout, retryTimes, retryInterval, null, true);
        }

        public static CallRet PutJSON(string url, string cookie, object data, int timeout = DEFAULT_TIMEOUT)
        {
            // Retry count and interval are both zero, so a PUT is tried once.
            return Request("PUT", url, cookie, null, data, timeout, 0, 0, null, false);
        }

        /// <summary>
        /// Downloads a file; a path starting with "/" is taken from the server.
        /// </summary>
        public static byte[] DownloadData(string url)
        {
            // The Default level lets the platform's cache answer the request.
            return Download(url, RequestCacheLevel.Default);
        }

        /// <summary>
        /// Downloads a file again, bypassing any cached copy.
        /// </summary>
        public static byte[] LoadData(string url)
        {
            return Download(url, RequestCacheLevel.NoCacheNoStore);
        }

        /// <summary>
        /// Reads a web page or a local file as text. With detectCharset the encoding named in the
        /// page's own charset declaration is used (Word saves HTML in the document's encoding),
        /// otherwise UTF-8. A byte order mark always wins.
        /// </summary>
        public static string DownloadString(string url, bool detectCharset)
        {
            // An existing local path is read from disk. Anything else is downloaded, and only a
            // path beginning with "/" is joined to the server.
            byte[] data = File.Exists(url) ? File.ReadAllBytes(url) : DownloadData(url);
            Encoding encoding = Encoding.UTF8;
            if (detectCharset)
            {
                // Only the first 4096 bytes are searched. They are decoded as ASCII, so non-ASCII
                // bytes become "?" without breaking the match.
                string head = Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 4096));
                // Captures letters, digits, "_" and "-" after "charset=", skipping an optional
                // quote. For example, charset="gb2312" yields gb2312.
                Match m = Regex.Match(head, @"charset\s*=\s*[""']?([\w\-]+)", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    try
                    {
                        // An unknown name throws ArgumentException, and UTF-8 is kept.
                        encoding = Encoding.GetEncoding(m.Groups[1].Value);
                    }
                    catch (ArgumentException) { }
                }
            }
            using (StreamReader reader = new StreamReader(new MemoryStream(data), encoding, true))
            {
                return reader.ReadToEnd();
            }
        }

        private static string MakeUrl(string path, string requestHost)
        {
            if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }
            // An empty requestHost counts as absent.
            string host = string.IsNullOrEmpty(requestHost) ? Config.SERVER_HOST : requestHost;
            if (string.IsNullOrEmpty(host))
            {
                // Inside Request this exception lands in the general catch, so the call returns a
                // CallRet with no retry.
                throw new InvalidOperationException("No server address for config index " + Config.CONFIG_INDEX);
            }
            return host.TrimEnd('/') + path;
        }

        private static IWebProxy GetProxy(Uri uri, bool useSystemProxy)
        {
            // Loopback addresses always connect directly. Otherwise a null proxy is chosen unless
            // the caller forces it or Config.USEIEPROXY is set.
            if (uri.IsLoopback || !(useSystemProxy || Config.USEIEPROXY))
            {
                return null;
            }
            return WebRequest.DefaultWebProxy;
        }

        private static byte[] Download(string url, RequestCacheLevel cacheLevel)
        {
            // Only a leading "/" triggers MakeUrl. Any other string must already be an absolute
            // URI.
            Uri uri = new Uri(url.StartsWith("/") ? MakeUrl(url, null) : url);
            using (WebClient client = new WebClient())
            {
                // Passing false leaves the choice to Config.USEIEPROXY alone.
                client.Proxy = GetProxy(uri, false);
                client.CachePolicy = new RequestCachePolicy(cacheLevel);
                return client.DownloadData(uri);
            }
        }

        private static CallRet Request(string method, string path, string cookie, string token, object data, int timeout, int retryTimes, int retryInterval, string requestHost, bool useSystemProxy)
        {
            CallRet ret = new CallRet();
            // The attempt count starts at 0. With retryTimes 2, up to three requests are made with
            // two sleeps between them.
            for (int attempt = 0; ; attempt++)
            {
                // A fresh result for each attempt keeps a failed attempt's exception out of a
                // later success.
                ret = new CallRet();
                try
                {
                    Uri uri = new Uri(MakeUrl(path, requestHost));
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                    request.Method = method;
                    request.Timeout = timeout;
                    request.ReadWriteTimeout = timeout;
                    request.Accept = "application/json";
                    request.UserAgent = "RainClassroom/" + Config.PRODUCT_VERSION;
                    request.Proxy = GetProxy(uri, useSystemProxy);
                    if (!string.IsNullOrEmpty(cookie))
                    {
                        request.Headers[HttpRequestHeader.Cookie] = cookie;
                    }
                    if (!string.IsNullOrEmpty(token))
                    {
                        request.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                    }
                    // Every method except GET writes a body.
                    if (method != "GET")
                    {
                        // ContentLength is the UTF-8 byte count, not the character count. For
                        // example, "é" counts as 2 bytes.
                        byte[] body = Encoding.UTF8.GetBytes(data == null ? "{}" : JsonConvert.SerializeObject(data));
                        request.ContentType = "application/json; charset=utf-8";
                        request.ContentLength = body.Length;
                        using (Stream stream = request.GetRequestStream())
                        {
                            stream.Write(body, 0, body.Length);
                        }
                    }
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        ret.StatusCode = response.StatusCode;
                        ret.Response = ReadResponse(response);
                        // GetResponse throws for most non-success statuses, so reaching here
                        // usually means 2xx. For example, 204 sets OK to true.
                        ret.OK = (int)response.StatusCode >= 200 && (int)response.StatusCode < 300;
                    }
                    return ret;
                }
                catch (WebException ex)
                {
                    // With no response (a timeout, a refused connection or a failed name lookup),
                    // control falls through to the retry check below.
                    ret.Exception = ex;
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    if (response != null)
                    {
                        // The server answered with an error status: its text is kept and no retry
                        // is made.
                        using (response)
                        {
                            // ret.OK stays false, but the status and the error text are still
                            // returned to the caller.
                            ret.StatusCode = response.StatusCode;
                            ret.Response = ReadResponse(response);
                        }
                        return ret;
                    }
                }
                catch (ThreadAbortException)
                {
                    // An abort is rethrown instead of being turned into a CallRet by the general
                    // catch below.
                    throw;
                }
                catch (Exception ex)
                {
                    // Other failures, such as a bad address, a missing host or a serialization
                    // error, return at once without retrying.
                    ret.Exception = ex;
                    return ret;
                }
                // Only the WebException-without-response path reaches this point.
                if (attempt >= retryTimes)
                {
                    return ret;
                }
                // The interval is in milliseconds. Zero just yields the thread.
                Thread.Sleep(retryInterval);
            }
        }

        private static string ReadResponse(HttpWebResponse response)
        {
            // The body is always decoded as UTF-8, whatever charset the response declares.
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
