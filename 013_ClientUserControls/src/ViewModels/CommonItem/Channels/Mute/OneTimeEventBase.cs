/*
 * Runs TickAsync once at a given time of day and then disposes itself. The wait starts from the
 * constructor, and its task is not awaited. Disposal cancels the token, which ends a pending
 * Task.Delay with a cancellation exception, so TickAsync then never runs.
 */
using Extensions;
using Extensions.AbstractClasses;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ClientUserControls.ViewModels.CommonItem.Channels.Mute
{
    public abstract class OneTimeEventBase : SafeMultiThreadDispose
    {
        private TimeSpan time_of_day;
        private volatile bool runing;
        private readonly CancellationTokenSource cancellation_token_source;

        protected OneTimeEventBase(TimeSpan time_of_day)
        {
            this.time_of_day = time_of_day;

            this.runing = false;
            cancellation_token_source = new CancellationTokenSource();

            StartAsync().ForgetSafely();
        }

        private async Task StartAsync()
        {
            if (IsDisposed) throw new ObjectDisposedException("BaseTimeEvent");
            if (runing) throw new InvalidOperationException("Таймер узе запущен");

            runing = true;

            TimeSpan now_time_of_day = DateTime.Now.TimeOfDay;
            // Only times later the same day are accepted, so 00:30 requested at 23:00 counts as
            // past and throws. For example, a 14:30 target at 14:00 waits 30 minutes.
            if (time_of_day <= now_time_of_day)
            {
                throw new ArgumentException("Время должно быть больше текущего");
            }

            TimeSpan time_span = time_of_day - now_time_of_day;

            await Task.Delay(time_span, cancellation_token_source.Token).ConfigureAwait(false);
            await TickAsync().ConfigureAwait(false);
            // Disposes right after the tick, so each instance fires at most once.
            SafeDispose();
        }
        protected override void SafeDispose()
        {
            runing = false;
            cancellation_token_source.Cancel();
        }

        protected abstract Task TickAsync();
    }
}
