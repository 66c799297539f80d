using System;
using System.Diagnostics.CodeAnalysis;

namespace Extensions.Attributes
{
	/// <summary>
	/// A marker for methods; it holds no data.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[SuppressMessage("ReSharper", "BadIncrementalOperatorUsage")]
	public sealed class AlreadyLoggedAttribute : Attribute
	{

	}
}
