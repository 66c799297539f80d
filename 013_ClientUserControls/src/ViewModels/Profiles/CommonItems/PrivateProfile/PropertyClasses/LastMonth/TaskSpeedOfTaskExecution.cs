/*
 * Holds current and previous durations and flags the change between them.
 */
using System;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public class TaskSpeedOfTaskExecution
    {
        private readonly TimeSpan current;
        private readonly TimeSpan old;
        private readonly bool? is_up_position;

        public TimeSpan Current => current;
        public TimeSpan Old => old;

        public bool? IsUpPosition => is_up_position;
        
        public TaskSpeedOfTaskExecution(TimeSpan current, TimeSpan old)
        {
            this.current = current;
            this.old = old;

            // Exact comparison: equal spans give null, a longer current span gives true and a
            // shorter one false. For example, 3h against 2h gives true.
            if (current == old)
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
