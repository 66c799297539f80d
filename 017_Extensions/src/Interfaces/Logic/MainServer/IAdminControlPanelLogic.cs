/*
 * Declares the contract behind an administrative control panel. It covers users and their group
 * memberships and rights, statements, labor-cost, tardiness and time-for-fun records, Bill25
 * reasons, system messages and per-user file caches. Every member except GetAvailableStatements
 * returns a Task and takes a CancellationToken, which is defaulted in some members and required in
 * others, so callers that leave it out must match the exact signature. Group memberships are
 * handled through sets of add (or set or create), delete and list-all members keyed by an integer
 * user id. The boolean Can* members and GetControlPanelFunctionalityAsync sit beside the
 * operations they are named for, but nothing in the interface enforces calling them first.
 */
using System;
using System.Threading.Tasks;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.ControlPanel;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;

namespace Extensions.Interfaces.Logic.MainServer
{
    public interface IAdminControlPanelLogic
    {
        /// <summary>
        /// Returns the users that ConfirmMailAsync acts on. ConfirmMailAsync takes one id_user and
        /// returns a single CommonUser rather than a new list.
        /// </summary>
        Task<CommonUser[]> GetUsersWithUnconfirmedMailAsync(
            System.Threading.CancellationToken local_cancel_token);
        Task<CommonUser> ConfirmMailAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Pairs with ResetLoginAttemptsAsync in the same way: list the users, then pass one
        /// id_user to get back a CommonUser.
        /// </summary>
        Task<CommonUser[]> GetUsersWithMaxLoginAttemptsAsync(
            System.Threading.CancellationToken local_cancel_token);
        Task<CommonUser> ResetLoginAttemptsAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Has the same list-then-act shape as RemoveTwoFactorAuthenticationAsync and
        /// GetAllUsersWithTwoFactorAuthenticationAsync further down. The difference is that
        /// Remove2FAAsync returns a CommonUser, while RemoveTwoFactorAuthenticationAsync returns a
        /// plain Task.
        /// </summary>
        Task<CommonUser[]> GetUserWith2FAAsync(
            System.Threading.CancellationToken local_cancel_token);
        Task<CommonUser> Remove2FAAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// The only member in this group that yields a string. The token has a default, so
        /// ResetPasswordAsync(id) compiles on its own.
        /// </summary>
        Task<string> ResetPasswordAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// The three name parts are passed as separate strings, in the order name, surname,
        /// patronymic. Swapping them still compiles because all three are string.
        /// </summary>
        Task<CommonUser> RenameUserAsync(
            int id_user, string name, string surname, string patronymic, 
            System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Takes no user or project id, only a CommonSystemNotification.TypeSN and the text.
        /// SystemMessageToChannelAsync is the variant that names an id_project.
        /// </summary>
        Task SendSystemMessageAsync(
            CommonSystemNotification.TypeSN type_sn, string message, 
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Administrator membership is added here and removed or listed through
        /// DeleteUserFromAdministratorsGroupAsync and GetAllUserFromAdministratorsGroupAsync.
        /// </summary>
        Task SetAdminRightsAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Removed again by DeleteCreateProjectRightsAsync and listed by
        /// GetAllCreateProjectRightsAsync.
        /// </summary>
        Task SetCreateProjectRightsAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Customer membership is undone by DeleteUserFromCustomerGroupAsync and listed by
        /// GetAllUserFromCustomerGroupAsync.
        /// </summary>
        Task SetCustomerAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Unlike its neighbours, the required token comes first, followed by id_user, name,
        /// description, expiry_date and clients_count. Positional callers must keep that order.
        /// Membership is listed and removed through the Contractors group members.
        /// </summary>
        Task CreateContractorAsync(
            System.Threading.CancellationToken local_cancel_token, int id_user, 
            string name, string description, DateTime expiry_date, int clients_count);
        /// <summary>
        /// Membership is keyed by both user and project. It is removed through
        /// DeleteProjectCreatorAsync or DeleteProjectCreatorWithReplacementAsync, and listed per
        /// project by GetAllProjectCreatorAsync.
        /// </summary>
        Task AddUserToProjectCreatorGroupAsync(
            int id_user, int id_project, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Keyed by user and department. Deleting needs both ids, and the list member returns
        /// DepartmentHead[] instead of CommonUser[].
        /// </summary>
        Task AddUserToDepartmentHeadGroupAsync(
            int id_user, int id_department, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// The matching list member returns int[] rather than user objects.
        /// </summary>
        Task AddUserToLetterManagersGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        Task AddUserToCancelSorterGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        Task DeleteUserFromCancelSorterGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonUser[]> GetAllUserFromCancelSorterGroupAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        Task AddUserToProfilePivotTableUserGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        Task DeleteUserFromProfilePivotTableUserGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        Task<CommonUser[]> GetAllUserFromProfilePivotTableUserGroupAsync(
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Takes no user id. The bool follows the required token, so the argument order is token,
        /// then flag.
        /// </summary>
        Task InvisibleAsync(
            System.Threading.CancellationToken local_cancel_token, bool is_visibility);
        /// <summary>
        /// Sends a delay and a message to one user. The token is required and comes last.
        /// </summary>
        Task ClientRestartAsync(int id_user, TimeSpan time_to_restart, string message,
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Passes a raw command string through and returns a string result.
        /// </summary>
        Task<string> ConsoleAsync(string command, System.Threading.CancellationToken local_cancel_token);
        Task AddUserToPersonnelOfficerGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        Task DeleteUserFromPersonnelOfficerGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        Task<CommonUser[]> GetAllUserFromPersonnelOfficerGroupAsync(
            System.Threading.CancellationToken local_cancel_token);
        Task DeleteCreateProjectRightsAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonUser[]> GetAllCreateProjectRightsAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonUser[]> GetAllProjectCreatorAsync(
            int id_project, System.Threading.CancellationToken local_cancel_token = default);
        Task DeleteUserFromDepartmentHeadGroupAsync(
            int id_user, int id_department, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Returns DepartmentHead records, which lets a result carry the department a head belongs
        /// to rather than only the user.
        /// </summary>
        Task<DepartmentHead[]> GetAllUserFromDepartmentHeadGroupAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        Task DeleteUserFromLetterManagersGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Returns int values, not CommonUser objects, so callers needing names must look them up
        /// separately.
        /// </summary>
        Task<int[]> GetAllUserFromLetterManagersGroupAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        Task DeleteUserFromCustomerGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonUser[]> GetAllUserFromCustomerGroupAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        Task DeleteUserFromAdministratorsGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonUser[]> GetAllUserFromAdministratorsGroupAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        Task AddUserToModeratorGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        Task DeleteUserFromModeratorGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonUser[]> GetAllUserFromModeratorGroupAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Takes a single id_user despite the plural name. UnblockUserAsync reverses it, and
        /// GetAllBlockedUsersAsync lists the result.
        /// </summary>
        Task BlockedUsersAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        Task UnblockUserAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        Task<CommonUser[]> GetAllBlockedUsersAsync(
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// The two user ids are ordered, from and then to, and both are the same type. Swapped
        /// arguments compile but address a different pair, and the delete call needs the same order
        /// to match.
        /// </summary>
        Task AddUserToBlackListAsync(
            int id_user_from, int id_user_to, System.Threading.CancellationToken local_cancel_token);
        Task DeleteUserFromBlackListAsync(
            int id_user_from, int id_user_to, System.Threading.CancellationToken local_cancel_token);
        Task<BlackList[]> GetBlackListAsync(
            System.Threading.CancellationToken local_cancel_token);
        Task RemoveTwoFactorAuthenticationAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        Task<CommonUser[]> GetAllUsersWithTwoFactorAuthenticationAsync(
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// The working day is given as two TimeSpan values, start then end.
        /// SetDepartmentWorkScheduleAsync takes the same pair for a whole department.
        /// </summary>
        Task SetUserWorkScheduleAsync(int id_user, TimeSpan start_work, 
            TimeSpan end_work, System.Threading.CancellationToken local_cancel_token);
        Task SetDepartmentWorkScheduleAsync(int id_department, TimeSpan start_work,
            TimeSpan end_work, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Removes one user's creator role on one project. CanUsingDeleteProjectCreatorAsync
        /// answers, per project, whether this option is offered.
        /// </summary>
        Task DeleteProjectCreatorAsync(
            int id_user, int id_project, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Adds id_new_gip between the user and project ids. Since all three are int, argument
        /// order is not checked by the compiler. CanUsingDeleteProjectCreatorWithReplacementAsync
        /// is the matching per-project check.
        /// </summary>
        Task DeleteProjectCreatorWithReplacementAsync(
            int id_user, int id_new_gip, int id_project, System.Threading.CancellationToken local_cancel_token = default);
        Task AddUserToArchivistGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        Task DeleteUserFromArchivistGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonUser[]> GetAllUserFromArchivistGroupAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// The project-scoped counterpart of SendSystemMessageAsync. It takes an id_project and the
        /// text, with no notification type.
        /// </summary>
        Task  SystemMessageToChannelAsync(int id_project, string message, 
            System.Threading.CancellationToken local_cancel_token);
        Task<CommonUser[]> GetAllUserFromContractorsGroupAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        Task DeleteUserFromContractorsGroupAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Takes only the user id, so it applies across every project the implementation links to
        /// that user.
        /// </summary>
        Task DeleteUserFromAllProjectsAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        Task<ControlPanelAccess> GetControlPanelFunctionalityAsync(
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Bill25 reasons are added by name and description, deleted by id_bill25, and listed as
        /// Bill25Reason[].
        /// </summary>
        Task AddBill25Async(string reason_name, string description, 
            System.Threading.CancellationToken local_cancel_token = default);
        Task DeleteBill25Async(int id_bill25, System.Threading.CancellationToken local_cancel_token = default);
        Task<Bill25Reason[]> GetAllBill25ReasonsControlPanelAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        Task UnbindDomainAccountAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Confirmation and approval both take an id_statement and return the resulting
        /// CommonStatement. RejectStatementAsync returns nothing.
        /// </summary>
        Task<CommonStatement> ConfirmOfStatementAsync(
            int id_statement, System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonStatement> ApprovalOfStatementAsync(
            int id_statement, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Overloaded with the member below. Neither overload accepts an empty argument list: this
        /// one needs both DateTime values, and the other needs the token.
        /// </summary>
        Task<CommonStatement[]> GetStatementsForDecisionMakingAsync(DateTime start_period, 
            DateTime end_period, System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonStatement[]> GetStatementsForDecisionMakingAsync(
            System.Threading.CancellationToken local_cancel_token);
        Task<CommonUser[]> GetUsersWithDomainAccountAsync(
            System.Threading.CancellationToken local_cancel_token);
        Task ClearCacheAsync(
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Each of these checks returns a bool. Only the GIP check is scoped to an id_project.
        /// </summary>
        Task<bool> CanShowSuperAdminControlAsync(
            System.Threading.CancellationToken local_cancel_token);
        Task<bool> CanShowAdminControlAsync(
            System.Threading.CancellationToken local_cancel_token);
        Task<bool> CanShowContractorControlAsync(
            System.Threading.CancellationToken local_cancel_token);
        Task<bool> CanShowGIPControlAsync(
            int id_project, System.Threading.CancellationToken local_cancel_token);
        Task<bool> CanUsingDeleteProjectCreatorWithReplacementAsync(
            int id_project, System.Threading.CancellationToken local_cancel_token = default);
        Task<bool> CanUsingDeleteProjectCreatorAsync(
            int id_project, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Tardiness and time-for-fun records are deleted by their own record id, but listed by
        /// user and a start/end period.
        /// </summary>
        Task DeleteTardinessByIdAsync(
            int id_tardiness, System.Threading.CancellationToken local_cancel_token);
        Task<CommonTardiness[]> GetTardinessByUserAsync(
            int id_user, DateTime start_period_local, DateTime end_period_local, 
            System.Threading.CancellationToken local_cancel_token);
        Task DeleteTimeForFunByIdAsync(int id_time_for_fun,
            System.Threading.CancellationToken local_cancel_token);
        Task<CommonTimeForFun[]> GetTimeForFunByUserAsync(
            int id_user, DateTime start_period_local, DateTime end_period_local, 
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Listing is by user and period. Editing at the next member goes by record id and returns
        /// the changed CommonLaborCosts.
        /// </summary>
        Task<CommonLaborCosts[]> GetLaborCostsByIdUserAsync(
            int id_user, DateTime start_period_local, DateTime end_period_local, 
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// id_project and id_bill25 are nullable, so a record can be saved with either one absent.
        /// </summary>
        Task<CommonLaborCosts> EditLaborCostsAsync(
            int id, DateTime date_time_local, int? id_project, int? id_bill25, 
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Create takes the user id instead of a record id, and returns no created record.
        /// </summary>
        Task CreateLaborCostAsync(
            int id_user, DateTime date_time_local, int? id_project, int? id_bill25, 
            System.Threading.CancellationToken local_cancel_token);
        Task DeleteLaborCostAsync(int id, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Filters only by a start/end period, with no user or project id.
        /// </summary>
        Task<CommonWorkingWithFiles[]> GetWorkingWithFileAsync(DateTime start_period_local,
            DateTime end_period_local, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// The statement-creation members share the leading id_user, period, manager_name,
        /// statement_type and user_text. Each variant appends its own link: a project, a beginner
        /// user with an EngineerCategory, or a nullable Bill25 reason.
        /// </summary>
        Task<CommonStatement> CreateStatementAsync(int id_user,
            DateTime start_period_local, DateTime end_period_local, string manager_name,
            StatementType statement_type, string user_text,
            System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonStatement> CreateStatementAndLinkProjectAsync(int id_user,
            DateTime start_period_local, DateTime end_period_local, string manager_name,
            StatementType statement_type, string user_text, int id_project,
            System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonStatement> CreateStatementMentorshipAsync(int id_user,
            DateTime start_period_local, DateTime end_period_local, string manager_name,
            StatementType statement_type, string user_text, int id_beginner_user,
            EngineerCategory engineer_category,
            System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Replaces the single start/end pair with a DateRange array, so one statement can span
        /// several separate intervals.
        /// </summary>
        Task<CommonStatement> CreateStatementWorkAfterHoursAsync(int id_user,
            DateRange[] date_range_local, string manager_name,
            StatementType statement_type, string user_text,
            System.Threading.CancellationToken local_cancel_token = default);
        Task<CommonStatement> CreateStatementAndLinkIssueAsync(int id_user,
            DateTime start_period_local, DateTime end_period_local, string manager_name,
            StatementType statement_type, string user_text, int? id_bill25_reason,
            System.Threading.CancellationToken local_cancel_token = default);
        Task RejectStatementAsync(int id_statement, 
            System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// The only synchronous member, with no token. It lists the StatementType values offered.
        /// </summary>
        StatementType[] GetAvailableStatements();
        /// <summary>
        /// Takes a target id_user and returns the projects that user may be given for editing the
        /// GIP.
        /// </summary>
        Task<CommonProject[]> GetProjectsAvailableForUserToEditGipAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// The file-cache members are keyed by id_user. Both getters return int?, so callers must
        /// handle a null size.
        /// </summary>
        Task SetFileCacheSizeAsync(
            int id_user, int size_cache, System.Threading.CancellationToken local_cancel_token);
        Task ClearFileCacheAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        Task<int?> GetFileCacheSizeAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
        Task<int?> GetRecommendedCacheSizeAsync(
            int id_user, System.Threading.CancellationToken local_cancel_token);
    }
}
