/*
 * Code-behind for the documentation download dialog. On the first left press in the grid, it
 * detaches each column header's double-click handler from that header's resize grippers. After the
 * mouse leaves a comment field, the next left press on the view clears keyboard focus. Releasing
 * the mouse over a TextBlock copies its text to the clipboard, and checking items in the file tree
 * runs the view model's path command.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ClientExtensions.Helpers;
using ClientProjectControl.Dialogs.ViewModels;

namespace ClientProjectControl.Dialogs.Views
{
    public partial class DialogDownloadDocumentationView : UserControl
    {
        /// <summary>
        /// Set after the first pass, so the reflection-based handler removal runs only once per
        /// view instance; headers created later keep their double-click handlers.
        /// </summary>
        private bool thumbs_disabled;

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

        private void DisableThumbsDoubleClick()
        {
            var methods = typeof(DataGridColumnHeader).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
            // Finds a non-public DataGridColumnHeader method by name; if it is not found, method
            // stays null and no handler is removed.
            var method = methods.FirstOrDefault(mi => mi.Name == "OnGripperDoubleClicked");

            var headers = DataGrid.FindVisualChildren<DataGridColumnHeader>().ToList();

            foreach (var header in headers)
            {
                var children = header.FindVisualChildren<Thumb>().ToList();

                foreach (var thumb in children)
                {
                    if (method != null)
                    {
                        // The delegate is bound to this header and this method, so RemoveHandler
                        // can match the handler registered on the gripper.
                        var @delegate = Delegate.CreateDelegate(typeof(MouseButtonEventHandler), header, method);
                        thumb.RemoveHandler(Control.MouseDoubleClickEvent, @delegate);
                    }
                }
            }
        }
        private void Comment_OnMouseLeave(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            // Subscribes a one-shot handler that clears focus on the next left press and then
            // unsubscribes itself.
            MouseLeftButtonDown += DialogDownloadDocumentationView_MouseLeftButtonDown;
        }

        private void DialogDownloadDocumentationView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            Keyboard.ClearFocus();
            MouseLeftButtonDown -= DialogDownloadDocumentationView_MouseLeftButtonDown;
        }
        private void UIElement_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBlock element)
            {
                Clipboard.Clear();
                Clipboard.SetText(element.Text);
                ShortTooltipMessageOnMouse.CreateShortPopup("Путь скопирован.");
            }
        }
        private void TreeViewFileManager_OnOnChecked(object sender, EventArgs e)
        {
            (DataContext as DialogDownloadDocumentationViewModel)?.GetPathsCommand?.Execute(null);
        }
    }
}
