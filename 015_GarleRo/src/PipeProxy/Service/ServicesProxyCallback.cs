using GarleRo.PipeService;
using Extensions;
using System;

namespace GarleRo.PipeProxy.Service
{
	/// <inheritdoc />
	/// <summary>Класс коллбэк для сервиса <see cref="T:GarleRo.PipeService.PipeService" /></summary>
	/// <seealso cref="T:GarleRo.PipeService.IPipeServerCallback" />
	/// <seealso cref="T:GarleRo.PipeProxy.IServicesProxyCallback" />
	internal sealed class ServicesProxyCallback : IPipeServerCallback, IServicesProxyCallback
	{
		/// <summary>
		/// Called by the pipe service. It does nothing until ActRelogin is set through its
		/// write-only property.
		/// </summary>
		public void DoReLogin()
		{
			ActRelogin?.Invoke();
		}

		public char GetFreeLabelDisk()
		{
			return IOClass.GetFreeLabelDisk();
		}

		/// <summary>Delegate для получения перезагрузить TALDANEX</summary>
		public Action ActRelogin { private get; set; }
	}
}
