namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions
{
    /// <summary>
    /// Which period of a league record a position view shows. The summary tables name their
    /// states after the league outcome; those names stand for the period they show: a day table
    /// shows today's place, a last-month table last month's place, or none when not ranked.
    /// </summary>
    public enum LeaguePositionType
    {
        None,
        Current,
        Old,
        LastMonth,
        BeforeLastMonth,
        Successful = Current,
        Unsuccessful = Current,
        NotRanking = None,
        NoChange = LastMonth
    }
}
