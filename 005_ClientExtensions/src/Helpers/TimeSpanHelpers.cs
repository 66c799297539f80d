/*
 * Formats a TimeSpan as total hours and minutes without wrapping at 24: one day, 2 hours and 5
 * minutes gives "26:05"; seconds are dropped.
 */
using System;

namespace ClientExtensions.Helpers
{
  public static class TimeSpanHelpers
  {
    public static string Get24HoursFormatting(this TimeSpan time_span)
    {
      var format = "{0:00}:{1:00}";
      var total_hours = time_span.Days * 24 + time_span.Hours;
      return string.Format(format, total_hours, time_span.Minutes);
    }
  }
}
