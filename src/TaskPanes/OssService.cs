using System;
using System.Drawing;
using System.IO;

namespace Rain.Oss
{
    /// <summary>
    /// Fetches files (such as avatars) from the cloud storage by their address.
    /// </summary>
    internal static class OssService
    {
        /// <summary>
        /// Downloads the file and hands the callback its picture, its data and its file name. The
        /// storage keeps one size of each picture, so large and small fetch the same file.
        /// </summary>
        internal static void GetFileDataWithOSS(string url, bool large, Action<Tuple<Image, Stream, string>> callback)
        {
            MemoryStream stream = new MemoryStream(Utils.DownloadData(url));
            Image image = Image.FromStream(stream);
            callback(Tuple.Create(image, (Stream)stream, Path.GetFileName(Utils.GetOSSPath(url))));
        }
    }
}
