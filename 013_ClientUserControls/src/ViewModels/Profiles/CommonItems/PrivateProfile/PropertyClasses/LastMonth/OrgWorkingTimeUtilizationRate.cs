/*
 * Stores a current and previous rate and a visibility switch, and records whether the rate rose,
 * fell or held.
 */
using System;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public class OrgWorkingTimeUtilizationRate
    {
        private readonly double current;
        private readonly double old;
        private readonly bool? is_up_position;

        public double Current => current;
        public double Old => old;

        public bool? IsUpPosition => is_up_position;

        /// <summary>
        /// Taken as given; it has no effect on the stored values or on the comparison.
        /// </summary>
        public bool IsVisible { get; }
        
        public OrgWorkingTimeUtilizationRate(double current, double old, bool is_visible)
        {
            this.current = current;
            this.old = old;

            // Differences below 1e-12 are treated as no change, giving null.
            if (Math.Abs(current - old) < 0.000000000001)
            {
                is_up_position = null;
            }
            else if (current > old)
            {
                is_up_position = true;
            }
            else
            {
                is_up_position = false;
            }

            IsVisible = is_visible;
        }
    }
}
