/*
 * Private chat settings: drafts per item id, the list width, pins, and the ids of opened privates,
 * returned as an array.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ClientExtensions.Contracts.Settings
{
	public interface IPrivatesSettingsLogic
	{
		Task SaveMessageToDraftAsync(int id_item, string message);
		Task<string> GetMessageDraftAsync(int id_item);
		void RemoveMessageDraft(int id_item);

		void SavePrivatesListWidth(double width);
		double GetPrivatesListWidth();

		/// <summary>
		/// Pins map each id to a DateTime, unlike channel pins, which are a plain list of ids.
		/// </summary>
		IDictionary<int, DateTime> GetAllPins();

		void SavePin(int id);
		void RemovePin(int id);

		void SaveOpenedPrivate(int id_user);
		void RemoveOpenedPrivate(int id_user);
		int[] GetOpenedPrivates();
		void OnClosePrivate(int id);
	}
}
