using System;
using System.ComponentModel.DataAnnotations;

namespace ClientExtensions.Helpers.Attributes
{
	/// <summary>
	/// Valid when the period from the date in another property to this date covers at most
	/// MaxDays calendar days, first and last included. Missing dates are not checked here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DateRangeAttribute : ValidationAttribute
	{
		public string StartPropertyName { get; }
		public int MaxDays { get; }

		public DateRangeAttribute(string start_property_name, int max_days)
		{
			StartPropertyName = start_property_name;
			MaxDays = max_days;
		}

		protected override ValidationResult IsValid(object value, ValidationContext validation_context)
		{
			var start_property = validation_context.ObjectType.GetProperty(StartPropertyName)
				?? throw new ArgumentException($"Нет свойства {StartPropertyName}", nameof(StartPropertyName));
			if (!(value is DateTime end) || !(start_property.GetValue(validation_context.ObjectInstance) is DateTime start))
				return ValidationResult.Success;
			return (end.Date - start.Date).Days + 1 <= MaxDays
				? ValidationResult.Success
				: new ValidationResult(ErrorMessage, new[] { validation_context.MemberName });
		}
	}
}
