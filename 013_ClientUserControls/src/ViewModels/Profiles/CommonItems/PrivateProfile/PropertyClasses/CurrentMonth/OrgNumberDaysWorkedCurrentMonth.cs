/*
 * Immutable holder for one double value for the current month, exposed read-only.
 */
namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.CurrentMonth
{
	public class OrgNumberDaysWorkedCurrentMonth
	{
		private readonly double current_day;

		public double CurrentDay => current_day;

		public OrgNumberDaysWorkedCurrentMonth(double current_day)
		{
			this.current_day = current_day;
		}
	}
}
