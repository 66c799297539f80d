using System;

namespace ClientExtensions.Helpers
{
	public static class DateTimeHelpers
	{
		/// <summary>
		/// The same day at the given time of day, keeping the date's kind.
		/// </summary>
		public static DateTime ChangeTime(DateTime date_time, int hours, int minutes, int seconds, int milliseconds = 0)
			=> new DateTime(date_time.Year, date_time.Month, date_time.Day, hours, minutes, seconds, milliseconds, date_time.Kind);

		/// <summary>
		/// A date built from the given parts, keeping the kind of the given date.
		/// </summary>
		public static DateTime ChangeDateTime(DateTime date_time, int year, int month, int day, int hours, int minutes, int seconds, int milliseconds)
			=> new DateTime(year, month, day, hours, minutes, seconds, milliseconds, date_time.Kind);
	}
}
