/*
 * Holds current, previous, average and median time spans for one metric, each also exposed as
 * text, plus a flag comparing current with previous.
 */
using Humanizer;
using System;
using ClientUserControls.Helpers.PrivateProfile;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public sealed class OrgInternetTime
    {
        private readonly TimeSpan current;
        private readonly TimeSpan old;
        private readonly TimeSpan avg;
        private readonly TimeSpan median;
        private readonly bool? is_up_position;
        
        public TimeSpan Current => current;
        /// <summary>
        /// Text is produced by the HumanizeTimeSpan helper on every read, with the same fixed
        /// arguments for all four spans.
        /// </summary>
        public string CurrentString => current.HumanizeTimeSpan("один", "1", "ru-RU");
        
        public TimeSpan Old => old;
        public string OldString => old.HumanizeTimeSpan("один", "1", "ru-RU");
        
        public TimeSpan Avg => avg;
        public string AvgString => avg.HumanizeTimeSpan("один", "1", "ru-RU");

        public TimeSpan Median => median;
        public string MedianString => median.HumanizeTimeSpan("один", "1", "ru-RU");

        public bool? IsUpPosition => is_up_position;

        public OrgInternetTime(TimeSpan current, TimeSpan old, TimeSpan avg, TimeSpan median)
        {
            this.current = current;
            this.old = old;
            this.avg = avg;
            this.median = median;

            // Exact comparison: null when equal, true when current is longer, false when shorter.
            // Average and median play no part.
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
