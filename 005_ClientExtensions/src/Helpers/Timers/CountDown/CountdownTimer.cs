/*
 * Counts down in whole seconds from a given span on a System.Threading.Timer, raising
 * OnTimeChanged on each tick and OnCountdownFinished once the remainder is spent. Start fires the
 * first tick immediately and then one every second. Both events are raised on thread-pool threads.
 */
namespace ClientExtensions.Helpers.Timers.CountDown
{
    using System;
    using System.Threading;

    public class CountdownTimer : IDisposable
    {
        private readonly Timer timer;
        private TimeSpan time_remaining;
        private const int Period = 1000;

        public event Action<TimeSpan> OnTimeChanged;

        public event Action OnCountdownFinished;

        /// <summary>
        /// <para>Создает таймер обратного отсчета.</para>
        /// <para><paramref name="time"><inheritdoc cref="time" path="/summary"/></paramref></para>
        /// </summary>
        /// <param name="time">Время обратного отсчета.</param>
        public CountdownTimer(TimeSpan time)
        {
            if (time <= TimeSpan.Zero)
            {
                throw new ArgumentException("Значение должно быть больше нуля.");
            }

            time_remaining = time;

            // An infinite due time leaves the timer idle until Start.
            timer = new Timer(TimerCallback, null, Timeout.Infinite, Period);
        }

        /// <inheritdoc cref="CountdownTimer(TimeSpan)"/>
        public void Start()
        {
            timer.Change(0, Period);
        }

        /// <summary>
        /// <inheritdoc cref="Start"/>
        /// </summary>
        /// <param name="state"></param>
        private void TimerCallback(object state)
        {
            if (time_remaining > TimeSpan.Zero)
            {
                // Starting from 3 s, ticks report 2, 1 and 0 s, and the fourth tick raises
                // OnCountdownFinished. Starting from 2.5 s, ticks report 1.5, 0.5 and -0.5 s
                // before finishing.
                time_remaining = time_remaining.Add(TimeSpan.FromSeconds(-1));
                OnTimeChanged?.Invoke(time_remaining);
            }
            else
            {
                OnCountdownFinished?.Invoke();
                timer.Change(Timeout.Infinite, Timeout.Infinite);  // Остановка таймера
            }
        }

        /// <inheritdoc cref="CountdownTimer(TimeSpan)"/>
        public void Stop()
        {
            // Stop keeps the remaining time, so a later Start resumes from it, with its first tick
            // at once.
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Dispose()
            => timer.Dispose();
    }
}
