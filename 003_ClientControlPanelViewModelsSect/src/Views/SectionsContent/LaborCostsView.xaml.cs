using System.Windows.Controls;
using ClientControlPanel.ViewModels.SectionsContent;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел управления трудозатратами; события полей, списков, таблиц и вкладок передаются
    /// командам модели представления.
    /// </summary>
    public partial class LaborCostsView : UserControl
    {
        public LaborCostsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is null while DataContext is unset or of another type, and every handler then does
        /// nothing.
        /// </summary>
        private LaborCostsViewModel ViewModel => DataContext as LaborCostsViewModel;

        private void UserSearch_OnTextChanged(object sender, TextChangedEventArgs e) => ViewModel?.SearchUserCommand.Execute(null);

        private void Users_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection, for example after the list is refilled by a search, is not sent
            // as a user change.
            if (((ListBox)sender).SelectedItem != null)
                ViewModel?.SelectedUserChangedCommand.Execute(null);
        }

        private void Dates_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e) => ViewModel?.SelectedDatesChangedCommand.Execute(null);

        private void FilterDates_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e) => ViewModel?.FilteringCommand.Execute(null);

        private void ReasonSearch_OnTextChanged(object sender, TextChangedEventArgs e) =>
            ViewModel?.SearchAvailableReasonCommand.Execute(((TextBox)sender).Text);

        /// <summary>
        /// SelectedItem is null when the selection is cleared, and the command receives that null.
        /// </summary>
        private void Reasons_OnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            ViewModel?.SetSelectedReasonForNewCostCommand.Execute(((ListBox)sender).SelectedItem);

        private void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of the grids and lists inside the tabs bubble up here as well.
            if (e.OriginalSource == sender)
                ViewModel?.LaborCostsSelectedTabChangedCommand.Execute(((TabControl)sender).SelectedItem);
        }

        /// <summary>
        /// This passes the current cell, not the selected row, and fires on every cell move.
        /// </summary>
        private void LaborCosts_OnCurrentCellChanged(object sender, System.EventArgs e) =>
            ViewModel?.SetSelectedLaborCostCommand.Execute(((DataGrid)sender).CurrentCell);

        private void NewLaborCosts_OnCurrentCellChanged(object sender, System.EventArgs e) =>
            ViewModel?.SetSelectedNewLaborCostCommand.Execute(((DataGrid)sender).CurrentCell);
    }
}
