namespace ClientExtensions.Types
{
	/// <summary>
	/// A single member, ConfirmProject, which is also the default value 0.
	/// </summary>
	public enum ProjectEmployerPanelType
	{
		ConfirmProject
	}
}
