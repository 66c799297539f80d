using System;

namespace ClientUserControls.Helpers
{
    /// <summary>
    /// A span of calendar days between two dates; the time of day is ignored.
    /// </summary>
    public readonly struct DateTimeRange
    {
        public DateTime Start { get; }
        public DateTime End { get; }

        public DateTimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// Days left from the start day to the end day (0 when both fall on the same day).
        /// </summary>
        public int GetDaysToEndDate() => (End.Date - Start.Date).Days;

        /// <summary>
        /// Days the range covers, counting both the start and the end day.
        /// </summary>
        public int GetDaysInRange() => GetDaysToEndDate() + 1;
    }
}
