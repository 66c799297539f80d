using System;
using System.Linq;
using ClientLinearGraph.TimeGraph.Settings;
using Extensions.CommonTypes.ProjectType;

namespace ClientLinearGraph.TimeGraph
{
    /// <summary>
    /// The graph's project filters and search over plain values (setting id to its values), kept
    /// apart from the WPF model so the rules stand on their own.
    /// </summary>
    internal static class TimeGraphFilter
    {
        /// <summary>
        /// A project passes when every set filter passes. Current and future projects: with either
        /// set, the project must be current (started by today, or without a start, and not ended
        /// before today) or future (starting after today), as set. From and to dates: the plan
        /// range must touch the period. GIP and project state: the project's GIP id or status code
        /// must be one of the chosen values.
        /// </summary>
        internal static bool ProjectPasses(ILookup<int, object> filters, CommonProject data, int? gip_id,
            DateTime? start, DateTime? end, DateTime today)
        {
            bool current = filters.Contains((int)SettingId.FilterCurrentProjects);
            bool future = filters.Contains((int)SettingId.FilterFutureProjects);
            if (current || future)
            {
                bool is_future = start > today;
                bool is_current = !is_future && !(end < today);
                if (!(current && is_current || future && is_future))
                    return false;
            }

            if (filters[(int)SettingId.FilterFromDate].FirstOrDefault() is DateTime from && end < from)
                return false;
            if (filters[(int)SettingId.FilterToDate].FirstOrDefault() is DateTime to && start > to)
                return false;

            if (filters.Contains((int)SettingId.FilterGIP) && !filters[(int)SettingId.FilterGIP].Contains(gip_id))
                return false;

            if (filters.Contains((int)SettingId.FilterProjectState)
                && !filters[(int)SettingId.FilterProjectState].Contains((int?)data.ProjectStatus?.ProjectStatus))
                return false;

            return true;
        }

        /// <summary>
        /// Case-insensitive search in the short name, and in the full name, cypher, order and
        /// suborder where their check is set. An empty search matches every project.
        /// </summary>
        internal static bool SearchMatches(ILookup<int, object> settings, CommonProject data)
        {
            string search = settings[(int)SettingId.SearchValue].FirstOrDefault() as string;
            if (string.IsNullOrWhiteSpace(search))
                return true;

            bool Has(string value) => value?.IndexOf(search.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;

            return Has(data.ShortName)
                || settings.Contains((int)SettingId.FullnameFilter) && Has(data.Name)
                || settings.Contains((int)SettingId.CypherFilter) && Has(data.Code)
                || settings.Contains((int)SettingId.OrderFilter) && Has(data.Order)
                || settings.Contains((int)SettingId.SubOrderFilter) && Has(data.Suborder);
        }
    }
}
