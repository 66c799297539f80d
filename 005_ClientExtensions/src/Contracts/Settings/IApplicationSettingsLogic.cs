/*
 * Getter and setter pairs for application-level local settings: navigation menu expansion, the
 * last labor-cost request time, user rating hiding and absence-hours filtering.
 */
using System;
using Extensions.LocalSettingsModels;

namespace ClientExtensions.Contracts.Settings
{
	public interface IApplicationSettingsLogic
	{
		bool GetIsElementNavigationMenuExpanded();
		void SetIsElementNavigationMenuExpanded(bool is_expanded);

		DateTime GetLastTimeRequestLaborCost();
		void SetLastTimeRequestLaborCost(DateTime date_time);

		/// <summary>
		/// Returns an RUserRatingHidden object, while the matching setter takes only a bool.
		/// </summary>
		RUserRatingHidden GetIsUserRatingHidden();
		void SetIsUserRatingHidden(bool is_hidden);

		bool GetAbsenceHoursIsFiltering();
		void SetAbsenceHoursIsFiltering(bool is_filtering);
	}
}
