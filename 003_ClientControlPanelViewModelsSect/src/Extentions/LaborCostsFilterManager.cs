using System;
using System.Collections.ObjectModel;
using System.Linq;
using ClientControlPanel.CommonItems;
using ClientExtensions.Helpers;
using Prism.Mvvm;

namespace ClientControlPanel.Extentions
{
    /// <summary>
    /// Filters of the labor cost table: by reason (project or Bill 25 reason, all selected at
    /// first) and by a period within the loaded one. AllReasonsSelected shows the reason list's
    /// state: true when all are selected, false when none, null in between.
    /// </summary>
    public class LaborCostsFilterManager : BindableBase
    {
        private DateTime default_date_start;
        private DateTime default_date_end;
        private DateTime filter_date_start;
        private DateTime filter_date_end;
        private bool is_any_filter_enabled;
        private bool? all_reasons_selected = true;

        public ObservableCollection<Filter> ReasonsFilters { get; } = new ObservableCollection<Filter>();

        public DateTime FilterDateStart { get => filter_date_start; set => SetProperty(ref filter_date_start, value); }

        public DateTime FilterDateEnd { get => filter_date_end; set => SetProperty(ref filter_date_end, value); }

        public bool IsAnyFilterEnabled { get => is_any_filter_enabled; private set => SetProperty(ref is_any_filter_enabled, value); }

        /// <summary>Setting true or false selects or clears every reason.</summary>
        public bool? AllReasonsSelected
        {
            get => all_reasons_selected;
            set
            {
                if (!SetProperty(ref all_reasons_selected, value) || value is null)
                    return;
                foreach (Filter filter in ReasonsFilters)
                    filter.IsSelected = value.Value;
            }
        }

        public void Initialize(ObservableCollection<LaborCostReason> reasons)
        {
            ReasonsFilters.Clear();
            foreach (LaborCostReason reason in reasons)
                ReasonsFilters.Add(new Filter { Name = reason.ReasonName, AdditionalData = reason, IsSelected = true });
            CheckThreeState();
        }

        /// <summary>The loaded period changed: the period filter is reset to it.</summary>
        public void SelectedDateChanged(DateTime date_start, DateTime date_end)
        {
            default_date_start = FilterDateStart = date_start;
            default_date_end = FilterDateEnd = date_end;
        }

        /// <summary>
        /// Visible when the record lies in the filter period and its reason is selected; a record
        /// whose reason is not in the list is hidden only while some reason is cleared.
        /// </summary>
        public void FilterLaborCost(LaborCostEx labor_cost)
        {
            var costs = labor_cost.BaseCosts;
            bool is_project = costs.IdProject != null;
            Filter reason_filter = ReasonsFilters.FirstOrDefault(filter => filter.AdditionalData is LaborCostReason reason
                && (reason.ReasonType == "Проекты") == is_project
                && reason.ReasonId == (is_project ? costs.IdProject : costs.IdBillReason));

            bool reason_passes = reason_filter?.IsSelected ?? ReasonsFilters.All(filter => filter.IsSelected);
            labor_cost.IsVisible = reason_passes && costs.DateTimeLocal.Date >= FilterDateStart.Date && costs.DateTimeLocal.Date <= FilterDateEnd.Date;
        }

        public void CheckAnyFilterEnabled()
        {
            IsAnyFilterEnabled = ReasonsFilters.Any(filter => !filter.IsSelected)
                                 || FilterDateStart != default_date_start
                                 || FilterDateEnd != default_date_end;
        }

        public void CheckThreeState()
        {
            all_reasons_selected = ReasonsFilters.All(filter => filter.IsSelected) ? true
                : ReasonsFilters.Any(filter => filter.IsSelected) ? (bool?)null : false;
            RaisePropertyChanged(nameof(AllReasonsSelected));
        }
    }
}
