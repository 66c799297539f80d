/*
 * Base for the section view models shown in the settings content region. On navigation it receives
 * the shared PageSettingsControlModel, stores it in Model and starts the overridable
 * InitializeAsync without awaiting it. A CancellationTokenSource is kept for the page's dialogs
 * and is replaced after each cancellation. Leaving the page cancels, calls Dispose and then defers
 * to the base class.
 */
using Extensions;
using ClientExtensions.AbstractClasses;
using Prism.Regions;
using System.Threading;
using System.Threading.Tasks;
using ClientSettings.Models;

namespace ClientSettings.CommonItems
{
    public class SettingsContentBase : DefaultValidableBase
	{
		#region Поля

		/// <summary>
		/// Источник токена, используемый для отмены всех операций на странице
		/// </summary>
		internal CancellationTokenSource cancellation_token_source;

		internal PageSettingsControlModel Model { get; set; }

		#endregion

		#region Конструктор и инициализация

		protected SettingsContentBase()
		{
			// Created here so the token exists before any navigation or command reads it.
			UpdateToken();
		}

		public override void OnNavigatedTo(NavigationContext navigation_context)
		{
			if (navigation_context == null || navigation_context.Parameters == null)
				return;

			UpdateToken();

			// The key must match the one PageSettingsControlViewModel adds; a missing or
			// differently typed value leaves Model unchanged and skips initialization.
			var parameter = navigation_context.Parameters["PageSettingsControlModel"];

			if (parameter != null && parameter is PageSettingsControlModel model)
			{
				Model = model;

				InitializeAsync().ForgetSafely();
			}
		}

		public override void OnNavigatedFrom(NavigationContext navigation_context)
		{
			// Cancelling first ends pending dialogs; CancelAllOperations then installs a fresh
			// source.
			CancelAllOperations();
			Dispose();
			base.OnNavigatedFrom(navigation_context);
		}

		internal virtual async Task InitializeAsync() 
		{

		}

		#endregion

		#region Методы

		/// <summary>
		/// Отменяет все операции на странице и перезапускает токен.
		/// </summary>
		internal virtual void CancelAllOperations()
		{
			cancellation_token_source.Cancel();

			UpdateToken();
		}

		/// <summary>
		/// Обновляет токен.
		/// </summary>
		internal void UpdateToken()
		{
			cancellation_token_source = new CancellationTokenSource();
		}

		#endregion

		#region Закрытие

		public virtual void Dispose()
		{
			
		}

		#endregion
	}
}
