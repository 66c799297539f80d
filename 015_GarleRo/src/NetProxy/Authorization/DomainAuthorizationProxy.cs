/*
 * Calls the domain login service over net.tcp, authenticating with Windows credentials at the
 * transport level. The proxy is also its own duplex callback target: the InstanceContext wraps
 * this, so progress strings the server sends arrive in DoAuthorizationProgress and are forwarded
 * to the IProgress<String> given to the constructor. Each public method hands one service call to
 * UseServiceReferenceAsync and returns any captured result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;

using GarleRo.DomainLoginService;

using Extensions.AbstractClasses;

namespace GarleRo.NetProxy.Authorization
{
    [SuppressMessage("ReSharper", "ArrangeAccessorOwnerBody")]
    public sealed class DomainAuthorizationProxy : BaseProxy<LoginDomainHostClient>, ILoginDomainHostCallback
    {
        /// <summary>
        /// Wraps this instance, so every client built by Create routes server callbacks back into
        /// this object.
        /// </summary>
        private readonly InstanceContext instance_context;
        /// <summary>
        /// Receives each progress string the server sends during domain authorization.
        /// </summary>
        private readonly IProgress<String> progress;

        public DomainAuthorizationProxy(IEnumerable<String> endpoint_list,
            String server_name, IProgress<String> progress) : base(endpoint_list, server_name)
        {
            // progress is assigned before the InstanceContext wraps this, so the callback path is
            // complete by the time any client is created.
            this.progress = progress;
            instance_context = new InstanceContext(this);
        }

        /// <summary>
        /// Uses the endpoint address exactly as given. No endpoint identity or client certificate
        /// is added, because the binding authenticates with Windows credentials.
        /// </summary>
        protected override void Create(out LoginDomainHostClient client, EndpointAddress end_point, Binding binding)
        {
            client = new LoginDomainHostClient(instance_context, binding, end_point);
        }

        /// <summary>
        /// SendTimeout of 10 minutes bounds each request-reply call, so a domain operation may wait
        /// that long for the server's reply before timing out. All other binding settings keep
        /// their NetTcpBinding defaults.
        /// </summary>
        protected override Binding CreateBinding()
        {
            NetTcpBinding netTcpBinding = new NetTcpBinding
            {
                Security =
                {
                    Mode = SecurityMode.Transport,
                    Transport = { ClientCredentialType = TcpClientCredentialType.Windows }
                },
                SendTimeout = TimeSpan.FromMinutes(10)
            };

            return netTcpBinding;
        }

        protected override async Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
        {
            await UseServiceReferenceAsync(accessor, local_cancel_token).ConfigureAwait(false);
        }

        protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// guid stays null unless the delegate completes. Otherwise it holds the service's Guid?
        /// result unchanged.
        /// </summary>
        public async Task<Guid?> AuthorizationWithDomainAsync(Int32 id_contractor, CancellationToken local_cancel_token)
        {
            Guid? guid = null;
            await UseServiceReferenceAsync(async p_client => { guid = await p_client.AuthorizationWithDomainAsync(id_contractor).ConfigureAwait(false); }, local_cancel_token).ConfigureAwait(false);
            return guid;
        }

        /// <summary>
        /// Sends the name parts and the unsubscribe flag in the order the service call takes them.
        /// Nothing comes back.
        /// </summary>
        public async Task RegistrationWithDomainAsync(String name, String patronymic,
                String surname, Boolean unsubscribe, CancellationToken local_cancel_token)
        {
            async Task RegisterWithDomain(LoginDomainHostClient p_client)
            {
                await p_client.RegistrationWithDomainAsync(name, patronymic, surname, unsubscribe).ConfigureAwait(false);
            }
            await UseServiceReferenceAsync(RegisterWithDomain, local_cancel_token).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the user id and token to the service to bind; no result is returned.
        /// </summary>
        public async Task BindDomainAuthorizationAsync(Int32 id_user,
            Guid token, CancellationToken local_cancel_token)
        {
            async Task BindAuthorization(LoginDomainHostClient p_client)
            {
                await p_client.BindDomainAuthorizationAsync(id_user, token).ConfigureAwait(false);
            }
            await UseServiceReferenceAsync(BindAuthorization, local_cancel_token).ConfigureAwait(false);
        }

        /// <summary>
        /// Server callback operation. It forwards the string straight to the IProgress supplied at
        /// construction and runs on whatever thread delivers the callback.
        /// </summary>
        public void DoAuthorizationProgress(String progress_s) { progress.Report(progress_s); }
    }
}
