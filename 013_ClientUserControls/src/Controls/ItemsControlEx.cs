/*
 * ItemsControl that, when HideHorizontalOverload is on, collapses item containers from the front
 * while its inner StackPanel is wider than the control. It shows them again in reverse order once
 * there is room. On the first Loaded it finds the StackPanel through the template nesting Border,
 * Grid, ItemsPresenter and hooks the size and collection events. items_width records the width
 * each hidden container had, so its count equals the number of hidden front items and its last
 * entry decides when the most recent one fits back. HasHiddenItemsCommand receives true or false
 * as hidden items appear or disappear, and HasItems mirrors whether Items is non-empty.
 */
namespace ClientUserControls.Controls
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ClientCommand;
    using ClientExtensions.Helpers;

    public sealed class ItemsControlEx : ItemsControl
    {
        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register(
                "IsLoading",
                typeof(bool),
                typeof(ItemsControlEx),
                new PropertyMetadata(false)
                );

        public static readonly DependencyProperty StateMessageProperty =
           DependencyProperty.Register(
               "StateMessage",
               typeof(string),
               typeof(ItemsControlEx),
               new PropertyMetadata(
                   null
                   )
               );

        public static readonly DependencyProperty HideHorizontalOverloadProperty =
           DependencyProperty.Register(
               "HideHorizontalOverload",
               typeof(bool),
               typeof(ItemsControlEx),
               new PropertyMetadata(
                   false
                   )
               );

        /// <summary>
        /// Receives true when the first container is hidden, and false when all are shown again or
        /// the list is reset. It is not called once per item.
        /// </summary>
        public static readonly DependencyProperty HasHiddenItemsCommandProperty =
          DependencyProperty.Register(
              "HasHiddenItemsCommand",
              typeof(SyncCommand<bool>),
              typeof(ItemsControlEx),
              new PropertyMetadata(
                  null
                  )
              );

        /// <summary>
        /// Inside the class this key is the only way the value is written, and that happens after
        /// every collection change.
        /// </summary>
        public static readonly DependencyPropertyKey HasItemsPropertyKey =
           DependencyProperty.RegisterReadOnly(
               "HasItems", 
               typeof(bool),
               typeof(ItemsControlEx),
               new PropertyMetadata(false));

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

        public bool HideHorizontalOverload
        {
            get => (bool)GetValue(HideHorizontalOverloadProperty);
            set => SetValue(HideHorizontalOverloadProperty, value);
        }

        public SyncCommand<bool> HasHiddenItemsCommand
        {
            get => (SyncCommand<bool>)GetValue(HasHiddenItemsCommandProperty);
            set => SetValue(HasHiddenItemsCommandProperty, value);
        }


        public static readonly DependencyProperty HasItemsProperty = HasItemsPropertyKey.DependencyProperty;
        public bool HasItems
        {
            get => (bool)GetValue(HasItemsProperty);
            private set => SetValue(HasItemsPropertyKey, value);
        }

        /// <summary>
        /// Stays null until the template's StackPanel is found. It also marks that Loaded has
        /// already run, and UpdateWidthOverload relies on it being set.
        /// </summary>
        private StackPanel stack_panel;
        /// <summary>
        /// Holds the widths of collapsed containers in hiding order. Index i holds the width of
        /// item i, because hiding always takes the item at index Count.
        /// </summary>
        private readonly List<double> items_width;
        /// <summary>
        /// Remembers the last value sent to HasHiddenItemsCommand, so true is sent only once per
        /// run of hiding.
        /// </summary>
        private bool has_hidden_items = false;

        public ItemsControlEx()
        {
            items_width = new List<double>();
            Loaded += ItemsControlEx_Loaded;
        }

        private void ItemsControlEx_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-added to the tree. Once the panel has
            // been found, this guard keeps the handlers from being attached twice.
            if (stack_panel != null)
            {
                return;
            }
            ((INotifyCollectionChanged)Items).CollectionChanged += ItemsControlEx_CollectionChanged;
            SizeChanged += ItemsControlEx_SizeChanged;
            // Expects the template root to be a Border containing a Grid with an ItemsPresenter
            // whose panel is a StackPanel. If there is no Border, stack_panel stays null and the
            // width logic never runs.
            var border = this.GetChildrenElement<Border>();
            if (border == null)
            {
                return;
            }
            var grid = border.GetChildrenElement<Grid>();
            var items_presenter = grid.GetChildrenElement<ItemsPresenter>();
            stack_panel = items_presenter.GetChildrenElement<StackPanel>();
            stack_panel.SizeChanged += StackPanel_SizeChanged;
        }

        private void ItemsControlEx_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // After a Reset the old collapsed containers are gone, so the recorded widths are
            // dropped and false is sent.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                items_width.Clear();
                HasHiddenItemsCommand?.Execute(has_hidden_items = false);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null
                && e.OldStartingIndex >= 0 && e.OldStartingIndex < items_width.Count)
            {
                // Hidden items occupy the front indices, so drop the widths of removed hidden items.
                items_width.RemoveRange(e.OldStartingIndex, System.Math.Min(e.OldItems.Count, items_width.Count - e.OldStartingIndex));
                if (items_width.Count == 0)
                {
                    HasHiddenItemsCommand?.Execute(has_hidden_items = false);
                }
            }
            // Runs for every action, so HasItems also follows Add, Move and Replace.
            SetValue(HasItemsPropertyKey, Items.Count != 0);
        }

        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fires when the content grows or shrinks, for example after an item is added or
            // collapsed.
            if (HideHorizontalOverload && e.WidthChanged)
            {
                UpdateWidthOverload();
            }
        }

        private void ItemsControlEx_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fires when the control itself is resized. The stack_panel check covers size changes
            // that arrive before Loaded has found the panel.
            if (HideHorizontalOverload && e.WidthChanged && stack_panel != null)
            {
                UpdateWidthOverload();
            }
        }

        private void UpdateWidthOverload()
        {
            // Each call hides or shows at most one item. When collapsing changes the panel's
            // width, its SizeChanged calls this method again, so hiding repeats until the panel
            // fits.
            if (stack_panel.ActualWidth > ActualWidth)
            {
                // Keeps at least the last item visible. With 5 items and 4 already hidden, nothing
                // more is collapsed even if the panel still overflows.
                if (Items.Count == items_width.Count + 1)
                {
                    return;
                }
                // The next item to hide is the first visible one, at index items_width.Count, so
                // hiding always proceeds from the front.
                var item = ItemContainerGenerator.ContainerFromIndex(items_width.Count);
                var last_content = item as ContentPresenter;
                if (last_content == null)
                {
                    // Requires the container to be a ContentPresenter, which is what ItemsControl
                    // generates for items that are not UI elements themselves. Any other container
                    // throws here.
                    throw new System.InvalidCastException("ItemsControlEx UpdateWidthOverload item not ContentPresenter");
                }
                // The width is read before collapsing, because after the next layout a collapsed
                // container reports an ActualWidth of 0.
                items_width.Add(last_content.ActualWidth);
                last_content.Visibility = Visibility.Collapsed;
                if (!has_hidden_items)
                {
                    HasHiddenItemsCommand?.Execute(has_hidden_items = true);
                }
            }
            else
            {
                // Shows the most recently hidden item only if it now fits. With the control 300
                // wide, the panel 200 and that item 80, 200 + 80 = 280 < 300, so the item returns;
                // if the item were 120 wide it would stay hidden.
                if (items_width.Count != 0 && stack_panel.ActualWidth + items_width.Last() < ActualWidth)
                {
                    var item = ItemContainerGenerator.ContainerFromIndex(items_width.Count - 1);
                    // Setting Visible locally undoes the Collapsed value set when the item was
                    // hidden.
                    item.SetValue(VisibilityProperty, Visibility.Visible);
                    items_width.RemoveAt(items_width.Count - 1);
                    if (items_width.Count == 0)
                    {
                        HasHiddenItemsCommand?.Execute(has_hidden_items = false);
                    }
                }
            }
        }
    }
}
