/*
 * Logs an entry under a given text label.
 */
namespace ClientExtensions.Helpers.StopWatches
{
	public interface IMeterLogger
	{
		void Log(string label);
	}
}
