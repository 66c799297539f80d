/*
 * Shows tabs as a horizontally scrolling ListBox next to a control panel whose navigation part is
 * shown only while the tabs overflow. FileManagerTabControl_Loaded finds the panels in the visual
 * tree and measures the control panel with and without the navigation part. After that, size and
 * scroll events on the whole control and on the tab ScrollViewer decide whether the tab strip gets
 * a fixed width or sizes itself, and whether navigation is shown. The control_size_changed flag
 * makes the strip ignore the one size change caused by resizing the whole control, and the scroll
 * commands are enabled from offsets cached in TabsPanel_ScrollChanged.
 */
using ClientCommand;
using ClientExtensions.Helpers;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClientUserControls.Controls
{

    public sealed class FileManagerTabControl : ListBox
    {
        public ICommand AddTabCommand
        {
            get => (ICommand)GetValue(AddTabCommandProperty);
            set => SetValue(AddTabCommandProperty, value);
        }

        public SyncCommand<object> CloseAllTabsCommand
        {
            get => (SyncCommand<object>)GetValue(CloseAllTabsCommandProperty);
            set => SetValue(CloseAllTabsCommandProperty, value);
        }

        public SyncCommand ScrollLeftCommand { get; }
        public SyncCommand ScrollRightCommand { get; }

        private bool additional_panel_is_visible = true;

        public FileManagerTabControl()
        {
            // Each command moves the tab strip by one unit and can run only while content lies
            // past the left or right edge, judged from the values cached by
            // TabsPanel_ScrollChanged.
            ScrollLeftCommand = new SyncCommand(() => { tabs_panel.ScrollToHorizontalOffset(tabs_panel.HorizontalOffset - 1); }, () => scroll_position > 0);
            ScrollRightCommand = new SyncCommand(() => { tabs_panel.ScrollToHorizontalOffset(tabs_panel.HorizontalOffset + 1); }, () => scroll_position + scroll_viewer_visible_width < scroll_viewer_content_width);
            Loaded += FileManagerTabControl_Loaded;
            Unloaded += Control_Unloaded;
        }

        private void Control_Unloaded(object sender, RoutedEventArgs e)
        {
            // The next size change after a reload recomputes the layout from scratch.
            control_is_unloaded = true;
        }

        private void FileManagerTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are attached only on the first load; later loads are caught through
            // control_is_unloaded in Control_SizeChanged.
            if (control_is_loaded) return;
            if (sender is not FileManagerTabControl this_control) throw new ArgumentNullException("this_control");

            control_is_loaded = true;
            this.root_panel = FindVisualElementHelper.GetChildrenElement<StackPanel>(this_control);
            this.control_panel = FindVisualElementHelper.GetChildrenElement<StackPanel>(root_panel);
            this.control_panel_max_width = control_panel.ActualWidth;
            this.navigation_panel = FindVisualElementHelper.GetChildrenElement<StackPanel>(control_panel);
            // The min width is the max less the navigation panel's width; example: a control panel
            // 200 wide with a navigation part 80 wide gives max 200 and min 120.
            this.control_panel_min_width = control_panel_max_width - navigation_panel.ActualWidth;

            // additional_panel_is_visible starts as true, so this call does collapse the
            // navigation panel, after the widths above were read.
            ExtendedControlPanelShow(false);

            this.tabs_panel = FindVisualElementHelper.GetChildrenElement<ScrollViewer>(root_panel);
            this.tabs_panel_content_is_visible = tabs_panel.ViewportWidth == tabs_panel.ExtentWidth;

            tabs_panel.ScrollChanged += TabsPanel_ScrollChanged;
            tabs_panel.SizeChanged += TabsPanel_SizeChanged;

            ((INotifyCollectionChanged)Items).CollectionChanged += Control_CollectionChanged;
            SizeChanged += Control_SizeChanged;
        }

        private void Control_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A change of tabs is not a change of the control's size, so the next size change of
            // the strip is handled as the strip's own.
            control_size_changed = false;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A new tab is scrolled into view at the right end.
                    tabs_panel.ScrollToRightEnd();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // A removal narrows the strip by one unit when its Width holds a number, which
                    // reaches TabsPanel_SizeChanged as a shrink.
                    tabs_panel.Width -= 1;
                    break;
            }
        }

        private void Control_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Tells TabsPanel_SizeChanged to ignore the strip size change that follows.
            control_size_changed = true;
            if (control_is_unloaded)
            {
                control_is_unloaded = false;
                // After a reload the strip width depends on whether the panels overflow the
                // control: fixed with navigation shown, or automatic with it hidden.
                if (root_panel.ActualWidth > ActualWidth)
                {
                    tabs_panel.Width = ActualWidth - control_panel_max_width;
                    ExtendedControlPanelShow(true);
                }
                else
                {
                    tabs_panel.Width = double.NaN;
                    ExtendedControlPanelShow(false);
                }
            }
            else if (e.NewSize.Width > e.PreviousSize.Width)
            {
                // When the control grows, an unclipped strip may size itself, and a clipped one
                // takes all the width the control panel leaves.
                if (tabs_panel_content_is_visible)
                    tabs_panel.Width = double.NaN;
                else
                    tabs_panel.Width = ActualWidth - control_panel.ActualWidth;
            }
            else
            {
                // When the control shrinks, the strip is clamped only if the panels no longer fit.
                if (root_panel.ActualWidth > ActualWidth)
                {
                    tabs_panel.Width = ActualWidth - control_panel.ActualWidth;
                }
            }
        }

        private void TabsPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (control_size_changed)
            {
                control_size_changed = false;
            }
            //Изменили размер вправо, размер FileManagerTabControl не изменился, значит можно одновременно видеть кнопки и вкладки
            else if (e.NewSize.Width > e.PreviousSize.Width)
            {
                // Example: a control 600 wide with min 120 and a strip growing to 500 gives 620,
                // more than 600, so navigation is shown and the strip is fixed at 600 less the max
                // width.
                if (e.NewSize.Width + control_panel_min_width > ActualWidth)
                {
                    ExtendedControlPanelShow(true);
                    tabs_panel.Width = ActualWidth - control_panel_max_width;
                }
            }
            //Изменили размер влево
            else
            {
                // The strip shrank enough to fit next to the full control panel, so navigation
                // hides and the strip sizes itself again.
                if (e.NewSize.Width + control_panel_max_width < ActualWidth)
                {
                    ExtendedControlPanelShow(false);
                    tabs_panel.Width = double.NaN;
                }
            }
        }

        private void TabsPanel_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Navigation is shown exactly while the tab content is wider than the viewport.
            ExtendedControlPanelShow(e.ExtentWidth > e.ViewportWidth);

            scroll_position = e.HorizontalOffset;
            scroll_viewer_content_width = e.ExtentWidth;
            scroll_viewer_visible_width = e.ViewportWidth;

            this.tabs_panel_content_is_visible = e.ViewportWidth == e.ExtentWidth;
        }

        private void ExtendedControlPanelShow(bool show)
        {
            // Repeated calls with the same value do nothing.
            if (additional_panel_is_visible == show) return;
            additional_panel_is_visible = show;
            navigation_panel.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Фиксированные переменные

        public static readonly DependencyProperty AddTabCommandProperty =
            DependencyProperty.Register(nameof(AddTabCommand), typeof(ICommand), typeof(FileManagerTabControl));

        public static readonly DependencyProperty CloseAllTabsCommandProperty =
            DependencyProperty.Register(nameof(CloseAllTabsCommand), typeof(SyncCommand<object>), typeof(FileManagerTabControl));

        #endregion Фиксированные переменные

        private bool control_is_loaded;
        private bool control_is_unloaded;
        private StackPanel root_panel;

        //Получить доступ к прокрутке вкладок
        private ScrollViewer tabs_panel;

        //Чтобы управлять панелью, нужно её получить
        private StackPanel control_panel;

        private double scroll_position;
        private double scroll_viewer_visible_width;
        private double scroll_viewer_content_width;
        private double control_panel_min_width;
        private double control_panel_max_width;
        //Позволяет определить, можно ли прятать левую кнопочную панель
        private bool tabs_panel_content_is_visible;
        //При рисовании контрола размер окна не меняется, но стоит скрыть кнопки, чтобы вкладки могли уместиться в изменившийся размер,
        //то скрыть панели, чтобы появилось место
        private bool control_size_changed;

        private StackPanel navigation_panel;
    }
}
