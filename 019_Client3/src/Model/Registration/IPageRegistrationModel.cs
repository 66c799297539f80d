using System.ComponentModel;
using System.Threading.Tasks;
using Extensions.CommonTypes.LicenseType;

namespace Client3.Model.Registration
{
	/// <summary>
	/// The data of one way of signing up that the registration page fills and sends.
	/// </summary>
	public interface IPageRegistrationModel : INotifyPropertyChanged, INotifyDataErrorInfo
	{
		string Email { get; set; }

		string Password { get; set; }

		string Surname { get; set; }

		string Name { get; set; }

		string Patronymic { get; set; }

		bool Unsubscribe { get; set; }

		/// <summary>
		/// isError with the text to show when the server or a required field is missing.
		/// </summary>
		(bool isError, string errorMessage) PropertyCheck(CommonServerInfo server);

		Task RegistrationAsync();

		void ClearData();
	}
}
