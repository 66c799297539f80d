/*
 * Wraps one CommonLeagueInfo together with a position view chosen by LeaguePositionType, so the
 * same league data can be shown as today's, yesterday's, last month's or the month before's
 * standing. The constructor stores the data first and then builds the matching BaseLeaguePosition
 * subclass from it; LeagueLogic creates these with the Current type.
 */
using Extensions.CommonTypes.Analytics;
using Prism.Mvvm;
using System;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League
{
    public class LeagueInfo : BindableBase
    {
        private BaseLeaguePosition league_position;

        public CommonLeagueInfo CommonLeagueInfo { get; private set; }

        public BaseLeaguePosition LeaguePosition
        {
            get
            {
                return league_position;
            }
            private set
            {
                if (league_position == value) return;
                league_position = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Static, so every LeagueInfo shares one value and the most recently constructed instance
        /// decides it for all of them.
        /// </summary>
        public static bool IsLeagueVisible { get; private set; }

        public LeagueInfo(CommonLeagueInfo common_league_info, LeaguePositionType league_position_type, bool is_league_visible)
        {
            // Must be set before GetLeaguePosition runs, since the factory reads the
            // CommonLeagueInfo property rather than the constructor parameter.
            CommonLeagueInfo = common_league_info ?? throw new ArgumentNullException(nameof(common_league_info));
            LeaguePosition = GetLeaguePosition(league_position_type);

            IsLeagueVisible = is_league_visible;
        }

        private BaseLeaguePosition GetLeaguePosition(LeaguePositionType league_position_type)
        {
            // Each case hands the whole CommonLeagueInfo to a subclass that picks its own period
            // fields; a value outside the five cases throws ArgumentOutOfRangeException.
            switch (league_position_type)
            {
                case LeaguePositionType.None:
                    return new NoneLeaguePosition(CommonLeagueInfo);
                case LeaguePositionType.Current:
                    return new CurrentPosition(CommonLeagueInfo);
                case LeaguePositionType.Old:
                    return new OldPosition(CommonLeagueInfo);
                case LeaguePositionType.LastMonth:
                    return new LastMonthPosition(CommonLeagueInfo);
                case LeaguePositionType.BeforeLastMonth:
                    return new BeforeLastMonthPosition(CommonLeagueInfo);
                default:
                    throw new ArgumentOutOfRangeException(nameof(league_position_type), league_position_type, null);
            }
        }
    }
}
