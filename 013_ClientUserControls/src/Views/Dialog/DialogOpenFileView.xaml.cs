using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog
{
    /// <summary>
    /// Interaction logic for DialogOpenFileView.xaml
    /// </summary>
    public partial class DialogOpenFileView : UserControl
    {
        /// <summary>
        /// Only loads the markup; this view has no code-behind logic.
        /// </summary>
        public DialogOpenFileView()
        {
            InitializeComponent();
        }
    }
}
