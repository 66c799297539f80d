using System.Collections.Generic;
using System.Linq;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions;
using Extensions.CommonTypes.Analytics;
using Xunit;
using ELeagueType = Extensions.CommonTypes.Analytics.CommonLeagueInfo.ELeagueType;

namespace Client.Tests.ClientUserControls
{
    public class AnalyticsLeagueTests
    {
        private static CommonLeagueInfo League(ushort today, ushort yesterday, ushort last_month, ushort before_last_month,
            ELeagueType today_type = ELeagueType.Gold) =>
            new CommonLeagueInfo(today_type, today, 20, new CommonLeagueInfo.RLeagueColor(1, "Золото", "#FFD700"),
                ELeagueType.Silver, yesterday, 18, null,
                ELeagueType.Bronze, last_month, null,
                ELeagueType.None, before_last_month, null, 7);

        [Fact]
        public void Current_position_compares_today_with_yesterday()
        {
            var position = new LeagueInfo(League(today: 3, yesterday: 5, 0, 0), LeaguePositionType.Current, true).LeaguePosition;

            Assert.IsType<CurrentPosition>(position);
            Assert.Equal("3", position.CurrentPosition.DisplayPosition);
            Assert.True(position.IsUpPosition);
            Assert.Equal(2, position.PlaceDifference);
            Assert.Equal("Золото", position.Name);
            Assert.Equal(20, position.TotalNumber);
        }

        [Fact]
        public void Places_gained_from_none_and_lost_to_none()
        {
            var gained = new LeagueInfo(League(today: 7, yesterday: 0, 0, 0), LeaguePositionType.Current, true).LeaguePosition;
            Assert.True(gained.IsUpPosition);
            Assert.Equal(7, gained.PlaceDifference);

            var last_month = new LeagueInfo(League(0, 0, last_month: 0, before_last_month: 4), LeaguePositionType.LastMonth, true).LeaguePosition;
            Assert.Null(last_month.IsUpPosition);
            Assert.Equal("-", last_month.CurrentPosition.DisplayPosition);
            Assert.Equal("-", last_month.Name);
        }

        [Fact]
        public void Summary_tables_outcome_types_show_their_period()
        {
            // The day table passes Successful/Unsuccessful, the last month table NotRanking/NoChange.
            Assert.IsType<CurrentPosition>(new LeagueInfo(League(1, 2, 3, 4), LeaguePositionType.Unsuccessful, true).LeaguePosition);
            Assert.IsType<LastMonthPosition>(new LeagueInfo(League(1, 2, 3, 4), LeaguePositionType.NoChange, true).LeaguePosition);
            var not_ranked = new LeagueInfo(League(1, 2, 3, 4), LeaguePositionType.NotRanking, false).LeaguePosition;
            Assert.IsType<NoneLeaguePosition>(not_ranked);
            Assert.Equal(0, not_ranked.CurrentPosition.Position);
            Assert.False(LeagueInfo.IsLeagueVisible);
        }

        [Fact]
        public void Positions_sort_ascending_with_no_place_last()
        {
            var positions = new List<CurrentLeaguePosition>
            {
                new CurrentLeaguePosition(3, "3"), new CurrentLeaguePosition(0, "-"), new CurrentLeaguePosition(1, "1")
            };
            positions.Sort();

            Assert.Equal(new[] { 1, 3, 0 }, positions.Select(p => p.Position));
        }
    }
}
