namespace ClientExtensions.Types
{
	/// <summary>
	/// Search state, from opened to closed.
	/// </summary>
	public enum SearchStatus
	{
		None,
		Opened,
		Searching,
		Stoped,
		SearchComplited,
		Closed
	}
}
