using System;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.FileServer
{
	/// <summary>
	/// Controls the file service on the remote computer; disposable, so callers must dispose it.
	/// </summary>
	public interface IControlServiceLogic : IDisposable 
	{
		/// <summary>
		/// Получить букву диска в котором сидит файловый сервис на удаленном компьютере
		/// </summary>
		/// <returns> Буква диска. </returns>
		Task<char> GetDriveLabelAsync(CancellationToken local_cancel_token);
		
		/// <summary>
		/// Очистить кэш.
		/// </summary>
		Task ClearCacheAsync(CancellationToken local_cancel_token);
	}
}
