/*
 * Sizes every item of a WrapPanel to a fixed share of the full primary screen size, so items keep
 * the same size relative to the screen whatever size the panel itself has. Calc runs once the
 * panel has loaded and on each later SizeChanged, and sets ItemWidth and ItemHeight for the
 * percentages that are set.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Behaviors
{
    public class WrapPanelResizeBehavior : Behavior<WrapPanel>
    {
        public static readonly DependencyProperty WidthCorrelationPercentageProperty =
            DependencyProperty.Register(
                nameof(WidthCorrelationPercentage),
                typeof(double?),
                typeof(WrapPanelResizeBehavior),
                new PropertyMetadata(null));
        /// <summary>
        /// Item width as a percent of the screen width, e.g. 20 on a 1920-pixel screen gives
        /// ItemWidth 384; null leaves ItemWidth alone.
        /// </summary>
        public double? WidthCorrelationPercentage
        {
            get => (double?)GetValue(WidthCorrelationPercentageProperty);
            set => SetValue(WidthCorrelationPercentageProperty, value);
        }

        public static readonly DependencyProperty HeightCorrelationPercentageProperty =
            DependencyProperty.Register(
                nameof(HeightCorrelationPercentage),
                typeof(double?),
                typeof(WrapPanelResizeBehavior),
                new PropertyMetadata(null));
        public double? HeightCorrelationPercentage
        {
            get => (double?)GetValue(HeightCorrelationPercentageProperty);
            set => SetValue(HeightCorrelationPercentageProperty, value);
        }

        /// <summary>
        /// Read from SystemParameters the first time Calc needs it, then kept.
        /// </summary>
        private double BaseHeight { get; set; }
        private double BaseWidth { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += WrapPanelLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.SizeChanged -= WrapPanelSizeChanged;
            AssociatedObject.Loaded -= WrapPanelLoaded;
        }

        private void WrapPanelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Calc();
        }

        private void WrapPanelLoaded(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject is null) return;

            Calc();

            // SizeChanged is hooked only after the first Calc, once the panel has loaded.
            AssociatedObject.SizeChanged += WrapPanelSizeChanged;
        }

        private void Calc()
        {
            if (WidthCorrelationPercentage.HasValue)
            {
                // A zero actual width, as before layout, ends the whole call, so the height is
                // skipped too.
                if (AssociatedObject.ActualWidth == 0) return;

                if(BaseWidth == 0)
                    BaseWidth = SystemParameters.FullPrimaryScreenWidth;

                AssociatedObject.ItemWidth = WidthCorrelationPercentage.Value * BaseWidth / 100;
            }

            if (HeightCorrelationPercentage.HasValue)
            {
                // As with the width, a zero actual height skips the update; the panel's own size
                // never enters the item size.
                if (AssociatedObject.ActualHeight == 0) return;

                if(BaseHeight == 0)
                    BaseHeight = SystemParameters.FullPrimaryScreenHeight;

                AssociatedObject.ItemHeight = HeightCorrelationPercentage.Value * BaseHeight / 100;
            }
        }
    }
}
