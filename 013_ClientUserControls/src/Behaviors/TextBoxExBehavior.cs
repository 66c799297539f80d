/*
 * Adds two attached properties for TextBoxEx. FocusThenVisible focuses a box and selects its text
 * whenever it becomes visible, and PressEnterAsyncCommand runs an asynchronous command when Return
 * is pressed in it. Both subscribe static handlers in their change callbacks, so the handlers get
 * the element from sender and read the command value at key time.
 */
using ClientCommand;
using ClientUserControls.Controls;
using System.Windows;
using System.Windows.Input;

namespace ClientUserControls.Behaviors
{
    public sealed class TextBoxExBehavior
    {
        public static readonly DependencyProperty FocusThenVisibleProperty = DependencyProperty.RegisterAttached("FocusThenVisible", typeof(bool), typeof(TextBoxExBehavior),
                new PropertyMetadata(false, (dp, e) =>
                {
                    if (e.NewValue is bool v)
                    {
                        // The callback runs only when the value changes, so setting true twice
                        // does not subscribe twice. On any element other than TextBoxEx, the cast
                        // throws InvalidCastException.
                        if (v) ((TextBoxEx)dp).IsVisibleChanged += new DependencyPropertyChangedEventHandler(TextBoxEx_IsVisibleChanged);
                        else ((TextBoxEx)dp).IsVisibleChanged -= new DependencyPropertyChangedEventHandler(TextBoxEx_IsVisibleChanged);
                    }
                }));
        public static bool GetFocusThenVisible(DependencyObject dp)
        {
            return (bool)dp.GetValue(FocusThenVisibleProperty);
        }
        public static void SetFocusThenVisible(DependencyObject dp, bool value)
        {
            dp.SetValue(FocusThenVisibleProperty, value);
        }

        private static void TextBoxEx_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is TextBoxEx txt)) return;
            // This reads the box's own Visibility, not e.NewValue, so it also passes when the box
            // turns invisible because an ancestor was hidden.
            if (txt.Visibility == Visibility.Visible)
            {
                txt.Focus();
                txt.SelectAll();
            }
        }

        public static readonly DependencyProperty PressEnterAsyncCommandProperty = DependencyProperty.RegisterAttached("PressEnterAsyncCommand", typeof(IAsyncCommand), typeof(TextBoxExBehavior),
                new PropertyMetadata(null, (dp, e) =>
                {
                    // The handler is removed on every change and added again only for a non-null
                    // command, so at most one KeyDown subscription exists at a time.
                    ((TextBoxEx)dp).KeyDown -= new KeyEventHandler(TextBoxEx_KeyDown);
                    if (e.NewValue is IAsyncCommand v)
                    {
                        ((TextBoxEx)dp).KeyDown += new KeyEventHandler(TextBoxEx_KeyDown);
                    }
                }));
        public static IAsyncCommand GetPressEnterAsyncCommand(DependencyObject dp)
        {
            return (IAsyncCommand)dp.GetValue(PressEnterAsyncCommandProperty);
        }
        public static void SetPressEnterAsyncCommand(DependencyObject dp, IAsyncCommand value)
        {
            dp.SetValue(PressEnterAsyncCommandProperty, value);
        }
        private static void TextBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
            // Key.Return and Key.Enter are the same value. The command's task is started without
            // being awaited, so KeyDown returns before the command finishes.
            if (e.Key == Key.Return) GetPressEnterAsyncCommand((DependencyObject)sender).ExecuteAsync(null);
        }
    }
}
