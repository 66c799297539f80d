/*
 * Code-behind for a dialog that creates changes for several kits at once. Each grid selection
 * change sends the selected items, copied into a list, to the view model's command. A collection
 * view filter shows only ProjectControlKitEx items whose IsVisible is true.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using ClientExtensions.Behaviors;
using ClientExtensions.Helpers;
using ClientProjectControl.Dialogs.ViewModels;

namespace ClientProjectControl.Dialogs.Views
{
    public partial class DialogCreateMultipleKitChangesView : UserControl
    {
        public DialogCreateMultipleKitChangesView()
        {
            InitializeComponent();
        }

        /// <summary>Hands the kits selected in the grid to the view model.</summary>
        private void LeftDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            (DataContext as DialogCreateMultipleKitChangesViewModel)?.SelectedKitChangedCommand.Execute(LeftDataGrid.SelectedItems.Cast<object>().ToList());

        private void ViewSourceCollection_OnFilter(object sender, FilterEventArgs e)
        {
            // Items of any other type leave Accepted unchanged, so they stay accepted by default.
            if (e.Item is ProjectControlKitEx model)
            {
                e.Accepted = model.IsVisible;
            }
        }
    }
}
