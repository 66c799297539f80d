using Extensions.CommonTypes.LicenseType;

namespace Client3.Model.Auth
{
	/// <summary>
	/// What one sign-in attempt is made with: typed on the page or read from the saved authorization data.
	/// </summary>
	public sealed class PageAuthorizationModel
	{
		public string Email { get; }

		public string Password { get; }

		public CommonServerInfo Server { get; }

		public bool IsEmployer { get; }

		public CommonContractor Contractor { get; }

		public bool IsDomainAuth { get; }

		public PageAuthorizationModel(string email, string password, CommonServerInfo server, bool is_employer, CommonContractor contractor, bool is_domain_auth)
		{
			Email = email;
			Password = password;
			Server = server;
			IsEmployer = is_employer;
			Contractor = contractor;
			IsDomainAuth = is_domain_auth;
		}
	}
}
