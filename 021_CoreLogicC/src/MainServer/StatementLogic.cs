using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Statement requests go straight to CoreLogicFactory.Main. The hub's statement callbacks are
    /// raised again as this class's events, with this object as sender.
    /// </summary>
    public sealed class StatementLogic : IStatementLogic
    {
        private readonly MainCallbackHub callbacks;

        public event EventHandler<CommonEventArgs<CommonStatement>> OnCreateStatement;
        public event EventHandler<CommonEventArgs<CommonStatement>> OnUpdateStatement;
        public event EventHandler<CommonEventArgs<int>> OnDeleteStatement;
        public event EventHandler<CommonEventArgs<string, bool>> OnChangedLinkCodeStatus;

        public StatementLogic(MainCallbackHub callbacks)
        {
            this.callbacks = callbacks;
            // Subscribed from the constructor. The hub keeps this object reachable, and its events
            // firing, until RemoveCallbacks runs.
            callbacks.CreateStatement += DoCreateStatement;
            callbacks.UpdateStatement += DoUpdateStatement;
            callbacks.DeleteStatement += DoDeleteStatement;
            callbacks.ChangedLinkCodeStatus += DoChangedLinkCodeStatus;
        }

        private void DoCreateStatement(CommonStatement statement) => OnCreateStatement?.Invoke(this, new CommonEventArgs<CommonStatement>(statement));
        private void DoUpdateStatement(CommonStatement statement) => OnUpdateStatement?.Invoke(this, new CommonEventArgs<CommonStatement>(statement));
        private void DoDeleteStatement(int id_statement) => OnDeleteStatement?.Invoke(this, new CommonEventArgs<int>(id_statement));
        private void DoChangedLinkCodeStatus((string LinkCode, bool IfConfirmationCompleted) a) =>
            OnChangedLinkCodeStatus?.Invoke(this, new CommonEventArgs<string, bool>(a.LinkCode, a.IfConfirmationCompleted));

        /// <summary>
        /// Stops passing the server's statement callbacks on to this logic's events.
        /// </summary>
        public void RemoveCallbacks()
        {
            // Each removal names the same method the constructor added. A second call does
            // nothing, because removing a handler that is not attached has no effect.
            callbacks.CreateStatement -= DoCreateStatement;
            callbacks.UpdateStatement -= DoUpdateStatement;
            callbacks.DeleteStatement -= DoDeleteStatement;
            callbacks.ChangedLinkCodeStatus -= DoChangedLinkCodeStatus;
        }

        /// <summary>
        /// Callers get a compiler warning from the Obsolete attribute. The call itself is still
        /// passed to the server unchanged.
        /// </summary>
        [Obsolete("Требует модернизации 4.03.23")]
        public Task<CommonStatement> CreateStatementAsync(DateTime start_period, DateTime end_period, string manager_name,
            StatementType statement_type, string user_text, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateStatementAsync(start_period, end_period, manager_name, statement_type, user_text, local_cancel_token);

        /// <summary>
        /// Here the token comes first among the parameters but is passed last to the server, so
        /// argument order differs from the other create methods.
        /// </summary>
        public Task<CommonStatement> CreateStatementMentorshipAsync(CancellationToken local_cancel_token, DateTime start_period, DateTime end_period,
            string manager_name, StatementType statement_type, string user_text, int id_beginner_user, EngineerCategory engineer_category) =>
            CoreLogicFactory.Main.CreateStatementMentorshipAsync(start_period, end_period, manager_name, statement_type, user_text, id_beginner_user,
                engineer_category, local_cancel_token);

        /// <summary>
        /// Takes a set of date ranges instead of one start and end period.
        /// </summary>
        public Task<CommonStatement> CreateStatementWorkAfterHoursAsync(DateRange[] date_range, string manager_name, StatementType statement_type,
            string user_text, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateStatementWorkAfterHoursAsync(date_range, manager_name, statement_type, user_text, local_cancel_token);

        public Task<CommonStatement> CreateStatementAndLinkProjectAsync(DateTime start_period, DateTime end_period, string manager_name,
            StatementType statement_type, string user_text, int id_project, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateStatementAndLinkProjectAsync(start_period, end_period, manager_name, statement_type, user_text, id_project,
                local_cancel_token);

        public Task<CommonStatement[]> GetMyStatementsAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetMyStatementsAsync(local_cancel_token);

        public Task<CommonStatement[]> GetStatementByAcceptingUserAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetStatementByAcceptingUserAsync(local_cancel_token);

        public Task<ShortProjectInfo> GetShortProjectInfoByIdAsync(int id_project, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetShortProjectInfoByIdAsync(id_project, local_cancel_token);

        public Task ResolutionActionAsync(int id_statement, CommonStatement.AcceptingUser.EResolution resolution, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ResolutionActionAsync(id_statement, resolution, local_cancel_token);

        public Task<string> GetStatementLinkAsync(int id_statement, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetStatementLinkAsync(id_statement, local_cancel_token);

        public Task DeleteStatementAsync(int id_statement, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.DeleteStatementAsync(id_statement, local_cancel_token);

        public Task<CommonUser[]> GetPersonnelOfficersAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetPersonnelOfficersAsync(local_cancel_token);

        public Task ConfirmationOfStatementAsync(string link_code, StatementStatus statement_status, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ConfirmationOfStatementAsync(link_code, statement_status, local_cancel_token);

        public Task<bool> CanConfirmationOfStatementsAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CanConfirmationOfStatementsAsync(local_cancel_token);

        public Task<bool> ValidateLinkCodeAsync(string link_code, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ValidateLinkCodeAsync(link_code, local_cancel_token);

        /// <summary>
        /// id_bill25_reason may be null and is passed on as it is.
        /// </summary>
        public Task<CommonStatement> CreateStatementAndLinkIssueAsync(DateTime start_period, DateTime end_period, string manager_name,
            StatementType statement_type, string user_text, int? id_bill25_reason, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateStatementAndLinkIssueAsync(start_period, end_period, manager_name, statement_type, user_text, id_bill25_reason,
                local_cancel_token);

        public Task<Bill25Reason[]> GetAllBill25ReasonsAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetAllBill25ReasonsAsync(local_cancel_token);

        public Task<Bill25Reason> GetBill25ReasonAsync(int id_bill25_reason, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetBill25ReasonAsync(id_bill25_reason, local_cancel_token);

        public Task<CommonStatement[]> GetStatementByIdUserAndDateTimeAsync(int id_user, DateTime start_period, DateTime end_period,
            CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetStatementByIdUserAndDateTimeAsync(id_user, start_period, end_period, local_cancel_token);

        /// <summary>
        /// Each call builds a new array, so callers may change the result freely.
        /// AvailableStatements is internal and static, which lets Client.Tests call it directly
        /// without a hub.
        /// </summary>
        public StatementType[] GetAvailableStatements() => AvailableStatements();

        /// <summary>
        /// Every statement type except None, the value of an unset field.
        /// </summary>
        internal static StatementType[] AvailableStatements() =>
            Enum.GetValues(typeof(StatementType)).Cast<StatementType>().Where(type => type != StatementType.None).ToArray();
    }
}
