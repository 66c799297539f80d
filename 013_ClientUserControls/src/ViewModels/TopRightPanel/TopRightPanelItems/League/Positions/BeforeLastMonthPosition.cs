/*
 * Shows the standing from the month before last, the oldest period available, so it has no earlier
 * place to compare against: the old place is fixed at 0, the total at 0, and the place difference
 * keeps its default of 0.
 */
using Extensions.CommonTypes.Analytics;
using System.Globalization;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions
{
    public class BeforeLastMonthPosition:BaseLeaguePosition
    {
        public BeforeLastMonthPosition(CommonLeagueInfo common_league_info) : base(common_league_info)
        {
        }

        private protected override void SetupLeagueInfo(CommonLeagueInfo common_league_info)
        {
            CurrentPosition = new CurrentLeaguePosition(
                common_league_info.BeforeLastMonth.BeforeLastMonthPosition,
                common_league_info.BeforeLastMonth.BeforeLastMonthPosition == 0 ? "-".ToString(CultureInfo.CurrentCulture)
                : common_league_info.BeforeLastMonth.BeforeLastMonthPosition.ToString(CultureInfo.CurrentCulture));

            OldPosition = new ClientExtensions.TwoPropClass<ushort, string>(0, 0.ToString(CultureInfo.CurrentCulture));
            TotalNumber = 0;
            // Both arguments are the same place, so GetIsUpPosition always returns null here and
            // no direction is reported.
            IsUpPosition = GetIsUpPosition(common_league_info.BeforeLastMonth.BeforeLastMonthPosition,
                common_league_info.BeforeLastMonth.BeforeLastMonthPosition);

            // A missing league colour leaves Name as "-" and GroupColorHex null.
            Name = common_league_info.BeforeLastMonth.BeforeLastMonthLeagueColor?.Name ?? "-";
            GroupColorHex = common_league_info.BeforeLastMonth.BeforeLastMonthLeagueColor?.HexCode;
            LeagueType = common_league_info.BeforeLastMonth.BeforeLastMonthLeagueType;
        }
    }
}
