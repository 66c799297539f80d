/*
 * Wraps the application's main WPF window to hide it, bring it back, or report whether it is in
 * front. Initialize must be called with the window first. If it was not, Show logs a warning and
 * returns, while Hide, IsVisible and ShowWinAPIExperimental use the field directly.
 */
using ClientExtensions.Contracts.Logic;
using Extensions;
using Extensions.Logger;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

namespace ClientLogic.PublicLogic
{
    internal sealed class MainWindowStateLogic : IMainWindowStateLogic
    {
        private Window window;
        /// <summary>
        /// True only when the window is not minimized, is shown, and is the active window.
        /// </summary>
        public bool IsVisible => window.WindowState != WindowState.Minimized && window.IsVisible && window.IsActive;

        public void Initialize(Window window)
        {
            this.window = window;
        }

        public void Hide()
        {
            window.Hide();
        }

        public void Show()
        {
            if (window == null)
                Log.Instance
                    .ForMethod()
                    .Warn($"{nameof(window)} Обращение к основному окну, когда его не существовало. {window} = null");
            else if (window.IsVisible)
            {
                // Restoring from minimized copies RestoreBounds back, so the window returns to its
                // last normal position and size.
                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                    window.Left = window.RestoreBounds.Left;
                    window.Top = window.RestoreBounds.Top;
                    window.Height = window.RestoreBounds.Height;
                    window.Width = window.RestoreBounds.Width;
                }

                window.Activate();
            }
            else
            {
                // A hidden window is only shown here, not activated or restored.
                window.Show();
            }
        }

        public void ShowOnUIThread()
        {
            // Queues Show on the UI dispatcher and returns without waiting, so it can be called
            // from any thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(Show));
        }

        public void ShowWinAPIExperimental()
        {
            Show();

            var handle = Process.GetCurrentProcess().MainWindowHandle;
            NativeMethods.SetForegroundWindow(handle);
            // Setting Topmost on and straight back off lifts the window above other windows
            // without leaving it pinned there.
            window.Topmost = true;
            window.Topmost = false;
        }
    }
}
