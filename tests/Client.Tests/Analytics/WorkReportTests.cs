using System.Collections.Generic;
using System.Linq;
using ClientAnalyticsWorkReport.CommonItems;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using Xunit;
using static Client.Tests.Analytics.AnalyticsData;

namespace Client.Tests.Analytics
{
    public class WorkReportTests
    {
        /// <summary>
        /// Short name "Обучение", full name "Обучение сотрудников".
        /// </summary>
        private static readonly Bill25Reason reason = new Bill25Reason(5, "Обучение", "Обучение сотрудников");

        [Fact]
        public void A_row_takes_its_names_from_the_reason_first_and_its_order_from_the_project()
        {
            var user = User(1, "Иванов");
            var project_row = new WorkReport(new LaborCostsTotal(user, Project(7, "P1", "В работе", 10, 0, 0, "З-1", "П-2"), null, 3));
            var reason_row = new WorkReport(new LaborCostsTotal(user, null, reason, 4));

            Assert.Equal(("P1", "Проект P1", "З-1", "П-2"), (project_row.WorkReasonName, project_row.FullWorkReasonName, project_row.Order, project_row.SubOrder));
            // A reason row has no project, so its order is the fixed "Счет 25" and its suborder is
            // empty.
            Assert.Equal(("Обучение", "Обучение сотрудников", "Счет 25", ""), (reason_row.WorkReasonName, reason_row.FullWorkReasonName, reason_row.Order, reason_row.SubOrder));
        }

        [Fact]
        public void Filters_hide_rows_by_department_and_hours_and_new_values_follow_a_narrowed_list()
        {
            var department = Department(1, "ОКС");
            var ivanov = User(1, "Иванов", department);
            var petrov = User(2, "Петров");
            var project = Project(7, "P1", "В работе", 10, 0, 0);
            var rows = new[]
            {
                new WorkReport(new LaborCostsTotal(ivanov, project, null, 10)),
                new WorkReport(new LaborCostsTotal(ivanov, null, reason, 4)),
                new WorkReport(new LaborCostsTotal(petrov, project, null, 12)),
            };
            var filters = new FilterManager();
            filters.Initialize(new List<CommonUser> { ivanov, petrov }, new List<CommonDepartment> { department },
                new List<string> { "З-1" }, new List<string> { "" }, new List<string> { "P1", "Обучение" });

            // "Без отдела" comes after the given departments and covers Петров, who has none.
            Assert.Equal(new[] { "ОКС", "Без отдела" }, filters.DepartmentsFilters.Select(f => f.Name));
            Assert.Equal(new[] { "З-1", "Не указан", "Счет 25" }, filters.OrderFilters.Select(f => f.Name));
            Assert.Equal("Фильтры не выбраны", filters.StatusBarFiltersString);

            filters.DepartmentsFilters.Single(f => f.Name == "Без отдела").IsSelected = false;
            // The unit text is dropped and 5 becomes the lower bound: the 10-hour row stays, the
            // 4-hour row goes, and Петров's 12 hours go with his deselected department.
            filters.AmountStart = "5 ч";
            foreach (var row in rows) filters.FilterReport(row);

            Assert.Equal(new[] { true, false, false }, rows.Select(row => row.IsVisible));
            Assert.Equal("Выбраны фильтры по: Отделу, Трудозатратам", filters.StatusBarFiltersString);

            // A reload keeps the user's choice and adds new departments unselected while the list narrows.
            filters.Initialize(new List<CommonUser> { ivanov }, new List<CommonDepartment> { department, Department(2, "ОГП") },
                new List<string>(), new List<string>(), new List<string> { "P1" });
            // Three entries now, and only ОКС is selected: the deselected "Без отдела" stays off
            // and ОГП arrives off.
            Assert.Equal(new[] { true, false, false }, filters.DepartmentsFilters.Select(f => f.IsSelected));
        }
    }
}
