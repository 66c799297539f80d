using ClientExtensions.Contracts.Letters;
using ClientExtensions.Types.Letters;
using Extensions.CommonTypes.LetterType;
using Extensions.Interfaces.Logic.MainServer;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientLogic.PublicLogic.Letters.Items.Folders
{
    /// <summary>
    /// A mailbox folder: it loads the letters of its Direction (all directions when null) and
    /// keeps those LettersClientLogic sorts into its FolderType.
    /// </summary>
    public abstract class FolderBase : IFolder
    {
        public abstract string Name { get; }
        public abstract FolderType FolderType { get; }
        public abstract CommonLetter.LDirection? Direction { get; }
        public int LettersCount { get; set; }
        public int UnreadLettersCount { get; set; }

        public abstract void UpdateLettersCount(CommonMailbox common_mailbox);

        public async Task<IEnumerable<CommonLetter>> UpdateLettersListAsync(ILettersLogic letters_logic, int mailbox_id,
            CancellationToken cancellation_token, int? starting_id = default, int? count = default)
        {
            CommonLetter[] letters = await letters_logic.GetLettersAsync(mailbox_id, Direction, starting_id, count, cancellation_token);
            return letters.Where(CanAddLetter).ToArray();
        }

        public bool CanAddLetter(CommonLetter common_letter) =>
            LettersClientLogic.Instance.GetFolderTypeByCommonLetter(common_letter) == FolderType;
    }
}
