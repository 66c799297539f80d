/*
 * Serves the bytes of one file id in three forms: preview, view-sized image and original. Each
 * form goes through the same read-through disk cache. A method first asks the shared
 * SmartFileCache instance for an entry under its own key and returns those bytes on a hit. On a
 * miss it downloads from the file server proxy, writes the bytes into a new cache entry and
 * returns them. The key prefixes keep the three forms of one id apart: for id 42 the entries are
 * pv_42, v_42 and 42. Only the original arrives compressed and is unpacked while being cached.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GarleRos.Proxy;
using Extensions;
using Extensions.CommonTypes;
using static GarleRos.Caches.SmartFileCache;

namespace GarleRos.BLL
{
    internal sealed class ImageViewerBll
    {
        #region Поля

        /// <summary>
        /// Source of bytes on a cache miss; supplied by the caller and never replaced.
        /// </summary>
        private readonly FileServerProxy file_server_proxy;

        #endregion

        #region Конструктор

        public ImageViewerBll(FileServerProxy file_server_proxy)
        {
            this.file_server_proxy = file_server_proxy;
        }

        #endregion

        #region Методы

        public async Task<byte[]> GetImagePreviewAsync(int id_file, CancellationToken local_cancel_token)
        {
            byte[] result;

            // A null stream means there is no cached entry under this key; the using block
            // disposes whichever stream was obtained.
            using (var file_stream = Instance.GetFileOrDefault($"pv_{id_file}"))
            {
                if (file_stream != null)
                {
                    // Reads the whole entry in one call, sizing the buffer from the stream length.
                    result = new byte[file_stream.Length];
                    await file_stream.ReadAsync(result, 0, result.Length, local_cancel_token);
                }
                else
                {
                    result = await file_server_proxy.GetImagePreviewAsync(id_file,
                                 local_cancel_token);
                    using (var temp_file_stream = Instance.CreateFile($"pv_{id_file}"))
                    {
                        await temp_file_stream.WriteAsync(result, 0, result.Length, local_cancel_token);
                        // Set only after the awaited write has completed, so a write that throws
                        // or is cancelled never reaches this flag.
                        temp_file_stream.IsSync = true;
                    }
                }
            }

            return result;
        }

        public async Task<byte[]> GetImageAsync(int id_file, CancellationToken local_cancel_token)
        {
            byte[] result;

            using (var file_stream = Instance.GetFileOrDefault($"v_{id_file}"))
            {
                if (file_stream != null)
                {
                    result = new byte[file_stream.Length];
                    await file_stream.ReadAsync(result, 0, result.Length, local_cancel_token);
                }
                else
                {
                    result = await file_server_proxy.GetImageAsync(id_file,
                                 local_cancel_token);
                    using (var temp_file_stream = Instance.CreateFile($"v_{id_file}"))
                    {
                        await temp_file_stream.WriteAsync(result, 0, result.Length, local_cancel_token);
                        temp_file_stream.IsSync = true;
                    }
                }
            }

            return result;
        }

        public async Task<byte[]> GetOriginalImageAsync(int id_file, CancellationToken local_cancel_token)
        {
            byte[] result;

            using (var file_stream = Instance.GetFileOrDefault($"{id_file}"))
            {
                if (file_stream != null)
                {
                    result = new byte[file_stream.Length];
                    await file_stream.ReadAsync(result, 0, result.Length, local_cancel_token);
                }
                else
                {
                    result = await file_server_proxy.GetOriginalImageAsync(id_file,
                                 local_cancel_token);
                    // The downloaded bytes are compressed; they are unpacked straight into the
                    // cache entry, and the result array is then replaced with the unpacked
                    // content.
                    using (var zip_memory_stream = new System.IO.MemoryStream(result))
                    {
                        using (var temp_file_stream = Instance.CreateFile($"{id_file}"))
                        {
                            await IOClass.DecompressAsync(zip_memory_stream, temp_file_stream, local_cancel_token);
                            temp_file_stream.IsSync = true;

                            // Decompression leaves the position at the end of the entry; without
                            // rewinding, the read below would return no bytes.
                            temp_file_stream.Position = 0;
                            result = new byte[temp_file_stream.Length];
                            await temp_file_stream.ReadAsync(result, 0, result.Length, local_cancel_token);
                        }
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
