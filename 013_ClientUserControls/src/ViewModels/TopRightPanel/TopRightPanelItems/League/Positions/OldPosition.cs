/*
 * Shows yesterday's standing on its own, with no earlier day to compare: the old place is fixed at
 * 0 shown as "0", IsUpPosition is null and PlaceDifference keeps its default 0. A yesterday place
 * of 0 is shown as "-", and TotalNumber is yesterday's member count.
 */
using Extensions.CommonTypes.Analytics;
using ClientExtensions;
using System.Globalization;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions
{
    public class OldPosition : BaseLeaguePosition
    {
        public OldPosition(CommonLeagueInfo common_league_info) : base(common_league_info)
        {
        }

        private protected override void SetupLeagueInfo(CommonLeagueInfo common_league_info)
        {
            CurrentPosition = new CurrentLeaguePosition(
                common_league_info.YesterdayInfo.YesterdayPosition,
                common_league_info.YesterdayInfo.YesterdayPosition == 0 ? "-".ToString(CultureInfo.CurrentCulture)
                : common_league_info.YesterdayInfo.YesterdayPosition.ToString(CultureInfo.CurrentCulture));
            OldPosition = new TwoPropClass<ushort, string>(0, 0.ToString(CultureInfo.CurrentCulture));

            TotalNumber = common_league_info.YesterdayInfo.YesterdayTotalMember;
            IsUpPosition = null;

            // A missing colour leaves Name "-" and GroupColorHex null.
            Name = common_league_info.YesterdayInfo.YesterdayLeagueColor?.Name ?? "-";
            GroupColorHex = common_league_info.YesterdayInfo.YesterdayLeagueColor?.HexCode;
            LeagueType = common_league_info.YesterdayInfo.YesterdayLeagueType;
        }
    }
}
