using System;
using System.ComponentModel.DataAnnotations;

namespace ClientExtensions.Helpers.Attributes
{
	/// <summary>
	/// Valid when the date keeps the rule towards the day that lies Months months before today:
	/// with LessThanOrEqualMonths the date is at most Months months old (that day included).
	/// A missing date is not checked here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DateStrictThanMonthsAttribute : ValidationAttribute
	{
		public enum MothsRule
		{
			LessThanOrEqualMonths
		}

		public int Months { get; set; }
		public MothsRule MothsRuleRestriction { get; set; }

		public override bool IsValid(object value)
			=> !(value is DateTime date) || IsValidDate(date);

		protected bool IsValidDate(DateTime date)
		{
			var limit = DateTime.Today.AddMonths(-Months);
			switch (MothsRuleRestriction)
			{
				case MothsRule.LessThanOrEqualMonths: return date.Date >= limit;
				default: return true;
			}
		}
	}

	/// <summary>
	/// The same rule for a date written as text; text that is not a date is left to
	/// StringDateTimeValidation.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class StringDateStrictThanMonthsAttribute : DateStrictThanMonthsAttribute
	{
		public override bool IsValid(object value)
			=> !(value is string text) || !DateTime.TryParse(text, out var date) || IsValidDate(date);
	}
}
