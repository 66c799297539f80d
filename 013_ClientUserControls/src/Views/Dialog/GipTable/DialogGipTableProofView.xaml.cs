/*
 * Code-behind for a dialog view that adjusts its first data grid and connects a tree file manager
 * to the dialog's view model. On the first left-button press in the view that finds a DataGrid, it
 * detaches the column headers' gripper double-click handler from their thumbs, then sets a flag so
 * this runs once. When the file-manager tree loads, it hands the view model's file collection to
 * the tree's own view model and subscribes to its events. Checking or unchecking an item runs one
 * view-model command.
 */
using System;
using ClientUserControls.Views.FileManager;
using ClientUserControls.ViewModels.FileManager;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ClientUserControls.ViewModels.Dialog.GipTable;
using ClientExtensions.Helpers;
using System.Linq;
using System.Reflection;

namespace ClientUserControls.Views.Dialog.GipTable
{
    public partial class DialogGipTableProofView : UserControl
    {
        #region - Construcotr -

        // *** ПУБЛИЧНЫЕ КОНСТРУКТОРЫ ***

        // конструктор по-умолчанию
        public DialogGipTableProofView()
        {
            InitializeComponent();
        }

        #endregion

        #region - Data Grid -

        // *** ДАННЫЕ ДЛЯ ДАТА ГРИД ***

        // флаг - двойной клик по разделителям заголовков уже отключён
        private bool thumbs_disabled;

        // предв. обраб. ЛКМ
        private void DataGrid_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // если не скрыты - скрываем
            if (thumbs_disabled == false)
            {
                // все DataGrid
                var data_grids = 
                    FindVisualElementHelper.FindVisualChildren<DataGrid>(this);

                // первый DataGrid
                var first_data_grid = 
                    data_grids.FirstOrDefault();
                // With no DataGrid in the tree yet the flag stays false, so the next press tries
                // again.
                if (first_data_grid == null)
                    return;

                // disable
                DisableThumbsDoubleClick(first_data_grid);

                // запоминаем, что уже отключено
                thumbs_disabled = true;
            }
        }

        // скрыть
        private void DisableThumbsDoubleClick(DataGrid data_grid)
        {
            // The header's non-public OnGripperDoubleClicked is looked up by name; if it is not
            // found, the loops below remove nothing.
            var method_infos = typeof(System.Windows.Controls.Primitives.DataGridColumnHeader)
                .GetMethods(BindingFlags.NonPublic | BindingFlags.Instance);
            var grip_doubleclick_method_info = method_infos
                .FirstOrDefault(mi => mi.Name == "OnGripperDoubleClicked");

            // Only headers already present in the visual tree at this moment are processed.
            var headers = FindVisualElementHelper.FindVisualChildren<System.Windows.Controls.Primitives.DataGridColumnHeader>(data_grid)
                .ToList();
            foreach (var header in headers)
            {
                var thumbs = FindVisualElementHelper.FindVisualChildren<Thumb>(header).ToList();
                foreach (var thumb in thumbs)
                {
                    if (grip_doubleclick_method_info != null)
                    {
                        // Delegates with the same target and method compare equal, so this freshly
                        // built delegate matches a handler bound to this header and method, which
                        // lets RemoveHandler detach it from the thumb.
                        var mouse_button_event_handler = Delegate
                            .CreateDelegate(typeof(MouseButtonEventHandler), header, grip_doubleclick_method_info);
                        thumb.RemoveHandler(MouseDoubleClickEvent, mouse_button_event_handler);
                    }
                }
            }
        }

        #endregion

        #region - Logical Tree -

        // *** ДЕРЕВО ФАЙЛОВОГО МЕНЕДЖЕРА ***

        // файловый менеджер - активация и подписка
        private async void TreeViewFileManager_OnLoaded(object sender, RoutedEventArgs e)
        {
            // All three type checks must pass; otherwise the tree is neither activated nor
            // subscribed.
            if (DataContext is DialogGipTableProofViewModel view_model && 
                sender is TreeViewFileManagerView tree_view_file_manager_view &&
                tree_view_file_manager_view.DataContext is TreeViewFileManagerViewModel tree_view_file_manager_view_model)
            {
                // настройка файлового менеджера
                tree_view_file_manager_view_model.ActivateFileManager(
                    view_model.FileManagerCollection);

                // подписка на файлов менеджер
                tree_view_file_manager_view.Checked += Tree_view_file_manager_view_Checked;
                tree_view_file_manager_view.Unchecked += Tree_view_file_manager_view_Unchecked;
                tree_view_file_manager_view.Click += Tree_view_file_manager_view_Click;
            }
        }

        // файловый менеджер - ничего не делает
        private void Tree_view_file_manager_view_Click(object sender, System.EventArgs e)
        {
            
        }

        // файловый менеджер - нажатие на файл
        private void Tree_view_file_manager_view_Unchecked(object sender, System.EventArgs e)
        {
            if (DataContext is DialogGipTableProofViewModel view_model)
            {
                // Checked and Unchecked both run this command with a null parameter, so the
                // command receives no information on which item or state changed.
                view_model.FileManagerCheckBoxClickCommand?.Execute(null);
            }
        }

        // файловый менеджер - нажатие на файл
        private void Tree_view_file_manager_view_Checked(object sender, System.EventArgs e)
        {
            if (DataContext is DialogGipTableProofViewModel view_model)
            {
                view_model.FileManagerCheckBoxClickCommand?.Execute(null);
            }
        }

        #endregion
    }
}
