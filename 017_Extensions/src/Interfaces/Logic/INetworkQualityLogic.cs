using System;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.Interfaces.Logic
{
	/// <summary>
	///     Логика получения информации о качестве сети.
	/// </summary>
	public interface INetworkQualityLogic
	{
		#region Свойства.

		/// <summary>
		///     Получить/Задать IP компьютера по которому пингуется.
		/// </summary>
		string Host { set; }

		#endregion

		#region События.

		/// <summary>
		/// Raised after each network quality check against the Host set above.
		/// </summary>
		event EventHandler<CommonEventArgs<CommonTypes.NetworkQuality>> OnNetworkQualityCheck;

		#endregion События.
	}
}
