using System.Linq;

using Extensions.CommonTypes.ProjectType;
using Extensions.CommonTypes.LicenseType;

using ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AttachedCauses;


namespace ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AbsenceHourData
{
	/// <summary>
	/// Трудозатраты с проектом
	/// </summary>
	public class ProjectHour : AbsenceHourDataBase
	{
		/// <summary>
		/// Данные для трудозатрат
		/// </summary>
		private readonly RAbsencePayload absence_payload;

		/// <summary>
		/// Имя проекта
		/// </summary>
		private readonly string project_name;

		/// <summary>
		/// Короткое имя проекта
		/// </summary>
		private readonly string project_short_name;



		/// <summary>
		/// Трудозатраты с проектом
		/// </summary>
		/// <param name="absence_payload">Данные для трудозатрат</param>
		/// <param name="project_name">Имя проекта</param>
		/// <param name="project_short_name">Короткое имя проекта</param>
		public ProjectHour(
			RAbsencePayload absence_payload, 
			string project_name, 
			string project_short_name)
		{
			this.absence_payload = absence_payload;
			this.project_name = project_name;
			this.project_short_name = project_short_name;
		}



		/// <summary>
		/// Проверка на возможность редактирования часов
		/// </summary>
		/// <param name="server_can">Что может сервер?</param>
		/// <returns>Флаг, показывающий можно ли редактировать часы</returns>
		protected override bool CanEditLaborCost(GlobalServerCanResult server_can)
		{
			return server_can.EditingLaborCostsInRequestWindow;
		}

		/// <summary>
		/// Добавляем причины по необходимости и указываем вручную выбранный итем
		/// </summary>
		/// <param name="attached_causes">Прикреплённые причины</param>
		protected override void AddAdditionalCausesAndSetSelectedItem(ClientExtensions.ObservableCollectionEx<CauseBase> attached_causes)
		{
			//Выделяем выбранный проект
			if (absence_payload.LaborCosts.IdProject != null)
			{
				//Проект прикреплённый к трудозатратам
				var check_cause =
					AttachedCauses.FirstOrDefault(p =>
						p is ProjectCause c && c.IdProject == absence_payload.LaborCosts.IdProject);

				//Добавить новый проект в список
				if (check_cause == null)
				{
					// The hour's own project is missing from the loaded list. A selectable cause
					// is built from the passed names and added last, after all projects and
					// reasons, so the current assignment can still be shown.
					check_cause = new ProjectCause(
						absence_payload.LaborCosts.IdProject,
						project_name,
						project_short_name);

					AttachedCauses.Add(check_cause);
				}

				// This is set before Init records the original cause, so it becomes the reference
				// for detecting a changed assignment.
				SelectedAttachedCause = check_cause;
			}
		}
	}
}
