using System;
using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace ClientExtensions.Helpers.Attributes
{
	/// <summary>
	/// Valid when the value holds Mode towards the value of OtherPropertyName of the same object.
	/// Missing values are not checked here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DateComparisonExAttribute : ValidationAttribute
	{
		public enum ComparisonMode
		{
			LessThanOrEqual
		}

		public string OtherPropertyName { get; set; }
		public ComparisonMode Mode { get; set; }

		protected override ValidationResult IsValid(object value, ValidationContext validation_context)
		{
			var first = GetFirstValue(value, validation_context);
			var other = ReadProperty(validation_context, OtherPropertyName);
			if (first == null || other == null)
				return ValidationResult.Success;
			var result = Comparer.Default.Compare(first, other);
			var valid = Mode == ComparisonMode.LessThanOrEqual ? result <= 0 : true;
			return valid ? ValidationResult.Success : new ValidationResult(ErrorMessage, new[] { validation_context.MemberName });
		}

		protected virtual object GetFirstValue(object value, ValidationContext validation_context) => value;

		protected static object ReadProperty(ValidationContext validation_context, string property_name)
			=> (validation_context.ObjectType.GetProperty(property_name)
				?? throw new ArgumentException($"Нет свойства {property_name}", nameof(property_name)))
				.GetValue(validation_context.ObjectInstance);
	}

	/// <summary>
	/// Compares two other properties, FirstPropertyName and OtherPropertyName, and reports the
	/// result on the property it stands on.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class TwoPropsDateTimeComparisonAttribute : DateComparisonExAttribute
	{
		public string FirstPropertyName { get; set; }

		protected override object GetFirstValue(object value, ValidationContext validation_context)
			=> ReadProperty(validation_context, FirstPropertyName);
	}
}
