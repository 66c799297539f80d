namespace ClientExtensions.Helpers.Timers.ActionInterrupters
{
    using System;

    /// <summary>
    /// Runs the action once typing stops: every key press restarts the wait, and the action runs
    /// on the dispatcher when the interval passes without one.
    /// </summary>
    public sealed class KeyPressInterrupter : ITimerActionInterrupter
    {
        private readonly ITimerActionInterrupter interrupter;

        public KeyPressInterrupter(TimeSpan interval, Action action)
        {
            interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(action, interval);
        }

        public void StartOrRestartTimer() => interrupter.StartOrRestartTimer();

        public void StopTimer() => interrupter.StopTimer();

        public void Dispose() => interrupter.Dispose();
    }
}
