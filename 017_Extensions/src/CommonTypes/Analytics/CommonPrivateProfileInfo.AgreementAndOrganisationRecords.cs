/*
 * Declares serializable positional records nested in the partial CommonPrivateProfileInfo, each
 * pairing a Current value with an Old one, some adding an average, a median or penalty-time
 * arrays; values are fixed at construction through the primary constructors.
 */
using System;

namespace Extensions.CommonTypes.Analytics
{
    // ReSharper disable ClassAndInterfaceTypeParametersAreUnused
    // ReSharper disable ClassNeverInstantiated.Global
    // ReSharper disable MemberCanBePrivate.Global
    // ReSharper disable UnusedMember.Global

    public sealed partial class CommonPrivateProfileInfo
    {
        public partial record RTaskNumberOfTasksCreated;

        /// <summary>
        /// Counts are unsigned, so Current and Old cannot be negative; Percent is stored as given,
        /// not derived here.
        /// </summary>
        [Serializable]
        public record RAgreementNumberOfKitsIsAgreed(uint Current, uint Old, double Percent);

        [Serializable]
        public record RAgreementKitMatchingSpeed(TimeSpan Current, TimeSpan Old);

        /// <summary>
        /// Record equality compares the two RPenaltyTime arrays by reference, so instances with
        /// equal array contents but different array objects are unequal.
        /// </summary>
        [Serializable]
        public record ROrgTimeForFun(
            TimeSpan Current,
            TimeSpan Old,
            TimeSpan Avg,
            TimeSpan Median,
            CommonPrivateProfileInfo.RPenaltyTime[] PenaltyTimes,
            CommonPrivateProfileInfo.RPenaltyTime[] OldPenaltyTimes
        );

        [Serializable]
        public record ROrgInternetTime(
            TimeSpan Current,
            TimeSpan Old,
            TimeSpan Avg,
            TimeSpan Median
        );

        /// <summary>
        /// Unlike ROrgInternetTime, this record has a Median but no Avg.
        /// </summary>
        [Serializable]
        public record ROrgTimeAwayFromWork(
            TimeSpan Current,
            TimeSpan Old,
            TimeSpan Median
        );

        [Serializable]
        public partial record ROrgNumberOfTardiness(uint Current, uint Old, TimeSpan Avg, double Median,
            CommonPrivateProfileInfo.RPenaltyTime[] PenaltyTimes,
            CommonPrivateProfileInfo.RPenaltyTime[] OldPenaltyTimes
        );
    }
    // ReSharper restore ClassAndInterfaceTypeParametersAreUnused
    // ReSharper restore ClassNeverInstantiated.Global
    // ReSharper restore MemberCanBePrivate.Global
    // ReSharper restore UnusedMember.Global
}
