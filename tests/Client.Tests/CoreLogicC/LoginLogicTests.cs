using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using CoreLogicC;
using CoreLogicC.LogicExceptions;
using CoreLogicC.LogicLogin;
using Extensions.CommonTypes.LicenseType;
using Extensions.Enums.BackEnd;
using Extensions.Exceptions.License;
using Extensions.Exceptions.Net;
using Xunit;

namespace Client.Tests.CoreLogicC
{
	/// <summary>
	/// Sharing the CoreLogicFactory collection keeps these tests from running in parallel with
	/// others that change the singleton's current server.
	/// </summary>
	[Collection("CoreLogicFactory")]
	public class LoginLogicTests
	{
		/// <summary>
		/// One token per run; the success cases compare the returned token with it by value.
		/// </summary>
		private static readonly Guid Token = Guid.NewGuid();

		private static Task<(LogInResult result, Guid token)> Check(Func<Task<Guid?>> authorize,
			Func<string, Task<Guid?>> authorize_2fa = null, Func<string> get_pin = null) =>
			LoginLogic.CheckAuthorizationAsync(authorize, authorize_2fa, get_pin);

		/// <summary>
		/// The lambda throws when it is called rather than returning a faulted task, so the login
		/// logic has to catch a fault raised by the call itself.
		/// </summary>
		private static Func<Task<Guid?>> Fault<T>(T detail) => () => throw new FaultException<T>(detail);

		[Fact]
		public async Task Login_needs_a_chosen_server()
		{
			// This changes the shared singleton. With no server chosen, the login is expected to
			// fail with InvalidOperationException.
			CoreLogicFactory.Instance.SystemLogic.SetCurrentServer(null);
			await Assert.ThrowsAsync<InvalidOperationException>(() =>
				CoreLogicFactory.Instance.LoginLogic.LogInTALDANEXAsync("a@b.c", "p", () => "1", -1, false, CancellationToken.None, null));
		}

		[Fact]
		public async Task Answers_of_the_authorization_server_become_login_results()
		{
			Assert.Equal((LogInResult.Successfully, Token), await Check(() => Task.FromResult<Guid?>(Token)));
			Assert.Equal(LogInResult.Unsuccessful, (await Check(() => Task.FromResult<Guid?>(null))).result);
			Assert.Equal(LogInResult.LicenseExpired, (await Check(Fault(new LicenseExpiredException()))).result);
			Assert.Equal(LogInResult.UserIsBlocked, (await Check(Fault(new UserIsBlockedException()))).result);
			Assert.Equal(LogInResult.EmailNotConfirm, (await Check(Fault(new EmailNotConfirmException()))).result);
		}

		[Fact]
		public async Task Second_factor_asks_for_pin_until_the_attempts_run_out()
		{
			int asked = 0;
			// Only pin "2" is accepted, so there are exactly two prompts: "1" is refused and "2"
			// succeeds.
			var result = await Check(Fault(new TwoFactorRequiredException()), pin => Task.FromResult<Guid?>(pin == "2" ? Token : (Guid?)null),
				() => (++asked).ToString());
			Assert.Equal((LogInResult.Successfully, Token), result);
			Assert.Equal(2, asked);

			asked = 0;
			// Every pin is refused, so the prompt runs LoginLogic.PinAttempts times before the
			// login gives up.
			result = await Check(Fault(new TwoFactorRequiredException()), pin => Task.FromResult<Guid?>(null), () => (++asked).ToString());
			Assert.Equal(LogInResult.NumberOfAttemptsHasExpired, result.result);
			Assert.Equal(LoginLogic.PinAttempts, asked);
		}

		[Fact]
		public async Task Empty_pin_cancels_the_login()
		{
			// A null pin from get_pin ends the login as a cancellation, not as a failed attempt.
			await Assert.ThrowsAsync<OperationCanceledException>(() =>
				Check(Fault(new TwoFactorRequiredException()), pin => Task.FromResult<Guid?>(Token), () => null));
		}

		[Fact]
		public async Task Server_on_maintenance_reaches_the_caller()
		{
			// Maintenance has no LogInResult and reaches the caller as the original
			// FaultException.
			await Assert.ThrowsAsync<FaultException<ServerOnMaintenanceException>>(() => Check(Fault(new ServerOnMaintenanceException())));
		}
	}
}
