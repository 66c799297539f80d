using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic
{
	/// <summary>
	/// Интерфейс отвечает за управление настройками клиентской части Укрепрайон
	/// </summary>
	public interface IClientSettingsLogic
	{
		/// <summary>
		/// Установить размер файлового кэша
		/// </summary>
		/// <param name="size_cache"></param>
		void SetFileCacheSize(int size_cache);
		
		/// <summary>
		/// Очистка файлового кэша
		/// </summary>
		/// <returns></returns>
		Task ClearFileCache();

		/// <summary>
		/// Получить размер файлового кэша
		/// </summary>
		/// <returns></returns>
		int GetFileCacheSize();

		/// <summary>
		/// Получить рекомендуемый размер кэша
		/// </summary>
		/// <returns></returns>
		Task<int> GetRecommendedCacheSize();
	}
}
