using System.Collections.Generic;
using System.Linq;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd.Analytic;
using Prism.Services.Dialogs;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem
{
    /// <summary>
    /// Days on which the user's value went above the median.
    /// </summary>
    public sealed class ExceedMedianWarning : AnalyticWarningBase
    {
        private readonly ExceedingMedian[] medians;

        public ExceedMedianWarning(CommonUser user, (ExceedingMedian[] medians, bool is_new, bool is_read) payload)
            : base(user, AnalyticWarningType.ExceedMedian, payload.is_new, payload.is_read)
        {
            medians = payload.medians;
        }

        /// <summary>
        /// Counts only the days flagged as exceeding; the array may hold other days too.
        /// </summary>
        public override string ShortWarningInfo => $"Превышение медианы: {medians.Count(m => m.IsExceed)} дн.";

        /// <summary>
        /// Each line gives the short date, the value and the median, each to at most two decimals,
        /// for example "12.5 (медиана 10)".
        /// </summary>
        public override string WarningInfo =>
            "Превышение медианы:\n" + string.Join("\n", medians.Where(m => m.IsExceed)
                .Select(m => $"{m.Day:d}: {m.Value:0.##} (медиана {m.Median:0.##})"));

        protected override string DialogName => "DialogExceedMedianWarningView";

        protected override DialogParameters GetDialogParameters() =>
            new DialogParameters { { "Object1", User }, { "Array1", (ICollection<ExceedingMedian>)medians } };

        private protected override (bool, bool) SetRead(ProfilesSummaryTableClientLogic logic) =>
            logic.SetReadExceedMedianWarningStateInSettings(User.Id);
    }
}
