using System;
using System.Threading.Tasks;

namespace Extensions.AbstractClasses
{
	/// <summary>
	/// Waits first and then ticks, so the first tick comes one delay after start and ticks never
	/// overlap.
	/// </summary>
	public abstract class BaseClassPeriodicEvent : SafeMultiThreadDispose
	{
		private readonly TimeSpan delay;
		private volatile bool running;

		protected abstract Task TickAsync();

		protected BaseClassPeriodicEvent(TimeSpan delay)
		{
			this.delay = delay;
			running = false;
		}

		public virtual async Task StartAsync()
		{
			if (IsDisposed) throw new ObjectDisposedException(nameof(BaseClassPeriodicEvent));

			running = true;
			// Dispose clears running, but the loop exits only after the current delay and tick
			// finish.
			while (running)
			{
				await Task.Delay(delay).ConfigureAwait(false);
				await TickAsync().ConfigureAwait(false);
			}
		}

		protected override void SafeDispose()
		{
			running = false;
		}
	}
}
