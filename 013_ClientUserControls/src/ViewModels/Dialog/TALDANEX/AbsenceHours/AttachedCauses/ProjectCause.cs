using System;
using System.Threading.Tasks;

using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;

using CoreLogicC;


namespace ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AttachedCauses
{
    /// <summary>
    /// Проект прикреплённый к часам
    /// </summary>
    public class ProjectCause : CauseBase, IEquatable<ProjectCause>
    {
        /// <summary>
        /// Id проекта
        /// </summary>
        private readonly int? id_project;

        /// <summary>
        /// Id проекта
        /// </summary>
        public int? IdProject
        {
            get => id_project;
            private init
            {
                if (id_project == value) return;
                id_project = value;
                RaisePropertyChanged(nameof(IdProject));
            }
        }



        /// <summary>
        /// Причина отказа
        /// </summary>
        private string rejection_cause;

        /// <summary>
        /// Причина отказа
        /// </summary>
        public string RejectionCause
        {
            get => rejection_cause;
            private set
            {
                if (rejection_cause == value) return;
                rejection_cause = value;
                RaisePropertyChanged(nameof(RejectionCause));
            }
        }



        /// <summary>
        /// Проект прикреплённый к часам
        /// </summary>
        /// <param name="project">Проект</param>
        public ProjectCause(CommonProject project)
        {
            // The project is required here; the other constructor covers a project known only by
            // its id and names.
            if (project == null) throw new ArgumentNullException(nameof(project));

            IdProject = project.Id;

            Name = project.ShortName;
            Description = project.Name;
            CType = CauseType.Project;

            // Runs after the fields above are set. It may also set RejectionCause, which stays
            // null when the project can be selected.
            CanSelect = CanSelectProject(project);
        }

        

        /// <summary>
        /// Проект прикреплённый к часам
        /// </summary>
        /// <param name="id_project">Id проекта</param>
        /// <param name="project_name">Имя проекта</param>
        /// <param name="project_short_name">Короткое имя проекта</param>
        public ProjectCause(int? id_project, string project_name, string project_short_name)
        {
            IdProject = id_project;

            Name = project_short_name ?? throw new ArgumentNullException(nameof(project_short_name));
            Description = project_name ?? throw new ArgumentNullException(nameof(project_name));
            CType = CauseType.Project;

            // ProjectHour uses this constructor for the hour's own project when that project is
            // missing from the loaded list. Such a cause is always selectable and never gets a
            // rejection cause.
            CanSelect = true;
        }



        /// <summary>
        /// Проверка проект на возможность выбора
        /// </summary>
        /// <returns>Флаг, показывающий можно ли выбрать проект</returns>
        private bool CanSelectProject(CommonProject project)
        {
            bool can_select = true;

            // Man-hours are checked first. The status is read only when man-hours are positive, so
            // a project with 0 hours shows only the man-hours message.
            if (project.ManHours <= 0)
            {
                can_select = false;
                RejectionCause = "Нельзя выбрать проект с планируемыми трудозатратами равными нулю.";
            }
            else if (project.ProjectStatus.ProjectStatus != ProjectStatuses.InTheWork)
            {
                // Only the working status allows booking hours; any other status rejects the
                // project.
                can_select = false;
                RejectionCause = "Нельзя списать трудозатраты на проект, который не находится в работе.";
            }

            return can_select;
        }



        /// <summary>
        /// Отправить трудозатраты для этой причины
        /// </summary>
        /// <param name="date_time">Время трудозатрат</param>
        protected internal override async Task SendLaborCostAsync(DateTime date_time)
        {
            await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(LaborCostLogic.SendLaborCostsAsync(
                    date_time,
                    IdProject,
                    null));
        }

        /// <summary>
        /// Сравнить с другим экземпляром
        /// </summary>
        /// <param name="other">Другие экземпляр</param>
        /// <returns>Результат сравнения</returns>
        public bool Equals(ProjectCause other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Equality rests on the project id alone, and names and selectability are ignored. Two
            // causes with a null id are equal.
            return id_project == other.id_project;
        }

        /// <summary>
        /// Сравнить с другим экземпляром
        /// </summary>
        /// <param name="obj">Другие экземпляр</param>
        /// <returns>Результат сравнения</returns>
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type must match, so an instance of a derived type never equals a
            // ProjectCause.
            if (obj.GetType() != GetType()) return false;

            return Equals((ProjectCause)obj);
        }

        /// <summary>
        /// Получить hash код
        /// </summary>
        /// <returns>Hash код</returns>
        public override int GetHashCode()
        {
            // This matches Equals: a null id hashes to 0, the same value for every cause without a
            // project id.
            return id_project.GetHashCode();
        }

        /// <summary>
        /// Сравнить с другим экземпляром
        /// </summary>
        /// <param name="left">Левый</param>
        /// <param name="right">Правый</param>
        /// <returns>Результат сравнения</returns>
        public static bool operator ==(ProjectCause left, ProjectCause right) => Equals(left, right);

        /// <summary>
        /// Сравнить с другим экземпляром
        /// </summary>
        /// <param name="left">Левый</param>
        /// <param name="right">Правый</param>
        /// <returns>Результат сравнения</returns>
        public static bool operator !=(ProjectCause left, ProjectCause right) => !Equals(left, right);

        #region Overrides of Object

        /// <inheritdoc />
        public override string ToString()
        {
            return $"{nameof(IdProject)}: {IdProject}";
        }

        #endregion
    }
}
