/*
 * Reads and writes a small set of application-wide UI preferences held in an ApplicationSettings
 * object from the LocalSettingsLogic store of LANROTOGeneral.Instace. Each getter loads the
 * current state and reads one field. Each setter loads the state again, changes one field and
 * saves the whole object back, so every call is a separate load-change-save.
 */
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Settings;
using Extensions.LocalSettingsModels;
using System;

namespace ClientLogic.PublicLogic.Settings
{
	internal sealed class ApplicationSettingsLogic : IApplicationSettingsLogic
	{
		private readonly ILocalSettingsLogic local_settings;


		internal ApplicationSettingsLogic()
		{
			local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
		}


		/// <summary>
		/// Loads the settings object for the ApplicationSettings type from the store; every public
		/// method starts from this call.
		/// </summary>
		private ApplicationSettings GetState() => local_settings.GetState<ApplicationSettings>(typeof(ApplicationSettings));


		/// <summary>
		/// Writes the whole settings object back, so the fields a setter did not touch are saved
		/// with the values just loaded.
		/// </summary>
		private void SaveState(ApplicationSettings settings) => local_settings.SaveState(settings);


		#region Methods

		public bool GetIsElementNavigationMenuExpanded()
		{
			ApplicationSettings settings = GetState();
			return settings.IsElementNavigationMenuExpanded;
		}


		public void SetIsElementNavigationMenuExpanded(bool is_expanded)
		{
			ApplicationSettings settings = GetState();
			settings.IsElementNavigationMenuExpanded = is_expanded;
			SaveState(settings);
		}


		public DateTime GetLastTimeRequestLaborCost()
		{
			ApplicationSettings settings = GetState();
			return settings.LastTimeRequestLaborCost;
		}


		public void SetLastTimeRequestLaborCost(DateTime date_time)
		{
			ApplicationSettings settings = GetState();
			settings.LastTimeRequestLaborCost = date_time;
			SaveState(settings);
		}


		public RUserRatingHidden GetIsUserRatingHidden()
		{
			ApplicationSettings settings = GetState();
			// A missing value is replaced with a default-constructed RUserRatingHidden for the
			// caller, but the replacement is not saved here.
			settings.IsUserRatingHidden ??= new RUserRatingHidden();
			return settings.IsUserRatingHidden;
		}


		public void SetIsUserRatingHidden(bool is_hidden)
		{
			// The local time of the call is stored next to the flag. For example, hiding at 14:05
			// stores that 14:05 stamp and true.
			DateTime current_datetime = DateTime.Now;
			ApplicationSettings settings = GetState();
			settings.IsUserRatingHidden = new RUserRatingHidden(current_datetime, is_hidden);
			SaveState(settings);
		}


		public bool GetAbsenceHoursIsFiltering()
		{
			ApplicationSettings settings = GetState();
			return settings.AbsenceHoursIsFiltering;
		}


		public void SetAbsenceHoursIsFiltering(bool is_filtering)
		{
			ApplicationSettings settings = GetState();
			settings.AbsenceHoursIsFiltering = is_filtering;
			SaveState(settings);
		}

		#endregion

	}

}
