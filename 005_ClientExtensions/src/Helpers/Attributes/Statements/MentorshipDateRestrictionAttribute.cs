using System;
using System.ComponentModel.DataAnnotations;

namespace ClientExtensions.Helpers.Attributes.Statements
{
	/// <summary>
	/// End date of a mentorship statement: at least the last day of the start date's month and at
	/// most 100 days after the start date. Missing dates are not checked here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class MentorshipDateRestrictionAttribute : ValidationAttribute
	{
		public const int MaxDays = 100;

		public string StartPropertyName { get; }

		public MentorshipDateRestrictionAttribute(string start_property_name)
		{
			StartPropertyName = start_property_name;
		}

		protected override ValidationResult IsValid(object value, ValidationContext validation_context)
		{
			var start_property = validation_context.ObjectType.GetProperty(StartPropertyName)
				?? throw new ArgumentException($"Нет свойства {StartPropertyName}", nameof(StartPropertyName));
			if (!(value is DateTime end) || !(start_property.GetValue(validation_context.ObjectInstance) is DateTime start))
				return ValidationResult.Success;
			var last_day_of_month = new DateTime(start.Year, start.Month, DateTime.DaysInMonth(start.Year, start.Month));
			return end.Date >= last_day_of_month && end.Date <= start.Date.AddDays(MaxDays)
				? ValidationResult.Success
				: new ValidationResult(ErrorMessage, new[] { validation_context.MemberName });
		}
	}
}
