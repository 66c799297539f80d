namespace Client3.Model.Registration
{
	/// <summary>
	/// The two ways of signing up that the registration page switches between; each keeps its own entries.
	/// </summary>
	public sealed class PageRegistrationLogicModel
	{
		public IPageRegistrationModel LoginAndPasswordModel { get; } = new PageRegistrationModel(false);

		public IPageRegistrationModel DomainModel { get; } = new PageRegistrationModel(true);
	}
}
