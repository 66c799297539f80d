using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ClientControlPanel.CommonItems;
using ClientExtensions.Helpers;
using Extensions;
using Prism.Mvvm;

namespace ClientControlPanel.Extentions
{
    /// <summary>
    /// Filters of the statement approval table: by author, by statement type and by period. A list
    /// filter with nothing selected lets every statement through; the period lets through the
    /// statements that overlap it. The lists hold the authors and types of the loaded statements.
    /// </summary>
    public class StatementsFilterManager : BindableBase
    {
        private ObservableCollection<StatementEx> statements;
        private DateTime default_date_start;
        private DateTime default_date_end;
        private DateTime filter_date_start;
        private DateTime filter_date_end;
        private bool is_any_filter_enabled;

        public ObservableCollection<Filter> UsersFilters { get; } = new ObservableCollection<Filter>();

        public ObservableCollection<Filter> TypesFilters { get; } = new ObservableCollection<Filter>();

        public DateTime FilterDateStart { get => filter_date_start; set => SetProperty(ref filter_date_start, value); }

        public DateTime FilterDateEnd { get => filter_date_end; set => SetProperty(ref filter_date_end, value); }

        public bool IsAnyFilterEnabled { get => is_any_filter_enabled; private set => SetProperty(ref is_any_filter_enabled, value); }

        public void Initialize(ObservableCollection<StatementEx> statements_collection, DateTime date_start, DateTime date_end)
        {
            statements = statements_collection;
            SetDefaultDates(date_start, date_end);
        }

        /// <summary>
        /// Sets the period filter to the loaded period and adds list entries for authors and types
        /// that appeared since; selections already made are kept.
        /// </summary>
        public void SetDefaultDates(DateTime date_start, DateTime date_end)
        {
            default_date_start = FilterDateStart = date_start;
            default_date_end = FilterDateEnd = date_end;

            foreach (StatementEx statement in statements ?? Enumerable.Empty<StatementEx>())
            {
                AddMissing(UsersFilters, statement.User.User.Id, statement.User.User.FullNameLong);
                AddMissing(TypesFilters, statement.Statement.StatementType, statement.Statement.StatementType.GetEnumDescription());
            }
        }

        public void CheckAnyFilterEnabled()
        {
            IsAnyFilterEnabled = UsersFilters.Any(filter => filter.IsSelected)
                                 || TypesFilters.Any(filter => filter.IsSelected)
                                 || FilterDateStart != default_date_start
                                 || FilterDateEnd != default_date_end;
        }

        public void FilterStatement(StatementEx statement)
        {
            statement.IsVisible = Passes(UsersFilters, statement.User.User.Id)
                                  && Passes(TypesFilters, statement.Statement.StatementType)
                                  && statement.Statement.StartPeriod.Date <= FilterDateEnd.Date
                                  && statement.Statement.EndPeriod.Date >= FilterDateStart.Date;
        }

        private static bool Passes(IEnumerable<Filter> filters, object value)
        {
            var selected = filters.Where(filter => filter.IsSelected).ToList();
            return selected.Count == 0 || selected.Any(filter => Equals(filter.AdditionalData, value));
        }

        private static void AddMissing(ObservableCollection<Filter> filters, object value, string name)
        {
            if (filters.All(filter => !Equals(filter.AdditionalData, value)))
                filters.Add(new Filter { Name = name, AdditionalData = value });
        }
    }
}
