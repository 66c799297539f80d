/*
 * Describes one employee line of a bonus report; its properties can be set only during object
 * initialization, and the class also carries a shared table of monthly bonus amounts.
 */
namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.Reports
{
	public class BonusEmployee
	{
		public int Position
		{
			get;
			init;
		}


		public string FullName
		{
			get;
			init;
		}


		public string PersonnelNumber
		{
			get;
			init;
		}


		public double Contribution
		{
			get;
			init;
		}


		public decimal Bonus
		{
			get;
			init;
		}

		/// <summary>
		/// Holds 50 amounts in strictly descending order, from 14000 down to 400; readonly fixes
		/// only the array reference, so its elements can still be changed.
		/// </summary>
		public static readonly int[] MonthBonuses = new int[]
		{
			14000,
			13500,
			13000,
			12500,
			12000,
			11600,
			11200,
			10800,
			10400,
			10000,
			9600,
			9200,
			8800,
			8400,
			8000,
			7600,
			7200,
			6800,
			6500,
			6200,
			5900,
			5600,
			5300,
			5000,
			4700,
			4400,
			4200,
			4000,
			3800,
			3600,
			3400,
			3200,
			3000,
			2800,
			2600,
			2400,
			2200,
			2000,
			1800,
			1600,
			1500,
			1400,
			1300,
			1200,
			1100,
			1000,
			900,
			800,
			600,
			400
        };
	}
}
