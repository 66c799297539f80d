using System.Collections.ObjectModel;
using ClientExtensions;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Types;
using ClientExtensions.Types.Analytics;
using ClientUserControls.ViewModels.Analytics.CommonItems;
using Prism.Regions;

namespace ClientUserControls.ViewModels.Analytics
{
    /// <summary>
    /// The analytics page: its tabs, and the table of the selected tab shown in
    /// AnalyticsInfoRegion. The first tab is opened when the page is navigated to.
    /// </summary>
    public sealed class AnalyticsViewModel : DefaultBase
    {
        /// <summary>
        /// Region in which the selected tab's table view is shown. The page's view must define a
        /// region with this name.
        /// </summary>
        private const string InfoRegion = "AnalyticsInfoRegion";
        private AnalyticTabViewModel selected_tab;

        public AnalyticsViewModel()
        {
            // The first tab is the one opened by default after navigation. Every tab's name needs
            // a view in GetViewName.
            AnalyticTabs = new ObservableCollection<AnalyticTabViewModel>
            {
                new AnalyticTabViewModel("По ГИПам", AnalyticTabName.ByMainEngineers, IconType.Gip, null, "Проекты и этапы по главным инженерам"),
                new AnalyticTabViewModel("По месяцам", AnalyticTabName.ByMonth, IconType.Calendar, null, "Этапы по месяцам планового срока"),
                new AnalyticTabViewModel("Сводная", AnalyticTabName.ProfilesSummaryTable, IconType.List, null, "Показатели сотрудников"),
                new AnalyticTabViewModel("Отчёт о работе", AnalyticTabName.WorkReport, IconType.LaborCost, null, "Отчёт о работе сотрудников"),
                new AnalyticTabViewModel("Часы по проектам", AnalyticTabName.ProjectHours, IconType.LaborCostsForProjects, null, "Трудозатраты по проектам"),
                new AnalyticTabViewModel("Линейный график", AnalyticTabName.LinearGraph, IconType.Graph, null, "Сроки проектов, этапов и комплектов")
            };
        }

        public ObservableCollection<AnalyticTabViewModel> AnalyticTabs { get; }

        /// <summary>
        /// Selecting a tab shows its table.
        /// </summary>
        public AnalyticTabViewModel SelectedTab
        {
            get => selected_tab;
            set
            {
                // SetProperty returns false when the same tab is set again, so reselecting a tab
                // does not navigate anew. Setting null clears the selection without navigating.
                if (!SetProperty(ref selected_tab, value) || value == null) return;
                RegionManager?.RequestNavigate(InfoRegion, GetViewName(value.Name));
            }
        }

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            // A region manager set earlier is kept; without one, selecting a tab navigates
            // nowhere. Coming back to the page keeps the tab chosen before, since the first tab is
            // set only while none is selected.
            RegionManager ??= navigation_context.NavigationService?.Region?.RegionManager;
            // The first tab opens once the page is loaded, when its info region exists.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Loaded,
                new System.Action(() => { if (SelectedTab == null) SelectedTab = AnalyticTabs[0]; }));
        }

        /// <summary>
        /// ProjectHours, and any tab name not listed, maps to the ProjectHours view.
        /// </summary>
        private static string GetViewName(AnalyticTabName name) => name switch
        {
            AnalyticTabName.ByMainEngineers => ViewName.Element.ByMainEngineers,
            AnalyticTabName.ByMonth => ViewName.Element.ByMonth,
            AnalyticTabName.ProfilesSummaryTable => ViewName.Element.ProfilesSummaryTable,
            AnalyticTabName.WorkReport => ViewName.Element.WorkReport,
            AnalyticTabName.LinearGraph => ViewName.Element.LinearGraph,
            _ => ViewName.Element.ProjectHours
        };
    }
}
