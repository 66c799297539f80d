using System.Linq;

using Extensions.CommonTypes.LicenseType;

using ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AttachedCauses;


namespace ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AbsenceHourData
{
	/// <summary>
	/// Трудозатраты с 25 оповещениями
	/// </summary>
	public class Bill25Hour : AbsenceHourDataBase
    {
	    /// <summary>
	    /// Данные для трудозатрат
	    /// </summary>
	    private readonly RAbsencePayload absence_payload;



		/// <summary>
		/// Трудозатраты с 25 оповещениями
		/// </summary>
		/// <param name="absence_payload">Данные для трудозатрат</param>
		public Bill25Hour(RAbsencePayload absence_payload)
	    {
		    this.absence_payload = absence_payload;
	    }



		/// <summary>
		/// Проверка на возможность редактирования часов
		/// </summary>
		/// <param name="server_can">Что может сервер?</param>
		/// <returns>Флаг, показывающий можно ли редактировать часы</returns>
        protected override bool CanEditLaborCost(GlobalServerCanResult server_can)
        {
	        // Editing depends only on the server flag, unlike a not-filled hour.
	        return server_can.EditingLaborCostsInRequestWindow;
        }

		/// <summary>
		/// Добавляем причины по необходимости и указываем вручную выбранный итем
		/// </summary>
		/// <param name="attached_causes">Прикреплённые причины</param>
		protected override void AddAdditionalCausesAndSetSelectedItem(ClientExtensions.ObservableCollectionEx<CauseBase> attached_causes)
		{
			//Выделяем выбранный 25 оповещения
			if (absence_payload.LaborCosts.IdBillReason != null)
			{
				//Выбранный 25
				var check_cause =
					AttachedCauses.FirstOrDefault(c =>
						c is Bill25Cause p && p.Bill25Reason.Id == absence_payload.LaborCosts.IdBillReason);

				// This is null when the hour's reason is not among the loaded reasons. The hour
				// then starts with nothing selected, and Init records null as the original cause.
				SelectedAttachedCause = check_cause;
			}
		}
    }
}
