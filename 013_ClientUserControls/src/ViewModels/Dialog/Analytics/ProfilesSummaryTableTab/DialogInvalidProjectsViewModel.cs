/*
 * Runs a dialog that lets the user resolve invalid project paths across two tabs.
 * InitializeContent reads the user and the InvalidProject array from the dialog parameters, then
 * builds an invalid-paths tab and a valid-paths tab that share the same profile summary table
 * logic. Selecting a tab starts that tab's ProcessInvalidProjectsAsync. The accept command then
 * calls SetValidPathsAsync on whichever tab is selected.
 */
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Contracts;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab.InvalidProjects.Tabs;

namespace ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab
{
    public sealed class DialogInvalidProjectsViewModel : PrismDialogBase
    {
        private CommonUser user;
        private ProcessingProjectsBase selected_projects_tab;

        public CommonUser User
        {
            get => user;
            private set => user = value;
        }

        public ObservableCollection<ProcessingProjectsBase> ProcessingProjectsTabs { get; }

        public ProcessingProjectsBase SelectedProjectsTab
        {
            get => selected_projects_tab;
            set
            {
                SetProperty(ref selected_projects_tab, value);

                // The task is passed to ForgetSafely and not awaited, so the setter does not wait
                // for processing. Every selection, including the initial one, reprocesses that
                // tab.
                Extensions.GeneralClass.ForgetSafely(SelectedProjectsTab.ProcessInvalidProjectsAsync());
            }
        }

        public DialogInvalidProjectsViewModel()
        {
            ProcessingProjectsTabs = new ObservableCollection<ProcessingProjectsBase>();

            // Accept is enabled only while a tab is selected and that tab's own CanAccept returns
            // true.
            this.AcceptAsyncCommand = new AsyncCommand(
                async _ =>
                {
                    await SelectedProjectsTab.SetValidPathsAsync();
                },
                a =>
                {
                    return SelectedProjectsTab != null && SelectedProjectsTab.CanAccept();
                });
        }

        protected override bool CanAccept()
        {
            return SelectedProjectsTab.CanAccept();
        }

        protected override void InitializeContent()
        {
            Title = "Недопустимые пути";

            User = Parameters.GetValue<CommonUser>("Object1");
            var array_items = Parameters.GetValue<InvalidProject[]>("Array1");

            var profiles_summary_table_logic = CoreLogicFactory.Instance.ProfileSummaryTableLogic;

            ProcessingProjectsTabs.Add(new InvalidProjectsTabViewModel(User, array_items, profiles_summary_table_logic, "Недопустимые пути"));
            ProcessingProjectsTabs.Add(new ValidProjectsTabViewModel(User, profiles_summary_table_logic, "Допустимые пути"));
            // Assigning through the property runs the setter, so the invalid-paths tab starts
            // processing as soon as the dialog opens.
            SelectedProjectsTab = ProcessingProjectsTabs.First();
        }
    }
}
