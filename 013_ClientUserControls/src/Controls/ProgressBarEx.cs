/*
 * ProgressBar that adds a corner radius and a brush for the animated part, as dependency
 * properties for its template to bind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ClientCommand;

namespace ClientUserControls.Controls
{
    public sealed class ProgressBarEx : ProgressBar
    {
        /// <summary>
        /// The default CornerRadius is zero on every corner, giving square corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(ProgressBarEx),
                new PropertyMetadata(new CornerRadius()));

        /// <summary>
        /// The default brush is created once in the metadata and shared by every instance that
        /// doesn't set its own.
        /// </summary>
        public static readonly DependencyProperty AnimationBackgroundProperty =
            DependencyProperty.Register(nameof(AnimationBackground), typeof(Brush), typeof(ProgressBarEx),
                new PropertyMetadata(new SolidColorBrush(Colors.DeepSkyBlue)));

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Brush AnimationBackground
        {
            get => (Brush)GetValue(AnimationBackgroundProperty);
            set => SetValue(AnimationBackgroundProperty, value);
        }
    }
}
