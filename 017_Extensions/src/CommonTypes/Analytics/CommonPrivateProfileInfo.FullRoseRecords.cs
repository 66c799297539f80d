namespace Extensions.CommonTypes.Analytics
{
    using LiteDB;
    using System;

    /// <summary>
    /// Private profile values for the productivity rose
    /// </summary>
    public sealed partial class CommonPrivateProfileInfo
    {
        /// <summary>
        /// Self organization values for the current day, current month and old month with their medians
        /// </summary>
        [Serializable]
        public partial record RProdRoseSelfOrganizationFull
           (
                double CurrentDay,
                double CurrentDayMedian,
                double CurrentMonth,
                double CurrentMonthMedian,
                double OldMonth,
                double OldMonthMedian
            );

        /// <summary>
        /// Delegation values for the current day, current month and old month with their medians
        /// </summary>
        [Serializable]
        public record RProdRoseDelegationFull
           (
                        double CurrentDay,
                        double CurrentDayMedian,
                        double CurrentMonth,
                        double CurrentMonthMedian,
                        double OldMonth,
                        double OldMonthMedian
            );

        /// <summary>
        /// Deadline values for the current day, current month and old month with their medians
        /// </summary>
        [Serializable]
        public record RProdRoseDeadlinesFull
           (
                        double CurrentDay,
                        double CurrentDayMedian,
                        double CurrentMonth,
                        double CurrentMonthMedian,
                        double OldMonth,
                        double OldMonthMedian
            );

        /// <summary>
        /// Team work values for the current day, current month and old month with their medians
        /// </summary>
        [Serializable]
        public record RProdRoseTeamWorkFull
           (
                        double CurrentDay,
                        double CurrentDayMedian,
                        double CurrentMonth,
                        double CurrentMonthMedian,
                        double OldMonth,
                        double OldMonthMedian
            );

        /// <summary>
        /// GIP work values for the current day, current month and old month with their medians
        /// </summary>
        [Serializable]
        public partial record RProdRoseGIPWorkFull
           (
                        double CurrentDay,
                        double CurrentDayMedian,
                        double CurrentMonth,
                        double CurrentMonthMedian,
                        double OldMonth,
                        double OldMonthMedian
            );
    }
}
