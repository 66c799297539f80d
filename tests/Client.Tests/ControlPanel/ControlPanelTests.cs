using System;
using System.Collections.ObjectModel;
using System.Linq;
using Client.Tests.Analytics;
using ClientControlPanel.CommonItems;
using ClientControlPanel.Extentions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.ControlPanel;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.Enums.BackEnd;
using Xunit;

namespace Client.Tests.ControlPanel
{
    public class ControlPanelTests
    {
        /// <summary>
        /// Both dates are marked Local so the filter compares them as local days.
        /// </summary>
        private static StatementEx Statement(int id, UserEx user, StatementType type, DateTime start, DateTime end) =>
            new StatementEx(new CommonStatement(id, user.User.Id, StatementStatus.Created, type,
                DateTime.SpecifyKind(start, DateTimeKind.Local), DateTime.SpecifyKind(end, DateTimeKind.Local), "", null, "", null, null, null, null, null), user);

        private static LaborCostReason Reason(int id, string type) => new LaborCostReason { ReasonId = id, ReasonName = "R" + id, ReasonType = type };

        /// <summary>
        /// The cost stores UTC, converted from the local time the test reasons in.
        /// </summary>
        private static LaborCostEx Cost(DateTime local, int? project, int? bill) =>
            new LaborCostEx(new CommonLaborCosts(1, 1, local.ToUniversalTime(), project, bill, default));

        [Fact]
        public void Statement_lists_are_built_from_the_loaded_statements_and_a_selected_author_hides_the_others()
        {
            var ivanov = new UserEx(AnalyticsData.User(1, "Иванов"));
            var petrov = new UserEx(AnalyticsData.User(2, "Петров"));
            var march = new DateTime(2024, 3, 1);
            var statements = new ObservableCollection<StatementEx>
            {
                Statement(1, ivanov, StatementType.Vacation, march, march.AddDays(3)),
                Statement(2, petrov, StatementType.SickLeave, march, march.AddDays(3)),
                Statement(3, petrov, StatementType.Vacation, march, march.AddDays(3)),
            };
            var filter = new StatementsFilterManager();
            filter.Initialize(statements, march, march.AddMonths(1).AddDays(-1));
            // Three statements give only two authors and two types, so the lists hold distinct
            // values.
            Assert.Equal(2, filter.UsersFilters.Count);
            Assert.Equal(2, filter.TypesFilters.Count);

            // AdditionalData of a user filter holds the user id, here the second user's.
            filter.UsersFilters.Single(f => Equals(f.AdditionalData, 2)).IsSelected = true;
            filter.CheckAnyFilterEnabled();
            foreach (var statement in statements) filter.FilterStatement(statement);

            // Picking one author counts as an active filter, and only that author's statements
            // stay visible.
            Assert.True(filter.IsAnyFilterEnabled);
            Assert.Equal(new[] { 2, 3 }, statements.Where(s => s.IsVisible).Select(s => s.Statement.Id));
        }

        [Fact]
        public void Statement_period_filter_keeps_statements_that_overlap_it_by_whole_days()
        {
            var user = new UserEx(AnalyticsData.User(1, "Иванов"));
            // Ends at 9:00 on 1 March. It must still overlap a filter starting that day, since
            // days are compared whole.
            var overlapping = Statement(1, user, StatementType.Vacation, new DateTime(2024, 2, 27), new DateTime(2024, 3, 1, 9, 0, 0));
            // Ends on 29 February, a full day before the filter starts.
            var before = Statement(2, user, StatementType.Vacation, new DateTime(2024, 2, 1), new DateTime(2024, 2, 29));
            var filter = new StatementsFilterManager();
            filter.Initialize(new ObservableCollection<StatementEx> { overlapping, before }, new DateTime(2024, 2, 1), new DateTime(2024, 3, 31));

            filter.FilterDateStart = new DateTime(2024, 3, 1);
            filter.FilterStatement(overlapping);
            filter.FilterStatement(before);

            Assert.True(overlapping.IsVisible);
            Assert.False(before.IsVisible);
        }

        [Fact]
        public void Cleared_reason_hides_its_records_and_the_select_all_box_shows_a_partial_choice()
        {
            // Both reasons have id 5. Which one applies depends on whether a record has a project
            // or a bill id.
            var reasons = new ObservableCollection<LaborCostReason> { Reason(5, "Проекты"), Reason(5, "Счёт 25") };
            var filter = new LaborCostsFilterManager();
            filter.Initialize(reasons);
            filter.SelectedDateChanged(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31, 23, 59, 59));
            // 15:00 on the last day still falls inside a period ending at 23:59:59.
            var project_cost = Cost(new DateTime(2024, 3, 31, 15, 0, 0), 5, null);
            var bill_cost = Cost(new DateTime(2024, 3, 10), null, 5);
            // Project 99 matches no reason, so the record stays hidden even with its type
            // selected.
            var unknown_cost = Cost(new DateTime(2024, 3, 10), 99, null);

            filter.ReasonsFilters.Single(f => ((LaborCostReason)f.AdditionalData).ReasonType == "Счёт 25").IsSelected = false;
            filter.CheckThreeState();
            foreach (var cost in new[] { project_cost, bill_cost, unknown_cost }) filter.FilterLaborCost(cost);

            // Null is the three-state box showing that some reasons, not all, are selected.
            Assert.Null(filter.AllReasonsSelected);
            Assert.True(project_cost.IsVisible);
            Assert.False(bill_cost.IsVisible);
            Assert.False(unknown_cost.IsVisible);

            filter.AllReasonsSelected = true;
            filter.FilterLaborCost(bill_cost);
            Assert.True(bill_cost.IsVisible);
        }

        [Fact]
        public void Labor_cost_period_filter_narrows_the_loaded_period_and_counts_as_a_filter()
        {
            var filter = new LaborCostsFilterManager();
            filter.Initialize(new ObservableCollection<LaborCostReason> { Reason(5, "Проекты") });
            filter.SelectedDateChanged(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31, 23, 59, 59));
            // The end date is midnight, yet a record at 18:00 that day stays visible, so the end
            // covers the whole day.
            filter.FilterDateEnd = new DateTime(2024, 3, 15);
            var late = Cost(new DateTime(2024, 3, 16, 9, 0, 0), 5, null);
            var last_day = Cost(new DateTime(2024, 3, 15, 18, 0, 0), 5, null);

            filter.FilterLaborCost(late);
            filter.FilterLaborCost(last_day);
            filter.CheckAnyFilterEnabled();

            Assert.False(late.IsVisible);
            Assert.True(last_day.IsVisible);
            Assert.True(filter.IsAnyFilterEnabled);
        }

        [Fact]
        public void A_section_opens_with_the_right_to_its_list_and_no_rights_open_none()
        {
            // Each right opens only its own section.
            var rights = new ControlPanelAccessEx(new ControlPanelAccess { GetAllUserFromAdministratorsGroupAsync = true, ClearCache = true });
            Assert.True(rights.CanWorkWithSectionSetAdmin);
            Assert.True(rights.CanWorkWithSectionCache);
            Assert.False(rights.CanWorkWithSectionSetModerator);

            // Null access opens no section at all.
            var none = new ControlPanelAccessEx(null);
            Assert.False(none.CanWorkWithSectionSetAdmin || none.CanWorkWithLaborCosts || none.CanWorkWithSectionResetPassword);
        }
    }
}
