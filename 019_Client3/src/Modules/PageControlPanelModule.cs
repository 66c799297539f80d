/*
 * Builds the control panel page. RegisterTypes makes ControlPanelView navigable under the name
 * "PageControl". OnInitialized then attaches one section view per administrative setting to
 * ControlPanelContentRegion through Prism view discovery. Prism calls RegisterTypes before
 * OnInitialized, so the page is registered before its sections are attached. Each section view is
 * created when a region with that name is created, or at once if that region already exists.
 */
using ClientControlPanel.Views;
using ClientControlPanel.Views.SectionsContent;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Client3.Modules
{
    public class PageControlPanelModule : IModule
    {
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            //PageControlPanelView XAML
            container_registry.RegisterForNavigation<ControlPanelView>(Extensions.Enums.FrontEnd.MainPageName.PageControl.ToString());
        }

        /// <summary>
        /// Every section view goes into the same region in the order listed, so reordering these
        /// lines changes the order in which they are added. A new section needs only one more line
        /// with the same region name.
        /// </summary>
        public void OnInitialized(IContainerProvider container_provider)
        {
            var regionManager = container_provider.Resolve<IRegionManager>();
            // The region name is a plain string repeated on each line. A typo in one line
            // registers that section to a different region name, so it will not appear in this
            // one.
            regionManager.RegisterViewWithRegion<ConfirmEmailView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<TimeForFunView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<TardinessView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<StatementApprovingView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SetBill25View>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<DomainAuthorizationView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<BanUserInTaldanexView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SetGipInProjectView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<LogInCounterView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<ResetPasswordView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<TwoFAuthenticationView>("ControlPanelContentRegion"); 
            regionManager.RegisterViewWithRegion<RenamingUserView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SetLettersManagerView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SetContractorView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SetAdminView>("ControlPanelContentRegion");

            regionManager.RegisterViewWithRegion<SetCustomerView>("ControlPanelContentRegion");
            // This CacheView is the one from ClientControlPanel.Views.SectionsContent. The
            // settings module registers a different CacheView type from ClientSettings, so the two
            // do not collide.
            regionManager.RegisterViewWithRegion<CacheView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SystemMessageView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<ConsoleView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SetArchivistView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<RemovingUserFromAllProjectsView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SortingRightsView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<ForceUserResetView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<PrivateChannelBlackListView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<PersonnelOfficerView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<ProfilePivotTableRightsView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<UserScheduleView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SetDepartmentBossView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<DepartmentScheduleView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SetModeratorView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<LaborCostsView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<WorkingWithFilesView>("ControlPanelContentRegion");
            regionManager.RegisterViewWithRegion<SetCreatorRightsView>("ControlPanelContentRegion");
        }
    }
}
