/*
 * Extends Expander with values for its template to bind: margins, brushes, border thickness, a
 * content transform, an animation flag and a header column span kept between 1 and 2. It also
 * passes mouse presses on to its logical parent as a separate MouseDown event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ClientUserControls.Controls
{
    public class ExpanderEx : Expander
    {
        /// <summary>
        /// The callback clamps the span to 1 or 2. For example, setting 5 stores 2, and setting 0
        /// or -3 stores 1. Each clamp re-enters the callback with an in-range value, which changes
        /// nothing further. The default 0 is not a change, so the property reads 0 until something
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty HeaderColumnSpanProperty
           = DependencyProperty.Register(
                nameof(HeaderColumnSpan), typeof(int), typeof(ExpanderEx), new PropertyMetadata(0, (o, args) =>
                {
                    if (o is ExpanderEx expander_ex)
                    {
                        if ((int)args.NewValue > 2)
                        {
                            expander_ex.HeaderColumnSpan = 2;
                        }
                        else if ((int)args.NewValue <= 0)
                        {
                            expander_ex.HeaderColumnSpan = 1;
                        }
                    }
                }));

        public static readonly DependencyProperty ContentMarginProperty = DependencyProperty.Register(
        "ContentMargin", typeof(Thickness), typeof(ExpanderEx), new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty ExpanderMarginProperty = DependencyProperty.Register(
        "ExpanderMargin", typeof(Thickness), typeof(ExpanderEx), new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty ExpanderBackgroundProperty = DependencyProperty.Register(
        "ExpanderBackground", typeof(Brush), typeof(ExpanderEx), new PropertyMetadata(default(Brush)));

        public static readonly DependencyProperty ExpanderBorderBrushProperty = DependencyProperty.Register(
        "ExpanderBorderBrush", typeof(Brush), typeof(ExpanderEx), new PropertyMetadata(default(Brush)));

        public static readonly DependencyProperty ExpanderBorderThicknessProperty = DependencyProperty.Register(
        "ExpanderBorderThickness", typeof(Thickness), typeof(ExpanderEx), new PropertyMetadata(default(Thickness)));

        /// <summary>
        /// A plain flag with no logic in this class, left for the template or its triggers to read.
        /// </summary>
        public static readonly DependencyProperty IsAnimateDropDownProperty = DependencyProperty.Register(
        "IsAnimateDropDown", typeof(bool), typeof(ExpanderEx), new PropertyMetadata(false));

        public static readonly DependencyProperty ExpanderContentTransformProperty = DependencyProperty.Register(
        "ExpanderContentTransform", typeof(Transform), typeof(ExpanderEx), new PropertyMetadata(default(Transform)));

        public int HeaderColumnSpan { get => (int)GetValue(HeaderColumnSpanProperty); set => SetValue(HeaderColumnSpanProperty, value); }

        public Thickness ContentMargin { get => (Thickness)GetValue(ContentMarginProperty); set => SetValue(ContentMarginProperty, value); }

        public Thickness ExpanderMargin { get => (Thickness)GetValue(ExpanderMarginProperty); set => SetValue(ExpanderMarginProperty, value); }

        public Brush ExpanderBackground { get => (Brush)GetValue(ExpanderBackgroundProperty); set => SetValue(ExpanderBackgroundProperty, value); }

        public Brush ExpanderBorderBrush { get => (Brush)GetValue(ExpanderBorderBrushProperty); set => SetValue(ExpanderBorderBrushProperty, value); }

        public Thickness ExpanderBorderThickness { get => (Thickness)GetValue(ExpanderBorderThicknessProperty); set => SetValue(ExpanderBorderThicknessProperty, value); }

        public bool IsAnimateDropDown { get => (bool)GetValue(IsAnimateDropDownProperty); set => SetValue(IsAnimateDropDownProperty, value); }

        public Transform ExpanderContentTransform { get => (Transform)GetValue(ExpanderContentTransformProperty); set => SetValue(ExpanderContentTransformProperty, value); }


        /// <summary>
        /// Builds a new MouseDown event from the press's device, timestamp and button and raises it
        /// on the logical Parent. Because MouseDownEvent bubbles, it travels from the parent
        /// upward, so ancestors see a press that reached the expander. Nothing is raised when
        /// Parent is not a UIElement, for example when it is null.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            var simulated_args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton)
            {
                RoutedEvent = UIElement.MouseDownEvent
            };
            // The original event is not marked handled, so the expander and its children still
            // receive the press as well.
            if (Parent is UIElement parent)
            {
                parent.RaiseEvent(simulated_args);
            }
        }
    }
}
