/*
 * Lazily created singleton holding client-wide state: the current user profile, app version, drive
 * label, a department cache and several logic helpers created on first access. Startup code pushes
 * values in through SetMyUserProfile, SetApplicationVersion, InitializeDriveLabelAsync and
 * InitializeServerEventsMediator. The getters only report what was last set. GetDepartmentsAsync
 * needs MyProfile to be set, since it opens profile logic for that user's Id.
 */
using ClientLogic.PublicLogic;
using System;
using System.Linq;
using System.Threading.Tasks;
using Extensions.CommonTypes.LicenseType;
using ClientExtensions.Contracts.Logic;
using ClientLogic.PublicLogic.UtilHelpers;
using ClientLogic.PublicLogic.Navigation;
using ClientLogic.PublicLogic.Notification;
using Extensions.CommonTypes.GeneralType;
using CoreLogicC;
using System.Windows;

namespace ClientLogic
{
    public sealed class LANROTOGeneral
    {
        private static readonly Lazy<LANROTOGeneral> instance = new Lazy<LANROTOGeneral>(() => new LANROTOGeneral());

        private ServerEventsMediator server_events_mediator;

        private ApplicationLogic application_logic;

        /// <summary>
        /// The window state logic is the only helper created in the constructor; the others are
        /// built lazily by their properties.
        /// </summary>
        private readonly MainWindowStateLogic main_window_state_logic;

        private GlobalHotKeyLogic global_hot_key_logic;

        private LocalSettingsLogic local_settings_logic;

        private char drive_lable;

        private string app_version;

        private CommonUser my_profile;

        private CommonDepartment[] departments_array;

        public static LANROTOGeneral Instace => instance.Value;

        public IApplicationLogic ApplicationLogic => application_logic ?? (application_logic = new ApplicationLogic());

        public IMainWindowStateLogic MainWindowStateLogic => main_window_state_logic;

        public IGlobalHotKeyLogic GlobalHotKeyLogic => global_hot_key_logic ?? (global_hot_key_logic = new GlobalHotKeyLogic());

        public ILocalSettingsLogic LocalSettingsLogic => local_settings_logic ?? (local_settings_logic = new LocalSettingsLogic());

        public char DriveLable => drive_lable;

        public CommonUser MyProfile => my_profile;

        public string AppVersion => app_version;

        public DpiScale DpiScale { get; set; }

        /// <summary>
        /// The public setter lets other code replace or clear the cached departments. Setting null
        /// or an empty array makes the next GetDepartmentsAsync call fetch again.
        /// </summary>
        public CommonDepartment[] DepartmentsArray { get => departments_array; set => departments_array = value; }

        private LANROTOGeneral()
        {
            main_window_state_logic = new MainWindowStateLogic();
        }

        public async Task<CommonDepartment[]> GetDepartmentsAsync()
        {
            // The cache counts as empty both when it is null and when it has zero items. A server
            // answer with no departments is therefore requested again on every call.
            if (DepartmentsArray == null || DepartmentsArray.Length == 0)
            {
                using (var logic = CoreLogicFactory.Instance.GetProfileLogic(Instace.MyProfile.Id))
                {
                    // The call goes through ClientExceptionHandler before the result is turned
                    // into an array and stored as the cache.
                    var departments = await ClientExceptionHandler.HandleMethodExceptions(logic.GetAllDepartmentsAsync(System.Threading.CancellationToken.None));

                    return DepartmentsArray = departments.ToArray();
                }
            }
            return DepartmentsArray;
        }

        public CommonServerInfo GetServerInfo() => CoreLogicFactory.Instance.SystemLogic.GetCurrentServer();

        public async Task InitializeDriveLabelAsync()
        {
            // The control service logic is disposed right after the single call that reads the
            // drive letter.
            using (var control_service_logic = CoreLogicFactory.Instance.ControlServiceLogic)
            {
                drive_lable = await control_service_logic.GetDriveLabelAsync(System.Threading.CancellationToken.None);
            }
        }

        public void SetApplicationVersion(string version) => app_version = version;

        public void SetMyUserProfile(CommonUser my_profile) => this.my_profile = my_profile;

        /// <summary>
        /// Each call builds a new mediator that subscribes to the given source's user events and
        /// keeps it in the field.
        /// </summary>
        public void InitializeServerEventsMediator(Extensions.Interfaces.Logic.MainServer.IGeneralInfoLogic general_info_logic)
        {
            server_events_mediator = new ServerEventsMediator(general_info_logic);
        }
    }
}
