using System;
using System.Linq;

using System.Threading.Tasks;

using System.Collections.Generic;

using Extensions.CommonTypes;
using Extensions.Enums.BackEnd;
using Extensions.CommonTypes.LicenseType;
using Extensions.CommonTypes.ProjectType;
using Extensions.CommonTypes.LaborCostsType;

using Prism.Mvvm;

using ClientExtensions;

using CoreLogicC;

using ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AttachedCauses;

using TimeSpan = System.TimeSpan;


namespace ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AbsenceHourData
{
	/// <summary>
	/// Вспогомательный класс для передачи данных
	/// </summary>
	/// <param name="LaborCosts">Трудозатраты</param>
	/// <param name="Projects">Проекты</param>
	/// <param name="Bill25Reasons">25 оповещение</param>
	/// <param name="ServerCan">Что может сервер?</param>
	public record RAbsencePayload
	(
		CommonLaborCosts LaborCosts,
		CommonProject[] Projects,
		Bill25Reason[] Bill25Reasons,
		GlobalServerCanResult ServerCan
	);

	/// <summary>
	/// Базовый класс трудозатрат
	/// </summary>
	public abstract class AbsenceHourDataBase : BindableBase
	{
		/// <summary>
		/// Что может сервер?
		/// </summary>
		private GlobalServerCanResult server_can;



		/// <summary>
		/// Можно ли отправить трудозатраты?
		/// </summary>
		public bool CanSend => CheckCanSend();


		
		/// <summary>
		/// Дата трудозатрат
		/// </summary>
		private DateTime date;

		/// <summary>
		/// Дата трудозатрат
		/// </summary>
		public DateTime Date
		{
			get => date;
			private set
			{
				if (date == value) return;
				date = value;
				RaisePropertyChanged(nameof(Date));
			}
		}

		/// <summary>
		/// Время начала трудозатрат
		/// </summary>
		private TimeSpan time_from;

		/// <summary>
		/// Время начала трудозатрат
		/// </summary>
		public TimeSpan TimeFrom
		{
			get => time_from;
			private set
			{
				if (time_from == value) return;
				time_from = value;
				RaisePropertyChanged(nameof(TimeFrom));
			}
		}

		/// <summary>
		/// Время конца трудозатрат
		/// </summary>
		private TimeSpan time_to;

		/// <summary>
		/// Время конца трудозатрат
		/// </summary>
		public TimeSpan TimeTo
		{
			get => time_to;
			private set
			{
				if (time_to == value) return;
				time_to = value;
				RaisePropertyChanged(nameof(TimeTo));
			}
		}



		/// <summary>
		/// Тип заполнения трудозатрат
		/// </summary>
		private FillingType filling_type;

		/// <summary>
		/// Тип заполнения трудозатрат
		/// </summary>
		public FillingType FillingType
		{
			get => filling_type;
			private set
			{
				if (filling_type == value) return;
				filling_type = value;
				RaisePropertyChanged(nameof(FillingType));
			}
		}

		/// <summary>
		/// Можно ли редактировать трудозатраты?
		/// </summary>
		private bool can_edit;

		/// <summary>
		/// Можно ли редактировать трудозатраты?
		/// </summary>
		public bool CanEdit
		{
			get => can_edit;
			protected set
			{
				if (can_edit == value) return;
				can_edit = value;
				RaisePropertyChanged(nameof(CanEdit));
			}
		}



		/// <summary>
		/// Прикреплённые причины
		/// </summary>
		public ObservableCollectionEx<CauseBase> AttachedCauses { get; private set; }



		/// <summary>
		/// Выбранная причина
		/// </summary>
		private CauseBase selected_attached_cause;

		/// <summary>
		/// Выбранная причина
		/// </summary>
		public CauseBase SelectedAttachedCause
		{
			get => selected_attached_cause;
			set
			{
				if (selected_attached_cause == value) return;
				selected_attached_cause = value;
				RaisePropertyChanged(nameof(SelectedAttachedCause));
			}
		}




