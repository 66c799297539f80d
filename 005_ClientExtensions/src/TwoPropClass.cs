namespace ClientExtensions
{
	/// <summary>
	/// A pair of values shown together, such as a value's text and the value itself.
	/// </summary>
	public class TwoPropClass<T1, T2>
	{
		public T1 PropOne { get; }
		public T2 PropTwo { get; }

		public TwoPropClass(T1 prop_one, T2 prop_two)
		{
			PropOne = prop_one;
			PropTwo = prop_two;
		}

		public override string ToString() => $"{PropOne}";
	}

	/// <summary>
	/// A pair of values with whether it is to be shown.
	/// </summary>
	public class TwoPropVisibilityClass<T1, T2> : TwoPropClass<T1, T2>
	{
		public bool IsVisible { get; }

		public TwoPropVisibilityClass(T1 prop_one, T2 prop_two, bool is_visible) : base(prop_one, prop_two)
		{
			IsVisible = is_visible;
		}
	}
}
