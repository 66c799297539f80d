namespace ClientExtensions.Types
{
	/// <summary>
	/// URL kinds numbered 0 to 3. Local equals Path (1).
	/// </summary>
	public enum TaldanexUrlType
	{
		None,
		Path,
		Kit,
		Reply,
		Local = Path
	}
}
