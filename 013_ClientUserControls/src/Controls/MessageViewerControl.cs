/*
 * Lists messages in a scrolling items control and asks a bound command to load more when the user
 * scrolls near either end. The scroll handler moves a state value to LoadingOld at the top or
 * LoadingNew at the bottom, runs LoadCommand with that state and starts a one-shot timer. Added
 * items also start the timer, and when it fires the state returns to Idle. The state stays
 * FirstLoad until that first tick, so scrolling requests nothing while the view is held at the
 * bottom. When containers are generated during LoadingOld at the top, the offset is pushed down by
 * the first container's height.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ClientCommand;
using ClientExtensions.Helpers;
using Timer = System.Timers.Timer;

namespace ClientUserControls.Controls
{
    public sealed class MessageViewerControl : ItemsControl
    {
        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(
            nameof(IsLoading), typeof(bool), typeof(MessageViewerControl), new PropertyMetadata(false));

        /// <summary>
        /// Distance from either end, in the ScrollViewer's offset units, within which the view
        /// counts as at the top or bottom.
        /// </summary>
        private const double ScrollViewerSensitivity = 20;

        public static readonly DependencyProperty LoadCommandProperty = DependencyProperty.Register(
            nameof(LoadCommand), typeof(SyncCommand<MessageViewerLoadingState>), typeof(MessageViewerControl), new PropertyMetadata(default(SyncCommand<MessageViewerLoadingState>)));

        /// <summary>
        /// One-shot 200 ms timer; with no SynchronizingObject set, Elapsed runs on a thread-pool
        /// thread rather than the UI thread.
        /// </summary>
        private readonly Timer idle_timer;

        private ScrollViewer scroll_viewer;
        /// <summary>
        /// Bottom edge of the viewport (offset plus viewport height), refreshed on each scroll
        /// change and read by scroll_on_bottom.
        /// </summary>
        private double scroll_position;
        private MessageViewerLoadingState loading_state;

        public MessageViewerControl()
        {
            // Starting in FirstLoad keeps scroll events from requesting loads until items have
            // arrived and the timer has fired.
            loading_state = MessageViewerLoadingState.FirstLoad;

            idle_timer = new Timer(200) {AutoReset = false};
            idle_timer.Elapsed += (sender, args) =>
            {
                loading_state = MessageViewerLoadingState.Idle;
                Console.WriteLine($@"{loading_state}");
            };

            // The ScrollViewer lives in the template, which does not exist yet, so it is looked up
            // once the control is loaded.
            Loaded += MessageViewerControl_Loaded;
            ((INotifyCollectionChanged)Items).CollectionChanged += MessageViewerControl_CollectionChanged;
            ItemContainerGenerator.ItemsChanged += ItemContainerGenerator_ItemsChanged;
            ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Containers are only reliably available once generation has finished, so earlier
            // status changes are ignored.
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                if (loading_state == MessageViewerLoadingState.LoadingOld)
                {
                    if (scroll_on_top)
                    {
                        var container = ItemContainerGenerator.ContainerFromIndex(0);
                        if (container != null)
                            scroll_viewer.ScrollToVerticalOffset(scroll_viewer.VerticalOffset + (double)container.GetValue(ActualHeightProperty));
                    }
                }

                if (loading_state == MessageViewerLoadingState.FirstLoad && scroll_viewer != null)
                {
                    // On the first load the newest message, at the bottom, is kept in view.
                    scroll_viewer.ScrollToBottom();
                }
            }
        }

        private void ItemContainerGenerator_ItemsChanged(object sender, ItemsChangedEventArgs e)
        {
        }

        private void MessageViewerControl_Loaded(object sender, RoutedEventArgs e)
        {
            scroll_viewer = FindVisualElementHelper.GetFirstChildrenElement<ScrollViewer>(this);
            scroll_viewer.ScrollToBottom();
            scroll_viewer.ScrollChanged += ScrollViewer_ScrollChanged;
            // Detaching here makes the lookup and subscription run only once, even if the control
            // is loaded again.
            Loaded -= MessageViewerControl_Loaded;
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            scroll_position = scroll_viewer.VerticalOffset + scroll_viewer.ViewportHeight;

            // Top is checked before bottom, so when content fits the viewport and both hold, only
            // LoadingOld is sent.
            if (scroll_on_top && loading_state != MessageViewerLoadingState.FirstLoad)
            {
                // Repeated scroll events while already loading older messages don't send the
                // command again.
                if (loading_state == MessageViewerLoadingState.LoadingOld) return;
                loading_state = MessageViewerLoadingState.LoadingOld;
                Console.WriteLine($@"{loading_state}");

                // The state is passed so the command can tell which end to load.
                LoadCommand?.Execute(loading_state);
                idle_timer.Start();
            }
            else
            {
                if (scroll_on_bottom && loading_state != MessageViewerLoadingState.FirstLoad)
                {
                    if (loading_state == MessageViewerLoadingState.LoadingNew) return;
                    loading_state = MessageViewerLoadingState.LoadingNew;
                    Console.WriteLine($@"{loading_state}");

                    LoadCommand?.Execute(loading_state);
                    idle_timer.Start();
                }
            }
        }

        private void MessageViewerControl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Each add starts the timer, so the state returns to Idle 200 ms later; this is
                // also the only path out of FirstLoad.
                idle_timer.Start();
            }
        }

        private bool scroll_on_top => scroll_viewer.VerticalOffset <= ScrollViewerSensitivity;
        /// <summary>
        /// With extent 1000, viewport 300 and offset 690, scroll_position is 990, which is at least
        /// 980, so the view counts as at the bottom.
        /// </summary>
        private bool scroll_on_bottom => scroll_position >= scroll_viewer.ExtentHeight - ScrollViewerSensitivity;


        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public SyncCommand<MessageViewerLoadingState> LoadCommand
        {
            get => (SyncCommand<MessageViewerLoadingState>)GetValue(LoadCommandProperty);
            set => SetValue(LoadCommandProperty, value);
        }
    }
}
