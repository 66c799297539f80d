/*
 * A single overwork period, From to To, with its display text, duration and humanized duration all
 * worked out once in the constructor through OverworkStatementData and the TimeSpan helper. Every
 * setter is private and none is called, so an instance stays fixed after creation. The static
 * helpers add up the Total of a set of periods and format the sum as Russian-language text.
 */
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ClientUserControls.ViewModels.Dialog.Applications
{
    public sealed class OverworkDay : BindableBase
    {
        private DateTime from;
        private DateTime to;
        private TimeSpan total;
        private string total_string;
        private string to_display_string;
        public DateTime From
        {
            get => from;
            private set
            {
                if (from == value)
                    return;

                from = value;
                RaisePropertyChanged(nameof(From));
            }
        }

        public DateTime To
        {
            get => to;
            private set
            {
                if (to == value)
                    return;

                to = value;
                RaisePropertyChanged(nameof(To));
            }
        }

        public string ToDisplayString
        {
            get => to_display_string;
            private set
            {
                if (to_display_string == value)
                    return;

                to_display_string = value;
                RaisePropertyChanged(nameof(ToDisplayString));
            }
        }

        public TimeSpan Total
        {
            get => total;
            private set
            {
                if (total == value)
                    return;

                total = value;
                RaisePropertyChanged(nameof(Total));
            }
        }

        public string TotalString
        {
            get => total_string;
            private set
            {
                if (total_string == value)
                    return;

                total_string = value;
                RaisePropertyChanged(nameof(TotalString));
            }
        }

        /// <summary>
        /// Fields are set directly, so no change notifications are raised during construction.
        /// </summary>
        public OverworkDay(DateTime from, DateTime to)
        {
            this.from = from;
            this.to = to;
            this.to_display_string = OverworkStatementData.Get24HoursToFormatting(from, to);
            // Total comes from OverworkStatementData, not from a plain to − from subtraction.
            this.total = OverworkStatementData.GetSumOfOverworkHours(from, to);
            this.total_string = Helpers.PrivateProfile.TimeSpanHelper.HumanizeTimeSpan(total, "один", "1", "ru-RU");
        }

        public static TimeSpan CalculateTotalOverWork(IEnumerable<OverworkDay> overwork_days)
        {
            // Starts from zero and adds each Total, so an empty sequence gives TimeSpan.Zero; days
            // of 2:30 and 1:00 give 3:30.
            TimeSpan total_overwork_time = overwork_days.Aggregate(new TimeSpan(), (current, overwork_day) => current + overwork_day.Total);
            return total_overwork_time;
        }

        public static string GetTotalCalculatedOverworkFormattedString(IEnumerable<OverworkDay> overwork_days)
        {
            TimeSpan total_diff = CalculateTotalOverWork(overwork_days);
            // The sum is humanized with the same helper and arguments as each day's TotalString,
            // so the total reads like the rows.
            return Helpers.PrivateProfile.TimeSpanHelper.HumanizeTimeSpan(total_diff, "один", "1", "ru-RU");
        }
    }

}
