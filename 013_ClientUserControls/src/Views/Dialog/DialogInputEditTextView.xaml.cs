/*
 * Code-behind for a text input dialog view; the constructor only builds the XAML-defined content
 * by calling InitializeComponent.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog
{
    /// <summary>
    /// Interaction logic for DialogInputEditTextView.xaml
    /// </summary>
    public partial class DialogInputEditTextView : UserControl
    {
        public DialogInputEditTextView()
        {
            InitializeComponent();
        }
    }
}
