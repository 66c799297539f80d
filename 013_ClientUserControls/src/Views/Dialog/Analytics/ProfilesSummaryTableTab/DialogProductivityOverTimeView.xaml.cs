/*
 * Code-behind for a dialog whose only behaviour is exporting its grid. Releasing the left mouse
 * button on the export control copies the rows of DataGridProductivityOverTime to the clipboard
 * through DataGridHelper, leaving out the header row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientExtensions.Helpers.DataGrid;

namespace ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab
{
    /// <summary>
    ///     Interaction logic for DialogProductivityOverTimeView.xaml
    /// </summary>
    public partial class DialogProductivityOverTimeView : UserControl
    {
        #region -   Ctors   -

        public DialogProductivityOverTimeView()
        {
            InitializeComponent();
        }

        #endregion
        #region -   Events   -

        private void ExportToExcel_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataGridHelper.CopyToClipboard(DataGridProductivityOverTime, DataGridClipboardCopyMode.ExcludeHeader);
        }
        #endregion
    }
}
