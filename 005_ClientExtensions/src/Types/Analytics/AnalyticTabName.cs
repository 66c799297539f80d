namespace ClientExtensions.Types.Analytics
{
	/// <summary>
	/// Tabs of the analytics page, one per analytics view (ViewName.Element).
	/// </summary>
	public enum AnalyticTabName
	{
		ByMainEngineers,
		ByMonth,
		ProfilesSummaryTable,
		WorkReport,
		ProjectHours,
		LinearGraph
	}
}
