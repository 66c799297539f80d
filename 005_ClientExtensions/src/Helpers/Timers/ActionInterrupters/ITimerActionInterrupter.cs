/*
 * Starts or restarts, stops and disposes a timer. Dispose is declared directly rather than through
 * IDisposable.
 */
namespace ClientExtensions.Helpers.Timers.ActionInterrupters
{
	public interface ITimerActionInterrupter
	{
		void StartOrRestartTimer();
		void StopTimer();
		void Dispose();
	}
}
