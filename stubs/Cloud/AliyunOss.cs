// Stand-in for the Aliyun OSS SDK (Aliyun.OSS, Aliyun.OSS.Common): not the real library. Only the
// members the add-in calls. PutObject writes the file to <folder>/<bucket>/<key>, where <folder>
// is named by the endpoint (see Stubs.Cloud.CloudFolder), so a later read finds it there.
using System;
using Stubs.Cloud;

namespace Aliyun.OSS.Common
{
    public class ClientConfiguration
    {
        public SignatureVersion SignatureVersion { get; set; } = SignatureVersion.V1;
    }

    public enum SignatureVersion
    {
        V1,
        V4
    }
}

namespace Aliyun.OSS
{
    using Aliyun.OSS.Common;

    public class OssClient
    {
        private readonly string _folder;
        private readonly ClientConfiguration _configuration;
        private string _region;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, ClientConfiguration configuration)
            : this(endpoint, accessKeyId, accessKeySecret, null, configuration)
        {
        }

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, string securityToken, ClientConfiguration configuration)
        {
            if (string.IsNullOrEmpty(endpoint))
                throw new ArgumentException("endpoint is empty", nameof(endpoint));
            if (string.IsNullOrEmpty(accessKeyId) || string.IsNullOrEmpty(accessKeySecret))
                throw new ArgumentException("access key is empty");
            _folder = CloudFolder.ForEndpoint(endpoint);
            _configuration = configuration ?? new ClientConfiguration();
        }

        /// <summary>
        /// The region that V4 signing needs.
        /// </summary>
        public void SetRegion(string region)
        {
            _region = region;
        }

        /// <summary>
        /// Stores the file under the bucket and key, replacing an object of the same key.
        /// </summary>
        public void PutObject(string bucketName, string key, string fileToUpload)
        {
            if (_configuration.SignatureVersion == SignatureVersion.V4 && string.IsNullOrEmpty(_region))
                throw new InvalidOperationException("V4 signing needs a region (SetRegion)");
            CloudFolder.Put(_folder, bucketName, key, fileToUpload);
        }
    }
}
