/*
 * Holds current, previous, average and median time spans, each with a humanized string, plus two
 * penalty-time arrays. The constructor copies the inputs and sets a flag: null when current equals
 * previous, true when it is longer, false when shorter.
 */
using Extensions.CommonTypes.Analytics;
using Humanizer;
using System;
using ClientUserControls.Helpers.PrivateProfile;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public sealed class OrgTimeForFun
    {
        private readonly TimeSpan current;
        private readonly TimeSpan old;
        private readonly TimeSpan avg;
        private readonly TimeSpan median;
        private readonly bool? is_up_position;
        
        public TimeSpan Current => current;
        /// <summary>
        /// Each string is recomputed from its span by HumanizeTimeSpan whenever it is read; nothing
        /// is cached.
        /// </summary>
        public string CurrentString => current.HumanizeTimeSpan("один", "1", "ru-RU");
        
        public TimeSpan Old => old;
        public string OldString => old.HumanizeTimeSpan("один", "1", "ru-RU");
        
        public TimeSpan Avg => avg;
        public string AvgString => avg.HumanizeTimeSpan("один", "1", "ru-RU");

        public TimeSpan Median => median;
        public string MedianString => median.HumanizeTimeSpan("один", "1", "ru-RU");

        public bool? IsUpPosition => is_up_position;

        public CommonPrivateProfileInfo.RPenaltyTime[] PenaltyTimes { get; }
        public CommonPrivateProfileInfo.RPenaltyTime[] OldPenaltyTimes { get; }

        public OrgTimeForFun
        (
            TimeSpan current,
            TimeSpan old,
            TimeSpan avg,
            TimeSpan median,
            CommonPrivateProfileInfo.RPenaltyTime[] penalty_times,
            CommonPrivateProfileInfo.RPenaltyTime[] old_penalty_times
        )
        {
            this.current = current;
            this.old = old;
            this.avg = avg;
            this.median = median;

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

            // The arrays are kept as passed, with no sorting and no null substitution. Order and
            // nullness come from the caller, and the caller's later changes to the array elements
            // show through.
            PenaltyTimes = penalty_times;
            OldPenaltyTimes = old_penalty_times;
        }
    }
}
