// Stand-in for the Qiniu storage SDK (Qiniu.IO): not the real library. Only the members the
// add-in calls. PutFile writes the file to <temp>/RainCloud/qiniu/<bucket>/<key> (see
// Stubs.Cloud.CloudFolder), so a later read finds it there.
using System.Net;
using Stubs.Cloud;

namespace Qiniu.IO
{
    /// <summary>
    /// Optional parameters of an upload.
    /// </summary>
    public class PutExtra
    {
    }

    /// <summary>
    /// Result of an upload.
    /// </summary>
    public class PutRet
    {
        public bool OK { get; internal set; }
        public string key { get; internal set; }
    }

    /// <summary>
    /// Upload client.
    /// </summary>
    public class IOClient
    {
        /// <summary>
        /// Proxy of the upload requests.
        /// </summary>
        public IWebProxy Proxy { get; set; }

        /// <summary>
        /// Stores the local file under the bucket and key, replacing an object of the same key.
        /// </summary>
        public PutRet PutFile(string bucket, string key, string localFile, PutExtra extra)
        {
            CloudFolder.Put(CloudFolder.ForEndpoint("qiniu"), bucket, key, localFile);
            return new PutRet { OK = true, key = key };
        }
    }
}
