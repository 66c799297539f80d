/*
 * Carries the bytes of an update file together with its release notes and the client and service
 * versions it is for. All four values are required and read-only.
 */
using System;

namespace Extensions.CommonTypes.FileType
{
    [Serializable]
    public class CommonUpdatePack
    {
        /// <summary>
        /// The array reference is stored and returned as is, so changes made to its contents
        /// through UpdateFileBytes are seen by every holder of this object.
        /// </summary>
        private readonly byte[] update_file_bytes;
        private readonly string release_notes;
        private readonly Version client_version;
        private readonly Version service_version;

        public CommonUpdatePack(byte[] update_file_bytes, string release_notes, Version client_version, Version service_version)
        {
            // Every argument must be non-null, but an empty byte array or an empty notes string is
            // accepted.
            this.update_file_bytes = update_file_bytes ?? throw new ArgumentNullException(nameof(update_file_bytes));
            this.release_notes = release_notes ?? throw new ArgumentNullException(nameof(release_notes));
            this.client_version = client_version ?? throw new ArgumentNullException(nameof(client_version));
            this.service_version = service_version ?? throw new ArgumentNullException(nameof(service_version));
        }

        /// <summary>
        /// Файл обновления
        /// </summary>
        public byte[] UpdateFileBytes => update_file_bytes;

        /// <summary>
        /// Заметки к обновлению
        /// </summary>
        public string ReleaseNotes => release_notes;

        /// <summary>
        /// Версия клиента
        /// </summary>
        public Version ClientVersion => client_version;

        /// <summary>
        /// Версия сервиса
        /// </summary>
        public Version ServiceVersion => service_version;

        /// <summary>
        /// Leaves the byte payload out of the text.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(client_version)}: {client_version}, {nameof(service_version)}: {service_version}, {nameof(release_notes)}: {release_notes}";
        }
    }
}
