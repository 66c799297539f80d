/*
 * Hosts the administration panel. On each navigation to it, the panel loads a ControlPanelModel,
 * restores the saved width of the left panel and builds the list of sections from the current
 * user's rights. Selecting a section shows that section's view in the content region and passes it
 * the same model through navigation parameters. Typing in the section search filters the list by
 * name after a 300 ms pause. Leaving the panel disposes the section view models and removes the
 * content region, so the next visit starts from nothing.
 */
using ClientCommand;
using ClientControlPanel.CommonItems;
using ClientControlPanel.Model;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic;
using Extensions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace ClientControlPanel.ViewModels
{
    public class ControlPanelViewModel : DefaultBase
    {
        /// <summary>
        /// True while no section is selected. The SelectedSection setter keeps it in step, and the
        /// constructor sets it to true for the empty first state.
        /// </summary>
        public bool IsStartScreenVisible
        {
            get => is_start_screen_visible;
            set => SetProperty(ref is_start_screen_visible, value);
        }

        public bool IsLoading
        {
            get => is_loading;
            set => SetProperty(ref is_loading, value);
        }

        /// <summary>
        /// Set from saved settings in LoadSettings. A width the user drags is saved by
        /// SetLeftPanelWidth and is not written back to this property.
        /// </summary>
        public double LeftPanelWidth
        {
            get => left_panel_width;
            set => SetProperty(ref left_panel_width, value);
        }

        /// <summary>
        /// Null until InitializeAsync runs. Every method that reads control_panel_settings,
        /// local_settings or CurrentUserRights depends on that call having finished first.
        /// </summary>
        private ControlPanelModel Model
        {
            get => model;
            set => SetProperty(ref model, value);
        }

        public ControlPanelAccessEx CurrentUserRights
        {
          get => current_user_rights;
          set => SetProperty(ref current_user_rights, value);
        }

        public bool SuperAdminCurrentVisibilityStatus
        {
            get => super_admin_current_visibility_status;
            set => SetProperty(ref super_admin_current_visibility_status, value);
        }

        private bool BlockSelection
        {
            get => block_selection;
            set => SetProperty(ref block_selection, value);
        }

        public ObservableCollection<ControlPanelSection> SectionsCollection { get; set; }

        /// <summary>
        /// The old value is read before SetProperty replaces it, so PreviousSelectedSection holds
        /// the section that was shown just before. Setting null, for example when the list is
        /// cleared, shows the start screen again.
        /// </summary>
        public ControlPanelSection SelectedSection
        {
            get => selected_section;
            set
            {
                PreviousSelectedSection = SelectedSection;
                SetProperty(ref selected_section, value);
                IsStartScreenVisible = selected_section is null;
            }
        }
        private ControlPanelSection PreviousSelectedSection
        {
            get => previous_selected_section;
            set => SetProperty(ref previous_selected_section, value);
        }

        /// <summary>
        /// Setting this only stores the text. Filtering happens in SectionSearch, which runs when
        /// the timer started by SearchInSectionsCommand fires.
        /// </summary>
        public string SearchInSections
        {
            get => search_in_sections;
            set => SetProperty(ref search_in_sections, value);
        }

        /// <summary>
        /// Takes the new panel width as its parameter. The value is saved at once through
        /// SetLeftPanelWidth.
        /// </summary>
        public SyncCommand<double> SetLeftPanelWidthCommand { get; }

        public SyncCommand SelectedSectionChangedCommand { get; }
        public SyncCommand SearchInSectionsCommand { get; }
        public SyncCommand CloseControlPanelCommand { get; }

        public ControlPanelViewModel()
        {
            SectionsCollection = new ObservableCollection<ControlPanelSection>();
            IsStartScreenVisible = true;
            // Typing in the section search restarts the pause after which SectionSearch runs.
            timer_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(SectionSearch, TimeSpan.FromMilliseconds(300));
            // Each run of the command starts the timer, or starts it again if it is already
            // running. Quick typing therefore causes one SectionSearch, 300 ms after the last
            // keystroke.
            SearchInSectionsCommand = new SyncCommand(timer_interrupter.StartOrRestartTimer);
            SetLeftPanelWidthCommand = new SyncCommand<double>(SetLeftPanelWidth);
            SelectedSectionChangedCommand = new SyncCommand(SelectedSectionChanged);
            CloseControlPanelCommand = new SyncCommand(CloseControlPanel);
        }

        #region Methods

        /// <summary>
        /// The order of these steps matters. The model must be created and its InitializeAsync
        /// awaited before LoadSettings reads control_panel_settings. The same is true before the
        /// rights are copied and the sections are built from Model.CurrentUserRights.
        /// </summary>
        private async Task InitializeAsync()
        {
            Model = new ControlPanelModel();
            await Model.InitializeAsync();

            LoadSettings();

            CurrentUserRights = Model.CurrentUserRights;

            FillControlPanelSections();
        }

        private void LoadSettings()
        {
            // A stored width of 50 or less counts as unusable and falls back to 300. For example,
            // 0 or 50 gives 300, while 51 or 420 is kept as it is.
            LeftPanelWidth = Model.control_panel_settings.LeftPanelWidth <= 50 ? 300 : Model.control_panel_settings.LeftPanelWidth;
        }

        /// <summary>
        /// Adds one section for each right the user holds. The order of the if blocks is the order
        /// in the list, and GroupName sets which group a section is shown under. Each IsVisible
        /// starts as the same right that passed the if, so every added section starts visible. A
        /// user with no rights gets an empty list. Any new section type also needs a matching case
        /// in SelectedSectionChanged, or selecting it does nothing.
        /// </summary>
        private void FillControlPanelSections()
        {
            // Clearing first means a repeated call rebuilds the list instead of adding a second
            // copy of every section.
            SectionsCollection.Clear();

            if (Model.CurrentUserRights.CanWorkWithSectionResetPassword)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Сброс пароля пользователя",
                    Type = SectionTypes.ResetPassword,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionResetPassword,
                    GroupName = "Управление пользователями"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionMaxLoginAttempt)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Сброс счетчика неудачных попыток входа",
                    Type = SectionTypes.LogInCounter,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionMaxLoginAttempt,
                    GroupName = "Администрирование"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionConfirmEmail)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Подтверждение почты",
                    Type = SectionTypes.ConfirmEmail,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionConfirmEmail,
                    GroupName = "Администрирование"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionTwoFAuthentication)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Двухфакторная аутентификация",
                    Type = SectionTypes.TwoFAuthentication,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionTwoFAuthentication,
                    GroupName = "Администрирование"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionRenamingUser)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Переименование пользователей",
                    Type = SectionTypes.RenamingUser,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionRenamingUser,
                    GroupName = "Управление пользователями"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionAddGipInProject)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права ГИПа проекта",
                    Type = SectionTypes.AddGipInProject,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionAddGipInProject,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithDomainAccount)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Доменная авторизация",
                    Type = SectionTypes.DomainAuthorization,
                    IsVisible = Model.CurrentUserRights.CanWorkWithDomainAccount,
                    GroupName = "Управление пользователями"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionGiveCreatorRights)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права на создание проекта",
                    Type = SectionTypes.SetCreatorRights,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionGiveCreatorRights,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionSetDepartmentBoss)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Назначение глав отделов",
                    Type = SectionTypes.SetDepartmentBoss,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionSetDepartmentBoss,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionSetLettersManager)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права менеджера писем",
                    Type = SectionTypes.SetLettersManager,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionSetLettersManager,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionBanUsers)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Блокировка пользователей",
                    Type = SectionTypes.BanUserInTaldanex,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionBanUsers,
                    GroupName = "Управление пользователями"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionSetContractor)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права подрядчика",
                    Type = SectionTypes.SetContractor,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionSetContractor,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionSetAdmin)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права администратора",
                    Type = SectionTypes.SetAdmin,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionSetAdmin,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionSetCustomer)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права заказчика",
                    Type = SectionTypes.SetCustomer,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionSetCustomer,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionSystemMessage)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Системные сообщения",
                    Type = SectionTypes.SystemMessage,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionSystemMessage,
                    GroupName = "Администрирование"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionCache)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Управление кэшем",
                    Type = SectionTypes.Cache,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionCache,
                    GroupName = "Администрирование"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionConsole)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Консоль",
                    Type = SectionTypes.Console,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionConsole,
                    GroupName = "Администрирование"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionSetArchivist)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права архивариуса",
                    Type = SectionTypes.SetArchivist,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionSetArchivist,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionRemovingUserFromAllProjects)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Удаление пользователей из всех проектов",
                    Type = SectionTypes.RemovingUserFromAllProjects,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionRemovingUserFromAllProjects,
                    GroupName = "Управление пользователями"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionUsersWithSortingRights)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права отмены сортировки",
                    Type = SectionTypes.UsersWithSortingRights,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionUsersWithSortingRights,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionForceUserReset)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Перезагрузка пользователей",
                    Type = SectionTypes.ForceUserReset,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionForceUserReset,
                    GroupName = "Управление пользователями"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionPrivateChannelsBlackLists)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Черные списки приватных чатов",
                    Type = SectionTypes.PrivateChannelsBlackLists,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionPrivateChannelsBlackLists,
                    GroupName = "Управление пользователями"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionPersonnelOfficer)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права кадровика",
                    Type = SectionTypes.PersonnelOfficer,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionPersonnelOfficer,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionProfilePivotTableRights)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права просмотра сводной таблицы",
                    Type = SectionTypes.ProfilePivotTableRights,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionProfilePivotTableRights,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionUserScheduleChanging)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Изменение графика работы пользователя",
                    Type = SectionTypes.UserScheduleChanging,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionUserScheduleChanging,
                    GroupName = "Управление пользователями"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionDepartmentScheduleChanging)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Изменение графика работы отдела",
                    Type = SectionTypes.DepartmentScheduleChanging,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionDepartmentScheduleChanging,
                    GroupName = "Управление пользователями"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionSetModerator)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Права модераторов",
                    Type = SectionTypes.SetModerator,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionSetModerator,
                    GroupName = "Управление правами"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionBill25)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Управление основаниями и Счёт25",
                    Type = SectionTypes.SetBill25,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionBill25,
                    GroupName = "Администрирование"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithSectionStatementApproving)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Управление заявлениями",
                    Type = SectionTypes.StatementApproving,
                    IsVisible = Model.CurrentUserRights.CanWorkWithSectionStatementApproving,
                    GroupName = "Администрирование"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithLaborCosts)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Управление трудозатратами",
                    Type = SectionTypes.LaborCosts,
                    IsVisible = Model.CurrentUserRights.CanWorkWithLaborCosts,
                    GroupName = "Управление пользователями"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithWorkingWithFiles)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Вывод данных по файлам",
                    Type = SectionTypes.WorkingWithFiles,
                    IsVisible = Model.CurrentUserRights.CanWorkWithWorkingWithFiles,
                    GroupName = "Администрирование"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithTardines)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Управление опозданиями",
                    Type = SectionTypes.Tardiness,
                    IsVisible = Model.CurrentUserRights.CanWorkWithTardines,
                    GroupName = "Администрирование"
                });
            }

            if (Model.CurrentUserRights.CanWorkWithTimeForFun)
            {
                SectionsCollection.Add(new ControlPanelSection()
                {
                    Name = "Управление развлечениями",
                    Type = SectionTypes.TimeForFun,
                    IsVisible = Model.CurrentUserRights.CanWorkWithTimeForFun,
                    GroupName = "Администрирование"
                });
            }
        }

        /// <summary>
        /// Every section type added in FillControlPanelSections has a case in this switch. A type
        /// without a case leaves the content region as it is. The view names must match the names
        /// the views were registered under, and they do not always follow the type name. For
        /// example, AddGipInProject opens SetGipInProjectView and UsersWithSortingRights opens
        /// SortingRightsView.
        /// </summary>
        private void SelectedSectionChanged()
        {
            // Happens when the selection is cleared. The start screen is then shown, and no
            // navigation is requested.
            if (SelectedSection is null)
                return;

            NavigationParameters np = new NavigationParameters();
            // Each section view receives this same model instance under the key
            // "ControlPanelModel", so the sections share the loaded data and the user's rights
            // without loading them again.
            np.Add("ControlPanelModel", Model);

            switch (SelectedSection.Type)
            {
                case SectionTypes.TimeForFun:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "TimeForFunView", np);
                    break;
                case SectionTypes.Tardiness:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "TardinessView", np);
                    break;
                case SectionTypes.StatementApproving:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "StatementApprovingView", np);
                    break;
                case SectionTypes.SetBill25:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SetBill25View", np);
                    break;
                case SectionTypes.DomainAuthorization:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "DomainAuthorizationView", np);
                    break;
                case SectionTypes.BanUserInTaldanex:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "BanUserInTaldanexView", np);
                    break;
                case SectionTypes.AddGipInProject:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SetGipInProjectView", np);
                    break;
                case SectionTypes.LogInCounter:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "LogInCounterView", np);
                    break;
                case SectionTypes.ResetPassword:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "ResetPasswordView", np);
                    break;
                case SectionTypes.ConfirmEmail:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "ConfirmEmailView", np);
                    break;
                case SectionTypes.TwoFAuthentication:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "TwoFAuthenticationView", np);
                    break;
                case SectionTypes.SetCreatorRights:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SetCreatorRightsView", np);
                    break;
                case SectionTypes.RenamingUser:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "RenamingUserView", np);
                    break;
                case SectionTypes.SetLettersManager:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SetLettersManagerView", np);
                    break;
                case SectionTypes.SetContractor:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SetContractorView", np);
                    break;
                case SectionTypes.SetAdmin:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SetAdminView", np);
                    break;
                case SectionTypes.SetCustomer:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SetCustomerView", np);
                    break;
                case SectionTypes.Cache:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "CacheView", np);
                    break;
                case SectionTypes.SystemMessage:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SystemMessageView", np);
                    break;
                case SectionTypes.Console:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "ConsoleView", np);
                    break;
                case SectionTypes.SetArchivist:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SetArchivistView", np);
                    break;
                case SectionTypes.RemovingUserFromAllProjects:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "RemovingUserFromAllProjectsView", np);
                    break;
                case SectionTypes.UsersWithSortingRights:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SortingRightsView", np);
                    break;
                case SectionTypes.ForceUserReset:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "ForceUserResetView", np);
                    break;
                case SectionTypes.PrivateChannelsBlackLists:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "PrivateChannelBlackListView", np);
                    break;
                case SectionTypes.PersonnelOfficer:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "PersonnelOfficerView", np);
                    break;
                case SectionTypes.ProfilePivotTableRights:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "ProfilePivotTableRightsView", np);
                    break;
                case SectionTypes.UserScheduleChanging:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "UserScheduleView", np);
                    break;
                case SectionTypes.SetDepartmentBoss:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SetDepartmentBossView", np);
                    break;
                case SectionTypes.DepartmentScheduleChanging:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "DepartmentScheduleView", np);
                    break;
                case SectionTypes.SetModerator:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "SetModeratorView", np);
                    break;
                case SectionTypes.LaborCosts:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "LaborCostsView", np);
                    break;
                case SectionTypes.WorkingWithFiles:
                    RegionManager.RequestNavigate("ControlPanelContentRegion", "WorkingWithFilesView", np);
                    break;
            }
        }

        /// <summary>
        /// Persists the width straight away through local_settings. The next visit reads it in
        /// LoadSettings, where a value of 50 or less is replaced by 300.
        /// </summary>
        private void SetLeftPanelWidth(double w)
        {
            Model.control_panel_settings.LeftPanelWidth = w;

            Model.local_settings.SaveState(Model.control_panel_settings);
        }

        /// <summary>
        /// Stopping the timer makes the search run once per pause in typing, rather than repeating
        /// on every tick.
        /// </summary>
        private void SectionSearch()
        {
            timer_interrupter.StopTimer();

            // The match is a case-insensitive substring test on the section name. For example,
            // "прав" matches "Права ГИПа проекта" and "Права кадровика", but not "Консоль". Blank
            // or whitespace-only text makes every section visible again. That undoes the filter,
            // because the section list holds only sections the user has the right to see.
            if (!string.IsNullOrWhiteSpace(SearchInSections))
            {
                foreach (ControlPanelSection item in SectionsCollection)
                {
                    item.IsVisible = item.Name.ToLower().Contains(SearchInSections.ToLower());
                }
            }
            else
            {
                foreach (ControlPanelSection item in SectionsCollection)
                {
                    item.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Returns to wherever the application was before the panel opened. OnNavigatedFrom then
        /// runs for this view and does the cleanup.
        /// </summary>
        private void CloseControlPanel()
        {
            LANROTONavigation.Instace.NavigationLogic.NavigateToPreviousLocation();
        }

        #endregion Methods

        #region Misc

        /// <summary>
        /// InitializeAsync is started without being awaited, so this method returns before the
        /// model has loaded. Until the load finishes, Model is null and the section list is empty.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            InitializeAsync().ForgetSafely();
        }

        /// <summary>
        /// Each opening builds the panel afresh, since leaving it disposes its sections.
        /// </summary>
        public override bool IsNavigationTarget(NavigationContext navigation_context) => false;

        public override void OnNavigatedFrom(NavigationContext navigation_context)
        {
            // The content region is removed when leaving the panel. Without this, the region name
            // would remain registered on the next visit and could not be added again.
            // The sections of this visit release their timers; the next visit creates new ones.
            IRegionCollection regions = navigation_context.NavigationService.Region.RegionManager.Regions;
            // The region is looked up by name only after checking that it exists, so the loop runs
            // only when the content region is still registered. Only views that are
            // FrameworkElements are looked at, and only data contexts that implement IDisposable
            // are disposed.
            if (regions.ContainsRegionWithName("ControlPanelContentRegion"))
                foreach (FrameworkElement section_view in regions["ControlPanelContentRegion"].Views.OfType<FrameworkElement>())
                    (section_view.DataContext as IDisposable)?.Dispose();
            navigation_context.NavigationService.Region.RegionManager.Regions.Remove("ControlPanelContentRegion");
        }

        #endregion Misc

        private ControlPanelSection selected_section;
        private string search_in_sections;
        private bool block_selection;
        private bool super_admin_current_visibility_status;
        private ControlPanelAccessEx current_user_rights;
        private ControlPanelModel model;
        private double left_panel_width;
        private bool is_loading;
        private bool is_start_screen_visible;
        private ControlPanelSection previous_selected_section;

        /// <summary>
        /// Created once in the constructor and shared by two methods. SearchInSectionsCommand
        /// starts or restarts the timer, and SectionSearch stops it when it fires.
        /// </summary>
        private readonly ITimerActionInterrupter timer_interrupter;
    }
}
