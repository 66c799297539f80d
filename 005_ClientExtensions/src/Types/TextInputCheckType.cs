namespace ClientExtensions.Types
{
	/// <summary>
	/// Text input checks. None, value 0, is the default.
	/// </summary>
	public enum TextInputCheckType
	{
		None,
		IsNumbersOnly,
		DoNotAllowForbiddenSymbols
	}
}
