/*
 * Placeholder standing that ignores the CommonLeagueInfo it receives: both places are 0 shown as
 * "-", there is no direction, difference or total, and the league type is None, so both comparers
 * place it last. GroupColorHex is not set and stays null.
 */
using ClientExtensions;
using Extensions.CommonTypes.Analytics;
using System.Globalization;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions
{
    public class NoneLeaguePosition : BaseLeaguePosition
    {
        public NoneLeaguePosition(CommonLeagueInfo common_league_info) : base(common_league_info)
        {
        }

        private protected override void SetupLeagueInfo(CommonLeagueInfo common_league_info)
        {
            CurrentPosition = new CurrentLeaguePosition(0, "-".ToString(CultureInfo.CurrentCulture));

            OldPosition = new TwoPropClass<ushort, string>(0, "-".ToString(CultureInfo.CurrentCulture));
            TotalNumber = 0;
            IsUpPosition = null;
            PlaceDifference = 0;
            
            Name = GetLeagueName(CommonLeagueInfo.ELeagueType.None); //-
            LeagueType = CommonLeagueInfo.ELeagueType.None;
        }
    }
}
