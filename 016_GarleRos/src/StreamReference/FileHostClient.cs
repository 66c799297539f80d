// Client of the file server contract IFileHost (an outside host); only the calls FileServerProxy makes.
namespace GarleRos.ServerReference
{
    /// <summary>
    /// Makes the debugger step over these one-line forwarding wrappers.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FileHostClient : System.ServiceModel.ClientBase<IFileHost>
    {
        /// <summary>
        /// The caller supplies the binding and address, so no named endpoint from configuration is
        /// used.
        /// </summary>
        public FileHostClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> GetFileSystemEntryAsync(string path_s, System.Guid token)
        {
            // Every method forwards to the channel unchanged. Server faults surface when the
            // returned task is awaited, and a faulted client cannot be reused, so a new instance
            // is then needed.
            return Channel.GetFileSystemEntryAsync(path_s, token);
        }

        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> GetFileSystemEntryByIdAsync(int id_file, System.Guid token)
        {
            return Channel.GetFileSystemEntryByIdAsync(id_file, token);
        }

        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> CreateDirectoryAsync(string full_path_s, System.IO.FileAttributes file_attributes, System.Guid token)
        {
            return Channel.CreateDirectoryAsync(full_path_s, file_attributes, token);
        }

        /// <summary>
        /// Nullable arguments are passed through as they are, null included; no defaults are filled
        /// in here.
        /// </summary>
        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> SetEntryAttributesAsync(string full_path_s, System.Nullable<System.IO.FileAttributes> file_attributes, System.Nullable<System.DateTime> creation_time, System.Nullable<System.DateTime> last_access_time, System.Nullable<System.DateTime> last_write_time, System.Guid token)
        {
            return Channel.SetEntryAttributesAsync(full_path_s, file_attributes, creation_time, last_access_time, last_write_time, token);
        }

        /// <summary>
        /// CanDeleteEntryAsync below takes the same arguments and returns a VFSResult instead of
        /// performing the deletion.
        /// </summary>
        public System.Threading.Tasks.Task DeleteEntryAsync(string full_path, System.Nullable<int> id_descriptor, System.Guid token)
        {
            return Channel.DeleteEntryAsync(full_path, id_descriptor, token);
        }

        public System.Threading.Tasks.Task<Extensions.Enums.BackEnd.VFSResult> CanDeleteEntryAsync(string full_path, System.Nullable<int> id_descriptor, System.Guid token)
        {
            return Channel.CanDeleteEntryAsync(full_path, id_descriptor, token);
        }

        public System.Threading.Tasks.Task<Extensions.Enums.BackEnd.VFSResult> MoveEntryAsync(string old_path, string new_path, bool replace, System.Nullable<int> id_descriptor, System.Guid token)
        {
            return Channel.MoveEntryAsync(old_path, new_path, replace, id_descriptor, token);
        }

        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> CreateFileAsync(string path_file_s, System.IO.FileAttributes file_attributes, Extensions.Enums.BackEnd.VFSFileAccess vfs_file_access, System.IO.FileShare share, System.IO.FileMode file_mode, System.Guid token)
        {
            return Channel.CreateFileAsync(path_file_s, file_attributes, vfs_file_access, share, file_mode, token);
        }

        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> OpenFileAsync(string path_file_s, Extensions.Enums.BackEnd.VFSFileAccess vfs_file_access, System.IO.FileShare share, System.IO.FileMode file_mode, System.Guid token)
        {
            return Channel.OpenFileAsync(path_file_s, vfs_file_access, share, file_mode, token);
        }

        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> CloseFileAsync(string path_file_s, int id_descriptor, System.Guid token)
        {
            return Channel.CloseFileAsync(path_file_s, id_descriptor, token);
        }

        /// <summary>
        /// Unlike the other calls here, this one sends no token.
        /// </summary>
        public System.Threading.Tasks.Task<long> GetFileZipSizeAsync(int id_file)
        {
            return Channel.GetFileZipSizeAsync(id_file);
        }

        /// <summary>
        /// Size and MD5 string are sent exactly as given; nothing is hashed or checked on this
        /// side.
        /// </summary>
        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFlushResult> FlushFileAsync(string path_file_s, long file_size, string md5, int id_descriptor, System.Guid token)
        {
            return Channel.FlushFileAsync(path_file_s, file_size, md5, id_descriptor, token);
        }

        /// <summary>
        /// Completes with no result; only a fault signals failure.
        /// </summary>
        public System.Threading.Tasks.Task ReceivedFileAsync(int id_file, long file_size, System.Guid token)
        {
            return Channel.ReceivedFileAsync(id_file, file_size, token);
        }

        /// <summary>
        /// The three image calls take the same arguments, and each returns the whole image as one
        /// byte array in a single response.
        /// </summary>
        public System.Threading.Tasks.Task<byte[]> GetImagePreviewAsync(int id_file, System.Guid token)
        {
            return Channel.GetImagePreviewAsync(id_file, token);
        }

        public System.Threading.Tasks.Task<byte[]> GetImageAsync(int id_file, System.Guid token)
        {
            return Channel.GetImageAsync(id_file, token);
        }

        public System.Threading.Tasks.Task<byte[]> GetOriginalImageAsync(int id_file, System.Guid token)
        {
            return Channel.GetOriginalImageAsync(id_file, token);
        }

        public System.Threading.Tasks.Task<Extensions.CommonTypes.RemoteCondition> GetRemoteConditionAsync(System.Guid token)
        {
            return Channel.GetRemoteConditionAsync(token);
        }

        public System.Threading.Tasks.Task SetUserViolationAsync(string type, string description, System.Guid token)
        {
            return Channel.SetUserViolationAsync(type, description, token);
        }

        public System.Threading.Tasks.Task<Extensions.CommonTypes.PeSign[]> GetPeSignAsync(System.Guid token)
        {
            return Channel.GetPeSignAsync(token);
        }
    }
}
