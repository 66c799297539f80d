namespace ClientExtensions.Types
{
	/// <summary>
	/// Project user roles. None, value 0, is the default.
	/// </summary>
	public enum ProjectControlUserType
	{
		None,
		Matching,
		Executor,
		Responsible
	}
}
