using Extensions.CommonTypes.LicenseType;
using Extensions.Enums.BackEnd;


namespace ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AbsenceHourData
{
	/// <summary>
	/// Незаполненные трудозатраты
	/// </summary>
	public class NotFilledHour : AbsenceHourDataBase
	{
		#region Fields

		/// <summary>
		/// Данные для трудозатрат
		/// </summary>
		private readonly RAbsencePayload absence_payload;

		#endregion



		/// <summary>
		/// Незаполненные трудозатраты
		/// </summary>
		/// <param name="absence_payload">Данные для трудозатрат</param>
		public NotFilledHour(RAbsencePayload absence_payload)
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
			// The server flags are ignored. For hours built by GetAbsenceDataAsync this is always
			// true, since that factory creates this type only for NotFilled.
			return absence_payload.LaborCosts.FillingType == FillingType.NotFilled;
        }
	}
}