		/// <summary>
		/// Изначально выбранная причина
		/// </summary>
		public CauseBase OriginalAttachedCause => original_attached_cause;



		/// <summary>
		/// Изначально выбранная причина
		/// </summary>
		private CauseBase original_attached_cause;



		/// <summary>
		/// Текст поиска
		/// </summary>
		private string search_text;

		/// <summary>
		/// Текст поиска
		/// </summary>
		public string SearchText
		{
			get => search_text;
			set
			{
				// A null or empty text restores the full list that was saved at the end of Init.
				if (string.IsNullOrEmpty(value))
				{
					AttachedCauses.Clear();
					AttachedCauses.AddRange(temp_all_items);
				}
				// Filtering starts at two characters. A single character leaves the list as it
				// currently is, whether filtered or not.
				if (value?.Length > 1)
				{
					SearchItems(value);
				}

				search_text = value;
				RaisePropertyChanged(nameof(SearchText));
			}
		}



		/// <summary>
		/// Все причины
		/// </summary>
		private List<CauseBase> temp_all_items = new List<CauseBase>();

		

		/// <summary>
		/// Базовый класс трудозатрат
		/// </summary>
		public AbsenceHourDataBase()
		{
			AttachedCauses = new ObservableCollectionEx<CauseBase>();
		}



		/// <summary>
		/// Инициализировать данные
		/// </summary>
		/// <param name="absence_payload">Данные для трудозатрат</param>
		/// <exception cref="ArgumentNullException">ServerCan является <see langword="null" />.</exception>
		protected internal void Init(RAbsencePayload absence_payload)
		{
			// This is checked first, so a missing capability result fails before any property is
			// changed.
			server_can = absence_payload.ServerCan ?? throw new ArgumentNullException(nameof(absence_payload.ServerCan));

			//Заполняем основные части
			Date = absence_payload.LaborCosts.DateTimeLocal;
			TimeFrom = absence_payload.LaborCosts.DateTimeLocal.TimeOfDay;
			// The hour is always one hour long: 09:00 gives an end of 10:00, and 23:00 gives
			// 1.00:00:00 rather than wrapping to 00:00.
			TimeTo = absence_payload.LaborCosts.DateTimeLocal.TimeOfDay.Add(TimeSpan.FromHours(1));
			FillingType = absence_payload.LaborCosts.FillingType;
			// This virtual call reads fields of the derived class, so Init runs only after
			// construction, once the derived constructor has stored its payload. The same holds
			// for the override below that sets the selection. The full-list copy and the original
			// cause are taken after that override, so a cause it adds can be searched and its
			// selection counts as the original.
			CanEdit = CanEditLaborCost(server_can);

			//Заполняем причины
			//Проекты
			foreach (var project in absence_payload.Projects)
				AttachedCauses.Add(new ProjectCause(project));

			//25 оповещения
			foreach (var bill25_reason in absence_payload.Bill25Reasons)
				AttachedCauses.Add(new Bill25Cause(bill25_reason));

			//Дополнительные причины
			AddAdditionalCausesAndSetSelectedItem(AttachedCauses);

			//Временная копия
			temp_all_items = AttachedCauses.ToList();

			//Запоминаем изначально выбранную причину
			original_attached_cause = SelectedAttachedCause;
		}

		/// <summary>
		/// Проверка на возможность редактирования часов
		/// </summary>
		/// <param name="server_can">Что может сервер?</param>
		/// <returns>Флаг, показывающий можно ли редактировать часы</returns>
		protected abstract bool CanEditLaborCost(GlobalServerCanResult server_can);

		/// <summary>
		/// Добавляем причины по необходимости и указываем вручную выбранный итем
		/// </summary>
		/// <param name="attached_causes">Прикреплённые причины</param>
		protected virtual void AddAdditionalCausesAndSetSelectedItem(ObservableCollectionEx<CauseBase> attached_causes)
		{
		}



		/// <summary>
		/// Синхронизировать трудозатраты
		/// </summary>
		internal async Task SendLaborCostAsync()
		{
			if (!CanSend)
				return;

			// The selected cause decides what is sent; only the date is passed from here.
			await SelectedAttachedCause.SendLaborCostAsync(Date);
		}



