/*
 * Shows a passing message: setting Message to a non-null value makes the control visible and
 * starts a five-second DispatcherTimer. The timer tick or HideCommand collapses it and resets
 * Message to null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ClientCommand;

namespace ClientUserControls.Controls
{
    public sealed class NotificationControl : Control
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            nameof(Message), typeof(string), typeof(NotificationControl), new PropertyMetadata(default(string), (dp, e) =>
            {
                // Resetting to null in Hide also comes through here, and is ignored so hiding does
                // not show the control again.
                if (e.NewValue != null)
                {
                    ((NotificationControl)dp).ShowMessage();
                }
            }));

        public static readonly DependencyProperty CloseButtonProperty = DependencyProperty.Register(
            nameof(CloseButton), typeof(bool), typeof(NotificationControl), new PropertyMetadata(default(bool)));

        private readonly DispatcherTimer show_timer;

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public bool CloseButton
        {
            get => (bool)GetValue(CloseButtonProperty);
            set => SetValue(CloseButtonProperty, value);
        }

        public SyncCommand HideCommand { get; }

        public NotificationControl()
        {
            // Stays hidden until the first message is set.
            Visibility = Visibility.Collapsed;
            HideCommand = new SyncCommand(Hide);
            show_timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
            show_timer.Tick += ShowTimer_Tick;
        }

        private void ShowTimer_Tick(object sender, EventArgs e)
        {
            Hide();
        }

        private void Show()
        {
            // Stopping first restarts the full five seconds when a new message arrives while one
            // is already shown.
            if (show_timer.IsEnabled) show_timer.Stop();
            Visibility = Visibility.Visible;
            show_timer.Start();
        }

        private void Hide()
        {
            show_timer.Stop();
            Visibility = Visibility.Collapsed;
            // Clearing Message lets the same text be set again later and still raise the change
            // callback.
            SetValue(MessageProperty, null);
        }

        internal void ShowMessage() => Show();
    }
}
