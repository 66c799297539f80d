/*
 * A letters folder with a name, a type, an optional direction and read and unread counters, which
 * can be set directly or refreshed from a CommonMailbox. Letters for one mailbox load
 * asynchronously through ILettersLogic, and the load can be cancelled.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ClientExtensions.Types.Letters;
using Extensions.CommonTypes.LetterType;
using Extensions.Interfaces.Logic.MainServer;

namespace ClientExtensions.Contracts.Letters
{
	public interface IFolder
	{
		string Name { get; }
		FolderType FolderType { get; }
		int LettersCount { get; set; }
		int UnreadLettersCount { get; set; }
		CommonLetter.LDirection? Direction { get; }

		void UpdateLettersCount(CommonMailbox common_mailbox);

		/// <summary>
		/// starting_id and count are nullable and default to null, so a call may omit paging.
		/// </summary>
		Task<IEnumerable<CommonLetter>> UpdateLettersListAsync(
			ILettersLogic letters_logic,
			int mailbox_id,
			CancellationToken cancellation_token,
			int? starting_id = default,
			int? count = default);

		bool CanAddLetter(CommonLetter common_letter);
	}
}
