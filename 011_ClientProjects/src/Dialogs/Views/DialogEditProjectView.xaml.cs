using System.Windows.Controls;

namespace ClientProjects.Dialogs.Views
{
    /// <summary>
    /// Диалог «Редактирование проекта», shown by PrismDialogLogic under the name "DialogEditProjectView"; its view model is
    /// ViewModels.DialogEditProjectViewModel.
    /// </summary>
    public partial class DialogEditProjectView : UserControl
    {
        public DialogEditProjectView()
        {
            InitializeComponent();
        }
    }
}
