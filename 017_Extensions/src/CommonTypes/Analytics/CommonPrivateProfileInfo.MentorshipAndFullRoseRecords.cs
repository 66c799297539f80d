/*
 * Nested record types hold analytics values for a private profile: median factors whose three
 * adjustments default to zero, penalty points stamped with a time, mentorship values for the
 * current and old periods with per-beginner-user scores, and day, month and old-month values with
 * their medians for the development and agreement roses. Records give value equality and
 * with-expressions.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Extensions.CommonTypes.Analytics
{
    public sealed partial class CommonPrivateProfileInfo
    {
        /// <summary>
        /// Класс состояния аналитик
        /// </summary>
        [Serializable]
        public partial record RUserMedianFactor(
        double CurrentUserMedian,
        double UserMedian,
        double OldUserMedian,
        double FactorTardiness = 0,
        double FactorTimeForFun = 0,
        double BusinessTripBonus = 0);

        /// <summary>
        /// Класс фиксации штрафа пользователя за его действия
        /// </summary>
        [Serializable]
        public record RPenaltyTime(DateTime DateTime, double PenaltyPoints);

        /// <summary>
        /// Класс Менторства
        /// </summary>
        [Serializable]
        public record RMentorship(double Current, double Old, RValueBeginnerUser[] ValueBeginnerUsers, RValueBeginnerUser[] OldValueBeginnerUsers);

        /// <summary>
        /// Pairs a beginner user's integer id with a score. RMentorship holds arrays of these for
        /// the current and old periods. Record equality compares those arrays by reference, not by
        /// their contents.
        /// </summary>
        [Serializable]
        public record RValueBeginnerUser(int IdBeginnerUser, double Score);


        /// <summary>
        /// Класс ProdRose для продуктивности
        /// </summary>
        [Serializable]
        public record RProdRoseDevelopmentFull
        (
           double CurrentDay,
           double CurrentDayMedian,
           double CurrentMonth,
           double CurrentMonthMedian,
           double OldMonth,
           double OldMonthMedian
        );
        /// <summary>
        /// Класс ProdRose для Согласованности
        /// </summary>
        [Serializable]
        public record RProdRoseAgreementFull
        (
            double CurrentDay,
            double CurrentDayMedian,
            double CurrentMonth,
            double CurrentMonthMedian,
            double OldMonth,
            double OldMonthMedian
       );
        /// <summary>
        /// Класс РозыПродуктивности для Самоорганизации
        /// </summary>
        public partial record RProdRoseSelfOrganizationFull;
    }
}
