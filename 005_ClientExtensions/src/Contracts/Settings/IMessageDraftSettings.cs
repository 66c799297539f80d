/*
 * Saves, asynchronously reads and removes a message draft keyed by an int item id.
 * IChannelsSettingsLogic and IPrivatesSettingsLogic declare the same three signatures separately.
 */
using System.Threading.Tasks;

namespace ClientExtensions.Contracts.Settings
{
	public interface IMessageDraftSettings
	{
		Task SaveMessageToDraftAsync(int id_item, string message);
		Task<string> GetMessageDraftAsync(int id_item);
		void RemoveMessageDraft(int id_item);
	}
}
