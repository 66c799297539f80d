namespace ClientExtensions
{
    /// <summary>
    /// Region names shared between the views that declare them and the modules that fill them.
    /// </summary>
    public static class RegionName
    {
        /// <summary>
        /// The two file manager panels of the files page, first panel first.
        /// </summary>
        public static readonly string[] FileManagerPanels = { "FileManagerFirstPanelRegion", "FileManagerSecondPanelRegion" };
    }
}
