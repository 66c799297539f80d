/*
 * Code-behind for the CreateKitLetterView user control; its constructor only loads the layout
 * declared in the paired XAML.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.ProjectControl
{
    /// <summary>
    /// Interaction logic for CreateKitLetterView.xaml
    /// </summary>
    public partial class CreateKitLetterView : UserControl
    {
        public CreateKitLetterView()
        {
            InitializeComponent();
        }
    }
  
}
