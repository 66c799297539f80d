/*
 * Statement settings: overwork drafts, the rights manager name, and the width of the user's own
 * statements list.
 */
using System;
using System.Collections.Generic;
using Extensions.LocalSettingsModels;
using StatementsSettingsV2 = Extensions.LocalSettingsModels.StatementsSettingsV2;

namespace ClientExtensions.Contracts.Settings
{
	public interface IStatementsSettingsLogic
	{
		#region Переработки и отметки о прибавлении времени
		/// <summary>
		/// A draft is identified by three DateTime values, a date plus from and to times, and can
		/// be saved from that triple.
		/// </summary>
		void SaveOverworkToDraft(DateTime date, DateTime from, DateTime to);
		void SaveOrChangeOverworkToDraft(StatementsSettingsV2.OverworkDraft old_value, StatementsSettingsV2.OverworkDraft new_value);
		IEnumerable<StatementsSettingsV2.OverworkDraft> GetOverworkDrafts();
		void RemoveOverworkDraft(DateTime date, DateTime from, DateTime to);
		/// <summary>
		/// Removes a draft given as an object instead of as its three DateTime values.
		/// </summary>
		void RemoveOverworkDraft(StatementsSettingsV2.OverworkDraft overwork_draft);
		/// <summary>
		/// Removes several drafts at once, each given as a named tuple of Date, From and To.
		/// </summary>
		void RemoveOverworkDrafts((DateTime Date, DateTime From, DateTime To)[] overworks);
		#endregion

		#region Менеджер прав
		string GetManagerName();
		void SetManagerName(string manager_name);
		#endregion

		#region Мои заявки
		/// <summary>
		/// The list width is kept as a double, like the other list widths in these settings.
		/// </summary>
		double GetMyStatementsListWidth();
		void SetMyStatementsListWidth(double width);
		#endregion
	}
}
