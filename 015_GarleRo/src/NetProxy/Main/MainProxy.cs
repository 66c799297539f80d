/*
 * Client-side proxy for a duplex WCF service over net.tcp. It authenticates with a client
 * certificate, opens a session identified by a GUID token and forwards project and milestone
 * operations to the service. The base class builds the channel through CreateBinding and Create,
 * and reports reconnects, repeated failures and rejected tokens through the overridden hooks. A
 * caller first runs OpenSessionAsync, which connects, sends the token and starts pinging; after a
 * reconnect, OnRestartAsync reopens the session before repeating the interrupted call. Each
 * operation method wraps one service call in UseServiceReferenceAsync and copies its result out
 * through a captured local, and most of them log entry and exit tagged with the session token.
 */
using GarleRo.MainService;
using Extensions.AbstractClasses;
using Extensions.Attributes;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.CommonTypes.ProjectType;
using Extensions.Logger;
using Extensions.GlobalVariables;
using Extensions.Interfaces.Internal;
using GarleRo.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;

namespace GarleRo.NetProxy.Main
{
    public partial class MainProxy : BaseProxy<MainHostClient>
    {
        /// <summary>
        /// Session token sent by every OpenSessionAsync call and written in braces at the start of
        /// each debug line, so log lines can be matched to their session. It is readonly, so a
        /// different token needs a new proxy instance.
        /// </summary>
        private readonly Guid token;
        /// <summary>
        /// Invoked with this proxy as its argument, both after too many failed connection attempts
        /// and when the server rejects the token. It may be null, and then both hooks only return a
        /// completed task.
        /// </summary>
        private readonly Action<object> do_on_relogin;
        /// <summary>
        /// Created once per proxy and wrapped in a new InstanceContext on every Create. Server
        /// callbacks therefore reach the same object across reconnects, and handlers attached
        /// through ProxyCallback stay attached.
        /// </summary>
        private readonly MainProxyCallback main_proxy_callback = new MainProxyCallback();

        /// <summary>Конструктор класса <see cref="MainProxy" /></summary>
        /// <param name="endpoint_list">Список адресов подключения</param>
        /// <param name="server_name">Имя сервера</param>
        /// <param name="token">Token сессии, выданный при авторизации</param>
        /// <param name="do_on_relogin">Delegate на повторный автологин</param>
        public MainProxy(IEnumerable<string> endpoint_list, string server_name, Guid token, Action<object> do_on_relogin) : base(endpoint_list, server_name)
        {
            this.token = token;
            this.do_on_relogin = do_on_relogin;
        }

        /// <summary>Коллбэк главного сервера</summary>
        public IMainProxyCallback ProxyCallback => main_proxy_callback;

        /// <summary>
        /// Builds the channel client for one endpoint from the address and the binding supplied by
        /// the base class. It runs again for each new channel, so everything set here is rebuilt on
        /// every reconnect.
        /// </summary>
        protected override void Create(out MainHostClient client, EndpointAddress end_point, Binding binding)
        {
            // Replaces the incoming address with one that keeps the same URI but whose expected
            // server identity is the certificate built from General.CertBytes instead of one
            // derived from the host name. Any address headers are dropped, because the array
            // passed is empty.
            end_point = new EndpointAddress(end_point.Uri, EndpointIdentity.CreateX509CertificateIdentity(new X509Certificate2(General.CertBytes)), Array.Empty<AddressHeader>());
            // The InstanceContext makes the client duplex: messages the server sends back are
            // dispatched to main_proxy_callback.
            client = new MainHostClient(new InstanceContext(main_proxy_callback), binding, end_point);
            // The SecureString is needed only to open the client certificate below. The using
            // block disposes it as soon as the certificate object has been created, including when
            // the null check throws.
            using (SecureString pass = new SecureString())
            {
                // Characters are appended one at a time because SecureString has no constructor
                // that takes a plain string.
                foreach (char pass_char in "<client-certificate-password>")
                    pass.AppendChar(pass_char);
                // Checked before use, so a missing credentials object surfaces as an
                // InvalidOperationException that names the cause instead of a
                // NullReferenceException on the next line.
                if (client.ClientCredentials == null)
                    throw new InvalidOperationException("ClientCredentials==null");
                // Loads the client certificate from the resource bytes Resources.client, opened
                // with the password built above. The binding requires it, because its transport
                // client credential type is Certificate.
                client.ClientCredentials.ClientCertificate.Certificate = new X509Certificate2(Resources.client, pass);
                client.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.None;
            }
        }

