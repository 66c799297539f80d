namespace ClientExtensions.Types
{
	/// <summary>
	/// Connection lifecycle states. Undefined, value 0, is the default.
	/// </summary>
	public enum ConnectionState
	{
		Undefined,
		Connecting,
		Connected,
		Disconnected,
		Closing,
		Closed,
		ConnectionLost
	}
}
