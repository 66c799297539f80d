namespace ClientExtensions.Types
{
	/// <summary>
	/// A single member, UrlRequestNavigate, which is also the default value 0.
	/// </summary>
	public enum MessageItemStateType
	{
		UrlRequestNavigate
	}
}
