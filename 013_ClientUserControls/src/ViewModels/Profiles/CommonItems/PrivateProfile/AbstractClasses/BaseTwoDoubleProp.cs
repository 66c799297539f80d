/*
 * Immutable pair of a current value and a median, set once by the derived class constructor and
 * exposed read-only.
 */
namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.AbstractClasses
{
	public abstract class BaseTwoDoubleProp
	{
		private readonly double current;
		private readonly double median;

		public double Current => current;
		public double Median => median;

		protected BaseTwoDoubleProp(double current, double median)
		{
			this.current = current;
			this.median = median;
		}
	}
}
