/*
 * Extension methods that read or change a ScrollViewer's scroll state and then block on its
 * dispatcher, so callers see values after pending updates have run. Every call shares the empty
 * delegate and Render priority: invoking a no-op at that priority returns only after the
 * dispatcher has handled queued work at that priority or higher.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ClientExtensions.Helpers
{
  public static class ScrollViewerHelper
  {
    static readonly Action empty_delegate = delegate
    {
    };

    static DispatcherPriority dispatcher_priority = DispatcherPriority.Render;

    /// <summary>
    /// Returns ExtentHeight, the full height of the scrollable content rather than the viewport;
    /// 0.0 for a null viewer.
    /// </summary>
    public static double GetUpdatedActualHeight(this ScrollViewer scroll_viewer)
    {

      if (scroll_viewer == null) return 0.0;
      scroll_viewer.Dispatcher?.Invoke(dispatcher_priority, empty_delegate);
      return scroll_viewer.ExtentHeight;
    }


    public static double GetUpdatedVerticalOffset(this ScrollViewer scroll_viewer)
    {

      if (scroll_viewer == null) return 0.0;

      scroll_viewer.Dispatcher?.Invoke(dispatcher_priority, empty_delegate);
      return scroll_viewer.VerticalOffset;

    }

    public static void ScrollToVerticalOffsetAndUpdate(this ScrollViewer scroll_viewer, double offset)
    {

      scroll_viewer?.ScrollToVerticalOffset(offset);
      scroll_viewer?.Dispatcher?.Invoke(dispatcher_priority, empty_delegate);

    }

    public static void ScrollToEndAndUpdate(this ScrollViewer scroll_viewer)
    {

      scroll_viewer?.ScrollToEnd(); ;
      scroll_viewer?.Dispatcher?.Invoke(dispatcher_priority, empty_delegate);

    }

    public static void ScrollToTopAndUpdate(this ScrollViewer scroll_viewer)
    {

      scroll_viewer?.ScrollToTop(); ;
      scroll_viewer?.Dispatcher?.Invoke(dispatcher_priority, empty_delegate);

    }

    /// <summary>
    /// Scrolls so the element's vertical centre sits at the mouse's height in the viewer; Content
    /// must be an ItemsPresenter or the cast throws. Example: element top at 500 in the presenter,
    /// 40 high, mouse at y=120: the translated point is 380, offset 400, centre 520 shows at 120.
    /// </summary>
    public static void ScrollElementToMousePosition(this ScrollViewer scroll_viewer, System.Windows.FrameworkElement elem,
                                                      System.Windows.Input.MouseEventArgs e)
    {
      var itemsPresenter = (ItemsPresenter)scroll_viewer.Content;
      var currentOriginMenu = elem.TranslatePoint(new System.Windows.Point() - (System.Windows.Vector)e.GetPosition(scroll_viewer), itemsPresenter);
      scroll_viewer.ScrollToVerticalOffset(currentOriginMenu.Y + elem.ActualHeight / 2);
    }
  }
}
