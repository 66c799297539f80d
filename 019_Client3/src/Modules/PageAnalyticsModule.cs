/*
 * Registers the analytics page, its sub-views and the analytics dialogs when Prism loads the
 * module. Each view is bound to a fixed navigation name: the page uses the name of
 * MainPageName.PageAnalytics, which is "PageAnalytics". OnInitialized is empty, so nothing is
 * shown until a caller navigates by one of these names.
 */
using Prism.Ioc;
using Prism.Modularity;

namespace Client3.Modules
{
    public sealed class PageAnalyticsModule : IModule
    {
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            //Окно Аналитическая информация
            container_registry.RegisterForNavigation<Views.PageAnalyticsView>(Extensions.Enums.FrontEnd.MainPageName.PageAnalytics.ToString());
            // These literal names must match exactly the strings callers pass to navigation. A
            // misspelling compiles but fails only when navigation is attempted.
            container_registry.RegisterForNavigation<ClientUserControls.Views.Analytics.AnalyticsView>("AnalyticsView");
            container_registry.RegisterForNavigation<ClientUserControls.Views.Analytics.MainEngineersTab.MainEngineersTableView>("MainEngineersTableView");
            container_registry.RegisterForNavigation<ClientUserControls.Views.Analytics.ByMonthTab.ByMonthTableView>("ByMonthTableView");
            container_registry.RegisterForNavigation<ClientUserControls.Views.Analytics.ProfilesSummaryTableTab.ProfilesSummaryTableView>("ProfilesSummaryTableView");

            container_registry.RegisterForNavigation<ClientAnalyticsWorkReport.Views.WorkReportView>("WorkReportView");
            container_registry.RegisterForNavigation<ClientAnalyticsProjectHours.Views.ProjectHoursView>("ProjectHoursView");

            container_registry.RegisterForNavigation<ClientLinearGraph.Views.TimeGraphViewer>("TimeGraphViewer");

            Dialog.PrismDialogRegistration.RegisterAnalyticsDialogs(container_registry);
        }

        public void OnInitialized(IContainerProvider container_provider)
        {
        }
    }
}
