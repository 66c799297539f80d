using System.Windows.Controls;

namespace ClientDialogControl.Views
{
    /// <summary>
    /// Notice shown by PrismDialogLogic under the name "DialogInformationView"; its view model is
    /// ViewModels.DialogInformationViewModel.
    /// </summary>
    public partial class DialogInformationView : UserControl
    {
        public DialogInformationView()
        {
            InitializeComponent();
        }
    }
}
