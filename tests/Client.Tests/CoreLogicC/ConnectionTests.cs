using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using CoreLogicC.LogicExceptions;
using CoreLogicC.LogicLogin;
using Extensions.AbstractClasses;
using Xunit;

namespace Client.Tests.CoreLogicC
{
	/// <summary>
	/// A proxy whose every connection attempt fails the way WCF reports it, so the start rules run without a server.
	/// </summary>
	internal sealed class FailingProxy : BaseProxy<ChannelFactory<IRequestChannel>>
	{
		/// <summary>
		/// Makes a fresh exception for every attempt, so each retry throws a new one.
		/// </summary>
		private readonly Func<Exception> failure;

		public FailingProxy(Func<Exception> failure) : base(new[] { "net.tcp://localhost/Host" }, "test") => this.failure = failure;

		/// <summary>
		/// Every connection attempt fails before a channel exists.
		/// </summary>
		protected override void Create(out ChannelFactory<IRequestChannel> client, EndpointAddress end_point, Binding binding) => throw failure();
		protected override Binding CreateBinding() => new NetTcpBinding();
		protected override Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token) => Task.CompletedTask;
		protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token) => Task.CompletedTask;
	}

	/// <summary>
	/// The xUnit collection keeps these tests from running in parallel with others that use the
	/// same shared factory.
	/// </summary>
	[Collection("CoreLogicFactory")]
	public class ConnectionTests
	{
		private static FailingProxy Refusing() => new FailingProxy(() => new EndpointNotFoundException("Connection refused"));

		[Fact]
		public async Task Refused_server_is_retried_until_the_user_cancels()
		{
			using var proxy = Refusing();
			// Cancellation after 300 ms is the only thing that ends the retries.
			using var user_cancel = new CancellationTokenSource(TimeSpan.FromMilliseconds(300));
			await Assert.ThrowsAnyAsync<OperationCanceledException>(() => ProxyStarter.StartAsync(proxy, user_cancel.Token));
		}

		[Fact]
		public async Task Local_service_that_refuses_means_a_broken_installation()
		{
			// The timeout is static. Shortening it here lets the refused local service become
			// fatal within the test.
			ProxyStarter.LocalServiceTimeout = TimeSpan.FromMilliseconds(300);
			using var proxy = Refusing();
			await Assert.ThrowsAsync<FatalApplicationException>(() => ProxyStarter.StartLocalServiceAsync(proxy, CancellationToken.None));

			using var cancelled = new CancellationTokenSource();
			cancelled.Cancel();
			// A token that is already cancelled gives cancellation, not the fatal error.
			await Assert.ThrowsAnyAsync<OperationCanceledException>(() => ProxyStarter.StartLocalServiceAsync(Refusing(), cancelled.Token));
		}

		[Fact]
		public async Task Missing_certificate_file_means_a_broken_installation()
		{
			using var proxy = new FailingProxy(() => new FileNotFoundException("server.cer"));
			// The token is never cancelled. The test can end only because a missing file is
			// reported at once and not retried.
			await Assert.ThrowsAsync<FatalApplicationException>(() => ProxyStarter.StartAsync(proxy, CancellationToken.None));
		}
	}
}
