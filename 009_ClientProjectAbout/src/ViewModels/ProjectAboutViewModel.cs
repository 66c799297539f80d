/*
 * Loads one project's details and shows them: its info text as a FlowDocument, its root stages,
 * recent history, members and GIP user. It also routes clicks on stages and links to in-app
 * navigation, the file manager or external programs. Project logic is bound on the first
 * OnNavigatedTo, from the "Project.Id" navigation parameter, and InitializeAsync needs it. History
 * changes, status changes and the two time events all re-run InitializeAsync without awaiting it.
 * InitializeAsync fetches ProjectInfo first and then starts four independent loads, each of which
 * replaces what one bound property shows. Dispose unsubscribes these handlers and disposes the
 * logic objects.
 */
using ClientCommand;
using ClientExtensions;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.MessageConverter;
using ClientExtensions.Models.ProjectType;
using ClientLogic;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.FrontEnd;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Commands;
using Prism.Common;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;

namespace ClientProjectAbout.ViewModels
{
    public sealed class ProjectAboutViewModel : DefaultBase, IDisposable
    {
        /// <summary>
        /// Stays null until the first OnNavigatedTo, where it also serves as the marker that
        /// subscriptions and loading have already been set up.
        /// </summary>
        private IProjectInfoLogic project_info_logic;
        private IGeneralInfoLogic general_info_logic;
        private ITimeEventLogic time_event_logic;
        /// <summary>
        /// A second time-event source with an 18-hour span; both sources share one handler, so
        /// either one reloads the whole view.
        /// </summary>
        private ITimeEventLogic time_event_logic_two;

        private CommonProject project_info;

        public CommonProject ProjectInfo
        {
            get { return project_info; }
            private set { SetProperty(ref project_info, value); }
        }

        private ObservableCollection<CommonProjectStage> stages;

        public ObservableCollection<CommonProjectStage> Stages
        {
            get { return stages; }
            private set { SetProperty(ref stages, value); }
        }

        private ObservableCollection<CommonProjectHistory> history;

        public ObservableCollection<CommonProjectHistory> History
        {
            get { return history; }
            private set { SetProperty(ref history, value); }
        }

        /// <summary>
        /// Filled by GetGipAsync from ProjectInfo.IdUserGIP, so it can only load after ProjectInfo
        /// is set.
        /// </summary>
        private CommonUser gip;

        public CommonUser Gip
        {
            get { return gip; }
            private set { SetProperty(ref gip, value); }
        }

        /// <summary>
        /// Each project user is wrapped with a HaveDepartment flag for the view.
        /// </summary>
        private ObservableCollection<UserEx> users;

        public ObservableCollection<UserEx> Users
        {
            get { return users; }
            private set { SetProperty(ref users, value); }
        }

        /// <summary>
        /// Rebuilt by SetProjectInfo from ProjectInfo.Info on every reload.
        /// </summary>
        private FlowDocument project_info_document;
        public FlowDocument ProjectInfoDocument
        {
            get { return project_info_document; }
            set { SetProperty(ref project_info_document, value); }
        }

        /// <summary>
        /// Receives either a root stage or a child stage; OpenFileManager builds a one- or
        /// two-level folder path from it.
        /// </summary>
        public SyncCommand<CommonProjectStage> OpenFileManagerCommand { get; set; }

        /// <summary>
        /// The parameter is a user id passed to the navigation logic's OpenPrivate.
        /// </summary>
        public SyncCommand<int> OpenPrivatCommand { get; }

        public IAsyncCommand<Uri> HandleUrlRequestNavigateEventCommand { get; }

