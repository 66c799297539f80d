using System;
using System.Threading.Tasks;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.Interfaces.Logic
{
    /// <summary>
	///     Логика создания заявок в JIRA.
	/// </summary>
	public interface IBugTrackerLogic
	{
		/// <summary>
		/// Raised after tickets are created; the arguments carry a string and a bool.
		/// </summary>
		event EventHandler<CommonEventArgs<string, bool>> OnCreateTickets;

		/// <summary>
		/// Start and Stop bracket the logic's active period; Stop is expected after Start.
		/// </summary>
		void Start();
		
		void Stop();

		/// <summary>
		///     Ручное создание обращения в техническую поддержку (без использования окна с вводом падения).
		/// </summary>
		/// <param name="body_s"> Описание обращения.</param>
		/// <param name="subject_s">Формулировка обращения.</param>
		/// <param name="path_files">Пути, которые надо считать. </param>
		Task CreateManualTicketsAsync(string body_s, string subject_s, params string[] path_files);
	}
}
