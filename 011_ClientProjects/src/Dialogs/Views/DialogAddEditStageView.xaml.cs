using System.Windows.Controls;

namespace ClientProjects.Dialogs.Views
{
    /// <summary>
    /// Диалог «Этапы проекта», shown by PrismDialogLogic under the name "DialogAddEditStageView"; its view model is
    /// ViewModels.DialogAddEditStageViewModel.
    /// </summary>
    public partial class DialogAddEditStageView : UserControl
    {
        public DialogAddEditStageView()
        {
            InitializeComponent();
        }
    }
}
