using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Threading.Tasks;
using ClientExtensions.AbstractClasses;
using ClientLogic;
using CoreLogicC;
using Extensions.CommonTypes.LicenseType;
using Extensions.Enums.FrontEnd;

namespace Client3.Model.Registration
{
	/// <summary>
	/// Sign-up with e-mail and password (then the e-mail is confirmed) or with the domain account
	/// (no e-mail or password; back to the sign-in page).
	/// </summary>
	public sealed class PageRegistrationModel : DefaultValidableBase, IPageRegistrationModel
	{
		/// <summary>
		/// Fixed at construction; it decides which fields are required and which server call
		/// RegistrationAsync makes.
		/// </summary>
		private readonly bool is_domain;
		private string email, password, surname, name, patronymic;
		private bool unsubscribe;

		public PageRegistrationModel(bool is_domain) => this.is_domain = is_domain;

		[EmailAddress(ErrorMessage = "Неверный адрес почты")]
		public string Email { get => email; set { SetProperty(ref email, value); _ = ValidateAsync(value); } }

		/// <summary>
		/// Password has no validation on set; only PropertyCheck looks at it.
		/// </summary>
		public string Password { get => password; set => SetProperty(ref password, value); }

		[Required(ErrorMessage = "Введите фамилию")]
		public string Surname { get => surname; set { SetProperty(ref surname, value); _ = ValidateAsync(value); } }

		[Required(ErrorMessage = "Введите имя")]
		public string Name { get => name; set { SetProperty(ref name, value); _ = ValidateAsync(value); } }

		public string Patronymic { get => patronymic; set => SetProperty(ref patronymic, value); }

		public bool Unsubscribe { get => unsubscribe; set => SetProperty(ref unsubscribe, value); }

		/// <summary>
		/// Returns the first failing rule. A missing server comes first, then the names. E-mail and
		/// password are required only when is_domain is false.
		/// </summary>
		public (bool isError, string errorMessage) PropertyCheck(CommonServerInfo server)
		{
			if (server is null)
				return (true, "Выберите сервер заказчика");
			// Password is tested with IsNullOrEmpty, so a whitespace-only password passes, unlike
			// the other fields.
			if (string.IsNullOrWhiteSpace(Surname) || string.IsNullOrWhiteSpace(Name)
				|| !is_domain && (string.IsNullOrWhiteSpace(Email) || string.IsNullOrEmpty(Password)))
				return (true, "Заполните обязательные поля");
			return (false, null);
		}

		public async Task RegistrationAsync()
		{
			var registration_logic = CoreLogicFactory.Instance.RegistrationLogic;
			var navigation_logic = LANROTONavigation.Instace.NavigationLogic;
			if (is_domain)
			{
				await registration_logic.RegistrationWithDomainAsync(Name, Patronymic, Surname, Unsubscribe, CancellationToken.None);
				// A domain sign-up has no e-mail to confirm, so the user goes straight back to
				// sign-in.
				navigation_logic.ChangeApplicationPage(ApplicationPageName.PageAuthorization);
			}
			else
			{
				await registration_logic.RegistrationAsync(Email, Password, Name, Patronymic, Surname, Unsubscribe, CancellationToken.None);
				// The code sent to the address is entered on the confirmation page.
				navigation_logic.OpenConfirmationEmailPage(Email);
			}
		}

		public void ClearData()
		{
			// Assigning through the properties raises change notifications and re-runs validation
			// of Email, Surname and Name.
			Email = Password = Surname = Name = Patronymic = null;
			Unsubscribe = false;
		}
	}
}
