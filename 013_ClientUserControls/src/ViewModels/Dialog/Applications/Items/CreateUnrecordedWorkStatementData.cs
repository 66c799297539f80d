/*
 * Backs a dialog for an unrecorded-work statement. The user picks a start and end time, a manager,
 * a statement holder and one of their own projects, and the statement is then created with that
 * project linked. Projects load once in the background into a master list. The bound
 * LinkedProjects list is rebuilt from that master list whenever the search text changes. Changing
 * either date restarts the time calculation and revalidates both dates.
 */
using ClientUserControls.ViewModels.Dialog.Items;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using ClientExtensions.Helpers;
using ClientExtensions.Types;
using Extensions.CommonTypes.Analytics;

namespace ClientUserControls.ViewModels.Dialog.Applications.Items
{
    public class CreateUnrecordedWorkStatementData : CreateStatementData
    {
        /// <summary>
        /// Unfiltered master list of non-virtual projects. Both search branches rebuild
        /// LinkedProjects from here, so filtering never loses items.
        /// </summary>
        private readonly List<ProjectManHours> temp_all_project = new List<ProjectManHours>();

        private DateTime selected_start_date;
        [Required(ErrorMessage = "Выберите дату")]
        [DateComparison("SelectedEndDate", ComparisonType.Less, true, ErrorMessage = "Дата или время создания заявления не может быть позже или равна дате завершения заявления")]
        public override DateTime SelectedStartDate
        {
            get => selected_start_date;
            set
            {
                selected_start_date = value;
                // The calculation is started without being awaited, so the setter returns before
                // it ends.
                TotalCalculationTimeAsync().ForgetSafely();
                RaisePropertyChanged("SelectedStartDate");
                // Both dates are revalidated because each date's comparison attribute names the
                // other date. Editing one date can therefore make an error on the other date
                // appear or clear.
                Validate(SelectedStartDate, "SelectedStartDate");
                Validate(SelectedEndDate, "SelectedEndDate");
            }
        }

        private DateTime selected_end_date;

        [Required(ErrorMessage = "Выберите дату")]
        [DateComparison("SelectedStartDate", ComparisonType.Greater, true, ErrorMessage = "Дата или время завершения заявления не может быть раньше или равна дате создания заявления")]
        public override DateTime SelectedEndDate
        {
            get => selected_end_date;
            set
            {
                selected_end_date = value;
                TotalCalculationTimeAsync().ForgetSafely();
                RaisePropertyChanged("SelectedEndDate");
                Validate(SelectedEndDate, "SelectedEndDate");
                Validate(SelectedStartDate, "SelectedStartDate");
            }
        }

        public ObservableCollection<ProjectManHours> LinkedProjects { get; }

        private ProjectManHours selected_project_man_hours;
        [Required(ErrorMessage = "Выберите проект")]
        public ProjectManHours SelectedProjectManHours
        {
            get => selected_project_man_hours;
            set
            {
                // When the same instance is assigned again, nothing is revalidated and no change
                // is raised.
                if (ReferenceEquals(selected_project_man_hours, value)) return;
                selected_project_man_hours = value;
                ValidateAsync(SelectedProjectManHours, "SelectedProjectManHours");
                RaisePropertyChanged("SelectedProjectManHours");
            }
        }

        private string search_text;
        public string SearchText
        {
            get => search_text;
            set
            {
                // Null or empty text restores every project in the order they were loaded, not
                // sorted by ShortName.
                if (string.IsNullOrEmpty(value))
                {
                    LinkedProjects.Clear();
                    LinkedProjects.AddRange(temp_all_project);
                }

                // Filtering only starts at two characters. A single character leaves the current
                // list unchanged, so deleting "b" from "ab" still shows the "ab" results.
                if (value != null && value.Length > 1)
                {
                    SearchProject(value);
                }

                search_text = value;
                RaisePropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// True when the manager name is blank, no holder is chosen, no project is selected, or any
        /// validation error is recorded.
        /// </summary>
        public override bool HasError =>
            !(!string.IsNullOrWhiteSpace(ManagerName) && SelectedStatementHolder != StatementType.None &&
              SelectedProjectManHours != null) ||
            HasErrors;

        public CreateUnrecordedWorkStatementData()
        {
            LinkedProjects = new ObservableCollection<ProjectManHours>();
            // The backing fields are set directly, so construction skips the setters' calculation
            // and validation.
            selected_start_date = DateTimeHelpers.ChangeTime(DateTime.Now, 8, 0, 0);
            selected_end_date = DateTimeHelpers.ChangeTime(DateTime.Now, 17, 0, 0);
            // Loading is not awaited, so LinkedProjects stays empty until the project request
            // finishes. A search made before then filters an empty master list.
            InitAsync().ForgetSafely();
        }

        private async Task InitAsync()
        {
            using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            CommonProject[] my_projects =
                (await general_info_logic.GetMyProjectAsync()).Where(project => !project.IsVirtual).ToArray();
            temp_all_project.AddRange(my_projects.Select(p => new ProjectManHours(p)));

            LinkedProjects.AddRange(temp_all_project.OrderBy(s => s.ShortName));
        }

        private void SearchProject(string search_term)
        {
            var temp_projects = new List<ProjectManHours>();

            foreach (var linked_project in temp_all_project.OrderBy(s => s.ShortName))
            {
                // Matching is a case-insensitive substring test on either ShortName or Name; for
                // example, "Ab" matches a ShortName of "LAB-1" because both sides are lowercased.
                // Results keep ShortName order.
                if (linked_project.ShortName.ToLower().Contains(search_term.ToLower()) ||
                    linked_project.Name.ToLower().Contains(search_term.ToLower()))
                {
                    temp_projects.Add(linked_project);
                }
            }

            LinkedProjects.Clear();
            LinkedProjects.AddRange(temp_projects);
        }
        
        protected internal override async Task<CommonStatement> CreateStatementAsync()
        {
            // Notation that is only whitespace is sent as null. SelectedProjectManHours is
            // dereferenced here, so it must be non-null; HasError reports true while it is null.
            var common_statement = await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(CoreLogicFactory.Instance.StatementLogic
                .CreateStatementAndLinkProjectAsync(
                    SelectedStartDate, SelectedEndDate,
                    ManagerName, SelectedStatementHolder,
                    string.IsNullOrWhiteSpace(Notation) ? null : Notation,
                    SelectedProjectManHours.Id));
            return common_statement;
        }
    }
}
