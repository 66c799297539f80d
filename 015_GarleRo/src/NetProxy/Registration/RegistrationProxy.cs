/*
 * Connects to the registration server over a certificate-secured net.tcp duplex channel and
 * forwards user registration, email confirmation and confirmation-mail resend calls. Each public
 * method hands a lambda to the base class's UseServiceReferenceAsync, which builds the client
 * through Create with a binding it passes in. The proxy is also the duplex callback target, but
 * rejects the only callback it implements.
 */
using Extensions;
using Extensions.AbstractClasses;
using Extensions.Exceptions.Net;
using Extensions.GlobalVariables;
using Extensions.Logger;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using GarleRo.LoginService;
using GarleRo.Properties;

namespace GarleRo.NetProxy.Registration
{
	/// <inheritdoc cref="BaseProxy{LoginHostClient}" />
	/// <inheritdoc cref="ILoginHostCallback" />
	/// <summary>Прокси выполнения соединения с сервером формирования ключей</summary>
	public sealed class RegistrationProxy : BaseProxy<LoginHostClient>, ILoginHostCallback
	{
		private const string ClientCertificatePassword = "<client-certificate-password>";

		/// <summary>Конструктор класса <see cref="RegistrationProxy" /></summary>
		/// <param name="endpoint_list">Список адрессов подключения</param>
		/// <param name="server_name">Имя сервера</param>
		public RegistrationProxy(List<string> endpoint_list, string server_name) : base(endpoint_list, server_name) { }

		#region Channel

		/// <inheritdoc />
		/// <summary>Создаёт подключение с указанным клиентом</summary>
		/// <param name="client">Созданный клиент</param>
		/// <param name="end_point">Конечный адрес подключения</param>
		/// <param name="binding">Привязка, созданная при регистрации сервера</param>
		protected override void Create(out LoginHostClient client, EndpointAddress end_point, Binding binding)
		{
			// Registering this instance as the callback context makes server-to-client calls
			// arrive at DoAuthorizationProgress.
			InstanceContext context = new InstanceContext(this);
			byte[] cert_bytes = General.CertBytes;
			// The endpoint keeps its URI but gets an X509 identity from General.CertBytes, so the
			// server must present that certificate's identity.
			end_point = new EndpointAddress(end_point.Uri, EndpointIdentity.CreateX509CertificateIdentity(new X509Certificate2(cert_bytes)));
			client = new LoginHostClient(context, binding, end_point);
			// The SecureString is disposed when the block ends, after the client certificate has
			// been loaded with it.
			using (SecureString key_store_pass = new SecureString())
			{
				foreach (char pass_char in ClientCertificatePassword)
					key_store_pass.AppendChar(pass_char);
				// Certificate settings need ClientCredentials; without them, creation stops with
				// an exception instead of producing a client with no certificate.
				if (client.ClientCredentials != null)
				{
					// The client certificate is loaded from the embedded client resource bytes,
					// opened with the password above.
					client.ClientCredentials.ClientCertificate.Certificate = new X509Certificate2(Resources.client, key_store_pass);
					client.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.None;
				}
				else throw new InvalidOperationException("ClientCredentials==null");
			}
		}

		/// <inheritdoc />
		protected override Binding CreateBinding()
		{
			// Messages up to 65536000 bytes (62.5 MiB) are accepted. An unlimited receive timeout
			// stops an idle channel from being closed on that timer. The reliable session is
			// unordered and ends after 150 seconds without activity.
			NetTcpBinding b = new NetTcpBinding(SecurityMode.Transport)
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
			return b;
		}

		/// <inheritdoc />
		protected override Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
		{
			// After a restart, the accessor that asked for it is run again through the base, so
			// the interrupted call is repeated on the new channel.
			return base.UseServiceReferenceAsync(accessor, local_cancel_token);
		}

		/// <inheritdoc />
		protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
		{
			// No work is needed before a restart begins.
			return Task.CompletedTask;
		}

		#endregion

		/// <summary>Регистрация пользователя</summary>
		/// <param name="email">email - адресс пользователя</param>
		/// <param name="open_password">Открытый пароль</param>
		/// <param name="name">Имя</param>
		/// <param name="patronymic">Отчество</param>
		/// <param name="surname">Фамилия</param>
		/// <param name="unsubscribe">Необходимо ли отписаться от рассылки</param>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		public async Task RegistrationAsync(string email, string open_password, string name, string patronymic, string surname,
											bool unsubscribe, CancellationToken local_cancel_token)
		{
			// A new salt is made on every registration, so the same password gives a different
			// stored hash each time.
			string salt = CryptographicClass.GetSalt(64);
			// The password is hashed twice: SHA-512 of the plain text, with the salt appended, is
			// hashed again. Only this outer hash and the salt are sent.
			string crypt_password = CryptographicClass.GetSHA512Hash($"{CryptographicClass.GetSHA512Hash(open_password)}{salt}");
			await UseServiceReferenceAsync(async c =>
			{
				try
				{
					await c.RegistrationAsync(email, crypt_password,salt, name, patronymic, surname, unsubscribe)
							.ConfigureAwait(false);
				}
				catch (FaultException<EmailAlreadyExistsException> exception)
				{
					// The fault detail's message is logged before rethrowing, so the reason stays
					// in the log even if a caller ignores the exception.
					Log.Instance.ForMethod().Error(exception.Detail.Message, exception);
					// The duplicate-email fault is wrapped in an AggregateException, and callers
					// must unwrap it to reach the original fault.
					throw new AggregateException(exception);
				}
			}, local_cancel_token).ConfigureAwait(false);
		}

		/// <inheritdoc />
		/// <summary>Подтвердить email</summary>
		/// <param name="email">email - адресс пользователя</param>
		/// <param name="pin_code">Пинкод подтверждения</param>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		public async Task ConfirmationEmailAsync(string email, int pin_code, CancellationToken local_cancel_token)
		{
			await UseServiceReferenceAsync(async c =>
			{
				await c.ConfirmationEmailAsync(email, pin_code).ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
		}

		/// <inheritdoc />
		/// <summary>Отправить подтверждение электронной почты повторно</summary>
		/// <param name="email">email - адресс пользователя</param>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		public async Task ResendingMailAsync(string email, CancellationToken local_cancel_token)
		{
			await UseServiceReferenceAsync(async p_client =>
			{
				await p_client.ResendingMailAsync(email).ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
		}
		
		/// <inheritdoc />
		public void DoAuthorizationProgress(string progress)
		{
			// Any progress callback from the server raises an exception, because this proxy does
			// not accept authorization progress.
			throw new InvalidOperationException("Недопустимая операция.");
		}
	}
}
