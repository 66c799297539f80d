/*
 * Login-server contract: asynchronous sign-in and sign-out, password recovery through a code
 * requested for an e-mail address, domain membership checks, and binding a user to domain
 * authorization.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.Enums.BackEnd;

namespace Extensions.Interfaces.Logic.LoginServer
{
	public interface ILoginLogic
	{
		/// <summary>
		/// The second-factor PIN comes through the supplied callback rather than as a value, and
		/// status text is reported through the progress object.
		/// </summary>
		Task<LogInResult> LogInTALDANEXAsync(string email, string open_password, Func<string> get_2_fa_pin_method,
			int id_contractor, bool domain_authorization, CancellationToken local_cancel_token, 
			IProgress<string> progress);
		void LogOffTALDANEX();
		
		Task GetPasswordRecoveryCodeAsync(string email, CancellationToken local_cancel_token);
		
		Task PasswordRecoveryAsync(string pass_code, string sha512_hash_pass, string salt, 
			CancellationToken local_cancel_token);

		Task<bool> PartOfDomain(CancellationToken local_cancel_token = default);

		string GetUserDomainName();

		Task BindDomainAuthorizationAsync(int id_user, CancellationToken local_cancel_token);
	}
}
