using System.Drawing;
using System.IO;
using QRCoder;

namespace RainData
{
    public static class QRCodeUtils
    {
        /// <summary>
        /// Draws the text as a QR code picture (black on white, with a quiet zone), through the
        /// QRCoder library.
        /// </summary>
        public static Image JPCreateQRCode(string text)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q))
            {
                byte[] png = new PngByteQRCode(data).GetGraphic(8);
                using (MemoryStream ms = new MemoryStream(png))
                using (Image image = Image.FromStream(ms))
                {
                    // A Bitmap copy, so the picture does not depend on the stream.
                    return new Bitmap(image);
                }
            }
        }
    }
}
