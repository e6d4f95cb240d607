// Shared by the cloud-storage stand-ins in this folder (Aliyun OSS, Tencent COS): where an object
// is stored on this machine. Not part of any real library.
using System;
using System.IO;
using System.Linq;

namespace Stubs.Cloud
{
    internal static class CloudFolder
    {
        /// <summary>
        /// The endpoint itself when it is a local folder path, else a folder named after the
        /// endpoint under the temp folder: &lt;temp&gt;/RainCloud/&lt;endpoint&gt;.
        /// </summary>
        internal static string ForEndpoint(string endpoint)
        {
            if (Path.IsPathRooted(endpoint) && endpoint.IndexOf("://", StringComparison.Ordinal) < 0)
                return endpoint;
            string name = new string(endpoint.Select(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' ? c : '_').ToArray());
            return Path.Combine(Path.GetTempPath(), "RainCloud", name);
        }

        /// <summary>
        /// The file of an object: &lt;folder&gt;/&lt;bucket&gt;/&lt;key&gt;. A key may hold "/" folders but may not leave the bucket.
        /// </summary>
        internal static string ObjectPath(string folder, string bucket, string key)
        {
            if (string.IsNullOrEmpty(bucket) || string.IsNullOrEmpty(key))
                throw new ArgumentException("bucket or key is empty");
            string bucketDir = Path.GetFullPath(Path.Combine(folder, bucket));
            string path = Path.GetFullPath(Path.Combine(bucketDir, key.Replace('\\', '/').TrimStart('/')));
            if (!path.StartsWith(bucketDir + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                throw new ArgumentException("key leaves the bucket: " + key);
            return path;
        }

        /// <summary>
        /// Copies the file to the object's place, replacing an object of the same key.
        /// </summary>
        internal static void Put(string folder, string bucket, string key, string localFile)
        {
            string target = ObjectPath(folder, bucket, key);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(localFile, target, true);
        }
    }
}
