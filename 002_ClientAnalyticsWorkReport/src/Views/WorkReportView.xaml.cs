/*
 * Forwards date-picker and data-grid selection changes to the view model's commands, and filters a
 * collection view source so only work reports with IsVisible set appear; nothing runs if the
 * DataContext is not a WorkReportViewModel.
 */
using System.Windows.Controls;
using System.Windows.Data;
using ClientAnalyticsWorkReport.CommonItems;

namespace ClientAnalyticsWorkReport.Views
{
    /// <summary>
    /// Логика взаимодействия для WorkReportView.xaml
    /// </summary>
    public partial class WorkReportView
    {
        public WorkReportView()
        {
            InitializeComponent();
        }

        private void DatePicker_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as ViewModels.WorkReportViewModel)?.SelectedDatesChangedCommand.Execute(null);
        }

        /// <summary>
        /// Passes the grid's SelectedCells as the command parameter.
        /// </summary>
        private void DataGrid_OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            (DataContext as ViewModels.WorkReportViewModel)?.CellSelectionChangedCommand.Execute(((DataGrid)sender).SelectedCells);
        }

        private void ViewSource_OnFilter(object sender, FilterEventArgs e)
        {
            // Items that are not a WorkReport keep their default Accepted value.
            if (e.Item is WorkReport workReport)
                e.Accepted = workReport.IsVisible;
        }
    }
}
