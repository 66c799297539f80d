using Extensions.CommonTypes.ControlPanel;

namespace ClientControlPanel.CommonItems
{
    /// <summary>
    /// The current user's control panel rights: the server's flags per operation
    /// (ServerUserAccess) and, from them, which sections the user may open. A section that lists
    /// something needs the right to get that list; a section that only acts needs the right to
    /// that act.
    /// </summary>
    public class ControlPanelAccessEx
    {
        public ControlPanelAccessEx(ControlPanelAccess server_user_access)
        {
            // A null from the server becomes a default ControlPanelAccess, so every section check
            // reads its default flags instead of throwing.
            ServerUserAccess = server_user_access ?? new ControlPanelAccess();
        }

        public ControlPanelAccess ServerUserAccess { get; }

        private ControlPanelAccess A => ServerUserAccess;

        /// <summary>
        /// Each property ties one section to one server flag, so a new section needs its own line
        /// here.
        /// </summary>
        public bool CanWorkWithSectionResetPassword => A.ResetPasswordAsync;
        public bool CanWorkWithSectionMaxLoginAttempt => A.GetUsersWithMaxLoginAttemptsAsync;
        public bool CanWorkWithSectionConfirmEmail => A.GetUsersWithUnconfirmedMailAsync;
        public bool CanWorkWithSectionTwoFAuthentication => A.GetUserWith2FaAsync;
        public bool CanWorkWithSectionRenamingUser => A.RenameUserAsync;
        public bool CanWorkWithSectionAddGipInProject => A.GetAllProjectCreatorAsync;
        public bool CanWorkWithDomainAccount => A.GetUsersWithDomainAccountAsync;
        public bool CanWorkWithSectionGiveCreatorRights => A.GetAllCreateProjectRightsAsync;
        public bool CanWorkWithSectionSetDepartmentBoss => A.GetAllUserFromDepartmentHeadGroupAsync;
        public bool CanWorkWithSectionSetLettersManager => A.GetAllUserFromLetterManagersGroupAsync;
        public bool CanWorkWithSectionBanUsers => A.GetAllBlockedUsersAsync;
        public bool CanWorkWithSectionSetContractor => A.GetAllUserFromContractorsGroupAsync;
        public bool CanWorkWithSectionSetAdmin => A.GetAllUserFromAdministratorsGroupAsync;
        public bool CanWorkWithSectionSetCustomer => A.GetAllUserFromCustomerGroupAsync;
        public bool CanWorkWithSectionSystemMessage => A.SendSystemMessageAsync;
        /// <summary>
        /// The cache section opens when the user may either clear the cache or read its size.
        /// </summary>
        public bool CanWorkWithSectionCache => A.ClearCache || A.GetFileCacheSizeAsync;
        public bool CanWorkWithSectionConsole => A.ConsoleAsync;
        public bool CanWorkWithSectionSetArchivist => A.GetAllUserFromArchivistGroupAsync;
        public bool CanWorkWithSectionRemovingUserFromAllProjects => A.DeleteUserFromAllProjectsAsync;
        public bool CanWorkWithSectionUsersWithSortingRights => A.GetAllUserFromCancelSorterGroupAsync;
        public bool CanWorkWithSectionForceUserReset => A.ClientRestartAsync;
        public bool CanWorkWithSectionPrivateChannelsBlackLists => A.GetBlackListAsync;
        public bool CanWorkWithSectionPersonnelOfficer => A.GetAllUserFromPersonnelOfficerGroupAsync;
        public bool CanWorkWithSectionProfilePivotTableRights => A.GetAllUserFromProfilePivotTableUserGroupAsync;
        public bool CanWorkWithSectionUserScheduleChanging => A.SetUserWorkScheduleAsync;
        public bool CanWorkWithSectionDepartmentScheduleChanging => A.SetDepartmentWorkScheduleAsync;
        public bool CanWorkWithSectionSetModerator => A.GetAllUserFromModeratorGroupAsync;
        public bool CanWorkWithSectionBill25 => A.GetAllBill25ReasonsControlPanelAsync;
        public bool CanWorkWithSectionStatementApproving => A.GetStatementsForDecisionMakingAsync;
        /// <summary>
        /// These four record sections open on the right to read a user's records. Deleting those
        /// records is not checked here.
        /// </summary>
        public bool CanWorkWithLaborCosts => A.GetLaborCostsByIdUserAsync;
        public bool CanWorkWithWorkingWithFiles => A.GetWorkingWithFileAsync;
        public bool CanWorkWithTardines => A.GetTardinessByIdUserAsync;
        public bool CanWorkWithTimeForFun => A.GetTimeForFunByIdUserAsync;
    }
}
