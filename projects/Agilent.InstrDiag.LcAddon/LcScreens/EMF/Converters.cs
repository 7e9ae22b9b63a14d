/*
 * Turns GDI+ bitmaps into WPF image sources and integers into visibility values so that view
 * bindings can use them. In the bitmap path a null value comes back unchanged. For indexed pixel
 * formats the bitmap's color table is copied into a WPF palette first. The whole image is then
 * locked read-only in its own pixel format, its memory is handed to BitmapSource.Create at 96 DPI,
 * and it is unlocked again in a finally block. Both converters only go one way: ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Agilent.InstrDiag.LcAddon.LcScreens.EMF
{
    public class BitmapToBitmapSourceConverter : IValueConverter
    {
        /// <summary>
        /// Each GDI+ format is paired with the WPF format that has the same memory layout. GDI+
        /// "Argb" formats store their bytes as blue, green, red, alpha, so they map to Bgra32. A
        /// format missing from this table makes the lookup in Convert throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<PixelFormat, System.Windows.Media.PixelFormat> PixelFormatTranslator =
            new Dictionary<PixelFormat, System.Windows.Media.PixelFormat>
            {
                { PixelFormat.Format32bppPArgb, System.Windows.Media.PixelFormats.Pbgra32 },
                { PixelFormat.Format32bppArgb, System.Windows.Media.PixelFormats.Bgra32 },
                { PixelFormat.Format24bppRgb, System.Windows.Media.PixelFormats.Bgr24 },
                { PixelFormat.Format32bppRgb, System.Windows.Media.PixelFormats.Bgr32 },
                { PixelFormat.Format16bppRgb555, System.Windows.Media.PixelFormats.Bgr555 },
                { PixelFormat.Format16bppRgb565, System.Windows.Media.PixelFormats.Bgr565 },
                { PixelFormat.Format1bppIndexed, System.Windows.Media.PixelFormats.Indexed1 },
                { PixelFormat.Format4bppIndexed, System.Windows.Media.PixelFormats.Indexed4 },
                { PixelFormat.Format8bppIndexed, System.Windows.Media.PixelFormats.Indexed8 },
                { PixelFormat.Format16bppGrayScale, System.Windows.Media.PixelFormats.Gray16 },
                { PixelFormat.Format48bppRgb, System.Windows.Media.PixelFormats.Rgb48 },
                { PixelFormat.Format64bppPArgb, System.Windows.Media.PixelFormats.Prgba64 },
                { PixelFormat.Format64bppArgb, System.Windows.Media.PixelFormats.Rgba64 }
            };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing image passes through as null, so the bound image element shows nothing
            // instead of failing.
            if (value == null) return value;

            Bitmap src = value as Bitmap;

            // Indexed formats need the bitmap's palette in the WPF image.
            BitmapPalette palette = null;
            // Indexed is a flag bit shared by the 1-, 4- and 8-bit indexed formats, so one mask
            // test covers all three.
            if ((src.PixelFormat & PixelFormat.Indexed) != 0)
            {
                var colors = new List<System.Windows.Media.Color>();
                // Alpha is copied along with the color channels, so transparent palette entries
                // stay transparent.
                foreach (var c in src.Palette.Entries)
                    colors.Add(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
                palette = new BitmapPalette(colors);
            }

            // The lock uses the bitmap's own format, so no conversion takes place and Scan0 points
            // at the raw rows; that pointer is valid only until UnlockBits.
            var bitmapData = src.LockBits(
                new Rectangle(System.Drawing.Point.Empty, src.Size),
                ImageLockMode.ReadOnly,
                src.PixelFormat);

            try
            {
                // The buffer size is stride times height. For example, a 101-pixel-wide
                // Format24bppRgb row takes 303 bytes, rounded up to a stride of 304; at 50 rows
                // that is 15200 bytes.
                var bitmapSource = BitmapSource.Create(
                    src.Width,
                    src.Height,
                    96,
                    96,
                    PixelFormatTranslator[src.PixelFormat],
                    palette,
                    bitmapData.Scan0,
                    bitmapData.Stride * bitmapData.Height,
                    bitmapData.Stride);

                return bitmapSource;
            }
            finally
            {
                // Being in finally, the unlock also runs when Create or the format lookup throws.
                src.UnlockBits(bitmapData);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class IntToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negative values hide the element but keep its layout space, while zero and positive
            // values show it. A value that is not a boxed int throws on the cast.
            return (int)value < 0 ? Visibility.Hidden : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
