using ClientExtensions.Events.AdditionalTabParameters;
using ClientExtensions.Types;
using ClientLogic;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Prism.Mvvm;

namespace ClientAnalyticsProjectHours.CommonItems
{
    /// <summary>
    /// One row of the project hours table: the project, its chief engineer (GIP), whether the
    /// filters leave it visible, and the hours shown either as absolute hours spent or as the
    /// percentage of the planned hours (the header's Abs./% switch).
    /// </summary>
    public class ProjectEx : BindableBase
    {
        private CommonUser user_gip;
        private bool is_visible = true;
        private bool is_absolute = true;

        public ProjectEx(CommonProject project)
        {
            Project = project;
        }

        public CommonProject Project { get; }

        public CommonUser UserGip { get => user_gip; set => SetProperty(ref user_gip, value); }

        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }

        /// <summary>
        /// Current hours, or their share of the planned hours in percent (0 when nothing is
        /// planned, as in the filter's bands). The hours column shows and sorts by this value.
        /// </summary>
        public double Hours => is_absolute
            ? Project.CurrentManHours
            : Project.ManHours > 0 ? (double)Project.CurrentManHours / Project.ManHours * 100 : 0;

        internal void SetSortMemberPath(bool absolute)
        {
            is_absolute = absolute;
            RaisePropertyChanged(nameof(Hours));
        }

        internal void OpenPrivate()
        {
            LANROTONavigation.Instace.NavigationLogic.OpenPrivate(UserGip.Id);
        }

        internal void OpenProject()
        {
            LANROTONavigation.Instace.NavigationLogic.OpenProject(Project.Id,
                new ProjectTabParameters(Project.Id, null, default(ProjectTabName)));
        }
    }
}
