/*
 * Code-behind for the DialogGetKitPatternsView user control; the constructor only calls
 * InitializeComponent to build its XAML content.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.ProjectControl
{
    /// <summary>
    /// Interaction logic for DialogGetKitPatternsView.xaml
    /// </summary>
    public partial class DialogGetKitPatternsView : UserControl
    {
        public DialogGetKitPatternsView()
        {
            InitializeComponent();
        }
    }
}
