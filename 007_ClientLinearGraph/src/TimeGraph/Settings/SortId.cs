namespace ClientLinearGraph.TimeGraph.Settings
{
    /// <summary>
    /// Sort fields of the graph's rows (values 1 to 6, as SettingsViewModel lists them); any other
    /// value keeps the default order by id.
    /// </summary>
    public enum SortId
    {
        Name = 1,
        StartPlanDate,
        StartFactDate,
        EndPlanDate,
        EndFactDate,
        CreationDate
    }
}
