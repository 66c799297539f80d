using System;
using System.Linq;
using Client.Tests.Analytics;
using ClientUserControls.ViewModels.Dialog.Applications;
using ClientUserControls.ViewModels.Dialog.Applications.Items;
using ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AbsenceHourData;
using Extensions.CommonTypes;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.CommonTypes.LicenseType;
using Extensions.CommonTypes.ProjectType;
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

        [Fact]
        public void A_filled_hour_whose_cause_selection_was_cleared_cannot_be_sent()
        {
            // A manually filled hour on project 7, which the loaded list lacks, so the hour adds it
            // as its own cause and selects it.
            var costs = new CommonLaborCosts(1, 1, new DateTime(2024, 3, 4, 9, 0, 0, DateTimeKind.Utc), 7, null, FillingType.Manual);
            var payload = new RAbsencePayload(costs, new CommonProject[0], new Bill25Reason[0], new GlobalServerCanResult());
            var hour = new ProjectHour(payload, "Проект", "П-7");
            hour.Init(payload);
            Assert.NotNull(hour.OriginalAttachedCause);

            // The view's list clears the selection when filtering leaves the cause out.
            hour.SearchText = "нет такого";
            hour.SelectedAttachedCause = null;

            Assert.False(hour.CanSend);
        }
    }
}
