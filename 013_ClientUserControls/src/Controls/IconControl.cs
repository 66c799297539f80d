/*
 * Draws icons of IconType through IconBase, passing IconPackFactory.Create as the base's factory.
 */
using ClientExtensions;
using ClientExtensions.Types;
using ClientUserControls.AbstractClasses;
using System.Windows;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// Элемент отрисовки иконок
    /// </summary>
    public sealed class IconControl : IconBase<IconType>
    {
        static IconControl()
        {
            // WPF looks up a default style keyed on IconControl, not one for the base class.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IconControl),
                new FrameworkPropertyMetadata(typeof(IconControl)));
        }

        public IconControl() : base(IconPackFactory.Create)
        {
        }
    }
}
