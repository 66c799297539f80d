using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.ExcelReporting.Utilities;
using ClientUserControls.AbstractClasses.ProfilesSummaryTable;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.Tables;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.Reports;
using Extensions;
using Microsoft.Win32;
using Prism.Regions;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab
{
    /// <summary>
    /// The summary table tab: the day table and last month's table. The selected one is loaded on
    /// first show and reloaded by the update command; it can be saved as an Excel sheet, and last
    /// month's table also as the bonus order.
    /// </summary>
    public sealed class ProfilesSummaryTableViewModel : DefaultBase
    {
        /// <summary>
        /// Tables loaded at least once. A table is added before its load starts, so selecting it
        /// again during the load does not start a second one.
        /// </summary>
        private readonly HashSet<SummaryTableBase> loaded_tables = new HashSet<SummaryTableBase>();
        private SummaryTableBase selected_table;

        public ProfilesSummaryTableViewModel()
        {
            // Tables[0], the day table, is the one selected on first navigation.
            Tables = new SummaryTableBase[] { new DayTable(), new LastMonthTable() };
            UpdateAsyncCommand = new AsyncCommand(async _ => await LoadAsync(SelectedTable));
            ExportToExcelAsyncCommand = new AsyncCommand(async _ => await ExportToExcelAsync());
            // Only last month's table carries the ranking the order is built from.
            CreateBonusOrderAsyncCommand = new AsyncCommand(async _ => await CreateBonusOrderAsync(),
                _ => SelectedTable?.TableType == SummaryProfilesTableType.LastMonth);
        }

        public IReadOnlyList<SummaryTableBase> Tables { get; }

        /// <summary>
        /// A table is loaded the first time it is selected.
        /// </summary>
        public SummaryTableBase SelectedTable
        {
            get => selected_table;
            set
            {
                if (!SetProperty(ref selected_table, value) || value == null) return;
                // Whether the bonus order command can run depends on the selected table.
                CreateBonusOrderAsyncCommand.RaiseCanExecuteChanged();
                // Selecting a table that was loaded before shows its data as it is; only the
                // update command reloads it.
                if (!loaded_tables.Contains(value)) LoadAsync(value).ForgetSafely();
            }
        }

        public IAsyncCommand UpdateAsyncCommand { get; }
        public IAsyncCommand ExportToExcelAsyncCommand { get; }
        public AsyncCommand CreateBonusOrderAsyncCommand { get; }

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            // Returning to the tab keeps the table chosen before.
            if (SelectedTable == null) SelectedTable = Tables[0];
        }

        private async Task LoadAsync(SummaryTableBase table)
        {
            if (table == null) return;
            // Recorded before the await, so a table whose load failed also counts as loaded and is
            // reloaded only by the update command.
            loaded_tables.Add(table);
            await table.LoadAsync();
        }

        private async Task ExportToExcelAsync()
        {
            if (SelectedTable == null) return;
            // A cancelled save dialog ends the export with nothing written.
            string path = AskFileName($"{SelectedTable.TableName}.xlsx", "Excel (*.xlsx)|*.xlsx");
            if (path == null) return;

            var provider = new ExcelProvider();
            provider.Generate(SelectedTable.PrivateProfilesRows.ToList(), Array.Empty<string>(), SelectedTable.TableName);
            // Only the file write runs off the UI thread; the sheet is built before it.
            await Task.Run(() => File.WriteAllBytes(path, provider.File));
        }

        /// <summary>
        /// The order lists the ranked users of last month by place, each with the bonus of that
        /// place (BonusEmployee.MonthBonuses; places beyond the list get none).
        /// </summary>
        private async Task CreateBonusOrderAsync()
        {
            // The order is for the month before today's: in March it names February, and in
            // January it names December of the previous year.
            DateTime last_month = DateTime.Today.AddMonths(-1);
            string month = last_month.ToString("MMMM", CultureInfo.CurrentCulture);
            string path = AskFileName($"Приказ о премировании за {month} {last_month.Year}.docx", "Word (*.docx)|*.docx");
            if (path == null) return;

            // Unranked rows (no position, or a position of 0 or less) are left out, and a user
            // without a score gets contribution 0. Place 1 takes MonthBonuses[0]; with three
            // bonuses, places 4 and below get 0.
            List<BonusEmployee> employees = SelectedTable.PrivateProfilesRows
                .Where(row => row.RankingPosition != null && row.RankingPosition.Current > 0)
                .OrderBy(row => row.RankingPosition.Current)
                .Select(row => new BonusEmployee
                {
                    Position = row.RankingPosition.Current,
                    FullName = row.User.FullNameLong,
                    PersonnelNumber = row.User.PersonnelNumber,
                    Contribution = row.Score?.Value ?? 0,
                    Bonus = row.RankingPosition.Current <= BonusEmployee.MonthBonuses.Length
                        ? BonusEmployee.MonthBonuses[row.RankingPosition.Current - 1]
                        : 0
                }).ToList();

            // The month is passed zero-based (January is 0), along with its name and year.
            await Task.Run(() => new BonusOrderGenerator().GenerateBonusOrder(path, employees, DateTime.Today,
                last_month.Month - 1, month, last_month.Year));
        }

        private static string AskFileName(string file_name, string filter)
        {
            var dialog = new SaveFileDialog { FileName = file_name, Filter = filter };
            // ShowDialog gives null or false when the dialog is cancelled, and both return null
            // here.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
