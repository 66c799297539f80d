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
		OPENED = Opened,
		SEARCHING = Searching,
		STOPPED = Stoped,
		DONE = SearchComplited,
		CLOSED = Closed,
		// The files list's names: each meets the raised status whose handling fits it (results
		// come as DONE and are listed under NothingFound; STOPPED reopens the folder under Done).
		Idle = Opened,
		Search = Searching,
		Done = Stoped,
		NothingFound = SearchComplited,
		Stop = Closed
	}
}
