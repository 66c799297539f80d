namespace ClientExtensions.Types
{
	/// <summary>
	/// User presence. Online is 0, so an unset value reads as Online.
	/// </summary>
	public enum IsUserOnlineOrIdleStatusType
	{
		Online,
		Offline,
		Idle
	}
}
