/*
 * Maintains the list of Bill25 reasons. All reasons are loaded from the server on initialization
 * and filtered locally by visibility after a debounced search; single reasons can be deleted, and
 * new ones are added from the NewBill25 input item. Each SearchCommand execution restarts a
 * dispatcher timer, and Search runs only when that timer elapses. Adding reloads the whole list,
 * while deleting removes the item locally.
 */
namespace ClientControlPanel.ViewModels.SectionsContent
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using BaseClasses;
    using ClientCommand;
    using ClientExtensions.Helpers;
    using ClientExtensions.Helpers.Timers.ActionInterrupters;
    using ClientLogic.PublicLogic;
    using CommonItems;
    using Extensions.CommonTypes;
    using Model;

    public class SetBill25ViewModel : SectionContentBase
    {
        /// <summary>
        /// Debounces searching: every restart pushes back the tick. It is disposed together with
        /// the view model.
        /// </summary>
        private readonly ITimerActionInterrupter interrupter;
        private          string                  search_reason;
        /// <summary>
        /// Holds the name and description being typed for a new reason. It is built around a null
        /// reason and reused across adds, with its fields cleared after each one.
        /// </summary>
        private          Bill25ReasonEx          new_bill25;

        public ObservableCollection<Bill25ReasonEx> ReasonsCollection { get; set; }

        public string SearchReason
        {
            get => search_reason;
            set
            {
                if (value == search_reason) return;
                search_reason = value;
                RaisePropertyChanged();
            }
        }

        public Bill25ReasonEx NewBill25
        {
            get => new_bill25;
            set
            {
                if (Equals(value, new_bill25)) return;
                new_bill25 = value;
                RaisePropertyChanged();
            }
        }


        public SyncCommand SearchCommand { get; }

        public IAsyncCommand<Bill25ReasonEx> DeleteBill25ReasonCommand { get; }

        public IAsyncCommand AddBill25ReasonCommand { get; }

        public SetBill25ViewModel()
        {
            ReasonsCollection = new ObservableCollection<Bill25ReasonEx>();
            NewBill25 = new Bill25ReasonEx(null);
            // The delay comes from ApplicationGlobalNames.UserSearchTriggeringInterval, read as
            // milliseconds.
            interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(OnSearchTimerElapsed, System.TimeSpan.FromMilliseconds(ApplicationGlobalNames.UserSearchTriggeringInterval));
            SearchCommand = new SyncCommand(interrupter.StartOrRestartTimer);
            DeleteBill25ReasonCommand = new AsyncCommand<Bill25ReasonEx>(DeleteBill25ReasonAsync, CanDeleteBill25Reason);
            AddBill25ReasonCommand = new AsyncCommand(AddBill25ReasonExecuteAsync, CanAddBill25Reason);
        }


        private async Task Search()
        {
            // Stopping the timer makes each elapse run the filter only once; the one-millisecond
            // delay yields before the items are updated.
            interrupter.StopTimer();
            await Task.Delay(1);
            if (!string.IsNullOrWhiteSpace(SearchReason))
            {
                foreach (var reason_ex in ReasonsCollection)
                {
                    // Filtering only toggles IsVisible and leaves every item in the collection. A
                    // reason shows if its name or its description contains the search text,
                    // ignoring case; for example, "rep" shows a reason named "Report".
                    reason_ex.IsVisible = reason_ex.Reason.ReasonName.ToLower().Contains(SearchReason.ToLower())
                                          || reason_ex.Reason.Description.ToLower().Contains(SearchReason.ToLower());
                }
            }
            else
            {
                foreach (var reason_ex in ReasonsCollection)
                {
                    reason_ex.IsVisible = true;
                }
            }
        }


        internal override async Task InitializeAsync()
        {
            await GetAllBill25Async();
        }

        private async Task GetAllBill25Async()
        {
            // Clearing first leaves the list empty if the wrapped call returns null. The rebuilt
            // items do not get the current search filter reapplied.
            ReasonsCollection.Clear();
            var bill25_reasons = await
                                     ClientExceptionHandler.HandleMethodExceptions(
                                         admin_control_panel_logic.GetAllBill25ReasonsControlPanelAsync());
            if (bill25_reasons == null)
            {
                return;
            }
            foreach (var reason in bill25_reasons)
            {
                ReasonsCollection.Add(new Bill25ReasonEx(reason));
            }
        }

        private async Task DeleteBill25ReasonAsync(Bill25ReasonEx reason)
        {
            await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.DeleteBill25Async(reason.Reason.Id));

            // Removal happens only after the wrapped server call completes, and only if an item
            // with the same Id is still present.
            if (ReasonsCollection.Any(ex => ex.Reason.Id == reason.Reason.Id))
            {
                ReasonsCollection.Remove(reason);
            }
        }

        private async Task AddBill25ReasonAsync()
        {
            await ClientExceptionHandler.HandleMethodExceptions(
                admin_control_panel_logic.AddBill25Async(NewBill25.NewBill25Name, NewBill25.NewBill25Description));

            // The inputs are cleared and the list is reloaded, so the new reason appears as the
            // server stored it.
            NewBill25.NewBill25Name        = string.Empty;
            NewBill25.NewBill25Description = string.Empty;
            await GetAllBill25Async();
        }


        public override void Dispose()
        {
            interrupter.Dispose();
            base.Dispose();
        }


        /// <summary>
        /// The timer callback has the async void shape, so any exception thrown by Search is not
        /// returned to a caller.
        /// </summary>
        private async void OnSearchTimerElapsed()
        {
            await Search();
        }

        private bool CanDeleteBill25Reason(Bill25ReasonEx reason) => CurrentUserRights.ServerUserAccess.DeleteBill25Async;

        private async Task AddBill25ReasonExecuteAsync(object _)
        {
            await AddBill25ReasonAsync();
        }

        /// <summary>
        /// Adding is enabled only when both input fields are non-blank, the rights flag is set and
        /// the input item has no validation errors.
        /// </summary>
        private bool CanAddBill25Reason(object parameter) => !string.IsNullOrWhiteSpace(NewBill25.NewBill25Name)
                                     && !string.IsNullOrWhiteSpace(NewBill25.NewBill25Description)
                                     && CurrentUserRights.ServerUserAccess.AddBill25Async
                                     && !NewBill25.HasErrors;
    }
}
