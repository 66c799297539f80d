using System.Threading;
using System.Threading.Tasks;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Images are read through the local pipe service, which keeps them in its file cache.
    /// </summary>
    public sealed class ImageViewerLogic : IImageViewerLogic
    {
        public Task<byte[]> GetImagePreviewAsync(int id_file, CancellationToken cancellation_token) =>
            CoreLogicFactory.Services.GetImagePreviewAsync(id_file, cancellation_token);

        public Task<byte[]> GetImageAsync(int id_file, CancellationToken cancellation_token) => CoreLogicFactory.Services.GetImageAsync(id_file, cancellation_token);

        public Task<byte[]> GetOriginalImageAsync(int id_file, CancellationToken cancellation_token) =>
            CoreLogicFactory.Services.GetOriginalImageAsync(id_file, cancellation_token);
    }
}
