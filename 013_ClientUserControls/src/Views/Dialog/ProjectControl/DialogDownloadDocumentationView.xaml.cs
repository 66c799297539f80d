/*
 * Code-behind for a dialog with a data grid, a comment popup and a file-manager tree. The first
 * left press on the grid uses reflection to remove the double-click handler from its column header
 * grips. Focusing the comment field shows the popup, and after the mouse leaves the field the next
 * click on the view collapses it. The loaded tree gets the view model's Items, and every check or
 * uncheck in it runs GetPathsCommand.
 */
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using ClientExtensions.Helpers;
using System.Windows.Input;
using ClientUserControls.ViewModels.Dialog.ProjectControl;
using ClientUserControls.ViewModels.FileManager;
using ClientUserControls.Views.FileManager;

namespace ClientUserControls.Views.Dialog.ProjectControl
{
    /// <summary>
    /// Interaction logic for DialogDownloadDocumentationView.xaml
    /// </summary>
    public partial class DialogDownloadDocumentationView : UserControl
    {
        /// <summary>
        /// Set after the first pass so the reflection work runs once per view instance; nothing
        /// resets it.
        /// </summary>
        private bool thumbs_disabled = false;
        public DialogDownloadDocumentationView()
        {
            InitializeComponent();
        }
        
        private void DataGrid_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!thumbs_disabled)
            {
                DisableThumbsDoubleClick();
                thumbs_disabled = true;
            }
        }

        /// <summary>
        /// Отключения двойного клика на Thumbs с получением названий методов через рефлексию
        /// https://stackoverflow.com/questions/20999307/how-to-turn-off-autofit-on-wpf-datagrid-double-click-on-column-splitter
        /// </summary>
        private void DisableThumbsDoubleClick()
        {
            // OnGripperDoubleClicked is a non-public instance method, so it is found only by
            // reflection; if it is absent, method stays null and no handler is removed.
            MethodInfo[] header_methods = typeof(DataGridColumnHeader).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo method = header_methods.FirstOrDefault(mi => mi.Name == "OnGripperDoubleClicked");

            List<DataGridColumnHeader> elements = FindVisualElementHelper.FindVisualChildren<DataGridColumnHeader>(DataGrid).ToList();
            foreach (DataGridColumnHeader element in elements)
            {
                List<Thumb> thumbs = FindVisualElementHelper.FindVisualChildren<Thumb>(element).ToList();
                foreach (Thumb thumb in thumbs)
                {
                    if (method != null)
                    {
                        // A new delegate bound to the same header and method compares equal to the
                        // one registered on the grip, which is what lets RemoveHandler find and
                        // detach it.
                        var handler = System.Delegate.CreateDelegate(typeof(MouseButtonEventHandler), element, method);
                        thumb.RemoveHandler(MouseDoubleClickEvent, handler);
                    }
                }
            }
        }
        
        private void Comment_OnMouseLeave(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            // Adds a one-shot handler: the next left click on the view runs it once, and it then
            // unsubscribes itself.
            this.MouseLeftButtonDown += DialogDownloadDocumentationView_MouseLeftButtonDown;
        }

        private void DialogDownloadDocumentationView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // Clearing focus lets the comment field lose it, so focusing the field again raises
            // GotKeyboardFocus and shows the popup once more.
            Keyboard.ClearFocus();
            this.MouseLeftButtonDown -= DialogDownloadDocumentationView_MouseLeftButtonDown;
            CommentsPopupContent.Visibility = Visibility.Collapsed;
        }

        private void Comment_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = true;
            CommentsPopupContent.Visibility = Visibility.Visible;
        }
        
        private async void TreeViewFileManager_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is DialogDownloadKitViewModel view_model &&
                sender is TreeViewFileManagerView tree_view_file_manager_view &&
                tree_view_file_manager_view.DataContext is TreeViewFileManagerViewModel tree_view_file_manager_view_model)
            {
                // The tree gets Items and its events are wired only when both data contexts have
                // the expected types; otherwise nothing happens here.
                tree_view_file_manager_view_model.ActivateFileManager(view_model.Items);
                tree_view_file_manager_view.Checked += Tree_view_file_manager_view_Checked;
                tree_view_file_manager_view.Unchecked += Tree_view_file_manager_view_Unchecked;
                tree_view_file_manager_view.Click += Tree_view_file_manager_view_Click;
            }
        }

        private void Tree_view_file_manager_view_Click(object sender, System.EventArgs e)
        {
        }

        private void Tree_view_file_manager_view_Unchecked(object sender, System.EventArgs e)
        {
            // Checking and unchecking both run GetPathsCommand with no parameter; the ?. skips the
            // call when the command is null.
            if (DataContext is DialogDownloadKitViewModel vm)
                vm.GetPathsCommand?.Execute(null);
        }

        private void Tree_view_file_manager_view_Checked(object sender, System.EventArgs e)
        {
            if (DataContext is DialogDownloadKitViewModel vm)
                vm.GetPathsCommand?.Execute(null);
        }
    }
}
