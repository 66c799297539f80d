using System.Windows.Controls;
using ClientControlPanel.ViewModels.SectionsContent;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел назначения начальников отделов; события вкладок, списков и полей поиска передаются
    /// командам модели представления.
    /// </summary>
    public partial class SetDepartmentBossView : UserControl
    {
        public SetDepartmentBossView()
        {
            InitializeComponent();
        }

        private SetDepartmentBossViewModel ViewModel => DataContext as SetDepartmentBossViewModel;

        private void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of the lists inside the tabs bubble up here as well.
            if (e.OriginalSource == sender)
                ViewModel?.DepartmentBossSelectedTabChangedCommand.Execute(((TabControl)sender).SelectedItem);
        }

        private void Departments_OnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            ViewModel?.DepartmentBossSelectionChangedCommand.Execute(null);

        private void DepartmentSearch_OnTextChanged(object sender, TextChangedEventArgs e) =>
            ViewModel?.SearchInDepartmentsCommand.Execute(null);

        private void UserSearch_OnTextChanged(object sender, TextChangedEventArgs e) =>
            ViewModel?.SearchInUsersCommand.Execute(null);
    }
}
