/*
 * Code-behind for a dialog whose list can be copied to the clipboard as tab-separated text, ready
 * to paste into spreadsheet cells. The copy handler walks each list item and each GridView column.
 * For each column it reads the binding path from the cell template, then resolves that path on the
 * item by reflection through GetTargetValue.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab
{
    /// <summary>
    ///     Interaction logic for DialogExceedMedianWarningView.xaml
    /// </summary>
    public partial class DialogExceedMedianWarningView : UserControl
    {
        #region -   Ctors   -

        public DialogExceedMedianWarningView()
        {
            InitializeComponent();
        }

        #endregion
        
        
        #region -   Events   -

        /// <summary>
        /// Requires every column's CellTemplate to have a TextBlock root whose Text is bound by a
        /// path. Each cell becomes its value followed by a tab, a blank or whitespace value becomes
        /// a bare tab, and each row ends in CRLF. For example, an item with Name "A" and Count 3 in
        /// two columns gives "A\t3\t\r\n".
        /// </summary>
        private void ExportToExcel_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var gridView = ExceedMedianListView.View as GridView;
            if (gridView == null)
                return;

            var clipboard = string.Empty;
            foreach (var cont in ExceedMedianListView.Items)
            {
                foreach (var gridViewColumn in gridView.Columns)
                {
                    var span = gridViewColumn.CellTemplate.LoadContent() as TextBlock;
                    var bindingToString = BindingOperations.GetBinding(span, TextBlock.TextProperty);
                    clipboard += string.IsNullOrWhiteSpace(GetTargetValue(cont, bindingToString.Path.Path)?.ToString()) ?
                        "\t" : GetTargetValue(cont, bindingToString.Path.Path) + "\t";
                }

                clipboard += "\r\n";
            }

            // Passing true keeps the text on the clipboard after the application exits.
            Clipboard.SetDataObject(clipboard, true);
        }



        private T GetVisualChild<T>(Visual parent)
            where T : Visual
        {
            T child = default(T);

            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; ++i)
            {
                var new_child = (Visual) VisualTreeHelper.GetChild(parent, i);
                child = new_child as T;
                if (child == null)
                    child = GetVisualChild<T>(new_child);
                else
                    break;
            }

            return child;
        }


        /// <summary>
        /// Follows a dotted path one property at a time; for example, "Profile.Name" reads Profile
        /// and then Name from it. A null value along the way ends the walk and returns null.
        /// </summary>
        private object GetTargetValue(object target, string property_name)
        {
            var split_prop_name = property_name.Split('.');
            foreach (var name in split_prop_name)
            {
                var type = target.GetType();
                target = type.InvokeMember(name, BindingFlags.GetProperty, null, target, null);
                if (target == null)
                    break;
            }

            return target;
        }

        #endregion
    }
}
