using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.ControlPanel;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;
using GarleRo.NetProxy.Main;

namespace CoreLogicC.MainServer
{
    public sealed class AdminControlPanelLogic : IAdminControlPanelLogic
    {
        /// <summary>
        /// The factory's proxy is read on every call, not stored, so each method uses whatever
        /// proxy the factory holds at that moment.
        /// </summary>
        private static MainProxy Main => CoreLogicFactory.Main;

        /// <summary>
        /// Most members below pass their arguments straight to the main proxy and return its task.
        /// Nothing is checked or retried here, and server errors reach the caller unchanged.
        /// </summary>
        public Task<CommonUser[]> GetUsersWithUnconfirmedMailAsync(CancellationToken local_cancel_token) => Main.GetUsersWithUnconfirmedMailAsync(local_cancel_token);
        public Task<CommonUser> ConfirmMailAsync(int id_user, CancellationToken local_cancel_token) => Main.ConfirmMailAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetUsersWithMaxLoginAttemptsAsync(CancellationToken local_cancel_token) => Main.GetUsersWithMaxLoginAttemptsAsync(local_cancel_token);
        public Task<CommonUser> ResetLoginAttemptsAsync(int id_user, CancellationToken local_cancel_token) => Main.ResetLoginAttemptsAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetUserWith2FAAsync(CancellationToken local_cancel_token) => Main.GetUserWith2FAAsync(local_cancel_token);
        public Task<CommonUser> Remove2FAAsync(int id_user, CancellationToken local_cancel_token) => Main.Remove2FAAsync(id_user, local_cancel_token);

        /// <summary>
        /// Gives the user a new random password, stored salted like every password, and returns it
        /// in the open so the administrator can hand it over.
        /// </summary>
        public async Task<string> ResetPasswordAsync(int id_user, CancellationToken local_cancel_token)
        {
            // The random string from GetSalt is the new password itself; only its hash ever leaves
            // this method.
            string new_password = CryptographicClass.GetSalt(9);
            // The user's existing salt is fetched and reused, so only the stored hash changes and
            // the salt stays as it was.
            string salt = await Main.GetSaltAsync(id_user, local_cancel_token).ConfigureAwait(false);
            // The hash must be computed with the same salt that was just read. If either server
            // call throws, the new password is never returned.
            await Main.ResetPasswordAsync(id_user, ProfileLogic.SaltHash(new_password, salt), local_cancel_token).ConfigureAwait(false);
            // This plain-text password exists only in the returned value. The server receives only
            // its salted hash.
            return new_password;
        }

        public Task<CommonUser> RenameUserAsync(int id_user, string name, string surname, string patronymic, CancellationToken local_cancel_token) =>
            Main.RenameUserAsync(id_user, name, surname, patronymic, local_cancel_token);

        public Task SendSystemMessageAsync(CommonSystemNotification.TypeSN type_sn, string message, CancellationToken local_cancel_token) =>
            Main.SendSystemMessageAsync(type_sn, message, local_cancel_token);

        public Task SetAdminRightsAsync(int id_user, CancellationToken local_cancel_token) => Main.SetAdminRightsAsync(id_user, local_cancel_token);
        public Task SetCreateProjectRightsAsync(int id_user, CancellationToken local_cancel_token) => Main.SetCreateProjectRightsAsync(id_user, local_cancel_token);
        public Task SetCustomerAsync(int id_user, CancellationToken local_cancel_token) => Main.SetCustomerAsync(id_user, local_cancel_token);

        /// <summary>
        /// The token comes first in this signature but last in the proxy call. The other arguments
        /// keep their order.
        /// </summary>
        public Task CreateContractorAsync(CancellationToken local_cancel_token, int id_user, string name, string description, DateTime expiry_date, int clients_count) =>
            Main.CreateContractorAsync(id_user, name, description, expiry_date, clients_count, local_cancel_token);

        public Task AddUserToProjectCreatorGroupAsync(int id_user, int id_project, CancellationToken local_cancel_token) =>
            Main.AddUserToProjectCreatorGroupAsync(id_user, id_project, local_cancel_token);

