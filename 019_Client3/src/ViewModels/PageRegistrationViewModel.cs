/*
 * View model for the registration page: it loads the list of customer servers, lets the user pick
 * one, and registers a new user either by login and password or by a domain account. Picking a
 * server makes it the current server and starts a background check for domain membership, and that
 * result switches the page into domain or login mode. The two mode flags are kept mutually
 * exclusive by their setters, and each switch also swaps NewUser between the two models held by
 * the logic model. Registration validates the chosen model, registers it on the selected server,
 * then clears the form.
 */
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientLogic;
using ClientUserControls;
using Client3.Model.Registration;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.LicenseType;
using Extensions.Enums.FrontEnd;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic.LoginServer;
using Prism.Commands;
using System;
using System.ComponentModel.DataAnnotations;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Client3.ViewModels
{
    public sealed class PageRegistrationViewModel : NavigationValidationBindableBase
    {
        /// <summary>
        /// Page navigation service taken once in the constructor and used to return to the
        /// authorization page.
        /// </summary>
        private readonly ClientExtensions.Contracts.Logic.Navigation.INavigationLogic navigation_logic;
        /// <summary>
        /// Holds the two registration models; it must exist before any mode setter runs, because
        /// those setters read it.
        /// </summary>
        private PageRegistrationLogicModel page_registration_logic_model;

        /// <summary>
        /// Переключение в режим Аутентификации
        /// </summary>
        private bool is_domain_authorization;
        /// <summary>
        /// Setting this flag also sets IsDomainAuthorization to the opposite value. The recursion
        /// ends because each setter stores its field before calling the other, so the nested call
        /// returns at the equality check.
        /// </summary>
        public bool IsLoginAuthorization
        {
            get => is_login_authorization;
            set
            {
                if (is_login_authorization == value)
                    return;

                is_login_authorization = value;

                // Entering login mode selects the login and password model, and leaving it selects
                // the domain model through the other setter.
                if (value)
                {
                    IsDomainAuthorization = false;
                    NewUser = page_registration_logic_model.LoginAndPasswordModel;
                }
                else
                {
                    IsDomainAuthorization = true;
                }

                RaisePropertyChanged();
            }
        }

        private bool is_login_authorization;
        public bool IsDomainAuthorization
        {
            get => is_domain_authorization;
            set
            {
                if (is_domain_authorization == value)
                    return;

                is_domain_authorization = value;

                // For example, setting this to true while login mode is on stores true, then sets
                // IsLoginAuthorization to false, which calls back here with true and returns
                // early. NewUser then becomes the domain model.
                if (value)
                {
                    IsLoginAuthorization = false;
                    NewUser = page_registration_logic_model.DomainModel;
                }
                else
                {
                    IsLoginAuthorization = true;
                }


                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Состоит ли пользователь в домене
        /// </summary>
        private bool is_part_of_domain;
        public bool IsPartOfDomain
        {
            get => is_part_of_domain;
            // The setter is private because only the result of the domain membership check may
            // change this value.
            private set => SetIsPartOfDomain(value);
        }

        /// <summary>
        /// Устанавливает значение состояния пользователя
        /// </summary>
        private void SetIsPartOfDomain(bool value)
        {
            // The change notification is raised only when the value actually changes.
            if (is_part_of_domain == value)
                return;

            is_part_of_domain = value;
            RaisePropertyChanged(nameof(IsPartOfDomain));
        }

        /// <summary>
        /// Идет ли поиск серверов заказчиков
        /// </summary>
        private bool searching_servers;
        /// <summary>
        /// True only while the server list request is running.
        /// </summary>
        public bool SearchingServers
        {
            get => searching_servers;
            set => SetProperty(ref searching_servers, value);
        }

        /// <summary>
        /// Текущая модель регистрации
        /// </summary>
        private IPageRegistrationModel new_user;
        public IPageRegistrationModel NewUser
        {
            get => new_user;
            set
            {
                if (new_user == value)
                    return;

                new_user = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Информаци о серверах заказчиков
        /// </summary>
        private CommonServerInfo[] servers_info;
        public CommonServerInfo[] ServersInfo
        {
            get => servers_info;
            set
            {
                if (servers_info == value)
                    return;

                servers_info = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Выбранный сервер заказчика
        /// </summary>
        private CommonServerInfo selected_server_info;
        /// <summary>
        /// Validation fails while no server is selected.
        /// </summary>
        [Required(ErrorMessage = "Выберите сервер заказчика")]
        public CommonServerInfo SelectedServerInfo
        {
            get => selected_server_info;
            set
            {
                if (selected_server_info == value)
                    return;

                selected_server_info = value;

                RaisePropertyChanged();

                // A non-null server becomes the current server, and the domain check then runs
                // without being awaited, so the mode switch happens later.
                if (value != null)
                {
                    // устанавливаем выбранный сервер
                    CoreLogicFactory.Instance.SystemLogic.SetCurrentServer(value);
                    // инициализируем информацию о домене 
                    GeneralClass.ForgetSafely(InitDomainInfoAsync());
                }
                else
                {
                    // Without a server there is nothing to check against, so domain membership is
                    // reset.
                    IsPartOfDomain = false;
                }


                // The validation task is discarded and does not block the setter.
                _ = ValidateAsync(SelectedServerInfo);
            }
        }

        /// <summary>
        /// Уведомления
        /// </summary>
        private NotificationPopupViewModel notification_popup;
        public NotificationPopupViewModel NotificationPopup
        {
            get => notification_popup;
            set
            {
                if (notification_popup == value)
                    return;

                notification_popup = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Комманда регистрации записи
        /// </summary>
        public IAsyncCommand RegistrationAsyncCommand { get; }

        /// <summary>
        /// Комманда на перемещение в окно авторизации
        /// </summary>
        public DelegateCommand OpenAuthorizationCommand { get; }

        /// <summary>
        /// Стандртный конструктор окна авторизации и регисрации
        /// </summary>
        public PageRegistrationViewModel() : base()
        {
            // Services and the logic model are created before any mode setter or command can read
            // them.
            navigation_logic = LANROTONavigation.Instace.NavigationLogic;
            page_registration_logic_model = new PageRegistrationLogicModel();
            NotificationPopup = new NotificationPopupViewModel();

            // Clears the form after switching to the authorization page.
            OpenAuthorizationCommand = new DelegateCommand(() =>
            {
                navigation_logic.ChangeApplicationPage(ApplicationPageName.PageAuthorization);

                ClearRegistrationData();
            });

            // The server list loads in the background while construction continues.
            GeneralClass.ForgetSafely(GetServersInfoAsync());

            // устанавливаем начальное значение на авториазцию под учетной записью
            is_domain_authorization = true;

            // Cancelling the command ends quietly, because TaskCanceledException is caught and
            // ignored.
            RegistrationAsyncCommand = new ProgressiveAsyncCommand<string>(
                   async (parameter, cancel_token, progress) =>
                   {
                       try
                       {
                           await RegistrationAsync(cancel_token);
                       }
                       catch (TaskCanceledException) { }
                   },
                   (progress) =>
                   {

                   }, null);

            // The page always starts in login mode; later, selecting a server can switch it to
            // domain mode.
            SetupLoginAuth();
        }

        /// <summary>
        /// Получает список доступных серверов
        /// </summary>
        /// <param name="cancel_token"></param>
        private async Task GetServersInfoAsync(CancellationToken cancel_token = default)
        {
            // The flag is reset only after the request returns.
            SearchingServers = true;
            ServersInfo = await CoreLogicFactory.Instance.LicenseLogic.GetServersInfoAsync(cancel_token, false);

            SearchingServers = false;
        }

        /// <summary>
        /// Регистрация
        /// </summary>
        /// <param name="cancel_token"></param>
        private async Task RegistrationAsync(CancellationToken cancel_token)
        {
            // Checks run in a fixed order: a missing model, then the model's own check against the
            // selected server, then its validation errors. The first failure shows a message and
            // stops registration.
            if (NewUser == null)
            {
                NotificationPopup.SetNotification("Заполните обязательные поля");
                return;
            }

            (bool isError, string errorMessage) properties = NewUser.PropertyCheck(SelectedServerInfo);
            if (properties.isError)
            {
                NotificationPopup.SetNotification(properties.errorMessage);
                return;
            }

            if (NewUser.HasErrors)
            {
                NotificationPopup.SetNotification("Проверьте правильность введенных данных");
                return;
            }

            try
            {
                // The selected server is made current again right before registering, so the
                // request goes to the server shown on the page.
                CoreLogicFactory.Instance.SystemLogic.SetCurrentServer(SelectedServerInfo);

                await NewUser.RegistrationAsync();

                // The form is cleared only after registration succeeds.
                ClearRegistrationData();
            }
            catch (AggregateException ex)
            {
                // Of AggregateException errors, only a duplicate email gets its own message.
                if (ex.GetBaseException() is FaultException<EmailAlreadyExistsException>)
                {
                    NotificationPopup.SetNotification("Этот почтовый ящик уже занят");
                }
            }
            catch (FaultException<SidAlreadyExistsException> e)
            {
                NotificationPopup.SetNotification(e.Message);
            }
        }

        /// <summary>
        /// Инициализация домена
        /// </summary>
        private async Task InitDomainInfoAsync()
        {
            // The membership result decides the mode: true selects domain registration and false
            // selects login registration.
            ILoginLogic login_logic = CoreLogicFactory.Instance.LoginLogic;
            // устанавливаем есть ли пользователь в домене
            IsPartOfDomain = await login_logic.PartOfDomain(CancellationToken.None);

            if (IsPartOfDomain)
                SetupDomainAuth();
            else
                SetupLoginAuth();
        }

        /// <summary>
        /// Переключение в режим авторизации через логин и пароль
        /// </summary>
        private void SetupLoginAuth()
        {
            // Turning domain mode off first already switches to login mode through the setters, so
            // the later lines only confirm that state.
            IsDomainAuthorization = false;
            IsLoginAuthorization = true;
            NewUser = page_registration_logic_model.LoginAndPasswordModel;
        }

        /// <summary>
        /// Переключение в режим авторизации через доменную учетную запись
        /// </summary>
        private void SetupDomainAuth()
        {
            IsDomainAuthorization = true;
            IsLoginAuthorization = false;
            NewUser = page_registration_logic_model.DomainModel;
        }

        /// <summary>
        /// Очистка регистрационных данных
        /// </summary>
        private void ClearRegistrationData()
        {
            // Clears only the active model, and deselecting the server also resets IsPartOfDomain
            // through its setter.
            NewUser?.ClearData();
            SelectedServerInfo = null;
        }
    }
}
