/*
 * Labor-cost correction dialog: for each unaccounted hour, the user picks a project or a bill 25
 * reason, and the choices are sent to the server. InitializeContent disables every other window,
 * reads a LaborCostsRequestInfo from "Object1", and starts InitAsync in the background. InitAsync
 * fills AbsenceDatas with one AbsenceHourDataBase per labor cost. AbsenceDatasView can hide rows
 * whose selected cause still equals their original cause. Accept and Cancel each ask for
 * confirmation, call Dispose to re-enable the other windows, and then close the dialog.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

using ClientCommand;

using ClientDialogControl.Extentions;

using ClientLogic;

using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.CommonTypes.LicenseType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.MainServer;

using CoreLogicC;

using Prism.Services.Dialogs;

namespace ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours
{
	/// <summary> ViewModel окна <see cref="DialogAbsenceHoursViewModel"/>. </summary>
	public sealed class DialogAbsenceHoursViewModel : PrismDialogBase, IDisposable
	{
		#region Поля

		/// <summary>
		/// Taken from the request. When false, every row needs a cause before sending, and the
		/// Cancel command stays disabled.
		/// </summary>
		private volatile bool can_close_window;

		/// <summary> <see cref="ILaborCostLogic"/>. </summary>
		private ILaborCostLogic labor_cost_logic;

		/// <summary>
		/// Capability flags fetched from the server; Bill25Statement decides whether bill 25
		/// reasons are loaded and offered.
		/// </summary>
		private GlobalServerCanResult server_can;

		/// <summary> <see cref="IStatementLogic"/>. </summary>
		private IStatementLogic statement_logic;

		private SyncCommand accept_filter_command;

		private bool is_filtering;
		#endregion


		#region Свойства

		/// <summary> Строка с подсказкой к окну. </summary>
		public string TitleDescription { get; set; }

		/// <summary> Коллекция <see cref="AbsenceHourData.AbsenceHourDataBase"/>. </summary>
		public ClientExtensions.ObservableCollectionEx<AbsenceHourData.AbsenceHourDataBase> AbsenceDatas { get; set; }

		/// <summary> Представление коллекции <see cref="AbsenceDatas"/> </summary>
		public ICollectionView AbsenceDatasView { get; set; }

		/// <summary> Команда, которая переключает <see cref="IsFiltering"/>. </summary>
		public SyncCommand AcceptFilterCommand { get; private set; }

		/// <summary> Включена ли фильтрация. </summary>
		public bool IsFiltering
		{ 
			get => is_filtering;
			// Each change is saved to the application settings and re-applies the view filter
			// right away.
			set
			{
				if (is_filtering != value)
				{
					is_filtering = value;
					LANROTOSettings.Instance.ApplicationSettingsLogic.SetAbsenceHoursIsFiltering(value);
					UpdateFilter();
					RaisePropertyChanged();
				}
			}
		}

		#endregion


		#region Конструктор

		public DialogAbsenceHoursViewModel()
		{
			// Requested size as percentages of the screen, width 50 and height 80.
			DesiredSizePercentage = new Tuple<double, double>(50, 80);
			labor_cost_logic = CoreLogicFactory.Instance.LaborCostLogic;
			AbsenceDatas = new ClientExtensions.ObservableCollectionEx<AbsenceHourData.AbsenceHourDataBase>();
			// UpdateFilter sets the filter on this view, so the view has to exist before
			// UpdateFilter is called.
			AbsenceDatasView = CollectionViewSource.GetDefaultView(AbsenceDatas);

			// The saved value goes into the field and not the property, so loading it does not
			// write it back to settings or raise change notification.
			is_filtering = LANROTOSettings.Instance.ApplicationSettingsLogic.GetAbsenceHoursIsFiltering();

			UpdateFilter();

			AcceptFilterCommand = new SyncCommand(() =>
				IsFiltering = !IsFiltering);


			AcceptAsyncCommand = new AsyncCommand(async _ =>
			{
				var answer = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Вы точно хотите отправить данные?",
						CancellationToken.None, "Внимание", "Отправить", "Отмена", true);
				// A dismissed dialog (null) counts the same as "no".
				if ((!answer.HasValue) || !answer.Value)
					return;
				if (!can_close_window)
				{
					if (AbsenceDatas.Any(ad => ad.SelectedAttachedCause is null))
					{
						
						await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Заполните все корректировки трудозатрат.", CancellationToken.None, "Внимание", "Ок", true);
						return;
					}
				}

				foreach (var absence_data in AbsenceDatas)
				{
					// Rows that cannot be sent are skipped; they are sent one at a time, in
					// collection order.
					if (!absence_data.CanSend)
					{
						continue;
					}

					await absence_data.SendLaborCostAsync();
				}
				// Dispose runs before Accept so the other windows are usable again once the dialog
				// closes.
				Dispose();
				Accept();
			}, a => CanAccept());

			CancelAsyncCommand = new AsyncCommand(async _ =>
			{
				if (!can_close_window)
				{
					if (AbsenceDatas.Any(ad => ad.SelectedAttachedCause is null))
					{
						await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Заполните все корректировки трудозатрат.", CancellationToken.None, "Внимание", "Ок", true);
						return;
					}
				}
				var answer = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Вы точно хотите закрыть окно?",
						CancellationToken.None, "Внимание", "Закрыть", "Отмена", true);
				if ((!answer.HasValue) || !answer.Value)
					return;
				Dispose();
				Cancel();
			}, a => can_close_window);
		}

		private async Task InitAsync(CommonLaborCosts[] labor_costs)
		{
			server_can = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan();
			// An empty request leaves AbsenceDatas empty, so CanAccept stays false.
			if (labor_costs.Length == 0) return;

			statement_logic = CoreLogicFactory.Instance.StatementLogic;
			Bill25Reason[] bill25_reasons = Array.Empty<Bill25Reason>();
			CommonProject[] projects = Array.Empty<CommonProject>();
			if (server_can.Bill25Statement)
			{
				// Without the Bill25Statement capability the reasons stay an empty array, and the
				// rows only offer projects.
				bill25_reasons = await statement_logic.GetAllBill25ReasonsAsync();
			}

			var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
			try
			{
				// Virtual projects are excluded from the choices.
				projects = (await general_info_logic.GetMyProjectAsync())
					.Where(project => !project.IsVirtual)
					.ToArray();
				// The collection is cleared only after the projects load; if that call throws, the
				// existing rows are kept.
				AbsenceDatas.Clear();
				foreach (var labor_cost in labor_costs)
				{
					var absence_hour_data_base = await AbsenceHourData.AbsenceHourDataBase.GetAbsenceDataAsync(labor_cost,
						projects, bill25_reasons, server_can);
					AbsenceDatas.Add(absence_hour_data_base);
				}
			}
			finally
			{
				//В любом случае вызываем Dispose
				(general_info_logic as IDisposable)?.Dispose();
			}

		}

		private void UpdateFilter()
		{
			// With filtering on, a row shows if it has no original cause or if its selection
			// differs from the original. For example, a row whose original and selected cause are
			// the same is hidden. Null removes the filter, so every row shows.
			AbsenceDatasView.Filter = IsFiltering ? 
				i => ((AbsenceHourData.AbsenceHourDataBase) i).OriginalAttachedCause == null ||
					 ((AbsenceHourData.AbsenceHourDataBase) i).OriginalAttachedCause !=
					 ((AbsenceHourData.AbsenceHourDataBase) i).SelectedAttachedCause
				: null;
		}
		#endregion


		#region Методы

		protected override bool CanAccept()
		{
			// At least one row must be sendable for Accept to be enabled.
			return AbsenceDatas.Any(a => a.CanSend);
		}

		protected override void InitializeContent()
		{
			// Other windows stay blocked until Dispose runs, and Dispose is called by both the
			// Accept and Cancel commands.
			BlockOtherWindows(true);

			Title = "Корректировка трудозатрат";

			var info = Parameters.GetValue<LaborCostsRequestInfo>("Object1");
			can_close_window = info.CanCloseWindow;
			// Fire-and-forget: the dialog shows straight away and fills its rows as the server
			// calls return.
			InitAsync(info.LaborCosts).ForgetSafely();

			var s_server_can = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan();
			TitleDescription = s_server_can.Bill25Statement
				? "Для каждого часа работы вне СДП выберите проект или основание из Счёт 25, которым вы занимались."
				: "Для каждого часа работы вне СДП выберите проект, которым вы занимались.";
		}

		private void BlockOtherWindows(bool flag)
		{
			// Blocking turns off hit-testing on every open window except those whose DataContext
			// is this view model; unblocking turns it back on for all of them.
			foreach (Window window in Application.Current.Windows)
			{
				if (flag)
				{
					if (window.DataContext == this)
						continue;
					window.IsHitTestVisible = false;
				}
				else
				{
					window.IsHitTestVisible = true;
				}
			}
		}

		#endregion


		#region Реализация IDisposable

		public void Dispose()
		{
			BlockOtherWindows(false);
			// Dropping the logic reference makes this instance unusable for sending afterwards.
			labor_cost_logic = null;
			
		}
		#endregion
	}
}
