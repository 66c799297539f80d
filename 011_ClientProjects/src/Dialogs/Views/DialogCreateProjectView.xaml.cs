using System.Windows.Controls;

namespace ClientProjects.Dialogs.Views
{
    /// <summary>
    /// Диалог «Создание проекта», shown by PrismDialogLogic under the name "DialogCreateProjectView"; its view model is
    /// ViewModels.DialogCreateProjectViewModel.
    /// </summary>
    public partial class DialogCreateProjectView : UserControl
    {
        public DialogCreateProjectView()
        {
            InitializeComponent();
        }
    }
}
