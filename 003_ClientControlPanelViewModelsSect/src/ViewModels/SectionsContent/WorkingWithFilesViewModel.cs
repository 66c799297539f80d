using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.ControlPanel;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    /// <summary>
    /// Shows the users' work with files in a chosen period, whole days from start to end.
    /// </summary>
    public class WorkingWithFilesViewModel : SectionContentBase
    {
        /// <summary>
        /// Both dates default to today, so the first load shows only today.
        /// </summary>
        private DateTime selected_date_start = DateTime.Today;
        private DateTime selected_date_end = DateTime.Today;

        public DateTime SelectedDateStart { get => selected_date_start; set => SetProperty(ref selected_date_start, value); }

        public DateTime SelectedDateEnd { get => selected_date_end; set => SetProperty(ref selected_date_end, value); }

        public ObservableCollection<CommonWorkingWithFiles> FilesCollection { get; } = new ObservableCollection<CommonWorkingWithFiles>();

        public IAsyncCommand LoadCommand { get; }

        public WorkingWithFilesViewModel()
        {
            LoadCommand = new AsyncCommand(_ => LoadAsync());
        }

        /// <summary>
        /// Opening the section loads the default period at once.
        /// </summary>
        internal override Task InitializeAsync() => LoadAsync();

        private async Task LoadAsync()
        {
            // The end is the last tick of the end day. For example, today to today gives 00:00 to
            // 23:59:59.9999999.
            var records = await ClientExceptionHandler.HandleMethodExceptions(
                admin_control_panel_logic.GetWorkingWithFileAsync(SelectedDateStart.Date, SelectedDateEnd.Date.AddDays(1).AddTicks(-1), default));
            // A failed request keeps the rows already shown.
            if (records == null)
                return;

            FilesCollection.Clear();
            foreach (var record in records)
                FilesCollection.Add(record);
        }
    }
}
