namespace ClientExtensions.Types.Profiles
{
	/// <summary>
	/// Tabs and sections of the profile page that navigation can open.
	/// </summary>
	public enum ProfileTabName
	{
		General,
		Profile,
		PrivateProfile,
		Analytics_PrivateProfile,
		Applications,
		Statements,
		SecondInfo,
		InfoTab,
		ContactsTab,
		StatementTab
	}
}
