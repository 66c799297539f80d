using System;
using System.Linq;
using System.Threading.Tasks;
using ClientUserControls.ViewModels.Dialog.Applications.Items;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using Extensions.Enums.BackEnd;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class DialogStatementTests
    {
        /// <summary>
        /// A fixed date keeps the day counts independent of when the tests run.
        /// </summary>
        private static readonly DateTime monday = new DateTime(2024, 3, 4);

        [Fact]
        public async Task Whole_day_statements_count_calendar_days_with_both_ends()
        {
            // Start 8:00 on the first day to 17:00 on the third counts 3 calendar days, both ends
            // included.
            Assert.Equal("3 дня", await ApplicationBase.CalculateTotalSelectedTimeAsync(monday.AddHours(8), monday.AddDays(2).AddHours(17), StatementType.Vacation));
            Assert.Equal("1 день", await ApplicationBase.CalculateTotalSelectedTimeAsync(monday.AddHours(8), monday.AddHours(17), StatementType.SickLeave));
            // An end before the start yields "0 дней", not a negative count.
            Assert.Equal("0 дней", await ApplicationBase.CalculateTotalSelectedTimeAsync(monday.AddDays(1), monday, StatementType.Mentorship));
        }

        [Fact]
        public async Task Time_bound_statements_count_hours_and_minutes()
        {
            Assert.Equal("4 часа", await ApplicationBase.CalculateTotalSelectedTimeAsync(monday.AddHours(9), monday.AddHours(13), StatementType.DayOff));
            // 9:00 to 10:30 is reported as 1 hour and 30 minutes, in that order.
            Assert.Equal("1 час, 30 минут", await ApplicationBase.CalculateTotalSelectedTimeAsync(monday.AddHours(9), monday.AddHours(10.5), StatementType.Bill25));
        }

        [Fact]
        public void A_statement_longer_than_90_days_is_invalid_and_whole_day_times_are_normalized()
        {
            var data = new CreateStatementData();
            data.SelectedStartDate = monday.AddHours(10);
            data.SelectedEndDate = monday.AddDays(89).AddHours(12);
            // A vacation-like (default) type covers whole working days: 8:00 to 17:00.
            Assert.Equal(8, data.SelectedStartDate.Hour);
            // The picked times of 10:00 and 12:00 were moved to the whole-day bounds as soon as
            // the dates were set.
            Assert.Equal(17, data.SelectedEndDate.Hour);
            // Day 0 through day 89 is exactly 90 days, and the limit itself is allowed.
            Assert.Empty(data.GetErrors(nameof(data.SelectedEndDate)).Cast<object>());
            Assert.Equal("90 дней", data.TotalTimeSelected);

            // Day 0 through day 90 is 91 days, one over the limit.
            data.SelectedEndDate = monday.AddDays(90).AddHours(17);
            Assert.Contains("Запрещено создавать заявления больше 90 дней.", data.GetErrors(nameof(data.SelectedEndDate)).Cast<string>());
        }
    }
}
