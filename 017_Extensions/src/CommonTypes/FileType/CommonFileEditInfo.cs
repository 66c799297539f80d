/*
 * Bundles the result of an edit: the user who made it, the resulting file system entry, and the id
 * of the previous file if there is one. The user and the entry are required, and all three values
 * are read-only after construction.
 */
using System;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.CommonTypes.FileType
{
    /// <summary>
    /// Получаем когда выполняем функцию SET
    /// </summary>
    [Serializable]
    public class CommonFileEditInfo
    {
        private readonly CommonUser edit_user;
        private readonly CommonFileSystemEntry file_system_entry;
        private readonly int? id_previous_file;

        public CommonFileEditInfo(CommonUser edit_user, CommonFileSystemEntry file_system_entry, int? id_previous_file)
        {
            this.edit_user = edit_user ?? throw new ArgumentNullException(nameof(edit_user));
            this.file_system_entry = file_system_entry ?? throw new ArgumentNullException(nameof(file_system_entry));
            // May be null and is stored without any check.
            this.id_previous_file = id_previous_file;
        }

        public CommonUser EditUser => edit_user;

        public CommonFileSystemEntry FileSystemEntry => file_system_entry;

        public int? IdPreviousFile => id_previous_file;

        /// <summary>
        /// Leaves IdPreviousFile out of the text; the user and the entry print through their own
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(edit_user)}: {edit_user}, {nameof(file_system_entry)}: {file_system_entry}";
        }
    }
}
