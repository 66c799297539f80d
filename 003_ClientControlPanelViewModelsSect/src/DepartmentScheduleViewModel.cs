/*
 * Shows every department with editable start and end times for the work day, filters the list with
 * a debounced search, and sends a changed schedule to the server. InitializeAsync fills
 * DepartmentsCollection from the shared department source. The search command restarts a
 * dispatcher timer, and when the timer elapses RunDepartmentSearch stops it and sets IsVisible on
 * each department. Saving parses both times, asks for confirmation and then calls
 * SetDepartmentWorkScheduleAsync.
 */
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientDialogControl.ViewModels;
using ClientExtensions.Helpers.Timers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.GeneralType;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class DepartmentScheduleViewModel : SectionContentBase
    {
        private string search_departments;
        public string SearchDepartments
        {
            get => search_departments;
            set
            {
                // Equal values are skipped so that PropertyChanged is not raised when nothing
                // changed.
                if (value == search_departments) return;
                search_departments = value;
                RaisePropertyChanged(nameof(SearchDepartments));
            }
        }

        public ObservableCollection<DepartmentEx> DepartmentsCollection { get; set; }

        public SyncCommand SearchInDepartmentsCommand { get; }
        public IAsyncCommand<DepartmentEx> ChangeDepartmentScheduleCommand { get; }

        public DepartmentScheduleViewModel()
        {
            DepartmentsCollection = new ObservableCollection<DepartmentEx>();
            interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(RunDepartmentSearch, TimeSpan.FromMilliseconds(ClientControlPanel.ApplicationGlobalNames.UserSearchTriggeringInterval));
            SearchInDepartmentsCommand = new SyncCommand(interrupter.StartOrRestartTimer);
            ChangeDepartmentScheduleCommand = new AsyncCommand<DepartmentEx>(ChangeDepartmentScheduleAsync);
        }

        internal override async Task InitializeAsync()
        {
            await GetDepartmentsAsync();
        }

        private async Task GetDepartmentsAsync()
        {
            CommonDepartment[] departments = await ClientLogic.LANROTOGeneral.Instace.GetDepartmentsAsync();

            // The collection is cleared only after the fetch completes, so the previous list stays
            // in place while it loads.
            DepartmentsCollection.Clear();
            foreach (CommonDepartment common_department in departments)
                DepartmentsCollection.Add(new DepartmentEx(common_department));
        }

        private ITimerActionInterrupter interrupter;

        private async Task DepartmentSearch()
        {
            // Stopping the timer means each pause in typing runs the search only once.
            interrupter.StopTimer();
            await Task.Delay(1);

            // A blank query shows all departments. Otherwise a department stays visible if its
            // Description or Name contains the query, ignoring case, so "Sal" matches the Name
            // "sales".
            if (!string.IsNullOrWhiteSpace(SearchDepartments))
                foreach (DepartmentEx department in DepartmentsCollection)
                    department.IsVisible = department.Department.Description.ToLower().Contains(SearchDepartments.ToLower()) ||
                        department.Department.Name.ToLower().Contains(SearchDepartments.ToLower());
            else
                foreach (DepartmentEx department in DepartmentsCollection)
                    department.IsVisible = true;
        }

        /// <summary>
        /// async void adapts the Task-returning search to the plain callback that the timer
        /// interrupter takes.
        /// </summary>
        private async void RunDepartmentSearch()
        {
            await DepartmentSearch();
        }

        private async Task ChangeDepartmentScheduleAsync(DepartmentEx department)
        {
            // Both fields must parse as TimeSpan, such as "09:00" and "18:00". If the start fails
            // to parse, the end is not parsed at all and the format hint dialog is shown.
            if (!TimeSpan.TryParse(department.ScheduleStartWork, out TimeSpan start_work) || !TimeSpan.TryParse(department.ScheduleEndWork, out TimeSpan end_work))
            {
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Укажите начало и конец рабочего дня в виде чч:мм.", CancellationToken.None);
                return;
            }

            bool? dialog_result = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.
                ShowConfirmationBlackDialog($"Изменить график работы отдела \"{department.Department.Description}\"?", CancellationToken.None);

            // Only an explicit true result sends the schedule, and a closed dialog or a refusal
            // does nothing.
            if (dialog_result is true)
                await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.SetDepartmentWorkScheduleAsync(department.Department.Id,
                    start_work, end_work, CancellationToken.None));
        }

        public override void Dispose()
        {
            interrupter.Dispose();
            base.Dispose();
        }
    }
}
