using System;
using System.Diagnostics.CodeAnalysis;

namespace Extensions.Attributes
{
	/// <summary>
	/// A marker attribute only; it carries no state and no behaviour.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
	[SuppressMessage("ReSharper", "BadIncrementalOperatorUsage")]
	public sealed class NeedToOptimizeAttribute : Attribute
	{

	}
}
