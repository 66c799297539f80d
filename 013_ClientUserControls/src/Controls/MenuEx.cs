/*
 * Sealed Menu subclass that adds nothing, so it behaves as a plain Menu.
 */
namespace ClientUserControls.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public sealed class MenuEx : Menu
    {
        public MenuEx()
        {
        }
    }
}
