/*
 * Dialog model for a business-trip statement that also links the statement to one of the user's
 * projects. On construction it presets today from 08:00 to 17:00. It also starts a load, not
 * awaited, of the user's non-virtual projects into a private master list and a bound list sorted
 * by short name. Typing in the search box refilters the bound list from the master list. Date
 * setters recalculate the shown total time and revalidate both dates. Creation sends the dates,
 * manager name, type, optional comment and the chosen project id to the statement logic in one
 * call.
 */
using ClientExtensions.AbstractClasses;
using ClientLogic.PublicLogic;
using ClientUserControls.ViewModels.Dialog.Items;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using ClientExtensions.Types;
using ClientExtensions.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using ClientExtensions.Helpers.Attributes.Statements;
using Prism.Commands;

namespace ClientUserControls.ViewModels.Dialog.Applications.Items
{
    /// <summary>
    /// Создание заявлений при командировках
    /// </summary>
    public sealed class CreateBusinessTripStatementData : CreateStatementData
    {
        #region VARIABLES
        /// <summary>
        /// Own backing fields for the overridden dates; the base class keeps separate fields, so
        /// the getters here never read the base values.
        /// </summary>
        private DateTime selected_start_date;

        private DateTime selected_end_date;

        private ProjectManHours selected_project_man_hours;

        private string search_text;

        /// <summary>
        /// Master list of every loaded project, filled by InitAsync; LinkedProjects is rebuilt from
        /// it on each search.
        /// </summary>
        private readonly List<ProjectManHours> temp_all_project = new List<ProjectManHours>();
        #endregion

        /// <summary>
        /// Выбранный когда заявление создаётся
        /// </summary>
        [Required(ErrorMessage = "Выберите дату")]
        [DateComparison(nameof(SelectedEndDate), ComparisonType.LessThan, true, ErrorMessage = "Дата или время создания заявления не может быть позже или равна дате завершения заявления")]
        public override DateTime SelectedStartDate
        {
            get => selected_start_date;
            set
            {
                selected_start_date = value;

                // The recalculation is not awaited; once the type is BusinessTrip, the base class
                // keeps the picked time of day instead of snapping it to 08:00–17:00.
                GeneralClass.ForgetSafely(TotalCalculationTimeAsync());

                RaisePropertyChanged(nameof(SelectedStartDate));
                // Both dates are revalidated because each one's DateComparison attribute refers to
                // the other, so fixing one date can clear the other's error.
                Validate(SelectedStartDate, nameof(SelectedStartDate));
                Validate(SelectedEndDate, nameof(SelectedEndDate));
            }
        }

        /// <summary>
        /// Выбранный когда прекращается заявление
        /// </summary>
        [Required(ErrorMessage = "Выберите дату")]
        [DateComparison(nameof(SelectedStartDate), ComparisonType.MoreThan, true, ErrorMessage = "Дата или время завершения заявления не может быть раньше или равна дате создания заявления")]
        public override DateTime SelectedEndDate
        {
            get => selected_end_date;
            set
            {
                selected_end_date = value;

                GeneralClass.ForgetSafely(TotalCalculationTimeAsync());

                RaisePropertyChanged(nameof(SelectedEndDate));
                Validate(SelectedEndDate, nameof(SelectedEndDate));
                Validate(SelectedStartDate, nameof(SelectedStartDate));
            }
        }
        
        /// <summary>
        /// Соответсвующие проекты
        /// </summary>
        public ObservableCollection<ProjectManHours> LinkedProjects { get; }

        /// <summary>
        /// Возможность связать с проектом
        /// </summary>
        [Required(ErrorMessage = "Выберите проект")]
        public ProjectManHours SelectedProjectManHours
        {
            get => selected_project_man_hours;
            set
            {
                if (selected_project_man_hours == value)
                    return;

                selected_project_man_hours = value;

                // Besides this Required check, HasError also reports an error while no project is
                // chosen.
                ValidateAsync(SelectedProjectManHours, nameof(SelectedProjectManHours));

                RaisePropertyChanged(nameof(SelectedProjectManHours));
            }
        }

        public string SearchText
        {
            get => search_text;
            set
            {
                // A null or empty search restores the whole loaded list. A one-character value
                // leaves the current list as it is, and two or more characters filter it. For
                // example, typing "a" keeps the list and "ab" filters it.
                if (string.IsNullOrEmpty(value))
                {
                    LinkedProjects.Clear();
                    LinkedProjects.AddRange(temp_all_project);
                }

                if (value?.Length > 1)
                {
                    SearchProject(value);
                }

                search_text = value;

                RaisePropertyChanged(nameof(SearchText));
            }
        }

        /// <summary>
        /// Есть описанная ошибка или нет
        /// </summary>
        public override bool HasError => !(!string.IsNullOrWhiteSpace(ManagerName) && (SelectedStatementHolder != 0) 
            && SelectedProjectManHours != null) || HasErrors;
        #region CONSTRUCTOR
        /// <summary>
        /// Dates go straight to the fields, so neither validation nor recalculation runs for them
        /// here; the project load is not awaited, so LinkedProjects can still be empty when the
        /// dialog first shows.
        /// </summary>
        public CreateBusinessTripStatementData()
        {
            LinkedProjects = new ObservableCollection<ProjectManHours>();

            selected_start_date = DateTimeHelpers.ChangeTime(DateTime.Now, 8, 0, 0, 0);
            selected_end_date = DateTimeHelpers.ChangeTime(DateTime.Now, 17, 0, 0, 0);

            GeneralClass.ForgetSafely(InitAsync());
        }
        #endregion

        #region INITIALIZE
        private async Task InitAsync()
        {
            using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

            // Virtual projects are dropped; each remaining one is wrapped in a ProjectManHours
            // before it reaches either list.
            var my_projects = (await general_info_logic.GetMyProjectAsync(System.Threading.CancellationToken.None))
                .Where(project => !project.IsVirtual).ToArray();

            temp_all_project.AddRange(my_projects.Select(p => new ProjectManHours(p)));

            LinkedProjects.AddRange(temp_all_project.OrderBy(s => s.ShortName));
        }
        #endregion

        #region SEARCH_PROJECT
        private void SearchProject(string search_term)
        {
            var list_project = new List<ProjectManHours>();

            foreach (var item in temp_all_project.OrderBy(s => s.ShortName))
            {
                // Case-insensitive substring match on either the short or the full name, kept in
                // short-name order; for example "dev" matches a project whose short name is
                // "DEV-12".
                if (item.ShortName.ToLower().Contains(search_term.ToLower())
                    || item.Name.ToLower().Contains(search_term.ToLower()))
                {
                    list_project.Add(item);
                }
            }

            LinkedProjects.Clear();
            LinkedProjects.AddRange(list_project);
        }
        #endregion

        #region CREATE
        /// <summary>
        /// Создает заявление
        /// </summary>
        /// <returns></returns>
        protected internal override async Task<CommonStatement> CreateStatementAsync()
        {
            // A whitespace-only comment is sent as null, and SelectedProjectManHours is
            // dereferenced, so a project must be chosen before this runs.
            var statement = await ClientExceptionHandler.HandleMethodExceptions(CoreLogicFactory.Instance.StatementLogic
                    .CreateStatementAndLinkProjectAsync(SelectedStartDate,
                    SelectedEndDate,
                    ManagerName,
                    SelectedStatementHolder,
                    string.IsNullOrWhiteSpace(Notation) ? null : Notation,
                    SelectedProjectManHours.Id,
                    System.Threading.CancellationToken.None));

            return statement;
        }
        #endregion
    }
}
