/*
 * User control that shows a file-system tree and passes settings and events between its XAML and a
 * TreeViewFileManagerViewModel held in DataContext. Four dependency properties carry the selection
 * mode, visibility mode, parent auto-selection and loading flag; OnApplyTemplate copies the first
 * three into the view model and reads the loading flag back from it. Expanding or collapsing a
 * directory item is forwarded to the view model, and checkbox clicks, checks and unchecks are
 * re-raised as the plain Click, Checked and Unchecked events that a hosting view subscribes to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ClientUserControls.ViewModels.FileManager;
using ClientUserControls.ViewModels.CommonItem.FileManager;
using Extensions.CommonTypes.FileType;

namespace ClientUserControls.Views.FileManager
{
    /// <summary>
    /// Interaction logic for TreeViewFileManagerView.xaml
    /// </summary>
    public partial class TreeViewFileManagerView : UserControl
    {
        #region ...

        #region SelectionModsProperty

        /// <summary>
        /// Defaults to CascadeMultipleFilesAndFolders when a host sets nothing; the value reaches
        /// the view model only in OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty SelectionModsProperty = DependencyProperty.Register(
            "SelectionMods",
            typeof(TreeViewFileManagerViewModel.TreeViewFileManagerSelectionMods),
            typeof(TreeViewFileManagerView),
            new PropertyMetadata(TreeViewFileManagerViewModel.TreeViewFileManagerSelectionMods.CascadeMultipleFilesAndFolders));

        public TreeViewFileManagerViewModel.TreeViewFileManagerSelectionMods SelectionMods
        {
            get => (TreeViewFileManagerViewModel.TreeViewFileManagerSelectionMods)GetValue(SelectionModsProperty);
            set => SetValue(SelectionModsProperty, value);
        }
        #endregion
        #region VisibilityModsProperty

        /// <summary>
        /// Defaults to ShowFiles and, like SelectionMods, is copied to the view model's
        /// VisibilityMode in OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty VisibilityModsProperty = DependencyProperty.Register(
            "VisibilityMods",
            typeof(TreeViewFileManagerViewModel.TreeViewFileManagerVisibilityMods),
            typeof(TreeViewFileManagerView),
            new PropertyMetadata(TreeViewFileManagerViewModel.TreeViewFileManagerVisibilityMods.ShowFiles));

        public TreeViewFileManagerViewModel.TreeViewFileManagerVisibilityMods VisibilityMods
        {
            get => (TreeViewFileManagerViewModel.TreeViewFileManagerVisibilityMods)GetValue(VisibilityModsProperty);
            set => SetValue(VisibilityModsProperty, value);
        }
        #endregion
        #region AutoSelectParentsProperty

        /// <summary>
        /// Defaults to true; copied to IsParentAutoSelectionEnabled on the view model.
        /// </summary>
        public static readonly DependencyProperty AutoSelectParentsProperty = DependencyProperty.Register(
            "AutoSelectParents",
            typeof(bool),
            typeof(TreeViewFileManagerView),
            new PropertyMetadata(true));

        public bool AutoSelectParents
        {
            get => (bool)GetValue(AutoSelectParentsProperty);
            set => SetValue(AutoSelectParentsProperty, value);
        }

        #endregion

        #region IsLoadingProperty

        /// <summary>
        /// Flows the other way from the three settings above: OnApplyTemplate copies the view
        /// model's IsLoading into it, once.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(
            "IsLoading",
            typeof(bool),
            typeof(TreeViewFileManagerView),
            new PropertyMetadata(false));

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        #endregion

        #endregion

        public TreeViewFileManagerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with the original checkbox as sender and the routed event args, so handlers can
        /// tell which item changed.
        /// </summary>
        public event EventHandler Checked;
        
        public event EventHandler Click;

        public event EventHandler Unchecked;
        
        private async void OnExpanded(object sender, RoutedEventArgs e)
        {
            // Only directory entries are forwarded; BaseEntry must be a CommonFileSystemEntry, or
            // the direct cast throws.
            if (DataContext is TreeViewFileManagerViewModel vm &&
                sender is TreeViewItem item &&
                item.DataContext is FileSystemObjectInfo entry &&
                ((CommonFileSystemEntry)entry.BaseEntry).IsDirectory)
            {
                await vm.OnEntryExpandedAsync(entry);
            }
        }

        private void OnCollapsed(object sender, RoutedEventArgs e)
        {
            if (DataContext is TreeViewFileManagerViewModel vm && 
                sender is TreeViewItem item && 
                item.DataContext is FileSystemObjectInfo entry &&
                ((CommonFileSystemEntry)entry.BaseEntry).IsDirectory)
            {
                // Uses the same directory-only filter as OnExpanded, but the view model call here
                // is synchronous.
                vm.OnEntryCollapsed(entry);
            }
        }
        
        private void OnCheckBoxClick(object sender, RoutedEventArgs e)
        {
            Click?.Invoke(sender, e);
        }

        private void OnCheckBocChecked(object sender, RoutedEventArgs e)
        {
            Checked?.Invoke(sender, e);
        }

        private void OnCheckBoxUnchecked(object sender, RoutedEventArgs e)
        {
            Unchecked?.Invoke(sender, e);
        }

        public override void OnApplyTemplate()
        {
            // If DataContext is not yet a TreeViewFileManagerViewModel when the template applies,
            // this method copies no settings.
            if (DataContext is TreeViewFileManagerViewModel vm)
            {
                vm.VisibilityMode = VisibilityMods;
                vm.SelectionMode = SelectionMods;
                vm.IsParentAutoSelectionEnabled = AutoSelectParents;
                IsLoading = vm.IsLoading;
            }
            base.OnApplyTemplate();
        }
    }
}
