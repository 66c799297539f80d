using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Grid = System.Windows.Controls.DataGrid;

namespace ClientExtensions.Helpers.DataGrid
{
	/// <summary>
	/// Row and cell lookups and copying for WPF data grids.
	/// </summary>
	public static class DataGridHelper
	{
		/// <summary>
		/// Copies all rows to the clipboard in the given mode, then restores the grid's selection
		/// and copy mode.
		/// </summary>
		public static void CopyToClipboard(Grid data_grid, DataGridClipboardCopyMode copy_mode)
		{
			if (data_grid == null) return;
			var old_mode = data_grid.ClipboardCopyMode;
			var old_selection_unit = data_grid.SelectionUnit;
			var selected = new System.Collections.ArrayList(data_grid.SelectedItems);
			data_grid.ClipboardCopyMode = copy_mode;
			data_grid.SelectionUnit = DataGridSelectionUnit.FullRow;
			data_grid.SelectAllCells();
			ApplicationCommands.Copy.Execute(null, data_grid);
			data_grid.UnselectAllCells();
			data_grid.SelectionUnit = old_selection_unit;
			data_grid.ClipboardCopyMode = old_mode;
			if (old_selection_unit != DataGridSelectionUnit.Cell)
				foreach (var item in selected)
					data_grid.SelectedItems.Add(item);
		}

		/// <summary>
		/// Index of the row in its grid, -1 when the row belongs to no grid.
		/// </summary>
		public static int FindRowIndex(DataGridRow row)
		{
			if (row == null) return -1;
			return ItemsControl.ItemsControlFromItemContainer(row) is Grid data_grid
				? data_grid.ItemContainerGenerator.IndexFromContainer(row)
				: -1;
		}

		/// <summary>
		/// The cell at the row and column, bringing its row into view first; null when out of range.
		/// </summary>
		public static DataGridCell GetCell(Grid data_grid, int row_index, int column_index)
		{
			if (data_grid == null || row_index < 0 || row_index >= data_grid.Items.Count
				|| column_index < 0 || column_index >= data_grid.Columns.Count)
				return null;
			if (!(data_grid.ItemContainerGenerator.ContainerFromIndex(row_index) is DataGridRow row))
			{
				data_grid.UpdateLayout();
				data_grid.ScrollIntoView(data_grid.Items[row_index]);
				row = data_grid.ItemContainerGenerator.ContainerFromIndex(row_index) as DataGridRow;
			}
			if (row == null) return null;
			var presenter = row.GetVisualChild<DataGridCellsPresenter>();
			if (presenter == null)
			{
				row.ApplyTemplate();
				presenter = row.GetVisualChild<DataGridCellsPresenter>();
			}
			if (presenter == null) return null;
			if (!(presenter.ItemContainerGenerator.ContainerFromIndex(column_index) is DataGridCell cell))
			{
				data_grid.ScrollIntoView(row, data_grid.Columns[column_index]);
				cell = presenter.ItemContainerGenerator.ContainerFromIndex(column_index) as DataGridCell;
			}
			return cell;
		}

		/// <summary>
		/// Row and column of the current cell, (-1, -1) when no cell is current.
		/// </summary>
		public static (int RowIndex, int ColumnIndex) GetRowAndColumnIndexFromSelectedCell(Grid data_grid)
		{
			var cell_info = data_grid?.CurrentCell ?? default;
			if (data_grid == null || cell_info.Column == null || cell_info.Item == null)
				return (-1, -1);
			return (data_grid.Items.IndexOf(cell_info.Item), cell_info.Column.DisplayIndex);
		}
	}
}
