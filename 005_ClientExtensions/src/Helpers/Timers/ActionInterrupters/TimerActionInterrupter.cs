/*
 * Builds delayed one-shot actions that can be postponed. Each start or restart arms a timer for
 * the interval, and the first tick runs the action and stops the timer, so repeated restarts keep
 * pushing the action back. One factory method returns a DispatcherTimer variant, whose ticks run
 * on the dispatcher of the thread that created it. The other returns a System.Threading.Timer
 * variant, whose ticks run on thread-pool threads. Both variants are exposed only through
 * ITimerActionInterrupter.
 */
namespace ClientExtensions.Helpers.Timers.ActionInterrupters
{
    using System;

    public static class TimerActionInterrupter
    {
        public static ITimerActionInterrupter GetDispatcherTimerActionInterrupter(Action action, TimeSpan interval = default)
        {
            if (action is null)
                throw new ArgumentNullException(nameof(action));

            return new DispatcherTimerActionInterrupter(action, interval);
        }

        public static ITimerActionInterrupter GetThreadTimerActionInterrupter(Action action, TimeSpan interval = default)
        {
            if (action is null)
                throw new ArgumentNullException(nameof(action));

            return new ThreadingTimerActionInterrupter(action, interval);
        }

        private class DispatcherTimerActionInterrupter : Extensions.AbstractClasses.SafeMultiThreadDispose, ITimerActionInterrupter
        {
            readonly System.Windows.Threading.DispatcherTimer timer;

            Action action;

            readonly TimeSpan interval;

            protected internal DispatcherTimerActionInterrupter(Action action, TimeSpan interval)
            {
                this.action = action ?? throw new ArgumentNullException(nameof(action));
                // A default (zero) interval is replaced by one second, so a zero delay cannot be
                // requested.
                this.interval = interval == default ? TimeSpan.FromSeconds(1) : interval;
                timer = new System.Windows.Threading.DispatcherTimer();
                timer.Tick += Timer_Tick;
            }

            /// <inheritdoc cref="TimerActionInterrupter.GetDispatcherTimerActionInterrupter(Action, TimeSpan)"/>
            public void StartOrRestartTimer()
            {
                // Stopping first resets the elapsed time, so the full interval counts again from
                // this call.
                timer.Stop();
                StartTimer();
            }

            /// <inheritdoc cref="TimerActionInterrupter.GetDispatcherTimerActionInterrupter(Action, TimeSpan)"/>
            public void StopTimer()
            {
                timer.Stop();
            }

            /// <inheritdoc cref="TimerActionInterrupter.GetDispatcherTimerActionInterrupter(Action, TimeSpan)"/>
            private void StartTimer()
            {
                timer.Interval = interval;
                timer.Start();
            }

            private void Timer_Tick(object sender, EventArgs e)
            {
                action?.Invoke();
                // Stopping after the action means each start yields a single call rather than a
                // repeating one.
                timer.Stop();
            }

            protected override void SafeDispose()
            {
                timer.Stop();
                timer.Tick -= Timer_Tick;
                // Clearing the action makes any later tick skip the call through the
                // null-conditional invoke.
                action = null;
            }
        }

        private class ThreadingTimerActionInterrupter : Extensions.AbstractClasses.SafeMultiThreadDispose, ITimerActionInterrupter
        {
            readonly System.Threading.Timer timer;

            Action action;

            readonly TimeSpan interval;

            protected internal ThreadingTimerActionInterrupter(Action action, TimeSpan interval)
            {
                this.action = action ?? throw new ArgumentNullException(nameof(action));
                this.interval = interval == default ? TimeSpan.FromSeconds(1) : interval;
                // An infinite due time creates the timer idle, and nothing fires until
                // StartOrRestartTimer.
                timer = new System.Threading.Timer(Timer_Tick, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }

            /// <inheritdoc cref="TimerActionInterrupter.GetThreadTimerActionInterrupter(Action, TimeSpan)"/>
            public void StartOrRestartTimer() => timer.Change(interval, interval);

            /// <inheritdoc cref="TimerActionInterrupter.GetThreadTimerActionInterrupter(Action, TimeSpan)"/>
            public void StopTimer() => timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

            /// <summary>
            /// This runs on a thread-pool thread. StopTimer afterwards cancels the periodic repeat
            /// that Change(interval, interval) set up.
            /// </summary>
            private void Timer_Tick(object state)
            {
                action?.Invoke();
                StopTimer();
            }

            protected override void SafeDispose()
            {
                StopTimer();
                // The timer is stopped before disposal and the action is cleared, so a callback
                // running afterwards finds null and does nothing.
                timer.Dispose();
                action = null;
            }
        }
    }
}
