namespace ClientUserControls.AbstractClasses.ProfilesSummaryTable
{
    /// <summary>
    /// Period a summary table of the profiles shows.
    /// </summary>
    public enum SummaryProfilesTableType
    {
        Day,
        LastMonth
    }
}
