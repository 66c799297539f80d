namespace ClientExtensions.Types
{
	/// <summary>
	/// Message filters. All, value 0, is the default.
	/// </summary>
	public enum MessageType
	{
		All,
		Unreaded,
		History
	}
}
