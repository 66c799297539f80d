/*
 * Holds a current and a median time span. Only their humanized "ru-RU" text is public.
 */
using System;
using ClientUserControls.Helpers.PrivateProfile;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.CurrentMonth
{
	public class OrgTimeAwayFromWorkCurrentMonth
	{
		private readonly TimeSpan current;
		private readonly TimeSpan median;

		/// <summary>
		/// The raw spans are private, so bindings can reach only the string forms.
		/// </summary>
		private TimeSpan Current => current;
		public string CurrentString => Current.HumanizeTimeSpan("один", "1", "ru-RU");
		private TimeSpan Median => median;
		public string MedianString => Median.HumanizeTimeSpan("один", "1", "ru-RU");

		public OrgTimeAwayFromWorkCurrentMonth(TimeSpan current, TimeSpan median)
		{
			this.current = current;
			this.median = median;
		}
	}
}
