/*
 * Turns a CommonFileSystemEntry and its whole subtree into entries of this derived type. Each
 * entry also carries the users that have it open, a parent id and a project id. The constructor
 * copies every base value from the source, then converts each child recursively. Children must
 * therefore be read through CommonFileSystemEntriesFileManager, because the inherited
 * CommonFileSystemEntries getter throws here. OpenUsers, IdParrent and IdProject start as null and
 * are filled in only through their setters.
 */
using System;
using System.Linq;
using Extensions.AbstractClasses;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.FileType
{
    [Serializable]
    public class CommonFileSystemEntryFileManager : CommonFileSystemEntry
    {
        /// <summary>
        /// Pairs a user id with a VFSFileAccess value; both are fixed at construction.
        /// </summary>
        [Serializable]
        public class OpenUsersC
        {
            private readonly int id_user;
            private readonly VFSFileAccess vfs_file_access;

            public OpenUsersC(int id_user, VFSFileAccess vfs_file_access)
            {
                this.id_user = id_user;
                this.vfs_file_access = vfs_file_access;
            }

            public int IdUser => id_user;

            public VFSFileAccess VFSFileAccess => vfs_file_access;
        }

        private OpenUsersC[] open_users;
        private readonly CommonFileSystemEntryFileManager[] file_system_entry_file_manager;
        private int? id_parrent;
        private int? id_project;

        /// <summary>
        /// Passes null as the base child array because the children are kept in the derived array
        /// instead; all other base values are copied one by one from the source.
        /// </summary>
        public CommonFileSystemEntryFileManager(CommonFileSystemEntry file_system_entry) : base(file_system_entry.FullPath
            , file_system_entry.Readonly, null, file_system_entry.Name, file_system_entry.Id, file_system_entry.IsDirectory,
            file_system_entry.EditDateTime, file_system_entry.CreationDateTime, file_system_entry.LastAccessTime,
            file_system_entry.FileAttributes, file_system_entry.Md5, file_system_entry.Crc32C, file_system_entry.FileSize, file_system_entry.IdDescriptor)
        {
            if (file_system_entry == null) throw new ArgumentNullException(nameof(file_system_entry));

            // If the source has no children, the derived array stays null. The source is read
            // through its CommonFileSystemEntries getter, so passing an instance of this type as
            // the source throws InvalidOperationException from that getter.
            if(file_system_entry.CommonFileSystemEntries != null)
            file_system_entry_file_manager = file_system_entry.CommonFileSystemEntries.Select(entry => new CommonFileSystemEntryFileManager(entry)).ToArray();
        }

        public OpenUsersC[] OpenUsers
        {
            get { return this.open_users; }
            set { this.open_users = value; }
        }

        /// <summary>
        /// Входные данные не поддерживаются, прочтите атрибут
        /// </summary>
        public override CommonFileSystemEntry[] CommonFileSystemEntries
        {
            // Always throws, so code that reads children through the base type fails for these
            // instances.
            get
            {
                throw new InvalidOperationException(
                    "Не поддерживается, используйте свойство CommonFileSystemEntriesFileManager");
            }
        }

        /// <summary>
        /// Используется именно это свойство для взятия данных, а сандартный атрибут CommonFileSystemEntries перестал работать
        /// </summary>
        public CommonFileSystemEntryFileManager[] CommonFileSystemEntriesFileManager
        {
            get
            {
                // Holds the recursively converted children, or null when the source had none.
                return this.file_system_entry_file_manager;
            }
        }

        public int? IdParrent
        {
            get { return this.id_parrent; }
            set { this.id_parrent = value; }
        }

        public int? IdProject
        {
            get { return this.id_project; }
            set { this.id_project = value; }
        }
    }
}
