using System.Linq;
using System.Threading.Tasks;
using ClientAnalyticsProjectHours.CommonItems;
using Xunit;
using static Client.Tests.Analytics.AnalyticsData;

namespace Client.Tests.Analytics
{
    public class ProjectHoursTests
    {
        /// <summary>
        /// P1 has used 45 of 50 planned hours (90%), P2 50 of 50 with a blank order, P3 is archived
        /// and P4 has 0 planned hours.
        /// </summary>
        private static readonly ProjectEx[] rows =
        {
            new ProjectEx(Project(1, "P1", "В работе", 10, 50, 45, order: "A")) { UserGip = User(10, "Иванов") },
            new ProjectEx(Project(2, "P2", "В работе", 10, 50, 50, order: " ")) { UserGip = User(10, "Иванов") },
            new ProjectEx(Project(3, "P3", "В архиве", 11, 10, 1, order: "A")) { UserGip = User(11, "Петров") },
            new ProjectEx(Project(4, "P4", "В работе", 11, 0, 0, order: "A")) { UserGip = User(11, "Петров") },
        };

        private static async Task<FilterManager> FiltersAsync()
        {
            var filters = new FilterManager();
            await filters.InitializeAsync(rows.Select(row => row.Project).ToArray(), Users(User(10, "Иванов"), User(11, "Петров")));
            return filters;
        }

        private static bool[] Visible(FilterManager filters)
        {
            // Visibility is only updated by FilterProject, so every row is filtered again before
            // it is read.
            foreach (var row in rows) filters.FilterProject(row);
            return rows.Select(row => row.IsVisible).ToArray();
        }

        [Fact]
        public async Task Filters_are_built_from_the_projects_and_hide_deselected_rows()
        {
            var filters = await FiltersAsync();

            // P2's blank order " " is listed as "Не указан".
            Assert.Equal(new[] { "A", "Не указан" }, filters.OrderFilters.Select(f => f.Name));
            Assert.Equal(new object[] { 10, 11 }, filters.UserFilters.Select(f => f.AdditionalData));
            // Archived projects and projects without planned hours are hidden by default.
            Assert.Equal(new[] { true, true, false, false }, Visible(filters));

            // 45 of 50 hours is 90%, which falls in the 90–100 band; 50 of 50 falls in the over-100 band.
            filters.CurrentManHoursFilters.Single(f => f.Name == "От 90% до 100%").IsSelected = false;
            filters.OrderFilters.Single(f => f.Name == "Не указан").IsSelected = false;
            // With the 90–100 band off, P1 is hidden; with "Не указан" off, P2 is hidden.
            Assert.Equal(new[] { false, false, false, false }, Visible(filters));
            filters.CheckThreeState();
            // Null means the order list is only partly selected.
            Assert.Null(filters.IsOrderFilterAllChecked);
            Assert.True(filters.IsOrderFilterEnabled);

            filters.ClearAllFilters();
            Assert.Equal(new[] { true, true, false, false }, Visible(filters));
            Assert.False(filters.IsOrderFilterEnabled);
        }

        [Fact]
        public async Task Planned_hours_bounds_keep_digits_only_and_are_inclusive()
        {
            var filters = await FiltersAsync();
            filters.StatusFilters.Single(f => f.Name == "В архиве").IsSelected = true;

            filters.PlannedAmountStart = "-10";
            filters.PlannedAmountEnd = "5O,0";
            // The minus sign, the letter O and the comma are dropped: "-10" gives "10", "5O,0"
            // gives "50".
            Assert.Equal("10", filters.PlannedAmountStart);
            Assert.Equal("50", filters.PlannedAmountEnd);
            // Bounds 10..50 are inclusive: P1 and P2 (50) and the now-shown archived P3 (10) pass;
            // P4 (0) does not.
            Assert.Equal(new[] { true, true, true, false }, Visible(filters));

            filters.PlannedAmountStart = "";
            filters.PlannedAmountEnd = "9";
            // An empty start leaves only the end bound: just P4 with 0 hours is within 9.
            Assert.Equal(new[] { false, false, false, true }, Visible(filters));
        }
    }
}
