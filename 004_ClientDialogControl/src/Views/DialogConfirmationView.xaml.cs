using System.Windows.Controls;

namespace ClientDialogControl.Views
{
    /// <summary>
    /// Yes/no prompt shown by PrismDialogLogic under the name "DialogConfirmationView"; its view
    /// model is ViewModels.DialogConfirmationViewModel.
    /// </summary>
    public partial class DialogConfirmationView : UserControl
    {
        public DialogConfirmationView()
        {
            InitializeComponent();
        }
    }
}
