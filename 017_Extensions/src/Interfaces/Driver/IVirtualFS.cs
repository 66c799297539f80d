/*
 * Contract for a virtual file system backend. Callers query entries and create or open files as
 * streams, then flush, move, delete and close them. Results come back as VFSResult codes, and
 * access is given as VFSFileAccess flags.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Extensions.Enums.BackEnd;

namespace Extensions.Interfaces.Driver
{
    /// <summary>
    /// The interface is disposable, so its owner must dispose the implementation when finished with
    /// it.
    /// </summary>
    public interface IVirtualFS : IDisposable
    {
        (string VolumeLabel, string FileSystemName) GetVolumeInformation();
        bool ExistEntry(string path_file);
        bool IsDirectory(string path_file);
        /// <summary>
        /// Returns a VFSResult code that callers compare with Success.
        /// </summary>
        VFSResult CreateDirectory(string path_file, FileAttributes file_attributes, int info_process_id);

        (VFSResult Result, Stream Stream, int? IdDescriptor) CreateFile(string path_file,
            VFSFileAccess file_access, FileShare share,
            FileAttributes file_attributes, int info_process_id, FileMode file_mode);

        (VFSResult Result, Stream Stream, int? IdDescriptor) OpenFile(string path_file,
            VFSFileAccess file_access, FileShare share,
            int info_process_id, FileMode file_mode, Func<int, bool> reset_timeout);

        (VFSResult Result, Stream Stream, int? IdDescriptor) AppendFile(string path_file,
            VFSFileAccess file_access, FileShare share,
            int info_process_id, FileMode file_mode, Func<int, bool> reset_timeout);

        (DateTime CreationTime, DateTime LastAccessTime, DateTime LastWriteTime, long Length, FileAttributes file_attributes) GetEntryInformation(string path_file);
        List<(string Name, DateTime CreationTime, DateTime LastAccessTime, DateTime LastWriteTime, long Length, FileAttributes file_attributes)> FindFiles(string path_file, int info_process_id);
        VFSResult SetEntryAttributes(string path_file, FileAttributes attributes);
        VFSResult SetEntryTime(string path_file, DateTime? creation_time, DateTime? last_access_time, DateTime? last_write_time);
        /// <summary>
        /// Open, create and append return a nullable descriptor id, but FlushFile and EntryClosed
        /// take a plain int, so a null must be handled before those calls. DeleteEntry,
        /// CanDeleteEntry and MoveEntry accept the id as nullable.
        /// </summary>
        void DeleteEntry(string path_file, int? id_descriptor);
        /// <summary>
        /// CanDeleteEntry reports a VFSResult while DeleteEntry returns nothing, so a caller that
        /// needs the reason for a refusal asks here first.
        /// </summary>
        VFSResult CanDeleteEntry(string path_file, int? id_descriptor);
        VFSResult MoveEntry(string old_path, string new_path, bool replace, int? id_descriptor);
        void FlushFile(string path_file, Stream stream, int id_descriptor, Func<int, bool> reset_timeout);
        void EntryClosed(string path_file, int id_descriptor);
    }
}
