using System;
using System.ComponentModel.DataAnnotations;
using ClientExtensions.Types;

namespace ClientExtensions.Helpers.Attributes
{
	/// <summary>
	/// Valid when the date holds the given relation to a fixed moment given in ticks; 0 ticks
	/// stands for the current moment. An empty date is not checked here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class DateComparisonTicksAttribute : ValidationAttribute
	{
		public long Ticks { get; }
		public ComparisonType Comparison { get; }

		public DateComparisonTicksAttribute(long ticks, ComparisonType comparison)
		{
			Ticks = ticks;
			Comparison = comparison;
		}

		public override bool IsValid(object value)
		{
			if (!(value is DateTime date))
				return true;
			var limit = Ticks == 0 ? DateTime.Now : new DateTime(Ticks);
			return DateComparisonAttribute.Compare(date.CompareTo(limit), Comparison);
		}
	}
}
