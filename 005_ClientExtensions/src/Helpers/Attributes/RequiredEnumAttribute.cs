using System;
using System.ComponentModel.DataAnnotations;

namespace ClientExtensions.Helpers.Attributes
{
	/// <summary>
	/// Valid when an enum value has been chosen: not empty, not the zero (unset) value and one of
	/// the enum's defined values.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RequiredEnumAttribute : ValidationAttribute
	{
		public override bool IsValid(object value)
			=> value is Enum enum_value
			   && Convert.ToInt64(enum_value) != 0
			   && Enum.IsDefined(enum_value.GetType(), enum_value);
	}
}
