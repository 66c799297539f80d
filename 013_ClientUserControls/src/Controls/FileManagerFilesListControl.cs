/*
 * Shows the file manager's entries as a multi-select list and turns mouse, key and drag events
 * into calls on bound commands for activating an entry, going to the parent, reporting selection
 * changes and accepting dropped files. Handlers are wired once in Control_Loaded, after the
 * template's visual tree exists. The press, release and double-click handlers share flags, so
 * pressing an already selected row keeps the multi-selection for a drag and a plain click
 * collapses it only on release. When EntryPath moves up a level, RequestReturnToParent stores the
 * child path, and CollectionChanged and ItemContainerGeneratorStatusChanged later select and focus
 * that entry once it is added.
 */
using ClientCommand;
using ClientLogic;
using ClientUserControls.ViewModels.FileManager;
using Extensions;
using Extensions.Logger;
using Extensions.CommonTypes.FileType;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ClientExtensions.Helpers;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// The first GridView column is stretched to fill the width the other columns leave, recomputed
    /// through a one-shot timer.
    /// </summary>
    public sealed class FileManagerFilesListControl : ListViewEx
    {
        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        /// <summary>
        /// Run for a double-clicked row and for Enter; Enter passes SelectedItem as it is, so with
        /// no selection the command gets null.
        /// </summary>
        public IAsyncCommand<FileManagerFilesListItemViewModel> ActivateEntryAsyncCommand
        {
            get => (IAsyncCommand<FileManagerFilesListItemViewModel>)GetValue(ActivateEntryAsyncCommandProperty);
            set => SetValue(ActivateEntryAsyncCommandProperty, value);
        }

        /// <summary>
        /// Run with a null parameter when Backspace is pressed.
        /// </summary>
        public IAsyncCommand GoToParentEntryAsyncCommand
        {
            get => (IAsyncCommand)GetValue(GoToParentEntryAsyncCommandProperty);
            set => SetValue(GoToParentEntryAsyncCommandProperty, value);
        }

        /// <summary>
        /// Receives every selection change as arrays of the added and removed items.
        /// </summary>
        public SyncCommand<(FileManagerFilesListItemViewModel[] added, FileManagerFilesListItemViewModel[] removed)> SelectionChangedCommand
        {
            get => (SyncCommand<(FileManagerFilesListItemViewModel[] added, FileManagerFilesListItemViewModel[] removed)>)GetValue(SelectionChangedCommandProperty);
            set => SetValue(SelectionChangedCommandProperty, value);
        }

        /// <summary>
        /// When this path gets shorter, the property's change callback prepares the selection of
        /// the entry just left; see EntryPathProperty.
        /// </summary>
        public string EntryPath
        {
            get => (string)GetValue(EntryPathProperty);
            set => SetValue(EntryPathProperty, value);
        }

        /// <summary>
        /// Receives the paths of files dropped onto the list, only when there is at least one.
        /// </summary>
        public IAsyncCommand<string[]> DropEntryAsyncCommand
        {
            get => (IAsyncCommand<string[]>)GetValue(DropEntryAsyncCommandProperty);
            set => SetValue(DropEntryAsyncCommandProperty, value);
        }

        /// <summary>
        /// Lower bound for the stretched first column and for any column resized by its header
        /// thumb; defaults to 10.
        /// </summary>
        public double ColumnMinWidth
        {
            get => (double)GetValue(ColumnMinWidthProperty);
            set => SetValue(ColumnMinWidthProperty, value);
        }

        /// <summary>
        /// The timer is created here but started only from Control_Loaded and from width changes of
        /// the scroll viewer.
        /// </summary>
        public FileManagerFilesListControl()
        {
            Loaded += Control_Loaded;
            column_resize_timer = new System.Windows.Threading.DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(100)
            };
            // Each tick resizes once and stops the timer, so it acts as a one-shot delay that
            // ScrollViewer_SizeChanged can restart.
            column_resize_timer.Tick += (sender, args) =>
            {
                this.ResizeColumns();
                column_resize_timer.Stop();
            };
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the tree; a set scroll_viewer means
            // the handlers are already attached, and attaching them again would run each one
            // twice.
            if (scroll_viewer != null) return;

            //Инициализация переменных
            var view_settings_grid = FindVisualElementHelper.GetChildrenElement<Grid>(this);
            // The lookups follow the template: the first Grid below the control, its Border and
            // the ScrollViewer inside it; the ListView is then taken as an ancestor of that Grid.
            var view_settings_border = FindVisualElementHelper.GetChildrenElement<Border>(view_settings_grid);
            scroll_viewer = FindVisualElementHelper.GetChildrenElement<ScrollViewer>(view_settings_border);
            scroll_viewer.SizeChanged += ScrollViewer_SizeChanged;
            list_view = FindVisualElementHelper.FindParent<ListView>(view_settings_grid);

            // Sizes the first column after the 100 ms delay.
            this.column_resize_timer.Start();

            //Обработчики событий
            //Обработаем события как на ListView, а не отдельные item
            this.PreviewMouseLeftButtonDown += FileManagerFilesListControl_PreviewMouseLeftButtonDown;
            this.PreviewMouseLeftButtonUp += FileManagerFilesListControl_PreviewMouseLeftButtonUp;
            this.PreviewMouseDoubleClick += FileManagerFilesListControl_PreviewMouseDoubleClick;
            this.PreviewMouseMove += FileManagerFilesListControl_PreviewMouseMove;

            //Синхронизируем переход в элемент
            this.ItemContainerGenerator.StatusChanged += ItemContainerGeneratorStatusChanged;

            this.PreviewDragEnter += Control_PreviewDragEnter;
            this.PreviewDragLeave += Control_PreviewDragLeave;
            this.PreviewDrop += Control_PreviewDrop;

            ((INotifyCollectionChanged)this.Items).CollectionChanged += CollectionChanged;

            this.SelectionChanged += Control_SelectionChanged;

            this.KeyDown += Control_KeyDown;
            //Изменение ширины столбцов
            this.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
            // Required to select the first item when the Control is loaded
            if(Items.Count>0)
                SelectedItem = Items[0];
        }

        /// <summary>
        /// Takes over selection on press, so pressing an already selected row keeps the whole
        /// selection for a drag; setting e.Handled keeps the list's own press handling from
        /// running.
        /// </summary>
        private void FileManagerFilesListControl_PreviewMouseLeftButtonDown(object sender,
                                                                              MouseButtonEventArgs e)
        {
            // Cleared on every press and set again only when the press lands on a row the list
            // handles itself.
            this.can_drag_and_drop = false;
            //по ячейке можно нажимать
            if (ContainerFromElement((DependencyObject)e.OriginalSource) is var container and not null)
            {
                // Reset first so a press that goes to a button inside the row leaves no drag
                // pending.
                this.drag_and_drop_start_mouse_position = null;
                //Если нажата кнопка, с ней ничего не выполняем
                if (MouseDownAllowed()) return;
                // MouseDownAllowed above returns true when a Button or UserItemControl is under
                // the mouse, leaving the press to that element; from here on the press belongs to
                // the list and its point becomes the drag origin.
                e.Handled = true;
                this.drag_and_drop_start_mouse_position = e.GetPosition(this);
                this.can_drag_and_drop = true;
                var new_item = ItemContainerGenerator.ItemFromContainer(container);
                switch (Keyboard.Modifiers)
                {
                    case ModifierKeys.None:
                        // A plain press on a selected row changes nothing, so a multi-selection
                        // survives until the mouse-up or a drag.
                        if (!SelectedItems.Contains(new_item)) SelectedItem = new_item;
                        break;
                    case ModifierKeys.Control:
                        if (SelectedItems.Contains(new_item))
                        {
                            // Ctrl on the only selected row is ignored, keeping at least one row
                            // selected; that row is not focused either.
                            if (SelectedItems.Count == 1) return;
                            SelectedItems.Remove(new_item);
                        }
                        else
                            SelectedItems.Add(new_item);

                        // Setting SelectedItem on a multi-select list collapses the selection to
                        // that one item, so the selection is copied first and its items are added
                        // back afterwards, with the last one as SelectedItem.
                        var new_items = new object[SelectedItems.Count];
                        SelectedItems.CopyTo(new_items, 0);
                        SelectedItem = new_items.Last();
                        foreach (var selected_item in new_items)
                            SelectedItems.Add(selected_item);
                        break;
                    case ModifierKeys.Shift:
                        // The range runs from the current anchor to the clicked row in either
                        // direction; clearing the selection and resetting SelectedIndex drops the
                        // old range before the new one is added.
                        int left_index = SelectedIndex;
                        // Example: with the anchor at index 2, a Shift-press on row 5 selects rows
                        // 2 to 5 and a Shift-press on row 0 selects rows 0 to 2.
                        var right_index = ItemContainerGenerator.IndexFromContainer(container);
                        SelectedItems.Clear();
                        SelectedIndex = left_index;
                        if (right_index > left_index)
                            SelectItemsInRange(left_index, right_index);
                        else
                            SelectItemsInRange(right_index, left_index);
                        break;
                }

                ((Control)container).Focus();
            }
        }

        /// <summary>
        /// Runs after the press handler; a plain click on a row narrows the selection to that row
        /// here, which the press left undone.
        /// </summary>
        private void FileManagerFilesListControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.can_drag_and_drop = false;
            //Если двойное нажатие не выставляем выделения
            if (is_double_click)
            {
                // The mouse-up that follows a double click is skipped once, so activating an entry
                // doesn't change the selection.
                is_double_click = false;
                return;
            }

            //по ячейке можно нажимать
            if (ContainerFromElement((DependencyObject)e.OriginalSource) is var container and not null)
            {
                var row_index = ItemContainerGenerator.IndexFromContainer(container);
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    SelectedIndex = row_index;
                }
            }
        }

        /// <summary>
        /// The row's content is the item view model; the command is started without being awaited.
        /// </summary>
        private void FileManagerFilesListControl_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ContainerFromElement((DependencyObject)e.OriginalSource) is var container and not null)
            {
                is_double_click = true;
                var model = container.GetValue(ContentControl.ContentProperty);
                ActivateEntryAsyncCommand.ExecuteAsync((FileManagerFilesListItemViewModel)model);
            }
        }

        /// <summary>
        /// A drag starts only after a press on a row has moved at least 50 units with the left
        /// button still down.
        /// </summary>
        private void FileManagerFilesListControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!can_drag_and_drop || !drag_and_drop_start_mouse_position.HasValue || e.LeftButton == MouseButtonState.Released) return;
            if ((drag_and_drop_start_mouse_position.Value - e.GetPosition(this)).Length < 50) return;
            this.can_drag_and_drop = false;
            // Only entries with a positive Id are offered, each as the drive label, a colon and
            // its full path; can_drag_and_drop is already cleared, so if none qualify no drag
            // starts until the next press.
            var data_to_copy = this.SelectedItems.Cast<FileManagerFilesListItemViewModel>()
                                   .Where(entry => entry.CommonEntry.Id > 0)
                                   .Select(entry => $"{LANROTOGeneral.Instace.DriveLable}:" + entry.CommonEntry.FullPath).ToArray();
            if (data_to_copy.Length==0) return;
            this.drag_and_drop_start_mouse_position = null;
            var path_collection = new StringCollection();
            path_collection.AddRange(data_to_copy);

            var data_object = new DataObject();
            data_object.SetFileDropList(path_collection);

            // DoDragDrop runs the drag until it ends; a COMException from it is logged as a
            // warning and the drag is abandoned.
            try
            {
                DragDrop.DoDragDrop(this, data_object, DragDropEffects.Copy);
            }
            catch (COMException)
            {
                Log.Instance.ForMethod().Warn("Ошибка DragDrop.DoDragDrop при копировании из сдп в проводник и нажатиях на проводник");
            }
        }

        /// <summary>
        /// The enter and leave visual states give drop feedback; a drop also returns to the leave
        /// state.
        /// </summary>
        private void Control_PreviewDragEnter(object sender, DragEventArgs e)
        {
            VisualStateManager.GoToState(this, "DragEnterState", false);
        }

        private void Control_PreviewDragLeave(object sender, DragEventArgs e)
        {
            VisualStateManager.GoToState(this, "DragLeaveState", false);
        }

        private void Control_PreviewDrop(object sender, DragEventArgs e)
        {
            VisualStateManager.GoToState(this, "DragLeaveState", false);
            // Anything other than a non-empty list of file paths is ignored.
            if (e.Data.GetData(DataFormats.FileDrop) is not string[] full_paths || full_paths.Length == 0) return;
            DropEntryAsyncCommand.ExecuteAsync(full_paths);
        }

        /// <summary>
        /// Each width change restarts the timer, so a burst of resizes leads to a single column
        /// resize 100 ms after the last one.
        /// </summary>
        private void ScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!e.WidthChanged) return;
            this.column_resize_timer.Stop();
            this.column_resize_timer.Start();
        }

        /// <summary>
        /// Focuses the selected row once its container exists. It acts only while
        /// selected_item_can_be_focused is set by CollectionChanged or RequestReturnToParent, and
        /// clears the flag only after a container has taken focus; when the row has no container
        /// yet it scrolls the item into view and tries again on the next generator status change.
        /// </summary>
        private void ItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            if (!selected_item_can_be_focused || ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                return;
            var result = ItemContainerGenerator.ContainerFromItem(SelectedItem);

            if (result == null)
            {
                //Выбрать элемент
                if (SelectedItem != null)
                {
                    this.list_view.ScrollIntoView(SelectedItem);
                }
                else
                {
                    // With no selection the first item is taken, if the list has one.
                    if (Items.Count > 0) SelectedItem = Items[0];
                }
                //Сфокусировать элемент
                var new_result = ItemContainerGenerator.ContainerFromItem(SelectedItem);
                // The container can still be missing right after ScrollIntoView; the flag then
                // stays set for the next status change.
                if (new_result is Control new_control)
                {
                    new_control.Focus();
                    selected_item_can_be_focused = false;
                }
            }
            else
            {
                ((Control)result).Focus();
                selected_item_can_be_focused = false;
            }
        }

        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The list itself takes keyboard focus by Tab only while it has no items.
            this.IsTabStop = Items.Count == 0;
            // A selection is chosen only when items are added while nothing is selected.
            if (SelectedIndex != -1 || e.Action != NotifyCollectionChangedAction.Add) return;
            // Every chosen selection ends the return-to-parent search and asks
            // ItemContainerGeneratorStatusChanged to focus the row.
            void SetSelectedIndex(int index)
            {
                is_return_to_parent = false;
                selected_item_can_be_focused = true;
                SelectedIndex = index;
            }

            if (is_return_to_parent)
            {
                // Without a stored path the first item is taken.
                if (string.IsNullOrEmpty(parent_full_path))
                {
                    SetSelectedIndex(0);
                }
                else
                {
                    // Only the first item of each Add is compared; an item that doesn't match
                    // leaves nothing selected, so the search goes on with the next addition.
                    // Example: after EntryPath goes from \a\b to \a, the entry with full path \a\b
                    // is selected when it arrives.
                    var added_directory = (FileManagerFilesListItemViewModel)e.NewItems[0];

                    if (added_directory.CommonEntry.FullPath == parent_full_path)
                    {
                        var index = Items.IndexOf(added_directory);
                        SetSelectedIndex(index);
                    }
                }
            }
            else
            {
                // An ordinary fill selects the first added item.
                SetSelectedIndex(0);
            }
        }

        private void Control_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter activates the selected item; Backspace asks for the parent with a null
            // parameter.
            switch (e.Key)
            {
                case Key.Enter:
                    ActivateEntryAsyncCommand.ExecuteAsync((FileManagerFilesListItemViewModel)SelectedItem);
                    break;
                case Key.Back:
                    GoToParentEntryAsyncCommand.ExecuteAsync(null);
                    break;
            }
        }

        private void Control_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both arrays are cast to the item view model type, so every added or removed item
            // must be a FileManagerFilesListItemViewModel.
            SelectionChangedCommand.Execute((e.AddedItems.Cast<FileManagerFilesListItemViewModel>().ToArray(), e.RemovedItems.Cast<FileManagerFilesListItemViewModel>().ToArray()));
        }

        /// <summary>
        /// Registered with handledEventsToo, so it still sees header thumb drags the header has
        /// handled; a column dragged below ColumnMinWidth is set back to that width.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (e.OriginalSource is not Thumb thumb) throw new InvalidCastException("thumb is not Thumb");
            if (thumb.TemplatedParent is not GridViewColumnHeader header) return;
            if (header.Column.ActualWidth < ColumnMinWidth) header.Column.Width = ColumnMinWidth;
        }

        /// <summary>
        /// True means a Button or UserItemControl is under the mouse, and the press handler then
        /// leaves the press alone.
        /// </summary>
        private bool MouseDownAllowed()
        {
            var button = FindVisualElementHelper.GetControlUnderMouse<Button>();
            if (button != null)
            {
                return true;
            }
            var item_user_control = FindVisualElementHelper.GetControlUnderMouse<UserItemControl>();
            if (item_user_control != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Изменить ширину столбцов
        /// </summary>
        private void ResizeColumns()
        {
            // Only a GridView view has columns to size.
            if (View is not GridView grid_view) return;
            //Вычисляес ширину первого столбца. Весь экран - ширина всех столбов, кроме первого
            double result = ActualWidth - 20;
            // Example: ActualWidth 600 and two other columns of 150 and 100 give 600 - 20 - 250 =
            // 330 for the first column; a result below ColumnMinWidth, including a negative one,
            // becomes ColumnMinWidth.
            for (int i = 1; i < grid_view.Columns.Count; i++) result -= grid_view.Columns[i].ActualWidth;
            grid_view.Columns[0].Width = result < ColumnMinWidth ? ColumnMinWidth : result;
        }

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(FileManagerFilesListControl), new PropertyMetadata(false));

        public static readonly DependencyProperty ActivateEntryAsyncCommandProperty =
            DependencyProperty.Register(nameof(ActivateEntryAsyncCommand), typeof(IAsyncCommand<FileManagerFilesListItemViewModel>), typeof(FileManagerFilesListControl));

        public static readonly DependencyProperty GoToParentEntryAsyncCommandProperty =
            DependencyProperty.Register(nameof(GoToParentEntryAsyncCommand), typeof(IAsyncCommand), typeof(FileManagerFilesListControl));

        public static readonly DependencyProperty SelectionChangedCommandProperty =
            DependencyProperty.Register(nameof(SelectionChangedCommand), typeof(SyncCommand<(FileManagerFilesListItemViewModel[] added, FileManagerFilesListItemViewModel[] removed)>), typeof(FileManagerFilesListControl));

        /// <summary>
        /// A shorter path counts as a move up, and the callback finds the entry on the old path
        /// directly below the new one. Example: old \a\b\c and new \a give the remainder \b\c and
        /// the entry \a\b; new \ and old \a\b give \a. If either path is null the length comparison
        /// is false and nothing happens.
        /// </summary>
        public static readonly DependencyProperty EntryPathProperty =
            DependencyProperty.Register(nameof(EntryPath), typeof(string), typeof(FileManagerFilesListControl), new PropertyMetadata(null, (d, e) =>
            {
                var new_path = e.NewValue as string;
                var old_path = e.OldValue as string;
                
                //Нажали крестик вверх, ставим в путь файл, где нажали.
                if (old_path?.Length > new_path?.Length)
                {
                    var right_part_path = new_path == @"\"
                        ? $@"\{old_path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).First()}"
                        : $@"{old_path.Substring(new_path.Length)}";

                    var parent_path = new_path == @"\"
                        ? $@"\{right_part_path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault()}"
                        : $@"{new_path}\{right_part_path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).First()}";

                    ((FileManagerFilesListControl)d).RequestReturnToParent(parent_path);
                }
            }));

        public static readonly DependencyProperty DropEntryAsyncCommandProperty =
            DependencyProperty.Register(nameof(DropEntryAsyncCommand), typeof(IAsyncCommand<string[]>), typeof(FileManagerFilesListControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ColumnMinWidthProperty =
            DependencyProperty.Register(nameof(ColumnMinWidth), typeof(double), typeof(FileManagerFilesListControl), new PropertyMetadata(10.0));

        /// <summary>
        /// Set by a double click so the next mouse-up skips its selection change.
        /// </summary>
        private bool is_double_click;
        /// <summary>
        /// Set by a press on a row and cleared on release, on every new press and once a drag
        /// attempt starts.
        /// </summary>
        private bool can_drag_and_drop;
        private Point? drag_and_drop_start_mouse_position;
        private ScrollViewer scroll_viewer;
        private ListView list_view;
        //Последний добавленный элемент должны получить фокус
        private bool selected_item_can_be_focused;
        /// <summary>
        /// Set by RequestReturnToParent and cleared when CollectionChanged picks a selection.
        /// </summary>
        private bool is_return_to_parent;
        /// <summary>
        /// Full path of the entry to select after moving up; null or empty falls back to the first
        /// item.
        /// </summary>
        private string parent_full_path;

        private readonly System.Windows.Threading.DispatcherTimer column_resize_timer;

        /// <summary>
        /// Adds the items from start_index to end_index, both included, to the selection; an index
        /// the collection rejects with ArgumentOutOfRangeException is skipped.
        /// </summary>
        private void SelectItemsInRange(int start_index, int end_index)
        {
            for (int i = start_index; i <= end_index; i++)
            {
                try
                {
                    var item = Items.GetItemAt(i);
                    SelectedItems.Add(item);
                }
                catch (ArgumentOutOfRangeException)
                {

                }
            }
        }

        /// <summary>
        /// Only prepares state; the selection happens when items are next added, in
        /// CollectionChanged, and focus follows in ItemContainerGeneratorStatusChanged.
        /// </summary>
        internal void RequestReturnToParent(string full_path)
        {
            this.parent_full_path = full_path;
            is_return_to_parent = true;
            selected_item_can_be_focused = true;
        }
    }
}
