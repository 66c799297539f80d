using System;
using System.Linq;
using Client.Tests.Analytics;
using ClientUserControls.ViewModels.Dialog.Applications;
using ClientUserControls.ViewModels.Dialog.Applications.Items;
using Extensions.Enums.BackEnd;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class StatementDialogsTests
    {
        [Fact]
        public void Accept_dialog_lists_overtime_ranges_with_a_midnight_end_as_24_00_and_sums_them()
        {
            var day = new DateTime(2024, 3, 4);
            // As DialogAcceptApplicationViewModel builds its rows from the statement's date ranges.
            var days = new[]
            {
                new OverworkDay(day.AddHours(18), day.AddDays(1)),
                new OverworkDay(day.AddDays(1).AddHours(19), day.AddDays(1).AddHours(20.5))
            };

            Assert.Equal("24:00", days[0].ToDisplayString);
            Assert.Equal("6 часов", days[0].TotalString);
            Assert.Equal("20:30", days[1].ToDisplayString);
            Assert.Equal("7 часов, 30 минут", OverworkDay.GetTotalCalculatedOverworkFormattedString(days));
        }

        [Fact]
        public void Mentorship_form_offers_the_categories_searches_and_picks_the_beginner_by_id()
        {
            var data = new CreateMentorshipStatementData();

            Assert.Equal(Enum.GetValues(typeof(EngineerCategory)).Cast<EngineerCategory>().Where(c => c != EngineerCategory.None),
                data.EngineerCategories);
            Assert.Equal(DateTime.Today.AddHours(8), data.SelectedStartDate);

            // Typing restarts the search timer; the search itself waits for its tick.
            data.SearchText = "Ив";
            var beginner = AnalyticsData.User(5, "Петров");
            data.Users.Add(beginner);
            data.SelectBeginnerCommand.Execute(5);

            Assert.Same(beginner, data.SelectedBeginnerUser);
            data.Dispose();
        }
    }
}
