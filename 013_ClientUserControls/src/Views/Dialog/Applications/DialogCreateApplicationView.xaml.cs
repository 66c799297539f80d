/*
 * Code-behind for the create-application dialog that makes its work-after-hours DataGrid
 * keyboard-driven. Enter is replayed as Tab, a mouse press, focus or key on an editable cell
 * starts editing, and top-row digit keys on the grid start editing. Certain characters become a
 * colon inside a cell's TextBox. Committing the third-from-last column of the last row runs the
 * statement data's AddNewOverWorkCommand through the dialog view model and moves focus to the
 * first cell of the last row. Every cell and grid handler skips events that come from inside a
 * TextBox editor, as judged by IsChildOfEditingElement.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.DataGrid;
using ClientExtensions.Helpers.TextBoxHelper;
using ClientUserControls.ViewModels.Dialog.Applications;
using ClientUserControls.ViewModels.Dialog.Applications.Items;
using Key = System.Windows.Input.Key;

namespace ClientUserControls.Views.Dialog.Applications
{
    /// <summary>
    /// Interaction logic for DialogCreateApplicationView.xaml
    /// </summary>
    public partial class DialogCreateApplicationView : UserControl
    {
        public DialogCreateApplicationView()
        {
            InitializeComponent();
        }

        private void DataGridOverWorkDays_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is swallowed and replayed as a Tab key press, so the grid handles it as Tab.
            // Tab is not Return, so the replayed event passes through this handler without
            // looping.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                KeyEventArgs eventArgs = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, Key.Tab);
                // ProcessInput needs RoutedEvent set in order to route the synthetic event. The
                // event reuses the original keyboard device, source and timestamp.
                eventArgs.RoutedEvent = Keyboard.PreviewKeyDownEvent;
                InputManager.Current.ProcessInput(eventArgs);
            }
        }

        /// <summary>
        /// A mouse press on an editable cell starts editing at once. Presses that land on a TextBox
        /// already inside the cell are left to that TextBox.
        /// </summary>
        private void OnCellMousePressed(object sender, MouseButtonEventArgs e)
        {
            DataGridCell dataGridCell = sender as DataGridCell;
            if (dataGridCell != null && dataGridCell.IsReadOnly)
                return;
            var originalSource = e.OriginalSource as DependencyObject;
            if (IsChildOfEditingElement(originalSource))
                return;
            DataGrid dataGrid = FindVisualElementHelper.FindParent<DataGrid>(sender as DependencyObject);
            dataGrid?.BeginEdit();
            e.Handled = true;
        }

        private void DataGridKeyDown(object sender, KeyEventArgs e)
        {
            var originalSource = e.OriginalSource as DependencyObject;
            if (IsChildOfEditingElement(originalSource))
                return;
            var key = e.Key;
            // Key.D0 through Key.D9 are consecutive enum values, so this range admits only top-row
            // digits; NumPad0–NumPad9 fall outside it.
            if (key < Key.D0 || key > Key.D9)
                return;
            (sender as DataGrid)?.BeginEdit();
            e.Handled = true;
        }

        /// <summary>
        /// Recursive form of the same walk: true when a TextBox is met before a DataGrid, false at
        /// a DataGrid or when the logical parent is null.
        /// </summary>
        private static bool IsChildOfEditingElement(DependencyObject element)
        {
            if (element is TextBox)
                return true;
            if (element is DataGrid)
                return false;
            if (element != null)
                return IsChildOfEditingElement(LogicalTreeHelper.GetParent(element));
            return false;
        }

        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            DataGrid dg = (DataGrid)sender;
            FrameworkElement editingElement = e.EditingElement;
            TextBox textBox = FindVisualElementHelper.GetChildrenElement<TextBox>(editingElement);
            // Runs only for a committed TextBox edit while keyboard focus stays inside the grid;
            // cancels and focus leaving the grid skip it.
            if (editingElement != null && textBox != null && e.EditAction == DataGridEditAction.Commit && dg.IsKeyboardFocusWithin)
            {
                (int selectedRowIndex, int selectedColumnIndex) = DataGridHelper.GetRowAndColumnIndexFromSelectedCell(dg);
                int rowIndex = DataGridHelper.FindRowIndex(e.Row);
                int columnIndex = e.Column.DisplayIndex;
                DataGridCellInfo selectedCell = dg.SelectedCells[0];
                int cellRow = dg.Items.IndexOf(selectedCell.Item);
                int cellColumn = selectedCell.Column.DisplayIndex;
                int currentItem = dg.Items.IndexOf(dg.CurrentItem);
                int countRowDataGrid = dg.Items.Count - 1;
                // Only the third-from-last column of the last row appends a row; with 6 columns
                // that is display index 3.
                if (rowIndex == countRowDataGrid && e.Column.DisplayIndex == dg.Columns.Count - 3)
                {
                    // Here the grid's DataContext is the dialog view model, so the statement data
                    // is reached through StatementInfo.StatementData. For other view models or
                    // statement types the casts give null and no row is added.
                    DialogCreateApplicationViewModel viewModel = dg.DataContext as DialogCreateApplicationViewModel;
                    CreateWorkAfterHoursStatementData overWorkInfo = viewModel?.StatementInfo.StatementData as CreateWorkAfterHoursStatementData;
                    overWorkInfo?.AddNewOverWorkCommand.Execute(null);
                    // Items.Count is read after the command, so focus goes to column 0 of what is
                    // now the last row.
                    DataGridCell cell = DataGridHelper.GetCell(dg, dg.Items.Count - 1, 0);
                    cell.Focus();
                }
            }
        }

        /// <summary>
        /// Acts only when the key is raised on the cell itself. For an editable cell it starts
        /// editing and marks the key handled, so that key press goes no further.
        /// </summary>
        private void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(e.OriginalSource is DataGridCell)
            {
                if (sender is DataGridCell dataGridCell && dataGridCell.IsReadOnly)
                    return;
                var originalSource = e.OriginalSource as DependencyObject;
                if (IsChildOfEditingElement(originalSource)) 
                    return;
                DataGrid dataGrid = FindVisualElementHelper.FindParent<DataGrid>(sender as DependencyObject);
                dataGrid?.BeginEdit();
                e.Handled = true;
            }
        }
      
        /// <summary>
        /// Focusing an editable cell begins editing unless the focus event comes from inside the
        /// TextBox editor.
        /// </summary>
        private void Cell_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is DataGridCell dataGridCell)
            {
                if (sender is DataGridCell dataGridCellSender && dataGridCellSender.IsReadOnly)
                    return;
                var originalSource = e.OriginalSource as DependencyObject;
                if (IsChildOfEditingElement(originalSource))
                    return;
                DataGrid dataGrid = FindVisualElementHelper.FindParent<DataGrid>(sender as DependencyObject);
                dataGrid?.BeginEdit();
                e.Handled = true;
            }
        }

        private void DataGridOverWorkDays_OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            // This guard makes sure SelectedCells[0] and CurrentColumn exist before the reads
            // below.
            if (dataGrid.SelectedCells.Count == 0 || dataGrid.CurrentColumn == null)
                return;
            DataGridCellInfo selectedCell = dataGrid.SelectedCells[0];
            int cellColumn = selectedCell.Column.DisplayIndex;
            int cellRow = dataGrid.Items.IndexOf(selectedCell.Item);

            DataGridColumn cell2 = dataGrid.CurrentColumn;
            int cellColumn2 = dataGrid.CurrentColumn.DisplayIndex;
            int selecteIndex = dataGrid.SelectedIndex;
            var currentItem = dataGrid.CurrentItem;
            var selecteItem = dataGrid.SelectedItem;
            var selecteValue = dataGrid.SelectedValue;
        }

        /// <summary>
        /// Typing ж, Ж, ; or ^ in a cell inserts a colon at the caret instead: "12" with caret 2
        /// gives "12:" with caret 3. Handled keeps the original character out.
        /// </summary>
        private void CellPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if(e.Text == "ж" || e.Text == "Ж"|| e.Text == ";"|| e.Text == "Ж"
                || e.Text == "^")
            {
                if(sender is DataGridCell cell)
                {
                    TextBox targetTextBox = cell.GetVisualChild<TextBox>();
                    if(targetTextBox != null)
                    {
                        var caret = targetTextBox.CaretIndex;
                        targetTextBox.Text = targetTextBox.Text.Insert(caret, ":");
                        targetTextBox.CaretIndex = caret + 1;
                        e.Handled = true;
                    }                 
                }
            }
        }
    }
}
