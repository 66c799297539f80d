/*
 * Holds current, previous and median time spans with their text forms, plus a flag comparing
 * current against previous by exact equality.
 */
using Humanizer;
using System;
using ClientUserControls.Helpers.PrivateProfile;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public sealed class OrgTimeAwayFromWork
    {
        private readonly TimeSpan current;
        private readonly TimeSpan old;
        private readonly TimeSpan median;
        private readonly bool? is_up_position;
        
        /// <summary>
        /// Private, so outside code sees the current and median values only through their humanized
        /// strings, while Old is exposed both ways.
        /// </summary>
        private TimeSpan Current => current;
        public string CurrentString => current.HumanizeTimeSpan("один", "1", "ru-RU");
        
        public TimeSpan Old => old;
        public string OldString => old.HumanizeTimeSpan("один", "1", "ru-RU");

        private TimeSpan Median => median;
        public string MedianString => median.HumanizeTimeSpan("один", "1", "ru-RU");

        public bool? IsUpPosition => is_up_position;

        public OrgTimeAwayFromWork(TimeSpan current, TimeSpan old, TimeSpan median)
        {
            this.current = current;
            this.old = old;
            this.median = median;

            // Median takes no part in the comparison; a longer current span gives true.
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
