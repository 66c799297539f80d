using System;
using System.ComponentModel.DataAnnotations;
using ClientExtensions.Types;

namespace ClientExtensions.Helpers
{
	/// <summary>
	/// Valid when the date holds the given relation to the date in another property of the same
	/// object (value OP other). With compare_date_only only the calendar days are compared. A
	/// missing date on either side is not checked here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class DateComparisonAttribute : ValidationAttribute
	{
		public string OtherPropertyName { get; }
		public ComparisonType Comparison { get; }
		public bool CompareDateOnly { get; }

		public DateComparisonAttribute(string other_property_name, ComparisonType comparison, bool compare_date_only)
		{
			OtherPropertyName = other_property_name;
			Comparison = comparison;
			CompareDateOnly = compare_date_only;
		}

		protected override ValidationResult IsValid(object value, ValidationContext validation_context)
		{
			var other_property = validation_context.ObjectType.GetProperty(OtherPropertyName)
				?? throw new ArgumentException($"Нет свойства {OtherPropertyName}", nameof(OtherPropertyName));
			if (!(value is DateTime date) || !(other_property.GetValue(validation_context.ObjectInstance) is DateTime other))
				return ValidationResult.Success;
			if (CompareDateOnly)
			{
				date = date.Date;
				other = other.Date;
			}
			return Compare(date.CompareTo(other), Comparison)
				? ValidationResult.Success
				: new ValidationResult(ErrorMessage, new[] { validation_context.MemberName });
		}

		/// <summary>
		/// Whether a CompareTo result satisfies the comparison; None accepts everything.
		/// </summary>
		internal static bool Compare(int compare_result, ComparisonType comparison)
		{
			switch (comparison)
			{
				case ComparisonType.LessThan: return compare_result < 0;
				case ComparisonType.LessThanEqual: return compare_result <= 0;
				case ComparisonType.GreaterThan: return compare_result > 0;
				case ComparisonType.GreaterThanEqual: return compare_result >= 0;
				default: return true;
			}
		}
	}
}