        public ProjectAboutViewModel()
        {
            History = new ObservableCollection<CommonProjectHistory>();
            Users = new ObservableCollection<UserEx>();
            Stages = new ObservableCollection<CommonProjectStage>();

            // A 4-hour time event; its handler reloads the project data.
            time_event_logic = CoreLogicFactory.Instance.CreateTimeEvent(TimeSpan.FromHours(4));
            time_event_logic.OnTimeEvent += Time_event_logic_OnTimeEvent;

            time_event_logic_two = CoreLogicFactory.Instance.CreateTimeEvent(TimeSpan.FromHours(18));
            time_event_logic_two.OnTimeEvent += Time_event_logic_OnTimeEvent;


            OpenPrivatCommand = new SyncCommand<int>(user_id => LANROTONavigation.Instace.NavigationLogic.OpenPrivate(user_id));

            OpenFileManagerCommand = new SyncCommand<CommonProjectStage>(OpenFileManager);

            HandleUrlRequestNavigateEventCommand = new AsyncCommand<Uri>(async (uri) =>
            {
                // The drive label is passed in so that a link written as a path on the program's
                // drive can be rewritten into the TALDANEX form.
                string taldanex_uri = TaldanexUrlFormat.ToUrlTaldanexPath(uri.OriginalString, LANROTOGeneral.Instace.DriveLable);

                // The link is converted to the TALDANEX form first, so an TALDANEX address gets in-app
                // navigation even when it is written as a drive path.
                if (TaldanexUrlFormat.IsTaldanexUrl(taldanex_uri))
                {
                    try
                    {
                        LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl(taldanex_uri);
                    }
                    catch (Exception)
                    {
                        // A failed in-app navigation only shows an info dialog; the exception is
                        // not rethrown.
                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Ошибка при переходе к сообщению или цитата сформирована с нарушениями.", CancellationToken.None, "Внимание", "Ок");
                    }
                }
                else
                {
                    try
                    {
                        // Anything starting with "http" goes to the system default handler; every
                        // other non-TALDANEX link is treated as a file path.
                        if (uri.OriginalString.StartsWith("http"))
                        {
                            Process.Start(new ProcessStartInfo(uri.OriginalString));
                        }
                        else
                        {
                            // If TryCreate fails, local_uri stays null and the original link
                            // string is passed to explorer instead.
                            Uri.TryCreate(uri.OriginalString.ToLocalTaldanexPath(char.ToUpper(LANROTOGeneral.Instace.DriveLable)), UriKind.Absolute, out var local_uri);
                            // "/select," makes Explorer open the containing folder with the item
                            // highlighted, rather than opening the item itself.
                            Process.Start(new ProcessStartInfo("explorer.exe", "/select, \"" + (local_uri ?? uri).OriginalString + "\""));
                        }
                    }
                    catch (System.ComponentModel.Win32Exception )
                    {
                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удалось открыть ссылку, так как она недействительна или отсутствует необходимое приложение для ее открытия. Проверьте корректность ссылки или настройте программу по умолчанию для открытия.", CancellationToken.None, "Ошибка перехода по ссылке", "Ок");
                    }
                }
            });
        }



        private void Time_event_logic_OnTimeEvent(object sender, EventArgs e)
        {
            InitializeAsync().ForgetSafely();
        }

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            // Repeated navigation to the same instance does not bind the logic again, does not
            // subscribe handlers twice, and does not reload.
            if (project_info_logic == null)
            {
                // The parameter must implement IAdditionalTabParameters; anything else, including
                // a missing key, stops navigation with InvalidCastException.
                if (!(navigation_context.Parameters["Project.Id"] is IAdditionalTabParameters project_request_parameters))
                    throw new InvalidCastException("navigation_context is not IAdditionalTabParameters");

                project_info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(project_request_parameters.ProjectId);
                project_info_logic.OnProjectHistoryChanged += OnProjectHistoryChanged;
                project_info_logic.OnProjectStatusChanged += OnProjectStatusChanged;

                general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
                general_info_logic.OnDeletedFromProject += OnOnDeletedFromProject;

                InitializeAsync().ForgetSafely();
            }
        }

        private void OnOnDeletedFromProject(object sender, CommonEventArgs<int> e)
        {
            // When the event's int value equals this project's id, the view model disposes itself,
            // which unsubscribes from all events.
            if (ProjectInfo.Id == e.UserObject)
                this.Dispose();
        }

        private void OnProjectHistoryChanged(object sender, EventArgs e)
        {
            this.InitializeAsync().ForgetSafely();
        }

        private void OnProjectStatusChanged(object sender, CommonEventArgs<int, CommonProjectStatus> e)
        {
            this.InitializeAsync().ForgetSafely();
        }

        private async Task InitializeAsync()
        {
            // Awaited before anything else because SetProjectInfo and GetGipAsync read
            // ProjectInfo; the four loads after it run concurrently and are not awaited, so their
            // order of completion is not fixed.
            ProjectInfo = await project_info_logic.GetProjectInfoAsync(CancellationToken.None);

            SetProjectInfo();
            GetRootStagesAsync().ForgetSafely();
            GetShortHistoryAsync().ForgetSafely();
            GetProjectUsersAndCreatorsAsync().ForgetSafely();
            GetGipAsync().ForgetSafely();
        }

