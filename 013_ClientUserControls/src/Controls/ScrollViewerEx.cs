using System.Windows.Controls;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// The scroll viewer of ListBoxEx's template, which ListBoxEx finds by type to turn the mouse
    /// wheel into horizontal scrolling.
    /// </summary>
    public class ScrollViewerEx : ScrollViewer
    {
    }
}
