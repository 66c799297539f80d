using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CoreLogic.DataInfo.IniFile;
using CoreLogicC.LogicExceptions;
using Extensions.Interfaces.Logic;
using Extensions.LocalSettings;
using GarleRo.PipeProxy.Service;

namespace CoreLogicC.LogicLocal
{
	/// <summary>
	/// Файловый кэш локальной службы СДП: размер (МБ) хранится в настройках клиента и передаётся службе при входе,
	/// очистка и рекомендуемый размер идут через сеанс службы.
	/// </summary>
	internal sealed class ClientSettingsLogic : IClientSettingsLogic
	{
		/// <summary> Меньше этого служба кэш не создаёт (1 ГиБ). </summary>
		internal const int MinCacheSizeMb = 1024;
		internal const long MiB = 1024 * 1024;

		private readonly Func<IDBSettings> db_settings;
		private readonly Func<ServicesProxy> services_proxy;

		public ClientSettingsLogic(Func<IDBSettings> db_settings, Func<ServicesProxy> services_proxy)
		{
			this.db_settings = db_settings;
			this.services_proxy = services_proxy;
		}

		/// <summary> Папка кэша, общая для пользователей компьютера: её ведёт служба. </summary>
		internal static string CachePath =>
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TALDANEX3", "Cache");

		public void SetFileCacheSize(int size_cache) =>
			db_settings().WriteSetting(FileCacheSetting.Key, new FileCacheSetting { Id = 1, SizeMb = size_cache });

		/// <summary> 0 - размер не задан, служба выбирает его сама. </summary>
		public int GetFileCacheSize() => db_settings().ReadSetting<FileCacheSetting>(FileCacheSetting.Key).FirstOrDefault()?.SizeMb ?? 0;

		public Task ClearFileCache() => Services.ClearFileCacheAsync(CancellationToken.None);

		public async Task<int> GetRecommendedCacheSize() =>
			(int)(await Services.GetRecommendedCacheSizeAsync(CancellationToken.None).ConfigureAwait(false) / MiB);

		/// <summary>
		/// Перед входом: на диске кэша вместе с местом, занятым самим кэшем (служба может его очистить), должно быть не меньше
		/// <see cref="MinCacheSizeMb"/>.
		/// </summary>
		internal void CheckFreeSpace()
		{
			string cache_path = CachePath;
			var drive = new DriveInfo(Path.GetPathRoot(cache_path));
			long cache_bytes = Directory.Exists(cache_path)
				? new DirectoryInfo(cache_path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Length)
				: 0;
			if (drive.AvailableFreeSpace + cache_bytes < MinCacheSizeMb * MiB)
				throw new NotEnoughDiskSpaceException($"Недостаточно места на диске {drive.Name} для работы с СДП. Освободите не менее {MinCacheSizeMb} МБ.");
		}

		private ServicesProxy Services => services_proxy() ?? throw new InvalidOperationException("Сеанс службы СДП не открыт.");
	}
}
