/*
 * Code-behind for another project-control dialog view; the constructor only calls
 * InitializeComponent for its XAML.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.ProjectControl
{
    public partial class DialogCreateResponseLetterView : UserControl
    {
        public DialogCreateResponseLetterView()
        {
            InitializeComponent();
        }
    }
}
