/*
 * Code-behind for the project hours grid. It forwards the grid's selected cells to the view
 * model's selection command. A radio button click is debounced by 300 ms, and then the last
 * column's sort direction is flipped and the non-public DataGridColumnHeader.OnClick is invoked by
 * reflection on the header at display index 5.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
#pragma warning disable 1591

namespace ClientAnalyticsProjectHours.Views
{
    /// <summary>
    /// Логика взаимодействия для ProjectHoursView.xaml
    /// </summary>
    public partial class ProjectHoursView 
    {
        public ProjectHoursView()
        {
            InitializeComponent();
            interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(Callback, TimeSpan.FromMilliseconds(300));
        }

        private readonly ITimerActionInterrupter interrupter;

        /// <summary>
        /// All selected cells are passed, and the view model acts on the first one only.
        /// </summary>
        private void CurrentDataGrid_OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            (DataContext as ViewModels.ProjectHoursViewModel)?.CellSelectionChangedCommand.Execute(CurrentDataGrid.SelectedCells);
        }

        private void RadioButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Rapid clicks within 300 ms restart the timer and lead to a single Callback.
            interrupter.StartOrRestartTimer();
        }
        private void Callback()
        {
            interrupter.StopTimer();
            // The method is looked up by name. If no "OnClick" is found, method is null and the
            // invoke below is skipped.
            var methods = typeof(DataGridColumnHeader).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
            var method = methods.FirstOrDefault(info => info.Name == "OnClick");

            // The column to flip and the header to click are found independently: the last column
            // by position and the header by display index 5.
            var column = CurrentDataGrid.Columns.Last();
            
            var headers = CurrentDataGrid.FindVisualChildren<DataGridColumnHeader>();
            var header = headers.FirstOrDefault(column_header => column_header.Column != null&& column_header.Column.DisplayIndex == 5);            
            // Ascending becomes Descending, and Descending or no sort becomes Ascending.
            column.SortDirection = column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            method?.Invoke(header, BindingFlags.Default, null, null, System.Globalization.CultureInfo.CurrentCulture);
        }        
    }    
}
