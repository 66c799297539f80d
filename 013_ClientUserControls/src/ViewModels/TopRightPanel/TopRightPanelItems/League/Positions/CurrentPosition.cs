/*
 * Shows today's standing compared with yesterday's. Example: today 3 and yesterday 5 give text
 * "3", old place 5, IsUpPosition true and PlaceDifference 2; a today place of 0 is shown as "-",
 * while a yesterday place of 0 is kept as "0" text. TotalNumber is today's member count.
 */
using Extensions.CommonTypes.Analytics;
using ClientExtensions;
using System.Globalization;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions
{
    public class CurrentPosition : BaseLeaguePosition
    {
        public CurrentPosition(CommonLeagueInfo common_league_info) : base(common_league_info)
        {
        }

        private protected override void SetupLeagueInfo(CommonLeagueInfo common_league_info)
        {
            CurrentPosition = new CurrentLeaguePosition(
                common_league_info.TodayInfo.TodayPosition, 
                common_league_info.TodayInfo.TodayPosition == 0 ? "-".ToString(CultureInfo.CurrentCulture)
                : common_league_info.TodayInfo.TodayPosition.ToString(CultureInfo.CurrentCulture));

            OldPosition = new TwoPropClass<ushort, string>(common_league_info.YesterdayInfo.YesterdayPosition,
                common_league_info.YesterdayInfo.YesterdayPosition.ToString(CultureInfo.CurrentCulture));

            TotalNumber = common_league_info.TodayInfo.TodayTotalMember;
            IsUpPosition = GetIsUpPosition(common_league_info.TodayInfo.TodayPosition, common_league_info.YesterdayInfo.YesterdayPosition);
            // Reads back the properties just set, so it must stay after the CurrentPosition and
            // OldPosition assignments.
            PlaceDifference = CalculatePlaceDifference(this.CurrentPosition.Position, this.OldPosition.PropOne);

            // A missing colour gives Name "-" and a null hex code.
            Name = common_league_info.TodayInfo.TodayLeagueColor?.Name ?? "-";
            GroupColorHex = common_league_info.TodayInfo.TodayLeagueColor?.HexCode;
            LeagueType = common_league_info.TodayInfo.TodayLeagueType;
        }
    }
}
