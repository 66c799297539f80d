/*
 * Tracks two separate measures, one by time and one by files, each with a current and a previous
 * span. Every span has a humanized string computed on read. Each measure gets its own direction
 * flag, so the two can disagree.
 */
using Humanizer;
using System;
using ClientUserControls.Helpers.PrivateProfile;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public sealed class OrgWorkOutsideHours
    {
        private readonly TimeSpan current_by_time;
        private readonly TimeSpan old_by_time;
        private readonly TimeSpan current_by_files;
        private readonly TimeSpan old_by_files;
        private readonly bool? is_up_position_by_time;
        private readonly bool? is_up_position_by_files;
        
        public TimeSpan CurrentByTime => current_by_time;
        /// <summary>
        /// Humanized text for the by-time current span, recomputed on each read with the same fixed
        /// helper arguments as the other strings.
        /// </summary>
        public string CurrentByTimeString => current_by_time.HumanizeTimeSpan("один", "1", "ru-RU");
        
        public TimeSpan OldByTime => old_by_time;
        public string OldByTimeString => old_by_time.HumanizeTimeSpan("один", "1", "ru-RU");
        
        public TimeSpan CurrentByFile => current_by_files;
        public string CurrentByFileString => current_by_files.HumanizeTimeSpan("один", "1", "ru-RU");
        
        public TimeSpan OldByFile => old_by_files;
        public string OldByFileString => old_by_files.HumanizeTimeSpan("один", "1", "ru-RU");

        /// <summary>
        /// The two flags are independent. For example, by-time 2h against 1h gives true while
        /// by-files 30m against 45m gives false.
        /// </summary>
        public bool? IsUpPositionByTime => is_up_position_by_time;
        public bool? IsUpPositionByFiles => is_up_position_by_files;

        public OrgWorkOutsideHours(TimeSpan current_by_time, TimeSpan old_by_time, TimeSpan current_by_files, TimeSpan old_by_files)
        {
            this.current_by_time = current_by_time;
            this.old_by_time = old_by_time;
            this.current_by_files = current_by_files;
            this.old_by_files = old_by_files;

            // Exact TimeSpan comparison, tick for tick: even a one-tick difference yields true or
            // false rather than null.
            if (current_by_time == old_by_time)
            {
                is_up_position_by_time = null;
            }
            else if (current_by_time > old_by_time)
            {
                is_up_position_by_time = true;
            }
            else
            {
                is_up_position_by_time = false;
            }
            
            // The same rule applied only to the by-files pair; it does not look at the by-time
            // result.
            if (current_by_files == old_by_files)
            {
                is_up_position_by_files = null;
            }
            else if (current_by_files > old_by_files)
            {
                is_up_position_by_files = true;
            }
            else
            {
                is_up_position_by_files = false;
            }
        }
    }
}