        /// <summary>
        /// Binding used for every channel this proxy creates; Create receives it together with the
        /// endpoint address.
        /// </summary>
        protected override Binding CreateBinding()
        {
            // Transport security over TCP with certificate client credentials; SslProtocols.None
            // leaves the choice of protocol version to the operating system. The size limit of
            // 65536000 bytes is 62.5 MiB (65536000 / 1048576), so larger replies fail. The
            // infinite ReceiveTimeout keeps an idle duplex channel open while it waits for
            // callbacks. The reliable session still ends after 150 seconds without traffic, so
            // pings must arrive more often than that. Messages are delivered reliably but not
            // necessarily in order.
            return new NetTcpBinding(SecurityMode.Transport)
            {
                MaxReceivedMessageSize = 65536000,
                ReceiveTimeout = TimeSpan.MaxValue,
                ReliableSession = { Enabled = true, Ordered = false, InactivityTimeout = TimeSpan.FromSeconds(150) },
                Security = new NetTcpSecurity
                {
                    Transport = new TcpTransportSecurity { ClientCredentialType = TcpClientCredentialType.Certificate, SslProtocols = SslProtocols.None }
                }
            };
        }

        /// <summary>Соединяется с сервером и открывает на нём сессию по token</summary>
        /// <returns>false - связь уже установлена</returns>
        public async Task<bool> OpenSessionAsync(CancellationToken local_cancel_token)
        {
            // When StartAsync returns false, the token is not sent again and no second ping is
            // started, so a repeated call does nothing and returns false.
            if (!await StartAsync(local_cancel_token).ConfigureAwait(false))
                return false;
            // The token goes through the same wrapper as the operation calls, so a failure here
            // gets the same handling in the base class as any other call.
            await UseServiceReferenceAsync(p_client => p_client.OpenSessionAsync(token), local_cancel_token).ConfigureAwait(false);
            // Pinging starts only after the server has accepted the session, so pings are not sent
            // on a channel that has no session.
            StartPing();
            return true;
        }

        /// <summary>После переподключения сессия открывается заново, затем повторяется прерванный вызов</summary>
        protected override async Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
        {
            // The session is reopened before the interrupted accessor runs. The retried call would
            // otherwise reach the server on a fresh channel that has no session for this token.
            await UseServiceReferenceAsync(p_client => p_client.OpenSessionAsync(token), local_cancel_token).ConfigureAwait(false);
            // Pinging is restarted for the new channel before the retried call, so the reliable
            // session gets traffic even if the retried call takes long.
            StartPing();
            await UseServiceReferenceAsync(accessor, local_cancel_token).ConfigureAwait(false);
        }

        /// <summary>
        /// Nothing needs to be prepared before a reconnect. The completed task lets the base class
        /// go straight on to rebuilding the channel.
        /// </summary>
        protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called by the base class after repeated connection failures. It logs a warning and hands
        /// control to the relogin delegate instead of trying further; the proxy itself does nothing
        /// more.
        /// </summary>
        protected override Task ManyAttempts()
        {
            Log.Instance.For(this).Warn("Множество неудачных попыток соединения с сервером. Перезагружаюсь.");
            do_on_relogin?.Invoke(this);
            return Task.CompletedTask;
        }

