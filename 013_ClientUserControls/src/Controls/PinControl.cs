/*
 * Template-based control that shows a pin button and colours its icon from IsPinned. Pinned uses
 * the ColorDefault resource and also makes the button visible; unpinned uses ThemeFg2. The button
 * part is looked up in OnApplyTemplate, and the IsPinned change callback only repaints once that
 * part has been found. The template step and the callback therefore split the work, depending on
 * which runs first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ClientCommand;
using ClientExtensions.Contracts;
using ClientExtensions.Types;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// Declares that templates are expected to supply a ButtonEx named PART_PinButton.
    /// </summary>
    [TemplatePart(Name = PinButton, Type = typeof(ButtonEx))]
    public sealed class PinControl : Control
    {
        public static readonly DependencyProperty PinIconTypeProperty = DependencyProperty.Register(
            nameof(PinIconType), typeof(IconType), typeof(PinControl), new PropertyMetadata(default(IconType)));

        private const string PinButton = "PART_PinButton";

        public static readonly DependencyProperty PinIconForegroundProperty = DependencyProperty.Register(
            nameof(PinIconForeground), typeof(Brush), typeof(PinControl), new PropertyMetadata(default(Brush)));

        /// <summary>
        /// False by default and set to true by the pinning logic below; nothing here sets it back
        /// to false.
        /// </summary>
        public static readonly DependencyProperty IsPinButtonVisibleProperty = DependencyProperty.Register(
            nameof(IsPinButtonVisible), typeof(bool), typeof(PinControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.Register(
            nameof(IsPinned), typeof(bool), typeof(PinControl), new PropertyMetadata(false, PropertyChangedCallback));

        public static readonly DependencyProperty PinChannelCommandProperty = DependencyProperty.Register(
            nameof(PinChannelCommand), typeof(SyncCommand<IPinnable>), typeof(PinControl), new PropertyMetadata(default(SyncCommand<IPinnable>)));

        private ButtonEx pin_button_control;
        /// <summary>
        /// These brushes are read from application resources when each control is constructed, so
        /// Application.Current must hold the keys by then; each value is turned into text and
        /// parsed again by BrushConverter.
        /// </summary>
        private readonly Brush orange = (Brush)new BrushConverter().ConvertFromString(Application.Current.Resources["ThemeAlertBg0"].ToString());
        private readonly Brush blue = (Brush)new BrushConverter().ConvertFromString(Application.Current.Resources["ColorDefault"].ToString());
        private readonly Brush grey = (Brush)new BrushConverter().ConvertFromString(Application.Current.Resources["ThemeFg2"].ToString());

        private readonly SolidColorBrush blue_solid = (SolidColorBrush)Application.Current.Resources["ColorDefault"];
        private readonly SolidColorBrush grey_solid = (SolidColorBrush)Application.Current.Resources["ThemeFg2"];

        private ButtonEx PinButtonControl => pin_button_control;

        public IconType PinIconType
        {
            get => (IconType)GetValue(PinIconTypeProperty);
            set => SetValue(PinIconTypeProperty, value);
        }

        public Brush PinIconForeground
        {
            get => (Brush)GetValue(PinIconForegroundProperty);
            set => SetValue(PinIconForegroundProperty, value);
        }

        public bool IsPinButtonVisible
        {
            get => (bool)GetValue(IsPinButtonVisibleProperty);
            set => SetValue(IsPinButtonVisibleProperty, value);
        }

        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pin_control = d as PinControl;

            // Changes before the template is applied are skipped; OnApplyTemplate shows the pinned
            // state once the button exists.
            if (pin_control != null && pin_control.PinButtonControl != null)
            {
                if ((bool)e.NewValue)
                {
                    pin_control.PinButtonControl.IconForeground = pin_control.blue;
                    // Pinning forces the button visible; unpinning only greys the icon and leaves
                    // visibility unchanged.
                    pin_control.IsPinButtonVisible = true;
                }
                else
                {
                    pin_control.pin_button_control.IconForeground = pin_control.grey;
                }
            }
        }

        public bool IsPinned
        {
            get => (bool)GetValue(IsPinnedProperty);
            set => SetValue(IsPinnedProperty, value);
        }

        public SyncCommand<IPinnable> PinChannelCommand
        {
            get => (SyncCommand<IPinnable>)GetValue(PinChannelCommandProperty);
            set => SetValue(PinChannelCommandProperty, value);
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Returns null if the template has no part of that name or type, and then no click or
            // colour wiring happens.
            pin_button_control = GetTemplateChild(PinButton) as ButtonEx;
            if (pin_button_control != null) pin_button_control.Click += Pin_button_controlOnClick;
            // Applies a pinned state that was set before the template existed, since the change
            // callback skipped it then.
            if (pin_button_control != null && IsPinned)
            {
                pin_button_control.IconForeground = blue;
                IsPinButtonVisible = true;
            }
        }

        private void Pin_button_controlOnClick(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from bubbling further to ancestor elements.
            e.Handled = true;
        }
    }
}
