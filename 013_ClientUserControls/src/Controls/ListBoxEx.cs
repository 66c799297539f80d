/*
 * ListBox that stores IsLoading and StateMessage values and adds two optional behaviors. The first
 * turns the mouse wheel into horizontal scrolling, and the second brings the first selected item
 * into view once and gives it keyboard focus. Both rely on the ScrollViewerEx inside the
 * template's Grid, which the Loaded handler finds and hooks. The instance created in the
 * constructor is only a placeholder with no visual parent, so the first Loaded always replaces it.
 */
namespace ClientUserControls.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using ClientExtensions.Helpers;

    public sealed class ListBoxEx : ListBox
    {
        public static readonly DependencyProperty IsLoadingProperty =
           DependencyProperty.Register(
               "IsLoading",
               typeof(bool),
               typeof(ListBoxEx),
               new PropertyMetadata(false)
               );

        public static readonly DependencyProperty StateMessageProperty =
          DependencyProperty.Register(
              "StateMessage",
              typeof(string),
              typeof(ListBoxEx),
              new PropertyMetadata(
                  null
                  )
              );

        public static readonly DependencyProperty HorizontalScrollOnMouseWheelProperty =
            DependencyProperty.Register(
                "HorizontalScrollOnMouseWheel",
                typeof(bool),
                typeof(ListBoxEx),
                new PropertyMetadata(
                    false
                    )
                );

        /// <summary>
        /// Read only when the Loaded handler finds the scroll viewer. Setting it later has no
        /// effect.
        /// </summary>
        public static readonly DependencyProperty ShowSelectedItemOnLoadProperty =
            DependencyProperty.Register(
                "ShowSelectedItemOnLoad",
                typeof(bool),
                typeof(ListBoxEx),
                new PropertyMetadata(
                    false
                    )
                );

        // Using a DependencyProperty as the backing store for IsLoading.
        // This enables animation, styling, binding, etc...
        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public string StateMessage
        {
            get => (string)GetValue(StateMessageProperty);
            set => SetValue(StateMessageProperty, value);
        }

        public bool HorizontalScrollOnMouseWheel
        {
            get => (bool)GetValue(HorizontalScrollOnMouseWheelProperty);
            set => SetValue(HorizontalScrollOnMouseWheelProperty, value);
        }

        public bool ShowSelectedItemOnLoad
        {
            get => (bool)GetValue(ShowSelectedItemOnLoadProperty);
            set => SetValue(ShowSelectedItemOnLoadProperty, value);
        }

        /// <summary>
        /// Starts as a detached placeholder and is replaced by the template's scroll viewer on
        /// load.
        /// </summary>
        private ScrollViewerEx scroll_viewer_ex;

        public ListBoxEx()
        {
            scroll_viewer_ex = new ScrollViewerEx();
            Loaded += ListBoxEx_Loaded;
        }

        private void ListBoxEx_Loaded(object sender, RoutedEventArgs e)
        {
            // The placeholder has no visual parent, so this branch runs on the first Loaded. Later
            // Loaded events skip it while the found viewer stays in the tree, which keeps the
            // wheel handler from being added twice.
            if (scroll_viewer_ex == null || VisualTreeHelper.GetParent(scroll_viewer_ex) == null)
            {
                var grid = ((DependencyObject)sender).GetChildrenElement<Grid>();
                scroll_viewer_ex = grid.GetChildrenElement<ScrollViewerEx>();
                scroll_viewer_ex.PreviewMouseWheel += ScrollViewerEx_PreviewMouseWheel;
                // The handler removes itself after the first selection change that adds an item,
                // so only the initial selection is scrolled to.
                if(ShowSelectedItemOnLoad)
                    SelectionChanged += ListBoxEx_ShowSelectedItemOnLoad;
            }
        }

        private void ListBoxEx_ShowSelectedItemOnLoad(object sender, SelectionChangedEventArgs e)
        {
            // A selection change that only removes items leaves the handler waiting.
            if (e.AddedItems.Count == 0) return;
            SelectionChanged -= ListBoxEx_ShowSelectedItemOnLoad;
            ScrollIntoView(e.AddedItems[0]);
            // For an item whose container has not been generated, ContainerFromItem returns null.
            Keyboard.Focus(ItemContainerGenerator.ContainerFromItem(e.AddedItems[0]) as IInputElement);
        }

        private void ScrollViewerEx_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scroll_viewer = sender as ScrollViewerEx;
            if (scroll_viewer == null) return;

            if (HorizontalScrollOnMouseWheel)
            {
                // A positive Delta (wheel up) scrolls left and a negative one scrolls right. The
                // step is 1 when CanContentScroll is on, where offsets count items, or 48 when
                // offsets are in pixels. For example, in pixel mode at offset 100, one notch up
                // gives 52.
                int delta = e.Delta > 0 ?
                    scroll_viewer.CanContentScroll ?
                    -1 : -48 :
                    scroll_viewer.CanContentScroll ?
                    1 : 48;
                double new_offset = scroll_viewer.HorizontalOffset + delta;
                scroll_viewer.ScrollToHorizontalOffset(new_offset);
                // Marking the event handled stops the viewer from also scrolling vertically.
                e.Handled = true;
            }
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated && SelectedIndex != -1)
            {
                DependencyObject item = ItemContainerGenerator.ContainerFromIndex(SelectedIndex);
                if (item == null)
                {
                    scroll_viewer_ex.ScrollToVerticalOffset(SelectedIndex);
                }
                else
                {
                    ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                }
            }
        }
    }
}
