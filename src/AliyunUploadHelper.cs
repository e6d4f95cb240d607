/*
 * Uploads a local file to Aliyun OSS and returns a URL built from the stored object key.
 * CreateOssClient builds a client that signs with V4 from an UploadAliyunConfig. It returns null
 * for any other config type or for a config that is not valid. The public PutFileWithKey
 * compresses the file with Utils.Compress, picks an object key and uploads through the private
 * overload. On failure it logs the details and calls itself again until retryTimes is used up.
 */
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Newtonsoft.Json;
using System;
using System.Drawing.Imaging;
using System.IO;
using static Rain.Utils;

namespace Rain
{
    /// <summary>
    /// 类名：实现阿里云OSS完整配置。
    /// </summary>
    class AliyunUploadHelper
    {
        public static OssClient CreateOssClient(Utils.UploadConfig uToken)
        {
            var config = uToken as UploadAliyunConfig;
            OssClient client = null;
            if (config != null && config.IsValid)
            {
                var endpoint = config.upload_host;
                var conf = new ClientConfiguration();
                conf.SignatureVersion = SignatureVersion.V4;
                // An empty SecurityToken selects the constructor for long-term keys; a non-empty
                // one adds the token for temporary credentials.
                if (string.IsNullOrEmpty(config.credentials.SecurityToken))
                {
                    client = new OssClient(endpoint, config.credentials.AccessKeyId, config.credentials.AccessKeySecret, conf);
                }
                else
                {
                    client = new OssClient(endpoint, config.credentials.AccessKeyId, config.credentials.AccessKeySecret, config.credentials.SecurityToken, conf);
                }
                client.SetRegion(config.region);
            }
            return client;
        }
        /// <summary>
        /// Reports failure by returning null and passing the exception out through exOut, so the
        /// caller can log it without its own try block; on success the key itself is returned.
        /// </summary>
        private static string PutFileWithKey(OssClient client, string bucketName, string filePath, string key, out Exception exOut)
        {
            exOut = null;
            try
            {
                client.PutObject(bucketName, key, filePath);
                return key;
            }
            catch (Exception ex)
            {
                exOut = ex;
                return null;
            }
        }
        public static string PutFileWithKey(OssClient target, Utils.UploadConfig upToken, string localFile, bool showMessage = false, int retryTimes = 1)
        {
            localFile = Utils.Compress(localFile);

            try
            {
                string result = null;
                Exception exOut = null;
                // The key is chosen in this order: a name ending in WOFF, in any case, gets
                // upload_dir plus a new 32-hex-digit GUID and .woff; otherwise a non-empty
                // upload_dir keeps the local file name; otherwise the key is a GUID plus the local
                // time as yyyyMMddHHmmss and .png, with no directory.
                if (localFile.ToUpper().EndsWith("WOFF"))
                {
                    var key = upToken.upload_dir + Guid.NewGuid().ToString("N") + ".woff";
                    result = PutFileWithKey(target, upToken.bucket, localFile, key, out exOut);
                }
                else if (!string.IsNullOrEmpty(upToken.upload_dir))
                {
                    var key = upToken.upload_dir + Path.GetFileName(localFile);
                    result = PutFileWithKey(target, upToken.bucket, localFile, key, out exOut);
                }
                else
                {
                    var key = Guid.NewGuid().ToString("N") + string.Format("{0:yyyyMMddHHmmss}.png", DateTime.Now);
                    result = PutFileWithKey(target, upToken.bucket, localFile, key, out exOut);
                }

                if (!string.IsNullOrEmpty(result))
                {
                    // The returned path leaves out the .woff that the stored key keeps, e.g.
                    // dir/abc.woff gives dir/abc; cdn_host is put in front unchanged, with no
                    // separator.
                    var imgUrl = result.EndsWith(".woff") ? result.Replace(".woff", string.Empty) : result;
                    if (!string.IsNullOrEmpty(upToken.cdn_host))
                    {
                        imgUrl = upToken.cdn_host + imgUrl;
                    }
                    return imgUrl;
                }
                else
                {
                    Globals.ThisAddIn.log("Put Aliyun OSS Error. LocalFile: " + localFile, Definations.LogLevel.ERROR);
                    if (upToken != null)
                    {
                        Globals.ThisAddIn.log("Token: " + JsonConvert.SerializeObject(new { upToken.bucket, upToken.upload_dir, upToken.cdn_host }), Definations.LogLevel.ERROR);
                    }
                    Globals.ThisAddIn.log(string.Format("retryTimes: {0}", retryTimes), Definations.LogLevel.ERROR);
                }
                if (exOut != null)
                {
                    Globals.ThisAddIn.log(exOut.ToString(), Definations.LogLevel.ERROR);
                }
                // With the default retryTimes of 1 there are at most two attempts, and a null
                // result means every attempt failed.
                if (retryTimes > 0)
                {
                    return PutFileWithKey(target, upToken, localFile, showMessage, retryTimes - 1);
                }
                return null;
            }
            catch (Exception ex)
            {
                // Exceptions raised outside the private upload call, such as while building the
                // key, end the method here with null and no further retry.
                Globals.ThisAddIn.log("PutFileWithKey Error. " + ex.ToString(), Definations.LogLevel.ERROR);
                return null;
            }
        }
    }
}
