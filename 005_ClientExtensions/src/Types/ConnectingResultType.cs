namespace ClientExtensions.Types
{
	/// <summary>
	/// Login result used to set the connection state.
	/// </summary>
	public enum ConnectingResultType
	{
		Undefined,
		Connected,
		InvalidUsernameOrPassword,
		OperationCanceled,
		FatalError
	}
}
