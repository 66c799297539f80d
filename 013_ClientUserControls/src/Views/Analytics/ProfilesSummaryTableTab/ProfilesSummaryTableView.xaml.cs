/*
 * Code-behind for a data-grid table view that returns its rows to unsorted order when the user
 * presses F5 or through a mouse-button handler. Both triggers call one routine that resets the
 * collection view and the column headers together.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ClientUserControls.Views.Analytics.ProfilesSummaryTableTab
{
    /// <summary>
    ///     Interaction logic for ProfilesSummaryTableView.xaml
    /// </summary>
    public partial class ProfilesSummaryTableView : UserControl
    {
        #region -   Ctors   -

        public ProfilesSummaryTableView()
        {
            InitializeComponent();
        }

        #endregion

        #region -   Methods   -

        /// <summary>
        /// Does nothing unless the "ViewSource" resource's view is a ListCollectionView. It clears
        /// both SortDescriptions and CustomSort to drop both kinds of sorting, then clears each
        /// column's SortDirection so no header arrow still shows the old order.
        /// </summary>
        private void ResetSorting()
        {
            var collectionViewSource = (CollectionViewSource) Resources["ViewSource"];
            var listCollectionView = collectionViewSource.View as ListCollectionView;

            if (listCollectionView != null)
            {
                listCollectionView.SortDescriptions.Clear();
                listCollectionView.CustomSort = null;

                foreach (var col in DataGrid.Columns)
                {
                    col.SortDirection = null;
                }
            }
        }

        #endregion
        #region -   Events   -

        private void ProfilesSummaryTableView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // A UserControl is not focusable by default, so it must be made focusable before Focus
            // can give it the keyboard focus that lets the key handler see F5.
            Focusable = true;
            Focus();
        }

        private void OnUpdatePressed(object sender, MouseButtonEventArgs e)
        {
            ResetSorting();
        }
        private void ProfilesSummaryTableView_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5)
            {
                ResetSorting();
            }
        }
        #endregion
    }
}
