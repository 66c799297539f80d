/*
 * Backs the user menu in the top-right panel. It loads the current user's profile for display and
 * offers commands to open the profile, control panel, settings, about dialog and documentation
 * site, or to log off, reload and close the application. Each command is a thin wrapper that
 * forwards to a navigation, dialog or application-logic singleton. The profile is fetched
 * asynchronously from the constructor, so User stays null until that call completes.
 */
using System.Diagnostics;
using ClientCommand;
using System.Threading.Tasks;
using ClientExtensions.Types.Profiles;
using ClientLogic;
using CoreLogicC;
using Extensions;
using Prism.Mvvm;
using ClientUserControls.Helpers;
using Prism.Services.Dialogs;

namespace ClientUserControls.ViewModels.TopRightPanel
{
    /// <summary>
    /// Модель представления  пользователя в правой верхней панели
    /// </summary>
    public class UserMenuViewModel : BindableBase
    {
        #region Fields

        private UserDefault user;
        /// <summary>
        /// CanShowControlPanel has a private setter, and this class only ever sets it to true in
        /// the constructor. CanShowSettingsControl is also set to true there, but its public setter
        /// lets outside code change it.
        /// </summary>
        private bool can_show_control_panel;
        private bool can_show_settings_control;

        #endregion

        #region Properties

        /// <summary>
        /// Аккаунт пользователя
        /// </summary>
        public UserDefault User
        {
            get => user;
            // SetProperty stores the value and raises PropertyChanged only when the new value
            // differs from the stored one.
            set => SetProperty(ref user, value);
        }

        public bool CanShowControlPanel
        {
            get => can_show_control_panel;
            private set
            {
                if (can_show_control_panel == value) return;
                can_show_control_panel = value;
                RaisePropertyChanged();
            }
        }

        public bool CanShowSettingsControl
        {
            get => can_show_settings_control;
            set => SetProperty(ref can_show_settings_control, value);
        }
        #endregion

        #region Commands

        /// <summary>
        ///Команда закрытия программы
        /// </summary>
        public SyncCommand CloseApplicationCommand { get; }

        public SyncCommand OpenControlPanelCommand { get; }
        public SyncCommand OpenProgramAboutCommand { get; }
        /// <summary>
        /// OpenUserProfile and OpenProfileCommand are both built on OpenProfile, so either binding
        /// opens the General tab of the current user's profile.
        /// </summary>
        public SyncCommand OpenUserProfile { get; }
        public SyncCommand OpenSiteTaldanexDocumentationCommand { get; }
        public SyncCommand OpenProfileCommand { get; }
        public SyncCommand LogOffCommand { get; }

        public SyncCommand ReloadCommand { get; }

        public SyncCommand OpenSettingsControlCommand { get; }
        #endregion

        public UserMenuViewModel()
        {
            OpenProfileCommand = new SyncCommand(OpenProfile);

            OpenControlPanelCommand = new SyncCommand(OpenAdminPanel);

            OpenProgramAboutCommand = new SyncCommand(OpenProgramAboutPanel);

            OpenUserProfile = new SyncCommand(OpenProfile);

            OpenSiteTaldanexDocumentationCommand = new SyncCommand(OpenDocumentationSite);

            CloseApplicationCommand = new SyncCommand(CloseApplication);

            LogOffCommand = new SyncCommand(LogOff);

            ReloadCommand = new SyncCommand(Reload);

            OpenSettingsControlCommand = new SyncCommand(OpenSettingsControl);

            CanShowSettingsControl = true;
            CanShowControlPanel = true;

            // The profile request is started without awaiting, so the constructor returns at once
            // and the task is handed to GeneralClass.ForgetSafely.
            GeneralClass.ForgetSafely(GetMyProfileAsync());
        }

        #region Methods

        private void OpenSettingsControl()
        {
            LANROTONavigation.Instace.NavigationLogic.OpenSettingsControl();
        }

        private async Task GetMyProfileAsync()
        {
            // The using block disposes the logic object from the factory once the profile has been
            // read, so it is not kept for later calls.
            using (var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
            {
                var common_user = await general_info_logic.GetMyProfileAsync(default, true);
                // The server profile is converted with ToUserDefault before being stored, and
                // assigning User raises the change for the bound view.
                User = common_user.ToUserDefault();
            }
        }

        /// <summary>
        /// Открывает профиль пользователя
        /// </summary>
        private void OpenProfile() =>
            LANROTONavigation.Instace.NavigationLogic.OpenUserProfile(LANROTOGeneral.Instace.MyProfile.Id, ProfileTabName.General, 0);

        /// <summary>
        ///Открывает панель администратора
        /// </summary>
        private void OpenAdminPanel() =>
            LANROTONavigation.Instace.NavigationLogic.OpenControlPanel();

        /// <summary>
        /// Opens the about dialog by its registered view name through the Prism dialog logic.
        /// </summary>
        private void OpenProgramAboutPanel() =>
            LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogProgramAboutView");

        /// <summary>
        /// Starts the documentation address through the shell, which hands it to the system's
        /// default handler for web links.
        /// </summary>
        private void OpenDocumentationSite() => Process.Start("https://docs.example/Documentation");

        /// <summary>
        ///Выход из аккаунта
        /// </summary>
        private void LogOff() => LANROTOGeneral.Instace.ApplicationLogic.LogOff();

        /// <summary>
        /// Reload, LogOff and CloseApplication only forward to ApplicationLogic and change no state
        /// in this view model.
        /// </summary>
        private void Reload() => LANROTOGeneral.Instace.ApplicationLogic.Reload();

        /// <summary>
        /// Закрывает программу
        /// </summary>
        private void CloseApplication() => LANROTOGeneral.Instace.ApplicationLogic.Close();
        #endregion

    }
}
