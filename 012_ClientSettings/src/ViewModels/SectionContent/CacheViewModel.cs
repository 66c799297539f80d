/*
 * Shows and changes the maximum file cache size. On initialization it reads the current size and
 * builds a tooltip from the recommended size. The size is edited as text and validated on every
 * set. Applying a size or clearing the cache first asks for confirmation in a dialog that uses the
 * page's cancellation token. The auto command only fills in the recommended value, which still has
 * to be applied.
 */
using ClientCommand;
using ClientLogic;
using ClientSettings.CommonItems;
using Extensions;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ClientExtensions.Helpers.Attributes;
using System.ComponentModel.DataAnnotations;

namespace ClientSettings.ViewModels.SectionContent
{
	public class CacheViewModel : SettingsContentBase
	{
		#region Поля

		string file_cache_size;
		/// <summary>
		/// Текущий размер кэша
		/// </summary>
		[NumberRange(1024, 51200, ErrorMessage = "Минимальный размер - 1024 мб. Максимальный - 51200 мб.")]
		[RegularExpression("[0-9]+", ErrorMessage = "Удалите неподходящие символы. Разрешены только цифры.")]
		public string FileCacheSize { get => file_cache_size; set { SetProperty(ref file_cache_size, value); ValidateAsync(FileCacheSize, nameof(FileCacheSize)); } }

		string recommended_size_tooltip;
		public string RecommendedSizeTooltip { get => recommended_size_tooltip; set => SetProperty(ref recommended_size_tooltip, value); }

		#endregion

		#region Команды

		public IAsyncCommand ClearFileCacheCommand { get; }
		public IAsyncCommand SetFileCacheCommand { get; }
		public IAsyncCommand SetAutoFileCacheCommand { get; }

		#endregion

		#region Конструктор

		public CacheViewModel()
		{
			ClearFileCacheCommand = new AsyncCommand(async o => { await ClearFileCache(); });

			// Applying is allowed only while validation reports no errors.
			SetFileCacheCommand = new AsyncCommand(async o => { await SetFileCache(); }, e => !HasErrors);

			SetAutoFileCacheCommand = new AsyncCommand(async o => { await SetAutoFileCache(); });
		}

		#endregion

		#region Логика

		async Task SetAutoFileCache()
		{
			var recommended_cache_size = await GetRecommendedCacheSizeAsync();

			// This only updates the text and its validation; nothing is saved until
			// SetFileCacheCommand runs.
			FileCacheSize = recommended_cache_size.ToString();
		}

		/// <summary>
		/// Получить текущий размер кэша
		/// </summary>
		/// <returns></returns>
		string GetFileCacheSize()
		{
			// The size is returned as text because the bound property is a string.
			int size = Model.client_settings_logic.GetFileCacheSize();

			return size.ToString();
		}

		/// <summary>
		/// Очистить кэш
		/// </summary>
		/// <returns></returns>
		async Task ClearFileCache()
		{
			var accept = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Очистка кэша временно снизит производительность, пока файлы не загрузятся заново. Продолжить?", cancellation_token_source.Token, "Внимание", "Да", "Отмена", true);

			// A dismissed dialog (null) counts as a refusal.
			if (accept == null || accept == false)
				return;

			// A fresh source gives the following info dialog its own token.
			UpdateToken();

			await Model.client_settings_logic.ClearFileCache();

			await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Кэш очищен", cancellation_token_source.Token, "Внимание", "Ок", true); ;

			UpdateToken();
		}

		/// <summary>
		/// Установить размер файлового кэша
		/// </summary>
		/// <returns></returns>
		async Task SetFileCache()
		{
			var accept = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Изменение размера кэша может повлиять на производительность. Файлы, превышающие новый размер кэша, могут не открываться. Продолжить?", cancellation_token_source.Token, "Внимание", "Да", "Отмена", true);

			if (accept == null || accept == false)
				return;

			UpdateToken();

			// Text that does not parse, such as an empty string or a number beyond int range,
			// skips both the save and the info dialog without any message.
			if (int.TryParse(FileCacheSize, out int size))
			{
				Model.client_settings_logic.SetFileCacheSize(size);

				await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Максимальный размер кэша изменен.", cancellation_token_source.Token, "Внимание", "Ок", true);
			}

			UpdateToken();
		}

		/// <summary>
		/// Получить рекомендуемый размер файлового кэша
		/// </summary>
		/// <returns></returns>
		async Task<int> GetRecommendedCacheSizeAsync()
		{
			return await Model.client_settings_logic.GetRecommendedCacheSize();
		}

		#endregion

		#region Навигация

		internal override async Task InitializeAsync()
		{
			// Read synchronously, before the recommended size is awaited.
			FileCacheSize = GetFileCacheSize();

			int recommended = await GetRecommendedCacheSizeAsync();

			RecommendedSizeTooltip = $"Рекомендуемый размер кэша: {recommended} МБ. Слишком маленький кэш может замедлить работу, а слишком большой — занять лишнюю память.";
		}

		#endregion
	}
}
