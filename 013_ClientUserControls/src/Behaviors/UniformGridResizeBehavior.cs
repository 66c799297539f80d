/*
 * Sets a UniformGrid's Columns and Rows from its actual size, measured as a percentage of the full
 * primary screen size, so the grid gains columns or rows as it grows. After the grid loads, Calc
 * runs once and then again on every SizeChanged. Each percentage property gives the share of the
 * screen one column or row should take; an unset one leaves its count alone.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ClientUserControls.Behaviors
{
    public class UniformGridResizeBehavior : Behavior<UniformGrid>
    {
        /// <summary>
        /// Share of the screen width, in percent, that one column should cover; null turns off
        /// column updates.
        /// </summary>
        public static readonly DependencyProperty WidthToColumnCorrelationPercentageProperty =
            DependencyProperty.Register(
                nameof(WidthToColumnCorrelationPercentage),
                typeof(double?),
                typeof(UniformGridResizeBehavior),
                new PropertyMetadata(null));
        public double? WidthToColumnCorrelationPercentage
        {
            get => (double?)GetValue(WidthToColumnCorrelationPercentageProperty);
            set => SetValue(WidthToColumnCorrelationPercentageProperty, value);
        }

        public static readonly DependencyProperty HeightToRowCorrelationPercentageProperty =
            DependencyProperty.Register(
                nameof(HeightToRowCorrelationPercentage),
                typeof(double?),
                typeof(UniformGridResizeBehavior),
                new PropertyMetadata(null));
        public double? HeightToRowCorrelationPercentage
        {
            get => (double?)GetValue(HeightToRowCorrelationPercentageProperty);
            set => SetValue(HeightToRowCorrelationPercentageProperty, value);
        }

        /// <summary>
        /// Captured from SystemParameters at the first Loaded and kept afterwards, so later loads
        /// use the same screen size.
        /// </summary>
        private double BaseHeight { get; set; }
        private double BaseWidth { get; set; }

        private double CurrentHeight { get; set; }
        private double CurrentWidth { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();

            // SizeChanged is hooked only in the Loaded handler, after the screen size is captured
            // and the first Calc has run.
            AssociatedObject.Loaded += UniformGridLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.SizeChanged -= UniformGridSizeChanged;
            AssociatedObject.Loaded -= UniformGridLoaded;
        }

        private void UniformGridLoaded(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject is null) return;
            if (BaseHeight == 0) BaseHeight = SystemParameters.FullPrimaryScreenHeight;
            if (BaseWidth == 0) BaseWidth = SystemParameters.FullPrimaryScreenWidth;

            Calc();

            AssociatedObject.SizeChanged += UniformGridSizeChanged;
        }

        private void UniformGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Calc();
        }

        /// <summary>
        /// Example: screen width 1920, ActualWidth 960 and percentage 25 give onePercent 19.2, a
        /// proportion of 50, and 50 / 25 = 2 columns. MidpointRounding.ToEven turns 2.5 into 2 and
        /// 3.5 into 4. A result of 0 leaves UniformGrid to work out the count itself.
        /// </summary>
        private void Calc()
        {
            if (WidthToColumnCorrelationPercentage.HasValue)
            {
                // A zero width, as before layout, returns from the whole method, so rows are not
                // updated on that call either.
                if (AssociatedObject.ActualWidth == 0) return;

                CurrentWidth = AssociatedObject.ActualWidth;
                double onePercent = BaseWidth / 100;
                double percentageProportion = CurrentWidth / onePercent;

                double? columnsPrivate = percentageProportion / WidthToColumnCorrelationPercentage;
                if (columnsPrivate is not null)
                {
                    int columns = (int)Math.Round(columnsPrivate.Value, 0, MidpointRounding.ToEven);
                    // Assigning only on change avoids a relayout when the rounded count stays the
                    // same.
                    if (AssociatedObject.Columns != columns)
                        AssociatedObject.Columns = columns;
                }
            }

            // Rows follow the same rule against the screen height, e.g. ActualHeight 540 on a 1080
            // screen with percentage 50 gives 50 / 50 = 1 row.
            if (HeightToRowCorrelationPercentage.HasValue)
            {
                if (AssociatedObject.ActualHeight == 0) return;

                CurrentHeight = AssociatedObject.ActualHeight;
                double onePercent = BaseHeight / 100;
                double percentageProportion = CurrentHeight / onePercent;

                double? rowsPrivate = percentageProportion / HeightToRowCorrelationPercentage;
                if (rowsPrivate is not null)
                {
                    int rows = (int)Math.Round(rowsPrivate.Value, 0, MidpointRounding.ToEven);
                    if (AssociatedObject.Rows != rows)
                        AssociatedObject.Rows = rows;
                }
            }
        }
    }
}
