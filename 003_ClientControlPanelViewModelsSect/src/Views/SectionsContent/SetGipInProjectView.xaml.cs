using System.Windows.Controls;
using ClientControlPanel.ViewModels.SectionsContent;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав ГИПа проекта; выбор проекта и ввод в полях поиска передаются командам модели
    /// представления.
    /// </summary>
    public partial class SetGipInProjectView : UserControl
    {
        public SetGipInProjectView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is null while DataContext is not this view model, and the handlers then do nothing.
        /// </summary>
        private SetGipInProjectViewModel ViewModel => DataContext as SetGipInProjectViewModel;

        /// <summary>
        /// SelectedItem is null when the project selection is cleared, and that null is passed on.
        /// </summary>
        private void Projects_OnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            ViewModel?.ProjectSelectionChangedCommand.Execute(((ListBox)sender).SelectedItem);

        private void ProjectSearch_OnTextChanged(object sender, TextChangedEventArgs e) => ViewModel?.SearchInProjectsCommand.Execute(null);

        private void UserSearch_OnTextChanged(object sender, TextChangedEventArgs e) => ViewModel?.SearchUserCommand.Execute(null);
    }
}
