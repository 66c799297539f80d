using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;

namespace Extensions.Interfaces.Logic
{
	/// <summary>
	///     Логика заявлений.
	/// </summary>
	public interface IStatementLogic
	{
		#region Методы.
		
		/// <summary>
		/// НЕ ИСПОЛЬЗУЕТСЯ
		/// </summary>
		/// <param name="local_cancel_token"></param>
		/// <param name="start_period"></param>
		/// <param name="end_period"></param>
		/// <param name="manager_name"></param>
		/// <param name="statement_type"></param>
		/// <param name="user_text"></param>
		/// <returns></returns>
		[Obsolete("Требует модернизации 4.03.23")]
		Task<CommonStatement> CreateStatementAsync(DateTime start_period,
			DateTime end_period, string manager_name, StatementType statement_type, string user_text,
			CancellationToken local_cancel_token);
		
		/// <summary>
		/// Создать заявление по наставничеству.
		/// </summary>
		/// <param name="local_cancel_token"></param>
		/// <param name="start_period"></param>
		/// <param name="end_period"></param>
		/// <param name="manager_name"></param>
		/// <param name="statement_type"></param>
		/// <param name="user_text"></param>
		/// <param name="id_beginner_user"></param>
		/// <param name="engineer_category"></param>
		/// <returns></returns>
		Task<CommonStatement> CreateStatementMentorshipAsync(CancellationToken local_cancel_token,
			DateTime start_period,
			DateTime end_period, string manager_name, StatementType statement_type, string user_text,
			int id_beginner_user, EngineerCategory engineer_category);
		
		/// <summary>
		/// Takes a set of date ranges rather than one start and end period, so several separate
		/// intervals go into one statement.
		/// </summary>
		Task<CommonStatement> CreateStatementWorkAfterHoursAsync(DateRange[] date_range,
			 string manager_name, StatementType statement_type, string user_text,
			CancellationToken local_cancel_token = default);

		/// <summary>
		/// Для получения callback об своем бонусе.
		/// </summary>
		/// <param name="start_period"></param>
		/// <param name="end_period"></param>
		/// <param name="manager_name"></param>
		/// <param name="statement_type"></param>
		/// <param name="user_text"></param>
		/// <param name="id_project"></param>
		/// <param name="local_cancel_token"></param>
		/// <returns></returns>
		Task<CommonStatement> CreateStatementAndLinkProjectAsync(DateTime start_period,
			DateTime end_period, string manager_name, StatementType statement_type, string user_text,
			int id_project, CancellationToken local_cancel_token = default);

		/// <summary>
		/// Returns the statements created by the current user.
		/// </summary>
		Task<CommonStatement[]> GetMyStatementsAsync(CancellationToken local_cancel_token);

		/// <summary>
		/// Returns the statements where the current user is the accepting user.
		/// </summary>
		Task<CommonStatement[]> GetStatementByAcceptingUserAsync(CancellationToken local_cancel_token = default);

		Task<CommonTypes.ShortProjectInfo> GetShortProjectInfoByIdAsync(int id_project,
			CancellationToken local_cancel_token = default);

		/// <summary>
		/// Applies the accepting user's resolution to the statement with the given id.
		/// </summary>
		Task ResolutionActionAsync(int id_statement, CommonStatement.AcceptingUser.EResolution resolution,
			CancellationToken local_cancel_token);

		/// <summary>
		/// Returns a link string for the given statement.
		/// </summary>
		Task<string> GetStatementLinkAsync(int id_statement, CancellationToken local_cancel_token);

		Task DeleteStatementAsync(int id_statement, CancellationToken local_cancel_token);

		Task<CommonUser[]> GetPersonnelOfficersAsync(CancellationToken local_cancel_token);

		/// <summary>
		/// Sets a statement's status by its link code; ValidateLinkCodeAsync checks a code.
		/// </summary>
		Task ConfirmationOfStatementAsync(string link_code, StatementStatus statement_status,
			CancellationToken local_cancel_token);

		/// <summary>
		/// Reports whether the current user can confirm statements.
		/// </summary>
		Task<bool> CanConfirmationOfStatementsAsync(CancellationToken local_cancel_token);

		Task<bool> ValidateLinkCodeAsync(string link_code, CancellationToken local_cancel_token);

		/// <summary>
		/// Для получения callback об своем бонусе.
		/// </summary>
		/// <param name="start_period"></param>
		/// <param name="end_period"></param>
		/// <param name="manager_name"></param>
		/// <param name="statement_type"></param>
		/// <param name="user_text"></param>
		/// <param name="id_bill25_reason"></param>
		/// <param name="local_cancel_token"></param>
		/// <returns></returns>
		Task<CommonStatement> CreateStatementAndLinkIssueAsync(DateTime start_period,
			DateTime end_period, string manager_name, StatementType statement_type, string user_text,
			int? id_bill25_reason, CancellationToken local_cancel_token);

		/// <summary>
		/// Lists every reason that can be passed as id_bill25_reason to
		/// CreateStatementAndLinkIssueAsync.
		/// </summary>
		Task<Bill25Reason[]> GetAllBill25ReasonsAsync(CancellationToken local_cancel_token = default);
		/// <summary>
		/// Fetches a single reason by its id.
		/// </summary>
		Task<Bill25Reason> GetBill25ReasonAsync(int id_bill25_reason, CancellationToken local_cancel_token);
		
		/// <summary>
		/// Returns statements for the given user within the period from start_period to end_period.
		/// </summary>
		Task<CommonStatement[]> GetStatementByIdUserAndDateTimeAsync(int id_user, DateTime start_period, DateTime end_period, CancellationToken local_cancel_token);

		/// <summary>
		/// </summary>
		/// <returns>
		///     <list type="bullet">
		///         <item>
		///             Если false, то можно создавать заявление на СЛУЖЕБКУ и проблему(InnerBug).
		///         </item>
		///         <item>
		///             Если true, то можно создавать заявление(OuterBug) на баг.
		///         </item>
		///     </list>
		/// </returns>
		StatementType[] GetAvailableStatements();

		/// <summary>
		/// Stops passing the server's statement callbacks on to this logic's events.
		/// </summary>
		void RemoveCallbacks();

		#endregion Методы.

		#region События - перенаправление с IMainProxyCallback.

		/// <summary>
		///     Событие – Создано заявление проекта.
		/// </summary>
		event EventHandler<CommonEventArgs<CommonStatement>> OnCreateStatement;

		/// <summary>
		///     Событие - Обновление заявления проекта.
		/// </summary>
		event EventHandler<CommonEventArgs<CommonStatement>> OnUpdateStatement;

		/// <summary>
		///     Событие - Удаление заявления проекта.
		/// </summary>
		event EventHandler<CommonEventArgs<int>> OnDeleteStatement;

		/// <summary>
		///     Событие - Изменился статус подтверждения ведомости.
		/// </summary>
		event EventHandler<CommonEventArgs<string, bool>> OnChangedLinkCodeStatus;

		#endregion События - перенаправление с IMainProxyCallback.
	}
}
