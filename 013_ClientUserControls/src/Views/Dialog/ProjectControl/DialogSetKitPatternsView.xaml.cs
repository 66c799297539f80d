/*
 * Code-behind for the DialogSetKitPatternsView user control; its constructor only calls
 * InitializeComponent to build the XAML content.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.ProjectControl
{
    /// <summary>
    /// Interaction logic for DialogSetKitPatternsView.xaml
    /// </summary>
    public partial class DialogSetKitPatternsView : UserControl
    {
        public DialogSetKitPatternsView()
        {
            InitializeComponent();
        }
    }
}
