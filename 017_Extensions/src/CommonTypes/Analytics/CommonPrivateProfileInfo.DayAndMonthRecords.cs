/*
 * Declares serializable positional records nested in a partial class, mostly holding one metric's
 * values for the current day, the current month and the previous month. The delegation record
 * pairs each of those periods with a median.
 */
using System;

namespace Extensions.CommonTypes.Analytics
{
    public sealed partial class CommonPrivateProfileInfo
    {
        public partial record RProdRoseGIPWorkFull;

        [Serializable]
        public record RWorkingTimeUtilizationRate(double CurrentDay, double CurrentMonth, double OldMonth);

        [Serializable]
        public record RNumberDaysWorked(double CurrentDay, double CurrentMonth, double OldMonth);

        /// <summary>
        /// Holds a rank with its total count and score for today and for yesterday, not for months.
        /// ushort limits ranks and totals to 0–65535.
        /// </summary>
        [Serializable]
        public record RCurrentDayRatingWithScore(ushort Current, ushort CurrentTotalNumber, int CurrentScore,
            ushort Yesterday, ushort YesterdayTotalNumber, int YesterdayScore);

        [Serializable]
        public record RDevContributionFull(double CurrentDay, double CurrentMonth, double OldMonth);

        /// <summary>
        /// The day and month counts are unsigned integers but the previous month is a double. The
        /// three efficiency ratios follow the same day, month and previous-month order.
        /// </summary>
        [Serializable]
        public record RDeadlineKitWasDevelopedOnTimeFull(uint CurrentDay,
            uint CurrentMonth,
            double OldMonth,
            double Percent,
            double CurrentDayKitDispensingEfficiencyRatio, double CurrentMonthKitDispensingEfficiencyRatio,
            double OldMonthKitDispensingEfficiencyRatio);

        [Serializable]
        public partial record RProdRoseDelegationAndAgreementFull(double CurrentDay, double CurrentDayMedian,
            double CurrentMonth, double CurrentMonthMedian, double OldMonth, double OldMonthMedian);
    }
}
