// Stands in for the TurboJpegWrapper package (libjpeg-turbo); here the JPEG is encoded through System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace TurboJpegWrapper
{
    /// <summary>
    /// Chroma subsampling of the output. The System.Drawing encoder always writes 4:2:0.
    /// </summary>
    public enum TJSubsamplingOption
    {
        Chrominance420 = 2
    }

    /// <summary>
    /// Encoder flags. FASTDCT only asks for speed; System.Drawing has a single DCT, so it changes nothing.
    /// </summary>
    [Flags]
    public enum TJFlags
    {
        None = 0,
        FASTDCT = 2048
    }

    /// <summary>
    /// Failure of the JPEG encoder.
    /// </summary>
    public class TJException : Exception
    {
        public TJException(string message, Exception inner_exception) : base(message, inner_exception) { }
    }

    /// <summary>
    /// Compresses bitmaps to JPEG byte arrays.
    /// </summary>
    public sealed class TJCompressor : IDisposable
    {
        private bool is_disposed;

        /// <summary>
        /// Encodes the bitmap as JPEG with the given quality (1..100, 100 is best).
        /// </summary>
        /// <exception cref="ObjectDisposedException">The compressor was disposed.</exception>
        /// <exception cref="TJException">The image could not be encoded.</exception>
        public byte[] Compress(Bitmap src_image, TJSubsamplingOption subsampling, int quality, TJFlags flags)
        {
            if (is_disposed) throw new ObjectDisposedException(nameof(TJCompressor));
            if (src_image == null) throw new ArgumentNullException(nameof(src_image));
            if (quality < 1 || quality > 100) throw new TJException($"Quality {quality} is outside 1..100", null);

            ImageCodecInfo jpeg_codec = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);
            try
            {
                using (var parameters = new EncoderParameters(1))
                using (var output = new MemoryStream())
                {
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                    src_image.Save(output, jpeg_codec, parameters);
                    return output.ToArray();
                }
            }
            catch (Exception e) when (e is System.Runtime.InteropServices.ExternalException || e is ArgumentException)
            {
                throw new TJException(e.Message, e);
            }
        }

        public void Dispose()
        {
            is_disposed = true;
        }
    }
}
