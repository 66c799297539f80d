using System;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.FileType
{
    /// <summary>
    /// Result of a flush: file id with its server status.
    /// </summary>
    [Serializable]
    public sealed class CommonFlushResult
    {
        /// <summary>
        /// Айди файла
        /// </summary>
        private readonly int id_file;

        /// <summary>
        /// Статус файла на сервере
        /// </summary>
        private readonly FileServerStatus file_server_status;

        public CommonFlushResult(int id_file, FileServerStatus file_server_status)
        {
            this.id_file = id_file;
            this.file_server_status = file_server_status;
        }

        /// <summary>
        /// Айди файла
        /// </summary>
        public int IdFile => id_file;

        /// <summary>
        /// Статус файла на сервере
        /// </summary>
        public FileServerStatus FileServerStatus => file_server_status;

        public override string ToString()
        {
            return $"{nameof(CommonFlushResult)} {nameof(IdFile)}: {IdFile} {nameof(FileServerStatus)}: {FileServerStatus}";
        }
    }
}
