namespace ClientControlPanel
{
    /// <summary>Values the control panel's sections share.</summary>
    public static class ApplicationGlobalNames
    {
        /// <summary>Pause in typing, in milliseconds, after which a search runs.</summary>
        public const int UserSearchTriggeringInterval = 350;
    }
}
