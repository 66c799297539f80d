using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ClientCommand;
using ClientControlPanel.CommonItems;
using ClientLogic;
using ClientLogic.PublicLogic;
using Extensions;

namespace ClientControlPanel.BaseClasses
{
    /// <summary>
    /// Base of the sections that show one user's records of a period (whole days) and delete them:
    /// the user is picked from the server search results.
    /// </summary>
    public abstract class UserPeriodRecordsSectionBase<T> : TwoUserCollectionsSectionBase where T : class
    {
        private UserEx selected_user;
        /// <summary>
        /// The default period runs from FirstDayInMonth of today up to today.
        /// </summary>
        private DateTime selected_date_start = DateTime.Today.FirstDayInMonth();
        private DateTime selected_date_end = DateTime.Today;

        public UserEx SelectedUser { get => selected_user; set => SetProperty(ref selected_user, value); }

        public DateTime SelectedDateStart { get => selected_date_start; set => SetProperty(ref selected_date_start, value); }

        public DateTime SelectedDateEnd { get => selected_date_end; set => SetProperty(ref selected_date_end, value); }

        public ObservableCollection<T> RecordsCollection { get; } = new ObservableCollection<T>();

        public IAsyncCommand LoadRecordsCommand { get; }

        public IAsyncCommand<T> DeleteRecordCommand { get; }

        protected UserPeriodRecordsSectionBase()
        {
            // Loading needs a picked user, because it reads SelectedUser.User.Id.
            LoadRecordsCommand = new AsyncCommand(_ => LoadRecordsAsync(), _ => SelectedUser != null);
            DeleteRecordCommand = new AsyncCommand<T>(DeleteAsync);
        }

        protected abstract Task<T[]> GetRecordsAsync(int id_user, DateTime start, DateTime end);

        protected abstract Task DeleteRecordAsync(T record);

        private async Task LoadRecordsAsync()
        {
            // The end is the last tick of the end day, so that whole day is included. For example,
            // an end of 5 March becomes 5 March 23:59:59.9999999.
            var records = await ClientExceptionHandler.HandleMethodExceptions(
                GetRecordsAsync(SelectedUser.User.Id, SelectedDateStart.Date, SelectedDateEnd.Date.AddDays(1).AddTicks(-1)));
            // A failed request gives null, so the list is cleared and stays empty.
            RecordsCollection.Clear();
            foreach (T record in records ?? new T[0])
                RecordsCollection.Add(record);
        }

        private async Task DeleteAsync(T record)
        {
            if (await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Удалить запись?") != true)
                return;

            // The handler's exception callback sets this to false, so the row leaves the list only
            // after the delete completed.
            bool deleted = true;
            await ClientExceptionHandler.HandleMethodExceptions(DeleteRecordAsync(record),
                task_before_catch: () => { deleted = false; return Task.CompletedTask; });
            if (deleted)
                RecordsCollection.Remove(record);
        }
    }
}
