namespace ClientExtensions.Types
{
	/// <summary>
	/// Kinds of selectable entries. User, value 0, is the default.
	/// </summary>
	public enum SelectableType
	{
		User,
		Project,
		Department,
		PermissionUnionUser,
		PermissionUnionGroup
	}
}
