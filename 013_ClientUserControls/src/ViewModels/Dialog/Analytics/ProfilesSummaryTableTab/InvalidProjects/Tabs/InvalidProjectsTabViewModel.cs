/*
 * Drives a tab that lists a user's invalid project paths as AddressViewModel rows and lets the
 * user mark the selected ones valid. ProcessingProjectsBase holds the user, the tab name, the
 * Addresses collection and a command that runs SetValidPathsAsync, gated by CanAccept. This tab
 * builds its first list from the array given to its constructor. After sending the chosen paths to
 * the logic service, it reloads the array from that service and rebuilds the rows.
 */
using ClientUserControls.Helpers;
using ClientUserControls.ViewModels.CommonItem;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab.InvalidProjects.Tabs
{
    public sealed class InvalidProjectsTabViewModel : ProcessingProjectsBase
    {
        private readonly IProfileSummaryTableLogic summary_table_logic;

        private InvalidProject[] invalid_projects;

        /// <summary>
        /// Declared volatile so that the early check outside the semaphore sees a value written on
        /// another thread.
        /// </summary>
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

        public InvalidProjectsTabViewModel(CommonUser user, InvalidProject[] invalid_projects, IProfileSummaryTableLogic summary_table_logic, string tab_name) : base(user, tab_name)
        {
            this.invalid_projects = invalid_projects;
            this.summary_table_logic = summary_table_logic;
        }

        private void InnerLoad()
        {
            // The collection is cleared first, so each load replaces the rows instead of appending
            // to them.
            Addresses.Clear();

            // Each InvalidProject is deconstructed into a path and a change date. Paths that are
            // null, empty or whitespace are skipped, so the row count can be lower than the array
            // length.
            foreach (var (project_invalid_path, date_of_change) in this.invalid_projects)
            {
                if (string.IsNullOrWhiteSpace(project_invalid_path))
                    continue;

                Addresses.Add(
                    new AddressViewModel(
                            project_invalid_path,
                            date_of_change,
                            User.Id));
            }
        }

        protected internal override async Task ProcessInvalidProjectsAsync()
        {
            // IsLoading is checked both before and after taking the semaphore. The first check
            // avoids waiting once a load has begun; the second catches a load that began while
            // this call waited.
            if (IsLoading)
                return;
            await this.semaphore.WaitAsync();
            try
            {
                if (IsLoading)
                    return;
                IsLoading = true;

                this.InnerLoad();
            }
            finally
            {
                // Released in finally, so an exception from InnerLoad does not leave the semaphore
                // held and block later calls.
                this.semaphore.Release();
            }
        }

        protected internal override async Task SetValidPathsAsync()
        {
            foreach (var address in Addresses)
            {
                // Если ни 1 элемент не был выбран
                if (!address.Address.Any(p => p.IsSelectedForPermission))
                    continue;

                var full_path = address.GetFullPath();
                // Paths are sent one at a time and awaited in order. An exception stops the loop,
                // and the list is then not refreshed.
                await this.summary_table_logic.SetValidPathAsync(User.Id, full_path, CancellationToken.None);
            }


            this.invalid_projects = await summary_table_logic.GetInvalidProjectByIdAsync(User.Id, CancellationToken.None);

            this.InnerLoad();
        }

        protected internal override bool CanAccept()
        {
            // True when at least one row has a selected entry.
            return Addresses.Any(i => i.Address.Any(p => p.IsSelectedForPermission));
        }
    }

    public abstract class ProcessingProjectsBase : BindableBase
    {
        private string tab_name;

        private CommonUser user;

        public abstract bool IsLoading { get; set; }

        protected internal abstract Task ProcessInvalidProjectsAsync();
        protected internal abstract Task SetValidPathsAsync();
        protected internal abstract bool CanAccept();

        public string TabName
        {
            get => this.tab_name;
            private set => this.tab_name = value;
        }
        public CommonUser User
        {
            get => this.user;
            private set => this.user = value;
        }

        public ClientCommand.AsyncCommand SetValidPathAsyncCommand { get; }

        public ObservableCollection<AddressViewModel> Addresses { get; } = new ObservableCollection<AddressViewModel>();

        protected ProcessingProjectsBase(CommonUser user, string tab_name)
        {
            this.user = user;
            this.tab_name = tab_name;

            // The second delegate wraps CanAccept, so each subclass decides when the command may
            // run.
            this.SetValidPathAsyncCommand = new ClientCommand.AsyncCommand(async _ => await this.SetValidPathsAsync(), _ => CanAccept());
        }
    }
}
