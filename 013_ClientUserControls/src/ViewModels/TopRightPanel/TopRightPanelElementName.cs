namespace ClientUserControls.ViewModels.TopRightPanel
{
    /// <summary>
    /// Navigation names of the elements of the top right panel region.
    /// </summary>
    public enum TopRightPanelElementName
    {
        NotificationCenter
    }
}
