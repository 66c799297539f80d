namespace ClientLinearGraph.TimeGraph.Settings
{
    /// <summary>
    /// Ids of the graph's settings, stored as SettingData ids. Every filter id is declared below
    /// FullnameFilter (SettingsViewModel.IsFilterSetting relies on it). The stored defaults
    /// (1, null), (2, null) and (10, 1) are: current projects, future projects, and the project
    /// state "В работе".
    /// </summary>
    public enum SettingId
    {
        FilterCurrentProjects = 1,
        FilterFutureProjects = 2,
        FilterFromDate = 3,
        FilterToDate = 4,
        FilterGIP = 5,
        FilterResponsibleUser = 6,
        FilterResponsibleDep = 7,
        FilterExecutorUser = 8,
        FilterExecutorDep = 9,
        FilterProjectState = 10,

        /// <summary>
        /// Flags of what a kit filter looks at. A filter group whose key includes KitStatus hides
        /// stages that are left without visible kits.
        /// </summary>
        KitPlan = 0x10,
        KitTime = 0x20,
        KitPlanTime = 0x40,
        KitStatus = 0x80,
        FilterKitState = KitStatus,

        FullnameFilter = 0x100,
        CypherFilter,
        OrderFilter,
        SubOrderFilter,
        SearchValue,
        SortFieldType
    }
}
