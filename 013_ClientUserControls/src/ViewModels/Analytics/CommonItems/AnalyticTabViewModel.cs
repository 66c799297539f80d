using ClientCommand;
using ClientExtensions.Contracts.Analytics;
using ClientExtensions.Contracts.Common;
using ClientExtensions.Types;
using ClientExtensions.Types.Analytics;
using ClientLogic;
using Extensions;
using Prism.Mvvm;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace ClientUserControls.ViewModels.Analytics.CommonItems
{
	/// <summary>
	/// Класс аналитического отчёта
	/// </summary>
	[SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
	[SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
	[SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Local")]
	[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
	public sealed class AnalyticTabViewModel : BindableBase, IAnalyticTab, IVisible
	{
		/// <summary>
		/// Заголовок вкладки
		/// </summary>
		public string Title => title;
		/// <summary>
		/// Название вкладки
		/// </summary>
		public AnalyticTabName Name => name;
		/// <summary>
		/// Иконка вкладки
		/// </summary>
		public IconType Icon => icon;
		/// <summary>
		/// Подсказка вкладки
		/// </summary>
		public string Tooltip => tooltip;
		/// <summary>
		/// Видимость вкладки аналитики
		/// </summary>
		public bool Visible => visible;
		/// <summary>
		/// Флаг, говорящий о том, что контроллер этой вкладки имеет какие-то предупреждения
		/// </summary>
		public bool IsWarning
		{
			get => is_warning;
			set
			{
				// The event is raised only on a real change, so setting the same value again does
				// not refresh bindings.
				if (is_warning == value) return;
				is_warning = value;

				RaisePropertyChanged(nameof(IsWarning));
			}
		}
		/// <summary>
		/// Команда для открытия браузера со ссылкой на статью с помощью по данному разделу аналитики
		/// </summary>
		public IAsyncCommand HelpLinkCommand { get; }

		/// <summary>
		/// Создаёт экземпляр класса <see cref="AnalyticTabViewModel"/>
		/// </summary>
		/// <param name="title">Заголовок вкладки</param>
		/// <param name="analytic_tab_name">Тип свойства</param>
		/// <param name="icon">Иконка вкладки</param>
		/// <param name="help_url">Ссылка на справку по этой вкладке аналитики</param>
		/// <param name="tooltip">Подсказка вкладки</param>
		/// <param name="visible">Видимость вкладки</param>
		public AnalyticTabViewModel(string title, AnalyticTabName analytic_tab_name, IconType icon, string help_url, string tooltip, bool visible = true)
		{
			// Only title is required; help_url and tooltip may be null.
			this.title = title ?? throw new ArgumentNullException(nameof(title));
			this.name = analytic_tab_name;
			this.icon = icon;
			this.tooltip = tooltip;
			this.visible = visible;
			// With a null help_url the command still exists and runs, but it does nothing.
			HelpLinkCommand = new AsyncCommand(async _ =>
			{
				if (help_url is not null)
				{
					// Обрабатываем исключение, связанное с недоступностью перехода к URL
					try
					{
						// Any exception from opening the link is caught and turned into a warning
						// dialog, so a failed navigation never reaches the command's caller.
						LANROTONavigation.NavigateExternalUrl(help_url);
					}
					catch (Exception)
					{
						// The dialog gets a default token, so it cannot be cancelled from here.
						await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
							message: "Не удалось осуществить переход по ссылке.",
							token: default,
							title: "Предупреждение",
							accept_button: "Ок");
					}
				}
			});
		}
		#region Переменные

		/// <summary>
		/// Переменная для хранения заголовка вкладки
		/// </summary>
		private readonly string title;
		/// <summary>
		/// Переменная для хранения названия свойства вкладки
		/// </summary>
		private readonly AnalyticTabName name;
		/// <summary>
		/// Переменная для хранения иконки 
		/// </summary>
		private readonly IconType icon;
		/// <summary>
		/// Переменная для хранения видимости вкладки аналитики
		/// </summary>
		private bool visible;
		/// <summary>
		/// Подсказка вкладки
		/// </summary>
		private readonly string tooltip;
		/// <summary>
		/// Флаг, говорящий о том, что контроллер этой вкладки имеет какие-то предупреждения
		/// </summary>
		private bool is_warning;

		#endregion
	}
}
