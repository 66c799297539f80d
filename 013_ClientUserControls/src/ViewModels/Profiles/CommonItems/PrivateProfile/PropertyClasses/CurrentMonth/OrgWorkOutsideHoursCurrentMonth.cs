/*
 * Holds two time spans, one measured by time and one by files, each exposed raw and as humanized
 * "ru-RU" text built on every read.
 */
using System;
using ClientUserControls.Helpers.PrivateProfile;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.CurrentMonth
{
	public class OrgWorkOutsideHoursCurrentMonth
	{
		private readonly TimeSpan current_by_time;
		private readonly TimeSpan current_by_files;

		public TimeSpan CurrentByTime => current_by_time;
		public string CurrentByTimeString => current_by_time.HumanizeTimeSpan("один", "1", "ru-RU");
		public TimeSpan CurrentByFile => current_by_files;
		public string CurrentByFileString => current_by_files.HumanizeTimeSpan("один", "1", "ru-RU");

		public OrgWorkOutsideHoursCurrentMonth(TimeSpan current_by_time, TimeSpan current_by_files)
		{
			this.current_by_time = current_by_time;
			this.current_by_files = current_by_files;
		}
	}
}
