using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace ClientExtensions.Helpers.Attributes
{
	/// <summary>
	/// Valid when the text is a date in the current culture's format.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class StringDateTimeValidationAttribute : ValidationAttribute
	{
		public override bool IsValid(object value)
			=> value is string text && DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out _);
	}
}
