using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientExtensions.Helpers;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Prism.Mvvm;

namespace ClientProjects.CommonItems
{
    /// <summary>
    /// Фильтры списка проектов. In each category nothing selected lets every project pass, and
    /// otherwise a project passes when it matches any selected entry; statuses and chief
    /// engineers are the allowed sets themselves (by default every engineer and every status
    /// but closed, deleted and archived). The search text must appear in one of the fields whose
    /// search option is selected.
    /// </summary>
    public class FilterManager : BindableBase
    {
        private const string short_name_option = "Короткое имя";
        private const string full_name_option = "Полное имя";
        private const string code_option = "Код проекта";
        private const string gip_option = "ГИП";

        private const string less_than_90 = "Меньше 90%";
        private const string from_90_to_100 = "От 90% до 100%";
        private const string more_than_100 = "Больше 100%";

        /// <summary>
        /// Period entries carry days in AdditionalData: positive means within the last days,
        /// negative means longer ago than that.
        /// </summary>
        private static readonly (string name, int days)[] periods =
        {
            ("До трёх месяцев назад", 91), ("До шести месяцев назад", 182), ("До одного года назад", 364),
            ("Более трёх месяцев назад", -91), ("Более шести месяцев назад", -182), ("Более одного года назад", -364),
        };

        private static readonly (ProjectStatuses status, string name)[] statuses =
        {
            (ProjectStatuses.InTheWork, "В работе"), (ProjectStatuses.ProcessOfCreation, "Процесс создания"),
            (ProjectStatuses.ConfirmCreation, "Согласование создания"), (ProjectStatuses.ConfirmOpen, "Согласование открытия"),
            (ProjectStatuses.ConfirmOfChangeStages, "Согласование изменения этапов"), (ProjectStatuses.ConfirmOfChangeMember, "Согласование изменения состава"),
            (ProjectStatuses.Closed, "Закрыт"), (ProjectStatuses.Deleted, "Удалён"), (ProjectStatuses.Archive, "В архиве"),
        };

        private string search_string;
        private bool is_filtration_enabled;

        /// <summary>
        /// Строка поиска
        /// </summary>
        public string SearchString { get => search_string; set => SetProperty(ref search_string, value); }

        /// <summary>
        /// Отличается ли хотя бы один фильтр от исходного состояния
        /// </summary>
        public bool IsFiltrationEnabled { get => is_filtration_enabled; set => SetProperty(ref is_filtration_enabled, value); }

        public ObservableCollection<Filter> SearchOptionsFiltersCollection { get; } = new ObservableCollection<Filter>();
        public ObservableCollection<Filter> StatusFiltersCollection { get; } = new ObservableCollection<Filter>();
        public ObservableCollection<Filter> GipFiltersCollection { get; } = new ObservableCollection<Filter>();
        public ObservableCollection<Filter> CreationFiltersCollection { get; } = new ObservableCollection<Filter>();
        public ObservableCollection<Filter> LastChangeOfStatusFiltersCollection { get; } = new ObservableCollection<Filter>();
        public ObservableCollection<Filter> CurrentManHoursFiltersCollection { get; } = new ObservableCollection<Filter>();

        /// <summary>
        /// Fills the fixed lists, then the chief engineers from the server. Call once.
        /// </summary>
        internal async Task InitializeAsync()
        {
            foreach (string option in new[] { short_name_option, full_name_option, code_option, gip_option })
                SearchOptionsFiltersCollection.Add(new Filter { Name = option });
            foreach (var (status, name) in statuses)
                StatusFiltersCollection.Add(new Filter { Name = name, AdditionalData = status });
            foreach (var (name, days) in periods)
            {
                CreationFiltersCollection.Add(new Filter { Name = name, AdditionalData = days });
                LastChangeOfStatusFiltersCollection.Add(new Filter { Name = name, AdditionalData = days });
            }
            foreach (string band in new[] { less_than_90, from_90_to_100, more_than_100 })
                CurrentManHoursFiltersCollection.Add(new Filter { Name = band });
            ClearAllFilters();

            var gips = await CoreLogicFactory.Instance.ProjectByGipLogic.GetUsersGipAsync(CancellationToken.None).HandleMethodExceptions();
            foreach (var gip in gips ?? new Extensions.CommonTypes.GeneralType.CommonUser[0])
                GipFiltersCollection.Add(new Filter { Name = gip.FullNameLong, AdditionalData = gip.Id, IsSelected = true });
        }

