using ClientExtensions.Contracts.Letters;
using ClientExtensions.Types.Letters;
using Extensions.CommonTypes.LetterType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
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
    public abstract class FolderBase : BindableBase, IFolder
    {
        private int letters_count;
        private int unread_letters_count;

        public abstract string Name { get; }
        public abstract FolderType FolderType { get; }
        public abstract CommonLetter.LDirection? Direction { get; }
        public int LettersCount { get => letters_count; set => SetProperty(ref letters_count, value); }
        public int UnreadLettersCount { get => unread_letters_count; set => SetProperty(ref unread_letters_count, value); }

        public abstract void UpdateLettersCount(CommonMailbox common_mailbox);

        public async Task<IEnumerable<CommonLetter>> UpdateLettersListAsync(ILettersLogic letters_logic, int mailbox_id,
            CancellationToken cancellation_token, int? starting_id = default, int? count = default)
        {
            // A null Direction asks for letters of every direction.
            CommonLetter[] letters = await letters_logic.GetLettersAsync(mailbox_id, Direction, starting_id, count, cancellation_token);
            // Only letters sorted into this folder's FolderType are kept, so a letter of the right
            // direction can still be left out.
            return letters.Where(CanAddLetter).ToArray();
        }

        public bool CanAddLetter(CommonLetter common_letter) =>
            LettersClientLogic.Instance.GetFolderTypeByCommonLetter(common_letter) == FolderType;
    }
}
