namespace ClientExtensions.AbstractClasses
{
	/// <summary>
	/// The name the start pages use for a navigable view model with validated properties; it is
	/// DefaultValidableBase.
	/// </summary>
	public abstract class NavigationValidationBindableBase : DefaultValidableBase
	{
	}
}
