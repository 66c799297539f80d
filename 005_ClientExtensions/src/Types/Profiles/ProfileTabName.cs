namespace ClientExtensions.Types.Profiles
{
	/// <summary>
	/// Tabs of the profile page that navigation can open: the general tab, the private (analytics)
	/// profile and the statements; the other names are the callers' names for the same tabs.
	/// </summary>
	public enum ProfileTabName
	{
		General,
		Profile = General,
		PrivateProfile,
		Analytics_PrivateProfile = PrivateProfile,
		Applications,
		Statements = Applications,
		SecondInfo = General,
		InfoTab = General,
		ContactsTab = General,
		StatementTab = Applications
	}
}
