namespace ClientExtensions.Types.Rights
{
	/// <summary>
	/// Whom a file permission is granted to.
	/// </summary>
	public enum PermissionUnionType
	{
		User,
		Group
	}
}
