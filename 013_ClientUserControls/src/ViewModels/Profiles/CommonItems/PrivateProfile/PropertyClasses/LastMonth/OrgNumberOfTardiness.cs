/*
 * Holds current and previous counts, an average time with its text, a median, and two penalty-time
 * lists, all fixed at construction. The direction flag compares only the two counts, and both
 * lists are sorted before being stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientUserControls.Helpers.PrivateProfile;
using Extensions.CommonTypes.Analytics;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public class OrgNumberOfTardiness
    {
        private readonly uint current;
        private readonly uint old;
        private readonly TimeSpan avg;
        /// <summary>
        /// Formatted once in the constructor, unlike the time classes that format on each read.
        /// </summary>
        private readonly string avg_string;
        private readonly double median;
        private readonly bool? is_up_position;

        public uint Current => current;
        public uint Old => old;

        public TimeSpan Avg => avg;
        public string AvgString => avg_string;
        public double Median => median;

        public bool? IsUpPosition => is_up_position;
        
        public CommonPrivateProfileInfo.RPenaltyTime[] PenaltyTimes { get; }
        public CommonPrivateProfileInfo.RPenaltyTime[] OldPenaltyTimes { get; }

        public OrgNumberOfTardiness(uint current, uint old, TimeSpan avg, double median,
            IEnumerable<CommonPrivateProfileInfo.RPenaltyTime> penalty_times,
            IEnumerable<CommonPrivateProfileInfo.RPenaltyTime> old_penalty_times)
        {
            this.current = current;
            this.old = old;
            this.avg = avg;
            avg_string = avg.HumanizeTimeSpan("один", "1", "ru-RU");
            this.median = median;

            // Counts are unsigned and compared exactly: 3 against 5 gives false, 5 against 5 gives
            // null.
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

            // Ordered by DateTime ascending into a new array. A null sequence becomes an empty
            // array, so readers of these properties never get null.
            PenaltyTimes = penalty_times?.OrderBy(time => time.DateTime).ToArray() ?? Array.Empty<CommonPrivateProfileInfo.RPenaltyTime>();
            OldPenaltyTimes = old_penalty_times?.OrderBy(time => time.DateTime).ToArray() ?? Array.Empty<CommonPrivateProfileInfo.RPenaltyTime>();
        }
    }
}
