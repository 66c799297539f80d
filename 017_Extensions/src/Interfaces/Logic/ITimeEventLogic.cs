using System;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic
{
	/// <summary>
	///     Логика таймера.
	/// </summary>
	public interface ITimeEventLogic : IDisposable
	{
		#region События.

		/// <summary>
		///     Событие таймера.
		/// </summary>
		event EventHandler OnTimeEvent;

		#endregion События.

		/// <summary>
		///     Запустить таймер.
		/// </summary>
		Task StartAsync();
	}
}
