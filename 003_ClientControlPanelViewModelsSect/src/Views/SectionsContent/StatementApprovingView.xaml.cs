using System.Windows.Controls;
using ClientControlPanel.ViewModels.SectionsContent;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел управления заявлениями; ввод в поиске сотрудника, выбор найденного сотрудника и
    /// даты фильтра передаются командам модели представления.
    /// </summary>
    public partial class StatementApprovingView : UserControl
    {
        public StatementApprovingView()
        {
            InitializeComponent();
        }

        private StatementApprovingViewModel ViewModel => DataContext as StatementApprovingViewModel;

        private void UserSearch_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Picking a user writes the name into the box; only typing starts a search.
            if (((TextBox)sender).IsKeyboardFocused)
                ViewModel?.ServerUserSearchCommand.Execute(null);
        }

        private void FoundUsers_OnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            ViewModel?.SelectedFoundUserCommand.Execute(((ListBox)sender).SelectedItem);

        private void FilterDates_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e) => ViewModel?.FilteringCommand.Execute(null);
    }
}