        /// <summary>Token сессии не принят сервером: нужен повторный вход</summary>
        protected override Task OnTokenNotValidExceptionAsync()
        {
            // Uses the same delegate as ManyAttempts but writes no log entry, so a rejected token
            // is not visible in this proxy's log.
            do_on_relogin?.Invoke(this);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Synchronous, with a single object state parameter, which is the shape of a timer
        /// callback; for that reason it uses the synchronous UseServiceReference.
        /// </summary>
        protected override void DoPing(object state)
        {
            // Every exception from the ping is logged at error level and swallowed, so a failed
            // ping never propagates out of the callback.
            try
            {
                // The lambda returns the ping Task to UseServiceReference; whether that task is
                // awaited is decided by the base class.
                UseServiceReference(p_client => p_client.PingAsync());
            }
            catch (Exception exception)
            {
                Log.Instance.ForMethod().Error("Пинг прерван из за неизвестной ошибки", exception);
            }
        }

        /// <summary>
        /// Template for every method that returns a value. It logs entry with the token and the
        /// arguments, runs one service call inside UseServiceReferenceAsync, copies the result into
        /// a captured local, then logs exit and returns. The cancellation token goes only to the
        /// wrapper; the service call itself receives none.
        /// </summary>
        public async Task<bool> CanConfirmOpenAsync(int id_project, CancellationToken local_cancel_token)
        {
            // The triple braces print the token between literal braces. A CancellationToken is a
            // struct with no ToString override, so it is logged as its type name and not its
            // state.
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CanConfirmOpenAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Stays false if the wrapper completes without running the lambda up to the
            // assignment, so false can also mean that no answer was received.
            bool result_b = false;
            await UseServiceReferenceAsync(async p_client =>
            {
                // ConfigureAwait(false) means the continuation does not return to the caller's
                // synchronization context, so the captured local may be written on a thread-pool
                // thread.
                result_b = await p_client.CanConfirmOpenAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CanConfirmOpenAsync)}: Return {nameof(result_b)}={result_b}");

            return result_b;
        }

        /// <summary>
        /// Same template as CanConfirmOpenAsync; the default false is returned if no assignment
        /// happens.
        /// </summary>
        public async Task<bool> CanConfirmEditMemberAsync(int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CanConfirmEditMemberAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            bool result_b = false;
            await UseServiceReferenceAsync(async p_client =>
            {
                result_b = await p_client.CanConfirmEditMemberAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CanConfirmEditMemberAsync)}: Return {nameof(result_b)}={result_b}");

            return result_b;
        }

        /// <summary>
        /// Same template; the default false is returned if no assignment happens.
        /// </summary>
        public async Task<bool> CanConfirmEditStagesAsync(int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CanConfirmEditStagesAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            bool result_b = false;
            await UseServiceReferenceAsync(async p_client =>
            {
                result_b = await p_client.CanConfirmEditStagesAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CanConfirmEditStagesAsync)}: Return {nameof(result_b)}={result_b}");

            return result_b;
        }

        /// <summary>
        /// Same template; callers that read false cannot tell a server refusal from an unassigned
        /// result.
        /// </summary>
        public async Task<bool> CanDeleteProjectAsync(int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CanDeleteProjectAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            bool result_b = false;
            await UseServiceReferenceAsync(async p_client =>
            {
                result_b = await p_client.CanDeleteProjectAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CanDeleteProjectAsync)}: Return {nameof(result_b)}={result_b}");

            return result_b;
        }

        /// <summary>
        /// Same template; the result comes from the lambda's assignment or stays at the default
        /// false.
        /// </summary>
        public async Task<bool> CanShowProjectEditPageAsync(int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CanShowProjectEditPageAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            bool result_b = false;
            await UseServiceReferenceAsync(async p_client =>
            {
                result_b = await p_client.CanShowProjectEditPageAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CanShowProjectEditPageAsync)}: Return {nameof(result_b)}={result_b}");

            return result_b;
        }

        /// <summary>
        /// Same template; the result comes from the lambda's assignment or stays at the default
        /// false.
        /// </summary>
        public async Task<bool> CanShowEmployersElementsAsync(int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CanShowEmployersElementsAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            bool result_b = false;
            await UseServiceReferenceAsync(async p_client =>
            {
                result_b = await p_client.CanShowEmployersElementsAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CanShowEmployersElementsAsync)}: Return {nameof(result_b)}={result_b}");

            return result_b;
        }

        /// <summary>
        /// Template for operations without a result: the caller sees only completion or the
        /// exception that comes out of the wrapper.
        /// </summary>
        public async Task ManageCompleteCreationAsync(int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ManageCompleteCreationAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageCompleteCreationAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ManageCompleteCreationAsync)}: Return void");
        }

