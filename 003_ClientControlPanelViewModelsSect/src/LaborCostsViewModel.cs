/*
 * Drives a WPF panel for viewing and entering labor cost records of one chosen user over a date
 * range. The list of reasons is built once in InitializeAsync from bill-25 reasons and the user's
 * non-virtual projects. Every record's display name is later resolved against that list by its
 * type tag and id. Typing a user search, changing dates or user, filtering and searching reasons
 * each only start or restart a timer on an ITimerActionInterrupter, and the timer's callback does
 * the work after stopping its own timer. Loaded records live in LaborCostsCollection and are run
 * through Filtration, while NewLaborCostsCollection holds draft rows that CreateNewLaborCostsAsync
 * sends through admin_control_panel_logic one by one.
 */
using ClientCommand;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientControlPanel.Extentions;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using Prism.Mvvm;
using CoreLogicC;
using CoreLogicC.ClaimRelationsLogicNamespace;
using CoreLogicC.ProjectHistoryLogicNamespace;
using CoreLogicC.ProjectLogicNamespace;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    /// <summary>
    /// Grid and tab commands set the selection state (SelectedLaborCost, SelectedLaborCostReason,
    /// SelectedNewLaborCost, SelectedTabName), and EditAsync and SetSelectedReasonForNewCost read
    /// it. The order in which the view raises those commands therefore decides which row and which
    /// reason are used.
    /// </summary>
    public class LaborCostsViewModel : SectionContentBase
    {
        private string user_search;
        /// <summary>
        /// There is one interrupter per delayed action. All four use the interval from
        /// ApplicationGlobalNames.UserSearchTriggeringInterval and are disposed in Dispose.
        /// </summary>
        private readonly ITimerActionInterrupter user_search_interrupter;
        private readonly ITimerActionInterrupter user_date_selection_interrupter;
        private readonly ITimerActionInterrupter filter_interrupter;
        private readonly ITimerActionInterrupter available_interrupter;
        private CommonUser selected_user;
        private DateTime selected_date_start;
        private DateTime selected_date_end;
        private string selected_date_name;
        private string selected_date_range_tooltip;
        private bool is_user_search_popup_open;
        private LaborCostEx selected_labor_cost;
        private LaborCostsFilterManager filtration;
        private bool can_user_search;
        /// <summary>
        /// Set only when a reason is picked outside the create tab; EditAsync prefers it over the
        /// reason matched from the row itself.
        /// </summary>
        private LaborCostReason selected_labor_cost_reason;
        private string available_search_string;
        /// <summary>
        /// Holds the header text of the current tab; the value "Создать" marks the tab where draft
        /// rows are prepared.
        /// </summary>
        private string selected_tab_name;
        private LaborCostEx selected_new_labor_cost;

        /// <summary>
        /// Turned off once a user has been chosen, so that the next user search run only closes the
        /// popup; StartUserSearchAsync turns it back on.
        /// </summary>
        private bool CanUserSearch
        {
            get => can_user_search;
            set => SetProperty(ref can_user_search, value);
        }
        public string UserSearch
        {
            get => user_search;
            set => SetProperty(ref user_search, value);
        }

        public ObservableCollection<CommonUser> UsersCollection { get; set; }

        public ObservableCollection<LaborCostEx> LaborCostsCollection { get; set; }
        public ObservableCollection<LaborCostEx> NewLaborCostsCollection { get; set; }
        public ObservableCollection<LaborCostReason> AvailableReasonsCollection { get; set; }


        public LaborCostEx SelectedLaborCost
        {
            get => selected_labor_cost;
            set => SetProperty(ref selected_labor_cost, value);
        }
        public LaborCostReason SelectedLaborCostReason
        {
            get => selected_labor_cost_reason; 
            set => SetProperty(ref selected_labor_cost_reason, value); 
        }

        public CommonUser SelectedUser
        {
            get => selected_user;
            set => SetProperty(ref selected_user, value);
        }

        public DateTime SelectedDateStart
        {
            get => selected_date_start;
            set => SetProperty(ref selected_date_start, value);
        }

        public DateTime SelectedDateEnd
        {
            get => selected_date_end;
            // Any assigned value is moved to 23:59:59 of its day, so the end bound covers the
            // whole last day; assigning midnight of the 31st stores the 31st at 23:59:59.
            set => SetProperty(ref selected_date_end, new(value.Year, value.Month, value.Day, 23, 59, 59));
        }

        public string SelectedDateName
        {
            get => selected_date_name; 
            set => SetProperty(ref selected_date_name, value); 
        }

        public string SelectedDateRangeTooltip
        {
            get => selected_date_range_tooltip;
            set => SetProperty(ref selected_date_range_tooltip, value);
        }

        public bool IsUserSearchPopupOpen
        {
            get => is_user_search_popup_open;
            set => SetProperty(ref is_user_search_popup_open, value);
        }

        public LaborCostsFilterManager Filtration
        {
            get => filtration; 
            set => SetProperty(ref filtration, value);
        }

        private string AvailableSearchString
        {
            get => available_search_string;
            set => SetProperty(ref available_search_string, value);
        }

        private string SelectedTabName
        {
            get => selected_tab_name;
            set => SetProperty(ref selected_tab_name, value);
        }

        public LaborCostEx SelectedNewLaborCost
        {
            get => selected_new_labor_cost;
            set => SetProperty(ref selected_new_labor_cost, value);
        }






        /// <summary>
        /// The commands that take a DataGridCellInfo or a TabItem receive view objects and return
        /// early when that object is not the expected item.
        /// </summary>
        public SyncCommand SearchUserCommand { get; }

        public SyncCommand FilteringCommand { get; }

        public SyncCommand MonthForwardCommand { get; }
        public SyncCommand MonthBackCommand { get; }
        public SyncCommand SelectedDatesChangedCommand { get; }
        public SyncCommand SelectedUserChangedCommand { get; }

        public IAsyncCommand AddNewLaborCostCommand { get; }
        public SyncCommand<TabItem> LaborCostsSelectedTabChangedCommand { get; }
        public SyncCommand<LaborCostReason> SetSelectedReasonForNewCostCommand { get; }
        public IAsyncCommand CreateNewLaborCostsCommand { get; }
        public SyncCommand<LaborCostEx> DeleteNewLaborCostCommand { get; }
        public IAsyncCommand<LaborCostEx> DuplicateNewLaborCostCommand { get; }
        public SyncCommand<DataGridCellInfo> SetSelectedNewLaborCostCommand { get; }
        public SyncCommand<LaborCostEx> LostFocusNewLaborCostCommand { get; }


        public IAsyncCommand<LaborCostEx> RemoveLaborCostCommand { get; }
        public SyncCommand<DataGridCellInfo> SetSelectedLaborCostCommand { get; }
        public SyncCommand UpdateTableCommand { get; }
        public SyncCommand ClearSearchCommand { get; }
        public SyncCommand ClearAvailableReasonVisibilityCommand { get; }
        public SyncCommand<string> SearchAvailableReasonCommand { get; }




        public IAsyncCommand EditCommand { get; }

        public LaborCostsViewModel()
        {
            UsersCollection = new ObservableCollection<CommonUser>();
            LaborCostsCollection = new ObservableCollection<LaborCostEx>();
            NewLaborCostsCollection = new ObservableCollection<LaborCostEx>();
            AvailableReasonsCollection = new ObservableCollection<LaborCostReason>();
            Filtration = new LaborCostsFilterManager();
            CanUserSearch = true;
            // The current month is shown at first.
            SelectedDateStart = DateTime.Today.FirstDayInMonth();
            SelectedDateEnd = DateTime.Today.GetLastDaysOfMonths();

            // All four interrupters share this one interval, so changing the setting changes every
            // delay at once.
            var interval = TimeSpan.FromMilliseconds(ApplicationGlobalNames.UserSearchTriggeringInterval);
            user_search_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(() => StartUserSearchAsync().ForgetSafely(), interval);
            user_date_selection_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(() => SelectedDatesOrUserChanged().ForgetSafely(), interval);
            filter_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(StartFiltering, interval);
            available_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(() => SearchAvailableReason().ForgetSafely(), interval);

            // These commands do no work themselves; they only start or restart a timer whose
            // callback runs the search or the filtering.
            SearchUserCommand = new SyncCommand(user_search_interrupter.StartOrRestartTimer);
            FilteringCommand = new SyncCommand(filter_interrupter.StartOrRestartTimer);
            // A month step reloads like a change of the dates.
            MonthForwardCommand = new SyncCommand(() => { MonthForward(); user_date_selection_interrupter.StartOrRestartTimer(); });
            MonthBackCommand = new SyncCommand(() => { MonthBack(); user_date_selection_interrupter.StartOrRestartTimer(); });
            // Date changes and user changes share one interrupter and the same callback,
            // SelectedDatesOrUserChanged.
            SelectedDatesChangedCommand = new SyncCommand(user_date_selection_interrupter.StartOrRestartTimer);
            SelectedUserChangedCommand = new SyncCommand(user_date_selection_interrupter.StartOrRestartTimer);
            AddNewLaborCostCommand = new AsyncCommand(_ => AddNewLaborCost());
            LaborCostsSelectedTabChangedCommand = new SyncCommand<TabItem>(LaborCostsSelectedTabChanged);
            SetSelectedReasonForNewCostCommand = new SyncCommand<LaborCostReason>(SetSelectedReasonForNewCost);
            // Creation requires SelectedUser because each created row is sent with
            // SelectedUser.Id.
            CreateNewLaborCostsCommand = new AsyncCommand(_ => CreateNewLaborCostsAsync(), _ => SelectedUser != null);
            DeleteNewLaborCostCommand = new SyncCommand<LaborCostEx>(DeleteNewLaborCost);
            DuplicateNewLaborCostCommand = new AsyncCommand<LaborCostEx>(DuplicateNewLaborCost);
            SetSelectedNewLaborCostCommand = new SyncCommand<DataGridCellInfo>(SetSelctedNewLaborCost);
            LostFocusNewLaborCostCommand = new SyncCommand<LaborCostEx>(LostFocusNewLaborCost);
            RemoveLaborCostCommand = new AsyncCommand<LaborCostEx>(RemoveLaborCostAsync);
            SetSelectedLaborCostCommand = new SyncCommand<DataGridCellInfo>(SetSelectedLaborCost);
            // Reloading also requires SelectedUser, since GetLaborCostsAsync reads
            // SelectedUser.Id.
            UpdateTableCommand = new SyncCommand(UpdateTable, () => SelectedUser != null);
            ClearSearchCommand = new SyncCommand(ClearSearch);
            ClearAvailableReasonVisibilityCommand = new SyncCommand(ClearAvailableReasonVisibility);
            SearchAvailableReasonCommand = new SyncCommand<string>(PrepareSearchAvailableReason);
            EditCommand = new AsyncCommand(_ => EditAsync());
        }


        /// <summary>
        /// Makes every reason visible again, undoing a text search in the reason list.
        /// </summary>
        private void ClearAvailableReasonVisibility()
        {
            foreach (var i in AvailableReasonsCollection)
            {
                i.IsVisible = true;
            }
        }

        /// <summary>
        /// Closes the popup on SelectedNewLaborCost, which SetSelctedNewLaborCost opened; the
        /// argument is checked for null and not used otherwise.
        /// </summary>
        private void LostFocusNewLaborCost(LaborCostEx obj)
        {
            if (obj == null)
            {
                return;
            }
            SelectedNewLaborCost.IsPopupOpen = false;
        }

        /// <summary>
        /// A click on a draft-grid cell makes its row the selected draft and opens that row's
        /// popup.
        /// </summary>
        private void SetSelctedNewLaborCost(DataGridCellInfo obj)
        {
            if (obj.Item is not LaborCostEx cost_ex)
            {
                return;
            }
            SelectedNewLaborCost = cost_ex;
            SelectedNewLaborCost.IsPopupOpen = true;
        }

        /// <summary>
        /// Also empties AvailableSearchString, so a SearchAvailableReason run that fires later
        /// shows every reason.
        /// </summary>
        private void ClearSearch()
        {
            foreach (var i in AvailableReasonsCollection)
            {
                i.IsVisible = true;
            }
            AvailableSearchString = string.Empty;
        }

        /// <summary>
        /// Saves the row in SelectedLaborCost after its reason or its date text was changed. The
        /// reason used is SelectedLaborCostReason if one was picked. Otherwise it is the reason
        /// whose name equals the row's CostsName and whose id equals the row's bill id or project
        /// id. If neither exists, nothing happens.
        /// </summary>
        private async Task EditAsync()
        {
            ClearSearch();
            ClearAvailableReasonVisibility();
            if (SelectedLaborCost == null)
            {
                return;
            }
            LaborCostReason? labor_cost_reason = SelectedLaborCostReason ?? AvailableReasonsCollection.FirstOrDefault(reason => reason.ReasonName == SelectedLaborCost.CostsName && ((reason.ReasonId == SelectedLaborCost.BaseCosts.IdBillReason) || (reason.ReasonId == SelectedLaborCost.BaseCosts.IdProject)));
            if (labor_cost_reason == null)
            {
                return;
            }

            // CostsDate is the edited text, parsed with the current culture; if it cannot be
            // parsed, a message is shown and both selections are cleared.
            if (DateTime.TryParse(SelectedLaborCost.CostsDate, out DateTime labor_cost_date) == false)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Ошибка в дате при изменении строки");
                SelectedLaborCost = null;
                SelectedLaborCostReason = null;
                return;
            }

            // When the name, the parsed date and the id all still match the stored record, nothing
            // has changed and no request is sent.
            if (Equals(SelectedLaborCost.CostsName, labor_cost_reason.ReasonName) && Equals(labor_cost_date, SelectedLaborCost.BaseCosts.DateTimeLocal) && (Equals(SelectedLaborCost.BaseCosts.IdBillReason, labor_cost_reason.ReasonId) || Equals(SelectedLaborCost.BaseCosts.IdProject, labor_cost_reason.ReasonId)))
            {
                return;
            }

            // The tag decides which id is sent: "Проекты" sends the reason id as the project id,
            // and any other tag sends it as the bill id; the other id stays null.
            int? project_id = null;
            int? bill_id = null;
            if (labor_cost_reason.ReasonType == "Проекты")
            {
                project_id = labor_cost_reason.ReasonId;
            }
            else
            {
                bill_id = labor_cost_reason.ReasonId;
            }

            // The row is captured before the await, so the failure callback restores that row even
            // if SelectedLaborCost changes in the meantime.
            var labor_cost_ex = SelectedLaborCost;
            var edited_labor_cost = await admin_control_panel_logic.EditLaborCostsAsync(SelectedLaborCost.BaseCosts.Id, labor_cost_date, project_id, bill_id, CancellationToken.None).HandleMethodExceptions(null, async () =>
                 {
                     SetLaborCostOnEditFailure(labor_cost_ex);
                 });
            // A null result ends the method here, leaving the row as it is or as the failure
            // callback set it.
            if (edited_labor_cost == null)
            {
                return;
            }

            // The edited record replaces the row with the same id. A fresh LaborCostEx is named
            // from the reason list and run through the filter. The old row is then removed and the
            // new one is added at the end of the collection.
            var existed_labor_cost = LaborCostsCollection.SingleOrDefault(ex => ex.BaseCosts.Id == edited_labor_cost.Id);
            if (existed_labor_cost == null)
            {
                return;
            }
            var new_labor_cost = new LaborCostEx(edited_labor_cost);
            // A record with no project id is looked up among "Счёт 25" reasons by its bill id, and
            // otherwise among "Проекты" reasons by its project id. If no reason matches, the name
            // stays as LaborCostEx set it.
            if (edited_labor_cost.IdProject == null)
            {
                var reason = AvailableReasonsCollection.SingleOrDefault(reason => reason.ReasonType == "Счёт 25" && reason.ReasonId == edited_labor_cost.IdBillReason.Value);
                if (reason != null)
                {
                    new_labor_cost.CostsName = reason.ReasonName;
                }
            }
            else
            {
                var reason = AvailableReasonsCollection.SingleOrDefault(reason => reason.ReasonType == "Проекты" && reason.ReasonId == edited_labor_cost.IdProject.Value);
                if (reason != null)
                {
                    new_labor_cost.CostsName = reason.ReasonName;
                }
            }
            Filtration.FilterLaborCost(new_labor_cost);
            LaborCostsCollection.Remove(existed_labor_cost);
            LaborCostsCollection.Add(new_labor_cost);
            // Both selections are cleared, so the next EditAsync works from whatever row the user
            // picks next.
            SelectedLaborCost = null;
            SelectedLaborCostReason = null;
        }

        /// <summary>
        /// Stores the typed text and restarts the reason-search timer; SearchAvailableReason reads
        /// the stored text when the timer fires.
        /// </summary>
        private void PrepareSearchAvailableReason(string obj)
        {
            AvailableSearchString = obj;
            available_interrupter.StartOrRestartTimer();
        }

        /// <summary>
        /// Matching lowers both sides and accepts any substring, so "пр" keeps a reason named
        /// "Проект 1" visible and hides the others. Blank or whitespace-only text shows every
        /// reason.
        /// </summary>
        private async Task SearchAvailableReason()
        {
            available_interrupter.StopTimer();
            await Task.Delay(1);
            if (string.IsNullOrWhiteSpace(AvailableSearchString) == false)
            {
                foreach (var reason in AvailableReasonsCollection)
                {
                    reason.IsVisible = reason.ReasonName.ToLower().Contains(AvailableSearchString.ToLower());
                }
            }
            else
            {
                foreach (var reason in AvailableReasonsCollection)
                {
                    reason.IsVisible = true;
                }
            }
        }

        private void UpdateTable()
        {
            GetLaborCostsAsync().ForgetSafely();

        }

        /// <summary>
        /// On the "Создать" tab, a picked reason goes onto the selected draft row as its CostsName
        /// and Reason, and SelectedLaborCostReason is cleared. On any other tab, it becomes
        /// SelectedLaborCostReason for EditAsync and the draft row is left untouched.
        /// </summary>
        private void SetSelectedReasonForNewCost(LaborCostReason obj)
        {
            if (obj == null)
            {
                return;
            }
            SelectedLaborCostReason = SelectedTabName == "Создать" ? null : obj;
            if (SelectedTabName == "Создать")
            {
                SelectedNewLaborCost.CostsName = obj.ReasonName;
                SelectedNewLaborCost.Reason = obj;
            }
        }

        /// <summary>
        /// Clicks on items that are not a LaborCostEx leave the current selection as it is.
        /// </summary>
        private void SetSelectedLaborCost(DataGridCellInfo obj)
        {
            if (obj.Item is not LaborCostEx ex)
            {
                return;
            }
            SelectedLaborCost = ex;
        }

        /// <summary>
        /// Asks for confirmation first; a dismissed dialog (null) or a No answer cancels. Once the
        /// awaited delete call returns, the row is removed from LaborCostsCollection.
        /// </summary>
        private async Task RemoveLaborCostAsync(LaborCostEx cost)
        {
            if (cost == null)
            {
                return;
            }
            bool? result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Удалить запись на {cost.CostsDate:dd-MM-yy HH:mm}?");
            if (result == null || result.Value == false)
            {
                return;
            }
            await admin_control_panel_logic.DeleteLaborCostAsync(cost.BaseCosts.Id, CancellationToken.None).HandleMethodExceptions();

            LaborCostsCollection.Remove(cost);
        }


        //Выполняется в том методе, где при ошибках api возвращается старое значение
        private void SetLaborCostOnEditFailure(LaborCostEx labor_cost_ex)
        {
            // Restores the row's name and date text from its stored record. A null bill id sends
            // the lookup to the project reasons, and otherwise to the bill-25 reasons. If no
            // reason matches, neither the name nor the date is restored.
            LaborCostReason? labor_cost_reason;
            if (labor_cost_ex.BaseCosts.IdBillReason == null)
            {
                labor_cost_reason = AvailableReasonsCollection.SingleOrDefault(reason => reason.ReasonType == "Проекты" && reason.ReasonId == labor_cost_ex.BaseCosts.IdProject);
            }
            else
            {
                labor_cost_reason = AvailableReasonsCollection.SingleOrDefault(reason => reason.ReasonType == "Счёт 25" && reason.ReasonId == labor_cost_ex.BaseCosts.IdBillReason);
            }

            if (labor_cost_reason == null)
            {
                return;
            }
            labor_cost_ex.CostsName = labor_cost_reason.ReasonName;
            // The date text uses the current culture's default format, not the "dd.MM.yyyy HH:mm"
            // pattern used for draft rows.
            labor_cost_ex.CostsDate = labor_cost_ex.BaseCosts.DateTimeLocal.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Runs the filter over every loaded row, then lets Filtration refresh its summary state;
        /// the contents of LaborCostsCollection are not changed here.
        /// </summary>
        private void StartFiltering()
        {
            filter_interrupter.StopTimer();
            foreach (var cost_ex in LaborCostsCollection)
            {
                Filtration.FilterLaborCost(cost_ex);
            }
            Filtration.CheckAnyFilterEnabled();
            Filtration.CheckThreeState();
        }

        /// <summary>
        /// Sends each draft row in order. Any rows that share the same date text block the whole
        /// batch with a message. Rows without a reason or with an unparsable date are skipped and
        /// stay in the draft list, as do rows whose request failed.
        /// </summary>
        private async Task CreateNewLaborCostsAsync()
        {
            CheckNewCostsErrors();
            if (NewLaborCostsCollection.Any(ex => ex.IsDuplicated))
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Среди создаваемых записей присутствуют дубликаты.");
                return;
            }
            var created_successful = new List<LaborCostEx>();
            foreach (var new_cost in NewLaborCostsCollection)
            {

                if (new_cost.Reason == null)
                {
                    continue;
                }
                // As in EditAsync, the reason tag decides whether the id is sent as the project id
                // or the bill id.
                int? id_project = null;
                int? id_bill = null;
                if (new_cost.Reason.ReasonType == "Проекты")
                {
                    id_project = new_cost.Reason.ReasonId;
                }
                else
                {
                    id_bill = new_cost.Reason.ReasonId;
                }
                if (DateTime.TryParse(new_cost.CostsDate, out var dateTime) == false)
                {
                    continue;
                }
                // The catch callback sets failed; this flag is how a handled error is told apart
                // from a success here.
                bool failed = false;
                await admin_control_panel_logic.CreateLaborCostAsync(SelectedUser.Id, dateTime, id_project, id_bill, CancellationToken.None).HandleMethodExceptions(task_after_catch: async () => { failed = true; });
                if (failed)
                {
                    continue;
                }

                created_successful.Add(new_cost);
            }
            // Successful rows are removed only after the loop, because removing items from
            // NewLaborCostsCollection while the foreach walks it would throw.
            foreach (var labor_cost_ex in created_successful)
            {
                NewLaborCostsCollection.Remove(labor_cost_ex);
            }
            string result = string.Empty;
            // When every row went through, AddNewLaborCost starts one fresh draft row at the
            // current time, since the list is now empty. Otherwise the skipped and failed rows
            // remain for correction.
            if (NewLaborCostsCollection.Count == 0)
            {
                result = $"Все записи({created_successful.Count}) успешно созданы.";
                await AddNewLaborCost();
            }
            else
            {
                result = $"Создано {created_successful.Count} записей. Оставшиеся строки уже имеют записи в базе данных на выбранное для них время.";
            }
            await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(result);
        }

        /// <summary>
        /// Starts a draft row one hour after the last draft row, or at the current time if there is
        /// no row or its date is null; a last row at 09:00 gives 10:00. If the last row's date text
        /// cannot be parsed, a message is shown and no row is added.
        /// </summary>
        private async Task AddNewLaborCost()
        {
            var cost_ex = new LaborCostEx(null);
            var last_cost_ex = NewLaborCostsCollection.LastOrDefault();
            if (last_cost_ex?.CostsDate == null)
            {
                cost_ex.CostsDate = DateTime.Now.ToString("dd.MM.yyyy HH:mm");
            }
            else
            {
                if (DateTime.TryParse(last_cost_ex.CostsDate, out var dateTime))
                {
                    cost_ex.CostsDate = dateTime.AddHours(1).ToString("dd.MM.yyyy HH:mm");
                }
                else
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Ошибка в дате при добавлении новой строки");
                    return;
                }
            }
            NewLaborCostsCollection.Add(cost_ex);
        }

        private void DeleteNewLaborCost(LaborCostEx labor_cost_ex)
        {
            NewLaborCostsCollection.Remove(labor_cost_ex);
        }

        /// <summary>
        /// Copies the row's name and reason into a new draft one hour later and re-runs the
        /// duplicate check, since the copy may land on another row's time. If the source date
        /// cannot be parsed, only a message is shown.
        /// </summary>
        private async Task DuplicateNewLaborCost(LaborCostEx labor_cost_ex)
        {
            var cost = new LaborCostEx(null);
            cost.CostsName = labor_cost_ex.CostsName;

            if (DateTime.TryParse(labor_cost_ex.CostsDate, out DateTime date))
            {
                cost.CostsDate = date.AddHours(1).ToString("dd.MM.yyyy HH:mm");
                cost.Reason = labor_cost_ex.Reason;
                NewLaborCostsCollection.Add(cost);
                CheckNewCostsErrors();
            }
            else
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Ошибка в дате при копировании строки");
            }
        }

        /// <summary>
        /// Groups drafts by their exact date text, so two rows count as duplicates only when the
        /// strings are equal. Every row in a group of two or more is flagged: for "10:00", "10:00",
        /// "11:00" the first two are flagged. Flags are cleared on all rows only when no group
        /// repeats; otherwise rows outside repeated groups keep the flags they had.
        /// </summary>
        private void CheckNewCostsErrors()
        {
            var count_list = NewLaborCostsCollection
                .GroupBy(cost_ex => cost_ex.CostsDate)
                .Where(grouping => grouping.Count() > 1)
                .Select(grouping => new { element = grouping.Key, counter = grouping.Count() })
                .ToList();

            foreach (var elemet in count_list)
            {
                if (elemet.counter > 1)
                {
                    foreach (var ex in NewLaborCostsCollection.Where(ex => ex.CostsDate == elemet.element))
                    {
                        ex.IsDuplicated = true;
                    }
                }
                else
                {
                    foreach (var ex in NewLaborCostsCollection.Where(ex => ex.CostsDate == elemet.element))
                    {
                        ex.IsDuplicated = false;
                    }
                }
            }
            if (count_list.Count == 0)
            {
                foreach (var ex in NewLaborCostsCollection)
                {
                    ex.IsDuplicated = false;
                }
            }
        }

        /// <summary>
        /// The header text is compared with "Создать" in SetSelectedReasonForNewCost, so renaming
        /// that tab changes how a picked reason is used. Each tab switch also clears keyboard focus
        /// and makes every reason visible again.
        /// </summary>
        private void LaborCostsSelectedTabChanged(TabItem tab)
        {
            if (tab == null)
            {
                return;
            }
            SelectedTabName = tab.Header.ToString();
            Keyboard.ClearFocus();
            foreach (var reason in AvailableReasonsCollection)
            {
                reason.IsVisible = true;
            }
        }

        /// <summary>
        /// Moves the range to the whole month after the end month. AddMonths keeps the day where it
        /// can and otherwise clamps it, so the day is then replaced with the month's last day: an
        /// end on 30 April becomes 30 May, then 31 May. The start becomes the 1st of that month,
        /// and the end setter puts the time at 23:59:59.
        /// </summary>
        private void MonthForward()
        {
            SelectedDateEnd = SelectedDateEnd.AddMonths(1);
            SelectedDateEnd = new DateTime(SelectedDateEnd.Year, SelectedDateEnd.Month, SelectedDateEnd.GetLastDaysOfMonths().Day);
            SelectedDateStart = new DateTime(SelectedDateEnd.Year, SelectedDateEnd.Month, 1);
        }

        /// <summary>
        /// Steps the start back one month while keeping its day, so a start on the 1st stays on the
        /// 1st. The end is set to the last day of the start's new month.
        /// </summary>
        private void MonthBack()
        {
            SelectedDateStart = SelectedDateStart.AddMonths(-1);
            SelectedDateEnd = new DateTime(SelectedDateStart.Year, SelectedDateStart.Month, SelectedDateStart.GetLastDaysOfMonths().Day);
        }

        /// <summary>
        /// When CanUserSearch is false, as after SelectedDatesOrUserChanged writes the chosen
        /// user's name into UserSearch, this run only re-enables searching and closes the popup.
        /// Otherwise earlier results are cleared, and only non-blank text opens the popup and fills
        /// UsersCollection.
        /// </summary>
        private async Task StartUserSearchAsync()
        {
            user_search_interrupter.StopTimer();
            if (CanUserSearch == false)
            {
                CanUserSearch = true;
                IsUserSearchPopupOpen = false;
                return;
            }
            UsersCollection.Clear();
            if ((string.IsNullOrWhiteSpace(UserSearch) == false))
            {
                IsUserSearchPopupOpen = true;

                var found_users = await general_info_logic.SearchUsersAsync(UserSearch, CancellationToken.None);
                UsersCollection.AddRange(found_users);
            }
        }

        /// <summary>
        /// Each date or user change drops all draft rows, starts a new one, passes the new range to
        /// Filtration and updates the range label. If a user is chosen, that user's costs are
        /// reloaded, the search box then shows the user's full name and the popup closes.
        /// </summary>
        private async Task SelectedDatesOrUserChanged()
        {
            user_date_selection_interrupter.StopTimer();
            NewLaborCostsCollection.Clear();
            await AddNewLaborCost();
            Filtration.SelectedDateChanged(SelectedDateStart, SelectedDateEnd);
            if (SelectedUser != null)
            {
                await GetLaborCostsAsync();
                CanUserSearch = false;
                IsUserSearchPopupOpen = false;
                UserSearch = SelectedUser.FullNameLong;
            }
            CalculateDateDiapason();
        }

        /// <summary>
        /// A null result leaves the current rows in place; otherwise the collection is rebuilt from
        /// the returned records.
        /// </summary>
        private async Task GetLaborCostsAsync()
        {
            var common_labor_costs_array = await admin_control_panel_logic.GetLaborCostsByIdUserAsync(SelectedUser.Id, SelectedDateStart, SelectedDateEnd, CancellationToken.None).HandleMethodExceptions();
            if (common_labor_costs_array == null)
            {
                return;
            }

            LaborCostsCollection.Clear();

            foreach (var labor_costs in common_labor_costs_array)
            {
                AddSingleLaborCost(labor_costs);
            }
        }

        /// <summary>
        /// Wraps a record, names it from the reason list by the same project or bill lookup as
        /// EditAsync, and runs it through the filter before adding it.
        /// </summary>
        private void AddSingleLaborCost(CommonLaborCosts labor_costs)
        {
            var labor_cost_ex = new LaborCostEx(labor_costs);
            if (labor_costs.IdProject == null)
            {
                var reason = AvailableReasonsCollection.SingleOrDefault(reason => reason.ReasonType == "Счёт 25" && reason.ReasonId == labor_costs.IdBillReason.Value);
                if (reason != null)
                {
                    labor_cost_ex.CostsName = reason.ReasonName;
                }
            }
            else
            {
                var reason = AvailableReasonsCollection.SingleOrDefault(reason => reason.ReasonType == "Проекты" && reason.ReasonId == labor_costs.IdProject.Value);
                if (reason != null)
                {
                    labor_cost_ex.CostsName = reason.ReasonName;
                }
            }
            Filtration.FilterLaborCost(labor_cost_ex);
            LaborCostsCollection.Add(labor_cost_ex);
        }

        /// <summary>
        /// Rebuilds the reason list with bill-25 reasons tagged "Счёт 25" first, then non-virtual
        /// projects, by short name, tagged "Проекты". These tags are the strings compared
        /// throughout the class, and until this list is filled, name lookups for rows find nothing.
        /// The filter then receives the reasons and the current range.
        /// </summary>
        internal override async Task InitializeAsync()
        {
            AvailableReasonsCollection.Clear();

            var bill_25_reasons = await CoreLogicFactory.Instance.StatementLogic.GetAllBill25ReasonsAsync(CancellationToken.None);
            foreach (var bill25_reason in bill_25_reasons)
            {
                var reason = new LaborCostReason() { ReasonName = bill25_reason.ReasonName, ReasonId = bill25_reason.Id, ReasonType = "Счёт 25" };
                AvailableReasonsCollection.Add(reason);
            }
            var my_projects = await general_info_logic.GetMyProjectAsync(CancellationToken.None);
            var common_projects = my_projects.Where(project => project.IsVirtual == false);
            foreach (var common_project in common_projects)
            {
                var reason = new LaborCostReason() { ReasonName = common_project.ShortName, ReasonId = common_project.Id, ReasonType = "Проекты" };
                AvailableReasonsCollection.Add(reason);
            }
            Filtration.Initialize(AvailableReasonsCollection);
            Filtration.SelectedDateChanged(SelectedDateStart, SelectedDateEnd);
            CalculateDateDiapason();
        }

        /// <summary>
        /// Builds the range label from current-culture month names. Within one month, a full month
        /// gives "За " plus the month name. A start after the 1st or an end before the last day
        /// inserts "(частично)" with no space before the name. Across months each bound is marked
        /// on its own: from the 15th of one month to the last day of the next gives "С (частично)"
        /// + first month + " по " + second month.
        /// </summary>
        private void CalculateDateDiapason()
        {
            string date_name = "За ";
            string date_start = "С ";
            string date_end = " по ";
            string incomplete = "(частично)";
            var date_name_tmp = "";
            string month_name_end = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(SelectedDateEnd.Month);
            string month_name_start = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(SelectedDateStart.Month);

            if (Equals(SelectedDateStart.Month, SelectedDateEnd.Month))
            {
                if (Equals(SelectedDateEnd.Day, SelectedDateEnd.GetLastDaysOfMonths().Day) == false || Equals(SelectedDateStart.Day, 1) == false)
                {
                    date_name_tmp = date_name + incomplete + month_name_start;
                }
                else
                {
                    date_name_tmp = date_name + month_name_start;
                }
            }
            else
            {
                if (Equals(SelectedDateStart.Day, 1))
                {
                    date_name_tmp = date_start + month_name_start;
                }
                else
                {
                    date_name_tmp = date_start + incomplete + month_name_start;
                }

                if (Equals(SelectedDateEnd.Day, SelectedDateEnd.GetLastDaysOfMonths().Day))
                {
                    date_name_tmp += date_end + month_name_end;
                }
                else
                {
                    date_name_tmp += date_end + incomplete + month_name_end;
                }
            }
            SelectedDateName = date_name_tmp;
            // The tooltip shows both bounds as short dates in the current culture.
            SelectedDateRangeTooltip = "Показаны трудозатраты с " + SelectedDateStart.ToShortDateString() + " по " + SelectedDateEnd.ToShortDateString();
        }





        /// <summary>
        /// Clears the loaded rows and disposes all four interrupters before the base class is
        /// disposed.
        /// </summary>
        public override void Dispose()
        {
            LaborCostsCollection.Clear();

            filter_interrupter.Dispose();
            user_date_selection_interrupter.Dispose();
            user_search_interrupter.Dispose();
            available_interrupter.Dispose();
            base.Dispose();
        }

    }
}
