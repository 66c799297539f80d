namespace ClientExtensions.Types
{
	/// <summary>
	/// Project kit kinds. None, value 0, is the default.
	/// </summary>
	public enum ProjectControlKitType
	{
		None,
		Kit,
		Empty,
		Change,
		Documentation
	}
}
