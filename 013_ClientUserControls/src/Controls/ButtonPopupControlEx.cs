/*
 * Adds four dependency properties to ButtonPopupControl: a horizontal offset, a vertical offset, a
 * placement mode and a placement target, each with a CLR wrapper. The class only stores these
 * values and applies none of them itself, so their effect depends on whatever binds to them.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace ClientUserControls.Controls
{
    public class ButtonPopupControlEx : ButtonPopupControl
    {
        /// <summary>
        /// Both offsets default to 0.0 through default(double).
        /// </summary>
        public static readonly DependencyProperty PopupHorizontalOffsetProperty = DependencyProperty.Register(
            nameof(PopupHorizontalOffset),
            typeof(double),
            typeof(ButtonPopupControl),
            new PropertyMetadata(default(double)));

        public static readonly DependencyProperty PopupVerticalOffsetProperty = DependencyProperty.Register(
            nameof(PopupVerticalOffset),
            typeof(double),
            typeof(ButtonPopupControl),
            new PropertyMetadata(default(double)));

        /// <summary>
        /// Placement stays PlacementMode.Left until something sets it.
        /// </summary>
        public static readonly DependencyProperty PopupPlacementModeProperty = DependencyProperty.Register(
            nameof(PopupPlacementMode),
            typeof(PlacementMode),
            typeof(ButtonPopupControl),
            new PropertyMetadata(PlacementMode.Left));

        /// <summary>
        /// There is no placement target by default, because default(UIElement) is null.
        /// </summary>
        public static readonly DependencyProperty PopupPlacementTargetProperty = DependencyProperty.Register(
            nameof(PopupPlacementTarget),
            typeof(UIElement),
            typeof(ButtonPopupControlEx),
            new PropertyMetadata(default(UIElement)));

        /// <summary>
        /// The wrappers only forward to GetValue and SetValue. WPF bindings and styles write the
        /// dependency property directly, so extra logic placed in a wrapper would not run for them.
        /// </summary>
        public double PopupHorizontalOffset
        {
            get
            {
                return (double) GetValue(PopupHorizontalOffsetProperty);
            }

            set
            {
                SetValue(PopupHorizontalOffsetProperty, value);
            }
        }

        public double PopupVerticalOffset
        {
            get
            {
                return (double) GetValue(PopupVerticalOffsetProperty);
            }

            set
            {
                SetValue(PopupVerticalOffsetProperty, value);
            }
        }

        public PlacementMode PopupPlacementMode
        {
            get
            {
                return (PlacementMode) GetValue(PopupPlacementModeProperty);
            }

            set
            {
                SetValue(PopupPlacementModeProperty, value);
            }
        }

        public UIElement PopupPlacementTarget
        {
            get
            {
                return (UIElement) GetValue(PopupPlacementTargetProperty);
            }

            set
            {
                SetValue(PopupPlacementTargetProperty, value);
            }
        }
    }
}
