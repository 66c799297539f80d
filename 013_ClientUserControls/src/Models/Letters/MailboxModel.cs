using ClientExtensions.Contracts.Letters;
using ClientExtensions.Types.Letters;
using ClientLogic;
using CoreLogicC;
using Extensions.CommonTypes.LetterType;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientUserControls.Models.Letters
{
    /// <summary>
    /// One mailbox with its folders and letter counts; the counts are taken again from the server
    /// when a letter of the mailbox arrives or is read.
    /// </summary>
    public sealed class MailboxModel : BindableBase
    {
        private string name;
        private int letters_count;
        private int unread_letters_count;

        public int Id { get; }

        /// <summary>
        /// Имя почтового ящика
        /// </summary>
        public string Name
        {
            get => name;
            private set => SetProperty(ref name, value);
        }

        /// <summary>
        /// Число писем во всех папках ящика
        /// </summary>
        public int LettersCount
        {
            get => letters_count;
            private set => SetProperty(ref letters_count, value);
        }

        /// <summary>
        /// Число непрочитанных писем во всех папках ящика
        /// </summary>
        public int UnreadLettersCount
        {
            get => unread_letters_count;
            private set => SetProperty(ref unread_letters_count, value);
        }

        /// <summary>
        /// Папки почтового ящика
        /// </summary>
        public IReadOnlyList<IFolder> Folders { get; }

        public MailboxModel(CommonMailbox common_mailbox)
        {
            if (common_mailbox is null) throw new ArgumentNullException(nameof(common_mailbox));

            Id = common_mailbox.Id;
            Folders = GetFolders(MailboxFoldersByContext.Mailbox).ToList();
            UpdateCounts(common_mailbox);
        }

        /// <summary>
        /// New folders of every type that suits the context, in the order of FolderType.
        /// </summary>
        public static IEnumerable<IFolder> GetFolders(MailboxFoldersByContext context)
        {
            foreach (FolderType folder_type in Enum.GetValues(typeof(FolderType)))
            {
                IFolder folder = LANROTOLetters.Instance.FolderFactory.CreateFolder(folder_type);
                if (context == MailboxFoldersByContext.ComposeLetter && folder.Direction is null) continue;
                yield return folder;
            }
        }

        /// <summary>
        /// Takes the mailbox again from the server after a change of one of its letters.
        /// </summary>
        public async Task UpdateMailboxDataAsync(CommonLetter common_letter)
        {
            CommonMailbox common_mailbox = await CoreLogicFactory.Instance.LettersLogic.GetMailboxByIdAsync(Id, CancellationToken.None);
            if (common_mailbox is null) return;

            UpdateCounts(common_mailbox);
        }

        private void UpdateCounts(CommonMailbox common_mailbox)
        {
            Name = common_mailbox.Name;
            foreach (IFolder folder in Folders)
                folder.UpdateLettersCount(common_mailbox);

            LettersCount = Folders.Sum(folder => folder.LettersCount);
            UnreadLettersCount = Folders.Sum(folder => folder.UnreadLettersCount);
        }
    }
}
