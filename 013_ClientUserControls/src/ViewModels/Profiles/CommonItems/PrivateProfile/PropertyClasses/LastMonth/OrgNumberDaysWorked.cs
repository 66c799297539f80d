/*
 * Stores a current and previous count as doubles and records whether current rose, fell or stayed
 * level.
 */
using System;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public class OrgNumberDaysWorked
    {
        private readonly double current;
        private readonly double old;
        private readonly bool? is_up_position;
        
        public double Current => current;
        public double Old => old;

        public bool? IsUpPosition => is_up_position;

        public OrgNumberDaysWorked(double current, double old)
        {
            this.current = current;
            this.old = old;

            // Values within 1e-12 of each other count as equal and give null, so tiny rounding
            // differences don't register as a change.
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
        }
    }
}
