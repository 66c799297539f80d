/*
 * Attached properties that connect a RichTextBox message editor to one ICommand. Setting Events
 * creates a RichTextBoxCommandBehavior once per box and keeps it in the private
 * ClickCommandBehavior property, so later assignments only swap its command. That behavior listens
 * to mouse, key, text and paste events. It turns each one into a MessageSenderState passed to the
 * command: send, draft save and removal, image paste, read marking and a timed document update. It
 * also keeps the HasText attached property in step with whether the box is empty, so XAML can bind
 * to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ClientCommand;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientExtensions.Models;
using ClientExtensions.Types;
using Prism.Interactivity;

namespace ClientExtensions.Behaviors;

public class RichTextBoxBehavior
{
    /// <summary>
    /// Command that receives every MessageSenderState; its change callback attaches the behavior to
    /// the box.
    /// </summary>
    public static readonly DependencyProperty EventsProperty =
        DependencyProperty.RegisterAttached("Events", typeof(ICommand), typeof(RichTextBoxBehavior),
            new PropertyMetadata(EventsCallback));

    public static readonly DependencyProperty WatermarkProperty =
        DependencyProperty.RegisterAttached("Watermark", typeof(string), typeof(RichTextBoxBehavior),
            new UIPropertyMetadata(string.Empty));

    /// <summary>
    /// Watermark and HasText are plain attached values; this class writes only HasText, from the
    /// text-changed handler.
    /// </summary>
    public static readonly DependencyProperty HasTextProperty =
        DependencyProperty.RegisterAttached("HasText", typeof(bool), typeof(RichTextBoxBehavior),
            new UIPropertyMetadata(false));

    /// <summary>
    /// Holds the single behavior instance per element, so the event handlers are subscribed once
    /// however often Events changes.
    /// </summary>
    private static readonly DependencyProperty ClickCommandBehaviorProperty =
        DependencyProperty.RegisterAttached("ClickCommandBehavior", typeof(object), typeof(RichTextBoxBehavior), null);


    public static ICommand GetEvents(RichTextBox rich_text_box)
        => (ICommand)rich_text_box.GetValue(EventsProperty);

    public static void SetEvents(RichTextBox rich_text_box, ICommand value)
        => rich_text_box.SetValue(EventsProperty, value);

    /// <summary>
    /// Targets that are not a RichTextBox are ignored. A null new value leaves the behavior
    /// attached with its command set to null.
    /// </summary>
    private static void EventsCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var rich_text_box = d as RichTextBox;

        if (rich_text_box == null)
            return;

        RichTextBoxCommandBehavior behavior = GetOrCreateClickCommandBehavior<RichTextBoxCommandBehavior>(rich_text_box);
        behavior.Command = e.NewValue as ICommand;
    }

    public static string GetWatermark(DependencyObject dp)
        => (string)dp.GetValue(WatermarkProperty);

    public static void SetWatermark(DependencyObject dp, string watermark)
        => dp.SetValue(WatermarkProperty, watermark);

    public static bool GetHasText(DependencyObject dp)
        => (bool)dp.GetValue(HasTextProperty);

    public static void SetHasText(DependencyObject dp, bool has_text)
        => dp.SetValue(HasTextProperty, has_text);

    /// <summary>
    /// Reads the stored behavior and creates it on first use. Activator.CreateInstance passes dp as
    /// the only constructor argument, so T needs a constructor that takes that element.
    /// </summary>
    private static T GetOrCreateClickCommandBehavior<T>(DependencyObject dp)
    {
        var behavior = (T)dp.GetValue(ClickCommandBehaviorProperty);

        if (behavior == null)
        {
            behavior = (T)Activator.CreateInstance(typeof(T), dp);
            dp.SetValue(ClickCommandBehaviorProperty, behavior);
        }

        return behavior;
    }

    /// <summary>
    /// Handler set for one box; each handled user action becomes an ExecuteCommand call with a
    /// MessageSenderState naming the event.
    /// </summary>
    class RichTextBoxCommandBehavior : CommandBehaviorBase<RichTextBox>
    {
        /// <summary>
        /// Set in PreviewKeyDown by Ctrl+V when the clipboard holds text, and consumed by the next
        /// TextChanged, which then strips formatting from the document.
        /// </summary>
        private bool is_insert_text;
        /// <summary>
        /// Whether the box had text at the previous TextChanged; lets the handler detect the step
        /// from text to empty.
        /// </summary>
        private volatile bool old_has_text;
        /// <summary>
        /// Timed action that sends UpdateFlowDocument with the current document; restarted on every
        /// text change and stopped when the box becomes empty.
        /// </summary>
        private ITimerActionInterrupter action_interrupter;

        public RichTextBoxCommandBehavior(RichTextBox rich_text_box)
            : base(rich_text_box)
        {
            rich_text_box.PreviewMouseDown += RichTextBoxPreviewMouseDown;
            rich_text_box.PreviewKeyDown += RichTextBoxPreviewKeyDown;
            rich_text_box.KeyUp += OnKeyUp;
            rich_text_box.TextChanged += RichTextBoxTextChanged;
            // Catches pastes from any route, such as the context menu: an image on the clipboard
            // cancels the paste and is sent to the command instead of being inserted.
            DataObject.AddPastingHandler(TargetObject, (sender, args) =>
            {
                if (Clipboard.ContainsImage())
                {
                    args.Handled = true;
                    args.CancelCommand();

                    ExecuteCommand(new MessageSenderState(RichTextBoxBehaviorEventStateType.PasteImageFromClipboard));
                }
            });

            // Built with a 10-second interval; how StartOrRestartTimer and StopTimer schedule the
            // action is decided by TimerActionInterrupter.
            action_interrupter = TimerActionInterrupter
                .GetDispatcherTimerActionInterrupter(() => {
                    ExecuteCommand(new MessageSenderState(RichTextBoxBehaviorEventStateType.UpdateFlowDocument, rich_text_box.Document));
                }, TimeSpan.FromSeconds(10));
        }

        private void RichTextBoxPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses made while the left button is down send SetReadMessages.
            if (e.LeftButton == MouseButtonState.Pressed)
                ExecuteCommand(new MessageSenderState(RichTextBoxBehaviorEventStateType.SetReadMessages));
        }

        private void RichTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            var rtb = (RichTextBox)sender;
            var has_text = !RichTextBoxHelper.IsRichTextBoxEmpty(rtb);

            // The flag is cleared before ClearAllProperties, so if that change raises TextChanged
            // again the handler takes the else branch.
            if (is_insert_text)
            {
                is_insert_text = false;

                var text_range = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
                // Clears formatting on the whole document, not just on the pasted part.
                text_range.ClearAllProperties();

                SetHasText(rtb, has_text);

                action_interrupter.StartOrRestartTimer();
            }
            else
            {
                SetHasText(rtb, has_text);

                action_interrupter.StartOrRestartTimer();
            }
            // Example: deleting the last character gives has_text false with old_has_text true, so
            // the timer just restarted is stopped and RemoveMessageDraft is sent; a further change
            // while still empty skips this block.
            if (!has_text)
            {
                if (old_has_text)
                {
                    old_has_text = has_text;
                    action_interrupter.StopTimer();
                    ExecuteCommand(new MessageSenderState(RichTextBoxBehaviorEventStateType.RemoveMessageDraft, rtb.Document));
                    return;
                }
            }
            old_has_text = has_text;
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Plain Enter sends the message on key up; PreviewKeyDown has already marked that key
            // handled, so no line break is typed.
            if (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ExecuteCommand(new MessageSenderState(RichTextBoxBehaviorEventStateType.SendMessage, (sender as RichTextBox)?.Document));
                e.Handled = true;
                return;
            }
        }

        private void RichTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Plain Enter is swallowed here so the box never inserts a line break for it; OnKeyUp
            // sends the message.
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.None)
            {
                e.Handled = true;
                return;
            }

            // Space saves a draft before the space itself is typed, because this runs in the
            // preview phase and the key is not marked handled.
            if (e.Key == Key.Space)
            {
                ExecuteCommand(new MessageSenderState(RichTextBoxBehaviorEventStateType.SaveMessageToDraft, (sender as RichTextBox)?.Document));
                return;
            }

            if (e.Key == Key.V)
            {
                // V without Ctrl is ordinary typing.
                if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) == false)
                {
                    return;
                }

                // The clipboard can hold both text and an image; the flag is set before the image
                // check.
                if (Clipboard.ContainsText())
                    is_insert_text = true;

                if (!Clipboard.ContainsImage())
                {
                    return;
                }

                // Marking the key handled stops the default paste, so the image goes to the
                // command instead of into the document; the pasting handler covers the other paste
                // routes.
                e.Handled = true;
    
                ExecuteCommand(new MessageSenderState(RichTextBoxBehaviorEventStateType.PasteImageFromClipboard));

                return;
            }

            // From here on the key is Enter with some modifier, because plain Enter returned
            // above.
            if (e.Key != Key.Return)
                return;

            // Shift+Enter is checked before Ctrl, so Ctrl+Shift+Enter lands here. It appends a
            // line break at the end of the document, not at the caret, and moves the caret to the
            // end.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                var richtextbox = sender as RichTextBox;
                if (e.Key == Key.Return && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && richtextbox is not null)
                {
                    richtextbox.AppendText(Environment.NewLine);
                    richtextbox.CaretPosition = richtextbox.CaretPosition.DocumentEnd;
                    e.Handled = true;
                }
                return;
            }

            // Ctrl+Enter replaces the selection with a paragraph break at the caret. With a
            // backward caret, the caret is moved past the new break. The key is not marked
            // handled, and Enter with other modifiers does nothing.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                var richTextBox = (RichTextBox)sender;

                if (!richTextBox.Selection.IsEmpty)
                {
                    richTextBox.Selection.Text = string.Empty;
                }
                if (richTextBox.CaretPosition.LogicalDirection == LogicalDirection.Forward)
                {
                    richTextBox.CaretPosition.InsertParagraphBreak();
                }
                else
                {
                    richTextBox.CaretPosition.InsertParagraphBreak();
                    richTextBox.CaretPosition = richTextBox.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward);
                }
            }
        }
    }
}
