/*
 * Holds a count, an average time span with humanized text, a median and the penalty-time records
 * for the current month.
 */
using System;
using ClientUserControls.Helpers.PrivateProfile;
using Extensions.CommonTypes.Analytics;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.CurrentMonth
{
	public class OrgNumberOfTardinessCurrentMonth
	{
		private readonly uint current;
		private readonly TimeSpan avg;
		private readonly double median;
		public uint Current => current;
		public TimeSpan Avg => avg;
		public string AvgString => avg.HumanizeTimeSpan("один", "1", "ru-RU");
		public double Median => median;
		public CommonPrivateProfileInfo.RPenaltyTime[] PenaltyTimes { get; }

		public OrgNumberOfTardinessCurrentMonth(uint current, TimeSpan avg, double median, CommonPrivateProfileInfo.RPenaltyTime[] penalty_times)
		{
			this.current = current;
			this.avg = avg;
			this.median = median;
			// A null array becomes an empty one, so code reading PenaltyTimes can enumerate it
			// without a null check.
			PenaltyTimes = penalty_times ?? Array.Empty<CommonPrivateProfileInfo.RPenaltyTime>();
		}
	}
}
