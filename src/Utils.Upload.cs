using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rain.Data;

namespace Rain
{
    /// <summary>
    /// Upload of exported files to cloud storage. The server hands out a short-lived upload config
    /// (GET /api/v3/upload/config?type=...) naming the storage provider ("aliyun" or "tencent") and
    /// its bucket, folder, address and temporary credentials; the provider's client does the upload.
    /// </summary>
    partial class Utils
    {
        public class UploadConfig
        {
            public string provider { get; set; }
            public string bucket { get; set; }
            public string upload_dir { get; set; }
            public string cdn_host { get; set; }
            /// <summary>Start of the credentials' validity, Unix seconds.</summary>
            public long start_time { get; set; }
            /// <summary>Validity of the credentials in seconds from start_time.</summary>
            public long expire_time { get; set; }

            /// <summary>start_time as a UTC time.</summary>
            [JsonIgnore]
            public DateTime start
            {
                get { return DateTimeOffset.FromUnixTimeSeconds(start_time).UtcDateTime; }
            }

            /// <summary>
            /// The credentials are still valid for at least a minute.
            /// </summary>
            [JsonIgnore]
            public virtual bool IsValid
            {
                get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60 < start_time + expire_time; }
            }
        }

        public class UploadAliyunConfig : UploadConfig
        {
            public string upload_host { get; set; }
            public string region { get; set; }
            public AliyunCredentials credentials { get; set; }

            [JsonIgnore]
            public override bool IsValid
            {
                get { return credentials != null && !string.IsNullOrEmpty(upload_host) && base.IsValid; }
            }
        }

        public class AliyunCredentials
        {
            public string AccessKeyId { get; set; }
            public string AccessKeySecret { get; set; }
            public string SecurityToken { get; set; }
        }

        public class UploadTencentConfig : UploadConfig
        {
            public string appid { get; set; }
            public string region { get; set; }
            public TencentCredentials credentials { get; set; }

            [JsonIgnore]
            public override bool IsValid
            {
                get { return credentials != null && !string.IsNullOrEmpty(region) && base.IsValid; }
            }
        }

        public class TencentCredentials
        {
            public string tmpSecretId { get; set; }
            public string tmpSecretKey { get; set; }
            public string sessionToken { get; set; }
        }

        /// <summary>
        /// A storage client made for one upload config (upToken).
        /// </summary>
        public class UploadClient
        {
            public UploadConfig upToken;
            private Aliyun.OSS.OssClient _ossClient;
            private COSXML.CosXmlServer _cosClient;

            private static readonly object _locker = new object();
            private static readonly HashSet<string> _providers = new HashSet<string>();
            private static readonly HashSet<string> _ignoredProviders = new HashSet<string>();

            /// <summary>
            /// Every provider seen so far failed its last upload.
            /// </summary>
            public static bool AreAllProvidersIgnored
            {
                get
                {
                    lock (_locker)
                    {
                        return _providers.Count > 0 && _ignoredProviders.IsSupersetOf(_providers);
                    }
                }
            }

            /// <summary>
            /// Returns null when the config names no known provider or its client can't be made.
            /// </summary>
            public static UploadClient MakeUploadClient(UploadConfig config)
            {
                try
                {
                    UploadClient client = new UploadClient { upToken = config };
                    if (config is UploadAliyunConfig)
                    {
                        client._ossClient = AliyunUploadHelper.CreateOssClient(config);
                    }
                    else if (config is UploadTencentConfig)
                    {
                        client._cosClient = TencentUploadHelper.CreateCosClient(config);
                    }
                    if (client._ossClient == null && client._cosClient == null)
                    {
                        return null;
                    }
                    lock (_locker)
                    {
                        _providers.Add(config.provider);
                    }
                    return client;
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("MakeUploadClient Error. " + ex.ToString(), Definations.LogLevel.ERROR);
                    return null;
                }
            }

            internal string PutFile(string localFile, bool showMessage, int retryTimes)
            {
                string url = _ossClient != null
                    ? AliyunUploadHelper.PutFileWithKey(_ossClient, upToken, localFile, showMessage, retryTimes)
                    : TencentUploadHelper.PutFileWithKey(_cosClient, upToken, localFile, showMessage, retryTimes);
                lock (_locker)
                {
                    if (string.IsNullOrEmpty(url))
                    {
                        _ignoredProviders.Add(upToken.provider);
                    }
                    else
                    {
                        _ignoredProviders.Remove(upToken.provider);
                    }
                }
                return url;
            }
        }

        /// <summary>
        /// Asks the server for an upload config of the given type ("ppt_slide" for public files,
        /// "lesson_slides" for lesson covers). On failure it throws with a message for the user
        /// when throwException is set, and returns null otherwise.
        /// </summary>
        public static UploadConfig GetUploadConfig(string type, bool throwException = false)
        {
            string msg = null;
            CallRet ret = GetJSON_V3("/api/v3/upload/config?type=" + Uri.EscapeDataString(type), Globals.ThisAddIn.ActiveUser.Cookie, null);
            if (ret.OK)
            {
                try
                {
                    JObject jo = JObject.Parse(ret.Response);
                    JObject data = jo["data"] as JObject;
                    if ((bool?)jo["success"] == true && data != null)
                    {
                        switch ((string)data["provider"])
                        {
                            case "aliyun":
                                return data.ToObject<UploadAliyunConfig>();
                            case "tencent":
                                return data.ToObject<UploadTencentConfig>();
                        }
                        msg = "Unknown upload provider: " + (string)data["provider"];
                    }
                    else
                    {
                        msg = (string)jo["msg"];
                    }
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                }
            }
            Globals.ThisAddIn.log("GetUploadConfig(" + type + ") failed. " + (msg ?? ret.Exception?.Message), Definations.LogLevel.ERROR);
            if (throwException)
            {
                throw new Exception(string.IsNullOrEmpty(msg) ? global::RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL : msg);
            }
            return null;
        }

        public static bool IsUploadConfigValid(UploadConfig config)
        {
            return config != null && config.IsValid;
        }

        /// <summary>
        /// Uploads a local file with the client's provider and returns its address, or null when
        /// the upload failed after retryTimes retries.
        /// </summary>
        public static string PutFileWithKey(UploadClient client, string localFile, bool showMessage = false, int retryTimes = 1)
        {
            return client.PutFile(localFile, showMessage, retryTimes);
        }

        /// <summary>
        /// JPEG pictures larger than COMPRESS_THRESHOLD bytes are saved again at a lower quality beside
        /// the original ("name_c.jpg") and that file is uploaded instead; other files are returned
        /// unchanged.
        /// </summary>
        public static string Compress(string localFile)
        {
            const long COMPRESS_THRESHOLD = 2 * 1024 * 1024;
            string ext = Path.GetExtension(localFile).ToLowerInvariant();
            if ((ext != ".jpg" && ext != ".jpeg")
                || localFile.EndsWith("_c.jpg", StringComparison.OrdinalIgnoreCase)
                || new FileInfo(localFile).Length <= COMPRESS_THRESHOLD)
            {
                return localFile;
            }
            string compressed = Path.Combine(Path.GetDirectoryName(localFile), Path.GetFileNameWithoutExtension(localFile) + "_c.jpg");
            using (Image image = Image.FromFile(localFile))
            {
                ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
                using (EncoderParameters parameters = new EncoderParameters(1))
                {
                    parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 85L);
                    image.Save(compressed, jpeg, parameters);
                }
            }
            return compressed;
        }
    }
}
