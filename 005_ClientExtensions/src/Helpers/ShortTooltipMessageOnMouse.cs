/*
 * Shows a short text message in a popup at the mouse position and closes it when the timer-driven
 * interrupter calls ClosePopup, or when the user clicks elsewhere because StaysOpen is false. The
 * popup, border, text block and interrupter are shared static fields, so each CreateShortPopup
 * call replaces them and ClosePopup acts only on the most recently created popup.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using ClientExtensions.Helpers.Timers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;

namespace ClientExtensions.Helpers
{
  public static class ShortTooltipMessageOnMouse
  {
    private static ITimerActionInterrupter interrupter;
    private static Popup popup;
    private static System.Windows.Controls.Border border;
    private static System.Windows.Controls.TextBlock text_block;

    public static void CreateShortPopup(string text)
    {

      // The interrupter is created before the popup but started only after the popup is open, so
      // ClosePopup has a popup to close when it fires.
      interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(ClosePopup);

      

      text_block = new System.Windows.Controls.TextBlock
      {

        Text = text,
        FontSize = 14,
        Margin = new Thickness(2, 2, 2, 2),
        VerticalAlignment = VerticalAlignment.Center,
        TextAlignment = TextAlignment.Center,
        HorizontalAlignment = HorizontalAlignment.Center,
        Background = Brushes.Transparent
    };

      border = new System.Windows.Controls.Border
      {
        VerticalAlignment = VerticalAlignment.Stretch,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        BorderThickness = new Thickness(1, 1, 1, 1),
        BorderBrush = new SolidColorBrush(Colors.Gray),
        Background = new SolidColorBrush(Colors.WhiteSmoke),
        Child = text_block
      };

      popup = new Popup
      {
        IsOpen = true,
        Placement = PlacementMode.MousePoint,
        StaysOpen = false,
        AllowsTransparency = true,
        PopupAnimation = PopupAnimation.Fade,
        Child = border
      };

      interrupter.StartOrRestartTimer();

    }

    /// <summary>
    /// Stops the timer, hides the popup and clears every field, leaving the class ready for the
    /// next CreateShortPopup; the null checks let it run when nothing is open.
    /// </summary>
    private static void ClosePopup()
    {

      interrupter?.StopTimer();
      interrupter = null;
      
      if (popup != null)
      {
        popup.IsOpen = false;
      }

      text_block = null;
      border = null;
      popup = null;
    }
  }
}
