// Stand-in for the Tencent COS SDK (COSXML, COSXML.Auth, COSXML.Model.*): not the real library.
// Only the members the add-in calls. An object put under a bucket and key is written to
// <folder>/<bucket>/<key>, where <folder> is named by the configured region, the endpoint setting
// of this service (see Stubs.Cloud.CloudFolder); a bucket exists once its folder does.
using System;
using System.IO;
using COSXML.Auth;
using COSXML.Model.Bucket;
using COSXML.Model.Object;
using Stubs.Cloud;

namespace COSXML
{
    /// <summary>
    /// Client options, made with <see cref="Builder"/>; only the region matters to this stand-in.
    /// </summary>
    public class CosXmlConfig
    {
        public string Region { get; private set; }

        public class Builder
        {
            private readonly CosXmlConfig _config = new CosXmlConfig();

            public Builder SetConnectionTimeoutMs(int ms) { return this; }
            public Builder SetReadWriteTimeoutMs(int ms) { return this; }
            public Builder SetAppid(string appid) { return this; }
            public Builder SetRegion(string region) { _config.Region = region; return this; }
            public Builder IsHttps(bool isHttps) { return this; }
            public CosXmlConfig Build() { return _config; }
        }
    }

    public class CosXmlServer
    {
        private readonly string _folder;
        private readonly QCloudCredentialProvider _credentials;

        public CosXmlServer(CosXmlConfig config, QCloudCredentialProvider credentialProvider)
        {
            if (config == null || string.IsNullOrEmpty(config.Region))
                throw new ArgumentException("region is not set");
            _folder = CloudFolder.ForEndpoint(config.Region);
            _credentials = credentialProvider;
        }

        public bool DoesBucketExist(DoesBucketExistRequest request)
        {
            return Directory.Exists(Path.Combine(_folder, request.Bucket));
        }

        /// <summary>
        /// Stores the file under the bucket and key, replacing an object of the same key. Expired
        /// credentials give a 403 result.
        /// </summary>
        public PutObjectResult PutObject(PutObjectRequest request)
        {
            if (_credentials == null || _credentials.IsExpired())
                return new PutObjectResult { httpCode = 403, httpMessage = "Forbidden" };
            CloudFolder.Put(_folder, request.Bucket, request.Key, request.SrcPath);
            return new PutObjectResult { httpCode = 200, httpMessage = "OK", Key = request.Key };
        }
    }
}

namespace COSXML.Auth
{
    public abstract class QCloudCredentialProvider
    {
        public abstract bool IsExpired();
    }

    /// <summary>
    /// Temporary credentials with a session token, usable until keyTime (Unix seconds).
    /// </summary>
    public class DefaultSessionQCloudCredentialProvider : QCloudCredentialProvider
    {
        private readonly string _secretId;
        private readonly string _secretKey;
        private readonly long _keyTime;

        public DefaultSessionQCloudCredentialProvider(string tmpSecretId, string tmpSecretKey, long keyTime, string tmpToken)
        {
            _secretId = tmpSecretId;
            _secretKey = tmpSecretKey;
            _keyTime = keyTime;
        }

        public override bool IsExpired()
        {
            return string.IsNullOrEmpty(_secretId) || string.IsNullOrEmpty(_secretKey) || DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= _keyTime;
        }
    }
}

namespace COSXML.Model.Bucket
{
    public class DoesBucketExistRequest
    {
        public string Bucket { get; }

        public DoesBucketExistRequest(string bucket)
        {
            Bucket = bucket;
        }
    }
}

namespace COSXML.Model.Object
{
    public class PutObjectRequest
    {
        public string Bucket { get; }
        public string Key { get; }
        public string SrcPath { get; }

        public PutObjectRequest(string bucket, string key, string srcPath)
        {
            Bucket = bucket;
            Key = key;
            SrcPath = srcPath;
        }
    }

    public class PutObjectResult
    {
        public int httpCode;
        public string httpMessage;

        public string Key { get; internal set; }

        public bool IsSuccessful()
        {
            return httpCode >= 200 && httpCode < 300;
        }
    }
}
