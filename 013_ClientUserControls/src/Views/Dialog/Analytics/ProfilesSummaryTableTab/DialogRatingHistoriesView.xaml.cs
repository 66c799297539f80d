using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientExtensions.Helpers.DataGrid;

namespace ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab
{
    /// <summary>
    ///     Interaction logic for DialogRatingHistoriesView.xaml
    /// </summary>
    public partial class DialogRatingHistoriesView : UserControl
    {
        #region -   Ctors   -

        public DialogRatingHistoriesView()
        {
            InitializeComponent();
        }

        #endregion
        #region -   Events   -

        private void ExportToExcel_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Copies the rows of the grid named DataGridRatingHistories, without the header
            // row.
            DataGridHelper.CopyToClipboard(DataGridRatingHistories, DataGridClipboardCopyMode.ExcludeHeader);
        }

        #endregion
    }
}
