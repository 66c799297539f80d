/*
 * Serializable positional records holding one organisation's current-month figures, most pairing
 * the current value with an average and/or median, plus a separate current-versus-old record for
 * outside-hours work.
 */
#nullable enable
using System;
using LiteDB;

namespace Extensions.CommonTypes.Analytics
{
    // ReSharper disable once InconsistentNaming
    public sealed partial class CommonPrivateProfileInfo
    {
        public partial record ROrgNumberOfTardiness;

        /// <summary>
        /// Holds current and old outside-hours work, each measured two ways: by time and by files.
        /// </summary>
        [Serializable]
        public record ROrgWorkOutsideHours(TimeSpan CurrentByTime, TimeSpan OldByTime, TimeSpan CurrentByFiles,
            TimeSpan OldByFiles);

        /// <summary>
        /// Record equality compares PenaltyTimes by array reference, not by element contents.
        /// </summary>
        [Serializable]
        public record ROrgTimeForFunCurrentMonth(TimeSpan Current, TimeSpan Avg, TimeSpan Median,
            RPenaltyTime[] PenaltyTimes);

        [Serializable]
        public record ROrgInternetTimeCurrentMonth(TimeSpan Current, TimeSpan Avg, TimeSpan Median);

        [Serializable]
        public record ROrgTimeAwayFromWorkCurrentMonth(TimeSpan Current, TimeSpan Median);

        /// <summary>
        /// Current is an unsigned count, while Avg is a TimeSpan and Median a double.
        /// </summary>
        [Serializable]
        public record ROrgNumberOfTardinessCurrentMonth(uint Current, TimeSpan Avg, double Median,
            RPenaltyTime[] PenaltyTimes);

        [Serializable]
        public record ROrgWorkOutsideHoursCurrentMonth(TimeSpan CurrentByTime, TimeSpan CurrentByFiles);

        public partial record RUserMedianFactor;
    }
}
