/*
 * Code-behind for the main engineers table. Shift plus mouse wheel scrolls the engineers scroller
 * horizontally. The projects scroller takes over vertical wheel scrolling only while the pointer
 * is over one of its DataGrids or directly over itself.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientExtensions.Helpers;

namespace ClientUserControls.Views.Analytics.MainEngineersTab
{
    /// <summary>
    /// Логика взаимодействия для MainEngineersTableView.xaml
    /// </summary>
    public partial class MainEngineersTableView
    {
        public MainEngineersTableView()
        {
            InitializeComponent();
        }

     
        private void EngineersScrollViewer_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                if (this.EngineersScrollViewer == null) return;
                // With a delta of 120 at offset 300, the view moves left to 180. Marking the event
                // handled stops the default vertical scroll.
                this.EngineersScrollViewer.ScrollToHorizontalOffset(this.EngineersScrollViewer.HorizontalOffset - e.Delta);
                e.Handled = true;
            }
        }
        private void ProjectsScrollViewer_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = (ScrollViewer) sender;
            var grids = scrollViewer.FindVisualChildren<DataGrid>();
            // A DataGrid under the pointer would otherwise consume the wheel itself, so the outer
            // viewer scrolls and handles the event. Elsewhere the event passes on untouched.
            if (grids.Any(grid => grid.IsMouseOver) || scrollViewer.IsMouseDirectlyOver)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
                e.Handled = true;
            }
        }
    }

}
