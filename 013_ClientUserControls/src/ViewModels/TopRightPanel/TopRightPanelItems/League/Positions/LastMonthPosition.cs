/*
 * Shows last month's standing compared with the month before it, using the same helpers as the
 * daily view but reading both places straight from CommonLeagueInfo. Example: last month 2 and the
 * month before 6 give text "2", PlaceDifference 4 and IsUpPosition true; last month 0 is shown as
 * "-" and, with a month-before place of 6, gives a difference of 6 and no direction.
 */
using Extensions.CommonTypes.Analytics;
using ClientExtensions;
using System.Globalization;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions
{
    public class LastMonthPosition : BaseLeaguePosition
    {
        public LastMonthPosition(CommonLeagueInfo common_league_info) : base(common_league_info)
        {
        }

        private protected override void SetupLeagueInfo(CommonLeagueInfo common_league_info)
        {
            CurrentPosition = new CurrentLeaguePosition(
                common_league_info.LastMonthInfo.LastMonthPosition, 
                common_league_info.LastMonthInfo.LastMonthPosition == 0 ? "-".ToString(CultureInfo.CurrentCulture)
                : common_league_info.LastMonthInfo.LastMonthPosition.ToString(CultureInfo.CurrentCulture));

            OldPosition = new TwoPropClass<ushort, string>(common_league_info.BeforeLastMonth.BeforeLastMonthPosition, 
                common_league_info.BeforeLastMonth.BeforeLastMonthPosition.ToString(CultureInfo.CurrentCulture));

            // Monthly records carry no member count, so the total stays 0, as for the month before.
            TotalNumber = 0;
            PlaceDifference = CalculatePlaceDifference(common_league_info.LastMonthInfo.LastMonthPosition,
                common_league_info.BeforeLastMonth.BeforeLastMonthPosition);
            IsUpPosition = GetIsUpPosition(common_league_info.LastMonthInfo.LastMonthPosition,
                common_league_info.BeforeLastMonth.BeforeLastMonthPosition);

            // Without a league colour Name falls back to "-" and GroupColorHex to null, while
            // LeagueType still comes from the last-month record.
            Name = common_league_info.LastMonthInfo.LastMonthLeagueColor?.Name ?? "-";
            GroupColorHex = common_league_info.LastMonthInfo.LastMonthLeagueColor?.HexCode;
            LeagueType = common_league_info.LastMonthInfo.LastMonthLeagueType;
        }
    }
}
