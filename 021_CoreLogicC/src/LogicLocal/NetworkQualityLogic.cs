using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using CoreLogic;
using Extensions.AbstractClasses;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic;

namespace CoreLogicC.LogicLocal
{
	/// <summary>
	/// Каждые 10 секунд пингует сервер сеанса (Host задаёт вход) и сообщает качество связи от 0 (нет связи) до 4.
	/// </summary>
	internal sealed class NetworkQualityLogic : BaseClassPeriodicEvent, INetworkQualityLogic
	{
		private const int PingCount = 4;
		private const int PingTimeoutMs = 1000;
		private volatile string host;

		public NetworkQualityLogic() : base(TimeSpan.FromSeconds(10)) { }

		public string Host { set => host = value; }

		public event EventHandler<CommonEventArgs<NetworkQuality>> OnNetworkQualityCheck;

		protected override async Task TickAsync()
		{
			// The volatile field is read once so the whole tick uses one host. Null or empty
			// (logged off) skips the tick without raising the event.
			string current_host = host;
			if (string.IsNullOrEmpty(current_host)) return;

			// Only successful round trips are stored, packed at the front. received counts them.
			var round_trips = new long[PingCount];
			int received = 0;
			using (var ping = new Ping())
				for (int i = 0; i < PingCount; i++)
				{
					try
					{
						// A timeout comes back as a non-success status, and PingException covers
						// failures such as an unresolved host. Both count as lost.
						PingReply reply = await ping.SendPingAsync(current_host, PingTimeoutMs).ConfigureAwait(false);
						if (reply.Status == IPStatus.Success) round_trips[received++] = reply.RoundtripTime;
					}
					catch (PingException)
					{
					}
				}

			// The average is truncated to whole milliseconds. Example: replies of 40, 60, 55 and
			// 70 ms average 56, which gives level 3.
			NetworkQuality quality = Rate(received, received == 0 ? 0 : (long)round_trips.Take(received).Average());
			LogicEvents.Raise(OnNetworkQualityCheck, this, new CommonEventArgs<NetworkQuality>(quality));
		}

		/// <summary>
		/// Оценка по числу ответов из <see cref="PingCount"/> и среднему времени ответа.
		/// </summary>
		internal static NetworkQuality Rate(int received, long average_ms)
		{
			if (received == 0) return new NetworkQuality(0, "Нет связи с сервером");
			// Any lost reply caps the level at 1 whatever the time. Example: 3 of 4 replies at 20
			// ms gives 1.
			if (received < PingCount || average_ms > 300) return new NetworkQuality(1, $"Плохое соединение ({average_ms} мс)");
			if (average_ms > 150) return new NetworkQuality(2, $"Удовлетворительное соединение ({average_ms} мс)");
			if (average_ms > 50) return new NetworkQuality(3, $"Хорошее соединение ({average_ms} мс)");
			return new NetworkQuality(4, $"Отличное соединение ({average_ms} мс)");
		}
	}
}