        private void SetProjectInfo()
        {
            // The raw Info text is cleaned into user syntax first, and only then converted, so the
            // converter receives text in the form it renders.
            string info = MessageConverter.CleanStringToUserSyntaxString(ProjectInfo.Info);
            ProjectInfoDocument = MessageConverter.TALDANEXSyntaxToFlowDocument(info);
        }

        private void OpenFileManager(CommonProjectStage stage)
        {
            // The main page switches to the file manager tab before the tab for the stage path is
            // created.
            LANROTONavigation.Instace.NavigationLogic.ChangeMainPage(MainPageName.TabFileManagerPage);

            CommonProjectStage child_stage = null;
            CommonProjectStage root_stage;
            // Example: for a child stage "B" whose IdParent is 7, root_stage is the entry in
            // Stages with Id 7, say "A", and the tab path becomes X:\Short\A\B. A root stage "A"
            // gives X:\Short\A. Here X is the drive label and Short is ProjectInfo.ShortName.
            if (stage.IdParent != null)
            {
                // Stages holds only root stages, so this lookup can find a parent only when that
                // parent is itself a root stage.
                root_stage = Stages.FirstOrDefault(s => s.Id == stage.IdParent);
                child_stage = stage;
            }
            else
            {
                root_stage = stage;
            }

            // For a child stage this is the child; for a root stage it is the root.
            CommonProjectStage out_stage = child_stage ?? root_stage;

            if (stage.IdParent != null)
                LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.CreateTab($@"{LANROTOGeneral.Instace.DriveLable}:\{ProjectInfo.ShortName}\{root_stage.StageName}\{out_stage.StageName}", true);
            else
                LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.CreateTab($@"{LANROTOGeneral.Instace.DriveLable}:\{ProjectInfo.ShortName}\{out_stage.StageName}", true);
        }

        private async Task GetRootStagesAsync()
        {
            CommonProjectStage[] project_stages = await project_info_logic.GetStagesAsync(CancellationToken.None, false);
            // Cleared after the await, so the old list stays visible while the request is running.
            Stages.Clear();

            foreach (CommonProjectStage stage in project_stages)
            {
                // Only stages with no parent are kept; child stages reach OpenFileManager by other
                // means.
                if (stage.IdParent == null)
                    Stages.Add(stage);
            }
        }

        private async Task GetShortHistoryAsync()
        {
            var result = await project_info_logic.GetHistoryAsync(CancellationToken.None, 10);

            // Sorted newest first by DateLocal, whatever order the service returned.
            var sorted_result = result.OrderByDescending(h => h.DateLocal).ToArray();

            History.Clear();
            foreach (CommonProjectHistory project_history in sorted_result)
            {
                History.Add(project_history);
            }
        }

        private async Task GetProjectUsersAndCreatorsAsync()
        {
            CommonUser[] project_users = await project_info_logic.GetProjectUsersAsync(CancellationToken.None);
            Users.Clear();
            foreach (CommonUser common_user in project_users)
            {
                // HaveDepartment is true exactly when the user has a non-null CommonDepartment.
                Users.Add(new UserEx() { HaveDepartment = common_user.CommonDepartment != null, User = common_user });
            }
        }

        private async Task GetGipAsync()
        {
            Gip = await general_info_logic.GetUserByIdAsync(ProjectInfo.IdUserGIP, CancellationToken.None);
        }

        public void Dispose()
        {
            // Handlers are removed before the time-event objects are disposed, so a late event no
            // longer reaches this instance.
            time_event_logic.OnTimeEvent -= Time_event_logic_OnTimeEvent;
            time_event_logic_two.OnTimeEvent -= Time_event_logic_OnTimeEvent;
            time_event_logic.Dispose();
            time_event_logic_two.Dispose();
            general_info_logic.OnDeletedFromProject -= OnOnDeletedFromProject;
            project_info_logic.OnProjectHistoryChanged -= OnProjectHistoryChanged;
            project_info_logic.OnProjectStatusChanged -= OnProjectStatusChanged;
            // The null-conditional calls dispose only the logic objects that exist.
            project_info_logic?.Dispose();
            general_info_logic?.Dispose();
        }
    }
}
