/*
 * View model for the profile's statements tab, holding three separate list objects: the user's own
 * statements, the accept list and the archive. The constructor creates each list object and
 * restores the saved width of the own-statements list from the statements settings. The
 * size-changed command writes widths back to those settings. Navigation that carries a statement
 * id asks the accept list to mark that statement.
 */
using ClientLogic.PublicLogic;
using Extensions.LocalSettingsModels;
using System;
using Prism.Regions;
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Settings;
using ClientExtensions.Helpers;
using ClientExtensions.Types.Profiles;
using ClientLogic;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;

namespace ClientUserControls.ViewModels.Profiles.Applications
{
    public sealed class ApplicationsViewModel : DefaultBase
    {
        private const ProfileTabName TabName = ProfileTabName.Statements;

        #region Fields

        private ILocalSettingsLogic local_settings;

        private readonly IStatementsSettingsLogic statements_settings_logic;
        private ApplicationBase selected_application;
        private ApplicationsAcceptListData applications_accept_list_data;
        private ApplicationsArchiveListData applications_archive_list_data;
        private MyApplicationsListData my_applications_list_data;
        private double my_statements_list_width;

        #endregion

        #region Property

        public ApplicationBase SelectedApplication
        {
            get => selected_application;
            set
            {
                // A change notification is raised only when the new value differs from the stored
                // one.
                if (selected_application == value) return;
                selected_application = value;
                RaisePropertyChanged();
            }
        }


        public ApplicationsAcceptListData ApplicationsAcceptListData
        {
            get => applications_accept_list_data;
            private set
            {
                if (applications_accept_list_data == value) return;
                applications_accept_list_data = value;
                RaisePropertyChanged();
            }
        }


        public ApplicationsArchiveListData ApplicationsArchiveListData
        {
            get => applications_archive_list_data;
            private set
            {
                if (applications_archive_list_data == value) return;
                applications_archive_list_data = value;
                RaisePropertyChanged();
            }
        }


        public MyApplicationsListData MyApplicationsListData
        {
            get => my_applications_list_data;
            private set
            {
                if (my_applications_list_data == value) return;
                my_applications_list_data = value;
                RaisePropertyChanged();
            }
        }

        public double MyStatementsListWidth
        {
            get => my_statements_list_width;
            set
            {
                if (my_statements_list_width == value) return;
                my_statements_list_width = value;
                RaisePropertyChanged();
            }
        }


        public SyncCommand CloseCommand { get; }

        public SyncCommand<double> SizeChangedCommand { get; }

        #endregion

        #region Constructor

        public ApplicationsViewModel()
        {
            local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;

            local_settings.GetState<StatementsSettings>(typeof(StatementsSettings));

            statements_settings_logic = LANROTOSettings.Instance.StatementsSettingsLogic;

            // Returns to the location that was shown before this tab.
            CloseCommand = new SyncCommand(() =>
            {
                LANROTONavigation.Instace.NavigationLogic.NavigateToPreviousLocation();
            });

            // Receives the list's actual width. Zero or negative values are ignored, so they never
            // overwrite the saved width.
            SizeChangedCommand = new SyncCommand<double>(actual_width =>
            {
                if (actual_width <= 0) return;
                statements_settings_logic.SetMyStatementsListWidth(actual_width);
            });

            // The own-statements and archive lists start their first load and subscribe to
            // statement events inside their own constructors.
            MyApplicationsListData = new MyApplicationsListData();

            ApplicationsAcceptListData = new ApplicationsAcceptListData();

            ApplicationsArchiveListData = new ApplicationsArchiveListData();

            // A stored width of 0 is treated as nothing saved. MyStatementsListWidth then keeps
            // its default of 0 and no change notification is raised.
            Double my_statements_list_load_width = statements_settings_logic.GetMyStatementsListWidth();

            if (my_statements_list_load_width == 0) return;
            MyStatementsListWidth = my_statements_list_load_width;
        }

        #endregion
        #region Navigation

        /// <summary>
        /// The "profiles" parameter carries a tuple. Only its statement id is used here, and 0
        /// means there is no statement to mark.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            (int projectId, ProfileTabName tab, int statement_id) = PrismHelper.GetParameter<(int projectId, ProfileTabName tab, int statement_id)>(navigation_context, "profiles");
            if (statement_id == 0)
                return;

            ApplicationsAcceptListData.MarkStatementForNavigatedIfExist(statement_id);

        }

        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation request to the view.
        /// OnNavigatedTo therefore runs again on the existing lists instead of new ones being
        /// built.
        /// </summary>
        public override bool IsNavigationTarget(NavigationContext navigation_context)
        {
            return true;
        }

        #endregion
    }
}
