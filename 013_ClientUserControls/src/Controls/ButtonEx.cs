using ClientExtensions.Types;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// A button that shows an icon of the icon pack before its content; code-behind swaps Icon and
    /// IconForeground to show the button's state (search / close, pinned / not).
    /// </summary>
    public class ButtonEx : Button
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon), typeof(IconType), typeof(ButtonEx), new PropertyMetadata(IconType.None));

        public static readonly DependencyProperty IconForegroundProperty = DependencyProperty.Register(
            nameof(IconForeground), typeof(Brush), typeof(ButtonEx), new PropertyMetadata(null));

        public IconType Icon
        {
            get => (IconType)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Brush of the icon; without one the icon takes the button's Foreground.
        /// </summary>
        public Brush IconForeground
        {
            get => (Brush)GetValue(IconForegroundProperty);
            set => SetValue(IconForegroundProperty, value);
        }
    }
}
