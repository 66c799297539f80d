/*
 * Holds a double for the current month and a visibility flag passed by the caller, both fixed at
 * construction.
 */
namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.CurrentMonth
{
	public class OrgWorkingTimeUtilizationRateCurrentMonth
	{
		private readonly double current_day;

		public double CurrentDay => current_day;
		public bool IsVisible { get; }

		public OrgWorkingTimeUtilizationRateCurrentMonth(double current_day, bool is_visible)
		{
			this.current_day = current_day;
			IsVisible = is_visible;
		}
	}
}
