/*
 * Lets a control template show a popup of arbitrary content, taking the Popup from the template
 * part PART_Popup. OnApplyTemplate stores that popup in a field and hooks its Opened and Closed
 * events, which the control raises again as its own events. The popup opens through
 * ShowPopupCommand or by setting ShowPopup or IsOpened. It closes through those properties or,
 * when CloseWhenLostFocus is set, on focus loss. Whenever the popup closes, ShowPopup is written
 * back to false so a two-way binding sees the closed state.
 */
using ClientCommand;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// Content written between the control's XAML tags goes into PopupContent, and the template is
    /// expected to name its Popup PART_Popup.
    /// </summary>
    [TemplatePart(Name = PART_Popup, Type = typeof(Popup))]
    [System.Windows.Markup.ContentProperty(nameof(PopupContent))]
    public class ButtonPopupControl : Control
    {
        private const string PART_Popup = "PART_Popup";

        /// <summary>
        /// Holds the popup from the applied template and stays null until OnApplyTemplate finds
        /// PART_Popup. OpenPopup, ClosePopup and OnLostFocus do nothing while it is null.
        /// </summary>
        private Popup popup;

        public ButtonPopupControl()
        {
            // The command sets IsOpen on the stored popup directly, so it is meant to run after
            // OnApplyTemplate has stored PART_Popup.
            ShowPopupCommand = new SyncCommand(() => { popup.IsOpen = true; });
        }

        /// <summary>
        /// The OpenButton and PopupContentCornerRadius properties only hold values for the template
        /// to bind, and the class itself reads none of them.
        /// </summary>
        public static readonly DependencyProperty OpenButtonContentHAlignmentProperty = DependencyProperty.Register(
            "OpenButtonContentHAlignment", typeof(HorizontalAlignment), typeof(ButtonPopupControl),
            new PropertyMetadata(HorizontalAlignment.Center));

        public HorizontalAlignment OpenButtonContentHAlignment
        {
            get => (HorizontalAlignment)GetValue(OpenButtonContentHAlignmentProperty);
            set => SetValue(OpenButtonContentHAlignmentProperty, value);
        }

        public static readonly DependencyProperty OpenButtonContentVAlignmentProperty = DependencyProperty.Register(
            "OpenButtonContentVAlignment", typeof(VerticalAlignment), typeof(ButtonPopupControl),
            new PropertyMetadata(VerticalAlignment.Center));

        public VerticalAlignment OpenButtonContentVAlignment
        {
            get => (VerticalAlignment)GetValue(OpenButtonContentVAlignmentProperty);
            set => SetValue(OpenButtonContentVAlignmentProperty, value);
        }

        public static readonly DependencyProperty OpenButtonContentProperty = DependencyProperty.Register(
            "OpenButtonContent", typeof(object), typeof(ButtonPopupControl), new PropertyMetadata(null));

        public object OpenButtonContent
        {
            get => GetValue(OpenButtonContentProperty);
            set => SetValue(OpenButtonContentProperty, value);
        }

        public static readonly DependencyProperty OpenButtonCornerRadiusProperty = DependencyProperty.Register(
            "OpenButtonCornerRadius", typeof(CornerRadius), typeof(ButtonPopupControl),
            new PropertyMetadata(default(CornerRadius)));

        public CornerRadius OpenButtonCornerRadius
        {
            get => (CornerRadius)GetValue(OpenButtonCornerRadiusProperty);
            set => SetValue(OpenButtonCornerRadiusProperty, value);
        }

        public static readonly DependencyProperty OpenButtonMouseOverBackgroundProperty = DependencyProperty.Register(
            "OpenButtonMouseOverBackground", typeof(Brush), typeof(ButtonPopupControl),
            new PropertyMetadata(default(Brush)));

        public Brush OpenButtonMouseOverBackground
        {
            get => (Brush)GetValue(OpenButtonMouseOverBackgroundProperty);
            set => SetValue(OpenButtonMouseOverBackgroundProperty, value);
        }

        public static readonly DependencyProperty OpenButtonMouseOverOpacityProperty = DependencyProperty.Register(
            "OpenButtonMouseOverOpacity", typeof(double), typeof(ButtonPopupControl), new PropertyMetadata(1.0));

        public double OpenButtonMouseOverOpacity
        {
            get => (double)GetValue(OpenButtonMouseOverOpacityProperty);
            set => SetValue(OpenButtonMouseOverOpacityProperty, value);
        }

        public static readonly DependencyProperty OpenButtonTooltipProperty = DependencyProperty.Register(
            "OpenButtonTooltip", typeof(string), typeof(ButtonPopupControl), new PropertyMetadata(null));

        public string OpenButtonTooltip
        {
            get => (string)GetValue(OpenButtonTooltipProperty);
            set => SetValue(OpenButtonTooltipProperty, value);
        }

        public static readonly DependencyProperty PopupContentProperty =
            DependencyProperty.Register("PopupContent", typeof(object), typeof(ButtonPopupControl),
                new PropertyMetadata(null));

        public object PopupContent
        {
            get => GetValue(PopupContentProperty);
            set => SetValue(PopupContentProperty, value);
        }

        public static readonly DependencyProperty PopupContentCornerRadiusProperty = DependencyProperty.Register(
            "PopupContentCornerRadius", typeof(CornerRadius), typeof(ButtonPopupControl),
            new PropertyMetadata(default(CornerRadius)));

        public CornerRadius PopupContentCornerRadius
        {
            get => (CornerRadius)GetValue(PopupContentCornerRadiusProperty);
            set => SetValue(PopupContentCornerRadiusProperty, value);
        }

        /// <summary>
        /// Binds two-way by default, so a bound flag drives the popup: a change to true opens it
        /// and a change to false closes it. The callback runs only on a change, which is why
        /// Popup_Closed resets the value to false; otherwise a flag left true after the popup
        /// closed could not reopen it.
        /// </summary>
        public static readonly DependencyProperty ShowPopupProperty = DependencyProperty.Register(
            "ShowPopup", typeof(bool), typeof(ButtonPopupControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (dependency_object, e) =>
                {
                    if (e.NewValue != null && e.NewValue is bool bool_value && bool_value)
                        ((ButtonPopupControl)dependency_object).OpenPopup();
                    if (e.NewValue != null && e.NewValue is bool bool_value1 && !bool_value1)
                        ((ButtonPopupControl)dependency_object).ClosePopup();
                }));

        public bool ShowPopup
        {
            get => (bool)GetValue(ShowPopupProperty);
            set => SetValue(ShowPopupProperty, value);
        }

        /// <summary>
        /// Acts as a one-shot request: true opens and false closes, then the callback resets the
        /// value to null, so the same request can be repeated and a two-way bound source is cleared
        /// as well. The reset re-enters this callback with null, and the early return ignores it.
        /// </summary>
        public static readonly DependencyProperty IsOpenedProperty = DependencyProperty.Register(
            "IsOpened", typeof(bool?), typeof(ButtonPopupControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (dependency_object, e) =>
            {
                if (e.NewValue == null)
                    return;

                if(e.NewValue is bool new_is_opened && new_is_opened == true)
                {
                    ((ButtonPopupControl)dependency_object).OpenPopup();
                }
                else
                {
                    ((ButtonPopupControl)dependency_object).ClosePopup();
                }

                ((ButtonPopupControl)dependency_object).IsOpened = null;
            }));

        public bool? IsOpened
        {
            get => (bool?)GetValue(IsOpenedProperty);
            set => SetValue(IsOpenedProperty, value);
        }

        /// <summary>
        /// Defaults to false, so losing focus leaves the popup open unless this is set.
        /// </summary>
        public static readonly DependencyProperty CloseWhenLostFocusProperty = DependencyProperty.Register(
            "CloseWhenLostFocus", typeof(bool), typeof(ButtonPopupControl), new PropertyMetadata(false));

        public bool CloseWhenLostFocus
        {
            get => (bool)GetValue(CloseWhenLostFocusProperty);
            set => SetValue(CloseWhenLostFocusProperty, value);
        }

        public override void OnApplyTemplate()
        {
            var _popup = GetTemplateChild(PART_Popup) as Popup;
            // Detaches from the previous template's popup before replacing it, so a re-applied
            // template leaves no handlers on the old popup.
            if (popup != null)
            {
                popup.Opened -= Popup_Opened;
                popup.Closed -= Popup_Closed;
            }

            popup = _popup;

            if (popup != null)
            {
                popup.Opened += Popup_Opened;
                popup.Closed += Popup_Closed;
            }

            base.OnApplyTemplate();
        }

        public event EventHandler Closed;
        public event EventHandler Opened;

        /// <summary>
        /// Runs however the popup was closed (a property, focus loss or the popup itself). Writing
        /// false keeps ShowPopup in step, so a later true counts as a change and reopens it.
        /// </summary>
        private void Popup_Closed(object sender, EventArgs e)
        {
            SetValue(ShowPopupProperty, false);
            Closed?.Invoke(this, EventArgs.Empty);
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            Opened?.Invoke(this, EventArgs.Empty);
        }

        public SyncCommand ShowPopupCommand { get; }

        /// <summary>
        /// Called from the ShowPopup and IsOpened callbacks. It does nothing when the template has
        /// no PART_Popup.
        /// </summary>
        private void OpenPopup()
        {
            if (popup != null)
                popup.IsOpen = true;
        }

        private void ClosePopup()
        {
            if (popup != null)
                popup.IsOpen = false;
        }

        /// <summary>
        /// Closing through IsOpen lets Popup_Closed reset ShowPopup and raise Closed, as any other
        /// close does.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            if (!CloseWhenLostFocus)
                return;

            if (popup != null)
            {
                popup.IsOpen = false;
            }
        }
    }
}
