namespace ClientExtensions.Types
{
	/// <summary>
	/// Project tabs numbered 0 to 3. General, Scheduling and ProjectControlTab alias About, Graph
	/// and ProjectControl.
	/// </summary>
	public enum ProjectTabName
	{
		About,
		Graph,
		ProjectGipTable,
		ProjectControl,
		General = About,
		Scheduling = Graph,
		ProjectControlTab = ProjectControl
	}
}
