using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using Extensions.Interfaces.Logic.FileServer;
using GarleRo.PipeProxy.Service;

namespace CoreLogicC.LogicLocal
{
	/// <summary>
	/// Запросы к локальной службе СДП по открытому сеансу; после Dispose объект больше не обращается к службе.
	/// </summary>
	internal sealed class ControlServiceLogic : SafeMultiThreadDispose, IControlServiceLogic
	{
		private ServicesProxy services_proxy;

		public ControlServiceLogic(ServicesProxy services_proxy)
		{
			// A null proxy means no service session. It fails here rather than at the first
			// request.
			this.services_proxy = services_proxy ?? throw new InvalidOperationException("Сеанс службы СДП не открыт.");
		}

		public Task<char> GetDriveLabelAsync(CancellationToken local_cancel_token) => Services.GetDriveLabelAsync(local_cancel_token);

		public Task ClearCacheAsync(CancellationToken local_cancel_token) => Services.ClearCacheAsync(local_cancel_token);

		/// <summary>
		/// After the reference is cleared, every request throws ObjectDisposedException through
		/// Services.
		/// </summary>
		protected override void SafeDispose() => services_proxy = null;

		private ServicesProxy Services => services_proxy ?? throw new ObjectDisposedException(nameof(ControlServiceLogic));
	}
}
