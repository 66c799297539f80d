/*
 * Holds current, average and median time spans with humanized "ru-RU" text, plus the penalty-time
 * records.
 */
using System;
using ClientUserControls.Helpers.PrivateProfile;
using Extensions.CommonTypes.Analytics;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.CurrentMonth
{
	public class OrgTimeForFunCurrentMonth
	{
		private readonly TimeSpan current;
		private readonly TimeSpan avg;
		private readonly TimeSpan median;
		public TimeSpan Current => current;
		public string CurrentString => current.HumanizeTimeSpan("один", "1", "ru-RU");
		public TimeSpan Avg => avg;
		public string AvgString => avg.HumanizeTimeSpan("один", "1", "ru-RU");
		public TimeSpan Median => median;
		public string MedianString => median.HumanizeTimeSpan("один", "1", "ru-RU");
		public CommonPrivateProfileInfo.RPenaltyTime[] PenaltyTimes { get; }

		public OrgTimeForFunCurrentMonth(TimeSpan current, TimeSpan avg, TimeSpan median,
			CommonPrivateProfileInfo.RPenaltyTime[] penalty_time)
		{
			this.current = current;
			this.avg = avg;
			this.median = median;
			// Unlike the tardiness class, a null array is stored as null, so callers must check
			// before enumerating.
			PenaltyTimes = penalty_time;
		}
	}
}
