/*
 * Holds chart types for the private profile: an enum of chart value kinds, an immutable record of
 * day and month values each paired with a median, and a positional record of score sums. The chart
 * record keeps its six numbers in private fields, exposes them through get/init properties, and
 * can be taken apart with its Deconstruct method. Nothing here computes these values; the types
 * only carry them.
 */
using System;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Extensions.Helpers;

namespace Extensions.CommonTypes.Analytics
{
    public sealed partial class CommonPrivateProfileInfo
    {
        // Тип значения графика.
        [Serializable]
        public enum ERoseType
        {
            /// <summary>
            /// Numbering starts at 1, so default(ERoseType) is 0, which matches no named kind and
            /// can mark an unset value.
            /// </summary>
            Development = 1,
            Tasks = 2,
            Agreement = 3,
            SelfOrganization = 4,
            Delegation = 5,
            Deadlines = 6,
            TeamWork = 7,
            ProjectManagement = 8,
            MainMedian = 9,
            AdditionalMedian = 10,
            WorkingTimeUtilizationRate = 11
        }

        // Данные для создания графика.
        public partial record RProdRoseDelegationAndAgreementFull
        {
            /// <summary>
            /// Each field is initialized from the identically named value, CurrentDay through
            /// OldMonthMedian, so xc to xh pair with the six properties in order. An object
            /// initializer or with-expression can then replace any of them through the init
            /// accessors.
            /// </summary>
            private readonly double xc = CurrentDay, xd = CurrentDayMedian, xe = CurrentMonth,
                xf = CurrentMonthMedian, xg = OldMonth, xh = OldMonthMedian;

            public double CurrentDay
            {
                get => xc;
                init => xc = value;
            }

            public double CurrentDayMedian
            {
                get => xd;
                init => xd = value;
            }

            public double CurrentMonth
            {
                get => xe;
                init => xe = value;
            }

            public double CurrentMonthMedian
            {
                get => xf;
                init => xf = value;
            }

            public double OldMonth
            {
                get => xg;
                init => xg = value;
            }

            public double OldMonthMedian
            {
                get => xh;
                init => xh = value;
            }

            /// <summary>
            /// The out parameters follow the property order, so var (day, dayMedian, month,
            /// monthMedian, old, oldMedian) = record fills them in that sequence.
            /// </summary>
            public void Deconstruct(out double CurrentDay,
                                    out double CurrentDayMedian,
                                    out double CurrentMonth,
                                    out double CurrentMonthMedian,
                                    out double OldMonth,
                                    out double OldMonthMedian)
            {
                CurrentDay = this.CurrentDay;
                CurrentDayMedian = this.CurrentDayMedian;
                CurrentMonth = this.CurrentMonth;
                CurrentMonthMedian = this.CurrentMonthMedian;
                OldMonth = this.OldMonth;
                OldMonthMedian = this.OldMonthMedian;
            }
        }
        
        // Сумма баллов пользователей.
        [Serializable]
        public record RSumScoreAllUsers(
            int TodayScoreSum,
            int LastMonthScoreSum,
            int BeforeLastMonthScoreSum);
    }
}
