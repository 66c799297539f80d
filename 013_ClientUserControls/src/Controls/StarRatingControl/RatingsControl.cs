using ClientExtensions.Types;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Controls.StarRatingControl
{
    /// <summary>
    /// Five stars showing a rating from 0 to 5: a whole point fills a star, a half point fills half
    /// of the next one.
    /// </summary>
    public sealed class RatingsControl : StackPanel
    {
        private const int StarsCount = 5;

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double), typeof(RatingsControl),
            new PropertyMetadata(0d, (d, e) => ((RatingsControl)d).UpdateStars()));

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public RatingsControl()
        {
            Orientation = Orientation.Horizontal;
            UpdateStars();
        }

        /// <summary>
        /// The icon of the star at index (0-based) for the value: 2.5 gives two full stars, one half
        /// and two empty ones.
        /// </summary>
        public static IconType GetStarIcon(double value, int index)
        {
            if (value >= index + 1) return IconType.StarFill;
            if (value >= index + 0.5) return IconType.StarHalfFill;
            return IconType.Star;
        }

        private void UpdateStars()
        {
            Children.Clear();
            double value = Math.Max(0, Math.Min(StarsCount, Value));
            for (int index = 0; index < StarsCount; index++)
                Children.Add(new IconControl { IconType = GetStarIcon(value, index), IconSize = 16, Width = 16, Height = 16 });
        }
    }
}
