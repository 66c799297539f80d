namespace ClientExtensions.Types
{
	/// <summary>
	/// Parts of the employer panel. None, value 0, is the default.
	/// </summary>
	public enum EmployerPanelPartName
	{
		None,
		ConfirmCreate,
		ConfirmOpen,
		ConfirmEditMember,
		ConfirmEditStages
	}
}
