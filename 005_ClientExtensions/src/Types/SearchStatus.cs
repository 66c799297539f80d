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
		Closed,
		Idle,
		NothingFound,
		OPENED = Opened,
		SEARCHING = Searching,
		Search = Searching,
		STOPPED = Stoped,
		Stop = Stoped,
		DONE = SearchComplited,
		Done = SearchComplited,
		CLOSED = Closed
	}
}
