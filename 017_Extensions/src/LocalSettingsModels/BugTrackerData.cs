using Extensions.CommonTypes.LicenseType;
using LiteDB;
using System;

namespace Extensions.LocalSettingsModels
{
    /// <summary>
    /// Запись пользователя в баг треккере
    /// </summary>
    public sealed class BugTrackerData
    {
        /// <summary>
        /// Record key in the local database; plain auto-properties with no checks.
        /// </summary>
        public int Id { get; set; }
        public bool InTheWork { set; get; }
        public DateTime LastEventDateTime { set; get; }
    }
}
