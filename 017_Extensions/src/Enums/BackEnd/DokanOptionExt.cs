using System;

namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Every member except FixedDrive is a single bit, so options combine with |, for example
    /// DebugMode | StderrOutput = 3.
    /// </summary>
    [Flags]
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once UnusedType.Global
    public enum DokanOptionExt
    {
        /// <summary>ConfigurableFixedDrive window message only.</summary>
        FixedDrive = 0,

        /// <summary>Enable ouput debug message.</summary>
        DebugMode = 1,

        /// <summary>Enable ouput debug message to stderr.</summary>
        StderrOutput = 2,

        /// <summary>Use alternate stream.</summary>
        AltStream = 4,

        /// <summary>Enable mount drive as write-protected.</summary>
        WriteProtection = 8,

        /// <summary>Use network drive.</summary>
        NetworkDrive = 16,

        /// <summary>ConfigurableRemovableDrive window message only.</summary>
        RemovableDrive = 32,

        /// <summary>ConfigurableMountManager window message only.</summary>
        MountManager = 64,

        /// <summary>ConfigurableCurrentSession window message only.</summary>
        CurrentSession = 128,

        /// <summary>Enable Lockfile/Unlockfile operations. Otherwise Dokan will take care of it</summary>
        UserModeLock = 256,

        /// <summary>Enable Notification API</summary>
        EnableNotificationAPI = 512,

        /// <summary>Disable oplock, works only together with UserModeLock</summary>
        DisableOplocks = 1024,

        /// <summary>Enable FCB garbage collection. Default is on</summary>
        EnableFCBGC = 2048,
    }
}
