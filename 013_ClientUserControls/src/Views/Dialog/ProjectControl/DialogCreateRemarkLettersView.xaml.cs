/*
 * Code-behind for a project-control dialog view; its constructor only loads the XAML content.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.ProjectControl
{
    public partial class DialogCreateRemarkLettersView : UserControl
    {
        public DialogCreateRemarkLettersView()
        {
            InitializeComponent();
        }
    }
}
