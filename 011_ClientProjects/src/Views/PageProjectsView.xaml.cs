using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using ClientProjects.CommonItems;
using ClientProjects.ViewModels;

namespace ClientProjects.Views
{
    /// <summary>
    /// Страница проектов: the filtered, sorted project list and the region of the opened
    /// project. The list's events reach the view model's commands.
    /// </summary>
    public partial class PageProjectsView : UserControl
    {
        public PageProjectsView()
        {
            InitializeComponent();
        }

        private PageProjectsViewModel ViewModel => DataContext as PageProjectsViewModel;

        /// <summary>
        /// Pinned projects first, then by group, pin time and name; the order follows pin and
        /// group changes as they happen.
        /// </summary>
        private void ProjectsList_Loaded(object sender, RoutedEventArgs e)
        {
            if (CollectionViewSource.GetDefaultView(ProjectsList.ItemsSource) is ListCollectionView view && view.CustomSort == null)
            {
                view.CustomSort = new ProjectsListSorter();
                view.LiveSortingProperties.Add(nameof(ProjectElement.IsFavorite));
                view.LiveSortingProperties.Add(nameof(ProjectElement.GroupId));
                view.LiveSortingProperties.Add(nameof(ProjectElement.TimeOfLastPin));
                view.IsLiveSorting = true;
            }
            ViewModel?.ListBoxLoadedCommand.Execute(ProjectsList);
        }

        private void ProjectsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
            => ViewModel?.NavigateOnSelectedProjectViewCommand.Execute(null);

        private void ProjectItem_MouseEnter(object sender, MouseEventArgs e)
            => ViewModel?.MouseEnterProjectElementCommand.Execute(sender);

        private void ProjectItem_MouseLeave(object sender, MouseEventArgs e)
            => ViewModel?.MouseLeaveProjectElementCommand.Execute(sender);

        private void Splitter_DragCompleted(object sender, DragCompletedEventArgs e)
            => ViewModel?.ProjectListboxSizeChangedCommand.Execute(ListColumn.ActualWidth);
    }
}
