// Stands in for WpfAnimatedGif: the ImageBehavior.AnimatedSource attached property. It shows the image, and a
// GIF with several frames plays them (composed on the logical screen, with their delays), looping forever.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static readonly DependencyProperty AnimatedSourceProperty = DependencyProperty.RegisterAttached(
            "AnimatedSource", typeof(ImageSource), typeof(ImageBehavior), new PropertyMetadata(null, OnAnimatedSourceChanged));

        public static void SetAnimatedSource(Image obj, ImageSource value) => obj.SetValue(AnimatedSourceProperty, value);

        private static void OnAnimatedSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Image image)) return;
            image.BeginAnimation(Image.SourceProperty, null);
            image.Source = e.NewValue as ImageSource;
            BitmapDecoder decoder = GetDecoder(e.NewValue as BitmapSource);
            if (decoder is GifBitmapDecoder && decoder.Frames.Count > 1)
                image.BeginAnimation(Image.SourceProperty, CreateAnimation(decoder));
        }

        private static BitmapDecoder GetDecoder(BitmapSource source)
        {
            if (source is BitmapFrame frame) return frame.Decoder;
            Uri uri = (source as BitmapImage)?.UriSource;
            if (uri == null) return null;
            if (!uri.IsAbsoluteUri && ((BitmapImage)source).BaseUri != null) uri = new Uri(((BitmapImage)source).BaseUri, uri);
            return BitmapDecoder.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }

        private static ObjectAnimationUsingKeyFrames CreateAnimation(BitmapDecoder decoder)
        {
            BitmapFrame first = decoder.Frames[0];
            int width = Query(decoder.Metadata as BitmapMetadata, "/logscrdesc/Width", first.PixelWidth);
            int height = Query(decoder.Metadata as BitmapMetadata, "/logscrdesc/Height", first.PixelHeight);
            var full = new Rect(0, 0, width, height);
            // Loops forever whatever the file says; WpfAnimatedGif by default takes the repeat
            // count from the GIF itself and only loops forever when the file asks for it.
            var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
            var time = TimeSpan.Zero;
            BitmapSource background = null;
            foreach (BitmapFrame frame in decoder.Frames)
            {
                var metadata = frame.Metadata as BitmapMetadata;
                var rect = new Rect(Query(metadata, "/imgdesc/Left", 0), Query(metadata, "/imgdesc/Top", 0), frame.PixelWidth, frame.PixelHeight);
                BitmapSource composed = Compose(background, frame, rect, full, null);
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(composed, KeyTime.FromTimeSpan(time)));
                int delay = Query(metadata, "/grctlext/Delay", 10);
                time += TimeSpan.FromMilliseconds((delay <= 0 ? 10 : delay) * 10);
                // Disposal 2 clears the frame's area for the next frame, 3 restores what was before it.
                switch (Query(metadata, "/grctlext/Disposal", 0))
                {
                    case 2: background = Compose(composed, null, rect, full, new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(full), new RectangleGeometry(rect))); break;
                    case 3: break;
                    default: background = composed; break;
                }
            }
            animation.Duration = time;
            animation.Freeze();
            return animation;
        }

        private static BitmapSource Compose(BitmapSource under, BitmapSource frame, Rect rect, Rect full, Geometry clip)
        {
            var visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                if (clip != null) dc.PushClip(clip);
                if (under != null) dc.DrawImage(under, full);
                if (clip != null) dc.Pop();
                if (frame != null) dc.DrawImage(frame, rect);
            }
            var bitmap = new RenderTargetBitmap((int)full.Width, (int)full.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        private static int Query(BitmapMetadata metadata, string query, int fallback)
        {
            try
            {
                object value = metadata?.GetQuery(query);
                return value == null ? fallback : Convert.ToInt32(value);
            }
            catch (NotSupportedException)
            {
                return fallback;
            }
        }
    }
}
