/*
 * Code-behind that puts the work-after-hours DataGrid into edit mode as soon as an editable cell
 * gets focus or a key, and appends a new row when the third-from-last column of the last row is
 * committed. The cell handlers use IsChildOfEditingElement to ignore focus and keys that already
 * come from inside a cell's TextBox editor. CellPreviewTextInput turns certain typed characters
 * into a colon inside that editor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.DataGrid;
using ClientUserControls.ViewModels.Dialog.Applications;
using ClientUserControls.ViewModels.Dialog.Applications.Items;

namespace ClientUserControls.Views.Dialog.Applications
{
    /// <summary>
    /// Логика взаимодействия для CreateApplicationView.xaml
    /// </summary>
    public partial class CreateApplicationView : UserControl
    {
        public CreateApplicationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Walks up the logical tree from element. It returns true if a TextBox is met before any
        /// DataGrid, and false once it reaches a DataGrid or the tree root, so the search stops at
        /// the first grid.
        /// </summary>
        private static bool IsChildOfEditingElement(DependencyObject element)
        {
            while (element != null)
            {
                if (element is TextBox)
                    return true;
                if (element is DataGrid)
                    return false;
                element = LogicalTreeHelper.GetParent(element);
            }
            return false;
        }

        /// <summary>
        /// A row is added only for a committed TextBox edit while keyboard focus is still inside
        /// the grid. A cancel (Escape) or focus leaving the grid never appends a row.
        /// </summary>
        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            FrameworkElement editingElement = e.EditingElement;
            TextBox textBox = FindVisualElementHelper.GetChildrenElement<TextBox>(editingElement);
            if (editingElement == null || textBox == null || e.EditAction != DataGridEditAction.Commit || !dataGrid.IsKeyboardFocusWithin)
                return;
            int lastRowIndex = dataGrid.Items.Count - 1;
            // Only the last row's cell at display index Columns.Count - 3 triggers this. With 5
            // columns that is index 2; edits in earlier rows or other columns just commit.
            if (DataGridHelper.FindRowIndex(e.Row) != lastRowIndex || e.Column.DisplayIndex != dataGrid.Columns.Count - 3)
                return;
            // The grid's DataContext is the work-after-hours data itself (the view's template).
            var overWorkInfo = dataGrid.DataContext as CreateWorkAfterHoursStatementData;
            // If the DataContext is null or of another type, the cast gives null and no row is
            // added.
            overWorkInfo?.AddNewOverWorkCommand.Execute(null);
            // Items.Count is read again after the command, so when a row was appended this
            // addresses the new row and puts focus on its first column.
            DataGridCell cell = DataGridHelper.GetCell(dataGrid, dataGrid.Items.Count - 1, 0);
            cell.Focus();
        }

        /// <summary>
        /// Acts only when the key is raised on the cell itself, not on its editor. On an editable
        /// cell it starts editing on the parent grid and marks the key handled, so that key press,
        /// arrows included, goes no further.
        /// </summary>
        private void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(e.OriginalSource is DataGridCell))
                return;
            if (sender is DataGridCell senderCell && senderCell.IsReadOnly)
                return;
            if (IsChildOfEditingElement(e.OriginalSource as DependencyObject))
                return;
            FindVisualElementHelper.FindParent<DataGrid>(sender as DependencyObject)?.BeginEdit();
            e.Handled = true;
        }

        /// <summary>
        /// Starts editing as soon as an editable cell gains focus, unless the focus event comes
        /// from inside a TextBox editor.
        /// </summary>
        private void Cell_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is DataGridCell senderCell))
                return;
            if (senderCell.IsReadOnly)
                return;
            if (IsChildOfEditingElement(e.OriginalSource as DependencyObject))
                return;
            FindVisualElementHelper.FindParent<DataGrid>(sender as DependencyObject)?.BeginEdit();
            e.Handled = true;
        }

        private void CellPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only these four characters are replaced by a colon; every other character is typed
            // normally.
            bool isColonKey = e.Text == "ж" || e.Text == "Ж" || e.Text == ";" || e.Text == "^";
            if (!isColonKey || !(sender is DataGridCell cell))
                return;
            TextBox targetTextBox = cell.GetVisualChild<TextBox>();
            if (targetTextBox == null)
                return;
            // The colon goes in at the caret and the caret moves past it: "12" with caret 2
            // becomes "12:" with caret 3. Handled keeps the original character from being inserted
            // as well.
            int caret = targetTextBox.CaretIndex;
            targetTextBox.Text = targetTextBox.Text.Insert(caret, ":");
            targetTextBox.CaretIndex = caret + 1;
            e.Handled = true;
        }
    }
}