		#region Private methods

		/// <summary>
		/// Проверить можно ли начать отправку трудозатрат
		/// </summary>
		/// <returns>Можно ли отправить трудозатраты?</returns>
		private bool CheckCanSend()
		{
			// && binds tighter than ||. A not-filled hour can be sent once any cause is selected,
			// while a filled hour can be sent only when the selection differs from the one
			// recorded at Init. NotFilledHour sets no selection during Init, so its original cause
			// is null and only the first part applies to it.
			return (SelectedAttachedCause != null && FillingType == FillingType.NotFilled) ||
			       original_attached_cause != null && selected_attached_cause != null && selected_attached_cause != original_attached_cause;
		}

		/// <summary>
		/// Поиск по итемам
		/// </summary>
		/// <param name="search_term">Строка поиска</param>
		private void SearchItems(string search_term)
		{
			// The match ignores case and checks the short name only, not Description. Filtering
			// always starts from the full list, so both narrowing and widening the text work.
			var filtered_items = 
				temp_all_items.Where(cause => cause.Name.ToLower().Contains(search_term.ToLower())).ToList();
			AttachedCauses.Clear();
			AttachedCauses.AddRange(filtered_items);
		}

		#endregion


		/// <summary>
		/// Получение данные о трудозатратах
		/// </summary>
		/// <param name="labor_costs">Трудозатраты</param>
		/// <param name="projects">Проекты</param>
		/// <param name="bill25_reasons">Обоснования 25</param>
		/// <param name="server_can">Возможности сервера</param>
		/// <returns>Данные о трудозатратах</returns>
		/// <exception cref="ArgumentOutOfRangeException">Неизвестный тип заполнения трудозатрат</exception>
		internal static async Task<AbsenceHourDataBase> GetAbsenceDataAsync(
			CommonLaborCosts labor_costs,
			CommonProject[] projects,
			Bill25Reason[] bill25_reasons,
			GlobalServerCanResult server_can)
		{
			var payload = new RAbsencePayload(labor_costs, projects, bill25_reasons, server_can);
			AbsenceHourDataBase absence_hour_data;

			//Не заполнено?
			if (labor_costs.FillingType == FillingType.NotFilled)
				absence_hour_data = new NotFilledHour(payload);

			//Проект?
			else if ((labor_costs.FillingType == FillingType.Automatic ||
			     labor_costs.FillingType == FillingType.Manual) && labor_costs.IdProject != null)
			{
				//Сам проект или созданное прошедшее событие (BUG, но нужно отображать)
				var common_project =
					projects.FirstOrDefault(p => p.Id == labor_costs.IdProject);
				// The hour's project may be absent from the loaded list. Its names are then
				// fetched by id so the hour can still be shown.
				if (common_project == null)
				{
					var short_project_info =
						await CoreLogicFactory.Instance.StatementLogic.GetShortProjectInfoByIdAsync(
							labor_costs.IdProject.Value);

					absence_hour_data =
						new ProjectHour(
							payload,
							short_project_info.Name,
							short_project_info.ShortName);
				}
				else
				{
					absence_hour_data = 
						new ProjectHour(
							payload,
							common_project.ShortName,
							common_project.ShortName);
				}
			}

			//25
			else if ((labor_costs.FillingType == FillingType.Automatic ||
			     labor_costs.FillingType == FillingType.Manual) && labor_costs.IdBillReason != null)
			{
				// This branch is reached only without a project id; when both ids are set, the
				// project branch wins.
				absence_hour_data = new Bill25Hour(payload);
			}

			else
				throw new ArgumentOutOfRangeException(nameof(labor_costs.FillingType));

			// Init runs here, after the derived constructor has stored its fields, because it
			// calls overrides that read them. Any other filling type, or Automatic or
			// Manual with neither id, has already thrown above.
			absence_hour_data.Init(payload);
			return absence_hour_data;
		}
	}
}
