/*
 * Wraps the login service as a duplex WCF client over net.tcp, secured with certificates. The
 * client carries a certificate loaded from resources, and the server endpoint gets a certificate
 * identity built from embedded certificate bytes. BaseProxy<LoginHostClient> receives the endpoint
 * list and server name, and these overrides supply the channel factory pieces and the restart
 * hooks. Each public method passes one service call, as a delegate, to UseServiceReferenceAsync.
 * Any result is captured in a local variable and returned after that await, and server callbacks
 * go to the ILoginHostCallback given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;

using GarleRo.LoginService;
using GarleRo.Properties;

using Extensions.AbstractClasses;
using Extensions.GlobalVariables;

namespace GarleRo.NetProxy.Authorization
{
    [SuppressMessage("ReSharper", "ArrangeAccessorOwnerBody")]
    public sealed class AuthorizationProxy : BaseProxy<LoginHostClient>
    {
        /// <summary>
        /// Built once in the constructor around the caller's callback object and reused by every
        /// client Create builds, so server callbacks keep reaching the same handler.
        /// </summary>
        private readonly InstanceContext instance_context;

        public AuthorizationProxy(IEnumerable<String> endpoint_list,
            String server_name, ILoginHostCallback login_server_callback) : base(endpoint_list, server_name) { instance_context = new InstanceContext(login_server_callback); }

        /// <summary>
        /// Replaces the endpoint passed in with one at the same Uri whose identity is an X509
        /// identity built from General.CertBytes, with an empty header list. WCF then checks the
        /// server's identity against that certificate instead of the address's original identity.
        /// </summary>
        protected override void Create(out LoginHostClient client, EndpointAddress end_point, Binding binding)
        {
            Byte[]? b = General.CertBytes;
            X509Certificate2 c = new X509Certificate2(b);
            EndpointIdentity s = EndpointIdentity.CreateX509CertificateIdentity(c);
            end_point = new EndpointAddress(end_point.Uri, s, Array.Empty<AddressHeader>());
            client = new LoginHostClient(instance_context, binding, end_point);

            // The X509Certificate2 constructor used below takes its password as a SecureString, so
            // the password is appended one character at a time. The using block disposes the
            // SecureString once the certificate has been constructed.
            using (SecureString sec_password = new SecureString())
            {
                foreach (Char ch in "<client-certificate-password>")
                    sec_password.AppendChar(ch);

                // If the client has no ClientCredentials object, Create throws
                // InvalidOperationException instead of returning a client that has no client
                // certificate.
                if (client.ClientCredentials != null)
                {
                    client.ClientCredentials.ClientCertificate.Certificate = new X509Certificate2(Resources.client, sec_password);
                    client.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                }
                else
                {
                    throw new InvalidOperationException("ClientCredentials==null");
                }
            }
        }

        /// <summary>
        /// Transport security with a client certificate matches the certificate that Create
        /// attaches. MaxReceivedMessageSize is 65536000 bytes, which is 62.5 MiB. The reliable
        /// session is unordered and faults after 150 seconds with no traffic. ReceiveTimeout is set
        /// to TimeSpan.MaxValue, so an idle receive never times the channel out on its own.
        /// </summary>
        protected override Binding CreateBinding()
        {
            NetTcpBinding netTcpBinding = new NetTcpBinding(SecurityMode.Transport)
            {
                MaxReceivedMessageSize = 65536000,
                ReceiveTimeout = TimeSpan.MaxValue,
                ReliableSession =
                {
                    Enabled = true,    
                    Ordered = false, 
                    InactivityTimeout = TimeSpan.FromSeconds(150)
                },

                Security = new NetTcpSecurity
                {
                    Transport = new TcpTransportSecurity
                    {
                        ClientCredentialType = TcpClientCredentialType.Certificate,
                        SslProtocols = SslProtocols.None
                    }
                }

            };

            return netTcpBinding;
        }

        /// <summary>
        /// A restart re-runs the pending accessor through UseServiceReferenceAsync.
        /// BeginRestartAsync has no work to do and returns a completed task.
        /// </summary>
        protected override async Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
        {
            await UseServiceReferenceAsync(accessor, local_cancel_token).ConfigureAwait(false);
        }

        protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// token stays null unless the delegate runs to completion. The Guid? returned by the
        /// service is passed back unchanged, so a null from the server also comes back as null.
        /// </summary>
        public async Task<Guid?> AuthorizationAsync(String email,
            String salt_hash, CancellationToken local_cancel_token, Int32 id_contractor)
        {
            Guid? token = null;
            await UseServiceReferenceAsync(async (LoginHostClient c) => 
            { token = await c.AuthorizationAsync(email, salt_hash, id_contractor).ConfigureAwait(false); }, local_cancel_token).ConfigureAwait(false);
            return token;
        }

        /// <summary>
        /// Same pattern as AuthorizationAsync, with the pin code added as the second factor.
        /// </summary>
        public async Task<Guid?> Authorization2FAAsync(String email,
            String salt_hash, String pin_code, CancellationToken local_cancel_token, Int32 id_contractor)
        {
            Guid? token = null;
            await UseServiceReferenceAsync(async (LoginHostClient c) => 
            { token = await c.Authorization2FAsync(email, salt_hash, pin_code, id_contractor).ConfigureAwait(false); }, local_cancel_token).ConfigureAwait(false);
            return token;
        }

        /// <summary>
        /// Returns String.Empty when the delegate does not run, and otherwise whatever the service
        /// returns.
        /// </summary>
        public async Task<String> GetServerDomainNameAsync(CancellationToken local_cancel_token)
        {
            String domain_name = String.Empty;
            await UseServiceReferenceAsync(async (LoginHostClient c) => 
            { domain_name = await c.GetServerDomainNameAsync().ConfigureAwait(false); }, local_cancel_token).ConfigureAwait(false);
            return domain_name;
        }

        /// <summary>
        /// Fetches the salt for an email, which is the value the caller hashes into the salt_hash
        /// argument of the authorization calls.
        /// </summary>
        public async Task<String> GetSaltAsync(String email, CancellationToken local_cancel_token)
        {
            String salt = String.Empty;
            await UseServiceReferenceAsync(async (LoginHostClient c) => 
            { salt = await c.GetSaltAsync(email).ConfigureAwait(false); }, local_cancel_token).ConfigureAwait(false);
            return salt;
        }

        /// <summary>
        /// Nothing is returned, so the local function only awaits the service call. Any exception
        /// it raises passes through UseServiceReferenceAsync.
        /// </summary>
        public async Task GetPasswordRecoveryCodeAsync(String email, CancellationToken local_cancel_token)
        {
            async Task RequestRecoveryCode(LoginHostClient p_client)
            {
                await p_client.GetPasswordRecoveryCodeAsync(email).ConfigureAwait(false);
            }
            await UseServiceReferenceAsync(RequestRecoveryCode, local_cancel_token).ConfigureAwait(false);
        }

        /// <summary>
        /// Passes the recovery code, the new password hash and its salt to the service in that
        /// order. Nothing is computed here.
        /// </summary>
        public async Task PasswordRecoveryAsync(String pass_code,
            String sha512_hash_pass, String salt, CancellationToken local_cancel_token)
        {
            async Task RecoverPassword(LoginHostClient p_client)
            {
                await p_client.PasswordRecoveryAsync(pass_code, sha512_hash_pass, salt).ConfigureAwait(false);
            }

            await UseServiceReferenceAsync(RecoverPassword, local_cancel_token).ConfigureAwait(false);
        }
    }
}
