/*
 * Runs TickAsync once a day at a fixed local time of day. The wait loop starts from the base
 * constructor, before any derived constructor body has run. Dispose clears the running flag and
 * cancels the pending delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.AbstractClasses
{
    /// <summary>
    /// Класс для регулярного вызова события по времени дня
    /// </summary>
    public abstract class BaseTimeEvent : SafeMultiThreadDispose
    {
        private TimeSpan time_of_day;
        private volatile bool runing;
        private readonly CancellationTokenSource cancellation_token_source;

        /// <summary>
        /// Событие, вызываемое по таймеру.
        /// Если метод асинхронный, то время выполнения метода входит в интервал.
        /// </summary>
        /// <returns></returns>
        protected abstract Task TickAsync();

        /// <summary>
        /// Создает событие, вызываемое с интервалом.
        /// </summary>
        /// <param name="time_of_day">Время дня, для вызова события.</param>
        protected BaseTimeEvent(TimeSpan time_of_day)
        {
            this.time_of_day = time_of_day;
            runing = false;
            cancellation_token_source = new CancellationTokenSource();

            GeneralClass.ForgetSafely(StartAsync());
        }

        private async Task StartAsync()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(nameof(BaseTimeEvent));

            runing = true;

            // Example: with a target of 08:00 and a current time of 20:00, the target is behind,
            // so one day is added and the first wait is 32:00 − 20:00 = 12 hours.
            TimeSpan now_time_of_day = DateTime.Now.TimeOfDay;
            if (time_of_day < now_time_of_day)
            {
                time_of_day = time_of_day.Add(TimeSpan.FromDays(1));
            }

            TimeSpan time_span = time_of_day - now_time_of_day;
            while (runing)
            {
                // Cancellation from Dispose makes Task.Delay throw TaskCanceledException, which
                // ends the loop.
                await Task.Delay(time_span, cancellation_token_source.Token).ConfigureAwait(false);
                await TickAsync().ConfigureAwait(false);
                now_time_of_day = DateTime.Now.TimeOfDay;
                // Example: with a target of 22:00 and a tick that finishes at 22:00:05, the target
                // becomes 46:00 and the next wait is about 24 hours. From then on the target stays
                // beyond one day, and the wait is the target minus the current time of day.
                if (time_of_day < now_time_of_day)
                {
                    time_of_day = time_of_day.Add(TimeSpan.FromDays(1));
                }

                time_span = time_of_day - DateTime.Now.TimeOfDay;
            }
        }

        protected override void SafeDispose()
        {
            runing = false;
            cancellation_token_source.Cancel();
        }
    }
}
