using ClientLogic;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem;
using CoreLogicC;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LicenseType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientUserControls.AbstractClasses.ProfilesSummaryTable
{
    /// <summary>
    /// A summary table of the private profiles for one period: one row per user, which the derived
    /// table fills from the profiles, and the data every table adds to its rows (productivity over
    /// time, nearest absence, rating history, warnings). Columns follow the server's flags.
    /// </summary>
    public abstract class SummaryTableBase : BindableBase
    {
        private protected readonly IProfileSummaryTableLogic summary_table_logic;
        private string table_name;

        protected SummaryTableBase()
        {
            summary_table_logic = CoreLogicFactory.Instance.ProfileSummaryTableLogic;
            // The flags are read once per table, so the columns stay as the server allowed them
            // when the table was built.
            ServerFlags = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan();
            PrivateProfilesRows = new ObservableCollection<SummaryTableRow>();
        }

        public SummaryProfilesTableType TableType { get; protected set; }

        public string TableName
        {
            get => table_name;
            protected set => SetProperty(ref table_name, value);
        }

        public ObservableCollection<SummaryTableRow> PrivateProfilesRows { get; }

        protected IProfileSummaryTableLogic SummaryTableLogic => summary_table_logic;

        protected GlobalServerCanResult ServerFlags { get; }

        protected bool CurrentDayPointsFlag => ServerFlags.CurrentDayPoints;
        protected bool UtilizationRateFlag => ServerFlags.WorkingTimeUtilizationRate;
        protected bool GipTableFlag => ServerFlags.GipTable;
        protected bool LeagueFlag => ServerFlags.LeaguesInRanking;

        protected abstract void SetTableName();

        private protected abstract SummaryTableRow ConfigurePrivateProfileInfo(CommonPrivateProfileInfo pp_info, CommonUser common_user);

        protected abstract Task InitAsync();

        /// <summary>
        /// (Re)loads the rows of the table; the view model of the summary table calls it.
        /// </summary>
        public Task LoadAsync() => InitAsync();

        protected abstract Task InitLeagueInfoAsync();

        protected abstract void SetScoreInfo(SummaryTableRow row_info, CommonPrivateProfileInfo profile_info, int sum_of_scores);

        protected static void ThrowExceptionIfNull(object value, string name)
        {
            if (value is null) throw new ArgumentNullException(name);
        }

        protected async Task InitProductivityOverTimeAsync()
        {
            // A null answer becomes an empty dictionary, so every row is still called, with null
            // for a user the server has no data for.
            Dictionary<int, ProductivityOverTime> productivities = await summary_table_logic.GetProductivityOverTimeAsync(CancellationToken.None)
                                                                   ?? new Dictionary<int, ProductivityOverTime>();
            foreach (SummaryTableRow row in PrivateProfilesRows)
                row.LoadProductivityOverTimeInfo(productivities.TryGetValue(row.User.Id, out var productivity) ? productivity : null);
        }

        protected async Task InitNearestStatementsAsync()
        {
            // Statements for users outside the table are skipped. Each one is searched for among
            // the rows and loaded in turn, so rows fill one after another.
            CommonStatement[] statements = await summary_table_logic.GetNearestStatementsAsync(CancellationToken.None) ?? new CommonStatement[0];
            foreach (CommonStatement statement in statements)
            {
                SummaryTableRow row = PrivateProfilesRows.FirstOrDefault(r => r.User.Id == statement.IdUser);
                if (row != null) await row.LoadStatementInfoAsync(statement);
            }
        }

        protected async Task InitHistoriesRatingAsync(DateScope date_scope)
        {
            Dictionary<int, RatingHistory[]> histories = await summary_table_logic.GetRatingHistoriesAsync(date_scope, CancellationToken.None)
                                                         ?? new Dictionary<int, RatingHistory[]>();
            foreach (SummaryTableRow row in PrivateProfilesRows)
                row.LoadHistoryRating((row.User.Id, histories.TryGetValue(row.User.Id, out var history) ? history : null));
        }

        /// <summary>
        /// A user the server no longer reports gets an empty list, which takes an old warning away.
        /// </summary>
        protected async Task InitInvalidProjectsAsync()
        {
            Dictionary<int, InvalidProject[]> invalid_projects = await summary_table_logic.GetInvalidProjectsAsync(CancellationToken.None)
                                                                 ?? new Dictionary<int, InvalidProject[]>();
            var processed = ProfilesSummaryTableClientLogic.Instance.GetProcessedInvalidProjectsFromSettings(invalid_projects);
            foreach (SummaryTableRow row in PrivateProfilesRows)
                row.LoadInvalidProjectsWarnings(processed.TryGetValue(row.User.Id, out var payload)
                    ? payload
                    : (Array.Empty<InvalidProject>(), true, false));
        }

        protected async Task InitExceedingMediansAsync()
        {
            Dictionary<int, ExceedingMedian[]> medians = await summary_table_logic.GetExceedingMedianAsync(CancellationToken.None)
                                                         ?? new Dictionary<int, ExceedingMedian[]>();
            var processed = ProfilesSummaryTableClientLogic.Instance.GetProcessedExceedMedianWarningFromSettings(medians);
            foreach (SummaryTableRow row in PrivateProfilesRows)
                if (processed.TryGetValue(row.User.Id, out var payload)) row.LoadExceedMedianWarnings(payload);
        }

        protected async Task InitDecreasedProductivityAsync()
        {
            Dictionary<int, DecreasedProductivityComplex> decreases = await summary_table_logic.GetDecreasedProductivityAsync(CancellationToken.None)
                                                                      ?? new Dictionary<int, DecreasedProductivityComplex>();
            var processed = ProfilesSummaryTableClientLogic.Instance.GetProcessedDecreaseProductivityWarningFromSettings(decreases);
            foreach (SummaryTableRow row in PrivateProfilesRows)
                if (processed.TryGetValue(row.User.Id, out var payload)) row.LoadDecreaseProductivity(payload);
        }

        /// <summary>
        /// The counter of unread warnings is set to those of the table, and each user with a new
        /// unread warning gets an analytics notification.
        /// </summary>
        protected void NotifyAnalyticNotification()
        {
            var analytic_notification = LANROTONotification.Instace.AnalyticNotification;

            // The shared counter is moved by the difference so it ends equal to this table's
            // unread count. For example, 5 unread with the counter at 7 decrements it by 2.
            int not_read = PrivateProfilesRows.Sum(row => row.Warnings.Count(w => !w.IsRead));
            int difference = not_read - analytic_notification.NotReadWarningCount;
            if (difference > 0) analytic_notification.IncrementWarningCount(difference);
            else if (difference < 0) analytic_notification.DecrementWarningCount(-difference);

            // One notification goes to each user with at least one new unread warning, not one per
            // warning. Every call raises them again for rows that still hold such warnings.
            foreach (SummaryTableRow row in PrivateProfilesRows.Where(r => r.Warnings.Any(w => w.IsNew && !w.IsRead)))
                analytic_notification.NewAnalyticNotification(row.User.Id);
        }
    }
}
