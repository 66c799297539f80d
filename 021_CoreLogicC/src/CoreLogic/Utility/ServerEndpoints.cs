using System.Collections.Generic;
using Extensions.CommonTypes.LicenseType;
using Extensions.GlobalVariables;

namespace CoreLogic.Utility
{
	/// <summary>
	/// Адреса служб. Серверы СДП: адрес сервера из <see cref="CommonServerInfo.Uri"/> (без схемы берётся net.tcp),
	/// порт = PortPrefix * 100 + номер службы, путь = имя хоста службы. Адреса локальной службы - в ServiceAddresses.
	/// </summary>
	public static class ServerEndpoints
	{
		internal const string LicenseServer = Site.LicSdppTcp + "/LicenseHost";

		internal static List<string> Login(CommonServerInfo server) => Build(server, 1, "LoginHost");
		internal static List<string> DomainLogin(CommonServerInfo server) => Build(server, 2, "LoginDomainHost");
		internal static List<string> Main(CommonServerInfo server) => Build(server, 3, "MainHost");
		internal static List<string> File(CommonServerInfo server) => Build(server, 4, "FileHost");
		internal static List<string> StreamFile(CommonServerInfo server) => Build(server, 5, "StreamHost");

		private static List<string> Build(CommonServerInfo server, int number, string host_name)
		{
			string uri = server.Uri.TrimEnd('/');
			if (!uri.Contains("://")) uri = "net.tcp://" + uri;
			return new List<string> { $"{uri}:{server.PortPrefix * 100 + number}/{host_name}" };
		}
	}
}
