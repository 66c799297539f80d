using System.Windows.Controls;

namespace ClientUserControls.Views.MessageManager.MessageItem
{
    /// <summary>
    /// Defines separator message view.
    /// </summary>
    public partial class SeparatorMessageItemView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SeparatorMessageItemView"/> class.
        /// </summary>
        public SeparatorMessageItemView()
        {
            // The separator has no behaviour of its own beyond its XAML.
            InitializeComponent();
        }
    }
}
