/*
 * Holds one yes/no permission for each control panel operation, named after that operation. Every
 * flag is an init-only auto-property that defaults to false. A caller therefore builds an instance
 * with an object initializer that lists only the granted operations, and the set cannot change
 * afterwards. Unlike the other common types here, the class is not marked Serializable.
 */
namespace Extensions.CommonTypes.ControlPanel {
    public sealed class ControlPanelAccess {
        /// <summary>
        /// Cancel sorter group: add, delete and list are separate flags, so granting one never
        /// implies the others.
        /// </summary>
        public bool AddUserToCancelSorterGroupAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromCancelSorterGroupAsync {
            get;
            init;
        } = false;
        public bool GetAllUserFromCancelSorterGroupAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Profile pivot table user group flags; here the order is add, get all, then delete.
        /// </summary>
        public bool AddUserToProfilePivotTableUserGroupAsync {
            get;
            init;
        } = false;
        public bool GetAllUserFromProfilePivotTableUserGroupAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromProfilePivotTableUserGroupAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// ConsoleAsync, ClientRestartAsync and InvisibleAsync stand alone rather than forming an
        /// add/delete/list set.
        /// </summary>
        public bool ConsoleAsync {
            get;
            init;
        } = false;
        public bool ClientRestartAsync {
            get;
            init;
        } = false;
        public bool InvisibleAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Personnel officer group flags follow the add, delete, get all pattern.
        /// </summary>
        public bool AddUserToPersonnelOfficerGroupAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromPersonnelOfficerGroupAsync {
            get;
            init;
        } = false;
        public bool GetAllUserFromPersonnelOfficerGroupAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Create project rights are set, deleted and listed through three independent flags.
        /// </summary>
        public bool SetCreateProjectRightsAsync {
            get;
            init;
        } = false;
        public bool DeleteCreateProjectRightsAsync {
            get;
            init;
        } = false;
        public bool GetAllCreateProjectRightsAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Project creator flags include two delete variants, one with replacement; each must be
        /// granted on its own, since holding one leaves the other false.
        /// </summary>
        public bool AddUserToProjectCreatorGroupAsync {
            get;
            init;
        } = false;
        public bool DeleteProjectCreatorWithReplacementAsync {
            get;
            init;
        } = false;
        public bool DeleteProjectCreatorAsync {
            get;
            init;
        } = false;
        public bool GetAllProjectCreatorAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Department head group add, delete and list flags.
        /// </summary>
        public bool AddUserToDepartmentHeadGroupAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromDepartmentHeadGroupAsync {
            get;
            init;
        } = false;
        public bool GetAllUserFromDepartmentHeadGroupAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Letter managers group flags, with the same three-way split.
        /// </summary>
        public bool AddUserToLetterManagersGroupAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromLetterManagersGroupAsync {
            get;
            init;
        } = false;
        public bool GetAllUserFromLetterManagersGroupAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Customer rights use Set rather than Add for granting, paired with delete and list flags
        /// for the customer group.
        /// </summary>
        public bool SetCustomerAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromCustomerGroupAsync {
            get;
            init;
        } = false;
        public bool GetAllUserFromCustomerGroupAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Admin rights are granted through SetAdminRightsAsync, removed through the administrators
        /// group delete flag and listed through its get all flag.
        /// </summary>
        public bool SetAdminRightsAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromAdministratorsGroupAsync {
            get;
            init;
        } = false;
        public bool GetAllUserFromAdministratorsGroupAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Moderator group add, delete and list flags.
        /// </summary>
        public bool AddUserToModeratorGroupAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromModeratorGroupAsync {
            get;
            init;
        } = false;
        public bool GetAllUserFromModeratorGroupAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Blocking, unblocking and listing blocked users are distinct flags, so a caller allowed
        /// to block is not thereby allowed to unblock.
        /// </summary>
        public bool BlockedUsersAsync {
            get;
            init;
        } = false;
        public bool UnblockUserAsync {
            get;
            init;
        } = false;
        public bool GetAllBlockedUsersAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Black list add, delete and get flags.
        /// </summary>
        public bool AddUserToBlackListAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromBlackListAsync {
            get;
            init;
        } = false;
        public bool GetBlackListAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Work schedules can be set per user or per department, each with its own flag.
        /// </summary>
        public bool SetUserWorkScheduleAsync {
            get;
            init;
        } = false;
        public bool SetDepartmentWorkScheduleAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Archivist group add, delete and list flags.
        /// </summary>
        public bool AddUserToArchivistGroupAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromArchivistGroupAsync {
            get;
            init;
        } = false;
        public bool GetAllUserFromArchivistGroupAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// SystemMessageToChannelAsync is independent of SendSystemMessageAsync further down; each
        /// must be granted separately.
        /// </summary>
        public bool SystemMessageToChannelAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Removing a user from all projects is a single flag with no paired add.
        /// </summary>
        public bool DeleteUserFromAllProjectsAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// CreateContractorAsync is paired with the contractors group delete and list flags, each
        /// granted separately.
        /// </summary>
        public bool CreateContractorAsync {
            get;
            init;
        } = false;
        public bool DeleteUserFromContractorsGroupAsync {
            get;
            init;
        } = false;
        public bool GetAllUserFromContractorsGroupAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Listing users with unconfirmed mail and confirming mail are separate, so a caller who
        /// may read the list may still lack the right to confirm.
        /// </summary>
        public bool GetUsersWithUnconfirmedMailAsync {
            get;
            init;
        } = false;
        public bool ConfirmMailAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Listing users at the login attempt limit and resetting their count are separate flags.
        /// </summary>
        public bool GetUsersWithMaxLoginAttemptsAsync {
            get;
            init;
        } = false;
        public bool ResetLoginAttemptsAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Two factor flags: one lists the users who have it, the other removes it.
        /// </summary>
        public bool GetUserWith2FaAsync {
            get;
            init;
        } = false;
        public bool Remove2FaAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// ResetPasswordAsync, RenameUserAsync and SendSystemMessageAsync are standalone flags.
        /// </summary>
        public bool ResetPasswordAsync {
            get;
            init;
        } = false;
        public bool RenameUserAsync {
            get;
            init;
        } = false;
        public bool SendSystemMessageAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Direct supervisor add and delete; the matching lookup flag,
        /// GetDirectSupervisorsByIdUserAsync, is the last property in the class.
        /// </summary>
        public bool AddDirectSupervisorAsync {
            get;
            init;
        } = false;
        public bool DeleteDirectSupervisorAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Bill25 add, delete and reason listing flags.
        /// </summary>
        public bool AddBill25Async {
            get;
            init;
        } = false;
        public bool DeleteBill25Async {
            get;
            init;
        } = false;
        public bool GetAllBill25ReasonsControlPanelAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// UnbindDomainAccountAsync pairs by name with GetUsersWithDomainAccountAsync below, but it
        /// is granted separately.
        /// </summary>
        public bool UnbindDomainAccountAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Statement flags are spread out: confirm, approve and the decision list are here, while
        /// CreateStatementForPerson and RejectStatementAsync come further down.
        /// </summary>
        public bool ConfirmOfStatementAsync {
            get;
            init;
        } = false;
        public bool ApprovalOfStatementAsync {
            get;
            init;
        } = false;
        public bool GetStatementsForDecisionMakingAsync {
            get;
            init;
        } = false;
        public bool GetUsersWithDomainAccountAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// ClearCache is one of only two flags, with CreateStatementForPerson, whose name lacks the
        /// Async suffix; it is distinct from ClearFileCacheAsync below.
        /// </summary>
        public bool ClearCache {
            get;
            init;
        } = false;
        /// <summary>
        /// Tardiness flags for delete by id and get by user are split, so reading does not imply
        /// deleting.
        /// </summary>
        public bool DeleteTardinessByIdAsync {
            get;
            init;
        } = false;
        public bool GetTardinessByIdUserAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Time for fun uses the same split between delete by id and get by user.
        /// </summary>
        public bool DeleteTimeForFunByIdAsync {
            get;
            init;
        } = false;
        public bool GetTimeForFunByIdUserAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// Labor cost flags cover get by user, edit, create and delete as four independent grants.
        /// </summary>
        public bool GetLaborCostsByIdUserAsync {
            get;
            init;
        } = false;
        public bool EditLaborCostsAsync {
            get;
            init;
        } = false;
        public bool CreateLaborCostAsync {
            get;
            init;
        } = false;
        public bool DeleteLaborCostAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// GetWorkingWithFileAsync is a single read flag with no delete counterpart.
        /// </summary>
        public bool GetWorkingWithFileAsync {
            get;
            init;
        } = false;
        public bool CreateStatementForPerson {
            get;
            init;
        } = false;
        public bool RejectStatementAsync {
            get;
            init;
        } = false;
        public bool GetAllProjectsWhereUserGipAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// File cache flags: set size, clear, read the current size and read the recommended size,
        /// each granted separately.
        /// </summary>
        public bool SetFileCacheSizeAsync {
            get;
            init;
        } = false;
        public bool ClearFileCacheAsync {
            get;
            init;
        } = false;
        public bool GetFileCacheSizeAsync {
            get;
            init;
        } = false;
        public bool GetRecommendedCacheSizeAsync {
            get;
            init;
        } = false;
        /// <summary>
        /// This is the last flag; like every other, it stays false unless the initializer that
        /// builds the instance names it.
        /// </summary>
        public bool GetDirectSupervisorsByIdUserAsync {
            get;
            init;
        } = false;
    }
}
