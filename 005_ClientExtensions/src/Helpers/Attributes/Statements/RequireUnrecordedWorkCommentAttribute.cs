using System;
using System.ComponentModel.DataAnnotations;
using Extensions.Enums.BackEnd;

namespace ClientExtensions.Helpers.Attributes.Statements
{
	/// <summary>
	/// The comment is required when the statement type, read from the named property, is
	/// unrecorded work; for other types it may stay empty.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RequireUnrecordedWorkCommentAttribute : ValidationAttribute
	{
		public string StatementTypePropertyName { get; }

		public RequireUnrecordedWorkCommentAttribute(string statement_type_property_name)
		{
			StatementTypePropertyName = statement_type_property_name;
		}

		protected override ValidationResult IsValid(object value, ValidationContext validation_context)
		{
			var type_property = validation_context.ObjectType.GetProperty(StatementTypePropertyName)
				?? throw new ArgumentException($"Нет свойства {StatementTypePropertyName}", nameof(StatementTypePropertyName));
			var is_unrecorded_work = type_property.GetValue(validation_context.ObjectInstance) is StatementType type && type == StatementType.UnrecordedWork;
			return !is_unrecorded_work || !string.IsNullOrWhiteSpace(value as string)
				? ValidationResult.Success
				: new ValidationResult(ErrorMessage, new[] { validation_context.MemberName });
		}
	}
}
