namespace ClientExtensions.Types
{
	/// <summary>
	/// Connection attempt results numbered 0 to 5. The aliases Success and Successful equal
	/// Connected (1), and Failed equals InvalidUsernameOrPassword (2).
	/// </summary>
	public enum ConnectingResultType
	{
		Undefined,
		Connected,
		InvalidUsernameOrPassword,
		OperationCanceled,
		FatalError,
		MailNotConfirm,
		Success = Connected,
		Successful = Connected,
		Failed = InvalidUsernameOrPassword,
		Cancel = OperationCanceled,
		FatalApplication = FatalError
	}
}
