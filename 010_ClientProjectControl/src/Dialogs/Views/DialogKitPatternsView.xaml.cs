/*
 * Code-behind for a kit patterns dialog that forwards stage and tab selection changes to view
 * model commands.
 */
using System.Windows.Controls;

namespace ClientProjectControl.Dialogs.Views
{
    public partial class DialogKitPatternsView : UserControl
    {
        public DialogKitPatternsView()
        {
            InitializeComponent();
        }

        private void ZeroColumn_OnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            (DataContext as ViewModels.DialogKitPatternsViewModel)?.StageSelectionChangedCommand.Execute(null);

        private void TabControlName_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors, so only events raised by the tab
            // control itself count as tab changes.
            if (e.OriginalSource == TabControlName)
                (DataContext as ViewModels.DialogKitPatternsViewModel)?.TabChangedCommand.Execute(null);
        }
    }
}
