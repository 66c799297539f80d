/*
 * The counterpart tab for paths already marked valid. It fetches the user's valid projects from
 * the logic service itself instead of taking them in its constructor, and its command un-marks the
 * selected paths. Loading uses the same IsLoading and semaphore guard as the invalid tab. Unlike
 * that tab, CanAccept also requires the row to be checked through IChecked.
 */
using ClientExtensions.Helpers;
using ClientUserControls.ViewModels.CommonItem;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab.InvalidProjects.Tabs
{
    public sealed class ValidProjectsTabViewModel : ProcessingProjectsBase
    {
        private InvalidProject[] valid_projects;

        private readonly IProfileSummaryTableLogic summary_table_logic;

        private volatile bool is_loading;
        public override bool IsLoading
        {
            get => this.is_loading;
            set
            {
                if (this.is_loading == value)
                    return;
                this.is_loading = value;
                this.RaisePropertyChanged();
            }
        }

        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1);

        public ValidProjectsTabViewModel(CommonUser user, IProfileSummaryTableLogic summary_table_logic, string tab_name) : base(user, tab_name)
        {
            this.summary_table_logic = summary_table_logic;
        }

        protected internal override async Task ProcessInvalidProjectsAsync()
        {
            if (IsLoading)
                return;
            await this.semaphore.WaitAsync();
            try
            {
                if (IsLoading)
                    return;
                this.IsLoading = true;

                await this.InnerLoadAsync();
            }
            finally
            {
                this.semaphore.Release();
            }
        }

        private async Task InnerLoadAsync()
        {
            // Rows are cleared before the await, so the tab shows an empty list while the request
            // is in flight.
            this.Addresses.Clear();

            this.valid_projects = await this.summary_table_logic.GetValidProjectByIdAsync(User.Id, CancellationToken.None);

            // Empty or whitespace-only paths are skipped, as in the invalid tab.
            foreach (var (project_valid_path, date_of_change) in this.valid_projects)
            {
                if (string.IsNullOrWhiteSpace(project_valid_path))
                    continue;

                Addresses.Add(
                    new AddressViewModel(
                            project_valid_path,
                            date_of_change,
                            User.Id));
            }
        }

        protected internal override async Task SetValidPathsAsync()
        {
            foreach (var address in Addresses)
            {
                // Если ни 1 элемент не был выбран
                if (!address.Address.Any(p => p.IsSelectedForPermission ))
                    continue;

                var full_path = address.GetFullPath();
                // Each selected path is un-marked with its own awaited call; an exception stops
                // the loop before the refresh.
                await this.summary_table_logic.UnSetValidPathAsync(User.Id, full_path, CancellationToken.None);
            }

            // InnerLoadAsync fetches the valid list again and overwrites valid_projects, so the
            // rows shown come from that second request.
            this.valid_projects = await this.summary_table_logic.GetValidProjectByIdAsync(User.Id, CancellationToken.None);
            await this.InnerLoadAsync();
        }

        protected internal override bool CanAccept()
        {
            // Each row is cast to IChecked, and it counts only when it has a selected entry and
            // IsChecked is true.
            return Addresses.Any(i => i.Address.Any(p => p.IsSelectedForPermission) && ((ClientExtensions.Contracts.IChecked)i).IsChecked);
        }
    }
}
