/*
 * Code-behind for a confirmation dialog view whose only work is loading its XAML-defined layout in
 * the constructor.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog
{
    /// <summary>
    /// Interaction logic for DialogConfirmationView.xaml
    /// </summary>
    public partial class DialogConfirmationView : UserControl
    {
        public DialogConfirmationView()
        {
            InitializeComponent();
        }
    }
}
