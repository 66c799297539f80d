using ClientExtensions.Helpers.Attributes;
using Extensions.CommonTypes.GeneralType;

namespace ClientProjects.CommonItems
{
    /// <summary>
    /// Editable copy of a project's details; the project itself is changed only when the dialog
    /// sends the copy.
    /// </summary>
    public sealed class ValidableProjectElement : ValidableProjectElementBase
    {
        private int man_hours;
        private CommonUser selected_manager;

        public ValidableProjectElement(ProjectElement project)
        {
            Project = project;
            ShortName = project.Project.ShortName;
            FullName = project.Project.Name;
            Info = project.Project.Info;
            IsDefaultProject = project.Project.IsDefault;
            ProjectCode = project.Project.Code;
            ManHours = project.Project.ManHours;
            NewOrder = project.Project.Order;
            NewSubOrder = project.Project.Suborder;
            SelectedManager = project.ProjectGip;
        }

        public ProjectElement Project { get; }

        /// <summary>
        /// The value is stored even when it is out of range, so the field keeps what was typed and
        /// shows the error. Zero is allowed. The constructor runs this check on the project's own
        /// value too.
        /// </summary>
        [NumberRange(0, int.MaxValue, ErrorMessage = "Трудозатраты не могут быть отрицательными.")]
        public int ManHours { get => man_hours; set { SetProperty(ref man_hours, value); Validate(value); } }

        /// <summary>
        /// ГИП проекта
        /// </summary>
        public CommonUser SelectedManager { get => selected_manager; set => SetProperty(ref selected_manager, value); }
    }
}
