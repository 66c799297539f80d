using System.Linq;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd.Analytic;
using Prism.Services.Dialogs;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem
{
    /// <summary>
    /// Projects of the user whose files lie outside the project folders.
    /// </summary>
    public sealed class InvalidProjectsWarning : AnalyticWarningBase
    {
        private readonly InvalidProject[] projects;

        public InvalidProjectsWarning(CommonUser user, (InvalidProject[] projects, bool is_new, bool is_read) payload)
            : base(user, AnalyticWarningType.InvalidProjects, payload.is_new, payload.is_read)
        {
            projects = payload.projects;
        }

        /// <summary>
        /// Counts every listed project; there is no per-item flag to filter by.
        /// </summary>
        public override string ShortWarningInfo => $"Некорректные проекты: {projects.Length}";

        /// <summary>
        /// One line per project: the time in the general short format, then the file path.
        /// </summary>
        public override string WarningInfo =>
            "Некорректные проекты:\n" + string.Join("\n", projects.Select(p => $"{p.Datetime:g} {p.FilePath}"));

        protected override string DialogName => "DialogInvalidProjectsView";

        /// <summary>
        /// The dialog reads the user under "Object1" and the projects under "Array1".
        /// </summary>
        protected override DialogParameters GetDialogParameters() =>
            new DialogParameters { { "Object1", User }, { "Array1", projects } };

        private protected override (bool, bool) SetRead(ProfilesSummaryTableClientLogic logic) =>
            logic.SetReadInvalidProjectsWarningStateInSettings(User.Id);
    }
}
