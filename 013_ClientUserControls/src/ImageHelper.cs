using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ClientUserControls
{
    /// <summary>
    /// Turns image bytes into frozen bitmaps the views can show from any thread, encodes bitmaps as
    /// JPEG, and renders a control to a picture.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Decodes the bytes; a positive decode_pixel_width decodes a smaller copy of that width
        /// (a preview), keeping the proportions.
        /// </summary>
        public static BitmapImage ToBitmapImage(byte[] bytes, int decode_pixel_width = 0)
        {
            if (bytes is null || bytes.Length == 0) return null;

            var image = new BitmapImage();
            using (var stream = new MemoryStream(bytes))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                if (decode_pixel_width > 0) image.DecodePixelWidth = decode_pixel_width;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        /// <summary>
        /// JPEG bytes of the bitmap at the given quality (1-100).
        /// </summary>
        public static byte[] ConvertToJpgBytes(BitmapSource source, int quality)
        {
            if (source is null) return null;

            var encoder = new JpegBitmapEncoder { QualityLevel = Math.Max(1, Math.Min(100, quality)) };
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Lays the control out at its desired size and takes a picture of it.
        /// </summary>
        public static BitmapImage GetImageFromControl(FrameworkElement control)
        {
            if (control is null) throw new ArgumentNullException(nameof(control));

            control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            control.Arrange(new Rect(control.DesiredSize));
            control.UpdateLayout();

            int width = Math.Max(1, (int)Math.Ceiling(control.ActualWidth));
            int height = Math.Max(1, (int)Math.Ceiling(control.ActualHeight));
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(control);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return ToBitmapImage(stream.ToArray());
            }
        }
    }
}
