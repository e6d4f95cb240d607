/*
 * Wraps an Image so Newtonsoft JSON can serialize it. The Image property is ignored during
 * serialization, and Str carries the picture as a Base64 PNG string. The two backing fields are
 * kept in step lazily: setting Image clears the cached string, reading Str re-encodes it on
 * demand, and setting Str decodes it into a new Bitmap.
 */
using System;
using System.Drawing;
using System.IO;

using Newtonsoft.Json;

namespace Rain
{
    partial class Utils
    {
        public delegate void DownloadDataHandler(byte[] data, string token);
    }

    /// <summary>
    /// 不支持直接序列化 System.Drawing.Bitmap 的替代类.
    /// </summary>
    public class SerializableImage
    {
        /// <summary>
        /// Base64 编码的图片.
        /// </summary>
        private string _str;
        private Image _image;

        /// <summary>
        /// System.Drawing.Image 图像.
        /// </summary>
        [JsonIgnore]
        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                // Dropping the cached string forces the next Str read to encode the new image.
                _str = null;
            }
        }

        /// <summary>
        /// Base64 编码的图片.
        /// </summary>
        public string Str
        {
            get
            {
                // Encoding runs only when nothing is cached. If Save throws, _str stays null and
                // the getter returns null.
                if (string.IsNullOrEmpty(_str) && _image != null)
                {
                    try
                    {
                        _str = ToBase64String(_image, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    catch { }
                }
                return _str;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Invalid Base64 or image bytes give a null image, so both fields end up null
                    // rather than keeping a string that cannot be shown.
                    _image = FromBase64String(value);
                    if (_image != null)
                    {
                        _str = value;
                        return;
                    }
                    _str = null;
                }
                else
                {
                    _image = null;
                    _str = null;
                }
            }
        }

        public SerializableImage()
        {
            _str = null;
            _image = null;
        }

        private static string ToBase64String(Image img, System.Drawing.Imaging.ImageFormat format)
        {
            if (img != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    img.Save(ms, format);
                    byte[] data = ms.ToArray();
                    var ret = Convert.ToBase64String(data);
                    return ret;
                }
            }
            // The Str getter never reaches this branch, because it checks _image first.
            return string.Empty;
        }

        private static Image FromBase64String(string base64Str)
        {
            Image image = null;
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    byte[] data = Convert.FromBase64String(base64Str);
                    ms.Write(data, 0, data.Length);
                    using (Image tmp = Image.FromStream(ms))
                    {
                        // The new Bitmap copies the pixels, so the stream and the temporary image
                        // can be disposed. An image from Image.FromStream needs its stream to stay
                        // open.
                        image = new Bitmap(tmp);
                    }
                }
                catch
                {
                }
            }
            return image;
        }
    }
}
