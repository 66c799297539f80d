/*
 * Shows file-system entries as a tree of check boxes, loads a folder's children when it is opened,
 * and keeps check marks consistent between parents and children. Expanding a tree item runs
 * ExpandedCommand, which explores the entry through the core file-manager logic and raises update
 * events around that work. Checking or unchecking a box fixes up the ancestors first, may explore
 * the folder, and then spreads the new state through children in the way ItemSelectionMod chooses.
 * The spam_lock field and the IsLoading flag are state shared by these steps.
 */
using ClientCommand;
using ClientExtensions.Contracts.FileManager;
using ClientExtensions.Types;
using CoreLogicC;
using Extensions.CommonTypes.FileType;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// A templated control that is also its own change source for IsLoading, so a template can bind
    /// to IsLoading for a busy indicator.
    /// </summary>
    public sealed class TreeViewFileManager : Control, INotifyPropertyChanged
    {
        private bool is_loading;
        /// <summary>
        /// Re-entry guard: setting children's IsChecked below may run this handler again, and while
        /// it is true those nested runs skip spreading the state but still fix parents and raise
        /// events.
        /// </summary>
        private bool spam_lock;
        /// <summary>
        /// Binds two-way by default, so a plain binding writes a replaced collection back to the
        /// source.
        /// </summary>
        public static readonly DependencyProperty ItemsCollectionProperty = DependencyProperty.Register("ItemsCollection", typeof(System.Collections.ObjectModel.ObservableCollection<ITreeViewFileManagerEntry>), typeof(TreeViewFileManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public System.Collections.ObjectModel.ObservableCollection<ITreeViewFileManagerEntry> ItemsCollection { get => (System.Collections.ObjectModel.ObservableCollection<ITreeViewFileManagerEntry>)GetValue(ItemsCollectionProperty); set => SetValue(ItemsCollectionProperty, value); }

        /// <summary>
        /// Defaults to OnlyFiles; passed to ExploreEntry with ItemSelectionMod.
        /// </summary>
        public static readonly DependencyProperty ItemsVisibilityModProperty = DependencyProperty.Register("ItemsVisibilityMod", typeof(TreeViewFileManagerVisibilityMods), typeof(TreeViewFileManager), new PropertyMetadata(TreeViewFileManagerVisibilityMods.OnlyFiles));
        public TreeViewFileManagerVisibilityMods ItemsVisibilityMod { get => (TreeViewFileManagerVisibilityMods)GetValue(ItemsVisibilityModProperty); set => SetValue(ItemsVisibilityModProperty, value); }

        /// <summary>
        /// Defaults to OnlyAllCascade, the recursive mode in CheckBoxCheckedChanged's switch.
        /// </summary>
        public static readonly DependencyProperty ItemSelectionModProperty = DependencyProperty.Register("ItemSelectionMod", typeof(TreeViewFileManagerSelectionMods), typeof(TreeViewFileManager), new PropertyMetadata(TreeViewFileManagerSelectionMods.OnlyAllCascade));
        public TreeViewFileManagerSelectionMods ItemSelectionMod { get => (TreeViewFileManagerSelectionMods)GetValue(ItemSelectionModProperty); set => SetValue(ItemSelectionModProperty, value); }

        /// <summary>
        /// When true, each check change recomputes every ancestor's state through CheckParentState.
        /// </summary>
        public static readonly DependencyProperty AutoSelectParentsProperty = DependencyProperty.Register("AutoSelectParents", typeof(bool), typeof(TreeViewFileManager), new FrameworkPropertyMetadata(true));
        public bool AutoSelectParents { get => (bool)GetValue(AutoSelectParentsProperty); set => SetValue(AutoSelectParentsProperty, value); }

        public event EventHandler OnClick;
        public event EventHandler OnChecked;
        public event EventHandler OnUnchecked;
        public event EventHandler OnIndeterminate;
        public event EventHandler<ITreeViewFileManagerEntry> OnEntriesUpdateStart;
        public event EventHandler<ITreeViewFileManagerEntry> OnEntriesUpdateEnd;
        public event EventHandler<ITreeViewFileManagerEntry> OnExpandedChanged;

        public bool IsLoading { get => is_loading; set => SetField(ref is_loading, value); }

        public IAsyncCommand<CheckBox> CheckBoxCheckedCommand { get; }
        public IAsyncCommand<CheckBox> CheckBoxUnCheckedCommand { get; }
        public SyncCommand<CheckBox> CheckBoxClickCommand { get; }
        public IAsyncCommand<ITreeViewFileManagerEntry> ExpandedCommand { get; }


        /// <summary>
        /// The Checked and Unchecked commands share one handler, which tells them apart by reading
        /// check_box.IsChecked.
        /// </summary>
        public TreeViewFileManager()
        {
            CheckBoxCheckedCommand = new AsyncCommand<CheckBox>(CheckBoxCheckedChanged);
            CheckBoxUnCheckedCommand = new AsyncCommand<CheckBox>(CheckBoxCheckedChanged);
            CheckBoxClickCommand = new SyncCommand<CheckBox>(CheckBoxClick);
            ExpandedCommand = new AsyncCommand<ITreeViewFileManagerEntry>(Expanded);
            // An opened folder of the tree in the template loads its entries: the item's Expanded
            // event bubbles up to this control.
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler((sender, e) =>
            {
                // Only expansions of items whose DataContext is an entry are handled; other
                // TreeViewItem expansions that bubble here are ignored.
                if (e.OriginalSource is TreeViewItem { DataContext: ITreeViewFileManagerEntry entry })
                    ExpandedCommand.Execute(entry);
            }));
        }
        /// <summary>
        /// Dummy entries and root entries (no Parent) are not explored, but OnExpandedChanged is
        /// raised for every expanded entry.
        /// </summary>
        private async System.Threading.Tasks.Task Expanded(ITreeViewFileManagerEntry entry)
        {
            if (!entry.IsDummy)
                if (entry.Parent != null)
                    await UpdateEntry(entry);

            OnExpandedChanged?.Invoke(this, entry);
        }
        /// <summary>
        /// IsLoading brackets the await; if ExploreEntry throws, the lines after it don't run, so
        /// IsLoading stays true and OnEntriesUpdateEnd is not raised.
        /// </summary>
        private async System.Threading.Tasks.Task UpdateEntry(ITreeViewFileManagerEntry entry)
        {
            OnEntriesUpdateStart?.Invoke(this, entry);
            IsLoading = true;
            await entry.ExploreEntry(CoreLogicFactory.Instance.FileManagerLogic, ItemSelectionMod, ItemsVisibilityMod);
            IsLoading = false;
            OnEntriesUpdateEnd?.Invoke(this, entry);
        }
        private async System.Threading.Tasks.Task CheckBoxCheckedChanged(CheckBox check_box)
        {
            ITreeViewFileManagerEntry entry = check_box.DataContext as ITreeViewFileManagerEntry;
            if (entry == null || entry.IsDummy)
                return;

            if (AutoSelectParents)
                CheckParentState(entry);

            // A directory whose base entry lists entries but which has fewer than two child nodes
            // is explored first, so the propagation below has real children to set.
            if (entry.BaseEntry.IsDirectory)
                if (entry.BaseEntry.CommonFileSystemEntriesFileManager.Length > 0)
                    if (entry.Children.Count < 2)
                        await UpdateEntry(entry);

            if (!spam_lock)
            {
                spam_lock = true;
                // OnlyFiles, OnlyFolders and OnlyVisibleAll set only direct children (files,
                // folders or all), without recursion; the two Cascade modes first explore
                // unexplored child folders and then recurse; AllFiles, AllFolders and AutoFile
                // clear every other matching entry in the whole tree, giving single-choice
                // behaviour.
                switch (ItemSelectionMod)
                {
                    case TreeViewFileManagerSelectionMods.OnlyFiles:
                        SetChildrenState(entry, check_box.IsChecked, true, false);
                        break;
                    case TreeViewFileManagerSelectionMods.OnlyFolders:
                        SetChildrenState(entry, check_box.IsChecked, false, false);
                        break;
                    case TreeViewFileManagerSelectionMods.OnlyVisibleAll:
                        SetChildrenState(entry, check_box.IsChecked, null, false);
                        break;
                    case TreeViewFileManagerSelectionMods.OnlyAllFoldersCascade:
                        // Only direct child folders are explored here; deeper unexplored folders
                        // keep their placeholder and are skipped by SetChildrenState's guard.
                        foreach (var child in entry.Children.Where(manager_entry => !manager_entry.IsDummy && manager_entry.BaseEntry.IsDirectory && !manager_entry.IsExplored))
                            await UpdateEntry(child);

                        SetChildrenState(entry, check_box.IsChecked, false);
                        break;
                    case TreeViewFileManagerSelectionMods.OnlyAllCascade:
                        foreach (var child in entry.Children.Where(manager_entry => !manager_entry.IsDummy && manager_entry.BaseEntry.IsDirectory && !manager_entry.IsExplored))
                            await UpdateEntry(child);

                        SetChildrenState(entry, check_box.IsChecked);
                        break;
                    case TreeViewFileManagerSelectionMods.AllFiles:
                        UnCheckAll(entry, true);
                        break;
                    case TreeViewFileManagerSelectionMods.AllFolders:
                        UnCheckAll(entry, false);
                        break;
                    case TreeViewFileManagerSelectionMods.AutoFile:
                        UnCheckAll(entry);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                spam_lock = false;
            }

            // These events use the check box as sender rather than this control.
            if (check_box.IsChecked == true)
                OnChecked?.Invoke(check_box, EventArgs.Empty);
            else if (check_box.IsChecked == false)
                OnUnchecked?.Invoke(check_box, EventArgs.Empty);
            else
                OnIndeterminate?.Invoke(check_box, EventArgs.Empty);
        }
        /// <summary>
        /// Finds the root, clears it unless it is the entry itself, then recursively sets matching
        /// entries to false (files for true, folders for false, everything for null), sparing only
        /// the entry with exception_entry's Id.
        /// </summary>
        private void UnCheckAll(ITreeViewFileManagerEntry exception_entry, bool? files_or_folder = null)
        {
            var first_parent = GetFirstParent(exception_entry);
            // Entries are matched by BaseEntry.Id, not by reference.
            if (first_parent.BaseEntry.Id != exception_entry.BaseEntry.Id && first_parent.IsChecked != false)
                first_parent.IsChecked = false;

            // The recursion still descends into exception_entry's own subtree, so its matching
            // descendants are unchecked too.
            SetChildrenState(first_parent, false, files_or_folder, true, exception_entry);
        }
        /// <summary>
        /// Follows Parent links to the top; an entry without a parent is returned as is.
        /// </summary>
        private ITreeViewFileManagerEntry GetFirstParent(ITreeViewFileManagerEntry entry)
        {
            while (true)
            {
                if (entry.Parent != null)
                    entry = entry.Parent;
                else
                    return entry;
            }
        }
        /// <summary>
        /// A click that leaves the box indeterminate is turned into unchecked, so the user never
        /// picks the mixed state directly; CheckParentState is what sets it on parents.
        /// </summary>
        private void CheckBoxClick(CheckBox check_box)
        {
            if (check_box.IsChecked == null)
                check_box.IsChecked = false;

            OnClick?.Invoke(check_box, EventArgs.Empty);
        }
        /// <summary>
        /// Walks up one level at a time: a parent becomes true if all its non-dummy children are
        /// true, false if all are false, otherwise null. For example, children [true, false] make
        /// the parent null, and that null then makes the grandparent null too. A parent with no
        /// non-dummy children becomes true, since All is true on an empty list.
        /// </summary>
        private void CheckParentState(ITreeViewFileManagerEntry entry)
        {
            while (true)
            {
                if (entry.Parent == null)
                    return;

                var parent = entry.Parent;
                var check_box_list = parent.Children.Where(manager_entry => !manager_entry.IsDummy).ToList();
                if (check_box_list.All(manager_entry =>
                    manager_entry.IsChecked == true))
                    parent.IsChecked = true;
                else if (check_box_list.All(manager_entry =>
                    manager_entry.IsChecked == false))
                    parent.IsChecked = false;
                else
                    parent.IsChecked = null;

                entry = parent;
            }
        }
        /// <summary>
        /// Sets children to state, choosing files (true), folders (false) or all (null) by
        /// files_or_folder, skipping children already in that state and the one matching
        /// exception_entry's Id.
        /// </summary>
        private void SetChildrenState(ITreeViewFileManagerEntry entry, bool? state, bool? files_or_folder = null, bool cascade_update = true, ITreeViewFileManagerEntry exception_entry = null)
        {
            // Returns for null Children, non-directories, dummies, or a folder whose only child is
            // a dummy (not yet explored); the null check comes first, so Count is never read on a
            // null list.
            if (!(entry.Children != null && entry.BaseEntry.IsDirectory && !entry.IsDummy) || (entry.Children.Count == 1 && entry.Children.First().IsDummy)) return;

            if (files_or_folder == true)
            {
                foreach (var child_entry in entry.Children.Where(manager_entry => !manager_entry.IsDummy && !manager_entry.BaseEntry.IsDirectory))
                {
                    if (child_entry.IsChecked != state)
                    {
                        if (exception_entry != null && exception_entry.BaseEntry.Id == child_entry.BaseEntry.Id) continue;
                        child_entry.IsChecked = state;
                    }
                }
            }
            else if (files_or_folder == false)
            {
                foreach (var child_entry in entry.Children.Where(manager_entry => !manager_entry.IsDummy && manager_entry.BaseEntry.IsDirectory))
                {
                    if (child_entry.IsChecked != state)
                    {
                        if (exception_entry != null && exception_entry.BaseEntry.Id == child_entry.BaseEntry.Id) continue;
                        child_entry.IsChecked = state;
                    }
                }
            }
            else
            {
                foreach (var child_entry in entry.Children.Where(manager_entry => !manager_entry.IsDummy))
                {
                    if (child_entry.IsChecked != state)
                    {
                        if (exception_entry != null && exception_entry.BaseEntry.Id == child_entry.BaseEntry.Id) continue;
                        child_entry.IsChecked = state;
                    }
                }
            }

            // Recursion visits every non-dummy child whatever its kind, so in files-only mode the
            // files inside nested folders are set even though those folders are not; file children
            // return at the guard.
            if (!cascade_update) return;
            foreach (var child_entry in entry.Children.Where(manager_entry => !manager_entry.IsDummy))
            {
                SetChildrenState(child_entry, state, files_or_folder, cascade_update, exception_entry);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string property_name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
        }
        /// <summary>
        /// Returns false and raises nothing when the value is unchanged; otherwise stores it and
        /// raises PropertyChanged with the caller's property name.
        /// </summary>
        private bool SetField<T>(ref T field, T value, [CallerMemberName] string property_name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(property_name);
            return true;
        }
    }
}
