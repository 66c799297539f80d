/*
 * Registration contract: account creation by e-mail and password or through the domain, e-mail
 * confirmation with a numeric PIN, and resending mail.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.LoginServer
{
	public interface IRegistrationLogic
	{
		Task ConfirmationEmailAsync(string email, int pin_code,
			CancellationToken local_cancel_token);

		Task RegistrationAsync(string email, string open_password,
			string name, string patronymic, string surname, bool unsubscribe,
			CancellationToken local_cancel_token);
		
		/// <summary>
		/// The domain variant takes no e-mail or password, only the name parts and the unsubscribe
		/// flag.
		/// </summary>
		Task RegistrationWithDomainAsync(string name, string patronymic, string surname, bool unsubscribe, CancellationToken local_cancel_token);

		Task ResendingMailAsync(string email, CancellationToken local_cancel_token);
	}
}
