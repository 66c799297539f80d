/*
 * A templated control that shows a button and a popup, and keeps the bool dependency property
 * ContentPopupIsOpen and the template's PART_Popup in step in both directions. The button command
 * flips ContentPopupIsOpen, and the property's change callback writes IsOpen on the popup. The
 * popup's own Opened and Closed events raise this control's bubbling OnPopupOpen and OnPopupClose
 * routed events and write the state back. OnApplyTemplate has to run before GetTemplateParts can
 * find the popup and subscribe to it; until then changes to ContentPopupIsOpen reach no popup.
 * Focus and mouse-leave handlers on the popup clear ContentPopupIsOpen according to
 * ClosePopupWhenLostKeyboardFocus, ClosePopupWhenLostFocus and ClosePopupOnMouseLeave.
 */
using ClientCommand;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// Of these named parts, GetTemplateParts looks up only PART_Popup and PART_OpenButton; a part
    /// that is missing or of another type is left unset and causes no error.
    /// </summary>
    [TemplatePart(Name = "PART_OpenButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_OpenButtonBorder", Type = typeof(Border))]
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_PopupContent", Type = typeof(ContentControl))]
    public sealed class ButtonPopup : Control
    {
        #region Private fields
        /// <summary>
        /// Set in GetTemplateParts and null until a template with a Popup named PART_Popup has been
        /// applied; the IsOpen change callback skips the popup while it is null, and the focus
        /// handlers use it to test whether focus stayed inside the popup content.
        /// </summary>
        private Popup popup;
        /// <summary>
        /// Holds PART_OpenButton when the template supplies a Button under that name.
        /// </summary>
        private Button open_button;
        #endregion

        public ButtonPopup()
        {
            // Created once per instance; each execution of the command runs OnButtonClick, which
            // toggles ContentPopupIsOpen.
            OnButtonClickCommand = new SyncCommand(OnButtonClick);
        }

        #region Public properties

        public Brush OpenButtonInternalBackground
        {
            get { return (Brush)GetValue(OpenButtonInternalBackgroundProperty); }
            set { SetValue(OpenButtonInternalBackgroundProperty, value); }
        }

        /// <summary>
        /// Read by Popup_LostFocus each time logical focus leaves the popup, true by default; that
        /// handler is attached only if ClosePopupWhenLostKeyboardFocus was true when the template
        /// was applied.
        /// </summary>
        public bool ClosePopupWhenLostFocus
        {
            get { return (bool)GetValue(ClosePopupWhenLostFocusProperty); }
            set { SetValue(ClosePopupWhenLostFocusProperty, value); }
        }

        /// <summary>
        /// Read by Popup_MouseLeave, false by default; that handler is attached under the same
        /// ClosePopupWhenLostKeyboardFocus check as the focus handlers, so otherwise this flag has
        /// no effect.
        /// </summary>
        public bool ClosePopupOnMouseLeave
        {
            get { return (bool)GetValue(ClosePopupOnMouseLeaveProperty); }
            set { SetValue(ClosePopupOnMouseLeaveProperty, value); }
        }

        public bool ClosePopupOnOutsideClick
        {
            get { return (bool)GetValue(ClosePopupOnOutsideClickProperty); }
            set { SetValue(ClosePopupOnOutsideClickProperty, value); }
        }

        /// <summary>
        /// Read twice: once in GetTemplateParts to decide whether the focus and mouse-leave
        /// handlers are attached at all, and again in Popup_LostKeyboardFocus before closing.
        /// Changing it after the template is applied neither attaches nor detaches handlers.
        /// </summary>
        public bool ClosePopupWhenLostKeyboardFocus
        {
            get { return (bool)GetValue(ClosePopupWhenLostKeyboardFocusProperty); }
            set { SetValue(ClosePopupWhenLostKeyboardFocusProperty, value); }
        }

        public UIElement PopupContent
        {
            get { return (UIElement)GetValue(PopupContentProperty); }
            set { SetValue(PopupContentProperty, value); }
        }

        /// <summary>
        /// Holds the open state for both sides: writing it opens or closes PART_Popup through its
        /// change callback, and Popup_Opened and Popup_Closed write it back when the popup changes
        /// by itself, so a two-way binding sees both directions.
        /// </summary>
        public bool ContentPopupIsOpen
        {
            get { return (bool)GetValue(ContentPopupIsOpenProperty); }
            set { SetValue(ContentPopupIsOpenProperty, value); }
        }

        public bool ContentPopupStaysOpen
        {
            get { return (bool)GetValue(ContentPopupStaysOpenProperty); }
            set { SetValue(ContentPopupStaysOpenProperty, value); }
        }

        public PopupAnimation ContentPopupAnimationMode
        {
            get { return (PopupAnimation)GetValue(ContentPopupAnimationModeProperty); }
            set { SetValue(ContentPopupAnimationModeProperty, value); }
        }

        public bool ContentPopupAllowsTransparency
        {
            get { return (bool)GetValue(ContentPopupAllowsTransparencyProperty); }
            set { SetValue(ContentPopupAllowsTransparencyProperty, value); }
        }

        public PlacementMode ContentPopupPlacementMode
        {
            get { return (PlacementMode)GetValue(ContentPopupPlacementModeProperty); }
            set { SetValue(ContentPopupPlacementModeProperty, value); }
        }

        public Brush OpenButtonBackground
        {
            get { return (Brush)GetValue(OpenButtonBackgroundProperty); }
            set { SetValue(OpenButtonBackgroundProperty, value); }
        }

        public Thickness OpenButtonPadding
        {
            get { return (Thickness)GetValue(OpenButtonPaddingProperty); }
            set { SetValue(OpenButtonPaddingProperty, value); }
        }

        public VerticalAlignment OpenButtonVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(OpenButtonVerticalAlignmentProperty); }
            set { SetValue(OpenButtonVerticalAlignmentProperty, value); }
        }

        public HorizontalAlignment OpenButtonHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(OpenButtonHorizontalAlignmentProperty); }
            set { SetValue(OpenButtonHorizontalAlignmentProperty, value); }
        }

        public UIElement OpenButtonContent
        {
            get { return (UIElement)GetValue(OpenButtonContentProperty); }
            set { SetValue(OpenButtonContentProperty, value); }
        }

        public CornerRadius OpenButtonCornerRadius
        {
            get { return (CornerRadius)GetValue(OpenButtonCornerRadiusProperty); }
            set { SetValue(OpenButtonCornerRadiusProperty, value); }
        }

        public Thickness OpenButtonMargin
        {
            get { return (Thickness)GetValue(OpenButtonMarginProperty); }
            set { SetValue(OpenButtonMarginProperty, value); }
        }

        public Effect OpenButtonEffect
        {
            get { return (Effect)GetValue(OpenButtonEffectProperty); }
            set { SetValue(OpenButtonEffectProperty, value); }
        }

        public Thickness OpenButtonBorderThickness
        {
            get { return (Thickness)GetValue(OpenButtonBorderThicknessProperty); }
            set { SetValue(OpenButtonBorderThicknessProperty, value); }
        }

        public Brush OpenButtonBorderBrush
        {
            get { return (Brush)GetValue(OpenButtonBorderBrushProperty); }
            set { SetValue(OpenButtonBorderBrushProperty, value); }
        }
        #endregion

        #region Events

        /// <summary>
        /// Bubbling routed event raised from Popup_Opened with this control as source, before
        /// ContentPopupIsOpen is set to true.
        /// </summary>
        public event RoutedEventHandler OnPopupOpen
        {
            add { AddHandler(OnPopupOpenEvent, value); }
            remove { RemoveHandler(OnPopupOpenEvent, value); }
        }

        /// <summary>
        /// Raised from Popup_Closed before ContentPopupIsOpen is cleared.
        /// </summary>
        public event RoutedEventHandler OnPopupClose
        {
            add { AddHandler(OnPopupCloseEvent, value); }
            remove { RemoveHandler(OnPopupCloseEvent, value); }
        }
        #endregion

        #region Commands
        public SyncCommand OnButtonClickCommand { get; }
        #endregion

        private void OnButtonClick()
        {
            // Going through the property rather than the popup keeps bindings informed and lets
            // the change callback move the popup; before a template is applied only the property
            // flips. Example: false becomes true, the callback sets popup.IsOpen to true, the
            // popup raises Opened, and Popup_Opened writes true again, which is no change.
            ContentPopupIsOpen = !ContentPopupIsOpen;
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // Handlers see the state as it was before this line: true if the popup closed on its
            // own, already false if the close came through ContentPopupIsOpen.
            RaiseEvent(new RoutedEventArgs(OnPopupCloseEvent, this));
            // Mirrors a close that started in the popup itself; when the property is already
            // false, setting the same value raises no change callback.
            ContentPopupIsOpen = false;
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(OnPopupOpenEvent, this));
            // Mirrors an open that started in the popup itself, so the property and any binding
            // agree with the popup.
            ContentPopupIsOpen = true;
        }

        private void GetTemplateParts()
        {
            // A missing or differently typed PART_Popup leaves the field null and attaches no
            // handlers.
            if (GetTemplateChild("PART_Popup") is Popup popup)
            {
                this.popup = popup;
                // These two handlers are attached whenever the part exists; they raise the routed
                // events and keep ContentPopupIsOpen in step with the popup.
                this.popup.Opened += Popup_Opened;
                this.popup.Closed += Popup_Closed;

                // Evaluated once per template application; all three handlers below depend on this
                // single check.
                if (ClosePopupWhenLostKeyboardFocus)
                {
                    this.popup.LostKeyboardFocus += Popup_LostKeyboardFocus;
                    this.popup.LostFocus += Popup_LostFocus;
                    this.popup.MouseLeave += Popup_MouseLeave;
                }
            }

            if (GetTemplateChild("PART_OpenButton") is Button open_button)
            {
                this.open_button = open_button;
            }
        }

        private void Popup_MouseLeave(object sender, MouseEventArgs e)
        {
            e.Handled = true;

            if (ClosePopupOnMouseLeave)
            {
                ContentPopupIsOpen = false;
            }
        }

        private void Popup_LostFocus(object sender, RoutedEventArgs e)
        {
            // LostFocus bubbles up from the popup content as focus moves, so marking it handled
            // keeps it from travelling further up from the popup.
            e.Handled = true;

            // Focus moving between elements inside the popup also raises LostFocus here; when the
            // newly focused element is a descendant of popup.Child the popup stays open. Example:
            // tabbing from one text box in the content to another returns early. A non-visual
            // focused element or an empty popup falls through to the flag check.
            if (Keyboard.FocusedElement is Visual new_focus && popup?.Child != null && popup.Child.IsAncestorOf(new_focus))
            {
                return;
            }

            if (ClosePopupWhenLostFocus)
            {
                ContentPopupIsOpen = false;
            }
        }

        private void Popup_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = true;

            // Same containment test as in Popup_LostFocus, but the receiving element comes from
            // e.NewFocus; a null NewFocus fails the Visual test and goes on to the close check.
            if (e.NewFocus is Visual new_focus && popup?.Child != null && popup.Child.IsAncestorOf(new_focus))
            {
                return;
            }

            if (ClosePopupWhenLostKeyboardFocus)
            {
                ContentPopupIsOpen = false;
            }
        }

        public override void OnApplyTemplate()
        {
            // Looks up the parts and attaches handlers each time a template is applied, before the
            // base implementation runs.
            GetTemplateParts();
            base.OnApplyTemplate();
        }

        #region Dependency properties

        public static readonly DependencyProperty OpenButtonBorderThicknessProperty =
            DependencyProperty.Register("OpenButtonBorderThickness", typeof(Thickness), typeof(ButtonPopup), new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty OpenButtonBorderBrushProperty =
            DependencyProperty.Register("OpenButtonBorderBrush", typeof(Brush), typeof(ButtonPopup), new PropertyMetadata(null));

        public static readonly DependencyProperty OpenButtonEffectProperty =
            DependencyProperty.Register("OpenButtonEffect", typeof(Effect), typeof(ButtonPopup), new PropertyMetadata(null));

        public static readonly DependencyProperty OpenButtonMarginProperty =
            DependencyProperty.Register("OpenButtonMargin", typeof(Thickness), typeof(ButtonPopup), new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty OpenButtonCornerRadiusProperty =
            DependencyProperty.Register("OpenButtonCornerRadius", typeof(CornerRadius), typeof(ButtonPopup), new PropertyMetadata(default(CornerRadius)));

        public static readonly DependencyProperty OpenButtonContentProperty =
            DependencyProperty.Register("OpenButtonContent", typeof(UIElement), typeof(ButtonPopup), new PropertyMetadata(null));

        public static readonly DependencyProperty OpenButtonHorizontalAlignmentProperty =
            DependencyProperty.Register("OpenButtonHorizontalAlignment", typeof(HorizontalAlignment), typeof(ButtonPopup), new PropertyMetadata(HorizontalAlignment.Center));

        public static readonly DependencyProperty OpenButtonVerticalAlignmentProperty =
            DependencyProperty.Register("OpenButtonVerticalAlignment", typeof(VerticalAlignment), typeof(ButtonPopup), new PropertyMetadata(VerticalAlignment.Center));

        public static readonly DependencyProperty OpenButtonPaddingProperty =
            DependencyProperty.Register("OpenButtonPadding", typeof(Thickness), typeof(ButtonPopup), new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty OpenButtonBackgroundProperty =
            DependencyProperty.Register("OpenButtonBackground", typeof(Brush), typeof(ButtonPopup), new PropertyMetadata(Brushes.Transparent));

        public static readonly DependencyProperty ContentPopupPlacementModeProperty =
            DependencyProperty.Register("ContentPopupPlacementMode", typeof(PlacementMode), typeof(ButtonPopup), new PropertyMetadata(PlacementMode.Left));

        public static readonly DependencyProperty ContentPopupAllowsTransparencyProperty =
            DependencyProperty.Register("ContentPopupAllowsTransparency", typeof(bool), typeof(ButtonPopup), new PropertyMetadata(true));

        public static readonly DependencyProperty ContentPopupAnimationModeProperty =
            DependencyProperty.Register("ContentPopupAnimationMode", typeof(PopupAnimation), typeof(ButtonPopup), new PropertyMetadata(PopupAnimation.Fade));

        public static readonly DependencyProperty ContentPopupStaysOpenProperty =
            DependencyProperty.Register("ContentPopupStaysOpen", typeof(bool), typeof(ButtonPopup), new PropertyMetadata(false));

        /// <summary>
        /// The only property here with a change callback, which forwards each new value to
        /// popup.IsOpen. BindsTwoWayByDefault makes an ordinary binding carry popup-driven changes
        /// back to the source without an explicit two-way mode.
        /// </summary>
        public static readonly DependencyProperty ContentPopupIsOpenProperty =
            DependencyProperty.Register("ContentPopupIsOpen", typeof(bool), typeof(ButtonPopup), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (dependency_object, value) =>
                {
                    if (value.NewValue is bool is_open && dependency_object is ButtonPopup button_popup)
                    {
                        // Before a template is applied the value stays only in the property;
                        // GetTemplateParts does not copy it to the popup later.
                        if (button_popup.popup != null)
                        {
                            button_popup.popup.IsOpen = is_open;
                        }
                    }
                }));

        public static readonly DependencyProperty PopupContentProperty =
            DependencyProperty.Register("PopupContent", typeof(UIElement), typeof(ButtonPopup), new PropertyMetadata(null));

        public static readonly DependencyProperty ClosePopupWhenLostKeyboardFocusProperty =
            DependencyProperty.Register("ClosePopupWhenLostKeyboardFocus", typeof(bool), typeof(ButtonPopup), new PropertyMetadata(true));

        public static readonly DependencyProperty ClosePopupWhenLostFocusProperty =
            DependencyProperty.Register("ClosePopupWhenLostFocus", typeof(bool), typeof(ButtonPopup), new PropertyMetadata(true));

        public static readonly DependencyProperty ClosePopupOnMouseLeaveProperty =
            DependencyProperty.Register("ClosePopupOnMouseLeave", typeof(bool), typeof(ButtonPopup), new PropertyMetadata(false));

        public static readonly DependencyProperty ClosePopupOnOutsideClickProperty =
            DependencyProperty.Register("ClosePopupOnOutsideClick", typeof(bool), typeof(ButtonPopup), new PropertyMetadata(true));

        public static readonly DependencyProperty OpenButtonInternalBackgroundProperty =
            DependencyProperty.Register("OpenButtonInternalBackground", typeof(Brush), typeof(ButtonPopup), new PropertyMetadata(null));

        public static readonly RoutedEvent OnPopupOpenEvent =
            EventManager.RegisterRoutedEvent("OnPopupOpen", RoutingStrategy.Bubble, typeof(EventHandler<System.Windows.Forms.PopupEventArgs>), typeof(ButtonPopup));

        public static readonly RoutedEvent OnPopupCloseEvent =
            EventManager.RegisterRoutedEvent("OnPopupClose", RoutingStrategy.Bubble, typeof(EventHandler<System.Windows.Forms.PopupEventArgs>), typeof(ButtonPopup));
        #endregion
    }
}