        /// <summary>
        /// Restores the initial state: search by short name, the default statuses, every chief
        /// engineer, no period and no man-hours band.
        /// </summary>
        internal void ClearAllFilters()
        {
            foreach (Filter filter in SearchOptionsFiltersCollection) filter.IsSelected = filter.Name == short_name_option;
            foreach (Filter filter in StatusFiltersCollection) filter.IsSelected = IsDefaultStatus(filter);
            foreach (Filter filter in GipFiltersCollection) filter.IsSelected = true;
            foreach (Filter filter in CreationFiltersCollection.Concat(LastChangeOfStatusFiltersCollection).Concat(CurrentManHoursFiltersCollection))
                filter.IsSelected = false;
            CheckAnyFilterEnabled();
        }

        internal void CheckAnyFilterEnabled()
        {
            IsFiltrationEnabled = StatusFiltersCollection.Any(filter => filter.IsSelected != IsDefaultStatus(filter))
                || GipFiltersCollection.Any(filter => !filter.IsSelected)
                || CreationFiltersCollection.Concat(LastChangeOfStatusFiltersCollection).Concat(CurrentManHoursFiltersCollection).Any(filter => filter.IsSelected);
        }

        /// <summary>
        /// Sets the project's IsVisible from the filters and the search text.
        /// </summary>
        internal void FilterProject(ProjectElement element)
        {
            CommonProject project = element.Project;
            DateTime now = DateTime.Now;
            element.IsVisible = Passes(StatusFiltersCollection, filter => filter.AdditionalData is ProjectStatuses status && status == project.ProjectStatus.ProjectStatus)
                && Passes(GipFiltersCollection, filter => filter.AdditionalData is int id && id == project.IdUserGIP)
                && Passes(CreationFiltersCollection, filter => InPeriod(now - project.CreationDateLocal, (int)filter.AdditionalData))
                && Passes(LastChangeOfStatusFiltersCollection, filter => project.StatusUpDateLocal.HasValue && InPeriod(now - project.StatusUpDateLocal.Value, (int)filter.AdditionalData))
                && Passes(CurrentManHoursFiltersCollection, filter => InBand(project, filter.Name))
                && MatchesSearch(element);
        }

        private static bool IsDefaultStatus(Filter filter)
            => !(filter.AdditionalData is ProjectStatuses status && (status == ProjectStatuses.Closed || status == ProjectStatuses.Deleted || status == ProjectStatuses.Archive));

        private static bool Passes(ObservableCollection<Filter> filters, Func<Filter, bool> matches)
            => !filters.Any(filter => filter.IsSelected) || filters.Any(filter => filter.IsSelected && matches(filter));

        private static bool InPeriod(TimeSpan age, int days)
            => days > 0 ? age < TimeSpan.FromDays(days) : age > TimeSpan.FromDays(-days);

        /// <summary>
        /// Spent hours as a share of the planned ones; a project without planned hours counts as
        /// 0% until hours are spent on it and as over 100% after.
        /// </summary>
        private static bool InBand(CommonProject project, string band)
        {
            double percent = project.ManHours > 0 ? project.CurrentManHours * 100.0 / project.ManHours : (project.CurrentManHours > 0 ? double.PositiveInfinity : 0);
            switch (band)
            {
                case less_than_90: return percent < 90;
                case from_90_to_100: return percent >= 90 && percent <= 100;
                default: return percent > 100;
            }
        }

        private bool MatchesSearch(ProjectElement element)
        {
            if (string.IsNullOrWhiteSpace(SearchString)) return true;
            string text = SearchString.Trim().ToLower();
            bool Selected(string option) => SearchOptionsFiltersCollection.Any(filter => filter.IsSelected && filter.Name == option);
            bool Contains(string value) => value != null && value.ToLower().Contains(text);
            return (Selected(short_name_option) && Contains(element.Project.ShortName))
                || (Selected(full_name_option) && Contains(element.Project.Name))
                || (Selected(code_option) && Contains(element.Project.Code))
                || (Selected(gip_option) && Contains(element.ProjectGip?.FullNameLong));
        }
    }
}
