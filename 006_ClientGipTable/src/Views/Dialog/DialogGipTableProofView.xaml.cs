/*
 * Code-behind for a dialog view. On the first left press over its data grid, it removes the column
 * headers' own double-click handler from their resize grips. It also passes check and uncheck
 * events from a file-manager tree to the view model's checkbox command.
 */
namespace ClientGipTable.Views.Dialog {
    using ClientExtensions.Helpers;
    using ClientGipTable.ViewModels.Dialog;
    using ClientUserControls.Controls;
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// Логика взаимодействия для DialogGipTableProofView.xaml
    /// </summary>
    public partial class DialogGipTableProofView : UserControl {
        /// <summary>
        /// Set after the first successful press, so the tree walk runs once; headers created later
        /// keep their handler.
        /// </summary>
        bool thumbs_disabled = false;

        public DialogGipTableProofView() {
            InitializeComponent();
        }

        private void DataGrid_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if(!this.thumbs_disabled) {
                // Only the first DataGrid in the visual tree is used; if there is none yet, the
                // flag stays false and the next press retries.
                var grid = this.FindVisualChildren<DataGrid>().FirstOrDefault();
                if(grid == null) return;

                this.DisableThumbsDoubleClick(grid);
                this.thumbs_disabled = true;
            }
        }

        /// <summary>
        /// For each Thumb in each header, removes a delegate bound to that header and the
        /// non-public method found by name; RemoveHandler matches on target and method.
        /// </summary>
        void DisableThumbsDoubleClick(DataGrid data_grid) {
            var methods = typeof(DataGridColumnHeader).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance);
            var method = methods.FirstOrDefault(mi => mi.Name == "OnGripperDoubleClicked");

            var headers = data_grid.FindVisualChildren<DataGridColumnHeader>().ToList();

            foreach(var header in headers) {
                var thumbs = header.FindVisualChildren<Thumb>().ToList();

                foreach(var thumb in thumbs) {
                    // If reflection finds no such method, nothing is removed, yet the caller still
                    // sets the flag.
                    if(method != null) {
                        var handler = Delegate.CreateDelegate(typeof(MouseButtonEventHandler), header, method);
                        thumb.RemoveHandler(Control.MouseDoubleClickEvent, handler);
					}
                }
            }
        }

        /// <summary>
        /// Senders that are not a TreeViewFileManager are ignored.
        /// </summary>
        async private void TreeViewFileManager_OnLoaded(object sender, RoutedEventArgs e) {
			var file_manager = sender as TreeViewFileManager;
			if(file_manager != null) {
                file_manager.OnChecked += this.Tree_view_file_manager_view_Checked;
                file_manager.OnUnchecked += this.Tree_view_file_manager_view_Unchecked;
                file_manager.OnClick += this.Tree_view_file_manager_view_Click;
            }
        }

        private void Tree_view_file_manager_view_Click(object sender, System.EventArgs e) {
        }

        private void Tree_view_file_manager_view_Unchecked(object sender, System.EventArgs e) {
            if(this.DataContext is DialogGipTableProofViewModel vm) {
                // Checking and unchecking run the same command with a null parameter, so the
                // command gets no sign of which one happened.
                vm.FileManagerCheckBoxClickCommand?.Execute(null);
            }
		}
        private void Tree_view_file_manager_view_Checked(object sender, System.EventArgs e) {
            if(this.DataContext is DialogGipTableProofViewModel vm) {
                vm.FileManagerCheckBoxClickCommand?.Execute(null);
            }
        }
    }
}
