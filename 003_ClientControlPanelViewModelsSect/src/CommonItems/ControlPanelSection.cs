using Prism.Mvvm;

namespace ClientControlPanel.CommonItems
{
    /// <summary>The sections of the control panel; each opens its own view.</summary>
    public enum SectionTypes
    {
        /// <summary>
        /// The values carry no explicit numbers, so inserting one in the middle shifts every value
        /// after it.
        /// </summary>
        ResetPassword,
        LogInCounter,
        ConfirmEmail,
        TwoFAuthentication,
        RenamingUser,
        AddGipInProject,
        DomainAuthorization,
        SetCreatorRights,
        SetDepartmentBoss,
        SetLettersManager,
        BanUserInTaldanex,
        SetContractor,
        SetAdmin,
        SetCustomer,
        SystemMessage,
        Cache,
        Console,
        SetArchivist,
        RemovingUserFromAllProjects,
        UsersWithSortingRights,
        ForceUserReset,
        PrivateChannelsBlackLists,
        PersonnelOfficer,
        ProfilePivotTableRights,
        UserScheduleChanging,
        DepartmentScheduleChanging,
        SetModerator,
        SetBill25,
        StatementApproving,
        LaborCosts,
        WorkingWithFiles,
        Tardiness,
        TimeForFun
    }

    /// <summary>An entry of the panel's section list; the section search hides it through IsVisible.</summary>
    public class ControlPanelSection : BindableBase
    {
        /// <summary>
        /// This defaults to false, so a section stays hidden until IsVisible is set.
        /// </summary>
        private bool is_visible;

        public string Name { get; set; }

        public SectionTypes Type { get; set; }

        public string GroupName { get; set; }

        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }
    }
}
