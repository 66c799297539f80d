/*
 * Tests how LeagueInfo turns a CommonLeagueInfo record into a typed league position, and how the
 * position and league comparers order entries. League builds a record with today's, yesterday's,
 * last month's and the month before's places; only the two daily entries get member counts, 20 and
 * 18, and only today's gets a colour. Row and Placed build a summary row or a league entry at one
 * place, where 0 means unranked. SortedPlaces sets a comparer's direction, sorts through ArrayList
 * and reads the places back.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using ClientExtensions.Contracts;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions.Comparer;
using Extensions.CommonTypes.Analytics;
using Xunit;
using ELeagueType = Extensions.CommonTypes.Analytics.CommonLeagueInfo.ELeagueType;

namespace Client.Tests.ClientUserControls
{
    public class AnalyticsLeagueTests
    {
        /// <summary>
        /// The arguments come in groups of type, place, count and colour for today and yesterday,
        /// then type, place and colour for the two monthly entries; the trailing 7 is not checked
        /// by these tests.
        /// </summary>
        private static CommonLeagueInfo League(ushort today, ushort yesterday, ushort last_month, ushort before_last_month,
            ELeagueType today_type = ELeagueType.Gold) =>
            new CommonLeagueInfo(today_type, today, 20, new CommonLeagueInfo.RLeagueColor(1, "Золото", "#FFD700"),
                ELeagueType.Silver, yesterday, 18, null,
                ELeagueType.Bronze, last_month, null,
                ELeagueType.None, before_last_month, null, 7);

        [Fact]
        public void Current_position_compares_today_with_yesterday()
        {
            // Today 3 against yesterday 5 is a move up by 5 - 3 = 2 places; the name and total
            // come from today's colour and count.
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
            // From no place yesterday (0) to place 7 counts as a move up by 7.
            var gained = new LeagueInfo(League(today: 7, yesterday: 0, 0, 0), LeaguePositionType.Current, true).LeaguePosition;
            Assert.True(gained.IsUpPosition);
            Assert.Equal(7, gained.PlaceDifference);

            // A last-month place of 0 means no place, so the direction is null and both place and
            // name show a dash.
            var last_month = new LeagueInfo(League(0, 0, last_month: 0, before_last_month: 4), LeaguePositionType.LastMonth, true).LeaguePosition;
            Assert.Null(last_month.IsUpPosition);
            Assert.Equal("-", last_month.CurrentPosition.DisplayPosition);
            Assert.Equal("-", last_month.Name);
        }

        [Fact]
        public void Last_month_position_has_no_member_count_in_place_of_its_place()
        {
            // Monthly records carry no member count.
            var position = new LeagueInfo(League(0, 0, last_month: 3, before_last_month: 5), LeaguePositionType.LastMonth, true).LeaguePosition;

            Assert.Equal(0, position.TotalNumber);
        }

        [Fact]
        public void Summary_tables_outcome_types_show_their_period()
        {
            // The day table passes Successful/Unsuccessful, the last month table NotRanking/NoChange.
            Assert.IsType<CurrentPosition>(new LeagueInfo(League(1, 2, 3, 4), LeaguePositionType.Unsuccessful, true).LeaguePosition);
            Assert.IsType<LastMonthPosition>(new LeagueInfo(League(1, 2, 3, 4), LeaguePositionType.NoChange, true).LeaguePosition);
            // NotRanking gives a none position at place 0, whatever places the record holds.
            var not_ranked = new LeagueInfo(League(1, 2, 3, 4), LeaguePositionType.NotRanking, false).LeaguePosition;
            Assert.IsType<NoneLeaguePosition>(not_ranked);
            Assert.Equal(0, not_ranked.CurrentPosition.Position);
            // IsLeagueVisible is read from the type, not the instance, and is expected to be false
            // after building with false.
            Assert.False(LeagueInfo.IsLeagueVisible);
        }

        [Fact]
        public void Positions_sort_ascending_with_no_place_last()
        {
            var positions = new List<CurrentLeaguePosition>
            {
                new CurrentLeaguePosition(3, "3"), new CurrentLeaguePosition(0, "-"), new CurrentLeaguePosition(1, "1")
            };
            // Ordering is by place, but 0 means no place and sorts after every real place: 3, 0, 1
            // becomes 1, 3, 0.
            positions.Sort();

            Assert.Equal(new[] { 1, 3, 0 }, positions.Select(p => p.Position));
        }

        private static SummaryTableRow Row(int place)
        {
            // GetUninitializedObject makes the row without running a constructor, so only the two
            // properties set below hold values and the rest stay default.
            var row = (SummaryTableRow)FormatterServices.GetUninitializedObject(typeof(SummaryTableRow));
            // SortedPlaces reads the first argument back as RankingPosition.Current.
            row.RankingPosition = new RankingPosition(place, 0, 20, 0, 0, 0);
            row.LeagueInfo = Placed(place);
            return row;
        }

        /// <summary>
        /// Place 0 gets the None league type, so such an entry is unranked both by place and by
        /// league.
        /// </summary>
        private static LeagueInfo Placed(int place) => new LeagueInfo(League((ushort)place, 0, 0, 0,
            place == 0 ? ELeagueType.None : ELeagueType.Gold), LeaguePositionType.Current, true);

        /// <summary>
        /// ArrayList.Sort takes a non-generic IComparer, so the sorter is used through that
        /// interface. Rows are read back by RankingPosition.Current and league entries by their
        /// position.
        /// </summary>
        private static int[] SortedPlaces(ICustomSorter sorter, ListSortDirection direction, params object[] items)
        {
            sorter.SortDirection = direction;
            var list = new ArrayList(items);
            list.Sort(sorter);
            return list.Cast<object>().Select(item => item is SummaryTableRow row ? row.RankingPosition.Current
                : ((LeagueInfo)item).LeaguePosition.CurrentPosition.Position).ToArray();
        }

        [Fact]
        public void Unranked_entries_compare_equal_to_each_other()
        {
            SummaryTableRow row = Row(0);
            LeagueInfo league = Placed(0);
            foreach (var direction in new[] { ListSortDirection.Ascending, ListSortDirection.Descending })
            {
                // Two unranked entries, or an entry compared with itself, must compare as 0 in
                // either direction; a comparer that answers otherwise gives sorts an inconsistent
                // order.
                Assert.Equal(0, new UserRankingPositionComparer { SortDirection = direction }.Compare(row, Row(0)));
                Assert.Equal(0, new UserLeaguePositionComparer { SortDirection = direction }.Compare(row, row));
                Assert.Equal(0, new UserLeagueNameComparer { SortDirection = direction }.Compare(row, row));
                Assert.Equal(0, new LeaguePositionComparer { SortDirection = direction }.Compare(league, Placed(0)));
                Assert.Equal(0, new LeagueNameComparer { SortDirection = direction }.Compare(league, league));
            }
        }

        [Fact]
        public void Unranked_entries_sort_last_when_descending()
        {
            // Descending puts 3 before 1 but keeps unranked 0 last, not first as a plain reversal
            // of the ascending order would.
            Assert.Equal(new[] { 3, 1, 0 }, SortedPlaces(new UserRankingPositionComparer(), ListSortDirection.Descending, Row(1), Row(0), Row(3)));
            Assert.Equal(new[] { 3, 1, 0 }, SortedPlaces(new UserLeaguePositionComparer(), ListSortDirection.Descending, Row(1), Row(0), Row(3)));
            // For the name comparers only the unranked entry's last place is checked.
            Assert.Equal(0, SortedPlaces(new UserLeagueNameComparer(), ListSortDirection.Descending, Row(0), Row(1)).Last());
            Assert.Equal(new[] { 3, 1, 0 }, SortedPlaces(new LeaguePositionComparer(), ListSortDirection.Descending, Placed(1), Placed(0), Placed(3)));
            Assert.Equal(0, SortedPlaces(new LeagueNameComparer(), ListSortDirection.Descending, Placed(0), Placed(1)).Last());
        }
    }
}
