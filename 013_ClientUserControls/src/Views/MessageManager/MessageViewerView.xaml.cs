/*
 * Animates the first and third items of a ListBox, at indices 0 and 2, around a middle item, and
 * toggles a search history panel. On load, both outer item containers are set small: max height
 * 93, half opacity and a 10-unit left margin. Each selection of index 1 toggles every outer item
 * between that small state and the big state (193, full opacity, no margin), using the item's
 * current opacity as its state. The selection is then cleared so the same click works again. A
 * button shows or hides the panel and plays storyboards that are looked up when the list loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Extensions.AbstractClasses;
using ClientUserControls.ViewModels.MessageManager;

namespace ClientUserControls.Views.MessageManager
{
    /// <summary>
    /// Логика взаимодействия для MessageViewerView.xaml
    /// </summary>
    public partial class MessageViewerView : UserControl
    {
        private MessageViewerViewModel<BaseChatMessage> view_model;

        #region FIELDS

        /// <summary>
        /// The animation length in milliseconds, shared by all three property animations.
        /// </summary>
        private const int AnimationTime = 300;
        private const double HalfOpacity = 0.5;
        private const double NormalOpacity = 1.0;
        /// <summary>
        /// The outer items animate their MaxHeight between these two values.
        /// </summary>
        private const int MinimalMaxHeight = 93;
        private const int MaximalMaxHeight = 193;

        /// <summary>
        /// Small items are indented by LeftThickness, and big items use ZeroThickness.
        /// </summary>
        private readonly Thickness left_thickness = new Thickness(left: 10.0, top: 0, right: 0, bottom: 0);
        private readonly Thickness zero_thickness = new Thickness(uniformLength: 0.0);

        /// <summary>
        /// These stay null until FrameworkElement_OnLoaded resolves them, which is why the click
        /// handler uses ?.Begin.
        /// </summary>
        private Storyboard? close_chat_history_storyboard;
        private Storyboard? open_chat_history_storyboard;
        private Storyboard? open_chat_history_opacity;
        private Storyboard? close_chat_history_opacity;
        private bool is_animation_in_process;

        public bool IsAnimationInProcess
        {
            get { return this.is_animation_in_process; }
            private set { this.is_animation_in_process = value; }
        }

        public Thickness LeftThickness => this.left_thickness;
        public Thickness ZeroThickness => this.zero_thickness;

        #endregion

        public MessageViewerView()
        {
            InitializeComponent();
        }

        #region EVENT_HANDLERS

        private void MessageViewerView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region ExtensionMethod

        /// <summary>
        /// Flips every Border named BlurredElementBorder between the two opacities; any value other
        /// than exactly 1.0 becomes 1.0.
        /// </summary>
        private void SetBorder()
        {
            foreach (Border border in FindVisualChildren<Border>(this))
            {
                if (border.Name == "BlurredElementBorder")
                {
                    if (border.Opacity == NormalOpacity)
                    {
                        border.Opacity = HalfOpacity;
                    }
                    else
                    {
                        border.Opacity = NormalOpacity;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Walks the visual tree depth-first and lazily, yielding matches in pre-order, including
        /// matches nested under other matches. A null root yields nothing.
        /// </summary>
        public IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T t)
                        yield return t;

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // The visibility changes before the storyboard starts, so the open animation plays on
            // a panel that is already visible.
            if (SearchHistoryPanel.Visibility == Visibility.Visible)
            {
                SearchHistoryPanel.Visibility = Visibility.Collapsed;
                close_chat_history_storyboard?.Begin();
            }
            else
            {
                SearchHistoryPanel.Visibility = Visibility.Visible;
                open_chat_history_storyboard?.Begin();
            }
            e.Handled = false;
        }

        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The sender must be a ListBox, or the cast throws.
            ListBox? listBox = (ListBox)sender;
            // FindResource throws when a key is missing, so both storyboards must be defined in
            // reachable resources.
            close_chat_history_storyboard = FindResource("CloseChatHistory") as Storyboard;
            open_chat_history_storyboard = FindResource("OpenChatHistory") as Storyboard;

            // ContainerFromIndex returns null when that container has not been generated, for
            // example with fewer items or under virtualization, so each item is checked.
            var listBoxItem = (ListBoxItem?)listBox.ItemContainerGenerator.ContainerFromIndex(0);
            if (listBoxItem is not null)
            {
                listBoxItem.MaxHeight = MinimalMaxHeight;
                listBoxItem.Opacity = HalfOpacity;
                listBoxItem.Margin = LeftThickness;
            }

            var listBoxItem2 = (ListBoxItem?)listBox.ItemContainerGenerator.ContainerFromIndex(2);
            if (listBoxItem2 is not null)
            {
                listBoxItem2.MaxHeight = MinimalMaxHeight;
                listBoxItem2.Opacity = HalfOpacity;
                listBoxItem2.Margin = LeftThickness;
            }
        }

        private void MyListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list_box = (ListBox)sender;
            // Only a selection at index 1 drives the outer items; selections elsewhere change
            // nothing here.
            if (list_box.SelectedIndex == 1)
            {
                var list_box_item = (ListBoxItem?)list_box.ItemContainerGenerator.ContainerFromIndex(0);
                if (list_box_item is not null)
                {
                    // Opacity serves as the state. After load, item 0 is at 0.5, so it grows to
                    // 193, 1.0 and no margin. The animation holds its final value, so the next
                    // selection reads 1.0 and shrinks it back.
                    if (list_box_item.Opacity != NormalOpacity) // if not active item
                    {
                        SetBlurredListBoxItemBigSize(list_box_item);
                    }
                    else if (list_box_item is not null) SetBlurredListBoxItemSmallSize(list_box_item);
                }

                var list_box_item2 = (ListBoxItem?)list_box.ItemContainerGenerator.ContainerFromIndex(2);
                if (list_box_item2 is not null)
                {
                    if (list_box_item2.Opacity != NormalOpacity) // if not active item
                    {
                        SetBlurredListBoxItemBigSize(list_box_item2);
                    }
                    else if (list_box_item2 is not null) SetBlurredListBoxItemSmallSize(list_box_item2);

                }

                // Clearing the selection lets index 1 be selected again. The SelectionChanged
                // raised by this reset has SelectedIndex -1, which the check ignores.
                list_box.SelectedItem = null;
            }
        }

        private void SetBlurredListBoxItemSmallSize(ListBoxItem list_box_item)
        {
            // Fixed From values mean a selection during a running animation restarts it from the
            // start value rather than from the current height.
            var height_animation = new DoubleAnimation
            {
                From = MaximalMaxHeight,
                To = MinimalMaxHeight,
                Duration = TimeSpan.FromMilliseconds(AnimationTime),
                EasingFunction = new QuarticEase()
            };
            list_box_item.BeginAnimation(FrameworkElement.MaxHeightProperty, height_animation);

            var opacity_animation = new DoubleAnimation
            {
                From = NormalOpacity,
                To = HalfOpacity,
                Duration = TimeSpan.FromMilliseconds(AnimationTime),
                EasingFunction = new QuarticEase()
            };
            list_box_item.BeginAnimation(UIElement.OpacityProperty, opacity_animation);

            var margin_animation = new ThicknessAnimation
            {
                From = ZeroThickness,
                To = LeftThickness,
                Duration = TimeSpan.FromMilliseconds(AnimationTime),
                EasingFunction = new QuarticEase()
            };
            list_box_item.BeginAnimation(FrameworkElement.MarginProperty, margin_animation);

            
        }

        private void SetBlurredListBoxItemBigSize(ListBoxItem list_box_item)
        {
            // This mirrors the shrink animations in reverse: it grows MaxHeight, restores full
            // opacity and removes the indent, with the same duration and easing.
            var height_animation = new DoubleAnimation
            {
                From = MinimalMaxHeight,
                To = MaximalMaxHeight,
                Duration = TimeSpan.FromMilliseconds(AnimationTime),
                EasingFunction = new QuarticEase()
            };
            list_box_item.BeginAnimation(FrameworkElement.MaxHeightProperty, height_animation);

            var opacity_animation = new DoubleAnimation
            {
                From = HalfOpacity,
                To = NormalOpacity,
                Duration = TimeSpan.FromMilliseconds(AnimationTime),
                EasingFunction = new QuarticEase()
            };
            list_box_item.BeginAnimation(UIElement.OpacityProperty, opacity_animation);

            var margin_animation = new ThicknessAnimation
            {
                From = LeftThickness,
                To = ZeroThickness,
                Duration = TimeSpan.FromMilliseconds(AnimationTime),
                EasingFunction = new QuarticEase()
            };
            list_box_item.BeginAnimation(FrameworkElement.MarginProperty, margin_animation);
        }

        #endregion EVENT_HANDLERS

        private void SearchHistoryPanel_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = SearchHistoryPanel;
            // A positive Delta (wheel up) lowers the offset; for example, Delta 120 scrolls 120
            // units toward the top. Marking the event handled keeps outer scroll containers from
            // scrolling too.
            scrollViewer?.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }
    }

    public static class ExtensionMethods
    {
        private static Action EmptyDelegate => delegate { };
        public static void Refresh(this UIElement uiElement)
        {
            // Invoking an empty delegate at Render priority makes the caller wait until the
            // dispatcher has processed queued operations of higher priority, which flushes pending
            // updates.
            uiElement.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
        }
    }
}