        public Task AddUserToDepartmentHeadGroupAsync(int id_user, int id_department, CancellationToken local_cancel_token) =>
            Main.AddUserToDepartmentHeadGroupAsync(id_user, id_department, local_cancel_token);

        public Task AddUserToLetterManagersGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.AddUserToLetterManagersGroupAsync(id_user, local_cancel_token);
        public Task AddUserToCancelSorterGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.AddUserToCancelSorterGroupAsync(id_user, local_cancel_token);
        public Task DeleteUserFromCancelSorterGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.DeleteUserFromCancelSorterGroupAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetAllUserFromCancelSorterGroupAsync(CancellationToken local_cancel_token) => Main.GetAllUserFromCancelSorterGroupAsync(local_cancel_token);
        public Task AddUserToProfilePivotTableUserGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.AddUserToProfilePivotTableUserGroupAsync(id_user, local_cancel_token);
        public Task DeleteUserFromProfilePivotTableUserGroupAsync(int id_user, CancellationToken local_cancel_token) =>
            Main.DeleteUserFromProfilePivotTableUserGroupAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetAllUserFromProfilePivotTableUserGroupAsync(CancellationToken local_cancel_token) =>
            Main.GetAllUserFromProfilePivotTableUserGroupAsync(local_cancel_token);
        /// <summary>
        /// The token comes first here, and is_visibility is moved before it for the proxy.
        /// </summary>
        public Task InvisibleAsync(CancellationToken local_cancel_token, bool is_visibility) => Main.InvisibleAsync(is_visibility, local_cancel_token);

        public Task ClientRestartAsync(int id_user, TimeSpan time_to_restart, string message, CancellationToken local_cancel_token) =>
            Main.ClientRestartAsync(id_user, time_to_restart, message, local_cancel_token);

        public Task<string> ConsoleAsync(string command, CancellationToken local_cancel_token) => Main.ConsoleAsync(command, local_cancel_token);
        public Task AddUserToPersonnelOfficerGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.AddUserToPersonnelOfficerGroupAsync(id_user, local_cancel_token);
        public Task DeleteUserFromPersonnelOfficerGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.DeleteUserFromPersonnelOfficerGroupAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetAllUserFromPersonnelOfficerGroupAsync(CancellationToken local_cancel_token) => Main.GetAllUserFromPersonnelOfficerGroupAsync(local_cancel_token);
        public Task DeleteCreateProjectRightsAsync(int id_user, CancellationToken local_cancel_token) => Main.DeleteCreateProjectRightsAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetAllCreateProjectRightsAsync(CancellationToken local_cancel_token) => Main.GetAllCreateProjectRightsAsync(local_cancel_token);
        public Task<CommonUser[]> GetAllProjectCreatorAsync(int id_project, CancellationToken local_cancel_token) => Main.GetAllProjectCreatorAsync(id_project, local_cancel_token);

        public Task DeleteUserFromDepartmentHeadGroupAsync(int id_user, int id_department, CancellationToken local_cancel_token) =>
            Main.DeleteUserFromDepartmentHeadGroupAsync(id_user, id_department, local_cancel_token);

