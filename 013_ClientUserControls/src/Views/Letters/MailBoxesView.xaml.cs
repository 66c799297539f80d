/*
 * Mailbox list view whose code-behind scrolls its list box on the mouse wheel itself and filters
 * the mailbox collection view by visibility.
 */
using System.Windows.Controls;
using System.Windows.Input;
using ClientUserControls.ViewModels.Letters;
using System.Windows.Data;
using ClientExtensions.Helpers;

namespace ClientUserControls.Views.Letters
{
    /// <summary>
    /// Interaction logic for MailBoxesView.xaml
    /// </summary>
    public partial class MailBoxesView : UserControl
    {
        /// <summary>
        /// Static and overwritten by each constructor, so every instance's wheel handler scrolls
        /// the newest view's list box.
        /// </summary>
        private static ListBox list_box;

        public MailBoxesView()
        {
            InitializeComponent();
            list_box = MailboxesListBox;
        }

        private void UIElement_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var AttachedScrollViewer = FindVisualElementHelper.GetDescendantByType(list_box, typeof(ScrollViewer)) as ScrollViewer;
            // A positive Delta (wheel turned away from the user) lowers the offset; a Delta of 120
            // moves offset 300 to 180.
            AttachedScrollViewer?.ScrollToVerticalOffset(AttachedScrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        private void MailboxesSource_OnFilter(object sender, FilterEventArgs e)
        {
            if (!(e.Item is MailboxViewModel item)) return;
            e.Accepted = item.IsVisible;
        }
    }
}
