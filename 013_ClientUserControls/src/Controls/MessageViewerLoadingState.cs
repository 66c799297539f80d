namespace ClientUserControls.Controls
{
    /// <summary>
    /// What MessageViewerControl asks its LoadCommand to load, or that it waits (Idle).
    /// </summary>
    public enum MessageViewerLoadingState
    {
        FirstLoad,
        Idle,
        LoadingOld,
        LoadingNew
    }
}