        /// <summary>
        /// The two boolean parameters are next to each other and passed in the same order to the
        /// service, so swapping confirm and control_member at a call site compiles without warning.
        /// </summary>
        public async Task ManageConfirmCreateAsync(bool confirm, bool control_member, int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ManageConfirmCreateAsync)}: Boolean {nameof(confirm)}={confirm}; Boolean {nameof(control_member)}={control_member}; Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageConfirmCreateAsync(confirm, control_member, id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ManageConfirmCreateAsync)}: Return void");
        }

        /// <summary>
        /// Same void template; id_project is passed unchanged and not checked on the client.
        /// </summary>
        public async Task ManageCloseProjectAsync(int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ManageCloseProjectAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageCloseProjectAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ManageCloseProjectAsync)}: Return void");
        }

        /// <summary>
        /// Same void template; id_project is passed unchanged and not checked on the client.
        /// </summary>
        public async Task ManageOpenProjectAsync(int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ManageOpenProjectAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageOpenProjectAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ManageOpenProjectAsync)}: Return void");
        }

        /// <summary>
        /// The confirm flag comes before id_project, the same order the service call uses.
        /// </summary>
        public async Task ManageConfirmOpenAsync(bool confirm, int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ManageConfirmOpenAsync)}: Boolean {nameof(confirm)}={confirm}; Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageConfirmOpenAsync(confirm, id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ManageConfirmOpenAsync)}: Return void");
        }

        /// <summary>
        /// Same void template; id_project is passed unchanged and not checked on the client.
        /// </summary>
        public async Task ManageDeleteProjectAsync(int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ManageDeleteProjectAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageDeleteProjectAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ManageDeleteProjectAsync)}: Return void");
        }

        public async Task ManageEditMemberAsync(int id_project, int[] ids_user, int id_contractor, CancellationToken local_cancel_token)
        {
            // Interpolating an int array prints its type name, so ids_user containing 1, 2 and 3
            // is logged as System.Int32[] and the actual ids do not appear.
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ManageEditMemberAsync)}: Int32 {nameof(id_project)}={id_project}; Int32[] {nameof(ids_user)}={ids_user}; Int32 {nameof(id_contractor)}={id_contractor}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                // The array reference is passed to the service call unchanged; the client neither
                // copies nor checks it.
                await p_client.ManageEditMemberAsync(id_project, ids_user, id_contractor).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ManageEditMemberAsync)}: Return void");
        }

        /// <summary>
        /// The confirm flag comes before id_project, the same order the service call uses.
        /// </summary>
        public async Task ManageConfirmEditMemberAsync(bool confirm, int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ManageConfirmEditMemberAsync)}: Boolean {nameof(confirm)}={confirm}; Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageConfirmEditMemberAsync(confirm, id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ManageConfirmEditMemberAsync)}: Return void");
        }

        public async Task ManageEditStagesAsync(int id_project, CommonProjectStage[] common_project_stages, CancellationToken local_cancel_token)
        {
            // As with ids_user, the stages array is logged only as its type name.
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ManageEditStagesAsync)}: Int32 {nameof(id_project)}={id_project}; CommonProjectStage[] {nameof(common_project_stages)}={common_project_stages}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageEditStagesAsync(id_project, common_project_stages).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ManageEditStagesAsync)}: Return void");
        }

        /// <summary>
        /// The confirm flag comes before id_project, the same order the service call uses.
        /// </summary>
        public async Task ManageConfirmEditStagesAsync(bool confirm, int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(ManageConfirmEditStagesAsync)}: Boolean {nameof(confirm)}={confirm}; Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageConfirmEditStagesAsync(confirm, id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(ManageConfirmEditStagesAsync)}: Return void");
        }

        /// <summary>
        /// Unlike most operations here, this one writes no debug log lines, so archive calls do not
        /// appear in the trace.
        /// </summary>
        public async Task ManageArchiveProjectAsync(int id_project, CancellationToken local_cancel_token)
        {
            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageArchiveProjectAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);
        }

        /// <summary>
        /// Like archiving, this operation writes no debug log lines.
        /// </summary>
        public async Task ManageUnArchiveProjectAsync(int id_project, CancellationToken local_cancel_token)
        {
            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.ManageUnArchiveProjectAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);
        }

        public async Task<CommonAvailableProjectMilestone[]> GetAvailableProjectMilestoneAsync(CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetAvailableProjectMilestoneAsync)}: CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Stays null if the wrapper finishes without the assignment, so callers must be ready
            // for a null array.
            CommonAvailableProjectMilestone[] available_project_milestones = null;
            await UseServiceReferenceAsync(async p_client =>
            {
                available_project_milestones = await p_client.GetAvailableProjectMilestoneAsync().ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            // The array is logged as its type name, not its elements.
            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetAvailableProjectMilestoneAsync)}: Return {nameof(available_project_milestones)}={available_project_milestones}");

            return available_project_milestones;
        }

        public async Task<CommonAvailableProjectMilestoneAction[]> GetAvailableMilestoneActionAsync(int id_available_milestone, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetAvailableMilestoneActionAsync)}: Int32 {nameof(id_available_milestone)}={id_available_milestone}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Stays null if no assignment happens; id_available_milestone is passed unchanged.
            CommonAvailableProjectMilestoneAction[] common_available_project_milestone_actions = null;
            await UseServiceReferenceAsync(async p_client =>
            {
                common_available_project_milestone_actions = await p_client.GetAvailableMilestoneActionAsync(id_available_milestone).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetAvailableMilestoneActionAsync)}: Return {nameof(common_available_project_milestone_actions)}={common_available_project_milestone_actions}");

            return common_available_project_milestone_actions;
        }

        public async Task<CommonProjectMilestone> CreateProjectMilestoneAsync(int id_project, CommonAvailableProjectMilestone available_milestone, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CreateProjectMilestoneAsync)}: Int32 {nameof(id_project)}={id_project}; CommonAvailableProjectMilestone {nameof(available_milestone)}={available_milestone}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Stays null if the wrapper finishes without the assignment.
            CommonProjectMilestone common_project_milestone = null;
            await UseServiceReferenceAsync(async p_client =>
            {
                // The available-milestone object is sent as is; the milestone that is returned is
                // a new object from the service, not the argument.
                common_project_milestone = await p_client.CreateProjectMilestoneAsync(id_project, available_milestone).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CreateProjectMilestoneAsync)}: Return {nameof(common_project_milestone)}={common_project_milestone}");

            return common_project_milestone;
        }

        public async Task<CommonProjectMilestoneAction> CreateProjectMilestoneActionAsync(int id_project, CommonProjectMilestone common_project_milestone, CommonAvailableProjectMilestoneAction available_project_milestone_action, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(CreateProjectMilestoneActionAsync)}: Int32 {nameof(id_project)}={id_project}; CommonProjectMilestone {nameof(common_project_milestone)}={common_project_milestone}; CommonAvailableProjectMilestoneAction {nameof(available_project_milestone_action)}={available_project_milestone_action}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Stays null if the wrapper finishes without the assignment.
            CommonProjectMilestoneAction common_project_milestone_action = null;
            await UseServiceReferenceAsync(async p_client =>
            {
                common_project_milestone_action = await p_client.CreateProjectMilestoneActionAsync(id_project, common_project_milestone, available_project_milestone_action).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(CreateProjectMilestoneActionAsync)}: Return {nameof(common_project_milestone_action)}={common_project_milestone_action}");

            return common_project_milestone_action;
        }

        /// <summary>
        /// The cancellation token is the first parameter here, unlike every other method, so call
        /// sites must pass it first.
        /// </summary>
        public async Task<CommonProjectMilestoneAction> EditTextProjectMilestoneActionAsync(CancellationToken local_cancel_token, CommonProjectMilestoneAction project_milestone_action, string new_text)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(EditTextProjectMilestoneActionAsync)}: CancellationToken {nameof(local_cancel_token)}={local_cancel_token}; CommonProjectMilestoneAction {nameof(project_milestone_action)}={project_milestone_action}; String {nameof(new_text)}={new_text};");

            // Stays null if the wrapper finishes without the assignment; new_text is logged in
            // full, including an empty or null string.
            CommonProjectMilestoneAction common_project_milestone_action = null;
            await UseServiceReferenceAsync(async p_client =>
            {
                common_project_milestone_action = await p_client.EditTextProjectMilestoneActionAsync(project_milestone_action, new_text).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(EditTextProjectMilestoneActionAsync)}: Return {nameof(common_project_milestone_action)}={common_project_milestone_action}");

            return common_project_milestone_action;
        }

        /// <summary>
        /// Takes the whole milestone object rather than an id and sends it unchanged.
        /// </summary>
        public async Task DeleteProjectMilestoneAsync(CommonProjectMilestone common_project_milestone, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(DeleteProjectMilestoneAsync)}: CommonProjectMilestone {nameof(common_project_milestone)}={common_project_milestone}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.DeleteProjectMilestoneAsync(common_project_milestone).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(DeleteProjectMilestoneAsync)}: Return void");
        }

        /// <summary>
        /// Takes the whole action object rather than an id and sends it unchanged.
        /// </summary>
        public async Task DeleteProjectMilestoneActionAsync(CommonProjectMilestoneAction common_project_milestone_action, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(DeleteProjectMilestoneActionAsync)}: CommonProjectMilestoneAction {nameof(common_project_milestone_action)}={common_project_milestone_action}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            await UseServiceReferenceAsync(async p_client =>
            {
                await p_client.DeleteProjectMilestoneActionAsync(common_project_milestone_action).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(DeleteProjectMilestoneActionAsync)}: Return void");
        }

        public async Task<CommonProjectMilestone[]> GetProjectMilestonesByProjectIdAsync(int id_project, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetProjectMilestonesByProjectIdAsync)}: Int32 {nameof(id_project)}={id_project}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Stays null if the wrapper finishes without the assignment.
            CommonProjectMilestone[] common_project_milestones = null;
            await UseServiceReferenceAsync(async p_client =>
            {
                common_project_milestones = await p_client.GetProjectMilestonesByProjectIdAsync(id_project).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetProjectMilestonesByProjectIdAsync)}: Return {nameof(common_project_milestones)}={common_project_milestones}");

            return common_project_milestones;
        }

        public async Task<CommonProjectMilestoneAction[]> GetProjectMilestoneActionsAsync(CommonProjectMilestone common_project_milestone, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetProjectMilestoneActionsAsync)}: CommonProjectMilestone {nameof(common_project_milestone)}={common_project_milestone}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Stays null if the wrapper finishes without the assignment; the milestone is sent as
            // the lookup key.
            CommonProjectMilestoneAction[] common_project_milestone_actions = null;
            await UseServiceReferenceAsync(async p_client =>
            {
                common_project_milestone_actions = await p_client.GetProjectMilestoneActionsAsync(common_project_milestone).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetProjectMilestoneActionsAsync)}: Return {nameof(common_project_milestone_actions)}={common_project_milestone_actions}");

            return common_project_milestone_actions;
        }

        public async Task<CommonProjectMilestoneAction> GetProjectMilestoneActionByIdAsync(CommonProjectMilestoneAction common_project_milestone_action, CancellationToken local_cancel_token)
        {
            Log.Instance.ForMethod().Debug($"{{{token}}} Начало {nameof(GetProjectMilestoneActionByIdAsync)}: CommonProjectMilestoneAction {nameof(common_project_milestone_action)}={common_project_milestone_action}; CancellationToken {nameof(local_cancel_token)}={local_cancel_token};");

            // Named differently from the parameter so the lambda assigns the reply and not the
            // argument; it stays null if no assignment happens.
            CommonProjectMilestoneAction project_milestone_action = null;
            await UseServiceReferenceAsync(async p_client =>
            {
                project_milestone_action = await p_client.GetProjectMilestoneActionByIdAsync(common_project_milestone_action).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            Log.Instance.ForMethod().Debug($"{{{token}}} Выход {nameof(GetProjectMilestoneActionByIdAsync)}: Return {nameof(project_milestone_action)}={project_milestone_action}");

            return project_milestone_action;
        }

        /// <summary>
        /// Writes no debug log lines; result_type is the enum nested in BaseProjectMilestoneAction
        /// and is passed on unchanged together with id_proof.
        /// </summary>
        public async Task<CommonProjectMilestoneAction> UploadProofAsync(BaseProjectMilestoneAction.EResultType result_type, CommonProjectMilestoneAction project_milestone_action, int id_proof, CancellationToken local_cancel_token)
        {
            // Stays null if the wrapper finishes without the assignment; otherwise it holds the
            // updated action returned by the service.
            CommonProjectMilestoneAction common_project_milestone_action = null;
            await UseServiceReferenceAsync(async p_client =>
            {
                common_project_milestone_action = await p_client.UploadProofAsync(result_type, project_milestone_action, id_proof).ConfigureAwait(false);
            }, local_cancel_token).ConfigureAwait(false);

            return common_project_milestone_action;
        }
    }
}
