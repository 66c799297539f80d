/*
 * Code-behind for the by-month table. It gives Shift plus mouse wheel horizontal scrolling over
 * the year scroller. On the first load of an inner items control whose collection holds the
 * current month and year, it scrolls horizontally to the text showing the current month name. The
 * scrolled flag limits that automatic jump to one per view instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ClientExtensions.Helpers;
using ClientUserControls.ViewModels.Analytics.ByMonthTab;

namespace ClientUserControls.Views.Analytics.ByMonthTab
{
    /// <summary>
    /// Логика взаимодействия для ByMonthTableView.xaml
    /// </summary>
    public partial class ByMonthTableView
    {
        private bool scrolled = false;
        public ByMonthTableView()
        {
            InitializeComponent();
        }
        private void ExternalListBox_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                // Delta is positive when the wheel turns up, so it moves the view left: with a
                // delta of 120 at offset 500, the new offset is 380.
                this.YearScrollViewer.ScrollToHorizontalOffset(this.YearScrollViewer.HorizontalOffset - e.Delta);
                // Marks the event handled so the list box doesn't also scroll vertically.
                e.Handled = true;
            }
        }
        private void InternalItemsControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.scrolled)
                return;
            // Any sender or source of an unexpected shape is skipped quietly, leaving scrolled
            // false so a later load can try again.
            if (!(sender is ItemsControl itemsControl))
                return;
            if (!(itemsControl.ItemsSource is ListCollectionView viewSource))
                return;
            if (!(viewSource.SourceCollection is IEnumerable<ByMonthOneMonthElement> collection))
                return;
            // Months are matched by their localized name from the current culture, so
            // element.Month must hold that exact culture-specific string.
            if (collection.Any(element =>
                 element.Year == DateTime.Today.Year && element.Month == CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Today.Month)))
            {
                var textBlockEnumerable = itemsControl.FindVisualChildren<TextBlock>();
                if (textBlockEnumerable == null || !textBlockEnumerable.Any())
                    return;
                foreach (var textBlock in textBlockEnumerable)
                {
                    // The first TextBlock whose text equals the month name is taken, whatever part
                    // of the template it belongs to.
                    if (textBlock.Text == CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Today.Month))
                    {
                        var point = textBlock.TranslatePoint(new Point(), this.YearScrollViewer);
                        // Leaves 150 pixels before the month: a point at X 900 scrolls to offset
                        // 750.
                        this.YearScrollViewer.ScrollToHorizontalOffset(point.X - 150);
                        this.scrolled = true;
                        return;
                    }
                }
            }
        }
    }
}
