using System;
using System.Threading;
using CoreLogic.DataInfo;
using CoreLogicC.MainServer;
using Extensions.CommonTypes.ChatType;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.MainServer;
using GarleRo.NetProxy.Main;
using GarleRo.PipeProxy.Service;

namespace CoreLogicC
{
    /// <summary>
    /// The logics of the main server. They reach the server through the MainProxy of the open
    /// session and hear its callbacks through one MainCallbackHub. Logics that callers dispose of
    /// are made anew for each request; the others are made once.
    /// </summary>
    public partial class CoreLogicFactory
    {
        /// <summary>
        /// Static, so every factory instance and every logic shares one hub, which is re-attached
        /// whenever the session's MainProxy changes.
        /// </summary>
        private static readonly MainCallbackHub main_callbacks = new MainCallbackHub();
        private static readonly ProfileCache profile_cache = new ProfileCache();
        /// <summary>
        /// The proxy the hub was last attached to. It is compared by reference so that each new
        /// proxy is attached once.
        /// </summary>
        private static MainProxy attached_main_proxy;

        /// <summary>
        /// Made on first use and then kept. These logics hold the hub rather than a proxy, so they
        /// keep working after a new login.
        /// </summary>
        private readonly Lazy<ILettersLogic> letters_logic = new Lazy<ILettersLogic>(() => new LettersLogic(MainCallbacks));
        private readonly Lazy<IStatementLogic> statement_logic = new Lazy<IStatementLogic>(() => new StatementLogic(MainCallbacks));
        private readonly Lazy<ILaborCostLogic> labor_cost_logic = new Lazy<ILaborCostLogic>(() => new LaborCostLogic(MainCallbacks));
        private readonly Lazy<IProjectByGipLogic> project_by_gip_logic = new Lazy<IProjectByGipLogic>(() => new ProjectByGipLogic(MainCallbacks));
        private readonly Lazy<IProjectStageByMonthLogic> project_stage_by_month_logic =
            new Lazy<IProjectStageByMonthLogic>(() => new ProjectStageByMonthLogic(MainCallbacks));
        /// <summary>
        /// These take no hub and so get no main-server callbacks.
        /// </summary>
        private readonly Lazy<IProfileSummaryTableLogic> profile_summary_table_logic = new Lazy<IProfileSummaryTableLogic>(() => new ProfileSummaryTableLogic());
        private readonly Lazy<IAdminControlPanelLogic> admin_control_panel_logic = new Lazy<IAdminControlPanelLogic>(() => new AdminControlPanelLogic());
        private readonly Lazy<IFileRightsCheckLogic> file_rights_check_logic = new Lazy<IFileRightsCheckLogic>(() => new FileRightsCheckLogic());
        private readonly Lazy<IImageViewerLogic> image_viewer_logic = new Lazy<IImageViewerLogic>(() => new ImageViewerLogic());

        /// <summary>
        /// Each read builds a new object. All of them share the static profile_cache.
        /// </summary>
        public IGeneralInfoLogic GeneralInfoLogic => new GeneralInfoLogic(MainCallbacks, profile_cache);
        public ILettersLogic LettersLogic => letters_logic.Value;
        public IStatementLogic StatementLogic => statement_logic.Value;
        public IFileManagerLogic FileManagerLogic => new FileManagerLogic(MainCallbacks);
        public IKitLogic GetKitLogicInterface(int id_project) => new KitLogic(MainCallbacks, id_project);
        public IProjectInfoLogic GetProjectInfoLogicInterface(int id_project) => new ProjectInfoLogic(MainCallbacks, id_project);
        public IProjectMilestoneLogic GetProjectMilestoneLogicInterface(int id_project) => new ProjectMilestoneLogic(MainCallbacks, id_project);
        public IProfileLogic GetProfileLogic(int id_user) => new ProfileLogic(MainCallbacks, id_user);
        public ILaborCostLogic LaborCostLogic => labor_cost_logic.Value;
        public IProfileSummaryTableLogic ProfileSummaryTableLogic => profile_summary_table_logic.Value;
        public IProjectByGipLogic ProjectByGipLogic => project_by_gip_logic.Value;
        public IAdminControlPanelLogic AdminControlPanelLogic => admin_control_panel_logic.Value;
        public IFileRightsCheckLogic FileRightsCheckLogic => file_rights_check_logic.Value;
        public IImageViewerLogic ImageViewerLogic => image_viewer_logic.Value;
        public IProjectStageByMonthLogic ProjectStageByMonthLogic => project_stage_by_month_logic.Value;

        /// <summary>
        /// One type serves both chats. The flag says whether the id is a project (false) or a user
        /// (true).
        /// </summary>
        public ISendChatMessagesLogic GetSendChatMessagesLogicInterfaceForProject(int id_project) => new SendChatMessagesLogic(id_project, false);
        public ISendChatMessagesLogic GetSendChatMessagesLogicInterfaceForPrivate(int id_user_to) => new SendChatMessagesLogic(id_user_to, true);

        public IReceivingChatMessagesLogic<CommonProjectMessage> GetReceivingChatMessagesLogicInterfaceForProject(int id_project) =>
            new ProjectReceivingChatMessagesLogic(MainCallbacks, id_project);

        public IReceivingChatMessagesLogic<CommonPrivateMessage> GetReceivingChatMessagesLogicInterfaceForPrivate(int id_user, int id_other_user,
            CancellationToken local_cancel_token) =>
            new PrivateReceivingChatMessagesLogic(MainCallbacks, id_user, id_other_user, local_cancel_token);

        public IRootChatMessagesLogic<CommonProjectMessage> GetRootChatMessagesLogicInterfaceForProject(int id_project) =>
            new RootChatMessagesLogic<CommonProjectMessage>(MainCallbacks, id_project);

        /// <summary>
        /// Null before login and after logoff.
        /// </summary>
        private static SessionInfo OpenSession => Instance.login_logic.Value.Session;

        /// <summary>
        /// Use this where an open session is required; it throws instead of returning null.
        /// </summary>
        private static SessionInfo Session => OpenSession ?? throw new InvalidOperationException("Сеанс СДП не открыт.");

        /// <summary>
        /// The callbacks of the main server, pointed at the MainProxy of the open session whenever it changes.
        /// </summary>
        internal static MainCallbackHub MainCallbacks
        {
            get
            {
                MainProxy main_proxy = OpenSession?.MainProxy;
                // Exchange stores the new proxy and returns the previous one, so exactly one
                // thread attaches for each new proxy, even under a race. With no session, the hub
                // stays attached to the last proxy.
                if (main_proxy != null && Interlocked.Exchange(ref attached_main_proxy, main_proxy) != main_proxy)
                    main_callbacks.Attach(main_proxy.ProxyCallback);
                return main_callbacks;
            }
        }

        /// <summary> The main server of the open session. </summary>
        internal static MainProxy Main
        {
            get
            {
                // Read for its side effect: the hub is attached to the current proxy before the
                // proxy is used, so callbacks are not missed.
                _ = MainCallbacks;
                return Session.MainProxy;
            }
        }

        /// <summary> The local pipe service of the open session. </summary>
        internal static ServicesProxy Services => Session.ServicesProxy;

        internal static int IdContractor => Session.IdContractor;
    }
}
