/*
 * One-way WPF value converter that turns a GDI+ Bitmap into an ImageBrush by encoding the bitmap
 * as PNG into memory and decoding it again through ImageSourceConverter. Input that is not a
 * Bitmap, or any exception along the way, gives null. ConvertBack always throws
 * NotSupportedException.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;
using Bitmap = System.Drawing.Bitmap;

namespace Rain
{
    [ValueConversion(typeof(Bitmap), typeof(ImageBrush))]
    public class BitmapToImageBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            try {
                Bitmap bitmap = value as Bitmap;
                if (null == bitmap)
                    return null;

                MemoryStream ms = new MemoryStream();
                bitmap.Save(ms, ImageFormat.Png);
                // Saving leaves the stream positioned at its end, so it is rewound for the decoder
                // to read the PNG from its first byte.
                ms.Position = 0;

                ImageBrush ib = new ImageBrush();
                ImageSourceConverter isc = new ImageSourceConverter();
                ib.ImageSource = (ImageSource)isc.ConvertFrom(ms);
                return ib;
            } catch {
                return null;
            }
        }
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
