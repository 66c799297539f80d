/*
 * Pairs a version with its release notes; both must be non-null, while empty notes are allowed.
 */
using System;

namespace Extensions.CommonTypes.FileType
{
    /// <summary>
    /// Версия сервиса обновлений
    /// </summary>
    [Serializable]
    public sealed class CommonVersionInfo
    {
        private readonly Version version;
        private readonly string release_notes;

        public CommonVersionInfo(Version version, string release_notes)
        {
            this.version = version ?? throw new ArgumentNullException(nameof(version));
            this.release_notes = release_notes ?? throw new ArgumentNullException(nameof(release_notes));
        }

        public string ReleaseNotes => release_notes;

        /// <summary>
        /// Версия клиента
        /// </summary>
        public Version ClientVersion => version;
    }
}