        public Task<DepartmentHead[]> GetAllUserFromDepartmentHeadGroupAsync(CancellationToken local_cancel_token) => Main.GetAllUserFromDepartmentHeadGroupAsync(local_cancel_token);
        public Task DeleteUserFromLetterManagersGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.DeleteUserFromLetterManagersGroupAsync(id_user, local_cancel_token);
        public Task<int[]> GetAllUserFromLetterManagersGroupAsync(CancellationToken local_cancel_token) => Main.GetAllUserFromLetterManagersGroupAsync(local_cancel_token);
        public Task DeleteUserFromCustomerGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.DeleteUserFromCustomerGroupAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetAllUserFromCustomerGroupAsync(CancellationToken local_cancel_token) => Main.GetAllUserFromCustomerGroupAsync(local_cancel_token);
        public Task DeleteUserFromAdministratorsGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.DeleteUserFromAdministratorsGroupAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetAllUserFromAdministratorsGroupAsync(CancellationToken local_cancel_token) => Main.GetAllUserFromAdministratorsGroupAsync(local_cancel_token);
        public Task AddUserToModeratorGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.AddUserToModeratorGroupAsync(id_user, local_cancel_token);
        public Task DeleteUserFromModeratorGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.DeleteUserFromModeratorGroupAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetAllUserFromModeratorGroupAsync(CancellationToken local_cancel_token) => Main.GetAllUserFromModeratorGroupAsync(local_cancel_token);
        public Task BlockedUsersAsync(int id_user, CancellationToken local_cancel_token) => Main.BlockedUsersAsync(id_user, local_cancel_token);
        public Task UnblockUserAsync(int id_user, CancellationToken local_cancel_token) => Main.UnblockUserAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetAllBlockedUsersAsync(CancellationToken local_cancel_token) => Main.GetAllBlockedUsersAsync(local_cancel_token);
        public Task AddUserToBlackListAsync(int id_user_from, int id_user_to, CancellationToken local_cancel_token) => Main.AddUserToBlackListAsync(id_user_from, id_user_to, local_cancel_token);
        public Task DeleteUserFromBlackListAsync(int id_user_from, int id_user_to, CancellationToken local_cancel_token) =>
            Main.DeleteUserFromBlackListAsync(id_user_from, id_user_to, local_cancel_token);
        public Task<BlackList[]> GetBlackListAsync(CancellationToken local_cancel_token) => Main.GetBlackListAsync(local_cancel_token);
        public Task RemoveTwoFactorAuthenticationAsync(int id_user, CancellationToken local_cancel_token) => Main.RemoveTwoFactorAuthenticationAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetAllUsersWithTwoFactorAuthenticationAsync(CancellationToken local_cancel_token) => Main.GetAllUsersWithTwoFactorAuthenticationAsync(local_cancel_token);

        public Task SetUserWorkScheduleAsync(int id_user, TimeSpan start_work, TimeSpan end_work, CancellationToken local_cancel_token) =>
            Main.SetUserWorkScheduleAsync(id_user, start_work, end_work, local_cancel_token);

        public Task SetDepartmentWorkScheduleAsync(int id_department, TimeSpan start_work, TimeSpan end_work, CancellationToken local_cancel_token) =>
            Main.SetDepartmentWorkScheduleAsync(id_department, start_work, end_work, local_cancel_token);

        public Task DeleteProjectCreatorAsync(int id_user, int id_project, CancellationToken local_cancel_token) => Main.DeleteProjectCreatorAsync(id_user, id_project, local_cancel_token);

        /// <summary>
        /// id_user is the creator being removed and id_new_gip takes their place; the order is the
        /// same in the proxy call.
        /// </summary>
        public Task DeleteProjectCreatorWithReplacementAsync(int id_user, int id_new_gip, int id_project, CancellationToken local_cancel_token) =>
            Main.DeleteProjectCreatorWithReplacementAsync(id_user, id_new_gip, id_project, local_cancel_token);

        public Task AddUserToArchivistGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.AddUserToArchivistGroupAsync(id_user, local_cancel_token);
        public Task DeleteUserFromArchivistGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.DeleteUserFromArchivistGroupAsync(id_user, local_cancel_token);
        public Task<CommonUser[]> GetAllUserFromArchivistGroupAsync(CancellationToken local_cancel_token) => Main.GetAllUserFromArchivistGroupAsync(local_cancel_token);
        public Task SystemMessageToChannelAsync(int id_project, string message, CancellationToken local_cancel_token) => Main.SystemMessageToChannelAsync(id_project, message, local_cancel_token);
        public Task<CommonUser[]> GetAllUserFromContractorsGroupAsync(CancellationToken local_cancel_token) => Main.GetAllUserFromContractorsGroupAsync(local_cancel_token);
        public Task DeleteUserFromContractorsGroupAsync(int id_user, CancellationToken local_cancel_token) => Main.DeleteUserFromContractorsGroupAsync(id_user, local_cancel_token);
        public Task DeleteUserFromAllProjectsAsync(int id_user, CancellationToken local_cancel_token) => Main.DeleteUserFromAllProjectsAsync(id_user, local_cancel_token);

        /// <summary>
        /// The server's list is turned into flags on the client, so the panel shows only what the
        /// server allows.
        /// </summary>
        public async Task<ControlPanelAccess> GetControlPanelFunctionalityAsync(CancellationToken local_cancel_token) =>
            ToAccess(await Main.GetControlPanelFunctionalityAsync(local_cancel_token).ConfigureAwait(false));

