using System.Windows.Controls;
using ClientProjects.Dialogs.ViewModels;

namespace ClientProjects.Dialogs.Views
{
    /// <summary>
    /// Диалог «Участники проекта», shown by PrismDialogLogic under the name "DialogAddEditUserView";
    /// each typed search runs the view model's search over its list.
    /// </summary>
    public partial class DialogAddEditUserView : UserControl
    {
        public DialogAddEditUserView()
        {
            InitializeComponent();
        }

        private void SearchInProject_TextChanged(object sender, TextChangedEventArgs e)
            => (DataContext as DialogAddEditUserViewModel)?.SearchProjectUserCommand.Execute(null);

        private void SearchInAvailable_TextChanged(object sender, TextChangedEventArgs e)
            => (DataContext as DialogAddEditUserViewModel)?.SearchAvailableUserCommand.Execute(null);
    }
}
