/*
 * Lets XAML mark an element so that clicking it closes a popup. Setting HideOnClick to true
 * subscribes a shared static handler to the element's click or left-button press, and setting it
 * to false removes that handler. Each handler calls HidePopup, which closes the Popup returned by
 * FindVisualElementHelper.GetPopup.
 */
using ClientExtensions.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ClientUserControls.Behaviors
{
    public sealed class ButtonPopupControlBehavior
    {
        public static readonly DependencyProperty HideOnClickProperty = DependencyProperty.RegisterAttached("HideOnClick", typeof(bool), typeof(ButtonPopupControlBehavior),
            new PropertyMetadata(false, (dependency_object, e) =>
            {
                if (e.NewValue is bool v)
                {
                    if (v == true)
                    {
                        // Buttons use Click because ButtonBase marks the left mouse press as
                        // handled, so a plain MouseLeftButtonDown handler would not run. Any other
                        // element must be a UIElement, or the cast throws.
                        if (dependency_object is Button btn)
                            btn.Click += Button_Click;
                        else
                            ((UIElement)dependency_object).MouseLeftButtonDown += MouseLeftButtonDown;
                    }
                    else
                    {
                        if (dependency_object is Button btn)
                            btn.Click -= Button_Click;
                        else
                            ((UIElement)dependency_object).MouseLeftButtonDown -= MouseLeftButtonDown;
                    }
                }
            }));
        public static bool GetHideOnClick(DependencyObject dp)
        {
            return (bool)dp.GetValue(HideOnClickProperty);
        }
        public static void SetHideOnClick(DependencyObject dp, bool value)
        {
            dp.SetValue(HideOnClickProperty, value);
        }

        private static void Button_Click(object sender, RoutedEventArgs e)
        {
            HidePopup();
        }

        private static void MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HidePopup();
        }

        /// <summary>
        /// The popup is not taken from the sender, so the one closed is whatever the helper
        /// returns; if it returns null, nothing happens.
        /// </summary>
        private static void HidePopup()
        {
            Popup popup = FindVisualElementHelper.GetPopup();
            if (popup != null)
            {
                popup.IsOpen = false;
            }
        }
    }
}
