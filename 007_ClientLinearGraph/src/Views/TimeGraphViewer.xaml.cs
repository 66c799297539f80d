/*
 * Hosts the time graph view bound to the shared TimeGraphModel instance. Clicked elements take
 * focus, and the mouse wheel over the tree pans the graph with Shift held or zooms it with Ctrl
 * held.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientLinearGraph.TimeGraph;

namespace ClientLinearGraph.Views
{
    /// <summary>
    /// TimeGraphViewer.xaml 的交互逻辑
    /// </summary>
    public partial class TimeGraphViewer : UserControl
    {
        public TimeGraphViewer()
        {
            InitializeComponent();
            // Every viewer built this way reads and writes the same model state.
            DataContext = TimeGraphModel.Instance;
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as FrameworkElement)?.Focus();
        }

        private void TreeView_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (DataContext is TimeGraphModel model)
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    // The pan step shrinks as Scale grows: Delta 120 at Scale 2 gives 60, so
                    // ScrollValue drops by 60. Shift is checked first, so Shift+Ctrl pans.
                    var delta = (int)(e.Delta * (1.0 / model.Scale));
                    model.ScrollValue -= delta;
                    e.Handled = true;
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // Each wheel event changes Scale by exactly one, whatever the size of Delta.
                    // Without a modifier the event stays unhandled, so the tree scrolls normally.
                    model.Scale += e.Delta > 0 ? 1 : -1;
                    e.Handled = true;
                }
            }
        }
    }
}
