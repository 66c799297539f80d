/*
 * Keeps the list of overtime entries for a work-after-hours statement, together with a formatted
 * running total. The list is seeded from saved drafts, or with one empty entry if there are none.
 * Entries can be added by copying the last one to the next day, removed, or pasted from
 * tab-separated clipboard text. A collection-change handler subscribes to each added entry, so a
 * change to its SumOfHours recomputes the total just as any add or remove does. On submit,
 * duplicate entries are removed, the rest become date ranges, and they are sent with the manager
 * name and note.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ClientCommand;
using ClientExtensions.Helpers;
using ClientLogic;
using ClientUserControls.Helpers.PrivateProfile;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;
using Humanizer;
using CoreLogicC;

namespace ClientUserControls.ViewModels.Dialog.Applications.Items
{
    public sealed class CreateWorkAfterHoursStatementData : CreateStatementData
    {
        private string total_over_work;
        /// <summary>
        /// Entries the handler is currently subscribed to. A Reset event carries no OldItems, so
        /// this list is what lets Reset unsubscribe them.
        /// </summary>
        private readonly List<INotifyPropertyChanged> subscribed_items = new List<INotifyPropertyChanged>();

        public string TotalOverWork
        {
            get => total_over_work;
            private set
            {
                // No notification is raised when the formatted total text has not changed.
                if (total_over_work == value) return;
                total_over_work = value;
                RaisePropertyChanged("TotalOverWork");
            }
        }

        public SyncCommand AddNewOverWorkCommand { get; }
        public SyncCommand<OverworkStatementData> RemoveOverWorkCommand { get; }
        public SyncCommand PasteDataFromExcelCommand { get; }
        public ObservableCollection<OverworkStatementData> OverworkDates { get; private set; } = new ObservableCollection<OverworkStatementData>();
        public CreateWorkAfterHoursStatementData(DateTime date_today)
        {
            AddNewOverWorkCommand = new SyncCommand(() =>
            {
                if (OverworkDates.Count > 0)
                {
                    var last_overwork = OverworkDates.Last();
                    // An invalid last entry blocks adding, so a bad entry is never copied forward.
                    if (last_overwork.HasError) return;
                    // The new entry repeats the last entry's From and To one day later; for
                    // example, a last entry on day D yields day D+1 with the same times.
                    var new_overwork_data = new OverworkStatementData(last_overwork.Date.AddDays(1),
                        last_overwork.From, last_overwork.To);
                    OverworkDates.Add(new_overwork_data);
                    return;
                }

                var first_overwork_data = new OverworkStatementData();
                OverworkDates.Add(first_overwork_data);
            });
            RemoveOverWorkCommand = new SyncCommand<OverworkStatementData>(o =>
            {
                // The entry is disposed before removal. Remove then raises CollectionChanged,
                // which unsubscribes the entry and recomputes the total.
                o.Dispose();
                OverworkDates.Remove(o);
            });
            PasteDataFromExcelCommand = new SyncCommand(() =>
            {
                PasteDataFromExcel();
            });
            // The handler is attached before the drafts are added, so every draft entry is
            // subscribed and counted as well.
            OverworkDates.CollectionChanged += CollectionChanged;
            var overwork_drafts = LANROTOSettings.Instance.StatementsSettingsLogic.GetOverworkDrafts();
            foreach (var overwork in overwork_drafts)
            {
                OverworkDates.Add(new OverworkStatementData(overwork.Date, overwork.From, overwork.To));
            }

            // With no drafts, one empty entry is added so the list is not empty when the dialog
            // opens.
            if (OverworkDates.Count == 0)
            {
                var overwork_item = new OverworkStatementData();
                OverworkDates.Add(overwork_item);
            }

            CalculateTotalOverWork();
        }

        private void PasteDataFromExcel()
        {
            if (Clipboard.ContainsText(TextDataFormat.Text))
            {
                var clipboard_data = Clipboard.GetText(TextDataFormat.Text);
                // Rows are split on the platform newline with blank rows dropped. Each row is then
                // split on tabs with empty cells dropped too, so an empty middle cell shifts the
                // later columns left.
                var split_data = clipboard_data.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var data in split_data)
                {
                    var split_lines = data.Split(new[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
                    // A row with fewer than three cells shows a message, which is not awaited, and
                    // stops the paste. Rows before it stay added, and cells past the third are
                    // ignored.
                    if (split_lines.Length < 3)
                    {
                        LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                            "Не удалось разобрать формат данных. Должно быть 3 колонки: дата, время от, время до.");
                        break;
                    }
                    // The three cells are passed to OverworkStatementData as raw strings.
                    var overwork_date = new OverworkStatementData(split_lines[0], split_lines[1], split_lines[2]);
                    OverworkDates.Add(overwork_date);
                }
            }
        }

        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var new_item in e.NewItems)
                    {
                        // Only items that raise PropertyChanged are subscribed and tracked.
                        if (new_item is INotifyPropertyChanged new_item_observable)
                        {
                            new_item_observable.PropertyChanged += OnPropertyChanged;
                            subscribed_items.Add(new_item_observable);
                        }
                    }

                    CalculateTotalOverWork();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var old_item in e.OldItems)
                    {
                        if (old_item is INotifyPropertyChanged old_item_observable)
                        {
                            old_item_observable.PropertyChanged -= OnPropertyChanged;
                            subscribed_items.Remove(old_item_observable);
                        }
                    }

                    CalculateTotalOverWork();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (var old_item in e.OldItems)
                    {
                        if (old_item is INotifyPropertyChanged old_item_observable)
                        {
                            old_item_observable.PropertyChanged -= OnPropertyChanged;
                            subscribed_items.Remove(old_item_observable);
                        }
                    }

                    CalculateTotalOverWork();
                    break;
                case NotifyCollectionChangedAction.Move:
                    CalculateTotalOverWork();
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset unsubscribes from every tracked item, since the event names none of
                    // them.
                    foreach (var old_item_observable in subscribed_items)
                    {
                        old_item_observable.PropertyChanged -= OnPropertyChanged;
                    }
                    subscribed_items.Clear();

                    CalculateTotalOverWork();
                    break;
                default:
                    // Any other action value throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to SumOfHours affects the total; other property changes are ignored.
            if (e.PropertyName == "SumOfHours")
            {
                CalculateTotalOverWork();
            }
        }

        private void CalculateTotalOverWork()
        {
            // Sums every entry's SumOfHours starting from zero, so 2h and 1h30m give 3h30m, and an
            // empty list gives zero. The sum is then formatted by TimeSpanHelper.HumanizeTimeSpan.
            var commonSpan = OverworkDates.Aggregate(TimeSpan.Zero,
                (current, overworkDate) => current + overworkDate.SumOfHours);
            TotalOverWork = TimeSpanHelper.HumanizeTimeSpan(commonSpan);
        }

        private async Task ValidateAndClearEqualOverworksAsync()
        {
            // Entries count as equal when OverworkComparer says so. Any group of two or more means
            // the list contains duplicates.
            var contains_duplicates = OverworkDates.GroupBy(x => x, OverworkStatementData.OverworkComparer)
                .Any(g => g.Count() > 1);
            if (!contains_duplicates) return;
            // Removal waits until the awaited message task completes.
            await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Имеются повторяющиеся переработки, они будут удалены при отправке");
            var processed_items = OverworkDates.GetSameAndUniqueItems(OverworkStatementData.OverworkComparer);
            // Each entry in Item2 is disposed and removed. Removal goes through CollectionChanged,
            // which unsubscribes the entry and updates the total.
            foreach (var overwork in processed_items.Item2)
            {
                overwork.Dispose();
                OverworkDates.Remove(overwork);
            }
        }

        /// <summary>
        /// True when the manager name is blank, the list is empty, a validation error exists, or
        /// any entry reports its own error.
        /// </summary>
        public override bool HasError => !(!string.IsNullOrWhiteSpace(ManagerName) && OverworkDates.Count > 0 && !HasErrors) || 
                                         OverworkDates.Any(o => o.HasError);

        private List<DateRange> overworks_list;

        public List<DateRange> OverworksList
        {
            get => overworks_list;
            set => SetProperty(ref overworks_list, value);
        }

        public async Task CreateAndCheckDateRange()
        {
            await ValidateAndClearEqualOverworksAsync();
            // A new list is created on each call and ranges are added after assignment. Bindings
            // are therefore notified of the new instance, not of each added range.
            OverworksList = new List<DateRange>();
            foreach (var overwork_date in OverworkDates)
            {
                var overwork_date_range = OverworkStatementData.GetOverworkDateRange(overwork_date);
                // Entries for which GetOverworkDateRange returns null are left out of the request.
                if (overwork_date_range != null)
                {
                    OverworksList.Add(overwork_date_range);
                }
            }
        }

        protected internal override async Task<CommonStatement> CreateStatementAsync()
        {
            await CreateAndCheckDateRange();
            // With no usable range, a message is shown and null is returned without sending
            // anything.
            if (OverworksList.Count == 0)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Повторяющиеся переработки будут удалены при отправке.");
                return null;
            }
            var common_statement = await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(CoreLogicFactory.Instance.StatementLogic
                .CreateStatementWorkAfterHoursAsync(OverworksList.ToArray(),
                    ManagerName,
                    StatementType.WorkAfterHours,
                    string.IsNullOrWhiteSpace(Notation) ? null : Notation));
            // Every entry is disposed after the request whatever it returned, while staying in
            // OverworkDates.
            foreach (var overwork in OverworkDates)
            {
                overwork.Dispose();
            }
            return common_statement;
        }
    }
}
