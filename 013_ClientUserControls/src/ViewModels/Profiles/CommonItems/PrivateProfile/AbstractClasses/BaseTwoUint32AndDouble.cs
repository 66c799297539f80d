/*
 * Immutable base for a count, its previous value and a percent, with the direction of change
 * derived in the constructor.
 */
namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.AbstractClasses
{
	public abstract class BaseTwoUint32AndDouble
	{
		private readonly uint current;
		private readonly uint old;
		private readonly double percent;
		private readonly bool? is_up_position;

		public uint Current => current;
		public uint Old => old;
		public double Percent => percent;
		public bool? IsUpPosition => is_up_position;

		protected BaseTwoUint32AndDouble(uint current, uint old, double percent)
		{
			this.current = current;
			this.old = old;
			this.percent = percent;
			// Example: current 7 and old 5 give true, 5 and 7 give false, and equal values give
			// null. The percent is stored as passed, not computed.
			if (current == old) is_up_position = null;
			else if (current > old) is_up_position = true;
			else is_up_position = false;
		}
	}
}
