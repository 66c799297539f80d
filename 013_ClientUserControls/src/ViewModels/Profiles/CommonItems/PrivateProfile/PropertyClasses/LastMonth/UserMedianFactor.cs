/*
 * Holds a user's medians for the current and last month and three factors. It exposes each factor
 * multiplied by each median.
 */
namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
	public class UserMedianFactor
	{
		public double UserMedianCurrentMonth { get; }
		public double UserMedianLastMonth { get; }
		public double FactorTardiness { get; }
		/// <summary>
		/// The products are recomputed on every read. For example, a last-month median of 1000 and
		/// a factor of 0.5 give 500.
		/// </summary>
		public double CalculatedFactorTardinessLastMonth => UserMedianLastMonth * FactorTardiness;
		public double CalculatedFactorTardinessCurrentMonth => UserMedianCurrentMonth * FactorTardiness;
		public double FactorTimeForFun { get; }
		public double CalculatedFactorTimeForFunLastMonth => UserMedianLastMonth * FactorTimeForFun;
		public double CalculatedFactorTimeForFunCurrentMonth => UserMedianCurrentMonth * FactorTimeForFun;
		/// <summary>
		/// The bonus is applied to the medians in the same way as the two factors above, and is
		/// never added to them.
		/// </summary>
		public double BusinessTripBonus { get; }
		public double CalculatedBusinessTripBonusLastMonth => UserMedianLastMonth * BusinessTripBonus;
		public double CalculatedBusinessTripBonusCurrentMonth => UserMedianCurrentMonth * BusinessTripBonus;

		public UserMedianFactor(double user_median_current_month, double user_median_last_month, double factor_tardiness,
			double factor_time_for_fun, double business_trip_bonus)
		{
			UserMedianCurrentMonth = user_median_current_month;
			UserMedianLastMonth = user_median_last_month;
			FactorTardiness = factor_tardiness;
			FactorTimeForFun = factor_time_for_fun;
			BusinessTripBonus = business_trip_bonus;
		}
	}
}
