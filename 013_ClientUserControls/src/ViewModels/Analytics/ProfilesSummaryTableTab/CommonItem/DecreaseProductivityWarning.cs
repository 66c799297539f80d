using System.Linq;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd.Analytic;
using Prism.Services.Dialogs;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem
{
    /// <summary>
    /// Days on which the user's productivity went down.
    /// </summary>
    public sealed class DecreaseProductivityWarning : AnalyticWarningBase
    {
        private readonly DecreasedProductivityComplex complex;

        public DecreaseProductivityWarning(CommonUser user, (DecreasedProductivityComplex complex, bool is_new, bool is_read) payload)
            : base(user, AnalyticWarningType.DecreaseProductivity, payload.is_new, payload.is_read)
        {
            complex = payload.complex;
        }

        /// <summary>
        /// Counts only the days flagged as decreased, the same days WarningInfo lists.
        /// </summary>
        public override string ShortWarningInfo =>
            $"Снижение продуктивности: {complex.DecreasedProductivities.Count(d => d.IsDecreased)} дн.";

        /// <summary>
        /// One line per decreased day, with the value to at most two decimals: 0.5 shows as "0.5"
        /// and 0.456 as "0.46".
        /// </summary>
        public override string WarningInfo =>
            "Снижение продуктивности:\n" + string.Join("\n", complex.DecreasedProductivities.Where(d => d.IsDecreased)
                .Select(d => $"{d.Day:d}: {d.Value:0.##}"));

        protected override string DialogName => "DialogDecreaseProductivityWarningView";

        /// <summary>
        /// The dialog reads the user under "Object1" and the productivity data under "Object2".
        /// </summary>
        protected override DialogParameters GetDialogParameters() =>
            new DialogParameters { { "Object1", User }, { "Object2", complex } };

        private protected override (bool, bool) SetRead(ProfilesSummaryTableClientLogic logic) =>
            logic.SetReadDecreaseProductivityWarningStateInSettings(User.Id);
    }
}