        /// <summary>
        /// Grants each flag of ControlPanelAccess named after a functionality the server allows:
        /// the functionality's name with the Async suffix in any case (GetUserWith2FA: GetUserWith2FaAsync),
        /// with the ControlPanelAsync suffix (GetAllBill25Reasons), or the bare name (ClearCache, CreateStatementForPerson).
        /// </summary>
        public static ControlPanelAccess ToAccess(IEnumerable<ControlPanelFunctionality> functionalities)
        {
            ControlPanelAccess access = new ControlPanelAccess();
            // A null list grants nothing, and every flag keeps the default of a new
            // ControlPanelAccess.
            foreach (ControlPanelFunctionality functionality in functionalities ?? Enumerable.Empty<ControlPanelFunctionality>())
            {
                // The lookups run in this order and the first match wins. Only the first ignores
                // case, so GetUserWith2FA finds GetUserWith2FaAsync. The two fallbacks are
                // case-sensitive public instance lookups. Flag names must stay unique ignoring
                // case, or the first lookup throws AmbiguousMatchException.
                PropertyInfo flag = typeof(ControlPanelAccess).GetProperty(functionality.Name + "Async",
                                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                                    ?? typeof(ControlPanelAccess).GetProperty(functionality.Name + "ControlPanelAsync")
                                    ?? typeof(ControlPanelAccess).GetProperty(functionality.Name);
                // A name with no matching property, or one that matches a property that is not
                // bool, is skipped. Flags are only ever set to true, so repeated functionalities
                // do no harm.
                if (flag?.PropertyType == typeof(bool)) flag.SetValue(access, true);
            }
            return access;
        }

        public Task AddBill25Async(string reason_name, string description, CancellationToken local_cancel_token) => Main.AddBill25Async(reason_name, description, local_cancel_token);
        public Task DeleteBill25Async(int id_bill25, CancellationToken local_cancel_token) => Main.DeleteBill25Async(id_bill25, local_cancel_token);
        public Task<Bill25Reason[]> GetAllBill25ReasonsControlPanelAsync(CancellationToken local_cancel_token) => Main.GetAllBill25ReasonsControlPanelAsync(local_cancel_token);
        public Task UnbindDomainAccountAsync(int id_user, CancellationToken local_cancel_token) => Main.UnbindDomainAccountAsync(id_user, local_cancel_token);
        public Task<CommonStatement> ConfirmOfStatementAsync(int id_statement, CancellationToken local_cancel_token) => Main.ConfirmOfStatementAsync(id_statement, local_cancel_token);
        public Task<CommonStatement> ApprovalOfStatementAsync(int id_statement, CancellationToken local_cancel_token) => Main.ApprovalOfStatementAsync(id_statement, local_cancel_token);

        /// <summary>
        /// The local bounds are converted to UTC before they are sent. A DateTime already of kind
        /// Utc passes through unchanged, while kind Unspecified is treated as local.
        /// </summary>
        public Task<CommonStatement[]> GetStatementsForDecisionMakingAsync(DateTime start_period, DateTime end_period, CancellationToken local_cancel_token) =>
            Main.GetStatementsByPeriodAsync(start_period.ToUniversalTime(), end_period.ToUniversalTime(), local_cancel_token);

        /// <summary>
        /// The overload without a period calls a different server method, not the period query with
        /// open bounds.
        /// </summary>
        public Task<CommonStatement[]> GetStatementsForDecisionMakingAsync(CancellationToken local_cancel_token) => Main.GetStatementsForDecisionMakingAsync(local_cancel_token);
        public Task<CommonUser[]> GetUsersWithDomainAccountAsync(CancellationToken local_cancel_token) => Main.GetUsersWithDomainAccountAsync(local_cancel_token);
        public Task ClearCacheAsync(CancellationToken local_cancel_token) => Main.ClearCacheAsync(local_cancel_token);
        public Task<bool> CanShowSuperAdminControlAsync(CancellationToken local_cancel_token) => Main.CanShowSuperAdminControlAsync(local_cancel_token);
        public Task<bool> CanShowAdminControlAsync(CancellationToken local_cancel_token) => Main.CanShowAdminControlAsync(local_cancel_token);
        public Task<bool> CanShowContractorControlAsync(CancellationToken local_cancel_token) => Main.CanShowContractorControlAsync(local_cancel_token);
        public Task<bool> CanShowGIPControlAsync(int id_project, CancellationToken local_cancel_token) => Main.CanShowGIPControlAsync(id_project, local_cancel_token);
        public Task<bool> CanUsingDeleteProjectCreatorWithReplacementAsync(int id_project, CancellationToken local_cancel_token) =>
            Main.CanUsingDeleteProjectCreatorWithReplacementAsync(id_project, local_cancel_token);
        public Task<bool> CanUsingDeleteProjectCreatorAsync(int id_project, CancellationToken local_cancel_token) => Main.CanUsingDeleteProjectCreatorAsync(id_project, local_cancel_token);
        public Task DeleteTardinessByIdAsync(int id_tardiness, CancellationToken local_cancel_token) => Main.DeleteTardinessByIdAsync(id_tardiness, local_cancel_token);

        /// <summary>
        /// Unlike the statement and labor-cost edit calls, the period is passed on as given, with
        /// no UTC conversion.
        /// </summary>
        public Task<CommonTardiness[]> GetTardinessByUserAsync(int id_user, DateTime start_period_local, DateTime end_period_local, CancellationToken local_cancel_token) =>
            Main.GetTardinessByIdUserV2Async(id_user, start_period_local, end_period_local, local_cancel_token);

        public Task DeleteTimeForFunByIdAsync(int id_time_for_fun, CancellationToken local_cancel_token) => Main.DeleteTimeForFunByIdAsync(id_time_for_fun, local_cancel_token);

        public Task<CommonTimeForFun[]> GetTimeForFunByUserAsync(int id_user, DateTime start_period_local, DateTime end_period_local, CancellationToken local_cancel_token) =>
            Main.GetTimeForFunByIdUserV2Async(id_user, start_period_local, end_period_local, local_cancel_token);

        /// <summary>
        /// The period is passed on as given here too, with no UTC conversion.
        /// </summary>
        public Task<CommonLaborCosts[]> GetLaborCostsByIdUserAsync(int id_user, DateTime start_period_local, DateTime end_period_local, CancellationToken local_cancel_token) =>
            Main.GetLaborCostsByIdUserAsync(id_user, start_period_local, end_period_local, local_cancel_token);

        /// <summary>
        /// Only the timestamp is converted to UTC. A null id_project or id_bill25 is passed through
        /// as null.
        /// </summary>
        public Task<CommonLaborCosts> EditLaborCostsAsync(int id, DateTime date_time_local, int? id_project, int? id_bill25, CancellationToken local_cancel_token) =>
            Main.EditLaborCostsAsync(id, date_time_local.ToUniversalTime(), id_project, id_bill25, local_cancel_token);

        /// <summary>
        /// The timestamp is converted to UTC before it is sent; the nullable ids go through as
        /// given.
        /// </summary>
        public Task CreateLaborCostAsync(int id_user, DateTime date_time_local, int? id_project, int? id_bill25, CancellationToken local_cancel_token) =>
            Main.CreateLaborCostAsync(id_user, date_time_local.ToUniversalTime(), id_project, id_bill25, local_cancel_token);

        public Task DeleteLaborCostAsync(int id, CancellationToken local_cancel_token) => Main.DeleteLaborCostAsync(id, local_cancel_token);

        public Task<CommonWorkingWithFiles[]> GetWorkingWithFileAsync(DateTime start_period_local, DateTime end_period_local, CancellationToken local_cancel_token) =>
            Main.GetWorkingWithFileAsync(start_period_local.ToUniversalTime(), end_period_local.ToUniversalTime(), null, local_cancel_token);

        /// <summary>
        /// id_user moves from first place to just before the token in the V2 call, and the period
        /// is converted to UTC.
        /// </summary>
        public Task<CommonStatement> CreateStatementAsync(int id_user, DateTime start_period_local, DateTime end_period_local, string manager_name,
            StatementType statement_type, string user_text, CancellationToken local_cancel_token) =>
            Main.CreateStatementV2Async(start_period_local.ToUniversalTime(), end_period_local.ToUniversalTime(), manager_name, statement_type, user_text, id_user,
                local_cancel_token);

        /// <summary>
        /// id_project comes before id_user in the V2 call.
        /// </summary>
        public Task<CommonStatement> CreateStatementAndLinkProjectAsync(int id_user, DateTime start_period_local, DateTime end_period_local, string manager_name,
            StatementType statement_type, string user_text, int id_project, CancellationToken local_cancel_token) =>
            Main.CreateStatementAndLinkProjectV2Async(start_period_local.ToUniversalTime(), end_period_local.ToUniversalTime(), manager_name, statement_type,
                user_text, id_project, id_user, local_cancel_token);

        /// <summary>
        /// The order in the V2 call is id_beginner_user, then engineer_category, then id_user.
        /// </summary>
        public Task<CommonStatement> CreateStatementMentorshipAsync(int id_user, DateTime start_period_local, DateTime end_period_local, string manager_name,
            StatementType statement_type, string user_text, int id_beginner_user, EngineerCategory engineer_category, CancellationToken local_cancel_token) =>
            Main.CreateStatementMentorshipV2Async(start_period_local.ToUniversalTime(), end_period_local.ToUniversalTime(), manager_name, statement_type, user_text,
                id_beginner_user, engineer_category, id_user, local_cancel_token);

        /// <summary>
        /// A null array is sent as null. Otherwise each range is rebuilt with both ends in UTC in a
        /// new array, so the caller's ranges are not touched.
        /// </summary>
        public Task<CommonStatement> CreateStatementWorkAfterHoursAsync(int id_user, DateRange[] date_range_local, string manager_name,
            StatementType statement_type, string user_text, CancellationToken local_cancel_token) =>
            Main.CreateStatementWorkAfterHoursV2Async(
                date_range_local?.Select(range => new DateRange(range.StartPeriod.ToUniversalTime(), range.EndPeriod.ToUniversalTime())).ToArray(),
                manager_name, statement_type, user_text, id_user, local_cancel_token);

        /// <summary>
        /// A null id_bill25_reason is passed through as null.
        /// </summary>
        public Task<CommonStatement> CreateStatementAndLinkIssueAsync(int id_user, DateTime start_period_local, DateTime end_period_local, string manager_name,
            StatementType statement_type, string user_text, int? id_bill25_reason, CancellationToken local_cancel_token) =>
            Main.CreateStatementAndLinkIssueV2Async(start_period_local.ToUniversalTime(), end_period_local.ToUniversalTime(), manager_name, statement_type,
                user_text, id_bill25_reason, id_user, local_cancel_token);

        public Task RejectStatementAsync(int id_statement, CancellationToken local_cancel_token) => Main.RejectStatementAsync(id_statement, local_cancel_token);

        /// <summary>
        /// This is answered locally by StatementLogic, with no server call.
        /// </summary>
        public StatementType[] GetAvailableStatements() => StatementLogic.AvailableStatements();

        public Task<CommonProject[]> GetProjectsAvailableForUserToEditGipAsync(int id_user, CancellationToken local_cancel_token) =>
            Main.GetProjectsAvailableForUserToEditGipAsync(id_user, local_cancel_token);

        /// <summary>
        /// size_cache is passed on unchecked; any range rule lives on the server.
        /// </summary>
        public Task SetFileCacheSizeAsync(int id_user, int size_cache, CancellationToken local_cancel_token) => Main.SetFileCacheSizeAsync(id_user, size_cache, local_cancel_token);
        public Task ClearFileCacheAsync(int id_user, CancellationToken local_cancel_token) => Main.ClearFileCacheAsync(id_user, local_cancel_token);
        public Task<int?> GetFileCacheSizeAsync(int id_user, CancellationToken local_cancel_token) => Main.GetFileCacheSizeAsync(id_user, local_cancel_token);
        public Task<int?> GetRecommendedCacheSizeAsync(int id_user, CancellationToken local_cancel_token) => Main.GetRecommendedCacheSizeAsync(id_user, local_cancel_token);
    }
}
