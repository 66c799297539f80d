namespace ClientExtensions.Types
{
	/// <summary>
	/// Scroll directions. Up aliases Top (1), and Backward aliases Bottom (2).
	/// </summary>
	public enum ScrollDirection
	{
		None,
		Top,
		Bottom,
		Left,
		Right,
		Up = Top,
		Backward = Bottom
	}
}
