/*
 * Describes one node of a file tree: its path, name, read-only and directory flags, three
 * timestamps, attributes, checksums, size and child nodes. The constructor fixes every value
 * except the descriptor id, which has a setter. Root builds the top node around a given array of
 * children. Timestamps are stored as passed and are exposed both raw and converted to local time.
 * CommonFileSystemEntries is virtual, so a derived type can change how children are read.
 */
using System;
using System.IO;

namespace Extensions.CommonTypes.FileType
{
    /// <summary>
    /// Общий класс для файлов VFS
    /// </summary>
    [Serializable]
    public class CommonFileSystemEntry
    {
        private readonly string full_path_s;

        private readonly bool readonly_b;

        /// <summary>
        /// Child entries; the constructor does not check this array, so it may be null.
        /// </summary>
        private readonly CommonFileSystemEntry[] common_file_system_entries;

        private readonly string name_s;

        private readonly int? id;

        private readonly bool is_directory;

        private readonly DateTime edit_date_time;

        private readonly DateTime creation_date_time;

        private readonly DateTime last_access_time;

        /// <summary>
        /// Stored as given; Root passes FileAttributes.Directory here.
        /// </summary>
        private readonly FileAttributes file_attributes;

        private readonly string md5;

        private readonly long? crc32_c;

        private readonly long file_size;

        /// <summary>
        /// The only field without readonly, so IdDescriptor can change after construction.
        /// </summary>
        private int? id_descriptor;

        /// <summary>
        /// full_path_s and name_s must be non-null; every other value is stored unchecked. Dates
        /// that are not passed stay at DateTime's default value, md5, crc32_c and id_descriptor
        /// stay null, and the size stays 0.
        /// </summary>
        public CommonFileSystemEntry(string full_path_s, bool readonly_b, CommonFileSystemEntry[] common_file_system_entries,
            string name_s, int? id, bool is_directory, DateTime edit_date_time = default, DateTime creation_date_time = default,
            DateTime last_access_time = default, FileAttributes file_attributes = default, string md5 = null, long? crc32_c = null, long file_size = 0, int? id_descriptor = null)
        {
            // A null path throws ArgumentNullException before the name is checked.
            this.full_path_s = full_path_s ?? throw new ArgumentNullException(nameof(full_path_s));
            this.readonly_b = readonly_b;
            this.common_file_system_entries = common_file_system_entries;
            this.name_s = name_s ?? throw new ArgumentNullException(nameof(name_s));
            this.id = id;
            this.is_directory = is_directory;
            this.edit_date_time = edit_date_time;
            this.creation_date_time = creation_date_time;
            this.last_access_time = last_access_time;
            this.file_attributes = file_attributes;
            this.md5 = md5;
            this.crc32_c = crc32_c;
            this.file_size = file_size;
            this.id_descriptor = id_descriptor;
        }

        /// <summary>
        /// Корень системы
        /// </summary>
        public static CommonFileSystemEntry Root(CommonFileSystemEntry[] common_file_system_entries)
        {
            // Unlike the constructor, Root requires a non-null children array; an empty array is
            // accepted.
            if (common_file_system_entries == null) throw new ArgumentNullException(nameof(common_file_system_entries));

            // Read once, so the edit, creation and access times of the root are identical and of
            // UTC kind.
            var utcnow = DateTime.UtcNow;
            // The root gets the path "\\" (a single backslash), an empty name, no id, the
            // read-only and directory flags, the Directory attribute, an empty MD5, zero CRC32C
            // and size, and no descriptor.
            return new CommonFileSystemEntry("\\", true, common_file_system_entries, string.Empty, null, true,
                utcnow, utcnow, utcnow, FileAttributes.Directory, string.Empty, 0, 0, null);
        }

        public override string ToString()
        {
            // The text starts with "CommonFileSystemEntries", taken from the property name,
            // followed by the id and the full path; a null id prints as empty.
            return $"{nameof(CommonFileSystemEntries)} id: {id} path: {full_path_s}";
        }

        /// <summary>
        /// Полный путь файла
        /// </summary>
        public string FullPath => full_path_s;

        /// <summary>
        /// Только для чтения
        /// </summary>
        public bool Readonly => readonly_b;

        /// <summary>
        /// Вложенные файлы
        /// </summary>
        public virtual CommonFileSystemEntry[] CommonFileSystemEntries => common_file_system_entries;

        /// <summary>
        /// Имя файла
        /// </summary>
        public string Name => name_s;

        /// <summary>
        /// Идентификатор
        /// </summary>
        public int? Id => id;

        /// <summary>
        /// Папка или файл
        /// </summary>
        public bool IsDirectory => is_directory;

        /// <summary>
        /// Дата редактирования в локальном времени
        /// </summary>
        public DateTime EditDateTimeLocal => edit_date_time.ToLocalTime();

        /// <summary>
        /// Дата создания в локальном времени
        /// </summary>
        public DateTime CreationDateTimeLocal => creation_date_time.ToLocalTime();

        /// <summary>
        /// Дата последнего доступа в локальном времени
        /// </summary>
        public DateTime LastAccessTimeLocal => last_access_time.ToLocalTime();

        /// <summary>
        /// Атрибуты файла
        /// </summary>
        public FileAttributes FileAttributes => file_attributes;

        /// <summary>
        /// Md5
        /// </summary>
        public string Md5 => md5;

        /// <summary>
        /// CRC32C
        /// </summary>
        public long? Crc32C => crc32_c;

        /// <summary>
        /// Размер файла
        /// </summary>
        public long FileSize => file_size;

        /// <summary>
        /// Идентификатор дескриптора файла
        /// </summary>
        public int? IdDescriptor
        {
            get
            {
                return this.id_descriptor;
            }
            // Stores any value, including null, with no check.
            set
            {
                this.id_descriptor = value;
            }
        }

        /// <summary>
        /// Дата редактирования
        /// </summary>
        public DateTime EditDateTime => edit_date_time;

        /// <summary>
        /// Дата создания
        /// </summary>
        public DateTime CreationDateTime => creation_date_time;

        /// <summary>
        /// Дата последнего доступа
        /// </summary>
        public DateTime LastAccessTime => last_access_time;
    }
}
