using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace ClientExtensions.Helpers.Attributes
{
	/// <summary>
	/// Valid when the value, a number or a text holding a whole number, lies between Minimum and
	/// Maximum inclusive. Empty or non-numeric text is invalid.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class NumberRangeAttribute : ValidationAttribute
	{
		public long Minimum { get; }
		public long Maximum { get; }

		public NumberRangeAttribute(long minimum, long maximum)
		{
			Minimum = minimum;
			Maximum = maximum;
		}

		public override bool IsValid(object value)
		{
			long number;
			switch (value)
			{
				case string text:
					if (!long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out number))
						return false;
					break;
				case IConvertible convertible when !(value is bool):
					try { number = convertible.ToInt64(CultureInfo.CurrentCulture); }
					catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException) { return false; }
					break;
				default:
					return false;
			}
			return number >= Minimum && number <= Maximum;
		}
	}
}
