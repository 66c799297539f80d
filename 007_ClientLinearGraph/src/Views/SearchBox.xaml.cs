/*
 * Hosts the search box control; an element whose mouse-down event is wired here takes keyboard
 * focus when clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClientLinearGraph.Views
{
    /// <summary>
    /// SearchBox.xaml 的交互逻辑
    /// </summary>
    public partial class SearchBox : UserControl
    {
        public SearchBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A sender that is not a FrameworkElement is silently ignored.
        /// </summary>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as FrameworkElement)?.Focus();
        }
    }
}
