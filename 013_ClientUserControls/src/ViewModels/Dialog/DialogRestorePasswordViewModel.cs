/*
 * Drives the password recovery dialog. It loads the list of servers when shown, lets the user pick
 * one and enter an e-mail, and then asks the server for a recovery code. The accept command is
 * enabled only when both are set. On success the dialog closes through Accept with Boolean1 true,
 * and the cancel command closes it through Cancel with Boolean1 false, so the caller can tell the
 * outcome from that one parameter. An unknown e-mail keeps the dialog open and shows a message.
 */
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.LicenseType;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.Threading.Tasks;
using Extensions.Exceptions.Net;

namespace ClientUserControls.ViewModels.Dialog
{
    /// <summary>
    /// Модель диалога сброса пароля
    /// </summary>
    public sealed class DialogRestorePasswordViewModel : PrismDialogBase
    {
        /// <summary>
        /// Список серверов
        /// </summary>
        private ObservableCollection<CommonServerInfo> servers_info;
        /// <summary>
        /// Выбранный сервер
        /// </summary>
        private CommonServerInfo selected_server_info;
        /// <summary>
        /// Действие поиска серверов
        /// </summary>
        private bool searching_servers;
        /// <summary>
        /// E-mail
        /// </summary>
        private string email;
        /// <summary>
        /// Уведомление об ошибках
        /// </summary>
        private string notification_message;

        /// <summary>
        /// Список серверов
        /// </summary>
        public ObservableCollection<CommonServerInfo> ServersInfo { get => servers_info; set => SetProperty(ref servers_info, value); }
        /// <summary>
        /// Действие поиска серверов
        /// </summary>
        public bool SearchingServers { get => searching_servers; set => SetProperty(ref searching_servers, value); }
        /// <summary>
        /// Выбранный сервер
        /// </summary>
        public CommonServerInfo SelectedServerInfo { get => selected_server_info; set => SetProperty(ref selected_server_info, value); }
        /// <summary>
        /// E-mail
        /// </summary>
        public string Email { get => email; set => SetProperty(ref email, value); }
        /// <summary>
        /// Уведомление об ошибках
        /// </summary>
        public string NotificationMessage { get => notification_message; set => SetProperty(ref notification_message, value); }

        public DialogRestorePasswordViewModel()
        {
            DesiredSizePercentage = new Tuple<double, double>(30, 35);

            ServersInfo = new ObservableCollection<CommonServerInfo>();
            // The accept predicate reuses CanAccept, so both the e-mail and the server have to be
            // set before recovery can start.
            AcceptAsyncCommand = new AsyncCommand(async _ => await RestorePasswordAsync(), _ => CanAccept());
            CancelAsyncCommand = new AsyncCommand(async _ =>
            {
                var parameters = new DialogParameters();
                // Boolean1 false marks a cancelled recovery; the success path sets it to true.
                parameters.Add("Boolean1", false);
                Cancel(parameters);
            });
        }
        /// <summary>
        /// Поиск серверов
        /// </summary>
        private async Task GetServersInfoAsync()
        {
            // The flag is raised for the duration of the request so the view can show that a
            // search is running.
            SearchingServers = true;
            // default here is CancellationToken.None, so the search cannot be cancelled from this
            // dialog.
            var servers = await CoreLogicFactory.Instance.LicenseLogic.GetServersInfoAsync(default);
            // The existing collection is cleared and refilled rather than replaced, so bindings to
            // ServersInfo keep the same instance.
            ServersInfo.Clear();
            ServersInfo.AddRange(servers);
            SearchingServers = false;
        }
        /// <summary>
        /// Процесс сброса пароля
        /// </summary>
        private async Task RestorePasswordAsync()
        {
            try
            {
                // The chosen server becomes the application's current server before the code is
                // requested, and it stays current even if the request fails.
                CoreLogicFactory.Instance.SystemLogic.SetCurrentServer(SelectedServerInfo);
                await CoreLogicFactory.Instance.LoginLogic.GetPasswordRecoveryCodeAsync(Email, default);
                var parameters = new DialogParameters();
                parameters.Add("Boolean1", true);
                Accept(parameters);
            }
            catch (FaultException<EmailNotFoundException>)
            {
                // Only a server fault for an unknown e-mail is handled here, and the dialog stays
                // open with a message. Any other failure leaves the method through the command.
                NotificationMessage = "Пользователь с таким адресом не найден";
            }
        }
        /// <summary>
        /// Подтверждение доступности
        /// </summary>
        protected override bool CanAccept()
        {
            // A whitespace-only e-mail or no selected server gives false; any non-blank e-mail
            // together with a selected server gives true.
            return !string.IsNullOrWhiteSpace(Email)
                && SelectedServerInfo != null;
        }
        /// <summary>
        /// Инициализация диалога
        /// </summary>
        protected override void InitializeContent()
        {
            Title = "Восстановление пароля";
            // The search is started without awaiting, so the dialog opens with an empty list that
            // fills in when the servers arrive.
            GetServersInfoAsync().ForgetSafely();
        }
    }
}
