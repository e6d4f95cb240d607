/*
 * Uploads a local file to Tencent Cloud COS and returns a URL built from the stored object key.
 * CreateCosClient builds a CosXmlServer with temporary session credentials from an
 * UploadTencentConfig. It returns null for other config types or for a config that is not valid.
 * The public PutFileWithKey compresses the file with Utils.Compress, picks a key and uploads
 * through the private overload. When the upload fails it logs the SDK result or exception and
 * calls itself again until retryTimes reaches zero.
 */
using COSXML;
using COSXML.Auth;
using COSXML.Model.Bucket;
using Newtonsoft.Json;
using System;
using System.Drawing.Imaging;
using System.IO;
using static Rain.Utils;

namespace Rain
{
    /// <summary>
    /// 腾讯云对象储存类
    /// </summary>
    class TencentUploadHelper
    {
        public static CosXmlServer CreateCosClient(Utils.UploadConfig uToken)
        {
            var config = uToken as UploadTencentConfig;
            CosXmlServer cosXml = null;
            if (config != null && config.IsValid)
            {
                // The connection timeout is 60 seconds and the read/write timeout 40 seconds;
                // requests use HTTPS and the configured region.
                CosXmlConfig cfg = new CosXmlConfig.Builder()
                      .SetConnectionTimeoutMs(60000)  //设置连接超时时间，单位毫秒，默认45000ms
                      .SetReadWriteTimeoutMs(40000)  //设置读写超时时间，单位毫秒，默认45000ms
                      .SetAppid(config.appid) //设置 appid
                      .SetRegion(config.region) //设置一个默认的存储桶地域
                      .IsHttps(true)  //设置默认 HTTPS 请求
                      .Build();  //创建 CosXmlConfig 对象
                QCloudCredentialProvider qCloudCredentialProvider = null;
                // The credential expiry is start_time plus expire_time, both taken from the
                // config, e.g. 1000 and 1800 give 2800.
                long keyTime = config.start_time + config.expire_time;
                qCloudCredentialProvider = new DefaultSessionQCloudCredentialProvider(
                    config.credentials.tmpSecretId, config.credentials.tmpSecretKey, keyTime, config.credentials.sessionToken);

                cosXml = new CosXmlServer(cfg, qCloudCredentialProvider);
            }
            return cosXml;
        }
        /// <summary>
        /// Any exception, including a failed request, yields false, so an error looks the same as a
        /// bucket that does not exist.
        /// </summary>
        private static bool BucketExistsAsync(CosXmlServer cosXml, string bucketName)
        {
            try
            {
                DoesBucketExistRequest request = new DoesBucketExistRequest(bucketName);
                return cosXml.DoesBucketExist(request);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the SDK result, or null with the exception in exOut when the call throws; a
        /// result that did not throw can still report failure, and the caller checks for that.
        /// </summary>
        private static COSXML.Model.Object.PutObjectResult PutFileWithKey(CosXmlServer cosXml, string bucketName, string filePath, string key, out Exception exOut)
        {
            exOut = null;
            try
            {
                var request = new COSXML.Model.Object.PutObjectRequest(bucketName, key, filePath);
                var result = cosXml.PutObject(request);
                return result;
            }
            catch (Exception ex)
            {
                exOut = ex;
                return null;
            }
        }
        public static string PutFileWithKey(CosXmlServer target, Utils.UploadConfig upToken, string localFile, bool showMessage = false, int retryTimes = 1)
        {
            localFile = Utils.Compress(localFile);

            try
            {
                COSXML.Model.Object.PutObjectResult result = null;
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

                // Success needs a result, IsSuccessful and a non-empty Key. The returned path
                // leaves out .woff, e.g. dir/abc.woff gives dir/abc, and cdn_host is put in front
                // with no separator.
                if (result != null && result.IsSuccessful() && !string.IsNullOrEmpty(result.Key))
                {
                    var imgUrl = result.Key.EndsWith(".woff") ? result.Key.Replace(".woff", string.Empty) : result.Key;
                    if (!string.IsNullOrEmpty(upToken.cdn_host))
                    {
                        imgUrl = upToken.cdn_host + imgUrl;
                    }
                    return imgUrl;
                }
                else
                {
                    Globals.ThisAddIn.log("Put Tencent COS Error. LocalFile: " + localFile, Definations.LogLevel.ERROR);
                    if (upToken != null)
                    {
                        Globals.ThisAddIn.log("Token: " + JsonConvert.SerializeObject(new { upToken.bucket, upToken.upload_dir, upToken.cdn_host }), Definations.LogLevel.ERROR);
                    }
                    // The HTTP code and message are logged only when the SDK returned a result; a
                    // thrown exception is logged on its own from exOut.
                    if (result != null)
                    {
                        Globals.ThisAddIn.log(string.Format("retryTimes: {0}; httpCode: {1}; httpMessage: {2}", retryTimes, result.httpCode, result.httpMessage), Definations.LogLevel.ERROR);
                    }
                    else
                    {
                        Globals.ThisAddIn.log(string.Format("retryTimes: {0}", retryTimes), Definations.LogLevel.ERROR);
                    }
                    
                }
                if (exOut != null)
                {
                    Globals.ThisAddIn.log(exOut.ToString(), Definations.LogLevel.ERROR);
                }
                // With the default retryTimes of 1 there are at most two attempts, each with a new
                // key where a GUID is used, and null means every attempt failed.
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
