/*
 * Fetches an image file by id_file as raw bytes in three variants, preview, image and original,
 * each cancellable.
 */
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.MainServer
{
    public interface IImageViewerLogic
    {
        Task<byte[]> GetImagePreviewAsync(int id_file, System.Threading.CancellationToken cancellation_token);
        Task<byte[]> GetImageAsync(int id_file, System.Threading.CancellationToken cancellation_token);
        Task<byte[]> GetOriginalImageAsync(int id_file, System.Threading.CancellationToken cancellation_token);
    }
}
