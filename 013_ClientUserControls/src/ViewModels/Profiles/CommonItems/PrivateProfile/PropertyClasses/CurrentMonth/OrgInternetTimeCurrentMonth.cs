/*
 * Holds current, average and median time spans for the month. Each one is also exposed as text
 * built by HumanizeTimeSpan with the "ru-RU" culture. The text is rebuilt on every read rather
 * than cached.
 */
using System;
using ClientUserControls.Helpers.PrivateProfile;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.CurrentMonth
{
	public class OrgInternetTimeCurrentMonth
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

		public OrgInternetTimeCurrentMonth(TimeSpan current, TimeSpan avg, TimeSpan median)
		{
			this.current = current;
			this.avg = avg;
			this.median = median;
		}
	}
}
