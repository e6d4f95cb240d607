/*
 * Two one-way WPF value converters. One copies a GDI+ Bitmap into a WPF BitmapSource through a
 * temporary GDI bitmap handle. The other returns the ImageSource held by an ImageBrush. Both
 * return null for wrong-typed input or any exception, and both throw NotSupportedException from
 * ConvertBack.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Data;
using System.Windows.Media;
using Bitmap = System.Drawing.Bitmap;

namespace Rain
{
    [ValueConversion(typeof(Bitmap), typeof(ImageSource))]
    public class BitmapToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Releases the GDI bitmap handle made by GetHbitmap; the caller of GetHbitmap is
        /// responsible for freeing it with this call.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);
        public object Convert(object value, Type targetType, 
            object parameter, CultureInfo culture)
        {
            try {
                Bitmap bitmap = value as Bitmap;
                if (null == bitmap)
                    return null;

                // Each GetHbitmap call allocates a new GDI object, so the finally block deletes it
                // once the BitmapSource is built, even when that call throws.
                IntPtr hBitmap = bitmap.GetHbitmap();
                try {
                    // Int32Rect.Empty takes the whole bitmap, and FromEmptyOptions keeps its
                    // original pixel size.
                    return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero,
                        System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                } finally {
                    DeleteObject(hBitmap);
                }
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

    public class ImageBrushToSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            try {
                ImageBrush image = value as ImageBrush;
                if (null == image)
                    return null;

                return image.ImageSource;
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
