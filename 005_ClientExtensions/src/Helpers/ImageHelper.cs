using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ClientExtensions.Helpers
{
    /// <summary>
    /// Conversions between image bytes, bitmaps and rendered controls.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Decodes image bytes into a frozen bitmap; decode_width, when given, scales it down to that
        /// width in pixels. Null or empty bytes give null.
        /// </summary>
        public static BitmapImage ToBitmapImage(this byte[] bytes, int decode_width = 0)
        {
            if (bytes == null || bytes.Length == 0) return null;

            var image = new BitmapImage();
            using (var stream = new MemoryStream(bytes))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                if (decode_width > 0) image.DecodePixelWidth = decode_width;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        /// <summary>
        /// Encodes a bitmap as JPEG with the given quality (1..100).
        /// </summary>
        public static byte[] ConvertToJpgBytes(BitmapSource source, int quality)
        {
            if (source == null) return null;

            var encoder = new JpegBitmapEncoder { QualityLevel = System.Math.Max(1, System.Math.Min(100, quality)) };
            encoder.Frames.Add(BitmapFrame.Create(source));
            using var stream = new MemoryStream();
            encoder.Save(stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Lays the control out at its desired size and renders it into a PNG-backed bitmap.
        /// </summary>
        public static BitmapImage GetImageFromControl(FrameworkElement control)
        {
            if (control is null) throw new System.ArgumentNullException(nameof(control));

            control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            control.Arrange(new Rect(control.DesiredSize));
            control.UpdateLayout();

            var width = System.Math.Max(1, (int)System.Math.Ceiling(control.ActualWidth));
            var height = System.Math.Max(1, (int)System.Math.Ceiling(control.ActualHeight));

            var render = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            render.Render(control);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(render));
            using var stream = new MemoryStream();
            encoder.Save(stream);
            return ToBitmapImage(stream.ToArray());
        }
    }
}
